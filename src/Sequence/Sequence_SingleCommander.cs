/*
 * Sends one generic command, whose name, reply name and operation type come from the request
 * dictionary, and waits for the matching reply. SeqStart checks the inputs and calls the set, get,
 * add or del operation of ConnecterInterface. SeqWaitCommand scans the received replies for the
 * configured reply key and keeps that reply's payload in m_reserveInfo, which callers can read
 * through ReserveInfo. Every step catches and discards exceptions, and base.Cycle runs after the
 * try block whether or not something threw.
 */
using System;
using System.Collections.Generic;
using Designer.Core;
using Designer.Memory;

namespace Designer.Sequence
{
    internal class Sequence_SingleCommander : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
			SEQ_STATE_WAIT_COMMAND, // Commander API 応答待機
			
            SEQ_STATE_NUM,
        }
        /// <summary>
        /// The request's "type" value is parsed as an integer and cast to this enum, so 0–3 select
        /// an operation. CMD_TYPE_NUM, or any other number, fails the start step.
        /// </summary>
        public enum CMD_TYPE
        {
            CMD_TYPE_SET = 0,
            CMD_TYPE_GET,
            CMD_TYPE_ADD,
            CMD_TYPE_DEL,

            CMD_TYPE_NUM,
        }

        /// <summary>
        /// These are the keys in the request that name the command to send and the reply key to
        /// wait for.
        /// </summary>
        public class SeqCmdAttrKey
        {
            public const string SEND_CMD    = "send_command";
            public const string REPLY_CMD   = "reply_command";
        }

        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        // replyDataが取得されるまでは Receiveを保持し続けるが、これがExecでNULLReferenceExceptionが発生していたので、抜けるときに保存しておく issue:448
        private Dictionary<string, object> m_reserveInfo = new Dictionary<string, object>();
        public SEQ_STATE SeqState { get { return m_seqState; } }
        public Dictionary<string, object> ReserveInfo { get { return m_reserveInfo; } }


        // Constructor
        public Sequence_SingleCommander(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_SingleCommander", info, "rep_SingleCommander", db, seq, waitCursor, 60000)
        {
        }
        ~Sequence_SingleCommander()
        {
        }

        protected override void Cycle()
        {
            try
            {
                EXEC_STATE execState = ExecState;
                // Cycle sends a result only while the sequence is running: normal end once INIT is
                // reached, and abnormal end when a step returns false.
                if (execState == EXEC_STATE.EXEC_STATE_RUN)
                {
                    if (ExecSequence())
                    {
                        if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                        {
                            SendResult((uint)RESULT_STATE.RESULT_STATE_NORMAL_END, Info, 100, "");
                        }
                    }
                    else
                    {
                        SendResult((uint)RESULT_STATE.RESULT_STATE_ABNORMAL_END, Info, 0, "");
                    }
                }
            }
            catch (System.Exception)
            {
            }

            base.Cycle();
        }

        protected override void Timeout()
        {
            try
            {
                SendResult((uint)RESULT_STATE.RESULT_STATE_ABNORMAL_END, Info, 0, "");
            }
            catch (System.Exception)
            {
            }
        }

        private bool ExecSequence()
        {
            bool bResult = true;
            try
            {
                // A state with no case, INIT included, returns false. An exception leaves bResult
                // at true, so the current state is kept and retried on the next cycle.
                switch (m_seqState)
                {
                    case SEQ_STATE.SEQ_STATE_START:
                        bResult = SeqStart();
                        break;
                    case SEQ_STATE.SEQ_STATE_WAIT_COMMAND:
                        bResult = SeqWaitCommand();
                        break;
                    default:
                        bResult = false;
                        break;
                }
            }
            catch (System.Exception)
            {
            }
            return bResult;
        }

        private bool SeqStart()
        {
            // 入力確認
            bool bResult = true;
            try
            {
                // All three keys must be present; each check can only clear bResult, so a single
                // missing key stops the dispatch.
                if( ! Info.ContainsKey(SeqCmdAttrKey.SEND_CMD) )
                {
                    bResult = false;
                }
                if (!Info.ContainsKey(SeqCmdAttrKey.REPLY_CMD))
                {
                    bResult = false;
                }
                if (!Info.ContainsKey("type"))
                {
                    bResult = false;
                }

                if (bResult)
                {
                    // int.Parse throws on non-numeric text. The catch below then returns true with
                    // the state still START, so the start step runs again on the next cycle.
                    int iType = int.Parse(Info["type"].ToString());
                    switch ((CMD_TYPE)iType)
                    {
                        // For SET, ADD and DEL the whole request dictionary, including its control
                        // keys, is passed as the payload.
                        case CMD_TYPE.CMD_TYPE_SET: { bResult = ConnecterInterface.set(Info[SeqCmdAttrKey.SEND_CMD].ToString(), Info); } break;
                        case CMD_TYPE.CMD_TYPE_GET:
                            {
                                // A new empty dictionary is passed by ref instead of null. Only
                                // the returned bool is used afterwards; rep itself is not kept.
                                Dictionary<string, object> rep = new Dictionary<string, object>();//BookmarkSetGetの影響で未設定の場合にnullだと参照エラー issue.560
                                bResult = ConnecterInterface.get(Info[SeqCmdAttrKey.SEND_CMD].ToString(), ref rep);
                            }
                            break;
                        case CMD_TYPE.CMD_TYPE_ADD: { bResult = ConnecterInterface.add(Info[SeqCmdAttrKey.SEND_CMD].ToString(), Info); } break;
                        case CMD_TYPE.CMD_TYPE_DEL: { bResult = ConnecterInterface.del(Info[SeqCmdAttrKey.SEND_CMD].ToString(), Info); } break;
                        default:
                            bResult = false;
                            break;
                    }
                }

                if (bResult) // マネージャ に コマンド要求
                {
                    bResult = NextState(SEQ_STATE.SEQ_STATE_WAIT_COMMAND);
                }
            }
            catch (System.Exception)
            {
            }

            return bResult;
        }

        private bool SeqWaitCommand()
        {
            bool bResult = true;
            try
            {
                List<SequenceCommand> InfoList = new List<SequenceCommand>();
                PopReceiveInfoList(ref InfoList);

                // If no replies have arrived yet, the method returns true and keeps waiting;
                // Timeout ends a wait that never completes.
                if (InfoList.Count == 0) { return true; }

                foreach (var reply in InfoList)
                {
                    // Replies whose key differs from the configured reply name are ignored here.
                    if (reply.Key != Info[SeqCmdAttrKey.REPLY_CMD].ToString()) { continue; }

                    m_reserveInfo = reply.Info;
                    // bool.Parse throws on any text other than "True" or "False". That exception
                    // is caught and the method returns true, so the sequence keeps waiting.
                    if (!bool.Parse(reply.Info["result"].ToString()))
                    {
                        bResult = false;
                    }

                    if (bResult)// 正常終了
                    {
                        bResult = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return bResult;
        }

        // NextState
        private bool NextState(SEQ_STATE seqState)
        {
            bool bResult = true;
            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // There are three steps (WAIT_COMMAND = 2, plus 1). Entering WAIT_COMMAND reports
                // 100 / 3 × 2 ≈ 66.67, which is truncated to 66.
                const float stepCount = (float)SEQ_STATE.SEQ_STATE_WAIT_COMMAND + 1f;
                float progress = 100f / stepCount;
                progress *= (float)seqState;
                SendResult((uint)RESULT_STATE.RESULT_STATE_DOING, Info, (int)progress, "");
            }

            return bResult;
        }
    }
}
