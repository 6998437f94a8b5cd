// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): selects the objects in a box dragged open on the background. The box
// (view coordinates) is shown by the view as a XOR-style frame while dragging.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    [Serializable]
    public partial class GoDrawToolRubberBanding : GoTool
    {
        private bool myActive;
        private bool myAutoScrolling = true;
        private Rectangle myBox;
        private bool myFirstPickBeforeSelect;

        public GoDrawToolRubberBanding(GoView view) : base(view)
        {
        }

        // True once the box has been opened by a mouse move.
        public bool Active
        {
            get { return myActive; }
            set { myActive = value; }
        }

        public bool AutoScrolling
        {
            get { return myAutoScrolling; }
            set { myAutoScrolling = value; }
        }

        // The box in view coordinates.
        public Rectangle Box
        {
            get { return myBox; }
            set { myBox = value; }
        }

        // True when the mouse-down was on a selectable object (then the band adds to the
        // selection instead of replacing it).
        public bool FirstPickBeforeSelect
        {
            get { return myFirstPickBeforeSelect; }
        }

        public override bool CanStart()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null) return false;
            if (first.Buttons != MouseButtons.Left) return false;
            if (!view.CanSelectObjects()) return false;
            return view.PickObject(true, false, first.DocPoint, true) == null;
        }

        public override void Start()
        {
            myActive = false;
            myBox = Rectangle.Empty;
            GoView view = View;
            myFirstPickBeforeSelect = view != null && FirstInput != null && view.PickObject(true, false, FirstInput.DocPoint, true) != null;
        }

        public override void Stop()
        {
            GoView view = View;
            if (view != null)
            {
                view.DrawXorBox(myBox, false);
                view.StopAutoScroll();
            }
            myActive = false;
            myBox = Rectangle.Empty;
        }

        public override void DoMouseMove()
        {
            GoView view = View;
            if (view == null) return;
            if (!myActive)
            {
                if (Modal) return;
                myActive = true;
                myBox = new Rectangle(FirstInput.ViewPoint.X, FirstInput.ViewPoint.Y, 0, 0);
                if (!FirstInput.Shift && !FirstInput.Alt && !FirstInput.Control && !Selection.IsEmpty && !myFirstPickBeforeSelect)
                {
                    Selection.Clear();
                    view.Refresh();
                }
            }
            else
            {
                myBox = ComputeRubberBandBox();
                view.DrawXorBox(myBox, true);
                if (myAutoScrolling) view.DoAutoScroll(LastInput.ViewPoint);
            }
        }

        public override void DoMouseUp()
        {
            GoView view = View;
            if (myActive && view != null)
            {
                myBox = ComputeRubberBandBox();
                view.DrawXorBox(myBox, false);
                DoRubberBand(myBox);
                view.RaiseSelectionFinished();
            }
            StopTool();
        }

        // The box from the mouse-down point (followed through scrolling) to the mouse.
        public virtual Rectangle ComputeRubberBandBox()
        {
            GoView view = View;
            if (view == null || FirstInput == null || LastInput == null) return myBox;
            Point a = view.ConvertDocToView(FirstInput.DocPoint);
            Point b = LastInput.ViewPoint;
            int x = Math.Min(a.X, b.X), y = Math.Min(a.Y, b.Y);
            return new Rectangle(x, y, Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
        }

        // Selects the objects in the box (in the view's SelectInRectangleStyle); Control toggles.
        public virtual void DoRubberBand(Rectangle box)
        {
            GoView view = View;
            if (view == null) return;
            RectangleF r = view.ConvertViewToDoc(box);
            IGoCollection found = view.PickObjectsInRectangle(true, false, r, view.SelectInRectangleStyle, new GoCollection(), view.MaximumSelectionCount);
            GoSelection sel = view.Selection;
            foreach (GoObject obj in found)
            {
                if (LastInput != null && LastInput.Control && sel.Contains(obj)) sel.Remove(obj);
                else sel.Add(obj);
            }
        }
    }
}
