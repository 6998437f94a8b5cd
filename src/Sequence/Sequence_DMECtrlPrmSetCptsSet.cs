/*
 * Writes a new parameter-set value to each listed parameter-set component of one device and
 * reports the outcome through a small state machine. Each Cycle in the run state calls
 * ExecSequence, which dispatches on m_seqState. SeqSetPrms builds one request and sends it, and
 * SeqWaitSetPrms then polls received replies until a final one for this request arrives. NextState
 * stores each new state and reports progress. Cycle treats reaching SEQ_STATE_INIT as success and
 * any false step result as failure.
 */
using Designer.Connector;
using Designer.Database;
using Designer.Diagram;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    class Sequence_DMECtrlPrmSetCptsSet : Sequence
    {
        /// <summary>
        /// SEQ_STATE_SET_PRMS is an alias of SEQ_STATE_START, so the enum has only three distinct
        /// values (0, 1, 2) and SEQ_STATE_NUM is 3, the divisor NextState uses for progress.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_SET_PRMS = SEQ_STATE_START,
            SEQ_STATE_WAIT_SET_PRMS,
            SEQ_STATE_NUM,
        }


        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// Address template whose {cptID} placeholder is replaced per component, so a component
        /// whose ComponentID is "12" is written at "Component/12/ParamSetUuid:0:0".
        /// </summary>
        public readonly string PRM_ADDR_PRMSET_BUNDLE = @"Component/{cptID}/ParamSetUuid:0:0";

        /// <summary>
        /// Starts at SEQ_STATE_START rather than SEQ_STATE_INIT, because Cycle reads INIT as the
        /// finished state.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
        public Sequence_DMECtrlPrmSetCptsSet(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
         : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DMECtrlPrmSetCptsSet()
        {
        }


        /// <summary>
        /// シーケンスが走行できるかどうかを返す
        /// </summary>
        /// <returns>true:走行可、false:走行不可</returns>
        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }

        /// <summary>
        /// シーケンス走行
        /// </summary>
        protected override void Cycle()
        {
            // Outside the run state no step is taken, but base.Cycle below still runs every time.
            if (this.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // A true result in any state other than INIT means a step is still waiting, so
                    // nothing is reported until a later cycle finishes it.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100);
                    }
                }
                else
                {
                    SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
                }
            }

            base.Cycle();
        }

        /// <summary>
        /// コマンド処理を強制終了させる
        /// </summary>
        protected override void Timeout()
        {
            // A timeout is reported as failure with the original Key and Vals, whatever state had
            // been reached.
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
        }

        private bool ExecSequence()
        {
            bool retval = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    retval = SeqSetPrms();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS:
                    retval = SeqWaitSetPrms();
                    break;

                // SEQ_STATE_INIT has no case, so running a step after completion falls here and
                // returns false.
                default:
                    retval = false;
                    break;
            }

            return retval;
        }


        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqSetPrms()
        {
            bool retval = true;
            string DevUid = string.Empty;

            // ビューの情報取得
            if(!this.Key.ContainsKey("view")){
                // A missing view entry, or one that is not a DMEDrawView, fails the step before
                // anything is sent; the view supplies the device UID sent as deviceGUID.
                return false;
            }
            DMEDrawView designDraw = this.Key["view"] as DMEDrawView;
            if (designDraw == null)
            {
                return false;
            }
            DevUid = designDraw.DeviceUID;

            // コンポーネント パラメータセット設定情報作成
            Dictionary<string, object> dictCmdKey = new Dictionary<string, object>();
            dictCmdKey.Add("deviceGUID", DevUid);
            List<Dictionary<string, object>> listCmdVal = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> dict in this.Vals)
            {
                // Entries lacking either key, or whose obj is not a DMECtrlPrmSetComponent, are
                // skipped without failing the step.
                if (!dict.ContainsKey("obj") || !dict.ContainsKey("new:d:prmSetBundle"))
                {
                    continue;
                }
                DMECtrlPrmSetComponent prmSetCpt = dict["obj"] as DMECtrlPrmSetComponent;
                if (prmSetCpt == null)
                {
                    continue;
                }

                // パラメータアドレスをコピー
                string prmAddr = this.PRM_ADDR_PRMSET_BUNDLE;
                // IDをコンポーネント番号に変換
                prmAddr = prmAddr.Replace("{cptID}", prmSetCpt.ComponentID);

                // パラメーター設定情報
                Dictionary<string, object> dictPrmVal = new Dictionary<string, object>();
                // Each request entry pairs the component's address with the new value taken
                // unchanged from the caller's entry.
                dictPrmVal.Add("prmAddr", prmAddr);
                dictPrmVal.Add("d:prmValue", dict["new:d:prmSetBundle"]);

                // パラメーター設定情報リストに追加。
                listCmdVal.Add(dictPrmVal);
            }

            // If every entry was skipped, nothing is sent and the step fails.
            if (0 < listCmdVal.Count)
            {
                // ASCへ送信
                retval = ConnectorInterface.request(this.RequestID, ConnectorInterface.CMD_SETDATA_PRM_VAL, dictCmdKey, listCmdVal);
                // Moves to waiting only when ConnectorInterface.request returns true; otherwise
                // the false result makes Cycle report failure in this same cycle.
                if (retval)
                {
                    // 応答待ちに遷移
                    retval = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);
                }
            }
            else
            {
                retval = false;
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqWaitSetPrms()
        {
            bool retval = true;

            List<SequenceCommandInfo> SequenceCommandInfoListToBeRegistered = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref SequenceCommandInfoListToBeRegistered);

            // No replies yet is not an error: returning true keeps the waiting state so the next
            // cycle polls again, until a reply arrives or Timeout reports failure.
            if (SequenceCommandInfoListToBeRegistered.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo sci in SequenceCommandInfoListToBeRegistered)
            {
                // Replies for another RequestID or command, and in-progress replies, are ignored;
                // only a final reply to this request decides the outcome.
                if (sci.RequestID != this.RequestID || sci.Cmd != ConnectorInterface.CMD_SETDATA_PRM_VAL || sci.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }

                // Any final result other than failed counts as success. Once retval is false,
                // later matching replies in the same batch no longer advance the state.
                if (sci.Result == Sequence.SEQ_RESULT_FLAG_FAILED)
                {
                    // 設定結果が失敗
                    retval = false;
                }

                if (retval)
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return retval;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            bool retval = true;

            m_seqState = seqState;

            NextStep();

            if (m_seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is the state's index over SEQ_STATE_NUM: entering
                // SEQ_STATE_WAIT_SET_PRMS gives 100 / 3 * 2 = 66.67, truncated to 66. INIT sends
                // no progress here because Cycle sends the 100 percent success result.
                float percent = (float)(100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)m_seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percent);
            }

            return retval;
        }
    }
}
