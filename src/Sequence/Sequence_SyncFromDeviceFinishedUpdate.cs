/*
 * Finishes a device sync by fetching, for DCP-capable device models, the list of devices the
 * device refers to internally, and adds that list to the reply. The start state reads the model's
 * function list from the device description reader. Non-DCP models succeed immediately, while DCP
 * models send one "getData_dcp_config" request whose ID is tracked in WaitRequestIDList. The wait
 * state consumes replies for tracked IDs and, once all have finished without failure, maps the
 * reply entries into a "dev_dcp_config_list" appended to m_replyCmdInfo.Vals. Final success or
 * failure is reported with m_replyCmdInfo, whereas in-progress reports from NextState use the base
 * Key and Vals.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// デバイスからデバイス情報（ファイナライズ）
    /// </summary>
    class Sequence_SyncFromDeviceFinishedUpdate : Sequence
    {
        /// <summary>
        /// シーケンス状態
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,                     // 初期化
            SEQ_STATE_GET_DCP_CONFIGS = 1,          // DCPデバイスが内部参照するデバイスリストの取得
            SEQ_STATE_WAIT_GET_DCP_CONFIGS,         // [Connector]デバイス情報取得の応答待ち
            SEQ_STATE_NUM,

            /// <summary>
            /// SEQ_STATE_START aliases SEQ_STATE_GET_DCP_CONFIGS (value 1), so the start case runs
            /// the config fetch.
            /// </summary>
            SEQ_STATE_START = SEQ_STATE_GET_DCP_CONFIGS,   // 開始状態
        };
        public SEQ_STATE SeqState { get { return m_seqState; } } // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;  // シーケンス状態

        /// <summary>
        /// Copy of the starting command, taken in the constructor. Final results and the appended
        /// config list go through this copy, not through Key and Vals.
        /// </summary>
        private SequenceCommandInfo m_replyCmdInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_SyncFromDeviceFinishedUpdate(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
            // ロールバック等で初期化パラメーターが変更される可能性があるので メンバーに保存してローカルでは使わないようにします。
            m_replyCmdInfo = cmdInfo.Copy();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_SyncFromDeviceFinishedUpdate()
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
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    // Success is sent with the reply copy, so it carries any dev_dcp_config_list
                    // added in the wait step.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        // 初期化状態で実行が完了したら処理成功
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
                } else {
                    // 失敗を返す
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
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
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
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
                ret = SeqGetDCPConfigs();
                break;
            case SEQ_STATE.SEQ_STATE_WAIT_GET_DCP_CONFIGS: // [Connector]デバイス情報取得の応答待ち
                ret = SeqWaitGetDCPConfigs();
                break;
            default:
                // Any state without a handler, SEQ_STATE_INIT included, yields false and is
                // reported as failure.
                ret = false;
                break;
            }
            return (ret);
        }

        /// <summary>
        /// デバイス情報取得
        /// </summary>
        /// <returns>false:シーケンス失敗</returns>
        private bool SeqGetDCPConfigs()
        {
            bool ret = true;

            // Both keys are required: the model name selects the device description, and the ID
            // addresses the Connector request.
            if (!Key.ContainsKey("dev_uniq_id") || !Key.ContainsKey("dev_model")) {
                return (false);
            }

            string deviceID = Key["dev_uniq_id"].ToString();
            string modelName = Key["dev_model"].ToString();

            // DCPデバイスかどうかを確認し、DCP設定であればデバイス情報取得を行う
            var reader = DevDescReaderInstance.instance();  // デバイス定義読み込みインスタンス取得
            var functions = new List<string>();
            // A model with no device description fails the step, so Cycle reports failure.
            if (!reader.GetDevDescForFunctions(ref functions, modelName)) {
                // "このデバイスは存在しません。デバイス追加を実行して下さい。} （デバイス定義情報が見つからないデバイスへの接続です）
                return false;
            }

            // Only models whose function list contains "DCP" need the fetch. The request ID is a
            // fresh GUID rather than the sequence's RequestID, so replies are matched through
            // WaitRequestIDList instead.
            if (functions.Contains("DCP")) {
                // ビューのデバイスのデータ取得のコネクターコマンドを作成する引数
                string requestId = GuidCreator.NewGuid();

                var devicedic = new Dictionary<string, object>();
                devicedic.Add("deviceGUID", deviceID);

                // Connectorでビューのデバイスのデータ取得。応答受信で状態移行する。
                ret = Connector.ConnectorInterface.request(
                            requestId,
                            "getData_dcp_config",
                            devicedic,
                            new List<Dictionary<string, object>>());
                if (ret) {
                    // The ID is recorded only after the request is accepted. A rejected request
                    // fails the step with nothing left waiting.
                    WaitRequestIDList.Add(requestId);
                    // 応答受信待ちステートに移行
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_DCP_CONFIGS);
                }
            } else {
                // ビューのデバイスがDCPデバイスでない場合は成功とする
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return (ret);
        }

        /// <summary>
        /// [Connector]デバイス情報取得の応答待ち
        /// </summary>
        /// <returns>false:シーケンス失敗</returns>
        private bool SeqWaitGetDCPConfigs()
        {
            bool ret = true;

            // 受信情報取得
            List<SequenceCommandInfo> cmdInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfoList);
            // An empty batch returns true, so the wait state is polled again on the next cycle.
            if (cmdInfoList.Count == 0) {
                // 受信がなければ処理しない
                return (true);
            }
            foreach (SequenceCommandInfo cmdInfo in cmdInfoList) {
                // 各コマンド情報で受信したコマンド受信応答を判定
                if (!WaitRequestIDList.Contains(cmdInfo.RequestID)) {
                    // 待ち要求でなければ処理しない
                    continue;
                } else if (cmdInfo.Result == SEQ_RESULT_FLAG_EXCUTEING) {
                    // 継続中なら処理しない
                    continue;
                } else if (cmdInfo.Result == SEQ_RESULT_FLAG_FAILED) {
                    ret = false;
                }
                // 待ち要求からRequestIDを取り除く
                WaitRequestIDList.Remove(cmdInfo.RequestID);

                // [Connector]デバイス情報の取得に成功し、全要求が終了したら処理する
                if (ret && WaitRequestIDList.Count == 0) {
                    // The list is built only from the Vals of the reply that completed the last
                    // tracked ID. Entries lacking deviceID or modelName are dropped.
                    List<Dictionary<string, object>> devConfigList = new List<Dictionary<string, object>>();

                    foreach (Dictionary<string, object> dic in cmdInfo.Vals) {
                        if (!dic.ContainsKey("deviceID") || !dic.ContainsKey("modelName")) {
                            continue;
                        }
                        Dictionary<string, object> items = new Dictionary<string, object>();
                        // Keys are renamed for the reply, and the model name stands in for a
                        // missing label. For example, {deviceID: D1, modelName: M} becomes
                        // {dev_unit_id: D1, dev_model: M, dev_label: M}.
                        items.Add("dev_unit_id", dic["deviceID"]);
                        items.Add("dev_model", dic["modelName"]);
                        if (dic.ContainsKey("label")) {
                            items.Add("dev_label", dic["label"]);
                        } else {
                            items.Add("dev_label", dic["modelName"]);
                        }
                        devConfigList.Add(items);
                    }
                    // The list is appended as one new Vals entry, so callers find it under
                    // dev_dcp_config_list next to the original values, even when it is empty.
                    m_replyCmdInfo.Vals.Add(new Dictionary<string, object>() { { "dev_dcp_config_list", devConfigList } });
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
            // For the wait state (value 2) the reported progress is (100/3)*2 = 66.66, truncated
            // to 66. Moving to SEQ_STATE_INIT sends no in-progress report.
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
