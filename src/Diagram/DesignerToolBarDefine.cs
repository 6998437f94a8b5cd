/*
 * Holds the toolbar's shared colours and fonts as static read-only values: border, background and
 * text colours for the on, off and disabled states. Buttons pick among them by state, and bordered
 * and flat (border width 0) buttons get different hover and press shades.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// Definition(ToolBar)
    /// </summary>
    internal class DesignerToolBarDefine
    {
        public static readonly Color BORDER_ON_COLOR = Color.FromArgb(242, 242, 242);
        public static readonly Color BORDER_OFF_COLOR = Color.FromArgb(179, 179, 179);
        public static readonly Color BORDER_DISABLE_COLOR = Color.FromArgb(88, 88, 88);

        public static readonly Color BACK_BAR_COLOR = Color.FromArgb(41, 41, 41);
        public static readonly Color BACK_ON_COLOR = Color.FromArgb(0, 169, 157);
        public static readonly Color BACK_OFF_COLOR = Color.FromArgb(51, 51, 51);
        /// <summary>
        /// Equal to the bar colour, so a disabled button's fill merges with the bar.
        /// </summary>
        public static readonly Color BACK_DISABLE_COLOR = Color.FromArgb(41, 41, 41);
        public static readonly Color BACK_ON_MOUSE_OVER_COLOR = Color.FromArgb(0, 169, 157);
        public static readonly Color BACK_OFF_MOUSE_OVER_COLOR = Color.FromArgb(71, 71, 71);
        public static readonly Color BACK_OFF_FLAT_MOUSE_OVER_COLOR = Color.FromArgb(51, 51, 51);
        public static readonly Color BACK_ON_MOUSE_DOWN_COLOR = Color.FromArgb(0, 169, 157);
        public static readonly Color BACK_OFF_MOUSE_DOWN_COLOR = Color.FromArgb(81, 81, 81);
        public static readonly Color BACK_OFF_FLAT_MOUSE_DOWN_COLOR = Color.FromArgb(61, 61, 61);
        /// <summary>
        /// Labels sit on the bar itself, so they take the bar's colour.
        /// </summary>
        public static readonly Color BACK_LABEL_COLOR = BACK_BAR_COLOR;

        public static readonly Color TEXT_DISABLE_COLOR = Color.FromArgb(88, 88, 88);
        public static readonly Color TEXT_ON_COLOR = Color.FromArgb(242, 242, 242);
        public static readonly Color TEXT_OFF_COLOR = Color.FromArgb(179, 179, 179);

        /// <summary>
        /// Toolbar text, margins and minimum button sizes are all measured with this font, so
        /// changing it resizes buttons, margins and groups.
        /// </summary>
        public static readonly Font TEXT_FONT = new Font("Noto Sans", 8);
        /// <summary>
        /// For the captions of toggle button groups, one point below TEXT_FONT.
        /// </summary>
        public static readonly Font TEXT_SMALL_FONT = new Font("Noto Sans", 7);
    }
}
