/*
 * Runs a two-step asynchronous copy of component-editor objects, driven by repeated Cycle calls
 * from the base Sequence. In the START state it reads the device list, turns each input row into a
 * request row that also carries the device model, sends one copy request tagged with RequestID,
 * and moves to the waiting state. The waiting state takes queued replies, ignores any whose
 * request id or command name do not match, and on a qualifying result moves to INIT. INIT is the
 * done marker, and Cycle then reports success. Each state change goes through NextState, which
 * also reports progress.
 */
using Designer.Connector;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// m_seqState starts at START, while the base constructor is given INIT as its own starting
    /// value.
    /// </summary>
    class Sequence_ComponentEditorCopy : Sequence
    {
        /* define enum */
        public enum SEQ_STATE : int
        {
            /// <summary>
            /// INIT (0) marks completion. START (1) and WAIT_COPY_OBJECTS (2) also serve as
            /// progress multipliers in NextState.
            /// </summary>
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_COPY_OBJECTS,
            SEQ_STATE_NUM,
        }
        /* properties */
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /* flags */
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /* construction/destruction */
        public Sequence_ComponentEditorCopy(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, (int)SEQ_STATE.SEQ_STATE_INIT)
        {
            /* noop */
        }
        ~Sequence_ComponentEditorCopy()
        {
            /* noop */
        }

        /* entry */
        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }
        protected override void Cycle()
        {
            // Steps only while the base reports the RUN state. A false step reports failure with
            // progress 0; a true step that has reached INIT reports success with progress 100.
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // 正常終了判定
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    // 異常終了
                    SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }
            // Called on every pass, after this class's own step.
            base.Cycle();
        }
        /// <summary>
        /// A timeout is reported as a failure with progress 0 and the current Key and Vals.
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
                case SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS:
                    result = SeqWaitCopyObjects();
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
            return SeqCopyObjects();
        }

        private bool SeqCopyObjects()
        {
            bool result = true;

            List<Dictionary<string, object>> devVals = new List<Dictionary<string, object>>();
            // The whole step fails if the device list cannot be read.
            if (!ConnectorInterface.get("main_application_get_device", new Dictionary<string, object>(), ref devVals))
            {
                return false;
            }

            List<Dictionary<string, object>> reqVals = new List<Dictionary<string, object>>();
            foreach (var val in Vals)
            {
                // A single input row missing any of the six fields fails the whole step, and no
                // request is sent.
                if (!val.ContainsKey("object_type") ||
                    !val.ContainsKey("dev_uniq_id") ||
                    !val.ContainsKey("cpt_name") ||
                    !val.ContainsKey("memory_type") ||
                    !val.ContainsKey("memory_addr") ||
                    !val.ContainsKey("memory_name"))
                {
                    return false;
                }
                string devUID = val["dev_uniq_id"].ToString();
                // If no device matches the id, the model is an empty string and the row is still
                // sent.
                string model = GetDeviceModel(devUID, devVals);
                Dictionary<string, object> reqVal = new Dictionary<string, object>();
                reqVal.Add("object_type", val["object_type"]);
                reqVal.Add("dev_uniq_id", devUID);
                reqVal.Add("dev_model", model);
                reqVal.Add("cpt_name", val["cpt_name"]);
                reqVal.Add("memory_type", val["memory_type"]);
                reqVal.Add("memory_addr", val["memory_addr"]);
                reqVal.Add("memory_name", val["memory_name"]);
                reqVals.Add(reqVal);
            }
            // An empty Vals produces no rows, which counts as failure.
            if (0 < reqVals.Count)
            {
                // The reply is matched later by this RequestID and this command name.
                result = ConnectorInterface.request(RequestID, "main_application_request_copy_object", Key, reqVals);
            }
            else
            {
                result = false;
            }
            if (result)
            {
                // Only reached after the request was accepted. For example, a successful send
                // moves to state 2 and reports progress 66.
                result = NextState(Sequence_ComponentEditorCopy.SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS);
            }
            return result;
        }
        private bool SeqWaitCopyObjects()
        {
            bool result = true;

            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfos);
            if (cmdInfos.Count == 0)
            {
                // No replies yet: return true and stay in this state, so the next Cycle polls
                // again.
                return true;
            }
            foreach (SequenceCommandInfo cmdInfo in cmdInfos)
            {
                if (cmdInfo.RequestID != RequestID)
                {
                    continue;
                }
                if (cmdInfo.Cmd != "main_application_request_copy_object")
                {
                    continue;
                }
                // A reply whose result is 0x00000001 changes nothing, so the sequence keeps
                // waiting. A result of 0x80000000 fails the step, and any other result moves to
                // INIT.
                if (cmdInfo.Result != 0x00000001u)
                {
                    // 異常応答
                    if (cmdInfo.Result == 0x80000000u)
                    {
                        // その他の不正異常
                        result = false;
                    }
                    // 次へ
                    if (result)
                    {
                        // Once result turns false in the loop it stays false, so later replies in
                        // the same batch cannot advance the state.
                        result = NextState(Sequence_ComponentEditorCopy.SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return result;
        }
        private bool NextState(SEQ_STATE seqState)
        {
            bool result = true;
            m_seqState = seqState;
            // NextStep is called on every transition, including the move to INIT.
            NextStep();
            // シーケンス正常終了を除く
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is 33.333333 times the state number, cut to an int: START (1) gives 33
                // and WAIT (2) gives 66. INIT is excluded because Cycle reports 100 then.
                float progress = 33.333333f * (int)seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }
            return result;
        }
        /// <summary>
        /// Returns the model of the first device whose id matches, or an empty string. Entries
        /// missing either key are skipped.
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
