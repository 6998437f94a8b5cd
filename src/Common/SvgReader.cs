/*
 * Draws named SVG files from one folder into GDI+ bitmaps of a requested size, and returns a
 * caller-supplied bitmap when a file is missing, unreadable or fails to draw. FromSVG and
 * FromSVGIcon are the entry points: GetDocument loads and caches each parsed file by name, then
 * Render walks the element tree. Each element builds its drawing state from its parent's:
 * DrawElement copies the inherited Style, overlays the element's own attributes, pushes its
 * transform onto the Graphics state and restores it afterwards. BuildPath and AddPathData turn
 * shapes into GraphicsPath figures, which are then filled and stroked. SvgReaderInstance holds one
 * shared reader, so the cache is built once per process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace Designer.Common
{
    /// <summary>
    /// Draws the SVG images in Svg/ beside the exe (&lt;name&gt;.svg) into bitmaps of the size asked
    /// for, with GDI+. It knows the parts the shipped images use: svg with viewBox, g, rect,
    /// circle, ellipse, line, polyline, polygon and path (M L H V C Q Z, absolute and relative),
    /// the presentation attributes and style declarations fill, stroke, stroke-width, opacity,
    /// fill-opacity, stroke-opacity, and the transforms translate, scale, rotate and matrix.
    /// When an image cannot be found or read, the fallback bitmap given by the caller is returned.
    /// </summary>
    public class SvgReader
    {
        /// <summary>
        /// Files are looked up here as "&lt;dir&gt;/&lt;name&gt;.svg".
        /// </summary>
        private readonly string m_dirPath;
        /// <summary>
        /// Parsed documents keyed by image name, filled on the first successful load and guarded by
        /// locking on the dictionary itself, so repeated requests for a name skip reading the file.
        /// </summary>
        private readonly Dictionary<string, XmlDocument> m_documents = new Dictionary<string, XmlDocument>();

        public SvgReader(string dirPath)
        {
            m_dirPath = dirPath;
        }

        /// <summary>
        /// The image drawn at width x height pixels, or the fallback.
        /// </summary>
        public Image FromSVG(string name, Bitmap fallback, int width, int height)
        {
            // A bitmap cannot have a zero or negative side, so such sizes go straight to the
            // fallback. The fallback comes back as the same instance the caller passed, while a
            // successful draw yields a new Bitmap that the caller owns.
            if (width <= 0 || height <= 0)
            {
                return fallback;
            }
            XmlDocument doc = GetDocument(name);
            if (doc == null)
            {
                return fallback;
            }
            // Render can throw, for example on path data that runs out of numbers, so any
            // exception during drawing also yields the fallback.
            try
            {
                return Render(doc.DocumentElement, width, height);
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// The image drawn as a square icon that matches the height of text in the given font,
        /// times scale; or the fallback.
        /// </summary>
        public Image FromSVGIcon(string name, Bitmap fallback, Font font, float scale = 1.0f)
        {
            if (font == null)
            {
                return fallback;
            }
            // font.Height is the font's line spacing in pixels, and Math.Round rounds halves to
            // even: a height of 15 at scale 1.5 gives 22.5, then a 22 by 22 icon. A size of 0 or
            // less becomes the fallback in FromSVG.
            int size = (int)Math.Round(font.Height * scale);
            return FromSVG(name, fallback, size, size);
        }

        private XmlDocument GetDocument(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (m_documents)
            {
                XmlDocument doc;
                if (m_documents.TryGetValue(name, out doc))
                {
                    return doc;
                }
                string path = m_dirPath + "/" + name + ".svg";
                // Only successful loads are cached, so a missing file is checked again on every
                // call and is picked up once it exists.
                if (!File.Exists(path))
                {
                    return null;
                }
                try
                {
                    doc = new XmlDocument();
                    // With no resolver, loading fetches no external DTDs or entities that the file
                    // names.
                    doc.XmlResolver = null;
                    doc.Load(path);
                    // LocalName ignores any namespace prefix, so both "svg" and "svg:svg" roots
                    // are accepted; any other root is treated as unreadable.
                    if (doc.DocumentElement == null || doc.DocumentElement.LocalName != "svg")
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                m_documents.Add(name, doc);
                return doc;
            }
        }

        #region rendering

        /// <summary>
        /// Drawing properties carried down the element tree. The defaults match SVG's initial
        /// values: black fill, no stroke, stroke width 1 and full opacity. Color.Empty stands for
        /// "none".
        /// </summary>
        private class Style
        {
            public Color Fill = Color.Black;
            public Color Stroke = Color.Empty;
            public float StrokeWidth = 1f;
            public float Opacity = 1f;
            public float FillOpacity = 1f;
            public float StrokeOpacity = 1f;

            /// <summary>
            /// Every field is a value type, so the shallow clone is fully independent, and a child
            /// can change its style without affecting its parent's.
            /// </summary>
            public Style Copy()
            {
                return (Style)MemberwiseClone();
            }
        }

        private static Bitmap Render(XmlElement svg, int width, int height)
        {
            float[] viewBox = ParseNumbers(svg.GetAttribute("viewBox"));
            float vbX = 0, vbY = 0;
            // Without a usable viewBox, the width and height attributes give the source size. When
            // those are missing too, the target size is used, which gives a scale of 1.
            float vbW = ParseLength(svg.GetAttribute("width"), width);
            float vbH = ParseLength(svg.GetAttribute("height"), height);
            // The viewBox is used only when it holds exactly four numbers with a positive width
            // and height.
            if (viewBox.Length == 4 && viewBox[2] > 0 && viewBox[3] > 0)
            {
                vbX = viewBox[0]; vbY = viewBox[1]; vbW = viewBox[2]; vbH = viewBox[3];
            }

            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // Graphics prepends each new transform, so the translate below acts on points
                // first and the scale second. With viewBox "10 10 20 20" at 40 x 40, (10,10) maps
                // to (0,0) and (30,30) maps to (40,40).
                g.ScaleTransform(width / vbW, height / vbH);
                g.TranslateTransform(-vbX, -vbY);
                // The root svg element's own presentation attributes form the base style that
                // every child inherits.
                DrawChildren(g, svg, ApplyStyle(new Style(), svg));
            }
            return bmp;
        }

        private static void DrawChildren(Graphics g, XmlElement parent, Style style)
        {
            // Only element children are drawn; text, comment and other nodes are skipped.
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement elm = node as XmlElement;
                if (elm != null)
                {
                    DrawElement(g, elm, style);
                }
            }
        }

        private static void DrawElement(Graphics g, XmlElement elm, Style parentStyle)
        {
            // The style is copied before the element's attributes are applied, so they reach only
            // this element and its descendants, never its siblings.
            Style style = ApplyStyle(parentStyle.Copy(), elm);
            // Saving the state lets the transform below cover this element and, for a group, all
            // its children. Restore in finally undoes it even when drawing throws.
            GraphicsState state = g.Save();
            try
            {
                ApplyTransform(g, elm.GetAttribute("transform"));
                // Groups draw nothing themselves; they only pass on their style and transform.
                if (elm.LocalName == "g")
                {
                    DrawChildren(g, elm, style);
                    return;
                }
                using (GraphicsPath path = BuildPath(elm))
                {
                    if (path == null)
                    {
                        return;
                    }
                    // line and polyline are open shapes and are only stroked. Every other shape is
                    // filled unless its fill resolved to none.
                    bool open = elm.LocalName == "line" || elm.LocalName == "polyline";
                    if (!open && style.Fill != Color.Empty)
                    {
                        // Element opacity and fill-opacity multiply into the colour's alpha: 0.5
                        // and 0.5 turn alpha 255 into 64.
                        using (Brush b = new SolidBrush(WithAlpha(style.Fill, style.Opacity * style.FillOpacity)))
                        {
                            g.FillPath(b, path);
                        }
                    }
                    // A stroke is drawn only when this element or an ancestor set one, and only
                    // when its width is positive.
                    if (style.Stroke != Color.Empty && style.StrokeWidth > 0)
                    {
                        using (Pen p = new Pen(WithAlpha(style.Stroke, style.Opacity * style.StrokeOpacity), style.StrokeWidth))
                        {
                            p.LineJoin = LineJoin.Round;
                            p.StartCap = LineCap.Round;
                            p.EndCap = LineCap.Round;
                            g.DrawPath(p, path);
                        }
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Returns a path in the element's user units, or null when there is no drawable geometry:
        /// an unknown element name, a zero size, too few points, or path data with no drawn
        /// segment. DrawElement disposes the returned path.
        /// </summary>
        private static GraphicsPath BuildPath(XmlElement elm)
        {
            GraphicsPath path = new GraphicsPath();
            switch (elm.LocalName)
            {
                case "rect":
                    {
                        float x = Num(elm, "x"), y = Num(elm, "y"), w = Num(elm, "width"), h = Num(elm, "height");
                        // When only one of rx and ry is given, the other takes its value. With
                        // neither, both stay 0 and a plain rectangle is drawn.
                        float rx = Num(elm, "rx"), ry = elm.HasAttribute("ry") ? Num(elm, "ry") : rx;
                        if (!elm.HasAttribute("rx")) rx = ry;
                        if (w <= 0 || h <= 0) break;
                        // The radii are clamped to half of each side: width 10, height 6 and rx 4
                        // give rx 4 and ry 3.
                        rx = Math.Min(rx, w / 2); ry = Math.Min(ry, h / 2);
                        if (rx > 0 && ry > 0)
                        {
                            // The four corner arcs run clockwise from the top-left, each a quarter
                            // turn. GraphicsPath joins consecutive arcs with straight segments,
                            // and these form the sides.
                            path.AddArc(x, y, rx * 2, ry * 2, 180, 90);
                            path.AddArc(x + w - rx * 2, y, rx * 2, ry * 2, 270, 90);
                            path.AddArc(x + w - rx * 2, y + h - ry * 2, rx * 2, ry * 2, 0, 90);
                            path.AddArc(x, y + h - ry * 2, rx * 2, ry * 2, 90, 90);
                            path.CloseFigure();
                        }
                        else
                        {
                            path.AddRectangle(new RectangleF(x, y, w, h));
                        }
                        return path;
                    }
                case "circle":
                    {
                        float r = Num(elm, "r");
                        if (r <= 0) break;
                        path.AddEllipse(Num(elm, "cx") - r, Num(elm, "cy") - r, r * 2, r * 2);
                        return path;
                    }
                case "ellipse":
                    {
                        float rx = Num(elm, "rx"), ry = Num(elm, "ry");
                        if (rx <= 0 || ry <= 0) break;
                        path.AddEllipse(Num(elm, "cx") - rx, Num(elm, "cy") - ry, rx * 2, ry * 2);
                        return path;
                    }
                case "line":
                    path.AddLine(Num(elm, "x1"), Num(elm, "y1"), Num(elm, "x2"), Num(elm, "y2"));
                    return path;
                case "polyline":
                case "polygon":
                    {
                        float[] n = ParseNumbers(elm.GetAttribute("points"));
                        // At least two points are needed. An odd trailing number is dropped by the
                        // halving below.
                        if (n.Length < 4) break;
                        PointF[] pts = new PointF[n.Length / 2];
                        for (int i = 0; i < pts.Length; i++)
                        {
                            pts[i] = new PointF(n[i * 2], n[i * 2 + 1]);
                        }
                        path.AddLines(pts);
                        // A polygon's last point joins its first, while a polyline stays open.
                        if (elm.LocalName == "polygon") path.CloseFigure();
                        return path;
                    }
                case "path":
                    if (AddPathData(path, elm.GetAttribute("d")))
                    {
                        return path;
                    }
                    break;
            }
            path.Dispose();
            return null;
        }

        /// <summary>
        /// Tokens are single command letters or numbers. Commas and whitespace are never matched,
        /// so they act only as separators, and "1-2" splits into 1 and -2.
        /// </summary>
        private static readonly Regex s_pathToken = new Regex(@"[MmLlHhVvCcQqZz]|[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?");

        /// <summary>
        /// Returns true once at least one segment has been added. Coordinates follow the current
        /// point cur, and start remembers the last move target so that Z can return there.
        /// </summary>
        private static bool AddPathData(GraphicsPath path, string d)
        {
            List<string> tokens = new List<string>();
            foreach (Match m in s_pathToken.Matches(d ?? string.Empty))
            {
                tokens.Add(m.Value);
            }
            int i = 0;
            char cmd = ' ';
            PointF cur = PointF.Empty, start = PointF.Empty;
            bool any = false;
            // Reads the next token as a number. Running past the end, or meeting a letter where a
            // number is expected, throws, and FromSVG turns that into the fallback.
            Func<float> next = () => float.Parse(tokens[i++], CultureInfo.InvariantCulture);
            while (i < tokens.Count)
            {
                // A number where a letter could stand repeats the previous command, so "L 1 1 2 2"
                // draws two lines.
                if (char.IsLetter(tokens[i][0]))
                {
                    cmd = tokens[i++][0];
                    if (cmd == 'Z' || cmd == 'z')
                    {
                        path.CloseFigure();
                        // After a close, the current point returns to the figure's start, so a
                        // following relative command measures from there.
                        cur = start;
                        continue;
                    }
                }
                // A lower-case command letter means the coordinates are relative to the current
                // point.
                bool rel = char.IsLower(cmd);
                switch (char.ToUpper(cmd))
                {
                    case 'M':
                        {
                            // A move starts a new figure without drawing, so path data made only
                            // of moves returns false.
                            float x = next(), y = next();
                            cur = rel ? new PointF(cur.X + x, cur.Y + y) : new PointF(x, y);
                            start = cur;
                            path.StartFigure();
                            // Further pairs after a move are lines.
                            cmd = rel ? 'l' : 'L';
                            break;
                        }
                    case 'L':
                        {
                            float x = next(), y = next();
                            PointF p = rel ? new PointF(cur.X + x, cur.Y + y) : new PointF(x, y);
                            path.AddLine(cur, p);
                            cur = p;
                            any = true;
                            break;
                        }
                    case 'H':
                        {
                            float x = next();
                            PointF p = new PointF(rel ? cur.X + x : x, cur.Y);
                            path.AddLine(cur, p);
                            cur = p;
                            any = true;
                            break;
                        }
                    case 'V':
                        {
                            float y = next();
                            PointF p = new PointF(cur.X, rel ? cur.Y + y : y);
                            path.AddLine(cur, p);
                            cur = p;
                            any = true;
                            break;
                        }
                    case 'C':
                        {
                            float x1 = next(), y1 = next(), x2 = next(), y2 = next(), x = next(), y = next();
                            // For relative curves, all three points are offsets from the segment's
                            // start point, not from each other.
                            PointF o = rel ? cur : PointF.Empty;
                            PointF p = new PointF(o.X + x, o.Y + y);
                            path.AddBezier(cur, new PointF(o.X + x1, o.Y + y1), new PointF(o.X + x2, o.Y + y2), p);
                            cur = p;
                            any = true;
                            break;
                        }
                    case 'Q':
                        {
                            float x1 = next(), y1 = next(), x = next(), y = next();
                            PointF o = rel ? cur : PointF.Empty;
                            PointF q = new PointF(o.X + x1, o.Y + y1);
                            // Starting at cur (0,0) with q (3,3) and p (6,0), the cubic control
                            // points below come out at (2,2) and (4,2).
                            PointF p = new PointF(o.X + x, o.Y + y);
                            // A quadratic curve is the cubic with control points 2/3 of the way to q.
                            path.AddBezier(cur,
                                new PointF(cur.X + (q.X - cur.X) * 2 / 3, cur.Y + (q.Y - cur.Y) * 2 / 3),
                                new PointF(p.X + (q.X - p.X) * 2 / 3, p.Y + (q.Y - p.Y) * 2 / 3), p);
                            cur = p;
                            any = true;
                            break;
                        }
                    // Any other command letter, or numbers before the first command, make the
                    // method return false, and the element is skipped.
                    default:
                        return false;
                }
            }
            return any;
        }

        /// <summary>
        /// Presentation attributes are collected first and style declarations second, so "style"
        /// wins when both set the same property. Properties that neither sets keep the inherited
        /// value.
        /// </summary>
        private static Style ApplyStyle(Style style, XmlElement elm)
        {
            Dictionary<string, string> props = new Dictionary<string, string>();
            foreach (string name in new[] { "fill", "stroke", "stroke-width", "opacity", "fill-opacity", "stroke-opacity" })
            {
                if (elm.HasAttribute(name)) props[name] = elm.GetAttribute(name);
            }
            foreach (string decl in elm.GetAttribute("style").Split(';'))
            {
                int colon = decl.IndexOf(':');
                // Declarations without a colon or with an empty name are ignored. Names other than
                // the six handled below are collected but have no effect.
                if (colon > 0) props[decl.Substring(0, colon).Trim()] = decl.Substring(colon + 1).Trim();
            }
            foreach (var prop in props)
            {
                switch (prop.Key)
                {
                    case "fill": style.Fill = ParseColor(prop.Value, style.Fill); break;
                    case "stroke": style.Stroke = ParseColor(prop.Value, style.Stroke); break;
                    case "stroke-width": style.StrokeWidth = ParseLength(prop.Value, style.StrokeWidth); break;
                    // Opacity values that do not parse, such as "50%", become 1. An element's own
                    // opacity replaces the inherited value instead of multiplying with it.
                    case "opacity": style.Opacity = ParseLength(prop.Value, 1f); break;
                    case "fill-opacity": style.FillOpacity = ParseLength(prop.Value, 1f); break;
                    case "stroke-opacity": style.StrokeOpacity = ParseLength(prop.Value, 1f); break;
                }
            }
            return style;
        }

        private static readonly Regex s_transform = new Regex(@"(translate|scale|rotate|matrix)\s*\(([^)]*)\)");

        /// <summary>
        /// Transforms are applied in text order. Because Graphics prepends each one, the rightmost
        /// transform acts on points first, as SVG defines. Names other than these four are not
        /// matched.
        /// </summary>
        private static void ApplyTransform(Graphics g, string transform)
        {
            foreach (Match m in s_transform.Matches(transform ?? string.Empty))
            {
                float[] n = ParseNumbers(m.Groups[2].Value);
                switch (m.Groups[1].Value)
                {
                    case "translate":
                        if (n.Length >= 1) g.TranslateTransform(n[0], n.Length >= 2 ? n[1] : 0);
                        break;
                    case "scale":
                        if (n.Length >= 1) g.ScaleTransform(n[0], n.Length >= 2 ? n[1] : n[0]);
                        break;
                    case "rotate":
                        // Rotation about a point moves that point to the origin, rotates by the
                        // given degrees and moves it back; the steps are written in reverse
                        // because each transform is prepended.
                        if (n.Length >= 3)
                        {
                            g.TranslateTransform(n[1], n[2]);
                            g.RotateTransform(n[0]);
                            g.TranslateTransform(-n[1], -n[2]);
                        }
                        else if (n.Length >= 1)
                        {
                            g.RotateTransform(n[0]);
                        }
                        break;
                    case "matrix":
                        if (n.Length == 6)
                        {
                            // The six SVG values a b c d e f map in order to m11, m12, m21, m22,
                            // dx and dy.
                            using (Matrix mx = new Matrix(n[0], n[1], n[2], n[3], n[4], n[5]))
                            {
                                g.MultiplyTransform(mx);
                            }
                        }
                        break;
                }
            }
        }

        private static Color ParseColor(string text, Color inherited)
        {
            text = (text ?? string.Empty).Trim();
            // Empty text or "inherit" keeps the parent's colour. "none" and "transparent" give
            // Color.Empty, which suppresses the fill or stroke.
            if (text == string.Empty || text == "inherit") return inherited;
            if (text == "none" || text == "transparent") return Color.Empty;
            try
            {
                // A three-digit hex colour has each digit doubled, so "#f80" becomes "#ff8800".
                if (text.StartsWith("#") && text.Length == 4)
                {
                    text = "#" + text[1] + text[1] + text[2] + text[2] + text[3] + text[3];
                }
                if (text.StartsWith("rgb("))
                {
                    // rgb() values are truncated to int. Fewer than three numbers, or a value
                    // outside 0..255, throws into the catch, and the inherited colour is kept.
                    float[] n = ParseNumbers(text.Substring(4).TrimEnd(')'));
                    return Color.FromArgb((int)n[0], (int)n[1], (int)n[2]);
                }
                // Other text goes to ColorTranslator, which reads "#rrggbb" and known colour
                // names. Text it cannot read throws and also keeps the inherited colour.
                Color c = ColorTranslator.FromHtml(text);
                return c.IsEmpty ? inherited : c;
            }
            catch (Exception)
            {
                return inherited;
            }
        }

        private static Color WithAlpha(Color c, float opacity)
        {
            // Opacity is clamped to 0..1 and scales the colour's own alpha, so a colour that
            // already carries alpha keeps its proportion.
            int a = (int)Math.Round(c.A * Math.Max(0f, Math.Min(1f, opacity)));
            return Color.FromArgb(a, c.R, c.G, c.B);
        }

        /// <summary>
        /// A missing or unreadable attribute counts as 0.
        /// </summary>
        private static float Num(XmlElement elm, string attr)
        {
            return ParseLength(elm.GetAttribute(attr), 0f);
        }

        private static float ParseLength(string text, float def)
        {
            text = (text ?? string.Empty).Trim();
            // Only a "px" suffix is stripped; any other unit fails to parse and gives def.
            if (text.EndsWith("px")) text = text.Substring(0, text.Length - 2);
            float v;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        private static readonly Regex s_number = new Regex(@"[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?");

        /// <summary>
        /// Pulls every number out of a list, whatever the separators: "0,0 24 24" gives four
        /// values, and text with no numbers gives an empty array.
        /// </summary>
        private static float[] ParseNumbers(string text)
        {
            MatchCollection ms = s_number.Matches(text ?? string.Empty);
            float[] n = new float[ms.Count];
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = float.Parse(ms[i].Value, CultureInfo.InvariantCulture);
            }
            return n;
        }

        #endregion
    }

    /// <summary>The one SvgReader of the program, reading Svg/ beside the exe.</summary>
    public static class SvgReaderInstance
    {
        private static SvgReader s_instance = null;
        private static readonly object s_lock = new object();

        public static SvgReader instance()
        {
            // Creating the reader lazily under a lock makes concurrent first calls share one
            // reader and therefore one document cache.
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new SvgReader(DesignerDirectory.SvgDirPath);
                }
                return s_instance;
            }
        }
    }
}
