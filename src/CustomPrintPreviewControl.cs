/*
 * Draws a one-page print preview without scroll bars. Each paint runs the assigned document's
 * print job through a preview controller and takes the first rendered page. It scales that page to
 * fit inside a 10-pixel margin, centers it on a white sheet, and draws it in color or gray
 * according to the page settings. Any exception during this falls back to the base control's
 * painting.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace Designer
{
    /// <summary>
    /// Summary description for CustomPrintPreviewControl.
    /// </summary>
    public class CustomPrintPreviewControl : PrintPreviewControl
    {
        private const int WS_VSCROLL = 0x00200000;
        private const int WS_HSCROLL = 0x00100000;
        /// <summary>
        /// Paint reads this field, not the base class's document, so a document assigned only
        /// through the base class is not previewed here.
        /// </summary>
        private PrintDocument m_PrintDocument;

        public PrintDocument Document
        {
            get { return m_PrintDocument; }
            set { m_PrintDocument = value; }
        }
        /// <summary>
        /// Initializes a new instance of CustomPrintPreviewControl.
        /// </summary>
        public CustomPrintPreviewControl(){}

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clearing both scroll styles before the window is created means the control never
                // shows scroll bars; the page is always scaled to fit instead.
                cp.Style &= ~WS_HSCROLL;
                cp.Style &= ~WS_VSCROLL;
                return cp;
            }
        }

        /// <summary>
        /// Overrides the OnPaint method
        /// <param name="pevent">An OnPaint event</param>
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;

            try
            {
                using (Brush BkBrush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(BkBrush, ClientRectangle);
                }

                if (m_PrintDocument != null &&
                    0 < m_PrintDocument.DefaultPageSettings.PaperSize.Height &&
                    0 < m_PrintDocument.DefaultPageSettings.PaperSize.Width)
                {
                    PreviewPrintController pController = new PreviewPrintController();
                    // With a preview controller attached, Print renders pages to images rather
                    // than a printer, so the whole print job runs again on every paint.
                    m_PrintDocument.PrintController = pController;
                    m_PrintDocument.Print();

                    PreviewPageInfo[] pInfo = pController.GetPreviewPageInfo();
                    // Only the first page is shown; an empty page array makes this index throw,
                    // which the catch below turns into base painting.
                    Image img = pInfo[0].Image;
                    Size phsSize = pInfo[0].PhysicalSize;
                    Rectangle clientArea = ClientRectangle;
                    clientArea.Inflate(-10, -10);
                    Rectangle pageBounds = Rectangle.Empty;
                    // The smaller ratio keeps the whole page visible. For example, a 420x320
                    // client shrinks to 400x300 at (10,10); an 800x1000 page gives min(0.5, 0.3) =
                    // 0.3, a 240x300 sheet at X = (400-240)/2+10 = 90, Y = 10.
                    float scalingFactor = Math.Min((float)clientArea.Width / (float)phsSize.Width, (float)clientArea.Height / (float)phsSize.Height);
                    pageBounds.Size = new Size((int)((float)phsSize.Width * scalingFactor),
                        (int)((float)phsSize.Height * scalingFactor));
                    pageBounds.X = (clientArea.Width - pageBounds.Size.Width) / 2 + clientArea.X;
                    pageBounds.Y = (clientArea.Height - pageBounds.Size.Height) / 2 + clientArea.Y;
                    Brush brush = new SolidBrush(Color.White);
                    try
                    {
                        g.FillRectangle(brush, pageBounds);
                    }
                    finally
                    {
                        if (brush != null)
                            ((IDisposable)brush).Dispose();
                    }
                    Rectangle imgBounds = pageBounds;
                    // Shrinking by one pixel leaves a white edge between the sheet and the image.
                    imgBounds.Inflate(-1, -1);


                    if (Document.DefaultPageSettings.Color)
                        g.DrawImage(img, imgBounds);
                    else
                    {
                        // Each of the three output color channels gets the same weighted sum of
                        // red, green and blue, so the page draws in gray with alpha unchanged.
                        ColorMatrix cm = new ColorMatrix(new float[][]
                                    {
                                        new float[]{0.3086F,0.3086F,0.3086F,0,0},
                                        new float[]{0.6094F,0.6094F,0.6094F,0,0},
                                        new float[]{0.0820F,0.0820F,0.0820F,0,0},
                                        new float[]{0,0,0,1,0},
                                        new float[]{0,0,0,0,1}
                                    });

                        ImageAttributes ia = new ImageAttributes();
                        ia.SetColorMatrix(cm);
                        g.DrawImage(img, imgBounds, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
                    }


                    Brush Etched = new SolidBrush(Color.Black);
                    try
                    {
                        Pen pen = new Pen(Etched);
                        try
                        {
                            // Width and height are reduced by one because DrawRectangle covers one
                            // pixel more than its size, keeping the border inside the image
                            // bounds.
                            g.DrawRectangle(pen, new Rectangle(imgBounds.Location,
                                new Size(imgBounds.Width - 1, imgBounds.Height - 1)));
                        }
                        finally
                        {
                            if (pen != null)
                                ((IDisposable)pen).Dispose();
                        }
                    }
                    finally
                    {
                        if (Etched != null)
                            ((IDisposable)Etched).Dispose();
                    }
                    // Every rendered page image is disposed after painting, including pages that
                    // were never shown, since the next paint renders them again.
                    foreach (PreviewPageInfo info in pInfo)
                        info.Image.Dispose();
                }
            }
            catch (Exception)
            {
                base.OnPaint(pevent);
            }
        }
    }
}
