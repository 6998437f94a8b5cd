/*
 * Cuts a selection of diagram objects by running two child sequences one after the other inside a
 * single document transaction: first an object copy, then an object delete. The parent first
 * checks the editor state and user block protection. It opens the transaction and then waits,
 * cycle by cycle, for each child to stop running, passing every reply it receives to whichever
 * child is active. A child that stops in any state other than INIT fails the cut. When the
 * sequence ends, whether it succeeded or failed, the transaction is finished in Cycle.
 */
using Designer.UI;
using Designer.Core;
using Designer.Memory;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Designer.Sequence
{
    internal class Sequence_ObjectCut : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,     // 초기화
            SEQ_STATE_START,        // 시작

            SEQ_STATE_WAIT_END_CPT_COPY,   // cpt 복사

            SEQ_STATE_WAIT_END_CPT_DELETE,   // cpt 삭제

            SEQ_STATE_NUM
        }

        /// <summary>
        /// The child sequences are created with this sequence as their parent, and their SeqState
        /// values are read back to judge success.
        /// </summary>
        private Sequence_ObjectCopy m_seqCptCopy;
        private Sequence_ObjectDelete m_seqCptDelete;

        
        /// <summary>
        /// Starts at SEQ_STATE_START so the first Cycle runs SeqStart; INIT marks a finished cut.
        /// </summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;   // Sequence 상태값

        /// <summary>
        /// 컴포넌트 오브젝트 잘라내기 Sequence 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="info">Command Message를 구성하는 Dictionary 정보</param>
        /// <param name="waitCursor">UI의 Waiting Cursor 사용 여부</param>
        public Sequence_ObjectCut(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base(CommandKey.cmd_ObjectCut, info, ReplyKey.rep_ObjectCut, db, seq, waitCursor, 60000)
        {

        }

        /// <summary>
        /// Object Cut Sequence 클래스의 소멸자
        /// </summary>
        ~Sequence_ObjectCut()
        {
        }

        /// <summary>
        /// Sequence의 한 스텝을 실행합니다.
        /// </summary>
        protected override void Cycle()
        {
            // As in the copy sequence, success is sent only once the state is back at INIT, and
            // any failed step sends FAIL at 0 percent.
            EXEC_STATE state = ExecState;       ///< Sequence 상태값

            if (state == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence() == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult((uint)ErrorCode.NOERROR, Info, 100, "");
                    }
                }
                else
                {
                    SendResult((uint)ErrorCode.FAIL, Info, 0, "");
                }
            }

            // This closes the transaction opened in SeqStart once the sequence has ended, whether
            // by success, failure or timeout, as long as Info holds a devUID.
            if (ExecState == EXEC_STATE.EXEC_STATE_END && Info.ContainsKey("devUID"))
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());

                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                doc.FinishTransaction("");
            }

            base.Cycle()          ;
        }

        /// <summary>
        /// Sequence의 제한시간 타임아웃시 처리 함수
        /// </summary>
        protected override void Timeout()
        {
            SendResult((uint)ErrorCode.FAIL, Info, 0, "");
        }

        private bool ExecSequence()
        {
            bool result = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CPT_COPY:
                    result = SeqWaitEndCptCopy();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CPT_DELETE:
                    result = SeqWaitEndCptDelete();
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        private bool SeqStart()
        {
            bool result = true;

            if (!Info.ContainsKey("devUID") || !Info.ContainsKey("list"))
            {
                result = false;
            }

            if (result == true && CanCut() == false)
            {
                result = false;
            }

            if (result == true)
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                // The transaction is opened before the copy child is created, so both the copy and
                // the delete happen before FinishTransaction runs.
                doc.StartTransaction();

                // The child shares this sequence's Info dictionary, so it copies exactly the
                // selection being cut.
                m_seqCptCopy = new Sequence_ObjectCopy(Info, LocalDB, this);

                if (m_seqCptCopy == null)
                {
                    result = false;
                }
            }

            if (result == true)
            {
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CPT_COPY);
            }

            return result;
        }

        private bool SeqWaitEndCptCopy()
        {
            bool result = true;

            // While the child runs, every reply this sequence receives is passed on to the child,
            // because the child's own waiting steps read from its receive list.
            if (m_seqCptCopy.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> receiveList = new List<SequenceCommand>();
                PopReceiveInfoList(ref receiveList);

                foreach (SequenceCommand receiveInfo in receiveList)
                {
                    m_seqCptCopy.PushReceiveInfo(receiveInfo);
                }
            }
            else if (m_seqCptCopy.SeqState != Sequence_ObjectCopy.SEQ_STATE.SEQ_STATE_INIT)
            {
                result = false;
            }
            else
            {
                if (result == true)
                {
                    List<object> list = Info["list"] as List<object>;
                    Guid devUID = Guid.Parse(Info["devUID"].ToString());

                    DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                    // The selection list is passed by reference, along with the document, before
                    // the delete request is built; the delete receives whatever list this call
                    // leaves behind.
                    Utility.SlotObjectToPairAndMY4AEC(ref list, doc);

                    Dictionary<string, object> curInfo = new Dictionary<string, object>();
                    // The devUID is written back in brace ("B") form for the new request
                    // dictionary handed to the delete child.
                    curInfo.Add("devUID", devUID.ToString("B"));
                    curInfo.Add("list", list);

                    m_seqCptDelete = new Sequence_ObjectDelete(curInfo, LocalDB, this);

                    if (m_seqCptDelete == null)
                    {
                        result = false;
                    }
                }

                if (result == true)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CPT_DELETE);
                }
            }

            return result;
        }

        private bool SeqWaitEndCptDelete()
        {
            bool result = true;

            // The same forwarding and success check as the copy wait, this time applied to the
            // delete child.
            if (m_seqCptDelete.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> receiveList = new List<SequenceCommand>();
                PopReceiveInfoList(ref receiveList);

                foreach (SequenceCommand receiveInfo in receiveList)
                {
                    m_seqCptDelete.PushReceiveInfo(receiveInfo);
                }
            }
            else if (m_seqCptDelete.SeqState != Sequence_ObjectDelete.SEQ_STATE.SEQ_STATE_INIT)
            {
                result = false;
            }
            else
            {
                // Both children finished, so returning to INIT lets Cycle report success.
                result = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return result;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            bool result = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // 진행의 몇퍼센트 진행되었는지에 대한 정보도 넣어줍니다
                // 상태의 갯수를 나눠 몇퍼센트 되었는지에 대한 정보도 넣어줍니다
                float seqRatio = (100 / (int)SEQ_STATE.SEQ_STATE_NUM);
                float percent = seqRatio * (int)seqState;
                SendResult((uint)ErrorCode.ONGOING, Info, (int)percent);
            }

            return result;
        }

        /// <summary>
        /// 잘라내기할 수 있는 상황인지 체크합니다
        /// </summary>
        private bool CanCut()
        {
            // The checks run in order: an open setup dialog, then an online system, then user
            // block protection. The first one that fails shows its warning and ends the check.
            if (Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application) == true)
            {
                ShowMessageBox(Properties.Resources.MTXEDITOR_DLG_SHOW, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return false;
            }
            else if (Utility.isOnlineSystem(LocalDB) == true)
            {
                ShowMessageBox(Properties.Resources.MTXEDITOR_ONLINE, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            List<object> list = Info["list"] as List<object>;

            // Protection is checked on each object itself and on its direct parent only. The
            // message used here is the delete warning, because cutting removes the originals.
            foreach (GoObject copyObj in list)
            {
                if (copyObj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode curNode = copyObj as DiagramUserBlockNode;

                    if (curNode.Protect == true)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_DELETE, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else if (copyObj.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode parentNode = copyObj.Parent as DiagramUserBlockNode;

                    if (parentNode.Protect == true)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_DELETE, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
