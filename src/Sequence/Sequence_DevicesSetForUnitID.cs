/*
 * Sends one set_device_unitid request through the connector and follows it to a result, moving a
 * small state machine forward on each periodic Cycle call. The first step issues the request and
 * switches to waiting. Each later step pops incoming replies and acts only on the one carrying
 * this RequestID and command. The terminal SEQ_STATE_INIT becomes a succeeded result at 100, while
 * a failed step or a timeout becomes a failed result at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Designer.Connector;

namespace Designer.Sequence
{
    internal class Sequence_DevicesSetForUnitID : Sequence
    {
        /// <summary>
        /// NextState divides 100 by SEQ_STATE_NUM (3) and multiplies by a state's value to get the
        /// progress it reports.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SET_DEVICES_UNITID,
            SEQ_STATE_NUM,
        }

        // シーケンスのステート
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // シーケンスのステート
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_DevicesSetForUnitID(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DevicesSetForUnitID()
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
                // A false return means the request or a reply failed, and it is reported as
                // failure below.
                if (ExecSequence())
                {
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
        /// <summary>
        /// Timeout sends a failed result with 0 progress whatever the current state is.
        /// </summary>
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
                
                case SEQ_STATE.SEQ_STATE_WAIT_SET_DEVICES_UNITID:
                    ret = SeqWaitAddObjects();
                    break;
                   
                // SEQ_STATE_INIT and SEQ_STATE_NUM have no case, so a step in either state returns
                // false.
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
            ret = ConnectorInterface.request(RequestID, "asc_cmd:set_device_unitid", Key, Vals);
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_DEVICES_UNITID);
            }
            return ret;
        }

        private bool SeqWaitAddObjects()
        {
            bool ret = true;

            List<SequenceCommandInfo> ReceiveCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref ReceiveCmdList);
            if (ReceiveCmdList.Count() == 0)
            {
                // An empty batch means the reply has not arrived yet, so the state stays as it is
                // until a later cycle.
                return true;
            }

            foreach (SequenceCommandInfo cmd in ReceiveCmdList)
            {
                if (cmd.RequestID == RequestID &&
                    cmd.Cmd == "asc_cmd:set_device_unitid")
                {
                    // Only a matching reply counts: 1u keeps waiting, 0x80000000u turns into
                    // failure, and every other result value completes the sequence.
                    if (cmd.Result != 1u)
                    {
                        if (cmd.Result == 0x80000000u)
                        {
                            ret = false;
                        }
                    
                        // ret only turns false inside the loop, so after a failing reply no later
                        // reply in the batch can complete the sequence.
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
                // For the wait state this is 100 / 3 * 2 = 66.67, truncated to 66.
                float f = 100.0f / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)f, "");
            }
            return ret;
        }
    }
}
