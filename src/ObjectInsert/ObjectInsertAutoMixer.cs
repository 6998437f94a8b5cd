/*
 * A WinForms control for choosing a channel count from 2 to 24, using 23 radio buttons drawn as
 * push buttons. On construction it takes a component, either passed in or the category's current
 * one, and presets the button that matches the component's "channel" detail. In change-type mode
 * it also disables the channels below the source component's count and adds a wrapped info label
 * under the buttons, making the control taller. Later, GetComponentName and GetComponent read the
 * checked button and look up the category component whose "channel" detail matches that text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Designer.Memory;
using Designer.Properties;

namespace Designer.ObjectInsert
{
    /// <summary>
    /// Both ObjectInsertInterface methods work from the button that is checked when they are
    /// called, not from the component chosen at construction.
    /// </summary>
    public class ObjectInsertAutoMixer : UserControl, ObjectInsertInterface
    {
        /// <summary>channel指定</summary>
        private const string CH_2 = "2";
        private const string CH_3 = "3";
        private const string CH_4 = "4";
        private const string CH_5 = "5";
        private const string CH_6 = "6";
        private const string CH_7 = "7";
        private const string CH_8 = "8";
        private const string CH_9 = "9";
        private const string CH_10 = "10";
        private const string CH_11 = "11";
        private const string CH_12 = "12";
        private const string CH_13 = "13";
        private const string CH_14 = "14";
        private const string CH_15 = "15";
        private const string CH_16 = "16";
        private const string CH_17 = "17";
        private const string CH_18 = "18";
        private const string CH_19 = "19";
        private const string CH_20 = "20";
        private const string CH_21 = "21";
        private const string CH_22 = "22";
        private const string CH_23 = "23";
        private const string CH_24 = "24";

        /// <summary>
        /// 変更タイプ情報文表示のマージン
        /// </summary>
        private const int INFO_LABEL_MARGIN = 10;

        /// <summary>
        /// categoryオブジェクト
        /// </summary>
        Category m_category;

        /// <summary>
        /// 要素オブジェクト<para></para>
        /// nullの場合はcategory内の選択オブジェクトを使用<para></para>
        /// 変更用に指定する<para></para>
        /// </summary>
        Component m_component;

        /// <summary>
        /// コールタイプ
        /// </summary>
        ObjectInsertDialog.CALL_TYPE m_callType;

        /// <summary>
        /// radioButtonリスト
        /// </summary>
        List<RadioButton> m_radioList;

        /// <summary>
        /// Dispose only disposes this container when it is non-null, and nothing shown here assigns
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RadioButton radio_ch4;
        private RadioButton radio_ch3;
        private RadioButton radio_ch2;
        private Label label1;
        private RadioButton radio_ch7;
        private RadioButton radio_ch6;
        private RadioButton radio_ch16;
        private RadioButton radio_ch8;
        private RadioButton radio_ch5;
        private RadioButton radio_ch15;
        private RadioButton radio_ch14;
        private RadioButton radio_ch13;
        private RadioButton radio_ch12;
        private RadioButton radio_ch11;
        private RadioButton radio_ch10;
        private RadioButton radio_ch9;
        private RadioButton radio_ch17;
        private RadioButton radio_ch23;
        private RadioButton radio_ch22;
        private RadioButton radio_ch21;
        private RadioButton radio_ch20;
        private RadioButton radio_ch19;
        private RadioButton radio_ch18;
        private RadioButton radio_ch24;

        /// <summary>
        /// With no component given, Initialize falls back to the category's current selection.
        /// </summary>
        public ObjectInsertAutoMixer(Category category, ObjectInsertDialog.CALL_TYPE type)
        {
            // This must run before Initialize, which sets Checked and Enabled on the buttons
            // created here.
            InitializeComponent();
            m_category = category;
            m_callType = type;
            Initialize();
        }

        /// <summary>
        /// A non-null component here takes priority over the category's current selection when
        /// Initialize presets the button.
        /// </summary>
        public ObjectInsertAutoMixer(Category category, Component component, ObjectInsertDialog.CALL_TYPE type)
        {
            InitializeComponent();
            m_category = category;
            m_component = component;
            m_callType = type;
            Initialize();
        }

        /// <summary>
        /// Returns false when there is nothing to preset from, and true otherwise. Both
        /// constructors ignore the result, so a failed initialization just leaves the default
        /// selection.
        /// </summary>
        private bool Initialize()
        {
            // 初期化

            // 現在値
            radio_ch2.Checked = true;

            // Channel 2 is checked before these guards, so every early return still leaves a valid
            // default. On these three returns m_radioList has not been built yet.
            if(m_category == null)
            {
                return false;
            }

            if(m_category.Components == null)
            {
                return false;
            }

            if(m_category.Components.Count <= 0)
            {
                return false;
            }

            // radioButtonのリスト
            m_radioList = new List<RadioButton>()
            {
                radio_ch2,
                radio_ch3,
                radio_ch4,
                radio_ch5,
                radio_ch6,
                radio_ch7,
                radio_ch8,
                radio_ch9,
                radio_ch10,
                radio_ch11,
                radio_ch12,
                radio_ch13,
                radio_ch14,
                radio_ch15,
                radio_ch16,
                radio_ch17,
                radio_ch18,
                radio_ch19,
                radio_ch20,
                radio_ch21,
                radio_ch22,
                radio_ch23,
                radio_ch24
            };

            // 要素オブジェクト取得(編集、情報変更モード用)
            Component component = null;

            // The list above keeps channel order, so index i holds the button for channel i + 2;
            // the change-type loop depends on this.
            if(m_component != null)
            {
                // 要素オブジェクト直接指定あり
                component = m_component;
            }
            else
            {
                // 選択オブジェクトから取得
                foreach(Component tempComponent in m_category.Components)
                {
                    // The first component is kept as a fallback, so an unmatched Current still
                    // gives a component to preset from.
                    if(component == null)
                    {
                        // nullセーフ
                        component = tempComponent;
                    }

                    // A component whose ID equals Current replaces the fallback and ends the
                    // search.
                    if(tempComponent.ID == m_category.Current)
                    {
                        // 選択オブジェクトを確定
                        component = tempComponent;
                        break;
                    }
                }
            }

            // 値設定
            if((component == null) ||
               (component.Ditail == null))
            {
                // No change-type restrictions or info label are applied when the component has no
                // details.
                return false;
            }

            // 現在値
            if(component.Ditail.ContainsKey("channel"))
            {
                // Matching is exact and ordinal; a stored value such as "02" or " 5" hits no
                // branch and leaves channel 2 checked.
                string value = component.Ditail["channel"];
                if(value.CompareTo(CH_2) == 0)
                {
                    radio_ch2.Checked = true;
                }
                else if(value.CompareTo(CH_3) == 0)
                {
                    radio_ch3.Checked = true;
                }
                else if(value.CompareTo(CH_4) == 0)
                {
                    radio_ch4.Checked = true;
                }
                else if(value.CompareTo(CH_5) == 0)
                {
                    radio_ch5.Checked = true;
                }
                else if(value.CompareTo(CH_6) == 0)
                {
                    radio_ch6.Checked = true;
                }
                else if(value.CompareTo(CH_7) == 0)
                {
                    radio_ch7.Checked = true;
                }
                else if(value.CompareTo(CH_8) == 0)
                {
                    radio_ch8.Checked = true;
                }
                else if(value.CompareTo(CH_9) == 0)
                {
                    radio_ch9.Checked = true;
                }
                else if(value.CompareTo(CH_10) == 0)
                {
                    radio_ch10.Checked = true;
                }
                else if(value.CompareTo(CH_11) == 0)
                {
                    radio_ch11.Checked = true;
                }
                else if(value.CompareTo(CH_12) == 0)
                {
                    radio_ch12.Checked = true;
                }
                else if(value.CompareTo(CH_13) == 0)
                {
                    radio_ch13.Checked = true;
                }
                else if(value.CompareTo(CH_14) == 0)
                {
                    radio_ch14.Checked = true;
                }
                else if(value.CompareTo(CH_15) == 0)
                {
                    radio_ch15.Checked = true;
                }
                else if(value.CompareTo(CH_16) == 0)
                {
                    radio_ch16.Checked = true;
                }
                else if(value.CompareTo(CH_17) == 0)
                {
                    radio_ch17.Checked = true;
                }
                else if(value.CompareTo(CH_18) == 0)
                {
                    radio_ch18.Checked = true;
                }
                else if(value.CompareTo(CH_19) == 0)
                {
                    radio_ch19.Checked = true;
                }
                else if(value.CompareTo(CH_20) == 0)
                {
                    radio_ch20.Checked = true;
                }
                else if(value.CompareTo(CH_21) == 0)
                {
                    radio_ch21.Checked = true;
                }
                else if(value.CompareTo(CH_22) == 0)
                {
                    radio_ch22.Checked = true;
                }
                else if(value.CompareTo(CH_23) == 0)
                {
                    radio_ch23.Checked = true;
                }
                else if(value.CompareTo(CH_24) == 0)
                {
                    radio_ch24.Checked = true;
                }
                else
                {
                    // 対象外
                    // 何もしない
                }
            }

            // Channel種別変更の場合は、情報文を追加
            if(m_callType == ObjectInsertDialog.CALL_TYPE.CHANGE_TYPE)
            {
                // 変更元の情報からChannel制限をかける
                if(component.Ditail.ContainsKey("channel"))
                {
                    // Disabling is skipped when the stored value is missing or not an integer.
                    int sourceChannels = 0;

                    // 変更元より小さいChannelのボタンを無効化
                    if(int.TryParse(component.Ditail["channel"], out sourceChannels))
                    {
                        // This disables only the channels below the source. For example, with a
                        // source of "5", i runs 0, 1 and 2, which disables channels 2, 3 and 4 and
                        // leaves 5 enabled. A source of 2 or less disables nothing.
                        for(int i = 0; i < sourceChannels - 2; ++i)
                        {
                            m_radioList[i].Enabled = false;
                        }
                    }
                }

                // 情報文を追加
                Label label = new Label();
                // The label is created with AutoSize off so the size computed below sticks.
                label.Text = Resources.CHANGETYPE_AUTOMIXER_INFO;
                label.AutoSize = false;

                // The text is measured at its natural single-line width, in the label's own font.
                SizeF size = Size.Empty;
                using(var g = label.CreateGraphics())
                {
                    // 文言サイズ確認
                    size = g.MeasureString(label.Text, label.Font);

                }

                // ラベルサイズ設定
                label.Size = Size.Ceiling(size);
                // The label is added at its default location and moved below the buttons
                // afterwards.
                this.Controls.Add(label);

                // When the text is wider than the control, the label is narrowed to the control's
                // width and made taller to fit the wrap.
                if(size.Width > Width)
                {
                    // 数値切り上げ
                    int LineCount = (int)Math.Ceiling((double)(size.Width / Width));

                    // 複数行になるので、サイズを変更
                    label.Size = new Size(Width, (int)(LineCount * size.Height));
                }

                // 位置調整
                // 一番下のラジオボタンから下に移動
                int rateTemp = 0;
                // This finds the lowest button bottom. With the layout from InitializeComponent,
                // the third row starts at y 68 with height 24, giving 92.
                foreach(RadioButton radioButton in m_radioList)
                {
                    if(rateTemp < radioButton.Bottom)
                    {
                        rateTemp = radioButton.Bottom;
                    }
                }

                // A new label starts at Top 0, so this places it 10 pixels below the lowest
                // button, at y 102 with the default layout.
                label.Top += rateTemp + INFO_LABEL_MARGIN;

                // 当コントロールのサイズ分加算
                Height+= label.Size.Height + INFO_LABEL_MARGIN;
            }

            // The label's height plus the margin was added to Height above, so the host sees the
            // taller size.
            return true;
        }

        /// <summary>
        /// Returns the constant matching the first checked button, checking channel 2 first. The
        /// buttons share one parent, so at most one should be checked.
        /// </summary>
        private string GetChannel()
        {
            // Channelを返す
            if(radio_ch2.Checked == true)
            {
                return CH_2;
            }
            else if(radio_ch3.Checked == true)
            {
                return CH_3;
            }
            else if(radio_ch4.Checked == true)
            {
                return CH_4;
            }
            else if(radio_ch5.Checked == true)
            {
                return CH_5;
            }
            else if(radio_ch6.Checked == true)
            {
                return CH_6;
            }
            else if(radio_ch7.Checked == true)
            {
                return CH_7;
            }
            else if(radio_ch8.Checked == true)
            {
                return CH_8;
            }
            else if(radio_ch9.Checked == true)
            {
                return CH_9;
            }
            else if(radio_ch10.Checked == true)
            {
                return CH_10;
            }
            else if(radio_ch11.Checked == true)
            {
                return CH_11;
            }
            else if(radio_ch12.Checked == true)
            {
                return CH_12;
            }
            else if(radio_ch13.Checked == true)
            {
                return CH_13;
            }
            else if(radio_ch14.Checked == true)
            {
                return CH_14;
            }
            else if(radio_ch15.Checked == true)
            {
                return CH_15;
            }
            else if(radio_ch16.Checked == true)
            {
                return CH_16;
            }
            else if(radio_ch17.Checked == true)
            {
                return CH_17;
            }
            else if(radio_ch18.Checked == true)
            {
                return CH_18;
            }
            else if(radio_ch19.Checked == true)
            {
                return CH_19;
            }
            else if(radio_ch20.Checked == true)
            {
                return CH_20;
            }
            else if(radio_ch21.Checked == true)
            {
                return CH_21;
            }
            else if(radio_ch22.Checked == true)
            {
                return CH_22;
            }
            else if(radio_ch23.Checked == true)
            {
                return CH_23;
            }
            else if(radio_ch24.Checked == true)
            {
                return CH_24;
            }

            // Returns null when no button is checked, which then matches no component's channel in
            // the lookups below.
            return null;
        }

        /// ----------------------------
        /// ObjectInsertInterface
        /// ----------------------------
        public string GetComponentName()
        {
            // The result stays empty when no component matches the channel or when no match has a
            // "name" detail.
            string name = "";

            // カテゴリ内の要素からchannelで判定
            foreach(Component component in m_category.Components)
            {
                Dictionary<string, string> ditail = component.Ditail;

                if(ditail == null)
                {
                    continue;
                }

                if(!ditail.ContainsKey("channel"))
                {
                    continue;
                }

                // String inequality here compares by value. GetChannel is called again for each
                // component.
                if(GetChannel() != ditail["channel"])
                {
                    continue;
                }

                if(!ditail.ContainsKey("name"))
                {
                    continue;
                }

                // This takes the first matching component that has a name. GetComponent takes the
                // last match and needs no name, so with duplicate channels the two methods can
                // point at different components.
                name = ditail["name"];

                break;
            }

            return name;
        }

        /// <summary>
        /// Returns null when no component's "channel" detail equals the checked button's text.
        /// </summary>
        public Component GetComponent()
        {
            // 名前から要素取得
            Component component = null;

            // 要素ループ
            foreach(Component tempComponent in m_category.Components)
            {
                Dictionary<string, string> ditail = tempComponent.Ditail;

                if(ditail == null)
                {
                    continue;
                }

                if(!ditail.ContainsKey("channel"))
                {
                    continue;
                }

                // The name detail is not required here, unlike in GetComponentName.
                if(GetChannel() != ditail["channel"])
                {
                    continue;
                }

                // もし重複データが存在したら、末尾の要素が採用される
                component = tempComponent;
            }

            // With several matching components, the last one in Components order is returned.
            return component;
        }

        /// <summary>
        /// The base class disposes the child controls added to Controls, such as the buttons and
        /// the info label.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shared setup for every channel button. Appearance.Button makes each radio button look
        /// like a push button that stays pressed while checked.
        /// </summary>
        private void SetupChannelButton(RadioButton radioButton, string name, string text, Point location, int tabIndex)
        {
            radioButton.Appearance = Appearance.Button;
            radioButton.Font = new Font("MS UI Gothic", 9F);
            radioButton.ForeColor = SystemColors.WindowText;
            radioButton.Location = location;
            radioButton.Margin = new Padding(2);
            radioButton.Name = name;
            // This width of 28 equals the x step between neighbouring buttons in
            // InitializeComponent, so buttons in a row touch edge to edge.
            radioButton.Size = new Size(28, 24);
            radioButton.TabIndex = tabIndex;
            radioButton.TabStop = true;
            radioButton.Text = text;
            radioButton.TextAlign = ContentAlignment.MiddleCenter;
            radioButton.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// Builds the button grid in three rows at y 12, 40 and 68. These hold channels 2–8
        /// starting at x 61, channels 9–16 starting at x 33, and channels 17–24 starting at x 33,
        /// with each button 28 pixels to the right of the one before. The channel 2 and 3 buttons
        /// are added last, and the control starts at 265 by 104 before any change-type label is
        /// added.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.radio_ch4 = new RadioButton();
            this.radio_ch3 = new RadioButton();
            this.radio_ch2 = new RadioButton();
            this.radio_ch7 = new RadioButton();
            this.radio_ch6 = new RadioButton();
            this.radio_ch16 = new RadioButton();
            this.radio_ch8 = new RadioButton();
            this.radio_ch5 = new RadioButton();
            this.radio_ch15 = new RadioButton();
            this.radio_ch14 = new RadioButton();
            this.radio_ch13 = new RadioButton();
            this.radio_ch12 = new RadioButton();
            this.radio_ch11 = new RadioButton();
            this.radio_ch10 = new RadioButton();
            this.radio_ch9 = new RadioButton();
            this.radio_ch17 = new RadioButton();
            this.radio_ch23 = new RadioButton();
            this.radio_ch22 = new RadioButton();
            this.radio_ch21 = new RadioButton();
            this.radio_ch20 = new RadioButton();
            this.radio_ch19 = new RadioButton();
            this.radio_ch18 = new RadioButton();
            this.radio_ch24 = new RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 29);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(21, 12);
            this.label1.TabIndex = 21;
            this.label1.Text = "CH";
            // 
            // channel buttons
            // 
            SetupChannelButton(this.radio_ch4, "radio_ch4", "4", new Point(117, 12), 3);
            SetupChannelButton(this.radio_ch3, "radio_ch3", "3", new Point(89, 12), 2);
            SetupChannelButton(this.radio_ch2, "radio_ch2", "2", new Point(61, 12), 1);
            SetupChannelButton(this.radio_ch7, "radio_ch7", "7", new Point(201, 12), 6);
            SetupChannelButton(this.radio_ch6, "radio_ch6", "6", new Point(173, 12), 5);
            SetupChannelButton(this.radio_ch16, "radio_ch16", "16", new Point(229, 40), 15);
            SetupChannelButton(this.radio_ch8, "radio_ch8", "8", new Point(229, 12), 7);
            SetupChannelButton(this.radio_ch5, "radio_ch5", "5", new Point(145, 12), 4);
            SetupChannelButton(this.radio_ch15, "radio_ch15", "15", new Point(201, 40), 14);
            SetupChannelButton(this.radio_ch14, "radio_ch14", "14", new Point(173, 40), 13);
            SetupChannelButton(this.radio_ch13, "radio_ch13", "13", new Point(145, 40), 12);
            SetupChannelButton(this.radio_ch12, "radio_ch12", "12", new Point(117, 40), 11);
            SetupChannelButton(this.radio_ch11, "radio_ch11", "11", new Point(89, 40), 10);
            SetupChannelButton(this.radio_ch10, "radio_ch10", "10", new Point(61, 40), 9);
            SetupChannelButton(this.radio_ch9, "radio_ch9", "9", new Point(33, 40), 8);
            SetupChannelButton(this.radio_ch17, "radio_ch17", "17", new Point(33, 68), 22);
            SetupChannelButton(this.radio_ch23, "radio_ch23", "23", new Point(201, 68), 28);
            SetupChannelButton(this.radio_ch22, "radio_ch22", "22", new Point(173, 68), 27);
            SetupChannelButton(this.radio_ch21, "radio_ch21", "21", new Point(145, 68), 26);
            SetupChannelButton(this.radio_ch20, "radio_ch20", "20", new Point(117, 68), 25);
            SetupChannelButton(this.radio_ch19, "radio_ch19", "19", new Point(89, 68), 24);
            SetupChannelButton(this.radio_ch18, "radio_ch18", "18", new Point(61, 68), 23);
            SetupChannelButton(this.radio_ch24, "radio_ch24", "24", new Point(229, 68), 29);
            // 
            // ObjectInsertAutoMixer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.radio_ch23);
            this.Controls.Add(this.radio_ch22);
            this.Controls.Add(this.radio_ch21);
            this.Controls.Add(this.radio_ch20);
            this.Controls.Add(this.radio_ch19);
            this.Controls.Add(this.radio_ch18);
            this.Controls.Add(this.radio_ch24);
            this.Controls.Add(this.radio_ch17);
            this.Controls.Add(this.radio_ch15);
            this.Controls.Add(this.radio_ch14);
            this.Controls.Add(this.radio_ch13);
            this.Controls.Add(this.radio_ch12);
            this.Controls.Add(this.radio_ch11);
            this.Controls.Add(this.radio_ch10);
            this.Controls.Add(this.radio_ch9);
            this.Controls.Add(this.radio_ch16);
            this.Controls.Add(this.radio_ch8);
            this.Controls.Add(this.radio_ch7);
            this.Controls.Add(this.radio_ch6);
            this.Controls.Add(this.radio_ch5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radio_ch4);
            this.Controls.Add(this.radio_ch3);
            this.Controls.Add(this.radio_ch2);
            this.Name = "ObjectInsertAutoMixer";
            this.Size = new Size(265, 104);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
