/*
 * Square is a GoDiagram rectangle used as a designer object: it takes its default colors, border
 * width and brush style from a DBSquare record and exposes them as key/value dictionaries. Each
 * Set* method reads the first dictionary of its list, applies a changed value, records it through
 * Changed with a custom SubHint and, when asked, sends a notification keyed by GetNotifyKey
 * through ConnectorInterface.notify. On undo or redo, ChangeValue sends those SubHints to helpers
 * that rebuild the matching notification. Moves are clamped to the view's document bounds, and
 * bounds changes of the primary selection are reported as location and size notifications.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Database;
using Designer.UI;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram {
	/// <summary>
	/// Marked serializable; the rectangle's colors, pen width and brush style are stored in the
	/// GoRectangle base, and this class adds only the unique ID field.
	/// </summary>
	[Serializable]
	class Square : GoRectangle, IDesignerObject {
		/* --------------------------------------------
		// 定数宣言... */
		/* オブジェクト情報 */
		static public readonly string DatabaseKey = "Square";

		/* リソースのSubHint値 */
		private enum SubHint {
			/// <summary>
			/// The members after this start value number from it, so BACKGROUND_COLOR is 10001
			/// through BRUSH_STYLE at 10005; Changed records these numbers and ChangeValue compares
			/// against them, so the two must stay in step.
			/// </summary>
			SubHintStart = 10000,
			BACKGROUND_COLOR,
			FOREGROUND_COLOR,
			BORDER_COLOR,
			BORDER_WIDTH,
			BRUSH_STYLE,
		}

		/* --------------------------------------------
		// プロパティ... */
		/* ユニークID */
		private string m_uniqueID;
		/// <summary>
		/// Set only by Initialize, so it holds the GUID made in the constructor unless Initialize
		/// is called again with another ID.
		/// </summary>
		public virtual string UniqueID
		{
			get { return m_uniqueID; }
		}

		/* 単独で存在することができるオブジェクト */
		public virtual bool IsSelfContained
		{
			get { return true; }
		}


		/* 最上位オブジェクトであるかどうか */
		public virtual bool IsTopObject
		{
			get
			{
				return true;
			}
		}

		/* 特殊な表示モードになっているかどうか */
		public virtual string ObjectDispMode
		{
			get { return ""; }
		}

		/* オブジェクト情報 */
		public virtual DBObject DatabaseInfo
		{
			get
			{
				// Looked up on every access; Initialize and SetStyleForDatabase both read it and
				// cast it to DBSquare, doing nothing when the cast fails.
				return DesignerDatabaseInstance.instance().GetSupportedObject(
					DatabaseKey);
			}
		}

        /* 背景色 */
        public virtual Color BackgroundColor
        {
            // The three color properties are views onto the base brush and pen: background is
            // BrushColor, foreground is BrushForeColor, border is PenColor.
            get { return BrushColor; }
            set { BrushColor = value; }
        }

        /* 前景色 */
        public virtual Color ForegroundColor
        {
            get { return BrushForeColor; }
            set { BrushForeColor = value; }
        }

        /* ボーダー色 */
        public virtual Color BorderColor
        {
            get { return PenColor; }
            set { PenColor = value; }
        }

		/* 最大幅 */
		public virtual int MaxWidth { get { return 1000; } }

		/* 最大高さ */
		public virtual int MaxHeight { get { return 1000; } }

		/* オブジェクトのディレクトリパス */
		public virtual string DirectoryPath
		{
			// Computed on each read from this instance; nothing is cached.
			get { return ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); }
		}

		/* --------------------------------------------
		// メソッド... */
		/* コンストラクタ */
		public Square()
			: base()
		{ 
            /* 初期化処理呼び出し */
			Initialize(GuidCreator.NewGuid());
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public virtual void Initialize(string uid)
        {
            // The Initializing flag is raised before the defaults are copied in and lowered at the
            // end, so the block runs with it set.
            Initializing = true;
            m_uniqueID = uid;
            DBSquare dbinfo = DatabaseInfo as DBSquare;
            if (dbinfo != null)
            {
                // These defaults are applied only when DatabaseInfo is a DBSquare; otherwise the
                // rectangle keeps the base class defaults.
                BrushColor = dbinfo.BackColor;
                ForegroundColor = dbinfo.ForeColor;
                BorderColor = dbinfo.BorderColor;
                PenWidth = dbinfo.BorderWidth;
                // The stored brush style is a name string; Enum.Parse throws ArgumentException if
                // it does not name a GoBrushStyle member.
                BrushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), dbinfo.BrushStyle);
              
            }
            Initializing = false;
        }

		/* オブジェクト名を返す */
		public virtual string GetObjectName()
		{
			// Returns the same key that DatabaseInfo uses for its lookup, and GetNotifyKey sends
			// it as the object type.
			return DatabaseKey;
		}

		/// <summary>
		/// カーソルの取得
		/// </summary>
		public override string GetCursorName(GoView view)
        {
			// The cursor is "SizeAll" for every view passed in.
			return "SizeAll";
		}

		/// <summary>
		/// 解像度の周知用キーを取得
		/// </summary>
		/// <param name="key">周知用キー返却用</param>
		/// <return>返却成否</return>
		public virtual bool GetNotifyKey(ref Dictionary<string, object> key)
		{
			// Without a DesignerDocument there is no sheet ID, so the method returns false, and
			// every notify call in this class is skipped.
			var doc = Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}
			// The caller's dictionary is replaced, not filled, so whatever it passed in is
			// discarded.
			key = new Dictionary<string, object>{
				{ "sheet_uniq_id",  doc.SheetUniqueID },
				{ "sheet_type",  doc.SheetType },
				{ "object_uniq_id", UniqueID },
				{ "object_type", GetObjectName() },
			};
 
			return true;
		}

		/// <summary>
		/// プロパティ値の取得
		/// </summary>
		/// <param name="vals">プロパティ値格納用</param>
		/// <return>取得成否</return>
		public virtual bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			// Colors, border width and brush style are sent as strings, while position, size and
			// the limits are sent as numbers; min sizes come from DNVAL and the max sizes are the
			// fixed 1000 values.
			var dic = new Dictionary<string, object>{
				{ "background_color", DesignerColor.SimpleString(BackgroundColor) },
				{ "object_foreground_color", DesignerColor.SimpleString(ForegroundColor) },
				{ "object_border_color", DesignerColor.SimpleString(BorderColor) },
				{ "object_border_width", PenWidth.ToString() },
				{ "object_brush_style", BrushStyle.ToString() },
				{ "x", Location.X },
				{ "y", Location.Y },
				{ "width", Size.Width },
				{ "height", Size.Height },
				{ "max_width",  MaxWidth },
				{ "max_height",  MaxHeight },
				{ "min_width",  DNVAL.OBJECT_MIN_SIZE.Width },
				{ "min_height",  DNVAL.OBJECT_MIN_SIZE.Height },
			};  
			// The caller's list is replaced with a new list holding this one dictionary, and the
			// method always returns true.
			vals = new List<Dictionary<string, object>>();
			vals.Add(dic);

			return true;
		}

		/// <summary>
		/// スタイルの反映
		/// </summary>
		/// <return>反映成否</return>
		public virtual bool SetStyleForDatabase()
		{
			// The reverse of Initialize: the current style is written into the DBSquare that
			// Initialize reads its defaults from; it returns false when no DBSquare is found.
			var info = DatabaseInfo as DBSquare;
			if (info == null)
			{
				return false;
			}
			// Brush style is stored by name, as Initialize expects when it parses it back.
			info.BackColor = BrushColor;
			info.ForeColor = BrushForeColor;
			info.BorderColor = PenColor;
			info.BorderWidth = PenWidth;
            info.BrushStyle = BrushStyle.ToString();

            
			return true;
		}

		/// <summary>
		/// 指定タイプの検索
		/// </summary>
		/// <param name="node">探索場所（グループ）</param>
		/// <param name="type">探索するタイプ</param>
		public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type)
		{
            // Results come from this node's children and, recursively, from the children of any
            // DesignerGroup found among them.
            GoCollection matchNodes = new GoCollection();
            // The delegate is declared first and assigned on the next statement so that the lambda
            // can call itself through matchType.
            Func<Type, Type, bool> matchType = null;
            matchType = (target, want) =>
            {
                if (target == null)
                {
                    return false; /* 一致継承が無い */
                }

                if (want == null)
                {
                    return false;   /* 予期せぬ状況 */
                }

                // For a type that is not the one wanted, each interface it implements is checked,
                // then the check repeats on its base type until the chain reaches null.
                if (target != want)
                {
                    /* インターフェース一致確認 */
                    var interfaceObjs = target.GetInterfaces();
                    if (interfaceObjs != null)
                    {
                        foreach (var c in interfaceObjs)
                        {
                            if (c == want)
                            {
                                return true;
                            }
                        }
                    }

                    /* 継承を遡って一致確認 */
                    return matchType(target.BaseType, want);
                }

                // Example: asking for IDesignerObject with a Square child fails the equality test,
                // finds IDesignerObject among Square's interfaces, and adds the child.
                return true; /* 一致継承見つかった */
            };

            
            // Enumerating the node yields its child GoObjects; the node passed in is never added
            // itself.
            foreach (GoObject obj in node)
            {
                /* オブジェクトの型を比較 */
                if (matchType(obj.GetType(), type))
                {
                    // A matching DesignerGroup is added and then also searched below, so both the
                    // group and its matching children appear in the result.
                    matchNodes.Add(obj);
                }

                /* グループの場合は検索する */
                if (obj is DesignerGroup)
                {
                    var group = obj as DesignerGroup;
                    var addCollect = GetTypeMatchObjects(group, type);
                    matchNodes.AddRange(addCollect);
                }
            }

            return matchNodes;
		}

		/// <summary>
		/// 複製可能か
		/// </summary>
		/// <return>true:複製可能/false:複製不可能</return>
		public virtual bool CanDuplicate()
		{
			return true;
		}

		/// <summary>
		/// パラメータのペーストが可能か
		/// </summary>
		/// <return>true:パラメータのペースト可能/false:パラメータのペースト不可能</return>
		public virtual bool CanPasteParameters()
        {
			return false;
		}

		/* 移動ルーチン */
		public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
		{
			// Clamp the proposed location so the whole rectangle stays inside the document.
			// Example: top-left (0,0), document 800x600, size 100x50, newLoc (750,-10) gives X =
			// 800 - 100 = 700 and Y = 0.
			if (newLoc.X < view.DocumentTopLeft.X) { newLoc.X = view.DocumentTopLeft.X; }
			if (newLoc.Y < view.DocumentTopLeft.Y) { newLoc.Y = view.DocumentTopLeft.Y; }
			// The right and bottom edges are checked after the left and top, so when the rectangle
			// is larger than the document the right/bottom rule wins and X or Y can go below the
			// top-left.
			if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + Size.Width) { newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - Size.Width; }
			if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + Size.Height) { newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - Size.Height; }
			// The base move receives the clamped location, not the one the drag produced.
			base.DoMove(view, origLoc, newLoc);
		}

		/// <summary>
		/// サイズ変更
		/// </summary>
		/// <param name="vals">変更情報</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <param name="view">ビュー上に反映する一時処理用の引数</param>
		/// <return>true:処理終了</return>
		public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view)
		{
			// A null or empty list returns false; a list whose first dictionary has no recognized
			// keys returns true without changing anything.
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];

			var oldS = Size;
			var newS = Size;

			if (val.ContainsKey("height"))
			{
				// Values must be integer text; a string such as "12.5" makes int.Parse throw
				// FormatException.
				newS.Height = int.Parse(val["height"].ToString());
			}

			if (val.ContainsKey("width"))
			{
				newS.Width = int.Parse(val["width"].ToString());
			}
			
			/* 変更が無ければ終了 */
			if (newS.Equals(oldS)) return true;

			// Only the new size is assigned; MaxWidth, MaxHeight and the DNVAL minimums reported
			// by GetProperties are not checked here, and the notify flag is not used.
			Size = newS;

			return true;
		}

		/// <summary>
		/// 位置変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <param name="view">ビュー上に反映する一時処理用の引数</param>
		/// <return>true:処理終了</return>
		public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view)
		{
			// Keys "x" and "y" are optional; a missing key keeps the current coordinate.
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];
			var oldL = Location;
			var newL = Location;

			if (val.ContainsKey("x"))
			{
				newL.X = Int32.Parse(val["x"].ToString());
			}

			if (val.ContainsKey("y"))
			{
				newL.Y = Int32.Parse(val["y"].ToString());
			}

			// The same clamping as DoMove is applied before the comparison, so a request that
			// clamps back to the current location counts as no change.
			if (newL.X < view.DocumentTopLeft.X) { newL.X = view.DocumentTopLeft.X; }
			if (newL.Y < view.DocumentTopLeft.Y) { newL.Y = view.DocumentTopLeft.Y; }
			if (view.DocumentSize.Width + view.DocumentTopLeft.X < newL.X + Size.Width) { newL.X = view.DocumentSize.Width + view.DocumentTopLeft.X - Size.Width; }
			if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newL.Y + Size.Height) { newL.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - Size.Height; }
			// DoMove is called with the current Location as the origin and clamps again before
			// passing the move to the base.
			if (!newL.Equals(oldL))
			{
				DoMove(view, Location, newL);
			}
			else
			{
				// Unlike SetSize, an unchanged location reports false.
				return false;
			}
			return true;
		}

		/// <summary>
		/// フォント名変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		/// <return>ラベルをもっていない場合はfalseが返る</return>
		public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify)
		{
			return false;
		}

		/// <summary>
		/// フォントカラー変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		/// <return>ラベルをもっていない場合はfalseが返る</return>
		public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
		{
			return false;
		}

		/// <summary>
		/// 背景色変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// Null or empty input, or a first dictionary without "background_color", returns
			// false; a value equal to the current color returns true with no change recorded.
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];

			if (!val.ContainsKey("background_color"))
			{
				return false;
			}
			var oldC = BackgroundColor;
			// The parse is given the current color as well as the text, so the result depends on
			// both.
			var newC = DesignerColor.SimpleStringParse(BackgroundColor, val["background_color"].ToString());

			/* 以前の色とNULLではないことを確認 */
			if (oldC.Equals(newC)) return true;

			BackgroundColor = newC;
			// Old and new colors are recorded as boxed Color values;
			// ChangedValueForBackGroundColor casts them back to Color, so the types must match.
			Changed((int)SubHint.BACKGROUND_COLOR, 0, oldC, RectangleF.Empty, 0, newC, RectangleF.Empty);

			/* モバイルに通知する */
			if (notify)
			{
				// The notification sends the color back in the SimpleString form GetProperties
				// uses, wrapped in a one-entry list like the input.
				var cmdval = new List<Dictionary<string, object>>();
				var dic = new Dictionary<string, object>();
				dic.Add("background_color", DesignerColor.SimpleString(newC));
				cmdval.Add(dic);

				var key = new Dictionary<string, object>();
				// If the key cannot be built, the change stays applied and recorded, and only the
				// notification is dropped.
				if (GetNotifyKey(ref key))
				{
					ConnectorInterface.notify(
						"designer_notify_set_object_background_color",
						key,
						cmdval);
				}
			}

			return true;
		}

		/// <summary>
		/// 前景色変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// Same flow as SetBackgroundColor, using the "object_foreground_color" key and the
			// FOREGROUND_COLOR hint.
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];

			if (!val.ContainsKey("object_foreground_color"))
			{
				return false;
			}
			var oldC = ForegroundColor;
			// Parsed against the current foreground color, as the background setter does with its
			// own color.
			var newC = DesignerColor.SimpleStringParse(ForegroundColor, val["object_foreground_color"].ToString());


			///* 以前の色とNULLではないことを確認
			if (oldC.Equals(newC)) return true;

			ForegroundColor = newC;
			// Recorded with FOREGROUND_COLOR so ChangeValue sends undo and redo to
			// ChangedValueForForeGroundColor.
			Changed((int)SubHint.FOREGROUND_COLOR, 0, oldC, RectangleF.Empty, 0, newC, RectangleF.Empty);

			/* モバイルに通知する */
			if (notify)
			{
				/* モバイルに通知する */
				var cmdval = new List<Dictionary<string, object>>();
				var dic = new Dictionary<string, object>();
				dic.Add("object_foreground_color", DesignerColor.SimpleString(newC));
				cmdval.Add(dic);

				var key = new Dictionary<string, object>();
				if (GetNotifyKey(ref key))
				{
					ConnectorInterface.notify(
						"designer_notify_set_object_foreground_color",
						key,
						cmdval);
				}
			}

			return true;
		}

		/// <summary>
		/// 囲い色変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
		{
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];

			// Same flow as the other color setters, using the "object_border_color" key and the
			// BORDER_COLOR hint.
			if (!val.ContainsKey("object_border_color"))
			{
				return false;
			}

			var oldC = BorderColor;
			var newC = DesignerColor.SimpleStringParse(BorderColor, val["object_border_color"].ToString());

			/* 以前の色とNULLではないことを確認 */
			if (oldC.Equals(newC)) return true;

			BorderColor = newC;

			// Recorded with BORDER_COLOR so ChangeValue sends undo and redo to
			// ChangedValueForBorderColor.
			Changed((int)SubHint.BORDER_COLOR, 0, oldC, RectangleF.Empty, 0, newC, RectangleF.Empty);

			/* モバイルに通知する */
			if (notify)
			{
				/* モバイルに通知する */
				var cmdval = new List<Dictionary<string, object>>();
				var dic = new Dictionary<string, object>();
				dic.Add("object_border_color", DesignerColor.SimpleString(newC));
				cmdval.Add(dic);

				var key = new Dictionary<string, object>();
				if (GetNotifyKey(ref key))
				{
					ConnectorInterface.notify(
						"designer_notify_set_object_border_color",
						key,
						cmdval);
				}
			}

			return true;
		}

		/// <summary>
		/// 囲い幅変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		public virtual bool SetBorderWidth(List<Dictionary<string, object>> vals, bool notify)
		{
			if (vals == null || vals.Count <= 0) return false;

			Dictionary<string, object> val = vals[0];
			float oldW = PenWidth;
			// A missing "object_border_width" key leaves newW at 0.0f, which is then compared with
			// the current width like any parsed value.
			float newW = 0.0f;

			if (val.ContainsKey("object_border_width"))
			{
				// float.Parse reads the text with the current culture's number format and throws
				// on text it cannot read.
				newW = float.Parse(val["object_border_width"].ToString());
			}

			/* 以前値とNULLではないことを確認 */
			if (oldW != newW)
			{
				// Old and new widths are recorded as boxed floats, which
				// ChangedValueForBorderWidth casts back with (float).
				this.PenWidth = newW;
				Changed((int)SubHint.BORDER_WIDTH, 0, oldW, RectangleF.Empty, 0, newW, RectangleF.Empty);
				/* モバイルに通知する */
				if (notify)
				{
					List<Dictionary<string, object>> cmdval = new List<Dictionary<string, object>>();
					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic.Add("object_border_width", newW.ToString());
					cmdval.Add(dic);
					Dictionary<string, object> key = new Dictionary<string, object>();
					if (GetNotifyKey(ref key))
					{
						ConnectorInterface.notify(
							"designer_notify_set_object_border_width",
							key,
							cmdval);
					}
				}
			}
			else
			{
				// An unchanged width returns false, unlike the color setters, which return true in
				// that case.
				return false;
			}

			return true;
		}

		/// <summary>
		/// ブラシスタイル変更
		/// </summary>
		/// <param name="vals">変更情報、名前は方向</param>
		/// <param name="notify">モバイルに通知を飛ばすかどうか</param>
		/// <return>true:処理終了</return>
		public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify)
		{
			if (vals == null) return false;

			if (vals.Count <= 0) return false;

			var val = vals[0];

			if (!val.ContainsKey("object_brush_style"))
			{
				return false;
			}
            
			var oldV = BrushStyle;
			GoBrushStyle newV = 0;
			// An unknown name returns false before anything changes; Enum.TryParse also accepts
			// numeric text.
			if (!Enum.TryParse(val["object_brush_style"].ToString(), out newV))
			{
				return false;
			}

			/* 以前値とNULLではないことを確認 */
			if (!newV.Equals(oldV))
			{
				this.BrushStyle = newV;
				// Recorded as boxed GoBrushStyle values for ChangedValueForBrushStyle to cast
				// back.
				Changed((int)SubHint.BRUSH_STYLE, 0, oldV, RectangleF.Empty, 0, newV, RectangleF.Empty);
				/* モバイルに通知する */
				if (notify)
				{
					var cmdval = new List<Dictionary<string, object>>();
					var dic = new Dictionary<string, object>();
					dic.Add("object_brush_style", newV.ToString());
					cmdval.Add(dic);
					var key = new Dictionary<string, object>();
					if (GetNotifyKey(ref key))
					{
						ConnectorInterface.notify(
							"designer_notify_set_object_brush_style",
							key,
							cmdval);
					}
				}
			}

			// Reached both when the style changed and when it was already equal, so true does not
			// show whether anything changed.
			return true;
		}

		/* 値を変更する */
		public override void ChangeValue(GoChangedEventArgs e, bool undo)
		{
			// The helpers fill cmd and val by ref; if both stay empty, no notification is sent.
			string cmd = String.Empty;
			Dictionary<string, object> val = new Dictionary<string, object>();

			// Only the five custom hints are handled here; all other hints go to the base class.
			if (e.SubHint == (int)SubHint.BACKGROUND_COLOR)
			{
				ChangedValueForBackGroundColor(ref cmd, ref val, e, undo);
			}
			else if (e.SubHint == (int)SubHint.FOREGROUND_COLOR)
			{
				ChangedValueForForeGroundColor(ref cmd, ref val, e, undo);
			}
			else if (e.SubHint == (int)SubHint.BORDER_COLOR)
			{
				ChangedValueForBorderColor(ref cmd, ref val, e, undo);
			}
			else if (e.SubHint == (int)SubHint.BORDER_WIDTH)
			{
				ChangedValueForBorderWidth(ref cmd, ref val, e, undo);
			}
			else if (e.SubHint == (int)SubHint.BRUSH_STYLE)
			{
				ChangedValueForBrushStyle(ref cmd, ref val, e, undo);
			}
			else
			{
				// For the custom hints the base ChangeValue is not called, and the helpers only
				// build the notification command and payload.
				base.ChangeValue(e, undo);
			}

			/* モバイルに通知する */
			if (cmd != String.Empty && 0 < val.Count)
			{
				// The payload is one dictionary wrapped in a list, the same shape the Set* methods
				// send.
				Dictionary<string, object> key = new Dictionary<string, object>();
				if (GetNotifyKey(ref key))
				{
					ConnectorInterface.notify(
                    cmd, key, new List<Dictionary<string, object>> { val });
				}
			}
		}
		/* 背景色変更が呼ばれた時に呼ばれる */
		private bool ChangedValueForBackGroundColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			Color oldval = Color.Empty;
			Color newval = Color.Empty;

			// The value reported is e.OldValue when undo is true and e.NewValue on redo; that
			// value is kept in oldval.
			if (undo)
			{
				oldval = (Color)e.OldValue;
				newval = (Color)e.NewValue;
			}
			else
			{
				// Example: a change from red to blue reported on redo gives oldval blue and newval
				// red, and blue is sent.
				oldval = (Color)e.NewValue;
				newval = (Color)e.OldValue;
			}
			// Colors are compared by their SimpleString text, so two colors with the same text
			// send nothing.
			if (DesignerColor.SimpleString(oldval) != DesignerColor.SimpleString(newval))
			{
				cmd = "designer_notify_set_object_background_color";
				// The payload key matches the one SetBackgroundColor and GetProperties use.
				val.Add("background_color", DesignerColor.SimpleString(oldval));
			}
			return true;
		}
		/* 文字色変更が呼ばれた時に呼ばれる */
		private bool ChangedValueForForeGroundColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			Color oldval = Color.Empty;
			Color newval = Color.Empty;

			if (undo)
			{
				oldval = (Color)e.OldValue;
				newval = (Color)e.NewValue;
			}
			else
			{
				oldval = (Color)e.NewValue;
				newval = (Color)e.OldValue;
			}
			if (DesignerColor.SimpleString(oldval) != DesignerColor.SimpleString(newval))
			{
				cmd = "designer_notify_set_object_foreground_color";
				val.Add("object_foreground_color", DesignerColor.SimpleString(oldval));
			}
			return true;
		}
		/* 囲い色変更が呼ばれた時に呼ばれる */
		private bool ChangedValueForBorderColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			Color oldval = Color.Empty;
			Color newval = Color.Empty;

			if (undo)
			{
				oldval = (Color)e.OldValue;
				newval = (Color)e.NewValue;
			}
			else
			{
				oldval = (Color)e.NewValue;
				newval = (Color)e.OldValue;
			}
			if (DesignerColor.SimpleString(oldval) != DesignerColor.SimpleString(newval))
			{
				cmd = "designer_notify_set_object_border_color";
				val.Add("object_border_color", DesignerColor.SimpleString(oldval));
			}
			return true;
		}
		/* 囲い幅変更が呼ばれた時に呼ばれる */
		private bool ChangedValueForBorderWidth(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			float oldval = 0.0f;
			float newval = 0.0f;

			if (undo)
			{
				oldval = (float)e.OldValue;
				newval = (float)e.NewValue;
			}
			else
			{
				oldval = (float)e.NewValue;
				newval = (float)e.OldValue;
			}
			// Unlike the color helpers, cmd is set even when the widths are equal; ChangeValue
			// still sends nothing then because val stays empty.
			cmd = "designer_notify_set_object_border_width";
			if (oldval != newval)
			{
				// The width is sent as text through float.ToString, matching SetBorderWidth.
				val.Add("object_border_width", oldval.ToString());
			}
			return true;
		}
		/* ブラシスタイル変更が呼ばれた時に呼ばれる */
		private bool ChangedValueForBrushStyle(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			GoBrushStyle oldval = GoBrushStyle.Solid;
			GoBrushStyle newval = GoBrushStyle.Solid;

			if (undo)
			{
				oldval = (GoBrushStyle)e.OldValue;
				newval = (GoBrushStyle)e.NewValue;
			}
			else
			{
				oldval = (GoBrushStyle)e.NewValue;
				newval = (GoBrushStyle)e.OldValue;
			}
			// Enum values are compared directly, and the name is sent through ToString, the form
			// SetBrushStyle accepts.
			if (oldval != newval)
			{
				cmd = "designer_notify_set_object_brush_style";
				val.Add("object_brush_style", oldval.ToString());
			}
			return true;
		}

		/* Changed */
		public override void Changed(int subhint,
			int oldI, object oldVal, RectangleF oldRect,
			int newI, object newVal, RectangleF newRect)
		{
			// Only bounds changes are inspected; every hint, this one included, still reaches
			// base.Changed at the end.
			if (subhint == GoObject.ChangedBounds)
			{
				DesignerDocument doc = Document as DesignerDocument;
				if (doc != null)
				{
					var view = doc.ViewManager.GetSheetObjectForViewMananger(doc.SheetUniqueID) as DesignerDrawView;
					if (view != null)
					{
						// Only the view's primary selection reports moves and resizes, so other
						// selected objects that move along with it send nothing from here.
						if (view.Selection.Primary == this)
						{
							// Location and size are compared separately, so a resize that also
							// moves the origin sends two notifications, location first.
							if (!oldRect.Location.Equals(newRect.Location))
							{
								var vals = new Dictionary<string, object>();
								vals.Add("x", newRect.Location.X);
								vals.Add("y", newRect.Location.Y);

								var cmdvals = new List<Dictionary<string, object>>();
								cmdvals.Add(vals);

								Dictionary<string, object> key = new Dictionary<string, object>();
								if (GetNotifyKey(ref key))
								{
									ConnectorInterface.notify(
										"designer_notify_set_object_location",
										key,
										cmdvals);
								}
							}

							// Width and height come from the new bounds rectangle, so the values
							// sent are the new size.
							if (!oldRect.Size.Equals(newRect.Size))
							{
								var vals = new Dictionary<string, object>();
								vals.Add("width", newRect.Size.Width);
								vals.Add("height", newRect.Size.Height);

								var cmdvals = new List<Dictionary<string, object>>();
								cmdvals.Add(vals);

								Dictionary<string, object> key = new Dictionary<string, object>();
								if (GetNotifyKey(ref key))
								{
									ConnectorInterface.notify(
										"designer_notify_set_object_size",
										key,
										cmdvals);
								}
							}
						}
					}
				}
			}

			// Called after any notification, so those messages are sent before the base class
			// handles the change.
			base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
		}
		/* Changed */

		/// <summary>
		/// メニューの取得
		/// </summary>
		/// <param name="view">画面</param>
		/// <return>メニュー</return>
		public override ContextMenuStrip GetContextMenuStrip(GoView view)
		{
			// Every menu item is wired to a handler of DesignerDrawView, so for any other view no
			// menu is given.
			var designerView = view as DesignerDrawView;
			if (designerView == null)
			{
				return null;
			}
			var menu = new DesignerContextMenu(view);
			// The square is stored in the menu's Tag along with the view the menu was created for.
			menu.Tag = this;
			menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;


			// cut
			var image = SvgReaderInstance.instance().FromSVGIcon(
				"cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
			var item = new ToolStripMenuItem("Cut", image, designerView.OnClickCut);
			item.Enabled = true;
			item.ShortcutKeyDisplayString = "Ctrl+X";
			menu.Items.Add(item);

			// copy
			image = SvgReaderInstance.instance().FromSVGIcon(
				"copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
			item = new ToolStripMenuItem("Copy", image, designerView.OnClickCopy);
			item.Enabled = true;
			item.ShortcutKeyDisplayString = "Ctrl+C";
			menu.Items.Add(item);

			// paste
			image = SvgReaderInstance.instance().FromSVGIcon(
				"paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
			item = new ToolStripMenuItem("Paste", image, designerView.OnClickPaste);
			// Paste and Create Device Group are enabled according to the view's current state at
			// the time the menu is built; the other items are always enabled.
			item.Enabled = designerView.CanPaste();
			item.ShortcutKeyDisplayString = "Ctrl+V";
			menu.Items.Add(item);

			menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

			// duplicate
			item = new ToolStripMenuItem("Duplicate", null, designerView.OnClickDuplicate);
			item.Enabled = true;
			item.ShortcutKeyDisplayString = "Ctrl+D";
			menu.Items.Add(item);

			// delete
			item = new ToolStripMenuItem("Delete", null, designerView.OnClickDelete);
			item.Enabled = true;
			menu.Items.Add(item);

			menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

			// create group
			item = new ToolStripMenuItem("Create Device Group", null, designerView.OnClickCreateGroup);
			// CanCreateGroup is asked once here, so the enabled state is fixed for the life of
			// this menu.
			item.Enabled = designerView.CanCreateGroup();
			menu.Items.Add(item);

			menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

			/* --------------------
			// menu : context menu... */
			// bring to front
			item = new ToolStripMenuItem("Bring to Front", null, designerView.OnClickBringToFront);
			item.Enabled = true;
			menu.Items.Add(item);

			// send to back
			item = new ToolStripMenuItem("Send to Back", null, designerView.OnClickSendToBack);
			item.Enabled = true;
			menu.Items.Add(item);

			return menu;
		}

	}
}
