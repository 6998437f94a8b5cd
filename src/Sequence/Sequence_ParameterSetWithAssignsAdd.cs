/*
 * Adds a parameter set to the device shown in a DeviceFreeConfigDrawView, assigns it to every
 * component selected there, and then stores the set's ID as the device's last parameter set.
 * CanExecSequence captures the device UID and selected components from the view. The machine then
 * sends add_prmset and waits for both a notify carrying the new set's bundle ID and the reply to
 * its request. Next it sends add_prmset_assign with that bundle ID for each captured component and
 * waits for the reply. It finishes with a direct set on sc_cmd:dev. Requests are tracked through
 * WaitRequestIDList with fresh GUIDs, and final replies use a copy of the original command.
 */
using Designer.Diagram;
using System;
using System.Collections.Generic;

namespace Designer.Sequence
{
    internal class Sequence_ParameterSetWithAssignsAdd : Sequence
    {
        /// <summary>シーケンス状態</summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT is the finished state, reached only after the sc_cmd:dev update succeeds.
            /// </summary>
            SEQ_STATE_INIT = 0,                                 // 初期状態
            SEQ_STATE_START = 1,                                // シーケンス開始
            /// <summary>
            /// ExecSequence has no case for this value; START performs the add step directly and
            /// moves to state 3.
            /// </summary>
            SEQ_STATE_ADD_PARAMETER_SET = 2,                    // パラメータセット追加
            SEQ_STATE_WAIT_ADD_PARAMETER_SET = 3,               // 応答待ち：パラメータセット追加 
            SEQ_STATE_ADD_PARAMETER_SET_ASSIGN = 4,             // パラメータセット割当追加
            SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN = 5,        // 応答待ち：パラメータセット割当追加
            SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID = 6,        // 最終実行パラメータセットID更新
            /// <summary>
            /// SEQ_STATE_NUM is 7, so the progress replies for states 3 to 6 run from 3/7 to 6/7 of
            /// the maximum.
            /// </summary>
            SEQ_STATE_NUM = 7,                                  // EOF
        }
        /// <summary>シーケンス状態取得</summary>
        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>シーケンス状態保持</summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>返信コマンド情報</summary>
        private SequenceCommandInfo m_replyCmdInfo;
        /// <summary>デバイスUID</summary>
        private string m_devUID = string.Empty;
        /// <summary>パラメータセットUID</summary>
        private string m_prmsetUID = string.Empty;
        /// <summary>割当先のプロセッサＣ－ＮＯＤＥ情報リスト</summary>
        private List<ProcessorComponentNode> m_assignCpts = new List<ProcessorComponentNode>();

        /// <summary>コンストラクタ</summary>
        public Sequence_ParameterSetWithAssignsAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
            // Final success, failure and timeout replies use this copy's Key and Vals; the
            // progress replies in NextState use this.Key and this.Vals.
            m_replyCmdInfo = cmdInfo.Copy();
        }

        /// <summary>デストラクタ</summary>
        ~Sequence_ParameterSetWithAssignsAdd()
        {
        }

        /// <summary>シーケンス実行条件判定</summary>
        protected override bool CanExecSequence()
        {
            // The view is the only source of the device and the components to assign, so a missing
            // or wrongly typed view stops the sequence from starting.
            if (!Key.ContainsKey("view")) {
                return false;
            }
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null) {
                return false;
            }
            m_devUID = view.DeviceUID;
            // At least one selected component is needed; the assign step later sends one entry per
            // component captured here.
            m_assignCpts.AddRange(view.GetSelectedComponentList());
            if (0 >= m_assignCpts.Count) {
                return false;
            }
            return true;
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
                    // The wait steps return true while replies are outstanding, so success is sent
                    // only once the sc_cmd:dev update has moved the state to INIT.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 成功応答
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100, "");
                    }
                }
                else
                {
                    // 失敗応答
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0, "");
                }
            }

            base.Cycle();
        }
        /// <summary>処理：タイムアウトレスポンスはNGになる</summary>
        protected override void Timeout()
        {
            // 失敗応答
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals);
        }
        /// <summary>シーケンス処理実行</summary>
        /// <returns>成否</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:                     // シーケンス開始
                    ret = SeqAddParameterSet();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET:    // 応答待ち：パラメータセット追加
                    ret = SeqWaitAddParameterSet();
                    break;
                case SEQ_STATE.SEQ_STATE_ADD_PARAMETER_SET_ASSIGN:  // パラメータセット割当追加
                    ret = SeqAddParameterSetAssign();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN: // 応答待ち：パラメータセット割当追加
                    ret = SeqWaitAddParameterSetAssign();
                    break;
                case SEQ_STATE.SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID: // 最終実行パラメータセットID更新
                    ret = SeqSetDeviceForLastPrmSetID();
                    break;
                // INIT, the unused value 2 and SEQ_STATE_NUM fall through to false, which Cycle
                // reports as a failure.
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>パラメータセット追加</summary>
        /// <returns>成否</returns>
        private bool SeqAddParameterSet()
        {
            // label and prmSetID come from the command key; prmSetID is also needed later to match
            // the notify and to update the device.
            if (!Key.ContainsKey("view") ||
                !Key.ContainsKey("label") ||
                !Key.ContainsKey("prmSetID")) {
                return false;
            }
            if (m_devUID == string.Empty) {
                return false;
            }

            bool ret = true;
            // Each request gets a fresh GUID as its request ID. The GUID is recorded only if
            // sending succeeded, so the wait step accepts replies only for requests that were
            // actually sent.
            string guid = Designer.Common.GuidCreator.NewGuid();
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", m_devUID);
            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("prmSetID", Key["prmSetID"]);
            val.Add("label", Key["label"]);
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>() { val };
            ret = Connector.ConnectorInterface.request(guid, "add_prmset", key, vals);
            if (ret) {
                WaitRequestIDList.Add(guid);
            }
            // 次の状態へ
            if (ret) {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET);
            }
            return ret;
        }
        /// <summary>応答待ち：「パラメータセット追加」</summary>
        /// <returns>成否</returns>
        private bool SeqWaitAddParameterSet()
        {
            bool ret = true;
            List<SequenceCommandInfo> waitCmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref waitCmdInfos);
            if (waitCmdInfos.Count == 0) {
                return true;
            }
            // A single batch may hold both the notify and the reply, and they are handled in
            // arrival order within it.
            foreach (SequenceCommandInfo waitCmdInfo in waitCmdInfos) {
                // 通知
                if (waitCmdInfo.Type == "notify") {
                    // Only an add_prmset notify whose first value carries the same prmSetID as
                    // this command is accepted; it supplies the bundle bytes, which are kept as a
                    // string in m_prmsetUID.
                    if (waitCmdInfo.Cmd != "add_prmset" ||
                        waitCmdInfo.Vals.Count <= 0) {
                        continue;
                    }
                    Dictionary<string, object> val = waitCmdInfo.Vals[0];
                    if (!val.ContainsKey("prmSetID") ||
                        !val.ContainsKey("d:prmSetBundle") ||
                        val["prmSetID"].ToString() != Key["prmSetID"].ToString()) {
                        continue;
                    }
                    m_prmsetUID = Designer.Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
                } // 応答
                else if (waitCmdInfo.Type == "reply" &&
                    WaitRequestIDList.Contains(waitCmdInfo.RequestID)) {
                    // A tracked ID is removed from the list before the command and result checks,
                    // so a reply with that ID but another command, or with result 1, is consumed
                    // without advancing.
                    WaitRequestIDList.Remove(waitCmdInfo.RequestID);
                    if (waitCmdInfo.Cmd != "add_prmset" ||
                      waitCmdInfo.Result == 1u) {
                        continue;
                    }
                    if (waitCmdInfo.Result == 0x80000000u) {
                        ret = false;
                    }
                    // 次の状態へ
                    if (ret) {
                        // The bundle ID must have arrived by the end of the batch that holds this
                        // reply. Otherwise SeqAddParameterSetAssign finds m_prmsetUID empty and
                        // fails.
                        ret = NextState(SEQ_STATE.SEQ_STATE_ADD_PARAMETER_SET_ASSIGN);
                    }
                }
            }
            return ret;
        }
        /// <summary>パラメータセット割当追加</summary>
        /// <returns>成否</returns>
        private bool SeqAddParameterSetAssign()
        {
            bool ret = true;
            // The assign step needs the device UID from CanExecSequence and the bundle ID from the
            // add notify.
            if (m_devUID == string.Empty ||
                m_prmsetUID == string.Empty ||
                m_assignCpts == null) {
                return false;
            }

            // create input
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (ProcessorComponentNode assignCpt in m_assignCpts) {
                Dictionary<string, object> val = new Dictionary<string, object>();
                // The stored bundle string is turned back into bytes for every entry; all selected
                // components get the same set, each with its own ComponentAddress.
                val.Add("d:prmSetBundle", Designer.Common.UuidMaker.StringToByte(m_prmsetUID));
                val.Add("type", "component");
                val.Add("prmAddr", assignCpt.ComponentAddress);
                vals.Add(val);
            }
            // If there were no components, no request is sent, but ret stays true and the state
            // still advances to the assign wait.
            if (0 < vals.Count) {
                string guid = Designer.Common.GuidCreator.NewGuid();
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("deviceGUID", m_devUID);
                ret = Connector.ConnectorInterface.request(guid, "add_prmset_assign", key, vals);
                if (ret) {
                    WaitRequestIDList.Add(guid);
                }
            }

            // 次の状態へ
            if (ret) {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN);
            }
            return ret;
        }
        /// <summary>応答待ち：「パラメータセット割当追加」</summary>
        /// <returns>成否</returns>
        private bool SeqWaitAddParameterSetAssign()
        {
            bool ret = true;
            List<SequenceCommandInfo> waitCmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref waitCmdInfos);
            if (waitCmdInfos.Count == 0) {
                return true;
            }
            foreach (SequenceCommandInfo waitCmdInfo in waitCmdInfos) {
                // 応答
                if (waitCmdInfo.Type == "reply" &&
                    WaitRequestIDList.Contains(waitCmdInfo.RequestID)) {
                    WaitRequestIDList.Remove(waitCmdInfo.RequestID);
                    if (waitCmdInfo.Cmd != "add_prmset_assign" ||
                        waitCmdInfo.Result == 1u) {
                        continue;
                    }
                    // 0x80000000 fails; any other result that got past the filter moves on to
                    // updating the device.
                    if (waitCmdInfo.Result == 0x80000000u) {
                        ret = false;
                    }
                    // 次の状態へ
                    if (ret) {
                        ret = NextState(SEQ_STATE.SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID);
                    }
                }
            }
            return ret;
        }
        /// <summary>最終実行パラメータセットID更新</summary>
        /// <returns>成否</returns>
        private bool SeqSetDeviceForLastPrmSetID()
        {
            bool ret = true;
            // The device UID is read again from the view here, not from m_devUID.
            if (!Key.ContainsKey("view") ||
                !Key.ContainsKey("prmSetID")) {
                return false;
            }
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null) {
                return false;
            }

            // create input
            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("dev_uniq_id", view.DeviceUID);
            val.Add("dev_last_prmset_id", Key["prmSetID"].ToString());
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>() { val };

            // This is a direct set with no reply to wait for, so its return value alone decides
            // between INIT and failure.
            ret = Connector.ConnectorInterface.set("sc_cmd:dev", new Dictionary<string, object>(), vals);

            // 次の状態へ
            if (ret) {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }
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
                // For example, moving to SEQ_STATE_WAIT_ADD_PARAMETER_SET (3) sends
                // PROGRESS_PER_MAX * 3 / 7, and SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID (6) sends
                // PROGRESS_PER_MAX * 6 / 7, each cut to an int.
                float per = (float)((float)DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX / (float)Sequence_ParameterSetWithAssignsAdd.SEQ_STATE.SEQ_STATE_NUM) * (float)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)(per), msg: "");
            }
            return ret;
        }
    }
}
