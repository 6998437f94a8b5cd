/*
 * Builds a small fixed note whose title and text are picked by the constructor's message type.
 * After ShowDialog returns, the caller reads isShowStampMsg to learn whether the note should
 * appear again next time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Note shown when a speech privacy or paging component is placed, with "Do not show this
    /// message again". isShowStampMsg tells whether the note is still to be shown next time
    /// (MainWindowInfo.ShowSpeechMessage / ShowPagingMessage keep the answer).
    /// </summary>
    public class InformationDialog : Form
    {
        /// <summary>
        /// どの案内か
        /// </summary>
        public enum MSG_TYPE
        {
            SPEECH_PRIVACY,
            PAGING
        }

        internal Label label_message;
        internal CheckBox checkBox_noShow;
        private Button button_ok;

        public InformationDialog(MSG_TYPE type)
        {
            InitializeComponent();
            // Any other value keeps the title "Information" from InitializeComponent and an empty
            // message.
            switch (type)
            {
                case MSG_TYPE.SPEECH_PRIVACY:
                    this.Text = "Speech Privacy";
                    label_message.Text = "Speech Privacy works with the speech privacy file of the device. Install it with File > Install Speech Privacy.";
                    break;
                case MSG_TYPE.PAGING:
                    this.Text = "Paging";
                    label_message.Text = "A Paging component has been placed. Its settings are made in its component editor.";
                    break;
            }
        }

        /// <summary>
        /// 次回も表示するか
        /// </summary>
        public bool isShowStampMsg()
        {
            // A checked box means "do not show again", so this returns true only while the box is
            // left clear; read it after the dialog has closed.
            return !checkBox_noShow.Checked;
        }

        /// <summary>
        /// The OK button is both AcceptButton and CancelButton, so Enter, Escape and the button all
        /// close the dialog with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_message = new System.Windows.Forms.Label();
            this.checkBox_noShow = new System.Windows.Forms.CheckBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_message
            // 
            this.label_message.Location = new System.Drawing.Point(12, 12);
            this.label_message.Name = "label_message";
            this.label_message.Size = new System.Drawing.Size(320, 60);
            // 
            // checkBox_noShow
            // 
            this.checkBox_noShow.AutoSize = true;
            this.checkBox_noShow.Location = new System.Drawing.Point(12, 80);
            this.checkBox_noShow.Name = "checkBox_noShow";
            this.checkBox_noShow.TabIndex = 0;
            this.checkBox_noShow.Text = "Do not show this message again";
            this.checkBox_noShow.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(257, 106);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 1;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            // 
            // InformationDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_ok;
            this.ClientSize = new System.Drawing.Size(344, 141);
            this.Controls.Add(this.label_message);
            this.Controls.Add(this.checkBox_noShow);
            this.Controls.Add(this.button_ok);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "InformationDialog";
            this.Text = "Information";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
