/*
 * Duplicates the selected objects of one controller's diagram step by step, then carries the
 * component values of the originals over to their copies. Cycle calls ExecSequence while the run
 * is active. SeqStart checks CanDuplicate, opens a diagram transaction, creates the copies one
 * grid cell down and to the right, and records in m_copies which original component UID became
 * which copy. A child Sequence_ComponentsAdd then registers the new components. After that, the
 * originals' values are fetched with cmd_CptVals, re-keyed to the copies through m_copies and
 * written back with a second cmd_CptVals. Each state change reports progress, and once the run has
 * ended Cycle finishes the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.UI;
using Designer.Memory;
using Designer.Core;

namespace Designer.Sequence
{
    /// <summary>
    /// Info must hold "devUID" (a GUID string) and "list" (a List&lt;object&gt; of the selected
    /// GoObjects); every step reads both keys.
    /// </summary>
    class Sequence_ObjectDuplicate : Sequence
    {
        /// <summary>
        /// NextState reports 20 times a state's numeric value as percent progress, so the order of
        /// these values sets the progress shown; for example, SEQ_STATE_WAIT_GET_CPT_VAL is 3 and
        /// gives 60.
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// Final state: NextState sends no progress for it, and Cycle sends the 100% success
            /// result once a step leaves the run here.
            /// </summary>
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_END_CMPS_ADD,
            SEQ_STATE_WAIT_GET_CPT_VAL,
            SEQ_STATE_WAIT_SET_CPT_VAL,
            /// <summary>
            /// No handler exists for this value, so ExecSequence returns false if it is ever
            /// reached.
            /// </summary>
            SEQ_STATE_NUM,
        }

        /// <summary>
        /// Starts at SEQ_STATE_START rather than INIT, so the first ExecSequence call runs
        /// SeqStart.
        /// </summary>
        private SEQ_STATE               m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Child sequence that registers the new components; it is created in SeqStart and polled
        /// in SeqWaitEndCptsAdd, which needs it to be set by then.
        /// </summary>
        private Sequence_ComponentsAdd  m_seqCptsAdd;
        /// <summary>
        /// Maps the braced "B"-format UID of each copied DiagramNode to the UID of its copy; it is
        /// filled in SeqStart and read in SeqWaitGetCptVal, and snake and text copies are never
        /// entered.
        /// </summary>
        private Dictionary<string, string> m_copies;

        public Sequence_ObjectDuplicate(Dictionary<string, object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_ObjectDuplicate", info, "rep_ObjectDuplicate", db, seq, waitCursor, 60000)
        {
            m_copies = new Dictionary<string, string>();
        }

        ~Sequence_ObjectDuplicate()
        {
        }

        /// <summary>
        /// One pass advances the current step while running, reports the result, finishes the
        /// diagram transaction once the run has ended, and then hands over to the base class.
        /// </summary>
        protected override void Cycle()
        {
            // Captured before any step runs, so only a pass that begins in the running state
            // performs a step.
            EXEC_STATE beforeState = ExecState;

            // 主機器(複換機器)ExecSequence処理中
            if (beforeState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // Send result countinue
                if (ExecSequence())
                {
                    // Only the final INIT state sends the 100% success result, because
                    // intermediate states already reported their progress in NextState; a false
                    // step sends the failure code with 0%.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                        SendResult(0u, Info, 100);
                }
                else
                    SendResult(2147483648u, Info, 0);
            }

            // Reads ExecState again instead of using beforeState, so an end reached during this
            // pass already finishes the transaction that SeqStart opened; Guid.Parse throws if
            // devUID is not a GUID string.
            if (ExecState == EXEC_STATE.EXEC_STATE_END &&
                Info.ContainsKey("devUID"))
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc diaDoc = LocalDB.GetControllerDiagramDoc(devUID);
                diaDoc.FinishTransaction("");
            }

            base.Cycle();
        }

        /// <summary>
        /// A timeout sends the same failure code and 0% progress as a step that returns false.
        /// </summary>
        protected override void Timeout()
        {
            SendResult(2147483648u, Info, 0);
        }

        /// <summary>
        /// シーケンス処理
        /// </summary>
        /// <returns></returns>
        private bool ExecSequence()
        {
            bool ret = true;

            // Dispatches on m_seqState; a handler returning false aborts the run, and Cycle turns
            // that into the failure result.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:             // 開始
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD:   // 子コンポーネント登録完了待ち
                    ret = SeqWaitEndCptsAdd();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL:    // 通信待ち
                    ret = SeqWaitGetCptVal();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VAL:    // 通信待ち
                    ret = SeqWaitSetCptVal();
                    break;
                // Reached for SEQ_STATE_INIT and SEQ_STATE_NUM, neither of which has a handler.
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 複換え
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            // Both Info keys are required; if either is missing, nothing is copied and the step
            // returns false.
            bool ret = true;

            if (!this.Info.ContainsKey("devUID") ||
                !Info.ContainsKey("list"))
            {
                ret = false;
            }

            if (ret)
            {
                Guid devUID = Guid.Parse(Info["devUID"].ToString());
                DiagramDoc diaDoc = LocalDB.GetControllerDiagramDoc(devUID);
                // Every diagram edit made below happens inside this transaction, which Cycle
                // finishes after the run ends.
                diaDoc.StartTransaction();
            }

            if (ret)
            {
                // Each entry is read as a GoObject in the loops below, so the list must hold only
                // GoObjects.
                List<object> m_objList = Info["list"] as List<object>; ;
                // Collects one registration entry per newly created DiagramNode; these entries are
                // passed to Sequence_ComponentsAdd.
                List<object> list = new List<object>();

                string devUID = Info["devUID"].ToString();
                DiagramView view = LocalDB.GetControllerDiagramView(Guid.Parse(devUID));
                Device device = LocalDB.Devices.FindInfo(devUID);

                // Every copy is offset by one grid cell; with a 10 x 10 grid, an object at (40,
                // 60) is copied to (50, 70).
                float x = view.GridCellSize.Width;
                float y = view.GridCellSize.Height;

                // If CanDuplicate refuses, the step returns false and Cycle sends the failure
                // result.
                if (!CanDuplicate(view, m_objList))
                    return false;

                // With an empty selection nothing is copied, list stays empty, and the run goes
                // straight to INIT below.
                if (0 < m_objList.Count)
                {


                    ((view.Selection) as DiagramSelection).ClearNoRaiseSelectionFinished();
                    // Maps each original to its copy for nodes, snakes, user blocks and their IO
                    // nodes, so links can be rebuilt afterwards; text nodes are not entered, so
                    // links to them are not copied.
                    Dictionary<GoObject, GoObject> dicObjs = new Dictionary<GoObject, GoObject>();
                    // Links are gathered here and copied after the loop, once both of their end
                    // objects have copies.
                    List<DiagramLink> linkList = new List<DiagramLink>();
                    // An object listed twice would make the Add calls on m_copies and dicObjs
                    // throw on the duplicate key.
                    foreach (GoObject goObj in m_objList)
                    {
                        // Objects inside a selected user block are copied together with that block.
                        if (goObj.Parent is DiagramUserBlockNode && m_objList.Contains(goObj.Parent))
                            continue;

                        if (goObj is DiagramNode)
                        {
                            DiagramNode diaNode = goObj as DiagramNode;
                            // Builds a new node of the same category and component with the same
                            // label text; the copy gets its own UID, which m_copies records
                            // against the original's.
                            DiagramNode copyNode = view.CreateDiagramNode(diaNode.Category, diaNode.Component, true, diaNode.Label.Text);
                            copyNode.Info.Copy(diaNode.Info);
                            m_copies.Add(diaNode.UID.ToString("B"), copyNode.UID.ToString("B"));

                            // The copy goes into the same container as the original: the document
                            // for a top-level object, otherwise the user block that holds it.
                            if (diaNode.Parent == null)
                                view.Document.Add(copyNode);
                            else
                                diaNode.Parent.Add(copyNode);

                            // Positioned only after it has been added to its container, offset by
                            // one grid cell from the original.
                            copyNode.RelocationOffset(new PointF((diaNode.Location.X + x), (diaNode.Location.Y + y)), view);

                            // UserBlock上の場合
                            if (diaNode.Parent is DiagramUserBlockNode)
                            {
                                DiagramUserBlockNode block = diaNode.Parent as DiagramUserBlockNode;
                                // The enclosing block is resized so that it covers the new copy.
                                block.RefreshSize(view);
                            }

                            // Copies are selected as they are made, so when the loop finishes the
                            // selection holds the duplicates instead of the originals.
                            view.Selection.Add(copyNode);

                            dicObjs.Add(diaNode, copyNode);

                            Dictionary<string, object> cptInfo = new Dictionary<string, object>();
                            cptInfo.Add("cptUID", copyNode.UID.ToString("B"));
                            // The address is "512/" followed by the copy's No; category and data
                            // are left empty for registration.
                            cptInfo.Add("prmAddr", "512/"+copyNode.No.ToString());
                            cptInfo.Add("cptName", copyNode.Name);
                            cptInfo.Add("category", "");
                            cptInfo.Add("data", "");
                            list.Add(cptInfo);
                        }
                        else if (goObj is DiagramSnakeNode)
                        {
                            DiagramSnakeNode snakeNode = goObj as DiagramSnakeNode;
                            DiagramSnakeNode copySnake = null;

                            // An input snake gets a label that differs from every snake label in
                            // the diagram, an output snake keeps the original's label, and a snake
                            // with any other name is not copied.
                            if (snakeNode.Snake.Name == "SnakeInput")
                            {
                                List<string> nameList = new List<string>();
                                foreach (GoObject compObj in view.DiagramDoc.GetAllDiagramObjects())
                                {
                                    if (compObj is DiagramSnakeNode)
                                    {
                                        nameList.Add((compObj as DiagramSnakeNode).Info.Label);
                                    }
                                }

                                string newName = Utility.GetNameNoDup(snakeNode.Snake.ShortDispName, nameList, 2);
                                copySnake = new DiagramSnakeNode(Guid.NewGuid(), snakeNode.Snake, snakeNode.ChannelCount, device.ID, newName, view.GridCellSize);
                            }
                            else if(snakeNode.Snake.Name == "SnakeOutput")
                                copySnake = new DiagramSnakeNode(Guid.NewGuid(), snakeNode.Snake, snakeNode.ChannelCount, device.ID, snakeNode.Info.Label, view.GridCellSize);

                            // Snake copies go into dicObjs so links to them can be rebuilt, but
                            // they are neither registered as components nor entered into m_copies.
                            if (copySnake != null)
                            {
                                copySnake.Info.Copy(snakeNode.Info);
                                dicObjs.Add(snakeNode, copySnake);
                                if (snakeNode.Parent == null)
                                    view.Document.Add(copySnake);
                                else
                                    snakeNode.Parent.Add(copySnake);
                                copySnake.RelocationOffset(new PointF((snakeNode.Location.X + x), (snakeNode.Location.Y + y)), view);

                                // UserBlock上の場合
                                if (snakeNode.Parent is DiagramUserBlockNode)
                                {
                                    DiagramUserBlockNode block = snakeNode.Parent as DiagramUserBlockNode;
                                    block.RefreshSize(view);
                                }
                                view.Selection.Add(copySnake);
                            }
                        }
                        else if (goObj is DiagramTextNode)
                        {
                            DiagramTextNode textNode = goObj as DiagramTextNode;
                            // A text copy is created through the view and takes only the
                            // original's Info and its offset position.
                            DiagramTextNode copyText = view.CreateText() as DiagramTextNode;
                            copyText.Info.Copy(textNode.Info);

                            if (textNode.Parent == null)
                                view.Document.Add(copyText);
                            else
                                textNode.Parent.Add(copyText);

                            copyText.RelocationOffset(new PointF((textNode.Location.X + x), (textNode.Location.Y + y)), view);

                            // UserBlock上の場合
                            if (textNode.Parent is DiagramUserBlockNode)
                            {
                                DiagramUserBlockNode block = textNode.Parent as DiagramUserBlockNode;
                                block.RefreshSize(view);
                            }
                            view.Selection.Add(copyText);
                        }
                        else if (goObj is DiagramLink)
                            linkList.Add(goObj as DiagramLink);
                        else if (goObj is DiagramUserBlockNode)
                        {
                            // A user block is copied as a whole: a new block with the same port
                            // counts, label and icon size, then its IO nodes, then every object
                            // inside it.
                            DiagramUserBlockNode userBlock = goObj as DiagramUserBlockNode;
                            DiagramUserBlockNode copyBlock = view.CreateUserBlock(userBlock.LeftPortsCount, userBlock.RightPortsCount, userBlock.Info.Label, userBlock.Icon.Size)
                                as DiagramUserBlockNode;
                            copyBlock.RelocationOffset(new PointF((userBlock.Location.X + x), (userBlock.Location.Y + y)), view);
                            copyBlock.CollapseSize = userBlock.CollapseSize;
                            copyBlock.ExpandSize = userBlock.ExpandSize;
                            copyBlock.SetExpand(userBlock.IsExpanded);
                            copyBlock.Info.Copy(userBlock.Info);
                            dicObjs.Add(userBlock, copyBlock);
                            // The copied block is always added to the document itself, whatever
                            // the original's parent is.
                            view.Document.Add(copyBlock);
                            view.Selection.Add(copyBlock);

                            int iCnt = 0;
                            // IO nodes are paired by index with the original's, so the copy must
                            // not have more input nodes than the original; each pair goes into
                            // dicObjs so that links touching block ports are rebuilt.
                            foreach (DiagramIOBlockNode input in copyBlock.InputNodes)
                            {
                                input.RelocationOffset(new PointF((userBlock.InputNodes[iCnt].Location.X + x), (userBlock.InputNodes[iCnt].Location.Y + y)), view);
                                input.Info.Copy(userBlock.InputNodes[iCnt].Info);
                                dicObjs.Add(userBlock.InputNodes[iCnt], copyBlock.InputNodes[iCnt]);
                                iCnt++;
                            }
                            iCnt = 0;
                            foreach (DiagramIOBlockNode output in copyBlock.OutputNodes)
                            {
                                output.RelocationOffset(new PointF((userBlock.OutputNodes[iCnt].Location.X + x), (userBlock.OutputNodes[iCnt].Location.Y + y)), view);
                                output.Info.Copy(userBlock.OutputNodes[iCnt].Info);
                                dicObjs.Add(userBlock.OutputNodes[iCnt], copyBlock.OutputNodes[iCnt]);
                                iCnt++;
                            }

                            // Inner objects get the same one-cell offset and are added to the
                            // copied block; inner DiagramNodes are registered and mapped in the
                            // same way as top-level ones.
                            foreach (GoObject inObj in userBlock.GetInObjects())
                            {
                                if (inObj is DiagramNode)
                                {
                                    DiagramNode innerNode = inObj as DiagramNode;
                                    DiagramNode copyNode = view.CreateDiagramNode(innerNode.Category, innerNode.Component, true, innerNode.Label.Text);
                                    copyNode.RelocationOffset(new PointF((innerNode.Location.X + x), (innerNode.Location.Y + y)), view);
                                    copyNode.Info.Copy(innerNode.Info);
                                    m_copies.Add(innerNode.UID.ToString("B"), copyNode.UID.ToString("B"));

                                    copyBlock.Add(copyNode);

                                    dicObjs.Add(innerNode, copyNode);

                                    Dictionary<string, object> cptInfo = new Dictionary<string, object>();
                                    cptInfo.Add("cptUID", copyNode.UID.ToString("B"));
                                    cptInfo.Add("prmAddr", "512/"+copyNode.No.ToString());
                                    cptInfo.Add("cptName", copyNode.Name);
                                    cptInfo.Add("category", "");
                                    cptInfo.Add("data", "");
                                    list.Add(cptInfo);
                                }
                                else if(inObj is DiagramSnakeNode)
                                {
                                    // Inner snakes follow the same naming rules as top-level ones;
                                    // they are mapped for links but not registered.
                                    DiagramSnakeNode snakeNode = inObj as DiagramSnakeNode;
                                    DiagramSnakeNode copySnake = null;

                                    if (snakeNode.Snake.Name == "SnakeInput")
                                    {
                                        List<string> nameList = new List<string>();
                                        foreach (GoObject compObj in view.DiagramDoc.GetAllDiagramObjects())
                                        {
                                            if (compObj is DiagramSnakeNode)
                                            {
                                                nameList.Add((compObj as DiagramSnakeNode).Info.Label);
                                            }
                                        }

                                        string newName = Utility.GetNameNoDup(snakeNode.Snake.ShortDispName, nameList, 2);
                                        copySnake = new DiagramSnakeNode(Guid.NewGuid(), snakeNode.Snake, snakeNode.ChannelCount, device.ID, newName, view.GridCellSize);
                                    }
                                    else if (snakeNode.Snake.Name == "SnakeOutput")
                                        copySnake = new DiagramSnakeNode(Guid.NewGuid(), snakeNode.Snake, snakeNode.ChannelCount, device.ID, snakeNode.Info.Label, view.GridCellSize);

                                    if (copySnake != null)
                                    {
                                        copySnake.RelocationOffset(new PointF((snakeNode.Location.X + x), (snakeNode.Location.Y + y)), view);
                                        copySnake.Info.Copy(snakeNode.Info);
                                        copyBlock.Add(copySnake);

                                        dicObjs.Add(snakeNode, copySnake);
                                    }
                                }
                                else if (inObj is DiagramTextNode)
                                {
                                    DiagramTextNode textNode = inObj as DiagramTextNode;
                                    DiagramTextNode copyText = view.CreateText() as DiagramTextNode;
                                    copyText.RelocationOffset(new PointF((textNode.Location.X + x), (textNode.Location.Y + y)), view);
                                    copyText.Info.Copy(textNode.Info);
                                    copyBlock.Add(copyText);
                                }
                                else if (inObj is DiagramLink)
                                    linkList.Add(inObj as DiagramLink);
                            }

                            // The expand state is applied again now that the inner objects have
                            // been added.
                            copyBlock.SetExpand(userBlock.IsExpanded);
                        }
                    }

                    // A link is copied only if both of its end objects have copies; a link from a
                    // copied node to an uncopied one is dropped.
                    foreach (DiagramLink diaLink in linkList)
                    {
                        DiagramPort fromPort, toPort;
                        IDiagramNode fromNode, toNode;
                        fromPort = diaLink.FromPort as DiagramPort;
                        toPort = diaLink.ToPort as DiagramPort;
                        fromNode = diaLink.FromNode as IDiagramNode;
                        toNode = diaLink.ToNode as IDiagramNode;

                        if (dicObjs.ContainsKey(fromNode as GoObject) && dicObjs.ContainsKey(toNode as GoObject))
                        {
                            IDiagramNode copyFromNode = dicObjs[fromNode as GoObject] as IDiagramNode;
                            IDiagramNode copyToNode = dicObjs[toNode as GoObject] as IDiagramNode;

                            // Both port indexes stay 0 if the port is not found; for example, a
                            // link leaving the third right port gives fromPortNo 2 and is attached
                            // to GetRightPort(2) of the copied node.
                            int fromPortNo = 0;
                            int toPortNo = 0;
                            for (int i = 0; i < fromNode.RightPortsCount; i++)
                            {
                                DiagramPort p = fromNode.GetRightPort(i) as DiagramPort;
                                if (p == fromPort)
                                {
                                    fromPortNo = i;
                                    break;
                                }
                            }
                            for (int i = 0; i < toNode.LeftPortsCount; i++)
                            {
                                DiagramPort p = toNode.GetLeftPort(i) as DiagramPort;
                                if (p == toPort)
                                {
                                    toPortNo = i;
                                    break;
                                }
                            }
                            
                            IGoPort fromPortCopy = copyFromNode.GetRightPort(fromPortNo);
                            IGoPort toPortCopy = copyToNode.GetLeftPort(toPortNo);
                            // The copy starts from the original link and is then re-attached to
                            // the matching ports of the copied nodes.
                            DiagramLink linkCopy = diaLink.Copy() as DiagramLink;
                            linkCopy.FromPort = fromPortCopy;
                            linkCopy.ToPort = toPortCopy;

                            // The link location moves by one grid cell and snaps to the nearest
                            // grid point only when it lies on the sheet and the sheet's SnapToGrid
                            // setting is on.
                            PointF newPt = new PointF(linkCopy.RealLink.Location.X + x, linkCopy.RealLink.Location.Y + y);

                            bool sheetContains = view.SheetContains(newPt);
                            if (sheetContains)
                                linkCopy.RealLink.Location = (Memory.GlobalDatabaseInstance.instance().Sheet.SnapToGrid ?
                                    view.FindNearestGridPoint(newPt) : newPt);
                            else
                                linkCopy.RealLink.Location = newPt;

                            // Every route point of the original is shifted by the same offset, so
                            // the copy keeps the original's shape.
                            PointF[] pts = new PointF[diaLink.RealLink.PointsCount];
                            for(int i = 0; i < diaLink.RealLink.PointsCount; i++)
                            {
                                PointF pt = diaLink.RealLink.GetPoint(i);
                                pt = new PointF(pt.X + x, pt.Y + y);
                                pts[i] = pt;
                            }
                            linkCopy.RealLink.SetPoints(pts);

                            linkCopy.Info.Copy(diaLink.Info);

                            // The link goes where its source copy lives: a top-level link is added
                            // to the document and the selection, and a link inside a block is
                            // added to that block without being selected.
                            GoObject partObj = (copyFromNode as GoObject).Parent;
                            if (partObj == null)
                            {
                                view.Document.Add(linkCopy);
                                view.Selection.Add(linkCopy);
                            }
                            else
                            {
                                // A non-null parent of a copied node is taken to be a
                                // DiagramUserBlockNode here.
                                DiagramUserBlockNode page = partObj as DiagramUserBlockNode;
                                page.Add(linkCopy);
                            }
                        }
                    }

                    // The selection was cleared without raising selection-finished; the event is
                    // raised once here, after all copies have been selected.
                    view.RaiseSelectionFinished();
                }

                // Registration and value copying run only if at least one DiagramNode was copied;
                // otherwise the run goes straight to INIT and Cycle reports 100%.
                if (0 != list.Count && m_copies.Count > 0)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("devUID", Info["devUID"]);
                    param.Add("list", list);
                    // This sequence is passed as the child's parent; replies meant for the child
                    // arrive here and are forwarded in SeqWaitEndCptsAdd.
                    m_seqCptsAdd = new Sequence_ComponentsAdd(param, LocalDB, this);
                    if (null == m_seqCptsAdd)
                        ret = false;

                    if (ret)
                        ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_CMPS_ADD);
                }
                else
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return ret;
        }

        /// <summary>
        /// 子コンポーネント登録完了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitEndCptsAdd()
        {
            // While the child runs, every received reply is passed on to it; once the child stops,
            // its state decides between success and failure.
            bool ret = true;

            // 子コンポーネント登録処理中
            if (m_seqCptsAdd.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報処理
                List<SequenceCommand> receiveInfoList = new List<SequenceCommand>();
                // Drains this sequence's queue of received replies so they can be forwarded to the
                // child.
                PopReceiveInfoList(ref receiveInfoList);
                foreach (SequenceCommand receiveInfo in receiveInfoList)
                {
                    m_seqCptsAdd.PushReceiveInfo(receiveInfo);
                }
            }
            else
            {
                // 子コンポーネント登録処理終了
                if (m_seqCptsAdd.SeqState != Sequence_ComponentsAdd.SEQ_STATE.SEQ_STATE_INIT)
                {
                    // The child counts as successful only if it ended in its own INIT state; any
                    // other state fails this run.
                    ret = false;
                }
                else
                {
                    // Walks the selection the same way SeqStart does, now listing the original
                    // DiagramNodes whose values are to be read; the matching skip rule means each
                    // listed UID is a key in m_copies.
                    List<object> m_objList = Info["list"] as List<object>;
                    List<object> list = new List<object>();

                    foreach (GoObject goObj in m_objList)
                    {
                        // Objects inside a selected user block are read together with that block.
                        if (goObj.Parent is DiagramUserBlockNode && m_objList.Contains(goObj.Parent))
                            continue;

                        // Only DiagramNodes are listed, whether top-level or inside a selected
                        // block, which matches the nodes that SeqStart mapped.
                        if (goObj is DiagramNode)
                        {
                            DiagramNode diaNode = goObj as DiagramNode;

                            Dictionary<string, object> cptInfo = new Dictionary<string, object>();
                            cptInfo.Add("cptUID", diaNode.UID.ToString("B"));
                            cptInfo.Add("prmAddr", "512/" + diaNode.No.ToString());
                            cptInfo.Add("cptName", diaNode.Name);
                            list.Add(cptInfo);
                        }
                        else if (goObj is DiagramUserBlockNode)
                        {
                            DiagramUserBlockNode userBlock = goObj as DiagramUserBlockNode;
                            foreach (GoObject inObj in userBlock.GetInObjects())
                            {
                                if (inObj is DiagramNode)
                                {
                                    DiagramNode diaNode = inObj as DiagramNode;

                                    Dictionary<string, object> cptInfo = new Dictionary<string, object>();
                                    cptInfo.Add("cptUID", diaNode.UID.ToString("B"));
                                    cptInfo.Add("prmAddr", "512/" + diaNode.No.ToString());
                                    cptInfo.Add("cptName", diaNode.Name);
                                    list.Add(cptInfo);
                                }
                            }
                        }
                    }

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("devUID", Info["devUID"]);
                    param.Add("list", list);

                    // Sends the read request; the values arrive later as rep_GetCptVals. A false
                    // return fails the step, and success reports 60% (20 x 3).
                    ret = ConnecterInterface.get("cmd_CptVals", ref param);
                    if (ret)
                        ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_CPT_VAL);
                }
            }

            return ret;
        }

        /// <summary>
        /// 通信待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitGetCptVal()
        {
            // Waits for the value reply, then sends the same values to the copies.
            bool ret = true;

            // 受信情報
            List<SequenceCommand> receiveInfoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref receiveInfoList);
            // If no reply has arrived yet, the state is kept and the check repeats on the next
            // pass.
            if (receiveInfoList.Count == 0)
                return true;

            foreach (SequenceCommand receiveInfo in receiveInfoList)
            {
                // Replies with any other key are skipped.
                if (receiveInfo.Key == "rep_GetCptVals")
                {
                    // bool.Parse accepts only "True" or "False" text in any letter case, so the
                    // result field must hold one of them.
                    if (!bool.Parse(receiveInfo.Info["result"].ToString()))
                        ret = false;

                    if (ret)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        List<object> list = new List<object>();
                        Dictionary<string, object> cptInfo = new Dictionary<string, object>();
                        string devUID = receiveInfo.Info["devUID"].ToString();
                        Device device = LocalDB.Devices.FindInfo(devUID);
                        List<object> cptList = receiveInfo.Info["list"] as List<object>;
                        // Each reply entry is re-keyed in place: its UID must be a "B"-format key
                        // of m_copies, because the indexer throws otherwise, and the copy found in
                        // the device supplies the new identity.
                        foreach (object cpt in cptList)
                        {
                            cptInfo = cpt as Dictionary<string, object>;
                            string cptUID = cptInfo["cptUID"].ToString();
                            string newUID = m_copies[cptUID];

                            Memory.DiagramObject newObj = device.Objects.FindInfo(newUID);
                            DiagramNodeInfo dnInfo = newObj.NodeInfo as DiagramNodeInfo;

                            // The identifying keys are removed first so the Add calls below do not
                            // throw on duplicates; all other keys, which carry the values, stay as
                            // received.
                            if (cptInfo.ContainsKey("cptUID"))
                                cptInfo.Remove("cptUID");
                            if (cptInfo.ContainsKey("prmAddr"))
                                cptInfo.Remove("prmAddr");
                            if (cptInfo.ContainsKey("cptName"))
                                cptInfo.Remove("cptName");

                            // An entry read from original node A thus becomes one for A's copy,
                            // with the copy's ID, "512/" plus the copy's No, its name and its node
                            // category.
                            cptInfo.Add("cptUID", newObj.ID);
                            cptInfo.Add("prmAddr", "512/" + newObj.No.ToString());
                            cptInfo.Add("cptName", newObj.Name);
                            cptInfo.Add("category", dnInfo.Node.Category.Name);
                            list.Add(cptInfo);
                        }
                        param.Add("devUID", devUID);
                        param.Add("list", list);

                        // Sends the re-keyed values; success moves to SEQ_STATE_WAIT_SET_CPT_VAL
                        // and reports 80% (20 x 4).
                        ret = ConnecterInterface.set("cmd_CptVals", param);
                        if(ret)
                            ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_CPT_VAL);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 通信待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitSetCptVal()
        {
            // Waits for the write reply; a true result ends the run in INIT, after which Cycle
            // sends 100%.
            bool ret = true;

            // 受信情報
            List<SequenceCommand> receiveInfoList = new List<SequenceCommand>();
            PopReceiveInfoList(ref receiveInfoList);
            if (receiveInfoList.Count == 0)
                return true;

            foreach (SequenceCommand receiveInfo in receiveInfoList)
            {
                if (receiveInfo.Key == "rep_SetCptVals")
                {
                    // A false result makes the step return false, and Cycle sends the failure
                    // code.
                    if (!bool.Parse(receiveInfo.Info["result"].ToString()))
                        ret = false;

                    if (ret)
                        ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return ret;
        }

        /// <summary>
        /// 次シーケンス状態セット
        /// </summary>
        /// <param name="seqState"></param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            // Always returns true; failures come only from the callers' own checks.
            bool ret = true;

            // The state is stored before NextStep runs, so the next pass dispatches on the new
            // state.
            m_seqState = seqState;

            NextStep();

            // Send result
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is 20% per state number with result code 1: 40, 60 and 80 for the three
                // waiting states. INIT sends nothing here because Cycle sends the final 100%
                // result.
                float count = 20.0f;
                float percent = (count * (int)seqState);
                SendResult(1u, Info, (int)percent);
            }

            return ret;
        }

        /// <summary>
        /// オブジェクトが複っていいかを判断。
        /// </summary>
        private bool CanDuplicate(DiagramView view, List<object> cptList)
        {
            // 設定中確認
            if (Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application))
            {
                // Duplication is refused while the setup screen checked by Utility.isShowSetup is
                // showing; each refusal below shows a message box and returns false, which ends
                // SeqStart.
                ShowMessageBox(Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return false;
            }
            if (Utility.isOnlineSystem(this.LocalDB))
            {
                // Duplication is also refused while the system is online.
                ShowMessageBox(Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            // A protected user block stops the copy whether the block itself is selected or is the
            // parent of a selected object.
            foreach (GoObject obj in cptList)
            {
                if (obj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode userBlock = obj as DiagramUserBlockNode;
                    if (userBlock.Protect)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_COPY, "MRX Designer", MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                    // A selected block needs no parent check, so the loop moves on to the next
                    // object.
                    continue;
                }

                if (obj.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode userBlock = obj.Parent as DiagramUserBlockNode;
                    if (userBlock.Protect)
                    {
                        ShowMessageBox(Properties.Resources.USERBLOCK_PROTECT_COPY, "MRX Designer", MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }

            // Collects messages; it is still empty when the component count check below is
            // reached, because a non-empty list returns first.
            List<string> msgList = new List<string>();

            // IO block nodes cannot be duplicated on their own; the loop stops at the first one,
            // so the message appears once however many are selected.
            foreach (GoObject obj in cptList)
            {
                if (obj is DiagramIOBlockNode)
                {
                    msgList.Add(Properties.Resources.IOBLOCK_REPLICATE);
                    break;
                }
            }

            if (0 < msgList.Count)
            {
                string messege = string.Join(Environment.NewLine, msgList.ToArray());
                ShowMessageBox(messege, "MRX Designer", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return false;
            }

            //コンポーネント数チェック
            List<object> allList = new List<object>();
            // Builds the full set of objects that would be copied: each selected object plus, for
            // a selected block, every object inside it.
            foreach (object obj in cptList)
            {
                if (obj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode userBlock = obj as DiagramUserBlockNode;
                    allList.AddRange(userBlock.GetInObjects());
                }
                allList.Add(obj);
            }

            Dictionary<string, int> totalCountDic;
            // The count starts from the objects to be copied, adds those already in the document,
            // and turns every over-limit total into a message.
            Utility.GetComponentTotalCount(out totalCountDic, allList);
            Utility.GetComponentTotalCountContinue(ref totalCountDic, view.Document as DiagramDoc);
            Utility.GetComponentTotalCountMsgList(ref msgList, totalCountDic);
            if (msgList.Count > 0)
            {
                string message = string.Join(Environment.NewLine, msgList.ToArray());
                ShowMessageBox(message, "MRX Designer", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            //パラメータ数チェック
            if (!Utility.IsNumberOfParameterInView(view, Utility.ConvertList(allList)))
            {
                // The parameter limit is checked against the view using the same combined object
                // list.
                ShowMessageBox(Properties.Resources.PARAMETER_MAX_COUNT, "MRX Designer", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            // A selection made only of links is refused silently, with no message box.
            bool canDup = false;
            foreach (object obj in allList)
            {
                if (!(obj is DiagramLink))
                {
                    canDup = true;
                    break;
                }
            }
            if (!canDup)
                return false;

            return true;
        }
    }
}
