/*
 * Runs object deletion as a child Sequence_ObjectsDel and reports the child's outcome as its own.
 * The start step creates the child from a copy of this command, with Cmd cleared and this sequence
 * as parent, then moves to a wait state. While the child is running, each Cycle pops this
 * sequence's responses and pushes them into the child. Once the child stops, a child state of
 * SEQ_STATE_INIT completes this sequence and anything else fails it; Timeout also fails it.
 */
using System.Collections.Generic;
using Designer.Common;

namespace Designer.Sequence
{
    internal class Sequence_ObjectsMoveToGroup : Sequence
    {
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START = 1,
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS = 2,
            SEQ_STATE_NUM
        }

        /// <summary>
        /// 100 / 3 ≈ 33.3, so the wait state reports 66 percent.
        /// </summary>
        private const float PROGRESS_PER_STEP = 100f / (float)SEQ_STATE.SEQ_STATE_NUM;

        private Sequence_ObjectsDel? m_seqCptDel;

        public SEQ_STATE SeqState { get { return m_seqState; } }

        // シーケンスデータ関連
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // コンストラクタ
        public Sequence_ObjectsMoveToGroup(SequenceCommandInfo cmdInfo, Sequence? seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        // デストラクタ
        ~Sequence_ObjectsMoveToGroup()
        {
        }

        /// <summary>
        /// Only requires a view entry in Key. Its type is not checked, and the base check is not
        /// consulted.
        /// </summary>
        protected override bool CanExecSequence()
        {
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            return true;
        }

        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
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

        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }

        /// <summary>
        /// SEQ_STATE_INIT and unlisted values count as failure.
        /// </summary>
        private bool ExecSequence()
        {
            bool result = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:
                    result = SeqWaitDelObjects();
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqStart()
        {
            // オブジェクト削除を実行する
            return SeqDelObjects();
        }

        private bool SeqDelObjects()
        {
            bool result = true;

            // オブジェクト削除を行うシーケンスを開始する
            // 指定されているCmdではなく空文字列をセットして固定の瀬文字ドキュメントを使用する
            SequenceCommandInfo cmdInfo = SeqCmd.Copy();
            cmdInfo.Cmd = string.Empty;
            // Passing this makes the new sequence a child of this one; its ExecState and SeqState
            // are read in SeqWaitDelObjects.
            m_seqCptDel = new Sequence_ObjectsDel(cmdInfo, this);
            if (m_seqCptDel == null)
            {
                result = false;
            }

            if (result)
            {
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }
            return result;
        }

        private bool SeqWaitDelObjects()
        {
            bool result = true;

            // 子メッセージが実行中状態の間は、子メッセージに現在取得しているレスポンスを追加する
            if (m_seqCptDel!.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // Responses are forwarded only while the child is running. After it stops, they
                // are no longer popped here.
                List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref receiveInfoList);

                foreach (SequenceCommandInfo respInfo in receiveInfoList)
                {
                    m_seqCptDel.PushReceiveInfo(respInfo);
                }
            }
            else
            {
                // The child's SeqState back at SEQ_STATE_INIT means its deletion succeeded; any
                // other state fails this sequence too.
                if (m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT)
                { 
                    result = false;
                }
                else
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }


            return result;
        }

        /// <summary>
        /// Sets the state and calls NextStep. Except for SEQ_STATE_INIT, it reports progress of
        /// 33.3 × the state number, truncated. It returns true in all cases.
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
