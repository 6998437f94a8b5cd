/*
 * A rectangle shape whose resizing is limited by the sheet, by the objects its parent holds and by
 * an enclosing group, and which reports its own moves and resizes. ComputeResize runs the resize
 * path. It first adjusts the dragged point, then works out the maximum and minimum sizes from that
 * adjusted point, and finally passes all three to the base resize. The helpers read the parent (a
 * DesignerNode, a DesignerGroup or another IDesignerObject) and the parent's parent group, so the
 * results depend on where the shape sits in the object tree. Changed sends location and size
 * notifications only while the parent is the primary selection of the sheet's draw view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Northwoods.Go;

namespace Designer.Diagram
{
    [Serializable]
    public class DesignerRectangle : GoRoundedRectangle
    {
        /// <summary>
        /// Minimum size used when the parent is not an IDesignerObject, and the fallback for any
        /// dimension the dragged handle does not drive in GetMinSizeForDoResize.
        /// </summary>
        public readonly static SizeF DEFAULT_MIN_SIZE = DNVAL.SHEET_GRID_SIZE;

        /// <summary>
        /// The rectangle itself is not selectable; Changed checks whether its parent is the primary
        /// selection instead.
        /// </summary>
        public DesignerRectangle()
        {
            Selectable = false;
            RoundedCornerSpots = 0;
        }

        #region overrides of GoShape
        /// <summary>
        /// Adjusts the dragged point only for handles that move the left or top edge, in three
        /// passes applied in order. The first keeps the edge at or right/below the sheet's top-left
        /// corner, the second pulls it back out so it never cuts into the parent's contained
        /// objects, and the third keeps it at least OBJECT_MARGIN inside an enclosing
        /// DesignerGroup. The group pass runs last, so it wins when the passes disagree.
        /// BottomRight, MiddleRight and MiddleBottom pass through unchanged; their limits come from
        /// the maximum and minimum sizes.
        /// </summary>
        private PointF GetNewPointForDoResize(PointF newPoint, int whichHandle)
        {
            PointF rectPoint = newPoint;

            switch (whichHandle)
            {
                case GoObject.TopLeft:
                    if (rectPoint.X < DNVAL.SHEET_TOPLEFT_LOCATION.X) rectPoint.X = DNVAL.SHEET_TOPLEFT_LOCATION.X;
                    if (rectPoint.Y < DNVAL.SHEET_TOPLEFT_LOCATION.Y) rectPoint.Y = DNVAL.SHEET_TOPLEFT_LOCATION.Y;
                    break;
                case GoObject.TopRight:
                case GoObject.MiddleTop:
                    if (rectPoint.Y < DNVAL.SHEET_TOPLEFT_LOCATION.Y) rectPoint.Y = DNVAL.SHEET_TOPLEFT_LOCATION.Y;
                    break;
                case GoObject.BottomLeft:
                case GoObject.MiddleLeft:
                    if (rectPoint.X < DNVAL.SHEET_TOPLEFT_LOCATION.X) rectPoint.X = DNVAL.SHEET_TOPLEFT_LOCATION.X;
                    break;
                default:
                    break;
            }

            // Add other objects' rectangles
            if (Parent is DesignerNode)
            {
                DesignerNode node = Parent as DesignerNode;
                RectangleF originalBounds = node.Bounds;
                // Bounds of the objects inside the node; an empty result skips this clamp. For
                // TopLeft, a point dragged to X 120 over contents that start at X 100 is moved
                // back to 100.
                RectangleF bounds = node.GetBoundsForInObjects();
                if (!bounds.IsEmpty)
                {
                    switch (whichHandle)
                    {
                        case GoObject.TopLeft:
                            if (bounds.Left < rectPoint.X) rectPoint.X = bounds.Left;
                            if (bounds.Top < rectPoint.Y) rectPoint.Y = bounds.Top;
                            break;
                        case GoObject.TopRight:
                        case GoObject.MiddleTop:
                            if (bounds.Top < rectPoint.Y) rectPoint.Y = bounds.Top;
                            break;
                        case GoObject.BottomLeft:
                        case GoObject.MiddleLeft:
                            if (bounds.Left < rectPoint.X) rectPoint.X = bounds.Left;
                            break;
                    }
                }
            }
            else if (Parent is DesignerGroup)
            {
                DesignerGroup group = Parent as DesignerGroup;
                RectangleF originalBounds = group.Bounds;
                // The group branch mirrors the node branch and differs only in the call that
                // yields the contents' bounds.
                RectangleF bounds = group.GetBoundsForInObjects(true);
                if (!bounds.IsEmpty)
                {
                    switch (whichHandle)
                    {
                        case GoObject.TopLeft:
                            if (bounds.Left < rectPoint.X) rectPoint.X = bounds.Left;
                            if (bounds.Top < rectPoint.Y) rectPoint.Y = bounds.Top;
                            break;
                        case GoObject.TopRight:
                        case GoObject.MiddleTop:
                            if (bounds.Top < rectPoint.Y) rectPoint.Y = bounds.Top;
                            break;
                        case GoObject.BottomLeft:
                        case GoObject.MiddleLeft:
                            if (bounds.Left < rectPoint.X) rectPoint.X = bounds.Left;
                            break;
                    }
                }
            }

            if (Parent == null) return rectPoint;

            // Only a rectangle whose parent sits directly in a DesignerGroup gets the margin
            // clamp; otherwise the point is returned as adjusted so far.
            DesignerGroup designerGroup = Parent.Parent as DesignerGroup;
            if (designerGroup == null) return rectPoint;

            int margin = DNVAL.OBJECT_MARGIN;

            switch (whichHandle)
            {
                case GoObject.TopLeft:
                    // Example: with group Bounds.X 100 and margin 10, a TopLeft drag to X 105
                    // yields X 110, so the left edge stays 10 units inside the group.
                    if (rectPoint.X <= designerGroup.Bounds.X + margin) rectPoint.X = designerGroup.Bounds.X + margin;
                    if (rectPoint.Y <= designerGroup.Bounds.Y + margin) rectPoint.Y = designerGroup.Bounds.Y + margin;
                    break;
                case GoObject.TopRight:
                case GoObject.MiddleTop:
                    if (rectPoint.Y <= designerGroup.Bounds.Y + margin) rectPoint.Y = designerGroup.Bounds.Y + margin;
                    break;
                case GoObject.BottomLeft:
                case GoObject.MiddleLeft:
                    if (rectPoint.X <= designerGroup.Bounds.X + margin) rectPoint.X = designerGroup.Bounds.X + margin;
                    break;
                default:
                    break;
            }

            return rectPoint;
        }

        /// <summary>
        /// Builds the maximum size for the base resize. With no IDesignerObject parent it returns
        /// SizeF (0, 0). Otherwise it starts from the parent's MaxWidth and MaxHeight. Only when
        /// the dragged point has crossed a limit does it shrink a dimension, so that the edge lands
        /// on that limit: first the sheet's right or bottom edge, then OBJECT_MARGIN inside an
        /// enclosing group. Handles that move only the left or top edge keep the parent's maxima.
        /// </summary>
        private SizeF GetMaxSizeForDoResize(PointF newPoint, int whichHandle)
        {
            SizeF maxSize = new SizeF();

            IDesignerObject iDesignerObject = Parent as IDesignerObject;
            if (iDesignerObject == null) return maxSize;

            maxSize = new SizeF(iDesignerObject.MaxWidth, iDesignerObject.MaxHeight);

            // Right and bottom sheet edges, found by adding the sheet size to its top-left corner.
            float sheetRightEdge = DNVAL.SHEET_SIZE.Width + DNVAL.SHEET_TOPLEFT_LOCATION.X;
            float sheetBottomEdge = DNVAL.SHEET_SIZE.Height + DNVAL.SHEET_TOPLEFT_LOCATION.Y;

            switch (whichHandle)
            {
                case GoObject.TopLeft:
                    break;
                case GoObject.TopRight:
                case GoObject.MiddleRight:
                    if (newPoint.X > sheetRightEdge)
                    {
                        // Width is measured from this shape's left edge, so the right edge can
                        // reach but not pass the sheet edge; Math.Min keeps a smaller parent
                        // maximum.
                        maxSize.Width = Math.Min(maxSize.Width, sheetRightEdge - Location.X);
                    }
                    break;
                case GoObject.BottomLeft:
                case GoObject.MiddleBottom:
                    if (newPoint.Y > sheetBottomEdge)
                    {
                        maxSize.Height = Math.Min(maxSize.Height, sheetBottomEdge - Location.Y);
                    }
                    break;
                case GoObject.MiddleTop:
                    break;
                case GoObject.BottomRight:
                    if (newPoint.X > sheetRightEdge)
                    {
                        maxSize.Width = Math.Min(maxSize.Width, sheetRightEdge - Location.X);
                    }
                    if (newPoint.Y > sheetBottomEdge)
                    {
                        maxSize.Height = Math.Min(maxSize.Height, sheetBottomEdge - Location.Y);
                    }
                    break;
                default:
                    break;
            }

            // 親のGroupがあるとき
            if (Parent.Parent == null) return maxSize;

            DesignerGroup designerGroup = Parent.Parent as DesignerGroup;
            if (designerGroup == null) return maxSize;

            int margin = DNVAL.OBJECT_MARGIN;
            switch (whichHandle)
            {
                case GoObject.TopRight:
                case GoObject.MiddleRight:
                    // 親のRight-の値
                    if (newPoint.X >= designerGroup.Bounds.Right - margin)
                    {
                        // Example: group Right 500, margin 10, Location.X 200. A drag to X 495
                        // passes the 490 threshold and caps the width at 500 - 210 = 290, which
                        // puts the right edge at 490.
                        maxSize.Width = Math.Min(maxSize.Width, designerGroup.Bounds.Right - (Location.X + margin));
                    }
                    break;
                case GoObject.BottomLeft:
                case GoObject.MiddleBottom:
                    // 親のBottom-の値
                    if (newPoint.Y >= designerGroup.Bounds.Bottom - margin)
                    {
                        maxSize.Height = Math.Min(maxSize.Height, designerGroup.Bounds.Bottom - (Location.Y + margin));
                    }
                    break;
                case GoObject.BottomRight:
                    // 親のRight-の値
                    if (newPoint.X >= designerGroup.Bounds.Right - margin)
                    {
                        maxSize.Width = Math.Min(maxSize.Width, designerGroup.Bounds.Right - (Location.X + margin));
                    }
                    // 親のBottom-の値
                    if (newPoint.Y >= designerGroup.Bounds.Bottom - margin)
                    {
                        maxSize.Height = Math.Min(maxSize.Height, designerGroup.Bounds.Bottom - (Location.Y + margin));
                    }
                    break;
                default:
                    break;
            }

            return maxSize;
        }

        /// <summary>
        /// Builds the minimum size so a resize can't shrink past the parent's minimum bounds. Those
        /// bounds come from GetMinimumBounds on a node or group, or are DEFAULT_MIN_SIZE at the
        /// parent's location otherwise. Handles that move the left or top edge use the bounds'
        /// width or height. Handles that move the right or bottom edge measure from the parent's
        /// left or top to the bounds' right or bottom. A dimension the handle does not drive keeps
        /// DEFAULT_MIN_SIZE.
        /// </summary>
        private SizeF GetMinSizeForDoResize(PointF newPoint, int whichHandle)
        {
            SizeF minSize = DEFAULT_MIN_SIZE;
            if (Parent is IDesignerObject)
            {
                IDesignerObject iDesignerObject = Parent as IDesignerObject;
                RectangleF boundsForInObjects = RectangleF.Empty;
                if (Parent is DesignerNode)
                {
                    boundsForInObjects = (Parent as DesignerNode).GetMinimumBounds();
                }
                else if (Parent is DesignerGroup)
                {
                    boundsForInObjects = (Parent as DesignerGroup).GetMinimumBounds();
                }
                else
                {
                    boundsForInObjects = new RectangleF(Parent.Location, DEFAULT_MIN_SIZE);
                }

                switch (whichHandle)
                {
                    case GoObject.TopLeft:
                        minSize.Width = boundsForInObjects.Width;
                        minSize.Height = boundsForInObjects.Height;
                        break;
                    case GoObject.TopRight:
                        minSize.Width = boundsForInObjects.Right - Parent.Left;
                        minSize.Height = boundsForInObjects.Height;
                        break;
                    case GoObject.BottomRight:
                        // Example: Parent.Left 50 and minimum bounds ending at Right 170 give a
                        // minimum width of 120, so, measured from the parent's left, the right
                        // edge stops at 170.
                        minSize.Width = boundsForInObjects.Right - Parent.Left;
                        minSize.Height = boundsForInObjects.Bottom - Parent.Top;
                        break;
                    case GoObject.BottomLeft:
                        minSize.Width = boundsForInObjects.Width;
                        minSize.Height = boundsForInObjects.Bottom - Parent.Top;
                        break;
                    case GoObject.MiddleTop:
                        minSize.Height = boundsForInObjects.Height;
                        break;
                    case GoObject.MiddleLeft:
                        minSize.Width = boundsForInObjects.Width;
                        break;
                    case GoObject.MiddleRight:
                        minSize.Width = boundsForInObjects.Right - Parent.Left;
                        break;
                    case GoObject.MiddleBottom:
                        minSize.Height = boundsForInObjects.Bottom - Parent.Top;
                        break;
                    default:
                        break;
                }
            }

            return minSize;
        }

        /// <summary>
        /// Ignores the caller's min and max and replaces them with values from the helpers. The
        /// point is adjusted first because both size helpers compare the adjusted point against
        /// their limits.
        /// </summary>
        public override RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
        {
            newPoint = GetNewPointForDoResize(newPoint, handle);

            max = GetMaxSizeForDoResize(newPoint, handle);
            min = GetMinSizeForDoResize(newPoint, handle);

            return base.ComputeResize(origRect, newPoint, handle, min, max, reshape);
        }
        #endregion //overrides of GoShape

        /// <summary>
        /// On a bounds change, pushes the new location and/or size out through
        /// Connector.ConnectorInterface.notify. This happens only when the parent is an
        /// IDesignerObject in a DesignerDocument and is the primary selection of that document's
        /// sheet view, so moves of unselected objects send nothing. Each notification is sent only
        /// when its part of the rectangle changed and GetNotifyKey fills ident and returns true.
        /// base.Changed runs in every case, after any notification.
        /// </summary>
        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (subhint == GoObject.ChangedBounds)
            {
                IDesignerObject node = Parent as IDesignerObject;
                DesignerDocument ddoc = Document as DesignerDocument;
                if (node != null && ddoc != null)
                {
                    DesignerDrawView ddrawView = ddoc.ViewManager.GetSheetObjectForViewMananger(ddoc.SheetUniqueID) as DesignerDrawView;
                    if (ddrawView != null && ddrawView.Selection.Primary == node)
                    {
                        // set location
                        if (!oldRect.Location.Equals(newRect.Location))
                        {
                            // The payload is a one-element list holding a dictionary with "x" and
                            // "y"; the size branch below uses "width" and "height" the same way.
                            Dictionary<string, object> newObject = new Dictionary<string, object>();
                            newObject.Add("x", (float)newRect.Location.X);
                            newObject.Add("y", (float)newRect.Location.Y);

                            List<Dictionary<string, object>> newList = new List<Dictionary<string, object>>();
                            newList.Add(newObject);

                            Dictionary<string, object> ident = new Dictionary<string, object>();
                            if (node.GetNotifyKey(ref ident))
                            {
                                Connector.ConnectorInterface.notify("designer_notify_set_object_location", ident, newList);
                            }
                        }

                        // set size
                        if (!oldRect.Size.Equals(newRect.Size))
                        {
                            Dictionary<string, object> newObject = new Dictionary<string, object>();
                            newObject.Add("width", newRect.Size.Width);
                            newObject.Add("height", newRect.Size.Height);

                            List<Dictionary<string, object>> newList = new List<Dictionary<string, object>>();
                            newList.Add(newObject);

                            Dictionary<string, object> ident = new Dictionary<string, object>();
                            if (node.GetNotifyKey(ref ident))
                            {
                                Connector.ConnectorInterface.notify("designer_notify_set_object_size", ident, newList);
                            }
                        }
                    }
                }
            }

            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }
    }
}
