// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a port of a GoGeneralNode, on its left side (the top one when the node
// is vertical) or its right side (the bottom one), with an optional label beside it, inside or
// outside the node. Links leave and enter the port on the outer side unless FromSpot/ToSpot are
// set explicitly.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoGeneralNodePort : GoPort
    {
        // Subhint the port reports when its label's text changes (old / new text).
        internal const int ChangedLabelText = 2430;

        private GoGeneralNodePortLabel myLabel;
        private bool myLeftSide = true;
        private string myName = "";
        private int myPartID = -1;
        private bool myFromSpotSet;
        private bool myToSpotSet;

        public GoGeneralNodePort()
        {
            Style = GoPortStyle.Rectangle;
            EndSegmentLength = 10;
        }

        // The label; it is a child of the port's node (next to the port), not of the port.
        public virtual GoGeneralNodePortLabel Label
        {
            get { return myLabel; }
            set
            {
                GoGeneralNodePortLabel old = myLabel;
                if (old == value) return;
                myLabel = value;
                if (old != null && old.myPort == this) old.myPort = null;
                if (value != null) value.myPort = this;
                GoGroup p = Parent;
                if (p != null)
                {
                    if (old != null && old.Parent == p) p.Remove(old);
                    if (value != null && value.Parent != p) p.Add(value);
                }
                if (p != null && !p.Initializing) LayoutLabel();
            }
        }

        // The node this port belongs to, when it is a GoGeneralNode.
        internal GoGeneralNode GeneralNode
        {
            get { return Parent as GoGeneralNode; }
        }

        private bool IsVertical
        {
            get
            {
                GoGeneralNode n = GeneralNode;
                return n != null && n.Orientation == Orientation.Vertical;
            }
        }

        public virtual bool LeftSide
        {
            get { return myLeftSide; }
            set
            {
                if (myLeftSide == value) return;
                myLeftSide = value;
                UpdateLinks();
            }
        }

        // The outer side of the port's side of the node, unless set.
        public override int FromSpot
        {
            get { return myFromSpotSet ? base.FromSpot : SideSpot; }
            set { myFromSpotSet = true; base.FromSpot = value; }
        }

        public override int ToSpot
        {
            get { return myToSpotSet ? base.ToSpot : SideSpot; }
            set { myToSpotSet = true; base.ToSpot = value; }
        }

        private int SideSpot
        {
            get
            {
                if (IsVertical) return myLeftSide ? MiddleTop : MiddleBottom;
                return myLeftSide ? MiddleLeft : MiddleRight;
            }
        }

        // The port's name; the label shows it.
        public virtual string Name
        {
            get { return myName; }
            set
            {
                myName = value ?? "";
                if (myLabel != null) myLabel.Text = myName;
            }
        }

        public virtual int PartID
        {
            get { return myPartID; }
            set { myPartID = value; }
        }

        public virtual bool LabelInside
        {
            get
            {
                GoGeneralNode n = GeneralNode;
                if (n == null) return false;
                return myLeftSide ? n.LeftPortLabelsInside : n.RightPortLabelsInside;
            }
        }

        public virtual float LabelSpacing
        {
            get
            {
                GoGeneralNode n = GeneralNode;
                if (n == null) return 2;
                return myLeftSide ? n.LeftPortsLabelSpacing : n.RightPortsLabelSpacing;
            }
        }

        // Room the port and its label take across the node's side (a hidden port takes none).
        public virtual float PortAndLabelWidth
        {
            get
            {
                if (!Visible) return 0;
                GoGeneralNodePortLabel label = myLabel;
                bool lab = label != null && label.Visible;
                if (IsVertical) return lab ? Math.Max(Width, label.Width) : Width;
                return lab ? Width + LabelSpacing + label.Width : Width;
            }
        }

        public virtual float PortAndLabelHeight
        {
            get
            {
                if (!Visible) return 0;
                GoGeneralNodePortLabel label = myLabel;
                bool lab = label != null && label.Visible;
                if (IsVertical) return lab ? Height + LabelSpacing + label.Height : Height;
                return lab ? Math.Max(Height, label.Height) : Height;
            }
        }

        // Places the label beside the port: inside the node (towards its middle) or outside.
        public virtual void LayoutLabel()
        {
            GoGeneralNodePortLabel label = myLabel;
            if (label == null) return;
            bool inside = LabelInside;
            float sp = LabelSpacing;
            if (IsVertical)
            {
                label.Alignment = Middle;
                if (myLeftSide)
                {
                    PointF p = GetSpotLocation(inside ? MiddleBottom : MiddleTop);
                    p.Y += inside ? sp : -sp;
                    label.SetSpotLocation(inside ? MiddleTop : MiddleBottom, p);
                }
                else
                {
                    PointF p = GetSpotLocation(inside ? MiddleTop : MiddleBottom);
                    p.Y += inside ? -sp : sp;
                    label.SetSpotLocation(inside ? MiddleBottom : MiddleTop, p);
                }
            }
            else
            {
                if (myLeftSide)
                {
                    label.Alignment = inside ? MiddleLeft : MiddleRight;
                    PointF p = GetSpotLocation(inside ? MiddleRight : MiddleLeft);
                    p.X += inside ? sp : -sp;
                    label.SetSpotLocation(inside ? MiddleLeft : MiddleRight, p);
                }
                else
                {
                    label.Alignment = inside ? MiddleRight : MiddleLeft;
                    PointF p = GetSpotLocation(inside ? MiddleLeft : MiddleRight);
                    p.X += inside ? -sp : sp;
                    label.SetSpotLocation(inside ? MiddleRight : MiddleLeft, p);
                }
            }
        }

        public override float GetFromEndSegmentLength(IGoLink link)
        {
            return SteppedEndSegmentLength(link, false);
        }

        public override float GetToEndSegmentLength(IGoLink link)
        {
            return SteppedEndSegmentLength(link, true);
        }

        // For orthogonal links, the end segment grows by the node's From/ToEndSegmentLengthStep
        // for each linked port before this one on its side (counted from the side the other end
        // lies towards), so that parallel links do not overlap.
        private float SteppedEndSegmentLength(IGoLink link, bool atEnd)
        {
            float len = EndSegmentLength;
            GoGeneralNode node = GeneralNode;
            if (link == null || node == null || !Visible) return len;
            GoLabeledLink ll = link as GoLabeledLink;
            GoLink real = ll != null ? ll.RealLink : link as GoLink;
            if (real == null || !real.Orthogonal) return len;
            float step = atEnd ? node.ToEndSegmentLengthStep : node.FromEndSegmentLengthStep;
            if (step == 0) return len;
            IGoPort other = link.GetOtherPort(this);
            if (other == null || other.GoObject == null) return len;
            int count = 0, i = 0;
            int n = LeftSide ? node.LeftPortsCount : node.RightPortsCount;
            for (int j = 0; j < n; j++)
            {
                GoGeneralNodePort p = LeftSide ? node.GetLeftPort(j) : node.GetRightPort(j);
                if (p == null) continue;
                if (p == this) i = count;
                if (p.LinksCount > 0) count++;
            }
            PointF o = other.GoObject.Center, c = Center;
            bool vertical = IsVertical;
            float before = vertical ? c.X - Width : c.Y - Height;
            float after = vertical ? c.X + Width : c.Y + Height;
            float v = vertical ? o.X : o.Y;
            if (v < before) return len + i * step + step / 2;
            if (v > after) return len + (count - 1 - i) * step + step / 2;
            return len;
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoGeneralNodePort copy = (GoGeneralNodePort)base.CopyObject(env);
            if (copy != null)
            {
                GoGeneralNodePortLabel lab = null;
                if (env != null && myLabel != null)
                {
                    // the label is copied with the port when both are in the same node
                    lab = (myLabel.Parent != null && myLabel.Parent == Parent) ? env.Copy(myLabel) as GoGeneralNodePortLabel : env.Lookup(myLabel) as GoGeneralNodePortLabel;
                }
                copy.myLabel = lab;
                if (lab != null) lab.myPort = copy;
            }
            return copy;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // the label's own text change restores the text
            if (e.SubHint == ChangedLabelText) return;
            base.ChangeValue(e, undo);
        }
    }
}
