// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the stroke of a link between two ports.
//
// Setting FromPort/ToPort connects the link at the ports (each port raises 1709/1710). A link
// that leaves its document is disconnected from its ports but keeps them; added again, it is
// connected again. The route starts at the from port's FromSpot and ends at the to port's
// ToSpot, each with an end segment of the length the port gives (GetFrom/ToEndSegmentLength);
// an Orthogonal route has only horizontal and vertical segments and, with AvoidsNodes, goes
// around the document's avoidable objects (GoDocument.IsAvoidable/GetAvoidableRectangle).
// When a port moves, a link with AdjustingStyle Calculate is routed anew; with Stretch its
// points are kept and only stretched to the new end points.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoLink : GoStroke, IGoLink
    {
        internal const int ChangedFromPort = 1701;
        internal const int ChangedToPort = 1702;
        internal const int ChangedOrthogonal = 1703;
        internal const int ChangedAvoidsNodes = 1704;
        internal const int ChangedAdjustingStyle = 1705;

        private object myUserObject;
        private IGoPort myFromPort;
        private IGoPort myToPort;
        private bool myOrthogonal;
        private bool myAvoidsNodes;
        private GoLinkAdjustingStyle myAdjustingStyle = GoLinkAdjustingStyle.Calculate;
        [NonSerialized] private bool myRouting;

        public GoLink()
        {
            Selectable = true;
        }

        public object UserObject
        {
            get { return myUserObject; }
            set { myUserObject = value; }
        }

        public GoObject GoObject
        {
            get { return this; }
        }

        // The link as the ports know it: the labeled link this stroke belongs to, or itself.
        internal IGoLink AbstractLink
        {
            get
            {
                GoLabeledLink ll = Parent as GoLabeledLink;
                if (ll != null && ll.RealLink == this) return ll;
                return this;
            }
        }

        public IGoPort FromPort
        {
            get { return myFromPort; }
            set
            {
                IGoPort old = myFromPort;
                if (old == value) return;
                if (old != null && old != myToPort) old.RemoveLink(this);
                myFromPort = value;
                if (value != null) value.AddLink(this);
                Changed(ChangedFromPort, 0, old, NullRect, 0, value, NullRect);
                PortsChanged();
            }
        }

        public IGoPort ToPort
        {
            get { return myToPort; }
            set
            {
                IGoPort old = myToPort;
                if (old == value) return;
                if (old != null && old != myFromPort) old.RemoveLink(this);
                myToPort = value;
                if (value != null) value.AddLink(this);
                Changed(ChangedToPort, 0, old, NullRect, 0, value, NullRect);
                PortsChanged();
            }
        }

        public IGoNode FromNode
        {
            get { return myFromPort != null ? myFromPort.Node : null; }
        }

        public IGoNode ToNode
        {
            get { return myToPort != null ? myToPort.Node : null; }
        }

        public IGoPort GetOtherPort(IGoPort p)
        {
            if (p == myFromPort) return myToPort;
            if (p == myToPort) return myFromPort;
            return null;
        }

        public IGoNode GetOtherNode(IGoNode n)
        {
            if (n == FromNode) return ToNode;
            if (n == ToNode) return FromNode;
            return null;
        }

        // The ends of a link get relink handles when its layer allows linking.
        internal override bool IsRelinkable
        {
            get
            {
                GoLayer layer = Layer;
                return layer == null || layer.AllowLink;
            }
        }

        public virtual bool Orthogonal
        {
            get { return myOrthogonal; }
            set
            {
                bool old = myOrthogonal;
                if (old == value) return;
                myOrthogonal = value;
                Changed(ChangedOrthogonal, 0, old, NullRect, 0, value, NullRect);
                if (!IsReplaying) CalculateRoute();
            }
        }

        public virtual bool AvoidsNodes
        {
            get { return myAvoidsNodes; }
            set
            {
                bool old = myAvoidsNodes;
                if (old == value) return;
                myAvoidsNodes = value;
                Changed(ChangedAvoidsNodes, 0, old, NullRect, 0, value, NullRect);
                if (!IsReplaying && myAdjustingStyle == GoLinkAdjustingStyle.Calculate) CalculateRoute();
            }
        }

        public virtual GoLinkAdjustingStyle AdjustingStyle
        {
            get { return myAdjustingStyle; }
            set
            {
                GoLinkAdjustingStyle old = myAdjustingStyle;
                if (old == value) return;
                myAdjustingStyle = value;
                Changed(ChangedAdjustingStyle, (int)old, null, NullRect, (int)value, null, NullRect);
            }
        }

        private bool IsReplaying
        {
            get { return GoDocument.IsReplaying(Document); }
        }

        // ---- connection bookkeeping ---------------------------------------------------------------

        // Connects the link at its ports again (idempotent).
        internal void RegisterAtPorts()
        {
            if (myFromPort != null) myFromPort.AddLink(this);
            if (myToPort != null) myToPort.AddLink(this);
        }

        // Disconnects the link from its ports; the link keeps FromPort and ToPort.
        internal void UnregisterFromPorts()
        {
            if (myFromPort != null) myFromPort.RemoveLink(this);
            if (myToPort != null && myToPort != myFromPort) myToPort.RemoveLink(this);
        }

        internal override void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject mainObj)
        {
            base.OnLayerChanged(oldLayer, newLayer, mainObj);
            if (newLayer == null) UnregisterFromPorts();
            else RegisterAtPorts();
        }

        private void PortsChanged()
        {
            if (IsReplaying) return;
            if (myFromPort != null && myToPort != null) CalculateRoute();
            GoLabeledLink ll = Parent as GoLabeledLink;
            if (ll != null && ll.RealLink == this) ll.LayoutChildren(this);
        }

        // ---- routing --------------------------------------------------------------------------------

        // Recomputes the points from the ports.
        public virtual void CalculateRoute()
        {
            CalculateStroke();
        }

        // Recomputes the points from the ports' spots, end segments, Orthogonal and AvoidsNodes.
        public virtual void CalculateStroke()
        {
            if (myRouting) return;
            GoObject from = myFromPort != null ? myFromPort.GoObject : null;
            GoObject to = myToPort != null ? myToPort.GoObject : null;
            if (from == null || to == null) return;
            myRouting = true;
            try
            {
                PointF[] pts = ComputeRoute(from, to);
                if (pts != null && pts.Length >= 2 && !SamePoints(pts)) SetPoints(pts);
            }
            finally
            {
                myRouting = false;
            }
            GoLabeledLink ll = Parent as GoLabeledLink;
            if (ll != null && ll.RealLink == this) ll.LayoutChildren(this);
        }

        // Brings the route up to date after a port moved or after the link itself was moved.
        internal virtual void UpdateRoute()
        {
            if (myFromPort == null || myToPort == null) return;
            if (myAdjustingStyle == GoLinkAdjustingStyle.Calculate || PointsCount < 2)
            {
                CalculateRoute();
                return;
            }
            StretchRoute();
        }

        internal void OnPortChanged(GoPort port)
        {
            if (myRouting) return;
            UpdateRoute();
        }

        private bool SamePoints(PointF[] pts)
        {
            if (pts.Length != myPoints.Count) return false;
            for (int i = 0; i < pts.Length; i++)
            {
                if (pts[i] != myPoints[i]) return false;
            }
            return true;
        }

        // Keeps the points, moving the first and last to the ports' end points: an orthogonal
        // route moves its end segments and keeps its middle, any other route is stretched.
        private void StretchRoute()
        {
            GoObject from = myFromPort.GoObject;
            GoObject to = myToPort.GoObject;
            if (from == null || to == null) return;
            int n = myPoints.Count;
            PointF[] pts = myPoints.ToArray();
            PointF a0 = pts[0], b0 = pts[n - 1];
            End fe = EndInfo(from, true, to.Center);
            End te = EndInfo(to, false, from.Center);
            PointF a1 = fe.Point, b1 = te.Point;
            if (a0 == a1 && b0 == b1) return;
            float dax = a1.X - a0.X, day = a1.Y - a0.Y, dbx = b1.X - b0.X, dby = b1.Y - b0.Y;
            if (myOrthogonal && n >= 4)
            {
                bool h12 = pts[1].Y == pts[2].Y && pts[1].X != pts[2].X;
                bool h23 = pts[n - 2].Y == pts[n - 3].Y && pts[n - 2].X != pts[n - 3].X;
                pts[0] = a1;
                pts[1] = new PointF(pts[1].X + dax, pts[1].Y + day);
                pts[n - 1] = b1;
                pts[n - 2] = new PointF(pts[n - 2].X + dbx, pts[n - 2].Y + dby);
                if (n == 4 && pts[1].X != pts[2].X && pts[1].Y != pts[2].Y)
                {
                    // a straight middle segment cannot follow ends that moved apart: route anew
                    CalculateRoute();
                    return;
                }
                if (n > 4)
                {
                    // the middle stays; the corners next to the end segments line up again
                    if (h12) pts[2].Y = pts[1].Y; else pts[2].X = pts[1].X;
                    if (h23) pts[n - 3].Y = pts[n - 2].Y; else pts[n - 3].X = pts[n - 2].X;
                }
            }
            else
            {
                double total = 0;
                double[] acc = new double[n];
                for (int i = 1; i < n; i++)
                {
                    total += Dist(pts[i - 1], pts[i]);
                    acc[i] = total;
                }
                for (int i = 0; i < n; i++)
                {
                    double t = total > 0 ? acc[i] / total : (n > 1 ? (double)i / (n - 1) : 0);
                    pts[i] = new PointF((float)(pts[i].X + (1 - t) * dax + t * dbx), (float)(pts[i].Y + (1 - t) * day + t * dby));
                }
                pts[0] = a1;
                pts[n - 1] = b1;
            }
            myRouting = true;
            try
            {
                SetPoints(pts);
            }
            finally
            {
                myRouting = false;
            }
            GoLabeledLink ll = Parent as GoLabeledLink;
            if (ll != null && ll.RealLink == this) ll.LayoutChildren(this);
        }

        private static double Dist(PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        // Where a link end meets a port: the point, the direction the end segment leaves the port
        // in (zero: none) and that segment's length.
        private struct End
        {
            public PointF Point;
            public float Dx, Dy;
            public float Length;
            public bool HasSpot;
        }

        private End EndInfo(GoObject portObj, bool from, PointF other)
        {
            End e = new End();
            GoPort gp = portObj as GoPort;
            int spot = gp != null ? (from ? gp.FromSpot : gp.ToSpot) : NoSpot;
            if (spot == NoSpot || spot == Middle)
            {
                RectangleF b = portObj.Bounds;
                PointF c = portObj.Center;
                if (myOrthogonal)
                {
                    // the side facing the other end
                    float dx = other.X - c.X, dy = other.Y - c.Y;
                    if (Math.Abs(dx) >= Math.Abs(dy)) spot = dx >= 0 ? MiddleRight : MiddleLeft;
                    else spot = dy >= 0 ? MiddleBottom : MiddleTop;
                    e.Point = portObj.GetSpotLocation(spot);
                    SpotDirection(spot, out e.Dx, out e.Dy);
                    e.Length = 0;
                    return e;
                }
                PointF hit;
                if (spot == NoSpot && b.Width > 0 && b.Height > 0 && !b.Contains(other) && portObj.GetNearestIntersectionPoint(other, c, out hit))
                    e.Point = hit;
                else
                    e.Point = c;
                return e;
            }
            e.Point = portObj.GetSpotLocation(spot);
            e.HasSpot = true;
            SpotDirection(spot, out e.Dx, out e.Dy);
            if (gp != null) e.Length = from ? gp.GetFromEndSegmentLength(AbstractLink) : gp.GetToEndSegmentLength(AbstractLink);
            else e.Length = 10;
            if (e.Length < 0 || float.IsNaN(e.Length)) e.Length = 0;
            return e;
        }

        private void SpotDirection(int spot, out float dx, out float dy)
        {
            dx = 0; dy = 0;
            switch (spot)
            {
                case MiddleLeft: dx = -1; break;
                case MiddleRight: dx = 1; break;
                case MiddleTop:
                case TopSide: dy = -1; break;
                case MiddleBottom: dy = 1; break;
                case TopLeft: if (myOrthogonal) dx = -1; else { dx = -0.7071f; dy = -0.7071f; } break;
                case TopRight: if (myOrthogonal) dx = 1; else { dx = 0.7071f; dy = -0.7071f; } break;
                case BottomLeft: if (myOrthogonal) dx = -1; else { dx = -0.7071f; dy = 0.7071f; } break;
                case BottomRight: if (myOrthogonal) dx = 1; else { dx = 0.7071f; dy = 0.7071f; } break;
            }
        }

        private PointF[] ComputeRoute(GoObject from, GoObject to)
        {
            End fe = EndInfo(from, true, to.Center);
            End te = EndInfo(to, false, from.Center);
            PointF a = fe.Point, b = te.Point;
            // a port with a spot gets a fixed point at the end of its end segment
            PointF a1 = new PointF(a.X + fe.Dx * fe.Length, a.Y + fe.Dy * fe.Length);
            PointF b1 = new PointF(b.X + te.Dx * te.Length, b.Y + te.Dy * te.Length);
            List<PointF> pts = new List<PointF>();
            pts.Add(a);
            if (fe.HasSpot) pts.Add(a1);
            bool fdir = fe.Dx != 0 || fe.Dy != 0;
            bool tdir = te.Dx != 0 || te.Dy != 0;
            if (myOrthogonal && fdir && tdir)
            {
                bool ha = fe.Dx != 0;
                bool hb = te.Dx != 0;
                List<RectangleF> obstacles = myAvoidsNodes ? CollectObstacles(from, to, a1, b1) : null;
                List<PointF> mid = OrthogonalMiddle(a1, ha, ha ? Math.Sign(fe.Dx) : Math.Sign(fe.Dy), b1, hb, hb ? Math.Sign(te.Dx) : Math.Sign(te.Dy), obstacles);
                for (int i = 1; i + 1 < mid.Count; i++)
                {
                    if (pts[pts.Count - 1] != mid[i]) pts.Add(mid[i]);
                }
            }
            if (te.HasSpot) pts.Add(b1);
            pts.Add(b);
            return pts.ToArray();
        }

        // The corner points between the end of the from segment (a, leaving horizontally when ha,
        // in direction sa) and the start of the to segment (b, which leaves its port in direction
        // sb), avoiding the obstacles when there are any.
        private static List<PointF> OrthogonalMiddle(PointF a, bool ha, int sa, PointF b, bool hb, int sb, List<RectangleF> obstacles)
        {
            if (ha && hb) return MiddleHH(a, sa, b, sb, obstacles, false);
            if (!ha && !hb)
            {
                List<PointF> r = MiddleHH(Swap(a), sa, Swap(b), sb, SwapAll(obstacles), true);
                for (int i = 0; i < r.Count; i++) r[i] = Swap(r[i]);
                return r;
            }
            // one horizontal, one vertical end: a single corner, or two
            PointF c1 = ha ? new PointF(b.X, a.Y) : new PointF(a.X, b.Y);
            PointF c2 = ha ? new PointF(a.X, b.Y) : new PointF(b.X, a.Y);
            bool forward1;
            if (ha) forward1 = (b.X - a.X) * sa >= 0 && (a.Y - b.Y) * sb >= 0;
            else forward1 = (b.Y - a.Y) * sa >= 0 && (a.X - b.X) * sb >= 0;
            List<PointF> first = new List<PointF> { a, forward1 ? c1 : c2, b };
            if (obstacles == null || obstacles.Count == 0 || PathClear(first, obstacles)) return first;
            List<PointF> second = new List<PointF> { a, forward1 ? c2 : c1, b };
            if (PathClear(second, obstacles)) return second;
            return first;
        }

        private static PointF Swap(PointF p)
        {
            return new PointF(p.Y, p.X);
        }

        private static List<RectangleF> SwapAll(List<RectangleF> rs)
        {
            if (rs == null) return null;
            List<RectangleF> r = new List<RectangleF>(rs.Count);
            foreach (RectangleF x in rs) r.Add(new RectangleF(x.Y, x.X, x.Height, x.Width));
            return r;
        }

        // Both ends horizontal: through a vertical channel at some x, or around through a
        // horizontal channel at some y.
        private static List<PointF> MiddleHH(PointF a, int sa, PointF b, int sb, List<RectangleF> obstacles, bool swapped)
        {
            bool forward = sa != sb && (b.X - a.X) * sa >= 0 && (a.X - b.X) * sb >= 0;
            float midX = (a.X + b.X) / 2;
            float midY = (a.Y + b.Y) / 2;
            float xSame = sa > 0 ? Math.Max(a.X, b.X) : Math.Min(a.X, b.X);
            List<PointF> best;
            if (forward || sa == sb)
            {
                float x = forward ? midX : xSame;
                best = new List<PointF> { a, new PointF(x, a.Y), new PointF(x, b.Y), b };
            }
            else
            {
                best = new List<PointF> { a, new PointF(a.X, midY), new PointF(b.X, midY), b };
            }
            if (obstacles == null || obstacles.Count == 0 || PathClear(best, obstacles)) return best;

            const float gap = 6;
            // vertical channels
            if (forward || sa == sb)
            {
                float x0 = forward ? midX : xSame;
                List<float> xs = new List<float>();
                foreach (RectangleF r in obstacles)
                {
                    xs.Add(r.Left - gap);
                    xs.Add(r.Right + gap);
                }
                xs.Sort((p, q) => Math.Abs(p - x0).CompareTo(Math.Abs(q - x0)));
                float lo = Math.Min(a.X, b.X), hi = Math.Max(a.X, b.X);
                int tried = 0;
                foreach (float x in xs)
                {
                    if (forward && (x < lo || x > hi)) continue;
                    if (!forward && (sa > 0 ? x < xSame : x > xSame)) continue;
                    if (++tried > 40) break;
                    List<PointF> cand = new List<PointF> { a, new PointF(x, a.Y), new PointF(x, b.Y), b };
                    if (PathClear(cand, obstacles)) return cand;
                }
            }
            // horizontal channels, leaving and entering through the end segments
            List<float> ys = new List<float> { midY };
            foreach (RectangleF r in obstacles)
            {
                ys.Add(r.Top - gap);
                ys.Add(r.Bottom + gap);
            }
            ys.Sort((p, q) => Math.Abs(p - midY).CompareTo(Math.Abs(q - midY)));
            int count = 0;
            foreach (float y in ys)
            {
                if (++count > 40) break;
                List<PointF> cand = new List<PointF> { a, new PointF(a.X, y), new PointF(b.X, y), b };
                if (PathClear(cand, obstacles)) return cand;
            }
            return best;
        }

        private static bool PathClear(List<PointF> pts, List<RectangleF> obstacles)
        {
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                PointF p = pts[i], q = pts[i + 1];
                foreach (RectangleF r in obstacles)
                {
                    if (SegmentCrosses(p, q, r)) return false;
                }
            }
            return true;
        }

        // Whether the horizontal or vertical segment p-q passes through the inside of r.
        private static bool SegmentCrosses(PointF p, PointF q, RectangleF r)
        {
            float minx = Math.Min(p.X, q.X), maxx = Math.Max(p.X, q.X);
            float miny = Math.Min(p.Y, q.Y), maxy = Math.Max(p.Y, q.Y);
            return maxx > r.Left && minx < r.Right && maxy > r.Top && miny < r.Bottom;
        }

        // The rectangles the route must avoid: those of the document's avoidable objects, except
        // the link itself, the ports and what contains them, and rectangles holding an end point.
        private List<RectangleF> CollectObstacles(GoObject from, GoObject to, PointF a1, PointF b1)
        {
            GoDocument doc = Document;
            if (doc == null) doc = from.Document ?? to.Document;
            if (doc == null) return null;
            HashSet<GoObject> skip = new HashSet<GoObject>();
            for (GoObject o = this; o != null; o = o.Parent) skip.Add(o);
            for (GoObject o = from; o != null; o = o.Parent) skip.Add(o);
            for (GoObject o = to; o != null; o = o.Parent) skip.Add(o);
            List<RectangleF> rects = new List<RectangleF>();
            foreach (GoLayer layer in doc.Layers)
            {
                foreach (GoObject obj in layer.myObjects.ToArray()) CollectObstacles(doc, obj, skip, a1, b1, rects);
            }
            return rects;
        }

        private static void CollectObstacles(GoDocument doc, GoObject obj, HashSet<GoObject> skip, PointF a1, PointF b1, List<RectangleF> rects)
        {
            if (obj is IGoLink) return;
            if (!skip.Contains(obj) && doc.IsAvoidable(obj))
            {
                RectangleF r = doc.GetAvoidableRectangle(obj);
                if (r.Width > 0 && r.Height > 0 && !Inside(r, a1) && !Inside(r, b1)) rects.Add(r);
            }
            GoGroup g = obj as GoGroup;
            if (g != null)
            {
                foreach (GoObject c in g.myChildren.ToArray()) CollectObstacles(doc, c, skip, a1, b1, rects);
            }
        }

        private static bool Inside(RectangleF r, PointF p)
        {
            return p.X > r.Left && p.X < r.Right && p.Y > r.Top && p.Y < r.Bottom;
        }

        // ---- moving ---------------------------------------------------------------------------------

        // A connected link that is moved (or moved with its group) is fitted to its ports again;
        // a stretched route keeps its moved middle.
        protected override void OnBoundsChanged(RectangleF old)
        {
            base.OnBoundsChanged(old);
            if (myRouting || myFromPort == null || myToPort == null || IsReplaying) return;
            GoDocument doc = Document;
            if (doc != null && doc.SuspendsRouting) return;
            UpdateRoute();
        }

        // ---- copy and undo --------------------------------------------------------------------------

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoLink copy = (GoLink)base.CopyObject(env);
            if (copy != null)
            {
                copy.myFromPort = null;
                copy.myToPort = null;
                copy.myRouting = false;
            }
            return copy;
        }

        // The copy is connected to the copies of the ports (a port that was not copied leaves
        // that end of the copy unconnected).
        internal override void CopyObjectDelayed(GoCopyDictionary env, GoObject newobj)
        {
            base.CopyObjectDelayed(env, newobj);
            GoLink copy = newobj as GoLink;
            if (copy == null || env == null) return;
            IGoPort fp = myFromPort != null ? env.Lookup(myFromPort.GoObject) as IGoPort : null;
            IGoPort tp = myToPort != null ? env.Lookup(myToPort.GoObject) as IGoPort : null;
            copy.myFromPort = fp;
            copy.myToPort = tp;
            copy.RegisterAtPorts();
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedFromPort:
                    SetPortQuietly(true, e.GetValue(undo) as IGoPort);
                    return;
                case ChangedToPort:
                    SetPortQuietly(false, e.GetValue(undo) as IGoPort);
                    return;
                case ChangedOrthogonal: myOrthogonal = (bool)e.GetValue(undo); return;
                case ChangedAvoidsNodes: myAvoidsNodes = (bool)e.GetValue(undo); return;
                case ChangedAdjustingStyle: myAdjustingStyle = (GoLinkAdjustingStyle)e.GetInt(undo); return;
            }
            base.ChangeValue(e, undo);
        }

        // Reconnects an end while undoing or redoing (the points are restored by their own record).
        private void SetPortQuietly(bool fromEnd, IGoPort p)
        {
            IGoPort old = fromEnd ? myFromPort : myToPort;
            if (old == p) return;
            IGoPort other = fromEnd ? myToPort : myFromPort;
            if (old != null && old != other) old.RemoveLink(this);
            if (fromEnd) myFromPort = p; else myToPort = p;
            if (p != null) p.AddLink(this);
        }
    }
}
