/*
 * Draws one link for a multi-link gesture that is shared with a parent MultiLinkTool. The parent
 * holds the state shared by all of its LinkTools: the primary port, the first picked end port
 * (Flont), the point it was picked at, the end ports already taken, the links created and the
 * nodes that were wired. The first tool to pick a port does so by normal nearest-port picking and
 * records that state. Each later tool ignores the cursor and picks the next free port below it,
 * first on the same node and then on nodes further down. Together these steps give a set of links
 * that fan out in top-to-bottom order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using System.Drawing;

namespace Designer.UI
{
    [Serializable]
    public class LinkTool : BaseLinkTool
    {
        private MultiLinkTool m_multiLinkTool = null;
        /// <summary>
        /// When true, ImitatePort shows a tooltip for the port under the cursor.
        /// </summary>
        private bool m_isShowTooltip = false;

        public bool IsShowTooltip
        {
            set { m_isShowTooltip = value; }
        }

        public LinkTool(GoView view, DiagramPort port, MultiLinkTool parent)
            : base(view)
        {
            this.m_multiLinkTool = parent;
            // Each LinkTool is bound to one start port. PickNearestPort compares it with the
            // parent's Primary to decide whether this tool may make the first pick.
            this.OriginalStartPort = port;
        }

        public override void StartNewLink(IGoPort port, PointF dc)
        {
            if (port == null)
                return;
            // If the port can't act as a source, the temporary link is built the other way, from
            // the cursor end to the port, and Forwards is false.
            if (this.IsValidFromPort(port))
            {
                this.Forwards = true;
                // The start end is fixed at the port's centre, and the end at dc follows the
                // mouse.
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
            this.View.CursorName = "hand";
        }

        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            IGoLink link = this.View.CreateLink(fromPort, toPort);
            if (link != null)
            {
                this.TransactionResult = "New Link";
                this.View.RaiseLinkCreated(link.GoObject);
            }
            else
                this.TransactionResult = null;

            // The result is recorded even when CreateLink returned null.
            m_multiLinkTool.AddLinks.Add(link);

            // Going left, the source port's node is recorded, and otherwise the destination port's
            // node is. Each node is recorded only once, with the IsLeft value that was in force
            // when it was first added.
            if (fromPort is DiagramPort && m_multiLinkTool.IsLeft)
            {
                DiagramPort port = fromPort as DiagramPort;

                if (port.Parent is IDiagramNode && m_multiLinkTool.WireAdded.ContainsKey(port.Parent as IDiagramNode) == false)
                {
                    m_multiLinkTool.WireAdded.Add(port.Parent as IDiagramNode, m_multiLinkTool.IsLeft);
                }
            }
            else if (toPort is DiagramPort && !m_multiLinkTool.IsLeft)
            {
                DiagramPort port = toPort as DiagramPort;

                if (port.Parent is IDiagramNode && m_multiLinkTool.WireAdded.ContainsKey(port.Parent as IDiagramNode) == false)
                {
                    m_multiLinkTool.WireAdded.Add(port.Parent as IDiagramNode, m_multiLinkTool.IsLeft);
                }
            }
        }

        public override void Stop()
        {
            this.View.StopAutoScroll();
            this.Forwards = true;
            this.OriginalStartPort = null;
            this.OriginalEndPort = null;
            // Temporary link and port objects are removed only if they are still in the view, so
            // calling Stop again after a cancel does not remove anything twice.
            if (this.Link != null)
            {
                GoObject link = this.Link.GoObject;
                if (link != null && link.IsInView)
                {
                    link.Remove();
                }
            }
            this.Link = null;
            if (this.StartPort != null)
            {
                GoObject start = this.StartPort.GoObject;
                if (start != null && start.IsInView)
                {
                    start.Remove();
                }
            }
            this.StartPort = null;
            if (this.EndPort != null)
            {
                GoObject to = this.EndPort.GoObject;
                if (to != null && to.IsInView)
                {
                    to.Remove();
                }
            }
            this.EndPort = null;

            if (this.ValidPortsCache != null)
            {
                this.ValidPortsCache.Clear();
            }
        }

        public override void DoCancelMouse()
        {
            this.StopTransaction();
            // This calls the base Stop, not the override above, and then ends the tool.
            base.Stop();
            this.StopTool();
        }

        public override IGoPort PickNearestPort(PointF dc)
        {
            IGoPort port = null;

            // With no end port taken yet, this tool makes the first pick from the real cursor
            // point dc. Once a port is taken, later calls ignore dc and use the point saved at the
            // first pick.
            if (m_multiLinkTool.TmpEndPort.Count <= 0)
            {
                port = base.PickNearestPort(dc);
                if (port is DiagramPort)
                {
                    DiagramPort pickedPort = port as DiagramPort;
                    if (pickedPort != null)
                    {
                        // Only the tool whose start port is the parent's Primary may make the
                        // first pick, and every other tool returns null until that pick exists.
                        if (m_multiLinkTool.Primary == this.OriginalStartPort)
                        {
                            bool isCheck = false;
                            // The X tolerance is half a grid cell, scaled by DocScale. Going left,
                            // the port must be on a node's right side and dc must not be further
                            // than that tolerance left of its left edge. For example, with Left
                            // 100, a cell width of 20 and DocScale 1, dc.X must be at least 90.
                            // Going right, the port must be on the left side and dc.X at most
                            // Right plus 10.
                            if (m_multiLinkTool.IsLeft == true)
                            {
                                if (dc.X >= (pickedPort.Left - this.View.GridCellSizeWidth / 2 * this.View.DocScale) && pickedPort.LeftSide == false)
                                {
                                    isCheck = true;
                                }
                            }
                            else
                            {
                                if (dc.X <= (pickedPort.Right + this.View.GridCellSizeWidth / 2 * this.View.DocScale) && pickedPort.LeftSide == true)
                                {
                                    isCheck = true;
                                }
                            }

                            if (isCheck)
                            {
                                // The accepted port becomes the anchor for the following tools: it
                                // is marked as taken, stored as Flont, and its pick point is
                                // saved.
                                m_multiLinkTool.TmpEndPort.Add(pickedPort);
                                m_multiLinkTool.Flont = pickedPort;
                                m_multiLinkTool.PrimaryDC = dc;
                            }
                            else
                            {
                                port = null;
                            }
                        }
                        else
                        {
                            port = null;
                        }
                    }
                }
            }
            else
            {
                port = getPortFromSameNode(m_multiLinkTool.PrimaryDC);  //같은 노드 중
                if (port == null)
                {
                    port = getPortFromOtherPort(m_multiLinkTool.PrimaryDC);
                }
            }

            return port;

        }

        /// <summary>
        /// Searches the node that owns Flont for a port below Flont that is not yet taken. It
        /// checks the left ports when going right and the right ports when going left, in index
        /// order, and returns the first one that can link and lies within half a grid cell (times
        /// DocScale) of dc on the matching side. The returned port is added to TmpEndPort at once,
        /// so the next tool skips it. If no port qualifies, it returns null.
        /// </summary>
        private IGoPort getPortFromSameNode(PointF dc)
        {
            IGoPort retPort = null;

            // Flont must already be set, because it was stored by the first pick in
            // PickNearestPort.
            IDiagramNode node = (m_multiLinkTool.Flont as GoPort).Node as IDiagramNode;
            if (node == null)
            {
                return retPort;
            }

            if (m_multiLinkTool.IsLeft == false)
            {
                for (int index = 0; index < node.LeftPortsCount; ++index)
                {
                    DiagramPort port = node.GetLeftPort(index) as DiagramPort;
                    if (m_multiLinkTool.Flont.Location.Y < port.Location.Y)
                    {
                        bool isAdded = false;
                        foreach (DiagramPort tmpPort in m_multiLinkTool.TmpEndPort)
                        {
                            if (port == tmpPort)
                            {
                                isAdded = true;
                                break;
                            }
                        }

                        if (isAdded == false)
                        {
                            if (port.CanLinkTo() && dc.X <= port.Right + (this.View.GridCellSizeWidth / 2) * this.View.DocScale && port.LeftSide == true)
                            {
                                retPort = port;
                                m_multiLinkTool.TmpEndPort.Add(port);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int index = 0; index < node.RightPortsCount; ++index)
                {
                    DiagramPort port = node.GetRightPort(index) as DiagramPort;
                    if (m_multiLinkTool.Flont.Location.Y < port.Location.Y)
                    {
                        bool isAdded = false;
                        foreach (DiagramPort tmpPort in m_multiLinkTool.TmpEndPort)
                        {
                            if (port == tmpPort)
                            {
                                isAdded = true;
                                break;
                            }
                        }

                        if (isAdded == false)
                        {
                            if (port.CanLinkFrom() && dc.X >= port.Left - (this.View.GridCellSizeWidth / 2) * this.View.DocScale && port.LeftSide == false)
                            {
                                retPort = port;
                                m_multiLinkTool.TmpEndPort.Add(port);
                                break;
                            }
                        }
                    }
                }
            }

            return retPort;
        }

        /// <summary>
        /// Searches other nodes for the next free port below the saved pick point. It builds a
        /// search strip, collects the candidate nodes in it, orders them with the CompareLocation
        /// comparer, and takes from the first node that has an eligible port the eligible port with
        /// the smallest Y. That port is added to TmpEndPort. It returns null if no node has one.
        /// </summary>
        private IGoPort getPortFromOtherPort(PointF dc)
        {
            DiagramPort port = null;
            float gravityArea = this.View.PortGravity;
            // The strip is set 10 units (divided by DocScale) away from dc, so ports right at the
            // pick point fall outside it.
            int spaceValueX = 10;

            RectangleF rect = RectangleF.Empty;
            // The strip starts at dc.Y and reaches DocumentSize.Height further down, so only
            // things at or below the pick point are found. For example, with dc.X 500, a gravity
            // of 20 and DocScale 1, the strip covers X 470 to 490 going left, and X 510 to 530
            // going right.
            if (m_multiLinkTool.IsLeft == true)
                rect = new RectangleF(dc.X - (gravityArea + spaceValueX) / this.View.DocScale, dc.Y, gravityArea / this.View.DocScale, this.View.DocumentSize.Height);
            else
                rect = new RectangleF(dc.X + spaceValueX / this.View.DocScale, dc.Y, gravityArea / this.View.DocScale, this.View.DocumentSize.Height);

            List<IDiagramNode> findNodeList = new List<IDiagramNode>();

            // Inside a user block, the candidates are the block's own children and not everything
            // the view can pick. The block is the grandparent of the original start port.
            if (m_multiLinkTool.IsInUserBlock)  //유저블록 내에서만.
            {
                DiagramPort startPort = this.OriginalStartPort as DiagramPort;
                if (startPort != null && startPort.Parent != null)
                {
                    DiagramUserBlockNode userBlock = startPort.Parent.Parent as DiagramUserBlockNode;
                    if (userBlock != null)
                    {
                        foreach (GoObject go in userBlock)
                        {
                            if (go is IDiagramNode)
                            {
                                IDiagramNode node = go as IDiagramNode;

                                bool isSameNode = (node == (m_multiLinkTool.Flont as GoPort).Node as IDiagramNode);

                                if (isSameNode == false)
                                {
                                    // A node that is not wholly inside the strip still counts if
                                    // one of the strip's vertical edges crosses it below the
                                    // strip's top. The right edge is tried before the left.
                                    if (node.ContainedByRectangle(rect))
                                    {
                                        findNodeList.Add(node);
                                    }
                                    else
                                    {
                                        PointF position;
                                        if (node.GetNearestIntersectionPoint(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), out position))
                                        {
                                            if (rect.Y < position.Y)
                                            {
                                                findNodeList.Add(node);
                                            }
                                        }
                                        else if (node.GetNearestIntersectionPoint(new PointF(rect.Left, rect.Top), new PointF(rect.Left, rect.Bottom), out position))
                                        {
                                            if (rect.Y < position.Y)
                                            {
                                                findNodeList.Add(node);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //PickObjects
                IGoCollection coll = this.View.PickObjectsInRectangle(true, true, rect, GoPickInRectangleStyle.AnyPortion | GoPickInRectangleStyle.PickableTrue, new GoCollection(), this.View.MaximumSelectionCount);
                foreach (GoObject go in coll)
                {
                    if (go is IDiagramNode)
                    {
                        IDiagramNode node = go as IDiagramNode;
                        if (node != (m_multiLinkTool.Flont as GoPort).Node as IDiagramNode)
                        {
                            findNodeList.Add(node);
                        }
                    }
                }
            }

            // The order of this list decides which node is tried first, and the first node that
            // has an eligible port wins.
            findNodeList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            if (m_multiLinkTool.IsLeft == false)
            {
                foreach (IDiagramNode node in findNodeList)
                {
                    for (int index = 0; index < node.LeftPortsCount; ++index)
                    {
                        DiagramPort candidate = node.GetLeftPort(index) as DiagramPort;
                        bool isAdded = false;
                        foreach (DiagramPort tmpPort in m_multiLinkTool.TmpEndPort)
                        {
                            if (candidate == tmpPort)
                            {
                                isAdded = true;
                                break;
                            }
                        }

                        if (isAdded == false)
                        {
                            // Here the half-cell tolerance is divided by DocScale, whereas in the
                            // two methods above it is multiplied by it.
                            if (candidate.CanLinkTo() && dc.X <= candidate.Right + (this.View.GridCellSizeWidth / 2) / this.View.DocScale && candidate.LeftSide == true)
                            {
                                if (port == null)
                                {
                                    port = candidate;
                                }
                                else
                                {
                                    // Among the eligible ports of one node, the one with the
                                    // smallest Location.Y, the topmost, is kept.
                                    if (port.Location.Y > candidate.Location.Y)
                                    {
                                        port = candidate;
                                    }
                                }
                            }
                        }
                    }
                    // The search stops at the first node that gave a port, so ports on nodes later
                    // in the list are not considered.
                    if (port != null)
                    {
                        m_multiLinkTool.TmpEndPort.Add(port);
                        break;
                    }
                }
            }
            else
            {
                foreach (IDiagramNode node in findNodeList)
                {
                    for (int index = 0; index < node.RightPortsCount; ++index)
                    {
                        DiagramPort candidate = node.GetRightPort(index) as DiagramPort;
                        bool isAdded = false;
                        foreach (DiagramPort tmpPort in m_multiLinkTool.TmpEndPort)
                        {
                            if (candidate == tmpPort)
                            {
                                isAdded = true;
                                break;
                            }
                        }

                        if (isAdded == false)
                        {
                            if (candidate.CanLinkFrom() && dc.X >= candidate.Left - (this.View.GridCellSizeWidth / 2) / this.View.DocScale && candidate.LeftSide == false)
                            {
                                if (port == null)
                                {
                                    port = candidate;
                                }
                                else
                                {
                                    if (port.Location.Y > candidate.Location.Y)
                                    {
                                        port = candidate;
                                    }
                                }
                            }
                        }
                    }
                    if (port != null)
                    {
                        m_multiLinkTool.TmpEndPort.Add(port);
                        break;
                    }
                }
            }

            findNodeList.Clear();
            return port;
        }

        protected override void ImitatePort(IGoPort endport, IGoPort iport)
        {
            base.ImitatePort(endport, iport);

            // The tooltip appears only when IsShowTooltip has been set and the imitated port is a
            // DiagramPort.
            if(m_isShowTooltip == true && iport != null)
            {
                DiagramPort port = iport as DiagramPort;
                if (port != null)
                {
                    this.View.DoToolTipObject(port);
                }
            }
        }


    }
}
