/*
 * Offers two radio buttons, with the component option checked from the start, so a caller reading
 * GetAssignType after OK gets EntireComponent unless the user picked Parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Asked when a component with both a meter and parameters is added to the remote control
    /// list: register the whole component (its meter) or its parameters.
    /// </summary>
    public class ToRmtCtrlAssignConfirm : Form
    {
        /// <summary>
        /// 登録対象
        /// </summary>
        public enum AssignType
        {
            // The component's sound level meter, which stands for the whole component.
            EntireComponent,
            Parameter,
            /// <summary>
            /// SoundLevelMeter has the same underlying value as EntireComponent, so the two compare
            /// equal and cannot both be case labels in one switch.
            /// </summary>
            SoundLevelMeter = EntireComponent,
        }

        internal RadioButton radio_component;
        internal RadioButton radio_parameter;
        private Label label_info;
        private Button button_ok;
        private Button button_cancel;

        public ToRmtCtrlAssignConfirm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選択された登録対象
        /// </summary>
        public AssignType GetAssignType()
        {
            // Only the parameter button is tested, so any other state, including neither button
            // checked, yields EntireComponent.
            return radio_parameter.Checked ? AssignType.Parameter : AssignType.EntireComponent;
        }

        private void InitializeComponent()
        {
            this.label_info = new System.Windows.Forms.Label();
            this.radio_component = new System.Windows.Forms.RadioButton();
            this.radio_parameter = new System.Windows.Forms.RadioButton();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_info
            // 
            this.label_info.Location = new System.Drawing.Point(12, 9);
            this.label_info.Name = "label_info";
            this.label_info.Size = new System.Drawing.Size(260, 20);
            this.label_info.Text = "Add to the remote control list:";
            // 
            // radio_component
            // 
            this.radio_component.AutoSize = true;
            this.radio_component.Checked = true;
            this.radio_component.Location = new System.Drawing.Point(20, 34);
            this.radio_component.Name = "radio_component";
            this.radio_component.TabIndex = 0;
            this.radio_component.TabStop = true;
            this.radio_component.Text = "Entire component (sound level meter)";
            this.radio_component.UseVisualStyleBackColor = true;
            // 
            // radio_parameter
            // 
            this.radio_parameter.AutoSize = true;
            this.radio_parameter.Location = new System.Drawing.Point(20, 60);
            this.radio_parameter.Name = "radio_parameter";
            this.radio_parameter.TabIndex = 1;
            this.radio_parameter.Text = "Parameters";
            this.radio_parameter.UseVisualStyleBackColor = true;
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(116, 94), new System.Drawing.Point(197, 94), 2, System.Windows.Forms.DialogResult.OK);
            // 
            // ToRmtCtrlAssignConfirm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(284, 129);
            this.Controls.Add(this.label_info);
            this.Controls.Add(this.radio_component);
            this.Controls.Add(this.radio_parameter);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "ToRmtCtrlAssignConfirm";
            this.Text = "Remote Control List";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
