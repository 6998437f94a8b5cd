/*
 * Presents a three-way size choice for one category and maps the checked button back to a
 * component of that category. On construction it picks a starting size from the component being
 * edited, or else from the category's current entry. It then disables any size whose size_num,
 * added to the placed count stored under a fixed key, would exceed the category's limit. GetSize
 * turns the checked button into "Small", "Medium" or "Large", and GetComponentName and
 * GetComponent look up the first component whose "size" detail equals it. Initialize must run
 * after InitializeComponent because it writes to the radio buttons.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Memory;
using Designer.Properties;

namespace Designer.ObjectInsert
{
    /// <summary>
    /// Non-Gap ANC
    /// use For OmniMix TwinLT
    /// </summary>
    public class ObjectInsertNonGapANC : UserControl, ObjectInsertInterface
    {
        #region メンバー変数

        /// <summary>
        /// Category whose Components are searched on every lookup; the public getters expect it and
        /// its Components to be non-null.
        /// </summary>
        private Category m_category;
        /// <summary>
        /// Component being edited; it is null for a new placement, and Initialize then falls back
        /// to the category's own components.
        /// </summary>
        private Component m_component;
        private ObjectInsertDialog.CALL_TYPE m_callType;
        /// <summary>
        /// Placement counts keyed by ID string; it may be null, in which case no size button is
        /// disabled.
        /// </summary>
        private Dictionary<string, int> m_cptCountDict;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_band;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radio_short;
        private System.Windows.Forms.RadioButton radio_medium;
        private System.Windows.Forms.RadioButton radio_long;
        private System.Windows.Forms.TableLayoutPanel tlp_main;
        private System.Windows.Forms.Label lbl_information;

        #endregion


        #region 初期化 Initialize


        /// <summary>
        /// 初期化
        /// * Newボタンで、整備する場合
        /// </summary>
        /// <param name="category"></param>
        /// <param name="type"></param>
        /// <param name="cptCountDict"></param>
        public ObjectInsertNonGapANC(Category category, ObjectInsertDialog.CALL_TYPE type, Dictionary<string, int> cptCountDict)
        {
            // InitializeComponent comes first because Initialize sets the Checked and Enabled
            // state of the buttons it creates.
            InitializeComponent();
            m_category = category;
            m_callType = type;
            m_cptCountDict = cptCountDict;

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// * OMX上の、コンポーネントをダブルクリックして、整備する場合
        /// </summary>
        /// <param name="category"></param>
        /// <param name="component"></param>
        /// <param name="type"></param>
        /// <param name="cptCountDict"></param>
        public ObjectInsertNonGapANC(Category category, Component component, ObjectInsertDialog.CALL_TYPE type, Dictionary<string, int> cptCountDict)
        {
            InitializeComponent();
            m_category = category;
            m_component = component;
            m_callType = type;
            m_cptCountDict = cptCountDict;

            Initialize();
        }


        /// <summary>
        /// 初期化
        /// </summary>
        private bool Initialize()
        {
            // Short is checked before the guards, so a size is selected even when Initialize
            // returns false early.
            radio_short.Checked = true; //初期selected:Short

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

            lbl_information.Text = Resources.NONGAP_ANC_MAX_SIZE; //Size information

            Component component = null;
            //既存コンポーネント編集時
            if (m_component != null)
            {
                component = m_component;
            }
            else
            {
                // The first component serves as a fallback; a later one whose ID equals
                // m_category.Current replaces it and ends the loop.
                foreach (Component kbcomponent in m_category.Components)
                {
                    if (component == null)
                    {
                        component = kbcomponent;
                    }

                    if (kbcomponent.ID == m_category.Current)
                    {
                        component = kbcomponent;
                        break;
                    }
                }
            }

            // A component without details leaves Short selected and also skips the count filter
            // below.
            if (component == null || component.Ditail == null)
            {
                return false;
            }

            //defaultのコンポーネント
            string size;

            //defaultチェック
            if (component.Ditail.ContainsKey("size"))
            {
                // Any size value other than the three names leaves the Short button checked.
                size = component.Ditail["size"];
                if (size.CompareTo("Small") == 0)
                {
                    radio_short.Checked = true;
                }
                else if (size.CompareTo("Medium") == 0)
                {
                    radio_medium.Checked = true;
                }
                else if (size.CompareTo("Large") == 0)
                {
                    radio_long.Checked = true;
                }
            }

            //フィルタ
            if (m_cptCountDict != null && m_cptCountDict.ContainsKey("{99409886-0897-459B-A73C-91C492FAF6C8}"))
            {
                //現在のNon_gap_ANCの配置数を取得
                int nonGapcount = m_cptCountDict["{99409886-0897-459B-A73C-91C492FAF6C8}"];

                // Each component with a parsable size_num is tested on its own, e.g. with 14
                // placed, a size_num of 4 and a limit of 16, 14+4 = 18 > 16 disables that size's
                // button.
                foreach (Component item in m_category.Components)
                {
                    if (item.Ditail != null && item.Ditail.ContainsKey("size_num") && item.Ditail.ContainsKey("size"))
                    {
                        int num = 0;

                        // A size_num that is not an integer skips the test, so that size's button
                        // stays enabled.
                        if (int.TryParse(item.Ditail["size_num"], out num))
                        {
                            //配置数＋必要数>最大数の時
                            if (nonGapcount + num > m_category.GetLimitNum())
                            {
                                size = item.Ditail["size"];

                                //コンポーネントのサイズ
                                if (size.CompareTo("Small") == 0)
                                {
                                    // Disabling a button does not change which one is checked, so
                                    // the default chosen above can remain checked while disabled.
                                    radio_short.Enabled = false;
                                }
                                else if (size.CompareTo("Medium") == 0)
                                {
                                    radio_medium.Enabled = false;
                                }
                                else if (size.CompareTo("Large") == 0)
                                {
                                    radio_long.Enabled = false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }


        #endregion


        #region 状態取得 Get


        /// <summary>
        /// Mic Sizeを取得する
        /// </summary>
        private string GetSize()
        {
            // Stays empty when no button is checked, and then matches only a component whose size
            // detail is itself empty.
            string size = "";
            if (this.radio_short.Checked == true)
            {
                size = "Small";
            }
            else if (this.radio_medium.Checked == true)
            {
                size = "Medium";
            }
            else if (this.radio_long.Checked == true)
            {
                size = "Large";
            }

            return size;
        }


        /// <summary>
        /// 選択中のコンポーネント名を取得する
        /// </summary>
        public string GetComponentName()
        {
            // Takes the name of the first component that matches the size and has a name entry; a
            // matching component without a name is passed over, so the name can come from a
            // different component than GetComponent returns.
            string split = "";
            foreach (Component item in this.m_category.Components)
            {
                var Ditail = item.Ditail;
                if (Ditail != null && Ditail.ContainsKey("size") && this.GetSize() == Ditail["size"])
                {
                    if (Ditail.ContainsKey("name"))
                    {
                        split = Ditail["name"];
                        break;
                    }
                }
            }
            return split;
        }

        /// <summary>
        /// 選択中のコンポーネントを取得する
        /// </summary>
        public Component GetComponent()
        {
            // Returns the first component whose size detail equals the checked size, or null if
            // none matches; a name entry is not required here.
            Component component = null;
            foreach (Component item in this.m_category.Components)
            {
                var Ditail = item.Ditail;
                if (Ditail != null && Ditail.ContainsKey("size") && this.GetSize() == Ditail["size"])
                {
                    component = item;
                    break;
                }
            }
            return component;
        }

        #endregion


        #region ダイアログ構成 Dialog Component


        /// <summary>
        /// Disposes the designer container first, then lets the base control dispose its child
        /// controls.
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
        /// 
        /// 主にデザイナをいじる、ダイアログの構成
        /// 
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_band = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.radio_short = new System.Windows.Forms.RadioButton();
            this.radio_medium = new System.Windows.Forms.RadioButton();
            this.radio_long = new System.Windows.Forms.RadioButton();
            this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
            this.lbl_information = new System.Windows.Forms.Label();
            this.panel_band.SuspendLayout();
            this.tlp_main.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_band
            // 
            this.panel_band.Controls.Add(this.label1);
            this.panel_band.Controls.Add(this.radio_short);
            this.panel_band.Controls.Add(this.radio_medium);
            this.panel_band.Controls.Add(this.radio_long);
            this.panel_band.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_band.Location = new System.Drawing.Point(2, 2);
            this.panel_band.Margin = new System.Windows.Forms.Padding(2);
            this.panel_band.Name = "panel_band";
            this.panel_band.Size = new System.Drawing.Size(361, 46);
            this.panel_band.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "Room Reverberation";
            // 
            // radio_short
            // 
            this.radio_short.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_short.Location = new System.Drawing.Point(141, 13);
            this.radio_short.Name = "radio_short";
            this.radio_short.Size = new System.Drawing.Size(60, 24);
            this.radio_short.TabIndex = 1;
            this.radio_short.TabStop = true;
            this.radio_short.Tag = "7";
            this.radio_short.Text = "Short";
            this.radio_short.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_short.UseVisualStyleBackColor = true;
            // 
            // radio_medium
            // 
            this.radio_medium.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_medium.Location = new System.Drawing.Point(208, 13);
            this.radio_medium.Name = "radio_medium";
            this.radio_medium.Size = new System.Drawing.Size(60, 24);
            this.radio_medium.TabIndex = 2;
            this.radio_medium.TabStop = true;
            this.radio_medium.Tag = "15";
            this.radio_medium.Text = "Medium";
            this.radio_medium.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_medium.UseVisualStyleBackColor = true;
            // 
            // radio_long
            // 
            this.radio_long.Appearance = System.Windows.Forms.Appearance.Button;
            this.radio_long.Location = new System.Drawing.Point(276, 13);
            this.radio_long.Name = "radio_long";
            this.radio_long.Size = new System.Drawing.Size(60, 24);
            this.radio_long.TabIndex = 3;
            this.radio_long.TabStop = true;
            this.radio_long.Tag = "31";
            this.radio_long.Text = "Long";
            this.radio_long.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radio_long.UseVisualStyleBackColor = true;
            // 
            // tlp_main
            // 
            this.tlp_main.ColumnCount = 1;
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_main.Controls.Add(this.panel_band, 0, 0);
            this.tlp_main.Controls.Add(this.lbl_information, 0, 1);
            this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_main.Location = new System.Drawing.Point(0, 0);
            this.tlp_main.Name = "tlp_main";
            this.tlp_main.RowCount = 2;
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_main.Size = new System.Drawing.Size(365, 100);
            this.tlp_main.TabIndex = 16;
            // 
            // lbl_information
            // 
            this.lbl_information.AutoSize = true;
            this.lbl_information.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_information.Location = new System.Drawing.Point(1, 53);
            this.lbl_information.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.lbl_information.Name = "lbl_information";
            this.lbl_information.Size = new System.Drawing.Size(363, 46);
            this.lbl_information.TabIndex = 4;
            this.lbl_information.Text = "Maximum number of Non-Gap ANC components is 16.\r\nShort = 1 component, Medium= 2 " +
    "components, Long = 4 components.";
            // 
            // ObjectInsertNonGapANC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlp_main);
            this.Name = "ObjectInsertNonGapANC";
            this.Size = new System.Drawing.Size(365, 100);
            this.panel_band.ResumeLayout(false);
            this.panel_band.PerformLayout();
            this.tlp_main.ResumeLayout(false);
            this.tlp_main.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }


}
