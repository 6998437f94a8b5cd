/*
 * Rescales the wheel delta of WM_MOUSEWHEEL messages by the system scroll-lines setting before
 * NumericUpDown handles them.
 */
using System;
using System.Windows.Forms;

namespace Designer.Widget
{
    // 拡張NumericUpDown
    // 3段スクロールかつクリックで加算/減算するスクロールステップ値を常に１ずつに比例させる対応
    class DesignerNumericUpDown : NumericUpDown
    {
        private const int WHEEL_DELTA = 120;

        protected override void WndProc(ref Message m)
        {
            if ((m.Msg == DNVAL.WM_MOUSEWHEEL) && (SystemInformation.MouseWheelScrollLines > 0))
            {
                // The high word holds the signed delta: 120 with 3 scroll lines becomes 120 / 120
                // * 120 / 3 = 40, while a partial 60 becomes 0.
                int WHEEL_INT = (unchecked((int)m.WParam.ToInt64()) >> 16) / WHEEL_DELTA *	WHEEL_DELTA / SystemInformation.MouseWheelScrollLines;
                // The low word, holding the key state flags, is kept unchanged.
                m.WParam = (IntPtr)((WHEEL_INT << 16) | (unchecked((int)m.WParam.ToInt64()) & 0xFFFF));
            }

            base.WndProc(ref m);
        }
    }
}
