/*
 * Panel that paints a dark framed background and, while a timer runs, a white border that fades in
 * and out around the focused control on its FadeTimeDialog parent. FocusTimerStart creates or
 * restarts a Windows Forms timer whose ticks raise a counter and repaint, and OnPaint turns the
 * counter into an alpha value. FocusTimerStop and Dispose stop, unhook and release the timer, so
 * the next start builds a new one. ResetCounter brings the border back to full opacity.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Widget {

    /// <summary>
    /// 点滅表示コントロール
    /// </summary>
    internal class FadeTimePanel : Panel {
        /// <summary>
        /// Grows by 20 each tick without bound; OnPaint folds it into the range 0 to 509.
        /// </summary>
        private int m_count = 0;
        private Timer m_timer = null;
        private bool m_disposed = false;
        public FadeTimePanel() {
            // Double buffering, with all painting done in WM_PAINT, keeps the frequent repaints
            // from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override void Dispose(bool disposing) {
            if (m_disposed == true) {
                return ;
            }
            if (disposing) {
                if (m_timer != null) {
                    if (m_timer.Enabled) {
                        m_timer.Stop();
                    }
                    m_timer.Tick -= Timer_Tick;
                    m_timer.Dispose();
                    m_timer = null;
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
            m_disposed = true;
        }

        //================================================================================
        // 制御
        //================================================================================
        public bool FocusTimerStart() {
            bool ret = true;
            // A timer left by an earlier start is reused; after FocusTimerStop it is null and a
            // fresh one is made.
            if (m_timer == null) {
                m_timer = new Timer();
            }
            if (m_timer != null) {
                if (m_timer.Enabled) {
                    m_timer.Stop();
                }
                if (m_timer.Enabled == false) {
                    m_count = 0;
                    // At 20 counts per 70 ms tick, a full fade from opaque to clear and back (510
                    // counts) takes 25.5 ticks, about 1.8 seconds.
                    m_timer.Interval = 70;
                    m_timer.Tick += Timer_Tick;
                    m_timer.Start();
                }
            }
            return ret;
        }

        public bool FocusTimerStop() {
            bool ret = true;
            if (m_timer != null) {
                if (m_timer.Enabled) {
                    m_timer.Stop();
                }
                m_count = 0;
                m_timer.Tick -= Timer_Tick;
                m_timer.Dispose();
                m_timer = null;
            }
            return ret;
        }

        public bool ResetCounter() {
            bool ret = true;
            m_count = 0;
            return ret;
        }

        private void Timer_Tick(object sender, EventArgs e) {
            m_count += 20;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            // For a 100x50 display area the black 2 px frame is drawn on (1,1,98,48) and the gray
            // fill covers (2,2,96,46).
            Rectangle rect = DisplayRectangle;
            rect.X += 1;
            rect.Y += 1;
            rect.Width -= 2;
            rect.Height -= 2;
            using (SolidBrush brush = new SolidBrush(Color.Black)) {
                using (Pen pen = new Pen(brush, 2)) {
                    g.DrawRectangle(pen, rect);
                }
            }
            rect.X += 1;
            rect.Y += 1;
            rect.Width -= 2;
            rect.Height -= 2;
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(87, 87, 87))) {
                g.FillRectangle(brush, rect);
            }
            FadeTimeDialog owner = Parent as FadeTimeDialog;
            if (owner == null) {
                return ;
            }
            if (owner.ActiveControl == null) {
                return;
            }
            Rectangle rectctrl = Rectangle.Empty;
            // When a PrmInputText has focus, the border goes around the first PrmInputLabel among
            // this panel's children instead. Each border rectangle is the control's Bounds widened
            // by 2 px on every side, and it stays Rectangle.Empty if no label is found.
            if ((owner.ActiveControl is PrmInputText) == false) {
                rectctrl = owner.ActiveControl.Bounds;
                rectctrl.X -= 2;
                rectctrl.Y -= 2;
                rectctrl.Width += 4;
                rectctrl.Height += 4;
            } else {
                foreach (Control child in Controls) {
                    if (child is PrmInputLabel) {
                        rectctrl = child.Bounds;
                        rectctrl.X -= 2;
                        rectctrl.Y -= 2;
                        rectctrl.Width += 4;
                        rectctrl.Height += 4;
                        break;
                    }
                }
            }
            {
                // Alpha runs from 255 down to 0 and back up: count 240 gives 15, 260 gives 5, 500
                // gives 245, and 520 wraps to 10, which gives 245.
                int cnt = m_count % (255 * 2);
                int alpha = Math.Abs(255 - cnt);

                ControlPaint.DrawBorder(g, rectctrl
                            , Color.FromArgb(alpha, 255, 255, 255), 2, ButtonBorderStyle.Solid
                            , Color.FromArgb(alpha, 255, 255, 255), 2, ButtonBorderStyle.Solid
                            , Color.FromArgb(alpha, 255, 255, 255), 2, ButtonBorderStyle.Solid
                            , Color.FromArgb(alpha, 255, 255, 255), 2, ButtonBorderStyle.Solid
                    );
            }

        }

    }
}
