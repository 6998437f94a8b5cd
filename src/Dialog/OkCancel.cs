/*
 * Gives any form a two-button row once SetParentDialog registers it. Before that, or after null is
 * registered, neither click does anything. A form without IAddDeviceDialog gets the plain path: OK
 * sets DialogResult.OK and closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Dialog.AddDevice;

namespace Designer.Dialog
{
    /// <summary>
    /// OK / Cancel button row of a dialog. SetParentDialog makes the buttons the dialog's accept
    /// and cancel buttons; OK runs the dialog's own okButtonClick (IAddDeviceDialog), which
    /// decides whether the dialog closes, and Cancel closes it with DialogResult.Cancel.
    /// </summary>
    public class OkCancel : UserControl
    {
        private Form m_parent = null;

        internal System.Windows.Forms.Button button_ok;
        internal System.Windows.Forms.Button button_cancel;

        public OkCancel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 親ダイアログの設定
        /// </summary>
        public void SetParentDialog(Form dialog)
        {
            // A null dialog is stored as well, which makes both click handlers do nothing. Any
            // earlier form keeps these buttons as its AcceptButton and CancelButton.
            m_parent = dialog;
            if (m_parent != null)
            {
                m_parent.AcceptButton = this.button_ok;
                m_parent.CancelButton = this.button_cancel;
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // The interface check comes first, so an IAddDeviceDialog stays open unless its own
            // okButtonClick closes it.
            IAddDeviceDialog dialog = m_parent as IAddDeviceDialog;
            if (dialog != null)
            {
                dialog.okButtonClick();
            }
            else if (m_parent != null)
            {
                m_parent.DialogResult = DialogResult.OK;
                m_parent.Close();
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            if (m_parent != null)
            {
                m_parent.DialogResult = DialogResult.Cancel;
                m_parent.Close();
            }
        }

        private void InitializeComponent()
        {
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(170, 2);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 0;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.Location = new System.Drawing.Point(251, 2);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // OkCancel
            // 
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "OkCancel";
            this.Size = new System.Drawing.Size(330, 28);
            this.ResumeLayout(false);
        }
    }
}
