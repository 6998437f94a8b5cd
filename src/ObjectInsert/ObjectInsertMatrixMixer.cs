/*
 * A WinForms user control that lets the user pick an input and an output channel count, from 2 to
 * 64, on two rows of button-style radio buttons and then finds the matching component in a
 * category. On construction both rows default to 2, and then the counts stored in the "input" and
 * "output" detail entries of the given component, or of the category's chosen one, are
 * preselected. GetComponent and GetComponentName later scan the category's components for the
 * first whose detail strings equal the selected counts. Selection and lookup work through the
 * radio button state and m_category.
 */
namespace Designer.ObjectInsert
{
    using Designer.Memory;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class ObjectInsertMatrixMixer : UserControl, ObjectInsertInterface
    {
        /// <summary>
        /// Channel counts are kept as strings because they are compared directly with the string
        /// values in a component's Ditail dictionary. They also match the text shown on the
        /// buttons.
        /// </summary>
        private const string CH_16 = "16";
        private const string CH_2 = "2";
        private const string CH_24 = "24";
        private const string CH_32 = "32";
        private const string CH_4 = "4";
        private const string CH_40 = "40";
        private const string CH_48 = "48";
        private const string CH_56 = "56";
        private const string CH_64 = "64";
        private const string CH_8 = "8";
        private System.ComponentModel.IContainer components;
        private ObjectInsertDialog.CALL_TYPE m_callType;
        private Category m_category;
        /// <summary>
        /// Component whose details preselect the buttons. It stays null with the first constructor,
        /// and Initialize then picks one from the category.
        /// </summary>
        private Component m_component;
        private Label label1;
        private Label label2;
        private Panel panel1;
        private Panel panel2;
        private RadioButton radio_in16;
        private RadioButton radio_in2;
        private RadioButton radio_in24;
        private RadioButton radio_in32;
        private RadioButton radio_in4;
        private RadioButton radio_in40;
        private RadioButton radio_in48;
        private RadioButton radio_in56;
        private RadioButton radio_in64;
        private RadioButton radio_in8;
        private RadioButton radio_out16;
        private RadioButton radio_out2;
        private RadioButton radio_out24;
        private RadioButton radio_out32;
        private RadioButton radio_out4;
        private RadioButton radio_out40;
        private RadioButton radio_out48;
        private RadioButton radio_out56;
        private RadioButton radio_out64;
        private RadioButton radio_out8;

        /// <summary>
        /// InitializeComponent must run before Initialize, because Initialize sets Checked on radio
        /// buttons that only exist once InitializeComponent has created them.
        /// </summary>
        public ObjectInsertMatrixMixer(Category category, ObjectInsertDialog.CALL_TYPE type)
        {
            this.InitializeComponent();
            this.m_category = category;
            this.m_callType = type;
            this.Initialize();
        }

        public ObjectInsertMatrixMixer(Category category, Component component, ObjectInsertDialog.CALL_TYPE type)
        {
            this.InitializeComponent();
            this.m_category = category;
            this.m_component = component;
            this.m_callType = type;
            this.Initialize();
        }

        /// <summary>
        /// Returns false, leaving the 2-in/2-out default, when there is no category, no component,
        /// or no Ditail. The constructors ignore the result.
        /// </summary>
        private bool Initialize()
        {
            // The defaults are set before any check, so every early return and every unrecognised
            // detail value still leaves one button checked per row. Checking another button in the
            // same panel later unchecks these.
            this.radio_in2.Checked = true;
            this.radio_out2.Checked = true;
            if (this.m_category == null)
            {
                return false;
            }
            if (this.m_category.Components == null)
            {
                return false;
            }
            if (this.m_category.Components.Count <= 0)
            {
                return false;
            }
            Component current = null;
            if (this.m_component != null)
            {
                current = this.m_component;
            }
            else
            {
                // Starts from the first component and replaces it with the one whose ID equals
                // Category.Current. Example: with IDs A, B, C and Current = B, the result is B; if
                // Current matches none, the result stays A.
                foreach (Component component2 in this.m_category.Components)
                {
                    if (current == null)
                    {
                        current = component2;
                    }
                    if (component2.ID == this.m_category.Current)
                    {
                        current = component2;
                        break;
                    }
                }
            }
            if (current == null)
            {
                return false;
            }
            if (current.Ditail == null)
            {
                return false;
            }
            // Without an "input" key the input row keeps its default of 2.
            if (current.Ditail.ContainsKey("input"))
            {
                // CompareTo returning 0 means the strings are equal. A value outside the ten
                // counts, such as "12" or " 8", matches no branch and leaves 2 checked.
                string inputChannels = current.Ditail["input"];
                if (inputChannels.CompareTo(CH_2) == 0)
                {
                    this.radio_in2.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_4) == 0)
                {
                    this.radio_in4.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_8) == 0)
                {
                    this.radio_in8.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_16) == 0)
                {
                    this.radio_in16.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_24) == 0)
                {
                    this.radio_in24.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_32) == 0)
                {
                    this.radio_in32.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_40) == 0)
                {
                    this.radio_in40.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_48) == 0)
                {
                    this.radio_in48.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_56) == 0)
                {
                    this.radio_in56.Checked = true;
                }
                else if (inputChannels.CompareTo(CH_64) == 0)
                {
                    this.radio_in64.Checked = true;
                }
            }
            // Output is handled on its own. Its buttons sit in panel1, so checking one does not
            // disturb the input row in panel2.
            if (current.Ditail.ContainsKey("output"))
            {
                string outputChannels = current.Ditail["output"];
                if (outputChannels.CompareTo(CH_2) == 0)
                {
                    this.radio_out2.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_4) == 0)
                {
                    this.radio_out4.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_8) == 0)
                {
                    this.radio_out8.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_16) == 0)
                {
                    this.radio_out16.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_24) == 0)
                {
                    this.radio_out24.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_32) == 0)
                {
                    this.radio_out32.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_40) == 0)
                {
                    this.radio_out40.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_48) == 0)
                {
                    this.radio_out48.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_56) == 0)
                {
                    this.radio_out56.Checked = true;
                }
                else if (outputChannels.CompareTo(CH_64) == 0)
                {
                    this.radio_out64.Checked = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests the input buttons from 2 up to 64 and returns the constant of the first checked
        /// one, or null when none is checked.
        /// </summary>
        private string GetInput()
        {
            if (this.radio_in2.Checked)
            {
                return CH_2;
            }
            if (this.radio_in4.Checked)
            {
                return CH_4;
            }
            if (this.radio_in8.Checked)
            {
                return CH_8;
            }
            if (this.radio_in16.Checked)
            {
                return CH_16;
            }
            if (this.radio_in24.Checked)
            {
                return CH_24;
            }
            if (this.radio_in32.Checked)
            {
                return CH_32;
            }
            if (this.radio_in40.Checked)
            {
                return CH_40;
            }
            if (this.radio_in48.Checked)
            {
                return CH_48;
            }
            if (this.radio_in56.Checked)
            {
                return CH_56;
            }
            if (this.radio_in64.Checked)
            {
                return CH_64;
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetInput for the output row. Its result is compared with a component's
        /// "output" entry.
        /// </summary>
        private string GetOutput()
        {
            if (this.radio_out2.Checked)
            {
                return CH_2;
            }
            if (this.radio_out4.Checked)
            {
                return CH_4;
            }
            if (this.radio_out8.Checked)
            {
                return CH_8;
            }
            if (this.radio_out16.Checked)
            {
                return CH_16;
            }
            if (this.radio_out24.Checked)
            {
                return CH_24;
            }
            if (this.radio_out32.Checked)
            {
                return CH_32;
            }
            if (this.radio_out40.Checked)
            {
                return CH_40;
            }
            if (this.radio_out48.Checked)
            {
                return CH_48;
            }
            if (this.radio_out56.Checked)
            {
                return CH_56;
            }
            if (this.radio_out64.Checked)
            {
                return CH_64;
            }
            return null;
        }

        /// <summary>
        /// Returns the "name" entry of the first component whose "input" and "output" equal the
        /// current selections. It returns an empty string when nothing matches. A component that
        /// matches but has no "name" key is skipped and the search goes on. Example: with IN 8 and
        /// OUT 16 selected, the first component whose Ditail holds input "8", output "16" and a
        /// name supplies the result.
        /// </summary>
        public string GetComponentName()
        {
            string str = "";
            foreach (Component component in this.m_category.Components)
            {
                Dictionary<string, string> ditail = component.Ditail;
                // String == compares values, so detail strings loaded from elsewhere still match
                // the constants.
                if (((ditail != null) && ditail.ContainsKey("input")) && (ditail.ContainsKey("output") && (this.GetInput() == ditail["input"])) && ((this.GetOutput() == ditail["output"]) && ditail.ContainsKey("name")))
                {
                    str = ditail["name"];
                    break;
                }
            }
            return str;
        }

        /// <summary>
        /// Uses the same match as GetComponentName but does not require a "name" key. It can
        /// therefore return a component that GetComponentName passes over. It returns null when
        /// nothing matches.
        /// </summary>
        public Component GetComponent()
        {
            Component component = null;
            foreach (Component component2 in this.m_category.Components)
            {
                Dictionary<string, string> ditail = component2.Ditail;
                if (((ditail != null) && ditail.ContainsKey("input")) && ((ditail.ContainsKey("output") && (this.GetInput() == ditail["input"])) && (this.GetOutput() == ditail["output"])))
                {
                    component = component2;
                    break;
                }
            }
            return component;
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose (disposing true), then
        /// the base class releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two 336x50 panels stacked vertically: inputs at y 0 and outputs at y 50, inside a
        /// 336x100 control. Because each row has its own panel, radio exclusivity applies per row.
        /// The buttons are 28 pixels wide and placed at x = 36 + 28·k. For example, "2" sits at 36,
        /// "40" at 204 and "64" at 288, with the IN/OUT label to their left at x 8.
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
            this.radio_in40 = new System.Windows.Forms.RadioButton();
            this.radio_in48 = new System.Windows.Forms.RadioButton();
            this.radio_in56 = new System.Windows.Forms.RadioButton();
            this.radio_out56 = new System.Windows.Forms.RadioButton();
            this.radio_out48 = new System.Windows.Forms.RadioButton();
            this.radio_out40 = new System.Windows.Forms.RadioButton();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radio_in56);
            this.panel2.Controls.Add(this.radio_in48);
            this.panel2.Controls.Add(this.radio_in40);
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
            this.panel2.Size = new System.Drawing.Size(336, 50);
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
            this.radio_in64.Location = new System.Drawing.Point(288, 12);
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
            this.panel1.Controls.Add(this.radio_out56);
            this.panel1.Controls.Add(this.radio_out48);
            this.panel1.Controls.Add(this.radio_out40);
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
            this.panel1.Size = new System.Drawing.Size(336, 50);
            this.panel1.TabIndex = 2;
            // 
            // radio_out64
            // 
            this.radio_out64.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_out64.Location = new System.Drawing.Point(288, 12);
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
            // radio_in40
            // 
            this.radio_in40.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_in40.Location = new System.Drawing.Point(204, 12);
            this.radio_in40.Name = "radio_in40";
            this.radio_in40.Size = new System.Drawing.Size(28, 24);
            this.radio_in40.TabIndex = 42;
            this.radio_in40.TabStop = true;
            this.radio_in40.Text = "40";
            this.radio_in40.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_in40.UseVisualStyleBackColor = true;
            // 
            // radio_in48
            // 
            this.radio_in48.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_in48.Location = new System.Drawing.Point(232, 12);
            this.radio_in48.Name = "radio_in48";
            this.radio_in48.Size = new System.Drawing.Size(28, 24);
            this.radio_in48.TabIndex = 43;
            this.radio_in48.TabStop = true;
            this.radio_in48.Text = "48";
            this.radio_in48.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_in48.UseVisualStyleBackColor = true;
            // 
            // radio_in56
            // 
            this.radio_in56.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_in56.Location = new System.Drawing.Point(260, 12);
            this.radio_in56.Name = "radio_in56";
            this.radio_in56.Size = new System.Drawing.Size(28, 24);
            this.radio_in56.TabIndex = 44;
            this.radio_in56.TabStop = true;
            this.radio_in56.Text = "56";
            this.radio_in56.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_in56.UseVisualStyleBackColor = true;
            // 
            // radio_out56
            // 
            this.radio_out56.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_out56.Location = new System.Drawing.Point(260, 12);
            this.radio_out56.Name = "radio_out56";
            this.radio_out56.Size = new System.Drawing.Size(28, 24);
            this.radio_out56.TabIndex = 47;
            this.radio_out56.TabStop = true;
            this.radio_out56.Text = "56";
            this.radio_out56.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_out56.UseVisualStyleBackColor = true;
            // 
            // radio_out48
            // 
            this.radio_out48.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_out48.Location = new System.Drawing.Point(232, 12);
            this.radio_out48.Name = "radio_out48";
            this.radio_out48.Size = new System.Drawing.Size(28, 24);
            this.radio_out48.TabIndex = 46;
            this.radio_out48.TabStop = true;
            this.radio_out48.Text = "48";
            this.radio_out48.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_out48.UseVisualStyleBackColor = true;
            // 
            // radio_out40
            // 
            this.radio_out40.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_out40.Location = new System.Drawing.Point(204, 12);
            this.radio_out40.Name = "radio_out40";
            this.radio_out40.Size = new System.Drawing.Size(28, 24);
            this.radio_out40.TabIndex = 45;
            this.radio_out40.TabStop = true;
            this.radio_out40.Text = "40";
            this.radio_out40.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_out40.UseVisualStyleBackColor = true;
            // 
            // ObjectInsertMatrixMixer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ObjectInsertMatrixMixer";
            this.Size = new System.Drawing.Size(336, 100);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
