using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Core;
using Designer.Memory;
using Designer.Widget;

namespace Designer.UI
{
    /// <summary>
    /// Component palette: the categories of GlobalDatabase as a tree, one branch per category
    /// group, one leaf per display name (categories sharing a display name, such as the delays,
    /// give one leaf). A leaf is placed by dragging it onto a DiagramView (the view reads the
    /// dragged TreeNode's Text, see DiagramView.DoExternalDrag/DoExternalDrop), or by a double
    /// click, which puts the application into stamp mode with the object made for that leaf.
    /// </summary>
    public class ComponentPanel : UserControl
    {
        // Names the view takes besides the category display names (DiagramView.SoundFlowAndSelection.cs,
        // DROP_ACCEPTABLE_NAME_LIST). The slot in/out categories are placed together as SLOT.
        private const string NAME_TEXT = "Text";
        private const string NAME_USER_BLOCK = "User Defined Block";
        private const string NAME_SLOT = "SLOT";
        private const string NAME_SNAKE_INPUT = "Transmitter";
        private const string NAME_SNAKE_OUTPUT = "Receiver";

        private LocalDatabase m_localDB = null;

        internal DesignerTreeView treeView;

        public ComponentPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ローカルDBをセットアップし、カテゴリのツリーを作る
        /// </summary>
        public bool Setup(LocalDatabase localDB)
        {
            m_localDB = localDB;

            GlobalDatabase g = GlobalDatabaseInstance.instance();
            g.Categories.AddNotify += new AddEventHandler(Categories_Notify);
            g.Categories.DelNotify += new DelEventHandler(Categories_Notify);

            return BuildTree();
        }

        private void Categories_Notify(object sender, InfoEventArgs e)
        {
            BuildTree();
        }

        /// <summary>
        /// ツリーの再構築
        /// </summary>
        private bool BuildTree()
        {
            GlobalDatabase g = GlobalDatabaseInstance.instance();

            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            Dictionary<string, TreeNode> groups = new Dictionary<string, TreeNode>();
            HashSet<string> placed = new HashSet<string>();
            foreach (Category category in g.Categories)
            {
                string id = category.ID.ToString("B").ToUpper();
                string name = category.DispName;
                if (id == Category.GUID_SLOT_IN || id == Category.GUID_SLOT_OUT)
                {
                    name = NAME_SLOT;
                }
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                string group = (category.Group != null) ? category.Group : "";
                if (!placed.Add(group + "\n" + name))
                {
                    continue;
                }

                TreeNodeCollection parent = treeView.Nodes;
                if (group.Length > 0)
                {
                    TreeNode groupNode;
                    if (!groups.TryGetValue(group, out groupNode))
                    {
                        groupNode = new TreeNode(group);
                        groups.Add(group, groupNode);
                        treeView.Nodes.Add(groupNode);
                    }
                    parent = groupNode.Nodes;
                }
                TreeNode leaf = new TreeNode(name);
                leaf.Tag = category;
                parent.Add(leaf);
            }

            foreach (string name in new string[] { NAME_TEXT, NAME_USER_BLOCK, NAME_SNAKE_INPUT, NAME_SNAKE_OUTPUT })
            {
                TreeNode leaf = new TreeNode(name);
                leaf.Tag = name;
                treeView.Nodes.Add(leaf);
            }

            treeView.ExpandAll();
            treeView.EndUpdate();
            return true;
        }

        private static bool IsLeaf(TreeNode node)
        {
            return node != null && node.Tag != null;
        }

        private void treeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (!IsLeaf(node))
            {
                return;
            }
            treeView.SelectedNode = node;
            DoDragDrop(node, DragDropEffects.Copy | DragDropEffects.Scroll);
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !IsLeaf(e.Node))
            {
                return;
            }
            StartStamp(e.Node.Text);
        }

        /// <summary>
        /// Makes the object for the leaf in the current view (through its dialog where the
        /// category asks for one) and hands it to the views as the stamp: each later click in a
        /// view places a copy, until Esc or the view loses focus.
        /// </summary>
        private bool StartStamp(string dispName)
        {
            if (m_localDB == null)
            {
                return false;
            }
            Memory.Application app = GlobalDatabaseInstance.instance().Application;
            if (Utility.isShowSetup(app))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            DeviceTabControl tabs = m_localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
            DiagramView view = (tabs != null) ? tabs.GetCurrentView() as DiagramView : null;
            if (view == null)
            {
                return false;
            }

            List<object> prmList = new List<object>();
            GoObject obj = view.CreateObjectFromCategoryDispName(ref prmList, dispName, Cursor.Position, true, false, 0, false);
            if (!(obj is DiagramNode) && !(obj is DiagramTextNode))
            {
                return false;
            }

            // The views take the stamp when Mode changes, so the data goes first.
            app.StampPrmList = prmList;
            app.StampData = obj;
            app.Mode = app.Mode | Memory.Application.MODE.Stamp;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GlobalDatabase g = GlobalDatabaseInstance.instance();
                g.Categories.AddNotify -= new AddEventHandler(Categories_Notify);
                g.Categories.DelNotify -= new DelEventHandler(Categories_Notify);
                m_localDB = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.treeView = new DesignerTreeView();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ItemHeight = 18;
            this.treeView.Name = "treeView";
            this.treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
            this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
            // 
            // ComponentPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.Controls.Add(this.treeView);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ComponentPanel";
            this.Size = new System.Drawing.Size(211, 400);
            this.ResumeLayout(false);
        }
    }
}
