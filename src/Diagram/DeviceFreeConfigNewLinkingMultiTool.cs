using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go.Draw;
using System.Windows.Forms;
using Designer.Sequence;

namespace Designer.Diagram {
    class DeviceFreeConfigNewLinkingMultiTool :DesignerNewLinkingMultiTool {
        public DeviceFreeConfigNewLinkingMultiTool(GoView view)
            :base(view) {}

        /// <summary>
        /// Factory hook so each port in a multi-link gesture gets the group-restricted child tool.
        /// </summary>
        protected override DesignerNewLinkingChildTool CreateChildLinkTool( GoView view, DesignerPort port) {
            return new DeviceFreeConfigNewLinkingChildTool( view, port, this );
        }

        /// <summary>
        /// このツールを用いて開始が可能であるか
        /// </summary>
        public override bool CanStart()
        {
            // Linking is refused on any view that is not a DeviceFreeConfigDrawView.
            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if ( drawView == null ) {
                return false;
            }

            bool res = true;

            if ( !drawView.CanLinkObjects() ) {
                res = false;
            }

            // 開始ポートが保護されているGroup上にある場合、False
            if ( res ) {
                // If nothing is picked the cast yields null, and CanStartPort accepts null, so
                // pressing on empty space is not blocked here.
                DesignerPort fromPort = this.PickPort(this.FirstInput.DocPoint) as DesignerPort;

                if ( !CanStartPort(fromPort) ) {
                    res = false;
                }
            }

            // 開始ポートが保護されているGroup上にある場合、False
            if (res) {
                // Objects in the selection that are not ports become null through the cast and
                // pass; the loop stops at the first port on a protected block.
                foreach (GoObject obj in drawView.Selection) {
                    if ( !CanStartPort(obj as DesignerPort) ) {
                        res = false;
                        break;
                    }
                }
            }

            if ( res ) {
                // The base check runs only when every local check has passed.
                res = base.CanStart();
            }

            return res;
        }

        /// <summary>
        /// ポートが開始可能であるか。
        /// </summary>
        protected bool CanStartPort( DesignerPort port ){
            // Returns false only when the port's parent node sits directly in a ComponentBlock
            // whose Protect flag is set; a null port, a port without a parent, or any other
            // grandparent all return true.
            if (port == null) {
                return true;
            }

            GoGroup group = port.Parent;
            if (group == null) {
                return true;
            }

            ComponentBlock block = group.Parent as ComponentBlock;
            if ( block == null ) {
                return true;
            }

            if ( block.Protect ) {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Builds the request for all child tools at once; nothing is sent when the view is the
        /// wrong type or its DeviceStatus is "online".
        /// </summary>
        protected override void NewLink(System.Drawing.Point pos){
            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if ( drawView == null ) {
                return;
            }
            if (drawView.DeviceStatus == "online") {
                return;
            }

            // pos arrives in view coordinates; the port searches below work in document
            // coordinates.
            PointF dc = View.ConvertViewToDoc(pos);

            TmpEndPort.Clear();

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

            foreach (DesignerNewLinkingChildTool linkChildTool in m_linkToolList) {
                Port fromPort = linkChildTool.OriginalStartPort as Port;
                if ( fromPort == null ) {
                    continue;
                }

                // Each start port is displaced by the same vector as the drop point from the
                // primary's location: target = dc - (Primary - fromPort). Example: fromPort
                // (10,20), Primary (50,20), drop (100,60) gives diff (40,0) and a search point of
                // (60,60).
                PointF originalFromLocation = fromPort.Location;
                PointF originalToLocation = this.Primary.Location;
                PointF diffFromTo = new PointF(originalToLocation.X - originalFromLocation.X, originalToLocation.Y - originalFromLocation.Y);

                PointF diffLocation = new PointF(dc.X - diffFromTo.X, dc.Y - diffFromTo.Y);

                // A child whose search point has no port nearby is skipped; the others still
                // produce entries.
                Port toPort = linkChildTool.PickNearestPort(diffLocation) as Port;
                if (toPort == null) {
                    continue;
                }

                Port linkFromPort = null;
                Port linkToPort = null;
                // For a left-facing start port the picked port becomes the link's from end, so the
                // request always names from_port and to_port in link direction rather than drag
                // direction.
                if (fromPort.Direction == DesignerPortDirection.Left) {
                    linkFromPort = toPort;
                    linkToPort = fromPort;
                }
                else {
                    linkFromPort = fromPort;
                    linkToPort = toPort;
                }

                Dictionary<string, object> linkMap = new Dictionary<string, object>();
                linkMap.Add("from_port", linkFromPort);
                linkMap.Add("to_port", linkToPort);
                vals.Add(linkMap);

                // コンポーネントのリンクを見る
                ProcessorComponentNode fromComponentNode = null;
                // Component entries are produced only when the from end traces back to a port on a
                // ProcessorComponentNode; one entry is added for each component port reachable
                // from the to end.
                Port fromSrcPort = drawView.SearchFromConnectedComponentPort(linkFromPort);
                if ( fromSrcPort != null ) {
                    fromComponentNode = fromSrcPort.ParentNode as ProcessorComponentNode;
                    if ( fromComponentNode != null ) {
                        List<Port> searchedToPorts = drawView.SearchToConnectedComponentPort(linkToPort);
                        foreach ( Port searchedToPort in searchedToPorts ) {
                            ProcessorComponentNode toComponentNode = searchedToPort.ParentNode as ProcessorComponentNode;
                            if ( toComponentNode != null ) {
                                Dictionary<string, object> componentLink = new Dictionary<string, object>();
                                componentLink.Add("from_cpt", fromComponentNode.ComponentAddress );
                                componentLink.Add("from_cpt_port", fromSrcPort.PortID );
                                componentLink.Add("to_cpt", toComponentNode.ComponentAddress );
                                componentLink.Add("to_cpt_port", searchedToPort.PortID );
                                vals.Add(componentLink);
                            }
                        }

                        // デバイスがリンクした場合の情報を作る
                        if (drawView.DuplicatePortLabelViewController.LinkPortLabeling &&
                            drawView.Layer == "Audio") {
                            Dictionary<Port, string> duplicatePortMap = new Dictionary<Port, string>();
                            string searchLabel = string.Empty;

                            // ポートラベル名検索
                            if (fromPort.Parent is ProcessorComponentNode) {
                                ProcessorComponentNode processorComponentNode = fromPort.Parent as ProcessorComponentNode;
                                if (fromPort.Direction == DesignerPortDirection.Left) {
                                    drawView.DuplicatePortLabelViewController.GetPortsFromDuplicatePortLabelToLeft(processorComponentNode, ref searchLabel, fromPort);
                                }
                                else {
                                    drawView.DuplicatePortLabelViewController.GetPortsFromDuplicatePortLabelToRight(processorComponentNode, ref searchLabel, fromPort);
                                }
                            }
                            else {
                                searchLabel = fromPort.Label.Text;
                            }

                            // ポートラベル取得
                            if (fromPort.Direction == DesignerPortDirection.Left) {
                                drawView.DuplicatePortLabelViewController.GetDuplicatePortLabelToLeftForAddLink(toPort, searchLabel, ref duplicatePortMap);
                            }
                            else {
                                drawView.DuplicatePortLabelViewController.GetDuplicatePortLabelToRightForAddLink(toPort, searchLabel, ref duplicatePortMap);
                            }

                            // Each entry in duplicatePortMap becomes a relabel map holding the
                            // port, its new label and its current label text.
                            foreach (KeyValuePair<Port, string> kvp in duplicatePortMap) {
                                Dictionary<string, object> linkDuplicatePortLabelMap = new Dictionary<string, object>();
                                linkDuplicatePortLabelMap.Add("obj", kvp.Key);
                                linkDuplicatePortLabelMap.Add("new:label", kvp.Value);
                                linkDuplicatePortLabelMap.Add("label", kvp.Key.Label.Text);
                                vals.Add(linkDuplicatePortLabelMap);
                            }
                        }
                    }
                }

            }

            // The key identifies sheet and device; the request is sent even if vals ended up empty
            // because no child found a target port.
            Dictionary<string, object> newLinkingMultiToolkey = new Dictionary<string, object>();
            newLinkingMultiToolkey.Add("sheet_uniq_id", drawView.UniqueID);
            newLinkingMultiToolkey.Add("dev_uniq_id", drawView.DeviceUID);
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add", newLinkingMultiToolkey, vals, drawView);

            if (drawView != null) {
                drawView.SelectObject();
            }
            return;
        }
    }
}
