/*
 * Shows the link groups of a LocalDatabase as a four-level tree of group, device, diagram object
 * and parameter nodes, and turns user actions on it (rename, delete, drag and drop, context menu)
 * into commands sent through ConnecterInterface. Five node-keyed maps tie each tree node to its
 * data object. Most lookups, including which level a node is on, are answered from these maps
 * rather than from the tree itself. Setup must be called before the tree is used: RefreshTree
 * rebuilds everything from the database, while the database notification handlers and the public
 * reply methods patch the tree piece by piece. The command methods set a wait cursor, which is
 * cleared when the command is refused or by a later reply or notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Designer.Memory;
using Designer.Core;
using Designer.Common;
using Designer.Properties;
using Designer.Widget;
using Application = System.Windows.Forms.Application;

namespace Designer.UI
{
    class LinkGroupTreeView : DesignerTreeView
    {
        /// <summary>
        /// Raised only by OpenLinkMaster, with Key set to "Open Link Master" and Info set to the
        /// group of the selected node, so subscribers should check Key before using Info.
        /// </summary>
        public event SetEventHandler SetNotify;

        //=====================================
        // メンバ変数
        //=====================================
        private LocalDatabase m_localDB = null;
        /// <summary>
        /// Keys are the root-level nodes. Being a key here is what marks a node as a group node for
        /// drawing, renaming, deletion, drag payloads and the context menu checks.
        /// </summary>
        private SortDictionary<TreeNode, SumLinkGroup> m_node2Link = null;  //グループノードから対応データを取得するマップ
        /// <summary>
        /// Keys are second-level nodes. One Device can sit under several group nodes, so several
        /// keys can map to the same device; device_SetNotify and removeDataFromDevMapAll match on
        /// ID for that reason.
        /// </summary>
        private SortDictionary<TreeNode, Device> m_node2Dev = null;  //デバイスノードから対応データを取得するマップ
        /// <summary>
        /// Keys are third-level nodes held under a device node; within one device node a single
        /// component node is reused for every item with the same object number.
        /// </summary>
        private SortDictionary<TreeNode, DiagramObject> m_node2DiaObj = null;  //機器ノードから対応データを取得するマップ
        /// <summary>
        /// Shares its keys with m_node2Prm. replyAddLinkGroupItems and RefreshTree add a parameter
        /// node to both maps together, and delLinkGroupItem and removeAllMapTreeNode remove it from
        /// both.
        /// </summary>
        private SortDictionary<TreeNode, LinkGroupItem> m_node2LinkItem = null; //パラメータノードから対応データを取得するマップ
        /// <summary>
        /// Read by PrmSort, which orders parameter nodes through PrmCompare, and by CanFind to
        /// recognise a parameter node.
        /// </summary>
        private SortDictionary<TreeNode, Parameter> m_node2Prm = null;  //パラメータノードからパラメータ情報を取得するマップ
        /// <summary>
        /// Inline editor used to rename a group node; created with the onApply callback in
        /// initializeWidget and kept as a hidden child control until ShowTreeText places it over a
        /// node.
        /// </summary>
        private TreeText m_treeText = null;
        /// <summary>
        /// Component container created by InitializeComponent; the context menu is created inside
        /// it.
        /// </summary>
        private IContainer components = null;
        //コンストラクタ.
        public LinkGroupTreeView(IContainer container)
        {
            // The order matters: InitializeComponent must create components before
            // initializeWidget, which builds the context menu inside that container.
            container.Add(this);
            InitializeComponent();
            initializeWidget();
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        //============================================================
        // LinkGroupTreeView extends DesignerTreeView
        //============================================================
        private bool m_disposed = false;
        /// <summary>
        /// Detaches from the database whenever m_localDB is set, even when disposing is false, so
        /// the database's events and controller list no longer point at this view. Clearing the
        /// maps and fields happens only on explicit disposal, and m_disposed makes any later call
        /// return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (m_localDB != null)
            {
                m_localDB.Controllers.Remove(this);
                m_localDB.Devices.AddNotify -= Devices_AddNotify;
                m_localDB.Devices.DelNotify -= Devices_DelNotify;
                m_localDB.LinkGroups.AddNotify -= LinkGroups_AddNotify;
                m_localDB.LinkGroups.DelNotify -= LinkGroups_DelNotify;

                // Removes the device and object handlers from every supported device and every
                // object of those devices; removing a handler that was never added leaves the
                // event unchanged.
                foreach (Device device in m_localDB.SupportedDevices)
                {
                    device.SetNotify -= device_SetNotify;
                    foreach (DiagramObject diaObj in device.Objects)
                    {
                        diaObj.SetNotify -= Objects_SetNotify;
                    }
                }

                // Removes the label and item-removal handlers from every group currently in the
                // database.
                foreach (SumLinkGroup linkGroup in m_localDB.LinkGroups)
                {
                    linkGroup.SetNotify -= LinkGroup_SetNotify;
                    linkGroup.Items.DelNotify -= LinkGroupItem_DelNotify;
                }
            }

            if (disposing)
            {
                if (m_node2Link != null)
                {
                    m_node2Link.Clear();
                    m_node2Link = null;
                }


                if (m_node2Dev != null)
                {
                    m_node2Dev.Clear();
                    m_node2Dev = null;
                }

                if (m_node2DiaObj != null)
                {
                    m_node2DiaObj.Clear();
                    m_node2DiaObj = null;
                }

                if (m_node2LinkItem != null)
                {
                    m_node2LinkItem.Clear();
                    m_node2LinkItem = null;
                }

                if (m_node2Prm != null)
                {
                    m_node2Prm.Clear();
                    m_node2Prm = null;
                }


                m_localDB = null;

                m_treeText = null;

                if (SetNotify != null)
                {
                    SetNotify = null;
                }

                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
            m_disposed = true;
        }
        /// <summary>
        /// Creates the five maps, the info messages, the inline rename editor and the context menu.
        /// The result is true in every case.
        /// </summary>
        private bool initializeWidget()
        {
            bool ret = true;

            // Drag starts go to LinkGroupTreeView_ItemDrag, which produces data only for group
            // nodes.
            ItemDrag += LinkGroupTreeView_ItemDrag;

            m_node2Link = new SortDictionary<TreeNode, SumLinkGroup>();
            m_node2Dev = new SortDictionary<TreeNode, Device>();
            m_node2DiaObj = new SortDictionary<TreeNode, DiagramObject>();
            m_node2LinkItem = new SortDictionary<TreeNode, LinkGroupItem>();
            m_node2Prm = new SortDictionary<TreeNode, Parameter>();

            FirstInfoMessage = Resources.TREE_ADD_LINKGROUP;
            FirstInfoVisible = true;

            ContinueInfoMessage = Resources.TREE_ADD_LINKGROUP_MEMBER;
            ContinueInfoVisible = true;

            // Called by the inline editor with the entered text and the edited node. It only sends
            // a rename command; the node's text is changed later by LinkGroup_SetNotify when the
            // group's Label change arrives.
            Action<string, TreeNode> onApply = (string str, TreeNode node) =>
            {
                if (str == string.Empty)
                {
                    return;
                }

                if (m_localDB == null)
                {
                    return;
                }

                // Nodes that are not in m_node2Link are ignored, so this callback can only rename
                // groups.
                if (!m_node2Link.ContainsKey(node))
                {
                    return;
                }

                // The duplicate check ignores case and skips any group whose label equals the
                // edited node's current text. Example: renaming "Main" to "MAIN" passes, since the
                // only match is the group itself, but renaming it to "aux" shows a warning when
                // another group is labelled "Aux".
                foreach (SumLinkGroup linkGroup in m_localDB.LinkGroups)
                {
                    if (linkGroup.Label != node.Text)
                    {
                        if (str.ToLower() == linkGroup.Label.ToLower())
                        {
                            MessageBox.Show(Resources.SAME_NAME_USED, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // The name is cut by Utility.SubString with a limit of 39, and the other fields
                // are copied unchanged from the group, so the command changes only the name.
                string str_byte = Utility.SubString(str, 39);

                SumLinkGroup g = m_node2Link[node];
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("_venueNo", m_localDB.SystemNo);
                param.Add("linkId", g.No);
                param.Add("prmAddr", g.Addr);
                param.Add("name", str_byte);
                param.Add("linkEnable", g.Enable);
                param.Add("linkType", g.Type);
                param.Add("linkMode", g.Mode);

                ConnecterInterface.set("cmd_venueLinkGroup", param);
            };

            // Built-in label editing is off; renaming goes through m_treeText instead, which opens
            // on F2 or on a click on the text of an already selected group node.
            LabelEdit = false;
            m_treeText = new TreeText(onApply);
            m_treeText.Hide();
            Controls.Add(m_treeText);


            NodeSearch = true;



            // Menu items are identified later by their Text in contextMenuStrip_Opened, so a
            // caption changed here must also be changed in that switch. The two "Add to" items
            // have no click handler of their own; their submenus are rebuilt each time the menu
            // opens.
            ContextMenuStrip = new ContextMenuStrip(components);
            ToolStripMenuItem openLinkMasterItem = new ToolStripMenuItem("Open Link Master", null, OpenLinkMaster);
            ContextMenuStrip.Items.Add(openLinkMasterItem);
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem findItem = new ToolStripMenuItem("Find", null, Find);
            // The shortcut strings are only displayed; Ctrl+F and Delete are actually handled in
            // OnKeyDown.
            findItem.ShortcutKeyDisplayString = "Ctrl+F";
            ContextMenuStrip.Items.Add(findItem);
            ToolStripMenuItem deleteItem = new ToolStripMenuItem("Delete", null, Delete);
            deleteItem.ShortcutKeyDisplayString = "Del";
            ContextMenuStrip.Items.Add(deleteItem);
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem addToParameterSetItem = new ToolStripMenuItem("Add to Parameter Set");
            ContextMenuStrip.Items.Add(addToParameterSetItem);
            ToolStripMenuItem addToRemoteControlListItem = new ToolStripMenuItem("Add to Remote Control List");
            ContextMenuStrip.Items.Add(addToRemoteControlListItem);
            ContextMenuStrip.Opened += new EventHandler(contextMenuStrip_Opened);

            return ret;
        }
        /// <summary>
        /// Binds the view to a database and subscribes to its device and group collection events.
        /// It does not build any nodes; RefreshTree does that. Dispose undoes the subscriptions and
        /// the Controllers registration made here.
        /// </summary>
        public bool Setup(LocalDatabase localDB)
        {
            bool ret = true;

            m_localDB = localDB;
            //イベントハンドラ登録
            m_localDB.Devices.AddNotify += Devices_AddNotify;
            m_localDB.Devices.DelNotify += Devices_DelNotify;
            m_localDB.LinkGroups.AddNotify += LinkGroups_AddNotify;
            m_localDB.LinkGroups.DelNotify += LinkGroups_DelNotify;
            m_localDB.Controllers.Add(this);
            // Owner-drawn text makes OnDrawNode run for each node, which is how group, device and
            // component nodes get their icons.
            DrawMode = TreeViewDrawMode.OwnerDrawText;

            return ret;

        }
        //===========================================================================
        // LocalDatabaseイベントハンドラ
        //===========================================================================
        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            // Like every database handler in this class, it ignores notifications while the
            // database reports Busy.
            if (m_localDB.Busy)
            {
                return;
            }

            Device device = e.Info as Device;

            if (device != null)
            {
                GlobalDatabase db = GlobalDatabaseInstance.instance();
                // Only devices whose Name is in the application's supported list get a label
                // watcher; others are never relabelled by device_SetNotify.
                if (db.Application.SupportedDevices.Contains(device.Name))
                {
                    device.SetNotify += device_SetNotify;
                }
            }
        }
        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            Device device = e.Info as Device;

            if (device != null)
            {
                device.SetNotify -= device_SetNotify;
                // Removes every node of this device from all groups, together with the component
                // and parameter map entries beneath those nodes.
                removeDataFromDevMapAll(device);
            }
        }
        private void device_SetNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            Device dev = e.Info as Device;

            if (dev == null)
            {
                return;
            }

            // Devices whose No is 0xff are skipped, so their nodes keep their current text.
            if (dev.No == 0xff)
            {
                return;
            }

            // Only Label and No changes are handled. Every device node with the same ID, under any
            // group, is collected and then relabelled. A node is detached before its text changes,
            // because SortForAddDevNodes reinserts it into the parent and a node still attached
            // elsewhere cannot be inserted.
            if ((e.Key == Utility.GetPropName<string>(() => dev.Label)) || (e.Key == Utility.GetPropName<int>(() => dev.No)))
            {
                List<TreeNode> nodeList = new List<TreeNode>();
                foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
                {
                    if (pair.Value.ID == dev.ID)
                    {
                        nodeList.Add(pair.Key);
                    }
                }

                string label = dev.GetDisplayLabel();
                foreach (TreeNode node in nodeList)
                {
                    if (node.Text != label)
                    {
                        // The parent is read before Remove because Remove clears it; a node
                        // without a parent is left unchanged.
                        TreeNode pNode = node.Parent;
                        if (pNode != null)
                        {
                            node.Remove();
                            node.Text = label;
                            SortForAddDevNodes(pNode, node);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds a node for the new group at its sorted position, subscribes to the group's label
        /// and item-removal notifications, then selects and focuses the node. No item nodes are
        /// created here; they come from replyAddLinkGroupItems or RefreshTree.
        /// </summary>
        private void LinkGroups_AddNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            SumLinkGroup group = e.Info as SumLinkGroup;
            addLinkGroup(e.Info as SumLinkGroup);
            group.SetNotify += new Core.SetEventHandler(LinkGroup_SetNotify);
            group.Items.DelNotify += new Core.DelEventHandler(LinkGroupItem_DelNotify);
            SelectedNode = GetLinkNode(group) as TreeNode;
            Focus();
        }
        private void LinkGroups_DelNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            SumLinkGroup group = e.Info as SumLinkGroup;
            group.SetNotify -= new Core.SetEventHandler(LinkGroup_SetNotify);
            group.Items.DelNotify -= new Core.DelEventHandler(LinkGroupItem_DelNotify);
            TreeNode node = GetLinkNode(group) as TreeNode;

            // The order matters. Item nodes are matched by climbing three parents and component
            // nodes by climbing two, so they must be cleared while the component and device nodes
            // are still attached; clearing the devices first would break those parent chains.
            removeDataFromLinkItemMap(node);
            removeDataFromDiaObjMap(node);
            removeDataFromDevMap(node);

            // Selection moves to the next group, or to the previous one when the deleted group was
            // last; with a single group it becomes null.
            if (node != null)
            {
                TreeNode selectedNode = node.NextNode;
                if (selectedNode == null)
                {
                    selectedNode = node.PrevNode;
                }
                SelectedNode = selectedNode;
            }

            m_node2Link.Remove(node);
            Nodes.Remove(node);

            Focus();

            // Clears the wait cursor that DeleteLinkGroup set before sending its command.
            Cursor.Current = Cursors.Default;
            Application.UseWaitCursor = false;
        }
        /// <summary>
        /// Handles two keys. A Label change relabels, recolours and re-sorts the group node and
        /// selects it; a DiffState change only recolours it. The node is found through the database
        /// group with the same No, not through the sender.
        /// </summary>
        private void LinkGroup_SetNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            SumLinkGroup link = e.Info as SumLinkGroup;

            if (e.Key == Utility.GetPropName<string>(() => link.Label))
            {
                TreeNode node = null;
                foreach (SumLinkGroup group in m_localDB.LinkGroups)
                {
                    if (group.No == link.No)
                    {
                        node = GetLinkNode(group) as TreeNode;
                        break;
                    }
                }
                node.Remove();
                node.Text = link.Label;
                // Groups whose DiffState is CPL_SAME are black and all others red;
                // OnDrawNodeWithIcon uses this ForeColor for unselected nodes.
                node.ForeColor = (link.DiffState == LinkGroup.DIFF_STATE.CPL_SAME) ? Color.Black : Color.Red;
                // The node was detached above, so SortForAddLinkGrpNodes can insert it at its new
                // sorted index.
                SortForAddLinkGrpNodes(node);

                SelectedNode = node;
                if (!m_localDB.Busy)
                {
                    SelectedNode.EnsureVisible();
                }
            }
            else if (e.Key == Utility.GetPropName<LinkGroup.DIFF_STATE>(() => link.DiffState))
            {
                TreeNode node = null;
                foreach (SumLinkGroup group in m_localDB.LinkGroups)
                {
                    if (group.No == link.No)
                    {
                        node = GetLinkNode(group) as TreeNode;
                        break;
                    }
                }
                node.ForeColor = (link.DiffState == LinkGroup.DIFF_STATE.CPL_SAME) ? Color.Black : Color.Red;
            }
        }
        /// <summary>
        /// Adds nodes for the items of linkGroup that belong to device and are not shown yet,
        /// creating the device and component nodes they need. It then re-sorts the levels that
        /// changed, clears the wait cursor and selects the group. Returns false when either
        /// argument is null, when the group has no node, or when it holds no item for this device.
        /// An item whose parameter cannot be found still gets a component node but no parameter
        /// node.
        /// </summary>
        public bool replyAddLinkGroupItems(Device device, SumLinkGroup linkGroup, bool isShowMsg = true)
        {
            bool ret = true;

            if (device == null)
            {
                return false;
            }

            if (linkGroup == null)
            {
                return false;
            }

            bool isAddNotify = false;
            bool isAddNotifyCpt = false;
            bool isAddNotifyPrm = false;

            TreeNode linkNode = GetLinkNode(linkGroup) as TreeNode;
            if (linkNode == null)
            {
                return false;
            }

            Infos<LinkGroupItem> items = new Infos<LinkGroupItem>();

            foreach (LinkGroupItem selectedLinkItem in linkGroup.Items)
            {
                if (selectedLinkItem.DevUID == device.ID)
                {
                    items.Add(selectedLinkItem);
                }
            }

            if (items.Count <= 0)
            {
                //0リターンでcmd_devLinkGroupItemsするや否やのためisAddNotifyが立たずcursor表示が消えない対処のため
                return false;
            }

            BeginUpdate();
            SuspendLayout();

            // Records whether the group node was empty before this call; the status message below
            // is shown only when the group already had children.
            bool isjust = (linkNode.Nodes.Count == 0);

            TreeNode devNode = null;
            {
                // A device node is reused only if it sits under this group node; the same device
                // under another group has a node of its own.
                foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
                {
                    if ((pair.Value == device) && (pair.Key.Parent == linkNode))
                    {
                        devNode = pair.Key;
                        break;
                    }
                }

                if (devNode == null)
                {
                    devNode = new CustomNode(device.GetDisplayLabel());
                    m_node2Dev.Add(devNode, device);
                    linkNode.Nodes.Add(devNode);
                    isAddNotify = true;
                }
            }

            string[] splitArray;
            DiagramObject obj = null;
            int nodeNo;
            Designer.Core.DiagramNodeInfo dInfo = null;
            Parameter prm = null;
            GlobalDatabase appDB;
            TreeNode cptNode = null;
            int objNo;
            TreeNode prmNode;
            // Parameter nodes are collected per component node and attached after the loop, with
            // one AddRange call per component.
            Dictionary<TreeNode, List<TreeNode>> cptNodeDict = new Dictionary<TreeNode, List<TreeNode>>();
            foreach (LinkGroupItem item in items)
            {
                // Items that already have a node are skipped, so calling this again for the same
                // device adds only the new items.
                if (m_node2LinkItem.ContainsValue(item))
                {
                    continue;
                }

                // Item addresses are split on '/': the second field is parsed as the diagram
                // object number and the third is matched against a parameter's StringAddr.
                // Example: "x/7/g" selects the Type 0 object with No 7 and the parameter whose
                // StringAddr is "g".
                splitArray = item.Address.Split('/');

                obj = null;

                foreach (DiagramObject diaObj in device.Objects)
                {
                    if (diaObj.Type == 0)
                    {
                        nodeNo = int.Parse(splitArray[1]);
                        if (diaObj.No == nodeNo)
                        {
                            obj = diaObj;
                            break;
                        }
                    }
                }

                dInfo = obj.NodeInfo as Core.DiagramNodeInfo;

                prm = null;
                // The parameter is found in the global database by the object's component ID,
                // scanning every category and stopping at the first match.
                appDB = GlobalDatabaseInstance.instance();
                foreach (Category c in appDB.Categories)
                {
                    foreach (Designer.Memory.Component cpt in c.Components)
                    {
                        if (cpt.ID == dInfo.Node.Component.ID)
                        {
                            foreach (Parameter p in cpt.Parameters)
                            {
                                if (p.StringAddr == splitArray[2])
                                {
                                    prm = p;
                                    break;
                                }
                            }
                        }
                        if (prm != null)
                        {
                            break;
                        }
                    }
                    if (prm != null)
                    {
                        break;
                    }
                }

                cptNode = null;
                // Component nodes are matched by object number and by parent device node, so the
                // same object under another group gets a separate node.
                foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
                {
                    objNo = int.Parse(splitArray[1]);
                    if (pair.Value.No == objNo)
                    {
                        if (pair.Key.Parent == devNode)
                        {
                            cptNode = pair.Key;
                            break;
                        }
                    }
                }

                if (cptNode == null)
                {
                    cptNode = new CustomNode(obj.GetDisplayLabel());
                    // Each new component node watches its object, so a NodeInfo change relabels it
                    // through Objects_SetNotify.
                    obj.SetNotify += Objects_SetNotify;
                    m_node2DiaObj.Add(cptNode, obj);
                    devNode.Nodes.Add(cptNode);
                    isAddNotifyCpt = true;
                }

                if (prm != null)
                {
                    prmNode = new CustomNode(prm.Name);

                    if (cptNodeDict.ContainsKey(cptNode))
                    {
                        cptNodeDict[cptNode].Add(prmNode);
                    }
                    else
                    {
                        cptNodeDict.Add(cptNode, new List<TreeNode>() { prmNode });
                    }
                    cptNode.Expand();
                    m_node2LinkItem.Add(prmNode, item);
                    m_node2Prm.Add(prmNode, prm);

                    isAddNotifyPrm = true;
                }
            }
            foreach (KeyValuePair<TreeNode, List<TreeNode>> pair in cptNodeDict)
            {
                pair.Key.Nodes.AddRange(pair.Value.ToArray());
            }
            
            // Each sort runs only when its level gained nodes. All three restore the previous
            // selection, which is then replaced by the group node below.
            if (isAddNotify)
            {
                DevSort(linkNode);
            }

            if (isAddNotifyCpt)
            {
                CptSort(linkNode);
            }
            if (isAddNotifyPrm)
            {
                PrmSort(linkNode);
            }

            linkNode.ExpandAll();
            ResumeLayout();
            EndUpdate();

            Cursor.Current = Cursors.Default;
            Application.UseWaitCursor = false;

            SelectedNode = GetLinkNode(linkGroup) as TreeNode;
            Focus();

            // The snapshot message goes to the StatusLabel found among the database controllers;
            // OnLostFocus clears it again.
            if (isShowMsg && !isjust)
            {
                StatusLabel sl = m_localDB.GetControllerObject(typeof(StatusLabel)) as StatusLabel;
                if (sl != null)
                {
                    sl.Text = Resources.LINKGRP_SNAPSHOT_STORE;
                }
            }

            return ret;
        }
        /// <summary>
        /// Leaves the tree alone, since item nodes are removed through LinkGroupItem_DelNotify. It
        /// refocuses the view and clears the wait cursor set by the delete commands, and returns
        /// true in every case.
        /// </summary>
        public bool replyDelLinkGroupItems(Device device, SumLinkGroup linkGroup)
        {
            bool ret = true;

            Focus();

            Cursor.Current = Cursors.Default;
            Application.UseWaitCursor = false;

            return ret;
        }

        /// <summary>
        /// Removes the deleted item's node and prunes any component and device nodes that become
        /// empty.
        /// </summary>
        private void LinkGroupItem_DelNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            LinkGroupItem item = e.Info as LinkGroupItem;
            delLinkGroupItem(item);
        }
        //点番変更等による、機器ノードの変更
        private void Objects_SetNotify(object sender, InfoEventArgs e)
        {
            if (m_localDB.Busy)
            {
                return;
            }

            DiagramObject diaObj = e.Info as DiagramObject;
            // Only NodeInfo changes are handled; other keys reported by the object are ignored.
            if (diaObj != null && (e.Key == Utility.GetPropName<Object>(() => diaObj.NodeInfo)))
            {
                setDiagramObject(diaObj);
            }
        }
        /// <summary>
        /// Relabels each component node mapped to this object whose text differs from the object's
        /// display label, detaching it and reinserting it at its sorted place under the same device
        /// node. Returns false only when the map or the object is null.
        /// </summary>
        private bool setDiagramObject(DiagramObject diaObj)
        {
            bool ret = true;

            if (m_node2DiaObj == null || diaObj == null)
            {
                ret = false;
            }
            if (ret)
            {
                List<TreeNode> nodeList = new List<TreeNode>();
                foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
                {
                    if (pair.Value == diaObj)
                    {
                        nodeList.Add(pair.Key);
                    }
                }
                foreach (TreeNode node in nodeList)
                {
                    if (m_node2DiaObj.ContainsKey(node))
                    {
                        string label = diaObj.GetDisplayLabel();
                        if (node.Text != label)
                        {
                            TreeNode pNode = node.Parent;
                            node.Remove();
                            node.Text = label;
                            SortForAddCptNodes(pNode, node);
                        }
                    }
                }
            }
            return ret;
        }

        //ドラッグオーバーイベント
        protected override void OnDragOver(DragEventArgs e)
        {
            // Starts at None and returns at the first failed check, so the drop is refused unless
            // every check passes. Scroll is granted once the source is recognised, and All only at
            // the very end.
            e.Effect = DragDropEffects.None;


            if (!e.Data.GetDataPresent(typeof(String)))
            {//拾うデータが文字列以外のときは何もしない
                return;
            }

            // Drops are refused while the setup view is shown or the system is online; OnDragDrop
            // warns about the same two conditions.
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return;
            }
            if (Utility.isOnlineSystem(m_localDB))
            {
                return;
            }

            String src = (String)e.Data.GetData(typeof(String));
            if (src == null)
            {
                return;
            }

            //item division
            TreeNode dstNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            if (dstNode == null)
            {//ターゲットがmasterTreeView外
                return;
            }
            // Parameter nodes are not drop targets; any group, device or component node stands for
            // its group.
            if (m_node2LinkItem.ContainsKey(dstNode))
            {
                return;
            }

            //parse json
            Dictionary<string, object> args = JsonConverter.fromJson(src);
            if (!args.ContainsKey("processID"))
            {
                return;
            }
            GlobalDatabase appDB = GlobalDatabaseInstance.instance();
            // The drag must come from this application instance: processID must equal AppUID
            // formatted with braces, and srcID must name one of the three accepted sources.
            if (args["processID"].ToString() != appDB.Application.AppUID.ToString("B"))
            {
                return;
            }
            if (!args.ContainsKey("srcID"))
            {
                return;
            }

            string keyID = args["srcID"].ToString();
            if ((keyID != "ParametersTreeView") && (keyID != "DiagramView") && (keyID != "view/widget"))
            {
                return;
            }

            e.Effect = DragDropEffects.Scroll;            //Scrollingをセットしないとtreeviewの端でスクロ－ル出来ない

            if (!args.ContainsKey("deviceID"))
            {
                return;
            }

            SumLinkGroup dstLinkGroup = GetLinkGroupAllMap(dstNode);
            if (dstLinkGroup == null)
            {
                return;
            }

            List<object> prmsList = new List<object>();
            if (args.ContainsKey("prms"))
            {
                prmsList.AddRange(args["prms"] as List<object>);
            }
            if (prmsList.Count <= 0)
            {
                return;
            }

            // The source device is looked up in SupportedDevices by the dragged deviceID. The
            // count check below adds only addresses that are not yet registered for that device.
            Guid srcDeviceID = Guid.Parse(args["deviceID"].ToString());
            Device srcDevice = GetDevice(srcDeviceID);

            // 1グループ 最大64 パラメータ(個別追加)
            if (RegistPrmTotalCount(dstLinkGroup.Items, prmsList, srcDeviceID) > DesignerDefVal.LINK_GROUP_PRM_MAX)
            {
                return;
            }

            // A single parameter is accepted only if its link type is defined and the group's type
            // is either still undefined or equal to it. Example: an untyped group and a parameter
            // of type A are accepted, and the drop will set the group's type to A.
            if (prmsList.Count == 1)
            {
                string[] splitArray = (prmsList[0] as Dictionary<string, object>)["stringAddr"].ToString().Split('/');
                int nodeNo = int.Parse(splitArray[1]);
                DiagramObject obj = GetDiagramObject(srcDevice, nodeNo);
                Core.CmdAttrVal.MAPI_LINK_TYPE srcLinkType = GetLinkType(obj, splitArray[2]);

                // 既存レギュラーリンクグループ不可、補間トラックはシ－ケンス側のため無条件に
                if (srcLinkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    return;
                }
                if ((dstLinkGroup.Type != (int)Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED) && ((int)srcLinkType != dstLinkGroup.Type))
                {
                    return;
                }
            }
            else if (prmsList.Count > 1)
            {
                // With several parameters and an untyped group, the link types must agree.
                // pastLinkType takes the first type met; once it holds a defined type, any later
                // parameter of another type, undefined included, refuses the drop, and so does a
                // list where no type is defined. Example: undefined, A, A is accepted as A; A, B
                // is refused.
                Core.CmdAttrVal.MAPI_LINK_TYPE pastLinkType = Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;

                //既存レギュラーリンクグループの場合、コピー元の設定値不統一は不可能
                if (dstLinkGroup.Type == (int)Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    foreach (Dictionary<string, object> d in prmsList)
                    {
                        string[] splitArray = d["stringAddr"].ToString().Split('/');
                        int nodeNo = int.Parse(splitArray[1]);
                        DiagramObject srcObj = GetDiagramObject(srcDevice, nodeNo);
                        Core.CmdAttrVal.MAPI_LINK_TYPE currentLinkType = GetLinkType(srcObj, splitArray[2]);

                        //コピー元パラメータが既存レギュラーリンクかつコピー元の設定値がバラバラの場合は不可
                        if (pastLinkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                        {
                            pastLinkType = currentLinkType;
                        }
                        else if (pastLinkType != currentLinkType)
                        {
                            return;
                        }
                    }
                    if (pastLinkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                    {
                        return;
                    }
                }
                else
                {
                    // For a typed group only parameters whose assign value has bit 0x20000 set are
                    // examined. The drop is refused when none has that bit, or when none of them
                    // is already in the group or of the group's type while at least one has
                    // another type. Example: dropping only type B parameters onto a type A group
                    // is refused; adding one of type A makes it acceptable.
                    bool validOldGroup = false;     //既存レギュラーリンクのパラメータ存在有無
                    bool validSameGroup = false;     //追加可能なパラメータの存在有無
                    bool validMixGroup = false;  //種別が一致しないパラメータの存在有無

                    foreach (Dictionary<string, object> d in prmsList)
                    {
                        // assign is parsed as hexadecimal text; for example "20001" gives 0x20001,
                        // which has the tested bit set.
                        int assign = Convert.ToInt32(d["assign"].ToString(), 16);
                        if ((assign & 0x20000) == 0x20000)
                        {
                            validOldGroup = true;

                            string addr = d["stringAddr"].ToString();
                            string[] splitArray = addr.Split('/');

                            int nodeNo = int.Parse(splitArray[1]);
                            foreach (DiagramObject diaObj in srcDevice.Objects)
                            {
                                if ((diaObj.Type == 0) && (diaObj.No == nodeNo))
                                {
                                    Core.DiagramNodeInfo dInfo = diaObj.NodeInfo as Core.DiagramNodeInfo;
                                    Designer.Memory.Component cpt = dInfo.Node.Component;

                                    foreach (Parameter prm in cpt.Parameters)
                                    {
                                        if (splitArray[2] == prm.StringAddr)
                                        {
                                            if (dstLinkGroup.IsAlreadyExist(srcDevice.ID, addr))
                                            {
                                                validSameGroup = true;
                                            }
                                            else if (dstLinkGroup.Type == (int)prm.LinkType)
                                            {
                                                validSameGroup = true;
                                            }
                                            else
                                            {
                                                validMixGroup = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!validOldGroup)
                    {
                        return;
                    }
                    if (!validSameGroup)
                    {
                        if (validMixGroup)
                        {
                            return;
                        }
                    }
                }
            }

            e.Effect = DragDropEffects.All;

            base.OnDragOver(e);
        }
        // ドロップ時のイベントハンドラ ここから
        protected override void OnDragDrop(DragEventArgs e)
        {
            // A drop is ignored while the wait cursor is current, which is the state the command
            // methods here leave until a reply, a notification or a refusal clears it.
            if (Cursor.Current == Cursors.WaitCursor)
            {
                return;
            }

            TreeNode tNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
            if (tNode == null)
            {
                return;
            }
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            if (!e.Data.GetDataPresent(typeof(String)))
            {//拾うデータが文字列以外のときは何もしない
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            String src = (String)e.Data.GetData(typeof(String));
            if (src == null)
            {
                return;
            }

            //parse json
            Dictionary<string, object> args = JsonConverter.fromJson(src);

            if (!args.ContainsKey("deviceID"))
            {
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Guid srcDeviceID = Guid.Parse(args["deviceID"].ToString());

            // Only some of OnDragOver's checks are repeated here; a drop reaches this method only
            // when the last drag-over effect allowed it.
            SumLinkGroup dstLinkGroup = GetLinkGroupAllMap(tNode);

            List<object> cptsList = new List<object>();
            if (args.ContainsKey("cpts"))
            {
                cptsList.AddRange(args["cpts"] as List<object>);
            }
            List<object> prmsList = new List<object>();
            if (args.ContainsKey("prms"))
            {
                prmsList.AddRange(args["prms"] as List<object>);
            }

            // 1グループ 最大64 パラメータ(個別追加)
            if (RegistPrmTotalCount(dstLinkGroup.Items, prmsList, srcDeviceID) > DesignerDefVal.LINK_GROUP_PRM_MAX)
            {
                MessageBox.Show(Resources.LINKGRP_MAX_ADD_PRM, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            if (prmsList.Count <= 0 && cptsList.Count <= 0)
            {//パラメ－タが無い
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (prmsList.Count <= 0 && cptsList.Count > 0)
            {//パラメ－タがフィルタで落とされている為追加出来ない
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (prmsList.Count == 1)
            {
                Device srcDevice = GetDevice(srcDeviceID);

                string[] splitArray = (prmsList[0] as Dictionary<string, object>)["stringAddr"].ToString().Split('/');
                int nodeNo = int.Parse(splitArray[1]);
                DiagramObject obj = GetDiagramObject(srcDevice, nodeNo);
                Core.CmdAttrVal.MAPI_LINK_TYPE linkType = GetLinkType(obj, splitArray[2]);

                // 既存レギュラーリンクグループ不可、補間トラックはシ－ケンス側のため無条件に
                if (linkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    MessageBox.Show(Resources.LINKGRP_NOT_COVERED_PRM, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if ((dstLinkGroup.Type != (int)Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED) && ((int)linkType != dstLinkGroup.Type))
                {
                    MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else if (dstLinkGroup.Type == (int)Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    //レギュラーリンクグループ登録後の初めてのアイテムドロップであれば、レギュラーリンクグループ種別を変更
                    Dictionary<string, object> argsSetLinkType = new Dictionary<string, object>();
                    argsSetLinkType.Add("_venueNo", m_localDB.SystemNo);      // 展開番号
                    argsSetLinkType.Add("linkId", dstLinkGroup.No);          // リンクグループ番号
                    argsSetLinkType.Add("prmAddr", "512");                   //コピ－用例外アドレス
                    argsSetLinkType.Add("name", dstLinkGroup.Label);                             // リンクグループ名
                    argsSetLinkType.Add("linkEnable", dstLinkGroup.Enable);  //リンクグループ 有効無効
                    argsSetLinkType.Add("linkType", (int)linkType);                  //リンクグループ リンクグループ種別
                    argsSetLinkType.Add("linkMode", dstLinkGroup.Mode);      //リンクグループ リンクグループ動作モード

                    // addLinkGroupItem receives linkType directly rather than reading
                    // dstLinkGroup.Type, so it uses the newly chosen type for this drop.
                    ConnecterInterface.set("cmd_venueLinkGroup", argsSetLinkType);
                }

                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;

                // Only parameters whose assign bit 0x20000 is set and whose type matches linkType
                // are sent; see addLinkGroupItem.
                addLinkGroupItem(srcDevice, dstLinkGroup, prmsList, linkType);
            }
            else if (prmsList.Count > 1)
            {
                Device srcDevice = GetDevice(srcDeviceID);
                if (dstLinkGroup.Type == (int)Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    //レギュラーリンクグループ＋複数選択不可
                    //レギュラーリンクグループは補間トラックの設定を含んでいる為、コピー元パラメータが複数選択の場合、コピー元の補間トラックの設定値がバラバラの場合は不可
                    Core.CmdAttrVal.MAPI_LINK_TYPE pastLinkType = Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;

                    foreach (Dictionary<string, object> d in prmsList)
                    {
                        string[] splitArray = d["stringAddr"].ToString().Split('/');
                        int nodeNo = int.Parse(splitArray[1]);
                        DiagramObject srcObj = GetDiagramObject(srcDevice, nodeNo);
                        Core.CmdAttrVal.MAPI_LINK_TYPE currentLinkType = GetLinkType(srcObj, splitArray[2]);
                        if (pastLinkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                        {
                            pastLinkType = currentLinkType;
                        }
                        else if (pastLinkType != currentLinkType)
                        {
                            MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    if (pastLinkType == Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                    {
                        MessageBox.Show(Resources.LINKGRP_NOT_COVERED_PRM, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    //レギュラーリンクグループ登録後の初めてのアイテムドロップであれば、レギュラーリンクグループ種別を変更

                    Dictionary<string, object> argsSetLinkType = new Dictionary<string, object>();
                    argsSetLinkType.Add("_venueNo", m_localDB.SystemNo);      // 展開番号
                    argsSetLinkType.Add("linkId", dstLinkGroup.No);          // リンクグループ番号
                    argsSetLinkType.Add("prmAddr", "512");                   //コピ－用例外アドレス
                                                                             // 変更されない部分
                    argsSetLinkType.Add("name", dstLinkGroup.Label);                             // リンクグループ名
                    argsSetLinkType.Add("linkEnable", dstLinkGroup.Enable);  //リンクグループ 有効無効
                    argsSetLinkType.Add("linkType", (int)pastLinkType);                  //リンクグループ リンクグループ種別
                    argsSetLinkType.Add("linkMode", dstLinkGroup.Mode);      //リンクグループ リンクグループ動作モード

                    ConnecterInterface.set("cmd_venueLinkGroup", argsSetLinkType);

                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;

                    //レギュラーリンクグループの登録ができた後、コピー走る
                    addLinkGroupItem(srcDevice, dstLinkGroup, prmsList, pastLinkType);
                }
                else
                {
                    Core.CmdAttrVal.MAPI_LINK_TYPE pastLinkType = Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
                    // The group's numeric Type is converted to the enum by parsing its decimal
                    // text; if parsing fails, pastLinkType holds the enum's default value.
                    Enum.TryParse<Core.CmdAttrVal.MAPI_LINK_TYPE>(dstLinkGroup.Type.ToString(), out pastLinkType);

                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;

                    // isShowMsg makes addLinkGroupItem warn about parameters it skipped, because
                    // this branch sends them without first checking their types.
                    addLinkGroupItem(srcDevice, dstLinkGroup, prmsList, pastLinkType, true);
                }
            }

            base.OnDragDrop(e);
        }
        // ドロップ時のイベントハンドラ ここまで

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete works on any selected node. F2 opens the rename editor only for a group node,
            // and only while the system is offline and the setup view is hidden.
            if (e.KeyCode == Keys.Delete)//Delete key
            {
                Delete();
            }
            else
            {
                if ((e.Control) && (e.KeyCode == Keys.F))
                {
                    Find();
                }
                else if (e.KeyCode == Keys.F2)
                {
                    if (SelectedNode != null)
                    {
                        if (m_node2Link.ContainsKey(SelectedNode))
                        {
                            if (!Utility.isOnlineSystem(m_localDB) && !Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
                            {
                                ShowTreeText(SelectedNode);
                            }
                        }
                    }
                }
            }

            base.OnKeyDown(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            e.Handled = true; //KeyBoard検索の抑止
        }

        //クリック処理
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // A left click on an unselected node selects it, and a left click on the already
            // selected group node, right of the icon, opens the rename editor. Any other button
            // selects the clicked node, so the context menu acts on it.
            base.OnNodeMouseClick(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                TreeNode node = e.Node;

                if ((node != null))
                {
                    if (node == SelectedNode)
                    {
                        //LinkGroupを再クリック後に名前を編集出来るように対応
                        Rectangle checkArea = node.Bounds;
                        // The area is shifted right by the component icon width, so a click on the
                        // icon itself does not start editing.
                        checkArea.X += Resources.TREE_COMPONENT.Width;

                        if (m_node2Link.ContainsKey(node))
                        {
                            if (checkArea.Contains(e.Location))
                            {
                                if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
                                {
                                    return;
                                }
                                if (Utility.isOnlineSystem(m_localDB))
                                {
                                    MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }

                                ShowTreeText(node);
                            }
                        }
                    }
                    else
                    {
                        SelectedNode = node;
                    }
                }
            }
            else
            {
                SelectedNode = e.Node;
            }
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // The editor is positioned once from the node's bounds in ShowTreeText, so it is
            // hidden when the wheel scrolls the tree.
            if (m_treeText.Visible)
            {
                m_treeText.Hide();
            }
        }
        //---------------------------------------------
        // ちらつき軽減
        //---------------------------------------------
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended style bit to the window creation parameters; the setting
                // applies when the control's handle is created.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        //---------------------------------------------
        // アイコン付きでDraw
        //---------------------------------------------

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            TreeNode node = e.Node;
            // Group, device and component nodes are drawn with an icon and parameter nodes as
            // plain text; a node in none of the maps is not drawn by this method.
            if (m_node2Link.ContainsKey(node) || m_node2Dev.ContainsKey(node) || m_node2DiaObj.ContainsKey(node))
            {
                OnDrawNodeWithIcon(e);
            }
            else if (m_node2LinkItem.ContainsKey(node))
            {
                OnDrawNodeNormal(e);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Clears the status text, such as the snapshot message set by replyAddLinkGroupItems.
            StatusLabel sl = m_localDB.GetControllerObject(typeof(StatusLabel)) as StatusLabel;
            if (sl != null)
            {
                sl.Text = "";
            }
        }
        //===========================================================================
        // Commandメソッド
        //===========================================================================
        public bool Delete()
        {
            // Dispatches on the level of the selected node. A group is deleted after a Yes/No
            // confirmation, while device, component and parameter nodes are deleted without one.
            // Each path only sends a command. Returns true when nothing is done, for example for
            // an unmapped node or a No answer.
            if (SelectedNode == null)
            {
                return false;
            }

            // A pending command leaves the wait cursor current, and no second delete starts while
            // it is.
            if (Cursor.Current == Cursors.WaitCursor)
            {
                return false;
            }

            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (m_node2Link.ContainsKey(SelectedNode))
            {
                DialogResult result = MessageBox.Show(Resources.CMN_CONFIRM, "Parameter Link Group", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    return DeleteLinkGroup(SelectedNode);
                }
            }
            else if (m_node2Dev.ContainsKey(SelectedNode))
            {
                return DeleteDevice(SelectedNode);
            }
            else if (m_node2DiaObj.ContainsKey(SelectedNode))
            {
                return DeleteDiagramObject(SelectedNode);
            }
            else if (m_node2LinkItem.ContainsKey(SelectedNode))
            {
                return DeleteLinkGroupItem(SelectedNode);
            }

            
            return true;

        }
        public int GetCurrentLinkNo()
        {
            // Returns -1 when nothing is selected; otherwise returns the number of the group that
            // owns the selected node, at whatever level that node sits.
            int ret = -1;

            if (SelectedNode == null)
            {
                return ret;
            }

            SumLinkGroup sumLinkGroup = GetLinkGroupAllMap(SelectedNode);
            
            ret = sumLinkGroup.No;

            return ret;
        }
        //===========================================================================
        // Otherメソッド
        //===========================================================================
        public SumLinkGroup GetLinkGroupAllMap(TreeNode node)
        {
            // Finds the owning group by checking which map holds the node and climbing that many
            // levels: 0 for a group node, 1 for a device, 2 for a component, 3 for a parameter.
            // Example: a parameter node goes through its component and device nodes up to the
            // group node. Returns null for a null or unmapped node.
            SumLinkGroup ret = null;
            if (node != null)
            {
                if (m_node2Link.ContainsKey(node))
                {
                    ret = m_node2Link[node];
                }
                else if (m_node2Dev.ContainsKey(node))
                {
                    ret = m_node2Link[node.Parent];
                }
                else if (m_node2DiaObj.ContainsKey(node))
                {
                    ret = m_node2Link[node.Parent.Parent];
                }
                else if (m_node2LinkItem.ContainsKey(node))
                {
                    ret = m_node2Link[node.Parent.Parent.Parent];
                }
            }
            return ret;
        }

        private bool addLinkGroup(SumLinkGroup linkGroup)
        {
            // The node must be in m_node2Link before SortForAddLinkGrpNodes runs, because its
            // insertion index is taken from the map's sorted key order.
            bool ret = true;

            TreeNode groupNode = new CustomNode(linkGroup.Label);
            m_node2Link.Add(groupNode, linkGroup);

            SortForAddLinkGrpNodes(groupNode);

            SelectedNode = groupNode;
            if(!m_localDB.Busy)
            {
                SelectedNode.EnsureVisible();
            }

            return ret;
        }
        private bool delLinkGroupItem(LinkGroupItem linkGroupItem)
        {
            // Removes the item's node and its two map entries, then prunes upward: an emptied
            // component node loses its map entry and object watcher, and an emptied device node
            // loses its map entry. The group node always stays. Returns false when the item has no
            // node.
            bool ret = true;

            TreeNode itemNode = GetLinkItemNode(linkGroupItem);
            if (itemNode == null)
            {
                return false;
            }
            TreeNode cptNode = itemNode.Parent;
            TreeNode devNode = cptNode.Parent;
            TreeNode linkNode = devNode.Parent;

            m_node2LinkItem.Remove(itemNode);
            m_node2Prm.Remove(itemNode);
            cptNode.Nodes.Remove(itemNode);

            if (cptNode.Nodes.Count == 0)
            {
                DiagramObject obj = m_node2DiaObj[cptNode];
                obj.SetNotify -= Objects_SetNotify;
                m_node2DiaObj.Remove(cptNode);
                devNode.Nodes.Remove(cptNode);

                if (devNode.Nodes.Count == 0)
                {
                    m_node2Dev.Remove(devNode);
                    linkNode.Nodes.Remove(devNode);
                }
            }

            return ret;
        }
        /// <summary>
        /// Filters the dropped parameters and sends one add command for those that qualify. A
        /// parameter qualifies when its assign value has bit 0x20000 set, its object number names a
        /// Type 0 object of dev, its address matches a parameter of that object's component, it is
        /// not already in the group, and its link type equals type. No tree nodes are created here.
        /// </summary>
        private bool addLinkGroupItem(Device dev, SumLinkGroup link, List<object> prms, Core.CmdAttrVal.MAPI_LINK_TYPE type, bool isShowMsg = false)
        {
            bool ret = true;

            bool isLinkTypeMix = false;
            bool isCopyItem = false;
            bool isOldPrm = false;
            int cnt = 0;
            List<object> srcDevPrmList = new List<object>();

            foreach (Dictionary<string, object> prm in prms)
            {
                int assign = Convert.ToInt32(prm["assign"].ToString(), 16);

                if ((assign & 0x20000) == 0x20000)
                {
                    isOldPrm = true;
                    string addr = prm["stringAddr"].ToString();
                    string[] splitArray = addr.Split('/');
                    int nodeNo = int.Parse(splitArray[1]);
                    foreach (DiagramObject diaObj in dev.Objects)
                    {
                        if ((diaObj.Type == 0) && (diaObj.No == nodeNo))
                        {
                            Core.DiagramNodeInfo dInfo = diaObj.NodeInfo as Core.DiagramNodeInfo;
                            Designer.Memory.Component cpt = dInfo.Node.Component;

                            foreach (Parameter cPrm in cpt.Parameters)
                            {
                                if (splitArray[2] == cPrm.StringAddr)
                                {
                                    // Parameters already in the group count as copies but are not
                                    // sent again; a parameter of another type only sets
                                    // isLinkTypeMix.
                                    if (link.IsAlreadyExist(dev.ID, addr))
                                    {
                                        isCopyItem = true;
                                    }
                                    else if (type == cPrm.LinkType)
                                    {
                                        srcDevPrmList.Add(new Dictionary<string, object>() { { "prmAddr", addr } });
                                        isCopyItem = true;
                                        ++cnt;
                                    }
                                    else
                                    {
                                        isLinkTypeMix = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Example: three qualifying parameters give cnt 3 and a list of three prmAddr entries,
            // each holding the full dropped address. enabled is true only when the group had no
            // items before this add.
            if (cnt > 0)
            {
                Dictionary<string, object> nowEnv = new Dictionary<string, object>();
                nowEnv.Add("devUID", dev.ID.ToString("B"));
                nowEnv.Add("linkId", link.No);

                nowEnv.Add("list", srcDevPrmList);
                nowEnv.Add("enabled", link.Items.Count == 0);

                // When the command is accepted the wait cursor stays on until
                // replyAddLinkGroupItems clears it; when it is refused, or when nothing qualified,
                // the cursor is cleared here.
                if (!ConnecterInterface.add("cmd_devLinkGroupItems", nowEnv))
                {
                    Cursor.Current = Cursors.Default;
                    Application.UseWaitCursor = false;
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }

            // With isShowMsg a warning appears when no parameter had the bit set, or when the
            // examined parameters all had another link type and none was sent or already present.
            if (isShowMsg)
            { 
                if (!isOldPrm)
                {
                    MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (isLinkTypeMix && !isCopyItem && cnt == 0)
                {
                    MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return ret;
        }
        private Device GetDevice(Guid devUID)
        {
            // Linear search of SupportedDevices by ID; returns null when no supported device has
            // that ID.
            Device dev = null;
            foreach (Device device in m_localDB.SupportedDevices)
            {
                if (device.ID == devUID)
                {
                    dev = device;
                    break;
                }
            }

            return dev;
        }
        private DiagramObject GetDiagramObject(Device device, int cptID)
        {
            // Matches on No alone, without the Type 0 filter the other lookups use; returns null
            // when no object has that number.
            DiagramObject obj = null;
            foreach (DiagramObject diaObj in device.Objects)
            {
                if (diaObj.No == cptID)
                {
                    obj = diaObj;
                    break;
                }
            }

            return obj;
        }

        private Core.CmdAttrVal.MAPI_LINK_TYPE GetLinkType(DiagramObject obj, string addr)
        {
            // Returns UNDEFINED when the object is not Type 0 or when no parameter of its
            // component has the given StringAddr.
            Core.CmdAttrVal.MAPI_LINK_TYPE ret = Core.CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;

            if (obj.Type == 0)
            {
                Core.DiagramNodeInfo dInfo = obj.NodeInfo as Core.DiagramNodeInfo;

                foreach (Designer.Memory.Parameter prm in dInfo.Node.Component.Parameters)
                {
                    if (prm.StringAddr == addr)
                    {
                        ret = prm.LinkType;
                        break;
                    }
                }
            }
            return ret;
        }

        private TreeNode GetLinkNode(SumLinkGroup group)
        {
            // Reverse lookup by reference in m_node2Link, linear in the number of groups; returns
            // null when the group has no node.
            TreeNode linkNode = null;
            foreach (KeyValuePair<TreeNode, SumLinkGroup> pair in m_node2Link)
            {
                if (pair.Value == group)
                {
                    linkNode = pair.Key;
                    break;
                }
            }
            return linkNode;
        }
        private TreeNode GetLinkItemNode(LinkGroupItem linkItem)
        {
            // Reverse lookup by reference in m_node2LinkItem; returns null when the item has no
            // node.
            TreeNode linkItemNode = null;
            foreach (KeyValuePair<TreeNode, LinkGroupItem> pair in m_node2LinkItem)
            {
                if (pair.Value == linkItem)
                {
                    linkItemNode = pair.Key;
                    break;
                }
            }
            return linkItemNode;
        }


        private bool removeDataFromLinkItemMap(TreeNode linkNode)
        {
            // Removes the parameter nodes three levels under linkNode from m_node2LinkItem and
            // from their component nodes. Matching nodes are collected first, so the map is not
            // changed while it is being enumerated.
            bool ret = true;

            List<TreeNode> nodeList = new List<TreeNode>();
            foreach (KeyValuePair<TreeNode, LinkGroupItem> pair in m_node2LinkItem)
            {
                if (pair.Key.Parent.Parent.Parent == linkNode)
                {
                    nodeList.Add(pair.Key);
                }
            }
            foreach (TreeNode node in nodeList)
            {
                m_node2LinkItem.Remove(node);
                node.Parent.Nodes.Remove(node);
            }
            nodeList.Clear();

            return ret;
        }
        private bool removeDataFromDiaObjMap(TreeNode linkNode)
        {
            // Same two-pass removal for component nodes two levels under linkNode.
            bool ret = true;

            List<TreeNode> nodeList = new List<TreeNode>();
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
            {
                if (pair.Key.Parent.Parent == linkNode)
                {
                    nodeList.Add(pair.Key);
                }
            }
            foreach (TreeNode node in nodeList)
            {
                m_node2DiaObj.Remove(node);
                node.Parent.Nodes.Remove(node);
            }
            nodeList.Clear();

            return ret;
        }
        private bool removeDataFromDevMap(TreeNode linkNode)
        {
            // Same two-pass removal for device nodes directly under linkNode.
            bool ret = true;

            List<TreeNode> nodeList = new List<TreeNode>();
            foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
            {
                if (pair.Key.Parent == linkNode)
                {
                    nodeList.Add(pair.Key);
                }
            }
            foreach (TreeNode node in nodeList)
            {
                m_node2Dev.Remove(node);
                node.Parent.Nodes.Remove(node);
            }
            nodeList.Clear();

            return ret;
        }
        private bool removeDataFromDevMapAll(Device device)
        {
            // Removes every device node whose device has this ID, across all groups, and drops the
            // component and parameter map entries beneath each one. The parameter nodes are
            // cleared from their components, while the component nodes stay attached to the device
            // node that has already left the tree.
            bool ret = true;

            List<TreeNode> nodeList = new List<TreeNode>();

            foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
            {
                if (pair.Value.ID == device.ID)
                {
                    nodeList.Add(pair.Key);
                }
            }
            foreach (TreeNode node in nodeList)
            {
                m_node2Dev.Remove(node);
                node.Parent.Nodes.Remove(node);
                foreach(TreeNode t in node.Nodes)
                {
                    if (m_node2DiaObj.ContainsKey(t))
                    {
                        m_node2DiaObj.Remove(t);
                    }
                    foreach (TreeNode p in t.Nodes)
                    {
                        if (m_node2LinkItem.ContainsKey(p))
                        {
                            m_node2LinkItem.Remove(p);
                        }
                        if (m_node2Prm.ContainsKey(p))
                        {
                            m_node2Prm.Remove(p);
                        }
                    }
                    t.Nodes.Clear();
                }
            }
            nodeList.Clear();

            return ret;
        }


        private bool DeleteLinkGroup(TreeNode node)
        {
            // Sends the group delete command with the system number, group number and group
            // address. The node stays in place; LinkGroups_DelNotify removes it. On refusal the
            // wait cursor is cleared at once.
            bool ret = true;

            Application.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            SumLinkGroup link = m_node2Link[node];

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("_venueNo", m_localDB.SystemNo);      // 展開番号
            args.Add("linkId", link.No);          // リンクグループ番号
            args.Add("prmAddr", link.Addr);           //リンクグループ部アドレス
            ret = ConnecterInterface.del("cmd_venueLinkGroup", args);

            if (!ret)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }

            return ret;
        }
        private bool DeleteDevice(TreeNode node)
        {
            // Collects the full address of every item under the device node's component nodes and
            // asks, in one command, for all of them to be removed from the group, with the device
            // ID formatted in braces.
            bool ret = true;

            Application.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Device device = m_node2Dev[node];
            SumLinkGroup link = m_node2Link[node.Parent];
            List<object> prmsList = new List<object>();
            foreach (TreeNode cNode in node.Nodes)
            {
                if (m_node2DiaObj.ContainsKey(cNode))
                {
                    foreach (TreeNode pNode in cNode.Nodes)
                    {
                        if (m_node2LinkItem.ContainsKey(pNode))
                        {
                            prmsList.Add(new Dictionary<string, object>() { { "prmAddr", m_node2LinkItem[pNode].Address } });
                        }
                    }
                }
            }

            Dictionary<string, object> args = new Dictionary<string, object>();

            args.Add("devUID", device.ID.ToString("B"));
            args.Add("linkId", link.No);

            //prms
            args.Add("list", prmsList);
            ret = ConnecterInterface.del("cmd_devLinkGroupItems", args);

            if (!ret)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }

            return ret;
        }
        private bool DeleteDiagramObject(TreeNode node)
        {
            // Sends the removal of every item under this component node in one command; the device
            // and group come from one and two levels up.
            bool ret = true;

            Application.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Device device = m_node2Dev[node.Parent];
            SumLinkGroup link = m_node2Link[node.Parent.Parent];
            List<object> prmsList = new List<object>();
            foreach (TreeNode pNode in node.Nodes)
            {
                if (m_node2LinkItem.ContainsKey(pNode))
                {
                    prmsList.Add(new Dictionary<string, object>() { { "prmAddr", m_node2LinkItem[pNode].Address } });
                }
            }

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("devUID", device.ID.ToString("B"));
            args.Add("linkId", link.No);

            //prms
            args.Add("list", prmsList);

            ret = ConnecterInterface.del("cmd_devLinkGroupItems", args);

            if (!ret)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }

            return ret;
        }
        private bool DeleteLinkGroupItem(TreeNode node)
        {
            // Sends the removal of this single item; the device and group come from two and three
            // levels up.
            bool ret = true;

            Application.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Device device = m_node2Dev[node.Parent.Parent];
            SumLinkGroup link = m_node2Link[node.Parent.Parent.Parent];

            Dictionary<string, object> args = new Dictionary<string, object>();

            List<object> prmsList = new List<object>();
            prmsList.Add(new Dictionary<string, object>() { { "prmAddr", m_node2LinkItem[node].Address } });

            args.Add("devUID", device.ID.ToString("B"));
            args.Add("linkId", link.No);
            args.Add("list", prmsList);
            ret = ConnecterInterface.del("cmd_devLinkGroupItems", args);

            if (!ret)
            {
                Cursor.Current = Cursors.Default;
                Application.UseWaitCursor = false;
            }

            return ret;
        }



        //検索機能　カーソル位置のDiagramObjを探して、検索機能を呼び出す
        //カーソル位置のDiagramObjのマスタ設定を開く
        private void Find()
        {
            // Group and device nodes do nothing. A component node is located in the device tabs. A
            // parameter node is located too and, unless GetLockModeForSystemEditor returns 2, its
            // component editor is opened at that parameter. deviceTab is the first
            // DeviceTabControl in the controller list.
            if (SelectedNode == null)
            {
                return;
            }

            if (m_node2Link.ContainsKey(SelectedNode))
            {
                return;
            }
            else if (m_node2Dev.ContainsKey(SelectedNode))
            {
                return;
            }

            DeviceTabControl deviceTab = null;
            foreach (Object obj in m_localDB.Controllers)
            {
                if (obj is DeviceTabControl)
                {
                    deviceTab = obj as DeviceTabControl;
                    break;
                }
            }

            if (m_node2DiaObj.ContainsKey(SelectedNode))
            {
                Core.DiagramNodeInfo dInfo = m_node2DiaObj[SelectedNode].NodeInfo as Core.DiagramNodeInfo;
                deviceTab.FindCpt(dInfo.Node.DevUID, m_node2DiaObj[SelectedNode].ID);
            }
            else
            {
                if (m_node2LinkItem.ContainsKey(SelectedNode))
                {
                    DiagramObject obj = m_node2DiaObj[SelectedNode.Parent];
                    Core.DiagramNodeInfo dInfo = obj.NodeInfo as Core.DiagramNodeInfo;

                    deviceTab.FindCpt(dInfo.Node.DevUID, obj.ID);

                    //マスタ設定を表示
                    bool isOpen = true;
                    int lockMode = Utility.GetLockModeForSystemEditor(dInfo.Node);
                    if (lockMode == 2)
                    {
                        isOpen = false;
                    }
                    if (isOpen)
                    {
                        Device dev = m_node2Dev[SelectedNode.Parent.Parent];
                        LinkGroupItem item = m_node2LinkItem[SelectedNode];
                        // The address is split at its last '/': for "x/7/g" prmAddr becomes "x/7"
                        // and strAddr becomes "g". When it has no '/', the editor is not opened.
                        int addrSep = item.Address.LastIndexOf('/');
                        if (addrSep < 0)
                        {
                            return;
                        }

                        string prmAddr = item.Address.Substring(0, addrSep);
                        string strAddr = item.Address.Substring(addrSep + 1);

                        //ロックモード及びフィルタを無視したイベントを呼び出す
                        Dictionary<string, object> args = new Dictionary<string, object>();
                        args.Add("devUID", dev.ID.ToString("B"));
                        args.Add("cptName", obj.Name);
                        args.Add("cptLabel", dInfo.Label);

                        args.Add("prmAddr", prmAddr);
                        args.Add("strAddr", strAddr);
                        //オフライン・オンライン共通のCptEditor用のLockModeを渡す
                        args.Add("lockMode", lockMode);

                        ConnecterInterface.set("cmd_CptEditor", args);
                    }
                }
            }
        }

        //ドラッグ開始
        private void LinkGroupTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Selects and focuses the dragged node before building the payload. Only group nodes
            // produce a payload; for any other node the string is empty and no drag starts.
            TreeView tView = (TreeView)sender;
            tView.SelectedNode = (TreeNode)e.Item;
            tView.Focus();

            string src = createDragString(tView.SelectedNode);
            if (src.Length == 0)
            {
                return;
            }

            //ドラッグを開始する.
            tView.DoDragDrop(src, DragDropEffects.All);
        }
        private string createDragString(TreeNode node)
        {
            // Serialises the group together with the system number, the device of the current
            // diagram view and this view's source name. Any exception gives an empty string, which
            // cancels the drag.
            string ret = "";
            try
            {
                if (m_node2Link.ContainsKey(node))
                {
                    SumLinkGroup linkGroup = m_node2Link[node];

                    //ドラッグ元機器ID
                    DeviceTabControl deviceTab = m_localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
                    DiagramView view = deviceTab.GetCurrentView() as DiagramView;
                    if (linkGroup != null && view != null)
                    {
                        DragDataConverter.cnv(ref ret, m_localDB.SystemNo, linkGroup, view.Device, "ParameterLinkGroupTreeView");
                    }
                }
            }
            catch (Exception)
            {
                ret = string.Empty;
            }
            return ret;

        }
        private void OnDrawNodeWithIcon(DrawTreeNodeEventArgs e)
        {
            // Draws the icon at the left of the node bounds and the text in the bounds shifted
            // right by the icon width. The clear rectangle is widened by the icon width so the
            // shifted text area is cleared too. A selected node uses highlight colours while the
            // tree has focus and a gray background otherwise; an unselected node uses its own
            // ForeColor.
            Graphics g = e.Graphics;

            //pick up event data
            TreeNode theNode = e.Node;
            Rectangle treeBounds = e.Bounds;

            //make format
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Near;
            strFormat.LineAlignment = StringAlignment.Center;
            strFormat.FormatFlags = StringFormatFlags.NoWrap;
            strFormat.Trimming = StringTrimming.None;

            Image icon = null;
            if (m_node2Link.ContainsKey(theNode))
            {
                icon = Resources.TREE_GROUP;
            }
            else if (m_node2Dev.ContainsKey(theNode))
            {
                icon = Resources.TREE_DEVICE;
            }
            else if (m_node2DiaObj.ContainsKey(theNode))
            {
                icon = Resources.TREE_COMPONENT;
            }

            if (icon == null)
            {
                return;
            }

            //clear background
            Rectangle rectClear = new Rectangle(treeBounds.X,
                                                treeBounds.Y,
                                                treeBounds.Width + icon.Width,
                                                treeBounds.Height);
            using (SolidBrush clearBrush = new SolidBrush(this.BackColor))
            {
                g.FillRectangle(clearBrush, rectClear);
            }

            //draw icon
            g.DrawImage(icon, treeBounds.X, treeBounds.Y, icon.Width, icon.Height);
            treeBounds.X += icon.Width;

            //draw text rect icon以外を塗りつぶす                       
            if (theNode == SelectedNode)
            {//選択されている
                Color bColor = Color.Empty;
                Color tColor = Color.Empty;
                if (Focused)
                {
                    bColor = SystemColors.Highlight;
                    tColor = SystemColors.HighlightText;
                }
                else
                {
                    bColor = Color.FromArgb(180, 180, 180);
                    tColor = ForeColor;
                }

                using (SolidBrush selectBrush = new SolidBrush(bColor))
                {
                    g.FillRectangle(selectBrush, treeBounds);
                }
                using (SolidBrush selectTextBrush = new SolidBrush(tColor))
                {
                    //text
                    g.DrawString(theNode.Text,
                             this.Font,
                             selectTextBrush,
                             treeBounds,
                             strFormat);
                }
            }
            else
            {//選択されていない
                using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(backBrush, treeBounds);
                }
                using (SolidBrush textBrush = new SolidBrush(theNode.ForeColor))
                {
                    //text
                    g.DrawString(theNode.Text,
                             this.Font,
                             textBrush,
                             treeBounds,
                             strFormat);
                }
            }

            strFormat.Dispose();
            icon.Dispose();
        }
        private void OnDrawNodeNormal(DrawTreeNodeEventArgs e)
        {
            // Uses the same colour rules as OnDrawNodeWithIcon but with no icon and no offset; it
            // draws the parameter nodes.
            Graphics g = e.Graphics;

            //pick up event data
            TreeNode theNode = e.Node;
            Rectangle treeBounds = e.Bounds;

            //make format
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Near;
            strFormat.LineAlignment = StringAlignment.Center;
            strFormat.FormatFlags = StringFormatFlags.NoWrap;
            strFormat.Trimming = StringTrimming.None;
            
            //draw text rect
            if (theNode == SelectedNode)
            {//NodeSelect
                Color bColor = Color.Empty;
                Color tColor = Color.Empty;
                if (Focused)
                {
                    bColor = SystemColors.Highlight;
                    tColor = SystemColors.HighlightText;
                }
                else
                {
                    bColor = Color.FromArgb(180, 180, 180);
                    tColor = ForeColor;
                }


                using (SolidBrush selectBrush = new SolidBrush(bColor))
                {
                    g.FillRectangle(selectBrush, treeBounds);
                }
                using (SolidBrush textBrush = new SolidBrush(tColor))
                {
                    //text
                    g.DrawString(theNode.Text,
                             this.Font,
                             textBrush,
                             treeBounds,
                             strFormat);
                }
            }
            else
            {//not select
                using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(backBrush, new Rectangle(treeBounds.X,
                                                             treeBounds.Y,
                                                             treeBounds.Width,
                                                             treeBounds.Height));
                }
                using (SolidBrush textBrush = new SolidBrush(theNode.ForeColor))
                {
                    //text
                    g.DrawString(theNode.Text,
                             this.Font,
                             textBrush,
                             treeBounds,
                             strFormat);
                }
            }


            strFormat.Dispose();
        }


        //===========================================================================
        // healper menbers
        //===========================================================================
        private bool ShowTreeText(TreeNode node)
        {
            // Places the editor over the node, using the group icon size for the offset, binds it
            // to the node and selects the current text so that typing replaces it. The new name is
            // applied through the onApply callback.
            bool ret = true;

            m_treeText.Text = node.Text;
            m_treeText.SetBoundsTree(Resources.TREE_GROUP.Size, node);
            m_treeText.Node = node;
            m_treeText.Show();
            m_treeText.Focus();
            m_treeText.SelectAll();

            return ret;
        }
        private void SortForAddLinkGrpNodes(TreeNode node)
        {
            //link group用
            m_node2Link.Sort();
            int num = 0;
            foreach (TreeNode key in m_node2Link.Keys)
            {
                if (key == node)
                {
                    break;
                }
                num++;
            }
            Nodes.Insert(num, node);
        }
        private void SortForAddDevNodes(TreeNode parent, TreeNode node)
        {
            // Builds a temporary sorted map of the device nodes under parent plus node itself,
            // which is detached and so has no parent, and inserts node at its index in that order.
            // Example: siblings X and Z with node Y give index 1.
            if (m_node2Dev == null || (parent == null) || (node == null))
            {
                return;
            }

            //device用
            int num = 0;
            SortDictionary<TreeNode, Device> devDictTmp = new SortDictionary<TreeNode, Device>();
            foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
            {
                if (pair.Key == node || (pair.Key.Parent == parent))
                {
                    if (!devDictTmp.ContainsKey(pair.Key))
                    {
                        devDictTmp.Add(pair.Key, pair.Value);
                    }
                }
            }
            devDictTmp.Sort();
            foreach (TreeNode key in devDictTmp.Keys)
            {
                if (key == node)
                {
                    break;
                }
                num++;
            }
            parent.Nodes.Insert(num, node);
        }
        private void SortForAddCptNodes(TreeNode parent, TreeNode node)
        {
            // Same as SortForAddDevNodes for component nodes under a device node.
            if (m_node2DiaObj == null || (parent == null) || (node == null))
            {
                return;
            }

            //object用
            int num = 0;
            SortDictionary<TreeNode, DiagramObject> diaDictTmp = new SortDictionary<TreeNode, DiagramObject>();
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
            {
                if (pair.Key == node || (pair.Key.Parent == parent))
                {
                    if (!diaDictTmp.ContainsKey(pair.Key))
                    {
                        diaDictTmp.Add(pair.Key, pair.Value);
                    }
                }
            }
            diaDictTmp.Sort();
            foreach (TreeNode key in diaDictTmp.Keys)
            {
                if (key == node)
                {
                    break;
                }
                num++;
            }
            parent.Nodes.Insert(num, node);
        }

        //ツリー表示をソートし直す
        // Link Group
        private void LinkGroupSort()
        {
            // Rebuilds the root level in the group map's sorted order. Clearing Nodes detaches the
            // group nodes, but each keeps its subtree, so re-adding restores whole groups.
            BeginUpdate();
            SuspendLayout();

            // The selection is saved and restored because clearing the node collection changes it.
            TreeNode selectedNode = SelectedNode;

            m_node2Link.Sort();
            Nodes.Clear();
            foreach (KeyValuePair<TreeNode, SumLinkGroup> pair in m_node2Link)
            {
                Nodes.Add(pair.Key);
            }

            if (selectedNode != null)
            {
                SelectedNode = selectedNode;
            }

            ResumeLayout();
            EndUpdate();

            if (SelectedNode != null)
            {
                if (!m_localDB.Busy)
                {
                    SelectedNode.EnsureVisible();
                }
            }
        }
        // Device
        private void DevSort(TreeNode linkGroupNode)
        {
            // Sorts the whole device map, then re-adds only this group's device nodes in that
            // order; their subtrees come along unchanged.
            BeginUpdate();
            SuspendLayout();

            TreeNode selectedNode = SelectedNode;

            m_node2Dev.Sort();
            List<TreeNode> nodesList = new List<TreeNode>();
            foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
            {
                if (pair.Key.Parent == linkGroupNode)
                {
                    nodesList.Add(pair.Key);
                }
            }
            linkGroupNode.Nodes.Clear();
            linkGroupNode.Nodes.AddRange(nodesList.ToArray());

            if (selectedNode != null)
            {
                SelectedNode = selectedNode;
            }

            ResumeLayout();
            EndUpdate();

            if (SelectedNode != null)
            {
                if (!m_localDB.Busy)
                {
                    SelectedNode.EnsureVisible();
                }
            }
        }
        // Component
        private void CptSort(TreeNode linkGroupNode)
        {
            // Sorts the whole component map, then re-adds the component nodes under each of this
            // group's device nodes in that order.
            BeginUpdate();
            SuspendLayout();

            TreeNode selectedNode = SelectedNode;

            m_node2DiaObj.Sort();
            foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
            {
                if (pair.Key.Parent == linkGroupNode)
                {
                    List<TreeNode> nodesList = new List<TreeNode>();
                    foreach (KeyValuePair<TreeNode, DiagramObject> pair1 in m_node2DiaObj)
                    {
                        if (pair1.Key.Parent == pair.Key)
                        {
                            nodesList.Add(pair1.Key);
                        }
                    }
                    pair.Key.Nodes.Clear();
                    pair.Key.Nodes.AddRange(nodesList.ToArray());
                }
            }

            if (selectedNode != null)
            {
                SelectedNode = selectedNode;
            }

            ResumeLayout();
            EndUpdate();

            if (SelectedNode != null)
            {
                if (!m_localDB.Busy)
                {
                    SelectedNode.EnsureVisible();
                }
            }
        }
        // Param
        private void PrmSort(TreeNode linkGroupNode)
        {
            // Orders parameter nodes with PrmCompare and re-adds them under each component node of
            // this group. Every parameter node must also be in m_node2Prm, since only those are
            // re-added after the Clear.
            BeginUpdate();
            SuspendLayout();

            TreeNode selectedNode = SelectedNode;

            m_node2Prm.Sort(new PrmCompare());
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
            {
                if (pair.Key.Parent.Parent == linkGroupNode)
                {
                    List<TreeNode> nodesList = new List<TreeNode>();
                    foreach (KeyValuePair<TreeNode, Parameter> pair1 in m_node2Prm)
                    {
                        if (pair1.Key.Parent == pair.Key)
                        {
                            nodesList.Add(pair1.Key);
                        }
                    }
                    pair.Key.Nodes.Clear();
                    pair.Key.Nodes.AddRange(nodesList.ToArray());
                }
            }

            if (selectedNode != null)
            {
                SelectedNode = selectedNode;
            }

            ResumeLayout();
            EndUpdate();

            if (SelectedNode != null)
            {
                if (!m_localDB.Busy)
                {
                    SelectedNode.EnsureVisible();
                }
            }

        }

        public bool RefreshTree()
        {
            // Rebuilds the whole tree from the database. For each group, every item of each
            // supported device gets device, component and parameter nodes, each created once and
            // reused within the group. Each group's levels are sorted before it joins the root,
            // then LinkGroupSort orders the groups, everything is expanded and the first group is
            // selected.
            bool ret = true;

            TreeDataClear();

            TreeNode node;
            TreeNode deviceNode;
            string[] splitArry;
            DiagramObject obj = null;
            int nodeNo;
            Core.DiagramNodeInfo dInfo;
            Parameter prm;
            TreeNode componentNode;
            int objNo;
            TreeNode paramNode;
            foreach (SumLinkGroup linkGroup in m_localDB.LinkGroups)
            {
                node = new CustomNode(linkGroup.Label);
                m_node2Link.Add(node, linkGroup);
                // Removing the handlers before adding them keeps a single subscription per group
                // across repeated refreshes.
                linkGroup.SetNotify -= new Core.SetEventHandler(LinkGroup_SetNotify);
                linkGroup.Items.DelNotify -= new Core.DelEventHandler(LinkGroupItem_DelNotify);
                linkGroup.SetNotify += new Core.SetEventHandler(LinkGroup_SetNotify);
                linkGroup.Items.DelNotify += new Core.DelEventHandler(LinkGroupItem_DelNotify);

                foreach (Device device in m_localDB.SupportedDevices)
                {
                    foreach (LinkGroupItem item in linkGroup.Items)
                    {
                        if (item.DevUID != device.ID)
                        {
                            continue;
                        }

                        if (m_node2LinkItem.ContainsValue(item))
                        {
                            continue;
                        }

                        deviceNode = null;
                        foreach (KeyValuePair<TreeNode, Device> pair in m_node2Dev)
                        {
                            if ((pair.Value == device) && (pair.Key.Parent == node))
                            {
                                deviceNode = pair.Key;
                                break;
                            }
                        }

                        if (deviceNode == null)
                        {
                            deviceNode = new CustomNode(device.GetDisplayLabel());
                            m_node2Dev.Add(deviceNode, device);
                            node.Nodes.Add(deviceNode);
                        }

                        splitArry = item.Address.Split('/');

                        obj = null;
                        foreach (DiagramObject diaObj in device.Objects)
                        {
                            if (diaObj.Type == 0)
                            {
                                nodeNo = int.Parse(splitArry[1]);
                                if (diaObj.No == nodeNo)
                                {
                                    obj = diaObj;
                                    break;
                                }
                            }
                        }

                        dInfo = obj.NodeInfo as Core.DiagramNodeInfo;

                        prm = null;
                        // dInfo may be null, which leaves prm null; then only the component node
                        // is created, with no parameter node.
                        if (dInfo != null)
                        {
                            foreach (Parameter param in dInfo.Node.Component.Parameters)
                            {
                                if (param.StringAddr == splitArry[2])
                                {
                                    prm = param;
                                    break;
                                }
                            }
                        }

                        componentNode = null;
                        foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2DiaObj)
                        {
                            objNo = int.Parse(splitArry[1]);
                            if (pair.Value.No == objNo)
                            {
                                if (pair.Key.Parent == deviceNode)
                                {
                                    componentNode = pair.Key;
                                    break;
                                }
                            }
                        }
                        if (componentNode == null)
                        {
                            componentNode = new CustomNode(obj.GetDisplayLabel());
                            // Removing and then adding keeps a single watcher on the object across
                            // refreshes.
                            obj.SetNotify -= new Core.SetEventHandler(Objects_SetNotify);
                            obj.SetNotify += new Core.SetEventHandler(Objects_SetNotify);
                            m_node2DiaObj.Add(componentNode, obj);
                            deviceNode.Nodes.Add(componentNode);
                        }
                        if (prm != null)
                        {
                            paramNode = new CustomNode(prm.Name);
                            componentNode.Nodes.Add(paramNode);
                            m_node2LinkItem.Add(paramNode, item);
                            m_node2Prm.Add(paramNode, prm);
                        }
                    }
                }
                DevSort(node);
                CptSort(node);
                PrmSort(node);
                Nodes.Add(node);
            }

            LinkGroupSort();

            ExpandAll();

            if (Nodes.Count > 0)
            {
                SelectedNode = Nodes[0];
            }
            return ret;
        }
        private void TreeDataClear()
        {
            // Empties the maps and the tree before a rebuild; event subscriptions are left for
            // RefreshTree to reset.
            m_node2Link.Clear();
            m_node2Dev.Clear();
            m_node2DiaObj.Clear();
            m_node2LinkItem.Clear();
            Nodes.Clear();
        }

        //アイテム追加時に、分類毎に規定数を超えるかチェック
        private int RegistPrmTotalCount(Infos<LinkGroupItem> items, List<object> prms, Guid devUID)
        {
            // Counts the items the group would hold after the drop: the current item count plus
            // one for each dropped address not yet registered for devUID. Example: 10 items and
            // three dropped addresses, one already present for that device, give 12.
            int ret = items.Count;
            foreach (Dictionary<string, object> prm in prms)
            {
                string addr = prm["stringAddr"].ToString();

                bool flag = false;
                foreach (LinkGroupItem item in items)
                {
                    if (addr == item.Address && item.DevUID == devUID)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    ret++;
                }
            }

            return ret;
        }

        #region コンテキストメニューに対するイベント処理

        // コンテキストメニューのオープン
        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            // Recomputes each item's enabled state from the current selection every time the menu
            // opens; separators are skipped. The two Add items also get fresh submenus.
            foreach (var one in ContextMenuStrip.Items)
            {
                if (!(one is ToolStripMenuItem))
                {
                    continue;
                }

                var item = one as ToolStripMenuItem;

                switch (item.Text)
                {
                    case "Open Link Master":

                        item.Enabled = CanOpenLinkMaster();
                        break;
                    case "Find":
                        item.Enabled = CanFind();
                        break;
                    case "Delete":
                        item.Enabled = CanDelete();
                        break;

                    case "Add to Parameter Set":
                        item.Enabled = CanAddParamSet();
                        GetChildPrmSetMenu(ref item);
                        break;
                    case "Add to Remote Control List":
                        item.Enabled = CanAddRemote();
                        GetChildRemoteMenu(ref item);
                        break;
                }
            }
        }

        // [Find]が活性か返す
        private bool CanFind()
        {
            // Find is enabled for component and parameter nodes, except when the component, or the
            // parameter's component, sits in a user block that has Protect set and LockMode
            // Protect. isProtect returns false for such a protected component and for any node
            // that is not a component node.
            bool ret = true;

            if (SelectedNode == null)
            {
                ret = false;
            }

            if (ret)
            {
                if (m_node2Link.ContainsKey(SelectedNode) || m_node2Dev.ContainsKey(SelectedNode))
                {
                    ret = false;
                }
            }

            if (ret)
            {
                var isProtect = new Func<TreeNode, bool>(
                    (node) =>
                    {
                        if (!m_node2DiaObj.ContainsKey(node))
                        {
                            return false;
                        }

                        bool flag = true;

                        var dObj = m_node2DiaObj[node];
                        if (dObj.NodeInfo is Core.DiagramNodeInfo)
                        {
                            var dInfo = dObj.NodeInfo as Core.DiagramNodeInfo;
                            if (dInfo.Node != null && dInfo.Node.Parent is DiagramUserBlockNode)
                            {
                                var userBlock = dInfo.Node.Parent as DiagramUserBlockNode;
                                if (userBlock.Protect && userBlock.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect)
                                {
                                    flag = false;
                                }
                            }
                        }

                        return flag;
                    }
                );

                if (m_node2DiaObj.ContainsKey(SelectedNode) && !isProtect(SelectedNode))
                {
                    ret = false;
                }
                else if (m_node2Prm.ContainsKey(SelectedNode))
                {
                    var parent = SelectedNode.Parent;
                    if (parent != null && m_node2DiaObj.ContainsKey(parent) && !isProtect(parent))
                    {
                        ret = false;
                    }
                }
            }

            return ret;
        }

        // [削除]が活性か返す
        private bool CanDelete()
        {
            bool ret = true;

            // Delete is enabled for any selected node while offline and outside the setup view;
            // the node's level is checked only in Delete.
            if (Utility.isOnlineSystem(m_localDB) || Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) || SelectedNode == null)
            {
                ret = false;
            }

            return ret;
        }

        // [リンクマスタジャンプ]が活性か返す
        private bool CanOpenLinkMaster()
        {
            bool ret = true;

            // Enabled when the selected node, at any level, belongs to a group with at least one
            // item.
            if (SelectedNode == null)
            {
                ret = false;
            }

            if (ret)
            {
                var link = GetLinkGroupAllMap(SelectedNode);

                if (0 >= link.Items.Count)
                {
                    ret = false;
                }
            }

            return ret;
        }

        // [パラメータセットへ登録]が活性か返す
        private bool CanAddParamSet()
        {
            // Requires the system to be offline, the setup view to be hidden, the group node
            // itself to be selected rather than one of its children, and the group to have items.
            bool ret = true;

            if (Utility.isOnlineSystem(m_localDB) || Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) || SelectedNode == null)
            {
                ret = false;
            }

            if (ret)
            {
                var link = GetLinkGroupAllMap(SelectedNode);

                if (0 >= link.Items.Count)
                {
                    ret = false;
                }
            }

            if (ret && !m_node2Link.ContainsKey(SelectedNode))
            {
                ret = false;
            }

            return ret;
        }

        // [リモコンセットアップ一覧へ登録]が活性か返す
        private bool CanAddRemote()
        {
            // Same rules as CanAddParamSet, except the setup view is allowed while the remote
            // control setup list dialog is shown.
            bool ret = true;

            if (Utility.isOnlineSystem(m_localDB) || SelectedNode == null)
            {
                ret = false;
            }

            if (ret && Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) && !Utility.isShowRemoteControlSetupListDialog(GlobalDatabaseInstance.instance().Application))
            {
                ret = false;
            }

            if (ret)
            {
                var link = GetLinkGroupAllMap(SelectedNode);

                if (0 >= link.Items.Count)
                {
                    ret = false;
                }
            }

            if (ret && !m_node2Link.ContainsKey(SelectedNode))
            {
                ret = false;
            }

            return ret;
        }

        // [パラメータセットへ登録]の子コンテキストメニュー作成
        private bool GetChildPrmSetMenu(ref ToolStripMenuItem item)
        {
            // Rebuilds the submenu each time: a New entry first, then the existing parameter sets
            // other than "All Parameters", sorted by label. The separator is added when there is
            // more than one set.
            if (item == null)
            {
                return false;
            }

            item.DropDownItems.Clear();

            item.DropDownItems.Add(new ToolStripMenuItem("Add New Parameter Set", null, AddNewPrmGroup));

            if (1 < m_localDB.ParameterGroups.Count)
            {
                item.DropDownItems.Add(new ToolStripSeparator());
            }

            var dict = new SortDictionary<string, ToolStripMenuItem>();

            foreach (var one in m_localDB.ParameterGroups)
            {
                if (one.Label == "All Parameters")
                {
                    continue;
                }

                dict.Add(one.Label, new ToolStripMenuItem(one.Label, null, AddExistPrmGroup));
            }

            dict.Sort();

            foreach (var one in dict)
            {
                item.DropDownItems.Add(one.Value);
            }

            return true;
        }

        // [リモコンセットへ登録]の子コンテキストメニュー作成
        private bool GetChildRemoteMenu(ref ToolStripMenuItem item)
        {
            // Rebuilds the two placement entries each time the menu opens.
            if (item == null)
            {
                return false;
            }

            item.DropDownItems.Clear();

            item.DropDownItems.Add(new ToolStripMenuItem("Add to next available number", null, RemoteCtrlSmallNum));
            item.DropDownItems.Add(new ToolStripMenuItem("Add to end", null, RemoteCtrlLastNum));

            return true;
        }

        // [新規パラメータセットを追加して登録]イベント
        private void AddNewPrmGroup(object sender, EventArgs e)
        {
            // Offers a default name that GetNameNoDup derives from "Param. Set(1)" and the
            // existing names. On OK it sends the create command with a new GUID, then adds the
            // selected group to that same GUID. Cancel sends nothing.
            var names = new List<string>();

            foreach (var one in m_localDB.ParameterGroups)
            {
                names.Add(one.Label);
            }

            using (var dialog = new textInputDialog(
                "Parameter Set", // ウィンドウタイトル
                "Name", // ラベル
                names, // 入力禁止するかもしれない文字列群
                Utility.GetNameNoDup("Param. Set(1)", names, 2),
                false
            ))
            {
                Utility.SetDlgStartPositionCursorNear(dialog, Cursor.Position, true, 0);

                var dr = dialog.ShowDialog();

                if (dr == DialogResult.OK)
                {
                    var name = Utility.SubString(dialog.textValue(), 39); // 名前は39バイトまで
                    var id = Guid.NewGuid();

                    var args = new Dictionary<string, object>();

                    args.Add("_venueNo", m_localDB.SystemNo);
                    args.Add("prmGroupID", id.ToString("B"));
                    args.Add("name", name);
                    args.Add("prmGroupOption", 0u);

                    ConnecterInterface.add("cmd_venuePrmGroup", args);

                    AddPrmGroupItem(id);
                }
            }
        }

        // [パラメータセットへ登録]の子コンテキストメニューの既存パラメータセット選択イベント
        private void AddExistPrmGroup(object sender, EventArgs e)
        {
            // The set is found by matching its label to the menu item's text, so labels act as the
            // key and the first match wins.
            var item = sender as ToolStripMenuItem;

            SumParameterGroup ID = null;

            foreach (var one in m_localDB.ParameterGroups)
            {
                if (one.Label == item.Text)
                {
                    ID = one;
                    break;
                }
            }

            AddPrmGroupItem(ID.ID);
        }

        // パラメータセット項目追加命令発行
        private void AddPrmGroupItem(Guid prmGroupUID)
        {
            // Only a selected group node can be added. The item address joins "512", the group
            // number and the group type with '/'; for group 3 of type 1 it is "512/3/1".
            if (!m_node2Link.ContainsKey(SelectedNode))
            {
                return;
            }

            var link = m_node2Link[SelectedNode];
            if (link == null)
            {
                return;
            }

            var addr = "512/" + link.No.ToString() + "/" + link.Type.ToString();

            var param = new Dictionary<string, object>();

            param.Add("prmAddr", addr);
            param.Add("prmGroupType", 5);

            var itemList = new List<object>();

            itemList.Add(param);

            var args = new Dictionary<string, object>();

            args.Add("_venueNo", m_localDB.SystemNo);
            args.Add("prmGroupID", prmGroupUID.ToString("B"));
            args.Add("prmGroupItem", itemList);

            ConnecterInterface.add("cmd_venuePrmGroupItems", args);
        }

        // [リモコンセットへ登録]の子コンテキストメニュー 空き番号へ登録
        private void RemoteCtrlSmallNum(object sender, EventArgs e)
        {
            AssignRemoteControlSetupList(0);
        }

        // [リモコンセットへ登録]の子コンテキストメニュー 末尾へ登録
        private void RemoteCtrlLastNum(object sender, EventArgs e)
        {
            AssignRemoteControlSetupList(1);
        }

        // Auto Assign
        private bool AssignRemoteControlSetupList(int useType)
        {
            //リンクグループを取得する

            if (!m_node2Link.ContainsKey(SelectedNode))
            {
                return false;
            }

            // useType comes from the menu handlers: 0 for the next available number, 1 for the
            // end. Only a selected group node is used.
            var link = m_node2Link[SelectedNode];
            if (link == null)
            {
                return false;
            }

            var tabCtrl = m_localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
            if (tabCtrl == null)
            {
                return false;
            }

            // The device ID is the one selected in the device tabs, not a device of the group; the
            // same braces-formatted ID goes into both the item and the outer arguments.
            var devIDStr = tabCtrl.GetSelectDevGuid().ToString("B");

            // Same address format as AddPrmGroupItem, for example "512/3/1" for group 3 of type 1.
            var paramAddr = "512/" + link.No.ToString() + "/" + link.Type.ToString();

            //32bit
            uint flag = 0x1000F;

            var list = new List<object>();

            var item = new Dictionary<string, object>();

            item.Add("devUID", devIDStr); //選択中のデバイスID
            item.Add("prmAddr", paramAddr);
            item.Add("rmtctrolType", 5);
            item.Add("assign", Utility.IntToHexString((int)flag));  //32Bit固定なのでここはこのままで
            list.Add(item);


            var args = new Dictionary<string, object>();

            args.Add("devUID", devIDStr); //選択中のデバイスID
            args.Add("type", useType);
            args.Add("selectMode", 0);
            args.Add("list", list);


            ConnecterInterface.set("cmdSeq_RmtCtrl", args);


            return true;
        }

        // [リンクマスタへジャンプ]イベント
        private void OpenLinkMaster(object sender, EventArgs e)
        {
            // CanOpenLinkMaster is checked again because the menu state was computed when the menu
            // opened.
            if (CanOpenLinkMaster())
            {
                var eventArgs = new Core.InfoEventArgs();
                eventArgs.Key = "Open Link Master";
                eventArgs.Info = GetLinkGroupAllMap(SelectedNode);

                if (SetNotify != null)
                {
                    SetNotify(this, eventArgs);
                }
            }
        }

        // [Find]イベント
        private void Find(object sender, EventArgs e)
        {
            Find();
        }

        // [削除]イベント
        private void Delete(object sender, EventArgs e)
        {
            Delete();
        }

        #endregion
        public bool UpdateLinkGroupItem(SumLinkGroup sumLinkGroup, Dictionary<LinkGroupItem, LinkGroupItem> old2New, List<LinkGroupItem> removeList)
        {
            // Re-targets the parameter nodes of one group after its items are replaced. A node
            // whose item matches an old item by ItemID gets the new item, and a node whose item
            // matches a removeList entry by ItemID is removed, with empty parents pruned. Returns
            // false and changes nothing when any argument or the map is null.
            var ret = true;

            if (old2New == null || sumLinkGroup == null || removeList == null || m_node2LinkItem == null)
            {
                ret = false;
            }

            if (ret)
            {
                var dict = new Dictionary<TreeNode, LinkGroupItem>();
                var remove = new List<TreeNode>();

                foreach (var node in m_node2LinkItem)
                {
                    foreach (var old in old2New)
                    {
                        if (node.Key == null || node.Value == null || old.Key == null || old.Value == null)
                        {
                            continue;
                        }

                        int no = -1;

                        // The item's group number is read from its Parent as a SumLinkGroup,
                        // otherwise as a LinkGroup; with neither it stays -1, and the node is
                        // skipped unless the group's number is also -1.
                        var parentSumGroup = node.Value.Parent as SumLinkGroup;
                        if (parentSumGroup != null)
                        {
                            no = parentSumGroup.No;
                        }
                        else
                        {
                            var parentGroup = node.Value.Parent as LinkGroup;
                            if (parentGroup != null)
                            {
                                no = parentGroup.No;
                            }
                        }

                        if (no != sumLinkGroup.No)
                        {
                            continue;
                        }

                        if (node.Value.ItemID != old.Key.ItemID)
                        {
                            continue;
                        }

                        // When several old items match the same node, the first one wins.
                        if (!dict.ContainsKey(node.Key))
                        {
                            dict.Add(node.Key, old.Value);
                        }
                    }

                    foreach (var target in removeList)
                    {
                        if (target == null)
                        {
                            continue;
                        }

                        int no = -1;

                        var parentSumGroup = node.Value.Parent as SumLinkGroup;
                        if (parentSumGroup != null)
                        {
                            no = parentSumGroup.No;
                        }
                        else
                        {
                            var parentGroup = node.Value.Parent as LinkGroup;
                            if (parentGroup != null)
                            {
                                no = parentGroup.No;
                            }
                        }

                        if (no != sumLinkGroup.No)
                        {
                            continue;
                        }

                        if (node.Value.ItemID == target.ItemID)
                        {
                            if (node.Key != null && !remove.Contains(node.Key))
                            {
                                remove.Add(node.Key);
                            }
                        }
                    }
                }

                // Removal and reassignment wait until enumeration is done because both change
                // m_node2LinkItem; removal runs first, and reassignment skips any node that was
                // removed.
                foreach (var one in remove)
                {
                    removeAllMapTreeNode(one);
                }

                foreach (var key in dict.Keys)
                {
                    if (key == null)
                    {
                        continue;
                    }

                    if (!m_node2LinkItem.ContainsKey(key))
                    {
                        continue;
                    }

                    m_node2LinkItem[key] = dict[key];
                }
            }

            return ret;
        }

        // マップ1行消して、DiagramObject以下の内容を消す
        private bool removeAllMapTreeNode(TreeNode node)
        {
            var ret = true;

            // Example: deleting the only parameter of a component that is the only component of
            // its device removes the parameter, then the component, then the device, and stops at
            // the group node.
            while (node != null)
            {
                if (m_node2Link.ContainsKey(node))
                {
                    m_node2Link.Remove(node);
                }

                if (m_node2LinkItem.ContainsKey(node))
                {
                    m_node2LinkItem.Remove(node);
                }

                if (m_node2Prm.ContainsKey(node))
                {
                    m_node2Prm.Remove(node);
                }

                if (m_node2Dev.ContainsKey(node))
                {
                    m_node2Dev.Remove(node);
                }

                if (m_node2DiaObj.ContainsKey(node))
                {
                    m_node2DiaObj.Remove(node);
                }

                var parent = node.Parent;

                // The node is detached after its map entries are removed. Then the loop climbs to
                // the parent while the parent has no children left, which removes empty component
                // and device nodes. Group nodes are kept.
                node.Remove();

                if (parent != null)
                {
                    // GetNodeCount(true) counts descendants at every depth, so a parent is removed
                    // only when nothing at all is left beneath it.
                    if (parent.GetNodeCount(true) == 0 && !m_node2Link.ContainsKey(parent))
                    {
                        node = parent;
                    }
                    else
                    {
                        node = null;
                    }
                }
                else
                {
                    node = null;
                }
            }

            return ret;
        }
    }

}
