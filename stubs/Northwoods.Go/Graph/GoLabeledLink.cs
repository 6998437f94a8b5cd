// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a link made of a real GoLink stroke (RealLink) plus optional labels
// at its start, middle and end. Ports, pen and routing settings are those of the real link;
// the labels follow the route (LayoutChildren).
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoLabeledLink : GoGroup, IGoLink
    {
        private GoLink myRealLink;
        private GoObject myFromLabel;
        private GoObject myMidLabel;
        private GoObject myToLabel;

        public GoLabeledLink()
        {
            RealLink = CreateRealLink();
        }

        // Makes the stroke of a new labeled link (subclasses give their own).
        public virtual GoLink CreateRealLink()
        {
            return new GoLink();
        }

        // The stroke; replacing it disconnects the old stroke from its ports (it keeps them) and
        // connects the new one.
        public GoLink RealLink
        {
            get { return myRealLink; }
            set
            {
                GoLink old = myRealLink;
                if (old == value) return;
                myRealLink = null;
                if (old != null)
                {
                    old.UnregisterFromPorts();
                    if (old.Parent == this) base.Remove(old);
                }
                myRealLink = value;
                if (value != null)
                {
                    // a click on the stroke selects the whole link (the stroke gives its handles)
                    value.Selectable = false;
                    // the ports know the stroke by this link from now on
                    InsertBefore(null, value);
                    value.RegisterAtPorts();
                }
                LayoutChildren(value);
            }
        }

        // Selecting the link selects its stroke, whose handles relink and reshape it.
        public override GoObject SelectionObject
        {
            get { return myRealLink != null ? (GoObject)myRealLink : this; }
        }

        public object UserObject
        {
            get { return myRealLink != null ? myRealLink.UserObject : null; }
            set { if (myRealLink != null) myRealLink.UserObject = value; }
        }

        public GoObject GoObject
        {
            get { return this; }
        }

        public IGoPort FromPort
        {
            get { return myRealLink != null ? myRealLink.FromPort : null; }
            set { if (myRealLink != null) myRealLink.FromPort = value; }
        }

        public IGoPort ToPort
        {
            get { return myRealLink != null ? myRealLink.ToPort : null; }
            set { if (myRealLink != null) myRealLink.ToPort = value; }
        }

        public IGoNode FromNode
        {
            get { return myRealLink != null ? myRealLink.FromNode : null; }
        }

        public IGoNode ToNode
        {
            get { return myRealLink != null ? myRealLink.ToNode : null; }
        }

        public IGoPort GetOtherPort(IGoPort p)
        {
            return myRealLink != null ? myRealLink.GetOtherPort(p) : null;
        }

        public IGoNode GetOtherNode(IGoNode n)
        {
            return myRealLink != null ? myRealLink.GetOtherNode(n) : null;
        }

        public GoObject FromLabel
        {
            get { return myFromLabel; }
            set { SetLabel(0, value); }
        }

        public GoObject MidLabel
        {
            get { return myMidLabel; }
            set { SetLabel(1, value); }
        }

        public GoObject ToLabel
        {
            get { return myToLabel; }
            set { SetLabel(2, value); }
        }

        // Puts value into one label place (0 from, 1 mid, 2 to). A label already in another place
        // is moved from there; the label it replaces is removed from the link.
        private void SetLabel(int which, GoObject value)
        {
            GoObject old = which == 0 ? myFromLabel : which == 1 ? myMidLabel : myToLabel;
            if (old == value) return;
            if (value != null)
            {
                if (which != 0 && myFromLabel == value) myFromLabel = null;
                if (which != 1 && myMidLabel == value) myMidLabel = null;
                if (which != 2 && myToLabel == value) myToLabel = null;
            }
            if (which == 0) myFromLabel = value; else if (which == 1) myMidLabel = value; else myToLabel = value;
            if (old != null && old.Parent == this && old != myFromLabel && old != myMidLabel && old != myToLabel) base.Remove(old);
            if (value != null && value.Parent != this) Add(value);
            LayoutChildren(null);
        }

        public virtual Pen Pen
        {
            get { return myRealLink != null ? myRealLink.Pen : null; }
            set { if (myRealLink != null) myRealLink.Pen = value; }
        }

        public virtual Color PenColor
        {
            get { return myRealLink != null ? myRealLink.PenColor : Color.Empty; }
            set { if (myRealLink != null) myRealLink.PenColor = value; }
        }

        public virtual float PenWidth
        {
            get { return myRealLink != null ? myRealLink.PenWidth : 0; }
            set { if (myRealLink != null) myRealLink.PenWidth = value; }
        }

        public virtual GoStrokeStyle Style
        {
            get { return myRealLink != null ? myRealLink.Style : GoStrokeStyle.Line; }
            set { if (myRealLink != null) myRealLink.Style = value; }
        }

        public virtual bool Orthogonal
        {
            get { return myRealLink != null && myRealLink.Orthogonal; }
            set { if (myRealLink != null) myRealLink.Orthogonal = value; }
        }

        public virtual bool AvoidsNodes
        {
            get { return myRealLink != null && myRealLink.AvoidsNodes; }
            set { if (myRealLink != null) myRealLink.AvoidsNodes = value; }
        }

        public virtual GoLinkAdjustingStyle AdjustingStyle
        {
            get { return myRealLink != null ? myRealLink.AdjustingStyle : GoLinkAdjustingStyle.Calculate; }
            set { if (myRealLink != null) myRealLink.AdjustingStyle = value; }
        }

        // Brings the route up to date with the ports (by AdjustingStyle) and lays out the labels.
        public virtual void UpdateRoute()
        {
            if (myRealLink != null) myRealLink.UpdateRoute();
            LayoutChildren(null);
        }

        // After a move (the real link was fitted to its ports again) the labels follow the route.
        protected override void OnBoundsChanged(RectangleF old)
        {
            base.OnBoundsChanged(old);
            if (!GoDocument.IsReplaying(Document)) LayoutChildren(null);
        }

        // The from label sits by the start of the route, the to label by its end and the mid
        // label at half the route's length (above a horizontal segment, beside a vertical one).
        public override void LayoutChildren(GoObject childchanged)
        {
            GoLink l = myRealLink;
            if (l == null || l.PointsCount < 2) return;
            if (myFromLabel == null && myMidLabel == null && myToLabel == null) return;
            PointF[] pts = l.CopyPointsArray();
            if (myFromLabel != null && childchanged != myFromLabel) PlaceAlong(myFromLabel, pts, false);
            if (myToLabel != null && childchanged != myToLabel) PlaceAlong(myToLabel, pts, true);
            if (myMidLabel != null && childchanged != myMidLabel)
            {
                double total = 0;
                for (int i = 1; i < pts.Length; i++) total += Dist(pts[i - 1], pts[i]);
                double half = total / 2;
                int seg = 0;
                double run = 0;
                for (; seg + 1 < pts.Length; seg++)
                {
                    double d = Dist(pts[seg], pts[seg + 1]);
                    if (run + d >= half) break;
                    run += d;
                }
                if (seg + 1 >= pts.Length) seg = pts.Length - 2;
                PointF a = pts[seg], b = pts[seg + 1];
                double len = Dist(a, b);
                double t = len > 0 ? (half - run) / len : 0.5;
                PointF m = new PointF((float)(a.X + (b.X - a.X) * t), (float)(a.Y + (b.Y - a.Y) * t));
                PlaceBeside(myMidLabel, m, a, b);
            }
        }

        private static void PlaceAlong(GoObject label, PointF[] pts, bool atEnd)
        {
            int n = pts.Length;
            PointF a = atEnd ? pts[n - 1] : pts[0];
            PointF b = a;
            for (int i = 1; i < n; i++)
            {
                b = atEnd ? pts[n - 1 - i] : pts[i];
                if (b != a) break;
            }
            double len = Dist(a, b);
            float along = label.Width / 2 + 4;
            PointF p = a;
            if (len > 0)
            {
                double t = Math.Min(1.0, along / len);
                p = new PointF((float)(a.X + (b.X - a.X) * t), (float)(a.Y + (b.Y - a.Y) * t));
            }
            PlaceBeside(label, p, a, b);
        }

        private static void PlaceBeside(GoObject label, PointF p, PointF a, PointF b)
        {
            bool vertical = Math.Abs(b.X - a.X) < Math.Abs(b.Y - a.Y);
            if (vertical)
                label.SetSpotLocation(MiddleLeft, new PointF(p.X + 2, p.Y));
            else
                label.SetSpotLocation(MiddleBottom, new PointF(p.X, p.Y - 2));
        }

        private static double Dist(PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoLabeledLink copy = (GoLabeledLink)base.CopyObject(env);
            if (copy != null && env != null)
            {
                copy.myRealLink = env.Lookup(myRealLink) as GoLink;
                copy.myFromLabel = env.Lookup(myFromLabel);
                copy.myMidLabel = env.Lookup(myMidLabel);
                copy.myToLabel = env.Lookup(myToLabel);
            }
            return copy;
        }

        public override bool Remove(GoObject obj)
        {
            if (obj != null && obj == myRealLink)
            {
                myRealLink = null;
                ((GoLink)obj).UnregisterFromPorts();
            }
            bool b = base.Remove(obj);
            if (b)
            {
                if (obj == myFromLabel) myFromLabel = null;
                else if (obj == myMidLabel) myMidLabel = null;
                else if (obj == myToLabel) myToLabel = null;
            }
            return b;
        }
    }
}
