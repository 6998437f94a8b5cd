/*
 * Adds a list of components to a controller device by sending the Info "list" to the connector and
 * waiting for a "rep_AddCpts" reply, as a state machine that the base Sequence advances through
 * Cycle. SeqStart checks the keys and, outside undo/redo, opens a diagram transaction. SeqAddCpts
 * then sends the add and moves to the wait step, and SeqWaitAddCpts moves to INIT on a successful
 * reply. At END, Cycle raises the diagram change if the step reached INIT and then finishes the
 * transaction.
 */
using System;
using System.Collections.Generic;

using static Designer.Utility;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using System.Drawing;

namespace Designer.Sequence
{
    class Sequence_ComponentsAdd : Sequence
    {
        #region enum

        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,         //  初期化　　　　　　：コマンド受信〜
            SEQ_STATE_START,            //  SEQ開始　　　　　 ：コマンド送信     
            SEQ_STATE_WAIT_ADD_CPTS,    //  応答待ち　         ：送信〜sepWaitUpdate

            SEQ_STATE_NUM
        }
        #endregion
        #region property

        /// <summary>
        ///  SEQ_STATE 
        /// </summary>
        public SEQ_STATE SeqState { get { return m_seqState; } }

        #endregion

        #region private member

        /// <summary>
        /// Starts at START so the first RUN cycle sends the add; INIT marks completion.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        
        #endregion

        /// <summary>
        /// Info must carry "devUID" and "list" (a List&lt;object&gt; of dictionaries); "undoredo"
        /// marks a replay that skips both the transaction and the change event.
        /// </summary>
        public Sequence_ComponentsAdd(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            :base("cmd_ComponentsAdd",
                info,
                "rep_ComponentsAdd",
                db,
                seq,
                waitCursor,
                60000)
        {
        }
        ~Sequence_ComponentsAdd()
        {
        }

        protected override void Cycle()
        {
            // While running, advances one step; false reports an error at 0, and reaching INIT
            // reports success at 100.
            EXEC_STATE execState = ExecState;
            if (execState == EXEC_STATE.EXEC_STATE_RUN)
            {
                bool exec = ExecSequence();
                if (exec == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(RESULT.RESULT_NOERR, Info, 100);
                    }
                }
                else
                {
                    SendResult(RESULT.RESULT_ERR, Info, 0);
                }
            }
            if (ExecState == EXEC_STATE.EXEC_STATE_END)
            {
                // Mirrors the transaction opened in SeqStart: only with "devUID" and without
                // "undoredo". On success the changed event is raised before the transaction is
                // finished so it falls inside it.
                if (Info.ContainsKey("devUID") == true && Info.ContainsKey("undoredo") == false)
                {
                    // The transaction is finished even when the step never reached INIT; only the
                    // change event depends on success, unlike the delete sequence, which aborts.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        RaiseChanged();
                    }

                    Guid devUID = Guid.Parse(Info["devUID"].ToString());
                    DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                    doc.FinishTransaction("");
                }
            }

            base.Cycle();
        }
        protected override void Timeout()
        {
            //  応答でない場合
            SendResult(RESULT.RESULT_ERR, Info, 0);
        }

        private bool ExecSequence()
        {
            bool exec = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:          //  SEQ開始　　　　　 ：コマンド送信    
                    exec = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_CPTS:  //  応答待ち　         ：送信〜sepWaitUpdate
                    exec = SeqWaitAddCpts();
                    break;
                default:
                    exec = false;
                    break;
            }
            return exec;
        }

        /// <summary>
        /// 開始状態
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            bool exec = true;

            // Both keys are required before anything is opened or sent.
            if (Info.ContainsKey("devUID") == false || Info.ContainsKey("list") == false)
            {
                exec = false;
            }
            if (exec == true && Info.ContainsKey("undoredo") == false)
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                doc.StartTransaction();
            }
            if (exec == true)
            {
                exec = SeqAddCpts();
            }
            return exec;
        }
        private bool SeqAddCpts()
        {
            bool exec = true;

            Dictionary<string, object> update = new Dictionary<string, object>();
            update.Add("devUID", Info["devUID"]);
            update.Add("list", Info["list"]);

            // The "list" placed in update is the same object as Info["list"], so the defaults
            // added below also reach the connector request and the later change event.
            List<object> list = Info["list"] as List<object>;
            // For undo/redo replays, each entry missing "category" or "data" gets an empty string,
            // so every item sent carries both keys.
            if (Info.ContainsKey("undoredo") == true)
            {
                foreach (object item in list)
                {
                    Dictionary<string, object> cpt_info = item as Dictionary<string, object>;
                    if(cpt_info.ContainsKey("category") == false)
                    {
                        cpt_info.Add("category", "");                        
                    }
                    if (cpt_info.ContainsKey("data") == false)
                    {
                        cpt_info.Add("data", "");
                    }
                }
            }

            // A failed send leaves the step at START and returns false.
            exec = ConnecterInterface.add("cmd_Cpts", update);
            if (exec == true)
            {
                exec = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_CPTS);
            }
            return exec;
        }

        private bool SeqWaitAddCpts()
        {
            bool exec = true;

            List<SequenceCommand> infoList = new List<SequenceCommand>();
            // An empty queue keeps waiting; only "rep_AddCpts" replies count, and a false result
            // fails the step without advancing it.
            PopReceiveInfoList(ref infoList);
            if (infoList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand info in infoList)
            {
                if (info.Key == "rep_AddCpts")
                {
                    //  結果取得
                    if (bool.Parse(info.Info["result"].ToString()) == false)
                    {
                        exec = false;
                    }
                    if (exec == true)
                    {
                        //  SEQ状態更新
                        exec = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return exec;
        }

        /// <summary>
        /// Raises the change on the controller's diagram document, with the same list as both the
        /// old and the new value.
        /// </summary>
        private bool RaiseChanged()
        {
            bool exec = true;

            Guid devUID = Guid.Parse(Info["devUID"].ToString());
            DiagramView doc = LocalDB.GetControllerDiagramView(devUID);

            doc.Document.RaiseChanged(
                10003,
                14000,
                this,
                0,
                Info["list"],
                new RectangleF(),
                0,
                Info["list"],
                new RectangleF()
                );

            return exec;
        }
        /// <summary>
        /// ステート変更
        /// </summary>
        /// <param name="seqState"></param>
        private bool NextState(SEQ_STATE seqState)
        {
            bool bresult = true;
            // Moving to WAIT_ADD_CPTS (2) sends progress 66 (33.333333 × 2, truncated); INIT sends
            // none because Cycle reports 100.
            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                //  進捗を送らないので、進捗100にならないので、
                //  グループ選択から直接設定+名前変更で加算がうまく行かないのでここで進捗を出す
                float percent = 33.333333f;
                float progress = percent * ((int)seqState);
                SendResult(RESULT.RESULT_PROGRESS, Info, (int)progress);
            }
            return bresult;
        }
    }
}
