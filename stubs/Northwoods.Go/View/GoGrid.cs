// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a grid of cells (CellSize, starting at Origin) drawn as dots, crosses
// or lines over its bounds, with the nearest-grid-point search used for snapping.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoGrid : GoRectangle
    {
        private SizeF myCellSize = new SizeF(50, 50);
        private PointF myOrigin = PointF.Empty;
        private int mySnapCellSpot = GoObject.TopLeft;
        private GoViewSnapStyle mySnapDrag = GoViewSnapStyle.None;
        private GoViewSnapStyle mySnapResize = GoViewSnapStyle.None;
        private GoViewGridStyle myStyle = GoViewGridStyle.Dot;
        private Color myLineColor = Color.LightGray;
        private Size myMajorLineFrequency = new Size(0, 0);
        private DashStyle myMajorLineDashStyle = DashStyle.Solid;
        private DashStyle myLineDashStyle = DashStyle.Solid;
        private bool mySnapOpaque;

        public GoGrid()
        {
            Pen = null;
            Brush = null;
            Selectable = false;
            Resizable = false;
        }

        [NonSerialized]
        private GoView myOwnerView;

        // The view this grid belongs to (as the view's or its sheet's grid), repainted on changes.
        internal GoView OwnerView
        {
            get { return myOwnerView; }
            set { myOwnerView = value; }
        }

        public SizeF CellSize
        {
            get { return myCellSize; }
            set
            {
                if (value.Width <= 0 || value.Height <= 0 || myCellSize == value) return;
                myCellSize = value;
                Repaint();
            }
        }

        public PointF Origin
        {
            get { return myOrigin; }
            set { if (myOrigin != value) { myOrigin = value; Repaint(); } }
        }

        // The spot of an object that snaps onto grid points.
        public int SnapCellSpot
        {
            get { return mySnapCellSpot; }
            set { mySnapCellSpot = value; }
        }

        public GoViewSnapStyle SnapDrag
        {
            get { return mySnapDrag; }
            set { mySnapDrag = value; }
        }

        public GoViewSnapStyle SnapResize
        {
            get { return mySnapResize; }
            set { mySnapResize = value; }
        }

        public GoViewGridStyle Style
        {
            get { return myStyle; }
            set { if (myStyle != value) { myStyle = value; Repaint(); } }
        }

        public Color LineColor
        {
            get { return myLineColor; }
            set { if (myLineColor != value) { myLineColor = value; Repaint(); } }
        }

        // Every how many cells (horizontally, vertically) a major line is drawn; 0: none.
        public Size MajorLineFrequency
        {
            get { return myMajorLineFrequency; }
            set { if (myMajorLineFrequency != value) { myMajorLineFrequency = value; Repaint(); } }
        }

        public DashStyle MajorLineDashStyle
        {
            get { return myMajorLineDashStyle; }
            set { if (myMajorLineDashStyle != value) { myMajorLineDashStyle = value; Repaint(); } }
        }

        public DashStyle LineDashStyle
        {
            get { return myLineDashStyle; }
            set { if (myLineDashStyle != value) { myLineDashStyle = value; Repaint(); } }
        }

        // Whether points outside the grid's bounds snap too.
        public bool SnapOpaque
        {
            get { return mySnapOpaque; }
            set { mySnapOpaque = value; }
        }

        private void Repaint()
        {
            GoView v = myOwnerView;
            if (v != null) v.Invalidate();
        }

        // The grid point nearest to p (obj: the object being snapped, if any).
        public virtual PointF FindNearestGridPoint(PointF p, GoObject obj)
        {
            SizeF c = myCellSize;
            if (c.Width <= 0 || c.Height <= 0) return p;
            PointF o = myOrigin;
            float x = o.X + (float)Math.Round((p.X - o.X) / c.Width) * c.Width;
            float y = o.Y + (float)Math.Round((p.Y - o.Y) / c.Height) * c.Height;
            return new PointF(x, y);
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (Brush != null || Pen != null) base.Paint(g, view);
            RectangleF clip = g.ClipBounds;
            PaintGrid(g, view, Bounds, clip);
        }

        // Draws the grid pattern over area (document units), limited to clip.
        internal void PaintGrid(Graphics g, GoView view, RectangleF area, RectangleF clip)
        {
            if (myStyle == GoViewGridStyle.None) return;
            SizeF c = myCellSize;
            if (c.Width <= 0 || c.Height <= 0) return;
            RectangleF r = area;
            if (!clip.IsEmpty) r.Intersect(clip);
            if (r.Width <= 0 || r.Height <= 0) return;
            float s = view != null ? view.WorldScale.Width : 1f;
            if (s <= 0) s = 1;
            if (c.Width * s < 3 || c.Height * s < 3) return;
            PointF o = myOrigin;
            int i0 = (int)Math.Ceiling((r.X - o.X) / c.Width);
            int i1 = (int)Math.Floor((r.Right - o.X) / c.Width);
            int j0 = (int)Math.Ceiling((r.Y - o.Y) / c.Height);
            int j1 = (int)Math.Floor((r.Bottom - o.Y) / c.Height);
            if (i1 < i0 || j1 < j0) return;
            float px = 1 / s;
            Size major = myMajorLineFrequency;
            switch (myStyle)
            {
                case GoViewGridStyle.Dot:
                    {
                        if ((long)(i1 - i0 + 1) * (j1 - j0 + 1) > 200000) return;
                        using (SolidBrush b = new SolidBrush(myLineColor))
                        {
                            for (int i = i0; i <= i1; i++)
                            {
                                float x = o.X + i * c.Width;
                                for (int j = j0; j <= j1; j++)
                                {
                                    float y = o.Y + j * c.Height;
                                    g.FillRectangle(b, x - px / 2, y - px / 2, px, px);
                                }
                            }
                        }
                        break;
                    }
                case GoViewGridStyle.Cross:
                    {
                        if ((long)(i1 - i0 + 1) * (j1 - j0 + 1) > 100000) return;
                        using (Pen pen = new Pen(myLineColor, px))
                        {
                            float arm = 2 * px;
                            for (int i = i0; i <= i1; i++)
                            {
                                float x = o.X + i * c.Width;
                                for (int j = j0; j <= j1; j++)
                                {
                                    float y = o.Y + j * c.Height;
                                    g.DrawLine(pen, x - arm, y, x + arm, y);
                                    g.DrawLine(pen, x, y - arm, x, y + arm);
                                }
                            }
                        }
                        break;
                    }
                case GoViewGridStyle.Line:
                    {
                        using (Pen pen = new Pen(myLineColor, px))
                        using (Pen majorPen = new Pen(ControlPaintDark(myLineColor), px))
                        {
                            pen.DashStyle = myLineDashStyle;
                            majorPen.DashStyle = myMajorLineDashStyle;
                            for (int i = i0; i <= i1; i++)
                            {
                                float x = o.X + i * c.Width;
                                bool isMajor = major.Width > 0 && i % major.Width == 0;
                                g.DrawLine(isMajor ? majorPen : pen, x, r.Y, x, r.Bottom);
                            }
                            for (int j = j0; j <= j1; j++)
                            {
                                float y = o.Y + j * c.Height;
                                bool isMajor = major.Height > 0 && j % major.Height == 0;
                                g.DrawLine(isMajor ? majorPen : pen, r.X, y, r.Right, y);
                            }
                        }
                        break;
                    }
            }
        }

        private static Color ControlPaintDark(Color c)
        {
            return Color.FromArgb(c.A, c.R * 3 / 4, c.G * 3 / 4, c.B * 3 / 4);
        }

        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            Repaint();
        }
    }
}
