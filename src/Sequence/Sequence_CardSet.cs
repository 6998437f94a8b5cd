/*
 * Changes the card in slot 0 of a controller device, as a small state machine that the base
 * Sequence advances each time it calls Cycle. The first step reads the slot's current card name
 * from the connector. If the requested "name" differs, it adds or removes the MY4-AEC diagram
 * node, sends the new card, and waits for a "rep_SetDevSlot" reply. On a successful reply,
 * ChangeSlot updates port enablement, the device's card record and the slot component on the
 * diagram, and the state returns to INIT, which Cycle reports as complete. Unless "undoredo" is
 * present, the work sits inside a diagram transaction that SeqStart opens and Cycle finishes once
 * the base reports END.
 */
using System;
using System.Collections.Generic;

using static Designer.Utility;
using Designer.Core;
using Designer.Memory;
using Designer.UI;

namespace Designer.Sequence
{
    class Sequence_CardSet : Sequence
    {
        /// <summary>
        /// Card name that controls the extra diagram node: switching slot 0 to this name adds the
        /// node, and switching away from it deletes the node.
        /// </summary>
        const string CARD_MY4AEC = "MY4-AEC";

        #region enum

        /// <summary>
        /// Step order of the machine; INIT (0) doubles as the finished state, and the integer
        /// values scale the progress sent by NextState.
        /// </summary>
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,         //  初期化　　　　　　：コマンド受信〜
            SEQ_STATE_START,            //  SEQ開始　　　　　 ：コマンド送信     
            SEQ_STATE_WAIT_SET_CARD,    //  応答待ち　         ：送信〜sepWaitUpdate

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
        /// Starts at START rather than INIT, so the first RUN cycle sends the request; reaching
        /// INIT means the work is done.
        /// </summary>
        private SEQ_STATE   m_seqState = SEQ_STATE.SEQ_STATE_START;
        
        /// <summary>
        /// Name of the card read from slot 0 before the change; it decides whether the MY4-AEC node
        /// is added or removed, and it is passed as the old value when the diagram change is
        /// raised.
        /// </summary>
        private string      m_beforeChangeName = string.Empty;  //  変更前
        #endregion

        /// <summary>
        /// Registers with the base under the command key "cmd_CaedSet" and the reply key
        /// "rep_CardSet"; info must carry "devUID" and "name", may carry "undoredo", "enabled" and
        /// "object", and every step reads it as Info.
        /// </summary>
        public Sequence_CardSet(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            :base("cmd_CaedSet",
                info,
                "rep_CardSet",
                db,
                seq,
                waitCursor,
                60000)
        {
        }
        ~Sequence_CardSet()
        {
        }

        /// <summary>
        /// While running, advances one step; a false result reports an error at 0, and a step left
        /// at INIT reports success at 100.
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

            // ExecState is read again here instead of reusing execState, so an END set during this
            // call's RUN step is seen before base.Cycle runs; the transaction is finished under
            // the same conditions SeqStart used to open it.
            if (ExecState == EXEC_STATE.EXEC_STATE_END)
            {
                if (Info.ContainsKey("devUID") == true && Info.ContainsKey("undoredo") == false)
                {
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

        /// <summary>
        /// INIT has no case, so calling this after the step reaches INIT returns false.
        /// </summary>
        private bool ExecSequence()
        {
            bool exec = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:          //  SEQ開始　　　　　 ：コマンド送信    
                    exec = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_CARD:  //  応答待ち　         ：送信〜sepWaitUpdate
                    exec = SeqWaitSetCard();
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

            // Both keys are required; without them no transaction is opened and the step fails,
            // which Cycle reports as an error.
            if (Info.ContainsKey("devUID") == false || Info.ContainsKey("name") == false)
            {
                exec = false;
            }

            if (exec == true)
            {
                    // Undo/redo replays run without their own transaction; otherwise the diagram
                    // document for devUID opens one, which Cycle finishes at END.
                    if (Info.ContainsKey("undoredo") == false)
                    {
                        Guid devUID = Guid.Parse(Info["devUID"].ToString());
                        DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);
                        doc.StartTransaction();
                    }

                // Either sends the change or completes at once when the name is unchanged.
                exec = SeqSetCard();
            }
            return exec;
        }
        /// <summary>
        /// Reads slot 0 first: the get call fills append by reference, and its "name" is the
        /// current card. Example: the slot holds "MY4-AEC" and Info asks for another card, so
        /// DelMY4AEC runs, the new name is set, and the state becomes WAIT_SET_CARD with progress
        /// 66.
        /// </summary>
        private bool SeqSetCard()
        {
            bool exec = true;

            Dictionary<string, object> append = new Dictionary<string, object>();
            append.Add("devUID", Info["devUID"]);
            append.Add("no", 0);
            // Slot number 0 is fixed here, and the same append dictionary is reused for the later
            // set call, so "devUID" and "no" carry over to it.
            exec = ConnecterInterface.get("cmd_DevSlot", ref append);

            if (exec == true)
            {
                m_beforeChangeName = append["name"].ToString();

                // An identical name skips the connector set and goes straight to INIT, so Cycle
                // reports success in the same call.
                if (m_beforeChangeName != Info["name"].ToString())
                {
                        //  MY4ボードか追加
                        if (Info.ContainsKey("enabled") == false && Info.ContainsKey("undoredo") == false)
                        {
                            // The MY4-AEC node is only touched on a change into or out of that
                            // card, and only when neither "enabled" nor "undoredo" is present; a
                            // change between two other cards leaves the nodes alone.
                            if (m_beforeChangeName != CARD_MY4AEC && Info["name"].ToString() == CARD_MY4AEC)
                            {
                                exec = AddMY4AEC();
                            }
                            else if (m_beforeChangeName == CARD_MY4AEC && Info["name"].ToString() != CARD_MY4AEC)
                            {
                                exec = DelMY4AEC();
                            }
                        }
                        if (exec == true)
                        {
                            //  コネクターへリクエスト
                            append["type"] = Info["name"];
                            // Both "type" and "name" are set to the requested card name before the
                            // set call.
                            append["name"] = Info["name"];
                            exec = ConnecterInterface.set("cmd_DevSlot", append);
                        }
                        // A failure in the node change or the set call leaves the state at START
                        // and returns false.
                        if (exec == true)
                        {
                            //  SEQ状態更新
                            exec = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_CARD);
                        }
                }
                else
                {
                        //  SEQ状態更新
                        exec = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return exec;
        }
        /// <summary>
        /// An empty queue returns true, so the sequence keeps waiting until a reply arrives or
        /// Timeout reports an error. Replies with other keys are ignored; once a "rep_SetDevSlot"
        /// reports false, exec stays false for any later replies in the same batch.
        /// </summary>
        private bool SeqWaitSetCard()
        {
            bool exec = true;

            List<SequenceCommand> infoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref infoList);
            if (infoList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand info in infoList)
            {
                if (info.Key == "rep_SetDevSlot")
                {
                    //  結果取得
                    if (bool.Parse(info.Info["result"].ToString()) == false)
                    {
                        exec = false;
                    }

                    // The diagram and device data are only updated after the connector confirms
                    // the change.
                    if (exec == true)
                    {
                        //  ポートを有効・無効にする
                        exec = ChangeSlot();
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
        /// Applies the confirmed card locally. Port counts come from the global card catalog, then
        /// the controller diagram's ports, slot 0 of the device's card list and the slot component
        /// are updated in that order.
        /// </summary>
        private bool ChangeSlot()
        {
            bool exec = true;

            string devUID = Info["devUID"].ToString();
            int boardIn = 0;
            int boardOut = 0;
            var boardName = Info["name"].ToString();
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            // The first catalog card with the requested name supplies the input and output counts;
            // with no match both stay 0.
            foreach (Card card in gdb.Cards)
            {
                if (card.Name == boardName)
                {
                    boardIn = card.In;
                    boardOut = card.Out;
                    break;
                }
            }

            if (Info.ContainsKey("undoredo") == false)
            {
                // Matches on the braced "B" form of the device ID, so devUID in Info must be in
                // that form for the ports to change; only the first matching document is updated.
                foreach (object value in LocalDB.Controllers)
                {
                    DiagramDoc doc = value as DiagramDoc;
                    if (doc != null)
                    {
                        if (doc.Device.ID.ToString("B") == devUID)
                        {
                            doc.SetSlotObjectPortsEnable(boardIn, boardOut);
                            break;
                        }
                    }
                }
            }

            int no = 0;
            bool isstansbyCard = false;
            Device device = LocalDB.Devices.FindInfo(devUID);
            Card toDevCard = null;
            // Slot 0 is updated in place when present; otherwise a new card for slot 0 is created
            // and added, so toDevCard is set past this point.
            foreach (Card card in device.Cards)
            {
                if (card.No == no)
                {
                    card.Name = boardName;
                    card.In = boardIn;
                    card.Out = boardOut;
                    toDevCard = card;
                    isstansbyCard = true;
                    break;
                }
            }
            if (isstansbyCard == false)
            {
                toDevCard = new Card(device, boardName, boardIn, boardOut);
                toDevCard.No = no;
                device.Cards.AddInfo(toDevCard);
            }

            if (Info.ContainsKey("undoredo") == false)
            {
                DiagramView controller = LocalDB.GetControllerDiagramView(device.ID);
                controller.UpdateSlotComponent(toDevCard);
                // Passes the previous and the new card name as the old and new values of the
                // change.
                controller.Document.RaiseChanged(
                        10002,
                        12000,
                        this,
                        0,
                        m_beforeChangeName,
                        new System.Drawing.RectangleF(),
                        0,
                        boardName,
                        new System.Drawing.RectangleF()
                        );
            }

            return exec;
        }

        /// <summary>
        /// Builds the node for the component found under fixed category and component IDs in the
        /// global database, using the guid stored in its details.
        /// </summary>
        private bool AddMY4AEC()
        {
            bool exec = true;

            string devUID = Info["devUID"].ToString();
            DiagramView doc = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            Category category = gdb.Categories.FindInfo("{68253805-CA42-49FB-A4E3-68EECEA2160C}");
            Component component = category.Components.FindInfo("{5358FBBB-FBFF-4F98-981D-D7C96367FBEE}");
            Guid uid = Guid.Parse(component.Ditail["guid"]);

            DiagramNode node = new DiagramNode(
                                    uid,
                                    90000,
                                    category,
                                    component,
                                    Guid.Parse(devUID),
                                    category.DispName,
                                    gdb.Sheet.Grid);

            Device device = LocalDB.Devices.FindInfo(devUID);
            // Places the new node beside the first component whose category matches the fixed ID.
            // Its location is converted to view coordinates, shifted right by two node widths
            // times DocScale, then converted back. Example: width 50 at DocScale 2 shifts it 200
            // view units. With no such component, the position stays as constructed.
            foreach (DiagramObject info in device.Objects)
            {
                if (info.Type == DiagramObject.TYPE_COMPONENT)
                {
                    DiagramNodeInfo node_info = info.NodeInfo as DiagramNodeInfo;
                    if (string.Compare(node_info.Node.Category.ID.ToString("B"), "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0)
                    {
                        System.Drawing.Point pos = doc.ConvertDocToView(node_info.Location);
                        pos.X += (int)(node.Width * 2 * doc.DocScale);
                        node.RelocationOffset(doc.ConvertViewToDoc(pos), doc, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                        break;
                    }
                }
            }

            DiagramUserBlockNode userBlock = null;
            // When Info holds a user block under "object", the node goes into that block;
            // otherwise it is added directly to the document. In both cases the new node is then
            // selected.
            if (Info.ContainsKey("object") == true)
            {
                userBlock = Info["object"] as DiagramUserBlockNode;
            }
            if (userBlock != null)
            {
                userBlock.AddDiagramObject(node, doc);
            }
            else
            {
                doc.Document.Add(node);
            }
            doc.Selection.Add(node);

            return exec;
        }
        /// <summary>
        /// Removes the first component object whose node UID equals the MY4-AEC component's guid,
        /// hiding the sound flow just before removal. With no match the diagram is unchanged and
        /// the method still returns true.
        /// </summary>
        private bool DelMY4AEC()
        {
            bool exec = true;

            string devUID = Info["devUID"].ToString();
            DiagramView doc = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            Category category = gdb.Categories.FindInfo("{68253805-CA42-49FB-A4E3-68EECEA2160C}");
            Component component = category.Components.FindInfo("{5358FBBB-FBFF-4F98-981D-D7C96367FBEE}");
            Guid uid = Guid.Parse(component.Ditail["guid"]);

            Device device = LocalDB.Devices.FindInfo(devUID);
            foreach (DiagramObject info in device.Objects)
            {
                if (info.Type == DiagramObject.TYPE_COMPONENT)
                {
                    DiagramNodeInfo node_info = info.NodeInfo as DiagramNodeInfo;
                    if (node_info.Node.UID == uid)
                    {
                        doc.HideSoundFlow(false);
                        doc.Document.Remove(node_info.Node);
                        break;
                    }
                }
            }
            return exec;
        }

        /// <summary>
        /// ステート変更
        /// </summary>
        /// <param name="seqState"></param>
        private bool NextState(SEQ_STATE seqState)
        {
            bool bresult = true;
            // Sets the step and advances the base through NextStep. Each state but INIT sends
            // progress of a third per step value: WAIT_SET_CARD (2) gives 33.333333 × 2 = 66.67,
            // truncated to 66. INIT sends none, since Cycle reports 100 itself.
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
