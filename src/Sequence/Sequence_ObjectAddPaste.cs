/*
 * Pastes clipboard diagram objects into a controller's diagram, then drives child sequences that
 * register the pasted components, restore zone groups and set a slot card. Each Cycle call runs
 * one step of a state machine. SeqStart checks and performs the paste inside a document
 * transaction, may add pwrUnitin or pwrUnitout nodes around the pasted set, and starts a
 * components-add child. The wait states forward received commands to the running child and, once
 * it ends, pick the next child or the finished state. The fields filled in SeqStart are read by
 * the later steps.
 */
using System;
using System.Collections.Generic; 
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;
 
namespace Designer.Sequence
{
    /// <summary>
    /// Every step reads the controller from Info["devUID"] and parses it as a Guid, so that entry
    /// must hold a valid Guid string.
    /// </summary>
    internal class Sequence_ObjectAddPaste : Sequence
    {
        /// <summary>
        /// SEQ_STATE_INIT is also the finished state: a step that reaches it makes Cycle report
        /// success. Each state's integer value sets the progress in NextState at 20 per step, so
        /// WAIT_END_CMPS_ADD reports 40, WAIT_END_ZONE_GROUPS_SET 60 and WAIT_END_CARD_SET 80.
        /// ExecSequence handles no SEQ_STATE_NUM case, so that value falls to its failing default.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_END_CMPS_ADD,
            SEQ_STATE_WAIT_END_ZONE_GROUPS_SET,
            SEQ_STATE_WAIT_END_CARD_SET,
            SEQ_STATE_NUM
        }
 
        public Sequence_ObjectAddPaste.SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at SEQ_STATE_START rather than INIT, so the first Cycle performs the paste.
        /// </summary>
        private Sequence_ObjectAddPaste.SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

		/// <summary>
		/// Holds the objects the paste put into the document plus any power nodes SeqStart adds;
		/// later steps scan it to build requests and to derive the card name.
		/// </summary>
		private GoCollection m_pasteObjects;
		/// <summary>
		/// Card name passed to Sequence_CardSet; empty means no name has been found yet.
		/// </summary>
		string m_slotCardname = string.Empty;
		Sequence_ComponentsAdd m_seqCptsAdd;
		Sequence_ZoneGroupsSet m_seqZoneGroupsSet;
		Sequence_CardSet m_seqCardSet;

		/// <summary>
		/// Set only when one power node is added beside an existing pwrUnitin or pwrUnitout and the
		/// card name equals the literal checked in SeqStart. It widens the gap by 100 and makes
		/// SeqCardSet leave out "enabled".
		/// </summary>
		private bool m_addmy4aec;
		/// <summary>
		/// Zone group names decoded from a pasted node's CopyInfo.Option; a non-empty list adds the
		/// zone groups step.
		/// </summary>
		List<string> m_zoneGroups;

        public Sequence_ObjectAddPaste(Dictionary<string, object> info, LocalDatabase db,
                                         Sequence seq = null, bool waitCursor = false)
                                         : base("cmd_ObjectAddPaste", info, "rep_ObjectAddPaste",  db, seq, waitCursor, 60000)
        {
			m_pasteObjects = new GoCollection();
			m_zoneGroups = new List<string>();
        }

        ~Sequence_ObjectAddPaste()
        {
        }

        /// <summary>
        /// A true result in INIT sends SUCCESS with 100. A true result in any other state means
        /// still waiting, and progress was already sent by NextState. A false result sends an error
        /// with 0. The END check runs later in the same call, so cleanup can follow the step that
        /// finished.
        /// </summary>
        protected override void Cycle()
        {
            EXEC_STATE fsmExecState = this.ExecState;
            if (fsmExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                bool bTransit = ExecSequence();
                if (bTransit)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
					{
						SendResult((uint)(CMD_RESULT_CODE.SUCCESS), this.Info, 100, "");
                    }
                }
                else
                {
                    SendResult((uint)CMD_RESULT_CODE.CMD_RESULT_ERROR, this.Info, 0, "");
                }
            }

            if (this.ExecState == EXEC_STATE.EXEC_STATE_END)
            {
				ClearPasteObjectInfo();

				// Closes the transaction opened in SeqStart, but only if the controller document
				// can still be found.
				if (Info.ContainsKey("devUID"))
				{
					Guid uid = Guid.Parse(Info["devUID"].ToString());

					DiagramDoc controllerview = LocalDB.GetControllerDiagramDoc(uid);

					if (controllerview != null)
					{
						controllerview.FinishTransaction("");
					}
				}
			}

            base.Cycle();
        }

        /// <summary>
        /// Reports the error with 0 progress and does not change m_seqState.
        /// </summary>
        protected override void Timeout()
        {
            SendResult((uint)(CMD_RESULT_CODE.CMD_RESULT_ERROR), Info, 0, "");
        }

        /// <summary>
        /// Runs the handler for the current state; a false return from any handler makes Cycle
        /// report an error.
        /// </summary>
        private bool ExecSequence()
        {
            bool bRult = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    bRult = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD:
                    bRult = SeqWaitEndCptsAdd();
                    break;

				case SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET:
					bRult = SeqWaitEndZoneGroupsSet();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET:
                    bRult = SeqWaitEndCardSet();
                    break;

                default:
                    {
                        bRult = false;
                    }
                    break;
            }
            return bRult;
        }

        private bool SeqStart()
        {
			bool bRult = true;

			if (Info.ContainsKey("devUID") == false)
			{
				bRult = false;
			}

			string uid = Info["devUID"].ToString();

			DiagramView view = LocalDB.GetControllerDiagramView(Guid.Parse(uid));
			DiagramDoc doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(uid));
			GlobalDatabase instance = GlobalDatabaseInstance.instance();

			if ((view != null) && (doc != null))
			{
				// CanPaste runs before StartTransaction, so a rejected paste opens no transaction
				// and changes nothing in the document.
				if (CanPaste(view) == false)
				{
					return false;
				}

				doc.StartTransaction();

				(view as DiagramView).BaseEditPaste();
				// The pasted objects are taken from the document right after BaseEditPaste, before
				// the paste set is renewed.
				m_pasteObjects = (doc as DiagramDoc).GetPasteObjects();
				(doc as DiagramDoc).RenewPasteObjects();
				view.RaiseSelectionFinished();
				RectangleF my4aecBound = RectangleF.Empty;
				RectangleF pwrUnitinBound = RectangleF.Empty;
				RectangleF pwrUnitoutBound = RectangleF.Empty;

				// Records the icon bounds of pasted nodes in three categories; if several share a
				// category, the last one wins. A pasted my4aec node also fixes m_slotCardname.
				foreach (GoObject goObj in m_pasteObjects)
				{
					if (goObj is DiagramNode)
					{
						DiagramNode goNode = goObj as DiagramNode;
						string ctgid = goNode.Category.ID.ToString("B").ToUpper();

						if (ctgid == "{68253805-CA42-49FB-A4E3-68EECEA2160C}")
						{
							my4aecBound = goNode.Icon.Bounds;
							m_slotCardname = "MY4-AEC";
						}
						else if (ctgid == "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}")
						{
							pwrUnitinBound = goNode.Icon.Bounds;
						}
						else if (ctgid == "{43E6237F-AF05-43C0-A8B7-E9B167385835}")
						{
							pwrUnitoutBound = goNode.Icon.Bounds;
						}
					}
				}

				// A power node already in the document counts as present, so a paste beside an
				// existing one adds no duplicate.
				if (pwrUnitinBound == (RectangleF)Rectangle.Empty)
				{
					DiagramNode node = GetComponentInView("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
					if (node != null)
					{
						pwrUnitinBound = node.Icon.Bounds;
					}
				}

				if (pwrUnitoutBound == (RectangleF)Rectangle.Empty)
				{
					DiagramNode node = GetComponentInView("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
					if (node != null)
					{
						pwrUnitoutBound = node.Icon.Bounds;
					}
				}

				// Without the my4aec node, the name comes from a pasted power node's Type.
				if (m_slotCardname == string.Empty)
				{
					m_slotCardname = GetSlotInCardName();
				}

				// A pasted my4aec node gets missing power nodes 60 units to each side. With X=200,
				// Width=80 and an in icon 40 wide, the in node goes to 100 and the out node to
				// 340. If all three are present, or none are, nothing is added.
				if (my4aecBound != RectangleF.Empty && 
					pwrUnitinBound == RectangleF.Empty && pwrUnitoutBound == RectangleF.Empty)
				{
					Category inctg = instance.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
					DiagramNode innode = view.CreateDiagramNode(inctg, inctg.Components[0], false, "");
					innode.RelocationOffset(new PointF((my4aecBound.X - 60) - innode.Icon.Width, my4aecBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(innode);
					m_pasteObjects.Add(innode);

					Category outctg = instance.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
					DiagramNode outnode = view.CreateDiagramNode(outctg, outctg.Components[0], false, "");
					outnode.RelocationOffset(new PointF((my4aecBound.X + my4aecBound.Width + 60), my4aecBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(outnode);
					m_pasteObjects.Add(outnode);
				}
				else if (my4aecBound != RectangleF.Empty && 
					pwrUnitinBound != RectangleF.Empty && pwrUnitoutBound == RectangleF.Empty)
				{
					Category outctg = instance.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
					DiagramNode outnode = view.CreateDiagramNode(outctg, outctg.Components[0], false, "");
					outnode.RelocationOffset(new PointF((my4aecBound.X + my4aecBound.Width + 60), my4aecBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(outnode);
					m_pasteObjects.Add(outnode);
				}
				else if (my4aecBound != RectangleF.Empty && 
					pwrUnitinBound == RectangleF.Empty && pwrUnitoutBound != RectangleF.Empty)
				{
					Category inctg = instance.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
					DiagramNode innode = view.CreateDiagramNode(inctg, inctg.Components[0], false, "");
					innode.RelocationOffset(new PointF((my4aecBound.X - 60) - innode.Icon.Width, my4aecBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(innode);
					m_pasteObjects.Add(innode);
				}
				else if (my4aecBound == RectangleF.Empty && pwrUnitinBound != RectangleF.Empty && 
							pwrUnitoutBound == RectangleF.Empty)
				{
					Category outctg = instance.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
					DiagramNode outnode = view.CreateDiagramNode(outctg, outctg.Components[0], false, "");

					float x = pwrUnitinBound.X + pwrUnitinBound.Width + 50;
					if (m_slotCardname == "MY4-AEC")
					{
						m_addmy4aec = true;
						x += 100;
					}
					outnode.RelocationOffset(new PointF(x, pwrUnitinBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(outnode);
					m_pasteObjects.Add(outnode);
				}
				else if (my4aecBound == RectangleF.Empty && pwrUnitinBound == RectangleF.Empty && 
							pwrUnitoutBound != RectangleF.Empty)
				{
					Category inctg = instance.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
					DiagramNode innode = view.CreateDiagramNode(inctg, inctg.Components[0], false, "");

					float x = pwrUnitoutBound.X - 50 - innode.Icon.Width;
					if (m_slotCardname == "MY4-AEC")
					{
						m_addmy4aec = true;
						x -= 100;
					}
					innode.RelocationOffset(new PointF(x, pwrUnitoutBound.Y), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
					(doc as DiagramDoc).Add(innode);
					m_pasteObjects.Add(innode);
				}

				// One entry per pasted node; for example, a node whose No is 7 gets prmAddr
				// "512/7". The cptUID uses the braced "B" Guid format.
				Dictionary<string, object> reqInfo = new Dictionary<string, object>();
				{
					List<object> list = new List<object>();
					foreach (GoObject goObj in m_pasteObjects)
					{
						if (goObj is DiagramNode)
						{
							DiagramNode goNode = goObj as DiagramNode;

							Dictionary<string, object> param = new Dictionary<string, object>();
							param.Add("cptUID", goNode.UID.ToString("B"));
							param.Add("prmAddr", "512/" + goNode.No.ToString());
							param.Add("cptName", goNode.Name);

							if (goNode.CopyInfo != null)
							{
								param.Add("category", goNode.Category.Name);
								param.Add("data", goNode.CopyInfo.Data);

								if (goNode.CopyInfo.Option != "")
								{
									// Each node with a non-empty Option replaces the list, so the
									// last such node in m_pasteObjects decides the zone groups.
									m_zoneGroups = Utility.ConvertBase64StringToStringList(goNode.CopyInfo.Option);
								}
							}

							list.Add(param);
						}
					}
					// With no nodes to register, the state goes straight to INIT, which Cycle then
					// reports as success.
					if (list.Count != 0)
					{
						reqInfo.Add("devUID", Info["devUID"]);
						reqInfo.Add("list", list);

						m_seqCptsAdd = new Sequence_ComponentsAdd(reqInfo, LocalDB, this);
						if (m_seqCptsAdd == null)
						{
							bRult = false;
						}

						if (bRult)
						{
							bRult = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD);
						}
					}
					else
					{
						bRult = NextState(SEQ_STATE.SEQ_STATE_INIT);
					}
				}
			}
			else
			{
				bRult = false;
			}

			return bRult;
        }

		/// <summary>
		/// While the child runs, this sequence's received commands are handed to it. Once it stops,
		/// a child SeqState of INIT means success and any other value fails the paste.
		/// </summary>
		private bool SeqWaitEndCptsAdd()
		{
			bool rult = true;

			if (m_seqCptsAdd.ExecState == EXEC_STATE.EXEC_STATE_RUN)
			{
				List<SequenceCommand> list = new List<SequenceCommand>();
				PopReceiveInfoList(ref list);
				foreach (SequenceCommand cmd in list)
				{
					m_seqCptsAdd.PushReceiveInfo(cmd);
				}
			}
			else if (m_seqCptsAdd.SeqState != Sequence_ComponentsAdd.SEQ_STATE.SEQ_STATE_INIT)
			{
				rult = false;
			}
			else
            {
				// Zone groups go first; the card step runs after them from
				// SeqWaitEndZoneGroupsSet. Without zone groups, the stored name is used, then a
				// freshly derived one, and otherwise the paste ends.
				if (0 < m_zoneGroups.Count)
				{
					SeqZoneGroupsSet();
				}
				else if (m_slotCardname != string.Empty)
				{
					SeqCardSet(m_slotCardname);
				}
				else
				{
					string name = GetSlotInCardName();
					if (name != string.Empty)
					{
						SeqCardSet(name);
					}
					else
					{
						rult = NextState(SEQ_STATE.SEQ_STATE_INIT);
					}
				}
			}

			return rult;
		}

		/// <summary>
		/// Entries are numbered by their position: ["A","B"] becomes no "0" for A and no "1" for B.
		/// </summary>
		private bool SeqZoneGroupsSet()
        {
			bool rult = true;

			Dictionary<string, object> reqInfo = new Dictionary<string, object>();
			{
				reqInfo.Add("devUID", Info["devUID"]);

				List<object> listCommand = new List<object>();
				foreach (string zoneGroup in m_zoneGroups)
				{
					Dictionary<string, object> paramCommand = new Dictionary<string, object>();
					paramCommand.Add("no", listCommand.Count.ToString());
					paramCommand.Add("name", zoneGroup);

					listCommand.Add(paramCommand);
				}

				reqInfo.Add("list", listCommand);

				m_seqZoneGroupsSet = new Sequence_ZoneGroupsSet(reqInfo, LocalDB, this);
				if (m_seqZoneGroupsSet == null)
				{
					rult = false;
				}

				if (rult)
				{
					rult = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET);
				}
			}

			return rult;
		}

		/// <summary>
		/// Same forwarding and ending checks as SeqWaitEndCptsAdd; on success it chooses the card
		/// name the same way.
		/// </summary>
		private bool SeqWaitEndZoneGroupsSet()
		{
			bool rult = true;

			if (m_seqZoneGroupsSet.ExecState == EXEC_STATE.EXEC_STATE_RUN)
			{
				List<SequenceCommand> list = new List<SequenceCommand>();
				PopReceiveInfoList(ref list);
				foreach (SequenceCommand cmd in list)
				{
					m_seqZoneGroupsSet.PushReceiveInfo(cmd);
				}
			}
			else if (m_seqZoneGroupsSet.SeqState != Sequence_ZoneGroupsSet.SEQ_STATE.SEQ_STATE_INIT)
			{
				rult = false;
			}
			else if (m_slotCardname != string.Empty)
			{
				SeqCardSet(m_slotCardname);
			}
			else
			{
				string name = GetSlotInCardName();
				if (name != string.Empty)
				{
					SeqCardSet(name);
				}
				else
				{
					rult = NextState(SEQ_STATE.SEQ_STATE_INIT);
				}
			}

			return rult;
		}

		/// <summary>
		/// "enabled" is sent as true unless m_addmy4aec is set, in which case the key is left out.
		/// </summary>
		private bool SeqCardSet(string name)
        {
			bool rult = true;

			Dictionary<string, object> reqInfo = new Dictionary<string, object>();
			{
				reqInfo.Add("devUID", Info["devUID"]);
				reqInfo.Add("name", name);

				if (m_addmy4aec == false)
                {
					reqInfo.Add("enabled", true);
				}

				m_seqCardSet = new Sequence_CardSet(reqInfo, LocalDB, this);
				if (m_seqCardSet == null)
				{
					rult = false;
				}

				if (rult)
				{
					rult = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET);
				}
			}

			return rult;
		}

        /// <summary>
        /// Last step: when the card child ends in its INIT state, this sequence moves to INIT and
        /// Cycle reports success.
        /// </summary>
        private bool SeqWaitEndCardSet()
		{
			bool rult = true;

			if (m_seqCardSet.ExecState == EXEC_STATE.EXEC_STATE_RUN)
			{
				List<SequenceCommand> list = new List<SequenceCommand>();
				PopReceiveInfoList(ref list);
				foreach (SequenceCommand cmd in list)
				{
					m_seqCardSet.PushReceiveInfo(cmd);
				}
			}
			else if (m_seqCardSet.SeqState != Sequence_CardSet.SEQ_STATE.SEQ_STATE_INIT)
			{
				rult = false;
			}
			else
			{
				rult = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return rult;
		}

		/// <summary>
		/// Takes the Type of the first pasted pwrUnitin or pwrUnitout node that yields a non-empty
		/// name, with the in/out markers removed: "X(IN)" gives "X", and "X SLOT IN" gives "X "
		/// with its space kept. The category check ignores case.
		/// </summary>
		private string GetSlotInCardName()
        {
			string cardname = string.Empty;

			foreach (GoObject goObj in m_pasteObjects)
			{
				if (goObj is DiagramNode)
				{
					DiagramNode goNode = goObj as DiagramNode;

					string ctgid = goNode.Category.ID.ToString("B");
					if (string.Compare(ctgid, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0 || 
							string.Compare(ctgid, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0)
					{
						cardname = goNode.Type.Replace("(IN)", "");
						cardname = cardname.Replace("(OUT)", "");
						cardname = cardname.Replace("SLOT IN", "");
						cardname = cardname.Replace("SLOT OUT", "");
					}

					if (cardname != string.Empty)
						break;
				}
			}

			return cardname;
		}

		/// <summary>
		/// Searches the whole controller document, not just the pasted objects, and returns the
		/// first node whose category ID matches the string regardless of case.
		/// </summary>
		private DiagramNode GetComponentInView(string ctgid)
        {
			string uid = Info["devUID"].ToString();
			DiagramDoc view = LocalDB.GetControllerDiagramDoc(Guid.Parse(uid));
			foreach (DiagramNode node in view.GetComponentObjects(false))
			{
				if (node.Category.ID.ToString("B").ToUpper() == ctgid.ToUpper())
				{ 
					return node;
				}
			}

			/* ない */
			return null;
		}

		/// <summary>
		/// Returns false if the controller view cannot be found; the copy info is then left as it
		/// is.
		/// </summary>
		private bool ClearPasteObjectInfo()
		{
			bool rult = true;

			string uid = Info["devUID"].ToString();
			DiagramView ctrlview = LocalDB.GetControllerDiagramView(Guid.Parse(uid));
			if (ctrlview != null)
			{
				ctrlview.ClearCopyInfo();
			}
			else
            {
				rult = false;
            }

			return rult;
		}

        /// <summary>
        /// Sets the state and advances the base step. Progress is 20 times the state value, so
        /// WAIT_END_CARD_SET (4) reports 80. INIT sends nothing here because Cycle sends the final
        /// 100.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool rult = true;
 
            m_seqState = seqState;
            NextStep();
 
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float progress = 20f;
                float total = progress * (int)seqState;
                SendResult((uint)CMD_RESULT_CODE.SUCCESS_IN_PROGRESS, Info, (int)total, "");
            }
            return rult;
        }

		/// <summary>
		/// The checks run in order, and the first failure shows its message and refuses the paste.
		/// They cover the setup window, online mode, an incompatible XML paste and category totals
		/// across the clipboard and the current document. They also cover the parameter limit and
		/// locked user blocks when UserBlockLock is set. A clipboard that cannot be read refuses
		/// silently.
		/// </summary>
		private bool CanPaste(DiagramView view)
        {
			if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return false;
            }

			if (Utility.isOnlineSystem(LocalDB))
			{
				ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}

			DiagramView diagramView = view as DiagramView;

			if (diagramView.IsXMLPaste() && diagramView.IsCompatibleOfPaste() != true)
			{
				ShowMessageBox(Designer.Properties.Resources.PASTE_NOT_INCOMPATIBLE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}

			DiagramDoc ioview = diagramView.ReadFromClipboard();
			if (ioview == null)
			{
				return false;
			}

			Dictionary<string, int> ctgTotalCounts;
			Utility.GetComponentTotalCount(out ctgTotalCounts, ioview);

			Utility.GetComponentTotalCountContinue(ref ctgTotalCounts, (view as GoView).Document as DiagramDoc);

			List<string> listReason = new List<string>();
			Utility.GetComponentTotalCountMsgList(ref listReason, ctgTotalCounts);
			if (0 < listReason.Count)
			{
				string msg = string.Join(Environment.NewLine, listReason.ToArray());
				ShowMessageBox(msg, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return false;
			}

			if (Utility.IsNumberOfParameterInView(view, ioview.GetComponentObjects(false)) == false)
			{
				ShowMessageBox(Designer.Properties.Resources.PARAMETER_MAX_COUNT, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}

			if (view.UserBlockLock == true)
			{
				foreach (GoObject goObj in ioview.GetAllDiagramObjects())
				{
					if (goObj is DiagramUserBlockNode)
					{
						DiagramUserBlockNode node = goObj as DiagramUserBlockNode;
						if (node.LockMode != DiagramUserBlockNode.LOCK_MODE.OFF)
						{
							ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_COPY, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
							return false;
						}
					}
				}
			}

			return true;
        }
    }
}
