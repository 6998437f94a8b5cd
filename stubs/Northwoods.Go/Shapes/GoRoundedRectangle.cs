// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a rectangle whose chosen corners (spot flags TopLeft | TopRight |
// BottomRight | BottomLeft) are rounded by Corner.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoRoundedRectangle : GoRectangle
    {
        internal const int ChangedCorner = 1201;
        internal const int ChangedRoundedCornerSpots = 1202;

        private SizeF myCorner = new SizeF(10, 10);
        private int myRoundedCornerSpots = TopLeft | TopRight | BottomRight | BottomLeft;

        public GoRoundedRectangle()
        {
        }

        public SizeF Corner
        {
            get { return myCorner; }
            set
            {
                SizeF old = myCorner;
                if (old == value) return;
                myCorner = value;
                Changed(ChangedCorner, 0, old, NullRect, 0, value, NullRect);
            }
        }

        public int RoundedCornerSpots
        {
            get { return myRoundedCornerSpots; }
            set
            {
                int old = myRoundedCornerSpots;
                if (old == value) return;
                myRoundedCornerSpots = value;
                Changed(ChangedRoundedCornerSpots, old, null, NullRect, value, null, NullRect);
            }
        }

        internal GraphicsPath MakeRoundedPath(RectangleF r)
        {
            GraphicsPath path = new GraphicsPath();
            float cw = Math.Min(myCorner.Width, r.Width / 2);
            float ch = Math.Min(myCorner.Height, r.Height / 2);
            if (cw <= 0 || ch <= 0 || myRoundedCornerSpots == 0)
            {
                path.AddRectangle(r);
                return path;
            }
            float dw = cw * 2, dh = ch * 2;
            int s = myRoundedCornerSpots;
            // top-left
            if ((s & TopLeft) != 0) path.AddArc(r.X, r.Y, dw, dh, 180, 90);
            else path.AddLine(r.X, r.Y, r.X, r.Y);
            // top-right
            if ((s & TopRight) != 0) path.AddArc(r.Right - dw, r.Y, dw, dh, 270, 90);
            else path.AddLine(r.Right, r.Y, r.Right, r.Y);
            // bottom-right
            if ((s & BottomRight) != 0) path.AddArc(r.Right - dw, r.Bottom - dh, dw, dh, 0, 90);
            else path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);
            // bottom-left
            if ((s & BottomLeft) != 0) path.AddArc(r.X, r.Bottom - dh, dw, dh, 90, 90);
            else path.AddLine(r.X, r.Bottom, r.X, r.Bottom);
            path.CloseFigure();
            return path;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF r = Bounds;
            using (GraphicsPath path = MakeRoundedPath(r))
            {
                PaintShadowAndShape(g, view, (gr, pen, brush) => DrawPath(gr, view, pen, brush, path));
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            if (!base.ContainsPoint(p)) return false;
            using (GraphicsPath path = MakeRoundedPath(Bounds))
            {
                if (path.IsVisible(p)) return true;
                Pen pen = Pen;
                if (pen != null)
                {
                    using (Pen wide = new Pen(Color.Black, Math.Max(pen.Width, 1) + 2))
                        return path.IsOutlineVisible(p, wide);
                }
            }
            return false;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedCorner: Corner = (SizeF)e.GetValue(undo); return;
                case ChangedRoundedCornerSpots: RoundedCornerSpots = e.GetInt(undo); return;
            }
            base.ChangeValue(e, undo);
        }
    }
}
