/*
 * Runs a multi-step exchange with a device: it creates a parameter set, assigns the components
 * selected in a DeviceFreeConfigDrawView to it, and then records its prmSetID as the device's last
 * parameter set. Each Cycle call made while running executes the handler for m_seqState. Request
 * steps send a message and register its request ID, and wait steps drain received replies and
 * notifications until the matching reply arrives. NextState advances the state and reports
 * progress, and success is sent once the state is back at SEQ_STATE_INIT. A handler returning
 * false, or a timeout, sends failure. Key must supply view, label and prmSetID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Designer.Connector;
using Designer.Common;
using Designer.Diagram;


namespace Designer.Sequence
{
    class Sequence_DMEParameterSetWithAssignsAdd : Sequence
    {
        /// <summary>
        /// The states are ordered so that each numeric value times COMP_RATE_UNIT gives its
        /// progress percentage. INIT also serves as the finished state.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,

            SEQ_STATE_ADD_PARAMETER_SET,
            SEQ_STATE_WAIT_ADD_PARAMETER_SET,

            SEQ_STATE_ADD_PARAMETER_SET_ASSIGN,
            SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN,

            SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID,

            SEQ_STATE_NUM,
        };

        /// <summary>
        /// Seven states come before SEQ_STATE_NUM, giving 100/7 ≈ 14.29 per step. Entering
        /// SEQ_STATE_WAIT_ADD_PARAMETER_SET (3) reports 42, and
        /// SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID (6) reports 85.
        /// </summary>
        private const float COMP_RATE_UNIT = 100.0f / (float)SEQ_STATE.SEQ_STATE_NUM;

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at START because INIT means the sequence has finished.
        /// </summary>
        private SEQ_STATE       m_seqState = SEQ_STATE.SEQ_STATE_START;
        private string          m_devUID = string.Empty;
        /// <summary>
        /// String form of the parameter-set bundle ID taken from the add_prmset notification. It
        /// must be filled before the assign step.
        /// </summary>
        private string          m_prmsetUID = string.Empty;
        private List<ProcessorComponentNode> m_assignCpts = new List<ProcessorComponentNode>();
        private SequenceCommandInfo m_replyCmdInfo;

        public Sequence_DMEParameterSetWithAssignsAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor, 0)
        {
            // Copy of the starting command, so the final success or failure is reported against
            // it, while progress reports use the live Key and Vals.
            m_replyCmdInfo = cmdInfo.Copy();
        }
        ~Sequence_DMEParameterSetWithAssignsAdd()
        {
        }

        /// <summary>
        /// Fails unless Key holds a DeviceFreeConfigDrawView with at least one selected component.
        /// The device UID and the selection are captured here for the later steps.
        /// </summary>
        protected override bool CanExecSequence()
        {
            if (!Key.ContainsKey("view"))
            {
                return false;
            }
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }
            m_devUID = view.DeviceUID;
            m_assignCpts.AddRange(view.GetSelectedComponentList());
            if (0 >= m_assignCpts.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only in the run state. A true result reports success only once NextState has set
        /// INIT; otherwise the sequence stays running for the next cycle. A false result reports
        /// failure at 0%.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100, "");
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0, "");
                }
            }

            base.Cycle();
        }
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0, "");
        }

        /// <summary>
        /// Any state without a handler, including INIT, makes the cycle fail.
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqAddParameterSet();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET:
                    ret = SeqWaitAddParameterSet();
                    break;

                case SEQ_STATE.SEQ_STATE_ADD_PARAMETER_SET_ASSIGN:
                    ret = SeqAddParameterSetAssign();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN:
                    ret = SeqWaitAddParameterSetAssign();
                    break;

                case SEQ_STATE.SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID:
                    ret = SeqSetDeviceForLastPrmSetID();
                    break;
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Sends add_prmset with the device GUID in the header and the caller's prmSetID and label
        /// in the body. The request ID goes on WaitRequestIDList so that only its reply is accepted
        /// later.
        /// </summary>
        private bool SeqAddParameterSet()
        {
            if (!Key.ContainsKey("view") || !Key.ContainsKey("label") || !Key.ContainsKey("prmSetID"))
            {
                return false;
            }
            if (m_devUID == string.Empty)
            {
                return false;
            }

            bool ret = true;

            string reqID = GuidCreator.NewGuid();
            Dictionary<string, object> headerParams = new Dictionary<string, object>();
            headerParams.Add("deviceGUID", m_devUID);
            Dictionary<string, object> bodyParams = new Dictionary<string, object>();
            bodyParams.Add("prmSetID", Key["prmSetID"]);
            bodyParams.Add("label", Key["label"]);
            ret = ConnectorInterface.request(reqID, "add_prmset", headerParams, new List<Dictionary<string, object>>() { bodyParams });
            if (ret)
            {
                WaitRequestIDList.Add(reqID);
            }

            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET);
            }

            return ret;
        }
        /// <summary>
        /// Returns true when nothing has been received, so the sequence keeps waiting. A
        /// notification for the same prmSetID supplies the bundle ID bytes, and the matching reply
        /// decides whether to continue.
        /// </summary>
        private bool SeqWaitAddParameterSet()
        {
            bool ret = true;

            List<SequenceCommandInfo> cmdInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfoList);
            if (cmdInfoList.Count == 0)
            {
                return true;
            }

            foreach (var cmdInfo in cmdInfoList)
            {
                if (cmdInfo.Type == "notify")
                {
                    if (cmdInfo.Cmd != "add_prmset")
                    {
                        continue;
                    }
                    if (0 < cmdInfo.Vals.Count)
                    {
                        Dictionary<string, object> val = cmdInfo.Vals[0];
                        if (val.ContainsKey("prmSetID") && val.ContainsKey("d:prmSetBundle"))
                        {
                            // Both sides are compared as strings, so boxed values of different
                            // types with the same text still match.
                            if (val["prmSetID"].ToString() == Key["prmSetID"].ToString())
                            {
                                m_prmsetUID = UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
                            }
                        }
                    }
                }
                else if (cmdInfo.Type == "reply")
                {
                    if (!WaitRequestIDList.Contains(cmdInfo.RequestID))
                    {
                        continue;
                    }
                    // Removed as soon as it is seen, so a repeat of the same reply is ignored.
                    WaitRequestIDList.Remove(cmdInfo.RequestID);

                    if (cmdInfo.Cmd != "add_prmset")
                    {
                        continue;
                    }

                    // A Result of 1 leaves the state unchanged and keeps waiting, 0x80000000 fails
                    // the sequence, and any other value moves on to the assign request.
                    // SeqAddParameterSetAssign fails if m_prmsetUID is still empty, so the
                    // notification must have arrived by then, at the latest earlier in the same
                    // batch.
                    if (cmdInfo.Result != 1u)
                    {
                        if (cmdInfo.Result == 0x80000000u)
                        {
                            ret = false;
                        }
                        if (ret)
                        {
                            ret = NextState(SEQ_STATE.SEQ_STATE_ADD_PARAMETER_SET_ASSIGN);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds one assign entry per selected component, each holding the bundle ID converted
        /// back to bytes, type "component" and the component's address. All entries go out in one
        /// add_prmset_assign request. With no entries nothing is sent, yet the state still moves to
        /// waiting.
        /// </summary>
        private bool SeqAddParameterSetAssign()
        {
            bool ret = true;
            if (m_devUID == string.Empty || m_prmsetUID == string.Empty || m_assignCpts == null)
            {
                return false;
            }

            List<Dictionary<string, object>> assigns = new List<Dictionary<string, object>>();
            foreach (var cpt in m_assignCpts)
            {
                Dictionary<string, object> assign = new Dictionary<string, object>();
                {
                    assign.Add("d:prmSetBundle", UuidMaker.StringToByte(m_prmsetUID));
                    assign.Add("type", "component");
                    assign.Add("prmAddr", cpt.ComponentAddress);
                }
                assigns.Add(assign);
            }

            if (0 < assigns.Count)
            {
                string reqID = GuidCreator.NewGuid();
                Dictionary<string, object> headerParams = new Dictionary<string, object>();
                headerParams.Add("deviceGUID", m_devUID);
                ret = ConnectorInterface.request(reqID, "add_prmset_assign", headerParams, assigns);
                if (ret)
                {
                    WaitRequestIDList.Add(reqID);
                }
            }

            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN);
            }

            return ret;
        }
        /// <summary>
        /// Applies the same reply rules as SeqWaitAddParameterSet, but for add_prmset_assign, and
        /// ignores notifications. A reply that passes moves the sequence on to recording the last
        /// parameter-set ID.
        /// </summary>
        private bool SeqWaitAddParameterSetAssign()
        {
            bool ret = true;

            List<SequenceCommandInfo> cmdInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfoList);
            if (cmdInfoList.Count == 0)
            {
                return true;
            }

            foreach (var cmdInfo in cmdInfoList)
            {
                if (cmdInfo.Type == "reply")
                {
                    if (!WaitRequestIDList.Contains(cmdInfo.RequestID))
                    {
                        continue;
                    }
                    WaitRequestIDList.Remove(cmdInfo.RequestID);

                    if (cmdInfo.Cmd != "add_prmset_assign")
                    {
                        continue;
                    }
                    if (cmdInfo.Result != 1u)
                    {
                        if (cmdInfo.Result == 0x80000000u)
                        {
                            ret = false;
                        }
                        if (ret)
                        {
                            ret = NextState(SEQ_STATE.SEQ_STATE_SET_DEVICE_FOR_LAST_PRMSET_ID);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes dev_uniq_id and the prmSetID, as text, to sc_cmd:dev through
        /// ConnectorInterface.set. No reply is awaited, and success sets INIT, so this same Cycle
        /// reports completion.
        /// </summary>
        private bool SeqSetDeviceForLastPrmSetID()
        {
            bool ret = true;
            if (!Key.ContainsKey("view") || !Key.ContainsKey("prmSetID"))
            {
                return false;
            }
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }

            Dictionary<string, object> tblParams = new Dictionary<string, object>();
            tblParams.Add("dev_uniq_id",        view.DeviceUID);
            tblParams.Add("dev_last_prmset_id", Key["prmSetID"].ToString());
            ret = ConnectorInterface.set("sc_cmd:dev", new Dictionary<string, object>(), new List<Dictionary<string, object>>() { tblParams });
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }

        /// <summary>
        /// Updates the state before NextStep and the progress report. INIT sends no progress
        /// because Cycle sends the 100% success instead. Always returns true.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            m_seqState = seqState;

            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float rate = COMP_RATE_UNIT * (float)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)rate, "");
            }

            return ret;
        }

    }
}
