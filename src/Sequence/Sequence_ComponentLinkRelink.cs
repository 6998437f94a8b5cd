/*
 * Re-links component connections on one device as a state machine that the base class drives
 * through repeated Cycle calls. It first sends a single "del_cpt_connect" request for every Vals
 * entry flagged for deletion and waits for the reply matching its RequestID, then does the same
 * for entries flagged "add_cpt_connect". A step with no matching entries is skipped. Each state
 * change goes through NextState, which reports progress, and success is reported from Cycle once
 * the state is back at SEQ_STATE_INIT. A failed request or reply, a missing device key, or a
 * timeout ends the run with a failed result at 0 percent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Sequence;

namespace Designer.Sequence
{
    class Sequence_ComponentLinkRelink : Sequence
    {
        /// <summary>
        /// SEQ_STATE_START and SEQ_STATE_DEL_COMPONENT_CONNECTS share the value 1, so the later
        /// members count on from there: 2, 3, 4, and 5 for SEQ_STATE_NUM. NextState multiplies
        /// these values by 20 to get the progress percentage.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START = 1,
            SEQ_STATE_DEL_COMPONENT_CONNECTS = 1,
            SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS,
            SEQ_STATE_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_NUM
        };

        /// <summary>
        /// Begins at SEQ_STATE_START rather than SEQ_STATE_INIT, because INIT is the finished state
        /// that Cycle checks for.
        /// </summary>
        public SEQ_STATE SeqState { get { return m_seqState; } } private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        public Sequence_ComponentLinkRelink(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, 0)
        {
        }

        /// <summary>
        /// Runs one step per call, and only while ExecState is EXEC_STATE_RUN. A false result from
        /// the step reports failure at once, and reaching INIT reports success at 100.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence() == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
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

        /// <summary>
        /// Only the four working states are dispatched. Any other value, INIT included, falls to
        /// default and returns false, which Cycle reports as a failure.
        /// </summary>
        private bool ExecSequence()
        {
            bool bRet = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START: bRet = SeqDelComponentConnects(); break;
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS: bRet = SeqWaitDelComponentConnects(); break;
                case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS: bRet = SeqAddComponentConnects(); break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS: bRet = SeqWaitAddComponentConnects(); break;
                default: bRet = false; break;
            }

            return bRet;
        }

        private bool SeqDelComponentConnects()
        {
            bool bRet = true;
            // Each request item holds only the four endpoint keys. The marker key and any other
            // keys in the source entry are left out.
            List<Dictionary<string,object>> vals = new List<Dictionary<string,object>>();
            foreach (Dictionary<string, object> val in Vals)
            {
                if (val.ContainsKey("del_cpt_connect") &&
                    val.ContainsKey("from_cpt") &&
                    val.ContainsKey("from_cpt_port") &&
                    val.ContainsKey("to_cpt") &&
                    val.ContainsKey("to_cpt_port"))
                {
                    Dictionary<string, object> t = new Dictionary<string, object>();
                    t.Add("from_cpt", val["from_cpt"]);
                    t.Add("from_cpt_port", val["from_cpt_port"]);
                    t.Add("to_cpt", val["to_cpt"]);
                    t.Add("to_cpt_port", val["to_cpt_port"]);
                    vals.Add(t);
                }
            }

            // With nothing to delete, no request is sent and the sequence moves straight on to the
            // add step on the next cycle.
            if (0 < vals.Count)
            {
                // The device id is only needed when there is a request to send, so a missing
                // "dev_uniq_id" fails the run only in that case.
                if (Key.ContainsKey("dev_uniq_id") == false)
                {
                    return false;
                }

                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("deviceGUID", Key["dev_uniq_id"]);

                // A false return from the request is passed back up, and Cycle reports it as a
                // failure. On success the state moves to the wait state, reporting 40 percent (20
                // × 2).
                bRet = ConnectorInterface.request(RequestID, "del_cpt_connect", key, vals);
                if (bRet == true)
                {
                    bRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS);
                }
            }
            else
            {
                bRet = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
            }

            return bRet;
        }

        private bool SeqWaitDelComponentConnects()
        {
            bool bRet = true;

            List<SequenceCommandInfo> receiveInfos = new List<SequenceCommandInfo>();

            // Empties the received queue. Replies belonging to other requests or commands are read
            // and dropped here.
            PopReceiveInfoList(ref receiveInfos);
            // An empty queue means the reply has not arrived yet. Returning true keeps the
            // sequence in this state for the next cycle.
            if (receiveInfos.Count == 0)
            {
                //受信データがない場合
                return true;
            }

            foreach (SequenceCommandInfo receiveInfo in receiveInfos)
            {
                if (receiveInfo.RequestID != RequestID)
                {
                    continue;
                }

                if (receiveInfo.Cmd != "del_cpt_connect")
                {
                    continue;
                }

                // An executing status is only an interim update, so the state stays as it is until
                // a final result arrives.
                if (receiveInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    //実行中は何もしない
                }
                else
                {
                    // Once bRet is false it stays false for the rest of the loop, so no later
                    // reply can move the state forward.
                    if (receiveInfo.Result == SEQ_RESULT_FLAG_FAILED)
                    {
                        bRet = false;
                    }

                    if (bRet == true)
                    {
                        // Moves to the add step, which reports 60 percent (20 × 3).
                        bRet = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
                    }
                }
            }

            return bRet;
        }

        private bool SeqAddComponentConnects()
        {
            bool bRet = true;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in Vals)
            {
                if (val.ContainsKey("add_cpt_connect") &&
                    val.ContainsKey("from_cpt") &&
                    val.ContainsKey("from_cpt_port") &&
                    val.ContainsKey("to_cpt") &&
                    val.ContainsKey("to_cpt_port"))
                {
                    Dictionary<string, object> t = new Dictionary<string, object>();
                    t.Add("from_cpt", val["from_cpt"]);
                    t.Add("from_cpt_port", val["from_cpt_port"]);
                    t.Add("to_cpt", val["to_cpt"]);
                    t.Add("to_cpt_port", val["to_cpt_port"]);
                    vals.Add(t);
                }
            }

            // With nothing to add, the state goes straight to INIT, and the same cycle then
            // reports success at 100.
            if (0 < vals.Count)
            {
                if (Key.ContainsKey("dev_uniq_id") == false)
                {
                    return false;
                }

                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("deviceGUID", Key["dev_uniq_id"]);

                bRet = ConnectorInterface.request(RequestID, "add_cpt_connect", key, vals);
                if (bRet == true)
                {
                    // Moves to the add wait state, which reports 80 percent (20 × 4).
                    bRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
                }
            }
            else
            {
                bRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return bRet;
        }

        private bool SeqWaitAddComponentConnects()
        {
            bool bRet = true;

            List<SequenceCommandInfo> receiveInfos = new List<SequenceCommandInfo>();

            PopReceiveInfoList(ref receiveInfos);
            if (receiveInfos.Count == 0)
            {
                //受信データがない場合
                return true;
            }

            foreach (SequenceCommandInfo receiveInfo in receiveInfos)
            {
                if (receiveInfo.RequestID != RequestID)
                {
                    continue;
                }

                if (receiveInfo.Cmd != "add_cpt_connect")
                {
                    continue;
                }

                if (receiveInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    //実行中は何もしない
                }
                else
                {
                    if (receiveInfo.Result == SEQ_RESULT_FLAG_FAILED)
                    {
                        bRet = false;
                    }

                    if (bRet == true)
                    {
                        // Reaching INIT here makes Cycle send the success result within the same
                        // call.
                        bRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Always returns true. NextStep is called on every transition, and progress is reported
        /// for every state except INIT, whose 100 percent result comes from Cycle instead.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool bRet = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // The percentage comes from the enum value: WAIT_DEL 2 gives 40, ADD 3 gives 60,
                // WAIT_ADD 4 gives 80.
                float rate = 20f * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)rate);
            }

            return bRet;
        }
    }
}
