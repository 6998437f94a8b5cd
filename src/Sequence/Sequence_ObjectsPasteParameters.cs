/*
 * Checks whether copied parameters can be pasted onto the current selection, then asks the
 * connector to paste them. CanExecSequence picks a check by the view's type. Project sheets
 * compare virtual devices by paste type, fixed configuration sheets match component memories by
 * name, and free configuration sheets match processor components by name or alias. Each check
 * reads the global copy buffer, fills m_pasteKey and m_pasteVals, and shows an error box when it
 * rejects. On the first running cycle SeqPastePrmsObjects sends one "asc_cmd:paste_prms_object"
 * request built from those two collections, and later cycles wait for the reply that carries this
 * RequestID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Designer.Common;

namespace Designer.Sequence
{
    /// <summary>
    /// 設計情報コピーペースト(パラメータペースト)処理
    /// 　※本クラスを基底クラスとして本処理の実処理を行うクラス内につくり込む
    /// </summary>
    class Sequence_ObjectsPasteParameters : Sequence
    {
        #region enum

        /// <summary>
        /// The sequence starts at START and INIT marks completion; SEQ_STATE_NUM (3) is the
        /// progress denominator, so WAIT reports 66.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,                         // 初期状態
            SEQ_STATE_START,                        // 開始
            SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS,      // 接続対象のパラメータペースト処理完了待ち
            SEQ_STATE_NUM
        }

        #endregion

        #region メンバ

        /// <summary>
        /// Request key built by the sheet check: object_type from the first copy info, plus device
        /// ids and, for components, a "memories" list. Dictionary.Add throws on a duplicate key, so
        /// the check expects this to be empty on entry.
        /// </summary>
        private Dictionary<string, Object> m_pasteKey = new Dictionary<string, Object>();
        /// <summary>
        /// One entry per selected paste target found by the sheet check; SeqPastePrmsObjects
        /// filters it into the request values, and an empty result makes the start step fail.
        /// </summary>
        private List<Dictionary<string, Object>> m_pasteVals = new List<Dictionary<string, Object>>();

        /// <summary>
        /// 処理状態
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        #endregion

        #region プロパティ

        public SEQ_STATE SeqState
        {
            get
            {
                return (this.m_seqState);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_ObjectsPasteParameters(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_ObjectsPasteParameters()
        {

        }

        /// <summary>
        /// シーケンス実行判定
        /// </summary>
        protected override bool CanExecSequence()
        {
            // キー情報の存在チェック(表示シート)
            if (!Key.ContainsKey("view")) { return (false); }
            // A "view" value of any other type gives null here and rejects the sequence.
            Diagram.DesignerDrawView drawView = Key["view"] as Diagram.DesignerDrawView;
            if (null == drawView) { return (false); }

            // シーケンス実行判定分岐
            bool ret = true;
            // A DesignerDrawView of none of the three types keeps ret true with nothing collected,
            // so the start step later finds no targets and fails.
            if (drawView is Diagram.ProjectDrawView)
            {
                // プロジェクトシート
                ret = this.CanExecSequenceForProjectSheet(drawView as Diagram.ProjectDrawView);
            }
            else if (drawView is Diagram.DeviceFixedConfigDrawView)
            {
                // デバイス固定部分構成シート
                ret = this.CanExecSequenceForDeviceFixedConfigSheet(drawView as Diagram.DeviceFixedConfigDrawView);
            }
            else if (drawView is Diagram.DeviceFreeConfigDrawView)
            {
                // デバイス自由部分構成シート
                ret = this.CanExecSequenceForDeviceFreeConfigSheet(drawView as Diagram.DeviceFreeConfigDrawView);
            }

            return ret;
        }

        /// <summary>
        /// シーケンス実行判定(プロジェクトシート)
        /// </summary>
        protected virtual bool CanExecSequenceForProjectSheet(Diagram.ProjectDrawView view)
        {
            if (null == view) { return (false); }
            Dictionary<string, Object> pasteKey = new Dictionary<string, Object>();
            List<Dictionary<string, Object>> pasteVals = new List<Dictionary<string, Object>>();
            DevDescReader dev_reader = DevDescReaderInstance.instance();
            Diagram.CopyTemporaryData copyData = Diagram.GlobalTemporaryInstance.instance().CopyData;
            String copyDevName = string.Empty;

            // コピー情報更新
            if (0 >= copyData.Objects.Count) { copyData.UpdateObjects(view); }
            var copyObjs = copyData.Objects;
            List<Dictionary<string, Object>> copyInfoList = copyData.CopyInfoList;

            // メッセージ編集
            string message = string.Empty;

            // 当該シーケンスが対象とするコピー情報は１オブジェクトのみ
            if (1 < copyInfoList.Count)
            {
                // More than one copy info is rejected with an error box; exactly one is required,
                // and zero returns false silently in the else branch below.
                message = localizer.GetMessage(localizer.TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_MULTI_COPY);
                MessageBoxController.ShowError(message);
                return (false);
            }

            // ペーストキー情報の編集(コピー情報から)
            if (1 == copyInfoList.Count)
            {
                // The indexers throw KeyNotFoundException if the single copy info lacks
                // "object_type" or, for devices, "dev_model" or "dev_uniq_id".
                string objType = copyInfoList[0]["object_type"].ToString();

                m_pasteKey.Add("object_type", objType);
                if (objType == "virtual_device")
                {
                    string type = copyInfoList[0]["dev_model"].ToString();

                    m_pasteKey.Add("dev_uniq_id", copyInfoList[0]["dev_uniq_id"].ToString());
                    m_pasteKey.Add("dev_model", type);
                    // The return value is ignored: if the descriptor lookup fails, copyDevName
                    // stays empty and the mismatch error below is skipped.
                    this.GetPasteParametersType(ref copyDevName, type);
                }
            }
            else
            {
                return (false);
            }

            // (表示シート側からみた)ペースト可否判定
            bool isInValidDevice = false;

            // Each selected DeviceNode whose paste type resolves either becomes a target or marks
            // the selection invalid; nodes of other types, and devices whose type cannot be
            // resolved, are skipped.
            foreach (var obj in view.Selection)
            {
                var pasteValsInfo = new Dictionary<string, Object>();

                if (obj is Diagram.DeviceNode)
                {
                    Diagram.DeviceNode devNode = obj as Diagram.DeviceNode;
                    string checkDevName = "";
                    if (this.GetPasteParametersType(ref checkDevName, devNode.ModelName))
                    {
                        // Example: the copied device resolves to series S and two devices are
                        // selected, one resolving to S and one to another name. The first is added
                        // to m_pasteVals, but the second sets isInValidDevice, so the whole paste
                        // is rejected below.
                        if (checkDevName == copyDevName)
                        {
                            pasteValsInfo.Add("object_type", "virtual_device");
                            pasteValsInfo.Add("dev_uniq_id", devNode.DeviceUID);
                            pasteValsInfo.Add("dev_model", devNode.ModelName);
                            m_pasteVals.Add(pasteValsInfo);
                            continue;
                        }
                        else
                        {
                            isInValidDevice = true;
                        }
                    }
                }
            }

            // The mismatch error puts the copied device's paste type in place of %1; when
            // copyDevName is empty this check is skipped and the method returns true.
            if (copyDevName != "" && isInValidDevice == true)
            {
                message = localizer.GetMessage(localizer.TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_TYPE);
                message = message.Replace("%1", copyDevName);
                MessageBoxController.ShowError(message);
                return false;
            }
            return (true);
        }

        /// <summary>
        /// シーケンス実行判定(デバイス固定部分構成シート)
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFixedConfigSheet(Diagram.DeviceFixedConfigDrawView view)
        {
            if (null == view) { return (false); }
            Dictionary<string, Object> pasteKey = new Dictionary<string, Object>();
            List<Dictionary<string, Object>> pasteVals = new List<Dictionary<string, Object>>();
            string copyCptName = string.Empty;
            Diagram.CopyTemporaryData copyData = Diagram.GlobalTemporaryInstance.instance().CopyData;

            // コピー情報更新
            if (0 >= copyData.Objects.Count) { copyData.UpdateObjects(view); }
            var copyObjs = copyData.Objects;
            List<Dictionary<string, Object>> copyInfoList = copyData.CopyInfoList;

            // メッセージ編集
            string message = string.Empty;

            // 複数コピーに対応
            // 一つでも名前が同じ場合にペースト可能とする
            if (0 < copyInfoList.Count)
            {
                // UIDs of distinct copied components. A second distinct cpt_uniq_id triggers the
                // multi-copy error, while several infos from one component, for example one per
                // memory, are allowed.
                List<string> cptUIDList = new List<string>();

                foreach (var copyInfo in copyInfoList)
                {
                    // Infos lacking either key are skipped for this check but are still read below
                    // when the memory list is built.
                    if (copyInfo.ContainsKey("cpt_name") && copyInfo.ContainsKey("cpt_uniq_id"))
                    {
                        string cptName = copyInfo["cpt_name"].ToString();
                        string cptUID = copyInfo["cpt_uniq_id"].ToString();

                        if (!cptUIDList.Contains(cptUID))
                        {
                            if (0 < cptUIDList.Count())
                            {
                                message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_MULTI_COPY);
                                MessageBoxController.ShowError(message);
                                return (false);
                            }
                            cptUIDList.Add(cptUID);
                            // copyCptName ends as the name of the single copied component, or
                            // stays empty if no info has both keys.
                            copyCptName = cptName;
                        }
                    }
                }
            }

            // ペーストキー情報の編集(コピー情報から)
            if (0 < copyInfoList.Count)
            {
                // Only the first info decides object_type and dev_uniq_id; dev_model comes from
                // the target view, not from the copy.
                string objType = copyInfoList[0]["object_type"].ToString();

                m_pasteKey.Add("object_type", objType);
                if (objType == "component" || objType == "component_group")
                {
                    m_pasteKey.Add("dev_uniq_id", copyInfoList[0]["dev_uniq_id"].ToString());
                    m_pasteKey.Add("dev_model", view.ModelName);
                    List<Dictionary<string, Object>> memInfoList = new List<Dictionary<string, Object>>();

                    // Every copy info must hold dev_uniq_id and the three memory keys, since the
                    // indexers throw if one is missing.
                    foreach (var copyValsInfo in copyInfoList)
                    {
                        Dictionary<string, Object> memInfo = new Dictionary<string, Object>();

                        memInfo.Add("dev_uniq_id", copyValsInfo["dev_uniq_id"].ToString());
                        memInfo.Add("memory_type", copyValsInfo["memory_type"]);
                        memInfo.Add("memory_addr", copyValsInfo["memory_addr"]);
                        memInfo.Add("memory_name", copyValsInfo["memory_name"]);
                        memInfoList.Add(memInfo);
                    }
                    m_pasteKey.Add("memories", memInfoList);
                }
            }

            // (表示シート側からみた)ペースト可否判定
            foreach (var obj in view.Selection)
            {
                // Memories is null for a component with no database entry, which takes no values.
                if (obj is Diagram.ComponentNode && (obj as Diagram.ComponentNode).Memories != null)
                {
                    // Only memories whose Uses contains "copy" can receive values.
                    foreach (var memory in (obj as Diagram.ComponentNode).Memories)
                    {
                        if (memory.Uses.Contains("copy"))
                        {
                            var pasteValsInfo = new Dictionary<string, Object>();

                            // The first copy info with a matching memory_name fills the entry and
                            // the loop breaks, so Add never meets a duplicate key; infos without
                            // memory_name are skipped.
                            foreach (var copyValsInfo in copyInfoList)
                            {
                                if (copyValsInfo.ContainsKey("memory_name"))
                                {
                                    if (copyValsInfo["memory_name"].ToString() != memory.Name)
                                    {
                                        continue;
                                    }

                                    pasteValsInfo.Add("object_type", "component");
                                    pasteValsInfo.Add("dev_uniq_id", view.DeviceUID);
                                    pasteValsInfo.Add("dev_model", view.ModelName);
                                    // Type, address and name come from the target memory, not from
                                    // the copy info. For example, a copied memory named M matched
                                    // to target memory M records the target's own type and
                                    // address.
                                    pasteValsInfo.Add("memory_type", memory.Type);
                                    pasteValsInfo.Add("memory_addr", memory.Address);
                                    pasteValsInfo.Add("memory_name", memory.Name);
                                    break;
                                }
                            }

                            if (0 < pasteValsInfo.Count())
                            {
                                m_pasteVals.Add(pasteValsInfo);
                            }
                        }
                    }
                }
                else if (obj is Diagram.ComponentGroup)
                {
                    // Groups are matched the same way, memory by memory from GetMemories, and
                    // their entries are also tagged "component".
                    foreach (var memory in (obj as Diagram.ComponentGroup).GetMemories())
                    {
                        if (memory.Uses.Contains("copy"))
                        {
                            var pasteValsInfo = new Dictionary<string, Object>();

                            foreach (var copyValsInfo in copyInfoList)
                            {
                                if (copyValsInfo.ContainsKey("memory_name"))
                                {
                                    if (copyValsInfo["memory_name"].ToString() != memory.Name)
                                    {
                                        continue;
                                    }

                                    pasteValsInfo.Add("object_type", "component");
                                    pasteValsInfo.Add("dev_uniq_id", view.DeviceUID);
                                    pasteValsInfo.Add("dev_model", view.ModelName);
                                    pasteValsInfo.Add("memory_type", memory.Type);
                                    pasteValsInfo.Add("memory_addr", memory.Address);
                                    pasteValsInfo.Add("memory_name", memory.Name);
                                    break;
                                }
                            }

                            if (0 < pasteValsInfo.Count())
                            {
                                m_pasteVals.Add(pasteValsInfo);
                            }
                        }
                    }
                }
            }

            // Rejects only when a component was copied and no selected memory matched; the error
            // is shown through ShowMessageBox here.
            if (copyCptName != "" && 0 >= m_pasteVals.Count)
            {
                message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
                message = message.Replace("%1", copyCptName);
                ShowMessageBox("error", message);
                return (false);
            }

            return (true);

        }

        /// <summary>
        /// シーケンス実行判定(デバイス自由部分構成シート)
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(Diagram.DeviceFreeConfigDrawView view)
        {
            if (null == view) { return (false); }
            Dictionary<string, Object> pasteKey = new Dictionary<string, Object>();
            List<Dictionary<string, Object>> pasteVals = new List<Dictionary<string, Object>>();
            string copyCptName = string.Empty;
            Diagram.CopyTemporaryData copyData = Diagram.GlobalTemporaryInstance.instance().CopyData;

            // コピー情報更新
            if (0 >= copyData.Objects.Count) { copyData.UpdateObjects(view); }
            var copyObjs = copyData.Objects;
            List<Dictionary<string, Object>> copyInfoList = copyData.CopyInfoList;

            // 共通チェック
            var message = string.Empty;
            // The copied objects may hold at most one processor component; the helper sets message
            // only when it rejects for that reason.
            if (!this.CanPasteParametersMultiCopy(copyObjs, ref message))
            {
                if (message != "")
                {
                    ShowMessageBox("error", message);
                }
                return false;
            }
            // An empty copy buffer or a non-processor first object fails through the null check
            // without a message.
            if (!this.CanPasteParametersNoParameter(copyObjs.FirstOrDefault() as Diagram.ProcessorComponentNode, ref message))
            {
                if (message != "")
                {
                    ShowMessageBox("error", message);
                }
                return false;
            }

            // 複数コピーに対応
            // 一つでも名前が同じ場合にペースト可能とする
            if (0 < copyInfoList.Count)
            {
                // Unlike the fixed sheet, several distinct components do not fail here;
                // copyCptName ends as the name of the last distinct UID seen.
                List<string> cptUIDList = new List<string>();

                foreach (var copyInfo in copyInfoList)
                {
                    if (copyInfo.ContainsKey("cpt_name") && copyInfo.ContainsKey("cpt_uniq_id"))
                    {
                        string cptName = copyInfo["cpt_name"].ToString();
                        string cptUID = copyInfo["cpt_uniq_id"].ToString();

                        if (!cptUIDList.Contains(cptUID))
                        {
                            cptUIDList.Add(cptUID);
                            copyCptName = cptName;
                        }
                    }
                }
            }

            // ペーストキー情報の編集(コピー情報から)
            if (0 < copyInfoList.Count)
            {
                string objType = copyInfoList[0]["object_type"].ToString();

                m_pasteKey.Add("object_type", objType);
                // The key is built exactly as for the fixed configuration sheet, with dev_model
                // taken from the target view.
                if (objType == "component" || objType == "component_group")
                {
                    m_pasteKey.Add("dev_uniq_id", copyInfoList[0]["dev_uniq_id"].ToString());
                    m_pasteKey.Add("dev_model", view.ModelName);
                    List<Dictionary<string, Object>> memInfoList = new List<Dictionary<string, Object>>();

                    foreach (var copyValsInfo in copyInfoList)
                    {
                        Dictionary<string, Object> memInfo = new Dictionary<string, Object>();

                        memInfo.Add("dev_uniq_id", copyValsInfo["dev_uniq_id"].ToString());
                        memInfo.Add("memory_type", copyValsInfo["memory_type"]);
                        memInfo.Add("memory_addr", copyValsInfo["memory_addr"]);
                        memInfo.Add("memory_name", copyValsInfo["memory_name"]);
                        memInfoList.Add(memInfo);
                    }

                    m_pasteKey.Add("memories", memInfoList);
                }
            }

            // (表示シート側からみた)ペースト可否判定
            var pasteCptList = new List<Diagram.ProcessorComponentNode>();

            // Targets are ProcessorComponentNode objects that have DBProcessorComponent info and
            // type info for their ComponentTypeName; a node failing any of these is skipped
            // without a message.
            foreach (var obj in view.Selection)
            {
                if (obj is Diagram.ProcessorComponentNode)
                {
                    Diagram.ProcessorComponentNode cptNode = obj as Diagram.ProcessorComponentNode;
                    if (null == cptNode) { continue; }
                    var dbcomponent = cptNode.DatabaseInfo as Database.DBProcessorComponent;
                    if (null == dbcomponent) { continue; }

                    var cptTypeInfo = dbcomponent.GetComponentTypeInfo(cptNode.ComponentTypeName);
                    if (null == cptTypeInfo) { continue; }
                    var cptName = dbcomponent.Name;
                    // A non-empty alias replaces the database name for matching. For example, a
                    // component with Name N and alias A matches only copy infos whose cpt_name is
                    // A.
                    if (dbcomponent.Alias != string.Empty)
                    {
                        cptName = dbcomponent.Alias;
                    }

                    Dictionary<string, Object> pasteValsInfo = new Dictionary<string, Object>();

                    foreach (var copyValsInfo in copyInfoList)
                    {
                        // Only infos with both object_type_name and cpt_name take part; the first
                        // whose cpt_name equals cptName fills the entry, and then the loop breaks.
                        if (copyValsInfo.ContainsKey("object_type_name") && copyValsInfo.ContainsKey("cpt_name"))
                        {
                            if (copyValsInfo["cpt_name"].ToString() != cptName)
                            {
                                continue;
                            }

                            pasteValsInfo.Add("object_type", "component");
                            pasteValsInfo.Add("object_type_name", copyValsInfo["object_type_name"]);
                            pasteValsInfo.Add("dev_uniq_id", view.DeviceUID);
                            pasteValsInfo.Add("dev_model", view.ModelName);
                            pasteValsInfo.Add("cpt_uniq_id", cptNode.UniqueID);
                            pasteValsInfo.Add("cpt_name", cptName);
                            // memory_type is fixed to "component", while the address and memory
                            // name come from the target node and its type info rather than from
                            // the copy.
                            pasteValsInfo.Add("memory_type", "component");
                            pasteValsInfo.Add("memory_addr", cptNode.ComponentAddress);
                            pasteValsInfo.Add("memory_name", cptTypeInfo.ComponentAddName);
                            break;
                        }
                    }

                    if (0 < pasteValsInfo.Count())
                    {
                        m_pasteVals.Add(pasteValsInfo);
                        // pasteCptList holds the matched nodes, both for the view's own check and
                        // for the no-target error below.
                        pasteCptList.Add(cptNode);
                    }
                }
            }

            if (0 < copyObjs.Count)
            {
                message = "";
                // The view makes the last check, given the first copied object (already required
                // above to be a processor component) and the matched targets; a message is shown
                // only if the view sets one.
                if (!view.CanPasteParametersComponents(copyObjs.First() as Diagram.ProcessorComponentNode, pasteCptList, ref message))
                {
                    if (message != "")
                    {
                        ShowMessageBox("error", message);
                    }
                    return false;
                }
            }

            // As on the fixed sheet, a copied component with no matching selected target is
            // rejected, with its name in place of %1.
            if (copyCptName != "" && 0 >= pasteCptList.Count)
            {
                message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
                message = message.Replace("%1", copyCptName);
                ShowMessageBox("error", message);
                return (false);
            }

            return (true);

        }

        /// <summary>
        /// パラメータ複数コピー貼り付けチェック
        /// </summary>
        protected bool CanPasteParametersMultiCopy(Northwoods.Go.GoCollection objs, ref string message)
        {
            // Only ProcessorComponentNode entries are counted. For example, one processor
            // component plus two other objects passes, while two processor components fail.
            int prmCopiedCount = 0;
            foreach (var obj in objs)
            {
                if (obj is Diagram.ProcessorComponentNode)
                {
                    prmCopiedCount++;
                }
            }
            if (2 <= prmCopiedCount)
            {
                message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_MULTI_COPY);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// パラメータ無し貼り付けチェック
        /// </summary>
        protected bool CanPasteParametersNoParameter(Diagram.ProcessorComponentNode copyCpt, ref string message)
        {
            // Null input or input without DBProcessorComponent info returns false with message
            // untouched, which callers treat as a rejection with no message shown.
            if (null == copyCpt) { return (false); }

            var dbCpt = copyCpt.DatabaseInfo as Database.DBProcessorComponent;
            if (null == dbCpt) { return (false); }

            // A copied component whose database info reports no parameters is rejected with a
            // message.
            if (false == dbCpt.IsExistParameter)
            {
                message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_NO_PRM);
                return false;
            }

            return (true);
        }

        /// <summary>
        /// 周期更新
        /// </summary>
        protected override void Cycle()
        {
            // Steps run only while the base class reports RUN; base.Cycle is still called on every
            // cycle.
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // 処理実行
                if (this.ExecSequence())
                {
                    // 処理完了
                    if (this.m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // Success is sent in the same cycle in which the reply moved the state to
                        // INIT.
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    // 処理失敗
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }

            // 基底クラスの更新
            base.Cycle();
        }

        /// <summary>
        /// 実行タイムアウト
        /// </summary>
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }

        /// <summary>
        /// シーケンス実行部
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;

            switch (this.m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:                     // 開始状態
                    ret = this.SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS:   // 接続対象のパラメータペースト処理完了待ち
                    ret = this.SeqWaitPastePrmsObjects();
                    break;

                // INIT and any other state without a case return false, which Cycle reports as
                // failure while still running.
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private bool SeqStart()
        {
            return this.SeqPastePrmsObjects();
        }

        /// <summary>
        /// パラメータペースト対象オブジェクトのパラメータペースト処理の実行
        /// </summary>
        private bool SeqPastePrmsObjects()
        {
            bool ret = true;

            List<Dictionary<string, Object>> targetVals = new List<Dictionary<string, Object>>();
            // Entries for virtual_device are cut down to object_type and dev_uniq_id, dropping
            // dev_model. Entries for component and component_group pass whole, and entries with
            // another or missing object_type are dropped.
            foreach (var value in m_pasteVals)
            {
                if (value.ContainsKey("object_type"))
                {
                    string object_type = value["object_type"].ToString();
                    if (object_type == "virtual_device")
                    {
                        if (value.ContainsKey("dev_uniq_id"))
                        {
                            string dev_uniq_id = value["dev_uniq_id"].ToString();
                            Dictionary<string, Object> obj = new Dictionary<string, object>();
                            obj.Add("object_type", "virtual_device");
                            obj.Add("dev_uniq_id", dev_uniq_id);
                            targetVals.Add(obj);
                        }
                    }
                    else if (object_type == "component" || object_type == "component_group")
                    {
                        targetVals.Add(value);
                    }
                }
            }

            // No usable target means no request is sent and the sequence fails.
            if (0 < targetVals.Count)
            {
                // パラメータペースト処理の実行要求
                ret = Connector.ConnectorInterface.request(RequestID,
                        "asc_cmd:paste_prms_object",
                        m_pasteKey,
                        targetVals
                    );
            }
            else
            {
                ret = false;
            }

            if (ret)
            {
                // Moving to WAIT reports progress of 2 / 3 * 100, which the cast to int makes 66.
                ret = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS);
            }

            return ret;
        }

        /// <summary>
        /// パラメータペースト対象オブジェクトのパラメータペースト処理完了待ち
        /// </summary>
        private bool SeqWaitPastePrmsObjects()
        {
            bool ret = true;

            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();
            this.PopReceiveInfoList(ref recvInfoList);

            // 受信情報が未着の場合は待つ
            if (0 == recvInfoList.Count)
            {
                // Returning true with the state still WAIT keeps Cycle waiting without reporting
                // success.
                return (true);
            }

            // Replies for other requests or other commands are skipped, so only a matching reply
            // can change the outcome.
            foreach (var recvInfo in recvInfoList)
            {
                if (recvInfo.RequestID != this.RequestID)
                {
                    continue;
                }

                if (recvInfo.Cmd == "asc_cmd:paste_prms_object")
                {
                    // A CANCELED reply changes nothing, so the state stays WAIT and the sequence
                    // keeps waiting.
                    if (recvInfo.Result != SEQ_RESULT_FLAG_CANCELED)
                    {
                        // INVALID means the compatibility check failed. The message depends on the
                        // object_type of the first returned value, and none is shown if that key
                        // is missing or holds another type.
                        if (recvInfo.Result == SEQ_RESULT_FLAG_INVALID)
                        {
                            string message = string.Empty;

                            // 互換性チェック失敗のため適切なメッセージを表示

                            if (0 < recvInfo.Vals.Count)
                            {
                                var recvValsInfo = recvInfo.Vals.First();

                                if (recvValsInfo.ContainsKey("object_type"))
                                {
                                    string objectType = recvValsInfo["object_type"].ToString();

                                    if (objectType == "virtual_device")
                                    {
                                        message = localizer.GetMessage(localizer.TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_COMPATIBLE);
                                    }
                                    else if (objectType == "component" || objectType == "component_group")
                                    {
                                        message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_COMPATIBLE);
                                    }
                                }
                            }

                            if (message != string.Empty)
                            {
                                ShowMessageBox("error", message);
                            }
                            ret = false;
                        }
                        else if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                        {
                            ret = false;
                        }

                        // Any other result moves to INIT. Once ret is false, later entries in the
                        // same list cannot move the state to INIT.
                        if (ret)
                        {
                            ret = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }

            return (ret);
        }

        /// <summary>
        /// 次状態へ
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            this.m_seqState = seqState;
            // NextStep runs on every transition, including the final move to INIT.
            this.NextStep();

            // No progress is sent for INIT; Cycle sends the success result with 100 instead.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // 処理中のユーザ通知
                float progress;
                progress = ((float)((int)seqState) / (float)SEQ_STATE.SEQ_STATE_NUM) * 100.0f;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }

            return ret;
        }

        /// <summary>
        /// Resolves the name used to compare paste compatibility: the series name when the model's
        /// paste-parameters descriptor is "series", and the model itself when it is "model". For
        /// example, two models of one series with descriptor "series" resolve to the same name,
        /// while with "model" only identical models match.
        /// </summary>
        private bool GetPasteParametersType(ref string pasteType, string model)
        {
            DevDescReader dev_reader = DevDescReaderInstance.instance();
            string seriesName = "";
            string devDesc = "";
            // Both lookups must succeed; on failure pasteType is left unchanged and false is
            // returned.
            if (!dev_reader.GetDevDescForSeries(ref seriesName, model))
            {
                // ディスクリプタが取得できない場合はコピー可否がわからないため、ペースト可否の確認も行なわない
                return false;
            }

            if (!dev_reader.GetDevDescForPasteParameters(ref devDesc, model))
            {
                // ディスクリプタが取得できない場合はコピー可否がわからないため、ペースト可否の確認も行なわない
                return false;
            }

            if (devDesc == "series")
            {
                pasteType = seriesName;
            }
            else if (devDesc == "model")
            {
                pasteType = model;
            }
            else
            {
                // Any other descriptor value leaves the model unresolved, which the project check
                // treats like a failed lookup.
                return false;
            }
            return true;
        }

        #endregion
    }
}
