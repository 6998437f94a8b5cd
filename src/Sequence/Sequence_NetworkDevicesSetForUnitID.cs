/*
 * Runs a small state machine that asks the connector to set a network device's unit ID, and
 * reports progress and the outcome through SendResult. On each Cycle, while the base execution
 * state is RUN, the handler for the current state runs. The start state sends the
 * "asc_cmd:set_network_device_unitid" request and moves to the wait state. The wait state drains
 * received replies and acts on those that match both RequestID and the command. A handled reply
 * moves the state to INIT, which Cycle reports as success at 100; a failing handler or a timeout
 * reports failure at 0.
 */
using Designer.Common;
using Designer.Connector;
using System.Collections.Generic;

namespace Designer.Sequence
{
    class Sequence_NetworkDevicesSetForUnitID : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_UNITID,

            SEQ_STATE_NUM,
        }
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// The machine begins at START, not INIT, because INIT marks a finished run that Cycle
        /// reports as success.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        public Sequence_NetworkDevicesSetForUnitID(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        ~Sequence_NetworkDevicesSetForUnitID()
        {
        }

        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }

        protected override void Cycle()
        {
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // A handler returns true while it is still waiting, so success is sent only
                    // once a reply has moved the state to INIT.
                    if (SEQ_STATE.SEQ_STATE_INIT == m_seqState)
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
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_UNITID:
                    ret = SeqWaitSetNetworkDevicesForUnitID();
                    break;
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        private bool SeqStart()
        {
            return SeqAddNetworkDevices();
        }

        private bool SeqAddNetworkDevices()
        {
            bool ret = true;

            ret = ConnectorInterface.request(RequestID, "asc_cmd:set_network_device_unitid", Key, Vals);
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_UNITID);
            }

            return ret;
        }

        private bool SeqWaitSetNetworkDevicesForUnitID()
        {
            bool ret = true;

            List<SequenceCommandInfo> infoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref infoList);

            // Having no replies yet is not a failure: the method returns true and the next Cycle
            // polls again.
            if (infoList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo info in infoList)
            {
                // Matching replies whose Result equals 1 are passed over, leaving the state
                // unchanged.
                if (info.RequestID == RequestID &&
                    info.Cmd == "asc_cmd:set_network_device_unitid" &&
                    info.Result != 1u)
                {
                    // A result of 0x8000000B shows a localized message box, but only when the text
                    // is non-empty, and then fails. A result of 0x80000000 fails silently. Any
                    // other result moves on to INIT.
                    if (info.Result == 0x8000000Bu)
                    {
                        string message = localizer.GetMessage(localizer.TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_DANTE_LOCK, null);
                        
                        if(message != string.Empty)
                        {
                            ShowMessageBox("error", message);
                        }

                        ret = false;
                    }
                    else if (info.Result == 0x80000000u)
                    {
                        ret = false;
                    }

                    // Vals is replaced even on failure, so the failure result sent by Cycle
                    // carries the reply's values.
                    Vals.Clear();
                    Vals = info.Vals;
                    if (ret)
                    {
                        ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return ret;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // SEQ_STATE_NUM is 3, so the wait state (2) gives 100/3*2 ≈ 66.67, which the cast
                // truncates to 66.
                int progressRate = (int)((100.0f / (float)SEQ_STATE.SEQ_STATE_NUM) * (float)seqState);
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, progressRate);
            }

            return ret;
        }
    }
}
