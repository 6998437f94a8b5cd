/*
 * Lays out an accordion of named tool panels in a one-column TableLayoutPanel: the checked panel's
 * row fills the remaining height and every other row is 34 pixels. m_panels holds the display
 * order, and BuildBoxPanel rebuilds RowStyles and Controls from it after each add, insert or
 * selection change. Selection changes come either from the Select methods or from a panel raising
 * the key "checked"; every other panel key is re-raised through this box's SetNotify with the box
 * as Info. Layout changes are wrapped in ControllUpdater.BeginUpdate and EndUpdate, and these
 * pairs nest when one method calls another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Designer.Core;
using Designer.Common;

namespace Designer.Widget
{
    #region DesignerToolBox
    public class DesignerToolBox : TableLayoutPanel
    {
        #region event
        public event SetEventHandler SetNotify = null;
        #endregion

        #region member
        /// <summary>
        /// Panels in display order; after each rebuild, row i shows m_panels[i]. Names come from
        /// ButtonText and stay unique because AddBox and InsertBox refuse duplicates.
        /// </summary>
        private List<DesignerToolBoxPanel> m_panels = null;
        private IContainer components = null;
        public int BoxCount { get { return m_panels.Count; } }
        #endregion

        #region constructor
        public DesignerToolBox()
        {
            InitializeComponent();
            InitilizeWidget();
        }

        public DesignerToolBox(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            InitilizeWidget();
        }
        #endregion

        #region method overrides
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        #endregion

        #region method init
        private bool InitilizeWidget()
        {
            bool rc = true;

            m_panels = new List<DesignerToolBoxPanel>();

            Margin = new Padding(0);
            BackColor = Color.FromArgb(53, 53, 53);
            ColumnCount = 1;
            // One column spanning the full width.
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            return rc;
        }
        #endregion

        #region method box
        /// <summary>
        /// Appends a panel and rebuilds the layout. The first panel added to an empty box is
        /// selected at once, so one row fills the space; later additions leave the selection alone.
        /// Returns false only for a duplicate name.
        /// </summary>
        public bool AddBox(string name, Image onIcon, Image offIcon, UserControl uc)
        {
            if (GetBoxPanel(name) != null)
            {
                return false;
            }

            bool rc = true;

            DesignerToolBoxPanel panel = new DesignerToolBoxPanel(this, name, onIcon, offIcon, uc);
            panel.Dock = DockStyle.Fill;
            panel.Margin = new Padding(0);
            panel.SetNotify += new SetEventHandler(boxPanel_SetNotify);
            m_panels.Add(panel);
            BuildBoxPanel();
            if (BoxCount == 1)
            {
                SelectBox(name);
            }
            return rc;
        }

        /// <summary>
        /// Works like AddBox but at a list position; an index past the end is capped to the count,
        /// so the panel is appended.
        /// </summary>
        public bool InsertBox(string name, Image onIcon, Image offIcon, UserControl uc, int index)
        {
            if (GetBoxPanel(name) != null)
            {
                return false;
            }

            bool rc = true;

            if (index > m_panels.Count) index = m_panels.Count;

            DesignerToolBoxPanel panel = new DesignerToolBoxPanel(this, name, onIcon, offIcon, uc);
            panel.Dock = DockStyle.Fill;
            panel.Margin = new Padding(0);
            panel.SetNotify += new SetEventHandler(boxPanel_SetNotify);
            m_panels.Insert(index, panel);
            BuildBoxPanel();
            if (BoxCount == 1)
            {
                SelectBox(name);
            }
            return rc;
        }

        /// <summary>
        /// Returns true even when no panel has that name.
        /// </summary>
        public bool DelBox(string name)
        {
            bool rc = true;
            DesignerToolBoxPanel panel = GetBoxPanel(name);
            if (panel != null)
            {
                panel.SetNotify -= new SetEventHandler(boxPanel_SetNotify);
                // The index is read before the panel leaves m_panels so that the matching row
                // style is removed.
                int index = GetBoxIndex(name);
                RowStyles.RemoveAt(index);
                Controls.Remove(panel);
                m_panels.Remove(panel);
                // Deleting any panel moves the selection to the first remaining panel, even when
                // the deleted one was not checked.
                SelectBox();
            }
            return rc;
        }

        /// <summary>
        /// Checks the first panel, unchecks the rest, then rebuilds. With no panels only the
        /// unchecking loop runs, and it has nothing to do.
        /// </summary>
        public bool SelectBox()
        {
            bool rc = true;
            ControllUpdater.BeginUpdate(this);
            foreach (DesignerToolBoxPanel panel in m_panels)
            {
                panel.Checked = false;
            }
            if (m_panels.Count > 0)
            {
                m_panels[0].Checked = true;
                BuildBoxPanel();
            }
            ControllUpdater.EndUpdate(this);
            return rc;
        }

        /// <summary>
        /// Makes the named panel the only checked one; an unknown name changes nothing and still
        /// returns true.
        /// </summary>
        public bool SelectBox(string name)
        {
            bool rc = true;
            DesignerToolBoxPanel dstPanel = GetBoxPanel(name);
            if (dstPanel != null)
            {
                ControllUpdater.BeginUpdate(this);
                foreach (DesignerToolBoxPanel panel in m_panels)
                {
                    if (panel != dstPanel)
                    {
                        panel.Checked = false;
                    }
                    else
                    {
                        panel.Checked = true;
                    }
                }
                BuildBoxPanel();
                ControllUpdater.EndUpdate(this);
            }
            return rc;
        }

        /// <summary>
        /// Name of the first checked panel, or an empty string when none is checked.
        /// </summary>
        public string GetSelectBox()
        {
            foreach (DesignerToolBoxPanel panel in m_panels)
            {
                if (panel.Checked)
                {
                    return panel.ButtonText;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Empty string when index is at or past the end.
        /// </summary>
        public string GetBoxName(int index)
        {
            string name = string.Empty;
            if (m_panels.Count > index)
            {
                name = m_panels[index].ButtonText;
            }
            return name;
        }
        /// <summary>
        /// Empty string when there are no panels.
        /// </summary>
        public string GetLastBox()
        {
            if (m_panels.Count != 0)
            {
                int last = m_panels.Count - 1;
                return m_panels[last].ButtonText;
            }
            return string.Empty;
        }
        public bool IsBoxPanel(string name)
        {
            if (GetBoxPanel(name) == null)
            {
                return false;
            }
            return true;
        }

        private DesignerToolBoxPanel GetBoxPanel(string name)
        {
            DesignerToolBoxPanel panel = null;
            foreach (DesignerToolBoxPanel o in m_panels)
            {
                if (o.ButtonText == name)
                {
                    panel = o;
                    break;
                }
            }
            return panel;
        }
        /// <summary>
        /// Returns the position of the first panel with that name, or m_panels.Count when none
        /// matches; DelBox calls it only after GetBoxPanel has found the panel.
        /// </summary>
        private int GetBoxIndex(string name)
        {
            int index = 0;
            foreach (DesignerToolBoxPanel o in m_panels)
            {
                if (o.ButtonText == name)
                {
                    break;
                }
                index++;
            }
            return index;
        }
        #endregion

        #region method event
        /// <summary>
        /// Events from anything other than a DesignerToolBoxPanel are ignored. The key "checked"
        /// means the sender asks to be selected; it is handled like SelectBox(name) but matched by
        /// reference. Any other key is passed on.
        /// </summary>
        private void boxPanel_SetNotify(object sender, InfoEventArgs e)
        {
            DesignerToolBoxPanel panel = sender as DesignerToolBoxPanel;
            if (panel != null)
            {
                if (e.Key == "checked")
                {
                    ControllUpdater.BeginUpdate(this);

                    foreach (DesignerToolBoxPanel o in m_panels)
                    {
                        if (o != panel)
                        {
                            o.Checked = false;
                        }
                        else
                        {
                            o.Checked = true;
                        }
                    }
                    BuildBoxPanel();
                    ControllUpdater.EndUpdate(this);
                }
                else
                {
                    CallSetNotify(e.Key);
                }
            }
        }
        protected bool CallSetNotify(string key)
        {
            bool rc = true;

            InfoEventArgs args = new InfoEventArgs();
            {
                args.Info = this;
                args.Key = key;
            }

            if (SetNotify != null)
            {
                SetNotify(this, args);
            }

            return rc;
        }
        #endregion

        #region method builder
        /// <summary>
        /// Rebuilds the table from scratch so that rows follow m_panels order. Example: three
        /// panels with the second checked give Absolute 34, Percent 100, Absolute 34, so the middle
        /// panel takes the height left after 68 pixels.
        /// </summary>
        private bool BuildBoxPanel()
        {
            bool rc = true;

            ControllUpdater.BeginUpdate(this);

            RowStyles.Clear();
            Controls.Clear();
            int index = 0;
            foreach (DesignerToolBoxPanel panel in m_panels)
            {
                if(panel.Checked)
                {
                    RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                }
                else
                {
                    RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
                }
                Controls.Add(panel, 0, index);
                index++;
            }


            ControllUpdater.EndUpdate(this);

            return rc;
        }
        #endregion

        #region method overrides
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
                components = null;
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion
    }
    #endregion
}
