/*
 * Adds two text-only toolbar buttons: one selects every object of the current diagram view, the
 * other empties its selection. Each button is created the first time its property is read, and
 * creating it also inserts it into the toolbar. Unselect All makes Select All exist first, so
 * Unselect All always sits right after Select All. When there is no Paste button, both buttons are
 * appended at the end of the toolbar. The click handlers act only when the device tab control's
 * current view is a DiagramView.
 */
using System;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// The toolbar's Select All / Unselect All buttons of the current diagram. They are made on
    /// first use (after InitializeComponent) and put after the Paste button.
    /// </summary>
    public partial class MainWindow
    {
        private ToolStripButton m_toolStripBtnSelectAll = null;
        private ToolStripButton m_toolStripBtnUnSelectAll = null;

        private ToolStripButton toolStripBtn_SelectAll
        {
            get
            {
                if (m_toolStripBtnSelectAll == null)
                {
                    // The button is made once; later reads return the same button, so it is never
                    // inserted into the toolbar twice.
                    m_toolStripBtnSelectAll = CreateSelectButton("toolStripBtn_SelectAll", "Select All", toolStripBtn_SelectAll_Click);
                }
                return m_toolStripBtnSelectAll;
            }
        }

        private ToolStripButton toolStripBtn_UnSelectAll
        {
            get
            {
                if (m_toolStripBtnUnSelectAll == null)
                {
                    // made after Select All so it sits right of it
                    ToolStripButton selectAll = toolStripBtn_SelectAll;
                    m_toolStripBtnUnSelectAll = CreateSelectButton("toolStripBtn_UnSelectAll", "Unselect All", toolStripBtn_UnSelectAll_Click);
                }
                return m_toolStripBtnUnSelectAll;
            }
        }

        private ToolStripButton CreateSelectButton(string name, string text, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Name = name;
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.ToolTipText = text;
            button.Click += click;
            int index = this.toolStrip.Items.IndexOf(this.toolStripBtn_Paste);
            if (index < 0)
            {
                this.toolStrip.Items.Add(button);
            }
            else
            {
                // Example: Paste is at index 4, so Select All is inserted at 5. Later, while
                // Unselect All is made, m_toolStripBtnSelectAll is already set, so Unselect All
                // goes to 6, right after Select All. During Select All's own creation that field
                // is still null, because it is assigned only after this method returns.
                int insert = index + 1;
                if (m_toolStripBtnSelectAll != null)
                {
                    insert = this.toolStrip.Items.IndexOf(m_toolStripBtnSelectAll) + 1;
                }
                this.toolStrip.Items.Insert(insert, button);
            }
            return button;
        }

        private void toolStripBtn_SelectAll_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            // With any other current view, or none, the click does nothing.
            if (view != null)
            {
                view.SelectAll(false);
            }
        }

        private void toolStripBtn_UnSelectAll_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                // Unselecting works by emptying the view's Selection collection directly.
                view.Selection.Clear();
            }
        }
    }
}
