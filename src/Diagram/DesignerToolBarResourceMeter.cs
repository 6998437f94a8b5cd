/*
 * Draws a percentage bar. Value is clamped to 0..100 and drawn as a thick round-capped line across
 * that share of the width, red at 100, inside a border frame. Setting Value repaints the control
 * at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class DesignerToolBarResourceMeter : Control
    {
        private int m_value;
        public int Value { get { return m_value; } set { m_value = value; Refresh(); } }

        public readonly Color BORDER_COLOR = Color.FromArgb(80, 80, 80);
        public readonly Color BACK_COLOR = Color.FromArgb(30, 30, 30);
        public readonly Color METER_COLOR = Color.FromArgb(0, 169, 157);
        public readonly Color METER_OVER_COLOR = Color.Red;

        public DesignerToolBarResourceMeter()
        {
            Size = new Size(300, 30);
            BackColor = this.BACK_COLOR;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var medY = Height / 2;
            var val = m_value > 0 ? m_value <= 100 ? m_value : 100 : 0;
            // A width of 300 and a value of 50 give 150, so the line runs from x 10 to 140. The
            // 21-pixel floor keeps the end at x 11 or later, right of the start at 10.
            var mtrw = Width * val / 100;
            mtrw = Math.Max(mtrw, 21); // Because the left end will not looking be able to use. 

            if (0 < val)
            {
                var pen2 = new Pen(val == 100 ? METER_OVER_COLOR : METER_COLOR, 13);
                pen2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                e.Graphics.DrawLine(pen2, new Point(10, medY), new Point(mtrw - 10, medY));
                pen2.Dispose();
            }

            var pen = new Pen(BORDER_COLOR, 4);
            e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width, Height));
            pen.Dispose();
        }
    }
}
