/*
 * An editable, non-selectable text object that filters typed input through an optional
 * character-class pattern and paints itself with its own line-by-line loop instead of the base
 * painter. Paint draws the optional shadow, background and border, then calls paintText for the
 * shadow text and the real text. paintText splits the string at line breaks with
 * FindFirstLineBreak and stacks the lines down the bounds. The string format, the largest fitting
 * font and the view's world scale are read from base-class internals through reflection, and each
 * falls back to a default value if the call fails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    [Serializable]
    class DesignerText : GoText
    {
        private Font m_pointFont;
        public Font PointFont { get { return m_pointFont; } set { m_pointFont = value; } }

        /// <summary>
        /// Character-class pattern such as "[0-9]" listing the characters an edit may keep; an
        /// empty string turns filtering off.
        /// </summary>
        private string m_regExp = string.Empty ;
        public string RegExp { get { return m_regExp; } set { m_regExp = value; } }

        public DesignerText()
            : base()
        {
            Editable = true;
            Selectable = false;
        }

        public override GoControl CreateEditor(GoView view)
        {
            GoControl editor = base.CreateEditor(view);
            // The in-place editor is created as a DesignerControlTextBox rather than the base
            // control type.
            editor.ControlType = typeof(Designer.Widget.DesignerControlTextBox);
            return editor;
        }

        /// <summary>
        /// Inserts '^' after the first '[' so the pattern matches every disallowed character, then
        /// removes those matches: "[0-9]" becomes "[^0-9]" and "a1b2" becomes "12". If nothing
        /// survives, the old text is kept. With no '[' in the pattern, IndexOf gives -1 and '^'
        /// lands at index 0 as a start anchor. Empty input or an empty pattern skips the filter.
        /// </summary>
        public override bool DoEdit(GoView view, string oldtext, string newtext)
        {
            if(newtext != string.Empty && m_regExp != string.Empty )
            {
                int pos = m_regExp.IndexOf("[");
                Regex reg = new Regex(m_regExp.Insert(pos + 1, "^"));
                newtext = reg.Replace(newtext, "");
                if(newtext == string.Empty )
                {
                    newtext = oldtext;
                }
             }
                return base.DoEdit(view, oldtext, newtext);
        }

        public override void Paint(Graphics g, GoView view)
        {
            // If the base PaintGreek call reports that it painted, nothing else is drawn.
            if (PaintGreek(g, view))
                return;

            RectangleF rect = Bounds;
            if (! TransparentBackground)
            {
                if (Shadowed)
                {
                    SizeF offset = GetShadowOffset(view);
                    Brush sbrush = GetShadowBrush(view);
                    GoShape.DrawRectangle(g, view, null, sbrush, rect.X + offset.Width, rect.Y + offset.Height, rect.Width, rect.Height);
                }

                Color backgroundColor = BackgroundColor;
                // The stock white brush is shared and must not be disposed, so only a newly
                // created brush is disposed below.
                Brush brush = backgroundColor == Color.White ? Brushes.White : new SolidBrush(BackgroundColor);
                GoShape.DrawRectangle(g, view, null, brush, rect.X, rect.Y, rect.Width, rect.Height);
                if (backgroundColor != Color.White)
                {
                    brush.Dispose();
                }
            }

            string text = Text;
            float pensize = 1.0f;
            if (view != null)
            {
                // Pen width is one unit divided by the view's horizontal world scale, so at scale
                // 2 it is 0.5 world units and comes out one unit wide after scaling.
                pensize /= GetViewWorldScale(view).Width;
            }
            // The shadow border and shadow text are drawn only over a transparent background; an
            // opaque one already painted its shadow as a filled rectangle above.
            if (Shadowed && TransparentBackground)
            {
                RectangleF srect = rect;
                SizeF offset = GetShadowOffset(view);
                srect.X += offset.Width;
                srect.Y += offset.Height;
                if (Bordered)
                {
                    Pen spen = GetShadowPen(view, pensize);
                    GoShape.DrawRectangle(g, view, spen, null, srect.X - pensize / 2.0f, srect.Y, srect.Width + pensize, srect.Height);
                }
                if (text.Length > 0)
                {
                    Brush stextbrush = GetShadowBrush(view);
                    paintText(text, g, view, srect, stextbrush);
                }
            }

            Color textColor = TextColor;
            if (Bordered)
            {
                Pen pen = new Pen(textColor, pensize);
                GoShape.DrawRectangle(g, view, pen, null, rect.X - pensize / 2.0f, rect.Y, rect.Width + pensize, rect.Height);
                pen.Dispose();
            }

            if (text.Length > 0)
            {
                Brush textbrush = textColor == Color.Black ? Brushes.Black : new SolidBrush(TextColor);
                paintText(text, g, view, rect, textbrush);
                if (textColor != Color.Black)
                {
                    textbrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws str inside rect one line at a time. When Clipping is on, the clip is narrowed to
        /// rect within the current clip and restored afterwards. Without Multiline, only the text
        /// before the first break is drawn. Each line goes into a rectangle pushed down by offsety.
        /// offsety grows by the measured wrapped height when Wrapping is on and by the font height
        /// otherwise, so blank lines between breaks still take up a line. Example without wrapping:
        /// "ab\r\ncd" draws "ab" at the top and "cd" one font height lower.
        /// </summary>
        private void paintText(string str, Graphics g, GoView view,
                   RectangleF rect, Brush textbrush)
        {
            if (str.Length == 0)
                return;
            Font f = Font;
            if (f == null) return;
            Font dynamicFont = null;
            float fh = f.GetHeight();
            bool doclipping = Clipping;
            Region oldregion = null;
            Region r = null;
            if (doclipping)
            {
                RectangleF irect = IntersectionRect(rect, g.ClipBounds);
                oldregion = g.Clip;
                r = new Region(irect);
                g.Clip = r;
            }
            if (!Multiline)
            {
                int breakpos = FindFirstLineBreak(str, 0);
                if (breakpos >= 0)
                {
                    str = str.Substring(0, breakpos);
                }
            }
            StringFormat sf = getStringFormat(view);
            // When printing auto-resizing text, a font between one size unit smaller and the
            // current size is used; it is owned here and disposed after drawing.
            if (view.IsPrinting && AutoResizes)
            {
                dynamicFont = findLargestFont(g, Bounds, f.Size - 1.0f, f.Size);
                f = dynamicFont;
            }
            float offsety = 0.0f;
            int start = 0;
            int end = -1;
            int nextstart = -1;
            bool stop = false;
            while (!stop)
            {
                // end is the next break at or after start and nextstart the index just past it; -1
                // marks the last segment and stops the loop.
                end = FindFirstLineBreak(str, start, ref nextstart);
                if (end == -1)
                {
                    end = str.Length;
                    stop = true;
                }
                if (start <= end)
                {
                    string teststr = str.Substring(start, end - start);
                    if (teststr.Length > 0)
                    {
                        // The 0.01 added to the height keeps the layout rectangle's height above
                        // zero once offsety reaches rect.Height.
                        RectangleF r2 = new RectangleF(rect.X, rect.Y + offsety, rect.Width, rect.Height - offsety + 0.01f);
                        g.DrawString(teststr, f, textbrush, r2, sf);
                        if (Wrapping)
                        {
                            int nchar;
                            int nline;
                            SizeF size = g.MeasureString(teststr, f, new SizeF(r2.Width, r2.Height), sf, out nchar, out nline);
                            // if we wrap, then we use whatever the real linespacing might be
                            offsety += size.Height;
                        }
                        else
                        {
                            // if we don't wrap, just use Font's value for LineSpacing
                            offsety += fh;
                        }
                    }
                    else
                    {
                        offsety += fh;
                    }
                }
                start = nextstart;
            }
            if (dynamicFont != null)
            {
                dynamicFont.Dispose();
            }
            if (doclipping && oldregion != null)
            {
                g.Clip = oldregion;
            }
            if (r != null)
            {
                r.Dispose();
            }
        }

        private int FindFirstLineBreak(string str, int start)
        {
            int nextline = 0;
            return FindFirstLineBreak(str, start, ref nextline);
        }

        /// <summary>
        /// Returns the index of the first '\r' or '\n' at or after start, or -1 with nextline left
        /// untouched. A "\r\n" pair counts as one break, so for "a\r\nb" it returns 1 and sets
        /// nextline to 3; a lone '\r' or '\n' sets nextline one past it.
        /// </summary>
        private int FindFirstLineBreak(string str, int start, ref int nextline)
        {
            char[] linebreakchars = new char[] { '\r', '\n' };
            int breakpos = str.IndexOfAny(linebreakchars, start);
            if (breakpos >= 0)
            {
                if (str[breakpos] == '\r'
                    && (breakpos + 1) < str.Length
                    && str[breakpos + 1] == '\n')
                {
                    nextline = breakpos + 2;
                }
                else
                {
                    nextline = breakpos + 1;
                }
            }
            return breakpos;
        }

        /// <summary>
        /// GoTextクラスのprivateメソッドであるStringFormatを呼び出すためのメソッド
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private StringFormat getStringFormat(GoView view)
        {
            try
            {
                // If the method is not found, the null MethodInfo throws inside the try and a
                // default StringFormat is returned instead.
                MethodInfo method = typeof(GoText).GetMethod("getStringFormat", BindingFlags.Instance | BindingFlags.NonPublic);
                object[] args = new object[1] { view };
                return method.Invoke(this, args) as StringFormat;
            }
            catch (System.Exception)
            {
                return new StringFormat();
            }
        }

        /// <summary>
        /// GoTextクラスのprivateメソッドであるfindLargestFontを呼び出すためのメソッド
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="minfsize"></param>
        /// <param name="maxfsize"></param>
        /// <returns></returns>
        private Font findLargestFont(Graphics g, RectangleF rect, float minfsize, float maxfsize)
        {
            try
            {
                MethodInfo method = typeof(GoText).GetMethod("findLargestFont", BindingFlags.Instance | BindingFlags.NonPublic);
                object[] args = new object[] { g, rect, minfsize, maxfsize };
                return method.Invoke(this, args) as Font;
            }
            catch (System.Exception)
            {
                // The fallback font is a copy of the shared Control.DefaultFont, since paintText
                // disposes whatever this method returns.
                return (Font)Control.DefaultFont.Clone();
            }
        }

        /// <summary>
        /// 2つの矩形が重なる部分の矩形を求めるメソッド
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private RectangleF IntersectionRect(RectangleF a, RectangleF b)
        {
            // Width and height are clamped at zero, so disjoint rectangles give an empty one: a =
            // (0,0,10,10) and b = (20,0,5,5) give x 20 and right 10, so the width is 0.
            float x = Math.Max(a.X, b.X);
            float y = Math.Max(a.Y, b.Y);
            float right = Math.Min(a.X + a.Width, b.X + b.Width);
            float bottom = Math.Min(a.Y + a.Height, b.Y + b.Height);
            return new RectangleF(x, y, Math.Max(0.0f, right - x), Math.Max(0.0f, bottom - y));
        }

        /// <summary>
        /// GoViewクラスの非公開プロパティであるWorldScaleを取得するためのメソッド
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private SizeF GetViewWorldScale(GoView view)
        {
            try
            {
                // If the property is missing or its value is not a SizeF, the lookup or .Value
                // throws and the scale falls back to (1, 1), which leaves the pen one world unit
                // wide.
                Nullable<SizeF> value = typeof(GoView).GetProperty("WorldScale", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view) as Nullable<SizeF>;
                return value.Value;
            }
            catch (System.Exception)
            {
                return new SizeF(1, 1);
            }
        }
    }
}
