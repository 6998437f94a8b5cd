/*
 * Pastes copied component parameters onto selected component-editor objects as a two-step
 * asynchronous sequence. CanExecSequence runs first as a gate: it needs non-empty Vals and
 * non-empty copy info whose first entry has a component name, and it keeps only the rows whose
 * memory_name matches a copied entry. If no row matches, it shows an error naming the copied
 * component and declines. Once running, START builds a description of the copy source and sends
 * one paste request built from Vals, then the waiting state reads matching replies. INIT marks
 * completion, and Cycle then reports success.
 */
using Designer.Common;
using Designer.Connector;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Sequence
{
    /// <summary>
    /// The same state flow as the copy sequence; only the request content and the reply error
    /// handling differ.
    /// </summary>
    class Sequence_ComponentEditorPasteParameters : Sequence
    {
                /* define enum */
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS,
            SEQ_STATE_NUM,
        }
        /* properties */
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /* flags */
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Filled by CanExecSequence and read again by SeqPastePrmsObjects, so the gate must run
        /// before the first step.
        /// </summary>
        private List<Dictionary<string, object>> m_copyVals = new List<Dictionary<string, object>>();
        private List<Dictionary<string, object>> m_pasteVals = new List<Dictionary<string, object>>();

        /* construction/destruction */
        public Sequence_ComponentEditorPasteParameters(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, (int)SEQ_STATE.SEQ_STATE_INIT)
        {
            /* noop */
        }
        ~Sequence_ComponentEditorPasteParameters()
        {
            /* noop */
        }

        /* entry */
        protected override bool CanExecSequence()
        {
            // 入力判定
            if (0 >= Vals.Count())
            {
                return false;
            }
            // コピー情報取得
            if (!ConnectorInterface.get("main_application_get_copy_info", new Dictionary<string, object>(), ref m_copyVals))
            {
                return false;
            }
            // コピー情報判定
            if (0 >= m_copyVals.Count())
            {
                return false;
            }
            {
                // The first copied entry's cpt_name is read directly by indexer, so that key must
                // be present, and an empty name declines the run.
                string cptName = m_copyVals[0]["cpt_name"].ToString();
                if (cptName == string.Empty)
                {
                    return false;
                }
            }
            // 受信リスト
            foreach (var val in Vals)
            {
                // JSON用変換テーブル
                Dictionary<string, object> map = new Dictionary<string, object>();
                // コピー情報と適合する場合は追加する
                foreach (var copyVal in m_copyVals)
                {
                    // A row matches the first copied entry with the same memory_name. Every copied
                    // entry and every row must carry memory_name, because the indexer throws on a
                    // missing key.
                    if (copyVal["memory_name"].ToString() != val["memory_name"].ToString())
                    {
                        continue;
                    }
                    // The paste row keeps six fields of the selected row; cpt_name is not copied.
                    // The break keeps one match per row, so duplicate memory names cannot cause a
                    // second Add.
                    map.Add("object_type", val["object_type"]);
                    map.Add("dev_uniq_id", val["dev_uniq_id"]);
                    map.Add("dev_model", val["dev_model"]);
                    map.Add("memory_type", val["memory_type"]);
                    map.Add("memory_addr", val["memory_addr"]);
                    map.Add("memory_name", val["memory_name"]);
                    break;
                }
                if (0 < map.Count())
                {
                    // Rows with no match are left out. For example, three selected rows of which
                    // one shares a memory name with the copy give one paste row.
                    m_pasteVals.Add(map);
                }
            }
            // ペースト可能なデバイスがない場合
            if (0 >= m_pasteVals.Count)
            {
                // エラーメッセージ
                string text = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE, null);
                {
                    string cptName = m_copyVals[0]["cpt_name"].ToString();
                    // Every "%1" in the localized message is replaced by the copied component's
                    // name.
                    text = text.Replace("%1", cptName);
                }
                ShowMessageBox("error", text);
                return false;
            }

            return true;
        }
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // 正常終了判定
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // Reached once the waiting state has moved to INIT; progress is reported
                        // as 100.
                        SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    // 異常終了
                    SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }
            base.Cycle();
        }
        /// <summary>
        /// A timeout is reported as a failure with progress 0.
        /// </summary>
        protected override void Timeout()
        {
            // タイムアウト時はエラーとする
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }

        private bool ExecSequence()
        {
            bool result = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS:
                    result = SeqWaitPastePrmsObjects();
                    break;
                // INIT and SEQ_STATE_NUM have no handler here and yield false.
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqStart()
        {
            return SeqPastePrmsObjects();
        }

        private bool SeqPastePrmsObjects()
        {
            bool result = true;

            List<Dictionary<string, object>> devVals = new List<Dictionary<string, object>>();
            // Failure to read the device list ends the step before any request.
            if (!ConnectorInterface.get("main_application_get_device", new Dictionary<string, object>(), ref devVals))
            {
                return false;
            }

            Dictionary<string, object> copyTypes = new Dictionary<string, object>();
            if (0 < m_copyVals.Count)
            {
                // コピー元タイプ
                string copyType = m_copyVals[0]["object_type"].ToString();
                copyTypes.Add("object_type", copyType);
                // Only component and component_group sources get the device id and model of the
                // first entry plus a memories list. Any other type sends object_type alone.
                if (copyType == "component" ||
                    copyType == "component_group")
                {
                    // コンポーネント（1つのデバイスから作成）の場合は機器情報追加
                    {
                        string devUID = m_copyVals[0]["dev_uniq_id"].ToString();
                        string model = GetDeviceModel(devUID, devVals);
                        copyTypes.Add("dev_uniq_id", devUID);
                        copyTypes.Add("dev_model", model);
                    }
                    // 拡張情報
                    List<Dictionary<string, object>> copyMemories = new List<Dictionary<string, object>>();
                    // メモリ情報
                    foreach (var copyVal in m_copyVals)
                    {
                        Dictionary<string, object> copyMemory = new Dictionary<string, object>();
                        copyMemory.Add("dev_uniq_id", copyVal["dev_uniq_id"].ToString());
                        copyMemory.Add("memory_type", copyVal["memory_type"]);
                        copyMemory.Add("memory_addr", copyVal["memory_addr"]);
                        copyMemory.Add("memory_name", copyVal["memory_name"]);
                        copyMemories.Add(copyMemory);
                    }
                    copyTypes.Add("memories", copyMemories);
                }
            }

            List<Dictionary<string, object>> reqVals = new List<Dictionary<string, object>>();
            foreach (var val in Vals)
            {
                // Checks five fields (no cpt_name). One incomplete row fails the whole step.
                if (!val.ContainsKey("object_type") ||
                    !val.ContainsKey("dev_uniq_id") ||
                    !val.ContainsKey("memory_type") ||
                    !val.ContainsKey("memory_addr") ||
                    !val.ContainsKey("memory_name"))
                {
                    return false;
                }
                string devUID = val["dev_uniq_id"].ToString();
                // An unknown device id gives an empty model, and the row is still sent.
                string model = GetDeviceModel(devUID, devVals);
                Dictionary<string, object> reqVal = new Dictionary<string, object>();
                reqVal.Add("object_type", val["object_type"]);
                reqVal.Add("dev_uniq_id", devUID);
                reqVal.Add("dev_model", model);
                reqVal.Add("memory_type", val["memory_type"]);
                reqVal.Add("memory_addr", val["memory_addr"]);
                reqVal.Add("memory_name", val["memory_name"]);
                reqVals.Add(reqVal);
            }
            if (0 < reqVals.Count)
            {
                // Sends copyTypes as the request key in place of this sequence's Key, with one row
                // per selected object.
                result = ConnectorInterface.request(RequestID, "main_application_request_paste_prms_object", copyTypes, reqVals);
            }
            else
            {
                result = false;
            }
            if (result)
            {
                // A successful send moves to state 2 and reports progress 66.
                result = NextState(Sequence_ComponentEditorPasteParameters.SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS);
            }
            return result;
        }
        private bool SeqWaitPastePrmsObjects()
        {
            bool result = true;

            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfos);
            if (cmdInfos.Count == 0)
            {
                // No replies yet: keep waiting and poll again on the next Cycle.
                return true;
            }
            foreach (SequenceCommandInfo cmdInfo in cmdInfos)
            {
                // Replies for other requests or other commands are skipped.
                if (cmdInfo.RequestID != RequestID)
                {
                    continue;
                }
                if (cmdInfo.Cmd != "main_application_request_paste_prms_object")
                {
                    continue;
                }
                // Only a result that is not 0x00000001 is handled; 0x80000006 is shown as an
                // incompatibility message when the reply's first row is a component type,
                // 0x80000000 fails, any other code succeeds.
                if (cmdInfo.Result != 0x00000001u)
                {
                    // 異常応答
                    if (cmdInfo.Result == 0x80000006u)
                    {
                        // 非互換の場合はメッセージ表示
                        string text = string.Empty;
                        // The message text stays empty unless the first reply row has a component
                        // or component_group object_type. In that case the step fails without a
                        // dialog.
                        if (0 < cmdInfo.Vals.Count)
                        {
                            Dictionary<string, object> val = cmdInfo.Vals.First();
                            if(val.ContainsKey("object_type"))
                            {
                                string objectType = val["object_type"].ToString();
                                if (objectType == "component" ||
                                    objectType == "component_group")
                                {
                                    text = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_COMPATIBLE, null);
                                }
                            }
                        }
                        if (text != string.Empty)
                        {
                            ShowMessageBox("error", text);
                        }
                        // Fails whether or not a message was shown.
                        result = false;
                    }
                    else if (cmdInfo.Result == 0x80000000u)
                    {
                        // その他の不正異常
                        result = false;
                    }
                    // 次へ
                    if (result)
                    {
                        // Reached only while result is still true. A failure earlier in the batch
                        // blocks the move to INIT.
                        result = NextState(Sequence_ComponentEditorPasteParameters.SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return result;
        }
        private bool NextState(SEQ_STATE seqState)
        {
            bool result = true;
            m_seqState = seqState;
            NextStep();
            // シーケンス正常終了を除く
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is 33.333333 times the state number, cut to an int: START gives 33 and
                // WAIT_PASTE_PRMS_OBJECTS gives 66.
                float progress = 33.333333f * (int)seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }
            return result;
        }
        /// <summary>
        /// Linear search that returns the first matching device's model, or an empty string when
        /// none matches or an entry lacks either key.
        /// </summary>
        private string GetDeviceModel(string devUID, List<Dictionary<string, object>> devs)
        {
            string model = string.Empty;
            foreach (var dev in devs)
            {
                if (dev.ContainsKey("dev_uniq_id") && dev.ContainsKey("dev_model"))
                {
                    if (devUID == dev["dev_uniq_id"].ToString())
                    {
                        model = dev["dev_model"].ToString();
                        break;
                    }
                }
            }
            return model;
        }
    }
}
