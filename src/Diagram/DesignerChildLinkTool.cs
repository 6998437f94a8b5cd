/*
 * Drives one of the parallel links in a multi-port drag. Each instance owns one start port, draws
 * its own rubber-band link, and on release resolves an end port together with the owning
 * DesignerMultiLinkTool. All sibling tools share the owner's TmpEndPort list and PrimaryDC. The
 * tool whose start port is the owner's Primary picks a real port under the pointer first and
 * records it with the drop point. Every later sibling derives its end port from that first pick,
 * looking first on the same node and then on other nodes in a strip running down from the drop
 * point. A sibling asked while the list is still empty gets no port, so the owner must clear the
 * list before each round and ask the primary's tool first.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using Designer.Common;

namespace Designer.Diagram
{
    class DesignerChildLinkTool : DesignerLinkTool
    {
        /// <summary>
        /// Owning multi-link tool. Its TmpEndPort, PrimaryDC, Primary and PortDirection are read
        /// and written here, so every sibling child tool sees the same state.
        /// </summary>
        private DesignerMultiLinkTool m_multiLinkTool;

        /// <summary>
        /// Set only through IsShowTooltip. ImitatePort reads it to decide whether hovering over a
        /// candidate port shows that port's tooltip. The owner turns it on for at most one child,
        /// the one whose start port is the primary.
        /// </summary>
        private bool m_isShowTooltip = false;
        public bool IsShowTooltip
        {
            set { this.m_isShowTooltip = value; }
        }

        /// <summary>
        /// The given port becomes OriginalStartPort. The owner later reads it to offset the pointer
        /// for this child and passes it as the from-port to DoNewLink and DoNoNewLink.
        /// </summary>
        public DesignerChildLinkTool(GoView v, DesignerPort port, DesignerMultiLinkTool parent) : base(v)
        {
            this.m_multiLinkTool = parent;

            this.OriginalStartPort = port;
        }

        /// <summary>
        /// Builds this child's rubber-band link from two temporary ports and a temporary link
        /// between them. Nothing is created when the port is not a DesignerPort, when the view
        /// forbids linking, or when the port can neither start nor end a link.
        /// </summary>
        public override void StartNewLink(IGoPort port, PointF dc)
        {
            DesignerPort startPort = port as DesignerPort;
            if (startPort == null)
            {
                return;
            }

            if (View.CanLinkObjects() == false)
            {
                return;
            }

            // 링크를 작성할수 없는 경우 => Port에서 Link로 작성할 수 없는 조건인지
            if (startPort.CanLinkFrom() == false && startPort.CanLinkTo() == false)
            {
                return;
            }

            // Link를 생성한다.
            if (this.IsValidFromPort(port))
            {
                // When the port can act as a link source, the temporary link runs from the port
                // out to the pointer. Otherwise Forwards is false and the link is built in
                // reverse, so the real port sits at its destination end.
                Forwards = true;

                // The anchored end sits at the port's center and the moving end at the pointer
                // position dc.
                StartPort = CreateTemporaryPort(port, port.GoObject.Center, false, false);
                EndPort = CreateTemporaryPort(port, dc, true, true);
                Link = CreateTemporaryLink(StartPort, EndPort);
            }
            else
            {
                Forwards = false;

                StartPort = CreateTemporaryPort(port, port.GoObject.Center, true, false);
                EndPort = CreateTemporaryPort(port, dc, false, true);
                // The arguments are swapped relative to the forward case, so the link's from-end
                // is the moving port and its to-end is the anchored one.
                Link = CreateTemporaryLink(EndPort, StartPort);
            }
            View.CursorName = "hand";
        }

        /// <summary>
        /// Creates the real link between two DesignerPorts through the view. If either port is not
        /// a DesignerPort, nothing happens and TransactionResult is left as it was.
        /// </summary>
        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            DesignerPort from = fromPort as DesignerPort;
            DesignerPort to = toPort as DesignerPort;

            if (from == null || to == null)
            {
                return;
            }

            IGoLink newlink = null;

            // A start port facing Left is treated as the receiving side, so the link is created
            // from the chosen end port back to it: dragging from a left port of node A to a port
            // of node B yields a link B→A. Every other direction keeps fromPort as the source.
            if (from.Direction == DesignerPortDirection.Left)
            {
                newlink = View.CreateLink(toPort, fromPort);
            }
            else
            {
                newlink = View.CreateLink(fromPort, toPort);
            }

            if (newlink != null)
            {
                // A non-null result marks the transaction as having produced a link. The link is
                // then raised as created and added to the selection, which the owner clears once
                // before the first child links, so all links from one drop end up selected
                // together.
                this.TransactionResult = "New Link";
                View.RaiseLinkCreated(newlink.GoObject);

                View.Selection.Add(newlink.GoObject);

                // A link that lives inside a DesignerGroup is re-inserted among that group's
                // children with InsertAfter and a null anchor, which changes its place in the
                // group's child order.
                if (newlink.GoObject.Parent is DesignerGroup)
                {
                    newlink.GoObject.Parent.InsertAfter(null, newlink.GoObject);
                }
            }
            else
            {
                // No link came back from the view, so no result is reported for this attempt.
                this.TransactionResult = null;
            }
        }

        /// <summary>
        /// Replaces the inherited Stop entirely. It resets the direction and the original ports,
        /// removes the temporary link and both temporary ports from the view if they are still
        /// shown, and nulls them so the next StartNewLink begins from scratch.
        /// </summary>
        public override void Stop()
        {
            View.StopAutoScroll();

            this.Forwards = true;
            this.OriginalStartPort = null;
            this.OriginalEndPort = null;

            if (this.Link != null)
            {
                GoObject view = this.Link.GoObject;
                if (view != null && view.IsInView)
                {
                    view.Remove();
                }
            }
            this.Link = null;

            if (this.StartPort != null)
            {
                GoObject view = this.StartPort.GoObject;
                if (view != null && view.IsInView)
                {
                    view.Remove();
                }
            }
            this.StartPort = null;

            if (this.EndPort != null)
            {
                GoObject view = this.EndPort.GoObject;
                if (view != null && view.IsInView)
                {
                    view.Remove();
                }
            }
            this.EndPort = null;

            // Emptied so that port-validity results cached during this drag are not reused by the
            // next one.
            if (this.ValidPortsCache != null)
            {
                this.ValidPortsCache.Clear();
            }
        }

        /// <summary>
        /// Cancel path: StopTransaction runs first, then base.Stop runs the inherited Stop rather
        /// than the override in this class, and StopTool leaves the tool last.
        /// </summary>
        public override void DoCancelMouse()
        {
            StopTransaction();
            base.Stop();
            StopTool();
        }

        /// <summary>
        /// Chooses the end port for this child. While the owner's TmpEndPort is empty, only the
        /// primary child may pick: it takes the port the base tool finds near dc, stores that port
        /// as TmpEndPort[0] and stores dc as PrimaryDC, and any other child asked at that moment
        /// gets null. Once the list has an entry, every call searches from PrimaryDC instead of its
        /// own dc.
        /// </summary>
        public override IGoPort PickNearestPort(PointF dc)
        {
            IGoPort nearestPort = null;

            if (this.m_multiLinkTool.TmpEndPort.Count <= 0)
            {
                DesignerPort endPort = base.PickNearestPort(dc) as DesignerPort;

                if (endPort != null)
                {
                    // 처음 찾은 포트만 바로 사용. 그 후에는 primary port의 DC을 사용한다.
                    if (this.m_multiLinkTool.Primary == this.OriginalStartPort)
                    {
                        m_multiLinkTool.TmpEndPort.Add(endPort);
                        m_multiLinkTool.PrimaryDC = dc;

                        nearestPort = endPort;
                    }
                }
            }
            else
            {
                // Each successful search appends its result to TmpEndPort, so consecutive siblings
                // receive successive ports instead of the same one.
                nearestPort = getPortFromSameNode(m_multiLinkTool.PrimaryDC.Value);
                if (nearestPort == null)
                {
                    // Other nodes are searched only when the primary end port's node has no free
                    // port left on the same side.
                    nearestPort = getPortFromOtherPort(m_multiLinkTool.PrimaryDC.Value);
                }
            }

            return nearestPort;
        }

        /// <summary>
        /// Walks the ports on the same side of TmpEndPort[0]'s node, in the node's index order. It
        /// returns the first port that lies past TmpEndPort[0], is not already in TmpEndPort,
        /// accepts incoming links and faces the same way. "Past" means a greater Y for Left and
        /// Right, a greater X for Top and Bottom. The winner is appended to TmpEndPort, and null is
        /// returned when the node is not a DesignerNode or no port qualifies.
        /// </summary>
        private IGoPort getPortFromSameNode(PointF dc)
        {
            IGoPort nearestPort = null;

            // Port를 끌고간 Port가 소속된 Node의 모든 Port 중 좌표값이 적절한 Port를 찾는다.
            DesignerPort primaryEndPort = this.m_multiLinkTool.TmpEndPort[0];
            DesignerNode primaryEndPortNode = primaryEndPort.Node as DesignerNode;

            if (primaryEndPortNode == null)
            {
                return nearestPort;
            }

            switch (primaryEndPort.Direction)
            {
                case DesignerPortDirection.Left:
                    for (int i = 0; i < primaryEndPortNode.LeftPortsCount; i++)
                    {
                        DesignerPort curTraverseEndPort = primaryEndPortNode.GetLeftPort(i);
                        // Example: with TmpEndPort[0] at Y=40 and left ports listed at Y 20, 40,
                        // 60 and 80, this test skips 20 and 40, and 60 is taken if it passes the
                        // remaining checks.
                        if (primaryEndPort.Location.Y >= curTraverseEndPort.Location.Y)
                        {
                            continue;
                        }

                        // Ports already handed to earlier siblings in this round are skipped, so
                        // no two children end on the same port.
                        if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                        {
                            continue;
                        }

                        if (curTraverseEndPort.CanLinkTo() == false)
                        {
                            continue;
                        }

                        if (curTraverseEndPort.Direction != primaryEndPort.Direction)
                        {
                            continue;
                        }

                        nearestPort = curTraverseEndPort;
                        this.m_multiLinkTool.TmpEndPort.Add(curTraverseEndPort);
                        break;
                    }
                    break;
                // Top and Bottom sides compare X instead of Y, picking the next qualifying port
                // further right.
                case DesignerPortDirection.Top:
                    for (int i = 0; i < primaryEndPortNode.TopPortsCount; i++)
                    {
                        DesignerPort curTraverseEndPort = primaryEndPortNode.GetTopPort(i);
                        if (primaryEndPort.Location.X >= curTraverseEndPort.Location.X)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                        {
                            continue;
                        }

                        if (curTraverseEndPort.CanLinkTo() == false)
                        {
                            continue;
                        }

                        if (curTraverseEndPort.Direction != primaryEndPort.Direction)
                        {
                            continue;
                        }

                        nearestPort = curTraverseEndPort;
                        this.m_multiLinkTool.TmpEndPort.Add(curTraverseEndPort);
                        break;
                    }
                    break;
                case DesignerPortDirection.Right:
                    for (int i = 0; i < primaryEndPortNode.RightPortsCount; i++)
                    {
                        DesignerPort curTraverseEndPort = primaryEndPortNode.GetRightPort(i);
                        if (primaryEndPort.Location.Y >= curTraverseEndPort.Location.Y)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                        {
                            continue;
                        }

                        if (curTraverseEndPort.CanLinkTo() == false)
                        {
                            continue;
                        }

                        if (curTraverseEndPort.Direction != primaryEndPort.Direction)
                        {
                            continue;
                        }

                        nearestPort = curTraverseEndPort;
                        this.m_multiLinkTool.TmpEndPort.Add(curTraverseEndPort);
                        break;
                    }
                    break;
                case DesignerPortDirection.Bottom:
                    for (int i = 0; i < primaryEndPortNode.BottomPortsCount; i++)
                    {
                        DesignerPort curTraverseEndPort = primaryEndPortNode.GetBottomPort(i);
                        if (primaryEndPort.Location.X >= curTraverseEndPort.Location.X)
                        {
                            continue;
                        }

                        if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                        {
                            continue;
                        }

                        if (curTraverseEndPort.CanLinkTo() == false)
                        {
                            continue;
                        }

                        if (curTraverseEndPort.Direction != primaryEndPort.Direction)
                        {
                            continue;
                        }

                        nearestPort = curTraverseEndPort;
                        this.m_multiLinkTool.TmpEndPort.Add(curTraverseEndPort);
                        break;
                    }
                    break;
            }

            return nearestPort;
        }

        /// <summary>
        /// Searches other nodes for the next end port. A strip is built from dc (PrimaryDC in
        /// practice) down to the document height, and the picked objects are flattened by
        /// GetPortNodes, which leaves out the primary end port's node. The nodes are then sorted
        /// and tried in order; the first node that yields a qualifying port supplies the result,
        /// and that port is appended to TmpEndPort. Returns null when nothing qualifies.
        /// </summary>
        private IGoPort getPortFromOtherPort(PointF dc)
        {
            DesignerPort nearestPort = null;

            float gravity = View.PortGravity;
            // Extra horizontal offset that moves the Left and Right strips away from the drop
            // point. Like the gravity, it is divided by DocScale before being used as a document
            // distance.
            int portZeroValue = 10;

            // 확인영역 생성
            RectangleF boundrect = RectangleF.Empty;
            if (m_multiLinkTool.PortDirection == DesignerPortDirection.Left)
            {
                // Example with PortGravity 20, DocScale 2 and dc (100, 50): the Left strip starts
                // at X = 100 − (20 + 10)/2 = 85 and is 20/2 = 10 wide. It therefore covers X
                // 85–95, beginning at Y 50 and DocumentSize.Height tall.
                boundrect = new RectangleF(dc.X - (float)((gravity + portZeroValue) / View.DocScale), dc.Y, (float)(gravity / View.DocScale), View.DocumentSize.Height);
            }
            else if (m_multiLinkTool.PortDirection == DesignerPortDirection.Right)
            {
                // With the same numbers the Right strip starts at X = 100 + 10/2 = 105 and covers
                // X 105–115.
                boundrect = new RectangleF(dc.X + (float)(portZeroValue / View.DocScale), dc.Y, (float)(gravity / View.DocScale), View.DocumentSize.Height);
            }
            else
            {
                // Any other or unset PortDirection gets a strip of the same width starting exactly
                // at dc.X, with no offset.
                boundrect = new RectangleF(dc.X, dc.Y, (float)(View.PortGravity / View.DocScale), View.DocumentSize.Height);
            }

            // Candidates are measured against TmpEndPort[0], the port the primary child picked,
            // not against the previous sibling's result.
            DesignerPort primaryPort = m_multiLinkTool.TmpEndPort[0];

            // Only objects whose bounds intersect the strip are picked, capped at the view's
            // selection limit.
            IGoCollection objs = View.PickObjectsInRectangle(true, true, boundrect, GoPickInRectangleStyle.SelectableOnlyIntersectsBounds, new GoCollection(), View.MaximumSelectionCount);
            List<DesignerNode> nodeList = GetPortNodes(primaryPort, objs);
            if (nodeList == null)
            {
                return nearestPort;
            }

            // Nodes are ordered with CompareLocation's PRIORITY_TOP_ASCENDING mode. The first node
            // in that order with a qualifying port wins, even if a later node has a closer one.
            nodeList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            switch (primaryPort.Direction)
            {
                #region MyRegion
                // Left: among one node's left ports that lie below TmpEndPort[0], are free, accept
                // links and face Left, the one with the smallest Y is kept. For example,
                // qualifying ports at Y 90 and 70 give 70.
                case DesignerPortDirection.Left:
                    foreach (DesignerNode traverseNode in nodeList)
                    {
                        for (int i = 0; i < traverseNode.LeftPortsCount; i++)
                        {
                            DesignerPort curTraverseEndPort = traverseNode.GetLeftPort(i);
                            if (primaryPort.Location.Y >= curTraverseEndPort.Location.Y)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                            {
                                continue;
                            }

                            if (curTraverseEndPort.CanLinkTo() == false)
                            {
                                continue;
                            }

                            if (curTraverseEndPort.Direction != primaryPort.Direction)
                            {
                                continue;
                            }

                            if (nearestPort == null)
                            {
                                nearestPort = curTraverseEndPort;
                            }
                            else
                            {
                                if (nearestPort.Location.Y > curTraverseEndPort.Location.Y)
                                {
                                    nearestPort = curTraverseEndPort;
                                }
                            }
                        }

                        // The first node in sorted order that yields a port ends the search, and
                        // that port is recorded in TmpEndPort.
                        if (nearestPort != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(nearestPort);
                            break;
                        }
                    }
                    break;
                // Top: the inner loop stops at the first qualifying top port (greater X than
                // TmpEndPort[0], free, linkable, same side), so within a node the port taken is
                // the first in index order.
                case DesignerPortDirection.Top:
                    foreach (DesignerNode traverseNode in nodeList)
                    {
                        for (int i = 0; i < traverseNode.TopPortsCount; i++)
                        {
                            DesignerPort curTraverseEndPort = traverseNode.GetTopPort(i);
                            if (primaryPort.Location.X >= curTraverseEndPort.Location.X)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                            {
                                continue;
                            }

                            if (curTraverseEndPort.CanLinkTo() == false)
                            {
                                continue;
                            }

                            if (curTraverseEndPort.Direction != primaryPort.Direction)
                            {
                                continue;
                            }

                            if (nearestPort == null)
                            {
                                nearestPort = curTraverseEndPort;
                            }
                            else
                            {
                                if (nearestPort.Location.X <= curTraverseEndPort.Location.X)
                                {
                                    // nothing
                                }
                                else
                                {
                                    nearestPort = curTraverseEndPort;
                                }
                            }
                            break;
                        }

                        if (nearestPort != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(nearestPort);
                            break;
                        }
                    }
                    break;
                // Right applies Left's Y tests, but like Top it takes the first qualifying port in
                // index order because of the break after a match.
                case DesignerPortDirection.Right:
                    foreach (DesignerNode traverseNode in nodeList)
                    {
                        for (int i = 0; i < traverseNode.RightPortsCount; i++)
                        {
                            DesignerPort curTraverseEndPort = traverseNode.GetRightPort(i);
                            if (primaryPort.Location.Y >= curTraverseEndPort.Location.Y)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                            {
                                continue;
                            }

                            if (curTraverseEndPort.CanLinkTo() == false)
                            {
                                continue;
                            }

                            if (curTraverseEndPort.Direction != primaryPort.Direction)
                            {
                                continue;
                            }

                            if (nearestPort == null)
                            {
                                nearestPort = curTraverseEndPort;
                            }
                            else
                            {
                                if (nearestPort.Location.Y <= curTraverseEndPort.Location.Y)
                                {
                                    // nothing
                                }
                                else
                                {
                                    nearestPort = curTraverseEndPort;
                                }
                            }
                            break;
                        }

                        if (nearestPort != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(nearestPort);
                            break;
                        }
                    }
                    break;
                // Bottom mirrors Top: X must exceed TmpEndPort[0]'s X, and the first qualifying
                // bottom port in index order is taken.
                case DesignerPortDirection.Bottom:
                    foreach (DesignerNode traverseNode in nodeList)
                    {
                        for (int i = 0; i < traverseNode.BottomPortsCount; i++)
                        {
                            DesignerPort curTraverseEndPort = traverseNode.GetBottomPort(i);
                            if (primaryPort.Location.X >= curTraverseEndPort.Location.X)
                            {
                                continue;
                            }

                            if (this.m_multiLinkTool.TmpEndPort.Contains(curTraverseEndPort))
                            {
                                continue;
                            }

                            if (curTraverseEndPort.CanLinkTo() == false)
                            {
                                continue;
                            }

                            if (curTraverseEndPort.Direction != primaryPort.Direction)
                            {
                                continue;
                            }

                            if (nearestPort == null)
                            {
                                nearestPort = curTraverseEndPort;
                            }
                            else
                            {
                                if (nearestPort.Location.X <= curTraverseEndPort.Location.X)
                                {
                                    // nothing
                                }
                                else
                                {
                                    nearestPort = curTraverseEndPort;
                                }
                            }
                            break;
                        }

                        if (nearestPort != null)
                        {
                            this.m_multiLinkTool.TmpEndPort.Add(nearestPort);
                            break;
                        }
                    }
                    break;
                #endregion
            }

            return nearestPort;
        }

        /// <summary>
        /// Flattens picked objects into the DesignerNodes whose ports may be searched, leaving out
        /// the node that owns primaryEndPort. An ISignalPortSupportedNode contributes its internal
        /// nodes instead of itself; that test comes first, so it applies even to objects that are
        /// also DesignerNodes. A DesignerGroup is searched recursively as a collection, and any
        /// other object is ignored. Returns null only when an argument is null; otherwise it
        /// returns a list, possibly empty.
        /// </summary>
        protected List<DesignerNode> GetPortNodes(DesignerPort primaryEndPort, IGoCollection objs)
        {
            if (primaryEndPort == null || objs == null)
            {
                return null;
            }

            List<DesignerNode> retNodeList = new List<DesignerNode>();

            foreach (GoObject traverseNode in objs)
            {
                // base노드마저 노드에 하위 노드가 있는 경우를 ISignalPortSupportedNode로 처리한다. ex)SCU Node
                if (traverseNode is ISignalPortSupportedNode)
                {
                    ISignalPortSupportedNode signalNode = traverseNode as ISignalPortSupportedNode;
                    foreach (DesignerNode internalNode in signalNode.GetInternalNodes())
                    {
                        if (internalNode == primaryEndPort.Node as DesignerNode)
                        {
                            continue;
                        }

                        retNodeList.Add(internalNode);
                    }
                }
                else if (traverseNode is DesignerNode)
                {
                    DesignerNode curNode = traverseNode as DesignerNode;

                    if (curNode == primaryEndPort.Node as DesignerNode)
                    {
                        continue;
                    }

                    retNodeList.Add(curNode);
                }
                else if (traverseNode is DesignerGroup)
                {
                    DesignerGroup curGroup = traverseNode as DesignerGroup;
                    // This recursive call passes non-null arguments, so it always returns a list
                    // and AddRange never receives null.
                    retNodeList.AddRange(GetPortNodes(primaryEndPort, curGroup));
                }
            }

            return retNodeList;
        }

        /// <summary>
        /// Runs the base ImitatePort for the temporary end port. Then, only for the child the owner
        /// flagged, it shows the candidate port's tooltip, so a multi-port drag shows at most one
        /// tooltip.
        /// </summary>
        protected override void ImitatePort(IGoPort endport, IGoPort iport)
        {
            base.ImitatePort(endport, iport);

            if (m_isShowTooltip && iport != null)
            {
                DesignerPort designerPort = iport as DesignerPort;

                if (designerPort != null)
                {
                    View.DoToolTipObject(designerPort);
                }
            }
        }
    }
}
