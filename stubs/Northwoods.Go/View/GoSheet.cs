// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the background paper of a view — a page of the printer's page
// settings at the print scale (document units = printer hundredths of an inch / scale), with
// its margins shaded in MarginColor and a grid inside the margins.
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoSheet : GoRectangle
    {
        private readonly GoRectangle myPaper;
        private Color myMarginColor = Color.FromArgb(40, Color.Gray);
        private RectangleF myMarginBounds;
        private GoGrid myGrid;
        // margins left, top, right, bottom in document units
        private float myMarginLeft, myMarginTop, myMarginRight, myMarginBottom;
        [NonSerialized]
        private GoView myOwnerView;

        public GoSheet()
        {
            Selectable = false;
            Resizable = false;
            Pen = null;
            Brush = null;
            myPaper = new GoRectangle();
            myPaper.Selectable = false;
            myPaper.BrushColor = Color.White;
            myPaper.PenColor = Color.Gray;
            myPaper.Shadowed = true;
            SetPage(850, 1100, 100, 100, 100, 100, 1f);
        }

        // The view showing this sheet.
        internal GoView OwnerView
        {
            get { return myOwnerView; }
            set
            {
                myOwnerView = value;
                if (myGrid != null) myGrid.OwnerView = value;
            }
        }

        // The paper rectangle (its brush and pen are the paper's colors).
        public GoRectangle Paper
        {
            get { return myPaper; }
        }

        public Color MarginColor
        {
            get { return myMarginColor; }
            set { if (myMarginColor != value) { myMarginColor = value; Repaint(); } }
        }

        // The area inside the page margins.
        public RectangleF MarginBounds
        {
            get { return myMarginBounds; }
        }

        // The grid drawn inside the margins; made by CreateGrid on first use.
        public GoGrid Grid
        {
            get
            {
                if (myGrid == null)
                {
                    myGrid = CreateGrid();
                    if (myGrid != null)
                    {
                        myGrid.OwnerView = myOwnerView;
                        myGrid.Bounds = myMarginBounds;
                        myGrid.Origin = myMarginBounds.Location;
                    }
                }
                return myGrid;
            }
        }

        protected virtual GoGrid CreateGrid()
        {
            GoGrid grid = new GoGrid();
            grid.Style = GoViewGridStyle.None;
            return grid;
        }

        // Sizes the sheet to the page of pageSettings (its paper size, orientation and margins)
        // at the print scale.
        public virtual void UpdateBounds(PageSettings pageSettings, float scale)
        {
            if (scale <= 0) scale = 1;
            float w = 850, h = 1100, ml = 100, mt = 100, mr = 100, mb = 100;
            try
            {
                PageSettings ps = pageSettings ?? new PageSettings();
                PaperSize paper = ps.PaperSize;
                if (paper != null && paper.Width > 0 && paper.Height > 0)
                {
                    w = paper.Width;
                    h = paper.Height;
                    if (ps.Landscape) { float t = w; w = h; h = t; }
                }
                Margins m = ps.Margins;
                if (m != null)
                {
                    ml = m.Left; mt = m.Top; mr = m.Right; mb = m.Bottom;
                }
            }
            catch (InvalidPrinterException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NullReferenceException)
            {
                // no printer system: the sheet keeps the letter page
            }
            SetPage(w, h, ml, mt, mr, mb, scale);
            GoView v = myOwnerView;
            if (v != null) v.UpdateScrollBars();
        }

        // Page size and margins in printer hundredths of an inch.
        private void SetPage(float w, float h, float ml, float mt, float mr, float mb, float scale)
        {
            myMarginLeft = ml / scale;
            myMarginTop = mt / scale;
            myMarginRight = mr / scale;
            myMarginBottom = mb / scale;
            RectangleF b = Bounds;
            RectangleF nb = new RectangleF(b.X, b.Y, w / scale, h / scale);
            if (nb == b) LayoutParts();
            else Bounds = nb;
        }

        protected override void OnBoundsChanged(RectangleF old)
        {
            base.OnBoundsChanged(old);
            LayoutParts();
        }

        private void LayoutParts()
        {
            RectangleF b = Bounds;
            if (myPaper != null) myPaper.Bounds = b;
            float mw = Math.Max(0, b.Width - myMarginLeft - myMarginRight);
            float mh = Math.Max(0, b.Height - myMarginTop - myMarginBottom);
            RectangleF oldMargins = myMarginBounds;
            myMarginBounds = new RectangleF(b.X + myMarginLeft, b.Y + myMarginTop, mw, mh);
            if (myGrid != null)
            {
                myGrid.Bounds = myMarginBounds;
                if (myGrid.Origin == oldMargins.Location) myGrid.Origin = myMarginBounds.Location;
            }
            Repaint();
        }

        public override void Paint(Graphics g, GoView view)
        {
            myPaper.Paint(g, view);
            RectangleF b = Bounds;
            RectangleF m = myMarginBounds;
            if (myMarginColor.A > 0 && !m.IsEmpty)
            {
                using (SolidBrush br = new SolidBrush(myMarginColor))
                {
                    g.FillRectangle(br, b.X, b.Y, b.Width, m.Y - b.Y);
                    g.FillRectangle(br, b.X, m.Bottom, b.Width, b.Bottom - m.Bottom);
                    g.FillRectangle(br, b.X, m.Y, m.X - b.X, m.Height);
                    g.FillRectangle(br, m.Right, m.Y, b.Right - m.Right, m.Height);
                }
            }
            GoGrid grid = myGrid;
            if (grid != null && grid.Visible) grid.Paint(g, view);
        }

        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            return myPaper.ExpandPaintBounds(rect, view);
        }

        private void Repaint()
        {
            GoView v = myOwnerView;
            if (v != null) v.Invalidate();
        }

        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            Repaint();
        }
    }
}
