/*
 * Drives one sequence as a state machine that advances on repeated Cycle calls: SeqStart reads
 * devUID, addObjects and delObjects from Info, turns only the DiagramNode items into component
 * entries, and sends an add request and then a delete request. Each request is followed by a wait
 * state that polls for the matching reply and moves on when it arrives. NextState is the single
 * place the state changes, and it also reports intermediate progress. Cycle reports failure when a
 * step returns false, and completion once the state is back at SEQ_STATE_INIT.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Designer.UI;
using Northwoods.Go;

namespace Designer.Sequence
{
    /// <summary>
    /// 撤销重复操作
    /// </summary>
    class Sequence_UndoRedo : Sequence
    {
        #region 枚举定义
        /// <summary>
        /// 序列状态
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,         //数据检查

            SEQ_STATE_WAIT_ADD_CPTS,    //添加构件        
            SEQ_STATE_WAIT_DEL_CPTS,    //删除构件

            SEQ_STATE_NUM
        };
        #endregion

        #region 成员变量
        /// <summary>
        /// Starts at SEQ_STATE_INIT, the enum's zero default, and is changed only through
        /// NextState; ExecSequence dispatches on it.
        /// </summary>
        private SEQ_STATE m_seqState;
        /// <summary>
        /// 获取序列状态
        /// </summary>
        public SEQ_STATE SeqState
        {
            get
            {
                return m_seqState;
            }
        }
        #endregion

        #region 构造析构
        public Sequence_UndoRedo(Dictionary<string, object> info, Designer.Memory.LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_UndoRedo", info, "rep_UndoRedo", db, seq, waitCursor, 60000)
		{
			
		}

        /// <summary>
        /// 析构
        /// </summary>
        ~Sequence_UndoRedo()
        {

        }
        #endregion

        #region 流程逻辑
        protected override void Cycle()
		{
			// Work is done only while the base execution state is RUN; in any other state a cycle
			// does nothing.
			EXEC_STATE stateTemp = ExecState;
			if (stateTemp == EXEC_STATE.EXEC_STATE_RUN)
			{
				if (!ExecSequence()) //序列执行出错
                {
                    // Failure is reported with progress 0 and the same result value that Timeout
                    // sends.
                    SendResult(2147483648u, Info, 0, "");
                    return;
                }

                // The state is back at INIT only after the final reply succeeded, or when there
                // was nothing to add or delete, so 100 is sent then; wait states report their
                // progress from NextState instead.
                if (SeqState == SEQ_STATE.SEQ_STATE_INIT)
                {
                    SendResult(0u, Info, 100, "");
                }
			}
		}

        protected override void Timeout()
        {
            SendResult(2147483648u, Info, 0, "");
        }

        /// <summary>
        /// 序列执行
        /// </summary>
        /// <returns>true/false</returns>
        bool ExecSequence()
        {
            bool execRes = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_INIT:
                    {
                        execRes = SeqStart();
                    }
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_CPTS:
                    {
                        execRes = SeqWaitAddCpts();
                    }
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_CPTS:
                    {
                        execRes = SeqWaitDelCpts();
                    }
                    break;
                default:
                    {
                        // SEQ_STATE_NUM and any other unlisted value fail the sequence.
                        execRes = false;
                    }
                    break;
            }

            return execRes;
        }

        bool SeqStart()
        {
            // All three keys are required; if any is missing the sequence fails before any request
            // is sent.
            if (!Info.ContainsKey("devUID") || !Info.ContainsKey("addObjects") || !Info.ContainsKey("delObjects"))
            {
                return false;
            }

            //区分节点与连线 只对节点新建删除
            List<object> diagramObjectsAdd = Info["addObjects"] as List<object>;
            List<object> addCpt = new List<object>();
            // The foreach casts every element to GoObject, and only DiagramNode items are kept, so
            // links are skipped; node No 7, for example, gives prmAddr "512/7".
            foreach (GoObject objTemp in diagramObjectsAdd)
            {
                if (objTemp is DiagramNode)
                {
                    DiagramNode node = objTemp as DiagramNode;
                    Dictionary<string, object> cpt = new Dictionary<string, object>();
                    cpt.Add("cptUID", node.UID.ToString("B"));
                    string meterAddr = string.Format("512/{0}", node.No);
                    cpt.Add("prmAddr", meterAddr);
                    cpt.Add("cptName", node.Name);
                    addCpt.Add(cpt);
                }
            }
            // Adds go first; when there are nodes to add, deletes are sent later from
            // SeqWaitAddCpts once the add reply succeeds.
            if (addCpt.Count != 0)  //存在节点新建的情况
            {
                Dictionary<string, object> command = new Dictionary<string, object>();
                command.Add("devUID", Info["devUID"]);
                command.Add("list", addCpt);
                bool sendRes = Designer.Core.ConnecterInterface.add("cmd_Cpts", command);
                if (sendRes)
                {
                    return NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_CPTS);
                }
            }
            else  //无节点需要新建 继续判断是否需要删除节点
            {
                List<object> diagramObjectsDel = Info["delObjects"] as List<object>;
                List<object> delCpt = new List<object>();
                foreach (GoObject objTemp in diagramObjectsDel)
                {
                    if (objTemp is DiagramNode)
                    {
                        DiagramNode node = objTemp as DiagramNode;
                        Dictionary<string, object> cpt = new Dictionary<string, object>();
                        cpt.Add("cptUID", node.UID.ToString("B"));
                        string meterAddr = string.Format("512/{0}", node.No);
                        cpt.Add("prmAddr", meterAddr);
                        // Delete entries carry only cptUID and prmAddr, without cptName.
                        delCpt.Add(cpt);
                    }
                }
                if (delCpt.Count != 0)  //存在节点删除的情况
                {
                    Dictionary<string, object> command = new Dictionary<string, object>();
                    command.Add("devUID", Info["devUID"]);
                    command.Add("list", delCpt);
                    bool sendRes = Designer.Core.ConnecterInterface.del("cmd_Cpts", command);
                    if (sendRes)
                    {
                        return NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CPTS);
                    }
                }
                else
                {
                    // With nothing to add or delete the state returns to INIT, so Cycle sends 100
                    // on this same cycle.
                    return NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            // Reached only when the add or delete send returned false.
            return false;
        }

        bool SeqWaitAddCpts()
        {
            bool execRes = true;
            List<SequenceCommand> seqCmdList = new List<SequenceCommand>();
            PopReceiveInfoList(ref seqCmdList);
            // No reply yet: the state is unchanged and true is returned, so the next cycle polls
            // again.
            if (seqCmdList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand seqCmdTemp in seqCmdList)
            {
                // Replies with any other key are skipped.
                if (seqCmdTemp.Key != "rep_AddCpts")
                {
                    continue;
                }
                // bool.Parse throws FormatException unless the text is "true" or "false" (any
                // case); once a failure is seen, execRes stays false for the rest of this batch.
                if (!bool.Parse(seqCmdTemp.Info["result"].ToString()))  //添加节点失败
                {
                    execRes = false;
                }
                if (execRes)  
                {
                    // Builds the same delete list as SeqStart, so deletes are sent only after the
                    // adds were confirmed.
                    List<object> diagramObjectsDel = Info["delObjects"] as List<object>;
                    List<object> delCpt = new List<object>();
                    foreach (GoObject objTemp in diagramObjectsDel)
                    {
                        if (objTemp is DiagramNode)
                        {
                            DiagramNode node = objTemp as DiagramNode;
                            Dictionary<string, object> cpt = new Dictionary<string, object>();
                            cpt.Add("cptUID", node.UID.ToString("B"));
                            string meterAddr = string.Format("512/{0}", node.No);
                            cpt.Add("prmAddr", meterAddr);
                            delCpt.Add(cpt);
                        }
                    }
                    if (delCpt.Count != 0)  //存在节点删除的情况
                    {
                        Dictionary<string, object> command = new Dictionary<string, object>();
                        command.Add("devUID", Info["devUID"]);
                        command.Add("list", delCpt);
                        // A failed send leaves execRes false, and the sequence fails.
                        execRes = Designer.Core.ConnecterInterface.del("cmd_Cpts", command);
                        if (execRes)
                        {
                            execRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CPTS);
                        }
                    }
                    else
                    {
                        execRes = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return execRes;
        }
        bool SeqWaitDelCpts()
        {
            bool execRes = true;
            List<SequenceCommand> seqCmdList = new List<SequenceCommand>();
            PopReceiveInfoList(ref seqCmdList);
            if (seqCmdList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand seqCmdTemp in seqCmdList)
            {
                if (seqCmdTemp.Key != "rep_DelCpts")
                {
                    continue;
                }
                // A false result fails the sequence and keeps the state at WAIT_DEL_CPTS.
                if (!bool.Parse(seqCmdTemp.Info["result"].ToString()))  //删除节点失败
                {
                    execRes = false;
                }
                if (execRes)
                {
                    // Returning to INIT is what makes Cycle send the final 100.
                    execRes = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return execRes;
        }


        // 下一个状态
        bool NextState(SEQ_STATE seqState)
        {
            bool bRet = true;
            m_seqState = seqState;
            // NextStep is called after the state is stored and before progress is reported.
            NextStep();

            // 注意：最后一个状态不是完成，不这样提示的话，会中断或者进度条满了
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float stateProc = 33.333332f;
                float procTemp = stateProc * (int)seqState;
                SendResult(1u, Info, (int)procTemp, "");
            }

            // Always true, so a caller's result follows the send result that led here.
            return bRet;
        }
        #endregion
    }
}
