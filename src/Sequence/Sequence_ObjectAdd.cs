/*
 * Places diagram objects passed in Info["list"] into the controller's diagram document, then
 * registers them through a chain of child sequences. SeqStart splits the list into object
 * dictionaries and an optional card name, opens a document transaction and calls AddObjects, which
 * checks limits via CanAdd, relabels nodes, places objects into the document or a frame and
 * selects them. Components go through Sequence_ComponentsAdd, followed by either a card set plus
 * parameter set, a remote control command, or a parameter set alone, chosen by node category. Each
 * wait state forwards received commands to the running child. The transaction is finished when the
 * base reports END.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Northwoods.Go;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using System.Drawing;

namespace Designer.Sequence
{
    class Sequence_ObjectAdd : Sequence
    {
        /// <summary>
        /// Sequence State
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT marks completion; the other values, divided by SEQ_STATE_NUM (6), give the
            /// progress NextState reports, e.g. 33 for WAIT_END_CMPS_ADD and 83 for
            /// WAIT_END_RMT_CTRL.
            /// </summary>
            SEQ_STATE_INIT = 0, // Initializing
            SEQ_STATE_START,
            SEQ_STATE_WAIT_END_CMPS_ADD,
            SEQ_STATE_WAIT_END_CARD_SET,
            SEQ_STATE_WAIT_END_PRM_VAL_SET,
            SEQ_STATE_WAIT_END_RMT_CTRL,
            SEQ_STATE_NUM  // Number of Step
        }

        /// <summary>
        /// Sequence Sate
        /// </summary>
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /// <summary>
        /// Child sequences created when their stage begins, each given this sequence as parent;
        /// each stays null until then, and its wait state reads its ExecState and SeqState to
        /// decide the outcome.
        /// </summary>
        private Sequence_ComponentsAdd m_seqCptsAdd;
        private Sequence_CardSet m_seqCardSet;
        private Sequence_ParameterValueSet m_seqPrmValSet;

        /// <summary>
        /// Starts at START; INIT is reached only when the whole chain has finished.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Dictionary entries of Info["list"]; each is read for the diagram object under "object"
        /// and, when present, parameter value entries under "list".
        /// </summary>
        private List<Object> m_cpts;
        /// <summary>
        /// Card name taken from a string entry of Info["list"]; a later string overwrites an
        /// earlier one, and it stays empty when none is given.
        /// </summary>
        private string m_card = string.Empty;
        /// <summary>
        /// Frame that AddObjects put the added objects into, or null; passed on to the card set
        /// sequence.
        /// </summary>
        private GoObject m_inunode = null;

        /// <summary>
        /// The base receives the ObjectAdd command and reply names, the optional parent, the wait
        /// cursor flag and a timeout value of 60000.
        /// </summary>
        public Sequence_ObjectAdd(Dictionary<string, Object> info, Memory.LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_ObjectAdd", info, "rep_ObjectAdd", db, seq, waitCursor, 60000)
        {
            m_cpts = new List<object>();
        }

        ~Sequence_ObjectAdd()
        { }

        /// <summary>
        /// Runs one step while the base reports RUN, sending success when a step reaches INIT and
        /// failure when a step returns false; on END the device document's transaction opened in
        /// SeqStart is finished, without regard to whether the run succeeded. No exception handling
        /// wraps this method.
        /// </summary>
        protected override void Cycle()
        {
            EXEC_STATE state = ExecState;
            if (state == EXEC_STATE.EXEC_STATE_RUN)
            {
                // メインシーケンス実行
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 更新完了
                        SendResult(RepSeqResult.Success, Info, 100);
                    }
                }
                else
                {
                    SendResult(RepSeqResult.Failed, Info);
                }
            }

            // ExecState is read again after the step; Info["devUID"] must parse as a Guid here,
            // and nothing is finished when no document is found for that device.
            if (ExecState == EXEC_STATE.EXEC_STATE_END)
            {
                // シーケンス終了時はトランザクションの終了を行う。
                if (Info.ContainsKey("devUID"))
                {
                    Guid deviceUID = Guid.Parse(Info["devUID"].ToString());
                    DiagramDoc doc = LocalDB.GetControllerDiagramDoc(deviceUID);
                    if (doc != null)
                    {
                        doc.FinishTransaction("");
                    }
                }

            }

            base.Cycle();
        }

        /// <summary>
        /// Timeout override: it only sends a failed result with the original Info.
        /// </summary>
        protected override void Timeout()
        {
            SendResult(RepSeqResult.Failed, Info);
        }

        /// <summary>
        /// シーケンス実行
        /// </summary>
        /// <returns></returns>
        private bool ExecSequence()
        {
            // Dispatches one step for the current state; INIT or any unhandled state returns
            // false, which Cycle reports as failure.
            bool ret = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD:
                    ret = SeqWaitEndCptsAdd();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET:
                    ret = SeqWaitEndCardSet();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_END_PRM_VAL_SET:
                    ret = SeqWaitEndPrmValSet();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_END_RMT_CTRL:
                    ret = SeqWaitEndRmtCtrlSet();
                    break;

                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 状態：初期状態
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            bool ret = true;

            // Both devUID and list are required in Info; without either the step fails before
            // anything is added or any transaction opened.
            if (!Info.ContainsKey("devUID") ||
                !Info.ContainsKey("list"))
            {
                ret = false;
            }

            if (ret)
            {
                List<object> objcpts = Info["list"] as List<object>;
                // Dictionary entries become objects to add and string entries set the card name;
                // entries of any other type are ignored.
                foreach (object obj in objcpts)
                {
                    if (obj is Dictionary<string, object>)
                    {
                        Dictionary<string, object> indic = obj as Dictionary<string, object>;
                        m_cpts.Add(indic);
                    }
                    else if (obj is string) // カードセット情報が渡された
                    {
                        m_card = obj as string;
                    }
                }
            }

            if (ret)
            {
                // トランザクション開始
                Guid deviceUID = Guid.Parse(Info["devUID"].ToString());
                // The transaction is opened before AddObjects changes the document, and Cycle
                // finishes it when the sequence ends.
                DiagramDoc doc = LocalDB.GetControllerDiagramDoc(deviceUID);

                doc.StartTransaction();

                // コンポーネント追加コマンド送信
                ret = SeqAddCpts();
            }
            return ret;
        }

        /// <summary>
        /// 各シーケンスの順次送信
        /// </summary>
        /// <returns></returns>
        private bool SeqAddCpts()
        {
            bool ret = true;

            // AddObjects returning false, including a refusal from CanAdd, ends the step with
            // false before any command is sent.
            ret = AddObjects();

            if (ret)
            {
                // Only DiagramNode objects are registered as components; each becomes cptUID in
                // braced Guid form, prmAddr "512/" plus the node's No (No 7 gives "512/7") and
                // cptName.
                List<object> lcptpa = new List<object>();

                // UIDとパラメータアドレスリストを作る
                foreach (Dictionary<string, object> obj in m_cpts)
                {
                    if (obj["object"] is DiagramNode)
                    {
                        DiagramNode cpnode = obj["object"] as DiagramNode;

                        Dictionary<string, object> link = new Dictionary<string, object>();
                        link.Add("cptUID", cpnode.UID.ToString("B"));
                        link.Add("prmAddr", "512/" + cpnode.No);
                        link.Add("cptName", cpnode.Name);
                        lcptpa.Add(link);
                    }
                }

                // With no component nodes in the batch, e.g. only frames or text, the whole chain
                // is skipped and the sequence completes at once.
                if (lcptpa.Count != 0)
                {
                    // The child gets the same devUID and this sequence as parent, and the commands
                    // it needs reach it through SeqWaitEndCptsAdd.
                    Dictionary<string, object> addCpt = new Dictionary<string, object>();
                    addCpt.Add("devUID", Info["devUID"]);
                    addCpt.Add("list", lcptpa);

                    // コンポーネント追加コマンド送信
                    m_seqCptsAdd = new Sequence_ComponentsAdd(addCpt, LocalDB, this);

                    if (m_seqCptsAdd == null)
                    {
                        ret = false;
                    }

                    if (ret)
                    {
                        ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD);
                    }
                }
                else
                {
                    // 終了状態へ遷移
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return ret;
        }

        /// <summary>
        /// 状態：コンポーネント追加完了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitEndCptsAdd()
        {
            bool ret = true;

            // While the child runs, every command received by this sequence is forwarded to it;
            // once it stops, it counts as successful only if its own state ended at INIT.
            if (m_seqCptsAdd.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> cmdList = new List<SequenceCommand>();
                PopReceiveInfoList(ref cmdList);
                foreach (SequenceCommand cmd in cmdList)
                {
                    m_seqCptsAdd.PushReceiveInfo(cmd);
                }
            }
            else if (m_seqCptsAdd.SeqState != Sequence_ComponentsAdd.SEQ_STATE.SEQ_STATE_INIT)
            {
                ret = false;
            }
            else
            {
                // カードの場合はカード情報の設定へ
                if (IsSlotCptObject())
                {
                    // Slot category nodes take precedence and get the card set, then parameters.
                    // Otherwise Solmevan category nodes get the remote control command with no
                    // parameter set, and all other batches go straight to parameters.
                    ret = SeqCardSet();
                }
                else if (IsSolmevanCptObject())
                {
                    ret = SeqRmtCtrlSet();
                }
                else
                {
                    ret = SeqPrmValSet();
                }
            }
            return ret;
        }

        /// <summary>
        /// リモコンセット状態へ遷移
        /// </summary>
        /// <returns></returns>
        private bool SeqRmtCtrlSet()
        {
            bool ret = true;

            // Sends only the first component's data: the first entry of Info["list"], then the
            // first entry of that entry's own "list"; any missing or mistyped level returns false
            // without a state change.
            List<object> list = Info["list"] as List<object>;
            if (list == null)
            {
                return false;
            }

            Dictionary<string, object> devdic = list[0] as Dictionary<string, object>;
            if (devdic == null)
            {
                return false;
            }

            List<object> objcpts = devdic["list"] as List<object>;
            if (objcpts == null)
            {
                return false;
            }

            Dictionary<string, object> cptdic = objcpts[0] as Dictionary<string, object>;
            if (cptdic == null)
            {
                return false;
            }

            // Sent directly through ConnecterInterface rather than through a child sequence, so
            // the reply is awaited in SeqWaitEndRmtCtrlSet.
            ret = ConnecterInterface.set("cmdSeq_RmtCtrl", cptdic);

            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_RMT_CTRL);
            }
            return ret;
        }

        /// <summary>
        /// リモコン設定完了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitEndRmtCtrlSet()
        {
            bool ret = true;
            List<SequenceCommand> cmdList = new List<SequenceCommand>();
            PopReceiveInfoList(ref cmdList);
            // An empty receive list keeps waiting without changing state.
            if (cmdList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommand cmd in cmdList)
            {
                // Only the repSeq_RmtCtrl reply decides: its seqResult, parsed as UInt32, must
                // equal RepSeqResult.Success; other commands popped here are dropped.
                if (cmd.Key == "repSeq_RmtCtrl")
                {
                    if (UInt32.Parse(cmd.Info["seqResult"].ToString()) != RepSeqResult.Success)
                    {
                        ret = false;
                    }

                    if (ret)
                    {
                        // 終了状態へ遷移
                        ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// カードセット状態へ遷移
        /// </summary>
        /// <returns></returns>
        private bool SeqCardSet()
        {
            bool ret = true;
            // カードセットコマンドの送信
            Dictionary<string, object> CardSetObject = new Dictionary<string, object>();
            // The card set receives the card name from the input list and m_inunode as its object,
            // which is null when AddObjects placed nothing into a frame.
            CardSetObject.Add("devUID", Info["devUID"]);
            CardSetObject.Add("name", m_card);
            CardSetObject.Add("object", m_inunode);
            m_seqCardSet = new Sequence_CardSet(CardSetObject, LocalDB, this);

            if (m_seqCardSet == null)
            {
                ret = false;
            }

            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CARD_SET);
            }
            return ret;
        }

        /// <summary>
        /// 状態：カード設定完了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitEndCardSet()
        {
            bool ret = true;
            // Same pattern as SeqWaitEndCptsAdd; on success it continues with the parameter set,
            // so slot components pass through both stages.
            if (m_seqCardSet.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> cmdList = new List<SequenceCommand>();
                PopReceiveInfoList(ref cmdList);
                foreach (SequenceCommand cmd in cmdList)
                {
                    m_seqCardSet.PushReceiveInfo(cmd);
                }
            }
            else if (m_seqCardSet.SeqState != Sequence_CardSet.SEQ_STATE.SEQ_STATE_INIT)
            {
                ret = false;
            }
            // パラメータ値設定
            else
            {
                ret = SeqPrmValSet();
            }
            return ret;
        }


        /// <summary>
        /// パラメータ値設定状態へ遷移
        /// </summary>
        /// <returns></returns>
        private bool SeqPrmValSet()
        {
            bool ret = true;

            // Collects the "list" entries of every object dictionary into one flat list, each
            // entry cast to Dictionary<string, object>; e.g. two objects with 3 and 2 entries give
            // one list of 5.
            List<object> lprmval = new List<object>();
            foreach (Dictionary<string, object> obj in m_cpts)
            {
                if (obj.ContainsKey("list"))
                {
                    List<object> ldic = obj["list"] as List<object>;

                    foreach (Dictionary<string, object> link in ldic)
                    {
                        lprmval.Add(link);
                    }
                }
            }

            // No parameter entries means nothing to set, and the sequence completes.
            if (lprmval.Count != 0)
            {
                Dictionary<string, object> prmval = new Dictionary<string, object>();
                prmval.Add("devUID", Info["devUID"]);
                prmval.Add("list", lprmval);

                m_seqPrmValSet = new Sequence_ParameterValueSet(prmval, LocalDB, this);

                if (m_seqPrmValSet != null)
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_PRM_VAL_SET);
                }
            }
            else
            {
                // 終了状態へ遷移
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }

        /// <summary>
        /// 状態：パラメータ値設定完了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitEndPrmValSet()
        {
            bool ret = true;

            // Last stage of every path except remote control: forwards commands while the child
            // runs, then completes if the child ended at INIT.
            if (m_seqPrmValSet.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> cmdList = new List<SequenceCommand>();
                PopReceiveInfoList(ref cmdList);
                foreach (SequenceCommand cmd in cmdList)
                {
                    m_seqPrmValSet.PushReceiveInfo(cmd);
                }
            }
            else if (m_seqPrmValSet.SeqState != Sequence_ParameterValueSet.SEQ_STATE.SEQ_STATE_INIT)
            {
                ret = false;
            }
            else
            {
                // 終了状態へ遷移
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }


        /// <summary>
        /// 渡されてきたものをDiagramDocに追加する 
        /// </summary>
        /// <returns></returns>
        private bool AddObjects()
        {
            bool ret = true;
            string devuid = Info["devUID"].ToString();
            DiagramView view = LocalDB.GetControllerDiagramView(Guid.Parse(devuid));
            DiagramDoc doc = LocalDB.GetControllerDiagramDoc(Guid.Parse(devuid));
            // Info must hold "fromStamp" as a bool; here it only controls whether CanAdd shows the
            // information dialogs.
            bool fromStamp = (bool)Info["fromStamp"];

            // 何もせず返す
            if (view == null) { return false; }
            if (doc == null) { return false; }
            // These checks run before the selection is touched, so a refusal leaves the view as it
            // was.
            if (!CanAdd(view, fromStamp)) { return false; }

            DiagramSelection ds = view.Selection as DiagramSelection;
            // The selection is cleared without raising the finished event; that event is raised
            // once at the end, after every new object has been selected.
            ds.ClearNoRaiseSelectionFinished();
            GoObject firstadd = null;		// 同時に追加されたもののうち、最初に追加されたもの
            DiagramUserBlockNode lastBlockNode = null;		// 追加されたオブジェクトを持つフレーム

            // First pass only finds the first GoObject in list order; that object alone decides
            // which frame, if any, receives the batch.
            foreach (Dictionary<string, object> dic in m_cpts)	// オブジェクトリスト
            {
                if (dic["object"] is GoObject)
                {
                    GoObject obj = dic["object"] as GoObject;

                    if (firstadd == null)
                    {
                        firstadd = obj;
                    }
                }
            }
            lastBlockNode = null;
            foreach (Dictionary<string, object> dic in m_cpts)	// オブジェクトリスト
            {
                if (dic["object"] is GoObject)
                {
                    GoObject obj = dic["object"] as GoObject;

                    // Each DiagramNode takes the label doc.GetNotSufferIDiagramNodeLabel returns
                    // for it before it is placed.
                    if (obj is DiagramNode)
                    {
                        DiagramNode node = obj as DiagramNode;
                        string newLabel = doc.GetNotSufferIDiagramNodeLabel(node);
                        node.Info.SetLabel(newLabel);
                    }
                    else if (obj is DiagramUserBlockNode)	// ユーザフレームはここで追加する
                    {
                        // Frames are added to the document right here, so the Contains check below
                        // skips them and this method never puts a frame inside another frame.
                        view.Document.Add(obj);
                    }

                    // Objects not yet in the document are placed: the first object picks the
                    // target frame by what lies under its location, and later objects follow
                    // lastBlockNode.
                    if (!view.Document.Contains(obj))
                    {
                        if (firstadd == obj)
                        {
                            // A frame under the first object receives it only when expanded; a
                            // collapsed frame or no frame sends the object to the document top
                            // level with lastBlockNode left null, so the rest of the batch goes
                            // there too.
                            GoObject overObj = view.PickObjectUserBlock(obj.Location, true);
                            if (overObj != null)
                            {
                                DiagramUserBlockNode frame = overObj as DiagramUserBlockNode;

                                if (frame.IsExpanded)
                                {
                                    frame.AddDiagramObject(obj, view);
                                    // After moving into the frame the location is recomputed from
                                    // the truncated position, the size, the view's minimum and
                                    // maximum location and the new parent; nodes adjust their
                                    // icon, text nodes themselves.
                                    if (obj is IDiagramNode)
                                    {
                                        IDiagramNode dnode = obj as IDiagramNode;
                                        //表示含む全体を入れた座標
                                        dnode.Icon.Location = Utility.AdjustPosition(
                                            Point.Truncate(dnode.Icon.Location), 
                                            dnode.Icon.Size,
                                            DesignerDefVal.VIEW_MIN_LOCATION,
                                            DesignerDefVal.VIEW_MAX_LOCATION,
                                            dnode.GoObject.Parent);
                                    }
                                    else if (obj is DiagramTextNode)
                                    {
                                        DiagramTextNode dTextNode = obj as DiagramTextNode;
                                        dTextNode.Location = Utility.AdjustPosition(
                                            Point.Truncate(dTextNode.Location),
                                            dTextNode.Size,
                                            DesignerDefVal.VIEW_MIN_LOCATION,
                                            DesignerDefVal.VIEW_MAX_LOCATION,
                                            dTextNode.Parent);
                                    }
                                    lastBlockNode = frame;
                                }
                                else
                                {
                                    view.Document.Add(obj);
                                }
                            }
                            else
                            {
                                view.Document.Add(obj);
                            }
                        }
                        // もしも前回のブロックノードがあれば、userobjをそこにAdd
                        else if (lastBlockNode != null)
                        {
                            // Later objects join the same frame as the first one and get the same
                            // position adjustment.
                            lastBlockNode.AddDiagramObject(obj, view);
                            if (obj is IDiagramNode)
                            {
                                IDiagramNode dnode = obj as IDiagramNode;
                                //表示含む全体を入れた座標
                                dnode.Icon.Location = Utility.AdjustPosition(
                                        Point.Truncate(dnode.Icon.Location),
                                        dnode.Icon.Size,
                                        DesignerDefVal.VIEW_MIN_LOCATION,
                                        DesignerDefVal.VIEW_MAX_LOCATION,
                                        dnode.GoObject.Parent);
                            }
                            else if (obj is DiagramTextNode)
                            {
                                DiagramTextNode dTextNode = obj as DiagramTextNode;
                                dTextNode.Location = Utility.AdjustPosition(
                                    Point.Truncate(dTextNode.Location),
                                    dTextNode.Size,
                                    DesignerDefVal.VIEW_MIN_LOCATION,
                                    DesignerDefVal.VIEW_MAX_LOCATION,
                                    dTextNode.Parent);
                            }
                        }
                        else
                        {
                            view.Document.Add(obj);
                        }
                    }

                    // Every GoObject in the batch is selected, including ones the document already
                    // contained.
                    view.Selection.Add(obj);
                }
            }

            view.RaiseSelectionFinished();
            view.Focus();

            // Kept for SeqCardSet, which passes it to the card set sequence.
            m_inunode = lastBlockNode;

            return ret;
        }



        /// <summary>
        /// 状態遷移処理
        /// </summary>
        /// <param name="seqState"></param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            // Always returns true. Sets the state, calls NextStep, and for every state except INIT
            // sends Continue with progress 100 / 6 × state, truncated, e.g. WAIT_END_RMT_CTRL (5)
            // gives 83.
            bool ret = true;

            m_seqState = seqState;

            NextStep();

            // 初期状態でない場合
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float per = 100f / (Int32)SEQ_STATE.SEQ_STATE_NUM;
                float stat = per * (Int32)seqState;

                SendResult(RepSeqResult.Continue, Info, (Int32)stat);
            }

            return ret;
        }


        private bool CanAdd(DiagramView view, bool fromStamp)
        {

            DiagramNode node;
            List<string> summaryMsgList = new List<string>();

            // Refuses with a warning while isShowSetup reports true for the application, and while
            // the system is online; both checks come before any counting.
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                ShowMessageBox(Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return false;
            }
            //コンポーネントをペーストしようとした時、オンラインシステムならば、
            if (Utility.isOnlineSystem(LocalDB))
            {
                //このサーバーはオンライン状態のため、設計を行えません。
                ShowMessageBox(Properties.Resources.MTXEDITOR_ONLINE,
                    "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            Dictionary<string, Int32> compCount;

            // m_cpts holds only dictionaries, so this cast holds. Counts of the components to add
            // and of those already in the document are summed into compCount, and any message the
            // limit check produces refuses the add.
            List<Dictionary<string, Object>> objcpts = m_cpts.ConvertAll(x => (Dictionary<string, Object>)x);
            // 追加するコンポーネント数量を取得
            Utility.GetComponentTotalCount(out compCount, objcpts);

            // 既存のコンポーネント数量を加算
            Utility.GetComponentTotalCountContinue(ref compCount, view.Document as DiagramDoc);

            bool isSpeech = false;
            bool isPaging = false;

            // Flags whether the batch holds nodes of two specific category IDs, compared in upper
            // case, for the information dialogs below.
            foreach (Dictionary<string, object> dic in m_cpts)	// オブジェクトリスト
            {
                if (dic.ContainsKey("object"))
                {
                    node = dic["object"] as DiagramNode;
                    if (node != null && node.Category != null)
                    {
                        string cateid = Utility.ToString(node.Category.ID).ToUpper();
                        if (cateid == "{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}")
                        {
                            isSpeech = true;
                        }
                        else if (cateid == "{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}")
                        {
                            isPaging = true;
                        }
                    }
                }
            }


            // コンポーネントの数量
            summaryMsgList = new List<string>();
            Utility.GetComponentTotalCountMsgList(ref summaryMsgList, compCount);
            if (summaryMsgList.Count > 0)
            {
                string summary = string.Join(System.Environment.NewLine, summaryMsgList.ToArray());
                ShowMessageBox(summary, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return false;
            }

            //パラメータ数の確認
            GoCollection gc = new GoCollection();
            // The parameter limit is checked for the view together with every GoObject in the
            // batch.
            foreach (Dictionary<string, object> dic in m_cpts)	// オブジェクトリスト
            {
                if (dic["object"] is GoObject)
                {
                    gc.Add(dic["object"] as GoObject);
                }
            }
            if (!Utility.IsNumberOfParameterInView(view, gc))
            {
                ShowMessageBox(Designer.Properties.Resources.PARAMETER_MAX_COUNT,
                    "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }

            //マイクスピーチ情報提供
            if (!fromStamp)
            {
                // Stamp adds skip the dialogs. The dialog is shown only while the global
                // ShowSpeechMessage flag is set, and on OK the flag takes the dialog's
                // isShowStampMsg answer; the dialog never refuses the add.
                if (isSpeech)
                {
                    //メインウインドウ情報格納場所にメッセージスキップ情報を持たせるようにする
                    GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                    if (globalDB.MainWindowInfo.ShowSpeechMessage)
                    {
                        InformationDialog showDlg = new InformationDialog(InformationDialog.MSG_TYPE.SPEECH_PRIVACY);
                        Utility.SetDlgStartPositionCursorAtCenter(showDlg, Cursor.Position);
                        if (ShowDialog(showDlg) == System.Windows.Forms.DialogResult.OK)
                        {
                            globalDB.MainWindowInfo.ShowSpeechMessage = showDlg.isShowStampMsg();
                        }
                    }
                }
            }
            // ページング情報提供
            if (!fromStamp)
            {
                // Same handling for paging nodes with ShowPagingMessage; both dialogs can appear
                // for one batch.
                if (isPaging)
                {
                    //メインウインドウ情報格納場所にメッセージスキップ情報を持たせるようにする
                    GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                    if (globalDB.MainWindowInfo.ShowPagingMessage)
                    {
                        InformationDialog showDlg = new InformationDialog(InformationDialog.MSG_TYPE.PAGING);
                        Utility.SetDlgStartPositionCursorAtCenter(showDlg, Cursor.Position);
                        if (ShowDialog(showDlg) == System.Windows.Forms.DialogResult.OK)
                        {
                            globalDB.MainWindowInfo.ShowPagingMessage = showDlg.isShowStampMsg();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True if any DiagramNode in the batch has one of two category IDs, compared
        /// case-insensitively in braced Guid form; non-node objects are ignored.
        /// </summary>
        private bool IsSlotCptObject()
        {
            foreach (Dictionary<string, object> obj in m_cpts)
            {
                object node = obj["object"];

                if (node is DiagramNode)
                {
                    DiagramNode cptnode = node as DiagramNode;

                    string categoryID = cptnode.Category.ID.ToString("B");

                    if (string.Compare(categoryID, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0
                        || string.Compare(categoryID, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same test with a single category ID; SeqWaitEndCptsAdd consults it only when
        /// IsSlotCptObject returned false.
        /// </summary>
        private bool IsSolmevanCptObject()
        {
            foreach (Dictionary<string, object> obj in m_cpts)
            {
                object node = obj["object"];

                if (node is DiagramNode)
                {
                    DiagramNode cptnode = node as DiagramNode;

                    string categoryID = cptnode.Category.ID.ToString("B");

                    if (string.Compare(categoryID, "{9E529452-0E52-4684-8439-4356DBA2A657}", true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

}
