/*
 * Sends a zone group update for one device in a single request and waits for its confirmation.
 * SeqStart copies only "devUID" and "list" into a new cmd_ZoneGroup request and moves to the wait
 * state. SeqWaitSetZoneGroups finishes when a successful rep_SetZoneGroups reply arrives. Cycle
 * turns the step results into normal or abnormal end messages, and exceptions are caught and
 * discarded at each level.
 */
using System;
using System.Collections.Generic;
using Designer.Core;
using Designer.Memory;

namespace Designer.Sequence
{
    internal class Sequence_ZoneGroupsSet : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
			SEQ_STATE_WAIT_SET_ZONE_GROUPS, // ゾーングループ更新（移動）待ち
			
            SEQ_STATE_NUM,
        }

        /// <summary>
        /// The sequence starts in START; INIT is the final state, and Cycle reports it as a normal
        /// end.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        public SEQ_STATE SeqState { get { return m_seqState; } }
        
		public Sequence_ZoneGroupsSet(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
			: base("cmd_ZoneGroupsSet", info, "rep_ZoneGroupsSet", db, seq, waitCursor, 60000)
		{
        }

		~Sequence_ZoneGroupsSet()
		{
		}

		protected override void Cycle()
		{
            try
            {
                EXEC_STATE execState = ExecState;
                // Nothing is sent while the sequence is not running. base.Cycle still runs after
                // the try block, even if something inside threw.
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
                // INIT has no case and falls to default, so this method returns false in that
                // state.
                switch (m_seqState)
                {
                    case SEQ_STATE.SEQ_STATE_START:
                        bResult = SeqStart();
                        break;
                    case SEQ_STATE.SEQ_STATE_WAIT_SET_ZONE_GROUPS:
                        bResult = SeqWaitSetZoneGroups();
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
            try
            {
                bool bResult = true;
                // Both keys are required. If either is missing, nothing is sent and the step
                // fails, which ends the sequence abnormally.
                if (!Info.ContainsKey("devUID")
                    || !Info.ContainsKey("list"))
                {
                    bResult = false;
                }

                if (bResult) // マネージャ に ゾーングループ要求(移動も)
                {
                    // A new dictionary is built so that only devUID and list are passed on, not
                    // any other keys in the request.
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    info.Add("devUID", Info["devUID"]);
                    info.Add("list", Info["list"]);
                    bResult = ConnecterInterface.set("cmd_ZoneGroup", info);
                }
                if (bResult)
                {
                    bResult = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_ZONE_GROUPS);
                }
                return bResult;
            }
            catch (System.Exception)
            {
            }

            // This line is reached only through the catch. It returns true with the state still
            // START, so the start step, including the send, runs again on the next cycle.
            return true;
		}

		private bool SeqWaitSetZoneGroups()
		{
            bool bResult = true;
            try
            {
                List<SequenceCommand> InfoList = new List<SequenceCommand>();
                PopReceiveInfoList(ref InfoList);

                // If no replies have arrived yet, the method returns true and the state is
                // unchanged; Timeout ends a wait that never completes.
                if (InfoList.Count == 0) { return true; }

                // The loop variable named Info hides the Info property, so Info.Info below is the
                // reply's payload.
                foreach (var Info in InfoList)
                {
                    if (Info.Key != "rep_SetZoneGroups") { continue; }

                    // A reply with result "False" fails the step. Boolean.Parse throws on any
                    // other text, and the catch then returns true, so the sequence keeps waiting.
                    if (!Boolean.Parse(Info.Info["result"].ToString()))
                    {
                        bResult = false;
                    }
                    if (bResult) // 正常終了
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
                // There are three steps (WAIT_SET_ZONE_GROUPS = 2, plus 1). Entering the wait
                // state reports 100 / 3 × 2 ≈ 66.67, which is truncated to 66.
                const float stepCount = (float)SEQ_STATE.SEQ_STATE_WAIT_SET_ZONE_GROUPS + 1f;
                float progress = 100f / stepCount;
                progress *= (float)seqState;
                SendResult((uint)RESULT_STATE.RESULT_STATE_DOING, Info, (int)progress, "");
            }
            return bResult;
        }
    }
}
