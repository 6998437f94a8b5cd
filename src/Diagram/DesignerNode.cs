/*
 * Implements the shared behaviour of every diagram node: a central icon shape, an optional top
 * label, an optional collapse button and four ordered port lists, one per side of the icon.
 * Initialize builds these children through overridable Create* hooks, and LayoutChildren then
 * sizes the icon and places the ports, label and button around it. Each Set* method reads the
 * first dictionary of a command value list and applies the change to the icon or label. It records
 * the change with Changed and a SubHint code, and when asked it sends it on through
 * ConnectorInterface.notify with a key from GetNotifyKey. ChangeValue replays those records for
 * undo and redo and sends the restored value the same way. Location, Bounds and most layout code
 * read Icon, so Initialize must have produced an icon before they are used.
 */
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System;
using Designer.Connector;
using Designer.Common;
using System.Windows.Forms;
using Designer.Database;
using Designer.Sequence;

namespace Designer.Diagram {
	/// <summary>
	/// ノードオブジェクトのベースクラス.
	/// このプロジェクト内で作成する全てのノードオブジェクトは
	/// このクラスを継承する.
	/// </summary>
	[Serializable]
	abstract class DesignerNode :
		GoNode,
		IGoCollapsible,
		IDesignerNode,
		IDesignerObject,
		ISequenceObserver
	{
		/// <summary>
		/// False by default. GetBoundsForInObjects counts a child only when it is an
		/// IDesignerObject whose IsSelfContained is true, so a subclass that returns true makes its
		/// instances count toward the inner bounds of the node that contains them.
		/// </summary>
		public virtual bool IsSelfContained {
			get { return false; }
		}

		/// <summary>
		///  上位オブジェクトかどうか取得する
		/// </summary>
		public virtual bool IsTopObject {
			get { return false; }
		}

		/// <summary>
		///  表示モードを取得する
		/// </summary>
		public virtual string ObjectDispMode {
			get { return ""; }
		}

		/// <summary>
		///  一番大きいサイズを取得する
		/// </summary>
		public virtual int MaxWidth {
			get { return 1000; }
		}
		public virtual int MaxHeight {
			get { return 1000; }
		}

		/// <summary>
		///  キャンバス内で一意となる文字列を取得する.
		/// </summary>
		public virtual string UniqueID {
			// Stays null until Initialize assigns the id, and GetNotifyKey returns false while it
			// is null, so no server notification can be built before initialization.
			get { return m_uniqueID; }
		}

		/// <summary>
		///  上部ラベルを取得する
		/// </summary>
		public virtual DesignerText TopLabel {
			get { return m_topLabel; }
		}

		/// <summary>
		///  アイコンを取得する
		/// </summary>
		/// <remarks>
		///  ノードは原則として複数の図形で構成される.<br/>
		///  ノードの中でも大きな部分を占める図形をアイコンと呼ぶ.<br/>
		///  デザインに依存しない図形オブジェクトはDesignerRectangleを使用する.<br/>
		/// </remarks>
		public virtual GoObject Icon {
			get { return m_icon; }
		}

		/// <summary>
		///  折りたたみボタンを取得する
		/// </summary>
		public virtual CollapsibleHandle CollapsibleButton {
			get { return m_collapsibleButton; }
		}

		/// <summary>
		///  DBに登録されているオブジェクトマスタ情報を取得する
		/// </summary>
		/// <remarks>
		///  無い場合クラスオブジェクト自身で定義している<br/>
		///  プロパティ情報を基にする場合が殆どである.<br/>
		/// </remarks>
		public virtual DBObject DatabaseInfo {
			get { return null; }
		}

		/// <summary>
		///  上部ラベルで表示するテキストを取得/設定する
		/// </summary>
		public override string Text {
			// Delegates to the top label: with no label the getter yields an empty string and the
			// setter is silently ignored, so subclasses whose CreateTopLabel returns null have no
			// text.
			get {
				if(m_topLabel == null)
					return "";
					
				return m_topLabel.Text;
			}
			set {
				if(m_topLabel != null)
					m_topLabel.Text = value;
			}
		}

		/// <summary>
		///  展開状態を取得/設定する
		/// </summary>
		public virtual bool IsExpanded {
			get { return m_isExpand; }
			// Ignored unless Collapsible is true, and the base Collapsible always reports false,
			// so on a node that does not override Collapsible the flag stays at its default of
			// false.
			set {
				if(!Collapsible)
					return;

				m_isExpand = value;
			}
		}

		/// <summary>
		///  移動可能状態を取得/設定する
		/// 展開に合わせた移動に使用する
		/// </summary>
		private bool m_isExpandMove = true;
		/// <summary>
		/// GetCursorName sets this to false while the pointer is over the inner control area or the
		/// collapse button and to true elsewhere, and SetExpand resets it to true after every
		/// expand or collapse.
		/// </summary>
		public bool IsExpandMove {
			get { return m_isExpandMove; }
			set { m_isExpandMove = value; }
		}

		/// <summary>
		///  折りたたみオブジェで表示するオブジェの図形矩形を直で取得する
		/// Gridサイズ分マージンをとった矩形を返却する
		/// </summary>
		public RectangleF InObjectControlRectangle {
			// The icon rectangle shrunk by one grid cell on every side. If the grid cell were
			// 10x10, an icon at (0,0) sized 200x100 would give (10,10) with size 180x80.
			// GetCursorName tests the pointer against this area; without an icon it is
			// RectangleF.Empty, which contains no point.
			get {
				if(Icon != null) {
					RectangleF rect;
					float locX = Icon.Location.X + DNVAL.SHEET_GRID_SIZE.Width;
					float locY = Icon.Location.Y + DNVAL.SHEET_GRID_SIZE.Height;
					float width = Icon.Size.Width - (DNVAL.SHEET_GRID_SIZE.Width * 2);
					float height = Icon.Size.Height - (DNVAL.SHEET_GRID_SIZE.Height * 2);

					rect = new RectangleF(locX, locY, width, height);

					return rect;
				} else {
					return RectangleF.Empty;
				}
			}
		}

		/// <summary>
		///  展開時のサイズ
		/// </summary>
		public SizeF ExpandSize {
			get { return m_expandNodeSize; }
			// Like CollapseSize, the stored size only changes for collapsible nodes; LayoutIcon
			// writes the current icon size here while expanded, and SetExpand reads it back when
			// expanding.
			set {
				if(!Collapsible)
					return;

				m_expandNodeSize = value;
			}
		}

		/// <summary>
		///  折りたたみ時のサイズ
		/// </summary>
		public SizeF CollapseSize {
			get { return m_collapseNodeSize; }
			set {
				if(!Collapsible)
					return;

				m_collapseNodeSize = value;
			}
		}

		/// <summary>
		///  現在の隠し状態のサイズ
		/// </summary>
		public SizeF HiddenSize {
			// Returns the size of the state that is not showing: ExpandSize while collapsed,
			// CollapseSize while expanded. The setter writes to that same inactive size, so the
			// visible icon size is never touched here.
			get {
				if(!IsExpanded) {
					return ExpandSize;
				}

				return CollapseSize;
			}
			set {
				if(IsExpanded) {
					CollapseSize = value;
				}
				else {
					ExpandSize = value;
				}
			}
		}

		/// <summary>
		/// アイコンの左上の座標を取得/設定する
		/// </summary>
		public override PointF Location {
			// Location is the icon's top-left, not the node's, so ports and the label hanging
			// outside the icon are not part of the reported position. Icon must be non-null here
			// and in Bounds, or both throw NullReferenceException.
			get { return Icon.Location; }
			set { Icon.Location = value; }
		}

		/// <summary>
		/// アイコンの外接矩形座標を取得/設定する
		/// </summary>
		public override RectangleF Bounds {
			get { return Icon.Bounds; }
			// The getter returns only the icon rectangle while the setter passes the value to the
			// base node, whose bounds include ports and label, so a value read back can differ
			// from the value written. BaseBounds gives the full rectangle.
			set { base.Bounds = value; }
		}

		/// <summary>
		/// ノードの本体の矩形テクセルを取得<br/>
		/// </summary>
		public virtual RectangleF BaseBounds {
			get { return base.Bounds; }
		}

		/// <summary>
		///  サイズ変更可能かを設定する
		/// </summary>
		public override bool Resizable {
			get { return base.Resizable; }
			set {
				// The icon is given the same Resizable flag so its resize handles follow the
				// node's setting.
				base.Resizable = value;
				if(Icon != null)
					Icon.Resizable = value;
			}
		}

		/// <summary>
		///  このオブジェクトが編集可能かを設定する
		/// </summary>
		public override bool Editable {
			set {
				// Each direct child (icon, label, button, ports and their labels) gets the same
				// Editable value as the node.
				base.Editable = value;

				foreach(var obj in this) {
					obj.Editable = value;
				}
			}
			get { return base.Editable; }
		}
		/// <summary>
		///  背景色を取得/設定する
		/// </summary>
		public Color BackgroundColor {
			get {
				// This and the other two colour properties only work when the icon is a
				// DesignerRectangle: otherwise they read Color.Empty and ignore writes. They
				// bypass Changed and the server, unlike SetBackgroundColor and its siblings.
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					return rect.BrushColor;
				} else {
					return Color.Empty;
				}
			}
			set {
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					rect.BrushColor = value;
				}
			}
		}

		/// <summary>
		///  文字色を取得/設定する
		/// </summary>
		public Color ForegroundColor {
			get {
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					return rect.BrushForeColor;
				} else {
					return Color.Empty;
				}
			}
			set {
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					rect.BrushForeColor = value;
				}
			}
		}

		/// <summary>
		///  枠線の色を取得/設定する
		/// </summary>
		public Color BorderColor {
			get {
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					return rect.PenColor;
				} else {
					return Color.Empty;
				}
			}
			set {
				DesignerRectangle rect = Icon as DesignerRectangle;
				if(rect != null) {
					rect.PenColor = value;
				}
			}
		}

		/// <summary>
		///  左のポートコレクションの個数を返却する
		/// </summary>
		public int LeftPortsCount {
			// The port lists are created lazily by the Insert*Port methods, so each count reads 0
			// until the first port is inserted on that side; RemovePort clears a list but keeps
			// it, so the count goes back to 0.
			get {
				if(m_leftPorts == null)
					return 0;

				return m_leftPorts.Count;
			}
		}

		/// <summary>
		///  上部のポートコレクションの個数を返却する
		/// </summary>
		public int TopPortsCount {
			get {
				if(m_topPorts == null)
					return 0;

				return m_topPorts.Count;
			}
		}

		/// <summary>
		///  右のポートコレクションの個数を返却する
		/// </summary>
		public int RightPortsCount {
			get {
				if(m_rightPorts == null)
					return 0;

				return m_rightPorts.Count;
			}
		}

		/// <summary>
		///  下部のポートコレクションの個数を返却する
		/// </summary>
		public int BottomPortsCount {
			get {
				if(m_bottomPorts == null)
					return 0;

				return m_bottomPorts.Count;
			}
		}

		/// <summary>
		///  始点側のリンク曲がり具合を設定する
		/// </summary>
		public virtual float FromEndSegmentLengthStep {
			// No limit is applied here, whereas SetFromEndSegmentLengthStep caps incoming values
			// at 999; both this and ToEndSegmentLengthStep bypass Changed, so direct writes are
			// not recorded for undo.
			get { return m_fromEndSegmentLengthStep; }
			set { m_fromEndSegmentLengthStep = value; }
		}

		/// <summary>
		///  終点側のリンク曲がり具合
		/// </summary>
		public virtual float ToEndSegmentLengthStep {
			get { return m_toEndSegmentLengthStep; }
			set { m_toEndSegmentLengthStep = value; }
		}

		/// <summary>
		///  オブジェクトのディレクトリパス
		/// </summary>
		public virtual string DirectoryPath {
			get {
				// Worked out again on every read by ObjectDirectoryPathCreater from this node, so
				// the result follows any change to the node's place in the diagram.
				return Designer.Common.ObjectDirectoryPathCreater.GetObjectDirectoryPath(this);
			}
		}

		/// <summary>
		/// ロード状態を取得/設定する
		/// </summary>
		public virtual bool Loading {
			// Initialize checks this flag; it must be set to true before Initialize runs to skip
			// the default port creation, leaving the port lists null until ports are inserted by
			// other code.
			get { return m_loading; }
			set { m_loading = value; }
		}

		// -----------------------------------------
		// public メソッド
		// -----------------------------------------

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public DesignerNode()
		{
        }

		/// <summary>
		///  初期化メソッド
		/// </summary>
		/// <remarks>
		///  コンストラクタでは無く<br/>
		///  このメソッドでオブジェクトの初期化処理を実装する<br/>
		/// </remarks>
		/// <param name="uid">オブジェクトの識別コード</param>
		public virtual void Initialize(string uid)
        {
            //編集可能にする
            Editable = true;

            //IDを割り当てる
            m_uniqueID = uid;

            // アイコンの作成
            m_icon = CreateIcon();
            // InsertBefore with a null reference places the icon first in the child order, so the
            // label, button and ports added afterwards draw over it, and Pick, which walks the
            // children backwards, tests the icon last.
            if(m_icon != null)
                InsertBefore(null, m_icon);

            //上部ラベルの設定
            m_topLabel = CreateTopLabel();
            // A null label is allowed; Text then reads as empty and LayoutTopLabel skips it.
            if(m_topLabel != null)
                Add(m_topLabel);

            //折りたたみボタンの作成
            m_collapsibleButton = CreateCollapsibleButton();
            // CreateCollapsibleButton reads Collapsible, so a subclass must already report
            // Collapsible as true at this point for the button to exist.
            if(m_collapsibleButton != null)
                Add(m_collapsibleButton);

			// ポートの作成
			if(Loading == false) {
				// Each port is inserted at its own No as the index. Insert*Port moves an index
				// past the end of the list to the end, so gaps are closed: ports numbered 0 and 2
				// into an empty list go in at index 0 and then at index 1. A port with a negative
				// No is dropped.
				List<DesignerPort> leftPorts = CreateLeftPorts();
				if(leftPorts != null) {
					foreach(DesignerPort port in leftPorts) {
						InsertLeftPort(port.No, port);
					}
				}

				List<DesignerPort> rightPorts = CreateRightPorts();
				if(rightPorts != null) {
					foreach(DesignerPort port in rightPorts) {
						InsertRightPort(port.No, port);
					}
				}

				List<DesignerPort> topPorts = CreateTopPorts();
				if(topPorts != null) {

					foreach(DesignerPort port in topPorts) {
						InsertTopPort(port.No, port);
					}
				}

				List<DesignerPort> bottomPorts = CreateBottomPorts();
				if(bottomPorts != null) {

					foreach(DesignerPort port in bottomPorts) {
						InsertBottomPort(port.No, port);
					}
				}
			}
        }

        /// <summary>
        ///  データベースのパターンをクライアントサーバーシートに反映する
        /// </summary>
        public virtual bool SetStyleForDatabase()
        {
            // Default is to report that no database style was applied; subclasses that take
            // styling from the database override it.
            return false;
        }

        /// <summary>
        /// 複製可能かどうかを設定する
		/// </summary>
        public virtual bool CanDuplicate()
		{
			// This and the following Can* checks are permission hooks with fixed defaults:
			// duplication, port label copying to either side, wire bundling and unbundling, and
			// grouping and ungrouping are allowed, and parameter paste is not, until a subclass
			// overrides them.
			return true;
		}

        /// <summary>
        /// パラメータ値の貼りつけが可能かどうかを設定する
        /// </summary>
        public virtual bool CanPasteParameters()
		{
			return false;
		}

		/// <summary>
		/// ポートラベルの右方向に複製可能かどうかを設定する
		/// </summary>
		public virtual bool CanDuplicatePortLabelToRight(GoView view)
		{
			return true;
		}

        /// <summary>
        /// ポートラベルの左方向に複製可能かどうかを設定する
        /// </summary>
        public virtual bool CanDuplicatePortLabelToLeft(GoView view)
		{
			return true;
		}

		/// <summary>
		///  結線まとめ処理が出来るかを取得する
		/// </summary>
		public virtual bool CanBundleWires()
		{
			return true;
		}

		/// <summary>
		///  結線まとめ解除処理が出来るかを取得する
		/// </summary>
		public virtual bool CanUnbundleWires()
		{
			return true;
		}

		/// <summary>
		/// グループ化が出来るかを取得する
		/// </summary>
		public virtual bool CanCreateGroup()
		{
			return true;
		}

		/// <summary>
		/// グループ化の解除が出来るかを取得する
		/// </summary>
		public virtual bool CanUnpackGroup()
		{
			return true;
		}

		/// <summary>
		///  オブジェクト名を取得する
		/// </summary>
		/// <returns></returns>
		public virtual string GetObjectName()
		{
			// An empty name still passes the null check in GetNotifyKey, so notifications can be
			// sent with an empty object_type unless a subclass supplies a name.
			return string.Empty;
		}

		/// <summary>
		/// 折りたたみ機能を有しているかを取得/設定する
		/// </summary>
		public virtual bool Collapsible {
			// Always false at this level and the setter discards its value. It gates the
			// IsExpanded, ExpandSize and CollapseSize setters, button creation, SetExpand, cursor
			// choice and the inner-port layout, so a subclass must override the getter to make any
			// of them take effect.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Change codes for this node's own undo records. SubHintStart is 10000 and each member
		/// counts up by one, so LABEL is 10001 and FONT 10002; ChangeValue compares e.SubHint
		/// against these, and any other code goes to base.ChangeValue. New members belong before
		/// SubHintEnd so existing values stay the same.
		/// </summary>
		protected enum SubHint
		{
			SubHintStart = 10000,
			LABEL,              // ラベル
			FONT,               // フォント
			FONT_COLOR,         // 文字色
			BACKGROUND_COLOR,   // 背景色
			FOREGROUND_COLOR,   // 文字色
			BORDER_COLOR,       // 枠色
			BRUSH_STYLE,        // ブラシスタイル
			FROM_END_SEGMENT_LENGTH_STEP,  // 始点側のリンク曲がり具合
			TO_END_SEGMENT_LENGTH_STEP,  // 終点側のリンク曲がり具合
			EXPAND,
			LEFT_PORT,          // 左ポート
			TOP_PORT,           // 上ポート
			BOTTOM_PORT,        // 下ポート
			RIGHT_PORT,         // 右ポート
			SubHintEnd
		};

		// ---------------------------------------------------------
		// protected メソッド
		// ---------------------------------------------------------

		/// <summary>
		/// 上部ラベルの実体を構築して返却する
		/// サブクラスではオーバーライドを行う
		/// 基本となる上部ラベル生成
		/// 基本的には全員の上部ラベルは大部分の処理は同じになる
		/// </summary>
		protected virtual DesignerText CreateTopLabel()
		{
			// A null result means the node has no top label; Text, SetLabel and font handling then
			// have nothing to work on.
			return null;
		}

		/// <summary>
		/// アイコンの実体を構築して返却する
		/// サブクラスでオーバーライドを行う
		/// </summary>
		protected virtual GoObject CreateIcon()
		{
			// A null icon leaves the node without the shape that Location, Bounds and most layout
			// depend on, so concrete nodes are expected to return one.
			return null;
		}

		/// <summary>
		/// 折りたたみボタンの実体を構築して返却する
		/// サブクラスでオーバーライドを行う
		/// </summary>
		protected virtual CollapsibleHandle CreateCollapsibleButton()
		{
			// Returns null for non-collapsible nodes, so LayoutCollapsibleButton and
			// GetMinimumIconSize find no button on them.
			if(!Collapsible)
				return null;

			return new CollapsibleHandle();
		}

		/// <summary>
		/// 左ポートの実体を構築して返却する
		/// サブクラスでオーバーライドを行う<br>
		/// 基本くる入りポートを、追加する
		/// </summary>
		/// <returns>左ポートのコレクション</returns>
		protected virtual List<DesignerPort> CreateLeftPorts()
		{
			// An empty list adds nothing, and because Initialize only inserts ports it gets from
			// these lists, the side's list field stays null until some port is inserted.
			return new List<DesignerPort>();
		}

		/// <summary>
		/// 右ポートの実体を構築して返却する
		/// サブクラスでオーバーライドを行う<br>
		/// 基本くる出しポートを、追加する
		/// </summary>
		/// <returns>右ポートのコレクション</returns>
		protected virtual List<DesignerPort> CreateRightPorts()
		{
			return new List<DesignerPort>();
		}

		/// <summary>
		/// 上ポートの実体を構築して返却する
		/// サブクラスでオーバーライドを行う<br>
		/// 基本くる入りポートを、追加する
		/// </summary>
		/// <returns>ポートのコレクション</returns>
		protected virtual List<DesignerPort> CreateTopPorts()
		{
			return new List<DesignerPort>();
		}

		/// <summary>
		/// 下部ポートの実体を構築して返却する
		/// サブクラスでオーバーライドを行う<br>
		/// 基本くる入りポートを、追加する
		/// </summary>
		/// <returns>ポートのコレクション</returns>
		protected virtual List<DesignerPort> CreateBottomPorts()
		{
			return new List<DesignerPort>();
		}

		/// <summary>
		/// 左ポートの追加処理を実行する
		/// </summary>
		/// <param name="port">追加ポート</param>
		public virtual void AddLeftPort(DesignerPort port)
		{
			// Appending is insertion at the current count, which is 0 when the list has not been
			// created yet.
			int leftPortCount = 0;
			if(m_leftPorts != null)
				leftPortCount = m_leftPorts.Count;
			InsertLeftPort(leftPortCount, port);
		}

		/// <summary>
		/// 左ポートの挿入処理を実行する
		/// </summary>
		/// <param name="port">挿入ポート</param>
		/// <param name="index">挿入位置</param>
		public virtual void InsertLeftPort(int index, DesignerPort port)
		{
			// A null port or a negative index returns without recording anything or changing the
			// list.
			if(port == null)
				return;

			if(index < 0)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.LEFT_PORT, 0,
						 null, RectangleF.Empty, index, port, RectangleF.Empty);

			// The change record made just above stores no old value and the port with the
			// requested index as the new value. ChangedValueForLeftPort reads this shape to undo
			// it by removal and to redo it by inserting at that index. The index is recorded
			// before it is moved to the end of the list.
			if(m_leftPorts == null)
				m_leftPorts = new List<DesignerPort>();

			// 挿入位置がオーバーする場合、ポートの最後追加に置き換える
			if(index > m_leftPorts.Count)
				index = m_leftPorts.Count;

			// Direction is assigned here, so the same port object can move between sides by being
			// removed from one list and inserted into another.
			port.Direction = DesignerPortDirection.Left;
			m_leftPorts.Insert(index, port);

			// The port, its label and its over image become children only when the port has no
			// parent yet, so reinserting a port that is still a child, as happens during redo,
			// only updates the list.
			if(port.Parent == null) {
				Add(port);

				if(port.Label != null) {
					Add(port.Label);
				}

				if(port.OverImage != null) {
					Add(port.OverImage);
				}
			}
		}

		/// <summary>
		/// 左ポートの削除処理を実行する
		/// </summary>
		/// <param name="port">削除ポート</param>
		public virtual void RemoveLeftPort(DesignerPort port)
		{
			// A null port returns at once; otherwise the list must already exist, since IndexOf is
			// called on it to build the change record.
			if(port == null)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.LEFT_PORT,
			             m_leftPorts.IndexOf(port), port, RectangleF.Empty, 0, null, RectangleF.Empty);

			// The change record made just before stores the port's index, taken before removal, so
			// undo can put it back at the same position; a port not in the list gives -1, and
			// InsertLeftPort ignores a negative index.
			m_leftPorts.Remove(port);

			// The label is removed as a separate child because InsertLeftPort added it as one.
			Remove(port);
			if(port.Label != null) {
				Remove(port.Label);
			}
		}

		/// <summary>
		/// 上部ポートの追加処理を実行する
		/// </summary>
		/// <param name="port">追加ポート</param>
		public virtual void AddTopPort(DesignerPort port)
		{
			// Appending is insertion at the current count, 0 when no top list exists yet.
			int topPortCount = 0;
			if(m_topPorts != null)
				topPortCount = m_topPorts.Count;
			InsertTopPort(topPortCount, port);
		}

		/// <summary>
		/// 上部ポートの挿入処理を実行する
		/// </summary>
		/// <param name="port">挿入ポート</param>
		/// <param name="index">挿入位置</param>
		public virtual void InsertTopPort(int index, DesignerPort port)
		{
			// Same steps as InsertLeftPort with the TOP_PORT code and the Top direction; null
			// ports and negative indexes are ignored and large indexes go to the end.
			if(port == null)
				return;

			if(index < 0)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.TOP_PORT, 0,
						 null, RectangleF.Empty, index, port, RectangleF.Empty);

			if(m_topPorts == null)
				m_topPorts = new List<DesignerPort>();

			// 挿入位置がオーバーする場合、ポートの最後追加に置き換える
			if(index > m_topPorts.Count)
				index = m_topPorts.Count;

			port.Direction = DesignerPortDirection.Top;
			m_topPorts.Insert(index, port);

			if(port.Parent == null) {
				Add(port);

				if(port.Label != null) {
					Add(port.Label);
				}

				if(port.OverImage != null) {
					Add(port.OverImage);
				}
			}
		}

		/// <summary>
		/// 上部ポートの削除処理を実行する
		/// </summary>
		/// <param name="port">削除ポート</param>
		public virtual void RemoveTopPort(DesignerPort port)
		{
			// Same as RemoveLeftPort for the top list; the recorded index lets undo restore the
			// original order.
			if(port == null)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.TOP_PORT,
			             m_topPorts.IndexOf(port), port, RectangleF.Empty, 0, null, RectangleF.Empty);

			m_topPorts.Remove(port);
            Remove(port);
			if(port.Label != null) {
				Remove(port.Label);
			}
		}

		/// <summary>
		/// 右ポートの追加処理を実行する
		/// </summary>
		/// <param name="port">追加ポート</param>
		public virtual void AddRightPort(DesignerPort port)
		{
			// Appending is insertion at the current count, 0 when no right list exists yet.
			int rightPortCount = 0;
			if(m_rightPorts != null)
				rightPortCount = m_rightPorts.Count;
            InsertRightPort(rightPortCount, port);
		}

		/// <summary>
		/// 右ポートの挿入処理を実行する
		/// </summary>
		/// <param name="port">挿入ポート</param>
		/// <param name="index">挿入位置</param>
		public virtual void InsertRightPort(int index, DesignerPort port)
		{
			// Same steps as InsertLeftPort with the RIGHT_PORT code and the Right direction.
			if(port == null)
				return;

			if(index < 0)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.RIGHT_PORT, 0,
						 null, RectangleF.Empty, index, port, RectangleF.Empty);

			if(m_rightPorts == null)
				m_rightPorts = new List<DesignerPort>();

			// 挿入位置がオーバーする場合、ポートの最後追加に置き換える
			if(index > m_rightPorts.Count)
				index = m_rightPorts.Count;

			port.Direction = DesignerPortDirection.Right;
			m_rightPorts.Insert(index, port);

			if(port.Parent == null) {
				Add(port);

				if(port.Label != null) {
					Add(port.Label);
				}

				if(port.OverImage != null) {
					Add(port.OverImage);
				}
			}
		}

		/// <summary>
		/// 右ポートの削除処理を実行する
		/// </summary>
		/// <param name="port">削除ポート</param>
		public virtual void RemoveRightPort(DesignerPort port)
		{
			// Same as RemoveLeftPort for the right list, recording the position before the port
			// leaves it.
			if(port == null)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.RIGHT_PORT,
			             m_rightPorts.IndexOf(port), port, RectangleF.Empty, 0, null, RectangleF.Empty);

			m_rightPorts.Remove(port);
			Remove(port);
			if(port.Label != null) {
				Remove(port.Label);
			}
		}
		
		/// <summary>
		/// 下ポートの追加処理を実行する
		/// </summary>
		/// <param name="port">追加ポート</param>
		public virtual void AddBottomPort(DesignerPort port)
		{
			// Appending is insertion at the current count, 0 when no bottom list exists yet.
			int bottomPortCount = 0;
			if(m_bottomPorts != null)
				bottomPortCount = m_bottomPorts.Count;
            InsertBottomPort(bottomPortCount, port);
		}

		/// <summary>
		/// 下ポートの挿入処理を実行する
		/// </summary>
		/// <param name="port">挿入ポート</param>
		/// <param name="index">挿入位置</param>
		public virtual void InsertBottomPort(int index, DesignerPort port)
		{
			// Same steps as InsertLeftPort with the BOTTOM_PORT code and the Bottom direction.
			if(port == null)
				return;

			if(index < 0)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.BOTTOM_PORT, 0,
						 null, RectangleF.Empty, index, port, RectangleF.Empty);

			if(m_bottomPorts == null)
				m_bottomPorts = new List<DesignerPort>();

			// 挿入位置がオーバーする場合、ポートの最後追加に置き換える
			if(index > m_bottomPorts.Count)
				index = m_bottomPorts.Count;

			port.Direction = DesignerPortDirection.Bottom;
			m_bottomPorts.Insert(index, port);

			if(port.Parent == null) {
				Add(port);

				if(port.Label != null) {
					Add(port.Label);
				}

				if(port.OverImage != null) {
					Add(port.OverImage);
				}
			}
		}

		/// <summary>
		/// 下ポートの削除処理を実行する
		/// </summary>
		/// <param name="port">削除ポート</param>
		public virtual void RemoveBottomPort(DesignerPort port)
		{
			// Same as RemoveLeftPort for the bottom list, recording the position before the port
			// leaves it.
			if(port == null)
				return;

			// 値の変更を通知を行う
			this.Changed((int)SubHint.BOTTOM_PORT,
			             m_bottomPorts.IndexOf(port), port, RectangleF.Empty, 0, null, RectangleF.Empty);

			m_bottomPorts.Remove(port);
			Remove(port);
			if(port.Label != null) {
				Remove(port.Label);
			}
		}

		/// <summary>
		/// 左ポートを取得する
		/// </summary>
		/// <param name="index">取得位置</param>
		public virtual DesignerPort GetLeftPort(int index)
		{
			// Any index outside the list, or a list not yet created, yields null instead of
			// throwing; the layout and inner-port loops rely on this and skip null results.
			if(m_leftPorts == null || index < 0
			   || index >= m_leftPorts.Count) {
				return null;
			}

			return m_leftPorts[index];
		}

		/// <summary>
		/// 上ポートを取得する
		/// </summary>
		/// <param name="index">取得位置</param>
		public virtual DesignerPort GetTopPort(int index)
		{
			if(m_topPorts == null || index < 0
			   || index >= m_topPorts.Count) {
				return null;
			}

			return m_topPorts[index];
		}

		/// <summary>
		/// 右ポートを取得する
		/// </summary>
		/// <param name="index">取得位置</param>
		public virtual DesignerPort GetRightPort(int index)
		{
			if(m_rightPorts == null || index < 0
			   || index >= m_rightPorts.Count) {
				return null;
			}

			return m_rightPorts[index];
		}

		/// <summary>
		/// 下ポートを取得する
		/// </summary>
		/// <param name="index">取得位置</param>
		public virtual DesignerPort GetBottomPort(int index)
		{
			if(m_bottomPorts == null || index < 0
			   || index >= m_bottomPorts.Count) {
				return null;
			}

			return m_bottomPorts[index];
		}

		/// <summary>
		///  内部オブジェクトを削除する
		/// </summary>
		public void RemoveInObjects()
		{
			// The matches are collected into a separate collection first, so the node's children
			// are not changed while they are being enumerated. The search descends into
			// DesignerGroup children, so nodes inside groups are included.
			var list = GetTypeMatchObjects(this, typeof(DesignerNode));
			foreach(GoObject obj in list) {
				Remove((GoObject)obj);
			}
		}

		/// <summary>
		/// ポートを削除する
		/// </summary>
		public virtual void RemovePort()
		{
			// Removes every port and port label from the children and clears all four lists
			// without calling Changed, so unlike RemoveLeftPort and its siblings this bulk removal
			// leaves no undo record. The lists are kept, so the counts read 0 afterwards.
			if(m_leftPorts != null) {
				foreach(DesignerPort port in m_leftPorts) {
					if(port != null) {
						if(port.Label != null) {
							Remove(port.Label);
						}

						Remove(port);
					}
				}

				m_leftPorts.Clear();
			}

			if(m_topPorts != null) {
				foreach(DesignerPort port in m_topPorts) {
					if(port != null) {
						if(port.Label != null) {
							Remove(port.Label);
						}

						Remove(port);
					}
				}

				m_topPorts.Clear();
			}

			if(m_rightPorts != null) {
				foreach(DesignerPort port in m_rightPorts) {
					if(port != null) {
						if(port.Label != null) {
							Remove(port.Label);
						}

						Remove(port);
					}
				}

				m_rightPorts.Clear();
			}

			if(m_bottomPorts != null) {
				foreach(DesignerPort port in m_bottomPorts) {
					if(port != null) {
						if(port.Label != null) {
							Remove(port.Label);
						}

						Remove(port);
					}
				}

				m_bottomPorts.Clear();
			}
		}

		/// <summary>
		///  折り畳む
		/// </summary>
		public virtual void Collapse()
		{
			// Both Collapse and Expand go through SetExpand, which returns false without change
			// when the node is not collapsible.
			SetExpand(false);
		}

		/// <summary>
		///  広げる
		/// </summary>
		public virtual void Expand()
		{
			SetExpand(true);
		}

        /// <summary>
        /// デザイン描画レイアウトメソッド
        /// グラフィック表示オブジェクトのサイズが手動で変更された場合、編集サイズ、折り畳まれたサイズの更新を行う
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
			// content node
            base.LayoutChildren(childchanged);

            //内部オブジェクト
            LayoutInObjects();

            // アイコンの位置調整
            LayoutIcon();

            // ポートの位置調整
            LayoutLeftPorts();
            // Ports are placed after LayoutIcon has fixed the icon size because they are
            // positioned from its edges. The label and button follow for the same reason, and
            // inner ports go last so that on a collapsed node they snap to the final icon.
            LayoutTopPorts();
            LayoutRightPorts();
            LayoutBottomPorts();

            // 上部ラベルの位置調整
            LayoutTopLabel();

            // 折りたたみ機能の位置調整
            LayoutCollapsibleButton();

            //内部オブジェクトのポート位置をずらす
            LayoutInObjectsPorts();

        }
        /// <summary>
        /// Keeps the node inside the view's document area by clamping the new top-left against
        /// DocumentTopLeft and DocumentSize, using the whole node size. With top-left (0,0),
        /// document 1000x800 and a node sized 100x50, a move to (950,-20) becomes (900,0). The view
        /// must not be null.
        /// </summary>
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            //左上に出ないように制限


            if (newLoc.X < view.DocumentTopLeft.X)
            {
                newLoc.X = view.DocumentTopLeft.X;
            }
            if (newLoc.Y < view.DocumentTopLeft.Y)
            {
                newLoc.Y = view.DocumentTopLeft.Y;
            }



            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + this.Size.Width)
            {
                newLoc.X = (view.DocumentSize.Width + view.DocumentTopLeft.X) - this.Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + this.Size.Height)
            {
                newLoc.Y = (view.DocumentSize.Height + view.DocumentTopLeft.Y) - this.Size.Height;
            }

            base.DoMove(view, origLoc, newLoc);

        }

        /// <summary>
        ///  アイコンのレイアウト
        /// </summary>
        protected virtual void LayoutIcon()
		{
			// The icon is never left smaller than GetMinimumIconSize, so ports and labels always
			// fit. The result is also saved as ExpandSize or CollapseSize, whichever state is
			// showing, so a manual resize is kept for that state and SetExpand brings it back
			// later.
			GoObject icon = Icon;
			if(icon == null)
				return;

			// アイコン最小サイズより小さなサイズは設定できないようにする
			SizeF minIconSize = GetMinimumIconSize();
			float width = Math.Max(icon.Width, minIconSize.Width);
			float height = Math.Max(icon.Height, minIconSize.Height);
			icon.Size = new SizeF(width, height);
			if(Collapsible) {
				if(IsExpanded) {
					ExpandSize = new SizeF(width, height);
				} else {
					CollapseSize = new SizeF(width, height);
				}
			}
		}

        /// <summary>
        ///  内部オブジェクトを作り直す
        /// </summary>
        protected virtual void LayoutInObjects()
        {
        }

		/// <summary>
		///  内部オブジェクトに接続されているポートをずらす
		/// </summary>
		protected virtual void LayoutInObjectsPorts(){

			// Only runs while a collapsible node is collapsed. The ports of each nested
			// DesignerNode, found through groups as well, are moved onto the middle of the
			// matching edge of this node's icon, so links to the hidden inner nodes end at the
			// collapsed icon. All ports on one side share that single point.
			if(!Collapsible)
				return;

			if(IsExpanded)
				return;

            var list = GetTypeMatchObjects(this, typeof(DesignerNode));
			foreach(GoObject obj in list) {
                var node = obj as DesignerNode;
				if(node != null) {
					for(int i = 0; i < node.LeftPortsCount; i++) {
						GoPort port = node.GetLeftPort(i);
						if(port != null) {
							port.SetSpotLocation(GoObject.MiddleLeft, Icon, GoObject.MiddleLeft);
						}
					}

					for(int i = 0; i < node.RightPortsCount; i++) {
						GoPort port = node.GetRightPort(i);
						if(port != null) {
							port.SetSpotLocation(GoObject.MiddleRight, Icon, GoObject.MiddleRight);
						}
					}

					for(int i = 0; i < node.TopPortsCount; i++) {
						GoPort port = node.GetTopPort(i);
						if(port != null) {
							port.SetSpotLocation(GoObject.TopCenter, Icon, GoObject.TopCenter);
						}
					}

					for(int i = 0; i < node.BottomPortsCount; i++) {
						GoPort port = node.GetBottomPort(i);
						if(port != null) {
							port.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.BottomCenter);
						}
					}

				}
			}


		}

        /// <summary>
        ///  上部ラベルのレイアウト
        /// </summary>
        protected virtual void LayoutTopLabel()
		{
			// The label's bottom centre is pinned to the icon's top centre, so the label sits just
			// above the icon and follows its width changes.
			if(Icon == null)
				return;

			if(TopLabel == null)
				return;

			// ラベルの下辺とアイコンの上辺をくっつける
			TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter);
		}

        /// <summary>
        ///  カスタマイズ折りたたみボタンのレイアウト
        /// </summary>
        protected virtual void LayoutCollapsibleButton()
		{
			// The button sits half a grid cell in from the icon's top-left corner.
			if(Icon == null)
				return;

			if(CollapsibleButton == null)
				return;

			// 折りたたみ機能レイアウト
			CollapsibleButton.Location = new PointF(Icon.Location.X + DNVAL.SHEET_GRID_SIZE.Width / 2, Icon.Location.Y + DNVAL.SHEET_GRID_SIZE.Height / 2);
		}

        /// <summary>
        ///  左ポートのレイアウト
        /// </summary>
        protected virtual void LayoutLeftPorts()
		{
			if(Icon == null)
				return;

			if(m_leftPorts == null)
				return;

			if(Visible == false)
				return;

			// Left ports are stacked downward from PORT_START_POSITION with a 1-unit gap before
			// and after each port, flush outside the icon's left edge. With ports 20 high, the
			// first starts 1 below the start offset and the second 23 below it. Null ports take no
			// space, and nothing moves while the node is hidden.
			float offsetY = DNVAL.PORT_START_POSITION;
			for(int i = 0; i < m_leftPorts.Count; ++i) {
				DesignerPort port = GetLeftPort(i);
				if(port != null) {
					offsetY += 1.0F;

					port.Position = new PointF(Icon.Left - port.Width, Icon.Top + offsetY);
					port.LayoutChildren();

					offsetY += port.Height;
					offsetY += 1.0F;
				}
			}
		}

		/// <summary>
		///  上ポートのレイアウト
		/// </summary>
		protected virtual void LayoutTopPorts()
		{
			if(Icon == null)
				return;

			if(m_topPorts == null)
				return;

			if(Visible == false)
				return;

			// Top ports are spaced left to right the same way, each sitting directly above the
			// icon (its bottom edge on the icon's top edge).
			float offsetX = DNVAL.PORT_START_POSITION;
			for(int i = 0; i < m_topPorts.Count; ++i) {
				DesignerPort port = GetTopPort(i);
				if(port != null) {
					offsetX += 1.0F;

					port.Position = new PointF(Icon.Left + offsetX, Icon.Top - port.Height);
					port.LayoutChildren();

					offsetX += port.Width;
					offsetX += 1.0F;
				}
			}
		}

		/// <summary>
		///  右ポートのレイアウト
		/// </summary>
		protected virtual void LayoutRightPorts()
		{
			if(Icon == null)
				return;

			if(m_rightPorts == null)
				return;

			if(Visible == false)
				return;

			// Right ports use the same vertical spacing as left ports but start exactly at the
			// icon's right edge.
			float offsetY = DNVAL.PORT_START_POSITION;
			for(int i = 0; i < m_rightPorts.Count; ++i) {
				DesignerPort port = GetRightPort(i);
				if(port != null) {
					offsetY += 1.0F;

					port.Position = new PointF(Icon.Right, Icon.Top + offsetY);
					port.LayoutChildren();

					offsetY += port.Height;
					offsetY += 1.0F;
				}
			}
		}

		/// <summary>
		///  下ポートのレイアウト
		/// </summary>
		protected virtual void LayoutBottomPorts()
		{
			if(Icon == null)
				return;

			if(m_bottomPorts == null)
				return;

			if(Visible == false)
				return;

			// Bottom ports use the same horizontal spacing as top ports, with their top edges on
			// the icon's bottom edge.
			float offsetX = DNVAL.PORT_START_POSITION;
			for(int i = 0; i < m_bottomPorts.Count; ++i) {
				DesignerPort port = GetBottomPort(i);
				if(port != null) {
					offsetX += 1.0F;

					port.Position = new PointF(Icon.Left + offsetX, Icon.Bottom);
					port.LayoutChildren();

					offsetX += port.Width;
					offsetX += 1.0F;
				}
			}
		}
		
		/// <summary>
		/// アイコンが選択オブジェクトだと返却する
		/// </summary>
		public override GoObject SelectionObject
		{
			// Selection handles go around the icon rather than the whole node with ports and
			// label; the node itself is used only when there is no icon.
			get {
				if(Icon == null)
					return this;

				return Icon;
			}
		}

		/// <summary>
		/// クライアントサーバーからの通知メソッド
		/// </summary>
		/// <param name="cmd">通知コマンド</param>
		/// <param name="key">オブジェクトを一意に識別するキー</param>
		/// <param name="vals">コマンドに渡されて来た値</param>
		public virtual bool SequenceNotify(string cmd, uint resultCode,
		                                   Dictionary<string, object> key,
		                                   List<Dictionary<string, object>> vals,
		                                   int progress = 0, string msg = "")
		{
			// The base node accepts every notification without acting on it; subclasses that react
			// to sequence results override this.
			return true;
		}

		/// <summary>
		/// サイズを設定する
		/// (親グループには影響なし)
		/// </summary>
		public bool _SetSize(SizeF size)
		{
			// Clamps the requested size so inner objects stay covered. The minimum is measured
			// from the icon's top-left to the far corner of GetMinimumBounds: with the icon at
			// (100,100) and minimum bounds reaching (260,180) it is 160x80, so a request of
			// 120x200 becomes 160x200. No change record or notification is made, and the result is
			// always true.
			if(Icon.Size.Equals(size))
				return true;

			// アイコン変更前の内部オブジェクトの外接矩形の最小値を取っておく
			RectangleF minimumBounds = GetMinimumBounds();
			SizeF minimumSize = new SizeF();
			minimumSize.Width = minimumBounds.Right - Icon.Left;
			minimumSize.Height = minimumBounds.Bottom - Icon.Top;

			// 変更しようする値がアイコンの外接矩形の最小値よりも小さいのかをチェック
			SizeF setSize = new SizeF();
			if(minimumSize.Width < size.Width) {
				setSize.Width = size.Width;
			} else {
				setSize.Width = minimumSize.Width;
			}
			if(minimumSize.Height < size.Height) {
				setSize.Height = size.Height;
			} else {
				setSize.Height = minimumSize.Height;
			}
			Icon.Size = setSize;
			return true;
		}

		/// <summary>
		/// サイズを設定する
		/// (親グループには影響なし)
		/// </summary>
		public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view)
		{
			// Width and height are parsed with float.TryParse on each value's string form; an
			// unparsable value returns false. A missing key keeps that dimension from this.Size,
			// the whole node's size, and the result is applied to the icon.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> val = vals[0];

            SizeF oldSize = this.Size;
            SizeF newSize = this.Size;

			if(val.ContainsKey("height")) {
				float height = 0f;
				if(float.TryParse(val["height"].ToString(), out height) == false)
					return false;
                newSize.Height = height;
			}
			if(val.ContainsKey("width")) {
				float width = 0f;
				if(float.TryParse(val["width"].ToString(), out width) == false)
					return false;
                newSize.Width = width;
			}

            // Returns false when the parsed size equals the current node size. A size below the
            // inner objects' minimum is not applied at all, yet the method still returns true.
            if (!newSize.Equals(oldSize))
            {
                // アイコン変更前の内部オブジェクトの外接矩形の最小値を取っておく
                RectangleF minimumBounds = GetMinimumBounds();
                SizeF minimumSize = new SizeF();
                minimumSize.Width = minimumBounds.Right - Icon.Left;
                minimumSize.Height = minimumBounds.Bottom - Icon.Top;

                // 変更しようする値がアイコンの外接矩形の最小値よりも小さい場合は変更を行わない
                if (minimumSize.Width <= newSize.Width && minimumSize.Height <= newSize.Height)
                {
                    Icon.Size = newSize;
                }
            }
            else
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// 座標を設定する
		/// </summary>
		public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view)
		{
			// Parses x and y the same way as SetSize, with a missing key keeping the current icon
			// coordinate, then applies the same document clamp as DoMove; view must not be null.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> val = vals[0];

            PointF oldPositon = this.Location;
            PointF newPositon = this.Location;

			if(val.ContainsKey("x")) {
				float x = 0f;
				if(float.TryParse(val["x"].ToString(), out x) == false)
					return false;
                newPositon.X= x;
			}
			if(val.ContainsKey("y")) {
				float y = 0f;
				if(float.TryParse(val["y"].ToString(), out y) == false)
					return false;
                newPositon.Y = y;
			}
            

            if (newPositon.X < view.DocumentTopLeft.X)
            {
                newPositon.X = view.DocumentTopLeft.X;
            }
            if (newPositon.Y < view.DocumentTopLeft.Y)
            {
                newPositon.Y = view.DocumentTopLeft.Y;
            }



            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newPositon.X + this.Size.Width)
            {
                newPositon.X = (view.DocumentSize.Width + view.DocumentTopLeft.X) - this.Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newPositon.Y + this.Size.Height)
            {
                newPositon.Y = (view.DocumentSize.Height + view.DocumentTopLeft.Y) - this.Size.Height;
            }

            // A position that ends up equal to the current one, including after clamping, returns
            // false and moves nothing; otherwise DoMove applies the move and clamps once more.
            if (!newPositon.Equals(oldPositon))
            {
                DoMove(view, Location, newPositon);
            }
            else
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// ラベルを設定する
		/// </summary>
		public virtual bool SetLabel(List<Dictionary<string, object>> vals, bool notify)
		{
			// Needs an object_label entry in the first dictionary and a non-null TopLabel. Text
			// equal to the current label returns true without recording or notifying, unlike the
			// colour setters, which return false when nothing changes.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> val = vals[0];
			if(val == null)
				return false;

			if(!val.ContainsKey("object_label"))
				return false;

			string oldStr = this.TopLabel.Text;
			string newStr = val["object_label"].ToString();

			if(oldStr == newStr)
				return true;

			TopLabel.Text = newStr;

			// The old and new strings are stored for ChangedValueForLabel, which puts the older
			// text back on undo and the newer on redo.
			this.Changed((int)SubHint.LABEL, 0,
						 oldStr, RectangleF.Empty, 0,
						 newStr, RectangleF.Empty);

			// サーバへ通知が必要
			if(notify) {
				var key = new Dictionary<string, object>();
				if(GetNotifyKey(ref key)) {
					var valDic = new Dictionary<string, object>();
					valDic.Add("object_label", newStr);
					var list = new List<Dictionary<string, object>>();
					list.Add(valDic);

					ConnectorInterface.notify("designer_notify_set_object_label", key, list);
				}
			}

			return true;
		}

		/// <summary>
		/// フォントを設定する
		/// </summary>
		public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify)
		{
			// Returns false when the top label is not a LabelText, when the command values cannot
			// be turned into a font, or when the font is unchanged.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> val = vals[0];
			LabelText label = this.TopLabel as LabelText;

			if(label == null)
				return false;

			Font oldFont = label.PointFont;
			Font newFont;

			// ConvertFromCommandValue receives the current font as its third argument, and the
			// resulting Font is compared against the current one.
			if(FontConvertion.ConvertFromCommandValue(val, out newFont, oldFont) == false) {
				return false;
			}

			if(!newFont.Equals(oldFont)) {
				// ラベルに設定するフォントは上部ラベルが表示されているフォントである必要がある
				// 上部ラベルの大きさでメソッドを呼び出す............
				Font dispFont;
				// The label keeps two fonts: PointFont in points, which is recorded and sent to
				// the server, and Font in pixels, which is what is drawn; both must change
				// together.
				FontConvertion.ConvertUnitPt2Pix(newFont, out dispFont);

				label.PointFont = newFont;
				label.Font = dispFont;

				this.Changed((int)SubHint.FONT, 0,
							 oldFont, RectangleF.Empty, 0,
							 newFont, RectangleF.Empty);

				// サーバへ通知が必要
				var valDicList = new List<Dictionary<string, object>>();

				var changeVal = new Dictionary<string, object>();
				// GetFontValue reads the label after it has been updated, so the six font
				// attributes sent are the new ones; with notify false they are built but not sent.
				if(GetFontValue(ref changeVal)) {
					if(notify) {
						valDicList.Add(changeVal);
						var key = new Dictionary<string, object>();
						if(GetNotifyKey(ref key)) {
							ConnectorInterface.notify("designer_notify_set_object_font", key, valDicList);
						}
					}
				}
			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// フォントカラー(文字色)を設定する
		/// </summary>
		public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// The colour text is parsed by DesignerColor.SimpleStringParse with Color.Empty as its
			// first argument. An unchanged colour returns false.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];

			if(valDic.ContainsKey("object_font_color") == false)
				return false;

			LabelText labelText = this.TopLabel as LabelText;
			if(labelText == null)
				return false;

			Color oldVal = labelText.TextColor;
			Color newVal = Color.Empty;
			newVal = DesignerColor.SimpleStringParse(newVal, valDic["object_font_color"].ToString());

			if(!newVal.Equals(oldVal)) {
				labelText.TextColor = newVal;

				this.Changed((int)SubHint.FONT_COLOR, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				// The value sent is the parsed colour written back through
				// DesignerColor.SimpleString, not the raw command text.
				changeVal.Add("object_font_color", DesignerColor.SimpleString(newVal));

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);

					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_font_color", key, valDicList);
					}
				}

			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// バック色(オブジェクトの背景色)を設定する
		/// </summary>
		public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// Same steps as SetFontColor, applied to the icon's brush colour; nodes whose icon is
			// not a DesignerRectangle get false.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];

			if(valDic.ContainsKey("background_color") == false)
				return false;

			DesignerRectangle rect = this.Icon as DesignerRectangle;
			if(rect == null)
				return false;

			Color oldVal = rect.BrushColor;
			Color newVal = Color.Empty;
			newVal = DesignerColor.SimpleStringParse(newVal, valDic["background_color"].ToString());

			if(!newVal.Equals(oldVal)) {
				rect.BrushColor = newVal;

				this.Changed((int)SubHint.BACKGROUND_COLOR, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				changeVal.Add("background_color", DesignerColor.SimpleString(newVal));

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);

					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_background_color", key, valDicList);
					}
				}
			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 文字色を設定する
		/// </summary>
		public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// Same steps applied to the icon's BrushForeColor under the object_foreground_color
			// key.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];
			if(valDic.ContainsKey("object_foreground_color") == false)
				return false;

			DesignerRectangle rect = this.Icon as DesignerRectangle;
			if(rect == null)
				return false;

			Color oldVal = rect.BrushForeColor;
			Color newVal = Color.Empty;
			newVal = DesignerColor.SimpleStringParse(newVal, valDic["object_foreground_color"].ToString());

			if(!newVal.Equals(oldVal)) {
				rect.BrushForeColor = newVal;

				this.Changed((int)SubHint.FOREGROUND_COLOR, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				changeVal.Add("object_foreground_color", DesignerColor.SimpleString(newVal));

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);

					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_foreground_color", key, valDicList);
					}
				}
			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 枠色を設定する
		/// </summary>
		public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
		{
			// Same steps applied to the icon's pen colour under the object_border_color key.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];
			if(valDic.ContainsKey("object_border_color") == false)
				return false;

			DesignerRectangle rect = this.Icon as DesignerRectangle;
			if(rect == null)
				return false;

			Color oldVal = rect.PenColor;
			Color newVal = Color.Empty;
			newVal = DesignerColor.SimpleStringParse(newVal, valDic["object_border_color"].ToString());

			if(!newVal.Equals(oldVal)) {
				rect.PenColor = newVal;

				this.Changed((int)SubHint.BORDER_COLOR, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				changeVal.Add("object_border_color", DesignerColor.SimpleString(newVal));

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);

					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_border_color", key, valDicList);
					}
				}
			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// アイコンのブラシスタイルを変更する
		/// </summary>
		public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify)
		{
			// Enum.TryParse accepts a GoBrushStyle member name (case-sensitive) or a numeric
			// string; anything else returns false.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];
			if(valDic.ContainsKey("object_brush_style") == false)
				return false;

			var rect = this.Icon as DesignerRectangle;
			if(rect == null)
				return false;

			GoBrushStyle oldVal = rect.BrushStyle;
			GoBrushStyle newVal = default(GoBrushStyle);
			if(Enum.TryParse(valDic["object_brush_style"].ToString(), out newVal) == false)
				return false;

			if(!newVal.Equals(oldVal)) {
				rect.BrushStyle = newVal;

				this.Changed((int)SubHint.BRUSH_STYLE, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				// The notification carries the enum member name produced by ToString.
				changeVal.Add("object_brush_style", newVal.ToString());

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);

					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_brush_style", key, valDicList);
					}
				}

			} else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// リンク始点側の直線部分のｘ、ｙの配置に対する倍率を設定する
		/// </summary>
		public virtual bool SetFromEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify)
		{
			// Uses float.Parse, so a non-numeric value throws FormatException instead of returning
			// false. Values above 999 are capped: 1500 becomes 999. No lower limit is applied.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];
			if(valDic.ContainsKey("object_output_wiring_step") == false)
				return false;

			float oldVal = this.m_fromEndSegmentLengthStep;
			float newVal = float.Parse(valDic["object_output_wiring_step"].ToString());
			newVal = newVal > 999 ? 999 : newVal;

			if(!newVal.Equals(oldVal)) {
				m_fromEndSegmentLengthStep = newVal;

				this.Changed((int)SubHint.FROM_END_SEGMENT_LENGTH_STEP, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				changeVal.Add("object_output_wiring_step", newVal);

				// サーバへ通知が必要
				if(notify) {
					valDicList.Add(changeVal);
					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_output_wiring_step", key, valDicList);
					}
				}

                // Every connected link is rerouted so its start segment follows the new step; the
                // cast requires each link to be a DesignerLink.
                foreach (var link in this.Links)
                {
                    ((DesignerLink)link).UpdateRoute();
                }

            } else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// リンク終点側の直線部分のｘ、ｙの配置に対する倍率を設定する
		/// </summary>
		public virtual bool SetToEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify)
		{
			// Same as SetFromEndSegmentLengthStep for the link end side, under the
			// object_input_wiring_step key, with the same cap of 999 and the same reroute of
			// connected links.
			if(vals == null || vals.Count <= 0)
				return false;

			Dictionary<string, object> valDic = vals[0];
			if(valDic.ContainsKey("object_input_wiring_step") == false)
				return false;

			float oldVal = this.m_toEndSegmentLengthStep;
			float newVal = float.Parse(valDic["object_input_wiring_step"].ToString());
            newVal = newVal > 999 ? 999 : newVal;

            if (!newVal.Equals(oldVal)) {
				m_toEndSegmentLengthStep = newVal;

				this.Changed((int)SubHint.TO_END_SEGMENT_LENGTH_STEP, 0,
							 oldVal, RectangleF.Empty, 0,
							 newVal, RectangleF.Empty);

				// サーバへ通知が必要
				var valDicList = new List<Dictionary<string, object>>();
				var changeVal = new Dictionary<string, object>();

				changeVal.Add("object_input_wiring_step", newVal);

				if(notify) {
					valDicList.Add(changeVal);
					var key = new Dictionary<string, object>();
					if(GetNotifyKey(ref key)) {
						ConnectorInterface.notify("designer_notify_set_object_input_wiring_step", key, valDicList);
					}
				}

                foreach(var link in this.Links)
                {
                    ((DesignerLink)link).UpdateRoute();
                }


            } else {
				return false;
			}

			return true;
		}

		/// <summary>
		/// ポートラベルを設定する
		/// </summary>
		public virtual bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo)
		{
			// Each entry must carry port_direction, port_no and port_label. Only Left and Right
			// directions are looked up; any other direction, or a number out of range, yields no
			// port and returns false. Processing stops at the first failure, and entries already
			// applied stay applied.
			for(int i = 0; i < vals.Count; ++i) {
				Dictionary<string, object> val = vals[i];

				if(val == null)
					return false;

				if(!val.ContainsKey("port_direction") || !val.ContainsKey("port_no") || !val.ContainsKey("port_label"))
					return false;

				string direction = val["port_direction"].ToString();
				int no = int.Parse(val["port_no"].ToString());
                DesignerPort port =null;
                if (direction == "Left")
                {
                    port= GetLeftPort(no);
                }
                else if(direction== "Right")
                {
                    port = GetRightPort(no);
                }

				if(port == null)
					return false;

				List<Dictionary<string, object>> vals1 = new List<Dictionary<string, object>>();
				vals1.Add(val);
				// Each port gets only its own entry, and only the port whose No matches
				// notifyPortNo is asked to notify the server.
				if(!port.SetPortLabel(vals1, port.No == notifyPortNo))
					return false;
			}

			return true;
		}

		/// <summary>
		/// 折りたたむ/広げる
		/// </summary>
		public bool SetExpand(bool expand)
		{
			// 折り畳み機能が無効のオブジェクトは展開などを行う必要がないので抜ける
			if(Collapsible == false)
				return false;

            // The EXPAND change record stores the previous and requested states so
            // ChangedValueForExpand can restore the flag.
            bool ret = true;

			var oldVal = this.IsExpanded;
			IsExpanded = expand;

			this.Changed((int)SubHint.EXPAND, 0,
						 oldVal, RectangleF.Empty, 0,
						 expand, RectangleF.Empty);

			// 内部オブジェクトの可視状態を切り替える
			var list = GetTypeMatchObjects(this, typeof(DesignerNode));
			// Every nested DesignerNode, including those inside groups, is shown or hidden and
			// included in or left out of printing to match the new state.
			foreach(GoObject obj in list) {
				obj.Visible = IsExpanded;
				obj.Printable = IsExpanded;
			}

			// 編集状態への切り替え
			if(IsExpanded) {
				// 展開時サイズより内部オブジェクトの矩形のサイズの方が大きければ
				// 内部オブジェクトの矩形のサイズを変更しておく
				RectangleF minBounds = GetMinimumBounds();
				// When expanding, the icon becomes ExpandSize unless the inner objects need more,
				// in which case each dimension takes the larger value. With ExpandSize 200x100 and
				// inner bounds 250x80 measured from the icon's corner, the icon becomes 250x100.
				if(minBounds != RectangleF.Empty) {
					minBounds.Location = Icon.Location;
					RectangleF expandRect = new RectangleF(Icon.Location, ExpandSize);
					if(expandRect.Contains(minBounds)) {
						this.Icon.Size = ExpandSize;
					} else {
						minBounds = RectangleF.Union(minBounds, new RectangleF(Icon.Location, SizeF.Empty));
						Icon.Size = new SizeF(Math.Max(ExpandSize.Width, minBounds.Width), Math.Max(ExpandSize.Height, minBounds.Height));
					}
				} else {
					this.Icon.Size = ExpandSize;
				}

				// 一番上の親グループ、又は一番上のノードを前面に持ってくる
				if(Parent as DesignerGroup != null) {
					DesignerGroup group = Parent as DesignerGroup;
					for(;;) {
						DesignerGroup group2 = group.Parent as DesignerGroup;
						if(group2 != null) {
							group = group2;
						} else {
							break;
						}
					}

					ObjectLayerController.BringToFront(group);

					foreach(var link in group.Links) {
						ObjectLayerController.BringToFront((GoObject)link);
					}
				} else {
					ObjectLayerController.BringToFront(this);
					foreach(var link in this.Links) {
						ObjectLayerController.BringToFront((GoObject)link);
					}
				}
			}
			// 折畳み状態への切り替え
			else {
                // When collapsing, the icon takes the size remembered for the collapsed state.
                this.Icon.Size = CollapseSize;
            }

			// The layout pass resizes the icon to its minimum, places the ports and snaps inner
			// ports. The parent group is then resized so it still encloses the node's new size.
			IsExpandMove = true;
			LayoutChildren(null);

			if(this.Parent as DesignerGroup != null) {
				var group = Parent as DesignerGroup;
				group.ResizeGroup();
			}

            return ret;
		}

		/// <summary>
		/// 指定したノード内から指定したタイプのものを検索、列挙する
		/// </summary>
		public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type)
		{
			// The lambda matches when the type is exactly the wanted type, lists it among its
			// interfaces, or has a base type that matches, so asking for DesignerNode finds every
			// subclass. Direct children are tested, and DesignerGroup children are also searched
			// recursively, so a matching group is returned together with its matching contents.
			GoCollection collection = new GoCollection();

			Func<Type, Type, bool> matchType = null;
			matchType = (target, want) => {
				if(target == null)
					return false;

				if(want == null)
					return false;

				if(target == want)
					return true;

				Type[] interfaces = target.GetInterfaces();
				if(interfaces != null) {
					foreach(Type face in interfaces) {
						if(face == want) {
							return true;
						}
					}
				}

				return matchType(target.BaseType, want);
			};

			foreach(GoObject obj in node) {
				if(matchType(obj.GetType(), type)) {
					collection.Add(obj);
				}
				if(obj is DesignerGroup) {
					DesignerGroup gp = obj as DesignerGroup;
					GoCollection temp = GetTypeMatchObjects(gp, type);
					collection.AddRange(temp);
				}
			}

			return collection;
		}

		/// <summary>
		///  内部オブジェクトの外接位置を取得する
		/// </summary>
		public RectangleF GetBoundsForInObjects()
		{
			// Only visible children implementing IDesignerObject whose IsSelfContained is true
			// count. Each one's bounds grow by two grid cells on every side before the union: with
			// a 10x10 grid, a child at (50,50) sized 100x40 counts as (30,30) sized 140x80. The
			// result is RectangleF.Empty when nothing qualifies.
			RectangleF inBounds = RectangleF.Empty;
			foreach(GoObject obj in this) {
				IDesignerObject inObj = obj as IDesignerObject;
				if(inObj != null) {
					if(inObj.IsSelfContained == false)
						continue;

					if(obj.Visible == false)
						continue;

					RectangleF objBounds = obj.Bounds;
					objBounds.Inflate(DNVAL.SHEET_GRID_SIZE.Width * 2, DNVAL.SHEET_GRID_SIZE.Height * 2);
					if(inBounds.IsEmpty) {
						inBounds = objBounds;
					} else {
						inBounds = RectangleF.Union(inBounds, objBounds);
					}
				}
			}

			return inBounds;
		}

		/// <summary>
		/// アイコンを含んだ子のの最小サイズを取得する
		/// ポートは含まない
		/// </summary>
		public SizeF GetMinimumIconSizeWithChildren()
		{
			// The larger of the port-driven minimum icon size and the size of the icon together
			// with its inner objects, taken separately for width and height.
			SizeF size = GetMinimumIconSize();
			RectangleF rect = GetBounds();
			return new SizeF(Math.Max(size.Width, rect.Width), Math.Max(size.Height, rect.Height));
		}

		/// <summary>
		/// アイコンの最小サイズを取得する
		/// </summary>
		protected virtual SizeF GetMinimumIconSize()
		{
			// Each side with a port list starts from twice PORT_START_POSITION and adds every
			// port's size plus 2, matching the 1-unit gaps used in layout. Width is the larger of
			// top and bottom; height the larger of left and right.
			float topPortsWidth = 0.0F;
			float leftPortsHeight = 0.0F;
			float bottomPortsWidth = 0.0F;
			float rightPortsHeight = 0.0F;

			if(this.m_topPorts != null) {
				topPortsWidth += (DNVAL.PORT_START_POSITION * 2);
				for(int i = 0; i < this.m_topPorts.Count; ++i) {
					topPortsWidth += this.m_topPorts[i].Width + 2.0F;
				}
			}
			if(this.m_leftPorts != null) {
				leftPortsHeight += (DNVAL.PORT_START_POSITION * 2);
				for(int i = 0; i < this.m_leftPorts.Count; ++i) {
					leftPortsHeight += this.m_leftPorts[i].Height + 2.0F;
				}
			}
			if(this.m_bottomPorts != null) {
				bottomPortsWidth += (DNVAL.PORT_START_POSITION * 2);
				for(int i = 0; i < this.m_bottomPorts.Count; ++i) {
					bottomPortsWidth += this.m_bottomPorts[i].Width + 2.0F;
				}
			}
			if(this.m_rightPorts != null) {
				rightPortsHeight += (DNVAL.PORT_START_POSITION * 2);
				for(int i = 0; i < this.m_rightPorts.Count; ++i) {
					rightPortsHeight += this.m_rightPorts[i].Height + 2.0F;
				}
			}

			float width = Math.Max(topPortsWidth, bottomPortsWidth);
			float height = Math.Max(leftPortsHeight, rightPortsHeight);

			// 左右ポートのラベル幅を算出する
			float leftLabelsWidth = 0.0F;
			if(this.m_leftPorts != null) {
				foreach(var port in m_leftPorts) {
					var label = port.Label;
					if(label != null) {
						leftLabelsWidth = Math.Max(label.Width, leftLabelsWidth);
					}
				}
			}

			float rightLabelsWidth = 0.0F;
			if(this.m_rightPorts != null) {
				foreach(var port in m_rightPorts) {
					var label = port.Label;
					if(label != null) {
						rightLabelsWidth = Math.Max(label.Width, rightLabelsWidth);
					}
				}
			}

			// The label-driven width is the widest left label plus one grid cell plus the widest
			// right label, plus the button on collapsible nodes, rounded up to a grid multiple:
			// with a 10-unit grid, labels of 34 and 21 give 65, rounded to 70.
			float minNodeWidth = leftLabelsWidth + DNVAL.SHEET_GRID_SIZE.Width + rightLabelsWidth;
			if(Collapsible && m_collapsibleButton != null) // 折りたたみ可能なら
				minNodeWidth += m_collapsibleButton.Width;

			// グリッドの幅の倍数に切り上げる
			if(minNodeWidth % DNVAL.SHEET_GRID_SIZE.Width != 0) {
				minNodeWidth += (DNVAL.SHEET_GRID_SIZE.Width - minNodeWidth % DNVAL.SHEET_GRID_SIZE.Width);
			}

			width = Math.Max(minNodeWidth, width);

			// The result is never smaller than one grid cell in either direction, even for a node
			// without ports.
			return new SizeF(Math.Max(width, DNVAL.SHEET_GRID_SIZE.Width),
							 Math.Max(height, DNVAL.SHEET_GRID_SIZE.Height));
		}

		/// <summary>
		///  外接矩形を取得する
		/// </summary>
		public RectangleF GetBounds()
		{
			// The union of the icon and the padded inner-object bounds; with no qualifying inner
			// objects it is just the icon rectangle.
			RectangleF rect = GetBoundsForInObjects();
			if(rect.IsEmpty) {
				rect = Icon.Bounds;
			} else {
				rect = RectangleF.Union(rect, Icon.Bounds);
			}
			return rect;
		}

		/// <summary>
		///  内部オブジェクトを含まない外接矩形を取得する
		/// </summary>
		public virtual RectangleF GetMinimumBounds()
		{
			// With no qualifying inner objects, the result is a rectangle at the icon location
			// sized COLLAPSIBLE_OBJECT_MIN_SIZE or OBJECT_MIN_SIZE, depending on Collapsible;
			// SetSize, _SetSize and SetExpand use it as the smallest allowed icon extent.
			var rect = GetBoundsForInObjects();
			if(rect.IsEmpty) {
				rect.Location = Location;
				if(Collapsible) {
					// 折り畳み機能があるオブジェクトの最小サイズを返却する
					rect.Size = DNVAL.COLLAPSIBLE_OBJECT_MIN_SIZE;
				} else {
					// 通常ノードの最小サイズを返却する
					rect.Size = DNVAL.OBJECT_MIN_SIZE;
				}
			}
			return rect;
		}

		/// <summary>
		///  指定した座標に一番上の親からのオフセット値を加えた位置を算出する
		/// </summary>
		/// <param name="Location">指定座標</param>
		public bool RelocationOffset(PointF location, GoView view)
		{
			// A location inside the view's sheet, or any location when the view has no sheet, is
			// snapped to the nearest grid point; outside the sheet it is used as given. With a
			// null view the target stays at (0,0). The result is always true.
			bool ret = true;
			PointF newLoc = PointF.Empty;
			if(view != null) {
				bool possiPlacement = true;

				// ビューＤｏｃシートがある場合はＤｏｃＳｈｅｅｔ内側にのみ配置する
				if(view.Sheet != null) {
					if(view.Sheet.Bounds.Contains(location)) {
						// Ｄｏｃシート内にある場合グリッドの最近点の位置を算出する
						possiPlacement = true;
					} else {
						newLoc = location;
						possiPlacement = false;
					}
				}

				if(possiPlacement) {
					// Ｄｏｃシート内部 or Ｄｏｃシートが無いならばグリッドの最近点の位置を算出する
					newLoc = view.FindNearestGridPoint(location);
				}
			}

			if(Icon.Location.Equals(newLoc) == false) {
				Icon.Location = newLoc;
			}

			return ret;
		}


		/// <summary>
		/// カーソルの種類を返却する
		/// </summary>
		public override string GetCursorName(GoView view)
		{
			// The view must be a DesignerDrawView; the pointer position is converted into document
			// coordinates. On collapsible nodes the default arrow is shown over the inner control
			// area (only while expanded) or the button, and the move cursor elsewhere, and
			// IsExpandMove is set to match.
			DesignerDrawView designerView = view as DesignerDrawView;
			System.Drawing.Point mousePos = designerView.PointToClient(Cursor.Position);
			PointF mousePosInDoc = designerView.ConvertViewToDoc(mousePos);

			string cursorName = string.Empty;
			if(Collapsible) {
				if(IsExpanded) {
					if(InObjectControlRectangle.Contains(mousePosInDoc) || CollapsibleButton.Bounds.Contains(mousePosInDoc)) {
						cursorName = "Default";
						IsExpandMove = false;
					} else {
						cursorName = "SizeAll";
						IsExpandMove = true;
					}
				} else {
					if(CollapsibleButton.Bounds.Contains(mousePosInDoc)) {
						cursorName = "Default";
						IsExpandMove = false;
					} else {
						cursorName = "SizeAll";
						IsExpandMove = true;
					}
				}

			} else {
				cursorName = base.GetCursorName(view);
			}

			return cursorName;
		}

		/// <summary>
		/// 変更通知に必要なキー情報を取得する
		/// </summary>
		public virtual bool GetNotifyKey(ref Dictionary<string, object> key)
		{
			// Returns false, leaving the dictionary untouched, when the node is not in a
			// DesignerDocument or when the sheet id, sheet type, unique id or object name is null.
			// Otherwise it fills the four identifying keys, creating the dictionary when null and
			// overwriting existing entries.
			var doc = this.Document as DesignerDocument;
			if(doc == null)
				return false;

			if(doc.SheetUniqueID == null)
				return false;

			if(doc.SheetType == null)
				return false;

			if(this.UniqueID == null)
				return false;

			if(this.GetObjectName() == null)
				return false;

			if(key == null) {
				key = new Dictionary<string, object>() {
					{"sheet_uniq_id", doc.SheetUniqueID},
					{"sheet_type", doc.SheetType},
					{"object_uniq_id", this.UniqueID},
					{"object_type", this.GetObjectName() }
				};
			} else {
				if(key.ContainsKey("sheet_uniq_id"))
					key["sheet_uniq_id"] = doc.SheetUniqueID;
				else
					key.Add("sheet_uniq_id", doc.SheetUniqueID);

				if(key.ContainsKey("sheet_type"))
					key["sheet_type"] = doc.SheetType;
				else
					key.Add("sheet_type", doc.SheetType);

				if(key.ContainsKey("object_uniq_id"))
					key["object_uniq_id"] = this.UniqueID;
				else
					key.Add("object_uniq_id", this.UniqueID);

				if(key.ContainsKey("object_type"))
					key["object_type"] = this.GetObjectName();
				else
					key.Add("object_type", this.GetObjectName());
			}

			return true;
		}

		/// <summary>
		/// The definition values the host keeps for this kind of object; none at this level.
		/// </summary>
		public virtual Dictionary<string, object> GetObjectInformation()
		{
			return null;
		}

		/// <summary>
		/// オブジェクトのプロパティ情報を取得する
		/// </summary>
		public virtual bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			// False means the base node supplies no property list; subclasses fill vals and return
			// true.
			return false;
		}

		/// <summary>
		/// オブジェクトの情報を取得する
		/// </summary>
		public virtual bool GetWindowInfo(ref Dictionary<string, object> val)
		{
			// False means the base node supplies no window information.
			return false;
		}

		/// <summary>
		/// Children are hit-tested from the topmost drawn to the bottom, and the first hit wins, so
		/// ports and labels take precedence over the icon beneath them. A point on no child hits
		/// the node only when PickableBackground is set; for selectable-only picks it then returns
		/// this node or its nearest selectable ancestor.
		/// </summary>
		public override GoObject Pick(PointF p, bool selectableOnly)
		{
			if(!CanView())
				return null;

			foreach(var obj in this.Backwards) {
				GoObject result = obj.Pick(p, selectableOnly);
				if(result != null)
					return result;
			}

			if(PickableBackground) {
				if(!selectableOnly)
					return this;
				if(CanSelect())
					return this;
				for(GoObject temp = Parent; temp != null; temp = temp.Parent) {
					if(temp.CanSelect())
						return temp;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the six PointFont attributes, in points, into the dictionary, overwriting keys
		/// already present; val must not be null. Returns false when there is no top label, leaving
		/// val unchanged.
		/// </summary>
		protected bool GetFontValue(ref Dictionary<string, object> val)
		{
			bool ret = true;

			DesignerText topLabel = this.TopLabel;
			if(topLabel != null) {
				if(!val.ContainsKey("object_font_name"))
					val.Add("object_font_name", topLabel.PointFont.Name);
				else
					val["object_font_name"] = topLabel.PointFont.Name;

				if(!val.ContainsKey("object_font_size"))
					val.Add("object_font_size", topLabel.PointFont.Size);
				else
					val["object_font_size"] = topLabel.PointFont.Size;

				if(!val.ContainsKey("object_font_bold"))
					val.Add("object_font_bold", topLabel.PointFont.Bold);
				else
					val["object_font_bold"] = topLabel.PointFont.Bold;

				if(!val.ContainsKey("object_font_italic"))
					val.Add("object_font_italic", topLabel.PointFont.Italic);
				else
					val["object_font_italic"] = topLabel.PointFont.Italic;

				if(!val.ContainsKey("object_font_strikeout"))
					val.Add("object_font_strikeout", topLabel.PointFont.Strikeout);
				else
					val["object_font_strikeout"] = topLabel.PointFont.Strikeout;

				if(!val.ContainsKey("object_font_underline"))
					val.Add("object_font_underline", topLabel.PointFont.Underline);
				else
					val["object_font_underline"] = topLabel.PointFont.Underline;
			} else {
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// アンドゥ、リドゥ用の値の変更メソッド
		/// ユーザ操作における変更に対するアンドゥ、リドゥの実装を行う
		/// </summary>
		public override void ChangeValue(GoChangedEventArgs e, bool undo)
		{
			// Called for both undo and redo. Label, font, colour, brush style and link-step
			// records fill cmd and val through the helpers and are sent to the server afterwards.
			// Expand and port records are handled without a notification, and any other code falls
			// through to the base class.
			string cmd = string.Empty;
			List<Dictionary<string, object>> valList = new List<Dictionary<string, object>>();
			Dictionary<string, object> val = new Dictionary<string, object>();

			// ラベルの変更
			if(e.SubHint == (int)SubHint.LABEL) {
				ChangedValueForLabel(ref cmd, ref val, e, undo);
			}
			// フォントの変更
			else if(e.SubHint == (int)SubHint.FONT) {
				ChangedValueForFont(ref cmd, ref val, e, undo);
			}
			// 文字色の変更
			else if(e.SubHint == (int)SubHint.FONT_COLOR) {
				ChangedValueForFontColor(ref cmd, ref val, e, undo);
			}
			// 背景色変更
			else if(e.SubHint == (int)SubHint.BACKGROUND_COLOR) {
				ChangedValueForBackgroundColor(ref cmd, ref val, e, undo);
			}
			// 文字色変更
			else if(e.SubHint == (int)SubHint.FOREGROUND_COLOR) {
				ChangedValueForForegroundColor(ref cmd, ref val, e, undo);
			}
			// 線の色変更
			else if(e.SubHint == (int)SubHint.BORDER_COLOR) {
				ChangedValueForBorderColor(ref cmd, ref val, e, undo);
			}
			// ブラシスタイルの変更
			else if(e.SubHint == (int)SubHint.BRUSH_STYLE) {
				ChangedValueForBrushStyle(ref cmd, ref val, e, undo);
			}
			// 始点の線の長さ
			else if(e.SubHint == (int)SubHint.FROM_END_SEGMENT_LENGTH_STEP) {
				ChangedValueForFromEndSegmentLengthStep(ref cmd, ref val, e, undo);
			}
			// 終点の線の長さ
			else if(e.SubHint == (int)SubHint.TO_END_SEGMENT_LENGTH_STEP) {
				ChangedValueForToEndSegmentLengthStep(ref cmd, ref val, e, undo);
			}
			// オブジェクトの折りたたみの状態
			else if(e.SubHint == (int)SubHint.EXPAND) {
				ChangedValueForExpand(e, undo);
			}
			// 左ポート
			else if(e.SubHint == (int)SubHint.LEFT_PORT) {
				ChangedValueForLeftPort(e, undo);
			}
			// 上ポート
			else if(e.SubHint == (int)SubHint.TOP_PORT) {
				ChangedValueForTopPort(e, undo);
			}
			// 下ポート
			else if(e.SubHint == (int)SubHint.BOTTOM_PORT) {
				ChangedValueForBottomPort(e, undo);
			}
			// 右ポート
			else if(e.SubHint == (int)SubHint.RIGHT_PORT) {
				ChangedValueForRightPort(e, undo);
			}
			// 親クラスのチェンジ処理へ渡す
			else {
				base.ChangeValue(e, undo);
			}

			// サーバへの通知処理を行う
			if(cmd != string.Empty && 0 < val.Count) {
				valList.Add(val);
				var key = new Dictionary<string, object>();
				if(GetNotifyKey(ref key)) {
					ConnectorInterface.notify(cmd, key, valList);
				}
			}
		}

		/// <summary>
		/// ラベルの変更
		/// </summary>
		private bool ChangedValueForLabel(ref string cmd, ref Dictionary<string, object> val,
										  GoChangedEventArgs e, bool undo)
		{
			string oldVal = null;
			string newVal = null;
			// In each helper, oldVal is the value to put back: the recorded old value on undo and
			// the recorded new value on redo, with newVal holding the other one.
			if(undo) {
				oldVal = e.OldValue as string;
				newVal = e.NewValue as string;
			} else {
				oldVal = e.NewValue as string;
				newVal = e.OldValue as string;
			}

			// The label is set directly, so no new change record is made for the restored text.
			this.TopLabel.Text = oldVal;

			// Both branches add the restored text, since the second branch runs only when the two
			// strings are equal; no value is added when either one is missing.
			if(oldVal != null && newVal != null) {
				cmd = "designer_notify_set_object_label";
				if(oldVal != newVal) {
					val.Add("object_label", oldVal);
				} else {
					val.Add("object_label", newVal);
				}
			}
			return true;
		}

		/// <summary>
		/// フォントの変更
		/// </summary>
		private bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val,
											   GoChangedEventArgs e, bool undo)
		{
			Font oldVal = null;
			Font newVal = null;
			if(undo) {
				oldVal = e.OldValue as Font;
				newVal = e.NewValue as Font;
			} else {
				oldVal = e.NewValue as Font;
				newVal = e.OldValue as Font;
			}

			// ラベルに設定するフォントは上部ラベルが表示されているフォントである必要がある
			// 上部ラベルの大きさでメソッド呼び出す............
			LabelText label = this.TopLabel as LabelText;
			Font dispFont;
			// The restored point font is converted to pixels so the displayed font matches, as in
			// SetFont.
			FontConvertion.ConvertUnitPt2Pix(oldVal, out dispFont);

			label.PointFont = oldVal;
			label.Font = dispFont;

			// All six font attributes are sent, each holding the restored value, since the else
			// branches only run when both values agree.
			if(oldVal != null && newVal != null) {
				cmd = "designer_notify_set_object_font";
				if(oldVal.Name != newVal.Name) {
					val.Add("object_font_name", oldVal.Name);
				} else {
					val.Add("object_font_name", newVal.Name);
				}
				if(oldVal.Size != newVal.Size) {
					val.Add("object_font_size", oldVal.Size);
				} else {
					val.Add("object_font_size", newVal.Size);
				}
				if(oldVal.Bold != newVal.Bold) {
					val.Add("object_font_bold", oldVal.Bold);
				} else {
					val.Add("object_font_bold", newVal.Bold);
				}
				if(oldVal.Italic != newVal.Italic) {
					val.Add("object_font_italic", oldVal.Italic);
				} else {
					val.Add("object_font_italic", newVal.Italic);
				}
				if(oldVal.Strikeout != newVal.Strikeout) {
					val.Add("object_font_strikeout", oldVal.Strikeout);
				} else {
					val.Add("object_font_strikeout", newVal.Strikeout);
				}
				if(oldVal.Underline != newVal.Underline) {
					val.Add("object_font_underline", oldVal.Underline);
				} else {
					val.Add("object_font_underline", newVal.Underline);
				}
			}
			return true;
		}

		/// <summary>
		/// フォントカラーの変更
		/// </summary>
		private bool ChangedValueForFontColor(ref string cmd, ref Dictionary<string, object> val,
													GoChangedEventArgs e, bool undo)
		{
			Color oldVal = Color.Empty;
			Color newVal = Color.Empty;
			if(undo) {
				oldVal = (Color)e.OldValue;
				newVal = (Color)e.NewValue;
			} else {
				oldVal = (Color)e.NewValue;
				newVal = (Color)e.OldValue;
			}

			// The command is always set, but a value is added only when the string forms differ,
			// so an equal pair leaves val empty and ChangeValue sends nothing.
			cmd = "designer_notify_set_object_font_color";
			if(DesignerColor.SimpleString(oldVal) != DesignerColor.SimpleString(newVal)) {
				val.Add("object_font_color", DesignerColor.SimpleString(oldVal));
			}

			return true;
		}

		/// <summary>
		/// バックグラウンドカラーの変更
		/// </summary>
		private bool ChangedValueForBackgroundColor(ref string cmd, ref Dictionary<string, object> val,
															GoChangedEventArgs e, bool undo)
		{
			Color oldVal = Color.Empty;
			Color newVal = Color.Empty;
			if(undo) {
				oldVal = (Color)e.OldValue;
				newVal = (Color)e.NewValue;
			} else {
				oldVal = (Color)e.NewValue;
				newVal = (Color)e.OldValue;
			}

			// Builds the background colour notification with the restored colour, using the same
			// rule of adding a value only when the string forms differ.
			cmd = "designer_notify_set_object_background_color";
			if(DesignerColor.SimpleString(oldVal) != DesignerColor.SimpleString(newVal)) {
				val.Add("background_color", DesignerColor.SimpleString(oldVal));
			}

			return true;
		}

		/// <summary>
		/// フォアグラウンドカラー（文字色）の変更
		/// </summary>
		private bool ChangedValueForForegroundColor(ref string cmd, ref Dictionary<string, object> val,
															GoChangedEventArgs e, bool undo)
		{
			Color oldVal = Color.Empty;
			Color newVal = Color.Empty;
			if(undo) {
				oldVal = (Color)e.OldValue;
				newVal = (Color)e.NewValue;
			} else {
				oldVal = (Color)e.NewValue;
				newVal = (Color)e.OldValue;
			}

			// Same rule for the icon's foreground colour.
			cmd = "designer_notify_set_object_foreground_color";
			if(DesignerColor.SimpleString(oldVal) != DesignerColor.SimpleString(newVal)) {
				val.Add("object_foreground_color", DesignerColor.SimpleString(oldVal));
			}

			return true;
		}

		/// <summary>
		/// ボーダーの色(線の色)
		/// </summary>
		private bool ChangedValueForBorderColor(ref string cmd, ref Dictionary<string, object> val,
													  GoChangedEventArgs e, bool undo)
		{
			Color oldVal = Color.Empty;
			Color newVal = Color.Empty;
			if(undo) {
				oldVal = (Color)e.OldValue;
				newVal = (Color)e.NewValue;
			} else {
				oldVal = (Color)e.NewValue;
				newVal = (Color)e.OldValue;
			}
			// Same rule for the border colour.
			cmd = "designer_notify_set_object_border_color";
			if(DesignerColor.SimpleString(oldVal) != DesignerColor.SimpleString(newVal)) {
				val.Add("object_border_color", DesignerColor.SimpleString(oldVal));
			}

			return true;
		}

		/// <summary>
		/// ブラシスタイルの変更
		/// </summary>
		private bool ChangedValueForBrushStyle(ref string cmd, ref Dictionary<string, object> val,
													 GoChangedEventArgs e, bool undo)
		{
			GoBrushStyle oldVal = default(GoBrushStyle);
			GoBrushStyle newVal = default(GoBrushStyle);
			if(undo) {
				oldVal = (GoBrushStyle)e.OldValue;
				newVal = (GoBrushStyle)e.NewValue;
			} else {
				oldVal = (GoBrushStyle)e.NewValue;
				newVal = (GoBrushStyle)e.OldValue;
			}

			cmd = "designer_notify_set_object_brush_style";
			// The restored member name is sent only when the two styles differ.
			if(oldVal != newVal) {
				val.Add("object_brush_style", oldVal.ToString());
			}

			return true;
		}

		/// <summary>
		/// リンク始点側の直線部分のｘ、ｙの配置に対する倍率を変更する
		/// </summary>
		private bool ChangedValueForFromEndSegmentLengthStep(ref string cmd, ref Dictionary<string, object> val,
															 GoChangedEventArgs e, bool undo)
		{
			float oldVal = 0f;
			float newVal = 0f;
			if(undo) {
				oldVal = (float)e.OldValue;
				newVal = (float)e.NewValue;
			} else {
				oldVal = (float)e.NewValue;
				newVal = (float)e.OldValue;
			}

			// The restored step is written straight to the field, and the notification sends it as
			// a string, while SetFromEndSegmentLengthStep sends the float itself.
			m_fromEndSegmentLengthStep = oldVal;

			cmd = "designer_notify_set_object_output_wiring_step";
			if(oldVal != newVal) {
				val.Add("object_output_wiring_step", oldVal.ToString());
			}

			return true;
		}

		/// <summary>
		/// リンク終点側の直線部分のｘ、ｙの配置に対する倍率を変更する
		/// </summary>
		private bool ChangedValueForToEndSegmentLengthStep(ref string cmd, ref Dictionary<string, object> val,
														   GoChangedEventArgs e, bool undo)
		{
			float oldVal = 0f;
			float newVal = 0f;
			if(undo) {
				oldVal = (float)e.OldValue;
				newVal = (float)e.NewValue;
			} else {
				oldVal = (float)e.NewValue;
				newVal = (float)e.OldValue;
			}

			// Same as the start-side helper: the field takes the restored step, sent as a string
			// only when it differs from the other value.
			m_toEndSegmentLengthStep = oldVal;

			cmd = "designer_notify_set_object_input_wiring_step";
			if(oldVal != newVal) {
				val.Add("object_input_wiring_step", oldVal.ToString());
			}

			return true;
		}

		/// <summary>
		/// 拡張の状態を変更する
		/// </summary>
		private bool ChangedValueForExpand(GoChangedEventArgs e, bool undo)
		{
			bool oldVal = true;
			bool newVal = true;
			if(undo) {
				oldVal = (bool)e.OldValue;
				newVal = (bool)e.NewValue;
			} else {
				oldVal = (bool)e.NewValue;
				newVal = (bool)e.OldValue;
			}

			// Only the flag is restored here, through the IsExpanded setter, which still ignores
			// the value on a node that is not collapsible; no server notification is made.
			IsExpanded = oldVal;
			return true;
		}

		/// <summary>
		/// 左ポートの変更
		/// </summary>
		private bool ChangedValueForLeftPort(GoChangedEventArgs e, bool undo)
		{
			int oldInt = 0;
			DesignerPort oldVal = null;
			DesignerPort newVal = null;
			if(undo) {
				oldInt = e.OldInt;
				oldVal = (DesignerPort)e.OldValue;
				newVal = (DesignerPort)e.NewValue;
			} else {
				oldInt = e.NewInt;
				oldVal = (DesignerPort)e.NewValue;
				newVal = (DesignerPort)e.OldValue;
			}

			// An insert record holds no old port, so undo finds the port in newVal and removes it,
			// while redo finds it in oldVal and reinserts it at the recorded NewInt. A removal
			// record holds no new port, so undo reinserts at OldInt and redo removes again.
			if(newVal == null && oldVal != null) {
				InsertLeftPort(oldInt, oldVal);
			} else if(newVal != null && oldVal == null) {
				RemoveLeftPort(newVal);
			}

			return true;
		}

		/// <summary>
		/// 上ポートの変更
		/// </summary>
		private bool ChangedValueForTopPort(GoChangedEventArgs e, bool undo)
		{
			int oldInt = 0;
			DesignerPort oldVal = null;
			DesignerPort newVal = null;
			if(undo) {
				oldInt = e.OldInt;
				oldVal = (DesignerPort)e.OldValue;
				newVal = (DesignerPort)e.NewValue;
			} else {
				oldInt = e.NewInt;
				oldVal = (DesignerPort)e.NewValue;
				newVal = (DesignerPort)e.OldValue;
			}

			// Same replay as for left ports, applied to the top list.
			if(newVal == null && oldVal != null) {
				InsertTopPort(oldInt, oldVal);
			} else if(newVal != null && oldVal == null) {
				RemoveTopPort(newVal);
			}

			return true;
		}

		/// <summary>
		/// 下ポートの変更
		/// </summary>
		private bool ChangedValueForBottomPort(GoChangedEventArgs e, bool undo)
		{
			int oldInt = 0;
			DesignerPort oldVal = null;
			DesignerPort newVal = null;
			if(undo) {
				oldInt = e.OldInt;
				oldVal = (DesignerPort)e.OldValue;
				newVal = (DesignerPort)e.NewValue;
			} else {
				oldInt = e.NewInt;
				oldVal = (DesignerPort)e.NewValue;
				newVal = (DesignerPort)e.OldValue;
			}

			// Same replay as for left ports, applied to the bottom list.
			if(newVal == null && oldVal != null) {
				InsertBottomPort(oldInt, oldVal);
			} else if(newVal != null && oldVal == null) {
				RemoveBottomPort(newVal);
			}

			return true;
		}

		/// <summary>
		/// 右ポートの変更
		/// </summary>
		private bool ChangedValueForRightPort(GoChangedEventArgs e, bool undo)
		{
			int oldInt = 0;
			DesignerPort oldVal = null;
			DesignerPort newVal = null;
			if(undo) {
				oldInt = e.OldInt;
				oldVal = (DesignerPort)e.OldValue;
				newVal = (DesignerPort)e.NewValue;
			} else {
				oldInt = e.NewInt;
				oldVal = (DesignerPort)e.NewValue;
				newVal = (DesignerPort)e.OldValue;
			}

			// Same replay as for left ports, applied to the right list.
			if(newVal == null && oldVal != null) {
				InsertRightPort(oldInt, oldVal);
			} else if(newVal != null && oldVal == null) {
				RemoveRightPort(newVal);
			}

			return true;
		}

		/// <summary>
		/// 一意コード
		/// </summary>
		private string m_uniqueID;

        /// <summary>
        /// 上部ラベル
        /// </summary>
		private DesignerText m_topLabel;

        /// <summary>
        /// アイコン
        /// </summary>
		private GoObject m_icon;

        /// <summary>
        /// 左ポートコレクション
        /// </summary>
		private List<DesignerPort> m_leftPorts;

        /// <summary>
        /// 上ポートコレクション
        /// </summary>
		private List<DesignerPort> m_topPorts;

        /// <summary>
        /// 右ポートコレクション
        /// </summary>
		private List<DesignerPort> m_rightPorts;

        /// <summary>
        /// 下ポートコレクション
        /// </summary>
		private List<DesignerPort> m_bottomPorts;

		/// <summary>
		/// 折りたたみボタン
		/// </summary>
		private CollapsibleHandle m_collapsibleButton;

		/// <summary>
		/// 展開サイズ
		/// </summary>
		private SizeF m_expandNodeSize;

		/// <summary>
		/// 折りたたんだときのサイズ
		/// </summary>
		private SizeF m_collapseNodeSize;

        /// <summary>
        /// 折りたたみ状態
        /// </summary>
		private bool m_isExpand;

        /// <summary>
        /// リンクの始点の直線の長さの係数
        /// </summary>
		private float m_fromEndSegmentLengthStep;

        /// <summary>
        /// リンクの終点の直線の長さの係数
        /// </summary>
		private float m_toEndSegmentLengthStep;

        /// <summary>
        /// ローディング状態を保持しておく
        /// </summary>
		private bool m_loading;

	}
}
