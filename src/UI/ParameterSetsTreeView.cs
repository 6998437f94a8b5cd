/*
 * Mirrors the LocalDatabase's parameter sets as a two-level tree and keeps it in step through
 * database notices. Adding or deleting a set or member adds or removes its node, renaming a set
 * retitles its node, and any device add or delete rewrites every member label. Two dictionaries
 * map nodes to their set or member; they are how the code tells the two levels apart. Setup must
 * run first: it subscribes, builds nodes for existing sets and picks the hint. Deleting from the
 * tree only sends a command, and the node goes when the database's notice arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.Properties;
using Designer.Widget;

namespace Designer.UI
{
    /// <summary>
    /// Tree of the parameter sets of the LocalDatabase: one node per set (its Label), one child
    /// per set member (the device, and the component when the member is a component or
    /// parameter of it). It follows the sets and their members as the database reports them,
    /// registers itself in the Controllers (ParameterSetsPanel, SnapshotListView and MainWindow
    /// find it there) and reports every selection change through SetNotify with the selected
    /// set as Info (null when nothing is selected).
    /// </summary>
    public class ParameterSetsTreeView : DesignerTreeView
    {
        /// <summary>
        /// This is null until Setup runs and again after Dispose. While it is null, ItemText shows
        /// the raw address.
        /// </summary>
        private LocalDatabase m_localDB = null;
        /// <summary>
        /// Keys are the top-level set nodes. Finding the node of a set is a linear scan over this
        /// dictionary, comparing sets by reference.
        /// </summary>
        private readonly Dictionary<TreeNode, SumParameterGroup> m_node2Group = new Dictionary<TreeNode, SumParameterGroup>();
        /// <summary>
        /// Keys are the member nodes. An entry is removed when its member is deleted or when its
        /// set's node is removed.
        /// </summary>
        private readonly Dictionary<TreeNode, ParameterGroupItem> m_node2Item = new Dictionary<TreeNode, ParameterGroupItem>();

        /// <summary>
        /// 選択変更の通知 (Info: 選択セット)
        /// </summary>
        public event SetEventHandler SetNotify;

        public ParameterSetsTreeView()
        {
        }

        public ParameterSetsTreeView(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>
        /// ローカルDBをセットアップ
        /// </summary>
        public bool Setup(LocalDatabase localDB)
        {
            m_localDB = localDB;

            // Both device notices share one handler because either change can alter member labels.
            // Dispose removes all four subscriptions.
            m_localDB.ParameterGroups.AddNotify += new AddEventHandler(ParameterGroups_AddNotify);
            m_localDB.ParameterGroups.DelNotify += new DelEventHandler(ParameterGroups_DelNotify);
            m_localDB.Devices.AddNotify += new AddEventHandler(Devices_Notify);
            m_localDB.Devices.DelNotify += new DelEventHandler(Devices_Notify);
            m_localDB.Controllers.Add(this);

            // Sets already in the database get nodes here; later sets come through
            // ParameterGroups_AddNotify.
            foreach (SumParameterGroup group in m_localDB.ParameterGroups)
            {
                AddGroupNode(group);
            }
            UpdateInfoVisible();
            return true;
        }

        //===========================================================================
        // LocalDatabase event handlers
        //===========================================================================
        private void ParameterGroups_AddNotify(object sender, InfoEventArgs e)
        {
            // Notices whose Info is not a SumParameterGroup are ignored here and in the other
            // handlers.
            SumParameterGroup group = e.Info as SumParameterGroup;
            if (group == null)
            {
                return;
            }
            AddGroupNode(group);
            UpdateInfoVisible();
        }

        private void ParameterGroups_DelNotify(object sender, InfoEventArgs e)
        {
            SumParameterGroup group = e.Info as SumParameterGroup;
            if (group == null)
            {
                return;
            }
            TreeNode node = FindGroupNode(group);
            if (node != null)
            {
                RemoveGroupNode(node);
            }
            UpdateInfoVisible();
            // Removing the node can move or clear the selection, so listeners are sent the new
            // selected set, which may be null.
            RaiseSelect();
        }

        private void Devices_Notify(object sender, InfoEventArgs e)
        {
            // Member labels show device names, so they are written again.
            foreach (KeyValuePair<TreeNode, ParameterGroupItem> pair in m_node2Item)
            {
                pair.Key.Text = ItemText(pair.Value);
            }
        }

        private void Group_SetNotify(object sender, InfoEventArgs e)
        {
            SumParameterGroup group = sender as SumParameterGroup;
            if (group == null)
            {
                return;
            }
            TreeNode node = FindGroupNode(group);
            // The label is written only when it differs, so other set notices leave the node as it
            // is.
            if (node != null && node.Text != group.Label)
            {
                node.Text = group.Label;
            }
        }

        private void Items_AddNotify(object sender, InfoEventArgs e)
        {
            ParameterGroupItem item = e.Info as ParameterGroupItem;
            if (item == null)
            {
                return;
            }
            // The set is the one whose member list sent the notice.
            TreeNode groupNode = null;
            // The sender is the member list rather than the set, so each set's Items is compared
            // with it by reference. A list that belongs to no set in the tree is ignored at the
            // check below.
            foreach (KeyValuePair<TreeNode, SumParameterGroup> pair in m_node2Group)
            {
                if (pair.Value.Items == sender)
                {
                    groupNode = pair.Key;
                    break;
                }
            }
            if (groupNode == null)
            {
                return;
            }
            AddItemNode(groupNode, item);
            UpdateInfoVisible();
        }

        private void Items_DelNotify(object sender, InfoEventArgs e)
        {
            ParameterGroupItem item = e.Info as ParameterGroupItem;
            if (item == null)
            {
                return;
            }
            TreeNode itemNode = null;
            // Members are matched by reference, and only the first node holding the item is
            // removed. A member with no node is skipped.
            foreach (KeyValuePair<TreeNode, ParameterGroupItem> pair in m_node2Item)
            {
                if (pair.Value == item)
                {
                    itemNode = pair.Key;
                    break;
                }
            }
            if (itemNode != null)
            {
                m_node2Item.Remove(itemNode);
                itemNode.Remove();
            }
            // The hints are refreshed and the selection notice is sent even when no node was
            // found.
            UpdateInfoVisible();
            RaiseSelect();
        }

        //===========================================================================
        // Tree building
        //===========================================================================
        private TreeNode AddGroupNode(SumParameterGroup group)
        {
            // A set that already has a node is returned unchanged, so it never gets a second node
            // or a second set of subscriptions.
            TreeNode node = FindGroupNode(group);
            if (node != null)
            {
                return node;
            }
            node = new TreeNode(group.Label);
            m_node2Group.Add(node, group);
            Nodes.Add(node);

            // These three per-set subscriptions let label and member changes reach the tree.
            // RemoveGroupNode drops the same three.
            group.SetNotify += new SetEventHandler(Group_SetNotify);
            group.Items.AddNotify += new AddEventHandler(Items_AddNotify);
            group.Items.DelNotify += new DelEventHandler(Items_DelNotify);

            foreach (ParameterGroupItem item in group.Items)
            {
                AddItemNode(node, item);
            }
            return node;
        }

        private void RemoveGroupNode(TreeNode node)
        {
            SumParameterGroup group = m_node2Group[node];
            // Removing a new delegate works because delegates compare equal when they have the
            // same target and method.
            group.SetNotify -= new SetEventHandler(Group_SetNotify);
            if (group.Items != null)
            {
                group.Items.AddNotify -= new AddEventHandler(Items_AddNotify);
                group.Items.DelNotify -= new DelEventHandler(Items_DelNotify);
            }
            // Child entries leave the member map before the node leaves the tree, so no member key
            // outlives its set node.
            foreach (TreeNode child in node.Nodes)
            {
                m_node2Item.Remove(child);
            }
            m_node2Group.Remove(node);
            node.Remove();
        }

        private TreeNode AddItemNode(TreeNode groupNode, ParameterGroupItem item)
        {
            TreeNode node = new TreeNode(ItemText(item));
            m_node2Item.Add(node, item);
            groupNode.Nodes.Add(node);
            return node;
        }

        private TreeNode FindGroupNode(SumParameterGroup group)
        {
            if (group == null)
            {
                return null;
            }
            foreach (KeyValuePair<TreeNode, SumParameterGroup> pair in m_node2Group)
            {
                if (pair.Value == group)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// "Device" for a whole device ("512"), "Device / Component" for a component or one of
        /// its parameters ("512/No[/...]"), the address itself when the device is not known.
        /// </summary>
        private string ItemText(ParameterGroupItem item)
        {
            // The device is looked up by its UID in braced "B" GUID form. With no database or no
            // such device, the address is shown as it is.
            Device device = (m_localDB != null) ? m_localDB.Devices.FindInfo(item.DevUID.ToString("B")) : null;
            if (device == null)
            {
                return item.Address;
            }
            // A null or empty device Label falls back to the device Name.
            string text = (device.Label != null && device.Label.Length > 0) ? device.Label : device.Name;

            // Example: for an address that splits into "512", "3" and more, the part "3" parses to
            // 3, and the device object with No 3 gives the component name after " / ". If the part
            // is not a number or matches no object, the whole address follows the slash. If the
            // address has no slash, only the device name is shown.
            string[] addr = item.Address.Split('/');
            if (addr.Length >= 2)
            {
                int no;
                string component = null;
                if (int.TryParse(addr[1], out no))
                {
                    foreach (DiagramObject obj in device.Objects)
                    {
                        if (obj.No == no)
                        {
                            component = obj.Name;
                            break;
                        }
                    }
                }
                text += " / " + ((component != null) ? component : item.Address);
            }
            return text;
        }

        private void UpdateInfoVisible()
        {
            // The first hint shows on an empty tree, the second while a set has no members.
            bool empty = (m_node2Group.Count == 0);
            bool noMember = false;
            foreach (TreeNode node in m_node2Group.Keys)
            {
                if (node.Nodes.Count == 0)
                {
                    noMember = true;
                    break;
                }
            }
            // At most one hint shows. For example, with two sets where one has no members, empty
            // is false and noMember is true, so only the second hint is visible.
            FirstInfoVisible = empty;
            ContinueInfoVisible = !empty && noMember;
        }

        //===========================================================================
        // Selection
        //===========================================================================
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            // Every selection change, whether by mouse, keyboard or code, raises SetNotify.
            RaiseSelect();
        }

        private void RaiseSelect()
        {
            // The handler is copied first so that the null check and the call use the same list of
            // handlers.
            SetEventHandler handler = SetNotify;
            if (handler != null)
            {
                InfoEventArgs args = new InfoEventArgs();
                // "SelectedNode" is the fixed key of this notice; Info is the set of the selected
                // node or of its parent.
                args.Key = "SelectedNode";
                args.Info = SearchPrmGroup();
                handler(this, args);
            }
        }

        /// <summary>
        /// 選択中のセット (セットのノードが選択されている時のみ)
        /// </summary>
        public SumParameterGroup getSelectParameterGroup()
        {
            // A member node gives null here, while SearchPrmGroup climbs from a member to its set.
            if (SelectedNode != null && m_node2Group.ContainsKey(SelectedNode))
            {
                return m_node2Group[SelectedNode];
            }
            return null;
        }

        /// <summary>
        /// 選択中のノードが属するセット (セットまたはメンバー)
        /// </summary>
        public SumParameterGroup SearchPrmGroup()
        {
            TreeNode node = SelectedNode;
            // Nodes are at most two levels deep, so this returns at the selected set or at its
            // parent; with no selection it returns null.
            while (node != null)
            {
                if (m_node2Group.ContainsKey(node))
                {
                    return m_node2Group[node];
                }
                node = node.Parent;
            }
            return null;
        }

        /// <summary>
        /// 選択中のメンバー
        /// </summary>
        public ParameterGroupItem getSelectParameterGroupItem()
        {
            if (SelectedNode != null && m_node2Item.ContainsKey(SelectedNode))
            {
                return m_node2Item[SelectedNode];
            }
            return null;
        }

        /// <summary>
        /// 選択ノード以下のメンバー一覧 (セット: 全メンバー、メンバー: それ自身)
        /// </summary>
        public List<ParameterGroupItem> getSelectChildParameterGroupItems()
        {
            List<ParameterGroupItem> list = new List<ParameterGroupItem>();
            if (SelectedNode == null)
            {
                return list;
            }
            // A member gives a one-element list, and a set gives its members in tree order; an
            // empty set or no selection gives an empty list.
            if (m_node2Item.ContainsKey(SelectedNode))
            {
                list.Add(m_node2Item[SelectedNode]);
            }
            else if (m_node2Group.ContainsKey(SelectedNode))
            {
                foreach (TreeNode child in SelectedNode.Nodes)
                {
                    if (m_node2Item.ContainsKey(child))
                    {
                        list.Add(m_node2Item[child]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Deletes what is selected: a whole set after a confirmation (del cmd_venuePrmGroup), or
        /// one member (del cmd_devPrmGroupItems). The tree changes when the database reports the
        /// delete.
        /// </summary>
        public void delSelectChildParameterGroup()
        {
            if (SelectedNode == null || m_localDB == null)
            {
                return;
            }
            // Nothing is deleted while Utility.isShowSetup is true for the application or
            // Utility.isOnlineSystem is true for the database; each case only shows a warning.
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (m_node2Group.ContainsKey(SelectedNode))
            {
                SumParameterGroup group = m_node2Group[SelectedNode];
                // A set is deleted only after the user answers Yes; any other answer returns
                // without sending anything.
                DialogResult result = MessageBox.Show(Resources.CMN_CONFIRM, "Parameter Set", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    return;
                }
                // The command carries the database's SystemNo and the set ID as a braced GUID.
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("_venueNo", m_localDB.SystemNo);
                args.Add("prmGroupID", group.ID.ToString("B"));
                ConnecterInterface.del("cmd_venuePrmGroup", args);
            }
            else if (m_node2Item.ContainsKey(SelectedNode))
            {
                ParameterGroupItem item = m_node2Item[SelectedNode];
                // For a member node this is its parent set, whose ID the command needs.
                SumParameterGroup group = SearchPrmGroup();
                if (group == null)
                {
                    return;
                }
                List<object> items = new List<object>();
                // One member is sent per command, as a one-element list holding its address and
                // type.
                items.Add(new Dictionary<string, object> { { "prmAddr", item.Address }, { "prmGroupType", item.Type } });
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("devUID", item.DevUID.ToString("B"));
                args.Add("prmGroupID", group.ID.ToString("B"));
                args.Add("prmGroupItem", items);
                ConnecterInterface.del("cmd_devPrmGroupItems", args);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_localDB != null)
            {
                m_localDB.ParameterGroups.AddNotify -= new AddEventHandler(ParameterGroups_AddNotify);
                m_localDB.ParameterGroups.DelNotify -= new DelEventHandler(ParameterGroups_DelNotify);
                m_localDB.Devices.AddNotify -= new AddEventHandler(Devices_Notify);
                m_localDB.Devices.DelNotify -= new DelEventHandler(Devices_Notify);
                // The keys are copied first because RemoveGroupNode removes entries from
                // m_node2Group during the loop.
                foreach (TreeNode node in new List<TreeNode>(m_node2Group.Keys))
                {
                    RemoveGroupNode(node);
                }
                // Clearing m_localDB makes a later Dispose skip this cleanup.
                m_localDB = null;
            }
            base.Dispose(disposing);
        }
    }
}
