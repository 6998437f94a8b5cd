/*
 * Validates the single name field on every change and again on OK. The caller reads textValue()
 * and DuplicateSnapshot afterwards. The trimmed input is compared with each trimmed used name,
 * ignoring case, so " Main " is refused when "main" is listed. With a null list, only the
 * empty-name check applies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Name input dialog (new parameter set, link group, gang edit group, snapshot, duplicate).
    /// OK is refused while the name is empty or equal (ignoring case) to one of the names given;
    /// the reason is shown in the dialog. With duplicateOption a check box asks whether the
    /// snapshots are copied too (DuplicateSnapshot).
    /// </summary>
    public class textInputDialog : Form
    {
        /// <summary>
        /// This holds the caller's list itself, so changes made to that list while the dialog is
        /// open affect later checks.
        /// </summary>
        private readonly List<string> m_names;

        internal System.Windows.Forms.Label label_name;
        internal System.Windows.Forms.TextBox textBox_value;
        internal System.Windows.Forms.Label label_message;
        internal System.Windows.Forms.CheckBox checkBox_snapshot;
        internal System.Windows.Forms.Button button_ok;
        internal System.Windows.Forms.Button button_cancel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="label">入力欄の名前</param>
        /// <param name="names">使用済みの名前 (null: 重複チェックなし)</param>
        /// <param name="defaultValue">初期値</param>
        /// <param name="duplicateOption">スナップショット複製の選択を出すか</param>
        public textInputDialog(string title, string label, List<string> names, string defaultValue, bool duplicateOption)
        {
            // This must be set before the Text assignment below, which raises TextChanged and
            // makes CheckName iterate m_names.
            m_names = (names != null) ? names : new List<string>();

            InitializeComponent();

            this.Text = title;
            this.label_name.Text = label;
            this.checkBox_snapshot.Visible = duplicateOption;
            // The box is ticked exactly when it is offered, so DuplicateSnapshot is false when not
            // offered and defaults to true when offered.
            this.checkBox_snapshot.Checked = duplicateOption;
            this.textBox_value.Text = (defaultValue != null) ? defaultValue : "";
            // Selecting the default text lets typing replace it at once.
            this.textBox_value.SelectAll();

            // This explicit call is needed because assigning "" to a box that is already empty
            // raises no TextChanged, so the empty-name reason would otherwise not appear at the
            // start.
            UpdateCheck();
        }

        /// <summary>
        /// 入力された名前
        /// </summary>
        public string textValue()
        {
            // Trimming here means the name that was checked is exactly the name the caller
            // receives.
            return this.textBox_value.Text.Trim();
        }

        /// <summary>
        /// スナップショットも複製するか (the box is unticked when not offered; read after the
        /// dialog has closed, when the box no longer counts as visible)
        /// </summary>
        public bool DuplicateSnapshot
        {
            get { return this.checkBox_snapshot.Checked; }
        }

        /// <summary>
        /// Returns the reason the name cannot be taken, or null when it can.
        /// </summary>
        private string CheckName(string name)
        {
            // Input made only of spaces trims to empty and is refused here.
            if (name.Length == 0)
            {
                return "Enter a name.";
            }
            foreach (string used in m_names)
            {
                // Null entries in the list are skipped, and used names are trimmed so that stored
                // padding does not hide a clash.
                if (used != null && string.Compare(used.Trim(), name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return Properties.Resources.SAME_NAME_USED;
                }
            }
            return null;
        }

        private bool UpdateCheck()
        {
            string reason = CheckName(textValue());
            return DialogHelper.ShowCheck(reason, this.label_message, this.button_ok);
        }

        private void textBox_value_TextChanged(object sender, EventArgs e)
        {
            UpdateCheck();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogHelper.CloseIfValid(this, UpdateCheck());
        }

        private void InitializeComponent()
        {
            this.label_name = new System.Windows.Forms.Label();
            this.textBox_value = new System.Windows.Forms.TextBox();
            this.label_message = new System.Windows.Forms.Label();
            this.checkBox_snapshot = new System.Windows.Forms.CheckBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_name
            // 
            this.label_name.AutoSize = true;
            this.label_name.Location = new System.Drawing.Point(12, 15);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(38, 15);
            this.label_name.TabIndex = 0;
            this.label_name.Text = "Name";
            // 
            // textBox_value
            // 
            this.textBox_value.Location = new System.Drawing.Point(70, 12);
            this.textBox_value.Name = "textBox_value";
            this.textBox_value.Size = new System.Drawing.Size(220, 23);
            this.textBox_value.TabIndex = 1;
            this.textBox_value.TextChanged += new System.EventHandler(this.textBox_value_TextChanged);
            // 
            // label_message
            // 
            this.label_message.ForeColor = System.Drawing.Color.Firebrick;
            this.label_message.Location = new System.Drawing.Point(12, 40);
            this.label_message.Name = "label_message";
            this.label_message.Size = new System.Drawing.Size(278, 30);
            this.label_message.TabIndex = 2;
            // 
            // checkBox_snapshot
            // 
            this.checkBox_snapshot.AutoSize = true;
            this.checkBox_snapshot.Location = new System.Drawing.Point(12, 73);
            this.checkBox_snapshot.Name = "checkBox_snapshot";
            this.checkBox_snapshot.Size = new System.Drawing.Size(150, 19);
            this.checkBox_snapshot.TabIndex = 3;
            this.checkBox_snapshot.Text = "Duplicate snapshots";
            this.checkBox_snapshot.UseVisualStyleBackColor = true;
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(134, 100), new System.Drawing.Point(215, 100), 4, System.Windows.Forms.DialogResult.None,
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // textInputDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(302, 135);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.textBox_value);
            this.Controls.Add(this.label_message);
            this.Controls.Add(this.checkBox_snapshot);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "textInputDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "textInputDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
