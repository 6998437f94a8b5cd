/*
 * A settings control for inserting a fader, where the user picks one of seven channel counts (1,
 * 2, 4, 8, 16, 24, 32) on button-style radio buttons. The constructors build the controls, store
 * the category and optional component, then call Initialize to preselect the button matching a
 * component's "channel" entry. Afterwards, GetChannel turns the checked button into its channel
 * string, and GetComponentName and GetComponent use that string to find matching components in the
 * category. InitializeComponent must run before Initialize, because Initialize sets the radio
 * buttons it creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Designer.ObjectInsert
{
    public class ObjectInsertFader : System.Windows.Forms.UserControl, ObjectInsertInterface
    {
        /// <summary>
        /// These strings are compared by value with each component's "channel" entry, so they must
        /// match the stored text exactly; "08" would not match "8".
        /// </summary>
        private const string CH_1 = "1";
        private const string CH_2 = "2";
        private const string CH_4 = "4";
        private const string CH_8 = "8";
        private const string CH_16 = "16";
        private const string CH_24 = "24";
        private const string CH_32 = "32";

        private Designer.Memory.Category m_category;
        private Designer.Memory.Component m_component;
        private ObjectInsertDialog.CALL_TYPE m_callType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton radio_ch4;
        private System.Windows.Forms.RadioButton radio_ch2;
        private System.Windows.Forms.RadioButton radio_ch1;
        private System.Windows.Forms.RadioButton radio_ch8;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radio_ch32;
        private System.Windows.Forms.RadioButton radio_ch24;
        private System.Windows.Forms.RadioButton radio_ch16;


        
        /// <summary>
        /// With no component given, Initialize falls back to the category's current component, or
        /// to its first one.
        /// </summary>
        public ObjectInsertFader(Designer.Memory.Category category, ObjectInsertDialog.CALL_TYPE type)
        {
            InitializeComponent();

            m_category = category;

            m_callType = type;
            
            Initialize();
        }
        
        public ObjectInsertFader(Designer.Memory.Category category, Designer.Memory.Component component, ObjectInsertDialog.CALL_TYPE type)
        {
            InitializeComponent();

            m_category = category;
            m_component = component;
            m_callType = type;
            
            Initialize();
        }
        
        /// <summary>
        /// Returns false, leaving channel 1 selected, when there is no category, no components, no
        /// chosen component or no detail dictionary.
        /// </summary>
        private bool Initialize()
        {
            // Checked first so that a button is selected even when one of the early returns below
            // is taken.
            radio_ch1.Checked = true;
            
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

            Designer.Memory.Component comp = null;

            if (m_component != null)
            {
                comp = m_component;
            }
            else
            {
                // The first component is kept as a fallback and is replaced by the one whose ID
                // equals Current. For example, with IDs 5 and 7 and Current 7, component 7 is
                // chosen; with Current 9, component 5 is chosen.
                foreach (Designer.Memory.Component c in m_category.Components)
                {
                    if (comp == null)
                    {
                        comp = c;
                    }

                    if (c.ID == m_category.Current)
                    {
                        comp = c;
                        break;
                    }
                }
            }

            if (comp == null)
            {
                return false;
            }

            if (comp.Ditail == null)
            {
                return false;
            }
            
            string channel = "";

            // A channel value outside the seven known strings, such as "3", leaves channel 1
            // selected.
            if (comp.Ditail.ContainsKey("channel"))
            {
                channel = comp.Ditail["channel"];

                if(channel.CompareTo("1") == 0) radio_ch1.Checked = true;
                else if (channel.CompareTo("2") == 0) radio_ch2.Checked = true;
                else if (channel.CompareTo("4") == 0) radio_ch4.Checked = true;
                else if (channel.CompareTo("8") == 0) radio_ch8.Checked = true;
                else if (channel.CompareTo("16") == 0) radio_ch16.Checked = true;
                else if (channel.CompareTo("24") == 0) radio_ch24.Checked = true;
                else if (channel.CompareTo("32") == 0) radio_ch32.Checked = true;
            }

            return true;
        }

        /// <summary>
        /// Radio buttons in the same container exclude each other, so at most one branch matches.
        /// The null result arises only if no button is checked.
        /// </summary>
        private string GetChannel()
        {
            if (radio_ch1.Checked == true)
            {
                return CH_1;
            }
            else if (radio_ch2.Checked == true)
            {
                return CH_2;
            }
            else if (radio_ch4.Checked == true)
            {
                return CH_4;
            }
            else if (radio_ch8.Checked == true)
            {
                return CH_8;
            }
            else if (radio_ch16.Checked == true)
            {
                return CH_16;
            }
            else if (radio_ch24.Checked == true)
            {
                return CH_24;
            }
            else if (radio_ch32.Checked == true)
            {
                return CH_32;
            }

            return null;
        }

        /// <summary>
        /// Returns the "name" of the first component whose channel equals the selected one.
        /// Components on that channel that have no "name" entry are skipped, so a later one can
        /// supply the name. If nothing matches, the result is an empty string.
        /// </summary>
        public string GetComponentName()
        {
            string name = "";
            
            foreach (Designer.Memory.Component comp in m_category.Components)
            {
                Dictionary<string, string> dic = comp.Ditail;

                if (dic == null)
                {
                    continue;
                }
                
                if (dic.ContainsKey("channel") == false)
                {
                    continue;
                }

                // String != compares contents in C#, not references, so a component's "16" matches
                // CH_16.
                if (GetChannel() != dic["channel"])
                {
                    continue;
                }

                if (dic.ContainsKey("name") == false)
                {
                    continue;
                }

                name = dic["name"];
                break;
            }

            return name;

        }

        /// <summary>
        /// Unlike GetComponentName, this loop has no break, so the last component on the selected
        /// channel is returned. The result is null when none matches.
        /// </summary>
        public Designer.Memory.Component GetComponent()
        {
            Designer.Memory.Component _comp = null;

            foreach (Designer.Memory.Component comp in m_category.Components)
            {
                Dictionary<string, string> dic = comp.Ditail;

                if (dic == null)
                {
                    continue;
                }

                if (dic.ContainsKey("channel") == false)
                {
                    continue;
                }

                if (GetChannel() != dic["channel"])
                {
                    continue;
                }

                _comp = comp;
            }

            return _comp;
        }
        
        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, then lets the
        /// base control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.radio_ch32 = new System.Windows.Forms.RadioButton();
            this.radio_ch24 = new System.Windows.Forms.RadioButton();
            this.radio_ch16 = new System.Windows.Forms.RadioButton();
            this.radio_ch8 = new System.Windows.Forms.RadioButton();
            this.radio_ch4 = new System.Windows.Forms.RadioButton();
            this.radio_ch2 = new System.Windows.Forms.RadioButton();
            this.radio_ch1 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 20);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 12);
            this.label1.TabIndex = 29;
            this.label1.Text = "CH";
            // 
            // radio_ch32
            // 
            this.radio_ch32.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch32.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch32.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch32.Location = new System.Drawing.Point(200, 12);
            this.radio_ch32.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch32.Name = "radio_ch32";
            this.radio_ch32.Size = new System.Drawing.Size(28, 24);
            this.radio_ch32.TabIndex = 7;
            this.radio_ch32.TabStop = true;
            this.radio_ch32.Text = "32";
            this.radio_ch32.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch32.UseVisualStyleBackColor = true;
            // 
            // radio_ch24
            // 
            this.radio_ch24.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch24.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch24.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch24.Location = new System.Drawing.Point(172, 12);
            this.radio_ch24.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch24.Name = "radio_ch24";
            this.radio_ch24.Size = new System.Drawing.Size(28, 24);
            this.radio_ch24.TabIndex = 6;
            this.radio_ch24.TabStop = true;
            this.radio_ch24.Text = "24";
            this.radio_ch24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch24.UseVisualStyleBackColor = true;
            // 
            // radio_ch16
            // 
            this.radio_ch16.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch16.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch16.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch16.Location = new System.Drawing.Point(144, 12);
            this.radio_ch16.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch16.Name = "radio_ch16";
            this.radio_ch16.Size = new System.Drawing.Size(28, 24);
            this.radio_ch16.TabIndex = 5;
            this.radio_ch16.TabStop = true;
            this.radio_ch16.Text = "16";
            this.radio_ch16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch16.UseVisualStyleBackColor = true;
            // 
            // radio_ch8
            // 
            this.radio_ch8.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch8.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch8.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch8.Location = new System.Drawing.Point(116, 12);
            this.radio_ch8.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch8.Name = "radio_ch8";
            this.radio_ch8.Size = new System.Drawing.Size(28, 24);
            this.radio_ch8.TabIndex = 4;
            this.radio_ch8.TabStop = true;
            this.radio_ch8.Text = "8";
            this.radio_ch8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch8.UseVisualStyleBackColor = true;
            // 
            // radio_ch4
            // 
            this.radio_ch4.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch4.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch4.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch4.Location = new System.Drawing.Point(88, 12);
            this.radio_ch4.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch4.Name = "radio_ch4";
            this.radio_ch4.Size = new System.Drawing.Size(28, 24);
            this.radio_ch4.TabIndex = 3;
            this.radio_ch4.TabStop = true;
            this.radio_ch4.Text = "4";
            this.radio_ch4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch4.UseVisualStyleBackColor = true;
            // 
            // radio_ch2
            // 
            this.radio_ch2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch2.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch2.Location = new System.Drawing.Point(60, 12);
            this.radio_ch2.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch2.Name = "radio_ch2";
            this.radio_ch2.Size = new System.Drawing.Size(28, 24);
            this.radio_ch2.TabIndex = 2;
            this.radio_ch2.TabStop = true;
            this.radio_ch2.Text = "2";
            this.radio_ch2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch2.UseVisualStyleBackColor = true;
            // 
            // radio_ch1
            // 
            this.radio_ch1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_ch1.Font = new System.Drawing.Font("MS UI Gothic", 9F);
            this.radio_ch1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.radio_ch1.Location = new System.Drawing.Point(32, 12);
            this.radio_ch1.Margin = new System.Windows.Forms.Padding(2);
            this.radio_ch1.Name = "radio_ch1";
            this.radio_ch1.Size = new System.Drawing.Size(28, 24);
            this.radio_ch1.TabIndex = 1;
            this.radio_ch1.TabStop = true;
            this.radio_ch1.Text = "1";
            this.radio_ch1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_ch1.UseVisualStyleBackColor = true;
            // 
            // ObjectInsertFader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radio_ch32);
            this.Controls.Add(this.radio_ch24);
            this.Controls.Add(this.radio_ch16);
            this.Controls.Add(this.radio_ch8);
            this.Controls.Add(this.radio_ch4);
            this.Controls.Add(this.radio_ch2);
            this.Controls.Add(this.radio_ch1);
            this.Name = "ObjectInsertFader";
            this.Size = new System.Drawing.Size(250, 50);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
