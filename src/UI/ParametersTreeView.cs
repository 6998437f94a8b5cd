using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Northwoods.Go;

using Designer.Core;
using Designer.Memory;
using Designer.Common;
using Designer.Sequence;
using Designer.Widget;
using Designer.Properties;

namespace Designer.UI
{
    /// <summary>
    /// プロパティ情報TreeViewクラス
    /// </summary>
    public class ParametersTreeView : DesignerTreeView
    {
        #region 定数定義

        //TreeNodeのタグ属性
        private const string TREENODE_TYPE_CPT          = "cpt";                 //ユニット
        /// <summary>
        /// These tag strings are stored in TreeNode.Tag. Unit and parameter nodes are told apart by
        /// dictionary lookups, but user block nodes are checked by tag string, so the two block
        /// values below steer several menu decisions.
        /// </summary>
        private const string TREENODE_TYPE_PRM          = "prm";                 //パラメータ
        /// <summary>
        /// A block node gets the lock tag when its DiagramUserBlockNodeInfo.Protect is true and the
        /// unlock tag otherwise. Most checks look inside a block's child units only when the tag is
        /// the unlock one, so a locked block adds nothing to menus, drags or remote lists.
        /// </summary>
        private const string TREENODE_TYPE_USERBLOCK_UNLOCK = "ublock_unlock";   //ユーザーブロック（解除）
        private const string TREENODE_TYPE_USERBLOCK_LOCK   = "ublock_lock";     //ユーザーブロック（ロック）

        #endregion

        #region メンバ
        /// <summary>
        /// TreeNodeに紐づくPrmを保持する辞書
        /// </summary>
        private Dictionary<TreeNode, Parameter> m_node2Prm;
        /// <summary>
        /// TreeNodeに紐づくUserBlockを保持する辞書
        /// </summary>
        private SortDictionary<TreeNode, DiagramObject> m_node2UserBlock;
        /// <summary>
        /// TreeNodeに紐づくCptを保持する辞書
        /// </summary>
        private SortDictionary<TreeNode, DiagramObject> m_node2Cpt;

        /// <summary>
        /// ユーザブロックに紐づけされていないCptを保持する辞書
        /// </summary>
        private SortDictionary<TreeNode, DiagramObject> m_TopLevelNodes;
        /// <summary>
        /// ユーザブロックに紐づけされているCptを保持する辞書
        /// </summary>
        private SortDictionary<TreeNode, DiagramObject> m_SecondLevelNodes;

        /// <summary>
        /// 親
        /// </summary>
        private Device m_Device = null;

        /// <summary>
        /// 選択Node情報
        /// </summary>
        private List<TreeNode> m_SelectNodeList = new List<TreeNode>();

        /// <summary>
        /// 最後に選択したNode情報
        /// </summary>
        private TreeNode m_lastSelectNode = null;

        /// <summary>
        /// Shiftキー押下初回チェック
        /// </summary>
        private bool m_isFirstShiftKey = false;
        /// <summary>
        /// Shiftキー+方向キー押下回数
        /// </summary>
        private int m_directionCountShiftKey = 0;

        /// <summary>
        /// マウスが押下状態であるか
        /// </summary>
        private bool m_isMouseDown = false;

        /// <summary>
        /// コンポーネントコンテナ
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region プロパティ

        /// <summary>
        /// Returns the device last passed to DeviceAdded, or null before the first call.
        /// DeviceDeleted does not reset it, so it keeps pointing at the removed device until
        /// another DeviceAdded or Dispose.
        /// </summary>
        public Device DeviceInfo
        {
            get
            {
                return m_Device;
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParametersTreeView()
        {
            // InitializeComponent must run first, because InitializeWidget builds the
            // ContextMenuStrip on the components container that InitializeComponent creates.
            InitializeComponent();
            InitializeWidget();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container">IContainer</param>
        public ParametersTreeView(IContainer container)
        {
            // Adding the control to the given container lets that container dispose it together
            // with its other components.
            container.Add(this);

            InitializeComponent();
            InitializeWidget();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool InitializeWidget()
        {
            // InitializeWidget has no failing path: bResult is never changed and the method always
            // returns true.
            bool bResult = true;

            // All five lookup dictionaries are created here, before any DeviceAdded call can fill
            // them. Dispose later clears them and sets them to null, so no member may use them
            // after disposal.
            m_node2Cpt = new SortDictionary<TreeNode, DiagramObject>();
            m_node2Prm = new Dictionary<TreeNode, Parameter>();
            m_node2UserBlock = new SortDictionary<TreeNode, DiagramObject>();
            m_TopLevelNodes = new SortDictionary<TreeNode, DiagramObject>();
            m_SecondLevelNodes = new SortDictionary<TreeNode, DiagramObject>();

            // 検索を追加
            NodeSearch = true;

            // オーナードロー設定
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            
            // ノードドラッグ開始の処理。ドラッグ対象のノードを保持する。
            ItemDrag += new System.Windows.Forms.ItemDragEventHandler(prmTreeView_ItemDrag);

            // The menu is owned by the components container, so components.Dispose in Dispose also
            // releases it.
            this.ContextMenuStrip = new ContextMenuStrip(this.components);
            //ContextMenuStripの展開時
            this.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);

            //検索メニューの追加
            ToolStripMenuItem findMenu = new ToolStripMenuItem("Find", null, new EventHandler(FindEvent));
            // This string is only shown next to the caption. The Ctrl+F key itself is handled in
            // OnKeyDown, which runs the same single-node Find as this item.
            findMenu.ShortcutKeyDisplayString = "Ctrl+F";
            // ContextMenuStrip_Opening recognises every item by its Text, so each caption added
            // here must match the string compared there exactly, or the item is never enabled or
            // refilled.
            this.ContextMenuStrip.Items.Add(findMenu);

            //セパレータの追加
            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            //Add to Parameter Set メニューの追加
            ToolStripMenuItem parameterSetMenu = new ToolStripMenuItem("Add to Parameter Set");
            // The four "Add to" parent items have no click handler. Their drop-down entries are
            // cleared and rebuilt by the GetChild* methods every time the menu opens, so changes
            // to groups are picked up without further wiring.
            this.ContextMenuStrip.Items.Add(parameterSetMenu);

            //Add to Gang Edit Group メニューの追加
            ToolStripMenuItem gangEditGroupMenu = new ToolStripMenuItem("Add to Gang Edit Group");
            this.ContextMenuStrip.Items.Add(gangEditGroupMenu);

            //Add to Parameter Link Group メニューの追加
            ToolStripMenuItem paramLinkGroupMenu = new ToolStripMenuItem("Add to Parameter Link Group");
            this.ContextMenuStrip.Items.Add(paramLinkGroupMenu);

            //Add to Remote Control List メニューの追加
            ToolStripMenuItem remoteCtrlLinkMenu = new ToolStripMenuItem("Add to Remote Control List");
            this.ContextMenuStrip.Items.Add(remoteCtrlLinkMenu);
            // The order in which the items are added is the order shown in the menu: Find, a
            // separator, then the four "Add to" entries.
            return bResult;
        }

        /// <summary>
        /// デバイスの追加
        /// </summary>
        /// <param name="device">対象のデバイス</param>
        /// <returns>成否true:成功、false:失敗</returns>
        public bool DeviceAdded(Device device)
        {
            // The return value is always true, including the early exit for an unsupported device.
            bool bResult = true;
            // The device is stored before the support check, so m_Device is set even when the
            // method returns early without filling the tree or attaching handlers.
            m_Device = device;

            GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
            // Devices whose Name is not in the application's SupportedDevices list get no tree
            // nodes and no notification handlers.
            if (false == globalDB.Application.SupportedDevices.Contains(device.Name))
            {
                return bResult;
            }

            //対象デバイスが持つDiagramObjectをTreeに追加
            foreach (DiagramObject dogp in device.Objects)
            {
                // Each object is routed by its Type to the unit or block builder. A unit inside a
                // block is attached under that block only if the block's node is already mapped
                // and unlocked, so the order of device.Objects decides whether such a unit appears
                // right away.
                addComponentTreeNode(dogp);
            }

            //イベントハンドラの追加
            device.Objects.AddNotify += new AddEventHandler(notifyComponentAppended);
            // The handlers are attached after the loop, so objects already in the collection are
            // added only once by the loop, and later arrivals come through
            // notifyComponentAppended.
            device.Objects.DelNotify += new DelEventHandler(notifyComponentDeleted);
            return bResult;
        }

        /// <summary>
        /// デバイスの削除
        /// </summary>
        /// <param name="device">対象のデバイス</param>
        /// <returns>成否true:成功、false:失敗</returns>
        public bool DeviceDeleted(Device device)
        {
            // Always returns true. The tree nodes built for the device are not removed here and
            // m_Device is left as it was.
            bool bResult = true;

            GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
            // The same support test as in DeviceAdded: an unsupported device never had handlers
            // attached, so there is nothing to detach.
            if (false == globalDB.Application.SupportedDevices.Contains(device.Name))
            {
                return bResult;
            }

            //イベントハンドラの削除
            device.Objects.AddNotify -= new AddEventHandler(notifyComponentAppended);
            // Detaching through new delegate instances works because delegates compare equal when
            // they have the same target and method, so this removes the handlers DeviceAdded
            // attached.
            device.Objects.DelNotify -= new DelEventHandler(notifyComponentDeleted);
            return bResult;
        }

        /// <summary>
        /// 追加通知取得
        /// </summary>
        /// <param name="sender">キー</param>
        /// <param name="e">イベント情報</param>
        private void notifyComponentAppended(object sender, InfoEventArgs e)
        {
            // Notices whose Info is not a DiagramObject are ignored.
            DiagramObject diagramObject = e.Info as DiagramObject;
            if (null != diagramObject)
            {
                addComponentTreeNode(diagramObject);
            }
        }

        /// <summary>
        /// 削除通知取得
        /// </summary>
        /// <param name="sender">キー</param>
        /// <param name="e">イベント情報</param>
        private void notifyComponentDeleted(object sender, InfoEventArgs e)
        {
            // As with additions, only DiagramObject payloads are handled; anything else is dropped
            // without error.
            DiagramObject diagramObject = e.Info as DiagramObject;
            if (null != diagramObject)
            {
                delComponentTreeNode(diagramObject);
            }
        }

        /// <summary>
        /// 更新通知取得
        /// </summary>
        /// <param name="sender">キー</param>
        /// <param name="e">イベント情報</param>
        private void notifyComponentSeted(object sender, InfoEventArgs e)
        {
            // Only notices whose Key equals the property name of NodeInfo, as produced by
            // Utility.GetPropName, cause an update. Changes to other properties of the object
            // leave the tree as it is.
            DiagramObject diagramObject = e.Info as DiagramObject;
            //名称またはUserBlock状態が変更された場合のみ
            if ((null != diagramObject) && (e.Key == Utility.GetPropName(() => diagramObject.NodeInfo)))
            {
                // setComponentTreeNode also adds the object as a new node when it has no tree node
                // yet, so this handler can create nodes as well as refresh them.
                setComponentTreeNode(diagramObject);
            }
        }

        /// <summary>
        /// ドラッグ＆ドロップ始動
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ItemDragEventArgs"/> instance containing the event data.</param>
        private void prmTreeView_ItemDrag( object sender, System.Windows.Forms.ItemDragEventArgs e )
        {
            // The sender is this control, because the handler is attached to its own ItemDrag
            // event.
            TreeView widget = (TreeView)sender;

            // ノードを使用時は、以下を使用
            widget.SelectedNode = ( TreeNode )e.Item;
            // Moving SelectedNode and focus to the dragged item does not change m_SelectNodeList,
            // so the drag carries whatever the custom selection already holds.
            widget.Focus(); // 念の為

            // The drag text is built from the whole of m_SelectNodeList, not only from the dragged
            // item. createDragString returns an empty string on any exception, and an empty string
            // stops the drag here.
            string itemString = createDragString( widget.SelectedNode );
            if ( itemString.Length == 0 )
                return;

            // ドラッグ＆ドロップを開始する.
            widget.DoDragDrop( itemString, System.Windows.Forms.DragDropEffects.All );
            return;
        }

        #region メニュー関連メソッド

        /// <summary>
        /// 検索可能か
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanFind()
        {
            // True exactly when one node is selected. This matches the guards in FindEvent and in
            // the Ctrl+F branch of OnKeyDown, so the menu item and the shortcut accept the same
            // selections.
            bool bResult = true;

            //単一選択でのみ有効
            if(1 != m_SelectNodeList.Count)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Add to Parameter Setが可能か
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddParamSet()
        {
            //オンラインかを確認
            Device device = m_Device;
            // Precondition: DeviceAdded has set m_Device, because its Parent is read here without
            // a null check.
            LocalDatabase localDB = device.Parent as LocalDatabase;
            if (Utility.isOnlineSystem(localDB))
            {
                // Entries that change groups are disabled while the system is online.
                return false;
            }

            //Show setup起動中か
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                // The entry is also disabled while a show setup is running in the application.
                return false;
            }

            // Starts false, so an empty selection disables the entry. The loop stops at the first
            // selected node that qualifies, so one suitable node among many is enough.
            bool bResult = false;
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                if (m_node2Prm.ContainsKey(selNode))
                {
                    // For a parameter node the test is the 0x00010000 bit of the parameter's own
                    // Assign. For example, Assign 0x00010008 passes and 0x00000008 fails.
                    bResult = ((m_node2Prm[selNode].Assign & 0x00010000) == 0x00010000);
                }
                else if (m_node2Cpt.ContainsKey(selNode))
                {
                    DiagramNodeInfo di = m_node2Cpt[selNode].NodeInfo as DiagramNodeInfo;
                    // For a unit node the same bit is read from the Assign of the unit's category
                    // rather than from any of its parameters.
                    bResult = ((di.Node.Category.Assign & 0x00010000) == 0x00010000);
                }
                //ユーザブロックの場合はロック解除であり、子供がひとつでもパラメータセットに表現できればtrueを返す
                else if (m_node2UserBlock.ContainsKey(selNode) && selNode.Tag is string && selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                {
                    // An unlocked block qualifies if any of its child unit nodes has the bit. A
                    // locked block, or a block without a string Tag, leaves bResult false for that
                    // round.
                    foreach (TreeNode cptNode in selNode.Nodes)
                    {
                        if (m_node2Cpt.ContainsKey(cptNode))
                        {
                            DiagramNodeInfo nodeInfo = m_node2Cpt[cptNode].NodeInfo as DiagramNodeInfo;
                            bResult = ((nodeInfo.Node.Category.Assign & 0x00010000) == 0x00010000);
                            if (bResult)
                            {
                                break;
                            }
                        }
                    }
                }
                // bResult is false at the start of every round, because the loop has already
                // exited on any true value.
                if (bResult)
                {
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Add to Parameter Link Groupが可能か
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddLinkGroup()
        {
            //オンラインかを確認
            Device device = m_Device;
            LocalDatabase localDB = device.Parent as LocalDatabase;
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            //Show setup起動中か
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }

            // Same shape as CanAddParamSet, but it tests the 0x00020000 bit and does not look
            // inside blocks, so a selection made only of blocks leaves the entry disabled.
            bool bResult = false;
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                if (m_node2Prm.ContainsKey(selNode))
                {
                    // Parameter nodes are judged by the 0x00020000 bit of their own Assign, e.g.
                    // 0x00020000 passes and 0x00010000 fails.
                    bResult = ((m_node2Prm[selNode].Assign & 0x00020000) == 0x00020000);
                }
                else if (m_node2Cpt.ContainsKey(selNode))
                {
                    DiagramNodeInfo di = m_node2Cpt[selNode].NodeInfo as DiagramNodeInfo;
                    // Unit nodes are judged by the same bit on their category's Assign.
                    bResult = ((di.Node.Category.Assign & 0x00020000) == 0x00020000);
                }
                if (bResult)
                {
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Add to Group可能（パラメータグループメニュー版）
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddExistGroup(LinkGroup group, List<TreeNode> selNodeList, Guid devUID)
        {
            // Starts from the general link-group check, then also disables this existing group
            // when adding the selected parameters would push it past
            // DesignerDefVal.LINK_GROUP_PRM_MAX.
            bool bResult = CanAddLinkGroup();
            if (true == bResult)
            {
                //64登録可能のチェック
                if (DesignerDefVal.LINK_GROUP_PRM_MAX < RegistPrmTotalCount(group.Items))
                {
                    // RegistPrmTotalCount adds only the selected parameters that are not yet in
                    // the group. With a limit of 64, a group of 62 items and 3 new parameters
                    // gives 65 and is disabled, while 3 parameters of which 2 are already members
                    // gives 63 and stays enabled.
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Remote Controlが可能か
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddRemote()
        {
            //オンラインかを確認
            Device device = m_Device;
            // As in the other checks, m_Device must already be set, because its Parent is read
            // directly.
            LocalDatabase localDB = device.Parent as LocalDatabase;
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            //Show setup起動中か、汎用Rmtメニュー表示が無効ならば、追加不可
            if (true == Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) &&
                false == Utility.isShowRemoteControlSetupListDialog(GlobalDatabaseInstance.instance().Application))
            {
                // Both conditions must hold to block the entry: a running show setup alone still
                // allows it when the remote control setup list dialog flag is on.
                return false;
            }

            // result is the bit-based answer. The count rules below for blocks and
            // multi-selections can return true or false directly and override it.
            bool result = false;
            if (1 == m_SelectNodeList.Count)                      //単一選択
            {
                // With a single selection only parameter, unit and block nodes are examined; any
                // other node leaves result false.
                TreeNode selNode = m_SelectNodeList[0];
                if (m_node2Prm.ContainsKey(selNode))
                {
                    // A single parameter needs the 0x00000008 bit of its Assign; its RmtBit is not
                    // consulted.
                    result = ((m_node2Prm[selNode].Assign & 0x00000008) == 0x00000008);
                }
                else if (m_node2Cpt.ContainsKey(selNode))
                {
                    DiagramNodeInfo di = m_node2Cpt[selNode].NodeInfo as DiagramNodeInfo;
                    
                    // A single unit needs the 0x00000008 bit on its category plus at least one of
                    // RmtBit 0x01 or 0x02. For example, RmtBit 0x02 alone passes here, while the
                    // block and multi-select paths accept a unit only with RmtBit 0x01.
                    if (((di.Node.Category.Assign & 0x00000008) == 0x00000008) &&
                        (((di.Node.Category.RmtBit & 0x01) == 0x01) ||
                         ((di.Node.Category.RmtBit & 0x02) == 0x02)
                        )
                      )
                    {
                        result = true;
                    }
                }
                else if (m_node2UserBlock.ContainsKey(selNode) && selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                {
                    // Two counters split the block's child units into those whose category ID
                    // matches the fixed string below, compared after upper-casing, and all others.
                    // The counts decide the outcome after the loop.
                    int nUblockIconCount = 0;
                    int nNonUblockIconCount = 0;
                    foreach (TreeNode cptNode in selNode.Nodes)
                    {
                        if (m_node2Cpt.ContainsKey(cptNode))
                        {
                            DiagramObject cpt = m_node2Cpt[cptNode];
                            DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;

                            //ユーザブロック内のIconに基づいた条件 
                            if ("{9E529452-0E52-4684-8439-4356DBA2A657}" == Utility.ToString(nodeinfo.Node.GetCategory().ID).ToUpper())
                            {
                                nUblockIconCount++;
                            }
                            else
                            {
                                nNonUblockIconCount++;
                            }

                            // result becomes true once any child unit has both the 0x00000008
                            // Assign bit and RmtBit 0x01, but the count rules that follow can
                            // override it.
                            if (!result && (nodeinfo.Node.Category.Assign & 0x00000008) == 0x00000008 &&
                                      (nodeinfo.Node.Category.RmtBit & 0x01) == 0x01)
                            {
                                result = true;
                            }
                        }
                    }

                    //ユーザブロックのみか、ユーザブロックかそれ以外含むかによって制限する
                    if (nUblockIconCount == 0 && nNonUblockIconCount == 0)
                    {
                        // Outcome for a single block: no child units gives false; only children
                        // with the matching category gives true whatever their bits; a mix gives
                        // false; only non-matching children falls through to the bit-based result.
                        return false;
                    }
                    else if (nUblockIconCount > 0 && nNonUblockIconCount == 0)
                    {
                        return true;
                    }
                    else if (nUblockIconCount > 0 && nNonUblockIconCount > 0)
                    {
                        return false;
                    }
                }
            }
            else if (1 < m_SelectNodeList.Count)                  //複数選択
            {
                // The same two-way category count is applied to every unit reached by the
                // multi-selection, directly, through a parameter's parent, or through an unlocked
                // block.
                int nUblockIconCount = 0;           //ユーザブロック内のIconに基づいた条件 
                int nNonUblockIconCount = 0;        //ユーザブロック内のIconに基づいた条件 
                // Counts selected nodes that are neither parameter, unit nor block. Any such node
                // makes the whole check false after the loop.
                int nNotSupportedCnt = 0;
                foreach (TreeNode selNode in m_SelectNodeList)
                {
                    if (m_node2Prm.ContainsKey(selNode))
                    {
                        // For a parameter, the category test uses its parent unit. m_node2Cpt is
                        // indexed directly, so the parent must be a mapped unit node.
                        DiagramObject cpt = m_node2Cpt[selNode.Parent];
                        DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;

                        //ユーザブロック内のIconに基づいた条件 
                        if ("{9E529452-0E52-4684-8439-4356DBA2A657}" == Utility.ToString(nodeinfo.Node.GetCategory().ID).ToUpper())
                        {
                            nUblockIconCount++;
                        }
                        else
                        {
                            nNonUblockIconCount++;
                        }

                        // For parameters only the 0x00000008 Assign bit sets result; their
                        // parent's RmtBit is not read.
                        if (!result)
                        {
                            result = ((m_node2Prm[selNode].Assign & 0x00000008) == 0x00000008);
                        }
                    }
                    else if (m_node2Cpt.ContainsKey(selNode))
                    {
                        DiagramObject cpt = m_node2Cpt[selNode];
                        DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;

                        //ユーザブロック内のIconに基づいた条件 
                        if ("{9E529452-0E52-4684-8439-4356DBA2A657}" == Utility.ToString(nodeinfo.Node.GetCategory().ID).ToUpper())
                        {
                            nUblockIconCount++;
                        }
                        else
                        {
                            nNonUblockIconCount++;
                        }

                        // For units the 0x00000008 Assign bit and RmtBit 0x01 are both required;
                        // RmtBit 0x02 alone is not enough in a multi-selection.
                        if (!result && (nodeinfo.Node.Category.Assign & 0x00000008) == 0x00000008 &&
                                  (nodeinfo.Node.Category.RmtBit & 0x01) == 0x01)
                        {
                            result = true;
                        }
                    }
                    else if (m_node2UserBlock.ContainsKey(selNode))
                    {
                        // A locked block adds nothing to either counter and cannot set result.
                        if (selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                        {
                            foreach (TreeNode cptNode in selNode.Nodes)
                            {
                                if (m_node2Cpt.ContainsKey(cptNode))
                                {
                                    DiagramObject cpt = m_node2Cpt[cptNode];
                                    DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;

                                    //ユーザブロック内のIconに基づいた条件 
                                    if ("{9E529452-0E52-4684-8439-4356DBA2A657}" == Utility.ToString(nodeinfo.Node.GetCategory().ID).ToUpper())
                                    {
                                        nUblockIconCount++;
                                    }
                                    else
                                    {
                                        nNonUblockIconCount++;
                                    }

                                    if (!result && (nodeinfo.Node.Category.Assign & 0x00000008) == 0x00000008 &&
                                              (nodeinfo.Node.Category.RmtBit & 0x01) == 0x01)
                                    {
                                        result = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reaching this branch means the selected node is in none of the three
                        // dictionaries.
                        nNotSupportedCnt++;
                    }
                }

                //ユーザブロックのみ、ユーザブロックかそれ以外含むかによって制限する
                if (nNotSupportedCnt > 0)
                {
                    // The order of these tests matters: an unsupported node forces false first,
                    // then only-matching gives true and a mix gives false. For example, two
                    // parameters of a non-matching unit give counts 0 and 2 and fall through to
                    // whether either has the 0x00000008 bit.
                    return false;
                }
                else if (nUblockIconCount > 0 && nNonUblockIconCount == 0)
                {
                    return true;
                }
                else if (nUblockIconCount > 0 && nNonUblockIconCount > 0)
                {
                    return false;
                }
            }
            // Also reached with an empty selection, where result is still false.
            return result;
        }

        /// <summary>
        /// CptLinkが可能か
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddCptLink()
        {
            // Each later step runs only while bResult is still true, so the first failing
            // condition decides the result.
            bool bResult = true;

            // Any exception raised while reading the node info is turned into false, so the entry
            // is disabled instead of failing the menu opening.
            try
            {
                // A device whose Parent is not a LocalDatabase cannot take part in Gang Edit
                // groups.
                LocalDatabase localDB = m_Device.Parent as LocalDatabase;
                if (null == localDB)
                {
                    bResult = false;
                }

                //show系の場合は実行不可
                GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                // Gang Edit entries are unavailable while a show setup runs. Unlike the other menu
                // checks, the online state is not tested here.
                if (bResult && true == Utility.isShowSetup(globalDB.Application))
                {
                    bResult = false;
                }

                if (bResult)
                {
                    // Becomes true as soon as one selected unit, or one child unit of a selected
                    // unlocked block, has the 0x00040000 category bit. Parameter nodes are not
                    // considered at all.
                    bool bCanCptLink = false;
                    foreach (TreeNode node in m_SelectNodeList)
                    {
                        if (m_node2Cpt.ContainsKey(node))
                        {
                            DiagramObject ci = m_node2Cpt[node];
                            DiagramNodeInfo nodeinfo = ci.NodeInfo as DiagramNodeInfo;
                            // Units without the bit are skipped, and the scan continues with the
                            // next selected node.
                            if ((nodeinfo.Node.Category.Assign & 0x00040000) != 0x00040000)
                            {
                                continue;
                            }

                            bCanCptLink = true;
                            break;
                        }
                        else if (m_node2UserBlock.ContainsKey(node))
                        {
                            // Only unlocked blocks are searched for qualifying child units.
                            if (node.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                            {
                                foreach (TreeNode cptNode in node.Nodes)
                                {
                                    if (m_node2Cpt.ContainsKey(cptNode))
                                    {
                                        DiagramObject ci = m_node2Cpt[cptNode];
                                        DiagramNodeInfo nodeinfo = ci.NodeInfo as DiagramNodeInfo;
                                        if ((nodeinfo.Node.Category.Assign & 0x00040000) != 0x00040000)
                                        {
                                            continue;
                                        }
                                        bCanCptLink = true;
                                        break;
                                    }
                                }
                                // Leaves the outer loop as well once a child unit of this block
                                // qualified.
                                if (bCanCptLink)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Without any qualifying unit the entry is disabled even when every earlier
                    // condition held.
                    bResult = bCanCptLink;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// CptLink可能（パラメータグループメニュー版）
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool CanAddExistCptLink(Guid devUID, CptLinkGroup cptLink, List<TreeNode> selectedNodes)
        {
            bool bResult = true;

            // Starts from the general check, then rebuilds the unit set from selectedNodes. Here
            // parameter nodes are mapped to their parent unit, and blocks are searched without
            // checking their lock tag.
            bResult = CanAddCptLink();

            if (bResult)
            {
                List<DiagramObject> listCpt = new List<DiagramObject>();
                foreach (TreeNode selectedNode in selectedNodes)
                {
                    // Each node's units are gathered in a small list first, so the shared
                    // de-duplication and bit test below cover all three kinds of node alike.
                    List<DiagramObject> listCptInner = new List<DiagramObject>();
                    if (m_node2Prm.ContainsKey(selectedNode))
                    {
                        if (m_node2Cpt.ContainsKey(selectedNode.Parent))
                        {
                            listCptInner.Add(m_node2Cpt[selectedNode.Parent]);
                        }
                    }
                    else if (m_node2Cpt.ContainsKey(selectedNode))
                    {
                        listCptInner.Add(m_node2Cpt[selectedNode]);
                    }
                    else if (m_node2UserBlock.ContainsKey(selectedNode))
                    {
                        foreach (TreeNode cptNode in selectedNode.Nodes)
                        {
                            if (m_node2Cpt.ContainsKey(cptNode))
                            {
                                listCptInner.Add(m_node2Cpt[cptNode]);
                            }
                        }
                    }

                    foreach (DiagramObject cpt in listCptInner)
                    {
                        // A unit reached twice, such as through a parameter and through its own
                        // node, is counted once.
                        if (!(listCpt.Contains(cpt)))
                        {
                            DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;
                            // A unit is kept only if its NodeInfo is a DiagramNodeInfo and it has
                            // the 0x00040000 bit.
                            if (null != nodeinfo && (nodeinfo.Node.Category.Assign & 0x00040000) == 0x00040000)
                            {
                                listCpt.Add(cpt);
                            }
                        }
                    }
                }

                int count = listCpt.Count();
                // The group entry is enabled when at least one qualifying unit remains after
                // filtering.
                bResult = (0 < count) ? true : false;
            }

            return bResult;
        }
        #endregion


        /// <summary>
        /// コンテキストメニュー表示
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //編集メニューが選択されている場合可否を選択
            foreach (object obj in this.ContextMenuStrip.Items)
            {
                // Separators fail this type test and are skipped. Items are told apart only by
                // their caption.
                if (obj is ToolStripMenuItem)
                {
                    ToolStripMenuItem item = obj as ToolStripMenuItem;
                    if (item.Text == "Find")
                    {
                        // Find needs exactly one selected node.
                        item.Enabled = CanFind();
                    }
                    else if (item.Text == "Add to Parameter Set")
                    {
                        // Enabled is set before the drop-down is rebuilt. The GetChild* methods
                        // fill the submenu whether or not the parent item ends up enabled.
                        item.Enabled = CanAddParamSet();

                        GetChildPrmSetMenu(ref item);
                    }
                    else if (item.Text == "Add to Parameter Link Group")
                    {
                        // Individual existing groups in this submenu are enabled separately by
                        // CanAddExistGroup inside GetChildLinkGroupMenu.
                        item.Enabled = CanAddLinkGroup();

                        GetChildLinkGroupMenu(ref item);
                    }
                    else if (item.Text == "Add to Remote Control List")
                    {
                        // Whether the submenu shows the positional entry or the two generic
                        // entries is decided by GetChildRemoteMenu from SelectedNode alone.
                        item.Enabled = CanAddRemote();

                        GetChildRemoteMenu(ref item);
                    }
                    else if (item.Text == "Add to Gang Edit Group")
                    {
                        // GetChildCptLink sets Enabled again with the same check, so CanAddCptLink
                        // runs twice each time the menu opens.
                        item.Enabled = this.CanAddCptLink();

                        this.GetChildCptLink(ref item);
                    }
                }
            }
        }

        /// <summary>
        /// Add to Parameter Setメニューを作成する
        /// </summary>
        /// <param name="item">コンテキストメニューのアイテム</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool GetChildPrmSetMenu(ref ToolStripMenuItem item)
        {
            // A null item reports false and leaves the menu unchanged.
            if (null == item)
            {
                return false;
            }

            // Clearing first stops the submenu from collecting duplicate entries over repeated
            // openings.
            item.DropDownItems.Clear();

            // The local database is used without a null check, so a device without a LocalDatabase
            // parent is not expected here.
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;

            item.DropDownItems.Add(new ToolStripMenuItem("Add New Parameter Set", null, new EventHandler(AddNewPrmGroup)));
            // The separator appears only with at least two groups, matching the loop below, which
            // leaves out the group labelled "All Parameters".
            if (localDB.ParameterGroups.Count > 1)
            {
                item.DropDownItems.Add(new ToolStripSeparator());
            }

            SortDictionary<string, ToolStripMenuItem> sortDic = new SortDictionary<string, ToolStripMenuItem>();
            foreach (SumParameterGroup paramGroup in localDB.ParameterGroups)
            {
                if (paramGroup.Label == "All Parameters")
                {
                    continue;
                }
                // Entries are keyed by label so that Sort can order them. AddExistPrmGroup later
                // finds the chosen group by comparing this same label with the clicked item's
                // Text.
                sortDic.Add(paramGroup.Label, new ToolStripMenuItem(paramGroup.Label, null, new EventHandler(AddExistPrmGroup)));
            }
            // After sorting, the entries are added in the dictionary's order, below the "Add New"
            // entry and the separator.
            sortDic.Sort();
            foreach (KeyValuePair<string, ToolStripMenuItem> pair in sortDic)
            {
                item.DropDownItems.Add(pair.Value);
            }

            return true;
        }

        /// <summary>
        /// Add to LinkGroupメニューを作成する
        /// </summary>
        /// <param name="item">コンテキストメニューのアイテム</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool GetChildLinkGroupMenu(ref ToolStripMenuItem item)
        {
            if (null == item)
            {
                return false;
            }

            item.DropDownItems.Clear();

            LocalDatabase localDB = m_Device.Parent as LocalDatabase;

            item.DropDownItems.Add(new ToolStripMenuItem("Add New Group", null, new EventHandler(AddNewLinkGroup)));
            // Unlike the parameter set menu, any existing link group makes the separator appear,
            // because no group is left out here.
            if (localDB.LinkGroups.Count > 0)
            {
                item.DropDownItems.Add(new ToolStripSeparator());
            }

            SortDictionary<string, ToolStripMenuItem> sortDic = new SortDictionary<string, ToolStripMenuItem>();
            foreach (SumLinkGroup paramGroup in localDB.LinkGroups)
            {
                ToolStripMenuItem link = new ToolStripMenuItem(paramGroup.Label, null, new EventHandler(AddExistLinkGroup));
                // Each existing group is enabled on its own, so a group that would exceed the
                // parameter limit is greyed out while others stay usable.
                link.Enabled = CanAddExistGroup(paramGroup, m_SelectNodeList, m_Device.ID);
                sortDic.Add(paramGroup.Label, link);
            }

            // The sorted labels give a stable menu order whatever the order of localDB.LinkGroups.
            sortDic.Sort();
            foreach (KeyValuePair<string, ToolStripMenuItem> pair in sortDic)
            {
                item.DropDownItems.Add(pair.Value);
            }

            return true;
        }

        /// <summary>
        /// Add to Remoteメニューを作成する
        /// </summary>
        /// <param name="item">コンテキストメニューのアイテム</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool GetChildRemoteMenu(ref ToolStripMenuItem item)
        {
            // Returns false only for a null item; otherwise the submenu always ends up with at
            // least one entry.
            if (null == item)
            {
                return false;
            }

            // The entries are rebuilt from SelectedNode each time the menu opens.
            item.DropDownItems.Clear();

            //Solmevanのみ対象とする
            Designer.Memory.Component selcpt = GetComponent();
            // GetComponent resolves SelectedNode, not the whole selection list, to a component.
            // For an unlocked block it takes the first child unit.
            if (null != selcpt)
            {
                // The component ID is upper-cased so it can match the keys of
                // CPTGUID2POSITION_SOLMEVAN.
                string key = Utility.ToString(selcpt.ID).ToUpper();
                if (CmdAttrVal.CPTGUID2POSITION_SOLMEVAN.ContainsKey(key))
                {
                    // strPosition becomes the caption text: either one position, or a range of
                    // eight positions starting one above the table value.
                    string strPosition = string.Empty;
                    //XY座標を取得
                    int defNo = CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[key];

                    //ユニット以外が選択された場合は、ユニット全体が選ばれたものとする
                    if (this.SelectedNode != null && m_node2Prm.ContainsKey(this.SelectedNode))
                    {
                        // A parameter's X decides its single position; GetX returns null when the
                        // parameter has none.
                        int? tmpX = m_node2Prm[this.SelectedNode].GetX();
                        if (tmpX != null)
                        {
                            // Worked example: a table value of 16 and an X of 3 give position 20,
                            // shown as "Add to 20".
                            int position = defNo + 1 + (int)tmpX;
                            strPosition = position.ToString();   //Nの位置
                        }
                        else
                        {
                            // Without an X the whole range of eight is offered; a table value of
                            // 16 gives "17-24".
                            strPosition = (defNo + 1).ToString() + "-" + (defNo + 8);
                        }
                    }
                    else
                    {
                        // Any node other than a parameter, including the unit itself, also shows
                        // the full range, e.g. "17-24" for a table value of 16.
                        strPosition = (defNo + 1).ToString() + "-" + (defNo + 8);
                    }

                    //Solmevanのリモートリストへの追加コンテキストメニュー項目
                    item.DropDownItems.Add(new ToolStripMenuItem(string.Format("Add to {0}", strPosition), null, new EventHandler(RemoteCtrlSolmevan)));
                }
            }

            // The generic entries appear only when no Solmevan entry was added, so the two kinds
            // are never mixed.
            if (0 == item.DropDownItems.Count)
            {
                // The two handlers pass 0 and 1 as the command's type value, so these entries
                // differ only in that number.
                item.DropDownItems.Add(new ToolStripMenuItem("Add to next available number", null, new EventHandler(RemoteCtrlSmallNum)));
                item.DropDownItems.Add(new ToolStripMenuItem("Add to end", null, new EventHandler(RemoteCtrlLastNum)));
            }

            return true;
        }

        /// <summary>
        /// Add to CptLinkメニューを作成する
        /// </summary>
        /// <param name="item">コンテキストメニューのアイテム</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool GetChildCptLink(ref ToolStripMenuItem item)
        {
            // The remaining steps run only when the item is not null, which is also the returned
            // result.
            bool bResult = true;

            if (null == item)
            {
                bResult = false;
            }

            if (bResult)
            {
                item.DropDownItems.Clear();

                // The local database is assumed to exist here, as in the other submenu builders.
                LocalDatabase localDB = m_Device.Parent as LocalDatabase;

                // This repeats the Enabled assignment made in ContextMenuStrip_Opening with the
                // same check.
                item.Enabled = CanAddCptLink();

                item.DropDownItems.Add(new ToolStripMenuItem("Add New Group", null, new EventHandler(AddNewGlobalLink)));

                // A separator appears only when at least one existing Gang Edit group follows.
                if (0 < localDB.CptLinkGroups.Count)
                {
                    item.DropDownItems.Add(new ToolStripSeparator());
                }

                SortDictionary<string, ToolStripMenuItem> sortDic = new SortDictionary<string, ToolStripMenuItem>();
                foreach (CptLinkGroup cptLink in localDB.CptLinkGroups)
                {
                    ToolStripMenuItem link = new ToolStripMenuItem(cptLink.Label, null, new EventHandler(AddExistGlobalLink));
                    // Each existing group is enabled through CanAddExistCptLink, so a group stays
                    // greyed out unless the selection reaches a unit with the 0x00040000 bit.
                    link.Enabled = CanAddExistCptLink(m_Device.ID, cptLink, m_SelectNodeList);
                    sortDic.Add(cptLink.Label, link);
                }

                sortDic.Sort();
                foreach (KeyValuePair<string, ToolStripMenuItem> pair in sortDic)
                {
                    item.DropDownItems.Add(pair.Value);
                }
            }

            return bResult;
        }


        #region タグメニュー処理
        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FindEvent(object sender, EventArgs e)
        {
            // A guard matching CanFind, so the action does nothing when the selection size changed
            // after the menu opened.
            if (m_SelectNodeList.Count != 1)
                return;
            Find(m_SelectNodeList[0]);
        }

        /// <summary>
        /// 新規パラメータグループ追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddNewPrmGroup(object sender, EventArgs e)
        {
            // Precondition: the device has a LocalDatabase parent, because it is used below
            // without a null check.
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;

            // 予め、パラメータグループ名のリストを作成する
            List<string> list = new List<string>();//ダイアログにパラメータグループ名一覧を渡す為のListを作成
            // The existing labels are passed to the dialog and used with GetNameNoDup to form the
            // initial name shown in it.
            LocalDatabase localdatabase = m_Device.Parent as LocalDatabase;
            foreach (SumParameterGroup pg in localdatabase.ParameterGroups)
            {
                list.Add(pg.Label);
            }

            // The dialog is disposed when the using block ends, whether the user confirms or
            // cancels.
            using (textInputDialog dialog = new textInputDialog("Parameter Set", "Name", list, Utility.GetNameNoDup("Param. Set(1)", list, 2), false))
            {
                // The dialog opens near the current mouse position rather than at a fixed place.
                Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, true);
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The entered name is shortened by Utility.SubString with 39 as its length
                    // argument before it is sent.
                    string prmGroupName = Utility.SubString(dialog.textValue(), 39);
                    // The new group's GUID is created here and sent in braces format. The same
                    // GUID is then used to add the selected items, so the second command targets
                    // the group the first one created.
                    Guid newGroupGuid = Guid.NewGuid();

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("_venueNo", localDB.SystemNo);
                    param.Add("prmGroupID", newGroupGuid.ToString("B"));
                    param.Add("name", prmGroupName);
                    param.Add("prmGroupOption", 0u);
                    // Creates the group record with option 0 for the venue given by the database's
                    // SystemNo.
                    ConnecterInterface.add("cmd_venuePrmGroup", param);

                    // Runs the same item-adding path as choosing an existing group, now with the
                    // new group's ID.
                    AddPrmGroupItem(newGroupGuid);
                }
            }
        }

        /// <summary>
        /// 既存パラメータグループ追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddExistPrmGroup(object sender, EventArgs e)
        {
            //パラメータグループの取得
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            // The clicked entry is found by its caption, so this depends on the labels the menu
            // was built from.
            ToolStripMenuItem selectedMenu = sender as ToolStripMenuItem;
            SumParameterGroup group = null;
            // The first group whose Label equals the caption is used.
            foreach (SumParameterGroup paramGroup in localDB.ParameterGroups)
            {
                if (paramGroup.Label == selectedMenu.Text)
                {
                    group = paramGroup;
                    break;
                }
            }

            // Passes the group's ID to the shared item-adding path.
            AddPrmGroupItem(group.ID);
        }

        /// <summary>
        /// Add to Parameter Setの追加
        /// </summary>
        /// <param name="prmGroupUID"></param>
        private void AddPrmGroupItem(Guid prmGroupUID)
        {
            string prmAddr = string.Empty;
            // prmGroupType 3 marks a unit address and 4 a parameter address in the item list sent
            // below.
            int prmGroupType = 3;

            Dictionary<string, object> param = new Dictionary<string, object>();
            // Device and group IDs are formatted with "B", which wraps the hyphenated GUID in
            // braces.
            param.Add("devUID", m_Device.ID.ToString("B"));
            param.Add("prmGroupID", prmGroupUID.ToString("B"));

            //選択されているNodeに対して追加を行う
            List<object> list = new List<object>();
            // Each selected node adds zero or more entries; nodes of other kinds add nothing.
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                //Compoment
                int assign = 0;
                if (m_node2Cpt.ContainsKey(selNode))
                {
                    // A unit address is "512/" followed by the unit's No, so unit 7 gives "512/7".
                    prmAddr = "512/" + m_node2Cpt[selNode].No;
                    prmGroupType = 3;
                    assign = (m_node2Cpt[selNode].NodeInfo as DiagramNodeInfo).Node.Category.Assign;

                    // Only units whose category has the 0x00010000 bit are listed.
                    if ((assign & 0x00010000) == 0x00010000)
                    {
                        list.Add(new Dictionary<string, object>() {
                            {"prmAddr", prmAddr}, 
                            {"prmGroupType", prmGroupType}});
                    }
                }
                //Parameter
                else if (m_node2Prm.ContainsKey(selNode))
                {
                    //ユニットに紐づくパラメータが無い場合もあり得る
                    if (m_node2Cpt.ContainsKey(selNode.Parent))
                    {
                        // A parameter address appends the parameter's StringAddr to the unit
                        // address, so unit No 7 and a StringAddr s give "512/7/s".
                        prmAddr = "512" + "/" + m_node2Cpt[selNode.Parent].No + "/" + m_node2Prm[selNode].StringAddr;
                        prmGroupType = 4;
                        assign = m_node2Prm[selNode].Assign;
                    }

                    // A parameter whose parent is not a mapped unit keeps assign at 0 and
                    // therefore adds nothing.
                    if ((assign & 0x00010000) == 0x00010000)
                    {
                        list.Add(new Dictionary<string, object>() {
                            {"prmAddr", prmAddr}, 
                            {"prmGroupType", prmGroupType}});
                    }
                }
                // ユーザーブロックの場合
                else if (m_node2UserBlock.ContainsKey(selNode))
                {
                    // For a block, each child unit node gives a unit entry under the same
                    // 0x00010000 test; the parameters under those units are not listed separately.
                    foreach (TreeNode treenode in selNode.Nodes)
                    {
                        if (m_node2Cpt.ContainsKey(treenode))
                        {
                            prmAddr = "512/" + m_node2Cpt[treenode].No;
                            prmGroupType = 3;
                            assign = (m_node2Cpt[treenode].NodeInfo as DiagramNodeInfo).Node.Category.Assign;
                        }
                        if ((assign & 0x00010000) == 0x00010000)
                        {
                            list.Add(new Dictionary<string, object>() {
                                {"prmAddr", prmAddr}, 
                                {"prmGroupType", prmGroupType}});
                        }
                    }
                }
            }
            // The list goes under "prmGroupItem" even when it is empty.
            param.Add("prmGroupItem", list);

            // One command carries all entries for the device and the group.
            ConnecterInterface.add("cmd_devPrmGroupItems", param);

            // The wait cursor is switched on after the command is sent and is not switched off in
            // this method.
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            System.Windows.Forms.Application.UseWaitCursor = true;
        }

        /// <summary>
        /// 新規リンクグループの追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddNewLinkGroup(object sender, EventArgs e)
        {
            //OK/Cancelのダイアログを表示している時は実行しない
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                // A running show setup stops the action with a warning, just as the menu check
                // disables the entry.
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            // The online state is checked here again, because the menu state may be out of date by
            // the time the entry is clicked.
            if (Utility.isOnlineSystem(localDB))
            {
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //リンクグループ数の確認
            if (DesignerDefVal.LINK_GROUP_MAX <= localDB.LinkGroups.Count)
            {
                //リンクグループの追加は64以下にしてください。
                MessageBox.Show(Resources.LINKGRP_MAX_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // New groups are refused once the database already holds
                // DesignerDefVal.LINK_GROUP_MAX of them.
                return;
            }

            //Cptのみを選択されている場合は、実行不可
            if (IsSelectedOnlyComponent())
            {
                //対象が、ユニット単体であるか確認してください。
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // A selection of units without any parameter is rejected, because link groups hold
                // parameters.
                return;
            }

            //1つ選択された場合は、選択したノードのPrmのリンクタイプにより、グループを作成。
            if (1 == m_SelectNodeList.Count)
            {
                // With one node selected it is read as a parameter: its parent unit and its
                // Parameter are taken straight from the dictionaries.
                DiagramObject selCpt = m_node2Cpt[m_SelectNodeList[0].Parent];
                Parameter selParam = m_node2Prm[m_SelectNodeList[0]];
                CmdAttrVal.MAPI_LINK_TYPE linkType = selParam.LinkType;
                // The parameter needs a defined LinkType and the 0x00020000 Assign bit; otherwise
                // the user is warned and nothing is created.
                if (CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED == linkType || (selParam.Assign & 0x00020000) != 0x00020000)
                {
                    //対象が、ユニット単体であるか確認してください。
                    MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Existing labels are passed to the dialog and used to form its initial name, as
                // for parameter sets.
                List<string> list = new List<string>();
                foreach (SumLinkGroup sumLink in localDB.LinkGroups)
                {
                    list.Add(sumLink.Label);
                }

                using (textInputDialog dialog = new textInputDialog("Parameter Link Group", "Name", list, Utility.GetNameNoDup("Link Group(1)", list, 2), false))
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, true);
                    // ret carries the outcome of the group creation, and the item command is sent
                    // only when it succeeded.
                    bool ret = true;
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        //リンクグループの登録
                        //その他のパラメータはデフォルト値指定

                        int linkId = localDB.NextNoLinkGroup();
                        // The number from NextNoLinkGroup is used only when it is not negative;
                        // otherwise nothing is sent and no message is shown.
                        if (linkId >= 0)
                        {
                            //GUIDは現状リンクグループIDから算出されるので、追加しません。
                            Guid newLinkGuid = Guid.NewGuid();

                            // The group is created with the venue number, the chosen linkId, the
                            // fixed "512" address, the shortened name, enabled, the parameter's
                            // LinkType as an int, and mode 0.
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("_venueNo", localDB.SystemNo);
                            param.Add("linkId", linkId);
                            param.Add("prmAddr", "512");
                            param.Add("name", Utility.SubString(dialog.textValue(), 39));
                            param.Add("linkEnable", true);
                            param.Add("linkType", (int)linkType);
                            param.Add("linkMode", 0);
                            // ConnecterInterface.add returns the success flag that gates the item
                            // registration below.
                            ret = ConnecterInterface.add("cmd_venueLinkGroup", param);


                            //リンクグループアイテムの登録
                            if (ret)
                            {
                                //キー情報 'address(形式：アドレス/ユニットNo/パラメータstringAddr)'
                                List<object> newList = new List<object>();
                                // The one item is addressed as "512/" plus unit No plus "/" plus
                                // the parameter's StringAddr.
                                newList.Add(new Dictionary<string, object>() { { "prmAddr", "512" + "/" + selCpt.No + "/" + selParam.StringAddr } });
                                Dictionary<string, object> dicItem = new Dictionary<string, object>();
                                dicItem.Add("devUID", m_Device.ID.ToString("B"));
                                dicItem.Add("linkId", linkId);
                                dicItem.Add("list", newList);
                                dicItem.Add("enabled", true);  // PrmLink Group有効化
                                // The item command refers to the group by linkId, not by a GUID.
                                ConnecterInterface.add("cmd_devLinkGroupItems", dicItem);
                            }
                        }
                    }
                }
            }
            //複数の場合は、選択されたすべてのパラメータのリンク状態を確認する。
            //すべてリンクタイプが同一であれば、リンクグループを作成するが、
            //対象に一つでも示す状態でないパラメータが存在する場合は、実行不可。
            else if (1 < m_SelectNodeList.Count)
            {
                // More selected nodes than LINK_GROUP_PRM_MAX is refused. This counts every
                // selected node, not only parameters.
                if (DesignerDefVal.LINK_GROUP_PRM_MAX < m_SelectNodeList.Count)
                {
                    //'リンクグループに追加できるパラメータ数は最大64までです。'
                    MessageBox.Show(Resources.LINKGRP_MAX_ADD_PRM, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The first defined parameter type becomes the group type, and any later parameter
                // with another type stops the action with the mixed-type warning. For example,
                // types UNDEFINED, A, B give A and then stop at B. Non-parameter nodes are
                // skipped.
                CmdAttrVal.MAPI_LINK_TYPE linkType = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
                foreach (TreeNode selNode in m_SelectNodeList)
                {
                    if (m_node2Prm.ContainsKey(selNode))
                    {
                        Parameter param = m_node2Prm[selNode];
                        if (CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED == linkType)
                        {
                            linkType = param.LinkType;
                        }
                        else
                        {
                            if (linkType != param.LinkType)
                            {
                                MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }
                }
                // Reached when no selected parameter had a defined type, for example when only
                // units and blocks were selected together with parameters of undefined type.
                if (linkType == CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                {
                    //対象が、ユニット単体であるか確認してください。
                    MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // As in the single-node branch, the existing labels feed the name dialog.
                List<string> list = new List<string>();
                foreach (SumLinkGroup sumLink in localDB.LinkGroups)
                {
                    list.Add(sumLink.Label);
                }

                using (textInputDialog dialog = new textInputDialog("Parameter Link Group", "Name", list, Utility.GetNameNoDup("Link Group(1)", list, 2), false))
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, true);
                    bool ret = true;
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        //リンクグループの登録
                        //その他のパラメータはデフォルト値指定

                        int linkId = localDB.NextNoLinkGroup();
                        //GUIDは現状リンクグループIDから算出されるので、追加しません。
                        Guid newLinkGuid = Guid.NewGuid();

                        // The group record uses the same fields and defaults as in the single-node
                        // branch.
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("_venueNo", localDB.SystemNo);
                        param.Add("linkId", linkId);
                        param.Add("prmAddr", "512");
                        param.Add("name", Utility.SubString(dialog.textValue(), 39));
                        param.Add("linkEnable", true);
                        param.Add("linkType", (int)linkType);
                        param.Add("linkMode", 0);
                        // The item list below is sent only when the group creation reported
                        // success.
                        ret = ConnecterInterface.add("cmd_venueLinkGroup", param);


                        //リンクグループアイテムの登録
                        if (ret)
                        {
                            //キー情報 'address(形式：アドレス/ユニットNo/パラメータstringAddr)'
                            List<object> newList = new List<object>();
                            // Items are filtered again: a parameter is listed only if its parent
                            // is a mapped unit, its LinkType equals the group type and it has the
                            // 0x00020000 bit. The count limit above applied to the whole
                            // selection.
                            foreach (TreeNode selNode in m_SelectNodeList)
                            {
                                if (m_node2Prm.ContainsKey(selNode) && m_node2Cpt.ContainsKey(selNode.Parent))
                                {
                                    Parameter selParam = m_node2Prm[selNode];
                                    DiagramObject selCpt = m_node2Cpt[selNode.Parent];

                                    if (linkType != selParam.LinkType)
                                    {
                                        continue;
                                    }
                                    if ((selParam.Assign & 0x00020000) != 0x00020000)
                                    {
                                        continue;
                                    }
                                    newList.Add(new Dictionary<string, object>() { { "prmAddr", "512" + "/" + selCpt.No + "/" + selParam.StringAddr } });
                                }
                            }
                            // The whole filtered list is sent as one command, enabled, for this
                            // device and linkId.
                            Dictionary<string, object> dicItem = new Dictionary<string, object>();
                            dicItem.Add("devUID", m_Device.ID.ToString("B"));
                            dicItem.Add("linkId", linkId);
                            dicItem.Add("list", newList);
                            dicItem.Add("enabled", true);  // PrmLink Group有効化
                            ConnecterInterface.add("cmd_devLinkGroupItems", dicItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 既存リンクグループアイテム追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddExistLinkGroup(object sender, EventArgs e)
        {
            //OK/Cancelのダイアログを表示している時は実行しない
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                // A running show setup stops adding to an existing group too.
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            if (Utility.isOnlineSystem(localDB))
            {
                // Being online also stops the action, with its own warning.
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            //Cptのみを選択されている場合は、実行不可
            if (IsSelectedOnlyComponent())
            {
                //対象が、ユニット単体であるか確認してください。
                MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                // A selection of units without any parameter is rejected, as for a new group.
                return;
            }

            //リンクグループの取得
            SumLinkGroup link = null;
            ToolStripMenuItem selectedMenu = sender as ToolStripMenuItem;
            // The group is found by matching the clicked caption against each group's Label.
            foreach (SumLinkGroup sumLink in localDB.LinkGroups)
            {
                if (sumLink.Label == selectedMenu.Text)
                {
                    link = sumLink;
                    break;
                }
            }
            if (null == link)
            {
                // When no group matches the caption, the method returns without a message.
                return;
            }

            //64登録可能のチェック
            if (DesignerDefVal.LINK_GROUP_PRM_MAX < RegistPrmTotalCount(link.Items))
            {
                //'リンクグループに追加できるパラメータ数は最大64までです。'
                MessageBox.Show(Resources.LINKGRP_MAX_ADD_PRM, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The limit counts current items plus selected parameters not already in the
                // group, so re-adding existing members does not count twice.
                return;
            }

            //リンクグループにタイプを合わせてアイテム追加
            if (1 == m_SelectNodeList.Count)
            {
                // The single selected node is read as a parameter here.
                CmdAttrVal.MAPI_LINK_TYPE linkType = m_node2Prm[m_SelectNodeList[0]].LinkType;
                if (CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED == linkType)
                {
                    //対象が、ユニット単体であるか確認してください。
                    MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else if (0 != link.Type && (int)linkType != link.Type)
                {
                    MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else if (0 == link.Type)
                {
                    // For a group without a fixed type, the group record is sent again with set,
                    // keeping its No, Label, Enable and Mode and giving it the parameter's type,
                    // before the item is added.
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("_venueNo", (m_Device.Parent as LocalDatabase).SystemNo);
                    param.Add("linkId", link.No);
                    param.Add("prmAddr", "512");
                    param.Add("name", link.Label);
                    param.Add("linkEnable", link.Enable);
                    param.Add("linkType", (int)linkType);
                    param.Add("linkMode", link.Mode);
                    ConnecterInterface.set("cmd_venueLinkGroup", param);
                }

                // The wait cursor is turned on here; addLinkGroupItem turns it off only when
                // nothing is sent or the send fails.
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Application.UseWaitCursor = true;

                // Called without isShowMsg, so this single-node path shows no result warnings.
                addLinkGroupItem(m_Device, link, m_SelectNodeList, linkType);
            }
            else if (1 < m_SelectNodeList.Count)
            {
                // linkType is filled only for a group without a fixed type; for a typed group the
                // group's own Type is used further down.
                CmdAttrVal.MAPI_LINK_TYPE linkType = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;

                //リンクグループタイプ不定の場合は、選択した全種類のパラメータについて、単一のタイプかを確認する。
                if (0 == link.Type)
                {
                    // Every selected parameter must share one type, and the first defined type
                    // found becomes the candidate.
                    foreach (TreeNode selNode in m_SelectNodeList)
                    {
                        if (!m_node2Prm.ContainsKey(selNode))
                        {
                            continue;
                        }
                        CmdAttrVal.MAPI_LINK_TYPE type = m_node2Prm[selNode].LinkType;
                        if (CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED == linkType)
                        {
                            linkType = type;
                        }
                        else
                        {
                            if (linkType != type)
                            {
                                MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // No selected parameter had a defined type.
                    if (CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED == linkType)
                    {
                        //対象が、ユニット単体であるか確認してください。
                        MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // The group record is sent again with its existing fields and the newly found
                    // type, before the items are added.
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("_venueNo", localDB.SystemNo);
                    param.Add("linkId", link.No);
                    param.Add("prmAddr", "512");
                    param.Add("name", link.Label);
                    param.Add("linkEnable", link.Enable);
                    param.Add("linkType", (int)linkType);
                    param.Add("linkMode", link.Mode);
                    ConnecterInterface.set("cmd_venueLinkGroup", param);

                    // The cursor is switched to waiting before the items are sent;
                    // addLinkGroupItem turns it off only when nothing is sent or the send fails.
                    Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    System.Windows.Forms.Application.UseWaitCursor = true;

                    addLinkGroupItem(m_Device, link, m_SelectNodeList, linkType);
                }
                else
                {
                    //リンクグループと異なるタイプのパラメータは、登録対象にならない。
                    CmdAttrVal.MAPI_LINK_TYPE newlinkType = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
                    // For a typed group the int Type is turned into the enum by parsing its
                    // decimal string. Enum.TryParse accepts numeric strings, so Type 3 becomes the
                    // enum value 3, and a failed parse leaves the default value.
                    Enum.TryParse(link.Type.ToString(), out newlinkType);

                    Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    System.Windows.Forms.Application.UseWaitCursor = true;

                    // isShowMsg is true here, so addLinkGroupItem warns when no selected parameter
                    // was linkable, or when every candidate had a different type from the group.
                    this.addLinkGroupItem(m_Device, link, m_SelectNodeList, newlinkType, true);
                }
            }
        }

        /// <summary>
        /// 小さい番号をリモートコントロールに登録
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RemoteCtrlSmallNum(object sender, EventArgs e)
        {
            // 0 becomes the command's type value for "Add to next available number".
            AssignRemoteControlSetupList(0);
        }

        /// <summary>
        /// 末尾にリモートコントロールに登録
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RemoteCtrlLastNum( object sender, EventArgs e )
        {
            // 1 becomes the command's type value for "Add to end".
            AssignRemoteControlSetupList(1);
        }

        /// <summary>
        /// Solmevan向けリモートコントロールに登録
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RemoteCtrlSolmevan(object sender, EventArgs e)
        {
            // The positional variant builds its own list and always sends type 2.
            AssignRemoteControlSetupListSolmevan();
        }

        /// <summary>
        /// 新規CptLink追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddNewGlobalLink(object sender, EventArgs e)
        {
            bool bResult = true;

            // Any exception in the checks, the dialog or the commands is caught and leaves no
            // message.
            try
            {
                LocalDatabase localDB = m_Device.Parent as LocalDatabase;
                if (null == localDB)
                {
                    // Without a LocalDatabase parent every later step is skipped, and no message
                    // is shown.
                    bResult = false;
                }

                //show系の場合は実行不可
                GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                if (bResult && true == Utility.isShowSetup(globalDB.Application))
                {
                    MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    bResult = false;
                }

                if (bResult)
                {
                    // A new group is refused once CPTLINK_MAX groups exist.
                    if (DesignerDefVal.CPTLINK_MAX <= localDB.CptLinkGroups.Count)
                    {
                        MessageBox.Show(Resources.CPTLINK_MAX_ADD, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                        bResult = false;
                    }
                }

                if (bResult)
                {
                    // Existing labels feed the name dialog and its suggested default.
                    List<string> list = new List<string>();
                    foreach (CptLinkGroup cptLink in localDB.CptLinkGroups)
                    {
                        list.Add(cptLink.Label);
                    }

                    using (textInputDialog dialog = new textInputDialog("Gang Edit Group", "Name", list, Utility.GetNameNoDup("Group(1)", list, 2), false))
                    {
                        // The dialog is placed near the cursor and is also given the horizontal
                        // distance from the cursor to the control's right edge.
                        Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, false, DisplayRectangle.Width - PointToClient(System.Windows.Forms.Cursor.Position).X);
                        DialogResult result = dialog.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // The name is shortened with the same length argument of 39 as the
                            // other groups.
                            string cptLinkName = Utility.SubString(dialog.textValue(), 39);
                            // The new group's GUID is created here and used both to create the
                            // group and to add its items.
                            Guid newCptLinkGuid = Guid.NewGuid();

                            Dictionary<string, object> param = new Dictionary<string, object>();
                            // Unlike the other commands in this control, the venue number is sent
                            // as a string here.
                            param.Add("_venueNo", localDB.SystemNo.ToString());
                            param.Add("CptLinkUID", newCptLinkGuid.ToString("B"));
                            param.Add("CptLinkLabel", cptLinkName);
                            bResult = ConnecterInterface.add("cmd_CptLink", param);

                            if (bResult)
                            {
                                // Passing null for cptLink makes AddGlobalLinkItems skip its
                                // duplicate check, which fits a group created just above.
                                bResult = AddGlobalLinkItems(m_Device.ID, newCptLinkGuid, null, m_SelectNodeList);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
        }

        /// <summary>
        /// 既存CptLink追加
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddExistGlobalLink(object sender, EventArgs e)
        {
            // The result flag only chains the steps; failures surface only through the message
            // boxes shown along the way.
            bool bResult = true;

            try
            {
                CptLinkGroup cptLink = null;

                LocalDatabase localDB = m_Device.Parent as LocalDatabase;
                if (null == localDB)
                {
                    bResult = false;
                }

                //show系の場合は実行不可
                GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                if (bResult && true == Utility.isShowSetup(globalDB.Application))
                {
                    MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Gang Edit Group", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    bResult = false;
                }

                if (bResult)
                {
                    ToolStripMenuItem selectedMenu = sender as ToolStripMenuItem;
                    // The group is chosen by comparing each group's Label with the clicked
                    // caption.
                    foreach (CptLinkGroup cptLinkGrp in localDB.CptLinkGroups)
                    {
                        if (cptLinkGrp.Label == selectedMenu.Text)
                        {
                            cptLink = cptLinkGrp;
                            break;
                        }
                    }
                    if (null == cptLink)
                    {
                        // A caption that matches no group ends the action without a message.
                        bResult = false;
                    }
                }

                if (bResult)
                {
                    // Passing the existing group enables the duplicate check, so units already in
                    // it are not sent again.
                    bResult = AddGlobalLinkItems(m_Device.ID, cptLink.ID, cptLink, m_SelectNodeList);
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
        }

        /// <summary>
        /// CptLinkアイテム登録
        /// </summary>
        /// <param name="devUID">デバイスUID</param>
        /// <param name="cptLinkUID">CptLink UID</param>
        /// <param name="cptLink">CptLink(パラメータグループ)</param>
        /// <param name="selectedItems">所属情報</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool AddGlobalLinkItems(Guid devUID, Guid cptLinkUID, CptLinkGroup cptLink, List<TreeNode> selectedItems)
        {
            // Returns false for a missing database, a null selection, a missing SequenceManager, a
            // failed registration or any exception.
            bool bResult = true;

            try
            {
                LocalDatabase localDB = m_Device.Parent as LocalDatabase;
                if (null == localDB)
                {
                    bResult = false;
                }

                if (bResult && null == selectedItems)
                {
                    bResult = false;
                }

                if (bResult)
                {
                    // Units are taken from selected unit nodes and from child units of selected
                    // blocks. Parameter nodes are not mapped to their unit here, unlike in
                    // CanAddExistCptLink.
                    List<DiagramObject> listCpt = new List<DiagramObject>();
                    foreach (TreeNode selectedNode in selectedItems)
                    {
                        List<DiagramObject> listCptInner = new List<DiagramObject>();
                        if (m_node2Cpt.ContainsKey(selectedNode))
                        {
                            listCptInner.Add(m_node2Cpt[selectedNode]);
                        }
                        else if (m_node2UserBlock.ContainsKey(selectedNode))
                        {
                            foreach (TreeNode cptChild in selectedNode.Nodes)
                            {
                                if (m_node2Cpt.ContainsKey(cptChild))
                                {
                                    listCptInner.Add(m_node2Cpt[cptChild]);
                                }
                            }
                        }

                        foreach (DiagramObject cpt in listCptInner)
                        {
                            // A unit reached both directly and through a block is kept once, in
                            // first-seen order.
                            if (!(listCpt.Contains(cpt)))
                            {
                                listCpt.Add(cpt);
                            }
                        }
                    }

                    List<object> list = new List<object>();
                    foreach (DiagramObject cpt in listCpt)
                    {
                        DiagramNodeInfo nodeinfo = cpt.NodeInfo as DiagramNodeInfo;
                        // Only units whose category has the 0x00040000 bit are sent.
                        if ((nodeinfo.Node.Category.Assign & 0x00040000) == 0x00040000)
                        {
                            // 0x0200 is 512, the same number that begins the string addresses
                            // elsewhere in this control, here sent as an int.
                            int addr = 0x0200;

                            if (cptLink != null)
                            {
                                // The lookup key is group ID, device ID, 512 and unit No joined by
                                // "/", with both GUIDs in braces format. A unit already in the
                                // group is skipped.
                                string cptinfo = cptLink.ID.ToString("B") + "/" + devUID.ToString("B") + "/" + addr.ToString() + "/" + cpt.No.ToString();

                                object datainfo = cptLink.Items.FindInfo(cptinfo);
                                if (null != datainfo)
                                {
                                    continue;
                                }
                            }

                            Dictionary<string, object> item = new Dictionary<string, object>();
                            item.Add("_venueNo", localDB.SystemNo);
                            item.Add("CptLinkUID", cptLinkUID.ToString("B"));
                            item.Add("devUID", devUID.ToString("B"));
                            item.Add("prmAddr", addr);
                            item.Add("cptNo", cpt.No);
                            // The item's type comes from Utility.getComponentLinkGroup for the
                            // unit's component.
                            item.Add("type", Utility.getComponentLinkGroup(nodeinfo.Node.Component));

                            list.Add(item);
                        }
                    }

                    // When no unit qualifies nothing is sent, and the method still returns true.
                    if (0 < list.Count())
                    {
                        SequenceManager seqManager = null;
                        if (bResult)
                        {
                            // These items go through the SequenceManager held by the local
                            // database instead of ConnecterInterface.
                            seqManager = localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                            if (null == seqManager)
                            {
                                bResult = false;
                            }
                        }

                        if (bResult)
                        {
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("list", list);
                            // All qualifying units are registered in one ResistLocal call under
                            // "list".
                            bResult = seqManager.ResistLocal("cmd_CptLinkItemsAdd", param);
                        }
                    }
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion


        /// <summary>
        /// TreeNode追加
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool addComponentTreeNode(DiagramObject diagramObject)
        {
            // A null object is refused before any handler is attached.
            if (null == diagramObject)
            {
                return false;
            }

            //新規登録：通知の重複登録を防止するため、まず一旦削除
            diagramObject.SetNotify -= new SetEventHandler(notifyComponentSeted);
            // The removal just before means that adding one object twice, for example from a set
            // notice for an unregistered object, still leaves a single handler.
            diagramObject.SetNotify += new SetEventHandler(notifyComponentSeted);

            bool bResult = true;
            // Type 0 is a unit and 1 a user block. Any other Type returns false but keeps the
            // SetNotify subscription made above.
            switch (diagramObject.Type)
            {
                case 0:     //Cpt
                    bResult = addComponentTreeNodeTypeCpt(diagramObject);
                    break;
                case 1:     //UserBlock
                    bResult = addComponentTreeNodeTypeUserBlock(diagramObject);
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// TreeNode（Cpt）追加
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool addComponentTreeNodeTypeCpt(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            // Rejects objects that are not units, so the method can be called safely only through
            // the Type switch.
            if (0 != diagramObject.Type)
            {
                return false;
            }

            // Without a DiagramNodeInfo no parameters can be read, so nothing is added.
            if (!(diagramObject.NodeInfo is DiagramNodeInfo))
            {
                return false;
            }

            // The node text is the object's display label, which the update path compares later to
            // detect renames.
            string label = diagramObject.GetDisplayLabel();

            List<TreeNode> prmNodeList = new List<TreeNode>();
            DiagramNodeInfo nodeInfo = diagramObject.NodeInfo as DiagramNodeInfo;

            // One child node is created per parameter, with the parameter's Name and the parameter
            // tag, and each is registered in m_node2Prm before the unit node exists.
            foreach (Parameter param in nodeInfo.Node.Component.Parameters)
            {
                TreeNode prmNode = new TreeNode(param.Name);
                prmNode.Tag = TREENODE_TYPE_PRM;

                prmNodeList.Add(prmNode);
                m_node2Prm.Add(prmNode, param);
            }
            // The parameter nodes become children of the new unit node at construction, in the
            // component's parameter order.
            TreeNode cptNode = new TreeNode(label, prmNodeList.ToArray());
            cptNode.Tag = TREENODE_TYPE_CPT;

            // The unit is registered before it is placed, so even a unit that finds no tree parent
            // stays mapped.
            m_node2Cpt.Add(cptNode, diagramObject);

            // A unit whose diagram node's GoObject parent is not a DiagramUserBlockNode goes to
            // the top level at its sorted position.
            if (!(((Northwoods.Go.GoObject)(nodeInfo.Node)).Parent is DiagramUserBlockNode))
            {
                m_TopLevelNodes.Add(cptNode, diagramObject);

                //順序を加味して追加する
                SortForAddTopLevelNodes(cptNode);
            }
            else
            {
                // A unit inside a block is recorded as second level even when no tree parent is
                // found for it, so later moves of the block can find it.
                m_SecondLevelNodes.Add(cptNode, diagramObject);

                TreeNode subNode = null;
                // The block's tree node is found by comparing the block node with the unit's
                // GoObject parent by reference.
                foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2UserBlock)
                {
                    DiagramUserBlockNodeInfo blockNodeInfo = pair.Value.NodeInfo as DiagramUserBlockNodeInfo;
                    if ((object)blockNodeInfo.Node == (object)((Northwoods.Go.GoObject)(nodeInfo.Node)).Parent)
                    {
                        // A protected block gets no child nodes, so the unit stays out of the
                        // visible tree until unlocking inserts it in
                        // setComponentTreeNodeTypeUserBlock.
                        if (blockNodeInfo.Protect)
                        {
                            break;
                        }
                        subNode = pair.Key;
                        break;
                    }
                }
                // When the block has no tree node yet, or is protected, the unit is not placed in
                // the tree.
                if (null != subNode)
                {
                    //順序を加味して追加する
                    SortForAddSecondLevelNodes(subNode, cptNode);
                }
            }

            // Returns true once the unit has been mapped, whether or not it could be placed in the
            // tree.
            return true;
        }

        /// <summary>
        /// TreeNode（UserBlock）追加
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool addComponentTreeNodeTypeUserBlock(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            // Only user block objects are accepted here.
            if (1 != diagramObject.Type)
            {
                return false;
            }

            string label = diagramObject.GetDisplayLabel();

            // Block nodes start with no children; units are placed under them by the unit path or
            // by UpdateTreeForAddUserBlock.
            TreeNode blockNode = new TreeNode(label);
            if (diagramObject.NodeInfo is DiagramUserBlockNodeInfo)
            {
                // Without DiagramUserBlockNodeInfo the Tag stays unset, and the checks that need
                // the unlock tag then treat the block as not unlocked.
                blockNode.Tag = (diagramObject.NodeInfo as DiagramUserBlockNodeInfo).Protect ? TREENODE_TYPE_USERBLOCK_LOCK : TREENODE_TYPE_USERBLOCK_UNLOCK;
            }

            // Blocks are always registered at top level, since only units are nested under blocks.
            m_node2UserBlock.Add(blockNode, diagramObject);

            // The block is also listed among the top-level entries so the sort helper can find its
            // index.
            m_TopLevelNodes.Add(blockNode, diagramObject);

            //順序を加味して追加する
            SortForAddTopLevelNodes(blockNode);

            return true;
        }

        /// <summary>
        /// TreeNode削除
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool delComponentTreeNode(DiagramObject diagramObject)
        {
            bool bResult = true;
            // Routed by Type like the add path; unknown types return false.
            switch (diagramObject.Type)
            {
                case 0:     //Cpt
                    bResult = delComponentTreeNodeTypeCpt(diagramObject);
                    break;
                case 1:     //UserBlock
                    bResult = delComponentTreeNodeTypeUserBlock(diagramObject);
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// TreeNode（Cpt）削除
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool delComponentTreeNodeTypeCpt(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            // Only unit objects are handled here.
            if (0 != diagramObject.Type)
            {
                return false;
            }

            //逆引き
            TreeNode CptNode = null;
            // The reverse lookup is a linear scan over m_node2Cpt using ==, and the first match
            // wins.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2Cpt)
            {
                if (pair.Value == diagramObject)
                {
                    CptNode = pair.Key;
                    break;
                }
            }

            // An object that was never mapped, or was already removed, returns false.
            if (null == CptNode)
            {
                return false;
            }

            // The unit's mapping is dropped first; the level dictionaries and the tree are updated
            // next.
            m_node2Cpt.Remove(CptNode);

            // The node is detached either from the control or from its block node, depending on
            // which level dictionary holds it.
            if (m_TopLevelNodes.ContainsKey(CptNode))
            {
                m_TopLevelNodes.Remove(CptNode);
                this.Nodes.Remove(CptNode);
            }
            else if (m_SecondLevelNodes.ContainsKey(CptNode))
            {
                m_SecondLevelNodes.Remove(CptNode);
                if (null != CptNode.Parent)
                {
                    // The node is removed from its parent only when it is actually among that
                    // parent's children.
                    if (CptNode.Parent.Nodes.Contains(CptNode))
                    {
                        CptNode.Parent.Nodes.Remove(CptNode);
                    }
                }
            }

            // Parameter mappings are removed through the child nodes still attached to the unit
            // node.
            foreach (TreeNode node in CptNode.Nodes)
            {
                if (m_node2Prm.ContainsKey(node))
                {
                    m_node2Prm.Remove(node);
                }
            }
            // Detaching the set handler ends updates for an object that no longer has a node.
            diagramObject.SetNotify -= new SetEventHandler(notifyComponentSeted);

            return true;
        }

        /// <summary>
        /// TreeNode（UserBlock）削除
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool delComponentTreeNodeTypeUserBlock(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            if (1 != diagramObject.Type)
            {
                // Only user block objects are handled here.
                return false;
            }

            //逆引き
            TreeNode userblockNode = null;
            // Linear reverse lookup over the block mappings; the first match is used.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2UserBlock)
            {
                if (pair.Value == diagramObject)
                {
                    userblockNode = pair.Key;
                    break;
                }
            }

            if (null == userblockNode)
            {
                return false;
            }

            m_node2UserBlock.Remove(userblockNode);
            // Nodes.Remove detaches the block node together with any child nodes still under it;
            // the child units' dictionary entries are not touched here.
            Nodes.Remove(userblockNode);

            if (m_TopLevelNodes.ContainsKey(userblockNode))
            {
                m_TopLevelNodes.Remove(userblockNode);
            }
            // The set handler is detached, so later notices for this block are ignored.
            diagramObject.SetNotify -= new SetEventHandler(notifyComponentSeted);

            return true;
        }

        /// <summary>
        /// TreeNode更新
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool setComponentTreeNode(DiagramObject diagramObject)
        {
            bool bResult = true;
            // Routed by Type; unknown types return false.
            switch (diagramObject.Type)
            {
                case 0:     //Cpt
                    bResult = setComponentTreeNodeTypeCpt(diagramObject);
                    break;
                case 1:     //UserBlock
                    bResult = setComponentTreeNodeTypeUserBlock(diagramObject);
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// TreeNode（Cpt）更新
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool setComponentTreeNodeTypeCpt(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            // Only unit objects are handled here.
            if (0 != diagramObject.Type)
            {
                return false;
            }

            //逆引き
            TreeNode CptNode = null;
            // Same linear reverse lookup as the delete path.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2Cpt)
            {
                if (pair.Value == diagramObject)
                {
                    CptNode = pair.Key;
                    break;
                }
            }

            if (null != CptNode)
            {
                string cptLabel = diagramObject.GetDisplayLabel();
                // Only a changed label causes work. The node is taken out and put back through the
                // sort helper, so its position is worked out again under its new text.
                if (CptNode.Text != cptLabel)                //Labelが変更された場合
                {                   
                    if (m_TopLevelNodes.ContainsKey(CptNode))
                    {
                        // The node has to be detached first, because WinForms refuses to insert a
                        // TreeNode that is already in a tree.
                        this.Nodes.Remove(CptNode);

                        CptNode.Text = cptLabel;

                        //順序を加味して追加する
                        this.SortForAddTopLevelNodes(CptNode);
                    }
                    else if (null != CptNode.Parent)
                    {
                        // A unit whose label changed while it had no tree parent is left as it is,
                        // except for the check on its level.
                        if (m_SecondLevelNodes.ContainsKey(CptNode))
                        {
                            TreeNode subNode = CptNode.Parent;
                            // The unit is detached from its block before it is renamed and put
                            // back at its new sorted index among the block's children.
                            subNode.Nodes.Remove(CptNode);

                            CptNode.Text = cptLabel;

                            //順序を加味して追加する
                            this.SortForAddSecondLevelNodes(subNode, CptNode);
                        }
                    }
                }
            }
            else
            {
                //通知で設定されたのに登録されていない場合は新規登録する
                return addComponentTreeNode(diagramObject);
            }

            // Also true when the label did not change and nothing was done.
            return true;
        }

        /// <summary>
        /// TreeNode（UserBlock）更新
        /// </summary>
        /// <param name="diagramObject"></param>
        private bool setComponentTreeNodeTypeUserBlock(DiagramObject diagramObject)
        {
            if (null == diagramObject)
            {
                return false;
            }

            // Only user block objects are handled here.
            if (1 != diagramObject.Type)
            {
                return false;
            }

            //逆引き
            TreeNode userblockNode = null;
            // Same linear reverse lookup over the block mappings.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2UserBlock)
            {
                if (pair.Value == diagramObject)
                {
                    userblockNode = pair.Key;
                    break;
                }
            }

            if (null != userblockNode)
            {
                //Labelが変更された場合
                string label = diagramObject.GetDisplayLabel();
                // A rename re-sorts the block among the top-level nodes.
                if (userblockNode.Text != label)
                {
                    //親ノードがTreeに保持されている前提
                    Nodes.Remove(userblockNode);

                    // The text is changed while the node is detached, then the sort helper puts it
                    // back.
                    userblockNode.Text = label;

                    //順序を加味して追加する
                    SortForAddTopLevelNodes(userblockNode);
                }

                //ロック状態が変更された場合
                bool bProtectStateChanged = false;
                // The tag is worked out again from Protect and compared with the current Tag. A
                // missing or different tag counts as a change of lock state.
                DiagramUserBlockNodeInfo nodeInfo = diagramObject.NodeInfo as DiagramUserBlockNodeInfo;
                string tag = (nodeInfo.Protect) ? TREENODE_TYPE_USERBLOCK_LOCK : TREENODE_TYPE_USERBLOCK_UNLOCK;
                if (!(userblockNode.Tag is string))
                {
                    userblockNode.Tag = tag;
                    bProtectStateChanged = true;
                }
                else
                {
                    if (userblockNode.Tag.ToString() != tag)
                    {
                        userblockNode.Tag = tag;
                        bProtectStateChanged = true;
                    }
                }

                // Nothing below runs when the lock state is unchanged.
                if (bProtectStateChanged)
                {
                    //更新許容時とその他とで処理分ける
                    if (Designer.Common.ControllUpdater.UpdatePermit)
                    {
                        // The child nodes are reshaped only when ControllUpdater.UpdatePermit is
                        // true; otherwise the tag changes but the children stay as they were.
                        if (nodeInfo.Protect)
                        {
                            // Locking collapses the block, drops its children from the selection
                            // and then clears them. The units keep their m_node2Cpt and
                            // m_SecondLevelNodes entries, so unlocking can find them again.
                            userblockNode.Collapse();
                            foreach (TreeNode node in userblockNode.Nodes)
                            {
                                m_SelectNodeList.Remove(node);
                            }
                            userblockNode.Nodes.Clear();
                        }
                        else
                        {
                            // Unlocking puts back every mapped unit whose diagram node is among
                            // the block's contained objects, each at its sorted index.
                            foreach (GoObject child in nodeInfo.Node.GetInObjects())
                            {
                                foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2Cpt)
                                {
                                    if (pair.Value.NodeInfo is DiagramNodeInfo)
                                    {
                                        DiagramNodeInfo di = pair.Value.NodeInfo as DiagramNodeInfo;
                                        if (di.Node == child)
                                        {
                                            SortForAddSecondLevelNodes(userblockNode, pair.Key);
                                        }
                                    }
                                }
                            }
                        }
                        //強制的にTreeNodeの再描画
                        using (Graphics g = this.CreateGraphics())
                        {
                            // The block node is redrawn so its icon follows the new tag at once.
                            OnDrawNode(new DrawTreeNodeEventArgs(g, userblockNode, userblockNode.Bounds, TreeNodeStates.Default));
                        }
                    }
                }
            }
            else
            {
                //通知で設定されたのに登録されていない場合は新規登録する
                return addComponentTreeNode(diagramObject);
            }

            return true;
        }

        /// <summary>
        /// UserBlock追加時にTreeNode情報の更新
        /// </summary>
        /// <param name="block"></param>
        public void UpdateTreeForAddUserBlock(DiagramUserBlockNode block)
        {
            TreeNode userblockNode = null;
            // The scan does not stop at the first match, so the last matching block node is the
            // one used.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2UserBlock)
            {
                if ((pair.Value.NodeInfo as DiagramUserBlockNodeInfo).Node == block)
                {
                    userblockNode = pair.Key;
                }
            }
            if (null == userblockNode)
            {
                // A block that has no tree node leaves the tree unchanged.
                return;
            }

            foreach (GoObject child in block.GetInObjects())
            {
                foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2Cpt)
                {
                    if (pair.Value.NodeInfo is DiagramNodeInfo)
                    {
                        DiagramNodeInfo di = pair.Value.NodeInfo as DiagramNodeInfo;
                        // Only units not yet attached to any parent node are moved, so units
                        // already under a block are left alone.
                        if (di.Node == child && pair.Key.Parent == null)
                        {
                            //存在の場合は削除
                            if (m_TopLevelNodes.ContainsKey(pair.Key))
                            {
                                // The unit leaves the top-level list before it is recorded as
                                // second level.
                                m_TopLevelNodes.Remove(pair.Key);
                            }

                            if (!m_SecondLevelNodes.ContainsKey(pair.Key))
                            {
                                // Listed as second level so SortForAddSecondLevelNodes can count
                                // it among the block's children.
                                m_SecondLevelNodes.Add(pair.Key, pair.Value);
                            }
                            // The node is detached from the top level first, because WinForms
                            // cannot insert a node that is still in a tree.
                            pair.Key.Remove();
                            SortForAddSecondLevelNodes(userblockNode, pair.Key);
                            // The unit for this contained object has been found, so the inner scan
                            // stops here.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// UserBlock削除時にTreeNode情報の更新
        /// </summary>
        /// <param name="block"></param>
        public void UpdateTreeForDelUserBlock(DiagramUserBlockNode block)
        {
            // As in the add update, the last matching block node wins.
            TreeNode userblockNode = null;
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_node2UserBlock)
            {
                if ((pair.Value.NodeInfo as DiagramUserBlockNodeInfo).Node == block)
                {
                    userblockNode = pair.Key;
                }
            }
            if (null == userblockNode)
            {
                return;
            }

            //子を上位階層に移動
            List<TreeNode> list = new List<TreeNode>();
            // Children are first gathered in a list, because removing them while looping over
            // userblockNode.Nodes would change the collection being enumerated.
            foreach (TreeNode child in userblockNode.Nodes)
            {
                if (m_SecondLevelNodes.ContainsKey(child))
                {
                    m_SecondLevelNodes.Remove(child);
                }

                if (!m_TopLevelNodes.ContainsKey(child))
                {
                    // m_node2Cpt is indexed directly, so every child of the block must be a mapped
                    // unit node.
                    m_TopLevelNodes.Add(child, m_node2Cpt[child]);
                }
                list.Add(child);
            }

            foreach (TreeNode child in list)
            {
                // Each child is detached from the block and then placed at its sorted top-level
                // index.
                child.Remove();

                //順序を加味して追加する
                SortForAddTopLevelNodes(child);
            }
        }

        /// <summary>
        /// フォーカス取得時に選択対象の色変更
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Selected nodes are redrawn because OnDrawNode uses the system highlight colours only
            // while the control has focus and a grey background otherwise.
            foreach (TreeNode node in m_SelectNodeList)
            {
                // A new Graphics object is created and disposed for each node.
                using (Graphics g = this.CreateGraphics())
                {
                    OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
                }
            }
        }

        /// <summary>
        /// フォーカス喪失時に選択対象以外の色変更
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // The same repaint switches the selected nodes to the unfocused grey.
            foreach (TreeNode node in m_SelectNodeList)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
                }
            }

            //ステータスバーの修正
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            // The status bar is cleared only while it still shows the Find hint that OnMouseDown
            // sets.
            if (null != localDB)
            {
                StatusLabel labelStatus = localDB.GetControllerObject(typeof(StatusLabel)) as StatusLabel;
                if ((null != labelStatus) && (labelStatus.Text == Resources.STATUSBAR_FIND))
                {
                    labelStatus.Text = "";
                }
            }
        }

        /// <summary>
        /// キー押下時の処理
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // ModifierKeys must equal Shift exactly. Shift held together with Ctrl counts as no
            // Shift and resets the range anchor and the counter.
            if (ModifierKeys == Keys.Shift)
            {
                if (!m_isFirstShiftKey)
                {
                    // The first key press with Shift records the current node as the anchor that
                    // OnAfterSelectWithShiftKey extends the range from.
                    m_lastSelectNode = this.SelectedNode;
                    m_isFirstShiftKey = true;
                }
            }
            else
            {
                m_lastSelectNode = null;
                m_isFirstShiftKey = false;
                m_directionCountShiftKey = 0;
            }

            //方向キー （比較で記述すること）
            if (e.KeyCode == Keys.Down)      //下
            {
                // Down and Up move SelectedNode by hand and rebuild the selection in
                // OnAfterSelectKeyboard.
                OnAfterSelectKeyboard(false);
            }
            else if (e.KeyCode == Keys.Up)   //上
            {
                OnAfterSelectKeyboard(true);
            }
            else if (e.KeyCode == Keys.Left && null != SelectedNode) //左
            {
                // Left collapses the current node whether or not Shift is held.
                SelectedNode.Collapse();

                // With Shift, collapsing removes any selected children and raises the counter by
                // one per removed child, but only while the counter is below zero.
                if ((ModifierKeys == Keys.Shift) && (0 > m_directionCountShiftKey))
                {
                    foreach (TreeNode node in SelectedNode.Nodes)
                    {
                        if (m_SelectNodeList.Contains(node))
                        {
                            m_SelectNodeList.Remove(node);
                            m_directionCountShiftKey++;
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Right && null != SelectedNode) //右
            {
                // Right expands the current node whether or not Shift is held.
                SelectedNode.Expand();

                // With Shift, expanding adds every child to the selection and lowers the counter
                // once per child, but only while the counter is below zero.
                if ((ModifierKeys == Keys.Shift) && (0 > m_directionCountShiftKey))
                {
                    foreach (TreeNode node in SelectedNode.Nodes)
                    {
                        m_SelectNodeList.Add(node);
                        m_directionCountShiftKey--;
                    }
                }
            }
            //検索
            else if (e.Control && (e.KeyCode == Keys.F) && (1 == m_SelectNodeList.Count))
            {
                // Ctrl+F runs the same single-node Find as the menu item.
                Find(m_SelectNodeList[0]);
            }
            
            // Handled is set for every key after the custom handling has run.
            e.Handled = true;

            // The base handler runs after this control's own handling, so other KeyDown
            // subscribers still receive the event.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// キー押下時の処理
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Any character key selects the current SelectedNode alone and drops a
            // multi-selection.
            OnAfterSelectWithNormal(this.SelectedNode);

            e.Handled = true;
        }

        /// <summary>
        /// マウスダウン時の処理（ツリーの選択を行う処理）
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //Shift押下時の保存変数をクリア
            if ((e.Button == MouseButtons.Left) && (ModifierKeys == Keys.Shift))
            {
                // A left click with Shift sets the anchor only on the first such click, so later
                // Shift-clicks extend from the same start.
                if (!m_isFirstShiftKey)
                {
                    m_lastSelectNode = this.SelectedNode;
                    m_isFirstShiftKey = true;
                }
            }
            else
            {
                m_lastSelectNode = null;
                m_isFirstShiftKey = false;
                m_directionCountShiftKey = 0;
            }

            // node is null when the click is on empty space; the selection helpers then return
            // without changing anything.
            TreeNode node = this.GetNodeAt(e.Location);

            //複数Node選択中でない場合のみノード選択
            if (e.Button == MouseButtons.Left)
            {
                if (m_SelectNodeList.Count > 1)
                {
                    // A left press on a node inside an existing multi-selection is put off until
                    // OnMouseUp, which leaves the selection whole if ItemDrag starts before the
                    // button is released.
                    if (m_SelectNodeList.Contains(node))
                    {
                        m_isMouseDown = true;
                    }
                    else
                    {
                        SelectNodeOnMouse(e, node);
                    }
                }
                else
                {
                    SelectNodeOnMouse(e, node);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click also selects, so the context menu checks see the node under the
                // cursor.
                SelectNodeOnMouse(e, node);
            }

            //ステータスバーの修正
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            // Every mouse press sets the first StatusLabel among the controllers to the Find hint,
            // unless it already shows it.
            foreach (object obj in localDB.Controllers)
            {
                if (obj is StatusLabel)
                {
                    StatusLabel labelStatus = obj as StatusLabel;
                    if (labelStatus.Text == Resources.STATUSBAR_FIND)
                    {
                        break;
                    }
                    labelStatus.Text = Resources.STATUSBAR_FIND;
                    break;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Finishes a press that OnMouseDown put off, applying the selection at the release
            // point.
            if (m_isMouseDown)
            {
                TreeNode node = this.GetNodeAt(e.Location);
                SelectNodeOnMouse(e, node);
                m_isMouseDown = false;
            }
        }

        /// <summary>
        /// TreeNode選択
        /// </summary>
        /// <param name="e"></param>
        /// <param name="node"></param>
        private void SelectNodeOnMouse(MouseEventArgs e, TreeNode node)
        {
            // Modifier tests use exact equality, so a click with both Ctrl and Shift falls to the
            // plain branch.
            if (ModifierKeys == Keys.Control)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Ctrl toggles membership only for left clicks; a Ctrl right click changes
                    // nothing.
                    OnAfterSelectWithCtrlKey(node);
                }
            }
            else if (ModifierKeys == Keys.Shift)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Shift extends the range from the anchor to the clicked node.
                    OnAfterSelectWithShiftKey(node);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    //何もしない
                }
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    OnAfterSelectWithNormal(node);
                }
                else
                {
                    //複数Node選択時=>右クリック時のみ
                    if (!m_SelectNodeList.Contains(node))
                    {
                        // A right click on a node outside the selection selects it alone; a right
                        // click on an already selected node keeps the multi-selection, so the
                        // context menu acts on all of it.
                        OnAfterSelectWithNormal(node);
                    }
                    else
                    {
                        //何もしない
                    }
                }
            }
        }

        /// <summary>
        /// ちらつき防止のFormプロパティ取得
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                //ただし、ダブルバッファリング処理されているのを利用してので、
                //縦スクロールバーが描画されないなどの副作用に注意
                System.Windows.Forms.CreateParams baseParams = base.CreateParams;
                // 0x02000000 is the Win32 WS_EX_COMPOSITED extended style, which paints the window
                // and its children from bottom to top with double buffering.
                baseParams.ExStyle |= 0x02000000;

                return baseParams;
            }
        }

        /// <summary>
        /// Node描画
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // This draws with the Graphics from the event, so the same method serves real paint
            // events and the forced repaints made through CreateGraphics.
            Graphics g = e.Graphics;
            Image typeImage = null;

            TreeNode node = e.Node;
            RectangleF rect = node.Bounds;

            // Text is drawn on one line, left-aligned and centred vertically, without trimming.
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            sf.Trimming = StringTrimming.None;

            // Units and blocks get an icon drawn at the start of the text bounds, and the text is
            // moved right by the icon width; parameter nodes have no icon.
            if (m_node2Cpt.ContainsKey(node) || m_node2UserBlock.ContainsKey(node))
            {
                if (m_node2Cpt.ContainsKey(node))
                {
                    // The resource image is disposed at the end of the method.
                    typeImage = Resources.TREE_COMPONENT;
                }
                else if (node.Tag is string)
                {
                    if (node.Tag.ToString() == TREENODE_TYPE_USERBLOCK_LOCK)
                    {
                        typeImage = Resources.TREE_OBJGROUP_PROTECT;
                    }
                    else
                    {
                        typeImage = Resources.TREE_OBJGROUP;
                    }
                }

                // The cleared area is widened by the icon width because the text is moved right by
                // that much below.
                RectangleF eraseRect = new RectangleF(rect.X, rect.Y, rect.Width + typeImage.Width, rect.Height);
                using (SolidBrush brush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(brush, eraseRect);
                }

                g.DrawImage(typeImage, rect.X, rect.Y, typeImage.Width, typeImage.Height);
                // From here rect covers only the text area to the right of the icon.
                rect.X += typeImage.Width;

                // Selection colours come from m_SelectNodeList, not from the control's own
                // selection state.
                if (m_SelectNodeList.Contains(node))
                {
                    Color highlightBackColor = Color.Empty;
                    Color highlightForeColor = Color.Empty;

                    if (this.Focused)
                    {
                        // With focus, selected nodes use the system highlight colours.
                        highlightBackColor = SystemColors.Highlight;
                        highlightForeColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        // Without focus, selected nodes use a fixed grey of RGB 180, 180, 180 with
                        // the normal text colour.
                        highlightBackColor = Color.FromArgb(180, 180, 180);
                        highlightForeColor = this.ForeColor;
                    }

                    using (SolidBrush brush = new SolidBrush(highlightBackColor))
                    {
                        g.FillRectangle(brush, rect);
                    }

                    using (SolidBrush brush = new SolidBrush(highlightForeColor))
                    {
                        g.DrawString(node.Text, this.Font, brush, rect, sf);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(this.BackColor))
                    {
                        g.FillRectangle(brush, rect);
                    }

                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        g.DrawString(node.Text, this.Font, brush, rect, sf);
                    }
                }
            }
            else
            {
                // Parameter nodes clear only their text bounds before drawing, since they have no
                // icon.
                using (SolidBrush brush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(brush, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
                }

                if (m_SelectNodeList.Contains(node))
                {
                    Color highlightBackColor = Color.Empty;
                    Color highlightForeColor = Color.Empty;

                    if (this.Focused)
                    {
                        highlightBackColor = SystemColors.Highlight;
                        highlightForeColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        highlightBackColor = Color.FromArgb(180, 180, 180);
                        highlightForeColor = this.ForeColor;
                    }

                    using (SolidBrush brush = new SolidBrush(highlightBackColor))
                    {
                        g.FillRectangle(brush, rect);
                    }

                    using (SolidBrush brush = new SolidBrush(highlightForeColor))
                    {
                        g.DrawString(node.Text, this.Font, brush, rect, sf);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(this.BackColor))
                    {
                        g.FillRectangle(brush, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
                    }

                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        g.DrawString(node.Text, this.Font, brush, rect, sf);
                    }
                }
            }

            // Only the icon image and the string format are disposed here; the brushes are
            // released by their using blocks.
            if (typeImage != null)
            {
                typeImage.Dispose();
            }
            sf.Dispose();
        }


        #region ユーティリティ

        /// <summary>
        /// ドラッグ用文字列作成
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private string createDragString( TreeNode n )
        {
            // Returns an empty string when the conversion fails, which cancels the drag in
            // prmTreeView_ItemDrag.
            string s = "";
            try
            {
                List<Dictionary<string, object>> prmList = new List<Dictionary<string, object>>();
                List<DiagramNodeInfo> cptList = new List<DiagramNodeInfo>();
                // The drag covers the whole selection, split into a parameter list and a unit
                // list.
                foreach (TreeNode selectedNode in m_SelectNodeList)
                {
                    if (m_node2Prm.ContainsKey(selectedNode))
                    {                        
                        //1要素=(cptID,Prm,CptLabel)
                        DiagramNodeInfo cptInfo = m_node2Cpt[selectedNode.Parent].NodeInfo as DiagramNodeInfo;
                        // Each selected parameter becomes a dictionary with its unit's info ID,
                        // the Parameter itself and the unit label; its parent must be a mapped
                        // unit node.
                        Parameter param = m_node2Prm[selectedNode];
                        prmList.Add(new Dictionary<string, object>() { { "cptId", cptInfo.ID }, 
                                                                       { "parameter", param }, 
                                                                       { "cptLabel", cptInfo.Label }
                        });
                    }
                    else if (m_node2Cpt.ContainsKey(selectedNode))
                    {
                        DiagramNodeInfo cptInfo = m_node2Cpt[selectedNode].NodeInfo as DiagramNodeInfo;
                        // A unit selected both directly and through a block is listed once.
                        if (!cptList.Contains(cptInfo))
                        {
                            cptList.Add(cptInfo);
                        }
                    }
                    else if (m_node2UserBlock.ContainsKey(selectedNode))
                    {
                        // Only unlocked blocks add their child units.
                        if (selectedNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                        {
                            foreach (TreeNode cptNode in selectedNode.Nodes)
                            {
                                if (m_node2Cpt.ContainsKey(cptNode))
                                {
                                    DiagramObject cpt = m_node2Cpt[cptNode];
                                    DiagramNodeInfo cptInfo = cpt.NodeInfo as DiagramNodeInfo;
                                    if (!cptList.Contains(cptInfo))
                                    {
                                        cptList.Add(cptInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                // DragDataConverter.cnv writes the result into s through ref, with this control's
                // class name as the source argument.
                DragDataConverter.cnv(ref s, prmList, cptList, m_Device, "ParametersTreeView");                
            }
            catch (Exception)
            {
                // Any failure gives an empty string instead of passing the exception on.
                s = "";
            }
            return s;
        }

        /// <summary>
        /// 通常選択
        /// </summary>
        /// <param name="node"></param>
        private bool OnAfterSelectWithNormal(TreeNode node)
        {
            // A null node is refused and the selection is left unchanged.
            if (null == node)
            {
                return false;
            }
            // Clearing first also repaints each old selected node as unselected.
            DeselectAllNode();

            m_SelectNodeList.Add(node);
            // SelectedNode follows the single selection, so keyboard moves start from here.
            SelectedNode = node;

            using (Graphics g = this.CreateGraphics())
            {
                // Only the newly selected node needs repainting here, since DeselectAllNode
                // already redrew the old ones.
                OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
            }

            return true;
        }

        /// <summary>
        /// Ctrl押下時の複数選択
        /// </summary>
        /// <param name="node"></param>
        private bool OnAfterSelectWithCtrlKey(TreeNode node)
        {
            if (null == node)
            {
                return false;
            }

            // Ctrl-click toggles membership, except that the last selected node cannot be removed,
            // so the selection never becomes empty this way.
            if (!m_SelectNodeList.Contains(node))
            {
                m_SelectNodeList.Add(node);
                // SelectedNode moves only when a node is added.
                SelectedNode = node;
            }
            else if (1 < m_SelectNodeList.Count)
            {
                m_SelectNodeList.Remove(node);
            }

            // The clicked node is redrawn in both cases to show its new state.
            using (Graphics g = this.CreateGraphics())
            {
                OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
            }
            return true;
        }

        /// <summary>
        /// Shiftキー押下時の複数選択
        /// </summary>
        /// <param name="node"></param>
        private bool OnAfterSelectWithShiftKey(TreeNode node)
        {
            if (null == node)
            {
                return false;
            }

            //初回の場合
            if (null == m_lastSelectNode)
            {
                //先頭に自動で選択
                SelectedNode = this.Nodes[0];
                // Without an anchor, the first top-level node becomes the anchor. Nodes[0] is
                // indexed directly, so the tree must not be empty.
                m_lastSelectNode = SelectedNode;
            }

            // The range is rebuilt from scratch on each Shift selection.
            DeselectAllNode();

            //選択されたExpandしているTreeNodeのリストを作成
            List<TreeNode> nodeList = new List<TreeNode>();
            // The range follows visible order: nodes inside collapsed branches are not in the list
            // and cannot be selected this way.
            childNodes(ref nodeList, this.Nodes);
            if (0 >= nodeList.Count)
            {
                // With no nodes at all the selection stays empty and true is returned.
                return true;
            }
            //Expandしていない場合は、無視される

            //選択開始Index
            int startPos;
            // startPos becomes the anchor's position in the visible list.
            for (startPos = 0; startPos < nodeList.Count; startPos++)
            {
                if (nodeList[startPos] == m_lastSelectNode)
                {
                    break;
                }
            }

            //選択終了Index
            int selectionLength;
            // selectionLength is the clicked node's position in the same list, not a count.
            for (selectionLength = 0; selectionLength < nodeList.Count; selectionLength++)
                if (nodeList[selectionLength] == node)
                    break;

            //選択開始Indexが終了Indexより大きい場合
            if (startPos > selectionLength)
            {
                // Example: an anchor at position 5 and a clicked node at position 2 select
                // positions 2 to 5; equal positions select only that one node.
                for (int i = selectionLength; i <= startPos; i++)
                {
                    if (!m_SelectNodeList.Contains(nodeList[i]))
                    {
                        m_SelectNodeList.Add(nodeList[i]);
                    }
                }
            }
            //選択開始Indexが終了Indexより小さい場合
            else if (startPos < selectionLength)
            {
                // The forward case includes both ends, e.g. 2 to 5 selects four nodes.
                for (int i = startPos; i <= selectionLength; i++)
                {
                    if (!m_SelectNodeList.Contains(nodeList[i]))
                    {
                        m_SelectNodeList.Add(nodeList[i]);
                    }
                }
            }
            else
            {
                if (!m_SelectNodeList.Contains(nodeList[startPos]))
                {
                    m_SelectNodeList.Add(nodeList[startPos]);
                }
            }

            nodeList = null;

            //選択ノードを再描画
            foreach (TreeNode selectedNode in m_SelectNodeList)
            {
                // Every node in the new range is redrawn, each with its own Graphics object.
                using (Graphics g = this.CreateGraphics())
                {
                    OnDrawNode(new DrawTreeNodeEventArgs(g, selectedNode, selectedNode.Bounds, TreeNodeStates.Default));
                }
            }
            return true;
        }

        /// <summary>
        /// 直近の子ノード選択
        /// </summary>
        /// <param name="node"></param>
        private void SelectLastChildNode(TreeNode node)
        {
            if (null == node)
            {
                return;
            }

            // Goes down through expanded nodes along their last child and stops at the last
            // visible node, which is the node shown just above the next sibling.
            if (!node.IsExpanded)
            {
                SelectedNode = node;
            }
            else
            {
                if (node.Nodes.Count > 0)
                {
                    SelectLastChildNode(node.Nodes[node.Nodes.Count - 1]);
                }
                else
                {
                    SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// 親からの直近次ノード選択
        /// </summary>
        /// <param name="node"></param>
        private void SelectParentNextNode(TreeNode node)
        {
            if (null == node)
            {
                return;
            }

            // Climbs until an ancestor has a next sibling. At the top level with none left,
            // SelectedNode stays as it was.
            TreeNode parentNode = node.Parent;
            if (null != parentNode)
            {
                TreeNode nextNode = parentNode.NextNode;
                if (nextNode != null)
                {
                    SelectedNode = nextNode;
                }
                else
                {
                    SelectParentNextNode(parentNode);
                }
            }
        }

        /// <summary>
        /// キーボード操作での選択
        /// </summary>
        /// <param name="up"></param>
        private void OnAfterSelectKeyboard(bool up)
        {
            // With no current node, Up goes to the last visible node of the tree and Down to the
            // first top-level node.
            if (null == this.SelectedNode)
            {
                if (true == up)
                {
                    if (this.Nodes.Count > 0)
                    {
                        //LastNode
                        TreeNode lastNode = Nodes[Nodes.Count - 1];
                        if (!lastNode.IsExpanded)
                        {
                            SelectedNode = lastNode;
                        }
                        else
                        {
                            if (lastNode.Nodes.Count > 0)
                            {
                                SelectLastChildNode(lastNode.Nodes[lastNode.Nodes.Count - 1]);
                            }
                            else
                            {
                                SelectedNode = lastNode;
                            }
                        }
                    }
                }
                else
                {
                    if (this.Nodes.Count > 0)
                    {
                        SelectedNode = Nodes[0];
                    }
                }
            }
            else 
            {
                if (true == up) //上下
                {
                    //親の直前のノード
                    TreeNode prevNode = SelectedNode.PrevNode;
                    if (null == prevNode)
                    {
                        //親ノード
                        prevNode = SelectedNode.Parent;
                        if (null != prevNode)
                        {
                            SelectedNode = prevNode;
                        }
                    }
                    else
                    {
                        if (!prevNode.IsExpanded)
                        {
                            SelectedNode = prevNode;
                        }
                        else
                        {
                            if (prevNode.Nodes.Count > 0)
                            {
                                SelectLastChildNode(prevNode.Nodes[prevNode.Nodes.Count - 1]);
                            }
                            else
                            {
                                SelectedNode = prevNode;
                            }
                        }
                    }
                }
                else
                {
                    // Down goes into the first child of an expanded node, otherwise to the next
                    // sibling, otherwise to the next sibling of the nearest ancestor that has one.
                    if (!SelectedNode.IsExpanded)
                    {
                        //親の次のノード
                        TreeNode nextNode = SelectedNode.NextNode;
                        if (null != nextNode)
                        {
                            SelectedNode = nextNode;
                        }
                        else
                        {
                            SelectParentNextNode(SelectedNode);
                        }
                    }
                    else
                    {
                        // An expanded node without children leaves SelectedNode unchanged.
                        if (SelectedNode.Nodes.Count > 0)
                        {
                            SelectedNode = SelectedNode.Nodes[0];
                        }
                    }
                }
            }

            // Without Shift the selection is reset to the new SelectedNode alone; with Shift the
            // range from the anchor to it is rebuilt.
            if (ModifierKeys != Keys.Shift)
            {
                m_directionCountShiftKey = 0;
                DeselectAllNode();

                // SelectedNode can still be null on an empty tree, in which case null is added.
                if (!m_SelectNodeList.Contains(SelectedNode))
                {
                    m_SelectNodeList.Add(SelectedNode);
                }

                foreach (TreeNode selectedNode in m_SelectNodeList)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        OnDrawNode(new DrawTreeNodeEventArgs(g, selectedNode, selectedNode.Bounds, TreeNodeStates.Default));
                    }
                }
            }
            else
            {
                OnAfterSelectWithShiftKey(SelectedNode);
            }
        }

        /// <summary>
        /// 全ノードの選択解除
        /// </summary>
        private void DeselectAllNode()
        {
            //コレクションが列挙処理中に変更されたエラー回避
            TreeNode[] selectedNodes = new TreeNode[m_SelectNodeList.Count];
            // The list is copied to an array first, so items can be removed while the copy is
            // looped over.
            m_SelectNodeList.CopyTo(selectedNodes, 0);

            foreach (TreeNode node in selectedNodes)
            {
                m_SelectNodeList.Remove(node);

                // Each node is repainted after its removal, so it is drawn unselected.
                using (Graphics g = this.CreateGraphics())
                {
                    OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
                }
            }

            selectedNodes = null;
        }

        /// <summary>
        /// 対象ノードの選択解除
        /// </summary>
        private void DeselectNode(TreeNode node)
        {
            if (null == node)
            {
                return;
            }

            // Nodes not in the selection are ignored, so nothing is repainted for them.
            if (!m_SelectNodeList.Contains(node))
            {
                return;
            }

            m_SelectNodeList.Remove(node);

            using (Graphics g = this.CreateGraphics())
            {
                OnDrawNode(new DrawTreeNodeEventArgs(g, node, node.Bounds, TreeNodeStates.Default));
            }
        }

        /// <summary>
        ///指定Node以下のNode一覧取得（ノードコンテナの展開されている場合を考慮）
        /// </summary>
        /// <param name="list"></param>
        /// <param name="collection"></param>
        private void childNodes(ref List<TreeNode> list, TreeNodeCollection collection)
        {
            foreach (TreeNode child in collection)
            {
                // Pre-order walk that goes into expanded nodes only, giving the order in which
                // nodes appear on screen.
                list.Add(child);

                if (0 < child.Nodes.Count && child.IsExpanded)
                {
                    childNodes(ref list, child.Nodes);
                }
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="treeNode">指定するTreeNode</param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool Find(TreeNode treeNode)
        {
            LocalDatabase localDB = m_Device.Parent as LocalDatabase;
            DeviceTabControl tabControl = null;
            // The first DeviceTabControl among the database's controllers receives the find
            // request.
            foreach (object obj in localDB.Controllers)
            {
                if (obj is DeviceTabControl)
                {
                    tabControl = obj as DeviceTabControl;
                    break;
                }
            }

            if (m_node2Cpt.ContainsKey(treeNode))
            {
                DiagramNodeInfo node = m_node2Cpt[treeNode].NodeInfo as DiagramNodeInfo;
                // A unit is found through its node's DevUID and the object's ID.
                tabControl.FindCpt(node.Node.DevUID, m_node2Cpt[treeNode].ID);
            }
            else if (m_node2UserBlock.ContainsKey(treeNode))
            {
                DiagramUserBlockNodeInfo node = m_node2UserBlock[treeNode].NodeInfo as DiagramUserBlockNodeInfo;
                // Blocks are found with the same call, using the block node's DevUID and ID.
                tabControl.FindCpt(node.Node.DevUID, m_node2UserBlock[treeNode].ID);
            }
            else if (m_node2Prm.ContainsKey(treeNode))
            {
                if (m_node2Cpt.ContainsKey(treeNode.Parent))
                {
                    DiagramObject cpt = m_node2Cpt[treeNode.Parent];
                    DiagramNodeInfo cptInfo = cpt.NodeInfo as DiagramNodeInfo;
                    // A parameter first finds its unit, then opens the unit editor through
                    // cmd_CptEditor pointed at this parameter.
                    tabControl.FindCpt(cptInfo.Node.DevUID, cpt.ID);

                    Parameter prm = m_node2Prm[treeNode];
                    // prmAddr here is only "512/" plus the unit No; the parameter's own address
                    // goes separately as strAddr.
                    string prmaddr = "512" + "/" + cpt.No;

                    //System Connecter呼出し
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("devUID", m_Device.ID.ToString("B"));
                    param.Add("cptName", cpt.Name);
                    param.Add("cptLabel", cptInfo.Label);
                    param.Add("prmAddr", prmaddr);
                    param.Add("strAddr", prm.StringAddr);
                    param.Add("lockMode", Utility.GetLockModeForSystemEditor(cptInfo.Node));
                    ConnecterInterface.set("cmd_CptEditor", param);
                }
            }
            // Always returns true, including when the node is of no known kind.
            return true;
        }


        /// <summary>
        /// リモートコントロールへの登録用処理
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool AssignRemoteControlSetupList(int useType)
        {
            // An empty selection sends nothing.
            if (0 >= m_SelectNodeList.Count)
            {
                return false;
            }

            // selectMode is sent with the list and separates single-unit or single-parameter
            // requests (0) from blocks and multi-selections (1).
            int selectMode = 0;                           //単一選択：0、複数選択：1
            List<object> dataList = null;               //ダイアログで選択した値を入れるリスト（CMD_SET用）
            if (1 == m_SelectNodeList.Count)              //単一選択
            {
                selectMode = 0;
                TreeNode selNode = m_SelectNodeList[0];
                if (m_node2Cpt.ContainsKey(selNode))
                {
                    DiagramObject cpt = m_node2Cpt[selNode];
                    DiagramNodeInfo diaNodeInfo = cpt.NodeInfo as DiagramNodeInfo;

                    //メーターとパラメータサポートの場合は確認ダイアログ表示
                    if (0 != (diaNodeInfo.Node.Category.RmtBit & 0x01) &&
                        0 != (diaNodeInfo.Node.Category.RmtBit & 0x02))
                    {
                        // Units with both RmtBit 0x01 and 0x02 let the user choose between the
                        // whole unit, as a meter entry, and its parameters.
                        ToRmtCtrlAssignConfirm form = new ToRmtCtrlAssignConfirm();
                        Utility.SetDlgStartPositionCursorNear(form, System.Windows.Forms.Cursor.Position, true);
                        DialogResult result = form.ShowDialog();
                        // Cancelling leaves dataList null, so the method returns false without
                        // sending.
                        if (DialogResult.OK == result)
                        {
                            dataList = new List<object>();

                            //ダイアログの選択結果で登録対象を限定する
                            ToRmtCtrlAssignConfirm.AssignType assignType = form.GetAssignType();
                            if (ToRmtCtrlAssignConfirm.AssignType.EntireComponent == assignType)
                            {
                                appendMeter(ref dataList, m_node2Cpt[selNode]);
                            }
                            else if (ToRmtCtrlAssignConfirm.AssignType.Parameter == assignType)
                            {
                                foreach (TreeNode node in selNode.Nodes)
                                {
                                    // Parameters without the 0x00000008 bit are skipped inside
                                    // appendPrm.
                                    appendPrm(ref dataList, m_node2Cpt[selNode], m_node2Prm[node]);
                                }
                            }
                        }
                    }
                    else if (0 != (diaNodeInfo.Node.Category.RmtBit & 0x01) &&
                        0 == (diaNodeInfo.Node.Category.RmtBit & 0x02))
                    {
                        // With only RmtBit 0x01 the unit is sent as one meter entry.
                        dataList = new List<object>();
                        appendMeter(ref dataList, m_node2Cpt[selNode]);
                    }
                    else if (0 == (diaNodeInfo.Node.Category.RmtBit & 0x01) &&
                        0 != (diaNodeInfo.Node.Category.RmtBit & 0x02))
                    {
                        // With only RmtBit 0x02 each parameter is sent on its own, still filtered
                        // by the 0x00000008 bit.
                        dataList = new List<object>();
                        foreach (TreeNode node in selNode.Nodes)
                        {
                            appendPrm(ref dataList, m_node2Cpt[selNode], m_node2Prm[node]);
                        }
                    }
                }
                else if (m_node2Prm.ContainsKey(selNode))
                {
                    // A single parameter is sent alone; its parent must be a mapped unit.
                    dataList = new List<object>();
                    appendPrm(ref dataList, m_node2Cpt[selNode.Parent], m_node2Prm[selNode]);
                }
                else if (m_node2UserBlock.ContainsKey(selNode))
                {
                    // A single block is sent with selectMode 1, like a multi-selection, and adds a
                    // meter entry for each child unit with RmtBit 0x01.
                    selectMode = 1;
                    dataList = new List<object>();
                    if (selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                    {
                        foreach (TreeNode cptNode in selNode.Nodes)
                        {
                            if (m_node2Cpt.ContainsKey(cptNode))
                            {
                                DiagramObject cpt = m_node2Cpt[cptNode];
                                Category cat = (cpt.NodeInfo as DiagramNodeInfo).Node.GetCategory();

                                //RmtBitがメーター有効ならばメーター追加
                                if (0 != (cat.RmtBit & 0x01))
                                {
                                    appendMeter(ref dataList, m_node2Cpt[cptNode]);
                                }
                            }
                        }
                    }
                }
            }
            else if (1 < m_SelectNodeList.Count)          //複数選択
            {
                // Multi-selections are always sent with selectMode 1.
                selectMode = 1;

                List<DiagramObject> cptList = new List<DiagramObject>();

                dataList = new List<object>();
                // Parameters are added in selection order, while units are collected without
                // duplicates and added after the loop, so a unit reached both directly and through
                // a block appears once.
                foreach (TreeNode selNode in m_SelectNodeList)
                {
                    if (m_node2Cpt.ContainsKey(selNode))
                    {
                        if (!cptList.Contains(m_node2Cpt[selNode]))
                        {
                            cptList.Add(m_node2Cpt[selNode]);
                        }
                    }
                    else if (m_node2Prm.ContainsKey(selNode))
                    {
                        appendPrm(ref dataList, m_node2Cpt[selNode.Parent], m_node2Prm[selNode]);
                    }
                    else if (m_node2UserBlock.ContainsKey(selNode))
                    {
                        if (selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                        {
                            foreach (TreeNode cptNode in selNode.Nodes)
                            {
                                if (m_node2Cpt.ContainsKey(cptNode) && !(cptList.Contains(m_node2Cpt[cptNode])))
                                {
                                    cptList.Add(m_node2Cpt[cptNode]);
                                }
                            }
                        }
                    }
                }
                // Only collected units with RmtBit 0x01 become meter entries.
                foreach (DiagramObject cpt in cptList)
                {
                    Category cat = (cpt.NodeInfo as DiagramNodeInfo).Node.GetCategory();

                    //RmtBitがメーター有効ならばメーター追加
                    if (0 != (cat.RmtBit & 0x01))
                    {
                        appendMeter(ref dataList, cpt);
                    }
                }
            }

            // Nothing is sent when no entry was built, whatever the reason.
            if (null == dataList)
            {
                return false;
            }
            if (0 >= dataList.Count)
            {
                return false;
            }

            // The generic entries are sent with the device in braces format and useType from the
            // clicked item.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("devUID", m_Device.ID.ToString("B"));
            param.Add("type", useType);
            param.Add("selectMode", selectMode);
            param.Add("list", dataList);
            // Always returns true once sent; the result of set is not read.
            ConnecterInterface.set("cmdSeq_RmtCtrl", param);
            return true;
        }

        /// <summary>
        /// Solmevan向けリモートコントロールへの登録用処理
        /// </summary>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool AssignRemoteControlSetupListSolmevan()
        {
            // An empty selection sends nothing.
            if (0 >= m_SelectNodeList.Count)
            {
                return false;
            }

            // Parameters add their entries at once; units are collected first and expanded into
            // their parameters after the loop.
            List<object> dataList = new List<object>();
            List<DiagramNodeInfo> cptList = new List<DiagramNodeInfo>();
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                if (m_node2Cpt.ContainsKey(selNode))
                {
                    DiagramNodeInfo cpt = m_node2Cpt[selNode].NodeInfo as DiagramNodeInfo;
                    if (!cptList.Contains(cpt))
                    {
                        cptList.Add(cpt);
                    }
                }
                else if (m_node2Prm.ContainsKey(selNode))
                {
                    //Prmが属するComponentの情報を抽出して、対象の座標を求める
                    Parameter prm = m_node2Prm[selNode];
                    // The position is the table value for the parameter's component plus its X,
                    // e.g. a table value of 16 and an X of 3 give 19.
                    Designer.Memory.Component cpt = prm.Parent as Designer.Memory.Component;
                    int? tmpX = prm.GetX();
                    // Parameters without an X are not added by this branch.
                    if (tmpX != null)
                    {
                        Dictionary<string, object> newParam = new Dictionary<string, object>();
                        newParam.Add("rmtctrolType", 1);
                        newParam.Add("devUID", m_Device.ID.ToString("B"));
                        newParam.Add("assign", Utility.IntToHexString(prm.Assign));
                        newParam.Add("prmAddr", "512" + "/" + m_node2Cpt[selNode.Parent].No + "/" + prm.StringAddr);
                        // The table is indexed directly, so the component's upper-cased ID must be
                        // one of its keys.
                        newParam.Add("position", CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[Utility.ToString(cpt.ID).ToUpper()] + (int)tmpX);
                        dataList.Add(newParam);
                    }
                }
                else if (m_node2UserBlock.ContainsKey(selNode) && 
                    selNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                {
                    // Unlocked blocks add their child units to the set expanded below.
                    foreach (TreeNode cptNode in selNode.Nodes)
                    {
                        if (m_node2Cpt.ContainsKey(cptNode))
                        {
                            DiagramObject cpt = m_node2Cpt[cptNode];
                            DiagramNodeInfo cptInfo = cpt.NodeInfo as DiagramNodeInfo;
                            if (!cptList.Contains(cptInfo))
                            {
                                cptList.Add(cptInfo);
                            }
                        }
                    }
                }
            }

            // Each collected unit adds all its parameters that have an X, in the same entry shape
            // as a single parameter.
            foreach (DiagramNodeInfo info in cptList)
            {
                Designer.Memory.Component cpt = info.Node.GetComponent();
                foreach (Parameter p in cpt.Parameters)
                {
                    int? tmpX = p.GetX();
                    if (tmpX != null)
                    {
                        Dictionary<string, object> newParam = new Dictionary<string, object>();
                        newParam.Add("rmtctrolType", 1);
                        newParam.Add("devUID", m_Device.ID.ToString("B"));
                        newParam.Add("assign", Utility.IntToHexString(p.Assign));
                        // info.ID is the node's No, the same unit number the other paths use.
                        newParam.Add("prmAddr", "512" + "/" + info.ID + "/" + p.StringAddr);
                        newParam.Add("position", CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[Utility.ToString(cpt.ID).ToUpper()] + (int)tmpX);
                        dataList.Add(newParam);
                    }
                }
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            // The device ID is formatted here by Utility.ToString rather than ToString("B") as in
            // the generic path.
            param.Add("devUID", Utility.ToString(m_Device.ID));
            // Type 2 marks this Solmevan list, next to 0 and 1 for the generic entries.
            param.Add("type", 2);
            // selectMode is always 0 for this list, whatever the size of the selection.
            param.Add("selectMode", 0);
            param.Add("list", dataList);
            // The result of set is returned as the method's result.
            return ConnecterInterface.set("cmdSeq_RmtCtrl", param);
        }

        /// <summary>
        /// リストにメーター追加
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="cpt">ユニット</param>
        private bool appendMeter(ref List<object> list, DiagramObject cpt)
        {
            // The unit's NodeInfo must be a DiagramNodeInfo, because it is read without a type
            // check.
            DiagramNodeInfo diaNodeInfo = cpt.NodeInfo as DiagramNodeInfo;

            Dictionary<string, object> newParam = new Dictionary<string, object>();
            // Meter entries use rmtctrolType 2 and the unit address "512/No", with the category's
            // Assign converted by IntToHexString.
            newParam.Add("rmtctrolType", 2);
            newParam.Add("devUID", m_Device.ID.ToString("B"));
            newParam.Add("assign", Utility.IntToHexString(diaNodeInfo.Node.Category.Assign));
            newParam.Add("prmAddr", "512" + "/" + cpt.No);
            list.Add(newParam);
            return true;
        }

        /// <summary>
        /// リストにパラメータ追加
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="cpt">ユニット</param>
        /// <param name="prm">パラメータ</param>
        private bool appendPrm(ref List<object> list, DiagramObject cpt, Parameter prm)
        {
            // Parameters without the 0x00000008 bit return false and add nothing.
            if ((prm.Assign & 0x00000008) != 0x00000008)
            {
                return false;
            }

            Dictionary<string, object> newParam = new Dictionary<string, object>();
            // Parameter entries use rmtctrolType 1 and the full address "512/No/StringAddr".
            newParam.Add("rmtctrolType", 1);
            newParam.Add("devUID", m_Device.ID.ToString("B"));
            newParam.Add("assign", Utility.IntToHexString(prm.Assign));
            newParam.Add("prmAddr", "512" + "/" + cpt.No + "/" + prm.StringAddr);
            list.Add(newParam);
            return true;
        }


        /// <summary>
        /// Componentだけが選択状態であるか（パラメータが選択にも含まれていないか）をチェック
        /// </summary>
        private bool IsSelectedOnlyComponent()
        {
            // True only when at least one unit and no parameter is selected. Blocks are ignored,
            // so units plus blocks still count as units only, and blocks alone give false.
            bool result = false;
            bool containsParam = false;
            bool containsCpt = false;
            foreach (TreeNode node in m_SelectNodeList)
            {
                if (m_node2Cpt.ContainsKey(node))
                {
                    containsCpt = true;
                    // A unit node cannot also be a parameter node, so the rest of the round is
                    // skipped.
                    continue;
                }
                else if (m_node2Prm.ContainsKey(node))
                {
                    containsParam = true;
                }
            }

            if (containsCpt && (!containsParam))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 選択リストからリンクタイプ不定の場合に全ての種類のパラメータが単一のタイプであるかを確認する
        /// </summary>
        private CmdAttrVal.MAPI_LINK_TYPE GetLinkTypeSelectList()
        {
            // Returns the common LinkType of the selected parameters, or UNDEFINED when there is
            // none or two of them differ. An UNDEFINED type early in the list is replaced by the
            // next parameter's type.
            CmdAttrVal.MAPI_LINK_TYPE type = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                if (m_node2Prm.ContainsKey(selNode))
                {
                    Parameter param = m_node2Prm[selNode];
                    if (type == CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED)
                    {
                        type = param.LinkType;
                    }
                    else
                    {
                        if (type != param.LinkType)
                        {
                            type = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;
                            break;
                        }
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// 上位階層ノードリスト追加時のソート順を加味する
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool SortForAddTopLevelNodes(TreeNode node)
        {
            bool ret = true;

            // The node must already be in m_TopLevelNodes; after sorting, its position among the
            // keys is the index to insert at.
            m_TopLevelNodes.Sort();

            //親ノード挿入位置の値を取得
            int index = 0; 
            // Example: sorted keys A, B, node, C stop at index 2, so the node is inserted third.
            // If the node is missing from the dictionary the index equals the key count.
            foreach (TreeNode child in m_TopLevelNodes.Keys)
            {
                if (child == node)
                {
                    break;
                }
                index++;
            }

            //TreeNodeに隣接ノードを挿入する
            Nodes.Insert(index, node);

            return ret;
        }

        /// <summary>
        /// 下位階層ノードリスト追加時のソート順を加味する
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool SortForAddSecondLevelNodes(TreeNode parent, TreeNode node)
        {
            // A null parent, null node or missing second-level dictionary returns false without
            // inserting.
            if (null == parent)
            {
                return false;
            }
            if (null == node)
            {
                return false;
            }
            if (null == m_SecondLevelNodes)
            {
                return false;
            }

            //親ノード挿入位置の値を取得
            int index = 0;

            //添え字指定で処理をするために、辞書作成する
            SortDictionary<TreeNode, DiagramObject> dic = new SortDictionary<TreeNode, DiagramObject>();
            // The temporary dictionary holds the node itself plus the second-level units already
            // under this parent, so the index counts only siblings within the same block.
            foreach (KeyValuePair<TreeNode, DiagramObject> pair in m_SecondLevelNodes)
            {
                if ((pair.Key == node || pair.Key.Parent == parent))
                {
                    if (!dic.ContainsKey(pair.Key))
                    {
                        dic.Add(pair.Key, pair.Value);
                    }
                }
            }
            // Sorting only this subset gives the node's place among its siblings.
            dic.Sort();

            // The index counts sorted siblings ahead of the node and becomes the insert position
            // in parent.Nodes.
            foreach (TreeNode child in dic.Keys)
            {
                if (child == node)
                {
                    break;
                }
                index++;
            }

            //TreeNodeに隣接ノードを挿入する
            parent.Nodes.Insert(index, node);

            return true;
        }


        /// <summary>
        /// リンクグループにアイテム追加
        /// </summary>
        /// <param name="link"></param>
        /// <param name="selectList"></param>
        /// <returns>成否true:成功、false:失敗</returns>
        private bool addLinkGroupItem(Device dev, SumLinkGroup link, List<TreeNode> selectList, CmdAttrVal.MAPI_LINK_TYPE type, bool isShowMsg = false)
        {
            // result is never changed, so the method always returns true; problems surface only
            // through the cursor reset and the optional messages.
            bool result = true;

            // bResult records that some parameter had the 0x00020000 bit, bExist that some
            // parameter was already in the group or was added, and bMix that some parameter's type
            // differed from the group type.
            bool bExist = false;
            bool bMix = false;
            bool bResult = false;
            int addCount = 0;

            List<object> newList = new List<object>();
            foreach (TreeNode selectNode in selectList)
            {
                // Only parameter nodes are looked up. A Cpt or block in the selection is skipped.
                if (!m_node2Prm.ContainsKey(selectNode))
                {
                    // Only parameter nodes are looked up further, as the comment above states.
                    continue;
                }
                // Parameters without the 0x00020000 bit add nothing and do not set any flag.
                int assign = m_node2Prm[selectNode].Assign;
                if ((assign & 0x00020000) == 0x00020000)
                {
                    bResult = true;
                    string prmAddr = m_node2Prm[selectNode].StringAddr;
                    // The parent unit's No is used to find the unit again in the device's objects.
                    int cptNo = m_node2Cpt[selectNode.Parent].No;

                    // The unit is looked up among the device's objects by Type 0 and matching No,
                    // and the parameter by equal StringAddr.
                    foreach (DiagramObject infoCpt in dev.Objects)
                    {
                        if (infoCpt.Type == 0 && infoCpt.No == cptNo)
                        {
                            DiagramNodeInfo nodeInfoCpt = infoCpt.NodeInfo as DiagramNodeInfo;
                            Designer.Memory.Component cpt = nodeInfoCpt.Node.Component;
                            foreach (Parameter prm in cpt.Parameters)
                            {
                                if (prmAddr == prm.StringAddr)
                                {
                                    // IsAlreadyExist is asked with the device ID and StringAddr. A
                                    // parameter already in the group is skipped but counts as
                                    // existing.
                                    if (link.IsAlreadyExist(dev.ID, prmAddr))
                                    {
                                        bExist = true;
                                    }
                                    else if (type == prm.LinkType)
                                    {
                                        // A matching type adds "512/No/StringAddr" to the list and
                                        // counts one addition.
                                        newList.Add(new Dictionary<string, object>() { { "prmAddr", "512" + "/" + infoCpt.No + "/" + prmAddr } });
                                        bExist = true;
                                        addCount++;
                                    }
                                    else
                                    {
                                        // A type different from type is only flagged; the
                                        // parameter is not added.
                                        bMix = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //有効Itemがあるもののみ追加する
            if (addCount > 0)
            {
                // The items are sent for this device under the group's No.
                Dictionary<string, object> dicItem = new Dictionary<string, object>();
                dicItem.Add("devUID", dev.ID.ToString("B"));
                dicItem.Add("linkId", link.No);
                dicItem.Add("list", newList);
                // enabled is sent true only when the group had no items before this addition.
                dicItem.Add("enabled", link.Items.Count == 0);  // PrmLink Group有効化
                // The wait cursor set by the caller is switched off when the add fails, as it is
                // below when nothing was sent.
                if (!ConnecterInterface.add("cmd_devLinkGroupItems", dicItem))
                {
                    //強制終了とか発生したら同期が戻らなくなることがあったので、その対応
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    System.Windows.Forms.Application.UseWaitCursor = false;
                }
            }
            else
            {
                //強制終了とか発生したら同期が戻らなくなることがあったので、その対応
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.Application.UseWaitCursor = false;
            }


            //メッセージ表示
            if (isShowMsg)
            {
                // Messages appear only when isShowMsg is true, which only the multi-selection path
                // for a typed group passes.
                if (!bResult)
                {
                    //対象が、ユニット単体であるか確認してください。
                    MessageBox.Show(Resources.LINKGRP_CPT_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (bMix && !bExist && 0 == addCount)
                {
                    // The mixed-type message appears only when something mismatched and nothing
                    // was added or already present, e.g. two parameters whose types both differ
                    // from the group's.
                    MessageBox.Show(Resources.LINKGRP_PRM_MIX, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return result;
        }

        /// <summary>
        /// グループに追加しようとしているパラメータが既に登録されているか。
        /// されていない場合は、選択されたパラメータの総数を返す
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private int RegistPrmTotalCount(Infos<LinkGroupItem> items) 
        {
            // The count starts from the group's current item count.
            int totalCount = items.Count;
            //追加しようとしているパラメータの確認
            foreach (TreeNode selNode in m_SelectNodeList)
            {
                if (m_node2Prm.ContainsKey(selNode))
                {
                    Parameter param = m_node2Prm[selNode];
                    DiagramObject cpt = m_node2Cpt[selNode.Parent];
                    // The address is built like the group items: "512/", unit No, "/", StringAddr;
                    // the parent must be a mapped unit.
                    string address = "512" + "/" + cpt.No +"/"+ param.StringAddr;
                    bool isExist = false;
                    //既に登録されたアイテムか確認する。
                    foreach (LinkGroupItem item in items)
                    {
                        // Matches on both the full address and the device ID, so the same address
                        // on another device counts as new.
                        if (address == item.Address && item.DevUID == m_Device.ID)
                        {
                            //パラメータが既に登録されているのでカウントしない
                            isExist = true;
                            break;
                        }
                    }
                    if (false == isExist)
                    {
                        //この時点では登録されていないので、現在の数に加える
                        totalCount++;
                    }
                }
            }
            // Example: 10 existing items and 3 selected parameters of which 1 is already present
            // give 12. Unit and block nodes add nothing.
            return totalCount;
        }

        /// <summary>
        /// 選択パラメータからユニットを取得する
        /// </summary>
        /// <returns></returns>
        private Designer.Memory.Component GetComponent()
        {
            // Works on SelectedNode only; the rest of the multi-selection is not considered.
            if (null == SelectedNode)
            {
                return null;
            }

            // A unit returns its component only when its NodeInfo is a DiagramNodeInfo.
            if (m_node2Cpt.ContainsKey(SelectedNode))
            {
                if (m_node2Cpt[SelectedNode].NodeInfo is DiagramNodeInfo)
                {
                    DiagramNodeInfo nodeinfo = m_node2Cpt[SelectedNode].NodeInfo as DiagramNodeInfo;
                    return nodeinfo.Node.GetComponent();
                }
            }
            else if (m_node2Prm.ContainsKey(SelectedNode))
            {
                // A parameter returns its Parent when that is a Component, and null otherwise.
                return m_node2Prm[SelectedNode].Parent as Designer.Memory.Component;
            }
            else if (m_node2UserBlock.ContainsKey(SelectedNode))
            {
                // An unlocked block returns the component of its first mapped child unit; a locked
                // or empty block returns null.
                if (SelectedNode.Tag.ToString() == TREENODE_TYPE_USERBLOCK_UNLOCK)
                {
                    foreach (TreeNode cptNode in SelectedNode.Nodes)
                    {
                        if (m_node2Cpt.ContainsKey(cptNode))
                        {
                            DiagramObject cpt = m_node2Cpt[cptNode];
                            DiagramNodeInfo cptInfo = cpt.NodeInfo as DiagramNodeInfo;
                            return cptInfo.Node.GetComponent();
                        }
                    }
                }
            }
            return null;
        }

        #endregion ユーティリティ

        #endregion

        #region リソースの破棄

        /// <summary>
        /// リソース破棄
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> マネージリソースを破棄する。</param>
        protected override void Dispose(bool disposing)
        {
            // The managed part runs only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                // Each collection is cleared and set to null, so any member that uses them after
                // disposal will fail.
                if (null != m_node2Prm)
                {
                    m_node2Prm.Clear();
                    m_node2Prm = null;
                }
                if (null != m_node2Cpt)
                {
                    m_node2Cpt.Clear();
                    m_node2Cpt = null;
                }
                if (null != m_node2UserBlock)
                {
                    m_node2UserBlock.Clear();
                    m_node2UserBlock = null;
                }
                if (null != m_TopLevelNodes)
                {
                    m_TopLevelNodes.Clear();
                    m_TopLevelNodes = null;
                }
                if (null != m_SecondLevelNodes)
                {
                    m_SecondLevelNodes.Clear();
                    m_SecondLevelNodes = null;
                }
                if (null != m_SelectNodeList)
                {
                    m_SelectNodeList.Clear();
                    m_SelectNodeList = null;
                }
                if (null != m_Device)
                {
                    // Handlers are detached from the device's collection and from each object, so
                    // the device stops calling into this control.
                    m_Device.Objects.AddNotify -= notifyComponentAppended;
                    m_Device.Objects.DelNotify -= notifyComponentDeleted;
                    foreach (DiagramObject dogp in m_Device.Objects)
                    {
                        dogp.SetNotify -= notifyComponentSeted;
                    }
                }
                m_Device = null;
                m_lastSelectNode = null;
            }
            // Disposing components also disposes the context menu created on it in
            // InitializeWidget.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base TreeView is disposed last, after this control's own state has been
            // released.
            base.Dispose(disposing);
        }

        #endregion
        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
