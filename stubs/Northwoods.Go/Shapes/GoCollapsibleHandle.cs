// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the small +/- button of a collapsible group; a click collapses or
// expands the nearest IGoCollapsible parent.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoCollapsibleHandle : GoRectangle
    {
        private GoCollapsibleHandleStyle myStyle = GoCollapsibleHandleStyle.PlusMinus;
        private bool myBordered = true;

        public GoCollapsibleHandle()
        {
            Selectable = false;
            Resizable = false;
            Size = new SizeF(10, 10);
            BrushColor = Color.White;
        }

        public GoCollapsibleHandleStyle Style
        {
            get { return myStyle; }
            set { myStyle = value; }
        }

        // Whether the rectangle is outlined with the pen.
        public bool Bordered
        {
            get { return myBordered; }
            set { myBordered = value; }
        }

        // The nearest parent that can collapse.
        public IGoCollapsible FindCollapsible()
        {
            for (GoObject o = Parent; o != null; o = o.Parent)
            {
                IGoCollapsible c = o as IGoCollapsible;
                if (c != null) return c;
            }
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            DrawRectangle(g, view, myBordered ? Pen : null, Brush, r.X, r.Y, r.Width, r.Height);
            PaintHandle(g, view);
        }

        // Draws the mark: "-" while expanded, "+" while collapsed.
        protected virtual void PaintHandle(Graphics g, GoView view)
        {
            IGoCollapsible coll = FindCollapsible();
            if (coll == null) return;
            RectangleF r = Bounds;
            float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            float dx = r.Width / 4, dy = r.Height / 4;
            Color c = PenColor.IsEmpty ? Color.Black : PenColor;
            using (Pen p = new Pen(c, Math.Max(PenWidth, 1)))
            {
                switch (myStyle)
                {
                    case GoCollapsibleHandleStyle.ChevronUpDown:
                        if (coll.IsExpanded)
                            g.DrawLines(p, new[] { new PointF(cx - dx, cy + dy / 2), new PointF(cx, cy - dy / 2), new PointF(cx + dx, cy + dy / 2) });
                        else
                            g.DrawLines(p, new[] { new PointF(cx - dx, cy - dy / 2), new PointF(cx, cy + dy / 2), new PointF(cx + dx, cy - dy / 2) });
                        break;
                    case GoCollapsibleHandleStyle.TriangleRight:
                        using (SolidBrush b = new SolidBrush(c))
                        {
                            if (coll.IsExpanded)
                                g.FillPolygon(b, new[] { new PointF(cx - dx, cy - dy / 2), new PointF(cx + dx, cy - dy / 2), new PointF(cx, cy + dy) });
                            else
                                g.FillPolygon(b, new[] { new PointF(cx - dx / 2, cy - dy), new PointF(cx - dx / 2, cy + dy), new PointF(cx + dx, cy) });
                        }
                        break;
                    default:
                        g.DrawLine(p, cx - dx, cy, cx + dx, cy);
                        if (!coll.IsExpanded) g.DrawLine(p, cx, cy - dy, cx, cy + dy);
                        break;
                }
            }
        }

        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            IGoCollapsible coll = FindCollapsible();
            if (coll == null || !coll.Collapsible) return false;
            if (view != null) view.StartTransaction();
            string name;
            if (coll.IsExpanded)
            {
                coll.Collapse();
                name = "Collapsed";
            }
            else
            {
                coll.Expand();
                name = "Expanded";
            }
            if (view != null) view.FinishTransaction(name);
            return true;
        }

        public override string GetCursorName(GoView view)
        {
            return "hand";
        }
    }
}
