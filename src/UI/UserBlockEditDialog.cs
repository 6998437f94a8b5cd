/*
 * Lets the user set a block's input and output counts within 1 and the global limits. The
 * constructor clamps the counts it is given into that range, and the caller reads InputIndex and
 * OutputIndex after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Number of inputs and outputs of a user defined block (new block, or type change in the
    /// property grid). The limits are GlobalDatabase.UserBlock.InputMax/OutputMax.
    /// </summary>
    public class UserBlockEditDialog : Form
    {
        internal NumericUpDown numericUpDown_input;
        internal NumericUpDown numericUpDown_output;
        private Label label_input;
        private Label label_output;
        private Button button_ok;
        private Button button_cancel;

        /// <summary>入力数</summary>
        public int InputIndex
        {
            get { return (int)numericUpDown_input.Value; }
        }

        /// <summary>出力数</summary>
        public int OutputIndex
        {
            get { return (int)numericUpDown_output.Value; }
        }

        /// <param name="input">今の入力数</param>
        /// <param name="output">今の出力数</param>
        public UserBlockEditDialog(int input, int output)
        {
            InitializeComponent();

            UserBlock block = GlobalDatabaseInstance.instance().UserBlock;
            // Math.Max keeps each maximum at least 1, the minimum set in InitializeComponent, so a
            // limit of 0 still leaves the range 1..1.
            numericUpDown_input.Maximum = Math.Max(1, block.InputMax);
            numericUpDown_output.Maximum = Math.Max(1, block.OutputMax);
            // The given count is clamped because assigning Value outside Minimum..Maximum throws
            // ArgumentOutOfRangeException. For example, input 40 with InputMax 32 shows 32, and
            // input 0 shows 1.
            numericUpDown_input.Value = Math.Min(Math.Max(input, (int)numericUpDown_input.Minimum), (int)numericUpDown_input.Maximum);
            numericUpDown_output.Value = Math.Min(Math.Max(output, (int)numericUpDown_output.Minimum), (int)numericUpDown_output.Maximum);
        }

        private void InitializeComponent()
        {
            this.label_input = new System.Windows.Forms.Label();
            this.numericUpDown_input = new System.Windows.Forms.NumericUpDown();
            this.label_output = new System.Windows.Forms.Label();
            this.numericUpDown_output = new System.Windows.Forms.NumericUpDown();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_input)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_output)).BeginInit();
            this.SuspendLayout();
            // 
            // label_input
            // 
            this.label_input.AutoSize = true;
            this.label_input.Location = new System.Drawing.Point(12, 14);
            this.label_input.Name = "label_input";
            this.label_input.Text = "Input";
            // 
            // numericUpDown_input
            // 
            this.numericUpDown_input.Location = new System.Drawing.Point(90, 12);
            this.numericUpDown_input.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_input.Name = "numericUpDown_input";
            this.numericUpDown_input.Size = new System.Drawing.Size(80, 23);
            this.numericUpDown_input.TabIndex = 0;
            // 
            // label_output
            // 
            this.label_output.AutoSize = true;
            this.label_output.Location = new System.Drawing.Point(12, 45);
            this.label_output.Name = "label_output";
            this.label_output.Text = "Output";
            // 
            // numericUpDown_output
            // 
            this.numericUpDown_output.Location = new System.Drawing.Point(90, 43);
            this.numericUpDown_output.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_output.Name = "numericUpDown_output";
            this.numericUpDown_output.Size = new System.Drawing.Size(80, 23);
            this.numericUpDown_output.TabIndex = 1;
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(43, 80), new System.Drawing.Point(124, 80), 2, System.Windows.Forms.DialogResult.OK);
            // 
            // UserBlockEditDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(211, 115);
            this.Controls.Add(this.label_input);
            this.Controls.Add(this.numericUpDown_input);
            this.Controls.Add(this.label_output);
            this.Controls.Add(this.numericUpDown_output);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "UserBlockEditDialog";
            this.Text = "User Defined Block";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_input)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_output)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
