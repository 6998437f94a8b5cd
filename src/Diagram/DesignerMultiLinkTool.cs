/*
 * Lets the user drag links from several selected ports at once, with one DesignerChildLinkTool per
 * port that faces the same way as the clicked port. CanStart adjusts the selection, builds the
 * children and makes the one with the smallest Y the primary. Start installs a fresh SignalLink
 * prototype, opens a transaction and starts every child. While dragging, each child gets the
 * pointer shifted by its start port's offset from the primary, so the links move in parallel. On
 * release, NewLink has the children pick end ports through the shared TmpEndPort list, and Stop
 * tears everything down and finishes the transaction.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using System.Windows.Forms;
using Designer.Common;

namespace Designer.Diagram
{
    class DesignerMultiLinkTool : DesignerLinkTool
    {
        #region field

        // Port Direction
        private DesignerPortDirection? m_portDirection = null;

        /// <summary>
        /// Filled in CanStart and emptied in Stop. CanStart only appends, so Stop has to run
        /// between drags.
        /// </summary>
        private List<DesignerChildLinkTool> m_linkToolList = null;

        // Link 작성하다 보면, 마지막 Port는 멀티로 변경된다. 마지막 포트는 라인작성 후 계속 변경되는 포트인 primaryPort 변수가 보유한다.
        private DesignerPort m_primaryPort;

        /// <summary>
        /// End ports already handed out in the current round, with the primary child's pick at
        /// index 0. Children append to it, and DoLinking and NewLink clear it first.
        /// </summary>
        private List<DesignerPort> m_tmpEndPort;

        /// <summary>
        /// Drop point recorded by the primary child when it picks TmpEndPort[0]; later siblings
        /// search from it.
        /// </summary>
        private PointF? m_PrimaryDc = null;

        #endregion
        #region property

        public DesignerPortDirection? PortDirection
        {
            get { return this.m_portDirection; }
        }

        public PointF? PrimaryDC
        {
            get { return this.m_PrimaryDc; }
            set { this.m_PrimaryDc = value; }
        }

        public DesignerPort Primary
        {
            get { return this.m_primaryPort; }
        }

        public List<DesignerPort> TmpEndPort
        {
            get { return this.m_tmpEndPort; }
        }

        #endregion
        #region method

        public DesignerMultiLinkTool(GoView v) : base(v)
        {
            this.m_linkToolList = new List<DesignerChildLinkTool>();
            this.m_tmpEndPort = new List<DesignerPort>();
        }


        /// <summary>
        /// While children exist, validity is not judged on this tool's own ports; NewLink asks each
        /// child's IsValidLink instead. With no children, the base check applies.
        /// </summary>
        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            if (this.m_linkToolList.Count > 0)
            {
                // multi link tool의 경우는 단순히 내부 라인인지 검사하지 않는다.(내부 라인임을 판단 할 수 없음.)
                // 왜냐하면 선택한 모든 Object간의 내부인지 판단하여야하기 때문
                // => child tool의 is valid link에서 처리함.
                return true;
            }
            else
            {
                return base.IsValidLink(fromPort, toPort);
            }
        }

        /// <summary>
        /// Has side effects: it rewrites the selection and fills m_linkToolList. Returns false when
        /// the view is not a DesignerDrawView or no DesignerPort lies under the first mouse-down
        /// point.
        /// </summary>
        public override bool CanStart()
        {
            DesignerDrawView sheetView = View as DesignerDrawView;
            if (sheetView == null)
            {
                return false;
            }

            DesignerPort primary = PickPort(this.FirstInput.DocPoint) as DesignerPort;
            if (primary == null)
            {
                // 포트 외에는 예외
                return false;
            }

            // 포트를 하나이상 선택한 상태에서, 동시에 S Link가 걸린 포트를 선택한 상태에서 Link 작성을 시작해야 한다.
            bool plus = false;
            // If the clicked port is already selected, the existing multi-port selection is kept.
            // Otherwise the selection is reduced to that one port, which gives a single-link drag.
            foreach (GoObject traverseObject in sheetView.Selection)
            {
                if (traverseObject == primary)
                {
                    plus = true;
                    break;
                }
            }

            // 포트를 하나도 없는 경우 그대로 실행
            if (plus == false)
            {
                // 선택 포트를 제외한 다른 셀렉션 해제
                sheetView.Selection.Clear();
                sheetView.Selection.Add(primary);
            }

            // Link Tool 작성
            foreach (GoObject seletedObject in View.Selection)
            {
                if (seletedObject is DesignerPort)
                {
                    DesignerPort port = seletedObject as DesignerPort;

                    // 포트 Direction 값이 동일한 경우만
                    if (port.Direction == primary.Direction)
                    {
                        DesignerChildLinkTool childLinkTool = new DesignerChildLinkTool(sheetView, port, this);
                        this.m_linkToolList.Add(childLinkTool);

                        // The first matching port becomes the primary and fixes PortDirection from
                        // the clicked port. Later ports replace it only if their Y is strictly
                        // smaller. For example, same-direction ports selected at Y 40, 20 and 60
                        // make the one at Y 20 primary, whichever one was clicked.
                        if (this.m_primaryPort == null)
                        {
                            this.m_primaryPort = port;
                            this.m_portDirection = primary.Direction;
                        }
                        else
                        {
                            if (this.m_primaryPort.Location.Y > seletedObject.Location.Y)
                            {
                                this.m_primaryPort = port;
                            }
                        }
                    }
                }
            }

            this.m_linkToolList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            // Only the child that starts at the primary port shows tooltips while hovering over
            // candidate ports.
            foreach (DesignerChildLinkTool childLink in m_linkToolList)
            {
                if (m_primaryPort == childLink.OriginalStartPort)
                {
                    childLink.IsShowTooltip = true;
                    break;
                }

            }
            // The clicked port is in the selection and shares its own direction, so by this point
            // the list holds at least one child.
            return m_linkToolList.Count > 0;
        }


        /// <summary>
        /// Each drag gets a fresh SignalLink with a new GUID, installed as the view's link
        /// prototype for the children's View.CreateLink calls.
        /// </summary>
        protected virtual DesignerLink CreateLinkPrototype()
        {
            SignalLink link = new SignalLink();
            link.Initialize(GuidCreator.NewGuid());

            return link;
        }


        public override void Start()
        {
            View.NewLinkPrototype = CreateLinkPrototype();
            // The whole multi-link operation shares one view transaction, opened here and finished
            // in Stop.
            View.StartTransaction();

            foreach (DesignerChildLinkTool childLinkTool in this.m_linkToolList)
            {
                childLinkTool.Start();
            }
        }

        /// <summary>
        /// Cancel is passed to every child before this tool leaves.
        /// </summary>
        public override void DoCancelMouse()
        {
            foreach (DesignerChildLinkTool childLinkTool in this.m_linkToolList)
            {
                childLinkTool.DoCancelMouse();
            }

            StopTool();
        }

        /// <summary>
        /// Clearing the children, the primary and TmpEndPort lets the next CanStart begin empty.
        /// PortDirection and PrimaryDC are overwritten later by CanStart and the primary child.
        /// </summary>
        public override void Stop()
        {
            foreach (DesignerChildLinkTool childLinkTool in this.m_linkToolList)
            {
                childLinkTool.Stop();
            }

            // List에 있는 Link Tool Clear
            this.m_linkToolList.Clear();
            // Primary Port 정보 Clear
            this.m_primaryPort = null;

            // 임시 EndPort List를 Clear
            this.m_tmpEndPort.Clear();

            View.FinishTransaction("MultiLink Finish");
        }

        /// <summary>
        /// Shifts the pointer for each child by the vector from its start port to the primary port.
        /// Example: primary at (100, 20) and child start at (100, 50) give an offset of (0, −30),
        /// so pointer (300, 80) becomes (300, 110) for that child. TmpEndPort is cleared first
        /// because the children's PickNearestPort appends to it.
        /// </summary>
        public override void DoLinking(PointF dc)
        {
            // m_primaryPort 외의 Port는 포트간 거리에 의해 움직일 수 있으므로, LinkTool이 처리할 수 있도록 처리위해 조취...ㅠㅠ
            TmpEndPort.Clear();

            foreach (DesignerLinkTool traverseLinkTool in this.m_linkToolList)
            {
                DesignerPort traverseStartPort = traverseLinkTool.OriginalStartPort as DesignerPort;
                if (traverseStartPort != null)
                {
                    PointF startPortPoint = traverseStartPort.Location;
                    PointF primaryStartPortPoint = this.m_primaryPort.Location;

                    PointF diffPointF = new PointF(primaryStartPortPoint.X - startPortPoint.X, primaryStartPortPoint.Y - startPortPoint.Y);

                    PointF retDcPoint = new PointF(dc.X - diffPointF.X, dc.Y - diffPointF.Y);

                    // Link 진행
                    traverseLinkTool.DoLinking(retDcPoint);
                }
            }
        }

        /// <summary>
        /// The ports passed in are ignored; links are resolved from the last mouse event's
        /// position. Nothing happens if that event is missing.
        /// </summary>
        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            if (base.LastInput == null)
            {
                return;
            }

            if (base.LastInput.MouseEventArgs == null)
            {
                return;
            }

            NewLink(LastInput.MouseEventArgs.Location);
        }

        /// <summary>
        /// Visits the children in sorted order and gives each the drop point shifted as in
        /// DoLinking; the primary child gets dcPos unchanged. The primary child must come before
        /// its siblings, because only it can fill the empty TmpEndPort.
        /// </summary>
        protected virtual void NewLink(Point pos)
        {
            PointF dcPos = View.ConvertViewToDoc(pos);

            // m_primaryPort 외의 Port는 포트간 거리에 의해 움직일 수 있으므로, LinkTool이 처리할 수 있도록 처리위해 조취...ㅠㅠ
            TmpEndPort.Clear();

            bool firstCheck = true;

            // 다른 라인들도 최대한 이어 보려고 한다.
            foreach (DesignerChildLinkTool traverseLinkTool in this.m_linkToolList)
            {
                DesignerPort traverseStartPort = traverseLinkTool.OriginalStartPort as DesignerPort;
                if (traverseStartPort != null)
                {
                    PointF startPortPoint = traverseStartPort.Location;
                    PointF primaryStartPortPoint = this.m_primaryPort.Location;

                    PointF diffPointF = new PointF(primaryStartPortPoint.X - startPortPoint.X, primaryStartPortPoint.Y - startPortPoint.Y);

                    PointF primaryDCPoint = new PointF(dcPos.X - diffPointF.X, dcPos.Y - diffPointF.Y);

                    // MultiLink의 경우, 기존에 생성한 Link의  Port를 변경할 수 있다.(같은 Node에 큰 Port가 있는 경우.)
                    DesignerPort nearestPort = traverseLinkTool.PickNearestPort(primaryDCPoint) as DesignerPort;

                    if (nearestPort == null)
                    {
                        // A child that found no end port ends through DoNoNewLink, and the loop
                        // goes on with the other children.
                        traverseLinkTool.DoNoNewLink(traverseLinkTool.OriginalStartPort, nearestPort);
                        continue;
                    }

                    if (traverseLinkTool.IsValidLink(traverseLinkTool.OriginalStartPort, nearestPort))
                    {
                        // The selection is cleared once, just before the first valid link, so the
                        // new links replace it. If no link is valid, the selection stays as it
                        // was.
                        if (firstCheck)
                        {
                            this.Selection.Clear();

                            firstCheck = false;
                        }

                        // Link 등록
                        traverseLinkTool.DoNewLink(traverseLinkTool.OriginalStartPort, nearestPort);
                    }
                    else
                    {
                        traverseLinkTool.DoNoNewLink(traverseLinkTool.OriginalStartPort, nearestPort);
                    }
                }
            }

            // The view is notified of the selection change only after every child has been
            // processed.
            DesignerDrawView designerView = View as DesignerDrawView;
            if (designerView != null)
            {
                designerView.NotifySelectObject();
            }
        }
        #endregion
    }
}
