// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): drag and drop. Data dragged from other controls goes to
// DoExternalDrag / DoExternalDrop; the view's own selection dragged by the drag tool goes to
// DoInternalDrag / DoInternalDrop, with the same DragEventArgs, and the objects under the mouse
// may refuse (OnSelectionDropReject) or take (OnSelectionDropped) the dropped selection.
using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go.Draw;

namespace Northwoods.Go
{
    public partial class GoView
    {
        private GoObject myExternalDragImage;

        private GoInputEventArgs MakeDragInput(DragEventArgs e)
        {
            GoInputEventArgs evt = new GoInputEventArgs();
            evt.DragEventArgs = e;
            Point p = PointToClient(new Point(e.X, e.Y));
            evt.ViewPoint = p;
            evt.DocPoint = ConvertViewToDoc(p);
            Keys mods = Keys.None;
            if ((e.KeyState & 4) != 0) mods |= Keys.Shift;
            if ((e.KeyState & 8) != 0) mods |= Keys.Control;
            if ((e.KeyState & 32) != 0) mods |= Keys.Alt;
            evt.Modifiers = mods;
            MouseButtons b = MouseButtons.None;
            if ((e.KeyState & 1) != 0) b |= MouseButtons.Left;
            if ((e.KeyState & 2) != 0) b |= MouseButtons.Right;
            if ((e.KeyState & 16) != 0) b |= MouseButtons.Middle;
            evt.Buttons = b;
            evt.InputState = GoInputState.Continue;
            return evt;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            myLastInput = MakeDragInput(drgevent);
            DoExternalDrag(drgevent);
            ShowExternalDragImage(drgevent);
            if (myExternalDragDropsOnEnter && drgevent.Effect != DragDropEffects.None)
            {
                HideExternalDragImage();
                FinishExternalDrop(drgevent);
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            myLastInput = MakeDragInput(drgevent);
            DoExternalDrag(drgevent);
            MoveExternalDragImage();
            DoAutoScroll(myLastInput.ViewPoint);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            HideExternalDragImage();
            StopAutoScroll();
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            StopAutoScroll();
            HideExternalDragImage();
            GoInputEventArgs evt = MakeDragInput(drgevent);
            evt.InputState = GoInputState.Finish;
            myLastInput = evt;
            FinishExternalDrop(drgevent);
        }

        private void FinishExternalDrop(DragEventArgs drgevent)
        {
            IGoCollection dropped = DoExternalDrop(drgevent);
            if (dropped == null || dropped.IsEmpty) return;
            GoSelection sel = Selection;
            sel.Clear();
            foreach (GoObject o in dropped)
            {
                if (o.CanSelect()) sel.Add(o);
            }
            RaiseSelectionFinished();
        }

        // Data from another control is over the view: the effect allowed (Copy when the data is a
        // diagram object or a document this view can take).
        protected virtual void DoExternalDrag(DragEventArgs evt)
        {
            if (evt == null) return;
            IDataObject data = evt.Data;
            if (data != null && CanInsertObjects() && (data.GetDataPresent(ClipboardFormat) || data.GetDataPresent(typeof(GoObject))))
            {
                evt.Effect = DragDropEffects.Copy;
            }
            else
            {
                evt.Effect = DragDropEffects.None;
            }
        }

        // Data from another control is dropped: copies of a dropped object or document are
        // placed at the drop point and returned.
        protected virtual IGoCollection DoExternalDrop(DragEventArgs evt)
        {
            GoDocument doc = Document;
            if (evt == null || evt.Data == null || doc == null || !CanInsertObjects()) return null;
            PointF at = ConvertViewToDoc(PointToClient(new Point(evt.X, evt.Y)));
            GoCollection coll = new GoCollection();
            GoDocument dropDoc = evt.Data.GetData(ClipboardFormat) as GoDocument;
            if (dropDoc != null) foreach (GoObject o in dropDoc) coll.Add(o);
            GoObject single = evt.Data.GetData(typeof(GoObject)) as GoObject;
            if (single != null) coll.Add(single);
            if (coll.IsEmpty) return null;
            RectangleF b = GoDocument.ComputeBounds(coll);
            SizeF offset = new SizeF(at.X - b.X, at.Y - b.Y);
            StartTransaction();
            GoCopyDictionary env = doc.CopyFromCollection(coll, false, false, offset, null);
            GoCollection result = new GoCollection();
            foreach (System.Collections.DictionaryEntry entry in env)
            {
                GoObject copy = entry.Value as GoObject;
                if (copy != null && copy.IsTopLevel && copy.Document == doc) result.Add(copy);
            }
            FinishTransaction("Drop");
            return result;
        }

        // The object shown under the mouse while data from another control is dragged over the
        // view (null: none).
        protected virtual GoObject GetExternalDragImage(DragEventArgs evt)
        {
            if (evt == null || evt.Data == null) return null;
            GoObject single = evt.Data.GetData(typeof(GoObject)) as GoObject;
            if (single == null) return null;
            return single.Copy();
        }

        private void ShowExternalDragImage(DragEventArgs evt)
        {
            HideExternalDragImage();
            if (evt.Effect == DragDropEffects.None) return;
            GoObject img = GetExternalDragImage(evt);
            if (img == null) return;
            myExternalDragImage = img;
            Layers.Default.Add(img);
            MoveExternalDragImage();
        }

        private void MoveExternalDragImage()
        {
            GoObject img = myExternalDragImage;
            if (img != null && myLastInput != null) img.Position = myLastInput.DocPoint;
        }

        private void HideExternalDragImage()
        {
            GoObject img = myExternalDragImage;
            myExternalDragImage = null;
            if (img != null && img.IsInView) img.Remove();
        }

        // ---- the drag tool's drag ----------------------------------------------------------------

        // The selection is being dragged over the view: the effect (Copy with Control held and
        // insertion allowed, else Move).
        protected virtual void DoInternalDrag(DragEventArgs evt)
        {
            if (evt == null) return;
            bool copy = (evt.KeyState & 8) != 0 && CanInsertObjects();
            if (copy) evt.Effect = DragDropEffects.Copy;
            else if (CanMoveObjects()) evt.Effect = DragDropEffects.Move;
            else evt.Effect = DragDropEffects.None;
        }

        // The dragged selection is dropped: it moves (or is copied) by the drag offset, and the
        // object under the mouse (or the background) is told.
        protected virtual void DoInternalDrop(DragEventArgs evt)
        {
            if (evt == null) return;
            GoDrawToolDragging tool = Tool as GoDrawToolDragging;
            SizeF offset = tool != null ? tool.MoveOffset : SizeF.Empty;
            GoSelection sel = Selection;
            if (evt.Effect == DragDropEffects.Copy) CopySelection(sel, offset, false);
            else if (evt.Effect == DragDropEffects.Move) MoveSelection(sel, offset, false);
            else return;
            GoInputEventArgs last = myLastInput;
            if (last != null) DoSelectionDropped(last);
        }

        // One step of the drag tool's drag: the effect, then whether the object under the mouse
        // refuses the selection.
        internal void DoInternalDragStep(DragEventArgs args)
        {
            GoInputEventArgs last = myLastInput;
            if (last != null) last.DragEventArgs = args;
            DoInternalDrag(args);
            if (args.Effect != DragDropEffects.None && last != null && DoSelectionDropReject(last)) args.Effect = DragDropEffects.None;
            Cursor = args.Effect == DragDropEffects.None ? Cursors.No : CursorFromName(myCursorName);
        }

        // The drop of the drag tool's drag.
        internal void DoInternalDropStep(DragEventArgs args)
        {
            GoInputEventArgs last = myLastInput;
            if (last != null) last.DragEventArgs = args;
            DoInternalDrag(args);
            if (args.Effect != DragDropEffects.None && last != null && DoSelectionDropReject(last)) args.Effect = DragDropEffects.None;
            if (args.Effect != DragDropEffects.None) DoInternalDrop(args);
        }

        internal void EndInternalDrag()
        {
            Cursor = CursorFromName(myCursorName);
            SetHoverObject(null);
        }

        // Whether the object under the mouse (or the background) refuses the dragged selection.
        public virtual bool DoSelectionDropReject(GoInputEventArgs evt)
        {
            if (evt == null) return false;
            GoObject obj = PickDropTarget(evt.DocPoint);
            if (obj != null)
            {
                GoObjectEventArgs oevt = new GoObjectEventArgs(obj, evt);
                RaiseObjectSelectionDropReject(oevt);
                if (oevt.InputState == GoInputState.Cancel) return true;
                for (GoObject o = obj; o != null; o = o.Parent)
                {
                    if (o.OnSelectionDropReject(oevt, this) || oevt.InputState == GoInputState.Cancel) return true;
                }
                return false;
            }
            GoInputEventArgs ievt = new GoInputEventArgs(evt);
            RaiseBackgroundSelectionDropReject(ievt);
            return ievt.InputState == GoInputState.Cancel;
        }

        // Tells the object under the mouse (or the background) that the selection was dropped on
        // it; true when an object handled it.
        public virtual bool DoSelectionDropped(GoInputEventArgs evt)
        {
            if (evt == null) return false;
            GoObject obj = PickDropTarget(evt.DocPoint);
            if (obj != null)
            {
                GoObjectEventArgs oevt = new GoObjectEventArgs(obj, evt);
                OnObjectSelectionDropped(oevt);
                for (GoObject o = obj; o != null; o = o.Parent)
                {
                    if (o.OnSelectionDropped(oevt, this)) return true;
                }
                return false;
            }
            RaiseBackgroundSelectionDropped(evt);
            return false;
        }

        // The front-most document object at p that is not selected (nor inside a selected one).
        private GoObject PickDropTarget(PointF p)
        {
            GoSelection sel = mySelection;
            foreach (GoLayer layer in AllLayersBackwards)
            {
                if (!layer.IsInDocument) continue;
                GoCollection hits = new GoCollection();
                layer.PickObjects(p, false, hits, int.MaxValue);
                foreach (GoObject o in hits)
                {
                    GoObject cand = o;
                    bool dragged = false;
                    if (sel != null)
                    {
                        foreach (GoObject s in sel)
                        {
                            if (cand == s || cand.IsChildOf(s)) { dragged = true; break; }
                        }
                    }
                    if (!dragged) return cand;
                }
            }
            return null;
        }
    }
}
