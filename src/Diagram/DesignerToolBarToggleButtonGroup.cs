/*
 * Builds a panel of DesignerToolBarToggleButton controls from a list of names and raises one
 * Toggled event for the group. Each button gets a shared column width, which is the widest
 * measured name plus 15 pixels. Eight or fewer buttons go in one row; more go in two rows. Each
 * button's Tag holds its position as a string. SetToggle, GetToggle, SetButtonActive and
 * GetButtonActive all find a button by parsing that Tag back to an int. Buttons start disabled,
 * and their enabled state is driven by SetAllButtonEnable or SetButtonActive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// DesignerToolBarのトグルボタングループクラス
    /// </summary>
    internal class DesignerToolBarToggleButtonGroup : TableLayoutPanel
    {
        public event ToggledEventHandler Toggled;

        /// <summary>
        /// DesignerToolBarToggleButtonリスト
        /// </summary>
        private List<DesignerToolBarToggleButton> m_buttons = new List<DesignerToolBarToggleButton>();
        /// <summary>
        /// DesignerToolBarToggleButtonリスト
        /// </summary>
        public List<DesignerToolBarToggleButton> Buttons
        {
            get { return m_buttons; }
        }

        /// <summary>
        /// DesignerToolBarToggleButtonActiveフラグリスト
        /// </summary>
        private List<bool> m_actives = new List<bool>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DesignerToolBarToggleButtonGroup(List<string> buttonNames)
        {
            // ボタンサイズ
            int height = 0;
            int width = 0;
            int index = 0;

            if (0 >= buttonNames.Count)
            {
                // With an empty list the panel gets no columns, rows, size or buttons, and the
                // lookup methods then fall through to their not-found results.
                return;
            }

            // トグルボタン生成
            foreach (var name in buttonNames)
            {
                // Every button uses the largest width and height seen over all names, so the
                // columns are uniform.
                var sizeStr = Common.StringSizeCalculator.StringSize(name, DesignerToolBarDefine.TEXT_SMALL_FONT, new Size(500, 500));
                sizeStr.Width += 15;
                width = Math.Max(width, (int)sizeStr.Width);
                height = Math.Max(height, (int)sizeStr.Height);
                var toggleButton = new DesignerToolBarToggleButton(name, DesignerToolBarDefine.TEXT_SMALL_FONT);
                toggleButton.Dock = DockStyle.Fill;
                toggleButton.AutoSize = true;
                toggleButton.Margin = new Padding(0);
                toggleButton.Toggled += OnToggleButton;
                // Stores the position as text; the index methods parse it back instead of indexing
                // m_buttons.
                toggleButton.Tag = index.ToString();
                toggleButton.Enabled = false; //初期は未選択状態
                m_buttons.Add(toggleButton);
                m_actives.Add(false);//初期は非活性状態
                index++;
            }

            // ボタンが大量にある場合(とりあえず9以上としてみる)
            if(8 < m_buttons.Count)
            {
                // Uses half the count rounded up, so two rows always suffice; e.g. 9 buttons give
                // 4 + 1 = 5 columns, with row 0 holding buttons 0 to 4 and row 1 holding buttons 5
                // to 8.
                ColumnCount = m_buttons.Count / 2;
                if (0 < m_buttons.Count % 2)
                {
                    ColumnCount++;
                }

                // カラムの設定
                for (int i = 0; i < ColumnCount; i++)
                {
                    ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width));
                }

                // レイアウトの設定
                int c = 0;
                int r = 0;
                int all_width = 0;
                foreach (var button in m_buttons)
                {
                    if (ColumnCount <= c)
                    {
                        c = 0;
                        r++;
                    }
                    Controls.Add(button, c, r);

                    if (r == 0)
                    {
                        // Only the first row is summed, since it is the widest row when filled
                        // left to right.
                        all_width += button.Width;
                    }
                    c++;
                }
                RowCount = r + 1;

                // 行の設定
                for (int i = 0; i < RowCount; i++)
                {
                    RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                }

                // グループのサイズ
                Size = new Size(all_width, height * 2);
            }
            else
            {
                ColumnCount = m_buttons.Count;

                // カラムの設定
                for (int i = 0; i < ColumnCount; i++)
                {
                    ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width));
                }

                // レイアウトの設定
                {
                    int c = 0;
                    int all_width = 0;
                    foreach (var button in m_buttons)
                    {
                        Controls.Add(button, c, 0);
                        all_width += button.Width;
                        c++;
                    }
                    RowCount = 1;

                    // 行の設定
                    RowStyles.Add(new RowStyle(SizeType.Percent, 100));

                    // グループのサイズ
                    Size = new Size(all_width, height);
                }
            }
        }

        /// <summary>
        /// トグルボタン選択
        /// </summary>
        private void OnToggleButton(object sender, EventArgs e)
        {
            // Senders that are not toggle buttons are ignored, and nothing is raised when Toggled
            // has no subscribers.
            DesignerToolBarToggleButton button = sender as DesignerToolBarToggleButton;
            if(null == button)
            {
                return;
            }
            if (null != Toggled)
            {
                ToggleButtonGroupEventArgs data = new ToggleButtonGroupEventArgs();
                data.Button = button;
                Toggled(this, data);
            }
        }

        /// <summary>
        /// 指定した位置のボタンのトグルをセット
        /// </summary>
        public bool SetToggle(int index, bool on)
        {
            foreach (var button in m_buttons)
            {
                int iIndex = 0;
                if (int.TryParse(button.Tag.ToString(), out iIndex) &&
                    iIndex == index)
                {
                    // Detaching the handler while Toggle is set means a programmatic change does
                    // not go through OnToggleButton and raise the group's Toggled.
                    button.Toggled -= OnToggleButton;
                    button.Toggle = on;
                    button.Toggled += OnToggleButton;
                    break;
                }
            }
            // Returns true even when no button has the given index.
            return true;
        }

        /// <summary>
        /// 指定した位置のボタンのトグルを取得
        /// </summary>
        public bool GetToggle(int index)
        {
            foreach (var button in m_buttons)
            {
                int iIndex = 0;
                if (int.TryParse(button.Tag.ToString(), out iIndex) &&
                    iIndex == index)
                {
                    return button.Toggle;
                }
            }
            // Returns false both for a button that is off and for an index that matches no button.
            return false;
        }

        /// <summary>
        /// 全ボタンの有効状態を設定
        /// </summary>
        public bool SetAllButtonEnable(bool enable)
        {
            foreach (var button in m_buttons)
            {
                // Sets Enabled directly without touching m_actives, so a later SetButtonActive
                // overwrites only its own index.
                button.Enabled = enable;
            }
            return true;
        }

        /// <summary>
        /// 指定した位置ののボタンの活性状態を設定
        /// </summary>
        public bool SetButtonActive(int index, bool active)
        {
            // An index at or beyond the number of buttons returns false without changing anything.
            if (m_actives.Count > index)
            {
                m_actives[index] = active;
            }
            else
            {
                return false;
            }
            foreach (var button in m_buttons)
            {
                int iIndex = 0;
                if (int.TryParse(button.Tag.ToString(), out iIndex) &&
                    iIndex == index)
                {
                    button.Enabled = m_actives[index];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定した位置のボタンの活性状態を設定を取得
        /// </summary>
        public bool GetButtonActive(int index)
        {
            foreach (var button in m_buttons)
            {
                int iIndex = 0;
                if (int.TryParse(button.Tag.ToString(), out iIndex) &&
                    iIndex == index)
                {
                    // Reads the button's Enabled state, not m_actives, so the result also reflects
                    // SetAllButtonEnable.
                    return button.Enabled;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// トグルボタングループイベント
    /// </summary>
    internal class ToggleButtonGroupEventArgs : EventArgs
    {
        /// <summary>
        ///  トグルボタングループのボタン
        /// </summary>
        protected DesignerToolBarToggleButton m_button;

        public DesignerToolBarToggleButton Button
        {
            get { return m_button; }
            set { m_button = value; }
        }
    }
}
