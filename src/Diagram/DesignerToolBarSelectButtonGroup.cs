/*
 * Lays out select buttons in a one-row table, optionally after a title label and a 10-pixel gap.
 * Each button's Selected event comes back through OnSelectButton as a SelectButtonIndex
 * assignment. That setter marks the chosen button, clears the others and raises the group's own
 * Selected event. The first button starts selected and the index starts at 0.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class DesignerToolBarSelectButtonGroup : TableLayoutPanel
    {
        private List<DesignerToolBarSelectButton> m_buttons = new List<DesignerToolBarSelectButton>();
        /// <summary>
        /// The current index and any index at or past the count change nothing. A negative value
        /// passes both checks: it clears every button, leaves m_selectIndex unchanged and still
        /// raises Selected.
        /// </summary>
        public int SelectButtonIndex
        {
            get { return m_selectIndex; }
            set
            {
                if (m_selectIndex == value) { return; }
                if (m_buttons.Count() <= value) { return; }

                for (int i = 0; i < m_buttons.Count; i++)
                {
                    var button = m_buttons[i];
                    if (button != null)
                    {
                        if (i == value)
                        {
                            button.Select = true;
                            m_selectIndex = i;
                        }
                        else
                        {
                            button.Select = false;
                        }
                    }
                }
                if (Selected != null)
                { Selected(this, new System.EventArgs()); }
            }
        }
        /// <summary>
        /// Starts at 0, matching the first button, which the constructors mark as selected.
        /// </summary>
        private int m_selectIndex;

        public List<DesignerToolBarSelectButton> Buttons { get { return m_buttons; } }

        public event System.EventHandler Selected;

        /// <summary>
        /// An empty name list returns before anything is built, leaving an empty panel with no
        /// buttons.
        /// </summary>
        public DesignerToolBarSelectButtonGroup(string titleName, List<string> buttonNames)
        {
            if (0 >= buttonNames.Count) { return; }

            var ltlTitle = new System.Windows.Forms.Label();
            ltlTitle.Text = titleName;
            ltlTitle.Font = DesignerToolBarDefine.TEXT_FONT;
            ltlTitle.ForeColor = DesignerToolBarDefine.TEXT_OFF_COLOR;
            ltlTitle.AutoSize = true;
            ltlTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ltlTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            ltlTitle.Margin = new System.Windows.Forms.Padding(0);

            int maxheight = 0;
            int maxwidth = 0;
            foreach (var name in buttonNames)
            {
                var size = StringSizeCalculator.StringSize(name, DesignerToolBarDefine.TEXT_FONT, new Size(500, 500));
                // Each name is measured with 60 pixels of padding, and the widest result sets the
                // absolute width of the button columns styled below.
                size.Width += 60;
                maxwidth = Math.Max(maxwidth, (int)size.Width);
                maxheight = Math.Max(maxheight, (int)size.Height);
                var btn = new DesignerToolBarSelectButton(name);
                btn.Dock = System.Windows.Forms.DockStyle.Fill;
                btn.AutoSize = true;
                btn.Margin = new System.Windows.Forms.Padding(0);
                if (m_buttons.Count == 0)
                {
                    // The first button is selected directly, without raising any event.
                    btn.Select = true;
                }
                btn.Selected += this.OnSelectButton;
                m_buttons.Add(btn);
            }

            this.ColumnCount = 2 + m_buttons.Count;
            // Only four column styles are added: an auto-sized title column, the 10-pixel gap and
            // two button columns at the widest measured width; columns past these have no style of
            // their own.
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10));
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, maxwidth));
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, maxwidth));
            this.Controls.Add(ltlTitle, 0, 0);
            // The group's width adds up the title, the gap and each button's current Width, and
            // its height is the tallest text; the column widths above play no part in this sum.
            int sumwidth = ltlTitle.Width;
            sumwidth += 10;
            int colid = 2;
            foreach (var btn in m_buttons)
            {
                this.Controls.Add(btn, colid, 0);
                sumwidth += btn.Width;
                colid++;
            }
            this.RowCount = 1;
            this.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100));
            this.Size = new Size(sumwidth, maxheight);
        }

        /// <summary>
        /// Same as the titled constructor but with no title and no gap, so buttons start at column
        /// 0 and only two column styles are given.
        /// </summary>
        public DesignerToolBarSelectButtonGroup(List<string> buttonNames)
        {
            if (0 >= buttonNames.Count) { return; }

            int maxheight = 0;
            int maxwidth = 0;
            foreach (var name in buttonNames)
            {
                var size = StringSizeCalculator.StringSize(name, DesignerToolBarDefine.TEXT_FONT, new Size(500, 500));
                size.Width += 60;
                maxwidth = Math.Max(maxwidth, (int)size.Width);
                maxheight = Math.Max(maxheight, (int)size.Height);
                var btn = new DesignerToolBarSelectButton(name);
                btn.Dock = System.Windows.Forms.DockStyle.Fill;
                btn.AutoSize = true;
                btn.Margin = new System.Windows.Forms.Padding(0);
                if (m_buttons.Count == 0)
                {
                    btn.Select = true;
                }
                btn.Selected += this.OnSelectButton;
                m_buttons.Add(btn);
            }

            this.ColumnCount = m_buttons.Count;
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, maxwidth));
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, maxwidth));
            int colid = 0;
            int sumwidth = 0;
            foreach (var btn in m_buttons)
            {
                this.Controls.Add(btn, colid, 0);
                sumwidth += btn.Width;
                colid++;
            }
            this.RowCount = 1;
            this.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100));
            this.Size = new Size(sumwidth, maxheight);
        }

        /// <summary>
        /// Turns a button click into a selection, using the button's position in m_buttons.
        /// </summary>
        private void OnSelectButton(object sender, System.EventArgs e)
        {
            var selectBtn = sender as DesignerToolBarSelectButton;
            if (selectBtn == null) { return; }
            SelectButtonIndex = m_buttons.IndexOf(selectBtn);
        }
    }
}
