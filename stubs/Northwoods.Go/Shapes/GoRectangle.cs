// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a rectangle shape.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoRectangle : GoShape
    {
        public GoRectangle()
        {
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            PaintShadowAndShape(g, view, (gr, pen, brush) => DrawRectangle(gr, view, pen, brush, r.X, r.Y, r.Width, r.Height));
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF r = Bounds;
            float fuzz = PenHalfWidth;
            return p.X >= r.X - fuzz && p.X <= r.Right + fuzz && p.Y >= r.Y - fuzz && p.Y <= r.Bottom + fuzz;
        }
    }
}
