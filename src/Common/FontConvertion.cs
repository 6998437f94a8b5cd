/*
 * Builds System.Drawing fonts. One method rescales a point-sized font to pixels at 96 pixels per
 * inch. The other assembles a font from keyed values and falls back to a base font for each
 * missing key. Both report success through the return value and give the font back through an out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Designer.Common
{
    class FontConvertion
    {
        #region Constant variable

        public const float WINDOWS_PIXEL_PER_INCH = 96.0F;
        public const float WINDOWS_POINT_PER_INCH = 72.0F;

        #endregion

        #region Public method

        /// <summary>
        /// フォントのサイズ単位を”Point”から”Pixel”に変換する
        /// </summary>
        /// <param name="f"></param>
        /// <param name="ret"></param>
        /// <returns></returns>
        public static bool ConvertUnitPt2Pix(Font f, out Font ret)
        {
            // Only a non-null font measured in points is converted; otherwise ret stays null and
            // false is returned.
            var isSucceed = true;
            ret = null;

            if (f == null)
            {
                isSucceed = false;
            }
            else if (f.Unit != GraphicsUnit.Point)
            {
                isSucceed = false;
            }

            if (isSucceed)
            {
                // A point is 1/72 inch, so size * 96 / 72 gives pixels: 12 pt becomes 16 px, and 9
                // pt becomes 12 px.
                float fontPixelSize = (f.Size * WINDOWS_PIXEL_PER_INCH) / WINDOWS_POINT_PER_INCH;
                try
                {
                    ret = new Font(f.FontFamily, fontPixelSize, f.Style, GraphicsUnit.Pixel);
                }
                catch (Exception)
                {
                    isSucceed = false;
                    ret = null;
                }
            }

            return isSucceed;
        }
        public static bool ConvertFromCommandValue(Dictionary<string, object> val, out Font font, Font baseFont)
        {
            // font starts as baseFont, so a null val returns false with the base font still
            // assigned.
            font = baseFont;
            
            if (val == null)
            {
                return false;
            }

            string fontName = baseFont.Name;
            if (val.ContainsKey("object_font_name"))
            {
                fontName = val["object_font_name"].ToString();
            }

            // The cast truncates, so a base size of 10.5 becomes 10. A size value must parse as a
            // whole number, so "10.5" also keeps the base size.
            int fontSize = (int)baseFont.Size;
            if (val.ContainsKey("object_font_size"))
            {
                int size = 0;
                if (int.TryParse(val["object_font_size"].ToString(), out size))
                {
                    fontSize = size;
                }
            }
            // Zero or negative sizes are raised to 1 before the font is built.
            if (fontSize <= 0)
            {
                fontSize = 1;
            }

            FontStyle fontStyle = FontStyle.Regular;

            bool bold = (baseFont.Style & FontStyle.Bold) != FontStyle.Regular;
            if (val.ContainsKey("object_font_bold"))
            {
                // bool.TryParse sets bold to false when the text isn't "true" or "false", so a
                // value it can't read turns the style off rather than keeping the base style.
                bool.TryParse(val["object_font_bold"].ToString(), out bold);
            }
            if (bold)
            {
                fontStyle |= FontStyle.Bold;
            }
            bool italic = (baseFont.Style & FontStyle.Italic) != FontStyle.Regular;
            if (val.ContainsKey("object_font_italic"))
            {
                bool.TryParse(val["object_font_italic"].ToString(), out italic);
            }
            if (italic)
            {
                fontStyle |= FontStyle.Italic;
            }
            bool strikeout = (baseFont.Style & FontStyle.Strikeout) != FontStyle.Regular;
            if (val.ContainsKey("object_font_strikeout"))
            {
                bool.TryParse(val["object_font_strikeout"].ToString(), out strikeout);
            }
            if (strikeout)
            {
                fontStyle |= FontStyle.Strikeout;
            }
            bool underline = (baseFont.Style & FontStyle.Underline) != FontStyle.Regular;
            if (val.ContainsKey("object_font_underline"))
            {
                bool.TryParse(val["object_font_underline"].ToString(), out underline);
            }
            if (underline)
            {
                fontStyle |= FontStyle.Underline;
            }

            // The new font takes the base font's unit, GDI character set and vertical flag, so
            // fontSize is read in baseFont's unit.
            font = new Font(fontName, fontSize, fontStyle, baseFont.Unit, baseFont.GdiCharSet, baseFont.GdiVerticalFont);

            return true;
        }

        #endregion
    }
}
