/*
 * A one-pixel vertical separator; DesignerToolBar stretches it taller than the other widgets and
 * shifts it up by half a margin.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class DesignerToolBarLine : Label
    {
        public DesignerToolBarLine()
        {
            this.Text = "";
            this.AutoSize = false;
            this.Size = new Size(1, this.Size.Height);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.ForeColor = DesignerToolBarDefine.BORDER_OFF_COLOR;
        }
    }
}
