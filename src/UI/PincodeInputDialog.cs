/*
 * A masked one-field form whose OK button is enabled only while the field holds at least one
 * character. The typed text is read back unchanged through PINCode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Asks for the PIN code of the locked user defined blocks. The dialog only takes what is
    /// typed; the caller compares it with the stored code (LocalDatabase.PINCode).
    /// </summary>
    public class PincodeInputDialog : Form
    {
        internal TextBox textBox_pin;
        internal Button button_ok;
        private Label label_pin;
        private Button button_cancel;

        /// <summary>入力されたPINコード</summary>
        public string PINCode
        {
            get { return textBox_pin.Text; }
        }

        public PincodeInputDialog()
        {
            InitializeComponent();
            // TextChanged does not fire for the empty starting text, so OK has to be disabled
            // here.
            button_ok.Enabled = false;
        }

        private void textBox_pin_TextChanged(object sender, EventArgs e)
        {
            button_ok.Enabled = (textBox_pin.Text.Length > 0);
        }

        private void InitializeComponent()
        {
            this.label_pin = new System.Windows.Forms.Label();
            this.textBox_pin = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_pin
            // 
            this.label_pin.AutoSize = true;
            this.label_pin.Location = new System.Drawing.Point(12, 15);
            this.label_pin.Name = "label_pin";
            this.label_pin.Text = "PIN Code";
            // 
            // textBox_pin
            // 
            this.textBox_pin.Location = new System.Drawing.Point(90, 12);
            this.textBox_pin.Name = "textBox_pin";
            this.textBox_pin.Size = new System.Drawing.Size(150, 23);
            this.textBox_pin.TabIndex = 0;
            this.textBox_pin.UseSystemPasswordChar = true;
            this.textBox_pin.TextChanged += new System.EventHandler(this.textBox_pin_TextChanged);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(84, 48), new System.Drawing.Point(165, 48), 1, System.Windows.Forms.DialogResult.OK);
            // 
            // PincodeInputDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(252, 83);
            this.Controls.Add(this.label_pin);
            this.Controls.Add(this.textBox_pin);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "PincodeInputDialog";
            this.Text = "PIN Code";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
