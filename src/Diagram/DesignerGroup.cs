/*
 * Defines the abstract base for diagram group nodes built on the GoDiagram subgraph class, where a
 * single icon child acts as the visible body and Location, Bounds and SelectionObject all delegate
 * to it. Initialize asks virtual factories for the icon, top label, collapse button and the ports
 * on each side, and LayoutChildren then places them all around the icon. The Set* methods read the
 * first dictionary of a host command, apply the value, and record a Changed entry tagged with a
 * SubHint. When asked, they also send a notification built from GetNotifyKey. ChangeValue replays
 * those entries on undo or redo and notifies the host of the restored value, while ResizeGroup and
 * AdjustmentBounds keep each group's icon large enough for its inner objects, walking up through
 * parent groups.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Sequence;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram {
  /// <summary>
  /// Serializable group node whose children are the icon, the top label, an optional collapse
  /// button, the ports with their labels and over-images, and any inner (self-contained) designer
  /// objects. The fields m_offset and m_isEditing are transient switches read by the layout code:
  /// the first is non-zero only while DoMove runs, and the second suppresses layout while
  /// AddInObjects is adding children.
  /// </summary>
  [Serializable]
  abstract class DesignerGroup : GoSubGraphBase, IGoCollapsible, IDesignerNode, IDesignerObject, ISequenceObserver {

    #region //// 定数宣言 ////

    /// <summary>変更情報</summary>
    protected enum SubHint {
      /// <summary>
      /// Each member after this one counts up from 10000, so LABEL is 10001 and RIGHT_PORT is
      /// 10014. ChangeValue compares GoChangedEventArgs.SubHint against these values, and any hint
      /// outside this list falls through to the base class.
      /// </summary>
      SubHintStart = 10000,

      /// <summary>
      /// ChangeValue casts the recorded old and new values back, so a change recorded under LABEL
      /// must carry strings, FONT must carry Font objects, and the colour hints must carry Color
      /// values.
      /// </summary>
      LABEL,
      FONT,
      FONT_COLOR,
      BACKGROUND_COLOR,
      FOREGROUND_COLOR,
      BORDER_COLOR,
      /// <summary>
      /// BRUSH_STYLE records GoBrushStyle values, and ChangedValueForBrushStyle unboxes them with a
      /// direct cast, so any other payload type would fail there.
      /// </summary>
      BRUSH_STYLE,
      /// <summary>
      /// Both wiring-step hints record float values, because their undo handlers unbox them as
      /// float.
      /// </summary>
      FROM_END_SEGMENT_LENGTH_STEP,
      TO_END_SEGMENT_LENGTH_STEP,
      /// <summary>
      /// EXPAND records the previous and requested bool states that were passed to SetExpand.
      /// </summary>
      EXPAND,

      /// <summary>
      /// For each side's port hint, an old value of null with a new port means the port was
      /// inserted, and an old port with a new value of null means it was removed. The
      /// ChangedValueFor*Port handlers rely on exactly these two shapes.
      /// </summary>
      LEFT_PORT,
      TOP_PORT,
      BOTTOM_PORT,
      RIGHT_PORT,

      /// <summary>
      /// ChangeValue has no branch for this member, so a change tagged with it would go to the base
      /// class handler.
      /// </summary>
      SubHintEnd
    }

    #endregion //// 定数宣言 ////

    #region //// メンバー変数宣言 ////

    /// <summary>ユニークID</summary>
    private string m_uniqueID = null;

    /// <summary>トップラベル</summary>
    private DesignerText m_topLabel = null;

    /// <summary>アイコン</summary>
    private GoObject m_icon = null;

    /// <summary>左ポート</summary>
    private List<DesignerPort> m_leftPorts = null;

    /// <summary>上ポート</summary>
    private List<DesignerPort> m_topPorts = null;

    /// <summary>右ポート</summary>
    private List<DesignerPort> m_rightPorts = null;

    /// <summary>下ポート</summary>
    private List<DesignerPort> m_bottomPorts = null;

    /// <summary>コラプシブルボタン</summary>
    private CollapsibleHandle m_collapsibleButton = null;

    /// <summary>展開時の表示サイズ</summary>
    private SizeF m_expandNodeSize;

    /// <summary>折りたたみ時の表示サイズ</summary>
    private SizeF m_collapseNodeSize;

    /// <summary>展開状態</summary>
    private bool m_isExpand;

    /// <summary>配線の出側折れ位置調整値</summary>
    private float m_fromEndSegmentLengthStep;

    /// <summary>配線の入側折れ位置調整値</summary>
    private float m_toEndSegmentLengthStep;

    /// <summary>オブジェクトの展開移動制御</summary>
    private bool m_isExpandMove = true;

    /// <summary>ローディング状態</summary>
    private bool m_loading;

    /// <summary>移動オフセット</summary>
    private PointF m_offset;

    /// <summary>編集中フラグ</summary>
    private bool m_isEditing;

    #endregion //// メンバー変数宣言 ////

    #region //// プロパティ ////

    /// <summary>当オブジェクトがオブジェクト内を自身で制御するかを示す値を取得する。</summary>
    public virtual bool IsSelfContained {
      // A child that answers true here is treated as an inner object of an enclosing group. Those
      // groups move it by the drag offset, hide it on collapse, count it in their bounds and pull
      // it back inside during AdjustmentBounds.
      get { return false; }
    }

    /// <summary>当オブジェクトがオブジェクト内を最上位で制御する。</summary>
    public virtual bool IsTopObject {
      get { return false; }
    }

    /// <summary>オブジェクト表示区分を取得する。</summary>
    public virtual string ObjectDispMode {
      get { return ""; }
    }

    /// <summary>オブジェクトの幅最大値を取得する。</summary>
    public virtual int MaxWidth {
      // IsGroupMaxSizeOver compares this limit against the adjusted width of this group and of
      // each ancestor group.
      get { return 4000; }
    }

    /// <summary>オブジェクトの高さ最大値を取得する。</summary>
    public virtual int MaxHeight {
      // This is the vertical counterpart of MaxWidth, used when IsGroupMaxSizeOver decides that
      // the overflow is vertical.
      get { return 4000; }
    }

    /// <summary>ユニークIDを取得する。</summary>
    public virtual string UniqueID {
      get { return m_uniqueID; }
    }

    /// <summary>トップラベルを取得する。</summary>
    public virtual DesignerText TopLabel {
      get { return m_topLabel; }
    }

    /// <summary>アイコンを取得する。</summary>
    public virtual GoObject Icon {
      get { return m_icon; }
    }

    /// <summary>折りたたみボタンを取得する。</summary>
    public virtual CollapsibleHandle CollapsibleButton {
      get { return m_collapsibleButton; }
    }

    /// <summary>データベース情報</summary>
    public virtual DBObject DatabaseInfo {
      get { return null; }
    }

    /// <summary>ラベルを取得設定する。</summary>
    public override string Text {
      // Without a top label, the text reads as an empty string and assignments are silently
      // dropped.
      get { return (null != m_topLabel) ? m_topLabel.Text : ""; }
      set {
        if (null != m_topLabel) {
          m_topLabel.Text = value;
        }
      }
    }

    /// <summary>ノードの表示状態</summary>
    public virtual bool IsExpanded {
      set {
        // The flag is stored only when Collapsible is true. Collapsible returns false in this
        // class, so IsExpanded stays false unless a derived type overrides Collapsible.
        if (this.Collapsible) {
          m_isExpand = value;
        }
      }
      get { return m_isExpand; }
    }

    /// <summary>ノードの移動可能状態</summary>
    public bool IsExpandMove {
      set { m_isExpandMove = value; }
      get { return m_isExpandMove; }
    }

    /// <summary>オブジェクトコントロール領域を取得する。</summary>
    public RectangleF InObjectControlRectangle {
      get {
        if (null != this.Icon) {
          // The rectangle is the icon shrunk by one grid cell on every side. For example, with a
          // 10 by 10 grid, an icon at (100,200) sized 160x120 yields (110,210) sized 140x100.
          // GetCursorName uses this area to stop the whole group from being grabbed while
          // expanded.
          float lx = this.Icon.Location.X + DNVAL.SHEET_GRID_SIZE.Width;
          float ly = this.Icon.Location.Y + DNVAL.SHEET_GRID_SIZE.Height;
          float lw = this.Icon.Size.Width - (DNVAL.SHEET_GRID_SIZE.Width * 2);
          float lh = this.Icon.Size.Height - (DNVAL.SHEET_GRID_SIZE.Height * 2);
          return new RectangleF(lx, ly, lw, lh);
        }
        else {
          return RectangleF.Empty;
        }
      }
    }

    /// <summary>展開時の矩形サイズを取得又は設定する。</summary>
    public SizeF ExpandSize {
      set {
        // The value is kept only for collapsible groups. LayoutIcon writes it while the group is
        // expanded, and SetExpand reads it back to size the icon when the group is expanded again.
        if (this.Collapsible) {
          m_expandNodeSize = value;
        }
      }
      get { return m_expandNodeSize; }
    }


    /// <summary>折りたたみ時の矩形サイズを取得又は設定する。</summary>
    public SizeF CollapseSize {
      set {
        // LayoutIcon writes this value while the group is collapsed, and SetExpand applies it as
        // the icon size when the group collapses.
        if (this.Collapsible) {
          m_collapseNodeSize = value;
        }
      }
      get { return m_collapseNodeSize; }
    }

    /// <summary>隠れ時のサイズを取得又は設定する。</summary>
    public SizeF HiddenSize {
      set {
        // This property addresses the size of the state not currently shown. While expanded, it
        // writes CollapseSize, and while collapsed, it writes ExpandSize.
        if (this.IsExpanded) {
          this.CollapseSize = value;
        }
        else {
          this.ExpandSize = value;
        }
      }
      get {
        // The getter mirrors the setter: a collapsed group returns ExpandSize, and an expanded
        // group returns CollapseSize.
        if (!this.IsExpanded) {
          return this.ExpandSize;
        }
        else {
          return this.CollapseSize;
        }
      }
    }

    /// <summary>Icon表示位置に委譲し、取得設定する。</summary>
    public override PointF Location {
      // Location is the icon's location, so the icon must exist, which requires Initialize to have
      // run with a CreateIcon override that returns an object.
      set { this.Icon.Location = value; }
      get { return this.Icon.Location; }
    }

    /// <summary>Icon表示サイズに委譲し、取得設定する。</summary>
    public override RectangleF Bounds {
      // The setter goes to the base subgraph bounds, but the getter reports only the icon's
      // bounds. BaseBounds exposes the base rectangle when the whole group extent is needed.
      set { base.Bounds = value; }
      get { return this.Icon.Bounds; }
    }

    /// <summary>Iconを含めない状態の矩形を呼び出しもとに返す。</summary>
    public virtual RectangleF BaseBounds {
      get {
        return base.Bounds;
      }
    }

    /// <summary>リサイズ可能否。</summary>
    public override bool Resizable {
      set {
        // The flag is passed on to the icon so that resizing acts on the visible body.
        base.Resizable = value;
        if (this.Icon != null) {
          this.Icon.Resizable = value;
        }
      }
      get { return base.Resizable; }
    }

    /// <summary>編集可能否。</summary>
    public override bool Editable {
      set {
        // The label receives the flag only if it already exists. Initialize sets Editable before
        // creating the label, so at that point only the base flag changes.
        base.Editable = value;
        if (this.TopLabel != null) {
          this.TopLabel.Editable = value;
        }
      }
      get { return base.Editable; }
    }

    /// <summary>背景色を取得設定する。</summary>
    public Color BackgroundColor {
      set {
        // The colour lives on the icon and works only when the icon is a DesignerRectangle.
        // Otherwise, the setter does nothing and the getter returns Color.Empty.
        // ChangedValueForBackgroundColor restores values through this property.
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        if (null != icon) {
          icon.BrushColor = value;
        }
      }
      get {
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        return (null != icon) ? icon.BrushColor : Color.Empty;
      }
    }

    /// <summary>アイコンの前景色を取得設定する。</summary>
    public Color ForegroundColor {
      set {
        // This works like BackgroundColor but targets the icon's BrushForeColor, and
        // ChangedValueForForegroundColor restores values through it.
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        if (null != icon) {
          icon.BrushForeColor = value;
        }
      }
      get {
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        return (null != icon) ? icon.BrushForeColor : Color.Empty;
      }
    }

    /// <summary>線の色を取得設定する。</summary>
    public Color BorderColor {
      set {
        // This works like BackgroundColor but targets the icon's PenColor, and
        // ChangedValueForBorderColor restores values through it.
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        if (null != icon) {
          icon.PenColor = value;
        }
      }
      get {
        DesignerRectangle icon = this.Icon as DesignerRectangle;
        return (null != icon) ? icon.PenColor : Color.Empty;
      }
    }

    /// <summary>左ポートの数を取得する。</summary>
    public int LeftPortsCount {
      // Each side's list is created lazily on the first insert, so a side that has never had a
      // port reports 0.
      get { return (m_leftPorts != null) ? m_leftPorts.Count : 0; }
    }

    /// <summary>上ポートの数を取得する。</summary>
    public int TopPortsCount {
      get { return (m_topPorts != null) ? m_topPorts.Count : 0; }
    }

    /// <summary>右ポートの数を取得する。</summary>
    public int RightPortsCount {
      get { return (m_rightPorts != null) ? m_rightPorts.Count : 0; }
    }

    /// <summary>下ポートの数を取得する。</summary>
    public int BottomPortsCount {
      get { return (m_bottomPorts != null) ? m_bottomPorts.Count : 0; }
    }

    /// <summary>配線の出側折れ位置調整値を取得設定する。</summary>
    public virtual float FromEndSegmentLengthStep {
      get { return m_fromEndSegmentLengthStep; }
      // SetFromEndSegmentLengthStep caps the value at 999 and re-routes links, but writing through
      // this setter does neither.
      set { m_fromEndSegmentLengthStep = value; }
    }

    /// <summary>配線の入側折れ位置調整値を取得設定する。</summary>
    public virtual float ToEndSegmentLengthStep {
      get { return m_toEndSegmentLengthStep; }
      set { m_toEndSegmentLengthStep = value; }
    }

    /// <summary>オブジェクトのパスを取得する。</summary>
    public virtual string DirectoryPath {
      // The path is computed on every read by ObjectDirectoryPathCreater from this object.
      get { return Designer.Common.ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); }
    }

    /// <summary>ローディング中か否かを返します。</summary>
    public virtual bool Loading {
      // When this is true during Initialize, the default ports are not created, so the caller is
      // expected to restore ports itself.
      get { return m_loading; }
      set { m_loading = value; }
    }

    /// <summary>編集中か否かを返します。</summary>
    public virtual bool Editing {
      // While this is true, LayoutChildren returns without doing anything.
      get { return m_isEditing; }
      set { m_isEditing = value; }
    }

    /// <summary>表示/非表示状態</summary>
    public override bool Visible {
      get { return base.Visible; }
      set {
        // The value is pushed to every direct child, not just the base flag. This is why the
        // Layout*Ports methods test Visible before placing ports.
        base.Visible = value;
        foreach (GoObject obj in this) {
          obj.Visible = value;
        }
      }
    }

    #endregion //// プロパティ ////

    #region //// メソッド ////

    /// <summary>コンストラクタ</summary>
    public DesignerGroup() {
    }

    /// <summary>初期化を行う。</summary>
    /// <param name="uid">オブジェクトの一意に対応するID</param>
    public virtual void Initialize(string uid) {
      // The order of steps matters. The icon comes first because the label, button and ports are
      // later positioned relative to it. UniqueID is stored early so that factory overrides can
      // read it.
      this.Editable = true;
      m_uniqueID = uid;

      // アイコン
      m_icon = this.CreateIcon();
      if (m_icon != null) {
        // The icon is placed with InsertBefore(null, …), while the label and button that follow
        // are appended with Add.
        this.InsertBefore(null, m_icon);
      }

      // トップラベル
      m_topLabel = this.CreateTopLabel();
      if (m_topLabel != null) {
        this.Add(m_topLabel);
      }

      // コラプシブル
      m_collapsibleButton = this.CreateCollapsibleButton();
      if (m_collapsibleButton != null) {
        this.Add(m_collapsibleButton);
      }

      // Each created port is inserted at the index given by its own No, so the lists end up
      // ordered by No. A No larger than the current count is clamped to the end, and a negative No
      // causes the port to be skipped.
      if (!this.Loading) {
        List<DesignerPort> lp = this.CreateLeftPorts();
        if (lp != null) {
          foreach (DesignerPort p in lp) {
            this.InsertLeftPort(p.No, p);
          }
        }

        List<DesignerPort> rp = this.CreateRightPorts();
        if (rp != null) {
          foreach (DesignerPort p in rp) {
            this.InsertRightPort(p.No, p);
          }
        }

        List<DesignerPort> tp = this.CreateTopPorts();
        if (tp != null) {
          foreach (DesignerPort p in tp) {
            this.InsertTopPort(p.No, p);
          }
        }

        List<DesignerPort> bp = this.CreateBottomPorts();
        if (bp != null) {
          foreach (DesignerPort p in bp) {
            this.InsertBottomPort(p.No, p);
          }
        }
      }
    }

    /// <summary>レイアウトの初期化を行います。</summary>
    /// <returns>
    /// レイアウトの初期化を正常に実行した場合は真を返す。そうでなければ偽を返す。
    /// </returns>
    public virtual bool InitializeLayout() {
      // This default does no extra layout and reports success.
      return true;
    }

    /// <summary>詳細情報を行います。</summary>
    public virtual bool SetStyleForDatabase() {
      // This default reports that no database-driven style was applied.
      return false;
    }


    /// <summary>
    /// グループオブジェクトに子オブジェクトの追加が可能かを返します。
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanInsertChildObject() {
      // Like every Can* hook shown here except CanPasteParameters, this returns true by default,
      // and derived types narrow it.
      return true;
    }

    /// <summary>
    /// グループに対する複製が可能かを返します。
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanDuplicate() {
      return true;
    }

    /// <summary>
    /// グループに対する貼付けが可能かを返します。
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanPasteToGroup() {
      return true;
    }

    /// <summary>
    /// グループに対する可変属性の貼付けが可能かを返します。
    /// </summary>
    /// <returns>可変属性の貼付けが可能なら真、そうでないなら偽</returns>
    public virtual bool CanPasteParameters() {
      // Unlike the other Can* hooks, this one returns false in the base class.
      return false;
    }

    /// <summary>
    /// グループに対する右側のポートラベルの複製が可能かを返します。
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanDuplicatePortLabelToRight(GoView view) {
      return true;
    }

    /// <summary>
    /// グループに対する左側のポートラベルの複製が可能かを返します。
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanDuplicatePortLabelToLeft(GoView view) {
      return true;
    }

    /// <summary>
    /// グループに対しての配線棚プロック化が可能かを返します。
    /// </summary>
    /// <returns>配線棚プロック化が可能なら真、そうでないなら偽</returns>
    public virtual bool CanBundleWires() {
      return true;
    }

    /// <summary>
    /// グループに対しての配線棚プロック化解除が可能かを返します。
    /// </summary>
    /// <returns>配線棚プロック化が可能なら真、そうでないなら偽</returns>
    public virtual bool CanUnbundleWires() {
      return true;
    }

    /// <summary>
    /// グループを生成するか否か
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanCreateGroup() {
      return true;
    }

    /// <summary>
    /// グループ解体するか否か
    /// </summary>
    /// <returns>追加が可能なら真、そうでないなら偽</returns>
    public virtual bool CanUnpackGroup() {
      return true;
    }

    /// <summary>オブジェクト名を取得する。</summary>
    /// <returns>当オブジェクト名を返す。</returns>
    public virtual string GetObjectName() {
      // GetNotifyKey sends this value as object_type and rejects the key only when this method
      // returns null.
      return string.Empty;
    }

    #region //// 派生オーバーライド ////

    /// <summary>折りたたみ可能／不可を取得設定する。</summary>
    /// <returns>折りたたみ可能であれば真、そうでなければ偽を返す。</returns>
    public virtual bool Collapsible {
      // This value gates the collapse features: the expand flag, ExpandSize and CollapseSize, the
      // button created in Initialize, SetExpand and the collapse-aware cursor. The setter ignores
      // its value.
      get { return false; }
      set { }
    }

    /// <summary>派生派生先でトップラベルを生成するメソッド。</summary>
    protected virtual DesignerText CreateTopLabel() {
      // With a null label, Text is an empty string, SetLabel dereferences it, and GetFontValue and
      // GetProperties report false.
      return null;
    }

    /// <summary>派生先でアイコンを生成するメソッド。</summary>
    protected virtual GoObject CreateIcon() {
      // With a null icon, the layout methods return early. However, Location, Bounds and the
      // resize methods dereference Icon.
      return null;
    }

    /// <summary>派生先で折りたたみボタンを生成するメソッド。</summary>
    protected virtual CollapsibleHandle CreateCollapsibleButton() {
      // Initialize calls this method, so the button exists only if Collapsible is already true
      // when Initialize runs.
      return this.Collapsible ? new CollapsibleHandle() : null;
    }

    #endregion //// 派生オーバーライド ////

    #region //// ポート関連 ////

    /// <summary>派生先で左ポートを生成するメソッド。</summary>
    /// <returns>生成する左ポートのリストを返す。</returns>
    protected virtual List<DesignerPort> CreateLeftPorts() {
      // The base provides an empty list. Initialize also accepts null from overrides and then
      // inserts nothing.
      return new List<DesignerPort>();
    }

    /// <summary>派生先で右ポートを生成するメソッド。</summary>
    /// <returns>生成する右ポートのリストを返す。</returns>
    protected virtual List<DesignerPort> CreateRightPorts() {
      return new List<DesignerPort>();
    }

    /// <summary>派生先で上ポートを生成するメソッド。</summary>
    /// <returns>生成する上ポートのリストを返す。</returns>
    protected virtual List<DesignerPort> CreateTopPorts() {
      return new List<DesignerPort>();
    }

    /// <summary>派生先で下ポートを生成するメソッド。</summary>
    /// <returns>生成する下ポートのリストを返す。</returns>
    protected virtual List<DesignerPort> CreateBottomPorts() {
      return new List<DesignerPort>();
    }

    /// <summary>左ポートを最後に追加する。</summary>
    /// <param name="port">追加する左ポート</param>
    public virtual void AddLeftPort(DesignerPort port) {
      // The call delegates to InsertLeftPort with the current count as the index, so the port goes
      // at the end.
      this.InsertLeftPort((m_leftPorts != null) ? m_leftPorts.Count : 0, port);
    }

    /// <summary>左ポートを指定位置に挿入する。</summary>
    /// <param name="index">挿入するindex番目</param>
    /// <param name="port">追加する左ポート</param>
    public virtual void InsertLeftPort(int index, DesignerPort port) {
      // A null port or a negative index returns before anything is recorded, so no undo entry is
      // created.
      if (port == null) {
        return;
      }
      if (index < 0) {
        return;
      }

      // The change is recorded as an insertion (old null, new port) before the list changes.
      // Undoing it makes ChangedValueForLeftPort call RemoveLeftPort.
      this.Changed((int)SubHint.LEFT_PORT, 0, null, RectangleF.Empty, 0, port, RectangleF.Empty);

      if (null == m_leftPorts) {
        m_leftPorts = new List<DesignerPort>();
      }

      // An index past the end is clamped. For example, with 2 ports, index 5 inserts at position
      // 2.
      if (index > m_leftPorts.Count) {
        index = m_leftPorts.Count;
      }

      port.Direction = DesignerPortDirection.Left;
      m_leftPorts.Insert(index, port);
      // The port and its label and over-image are attached as children only when the port has no
      // parent yet. This prevents a port that is already placed from being added a second time.
      if (null == port.Parent) {
        this.Add(port);
        if (null != port.Label) {
          this.Add(port.Label);
        }

        if (null != port.OverImage) {
          this.Add(port.OverImage);
        }
      }
    }

    /// <summary>指定した左ポートを削除する。</summary>
    /// <param name="port">削除する左ポート</param>
    public virtual void RemoveLeftPort(DesignerPort port) {
      // A null port returns before anything is recorded. The list must already exist, meaning some
      // left port has been inserted before.
      if (port == null) {
        return;
      }

      // The removal is recorded as old port and new null. Undoing it calls AddLeftPort, which puts
      // the port back at the end of the list rather than at its former index.
      this.Changed((int)SubHint.LEFT_PORT, 0, port, RectangleF.Empty, 0, null, RectangleF.Empty);

      m_leftPorts.Remove(port);
      this.Remove(port);
      if (null != port.Label) {
        this.Remove(port.Label);
      }
    }

    /// <summary>上ポートを最後に追加する。</summary>
    /// <param name="port">追加する上ポート</param>
    public virtual void AddTopPort(DesignerPort port) {
      // This follows the same end-of-list rule as AddLeftPort, applied to the top side.
      this.InsertTopPort((m_topPorts != null) ? m_topPorts.Count : 0, port);
    }

    /// <summary>上ポートを指定位置に挿入する。</summary>
    /// <param name="index">挿入するindex番目</param>
    /// <param name="port">追加する上ポート</param>
    public virtual void InsertTopPort(int index, DesignerPort port) {
      // This follows the same rules as InsertLeftPort: null or negative input is ignored, the
      // change is recorded before the insert, the index is clamped, and the port is set to face
      // Top.
      if (port == null) {
        return;
      }
      if (index < 0) {
        return;
      }

      this.Changed((int)SubHint.TOP_PORT, 0, null, RectangleF.Empty, 0, port, RectangleF.Empty);

      if (null == m_topPorts) {
        m_topPorts = new List<DesignerPort>();
      }

      if (index > m_topPorts.Count) {
        index = m_topPorts.Count;
      }

      port.Direction = DesignerPortDirection.Top;
      m_topPorts.Insert(index, port);
      if (null == port.Parent) {
        this.Add(port);
        if (null != port.Label) {
          this.Add(port.Label);
        }

        if (null != port.OverImage) {
          this.Add(port.OverImage);
        }
      }
    }

    /// <summary>指定した上ポートを削除する。</summary>
    /// <param name="port">削除する上ポート</param>
    public virtual void RemoveTopPort(DesignerPort port) {
      // This mirrors RemoveLeftPort for the top side. Its undo path re-adds the port at the end of
      // the list.
      if (port == null) {
        return;
      }

      this.Changed((int)SubHint.TOP_PORT, 0, port, RectangleF.Empty, 0, null, RectangleF.Empty);

      m_topPorts.Remove(port);
      this.Remove(port);
      if (null != port.Label) {
        this.Remove(port.Label);
      }
    }

    /// <summary>右ポートを最後に追加する。</summary>
    /// <param name="port">追加する右ポート</param>
    public virtual void AddRightPort(DesignerPort port) {
      // This follows the same end-of-list rule as AddLeftPort, applied to the right side.
      this.InsertRightPort((m_rightPorts != null) ? m_rightPorts.Count : 0, port);
    }

    /// <summary>右ポートを指定位置に挿入する。</summary>
    /// <param name="index">挿入するindex番目</param>
    /// <param name="port">追加する右ポート</param>
    public virtual void InsertRightPort(int index, DesignerPort port) {
      // This follows the same rules as InsertLeftPort, with the port set to face Right.
      if (port == null) {
        return;
      }
      if (index < 0) {
        return;
      }

      this.Changed((int)SubHint.RIGHT_PORT, 0, null, RectangleF.Empty, 0, port, RectangleF.Empty);

      if (null == m_rightPorts) {
        m_rightPorts = new List<DesignerPort>();
      }

      if (index > m_rightPorts.Count) {
        index = m_rightPorts.Count;
      }

      port.Direction = DesignerPortDirection.Right;
      m_rightPorts.Insert(index, port);
      if (null == port.Parent) {
        this.Add(port);
        if (null != port.Label) {
          this.Add(port.Label);
        }

        if (null != port.OverImage) {
          this.Add(port.OverImage);
        }
      }
    }

    /// <summary>指定した右ポートを削除する。</summary>
    /// <param name="port">削除する右ポート</param>
    public virtual void RemoveRightPort(DesignerPort port) {
      // This mirrors RemoveLeftPort for the right side, and the right-side list must already
      // exist.
      if (port == null) {
        return;
      }

      this.Changed((int)SubHint.RIGHT_PORT, 0, port, RectangleF.Empty, 0, null, RectangleF.Empty);

      m_rightPorts.Remove(port);
      this.Remove(port);
      if (null != port.Label) {
        this.Remove(port.Label);
      }
    }

    /// <summary>下ポートを最後に追加する。</summary>
    /// <param name="port">追加する下ポート</param>
    public virtual void AddBottomPort(DesignerPort port) {
      // This follows the same end-of-list rule as AddLeftPort, applied to the bottom side.
      this.InsertBottomPort((m_bottomPorts != null) ? m_bottomPorts.Count : 0, port);
    }

    /// <summary>下ポートを指定位置に挿入する。</summary>
    /// <param name="index">挿入するindex番目</param>
    /// <param name="port">追加する下ポート</param>
    public virtual void InsertBottomPort(int index, DesignerPort port) {
      // This follows the same rules as InsertLeftPort, with the port set to face Bottom.
      if (port == null) {
        return;
      }
      if (index < 0) {
        return;
      }

      this.Changed((int)SubHint.BOTTOM_PORT, 0, null, RectangleF.Empty, 0, port, RectangleF.Empty);

      if (null == m_bottomPorts) {
        m_bottomPorts = new List<DesignerPort>();
      }

      if (index > m_bottomPorts.Count) {
        index = m_bottomPorts.Count;
      }

      port.Direction = DesignerPortDirection.Bottom;
      m_bottomPorts.Insert(index, port);
      if (null == port.Parent) {
        this.Add(port);
        if (null != port.Label) {
          this.Add(port.Label);
        }

        if (null != port.OverImage) {
          this.Add(port.OverImage);
        }
      }
    }

    /// <summary>指定した下ポートを削除する。</summary>
    /// <param name="port">削除する下ポート</param>
    public virtual void RemoveBottomPort(DesignerPort port) {
      // This mirrors RemoveLeftPort for the bottom side, and the bottom-side list must already
      // exist.
      if (port == null) {
        return;
      }

      this.Changed((int)SubHint.BOTTOM_PORT, 0, port, RectangleF.Empty, 0, null, RectangleF.Empty);

      m_bottomPorts.Remove(port);
      this.Remove(port);
      if (null != port.Label) {
        this.Remove(port.Label);
      }
    }

    /// <summary>指定したインデックス番目の左ポートを取得する。</summary>
    /// <param name="index">取得する左ポートのインデックス</param>
    /// <returns>指定したインデックス番目の左ポートが取得出来た場合はそれを返す。取得出来ない場合はnullを返す。</returns>
    public virtual DesignerPort GetLeftPort(int index) {
      // The index is first bounds-checked against the list count, and then matched against each
      // port's No rather than its position. For example, with ports numbered 0, 1 and 5,
      // GetLeftPort(5) returns null because 5 is not less than the count of 3. Such a port is also
      // skipped by LayoutLeftPorts.
      if (null == m_leftPorts || index < 0 || index >= m_leftPorts.Count) {
        return null;
      }
      foreach (DesignerPort port in m_leftPorts) {
        if (port.No == index) {
          return port;
        }
      }
      return null;
    }

    /// <summary>指定したインデックス番目の上ポートを取得する。</summary>
    /// <param name="index">取得する上ポートのインデックス</param>
    /// <returns>指定したインデックス番目の上ポートが取得出来た場合はそれを返す。取得出来ない場合はnullを返す。</returns>
    public virtual DesignerPort GetTopPort(int index) {
      // This uses the same lookup as GetLeftPort: a range check on the count followed by a search
      // by No.
      if (null == m_topPorts || index < 0 || index >= m_topPorts.Count) {
        return null;
      }
      foreach (DesignerPort port in m_topPorts) {
        if (port.No == index) {
          return port;
        }
      }
      return null;
    }

    /// <summary>指定したインデックス番目の右ポートを取得する。</summary>
    /// <param name="index">取得する右ポートのインデックス</param>
    /// <returns>指定したインデックス番目の右ポートが取得出来た場合はそれを返す。取得出来ない場合はnullを返す。</returns>
    public virtual DesignerPort GetRightPort(int index) {
      // This uses the same lookup as GetLeftPort, applied to the right side.
      if (null == m_rightPorts || index < 0 || index >= m_rightPorts.Count) {
        return null;
      }
      foreach (DesignerPort port in m_rightPorts) {
        if (port.No == index) {
          return port;
        }
      }
      return null;
    }

    /// <summary>指定したインデックス番目の下ポートを取得する。</summary>
    /// <param name="index">取得する下ポートのインデックス</param>
    /// <returns>指定したインデックス番目の下ポートが取得出来た場合はそれを返す。取得出来ない場合はnullを返す。</returns>
    public virtual DesignerPort GetBottomPort(int index) {
      // This uses the same lookup as GetLeftPort, applied to the bottom side.
      if (null == m_bottomPorts || index < 0 || index >= m_bottomPorts.Count) {
        return null;
      }
      foreach (DesignerPort port in m_bottomPorts) {
        if (port.No == index) {
          return port;
        }
      }
      return null;
    }

    /// <summary>InObjectを削除する</summary>
    public void RemoveInObjects() {
      // The collection holds every DesignerNode found by a recursive search, including those
      // inside nested groups, and each one is passed to this group's Remove.
      GoCollection types = this.GetTypeMatchObjects(this, typeof(DesignerNode));
      foreach (GoObject type in types) {
        this.Remove(type);
      }
    }

    /// <summary>全ポートを削除する。</summary>
    public virtual void RemovePort() {
      // The method detaches labels and ports directly and records no Changed entries, so an undo
      // does not bring them back. The lists are cleared but kept, so GetMinimumIconSize still adds
      // the start margin for each side that once had ports.
      if (null != m_leftPorts) {
        foreach (DesignerPort port in m_leftPorts) {
          if (null != port) {
            if (null != port.Label) {
              this.Remove(port.Label);
            }
            this.Remove(port);
          }
        }
        m_leftPorts.Clear();
      }

      if (null != m_topPorts) {
        foreach (DesignerPort port in m_topPorts) {
          if (null != port) {
            if (null != port.Label) {
              this.Remove(port.Label);
            }
            this.Remove(port);
          }
        }
        m_topPorts.Clear();
      }

      if (null != m_rightPorts) {
        foreach (DesignerPort port in m_rightPorts) {
          if (null != port) {
            if (null != port.Label) {
              this.Remove(port.Label);
            }
            this.Remove(port);
          }
        }
        m_rightPorts.Clear();
      }

      if (null != m_bottomPorts) {
        foreach (DesignerPort port in m_bottomPorts) {
          if (null != port) {
            if (null != port.Label) {
              this.Remove(port.Label);
            }
            this.Remove(port);
          }
        }
        m_bottomPorts.Clear();
      }
    }

    #endregion //// ポート関連 ////

    /// <summary>折りたたみ処理。</summary>
    public virtual void Collapse() {
      // Collapse and Expand do nothing for groups that are not collapsible, because SetExpand
      // returns early.
      this.SetExpand(false);
    }

    /// <summary>展開処理。</summary>
    public virtual void Expand() {
      this.SetExpand(true);
    }

    /// <summary>子オブジェクトの配置処理。</summary>
    /// <param name="childchanged">変更する子オブジェクト</param>
    public override void LayoutChildren(GoObject childchanged) {
      // AddInObjects sets m_isEditing while it adds children, so the repeated layouts that would
      // otherwise run during the add are skipped.
      if (m_isEditing) {
        return;
      }

      base.LayoutChildren(childchanged);

      // The order is significant. Inner objects are moved first, then the icon is sized to fit its
      // ports, and then the button, ports and label are placed against the icon's final edges.
      this.LayoutInObjects();
      this.LayoutIcon();
      this.LayoutCollapsibleButton();
      this.LayoutLeftPorts();
      this.LayoutTopPorts();
      this.LayoutRightPorts();
      this.LayoutBottomPorts();
      this.LayoutTopLabel();
      this.LayoutInObjectsPorts();
    }

    /// <summary>
    /// グループ移動処理。
    /// 移動しようとしているので座標空間を超える場合は移動しない様にする
    /// </summary>
    /// <param name="view">移動時のビュー</param>
    /// <param name="origLoc">オリジナルの座標</param>
    /// <param name="newLoc">新しい座標</param>
    public override void DoMove(GoView view, PointF origLoc, PointF newLoc) {
      // シートの左上座標を超えない様にする
      if (newLoc.X < view.DocumentTopLeft.X) {
        // The new location is clamped to the document area, first at the top-left and then at the
        // bottom-right. For example, with a document at (0,0) sized 1000x800 and an object sized
        // 200x100, a request of (950,-30) becomes (800,0). If the object is wider than the
        // document, the bottom-right rule runs last and wins.
        newLoc.X = view.DocumentTopLeft.X;
      }
      if (newLoc.Y < view.DocumentTopLeft.Y) {
        newLoc.Y = view.DocumentTopLeft.Y;
      }

      // シートの右下座標を超えない様にする
      if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + this.Size.Width) {
        newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
      }
      if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + this.Size.Height) {
        newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;
      }

      // m_offset holds the drag delta only for the duration of base.DoMove. LayoutInObjects adds
      // it to the self-contained children, so any layout during this call shifts them by the same
      // amount, and later layouts add nothing.
      m_offset = new PointF(newLoc.X - origLoc.X, newLoc.Y - origLoc.Y);
      base.DoMove(view, origLoc, newLoc);
      m_offset = PointF.Empty;
    }

    #region //// 派生レイアウト ////

    /// <summary>アイコンの配置処理。</summary>
    protected virtual void LayoutIcon() {
      GoObject icon = this.Icon;
      if (null == icon) {
        return;
      }

      // The icon grows to the minimum size needed by the ports and label row, but it never shrinks
      // below its current size.
      SizeF size = GetMinimumIconSize();
      float width = Math.Max(icon.Width, size.Width);
      float height = Math.Max(icon.Height, size.Height);

      icon.Size = new SizeF(width, height);

      // The resulting size is stored for the current state, so that SetExpand can restore it when
      // the group switches back.
      if (Collapsible) {
        if (this.IsExpanded) {
          ExpandSize = new SizeF(width, height);
        }
        else {
          CollapseSize = new SizeF(width, height);
        }
      }
    }

    /// <summary>インオブジェクトを側面に整列して配置処理。</summary>
    protected virtual void LayoutInObjects() {
      // The search is recursive, so objects inside nested groups are also shifted by the offset,
      // and each nested group then lays out its own children.
      var objs = GetTypeMatchObjects(this, typeof(IDesignerObject));

      foreach (IDesignerObject obj in objs) {
        if (obj.IsSelfContained) {
          GoObject go = obj as GoObject;
          if (null != go) {
            PointF newLoc = new PointF(go.Location.X + m_offset.X, go.Location.Y + m_offset.Y);
            // Location is assigned only when the position actually changes, which happens during a
            // DoMove. Outside a move, the offset is zero and the object is left alone.
            if (!newLoc.Equals(go.Location)) {
              go.Location = newLoc;
            }

            GoGroup goGroup = go as GoGroup;
            if (null != goGroup) {
              goGroup.LayoutChildren(null);
            }
          }
        }
      }
    }

    /// <summary>インオブジェクトのポートの配置処理。</summary>
    protected virtual void LayoutInObjectsPorts() {
    }

    /// <summary>トップラベルの配置処理。</summary>
    protected virtual void LayoutTopLabel() {
      if (null == Icon) {
        return;
      }

      if (null == this.TopLabel) {
        return;
      }
      // The label's bottom-left corner is aligned to the icon's top-left corner with an offset of
      // -1 on the vertical axis, so the label sits one unit above the icon.
      this.TopLabel.SetSpotLocation(GoObject.BottomLeft, this.Icon, GoObject.TopLeft, new SizeF(0, -1));
    }

    /// <summary>折りたたみボタンの配置処理。</summary>
    protected virtual void LayoutCollapsibleButton() {
      if (null == Icon) {
        return;
      }

      if (null == this.CollapsibleButton) {
        return;
      }

      // The button is placed half a grid cell in from the icon's top-left corner, which keeps it
      // inside InObjectControlRectangle's margin.
      this.CollapsibleButton.Location = new PointF(Icon.Location.X + DNVAL.SHEET_GRID_SIZE.Width / 2,
                                                   Icon.Location.Y + DNVAL.SHEET_GRID_SIZE.Height / 2);
    }

    /// <summary>左ポートの配置処理。</summary>
    protected virtual void LayoutLeftPorts() {
      if (null == Icon) {
        return;
      }

      if (null == m_leftPorts) {
        return;
      }

      // While hidden, the ports keep their previous positions.
      if (!Visible) {
        return;
      }

      // Each port takes 1 unit of spacing above, its own height, and 1 unit below, starting at
      // PORT_START_POSITION. For example, with a start value S and heights of 10 and 12, the ports
      // land at Top+S+1 and Top+S+13. Each port's right edge touches the icon's left edge.
      float height = DNVAL.PORT_START_POSITION;
      for (int i = 0; i < m_leftPorts.Count; i++) {
        DesignerPort port = this.GetLeftPort(i);
        if (null != port) {
          height += 1;
          port.Position = new PointF(this.Icon.Left - port.Width, this.Icon.Top + height);
          port.LayoutChildren();
          height += port.Height;
          height += 1;
        }
      }
    }

    /// <summary>上ポートの配置処理。</summary>
    protected virtual void LayoutTopPorts() {
      if (null == Icon) {
        return;
      }

      if (null == m_topPorts) {
        return;
      }

      if (!Visible) {
        return;
      }

      // This uses the same spacing as the left ports, but along the X axis. Each port is placed at
      // Top minus its height, so it sits on top of the icon.
      float width = DNVAL.PORT_START_POSITION;
      for (int i = 0; i < m_topPorts.Count; i++) {
        DesignerPort port = this.GetTopPort(i);
        if (null != port) {
          width += 1;
          port.Position = new PointF(this.Icon.Left + width, this.Icon.Top - port.Height);
          port.LayoutChildren();
          width += port.Width;
          width += 1;
        }
      }
    }

    /// <summary>右ポートの配置処理。</summary>
    protected virtual void LayoutRightPorts() {
      if (null == Icon) {
        return;
      }

      if (null == m_rightPorts) {
        return;
      }

      if (!Visible) {
        return;
      }

      // Right ports start at the icon's right edge and are stacked downward with the same 1-unit
      // spacing as the left ports.
      PointF pos = this.Icon.Position;
      float height = DNVAL.PORT_START_POSITION;
      for (int i = 0; i < m_rightPorts.Count; i++) {
        DesignerPort port = this.GetRightPort(i);
        if (null != port) {
          height += 1;
          port.Position = new PointF(this.Icon.Right, this.Icon.Top + height);
          port.LayoutChildren();
          height += port.Height;
          height += 1;
        }
      }
    }

    /// <summary>下ポートの配置処理。</summary>
    protected virtual void LayoutBottomPorts() {
      if (null == Icon) {
        return;
      }

      if (null == m_bottomPorts) {
        return;
      }

      if (!Visible) {
        return;
      }

      PointF pos = this.Icon.Position;
      // Bottom ports are placed with their top at the icon's bottom edge and run left to right
      // with the same spacing as the top ports.
      float width = DNVAL.PORT_START_POSITION;
      for (int i = 0; i < m_bottomPorts.Count; i++) {
        DesignerPort port = this.GetBottomPort(i);
        if (null != port) {
          width += 1;
          port.Position = new PointF(this.Icon.Left + width, this.Icon.Bottom);
          port.LayoutChildren();
          width += port.Width;
          width += 1;
        }
      }
    }

    #endregion //// 派生レイアウト ////

    #endregion //// メソッド ////

    #region IsGoObject オーバーライド

    /// <summary>操作対象のオブジェクトを返します</summary>
    public override GoObject SelectionObject {
      get {
        // Selection handles attach to the icon when there is one, so the group is selected and
        // resized through its visible body.
        return null == this.Icon ? this : this.Icon;
      }
    }

    #endregion

    #region SequenceNotify method

    /// <summary>
    /// シーケンスからの通知を受けます。<br/>
    /// このメソッドはシーケンスのノンブロッキング評価後に行われる、<br/>
    /// 派生先で通知内容に応じた処理の実装を行う
    /// </summary>
    /// <param name="cmd">コネクタから送信したコマンド</param>
    /// <param name="resultCode">コネクタから送信した返答結果コード</param>
    /// <param name="key">キー</param>
    /// <param name="vals">返却名／返却値</param>
    /// <param name="progress">進捗率</param>
    /// <param name="msg">メッセージテキスト</param>
    /// <returns>正常に処理されたか否か</returns>
    public virtual bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "") {
      // The base ignores every sequence notification and reports success.
      return true;
    }

    #endregion

    #region Notify Command : def

    /// <summary>
    /// オブジェクトのサイズを設定する
    /// </summary>
    public bool _SetSize(SizeF size) {
      // An unchanged size returns at once. Otherwise, each dimension becomes the larger of the
      // request and the extent of the minimum bounds measured from the icon's top-left. For
      // example, with the icon at (100,100), minimum bounds reaching (260,190) and a request of
      // 120x150, the result is 160x150. No Changed entry is recorded and no notification is sent.
      if (this.Icon.Size.Equals(size)) {
        return true;
      }

      RectangleF r = GetMinimumBounds();
      SizeF bnc = new SizeF();
      bnc.Width = r.Right - this.Icon.Left;
      bnc.Height = r.Bottom - this.Icon.Top;

      SizeF revise = new SizeF();
      if (bnc.Width < size.Width) {
        revise.Width = size.Width;
      }
      else {
        revise.Width = bnc.Width;
      }

      if (bnc.Height < size.Height) {
        revise.Height = size.Height;
      }
      else {
        revise.Height = bnc.Height;
      }
      this.Icon.Size = revise;

      return true;
    }

    /// <summary>
    /// オブジェクトのサイズを設定する
    /// </summary>
    public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      // Only the first dictionary is read. Missing keys keep the current size, values are parsed
      // from their ToString text with the current culture, and an unparsable value returns false.
      Dictionary<string, object> val = vals[0];

      // オブジェクトサイズを取得する
      SizeF crSize = this.Size;
      SizeF ntSize = this.Size;
      if (val.ContainsKey("height")) {
        float height = 0.0f;
        if (!float.TryParse(val["height"].ToString(), out height)) {
          return false;
        }
        ntSize.Height = height;
      }
      if (val.ContainsKey("width")) {
        float width = 0.0f;
        if (!float.TryParse(val["width"].ToString(), out width)) {
          return false;
        }
        ntSize.Width = width;
      }

      // オブジェクトサイズが変化する場合
      if (!ntSize.Equals(crSize)) {
        RectangleF r = GetMinimumBounds();
        SizeF bnc = new SizeF();
        bnc.Width = r.Right - this.Icon.Left;
        bnc.Height = r.Bottom - this.Icon.Top;

        // The new size is applied only if both dimensions can hold the minimum bounds. A smaller
        // request is silently dropped, but true is still returned.
        if (bnc.Width <= ntSize.Width && bnc.Height <= ntSize.Height) {
          this.Icon.Size = ntSize;
        }
      }
      else {
        // A request that matches the current size returns false, in the same way as the other
        // setters.
        return false;
      }

      return true;
    }

    /// <summary>
    /// オブジェクトの位置を設定する
    /// </summary>
    public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];

      // オブジェクト位置を取得する
      PointF crPos = this.Location;
      // The coordinates follow the same parsing rules as SetSize. The view is dereferenced below,
      // so it must not be null.
      PointF ntPos = this.Location;
      if (val.ContainsKey("x")) {
        float x = 0.0f;
        if (!float.TryParse(val["x"].ToString(), out x)) {
          return false;
        }
        ntPos.X = x;
      }
      if (val.ContainsKey("y")) {
        float y = 0.0f;
        if (!float.TryParse(val["y"].ToString(), out y)) {
          return false;
        }
        ntPos.Y = y;
      }

      // シートの左上座標を超えない様にする
      if (ntPos.X < view.DocumentTopLeft.X) {
        ntPos.X = view.DocumentTopLeft.X;
      }
      if (ntPos.Y < view.DocumentTopLeft.Y) {
        ntPos.Y = view.DocumentTopLeft.Y;
      }

      // シートの右下座標を超えない様にする
      if (view.DocumentSize.Width + view.DocumentTopLeft.X < ntPos.X + this.Size.Width) {
        ntPos.X = view.DocumentSize.Width + view.DocumentTopLeft.X - this.Size.Width;
      }
      if (view.DocumentSize.Height + view.DocumentTopLeft.Y < ntPos.Y + this.Size.Height) {
        ntPos.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - this.Size.Height;
      }

      // オブジェクト位置が変化する場合
      if (!ntPos.Equals(crPos)) {
        // The move goes through DoMove, so the children follow via m_offset and the clamping is
        // applied a second time.
        this.DoMove(view, this.Location, ntPos);
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// ラベルを設定する
    /// </summary>
    public virtual bool SetLabel(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      // Only the first entry is used, and it must contain object_label. The top label must exist,
      // because its text is read directly.
      Dictionary<string, object> val = vals[0];
      if (null == val) {
        return false;
      }

      if (!val.ContainsKey("object_label")) {
        return false;
      }

      string oldLabel = this.TopLabel.Text;
      string newLabel = val["object_label"].ToString();
      // Unlike the other setters, an unchanged label returns true.
      if (oldLabel == newLabel) {
        return true;
      }
      this.TopLabel.Text = newLabel;
      // The change is recorded after the text has been set, with the old and new strings, so
      // ChangedValueForLabel can put either one back.
      this.Changed((int)SubHint.LABEL, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);

      // The notification is sent only when notify is set and a complete key can be built. A failed
      // key silently skips it.
      if (notify) {
        Dictionary<string, object> ntfykey = new Dictionary<string, object>();
        if (this.GetNotifyKey(ref ntfykey)) {
          Dictionary<string, object> ntfyvals = new Dictionary<string, object>();
          ntfyvals.Add("object_label", newLabel);
          List<Dictionary<string, object>> ntfyvalslist = new List<Dictionary<string, object>>();
          ntfyvalslist.Add(ntfyvals);

          ConnectorInterface.notify("designer_notify_set_object_label", ntfykey, ntfyvalslist);
        }
      }

      return true;
    }

    /// <summary>
    /// フォントを設定する
    /// </summary>
    public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];

      // オブジェクトフォントを取得する
      LabelText label = this.TopLabel as LabelText;
      if (null == label) {
        return false;
      }
      Font curFont = label.PointFont;

      Font newFont;
      // The converter builds the requested font from the command values, with the current font
      // passed in. Any failure returns false.
      if (!FontConvertion.ConvertFromCommandValue(val, out newFont, curFont)) {
        return false;
      }

      // オブジェクトのフォントが変化する場合
      if (!newFont.Equals(curFont)) {
        // The label keeps two fonts: the point-unit font that is compared and reported, and a
        // pixel-unit copy used for drawing. Both must be updated together.
        Font f = null;
        FontConvertion.ConvertUnitPt2Pix(newFont, out f);
        label.PointFont = newFont;
        label.Font = f;
        this.Changed((int)SubHint.FONT, 0, curFont, RectangleF.Empty, 0, newFont, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        // The payload is read back from the label after the update, so the host receives the font
        // as actually stored.
        bool actValid = GetFontValue(ref v);
        if (notify) {
          if (actValid) {
            ntfyvals.Add(v);
            Dictionary<string, object> ntfykey = new Dictionary<string, object>();
            if (this.GetNotifyKey(ref ntfykey)) {
              ConnectorInterface.notify("designer_notify_set_object_font", ntfykey, ntfyvals);
            }
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// フォントカラーを設定する
    /// </summary>
    public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_font_color")) {
        return false;
      }

      // 現在のフォントカラーを取得する
      LabelText label = this.TopLabel as LabelText;
      if (null == label) {
        return false;
      }
      Color curColor = label.TextColor;

      // フォントカラーを取得する
      Color newColor = Color.Empty;
      // The colour is parsed from the command string by DesignerColor.SimpleStringParse, with
      // Color.Empty passed as the first argument.
      newColor = DesignerColor.SimpleStringParse(newColor, val["object_font_color"].ToString());

      // フォントカラーが指示と異なる場合
      if (!newColor.Equals(curColor)) {
        label.TextColor = newColor;
        this.Changed((int)SubHint.FONT_COLOR, 0, curColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        // The notification carries the colour re-serialized with SimpleString, not the raw command
        // text.
        v.Add("object_font_color", DesignerColor.SimpleString(newColor));
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_font_color", ntfykey, ntfyvals);
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// バックグラウンドカラーを設定する
    /// </summary>
    public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("background_color")) {
        return false;
      }

      // 現在の背景色を取得する
      DesignerRectangle icon = this.Icon as DesignerRectangle;
      if (null == icon) {
        return false;
      }
      Color curColor = icon.BrushColor;

      // 背景色を取得する
      Color newColor = Color.Empty;
      // This uses the same parsing as SetFontColor. The value is compared, recorded and notified
      // under background_color.
      newColor = DesignerColor.SimpleStringParse(newColor, val["background_color"].ToString());

      // 背景色が指示と異なる場合
      if (!newColor.Equals(curColor)) {
        icon.BrushColor = newColor;
        this.Changed((int)SubHint.BACKGROUND_COLOR, 0, curColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("background_color", DesignerColor.SimpleString(newColor));
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_background_color", ntfykey, ntfyvals);
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// フォアグラウンドカラーを設定する
    /// </summary>
    public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_foreground_color")) {
        return false;
      }

      // 現在の前景色を取得する
      DesignerRectangle icon = this.Icon as DesignerRectangle;
      if (null == icon) {
        return false;
      }
      Color curColor = icon.BrushForeColor;

      // 前景色を取得する
      Color newColor = Color.Empty;
      // This is the foreground colour counterpart, read from and written to the icon's
      // BrushForeColor.
      newColor = DesignerColor.SimpleStringParse(newColor, val["object_foreground_color"].ToString());

      // 前景色が指示と異なる場合
      if (!newColor.Equals(curColor)) {
        icon.BrushForeColor = newColor;
        this.Changed((int)SubHint.FOREGROUND_COLOR, 0, curColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("object_foreground_color", DesignerColor.SimpleString(newColor));
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_foreground_color", ntfykey, ntfyvals);
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 線色を設定する
    /// </summary>
    public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_border_color")) {
        return false;
      }

      // 現在の線色を取得する
      DesignerRectangle icon = this.Icon as DesignerRectangle;
      if (null == icon) {
        return false;
      }
      Color curColor = icon.PenColor;

      // 線色を取得する
      Color newColor = Color.Empty;
      // This is the border colour counterpart, read from and written to the icon's PenColor.
      newColor = DesignerColor.SimpleStringParse(newColor, val["object_border_color"].ToString());

      // 線色が指示と異なる場合
      if (!newColor.Equals(curColor)) {
        icon.PenColor = newColor;
        this.Changed((int)SubHint.BORDER_COLOR, 0, curColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("object_border_color", DesignerColor.SimpleString(newColor));
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_border_color", ntfykey, ntfyvals);
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 塗りつぶし方法を設定する
    /// </summary>
    public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_brush_style")) {
        return false;
      }

      // 現在の塗りつぶし方法を取得する
      DesignerRectangle icon = this.Icon as DesignerRectangle;
      if (null == icon) {
        return false;
      }
      GoBrushStyle curStyle = icon.BrushStyle;

      // 塗りつぶし方法を取得する
      GoBrushStyle newStyle = new GoBrushStyle();
      // Enum.TryParse matches names case-sensitively and also accepts numeric text. A value it
      // rejects returns false.
      if (!Enum.TryParse(val["object_brush_style"].ToString(), out newStyle)) {
        return false;
      }

      // 塗りつぶし方法が指示と異なる場合
      if (!newStyle.Equals(curStyle)) {
        icon.BrushStyle = newStyle;
        this.Changed((int)SubHint.BRUSH_STYLE, 0, curStyle, RectangleF.Empty, 0, newStyle, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        // The notification sends the style's enum name, which is the same form GetProperties
        // reports.
        v.Add("object_brush_style", newStyle.ToString());
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_brush_style", ntfykey, ntfyvals);
          }
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 出側折れ位置調整値を設定する
    /// </summary>
    public virtual bool SetFromEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_output_wiring_step")) {
        return false;
      }

      float curStep = m_fromEndSegmentLengthStep;
      // Unlike the TryParse-based setters, float.Parse throws on text it cannot read instead of
      // returning false. Values above 999 are capped at 999, while values below are left as given.
      float newStep = float.Parse(val["object_output_wiring_step"].ToString());
      newStep = (999 < newStep) ? 999 : newStep;

      // 調整値が変更になる場合
      if (!newStep.Equals(curStep)) {
        m_fromEndSegmentLengthStep = newStep;
        this.Changed((int)SubHint.FROM_END_SEGMENT_LENGTH_STEP, 0, curStep, RectangleF.Empty, 0, newStep, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("object_output_wiring_step", newStep);
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_output_wiring_step", ntfykey, ntfyvals);
          }
        }

        // Changing the step changes where the wires bend, so every link attached to this node
        // recomputes its route.
        foreach (DesignerLink l in this.Links) {
          l.UpdateRoute();
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 入側折れ位置調整値を設定する
    /// </summary>
    public virtual bool SetToEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || vals.Count <= 0) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("object_input_wiring_step")) {
        return false;
      }

      float curStep = m_toEndSegmentLengthStep;
      // This uses the same parsing and the same 999 cap as the output-side step.
      float newStep = float.Parse(val["object_input_wiring_step"].ToString());
      newStep = (999 < newStep) ? 999 : newStep;

      // 調整値が変更になる場合
      if (!newStep.Equals(curStep)) {
        m_toEndSegmentLengthStep = newStep;
        this.Changed((int)SubHint.TO_END_SEGMENT_LENGTH_STEP, 0, curStep, RectangleF.Empty, 0, newStep, RectangleF.Empty);
        List<Dictionary<string, object>> ntfyvals = new List<Dictionary<string, object>>();
        Dictionary<string, object> v = new Dictionary<string, object>();
        v.Add("object_input_wiring_step", newStep);
        if (notify) {
          ntfyvals.Add(v);
          Dictionary<string, object> ntfykey = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref ntfykey)) {
            ConnectorInterface.notify("designer_notify_set_object_input_wiring_step", ntfykey, ntfyvals);
          }
        }

        // The links are re-routed for the same reason as in SetFromEndSegmentLengthStep.
        foreach (DesignerLink l in this.Links) {
          l.UpdateRoute();
        }
      }
      else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// ポートラベルを設定する
    /// </summary>
    /// <param name="notifyPortNo">コマンド返却対象のポートNo</param>
    public virtual bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo) {
      // Every entry is processed, not just the first. The first invalid entry returns false, and
      // any entries before it remain applied.
      for (int i = 0; i < vals.Count; i++) {
        Dictionary<string, object> val = vals[i];
        if (null == val) {
          return false;
        }

        if (!val.ContainsKey("port_direction")) {
          return false;
        }
        if (!val.ContainsKey("port_no")) {
          return false;
        }
        if (!val.ContainsKey("port_label")) {
          return false;
        }

        string dir = val["port_direction"].ToString();
        // port_no is parsed with int.Parse, which throws on bad text. Only the directions "Left"
        // and "Right" are looked up, and any other direction leaves port null, which returns
        // false.
        int no = int.Parse(val["port_no"].ToString());
        DesignerPort port = null;
        if (dir == "Left")
          port = this.GetLeftPort(no);
        else if (dir == "Right")
          port = this.GetRightPort(no);
        if (null == port) {
          return false;
        }

        List<Dictionary<string, object>> vals2 = new List<Dictionary<string, object>>();
        vals2.Add(val);

        // Each entry is passed to the port as a one-element list. The port is asked to notify only
        // when its No equals notifyPortNo.
        if (!port.SetPortLabel(vals2, port.No == notifyPortNo ? true : false)) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// グループオブジェクトの展開状態を設定する
    /// </summary>
    public bool SetExpand(bool expand) {
      // A non-collapsible group returns false. Otherwise, the change is recorded and true is
      // returned, even when the state does not actually change.
      if (!Collapsible) {
        return false;
      }

      bool isChanged = true;
      bool oldExpandValue = this.IsExpanded;
      this.IsExpanded = expand;

      this.Changed((int)SubHint.EXPAND, 0, oldExpandValue, RectangleF.Empty, 0, expand, RectangleF.Empty);

      // 表示/非表示設定
      foreach (GoObject obj in this) {
        IDesignerObject iDo = obj as IDesignerObject;
        if (null != iDo && iDo.IsSelfContained) {
          obj.Visible = this.IsExpanded;
          obj.Printable = this.IsExpanded;
        }
      }

      // サイズ設定
      if (IsExpanded) {
        // When expanding, if the stored ExpandSize placed at the icon's location contains the
        // minimum bounds, it is used as is. Otherwise, the icon grows to cover them. For example,
        // with the icon at (0,0), ExpandSize 200x100 and bounds (20,20) sized 250x60, the union is
        // 270x80, and the icon becomes 270x100.
        RectangleF r = this.GetMinimumBounds();
        if (!r.Equals(RectangleF.Empty)) {
          RectangleF iconRect = new RectangleF(this.Icon.Location, ExpandSize);
          if (iconRect.Contains(r)) {
            Icon.Size = ExpandSize;
          }
          else {
            r = RectangleF.Union(r, new RectangleF(this.Icon.Location, SizeF.Empty));
            Icon.Size = new SizeF(Math.Max(ExpandSize.Width, r.Width), Math.Max(ExpandSize.Height, r.Height));
          }
        }
        else {
          Icon.Size = ExpandSize;
        }
      }
      else {
        Icon.Size = CollapseSize;
      }


      // 移動True
      this.IsExpandMove = true;

      // 子オブジェクト配置処理
      this.LayoutChildren(null);

      // The enclosing group is refitted afterwards, because this group's icon may have grown or
      // shrunk.
      var p = this.Parent as DesignerGroup;
      if (null != p) {
        p.ResizeGroup();
      }
      return isChanged;
    }

    /// <summary>
    /// ポート種別設定。インターフェイスを共用する事が出来ない為、
    /// ポート種別を持つ機能部品にてオーバーライドして利用する
    /// </summary>
    /// <param name="portType">ポート種別</param>
    /// <returns>設定結果</returns>
    public virtual bool UpdatePortType(string portType) {
      // The base reports that it does not handle port types.
      return false;
    }

    #endregion //// Notify Command : def

    #region //// ローカル定義 ////

    /// <summary> 
    /// 対象の型に一致するオブジェクトを取得
    /// </summary>
    /// <param name="node">対象ノード</param>
    /// <param name="type">取得対象の型</param>
    /// <returns>取得結果</returns>
    public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type) {
      GoCollection collection = new GoCollection();

      Func<Type, Type, bool> matchType = null;
      // A type matches when it equals the wanted type, when it implements the wanted interface,
      // or, recursively, when one of its base classes matches. The recursion ends with false when
      // BaseType runs out at null.
      matchType = delegate(Type target, Type want) {
        if (target == null) return false;
        if (want == null) return false;

        if (target != want) {
          // Interface
          var iFs = target.GetInterfaces();
          if (iFs != null) {
            foreach (var l in iFs) {
              if (l == want) return true;
            }
          }

          // Class
          return matchType(target.BaseType, want);
        }
        return true;
      };

      foreach (GoObject obj in node) {
        if (matchType(obj.GetType(), type)) {
          collection.Add(obj);
        }

        // Nested groups are searched as well, so the result includes a matching group and also its
        // matching descendants.
        if (obj is DesignerGroup) {
          DesignerGroup group = obj as DesignerGroup;
          var col = this.GetTypeMatchObjects(group, type);
          collection.AddRange(col);
        }
      }
      return collection;
    }

    /// <summary>
    /// このグループオブジェクトを含めた全オブジェクトを包括する範囲を取得する。
    /// </summary>
    /// <returns>
    /// このグループオブジェクトを含めた全オブジェクトを包括する矩形を返す。
    /// </returns>
    public RectangleF GetAllBounds() {
      // The result is the union of the visible direct children, or RectangleF.Empty if none is
      // visible. A child with zero width or height counts as empty and is replaced by the next
      // child's bounds.
      RectangleF r = RectangleF.Empty;
      foreach (GoObject obj in this) {
        if (obj.Visible) {
          RectangleF br = obj.Bounds;
          if (r.IsEmpty) {
            r = br;
          }
          else {
            r = RectangleF.Union(r, br);
          }
        }
      }
      return r;
    }

    /// <summary>
    /// ProdOutを含む矩形を取得する
    /// </summary>
    /// <param name="isVisibleObject">表示オブジェクトのみか否か</param>
    /// <returns>取得結果</returns>
    public RectangleF GetBoundsForInObjects(bool isVisibleObject = true) {
      RectangleF r = RectangleF.Empty;
      foreach (GoObject obj in this) {
        var io = obj as IDesignerObject;
        if (null != io && io.IsSelfContained) {
          if (isVisibleObject && !obj.Visible) {
            continue;
          }
          RectangleF bounds = obj.Bounds;
          // Inflate pads each side, so every inner object gets two grid cells of margin all round.
          // For example, with a 10 by 10 grid, (50,50) sized 40x20 becomes (30,30) sized 80x60.
          bounds.Inflate(DNVAL.SHEET_GRID_SIZE.Width * 2, DNVAL.SHEET_GRID_SIZE.Height * 2);
          if (r.IsEmpty) {
            r = bounds;
          }
          else {
            r = RectangleF.Union(r, bounds);
          }
        }
      }
      return r;
    }

    /// <summary>
    /// オブジェクトの現在のオブジェクトのサイズ情報を最小値を取り直すか、
    /// オブジェクトの現在のオブジェクト情報にINオブジェクトの矩形を足したサイズを取り直す。<br/>
    /// (展開・縮小)の切り替わり時に使われる
    /// </summary>
    /// <returns>幅と高さ。</returns>
    public SizeF GetMinimumIconSizeWithChildren() {
      // The result is the larger, per dimension, of the port-driven minimum and the current union
      // of icon and inner-object bounds.
      var size = GetMinimumIconSize();

      var bounds = this.GetBounds();
      return new SizeF(Math.Max(size.Width, bounds.Width), Math.Max(size.Height, bounds.Height));
    }

    /// <summary>
    /// オブジェクトの現在のオブジェクトのサイズ情報を最小値を取り直す。
    /// </summary>
    /// <returns>幅と高さ。</returns>
    protected SizeF GetMinimumIconSize() {

      // Width is the largest of the top-port run, the bottom-port run and the label row. Height is
      // the larger of the left-port and right-port runs. Each side that has a list, even an empty
      // one, adds twice PORT_START_POSITION.
      float minTraverseLength = 0;
      float minVerticalLength = 0;
      float minTraverseLengthPortLength = 0;
      float minVerticalLengthPortLength = 0;
      if (null != m_topPorts) {
        minTraverseLength += DNVAL.PORT_START_POSITION * 2;
        for (int n = 0; n < m_topPorts.Count; ++n) {
          minTraverseLength += m_topPorts[n].Width + 2; // 余白の 1px + 間隔の 1px
        }
      }
      if (null != m_leftPorts) {
        minVerticalLength += DNVAL.PORT_START_POSITION * 2;
        for (int n = 0; n < m_leftPorts.Count; ++n) {
          minVerticalLength += m_leftPorts[n].Height + 2;// 余白の 1px + 間隔の 1px
        }
      }
      if (null != m_bottomPorts) {
        minTraverseLengthPortLength += DNVAL.PORT_START_POSITION * 2;
        for (int n = 0; n < m_bottomPorts.Count; ++n) {
          minTraverseLengthPortLength += m_bottomPorts[n].Width + 2;// 余白の 1px + 間隔の 1px
        }
      }
      if (null != m_rightPorts) {
        minVerticalLengthPortLength += DNVAL.PORT_START_POSITION * 2;
        for (int n = 0; n < m_rightPorts.Count; ++n) {
          minVerticalLengthPortLength += m_rightPorts[n].Height + 2;// 余白の 1px + 間隔の 1px
        }
      }

      float ret_width = Math.Max(minTraverseLength, minTraverseLengthPortLength);
      float ret_height = Math.Max(minVerticalLength, minVerticalLengthPortLength);

      var leftWidth = 0.0f;
      var rightWidth = 0.0f;
      if (null != m_leftPorts) {
        foreach (var targetPort in m_leftPorts) {
          var l = targetPort.Label;
          if (null != l) {
            leftWidth = Math.Max(l.Width, leftWidth);
          }
        }
      }

      if (null != m_rightPorts) {
        foreach (var targetPort in m_rightPorts) {
          var l = targetPort.Label;
          if (null != l) {
            rightWidth = Math.Max(l.Width, rightWidth);
          }
        }
      }

      // The label row is the widest left label plus one grid cell plus the widest right label,
      // plus the button width when collapsible.
      float topHorizontalLength = leftWidth + DNVAL.SHEET_GRID_SIZE.Width + rightWidth;
      if (this.Collapsible && null != m_collapsibleButton) {
        topHorizontalLength += m_collapsibleButton.Width;
      }

      // 表示が狂うのでグリッドの整数倍になり繰り上げる
      if (topHorizontalLength % DNVAL.SHEET_GRID_SIZE.Width != 0) {
        topHorizontalLength += DNVAL.SHEET_GRID_SIZE.Width - (topHorizontalLength % DNVAL.SHEET_GRID_SIZE.Width);
      }

      ret_width = Math.Max(topHorizontalLength, ret_width);

      return new SizeF(Math.Max(ret_width, DNVAL.SHEET_GRID_SIZE.Width), Math.Max(ret_height, DNVAL.SHEET_GRID_SIZE.Height));
    }

    /// <summary>
    /// オブジェクトのマージン込みの現在の矩形情報を取得する。
    /// </summary>
    /// <returns>幅と高さ。</returns>
    public RectangleF GetBounds() {
      // With no visible inner objects, only the icon bounds are returned. Otherwise, the result is
      // the union of the padded inner-object bounds and the icon.
      RectangleF iconBounds = GetBoundsForInObjects(true);
      if (iconBounds.IsEmpty) {
        iconBounds = this.Icon.Bounds;
      }
      else {
        iconBounds = RectangleF.Union(iconBounds, this.Icon.Bounds);
      }
      return iconBounds;
    }

    /// <summary>
    /// アイコンの最小値を取り直す。
    /// </summary>
    /// <returns>アイコンの最小値。</returns>
    public virtual RectangleF GetMinimumBounds() {
      // If there are no visible inner objects, a rectangle is returned at Location with the
      // constant minimum size for collapsible or fixed groups. Callers measure its right and
      // bottom edges from the icon's top-left.
      RectangleF iconBounds = GetBoundsForInObjects(true);
      if (iconBounds.IsEmpty) {
        iconBounds.Location = this.Location;
        if (this.Collapsible) {
          iconBounds.Size = DNVAL.COLLAPSIBLE_OBJECT_MIN_SIZE;
        }
        else {
          iconBounds.Size = DNVAL.OBJECT_MIN_SIZE;
        }
      }
      return iconBounds;
    }

    /// <summary>
    /// ファイルから読み込み時に配置位置の補正を行う。
    /// </summary>
    /// <param name="location">基点となる位置。(キャンバスの位置、キャンバスの上側)</param>
    /// <returns>補正の成否。</returns>
    public bool RelocationOffset(PointF location, GoView view) {
      bool registered = true;
      PointF relocationOffset = PointF.Empty;

      // ビューが存在したら、ビューの補正機能を利用する。
      // ビューが存在しなかったら、グリッドに尺度されている状態にする。
      if (view != null) {
        bool isAdjustment = true;
        if (view.Sheet != null) {
          // 現在押下している領域がキャンバスの範囲外なら、調整しない。
          if (!view.Sheet.Bounds.Contains(location)) {
            relocationOffset = location;
            isAdjustment = false;
          }
        }

        // 調整(スナップ)する場合は、スナップ対象のオブジェクトが無い時のみ、現在のグリッドに尺度
        if (isAdjustment) {
          relocationOffset = view.FindNearestGridPoint(location);
        }
      }

      // アイコンの基点を調整された座標に移動
      if (!this.Icon.Location.Equals(relocationOffset)) {
        this.Icon.Location = relocationOffset;
      }

      return registered;
    }

    /// <summary>
    /// オブジェクトのカーソルを取得する
    /// </summary>
    /// <param name="view">対象画面</param>
    /// <returns>カーソル名称</returns>
    public override string GetCursorName(Northwoods.Go.GoView view) {
      // The cursor is resolved only when the view allows moving. The cursor's screen position is
      // converted to document coordinates for hit testing.
      if (view.CanMoveObjects()) {
        Point p = view.PointToClient(Cursor.Position);

        PointF docp = view.ConvertViewToDoc(p);
        string Cursorf = string.Empty;

        // For collapsible groups, this query also sets IsExpandMove. Pointing at the button, or at
        // the inner area while expanded, gives "Default" and turns moving off, while anywhere else
        // gives "SizeAll" and turns it on. CollapsibleButton must exist here.
        if (Collapsible) {
          if (this.IsExpanded) {
            // 展開中 INオブジェクトコントロール領域に包含
            if (this.InObjectControlRectangle.Contains(docp) || CollapsibleButton.Bounds.Contains(docp)) {
              Cursorf = "Default";
              this.IsExpandMove = false;
            }
            else {
              Cursorf = "SizeAll";
              this.IsExpandMove = true;
            }
          }
          else {
            // 折りたたみ中 ボタン掴んだら
            if (CollapsibleButton.Bounds.Contains(docp)) {
              Cursorf = "Default";
              this.IsExpandMove = false;
            }
            else {
              Cursorf = "SizeAll";
              this.IsExpandMove = true;
            }
          }
        }
        else {
          Cursorf = base.GetCursorName(view);
        }
        return Cursorf;
      }

      return base.GetCursorName(view);
    }

    /// <summary>
    /// 通知のキー情報を取得する
    /// </summary>
    /// <param name="key">キー情報</param>
    /// <returns>取得結果</returns>
    public virtual bool GetNotifyKey(ref Dictionary<string, object> key) {
      // This fails, leaving key unchanged, unless the owning document is a DesignerDocument with a
      // sheet id and type, and this object has a UniqueID and a non-null name.
      var doc = Document as DesignerDocument;
      if (null == doc) {
        return false;
      }

      if (null == doc.SheetUniqueID) {
        return false;
      }

      if (null == doc.SheetType) {
        return false;
      }

      if (null == UniqueID) {
        return false;
      }

      if (null == GetObjectName()) {
        return false;
      }

      // A null key becomes a new dictionary, which the ref parameter hands back. An existing key
      // has its four entries overwritten or added, and any other entries are kept.
      if (null == key) {
        key = new Dictionary<string, object>(){
          {"sheet_uniq_id", doc.SheetUniqueID},
          {"sheet_type", doc.SheetType},
          {"object_uniq_id", UniqueID},
          {"object_type", GetObjectName()}
        };
      }
      else {
        if (key.ContainsKey("sheet_uniq_id")) {
          key["sheet_uniq_id"] = doc.SheetUniqueID;
        }
        else {
          key.Add("sheet_uniq_id", doc.SheetUniqueID);
        }

        if (key.ContainsKey("sheet_type")) {
          key["sheet_type"] = doc.SheetType;
        }
        else {
          key.Add("sheet_type", doc.SheetType);
        }

        if (key.ContainsKey("object_uniq_id")) {
          key["object_uniq_id"] = UniqueID;
        }
        else {
          key.Add("object_uniq_id", UniqueID);
        }

        if (key.ContainsKey("object_type")) {
          key["object_type"] = GetObjectName();
        }
        else {
          key.Add("object_type", GetObjectName());
        }
      }
      return true;
    }

    /// <summary>
    /// オブジェクトのパラメータ情報を取得する
    /// </summary>
    /// <param name="vals">パラメータ情報</param>
    /// <returns>取得結果</returns>
    /// <summary>
    /// The definition values the host keeps for this kind of object; none at this level.
    /// </summary>
    public virtual Dictionary<string, object> GetObjectInformation() {
      return null;
    }

    /// <summary>
    /// One dictionary is appended to vals, with the list created if it is null. Its keys match the
    /// ones read by SetFont, Set*Color, SetBrushStyle, SetLocation and SetSize. The method returns
    /// false only when there is no top label, and a missing rectangle icon simply omits the icon
    /// keys.
    /// </summary>
    public virtual bool GetProperties(ref List<Dictionary<string, object>> vals) {
      bool b = true;
      if (null == vals) {
        vals = new List<Dictionary<string, object>>();
      }

      Dictionary<string, object> val = new Dictionary<string, object>();

      b = GetFontValue(ref val);

      DesignerText topLabel = this.TopLabel;
      if (null != topLabel) {
        if (!val.ContainsKey("object_font_color")) {
          val.Add("object_font_color", DesignerColor.SimpleString(topLabel.TextColor));
        }
        else {
          val["object_font_color"] = DesignerColor.SimpleString(topLabel.TextColor);
        }
      }
      else {
        b = false;
      }

      var icon = this.Icon as DesignerRectangle;
      if (null != icon) {
        if (!val.ContainsKey("background_color")) {
          val.Add("background_color", DesignerColor.SimpleString(icon.BrushColor));
        }
        else {
          val["background_color"] = DesignerColor.SimpleString(icon.BrushColor);
        }

        if (!val.ContainsKey("object_foreground_color")) {
          val.Add("object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor));
        }
        else {
          val["object_foreground_color"] = DesignerColor.SimpleString(icon.BrushForeColor);
        }

        if (!val.ContainsKey("object_border_color")) {
          val.Add("object_border_color", DesignerColor.SimpleString(icon.PenColor));
        }
        else {
          val["object_border_color"] = DesignerColor.SimpleString(icon.PenColor);
        }

        if (!val.ContainsKey("object_brush_style")) {
          val.Add("object_brush_style", icon.BrushStyle.ToString());
        }
        else {
          val["object_brush_style"] = icon.BrushStyle.ToString();
        }

        if (!val.ContainsKey("x")) {
          val.Add("x", icon.Location.X);
        }
        else {
          val["x"] = icon.Location.X;
        }

        if (!val.ContainsKey("y")) {
          val.Add("y", icon.Location.Y);
        }
        else {
          val["y"] = icon.Location.Y;
        }

        if (!val.ContainsKey("width")) {
          val.Add("width", icon.Width);
        }
        else {
          val["width"] = icon.Width;
        }

        if (!val.ContainsKey("height")) {
          val.Add("height", icon.Height);
        }
        else {
          val["height"] = icon.Height;
        }
      }


      vals.Add(val);
      return b;
    }

    /// <summary>
    /// グループオブジェクト中の指定したポイントに一番近いオブジェクトを取得する。
    /// </summary>
    /// <param name="p">グループオブジェクト中の指定したポイント</param>
    /// <param name="selectableOnly">選択が可能なオブジェクトのみを対象とするかどうか</param>
    /// <returns>オブジェクト。指定したポイントにオブジェクトがない場合は、nullを返す。</returns>
    public override GoObject Pick(PointF p, bool selectableOnly) {
      // assume not visible, so no sub-parts are visible
      if (!CanView()) {
        return null;
      }

      // Pick top-most subobject
      foreach (GoObject obj in Backwards) {
        // Backwards visits the children from last to first, so the child drawn last is tested
        // first and wins overlaps.
        GoObject o = obj.Pick(p, selectableOnly);
        if (o != null) {
          return o;
        }
      }

      // but, do we contain the point?
      if (PickableBackground) {
        if (selectableOnly) {
          // if we reach here, nothing of ours is selectable
          if (CanSelect()) {
            return this;
          }
          // parents allowed to return themselves, even if not selectable,
          // in which case we pick our parent
          for (GoObject parent = Parent; parent != null; parent = parent.Parent) {
            if (parent.CanSelect()) {
              return parent;
            }
          }
        }
        else {
          return this;
        }
      }
      return null;
    }

    /// <summary>
    /// オブジェクトのフォントバリューを取得する
    /// </summary>
    /// <param name="val">取得値</param>
    /// <returns>取得結果</returns>
    protected bool GetFontValue(ref Dictionary<string, object> val) {
      // The label's point-unit font is reported under six keys, each overwritten if present. The
      // method returns false, leaving val unchanged, when there is no top label.
      bool b = true;

      DesignerText topLabel = this.TopLabel;
      if (null != topLabel) {
        if (!val.ContainsKey("object_font_name")) {
          val.Add("object_font_name", topLabel.PointFont.Name);
        }
        else {
          val["object_font_name"] = topLabel.PointFont.Name;
        }
        if (!val.ContainsKey("object_font_size")) {
          val.Add("object_font_size", topLabel.PointFont.Size);
        }
        else {
          val["object_font_size"] = topLabel.PointFont.Size;
        }

        if (!val.ContainsKey("object_font_bold")) {
          val.Add("object_font_bold", topLabel.PointFont.Bold);
        }
        else {
          val["object_font_bold"] = topLabel.PointFont.Bold;
        }

        if (!val.ContainsKey("object_font_italic")) {
          val.Add("object_font_italic", topLabel.PointFont.Italic);
        }
        else {
          val["object_font_italic"] = topLabel.PointFont.Italic;
        }

        if (!val.ContainsKey("object_font_strikeout")) {
          val.Add("object_font_strikeout", topLabel.PointFont.Strikeout);
        }
        else {
          val["object_font_strikeout"] = topLabel.PointFont.Strikeout;
        }

        if (!val.ContainsKey("object_font_underline")) {
          val.Add("object_font_underline", topLabel.PointFont.Underline);
        }
        else {
          val["object_font_underline"] = topLabel.PointFont.Underline;
        }
      }
      else {
        b = false;
      }
      return b;
    }

    /// <summary>
    /// 変更履歴より値を取得する
    /// </summary>
    /// <param name="e">変更履歴データ</param>
    /// <param name="undo">アンドゥか否か</param>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      // Each property handler applies the restored value, sets cmd, and fills val. The expand and
      // port handlers set neither, so they never trigger a notification.
      string cmd = string.Empty;
      List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
      Dictionary<string, object> val = new Dictionary<string, object>();
      if (e.SubHint == (int)SubHint.LABEL) {
        ChangedValueForLabel(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.FONT) {
        ChangedValueForFont(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.FONT_COLOR) {
        ChangedValueForFontColor(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.BACKGROUND_COLOR) {
        ChangedValueForBackgroundColor(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.FOREGROUND_COLOR) {
        ChangedValueForForegroundColor(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.BORDER_COLOR) {
        ChangedValueForBorderColor(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.BRUSH_STYLE) {
        ChangedValueForBrushStyle(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.FROM_END_SEGMENT_LENGTH_STEP) {
        ChangedValueForFromEndSegmentLengthStep(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.TO_END_SEGMENT_LENGTH_STEP) {
        ChangedValueForToEndSegmentLengthStep(ref cmd, ref val, e, undo);
      }
      else if (e.SubHint == (int)SubHint.EXPAND) {
        ChangedValueForExpand(e, undo);
      }
      else if (e.SubHint == (int)SubHint.LEFT_PORT) {
        ChangedValueForLeftPort(e, undo);
      }
      else if (e.SubHint == (int)SubHint.TOP_PORT) {
        ChangedValueForTopPort(e, undo);
      }
      else if (e.SubHint == (int)SubHint.BOTTOM_PORT) {
        ChangedValueForBottomPort(e, undo);
      }
      else if (e.SubHint == (int)SubHint.RIGHT_PORT) {
        ChangedValueForRightPort(e, undo);
      }
      else {
        base.ChangeValue(e, undo);
      }

      // 通知コマンドがセットされ、値が１以上の場合
      if (cmd != string.Empty && 0 < val.Count) {
        vals.Add(val);
        Dictionary<string, object> key = new Dictionary<string, object>();
        if (this.GetNotifyKey(ref key)) {
          ConnectorInterface.notify(cmd, key, vals);
        }
      }
    }
    private bool ChangedValueForLabel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      string oldvalue = null;
      string newvalue = null;
      // On undo, the recorded old text is applied, and on redo, the recorded new text. The
      // variable oldvalue holds whichever text is being applied.
      if (undo) {
        oldvalue = e.OldValue as string;
        newvalue = e.NewValue as string;
      }
      else {
        oldvalue = e.NewValue as string;
        newvalue = e.OldValue as string;
      }

      this.TopLabel.Text = oldvalue;
      // When the two texts differ, the applied text is added. When they are equal, newvalue is the
      // same string, so val always carries the text now shown.
      if (null != oldvalue && null != newvalue) {
        cmd = "designer_notify_set_object_label";
        if (oldvalue != newvalue) {
          val.Add("object_label", oldvalue);
        }
        else {
          val.Add("object_label", newvalue);
        }
      }
      return true;
    }

    private bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      Font oldvalue = null;
      Font newvalue = null;
      if (undo) {
        oldvalue = e.OldValue as Font;
        newvalue = e.NewValue as Font;
      }
      else {
        oldvalue = e.NewValue as Font;
        newvalue = e.OldValue as Font;
      }

      // フォント設定
      LabelText label = this.TopLabel as LabelText;
      Font otherValue = null;
      FontConvertion.ConvertUnitPt2Pix(oldvalue, out otherValue);
      label.PointFont = oldvalue;
      label.Font = otherValue;

      // For each of the six font keys, the value added is the applied font's own value, because
      // the else branches run only when both fonts agree.
      if (null != oldvalue && null != newvalue) {
        cmd = "designer_notify_set_object_font";
        if (oldvalue.Name != newvalue.Name) {
          val.Add("object_font_name", oldvalue.Name);
        }
        else {
          val.Add("object_font_name", newvalue.Name);
        }

        if (oldvalue.Size != newvalue.Size) {
          val.Add("object_font_size", oldvalue.Size);
        }
        else {
          val.Add("object_font_size", newvalue.Size);
        }

        if (oldvalue.Bold != newvalue.Bold) {
          val.Add("object_font_bold", oldvalue.Bold);
        }
        else {
          val.Add("object_font_bold", newvalue.Bold);
        }

        if (oldvalue.Italic != newvalue.Italic) {
          val.Add("object_font_italic", oldvalue.Italic);
        }
        else {
          val.Add("object_font_italic", newvalue.Italic);
        }

        if (oldvalue.Strikeout != newvalue.Strikeout) {
          val.Add("object_font_strikeout", oldvalue.Strikeout);
        }
        else {
          val.Add("object_font_strikeout", newvalue.Strikeout);
        }

        if (oldvalue.Underline != newvalue.Underline) {
          val.Add("object_font_underline", oldvalue.Underline);
        }
        else {
          val.Add("object_font_underline", newvalue.Underline);
        }
      }
      return true;
    }

    private bool ChangedValueForFontColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      Color oldvalue = Color.Empty;
      Color newvalue = Color.Empty;
      if (undo) {
        // The recorded values are unboxed as Color, matching what SetFontColor passed to Changed.
        oldvalue = (Color)e.OldValue;
        newvalue = (Color)e.NewValue;
      }
      else {
        oldvalue = (Color)e.NewValue;
        newvalue = (Color)e.OldValue;
      }

      LabelText label = this.TopLabel as LabelText;
      if (null != label) {
        label.TextColor = oldvalue;
      }

      cmd = "designer_notify_set_object_font_color";
      // The colours are compared by their SimpleString text, so colours that serialize alike add
      // nothing to val.
      if (DesignerColor.SimpleString(oldvalue) != DesignerColor.SimpleString(newvalue)) {
        val.Add("object_font_color", DesignerColor.SimpleString(oldvalue));
      }
      return true;
    }

    private bool ChangedValueForBackgroundColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      Color oldvalue = Color.Empty;
      Color newvalue = Color.Empty;
      if (undo) {
        oldvalue = (Color)e.OldValue;
        newvalue = (Color)e.NewValue;
      }
      else {
        oldvalue = (Color)e.NewValue;
        newvalue = (Color)e.OldValue;
      }

      // The restored colour is applied through BackgroundColor, which ignores it if the icon is
      // not a DesignerRectangle.
      this.BackgroundColor = oldvalue;

      cmd = "designer_notify_set_object_background_color";
      if (DesignerColor.SimpleString(oldvalue) != DesignerColor.SimpleString(newvalue)) {
        val.Add("background_color", DesignerColor.SimpleString(oldvalue));
      }
      return true;
    }

    private bool ChangedValueForForegroundColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      Color oldvalue = Color.Empty;
      Color newvalue = Color.Empty;
      if (undo) {
        oldvalue = (Color)e.OldValue;
        newvalue = (Color)e.NewValue;
      }
      else {
        oldvalue = (Color)e.NewValue;
        newvalue = (Color)e.OldValue;
      }

      // The restored colour is applied through ForegroundColor, which has the same rectangle-only
      // rule.
      this.ForegroundColor = oldvalue;

      cmd = "designer_notify_set_object_foreground_color";
      if (DesignerColor.SimpleString(oldvalue) != DesignerColor.SimpleString(newvalue)) {
        val.Add("object_foreground_color", DesignerColor.SimpleString(oldvalue));
      }
      return true;
    }

    private bool ChangedValueForBorderColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      Color oldvalue = Color.Empty;
      Color newvalue = Color.Empty;
      if (undo) {
        oldvalue = (Color)e.OldValue;
        newvalue = (Color)e.NewValue;
      }
      else {
        oldvalue = (Color)e.NewValue;
        newvalue = (Color)e.OldValue;
      }

      // The restored colour is applied through BorderColor, which has the same rectangle-only
      // rule.
      this.BorderColor = oldvalue;

      cmd = "designer_notify_set_object_border_color";
      if (DesignerColor.SimpleString(oldvalue) != DesignerColor.SimpleString(newvalue)) {
        val.Add("object_border_color", DesignerColor.SimpleString(oldvalue));
      }
      return true;
    }

    private bool ChangedValueForBrushStyle(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      GoBrushStyle oldvalue = new GoBrushStyle();
      GoBrushStyle newvalue = new GoBrushStyle();
      if (undo) {
        oldvalue = (GoBrushStyle)e.OldValue;
        newvalue = (GoBrushStyle)e.NewValue;
      }
      else {
        oldvalue = (GoBrushStyle)e.NewValue;
        newvalue = (GoBrushStyle)e.OldValue;
      }

      DesignerRectangle icon = this.Icon as DesignerRectangle;
      if (null != icon) {
        icon.BrushStyle = oldvalue;
      }

      cmd = "designer_notify_set_object_brush_style";
      // The styles are compared as enum values, and the reported value uses the enum name, as in
      // SetBrushStyle.
      if (oldvalue != newvalue) {
        val.Add("object_brush_style", oldvalue.ToString());
      }
      return true;
    }

    private bool ChangedValueForFromEndSegmentLengthStep(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      float oldvalue = 0;
      float newvalue = 0;
      if (undo) {
        oldvalue = (float)e.OldValue;
        newvalue = (float)e.NewValue;
      }
      else {
        oldvalue = (float)e.NewValue;
        newvalue = (float)e.OldValue;
      }

      // The field is written directly and the step is reported as text.
      m_fromEndSegmentLengthStep = oldvalue;

      cmd = "designer_notify_set_object_output_wiring_step";
      if (oldvalue != newvalue) {
        val.Add("object_output_wiring_step", oldvalue.ToString());
      }
      return true;
    }

    private bool ChangedValueForToEndSegmentLengthStep(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
      float oldvalue = 0;
      float newvalue = 0;
      if (undo) {
        oldvalue = (float)e.OldValue;
        newvalue = (float)e.NewValue;
      }
      else {
        oldvalue = (float)e.NewValue;
        newvalue = (float)e.OldValue;
      }

      // This mirrors the output-side handler for the input-side step.
      m_toEndSegmentLengthStep = oldvalue;

      cmd = "designer_notify_set_object_input_wiring_step";
      if (oldvalue != newvalue) {
        val.Add("object_input_wiring_step", oldvalue.ToString());
      }
      return true;
    }

    private bool ChangedValueForExpand(GoChangedEventArgs e, bool undo) {
      bool ntd = true;
      bool crd = true;
      if (undo) {
        ntd = (bool)e.OldValue;
        crd = (bool)e.NewValue;
      }
      else {
        ntd = (bool)e.NewValue;
        crd = (bool)e.OldValue;
      }

      // Only the stored flag is changed, through the IsExpanded setter, so nothing happens on a
      // non-collapsible group. Visibility, icon size and layout are not recomputed here.
      this.IsExpanded = ntd;

      return true;
    }

    private bool ChangedValueForLeftPort(GoChangedEventArgs e, bool undo) {
      DesignerPort ntd = null;
      DesignerPort crd = null;
      // Undoing an insertion yields crd null and ntd set to the port, which leads to a removal.
      // Redoing it yields the reverse, which appends the port again. Records of other shapes are
      // ignored.
      if (undo) {
        crd = (DesignerPort)e.OldValue;
        ntd = (DesignerPort)e.NewValue;
      }
      else {
        crd = (DesignerPort)e.NewValue;
        ntd = (DesignerPort)e.OldValue;
      }

      if (ntd == null && crd != null) {
        this.AddLeftPort(crd);
      }
      else if (ntd != null && crd == null) {
        this.RemoveLeftPort(ntd);
      }
      return true;
    }

    private bool ChangedValueForTopPort(GoChangedEventArgs e, bool undo) {
      DesignerPort ntd = null;
      DesignerPort crd = null;
      if (undo) {
        // This uses the same swap as the left-side handler, acting on the top ports.
        crd = (DesignerPort)e.OldValue;
        ntd = (DesignerPort)e.NewValue;
      }
      else {
        crd = (DesignerPort)e.NewValue;
        ntd = (DesignerPort)e.OldValue;
      }

      if (ntd == null && crd != null) {
        this.AddTopPort(crd);
      }
      else if (ntd != null && crd == null) {
        this.RemoveTopPort(ntd);
      }
      return true;
    }

    private bool ChangedValueForBottomPort(GoChangedEventArgs e, bool undo) {
      DesignerPort ntd = null;
      DesignerPort crd = null;
      if (undo) {
        // This uses the same swap as the left-side handler, acting on the bottom ports.
        crd = (DesignerPort)e.OldValue;
        ntd = (DesignerPort)e.NewValue;
      }
      else {
        crd = (DesignerPort)e.NewValue;
        ntd = (DesignerPort)e.OldValue;
      }

      if (ntd == null && crd != null) {
        this.AddBottomPort(crd);
      }
      else if (ntd != null && crd == null) {
        this.RemoveBottomPort(ntd);
      }
      return true;
    }

    private bool ChangedValueForRightPort(GoChangedEventArgs e, bool undo) {
      DesignerPort ntd = null;
      DesignerPort crd = null;
      if (undo) {
        // This uses the same swap as the left-side handler, acting on the right ports.
        crd = (DesignerPort)e.OldValue;
        ntd = (DesignerPort)e.NewValue;
      }
      else {
        crd = (DesignerPort)e.NewValue;
        ntd = (DesignerPort)e.OldValue;
      }

      if (ntd == null && crd != null) {
        this.AddRightPort(crd);
      }
      else if (ntd != null && crd == null) {
        this.RemoveRightPort(ntd);
      }
      return true;
    }

    /// <summary>
    /// グループオブジェクトにINオブジェクトを追加する。
    /// </summary>
    /// <param name="objs">
    /// 追加対象のグループ化適用が可能なオブジェクトのコレクション。
    /// </param>
    /// <param name="view">ビュー。</param>
    /// <returns>受け付けた場合は、真。そうでなければ偽。</returns>
    public virtual bool AddInObjects(GoCollection objs, GoView view) {
      // A null or empty collection returns false before anything changes.
      if (objs == null) {
        return false;
      }
      if (0 >= objs.Count) {
        return false;
      }

      // 変更前のグループのサイズを保持する。
      RectangleF documentBounds = new RectangleF(this.Bounds.Location, this.Bounds.Size);

      // グループの編集状態の検出
      m_isEditing = true;

      // 移動の入れ替え
      this.AddCollection(objs, true);

      // グループの編集状態の解除
      m_isEditing = false;

      // m_isEditing is cleared before this point, so the adjustment and the final layout below run
      // normally. The view is optional, and without one the objects are not pulled back and no
      // resize happens.
      if (view != null) {
        this.AdjustmentBounds(view);
      }

      // グループオブジェクトのレイアウトの再実行
      this.LayoutChildren(null);

      return true;
    }

    /// <summary>
    /// グループオブジェクトからINオブジェクトを削除する。
    /// </summary>
    /// <param name="objs">
    /// 除外対象のグループ化適用が可能なオブジェクトのコレクション。
    /// </param>
    /// <returns>受け付けた場合は、真。そうでなければ偽。</returns>
    public virtual bool RemoveInObjects(GoCollection objs) {
      // Only objects whose parent is this group are detached, and others are skipped. The method
      // still returns true when nothing was removed.
      if (objs == null) {
        return false;
      }
      if (0 >= objs.Count) {
        return false;
      }

      // 移動の入れ替え
      GoCollection collection = new GoCollection();
      // The method iterates a private copy of the collection instead of the caller's.
      collection.AddRange(objs);
      foreach (var removeObj in collection) {
        if (removeObj.Parent == this) {
          removeObj.Remove();
        }
      }

      return true;
    }

    public virtual bool AdjustmentBounds(GoView view) {
      // When a size limit is exceeded, the icon rectangle shrunk by two grid cells per side
      // becomes the allowed area. Any self-contained child outside it is moved back in on each
      // axis. For example, with an area top of 20 and a child top of 10, the child moves down by
      // 10.
      if (this.IsGroupMaxSizeOver()) {
        // ドキュメントの矩形の場所を保持
        RectangleF documentBounds = new RectangleF(this.Bounds.Location, this.Size);
        documentBounds.Inflate(new SizeF(-(DNVAL.SHEET_GRID_SIZE.Width * 2), -(DNVAL.SHEET_GRID_SIZE.Height * 2)));

        GoCollection collection = new GoCollection();
        foreach (GoObject go in this) {
          var io = go as IDesignerObject;
          if (null != io && io.IsSelfContained) {
            if (!documentBounds.Contains(go.Bounds)) {
              collection.Add(go);
            }
          }
        }

        foreach (var obj in collection) {
          float y = obj.Location.Y;
          float x = obj.Location.X;

          if (obj.Top < documentBounds.Top) {
            y += documentBounds.Top - obj.Top;
          }
          else if (obj.Bottom > documentBounds.Bottom) {
            y -= obj.Bottom - documentBounds.Bottom;
          }
          if (obj.Left < documentBounds.Left) {
            x += documentBounds.Left - obj.Left;
          }
          else if (obj.Right > documentBounds.Right) {
            x -= obj.Right - documentBounds.Right;
          }
          obj.DoMove(view, obj.Location, new PointF(x, y));
        }
      }

      // The group, and every enclosing group, is refitted whether or not anything was moved.
      this.ResizeGroup();

      return true;
    }

    public bool IsGroupMaxSizeOver() {
      bool isWidth = true;
      // ドキュメントの矩形の場所を保持
      RectangleF documentBounds = new RectangleF(this.Bounds.Location, this.Size);
      documentBounds.Inflate(new SizeF(-(DNVAL.SHEET_GRID_SIZE.Width * 2), -(DNVAL.SHEET_GRID_SIZE.Height * 2)));

      GoCollection collection = new GoCollection();
      foreach (GoObject go in this) {
        var io = go as IDesignerObject;
        if (null != io && io.IsSelfContained) {
          if (!documentBounds.Contains(go.Bounds)) {
            collection.Add(go);
          }
        }
      }

      // The axis is chosen from the children that lie outside the inner area. Vertical overflow
      // sets the height axis, and horizontal overflow, checked afterwards, overrides it to width.
      // The last such child decides, and the width axis is the default when there is none.
      foreach (var obj in collection) {

        if (obj.Top < documentBounds.Top) {
          isWidth = false;
        }
        else if (obj.Bottom > documentBounds.Bottom) {
          isWidth = false;
        }
        if (obj.Left < documentBounds.Left) {
          isWidth = true;
        }
        else if (obj.Right > documentBounds.Right) {
          isWidth = true;
        }
      }

      // This walks from this group up through its DesignerGroup parents and returns true at the
      // first one whose adjusted size reaches this object's limit on the chosen axis.
      for (DesignerGroup grp = this; null != grp; grp = grp.Parent as DesignerGroup) {
        RectangleF bounds = grp.GetAdjustRect();
        if (isWidth) {
          // 横方向が基準の場合
          if (this.MaxWidth <= bounds.Size.Width) {
            return true;
          }
        }
        else {
          // 縦方向が基準の場合
          if (this.MaxHeight <= bounds.Size.Height) {
            return true;
          }
        }
      }

      return false;
    }

    public virtual bool ResizeGroup() {
      // Groups are refitted from the inside out, so each parent measures its children after they
      // have been resized. The icon location and size are assigned only when they change.
      for (DesignerGroup grp = this; null != grp; grp = grp.Parent as DesignerGroup) {
        RectangleF rect = grp.GetAdjustRect();
        if (!grp.Icon.Location.Equals(rect.Location)) {
          grp.Icon.Location = rect.Location;
        }
        if (!grp.Icon.Size.Equals(rect.Size)) {
          grp.Icon.Size = rect.Size;
        }
      }

      return true;
    }

    protected virtual RectangleF GetAdjustRect() {
      // 右下位置の座標の計算
      RectangleF irect = this.GetBounds();
      float heightAdjust = irect.Height % DNVAL.SHEET_GRID_SIZE.Height;
      float widthAdjust = irect.Width % DNVAL.SHEET_GRID_SIZE.Width;
      if (heightAdjust != 0) {
        heightAdjust = DNVAL.SHEET_GRID_SIZE.Height - heightAdjust;
      }
      if (widthAdjust != 0) {
        widthAdjust = DNVAL.SHEET_GRID_SIZE.Width - widthAdjust;
      }

      float height = irect.Height + heightAdjust;
      float width = irect.Width + widthAdjust;
      SizeF isize = new SizeF((float)Math.Ceiling(width), (float)Math.Ceiling(height));
      return irect;
    }

    /// <summary>
    /// パラメータが被っている場合、丸印とグリフが外側から押されているのかを判断する
    /// 内部をクリックすると、Iconが返却されるくらいであったら問題ないが、
    /// IconでないGoObject以外を対象に掴んで選択する場合に備えて作った処理。
    /// </summary>
    /// <param name="p">選択位置。</param>
    /// <param name="selectableOnly">選択対象のみの対象かどうか。</param>
    /// <returns>選択対象。</returns>
    public virtual GoObject PickDesignerGroup(PointF p, bool selectableOnly) {
      GoObject pickObj = Pick(p, selectableOnly);

      // パラメータがかぶっている場合、丸印とグリフが外側から押されているのかを判断する
      while (pickObj != null) {
        if (pickObj is DesignerGroup) {
          break;
        }
        else {
          pickObj = pickObj.Parent;
        }
      }

      return pickObj;
    }
    #endregion //// ローカル定義 ////
  }
}
