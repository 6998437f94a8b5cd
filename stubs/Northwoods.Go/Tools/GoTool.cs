// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the base of every tool. The inputs are the view's (FirstInput is the
// mouse-down of the current gesture, LastInput the latest input); a tool that is the view's
// current tool ends itself with StopTool, which gives the view back to its default tool.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoTool : IGoTool
    {
        [NonSerialized]
        private GoView myView;
        [NonSerialized]
        private GoObject myCurrentObject;
        private bool myModal;
        private string myTransactionResult;
        private bool myInTransaction;
        [NonSerialized]
        private GoObject myPrototype;

        public GoTool(GoView view)
        {
            myView = view;
        }

        public static SizeF SubtractPoints(PointF a, PointF b)
        {
            return new SizeF(a.X - b.X, a.Y - b.Y);
        }

        public GoView View
        {
            get { return myView; }
            set { myView = value; }
        }

        public GoSelection Selection
        {
            get { return myView != null ? myView.Selection : null; }
        }

        public GoInputEventArgs FirstInput
        {
            get { return myView != null ? myView.FirstInput : null; }
        }

        public GoInputEventArgs LastInput
        {
            get { return myView != null ? myView.LastInput : null; }
        }

        // The object the tool works on (the object being dragged, resized, ...).
        public GoObject CurrentObject
        {
            get { return myCurrentObject; }
            set { myCurrentObject = value; }
        }

        // A modal tool stays the view's tool after a gesture instead of giving way to the default.
        public bool Modal
        {
            get { return myModal; }
            set { myModal = value; }
        }

        // An object a tool places or copies (e.g. a stamp); the base tool only keeps it.
        public GoObject Prototype
        {
            get { return myPrototype; }
            set { myPrototype = value; }
        }

        // The name the tool's transaction is finished with; null aborts it.
        public string TransactionResult
        {
            get { return myTransactionResult; }
            set { myTransactionResult = value; }
        }

        public virtual bool CanStart()
        {
            return true;
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void DoMouseDown()
        {
        }

        public virtual void DoMouseMove()
        {
        }

        public virtual void DoMouseUp()
        {
            StopTool();
        }

        public virtual void DoMouseWheel()
        {
            if (myView != null) myView.DoWheelScroll(LastInput);
        }

        public virtual void DoMouseHover()
        {
        }

        public virtual void DoCancelMouse()
        {
            TransactionResult = null;
            StopTool();
        }

        public virtual void DoKeyDown()
        {
            GoInputEventArgs evt = LastInput;
            if (evt != null && evt.Key == Keys.Escape) DoCancelMouse();
        }

        // Ends this tool when it is the view's current tool (the view then calls Stop).
        public virtual void StopTool()
        {
            GoView view = myView;
            if (view == null) return;
            if (view.Tool == this) view.Tool = null;
        }

        // Opens the transaction of this tool's gesture (at most one at a time).
        public virtual bool StartTransaction()
        {
            if (myInTransaction || myView == null) return false;
            myTransactionResult = null;
            myInTransaction = myView.StartTransaction();
            return myInTransaction;
        }

        // Closes the transaction opened by StartTransaction: finished under TransactionResult,
        // aborted when that is null.
        public virtual void StopTransaction()
        {
            if (!myInTransaction) return;
            myInTransaction = false;
            if (myView == null) return;
            if (myTransactionResult != null) myView.FinishTransaction(myTransactionResult);
            else myView.AbortTransaction();
        }

        // Whether the mouse has moved far enough from the mouse-down point to count as a drag.
        public virtual bool IsBeyondDragSize()
        {
            GoInputEventArgs first = FirstInput;
            GoInputEventArgs last = LastInput;
            if (first == null || last == null) return false;
            Size drag = SystemInformation.DragSize;
            int dx = Math.Abs(last.ViewPoint.X - first.ViewPoint.X);
            int dy = Math.Abs(last.ViewPoint.Y - first.ViewPoint.Y);
            return dx > drag.Width / 2 || dy > drag.Height / 2;
        }

        // Selects or toggles the object at the input point as a click does.
        public virtual void DoSelect(GoInputEventArgs evt)
        {
            GoView view = myView;
            if (view == null || evt == null) return;
            GoObject obj = view.PickObject(true, false, evt.DocPoint, true);
            CurrentObject = obj;
            if (!view.CanSelectObjects()) return;
            GoSelection sel = view.Selection;
            if (obj == null)
            {
                if (!evt.Control && !evt.Shift) sel.Clear();
                return;
            }
            if (evt.Control)
            {
                if (sel.Contains(obj)) sel.Remove(obj);
                else sel.Add(obj);
            }
            else if (evt.Shift)
            {
                if (!sel.Contains(obj)) sel.Add(obj);
            }
            else if (evt.Buttons == MouseButtons.Right && sel.Contains(obj) && !view.ContextClickSingleSelection)
            {
                // a context click on a selected object keeps the whole selection
            }
            else if (!sel.Contains(obj) || sel.Count > 1)
            {
                sel.Select(obj);
            }
        }

        // Single or double click on the object at the input point, or on the background.
        public virtual void DoClick(GoInputEventArgs evt)
        {
            if (myView != null && evt != null) myView.DoClick(evt);
        }
    }
}
