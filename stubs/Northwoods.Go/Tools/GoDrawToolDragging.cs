// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): moves or copies (Control held) the selection by dragging. Unless the
// view drags in real time, the objects stay put while outline boxes (the drag selection) follow
// the mouse; on release the view's internal drop moves or copies the selection there.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    [Serializable]
    public partial class GoDrawToolDragging : GoTool
    {
        [NonSerialized]
        private GoSelection myDragSelection;
        [NonSerialized]
        private GoSelection myEffectiveSelection;
        [NonSerialized]
        private GoObject myDragSelectionOriginalObject;
        private PointF myOriginalLocation;
        private SizeF myMoveOffset;
        private SizeF myAppliedOffset;
        private bool myRealtimeMoved;
        [NonSerialized]
        private DataObject myDragData;

        public GoDrawToolDragging(GoView view) : base(view)
        {
        }

        // The objects that follow the mouse while dragging (outline boxes); null when the real
        // objects are dragged.
        public GoSelection DragSelection
        {
            get { return myDragSelection; }
            set { myDragSelection = value; }
        }

        // The selected objects that are moved: movable ones whose parent is not selected too.
        public GoSelection EffectiveSelection
        {
            get { return myEffectiveSelection; }
        }

        // The object the drag started on.
        public GoObject DragSelectionOriginalObject
        {
            get { return myDragSelectionOriginalObject; }
        }

        // How far the selection is to move, in document units.
        internal SizeF MoveOffset
        {
            get { return myMoveOffset; }
        }

        internal bool CopiesSelection
        {
            get
            {
                GoInputEventArgs last = LastInput;
                return last != null && last.Control && View != null && View.CanInsertObjects();
            }
        }

        public override bool CanStart()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null) return false;
            if (first.Buttons != MouseButtons.Left) return false;
            if (!view.CanMoveObjects() && !view.CanInsertObjects()) return false;
            GoObject obj = view.PickObject(true, false, first.DocPoint, true);
            if (obj == null) return false;
            if (view.Selection.Contains(obj)) return true;
            return obj.CanMove() || obj.CanCopy();
        }

        public override void Start()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null)
            {
                StopTool();
                return;
            }
            GoObject obj = view.PickObject(true, false, first.DocPoint, true);
            if (obj == null)
            {
                StopTool();
                return;
            }
            CurrentObject = obj;
            myDragSelectionOriginalObject = obj;
            GoSelection sel = view.Selection;
            if (!sel.Contains(obj))
            {
                if (first.Control || first.Shift) sel.Add(obj);
                else sel.Select(obj);
            }
            myOriginalLocation = obj.Location;
            myMoveOffset = SizeF.Empty;
            myAppliedOffset = SizeF.Empty;
            myRealtimeMoved = false;
            myEffectiveSelection = ComputeEffectiveSelection(sel);
            StartTransaction();
            if (!view.DragsRealtime)
            {
                myDragSelection = CreateDragSelection();
            }
            myDragData = new DataObject();
            myDragData.SetData(typeof(GoSelection), sel);
        }

        public override void Stop()
        {
            GoView view = View;
            ClearDragSelection();
            if (view != null)
            {
                view.StopAutoScroll();
                view.EndInternalDrag();
            }
            StopTransaction();
            myEffectiveSelection = null;
            myDragSelectionOriginalObject = null;
            myDragData = null;
            CurrentObject = null;
        }

        private GoSelection ComputeEffectiveSelection(GoSelection sel)
        {
            GoSelection eff = new GoSelection(null);
            HashSet<GoObject> all = new HashSet<GoObject>(sel);
            foreach (GoObject obj in sel)
            {
                bool parentSelected = false;
                for (GoObject p = obj.Parent; p != null; p = p.Parent)
                {
                    if (all.Contains(p)) { parentSelected = true; break; }
                }
                if (parentSelected) continue;
                if (!obj.CanMove() && !obj.CanCopy()) continue;
                eff.Add(obj);
            }
            return eff;
        }

        // Outline boxes of the moved objects, placed in the view's default layer.
        public virtual GoSelection CreateDragSelection()
        {
            GoView view = View;
            GoSelection drag = new GoSelection(null);
            if (view == null) return drag;
            GoSelection objs = EffectiveSelection ?? Selection;
            foreach (GoObject obj in objs)
            {
                GoDragOutline box = new GoDragOutline(obj.Bounds);
                view.Layers.Default.Add(box);
                drag.Add(box);
            }
            return drag;
        }

        private void ClearDragSelection()
        {
            GoSelection drag = myDragSelection;
            myDragSelection = null;
            if (drag == null) return;
            foreach (GoObject obj in drag)
            {
                if (obj.IsInView) obj.Remove();
            }
        }

        public override void DoMouseMove()
        {
            DoDragging(GoInputState.Continue);
        }

        public override void DoMouseUp()
        {
            DoDragging(GoInputState.Finish);
            StopTool();
        }

        public override void DoCancelMouse()
        {
            DoDragging(GoInputState.Cancel);
            TransactionResult = null;
            StopTool();
        }

        // The offset of the gesture, snapped to the grid through the dragged object's location.
        private SizeF ComputeMoveOffset()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            GoInputEventArgs last = LastInput;
            if (view == null || first == null || last == null) return SizeF.Empty;
            SizeF off = SubtractPoints(last.DocPoint, first.DocPoint);
            if (view.SnapsDrag)
            {
                PointF loc = new PointF(myOriginalLocation.X + off.Width, myOriginalLocation.Y + off.Height);
                PointF snapped = view.FindNearestGridPoint(loc);
                off = SubtractPoints(snapped, myOriginalLocation);
            }
            return off;
        }

        // Follows the mouse (Continue), drops (Finish) or gives up (Cancel).
        public virtual void DoDragging(GoInputState evttype)
        {
            GoView view = View;
            if (view == null || CurrentObject == null) return;
            switch (evttype)
            {
                case GoInputState.Continue:
                    {
                        myMoveOffset = ComputeMoveOffset();
                        SizeF delta = new SizeF(myMoveOffset.Width - myAppliedOffset.Width, myMoveOffset.Height - myAppliedOffset.Height);
                        if (delta.Width != 0 || delta.Height != 0)
                        {
                            if (myDragSelection != null)
                            {
                                foreach (GoObject obj in myDragSelection)
                                {
                                    PointF p = obj.Position;
                                    obj.Position = new PointF(p.X + delta.Width, p.Y + delta.Height);
                                }
                            }
                            else if (myEffectiveSelection != null && !CopiesSelection)
                            {
                                view.MoveSelection(myEffectiveSelection, delta, false);
                                myRealtimeMoved = true;
                            }
                            myAppliedOffset = myMoveOffset;
                        }
                        DragEventArgs args = MakeDragEventArgs();
                        view.DoInternalDragStep(args);
                        if (LastInput != null) view.DoAutoScroll(LastInput.ViewPoint);
                        break;
                    }
                case GoInputState.Finish:
                    {
                        myMoveOffset = ComputeMoveOffset();
                        ClearDragSelection();
                        if (myRealtimeMoved)
                        {
                            // the objects already follow the mouse: put them back so the drop
                            // moves them once by the whole offset
                            SizeF back = new SizeF(-myAppliedOffset.Width, -myAppliedOffset.Height);
                            view.MoveSelection(myEffectiveSelection, back, false);
                            myRealtimeMoved = false;
                        }
                        myAppliedOffset = SizeF.Empty;
                        DragEventArgs args = MakeDragEventArgs();
                        view.DoInternalDropStep(args);
                        if (args.Effect == DragDropEffects.Copy) TransactionResult = "Copy Selection";
                        else if (args.Effect == DragDropEffects.Move) TransactionResult = "Move Selection";
                        else TransactionResult = null;
                        break;
                    }
                case GoInputState.Cancel:
                    {
                        ClearDragSelection();
                        if (myRealtimeMoved)
                        {
                            SizeF back = new SizeF(-myAppliedOffset.Width, -myAppliedOffset.Height);
                            view.MoveSelection(myEffectiveSelection, back, false);
                            myRealtimeMoved = false;
                        }
                        myAppliedOffset = SizeF.Empty;
                        myMoveOffset = SizeF.Empty;
                        break;
                    }
            }
        }

        // A drag-and-drop event of this in-view drag, as a DragEventArgs for the view's
        // internal drag/drop methods and the objects' drop handlers.
        private DragEventArgs MakeDragEventArgs()
        {
            GoInputEventArgs last = LastInput;
            Point screen = Point.Empty;
            if (last != null && View != null) screen = View.PointToScreen(last.ViewPoint);
            int keys = 0;
            if (last != null)
            {
                if ((last.Buttons & MouseButtons.Left) != 0) keys |= 1;
                if ((last.Buttons & MouseButtons.Right) != 0) keys |= 2;
                if (last.Shift) keys |= 4;
                if (last.Control) keys |= 8;
                if ((last.Buttons & MouseButtons.Middle) != 0) keys |= 16;
                if (last.Alt) keys |= 32;
            }
            DragDropEffects effect = CopiesSelection ? DragDropEffects.Copy : DragDropEffects.Move;
            return new DragEventArgs(myDragData ?? new DataObject(), keys, screen.X, screen.Y,
                DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll, effect);
        }
    }

    // An outline box that follows the mouse in place of a dragged object.
    [Serializable]
    internal class GoDragOutline : GoObject
    {
        public GoDragOutline(RectangleF bounds)
        {
            Bounds = bounds;
            Selectable = false;
        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            using (Pen pen = new Pen(Color.Gray, 0))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                g.DrawRectangle(pen, b.X, b.Y, b.Width, b.Height);
            }
        }
    }
}
