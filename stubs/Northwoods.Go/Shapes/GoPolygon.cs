// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a closed, filled polygon through points; its bounds follow the points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoPolygon : GoShape
    {
        internal const int ChangedPoints = 1401;
        internal const int ChangedStyle = 1402;

        internal List<PointF> myPoints = new List<PointF>();
        private GoPolygonStyle myStyle = GoPolygonStyle.Line;

        public GoPolygon()
        {
        }

        public virtual GoPolygonStyle Style
        {
            get { return myStyle; }
            set
            {
                GoPolygonStyle old = myStyle;
                if (old == value) return;
                myStyle = value;
                Changed(ChangedStyle, (int)old, null, NullRect, (int)value, null, NullRect);
            }
        }

        public virtual int PointsCount
        {
            get { return myPoints.Count; }
        }

        public virtual PointF GetPoint(int i)
        {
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
            PointF[] old = myPoints.ToArray();
            myPoints.Add(p);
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

        private void UpdateBoundsFromPoints()
        {
            if (myPoints.Count == 0) return;
            SetBoundsInternal(PointsBounds(myPoints));
        }

        protected override void OnBoundsChanged(RectangleF old)
        {
            RectangleF now = RawBounds;
            if (myPoints.Count > 0)
            {
                PointF[] oldPts = myPoints.ToArray();
                MapPoints(myPoints, old, now);
                Changed(ChangedPoints, 0, oldPts, NullRect, 0, myPoints.ToArray(), NullRect);
            }
            base.OnBoundsChanged(old);
        }

        public virtual GraphicsPath MakePath()
        {
            GraphicsPath path = new GraphicsPath();
            PointF[] pts = myPoints.ToArray();
            if (pts.Length < 2) return path;
            if (myStyle == GoPolygonStyle.Bezier && pts.Length >= 4 && (pts.Length - 1) % 3 == 0)
                path.AddBeziers(pts);
            else
                path.AddLines(pts);
            path.CloseFigure();
            return path;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (myPoints.Count < 2) return;
            using (GraphicsPath path = MakePath())
            {
                PaintShadowAndShape(g, view, (gr, pen, brush) => DrawPath(gr, view, pen, brush, path));
            }
        }

        public override bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            float fuzz = PenHalfWidth + 2;
            if (p.X < b.X - fuzz || p.X > b.Right + fuzz || p.Y < b.Y - fuzz || p.Y > b.Bottom + fuzz) return false;
            using (GraphicsPath path = MakePath())
            {
                if (Brush != null && path.IsVisible(p)) return true;
                using (Pen wide = new Pen(Color.Black, fuzz * 2)) return path.IsOutlineVisible(p, wide);
            }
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
            return NearestIntersectionOnPolygon(myPoints.ToArray(), true, p1, p2, out result);
        }

        // One handle per point (HandleID 8192 + index) when reshapable, else a bounding handle.
        public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            if (sel == null) return;
            RemoveSelectionHandles(sel);
            GoView view = sel.View;
            bool reshape = CanReshape() && (view == null || (view.CanResizeObjects() && view.CanReshapeObjects()));
            if (!reshape || myPoints.Count == 0)
            {
                sel.CreateBoundingHandle(this, selectedObj);
                return;
            }
            for (int i = 0; i < myPoints.Count; i++)
            {
                sel.CreateResizeHandle(this, selectedObj, myPoints[i], GoStroke.PointHandleBase + i, true);
            }
        }

        // A point handle moves its point; other handles resize the whole polygon.
        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            if (whichHandle < GoStroke.PointHandleBase)
            {
                base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
                return;
            }
            int i = whichHandle - GoStroke.PointHandleBase;
            if (i >= myPoints.Count || evttype == GoInputState.Cancel) return;
            SetPoint(i, newPoint);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoPolygon copy = (GoPolygon)base.CopyObject(env);
            if (copy != null && copy.myPoints == myPoints) copy.myPoints = new List<PointF>(myPoints);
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
                        return;
                    }
                case ChangedStyle: Style = (GoPolygonStyle)e.GetInt(undo); return;
                case ChangedBounds:
                    SetBoundsInternal(e.GetRect(undo));
                    return;
            }
            base.ChangeValue(e, undo);
        }
    }
}
