/*
 * Runs a two-step state machine, driven by cycles, that hands its work to a child
 * Sequence_ObjectsDel. On the first running cycle it copies its own command with Cmd emptied,
 * creates the child with itself as parent, and moves to a waiting state. On later cycles it
 * forwards every received info to the child while the child runs. When the child stops, success is
 * reported only if the child ended in its own INIT state. Any other end, a step that returns
 * false, or a timeout reports failure, and Key must contain "view" before the sequence can run.
 */
using System.Collections.Generic;


namespace Designer.Sequence
{
    /// <summary>
    /// オブジェクトを再配置シートへ移動するシーケンス
    /// </summary>
    class Sequence_ObjectsMoveToSheet : Sequence
    {
        #region enum

        /// <summary>
        /// 処理状態
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT is not the starting state here; m_seqState starts at START, and reaching INIT
            /// marks completion, which Cycle turns into a success result.
            /// </summary>
            SEQ_STATE_INIT,                         // 無し
            
            SEQ_STATE_START,                        // 開始
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS,      // オブジェクト削除シーケンス完了待ち
            
            /// <summary>
            /// Count of states, used by NextState as the progress denominator: WAIT (value 2)
            /// reports 2 / 3 * 100, which the cast to int makes 66.
            /// </summary>
            SEQ_STATE_NUM
        };
        #endregion

        #region public メンバ

        /// <summary>
        /// 処理状態プロパティ
        /// </summary>
        public SEQ_STATE SeqState
        {
            get
            {
                return (m_seqState);
            }
        }
        #endregion

        #region private メンバ

        /// <summary>
        /// 処理状態メンバ
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// オブジェクト削除シーケンスを格納するメンバ
        /// </summary>
        private Sequence_ObjectsDel m_seqCptDel;
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_ObjectsMoveToSheet(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_ObjectsMoveToSheet()
        {

        }

        /// <summary>
        /// シーケンス実行判定
        /// </summary>
        protected override bool CanExecSequence()
        {
            // Only the presence of the "view" key is checked; its value and type are not examined
            // here.
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 周期更新
        /// </summary>
        protected override void Cycle()
        {
            // Steps run only while the base class reports RUN, but base.Cycle is called on every
            // cycle either way.
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // 処理実行
                if (this.ExecSequence())
                {
                    // 処理完了
                    if (this.m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // Success is sent in the same cycle in which NextState moved to INIT,
                        // because ExecSequence returns true after that transition.
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    // 処理失敗
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }
            // 基底クラスの更新
            base.Cycle();
        }

        /// <summary>
        /// 実行タイムアウト
        /// </summary>
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }
        #endregion

        #region private メソッド

        /// <summary>
        /// シーケンス実行部
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (this.m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = this.SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:
                    ret = this.SeqWaitDelObjects();
                    break;
                // Any state without a case, INIT included, makes ExecSequence return false, which
                // Cycle reports as failure while still running.
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private bool SeqStart()
        {
            return SeqDelObjects();
        }

        /// <summary>
        /// 接続対象オブジェクト削除シーケンスの実行
        /// </summary>
        private bool SeqDelObjects()
        {
            bool ret = true;

            // Cmdのみ空にしたSequenceCommandInfoを渡して再配置シートに表示されているオブジェクトを削除する
            Designer.Sequence.SequenceCommandInfo _wkSeqCmd = this.SeqCmd.Copy();
            // The child gets a copy of this sequence's command with Cmd blanked, so SeqCmd itself
            // is left unchanged.
            _wkSeqCmd.Cmd = string.Empty;

            // This sequence is passed as the parent, and m_seqCptDel is then polled on each cycle
            // by SeqWaitDelObjects.
            m_seqCptDel = new Sequence_ObjectsDel(_wkSeqCmd, this);
            if (m_seqCptDel == null)
            {
                ret = false;
            }

            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }

            return ret;
        }

        /// <summary>
        /// コンポーネント接続対象オブジェクト削除シーケンス待ち
        /// </summary>
        private bool SeqWaitDelObjects()
        {
            bool ret = true;
            // While the child runs, every pending received info of this sequence is moved to the
            // child's receive queue, so replies reach the child and not this sequence.
            if (this.m_seqCptDel.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommandInfo> introList = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref introList);
                foreach (var introInfo in introList)
                {
                    this.m_seqCptDel.PushReceiveInfo(introInfo);
                }
            }
            else
            {
                // Once the child has left RUN, its own SeqState decides the outcome: INIT means it
                // completed, and any other state is treated as failure.
                if (this.m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT)
                {
                    ret = false;
                }
                else
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return ret;
        }

        /// <summary>
        /// 次状態へ
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            this.m_seqState = seqState;
            // NextStep is called on every transition, including the final move to INIT.
            this.NextStep();

            // No progress is sent for INIT; Cycle sends the success result with 100 instead.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // 処理中のユーザ通知
                float progress;
                progress = ((float)((int)seqState) / (float)SEQ_STATE.SEQ_STATE_NUM) * 100.0f;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }
            return ret;
        }
        #endregion
    }
}
