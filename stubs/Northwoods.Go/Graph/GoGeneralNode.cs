// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node with an icon, a label above and below it, and
// columns of ports on its left and right sides.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoGeneralNode : GoNode
    {
        private GoObject myIcon;
        private GoText myTopLabel;
        private GoText myBottomLabel;
        internal List<GoGeneralNodePort> myLeftPorts = new List<GoGeneralNodePort>();
        internal List<GoGeneralNodePort> myRightPorts = new List<GoGeneralNodePort>();
        private Orientation myOrientation = Orientation.Horizontal;
        private float myLeftPortsLabelSpacing = 2;
        private float myRightPortsLabelSpacing = 2;
        private bool myLeftPortLabelsInside = true;
        private bool myRightPortLabelsInside = true;
        private float myFromEndSegmentLengthStep = 4;
        private float myToEndSegmentLengthStep = 4;

        public GoGeneralNode()
        {
        }

        public virtual void Initialize(ResourceManager res, string iconname, string toplabel, string bottomlabel, int numinports, int numoutports)
        {
            Initializing = true;
            Icon = CreateIcon(res, iconname);
            TopLabel = CreateLabel(true, toplabel);
            ReplaceChild(ref myBottomLabel, CreateLabel(false, bottomlabel));
            for (int i = 0; i < numinports; i++) AddLeftPort(CreatePort(true));
            for (int i = 0; i < numoutports; i++) AddRightPort(CreatePort(false));
            Initializing = false;
            LayoutChildren(null);
        }

        protected virtual GoGeneralNodePort CreatePort(bool input)
        {
            GoGeneralNodePort p = new GoGeneralNodePort();
            p.LeftSide = input;
            return p;
        }

        /// <summary>
        /// This stub ignores both arguments and always makes a plain 40 by 40 white rectangle,
        /// whereas the library makes an image named by iconname through the resource manager.
        /// </summary>
        protected virtual GoObject CreateIcon(ResourceManager res, string iconname)
        {
            GoRectangle r = new GoRectangle();
            r.Selectable = false;
            r.Size = new SizeF(40, 40);
            r.BrushColor = Color.White;
            return r;
        }

        protected virtual GoText CreateLabel(bool top, string text)
        {
            if (text == null) return null;
            GoText t = new GoText();
            t.Text = text;
            t.Selectable = false;
            t.Alignment = top ? MiddleBottom : MiddleTop;
            return t;
        }

        public virtual GoObject Icon
        {
            get { return myIcon; }
            set { ReplaceChild(ref myIcon, value); }
        }

        public GoText TopLabel
        {
            get { return myTopLabel; }
            set { ReplaceChild(ref myTopLabel, value); }
        }

        // The label of the node: the top label when there is one, else the bottom one.
        public GoText Label
        {
            get { return myTopLabel ?? myBottomLabel; }
            set
            {
                if (myTopLabel != null) ReplaceChild(ref myTopLabel, value);
                else ReplaceChild(ref myBottomLabel, value);
            }
        }

        internal override GoText LabelText
        {
            get { return myTopLabel ?? myBottomLabel; }
        }

        private void ReplaceChild<T>(ref T field, T value) where T : GoObject
        {
            T old = field;
            if (old == value) return;
            field = value;
            if (old != null) Remove(old);
            if (value != null) Add(value);
            LayoutChildren(null);
        }

        public GoShape Shape
        {
            get { return myIcon as GoShape; }
        }

        // The icon is what shows the node as selected.
        public override GoObject SelectionObject
        {
            get { return myIcon != null && myIcon.Parent == this ? myIcon : this; }
        }

        // A GoGeneralNodePort added as a child becomes a port of its side (LeftSide), with its label.
        public override void Add(GoObject obj)
        {
            base.Add(obj);
            GoGeneralNodePort p = obj as GoGeneralNodePort;
            if (p == null || p.Parent != this || myLeftPorts.Contains(p) || myRightPorts.Contains(p)) return;
            if (p.LeftSide) myLeftPorts.Add(p); else myRightPorts.Add(p);
            if (p.Label != null && p.Label.Parent != this) base.Add(p.Label);
            LayoutChildren(p);
        }

        public override PointF Location
        {
            get { return myIcon != null ? myIcon.Location : Position; }
            set
            {
                PointF cur = Location;
                PointF pos = Position;
                Position = new PointF(pos.X + value.X - cur.X, pos.Y + value.Y - cur.Y);
            }
        }

        public virtual Orientation Orientation
        {
            get { return myOrientation; }
            set { myOrientation = value; LayoutChildren(null); }
        }

        public float LeftPortsLabelSpacing
        {
            get { return myLeftPortsLabelSpacing; }
            set { myLeftPortsLabelSpacing = value; LayoutChildren(null); }
        }

        public float RightPortsLabelSpacing
        {
            get { return myRightPortsLabelSpacing; }
            set { myRightPortsLabelSpacing = value; LayoutChildren(null); }
        }

        public bool LeftPortLabelsInside
        {
            get { return myLeftPortLabelsInside; }
            set { myLeftPortLabelsInside = value; LayoutChildren(null); }
        }

        public bool RightPortLabelsInside
        {
            get { return myRightPortLabelsInside; }
            set { myRightPortLabelsInside = value; LayoutChildren(null); }
        }

        public float FromEndSegmentLengthStep
        {
            get { return myFromEndSegmentLengthStep; }
            set { myFromEndSegmentLengthStep = value; }
        }

        public float ToEndSegmentLengthStep
        {
            get { return myToEndSegmentLengthStep; }
            set { myToEndSegmentLengthStep = value; }
        }

        public int LeftPortsCount
        {
            get { return myLeftPorts.Count; }
        }

        public int RightPortsCount
        {
            get { return myRightPorts.Count; }
        }

        public GoGeneralNodePort GetLeftPort(int i)
        {
            return i >= 0 && i < myLeftPorts.Count ? myLeftPorts[i] : null;
        }

        public GoGeneralNodePort GetRightPort(int i)
        {
            return i >= 0 && i < myRightPorts.Count ? myRightPorts[i] : null;
        }

        public virtual void AddLeftPort(GoGeneralNodePort p)
        {
            if (p == null) return;
            p.LeftSide = true;
            myLeftPorts.Add(p);
            Add(p);
            if (p.Label != null) Add(p.Label);
            LayoutChildren(null);
        }

        public virtual void AddRightPort(GoGeneralNodePort p)
        {
            if (p == null) return;
            p.LeftSide = false;
            myRightPorts.Add(p);
            Add(p);
            if (p.Label != null) Add(p.Label);
            LayoutChildren(null);
        }

        public virtual void RemoveLeftPort(int i)
        {
            if (i < 0 || i >= myLeftPorts.Count) return;
            GoGeneralNodePort p = myLeftPorts[i];
            myLeftPorts.RemoveAt(i);
            if (p.Label != null) Remove(p.Label);
            Remove(p);
            LayoutChildren(null);
        }

        public virtual void RemoveRightPort(int i)
        {
            if (i < 0 || i >= myRightPorts.Count) return;
            GoGeneralNodePort p = myRightPorts[i];
            myRightPorts.RemoveAt(i);
            if (p.Label != null) Remove(p.Label);
            Remove(p);
            LayoutChildren(null);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing) return;
            LayoutIcon();
            LayoutLeftPorts();
            LayoutRightPorts();
            LayoutLabels();
        }

        protected virtual void LayoutIcon()
        {
        }

        protected virtual void LayoutLeftPorts()
        {
            LayoutPorts(myLeftPorts, true);
        }

        protected virtual void LayoutRightPorts()
        {
            LayoutPorts(myRightPorts, false);
        }

        // Spreads the visible ports evenly along the icon's side (left/top or right/bottom), just
        // outside it; when they do not fit they are stacked, centred on the side.
        private void LayoutPorts(List<GoGeneralNodePort> ports, bool left)
        {
            if (myIcon == null || ports.Count == 0) return;
            RectangleF ib = myIcon.Bounds;
            bool horizontal = myOrientation == Orientation.Horizontal;
            float side = horizontal ? ib.Height : ib.Width;
            float total = 0;
            int visible = 0;
            foreach (GoGeneralNodePort p in ports)
            {
                if (!p.Visible) continue;
                total += horizontal ? p.PortAndLabelHeight : p.PortAndLabelWidth;
                visible++;
            }
            float gap = visible > 0 && total < side ? (side - total) / (visible + 1) : 0;
            float pos = (horizontal ? ib.Y : ib.X) + (total < side ? gap : (side - total) / 2);
            foreach (GoGeneralNodePort p in ports)
            {
                float extent = horizontal ? p.PortAndLabelHeight : p.PortAndLabelWidth;
                float c = p.Visible ? pos + extent / 2 : (horizontal ? ib.Y + ib.Height / 2 : ib.X + ib.Width / 2);
                if (horizontal)
                    p.SetSpotLocation(left ? MiddleRight : MiddleLeft, new PointF(left ? ib.X : ib.Right, c));
                else
                    p.SetSpotLocation(left ? MiddleBottom : MiddleTop, new PointF(c, left ? ib.Y : ib.Bottom));
                p.LayoutLabel();
                if (p.Visible) pos += extent + gap;
            }
        }

        public virtual void LayoutLabels()
        {
            if (myIcon == null) return;
            if (myTopLabel != null) myTopLabel.SetSpotLocation(MiddleBottom, myIcon, MiddleTop);
            if (myBottomLabel != null) myBottomLabel.SetSpotLocation(MiddleTop, myIcon, MiddleBottom);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoGeneralNode copy = (GoGeneralNode)base.CopyObject(env);
            if (copy != null && env != null)
            {
                copy.myIcon = env.Lookup(myIcon);
                copy.myTopLabel = env.Lookup(myTopLabel) as GoText;
                copy.myBottomLabel = env.Lookup(myBottomLabel) as GoText;
                copy.myLeftPorts = new List<GoGeneralNodePort>();
                foreach (GoGeneralNodePort p in myLeftPorts) { GoGeneralNodePort c = env.Lookup(p) as GoGeneralNodePort; if (c != null) copy.myLeftPorts.Add(c); }
                copy.myRightPorts = new List<GoGeneralNodePort>();
                foreach (GoGeneralNodePort p in myRightPorts) { GoGeneralNodePort c = env.Lookup(p) as GoGeneralNodePort; if (c != null) copy.myRightPorts.Add(c); }
            }
            return copy;
        }

        // A port put back by undo or redo is a port of its side again.
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            base.ChangeValue(e, undo);
            GoGeneralNodePort p = (e.SubHint == InsertedObject ? e.NewValue : e.SubHint == RemovedObject ? e.OldValue : null) as GoGeneralNodePort;
            if (p != null && p.Parent == this && !myLeftPorts.Contains(p) && !myRightPorts.Contains(p))
            {
                if (p.LeftSide) myLeftPorts.Add(p); else myRightPorts.Add(p);
                LayoutChildren(p);
            }
        }

        public override bool Remove(GoObject obj)
        {
            bool b = base.Remove(obj);
            if (b)
            {
                if (obj == myIcon) myIcon = null;
                else if (obj == myTopLabel) myTopLabel = null;
                else if (obj == myBottomLabel) myBottomLabel = null;
                else if (obj is GoGeneralNodePort)
                {
                    GoGeneralNodePort p = (GoGeneralNodePort)obj;
                    bool was = myLeftPorts.Remove(p) | myRightPorts.Remove(p);
                    // the label goes with its port
                    if (was && p.Label != null && p.Label.Parent == this) base.Remove(p.Label);
                }
            }
            return b;
        }
    }
}
