using System;
using Northwoods.Go;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Base of the diagram's wiring tools (MultiLinkTool and the per-wire LinkTool): the library's
    /// new-link tool working on a DiagramView, plus the port label helpers the wiring uses
    /// ("Label Ports": a new wire hands the label of the port it started from on to the port it
    /// ends at).
    /// </summary>
    [Serializable]
    public class BaseLinkTool : GoToolLinkingNew
    {
        public BaseLinkTool(GoView view)
            : base(view)
        {
        }

        /// <summary>
        /// The diagram view the tool works on.
        /// </summary>
        public new DiagramView View
        {
            get { return base.View as DiagramView; }
        }

        /// <summary>
        /// The port whose label port gives the sound flow label (the channel's SfsLblUse): a port
        /// of the same node on the side the channel names, at SfsLblUseNo, or the port itself.
        /// Null when the named port does not exist.
        /// </summary>
        public static DiagramPort GetPortLabelPorts(DiagramPort port)
        {
            if (port == null || port.Channel == null)
            {
                return port;
            }
            IDiagramNode node = port.Parent as IDiagramNode;
            if (node == null)
            {
                return port;
            }
            Channel ch = port.Channel;
            if (ch.SfsLblUse == (short)GlobalDefine.SfsLblUseName.Left && !port.LeftSide)
            {
                return ch.SfsLblUseNo >= 0 && ch.SfsLblUseNo < node.LeftPortsCount ? node.GetLeftPort(ch.SfsLblUseNo) as DiagramPort : null;
            }
            if (ch.SfsLblUse == (short)GlobalDefine.SfsLblUseName.Right && port.LeftSide)
            {
                return ch.SfsLblUseNo >= 0 && ch.SfsLblUseNo < node.RightPortsCount ? node.GetRightPort(ch.SfsLblUseNo) as DiagramPort : null;
            }
            return port;
        }

        /// <summary>
        /// With Label Ports on, the port a new wire ends at takes the label of the port it was
        /// drawn from (the to-port when the wire was drawn from an input, isLeft), when that one
        /// has a label and the other's differs.
        /// </summary>
        protected void LabelPorts(IGoPort fromPort, IGoPort toPort, bool isLeft)
        {
            if (!GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts)
            {
                return;
            }
            DiagramPort source = (isLeft ? toPort : fromPort) as DiagramPort;
            DiagramPort target = (isLeft ? fromPort : toPort) as DiagramPort;
            if (source == null || target == null || source.Info == null || target.Info == null)
            {
                return;
            }
            if (source.Info.Label == string.Empty || source.Info.Label == target.Info.Label)
            {
                return;
            }
            if (Utility.isProtectedObject(target))
            {
                return;
            }
            target.Info.SetLabel(source.Info.Label);
        }
    }
}
