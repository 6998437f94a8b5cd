/*
 * Resizes the form that contains this panel while the left button drags over it. Mouse-down saves
 * the screen cursor position and the form's bounds and captures the mouse. Each move sets new
 * bounds from those saved values and the x distance moved. Release or loss of capture ends the
 * drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Grip strip on one edge of a side popup window: dragging it with the left button moves that
    /// edge of the window it sits in (Left: the left edge, Right: the right edge).
    /// </summary>
    public class ResizePanel : Panel
    {
        /// <summary>
        /// どちらの辺をつかむか
        /// </summary>
        public enum TYPE
        {
            Left,
            Right
        }

        /// <summary>
        /// Lower limit of the width; the form's own MinimumSize.Width wins when it is larger.
        /// </summary>
        private const int MIN_WIDTH = 50;

        private TYPE m_type = TYPE.Right;
        private bool m_dragging = false;
        private Point m_startMouse;
        private Rectangle m_startBounds;

        public TYPE Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public ResizePanel()
        {
            this.Cursor = Cursors.SizeWE;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Form form = this.FindForm();
            if (e.Button != MouseButtons.Left || form == null)
            {
                return;
            }
            m_dragging = true;
            // Screen coordinates are used rather than e.Location, because with Left the panel
            // moves along with the form while dragging.
            m_startMouse = Control.MousePosition;
            m_startBounds = form.Bounds;
            this.Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Form form = this.FindForm();
            if (!m_dragging || form == null)
            {
                return;
            }

            int dx = Control.MousePosition.X - m_startMouse.X;
            int minWidth = Math.Max(MIN_WIDTH, form.MinimumSize.Width);
            Rectangle r = m_startBounds;
            if (m_type == TYPE.Left)
            {
                // With Left, the right edge stays put and the left edge follows the cursor. For
                // example, width 300 at X 100 dragged by dx -40 gives width 340 at X 60. A width
                // below minWidth is clamped, and the right edge still stays put.
                int width = Math.Max(minWidth, r.Width - dx);
                form.SetBounds(r.Right - width, r.Y, width, r.Height);
            }
            else
            {
                int width = Math.Max(minWidth, r.Width + dx);
                form.SetBounds(r.X, r.Y, width, r.Height);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_dragging = false;
            this.Capture = false;
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            if (!this.Capture)
            {
                // Capture can be lost without a mouse-up; clearing the flag stops a drag from
                // resuming on the next move.
                m_dragging = false;
            }
        }
    }
}
