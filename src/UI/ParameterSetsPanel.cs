/*
 * Drives a panel that manages parameter sets in a tree and their snapshots in a list, enabling
 * buttons from the current selection and turning button clicks into commands. After construction,
 * Setup hands in the local database, which the panel keeps in m_localDB and which the click
 * handlers and item notifications read, so Setup must run first. Selection changes arrive from the
 * tree and the snapshot list through SetNotify and go to buildPrmGroup or buildPrmGroupPreset,
 * which set the Enabled flags. Click handlers check guards, ask for names or confirmation, and
 * send dictionaries of fields through ConnecterInterface instead of changing the database
 * directly. Dispose removes the handlers attached in InitializeWidget, Setup and
 * ParameterGroups_AddNotify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Memory;
using Designer.Widget;
using Designer.Core;

namespace Designer.UI
{
    public partial class ParameterSetsPanel : UserControl
    {
        /// <summary>
        /// Database handed in by Setup; null until then and set back to null by Dispose(true). The
        /// click handlers, the item notifications and the selection helpers read it without a null
        /// check, so they rely on Setup having run.
        /// </summary>
        private Designer.Memory.LocalDatabase m_localDB = null;

        /// <summary>
        /// Builds the child controls first, because InitializeWidget subscribes to grpTreeView and
        /// snapshotListView and sets their properties, which exist only after InitializeComponent.
        /// </summary>
        public ParameterSetsPanel()
        {
            InitializeComponent();

            // Widget初期化。
            InitializeWidget();

        }

        /// <summary>
        /// Prepares the panel before any database exists: the two null calls put Delete, Add
        /// Device, Store, Recall and Clear into their disabled state, while Duplicate follows
        /// whatever the tree reports as selected. Always returns true.
        /// </summary>
        private bool InitializeWidget()
        {
            bool result = true;

            // セットイベント登録。
            grpTreeView.SetNotify += new SetEventHandler(notifyObjectSeted);
            // Both views report selection changes to the same handler; notifyObjectSeted tells
            // them apart by the sender's type.
            snapshotListView.SetNotify += new SetEventHandler(notifyObjectSeted);

            this.Dock = DockStyle.Fill;
            this.Margin = new Padding(0);
            this.BackColor = Color.FromArgb(53, 53, 53);

            // With null, canDelGroup stays false, so Delete and Add Device start disabled and
            // allDeviceAddToPrmGrpAsDevice is never reached with a null group.
            buildPrmGroup(null);

            // スナップショット。
            buildPrmGroupPreset(null);

            // ヘッダー。
            snapshotHeader1.SetListview(snapshotListView);

            // Replaces the empty strings set in InitializeComponent with texts from the resources.
            grpTreeView.FirstInfoMessage = Properties.Resources.TREE_ADD_PARAMETERSET;
            grpTreeView.ContinueInfoMessage = Properties.Resources.TREE_ADD_PARAMETERSET_MEMBER;

            return result;
        }

        /// <summary>
        /// ローカルDBをセットアップ。
        /// </summary>
        /// <param name="localDB">ローカルDB。</param>
        public bool Setup(Memory.LocalDatabase localDB)
        {
            // The result is true only if both the tree and the snapshot list report success; the
            // &= form still runs the snapshot list's Setup when the tree's Setup fails.
            bool result = true;
            m_localDB = localDB;

            // 通知イベント登録。
            m_localDB.ParameterGroups.AddNotify += new AddEventHandler(ParameterGroups_AddNotify);
            // Group add and delete notifications let the panel attach and detach its item handlers
            // per group, so the snapshot buttons can follow a group's item count.
            m_localDB.ParameterGroups.DelNotify += new DelEventHandler(ParameterGroups_DelNotify);

            // ツリー。
            result &= grpTreeView.Setup(localDB);

            // スナップショット。
            result &= snapshotListView.Setup(localDB);

            return result;
        }

        /// <summary>
        /// Runs when a group is added to ParameterGroups; a notification whose Info is not a
        /// SumParameterGroup is ignored.
        /// </summary>
        private void ParameterGroups_AddNotify(object sender, InfoEventArgs e)
        {
            Memory.SumParameterGroup paramGroup = e.Info as Memory.SumParameterGroup;
            if (paramGroup == null)
            {
                return;
            }

            // From here on, adding or removing items in this group calls Items_AddNotify and
            // Items_DelNotify.
            paramGroup.Items.AddNotify += new AddEventHandler(Items_AddNotify);
            paramGroup.Items.DelNotify += new DelEventHandler(Items_DelNotify);
        }

        /// <summary>
        /// Mirror of ParameterGroups_AddNotify for a removed group, with the same check on Info.
        /// </summary>
        private void ParameterGroups_DelNotify(object sender, InfoEventArgs e)
        {
            Memory.SumParameterGroup paramGroup = e.Info as Memory.SumParameterGroup;
            if (paramGroup == null)
            {
                return;
            }

            // Removing with a new delegate works because delegates compare equal when they point
            // at the same method on the same object, so these lines detach the ones added in
            // ParameterGroups_AddNotify.
            paramGroup.Items.AddNotify -= new AddEventHandler(Items_AddNotify);
            paramGroup.Items.DelNotify -= new DelEventHandler(Items_DelNotify);

        }

        /// <summary>
        /// Reacts to an item being added to a group; nothing happens when the sender is not an item
        /// collection or while m_localDB.Busy is set.
        /// </summary>
        private void Items_AddNotify(object sender, InfoEventArgs e)
        {
            Infos<ParameterGroupItem> items = sender as Infos<ParameterGroupItem>;
            if (items == null)
            {
                return;
            }

            // Online中は無視。
            if (m_localDB.Busy)
            {
                return;
            }

            // 要素が追加されると、未設定状態ではなくなる。ボタンを更新。
            if (items.Count == 1)
            {
                // Only the change from zero items to one matters, since that is when Store can
                // become enabled; a second item (Count 2) leaves the buttons alone. The snapshot
                // currently selected in snapshotListView is passed so buildPrmGroupPreset
                // recomputes from it.
                buildPrmGroupPreset(snapshotListView.GetSelectSnapshot());
            }
        }

        /// <summary>
        /// Reacts to an item being removed, with the same sender and Busy checks as
        /// Items_AddNotify.
        /// </summary>
        private void Items_DelNotify(object sender, InfoEventArgs e)
        {
            Infos<ParameterGroupItem> items = sender as Infos<ParameterGroupItem>;
            if (items == null)
            {
                return;
            }

            // Online中は無視。
            if (m_localDB.Busy)
            {
                return;
            }

            // 要素が0になると、未設定状態になる。ボタンを更新。
            if (items.Count <= 0)
            {
                // Only the drop to zero items matters; if the selected snapshot belongs to that
                // group, buildPrmGroupPreset then sees Items.Count 0 and disables Store, Recall
                // and Clear.
                buildPrmGroupPreset(snapshotListView.GetSelectSnapshot());
            }
        }

        /// <summary>
        /// Creates a new parameter set. Two guards come first, Utility.isShowSetup and
        /// Utility.isOnlineSystem, each ending in a warning box and no command.
        /// </summary>
        private void toolStripButtonAddGroup_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Parameter Set", MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2);
                return;
            }

            // Online中はパラメータグループの作成出来ないので偶発事故防止。
            if (true == Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            // 現在の名称一覧を作成。
            List<string> labels = new List<string>();
            // The existing labels are passed to the dialog and to Utility.GetNameNoDup, which
            // builds the proposed name from "Param. Set(1)" against that list.
            foreach (Memory.SumParameterGroup group in m_localDB.ParameterGroups)
            {
                labels.Add(group.Label);
            }

            using (textInputDialog dialog = new textInputDialog("Parameter Set", "Name", labels,Utility.GetNameNoDup("Param. Set(1)", labels, 2), false))
            {
                // The last argument is the distance in pixels from the cursor to the panel's right
                // edge: for a panel 211 wide and a cursor at client X 50 it is 161.
                Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, false, this.DisplayRectangle.Width - this.PointToClient(System.Windows.Forms.Cursor.Position).X);
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // 半角 漢字 全角 合わせて 39文字以内切り出し。
                    string value = Utility.SubString(dialog.textValue(),39);

                    // パラメータ グループID作成。
                    Guid prmGroupID = Guid.NewGuid();

                    // パラメータ グループ追加。
                    Dictionary<string, object> ArRs = new Dictionary<string, object>();
                    ArRs.Add("_venueNo", m_localDB.SystemNo);
                    // Format "B" writes the GUID as 32 hex digits with hyphens inside braces, the
                    // form this panel uses for every ID it sends.
                    ArRs.Add("prmGroupID", prmGroupID.ToString("B"));
                    ArRs.Add("name", value);
                    // Option 0 is the value buildPrmGroup treats as deletable, so a set made here
                    // gets Delete enabled once it is selected.
                    ArRs.Add("prmGroupOption", 0u);
                    // The group is only requested through ConnecterInterface.add; this method does
                    // not touch the tree or ParameterGroups itself.
                    ConnecterInterface.add("cmd_venuePrmGroup", ArRs);
                }
            }
        }

        /// <summary>
        /// Delete has no guards in this panel; the tree's delSelectChildParameterGroup does the
        /// work.
        /// </summary>
        private void toolStripButtonDelGroup_Click(object sender, EventArgs e)
        {
            grpTreeView.delSelectChildParameterGroup();
        }

        /// <summary>
        /// Copies the selected set under a new ID after the same two guards as New; nothing happens
        /// when no set is selected.
        /// </summary>
        private void toolStripButtonDuplicate_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            // Online中はパラメータグループの作成出来ないので偶発事故防止。
            if (true == Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            // 選択セットを取得。
            SumParameterGroup selectGroup = GetSelectPrmGroup();
            if (selectGroup != null)
            {
                // 現在の名称一覧を作成。
                List<string> labels = new List<string>();
                foreach (Memory.SumParameterGroup group in m_localDB.ParameterGroups)
                {
                    labels.Add(group.Label);
                }

                // The title uses the group's Label while the proposed name starts from the tree's
                // SelectedNode.Text. Unlike New, the dialog gets true as its last argument, and
                // its DuplicateSnapshot value is read after OK.
                using (textInputDialog dialog = new textInputDialog(string.Format("Duplicate {0}",selectGroup.Label), "Name", labels, Utility.GetNameNoDup(grpTreeView.SelectedNode.Text, labels, 2),true))
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, false, this.DisplayRectangle.Width - this.PointToClient(System.Windows.Forms.Cursor.Position).X);
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // 半角 漢字 全角 合わせて 39文字以内切り出し。
                        string value = Utility.SubString(dialog.textValue(), 39);

                        // スナップショットを複製するか。
                        bool snapshot = dialog.DuplicateSnapshot;

                        // パラメータ グループID作成。
                        Guid prmGroupID = Guid.NewGuid();

                        // パラメータ グループコピー。
                        Dictionary<string, object> ArRs = new Dictionary<string, object>();
                        ArRs.Add("_venueNo", m_localDB.SystemNo);
                        ArRs.Add("src", selectGroup.ID.ToString("B"));
                        ArRs.Add("dst", prmGroupID.ToString("B"));
                        ArRs.Add("name", value);
                        // "type" is 0 when snapshots are copied along and 1 when they are not.
                        ArRs.Add("type", snapshot ? 0 : 1);
                        // Sent with ConnecterInterface.set rather than add, naming the source and
                        // destination IDs.
                        ConnecterInterface.set("cmd_venuePrmGroupCopy", ArRs);
                    }
                }
            }
        }

        /// <summary>
        /// Adds devices to the set returned by SearchPrmGroup, after the same two guards as New;
        /// nothing happens when no set is found.
        /// </summary>
        private void toolStripButtonAddDevice_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            // Online中は機器の作成出来ないので偶発事故防止。
            if (true == Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            // 選択項目取得。
            SumParameterGroup group = SearchPrmGroup();
            if (group != null)
            {
                // The dialog receives the group and the database and hands back the chosen devices
                // through getDelectDevices.
                using (DeviceSelectDialog dialog = new DeviceSelectDialog(group,m_localDB))
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, false, this.DisplayRectangle.Width - this.PointToClient(System.Windows.Forms.Cursor.Position).X);
                    // 機器選択ダイアログ表示。
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // 追加する機器一覧を取得。
                        List<Device> prepeareDevices = dialog.getDelectDevices();
                        // ダイアログで取得した機器をパラメータグループメンバーに追加する。
                        foreach (Device device in prepeareDevices)
                        {
                            // One command is sent per chosen device, each with a single item
                            // entry; the address "512" and type 2 are sent as they stand for every
                            // device.
                            Dictionary<string, object> Si01_ArRs = new Dictionary<string, object>();
                            Si01_ArRs.Add("devUID", device.ID.ToString("B"));
                            Si01_ArRs.Add("prmGroupID", group.ID.ToString("B"));
                            List<object> prmGroupItems = new List<object>();
                            prmGroupItems.Add(new Dictionary<string, object>{  { "prmAddr", "512" }, { "prmGroupType", 2 }});
                            Si01_ArRs.Add("prmGroupItem", prmGroupItems);
                            ConnecterInterface.add("cmd_devPrmGroupItems", Si01_ArRs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the selected snapshot. Unlike Clear, Store has no online check. The snapshot's
        /// Parent must be a SumParameterGroup, otherwise nothing is sent.
        /// </summary>
        private void toolStripButtonStore_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            // 選択項目取得。
            SumParameterGroupPreset preset = GetSelectPrmGroupPreset();
            if (preset != null)
            {
                SumParameterGroup group = preset.Parent as SumParameterGroup;
                if (group != null)
                {
                    // 処理を継続するか。
                    bool ret = true;

                    // 名前が設定されていなければダイアログを開き名前を設定する。既に設定されていれば「上書きしてもよろしいですか？」のダイアログをだす。
                    string value = preset.Label;
                    // An empty Label marks a snapshot with no stored data, so a name is asked for;
                    // otherwise the existing name is kept and overwriting must be confirmed, with
                    // No as the default button.
                    if (value.Length == 0)
                    {
                        // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
                        if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
                        {
                            // The isShowSetup guard is checked again just before the name dialog
                            // opens.
                            MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            return;
                        }

                        // No label list is given to this dialog, and the proposed name is
                        // "Snapshot " followed by preset.GetDisplayNo(), for example "Snapshot 3".
                        using (textInputDialog dialog = new textInputDialog("Snapshot", "Name", null, String.Format("Snapshot {0}", preset.GetDisplayNo()), false))
                        {
                            Utility.SetDlgStartPositionCursorNear(dialog, System.Windows.Forms.Cursor.Position, false, this.DisplayRectangle.Width - this.PointToClient(System.Windows.Forms.Cursor.Position).X);
                            
                            // 名前入力。
                            if (DialogResult.OK == dialog.ShowDialog())
                            {
                                // 半角 漢字 全角 合わせて 39文字以内切り出し。
                                value = Utility.SubString(dialog.textValue(),39);

                                // 入力判定。
                                if (value.Length <= 0)
                                {
                                    // A name that is empty after Utility.SubString cancels the
                                    // store, as does closing the dialog without OK in the else
                                    // branch.
                                    ret = false;
                                }
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                    }
                    else
                    {
                        // 名前設定済み。「上書きしてもよろしいですか？」ダイアログ表示。
                        DialogResult result = MessageBox.Show(Properties.Resources.CMN_OVERWRITE, "Snapshot", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        // Any answer but Yes, including closing the box, cancels the store.
                        if (DialogResult.Yes != result)
                        {
                            // Yes 以外はしないよ。
                            ret = false;
                        }
                    }

                    // 上書きOK。
                    if (ret == true)
                    {
                        // ここでの処理はcmdSeq_SSStoreの結果を通知で値を受け取るようにしたかったのですが、初回の確定保存(cmdSeq_SSStore)と、実際にSS保存を選び保存させるときは、メモリ上に表れるのが違い（ヒープ上に確保するか、アドレスを指定して徐々にプロトコルを増やす）
                        //、一つの通知に処理をまとめる事が難しい。
                        //名前決定画面はストア後だと選んだSSに保存される為、ストア前に決め、名前と保存を分ける時間をつくった。

                        // パラメータ グループプリセット登録を発行。
                        Dictionary<string, object> ArRs = new Dictionary<string, object>();
                        // The preset number and fade time come from the selected snapshot; the
                        // name is the one kept or just entered.
                        ArRs.Add("_venueNo", m_localDB.SystemNo);
                        ArRs.Add("prmGroupID", group.ID.ToString("B"));
                        ArRs.Add("prmGroupPresetNo", preset.No);
                        ArRs.Add("name", value);
                        ArRs.Add("prmGroupPresetFadeTime", preset.FadeTime);
                        ConnecterInterface.set("cmdSeq_SSStore", ArRs);
                    }
                }
            }
        }

        /// <summary>
        /// Recalls the selected snapshot with no confirmation and no online check; the snapshot's
        /// Parent must be a SumParameterGroup.
        /// </summary>
        private void toolStripButtonRecall_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            // 選択項目取得。
            SumParameterGroupPreset preset = GetSelectPrmGroupPreset();
            if (preset != null)
            {
                SumParameterGroup group = preset.Parent as SumParameterGroup;
                if (group != null)
                {
                    // パラメータグループプリセット呼び出しを発行。
                    Dictionary<string, object> ArRs = new Dictionary<string, object>();
                    ArRs.Add("_venueNo", m_localDB.SystemNo);
                    ArRs.Add("prmGroupID", group.ID.ToString("B"));
                    ArRs.Add("prmGroupPresetNo", preset.No);
                    ConnecterInterface.set("cmdSeq_SSRecall", ArRs);
                }
            }
        }

        /// <summary>
        /// Clears the selected snapshot. Unlike Store and Recall it refuses while online, and that
        /// warning uses the caption "MRX Designer".
        /// </summary>
        private void toolStripButtonClear_Click(object sender, EventArgs e)
        {
            // メッセージ表示中はオブジェクト追加を禁止する為、メッセージ表示確認。
            if (true == Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }

            if (true == Utility.isOnlineSystem(m_localDB))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            // 「このスナップショットデータをクリアしてもよろしいですか？」ダイアログ表示。
            DialogResult result = MessageBox.Show(Properties.Resources.CMN_CONFIRM, "Snapshot", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // Yes is the default button here. The selection is read only after the answer, so the
            // snapshot selected at that moment is the one cleared.
            if (result == DialogResult.Yes)
            {
                // 選択項目取得。
                SumParameterGroupPreset preset = GetSelectPrmGroupPreset();
                if (preset != null)
                {
                    SumParameterGroup group = preset.Parent as SumParameterGroup;
                    if (group != null)
                    {
                        // パラメータ グループ プリセット削除を発行。
                        Dictionary<string, object> ArRs = new Dictionary<string, object>();
                        ArRs.Add("_venueNo", m_localDB.SystemNo);
                        ArRs.Add("prmGroupID", group.ID.ToString("B"));
                        ArRs.Add("prmGroupPresetNo", preset.No);
                        ConnecterInterface.set("cmdSeq_SSClear", ArRs);
                    }
                }
            }
        }

        /// <summary>
        /// Routes selection changes by sender type. The as casts turn a wrong or missing Info into
        /// null, which the build methods treat as nothing selected and use to disable their
        /// buttons.
        /// </summary>
        private void notifyObjectSeted(object sender, InfoEventArgs e)
        {
            // ツリーで通知。
            if (sender is ParameterSetsTreeView)
            {
                // 選択セットを取得。
                SumParameterGroup updateGroup = e.Info as SumParameterGroup;

                // ボタン制御。
                buildPrmGroup(updateGroup);
            }
            // スナップショットで通知。
            else if (sender is SnapshotListView)
            {
                // 選択セット取得。
                SumParameterGroupPreset preset = e.Info as SumParameterGroupPreset;

                // ボタン制御。
                buildPrmGroupPreset(preset);
            }
        }

        /// <summary>
        /// パラメータグループの状態によってボタンを制御する。
        /// </summary>
        /// <param name="prmGroup">パラメータグループ。</param>
        /// <returns></returns>
        private bool buildPrmGroup(SumParameterGroup prmGroup)
        {
            // Always returns true; the Enabled flags are the only effect.
            bool result = true;

            bool canDelGroup = false;
            if( prmGroup != null )
            {
                // Option 0 is the only value that makes a set deletable and lets Add Device be
                // considered; a selected set with any other Option gets both buttons disabled, and
                // the && short-circuit then skips allDeviceAddToPrmGrpAsDevice.
                if (prmGroup.Option == 0)
                {
                    canDelGroup = true;
                }
            }
            // 機器追加ボタンが有効な条件は、機器が一つ以上システム登録されていて、
            // 且つパラメータグループ選択で何かしら選択、且つその選択したパラメータグループ内の全ての機器がSI01で登録されていない場合。
            button_addDevice.Enabled = (canDelGroup == true && allDeviceAddToPrmGrpAsDevice(prmGroup) == false) ? true : false;

            // Example: a set with Option 0 for which allDeviceAddToPrmGrpAsDevice returns false
            // gets Add Device and Delete enabled; once every supported device is a member, Add
            // Device turns off while Delete stays on.
            button_delete.Enabled = canDelGroup;
            // Duplicate follows the tree's current selection rather than prmGroup, so it can be
            // enabled for a set whose Option keeps Delete disabled.
            button_duplicate.Enabled = ((grpTreeView.getSelectParameterGroup() == null) ? false : true);

            return result;
        }

        /// <summary>
        /// 引数のパラメータグループ内の全ての機器が機器追加されているか調べる。
        /// MTXのシステムに登録されている機器の数とパラメータグループの要素数、但し、DevUIDは同一で、ポートもないと比較しない。
        /// </summary>
        /// <param name="prmGrp">パラメータグループ。</param>
        /// <returns>比較結果。</returns>
        private bool allDeviceAddToPrmGrpAsDevice(SumParameterGroup prmGrp)
        {
            // パラメータグループのメンバーをループ。
            int CheckCount = 0;
            // Counts members that match a supported device and whose Address has no '/'. The break counts each member at most once,
            // and only when SupportedDevices is not empty. The result is true only if that count
            // equals SupportedDevices.Count. Example: three supported devices and members "A", "B"
            // and "C/1" give a count of 2, which is not 3, so the result is false and Add Device
            // stays enabled. With no supported devices the count is 0, which equals 0, so Add
            // Device turns off.
            foreach (Memory.ParameterGroupItem mem in prmGrp.Items)
            {
                // 全ての機器をループ。
                foreach (Memory.Device device in m_localDB.SupportedDevices)
                {
                    // 同IDの機器を確認したら、
                    if (mem.DevUID == device.ID)
                    {
                        // ポート無しならカウントアップとブレーク。
                        if (mem.Address.Split('/').Length == 1)
                        {
                            CheckCount++;
                            break;
                        }
                    }
                }
            }

            // 実機の数とパラメータグループのメンバーの数が同じなら、パラメータグループの機器確認出来たと判断。
            if (CheckCount != m_localDB.SupportedDevices.Count)
            {
                // The count is compared with SupportedDevices.Count, not with the number of
                // members, so members with a port in their Address never add to it.
                return false;
            }

            return true;
        }

        /// <summary>
        /// パラメータグループプリセットの状態によってボタンを制御する。
        /// </summary>
        /// <param name="prmGroupPreset">パラメータグループプリセット情報。</param>
        /// <returns>処理結果。</returns>
        private bool buildPrmGroupPreset(SumParameterGroupPreset prmGroupPreset)
        {
            // Outcomes: no snapshot, or a group with no items, disables all three buttons; items
            // present with an empty Label enables only Store; items present with a non-empty Label
            // enables Store, Recall and Clear.
            bool result = true;

            // 引数が有効かチェック。
            if (prmGroupPreset != null)
            {
                SumParameterGroup prmGroup = prmGroupPreset.Parent as SumParameterGroup;
                if (prmGroup == null)
                {
                    // When Parent is not a SumParameterGroup the method returns false and leaves
                    // the three buttons in whatever state they had.
                    return false;
                }

                // プリセットをストアする為には、あらかじめパラメータグループ内に機器を追加する必要がある。
                // 確実に処理可能にして置く為に、パラメータグループ要素が0なら何もしない。
                // その際のチェックの為に、まず要素数をチェック。
                if (prmGroup.Items.Count > 0)
                {
                    // ストアはパラメータグループの要素数が1以上なら有効。
                    button_store.Enabled = true;

                    // パラメータグループのアイテムが0の場合はパラメータグループのアイテムが無いにボタンが押せない。
                    // pgのアイテムが0以上はストアでアイテムを生成出来るので有効。
                    // ここでそのプリセットに値が入っているかもチェック。
                    if (prmGroupPreset.Label != "")
                    {
                        // リコール＆クリアは有効。
                        button_recall.Enabled = true;
                        button_clear.Enabled = true;
                    }
                    else
                    {
                        // リコール＆クリアは無効。
                        button_recall.Enabled = false;
                        button_clear.Enabled = false;
                    }
                }
                else
                {
                    button_store.Enabled = false;
                    button_recall.Enabled = false;
                    button_clear.Enabled = false;
                }
            }
            else
            {
                button_store.Enabled = false;
                button_recall.Enabled = false;
                button_clear.Enabled = false;
            }

            return result;
        }

        /// <summary>
        /// These helpers ask the first ParameterSetsTreeView or SnapshotListView found in
        /// m_localDB.Controllers, which need not be this panel's own grpTreeView or
        /// snapshotListView field, and return null when none is registered or the view itself
        /// returns null.
        /// </summary>
        private SumParameterGroup SearchPrmGroup()
        {
            SumParameterGroup result = null;

            // ツリーを取得。
            foreach (object control in m_localDB.Controllers)
            {
                ParameterSetsTreeView tree = control as ParameterSetsTreeView;
                if (tree != null)
                {
                    // 検索。
                    result = tree.SearchPrmGroup();
                    // The break stops at the first matching view, so later ones in Controllers are
                    // never asked.
                    break;
                }
            }

            return result;
        }

        private SumParameterGroup GetSelectPrmGroup()
        {
            SumParameterGroup result = null;

            // ツリーを取得。
            foreach (object control in m_localDB.Controllers)
            {
                ParameterSetsTreeView tree = control as ParameterSetsTreeView;
                if (tree != null)
                {
                    // 選択セットを取得。
                    result = tree.getSelectParameterGroup();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same search over Controllers, returning the tree's selected item.
        /// </summary>
        private ParameterGroupItem GetSelectPrmGroupItem()
        {
            ParameterGroupItem result = null;

            // ツリーを取得。
            foreach (object control in m_localDB.Controllers)
            {
                ParameterSetsTreeView tree = control as ParameterSetsTreeView;
                if (tree != null)
                {
                    // 選択セットを取得。
                    result = tree.getSelectParameterGroupItem();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 選択ノードの子要素一覧を取得。
        /// </summary>
        /// <returns>子要素一覧。</returns>
        private List<Memory.ParameterGroupItem> GetSelectChildPrmGroupItem()
        {
            // Stays null when no tree is registered, rather than becoming an empty list.
            List<Memory.ParameterGroupItem> result = null;

            // ツリーを取得。
            foreach (object control in m_localDB.Controllers)
            {
                ParameterSetsTreeView tree = control as ParameterSetsTreeView;
                if (tree != null)
                {
                    // 選択セットを取得。
                    result = tree.getSelectChildParameterGroupItems();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same search for a SnapshotListView; Store, Recall and Clear use it, while the item
        /// notifications ask snapshotListView directly.
        /// </summary>
        private SumParameterGroupPreset GetSelectPrmGroupPreset()
        {
            SumParameterGroupPreset result = null;

            foreach (object control in m_localDB.Controllers)
            {
                SnapshotListView list = control as SnapshotListView;
                if (list != null)
                {
                    result = list.GetSelectSnapshot();
                    break;
                }
            }

            return result;
        }

        private void designerButton_expand_Click(object sender, EventArgs e)
        {
            // Expand and collapse act on this panel's own grpTreeView field rather than a tree
            // found in Controllers.
            grpTreeView.ExpandAll();
        }

        private void designerButton_collapse_Click(object sender, EventArgs e)
        {
            grpTreeView.CollapseAll();
        }

        protected override void Dispose(bool disposing)
        {
            // Database notifications are detached whenever m_localDB is set, whether or not
            // disposing is true.
            if (m_localDB != null)
            {
                // 通知イベント解除。
                m_localDB.ParameterGroups.AddNotify -= new AddEventHandler(ParameterGroups_AddNotify);
                m_localDB.ParameterGroups.DelNotify -= new DelEventHandler(ParameterGroups_DelNotify);
            }

            if (disposing)
            {
                // セットイベント解除。
                grpTreeView.SetNotify -= new SetEventHandler(notifyObjectSeted);
                // Detaches the handlers attached in InitializeWidget, using the same delegate
                // equality as the item handlers.
                snapshotListView.SetNotify -= new SetEventHandler(notifyObjectSeted);

                if (m_localDB != null)
                {
                    // Item handlers are removed from every group still in ParameterGroups;
                    // removing a handler that was never added does nothing.
                    foreach (Memory.SumParameterGroup group in m_localDB.ParameterGroups)
                    {
                        group.Items.AddNotify -= new AddEventHandler(Items_AddNotify);
                        group.Items.DelNotify -= new DelEventHandler(Items_DelNotify);
                    }
                }

                // With m_localDB null, a repeated Dispose call skips all the detaching above.
                m_localDB = null;
            }

            if (disposing && (components != null))
            {
                // components is the container passed to several constructors in
                // InitializeComponent; it is set to null after disposal so a repeated call skips
                // it.
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }
    }
}
