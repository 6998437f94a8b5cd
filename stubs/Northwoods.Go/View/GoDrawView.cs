// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a view with rulers. The horizontal ruler runs along the top (in the
// top bar, after the top-left corner), the vertical ruler along the left (in the left bar); the
// document is drawn in the area beside them. The rulers follow the scroll position and zoom,
// mark the mouse position (the *RulerMouseCursor colors) and the extent of the selected or
// dragged objects (the *ObjectCursor colors: left/center/right, top/center/bottom).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    public partial class GoDrawView : GoView
    {
        private readonly GoDrawRuler myHorizontalRuler;
        private readonly GoDrawRuler myVerticalRuler;
        private readonly Panel myTopBar;
        private readonly Panel myLeftBar;
        private readonly Panel myTopLeftCorner;
        private readonly Control myHorizontalRulerMouseCursor;
        private readonly Control myVerticalRulerMouseCursor;
        private readonly Control myLeftObjectCursor;
        private readonly Control myHorizontalCenterObjectCursor;
        private readonly Control myRightObjectCursor;
        private readonly Control myTopObjectCursor;
        private readonly Control myVerticalCenterObjectCursor;
        private readonly Control myBottomObjectCursor;
        private bool myLayingOut;

        public GoDrawView()
        {
            myTopBar = new Panel();
            myLeftBar = new Panel();
            myTopLeftCorner = new Panel();
            myTopLeftCorner.BackColor = SystemColors.Control;
            myHorizontalRuler = new GoDrawRuler(this, true);
            myVerticalRuler = new GoDrawRuler(this, false);
            myTopBar.Controls.Add(myTopLeftCorner);
            myTopBar.Controls.Add(myHorizontalRuler);
            myLeftBar.Controls.Add(myVerticalRuler);
            Controls.Add(myTopBar);
            Controls.Add(myLeftBar);
            myHorizontalRulerMouseCursor = MakeCursorStyle(Color.Red);
            myVerticalRulerMouseCursor = MakeCursorStyle(Color.Red);
            myLeftObjectCursor = MakeCursorStyle(Color.Blue);
            myHorizontalCenterObjectCursor = MakeCursorStyle(Color.Blue);
            myRightObjectCursor = MakeCursorStyle(Color.Blue);
            myTopObjectCursor = MakeCursorStyle(Color.Blue);
            myVerticalCenterObjectCursor = MakeCursorStyle(Color.Blue);
            myBottomObjectCursor = MakeCursorStyle(Color.Blue);
            myHorizontalRuler.SizeChanged += OnRulerSizeChanged;
            myVerticalRuler.SizeChanged += OnRulerSizeChanged;
            LayoutChildControls();
            UpdateRulers();
        }

        // A marker of the rulers: not shown itself, its ForeColor (and Visible) style the marker
        // line the rulers draw.
        private static Control MakeCursorStyle(Color color)
        {
            Control c = new Control();
            c.ForeColor = color;
            return c;
        }

        public GoDrawRuler HorizontalRuler
        {
            get { return myHorizontalRuler; }
        }

        public GoDrawRuler VerticalRuler
        {
            get { return myVerticalRuler; }
        }

        public Control HorizontalRulerMouseCursor { get { return myHorizontalRulerMouseCursor; } }
        public Control VerticalRulerMouseCursor { get { return myVerticalRulerMouseCursor; } }
        public Control LeftObjectCursor { get { return myLeftObjectCursor; } }
        public Control HorizontalCenterObjectCursor { get { return myHorizontalCenterObjectCursor; } }
        public Control RightObjectCursor { get { return myRightObjectCursor; } }
        public Control TopObjectCursor { get { return myTopObjectCursor; } }
        public Control VerticalCenterObjectCursor { get { return myVerticalCenterObjectCursor; } }
        public Control BottomObjectCursor { get { return myBottomObjectCursor; } }

        // The square where the rulers meet.
        public Control TopLeftCorner
        {
            get { return myTopLeftCorner; }
        }

        // The strip along the top holding the corner and the horizontal ruler.
        public Control TopBar
        {
            get { return myTopBar; }
        }

        // The strip along the left holding the vertical ruler.
        public Control LeftBar
        {
            get { return myLeftBar; }
        }

        internal Color MouseCursorColor(bool horizontal)
        {
            Control c = horizontal ? myHorizontalRulerMouseCursor : myVerticalRulerMouseCursor;
            return c.Visible ? c.ForeColor : Color.Empty;
        }

        internal Color ObjectCursorColor(bool horizontal, int which)
        {
            Control c;
            if (horizontal) c = which == 0 ? myLeftObjectCursor : which == 1 ? myHorizontalCenterObjectCursor : myRightObjectCursor;
            else c = which == 0 ? myTopObjectCursor : which == 1 ? myVerticalCenterObjectCursor : myBottomObjectCursor;
            return c.Visible ? c.ForeColor : Color.Empty;
        }

        private int RulerHeight
        {
            get { return myHorizontalRuler != null ? myHorizontalRuler.Height : 0; }
        }

        private int RulerWidth
        {
            get { return myVerticalRuler != null ? myVerticalRuler.Width : 0; }
        }

        // The document area: the view area less the rulers.
        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle r = ViewArea;
                int rw = RulerWidth, rh = RulerHeight;
                r.X += rw;
                r.Width = Math.Max(0, r.Width - rw);
                r.Y += rh;
                r.Height = Math.Max(0, r.Height - rh);
                return r;
            }
        }

        private void OnRulerSizeChanged(object sender, EventArgs e)
        {
            if (myLayingOut) return;
            LayoutChildControls();
            UpdateScrollBars();
            Invalidate();
        }

        internal override void LayoutChildControls()
        {
            if (myTopBar == null || myLayingOut) return;
            myLayingOut = true;
            try
            {
                Rectangle area = ViewArea;
                int rw = RulerWidth, rh = RulerHeight;
                myTopBar.Bounds = new Rectangle(area.X, area.Y, area.Width, rh);
                myTopLeftCorner.Bounds = new Rectangle(0, 0, rw, rh);
                myHorizontalRuler.Bounds = new Rectangle(rw, 0, Math.Max(0, area.Width - rw), rh);
                myLeftBar.Bounds = new Rectangle(area.X, area.Y + rh, rw, Math.Max(0, area.Height - rh));
                myVerticalRuler.Bounds = new Rectangle(0, 0, rw, Math.Max(0, area.Height - rh));
                myTopBar.Visible = rh > 0;
                myLeftBar.Visible = rw > 0;
            }
            finally
            {
                myLayingOut = false;
            }
        }

        internal override void OnViewChanged()
        {
            base.OnViewChanged();
            UpdateRulers();
        }

        private void UpdateRulers()
        {
            if (myHorizontalRuler == null) return;
            float s = DocScaleInternal;
            PointF pos = DocPosition;
            myHorizontalRuler.DocScale = s;
            myVerticalRuler.DocScale = s;
            myHorizontalRuler.Origin = pos.X;
            myVerticalRuler.Origin = pos.Y;
        }

        internal override void OnDocMouseMove(PointF docPoint)
        {
            UpdateMouseCursors(docPoint);
        }

        // Moves the rulers' mouse markers to the document point.
        public void UpdateMouseCursors(PointF docPnt)
        {
            myHorizontalRuler.SetMousePosition(docPnt.X);
            myVerticalRuler.SetMousePosition(docPnt.Y);
        }

        // Marks the extent of the rectangle on the rulers (an empty rectangle removes the marks).
        public override void UpdateObjectCursors(RectangleF r)
        {
            if (r.Width <= 0 && r.Height <= 0 && r.X == 0 && r.Y == 0)
            {
                myHorizontalRuler.SetObjectRange(float.NaN, float.NaN);
                myVerticalRuler.SetObjectRange(float.NaN, float.NaN);
                return;
            }
            myHorizontalRuler.SetObjectRange(r.Left, r.Right);
            myVerticalRuler.SetObjectRange(r.Top, r.Bottom);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            myHorizontalRuler.SetMousePosition(null);
            myVerticalRuler.SetMousePosition(null);
        }
    }
}
