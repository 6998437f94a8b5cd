/*
 * Deletes a set of diagram objects from a controller's diagram as one undoable transaction, driven
 * one step per Cycle call by a state machine. SeqStart validates the request and opens the
 * transaction. Depending on what is selected, it first runs a card-set child sequence, then a
 * components-delete child sequence, then removes the objects locally, and optionally finishes with
 * a zone-group clear command. While a child sequence runs, received replies are forwarded to it,
 * and its final SeqState decides whether the chain continues. Progress is reported at each state
 * change, and the transaction is finished once ExecState reaches END.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;
using Designer.UI;

namespace Designer.Sequence
{
    /// <summary>
    /// Each step method returns false to abort the whole sequence; Cycle turns that into a failure
    /// result.
    /// </summary>
    class Sequence_ObjectDelete : Sequence
    {
        /// <summary>
        /// The numeric values matter: NextState scales the progress percentage by the state's
        /// position relative to SEQ_STATE_NUM.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_END_SET_CARD,
            SEQ_STATE_WAIT_END_CPTS_DEL,
            SEQ_STATE_WAIT_END_ZONE_GROUPS_CLR,

            /// <summary>
            /// Count of states; it is used only as the divisor for progress, so adding a state
            /// changes every progress value.
            /// </summary>
            SEQ_STATE_NUM,
        }

        /// <summary>
        /// Reads INIT once the delete chain has completed; this is the success condition a parent
        /// sequence can check.
        /// </summary>
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// Starts at START, not INIT, so the first Cycle in RUN enters SeqStart.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Child sequences are created with this instance as parent and only receive replies that
        /// this instance forwards to them.
        /// </summary>
        private Sequence_CardSet m_seqCardSet = null;
        private Sequence_ComponentsDel m_seqCptsDel = null;
        private Sequence_SingleCommander m_zoneGrpsClr = null;
        /// <summary>
        /// Set by SeqDelCpts when a selected node matches the second category ID it checks, and
        /// read by SeqDelObjects to decide whether zone groups are cleared afterwards.
        /// </summary>
        private bool m_isZoneGrpsClr = false;

        /// <summary>
        /// Info must carry "devUID" (Guid text) and "list" (a List&lt;object&gt; of GoObject items)
        /// for the sequence to proceed.
        /// </summary>
        public Sequence_ObjectDelete(Dictionary<string, object> info, Designer.Memory.LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_ObjectDelete", info, "rep_ObjectDelete", db, seq, waitCursor, 60000)
        { }
        ~Sequence_ObjectDelete() { }

        /// <summary>
        /// Runs one state-machine step per call while in RUN, then performs end handling before
        /// delegating to the base cycle.
        /// </summary>
        protected override void Cycle()
        {
            switch (ExecState)
            {
                case EXEC_STATE.EXEC_STATE_RUN:
                    {
                        // A true result with a state other than INIT means the sequence is still
                        // waiting on a child, so nothing is sent yet.
                        bool r = ExecSequence();
                        if (r)
                        {
                            // Success is reported only after the chain has returned to INIT, which
                            // SeqDelObjects or SeqWaitEndZoneGrpsClr sets.
                            if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                                this.SendResult((uint)RET_CODE.RET_CODE_SUCCESS, Info, (int)Const.DefSendResult.SUCCESS, "");
                        }
                        else
                            this.SendResult((uint)RET_CODE.RET_CODE_FAIL, Info, (int)Const.DefSendResult.INIT, "");
                    }
                    break;
                default:
                    break;
            }

            // The transaction opened in SeqStart is closed here under the delete transaction name,
            // so the whole delete becomes one undo step.
            if (ExecState == EXEC_STATE.EXEC_STATE_END && Info.ContainsKey("devUID"))
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                doc.FinishTransaction(Designer.Properties.Resources.TRANSACTION_DELETE);
            }
            base.Cycle();
        }

        /// <summary>
        /// A timeout is reported with the same code and value as a failed step.
        /// </summary>
        protected override void Timeout()
        {
            this.SendResult((uint)RET_CODE.RET_CODE_FAIL, Info, (int)Const.DefSendResult.INIT, "");
        }

        /// <summary>
        /// Dispatches on m_seqState; any state without a handler, including INIT, counts as a
        /// failure.
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_SET_CARD:
                    ret = SeqWaitEndSetCard();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CPTS_DEL:
                    ret = SeqWaitEndCptsDel();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_CLR:
                    ret = SeqWaitEndZoneGrpsClr();
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Checks run in order: required keys, then CanDelete, then the transaction is opened; if
        /// any check fails, no transaction is started.
        /// </summary>
        private bool SeqStart()
        {
            bool ret = true;

            if (!Info.ContainsKey("devUID") || !Info.ContainsKey("list"))
                ret = false;

            if (ret)
            {
                if (!CanDelete())
                    ret = false;
            }

            if (ret)
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                // Must come before any object is removed so that the removals in DeleteObjects
                // fall inside this transaction.
                doc.StartTransaction();

                // If any selected node matches a category checked by either predicate, a card-set
                // sequence runs before the components are deleted.
                if (IsSlotCptObject() || IsMY4AECObject())
                {
                    ret = SeqSetCard();
                }
                else
                {
                    ret = SeqDelCpts();
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a card-set request for the same device and waits for it in WAIT_END_SET_CARD,
        /// which reports 40% progress (20 × 2).
        /// </summary>
        private bool SeqSetCard()
        {
            bool ret = true;

            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("devUID", Info["devUID"]);
            info.Add("name", "");
            m_seqCardSet = new Sequence_CardSet(info, LocalDB, this);

            if (m_seqCardSet == null)
                ret = false;

            if (ret)
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_SET_CARD);
            return ret;
        }

        /// <summary>
        /// While the child runs, every reply queued here is passed to it; once it stops, only a
        /// child SeqState of INIT lets deletion continue.
        /// </summary>
        private bool SeqWaitEndSetCard()
        {
            bool ret = true;
            if (m_seqCardSet.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> recv = new List<SequenceCommand>();
                PopReceiveInfoList(ref recv);
                foreach (SequenceCommand info in recv)
                {
                    m_seqCardSet.PushReceiveInfo(info);
                }
            }
            else
            {
                if (m_seqCardSet.SeqState != Sequence_CardSet.SEQ_STATE.SEQ_STATE_INIT)
                    ret = false;
                else
                {
                    ret = SeqDelCpts();
                }
            }
            return ret;
        }

        /// <summary>
        /// Gathers the components to delete remotely; each list item is cast to GoObject, so any
        /// other type throws InvalidCastException.
        /// </summary>
        private bool SeqDelCpts()
        {
            bool ret = true;

            List<object> objs = Info["list"] as List<object>;
            List<object> list = new List<object>();
            foreach (GoObject obj in objs)
            {
                if (obj is Designer.UI.DiagramNode)
                {
                    var node = obj as Designer.UI.DiagramNode;

                    // Nodes with the category that IsMY4AECObject matches are left out of the
                    // remote delete list.
                    if (String.Compare(node.Category.ID.ToString("B"),
                        "{68253805-CA42-49FB-A4E3-68EECEA2160C}", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // A match on this category sets the flag that adds the zone-group clear
                        // step after local deletion.
                        if (String.Compare(node.Category.ID.ToString("B"),
    "{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            m_isZoneGrpsClr = true;
                        }

                        Dictionary<string, object> cpt = new Dictionary<string, object>();
                        cpt.Add("cptUID", node.UID.ToString("B"));
                        // The parameter address combines the fixed prefix 512 and the node number;
                        // for example, node.No 7 gives "512/7".
                        cpt.Add("prmAddr", "512/" + node.No);
                        cpt.Add("cptName", node.Name);
                        list.Add(cpt);
                    }
                }
            }

            // An empty list skips the remote delete and removes the objects locally at once;
            // otherwise the sequence waits in WAIT_END_CPTS_DEL (60%).
            if (list.Count != 0)
            {
                Dictionary<string, object> info = new Dictionary<string, object>();
                info.Add("devUID", Info["devUID"]);
                info.Add("list", list);
                m_seqCptsDel = new Sequence_ComponentsDel(info, LocalDB, this);
                if (ret)
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CPTS_DEL);
            }
            else
            {
                ret = SeqDelObjects();
            }
            return ret;
        }

        /// <summary>
        /// Same forwarding pattern as SeqWaitEndSetCard; local removal starts only after the
        /// components-delete child ends in INIT.
        /// </summary>
        private bool SeqWaitEndCptsDel()
        {
            bool ret = true;
            if (m_seqCptsDel.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> recv = new List<SequenceCommand>();
                PopReceiveInfoList(ref recv);
                foreach (SequenceCommand info in recv)
                {
                    m_seqCptsDel.PushReceiveInfo(info);
                }
            }
            else
            {
                if (m_seqCptsDel.SeqState != Sequence_ComponentsDel.SEQ_STATE.SEQ_STATE_INIT)
                    ret = false;
                else
                {
                    ret = SeqDelObjects();
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes objects locally, then either starts the zone-group clear or returns to INIT,
        /// which Cycle treats as success.
        /// </summary>
        private bool SeqDelObjects()
        {
            bool ret = true;
            // The result of DeleteObjects is not checked, so a missing diagram doc does not stop
            // the sequence here.
            DeleteObjects();

            if (ret)
            {
                if (m_isZoneGrpsClr == true)
                    ret = SeqZoneGrpsClr();
                else
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }

        /// <summary>
        /// Removes every listed object from the diagram except nodes with the skipped category and
        /// IO block nodes, then notifies the view so selection-dependent UI refreshes.
        /// </summary>
        private bool DeleteObjects()
        {
            bool ret = true;

            string devUID = Info["devUID"].ToString();
            var doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(devUID));
            if (doc != null)
            {
                var objs = Info["list"] as List<object>;
                if (objs != null)
                {
                    foreach (GoObject obj in objs)
                    {
                        if (obj is Designer.UI.DiagramNode)
                        {
                            var node = obj as Designer.UI.DiagramNode;
                            if (String.Compare(node.Category.ID.ToString("B"),
                                "{68253805-CA42-49FB-A4E3-68EECEA2160C}", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                continue;
                            }
                        }
                        else if (obj is Designer.UI.DiagramIOBlockNode)
                            continue;

                        // The cases that reach this point are DiagramNodes with any other category
                        // and all non-DiagramNode objects.
                        obj.Remove();
                    }

                    // Raised only when the list was present, even if no object was actually
                    // removed.
                    var view = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));
                    if (view != null)
                    {
                        view.RaiseSelectionFinished();
                    }
                }
            }
            else
                ret = false;
            return ret;
        }

        /// <summary>
        /// Sends a single command to the device and waits in WAIT_END_ZONE_GROUPS_CLR, which
        /// reports 80% progress (20 × 4).
        /// </summary>
        private bool SeqZoneGrpsClr()
        {
            bool ret = true;
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("devUID", Info["devUID"]);
            info.Add("send_command", "cmd_ZoneGroup");
            info.Add("reply_command", "rep_DelZoneGroups");
            info.Add("type", SeqSgCmd.ZONE_GROUP);
            m_zoneGrpsClr = new Sequence_SingleCommander(info, LocalDB, this);

            if (m_zoneGrpsClr == null)
                ret = false;

            if (ret)
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_CLR);
            return ret;
        }

        /// <summary>
        /// Ends the whole chain: a child finishing in INIT moves this sequence to INIT, and any
        /// other final state fails it.
        /// </summary>
        private bool SeqWaitEndZoneGrpsClr()
        {
            bool ret = true;
            if (m_zoneGrpsClr.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> recv = new List<SequenceCommand>();
                PopReceiveInfoList(ref recv);
                foreach (SequenceCommand info in recv)
                {
                    m_zoneGrpsClr.PushReceiveInfo(info);
                }
            }
            else
            {
                if (m_zoneGrpsClr.SeqState != Sequence_SingleCommander.SEQ_STATE.SEQ_STATE_INIT)
                    ret = false;
                else
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }

        /// <summary>
        /// Sets the new state, advances the base step, and reports progress for every state except
        /// INIT; the return value is always true.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;
            m_seqState = seqState;
            NextStep();

            // シーケンスコマンド処理結果通知用イベント発生
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // With SEQ_STATE_NUM equal to 5, each state step is 20%, so WAIT_END_CPTS_DEL (3)
                // reports 60.
                float ratioDelete = 100.0f / (int)(SEQ_STATE.SEQ_STATE_NUM);
                float progress = ratioDelete * (int)seqState;
                SendResult((uint)RET_CODE.RET_CODE_PROGRESS, Info, (int)(progress), "");
            }

            return ret;
        }

        /// <summary>
        /// Returns false, showing a warning first, if setup is shown, the system is online, or any
        /// object is protected; then it silently rejects any object that is no longer in the
        /// diagram.
        /// </summary>
        private bool CanDelete()
        {
            // These two global conditions block every delete before the object list is examined.
            if (Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW,
                               "MRX Designer",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Warning,
                               MessageBoxDefaultButton.Button2);
                return false;
            }
            else if (Utility.isOnlineSystem(LocalDB))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_ONLINE,
                               "MRX Designer",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Warning,
                               MessageBoxDefaultButton.Button1);
                return false;
            }

            // A protected user block cannot be deleted, and neither can any object whose direct
            // parent is a protected user block.
            List<object> objs = Info["list"] as List<object>;
            foreach (GoObject obj in objs)
            {
                if (obj is Designer.UI.DiagramUserBlockNode)
                {
                    var node = obj as Designer.UI.DiagramUserBlockNode;
                    if (node.Protect)
                    {
                        ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_DELETE,
                                            "MRX Designer",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button1);
                        return (false);
                    }
                }
                else
                {
                    if (obj.Parent is Designer.UI.DiagramUserBlockNode)
                    {
                        var node = obj.Parent as Designer.UI.DiagramUserBlockNode;
                        if (node.Protect)
                        {
                            ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_DELETE,
                                                "MRX Designer",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning,
                                                MessageBoxDefaultButton.Button1);
                            return (false);
                        }
                    }
                }
            }

            // オブジェクトの整合性チェック
            string uuid = Info["devUID"].ToString();
            var doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(uuid));
            // Guards against a stale list: one missing object rejects the whole request, without a
            // message.
            var allObjects = doc.GetAllDiagramObjects();
            foreach (GoObject obj in objs)
            {
                if (!allObjects.Contains(obj))
                    return false;
            }
            return true;
        }

        // スロットパネルコンポーネント使用判定
        private bool IsSlotCptObject()
        {
            // True as soon as any DiagramNode in the list matches one of the two category IDs;
            // non-node objects are ignored.
            bool ret = false;

            List<object> objs = Info["list"] as List<object>;
            foreach (GoObject obj in objs)
            {
                if (obj is Designer.UI.DiagramNode)
                {
                    var node = obj as Designer.UI.DiagramNode;
                    string uuid = node.Category.ID.ToString("B");

                    // The true argument makes the comparison case-insensitive, matching the
                    // OrdinalIgnoreCase checks elsewhere.
                    if (String.Compare(uuid, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0 ||
                        String.Compare(uuid, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        // MY4-AEC用ブロック図コンポーネントの判定
        private bool IsMY4AECObject()
        {
            // True if any DiagramNode has the category that SeqDelCpts and DeleteObjects skip, so
            // such selections still trigger the card-set step.
            bool ret = false;

            List<object> objs = Info["list"] as List<object>;
            foreach (GoObject obj in objs)
            {
                if (obj is Designer.UI.DiagramNode)
                {
                    var node = obj as Designer.UI.DiagramNode;
                    string uuid = node.Category.ID.ToString("B");

                    if (String.Compare(uuid, "{68253805-CA42-49FB-A4E3-68EECEA2160C}", true) == 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
