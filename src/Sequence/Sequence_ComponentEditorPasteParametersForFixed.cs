/*
 * Pastes parameters copied from a fixed-configuration device's component editor onto memories of a
 * target device, as a sequence driven by Cycle. CanExecSequence checks the inputs against the
 * shared copy list and builds m_pasteVals. Cycle then runs ExecSequence each pass: in START it
 * sends the paste request, and in WAIT_PASTE_PRMS_OBJECTS it waits for the host's matching reply.
 * NextState moves between states and reports progress, and reaching SEQ_STATE_INIT marks
 * completion, which is when Cycle sends success.
 */
using System.Collections.Generic;
using System.Linq;
using Designer.Common;
using Designer.Diagram;

namespace Designer.Sequence
{
    /// <summary>
    /// 固定構成デバイスのコンポーネントエディターのペースト: the twin of
    /// Sequence_ComponentEditorCopyForFixed. The target device and memory type come in Key, the
    /// target memories (memory_addr, memory_name) in Vals; the copied rows are those the fixed copy
    /// left on the host's clipboard. Targets whose name matches a copied row get the parameters.
    /// </summary>
    internal class Sequence_ComponentEditorPasteParametersForFixed : Sequence
    {
        /// <summary>
        /// SEQ_STATE_INIT is the finished state, not the starting one: the sequence begins at
        /// START, and NextState returns to INIT only after a successful reply. SEQ_STATE_NUM serves
        /// only as the divisor for progress.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,                                // 初期状態
            SEQ_STATE_START,                                // 処理開始状態
            SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS,              // ペースト応答待ち
            SEQ_STATE_NUM,                                    // 終了ステータス
        }
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Its first row supplies the source device info and the cpt_name shown in the no-match
        /// message.
        /// </summary>
        private List<Dictionary<string, object>> m_copyVals = new List<Dictionary<string, object>>();
        /// <summary>
        /// One row for each target whose memory_name matches a copied row, with the target device's
        /// info taken from Key.
        /// </summary>
        private List<Dictionary<string, object>> m_pasteVals = new List<Dictionary<string, object>>();

        public Sequence_ComponentEditorPasteParametersForFixed(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        protected override bool CanExecSequence()
        {
            // 必須キーチェック
            if (0 >= Vals.Count || !Key.ContainsKey("object_type") || !Key.ContainsKey("dev_uniq_id") || !Key.ContainsKey("dev_model") || !Key.ContainsKey("memory_type"))
            {
                return false;
            }
            // コピー情報取得
            m_copyVals = GlobalTemporaryInstance.instance().CopyData.CopyInfoList;
            // An empty list, or a first row without a non-empty cpt_name, means nothing usable was
            // copied.
            if (0 >= m_copyVals.Count || !m_copyVals[0].ContainsKey("cpt_name") || m_copyVals[0]["cpt_name"].ToString() == string.Empty)
            {
                return false;
            }
            // コピー情報と適合するペースト先だけ、デバイス情報を付けて残す
            foreach (Dictionary<string, object> val in Vals)
            {
                // A target missing either key fails the whole check, but a well-formed target with
                // no matching name is only skipped. For example, targets A and B against copied
                // rows B and C leave only B.
                if (!val.ContainsKey("memory_addr") || !val.ContainsKey("memory_name"))
                {
                    return false;
                }
                if (!m_copyVals.Any(copyVal => copyVal["memory_name"].ToString() == val["memory_name"].ToString()))
                {
                    continue;
                }
                Dictionary<string, object> one_line_info = new Dictionary<string, object>();
                one_line_info.Add("object_type", Key["object_type"]);
                one_line_info.Add("dev_uniq_id", Key["dev_uniq_id"].ToString());
                one_line_info.Add("dev_model", Key["dev_model"].ToString());
                one_line_info.Add("memory_type", Key["memory_type"]);
                one_line_info.Add("memory_addr", val["memory_addr"]);
                one_line_info.Add("memory_name", val["memory_name"]);
                m_pasteVals.Add(one_line_info);
            }
            // ペースト可能なデバイスがない場合
            if (0 >= m_pasteVals.Count)
            {
                string text = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE, null);
                ShowMessageBox("error", text.Replace("%1", m_copyVals[0]["cpt_name"].ToString()));
                return false;
            }
            return true;
        }

        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // True with a state other than INIT means the sequence is still in progress, so
                // nothing is sent. False from any state ends it as failed.
                if (ExecSequence() == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }
            base.Cycle();
        }

        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }

        private bool ExecSequence()
        {
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START: return SeqPastePrmsObjects();
                case SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS: return SeqWaitPastePrmsObjects();
                default: return false;
            }
        }

        private bool SeqPastePrmsObjects()
        {
            // コピー元: 1つのデバイスのメモリ一覧
            Dictionary<string, object> copyTypes = new Dictionary<string, object>();
            // Source device info comes from the first copied row only. Each copied row then
            // becomes one entry of memories, with its own device id, type, address and name.
            copyTypes.Add("object_type", m_copyVals[0]["object_type"]);
            copyTypes.Add("dev_uniq_id", m_copyVals[0]["dev_uniq_id"].ToString());
            copyTypes.Add("dev_model", m_copyVals[0]["dev_model"].ToString());
            List<Dictionary<string, object>> copyMemories = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> copyVal in m_copyVals)
            {
                Dictionary<string, object> copyMemory = new Dictionary<string, object>();
                copyMemory.Add("dev_uniq_id", copyVal["dev_uniq_id"].ToString());
                copyMemory.Add("memory_type", copyVal["memory_type"]);
                copyMemory.Add("memory_addr", copyVal["memory_addr"]);
                copyMemory.Add("memory_name", copyVal["memory_name"]);
                copyMemories.Add(copyMemory);
            }
            copyTypes.Add("memories", copyMemories);

            // If the request cannot be sent, the step returns false and Cycle reports failure
            // while the state stays START.
            bool rt = Connector.ConnectorInterface.request(RequestID, "asc_cmd:paste_prms_object", copyTypes, m_pasteVals);
            if (rt == true)
            {
                // 要求成功で次のステートに
                rt = NextState(SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS);
            }
            return rt;
        }

        private bool SeqWaitPastePrmsObjects()
        {
            bool rt = true;
            List<SequenceCommandInfo> seqCmdlist = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdlist);
            foreach (SequenceCommandInfo info in seqCmdlist)
            {
                // Replies to other requests or commands, and interim replies, are ignored. If no
                // final reply has arrived, the method returns true so that waiting continues on
                // later cycles.
                if (info.RequestID != RequestID || info.Cmd != "asc_cmd:paste_prms_object" || info.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }
                // 非互換の場合はメッセージ表示
                if (info.Result == SEQ_RESULT_FLAG_INVALID)
                {
                    ShowMessageBox("error", localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_COMPATIBLE, null));
                    rt = false;
                }
                else if (info.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    rt = false;
                }
                // Any final result other than INVALID or FAILED ends the sequence as a success.
                // Once rt is false, later replies in the same batch cannot move the state.
                if (rt == true)
                {
                    rt = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return rt;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            m_seqState = seqState;
            NextStep();
            // INIT is skipped because Cycle sends the final success at 100.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // WAIT_PASTE_PRMS_OBJECTS is 2 and SEQ_STATE_NUM is 3, so progress is two thirds
                // of PROGRESS_PER_MAX, truncated to int. The float cast keeps the division from
                // being an integer division.
                int percentage = (int)((float)DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState);
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, percentage);
            }
            return true;
        }
    }
}
