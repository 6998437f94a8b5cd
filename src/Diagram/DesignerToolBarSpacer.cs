/*
 * An empty fixed-width control that adds horizontal space between toolbar widgets; the toolbar
 * layout resets its height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class DesignerToolBarSpacer : Control
    {
        public DesignerToolBarSpacer(int width)
        {
            this.AutoSize = false;
            this.Size = new Size(width, this.Size.Height);
        }
    }
}
