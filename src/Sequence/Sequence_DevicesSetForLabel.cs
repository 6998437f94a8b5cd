/*
 * Sends one set_device_label request through the connector and tracks its reply as a small state
 * machine that moves forward on each periodic Cycle call. From SEQ_STATE_START it sends the
 * request and moves to the wait state, where replies matching this RequestID and command decide
 * the outcome. Reaching SEQ_STATE_INIT yields a succeeded result at 100, and a false step or a
 * timeout yields a failed result at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Designer.Connector;

namespace Designer.Sequence
{
    internal class Sequence_DevicesSetForLabel : Sequence
    {
        /// <summary>
        /// State values feed the progress percentage in NextState, and SEQ_STATE_NUM is the count
        /// of states (3), not a state.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SET_DEVICES_LABEL,
            SEQ_STATE_NUM,
        }

        // シーケンスのステート
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // シーケンスのステート
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_DevicesSetForLabel(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DevicesSetForLabel()
        {
        }

        /// <summary>
        /// 実行可能ステートかの確認
        /// </summary>
        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }

        /// <summary>
        /// 周期処理
        /// </summary>
        protected override void Cycle()
        {
            // 実行ステートだけ処理
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // Success is sent only when the step just run moved the state to
                    // SEQ_STATE_INIT; otherwise the sequence keeps waiting on later cycles.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }
            base.Cycle();
        }
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }
        private bool ExecSequence()
        {
            bool ret = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;
                
                case SEQ_STATE.SEQ_STATE_WAIT_SET_DEVICES_LABEL:
                    ret = SeqWaitAddObjects();
                    break;
                   
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        private bool SeqStart()
        {
            return SeqAddObjects();
        }

        private bool SeqAddObjects()
        {
            bool ret = true;
            // RequestID is sent with the command so that the wait step can match the reply to this
            // sequence.
            ret = ConnectorInterface.request(RequestID, "asc_cmd:set_device_label", Key, Vals);
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_DEVICES_LABEL);
            }
            return ret;
        }

        private bool SeqWaitAddObjects()
        {
            bool ret = true;

            List<SequenceCommandInfo> ReceiveCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref ReceiveCmdList);
            // Having no replies yet is not an error: returning true keeps the state and tries
            // again next cycle.
            if (ReceiveCmdList.Count() == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo cmd in ReceiveCmdList)
            {
                if (cmd.RequestID == RequestID &&
                    cmd.Cmd == "asc_cmd:set_device_label")
                {
                    // A result of 1u leaves the state unchanged and keeps waiting, 0x80000000u
                    // fails the sequence, and any other value finishes it.
                    if (cmd.Result != 1u)
                    {
                        if (cmd.Result == 0x80000000u)
                        {
                            ret = false;
                        }
                    
                        // Once a reply has set ret to false, later matching replies in the same
                        // batch cannot move the state.
                        if (ret)
                        {
                            ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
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
                // Example: for the wait state, 100 / 3 * 2 gives 66.67, which is sent as 66
                // percent.
                float f = 100.0f / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)f, "");
            }
            return ret;
        }
    }
}
