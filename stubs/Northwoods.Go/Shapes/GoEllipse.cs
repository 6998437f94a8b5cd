// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an ellipse filling its bounds.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoEllipse : GoShape
    {
        public GoEllipse()
        {
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            PaintShadowAndShape(g, view, (gr, pen, brush) => DrawEllipse(gr, view, pen, brush, r.X, r.Y, r.Width, r.Height));
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF r = Bounds;
            float fuzz = PenHalfWidth;
            float rx = r.Width / 2 + fuzz, ry = r.Height / 2 + fuzz;
            if (rx <= 0 || ry <= 0) return false;
            float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            float dx = (p.X - cx) / rx, dy = (p.Y - cy) / ry;
            return dx * dx + dy * dy <= 1;
        }

        public override bool GetNearestIntersectionPoint(PointF p1, PointF p2, out PointF result)
        {
            RectangleF r = Bounds;
            double a = r.Width / 2.0, b = r.Height / 2.0;
            double cx = r.X + a, cy = r.Y + b;
            result = p1;
            if (a <= 0 || b <= 0) return false;
            double x1 = (p1.X - cx) / a, y1 = (p1.Y - cy) / b;
            double x2 = (p2.X - cx) / a, y2 = (p2.Y - cy) / b;
            double dx = x2 - x1, dy = y2 - y1;
            double qa = dx * dx + dy * dy;
            if (qa == 0) return false;
            double qb = 2 * (x1 * dx + y1 * dy);
            double qc = x1 * x1 + y1 * y1 - 1;
            double disc = qb * qb - 4 * qa * qc;
            if (disc < 0) return false;
            double sq = Math.Sqrt(disc);
            double t1 = (-qb - sq) / (2 * qa), t2 = (-qb + sq) / (2 * qa);
            double t = Math.Abs(t1) < Math.Abs(t2) ? t1 : t2;
            result = new PointF((float)(cx + (x1 + t * dx) * a), (float)(cy + (y1 + t * dy) * b));
            return true;
        }
    }
}
