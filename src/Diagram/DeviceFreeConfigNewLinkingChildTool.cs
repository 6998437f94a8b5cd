/*
 * Limits a child linking tool so that links are drawn only between ports whose nodes share the
 * same enclosing group. It also narrows the candidate endpoints offered during linking to objects
 * in that group. IsValidLink rejects mismatched groups before deferring to the base check, and
 * GetPortObjects walks a collection and descends into nested groups.
 */
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing.Drawing2D;
using Northwoods.Go.Draw;
using System.Windows.Forms;

namespace Designer.Diagram {
    class DeviceFreeConfigNewLinkingChildTool : DesignerNewLinkingChildTool{
        public DeviceFreeConfigNewLinkingChildTool(GoView view, DesignerPort port, DesignerNewLinkingMultiTool multiLinkTool )
            :base( view, port, multiLinkTool )  {}

        /// <summary>
        /// When either port is null the group checks are skipped and the base class decides; ports
        /// that are not DesignerPort are rejected outright.
        /// </summary>
        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            if (fromPort != null && toPort != null) {
                DesignerPort fromPort_ = fromPort as DesignerPort;
                DesignerPort toPort_ = toPort as DesignerPort;

                if ( fromPort_ == null || toPort_ == null ) {
                    return false;
                }

                // Groupに配置されたポートであるか
                if (fromPort_.Parent == null || toPort_.Parent == null) {
                    return false;
                }

                // ポートは同じGroupに配置されていなければならない
                if (fromPort_.Parent.Parent != toPort_.Parent.Parent) {
                    return false;
                }
            }

            return base.IsValidLink(fromPort, toPort);
        }

        /// <summary>
        /// Returns null on null input, otherwise a list of nodes and groups whose parent is the
        /// start port's enclosing group, excluding the start port's own node or group; nested
        /// groups are searched with the same parent filter before the group itself is added.
        /// </summary>
        protected override List<IDesignerNode> GetPortObjects(DesignerPort primaryEndPort, IGoCollection objs) {
            if ( primaryEndPort == null ||
                 objs == null ) {
                return null;
            }

            List<IDesignerNode> nodeList = new List<IDesignerNode>();

            foreach (GoObject obj in objs) {
                // 接続対象を制限
                if (primaryEndPort.Parent.Parent != obj.Parent) {
                    continue;
                }

                if (obj is DesignerNode) {
                    DesignerNode designerNode = obj as DesignerNode;
                    if (designerNode != primaryEndPort.Node as DesignerNode) {
                        nodeList.Add(designerNode);
                    }
                }
                else if (obj is DesignerGroup) {
                    DesignerGroup designerGroup = obj as DesignerGroup;
                    nodeList.AddRange(GetPortObjects(primaryEndPort, designerGroup));

                    if (designerGroup != primaryEndPort.Node as DesignerGroup) {
                        nodeList.Add(designerGroup);
                    }
                }
            }

            return nodeList;
        }

    }
}
