/*
 * Adds network devices in one request. Then, for each added device whose model's function list
 * includes DCP, it fetches that device's DCP configuration and attaches it to the reply data. The
 * constructor keeps a copy of the incoming command in m_replyCmdInfo. The final success, failure
 * and timeout results carry that copy's Key and Vals, while progress reports carry the live Key
 * and Vals. The DCP phase sends one request per device under its own generated id, kept in
 * WaitRequestIDList, and the wait state finishes only when every id has been answered; before
 * running, CanExecSequence refuses when the virtual devices to add exceed the device limit.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Common;
using Designer.Diagram;

namespace Designer.Sequence
{
    internal class Sequence_NetworkDevicesAddIfRestore : Sequence
    {
        /// <summary>
        /// START and ADD_NETWORK_DEVICES share the value 1; the members after them follow as 2, 3
        /// and 4, with NUM at 5.
        /// </summary>
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START = 1,
            SEQ_STATE_ADD_NETWORK_DEVICES = 1,
            SEQ_STATE_WAIT_ADD_NETWORK_DEVICES,
            SEQ_STATE_GET_DCP_CONFIGS,
            SEQ_STATE_WAIT_GET_DCP_CONFIGS,
            SEQ_STATE_NUM
        }

        /// <summary>
        /// 100 / 5 = 20, so progress reads 40 while waiting for the add, 60 when the DCP requests
        /// start and 80 while waiting for their answers.
        /// </summary>
        private const float PROGRESS_PER_STEP = 100f / (float)SEQ_STATE.SEQ_STATE_NUM;

        // 復元元のPJでのCmd情報保存用
        private SequenceCommandInfo m_replyCmdInfo;

        public SEQ_STATE SeqState { get { return m_seqState; } }

        // シーケンスデータ関連
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // コンストラクタ
        public Sequence_NetworkDevicesAddIfRestore(SequenceCommandInfo cmdInfo, Sequence? seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
            // This copy is what the final results report, and what SeqWaitGetDCPConfigs attaches
            // DCP lists to.
            m_replyCmdInfo = cmdInfo.Copy();
        }

        // デストラクタ
        ~Sequence_NetworkDevicesAddIfRestore()
        {
        }

        /// <summary>
        /// Counts Vals entries whose object_type is virtual_device (for example, three such entries
        /// give beginNum 3) and asks ObjectNumCounter.IsAddDevice whether that many may be added. A
        /// refusal shows a localized error naming DNVAL.DEVICE_ADD_NUM_MAX and blocks the run. With
        /// no virtual devices, the limit check is skipped and only the base check applies.
        /// </summary>
        protected override bool CanExecSequence()
        {
            int beginNum = 0;
            foreach (Dictionary<string, object> vals in Vals)
            {
                if (vals.ContainsKey("object_type") &&
                    vals["object_type"].ToString() == "virtual_device")
                {
                    beginNum++;
                }
            }

            if ((0 < beginNum) && !ObjectNumCounter.IsAddDevice(beginNum))
            {
                var paramValList = new List<string> { DNVAL.DEVICE_ADD_NUM_MAX.ToString() };
                string message = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, paramValList);
                ShowMessageBox("error", message);

                return false;
            }

            return base.CanExecSequence();
        }

        /// <summary>
        /// Drives the steps like the other sequences, except that the final results carry
        /// m_replyCmdInfo's Key and Vals. By then these hold any DCP lists that were attached.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 処理が成功で終了した場合は復元元PJのCmdに戻す
                        SendResult(
                            SEQ_RESULT_FLAG_SUCCEEDED,
                            m_replyCmdInfo.Key,
                            m_replyCmdInfo.Vals,
                            100,
                            ""
                            );
                    }
                }
                else
                {
                    // 処理が失敗で終了した場合も復元元PJのCmdに戻す
                    SendResult(
                        SEQ_RESULT_FLAG_FAILED,
                        m_replyCmdInfo.Key,
                        m_replyCmdInfo.Vals,
                        0,
                        ""
                        );
                }
            }
            base.Cycle();
        }

        protected override void Timeout()
        {
            // 処理が失敗で終了した場合も復元元PJのCmdに戻す
            SendResult(
                SEQ_RESULT_FLAG_FAILED,
                m_replyCmdInfo.Key,
                m_replyCmdInfo.Vals,
                0,
                ""
                );
        }

        private bool ExecSequence()
        {
            bool result = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqAddNetworkDevices();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_NETWORK_DEVICES:
                    result = SeqWaitAddNetworkDevices();
                    break;
                case SEQ_STATE.SEQ_STATE_GET_DCP_CONFIGS:
                    result = SeqGetDCPConfigs();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_DCP_CONFIGS:
                    result = SeqWaitGetDCPConfigs();
                    break;
                // SEQ_STATE_INIT and unlisted values count as failure.
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqAddNetworkDevices()
        {
            bool result = true;

            // デバイス追加要求を発行し、応答待ちへ遷移する
            result = ConnectorInterface.request(RequestID, "asc_cmd:add_network_device", Key, Vals);
            // Key and Vals are forwarded unchanged as the add request; on a successful send the
            // sequence moves on to waiting for its answer.
            if (result)
            {
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_NETWORK_DEVICES);
            }
            return result;
        }

        private bool SeqWaitAddNetworkDevices()
        {
            bool result = true;

            // SC_CMDデータを取得する
            List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref receiveInfoList);

            // With nothing received yet, the state is kept; Timeout bounds the wait.
            if (receiveInfoList.Count == 0)
            {
                return true;
            }

            // 応答結果を確認する。
            foreach (SequenceCommandInfo info in receiveInfoList)
            {
                if ((info.RequestID == RequestID) && (info.Cmd == "asc_cmd:add_network_device"))
                {
                    // RESULT_OTHER_FAILED fails the sequence. Any other non-initial result moves
                    // on to the DCP step. Unrelated responses popped in the same call are
                    // discarded.
                    if (info.Result != ConnectorInterface.ResultCode.RESULT_INITIALIZED)
                    {
                        // その他のエラーはタイムアウトとする。
                        if (info.Result == ConnectorInterface.ResultCode.RESULT_OTHER_FAILED)
                        {
                            result = false;
                        }

                        // 応答内容が正しい場合は次の状態へ遷移する。
                        if (result)
                        {
                            result = NextState(SEQ_STATE.SEQ_STATE_GET_DCP_CONFIGS);
                        }
                    }
                }
            }
            return result;
        }

        private bool SeqGetDCPConfigs()
        {
            bool result = true;

            // DCP設定一覧取得要求のため、追加される機能搭載デバイスの情報からDCP筐体を抽出する
            var DCP_Dev_list = new List<string>();

            // Only entries with both dev_uniq_id and dev_model are considered. A model whose
            // function list cannot be read is skipped rather than failing the sequence.
            foreach (Dictionary<string, object> vals in Vals)
            {
                if (vals.ContainsKey("dev_uniq_id") && vals.ContainsKey("dev_model"))
                {
                    string devUID   = vals["dev_uniq_id"].ToString();
                    string devModel = vals["dev_model"].ToString();
                    var reader = DevDescReaderInstance.instance();
                    var functions = new List<string>();

                    if (reader.GetDevDescForFunctions(ref functions, devModel))
                    {
                        if (functions.Contains("DCP"))
                        {
                            // A device id listed twice in Vals is added twice here, and so it is
                            // queried twice.
                            DCP_Dev_list.Add(devUID);
                        }
                    }
                }
            }

            if (0 < DCP_Dev_list.Count)
            {
                // Each device gets its own generated id instead of RequestID. The wait step
                // matches responses by whether their id is in WaitRequestIDList.
                foreach(string devUID in DCP_Dev_list)
                {
                    // 1機能搭載デバイスでの問い合わせで複数データが帰ってくるため
                    // 内部RequestIDを作成し、全ての応答を受け取るまで待ちとする
                    string reqID = GuidCreator.NewGuid();
                    var key = new Dictionary<string, object>();
                    key.Add("deviceGUID", devUID);

                    result = ConnectorInterface.request(reqID, "getData_dcp_config", key, new List<Dictionary<string, object>>());
                    // A failed send stops the loop. Ids of requests already sent stay in
                    // WaitRequestIDList, and returning false makes Cycle report failure.
                    if (!result)
                    {
                        break;
                    }
                    // The id is recorded only after its request was sent successfully.
                    WaitRequestIDList.Add(reqID);
                }

                if (result)
                {
                    // 機能搭載デバイス対応分（DCP筐体分）の問い合わせを開始し、応答待ちへ遷移する
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_DCP_CONFIGS);
                }
            }
            else
            {
                // DCP筐体がない場合、追加完了となる
                result = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return result;
        }

        private bool SeqWaitGetDCPConfigs()
        {
            bool result = true;

            // SC_CMDデータを取得する
            List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref receiveInfoList);

            // Returning true with nothing received keeps waiting.
            if (receiveInfoList.Count == 0)
            {
                return true;
            }

            // 応答結果を確認する。
            foreach (SequenceCommandInfo info in receiveInfoList)
            {
                // Responses are matched only by id, not by command name.
                if (WaitRequestIDList.Contains(info.RequestID))
                {
                    // 正常終了の応答でなかった場合は失敗とする
                    if (info.Result != ConnectorInterface.ResultCode.RESULT_INITIALIZED)
                    {
                       // RESULT_OTHER_FAILED marks the whole sequence as failed. Its id is still
                       // removed and its data still attached below. Once result is false, no later
                       // response in this call can complete the sequence.
                       if (info.Result == ConnectorInterface.ResultCode.RESULT_OTHER_FAILED)
                        {
                            result = false;
                        }

                        // 応答内容が正しい場合は要求応答の待ちリストからrequestIDを削除する
                        WaitRequestIDList.Remove(info.RequestID);

                        // DCPスロット取得要求の応答内容のDCP情報から追加される機能搭載デバイスのComboBox用情報に結果を反映させる
                        var dcpConfigInfoList = new List<Dictionary<string, object>>();

                        // DCP筐体のスロット情報をComboBox用情報に追加する
                        foreach (Dictionary<string,object> receivedKey in info.Vals)
                        {
                            // Each received entry with deviceID and modelName becomes one option.
                            // For example, deviceID 5 and modelName M with no label give
                            // dev_unit_id 5, dev_model M and dev_label M.
                            if (receivedKey.ContainsKey("deviceID") &&
                                receivedKey.ContainsKey("modelName"))
                            {
                                var param = new Dictionary<string,object>();
                                param.Add("dev_unit_id", receivedKey["deviceID"]);
                                param.Add("dev_model", receivedKey["modelName"]);

                                // 人感センサーの「不使用」はなく、DCP単体では意味を成さないが
                                // スロットで選択可になるメニュー用処理は汎用としてラベルをセットしておく
                                if (receivedKey.ContainsKey("label"))
                                {
                                    param.Add("dev_label", receivedKey["label"]);
                                }
                                else
                                {
                                    param.Add("dev_label", receivedKey["modelName"]);
                                }

                                dcpConfigInfoList.Add(param);
                            }
                        }

                        // 復元元のPJでのReturnしたCmdで、追加される機能搭載デバイスに対して、取得したDCP情報を反映させる
                        foreach (Dictionary<string, object> vals in m_replyCmdInfo.Vals)
                        {
                            // The target entry is found by comparing its dev_uniq_id with
                            // deviceGUID in the response's Key, so this relies on the response
                            // carrying that key. Only the first matching entry receives the list.
                            if (vals.ContainsKey("dev_uniq_id"))
                            {
                                // 要求にしたdevUID(DCP筐体)と紐づけのある機能搭載デバイスに応答した情報を登録する
                                if (vals["dev_uniq_id"].ToString() == info.Key["deviceGUID"].ToString())
                                {
                                    vals.Add("dev_dcp_config_list", dcpConfigInfoList);
                                    break;
                                }
                            }
                        }

                        // 応答内容が正しい場合は次の状態へ遷移する。
                        if (result && (WaitRequestIDList.Count == 0))
                        {
                            // With two DCP devices, the first answer leaves one id waiting and
                            // keeps the state. The second answer empties the list and completes
                            // the sequence.
                            result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the state and calls NextStep. Except for SEQ_STATE_INIT, it reports progress of 20
        /// × the state number. It returns true in all cases.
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
    }
}
