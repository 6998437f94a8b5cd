/*
 * A print preview control that draws only the first page of its own PrintDocument, scaled to fit
 * and centered. The scroll bar styles are removed when the window is created. Each paint reruns
 * the whole print job through a PreviewPrintController to get page images, draws the first one on
 * a white sheet with a black border, in colour or in grey as DefaultPageSettings.Color asks, then
 * disposes every page image. Any exception during this, including a print job that yields no
 * pages, falls back to the base control's painting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace Designer.Dialog.Print
{
    public class CustomPrintPreviewControl : PrintPreviewControl
    {
        #region styles
        private const int WS_VSCROLL = 0x200000;
        private const int WS_HSCROLL = 0x100000;
        #endregion

        private PrintDocument m_PrintDocument;
        /// <summary>
        /// The control paints from this field, not from the base control's document.
        /// </summary>
        public PrintDocument Document
        {
            get
            {
                return m_PrintDocument;
            }
            set
            {
                m_PrintDocument = value;
            }
        }

        public CustomPrintPreviewControl() : base()
        {

        }

        protected override CreateParams CreateParams
        {
            get 
            { 
                CreateParams cp = base.CreateParams;
                // Clearing both style bits means the window is created without horizontal or
                // vertical scroll bars.
                cp.Style &= ~WS_HSCROLL;
                cp.Style &= ~WS_VSCROLL;
                return cp; 
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;

            try
            {
                using (Brush bgBrush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(bgBrush, this.ClientRectangle);
                }

                // A document whose paper size has a zero or negative side is not previewed and
                // only the background is painted.
                if (m_PrintDocument != null &&
                    this.m_PrintDocument.DefaultPageSettings.PaperSize.Height > 0 && this.m_PrintDocument.DefaultPageSettings.PaperSize.Width > 0)
                {
                    PreviewPrintController controller = new PreviewPrintController();
                    m_PrintDocument.PrintController = controller;
                    m_PrintDocument.Print();
                    // Each entry holds a page image the controller produced; all of them are
                    // disposed in the finally block, not only the first.
                    PreviewPageInfo[] pageInfo = controller.GetPreviewPageInfo();
                    try
                    {
                    
                    Image image = pageInfo[0].Image;
                    Size size = pageInfo[0].PhysicalSize;

                    // calculate bounds of drawing of image
                    Rectangle bounds = this.ClientRectangle;
                    bounds.Inflate(-10, -10);

                    Rectangle dst_bounds = Rectangle.Empty; // bounds of painted image (in the PrintPreviewControl's client rect)
                    // Uniform scale that fits the page into the area left after a 10 pixel margin.
                    // Example: a 420x320 client gives a 400x300 area at (10,10); a page of
                    // 850x1100 gives min(0.4706, 0.2727) = 0.2727, a 231x300 sheet, X =
                    // (400-231)/2+10 = 94 and Y = 10.
                    float display_scale = Math.Min((float)bounds.Width / (float)size.Width, (float)bounds.Height / (float)size.Height);
                    dst_bounds.Size = new Size((int)((float)size.Width * display_scale), (int)((float)size.Height * display_scale));
                    dst_bounds.X = (bounds.Width - dst_bounds.Size.Width) / 2 + bounds.X;
                    dst_bounds.Y = (bounds.Height - dst_bounds.Size.Height) / 2 + bounds.Y;

                    // fill background of image
                    using (Brush border_brush = new SolidBrush(Color.White))
                    {
                        g.FillRectangle(border_brush, dst_bounds);
                    }

                    Rectangle image_in_bounds = dst_bounds;
                    // Shrinks by one pixel on each side so the border drawn later fits inside the
                    // white sheet.
                    image_in_bounds.Inflate(-1, -1);

                    if (this.Document.DefaultPageSettings.Color)
                    {
                        g.DrawImage(image, image_in_bounds);
                    }
                    else
                    {   // print as gray scaled
                        // Each output channel gets the same weighted sum of red, green and blue,
                        // with weights adding up to 1.0, so every pixel turns grey at its original
                        // brightness while alpha is left as it was.
                        ColorMatrix cm = new ColorMatrix(
                            new float[][]{
                                new float[]{0.3086f, 0.3086f, 0.3086f, 0f, 0f},
                                new float[]{0.6094f, 0.6094f, 0.6094f, 0f, 0f},
                                new float[]{0.0820f, 0.0820f, 0.0820f, 0f, 0f},
                                new float[]{0f,      0f,      0f,      1f, 0f},
                                new float[]{0f,      0f,      0f,      0f, 1f}});
                        ImageAttributes ia = new ImageAttributes();
                        ia.SetColorMatrix(cm);

                        g.DrawImage(image, image_in_bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
                    }
                    // draw border of image
                    using (Brush borderBrush = new SolidBrush(Color.Black))
                    using (System.Drawing.Pen borderPen = new System.Drawing.Pen(borderBrush))
                    {
                        // DrawRectangle with a one pixel pen covers the right and bottom edge
                        // pixels too, so width and height are reduced by one to keep the border
                        // inside image_in_bounds.
                        g.DrawRectangle(borderPen, new Rectangle(image_in_bounds.Location, new Size(image_in_bounds.Width - 1, image_in_bounds.Height - 1)));
                    }
                    }
                    finally
                    {
                        foreach (PreviewPageInfo info in pageInfo)
                            info.Image.Dispose();
                    }
                }
            }
            catch (Exception)
            {
                base.OnPaint(pevent);
            }
        }
    }
}
