/*
 * Exposes one user-defined block node to a property grid and writes edits back to it. The
 * constructor copies the node's label, font, colours, brush style, size, wiring steps, expand
 * state, protect flag and lock mode into _tmp snapshot fields. The plain property setters only
 * update those snapshots, after filtering or clamping the value. The matching Set methods apply a
 * value to the node, report it through Changed with a numeric sub-hint, and then refresh the
 * snapshot; GetSubHint maps property names to those same numbers. Type and Location instead write
 * to the node directly, inside a document transaction opened by StartValueChange and closed by
 * EndValueChange.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using Northwoods.Go;
using Designer.Widget;
using Designer.UI;
using Designer.Widget.PropertyGrid;



namespace Designer.Core
{
	/// <summary>
	/// ダイアグラムシステムのユーザブロックノード要素の補助情報です。
	/// </summary>
	[Serializable]
	public class DiagramUserBlockNodeInfo : IDiagramNodeInfo, ICloneable
	{
		/// <summary>
		/// The node being edited. It must be non-null for the constructor, the getters that read
		/// through it, and every Set method; only Changed tolerates null, which is the state Clone
		/// leaves behind.
		/// </summary>
		protected DiagramUserBlockNode m_node;
		/// <summary>
		/// Colour wrappers returned by the Display*Color properties. The constructor creates each
		/// one, and the SetDisplay* methods keep its Color or Opacity in step with the node.
		/// </summary>
		private PropertyColor m_textColor;
		private PropertyColor m_backColor;
		private PropertyColor m_foreColor;
		private PropertyColor m_borderColor;
		/// <summary>
		/// Snapshot fields. The constructor fills them from the node, the plain property setters
		/// overwrite them, and each Set method refreshes its field after writing the node.
		/// </summary>
		private string _tmpLabel;
		private bool _tmpProtect;
		private DiagramUserBlockNode.LOCK_MODE _tmpLockmode;
		private Font _tmpFont;
		private Color _tmpTextColor;
		private Color _tmpBackColor;
		private Color _tmpForegroundColor;
		private Color _tmpBorderColor;
		private GoBrushStyle _tmpStyle;
		private Size _tmpSize;
		private float _tmpFromEndSegmentLengthStep;
		private float _tmpToEndSegmentLengthStep;
		private bool _tmpExpand;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="node">ユーザブロックノード</param>
		public DiagramUserBlockNodeInfo(DiagramUserBlockNode node)
		{
			_tmpSize = Size.Empty;
			m_node = node;
			_tmpLabel = m_node.TopLabel.Text;
			// The bool returned by GetPointFont is not checked here, so the snapshot holds
			// whatever the out parameter receives.
			m_node.GetPointFont(out _tmpFont);
			_tmpTextColor = m_node.TopLabel.TextColor;
			// The icon must be a GoRectangle at construction; these direct casts throw
			// InvalidCastException otherwise. SetBackColor and its siblings use as instead and do
			// nothing for a non-rectangle icon.
			_tmpBackColor = ((GoShape)(GoRectangle)m_node.Icon).BrushColor;
			_tmpForegroundColor = ((GoShape)(GoRectangle)m_node.Icon).BrushForeColor;
			_tmpBorderColor = ((GoShape)(GoRectangle)m_node.Icon).PenColor;
			_tmpStyle = m_node.Shape.BrushStyle;
			_tmpSize = m_node.Icon.Size.ToSize();
			_tmpFromEndSegmentLengthStep = m_node.FromEndSegmentLengthStep;
			_tmpToEndSegmentLengthStep = m_node.ToEndSegmentLengthStep;
			_tmpExpand = m_node.IsExpanded;
			_tmpProtect = m_node.Protect;
			_tmpLockmode = m_node.LockMode;

			// Each wrapper is built from this object and the name that Utility.GetPropName yields
			// for the matching plain Color property.
			m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));
			m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));
			m_foreColor = new PropertyColor(this, Utility.GetPropName(() => ForegroundColor));
			m_borderColor = new PropertyColor(this, Utility.GetPropName(() => BorderColor));
		}

		/// <summary>
		/// ダイアグラムシステムのユーザブロックノード要素の補助情報をクローンします。
		/// </summary>
		/// <returns>ダイアグラムシステムのユーザブロックノード要素の補助情報のクローン</returns>
		public object Clone()
		{
			// MemberwiseClone is shallow, so the clone would otherwise share the node and the four
			// PropertyColor objects. Clearing them detaches the clone, but the clone must have
			// Node reassigned before any getter that reads the node, or any Set method, is used on
			// it.
			DiagramUserBlockNodeInfo clone = (DiagramUserBlockNodeInfo)this.MemberwiseClone();
			clone.Node = null;
			clone.DisplayTextColor = null;
			clone.DisplayBackColor = null;
			clone.DisplayForegroundColor = null;
			clone.DisplayBorderColor = null;
			return clone;
		}

		#region 共用
		/// <summary>
		/// グループのGUIDを取得します。
		/// </summary>
		[Description(@"グループのGUID。")]
		[Browsable(false)]
		[Category("\tUser Defined Block")]
		public Guid UID
		{
			// Reads the node directly, so it throws NullReferenceException on a clone whose Node
			// is still null.
			get { return m_node.UID; }
		}

		/// <summary>
		/// ユーザブロックノードを取得・設定します。
		/// </summary>
		[Browsable(false)]
		public DiagramUserBlockNode Node
		{
			get { return m_node; }
			set { m_node = value; }
		}
		#endregion

		#region 設定
		/// <summary>
		/// ユーザブロックノードのフォーム名を取得または設定
		/// </summary>
		[TypeConverter(typeof(UserBlockTypeConverter))]
		[Editor(typeof(UserBlockTypeEditor), typeof(UITypeEditor))]
		[Category("\tUser Defined Block")]
		[DisplayName("Form")]
		public string Type
		{
			get { return m_node.Type; }
			set
			{
				// The transaction wraps the change so that EndValueChange can notify the document
				// with InfoValueChanged and close it as "Info Edit". If the node has no document,
				// both calls return false and the type is still assigned.
				StartValueChange();
				m_node.Type = value;
				EndValueChange();
			}
		}

		/// <summary>
		/// ユーザブロックノードのラベルを取得または設定
		/// </summary>
		[Category("\tUser Defined Block")]
		public string Label
		{
			get { return _tmpLabel; }
			set
			{
				_tmpLabel = value;
			}
		}
		/// <summary>
		/// Records sub-hint 10400 unconditionally, even when the text is unchanged. It then writes
		/// Label, not TopLabel, which is the label the constructor read.
		/// </summary>
		public void SetLabel(string label)
		{
			Changed(10400, (object)m_node.Label.Text, (object)label);
			m_node.Label.Text = label;

			_tmpLabel = label;
		}
		
		/// <summary>
		/// ユーザブロックノードの保護の有無を取得または設定
		/// </summary>
		[Browsable(false)]
		[Category("\tUser Defined Block")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Protect
		{
			get { return _tmpProtect; }
			set
			{
				_tmpProtect = value;
			}
		}
		public void SetProtect(bool protect)
		{
			// A change is recorded only when the flag actually differs, but the node and snapshot
			// are assigned either way.
			if (m_node.Protect != protect)
				Changed(10410, (object)m_node.Protect, (object)protect);
			m_node.Protect = protect;

			_tmpProtect = protect;
		}
		
		/// <summary>
		/// ユーザブロックノードのロック動作Modeを取得または設定
		/// </summary>
		[DisplayName("Lock Mode")]
		[Category("\tUser Defined Block")]
		public DiagramUserBlockNode.LOCK_MODE LockMode
		{
			get { return _tmpLockmode; }
			set
			{
				_tmpLockmode = value;
			}
		}
		public void SetLockMode(DiagramUserBlockNode.LOCK_MODE lockmode)
		{
			// Unlike SetProtect, this records sub-hint 10411 even when the mode is unchanged.
			Changed(10411, (object)m_node.LockMode, (object)lockmode);
			m_node.LockMode = lockmode;
			_tmpLockmode = lockmode;
		}
		#endregion

		#region 表示
		/// <summary>
		/// ユーザブロックノードのフォントを取得または設定
		/// </summary>
		[Editor(typeof(FontTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(FilteredFontConverter))]
		[Category("Display")]
		public Font Font
		{
			get { return _tmpFont; }
			set
			{
				// A null font leaves the snapshot unchanged.
				if (value == null)
					return;

				// Oversized fonts are rebuilt at size 500, keeping family, style, unit and GDI
				// settings. For example, a 720-unit font is stored as 500.
				if (value.Size > 500)
				{
					_tmpFont = new Font(value.FontFamily, 500, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
				}
				else
				{
					_tmpFont = value;
				}
			}
		}
		public void SetFont(Font font)
		{
			// An oversized font is not applied as given. SetFontSize(500) rebuilds from the
			// label's current font, so only the size changes and the other attributes of the
			// argument are dropped.
			if (font.Size > 500)
			{
				SetFontSize(500);
				return;
			}

			Font oldfont;
			// Nothing happens unless the current point font can be read and SetPointFont reports
			// success. Only then are the snapshot and change record (10401) updated, and here the
			// change is recorded after the node is changed.
			if( m_node.GetPointFont(out oldfont) )
			{
				if(m_node.SetPointFont(font) == true)
				{
					_tmpFont = font;
					Changed(10401, oldfont, font);
				}
			}
		}

		public void SetFontName(string name)
		{
			// Assumes TopLabel is a DiagramTextBase. Every attribute other than the name is taken
			// from the label's current font.
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			Font newfont = new Font(name, oldfont.Size, oldfont.Style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontSize(float size)
		{
			// The clamp runs before the equality test. If the current size is 500, a request for
			// 600 becomes 500 and returns without recording anything.
			if (size > 500)
			{
				size = 500;
			}

			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			if (oldfont.Size == size)
			{
				return;
			}
			Font newfont = new Font(oldfont.FontFamily, size, oldfont.Style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontUnit(GraphicsUnit unit)
		{
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			Font newfont = new Font(oldfont.FontFamily, oldfont.Size, oldfont.Style, unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontBold(bool bold)
		{
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			FontStyle style = oldfont.Style;
			// Sets or clears only the Bold bit. For example, Bold|Italic with bold=false gives
			// Italic, and Italic with bold=true gives Bold|Italic.
			style = bold ? (style | FontStyle.Bold) : (style & ~FontStyle.Bold);
			Font newfont = new Font(oldfont.FontFamily, oldfont.Size, style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontItalic(bool italic)
		{
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			FontStyle style = oldfont.Style;
			style = italic ? (style | FontStyle.Italic) : (style & ~FontStyle.Italic);
			Font newfont = new Font(oldfont.FontFamily, oldfont.Size, style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontStrikeout(bool strikeout)
		{
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			FontStyle style = oldfont.Style;
			style = strikeout ? (style | FontStyle.Strikeout) : (style & ~FontStyle.Strikeout);
			Font newfont = new Font(oldfont.FontFamily, oldfont.Size, style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}

		public void SetFontUnderline(bool underline)
		{
			Font oldfont = (m_node.TopLabel as DiagramTextBase).PointFont;
			FontStyle style = oldfont.Style;
			style = underline ? (style | FontStyle.Underline) : (style & ~FontStyle.Underline);
			Font newfont = new Font( oldfont.FontFamily, oldfont.Size, style, oldfont.Unit, oldfont.GdiCharSet, oldfont.GdiVerticalFont);
			SetFont(newfont);
		}


		/// <summary>
		/// ユーザブロックノードの文字色を取得または設定
		/// </summary>
		[DisplayName("Font Color (隠し)")]
		[Browsable(false)]
		[Category("Display")]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorTypeConverter))]
		public Color TextColor
		{
			get { return _tmpTextColor; }
			set
			{
				// Color.Empty is treated as "no value" and leaves the snapshot unchanged, as in
				// the other three colour setters.
				if (value == Color.Empty)
					return;

				_tmpTextColor = value;
			}
		}
		public void SetTextColor(Color color)
		{
			// With no top label, nothing is changed or recorded.
			if(m_node.TopLabel != null)
			{
				Changed(10402, (object)m_node.TopLabel.TextColor, (object)color);
				m_node.TopLabel.TextColor = color;

				_tmpTextColor = color;
			}
		}

		/// <summary>
		/// ユーザブロックノードの文字色を取得
		/// </summary>
		[Category("Display")]
		[DisplayName("Font Color")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		public PropertyColor DisplayTextColor
		{
			get { return m_textColor; }
			set { m_textColor = value; }
		}
		public void SetDisplayTextColor(PropertyColor color)
		{
			// The node is updated first through SetTextColor, then the wrapper is given the same
			// colour so the grid shows it.
			SetTextColor(color.Color);
			m_textColor.Color = color.Color;
		}
		public void SetDisplayTextColorOpacity(byte opacity)
		{
			// The new alpha is combined with the RGB of the snapshot, not of the node. For
			// example, opacity 128 on snapshot ARGB(255,255,0,0) gives ARGB(128,255,0,0).
			SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
			m_textColor.Opacity = opacity;
		}

		/// <summary>
		/// ユーザブロックノードの背景色を取得または設定
		/// </summary>
		[Category("Display")]
		[DisplayName("Background Color (隠し)")]
		[Browsable(false)]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorTypeConverter))]
		public Color BackColor
		{
			get { return _tmpBackColor; }
			set
			{
				if (value == Color.Empty)
					return;

				_tmpBackColor = value;
			}
		}
		public void SetBackColor(Color color)
		{
			// Background, foreground and border colours live on the icon rectangle. If the icon is
			// not a GoRectangle, nothing is changed or recorded.
			GoRectangle rect = m_node.Icon as GoRectangle;
			if (rect != null)
			{
				Changed(10403, (object)rect.BrushColor, (object)color);
				rect.BrushColor = color;
				m_node.Icon = rect;
				_tmpBackColor = color;
			}
		}

		/// <summary>
		/// ユーザブロックノードの背景色を取得
		/// </summary>
		[Category("Display")]
		[DisplayName("Background Color")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		public PropertyColor DisplayBackColor
		{
			get { return m_backColor; }
			set { m_backColor = value; }
		}
		public void SetDisplayBackColor(PropertyColor color)
		{
			SetBackColor(color.Color);
			m_backColor.Color = color.Color;
		}
		public void SetDisplayBackColorOpacity(byte opacity)
		{
			SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
			m_backColor.Opacity = opacity;
		}

		/// <summary>
		/// ユーザブロックノードの塗前景色を取得または設定
		/// </summary>
		[Category("Display")]
		[DisplayName("Foreground Color (隠し)")]
		[Browsable(false)]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorTypeConverter))]
		public Color ForegroundColor
		{
			get { return _tmpForegroundColor; }
			set
			{
				if (value == Color.Empty)
					return;

				_tmpForegroundColor = value;
			}
		}
		public void SetForegroundColor(Color color)
		{
			// Same pattern as SetBackColor, applied to BrushForeColor with sub-hint 10404.
			GoRectangle rect = m_node.Icon as GoRectangle;
			if (rect != null)
			{
				Changed(10404, (object)rect.BrushForeColor, (object)color);
				rect.BrushForeColor = color;
				m_node.Icon = rect;
				_tmpForegroundColor = color;
			}
		}

		/// <summary>
		/// ユーザブロックノードの塗前景色を取得
		/// </summary>
		[Category("Display")]
		[DisplayName("Foreground Color")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		public PropertyColor DisplayForegroundColor
		{
			get { return m_foreColor; }
			set { m_foreColor = value; }
		}
		public void SetDisplayForegroundColor(PropertyColor color)
		{
			SetForegroundColor(color.Color);
			m_foreColor.Color = color.Color;
		}
		public void SetDisplayForegroundColorOpacity(byte opacity)
		{
			SetForegroundColor(Color.FromArgb(opacity, _tmpForegroundColor));
			m_foreColor.Opacity = opacity;
		}

		/// <summary>
		/// ユーザブロックノードの線色を取得または設定
		/// </summary>
		[Category("Display")]
		[DisplayName("Border Color (隠し)")]
		[Browsable(false)]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorTypeConverter))]
		public Color BorderColor
		{
			get { return _tmpBorderColor; }
			set
			{
				if (value == Color.Empty)
					return;

				_tmpBorderColor = value;
			}
		}
		public void SetBorderColor(Color color)
		{
			// Same pattern as SetBackColor, applied to PenColor with sub-hint 10405.
			GoRectangle rect = m_node.Icon as GoRectangle;
			if (rect != null)
			{
				Changed(10405, (object)(rect.PenColor), (object)color);
				rect.PenColor = color;
				m_node.Icon = rect;
				_tmpBorderColor = color;
			}
		}

		/// <summary>
		/// ユーザブロックノードの線色を取得
		/// </summary>
		[Category("Display")]
		[DisplayName("Border Color")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		public PropertyColor DisplayBorderColor
		{
			get { return m_borderColor; }
			set { m_borderColor = value; }
		}
		public void SetDisplayBorderColor(PropertyColor color)
		{
			SetBorderColor(color.Color);
			m_borderColor.Color = color.Color;
		}
		public void SetDisplayBorderColorOpacity(byte opacity)
		{
			SetBorderColor(Color.FromArgb(opacity, _tmpBorderColor));
			m_borderColor.Opacity = opacity;
		}

		/// <summary>
		/// ユーザブロックノードの塗りぶしスタイルを取得または設定
		/// </summary>
		[Category("Display")]
		[DisplayName("Brush Style")]
		public GoBrushStyle BrushStyle
		{
			get { return _tmpStyle; }
			set
			{
				_tmpStyle = value;
			}
		}
		public void SetBrushStyle(GoBrushStyle style)
		{
			// Brush style is read from and written to Shape, not the icon rectangle used for the
			// colours.
			Changed(10406, (object)m_node.Shape.BrushStyle, (object)style);
			m_node.Shape.BrushStyle = style;
			_tmpStyle = style;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// ユーザブロックノードのアイコン座標を取得または設定
		/// </summary>
		[Category("Display")]
		[TypeConverter(typeof(NoErrorPointConverter))]
		public Point Location
		{
			// Fractions are dropped toward zero. For example, (10.7, 3.2) shows as (10, 3).
			get { return Point.Truncate(m_node.Icon.Location); }
			set
			{
				// 座標に逆行/限界チェック
				Point newLocation = Point.Truncate(Utility.AdjustPosition(value, (SizeF)Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, null));
				
				Point oldLocation = Point.Truncate(m_node.Icon.Location);
				// A value that clamps and truncates to the current location opens no transaction
				// and records nothing.
				if (oldLocation == newLocation)
					return;


				StartValueChange();

				Changed(10407, (object)Point.Truncate(m_node.Icon.Location), (object)newLocation);
				// The old float position is captured before assignment because ComputeMove needs
				// both the previous and the new location.
				PointF oldLoc = m_node.Icon.Location;
				m_node.Icon.Location = newLocation;
				m_node.ComputeMove(oldLoc, newLocation);
				EndValueChange();
			}
		}

		/// <summary>
		/// ユーザブロックノードのサイズを取得または設定
		/// </summary>
		[Category("Display")]
		[TypeConverter(typeof(NoErrorSizeConverter))]
		public Size Size
		{
			get { return _tmpSize; }
			set
			{
				// Only the snapshot is updated here; the node's size changes only through SetSize
				// or SetSizeUndo. In the expanded case the value first passes through
				// GetRefreshSize, and when the icon is a DiagramUserBlockRectangle both cases are
				// bounded by its MinimumSize, UBLOCK_MAX_SIZE, the view limit and the parent.
				Size size = value;

				// タイトルノードのサイズが最小サイズより大きいか
				// サイズが他のノードにかぶってしないか
				if (m_node.IsExpanded)
				{
					// 展開時
					SizeF sz = m_node.GetRefreshSize(size);
					if (m_node.Icon is DiagramUserBlockRectangle)
					{
						DiagramUserBlockRectangle rect = m_node.Icon as DiagramUserBlockRectangle;
						SizeF _MaximumSize = DesignerDefVal.UBLOCK_MAX_SIZE;
						SizeF adjustsize = Utility.AdjustSize(this.Location, sz, DesignerDefVal.VIEW_MAX_LOCATION, rect.MinimumSize, _MaximumSize, m_node.Parent);
						size = adjustsize.ToSize();
					}
				}
				else
				{
					// 収縮時
					if (m_node.Icon is DiagramUserBlockRectangle)
					{
						DiagramUserBlockRectangle rect = m_node.Icon as DiagramUserBlockRectangle;
						SizeF _MaximumSize = DesignerDefVal.UBLOCK_MAX_SIZE;
						size = Utility.AdjustSize(Location, (SizeF)size, DesignerDefVal.VIEW_MAX_LOCATION, rect.MinimumSize, _MaximumSize, m_node.Parent).ToSize();
					}
				}

				_tmpSize = size;
			}
		}

		public void SetSizeUndo(Size size)
		{
			// Writes the expanded or collapsed size directly, without the bounds SetSize applies.
			// The snapshot is then read back from the node, so it reflects any adjustment the node
			// makes on assignment.
			Changed(10408, (object)m_node.Icon.Size.ToSize(), (object)size);
			if (m_node.IsExpanded == true)
			{
				m_node.ExpandSize = size;
				_tmpSize = m_node.ExpandSize.ToSize();
			}
			else
			{
				m_node.CollapseSize = size;
				_tmpSize = m_node.CollapseSize.ToSize();
			}
		}

		public void SetSize(Size size)
		{
			// Expanded and collapsed sizes are stored separately, and only the one for the current
			// state is changed.
			if (m_node.IsExpanded == true)
			{
				// 展開時
				SizeF sz = m_node.GetRefreshSize(size);
				if (m_node.Icon is DiagramUserBlockRectangle)
				{
					DiagramUserBlockRectangle rect = m_node.Icon as DiagramUserBlockRectangle;
					SizeF _MaximumSize = DesignerDefVal.UBLOCK_MAX_SIZE;
					SizeF adjustsize = Utility.AdjustSize(this.Location, sz, DesignerDefVal.VIEW_MAX_LOCATION, rect.MinimumSize, _MaximumSize, m_node.Parent);
					sz = adjustsize.ToSize();
				}

				// The comparison uses the stored expanded size truncated to integers, so
				// fractional differences alone do not count as a change.
				if( (SizeF)m_node.ExpandSize.ToSize() == sz )
					return;

				// Two change records result: 10408 here with the icon's current size, then 10416
				// inside SetExpandSize with the stored expanded size.
				Changed(10408, (object)m_node.Icon.Size.ToSize(), (object)sz.ToSize());
				SetExpandSize(sz);
				_tmpSize = m_node.ExpandSize.ToSize();
			}
			else
			{
				// 収縮時
				if (m_node.Icon is DiagramUserBlockRectangle)
				{
					DiagramUserBlockRectangle rect = m_node.Icon as DiagramUserBlockRectangle;
					SizeF _MaximumSize = DesignerDefVal.UBLOCK_MAX_SIZE;
					SizeF adjustsize = Utility.AdjustSize(Location, size, DesignerDefVal.VIEW_MAX_LOCATION, rect.MinimumSize, _MaximumSize, m_node.Parent);
					size = adjustsize.ToSize();
				}

				if( m_node.CollapseSize.ToSize() == size )
					return;

				// As in the expanded branch, 10408 is followed by 10417 from SetCollapseSize.
				Changed(10408, (object)m_node.Icon.Size.ToSize(), (object)size);
				SetCollapseSize(size);
				_tmpSize = m_node.CollapseSize.ToSize();
			}
		}

		public void SetSizeWidth(int width)
		{
			// The other dimension comes from the icon's current size, and the result still passes
			// through SetSize's bounds and equality check.
			Size size = m_node.Icon.Size.ToSize();
			size.Width = width;
			SetSize(size);
		}

		public void SetSizeHeight(int height)
		{
			Size size = m_node.Icon.Size.ToSize();
			size.Height = height;
			SetSize(size);
		}

		public void SetExpandSize(SizeF size)
		{
			// Records sub-hint 10416 and assigns without any bounds, so callers needing limits
			// must go through SetSize.
			Changed(10416, (object)this.Node.ExpandSize, (object)size);
			this.Node.ExpandSize = size;
		}

		public void SetCollapseSize(SizeF size)
		{
			Changed(10417, (object)this.Node.CollapseSize, (object)size);
			this.Node.CollapseSize = size;
		}

		/// <summary>
		/// ユーザブロックノードのL-ポートセグメント長を取得または設定
		/// </summary>
		[TypeConverter(typeof(NoErrorSingleConverter))]
		[DisplayName("Output Wiring Step")]
		[Category("Display")]
		public float FromEndSegmentLengthStep
		{
			get { return _tmpFromEndSegmentLengthStep; }
			set
			{
				// Only an upper limit of 999 applies. For example, 1500 becomes 999, and -5 is
				// kept as it is.
				float val = 999 < value ? 999 : value;
				_tmpFromEndSegmentLengthStep = val;
			}
		}
		public void SetFromEndSegmentLengthStep(float val)
		{
			val = 999 < val ? 999 : val;
			// The clamp runs before the comparison, so re-entering a value above 999 when the step
			// is already 999 does nothing.
			if (m_node.FromEndSegmentLengthStep == val)
				return;

			Changed(10412, (object)m_node.FromEndSegmentLengthStep, (object)val);
			m_node.FromEndSegmentLengthStep = val;
			_tmpFromEndSegmentLengthStep = val;
			// Every link of the node is rerouted so that existing wires pick up the new output
			// step.
			GoNodeLinkEnumerator iter = m_node.Links;
			foreach( DiagramLink link in iter )
			{
				link.UpdateRoute();
			}
		}

		/// <summary>
		/// ユーザブロックノードのR-ポートセグメント長を取得または設定
		/// </summary>
		[TypeConverter(typeof(NoErrorSingleConverter))]
		[Category("Display")]
		[DisplayName("Input Wiring Step")]
		public float ToEndSegmentLengthStep
		{
			get { return _tmpToEndSegmentLengthStep; }
			set
			{
				float val = 999 < value ? 999 : value; 
				_tmpToEndSegmentLengthStep = val;
			}
		}
		public void SetToEndSegmentLengthStep(float val)
		{
			val = 999 < val ? 999 : val;
			// Same clamp and early return as SetFromEndSegmentLengthStep, applied to the input
			// step with sub-hint 10413.
			if (m_node.ToEndSegmentLengthStep == val)
				return;

			Changed(10413, (object)m_node.ToEndSegmentLengthStep, (object)val);
			m_node.ToEndSegmentLengthStep = val;
			_tmpToEndSegmentLengthStep = val;
			// Links are rerouted for the new input step as well.
			GoNodeLinkEnumerator iter = m_node.Links;
			foreach( DiagramLink link in iter )
			{
				link.UpdateRoute();
			}
		}

		/// <summary>
		/// ユーザブロックノードの展開状態を取得または設定
		/// </summary>
		[Browsable(false)]
		[Category("Display")]
		public bool Expand
		{
			get { return _tmpExpand; }
			set
			{
				_tmpExpand = value;
			}
		}
		public void SetExpand(bool expand)
		{
			// The change is recorded only when the state differs, but the node's SetExpand is
			// called either way.
			if (m_node.IsExpanded != expand)
				Changed(10409, (object)m_node.IsExpanded, (object)expand);
			m_node.SetExpand(expand);
			_tmpExpand = expand;
		}
		#endregion

		#region 編集
		private bool StartValueChange()
		{
			// Returns false and opens nothing when the node has no document. Every successful call
			// must be paired with EndValueChange so the transaction is closed.
			bool result = true;
			if (m_node.Document != null)
			{
				var doc = m_node.Document as DiagramDoc;
				doc.StartTransaction();
			}
			else
				result = false;

			return result;
		}

		private bool EndValueChange()
		{
			// Notifies the document of the info change before finishing the transaction named
			// "Info Edit"; with no document it does nothing and returns false.
			bool result = true;
			if (m_node.Document != null)
			{
				var doc = m_node.Document as DiagramDoc;
				doc.InfoValueChanged(m_node);
				doc.FinishTransaction("Info Edit");
			}
			else
				result = false;

			return result;
		}
		#endregion

		#region その他
		private void Changed(int subhint, object oldval, object newval)
		{
			// A detached info, such as an unassigned clone, records nothing.
			if (m_node == null)
				return;

			m_node.Changed(subhint, oldval, newval);
		}

		/// <summary>
		/// ダイアグラムシステムの変更通知ヒントを取得します。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		/// <returns>
		/// プロパティ名に対応したヒントです。
		/// ただし、対応するヒントが見つからない場合は、10000を返します。
		/// </returns>
		public int GetSubHint(string propertyName)
		{
			// Sub-hints are the same numbers the Set methods pass to Changed. The last four keys
			// are literal strings that must match exactly as written, for example "Collpase Size",
			// and any other name yields 10000.
			if (propertyName == Utility.GetPropName(() => Label))
				return 10400;
			else if (propertyName == Utility.GetPropName(() => Font))
				return 10401;
			else if (propertyName == Utility.GetPropName(() => TextColor))
				return 10402;
			else if (propertyName == Utility.GetPropName(() => BackColor))
				return 10403;
			else if (propertyName == Utility.GetPropName(() => ForegroundColor))
				return 10404;
			else if (propertyName == Utility.GetPropName(() => BorderColor))
				return 10405;
			else if (propertyName == Utility.GetPropName(() => BrushStyle))
				return 10406;
			else if (propertyName == Utility.GetPropName(() => Location))
				return 10407;
			else if (propertyName == Utility.GetPropName(() => Size))
				return 10408;
			else if (propertyName == Utility.GetPropName(() => Expand))
				return 10409;
			else if (propertyName == Utility.GetPropName(() => Protect))
				return 10410;
			else if (propertyName == Utility.GetPropName(() => LockMode))
				return 10411;
			else if (propertyName == Utility.GetPropName(() => FromEndSegmentLengthStep))
				return 10412;
			else if (propertyName == Utility.GetPropName(() => ToEndSegmentLengthStep))
				return 10413;
			else if (propertyName == "Create User Defined Block")
				return 10414;
			else if (propertyName == "Unpack User Defined Block")
				return 10415;
			else if (propertyName == "Expand Size")
				return 10416;
			else if (propertyName == "Collpase Size")
				return 10417;

			return 10000;
		}

		public bool Copy(DiagramUserBlockNodeInfo srcInfo)
		{
			bool result = true;

			// Each comparison uses the snapshot values of both objects, and only differing
			// settings go through their Set methods, so equal values add no change records. Label,
			// Type and Location are not copied.
			if (BackColor != srcInfo.BackColor)
			{
				SetBackColor(srcInfo.BackColor);
			}

			if (BorderColor != srcInfo.BorderColor)
			{
				SetBorderColor(srcInfo.BorderColor);
			}

			if (BrushStyle != srcInfo.BrushStyle)
			{
				SetBrushStyle(srcInfo.BrushStyle);
			}

			// Font is compared with Font's equality, so two fonts with the same attributes count
			// as equal.
			if (Font != srcInfo.Font)
			{
				SetFont(srcInfo.Font);
			}

			if (ForegroundColor != srcInfo.ForegroundColor)
			{
				SetForegroundColor(srcInfo.ForegroundColor);
			}

			if (TextColor != srcInfo.TextColor)
			{
				SetTextColor(srcInfo.TextColor);
			}


			// Size is copied before Expand, so SetSize writes the expanded or collapsed size
			// according to this node's state at that moment.
			if (Size != srcInfo.Size)
			{
				SetSize(srcInfo.Size);
			}

			if (Protect != srcInfo.Protect)
			{
				SetProtect(srcInfo.Protect);
			}

			if (LockMode != srcInfo.LockMode)
			{
				SetLockMode(srcInfo.LockMode);
			}

			if (Expand != srcInfo.Expand)
			{
				SetExpand(srcInfo.Expand);
			}

			if (FromEndSegmentLengthStep != srcInfo.FromEndSegmentLengthStep)
			{
				SetFromEndSegmentLengthStep(srcInfo.FromEndSegmentLengthStep);
			}

			if (ToEndSegmentLengthStep != srcInfo.ToEndSegmentLengthStep)
			{
				SetToEndSegmentLengthStep(srcInfo.ToEndSegmentLengthStep);
			}


			// Ports are paired by index using this node's port counts, and srcInfo.Node must be
			// set. A pair where either side is not a DiagramPort is skipped.
			for (int i = 0; i < this.Node.LeftPortsCount; i++)
			{
				DiagramPort dstItem = this.Node.GetLeftPort(i) as DiagramPort;
				DiagramPort srcItem = srcInfo.Node.GetLeftPort(i) as DiagramPort;
				if (dstItem != null && srcItem != null)
				{
					dstItem.Info.Copy(srcItem.Info);
				}
			}

			for (int i = 0; i < this.Node.RightPortsCount; i++)
			{
				DiagramPort dstItem = this.Node.GetRightPort(i) as DiagramPort;
				DiagramPort srcItem = srcInfo.Node.GetRightPort(i) as DiagramPort;
				if (dstItem != null && srcItem != null)
				{
					dstItem.Info.Copy(srcItem.Info);
				}
			}


			// Always returns true.
			return result;
		}


		#endregion
	}
}
