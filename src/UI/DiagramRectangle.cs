/*
 * Clamps an interactive resize before the base resize runs, then writes the new size back to the
 * owning node's info when the drag finishes. One helper moves the dragged point for top and left
 * handles so it stays within the view's minimum location. The other caps width and height for
 * right and bottom handles against the view's maximum location. When the grandparent is a
 * DiagramUserBlockNode, both also keep the rectangle within that block's icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Northwoods.Go;

using Designer.Core;

namespace Designer.UI
{
    [Serializable]
    public class DiagramRectangle : GoRectangle
    {
        /// <summary>
        /// It is shared and writable; being a struct, its current value is copied into each new
        /// instance's m_minSize.
        /// </summary>
        public static SizeF DEFAULT_MIN_SIZE = new SizeF(10, 10);

        /// <summary>
        /// Every base resize uses this minimum in place of the one the caller passes.
        /// </summary>
        private SizeF m_minSize = DEFAULT_MIN_SIZE;
        public SizeF MinimumSize
        {
            get { return m_minSize; }
            set { m_minSize = value; }
        }

        // 리사이징 시 연산로직
        private PointF GetNewPointForDoResize(PointF newPoint, int whichHandle)
        {
            // TopLeft clamps X and Y, TopRight and MiddleTop only Y, BottomLeft and MiddleLeft
            // only X; any other handle passes through this step unchanged.
            PointF result = newPoint;

            switch (whichHandle)
            {
                case GoObject.TopLeft:
                    {
                        if (result.X < DesignerDefVal.VIEW_MIN_LOCATION.X) result.X = DesignerDefVal.VIEW_MIN_LOCATION.X;
                        if (result.Y < DesignerDefVal.VIEW_MIN_LOCATION.Y) result.Y = DesignerDefVal.VIEW_MIN_LOCATION.Y;
                        break;
                    }
                case GoObject.TopRight:
                case GoObject.MiddleTop:
                    {
                        if (result.Y < DesignerDefVal.VIEW_MIN_LOCATION.Y) result.Y = DesignerDefVal.VIEW_MIN_LOCATION.Y;
                        break;
                    }
                case GoObject.BottomLeft:
                case GoObject.MiddleLeft:
                    {
                        if (result.X < DesignerDefVal.VIEW_MIN_LOCATION.X) result.X = DesignerDefVal.VIEW_MIN_LOCATION.X;
                        break;
                    }
                default: break;
            }

            if (Parent == null) return result;

            // Inside a user block, X stays at least 10 right of the icon's left edge and Y no
            // higher than its top: with icon X 50, a dragged X of 55 becomes 60, while 65 is kept.
            DiagramUserBlockNode usrBlk = Parent.Parent as DiagramUserBlockNode;
            if (usrBlk == null) return result;
            switch (whichHandle)
            {
                case GoObject.TopLeft:
                    {
                        if (result.X - 10f < usrBlk.Icon.Bounds.X)
                        {
                            result.X = usrBlk.Icon.Bounds.X;
                            result.X += 10f;
                        }
                        if (result.Y < usrBlk.Icon.Bounds.Y) result.Y = usrBlk.Icon.Bounds.Y;
                        break;
                    }
                case GoObject.TopRight:
                case GoObject.MiddleTop:
                    {
                        if (result.Y < usrBlk.Icon.Bounds.Y) result.Y = usrBlk.Icon.Bounds.Y;
                        break;
                    }
                case GoObject.BottomLeft:
                case GoObject.MiddleLeft:
                    {
                        if (result.X - 10f < usrBlk.Icon.Bounds.X)
                        {
                            result.X = usrBlk.Icon.Bounds.X;
                            result.X += 10f;
                        }
                        break;
                    }
                default: break;
            }

            return result;
        }

        // 리사이징 시 연산로직
        private SizeF GetMaxSizeForDoResize(PointF newPoint, int whichHandle)
        {
            // Starts at the object maximum and lowers a side only when the point passes the view's
            // maximum location, capping it at the distance from Location: view max X 1000,
            // Location.X 900 and a point at 1050 give width at most 100.
            SizeF result = DesignerDefVal.OBJECT_MAX_SIZE;

            switch (whichHandle)
            {
                case GoObject.TopRight:
                case GoObject.MiddleRight:
                    {
                        if (newPoint.X > DesignerDefVal.VIEW_MAX_LOCATION.X) result.Width = Math.Min(result.Width, DesignerDefVal.VIEW_MAX_LOCATION.X - Location.X);
                        break;
                    }
                case GoObject.BottomLeft:
                case GoObject.MiddleBottom:
                    {
                        if (newPoint.Y > DesignerDefVal.VIEW_MAX_LOCATION.Y) result.Height = Math.Min(result.Height, DesignerDefVal.VIEW_MAX_LOCATION.Y - Location.Y);
                        break;
                    }
                case GoObject.BottomRight:
                    {
                        if (newPoint.X > DesignerDefVal.VIEW_MAX_LOCATION.X) result.Width = Math.Min(result.Width, DesignerDefVal.VIEW_MAX_LOCATION.X - Location.X);
                        if (newPoint.Y > DesignerDefVal.VIEW_MAX_LOCATION.Y) result.Height = Math.Min(result.Height, DesignerDefVal.VIEW_MAX_LOCATION.Y - Location.Y);
                        break;
                    }
                default: break;
            }

            if (Parent == null) return result;

            // Inside a user block, the right edge stays 10 short of the icon's right edge and the
            // bottom stops at its bottom: icon right 300, Location.X 200 and a point at 295 give
            // width at most 300 - 210 = 90.
            DiagramUserBlockNode usrBlk = Parent.Parent as DiagramUserBlockNode;
            if (usrBlk == null) return result;
            switch (whichHandle)
            {
                case GoObject.TopRight:
                case GoObject.MiddleRight:
                    {
                        if (newPoint.X + 10f > usrBlk.Icon.Bounds.Right) result.Width = Math.Min(result.Width, usrBlk.Icon.Bounds.Right - (Location.X + 10f));
                        break;
                    }
                case GoObject.BottomLeft:
                case GoObject.MiddleBottom:
                    {
                        if (newPoint.Y > usrBlk.Icon.Bounds.Bottom) result.Height = Math.Min(result.Height, usrBlk.Icon.Bounds.Bottom - (Location.Y));
                        break;
                    }
                case GoObject.BottomRight:
                    {
                        if (newPoint.X + 10f > usrBlk.Icon.Bounds.Right) result.Width = Math.Min(result.Width, usrBlk.Icon.Bounds.Right - (Location.X + 10f));
                        if (newPoint.Y > usrBlk.Icon.Bounds.Bottom) result.Height = Math.Min(result.Height, usrBlk.Icon.Bounds.Bottom - (Location.Y));
                        break;
                    }
                default: break;
            }

            return result;
        }

        // 리사이징 시 호출
        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            // 리사이징 시 연산로직 호출
            newPoint = GetNewPointForDoResize(newPoint, whichHandle);
            // The caller's maximum is discarded and replaced by these caps.
            max = GetMaxSizeForDoResize(newPoint, whichHandle);

            base.DoResize(view, origRect, newPoint, whichHandle, evttype, m_minSize, max);

            // The new size is compared with the parent's stored info only on the Finish step;
            // earlier drag steps change just the shape.
            if (evttype == GoInputState.Finish)
            {
                int subHint;
                // User-block parents are excluded. Otherwise, if the truncated icon size differs
                // from Info's Size, Changed gets the old and new size before Size is overwritten,
                // so it still sees the old value.
                if (Parent is IDiagramNode && !(Parent is DiagramUserBlockNode))
                {
                    IDiagramNode node = Parent as IDiagramNode;
                    if (node.IDiagramNodeInfo != null)
                    {
                        if (!node.IDiagramNodeInfo.Size.Equals(node.Icon.Size.ToSize()))
                        {
                            subHint = node.IDiagramNodeInfo.GetSubHint(Utility.GetPropName(() => node.IDiagramNodeInfo.Size));
                            node.Changed(subHint, node.IDiagramNodeInfo.Size, node.Icon.Size.ToSize());
                            node.IDiagramNodeInfo.Size = node.Icon.Size.ToSize();
                        }
                    }
                }
                // A DiagramTextNode parent gets the same check on its Shape; a parent that is also
                // an IDiagramNode passes through both blocks.
                if (Parent is DiagramTextNode && !(Parent is DiagramUserBlockNode))
                {
                    DiagramTextNode textNode = Parent as DiagramTextNode;
                    if (!textNode.Info.Size.Equals(textNode.Shape.Size.ToSize()))
                    {
                        subHint = textNode.Info.GetSubHint(Utility.GetPropName(() => textNode.Info.Size));
                        textNode.Changed(subHint, textNode.Info.Size, textNode.Shape.Size.ToSize());
                        textNode.Info.Size = textNode.Shape.Size.ToSize();
                    }
                }
            }
        }
    }
}
