/*
 * Follows the same state-machine pattern as the DME parameter-set sequence, but for MRX devices.
 * It creates a parameter set with add_parameter_set, then assigns the components selected in a
 * DeviceFreeConfigDrawView to it with add_prmset_assign, and finishes there. Each running Cycle
 * executes the handler for m_seqState. Request steps register their request IDs, and wait steps
 * drain received messages until the matching reply arrives. The new set's ID comes from an
 * add_parameter_set notification and travels in the assign request's header. Key must supply view
 * and label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Designer.Connector;
using Designer.Common;
using Designer.Diagram;

namespace Designer.Sequence
{
    class Sequence_MRXParameterSetWithAssignsAdd : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,

            SEQ_STATE_ADD_PARAMETER_SET,
            SEQ_STATE_WAIT_ADD_PARAMETER_SET,

            SEQ_STATE_ADD_PARAMETER_SET_ASSIGN,
            SEQ_STATE_WAIT_ADD_PARAMETER_SET_ASSIGN,

            SEQ_STATE_NUM,
        };

        /// <summary>
        /// Six states come before SEQ_STATE_NUM, giving 100/6 ≈ 16.67 per step. Entering
        /// WAIT_ADD_PARAMETER_SET (3) reports 50, ADD_PARAMETER_SET_ASSIGN (4) reports 66 and
        /// WAIT_ADD_PARAMETER_SET_ASSIGN (5) reports 83.
        /// </summary>
        private const float COMP_RATE_UNIT = 100.0f / (float)SEQ_STATE.SEQ_STATE_NUM;

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at START because INIT means finished.
        /// </summary>
        private SEQ_STATE       m_seqState = SEQ_STATE.SEQ_STATE_START;
        private string          m_devUID = string.Empty;
        /// <summary>
        /// Parameter-set ID taken from the notification's "id" value. It must be set before the
        /// assign step.
        /// </summary>
        private string          m_prmsetUID = string.Empty;
        private List<ProcessorComponentNode> m_assignCpts = new List<ProcessorComponentNode>();
        private SequenceCommandInfo m_replyCmdInfo;

        public Sequence_MRXParameterSetWithAssignsAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor, 0)
        {
            // Copy of the starting command, used for the final success or failure report.
            m_replyCmdInfo = cmdInfo.Copy();
        }
        ~Sequence_MRXParameterSetWithAssignsAdd()
        {
        }

        /// <summary>
        /// Requires a DeviceFreeConfigDrawView in Key with at least one selected component. It
        /// captures the device UID and the selection for the later steps.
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
        /// While running, a true result reports success only once the state is INIT, and a false
        /// result reports failure at 0%.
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
        /// States without a handler, INIT included, fail the cycle.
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

                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Sends add_parameter_set carrying only the label, with the device GUID in the header. It
        /// registers the request ID so its reply can be matched.
        /// </summary>
        private bool SeqAddParameterSet()
        {
            if (!Key.ContainsKey("view") || !Key.ContainsKey("label"))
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
            bodyParams.Add("label", Key["label"]);
            ret = ConnectorInterface.request(reqID, "add_parameter_set", headerParams, new List<Dictionary<string, object>>() { bodyParams });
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
        /// An empty batch returns true to keep waiting. Unlike the DME version, any
        /// add_parameter_set notification with an "id" sets m_prmsetUID, with no check that it
        /// belongs to this request.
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
                    if (cmdInfo.Cmd != "add_parameter_set")
                    {
                        continue;
                    }
                    if (0 < cmdInfo.Vals.Count)
                    {
                        Dictionary<string, object> val = cmdInfo.Vals[0];
                        if (val.ContainsKey("id"))
                        {
                            m_prmsetUID = val["id"].ToString();
                        }
                    }
                }
                else if (cmdInfo.Type == "reply")
                {
                    if (!WaitRequestIDList.Contains(cmdInfo.RequestID))
                    {
                        continue;
                    }
                    // Dropped from the wait list on first sight, so duplicates are ignored.
                    WaitRequestIDList.Remove(cmdInfo.RequestID);

                    if (cmdInfo.Cmd != "add_parameter_set")
                    {
                        continue;
                    }

                    // Result 1 keeps waiting, 0x80000000 fails, and any other value moves on to
                    // the assign request. That request fails if no ID has been recorded by then.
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
        /// Sends one add_prmset_assign request whose entries give type "component" and each
        /// selected component's address. The parameter-set ID goes in the header rather than in
        /// each entry. The state moves to waiting even if no entries were built.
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
                headerParams.Add("id", m_prmsetUID);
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
        /// Handles only replies, with the same result rules as SeqWaitAddParameterSet. Moving on
        /// sets INIT, which ends the sequence with success in the same Cycle.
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
                            ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Records the state and calls NextStep. Except for INIT, it then reports progress from the
        /// state's numeric value, using this sequence's Key and Vals.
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
