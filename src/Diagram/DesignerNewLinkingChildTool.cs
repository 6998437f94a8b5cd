/*
 * A child linking tool drawing one link of a multi-link gesture, coordinated through its parent
 * DesignerNewLinkingMultiTool. StartNewLink builds a temporary start port, end port and link from
 * a designer port. DoNewLink creates the real link through the view, and Stop removes the
 * temporary objects. End ports are picked through state shared on the parent. The child whose
 * original start port is the parent's Primary picks the first end port normally and records it in
 * TmpEndPort with the pointer point in PrimaryDC. Each later pick takes an unused port past that
 * first end port, on the same node or on another node in a strip from the recorded point. So the
 * primary child must pick before the others get any port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    /// <summary>
    /// Each instance handles one start port; all siblings share one parent, whose TmpEndPort list
    /// grows by one entry per successful pick.
    /// </summary>
    class DesignerNewLinkingChildTool : DesignerNewLinkingTool
    {
        #region <var>

        /// <summary>
        /// Parent tool shared with sibling children; its TmpEndPort, Primary, PrimaryDC and
        /// PortDirection hold the state that links the picks of all children.
        /// </summary>
        DesignerNewLinkingMultiTool m_multiLinkTool;
        /// <summary>
        /// Starts false; when true, ImitatePort also asks the view to show a tooltip for the
        /// imitated designer port.
        /// </summary>
        Boolean m_isShowTooltip;
        #endregion

        /// <summary>
        /// Write-only switch for the tooltip behaviour in ImitatePort.
        /// </summary>
        public Boolean IsShowTooltip
        {
            set
            {
                this.m_isShowTooltip = value;
            }
        }

        /// <summary>
        /// Indicating that the multi link tool.
        /// </summary>
        protected DesignerNewLinkingMultiTool MultiLinkTool
        {
            get
            {
                return this.m_multiLinkTool;
            }
        }

        /// <summary>
        /// Create new linking child tool.
        /// </summary>
        /// <param name="v">go view.</param>
        /// <param name="port">start end point.</param>
        /// <param name="parent">multi link tool.</param>
        public DesignerNewLinkingChildTool(GoView v, DesignerPort port, DesignerNewLinkingMultiTool parent)
            : base(v)
        {
            // Must be set before any pick, because PickNearestPort compares the parent's Primary
            // with OriginalStartPort to decide whether this child may seed the shared list.
            this.m_multiLinkTool = parent;
            this.OriginalStartPort = port;
        }
        /// <summary>
        /// Start given linking.
        /// </summary>
        /// <param name="port">start port.</param>
        /// <param name="dc">start point.</param>
        public override void StartNewLink(IGoPort port, PointF dc)
        {
            // A port that is not a DesignerPort leaves StartPort, EndPort and Link unset, so the
            // tool has nothing to draw.
            DesignerPort dPort = port as DesignerPort;

            if (dPort == null)
            {
                return;
            }

            // The view can forbid all linking; in that case no temporary objects are made.
            if (this.View.CanLinkObjects() == false)
            {
                return;
            }

            // The start port must allow linking from or to it; the direction is chosen below.
            if (dPort.CanLinkFrom() == false && dPort.CanLinkTo() == false)
            {
                return;
            }

            // The two temporary ports swap their first boolean flag between branches. When
            // backwards, the temporary link runs from the pointer's end port to the start port, so
            // a valid link's from side is kept.
            if (this.IsValidFromPort(port) == true)
            {
                this.Forwards = true;
                this.StartPort = this.CreateTemporaryPort(port, port.GoObject.Center, false, false);
                this.EndPort = this.CreateTemporaryPort(port, dc, true, true);
                this.Link = this.CreateTemporaryLink(this.StartPort, this.EndPort);
            }
            else
            {
                this.Forwards = false;
                this.StartPort = this.CreateTemporaryPort(port, port.GoObject.Center, true, false);
                this.EndPort = this.CreateTemporaryPort(port, dc, false, true);
                this.Link = this.CreateTemporaryLink(this.EndPort, this.StartPort);
            }
        }

        /// <summary>
        /// 와이어링 작업을 실행한다.
        /// </summary>
        /// <param name="fromPort">시작 포트</param>
        /// <param name="toPort">마지막 포트</param>
        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            // Both ends must be DesignerPort; otherwise no link is made and TransactionResult is
            // left as it was.
            DesignerPort primaryFromPort = fromPort as DesignerPort;
            DesignerPort primaryToPort = toPort as DesignerPort;

            if (primaryFromPort == null || primaryToPort == null) return;   // Start 또는 End 포트를 찾을 수 없다면 출력하지 않는다.

            IGoLink link = null;

            // A from port whose direction is Any has its link created reversed, from toPort to
            // fromPort; every other direction keeps the given order.
            if (primaryFromPort.Direction == DesignerPortDirection.Any)
            {
                link = this.View.CreateLink(toPort, fromPort);
            }
            else
            {
                link = this.View.CreateLink(fromPort, toPort);
            }

            if (link != null)
            {
                // A non-null result lets the surrounding transaction finish as a named edit; null
                // on failure marks it as having produced nothing.
                this.TransactionResult = "New Link";
                this.View.RaiseLinkCreated(link.GoObject);

                // The new link is added to the current selection, leaving earlier selected objects
                // in place.
                this.View.Selection.Add(link.GoObject);

                // 생성된 Link 노드의 부모가 Group인 경우 ZOrder 를 맨 앞으로 보낸다.
                if (link.GoObject.Parent is DesignerGroup)
                {
                    link.GoObject.Parent.InsertAfter(null, link.GoObject);
                }
            }
            else
            {
                this.TransactionResult = null;
            }
        }

        /// <summary>
        /// Stop linking.
        /// </summary> 
        public override void Stop()
        {
            // Overrides the base Stop without calling it, so all cleanup of the tool state happens
            // here.
            this.View.StopAutoScroll();

            // reset tool state
            this.Forwards = true;
            // With OriginalStartPort null after a stop, this child can no longer pass the Primary
            // check in PickNearestPort.
            this.OriginalStartPort = null;
            this.OriginalEndPort = null;

            // remove any temporarily created objects
            if (this.Link != null)
            {
                GoObject obj = this.Link.GoObject;
                
                // Only objects still in the view are removed; the reference is cleared below
                // either way, so a second Stop is harmless.
                if (obj != null && obj.IsInView)
                {
                    obj.Remove();
                }
            }
            this.Link = null;

            if (this.StartPort != null)
            {
                GoObject obj = this.StartPort.GoObject;
                
                if (obj != null && obj.IsInView)
                {
                    obj.Remove();
                }
            }
            this.StartPort = null;
            
            if (this.EndPort != null)
            {
                GoObject obj = this.EndPort.GoObject;
                
                if (obj != null && obj.IsInView)
                {
                    obj.Remove();
                }
            }
            this.EndPort = null;

            // Clearing the cache makes the next gesture recompute which ports are valid rather
            // than reuse this one's answers.
            if (this.ValidPortsCache != null)
            {
                this.ValidPortsCache.Clear();
            }
        }

        /// <summary>
        /// Abort tool.
        /// </summary>
        public override void DoCancelMouse()
        {
            // Ends the transaction first, then runs the base class Stop rather than the override
            // above, and finally deactivates the tool.
            this.StopTransaction();
            base.Stop();
            this.StopTool();
        }

        /// <summary>
        /// Pick nearest port.
        /// </summary>
        /// <param name="dc">position.</param>
        /// <returns>pick port.</returns>
        public override IGoPort PickNearestPort(PointF dc)
        {
            IGoPort port = null;

            // An empty shared list means no child has picked yet, so only the primary child may
            // pick normally here.
            if (this.m_multiLinkTool.TmpEndPort.Count <= 0)
            {
                DesignerPort tmpPort = base.PickNearestPort(dc) as DesignerPort;

                // A non-primary child gets null while the list is empty. The primary child stores
                // its port as TmpEndPort[0] and its point in PrimaryDC, which all later picks use.
                if (tmpPort != null && this.m_multiLinkTool.Primary == this.OriginalStartPort)
                {
                    this.m_multiLinkTool.TmpEndPort.Add(tmpPort);
                    this.m_multiLinkTool.PrimaryDC = dc;

                    port = tmpPort;
                }
            }
            else
            {
                // Later picks ignore this call's dc and search from the recorded PrimaryDC, so
                // every child aims at the same spot; the same node is tried before other nodes.
                port = this.getPortFromSameNode(this.m_multiLinkTool.PrimaryDC.Value);

                if (port == null)
                {
                    port = this.getPortFromOtherPort(this.m_multiLinkTool.PrimaryDC.Value);
                }
            }

            return port;
        }

        /// <summary>
        /// Get port from same node.
        /// </summary>
        /// <param name="dc">port point.</param>
        /// <returns>result port.</returns>
        private IGoPort getPortFromSameNode(PointF dc)
        {
            IGoPort port = null;
            // Index 0 is the first end port chosen by the primary child; the list is non-empty
            // because this runs only from the else branch of PickNearestPort.
            DesignerPort primaryEndPort = this.m_multiLinkTool.TmpEndPort[0];
            IDesignerNode node = primaryEndPort.Node as IDesignerNode;

            if (node == null)
            {
                return port;
            }

            // On the node owning the first end port, the port chosen is the first in index order
            // on the same side that lies strictly past it. That means greater Y on Left and Right
            // sides, greater X on Top and Bottom. It must also be unused, accept links and share
            // its direction. With the first end port at Y=40 and left ports at Y=20, 40 and 60,
            // the port at 60 is chosen if free. It is added to the list so the next child moves on
            // to the following port.
            switch (primaryEndPort.Direction)
            {
                case DesignerPortDirection.Left:
                    for (int i = 0; i < node.LeftPortsCount; i++)
                    {
                        DesignerPort dp = node.GetLeftPort(i);

                        if (primaryEndPort.Location.Y >= dp.Location.Y)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                        {
                            continue;
                        }

                        if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                        {
                            port = dp;
                            this.m_multiLinkTool.TmpEndPort.Add(dp);
                            break;
                        }
                    }
                    break;
                case DesignerPortDirection.Top:
                    for (int i = 0; i < node.TopPortsCount; i++)
                    {
                        DesignerPort dp = node.GetTopPort(i);

                        if (primaryEndPort.Location.X >= dp.Location.X)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                        {
                            continue;
                        }

                        if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                        {
                            port = dp;
                            this.m_multiLinkTool.TmpEndPort.Add(dp);
                            break;
                        }
                    }
                    break;
                case DesignerPortDirection.Right:
                    for (int i = 0; i < node.RightPortsCount; i++)
                    {
                        DesignerPort dp = node.GetRightPort(i);

                        if (primaryEndPort.Location.Y >= dp.Location.Y)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                        {
                            continue;
                        }

                        if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                        {
                            port = dp;
                            this.m_multiLinkTool.TmpEndPort.Add(dp);
                            break;
                        }
                    }
                    break;
                case DesignerPortDirection.Bottom:
                    for (int i = 0; i < node.BottomPortsCount; i++)
                    {
                        DesignerPort dp = node.GetBottomPort(i);

                        if (primaryEndPort.Location.X >= dp.Location.X)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                        {
                            continue;
                        }

                        if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                        {
                            port = dp;
                            this.m_multiLinkTool.TmpEndPort.Add(dp);
                            break;
                        }
                    }
                    break;
                default:
                    // Any other direction, such as Any, yields no port on the same node.
                    break;
            }
            return port;
        }

        /// <summary>
        /// Get port from other port.
        /// </summary>
        /// <param name="dc">port point.</param>
        /// <returns>result port.</returns>
        private IGoPort getPortFromOtherPort(PointF dc)
        {
            DesignerPort port = null;
            // The strip is sized in view pixels and divided by DocScale to get document units. The
            // fixed offset keeps it clear of the pointer column. With PortGravity 8, DocScale 2
            // and revise 10, a Left strip starts at dc.X-9 and is 4 wide; a Right one starts at
            // dc.X+5 and is 4 wide.
            float gravity = this.View.PortGravity;
            int revise = 10;
            RectangleF rf = RectangleF.Empty;

            if (this.m_multiLinkTool.PortDirection == DesignerPortDirection.Left)
            {
                // The height is the full document height, measured downward from dc.Y, so the
                // strip reaches from the recorded point to past the document's bottom.
                rf = new RectangleF(dc.X - (gravity + revise) / this.View.DocScale, dc.Y, gravity / this.View.DocScale, this.View.DocumentSize.Height);
            }
            else if (this.m_multiLinkTool.PortDirection == DesignerPortDirection.Right)
            {
                rf = new RectangleF(dc.X + revise / this.View.DocScale, dc.Y, gravity / this.View.DocScale, this.View.DocumentSize.Height);
            }
            else
            {
                // Top, Bottom and Any start the strip at dc.X itself with no offset.
                rf = new RectangleF(dc.X, dc.Y, this.View.PortGravity / this.View.DocScale, this.View.DocumentSize.Height);
            }

            DesignerPort primaryEndPort = this.m_multiLinkTool.TmpEndPort[0];
            IGoCollection objs = null;

            // When the first end port's node sits inside a DesignerGroup, only that group's direct
            // children whose bounds meet the strip are candidates. Otherwise the view picks
            // selectable objects meeting the strip, up to its MaximumSelectionCount.
            if(primaryEndPort.Parent.Parent is DesignerGroup)
            {
                objs = new GoCollection();

                foreach(GoObject go in primaryEndPort.Parent.Parent as DesignerGroup)
                {
                    if(rf.IntersectsWith(go.Bounds))
                    {
                        objs.Add(go);
                    }
                }
            }
            else
            {
                objs = this.View.PickObjectsInRectangle(true, true, rf, GoPickInRectangleStyle.SelectableOnlyIntersectsBounds, new GoCollection(), this.View.MaximumSelectionCount);
            }

            // Groups and port-group nodes are flattened into plain nodes, leaving out the node
            // that owns the first end port, which getPortFromSameNode already covered.
            List<IDesignerNode> nodeList = this.GetPortObjects(primaryEndPort, objs);

            if (nodeList == null)
            {
                return port;
            }

            // Nodes are ordered by CompareLocation before scanning; the first node in that order
            // yielding a qualifying port wins, even if a later node has a closer one.
            nodeList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            switch (primaryEndPort.Direction)
            {
                // Within a node, every left port is scanned and the one with the smallest Y past
                // the first end port is kept. Free ports at Y=90 and Y=70 give 70.
                case DesignerPortDirection.Left:
                    foreach (IDesignerNode node in nodeList)
                    {
                        for (int i = 0; i < node.LeftPortsCount; i++)
                        {
                            DesignerPort dp = node.GetLeftPort(i);

                            if (primaryEndPort.Location.Y >= dp.Location.Y)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                            {
                                continue;
                            }

                            if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                            {
                                if (port == null)
                                {
                                    port = dp;
                                }
                                else
                                {
                                    if (port.Location.Y > dp.Location.Y)
                                    {
                                        port = dp;
                                    }
                                }
                            }
                        }

                        // Once a node supplies a port, it is recorded in the shared list and the
                        // outer scan stops, so each call adds at most one entry.
                        if (port != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(port);
                            break;
                        }
                    }
                    break;
                // Unlike the Left case, the inner loop breaks at the first qualifying port.
                // Because port is still null when a node's scan begins, the result is the first
                // match in index order, not the one with the smallest X.
                case DesignerPortDirection.Top:
                    foreach (IDesignerNode node in nodeList)
                    {
                        for (int i = 0; i < node.TopPortsCount; i++)
                        {
                            DesignerPort dp = node.GetTopPort(i);

                            if (primaryEndPort.Location.X >= dp.Location.X)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                            {
                                continue;
                            }

                            if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                            {
                                if (port == null)
                                {
                                    port = dp;
                                    break;
                                }
                                else if (port.Location.X > dp.Location.X)
                                {
                                    port = dp;
                                    break;
                                }
                                break;
                            }
                        }

                        if (port != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(port);
                            break;
                        }
                    }
                    break;
                // Same shape as Top: the first qualifying right port in index order, compared on
                // Y.
                case DesignerPortDirection.Right:
                    foreach (IDesignerNode node in nodeList)
                    {
                        for (int i = 0; i < node.RightPortsCount; i++)
                        {
                            DesignerPort dp = node.GetRightPort(i);

                            if (primaryEndPort.Location.Y >= dp.Location.Y)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                            {
                                continue;
                            }

                            if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                            {
                                if (port == null)
                                {
                                    port = dp;
                                    break;
                                }
                                else if (port.Location.Y > dp.Location.Y)
                                {
                                    port = dp;
                                    break;
                                }
                                break;
                            }
                        }

                        if (port != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(port);
                            break;
                        }
                    }
                    break;
                // Same shape as Top: the first qualifying bottom port in index order, compared on
                // X.
                case DesignerPortDirection.Bottom:
                    foreach (IDesignerNode node in nodeList)
                    {
                        for (int i = 0; i < node.BottomPortsCount; i++)
                        {
                            DesignerPort dp = node.GetBottomPort(i);

                            if (primaryEndPort.Location.X >= dp.Location.X)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(dp))
                            {
                                continue;
                            }

                            if (dp.CanLinkTo() && dp.Direction == primaryEndPort.Direction)
                            {
                                if (port == null)
                                {
                                    port = dp;
                                    break;
                                }
                                else if (port.Location.X > dp.Location.X)
                                {
                                    port = dp;
                                    break;
                                }
                                break;
                            }
                        }

                        if (port != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(port);
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Null when no node in the strip has a free, linkable port past the first end port on
            // that side.
            return port;
        }

        /// <summary>
        /// Get port objects.
        /// </summary>
        /// <param name="primaryEndPort">primary port.</param>
        /// <param name="objs">other port collection.</param>
        /// <returns>port list.</returns>
        protected virtual List<IDesignerNode> GetPortObjects(DesignerPort primaryEndPort, IGoCollection objs)
        {
            // Returns null for a null argument but an empty list when nothing matches; callers
            // treat only null as "no search".
            if (primaryEndPort == null || objs == null)
            {
                return null;
            }

            List<IDesignerNode> nodeList = new List<IDesignerNode>();

            foreach (GoObject go in objs)
            {
                // A port-group node contributes its internal nodes instead of itself, each
                // compared by reference against the first end port's node.
                if (go is IPortGroupNode)
                {
                    IPortGroupNode list = go as IPortGroupNode;

                    foreach (DesignerNode node in list.GetInternalNodes())
                    {
                        if (node != primaryEndPort.Node as DesignerNode)
                        {
                            nodeList.Add(node);
                        }
                    }
                }
                else if (go is DesignerNode)
                {
                    DesignerNode node = go as DesignerNode;

                    if (node != primaryEndPort.Node as DesignerNode)
                    {
                        nodeList.Add(node);
                    }
                }
                else if (go is DesignerGroup)
                {
                    // A nested group is passed back in as a collection, so groups at any depth are
                    // flattened into the same list.
                    DesignerGroup group = go as DesignerGroup;

                    nodeList.AddRange(this.GetPortObjects(primaryEndPort, group));
                }
            }

            return nodeList;
        }

        /// <summary>
        /// Process imitation function.
        /// </summary>
        /// <param name="endport">End port.</param>
        /// <param name="iport">Imitatated port.</param>
        protected override void ImitatePort(IGoPort endport, IGoPort iport)
        {
            // The base imitation runs first; the tooltip is only added for a non-null DesignerPort
            // when the switch is on.
            base.ImitatePort(endport, iport);

            if(this.m_isShowTooltip && iport != null)
            {
                DesignerPort port = iport as DesignerPort;

                if (port != null)
                {
                    this.View.DoToolTipObject(port);
                }
            }
        }
    }
}
