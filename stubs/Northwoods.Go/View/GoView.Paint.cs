// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): painting of the view with GDI+ — background, sheet and grid, the
// layers of the document and of the view (selection handles on top), the rubber-band frame.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public partial class GoView
    {
        /// <summary>
        /// Paints the control in OnPaint alone. It fills the clip with BackColor and refreshes
        /// dirty selection handles. Then, under a saved Graphics state, it applies the quality
        /// settings and maps document to view coordinates: translate to the display area, scale by
        /// DocScale, translate by minus DocPosition. After that it draws the sheet, the view's grid
        /// and the layers back to front, and then the rubber-band frame and the border in view
        /// coordinates. The sheet and grid are created on first access. SnapGrid uses the sheet's
        /// grid instead of the view's own only when BackgroundHasSheet is set and a visible sheet
        /// is shown. GetBitmapFromCollection draws the given objects in document z-order, skipping
        /// any object whose ancestor is also given, into a bitmap of at most 2000 pixels per side
        /// plus a 1-pixel margin.
        /// </summary>
        private SmoothingMode mySmoothingMode = SmoothingMode.HighQuality;
        private TextRenderingHint myTextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        private InterpolationMode myInterpolationMode = InterpolationMode.HighQualityBicubic;
        private CompositingQuality myCompositingQuality = CompositingQuality.HighQuality;
        private PixelOffsetMode myPixelOffsetMode = PixelOffsetMode.HighQuality;
        private SizeF myShadowOffset = new SizeF(5, 5);
        private Color myShadowColor = Color.FromArgb(63, Color.Gray);
        private Rectangle myXorBox = Rectangle.Empty;
        private bool myXorBoxShown;
        private bool myPrinting;
        private float myPrintingScale = 1f;

        private GoSheet mySheet;
        private GoViewSheetStyle mySheetStyle = GoViewSheetStyle.None;
        private bool myBackgroundHasSheet;
        private GoGrid myGrid;

        public SmoothingMode SmoothingMode
        {
            get { return mySmoothingMode; }
            set { if (mySmoothingMode != value) { mySmoothingMode = value; Invalidate(); } }
        }

        public TextRenderingHint TextRenderingHint
        {
            get { return myTextRenderingHint; }
            set { if (myTextRenderingHint != value) { myTextRenderingHint = value; Invalidate(); } }
        }

        public InterpolationMode InterpolationMode
        {
            get { return myInterpolationMode; }
            set { if (myInterpolationMode != value) { myInterpolationMode = value; Invalidate(); } }
        }

        public CompositingQuality CompositingQuality
        {
            get { return myCompositingQuality; }
            set { if (myCompositingQuality != value) { myCompositingQuality = value; Invalidate(); } }
        }

        public PixelOffsetMode PixelOffsetMode
        {
            get { return myPixelOffsetMode; }
            set { if (myPixelOffsetMode != value) { myPixelOffsetMode = value; Invalidate(); } }
        }

        internal SizeF ShadowOffset
        {
            get { return myShadowOffset; }
            set { myShadowOffset = value; Invalidate(); }
        }

        internal Color ShadowColor
        {
            get { return myShadowColor; }
            set { myShadowColor = value; Invalidate(); }
        }

        // True while the view paints a page for the printer.
        public virtual bool IsPrinting
        {
            get { return myPrinting; }
        }

        // Document-to-device scale of the drawing in progress: the zoom on screen, the print scale
        // while printing. (Read by the program through reflection for pen widths and fonts.)
        internal SizeF WorldScale
        {
            get
            {
                float s = myPrinting ? myPrintingScale : myDocScale;
                return new SizeF(s, s);
            }
        }

        internal void ApplyQuality(Graphics g)
        {
            g.SmoothingMode = mySmoothingMode;
            g.TextRenderingHint = myTextRenderingHint;
            g.InterpolationMode = myInterpolationMode;
            g.CompositingQuality = myCompositingQuality;
            g.PixelOffsetMode = myPixelOffsetMode;
        }

        // ---- sheet and grid -------------------------------------------------------------------------

        // The background paper; made by CreateSheet on first use.
        public GoSheet Sheet
        {
            get
            {
                if (mySheet == null)
                {
                    GoSheet sheet = CreateSheet();
                    if (sheet != null) sheet.OwnerView = this;
                    mySheet = sheet;
                }
                return mySheet;
            }
        }

        public virtual GoSheet CreateSheet()
        {
            GoSheet sheet = new GoSheet();
            sheet.UpdateBounds(null, PrintScale);
            return sheet;
        }

        public GoViewSheetStyle SheetStyle
        {
            get { return mySheetStyle; }
            set
            {
                if (mySheetStyle == value) return;
                mySheetStyle = value;
                GoSheet sheet = value != GoViewSheetStyle.None ? Sheet : mySheet;
                if (sheet != null) sheet.Visible = value != GoViewSheetStyle.None;
                if (value == GoViewSheetStyle.WholeSheet && sheet != null) ShowWholeSheet(sheet);
                UpdateScrollBars();
                Invalidate();
            }
        }

        private void ShowWholeSheet(GoSheet sheet)
        {
            RectangleF b = sheet.Bounds;
            Rectangle r = DisplayRectangle;
            if (b.Width <= 0 || b.Height <= 0 || r.Width <= 0 || r.Height <= 0) return;
            SetRealScale(Math.Min(r.Width / b.Width, r.Height / b.Height));
            DocPosition = b.Location;
        }

        // When set, the sheet's grid is the view's grid (for painting and snapping).
        public bool BackgroundHasSheet
        {
            get { return myBackgroundHasSheet; }
            set
            {
                if (myBackgroundHasSheet == value) return;
                myBackgroundHasSheet = value;
                Invalidate();
            }
        }

        // The view's own background grid.
        internal GoGrid Grid
        {
            get
            {
                if (myGrid == null)
                {
                    myGrid = new GoGrid();
                    myGrid.OwnerView = this;
                    myGrid.Style = GoViewGridStyle.None;
                }
                return myGrid;
            }
        }

        // The grid used for snapping: the sheet's when the background has a shown sheet.
        internal GoGrid SnapGrid
        {
            get
            {
                GoSheet sheet = mySheet;
                if (myBackgroundHasSheet && sheet != null && mySheetStyle != GoViewSheetStyle.None && sheet.Visible) return sheet.Grid;
                return Grid;
            }
        }

        internal bool SnapsDrag
        {
            get { return SnapGrid.SnapDrag != GoViewSnapStyle.None; }
        }

        internal bool SnapsResize
        {
            get { return SnapGrid.SnapResize != GoViewSnapStyle.None; }
        }

        public virtual SizeF GridCellSize
        {
            get { return Grid.CellSize; }
            set { Grid.CellSize = value; Invalidate(); }
        }

        public GoViewGridStyle GridStyle
        {
            get { return Grid.Style; }
            set { Grid.Style = value; Invalidate(); }
        }

        public GoViewSnapStyle GridSnapDrag
        {
            get { return Grid.SnapDrag; }
            set { Grid.SnapDrag = value; }
        }

        public GoViewSnapStyle GridSnapResize
        {
            get { return Grid.SnapResize; }
            set { Grid.SnapResize = value; }
        }

        public Color GridLineColor
        {
            get { return Grid.LineColor; }
            set { Grid.LineColor = value; Invalidate(); }
        }

        public DashStyle GridLineDashStyle
        {
            get { return Grid.LineDashStyle; }
            set { Grid.LineDashStyle = value; Invalidate(); }
        }

        public DashStyle GridMajorLineDashStyle
        {
            get { return Grid.MajorLineDashStyle; }
            set { Grid.MajorLineDashStyle = value; Invalidate(); }
        }

        public Size GridMajorLineFrequency
        {
            get { return Grid.MajorLineFrequency; }
            set { Grid.MajorLineFrequency = value; Invalidate(); }
        }

        // The grid point nearest to p (the sheet's grid when the background has the sheet).
        public virtual PointF FindNearestGridPoint(PointF p)
        {
            return SnapGrid.FindNearestGridPoint(p, null);
        }

        // ---- painting ----------------------------------------------------------------------------------

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // everything is painted in OnPaint
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, e.ClipRectangle);
            }
            if (mySelection != null) mySelection.UpdateHandlesIfDirty();
            Rectangle area = DisplayRectangle;
            Rectangle clip = Rectangle.Intersect(area, e.ClipRectangle);
            if (clip.Width > 0 && clip.Height > 0)
            {
                GraphicsState state = g.Save();
                try
                {
                    ApplyQuality(g);
                    g.SetClip(clip);
                    float s = myDocScale;
                    PointF pos = myDocPosition;
                    g.TranslateTransform(area.X, area.Y);
                    g.ScaleTransform(s, s);
                    g.TranslateTransform(-pos.X, -pos.Y);
                    RectangleF docClip = ConvertViewToDoc(clip);
                    float pad = 2 / s;
                    docClip.Inflate(pad, pad);
                    PaintBackgroundDecoration(g, docClip);
                    PaintObjects(g, docClip);
                }
                finally
                {
                    g.Restore(state);
                }
            }
            if (myXorBoxShown && myXorBox.Width >= 0 && myXorBox.Height >= 0)
            {
                using (Pen p1 = new Pen(Color.White, 1))
                using (Pen p2 = new Pen(Color.Black, 1))
                {
                    p2.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(p1, myXorBox);
                    g.DrawRectangle(p2, myXorBox);
                }
            }
            PaintBorder(g);
            base.OnPaint(e);
        }

        private void PaintBorder(Graphics g)
        {
            Rectangle r = ClientRectangle;
            switch (myBorderStyle)
            {
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(g, r, Color.Black, ButtonBorderStyle.Solid);
                    break;
                case BorderStyle.Fixed3D:
                    ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
                    break;
            }
        }

        // The sheet (paper, margins, its grid) and the view's own grid.
        internal virtual void PaintBackgroundDecoration(Graphics g, RectangleF docClip)
        {
            if (mySheetStyle != GoViewSheetStyle.None)
            {
                GoSheet sheet = Sheet;
                if (sheet != null && sheet.Visible) sheet.Paint(g, this);
            }
            GoGrid grid = myGrid;
            if (grid != null && grid.Style != GoViewGridStyle.None)
            {
                grid.PaintGrid(g, this, docClip, docClip);
            }
        }

        // The objects of every layer, back to front.
        internal void PaintObjects(Graphics g, RectangleF docClip)
        {
            foreach (GoLayer layer in AllLayers)
            {
                if (myPrinting && layer.IsInView) continue;
                layer.Paint(g, this, docClip);
            }
        }

        // Shows (drawnew) or removes the rubber-band frame (view coordinates).
        public virtual void DrawXorBox(Rectangle rect, bool drawnew)
        {
            Rectangle old = myXorBox;
            bool wasShown = myXorBoxShown;
            myXorBox = rect;
            myXorBoxShown = drawnew;
            if (wasShown)
            {
                old.Inflate(2, 2);
                Invalidate(old);
            }
            if (drawnew)
            {
                Rectangle r = rect;
                r.Inflate(2, 2);
                Invalidate(r);
            }
            Update();
        }

        // A picture of the objects (at 100%, at most 2000 pixels wide or high), e.g. for the
        // clipboard.
        public virtual Bitmap GetBitmapFromCollection(IGoCollection coll)
        {
            RectangleF b = GoDocument.ComputeBounds(coll, this);
            if (b.Width <= 0 || b.Height <= 0) b = new RectangleF(b.X, b.Y, Math.Max(1, b.Width), Math.Max(1, b.Height));
            float scale = 1f;
            float maxDim = Math.Max(b.Width, b.Height);
            if (maxDim > 2000) scale = 2000 / maxDim;
            int w = Math.Max(1, (int)Math.Ceiling(b.Width * scale) + 2);
            int h = Math.Max(1, (int)Math.Ceiling(b.Height * scale) + 2);
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Color back = BackColor;
                if (Document != null && Document.PaperColor != Color.Empty) back = Document.PaperColor;
                using (SolidBrush br = new SolidBrush(back)) g.FillRectangle(br, 0, 0, w, h);
                ApplyQuality(g);
                g.TranslateTransform(1, 1);
                g.ScaleTransform(scale, scale);
                g.TranslateTransform(-b.X, -b.Y);
                List<GoObject> objs = new List<GoObject>();
                HashSet<GoObject> all = new HashSet<GoObject>();
                if (coll != null) foreach (GoObject o in coll) if (o != null) all.Add(o);
                foreach (GoObject o in all)
                {
                    bool parentIn = false;
                    for (GoObject p = o.Parent; p != null; p = p.Parent) if (all.Contains(p)) { parentIn = true; break; }
                    if (!parentIn) objs.Add(o);
                }
                GoCollection sorted = new GoCollection();
                foreach (GoObject o in objs) sorted.Add(o);
                GoDocument doc = Document;
                if (doc != null) doc.Layers.SortByZOrder(sorted);
                foreach (GoObject o in sorted)
                {
                    if (o.CanView()) o.Paint(g, this);
                }
            }
            return bmp;
        }
    }
}
