/*
 * Runs a component-link relink as a child sequence and reports the child's outcome as its own; it
 * runs only when the view is the free-config view. The start step creates a
 * Sequence_ComponentLinkRelink from a copy of this command, with Cmd cleared and this sequence as
 * parent, then moves to a wait state. While the child is running, each Cycle hands every popped
 * response on to it. Once the child stops, its final state decides success or failure, and a
 * Timeout reports failure.
 */
using System.Collections.Generic;
using Designer.Common;

using Designer.Diagram;

namespace Designer.Sequence
{
    internal class Sequence_ObjectsFormEdit : Sequence
    {
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START = 1,
            SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK = 2,
            SEQ_STATE_NUM
        }

        /// <summary>
        /// 100 / 3 ≈ 33.3, so entering the wait state reports (int)66.7 = 66.
        /// </summary>
        private const float PROGRESS_PER_STEP = 100f / (float)SEQ_STATE.SEQ_STATE_NUM;

        private Sequence_ComponentLinkRelink? m_seqCptLinkRelink;

        public SEQ_STATE SeqState { get { return m_seqState; } }

        // シーケンスデータ関連
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        // コンストラクタ
        public Sequence_ObjectsFormEdit(SequenceCommandInfo cmdInfo, Sequence? seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        // デストラクタ
        ~Sequence_ObjectsFormEdit()
        {
        }

        /// <summary>
        /// Key["view"] must be a DesignerDrawView and, beyond that, a DeviceFreeConfigDrawView; any
        /// other view refuses the run. The result rests only on the view type, and the base check
        /// is not consulted.
        /// </summary>
        protected override bool CanExecSequence()
        {
            // view型チェック
            DesignerDrawView? view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }
            
            // 実行するのはフリーコンフィグ画面のみとする
            bool fFreeConfig = false;
            if (view is DeviceFreeConfigDrawView)
            {
                fFreeConfig = true;
            }

            return fFreeConfig;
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
        /// Only the start and wait states are handled; SEQ_STATE_INIT or any other value counts as
        /// failure.
        /// </summary>
        private bool ExecSequence()
        {
            bool result = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK:
                    result = SeqWaitRelinkComponentLink();
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqStart()
        {
            // コンポーネントリンクの再リンクを実行する
            return SeqRelinkComponentLink();
        }

        private bool SeqRelinkComponentLink()
        {
            bool result = true;

            // コンポーネントリンクの再リンクを行うシーケンス開始
            SequenceCommandInfo cmdInfo = SeqCmd.Copy();
            // The child gets this command's copy with Cmd emptied.
            cmdInfo.Cmd = string.Empty;
            // Passing this makes the new sequence a child of this one; SeqWaitRelinkComponentLink
            // then polls it.
            m_seqCptLinkRelink = new Sequence_ComponentLinkRelink(cmdInfo, this);
            if (m_seqCptLinkRelink == null)
            {
                result = false;
            }

            if (result)
            {
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK);
            }
            return result;
        }

        private bool SeqWaitRelinkComponentLink()
        {
            bool result = true;

            // 子メッセージが実行中状態の間は、子メッセージに現在取得しているレスポンスを追加する
            if (m_seqCptLinkRelink!.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // Responses arrive in this sequence's queue. They are popped here and pushed into
                // the child in arrival order.
                List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref receiveInfoList);

                foreach (SequenceCommandInfo respInfo in receiveInfoList)
                {
                    m_seqCptLinkRelink.PushReceiveInfo(respInfo);
                }
            }
            else
            {
                // The child has stopped. It succeeded only if its SeqState is back at
                // SEQ_STATE_INIT; otherwise this sequence fails as well.
                if (m_seqCptLinkRelink.SeqState != Sequence_ComponentLinkRelink.SEQ_STATE.SEQ_STATE_INIT)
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
        /// Sets the state and calls NextStep. For the wait state it reports (int)(33.3 × 2) = 66
        /// percent. It returns true in all cases.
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
