/*
 * Copies a selection of diagram objects for one controller as a step-by-step state machine that
 * the base sequence drives through repeated Cycle calls. It first checks that the selection may be
 * copied. If any component belongs to the paging category, it asks for the device's zone group
 * names. It then asks for the stored values of every component node and attaches a temporary
 * CopyInfo to each object. Finally it hands all objects to the controller's diagram view to copy
 * and clears the temporary CopyInfo again. Progress, success and failure are reported through
 * SendResult, and returning to SEQ_STATE_INIT marks a finished copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Core;
using Designer.UI;
using Designer.Memory;

namespace Designer.Sequence
{
    internal class Sequence_ObjectCopy : Sequence
    {
        

        /// <summary>
        /// A parent sequence reads this after the copy has stopped running: SEQ_STATE_INIT means
        /// the copy finished, and any other value means it stopped partway.
        /// </summary>
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /// <summary>
        /// SEQ_STATE_INIT is both the reset value and the finished marker, and SEQ_STATE_NUM is
        /// only the state count used by NextState to work out percentages.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,             // 초기화
            SEQ_STATE_START,                // 시작
            SEQ_STATE_WAIT_GET_ZONE_GROUPS, // 존그룹 리스트 가져오기
            SEQ_STATE_WAIT_GET_CPT_VAL,     // 컴포넌트 블록 정보 가져오기

            SEQ_STATE_NUM
        }
        /// <summary>
        /// Starts at SEQ_STATE_START rather than INIT, so the first Cycle runs SeqStart instead of
        /// reporting success straight away.
        /// </summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;   // Sequence 상태값

        /// <summary>
        /// Holds every object from Info["list"] gathered in SeqGetCptVal; the same collection is
        /// copied by CopyObjects and then swept by ClearCopyInfo.
        /// </summary>
        private GoCollection m_copyObjects = null;
        /// <summary>
        /// Zone group names ordered by each reply item's "no". The list stays empty when no paging
        /// component is selected, yet it is still encoded into each node's CopyInfo.
        /// </summary>
        private List<string> m_zoneGroupStrs = null;

        /// <summary>
        /// Component Object Copy Sequence 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="info">Command Message를 구성하는 Dictionary 정보</param>
        /// <param name="waitCursor">UI의 Waiting Cursor 사용 여부</param>
        public Sequence_ObjectCopy(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base(CommandKey.cmd_ObjectCopy, info, ReplyKey.rep_ObjectCopy, db, seq, waitCursor, 60000)
        {
            m_copyObjects = new GoCollection();
            m_zoneGroupStrs = new List<string>();
        }

        /// <summary>
        /// Object Copy Sequence 클래스의 소멸자
        /// </summary>
        ~Sequence_ObjectCopy()
        {

        }

        /// <summary>
        /// Sequence의 한 스텝을 실행합니다.
        /// </summary>
        protected override void Cycle()
        {
            // Steps run only while the base reports RUN. Success is sent at 100 percent only once
            // a step has brought the state back to INIT, and any step returning false sends FAIL
            // at 0 percent.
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

            // Called on every cycle, whatever the step's outcome, so the base sequence keeps its
            // own bookkeeping going.
            base.Cycle();
        }

        /// <summary>
        /// Sequence의 제한시간 타임아웃시 처리 함수
        /// </summary>
        protected override void Timeout()
        {
            // A timeout is reported the same way as a failed step.
            SendResult((uint)ErrorCode.FAIL, Info, 0, "");
        }

        private bool ExecSequence()
        {
            bool result = true;

            // INIT and any state without a handler make the step fail.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_ZONE_GROUPS:
                    result = SeqWaitGetZoneGroups();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL:
                    result = SeqWaitGetCptVal();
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

            // Both keys are read later by index without checks, so a missing key must stop the
            // sequence here.
            if (!Info.ContainsKey("devUID") || !Info.ContainsKey("list"))
            {
                result = false;
            }

            if (result == true)
            {
                // CanCopy shows its own warning, so only the false result is passed on.
                result = CanCopy();
            }

            if (result == true)
            {
                // Zone group names are fetched only when the selection contains a paging
                // component; otherwise the flow goes straight to the value request.
                bool isContainPagingComponent = isPagingComponent();
                if (isContainPagingComponent == true)
                {
                    // Zone Component가 포함되면 존 그룹 문자열을 가져오고 복사 초기화
                    result = SeqGetZoneGroups();
                }
                else
                {
                    result = SeqGetCptVal();
                }
            }

            return result;
        }

        private bool SeqGetZoneGroups()
        {
            bool result = true;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("devUID", Info["devUID"]);
            // Only sends the request. The reply is picked up later from the receive list by
            // SeqWaitGetZoneGroups.
            result = ConnecterInterface.get(CommandKey.cmd_ZoneGroup, ref param);
            
            if (result == true)
            {
                result = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_ZONE_GROUPS);
            }

            return result;
        }

        private bool SeqWaitGetZoneGroups()
        {
            bool result = true;

            List<SequenceCommand> receiveList = new List<SequenceCommand>();
            PopReceiveInfoList(ref receiveList);
            // No reply has arrived yet; returning true keeps the current state, so the next Cycle
            // polls again.
            if (receiveList.Count == 0)
            {
                return true;
            }
             
            foreach (SequenceCommand receiveInfo in receiveList)
            {
                if (receiveInfo.Key != ReplyKey.rep_GetZoneGroups)  // 잘못된 패킷입니다. 무시하고 계속 반복합니다.
                {
                    continue;
                }

                // A reply reporting failure sets result to false, which also skips every later
                // reply in this batch.
                if (bool.Parse(receiveInfo.Info["result"].ToString()) == false)
                {
                    result = false;
                }

                if (result == true)
                {
                    List<object> list = receiveInfo.Info["list"] as List<object>;

                    foreach (object itemObj in list)
                    {
                        Dictionary<string, object> item = itemObj as Dictionary<string, object>;

                        int no = int.Parse(item["no"].ToString());
                        string name = item["name"].ToString();

						// Inserting past the end would be out of range, so an index beyond the
						// list is clamped to an append. For example, with two names stored and no
						// = 5, the name goes in at index 2; with no = 1, it is inserted at 1 and
						// later names shift down.
						if(m_zoneGroupStrs.Count < no) {
							no = m_zoneGroupStrs.Count;
						}

						m_zoneGroupStrs.Insert(no, name);
                    }

                    // 존 그룹 리스트를 얻어왔으니 CPT 정보를 가져옵니다
                    result = SeqGetCptVal();
                }
            }

            return result;
        }

        private bool SeqGetCptVal()
        {
            bool result = true;

            // Every entry is cast to GoObject by the loop below, so the list is expected to hold
            // only diagram objects.
            List<object> list = Info["list"] as List<object>;
            List<object> cptValueList = new List<object>();

            // Only DiagramNode entries go into the value request, addressed by UID, "512/" plus
            // the node number, and name. Text, user block, IO block and snake nodes get a CopyInfo
            // built from their own UID. A link gets an empty CopyInfo.
            foreach (GoObject copyObj in list)
            {
                if (copyObj is DiagramNode)
                {
                    DiagramNode node = copyObj as DiagramNode;
                    Dictionary<string, object> cptVal = new Dictionary<string, object>();
                    cptVal.Add("cptUID", node.UID.ToString("B"));
                    cptVal.Add("prmAddr", "512/" + node.No);
                    cptVal.Add("cptName", node.Name);
                    cptValueList.Add(cptVal);
                }
                else if (copyObj is DiagramTextNode)
                {
                    DiagramTextNode textNode = copyObj as DiagramTextNode;
                    textNode.CopyInfo = new DiagramTextNode.DiagramTextNodeCopyInfo(textNode.UID);
                }
                else if (copyObj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode userNode = copyObj as DiagramUserBlockNode;
                    userNode.CopyInfo = new DiagramUserBlockNodeCopyInfo(userNode.UID);
                }
                else if (copyObj is DiagramIOBlockNode)
                {
                    DiagramIOBlockNode ioNode = copyObj as DiagramIOBlockNode;
                    ioNode.CopyInfo = new DiagramIOBlockNodeCopyInfo(ioNode.UID);
                }
                else if (copyObj is DiagramSnakeNode)
                {
                    DiagramSnakeNode snakeNode = copyObj as DiagramSnakeNode;
                    snakeNode.CopyInfo = new DiagramSnakeNodeCopyInfo(snakeNode.UID);
                }
                else if (copyObj is DiagramLink)
                {
                    DiagramLink link = copyObj as DiagramLink;
                    link.CopyInfo = new DiagramLinkCopyInfo();
                }

                // 복사하기 위해 별도로 리스트에 담아둡니다
                m_copyObjects.Add(copyObj);
            }

            // The server is queried only when at least one component node is selected.
            if (cptValueList.Count != 0)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("devUID", Info["devUID"]);
                param.Add("list", cptValueList);
                result = ConnecterInterface.get(CommandKey.cmd_CptVals, ref param);

                if (result == true)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL);
                }
            }
            else
            {
                // CPT 정보를 가져올 필요가 없을경우 1프레임 기다렸다가 바로 복사 처리를 합니다

                base.Cycle();
                result = CopyObjects();

                if (result == true)
                {
                    // CopyInfo is cleared only after a successful copy; if CopyObjects fails, the
                    // temporary data stays on the objects.
                    result = ClearCopyInfo();
                }

                if (result == true)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return result;
        }

        private bool SeqWaitGetCptVal()
        {
            bool result = true;

            List<SequenceCommand> receiveList = new List<SequenceCommand>();
            
            PopReceiveInfoList(ref receiveList);
            if (receiveList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand receiveInfo in receiveList)
            {
                if (receiveInfo.Key != ReplyKey.rep_GetCptVals)  // 잘못된 패킷입니다. 무시하고 계속 반복합니다.
                {
                    continue;
                }

                if (bool.Parse(receiveInfo.Info["result"].ToString()) == false)
                {
                    result = false;
                }

                if (result == true)
                {
                    string devUID = receiveInfo.Info["devUID"].ToString();
                    List<object> list = receiveInfo.Info["list"] as List<object>;
                    
                    // Each component node takes the first reply item whose cptUID parses to its
                    // own UID. That item's hex value string and the encoded zone groups become its
                    // CopyInfo before the copy runs.
                    foreach (GoObject copyObj in m_copyObjects)
                    {
                        if (copyObj is DiagramNode)
                        {
                            DiagramNode node = copyObj as DiagramNode;

                            foreach (object itemObj in list)
                            {
                                Dictionary<string, object> item = itemObj as Dictionary<string, object>;
                            
                                string cptUIDStr    = item["cptUID"].ToString();
                                string valueHexStr  = item["data"].ToString();
                                // The whole zone group list is encoded into one Base64 string
                                // through Utility, and the same string goes to every node.
                                string zoneGroupStr = Utility.ConvertStringListToBase64String(m_zoneGroupStrs);
                                
                                if (node.UID == Guid.Parse(cptUIDStr))
                                {
                                    node.CopyInfo = new DiagramNodeCopyInfo(Guid.Parse(cptUIDStr), null, valueHexStr, zoneGroupStr);
                                    break;
                                }
                            }
                        }
                    }

                    // 복사 처리를 합니다
                    result = CopyObjects();

                    if (result == true)
                    {
                        result = ClearCopyInfo();
                    }

                    if (result == true)
                    {
                        result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 컴포넌트 오브젝트들을 복사한다
        /// </summary>
        private bool CopyObjects()
        {
            bool result = true;
            string devUID = Info["devUID"].ToString();
            // The view is looked up by the request's devUID; if there is no view for that device,
            // the copy fails without touching any object.
            DiagramView view = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));

            if (view != null)
            {
                // All gathered objects are copied in one call, with their temporary CopyInfo still
                // attached.
                view.BaseEditCopy(m_copyObjects);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 복사할 수 있는 상황인지 체크합니다
        /// </summary>
        private bool CanCopy()
        {
            bool result = true;
            List<object> list = Info["list"] as List<object>;

            // Copying is refused when a selected object is a protected user block or sits directly
            // inside one. The first match shows a warning and stops the check.
            foreach (GoObject copyObj in list)
            {
                if (copyObj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode curNode = copyObj as DiagramUserBlockNode;

                    if (curNode.Protect == true)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_COPY, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else if (copyObj.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode parentNode = copyObj.Parent as DiagramUserBlockNode;

                    if (parentNode.Protect == true)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_COPY, ConstData.TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Paging Component를 포함하고 있는 지 체크합니다
        /// </summary>
        private bool isPagingComponent()
        {
            bool result = false;

            List<object> list = Info["list"] as List<object>;

            foreach (GoObject copyObj in list)
            {
                if (copyObj is DiagramNode)
                {
                    DiagramNode node = copyObj as DiagramNode;
                    // The category GUID is formatted in brace form and upper-cased so it can be
                    // compared as text with CATEGORY_PAGING.
                    string cptID = node.Category.ID.ToString("B").ToUpper();
                    if (cptID == ConstData.CATEGORY_PAGING)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 임시로 만들어둔 복사용 정보들을 삭제합니다
        /// </summary>
        private bool ClearCopyInfo()
        {
            bool result = true;

            // The DiagramNode check stands apart from the else-if chain, so its CopyInfo is
            // cleared even if the object also matches one of the later types.
            foreach (GoObject copyObj in m_copyObjects)
            {
                if (copyObj is DiagramNode)
                {
                    DiagramNode node = copyObj as DiagramNode;
                    node.CopyInfo = null;
                }

                if (copyObj is DiagramTextNode)
                {
                    DiagramTextNode node = copyObj as DiagramTextNode;
                    node.CopyInfo = null;
                }
                else if (copyObj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = copyObj as DiagramUserBlockNode;
                    node.CopyInfo = null;
                }
                else if (copyObj is DiagramIOBlockNode)
                {
                    DiagramIOBlockNode node = copyObj as DiagramIOBlockNode;
                    node.CopyInfo = null;
                }
                else if (copyObj is DiagramSnakeNode)
                {
                    DiagramSnakeNode node = copyObj as DiagramSnakeNode;
                    node.CopyInfo = null;
                }
                else if (copyObj is DiagramLink)
                {
                    DiagramLink node = copyObj as DiagramLink;
                    node.CopyInfo = null;
                }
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
                // Integer division gives 100 / 4 = 25 before the conversion to float, so
                // WAIT_GET_ZONE_GROUPS (2) reports 50 percent and WAIT_GET_CPT_VAL (3) reports 75.
                // INIT sends nothing here because Cycle reports completion itself.
                float seqRatio = (100 / (int)SEQ_STATE.SEQ_STATE_NUM);
                float percent = seqRatio * (int)seqState;
                SendResult((uint)ErrorCode.ONGOING, Info, (int)percent);
            }
            return result;
        }
    }
}
