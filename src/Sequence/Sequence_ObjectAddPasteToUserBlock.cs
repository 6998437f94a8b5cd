/*
 * Pastes clipboard contents into the selected user block of a controller diagram and then
 * registers the pasted parts through child sequences, advancing one step per Cycle call. SeqStart
 * checks that pasting is allowed, opens an undo transaction, pastes, adds whichever slot-out or
 * card node is missing next to the slot-in or its partner, and starts a components-add child
 * sequence. The wait states pass received commands to the running child and, once it ends in its
 * INIT state, start the next child: zone groups when the pasted copy info carried any, then card
 * setup when a card name can be found. Reaching INIT reports success and any false step reports
 * failure. When the sequence ends, the view's copy info is cleared and the document transaction is
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;
using Designer.UI;
using Designer.Memory;
using Designer.Properties;


namespace Designer.Sequence
{
    class Sequence_ObjectAddPasteToUserBlock : Sequence
    {
        /// <summary>
        /// Steps of this sequence's state machine. INIT is the finished value rather than the
        /// starting one, and SEQ_STATE_NUM is the divisor NextState uses to turn a state into a
        /// progress percentage.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,									// 開始
            SEQ_STATE_WAIT_END_CMPS_ADD,						// 部品追加終了待ち
            SEQ_STATE_WAIT_END_ZONE_GROUPS_SET,					// ゾーングループ設定終了待ち
            SEQ_STATE_WAIT_END_CARD_SET,						// カードの設定終了待ち
            SEQ_STATE_NUM,
        }

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at START, not INIT, so the first RUN cycle goes straight into SeqStart.
        /// NextState(INIT) marks completion.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;		// 実行シーケンス

        /// <summary>
        /// Holds the objects produced by the paste plus any slot-out or card nodes SeqStart adds.
        /// It feeds the components-add request, the new selection and GetSlotInCardName.
        /// </summary>
        private GoCollection m_pasteObjects;	// GoView貼り付けオブジェクト
        /// <summary>
        /// Set to "MY4-AEC" when a slot-in node is pasted. Otherwise it is filled from the Type of
        /// a pasted slot-out or card node. An empty value makes the wait states look the name up
        /// again.
        /// </summary>
        private string m_slotCardname = string.Empty;
        private Sequence_ComponentsAdd m_seqCptsAdd;
        private Sequence_ZoneGroupsSet m_seqZoneGroupsSet;
        /// <summary>
        /// Zone group names decoded from a pasted node's copy option. A non-empty list makes the
        /// components-add step continue into zone group setup.
        /// </summary>
        private List<string> m_zoneGroups;
        private Sequence_CardSet m_seqCardSet;
        /// <summary>
        /// True only when SeqStart adds a partner node with the extra 100-unit offset for
        /// "MY4-AEC". SeqCardSet then leaves "enabled" out of its request.
        /// </summary>
        private bool m_addmy4aec;

        #region public 関数

        /// <summary>
        /// Info must contain "devUID" as a Guid string, because every step reads Info["devUID"].
        /// Child sequences are created with this instance as parent, so their replies arrive here
        /// and are forwarded.
        /// </summary>
        public Sequence_ObjectAddPasteToUserBlock(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_ObjectAddPasteToUserBlock", info, "rep_ObjectAddPasteToUserBlock", db, seq, waitCursor, 60000)
        {
            m_pasteObjects = new GoCollection();
            m_zoneGroups = new List<string>();
        }
        ~Sequence_ObjectAddPasteToUserBlock() { }

        #endregion

        /// <summary>
        /// 周期毎に呼ばれる実行周期処理
        /// </summary>
        protected override void Cycle()
        {
            // Only the RUN state does work. In any other exec state the cycle just checks for the
            // end handling below.
            switch (ExecState)
            {
                case EXEC_STATE.EXEC_STATE_RUN:
                    if (ExecSequence())
                    {
                        // A true result with a state other than INIT means a child sequence is
                        // still working, so nothing is reported yet. When the last step switches
                        // to INIT, success is sent in the same cycle.
                        if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                        {
                            SendResult((uint)COMMAND_REPLY.COMMAND_REPLY_SUCCESS, Info, 100, "");
                        }
                    }
                    else
                    {
                        // 途中で失敗した場合
                        SendResult((uint)COMMAND_REPLY.COMMAND_REPLY_FAIL, Info, 0, "");
                    }
                    break;
                default:
                    break;
            }

            // Runs whenever the sequence has ended, whether through success, failure or timeout.
            // It closes the transaction that SeqStart opened with StartTransaction, so the paste
            // is recorded as one undo unit.
            if (ExecState == EXEC_STATE.EXEC_STATE_END)
            {
                ClearPasteObjectInfo();

                if (Info.ContainsKey("devUID"))
                {
                    Guid devUID = Guid.Parse(Info["devUID"].ToString());
                    DiagramDoc doc = LocalDB.GetControllerDiagramDoc(devUID);

                    if (doc != null)
                    {
                        doc.FinishTransaction("");
                    }
                }
            }
        }

        /// <summary>
        /// タイムアウト時の処理
        /// </summary>
        protected override void Timeout()
        {
            // 通信タイムアウト
            SendResult((uint)COMMAND_REPLY.COMMAND_REPLY_FAIL, Info, 0, "");
        }

        /// <summary>
        /// シーケンス実行
        /// </summary>
        /// <returns>正常に処理したか</returns>
        private bool ExecSequence()
        {
            bool funcRet = true;

            // INIT and SEQ_STATE_NUM fall to the default and return false. SeqStart is reached
            // only from the initial START state.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    funcRet = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD:
                    funcRet = SeqWaitEndCptsAdd();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET:
                    funcRet = SeqWaitEndZoneGroupsSet();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET:
                    funcRet = SeqWaitEndCardSet();
                    break;
                default:
                    funcRet = false;
                    break;
            }

            return funcRet;
        }

        #region シーケンス

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns>正常に処理したか</returns>
        private bool SeqStart()
        {
            bool funcRet = true;
            if (!Info.ContainsKey("devUID"))
            {
                // 機器UIDの指定がない場合
                funcRet = false;
            }

            string devUID = Info["devUID"].ToString();
            // Both the view and the document come from the same device UID. If either is missing,
            // the whole step fails without pasting.
            DiagramView viev = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));
            DiagramDoc doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(devUID));
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            if (viev != null && doc != null)
            {
                // Undo バッファに変更を記録するトランザクション モードを開始します
                if (!CanPaste(viev))
                {
                    return false;
                }

                doc.StartTransaction();

                viev.BaseEditPasteToUserBlock();

                // After BaseEditPasteToUserBlock, GetPasteObjects supplies the nodes the paste
                // created. From here on the sequence works with this collection.
                m_pasteObjects = doc.GetPasteObjects();
                doc.RenewPasteObjects();

                RectangleF slotin = RectangleF.Empty;
                RectangleF slotout = RectangleF.Empty;
                RectangleF card = RectangleF.Empty;

                // Records the icon bounds of pasted nodes in the slot-in, slot-out and card
                // categories. RectangleF.Empty stays as the marker for a node that is not present.
                foreach (GoObject obj in m_pasteObjects)
                {
                    if (obj is DiagramNode)
                    {
                        DiagramNode node = obj as DiagramNode;
                        string uid = node.Category.ID.ToString("B").ToUpper();

                        if (uid == "{68253805-CA42-49FB-A4E3-68EECEA2160C}")
                        {
                            slotin = node.Icon.Bounds;
                            m_slotCardname = "MY4-AEC";
                        }
                        else if (uid == "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}")
                        {
                            slotout = node.Icon.Bounds;
                        }
                        else if (uid == "{43E6237F-AF05-43C0-A8B7-E9B167385835}")
                        {
                            card = node.Icon.Bounds;
                        }
                    }
                }

                // 貼り付けしない
                if (slotout == Rectangle.Empty)
                {
                    // A slot-out or card already in the document counts as present, so the
                    // branches below add a node only when it is neither pasted nor on the diagram.
                    DiagramNode slotout_node = GetComponentInView("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
                    if (slotout_node != null)
                    {
                        slotout = slotout_node.Icon.Bounds;
                    }
                }

                if (card == Rectangle.Empty)
                {
                    DiagramNode card_node = GetComponentInView("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
                    if (card_node != null)
                    {
                        card = card_node.Icon.Bounds;
                    }
                }

                // Without a pasted slot-in, the name comes from the Type text of a pasted slot-out
                // or card node, checked before any node is added below.
                if (m_slotCardname == string.Empty)
                {
                    m_slotCardname = GetSlotInCardName();
                }
                //SlotInのみの場合→SlotOutとCardを追加する。
                if ((slotin != RectangleF.Empty) && (slotout == RectangleF.Empty) && (card == RectangleF.Empty))
                {
                    // 選択したユーザーブロック
                    DiagramUserBlockNode node = viev.Selection.First() as DiagramUserBlockNode;

                    // SlotOut
                    Category cate1 = gdb.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
                    DiagramNode slot1 = viev.CreateDiagramNode(cate1, cate1.Components[0], false);
                    // Places the slot-out to the left of the slot-in. For example, with slotin.X
                    // 200 and an icon width of 30, X = 200 - 60 - 30 = 110 at the slot-in's Y.
                    slot1.RelocationOffset(new PointF(slotin.X - 60.0F - slot1.Icon.Width, slotin.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(slot1, viev);
                    m_pasteObjects.Add(slot1);

                    // Card
                    Category cate2 = gdb.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
                    DiagramNode card1 = viev.CreateDiagramNode(cate2, cate2.Components[0], false);
                    // Places the card to the right of the slot-in. For example, with slotin.X 200
                    // and width 40, X = 200 + 40 + 60 = 300.
                    card1.RelocationOffset(new PointF(slotin.X + slotin.Width + 60.0F, slotin.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(card1, viev);
                    m_pasteObjects.Add(card1);
                }
                //SlotIn、SlotOutがある場合→Cardを追加する。
                else if ((slotin != RectangleF.Empty) && (slotout != RectangleF.Empty) && (card == RectangleF.Empty))
                {
                    // 選択したユーザーブロック
                    DiagramUserBlockNode node = viev.Selection.First() as DiagramUserBlockNode;

                    // Card
                    Category cate = gdb.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
                    DiagramNode card1 = viev.CreateDiagramNode(cate, cate.Components[0], false);
                    card1.RelocationOffset(new PointF(slotin.X + slotin.Width + 60.0F, slotin.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(card1, viev);
                    m_pasteObjects.Add(card1);
                }
                //SlotIn、Cardがある場合→SlotOutを追加する。
                else if ((slotin != RectangleF.Empty) && (slotout == RectangleF.Empty) && (card != RectangleF.Empty))
                {
                    // 選択したユーザーブロック
                    DiagramUserBlockNode node = viev.Selection.First() as DiagramUserBlockNode;

                    // SlotOut
                    Category cate = gdb.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
                    DiagramNode slot1 = viev.CreateDiagramNode(cate, cate.Components[0], false);
                    slot1.RelocationOffset(new PointF(slotin.X - 60.0F - slot1.Icon.Width, slotin.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(slot1, viev);
                    m_pasteObjects.Add(slot1);
                }
                //SlotOutのみの場合→Cardを追加する。
                else if ((slotin == RectangleF.Empty) && (slotout != RectangleF.Empty) && (card == RectangleF.Empty))
                {
                    // 選択したユーザーブロック
                    DiagramUserBlockNode node = viev.Selection.First() as DiagramUserBlockNode;

                    // Card
                    Category cate2 = gdb.Categories.FindInfo("{43E6237F-AF05-43C0-A8B7-E9B167385835}");
                    DiagramNode card1 = viev.CreateDiagramNode(cate2, cate2.Components[0], false);
                    // Card X is the slot-out's right edge plus 50, with 100 more for "MY4-AEC".
                    // For example, slotout.X 100 and width 40 give 190, or 290 for "MY4-AEC".
                    float cardwidth = slotout.X + slotout.Width + 50.0F;
                    if (m_slotCardname == "MY4-AEC")
                    {
                        m_addmy4aec = true;
                        cardwidth += 100.0F;
                    }
                    card1.RelocationOffset(new PointF(cardwidth, slotout.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(card1, viev);
                    m_pasteObjects.Add(card1);
                }
                //Cardのみの場合→SlotOutを追加する。
                else if ((slotin == RectangleF.Empty) && (slotout == RectangleF.Empty) && (card != RectangleF.Empty))
                {
                    // 選択したユーザーブロック
                    DiagramUserBlockNode node = viev.Selection.First() as DiagramUserBlockNode;

                    //SlotOut
                    Category cate1 = gdb.Categories.FindInfo("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
                    DiagramNode slot1 = viev.CreateDiagramNode(cate1, cate1.Components[0], false);
                    // The slot-out goes left of the card by its own icon width plus 50, with 100
                    // more for "MY4-AEC". For example, card.X 400 and icon width 30 give 320, or
                    // 220.
                    float slotoutx = card.X - 50.0F - slot1.Icon.Width;
                    if (m_slotCardname == "MY4-AEC")
                    {
                        m_addmy4aec = true;
                        slotoutx -= 100.0F;
                    }
                    slot1.RelocationOffset(new PointF(slotoutx, card.Y), viev, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.AddDiagramObject(slot1, viev);
                    m_pasteObjects.Add(slot1);
                }

                // Builds the components-add request with one entry per DiagramNode, including the
                // nodes added above. Nodes with copy info also carry their category name and
                // copied data.
                Dictionary<string, object> tmpInfo = new Dictionary<string, object>();

                {
                    List<object> list = new List<object>();

                    foreach (GoObject go in m_pasteObjects)
                    {
                        if (go is DiagramNode)
                        {
                            DiagramNode node = go as DiagramNode;
                            Dictionary<string, object> cpt = new Dictionary<string, object>();
                            cpt.Add("cptUID", node.UID.ToString("B"));
                            // The address is the literal "512/" followed by the node's No, for
                            // example "512/7".
                            cpt.Add("prmAddr", "512" + "/" + node.No.ToString());
                            cpt.Add("cptName", node.Name);

                            if (node.CopyInfo != null)
                            {
                                cpt.Add("category", node.Category.Name);
                                cpt.Add("data", node.CopyInfo.Data);

                                if (node.CopyInfo.Option != "")
                                {
                                    // Each node with a non-empty option replaces the list, so when
                                    // several carry one, the last node in the collection wins.
                                    m_zoneGroups = Designer.Utility.ConvertBase64StringToStringList(node.CopyInfo.Option);
                                }
                            }
                            list.Add(cpt);
                        }

                    }

                    //パレットで未選択の状態でオブジェクトを追加するとエラーになる為、選択を解除する。
                    DiagramSelection selection = viev.Selection as DiagramSelection;
                    selection.ClearNoRaiseSelectionFinished();

                    // The pasted and added objects become the new selection, replacing whatever
                    // was selected before.
                    GoCollection newSelection = new GoCollection();
                    foreach (GoObject go in m_pasteObjects)
                    {
                        newSelection.Add(go);
                    }
                    // オブジェクトを選択状態にする
                    viev.Selection.AddRange(newSelection);

                    // With no nodes to register, the sequence goes straight to INIT and Cycle
                    // reports success in the same call. The zone group and card steps are skipped.
                    if (list.Count != 0)
                    {
                        tmpInfo.Add("devUID", Info["devUID"]);

                        tmpInfo.Add("list", list);

                        m_seqCptsAdd = new Sequence_ComponentsAdd(tmpInfo, LocalDB, this);
                        if (m_seqCptsAdd == null)
                        {
                            funcRet = false;
                        }

                        if (funcRet)
                        {
                            funcRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD);
                        }
                    }
                    else
                    {
                        funcRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            else
            {
                funcRet = false;
            }

            return funcRet;
        }

        /// <summary>
        /// 部品登録終了待ち
        /// </summary>
        private bool SeqWaitEndCptsAdd()
        {
            bool funcRet = true;
            // While the child runs, receive info queued on this sequence is popped and pushed to
            // the child in arrival order. Once the child stops, an INIT state means it succeeded
            // and anything else is failure.
            if (m_seqCptsAdd.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報があればシーケンスへ送る
                List<SequenceCommand> list = new List<SequenceCommand>();
                PopReceiveInfoList(ref list);
                foreach (SequenceCommand recvInfo in list)
                {
                    m_seqCptsAdd.PushReceiveInfo(recvInfo);
                }
            }
            else if (m_seqCptsAdd.SeqState != Sequence_ComponentsAdd.SEQ_STATE.SEQ_STATE_INIT)
            {
                // 失敗
                funcRet = false;
            }
            else
            {
                // Zone groups come first and card setup follows them. When no card name is known,
                // GetSlotInCardName is tried again, now including any nodes SeqStart added.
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
                        funcRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return funcRet;
        }

        private bool SeqZoneGroupsSet()
        {
            bool funcRet = true;

            Dictionary<string, object> tmpInfo = new Dictionary<string, object>();
            tmpInfo.Add("devUID", Info["devUID"]);
            List<object> list = new List<object>();
            // Numbers groups by their position in the list. For example, ["A","B"] becomes
            // {no:"0",name:"A"} and {no:"1",name:"B"}.
            foreach (string str in m_zoneGroups)
            {
                Dictionary<string, object> zoneGroup = new Dictionary<string, object>();
                zoneGroup.Add("no", list.Count.ToString());
                zoneGroup.Add("name", str);

                list.Add(zoneGroup);
            }
            tmpInfo.Add("list", list);

            m_seqZoneGroupsSet = new Sequence_ZoneGroupsSet(tmpInfo, LocalDB, this);
            if (m_seqZoneGroupsSet == null)
            {
                funcRet = false;
            }

            if (funcRet)
            {
                funcRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_ZONE_GROUPS_SET);

            }

            return funcRet;
        }

        private bool SeqWaitEndZoneGroupsSet()
        {
            bool funcRet = true;

            // Uses the same forward-then-check pattern as SeqWaitEndCptsAdd, followed by the same
            // card name fallback.
            if (m_seqZoneGroupsSet.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報があればシーケンスへ送る
                List<SequenceCommand> list = new List<SequenceCommand>();
                PopReceiveInfoList(ref list);
                foreach (SequenceCommand recvInfo in list)
                {
                    m_seqZoneGroupsSet.PushReceiveInfo(recvInfo);
                }
            }
            else if (m_seqZoneGroupsSet.SeqState != Sequence_ZoneGroupsSet.SEQ_STATE.SEQ_STATE_INIT)
            {
                // 失敗
                funcRet = false;
            }
            else
            {
                if (m_slotCardname != string.Empty)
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
                        funcRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return funcRet;
        }

        private bool SeqCardSet(string name)
        {
            bool funcRet = true;

            Dictionary<string, object> tmpInfo = new Dictionary<string, object>();
            tmpInfo.Add("devUID", Info["devUID"]);
            tmpInfo.Add("name", name);
            // The "enabled" key is present only when no "MY4-AEC" partner was placed.
            if (!m_addmy4aec)
            {
                tmpInfo.Add("enabled", true);
            }

            m_seqCardSet = new Sequence_CardSet(tmpInfo, LocalDB, this);
            if (m_seqCardSet == null)
            {
                funcRet = false;
            }

            if (funcRet)
            {
                funcRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET);
            }

            return funcRet;
        }

        private bool SeqWaitEndCardSet()
        {
            bool funcRet = true;

            // Card setup is the last step, so a successful child moves straight to INIT and
            // success.
            if (m_seqCardSet.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報があればシーケンスへ送る
                List<SequenceCommand> list = new List<SequenceCommand>();
                PopReceiveInfoList(ref list);
                foreach (SequenceCommand recvInfo in list)
                {
                    m_seqCardSet.PushReceiveInfo(recvInfo);
                }
            }
            else if (m_seqCardSet.SeqState != Sequence_CardSet.SEQ_STATE.SEQ_STATE_INIT)
            {
                // 失敗
                funcRet = false;
            }
            else
            {
                funcRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return funcRet;
        }
        #endregion
        #region private 関数

        /// <summary>
        /// 貼り付けオブジェクトの値をクリアする
        /// </summary>
        /// <returns>正常に処理したか</returns>
        private bool ClearPasteObjectInfo()
        {
            bool funcRet = true;

            string devUID = Info["devUID"].ToString();
            DiagramView viev = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));
            if (viev != null)
            {
                // GoView貼り付けオブジェクトをクリア
                viev.ClearCopyInfo();
            }
            else
            {
                // なし
                funcRet = false;
            }

            return funcRet;
        }

        /// <summary>
        /// 画面上にあるコンポーネントを返す
        /// </summary>
        private DiagramNode GetComponentInView(string ctgid)
        {
            string devUID = Info["devUID"].ToString();
            DiagramDoc doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(devUID));
            var cpt_dic = doc.GetComponentObjects(false);
            foreach (DiagramNode item in cpt_dic)
            {
                if (item.Category.ID.ToString("B").ToUpper() == ctgid.ToUpper())
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 次の状態へ
        /// </summary>
        /// <param name="seqState">新シーケンス</param>
        private bool NextState(SEQ_STATE seqState)
        {
            bool funcRet = true;

            // シーケンスを切り替えて次の周期へ
            m_seqState = seqState;
            // The state changes before the progress reply, so the next cycle dispatches to the new
            // state.
            NextStep();

            // 途中経過返信
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is 100 / 5 = 20 per state index. WAIT_END_CMPS_ADD (2) sends 40,
                // ZONE_GROUPS_SET (3) sends 60 and CARD_SET (4) sends 80. INIT sends no progress,
                // because Cycle sends the 100 success instead.
                float rate = 100.0F / (float)SEQ_STATE.SEQ_STATE_NUM;
                float d = rate * (int)seqState;
                SendResult((uint)COMMAND_REPLY.COMMAND_REPLY_PROCS, Info, (int)d, "");
            }

            return funcRet;
        }

        /// <summary>
        /// クリップボードに入っている情報をGoView上に展開してはいけないか判定を行う
        /// </summary>
        /// <param name="view">貼り付け先</param>
        /// <returns>判定結果</returns>
        private bool CanPaste(DiagramView view)
        {
            // The checks run in order and the first failing one stops the paste, each except the
            // unreadable clipboard with its own message box. The order is setup dialog shown,
            // online system, incompatible XML, unreadable clipboard, user blocks inside the
            // clipboard, a protected selected user block, component totals, then parameter count.
            if (Designer.Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW,
                                "MRX Designer",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button2);
                return false;
            }

            if (Designer.Utility.isOnlineSystem(LocalDB))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_ONLINE,
                                "MRX Designer",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
                return false;
            }

            //互換性がないXMLをコピーから貼り付ける場合
            if (view.IsXMLPaste() && !view.IsCompatibleOfPaste())
            {
                ShowMessageBox(Designer.Properties.Resources.PASTE_NOT_INCOMPATIBLE,
                                "MRX Designer",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
                return false;
            }

            DiagramDoc readDoc = view.ReadFromClipboard();
            // A clipboard that yields no document is refused silently, with no message box.
            if (readDoc == null)
            {
                // Xmlではない
                return false;
            }

            // ユーザーブロック内にユーザーブロックを定義する部品を貼り付けようとした場合
            List<String> errList = new List<string>();
            // Each user block in the clipboard produces a message with "xxx" replaced by its
            // display name. Duplicate messages are shown only once, all joined in one box.
            foreach (GoObject go in readDoc)
            {
                string errMsg = string.Empty;
                if (go is DiagramUserBlockNode)
                {
                    var ubNode = go as DiagramUserBlockNode;
                    errMsg = Resources.USERBLOCK_IN_DEF_CPT;
                    errMsg = errMsg.Replace("xxx", ubNode.UserBlock.DispName);
                }
                else
                {
                    // 何もしない
                    errMsg = String.Empty;
                }

                if (errMsg != String.Empty)
                {
                    if (!errList.Contains(errMsg))
                    {
                        errList.Add(errMsg);
                    }
                }
            }
            if (0 < errList.Count)
            {
                string txt = string.Join(Environment.NewLine, errList.ToArray());
                ShowMessageBox(txt,
                    "MRX Designer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button2);
                return false;
            }

            // Any protected user block in the current selection blocks the paste.
            foreach (GoObject go in view.Selection)
            {
                if (go is DiagramUserBlockNode)
                {
                    var ubNode = go as DiagramUserBlockNode;

                    if (ubNode.Protect == true)
                    {
                        ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_EDIT,
                            "MRX Designer",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button2);
                        return false;
                    }
                }
            }

            //用途
            int usageCount = 0;
            foreach (GoObject go in view.Selection)
            {
                if (go is DiagramUserBlockNode)
                {
                    usageCount++;
                }
            }
            //コピー対象ユーザーブロック数分に広げてみる
            List<object> gos = new List<object>();
            // The clipboard contents are counted once per selected user block. For example, two
            // selected blocks and a clipboard of three parts count six, and those are added to the
            // document's existing totals before the limit messages are collected.
            for (int i = 0; i < usageCount; i++)
            {
                gos.AddRange(readDoc);
            }
            //ユーザーブロック内のパーツ数
            Dictionary<string, int> addCounter;
            Utility.GetComponentTotalCount(out addCounter, gos);
            Utility.GetComponentTotalCountContinue(ref addCounter, view.Document as DiagramDoc);
            //エラーメッセージ取得
            errList = new List<string>();
            Utility.GetComponentTotalCountMsgList(ref errList, addCounter);
            if (errList.Count > 0)
            {
                string txt = string.Join(Environment.NewLine, errList.ToArray());
                ShowMessageBox(txt,
                    "MRX Designer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button2);
                return false;
            }

            //パラメータ数チェック
            if (!Utility.IsNumberOfParameterInView(view, readDoc.GetComponentObjects(false)))
            {
                ShowMessageBox(Designer.Properties.Resources.PARAMETER_MAX_COUNT,
                    "MRX Designer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 貼り付け対象のComponent名を取得する
        /// </summary>
        private string GetSlotInCardName()
        {
            string name = string.Empty;

            // Returns the Type of the first slot-out or card node whose text stays non-empty after
            // removing "(IN)", "(OUT)", "SLOT IN" and "SLOT OUT". For example, "MY4-AEC(OUT)"
            // gives "MY4-AEC". Surrounding spaces are not trimmed, and an empty string means no
            // such node was found.
            foreach (GoObject obj in m_pasteObjects)
            {
                if (obj is DiagramNode)
                {
                    DiagramNode node = obj as DiagramNode;
                    string uid = node.Category.ID.ToString("B");

                    // SLOT OUT/CARDの場合
                    if (string.Compare(uid, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0 ||
                        string.Compare(uid, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0)
                    {
                        name = node.Type.Replace("(IN)", string.Empty);
                        name = name.Replace("(OUT)", string.Empty);
                        name = name.Replace("SLOT IN", string.Empty);
                        name = name.Replace("SLOT OUT", string.Empty);
                    }

                    if (name != string.Empty)
                    {
                        break;
                    }
                }
            }

            return name;
        }

        #endregion
    }
}
