using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Designer.Common
{
    /// <summary>
    /// Measures text as it will be drawn, for sizing tool bar parts.
    /// </summary>
    public static class StringSizeCalculator
    {
        /// <summary>
        /// The size the text takes in the font, wrapped within the given area.
        /// </summary>
        public static SizeF StringSize(string text, Font font, Size area)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                return g.MeasureString(text ?? string.Empty, font, new SizeF(area.Width, area.Height));
            }
        }
    }

    /// <summary>
    /// Makes mouse cursors from bitmaps.
    /// </summary>
    public static class CursorCreator
    {
        /// <summary>
        /// A cursor showing the bitmap, with its hot spot at (xHotSpot, yHotSpot) of the bitmap
        /// (kept inside it). The bitmap is written as a 32-bit cursor resource.
        /// </summary>
        public static Cursor CreateCursor(Bitmap bitmap, int xHotSpot, int yHotSpot)
        {
            int w = Math.Min(bitmap.Width, 256), h = Math.Min(bitmap.Height, 256);
            int x = Math.Max(0, Math.Min(xHotSpot, w - 1));
            int y = Math.Max(0, Math.Min(yHotSpot, h - 1));
            int maskStride = ((w + 31) / 32) * 4;
            int imageSize = 40 + w * h * 4 + maskStride * h;

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // ICONDIR: reserved, type 2 (cursor), one image.
            bw.Write((short)0); bw.Write((short)2); bw.Write((short)1);
            // ICONDIRENTRY with the hot spot.
            bw.Write((byte)(w == 256 ? 0 : w)); bw.Write((byte)(h == 256 ? 0 : h));
            bw.Write((byte)0); bw.Write((byte)0);
            bw.Write((short)x); bw.Write((short)y);
            bw.Write(imageSize); bw.Write(6 + 16);
            // BITMAPINFOHEADER; the height counts the colour image and the mask.
            bw.Write(40); bw.Write(w); bw.Write(h * 2);
            bw.Write((short)1); bw.Write((short)32);
            bw.Write(0); bw.Write(w * h * 4 + maskStride * h);
            bw.Write(0); bw.Write(0); bw.Write(0); bw.Write(0);
            // Colour image, bottom row first, BGRA.
            for (int row = h - 1; row >= 0; row--)
            {
                for (int col = 0; col < w; col++)
                {
                    Color c = bitmap.GetPixel(col, row);
                    bw.Write(c.B); bw.Write(c.G); bw.Write(c.R); bw.Write(c.A);
                }
            }
            // AND mask, bottom row first: set where the image is transparent.
            for (int row = h - 1; row >= 0; row--)
            {
                byte[] line = new byte[maskStride];
                for (int col = 0; col < w; col++)
                {
                    if (bitmap.GetPixel(col, row).A == 0)
                    {
                        line[col / 8] |= (byte)(0x80 >> (col % 8));
                    }
                }
                bw.Write(line);
            }
            bw.Flush();
            ms.Position = 0;
            return new Cursor(ms);
        }
    }

    /// <summary>
    /// Sizes in pixels for the screen's resolution: the designer's sizes are given for 96 DPI.
    /// </summary>
    public class ScalingConverter
    {
        private readonly float m_scale;

        public ScalingConverter(float dpi)
        {
            m_scale = dpi > 0 ? dpi / 96f : 1f;
        }

        /// <summary>Screen DPI / 96.</summary>
        public float Scale
        {
            get { return m_scale; }
        }

        public float calculateByScale(int value)
        {
            return value * m_scale;
        }

        public Size calculateSizeByScale(Size size)
        {
            return new Size((int)Math.Round(size.Width * m_scale), (int)Math.Round(size.Height * m_scale));
        }
    }

    /// <summary>The one ScalingConverter of the program, for the screen's DPI.</summary>
    public static class ScalingConverterInstance
    {
        private static ScalingConverter s_instance = null;
        private static readonly object s_lock = new object();

        public static ScalingConverter instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    float dpi = 96f;
                    try
                    {
                        using (Bitmap bmp = new Bitmap(1, 1))
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            dpi = g.DpiX;
                        }
                        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            dpi = g.DpiX;
                        }
                    }
                    catch (Exception)
                    {
                        // Without a screen to ask, the bitmap's resolution stands.
                    }
                    s_instance = new ScalingConverter(dpi);
                }
                return s_instance;
            }
        }
    }
}

namespace Designer
{
    /// <summary>
    /// Shortens text with "..." so that it fits a width.
    /// </summary>
    public static class Ellipsis
    {
        public const string ELLIPSIS_TEXT = "...";

        /// <summary>Where the text is cut.</summary>
        public enum EllipsisFormat
        {
            None,
            Start,
            Middle,
            End,
        }

        /// <summary>
        /// The text unchanged when it fits the width in the font, otherwise cut at the place the
        /// format names, with "..." where the cut is, as long as still fits.
        /// </summary>
        public static string Trimming(string text, Graphics g, Font font, int width, EllipsisFormat format)
        {
            if (string.IsNullOrEmpty(text) || format == EllipsisFormat.None || g == null || font == null)
            {
                return text;
            }
            Func<string, bool> fits = s => g.MeasureString(s, font).Width <= width;
            if (fits(text))
            {
                return text;
            }
            for (int keep = text.Length - 1; keep > 0; keep--)
            {
                string candidate;
                switch (format)
                {
                    case EllipsisFormat.Start:
                        candidate = ELLIPSIS_TEXT + text.Substring(text.Length - keep);
                        break;
                    case EllipsisFormat.Middle:
                        int head = (keep + 1) / 2;
                        candidate = text.Substring(0, head) + ELLIPSIS_TEXT + text.Substring(text.Length - (keep - head));
                        break;
                    default:
                        candidate = text.Substring(0, keep) + ELLIPSIS_TEXT;
                        break;
                }
                if (fits(candidate))
                {
                    return candidate;
                }
            }
            return ELLIPSIS_TEXT;
        }
    }
}
