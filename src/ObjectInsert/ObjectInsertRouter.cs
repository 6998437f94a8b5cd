/*
 * Presents two independent rows of toggle-style radio buttons, one for the input channel count and
 * one for the output channel count, and maps the chosen pair to a component of the given category.
 * The constructor builds the controls, then Initialize preselects the buttons from a component's
 * Ditail "input" and "output" values. GetInput and GetOutput turn the checked buttons back into
 * the same channel strings. The interface methods scan the category's components for the first one
 * whose Ditail pair equals that selection and return either the component or its "name" entry.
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
	/// Router用 Object挿入Dialog
	/// </summary>
	public class ObjectInsertRouter : UserControl, ObjectInsertInterface
	{
		// Channel
		private const String	CH_2							= "2";
		/// <summary>
		/// These channel values serve both as Ditail "input"/"output" strings and as the text shown
		/// on the matching buttons, so lookups compare these strings directly.
		/// </summary>
		private const String	CH_4							= "4";
		private const String	CH_8							= "8";
		private const String	CH_16							= "16";
		private const String	CH_24							= "24";
		private const String	CH_32							= "32";
		private const String	CH_64							= "64";


		private Category		m_category;
		/// <summary>
		/// Optional explicit component; when it is set, Initialize uses it instead of searching the
		/// category for the current component.
		/// </summary>
		private Component		m_component;
		private ObjectInsertDialog.CALL_TYPE		m_callType;


		private System.ComponentModel.IContainer components;
		private RadioButton radio_in64;
		private System.Windows.Forms.Panel panel1;
		private RadioButton radio_out24;
		private System.Windows.Forms.Label label2;
		private RadioButton radio_out8;
		private RadioButton radio_out16;
		private RadioButton radio_out4;
		private RadioButton radio_out2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private RadioButton radio_in24;
		private RadioButton radio_in2;
		private RadioButton radio_in8;
		private RadioButton radio_in4;
		private RadioButton radio_in16;
		private RadioButton radio_in32;
		private RadioButton radio_out64;
		private RadioButton radio_out32;


		public ObjectInsertRouter(Category category, ObjectInsertDialog.CALL_TYPE type)
		{
			InitializeComponent();

			m_category = category;
			m_callType = type;
			Initialize();
		}


		public ObjectInsertRouter(Category category, Component component, ObjectInsertDialog.CALL_TYPE type)
		{
			InitializeComponent();

			m_category = category;
			m_component = component;
			m_callType = type;
			Initialize();
		}


		private bool Initialize()
		{
			// Both defaults are set before any early return, so each row has a checked button even
			// when the category or component data is missing or holds an unknown channel value.
			radio_in2.Checked = true;
			radio_out2.Checked = true;

			//===========================================================
			//---------------------------------------------------
			//---- Category Config
			//---------------------------------------------------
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

			Component info = null;

			if (m_component != null)
			{
				info = m_component;
			}
			else
			{
				// Falls back to the first component and replaces it with the one whose ID equals
				// Current. For example, with IDs 1 and 5 and Current 5 the second component is
				// picked; with Current 9 the first one is kept.
				foreach (Component inf in m_category.Components)
				{
					if (info == null)
					{
						info = inf;
					}

					if (inf.ID == m_category.Current)
					{
						info = inf;
						break;
					}
				}
			}

			if ((info == null) || (info.Ditail == null))
			{
				return false;
			}

			if (info.Ditail.ContainsKey("input"))
			{
				String str = info.Ditail["input"];


				// A value that matches none of the constants leaves the default 2 checked.
				// Checking one button unchecks the others in the same panel, because WinForms
				// groups radio buttons by their parent container.
				if (str.CompareTo(CH_2) == 0)
				{
					radio_in2.Checked = true;
				}
				else if (str.CompareTo(CH_4) == 0)
				{
					radio_in4.Checked = true;
				}
				else if (str.CompareTo(CH_8) == 0)
				{
					radio_in8.Checked = true;
				}
				else if (str.CompareTo(CH_16) == 0)
				{
					radio_in16.Checked = true;
				}
				else if (str.CompareTo(CH_24) == 0)
				{
					radio_in24.Checked = true;
				}
				else if (str.CompareTo(CH_32) == 0)
				{
					radio_in32.Checked = true;
				}
				else if (str.CompareTo(CH_64) == 0)
				{
					radio_in64.Checked = true;
				}
			}

			if (info.Ditail.ContainsKey("output"))
			{
				String str = info.Ditail["output"];


				if (str.CompareTo(CH_2) == 0)
				{
					radio_out2.Checked = true;
				}
				else if (str.CompareTo(CH_4) == 0)
				{
					radio_out4.Checked = true;
				}
				else if (str.CompareTo(CH_8) == 0)
				{
					radio_out8.Checked = true;
				}
				else if (str.CompareTo(CH_16) == 0)
				{
					radio_out16.Checked = true;
				}
				else if (str.CompareTo(CH_24) == 0)
				{
					radio_out24.Checked = true;
				}
				else if (str.CompareTo(CH_32) == 0)
				{
					radio_out32.Checked = true;
				}
				else if (str.CompareTo(CH_64) == 0)
				{
					radio_out64.Checked = true;
				}
			}


			return true;
		}

		private String GetInput()
		{
			     // Returns the channel string of the checked input button, or null if none is
			     // checked.
			     if (radio_in2.Checked)				{ return CH_2; }
			else if (radio_in4.Checked)				{ return CH_4; }
			else if (radio_in8.Checked)				{ return CH_8; }
			else if (radio_in16.Checked)			{ return CH_16; }
			else if (radio_in24.Checked)			{ return CH_24; }
			else if (radio_in32.Checked)			{ return CH_32; }
			else if (radio_in64.Checked)			{ return CH_64; }

			return null;
		}

		private String GetOutput()
		{
			     if (radio_out2.Checked)			{ return CH_2; }
			else if (radio_out4.Checked)			{ return CH_4; }
			else if (radio_out8.Checked)			{ return CH_8; }
			else if (radio_out16.Checked)			{ return CH_16; }
			else if (radio_out24.Checked)			{ return CH_24; }
			else if (radio_out32.Checked)			{ return CH_32; }
			else if (radio_out64.Checked)			{ return CH_64; }

			return null;
		}


		//================================================
		//================================================
		//================================================
		#region ★ ObjectInsertInterface

		public String GetComponentName()
		{
			// not null

				String name = "";

				// String == compares values, so the selection matches a component whose Ditail
				// holds the same text. A matching component without a "name" entry does not stop
				// the loop, so a later match may still supply the name; with no match the result
				// stays empty.
				foreach (Component c in m_category.Components)
				{
					Dictionary<String, String> ditail = c.Ditail;


					if ((ditail != null) && ditail.ContainsKey("input") && ditail.ContainsKey("output"))
					{
						if ((GetInput() == ditail["input"]) && (GetOutput() == ditail["output"]))
						{
							if (ditail.ContainsKey("name"))
							{
								name = ditail["name"];
								break;
							}
						}
					}
				}

			return name;
		}


		public Component GetComponent()
		{
			Component ret = null;


			// Returns the first component whose input and output both equal the current selection,
			// or null when none does. Components missing either key are skipped.
			foreach (Component c in m_category.Components)
			{
				Dictionary<String, String> ditail = c.Ditail;


				if ((ditail != null) && ditail.ContainsKey("input") && ditail.ContainsKey("output"))
				{
					String input = GetInput();
					String output = GetOutput();

					if ((input == ditail["input"]) && (output == ditail["output"]))
					{
						ret = c;

						break;
					}
				}
			}


			return ret;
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
		/// The IN row sits in panel2 at the top and the OUT row in panel1 below it. Keeping them in
		/// separate panels is what lets one input button and one output button be checked at the
		/// same time.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this.radio_in32 = new System.Windows.Forms.RadioButton();
			this.radio_in64 = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.radio_in24 = new System.Windows.Forms.RadioButton();
			this.radio_in2 = new System.Windows.Forms.RadioButton();
			this.radio_in8 = new System.Windows.Forms.RadioButton();
			this.radio_in4 = new System.Windows.Forms.RadioButton();
			this.radio_in16 = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radio_out64 = new System.Windows.Forms.RadioButton();
			this.radio_out32 = new System.Windows.Forms.RadioButton();
			this.radio_out24 = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.radio_out8 = new System.Windows.Forms.RadioButton();
			this.radio_out16 = new System.Windows.Forms.RadioButton();
			this.radio_out4 = new System.Windows.Forms.RadioButton();
			this.radio_out2 = new System.Windows.Forms.RadioButton();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.radio_in32);
			this.panel2.Controls.Add(this.radio_in64);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.radio_in24);
			this.panel2.Controls.Add(this.radio_in2);
			this.panel2.Controls.Add(this.radio_in8);
			this.panel2.Controls.Add(this.radio_in4);
			this.panel2.Controls.Add(this.radio_in16);
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Margin = new System.Windows.Forms.Padding(2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(250, 50);
			this.panel2.TabIndex = 1;
			// 
			// radio_in32
			// 
			this.radio_in32.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in32.Location = new System.Drawing.Point(176, 12);
			this.radio_in32.Name = "radio_in32";
			this.radio_in32.Size = new System.Drawing.Size(28, 24);
			this.radio_in32.TabIndex = 6;
			this.radio_in32.TabStop = true;
            this.radio_in32.Text = "32";
			this.radio_in32.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in32.UseVisualStyleBackColor = true;
			// 
			// radio_in64
			// 
			this.radio_in64.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in64.Location = new System.Drawing.Point(204, 12);
			this.radio_in64.Name = "radio_in64";
			this.radio_in64.Size = new System.Drawing.Size(28, 24);
			this.radio_in64.TabIndex = 7;
			this.radio_in64.TabStop = true;
            this.radio_in64.Text = "64";
			this.radio_in64.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in64.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(28, 12);
			this.label1.TabIndex = 41;
			this.label1.Text = "IN";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// radio_in24
			// 
			this.radio_in24.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in24.Location = new System.Drawing.Point(148, 12);
			this.radio_in24.Name = "radio_in24";
			this.radio_in24.Size = new System.Drawing.Size(28, 24);
			this.radio_in24.TabIndex = 5;
			this.radio_in24.TabStop = true;
            this.radio_in24.Text = "24";
			this.radio_in24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in24.UseVisualStyleBackColor = true;
			// 
			// radio_in2
			// 
			this.radio_in2.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in2.Location = new System.Drawing.Point(36, 12);
			this.radio_in2.Name = "radio_in2";
			this.radio_in2.Size = new System.Drawing.Size(28, 24);
			this.radio_in2.TabIndex = 1;
			this.radio_in2.TabStop = true;
			this.radio_in2.Text = "2";
			this.radio_in2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in2.UseVisualStyleBackColor = true;
			// 
			// radio_in8
			// 
			this.radio_in8.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in8.Location = new System.Drawing.Point(92, 12);
			this.radio_in8.Name = "radio_in8";
			this.radio_in8.Size = new System.Drawing.Size(28, 24);
			this.radio_in8.TabIndex = 3;
			this.radio_in8.TabStop = true;
			this.radio_in8.Text = "8";
			this.radio_in8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in8.UseVisualStyleBackColor = true;
			// 
			// radio_in4
			// 
			this.radio_in4.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in4.Location = new System.Drawing.Point(64, 12);
			this.radio_in4.Name = "radio_in4";
			this.radio_in4.Size = new System.Drawing.Size(28, 24);
			this.radio_in4.TabIndex = 2;
			this.radio_in4.TabStop = true;
			this.radio_in4.Text = "4";
			this.radio_in4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in4.UseVisualStyleBackColor = true;
			// 
			// radio_in16
			// 
			this.radio_in16.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_in16.Location = new System.Drawing.Point(120, 12);
			this.radio_in16.Name = "radio_in16";
			this.radio_in16.Size = new System.Drawing.Size(28, 24);
			this.radio_in16.TabIndex = 4;
			this.radio_in16.TabStop = true;
            this.radio_in16.Text = "16";
			this.radio_in16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_in16.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radio_out64);
			this.panel1.Controls.Add(this.radio_out32);
			this.panel1.Controls.Add(this.radio_out24);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.radio_out8);
			this.panel1.Controls.Add(this.radio_out16);
			this.panel1.Controls.Add(this.radio_out4);
			this.panel1.Controls.Add(this.radio_out2);
			this.panel1.Location = new System.Drawing.Point(0, 50);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(250, 50);
			this.panel1.TabIndex = 2;
			// 
			// radio_out64
			// 
			this.radio_out64.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out64.Location = new System.Drawing.Point(204, 12);
			this.radio_out64.Name = "radio_out64";
			this.radio_out64.Size = new System.Drawing.Size(28, 24);
			this.radio_out64.TabIndex = 7;
			this.radio_out64.TabStop = true;
            this.radio_out64.Text = "64";
			this.radio_out64.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out64.UseVisualStyleBackColor = true;
			// 
			// radio_out32
			// 
			this.radio_out32.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out32.Location = new System.Drawing.Point(176, 12);
			this.radio_out32.Name = "radio_out32";
			this.radio_out32.Size = new System.Drawing.Size(28, 24);
			this.radio_out32.TabIndex = 6;
			this.radio_out32.TabStop = true;
            this.radio_out32.Text = "32";
			this.radio_out32.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out32.UseVisualStyleBackColor = true;
			// 
			// radio_out24
			// 
			this.radio_out24.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out24.Location = new System.Drawing.Point(148, 12);
			this.radio_out24.Name = "radio_out24";
			this.radio_out24.Size = new System.Drawing.Size(28, 24);
			this.radio_out24.TabIndex = 5;
			this.radio_out24.TabStop = true;
            this.radio_out24.Text = "24";
			this.radio_out24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out24.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(28, 12);
			this.label2.TabIndex = 33;
			this.label2.Text = "OUT";
			// 
			// radio_out8
			// 
			this.radio_out8.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out8.Location = new System.Drawing.Point(92, 12);
			this.radio_out8.Name = "radio_out8";
			this.radio_out8.Size = new System.Drawing.Size(28, 24);
			this.radio_out8.TabIndex = 3;
			this.radio_out8.TabStop = true;
			this.radio_out8.Text = "8";
			this.radio_out8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out8.UseVisualStyleBackColor = true;
			// 
			// radio_out16
			// 
			this.radio_out16.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out16.Location = new System.Drawing.Point(120, 12);
			this.radio_out16.Name = "radio_out16";
			this.radio_out16.Size = new System.Drawing.Size(28, 24);
			this.radio_out16.TabIndex = 4;
			this.radio_out16.TabStop = true;
            this.radio_out16.Text = "16";
			this.radio_out16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out16.UseVisualStyleBackColor = true;
			// 
			// radio_out4
			// 
			this.radio_out4.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out4.Location = new System.Drawing.Point(64, 12);
			this.radio_out4.Name = "radio_out4";
			this.radio_out4.Size = new System.Drawing.Size(28, 24);
			this.radio_out4.TabIndex = 2;
			this.radio_out4.TabStop = true;
			this.radio_out4.Text = "4";
			this.radio_out4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out4.UseVisualStyleBackColor = true;
			// 
			// radio_out2
			// 
			this.radio_out2.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_out2.Location = new System.Drawing.Point(36, 12);
			this.radio_out2.Name = "radio_out2";
			this.radio_out2.Size = new System.Drawing.Size(28, 24);
			this.radio_out2.TabIndex = 1;
			this.radio_out2.TabStop = true;
			this.radio_out2.Text = "2";
			this.radio_out2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_out2.UseVisualStyleBackColor = true;
			// 
			// ObjectInsertRouter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "ObjectInsertMatrixMixer";
			this.Size = new System.Drawing.Size(250, 100);
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
