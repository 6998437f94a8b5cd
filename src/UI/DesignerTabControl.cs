/*
 * Builds a tab strip out of a black, 28-pixel button row and a content area, both held in a
 * two-row TableLayoutPanel. The UserControl in the content row is swapped whenever a tab button
 * becomes checked. AddTab pairs each new button with its panel and its column style in two
 * dictionaries, and a list keeps the button order; every lookup goes by the button's current Text,
 * so tab names act as keys. Checking a button, by SelectTab or by a click, runs
 * tabBtn_ClickedChanged, which replaces the shown panel, raises SetNotify with the "selected_tab"
 * key and then calls the OnSelectedIndexChanged hook. Changing the alignment rebuilds everything
 * and drops existing tabs, so it belongs before any AddTab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Designer.Common;
using Designer.Core;
using System.ComponentModel;

namespace Designer.UI
{
    public class DesignerTabControl : Panel
    {
        /// <summary>
        /// Passed as InfoEventArgs.Key when a tab becomes selected, so subscribers can tell this
        /// notification apart from others.
        /// </summary>
        public const string EVENT_KEY_SELECTED_TAB = "selected_tab";

        /// <summary>
        /// Backing delegate for SetNotify; it is null while nobody is subscribed, which
        /// CallSetNotify checks before invoking.
        /// </summary>
        private SetEventHandler m_setNotify;

        // tab组TButton--TButton, 分页组TButton--UserControl
        private Dictionary<DesignerTabButton, UserControl> m_tabPanels;

        // tab按钮组控件列样式
        private Dictionary<DesignerTabButton, ColumnStyle> m_tabStyles;

        // tab组TButton
        private List<DesignerTabButton> m_tabs;

        // 中心区域布局
        private TableLayoutPanel m_centerPanel;
        // 按钮区域布局
        private TableLayoutPanel m_buttonPanel;

        private IContainer components;

        /// <summary>
        /// These accessors update the backing delegate without a lock: each one retries a
        /// compare-and-swap until no other thread has changed the field between the read and the
        /// write.
        /// </summary>
        public event SetEventHandler SetNotify
        {
            add
            {
                SetEventHandler current = m_setNotify;
                for (; ; )
                {
                    SetEventHandler comparand = current;
                    SetEventHandler updated = (SetEventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange stores updated only if the field still equals comparand, and
                    // it returns the value it found; a different value means a concurrent change,
                    // so the loop combines again from that newer value.
                    current = System.Threading.Interlocked.CompareExchange<SetEventHandler>(ref m_setNotify, updated, comparand);
                    if (object.ReferenceEquals(current, comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                SetEventHandler current = m_setNotify;
                for (; ; )
                {
                    SetEventHandler comparand = current;
                    // Same retry scheme as add, using Delegate.Remove; removing a handler that was
                    // never added leaves the invocation list unchanged.
                    SetEventHandler updated = (SetEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<SetEventHandler>(ref m_setNotify, updated, comparand);
                    if (object.ReferenceEquals(current, comparand))
                    {
                        return;
                    }
                }
            }
        }

        public int TabCount
        {
            get { return m_tabs.Count; }
        }

        public bool AlignmentTop
        {
            get { return m_alignmentTop; }
            // Setting this rebuilds both layouts through InitilizeWidget, which recreates the tab
            // collections, so every tab added earlier is dropped and has to be added again.
            set { InitilizeWidget(value); }
        }

        public int ButtonBetweenWidth
        {
            get { return m_buttonBetweenWidth; }
            // Read only when a column width is computed (AddTab, SetTab); changing it leaves
            // existing column widths as they are until SetTab recomputes them.
            set { m_buttonBetweenWidth = value; }
        }

        // 默认Tab按钮TOP对齐
        private bool m_alignmentTop = true;
        
        // 默认Tab按钮横向间距
        private int m_buttonBetweenWidth = 2;

        public DesignerTabControl()
        {
            this.InitializeComponent();
            InitilizeWidget(true);
        }

        public DesignerTabControl(IContainer container)
        {
            // Registering with the container ties this control's disposal to the container's.
            container.Add(this);
            this.InitializeComponent();
            InitilizeWidget(true);
        }

        /// <summary>
        /// Removes all child controls, builds a fresh button row and content layout for the given
        /// alignment, and starts over with empty tab collections; always returns true.
        /// </summary>
        private bool InitilizeWidget(bool top)
        {
            bool result = true;

            this.Controls.Clear();

            // 销毁
            if (null != m_buttonPanel)
            {
                // The old layouts were detached just above; their row setup is reset before the
                // fields are pointed at new instances.
                m_buttonPanel.RowCount = 0;
                m_buttonPanel.RowStyles.Clear();
            }
            if (null != m_centerPanel)
            {
                m_centerPanel.RowCount = 0;
                m_centerPanel.RowStyles.Clear();
            }

            // 按钮组布局
            m_buttonPanel = new TableLayoutPanel();
            m_buttonPanel.Dock = DockStyle.Fill;
            m_buttonPanel.Margin = new Padding(0);
            m_buttonPanel.BackColor = Color.Black;
            // Minimum and maximum height are both 28, matching the 28-pixel absolute row reserved
            // for the button row in the center layout.
            m_buttonPanel.MaximumSize = new Size(0, 28);
            m_buttonPanel.MinimumSize = new Size(0, 28);
            m_buttonPanel.RowCount = 1;
            m_buttonPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));

            // 中心布局
            m_centerPanel = new TableLayoutPanel();
            m_centerPanel.Dock = DockStyle.Fill;
            m_centerPanel.Margin = new Padding(0);
            m_centerPanel.BackColor = Color.FromArgb(53,53,53);
            m_centerPanel.ColumnCount = 1;
            m_centerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_centerPanel.RowCount = 2;
            // Top alignment puts the button row in row 0 and content in row 1; bottom alignment
            // swaps them, and tabBtn_ClickedChanged reads m_alignmentTop to pick the matching
            // content row.
            if (top)
            {
                m_centerPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                m_centerPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                m_centerPanel.Controls.Add(m_buttonPanel, 0, 0);
            }
            else
            {
                m_centerPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                m_centerPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                m_centerPanel.Controls.Add(m_buttonPanel, 0, 1);
            }

            m_tabPanels = new Dictionary<DesignerTabButton, UserControl>();
            m_tabStyles = new Dictionary<DesignerTabButton, ColumnStyle>();
            m_tabs = new List<DesignerTabButton>();

            // 添加到容器
            this.Controls.Add(m_centerPanel);

            // Recorded at the end so the AlignmentTop getter and the selection handler follow the
            // layout just built.
            m_alignmentTop = top;

            return result;
        }

        public bool AddTab(string name, UserControl panel)
        {
            bool result = true;

            DesignerTabButton tabBtn = new DesignerTabButton();
            tabBtn.Click += new EventHandler(this.tabBtn_Click);
            tabBtn.CheckedChanged += new EventHandler(this.tabBtn_ClickedChanged);
            // The number of buttons already in the row equals the number of columns used, so it is
            // the column index of the new button. The column is sized to the button width plus the
            // spacing, e.g. 75 + 2 = 77 pixels.
            tabBtn.Text = name;

            // 当前列
            int currentCount = m_buttonPanel.Controls.Count;

            // 添加tab按钮
            ColumnStyle colStyle = new ColumnStyle(SizeType.Absolute, tabBtn.Size.Width + m_buttonBetweenWidth);
            m_buttonPanel.ColumnStyles.Add(colStyle);
            m_buttonPanel.Controls.Add(tabBtn, currentCount, 0);

            // 添加tab界面
            m_tabPanels.Add(tabBtn, panel);
            m_tabStyles.Add(tabBtn, colStyle);
            // The keys are button objects, so a repeated name is not rejected here, but the name
            // lookups later stop at the first match and reach only one of those buttons.
            m_tabs.Add(tabBtn);

            // 默认选中第一个tab
            if (0 == currentCount)
            {
                // Checking the first tab fires CheckedChanged, which places its panel in the
                // content row; later tabs stay hidden until they are selected.
                SelectTab(name);
            }

            return result;
        }

        /// <summary>
        /// An unknown name changes nothing and still returns true.
        /// </summary>
        public bool DelTab(string name)
        {
            bool result = true;

            DesignerTabButton tabBtn = GetTabButton(name);
            if (null != tabBtn)
            {
                // 移除事件
                tabBtn.Click -= new EventHandler(this.tabBtn_Click);
                // A new delegate for the same method and target compares equal, so these lines
                // unsubscribe the handlers that AddTab attached.
                tabBtn.CheckedChanged -= new EventHandler(this.tabBtn_ClickedChanged);

                // 列样式和界面
                ColumnStyle style = GetTabStyle(name);
                UserControl uc = GetTabPanel(name);

                // 从布局中移除
                m_buttonPanel.ColumnStyles.Remove(style);
                m_buttonPanel.Controls.Remove(tabBtn);

                // 从集合中移除
                m_tabPanels.Remove(tabBtn);
                m_tabStyles.Remove(tabBtn);
                m_tabs.Remove(tabBtn);

                // 移除tab界面
                m_centerPanel.Controls.Remove(uc);

                // 重建布局
                ControllUpdater.BeginUpdate(this);

                // Columns are rebuilt from m_tabs so the buttons sit in contiguous columns from 0
                // again. Each ColumnStyles index then matches the button's position in m_tabs,
                // which SetTab relies on.
                m_buttonPanel.ColumnStyles.Clear();
                m_buttonPanel.Controls.Clear();

                int i = 0;
                foreach (DesignerTabButton btn in m_tabs)
                {
                    m_buttonPanel.ColumnStyles.Add(GetTabStyle(btn.Text));
                    m_buttonPanel.Controls.Add(btn, i, 0);
                    i++;
                }

                // Next, SelectTab() checks the first remaining tab if it is unchecked, so a panel
                // can be shown again after the visible one was removed; with no tabs left nothing
                // is selected.
                ControllUpdater.EndUpdate(this);

                // 选择
                SelectTab();
            }

            return result;
        }

        /// <summary>
        /// Renames the tab found by name (nothing is renamed if none matches). It then resets every
        /// column to its button's current width plus spacing, pairing ColumnStyles[i] with the i-th
        /// entry of m_tabs.
        /// </summary>
        public bool SetTab(string name, string newName)
        {
            bool result = true;

            DesignerTabButton tabBtn = GetTabButton(name);
            if (null != tabBtn)
            {
                tabBtn.Text = newName;
            }

            int i = 0;
            foreach (DesignerTabButton btn in m_tabs)
            {
                ColumnStyle colStyle = m_buttonPanel.ColumnStyles[i];
                colStyle.Width = (float)(btn.Width + m_buttonBetweenWidth);
                i++;
            }

            return result;
        }

        /// <summary>
        /// Works like the name overload but finds the tab by position; an index outside
        /// 0..TabCount-1 renames nothing, yet the widths are still recomputed.
        /// </summary>
        public bool SetTab(int index, string newName)
        {
            bool result = true;

            DesignerTabButton tabBtn = GetTabButton(index);
            if (null != tabBtn)
            {
                tabBtn.Text = newName;
            }

            int i = 0;
            foreach (DesignerTabButton btn in m_tabs)
            {
                ColumnStyle colStyle = m_buttonPanel.ColumnStyles[i];
                colStyle.Width = (float)(btn.Width + m_buttonBetweenWidth);
                i++;
            }
            return result;
        }

        /// <summary>
        /// Checks the first tab unless it is already checked; with no tabs it does nothing. The
        /// guard avoids assigning Checked when it is already true.
        /// </summary>
        public bool SelectTab()
        {
            bool result = true;
            ControllUpdater.BeginUpdate(this);
            if ((0 < m_tabs.Count) && !m_tabs[0].Checked)
            {
                m_tabs[0].Checked = true;
            }
            ControllUpdater.EndUpdate(this);

            return result;
        }

        /// <summary>
        /// An unknown name leaves the selection as it is; the call still returns true.
        /// </summary>
        public bool SelectTab(string name)
        {        	
            bool result = true;
            ControllUpdater.BeginUpdate(this);

            DesignerTabButton tabBtn = GetTabButton(name);
            if (null != tabBtn && !tabBtn.Checked)
            {
                tabBtn.Checked = true;
            }  
            ControllUpdater.EndUpdate(this);
            

            return result;
        }

        /// <summary>
        /// Returns the text of the first checked button in tab order, or an empty string when none
        /// is checked.
        /// </summary>
        public string GetSelectTab()
        {
            foreach (DesignerTabButton btn in m_tabs)
            {
                if (btn.Checked)
                {
                    return btn.Text;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Sets AutoCheck on every existing tab; tabs added later keep the button's own default,
        /// and SelectTab still sets Checked directly.
        /// </summary>
        public bool SetTabEnable(bool enable)
        {
            bool result = true;

            foreach (DesignerTabButton btn in m_tabs)
            {
                btn.AutoCheck = enable;
            }

            return result;
        }

        /// <summary>
        /// Matches Text exactly (case-sensitive) and returns the first hit, or null when nothing
        /// matches.
        /// </summary>
        private DesignerTabButton GetTabButton(string name)
        {
            DesignerTabButton result = null;

            foreach (KeyValuePair<DesignerTabButton, UserControl> kv in m_tabPanels)
            {
                if (kv.Key.Text == name)
                {
                    result = kv.Key;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks m_tabs counting positions; a negative or too large index yields null.
        /// </summary>
        private DesignerTabButton GetTabButton(int index)
        {
            DesignerTabButton result = null;
            int i = 0;
            foreach (DesignerTabButton btn in m_tabs)
            {
                if (i == index)
                {
                    result = btn;
                    break;
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Returns the position of the first tab with this text, or m_tabs.Count when none matches,
        /// e.g. 3 for an unknown name among three tabs.
        /// </summary>
        private int GetTabIndex(string name)
        {
            int result = 0;
            foreach (DesignerTabButton btn in m_tabs)
            {
                if (btn.Text == name)
                {
                    break;
                }
                result++;
            }

            return result;
        }

        private UserControl GetTabPanel(string name)
        {
            UserControl result = null;
            foreach (KeyValuePair<DesignerTabButton, UserControl> kv in m_tabPanels)
            {
                if (kv.Key.Text == name)
                {
                    result = kv.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the column style of the first matching button, or null; DelTab uses it both to
        /// drop the deleted column and to re-add the remaining ones.
        /// </summary>
        private ColumnStyle GetTabStyle(string name)
        {
            ColumnStyle result = null;

            foreach (KeyValuePair<DesignerTabButton, ColumnStyle> kv in m_tabStyles)
            {
                if (kv.Key.Text == name)
                {
                    result = kv.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Empty virtual hook wired to every tab's Click; the selection work happens in the
        /// CheckedChanged handler instead.
        /// </summary>
        protected virtual void tabBtn_Click(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on both checking and unchecking; only the change to checked alters the display.
        /// </summary>
        protected virtual void tabBtn_ClickedChanged(object sender, System.EventArgs e)
        {
            DesignerTabButton btn = sender as DesignerTabButton;
            if (null != btn)
            {
                if (btn.Checked)
                {
                    UserControl ctrl = GetTabPanel(btn.Text);

                    // Everything in the center layout except the button row is collected first and
                    // removed afterwards, because removing items while enumerating Controls would
                    // break the enumeration.
                    List<object> ctrlsToRemove = new List<object>();
                    foreach (object ctr in m_centerPanel.Controls)
                    {
                        if (ctr != m_buttonPanel)
                        {
                            ctrlsToRemove.Add(ctr);
                        }
                    }

                    // 移除
                    ControllUpdater.BeginUpdate(this);
                    foreach (Control ctr in ctrlsToRemove)
                    {
                        m_centerPanel.Controls.Remove(ctr);
                    }

                    // 添加
                    if (m_alignmentTop)
                    {
                        // The panel goes into the row InitilizeWidget left for content: row 1
                        // under top-aligned buttons, row 0 above bottom-aligned ones.
                        m_centerPanel.Controls.Add(ctrl, 0, 1);
                    }
                    else
                    {
                        m_centerPanel.Controls.Add(ctrl, 0, 0);
                    }
                    ControllUpdater.EndUpdate(this);
                    ctrl.Focus();
                    // Subscribers are notified before the OnSelectedIndexChanged hook runs.
                    CallSetNotify(EVENT_KEY_SELECTED_TAB);

                    OnSelectedIndexChanged();
                }
            }
        }

        /// <summary>
        /// 用户重载该函数，处理自身逻辑
        /// </summary>
        protected virtual void OnSelectedIndexChanged()
        {

        }

        // 设置改变
        protected bool CallSetNotify(string key)
        {
            // Puts this control as Info and the given key into InfoEventArgs and invokes the
            // SetNotify subscribers synchronously; with no subscribers nothing is raised. Always
            // returns true.
            bool result = true;
            InfoEventArgs args = new InfoEventArgs();
            args.Info = this;
            args.Key = key;

            if (null != m_setNotify)
            {
                m_setNotify(this, args);
            }

            return result;
        }

        /// <summary>
        /// Disposes the component container made in InitializeComponent, then the base panel along
        /// with its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
