// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the selected objects of a view. Each selected object shows selection
// handles (made by its SelectionObject's AddSelectionHandles): small resize handles at its
// spots, or an outline when it cannot be resized. The handles live in a layer of the view and
// keep their size in view pixels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoSelection : GoCollection
    {
        [NonSerialized]
        private readonly GoView myView;
        [NonSerialized]
        private Dictionary<GoObject, List<GoHandle>> myHandles;
        private bool myHandlesDirty;

        public GoSelection(GoView view)
        {
            myView = view;
        }

        public GoView View
        {
            get { return myView; }
        }

        // The main selected object (the first one).
        public virtual GoObject Primary
        {
            get { return First; }
        }

        // Whether the view showing the selection has the keyboard focus.
        public virtual bool Focused
        {
            get { return myView != null && myView.ContainsFocus; }
        }

        // Makes obj the only selected object.
        public virtual GoObject Select(GoObject obj)
        {
            Clear();
            Add(obj);
            return obj;
        }

        public override void Add(GoObject obj)
        {
            if (obj == null || Contains(obj)) return;
            if (myView != null && Count >= myView.MaximumSelectionCount) return;
            base.Add(obj);
            if (myView == null) return;
            AddHandlesFor(obj);
            OnChanged();
        }

        public override bool Remove(GoObject obj)
        {
            if (obj == null || !Contains(obj)) return false;
            bool wasPrimary = obj == First;
            RemoveHandlesFor(obj);
            bool result = base.Remove(obj);
            if (myView != null)
            {
                if (wasPrimary) RefreshHandles();
                OnChanged();
            }
            return result;
        }

        public override void Clear()
        {
            if (IsEmpty) return;
            foreach (GoObject obj in CopyArray()) RemoveHandlesFor(obj);
            RemoveAllHandles();
            base.Clear();
            if (myView != null) OnChanged();
        }

        private void OnChanged()
        {
            GoView view = myView;
            if (view == null) return;
            view.Invalidate();
            view.UpdateObjectCursors(IsEmpty ? RectangleF.Empty : GoDocument.ComputeBounds(this, view));
        }

        // ---- handles ------------------------------------------------------------------------------

        private void AddHandlesFor(GoObject selected)
        {
            if (myView == null || selected == null) return;
            GoObject so = selected.SelectionObject ?? selected;
            if (!so.CanView()) return;
            so.AddSelectionHandles(this, selected);
        }

        private void RemoveHandlesFor(GoObject selected)
        {
            if (myView == null || selected == null) return;
            GoObject so = selected.SelectionObject ?? selected;
            so.RemoveSelectionHandles(this);
            if (so != selected) RemoveHandles(selected);
        }

        private void RemoveAllHandles()
        {
            if (myHandles == null) return;
            foreach (List<GoHandle> list in myHandles.Values)
            {
                foreach (GoHandle h in list) if (h.IsInView) h.Remove();
            }
            myHandles.Clear();
        }

        // The handles are made again before the next paint (objects moved, zoom changed...).
        internal void MarkHandlesDirty()
        {
            if (myView == null) return;
            myHandlesDirty = true;
        }

        // The handles are made again and shown.
        internal void RefreshHandles()
        {
            MarkHandlesDirty();
            if (myView != null) myView.Invalidate();
        }

        // Whether a change of obj moves handles: obj is selected, inside or around a selected one.
        internal bool Concerns(GoObject obj)
        {
            if (obj == null || IsEmpty) return false;
            if (Contains(obj)) return true;
            foreach (GoObject s in this)
            {
                if (obj.IsChildOf(s) || s.IsChildOf(obj)) return true;
            }
            return false;
        }

        internal void UpdateHandlesIfDirty()
        {
            if (!myHandlesDirty || myView == null) return;
            myHandlesDirty = false;
            RemoveAllHandles();
            foreach (GoObject obj in CopyArray())
            {
                if (obj.Document == null && !obj.IsInView) continue;
                AddHandlesFor(obj);
            }
        }

        private float Scale
        {
            get
            {
                float s = myView != null ? myView.DocScaleInternal : 1f;
                return s > 0 ? s : 1f;
            }
        }

        private bool IsPrimary(GoObject selectedObj)
        {
            return selectedObj != null && selectedObj == First;
        }

        // An outline around obj (the selection object of selectedObj).
        public virtual GoHandle CreateBoundingHandle(GoObject obj, GoObject selectedObj)
        {
            if (myView == null || obj == null) return null;
            float s = Scale;
            GoSelectionHandle h = new GoSelectionHandle();
            h.HandleID = GoObject.NoSpot;
            h.HandledObject = obj;
            h.SelectedObject = selectedObj;
            h.IsResizeHandle = false;
            RectangleF b = obj.Bounds;
            float pad = 2 / s;
            b.Inflate(pad, pad);
            h.Bounds = b;
            h.Pen = new Pen(IsPrimary(selectedObj) ? Color.DodgerBlue : Color.LightSkyBlue, 2 / s);
            AddHandle(obj, h);
            return h;
        }

        // A small square handle at loc (document point) for resizing obj by handleid.
        public virtual GoHandle CreateResizeHandle(GoObject obj, GoObject selectedObj, PointF loc, int handleid, bool filled)
        {
            if (myView == null || obj == null) return null;
            float s = Scale;
            SizeF px = myView.ResizeHandleSize;
            float w = Math.Max(1, px.Width) / s;
            float hgt = Math.Max(1, px.Height) / s;
            GoSelectionHandle h = new GoSelectionHandle();
            h.HandleID = handleid;
            h.HandledObject = obj;
            h.SelectedObject = selectedObj;
            h.IsResizeHandle = true;
            h.Bounds = new RectangleF(loc.X - w / 2, loc.Y - hgt / 2, w, hgt);
            h.Pen = new Pen(Color.Black, Math.Max(0.5f, myView.ResizeHandlePenWidth) / s);
            h.Brush = filled ? (Brush)new SolidBrush(IsPrimary(selectedObj) ? Color.White : Color.LightGray) : null;
            h.Filled = filled;
            AddHandle(obj, h);
            return h;
        }

        private void AddHandle(GoObject obj, GoHandle h)
        {
            if (myHandles == null) myHandles = new Dictionary<GoObject, List<GoHandle>>();
            List<GoHandle> list;
            if (!myHandles.TryGetValue(obj, out list))
            {
                list = new List<GoHandle>();
                myHandles[obj] = list;
            }
            list.Add(h);
            myView.HandleLayer.Add(h);
        }

        // Removes the handles shown for obj.
        public virtual void RemoveHandles(GoObject obj)
        {
            if (obj == null || myHandles == null) return;
            List<GoHandle> list;
            if (!myHandles.TryGetValue(obj, out list)) return;
            myHandles.Remove(obj);
            foreach (GoHandle h in list) if (h.IsInView) h.Remove();
        }

        // The handles shown for obj (none: null).
        public GoHandle FindHandleByID(GoObject obj, int id)
        {
            if (obj == null || myHandles == null) return null;
            List<GoHandle> list;
            if (!myHandles.TryGetValue(obj, out list)) return null;
            foreach (GoHandle h in list) if (h.HandleID == id) return h;
            return null;
        }

        // The resize handle at p (with a tolerance of two view pixels), front-most first.
        internal GoHandle PickHandle(PointF p)
        {
            if (myHandles == null) return null;
            float tol = 2 / Scale;
            GoHandle best = null;
            foreach (List<GoHandle> list in myHandles.Values)
            {
                foreach (GoHandle h in list)
                {
                    if (!h.IsResizeHandle) continue;
                    RectangleF b = h.Bounds;
                    b.Inflate(tol, tol);
                    if (b.Contains(p)) best = h;
                }
            }
            return best;
        }
    }

    // A handle as the view shows it: only resize handles can be picked (outlines let the mouse
    // reach the object below).
    [Serializable]
    internal class GoSelectionHandle : GoHandle
    {
        internal bool Filled { get; set; }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!IsResizeHandle || selectableOnly) return null;
            return base.Pick(p, false);
        }
    }
}
