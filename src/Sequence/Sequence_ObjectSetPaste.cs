/*
 * Pastes the parameter values of one copied diagram node onto each selected node of a matching
 * type on a device, as a state machine polled by Cycle. Each Cycle while running does one step:
 * SeqStart validates the copy and the selection through CanPaste and sends one cmd_CptVals command
 * listing the targets. SeqWaitSetCptVal then waits for the rep_SetCptVals reply. If the source
 * node carried zone group names, SeqZoneGroupsSet starts a child Sequence_ZoneGroupsSet and this
 * sequence forwards replies to it until it stops. Reaching SEQ_STATE_INIT means success, and a
 * false step sends the failure code. m_zoneGroups is filled during CanPaste and only read after
 * the value reply, so that order must hold.
 */
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Designer.Sequence
{
    internal class Sequence_ObjectSetPaste : Sequence
    {
        /// <summary>
        /// Child sequence that registers zone groups. The constructor's instance is replaced in
        /// SeqZoneGroupsSet by one built from m_zoneGroups, and SeqWaitEndZoneGroupsSet polls and
        /// feeds that replacement.
        /// </summary>
        private Sequence_ZoneGroupsSet m_seqZoneGroupsSet;
        /// <summary>
        /// Zone group names decoded from the source node's CopyInfo.Option by CanPaste. It stays
        /// empty when Option is empty, and then the zone group step is skipped.
        /// </summary>
        private List<string> m_zoneGroups;
        /// <summary>
        /// Lets a parent sequence see how far this paste got. SEQ_STATE_INIT is the success state,
        /// as SeqWaitEndZoneGroupsSet checks on its own child.
        /// </summary>
        public Sequence_ObjectSetPaste.SEQ_STATE SeqState
        {
            get
            {
                return this.m_seqState;
            }
        }
        /// <summary>
        /// Starts at SEQ_STATE_START, not INIT, because INIT is the finished-with-success state in
        /// this machine.
        /// </summary>
        private Sequence_ObjectSetPaste.SEQ_STATE m_seqState = Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Registers with the base as cmd_ObjectSetPaste, expecting rep_ObjectSetPaste, and passes
        /// 60000 as the timeout argument. info must later hold devUID, objects and goSelection, or
        /// SeqStart fails.
        /// </summary>
        public Sequence_ObjectSetPaste(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false) : base("cmd_ObjectSetPaste", info, "rep_ObjectSetPaste", db, seq, waitCursor, 60000)
        {
            this.m_seqZoneGroupsSet = new Sequence_ZoneGroupsSet(info, this.LocalDB, this, false);
            this.m_zoneGroups = new List<string>();
        }
        ~Sequence_ObjectSetPaste()
        {
        }
        /// <summary>
        /// Runs one step per call while the base is running. A true step that lands in INIT reports
        /// code 0 with progress 100. A false step reports the failure code with progress 0. The
        /// copy info is cleared whenever the base state is END, whether the paste worked or not.
        /// </summary>
        protected override void Cycle()
        {
            Sequence.EXEC_STATE execState = base.ExecState;
            if (execState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (this.ExecSequence())
                {
                    if (this.m_seqState == Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_INIT)
                    {
                        base.SendResult(0u, this.Info, 100, "");
                    }
                }
                else
                {
                    base.SendResult(2147483648u, this.Info, 0, "");
                }
            }
            if (base.ExecState == Sequence.EXEC_STATE.EXEC_STATE_END)
            {
                // The bool result is not checked here, so a missing diagram view does not change
                // the reported outcome.
                this.ClearPasteObjectInfo();
            }
        }
        /// <summary>
        /// Reports the same failure code and zero progress that Cycle sends when a step fails.
        /// </summary>
        protected override void Timeout()
        {
            base.SendResult(2147483648u, this.Info, 0, "");
        }
        /// <summary>
        /// Dispatches on m_seqState. Any state without a case, INIT and SEQ_STATE_NUM included,
        /// returns false.
        /// </summary>
        private bool ExecSequence()
        {
            bool flag = true;
            switch (this.m_seqState)
            {
                case Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_START:
                    flag = this.SeqStart();
                    break;
                case Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VALS:
                    flag = this.SeqWaitSetCptVal();
                    break;
                case Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET:
                    flag = this.SeqWaitEndZoneGroupsSet();
                    break;
                default:
                    flag = false;
                    break;
            }
            return flag;
        }
        /// <summary>
        /// Fails at once if any of the three required info keys is absent. When CanPaste accepts
        /// but finds no DiagramNode in the selection, the list is empty: nothing is sent and the
        /// machine jumps straight to INIT. Otherwise the whole target list goes out in one command,
        /// and the state moves to WAIT_SET_CPT_VALS only if ConnecterInterface.set returned true.
        /// </summary>
        private bool SeqStart()
        {
            bool flag = true;
            List<object> list = new List<object>();
            if (!base.Info.ContainsKey("devUID") || !base.Info.ContainsKey("objects") || !base.Info.ContainsKey("goSelection"))
            {
                flag = false;
            }
            if (flag)
            {
                flag = this.CanPaste(ref list);
            }
            if (flag)
            {
                if (list.Count != 0)
                {
                    Dictionary<string, object> cmdInfo = new Dictionary<string, object>();
                    cmdInfo.Add("devUID", base.Info["devUID"]);
                    cmdInfo.Add("list", list);
                    flag = ConnecterInterface.set("cmd_CptVals", cmdInfo);
                    if (flag)
                    {
                        flag = this.NextState(Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VALS);
                    }
                }
                else
                {
                    flag = this.NextState(Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return flag;
        }
        /// <summary>
        /// An empty receive list means no reply yet, so it returns true and the state stays put for
        /// the next Cycle. Commands with other keys are dropped. Because flag is never reset, one
        /// false result in a reply makes the step fail, even if a later reply succeeds.
        /// </summary>
        private bool SeqWaitSetCptVal()
        {
            bool flag = true;
            List<SequenceCommand> list = new List<SequenceCommand>();
            base.PopReceiveInfoList(ref list);
            if (list.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommand current in list)
            {
                if (!(current.Key != "rep_SetCptVals"))
                {
                    // bool.Parse accepts only "True" or "False", in any letter case and trimmed.
                    // Any other text throws instead of returning false.
                    if (!bool.Parse(current.Info["result"].ToString()))
                    {
                        flag = false;
                    }
                    if (flag)
                    {
                        if (this.m_zoneGroups.Count > 0)
                        {
                            // The return value is ignored here: SeqZoneGroupsSet moves the state
                            // to WAIT_END_ZONE_GROUPS_SET itself.
                            this.SeqZoneGroupsSet();
                        }
                        else
                        {
                            flag = this.NextState(Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Builds the child's list with "no" taken from the running list count before each add.
        /// Groups ["A", "B"] become {no "0", name "A"} and {no "1", name "B"}. The child gets this
        /// sequence as its parent, and the state moves on with progress 75.
        /// </summary>
        private bool SeqZoneGroupsSet()
        {
            bool flag = true;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("devUID", this.Info["devUID"]);
            List<object> list = new List<object>();
            foreach (string current in this.m_zoneGroups)
            {
                Dictionary<string, object> zoneGroup = new Dictionary<string, object>();
                zoneGroup.Add("no", list.Count.ToString());
                zoneGroup.Add("name", current);
                list.Add(zoneGroup);
            }
            dictionary.Add("list", list);
            this.m_seqZoneGroupsSet = new Sequence_ZoneGroupsSet(dictionary, this.LocalDB, this, false);
            if (this.m_seqZoneGroupsSet == null)
            {
                flag = false;
            }
            if (flag)
            {
                flag = this.NextState(Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET);
            }
            return flag;
        }
        /// <summary>
        /// While the child runs, every command popped from this sequence's receive queue is pushed
        /// into the child's queue, because replies arrive here first. Once the child stops running,
        /// success depends only on its SeqState being INIT.
        /// </summary>
        private bool SeqWaitEndZoneGroupsSet()
        {
            bool flag = true;
            if (this.m_seqZoneGroupsSet.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> list = new List<SequenceCommand>();
                base.PopReceiveInfoList(ref list);
                using (List<SequenceCommand>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SequenceCommand current = enumerator.Current;
                        this.m_seqZoneGroupsSet.PushReceiveInfo(current);
                    }
                }
            }
            else
            {
                if (this.m_seqZoneGroupsSet.SeqState != Sequence_ZoneGroupsSet.SEQ_STATE.SEQ_STATE_INIT)
                {
                    flag = false;
                }
                else
                {
                    flag = this.NextState(Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return flag;
        }
        /// <summary>
        /// devUID must be text that Guid.Parse accepts, or this throws. It returns false when the
        /// local database has no diagram view for that controller.
        /// </summary>
        private bool ClearPasteObjectInfo()
        {
            bool result = true;
            string text = base.Info["devUID"].ToString();
            DiagramView controllerDiagramView = this.LocalDB.GetControllerDiagramView(Guid.Parse(text));
            if (controllerDiagramView != null)
            {
                controllerDiagramView.ClearCopyInfo();
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Sets the state and advances the base step. For any state but INIT, it sends an interim
        /// result with code 1 and progress 25 times the enum value. START gives 25,
        /// WAIT_SET_CPT_VALS 50 and WAIT_END_ZONE_GROUPS_SET 75. INIT is skipped because Cycle
        /// sends the final 100.
        /// </summary>
        private bool NextState(Sequence_ObjectSetPaste.SEQ_STATE seqState)
        {
            bool result = true;
            this.m_seqState = seqState;
            base.NextStep();
            if (seqState != Sequence_ObjectSetPaste.SEQ_STATE.SEQ_STATE_INIT)
            {
                float progressStep = 25f;
                float num = progressStep * (float)seqState;
                base.SendResult(1u, this.Info, (int)num, "");
            }
            return result;
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first rejection with a message box. The
        /// order is: setup display open, a selected object inside a protected user block, more than
        /// one copied DiagramNode, no copied node or one without parameters, an excluded source
        /// category, and a target category that differs. On success, cptList gets one entry per
        /// selected DiagramNode.
        /// </summary>
        private bool CanPaste(ref List<object> cptList)
        {
            bool result = true;
            string s = string.Empty;
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                base.ShowMessageBox(Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return false;
            }
            GoCollection selection = base.Info["goSelection"] as GoCollection;
            GoCollection copiedObjects = base.Info["objects"] as GoCollection;
            foreach (GoObject current in selection)
            {
                if (current.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode diagramUserBlockNode = current.Parent as DiagramUserBlockNode;
                    if (diagramUserBlockNode.Protect)
                    {
                        base.ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_EDIT, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            int copiedNodeCount = 0;
            DiagramNode sourceNode = null;
            // Only DiagramNode entries count. Other copied objects are ignored, so a copy with one
            // node plus other objects still passes.
            foreach (object current2 in copiedObjects)
            {
                if (current2 is DiagramNode)
                {
                    if (sourceNode == null)
                    {
                        sourceNode = (current2 as DiagramNode);
                    }
                    copiedNodeCount++;
                }
            }
            if (copiedNodeCount > 1)
            {
                base.ShowMessageBox(Properties.Resources.PASTEPRMS_NOT_MULTI_COPY, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            // Covers both a copy with no DiagramNode at all and a node whose component has no
            // parameters.
            if (sourceNode == null || sourceNode.Component.Parameters.Count == 0)
            {
                base.ShowMessageBox(Properties.Resources.PASTEPRMS_NOT_PRM, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            // Guid "B" format gives braces around hyphenated hex, and ToUpper lets it match the
            // uppercase literals below.
            string categoryId = sourceNode.Category.ID.ToString("B").ToUpper();
            if (categoryId != null)
            {
                if (categoryId == "{C244EF90-6098-4A72-9132-7910D5F57623}" || categoryId == "{BEE763E0-B291-4A21-AAC3-BA54B3C4B155}")
                {
                    s = Properties.Resources.PASTEPRMS_NOT_CMP;
                    s = s.Replace("xxx", sourceNode.Category.DispName);
                    base.ShowMessageBox(s, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            foreach (GoObject current3 in selection)
            {
                if (current3 is DiagramNode)
                {
                    DiagramNode targetNode = current3 as DiagramNode;
                    // A target is rejected only when both its Name and its DispName differ from
                    // the source's. A match on either one is enough.
                    if (targetNode.Category.Name != sourceNode.Category.Name && targetNode.Category.DispName != sourceNode.Category.DispName)
                    {
                        s = Properties.Resources.PASTEPRMS_NOT_TYPE;
                        s = s.Replace("xxx", sourceNode.Category.DispName);
                        base.ShowMessageBox(s, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            // Each target's category picks a size rule read from Component.Ditail. Two categories
            // use "band" and two use "way" or "channel". For some categories the source may not
            // exceed the target: a source of 8 bands fits a 10-band target but not a 6-band one.
            // For the others the values must be equal. Categories not listed skip the size check.
            // int.Parse throws if a stored value is not numeric.
            foreach (GoObject current4 in selection)
            {
                if (current4 is DiagramNode)
                {
                    DiagramNode targetNode = current4 as DiagramNode;
                    string targetCategoryId = targetNode.Category.ID.ToString("B").ToUpper();
                    if (targetCategoryId != null)
                    {
                        if (!(targetCategoryId == "{37E6BC25-1636-4E81-8550-081A68CF7D8F}"))
                        {
                            if (!(targetCategoryId == "{9EB53046-1BF4-45CC-AC5E-F0A158044F3A}"))
                            {
                                if (!(targetCategoryId == "{5F04151C-01ED-4CDC-A225-6D040530477F}"))
                                {
                                    if (targetCategoryId == "{582ACAB1-2FEB-4ABA-96A5-B7438A23FC4B}")
                                    {
                                        int sourceChannels = int.Parse(sourceNode.Component.Ditail["channel"]);
                                        int targetChannels = int.Parse(targetNode.Component.Ditail["channel"]);
                                        if (sourceChannels > targetChannels)
                                        {
                                            s = Properties.Resources.PASTEPRMS_NOT_UNDER_DUGAN;
                                            s = s.Replace("xxx", sourceNode.Category.DispName + " " + sourceChannels.ToString() + "ch");
                                        }
                                    }
                                }
                                else
                                {
                                    int sourceWays = int.Parse(sourceNode.Component.Ditail["way"]);
                                    int targetWays = int.Parse(targetNode.Component.Ditail["way"]);
                                    if (sourceWays != targetWays)
                                    {
                                        s = Properties.Resources.PASTEPRMS_NOT_TYPE;
                                        s = s.Replace("xxx", sourceNode.Category.DispName + " " + sourceWays.ToString() + "Way");
                                    }
                                }
                            }
                            else
                            {
                                int sourceBands = int.Parse(sourceNode.Component.Ditail["band"]);
                                int targetBands = int.Parse(targetNode.Component.Ditail["band"]);
                                if (sourceBands != targetBands)
                                {
                                    s = Properties.Resources.PASTEPRMS_NOT_TYPE;
                                    s = s.Replace("xxx", sourceNode.Category.DispName + " " + sourceBands.ToString() + "Band");
                                }
                            }
                        }
                        else
                        {
                            int sourceBands = int.Parse(sourceNode.Component.Ditail["band"]);
                            int targetBands = int.Parse(targetNode.Component.Ditail["band"]);
                            if (sourceBands > targetBands)
                            {
                                s = Properties.Resources.PASTEPRMS_NOT_UNDER_PEQ;
                                s = s.Replace("xxx", sourceNode.Category.DispName + " " + sourceBands.ToString() + "Band");
                            }
                        }
                    }
                    // A size mismatch only records its message in s. Breaking here keeps the
                    // failing target out of cptList, and the message is shown after the loop.
                    if (s != string.Empty)
                    {
                        break;
                    }
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    // Targets are addressed by their own UID and number, with No 3 giving prmAddr
                    // "512/3". The name, category and data all come from the single source node.
                    dictionary.Add("cptUID", targetNode.UID.ToString("B"));
                    dictionary.Add("prmAddr", "512/" + targetNode.No.ToString());
                    dictionary.Add("cptName", sourceNode.Name);
                    dictionary.Add("category", sourceNode.Category.Name);
                    dictionary.Add("data", sourceNode.CopyInfo.Data);
                    cptList.Add(dictionary);
                    // The same source node is read for every target, so this assignment gives the
                    // same list on each pass.
                    if (sourceNode.CopyInfo.Option != "")
                    {
                        this.m_zoneGroups = Utility.ConvertBase64StringToStringList(sourceNode.CopyInfo.Option);
                    }
                }
            }
            // On a size mismatch, entries already added for earlier targets are cleared, so
            // nothing is sent.
            if (s != string.Empty)
            {
                base.ShowMessageBox(s, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                cptList.Clear();
                result = false;
            }
            return result;
        }
        /// <summary>
        /// The numeric values matter: NextState multiplies them by 25 for progress, and INIT is 0,
        /// the success state.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SET_CPT_VALS,
            SEQ_STATE_WAIT_END_ZONE_GROUPS_SET,
            /// <summary>
            /// Has no case in ExecSequence, so reaching it would fail the step.
            /// </summary>
            SEQ_STATE_NUM
        }
    }
}
