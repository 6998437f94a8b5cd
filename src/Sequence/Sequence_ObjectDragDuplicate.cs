/*
 * Duplicates the diagram objects dragged with Ctrl held, then copies each source component's
 * values onto its new copy. Cycle drives a small state machine: SeqStart checks the drop, copies
 * and re-parents the objects and starts a child Sequence_ComponentsAdd. SeqWaitEndCptsAdd passes
 * incoming messages to that child, and when it succeeds asks for the source components' values.
 * SeqWaitGetCptVal rewrites the reply so it targets the copies and sends it back as a set request,
 * and SeqWaitSetCptVal waits for its result. m_copies links each source UID to its copy's UID
 * across these steps, and the transaction opened in SeqStart is closed when the sequence ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using Designer;

namespace Designer.Sequence
{
    /// <summary>
    ///Ctrl+Dragによる複製Sequence
    /// </summary>
    class Sequence_ObjectDragDuplicate : Sequence
    {
        /// <summary>
        /// Steps of the duplicate sequence. The numeric values matter: NextState reports progress
        /// as 20 times the value, and SEQ_STATE_INIT (0) is the finished state that makes Cycle
        /// send the final result.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,
            SEQ_STATE_START,                // 開始
            SEQ_STATE_WAIT_END_CMPS_ADD,    // コンポーネントの追加終了待ち
            SEQ_STATE_WAIT_GET_CPT_VAL,     // コンポーネントの値を取得
            SEQ_STATE_WAIT_SET_CPT_VAL,     // コンポーネントの値を設定
            SEQ_STATE_NUM
        }

        /// <summary>
        /// Maps each source component UID to the UID of its new copy, both in Guid "B" form (braces
        /// around the hyphenated digits). Filled in SeqStart and read in SeqWaitGetCptVal to turn a
        /// reply about a source into a write to its copy.
        /// </summary>
        private Dictionary<string, string> m_copies;
        /// <summary>
        /// Objects produced by the paste. SeqStart builds the component lists from it, and
        /// SeqWaitEndCptsAdd reads it again to request the source values.
        /// </summary>
        private GoCollection m_pasteObjects;

        /// <summary>
        /// Starts at SEQ_STATE_START rather than SEQ_STATE_INIT, because INIT means the sequence
        /// has finished.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;           // SEQUENCE用状態変数

        /// <summary>
        /// Child sequence that registers the new components. It is created in SeqStart and given
        /// this sequence as its parent; SeqWaitEndCptsAdd forwards messages to it and checks its
        /// end state.
        /// </summary>
        private Sequence_ComponentsAdd m_seqCptsAdd = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="db"></param>
        public Sequence_ObjectDragDuplicate(System.Collections.Generic.Dictionary<string, object> info, LocalDatabase db,
                                                Sequence seq = null, bool waitCursor = false)
            : base("cmd_ObjectDragDuplicate", info, "rep_ObjectDragDuplicate", db, seq, waitCursor, 60000)
        {
            m_copies = new Dictionary<string, string>();
            m_pasteObjects = new GoCollection();

        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_ObjectDragDuplicate()
        {
        }

        /// <summary>
        /// Runs once per scheduling step. While running it advances one state and reports success
        /// at 100 once the state reaches INIT, or ERR_STOP when a step fails. Clean-up runs only
        /// once the sequence has ended.
        /// </summary>
        protected override void Cycle()
        {
            EXEC_STATE execState = ExecState;
            if (execState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(RESULT_OK, Info, 100);
                    }
                }
                else
                {
                    SendResult(CMD_STS.ERR_STOP, Info, 0);
                }
            }

            // 終了要求の場合にのみEND処理を行う
            if (ExecState == EXEC_STATE.EXEC_STATE_END)
            {
                ClearPasteObjectInfo();

                // Closes the transaction that SeqStart opened on the same document, so the whole
                // duplicate forms one unit.
                if (Info.ContainsKey("devUID"))
                {
                    Guid uid = Guid.Parse(Info["devUID"].ToString());
                    DiagramDoc doc = ((LocalDatabase)LocalDB).GetControllerDiagramDoc(uid);
                    doc.FinishTransaction("");
                }
            }
        }

        protected override void Timeout()
        {
            SendResult(CMD_STS.ERR_STOP, Info, 0);
        }

        /**
         * 実行SEQUENCE処理
        */
        private bool ExecSequence()
        {
            bool bRet = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    bRet = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD:
                    bRet = SeqWaitEndCptsAdd();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL:
                    bRet = SeqWaitGetCptVal();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VAL:
                    bRet = SeqWaitSetCptVal();
                    break;
                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// 開始要求
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            bool ret = true;
            // キーのチェック
            if (!Info.ContainsKey("devUID"))
            {
                ret = false;
            }

            string strDevUID = Info["devUID"].ToString();
            DiagramDoc srcDoc = ((LocalDatabase)LocalDB).GetControllerDiagramDoc(Guid.Parse(strDevUID));
            DiagramView view = ((LocalDatabase)LocalDB).GetControllerDiagramView(Guid.Parse(strDevUID));

            // コンポーネント一括作成開始
            GoSelection dragSelection = Info["goSelection"] as GoSelection;
            if (ret)
            {
                srcDoc.StartTransaction();
            }

            #region ユーザブロック上への貼り付け拒否
            // 貼り付け位置の取得
            Point cursorPos = view.PointToClient(Cursor.Position);
            // The cursor is converted from screen to view-client to document coordinates so
            // PickObjectUserBlock can look in document space.
            PointF copyToPoint = view.ConvertViewToDoc(cursorPos);
            #endregion

            if (srcDoc != null && view != null && dragSelection != null)
            {
                if (!CanDuplicate(srcDoc, dragSelection))
                {
                    return false;
                }

                view.BaseCopySelection(dragSelection, (SizeF)Info["sizefOffset"], (bool)Info["boolGrid"]);

                // Takes the objects the paste created, then renews the document's paste list so
                // the next paste starts from an empty set.
                m_pasteObjects = srcDoc.GetPasteObjects();
                srcDoc.RenewPasteObjects();

                #region ユーザブロック上への貼り付け対策
                // リンク以外の貼り付けオブジェクトのParentがない場合かつ
                // プレビュー表示中のユーザブロック上の場合、ユーザブロック上への貼り付け
                // 貼り付けできないオブジェクトは、リンク以外のコピー可能オブジェクトにぶら下がるリンク
                GoCollection removeLinks = new GoCollection();
                foreach (GoObject obj in m_pasteObjects)
                {
                    // Only parentless (top-level) copies are candidates to be moved into the user
                    // block under the drop point.
                    if (obj.Parent == null)
                    {
                        GoObject pickObj = view.PickObjectUserBlock(copyToPoint, true);
                        if (pickObj != null)
                        {
                            DiagramUserBlockNode userblockObj = pickObj as DiagramUserBlockNode;
                            // Applies only when the block under the cursor is expanded and the
                            // copy is not itself a user block.
                            if (userblockObj.IsExpanded && !(obj is DiagramUserBlockNode))
                            {
                                // リンク以外の貼り付けオブジェクトのParentがない場合かつ
                                // プレビュー表示中のユーザブロック上の場合、ユーザブロック上への貼り付け
                                // 貼り付けできないオブジェクトにぶら下がるリンクは除去する
                                if (obj is DiagramLink)
                                {
                                    DiagramLink link = obj as DiagramLink;
                                    // A link with a user block at either end cannot be moved
                                    // inside the block, so it is set aside to be removed instead.
                                    if (link.FromNode is DiagramUserBlockNode || link.ToNode is DiagramUserBlockNode)
                                    {
                                        removeLinks.Add(link);
                                        continue;
                                    }
                                }
                                // After re-parenting, the position is clamped between
                                // VIEW_MIN_LOCATION and VIEW_MAX_LOCATION relative to the new
                                // parent. Nodes are clamped through their Icon and text nodes
                                // directly.
                                userblockObj.AddDiagramObject(obj, view);
                                if (obj is IDiagramNode)
                                {
                                    IDiagramNode node = obj as IDiagramNode;
                                    node.Icon.Location = Utility.AdjustPosition(Point.Truncate(node.Icon.Location), node.Icon.Size,
                                                                                    DesignerDefVal.VIEW_MIN_LOCATION,
                                                                                    DesignerDefVal.VIEW_MAX_LOCATION, node.GoObject.Parent);
                                }
                                else if (obj is DiagramTextNode)
                                {
                                    DiagramTextNode node = obj as DiagramTextNode;
                                    node.Location = Utility.AdjustPosition(Point.Truncate(node.Location), node.Size,
                                                                                    DesignerDefVal.VIEW_MIN_LOCATION,
                                                                                    DesignerDefVal.VIEW_MAX_LOCATION, node.Parent);
                                }
                            }
                        }
                    }
                }
                // Links are gathered first and removed after the loop, so m_pasteObjects is not
                // changed while it is being enumerated. Each link is dropped from the list and
                // removed from the document.
                foreach (GoObject obj in removeLinks)
                {
                    m_pasteObjects.Remove(obj);
                    obj.Remove();
                }
                #endregion

                {
                    // Only top-level copies are selected: an object whose parent user block is
                    // also among the pasted objects is skipped, because it travels with that
                    // block.
                    GoCollection importSelection = new GoCollection();
                    foreach (GoObject obj in m_pasteObjects)
                    {
                        if ((obj.Parent) is DiagramUserBlockNode)
                        {
                            DiagramUserBlockNode userBlock = (obj.Parent) as DiagramUserBlockNode;
                            if (m_pasteObjects.Contains(userBlock))
                            {
                                continue;
                            }
                        }
                        importSelection.Add(obj);
                    }


                    view.Selection.AddRange(importSelection);
                }

                #region コピーコンポーネントの作成
                List<object> dstCptList = new List<object>();

                foreach (GoObject obj in m_pasteObjects)
                {
                    // パラメータコンポーネントは、コンポーネント生成対象外とする（貼り付け時と同様の仕様）
                    if (obj is DiagramNode)
                    {
                        DiagramNode srcNode = obj as DiagramNode;

                        // Key is the source node's UID from CopyInfo, value is the copy's own UID.
                        // Dictionary.Add throws if the same source UID appears twice.
                        m_copies.Add(srcNode.CopyInfo.UID.ToString("B"), srcNode.UID.ToString("B"));

                        //　送信するコンポーネント一覧情報
                        Dictionary<string, object> dstCpt = new Dictionary<string, object>();
                        dstCpt.Add("cptUID", srcNode.UID.ToString("B"));
                        // The address is "512/" plus the copy's number. For example, node No 7
                        // gives "512/7".
                        dstCpt.Add("prmAddr", "512/" + srcNode.No.ToString());
                        dstCpt.Add("cptName", srcNode.Name);
                        dstCpt.Add("category", "");
                        dstCpt.Add("data", "");

                        dstCptList.Add(dstCpt);
                    }
                }
                #endregion

                // Both lists grow together for each DiagramNode, so either being empty means
                // nothing needs registering and the sequence ends at once.
                if (dstCptList.Count != 0 && m_copies.Count != 0)
                {
                    Dictionary<string, object> cptsSentInfo = new Dictionary<string, object>();

                    cptsSentInfo.Add("devUID", Info["devUID"]);
                    cptsSentInfo.Add("list", dstCptList);

                    // The child receives devUID and the list of new components. Passing this as
                    // the parent lets it take part in the same message flow.
                    m_seqCptsAdd = new Sequence_ComponentsAdd(cptsSentInfo, LocalDB, this);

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
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Waits for the child add sequence. While it runs, every message this sequence receives is
        /// passed on to it. If it ends anywhere other than its INIT state, this step fails.
        /// Otherwise a value request is sent for the source components.
        /// </summary>
        private bool SeqWaitEndCptsAdd()
        {
            bool ret = true;

            // コンポーネントの追加終了待ち
            if (m_seqCptsAdd.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommand> seqCmdList = new List<SequenceCommand>();
                PopReceiveInfoList(ref seqCmdList);

                foreach (SequenceCommand seqCmd in seqCmdList)
                {
                    m_seqCptsAdd.PushReceiveInfo(seqCmd);
                }
            }
            else if ((int)m_seqCptsAdd.SeqState != (int)Sequence_ComponentsAdd.SEQ_STATE.SEQ_STATE_INIT)
            {
                ret = false;
            }
            else
            {
                // コピーもとのコンポーネントの情報を取得
                string strSrcDevUID = Info["devUID"].ToString();
                DiagramDoc srcDoc = ((LocalDatabase)LocalDB).GetControllerDiagramDoc(Guid.Parse(strSrcDevUID));

                List<object> dstCptList = new List<object>();

                // コピーコンポーネントの値取得要求送信
                foreach (GoObject obj in m_pasteObjects)
                {
                    if (obj is DiagramNode)
                    {
                        DiagramNode node = obj as DiagramNode;
                        //　送信するコンポーネント一覧情報
                        Dictionary<string, object> dstCpt = new Dictionary<string, object>();
                        dstCpt.Add("cptUID", node.CopyInfo.UID.ToString("B"));
                        dstCpt.Add("prmAddr", "512/" + node.CopyInfo.Node.No.ToString());
                        dstCpt.Add("cptName", node.CopyInfo.Node.Name);

                        dstCptList.Add(dstCpt);
                    }
                }
                Dictionary<string, object> cptsGetInfo = new Dictionary<string, object>();

                cptsGetInfo.Add("devUID", Info["devUID"]);
                cptsGetInfo.Add("list", dstCptList);

                // The request is passed by ref, so ConnecterInterface.get may update cptsGetInfo.
                // Only a true return moves on to waiting for the reply.
                ret = ConnecterInterface.get("cmd_CptVals", ref cptsGetInfo);
                if (ret)
                {
                    // 次のSTATE状態
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL);
                }
            }

            return ret;
        }

        /// <summary>
        /// コンポーネントの値取得仕様
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitGetCptVal()
        {
            bool ret = true;
            List<SequenceCommand> recMsgList = new List<SequenceCommand>();
            PopReceiveInfoList(ref recMsgList);

            if (recMsgList.Count == 0)
            {
                return true;
            }

            // 取得したレスポンスをパース
            foreach (SequenceCommand recMsg in recMsgList)
            {
                if (recMsg.Key == "rep_GetCptVals")
                {
                    if (!bool.Parse(recMsg.Info["result"].ToString()))
                    {
                        ret = false;
                    }

                    if (ret)
                    {
                        List<object> dstCptList = new List<object>();
                        Dictionary<string, object> dstCptInfo = new Dictionary<string, object>();

                        string devUID = recMsg.Info["devUID"].ToString();

                        // The device is looked up by the devUID carried in the reply, and the
                        // copies are then found among that device's objects.
                        Device dev = LocalDB.Devices.FindInfo(devUID);

                        // コピーコンポーネントの値設定要求送信
                        List<object> retDstCptList = recMsg.Info["list"] as List<object>;
                        foreach (object obj in retDstCptList)
                        {
                            Dictionary<string, object> item = obj as Dictionary<string, object>;

                            // コピーコンポーネント元のUIDで検索した際の該当コンポーネントの情報を取得
                            string srcCptUID = item["cptUID"].ToString();
                            // The reply names source UIDs, so m_copies gives the copy. For
                            // example, source {A} maps to copy {B}, and the item ends up with
                            // cptUID {B}, the copy's address and name, plus its category, while
                            // its value fields stay unchanged.
                            string dstCptUID = m_copies[srcCptUID];

                            DiagramObject diagramObj = dev.Objects.FindInfo(dstCptUID);
                            DiagramNodeInfo nodeInfo = diagramObj.NodeInfo as DiagramNodeInfo;

                            // buffer書き換え対象外のコンポーネント情報を除く
                            if (item.ContainsKey("cptUID"))
                            {
                                item.Remove("cptUID");
                            }
                            if (item.ContainsKey("prmAddr"))
                            {
                                item.Remove("prmAddr");
                            }
                            if (item.ContainsKey("cptName"))
                            {
                                item.Remove("cptName");
                            }

                            // コピーコンポーネントの情報を書き込む
                            item.Add("cptUID", diagramObj.ID);
                            item.Add("prmAddr", "512/" + diagramObj.No.ToString());
                            item.Add("cptName", diagramObj.Name);
                            item.Add("category", nodeInfo.Node.Category.Name);

                            dstCptList.Add(item);
                        }

                        dstCptInfo.Add("devUID", devUID);
                        dstCptInfo.Add("list", dstCptList);

                        // The rewritten list is sent as a set request, and the step moves to
                        // waiting for its confirmation only if the send succeeds.
                        ret = ConnecterInterface.set("cmd_CptVals", dstCptInfo);
                        if (ret)
                        {
                            // 次のSTATE状態
                            ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VAL);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// コンポーネントの値更新仕様
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitSetCptVal()
        {
            bool ret = true;
            List<SequenceCommand> recMsgList = new List<SequenceCommand>();
            PopReceiveInfoList(ref recMsgList);

            if (recMsgList.Count == 0)
            {
                return true;
            }

            // 取得したレスポンスをパース
            foreach (SequenceCommand recMsg in recMsgList)
            {
                if (recMsg.Key == "rep_SetCptVals")
                {
                    // The reply's "result" is parsed as a bool. A value that is not "True" or
                    // "False" would make bool.Parse throw.
                    if (!bool.Parse(recMsg.Info["result"].ToString()))
                    {
                        ret = false;
                    }

                    if (ret)
                    {
                        // シーケンス終了
                        ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 貼り付け情報の削除
        /// </summary>
        private bool ClearPasteObjectInfo()
        {
            bool ret = true;

            string strDevUID = Info["devUID"].ToString();
            DiagramDoc doc = ((LocalDatabase)LocalDB).GetControllerDiagramDoc(Guid.Parse(strDevUID));

            if (doc != null)
            {
                doc.ClearPasteObjectsInfo();
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Switches state, calls NextStep so the new state runs on a following cycle, and reports
        /// progress for every state except INIT. It always returns true.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool bRet = true;

            m_seqState = seqState;

            // 自分自身にメッセージを送信して処理続行
            NextStep();

            // 経過率の計算 = 状態*20
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float fRate = 20.0f;
                // Progress is 20 times the enum value: WAIT_END_CMPS_ADD gives 40,
                // WAIT_GET_CPT_VAL gives 60 and WAIT_SET_CPT_VAL gives 80. Cycle sends the final
                // 100.
                float fSts = fRate * (int)seqState;
                SendResult(CMD_STS.RES_OK_PROGRESS, Info, (int)fSts);
            }

            return bRet;
        }

        #region copy from Sequence_Doc.cs
        /// <summary>
        /// 含まれている子オブジェクトを含めてユーザーブロックをコピーできるのかどうか
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="selection"></param>
        /// <returns></returns>
        private bool CanDuplicate(DiagramDoc doc, GoSelection selection)
        {
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return false;
            }

            if (Utility.isOnlineSystem(LocalDB))
            {
                ShowMessageBox(Designer.Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            //select で指定されているものから処理する。
            foreach (GoObject go in selection)
            {
                // A selected user block blocks the duplicate only when protected. An unprotected
                // one skips the parent check below.
                if (go is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode ubn = go as DiagramUserBlockNode;
                    if (!ubn.Protect)
                    {
                        continue;
                    }

                    ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_COPY, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else if (go.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode ubn = go.Parent as DiagramUserBlockNode;
                    if (ubn.Protect)
                    {
                        ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_COPY, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }

            //貼り付け先が保護対象の場合も貼り付け不可とする
            string strDevUID = Info["devUID"].ToString();
            DiagramView view = ((LocalDatabase)LocalDB).GetControllerDiagramView(Guid.Parse(strDevUID));
            Point cursorPos = view.PointToClient(Cursor.Position);
            PointF copyToPoint = view.ConvertViewToDoc(cursorPos);
            GoObject pickObj = view.PickObjectUserBlock(copyToPoint, true);
            // The drop target is found again from the cursor, the same way SeqStart does, because
            // a protected block under the cursor may not receive pasted objects.
            if (pickObj is DiagramUserBlockNode)
            {
                DiagramUserBlockNode userblockObj = pickObj as DiagramUserBlockNode;
                if (userblockObj.Protect)
                {
                    ShowMessageBox(Designer.Properties.Resources.USERBLOCK_PROTECT_EDIT, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            List<string> msgList = new List<string>();

            //IOブロック禁止メッセージの表示
            foreach (GoObject go in selection)
            {
                if (go is DiagramIOBlockNode)
                {
                    msgList.Add(Designer.Properties.Resources.IOBLOCK_REPLICATE);
                    break;
                }
            }

            if (0 < msgList.Count)
            {
                //メッセージ表示
                string msg = String.Join(Environment.NewLine, msgList.ToArray());
                ShowMessageBox(msg, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return false;
            }

            //シートブロック複製時のパラメータチェック
            List<object> goObjectList = new List<object>();
            // A user block counts with everything inside it, so its inner objects are added before
            // the block itself.
            foreach (GoObject obj in selection)
            {
                if (obj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode ubn = obj as DiagramUserBlockNode;
                    goObjectList.AddRange(ubn.GetInObjects());
                }
                goObjectList.Add(obj);
            }

            //複製時のパラメータ数チェック
            Dictionary<string, int> componentTotalCount;
            // Counts the selection per component, adds the counts already in the document, and
            // turns any totals that are too high into messages. Any message blocks the duplicate.
            Utility.GetComponentTotalCount(out componentTotalCount, goObjectList);
            Utility.GetComponentTotalCountContinue(ref componentTotalCount, doc);
            msgList = new List<string>();
            Utility.GetComponentTotalCountMsgList(ref msgList, componentTotalCount);
            if (msgList.Count > 0)
            {
                //メッセージ表示
                string msg = String.Join(Environment.NewLine, msgList.ToArray());
                ShowMessageBox(msg, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return false;
            }

            //表示しているパラメータ数が複製してはいけない
            if (!Utility.IsNumberOfParameterInView(view, Utility.ConvertList(goObjectList)))
            {
                //メッセージ表示
                ShowMessageBox(Designer.Properties.Resources.PARAMETER_MAX_COUNT, "MRX Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }


            return true;
        }
        #endregion
    }
}
