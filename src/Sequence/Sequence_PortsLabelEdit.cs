/*
 * Writes new port labels to a device as parameter values through the Connector and reports the
 * outcome as a sequence result. Cycle drives ExecSequence on each run cycle. The start state
 * resolves the target device ID from Key, turns each qualifying Vals entry into a prmAddr/prmValue
 * pair and sends them all in one "setData_prm_val" request under RequestID. The wait state then
 * polls received replies for that request. Reaching SEQ_STATE_INIT counts as success and any false
 * return counts as failure, and both are reported with the unchanged Key and Vals. NextState is
 * the only place m_seqState changes, and it also calls NextStep and emits an in-progress report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    class Sequence_PortsLabelEdit : Sequence
    {
        /// <summary>
        /// シーケンス状態
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// SEQ_STATE_INIT is the end state for success: Cycle reports success only when a step
            /// returns true and leaves the machine here.
            /// </summary>
            SEQ_STATE_INIT = 0,                     // 初期化
            SEQ_STATE_SET_PRMS = 1,                 // 指定デバイスのパラメータ値を編集
            SEQ_STATE_WAIT_SET_PRMS,                // [Connector]パラメータ値を編集の応答待ち
            SEQ_STATE_NUM,

            /// <summary>
            /// SEQ_STATE_START is an alias of SEQ_STATE_SET_PRMS (value 1), so the start case in
            /// ExecSequence is the parameter-setting step.
            /// </summary>
            SEQ_STATE_START = SEQ_STATE_SET_PRMS,   // 開始状態
        };
        public SEQ_STATE SeqState { get { return m_seqState; } } // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;  // シーケンス状態

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_PortsLabelEdit(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_PortsLabelEdit()
        {
        }
        #region Sequence
        /// <summary>
        /// シーケンス実行が開始できるか判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }
        /// <summary>
        /// サイクル処理
        /// </summary>
        protected override void Cycle()
        {
            // Steps run only while the base reports the run state, and base.Cycle is called
            // afterwards either way.
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    if(m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        // 初期化状態で実行が完了したら処理成功
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                } else {
                    // 失敗を返す
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }
            base.Cycle();
        }
        /// <summary>
        /// タイムアウト時処理
        /// </summary>
        protected override void Timeout()
        {
            // エラーを返す
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }
        #endregion
        #region State Machine
        /// <summary>
        /// シーケンス実行
        /// </summary>
        /// <returns>false:シーケンス完了</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState) {
            case SEQ_STATE.SEQ_STATE_START: // 開始
                ret = SeqSetPrms();
                break;
            case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS: // [Connector]パラメータ値を編集の応答待ち
                ret = SeqWaitSetPrms();
                break;
            // Any state without a handler, SEQ_STATE_INIT and SEQ_STATE_NUM included, yields
            // false, which Cycle reports as failure.
            default:
                ret = false;
                break;
            }
            return ret;
        }

        /// <summary>
        /// 指定デバイスのパラメータ値を編集
        /// </summary>
        /// <returns>false:シーケンス失敗</returns>
        private bool SeqSetPrms()
        {
            bool ret = true;
            // The device ID comes from the first key present, in the order view, dev_uniq_id,
            // sheet_uniq_id. A view key holding anything other than a DeviceFreeConfigDrawView
            // fails the step at once.
            string dev_uniq_id = string.Empty;
            // Key取得
            if (Key.ContainsKey("view")) {
                // デバイスのシートならデバイスのUIDを取得する
                Designer.Diagram.DeviceFreeConfigDrawView view = Key["view"] as Designer.Diagram.DeviceFreeConfigDrawView;
                if (view == null) {
                    return (false);
                }
                dev_uniq_id = view.DeviceUID;
            } else if (Key.ContainsKey("dev_uniq_id")) {
                dev_uniq_id = Key["dev_uniq_id"].ToString();
            } else if (Key.ContainsKey("sheet_uniq_id")) {
                dev_uniq_id = Key["sheet_uniq_id"].ToString();
            }
            // If no key matched, or the view has an empty DeviceUID, the ID stays empty and the
            // step fails before any request is built.
            if (dev_uniq_id == string.Empty) {
                return (false);
            }

            // Keyを作成し、SetDataを実行
            var devicedic = new Dictionary<string, object>();
            devicedic.Add("deviceGUID", dev_uniq_id);

            // Vals作成
            var prms = new List<Dictionary<string, object>>();
            // An entry is skipped without error if it lacks obj or new:label, if obj is not a
            // Port, or if the Port has no monitor parameters or an empty first one. Only the first
            // monitor parameter address is written.
            foreach (var dic in Vals) {
                // {obj:プロパティ値, new:label}が入っていることが条件
                if (!dic.ContainsKey("obj") || !dic.ContainsKey("new:label")) {
                    continue;
                }
                Designer.Diagram.Port val = dic["obj"] as Designer.Diagram.Port;
                if (val == null || 0 >= val.MonitorParameters.Count) {
                    // 監視対象がなければ処理しない
                    continue;
                }
                string prmAddr = val.MonitorParameters[0];
                if (prmAddr == string.Empty) {
                    continue;
                }

                var prm = new Dictionary<string, object>();
                prm.Add("prmAddr", prmAddr);
                // The new label is passed on unchanged as the parameter value. For example, a Port
                // whose first monitor address is X, with new:label "In1", yields {prmAddr: X,
                // prmValue: "In1"}.
                prm.Add("prmValue", dic["new:label"]);
                prms.Add(prm);
            }

            // Connectorでビューのデバイスのデータ取得
            if (0 < prms.Count) {
                // All pairs go out in a single request. If request returns false, ret stays false
                // and Cycle reports failure without entering the wait state. If no entry
                // qualified, nothing is sent and the machine goes straight to SEQ_STATE_INIT, so
                // Cycle reports success.
                ret = Connector.ConnectorInterface.request(RequestID, "setData_prm_val", devicedic, prms);
                if (ret) {
                    // 応答受信待ちステートに移行
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);
                }
            } else {
                // 成功とする
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return (ret);
        }

        /// <summary>
        /// [Connector]パラメータ値を編集の応答待ち
        /// </summary>
        /// <returns>false:シーケンス失敗</returns>
        private bool SeqWaitSetPrms()
        {
            bool ret = true;

            // 受信情報取得
            List<SequenceCommandInfo> cmdInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfoList);
            // An empty batch returns true, so this state is polled again on the next cycle. A
            // reply that never arrives is handled by Timeout, which reports failure.
            if (cmdInfoList.Count == 0) {
                // 受信がなければ処理しない
                return (true);
            }
            // Only replies matching both RequestID and the setData_prm_val command count, and
            // in-progress replies are ignored. A failed reply leaves ret false and blocks the
            // transition; any other final result moves the machine to SEQ_STATE_INIT.
            foreach (SequenceCommandInfo cmdInfo in cmdInfoList) {
                // 各コマンド情報で受信したコマンド受信応答を判定
                if (cmdInfo.RequestID != RequestID || cmdInfo.Cmd != "setData_prm_val") {
                    // 自分宛然るべきコマンドでなければ処理しない
                    continue;
                } else if (cmdInfo.Result == SEQ_RESULT_FLAG_EXCUTEING) {
                    // 継続中なら処理しない
                    continue;
                } else if (cmdInfo.Result == SEQ_RESULT_FLAG_FAILED) {
                    ret = false;
                }

                // 初期化
                if (ret) {
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return (ret);
        }
        #endregion
        /// <summary>
        /// 状態遷移
        /// </summary>
        /// <param name="seqState">遷移先のシーケンス状態</param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;
            // The state is stored before NextStep runs. For every target except SEQ_STATE_INIT, an
            // in-progress result is sent with progress (100/3) times the state value:
            // SEQ_STATE_WAIT_SET_PRMS = 2 gives 66.66, truncated to 66.
            m_seqState = seqState;
            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
                // 進捗サイズ計算
                float sz = (100.0f / 3) * (int)seqState; // 33, 66, 99
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)sz); // 実行中を返す
            }
            return (ret);
        }
    }
}
