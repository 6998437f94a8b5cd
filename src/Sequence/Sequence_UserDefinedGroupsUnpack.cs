/*
 * Deletes the user-defined device groups selected on a diagram view by handing them to a child
 * Sequence_ObjectsDel sequence and relaying how it ends. CanExecSequence collects one entry per
 * deletable DeviceGroup in the view's selection into m_vals, and the start state later gives that
 * same list to the child. Cycle drives a small state machine from START to WAIT_SEQEND_DEL_OBJECTS
 * and then to INIT, which is the finished state. While waiting, replies received by this sequence
 * are forwarded to the child. The final success or failure is reported through m_replyCmdInfo
 * rather than this sequence's own Key and Vals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sequence_ObjectsDel = Designer.Sequence.Sequence_ObjectsDel;
using DesignerDrawView = Designer.Diagram.DesignerDrawView;
using ConnectorInterface = Designer.Connector.ConnectorInterface;
using GuidCreator = Designer.Common.GuidCreator;

namespace Designer.Sequence {
    class Sequence_UserDefinedGroupsUnpack : Sequence {

        /// <summary>
        /// INIT is the terminal state reached after the child finishes, while the sequence starts
        /// in START. SEQ_STATE_NUM is only a count, used as the progress divisor.
        /// </summary>
        public enum SEQ_STATE {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS,
            SEQ_STATE_NUM,
        };
        private SEQ_STATE m_seqState         = SEQ_STATE.SEQ_STATE_START;
        public  SEQ_STATE  SeqState { 
            get { return m_seqState;}
        }
        
        /// <summary>
        /// Child deletion sequence created in SeqDelObjects. SeqWaitDelObjects dereferences it, so
        /// it has to exist before that state is reached.
        /// </summary>
        private Sequence_ObjectsDel m_seqCptDel = null;

        /// <summary>
        /// Reply target for SendResult. It starts as a copy of the incoming command, and its Key
        /// and Vals are replaced by the deletion key and m_vals once the child is created.
        /// </summary>
        private SequenceCommandInfo         m_replyCmdInfo = null;
        /// <summary>
        /// One dictionary per group to delete. It is filled only by CanExecSequence and passed to
        /// the child as its Vals.
        /// </summary>
        private List<Dictionary<string, object>>  m_vals          = new List<Dictionary<string, object>>();

        public Sequence_UserDefinedGroupsUnpack(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor) {
            m_replyCmdInfo = cmdInfo.Copy();
        }

        ~Sequence_UserDefinedGroupsUnpack() {
        }

        /// <summary>
        /// Fails when the view is missing or no selected object qualifies. An object qualifies only
        /// if it is non-null, deletable and a DeviceGroup, and each one adds its id, label,
        /// directory path, sheet id and the object itself.
        /// </summary>
        protected override bool CanExecSequence() {
            if (!Key.ContainsKey("view")) return false;
            DesignerDrawView drawView = Key["view"] as DesignerDrawView;
            if (drawView == null) return false;
            foreach (Northwoods.Go.GoObject obj in (drawView.Selection as Northwoods.Go.GoCollection)) {
                Dictionary<string, object> val = new Dictionary<string, object> { };
                if (obj != null && obj.CanDelete() && obj is Designer.Diagram.DeviceGroup) {
                    Designer.Diagram.DeviceGroup grp = obj as Designer.Diagram.DeviceGroup;
                    val.Add("object_type", "user_defined_group");
                    val.Add("udgroup_uniq_id", grp.GroupUID);
                    val.Add("udgroup_label", grp.GroupLabel);
                    val.Add("object_dir_path", grp.DirectoryPath);
                    val.Add("sheet_uniq_id", drawView.UniqueID);
                    val.Add("obj", obj);
                    m_vals.Add(val);
                }
            }
            if (0 >= m_vals.Count)  { return false; }

            return true;
        }

        /// <summary>
        /// Success is sent with progress 100 only on the cycle where the state reaches INIT. Any
        /// false from a state handler sends failure at once.
        /// </summary>
        protected override void Cycle() {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
                } else {
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals);
                }
            }
            base.Cycle();
        }

        protected override void Timeout() {
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals);
        }

        private bool ExecSequence() {
            bool ret = true;

            switch (m_seqState) {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:
                    ret = SeqWaitDelObjects();
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        private bool SeqStart() {
            return SeqDelObjects();
        }
        /// <summary>
        /// The child's command is a copy of SeqCmd with an empty Cmd and a key holding only the
        /// sheet id, and this sequence is passed as its parent.
        /// </summary>
        private bool SeqDelObjects() {
            if (!Key.ContainsKey("view")) { return false; }
            DesignerDrawView drawView = Key["view"] as DesignerDrawView;
            if (drawView == null) { return false; }

            bool ret = true;

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", drawView.UniqueID);

            SequenceCommandInfo cmdInfo = SeqCmd.Copy();
            cmdInfo.Cmd = String.Empty;
            cmdInfo.Key = key;
            cmdInfo.Vals = m_vals;
            m_seqCptDel = new Sequence_ObjectsDel(cmdInfo, this);
            if (m_seqCptDel == null) { ret = false; }

            if (ret) {
                m_replyCmdInfo.Key.Clear();
                m_replyCmdInfo.Key = key;
                m_replyCmdInfo.Vals.Clear();
                m_replyCmdInfo.Vals = m_vals;
            }
            if (ret) {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }
            return ret;
        }
        /// <summary>
        /// While the child runs, everything queued for this sequence is drained and pushed to the
        /// child so it sees its replies. Once the child stops, only a child that ended in its INIT
        /// state counts as success.
        /// </summary>
        private bool SeqWaitDelObjects() {
            bool ret = true;
            if (m_seqCptDel.ExecState == EXEC_STATE.EXEC_STATE_RUN) {
                List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref cmdInfos);
                foreach (SequenceCommandInfo cmdInfo in cmdInfos) {
                    m_seqCptDel.PushReceiveInfo(cmdInfo);
                }

            } else if (m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT) {
                ret = false;

            } else {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }
        /// <summary>
        /// Progress is 100 / SEQ_STATE_NUM times the state's value: entering
        /// WAIT_SEQEND_DEL_OBJECTS (2) gives 100 / 3 * 2 = 66.67, truncated to 66. INIT sends no
        /// progress because Cycle sends the final result.
        /// </summary>
        private bool NextState(SEQ_STATE seqState) {
            bool ret = true;

            m_seqState = seqState;
            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
                float progress = (100f / (UInt32)SEQ_STATE.SEQ_STATE_NUM) * (UInt32)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }
            return ret;
        }
    }
}
