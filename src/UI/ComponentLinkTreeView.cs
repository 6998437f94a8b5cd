/*
 * Shows the component link groups of a LocalDatabase as a check-box tree and turns user edits on
 * it into commands. Each group is a root node; under it sit one folder per component type, each
 * holding a node per Device with that device's CptLinkGroupItem nodes below it, plus one
 * Parameters folder of Parameter nodes. A cleared check mark on a Parameter node marks that
 * parameter as excluded for the group. Setup must run before the tree is used; RefreshTree then
 * builds the tree, and the add, delete and set notifications of groups, items, devices and diagram
 * objects keep it current. Renames, drops and check changes are sent out as ConnecterInterface or
 * SequenceManager commands, and every structural change is bracketed by UpdateControl(true) and
 * UpdateControl(false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Designer.Common;
using Designer.Core;
using Designer.Memory;
using Designer.Properties;
using Designer.Sequence;
using Designer.Widget;
using Component = Designer.Memory.Component;

namespace Designer.UI
{
    /// <summary>
    /// Builds on DesignerTreeView, whose members AllNodes, HideCheckBox, NodeSearch and the
    /// info-message properties are used here. All node lookups in this class go through AllNodes
    /// and compare the UniqID of each node's Info tag, so nodes whose Tag is a plain string, the
    /// two folder kinds, are never found by id.
    /// </summary>
    public class ComponentLinkTreeView : DesignerTreeView
    {
        // Event
        public event SetEventHandler SetNotify;
        /// <summary>
        /// Keys placed in InfoEventArgs.Key by SendSetNotify when the SetNotify event is raised.
        /// The selected key carries the current SelectedNode, which may be null, and is raised
        /// after most tree changes. The deleted key only asks the listener to delete the node; the
        /// view removes nothing itself until the model's delete notification comes back.
        /// </summary>
        public const string NOTIFY_TREENODE_SELECTED = "ntf_TreeNode_Selected";
        public const string NOTIFY_TREENODE_DELETED = "ntf_TreeNode_Deleted";

        /// <summary>
        /// Tags of the two folder kinds. Because these tags are strings rather than Info objects,
        /// OnDrawNode draws both with the folder image, and CanDelete and CanAllOnOff tell them
        /// apart by comparing against TREE_NODE_PRMS.
        /// </summary>
        public const string TREE_NODE_CPT_TYPE = "treeNodeCptType";
        public const string TREE_NODE_PRMS = "treeNodePrms";

        // Internal Object
        private LocalDatabase m_localDB = null;
        /// <summary>
        /// Inline text box for renaming a group node. It is created hidden in InitializeWidget,
        /// added as a child control, positioned over a node by ShowTreeText, and hidden again by
        /// OnMouseWheel because its bounds are fixed from the node's position when it was shown.
        /// </summary>
        private TreeText m_treeText = null;
        // Private Control
        private ToolStripMenuItem m_findMenuItem = null;
        /// <summary>
        /// Context menu entries. Their Enabled state is recomputed by buildContextMenu each time
        /// the menu opens, so it always reflects the node selected at that moment.
        /// </summary>
        private ToolStripMenuItem m_delMenuItem = null;
        private ToolStripMenuItem m_allOnMenuItem = null;
        private ToolStripMenuItem m_allOffMenuItem = null;

        /// <summary>
        /// Designer container created by InitializeComponent and disposed at the end of Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs before InitializeWidget so the components container exists
        /// before the widget builds its child controls and menu.
        /// </summary>
        public ComponentLinkTreeView()
            : base()
        {
            InitializeComponent();
            InitializeWidget();
        }
        /// <summary>
        /// Designer-support constructor; adding the control to the container lets the container
        /// dispose it together with its other components.
        /// </summary>
        public ComponentLinkTreeView(IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            InitializeComponent();
            InitializeWidget();
        }

        /////
        // Method
        public bool Setup(LocalDatabase localDB)
        {
            // Attaches the database and subscribes to its device and group collection
            // notifications, then to this control's drag and selection events. Registering in
            // Controllers is what lets other code find this view by type, just as this class finds
            // SequenceManager and DeviceTabControl. Any exception, for example from a null
            // localDB, is logged and makes the result false. The += lines have no preceding -=, so
            // a second call would subscribe every handler again.
            bool rtc = true;

            try
            {
                // Setup Internal Object -----
                m_localDB = localDB;
                // Set management
                m_localDB.Controllers.AddInfo(this);

                // Device notifications only hook or unhook Device.SetNotify and remove device
                // nodes; a device gets a node only when an item that refers to it is added.
                m_localDB.Devices.AddNotify += new AddEventHandler(Devices_AddNotify);
                m_localDB.Devices.DelNotify += new DelEventHandler(Devices_DelNotify);

                // Only collection-level group events are hooked here; per-group SetNotify and
                // per-group item notifications are attached in RefreshTree and cptLinks_AddNotify
                // as each group node is created.
                m_localDB.CptLinkGroups.AddNotify += new AddEventHandler(cptLinks_AddNotify);
                m_localDB.CptLinkGroups.DelNotify += new DelEventHandler(cptLinks_DelNotify);

                // Setup UI Event
                DragDrop += new DragEventHandler(GlobalConponentLinkTreeView_DragDrop);
                // The tree is a drop target for component lists from other views; DragOver only
                // sets the effect, and DragDrop turns an accepted drop into a command.
                DragOver += new DragEventHandler(GlobalConponentLinkTreeView_DragOver);
                AfterSelect += new TreeViewEventHandler(GlobalConponentLinkTreeView_AfterSelect);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]Setup: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Rebuilds the whole tree from m_localDB.CptLinkGroups: clears every node, then for each
        /// group adds its root node, re-subscribes its handlers and adds all its items with
        /// refreshing set to true. The loop stops at the first group that fails, so a false result
        /// can leave a partly built tree.
        /// </summary>
        public bool RefreshTree()
        {
            bool rtc = true;

            try
            {
                // Held for the whole rebuild; the helper methods called below open and close their
                // own UpdateControl brackets inside this one.
                UpdateControl(true);

                this.Nodes.Clear();

                foreach (CptLinkGroup cptLink in m_localDB.CptLinkGroups)
                {
                    rtc = AddCptLinkToTreeView(cptLink);

                    if (rtc == true)
                    {
                        // Removing before adding keeps exactly one subscription per group however
                        // often RefreshTree runs; removing a delegate that was never added does
                        // nothing, and a new delegate with the same target and method matches the
                        // earlier one.
                        cptLink.SetNotify -= new SetEventHandler(cptLink_SetNotify);
                        cptLink.Items.AddNotify -= new AddEventHandler(cptLinkItem_AddNotify);
                        cptLink.Items.DelNotify -= new DelEventHandler(cptLinkItem_DelNotify);

                        cptLink.SetNotify += new SetEventHandler(cptLink_SetNotify);
                        cptLink.Items.AddNotify += new AddEventHandler(cptLinkItem_AddNotify);
                        cptLink.Items.DelNotify += new DelEventHandler(cptLinkItem_DelNotify);

                        // With refreshing true, AddCptLinkItemsToTreeView builds the nodes and
                        // parameter lists but skips clearing and re-sending exception parameters,
                        // so a reload issues no exception commands.
                        rtc = AddCptLinkItemsToTreeView(cptLink.Items, true);
                    }

                    // A failed group ends the loop; later groups are not added and rtc stays
                    // false.
                    if (rtc == false) break;
                }

                if (rtc == true)
                {
                    // After a full rebuild the first root node becomes the selection. With no
                    // groups, the value notified is whatever SelectedNode holds after the Clear.
                    // Setting SelectedNode raises AfterSelect, which also notifies, so listeners
                    // can receive the selection twice.
                    TreeNode selectedNode = SelectedNode;
                    if (0 < this.Nodes.Count)
                    {
                        selectedNode = this.Nodes[0];
                        SelectedNode = selectedNode;
                    }

                    SendSetNotify(NOTIFY_TREENODE_SELECTED, selectedNode);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]RefreshTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Refreshes the Parameters folder of the component-type folder that holds the given item's
        /// node. Returns false when the item is null or has no node in the tree.
        /// </summary>
        public bool RefreshTree(CptLinkGroupItem cptLinkItem)
        {
            bool rtc = true;

            try
            {
                TreeNode findNode = null;

                // Each later step runs only while rtc is still true, the same pattern used by
                // every method that returns rtc.
                if (cptLinkItem == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    findNode = GetTreeNodeOnce(cptLinkItem.UniqID);
                    if (findNode == null)
                    {
                        rtc = false;
                    }
                }

                if (rtc == true)
                {
                    UpdateControl(true);

                    // An item node sits under its device node, whose parent is the component-type
                    // folder; that folder is the node RebuildParametersTreeNode expects, despite
                    // the local variable names.
                    TreeNode cptTypeNode = findNode.Parent;
                    TreeNode cptLinkNode = cptTypeNode.Parent;

                    // Besides refilling the parameter nodes, the rebuild clears and re-sends the
                    // group's exception parameters for that type.
                    RebuildParametersTreeNode(cptLinkNode);

                    // The selection itself is unchanged, but listeners are told to re-read it
                    // because its parameter list may have changed.
                    SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]RefreshTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }

        /// <summary>
        /// Public entry for adding a batch of items at once. A null list returns false without
        /// touching the tree. Because refreshing stays false, every affected group also has its
        /// exception parameters cleared and re-sent from the new check state.
        /// </summary>
        public bool AddCptLinkItemsFromSequence(List<CptLinkGroupItem> cptLinkItems)
        {
            bool rtc = true;

            try
            {
                // Unlike cptLinkItem_AddNotify, this path is not skipped while the view is inside
                // a ControllUpdater update block.
                if (cptLinkItems != null)
                {
                    rtc = AddCptLinkItemsToTreeView(cptLinkItems);
                }
                else
                {
                    rtc = false;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]AddCptLinkItemsFromSequence: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Adding is refused only while Utility.isShowSetup reports true for the application; the
        /// same condition also blocks deleting, all on or off, dropping, renaming and changing
        /// check marks elsewhere in this class.
        /// </summary>
        public bool CanAdd()
        {
            try
            {
                bool rtc = true;

                // System Editor
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                // Any exception while reading the global database ends in the catch, which also
                // answers false.
                if (Utility.isShowSetup(gdb.Application) == true)
                {
                    rtc = false;
                }

                return rtc;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]CanAdd: " + e.StackTrace + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Deleting is allowed outside setup mode for a selected group, component-type folder,
        /// device or item node. Parameter nodes and the Parameters folder are refused because they
        /// are derived from the members and are not deleted on their own.
        /// </summary>
        public bool CanDelete()
        {
            try
            {
                bool rtc = true;

                // System Editor
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                if (Utility.isShowSetup(gdb.Application) == true)
                {
                    rtc = false;
                }

                // A null selection turns rtc false, so the Tag tests below never read a null node.
                if (SelectedNode == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // The type folder also has a string tag, TREE_NODE_CPT_TYPE, so it passes this
                    // test and stays deletable.
                    if (SelectedNode.Tag is Parameter)
                    {
                        rtc = false;
                    }
                    else if (SelectedNode.Tag is String)
                    {
                        if (SelectedNode.Tag.ToString() == TREE_NODE_PRMS)
                        {
                            rtc = false;
                        }
                    }
                }

                return rtc;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]CanDelete: " + e.StackTrace + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Find is offered only for item nodes, the only nodes that map to a single component;
        /// setup mode is not consulted here.
        /// </summary>
        public bool CanFind()
        {
            try
            {
                bool rtc = true;

                if (SelectedNode == null)
                {
                    rtc = false;
                }
                else
                {
                    // Group, folder, device and parameter nodes all fail this test.
                    if ((SelectedNode.Tag is CptLinkGroupItem) == false)
                    {
                        rtc = false;
                    }
                }

                return rtc;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]CanFind: " + e.StackTrace + e.Message);
                return false;
            }
        }
        /// <summary>
        /// All on and all off apply to the whole Parameters folder, so they are enabled when the
        /// selection is that folder or one of its Parameter nodes, outside setup mode. Any other
        /// string-tagged node, such as a type folder, and every Info-tagged node answer false.
        /// </summary>
        public bool CanAllOnOff()
        {
            try
            {
                bool rtc = true;

                // System Editor
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                if (Utility.isShowSetup(gdb.Application) == true)
                {
                    rtc = false;
                }

                if (SelectedNode == null)
                {
                    rtc = false;
                }

                if (rtc == true && SelectedNode == null)
                {
                    rtc = false;
                }

                // A Parameter node passes as it is; ParameterAllOnOff later moves up to its parent
                // folder.
                if (rtc == true)
                {
                    if (SelectedNode.Tag is Parameter)
                    {
                        // pass
                    }
                    else if (SelectedNode.Tag is String)
                    {
                        if (SelectedNode.Tag.ToString() != TREE_NODE_PRMS)
                        {
                            rtc = false;
                        }
                    }
                    else
                    {
                        rtc = false;
                    }
                }

                return rtc;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]CanAllOnOff: " + e.StackTrace + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the group that owns any node by walking up the tree; it answers null for a null
        /// node or for a node with no group ancestor.
        /// </summary>
        public CptLinkGroup GetCptLink(TreeNode node)
        {
            CptLinkGroup returnValue = null;

            try
            {
                // Exceptions are handled inside the helper, which returns null in that case as
                // well.
                returnValue = GetCptLinkBelongFromTreeNode(node);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetCptLink: " + e.StackTrace + e.Message);
            }

            return returnValue;
        }

        /////
        // Protected Method
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Draws the text part of each node, since InitializeWidget sets OwnerDrawText. Nodes
            // whose tag maps to an icon get the icon drawn at the left of e.Bounds and their text
            // shifted right by the icon width. Other nodes are only cleared and written, with a
            // 5-pixel indent for parameter nodes. The selected node uses the system highlight
            // colours while the control has focus and a gray background with the normal fore
            // colour otherwise.
            try
            {
                TreeNode node = e.Node;
                Graphics grp = e.Graphics;
                Rectangle bounds = e.Bounds;

                Image image = null;
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;
                format.Trimming = StringTrimming.None;

                // The image is chosen by tag type: group, device, item, then any string tag, so
                // both the type folder and the Parameters folder get the folder image. Parameter
                // nodes fall to null and take the no-image branch.
                if (node.Tag is CptLinkGroup)
                {
                    image = Resources.TREE_GROUP;
                }
                else if (node.Tag is Device)
                {
                    image = Resources.TREE_DEVICE;
                }
                else if (node.Tag is CptLinkGroupItem)
                {
                    image = Resources.TREE_COMPONENT;
                }
                else if (node.Tag is String)
                {
                    image = Resources.TREE_FOLDER;
                }
                else
                {
                    image = null;
                }

                // Within each branch the selected and unselected paths differ only in colours, and
                // every brush is released by its using block.
                if (image != null)
                {
                    // The cleared area is widened by the image width because the text moves right
                    // by that amount. With bounds 60 pixels wide and a 16-pixel image, 76 pixels
                    // are cleared before drawing.
                    Rectangle rectangle = new Rectangle(bounds.X, bounds.Y,
                                                        bounds.Width + image.Width, bounds.Height);
                    using (SolidBrush brush = new SolidBrush(BackColor))
                    {
                        grp.FillRectangle(brush, rectangle);
                    }
                    grp.DrawImage(image, bounds.X, bounds.Y, image.Width, image.Height);
                    // From here bounds is the text area only, so the highlight does not cover the
                    // icon.
                    bounds.X += image.Width;
                    // Comparing against SelectedNode rather than e.State keeps the highlight tied
                    // to the control's own selection.
                    if (node == SelectedNode)
                    {
                        Color backgroundColor = Color.Empty;
                        Color foregroundColor = Color.Empty;
                        if (Focused == true)
                        {
                            backgroundColor = SystemColors.Highlight;
                            foregroundColor = SystemColors.HighlightText;
                        }
                        else
                        {
                            // Fixed gray marks the selection while another control has focus.
                            backgroundColor = Color.FromArgb(180, 180, 180);
                            foregroundColor = ForeColor;
                        }
                        using (SolidBrush brush = new SolidBrush(backgroundColor))
                        {
                            grp.FillRectangle(brush, bounds);
                        }
                        using (SolidBrush brush = new SolidBrush(foregroundColor))
                        {
                            grp.DrawString(node.Text, Font, brush, bounds, format);
                        }
                    }
                    else
                    {
                        using (SolidBrush brush = new SolidBrush(BackColor))
                        {
                            grp.FillRectangle(brush, bounds);
                        }
                        using (SolidBrush brush = new SolidBrush(node.ForeColor))
                        {
                            grp.DrawString(node.Text, Font, brush, bounds, format);
                        }
                    }
                    // The image is disposed after each draw; the next paint fetches it from
                    // Resources again.
                    image.Dispose();
                    image = null;
                }
                else
                {
                    // Starting one pixel in keeps the fill from covering the pixel just left of
                    // the text area.
                    Rectangle rectangle = new Rectangle(bounds.X + 1, bounds.Y,
                                                        bounds.Width, bounds.Height);
                    using (SolidBrush brush = new SolidBrush(BackColor))
                    {
                        grp.FillRectangle(brush, rectangle);
                    }
                    // The extra 5-pixel indent applies to Parameter nodes only, which have no icon
                    // to push their text right.
                    if (node.Tag is Parameter)
                    {
                        bounds.X += 5;
                    }
                    if (node == SelectedNode)
                    {
                        Color backgroundColor = Color.Empty;
                        Color foregroundColor = Color.Empty;
                        if (Focused == true)
                        {
                            backgroundColor = SystemColors.Highlight;
                            foregroundColor = SystemColors.HighlightText;
                        }
                        else
                        {
                            backgroundColor = Color.FromArgb(180, 180, 180);
                            foregroundColor = ForeColor;
                        }
                        using (SolidBrush brush = new SolidBrush(backgroundColor))
                        {
                            grp.FillRectangle(brush, bounds);
                        }
                        using (SolidBrush brush = new SolidBrush(foregroundColor))
                        {
                            grp.DrawString(node.Text, Font, brush, bounds, format);
                        }
                    }
                    else
                    {
                        using (SolidBrush brush = new SolidBrush(BackColor))
                        {
                            grp.FillRectangle(brush, bounds);
                        }
                        using (SolidBrush brush = new SolidBrush(node.ForeColor))
                        {
                            grp.DrawString(node.Text, Font, brush, bounds, format);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnDrawNode: " + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// Left-clicking the text of the group node that is already selected opens the inline
        /// rename editor, except in setup mode; a left click on any other node selects it. Other
        /// buttons also select the clicked node, so a right click makes the context menu act on
        /// that node.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // The base handler runs first, so the selection comparison below sees the state
                // after the framework has processed the click.
                base.OnNodeMouseClick(e);

                // Only left clicks can start a rename.
                if (e.Button == MouseButtons.Left)
                {
                    TreeNode selectedNode = e.Node;
                    if (selectedNode != null && selectedNode == SelectedNode)
                    {
                        Rectangle bounds = selectedNode.Bounds;
                        // The hit area is the node bounds moved right by one icon width, matching
                        // where the text is drawn. With node bounds starting at 40 and a 16-pixel
                        // icon, the test area starts at 56.
                        bounds.X += Resources.TREE_COMPONENT.Width;
                        // Only group nodes can be renamed, and only when the click lands inside
                        // that shifted area.
                        if (selectedNode.Tag is CptLinkGroup && bounds.Contains(e.Location) == true)
                        {
                            // System Editor
                            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                            // In setup mode the click is ignored without opening the editor.
                            if (Utility.isShowSetup(gdb.Application) == true)
                            {
                                return;
                            }

                            ShowTreeText(selectedNode);
                        }
                    }
                    else
                    {
                        // A first click on an unselected node only selects it; a second click is
                        // needed to rename.
                        SelectedNode = selectedNode;
                    }
                }
                else
                {
                    // Selecting on right click runs before the context menu opens, so
                    // buildContextMenu sees the clicked node.
                    SelectedNode = e.Node;
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnNodeMouseClick: " + exp.StackTrace + exp.Message);
            }
        }
        /// <summary>
        /// Scrolling moves nodes away from where the rename editor was placed, so an open editor is
        /// closed.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            try
            {
                base.OnMouseWheel(e);
                // m_treeText is created in InitializeWidget; if that failed early, this line
                // throws and the exception is only logged.
                if (m_treeText.Visible == true)
                {
                    m_treeText.Hide();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnMouseWheel: " + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// Keyboard shortcuts act on the current selection before the base handler runs. Delete
        /// raises NOTIFY_TREENODE_DELETED for any selected node and leaves the decision to the
        /// listener. Ctrl+F runs Find, which does nothing for non-item nodes. F2 on a group node
        /// opens the rename editor unless setup mode is active.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (SelectedNode != null)
                {
                    // The key is reported to the listener without consulting CanDelete; the
                    // listener receives the node itself.
                    if (e.KeyCode == Keys.Delete)
                    {
                        SendSetNotify(NOTIFY_TREENODE_DELETED, SelectedNode);
                    }
                    else if (e.Control && e.KeyCode == Keys.F)
                    {
                        // Find returns false for anything but an item node, so Ctrl+F on other
                        // nodes has no effect.
                        Find(SelectedNode);
                    }
                    else if (e.KeyCode == Keys.F2 && (SelectedNode.Tag is CptLinkGroup))
                    {
                        // System Editor
                        GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                        if (Utility.isShowSetup(gdb.Application) == true)
                        {
                            // pass
                        }
                        else
                        {
                            ShowTreeText(SelectedNode);
                        }
                    }
                }

                // The base handler always runs, so arrow-key navigation still works after these
                // shortcuts.
                base.OnKeyDown(e);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnKeyDown: " + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// In setup mode every check-box change is cancelled with a warning. This covers check
        /// changes made by code on nodes already in the tree as well as user clicks.
        /// </summary>
        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            try
            {
                // System Editor
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                // The test runs before the base handler so the change is cancelled before any
                // BeforeCheck subscriber sees it.
                if (Utility.isShowSetup(gdb.Application) == true)
                {
                    MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Gang Edit Group", MessageBoxButtons.OK,
                                         MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    // Cancelling here means OnAfterCheck never runs, so no exception command is
                    // sent.
                    e.Cancel = true;
                    return;
                }

                base.OnBeforeCheck(e);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnBeforeCheck: " + ex.StackTrace + ex.Message);
            }
        }
        /// <summary>
        /// Turns a check change into an exception command: clearing a check registers the parameter
        /// as an exception, setting it removes the exception. Only nodes that are in the tree raise
        /// this, so code that sets Checked on detached nodes sends nothing.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            try
            {
                // The base handler runs first so the node's new Checked value is read.
                base.OnAfterCheck(e);

                bool isChecked = e.Node.Checked;

                // regist is the inverse of the new state; unchecking a node sends
                // ConnecterInterface.add and checking sends ConnecterInterface.del.
                SendExeptionPrm(e.Node, !isChecked);

                // The selection is re-notified so listeners showing it see the changed check
                // state.
                SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]OnAfterCheck: " + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Undoes every subscription made by Setup, RefreshTree, cptLinks_AddNotify,
        /// Devices_AddNotify and AddCptLinkItemsToTreeView before releasing child controls, so
        /// model notifications no longer reach a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removal uses new delegates that compare equal to the ones added, which is enough
                // for event removal.
                DragDrop -= new DragEventHandler(GlobalConponentLinkTreeView_DragDrop);
                DragOver -= new DragEventHandler(GlobalConponentLinkTreeView_DragOver);
                AfterSelect -= new TreeViewEventHandler(GlobalConponentLinkTreeView_AfterSelect);

                // Device and diagram object handlers are removed across m_localDB.SupportedDevices
                // and all their Objects, as well as per group and per group's items.
                if (m_localDB != null)
                {
                    m_localDB.Devices.AddNotify -= new AddEventHandler(Devices_AddNotify);
                    m_localDB.Devices.DelNotify -= new DelEventHandler(Devices_DelNotify);
                    foreach (Device device in m_localDB.SupportedDevices)
                    {
                        device.SetNotify -= new SetEventHandler(Device_SetNotify);
                        foreach (DiagramObject diagramObject in device.Objects)
                        {
                            diagramObject.SetNotify -= new SetEventHandler(DiagramObject_SetNotify);
                        }
                    }

                    m_localDB.CptLinkGroups.AddNotify -= new AddEventHandler(cptLinks_AddNotify);
                    m_localDB.CptLinkGroups.DelNotify -= new DelEventHandler(cptLinks_DelNotify);
                    // Each group's item notifications are removed the same way RefreshTree and
                    // cptLinks_DelNotify remove them.
                    foreach (CptLinkGroup cptLink in m_localDB.CptLinkGroups)
                    {
                        cptLink.SetNotify -= new SetEventHandler(cptLink_SetNotify);
                        cptLink.Items.AddNotify -= new AddEventHandler(cptLinkItem_AddNotify);
                        cptLink.Items.DelNotify -= new DelEventHandler(cptLinkItem_DelNotify);
                    }
                }

                // The Opened handler is removed before the menu is disposed below.
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Opened -= new EventHandler(ContextMenuStrip_Opened);
                }

                // Leaving Controllers means GetControllerObject lookups on this database no longer
                // return this view.
                if (m_localDB != null)
                {
                    m_localDB.Controllers.Remove(this);
                }
                // Clearing the field after unregistering is what lets later code test m_localDB
                // for null.
                m_localDB = null;

                if (m_findMenuItem != null)
                {
                    m_findMenuItem.Dispose();
                    m_findMenuItem = null;
                }
                if (m_delMenuItem != null)
                {
                    m_delMenuItem.Dispose();
                    m_delMenuItem = null;
                }
                // The rename editor was added to Controls; it is disposed here explicitly.
                if (m_treeText != null)
                {
                    m_treeText.Dispose();
                    m_treeText = null;
                }
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Dispose();
                    ContextMenuStrip = null;
                }
            }

            // The designer container is released after the custom cleanup, then the base class
            // finishes disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /////
        // Private Method
        /////
        // Event
        private void GlobalConponentLinkTreeView_DragOver(object sender, DragEventArgs e)
        {
            // The effect computed by GetDragDropEffects decides the drag cursor: All for an
            // acceptable payload, Scroll for every rejection.
            try
            {
                // The payload is parsed again on every DragOver event, since no result is cached
                // between events.
                e.Effect = GetDragDropEffects(e);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GlobalConponentLinkTreeView_DragOver: " + ex.StackTrace + ex.Message);
            }
        }
        private void GlobalConponentLinkTreeView_DragDrop(object sender, DragEventArgs e)
        {
            // Validates the payload again at drop time. An accepted drop becomes an add command
            // for the group under the drop point; a rejected one shows a warning when the parsed
            // payload carries a cpts or prms list.
            try
            {
                // Starts at All because GetDragDropInfo only lowers the effect as its checks fail.
                DragDropEffects actEffect = DragDropEffects.All;
                Dictionary<string, object> dropItems = new Dictionary<string, object>();
                // GetDragDropInfo returns false only when it throws, so a rejected drop still
                // enters this block and reaches the warnings.
                if (GetDragDropInfo(e, ref actEffect, ref dropItems) == true)
                {
                    // Only the All effect marks a drop that passed every check.
                    if (actEffect == DragDropEffects.All)
                    {
                        // DragEventArgs reports screen coordinates, so the point is converted to
                        // client coordinates before the hit test.
                        TreeNode node = GetNodeAt(this.PointToClient(new System.Drawing.Point(e.X, e.Y)));
                        if (node != null)
                        {
                            // Dropping on any node inside a group, even a parameter or item node,
                            // adds to that group; a drop on empty space finds no node and does
                            // nothing.
                            CptLinkGroup cptLink = GetCptLinkBelongFromTreeNode(node);
                            if (cptLink != null)
                            {
                                AddCmdCptLinkItemFormDrop(cptLink, dropItems);
                            }
                        }
                    }
                    else
                    {
                        // A payload rejected before JSON parsing leaves dropItems empty, so
                        // neither warning appears.
                        if (dropItems.ContainsKey("cpts"))
                        {
                            MessageBox.Show(Resources.CPTLINK_INVALID_DATA, "MRX Designer",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (dropItems.ContainsKey("prms"))
                        {
                            MessageBox.Show(Resources.CPTLINK_NOT_PRM, "MRX Designer",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GlobalConponentLinkTreeView_DragDrop: " + ex.StackTrace + ex.Message);
            }
        }
        private void GlobalConponentLinkTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Every selection change is forwarded to listeners with the newly selected node.
            try
            {
                SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GlobalConponentLinkTreeView_AfterSelect: " + ex.StackTrace + ex.Message);
            }
        }

        // ContextMenu Event

        private void ContextMenuStrip_Opened(object sender, EventArgs e)
        {
            // Recomputes which entries are enabled for the node selected when the menu opens.
            buildContextMenu();
        }

        private void ToolStripMenuItem_Find_OnClick(object sender, EventArgs e)
        {
            // The menu entries repeat the keyboard shortcuts: Find here and Delete below act on
            // the selection.
            if (SelectedNode != null)
            {
                Find(SelectedNode);
            }
        }
        private void ToolStripMenuItem_Delete_OnClick(object sender, EventArgs e)
        {
            // Like the Delete key, this only reports the node to the listener.
            if (SelectedNode != null)
            {
                SendSetNotify(NOTIFY_TREENODE_DELETED, SelectedNode);
            }
        }
        private void ToolStripMenuItem_AllOn_OnClick(object sender, EventArgs e)
        {
            // ParameterAllOnOff re-checks CanAllOnOff, so this entry does nothing for other nodes
            // even if it were enabled.
            if (SelectedNode != null)
            {
                ParameterAllOnOff(SelectedNode, true);
            }
        }
        private void ToolStripMenuItem_AllOff_OnClick(object sender, EventArgs e)
        {
            // Turning all off registers every parameter of the folder as an exception.
            if (SelectedNode != null)
            {
                ParameterAllOnOff(SelectedNode, false);
            }
        }
        // Notify Event
        private void cptLinks_AddNotify(object sender, InfoEventArgs e)
        {
            // Adds a root node for a new group and hooks its own notifications.
            try
            {
                // Every model handler returns at once while the database is busy; changes made
                // during that time appear only after RefreshTree rebuilds the tree.
                if (m_localDB.Busy == true)
                {
                    return;
                }

                // Only the group node is created here; the group's members appear through
                // cptLinkItem_AddNotify.
                CptLinkGroup cptLink = e.Info as CptLinkGroup;

                // Handlers are attached only when the node was added, so a group with no node
                // never drives updates.
                if (AddCptLinkToTreeView(cptLink) == true)
                {
                    cptLink.SetNotify += new SetEventHandler(cptLink_SetNotify);
                    cptLink.Items.AddNotify += new AddEventHandler(cptLinkItem_AddNotify);
                    cptLink.Items.DelNotify += new DelEventHandler(cptLinkItem_DelNotify);
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]cptLinks_AddNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void cptLinks_DelNotify(object sender, InfoEventArgs e)
        {
            // Removes the group's node, which also removes its whole subtree, and detaches the
            // group's handlers.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                CptLinkGroup cptLink = e.Info as CptLinkGroup;

                // When the group has no node, its handlers are left in place.
                if (DelCptLinkToTreeView(cptLink) == true)
                {
                    cptLink.SetNotify -= new SetEventHandler(cptLink_SetNotify);
                    cptLink.Items.AddNotify -= new AddEventHandler(cptLinkItem_AddNotify);
                    cptLink.Items.DelNotify -= new DelEventHandler(cptLinkItem_DelNotify);
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]cptLinks_DelNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void cptLink_SetNotify(object sender, InfoEventArgs e)
        {
            // A group change re-labels and re-sorts the group node when its label differs, then
            // selects it.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                CptLinkGroup cptLink = e.Info as CptLinkGroup;

                // SetCptLinkToTreeView ignores a null group and returns false.
                SetCptLinkToTreeView(cptLink);
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]cptLink_SetNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void cptLinkItem_AddNotify(object sender, InfoEventArgs e)
        {
            // Adds a single new member, using the same batch method as RefreshTree but with
            // refreshing false, so the group's exception parameters are cleared and re-sent.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                // Items added while this view is inside a ControllUpdater update block are not added
                // through this path.
                if (ControllUpdater.IsUpdate(this) == false)
                {
                    CptLinkGroupItem cptLinkItem = e.Info as CptLinkGroupItem;

                    // The one-element list goes through the full batch path, including selection
                    // and parameter list rebuild.
                    AddCptLinkItemsToTreeView(new List<CptLinkGroupItem> { cptLinkItem });
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]cptLinkItem_AddNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void cptLinkItem_DelNotify(object sender, InfoEventArgs e)
        {
            // Removes the member's node and rebuilds the parameter list of its type folder.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                CptLinkGroupItem cptLinkItem = e.Info as CptLinkGroupItem;

                DelCptLinkItemToTreeView(cptLinkItem);
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]cptLinkItem_DelNotify: " + exp.StackTrace + exp.Message);
            }
        }

        // Notify Event
        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            // Hooks Device.SetNotify only for devices whose Name is listed in the application's
            // SupportedDevices; no node is created here.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                Device device = e.Info as Device;

                // Only Support Config(Port) of Device
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                // The check compares by device name.
                if (gdb.Application.SupportedDevices.Contains(device.Name) == true)
                {
                    device.SetNotify += new SetEventHandler(Device_SetNotify);
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]Devices_AddNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            // Removes every node of the deleted device across all groups and type folders, then
            // stops listening to it.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                Device device = e.Info as Device;

                // The tree is updated before the handler is detached.
                DelDeviceToTreeView(device);
                device.SetNotify -= new SetEventHandler(Device_SetNotify);
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]Devices_DelNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void Device_SetNotify(object sender, InfoEventArgs e)
        {
            // A device change re-labels each of its nodes through SetDeviceToTreeView.
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                Device device = e.Info as Device;

                SetDeviceToTreeView(device);
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]Device_SetNotify: " + exp.StackTrace + exp.Message);
            }
        }
        private void DiagramObject_SetNotify(object sender, InfoEventArgs e)
        {
            try
            {
                if (m_localDB.Busy == true)
                {
                    return;
                }

                // DiagramObject_SetNotify is attached per item in AddCptLinkItemsToTreeView; a
                // change re-labels every item node of that component in all groups.
                DiagramObject diagramObject = e.Info as DiagramObject;

                SetComponentToTreeView(diagramObject);
            }
            catch (Exception exp)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]DiagramObject_SetNotify: " + exp.StackTrace + exp.Message);
            }
        }

        // Widget Internal Call 
        private bool InitializeWidget()
        {
            // Configures drawing, check boxes, the rename editor and the context menu; it runs
            // once from each constructor. On failure the remaining setup is skipped and false is
            // returned.
            bool rtc = true;

            #region
            try
            {
                // Set emptyMessage
                NodeSearch = true;
                // OwnerDrawText routes text drawing to OnDrawNode while the control still draws
                // lines, expanders and check boxes.
                DrawMode = TreeViewDrawMode.OwnerDrawText;
                // Check boxes are enabled for the whole tree; SortForAddNodes hides them on every
                // node that is not a Parameter.
                CheckBoxes = true;

                // Info messages shown by the base control guide the user to add a group and then
                // its members.
                FirstInfoMessage = Resources.TREE_ADD_CPTLINKGROUP;
                FirstInfoVisible = true;
                ContinueInfoMessage = Resources.TREE_ADD_CPTLINKGROUP_MEMBER;
                ContinueInfoVisible = true;


                // Callback given to TreeText, receiving the entered text and the node being
                // renamed. Empty text is ignored. A name already used by another group, compared
                // without case, shows a warning and sends nothing. Otherwise a cmd_CptLink set is
                // sent; the node text changes only when the group's SetNotify comes back.
                Action<string, TreeNode> action = new Action<string, TreeNode>((str, node) =>
                {
                    // Empty input cancels the rename without a message.
                    if (str == String.Empty) return ;

                    bool isSameName = false;
                    // Every group node in the tree is scanned.
                    foreach (TreeNode tNode in AllNodes())
                    {
                        CptLinkGroup cpl = tNode.Tag as CptLinkGroup;
                        if (cpl != null)
                        {
                            // Groups whose label equals the node's current text are skipped, which
                            // excludes the node being renamed, so changing only the case of its
                            // own name, say Main to MAIN, is allowed.
                            if (cpl.Label != node.Text)
                            {
                                if (str.ToLower() == cpl.Label.ToLower())
                                {
                                    isSameName = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A clash stops the rename before any command is built.
                    if (isSameName == true)
                    {
                        MessageBox.Show(Resources.SAME_NAME_USED, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    CptLinkGroup cptLink = node.Tag as CptLinkGroup;
                    if (cptLink != null)
                    {
                        // The entered text is passed through Utility.SubString with 39 before
                        // being sent.
                        string label = Utility.SubString(str, 39);

                        // The message names the system by _venueNo and the group by its ID in the
                        // B format, a GUID inside braces.
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("_venueNo", m_localDB.SystemNo);
                        parameters.Add("CptLinkUID", cptLink.ID.ToString("B"));
                        parameters.Add("CptLinkLabel", label);
                        // Only the command is sent here; the tree is re-labelled later by
                        // SetCptLinkToTreeView.
                        ConnecterInterface.set("cmd_CptLink", parameters);
                    }
                    return;
                });

                m_treeText = new TreeText(action);
                // not Display TreeText
                m_treeText.Hide();
                // The editor is a child control so its bounds are in the tree's client
                // coordinates.
                this.Controls.Add(m_treeText);

                // ContextMenu
                ContextMenuStrip = new ContextMenuStrip();

                // Shortcut texts are display-only; the keys themselves are handled in OnKeyDown.
                m_findMenuItem = new ToolStripMenuItem("Find", null, new EventHandler(ToolStripMenuItem_Find_OnClick));
                m_findMenuItem.ShortcutKeyDisplayString = "Ctrl+F";
                m_delMenuItem = new ToolStripMenuItem("Delete", null, new EventHandler(ToolStripMenuItem_Delete_OnClick));
                m_delMenuItem.ShortcutKeyDisplayString = "Del";
                m_allOnMenuItem = new ToolStripMenuItem("ALL ON", null, new EventHandler(ToolStripMenuItem_AllOn_OnClick));
                m_allOffMenuItem = new ToolStripMenuItem("ALL OFF", null, new EventHandler(ToolStripMenuItem_AllOff_OnClick));

                ContextMenuStrip.Items.Add(m_findMenuItem);
                ContextMenuStrip.Items.Add(m_delMenuItem);
                ContextMenuStrip.Items.Add(m_allOnMenuItem);
                ContextMenuStrip.Items.Add(m_allOffMenuItem);

                // Enabled states are refreshed every time the menu opens.
                ContextMenuStrip.Opened += new EventHandler(ContextMenuStrip_Opened);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]InitializeWidget: " + e.StackTrace + e.Message);
                rtc = false;
                return rtc;
            }
            #endregion

            return rtc;
        }

        /// <summary>
        /// Builds one cmd_CptLinkItemsAdd command from a validated drop payload and registers it
        /// through SequenceManager.ResistLocal. Returns false when deviceID or cpts is missing,
        /// when cpts is not a list, when no SequenceManager is registered, or on any exception.
        /// </summary>
        private bool AddCmdCptLinkItemFormDrop(CptLinkGroup cptLink, Dictionary<string, object> dropItems)
        {
            bool rtc = true;

            try
            {
                // Check for Valid-Drop
                Device device = null;
                // Both keys are required; GetDragDropInfo has already checked them, but this
                // method checks again before reading them.
                if (dropItems.ContainsKey("deviceID") == false || dropItems.ContainsKey("cpts") == false)
                {
                    rtc = false;
                }
                else
                {
                    string deviceUID = dropItems["deviceID"].ToString();
                    // The Device object is needed later to resolve each component's diagram
                    // object.
                    device = m_localDB.Devices.FindInfo(deviceUID);
                }

                if (rtc == true) // make message
                {
                    List<object> actionList = new List<object>();

                    // The device ID is parsed so it can be written back in the B format used for
                    // every ID in the command.
                    Guid deviceUID = Guid.Parse(dropItems["deviceID"].ToString());

                    // The list comes from JsonConverter output, as objects whose entries are
                    // dictionaries.
                    List<object> cpts = dropItems["cpts"] as List<object>;
                    if (cpts == null)
                    {
                        rtc = false;
                    }

                    if (rtc == true)
                    {
                        // Make Message
                        foreach (object oCpt in cpts)
                        {
                            // Entries that are not dictionaries are skipped.
                            Dictionary<string, object> cpt = oCpt as Dictionary<string, object>;
                            if (cpt != null)
                            {
                                // An entry passes if it has any of the three keys; the lines below
                                // then read assign, numberAddr and cptID.
                                if (cpt.ContainsKey("numberAddr") == true ||
                                    cpt.ContainsKey("name") == true ||
                                    cpt.ContainsKey("assign") == true)
                                {
                                    // assign is parsed as hexadecimal. With "40000" the bit tested
                                    // below is set and the entry is used; with "1" it is skipped.
                                    Int32 iAssign = Convert.ToInt32(cpt["assign"].ToString(), 16);
                                    // CPT_ASSGN_GPIO = 0x00040000
                                    if ((iAssign & 0x00040000) == 0x00040000)
                                    {
                                        // Key of the form group ID/device ID/numberAddr, with both
                                        // IDs in the B format; entries already in the group under
                                        // that key are skipped, so repeated drops add nothing
                                        // twice.
                                        string uniqID = cptLink.ID.ToString("B") + "/" + deviceUID.ToString("B") + "/" + cpt["numberAddr"].ToString();
                                        if (cptLink.Items.FindInfo(uniqID) == null)
                                        {
                                            // The diagram object supplies the component type name
                                            // sent as "type".
                                            DiagramObject diagramObject = device.Objects.FindInfo(cpt["cptID"].ToString());
                                            // The B-format IDs contain no slash, so parts 2 and 3
                                            // come from numberAddr: a numberAddr of "p/n" gives
                                            // prmAddr "p" and cptNo "n".
                                            string[] saUniqID = uniqID.Split(new Char[] {'/'});
                                            // CptName,prmAddr,cptNo
                                            string cptGroupName = Utility.getComponentLinkGroup((diagramObject.NodeInfo as DiagramNodeInfo).Node.Component);

                                            // One parameter dictionary per new member; they are
                                            // sent together as a single list.
                                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                                            parameters.Add("_venueNo", m_localDB.SystemNo);
                                            parameters.Add("CptLinkUID", cptLink.ID.ToString("B"));
                                            parameters.Add("devUID", deviceUID.ToString("B"));
                                            parameters.Add("prmAddr", saUniqID[2]);
                                            parameters.Add("cptNo", saUniqID[3]);
                                            parameters.Add("type", cptGroupName);
                                            actionList.Add(parameters);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    SequenceManager sqcManager = null;
                    if (rtc == true)
                    {
                        // SequenceManager is looked up by type in the database's registered
                        // controllers, the same registry this view joins in Setup.
                        sqcManager = m_localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                        if (sqcManager == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        // The command is sent even when every entry was filtered out, with an
                        // empty list.
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("list", actionList);
                        // The tree is not changed here; new members arrive through
                        // cptLinkItem_AddNotify or AddCptLinkItemsFromSequence.
                        rtc = sqcManager.ResistLocal("cmd_CptLinkItemsAdd", parameters);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]AddCmdCptLinkItemFormDrop: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Creates a root node for the group, sorts it among the roots, and selects it. Returns
        /// false for a null group or if sorting fails.
        /// </summary>
        private bool AddCptLinkToTreeView(CptLinkGroup cptLink)
        {
            bool rtc = true;

            try
            {
                TreeNode createNode = null;
                if (cptLink == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // This UpdateControl(true) runs only for a non-null group, but the finally
                    // below always calls UpdateControl(false).
                    UpdateControl(true);
                    createNode = new CustomNode(cptLink.Label);
                    createNode.Tag = cptLink;
                    // A null parent inserts among the root nodes.
                    rtc = SortForAddNodes(new List<TreeNode> { createNode }, null);
                }

                if (rtc == true)
                {
                    // Selection moves to the new group, raising AfterSelect; scrolling to it is
                    // skipped while the database is busy.
                    SelectedNode = createNode;
                    if (m_localDB.Busy == false)
                    {
                        SelectedNode.EnsureVisible();
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]AddCptLinkToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Removes the first node with the group's UniqID, and its subtree with it.
        /// </summary>
        private bool DelCptLinkToTreeView(CptLinkGroup cptLink)
        {
            bool rtc = true;

            try
            {
                TreeNode findNode = null;
                if (cptLink == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // Group nodes are found by UniqID through GetTreeNodeOnce.
                    findNode = GetTreeNodeOnce(cptLink.UniqID);
                    if (findNode == null)
                    {
                        rtc = false;
                    }
                }

                if (rtc == true)
                {
                    UpdateControl(true);
                    // Removing the group node also detaches all its folders, device nodes, item
                    // nodes and parameter nodes.
                    findNode.Remove();

                    SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]DelCptLinkToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Brings a group node's label in line with the group; when the label changed, the node is
        /// removed, renamed and re-inserted so the roots stay sorted. The node is then selected
        /// either way.
        /// </summary>
        private bool SetCptLinkToTreeView(CptLinkGroup cptLink)
        {
            bool rtc = true;

            try
            {
                TreeNode findNode = null;

                if (cptLink == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    findNode = GetTreeNodeOnce(cptLink.UniqID);
                    if (findNode == null)
                    {
                        rtc = false;
                    }
                }

                if (rtc == true)
                {
                    // Nothing is re-sorted when only other properties changed.
                    if (findNode.Text != cptLink.Label)
                    {
                        UpdateControl(true);
                        // Select the node and make sure it is visible.
                        bool isExpanded = findNode.IsExpanded;
                        // Removing before changing Text makes SortForAddNodes place the node under
                        // its new name.
                        findNode.Remove();
                        findNode.Text = cptLink.Label;
                        // With a null parent SortForAddNodes sorts among the roots.
                        rtc = SortForAddNodes(new List<TreeNode> { findNode }, null, isExpanded);
                    }

                    if (rtc == true)
                    {
                        SelectedNode = findNode;
                        if (m_localDB.Busy == false)
                        {
                            SelectedNode.EnsureVisible();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SetCptLinkToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }

        /// <summary>
        /// Adds a batch of members to the tree. For each member it resolves device, group and
        /// diagram object, finds or creates the type folder, device node and Parameters folder, and
        /// queues an item node under its device node. Queued item nodes are inserted in one sort
        /// per device node, the selection moves to the last group touched, each affected Parameters
        /// folder is refilled, and, unless refreshing, exception parameters are cleared and
        /// re-sent. After the first member that fails, later members are skipped, and folders
        /// already created stay in the tree.
        /// </summary>
        private bool AddCptLinkItemsToTreeView(List<CptLinkGroupItem> cptLinkItems, bool refreshing = false)
        {
            bool rtc = true;

            try
            {
                // One update bracket covers the whole batch; nested helpers add their own
                // brackets.
                UpdateControl(true);
                // Item nodes waiting for insertion, keyed by the device node they go under.
                Dictionary<TreeNode, List<TreeNode>> treeNodes = new Dictionary<TreeNode, List<TreeNode>>();

                // Group nodes touched by the batch; the last one becomes the selection.
                List<TreeNode> selectNodes = new List<TreeNode>();
                // Each distinct component with its group, used to clear that group's exceptions
                // for the component's type after the tree is built.
                Dictionary<Component, CptLinkGroup> cms = new Dictionary<Component, CptLinkGroup>();
                // For each Parameters folder, the component whose parameters it will show.
                Dictionary<TreeNode, Component> prmsCpts = new Dictionary<TreeNode, Component>();
                // For each Parameters folder, the member with the fewest parameters, used to work
                // out which parameters to send as exceptions.
                Dictionary<TreeNode, Component> currPrmsCpts = new Dictionary<TreeNode, Component>();
                foreach (CptLinkGroupItem cptLinkItem in cptLinkItems)
                {
                    CptLinkGroup cptLink = null;
                    Device device = null;
                    DiagramObject diagramObject = null;

                    TreeNode cptLinkNode = null;
                    TreeNode cptTypeNode = null;
                    TreeNode cptLinkItemNode = null;
                    TreeNode prmsNode = null;
                    TreeNode cptNode = null;

                    Component prmsCpt = null;

                    // A null entry makes rtc false, which skips the rest of this and every later
                    // entry.
                    if (cptLinkItem == null)
                    {
                        rtc = false;
                    }
                    else
                    {
                        // Devices are looked up by DevUID in the B format, the key used by
                        // Devices.FindInfo throughout this class.
                        string deviceID = cptLinkItem.DevUID.ToString("B");
                        device = m_localDB.Devices.FindInfo(deviceID);
                        cptLink = (cptLinkItem.Parent as CptLinkGroup);
                        // An item without a group parent or with an unknown device stops the
                        // batch.
                        if (cptLink == null || device == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        // The diagram object is found on the device by the item's component
                        // number.
                        diagramObject = device.GetDiagramObject(cptLinkItem.CptNo);
                        if (diagramObject == null)
                        {
                            rtc = false;
                        }
                        else
                        {
                            // From here changes to that component re-label its item nodes.
                            diagramObject.SetNotify += new SetEventHandler(DiagramObject_SetNotify);
                        }
                    }

                    if (rtc == true)
                    {
                        // Scans every member of the same group to find, among those of the same
                        // component type, the component with the most parameters; on equal counts
                        // the first one found is kept. Members with 4, 8 and 8 parameters give the
                        // first 8-parameter component.
                        Component cpt = (diagramObject.NodeInfo as DiagramNodeInfo).Node.Component;
                        string cptLinkGroupName = Utility.getComponentLinkGroup(cpt);
                        // Every member's device and diagram object is assumed to resolve here.
                        foreach (CptLinkGroupItem item in cptLink.Items)
                        {
                            // for get maxPrmCpt
                            string deviceID = item.DevUID.ToString("B");
                            Device device2 = m_localDB.Devices.FindInfo(deviceID);
                            DiagramObject diagramObject2 = device2.GetDiagramObject(item.CptNo);
                            DiagramNodeInfo nodeInfo = diagramObject2.NodeInfo as DiagramNodeInfo;
                            string cptLinkGroupName2 = Utility.getComponentLinkGroup(nodeInfo.Node.Component);
                            // Type names come from Utility.getComponentLinkGroup, the same text
                            // used for the type folder.
                            if (cptLinkGroupName == cptLinkGroupName2)
                            {
                                if (prmsCpt == null)
                                {
                                    prmsCpt = nodeInfo.Node.Component;
                                }
                                else
                                {
                                    if (prmsCpt.Parameters.Count < nodeInfo.Node.Component.Parameters.Count)
                                    {
                                        prmsCpt = nodeInfo.Node.Component;
                                    }
                                }
                            }
                        }
                    }

                    if (rtc == true)
                    {
                        // The group node must already exist; the item is not added to a group that
                        // has no node.
                        cptLinkNode = GetTreeNodeOnce(cptLink.UniqID);
                        if (cptLinkNode == null)
                        {
                            rtc = false;
                        }
                        else
                        {
                            // Added once per member, so a batch spanning several groups ends with
                            // the last group's node selected.
                            selectNodes.Add(cptLinkNode);
                        }
                    }

                    if (rtc == true)
                    {
                        DiagramNodeInfo nodeInfo = diagramObject.NodeInfo as DiagramNodeInfo;
                        string cptLinkGroup = Utility.getComponentLinkGroup(nodeInfo.Node.Component);
                        // Type folders are matched by their text, the component type name.
                        foreach (TreeNode node in cptLinkNode.Nodes)
                        {
                            if (node.Text == cptLinkGroup)
                            {
                                cptTypeNode = node;
                                break;
                            }
                        }

                        // A missing folder is created with the TREE_NODE_CPT_TYPE tag and sorted
                        // among the group's children.
                        if (cptTypeNode == null)
                        {
                            cptTypeNode = new CustomNode(cptLinkGroup);
                            cptTypeNode.Tag = TREE_NODE_CPT_TYPE;

                            rtc = SortForAddNodes(new List<TreeNode> { cptTypeNode }, cptLinkNode);
                        }
                    }

                    if (rtc == true)
                    {

                        // Device nodes are matched by reference to the same Device object, giving
                        // one device node per device in each type folder.
                        foreach (TreeNode node in cptTypeNode.Nodes)
                        {
                            if (node.Tag == device)
                            {
                                cptLinkItemNode = node;
                                break;
                            }
                        }

                        // A new device node is labelled with the device's display label and sorted
                        // into the type folder.
                        if (cptLinkItemNode == null)
                        {
                            cptLinkItemNode = new CustomNode(device.GetDisplayLabel());
                            cptLinkItemNode.Tag = device;

                            rtc = SortForAddNodes(new List<TreeNode> { cptLinkItemNode }, cptTypeNode);
                        }
                    }

                    if (rtc == true)
                    {
                        // A type folder holds at most one Parameters folder, found by its
                        // TREE_NODE_PRMS tag.
                        foreach (TreeNode node in cptTypeNode.Nodes)
                        {
                            if (node.Tag is String == true)
                            {
                                if (node.Tag.ToString() == TREE_NODE_PRMS)
                                {
                                    prmsNode = node;
                                    break;
                                }
                            }
                        }

                        // A new Parameters folder is sorted among the device nodes by its text.
                        if (prmsNode == null)
                        {
                            prmsNode = new CustomNode("Parameters");
                            prmsNode.Tag = TREE_NODE_PRMS;

                            rtc = SortForAddNodes(new List<TreeNode> { prmsNode }, cptTypeNode);
                        }

                        if (prmsNode != null)
                        {
                            DiagramNodeInfo nodeInfo = diagramObject.NodeInfo as DiagramNodeInfo;
                            Component cpt = nodeInfo.Node.Component;
                            // Decides which component the Parameters folder should show. If the
                            // folder is empty or shows fewer parameters than this component has,
                            // the component with the most parameters is recorded, and on a tie one
                            // whose Ditail "sound" is "Stereo" replaces the recorded one. If the
                            // folder already shows exactly as many, and both components have a
                            // "sound" entry, a "Stereo" one wins, preferring the component already
                            // shown.
                            if (prmsNode.Nodes.Count == 0 || prmsNode.Nodes.Count < cpt.Parameters.Count)
                            {
                                // First component seen for this folder in the batch.
                                if (prmsCpts.ContainsKey(prmsNode) == false)
                                {
                                    prmsCpts.Add(prmsNode, cpt);
                                }
                                else
                                {
                                    if (prmsCpts[prmsNode].Parameters.Count < cpt.Parameters.Count)
                                    {
                                        prmsCpts[prmsNode] = cpt;
                                    }
                                    else if (cpt.Parameters.Count == prmsCpts[prmsNode].Parameters.Count)
                                    {
                                        // Equal counts: a "Stereo" component replaces the recorded
                                        // one.
                                        if (cpt.Ditail.ContainsKey("sound") &&
                                            cpt.Ditail["sound"] == "Stereo")
                                            prmsCpts[prmsNode] = cpt;
                                    }
                                }
                            }
                            else if (cpt.Parameters.Count == prmsNode.Nodes.Count)
                            {
                                // The folder is not empty here, since an empty folder took the
                                // first branch, so its first node identifies the component
                                // currently shown.
                                Component currChs = (prmsNode.Nodes[0].Tag as Parameter).Parent as Component;
                                if (cpt.Ditail.ContainsKey("sound") && currChs.Ditail.ContainsKey("sound"))
                                {
                                    if (currChs.Ditail["sound"] == "Stereo")
                                    {
                                        prmsCpts[prmsNode] = currChs;
                                    }
                                    else if (cpt.Ditail["sound"] == "Stereo")
                                    {
                                        prmsCpts[prmsNode] = cpt;
                                    }
                                }
                            }
                            // Exception bookkeeping is collected only outside a refresh.
                            if (refreshing == false)
                            {
                                // Each component is cleared once, whatever number of its members
                                // are in the batch.
                                if (cms.ContainsKey(cpt) == false)
                                {
                                    cms.Add(cpt, cptLink);
                                }

                                // On first sight the smaller of this component and prmsCpt is
                                // kept, then any later member with fewer parameters replaces it.
                                // With prmsCpt at 8 parameters and this member at 4, the
                                // 4-parameter component is kept.
                                if (currPrmsCpts.ContainsKey(prmsNode) == false)
                                {
                                    if (cpt.Parameters.Count < prmsCpt.Parameters.Count)
                                    {
                                        currPrmsCpts.Add(prmsNode, cpt);
                                    }
                                    else
                                    {
                                        currPrmsCpts.Add(prmsNode, prmsCpt);
                                    }
                                }
                                else if (cpt.Parameters.Count < currPrmsCpts[prmsNode].Parameters.Count)
                                {
                                    currPrmsCpts[prmsNode] = cpt;
                                }
                            }
                        }
                    }

                    if (rtc == true)
                    {
                        // Item nodes are labelled with the component's display label and tagged
                        // with the item.
                        cptNode = new CustomNode(diagramObject.GetDisplayLabel());
                        cptNode.Tag = cptLinkItem;

                        // Nodes for the same device node are gathered so that node is sorted once
                        // for the whole batch.
                        if (treeNodes.ContainsKey(cptLinkItemNode) == true)
                        {
                            List<TreeNode> nodes = treeNodes[cptLinkItemNode];
                            nodes.Add(cptNode);
                            treeNodes[cptLinkItemNode] = nodes;
                        }
                        else
                        {
                            List<TreeNode> nodes = new List<TreeNode>();
                            nodes.Add(cptNode);
                            treeNodes.Add(cptLinkItemNode, nodes);
                        }
                    }
                }

                // Insertion happens only when every member resolved.
                if (rtc == true)
                {
                    foreach (KeyValuePair<TreeNode, List<TreeNode>> pair in treeNodes)
                    {
                        // &= keeps inserting the remaining groups after a failure but makes the
                        // result false.
                        rtc &= SortForAddNodes(pair.Value, pair.Key);
                    }

                    if (rtc == true)
                    {
                        // Setting SelectedNode raises AfterSelect, which notifies; when the node
                        // is already selected, the notification is sent here instead so listeners
                        // still see the new members.
                        if (0 < selectNodes.Count)
                        {
                            TreeNode lastNode = selectNodes.Last();
                            if (SelectedNode != lastNode)
                            {
                                SelectedNode = lastNode;
                            }
                            else
                            {
                                // Explicit notification for an unchanged selection.
                                SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
                            }
                        }
                        else
                        {
                            SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
                        }

                        // Scrolling to the selection is skipped while the database is busy.
                        if (m_localDB.Busy == false)
                        {
                            SelectedNode.EnsureVisible();
                        }
                    }
                }

                if (rtc == true)
                {
                    // Parameter lists are filled after the item nodes exist; with refreshing true
                    // these are the only parameter changes made.
                    foreach (KeyValuePair<TreeNode, Component> pair in prmsCpts)
                    {
                        rtc &= UpdateParametersTreeNode(pair.Key, pair.Value);
                    }
                }

                if (rtc == true)
                {
                    // Exceptions for each component's type in its group are cleared first, so the
                    // list sent below replaces them.
                    foreach (KeyValuePair<Component, CptLinkGroup> pair in cms)
                    {
                        SendExeptionClear(pair.Value, pair.Key);
                    }

                    // For each folder, every parameter of the member with the fewest parameters
                    // whose address matches no checked node is sent as an exception. With checked
                    // nodes A and B and a smallest member having A, B and C, only C is sent.
                    foreach (KeyValuePair<TreeNode, Component> pair in currPrmsCpts)
                    {
                        // A Parameters folder's parent is the type folder and its grandparent the
                        // group node.
                        CptLinkGroup prmsCptLink = pair.Key.Parent.Parent.Tag as CptLinkGroup;

                        // Checked parameters are collected from the nodes just rebuilt, which keep
                        // the previous check state by name.
                        Infos<Parameter> checkedPrms = new Infos<Parameter>();
                        foreach (TreeNode node in pair.Key.Nodes)
                        {
                            if (node.Checked == true)
                            {
                                checkedPrms.Add(node.Tag as Parameter);
                            }
                        }

                        // Addresses are compared with GetStringAddrForNonCategory, the same form
                        // used as prmAddr in the messages.
                        List<Parameter> exceptPrms = new List<Parameter>();
                        foreach (Parameter prm in pair.Value.Parameters)
                        {
                            bool found = false;
                            foreach (Parameter checkedPrm in checkedPrms)
                            {
                                if (checkedPrm.GetStringAddrForNonCategory() == prm.GetStringAddrForNonCategory())
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false)
                            {
                                exceptPrms.Add(prm);
                            }
                        }

                        // regist true sends these as ConnecterInterface.add.
                        SendExeptionPrms(prmsCptLink, exceptPrms, true);
                    }

                    // A final notification so listeners see the check state after the exception
                    // updates.
                    SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]AddCptLinkItemsToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Removes one member's node, then its device node if now empty, rebuilds the type folder's
        /// parameter list, then removes the type folder if now empty, and finally stops listening
        /// to the member's component.
        /// </summary>
        private bool DelCptLinkItemToTreeView(CptLinkGroupItem cptLinkItem)
        {
            bool rtc = true;

            try
            {
                TreeNode findNode = null;
                if (cptLinkItem == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    findNode = GetTreeNodeOnce(cptLinkItem.UniqID);
                    if (findNode == null)
                    {
                        rtc = false;
                    }
                }

                if (rtc == true)
                {
                    UpdateControl(true);

                    // The item sits under its device node, which sits under the type folder.
                    TreeNode deviceNode = findNode.Parent;
                    TreeNode cptTypeNode = deviceNode.Parent;

                    // The device node is removed only once no other member of the same device
                    // remains in this type folder.
                    findNode.Remove();
                    if (deviceNode.Nodes.Count <= 0)
                    {
                        deviceNode.Remove();
                    }

                    // The rebuild must come before the empty test: when no members remain, it
                    // deletes the folder's exceptions and removes the Parameters folder, which is
                    // what leaves the type folder empty.
                    RebuildParametersTreeNode(cptTypeNode);

                    // Only now can the type folder be empty, after the Parameters folder has gone.
                    if (cptTypeNode.Nodes.Count <= 0)
                    {
                        cptTypeNode.Remove();
                    }

                    SendSetNotify(NOTIFY_TREENODE_SELECTED, SelectedNode);

                    // A removed node keeps its Tag, so the device is still reachable.
                    Device device = deviceNode.Tag as Device;
                    if (device != null)
                    {
                        DiagramObject diagramObject = device.GetDiagramObject(cptLinkItem.CptNo);
                        if (diagramObject != null)
                        {
                            diagramObject.SetNotify -= new SetEventHandler(DiagramObject_SetNotify);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]DelCptLinkItemToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Applies a list of exception entries to the tree by finding, for each, its group node,
        /// the type folder named by expPrm.Type, that folder's Parameters folder and the parameter
        /// node whose address equals expPrm.Address, and setting that node checked. Entries whose
        /// nodes are missing stop the rest of the list.
        /// </summary>
        private bool SetExeptionPrmsToTreeView(List<CptLinkGroupExeptionPrm> cptLinkExpPrms)
        {
            bool rtc = true;

            try
            {
                UpdateControl(true);

                foreach (CptLinkGroupExeptionPrm expPrm in cptLinkExpPrms)
                {
                    CptLinkGroup cptLink = null;
                    TreeNode cptLinkNode = null;
                    TreeNode cptTypeNode = null;
                    TreeNode prmsNode = null;
                    TreeNode prmNode = null;

                    if (expPrm == null)
                    {
                        rtc = false;
                    }
                    else
                    {
                        cptLink = expPrm.Parent as CptLinkGroup;
                        if (cptLink == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        // The group node must exist before the second lookup below.
                        cptLinkNode = GetTreeNodeOnce(cptLink.UniqID);
                        if (cptLinkNode == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        // The group node is looked up again among the root nodes only.
                        cptLinkNode = GetChildTreeNode(null, cptLink);
                        foreach (TreeNode node in cptLinkNode.Nodes)
                        {
                            if (node.Text == expPrm.Type)
                            {
                                cptTypeNode = node;
                                break;
                            }
                        }

                        if (cptTypeNode == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        foreach (TreeNode node in cptTypeNode.Nodes)
                        {
                            if (node.Tag is String && node.Tag.ToString() == TREE_NODE_PRMS)
                            {
                                prmsNode = node;
                                break;
                            }
                        }

                        if (prmsNode == null)
                        {
                            rtc = false;
                        }
                    }

                    if (rtc == true)
                    {
                        // Every child of a Parameters folder is a Parameter node, so the tag cast
                        // yields a Parameter.
                        foreach (TreeNode node in prmsNode.Nodes)
                        {
                            Parameter prm = node.Tag as Parameter;
                            if (prm.GetStringAddrForNonCategory() == expPrm.Address)
                            {
                                prmNode = node;
                                break;
                            }
                        }

                        if (prmNode != null)
                        {
                            // The node is in the tree, so this raises OnBeforeCheck and
                            // OnAfterCheck; the latter sends a delete for that parameter's
                            // exception.
                            prmNode.Checked = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SetExeptionPrmsToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }

        /// <summary>
        /// Creates a device node under parentNode, sorts it in, and returns it through node.
        /// </summary>
        private bool AddDeviceToTreeView(Device device, TreeNode parentNode, ref TreeNode node)
        {
            bool rtc = true;

            try
            {
                if (device == null && parentNode == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    UpdateControl(true);
                    node = new CustomNode(device.GetDisplayLabel());
                    node.Tag = device;
                    // A null parentNode sorts the node among the roots.
                    rtc = SortForAddNodes(new List<TreeNode> { node }, parentNode);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]AddDeviceToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Removes every node tagged with this device, across all groups and type folders, and then
        /// rebuilds the parameter list of each type folder that lost one.
        /// </summary>
        private bool DelDeviceToTreeView(Device device)
        {
            bool rtc = true;

            try
            {
                if (device == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    UpdateControl(true);

                    List<TreeNode> parentNodes = new List<TreeNode>();
                    // A device can have one node per type folder in each group, so all matches are
                    // collected.
                    List<TreeNode> findNodes = GetTreeNode(device.UniqID);
                    foreach (TreeNode node in findNodes)
                    {
                        // Each parent is recorded once so its parameter list is rebuilt once.
                        if (parentNodes.Contains(node.Parent) == false)
                        {
                            parentNodes.Add(node.Parent);
                        }
                        node.Remove();
                    }

                    // Each parent is a type folder; the rebuild may delete exceptions and remove
                    // the Parameters folder when no device nodes remain.
                    foreach (TreeNode parentNode in parentNodes)
                    {
                        RebuildParametersTreeNode(parentNode);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]DelDeviceToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Re-labels each node of the device whose text differs from the current display label,
        /// re-inserting it so its siblings stay sorted.
        /// </summary>
        private bool SetDeviceToTreeView(Device device)
        {
            bool rtc = true;

            try
            {
                if (device == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    UpdateControl(true);

                    List<TreeNode> findNodes = GetTreeNode(device.UniqID);
                    foreach (TreeNode node in findNodes)
                    {
                        // The label is the same for every node of the device; unchanged nodes are
                        // left in place.
                        string label = device.GetDisplayLabel();
                        if (node.Text != label)
                        {
                            TreeNode parentNode = node.Parent;
                            // Remove, rename, then re-insert under the same parent to keep the
                            // sort order.
                            node.Remove();
                            node.Text = label;
                            rtc &= SortForAddNodes(new List<TreeNode> { node }, parentNode);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SetDeviceToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }
        /// <summary>
        /// Re-labels every item node that refers to the given diagram object and re-sorts it under
        /// its device node, keeping the current selection.
        /// </summary>
        private bool SetComponentToTreeView(DiagramObject diagramObject)
        {
            bool rtc = true;

            try
            {
                Device device = diagramObject.Parent as Device;
                if (diagramObject == null || device == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    UpdateControl(true);

                    // The scan covers all nodes, not only item nodes.
                    List<TreeNode> allNodes = AllNodes();
                    foreach (TreeNode node in allNodes)
                    {
                        if (node.Tag is CptLinkGroupItem)
                        {
                            CptLinkGroupItem cptLinkItem = node.Tag as CptLinkGroupItem;
                            // Items are matched by device and component number, over every group.
                            // A renamed component relabels every item node of that component.
                            if (cptLinkItem.CptNo == diagramObject.No &&
                                cptLinkItem.DevUID.ToString("B") == device.ID.ToString("B"))
                            {
                                TreeNode parentNode = node.Parent;
                                if (parentNode != null)
                                {
                                    string label = diagramObject.GetDisplayLabel();
                                    if (label != node.Text)
                                    {
                                        // Removing a selected node moves the selection, so it is
                                        // saved here.
                                        TreeNode selectedNode = SelectedNode;
                                        node.Remove();
                                        node.Text = diagramObject.GetDisplayLabel();
                                        rtc &= SortForAddNodes(new List<TreeNode> { node }, parentNode);
                                        // The saved node is selected again after re-insertion,
                                        // raising AfterSelect if the selection had moved.
                                        SelectedNode = selectedNode;
                                    }
                                }
                                else
                                {
                                    rtc = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SetComponentToTreeView: " + e.StackTrace + e.Message);
                rtc = false;
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }

        /// <summary>
        /// Walks up from any node to the nearest ancestor tagged with a group, or returns null.
        /// From a parameter node this takes three steps: Parameters folder, type folder, group
        /// node.
        /// </summary>
        private CptLinkGroup GetCptLinkBelongFromTreeNode(TreeNode node)
        {
            CptLinkGroup returnValue = null;

            try
            {
                if (node != null)
                {
                    // The loop ends either at a group node or past the root.
                    while ((node.Tag is CptLinkGroup) == false)
                    {
                        node = node.Parent;
                        if (node == null)
                        {
                            break;
                        }
                    }
                }

                if (node != null)
                {
                    returnValue = node.Tag as CptLinkGroup;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetCptLinkBelongFromTreeNode: " + e.StackTrace + e.Message);
            }

            return returnValue;
        }
        /// <summary>
        /// Returns every node whose Info tag has the given UniqID; the list is empty when none
        /// match or when the scan throws.
        /// </summary>
        private List<TreeNode> GetTreeNode(string id)
        {
            List<TreeNode> returnValue = new List<TreeNode>();

            try
            {
                // Every node of the tree is scanned through the base class AllNodes.
                List<TreeNode> allNodes = AllNodes();
                foreach (TreeNode node in allNodes)
                {
                    Info info = node.Tag as Info;
                    if (info != null && info.UniqID == id)
                    {
                        returnValue.Add(node);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetTreeNode: " + e.StackTrace + e.Message);
            }

            return returnValue;
        }
        /// <summary>
        /// Returns the first node in AllNodes order whose Info tag has the given UniqID, or null.
        /// </summary>
        private TreeNode GetTreeNodeOnce(string id)
        {
            TreeNode returnValue = null;

            try
            {
                List<TreeNode> allNodes = AllNodes();
                foreach (TreeNode node in allNodes)
                {
                    Info info = node.Tag as Info;
                    if (info != null && info.UniqID == id)
                    {
                        returnValue = node;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetTreeNodeOnce: " + e.StackTrace + e.Message);
            }

            return returnValue;
        }
        /// <summary>
        /// Looks only at the direct children of parentNode, or at the root nodes when parentNode is
        /// null, and returns the first whose Info tag has the same UniqID as info.
        /// </summary>
        private TreeNode GetChildTreeNode(TreeNode parentNode, Info info)
        {
            TreeNode returnValue = null;

            try
            {
                TreeNodeCollection nodes = null;
                // A null parent means the search covers the top level.
                if (parentNode != null)
                {
                    nodes = parentNode.Nodes;
                }
                else
                {
                    nodes = Nodes;
                }

                foreach (TreeNode node in nodes)
                {
                    Info nodeInfo = node.Tag as Info;
                    if (nodeInfo != null && nodeInfo.UniqID == info.UniqID)
                    {
                        returnValue = node;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetChildTreeNode: " + e.StackTrace + e.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Inserts nodes in sorted order by rebuilding the whole sibling list: the existing
        /// children are taken out, merged with the new ones, sorted and put back. Check boxes are
        /// then hidden on all non-Parameter nodes under the parent unless check is true, and the
        /// parent is expanded unless expand is false. The caller's addNodes list gains the existing
        /// siblings as a side effect.
        /// </summary>
        private bool SortForAddNodes(List<TreeNode> addNodes, TreeNode parentNode, bool expand = true, bool check = false)
        {
            bool rtc = true;

            try
            {
                TreeNodeCollection nodes = null;
                if (parentNode == null)
                {
                    nodes = Nodes;
                }
                else
                {
                    nodes = parentNode.Nodes;
                }

                if (addNodes == null || nodes == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // Existing children are copied out before Clear so none are lost.
                    TreeNode[] currNodes = nodes.Cast<TreeNode>().ToArray();
                    // Clearing detaches the existing children; they are added back below.
                    nodes.Clear();

                    // The caller's list is reused as the merge buffer.
                    addNodes.AddRange(currNodes);
                    // TreeNode.ToString returns the text behind a fixed prefix, so this orders by
                    // node text. StrCmpLogicalW compares digit runs by value, so "Group 2" sorts
                    // before "Group 10".
                    addNodes.Sort((x, y) => sortMethod.StrCmpLogicalW(x.ToString(), y.ToString()));
                    nodes.AddRange(addNodes.ToArray());

                    // Re-adding nodes can show their check boxes again, so they are hidden on
                    // every non-Parameter node after each insert.
                    if (check == false)
                    {
                        foreach (TreeNode node in AllNodes(parentNode))
                        {
                            if ((node.Tag is Parameter) == false)
                            {
                                HideCheckBox(node);
                            }
                        }
                    }

                    // A new child expands its parent by default; root-level inserts expand
                    // nothing.
                    if (expand == true && parentNode != null)
                    {
                        parentNode.Expand();
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SortForAddNodes: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Raises SetNotify with the given key and node; a null node is passed on unchanged, and
        /// nothing is raised when there are no subscribers.
        /// </summary>
        private bool SendSetNotify(string cmd, TreeNode node)
        {
            bool rtc = true;

            try
            {
                InfoEventArgs args = new InfoEventArgs();
                args.Key = cmd;
                args.Info = node;
                // The null test avoids invoking an event that has no handlers.
                if (SetNotify != null)
                {
                    SetNotify(this, args);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendSetNotify: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Sends an add or delete of a single parameter's exception for the group that owns the
        /// node.
        /// </summary>
        private bool SendExeptionPrm(TreeNode node, bool regist)
        {
            bool rtc = true;

            try
            {
                if (node == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    CptLinkGroup cptLink = GetCptLinkBelongFromTreeNode(node);
                    // The node is expected to be a Parameter node; its tag becomes the only list
                    // entry.
                    Parameter prm = node.Tag as Parameter;
                    List<Parameter> parameters = new List<Parameter>();
                    parameters.Add(prm);
                    rtc = SendExeptionPrms(cptLink, parameters, regist);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendExeptionPrm: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Sends the exceptions of every parameter node in a collection in one message, using the
        /// group of the first node. An empty collection sends nothing and returns true.
        /// </summary>
        private bool SendExeptionPrms(TreeNodeCollection nodes, bool regist)
        {
            bool rtc = true;

            try
            {
                if (nodes == null)
                {
                    rtc = false;
                }

                // Nothing is sent for an empty collection.
                if (rtc == true && 0 < nodes.Count)
                {
                    // The first node must still be in the tree, since the group is found by
                    // walking up from it.
                    CptLinkGroup cptLink = GetCptLinkBelongFromTreeNode(nodes[0]);
                    List<Parameter> parameters = new List<Parameter>();
                    foreach (TreeNode node in nodes)
                    {
                        Parameter prm = node.Tag as Parameter;
                        parameters.Add(prm);
                    }
                    rtc = SendExeptionPrms(cptLink, parameters, regist);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendExeptionPrms: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Builds one cmd_CptLinkExceptionPrms message for a group: _venueNo, the group ID in B
        /// format and a list of entries holding each parameter's address and its component's type
        /// name. regist true sends ConnecterInterface.add and false sends ConnecterInterface.del. A
        /// null group or list returns false; an empty list sends nothing and returns true.
        /// </summary>
        private bool SendExeptionPrms(CptLinkGroup cptLink, List<Parameter> parameters, bool regist)
        {
            bool rtc = true;

            try
            {
                if (cptLink == null || parameters == null)
                {
                    rtc = false;
                }

                // An empty list is not sent.
                if (rtc == true && 0 < parameters.Count)
                {
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    List<object> list = new List<object>();
                    foreach (Parameter prm in parameters)
                    {
                        // Each parameter's parent component supplies the type name, so one message
                        // can carry parameters of different types.
                        Component cpt = prm.Parent as Component;
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item.Add("prmAddr", prm.GetStringAddrForNonCategory());
                        item.Add("type", Utility.getComponentLinkGroup(cpt));
                        list.Add(item);
                    }

                    // Keys match those used for every other group command in this class.
                    message.Add("_venueNo", m_localDB.SystemNo);
                    message.Add("CptLinkUID", cptLink.ID.ToString("B"));
                    message.Add("list", list);

                    // Adding an exception corresponds to a cleared check mark.
                    if (regist == true)
                    {
                        rtc = ConnecterInterface.add("cmd_CptLinkExceptionPrms", message);
                    }
                    else
                    {
                        rtc = ConnecterInterface.del("cmd_CptLinkExceptionPrms", message);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendExeptionPrms: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Sends a cmd_CptLinkExceptionPrms delete carrying only the group and a component type
        /// name, with no list. It is sent before the full exception list is re-sent.
        /// </summary>
        private bool SendExeptionClear(CptLinkGroup cptLink, Component component)
        {
            bool rtc = true;

            try
            {
                if (cptLink == null || component == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    message.Add("_venueNo", m_localDB.SystemNo);
                    message.Add("CptLinkUID", cptLink.ID.ToString("B"));
                    message.Add("type", Utility.getComponentLinkGroup(component));
                    // Unlike SendExeptionPrms, this message has no list entry.
                    rtc = ConnecterInterface.del("cmd_CptLinkExceptionPrms", message);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendExeptionClear: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Same delete as the overload above, but for when only the type folder's text is known. An
        /// empty name returns false.
        /// </summary>
        private bool SendExeptionClear(CptLinkGroup cptLink, string cptGroupName)
        {
            bool rtc = true;

            try
            {
                if (cptLink == null || cptGroupName == "")
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    message.Add("_venueNo", m_localDB.SystemNo);
                    message.Add("CptLinkUID", cptLink.ID.ToString("B"));
                    message.Add("type", cptGroupName);
                    rtc = ConnecterInterface.del("cmd_CptLinkExceptionPrms", message);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]SendExeptionClear: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Recomputes the Parameters list of one component-type node after members were removed.
        /// minCpt is the member with the fewest parameters. prmsCpt starts as the first member and
        /// then becomes each later member whose count is above its own. Counts 8, 4, 6 give minCpt
        /// 4 and prmsCpt 8.
        /// </summary>
        private bool RebuildParametersTreeNode(TreeNode cptTypeNode)
        {
            // Refills the folder with prmsCpt, keeping the current check marks and ignoring the
            // group's stored exceptions, then clears and re-sends exceptions computed against
            // prmsCpt. When no member remains, it deletes the exceptions of the parameters shown
            // and removes the Parameters folder; when the type folder has neither a Parameters
            // folder nor any children, it clears the type by its folder text.
            bool rtc = true;

            try
            {
                TreeNode prmsNode = null;
                Component minCpt = null;
                Component prmsCpt = null;

                if (cptTypeNode == null)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // Only device nodes and the Parameters folder are considered among the type
                    // folder's children.
                    foreach (TreeNode node in cptTypeNode.Nodes)
                    {
                        if (node.Tag is Device)
                        {
                            Device device = node.Tag as Device;
                            foreach (TreeNode itemNode in node.Nodes)
                            {
                                CptLinkGroupItem cptLinkItem = itemNode.Tag as CptLinkGroupItem;
                                if (cptLinkItem != null)
                                {
                                    // Members whose diagram object no longer exists are skipped.
                                    DiagramObject diagramObject = device.GetDiagramObject(cptLinkItem.CptNo);
                                    if (diagramObject != null)
                                    {
                                        DiagramNodeInfo nodeInfo = diagramObject.NodeInfo as DiagramNodeInfo;
                                        if (minCpt == null)
                                        {
                                            minCpt = nodeInfo.Node.Component;
                                            prmsCpt = minCpt;
                                        }
                                        else
                                        {
                                            Component cpt = nodeInfo.Node.Component;
                                            if (cpt.Parameters.Count < minCpt.Parameters.Count)
                                            {
                                                minCpt = cpt;
                                            }
                                            else if (prmsCpt.Parameters.Count < cpt.Parameters.Count)
                                            {
                                                prmsCpt = cpt;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (node.Tag is String && node.Tag.ToString() == TREE_NODE_PRMS)
                        {
                            // Remembered for refilling; it stays null if the folder has no
                            // Parameters folder.
                            prmsNode = node;
                        }
                    }
                }

                // A missing Parameters folder skips this block entirely.
                if (rtc == true && prmsNode != null)
                {
                    if (minCpt != null && prmsCpt != null)
                    {
                        // rebuilding true keeps the current check marks and ignores the stored
                        // exception list.
                        rtc = UpdateParametersTreeNode(prmsNode, prmsCpt, true);
                        if (rtc == true)
                        {
                            CptLinkGroup cptLink = cptTypeNode.Parent.Tag as CptLinkGroup;
                            // The type's exceptions are cleared before the new list is sent.
                            SendExeptionClear(cptLink, prmsCpt);

                            // The same checked-address comparison as in AddCptLinkItemsToTreeView,
                            // here against prmsCpt.
                            Infos<Parameter> checkedPrms = new Infos<Parameter>();
                            foreach (TreeNode node in prmsNode.Nodes)
                            {
                                if (node.Checked == true)
                                {
                                    checkedPrms.Add(node.Tag as Parameter);
                                }
                            }

                            // Parameters of prmsCpt without a checked node become exceptions.
                            List<Parameter> exceptPrms = new List<Parameter>();
                            foreach (Parameter prm in prmsCpt.Parameters)
                            {
                                bool found = false;
                                foreach (Parameter checkedPrm in checkedPrms)
                                {
                                    if (checkedPrm.GetStringAddrForNonCategory() == prm.GetStringAddrForNonCategory())
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found == false)
                                {
                                    exceptPrms.Add(prm);
                                }
                            }

                            SendExeptionPrms(cptLink, exceptPrms, true);
                        }
                    }
                    else
                    {
                        // The delete is sent while the folder is still in the tree, because the
                        // group is found by walking up from its first child.
                        rtc = SendExeptionPrms(prmsNode.Nodes, false);
                        // The folder is removed only after its exceptions were deleted.
                        prmsNode.Remove();
                    }
                }
                else if (rtc == true && prmsNode == null && cptTypeNode.Nodes.Count == 0)
                {
                    // With no component left to ask, the folder's text, which is the type name,
                    // identifies the exceptions to clear.
                    CptLinkGroup cptLink = cptTypeNode.Parent.Tag as CptLinkGroup;
                    rtc = SendExeptionClear(cptLink, cptTypeNode.Text);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]RebuildParametersTreeNode: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Replaces the parameter nodes of a Parameters folder with one node per parameter of cpt,
        /// in cpt's order. A KeyIn parameter is hidden when the group mixes both members of a known
        /// pair. Last-band PEQ parameters are renamed when the group mixes band counts. A node is
        /// left unchecked if a node of the same name was unchecked before, or, when not rebuilding,
        /// if its address is in the group's exception list.
        /// </summary>
        private bool UpdateParametersTreeNode(TreeNode prmsNode, Component cpt, bool rebuilding = false)
        {
            bool rtc = true;

            try
            {
                CptLinkGroup cptLink = null;
                if (prmsNode == null || cpt == null)
                {
                    rtc = false;
                }
                else
                {
                    // Parameters folder, then type folder, then group node.
                    cptLink = prmsNode.Parent.Parent.Tag as CptLinkGroup;
                }

                if (rtc == true)
                {
                    // Checks are carried over by displayed name, since the nodes themselves are
                    // recreated.
                    List<string> uncheckedNames = new List<string>();
                    List<string> hiddenNames = new List<string>();
                    Dictionary<string, string> renames = new Dictionary<string, string>();

                    // Pairs of component names; KeyIn is hidden only when cpt belongs to a pair.
                    List<List<string>> keyInGroups = new List<List<string>>();
                    keyInGroups.Add(new List<string> { "Compressor  Mono", "Compressor  Stereo" });
                    keyInGroups.Add(new List<string> { "Ducking  Mono", "Ducking  Stereo" });
                    keyInGroups.Add(new List<string> { "Gate  1 Channel", "Gate  2 Channel" });
                    keyInGroups.Add(new List<string> { "Limiter  Mono", "Limiter  Stereo" });

                    foreach (List<string> group in keyInGroups)
                    {
                        // Only the pair that contains cpt's own name is checked.
                        if (group.Contains(cpt.Name) == true)
                        {
                            List<string> usedNames = new List<string>();
                            foreach (CptLinkGroupItem item in cptLink.Items)
                            {
                                Device device = m_localDB.Devices.FindInfo(item.DevUID.ToString("B"));
                                if (device != null)
                                {
                                    DiagramObject diagramObject = device.GetDiagramObject(item.CptNo);
                                    if (diagramObject != null && group.Contains(diagramObject.Name) && usedNames.Contains(diagramObject.Name) == false)
                                    {
                                        usedNames.Add(diagramObject.Name);
                                    }
                                }
                            }

                            // When the group contains both names of the pair, for example
                            // "Compressor  Mono" and "Compressor  Stereo", KeyIn is hidden; with
                            // only one of them it stays.
                            if (1 < usedNames.Count)
                            {
                                hiddenNames.Add("KeyIn");
                            }
                        }
                    }

                    // PEQ names of every band count, in 1 and 2 channel forms.
                    List<string> peqNames = new List<string>
                    {
                        "PEQ  1 Channel 2 Band",
                        "PEQ  2 Channel 2 Band",
                        "PEQ  1 Channel 3 Band",
                        "PEQ  2 Channel 3 Band",
                        "PEQ  1 Channel 4 Band",
                        "PEQ  2 Channel 4 Band",
                        "PEQ  1 Channel 6 Band",
                        "PEQ  2 Channel 6 Band",
                        "PEQ  1 Channel 8 Band",
                        "PEQ  2 Channel 8 Band"
                    };

                    // Distinct PEQ names used by members of the group.
                    List<string> usedPeqNames = new List<string>();
                    foreach (CptLinkGroupItem item in cptLink.Items)
                    {
                        Device device = m_localDB.Devices.FindInfo(item.DevUID.ToString("B"));
                        if (device != null)
                        {
                            DiagramObject diagramObject = device.GetDiagramObject(item.CptNo);
                            if (diagramObject != null && peqNames.Contains(diagramObject.Name) && usedPeqNames.Contains(diagramObject.Name) == false)
                            {
                                usedPeqNames.Add(diagramObject.Name);
                            }
                        }
                    }

                    // Mixed band counts: the last band is shown under a common name
                    string[] bands = { "2 Band", "3 Band", "4 Band", "6 Band", "8 Band" };
                    // Paired with bands by index: the entry at the same position names the last
                    // band for that count.
                    string[] lastBands = { "BandB", "BandC", "BandD", "BandF", "BandH" };
                    bool mixedBands = false;
                    string firstBand = "";
                    // With "PEQ  1 Channel 2 Band" and "PEQ  2 Channel 4 Band" in the group, the
                    // bands "2 Band" and "4 Band" differ and mixedBands becomes true; two 2 Band
                    // names in different channel forms do not.
                    foreach (string peqName in usedPeqNames)
                    {
                        string band = bands.FirstOrDefault(x => peqName.Contains(x));
                        if (band == null)
                        {
                            continue;
                        }

                        if (firstBand == "")
                        {
                            firstBand = band;
                        }
                        else if (firstBand != band)
                        {
                            mixedBands = true;
                            break;
                        }
                    }

                    // Renaming applies only to cpt's own band count.
                    if (mixedBands == true)
                    {
                        string[] props = { "Type", "Q", "Freq", "Gain", "Bypass" };
                        for (int i = 0; i < bands.Length; i++)
                        {
                            if (cpt.Name.Contains(bands[i]) == true)
                            {
                                foreach (string prop in props)
                                {
                                    // For a 4 Band cpt, "BandD:Type", "BandD:Q", "BandD:Freq",
                                    // "BandD:Gain" and "BandD:Bypass" are shown as the matching
                                    // "BandZ:" names, so the last band lines up between components
                                    // with different band counts.
                                    renames.Add(lastBands[i] + ":" + prop, "BandZ:" + prop);
                                }
                                break;
                            }
                        }
                    }

                    // Names are taken before Clear; a renamed node is recorded under its BandZ
                    // name.
                    foreach (TreeNode node in prmsNode.Nodes)
                    {
                        if (node.Checked == false)
                        {
                            uncheckedNames.Add(node.Text);
                        }
                    }

                    // All old nodes are dropped; new nodes are created below.
                    prmsNode.Nodes.Clear();

                    // A rebuild keeps only the carried-over check marks; a fresh fill also applies
                    // the stored exceptions.
                    if (rebuilding == false)
                    {
                        foreach (Parameter prm in cpt.Parameters)
                        {
                            foreach (CptLinkGroupExeptionPrm expPrm in cptLink.ExpPrms)
                            {
                                if (expPrm.UniqID == prm.GetStringAddrForNonCategory())
                                {
                                    // The name is mapped through renames so it matches the text of
                                    // the node created below.
                                    uncheckedNames.Add(renames.ContainsKey(prm.Name) ? renames[prm.Name] : prm.Name);
                                    break;
                                }
                            }
                        }
                    }

                    // Nodes follow cpt's parameter order; this folder is not sorted.
                    foreach (Parameter prm in cpt.Parameters)
                    {
                        if (hiddenNames.Contains(prm.Name) == false)
                        {
                            string prmName = prm.Name;
                            if (renames.ContainsKey(prmName) == true)
                            {
                                prmName = renames[prmName];
                            }

                            TreeNode prmNode = new CustomNode(prmName);
                            prmNode.Tag = prm;
                            // Checked is set before the node is added, while it is detached, so no
                            // check events fire and no commands are sent.
                            prmNode.Checked = (uncheckedNames.Contains(prmName) == false);
                            prmsNode.Nodes.Add(prmNode);
                        }
                    }
                }

                if (rtc == true)
                {
                    prmsNode.Expand();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]UpdateParametersTreeNode: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Fills dropItems from the drag data and lowers effect from All to Scroll at the first
        /// failed check; each later check runs only while the effect is still All. The checks, in
        /// order: string data present, not in setup mode, JSON parses, processID equals this
        /// application's AppUID in B format, srcID is one of three known sources, deviceID parses
        /// as a GUID, and at least one cpt entry qualifies. Returns false only when an exception
        /// occurs.
        /// </summary>
        private bool GetDragDropInfo(DragEventArgs e, ref DragDropEffects effect, ref Dictionary<string, object> dropItems)
        {
            bool rtc = true;

            try
            {
                // The effect is reset here, so the caller's starting value is ignored.
                effect = DragDropEffects.All;
                if (dropItems == null)
                {
                    dropItems = new Dictionary<string, object>();
                }

                // Only string drag data can carry the JSON payload.
                if (e.Data.GetDataPresent(typeof(string)) == false)
                {
                    effect = DragDropEffects.Scroll;
                }

                // System Editor
                if (effect == DragDropEffects.All)
                {
                    // Setup mode rejects every drop, as it does every other edit.
                    GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                    if (Utility.isShowSetup(gdb.Application) == true)
                    {
                        effect = DragDropEffects.Scroll;
                    }
                }

                if (effect == DragDropEffects.All)
                {
                    // The string is parsed with JsonConverter.fromJson into the dictionary
                    // returned to the caller.
                    string json = (string)e.Data.GetData(typeof(string));
                    if (json != null)
                    {
                        dropItems = JsonConverter.fromJson(json);
                    }
                    else
                    {
                        effect = DragDropEffects.Scroll;
                    }
                }

                if (effect == DragDropEffects.All)
                {
                    // A payload without processID, or from a different application instance, is
                    // rejected.
                    if (dropItems.ContainsKey("processID") == true)
                    {
                        GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                        // The comparison uses the B format of AppUID.
                        if (dropItems["processID"].ToString() != gdb.Application.AppUID.ToString("B"))
                        {
                            effect = DragDropEffects.Scroll;
                        }
                    }
                    else
                    {
                        effect = DragDropEffects.Scroll;
                    }
                }

                if (effect == DragDropEffects.All)
                {
                    if (dropItems.ContainsKey("srcID") == true)
                    {
                        // Sources other than the three accepted srcID values are rejected.
                        string srcID = dropItems["srcID"].ToString();
                        if (srcID != "ParametersTreeView" && srcID != "DiagramView" && srcID != "view/widget")
                        {
                            effect = DragDropEffects.Scroll;
                        }
                    }
                    else
                    {
                        effect = DragDropEffects.Scroll;
                    }
                }

                if (effect == DragDropEffects.All)
                {
                    // A payload without deviceID is rejected.
                    if (dropItems.ContainsKey("deviceID") == true)
                    {
                        // Guid.Parse throws on a malformed value, which ends in the catch and a
                        // false return.
                        Guid.Parse(dropItems["deviceID"].ToString());

                        // One qualifying entry is enough to accept the whole drop;
                        // AddCmdCptLinkItemFormDrop later filters entries by the assign bit alone.
                        bool hasGpio = false;
                        List<object> cpts = new List<object>();
                        if (dropItems.ContainsKey("cpts") == true)
                        {
                            cpts.AddRange((List<object>)dropItems["cpts"]);
                            foreach (Dictionary<string, object> cpt in cpts)
                            {
                                if (cpt.ContainsKey("cptID") && cpt.ContainsKey("stringAddr") && cpt.ContainsKey("numberAddr") &&
                                    cpt.ContainsKey("assign") && cpt.ContainsKey("rmtBit") && cpt.ContainsKey("name") && cpt.ContainsKey("label"))
                                {
                                    // Both assign and rmtBit are parsed as hexadecimal. An entry
                                    // qualifies when assign has bit 0x00040000 set and rmtBit has
                                    // bit 0x02 set; with assign "40000" and rmtBit "3", 0x3 and
                                    // 0x2 give 0x2 and the entry qualifies.
                                    Int32 iAssign = Convert.ToInt32(cpt["assign"].ToString(), 16);
                                    // CPT_ASSGN_GPIO = 0x00040000
                                    if ((iAssign & 0x00040000) == 0x00040000)
                                    {
                                        // rmtBit is read only for entries that passed the assign
                                        // test.
                                        Int32 iRmtBit = Convert.ToInt32(cpt["rmtBit"].ToString(), 16);
                                        if ((iRmtBit & 0x02) == 0x02)
                                        {
                                            hasGpio = true;
                                        }
                                    }
                                }
                            }
                        }

                        // An empty cpts list or a list with no qualifying entry is rejected.
                        if (cpts.Count <= 0 || hasGpio == false)
                        {
                            effect = DragDropEffects.Scroll;
                        }
                    }
                    else
                    {
                        effect = DragDropEffects.Scroll;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetDragDropInfo: " + ex.StackTrace + ex.Message);
                rtc = false;
            }

            return rtc;
        }
        /// <summary>
        /// Returns only the effect from GetDragDropInfo; the parsed items are discarded, and an
        /// exception leaves the effect as GetDragDropInfo last set it.
        /// </summary>
        private DragDropEffects GetDragDropEffects(DragEventArgs e)
        {
            DragDropEffects effect = DragDropEffects.All;

            try
            {
                Dictionary<string, object> dropItems = new Dictionary<string, object>();
                // The return value is ignored; only the effect is used.
                GetDragDropInfo(e, ref effect, ref dropItems);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]GetDragDropEffects: " + ex.StackTrace + ex.Message);
            }

            return effect;
        }

        /// <summary>
        /// Opens the rename editor over a group node with its current text selected; the node is
        /// stored in the editor so the rename callback receives it.
        /// </summary>
        private bool ShowTreeText(TreeNode node)
        {
            bool rtc = true;

            try
            {
                m_treeText.Text = node.Text;
                // The group icon size is passed so the editor can be placed over the text beside
                // the icon.
                m_treeText.SetBoundsTree(Resources.TREE_GROUP.Size, node);
                m_treeText.Node = node;
                m_treeText.Show();
                m_treeText.Focus();
                m_treeText.SelectAll();
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]ShowTreeText: " + e.StackTrace + e.Message);
            }

            return rtc;
        }
        /// <summary>
        /// For an item node, asks the DeviceTabControl registered in the database to locate the
        /// component on its device and then sends cmd_CptEditor to open it. Returns false for a
        /// null or non-item node, when no DeviceTabControl is registered, or when FindCpt fails.
        /// </summary>
        private bool Find(TreeNode node)
        {
            bool rtc = true;

            try
            {
                DeviceTabControl tabControl = null;
                if (node == null)
                {
                    rtc = false;
                }
                else if ((node.Tag is CptLinkGroupItem) == false)
                {
                    rtc = false;
                }

                if (rtc == true)
                {
                    // DeviceTabControl is looked up by type, like SequenceManager in
                    // AddCmdCptLinkItemFormDrop.
                    tabControl = m_localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
                    if (tabControl == null)
                    {
                        rtc = false;
                    }
                }

                if (rtc == true)
                {
                    CptLinkGroupItem cptLinkItem = node.Tag as CptLinkGroupItem;
                    Device device = m_localDB.Devices.FindInfo(cptLinkItem.DevUID.ToString("B"));
                    DiagramObject diagramObject = device.GetDiagramObject(cptLinkItem.CptNo);
                    // The editor command is sent only when the tab control found the component.
                    rtc = tabControl.FindCpt(cptLinkItem.DevUID, diagramObject.ID);

                    if (rtc == true)
                    {
                        // The address is "512/" followed by the component number; number 7 gives
                        // "512/7".
                        string prmAddr = "512/" + diagramObject.No.ToString();

                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("devUID", device.ID.ToString("B"));
                        parameters.Add("cptName", diagramObject.Name);
                        parameters.Add("cptLabel", diagramObject.GetDisplayLabel());
                        parameters.Add("prmAddr", prmAddr);
                        parameters.Add("lockMode", Utility.GetLockModeForSystemEditor(diagramObject.NodeInfo as DiagramNode));
                        ConnecterInterface.set("cmd_CptEditor", parameters);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]Find: " + e.StackTrace + e.Message);
            }

            return rtc;
        }
        /// <summary>
        /// Sets every parameter of a Parameters folder on or off in one step. It first sends one
        /// exception command for all of them, then clears the selection, detaches the folder,
        /// changes the check marks while detached, re-inserts the folder in sorted position under
        /// its type folder and restores the selection.
        /// </summary>
        private bool ParameterAllOnOff(TreeNode node, bool on)
        {
            bool rtc = true;

            try
            {
                if (node == null)
                {
                    rtc = false;
                }
                else
                {
                    // CanAllOnOff tests SelectedNode, which is the node passed by the menu
                    // handlers.
                    rtc = CanAllOnOff();
                }

                if (rtc == true)
                {
                    TreeNode prmsNode = null;
                    // From a parameter node the folder is its parent; otherwise node is the folder
                    // itself.
                    if (node.Tag is Parameter)
                    {
                        prmsNode = node.Parent;
                    }
                    else
                    {
                        prmsNode = node;
                    }

                    if (prmsNode != null)
                    {
                        UpdateControl(true);

                        // One message for the whole folder: turning all off registers every
                        // parameter as an exception, turning all on deletes them all.
                        SendExeptionPrms(prmsNode.Nodes, !on);

                        TreeNode selectedNode = SelectedNode;
                        // Clearing the selection first means removing the folder does not move the
                        // selection to another node.
                        SelectedNode = null;

                        TreeNode parentNode = prmsNode.Parent;
                        // Detaching first means the check changes below raise no BeforeCheck or
                        // AfterCheck, so no per-parameter commands are sent on top of the batch.
                        prmsNode.Remove();
                        // Only nodes whose state differs are changed.
                        foreach (TreeNode prmNode in prmsNode.Nodes)
                        {
                            if (prmNode.Checked != on)
                            {
                                prmNode.Checked = on;
                            }
                        }

                        // Re-inserting also expands the type folder and hides check boxes again on
                        // non-Parameter nodes.
                        rtc = SortForAddNodes(new List<TreeNode> { prmsNode }, parentNode);
                        if (rtc == true)
                        {
                            SelectedNode = selectedNode;
                        }
                    }
                    else
                    {
                        rtc = false;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]ParameterAllOnOff: " + e.StackTrace + e.Message);
            }
            finally
            {
                UpdateControl(false);
            }

            return rtc;
        }

        /// <summary>
        /// Sets each menu entry from the Can methods for the current selection; all on and all off
        /// share one result.
        /// </summary>
        private bool buildContextMenu()
        {
            bool rtc = true;

            try
            {
                m_findMenuItem.Enabled = CanFind();
                m_delMenuItem.Enabled = CanDelete();

                bool canAllOnOff = CanAllOnOff();
                m_allOnMenuItem.Enabled = canAllOnOff;
                m_allOffMenuItem.Enabled = canAllOnOff;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]buildContextMenu: " + e.StackTrace + e.Message);
                rtc = false;
            }

            return rtc;
        }

        /// <summary>
        /// Must be called in pairs. Every method that passes true has a finally that passes false.
        /// Wait cursor, BeginUpdate and ControllUpdater.BeginUpdate are undone together, and the catch
        /// also undoes them so a failure does not leave the control frozen.
        /// </summary>
        private bool UpdateControl(bool updating)
        {
            // Bracket used around every tree change in this class; true marks the view as busy and
            // suspends painting, false resumes it. The wait cursor is set both application-wide
            // and for the current cursor.
            bool rtc = true;

            try
            {
                // Entering the update state: cursors first, then the ControllUpdater mark, then
                // the tree's own BeginUpdate.
                if (updating == true)
                {
                    System.Windows.Forms.Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    // While this mark is set, ControllUpdater.IsUpdate(this) is true, which
                    // cptLinkItem_AddNotify reads to skip its add.
                    ControllUpdater.BeginUpdate(this);
                    BeginUpdate();
                    this.PerformLayout();
                }
                else
                {
                    // Leaving the update state restores cursors, resumes layout, ends the tree
                    // update, and clears the ControllUpdater mark last.
                    Cursor.Current = Cursors.Default;
                    System.Windows.Forms.Application.UseWaitCursor = false;
                    this.ResumeLayout();
                    EndUpdate();
                    ControllUpdater.EndUpdate(this);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("[ComponentLinkTreeView]UpdateControl: " + e.StackTrace + e.Message);
                rtc = false;

                // The catch runs the same leaving steps whichever way the call was made.
                Cursor.Current = Cursors.Default;
                System.Windows.Forms.Application.UseWaitCursor = false;
                this.ResumeLayout();
                EndUpdate();
                ControllUpdater.EndUpdate(this);
            }

            return rtc;
        }

        /// <summary>
        /// Designer-style initializer; it only creates the components container disposed in
        /// Dispose.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
