// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node made of a background shape, a text label and up
// to four ports at the sides of the background.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoTextNode : GoNode
    {
        private GoText myLabel;
        private GoObject myBackground;
        private GoPort myTopPort, myRightPort, myBottomPort, myLeftPort;
        private SizeF myTopLeftMargin = new SizeF(4, 2);
        private SizeF myBottomRightMargin = new SizeF(4, 2);
        private bool myAutoResizes = true;

        public GoTextNode()
        {
            Initializing = true;
            Background = CreateBackground();
            Label = CreateLabel();
            myTopPort = AddPort(CreatePort(MiddleTop));
            myRightPort = AddPort(CreatePort(MiddleRight));
            myBottomPort = AddPort(CreatePort(MiddleBottom));
            myLeftPort = AddPort(CreatePort(MiddleLeft));
            Initializing = false;
            LayoutChildren(null);
        }

        private GoPort AddPort(GoPort p)
        {
            if (p != null) Add(p);
            return p;
        }

        public virtual GoText Label
        {
            get { return myLabel; }
            set
            {
                GoText old = myLabel;
                if (old == value) return;
                if (old != null) Remove(old);
                myLabel = value;
                if (value != null) Add(value);
            }
        }

        internal override GoText LabelText
        {
            get { return myLabel; }
        }

        public virtual GoObject Background
        {
            get { return myBackground; }
            set
            {
                GoObject old = myBackground;
                if (old == value) return;
                if (old != null) Remove(old);
                myBackground = value;
                if (value != null) InsertBefore(null, value);
            }
        }

        public virtual GoShape Shape
        {
            get { return myBackground as GoShape; }
        }

        public GoPort TopPort { get { return myTopPort; } }
        public GoPort RightPort { get { return myRightPort; } }
        public GoPort BottomPort { get { return myBottomPort; } }
        public GoPort LeftPort { get { return myLeftPort; } }

        public virtual SizeF TopLeftMargin
        {
            get { return myTopLeftMargin; }
            set { myTopLeftMargin = value; LayoutChildren(null); }
        }

        public virtual SizeF BottomRightMargin
        {
            get { return myBottomRightMargin; }
            set { myBottomRightMargin = value; LayoutChildren(null); }
        }

        public virtual bool AutoResizes
        {
            get { return myAutoResizes; }
            set { myAutoResizes = value; LayoutChildren(null); }
        }

        protected virtual GoText CreateLabel()
        {
            GoText t = new GoText();
            t.Selectable = false;
            t.Alignment = Middle;
            return t;
        }

        protected virtual GoObject CreateBackground()
        {
            GoRectangle r = new GoRectangle();
            r.Selectable = false;
            r.BrushColor = Color.White;
            return r;
        }

        protected virtual GoPort CreatePort(int spot)
        {
            GoPort p = new GoPort();
            p.Style = GoPortStyle.None;
            p.Size = new SizeF(4, 4);
            p.FromSpot = spot;
            p.ToSpot = spot;
            return p;
        }

        // The background is sized to the label plus the margins (AutoResizes) or the label is
        // centred in the background; ports sit on the background's sides.
        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing) return;
            GoObject back = myBackground;
            GoText label = myLabel;
            if (back != null && label != null)
            {
                if (myAutoResizes && childchanged != back)
                {
                    RectangleF lb = label.Bounds;
                    back.Bounds = new RectangleF(lb.X - myTopLeftMargin.Width, lb.Y - myTopLeftMargin.Height,
                        lb.Width + myTopLeftMargin.Width + myBottomRightMargin.Width,
                        lb.Height + myTopLeftMargin.Height + myBottomRightMargin.Height);
                }
                else
                {
                    label.Center = back.Center;
                }
            }
            if (back != null)
            {
                if (myTopPort != null) myTopPort.SetSpotLocation(Middle, back, MiddleTop);
                if (myRightPort != null) myRightPort.SetSpotLocation(Middle, back, MiddleRight);
                if (myBottomPort != null) myBottomPort.SetSpotLocation(Middle, back, MiddleBottom);
                if (myLeftPort != null) myLeftPort.SetSpotLocation(Middle, back, MiddleLeft);
            }
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoTextNode copy = (GoTextNode)base.CopyObject(env);
            if (copy != null && env != null)
            {
                copy.myLabel = env.Lookup(myLabel) as GoText;
                copy.myBackground = env.Lookup(myBackground) as GoObject;
                copy.myTopPort = env.Lookup(myTopPort) as GoPort;
                copy.myRightPort = env.Lookup(myRightPort) as GoPort;
                copy.myBottomPort = env.Lookup(myBottomPort) as GoPort;
                copy.myLeftPort = env.Lookup(myLeftPort) as GoPort;
            }
            return copy;
        }

        public override bool Remove(GoObject obj)
        {
            bool b = base.Remove(obj);
            if (b)
            {
                if (obj == myLabel) myLabel = null;
                else if (obj == myBackground) myBackground = null;
                else if (obj == myTopPort) myTopPort = null;
                else if (obj == myRightPort) myRightPort = null;
                else if (obj == myBottomPort) myBottomPort = null;
                else if (obj == myLeftPort) myLeftPort = null;
            }
            return b;
        }
    }
}
