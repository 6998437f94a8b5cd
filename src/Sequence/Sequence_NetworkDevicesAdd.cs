/*
 * Sends one add-network-devices request that carries the caller's Key and Vals unchanged, then
 * waits for its reply. CanExecSequence first counts the virtual devices being added and refuses to
 * run if ObjectNumCounter says the device limit would be exceeded. After that, each Cycle in the
 * run state calls ExecSequence, which sends the request from the start state and then polls
 * received replies. NextState stores the state and reports progress. Reaching SEQ_STATE_INIT is
 * reported as success, and any false step result as failure.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Diagram;
using Northwoods.Go;
using System.Collections.Generic;
using Northwoods.Go.Xml;

namespace Designer.Sequence
{
    internal class Sequence_NetworkDevicesAdd : Sequence
    {
        /// <summary>
        /// Three states, so SEQ_STATE_NUM is 3 and waiting for the reply shows 100 / 3 * 2 = 66.67,
        /// truncated to 66.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_ADD_NETWORK_DEVICES,
            SEQ_STATE_NUM,
        }

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at SEQ_STATE_START; SEQ_STATE_INIT is reserved for the finished state that Cycle
        /// reports as success.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
        public Sequence_NetworkDevicesAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_NetworkDevicesAdd()
        {
        }


        /// <summary>
        /// シーケンスが走行できるかどうかを返す
        /// </summary>
        /// <returns>true:走行可、false:走行不可</returns>
        protected override bool CanExecSequence()
        {
            // 仮想デバイスを追加するとき
            int virutalDeviceCount = 0;
            foreach (Dictionary<string, object> Info in this.Vals)
            {
                // Only entries whose object_type text is exactly "virtual_device" count toward the
                // device limit; other entries are sent but not counted.
                if (Info.ContainsKey("object_type") && Info["object_type"].ToString() == "virtual_device")
                {
                    virutalDeviceCount++;
                }
            }

            // 追加するときはデバイス数を調べて追加できるかチェック
            if (0 < virutalDeviceCount && !ObjectNumCounter.IsAddDevice(virutalDeviceCount))
            {
                // The limit check runs only when at least one virtual device is being added. On
                // refusal the user sees the localized limit message with DNVAL.DEVICE_ADD_NUM_MAX
                // filled in, and the base check is skipped.
                string errMsg = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, new List<string> { DNVAL.DEVICE_ADD_NUM_MAX.ToString() });
                ShowMessageBox("error", errMsg);
                return false;
            }

            return base.CanExecSequence();
        }

        /// <summary>
        /// シーケンス走行
        /// </summary>
        protected override void Cycle()
        {
            if (this.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // A true step result outside INIT means the reply is still awaited, so
                        // nothing is reported in this cycle.
                        SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100);
                    }
                }
                else
                {
                    SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
                }
            }

            base.Cycle();
        }

        /// <summary>
        /// コマンド処理を強制終了させる
        /// </summary>
        protected override void Timeout()
        {
            // A timeout is reported as failure with the original Key and Vals.
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
        }

        private bool ExecSequence()
        {
            bool retval = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    retval = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_ADD_NETWORK_DEVICES:
                    retval = SeqWaitAddNetworkDevices();
                    break;

                default:
                    // SEQ_STATE_INIT has no case, so a step run after completion fails here.
                    retval = false;
                    break;
            }

            return retval;
        }


        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqStart()
        {
            // The start state has one action: sending the request.
            return SeqAddNetworkDevices();
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqAddNetworkDevices()
        {
            bool retval = true;

            // Send add nework devices command to ASC
            retval = ConnectorInterface.request(RequestID, ConnectorInterface.CMD_ADD_NETWORK_DEVICES, Key, Vals);

            // Moves to waiting only when ConnectorInterface.request returns true; a false return
            // makes Cycle report failure at once.
            if (retval == true)
            {
                // Next sequence state.
                retval = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_NETWORK_DEVICES);
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqWaitAddNetworkDevices()
        {
            bool retval = true;

            List<SequenceCommandInfo> SequenceCommandInfoListToBeRegistered = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref SequenceCommandInfoListToBeRegistered);

            // An empty poll keeps waiting by returning true, so only a reply or Timeout ends the
            // sequence.
            if (SequenceCommandInfoListToBeRegistered.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo sci in SequenceCommandInfoListToBeRegistered)
            {
                // In-progress replies and replies to other requests or commands are skipped; only
                // a final reply for this RequestID counts.
                if (sci.RequestID != RequestID || 
                    sci.Cmd != ConnectorInterface.CMD_ADD_NETWORK_DEVICES ||
                    sci.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }
                // Any final result other than failed is success. After a failure, later matching
                // replies in the batch leave the state unchanged.
                if (sci.Result == Sequence.SEQ_RESULT_FLAG_FAILED)
                {
                    retval = false;
                }

                if (retval == true)
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return retval;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            bool retval = true;

            m_seqState = seqState;

            NextStep();

            if (m_seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float percent = (float)(100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)m_seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percent);
            }

            return retval;
        }
    }
}
