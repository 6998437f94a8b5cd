/*
 * Copies local parameter values to one device in a single request and reports the outcome through
 * a small state machine. While the sequence is running, each Cycle call dispatches on m_seqState.
 * The start step looks up the device model, builds one copy_object entry per Vals item and sends
 * the request. The wait step then polls popped responses until the matching one arrives. NextState
 * moves the state and reports progress; reaching SEQ_STATE_INIT means finished, and Cycle sends
 * the success result in that same call, while a false step or a Timeout sends a failure result
 * with zero progress.
 */
using System.Collections.Generic;

namespace Designer.Sequence
{
    internal class Sequence_LocalParameterCopy : Sequence
    {
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_COPY_OBJECTS,
            SEQ_STATE_NUM
        }

        /// <summary>
        /// Share of progress per state: 100 divided by SEQ_STATE_NUM (3), so about 33.3. NextState
        /// multiplies it by the number of the new state.
        /// </summary>
        private const float PROGRESS_PER_STEP = 100f / (float)SEQ_STATE.SEQ_STATE_NUM;

        public SEQ_STATE SeqState { get { return m_seqState; } }

        // シーケンスデータ関連
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // コンストラクタ
        public Sequence_LocalParameterCopy(SequenceCommandInfo cmdInfo, Sequence? seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        // デストラクタ
        ~Sequence_LocalParameterCopy()
        {
        }

        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }

        /// <summary>
        /// Runs one step per call, and only while the sequence is running. A step that moves the
        /// state to SEQ_STATE_INIT is reported as success in the same call, and a step returning
        /// false is reported as failure. base.Cycle runs afterwards in every case.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }
            base.Cycle();
        }

        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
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
                // SEQ_STATE_INIT and any other unlisted value land here and count as failure.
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

            // dev_uniq_id in Key is needed both to find the device model and to stamp each
            // outgoing entry.
            if (!Key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }

            var recv_vals = new List<Dictionary<string, object>>();
            // Fetches the device list with empty parameters; GetDeviceModel searches its entries
            // for the target device.
            if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref recv_vals))
            {
                return false;
            }

            string devUID = Key["dev_uniq_id"].ToString();
            string devModel = GetDeviceModel(devUID, recv_vals);
            // An empty model means no listed device matched the id, so nothing is sent and the
            // sequence fails.
            if (devModel == "")
            {
                return false;
            }

            var valsList = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> vals in Vals)
            {
                // A single Vals entry lacking either memory key aborts the whole copy, not just
                // that entry, and nothing is sent.
                if (!(vals.ContainsKey("memory_addr") && vals.ContainsKey("memory_val")))
                {
                    return false;
                }
                var SendVals = new Dictionary<string, object>();
                SendVals.Add("object_type", "local_parameter");
                SendVals.Add("dev_uniq_id", devUID);
                SendVals.Add("dev_model", devModel);
                SendVals.Add("memory_addr", vals["memory_addr"]);
                SendVals.Add("memory_val", vals["memory_val"]);

                valsList.Add(SendVals);
            }

            // Empty Vals leaves nothing to send, which also counts as failure.
            if (0 < valsList.Count)
            {
                result = Connector.ConnectorInterface.request(RequestID, "asc_cmd:copy_object", Key, valsList);
            }
            else
            {
                result = false;
            }
            if (result)
            {
                // Entering the wait state reports progress of (int)(33.3 × 2) = 66.
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS);
            }
            return result;
        }

        private bool SeqWaitCopyObjects()
        {
            bool result = true;

            // SC_CMDデータを取得する
            List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref receiveInfoList);

            // With no responses yet, returning true keeps the state so the next Cycle polls again;
            // Timeout is what ends a wait that never gets an answer.
            if (receiveInfoList.Count == 0)
            {
                return true;
            }

            // 応答結果を確認する。
            foreach (SequenceCommandInfo info in receiveInfoList)
            {
                // Responses for other request ids or commands were already popped, so they are
                // dropped here.
                if ((info.RequestID == RequestID) && (info.Cmd == "asc_cmd:copy_object"))
                {
                    // A response still marked RESULT_INITIALIZED is passed over and the wait goes
                    // on. Among final results, only RESULT_OTHER_FAILED fails the sequence; any
                    // other result completes it.
                    if (info.Result != Connector.ConnectorInterface.ResultCode.RESULT_INITIALIZED)
                    {
                        // その他のエラーはタイムアウトとする。
                        if (info.Result == Connector.ConnectorInterface.ResultCode.RESULT_OTHER_FAILED)
                        {
                            result = false;
                        }

                        // 応答内容が正しい場合は次の状態へ遷移する。
                        if (result)
                        {
                            result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets the new state and calls NextStep. For every state except SEQ_STATE_INIT it also
        /// sends an executing report with progress PROGRESS_PER_STEP × state number, truncated to
        /// int. It returns true in all cases.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool result = true;
            m_seqState = seqState;

            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float percent = ((float)PROGRESS_PER_STEP) * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)percent, "");
            }
            return result;
        }

        /// <summary>
        /// Returns the dev_model of the first entry that has both keys and whose dev_uniq_id text
        /// equals devUID. If no entry matches, it returns an empty string.
        /// </summary>
        private string GetDeviceModel(string devUID, List<Dictionary<string, object>> devs)
        {
            string model = string.Empty;
            foreach (Dictionary<string, object> dev in devs)
            {
                if (dev.ContainsKey("dev_uniq_id") && dev.ContainsKey("dev_model") &&
                    devUID == dev["dev_uniq_id"].ToString())
                {
                    model = dev["dev_model"].ToString();
                    break;
                }
            }
            return model;
        }
    }
}
