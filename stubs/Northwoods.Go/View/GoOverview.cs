// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a small view showing the document of another view (Observed) scaled
// down, with a rectangle marking the part the observed view shows. Dragging that rectangle (or
// clicking elsewhere) scrolls the observed view; nothing can be edited in the overview.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public partial class GoOverview : GoView
    {
        private GoView myObserved;

        public GoOverview()
        {
            DocScale = 0.125f;
            BorderStyle = BorderStyle.None;
            DefaultTool = new GoOverviewRectangleTool(this);
            Tool = DefaultTool;
        }

        // The view shown in miniature; the overview shows its document.
        public GoView Observed
        {
            get { return myObserved; }
            set
            {
                GoView old = myObserved;
                if (old == value) return;
                if (old != null)
                {
                    old.ViewChanged -= OnObservedViewChanged;
                    old.Disposed -= OnObservedDisposed;
                }
                myObserved = value;
                if (value != null)
                {
                    value.ViewChanged += OnObservedViewChanged;
                    value.Disposed += OnObservedDisposed;
                    Document = value.Document;
                }
                else
                {
                    Document = null;
                }
                Invalidate();
            }
        }

        private void OnObservedDisposed(object sender, EventArgs e)
        {
            Observed = null;
        }

        // The observed view scrolled, zoomed or resized: keep its area in sight and redraw.
        private void OnObservedViewChanged(object sender, EventArgs e)
        {
            GoView obs = myObserved;
            if (obs == null) return;
            if (obs.Document != Document) Document = obs.Document;
            ScrollRectangleToVisible(obs.DocExtent);
            Invalidate();
        }

        // The observed view's area, in this overview's view coordinates.
        internal Rectangle ObservedRectangle
        {
            get
            {
                GoView obs = myObserved;
                if (obs == null) return Rectangle.Empty;
                return ConvertDocToView(obs.DocExtent);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            GoView obs = myObserved;
            if (obs == null) return;
            Rectangle r = ObservedRectangle;
            using (Pen pen = new Pen(Color.FromArgb(200, Color.DarkBlue), 2))
            {
                e.Graphics.DrawRectangle(pen, r);
            }
        }

        public override bool CanSelectObjects() { return false; }
        public override bool CanMoveObjects() { return false; }
        public override bool CanDeleteObjects() { return false; }
        public override bool CanInsertObjects() { return false; }
        public override bool CanEditObjects() { return false; }
        public override bool CanLinkObjects() { return false; }
        public override bool CanResizeObjects() { return false; }
        public override bool CanReshapeObjects() { return false; }
    }

    // The overview's tool: a press inside the observed area drags it, a press elsewhere centers
    // the observed view there (and then drags); the observed view scrolls along.
    internal class GoOverviewRectangleTool : GoTool
    {
        private SizeF myGrabOffset;
        private bool myDragging;

        public GoOverviewRectangleTool(GoOverview view) : base(view)
        {
        }

        private GoOverview Overview
        {
            get { return View as GoOverview; }
        }

        public override void DoMouseDown()
        {
            GoOverview ov = Overview;
            GoView obs = ov != null ? ov.Observed : null;
            if (obs == null || LastInput == null || LastInput.Buttons != MouseButtons.Left) return;
            RectangleF ext = obs.DocExtent;
            PointF p = LastInput.DocPoint;
            if (!ext.Contains(p))
            {
                obs.DocPosition = new PointF(p.X - ext.Width / 2, p.Y - ext.Height / 2);
                ext = obs.DocExtent;
            }
            myGrabOffset = new SizeF(p.X - ext.X, p.Y - ext.Y);
            myDragging = true;
        }

        public override void DoMouseMove()
        {
            GoOverview ov = Overview;
            GoView obs = ov != null ? ov.Observed : null;
            if (obs == null || LastInput == null) return;
            if (!myDragging)
            {
                ov.Cursor = obs.DocExtent.Contains(LastInput.DocPoint) ? Cursors.SizeAll : Cursors.Default;
                return;
            }
            PointF p = LastInput.DocPoint;
            obs.DocPosition = new PointF(p.X - myGrabOffset.Width, p.Y - myGrabOffset.Height);
        }

        public override void DoMouseUp()
        {
            myDragging = false;
        }

        public override void DoCancelMouse()
        {
            myDragging = false;
        }

        public override void DoKeyDown()
        {
        }
    }
}
