/*
 * Groups diagram objects inside a subgraph drawn as a black-bordered rectangle with an editable
 * caption just above it. The rectangle and caption are the group's own children; every other child
 * is a member. The rectangle is grown to cover the members' padded bounds when a selection is
 * dropped in or the group is resized. Copying re-points both fields at the copies, and Remove
 * nulls a field when its child leaves.
 */
using System.Drawing;
using Northwoods.Go;

namespace Designer
{
    class DiagramNodeGrouping : GoSubGraphBase
    {
        GoText m_label;
        GoRectangle m_shape;

        public GoText GroupLabel
        {
            get { return m_label; }
            set { m_label = value; }
        }

        public GoRectangle GroupShape
        {
            get { return m_shape; }
            set { m_shape = value; }
        }

        public DiagramNodeGrouping()
            : base()
        {
            // While Initializing is true, any LayoutChildren call made during the two Adds returns
            // early; the explicit call once it is cleared places the caption after both fields are
            // set.
            Initializing = true;

            m_shape = new GoRectangle();
            m_shape.Pen = new Pen(Color.Black, 2);
            m_shape.Size = new SizeF(200, 200);
            m_shape.Selectable = false;  // only the subgraph node itself should be selectable

            // create a text label
            m_label = new GoText();
            m_label.Text = "Component Grouping";
            m_label.Selectable = false;
            m_label.Editable = true;
            m_label.EditableWhenSelected = true;

            Add(m_shape);
            Add(m_label);

            Initializing = false;
            LayoutChildren(m_shape);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Nothing moves during construction or after either child has been removed through
            // Remove.
            if (Initializing) return;
            if (m_shape == null) return;
            if (m_label == null) return;

            // The caption's bottom-left corner goes 2 units above the rectangle's top-left: a
            // rectangle at (50, 80) puts it at (50, 78).
            RectangleF rect = m_shape.Bounds;
            m_label.SetSpotLocation(GoObject.BottomLeft,
                new PointF(rect.X,
                          rect.Y - (float)2));
        }

        public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            // The dropped objects become members before ComputeBorder runs below, so their bounds
            // are counted.
            IGoCollection children = AddCollection(view.Selection, true);
            view.Selection.AddRange(children);  // restores selection

            if (m_shape == null) return false;

            // With no members, ComputeBorder is empty and the drop reports false; otherwise the
            // shape only ever grows, since it is unioned with its current bounds.
            RectangleF newsize = ComputeBorder();
            if (newsize.IsEmpty) return false;
            newsize = RectangleF.Union(newsize, m_shape.Bounds);
            m_shape.Bounds = newsize;

            return true;
        }

        public override void DoResize(GoView view,
                                     RectangleF origRect,
                                     PointF newPoint,
                                     int whichHandle,
                                     GoInputState evttype,
                                     SizeF min, SizeF max)
        {
            RectangleF newbounds = ComputeResize(origRect,
                                                newPoint,
                                                whichHandle,
                                                min, max, true);
            // The top is pushed down by the caption height plus 2, the gap LayoutChildren keeps
            // above the shape, so the caption stays inside the dragged area: dragged Y 100 and H
            // 300 with a 20-high caption give Y 122, H 278.
            newbounds.Y = newbounds.Y + m_label.Height + 2;
            newbounds.Height = newbounds.Height - m_label.Height - 2;

            // The shape can't shrink past its members' padded bounds.
            RectangleF border = ComputeBorder();
            if (border != RectangleF.Empty)
                newbounds = RectangleF.Union(newbounds, border);
            m_shape.Bounds = newbounds;
        }

        protected override void CopyChildren(GoGroup newgroup,
                                            GoCopyDictionary env)
        {
            // first, copy all of the children and instance variables
            base.CopyChildren(newgroup, env);
            // then update any instance variables to point at new subobjects
            // (which are usually the copies of the old subobjects)
            DiagramNodeGrouping grp = (DiagramNodeGrouping)newgroup;
            // env maps each original child to its copy, so the new group gets its own rectangle
            // and caption.
            grp.GroupShape = (GoRectangle)env[m_shape];
            grp.GroupLabel = (GoText)env[m_label];
        }

        public override bool Remove(GoObject obj)
        {
            bool result = base.Remove(obj);
            if (obj == m_shape)
                m_shape = null;
            else if (obj == m_label)
                m_label = null;
            return result;
        }

        RectangleF ComputeBorder()
        {
            // Unions the bounds of every member except the shape and caption, then grows the union
            // by 4 on each side; with no members it stays empty. Members at (10,10,20,20) and
            // (40,10,20,20) give (6,6,58,28).
            RectangleF rect = RectangleF.Empty;
            bool empty = true;
            foreach (GoObject child in this)
            {
                if (child != m_shape && child != m_label)
                {
                    if (empty)
                    { empty = false; rect = child.Bounds; }
                    else
                        rect = RectangleF.Union(rect, child.Bounds);
                }
            }
            if (!empty) rect.Inflate(4, 4);
            return rect;
        }
    }
}
