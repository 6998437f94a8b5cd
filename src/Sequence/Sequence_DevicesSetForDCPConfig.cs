/*
 * Sends DCP config lists to one or more devices and finishes once every device has answered.
 * CanExecSequence turns each Vals entry with a non-empty dev_uniq_id and a dev_dcp_config_list
 * into a per-device list of {deviceID, modelName, label} items in m_setConfigs, and refuses the
 * run when none result. The START step sends one setData_dcp_config request per device before
 * waiting. Each request uses its own new request ID kept in WaitRequestIDList, and the wait step
 * removes IDs as replies arrive. Success is reported once the list is empty and no reply has
 * failed.
 */
using System;
using System.Collections.Generic;

namespace Designer.Sequence
{

    //==========================================================================
    // シーケンスクラス
    //--------------------------------------------------------------------------
    internal class Sequence_DevicesSetForDCPConfig : Sequence
    {
        /// <summary>
        /// SET_DCP_CONFIGS is set to 1, the same value as START, so both names denote one step.
        /// WAIT is 2 and SEQ_STATE_NUM is 3.
        /// </summary>
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT   = 0,
            SEQ_STATE_START,
            SEQ_STATE_SET_DCP_CONFIGS = 1,
            SEQ_STATE_WAIT_SET_DCP_CONFIGS,
            SEQ_STATE_NUM,
        };

        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Maps each device GUID to the config items to send to that device; filled by
        /// CanExecSequence and read by SeqSetDCPConfigs.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, Object>>> m_setConfigs = new Dictionary<string, List<Dictionary<string, object>>>();

        //======================================================================
        // コンストラクタ
        //----------------------------------------------------------------------
        public Sequence_DevicesSetForDCPConfig(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        protected override bool CanExecSequence()
        {
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                if (valDic.ContainsKey("dev_uniq_id") && valDic.ContainsKey("dev_dcp_config_list"))
                {
                    string deviceGuid = valDic["dev_uniq_id"].ToString();
                    // Empty GUIDs, and lists that are not List<Dictionary<string, object>>, are
                    // skipped rather than failed.
                    if (deviceGuid == string.Empty) continue;
                    var list = valDic["dev_dcp_config_list"] as List<Dictionary<string, object>>;
                    if (list == null) continue;
                    List<Dictionary<string, object>> configInfo = new List<Dictionary<string, object>>();
                    foreach (var dcpConfigInfo in list)
                    {
                        // Items lacking any of the three keys are dropped; for example, a list of
                        // three items where one has no dev_label yields two.
                        if (dcpConfigInfo.ContainsKey("dev_unit_id") &&
                            dcpConfigInfo.ContainsKey("dev_model") &&
                            dcpConfigInfo.ContainsKey("dev_label"))
                        {
                            Dictionary<string, System.Object> info = new Dictionary<string, object>();
                            info.Add("deviceID",  dcpConfigInfo["dev_unit_id"]);
                            info.Add("modelName", dcpConfigInfo["dev_model"]);
                            info.Add("label",     dcpConfigInfo["dev_label"]);
                            configInfo.Add(info);
                        }
                    }
                    if (0 < configInfo.Count)
                    {
                        // A device GUID appearing in two usable Vals entries makes Dictionary.Add
                        // throw ArgumentException.
                        m_setConfigs.Add(deviceGuid, configInfo);
                    }
                }
            }
            // With no device left to configure, the sequence is not run.
            if (m_setConfigs.Count <= 0) return false;
            return true;
        }


        //======================================================================
        // シーケンス処理起動
        //----------------------------------------------------------------------
        protected override void Cycle()
        {
            switch (ExecState)
            {
            case EXEC_STATE.EXEC_STATE_RUN:
                if (ExecSequence())
                {
                    if ((int)m_seqState == (int)SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
                break;
            }
            base.Cycle();
        }

        //======================================================================
        // タイムアウト処理
        //----------------------------------------------------------------------
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }

        //======================================================================
        // シーケンス処理
        //----------------------------------------------------------------------
        private bool ExecSequence()
        {
            bool stay = true;

            switch (m_seqState)
            {
            // START doubles as SET_DCP_CONFIGS, since both are 1.
            case SEQ_STATE.SEQ_STATE_START                     : stay = SeqSetDCPConfigs();      break;
            case SEQ_STATE.SEQ_STATE_WAIT_SET_DCP_CONFIGS      : stay = SeqWaitSetDCPConfigs();  break;
            default                                            : stay = false;                   break;
            }

            return stay;
        }

        private bool SeqSetDCPConfigs()
        {
            bool stay = true;

            if (0 < m_setConfigs.Count)
            {
                foreach (var config in m_setConfigs)
                {
                    // Each device gets its own request ID instead of RequestID, so replies are
                    // matched through WaitRequestIDList.
                    var seqID = Designer.Common.GuidCreator.NewGuid();
                    Dictionary<string, System.Object> key = new Dictionary<string, object>();
                    key.Add("deviceGUID", config.Key);

                    // 各デバイスのDCP config情報を更新する
                    stay = Connector.ConnectorInterface.request(seqID, "setData_dcp_config", key, config.Value);

                    if (stay)
                    {
                        WaitRequestIDList.Add(seqID);
                    }
                    else
                    {
                        // The first rejected send fails the step; requests already sent stay
                        // listed in WaitRequestIDList.
                        break;
                    }
                }

                if (stay)
                {
                    stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_DCP_CONFIGS);
                }
            }
            else
            {
                stay = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return stay;
        }
        private bool SeqWaitSetDCPConfigs()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }

            // Replies are matched by request ID only, not by command; PROCESSING replies are
            // ignored.
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (WaitRequestIDList.Contains(recvSeqCmdInfo.RequestID) && 
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    // An ID is removed whether its reply failed or not. For example, with two
                    // devices the first success leaves one ID and keeps waiting, and the second
                    // moves to INIT.
                    WaitRequestIDList.Remove(recvSeqCmdInfo.RequestID);

                    // Once stay is false it stays false for the rest of the batch, so one failure
                    // ends the run as failed even after later successes.
                    if (stay && (WaitRequestIDList.Count == 0))
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return stay;
        }

        //======================================================================
        // 次のステップへ進める
        //----------------------------------------------------------------------
        private bool NextState(SEQ_STATE seqState)
        {
            bool stay = true;

            m_seqState = seqState;
            NextStep();

            // 送信結果を判定し、結果を送る
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // 100 / 3 per state number: WAIT (2) gives 66.67, sent as 66.
                float per = 100f / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)per);
            }

            return stay;
        }

    }
} //namespace Designer.Sequence
