// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): printing through a PrintDocument. The printed area
// (PrintDocumentTopLeft/PrintDocumentSize, document units) is scaled by PrintScale (printer
// hundredths of an inch per document unit) and split into as many pages as it needs.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public partial class GoView
    {
        private float myPrintScale = 1f;
        private int myPrintPageIndex;

        public float PrintScale
        {
            get { return myPrintScale; }
            set { if (value > 0) myPrintScale = value; }
        }

        public virtual PointF PrintDocumentTopLeft
        {
            get { return PrintableBounds().Location; }
        }

        public virtual SizeF PrintDocumentSize
        {
            get { return PrintableBounds().Size; }
        }

        private RectangleF PrintableBounds()
        {
            GoDocument doc = Document;
            bool any = false;
            RectangleF r = RectangleF.Empty;
            if (doc != null)
            {
                foreach (GoObject obj in doc)
                {
                    if (!obj.CanView() || !obj.Printable) continue;
                    RectangleF b = obj.ExpandPaintBounds(obj.Bounds, this);
                    r = any ? RectangleF.Union(r, b) : b;
                    any = true;
                }
            }
            if (!ShowsNegativeCoordinates && any)
            {
                r = RectangleF.FromLTRB(Math.Max(0, r.Left), Math.Max(0, r.Top), Math.Max(0, r.Right), Math.Max(0, r.Bottom));
            }
            if (r.Width <= 0) r.Width = 1;
            if (r.Height <= 0) r.Height = 1;
            return r;
        }

        // Asks for a printer (print dialog) and prints the document.
        public virtual void Print()
        {
            using (PrintDocument pd = new PrintDocument())
            {
                pd.DocumentName = string.IsNullOrEmpty(Text) ? "Diagram" : Text;
                pd.BeginPrint += (s, e) => { myPrintPageIndex = 0; };
                pd.PrintPage += PrintDocumentPage;
                using (PrintDialog dlg = new PrintDialog())
                {
                    dlg.Document = pd;
                    dlg.UseEXDialog = true;
                    if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;
                    try
                    {
                        pd.Print();
                    }
                    catch (InvalidPrinterException ex)
                    {
                        MessageBox.Show(FindForm(), ex.Message, pd.DocumentName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        // Prints the next page of the printed area (PrintPage handler of the PrintDocument).
        public virtual void PrintDocumentPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle margins = e.MarginBounds;
            float scale = PrintScale;
            if (scale <= 0) scale = 1;
            RectangleF area = new RectangleF(PrintDocumentTopLeft, PrintDocumentSize);
            float pageW = margins.Width / scale;
            float pageH = margins.Height / scale;
            int hpmax = Math.Max(1, (int)Math.Ceiling(area.Width / Math.Max(1e-3f, pageW) - 1e-4));
            int vpmax = Math.Max(1, (int)Math.Ceiling(area.Height / Math.Max(1e-3f, pageH) - 1e-4));
            int count = hpmax * vpmax;
            if (myPrintPageIndex >= count) myPrintPageIndex = 0;
            int hpnum = myPrintPageIndex % hpmax;
            int vpnum = myPrintPageIndex / hpmax;
            bool oldPrinting = myPrinting;
            float oldScale = myPrintingScale;
            myPrinting = true;
            myPrintingScale = scale;
            try
            {
                PrintDecoration(g, e, hpnum, hpmax, vpnum, vpmax);
                GraphicsState state = g.Save();
                try
                {
                    ApplyQuality(g);
                    g.SetClip(margins);
                    g.TranslateTransform(margins.X, margins.Y);
                    g.ScaleTransform(scale, scale);
                    RectangleF page = new RectangleF(area.X + hpnum * pageW, area.Y + vpnum * pageH, pageW, pageH);
                    g.TranslateTransform(-page.X, -page.Y);
                    PaintObjects(g, page);
                }
                finally
                {
                    g.Restore(state);
                }
            }
            finally
            {
                myPrinting = oldPrinting;
                myPrintingScale = oldScale;
            }
            myPrintPageIndex++;
            e.HasMorePages = myPrintPageIndex < count;
            if (!e.HasMorePages) myPrintPageIndex = 0;
        }

        // Draws what a page has besides the document (called before the document is drawn);
        // the base draws nothing.
        protected virtual void PrintDecoration(Graphics g, PrintPageEventArgs e, int hpnum, int hpmax, int vpnum, int vpmax)
        {
        }
    }
}
