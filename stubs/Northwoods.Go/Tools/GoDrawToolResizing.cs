// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): resizes (or reshapes) an object by dragging one of its resize
// handles; the handle's spot is passed to the object's DoResize as whichHandle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    [Serializable]
    public partial class GoDrawToolResizing : GoTool
    {
        private int myHandleID = GoObject.NoSpot;
        private RectangleF myOriginalBounds;
        private SizeF myMinimumSize = new SizeF(1, 1);
        private SizeF myMaximumSize = new SizeF(1e9f, 1e9f);

        public GoDrawToolResizing(GoView view) : base(view)
        {
        }

        internal int HandleID
        {
            get { return myHandleID; }
        }

        public override bool CanStart()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null) return false;
            if (first.Buttons != MouseButtons.Left) return false;
            if (!view.CanResizeObjects() && !view.CanReshapeObjects()) return false;
            GoHandle handle = view.PickHandle(first.DocPoint);
            if (handle == null || !handle.IsResizeHandle || handle.HandledObject == null) return false;
            if (GoToolRelinking.IsRelinkHandle(handle)) return false;
            return true;
        }

        public override void Start()
        {
            GoView view = View;
            GoHandle handle = view != null && FirstInput != null ? view.PickHandle(FirstInput.DocPoint) : null;
            if (handle == null || handle.HandledObject == null)
            {
                StopTool();
                return;
            }
            CurrentObject = handle.HandledObject;
            myHandleID = handle.HandleID;
            myOriginalBounds = CurrentObject.Bounds;
            StartTransaction();
        }

        public override void Stop()
        {
            GoView view = View;
            if (view != null)
            {
                view.StopAutoScroll();
                view.Selection.RefreshHandles();
            }
            StopTransaction();
            CurrentObject = null;
            myHandleID = GoObject.NoSpot;
        }

        public override void DoMouseMove()
        {
            DoResizing(GoInputState.Continue);
            if (View != null && LastInput != null) View.DoAutoScroll(LastInput.ViewPoint);
        }

        public override void DoMouseUp()
        {
            DoResizing(GoInputState.Finish);
            TransactionResult = "Resize";
            StopTool();
        }

        public override void DoCancelMouse()
        {
            DoResizing(GoInputState.Cancel);
            TransactionResult = null;
            StopTool();
        }

        // Resizes the current object towards the mouse point (snapped to the grid when the view
        // snaps resizing).
        public virtual void DoResizing(GoInputState evttype)
        {
            GoView view = View;
            GoObject obj = CurrentObject;
            GoInputEventArgs last = LastInput;
            if (view == null || obj == null || last == null) return;
            PointF p = last.DocPoint;
            if (view.SnapsResize) p = view.FindNearestGridPoint(p);
            obj.DoResize(view, myOriginalBounds, p, myHandleID, evttype, myMinimumSize, myMaximumSize);
            view.Selection.MarkHandlesDirty();
        }
    }
}
