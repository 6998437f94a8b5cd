// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an object drawn with a pen and a brush, plus static GDI+ drawing
// helpers that accept a null pen or brush.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoShape : GoObject
    {
        internal const int ChangedPen = 1101;
        internal const int ChangedBrush = 1102;

        [NonSerialized] private Pen myPen = new Pen(Color.Black, 1);
        [NonSerialized] private Brush myBrush;
        private GoBrushStyle myBrushStyle = GoBrushStyle.None;
        private Color myBrushColor = Color.Empty;
        private Color myBrushForeColor = Color.Black;
        private Color myBrushMidColor = Color.Empty;
        private int myGradientSpot = MiddleTop;
        [NonSerialized] private RectangleF myBrushBounds;

        public GoShape()
        {
        }

        // Pens cannot be serialized: their color, width and dash style are kept instead.
        private Color mySerPenColor;
        private float mySerPenWidth;
        private DashStyle mySerPenDash;
        private bool mySerHasPen;

        [OnSerializing]
        private void OnSerializingShape(StreamingContext ctx)
        {
            mySerHasPen = myPen != null;
            if (myPen != null)
            {
                mySerPenColor = myPen.Color;
                mySerPenWidth = myPen.Width;
                mySerPenDash = myPen.DashStyle;
            }
        }

        [OnDeserialized]
        private void OnDeserializedShape(StreamingContext ctx)
        {
            if (mySerHasPen)
            {
                myPen = new Pen(mySerPenColor, mySerPenWidth);
                if (mySerPenDash != DashStyle.Custom) myPen.DashStyle = mySerPenDash;
            }
            myBrush = null;
        }

        // ---- pen -------------------------------------------------------------------------------

        public virtual Pen Pen
        {
            get { return myPen; }
            set
            {
                Pen old = myPen;
                if (old == value) return;
                myPen = value;
                Changed(ChangedPen, 0, old, NullRect, 0, value, NullRect);
            }
        }

        public virtual Color PenColor
        {
            get { return myPen != null ? myPen.Color : Color.Empty; }
            set
            {
                Pen old = myPen;
                if (old != null && old.Color == value) return;
                if (value.IsEmpty) { Pen = null; return; }
                Pen = MakePen(value, old != null ? old.Width : 1, old);
            }
        }

        public virtual float PenWidth
        {
            get { return myPen != null ? myPen.Width : 0; }
            set
            {
                Pen old = myPen;
                if (old != null && old.Width == value) return;
                Pen = MakePen(old != null ? old.Color : Color.Black, value, old);
            }
        }

        internal static Pen MakePen(Color c, float w, Pen like)
        {
            Pen p = new Pen(c, w);
            if (like != null)
            {
                try
                {
                    p.DashStyle = like.DashStyle;
                    if (like.DashStyle == DashStyle.Custom) p.DashPattern = like.DashPattern;
                    p.StartCap = like.StartCap;
                    p.EndCap = like.EndCap;
                    p.LineJoin = like.LineJoin;
                    p.Alignment = like.Alignment;
                }
                catch (Exception)
                {
                }
            }
            return p;
        }

        // ---- brush -----------------------------------------------------------------------------

        public virtual Brush Brush
        {
            get
            {
                if (myBrush == null || (myBrushStyle == GoBrushStyle.Linear || myBrushStyle == GoBrushStyle.Radial) && !myBrushBounds.Equals(Bounds))
                {
                    myBrush = MakeBrush();
                }
                return myBrush;
            }
            set
            {
                BrushState old = SaveBrush();
                if (value == null)
                {
                    myBrushStyle = GoBrushStyle.None;
                }
                else if (value is SolidBrush)
                {
                    myBrushStyle = GoBrushStyle.Solid;
                    myBrushColor = ((SolidBrush)value).Color;
                }
                else if (value is HatchBrush)
                {
                    HatchBrush hb = (HatchBrush)value;
                    myBrushStyle = FromHatch(hb.HatchStyle);
                    myBrushForeColor = hb.ForegroundColor;
                    myBrushColor = hb.BackgroundColor;
                }
                else if (value is LinearGradientBrush)
                {
                    LinearGradientBrush lb = (LinearGradientBrush)value;
                    myBrushStyle = GoBrushStyle.Linear;
                    if (lb.LinearColors != null && lb.LinearColors.Length >= 2)
                    {
                        myBrushColor = lb.LinearColors[0];
                        myBrushForeColor = lb.LinearColors[1];
                    }
                }
                myBrush = value;
                myBrushBounds = Bounds;
                BrushChanged(old);
            }
        }

        public virtual GoBrushStyle BrushStyle
        {
            get { return myBrushStyle; }
            set
            {
                if (myBrushStyle == value) return;
                ChangeBrush(() => myBrushStyle = value);
            }
        }

        // The fill color (the background of hatch styles, the start of gradients). Setting it on
        // a shape without a fill makes the fill solid.
        public virtual Color BrushColor
        {
            get { return myBrushColor; }
            set
            {
                if (myBrushColor == value && myBrushStyle != GoBrushStyle.None) return;
                ChangeBrush(() =>
                {
                    myBrushColor = value;
                    if (myBrushStyle == GoBrushStyle.None && !value.IsEmpty) myBrushStyle = GoBrushStyle.Solid;
                });
            }
        }

        // The hatch color, or the end color of gradients.
        public virtual Color BrushForeColor
        {
            get { return myBrushForeColor; }
            set
            {
                if (myBrushForeColor == value) return;
                ChangeBrush(() => myBrushForeColor = value);
            }
        }

        // The middle color of gradients (Empty: none).
        public virtual Color BrushMidColor
        {
            get { return myBrushMidColor; }
            set
            {
                if (myBrushMidColor == value) return;
                ChangeBrush(() => myBrushMidColor = value);
            }
        }

        // A linear gradient from c1 at the top to c2 at the bottom.
        public virtual void FillSimpleGradient(Color c1, Color c2)
        {
            FillSimpleGradient(c1, c2, MiddleTop);
        }

        // A linear gradient from c1 at the given spot to c2 at the opposite side.
        public virtual void FillSimpleGradient(Color c1, Color c2, int spot)
        {
            ChangeBrush(() =>
            {
                myBrushStyle = GoBrushStyle.Linear;
                myBrushColor = c1;
                myBrushForeColor = c2;
                myBrushMidColor = Color.Empty;
                myGradientSpot = spot;
            });
        }

        private Brush MakeBrush()
        {
            myBrushBounds = Bounds;
            switch (myBrushStyle)
            {
                case GoBrushStyle.None:
                    return null;
                case GoBrushStyle.Solid:
                    return new SolidBrush(myBrushColor.IsEmpty ? Color.Transparent : myBrushColor);
                case GoBrushStyle.Linear:
                case GoBrushStyle.Radial:
                    return MakeGradientBrush(myBrushBounds);
                default:
                    return new HatchBrush(ToHatch(myBrushStyle), myBrushForeColor, myBrushColor.IsEmpty ? Color.Transparent : myBrushColor);
            }
        }

        private Brush MakeGradientBrush(RectangleF b)
        {
            if (b.Width <= 0 || b.Height <= 0) return new SolidBrush(myBrushColor);
            if (myBrushStyle == GoBrushStyle.Radial)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(b);
                PathGradientBrush pb = new PathGradientBrush(path);
                pb.CenterColor = myBrushColor;
                pb.SurroundColors = new Color[] { myBrushForeColor };
                return pb;
            }
            PointF start = GetRectangleSpotLocation(b, myGradientSpot);
            PointF center = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
            PointF end = new PointF(2 * center.X - start.X, 2 * center.Y - start.Y);
            if (start == end)
            {
                start = new PointF(center.X, b.Y);
                end = new PointF(center.X, b.Bottom);
            }
            // extend slightly so that rounding does not wrap the gradient at the edges
            float dx = (end.X - start.X) * 0.01f, dy = (end.Y - start.Y) * 0.01f;
            start = new PointF(start.X - dx, start.Y - dy);
            end = new PointF(end.X + dx, end.Y + dy);
            LinearGradientBrush lb = new LinearGradientBrush(start, end, myBrushColor, myBrushForeColor);
            if (!myBrushMidColor.IsEmpty)
            {
                ColorBlend blend = new ColorBlend(3);
                blend.Colors = new Color[] { myBrushColor, myBrushMidColor, myBrushForeColor };
                blend.Positions = new float[] { 0f, 0.5f, 1f };
                lb.InterpolationColors = blend;
            }
            return lb;
        }

        private static HatchStyle ToHatch(GoBrushStyle s)
        {
            switch (s)
            {
                case GoBrushStyle.BackwardDiagonal: return HatchStyle.BackwardDiagonal;
                case GoBrushStyle.ForwardDiagonal: return HatchStyle.ForwardDiagonal;
                case GoBrushStyle.Horizontal: return HatchStyle.Horizontal;
                case GoBrushStyle.Vertical: return HatchStyle.Vertical;
                case GoBrushStyle.Cross: return HatchStyle.Cross;
                default: return HatchStyle.DiagonalCross;
            }
        }

        private static GoBrushStyle FromHatch(HatchStyle h)
        {
            switch (h)
            {
                case HatchStyle.BackwardDiagonal: return GoBrushStyle.BackwardDiagonal;
                case HatchStyle.ForwardDiagonal: return GoBrushStyle.ForwardDiagonal;
                case HatchStyle.Horizontal: return GoBrushStyle.Horizontal;
                case HatchStyle.Vertical: return GoBrushStyle.Vertical;
                case HatchStyle.Cross: return GoBrushStyle.Cross;
                default: return GoBrushStyle.DiagonalCross;
            }
        }

        // The brush settings as one undoable value.
        internal sealed class BrushState
        {
            public GoBrushStyle Style;
            public Color Color, ForeColor, MidColor;
            public int Spot;
            public Brush Custom;
        }

        private BrushState SaveBrush()
        {
            return new BrushState
            {
                Style = myBrushStyle,
                Color = myBrushColor,
                ForeColor = myBrushForeColor,
                MidColor = myBrushMidColor,
                Spot = myGradientSpot,
                Custom = myBrush
            };
        }

        private void RestoreBrush(BrushState s)
        {
            if (s == null) return;
            BrushState old = SaveBrush();
            myBrushStyle = s.Style;
            myBrushColor = s.Color;
            myBrushForeColor = s.ForeColor;
            myBrushMidColor = s.MidColor;
            myGradientSpot = s.Spot;
            myBrush = s.Custom;
            BrushChanged(old);
        }

        private void BrushChanged(BrushState old)
        {
            Changed(ChangedBrush, 0, old, NullRect, 0, SaveBrush(), NullRect);
        }

        // Applies a change of the brush settings: the brush is made anew and the change is undoable.
        private void ChangeBrush(Action change)
        {
            BrushState old = SaveBrush();
            change();
            myBrush = null;
            BrushChanged(old);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoShape copy = (GoShape)base.CopyObject(env);
            // the project changes pens in place (Pen.Color = ...), so a copy gets its own
            if (copy != null && copy != this && copy.myPen != null && copy.myPen == myPen) copy.myPen = (Pen)myPen.Clone();
            return copy;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedPen:
                    Pen = (Pen)e.GetValue(undo);
                    return;
                case ChangedBrush:
                    RestoreBrush(e.GetValue(undo) as BrushState);
                    return;
            }
            base.ChangeValue(e, undo);
        }

        // ---- painting helpers ------------------------------------------------------------------

        // Paints the shadow of a filled shape (when Shadowed) and then the shape.
        internal void PaintShadowAndShape(Graphics g, GoView view, Action<Graphics, Pen, Brush> draw)
        {
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                GraphicsState st = g.Save();
                g.TranslateTransform(off.Width, off.Height);
                Brush sb = Brush != null ? GetShadowBrush(view) : null;
                Pen sp = sb == null && Pen != null ? GetShadowPen(view, PenWidth) : null;
                draw(g, sp, sb);
                g.Restore(st);
            }
            draw(g, Pen, Brush);
        }

        public static void DrawRectangle(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h)
        {
            if (brush != null) g.FillRectangle(brush, x, y, w, h);
            if (pen != null) g.DrawRectangle(pen, x, y, w, h);
        }

        public static void DrawEllipse(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h)
        {
            if (brush != null) g.FillEllipse(brush, x, y, w, h);
            if (pen != null) g.DrawEllipse(pen, x, y, w, h);
        }

        public static void DrawLine(Graphics g, GoView view, Pen pen, float x1, float y1, float x2, float y2)
        {
            if (pen != null) g.DrawLine(pen, x1, y1, x2, y2);
        }

        public static void DrawLines(Graphics g, GoView view, Pen pen, PointF[] points)
        {
            if (pen != null && points != null && points.Length >= 2) g.DrawLines(pen, points);
        }

        public static void DrawPolygon(Graphics g, GoView view, Pen pen, Brush brush, PointF[] points)
        {
            if (points == null || points.Length < 2) return;
            if (brush != null && points.Length >= 3) g.FillPolygon(brush, points);
            if (pen != null) g.DrawPolygon(pen, points);
        }

        public static void DrawPath(Graphics g, GoView view, Pen pen, Brush brush, GraphicsPath path)
        {
            if (path == null) return;
            if (brush != null) g.FillPath(brush, path);
            if (pen != null) g.DrawPath(pen, path);
        }

        // ---- point helpers of the shapes through points (GoStroke, GoPolygon) -------------------

        // The rectangle around the points (at least one point).
        internal static RectangleF PointsBounds(List<PointF> points)
        {
            float minx = float.MaxValue, miny = float.MaxValue, maxx = float.MinValue, maxy = float.MinValue;
            foreach (PointF p in points)
            {
                if (p.X < minx) minx = p.X;
                if (p.Y < miny) miny = p.Y;
                if (p.X > maxx) maxx = p.X;
                if (p.Y > maxy) maxy = p.Y;
            }
            return new RectangleF(minx, miny, maxx - minx, maxy - miny);
        }

        // Moves and scales the points from the old bounds to the new ones.
        internal static void MapPoints(List<PointF> points, RectangleF old, RectangleF now)
        {
            float sx = old.Width > 0 ? now.Width / old.Width : 1;
            float sy = old.Height > 0 ? now.Height / old.Height : 1;
            for (int i = 0; i < points.Count; i++)
            {
                PointF p = points[i];
                points[i] = new PointF(now.X + (p.X - old.X) * sx, now.Y + (p.Y - old.Y) * sy);
            }
        }

        // Whether all the points lie inside r.
        internal static bool PointsInRectangle(List<PointF> points, RectangleF r)
        {
            foreach (PointF p in points)
            {
                if (p.X < r.X || p.X > r.Right || p.Y < r.Y || p.Y > r.Bottom) return false;
            }
            return true;
        }

        // Half the pen width: how far the drawing reaches outside the geometry.
        internal float PenHalfWidth
        {
            get { return myPen != null ? Math.Max(myPen.Width, 1) / 2 : 0; }
        }

        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            float w = PenHalfWidth + 1;
            rect.Inflate(w, w);
            return base.ExpandPaintBounds(rect, view);
        }
    }
}
