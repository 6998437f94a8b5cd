/*
 * Pastes copied diagram objects into the groups selected on a sheet: devices, external speakers,
 * Dante devices, user-defined groups and processor components. It then rebuilds the links between
 * pasted components. CanExecSequence branches on the view type and fills m_pasteVals,
 * m_pasteToGroups and, on a free-config sheet, m_copyObjs, and the paste states read these lists.
 * Each Cycle while running advances one step of a state machine. START renames labels and sends
 * "asc_cmd:paste_object". WAIT_PASTE_OBJECTS polls its reply. ADD_COMPONENT_CONNECTS sends
 * "add_cpt_connect" built from copied links. WAIT_ADD_COMPONENT_CONNECTS polls that reply, and the
 * machine ends in INIT, when success is reported. m_replyCmdInfo gathers the reply contents, and
 * m_cptOldAddrToNewAddrs carries the component address mapping from parameter building to link
 * building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Diagram;
using Designer.Database;
using Designer.Common;
using Designer.Connector;

namespace Designer.Sequence
{
    /// <summary>
    /// グループへオブジェクトを貼り付けるシーケンスを制御するクラスです。
    /// </summary>
    class Sequence_ObjectsPasteToGroup : Sequence
    {
        /// <summary>
        /// シーケンスのステートを表します。
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            ///  初期状態
            /// </summary>
            SEQ_STATE_INIT = 0,

            /// <summary>
            ///  開始状態
            /// </summary>
            SEQ_STATE_START,

            /// <summary>
            /// オブジェクト貼り付け完了待ち状態
            /// </summary>
            SEQ_STATE_WAIT_PASTE_OBJECTS,

            /// <summary>
            /// コンポーネント間の接続作成状態
            /// </summary>
            SEQ_STATE_ADD_COMPONENT_CONNECTS,

            /// <summary>
            /// コンポーネント間の接続作成完了待ち状態
            /// </summary>
            SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,

            /// <summary>
            /// 状態数
            /// </summary>
            SEQ_STATE_NUM
        }

        // 応答用のコマンド情報
        private SequenceCommandInfo m_replyCmdInfo;

        // メンバ変数
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Parameter dictionaries, one per object to paste. On a project sheet they are per-target
        /// clones with a rewritten object_dir_path. On a free-config sheet they are the copy-data
        /// entries themselves, added once per target block. SeqChangeObjectLabel edits their labels
        /// in place before the paste parameters are built from them.
        /// </summary>
        private List<Dictionary<string, object>> m_pasteVals = new List<Dictionary<string, object>>();
        /// <summary>
        /// Target groups taken from the selection. The whole collection is returned in the reply
        /// key under "objs". Only its ComponentBlock members drive link rebuilding in
        /// SeqAddComponentConnects.
        /// </summary>
        private GoCollection m_pasteToGroups = new GoCollection();
        /// <summary>
        /// Copied diagram objects, set only by the free-config check. They feed the placement and
        /// duplicate checks and supply the Link objects turned into component connections.
        /// </summary>
        private GoCollection m_copyObjs = new GoCollection();
        /// <summary>
        /// Key is a component address from the copied data; the value lists the new addresses in
        /// the order GetPasteValForComponent assigned them, one per pasted instance. Example: old
        /// "A" pasted into two blocks gives ["N1", "N2"].
        /// </summary>
        private Dictionary<string, List<string>> m_cptOldAddrToNewAddrs = new Dictionary<string, List<string>>(); // 貼り付け先のコンポーネント接続取得

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
        public Sequence_ObjectsPasteToGroup(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor, 0)
        {
            // The reply is built on this copy. SeqPasteObjects later clears and replaces its Key
            // and Vals, and the wait states add to them, without touching cmdInfo itself.
            this.m_replyCmdInfo = cmdInfo.Copy();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_ObjectsPasteToGroup()
        {
        }

        /// <summary>
        /// Read-only view of the current step. It returns to SEQ_STATE_INIT once every request has
        /// been answered successfully.
        /// </summary>
        public SEQ_STATE SeqState { get { return this.m_seqState; } }

        /// <summary>
        /// シーケンスの実行可否を判定する。
        /// </summary>
        /// <returns>判定結果</returns>
        protected override bool CanExecSequence()
        {
            // The target view is passed in the sequence key under "view"; without it the sequence
            // refuses to start.
            if (!this.Key.ContainsKey("view"))
            {
                return false;
            }
            var view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }
            bool canExec = true;
            // Only project sheets and device free-config sheets have checks. Any other
            // DesignerDrawView leaves canExec true with no paste values or targets collected.
            if (view as ProjectDrawView != null)
            {
                canExec = this.CanExecSequenceForProjectSheet(view as ProjectDrawView);
            }
            else if (view as DeviceFreeConfigDrawView != null)
            {
                canExec = this.CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);
            }
            return canExec;
        }

        /// <summary>
        ///  プロジェクトシートでのオブジェクト貼り付け時のシーケンス開始可能かどうかを判定する。
        /// </summary>
        /// <param name="view">ProjectDrawView</param>
        /// <returns>true:実行可,false:実行不可</returns>
        protected virtual bool CanExecSequenceForProjectSheet(ProjectDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            // The copy data lives in the global temporary instance, so it is shared with whatever
            // filled it at copy time.
            CopyTemporaryData data = GlobalTemporaryInstance.instance().CopyData;

            // Incompatible copy data stops the sequence silently, with no message shown.
            if (!data.IsCopyCompatible)
            {
                return false;
            }

            List<Dictionary<string, object>> copyObjVals = new List<Dictionary<string, object>>();

            // An empty object collection is rebuilt from the view first, so that CopyInfoList is
            // current before it is read.
            if (0 >= data.Objects.Count)
            {
                data.UpdateObjects(view); // コピーオブジェクトの更新
            }

            copyObjVals = data.CopyInfoList;

        	// デバイスの合計数
            string message = string.Empty;
        	// Counts virtual_device entries in the copy data once. Example: three copied devices
        	// give numSum 3, which ObjectNumCounter.IsAddDevice checks against the device limit. A
        	// refusal shows DEVICE_ADD_NUM_MAX in the error text.
        	int numSum = 0;
            foreach (Dictionary<string, object> copyObjVal in copyObjVals)
            {
                if (copyObjVal.ContainsKey("object_type") && ( copyObjVal["object_type"].ToString() == "virtual_device" ) )
	        	{
                	numSum++;
                }
            }
        	// デバイスの数は、上限に達しているか
        	if (0 < numSum)
			{
                if (!ObjectNumCounter.IsAddDevice(numSum))
                {
                    string messageId = localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM;
                    List<string> messageParams = new List<string>();
                    messageParams.Add(DNVAL.DEVICE_ADD_NUM_MAX.ToString());
                    message = localizer.GetMessage(messageId, messageParams);
                    ShowMessageBox("error", message);
                    return false;
                }
            }

            // First pass: keeps every selected DesignerGroup as a candidate target and checks
            // nesting depth for device groups. Selected objects that are not groups are ignored.
            GoCollection selection = new GoCollection();
            foreach (GoObject obj in (GoCollection)view.Selection)
            {
                DesignerGroup group = obj as DesignerGroup;
                if (group == null)
                {
                    continue;
                }

                // ユーザ定義グループ貼り付け先のチェック
                if (group is DeviceGroup)
                {
                    DeviceGroup deviceGroup = obj as DeviceGroup;
                    if (deviceGroup == null)
                    {
                        continue;
                    }
                    // Depth is the number of non-empty "/" segments. Example: "g1/g2" gives 2,
                    // which is allowed, while "g1/g2/g3" gives 3, which is rejected.
                    var deviceGroupPaths = deviceGroup.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                    if (3 <= deviceGroupPaths.Count()) // クラスグループの下には貼りつけられない
                    {
                        message = localizer.GetMessage(localizer.TR_KEY_PASTE_TO_UDGROUP_NOT_CLASS, null);
                        break;
                    }
                    foreach (Dictionary<string, object> copyObjVal in copyObjVals)
                    {
                        if (copyObjVal.ContainsKey("object_type") &&
                            (copyObjVal["object_type"].ToString() == "user_defined_group") &&
                            copyObjVal.ContainsKey("object_dir_path"))
                        {
                            var copyObjPaths = copyObjVal["object_dir_path"].ToString().Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                            // The target's depth plus the copied group's own path depth must stay
                            // below 3. Example: target "g1" (1) plus a copied group at "a/b" (2)
                            // gives 3 and is rejected, while a copied group at "a" gives 2 and
                            // passes.
                            int depth = deviceGroupPaths.Count() + copyObjPaths.Count();
                            if (3 <= depth) // クラスグループの下には貼りつけられない
                            {
                                message = localizer.GetMessage(localizer.TR_KEY_PASTE_TO_UDGROUP_NOT_CLASS, null);
                                // This break only leaves the loop over copy entries; the message
                                // test below then leaves the selection loop.
                                break;
                            }
                        }
                    }
                    if (message != string.Empty)
                    {
                        break;
                    }
                }
                // Groups that are not DeviceGroup are accepted as targets without any depth check.
                selection.Add(group);
            }
            // Any depth violation shows a single error and rejects the whole paste.
            if (message != string.Empty)
            {
                ShowMessageBox("error", message);
                return false;
            }

            // Second pass: builds paste values separately for each accepted target, so pasting
            // into two groups produces two full sets.
            foreach (GoObject obj in selection)
            {
                DesignerGroup group = obj as DesignerGroup;
                if (group == null)
                {
                    continue;
                }

                // ユーザ定義グループ貼り付け先のチェック
                if (group is DeviceGroup)
                {
                    DeviceGroup deviceGroup = obj as DeviceGroup;
                    if (deviceGroup == null)
                    {
                        continue;
                    }

                    // 貼り付けるオブジェクトの親のパスを付与する
                    // ここで about_ud_group がコピーデータからなくなる
                    List<Dictionary<string, object>> clonePasteVals = new List<Dictionary<string, object>>();
                    // Maps each copied user-defined group's old uniq id to a new GUID. It is
                    // rebuilt for every target, so each target receives distinct group ids.
                    Dictionary<string, string> udGUIDs = new Dictionary<string, string>();
                    foreach (Dictionary<string, object> copyObjVal in copyObjVals)
                    {
                        // A new dictionary per entry keeps the id and path edits below out of the
                        // shared copy data, though the values themselves are the same objects.
                        // Entries without object_type are dropped.
                        Dictionary<string, object> cloneCopyObjVal = new Dictionary<string, object>(copyObjVal);
                        if (cloneCopyObjVal.ContainsKey("object_type"))
                        {
                            if (cloneCopyObjVal["object_type"].ToString() == "user_defined_group")
                            {
                                string backupUniqID = cloneCopyObjVal["udgroup_uniq_id"].ToString();
                                string newUniqID = Common.GuidCreator.NewGuid();
                                udGUIDs.Add(backupUniqID, newUniqID);
                                if (cloneCopyObjVal.ContainsKey("udgroup_new_uniq_id"))
                                {
                                    cloneCopyObjVal["udgroup_new_uniq_id"] = newUniqID;
                                }
                                else
                                {
                                    cloneCopyObjVal.Add("udgroup_new_uniq_id", newUniqID);
                                }
                            }
                            // The clone now carries udgroup_new_uniq_id, which
                            // GetPasteValForUserDefinedGroup later sends as the group's new id.
                            clonePasteVals.Add(cloneCopyObjVal);
                        }
                    }

                    // ここでディレクトリパスが更新される
                    foreach (Dictionary<string, object> clonePasteVal in clonePasteVals)
                    {
                        string pasteValDirPath = string.Empty;
                        if (clonePasteVal.ContainsKey("object_dir_path"))
                        {
                            pasteValDirPath = clonePasteVal["object_dir_path"].ToString();
                            // Every old group id found in the path is swapped for its new id, so
                            // objects nested in a copied group follow that group's new identity.
                            // Example: "OLD1" with OLD1→NEW1 becomes "NEW1".
                            foreach (KeyValuePair<string, string> udGUID in udGUIDs)
                            {
                                if (pasteValDirPath.Contains(udGUID.Key))
                                {
                                    pasteValDirPath = pasteValDirPath.Replace(udGUID.Key, udGUID.Value);
                                }
                            }
                            // An object at the copy root goes directly under the target. Example:
                            // target DirectoryPath "P" and GroupUID "T" give "P/T"; a target at
                            // the root gives just "T".
                            if (pasteValDirPath == string.Empty)
                            {
                                pasteValDirPath = deviceGroup.DirectoryPath == string.Empty ?
                                    deviceGroup.GroupUID :
                                    deviceGroup.DirectoryPath + "/" + deviceGroup.GroupUID;
                            }
                            else
                            {
                                // A nested object keeps its rewritten path below the target.
                                // Example: "NEW1" under target "P"/"T" becomes "P/T/NEW1".
                                pasteValDirPath = (deviceGroup.DirectoryPath == string.Empty ?
                                    deviceGroup.GroupUID :
                                    deviceGroup.DirectoryPath + "/" + deviceGroup.GroupUID) + "/" + pasteValDirPath;
                            }
                            clonePasteVal["object_dir_path"] = pasteValDirPath;
                            // Only entries that had object_dir_path reach m_pasteVals on a project
                            // sheet.
                            this.m_pasteVals.Add(clonePasteVal);
                        }
                    }
                }
                // Every accepted group becomes a target, but only device groups contributed paste
                // values above.
                this.m_pasteToGroups.Add(group);
            }

            // Succeeds when at least one group was selected, even if no paste values were
            // produced.
            return (0 < this.m_pasteToGroups.Count);
        }

        /// <summary>
        ///  機器無しフリーコンフィグシートでのオブジェクト貼り付け時のシーケンス開始可能かどうかを判定する。
        /// </summary>
        /// <param name="view">DeviceFreeConfigDrawView</param>
        /// <returns>trueならsequenceの開始を認める。</returns>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            // Reads the same global copy data as the project-sheet check.
            CopyTemporaryData data = GlobalTemporaryInstance.instance().CopyData;

            if (!data.IsCopyCompatible)
            {
                return false;
            }

            List<Dictionary<string, object>> copyObjVals = new List<Dictionary<string, object>>();

            // Rebuilds the copied objects from the view when the collection is empty, before they
            // are stored and inspected.
            if (0 >= data.Objects.Count)
            {
                data.UpdateObjects(view); // コピーオブジェクトの更新
            }

            // The copied diagram objects are kept for the placement check, the duplicate check and
            // link rebuilding.
            this.m_copyObjs = data.Objects;
            copyObjVals = data.CopyInfoList;

            GoCollection selection = new GoCollection();
            // Collects the selected groups as targets and rejects a component block that sits
            // inside another group.
            if (!CheckComponentBlockDictionary(ref selection, view)) 
            {
                return false;
            }
            foreach (GoObject obj in selection)
            {
                DesignerGroup group = obj as DesignerGroup;
                if (group == null) 
                {
                    continue;
                }

                // コンポーネントブロック貼り付け先のチェック
                if (group is ComponentBlock)
                {
                    ComponentBlock componentGroup = obj as ComponentBlock;
                    if (componentGroup == null) 
                    {
                        continue;
                    }

                    // 貼り付ける値
                    foreach (Dictionary<string, object> copyObjTmpVal in copyObjVals)
                    {
                        this.m_pasteVals.Add(copyObjTmpVal);
                    }
                }
                // Non-block groups also become targets but add no paste values.
                this.m_pasteToGroups.Add(group);
            }

            // コンポーネント配置をチェックする
            string errorMsg = "";
            // The view judges whether the copied objects may be placed. When it gives no message
            // the paste is refused silently.
            if (!view.CanPasteComponent(m_copyObjs, ref errorMsg)) 
            {
                if (errorMsg != "")
                {
                    ShowMessageBox("error", errorMsg);
                }
                return false;
            }

            // 重複コンポーネントのチェック
            if (!CheckNonDuplicateComponent(view, m_copyObjs))
            {
                return false;
            }

            // CPTの追加可能数チェック
            if (!CheckAddComponentCount(view, m_pasteVals))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  コンポーネントブロックの貼り付けチェックをする
        /// </summary>
        /// <param name="pasteToGroups">貼り付け先</param>
        /// <param name="view">m_pasteValsに保存するView</param>
        /// <returns>チェック結果</returns>
        protected bool CheckComponentBlockDictionary(ref GoCollection pasteToGroups, DeviceFreeConfigDrawView view)
        {
            // Empty means no violation; a filled message ends the loop and becomes the error
            // shown.
            string message = string.Empty;
            // Walks the live selection and adds each DesignerGroup to the caller's collection, so
            // on failure that collection may hold a partial list.
            foreach (GoObject obj in (GoCollection)view.Selection)
            {
                DesignerGroup group = obj as DesignerGroup;
                if (group == null) 
                {
                    continue;
                }

                // コンポーネントブロック貼り付け先のチェック
                if (group is ComponentBlock)
                {
                    ComponentBlock componentGroup = obj as ComponentBlock;
                    if (componentGroup == null) 
                    {
                        continue;
                    }

                    // コンポーネントブロックの貼り付け先が、コンポーネントブロックかどうか調べる。
                    string[] splitNames = componentGroup.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                    // Any non-empty DirectoryPath means the block sits inside another group.
                    // Example: "" is allowed, while "B1" gives one segment and is rejected.
                    if (0 < splitNames.Count()) // コンポーネントブロックの下には貼りつけられない
                    {
                        message = localizer.GetMessage(localizer.TR_KEY_PASTE_TO_CBLOCK_NOT_IN_CBLOCK, null);
                        break;
                    }
                    if (message != string.Empty)
                    {
                        break;
                    }
                }
                // Groups that are not component blocks are passed through unchecked.
                pasteToGroups.Add(group);
            }
            // One error box is shown for the first nested block found.
            if (message != string.Empty)
            {
                ShowMessageBox("error", message);
                return false;
            }
            return true;
        }

        /// <summary>
        ///  貼り付ける機種に重複されるコンポーネントがある場合、チェックする
        /// </summary>
        /// <returns>チェック結果</returns>
        protected bool CheckNonDuplicateComponent(DeviceFreeConfigDrawView view, GoCollection objs)
        {
            if (view == null)
            {
                return false;
            }

            // Only a DeviceFreeConfigDocument carries the layer name used below; any other
            // document fails the check.
            var docView = view.Document as DeviceFreeConfigDocument;
            if (docView == null)
            {
                return false;
            }

            // The check applies only to the "Control" layer; other layers always pass.
            if (docView.SheetLayer == "Control")
            {
                bool hasAudioComponent = false;
                // Inspects top-level component nodes and the nodes directly inside copied
                // component blocks. The first AudioComponent shown in "control" mode sets the
                // flag.
                foreach (GoObject obj in objs)
                {
                    if (obj is ProcessorComponentNode)
                    {
                        ProcessorComponentNode node = obj as ProcessorComponentNode;
                        if (node == null)
                        {
                            continue;
                        }
                        var dbInfo = node.DatabaseInfo as DBProcessorComponent;
                        if (dbInfo != null && dbInfo.Type == "AudioComponent" && node.ObjectDispMode == "control")
                        {
                            hasAudioComponent = true;
                            break;
                        }
                    }
                    if (obj is ComponentBlock)
                    {
                        ComponentBlock cBlockInfo = obj as ComponentBlock;
                        if (cBlockInfo != null)
                        {
                            foreach (GoObject nodeObj in (GoGroup)cBlockInfo)
                            {
                                ProcessorComponentNode node = nodeObj as ProcessorComponentNode;
                                if (node != null)
                                {
                                    var dbInfo = node.DatabaseInfo as DBProcessorComponent;
                                    if (dbInfo != null && dbInfo.Type == "AudioComponent" && node.ObjectDispMode == "control")
                                    {
                                        hasAudioComponent = true;
                                        // This break leaves only the scan of one block; the flag
                                        // stays set and rejects the paste below.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // The rejection is shown as a warning, not an error, and still stops the sequence.
                if (hasAudioComponent)
                {
                    string message = localizer.GetMessage(localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DUPLICATE, null);
                    ShowMessageBox("warning", message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  Add可能数チェック
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <param name="vals">オブジェクトの貼付け時のパラメータ</param>
        /// <returns>true:貼り付け可,false:貼り付け不可</returns>
        protected bool CheckAddComponentCount(DeviceFreeConfigDrawView view, List<Dictionary<string, object>> vals)
        {
            if (view == null)
            {
                return false;
            }

            // Stays true when nothing needs counting.
            bool ret = true;

            List<string> compData = new List<string>();
            // Builds one "dbkey/typename" string per component entry. Example: db key "K" and type
            // "T" give "K/T". Repeats are kept, so each pasted instance is counted.
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("object_type") && val.ContainsKey("object_db_key") && val.ContainsKey("object_type_name"))
                {
                    if (val["object_type"].ToString() != "component")
                    {
                        continue;
                    }
                    var dbkey = val["object_db_key"].ToString();
                    var typename = val["object_type_name"].ToString();
                    // Entries with an empty key or type name are left out of the count.
                    if (dbkey == string.Empty || typename == string.Empty)
                    {
                        continue;
                    }
                    compData.Add(dbkey + "/" + typename);
                }
            }

            // Without component entries the view is not consulted and the check passes.
            if (0 < compData.Count)
            {
                ret = view.CanAddComponents(compData, true);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// シーケンスの制御メソッドです。
        /// </summary>
        protected override void Cycle()
        {
            // Work is done only while the base sequence is running; each call advances the state
            // machine by one handler.
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                bool exec = this.ExecSequence();
                if (exec)
                {
                    // A true result from a waiting state just means "keep waiting"; success is
                    // sent only after the final step has reset the state to INIT, with progress
                    // 100 and the accumulated reply.
                    if (this.m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        this.SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.m_replyCmdInfo.Key, this.m_replyCmdInfo.Vals, 100);
                    }
                }
                else
                {
                    // Any false result from a step handler is reported as failure with progress 0
                    // and the reply info as it stands.
                    this.SendResult(SEQ_RESULT_FLAG_FAILED, this.m_replyCmdInfo.Key, this.m_replyCmdInfo.Vals, 0);
                }
            }

            // The base cycle runs on every call, whatever the execution state.
            base.Cycle();
        }

        /// <summary>
        /// タイムアウト時に呼ばれる抽象メソッド
        /// </summary>
        protected override void Timeout()
        {
            // Timeout reports failure with the reply info; after a paste request was sent this
            // already holds the request key, targets and values.
            this.SendResult(SEQ_RESULT_FLAG_FAILED, this.m_replyCmdInfo.Key, this.m_replyCmdInfo.Vals, 0);
        }

        /// <summary>
        /// シーケンスの進捗状況を記録して処理するメソッドです。
        /// </summary>
        /// <returns>シーケンスが実行できるかどうか</returns>
        private bool ExecSequence()
        {
            // Each handler returns true to go on or keep waiting and false to fail the sequence.
            bool ret = true;
            switch (this.m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = this.SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_PASTE_OBJECTS:
                    ret = this.SeqWaitPasteObjects();
                    break;
                case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS:
                    ret = this.SeqAddComponentConnects();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS:
                    ret = this.SeqWaitAddComponentConnects();
                    break;
                // INIT is the finished state, and any unknown value is treated the same, so
                // neither does further work.
                case SEQ_STATE.SEQ_STATE_INIT:
                default:
                    ret = false;
                    break;
            }
            
            return ret;
        }

        /// <summary>
        /// 開始状態で呼ばれるメソッド
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            // Labels are made unique before the paste parameters are built, because the builders
            // copy the label values.
            bool ret = true;

            // 貼り付けるオブジェクトのインスタンス名を重複しないものにする
            ret = SeqChangeObjectLabel();

            // The paste request is sent only when relabelling succeeded; SeqChangeObjectLabel
            // itself always returns true.
            if (ret)
            {
                ret = this.SeqPasteObjects();
            }
            return ret;
        }

        /// <summary>
        /// インスタンス名のユニーク対応を行います。
        /// </summary>
        /// <returns></returns>
        private bool SeqChangeObjectLabel()
        {
            bool ret = true; // インスタンス名を置き換えられているので、常に成功

            // Existing labels come from the view that sent the command, in three separate
            // namespaces: user-defined groups, external speakers and Dante devices.
            List<string> existUDGroupLabels = LabelMaker.DeviceGroupLabels(this.SeqCmd.Sender as GoView);
            List<string> existExternalSpeakerLabels = LabelMaker.ExternalSpeakerLabels(this.SeqCmd.Sender as GoView);
            List<string> existDanteDeviceLabels = LabelMaker.DanteDeviceLabels(this.SeqCmd.Sender as GoView);

            // Entries are renamed in list order, and each new label joins its list, so a later
            // entry in the same paste also avoids the labels given to earlier ones.
            foreach (Dictionary<string, object> val in this.m_pasteVals)
            {
                if (val.ContainsKey("object_type"))
                {
                    string objType = val["object_type"].ToString();

                    // ユーザ定義グループはインスタンス名の置き換え対象
                    if (objType == "user_defined_group")
                    {
                        // Entries missing the id or label are left untouched.
                        if (val.ContainsKey("udgroup_uniq_id") && val.ContainsKey("udgroup_label"))
                        {
                            string udgroupID = val["udgroup_uniq_id"].ToString();
                            string udgroupLabel = val["udgroup_label"].ToString();

                            // 重複しないインスタンス名を作成する
                            udgroupLabel = LabelMaker.GetNameNoDup(udgroupLabel, existUDGroupLabels, LabelMaker.Delimiter.Parentheses, 2);

                            //貼り付け時のラベル名に設定
                            val["udgroup_label"] = udgroupLabel;

                            // 重複しないか確認するためのリストにも追加
                            existUDGroupLabels.Add(udgroupLabel);
                        }
                    }
                    // 外部スピーカはインスタンス名の置き換え対象
                    else if (objType == "external_device")
                    {
                        if (val.ContainsKey("extdev_uniq_id") && val.ContainsKey("extdev_type") && val.ContainsKey("extdev_label"))
                        {
                            string extDevID = val["extdev_uniq_id"].ToString();
                            string extDevLabel = val["extdev_label"].ToString();
                            string extDevType = val["extdev_type"].ToString();
                            // Speakers use a parenthesis delimiter and Dante devices a hyphen.
                            // Other external device types keep their copied label.
                            if (extDevType == "Speaker")
                            {
                                // 重複しないインスタンス名を作成する
                                extDevLabel = LabelMaker.GetNameNoDup(extDevLabel, existExternalSpeakerLabels, LabelMaker.Delimiter.Parentheses, 2);
                                
                                //貼り付け時のラベル名に設定
                                val["extdev_label"] = extDevLabel;
                                
                                // 重複しないか確認するためのリストにも追加
                                existExternalSpeakerLabels.Add(extDevLabel);
                            }
                            // DDはインスタンス名の置き換え対象
                            else if (extDevType == "Dante")
                            {
                                // 重複しないインスタンス名を作成する
                                extDevLabel = LabelMaker.GetNameNoDup(extDevLabel, existDanteDeviceLabels, LabelMaker.Delimiter.Hyphen, 2);

                                //貼り付け時のラベル名に設定
                                val["extdev_label"] = extDevLabel;

                                // 重複しないか確認するためのリストにも追加
                                existDanteDeviceLabels.Add(extDevLabel);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// オブジェクトの貼付けを本体に指示する。
        /// </summary>
        /// <returns>true:指示成功,false:指示失敗</returns>
        private bool SeqPasteObjects()
        {
            // The paste request needs the view's UniqueID as the target sheet.
            if (!this.Key.ContainsKey("view"))
            {
                return false;
            }
            var view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }
            bool ret = true;

            // 本体に指示を出す。
            Dictionary<string, object> keyVal = new Dictionary<string, object>();
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            // Counts virtual devices per model before any is built. Example: two devices of model
            // "M" and one of "N" give {M:2, N:1}. The count tells the unit ID search how many free
            // IDs to reserve in one query.
            Dictionary<string, int> modelAddNums = new Dictionary<string, int>();

            if (0 < this.m_pasteVals.Count)
            {
                foreach (Dictionary<string, object> val in this.m_pasteVals)
                {
                    if (val.ContainsKey("object_type") && (val["object_type"].ToString() == "virtual_device") &&
                        val.ContainsKey("dev_model"))
                    {
                        string model = val["dev_model"].ToString();
                        if (modelAddNums.ContainsKey(model))
                        {
                            int count = modelAddNums[model];
                            modelAddNums[model] = count + 1;
                        }
                        else
                        {
                            modelAddNums.Add(model, 1);
                        }
                    }
                }
            }

            if (0 < this.m_pasteVals.Count)
            {
                // For each model, addModelUnitIDs holds the unit IDs already handed out in this
                // paste and modelUnitIDs the free IDs still left. Both persist across all devices
                // of the paste.
                Dictionary<string, List<int>> addModelUnitIDs = new Dictionary<string, List<int>>();
                Dictionary<string, List<int>> modelUnitIDs = new Dictionary<string, List<int>>();
                foreach (Dictionary<string, object> val in this.m_pasteVals)
                {
                    if (val.ContainsKey("object_type"))
                    {
                        string objType = val["object_type"].ToString();

                        // device
                        if (objType == "virtual_device")
                        {
                            // Each entry's result is checked at once, so any failure stops the
                            // paste before the request below.
                            ret = this.GetPasteValForDevice(ref vals, ref addModelUnitIDs, ref modelUnitIDs, modelAddNums, val);
                        }
                        // external_device
                        else if (objType == "external_device")
                        {
                            // External devices with no extdev_type, or with a type other than
                            // Speaker or Dante, add nothing and do not fail.
                            if (val.ContainsKey("extdev_type"))
                            {
                                string extDevType = val["extdev_type"].ToString();

                                // external_speaker
                                if (extDevType == "Speaker")
                                {
                                    ret = this.GetPasteValForExternalSpeaker(ref vals, val);
                                }
                                // dante
                                else if (extDevType == "Dante")
                                {
                                    ret = this.GetPasteValForDanteDevice(ref vals, val);
                                }
                            }
                        }
                        // user_defined_group
                        else if (objType == "user_defined_group")
                        {
                            ret = this.GetPasteValForUserDefinedGroup(ref vals, val);
                        }
                        // component
                        else if (objType == "component")
                        {
                            ret = this.GetPasteValForComponent(ref vals, val);
                        }
                        // The first entry that cannot be turned into parameters aborts the paste
                        // before any request is sent.
                        if (!ret)
                        {
                            return false;
                        }
                    }
                }
            }

            // The request key names the target sheet; every parameter dictionary also carries
            // sheet_uniq_id.
            keyVal.Add("sheet_uniq_id", view.UniqueID);

            // 要求コマンドを発行
            ret = ConnectorInterface.request(this.RequestID, "asc_cmd:paste_object", keyVal, vals);
            // After a successful request the reply key becomes the request key plus the target
            // groups under "objs". The reply values become the parameter list that was sent.
            if (ret)
            {
                this.m_replyCmdInfo.Key.Clear();
                this.m_replyCmdInfo.Key = keyVal;
                this.m_replyCmdInfo.Key.Add("objs", this.m_pasteToGroups);
                this.m_replyCmdInfo.Vals.Clear();
                this.m_replyCmdInfo.Vals = vals;
            }
            if (ret)
            {
                // Moving to the wait state reports progress 40.
                ret = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_PASTE_OBJECTS);
            }

            return ret;
        }

        /// <summary>
        /// オブジェクト貼り付け完了待ち状態で呼ばれるメソッド
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitPasteObjects()
        {
            bool ret = true;

            // 正しいシーケンスIDのみを取得
            List<SequenceCommandInfo> rcvs = new List<SequenceCommandInfo>();
            // Takes the queued replies; with none yet the step returns true and waits for the next
            // cycle.
            PopReceiveInfoList(ref rcvs);
            if (rcvs.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo rcv in rcvs)
            {
                // Replies to other requests or commands, and those with Result 1, are skipped, so
                // the state keeps waiting.
                if (rcv.RequestID != RequestID || rcv.Cmd != "asc_cmd:paste_object" || rcv.Result == 1u)
                {
                    continue;
                }

                // For this result code the device-compatibility message appears only when the
                // first returned value is a virtual_device; the sequence fails either way.
                if (rcv.Result == 0x80000006u)
                {
                    string message = string.Empty;
                    if (0 < rcv.Vals.Count)
                    {
                        var val = rcv.Vals.First();
                        if (val.ContainsKey("object_type") && val["object_type"].ToString() == "virtual_device")
                        {
                            message = localizer.GetMessage(localizer.TR_KEY_DEVICE_PASTE_NOT_COMPATIBLE, null);
                        }
                    }
                    if (message != string.Empty)
                    {
                        ShowMessageBox("error", message);
                    }
                    ret = false;
                }
                else if (rcv.Result == 0x80000000u)
                {
                    ret = false;
                }
                else
                {
                    // オブジェクトのCADデータの作成
                    if (rcv.Key.ContainsKey("object_cad_data"))
                    {
                        this.m_replyCmdInfo.Key.Add("object_cad_data", rcv.Key["object_cad_data"].ToString());
                    }
                    else
                    {
                        ret = false;
                    }
                }

                // A good reply moves on to rebuilding component connections, with progress 60.
                if (ret)
                {
                    ret = this.NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
                }
            }
            return ret;
        }

        /// <summary>
        /// コンポーネント間の接続作成状態で呼ばれるメソッド
        /// </summary>
        /// <returns></returns>
        private bool SeqAddComponentConnects()
        {
            bool ret = true;

            List<Dictionary<string, object>> valAddCpt = new List<Dictionary<string, object>>();
            // Only component block targets rebuild links. On a project sheet no target qualifies,
            // so the sequence goes straight to INIT below.
            foreach (GoObject group in this.m_pasteToGroups)
            {
                if (!(group is ComponentBlock))
                {
                    continue;
                }
                GoGroup groupObj = (GoGroup)group;
                // Every copied Link becomes connection parameters that use the first address in
                // each mapping list.
                foreach (GoObject linkObj in this.m_copyObjs)
                {
                    if (linkObj is Link)
                    {
                        // The builder's result is not checked; a link it cannot resolve adds
                        // nothing further and the loop continues.
                        GetPasteValForLink(ref valAddCpt, linkObj as Link);
                    }
                }
                foreach (var oldnewAddrKeyValue in this.m_cptOldAddrToNewAddrs)
                {
                    // Dropping the head of each list makes the next target block use the next
                    // instance's addresses. Example: ["N1", "N2"] serves the first block with N1,
                    // then becomes ["N2"] for the second.
                    oldnewAddrKeyValue.Value.RemoveAt(0); // 最初のCPTアドレスを削除
                }
            }
            if (0 < valAddCpt.Count)
            {
                // The view is read only when connections are to be sent, for the DeviceUID the
                // request is keyed by.
                DeviceFreeConfigDrawView deviceFreeConfigDrawView = this.Key["view"] as DeviceFreeConfigDrawView;
                if (deviceFreeConfigDrawView == null)
                {
                    return false;
                }

                Dictionary<string, object> keyAddCpt = new Dictionary<string, object>();
                keyAddCpt.Add("deviceGUID", deviceFreeConfigDrawView.DeviceUID);
                // Connections for all target blocks go out in a single "add_cpt_connect" request.
                ret = ConnectorInterface.request(this.RequestID, "add_cpt_connect", keyAddCpt, valAddCpt);
                if (ret)
                {
                    // Waiting for the connection reply reports progress 80.
                    ret = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
                }
            }
            else
            {
                // With no links to rebuild the sequence finishes here, and the next Cycle reports
                // success.
                ret = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }

        /// <summary>
        /// コンポーネント間の接続作成完了待ち状態で呼ばれるメソッド
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitAddComponentConnects()
        {
            bool ret = true;

            // 正しいシーケンスIDのみを取得
            List<SequenceCommandInfo> rcvs = new List<SequenceCommandInfo>();
            // As in the paste wait, no queued reply means keep waiting.
            PopReceiveInfoList(ref rcvs);
            if (rcvs.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo rcv in rcvs)
            {
                // Only this request's "add_cpt_connect" reply is handled; Result 1 is skipped like
                // a foreign reply.
                if (rcv.RequestID != RequestID || rcv.Cmd != "add_cpt_connect" || rcv.Result == 1u)
                {
                    continue;
                }

                // 接続するコンポーネント間の配置と種類をもってしても接続できない場合は、falseとする。
                if (rcv.Result == 0x80000000u)
                {
                    // This result code fails the sequence, and nothing is added to the reply.
                    ret = false;
                }

                if (ret)
                {
                    // The returned connection values are appended after the pasted object
                    // parameters in the reply values.
                    foreach (var valAddCpt in rcv.Vals)
                    {
                        this.m_replyCmdInfo.Vals.Add(valAddCpt);
                    }
                }

                if (ret)
                {
                    // Reaching INIT lets Cycle send the final success result.
                    ret = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return ret;
        }

        /// <summary>
        /// 内部状態を遷移させ、進捗状況をビューに通知するメソッドです。
        /// </summary>
        /// <param name="seqState">シーケンス内部状態</param>
        /// <returns>遷移結果</returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            // The state is stored before NextStep, so the next cycle dispatches to the new
            // handler.
            this.m_seqState = seqState;

            // 次のBehaviorを実行する。
            this.NextStep();

            // 進捗状況をビューに通知する。
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is 20 times the state's ordinal: WAIT_PASTE_OBJECTS (2) gives 40,
                // ADD_COMPONENT_CONNECTS (3) gives 60 and WAIT_ADD_COMPONENT_CONNECTS (4) gives
                // 80. INIT reports nothing here, because Cycle sends 100.
                float progress = 20f * (int)seqState;
                // Progress is reported with the sequence's own Key and Vals, not the reply info.
                this.SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)progress);
            }

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのvirtual_deviceのパラメータを作成する
        /// </summary>
        /// <param name="vals">virtual_deviceのパラメータ用コンテナ</param>
        /// <param name="addModelUnitIDs">追加に使用するUNIT IDリストのリスト</param>
        /// <param name="modelUnitIDs">空きのUNIT IDリストのリスト</param>
        /// <param name="modelAddNums">機種毎に追加するデバイスの数</param>
        /// <param name="val">virtual_deviceのm_pasteValsパラメータ</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForDevice(
                                ref List<Dictionary<string, object>> vals, 
                                ref Dictionary<string, List<int>> addModelUnitIDs, 
                                ref Dictionary<string, List<int>> modelUnitIDs, 
                                Dictionary<string, int> modelAddNums, 
                                Dictionary<string, object> val)
        {
            // A device entry must carry its id, unit id, model and path, or the whole paste fails.
            if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("dev_unit_id") || !val.ContainsKey("dev_model") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            string devUniqID = val["dev_uniq_id"].ToString();
            string devModel = val["dev_model"].ToString();

            // The model must have been counted in SeqPasteObjects; that count sets how many unit
            // IDs to reserve.
            if (!modelAddNums.ContainsKey(devModel))
            {
                return false;
            }
            int addNum = modelAddNums[devModel];

            List<int> addUnitIDs = new List<int>();
            // The list stored in the dictionary is the same object as addUnitIDs, so the Add at
            // the end updates the entry directly.
            if (addModelUnitIDs.ContainsKey(devModel))
            {
                addUnitIDs = addModelUnitIDs[devModel];
            }
            else
            {
                addModelUnitIDs.Add(devModel, addUnitIDs);
            }

            List<int> unitIDs = new List<int>();
            // Later devices of a model draw from the free list cached by the first one. Only the
            // first device of each model queries the model's range and asks for addNum free IDs
            // from the minimum, excluding IDs already assigned.
            if (modelUnitIDs.ContainsKey(devModel))
            {
                unitIDs = modelUnitIDs[devModel];
            }
            else
            {
                int minUnitID = 0;
                int maxUnitID = 0;
                if (!Common.UnitIDSearcher.GetUnitIDRange(devModel, out minUnitID, out maxUnitID))
                {
                    return false;
                }

                // A nonzero return from the unit ID search means too few free IDs; a warning is
                // shown and the paste fails.
                if (Common.UnitIDSearcher.GetAvailableUnitIDs(devModel, minUnitID, addNum, out unitIDs, addUnitIDs) != 0)
                {
                    string message = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID, null);
                    ShowMessageBox("warning", message);
                    return false;
                }
                // An empty result is not cached, and the device then fails for lack of an ID.
                if (0 < unitIDs.Count)
                {
                    modelUnitIDs.Add(devModel, unitIDs);
                }
            }

            int devUnitID = 0;
            if (0 < unitIDs.Count)
            {
                // Takes the lowest-listed free ID. Example: free [3, 4] for model "M" gives the
                // first device 3 and the second 4, leaving the cached list empty.
                devUnitID = unitIDs.First();
                unitIDs.Remove(devUnitID);
                modelUnitIDs[devModel] = unitIDs;
            }
            else
            {
                return false;
            }
            // Records the ID as used for this model, so a later search for it excludes the ID.
            addUnitIDs.Add(devUnitID);

            Dictionary<string, object> valAddDevice = new Dictionary<string, object>();
            valAddDevice.Add("object_type", "virtual_device");
            valAddDevice.Add("dev_uniq_id", devUniqID);
            // The source id and unit id are sent with the new GUID and new unit ID, so each pasted
            // device is tied to the device it was copied from.
            valAddDevice.Add("dev_unit_id", val["dev_unit_id"]);
            valAddDevice.Add("dev_new_uniq_id", Common.GuidCreator.NewGuid());
            valAddDevice.Add("dev_new_unit_id", devUnitID);
            valAddDevice.Add("object_dir_path", val["object_dir_path"]);
            valAddDevice.Add("sheet_uniq_id", view.UniqueID);
            vals.Add(valAddDevice);

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのexternal_speakerのパラメータを作成する
        /// </summary>
        /// <param name="vals">external_speakerのパラメータ用コンテナ</param>
        /// <param name="val">external_speakerのm_pasteValsパラメータ</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForExternalSpeaker(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // Only the id and path are checked here; model and label are then read as required
            // values.
            if (!val.ContainsKey("extdev_uniq_id") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            string extDevID = val["extdev_uniq_id"].ToString();
            string speakerModel = val["extdev_model"].ToString();
            string extDevLabel = val["extdev_label"].ToString();

            Dictionary<string, object> valPasteExternalSpeaker = new Dictionary<string, object>();
            valPasteExternalSpeaker.Add("object_type", "external_device");
            valPasteExternalSpeaker.Add("extdev_uniq_id", extDevID);
            // Every pasted speaker gets a fresh GUID, even when one copied speaker is pasted
            // several times.
            valPasteExternalSpeaker.Add("extdev_new_uniq_id", Common.GuidCreator.NewGuid());
            valPasteExternalSpeaker.Add("extdev_type", "Speaker");
            valPasteExternalSpeaker.Add("extdev_model", speakerModel);
            valPasteExternalSpeaker.Add("extdev_label", extDevLabel);
            valPasteExternalSpeaker.Add("object_dir_path", val["object_dir_path"]);
            valPasteExternalSpeaker.Add("sheet_uniq_id", view.UniqueID);
            // The speaker way is forwarded only when the copy data has one.
            if (val.ContainsKey("extdev_speaker_way"))
            {
                valPasteExternalSpeaker.Add("extdev_speaker_way", val["extdev_speaker_way"]);
            }

            vals.Add(valPasteExternalSpeaker);

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのdante_deviceのパラメータを作成する
        /// </summary>
        /// <param name="vals">dante_deviceのパラメータ用コンテナ</param>
        /// <param name="val">dante_deviceのm_pasteValsパラメータ</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForDanteDevice(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // Channel counts are required because they determine the Dante device type name.
            if (!val.ContainsKey("extdev_uniq_id") || !val.ContainsKey("extdev_label") || !val.ContainsKey("input_ch_num") || !val.ContainsKey("output_ch_num") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            string extDevID = val["extdev_uniq_id"].ToString();
            string extDevLabel = val["extdev_label"].ToString();

            int input_ch_num = 0, output_ch_num = 0;
            // Both channel counts must parse as integers, or the paste fails.
            if (!int.TryParse(val["input_ch_num"].ToString(), out input_ch_num) || !int.TryParse(val["output_ch_num"].ToString(), out output_ch_num)) 
            {
                return false;
            }

            // The type name comes from the input and output channel counts; the counts are also
            // sent as integers.
            string typeName = DanteDeviceNode.GetDeviceTypeName(input_ch_num, output_ch_num);
            Dictionary<string, object> valPasteDevDante = new Dictionary<string, object>();
            valPasteDevDante.Add("object_type", "external_device");
            valPasteDevDante.Add("object_type_name", typeName);
            valPasteDevDante.Add("extdev_uniq_id", extDevID);
            valPasteDevDante.Add("extdev_new_uniq_id", Common.GuidCreator.NewGuid());
            valPasteDevDante.Add("extdev_type", "Dante");
            valPasteDevDante.Add("extdev_label", extDevLabel);
            valPasteDevDante.Add("input_ch_num", input_ch_num);
            valPasteDevDante.Add("output_ch_num", output_ch_num);
            valPasteDevDante.Add("object_dir_path", val["object_dir_path"]);
            valPasteDevDante.Add("sheet_uniq_id", view.UniqueID);

            vals.Add(valPasteDevDante);

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのuser_defined_groupのパラメータを作成する
        /// </summary>
        /// <param name="vals">user_defined_groupのパラメータ用コンテナ</param>
        /// <param name="val">user_defined_groupのm_pasteValsパラメータ</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForUserDefinedGroup(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("udgroup_uniq_id") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = this.Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            string udGroupID = val["udgroup_uniq_id"].ToString();
            string udGroupLabel = val["udgroup_label"].ToString();

            Dictionary<string, object> valPasteUDGroup = new Dictionary<string, object>();
            valPasteUDGroup.Add("object_type", "user_defined_group");
            valPasteUDGroup.Add("udgroup_uniq_id", udGroupID);
            // Reuses the new id assigned during the project-sheet check, so it matches the
            // rewritten object_dir_path of objects nested in this group.
            valPasteUDGroup.Add("udgroup_new_uniq_id", val["udgroup_new_uniq_id"]);
            valPasteUDGroup.Add("udgroup_label", udGroupLabel);
            valPasteUDGroup.Add("object_dir_path", val["object_dir_path"]);
            valPasteUDGroup.Add("sheet_uniq_id", view.UniqueID);

            vals.Add(valPasteUDGroup);

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのcomponentのパラメータを作成する
        /// </summary>
        /// <param name="vals">componentのパラメータ用コンテナ</param>
        /// <param name="val">componentのm_pasteValsパラメータ</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForComponent(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // A component entry must carry its memory name and address and its database key and
            // type name.
            if (!val.ContainsKey("memory_name") || !val.ContainsKey("memory_addr") || !val.ContainsKey("object_db_key") || !val.ContainsKey("object_type_name"))
            {
                return false;
            }

            DeviceFreeConfigDrawView view = this.Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }

            // コンポーネントの基本情報の取得
            string memAdd = "";
            // Type info is looked up from the device database for the view's model; without it the
            // component cannot be pasted.
            ComponentTypeInfo cpt = this.GetComponentTypeInfo(val["object_db_key"].ToString(), val["object_type_name"].ToString());
            if (cpt == null)
            {
                return false;
            }

            // A component with a fixed component ID takes that ID's address. An empty result, or
            // no fixed ID, falls back to the view's next free address.
            if (cpt.Ditails != null && cpt.Ditails.FixedComponentID != "")
            {
                // 固定IDのコンポーネントはそのIDのアドレスを使用する
                memAdd = view.GetComponentAddress(cpt.Ditails.FixedComponentID);
            }
            if (memAdd == "")
            {
                memAdd = view.GetNextComponentAddress();
            }

            bool ret = true;

            Dictionary<string, object> valPasteComponent = new Dictionary<string, object>();
            string memName = val["memory_name"].ToString();
            // The old address is sent as cpt_address and the new one as cpt_new_address, with the
            // view's component ID for the new address.
            string oldMemAdd = val["memory_addr"].ToString();
            valPasteComponent.Add("object_type", "component");
            valPasteComponent.Add("dev_uniq_id", view.DeviceUID);
            valPasteComponent.Add("cpt_name", memName);
            valPasteComponent.Add("cpt_address", oldMemAdd);
            valPasteComponent.Add("cpt_new_address", memAdd);
            valPasteComponent.Add("cpt_new_id", view.GetComponentID(memAdd));
            vals.Add(valPasteComponent);

            // Each new address is appended under the old one in assignment order, which lets
            // SeqAddComponentConnects hand the addresses out block by block.
            if (this.m_cptOldAddrToNewAddrs.ContainsKey(oldMemAdd)) // more than 2
            {
                this.m_cptOldAddrToNewAddrs[oldMemAdd].Add(memAdd);
            }
            else // first
            {
                this.m_cptOldAddrToNewAddrs[oldMemAdd] = new List<string> { memAdd };
            }

            return ret;
        }

        /// <summary>
        /// 本体に与えるためのlinkのパラメータを作成する
        /// </summary>
        /// <param name="vals">componentのパラメータ用コンテナ</param>
        /// <param name="link">コンポーネント間接続</param>
        /// <returns>パラメータ作成結果</returns>
        private bool GetPasteValForLink(ref List<Dictionary<string, object>> vals, Link link)
        {
            if (link == null)
            {
                return false;
            }

            DeviceFreeConfigDrawView view = this.Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }

            // コンポーネント接続元情報
            Port fromPort = view.SearchFromConnectedComponentPort(link.FromPort as Port) as Port;
            List<Port> toPorts = view.SearchToConnectedComponentPort(link.ToPort as Port);
            if (fromPort == null || toPorts == null)
            {
                return false;
            }

            foreach (Port toPort in toPorts)
            {
                // When a transmitter feeds the target port, the source address keeps its copied
                // value and is not remapped. Example: old source "A" mapped to ["N1"] stays "A",
                // while the target end is still remapped.
                bool isExistConnectedTransmitter = (view.SearchFromConnectedTransmitter(toPort) != null ? true : false);
                // コンポーネント接続先情報
                ProcessorComponentNode fromCpt = fromPort.Node as ProcessorComponentNode;
                ProcessorComponentNode toCpt = toPort.Node as ProcessorComponentNode;
                // A resolved port whose node is not a processor component stops the link.
                // Connections already added for earlier target ports stay in the list.
                if ((fromCpt == null) || (toCpt == null))
                {
                    return false;
                }
                string fromCptAddress = fromCpt.ComponentAddress;
                string toCptAddress = toCpt.ComponentAddress;
                // Addresses absent from the mapping belong to components that were not pasted and
                // are used unchanged.
                if (!isExistConnectedTransmitter && this.m_cptOldAddrToNewAddrs.ContainsKey(fromCpt.ComponentAddress))
                {
                    fromCptAddress = this.m_cptOldAddrToNewAddrs[fromCpt.ComponentAddress].First();
                }
                if (this.m_cptOldAddrToNewAddrs.ContainsKey(toCpt.ComponentAddress))
                {
                    toCptAddress = this.m_cptOldAddrToNewAddrs[toCpt.ComponentAddress].First();
                }
                // One connection dictionary is built per source port and resolved target port
                // pair.
                Dictionary<string, object> valAddCpt = new Dictionary<string, object>();
                valAddCpt.Add("from_cpt", fromCptAddress);
                valAddCpt.Add("from_cpt_port", fromPort.PortID);
                valAddCpt.Add("to_cpt", toCptAddress);
                valAddCpt.Add("to_cpt_port", toPort.PortID);
                if (!vals.Contains(valAddCpt))
                {
                    vals.Add(valAddCpt);
                }
            }
            return true;
        }

        /// <summary>
        /// 共通-処理-0073:コンポーネント型取得に与えるためのコンポーネントの型情報を取得する
        /// </summary>
        /// <param name="objDBKey">コンポーネントのデータベースキー情報</param>
        /// <param name="objTypeName">コンポーネントの型情報</param>
        /// <returns>成功:コンポーネントの型情報、失敗:null</returns>
        private ComponentTypeInfo GetComponentTypeInfo(string objDBKey, string objTypeName)
        {
            // An empty key or type name yields null, which GetPasteValForComponent treats as
            // failure.
            if ((objDBKey == "") || (objTypeName == ""))
            {
                return null;
            }

            // ビューの取得
            DeviceFreeConfigDrawView view = this.Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return null;
            }

            // デバイス記述部からシリーズ名を取得
            string seriesName = string.Empty;
            // The series name for the view's model is read from the device description and selects
            // the "Device:" database entry.
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesName, view.ModelName))
            {
                return null;
            }

            // デバイスデータベースからデバイスデータベースオブジェクトを取得
            var dbDev = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + seriesName) as DBDevice;
            if (dbDev == null)
            {
                return null;
            }

            ComponentTypeInfo typeInfo = null;
            // Only the first processor component whose database key matches is used; its type info
            // for the given type name may itself be null.
            foreach (DBProcessorComponent dbProcComponent in dbDev.GetProcessorComponents(view.ModelName))
            {
                if (dbProcComponent.DatabaseKey != objDBKey)
                {
                    continue;
                }

                typeInfo = dbProcComponent.GetComponentTypeInfo(objTypeName);
                break;
            }

            return typeInfo;
        }
    }
}
