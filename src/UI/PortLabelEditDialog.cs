/*
 * The node goes to the grid, which builds the rows. Default and Clear commit any open cell edit
 * and then rewrite the grid. OK commits the edit, sets DialogResult to OK and closes the form,
 * which is what lets PortLabels return the grid's labels instead of null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Port names of one node: the table of its input and output ports (PortLabelGridView) with
    /// Default (each port's channel name) and Clear. PortLabels gives the input and output
    /// labels after OK, null otherwise.
    /// </summary>
    public class PortLabelEditDialog : Form
    {
        internal PortLabelGridView grid;
        private Button button_default;
        private Button button_clear;
        private Button button_ok;
        private Button button_cancel;
        private Panel panel_buttons;

        public PortLabelEditDialog(IDiagramNode node)
        {
            InitializeComponent(node);
            // Without a node or a label, the title stays "Port Name" from InitializeComponent.
            if (node != null && node.Label != null)
            {
                this.Text = "Port Name - " + node.Label.Text;
            }
            // The grid sizes itself to at most 16 rows; the window follows it.
            this.ClientSize = new Size(this.ClientSize.Width, grid.Height + panel_buttons.Height);
        }

        /// <summary>
        /// 入力ポート名(Key)と出力ポート名(Value)。OKで閉じた時のみ。
        /// </summary>
        public KeyValuePair<List<string>, List<string>>? PortLabels()
        {
            // The grid is read only after a close that set OK; any other result gives null.
            if (this.DialogResult != DialogResult.OK)
            {
                return null;
            }
            return grid.PortLabels();
        }

        private void button_default_Click(object sender, EventArgs e)
        {
            // Commits a pending cell edit first, so the edit control is closed before
            // SetDefaultName rewrites the cells.
            grid.EndEdit();
            grid.SetDefaultName();
        }

        private void button_clear_Click(object sender, EventArgs e)
        {
            grid.EndEdit();
            grid.AllClear();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // A cell still being edited is committed before the labels are read.
            grid.EndEdit();
            // OK is set here rather than on the button, which is set up with DialogResult.None, so
            // EndEdit runs before the form closes.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent(IDiagramNode node)
        {
            this.grid = new PortLabelGridView(node);
            this.panel_buttons = new System.Windows.Forms.Panel();
            this.button_default = new System.Windows.Forms.Button();
            this.button_clear = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.panel_buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Name = "grid";
            this.grid.TabIndex = 0;
            // 
            // panel_buttons
            // 
            this.panel_buttons.Controls.Add(this.button_default);
            this.panel_buttons.Controls.Add(this.button_clear);
            this.panel_buttons.Controls.Add(this.button_ok);
            this.panel_buttons.Controls.Add(this.button_cancel);
            this.panel_buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_buttons.Name = "panel_buttons";
            this.panel_buttons.Size = new System.Drawing.Size(400, 40);
            // 
            // button_default
            // 
            this.button_default.Location = new System.Drawing.Point(8, 8);
            this.button_default.Name = "button_default";
            this.button_default.Size = new System.Drawing.Size(75, 23);
            this.button_default.TabIndex = 1;
            this.button_default.Text = "Default";
            this.button_default.UseVisualStyleBackColor = true;
            this.button_default.Click += new System.EventHandler(this.button_default_Click);
            // 
            // button_clear
            // 
            this.button_clear.Location = new System.Drawing.Point(89, 8);
            this.button_clear.Name = "button_clear";
            this.button_clear.Size = new System.Drawing.Size(75, 23);
            this.button_clear.TabIndex = 2;
            this.button_clear.Text = "Clear";
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(236, 8), new System.Drawing.Point(317, 8), 3, System.Windows.Forms.DialogResult.None,
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // PortLabelEditDialog
            // 
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.panel_buttons);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "PortLabelEditDialog";
            this.Text = "Port Name";
            this.panel_buttons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
