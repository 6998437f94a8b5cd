/*
 * Asks for one zone label in a fixed dialog. The box starts with the default label, which is
 * selected and focused once the dialog is shown. Each text change enables OK only while the
 * trimmed text is non-empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Dialog.AddTuningZone
{
	/// <summary>
	/// Asks for the label of a tuning zone made from the project sheet's selection. OK gives the
	/// label (trimmed) in Label; Cancel adds no zone.
	/// </summary>
	public class AddZoneDialog : Form
	{
		private static readonly string DEFAULT_LABEL = "Zone";

		private System.Windows.Forms.Label m_labelCaption;
		private TextBox m_labelTextBox;
		private OkCancel m_okCancel;

		public AddZoneDialog()
		{
			InitializeComponent();
			this.Font = DesignerDefine.DIALOG_DEFAULT_FONT;
			// Registers the form with the button row. This form is no IAddDeviceDialog, so OK sets
			// DialogResult.OK and closes it.
			m_okCancel.SetParentDialog(this);
		}

		/// <summary>
		/// The zone label the user entered.
		/// </summary>
		public string Label
		{
			get { return m_labelTextBox.Text.Trim(); }
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			m_labelTextBox.SelectAll();
			m_labelTextBox.Focus();
		}

		private void OnLabelTextChanged(object sender, EventArgs e)
		{
			// A zone needs a label.
			m_okCancel.button_ok.Enabled = (m_labelTextBox.Text.Trim().Length != 0);
		}

		private void InitializeComponent()
		{
			m_labelCaption = new System.Windows.Forms.Label();
			m_labelTextBox = new TextBox();
			m_okCancel = new OkCancel();
			SuspendLayout();

			m_labelCaption.AutoSize = true;
			m_labelCaption.Location = new Point(12, 15);
			m_labelCaption.Name = "m_labelCaption";
			m_labelCaption.Text = "Zone Label:";

			m_labelTextBox.Location = new Point(100, 12);
			m_labelTextBox.Name = "m_labelTextBox";
			m_labelTextBox.Size = new Size(230, 20);
			m_labelTextBox.TabIndex = 0;
			m_labelTextBox.Text = DEFAULT_LABEL;
			m_labelTextBox.TextChanged += OnLabelTextChanged;

			m_okCancel.Location = new Point(12, 48);
			m_okCancel.Name = "m_okCancel";
			m_okCancel.Size = new Size(320, 28);
			m_okCancel.TabIndex = 1;

			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(344, 88);
			Controls.Add(m_labelCaption);
			Controls.Add(m_labelTextBox);
			Controls.Add(m_okCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Name = "AddZoneDialog";
			Text = "Add Zone";

			ResumeLayout(false);
			PerformLayout();
		}
	}
}
