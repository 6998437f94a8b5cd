/*
 * Deletes a DME component's dynamic ports as a small state machine driven by periodic Cycle calls.
 * From START it copies its own command, blanks the command name, and hands the copy to a child
 * Sequence_ObjectsDel that names this sequence as its parent. In the wait state it forwards every
 * reply this sequence receives to the child while the child runs. When the child stops, it moves
 * to INIT if the child ended in its own INIT state, and fails otherwise. Reaching INIT makes Cycle
 * report success at 100 percent; a failure or timeout reports failure at 0.
 */
using System.Collections.Generic;
using Designer.Diagram;
using Designer.Common;

namespace Designer.Sequence
{
    /// <summary>
    /// DMEコンポーネントの動的ポート削除
    /// </summary>
    class Sequence_DMECptDynamicPortsDel : Sequence
    {
        //------------------------------------------
        // メンバ変数
        private Sequence_ObjectsDel m_seqCptDel = null;

        //------------------------------------------
        // 状態

        public enum SEQ_STATE
        {
            /// <summary>
            /// Terminal state. NextState sends no progress for it, and Cycle sends the success
            /// result on the same call that reaches it.
            /// </summary>
            SEQ_STATE_INIT,

            SEQ_STATE_START,
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS,

            SEQ_STATE_NUM
        }
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// Starts at START, so the first running Cycle creates the child deletion.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_DMECptDynamicPortsDel(SequenceCommandInfo cmdInfo, Sequence seq=null, bool waitCursor=false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DMECptDynamicPortsDel()
        {
        }

        /// <summary>
        /// 今のタイミングでシーケンスを初期化できるかどうかを返す
        /// </summary>
        protected override bool CanExecSequence()
        {
            // The view key is required. Sequencer.Request adds it when the sender is a
            // DesignerDrawView.
            if (this.Key.ContainsKey(SequenceCommandKey.SEQKEY_VIEW) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 定周期で走る
        /// </summary>
        protected override void Cycle()
        {
            // Steps only while the base class reports RUN; base.Cycle still runs on every call.
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence() == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100, "");
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
                }
            }

            base.Cycle();
        }

        /// <summary>
        /// タイムアウトしたと判定される場合
        /// </summary>
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
        }

        /// <summary>
        /// ステートに応じてシーケンスを実行する
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;
            // Returns false for any state without a handler, and Cycle turns that into a failure
            // result.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:
                    ret = SeqWaitDelObjects();
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        private bool SeqStart()
        {
            return this.SeqDelObjects();
        }

        /// <summary>
        /// オブジェクトの削除
        /// </summary>
        private bool SeqDelObjects()
        {
            bool ret = true;
            //------------------------------
            // OBJECTS_DEL 実行
            SequenceCommandInfo delCmd = this.SeqCmd.Copy();
            delCmd.Cmd = "";                            // もともとのリクエストは 動的ポートConnector削除だが、ここでObjDel実行するので空白にしておく（最後に始末する）
            // The copy keeps this command's RequestID, Key, Vals and Sender. The child gets this
            // sequence as parent and false as its cursor flag, and its replies come from
            // SeqWaitDelObjects rather than from the sequencer.
            m_seqCptDel = new Sequence_ObjectsDel(delCmd, this, false);
            if (m_seqCptDel == null) ret = false;

            // 次へ
            if (ret == true)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }

            return ret;
        }

        /// <summary>
        /// オブジェクトの削除 終わり待ち
        /// </summary>
        private bool SeqWaitDelObjects()
        {
            bool ret = true;
            // While the child runs, replies queued on this sequence are moved to it on each cycle.
            // Once it stops, its own final state decides success or failure here.
            if (m_seqCptDel.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref receiveInfoList);

                foreach (SequenceCommandInfo receiveInfo in receiveInfoList)
                {
                    m_seqCptDel.PushReceiveInfo(receiveInfo);
                }
            }
            else if (m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT)
            {
                ret = false;
            }
            else
            {
                // 次へ
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }

        /// <summary>
        /// 次の状態でシーケンスを初期化（開始）する
        /// 自動的に次の状態にステートを変更してくれる
        /// ただし、終了ステートにした場合は外部からシーケンスの状態を見てシーケンスを破棄する
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            // ステートを遷移して、次のシーケンスを実行する
            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Example: WAIT_SEQEND_DEL_OBJECTS is 2, so 33.333332 × 2 = 66.666664, which is
                // sent as 66 percent.
                float percentValue = 33.333332f * (int)seqState;  // 仮進捗表示
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percentValue, "");
            }

            return ret;
        }
    }
}
