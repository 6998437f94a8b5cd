/*
 * Deletes a list of components from a controller device. The Info "list" is sent as a delete to
 * the connector, and the sequence waits for a "rep_DelCpts" reply, advancing one step per Cycle
 * call from the base Sequence. Outside undo/redo, SeqStart opens a diagram transaction. At END,
 * Cycle raises the change and finishes the transaction if the step reached INIT, and aborts it
 * otherwise. m_seqState links the steps to that final choice.
 */
using System;
using System.Collections.Generic;

using static Designer.Utility;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Sequence
{
    class Sequence_ComponentsDel : Sequence
    {
        #region enum

        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,         //  初期化　　　　　　：コマンド受信〜
            SEQ_STATE_START,            //  SEQ開始　　　　　 ：コマンド送信     
            SEQ_STATE_WAIT_DEL_CPTS,    //  応答待ち　         ：送信〜sepWaitUpdate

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
        /// Starts at START so the first RUN cycle sends the delete.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        #endregion

        /// <summary>
        /// Info must carry "devUID" and "list"; with "undoredo" present, no transaction is opened
        /// and no change event is raised.
        /// </summary>
        public Sequence_ComponentsDel(Dictionary<string,object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            :base("cmd_ComponentsDel",
                info,
                "rep_ComponentsDel",
                db,
                seq,
                waitCursor,
                60000)
        {
        }

        ~Sequence_ComponentsDel()
        {
        }

        /// <summary>
        /// While running, advances one step; false reports an error at 0, and reaching INIT reports
        /// success at 100.
        /// </summary>
        protected override void Cycle()
        {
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
                if (Info.ContainsKey("devUID") == true && Info.ContainsKey("undoredo") == false)
                {
                    Guid devUID = Guid.Parse(Info["devUID"].ToString());
                    DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                    // Only a sequence that reached INIT commits; one that ended in START or
                    // WAIT_DEL_CPTS aborts the transaction instead.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // The change event is raised before FinishTransaction, so it falls inside
                        // the transaction.
                        RaiseChanged();
                        doc.FinishTransaction("");
                    }
                    else
                    {
                        doc.AbortTransaction();
                    }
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
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_CPTS:  //  応答待ち　         ：送信〜sepWaitUpdate
                    exec = SeqWaitDelCpts();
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

            // Both keys are required; without them nothing is opened or sent.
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
                exec = SeqDelCpts();
            }
            return exec;
        }

        private bool SeqDelCpts()
        {
            bool exec = true;

            Dictionary<string, object> update = new Dictionary<string, object>();
            update.Add("devUID", Info["devUID"]);
            // The list is passed as is, with no defaults filled in, unlike the add sequence's
            // undo/redo path.
            update.Add("list", Info["list"]);
            exec = ConnecterInterface.del("cmd_Cpts", update);

            // A failed send leaves the step at START, which the END handling in Cycle treats as an
            // abort.
            if (exec == true)
            {
                exec = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CPTS);
            }
            return exec;
        }

        private bool SeqWaitDelCpts()
        {
            bool exec = true;

            List<SequenceCommand> infoList = new List<SequenceCommand>();
            // An empty queue keeps waiting; only "rep_DelCpts" replies count, and a false result
            // fails the step without advancing it.
            PopReceiveInfoList(ref infoList);
            if (infoList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand info in infoList)
            {
                if (info.Key == "rep_DelCpts")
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
        /// Uses the same list as both the old and the new value of the change on the controller's
        /// diagram document.
        /// </summary>
        private bool RaiseChanged()
        {
            bool exec = true;

            Guid devUID = Guid.Parse(Info["devUID"].ToString());
            DiagramView doc = LocalDB.GetControllerDiagramView(devUID);

            doc.Document.RaiseChanged(
                10004,
                14001,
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
            // Moving to WAIT_DEL_CPTS (2) sends progress 66 (33.333333 × 2, truncated); INIT sends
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
