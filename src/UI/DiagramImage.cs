/*
 * An image placed in a diagram node that recolors itself against the node's icon background.
 * Setting Image caches every pixel's color. When painting, a node that is an IDiagramNode with a
 * GoRectangle icon has that rectangle rendered to a bitmap by CreateBackgroundImage.
 * CreateColorReplaceImage then replaces each opaque pixel with the inverse of the background color
 * under it. In every other case the image is painted normally.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using System.Drawing.Drawing2D;

namespace Designer.UI
{
    [Serializable]
    public class DiagramImage : GoImage
    {
        /// <summary>
        /// Cached pixel colors of the current image, indexed [x, y]; setting Image to null leaves
        /// the previous cache in place.
        /// </summary>
        private Color[,] m_imageColorArray;

        public override Image Image
        {
            get { return base.Image; }
            set
            {
                base.Image = value;
                if (value != null)
                {
                    // Copying into a Bitmap gives per-pixel access for any Image subclass.
                    Bitmap bitmap = new Bitmap(value);
                    m_imageColorArray = new Color[bitmap.Width, bitmap.Height];
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        for (int y = 0; y < bitmap.Height; y++)
                        {
                            m_imageColorArray[x, y] = bitmap.GetPixel(x, y);
                        }
                    }
                }
            }
        }

        public DiagramImage(Image image) : base()
        {
            Image = image;
            // The bounds keep their location but take the image's pixel size.
            Bounds = new RectangleF(Bounds.Location, image.Size);
            Selectable = false;
        }

        /// <summary>
        /// Returns an image of img's size in which each cached pixel with nonzero alpha becomes the
        /// inverted color of iconback at (sx + x, sy + y), keeping its alpha; e.g. background
        /// (200,100,0) gives (55,155,255). Other pixels stay transparent. iconback must cover sx +
        /// w by sy + h, and the cache must fit within w by h, or the pixel calls throw.
        /// </summary>
        private Image CreateColorReplaceImage(Image img, Bitmap iconback, int sx, int sy, GoView view)
        {
            if (img == null || iconback == null)
                return null;

            int w = img.Width;
            int h = img.Height;
            Bitmap imga = new Bitmap(w, h);

            using (Graphics g = Graphics.FromImage(imga))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.SmoothingMode = view.SmoothingMode;
                g.TextRenderingHint = view.TextRenderingHint;
                g.InterpolationMode = view.InterpolationMode;
                g.CompositingQuality = view.CompositingQuality;
                g.PixelOffsetMode = view.PixelOffsetMode;

                Color[,] backgroundImageArray = new Color[w, h];
                for (int x = 0; x < w; x++)
                {
                    for (int y = 0; y < h; y++)
                    {
                        backgroundImageArray[x, y] = iconback.GetPixel(sx + x, sy + y);
                    }
                }

                for (int p = 0; p < m_imageColorArray.GetLength(0); p++)
                {
                    for (int q = 0; q < m_imageColorArray.GetLength(1); q++)
                    {
                        Color imageColor = m_imageColorArray[p, q];
                        Color backgroundColor = backgroundImageArray[p, q];

                        if (imageColor.A != 0)
                        {
                            imga.SetPixel(p, q, Color.FromArgb(imageColor.A, 255 - backgroundColor.R, 255 - backgroundColor.G, 255 - backgroundColor.B));
                        }
                    }
                }

                Rectangle rect = new Rectangle(0, 0, w, h);
                g.DrawImage(imga, rect, 0, 0, w, h, GraphicsUnit.Pixel);
            }

            return imga;
        }

        public override void Paint(Graphics g, GoView view)
        {
            IDiagramNode node = Parent as IDiagramNode;
            if (node == null)
            {
                base.Paint(g, view);
                return;
            }

            GoRectangle pivot = node.Icon as GoRectangle;
            if (pivot == null)
            {
                base.Paint(g, view);
                return;
            }

            Image image = Image as Image;
            if (image == null)
            {
                base.Paint(g, view);
                return;
            }

            int w = image.Width;
            int h = image.Height;
            // The background bitmap has the icon rectangle's size, not the image's, so the image's
            // area is picked out of it by sx and sy.
            using (Bitmap backgroundImage = CreateBackgroundImage(w, h, pivot, view))
            {
                // Nodes that are not DiagramSnakeNode sample the background from its top-left
                // corner.
                int sx = 0;
                int sy = 0;
                if (node is DiagramSnakeNode)
                {
                    DiagramSnakeNode snakeNode = node as DiagramSnakeNode;
                    if (snakeNode.Snake.Name == "SnakeInput")
                    {
                        // If the icon is less than 6 wider than the image, the image is centered:
                        // icon 20, image 16 gives sx 2. Otherwise "SnakeInput" sits 3 from the
                        // right edge (icon 30, image 16 gives sx 11), and other snakes sit 3 from
                        // the left.
                        if (pivot.Width - image.Width < 6f)
                            sx = (int)((pivot.Width - image.Width) / 2f + 0.5f);
                        else
                            sx = (int)(pivot.Width - image.Width - 3f + 0.5f);
                        sy = 3;
                    }
                    else
                    {
                        if (pivot.Width - image.Width < 6f)
                            sx = (int)((pivot.Width - image.Width) / 2f + 0.5f);
                        else
                            sx = 3;
                        sy = 3;
                    }
                }
                using (Image destImage = CreateColorReplaceImage(image, backgroundImage, sx, sy, view))
                {
                    if (destImage != null)
                    {
                        // The recolored image is drawn scaled into this object's bounds.
                        g.DrawImage(destImage, Bounds);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the rectangle's pen and brush at the origin of a new bitmap the size of the
        /// rectangle, truncated to whole pixels; returns null without a view or rectangle.
        /// </summary>
        private Bitmap CreateBackgroundImage(int imgW, int imgH, GoRectangle rect, GoView view)
        {
            if (view == null || rect == null)
                return null;

            int w = (int)rect.Width;
            int h = (int)rect.Height;
            Bitmap bitmap = new Bitmap(w, h);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.SmoothingMode = view.SmoothingMode;
                g.TextRenderingHint = view.TextRenderingHint;
                g.InterpolationMode = view.InterpolationMode;
                g.CompositingQuality = view.CompositingQuality;
                g.PixelOffsetMode = view.PixelOffsetMode;

                Brush brush = null;
                if (rect.Brush != null)
                {
                    // The brush is cloned so the translation below does not alter the icon's own
                    // brush.
                    brush = rect.Brush.Clone() as Brush;
                    if (brush is PathGradientBrush)
                    {
                        PathGradientBrush pgb = brush as PathGradientBrush;
                        // A path gradient is positioned in document coordinates, so it is shifted
                        // by its rectangle's origin to line up with the bitmap's (0,0).
                        pgb.TranslateTransform(-pgb.Rectangle.X, -pgb.Rectangle.Y);
                        brush = pgb as Brush;
                    }
                }

                GoShape.DrawRectangle(g, view, rect.Pen, brush, 0f, 0f, w, h);
            }
            return bitmap;
        }
    }
}
