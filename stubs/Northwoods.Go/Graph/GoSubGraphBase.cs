// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node containing other objects that can be collapsed
// (children hidden) and expanded again.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoSubGraphBase : GoNode, IGoCollapsible
    {
        internal const int ChangedExpanded = 2701;

        private GoText myLabel;
        private bool myIsExpanded = true;
        private bool myCollapsible = true;
        // the children a collapse hid (shown again by Expand)
        private List<GoObject> myHidden = new List<GoObject>();

        public GoSubGraphBase()
        {
            // an empty title until one is given; it is not a child, so it takes no room
            myLabel = new GoText();
            myLabel.Selectable = false;
        }

        public virtual GoText Label
        {
            get { return myLabel; }
            set
            {
                GoText old = myLabel;
                if (old == value) return;
                if (old != null && old.Parent == this) Remove(old);
                myLabel = value;
                if (value != null && value.Parent != this) Add(value);
            }
        }

        internal override GoText LabelText
        {
            get { return myLabel; }
        }

        public virtual bool IsExpanded
        {
            get { return myIsExpanded; }
        }

        public virtual bool Collapsible
        {
            get { return myCollapsible; }
            set { myCollapsible = value; }
        }

        // Hides the children except the label and the collapse handle.
        public virtual void Collapse()
        {
            if (!myIsExpanded || !myCollapsible) return;
            myIsExpanded = false;
            myHidden.Clear();
            foreach (GoObject c in myChildren.ToArray())
            {
                if (c == myLabel || c is GoCollapsibleHandle || !c.Visible) continue;
                c.Visible = false;
                myHidden.Add(c);
            }
            Changed(ChangedExpanded, 0, true, NullRect, 0, false, NullRect);
            LayoutChildren(null);
        }

        // Shows again what the collapse hid.
        public virtual void Expand()
        {
            if (myIsExpanded) return;
            myIsExpanded = true;
            foreach (GoObject c in myHidden.ToArray())
            {
                if (c.Parent == this) c.Visible = true;
            }
            myHidden.Clear();
            Changed(ChangedExpanded, 0, false, NullRect, 0, true, NullRect);
            LayoutChildren(null);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoSubGraphBase copy = (GoSubGraphBase)base.CopyObject(env);
            if (copy != null)
            {
                GoText lab = env != null ? env.Lookup(myLabel) as GoText : null;
                if (lab == null && myLabel != null && myLabel.Parent != this) lab = (GoText)myLabel.CopyObject(null);
                copy.myLabel = lab;
                copy.myHidden = new List<GoObject>();
                if (env != null)
                {
                    foreach (GoObject h in myHidden)
                    {
                        GoObject hc = env.Lookup(h);
                        if (hc != null) copy.myHidden.Add(hc);
                    }
                }
            }
            return copy;
        }

        public override bool Remove(GoObject obj)
        {
            bool b = base.Remove(obj);
            if (b && obj == myLabel) myLabel = null;
            return b;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            if (e.SubHint == ChangedExpanded)
            {
                myIsExpanded = (bool)e.GetValue(undo);
                return;
            }
            base.ChangeValue(e, undo);
        }
    }
}
