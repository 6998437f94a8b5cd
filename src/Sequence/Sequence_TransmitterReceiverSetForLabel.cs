/*
 * Delegates its work to a child Sequence_ComponentLinkRelink and turns the child's final state
 * into this sequence's result. On start it copies SeqCmd, clears Cmd on the copy, creates the
 * child with this sequence as parent, and enters the wait state. In the wait state it relays every
 * popped receive info to the child while the child runs. When the child stops, a child state of
 * SEQ_STATE_INIT gives success and any other state gives failure. Key and Vals are reported
 * unchanged.
 */
using System.Collections.Generic;

namespace Designer.Sequence
{
    /// <summary>
    /// 指定ターミナルアイテムに対し、子視点ビューアイテムとのリンクを作成する
    /// </summary>
    class Sequence_TransmitterReceiverSetForLabel : Sequence
    {
        /// <summary>
        /// シーケンス状態
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,                     // 初期化
            /// <summary>
            /// SEQ_STATE_START has value 1 and the wait state value 2; NextState derives the
            /// progress percentage from these values.
            /// </summary>
            SEQ_STATE_START = 1,                    // 開始状態
            SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK,    // 子の言語コンポーネントリンク状態をDBに設定のシーケンス終了待ち
            SEQ_STATE_NUM,
        };
        public SEQ_STATE SeqState { get { return m_seqState; } } // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;  // シーケンス状態

        /// <summary>
        /// Created in SeqRelinkComponentLink before the machine enters the wait state that reads
        /// it.
        /// </summary>
        private Sequence_ComponentLinkRelink m_seqCptLinkRelink = null; // 言語コンポーネントのリンク状態更新シーケンス

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_TransmitterReceiverSetForLabel(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_TransmitterReceiverSetForLabel()
        {
        }
        #region Sequence
        /// <summary>
        /// シーケンス実行が開始できるか判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanExecSequence()
        {
            // The only precondition is a view key. The base check is not called, and the view
            // object is not examined.
            if (!Key.ContainsKey("view")) {
                return (false);
            }
            return (true);
        }
        /// <summary>
        /// サイクル処理
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        // 初期化状態で実行が完了したら処理成功
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                } else {
                    // 失敗を返す
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }
            base.Cycle();
        }
        /// <summary>
        /// タイムアウト時処理
        /// </summary>
        protected override void Timeout()
        {
            // エラーを返す
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }
        #endregion
        #region State Machine
        /// <summary>
        /// シーケンス実行
        /// </summary>
        /// <returns>false:シーケンス完了</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState) {
            case SEQ_STATE.SEQ_STATE_START: // 開始
                ret = SeqStart();
                break;
            case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK: // 言語連携リンク
                ret = SeqWaitRelinkComponentLink();
                break;
            default:
                // States with no handler, SEQ_STATE_INIT among them, return false, which Cycle
                // reports as failure.
                ret = false;
                break;
            }
            return (ret);
        }

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            return (SeqRelinkComponentLink());
        }

        /// <summary>
        /// 言語連携リンク
        /// </summary>
        /// <returns></returns>
        private bool SeqRelinkComponentLink()
        {
            bool ret = true;

            // 言語連携リンク
            SequenceCommandInfo cptLinkRelinkCmd = SeqCmd.Copy();
            // The child receives the copy with an empty Cmd, while its Key and Vals are passed on
            // as copied.
            cptLinkRelinkCmd.Cmd = string.Empty;
            m_seqCptLinkRelink = new Sequence_ComponentLinkRelink(cptLinkRelinkCmd, this);
            if (m_seqCptLinkRelink == null) {
                ret = false;
            }

            if (ret) {
                // 終了待ち状態に移行
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_RELINK_COMPONENT_LINK);
            }
            return (ret);
        }

        /// <summary>
        /// 言語連携リンク
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitRelinkComponentLink()
        {
            bool ret = true;

            // 言語連携リンクの結果で状態分岐
            if (m_seqCptLinkRelink.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                // 言語連携リンクのシーケンスを実行中
                List<SequenceCommandInfo> receiveInfo = new List<SequenceCommandInfo>();
                // Replies are delivered to this sequence, so they are popped and handed to the
                // child in arrival order on each cycle while the child runs.
                PopReceiveInfoList(ref receiveInfo);
                foreach (SequenceCommandInfo cmdInfo in receiveInfo) {
                    m_seqCptLinkRelink.PushReceiveInfo(cmdInfo);
                }
            } else if (m_seqCptLinkRelink.SeqState != Sequence_ComponentLinkRelink.SEQ_STATE.SEQ_STATE_INIT) {
                // A child that has stopped outside its SEQ_STATE_INIT counts as failed, and that
                // failure is passed up.
                ret = false;
            } else {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return (ret);
        }
        #endregion
        /// <summary>
        /// 状態遷移
        /// </summary>
        /// <param name="seqState">遷移先のシーケンス状態</param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;
            m_seqState = seqState;
            NextStep();
            // The wait state (value 2) gives (100/3)*2 = 66.66, sent as 66. SEQ_STATE_INIT sends
            // no progress, because Cycle reports 100 on success.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
                // 進捗サイズ計算
                float sz = (100.0f / 3) * (int)seqState; // 33, 66, 99
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)sz); // 実行中を返す
            }
            return (ret);
        }
    }
}
