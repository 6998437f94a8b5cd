// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a GoObject holding child objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoGroup : GoObject, IGoCollection
    {
        internal const int InsertedObject = 1051;
        internal const int RemovedObject = 1052;
        internal const int ChangedPickableBackground = 1053;
        internal const int ChangedZOrder = 1054;

        internal List<GoObject> myChildren = new List<GoObject>();
        private Dictionary<string, GoObject> myNames;
        private bool myPickableBackground;
        private int mySuspendChildUpdates;
        private bool myInLayout;

        public GoGroup()
        {
        }

        public int Count
        {
            get { return myChildren.Count; }
        }

        public bool IsEmpty
        {
            get { return myChildren.Count == 0; }
        }

        public GoGroupEnumerator GetEnumerator()
        {
            return new GoGroupEnumerator(myChildren, true);
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator()
        {
            return new GoGroupEnumerator(myChildren, true);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new GoGroupEnumerator(myChildren, true);
        }

        public GoGroupEnumerator Backwards
        {
            get { return new GoGroupEnumerator(myChildren, false); }
        }

        public GoObject this[int i]
        {
            get { return myChildren[i]; }
        }

        public virtual bool PickableBackground
        {
            get { return myPickableBackground; }
            set
            {
                bool old = myPickableBackground;
                if (old == value) return;
                myPickableBackground = value;
                Changed(ChangedPickableBackground, 0, old, NullRect, 0, value, NullRect);
            }
        }

        public bool Contains(GoObject obj)
        {
            return obj != null && obj.myParent == this;
        }

        public virtual void Add(GoObject obj)
        {
            InsertAt(myChildren.Count, obj);
        }

        public virtual void InsertBefore(GoObject child, GoObject newobj)
        {
            int idx = (child != null && child.myParent == this) ? myChildren.IndexOf(child) : 0;
            InsertAt(idx, newobj);
        }

        public virtual void InsertAfter(GoObject child, GoObject newobj)
        {
            int idx = (child != null && child.myParent == this) ? myChildren.IndexOf(child) + 1 : myChildren.Count;
            InsertAt(idx, newobj);
        }

        private void InsertAt(int idx, GoObject obj)
        {
            if (obj == null) return;
            if (obj == this || IsChildOf(obj))
                throw new ArgumentException("cannot add a group to itself or to one of its children");
            if (obj.myParent == this)
            {
                // reorder only
                int cur = myChildren.IndexOf(obj);
                if (cur == idx || cur + 1 == idx) return;
                myChildren.RemoveAt(cur);
                if (idx > cur) idx--;
                myChildren.Insert(idx, obj);
                Changed(ChangedZOrder, cur, obj, NullRect, idx, obj, NullRect);
                return;
            }
            GoObject.Moving = obj;
            if (obj.myParent != null) obj.myParent.Remove(obj);
            else if (obj.myLayer != null) obj.myLayer.Remove(obj);
            GoObject.Moving = null;
            if (idx < 0) idx = 0;
            if (idx > myChildren.Count) idx = myChildren.Count;
            GoLayer oldLayer = obj.Layer;
            myChildren.Insert(idx, obj);
            obj.myParent = this;
            NotifyLayerChanged(obj, oldLayer, Layer, obj);
            Changed(InsertedObject, idx, null, NullRect, idx, obj, obj.Bounds);
            OnChildBoundsChanged(obj, obj.Bounds);
        }

        public virtual bool Remove(GoObject obj)
        {
            if (obj == null || obj.myParent != this) return false;
            int idx = myChildren.IndexOf(obj);
            GoLayer oldLayer = Layer;
            myChildren.RemoveAt(idx);
            obj.myParent = null;
            NotifyLayerChanged(obj, oldLayer, null, obj);
            if (myNames != null)
            {
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, GoObject> kv in myNames)
                    if (kv.Value == obj) names.Add(kv.Key);
                foreach (string n in names) myNames.Remove(n);
            }
            Changed(RemovedObject, idx, obj, obj.Bounds, idx, null, NullRect);
            OnChildBoundsChanged(obj, obj.Bounds);
            return true;
        }

        public virtual IGoCollection AddCollection(IGoCollection coll, bool reparentLinks)
        {
            GoCollection added = new GoCollection();
            if (coll == null) return added;
            List<GoObject> items = new List<GoObject>(coll);
            foreach (GoObject obj in items)
            {
                if (obj == null || obj == this || IsChildOf(obj)) continue;
                Add(obj);
                added.Add(obj);
            }
            // With reparentLinks, a link of an added node whose both end nodes are now inside this
            // group becomes a child of the group too (painted with it, above its members).
            if (reparentLinks)
            {
                foreach (GoObject link in LinksWithin(added, this)) Add(link);
            }
            return added;
        }

        // The links of the nodes of coll whose two end nodes both lie inside group (null: both are
        // top-level objects) and that are not there yet: where AddCollection's reparentLinks puts them.
        internal static List<GoObject> LinksWithin(IGoCollection coll, GoGroup group)
        {
            List<GoObject> links = new List<GoObject>();
            foreach (GoObject obj in coll)
            {
                IGoNode node = obj as IGoNode;
                if (node == null) continue;
                foreach (IGoLink l in node.Links)
                {
                    GoObject link = l.GoObject;
                    GoObject from = l.FromNode != null ? l.FromNode.GoObject : null;
                    GoObject to = l.ToNode != null ? l.ToNode.GoObject : null;
                    if (link == null || from == null || to == null || links.Contains(link)) continue;
                    bool inside = group != null
                        ? from.IsChildOf(group) && to.IsChildOf(group) && !link.IsChildOf(group)
                        : from.IsTopLevel && to.IsTopLevel && !link.IsTopLevel;
                    if (inside) links.Add(link);
                }
            }
            return links;
        }

        public bool AddChildName(string name, GoObject child)
        {
            if (name == null || child == null || child.myParent != this) return false;
            if (myNames == null) myNames = new Dictionary<string, GoObject>();
            if (myNames.ContainsKey(name)) return false;
            myNames[name] = child;
            return true;
        }

        public GoObject FindChild(string name)
        {
            if (name == null || myNames == null) return null;
            GoObject obj;
            return myNames.TryGetValue(name, out obj) ? obj : null;
        }

        // Hook for positioning the children after one of them has changed (null: all).
        public virtual void LayoutChildren(GoObject childchanged)
        {
        }

        // Called when a child's bounds or visibility changed, or it was added or removed.
        internal virtual void OnChildBoundsChanged(GoObject child, RectangleF old)
        {
            if (mySuspendChildUpdates > 0) return;
            if (!Initializing && !myInLayout && !GoDocument.IsReplaying(Document))
            {
                myInLayout = true;
                try
                {
                    LayoutChildren(child);
                }
                finally
                {
                    myInLayout = false;
                }
            }
            UpdateBoundsFromChildren();
        }

        internal void UpdateBoundsFromChildren()
        {
            if (myChildren.Count == 0) return;
            RectangleF r = ComputeBounds();
            SetBoundsInternal(r);
        }

        // The union of the bounds of the visible children (all children when none is visible).
        protected virtual RectangleF ComputeBounds()
        {
            bool any = false;
            RectangleF r = RawBounds;
            foreach (GoObject c in myChildren)
            {
                if (!c.Visible) continue;
                RectangleF b = c.RawBounds;
                r = any ? RectangleF.Union(r, b) : b;
                any = true;
            }
            if (!any)
            {
                foreach (GoObject c in myChildren)
                {
                    RectangleF b = c.RawBounds;
                    r = any ? RectangleF.Union(r, b) : b;
                    any = true;
                }
            }
            return r;
        }

        // Moving the group moves the children; resizing it scales their positions (and, where
        // they AutoRescale, their sizes).
        protected override void OnBoundsChanged(RectangleF old)
        {
            RectangleF now = RawBounds;
            if (myChildren.Count > 0)
            {
                mySuspendChildUpdates++;
                try
                {
                    bool scale = (old.Width != now.Width || old.Height != now.Height) && old.Width > 0 && old.Height > 0;
                    float sx = scale ? now.Width / old.Width : 1;
                    float sy = scale ? now.Height / old.Height : 1;
                    foreach (GoObject c in myChildren.ToArray())
                    {
                        // the stored bounds of the child (a subclass may report other bounds)
                        RectangleF b = c.RawBounds;
                        float nx = now.X + (b.X - old.X) * sx;
                        float ny = now.Y + (b.Y - old.Y) * sy;
                        if (scale && c.AutoRescales)
                            c.Bounds = new RectangleF(nx, ny, b.Width * sx, b.Height * sy);
                        else
                            c.Bounds = new RectangleF(nx, ny, b.Width, b.Height);
                    }
                }
                finally
                {
                    mySuspendChildUpdates--;
                }
                if (!Initializing && !GoDocument.IsReplaying(Document) && (old.Width != now.Width || old.Height != now.Height))
                {
                    myInLayout = true;
                    try { LayoutChildren(null); }
                    finally { myInLayout = false; }
                }
                RectangleF r = ComputeBounds();
                if (!r.Equals(RawBounds)) SetBoundsInternal(r);
            }
            GoGroup p = Parent;
            if (p != null) p.OnChildBoundsChanged(this, old);
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoGroup copy = (GoGroup)base.CopyObject(env);
            if (copy == null) return null;
            if (copy.myChildren == myChildren)
            {
                copy.myChildren = new List<GoObject>();
                copy.myNames = null;
                copy.mySuspendChildUpdates = 0;
                copy.myInLayout = false;
                CopyChildren(copy, env);
            }
            return copy;
        }

        protected virtual void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
        {
            bool init = newgroup.Initializing;
            newgroup.Initializing = true;
            newgroup.mySuspendChildUpdates++;
            try
            {
                foreach (GoObject c in myChildren)
                {
                    GoObject cc = env != null ? env.Copy(c) : c.CopyObject(null);
                    if (cc == null) continue;
                    cc.myParent = newgroup;
                    cc.myLayer = null;
                    newgroup.myChildren.Add(cc);
                }
                if (myNames != null)
                {
                    foreach (KeyValuePair<string, GoObject> kv in myNames)
                    {
                        GoObject cc = env != null ? env[kv.Value] as GoObject : null;
                        if (cc != null && cc.myParent == newgroup) newgroup.AddChildName(kv.Key, cc);
                    }
                }
            }
            finally
            {
                newgroup.mySuspendChildUpdates--;
                newgroup.Initializing = init;
            }
        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!CanView()) return null;
            foreach (GoObject obj in Backwards)
            {
                GoObject o = obj.Pick(p, selectableOnly);
                if (o != null) return o;
            }
            if (PickableBackground && ContainsPoint(p))
            {
                if (!selectableOnly) return this;
                for (GoObject o = this; o != null; o = o.Parent)
                {
                    if (o.CanSelect()) return o;
                }
            }
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            foreach (GoObject c in myChildren.ToArray())
            {
                if (!c.CanView()) continue;
                if (view != null && view.IsPrinting && !c.Printable) continue;
                c.Paint(g, view);
            }
        }

        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            foreach (GoObject c in myChildren)
            {
                if (c.CanView()) rect = RectangleF.Union(rect, c.ExpandPaintBounds(c.Bounds, view));
            }
            return rect;
        }

        public override bool ContainsPoint(PointF p)
        {
            if (PickableBackground) return base.ContainsPoint(p);
            foreach (GoObject c in myChildren)
            {
                if (c.CanView() && c.ContainsPoint(p)) return true;
            }
            return false;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case InsertedObject:
                    {
                        GoObject child = e.NewValue as GoObject;
                        if (undo) Remove(child);
                        else InsertAt(Math.Min(e.NewInt, myChildren.Count), child);
                        return;
                    }
                case RemovedObject:
                    {
                        GoObject child = e.OldValue as GoObject;
                        if (undo) InsertAt(Math.Min(e.OldInt, myChildren.Count), child);
                        else Remove(child);
                        return;
                    }
                case ChangedPickableBackground:
                    PickableBackground = (bool)e.GetValue(undo);
                    return;
                case ChangedZOrder:
                    {
                        GoObject child = e.NewValue as GoObject;
                        int cur = myChildren.IndexOf(child);
                        if (cur < 0) return;
                        myChildren.RemoveAt(cur);
                        int idx = Math.Min(undo ? e.OldInt : e.NewInt, myChildren.Count);
                        myChildren.Insert(idx, child);
                        return;
                    }
            }
            base.ChangeValue(e, undo);
        }
    }
}
