/*
 * Writes a set of parameter values to one controller through a state machine driven by repeated
 * calls to Cycle. The steps are: register each distinct device/parameter prefix, then send every
 * value, then unregister the prefixes. Each wait step takes replies from PopReceiveInfoList and
 * removes the acknowledged address from m_receives. The sequence moves on only when m_receives is
 * empty. Unless the request carries "undoredo", SeqStart opens a transaction on the controller's
 * diagram document, and Cycle finishes that transaction once the sequence has ended.
 */
using System.Collections.Generic;

using System;
using Designer.Core;
using Designer.UI;
using Designer.Memory;

namespace Designer.Sequence
{
    internal class Sequence_ParameterValueSet : Sequence
	{
        /// <summary>
        /// The numeric order of these states matters, because NextState turns the state number into
        /// a progress percentage.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
			SEQ_STATE_WAIT_SET_PRM_RESIST, //パラメータ設定のためレジスト
			SEQ_STATE_WAIT_SET_PRM, //パラメータ設定
			SEQ_STATE_WAIT_SET_PRM_UNRESIST, //パラメータ設定後のアンレジスト
			
            SEQ_STATE_NUM,
        };

        /// <summary>
        /// The sequence begins in START, and INIT is reached only as the final state, so Cycle
        /// treats INIT as successful completion.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        public SEQ_STATE SeqState { get { return m_seqState; } }

		/// <summary>
		/// Holds the keys of replies still awaited. During registration and unregistration these
		/// are "x/y" prefixes; during value setting they are full prmAddr strings.
		/// </summary>
		private List<string> m_receives;

		public Sequence_ParameterValueSet(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
			: base("cmd_ParameterValueSet", info, "rep_ParameterValueSet", db, seq, waitCursor, 60000)
		{
			m_receives = new List<string>();
		}

		~Sequence_ParameterValueSet()
		{
		}

		protected override void Cycle()
		{
			// ExecSequence returning true with a state other than INIT means "still waiting", so
			// no result is sent on that cycle.
			EXEC_STATE execState = ExecState;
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
					// Any step failure ends the whole sequence abnormally with progress 0.
					SendResult((uint)RESULT_STATE.RESULT_STATE_ABNORMAL_END, Info, 0, "");
				}
			}
			// Closes the transaction that SeqStart opened. The same "undoredo" check is applied in
			// both places, so no transaction is started or finished on that path.
			if ((ExecState == EXEC_STATE.EXEC_STATE_END)
				&& Info.ContainsKey("devUID") && !Info.ContainsKey("undoredo"))
			{
				// Guid.Parse throws if devUID is not a valid GUID string, and nothing in this
				// class catches that exception.
				Guid devUID = Guid.Parse(Info["devUID"].ToString());
				DiagramDoc dd = LocalDB.GetControllerDiagramDoc(devUID);
				dd.FinishTransaction("");
			}
			base.Cycle();
		}
        
        protected override void Timeout()
		{
			SendResult((uint)RESULT_STATE.RESULT_STATE_ABNORMAL_END, Info, 0, "");
		}

		private bool ExecSequence()
		{
			bool bResult = true;
			// Any state without a case here, INIT included, makes this method return false.
			switch (m_seqState)
			{
				case SEQ_STATE.SEQ_STATE_START:
					bResult = SeqStart();
					break;
				case SEQ_STATE.SEQ_STATE_WAIT_SET_PRM_RESIST:
					bResult = SeqWaitPrmResist();
					break;
				case SEQ_STATE.SEQ_STATE_WAIT_SET_PRM:
					bResult = SeqWaitPrmSet();
					break;
				case SEQ_STATE.SEQ_STATE_WAIT_SET_PRM_UNRESIST:
					bResult = SeqWaitPrmUnresist();
					break;
				default:
					bResult = false;
					break;
			}
			return bResult;
		}

		private bool SeqStart()
		{
			bool bResult = true;
			// Both "devUID" and "list" are required; if either is missing, no request is sent and
			// the step fails.
			if (!Info.ContainsKey("devUID")
				|| !Info.ContainsKey("list"))
			{
				bResult = false;
			}
			if (bResult && !Info.ContainsKey("undoredo"))
			{
				Guid devUID = Guid.Parse(Info["devUID"].ToString());
				DiagramDoc dd = LocalDB.GetControllerDiagramDoc(devUID);
				dd.StartTransaction();
			}

			if (bResult)
			{
				// Each element of "list" must be a Dictionary<string, object> with "prmAddr" (and
				// later "value"); otherwise the foreach cast throws.
				List<object> list = Info["list"] as List<object>;
				foreach (Dictionary<string, object> point in list)
				{
					// Only the first two slash-separated parts are kept, so "A/B/C" and "A/B/D"
					// both register "A/B" once. An address without a slash makes adr[1] throw.
					string[] adr = point["prmAddr"].ToString().Split('/');
					string devPrm = adr[0] + "/" + adr[1];
					if (!m_receives.Contains(devPrm))
					{
						m_receives.Add(devPrm);
						Dictionary<string, object> req = new Dictionary<string, object>();
						req.Add("devUID", Info["devUID"]);
						req.Add("prmAddr", devPrm);
						// The &= operator does not short-circuit, so a registration request is
						// still sent for every prefix after a failed one; the step fails if any
						// send failed.
						bResult &= ConnecterInterface.set("cmd_RegistPrm", req);
					}
				}
			}
			if (bResult) // ゲートウェイにレジスト要求
			{
				bResult = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRM_RESIST);
			}
			return bResult;
		}

		private bool SeqWaitPrmResist()
		{
			bool bResult = true;
			List<SequenceCommand> InfoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref InfoList);
            
            // If no replies have arrived, the method returns true and the state stays the same.
            // The wait ends through replies or through Timeout.
            if (InfoList.Count == 0) { return true; }

            foreach (var reply in InfoList)
            {
                if (reply.Key != "rep_SetRegistPrm") { continue; }

                // Boolean.Parse accepts only "True" or "False" (case-insensitive) and throws for
                // any other text.
                if (!Boolean.Parse(reply.Info["result"].ToString()))
                {
                    bResult = false;
                }
                // After one failed reply in this batch, the remaining replies in the loop are
                // skipped.
                if(bResult)
                {
                    // The reply's prmAddr must equal the registered prefix string exactly, or the
                    // pending count never reaches zero.
                    m_receives.Remove(reply.Info["prmAddr"].ToString());
                    // Values are sent only after every registration has been confirmed.
                    if (m_receives.Count == 0)
                    {
                        List<object> list = Info["list"] as List<object>;
                        foreach (Dictionary<string, object> point in list)
                        {
                            // Full addresses are added without a duplicate check. Two points with
                            // the same address therefore need two rep_SetPrm replies, because each
                            // Remove takes out only one entry.
                            m_receives.Add(point["prmAddr"].ToString());
                            Dictionary<string, object> req = new Dictionary<string, object>();
                            req.Add("devUID", Info["devUID"]);
                            req.Add("prmAddr", point["prmAddr"]);
                            req.Add("value", point["value"]);
                            bResult &= ConnecterInterface.set("cmd_Prm", req);
                        }
                    
                        if (bResult)// ゲートウェイに当て込み要求(更新も)
                        {
                            bResult = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRM);
                        }
                    }
                }
            }
            return bResult;
		}

		private bool SeqWaitPrmSet()
		{
			bool bResult = true;
			List<SequenceCommand> InfoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref InfoList);

            if (InfoList.Count == 0) { return true; }

            foreach (var reply in InfoList)
            {
                if (reply.Key != "rep_SetPrm") { continue; }

                if (!Boolean.Parse(reply.Info["result"].ToString()))
                {
                    bResult = false;
                }
                if(bResult)
                {
                    m_receives.Remove(reply.Info["prmAddr"].ToString());
                    if (m_receives.Count == 0)
                    {
                        // Unregistration rebuilds the same unique prefixes as SeqStart, so each
                        // registered prefix is released exactly once.
                        List<object> list = Info["list"] as List<object>;
                        foreach (Dictionary<string, object> point in list)
                        {
                            string[] adr = point["prmAddr"].ToString().Split('/');
                            string devPrm = adr[0] + "/" + adr[1];
                            if (!m_receives.Contains(devPrm))
                            {
                                m_receives.Add(devPrm);
                                Dictionary<string, object> req = new Dictionary<string, object>();
                                req.Add("devUID", Info["devUID"]);
                                req.Add("prmAddr", devPrm);
                                bResult &= ConnecterInterface.set("cmd_UnRegistPrm", req);
                            }
                        }
                        
                        if (bResult)// ゲートウェイにアンレジスト(パラメータ同期停止)要求
                        {
                            // The direct move to INIT happens only when no unregister request was
                            // added to m_receives.
                            if (m_receives.Count != 0)
                            {
                                bResult = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRM_UNRESIST);
                            }
                            else
                            {
                                bResult = NextState(SEQ_STATE.SEQ_STATE_INIT);
                            }
                        }
                    }
                }
            }
            return bResult;
		}

		private bool SeqWaitPrmUnresist()
		{
			bool bResult = true;
			List<SequenceCommand> InfoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref InfoList);
            
            if (InfoList.Count == 0) { return true; }

            // The loop variable named Info hides the Info property, so Info.Info here is the
            // reply's payload, not the request.
            foreach (var Info in InfoList)
            {
                if (Info.Key != "rep_SetUnRegistPrm") { continue; }

                if (!Boolean.Parse(Info.Info["result"].ToString()))
                {
                    bResult = false;
                }
                if(bResult)
                {
                    m_receives.Remove(Info.Info["prmAddr"].ToString());
                    if (m_receives.Count == 0)
                    {
                        // Completion is signalled by reaching INIT; Cycle then sends the normal
                        // end.
                        bResult = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return bResult;
		}

        private bool NextState(SEQ_STATE seqState)
        {
            bool bResult = true;
            m_seqState = seqState;
            NextStep();

            // INIT is not reported here, because Cycle sends 100 for it.
            if(seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // There are five steps (UNRESIST = 4, plus 1), each worth 20. For example, RESIST
                // (2) reports 40, SET_PRM (3) reports 60 and UNRESIST (4) reports 80.
                float stepCount = (float)SEQ_STATE.SEQ_STATE_WAIT_SET_PRM_UNRESIST + 1f;
                float progress = 100f / stepCount;
                progress *= (float)seqState;
                SendResult((uint)RESULT_STATE.RESULT_STATE_DOING, Info, (int)progress, "");
            }
            return bResult;
        }
	}
}
