/*
 * Drives several link-drawing child tools from one drag, so that one link is drawn from each
 * selected port that faces the same way as the pressed port. CanStart builds one child tool per
 * such port and picks the topmost of them as the primary port. Start opens a view transaction and
 * starts every child. During the drag, DoLinking gives each child the mouse point shifted by its
 * start port's offset from the primary, so the loose ends move in parallel. On release, NewLink
 * applies the same offset, and each child then makes its link to the nearest port or drops it.
 * Stop ends the children, clears the shared lists and the primary, and closes the transaction.
 */
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    class DesignerNewLinkingMultiTool : DesignerNewLinkingTool
    {
        /// <summary>
        /// Set from the pressed port's direction when CanStart makes the first child tool; Stop
        /// does not reset it.
        /// </summary>
        private DesignerPortDirection? m_portDirection = null;
        /// <summary>
        /// One child tool per selected port of the pressed port's direction; CanStart fills it,
        /// sorts it by position, and only Stop empties it.
        /// </summary>
        protected List<DesignerNewLinkingChildTool> m_linkToolList;
        /// <summary>
        /// Start port of the topmost child; DoLinking and NewLink measure every child's offset from
        /// it, so it must be set whenever the list has children.
        /// </summary>
        private DesignerPort m_primaryPort = null;
        /// <summary>
        /// Emptied at the start of each DoLinking and NewLink and in Stop; nothing in this class
        /// adds to it.
        /// </summary>
        private List<DesignerPort> m_tmpEndPort;

        private PointF? m_PrimaryDc = null;

        /// <summary>
        /// While true, DoMouseUp returns before the base handling runs, so releasing the mouse
        /// makes no link.
        /// </summary>
        private bool m_isNotCancel = false;

        /// <summary>
        /// マルチリンクするポートの向き
        /// </summary>
        public DesignerPortDirection? PortDirection
        {
            get { return m_portDirection; }
        }

        public PointF? PrimaryDC
        {
            get { return m_PrimaryDc; }
            set { m_PrimaryDc = value; }
        }

        /// <summary>
        /// リンクリスト中のプライマリポート
        /// </summary>
        public DesignerPort Primary
        {
            get { return m_primaryPort; }
        }

        public List<DesignerPort> TmpEndPort
        {
            get { return m_tmpEndPort; }
        }

        /// <summary>
        /// リンクリスト中のリンク要素数
        /// </summary>
        public int LinkingCount
        {
            get { return m_linkToolList.Count; }
        }

        /// <summary>
        /// リンクリスト中の子リンクツール
        /// </summary>
        public List<DesignerNewLinkingChildTool> LinkingTools
        {
            get { return m_linkToolList; }
        }

        /// <summary>
        /// AutoFix無効フラグのゲッター・セッター
        /// </summary>
        public bool IsNotCancel
        {
            get { return m_isNotCancel; }
            set { m_isNotCancel = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="v"></param>
        public DesignerNewLinkingMultiTool(GoView v)
            : base(v)
        {
            m_linkToolList = new List<DesignerNewLinkingChildTool>();
            m_tmpEndPort = new List<DesignerPort>();
        }

        /// <summary>
        /// 指定された ports が有効な（正しく定義された）リンクであるかどうかをチェックします。
        /// リンクリストが空でない場合はなんでもOKにする。
        /// </summary>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        /// <returns></returns>
        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            // Once CanStart has made children, any port pair passes here; in NewLink the decision
            // is left to each child's own IsValidLink.
            if (m_linkToolList.Count > 0)
            {
                return true;
            }

            return base.IsValidLink(fromPort, toPort);
        }

        /// <summary>
        /// リンクを開始できるかどうかを調べます
        /// </summary>
        /// <returns></returns>
        public override bool CanStart()
        {
            // Any view other than a DesignerDrawView refuses to start, because its selection is
            // edited below.
            DesignerDrawView designerView = View as DesignerDrawView;
            if (designerView == null)
            {
                return false;
            }

            // The port under the first mouse-down sets the direction; with no DesignerPort there,
            // linking does not start.
            DesignerPort linktool1StartPort = PickPort(FirstInput.DocPoint) as DesignerPort;
            if (linktool1StartPort == null)
            {
                return false;
            }
            // If the pressed port is already selected, the whole current selection takes part;
            // otherwise the selection is reduced to that port alone, so only one child is made.
            bool bPrimarySelect = false;
            foreach (GoObject selObj in designerView.Selection)
            {
                if (selObj == linktool1StartPort)
                {
                    bPrimarySelect = true;
                    break;
                }
            }

            if (bPrimarySelect == false)
            {
                //PORTに今まで選択されていたPorT以外は歓心解除そして、選択されたPortが選択状態へ。
                designerView.Selection.Clear();
                designerView.Selection.Add(linktool1StartPort);
            }

            // Example: selected ports A (Y=10), B (Y=30) and C (Y=20) all share the pressed port's
            // direction, so each gets a child; the primary starts as whichever comes first in the
            // selection and moves to any port with a smaller Y, ending at A. Non-port objects and
            // ports of another direction are skipped.
            foreach (GoObject obj in View.Selection)
            {
                if (obj is DesignerPort)
                {
                    DesignerPort selectPort = obj as DesignerPort;
                    if (selectPort.Direction == linktool1StartPort.Direction)
                    {
                        //ツールを用意
                        DesignerNewLinkingChildTool linkingTool = CreateChildLinkTool(designerView, selectPort);
                        // A null from CreateChildLinkTool leaves that port out, and it can never
                        // become the primary.
                        if (linkingTool != null)
                        {
                            m_linkToolList.Add(linkingTool);
                            //最初の場合つながる先のプライマリポートを記憶する
                            if (m_primaryPort == null)
                            {
                                m_primaryPort = selectPort;
                                m_portDirection = linktool1StartPort.Direction;
                            }
                            //位置で比較し一番上の場合はプライマリポートにする。
                            else
                            {
                                // A smaller Y lies higher in document coordinates; on equal Y the
                                // port found earlier stays the primary.
                                if (m_primaryPort.Location.Y > obj.Location.Y)
                                {
                                    m_primaryPort = selectPort;
                                }
                            }
                        }

                    }
                }
            }

            //リンク順をポートの位置が下の場合にリンクの順序を遅くするように修正(2014/11/30追加)。
            m_linkToolList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            // After sorting, the first child whose original start port is the primary gets the
            // tooltip; none of the others do.
            foreach (DesignerNewLinkingChildTool tool in m_linkToolList)
            {
                //プライマリポートのツールだけツールチップを表示する。
                if (m_primaryPort == tool.OriginalStartPort)
                {
                    tool.IsShowTooltip = true;
                    break;
                }
            }

            // True only if at least one child was made; that is what Start and the drag methods
            // then work on.
            return (m_linkToolList.Count > 0);
        }

        /// <summary>
        /// リンクのプロトタイプを作成して返す
        /// </summary>
        /// <returns></returns>
        protected virtual DesignerLink CreateLinkPrototype()
        {
            // Each call returns a new Link initialized with a fresh GUID; Start sets it as the
            // view's link prototype.
            Link link = new Link();
            link.Initialize(GuidCreator.NewGuid());
            return link;
        }

        /// <summary>
        /// リンクを作成する。（子工具専用。独自に継承前提）
        /// </summary>
        /// <param name="view"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        protected virtual DesignerNewLinkingChildTool CreateChildLinkTool(GoView view, DesignerPort port)
        {
            return new DesignerNewLinkingChildTool(view, port, this);
        }

        /// <summary>
        /// ドラッグを開始する。
        /// </summary>
        public override void Start()
        {
            // The prototype must be in place before the children start. The transaction opened
            // next is closed in Stop, so link changes from all children go into one transaction.
            View.NewLinkPrototype = CreateLinkPrototype();

            //効率を良くするためにトランザクションを開始してコントロール
            View.StartTransaction();

            foreach (DesignerNewLinkingChildTool tool in m_linkToolList)
            {
                tool.Start();
            }
        }

        public override void DoCancelMouse()
        {
            foreach (DesignerNewLinkingChildTool tool in m_linkToolList)
            {
                tool.DoCancelMouse();
            }
            // Cancelling stops the tool, which runs Stop once, so the children are stopped, the
            // lists and the primary are reset, and the transaction opened in Start is finished.
            StopTool();
        }

        /// <summary>
        /// ドラッグ終了時に呼び出されるメソッド
        /// </summary>
        public override void Stop()
        {
            // Children are stopped before the list is cleared. Clearing the primary lets the next
            // CanStart choose a new one.
            foreach (DesignerNewLinkingChildTool tool in m_linkToolList)
            {
                tool.Stop();
            }
            m_linkToolList.Clear();
            m_primaryPort = null;
            m_tmpEndPort.Clear();
            // Closes the transaction opened in Start, so each Start must be followed by exactly
            // one Stop.
            View.FinishTransaction("MultiLink Finish");
        }

        public override void DoMouseUp()
        {
            //マウスダウン時のオートフィックス失敗の場合はDoMouseUpの処理を行わない。
            if (m_isNotCancel)
            {
                return;
            } 

            base.DoMouseUp();
        }

        /// <summary>
        /// ドラッグ中に落ちるメソッド
        /// </summary>
        /// <param name="dc"></param>
        public override void DoLinking(PointF dc)
        {
            TmpEndPort.Clear();

            // Each child is fed a point shifted by its own offset, not the raw mouse point.
            foreach (DesignerNewLinkingTool tool in m_linkToolList)
            {
                //繋ぐ前のポートを取得する
                DesignerPort baseStartPort = tool.OriginalStartPort as DesignerPort;

                if (baseStartPort != null)
                {
                    //始点起点で計算する
                    PointF baseStartPortPoint = baseStartPort.Location;
                    // m_primaryPort is non-null here because CanStart sets it together with the
                    // first child.
                    PointF baseStartPrimaryPortPoint = m_primaryPort.Location;
                    // Example: primary at (100,50) and child start at (100,80) give an offset of
                    // (0,-30); a mouse point of (300,60) becomes (300,90), so this child's end
                    // stays 30 below the primary's.
                    PointF baseDistance = new PointF(baseStartPrimaryPortPoint.X - baseStartPortPoint.X, baseStartPrimaryPortPoint.Y - baseStartPortPoint.Y);

                    //子ツールの挙動
                    PointF linkToolDc = new PointF(dc.X - baseDistance.X, dc.Y - baseDistance.Y);     

                    tool.DoLinking(linkToolDc);
                }
            }
        }

        /// <summary>
        /// リンクを作成する
        /// </summary>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            // The ports passed in by the base tool are ignored; links are made from the last mouse
            // position instead, and nothing is made without mouse event data.
            if (LastInput == null)
            {
                return;
            }
            if (LastInput.MouseEventArgs == null)
            {
                return;
            }
            NewLink(LastInput.MouseEventArgs.Location);
        }

        /// <summary>
        /// リンクを作成する
        /// </summary>
        /// <param name="pos"></param>
        protected virtual void NewLink(Point pos)
        {
            //一時的な座標に変更
            PointF toClickPoint = View.ConvertViewToDoc(pos);
            TmpEndPort.Clear();
            // The selection is cleared only before the first successful link, so a release where
            // every child fails keeps the old selection.
            bool bReselect = true;
            foreach (DesignerNewLinkingChildTool tool in m_linkToolList)
            {
                //繋ぐ前のポートを取得する
                DesignerPort baseStartPort = tool.OriginalStartPort as DesignerPort;

                if (baseStartPort != null)
                {
                    //始点起点で計算する
                    PointF baseStartPortPoint = baseStartPort.Location;
                    PointF baseStartPrimaryPortPoint = m_primaryPort.Location;
                    // This is the same offset as in DoLinking, so each child looks for a port
                    // where its own end was shown during the drag.
                    PointF baseDistance = new PointF(baseStartPrimaryPortPoint.X - baseStartPortPoint.X, baseStartPrimaryPortPoint.Y - baseStartPortPoint.Y);

                    //親ツールの挙動
                    PointF toPoint = new PointF(toClickPoint.X - baseDistance.X, toClickPoint.Y - baseDistance.Y);

                    //子ツールの挙動
                    DesignerPort toPort = tool.PickNearestPort(toPoint) as DesignerPort;

                    //見つからなかった場合はそのつなげるのを終了するポート
                    if (toPort == null)
                    {
                        // With no port near the shifted point, the child ends without a link and
                        // is given a null target.
                        tool.DoNoNewLink(tool.OriginalStartPort, toPort);
                    }
                    else
                    {
                        // Validity is checked by each child against its own original start port,
                        // so some children may link while others fail.
                        if (tool.IsValidLink(tool.OriginalStartPort, toPort))
                        {
                            // リンク作成が正常に行われたポートを表示するために最初に選択情報を削除します。
                            // 最初のポートのみ前回接続状態の表示をリセットします。
                            if (bReselect)
                            {
                                Selection.Clear();
                                bReselect = false;
                            }

                            tool.DoNewLink(tool.OriginalStartPort, toPort);
                        }
                        else
                        {
                            //接続できない（無効な線）
                            tool.DoNoNewLink(tool.OriginalStartPort, toPort);
                        }
                    }                  
                }
            }
            // ステータスバーの表示などを行います。
            DesignerDrawView designerView = View as DesignerDrawView;
            if (designerView != null)
            {
                // Runs once after all children, whether or not any link was made.
                designerView.SelectObject();
            }
        }

    }
}
