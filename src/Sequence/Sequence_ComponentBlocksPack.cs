/*
 * Drives a child Sequence_ObjectsDel as a two-step state machine and reports how it ended. Each
 * Cycle call while this sequence runs advances it by one step. START builds the child from a copy
 * of this command and moves to the wait state. The wait state passes every received reply to the
 * child until the child stops running. The child's own SeqState then settles the result: INIT
 * leads to a success reply with progress 100, and any other state leads to a failure reply.
 */
using System;
using System.Collections.Generic;

namespace Designer.Sequence
{
    internal class Sequence_ComponentBlocksPack : Sequence
    {
        /// <summary>シーケンスの状態</summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT also marks the finished state. Cycle sends the success reply only after
            /// NextState lands here, and ExecSequence has no case for it, so running again in INIT
            /// goes to default and yields false.
            /// </summary>
            SEQ_STATE_INIT = 0,             // 初期状態
            SEQ_STATE_START = 1,            // シーケンス開始
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS,  // 応答待ち：オブジェクト削除
            /// <summary>
            /// SEQ_STATE_NUM is 3 and serves as the divisor in the NextState progress calculation.
            /// </summary>
            SEQ_STATE_NUM,          // EOF
        }
        /// <summary>シーケンスの状態の取得</summary>
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /************************************************************/
        // 内部変数
        /// <summary>シーケンス状態</summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>シーケンス オブジェクトの削除</summary>
        private Sequence_ObjectsDel m_seqCptDel;
        /************************************************************/
        // シーケンス ＜コンポーネントブロック一括保存＞
        /************************************************************/
        /// <summary>コンストラクタ</summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
		public Sequence_ComponentBlocksPack(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>デストラクタ</summary>
        ~Sequence_ComponentBlocksPack()
        {
        }
        /// <summary>シーケンス実行条件判定</summary>
        protected override bool CanExecSequence()
        {
            // The sequence only starts with at least one Vals entry and a "view" entry in Key.
            // Neither is read again in this class; both travel to the child through the copied
            // command.
            if (0 >= Vals.Count) {
                return false;
            }
            if (!Key.ContainsKey("view")) {
                return false;
            }
            return true;
        }
        /// <summary>処理</summary>
        /// <returns>成否</returns>
        protected override void Cycle()
        {
            // シーケンス実行中に
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // シーケンス処理実行
                if (ExecSequence())
                {
                    // ExecSequence can return true while the machine is still waiting, so success
                    // is reported only once the state has reached INIT.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 成功応答
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100, "");
                    }
                }
                else
                {
                    // 失敗応答
                    SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
                }
            }

            // The base cycle runs after this step on every call, whether the step succeeded,
            // failed or is still waiting.
            base.Cycle();
        }
        /// <summary>処理：タイムアウトレスポンスはNGになる</summary>
        protected override void Timeout()
        {
            // 失敗応答
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
        }
        // シーケンス処理実行
        /// <summary>シーケンス処理実行</summary>
        /// <returns>成否</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:             // シーケンス開始
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:     // 応答待ち：オブジェクト削除
                    ret = SeqWaitDelObjects();
                    break;
                // INIT, SEQ_STATE_NUM and any undefined value have no step, so they count as a
                // failure.
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        // シーケンス処理
        /// <summary>シーケンス開始</summary>
        /// <returns>成否</returns>
        private bool SeqStart()
        {
            return SeqDelObjects();
        }
        /// <summary>オブジェクト削除</summary>
        /// <returns>成否</returns>
        private bool SeqDelObjects()
        {
            bool ret = true;
            // The child gets a copy of this command with Cmd cleared, and this sequence as its
            // parent. Key and Vals are not rebuilt.
            SequenceCommandInfo cmdInfo = SeqCmd.Copy();
            cmdInfo.Cmd = string.Empty;
            m_seqCptDel = new Sequence_ObjectsDel(cmdInfo, this);
            if (m_seqCptDel == null) {
                ret = false;
            }
            // 次の状態へ
            if (ret) {
                // The child is only created here. From the next cycle on, its progress is watched
                // in SeqWaitDelObjects.
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }
            return ret;
        }
        /// <summary>応答待ち：オブジェクト削除</summary>
        /// <returns>成否</returns>
        private bool SeqWaitDelObjects()
        {
            bool ret = true;
            // このシーケンスの応答が受信
            if (m_seqCptDel.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                List<SequenceCommandInfo> waitCmdInfos = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref waitCmdInfos);
                foreach (SequenceCommandInfo waitCmdInfo in waitCmdInfos) {
                    m_seqCptDel.PushReceiveInfo(waitCmdInfo);
                }
            }
            // シーケンスの実行結果
            else if (m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT) {
                ret = false;
            }
            // 次の状態へ
            else {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }
        // その他のメソッド
        /// <summary>次の状態へ</summary>
        /// <param name="seqState">次の状態</param>
        /// <returns>成否</returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            // シーケンスの状態を設定
            m_seqState = seqState;

            // シーケンスコマンドログ表示：シーケンスステップ数増加
            NextStep();

            // 最終ステップ以外はシーケンス中応答
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is the maximum scaled by the state number over SEQ_STATE_NUM. For
                // example, moving to SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS (2) sends PROGRESS_PER_MAX
                // * 2 / 3, cut to an int.
                float per = (float)((float)DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX / (float)Sequence_ComponentBlocksPack.SEQ_STATE.SEQ_STATE_NUM) * (float)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)(per));
            }
            return ret;
        }
    }
}
