// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a poly-line through points (document coordinates), with optional
// highlight pen and arrowheads; its bounds follow the points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoStroke : GoShape
    {
        internal const int ChangedPoints = 1301;
        internal const int ChangedStyle = 1302;
        internal const int ChangedHighlight = 1303;
        internal const int ChangedHighlightPen = 1304;
        internal const int ChangedArrowheads = 1305;

        internal List<PointF> myPoints = new List<PointF>();
        private GoStrokeStyle myStyle = GoStrokeStyle.Line;
        private bool myHighlight;
        [NonSerialized] private Pen myHighlightPen;
        private bool myToArrow;
        private bool myFromArrow;
        private float myArrowLength = 10;
        private float myArrowWidth = 8;
        private bool myArrowFilled = true;

        // Handle ids: point i has handle 8192 + i; the end points of a relinkable link have
        // 1024 (from end) and 1025 (to end).
        internal const int RelinkableFromHandle = 1024;
        internal const int RelinkableToHandle = 1025;
        internal const int PointHandleBase = 8192;

        public GoStroke()
        {
        }

        // Whether the end points get relink handles (links override this).
        internal virtual bool IsRelinkable
        {
            get { return false; }
        }

        // ---- points ----------------------------------------------------------------------------

        public virtual int PointsCount
        {
            get { return myPoints.Count; }
        }

        public virtual PointF GetPoint(int i)
        {
            if (i < 0 || i >= myPoints.Count) throw new ArgumentOutOfRangeException("i");
            return myPoints[i];
        }

        public virtual void SetPoint(int i, PointF p)
        {
            if (i < 0 || i >= myPoints.Count) throw new ArgumentOutOfRangeException("i");
            if (myPoints[i] == p) return;
            PointF[] old = myPoints.ToArray();
            myPoints[i] = p;
            PointsChanged(old);
        }

        public virtual void AddPoint(PointF p)
        {
            InsertPoint(myPoints.Count, p);
        }

        public virtual void InsertPoint(int i, PointF p)
        {
            if (i < 0) i = 0;
            if (i > myPoints.Count) i = myPoints.Count;
            PointF[] old = myPoints.ToArray();
            myPoints.Insert(i, p);
            PointsChanged(old);
        }

        public virtual void RemovePoint(int i)
        {
            if (i < 0 || i >= myPoints.Count) return;
            PointF[] old = myPoints.ToArray();
            myPoints.RemoveAt(i);
            PointsChanged(old);
        }

        public virtual void ClearPoints()
        {
            if (myPoints.Count == 0) return;
            PointF[] old = myPoints.ToArray();
            myPoints.Clear();
            PointsChanged(old);
        }

        public virtual void SetPoints(PointF[] points)
        {
            PointF[] old = myPoints.ToArray();
            myPoints = new List<PointF>(points ?? new PointF[0]);
            PointsChanged(old);
        }

        public virtual PointF[] CopyPointsArray()
        {
            return myPoints.ToArray();
        }

        private void PointsChanged(PointF[] old)
        {
            Changed(ChangedPoints, 0, old, NullRect, 0, myPoints.ToArray(), NullRect);
            UpdateBoundsFromPoints();
        }

        internal void UpdateBoundsFromPoints()
        {
            if (myPoints.Count == 0) return;
            SetBoundsInternal(PointsBounds(myPoints));
        }

        // Moving or resizing the stroke moves or scales its points.
        protected override void OnBoundsChanged(RectangleF old)
        {
            RectangleF now = RawBounds;
            if (myPoints.Count > 0)
            {
                PointF[] oldPts = myPoints.ToArray();
                MapPoints(myPoints, old, now);
                Changed(ChangedPoints, 0, oldPts, NullRect, 0, myPoints.ToArray(), NullRect);
                OnPointsMoved();
            }
            base.OnBoundsChanged(old);
        }

        // Hook for subclasses that keep things attached to the points.
        internal virtual void OnPointsMoved()
        {
        }

        // ---- style -----------------------------------------------------------------------------

        public virtual GoStrokeStyle Style
        {
            get { return myStyle; }
            set
            {
                GoStrokeStyle old = myStyle;
                if (old == value) return;
                myStyle = value;
                Changed(ChangedStyle, (int)old, null, NullRect, (int)value, null, NullRect);
            }
        }

        public virtual bool Highlight
        {
            get { return myHighlight; }
            set
            {
                bool old = myHighlight;
                if (old == value) return;
                myHighlight = value;
                Changed(ChangedHighlight, 0, old, NullRect, 0, value, NullRect);
            }
        }

        public virtual Pen HighlightPen
        {
            get { return myHighlightPen; }
            set
            {
                Pen old = myHighlightPen;
                if (old == value) return;
                myHighlightPen = value;
                Changed(ChangedHighlightPen, 0, old, NullRect, 0, value, NullRect);
            }
        }

        public virtual Color HighlightPenColor
        {
            get { return myHighlightPen != null ? myHighlightPen.Color : Color.Empty; }
            set { HighlightPen = MakePen(value, myHighlightPen != null ? myHighlightPen.Width : PenWidth + 4, myHighlightPen); }
        }

        public virtual float HighlightPenWidth
        {
            get { return myHighlightPen != null ? myHighlightPen.Width : 0; }
            set { HighlightPen = MakePen(myHighlightPen != null ? myHighlightPen.Color : Color.Yellow, value, myHighlightPen); }
        }

        public virtual bool ToArrow
        {
            get { return myToArrow; }
            set { if (myToArrow != value) { myToArrow = value; Changed(ChangedArrowheads, 0, null, NullRect, 0, null, NullRect); } }
        }

        public virtual bool FromArrow
        {
            get { return myFromArrow; }
            set { if (myFromArrow != value) { myFromArrow = value; Changed(ChangedArrowheads, 0, null, NullRect, 0, null, NullRect); } }
        }

        /// <summary>
        /// The arrowhead length, like ArrowWidth and ArrowFilled, is shared by both ends and
        /// recorded with no change for undo, whereas Northwoods.Go sets the to and from arrowheads
        /// separately.
        /// </summary>
        public virtual float ArrowLength
        {
            get { return myArrowLength; }
            set { myArrowLength = value; }
        }

        public virtual float ArrowWidth
        {
            get { return myArrowWidth; }
            set { myArrowWidth = value; }
        }

        public virtual bool ArrowFilled
        {
            get { return myArrowFilled; }
            set { myArrowFilled = value; }
        }

        // ---- geometry --------------------------------------------------------------------------

        // The nearest point to p on the segment a-b; true when the foot of the perpendicular lies
        // within the segment.
        public static bool NearestPointOnLine(PointF a, PointF b, PointF p, out PointF result)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 == 0)
            {
                result = a;
                return p == a;
            }
            double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
            bool inside = t >= 0 && t <= 1;
            if (t < 0) t = 0;
            if (t > 1) t = 1;
            result = new PointF((float)(a.X + t * dx), (float)(a.Y + t * dy));
            return inside;
        }

        internal static double DistanceToSegment(PointF a, PointF b, PointF p)
        {
            PointF q;
            NearestPointOnLine(a, b, p, out q);
            double dx = p.X - q.X, dy = p.Y - q.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        // Index i of the segment (points i and i+1) nearest p; -1 without segments.
        public virtual int GetSegmentNearPoint(PointF p)
        {
            int best = -1;
            double bestd = double.MaxValue;
            for (int i = 0; i + 1 < myPoints.Count; i++)
            {
                double d = DistanceToSegment(myPoints[i], myPoints[i + 1], p);
                if (d < bestd)
                {
                    bestd = d;
                    best = i;
                }
            }
            return best;
        }

        // How far from the line a point still hits it.
        internal float PickHalfWidth
        {
            get
            {
                float w = Math.Max(PenWidth, 1);
                if (myHighlight && myHighlightPen != null) w = Math.Max(w, myHighlightPen.Width);
                return w / 2 + 2;
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            float fuzz = PickHalfWidth;
            if (p.X < b.X - fuzz || p.X > b.Right + fuzz || p.Y < b.Y - fuzz || p.Y > b.Bottom + fuzz) return false;
            if (myStyle == GoStrokeStyle.Bezier && myPoints.Count >= 4 && (myPoints.Count - 1) % 3 == 0)
            {
                using (GraphicsPath path = MakePath())
                using (Pen wide = new Pen(Color.Black, fuzz * 2))
                {
                    return path.IsOutlineVisible(p, wide);
                }
            }
            for (int i = 0; i + 1 < myPoints.Count; i++)
            {
                if (DistanceToSegment(myPoints[i], myPoints[i + 1], p) <= fuzz) return true;
            }
            return myPoints.Count == 1 && DistanceToSegment(myPoints[0], myPoints[0], p) <= fuzz;
        }

        public override bool ContainedByRectangle(RectangleF r)
        {
            return PointsInRectangle(myPoints, r);
        }

        public override bool GetNearestIntersectionPoint(PointF p1, PointF p2, out PointF result)
        {
            if (myPoints.Count < 2)
            {
                result = p1;
                return false;
            }
            return NearestIntersectionOnPolygon(myPoints.ToArray(), false, p1, p2, out result);
        }

        // The path the stroke is drawn along: straight or rounded corners, Bezier curves, and for
        // the JumpOvers / JumpGaps styles a small bump or gap where the stroke crosses a link
        // painted before it.
        public virtual GraphicsPath MakePath()
        {
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = myPoints.ToArray();
            if (pts.Length < 2) return path;
            if (myStyle == GoStrokeStyle.Bezier && pts.Length >= 4 && (pts.Length - 1) % 3 == 0)
            {
                path.AddBeziers(pts);
                return path;
            }
            bool rounded = myStyle == GoStrokeStyle.RoundedLine || myStyle == GoStrokeStyle.RoundedLineWithJumpOvers || myStyle == GoStrokeStyle.RoundedLineWithJumpGaps;
            bool jumps = myStyle == GoStrokeStyle.LineWithJumpOvers || myStyle == GoStrokeStyle.RoundedLineWithJumpOvers;
            bool gaps = myStyle == GoStrokeStyle.LineWithJumpGaps || myStyle == GoStrokeStyle.RoundedLineWithJumpGaps;
            if (!rounded && !jumps && !gaps)
            {
                path.AddLines(pts);
                return path;
            }
            List<float>[] crossings = (jumps || gaps) ? FindCrossings(pts) : null;
            const float cornerRadius = 6;
            const float jumpRadius = 4;
            PointF prev = pts[0];
            path.StartFigure();
            for (int i = 0; i + 1 < pts.Length; i++)
            {
                PointF a = pts[i], b = pts[i + 1];
                float len = Dist(a, b);
                // where this segment's straight part ends (before the rounded corner at b)
                PointF segEnd = b;
                PointF q2 = b;
                bool corner = false;
                if (rounded && i + 2 < pts.Length)
                {
                    PointF c = pts[i + 2];
                    float l2 = Dist(b, c);
                    float r = Math.Min(cornerRadius, Math.Min(len, l2) / 2);
                    if (r > 0.5f)
                    {
                        segEnd = new PointF(b.X + (a.X - b.X) * r / len, b.Y + (a.Y - b.Y) * r / len);
                        q2 = new PointF(b.X + (c.X - b.X) * r / l2, b.Y + (c.Y - b.Y) * r / l2);
                        corner = true;
                    }
                }
                if (crossings != null && crossings[i] != null && len > 0)
                {
                    float ux = (b.X - a.X) / len, uy = (b.Y - a.Y) / len;
                    // the bump goes up (or left for vertical segments)
                    float nx = uy, ny = -ux;
                    if (ny > 0 || (ny == 0 && nx > 0)) { nx = -nx; ny = -ny; }
                    float startD = Dot(prev, a, ux, uy);
                    float endD = Dist(a, segEnd);
                    foreach (float d in crossings[i])
                    {
                        if (d - jumpRadius <= startD + 0.5f || d + jumpRadius >= endD - 0.5f) continue;
                        PointF j1 = new PointF(a.X + ux * (d - jumpRadius), a.Y + uy * (d - jumpRadius));
                        PointF j2 = new PointF(a.X + ux * (d + jumpRadius), a.Y + uy * (d + jumpRadius));
                        path.AddLine(prev, j1);
                        if (jumps)
                        {
                            float k = jumpRadius * 4f / 3f;
                            path.AddBezier(j1, new PointF(j1.X + nx * k, j1.Y + ny * k), new PointF(j2.X + nx * k, j2.Y + ny * k), j2);
                        }
                        else
                        {
                            path.StartFigure();
                        }
                        prev = j2;
                        startD = d + jumpRadius;
                    }
                }
                path.AddLine(prev, segEnd);
                if (corner)
                {
                    path.AddBezier(segEnd, b, b, q2);
                    prev = q2;
                }
                else
                {
                    prev = segEnd;
                }
            }
            return path;
        }

        private static float Dot(PointF p, PointF a, float ux, float uy)
        {
            return (p.X - a.X) * ux + (p.Y - a.Y) * uy;
        }

        // For each segment, the sorted distances from its start at which it crosses a segment of
        // another link that is painted before this one (same document, earlier in z-order).
        private List<float>[] FindCrossings(PointF[] pts)
        {
            List<float>[] result = new List<float>[pts.Length - 1];
            GoDocument doc = Document;
            if (doc == null) return result;
            List<GoStroke> before = new List<GoStroke>();
            bool found = false;
            foreach (GoLayer layer in doc.Layers)
            {
                foreach (GoObject obj in layer.myObjects)
                {
                    CollectStrokes(obj, before, ref found);
                    if (found) break;
                }
                if (found) break;
            }
            if (!found) return result;
            foreach (GoStroke other in before)
            {
                if (other == this || !other.CanView() || other.myPoints.Count < 2) continue;
                if (!other.Bounds.IntersectsWith(RectangleF.Inflate(Bounds, 1, 1))) continue;
                PointF[] op = other.myPoints.ToArray();
                for (int i = 0; i + 1 < pts.Length; i++)
                {
                    for (int j = 0; j + 1 < op.Length; j++)
                    {
                        float t;
                        if (SegmentsCross(pts[i], pts[i + 1], op[j], op[j + 1], out t))
                        {
                            if (result[i] == null) result[i] = new List<float>();
                            result[i].Add(t * Dist(pts[i], pts[i + 1]));
                        }
                    }
                }
            }
            foreach (List<float> l in result)
            {
                if (l != null) l.Sort();
            }
            return result;
        }

        // Collects, in painting order, the link strokes painted before this one; found is set on
        // reaching this stroke.
        private void CollectStrokes(GoObject obj, List<GoStroke> list, ref bool found)
        {
            if (found) return;
            if (obj == this)
            {
                found = true;
                return;
            }
            GoStroke s = obj as GoStroke;
            if (s != null && (s is IGoLink || s.Parent is IGoLink)) list.Add(s);
            GoGroup g = obj as GoGroup;
            if (g != null)
            {
                foreach (GoObject c in g.myChildren)
                {
                    CollectStrokes(c, list, ref found);
                    if (found) return;
                }
            }
        }

        // Whether segments a-b and c-d cross properly (not at their end points); t is the position
        // of the crossing along a-b (0..1).
        private static bool SegmentsCross(PointF a, PointF b, PointF c, PointF d, out float t)
        {
            t = 0;
            double rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
            double den = rx * sy - ry * sx;
            if (Math.Abs(den) < 1e-9) return false;
            double qx = c.X - a.X, qy = c.Y - a.Y;
            double tt = (qx * sy - qy * sx) / den;
            double uu = (qx * ry - qy * rx) / den;
            const double eps = 1e-3;
            if (tt <= eps || tt >= 1 - eps || uu <= eps || uu >= 1 - eps) return false;
            t = (float)tt;
            return true;
        }

        private static float Dist(PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        // ---- painting --------------------------------------------------------------------------

        public override void Paint(Graphics g, GoView view)
        {
            if (myPoints.Count < 2) return;
            using (GraphicsPath path = MakePath())
            {
                if (Shadowed)
                {
                    SizeF off = GetShadowOffset(view);
                    GraphicsState st = g.Save();
                    g.TranslateTransform(off.Width, off.Height);
                    using (Pen sp = GetShadowPen(view, PenWidth)) g.DrawPath(sp, path);
                    g.Restore(st);
                }
                if (myHighlight && myHighlightPen != null) g.DrawPath(myHighlightPen, path);
                Pen pen = Pen;
                if (pen != null) g.DrawPath(pen, path);
                if (pen != null)
                {
                    int n = myPoints.Count;
                    if (myToArrow) PaintArrowhead(g, pen, myPoints[n - 2], myPoints[n - 1]);
                    if (myFromArrow) PaintArrowhead(g, pen, myPoints[1], myPoints[0]);
                }
            }
        }

        private void PaintArrowhead(Graphics g, Pen pen, PointF from, PointF tip)
        {
            float len = Dist(from, tip);
            if (len <= 0) return;
            float ux = (tip.X - from.X) / len, uy = (tip.Y - from.Y) / len;
            PointF baseP = new PointF(tip.X - ux * myArrowLength, tip.Y - uy * myArrowLength);
            float hw = myArrowWidth / 2;
            PointF[] tri =
            {
                tip,
                new PointF(baseP.X - uy * hw, baseP.Y + ux * hw),
                new PointF(baseP.X + uy * hw, baseP.Y - ux * hw)
            };
            if (myArrowFilled)
            {
                using (SolidBrush b = new SolidBrush(pen.Color)) g.FillPolygon(b, tri);
            }
            else
            {
                g.DrawPolygon(pen, tri);
            }
        }

        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            float w = PickHalfWidth + Math.Max(myToArrow || myFromArrow ? myArrowLength : 0, 0);
            rect.Inflate(w, w);
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                rect = RectangleF.Union(rect, new RectangleF(rect.X + off.Width, rect.Y + off.Height, rect.Width, rect.Height));
            }
            return rect;
        }

        // ---- selection handles and reshaping ---------------------------------------------------

        // One handle per point (reshaping), relink handles at the ends of a relinkable link, or a
        // bounding handle when the stroke can be neither reshaped nor relinked.
        public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            if (sel == null) return;
            RemoveSelectionHandles(sel);
            GoView view = sel.View;
            bool reshape = CanReshape() && (view == null || (view.CanResizeObjects() && view.CanReshapeObjects()));
            bool relink = IsRelinkable && (view == null || view.CanLinkObjects());
            int n = myPoints.Count;
            if ((!reshape && !relink) || n == 0)
            {
                sel.CreateBoundingHandle(this, selectedObj);
                return;
            }
            for (int i = 0; i < n; i++)
            {
                int id = PointHandleBase + i;
                if (relink && i == 0) id = RelinkableFromHandle;
                else if (relink && i == n - 1) id = RelinkableToHandle;
                else if (!reshape) continue;
                sel.CreateResizeHandle(this, selectedObj, myPoints[i], id, id != RelinkableFromHandle && id != RelinkableToHandle);
            }
        }

        // A point handle moves its point; other handles resize the whole stroke.
        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            int i = -1;
            if (whichHandle >= PointHandleBase) i = whichHandle - PointHandleBase;
            else if (whichHandle == RelinkableFromHandle) i = 0;
            else if (whichHandle == RelinkableToHandle) i = myPoints.Count - 1;
            if (i < 0)
            {
                base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
                return;
            }
            if (i >= myPoints.Count) return;
            if (evttype == GoInputState.Cancel) return;
            SetPoint(i, newPoint);
        }

        // ---- copy and undo ---------------------------------------------------------------------

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoStroke copy = (GoStroke)base.CopyObject(env);
            if (copy != null && copy.myPoints == myPoints)
            {
                copy.myPoints = new List<PointF>(myPoints);
                if (myHighlightPen != null) copy.myHighlightPen = (Pen)myHighlightPen.Clone();
            }
            return copy;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedPoints:
                    {
                        PointF[] pts = e.GetValue(undo) as PointF[];
                        myPoints = new List<PointF>(pts ?? new PointF[0]);
                        UpdateBoundsFromPoints();
                        OnPointsMoved();
                        return;
                    }
                case ChangedStyle: Style = (GoStrokeStyle)e.GetInt(undo); return;
                case ChangedHighlight: Highlight = (bool)e.GetValue(undo); return;
                case ChangedHighlightPen: HighlightPen = (Pen)e.GetValue(undo); return;
                // A ToArrow or FromArrow change records no old or new value, so undo and redo
                // leave the arrowheads as they are here, whereas Northwoods.Go restores those
                // settings on undo.
                case ChangedArrowheads: return;
                case ChangedBounds:
                    SetBoundsInternal(e.GetRect(undo));
                    return;
            }
            base.ChangeValue(e, undo);
        }
    }
}
