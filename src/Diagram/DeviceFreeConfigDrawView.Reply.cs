/*
 * Turns replies and sequence notifications that arrive over the network into edits of the diagram.
 * Reply ignores request IDs that are not in WaitRequestIDList, and forwards parameter-set,
 * snapshot and trace-path replies to their controllers. SequenceNotify maps each seqcmd command
 * name to one Reply handler and falls back to the base view. The handlers check the result code,
 * and some also check the undoredo flag, then make their edits inside one
 * StartTransaction/FinishTransaction pair, aborting on some failures. They may raise a document
 * change with SeqCmdChangedHint, which carries key and value dictionaries under the undo data
 * keys, and then update the selection.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Diagram;
using System.IO;

namespace Designer.Diagram
{
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        /// <summary>
        /// シーケンスコマンドによるドキュメント変更のヒント
        /// </summary>
        private const int SeqCmdChangedHint = 10504;

        /// <summary>
        /// シーケンスコマンドによるオブジェクト追加
        /// </summary>
        private const int SeqCmdObjectsAdded = 10001;

        /// <summary>
        /// シーケンスコマンドによるオブジェクト削除
        /// </summary>
        private const int SeqCmdObjectsDeleted = 10002;

        #region Net

        /// <summary>
        /// リプライを受ける
        /// </summary>
        /// <param name="reqUID"></param>
        /// <param name="cmd"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <param name="reqResult"></param>
        /// <param name="progress"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            // Null dictionaries are rejected before the request ID is checked, so they report
            // failure even for replies nobody waits for.
            if (null == key || null == vals)
            {
                return false;
            }

            // Replies to requests this view is not waiting for are treated as handled, so the
            // caller sees no failure.
            if (false == this.WaitRequestIDList.Contains(reqUID))
            {
                return true;
            }

            // Parameter-set and snapshot data replies are answered by the parameter-set
            // controller, and its return value becomes this method's result.
            if ("getData_prmset" == cmd)
            {
                return ParamSetViewController.ReplyGetDataParameterSet(reqUID, reqResult, key, vals);
            }
            else if ("getData_snapshot_info" == cmd)
            {
                return ParamSetViewController.ReplyGetDataSnapshot(reqUID, reqResult, key, vals);
            }

            else if ("set_trace_signal_path" == cmd && this.AudioFlowViewController is DeviceAudioFlowViewController)
            {
                // The trace-path reply is taken here only when the audio flow controller is the
                // device-specific type; otherwise the command falls through to the base view.
                DeviceAudioFlowViewController afvc = this.AudioFlowViewController as DeviceAudioFlowViewController;

                return afvc.ReplySetTraceSignalPath(reqUID, reqResult, key, vals);
            }
            // Every other command, and set_trace_signal_path without a device audio flow
            // controller, goes to the base implementation with all arguments unchanged.
            return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
        }

        /// <summary>
        /// シーケンス通知を受ける
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public override bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress, string msg)
        {
            // Starts true, so a command handled by the base class succeeds unless the base reports
            // failure.
            bool isSucceed = true;
            if (null == key || null == vals)
            {
                return false;
            }
            // Each seqcmd command name selects exactly one Reply handler, whose result becomes the
            // return value; the first matching branch wins.
            if ("seqcmd_objects_add" == cmd)
            {
                isSucceed = ReplyAddObject(resultCode, key, vals);
            }
            else if ("seqcmd_objects_del" == cmd || "seqcmd_objects_cut" == cmd)
            {
                // Delete and cut replies are handled identically by ReplyDelObject.
                isSucceed = ReplyDelObject(resultCode, key, vals);
            }
            else if ("seqcmd_objects_paste" == cmd)
            {
                isSucceed = ReplyPasteObject(resultCode, key, vals);
            }
            else if ("seqcmd_objects_paste_to_group" == cmd)
            {
                isSucceed = ReplyPasteObjectToGroup(resultCode, key, vals);
            }
            else if ("seqcmd_objects_duplicate" == cmd)
            {
                isSucceed = ReplyDuplicateObject(resultCode, key, vals);
            }
            else if ("seqcmd_objects_drag_duplicate" == cmd)
            {
                isSucceed = ReplyDragDuplicateObject(resultCode, key, vals);
            }
            else if ("seqcmd_objects_form_edit" == cmd)
            {
                isSucceed = ReplyEditObjectForm(resultCode, key, vals);
            }
            else if ("seqcmd_components_type_edit" == cmd)
            {
                isSucceed = ReplyEditComponentType(resultCode, key, vals);
            }
            else if ("seqcmd_components_card_edit" == cmd)
            {
                isSucceed = ReplyEditComponentCard(resultCode, key, vals);
            }
            else if ("seqcmd_component_link_relink" == cmd)
            {
                isSucceed = ReplyRelinkComponentLink(resultCode, key, vals);
            }
            else if ("seqcmd_component_blocks_pack" == cmd)
            {
                isSucceed = ReplyPackComponentBlock(resultCode, key, vals);
            }
            else if ("seqcmd_objects_move_to_group" == cmd)
            {
                isSucceed = ReplyMoveObjectToGroup(resultCode, key, vals);
            }
            else if ("seqcmd_objects_move_to_sheet" == cmd)
            {
                isSucceed = ReplyMoveObjectToSheet(resultCode, key, vals);
            }
            else if ("seqcmd_ports_label_edit" == cmd)
            {
                isSucceed = ReplyEditPortsLabel(resultCode, key, vals);
            }
            else if ("seqcmd_tr_link_add" == cmd)
            {
                isSucceed = ReplyAddTransmitterReceiverLink(resultCode, key, vals);
            }
            else if ("seqcmd_tr_set_for_label" == cmd)
            {
                isSucceed = ReplyEditTransmitterReceiverLabel(resultCode, key, vals);
            }
            else if (false == base.SequenceNotify(cmd, resultCode, key, vals, 0, ""))
            {
                // Unknown commands go to the base class, which gets progress 0 and an empty
                // message rather than the values received here; only a false result from it
                // changes the outcome.
                isSucceed = false;
            }
            return isSucceed;
        }

        #region Reply
        /// <summary>
        /// 制御点の追加
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplyAddObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || key == null)
            {
                return false;
            }

            // 多重実行を示す通知
            if ((uint)ResultCode.ERROR_DUPLICATE == resultCode)
            {
                // A duplicate-execution code reports failure, while an undo/redo-not-found code or
                // any other non-normal code returns true without touching the view.
                return false;
            }
            else if ((uint)ResultCode.ERROR_UNDOREDO_NOTEXIST == resultCode)
            {
                return true;
            }
            // 正常終了以外の場合：何もしない
            else if ((uint)ResultCode.SEQUENCE_NORMAL_END != resultCode)
            {
                return true;
            }
            else if (0 >= vals.Count)
            {
                // A normal end with no value entries is a failure, because there is nothing to
                // place.
                return false;
            }

            // Replies flagged as undo/redo are acknowledged without building objects, and the
            // diagram is left as it is.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // 新規オブジェクトの選択状態をセットするための一時保持
            GoCollection selections = new GoCollection();
            // Captured once because component keys are recognised by a prefix: for series name S,
            // a key that starts with S, a colon and the component database key builds a processor
            // component.
            string cptSeriesName = this.SeriesName;
            // All placements, links and port-label edits below belong to one transaction that is
            // finished near the end; the selection is cleared so that the new objects can become
            // the only selection.
            this.StartTransaction();
            this.Selection.Clear();
            // Without cursor_point the stamp point stays at (0,0); otherwise the string is parsed
            // by DesignerPoint.SimpleStringParse, which also receives the default point.
            PointF stampPoint = new PointF();
            if (key.ContainsKey("cursor_point"))
            {
                stampPoint = DesignerPoint.SimpleStringParse(stampPoint, key["cursor_point"].ToString());
            }
            // preObject and setCount drive the layout: each placed object is positioned relative
            // to the one placed before it.
            GoObject preObject = null;
            int setCount = 0;
            // PC/TX/RX/Componentと注釈ノードを配置させる
            foreach (Dictionary<string, object> valval in vals)
            {
                // Entries without object_db_key create nothing here; the later loops still read
                // them for links and port labels.
                if (false == valval.ContainsKey("object_db_key"))
                {
                    continue;
                }
                string key2 = valval["object_db_key"].ToString();
                GoObject newObj = null;
                if (key2.StartsWith(cptSeriesName + ":" + ProcessorComponentNode.DatabaseComponentKey))
                {
                    // A null result from CreateProcessorComponet skips the entry without advancing
                    // setCount, so the next object takes its layout slot.
                    ProcessorComponentNode component = this.CreateProcessorComponet(valval);
                    if (component == null)
                    {
                        continue;
                    }
                    newObj = component;
                }
                else if (key2 == Transmitter.DatabaseKey)
                {
                    // Transmitters, receivers and component blocks need both a type name and a
                    // label; entries missing either are skipped.
                    if (false == valval.ContainsKey("object_type_name") || false == valval.ContainsKey("object_label"))
                    {
                        continue;
                    }
                    Transmitter tx = new Transmitter(this.GetObjectDispMode(), valval["object_type_name"].ToString(), valval["object_label"].ToString());
                    // Each new object is initialized with a fresh GUID from GuidCreator as its
                    // identity.
                    tx.Initialize(GuidCreator.NewGuid());
                    newObj = tx;
                }
                else if (key2 == Receiver.DatabaseKey)
                {
                    if (false == valval.ContainsKey("object_type_name") || false == valval.ContainsKey("object_label"))
                    {
                        continue;
                    }
                    Receiver rx = new Receiver(this.GetObjectDispMode(), valval["object_type_name"].ToString(), valval["object_label"].ToString());
                    rx.Initialize(GuidCreator.NewGuid());
                    newObj = rx;
                }
                else if (key2 == ComponentBlock.DatabaseKey)
                {
                    if (false == valval.ContainsKey("object_type_name") || false == valval.ContainsKey("object_label"))
                    {
                        continue;
                    }
                    // The block label is checked against the labels of existing blocks in this
                    // view through LabelMaker.GetNameNoDup with a parentheses delimiter, so a
                    // clash yields an altered name instead of a duplicate.
                    List<string> names = LabelMaker.ComponentBlockLabels(this);
                    string retstr = LabelMaker.GetNameNoDup(valval["object_label"].ToString(), names, LabelMaker.Delimiter.Parentheses, 2);
                    ComponentBlock block = new ComponentBlock(this.GetObjectDispMode(), valval["object_type_name"].ToString(), retstr, ComponentBlock.LockModeType.Off);
                    block.Initialize(GuidCreator.NewGuid());
                    newObj = block;
                }
                else if (key2 == TextNode.DatabaseKey)
                {
                    // Text nodes are created from the key alone; no type name or label is read.
                    TextNode textNode = new TextNode();
                    textNode.Initialize(GuidCreator.NewGuid());
                    newObj = textNode;
                }

                // An unknown object_db_key leaves newObj null; the entry is still checked for a
                // parent but produces nothing.
                ComponentBlock parentComponentBlock = null;
                if (valval.ContainsKey("parent_obj"))
                {
                    // parent_obj holds a live ComponentBlock reference, not a key; a value of any
                    // other type counts as no parent.
                    parentComponentBlock = valval["parent_obj"] as ComponentBlock;
                }
                if (newObj != null)
                {
                    PointF setPt = new PointF();
                    // Layout: object 0 sits at the stamp point, later ones stack under the
                    // previous object with a gap of two grid heights, and setCount 20, 40 and so
                    // on start a new column two grid widths right of the previous object at the
                    // stamp Y. For example, with 25 objects, indices 0 to 19 form the first column
                    // and 20 to 24 the second; each point is then passed to FindPoint.
                    if (0 == setCount)
                    {
                        setPt = stampPoint;
                    }
                    else if(setCount % 20 == 0)
                    {
                        // preObject is assigned whenever setCount is incremented, so it is never
                        // null on these two branches.
                        setPt = new PointF(preObject.Right + (int)DNVAL.SHEET_GRID_SIZE.Width * 2, stampPoint.Y);
                    }
                    else
                    {
                        setPt = new PointF(preObject.Left, preObject.Bottom + (int)DNVAL.SHEET_GRID_SIZE.Height * 2);
                    }

                    // A top-level object is added to the document before its location is set; an
                    // object for a block gets its location first and is then handed to the block
                    // through AddInObjects together with this view.
                    if (null == parentComponentBlock)
                    {
                        // ブロックに所属しないオブジェクトの場合
                        this.Document.Add(newObj);
                        newObj.Location = FindPoint(setPt);
                    }
                    else
                    {
                        newObj.Location = FindPoint(setPt);
                        // ブロックに所属するオブジェクトの場合、
                        GoCollection objects = new GoCollection();
                        objects.Add(newObj);
                        parentComponentBlock.AddInObjects(objects, this);
                    }
                    // A newly placed component block initializes the layout of its own contents.
                    if (newObj is ComponentBlock)
                    {
                        (newObj as ComponentBlock).InitializeLayout();
                    }
                    // Every created object is collected for selection, whether it is top-level or
                    // inside a block.
                    selections.Add(newObj);
                    preObject = newObj;
                    setCount++;
                }
            }

            // 配置後、リンクする対
            foreach (Dictionary<string, object> valval in vals)
            {
                // Links are made only after every object is placed; the port references come from
                // the value entries themselves and are linked with DoNewLink when both cast to
                // GoPort.
                if (valval.ContainsKey("from_port") && valval.ContainsKey("to_port"))
                {
                    GoPort fromPort = valval["from_port"] as GoPort;
                    GoPort toPort = valval["to_port"] as GoPort;
                    if (null != fromPort && null != toPort)
                    {
                        this.DoNewLink(fromPort, toPort);
                    }
                }
            }

            foreach(Dictionary<string, object> valval in vals)
            {
                // An entry holding a Port under obj and a new:label value renames that port: a
                // one-entry list with port_label is passed to SetPortLabelForReply, with false as
                // its second argument.
                if(valval.ContainsKey("obj") && valval.ContainsKey("new:label"))
                {
                    Port port = valval["obj"] as Port;
                    if(port != null)
                    {
                        Dictionary<string, object> pramPortA = new Dictionary<string, object>();
                        pramPortA.Add("port_label", valval["new:label"]);
                        port.SetPortLabelForReply(new List<Dictionary<string, object>> { pramPortA }, false);

                    }
                }
            }

            // The reply's own key and vals are attached unchanged as the change data, so listeners
            // see what the sequence command added.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(DesignerDocument.UNDO_DATA_KEY, key);
            data.Add(DesignerDocument.UNDO_DATA_VALS, vals);

            // change document without creating undo.
            this.Document.RaiseChanged(
                SeqCmdChangedHint,
                SeqCmdObjectsAdded,
                this, 0, null, RectangleF.Empty, 0, data, RectangleF.Empty);

            // The change is raised before the transaction is finished, so it falls inside the add
            // object transaction.
            this.FinishTransaction("add object");

            this.Focus();

            // If nothing was created, the selection falls back to whatever the view has selected
            // now, which was cleared at the start of this method.
            if (0 >= selections.Count)
            {
                selections.AddRange(this.Selection);
            }
            this.SelectObject(selections, false);
            UpdateEnableComponents(selections);

            // While DeviceFreeConfigStampTool is the active tool, it is stopped once it reports
            // that it cannot add more objects; otherwise it stays active for the next stamp.
            if (this.Tool is DeviceFreeConfigStampTool)
            {
                DeviceFreeConfigStampTool tool = this.Tool as DeviceFreeConfigStampTool;
                if (false == tool.CanNextAddObjects())
                {
                    tool.StopTool();
                }
            }

            // Returns true even when some entries were skipped.
            return true;
        }

        /// <summary>
        /// オブジェクト複数削除のクロージャ
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplyDelObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || key == null)
            {
                return false;
            }
            // 多重実行を示す通知
            if ((uint)ResultCode.ERROR_DUPLICATE == resultCode)
            {
                // A duplicate-execution code returns false and undo/redo-not-found returns true,
                // as in ReplyAddObject; after that, only result code 0 with at least one value
                // entry goes on, and anything else returns false.
                return false;
            }
            else if ((uint)ResultCode.ERROR_UNDOREDO_NOTEXIST == resultCode)
            {
                return true;
            }
            // 正常終了以外の場合：何もしない
            else if (resultCode != 0 || 0 >= vals.Count)
            {
                return false;
            }

            // For undo/redo replies nothing is removed here; SelectObject is called with no
            // arguments and the reply counts as success.
            if (key.ContainsKey("undoredo"))
            {
                SelectObject();
                return true;
            }

            // Moving the undeletable children and removing the objects share one transaction,
            // which is committed only if something was removed.
            this.StartTransaction();

            // 削除できないトップオブジェクトはコンポーネントブロックからドキュメントへ移す
            foreach (Dictionary<string, object> valval in vals)
            {
                if (false == valval.ContainsKey("obj"))
                {
                    continue;
                }
                ComponentBlock parentBlock = valval["obj"] as ComponentBlock;
                // Only entries whose obj is a ComponentBlock are scanned in this loop; other
                // objects are simply removed in the next loop.
                if (null == parentBlock)
                {
                    continue;
                }
                
                // The loop enumerates a snapshot of the children, so removing them from parentBlock
                // does not affect which children get moved.
                GoCollection blockChildren = new GoCollection();
                blockChildren.AddRange(parentBlock);
                foreach (GoObject child in blockChildren)
                {
                    IDesignerObject designerObj = child as IDesignerObject;
                    if (null != designerObj && designerObj.IsTopObject && false == child.CanDelete())
                    {
                        // Because this loop runs first, the moved children are already at document
                        // level when their former block is removed below.
                        child.Remove();
                        this.Document.Add(child);
                    }
                }
            }
            // Set when any entry held a GoObject to remove; it decides whether the change is
            // raised, whether the transaction is finished or aborted, and whether the selection is
            // refreshed.
            bool checkremoved = false;
            // 本体
            foreach (Dictionary<string, object> valval in vals)
            {
                if (false == valval.ContainsKey("obj"))
                {
                    continue;
                }
                // Every GoObject listed under obj is removed, including blocks emptied above;
                // entries with other value types are ignored.
                GoObject obj = valval["obj"] as GoObject;
                if (null != obj)
                {
                    this.Document.Remove(obj);
                    checkremoved = true;
                }
            }

            if (checkremoved)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add(DesignerDocument.UNDO_DATA_KEY, key);
                data.Add(DesignerDocument.UNDO_DATA_VALS, vals);

                // change document without creating undo.
                this.Document.RaiseChanged(
                    SeqCmdChangedHint,
                    SeqCmdObjectsDeleted,
                    this, 0, null, RectangleF.Empty, 0, data, RectangleF.Empty);
            }

            if (checkremoved)
            {
                this.FinishTransaction("delete object");
            }
            else
            {
                // With nothing removed the transaction is aborted and no change is raised, yet the
                // method still returns true.
                this.AbortTransaction();
            }

            if (checkremoved)
            {
                // SelectObject with no arguments runs only after a real removal.
                SelectObject();
            }

            return true;
        }


        /// <summary>
        /// オブジェクト（群）をClipboardから貼り付ける
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplyPasteObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (null == vals || null == key)
            {
                return false;
            }
            // 多重実行を示す通知
            if ((uint)ResultCode.ERROR_DUPLICATE == resultCode)
            {
                // Apart from the duplicate and undo/redo-not-found codes, result codes are not
                // filtered here, so any other code goes on to the paste.
                return false;
            }
            else if ((uint)ResultCode.ERROR_UNDOREDO_NOTEXIST == resultCode)
            {
                return true;
            }

            if (key.ContainsKey("undoredo"))
            {
                return true;
            }
            // object_cad_data carries the serialized objects as a string; without it nothing can
            // be pasted and the reply fails.
            if (false == key.ContainsKey("object_cad_data"))
            {
                return false;
            }
            bool returnvalue = true;

            string newstr = key["object_cad_data"].ToString();
            System.Drawing.PointF stampPoint = new PointF();
            if (key.ContainsKey("cursor_point"))
            {
                stampPoint = DesignerPoint.SimpleStringParse(stampPoint, key["cursor_point"].ToString());
                // With snap-to-grid on, the cursor point is moved to the nearest grid point before
                // it is used as the paste origin.
                if (this.SheetSnapToGrid)
                {
                    stampPoint = FindNearestGridPoint(stampPoint);
                }
            }

            PointF location = PointF.Empty;
            // The serialized data is read twice, once by GetOffsetLocation with no target block to
            // get the placement location and once for loading; each read gets its own fresh stream
            // that starts at position 0.
            using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
            {
                location = this.GetOffsetLocation(onememorystream, stampPoint, null);
            }

            using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
            {
                List<Dictionary<string, object>> paramvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> paramkey = new Dictionary<string, object>();
                // paramkey identifies this sheet, device and view, and it becomes the change-data
                // key in place of the reply's key.
                paramkey.Add("sheet_uniq_id", this.UniqueID);
                paramkey.Add("dev_uniq_id", this.DeviceUID);
                paramkey.Add("view", this);

                GoCollection paramCollectionObjects = new GoCollection();

                this.StartTransaction();
                GoCollection objs = new GoCollection();
                Dictionary<string, string> mapper = new Dictionary<string, string>();
                // LoadForPaste receives vals, the stream and the computed location and hands back
                // the loaded objects and a string map; a false result aborts the whole paste.
                if (false == ((DeviceFreeConfigDocument)this.Document).LoadForPaste(out objs, out mapper, vals, onememorystream, location, null))
                {
                    returnvalue = false;
                }
                if (returnvalue)
                {
                    foreach (GoObject obj in objs)
                    {
                        if (null != obj)
                        {
                            // Processor components get a unique label, refreshed port label
                            // parameter addresses and their paste parameters added to paramvals; a
                            // failure there stops the loop and aborts the transaction.
                            if (obj is ProcessorComponentNode)
                            {
                                SetUniqueObjectLabel(obj, false);
                                (obj as ProcessorComponentNode).UpdatePortLabelParameterAddress();
                                returnvalue = GetPasteValForComponent(ref paramvals, obj, vals);
                            }
                            else if (obj is Transmitter)
                            {
                                // TX/RXはラベルを変更する
                                SetUniqueObjectLabel(obj, false);
                            }
                            else if (obj is ComponentBlock)
                            {
                                // Component blocks are relabelled the same way as transmitters.
                                SetUniqueObjectLabel(obj, false);
                            }
                            if (false == returnvalue)
                            {
                                break;
                            }
                            // ドキュメントに登録するのは最上位のオブジェクトだけ
                            // 注釈ノードはここでは対象になることはない
                            if (null == obj.Parent)
                            {
                                // Only objects without a parent are collected, and they become the
                                // selection; children inside pasted blocks are not selected
                                // separately.
                                paramCollectionObjects.Add(obj);
                            }
                        }
                    }
                }
                if (returnvalue)
                {
                    // Link entries that name both a component and a port at each end are copied
                    // into paramvals with just those four keys; entries missing any of them are
                    // dropped.
                    foreach (Dictionary<string, object> valval in vals)
                    {
                        if (valval.ContainsKey("from_cpt") && valval.ContainsKey("from_cpt_port")
                            && valval.ContainsKey("to_cpt") && valval.ContainsKey("to_cpt_port"))
                        {
                            Dictionary<string, object> addone = new Dictionary<string, object>();
                            addone.Add("from_cpt", valval["from_cpt"]);
                            addone.Add("from_cpt_port", valval["from_cpt_port"]);
                            addone.Add("to_cpt", valval["to_cpt"]);
                            addone.Add("to_cpt_port", valval["to_cpt_port"]);
                            paramvals.Add(addone);
                        }
                    }
                }
                // When paramvals is empty, with no component data and no link entries, no change
                // is raised but the transaction is still finished.
                if (returnvalue && 0 < paramvals.Count)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add(DesignerDocument.UNDO_DATA_KEY, paramkey);
                    data.Add(DesignerDocument.UNDO_DATA_VALS, paramvals);

                    // change document without creating undo.
                    this.Document.RaiseChanged(
                        SeqCmdChangedHint,
                        SeqCmdObjectsAdded,
                        this, 0, null, RectangleF.Empty, 0, data, RectangleF.Empty);
                }

                if (returnvalue)
                {
                    // On success the top-level pasted objects become the selection and enabled
                    // components are updated from them.
                    this.FinishTransaction("paste objects");
                    // SelectObjects
                    SelectObject(paramCollectionObjects, false);
                    UpdateEnableComponents(paramCollectionObjects);
                }
                else
                {
                    this.AbortTransaction();
                }
            }
            // Returns false when loading or a component's paste data failed, after the transaction
            // was aborted.
            return returnvalue;
        }

        /// <summary>
        /// オブジェクト（群）をClipboardから貼り付ける
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplyPasteObjectToGroup(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (null == key || null == vals)
            {
                return false;
            }
            // Any code other than a normal end is answered with true and changes nothing; there is
            // no separate duplicate or undo/redo handling here.
            if (resultCode != (uint)ResultCode.SEQUENCE_NORMAL_END)
            {
                return true;
            }

            // objs is the live collection of target objects and object_cad_data holds the
            // serialized content; both are required.
            if (false == key.ContainsKey("objs") || false == key.ContainsKey("object_cad_data"))
            {
                return false;
            }

            bool isSucceed = true;
            string newstr = key["object_cad_data"].ToString();
            GoCollection objs = key["objs"] as GoCollection;
            if (null == objs)
            {
                return false;
            }

            // Declared outside the block loop, so the selection applied after each block also
            // holds the pasted children of earlier blocks.
            GoCollection selectObjects = new GoCollection();

            // One transaction covers every target block, and a failure in any block aborts all of
            // them.
            this.StartTransaction();
            foreach (GoObject obj in objs)
            {
                // Only ComponentBlock targets receive pasted content; any other objects in objs
                // are skipped.
                ComponentBlock block = obj as ComponentBlock;
                if (null == block)
                {
                    continue;
                }
                System.Drawing.PointF stampPoint = new PointF();
                if (key.ContainsKey("cursor_point"))
                {
                    stampPoint = DesignerPoint.SimpleStringParse(stampPoint, key["cursor_point"].ToString());
                    if (this.SheetSnapToGrid)
                    {
                        stampPoint = FindNearestGridPoint(stampPoint);
                    }
                    // A cursor outside this block's icon is discarded, so GetOffsetLocation
                    // receives PointF.Empty for this block instead of the outside position.
                    if (false == block.Icon.ContainsPoint(stampPoint))
                    {
                        stampPoint = System.Drawing.PointF.Empty;
                    }
                }

                PointF location = PointF.Empty;
                // As in ReplyPasteObject, separate fresh streams serve the offset calculation and
                // the load, here with the block as the target.
                using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
                {
                    location = this.GetOffsetLocation(onememorystream, stampPoint, block);
                }

                GoCollection paramObjects = new GoCollection();
                Dictionary<string, string> parammapper = new Dictionary<string, string>();
                DeviceFreeConfigDocument docCpt = this.Document as DeviceFreeConfigDocument;
                using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
                {
                    if (false == docCpt.LoadForPaste(out paramObjects, out parammapper, vals, onememorystream, location, block))
                    {
                        isSucceed = false;
                        // This break leaves the block loop at once, so later blocks are not pasted
                        // and the transaction is aborted.
                        break;
                    }

                    List<Dictionary<string, object>> paramvals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> paramkey = new Dictionary<string, object>();
                    paramkey.Add("sheet_uniq_id", this.UniqueID);
                    paramkey.Add("dev_uniq_id", this.DeviceUID);
                    paramkey.Add("view", this);

                    foreach (GoObject paramObj in paramObjects)
                    {
                        // Only loaded objects whose parent is a ComponentBlock are processed;
                        // processors get unique labels, refreshed port parameter addresses and
                        // paste parameters, and transmitters get a unique label.
                        if (paramObj != null && paramObj.Parent is ComponentBlock)
                        {
                            if (paramObj is ProcessorComponentNode)
                            {
                                SetUniqueObjectLabel(paramObj, false);
                                (paramObj as ProcessorComponentNode).UpdatePortLabelParameterAddress();
                                isSucceed = GetPasteValForComponent(ref paramvals, paramObj, vals);
                            }
                            else if (paramObj is Transmitter)
                            {
                                SetUniqueObjectLabel(paramObj, false);
                            }
                            if (false == isSucceed)
                            {
                                break;
                            }

                            // Only objects that ended up inside this block are added to the
                            // selection.
                            if (block.Contains(paramObj))
                            {
                                // ブロックの子供になったもの
                                selectObjects.Add(paramObj);
                            }
                        }
                    }

                    if (isSucceed)
                    {
                        // The same link entries from vals are appended for every target block, so
                        // each block's change data carries them.
                        foreach (Dictionary<string, object> valval in vals)
                        {
                            if (valval.ContainsKey("from_cpt") && valval.ContainsKey("from_cpt_port")
                                && valval.ContainsKey("to_cpt") && valval.ContainsKey("to_cpt_port"))
                            {
                                Dictionary<string, object> addone = new Dictionary<string, object>();
                                addone.Add("from_cpt", valval["from_cpt"]);
                                addone.Add("from_cpt_port", valval["from_cpt_port"]);
                                addone.Add("to_cpt", valval["to_cpt"]);
                                addone.Add("to_cpt_port", valval["to_cpt_port"]);
                                paramvals.Add(addone);
                            }
                        }
                    }
                    // Each block raises its own change, with a fresh paramkey, when it produced
                    // component or link data.
                    if (isSucceed && 0 < paramvals.Count)
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        data.Add(DesignerDocument.UNDO_DATA_KEY, paramkey);
                        data.Add(DesignerDocument.UNDO_DATA_VALS, paramvals);

                        // change document without creating undo.
                        this.Document.RaiseChanged(
                            SeqCmdChangedHint,
                            SeqCmdObjectsAdded,
                            this, 0, null, RectangleF.Empty, 0, data, RectangleF.Empty);
                    }
                }
                if (false == isSucceed)
                {
                    break;
                }

                // The block's bounds are adjusted for its new content before the accumulated
                // selection is applied.
                block.AdjustmentBounds(this);

                this.SelectObject(selectObjects, false);
                UpdateEnableComponents(selectObjects);
            }
            if (isSucceed)
            {
                this.FinishTransaction("paste to group");
            }
            else
            {
                this.AbortTransaction();
            }

            // Returns true whether the transaction was finished or aborted, so a failure is not
            // reported to the caller.
            return true;
        }

        /// <summary>
        /// オブジェクト（群）をClipboardから貼り付ける
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplyDuplicateObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || key == null)
            {
                return false;
            }
            // 多重実行を示す通知
            if ((uint)ResultCode.ERROR_DUPLICATE == resultCode)
            {
                // Only the duplicate-execution and undo/redo-not-found codes are filtered, and no
                // undoredo key is checked, so every other reply that has object_cad_data is
                // duplicated.
                return false;
            }
            else if ((uint)ResultCode.ERROR_UNDOREDO_NOTEXIST == resultCode)
            {
                return true;
            }
            else if (false == key.ContainsKey("object_cad_data"))
            {
                return false;
            }
            bool returnvalue = true;
            string newstr = key["object_cad_data"].ToString();
            // No cursor_point is read: GetOffsetLocation always gets the default (0,0) point and
            // no target block.
            System.Drawing.PointF stampPoint = new System.Drawing.PointF();
            PointF location = PointF.Empty;
            using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
            {
                location = this.GetOffsetLocation(onememorystream, stampPoint, null);
            }
            using (MemoryStream onememorystream = new MemoryStream(Encoding.UTF8.GetBytes(newstr)))
            {
                List<Dictionary<string, object>> paramvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> paramkey = new Dictionary<string, object>();
                paramkey.Add("sheet_uniq_id", this.UniqueID);
                paramkey.Add("dev_uniq_id", this.DeviceUID);
                paramkey.Add("view", this);

                GoCollection paramCollectionObjects = new GoCollection();

                this.StartTransaction();
                GoCollection objs = new GoCollection();
                Dictionary<string, string> mapper = new Dictionary<string, string>();
                DeviceFreeConfigDocument docCfc = this.Document as DeviceFreeConfigDocument;
                if (false == docCfc.LoadForPaste(out objs, out mapper, vals, onememorystream, location, null))
                {
                    returnvalue = false;
                }

                if (returnvalue)
                {
                    foreach (GoObject obj in objs)
                    {
                        if (null != obj)
                        {
                            // Objects that are not IDesignerObject are skipped entirely: they are
                            // neither relabelled nor selected.
                            if (null == obj as IDesignerObject)
                            {
                                continue;
                            }
                            IDesignerObject designerObject = obj as IDesignerObject;
                            // A copy loaded at document level is moved into the block that holds
                            // its counterpart. mapper keys are compared with the copy's UniqueID,
                            // and the matching value is looked up with GetObject; the parent block
                            // of the object found takes the copy through AddInObjects.
                            if (null == obj.Parent)
                            {
                                // 複製元オブジェクトの親コンポーネントブロックに追加する
                                // オブジェクトペアの情報（objs vs mapper.Key）からコンポーネントIDを取得
                                ComponentBlock oldParent = null;
                                foreach (KeyValuePair<string, string> kvp in mapper)
                                {
                                    if (kvp.Key == designerObject.UniqueID)
                                    {
                                        GoObject docobject = docCfc.GetObject(kvp.Value) as GoObject;
                                        if (null == docobject)
                                        {
                                            // If the mapped ID resolves to no object, or that
                                            // object has no ComponentBlock parent, the copy stays
                                            // at document level.
                                            break;
                                        }
                                        oldParent = docobject.Parent as ComponentBlock;
                                        break;
                                    }
                                }
                                if (null != oldParent)
                                {
                                    // The copy is removed from the document first and then added
                                    // to that block.
                                    obj.Remove();
                                    GoCollection newChilds = new GoCollection();
                                    newChilds.Add(obj);
                                    oldParent.AddInObjects(newChilds, this);
                                }
                            }
                            // Relabelling follows the paste rules: processors also refresh their
                            // port parameter addresses and contribute paste parameters, and a
                            // failure there aborts the duplicate.
                            if (obj is ProcessorComponentNode)
                            {
                                SetUniqueObjectLabel(obj, false);
                                (obj as ProcessorComponentNode).UpdatePortLabelParameterAddress();
                                returnvalue = GetPasteValForComponent(ref paramvals, obj, vals);
                            }
                            else if (obj is Transmitter)
                            {
                                // TX/RXはラベルを変更する
                                SetUniqueObjectLabel(obj, false);
                            }
                            else if (obj is ComponentBlock)
                            {
                                SetUniqueObjectLabel(obj, false);
                            }
                            if (false == returnvalue)
                            {
                                break;
                            }
                            // ドキュメントにロードしているので選択するオブジェクトの計算のみここでしている
                            if (false == objs.Contains(obj.Parent))
                            {
                                // objsに含まれるオブジェクトの親があるなら、親に内包されるオブジェクトは選択しない
                                paramCollectionObjects.Add(obj);
                            }
                        }
                    }
                }
                if (returnvalue)
                {
                    // Link entries are copied into paramvals exactly as in ReplyPasteObject.
                    foreach (Dictionary<string, object> valval in vals)
                    {
                        if (valval.ContainsKey("from_cpt") && valval.ContainsKey("from_cpt_port")
                            && valval.ContainsKey("to_cpt") && valval.ContainsKey("to_cpt_port"))
                        {
                            Dictionary<string, object> addone = new Dictionary<string, object>();
                            addone.Add("from_cpt", valval["from_cpt"]);
                            addone.Add("from_cpt_port", valval["from_cpt_port"]);
                            addone.Add("to_cpt", valval["to_cpt"]);
                            addone.Add("to_cpt_port", valval["to_cpt_port"]);
                            paramvals.Add(addone);
                        }
                    }
                }
                if (returnvalue && 0 < paramvals.Count)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add(DesignerDocument.UNDO_DATA_KEY, paramkey);
                    data.Add(DesignerDocument.UNDO_DATA_VALS, paramvals);

                    // change document without creating undo.
                    this.Document.RaiseChanged(
                        SeqCmdChangedHint,
                        SeqCmdObjectsAdded,
                        this, 0, null, RectangleF.Empty, 0, data, RectangleF.Empty);
                }
                // Success commits the transaction and selects the outermost copies; failure aborts
                // it and returns false.
                if (returnvalue)
                {
                    this.FinishTransaction("duplicate objects");
                    // SelectObjects
                    SelectObject(paramCollectionObjects, false);
                    UpdateEnableComponents(paramCollectionObjects);
                }
                else
                {
                    this.AbortTransaction();
                }
            }
            return returnvalue;
        }
        #endregion


        #endregion
    }
}
