/*
 * Requests a parameter memory copy on one device as a two-step state machine. The START step looks
 * up the model of Key's dev_uniq_id in the device list returned by the sc_cmd:dev query. It turns
 * every Vals entry into a component_group parameter descriptor and sends one asc_cmd:copy_object
 * request under this sequence's RequestID. The wait step drains received replies each cycle and
 * skips those with another request ID, another command or result 1. On the first other reply,
 * 0x80000000 fails and any other value moves to INIT. Cycle turns that outcome into a success or
 * failure reply.
 */
using System;
using System.Collections.Generic;

namespace Designer.Sequence
{
    internal class Sequence_ParameterCopy : Sequence
    {
        // シーケンスの状態
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT is the finished state: Cycle sends success only once the wait step moves here.
            /// </summary>
            SEQ_STATE_INIT = 0,             // 初期状態
            SEQ_STATE_START = 1,            // シーケンス開始
            SEQ_STATE_WAIT_COPY_OBJECTS,    // 応答待ち：論理設定オブジェクトコピー
            /// <summary>
            /// SEQ_STATE_NUM is 3 and serves as the divisor in the NextState progress calculation.
            /// </summary>
            SEQ_STATE_NUM,          // EOF
        }
        // シーケンスの状態の取得
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /************************************************************/
        // 内部変数
        // シーケンス状態
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /************************************************************/
        // シーケンス ＜論理設定オブジェクトコピー＞
        /************************************************************/
        /// <summary>コンストラクタ</summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
		public Sequence_ParameterCopy(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }
        /// <summary>デストラクタ</summary>
        ~Sequence_ParameterCopy()
        {
        }
        /// <summary>シーケンス実行条件判定</summary>
        protected override bool CanExecSequence()
        {
            // No checks of its own here. Missing keys are caught when SeqCopyObjects runs, and
            // that fails the sequence instead of blocking its start.
            return base.CanExecSequence();
        }
        /// <summary>処理</summary>
        /// <returns>成否</returns>
        protected override void Cycle()
        {
            // シーケンス実行中に
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // シーケンス処理実行
                if (ExecSequence())
                {
                    // The wait step returns true while no matching reply has come, so success is
                    // sent only after the state has become INIT.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 成功応答
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100, "");
                    }
                }
                else
                {
                    // 失敗応答
                    SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
                }
            }

            base.Cycle();
        }
        /// <summary>処理：タイムアウトレスポンスはNGになる</summary>
        protected override void Timeout()
        {
            // 失敗応答
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
        }
        // シーケンス処理実行
        /// <summary>シーケンス処理実行</summary>
        /// <returns>成否</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:              // シーケンス開始
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS:  // 応答待ち：論理設定オブジェクトコピー
                    ret = SeqWaitCopyObjects();
                    break;
                // INIT and any other unhandled state fall through to false, which Cycle reports as
                // a failure.
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        // シーケンス処理
        /// <summary>シーケンス開始</summary>
        /// <returns>成否</returns>
        private bool SeqStart()
        {
            return SeqCopyObjects();
        }
        /// <summary>論理設定オブジェクトコピー</summary>
        /// <returns>成否</returns>
        private bool SeqCopyObjects()
        {
            bool ret = true;

            // Both keys are needed: dev_uniq_id to find the device model, and cpt_name because it
            // is copied into every descriptor.
            if (!Key.ContainsKey("dev_uniq_id") || !Key.ContainsKey("cpt_name")) {
                return false;
            }

            // create input
            List<Dictionary<string, object>> devs = new List<Dictionary<string, object>>();
            // The device list is read again on each start, so a device missing from the current
            // list makes the step fail through an empty model.
            if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devs)) {
                return false;
            }
            string devUID = Key["dev_uniq_id"].ToString();
            string devModel = GetDeviceModel(devUID, devs);
            if (devModel == "") {
                return false;
            }
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> certainVal in Vals) {
                // One malformed entry fails the whole step before any request is sent, so a
                // request is never sent for only part of Vals.
                if (!certainVal.ContainsKey("memory_addr") || !certainVal.ContainsKey("memory_name")) {
                    return false;
                }
                Dictionary<string, object> val = new Dictionary<string, object>();
                // Every descriptor carries the same fixed object_type and memory_type. Only
                // memory_addr and memory_name vary per Vals entry.
                val.Add("object_type", "component_group");
                val.Add("dev_uniq_id", devUID);
                val.Add("dev_model", devModel);
                val.Add("cpt_name", Key["cpt_name"]);
                val.Add("memory_type", "parameter");
                val.Add("memory_addr", certainVal["memory_addr"]);
                val.Add("memory_name", certainVal["memory_name"]);
                vals.Add(val);
            }
            if (0 < vals.Count) {
                // The request goes out under this.RequestID, and the wait step filters on that ID.
                // Key is sent unchanged as the request key.
                ret = Connector.ConnectorInterface.request(this.RequestID, "asc_cmd:copy_object", this.Key, vals);
            }
            else {
                // An empty Vals builds no descriptors and counts as a failure instead of sending
                // an empty request.
                ret = false;
            }
            // 次の状態へ
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS);
            }
            return ret;
        }
        /// <summary>応答待ち：論理設定オブジェクトコピー</summary>
        /// <returns>成否</returns>
        private bool SeqWaitCopyObjects()
        {
            bool ret = true;
            List<SequenceCommandInfo> waitCmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref waitCmdInfos);
            // No replies yet means keep waiting. Returning true keeps the state unchanged and lets
            // Cycle skip both replies.
            if (waitCmdInfos.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo waitCmdInfo in waitCmdInfos) {
                // Replies for other requests or commands, and those with result 1, are ignored, so
                // the sequence stays in the wait state for them.
                if (waitCmdInfo.RequestID != this.RequestID ||
                    waitCmdInfo.Cmd != "asc_cmd:copy_object" ||
                    waitCmdInfo.Result == 1u) {
                    continue;
                }
                // 0x80000000 is the only result treated as failure here; every other value that
                // got past the filter completes the sequence.
                if (waitCmdInfo.Result == 0x80000000u) {
                    ret = false;
                }
                // 次の状態へ
                if (ret) {
                    // Once ret is false, later replies in the same batch cannot reset it, so a
                    // failure in the batch decides the outcome.
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return ret;
        }
        // その他のメソッド
        /// <summary>次の状態へ</summary>
        /// <param name="seqState">次の状態</param>
        /// <returns>成否</returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            // シーケンスの状態を設定
            m_seqState = seqState;

            // シーケンスコマンドログ表示：シーケンスステップ数増加
            NextStep();

            // 最終ステップ以外はシーケンス中応答
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // For example, moving to SEQ_STATE_WAIT_COPY_OBJECTS (2) sends PROGRESS_PER_MAX *
                // 2 / 3, cut to an int. INIT sends nothing here, because Cycle sends the final
                // reply.
                float per = (float)((float)DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX / (float)Sequence_ParameterCopy.SEQ_STATE.SEQ_STATE_NUM) * (float)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)(per), msg: "");
            }
            return ret;
        }

        // other methods
        private string GetDeviceModel(string devUID, List<Dictionary<string, object>> devs)
        {
            // Returns the dev_model of the first entry whose dev_uniq_id text equals devUID.
            // Entries missing either key are skipped, and an empty string means not found. For
            // example, with devs [{dev_uniq_id:"A"}, {dev_uniq_id:"B", dev_model:"M1"}] and devUID
            // "B", "A" is skipped for lacking dev_model, and "B" returns "M1".
            string model = string.Empty;
            foreach (Dictionary<string, object> dev in devs) {
                if (!dev.ContainsKey("dev_uniq_id") || !dev.ContainsKey("dev_model")) {
                    continue;
                }
                if (devUID != dev["dev_uniq_id"].ToString()) {
                    continue;
                }
                model = dev["dev_model"].ToString();
                break;
            }
            return model;
        }
    }
}
