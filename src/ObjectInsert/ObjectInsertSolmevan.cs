/*
 * Modal dialog for picking one of six channel-range blocks, with each radio button tied to a fixed
 * component ID of the category. Initialize disables the buttons whose components already appear in
 * the given list, checks the first button still enabled, and disables OK when that list is as long
 * as the category's component list. After the dialog closes, GetComponent and GetComponentName
 * resolve the checked button back to its component through FindInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using Designer.Memory;
using Designer.Properties;


namespace Designer.ObjectInsert
{
    /// <summary>
	/// solmevan用 Object挿入Dialog
	/// </summary>
	public class ObjectInsertSolmevan : Form, ObjectInsertInterface
	{
		private Category		m_category;

		/// <summary>
		/// Keys are uppercase ID strings, compared with the uppercased ID of each existing
		/// component. The map stays null if Initialize returns early, and both getters check for
		/// that.
		/// </summary>
		private Dictionary<String, RadioButton>	m_CptGuid2radio;


		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radio_ch41_48;
        private System.Windows.Forms.RadioButton radio_ch33_40;
        private System.Windows.Forms.RadioButton radio_ch25_32;
        private System.Windows.Forms.RadioButton radio_ch17_24;
        private System.Windows.Forms.RadioButton radio_ch9_16;
        private System.Windows.Forms.RadioButton radio_ch1_8;
        private Label label_info;
        private Panel panel1;


		public ObjectInsertSolmevan(Category category, List<Component> existSolmevanList)
		{
			InitializeComponent();

			m_category = category;
			Initialize(existSolmevanList);
		}


		private bool Initialize(List<Component> existSolmevanList)
		{
			if (m_category == null)
			{
				return false;
			}

			if (m_category.Components == null)
			{
				return false;
			}

			if (m_category.Components.Count <= 0)
			{
				return false;
			}

			if (existSolmevanList == null)
			{
				return false;
			}

			this.Text = m_category.DispName;

			label_info.Text = Resources.SOLMEVAN_DIALOG_INFORMATION;


			m_CptGuid2radio = new Dictionary<String, RadioButton>();
			m_CptGuid2radio.Add("{07E35641-3E91-4AC2-B626-D46F5B5E513F}"	, radio_ch1_8	);
			m_CptGuid2radio.Add("{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}"	, radio_ch9_16	);
			m_CptGuid2radio.Add("{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}"	, radio_ch17_24	);
			m_CptGuid2radio.Add("{654577E7-5691-44F5-8C59-EB57484770FD}"	, radio_ch25_32	);
            m_CptGuid2radio.Add("{EA0BD058-B0CB-4196-8056-0C0B63741CC2}"	, radio_ch33_40 );
			m_CptGuid2radio.Add("{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}"	, radio_ch41_48	);

			// An existing component whose ID is not one of the keys is ignored.
			foreach (Component cpt in existSolmevanList)
			{
				String guid = Utility.ToString(cpt.ID).ToUpper();

				if (m_CptGuid2radio.ContainsKey(guid))
				{
					m_CptGuid2radio[guid].Enabled = false;
				}
			}

			// If all six buttons are disabled, nothing gets checked and GetComponent then returns
			// null.
			foreach (KeyValuePair<String, RadioButton> pair in m_CptGuid2radio)
			{
				if (pair.Value.Enabled)
				{
					pair.Value.Checked = true;
					break;
				}
			}

			// Compares counts only: for example, six existing components against six in the
			// category disables OK, whichever IDs they have.
			if (existSolmevanList.Count >= m_category.Components.Count)
			{
				button_ok.Enabled = false;
			}

			return true;
		}



		//================================================
		//================================================
		//================================================
		#region ★ ObjectInsertInterface

		public String GetComponentName()
		{
			// not null

			String name = "";

			if ((m_CptGuid2radio != null) && (m_category != null) && (m_category.Components != null))
			{
				foreach (KeyValuePair<String, RadioButton> pair in m_CptGuid2radio)
				{
					if (pair.Value.Checked)
					{
						// Only one button can be checked, so a lookup that yields no component or
						// no "name" entry leaves the name empty.
						Component component = m_category.Components.FindInfo(pair.Key);
						if (component != null)
						{
							Dictionary<String, String> ditail = component.Ditail;
							if (ditail != null)
							{
								if (ditail.ContainsKey("name"))
								{
									name = ditail["name"];
									break;
								}
							}
						}
					}
				}
			}

			return name;
		}


		/// <returns>checkedが無ければ null</returns>
		public Component GetComponent()
		{
			Component infoRet = null;

			if ((m_CptGuid2radio != null) && (m_category != null) && (m_category.Components != null))
			{
				foreach (KeyValuePair<String, RadioButton> pair in m_CptGuid2radio)
				{
					if (pair.Value.Checked)
					{
						// FindInfo's result is returned as is, so a key missing from the category
						// still gives null.
						infoRet = m_category.Components.FindInfo(pair.Key);
						break;
					}
				}
			}

			return infoRet;
		}

		#endregion
		//================================================
		//================================================
		//================================================



		#region ▼ Generated Code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// OK and Cancel carry DialogResult values and serve as the Accept and Cancel buttons, so
		/// Enter or Escape closes the dialog with that result.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectInsertSolmevan));
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.radio_ch41_48 = new System.Windows.Forms.RadioButton();
			this.radio_ch33_40 = new System.Windows.Forms.RadioButton();
			this.radio_ch25_32 = new System.Windows.Forms.RadioButton();
			this.radio_ch17_24 = new System.Windows.Forms.RadioButton();
			this.radio_ch9_16 = new System.Windows.Forms.RadioButton();
			this.radio_ch1_8 = new System.Windows.Forms.RadioButton();
            this.label_info = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button_cancel
			// 
            this.button_cancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Location = new System.Drawing.Point(214, 157);
			this.button_cancel.Margin = new System.Windows.Forms.Padding(2);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(70, 24);
			this.button_cancel.TabIndex = 7;
			this.button_cancel.Text = "Cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			// 
			// button_ok
			// 
            this.button_ok.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(139, 157);
			this.button_ok.Margin = new System.Windows.Forms.Padding(2);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(70, 24);
			this.button_ok.TabIndex = 6;
			this.button_ok.Text = "OK";
			this.button_ok.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 39);
			this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(27, 15);
			this.label1.TabIndex = 37;
			this.label1.Text = "CH";
			// 
			// radio_ch41_48
			// 
			this.radio_ch41_48.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch41_48.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch41_48.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch41_48.Location = new System.Drawing.Point(196, 59);
			this.radio_ch41_48.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch41_48.Name = "radio_ch41_48";
			this.radio_ch41_48.Size = new System.Drawing.Size(62, 30);
			this.radio_ch41_48.TabIndex = 35;
			this.radio_ch41_48.TabStop = true;
			this.radio_ch41_48.Text = "41-48";
			this.radio_ch41_48.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch41_48.UseVisualStyleBackColor = true;
			// 
			// radio_ch33_40
			// 
			this.radio_ch33_40.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch33_40.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch33_40.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch33_40.Location = new System.Drawing.Point(124, 59);
			this.radio_ch33_40.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch33_40.Name = "radio_ch33_40";
			this.radio_ch33_40.Size = new System.Drawing.Size(62, 30);
			this.radio_ch33_40.TabIndex = 34;
			this.radio_ch33_40.TabStop = true;
			this.radio_ch33_40.Text = "33-40";
			this.radio_ch33_40.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch33_40.UseVisualStyleBackColor = true;
			// 
			// radio_ch25_32
			// 
			this.radio_ch25_32.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch25_32.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch25_32.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch25_32.Location = new System.Drawing.Point(56, 59);
			this.radio_ch25_32.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch25_32.Name = "radio_ch25_32";
			this.radio_ch25_32.Size = new System.Drawing.Size(62, 30);
			this.radio_ch25_32.TabIndex = 33;
			this.radio_ch25_32.TabStop = true;
			this.radio_ch25_32.Text = "25-32";
			this.radio_ch25_32.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch25_32.UseVisualStyleBackColor = true;
			// 
			// radio_ch17_24
			// 
			this.radio_ch17_24.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch17_24.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch17_24.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch17_24.Location = new System.Drawing.Point(196, 24);
			this.radio_ch17_24.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch17_24.Name = "radio_ch17_24";
			this.radio_ch17_24.Size = new System.Drawing.Size(62, 30);
			this.radio_ch17_24.TabIndex = 32;
			this.radio_ch17_24.TabStop = true;
			this.radio_ch17_24.Text = "17-24";
			this.radio_ch17_24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch17_24.UseVisualStyleBackColor = true;
			// 
			// radio_ch9_16
			// 
			this.radio_ch9_16.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch9_16.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch9_16.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch9_16.Location = new System.Drawing.Point(124, 24);
			this.radio_ch9_16.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch9_16.Name = "radio_ch9_16";
			this.radio_ch9_16.Size = new System.Drawing.Size(62, 30);
			this.radio_ch9_16.TabIndex = 31;
			this.radio_ch9_16.TabStop = true;
			this.radio_ch9_16.Text = "9-16";
			this.radio_ch9_16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch9_16.UseVisualStyleBackColor = true;
			// 
			// radio_ch1_8
			// 
			this.radio_ch1_8.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch1_8.Font = new System.Drawing.Font("MS UI Gothic", 9F);
			this.radio_ch1_8.ForeColor = System.Drawing.SystemColors.WindowText;
			this.radio_ch1_8.Location = new System.Drawing.Point(56, 24);
			this.radio_ch1_8.Margin = new System.Windows.Forms.Padding(2);
			this.radio_ch1_8.Name = "radio_ch1_8";
			this.radio_ch1_8.Size = new System.Drawing.Size(62, 30);
			this.radio_ch1_8.TabIndex = 30;
			this.radio_ch1_8.TabStop = true;
			this.radio_ch1_8.Text = "1-8";
			this.radio_ch1_8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch1_8.UseVisualStyleBackColor = true;
			// 
			// label_info
			// 
			this.label_info.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label_info.Location = new System.Drawing.Point(0, 0);
			this.label_info.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label_info.Name = "label_info";
			this.label_info.Size = new System.Drawing.Size(274, 50);
			this.label_info.TabIndex = 38;
			this.label_info.Text = "information";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label_info);
			this.panel1.Location = new System.Drawing.Point(9, 95);
			this.panel1.Margin = new System.Windows.Forms.Padding(4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(274, 50);
			this.panel1.TabIndex = 39;
			// 
			// ObjectInsertSolmevan
			// 
            this.AcceptButton = this.button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.button_cancel;
			this.ClientSize = new System.Drawing.Size(298, 195);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.radio_ch41_48);
			this.Controls.Add(this.radio_ch33_40);
			this.Controls.Add(this.radio_ch25_32);
			this.Controls.Add(this.radio_ch17_24);
			this.Controls.Add(this.radio_ch9_16);
			this.Controls.Add(this.radio_ch1_8);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ObjectInsertSolmevan";
			this.Text = "ObjectInsertSolmevan";
            this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
