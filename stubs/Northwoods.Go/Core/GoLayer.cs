// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): one z-ordered layer of top-level objects, of a document or of a view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoLayer : IGoCollection
    {
        internal const int HintReordered = 904;

        internal readonly List<GoObject> myObjects = new List<GoObject>();
        private object myIdentifier;

        internal GoLayer(GoLayerCollection owner)
        {
            LayerCollection = owner;
            AllowSelect = AllowMove = AllowCopy = AllowDelete = AllowResize = AllowEdit = AllowLink = true;
            AllowView = AllowPrint = true;
        }

        internal GoLayerCollection LayerCollection { get; set; }

        public GoDocument Document
        {
            get { return LayerCollection != null ? LayerCollection.Document : null; }
        }

        public GoView View
        {
            get { return LayerCollection != null ? LayerCollection.View : null; }
        }

        public bool IsInDocument
        {
            get { return Document != null; }
        }

        public bool IsInView
        {
            get { return View != null && Document == null; }
        }

        public object Identifier
        {
            get { return myIdentifier; }
            set { myIdentifier = value; }
        }

        public bool AllowView { get; set; }
        public bool AllowPrint { get; set; }
        public bool AllowSelect { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowCopy { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowResize { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowLink { get; set; }

        public virtual int Count
        {
            get { return myObjects.Count; }
        }

        public virtual bool IsEmpty
        {
            get { return myObjects.Count == 0; }
        }

        public virtual void Add(GoObject obj)
        {
            InsertAt(myObjects.Count, obj);
        }

        internal void InsertAt(int idx, GoObject obj)
        {
            if (obj == null) return;
            if (obj.myLayer == this && obj.myParent == null) return;
            GoObject.Moving = obj;
            if (obj.myParent != null) obj.myParent.Remove(obj);
            else if (obj.myLayer != null) obj.myLayer.Remove(obj);
            GoObject.Moving = null;
            if (idx < 0 || idx > myObjects.Count) idx = myObjects.Count;
            myObjects.Insert(idx, obj);
            obj.myLayer = this;
            GoObject.NotifyLayerChanged(obj, null, this, obj);
            RaiseChanged(GoObject.HintInserted, obj, 0, null, RectangleF.Empty, idx, this, obj.Bounds);
            if (View != null) View.OnViewLayerChanged(obj, true);
        }

        public virtual bool Remove(GoObject obj)
        {
            if (obj == null) return false;
            if (obj.myParent != null)
            {
                if (obj.Layer != this) return false;
                return obj.myParent.Remove(obj);
            }
            if (obj.myLayer != this) return false;
            int idx = myObjects.IndexOf(obj);
            if (idx < 0) return false;
            myObjects.RemoveAt(idx);
            obj.myLayer = null;
            GoObject.NotifyLayerChanged(obj, this, null, obj);
            RaiseChanged(GoObject.HintRemoved, obj, idx, this, obj.Bounds, 0, null, RectangleF.Empty);
            if (View != null) View.OnViewLayerChanged(obj, false);
            return true;
        }

        public virtual bool Contains(GoObject obj)
        {
            return obj != null && obj.Layer == this;
        }

        public virtual IGoCollection AddCollection(IGoCollection coll, bool reparentLinks)
        {
            GoCollection added = new GoCollection();
            if (coll == null) return added;
            foreach (GoObject obj in new List<GoObject>(coll))
            {
                if (obj == null) continue;
                Add(obj);
                added.Add(obj);
            }
            // With reparentLinks, a link of an added node whose both end nodes are now top-level
            // comes out of the group that held it, as a top-level object of this layer.
            if (reparentLinks)
            {
                foreach (GoObject link in GoGroup.LinksWithin(added, null)) Add(link);
            }
            return added;
        }

        // Moves obj just behind beforeObj (null: to the very back).
        public void MoveBefore(GoObject beforeObj, GoObject obj)
        {
            Move(beforeObj, obj, false);
        }

        // Moves obj just in front of afterObj (null: to the very front).
        public void MoveAfter(GoObject afterObj, GoObject obj)
        {
            Move(afterObj, obj, true);
        }

        private void Move(GoObject refObj, GoObject obj, bool after)
        {
            if (obj == null) return;
            if (obj.myParent != null)
            {
                // a child: reorder within its group
                GoGroup g = obj.myParent;
                if (refObj != null && refObj.myParent == g)
                {
                    if (after) g.InsertAfter(refObj, obj); else g.InsertBefore(refObj, obj);
                }
                else
                {
                    if (after) g.InsertAfter(null, obj); else g.InsertBefore(null, obj);
                }
                return;
            }
            if (obj.myLayer != this)
            {
                Add(obj);
            }
            int oldIdx = myObjects.IndexOf(obj);
            myObjects.RemoveAt(oldIdx);
            int idx;
            if (refObj != null && refObj.myLayer == this && refObj.myParent == null && refObj != obj)
            {
                idx = myObjects.IndexOf(refObj);
                if (after) idx++;
            }
            else
            {
                idx = after ? myObjects.Count : 0;
            }
            myObjects.Insert(idx, obj);
            if (idx != oldIdx) RaiseChanged(HintReordered, obj, oldIdx, this, RectangleF.Empty, idx, this, RectangleF.Empty);
        }

        internal void MoveToIndex(GoObject obj, int idx)
        {
            int cur = myObjects.IndexOf(obj);
            if (cur < 0) return;
            myObjects.RemoveAt(cur);
            if (idx < 0 || idx > myObjects.Count) idx = myObjects.Count;
            myObjects.Insert(idx, obj);
            RaiseChanged(HintReordered, obj, cur, this, RectangleF.Empty, idx, this, RectangleF.Empty);
        }

        internal int IndexOf(GoObject obj)
        {
            return myObjects.IndexOf(obj);
        }

        private void RaiseChanged(int hint, GoObject obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            GoDocument doc = Document;
            if (doc != null) doc.RaiseChanged(hint, 0, obj, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        // Objects at p, front-most first.
        public IGoCollection PickObjects(PointF p, bool selectableOnly, IGoCollection coll, int max)
        {
            if (coll == null) coll = new GoCollection();
            if (!AllowView) return coll;
            for (int i = myObjects.Count - 1; i >= 0; i--)
            {
                if (coll.Count >= max) break;
                GoObject obj = myObjects[i];
                GoObject picked = obj.Pick(p, selectableOnly);
                if (picked != null) coll.Add(picked);
            }
            return coll;
        }

        // The front-most object at p.
        public GoObject PickObject(PointF p, bool selectableOnly)
        {
            if (!AllowView) return null;
            for (int i = myObjects.Count - 1; i >= 0; i--)
            {
                GoObject picked = myObjects[i].Pick(p, selectableOnly);
                if (picked != null) return picked;
            }
            return null;
        }

        public IGoCollection PickObjectsInRectangle(RectangleF rect, GoPickInRectangleStyle style, IGoCollection coll, int max)
        {
            if (coll == null) coll = new GoCollection();
            if (!AllowView) return coll;
            foreach (GoObject obj in myObjects.ToArray())
            {
                if (coll.Count >= max) break;
                GoObject o = PickInRectangle(obj, rect, style);
                if (o != null) coll.Add(o);
            }
            return coll;
        }

        internal static GoObject PickInRectangle(GoObject obj, RectangleF rect, GoPickInRectangleStyle style)
        {
            if (!obj.CanView()) return null;
            bool selectableOnly = (style & GoPickInRectangleStyle.SelectableOnly) != 0;
            if (selectableOnly && !obj.CanSelect()) return null;
            bool hit;
            if ((style & GoPickInRectangleStyle.Contained) != 0)
            {
                hit = obj.ContainedByRectangle(rect);
            }
            else
            {
                RectangleF b = obj.Bounds;
                hit = b.X <= rect.Right && b.Right >= rect.X && b.Y <= rect.Bottom && b.Bottom >= rect.Y;
            }
            return hit ? obj : null;
        }

        public IEnumerator<GoObject> GetEnumerator()
        {
            return ((IEnumerable<GoObject>)myObjects.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<GoObject> Backwards
        {
            get
            {
                GoObject[] arr = myObjects.ToArray();
                for (int i = arr.Length - 1; i >= 0; i--) yield return arr[i];
            }
        }

        // Paints the layer's objects, back to front.
        public virtual void Paint(Graphics g, GoView view, RectangleF clipRect)
        {
            if (!AllowView) return;
            bool printing = view != null && view.IsPrinting;
            if (printing && !AllowPrint) return;
            foreach (GoObject obj in myObjects.ToArray())
            {
                if (!obj.CanView()) continue;
                if (printing && !obj.Printable) continue;
                RectangleF b = obj.ExpandPaintBounds(obj.Bounds, view);
                if (!clipRect.IsEmpty && (b.X > clipRect.Right || b.Right < clipRect.X || b.Y > clipRect.Bottom || b.Bottom < clipRect.Y)) continue;
                obj.Paint(g, view);
            }
        }
    }
}
