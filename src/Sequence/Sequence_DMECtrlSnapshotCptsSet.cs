/*
 * Writes, in one request, a new parameter-set value and a new snapshot number to each listed
 * snapshot component of one device, then waits for the reply. Each Cycle in the run state calls
 * ExecSequence, which dispatches on m_seqState. SeqSetPrms builds and sends the request, and
 * SeqWaitSetPrms polls received replies until a final one for this request arrives. NextState
 * stores each new state and reports progress. Cycle reports success once SEQ_STATE_INIT is reached
 * and failure on any false step result.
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
    class Sequence_DMECtrlSnapshotCptsSet : Sequence
    {
        /// <summary>
        /// SEQ_STATE_SET_PRMS is an alias of SEQ_STATE_START, so there are three distinct values
        /// (0, 1, 2) and SEQ_STATE_NUM is 3, the divisor for progress in NextState.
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
        /// {cptID} is replaced with the component's ComponentID; for ComponentID "12" this becomes
        /// "Component/12/ParamSetUuid:0:0".
        /// </summary>
        public readonly string PRM_ADDR_PRMSET_BUNDLE = @"Component/{cptID}/ParamSetUuid:0:0";
        /// <summary>
        /// Filled the same way as the parameter-set address, so both entries for one component
        /// share its ComponentID.
        /// </summary>
        public readonly string PRM_ADDR_SNAPSHOT_ID = @"Component/{cptID}/SnapshotNumber:0:0";

        /// <summary>
        /// Starts at SEQ_STATE_START because Cycle treats SEQ_STATE_INIT as the finished state.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
        public Sequence_DMECtrlSnapshotCptsSet(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
         : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DMECtrlSnapshotCptsSet()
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
            // Outside the run state no step is taken, while base.Cycle below still runs every
            // time.
            if (this.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // A true result outside INIT means the request is still pending, so nothing is
                    // reported yet.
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
            // A timeout is reported as failure with the original Key and Vals, whatever state was
            // reached.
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

                // SEQ_STATE_INIT has no case, so a step run after completion returns false.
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
            if (!this.Key.ContainsKey("view"))
            {
                // The view must be present and be a DMEDrawView; its DeviceUID becomes the
                // deviceGUID key of the request.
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
                // All three keys are required. An entry lacking any one of them, or whose obj is
                // not a DMECtrlSnapshotComponent, is skipped without failing the step.
                if (!dict.ContainsKey("obj") || !dict.ContainsKey("new:d:prmSetBundle") || !dict.ContainsKey("new:snapshotIndex"))
                {
                    continue;
                }
                DMECtrlSnapshotComponent siderChainComponent = dict["obj"] as DMECtrlSnapshotComponent;
                if (siderChainComponent == null)
                {
                    continue;
                }

                // --------------------------
                // パラメータセット
                string prmAddr;
                
                // パラメータアドレスをコピー
                prmAddr = this.PRM_ADDR_PRMSET_BUNDLE;
                // IDをコンポーネント番号に変換
                prmAddr = prmAddr.Replace("{cptID}", siderChainComponent.ComponentID);

                // パラメーター設定情報
                Dictionary<string, object> dictPrmVal = new Dictionary<string, object>();
                // The parameter-set value is passed under "d:prmValue", unchanged from the
                // caller's entry.
                dictPrmVal.Add("prmAddr", prmAddr);
                dictPrmVal.Add("d:prmValue", dict["new:d:prmSetBundle"]);

                // パラメーター設定情報リストに追加。
                listCmdVal.Add(dictPrmVal);


                // --------------------------
                // スナップショット番号

                // パラメータアドレスをコピー
                prmAddr = PRM_ADDR_SNAPSHOT_ID;
                // IDをコンポーネント番号に変換
                prmAddr = prmAddr.Replace("{cptID}", siderChainComponent.ComponentID);

                // パラメーター設定情報
                Dictionary<string, object> dictPrmVal2 = new Dictionary<string, object>();
                // The snapshot number is passed under "prmValue", not "d:prmValue", so the two
                // entries of one component use different value keys.
                dictPrmVal2.Add("prmAddr", prmAddr);
                dictPrmVal2.Add("prmValue", dict["new:snapshotIndex"]);

                // パラメーター設定情報リストに追加。
                listCmdVal.Add(dictPrmVal2);
            }


            // If no entry was accepted, nothing is sent and the step fails.
            if (0 < listCmdVal.Count)
            {
                // ASCへ送信
                retval = ConnectorInterface.request(this.RequestID, ConnectorInterface.CMD_SETDATA_PRM_VAL, dictCmdKey, listCmdVal);
                // Moves to waiting only when ConnectorInterface.request returns true; otherwise
                // Cycle reports failure in this same cycle.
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

            // An empty poll returns true and keeps waiting, so the sequence stays here until a
            // reply arrives or Timeout fires.
            if (SequenceCommandInfoListToBeRegistered.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo sci in SequenceCommandInfoListToBeRegistered)
            {
                // Only final replies carrying this RequestID and the parameter-set command count;
                // every other reply is dropped.
                if (sci.RequestID != this.RequestID || sci.Cmd != ConnectorInterface.CMD_SETDATA_PRM_VAL || sci.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }

                // Any final result other than failed is success. After a failure, later matching
                // replies in the batch do not move the state.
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
                // Entering SEQ_STATE_WAIT_SET_PRMS (2) reports 100 / 3 * 2 = 66.67, truncated to
                // 66. No progress is sent for INIT, because Cycle sends the 100 percent success
                // result.
                float percent = (float)(100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)m_seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percent);
            }

            return retval;
        }
    }
}
