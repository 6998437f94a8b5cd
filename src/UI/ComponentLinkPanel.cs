/*
 * Shows the gang edit groups (CptLinkGroup) of a LocalDatabase in a tree and lets the user switch
 * them active, create them and delete groups or their items. Setup binds the database and the
 * tree, and subscribes to the database's SetNotify so the Active button follows CptLinkActive. The
 * button handlers do not change the database's group list themselves. They send cmd_CptLink,
 * cmd_CptLinkItem and cmd_ActiveCptLink requests through ConnecterInterface and return that call's
 * result. Tree notifications drive the rest: a selection re-sends the active state for the newly
 * selected group, refreshes the button states and writes the group ID to CurCptLink, and a delete
 * notification takes the same path as the Delete button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Designer;
using Designer.Core;
using Designer.Memory;
using Designer.Properties;
using Designer.UI;
using Designer.Widget;

namespace Designer.UI
{
    public partial class ComponentLinkPanel : UserControl
    {
        /// <summary>
        /// Set only by Setup. Until Setup runs, every handler that uses it throws a
        /// NullReferenceException, which its own catch block swallows, so the click does nothing.
        /// </summary>
        private Designer.Memory.LocalDatabase m_localDB = null;


        // define visual component method
        public ComponentLinkPanel()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it subscribes to treeView_link, which
            // that call creates. Its false return is ignored here.
            InitializeWidget();
        }

        #region define set method

        /// <summary>
        /// ComponentLinkPanel表示エリアの初期化処理
        /// </summary>
        /// <param name="localDB"></param>
        /// <returns></returns>
        public bool Setup(Designer.Memory.LocalDatabase localDB)
        {
            bool bret = true;
            try
            {
                // Stored first, because the tree's Setup and every later handler read it through
                // this field.
                m_localDB = localDB;
                // view base
                bret = treeView_link.Setup(m_localDB);

                // set notify
                m_localDB.SetNotify += new Designer.Core.SetEventHandler(LocalDatabase_SetNotify);

                // view control update
                if (bret)
                {
                    // Button states are refreshed only when the tree accepted the database,
                    // although the SetNotify subscription above is made either way.
                    UpdatePabel();
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                // A null localDB also ends here, because subscribing to m_localDB.SetNotify
                // throws.
                bret = false;
            }
            #endregion
            return bret;
        }

        #endregion

        #region define get method

        /// <summary>
        /// cptLinkを追加出来るかどうか
        /// </summary>
        /// <returns></returns>
        public bool CanAdd()
        {
            try
            {
                // Always true here; the group limit and the open-setup-dialog check are made at
                // click time inside AddComponentLink.
                bool ret = true;
                return ret;
            }
            #region catch exception
            catch (Exception ex)
            {
                return false;
            }
            #endregion
        }

        /// <summary>
        /// cptLinkを削除出来るかどうか
        /// グループとgangEditパーツのみ削除可能
        /// </summary>
        /// <returns></returns>
        public bool CanDelete()
        {
            try
            {
                bool ret = true;

                // With no selection, ret is false, and the Tag checks below are skipped, which
                // avoids dereferencing a null node.
                if (treeView_link.SelectedNode == null)
                {
                    ret = false;
                }
                if (ret)
                {
                    // Only Parameter nodes and the "treeNodePrms" string node are refused. Groups,
                    // devices, items and every other string tag leave ret true, for example a
                    // "treeNodeCptType" node.
                    if (treeView_link.SelectedNode.Tag is Designer.Memory.Parameter)
                        ret = false;
                    else if ((treeView_link.SelectedNode.Tag is string) && ((string)treeView_link.SelectedNode.Tag == "treeNodePrms"))
                        ret = false;
                }
                return ret;
            }
            #region catch exception
            catch (Exception ex)
            {
                return false;
            }
            #endregion
        }

        #endregion


        /// <summary>
        /// Localdatabaseの変更通知監視
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LocalDatabase_SetNotify(object sender, Designer.Core.InfoEventArgs e)
        {
            try
            {
                // check paramater
                Designer.Memory.LocalDatabase localDB = sender as Designer.Memory.LocalDatabase;
                // Notifications from any other sender type are ignored.
                if (localDB != null)
                {
                    // Reacts only to the key equal to the CptLinkActive property name, and only
                    // when it differs from the button. button_active.On is set only here, so a
                    // click reaches the button only if the database reports CptLinkActive back
                    // through this handler.
                    if ((e.Key == Utility.GetPropName(() => localDB.CptLinkActive)) &&
                        (localDB.CptLinkActive != this.button_active.On ))
                    {
                        // The activation request is sent before the button changes, for the group
                        // selected in the tree at that moment.
                        SetComponentLinkActive(localDB.CptLinkActive);
                        button_active.On = localDB.CptLinkActive;
                    }
                }
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }


        #region define event method

        /// <summary>
        /// CptLink連動スルーユーザ操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_active_Click(object sender, EventArgs e)
        {
            try
            {
                // The new state is the inverse of the button: with On false, the request is sent
                // with enabled true, and CptLinkActive is set to true. The button itself waits for
                // the database notification.
                bool active = !this.button_active.On;
                SetComponentLinkActive(active);
                m_localDB.CptLinkActive = active;
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        /// <summary>
        /// cptLink追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_link_add_Click(object sender, EventArgs e)
        {
            try
            {
                // The result is ignored; failures have already shown their own message boxes or
                // been swallowed.
                this.AddComponentLink();
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        /// <summary>
        /// cptLink削除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_link_delete_Click(object sender, EventArgs e)
        {
            try
            {
                // Same path as the tree's delete notification, so the group confirmation dialog
                // appears here too.
                this.DelComponentLink();
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        /// <summary>
        /// ツリーを全て展開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_link_expand_Click(object sender, EventArgs e)
        {
            try
            {
                // Expands every node of the tree, groups and their children alike.
                treeView_link.ExpandAll();
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        private void button_link_collapse_Click(object sender, EventArgs e)
        {
            try
            {
                // Collapses every node of the tree, the counterpart of the expand button.
                treeView_link.CollapseAll();
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        /// <summary>
        /// ツリーからの通知処理（選択・削除）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_link_SetNotify(object sender, Designer.Core.InfoEventArgs e)
        {
            try
            {
                // Only these two keys from the tree are handled; any other key is ignored.
                if(e.Key == "ntf_TreeNode_Selected")
                {
                    // apply CpLinkActive
                    SetComponentLinkActive(this.button_active.On);

                    // update button view
                    UpdatecptLinkButtons();

                    // The selected group's ID, or Guid.Empty when nothing is selected or the node
                    // maps to no group, is written to CurCptLink so other views listening to the
                    // database learn the current group.
                    Designer.Memory.CptLinkGroup cptLinkGroup = null;
                    TreeNode treenode = treeView_link.SelectedNode;
                    if (treenode != null)
                    {
                        cptLinkGroup = treeView_link.GetCptLink(treenode);
                    }
                    if (cptLinkGroup != null)
                    {
                        m_localDB.CurCptLink = cptLinkGroup.ID; // Use Proerty of lcdb for Broadcast SetNotify
                    }
                    else
                    {
                        m_localDB.CurCptLink = System.Guid.Empty; // Use Proerty of lcdb for Broadcast SetNotify
                    }
                }
                else if (e.Key == "ntf_TreeNode_Deleted")
                {
                    // Deletes whatever the tree has selected, using the same rules as the Delete
                    // button.
                    this.DelComponentLink();
                }
            }
            #region catch exception
            catch (Exception ex)
            {
            }
            #endregion
        }

        #endregion

        #region define internal method

        /// <summary>
        /// ComponentLinkPanelの初期化処理
        /// </summary>
        /// <returns></returns>
        private bool InitializeWidget()
        {
            bool bret = true;
            try
            {
                // Pairs with the unsubscription in Dispose.
                treeView_link.SetNotify += new Designer.Core.SetEventHandler(treeView_link_SetNotify);

                // These resource strings replace the literal info messages the designer set.
                treeView_link.FirstInfoMessage = Designer.Properties.Resources.TREE_ADD_CPTLINKGROUP;
                treeView_link.ContinueInfoMessage = Designer.Properties.Resources.TREE_ADD_CPTLINKGROUP_MEMBER;
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// ComponentLinkPanelの表示要素更新
        /// </summary>
        /// <returns></returns>
        private bool UpdatePabel()
        {
            bool bret = true;
            try
            {
                // At present the panel refresh consists only of the button states.
                UpdatecptLinkButtons();
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLink用ボタン類の状態更新
        /// </summary>
        /// <returns></returns>
        private bool UpdatecptLinkButtons()
        {
            bool bret = true;
            try
            {
                // Runs on Setup and on every tree selection, so the Delete button tracks the
                // selected node's kind.
                this.button_link_add.Enabled = CanAdd();
                this.button_link_delete.Enabled = CanDelete();
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLink追加
        /// </summary>
        /// <returns></returns>
        private bool AddComponentLink()
        {
            bool bret = true;
            try
            {
                // チェック
                if (Utility.isShowSetup(Designer.Memory.GlobalDatabaseInstance.instance().Application))
                {
                    // Checked first, but the limit check below still runs, so both messages can
                    // appear one after the other.
                    MessageBox.Show(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    bret = false;
                }
                // With CptLinkGroups.Count already equal to CPTLINK_MAX, the dialog is refused.
                if (DesignerDefVal.CPTLINK_MAX <= m_localDB.CptLinkGroups.Count)
                {
                    MessageBox.Show(Designer.Properties.Resources.CPTLINK_MAX_ADD, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    bret = false;
                }

                if (bret)
                {
                    // The existing labels go both to the dialog and to GetNameNoDup, which
                    // proposes a default name starting from "Group(1)".
                    List<string> names = new List<string>();
                    foreach (var cptlink in m_localDB.CptLinkGroups)
                    {
                        names.Add(cptlink.Label);
                    }
                    using (textInputDialog dlg = new textInputDialog("Gang Edit Group", "Name", names, Utility.GetNameNoDup("Group(1)", names, 2), false))
                    {
                        // The last argument is the distance from the cursor to the panel's right
                        // edge in client coordinates; for example, a width of 196 with the cursor
                        // at x 150 gives 46.
                        Utility.SetDlgStartPositionCursorNear(dlg, Cursor.Position, false, this.DisplayRectangle.Width - PointToClient(Cursor.Position).X); // DLGを置くはずだった位置が画面外なら、画面外に出ないようにずらして出力
                        DialogResult ret = dlg.ShowDialog();
                        if (ret == System.Windows.Forms.DialogResult.OK)
                        {
                            // The entered text is passed through Utility.SubString with 39 before
                            // it is sent as the label.
                            string name = Utility.SubString(dlg.textValue(), 39);
                            // cp send cmd_Add
                            System.Guid uuid = System.Guid.NewGuid();
                            // The new group's ID is generated on this side and sent in "B" format,
                            // which is hyphenated hex inside braces. The group only appears once
                            // the request is handled elsewhere.
                            Dictionary<string, object> parms = new Dictionary<string, object>();
                            // The venue number is sent as a string here and in group deletion,
                            // while item deletion and activation pass SystemNo unconverted.
                            parms.Add("_venueNo", m_localDB.SystemNo.ToString());
                            parms.Add("CptLinkUID", uuid.ToString("B"));
                            parms.Add("CptLinkLabel", name);
                            // Cancelling the dialog sends nothing and leaves bret true.
                            bret = ConnecterInterface.add("cmd_CptLink", parms);
                        }
                    }
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLith削除
        /// </summary>
        /// <returns></returns>
        private bool DelComponentLink()
        {
            bool bret = true;
            try
            {
                // チェック
                if (Utility.isShowSetup(Designer.Memory.GlobalDatabaseInstance.instance().Application))
                {
                    // Deletion is refused while the setup dialog is shown, the same check
                    // AddComponentLink makes.
                    MessageBox.Show(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    bret = false;
                }

                if (bret)
                {

                    TreeNode treenode = treeView_link.SelectedNode;
                    if( treenode != null)
                    {
                        // A group node deletes the whole group after confirmation. Device, item
                        // and string nodes delete items without any confirmation.
                        if (treenode.Tag is Designer.Memory.CptLinkGroup)
                        {
                            // cptLinkを削除
                            bret = DelComponentLink((treenode.Tag as Designer.Memory.CptLinkGroup));
                        }
                        else if ((treenode.Tag is Designer.Memory.Device) || (treenode.Tag is Designer.Memory.CptLinkGroupItem) || ((treenode.Tag) is string))
                        {
                            // cptLinkItemを削除
                            System.Collections.Generic.List<Designer.Memory.CptLinkGroupItem> cptLinkItems = new List<Designer.Memory.CptLinkGroupItem>();
                            // A device node collects its direct child items.
                            if (treenode.Tag is Designer.Memory.Device)
                            {
                                foreach (TreeNode nodeitem in treenode.Nodes) // itme
                                {
                                    if (nodeitem.Tag is Designer.Memory.CptLinkGroupItem)
                                    {
                                        cptLinkItems.Add(nodeitem.Tag as Designer.Memory.CptLinkGroupItem);
                                    }
                                }
                            }
                            else if (treenode.Tag is Designer.Memory.CptLinkGroupItem)
                            {
                                if (treenode.Tag is Designer.Memory.CptLinkGroupItem)
                                {
                                    cptLinkItems.Add(treenode.Tag as Designer.Memory.CptLinkGroupItem);
                                }
                            }
                            else if ((treenode.Tag is string) && ((string)treenode.Tag == "treeNodeCptType"))
                            {
                                // A "treeNodeCptType" node collects items two levels down (type,
                                // then device, then item).
                                foreach (TreeNode nodedevice in treenode.Nodes) // itme
                                {
                                    foreach (TreeNode nodeitem in nodedevice.Nodes) // itme
                                    {
                                        if (nodeitem.Tag is Designer.Memory.CptLinkGroupItem)
                                        {
                                            cptLinkItems.Add(nodeitem.Tag as Designer.Memory.CptLinkGroupItem);
                                        }
                                    }
                                }
                            }

                            // Other string tags pass the outer check but collect nothing, so
                            // nothing is sent and bret stays true.
                            if (0 < cptLinkItems.Count())
                            {
                                bret = DelComponentLinkItem(cptLinkItems);
                            }
                        }
                    }
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLink削除
        /// </summary>
        /// <param name="cptLink"></param>
        /// <returns></returns>
        private bool DelComponentLink(Designer.Memory.CptLinkGroup cptLink)
        {
            bool bret = true;
            try
            {
                if (cptLink == null)
                {
                    bret = false;
                }
                if (bret)
                {
                    // Answering No sends nothing and returns true.
                    DialogResult ret = MessageBox.Show(Designer.Properties.Resources.CMN_CONFIRM, "Gang Edit Group", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (ret == System.Windows.Forms.DialogResult.Yes)
                    {
                        // cp send cmd_deli
                        Dictionary<string, object> parms = new Dictionary<string, object>();
                        parms.Add("_venueNo", m_localDB.SystemNo.ToString());
                        // The group is addressed only by its braced ID, matching the format used
                        // when it was created.
                        parms.Add("CptLinkUID", cptLink.ID.ToString("B"));// BraceにUID包む
                        bret = ConnecterInterface.del("cmd_CptLink", parms);
                    }
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLinkItem削除
        /// </summary>
        /// <param name="cptLinkItems"></param>
        /// <returns></returns>
        private bool DelComponentLinkItem(List<Designer.Memory.CptLinkGroupItem> cptLinkItems)
        {
            bool bret = true;
            try
            {
                // Sends one request per item. bret &= keeps going after a failure; for example, if
                // the second of three fails, the third is still sent and the result is false.
                foreach(var cptLinkItem in cptLinkItems)
                {
                    // cp send cmd_deli
                    Dictionary<string, object> parms = new Dictionary<string, object>();
                    // An item is identified by its group ID, device ID, MemID sent as prmAddr and
                    // CptNo together.
                    parms.Add("_venueNo", m_localDB.SystemNo);
                    parms.Add("CptLinkUID", cptLinkItem.LinkUID.ToString("B"));// BraceにUID包む
                    parms.Add("devUID", cptLinkItem.DevUID.ToString("B"));// BraceにUID包む
                    parms.Add("prmAddr", cptLinkItem.MemID);
                    parms.Add("cptNo", cptLinkItem.CptNo);
                    bret &= ConnecterInterface.del("cmd_CptLinkItem", parms);
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        /// <summary>
        /// cptLink　Active　切り替え
        /// </summary>
        /// <param name="on"></param>
        /// <returns></returns>
        private bool SetComponentLinkActive(bool on)
        {
            bool bret = true;
            try
            {
                // Stays empty when no node is selected, so the request still goes out, with an
                // empty CptLinkUID.
                string uuid = "";
                TreeNode treenode = treeView_link.SelectedNode;
                if (treenode != null)
                {
                    Designer.Memory.CptLinkGroup cptLink = treeView_link.GetCptLink(treenode);
                    // A selected node that maps to no group sends nothing and returns false.
                    if (cptLink == null)
                    {
                        bret = false;
                    }
                    else
                    {
                        uuid = cptLink.ID.ToString("B");// Brace uuid info
                    }
                }
                if (bret)
                {
                    // cp send cmd_activecptlink
                    Dictionary<string, object> parms = new Dictionary<string, object>();
                    parms.Add("_venueNo", m_localDB.SystemNo);
                    parms.Add("CptLinkUID", uuid);// Brace uuid info
                    parms.Add("enabled", on);
                    // The caller's on value is sent as enabled; the database's CptLinkActive is
                    // written only by the click handler.
                    bret = ConnecterInterface.set("cmd_ActiveCptLink", parms);
                }
            }
            #region catch exception
            catch (Exception ex)
            {
                bret = false;
            }
            #endregion
            return bret;
        }

        #endregion
    }// class
}// namespace
