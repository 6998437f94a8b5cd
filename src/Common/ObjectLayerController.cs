/*
 * Changes the drawing order of diagram objects. BringToFront moves the object to the end of its
 * parent's children, or of its layer when it has no parent. It then repeats that move for every
 * ancestor, so the whole chain rises above its siblings. SendToBack moves a top-level object to
 * the start of its layer. When the parent is a DesignerNode or DesignerGroup, it places a child
 * directly after that parent's Icon. Both methods always return true.
 */
using System.Drawing;

using Northwoods.Go;

using Designer.Diagram;

namespace Designer.Common
{
    // Layerの管理を行うクラス
    internal class ObjectLayerController
    {
        // 操作対象を前面に持ってくる
        public static bool BringToFront(GoObject obj)
        {
            GoObject target = obj;

            if (null == target.Parent)
            {
                if (null != target.Layer)
                {
                    target.Layer.MoveAfter(null, target);
                }
            }
            else
            {
                target.Parent.InsertAfter(null, target);

                // Raising only the target would leave it hidden when its group sits behind a
                // sibling group, so each ancestor is raised within its own parent and the
                // outermost one within its layer.
                GoObject parent = target.Parent;
                while (null != parent)
                {
                    if (null != parent.Parent)
                    {
                        parent.Parent.InsertAfter(null, parent);
                    }
                    else if (null != parent.Layer)
                    {
                        parent.Layer.MoveAfter(null, parent);
                    }

                    parent = parent.Parent;
                }
            }

            return true;
        }

        // 操作対象を背面に持ってくる
        public static bool SendToBack(GoObject obj)
        {
            GoObject target = obj;

            if (null == target.Parent)
            {
                if (null != target.Layer)
                {
                    target.Layer.MoveBefore(null, target);
                }
            }
            else
            {
                GoObject parent = target.Parent;

                // For nodes and groups the child is placed right after the Icon, so it stays drawn
                // above the icon while going behind the other children.
                if (parent is DesignerNode)
                {
                    parent = (parent as DesignerNode).Icon;
                }
                else if(parent is DesignerGroup)
                {
                    parent = (parent as DesignerGroup).Icon;
                }

                target.Parent.InsertAfter(parent, target);
            }

            return true;
        }
    }
}
