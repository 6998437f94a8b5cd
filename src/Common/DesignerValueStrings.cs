using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace Designer.Common
{
    /// <summary>
    /// Colours as the short text the designer stores in sheets and sends to its host:
    /// "R, G, B" for an opaque colour and "A, R, G, B" otherwise.
    /// </summary>
    public static class DesignerColor
    {
        /// <summary>The text for a colour; an empty colour gives an empty string.</summary>
        public static string SimpleString(this Color color)
        {
            if (color.IsEmpty)
            {
                return string.Empty;
            }
            if (color.A == 255)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", color.R, color.G, color.B);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// The colour a text names: "R, G, B", "A, R, G, B", a web colour ("#RRGGBB") or a colour
        /// name ("Red"). Text that names no colour gives defaultColor.
        /// </summary>
        public static Color SimpleStringParse(this Color defaultColor, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultColor;
            }
            string[] parts = text.Split(',');
            if (parts.Length == 3 || parts.Length == 4)
            {
                int[] v = new int[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v[i]) || v[i] < 0 || v[i] > 255)
                    {
                        return defaultColor;
                    }
                }
                return parts.Length == 3 ? Color.FromArgb(v[0], v[1], v[2]) : Color.FromArgb(v[0], v[1], v[2], v[3]);
            }
            try
            {
                Color c = ColorTranslator.FromHtml(text.Trim());
                return c.IsEmpty ? defaultColor : c;
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }
    }

    /// <summary>
    /// Points as the short text the designer stores and sends: "X, Y" (invariant culture).
    /// </summary>
    public static class DesignerPoint
    {
        public static string SimpleString(PointF point)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", point.X, point.Y);
        }

        /// <summary>The point a text names, or defaultPoint when it names none.</summary>
        public static PointF SimpleStringParse(PointF defaultPoint, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultPoint;
            }
            string[] parts = text.Split(',');
            float x, y;
            if (parts.Length != 2
                || !float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return defaultPoint;
            }
            return new PointF(x, y);
        }
    }

    /// <summary>
    /// Images as Base64 text of their PNG form, as sheet images are stored and sent.
    /// </summary>
    public static class DesignerImage
    {
        /// <summary>The Base64 PNG of the image; no image gives an empty string.</summary>
        public static string Base64String(Image image)
        {
            if (image == null)
            {
                return string.Empty;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>The image a Base64 text holds, or null when it holds none.</summary>
        public static Image Base64StringParse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                byte[] bytes = Convert.FromBase64String(text);
                using (MemoryStream ms = new MemoryStream(bytes))
                using (Image img = Image.FromStream(ms))
                {
                    // A copy, so the image does not depend on the closed stream.
                    return new Bitmap(img);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// UUIDs as text ("xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx") and as their 16 bytes in the
    /// order the text reads (RFC 4122), as the host carries them in "d:" byte values.
    /// </summary>
    public static class UuidMaker
    {
        public static string NewUuidString()
        {
            return Guid.NewGuid().ToString("D");
        }

        /// <summary>The text of 16 UUID bytes; anything else gives an empty string.</summary>
        public static string ByteToString(byte[] bytes)
        {
            if (bytes == null || bytes.Length != 16)
            {
                return string.Empty;
            }
            string hex = BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
            return hex.Substring(0, 8) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4) + "-"
                + hex.Substring(16, 4) + "-" + hex.Substring(20, 12);
        }

        /// <summary>The 16 bytes of a UUID text (hyphens and braces allowed); anything else gives an empty array.</summary>
        public static byte[] StringToByte(string text)
        {
            string hex = (text ?? string.Empty).Replace("-", "").Replace("{", "").Replace("}", "");
            if (hex.Length != 32)
            {
                return new byte[0];
            }
            byte[] bytes = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return new byte[0];
                }
            }
            return bytes;
        }
    }

    /// <summary>
    /// Streams to and from bytes and text (UTF-8), for saving and reading sheets.
    /// </summary>
    public static class StreamConverter
    {
        /// <summary>The rest of the stream as bytes (from its start when it can seek).</summary>
        public static byte[] StreamToByte(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static Stream ByteToStream(byte[] bytes)
        {
            return new MemoryStream(bytes ?? new byte[0]);
        }

        /// <summary>The stream's content as UTF-8 text (a byte order mark is dropped).</summary>
        public static string StreamToString(Stream stream)
        {
            byte[] bytes = StreamToByte(stream);
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        public static Stream StringToStream(string text)
        {
            return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }
}
