/*
 * Applies server replies for edit requests on a device free-configuration sheet: duplicating
 * objects by drag, changing an object's or component's type, changing component cards, relinking,
 * packing components into a new block, moving objects into a block or back onto the sheet, and
 * renaming port labels. Most replies follow one pattern: guard against null data, act on the
 * result code, return early for requests marked with an "undoredo" key, then open a transaction,
 * apply the server's values to diagram objects, raise a change event carrying the request and
 * reply as undo data, and commit or abort. Components are found again by matching their
 * ComponentAddress against the reply's "prmAddr". The component-type reply also rebuilds the
 * shared monitor parameter list m_componentPrmList for every component it edited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    /// <summary>
    /// Document view specifiled in device free configuration document
    /// </summary>
    abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        #region reply from server
        #region edit
        /// <summary>
        /// Drag and duplicate objects
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">send data</param>
        /// <param name="vals">recieve data</param>
        /// <returns>result</returns>
        public bool ReplyDragDuplicateObject(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // The assert only fires in debug builds; the check after it keeps release builds
            // returning false on null data.
            System.Diagnostics.Debug.Assert(key != null && vals != null);
            if (null == key || null == vals)
            {
                return false;
            }
            // Every non-SUCCESS code, including failures, returns true without touching the sheet.
            // This differs from the other replies here, which return false on FAILURE.
            if (ResultCode.SUCCESS != resultCode)
            {
                return true;
            }
            // All three keys are read without further checks below, so a missing one returns false
            // before any transaction is opened.
            if (!key.ContainsKey("objs") || !key.ContainsKey("object_cad_data") || !key.ContainsKey("cursor_point"))
            {
                return false;
            }

            //bool
            bool bResultCode = true;
            //data
            String cad_data = key["object_cad_data"].ToString();
            // When not empty, each element is cast to ComponentBlock in the loop below, so the
            // collection must then hold only blocks. An empty collection selects the sheet-level
            // branch instead.
            GoCollection objs = key["objs"] as GoCollection;
            System.Diagnostics.Debug.Assert(null != objs);
            if (null == objs)
            {
                return false;
            }
            PointF ptCurrent = PointF.Empty;
            ptCurrent = DesignerPoint.SimpleStringParse(ptCurrent, key["cursor_point"].ToString());
            // Snapping happens before any offset is computed, so every pasted copy is placed
            // relative to the snapped grid point.
            if (this.SheetSnapToGrid)
            {
                ptCurrent = this.FindNearestGridPoint(ptCurrent);
            }
            // selectCopy gathers what gets selected after a commit. copyObjs is replaced by each
            // LoadForPaste call, so it only ever holds the latest batch.
            GoCollection selectCopy = new GoCollection();
            GoCollection copyObjs = new GoCollection();
            // The transaction is opened before anything changes, so the cleared selection and
            // every pasted copy are committed or aborted as one unit.
            this.StartTransaction();
            Selection.Clear();
            if (0 < objs.Count)
            {
                // One pass per target block. A failure in any pass breaks out of the loop, and the
                // abort below also discards copies made by earlier passes.
                foreach (ComponentBlock f in objs)
                {
                    PointF ptOffset = PointF.Empty;
                    // GetOffsetLocation reads from this stream, so a second stream is built from
                    // the same text for LoadForPaste to read from the start.
                    using (MemoryStream ms1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(cad_data)))
                    {
                        ptOffset = GetOffsetLocation(ms1, ptCurrent, f);
                    }
                    Dictionary<string, string> dicReplace = new Dictionary<string, string>();
                    DeviceFreeConfigDocument doc = Document as DeviceFreeConfigDocument;
                    using (MemoryStream ms2 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(cad_data)))
                    {
                        // LoadForPaste builds the copies into the target block f at the computed
                        // offset; a false result ends all remaining passes.
                        if (false == doc.LoadForPaste(out copyObjs, out dicReplace, vals, ms2, ptOffset, f))
                        {
                            bResultCode = false;
                            break;
                        }
                        // newvals collects this block's undo values: entries from
                        // GetPasteValForComponent plus the link entries added below. oldKey
                        // records the sheet, device and view.
                        List<Dictionary<string, object>> newvals = new List<Dictionary<string, object>>();
                        Dictionary<string, object> oldKey = new Dictionary<string, object>();
                        oldKey.Add("sheet_uniq_id", UniqueID);
                        oldKey.Add("dev_uniq_id", DeviceUID);
                        oldKey.Add("view", this);
                        foreach (GoObject obj in copyObjs)
                        {
                            // Only copies parented by a block are relabelled and considered for
                            // selection in this branch; top-level objects in copyObjs are skipped.
                            if (null != obj && obj.Parent is ComponentBlock)
                            {
                                if (obj is ProcessorComponentNode)
                                {
                                    // The label is made unique before the port labels are
                                    // refreshed and the paste values are read, so both see the
                                    // final label.
                                    SetUniqueObjectLabel(obj, false);
                                    (obj as ProcessorComponentNode).UpdatePortLabelParameterAddress();
                                    // The result overwrites bResultCode, so a single failed
                                    // component stops the loop on the check just below.
                                    bResultCode = GetPasteValForComponent(ref newvals, obj, vals);
                                }
                                else if (obj is Transmitter)
                                {
                                    SetUniqueObjectLabel(obj, false);
                                }
                                if (false == bResultCode)
                                {
                                    break;
                                }
                                // Only copies that are children of the target block itself are
                                // selected; deeper descendants are not added.
                                if (f.Contains(obj))
                                {
                                    selectCopy.Add(obj);
                                }
                            }
                        }

                        if (bResultCode)
                        {
                            // Every entry in vals that has all four link endpoint keys is copied;
                            // an entry missing any one is ignored. The full vals list is scanned
                            // again for each block, so with two target blocks each link entry
                            // appears in both blocks' undo records.
                            foreach (Dictionary<string, object> val in vals)
                            {
                                if (val.ContainsKey("from_cpt") && val.ContainsKey("from_cpt_port") && val.ContainsKey("to_cpt") && val.ContainsKey("to_cpt_port"))
                                {
                                    Dictionary<string, object> newval = new Dictionary<string, object>();
                                    newval.Add("from_cpt", val["from_cpt"]);
                                    newval.Add("from_cpt_port", val["from_cpt_port"]);
                                    newval.Add("to_cpt", val["to_cpt"]);
                                    newval.Add("to_cpt_port", val["to_cpt_port"]);
                                    newvals.Add(newval);
                                }
                            }
                        }

                        // The undo event is raised per block, and only when there is something to
                        // record. A block with no components and no links still commits, but
                        // without an event.
                        if (bResultCode && 0 < newvals.Count)
                        {
                            Dictionary<string, object> undoKey = new Dictionary<string, object>();
                            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, oldKey);
                            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, newvals);
                            Document.RaiseChanged(DesignerChangedType.ChangeComponent, (int)UndoRedoActionType.ObjectPaste, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
                        }
                    }
                    // The break on the component check only leaves the inner copy loop; this one
                    // leaves the block loop.
                    if (false == bResultCode)
                    {
                        break;
                    }
                    // Bounds are adjusted only after this block's paste has succeeded.
                    f.AdjustmentBounds(this);
                }
            }
            else
            {
                // Sheet-level paste: a null target block makes LoadForPaste and GetOffsetLocation
                // work against the sheet itself.
                PointF ptOffset = PointF.Empty;
                using (MemoryStream ms1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(cad_data)))
                {
                    ptOffset = GetOffsetLocation(ms1, ptCurrent, null);
                }
                using (MemoryStream ms2 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(cad_data)))
                {
                    List<Dictionary<string, object>> newvals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> oldKey = new Dictionary<string, object>();
                    oldKey.Add("sheet_uniq_id", UniqueID);
                    oldKey.Add("dev_uniq_id", DeviceUID);
                    oldKey.Add("view", this);
                    Dictionary<string, string> dicReplace = new Dictionary<string, string>();
                    // Failure here only clears the flag; every later step checks it, and the
                    // transaction is aborted at the end.
                    if (false == (Document as DeviceFreeConfigDocument).LoadForPaste(out copyObjs, out dicReplace, vals, ms2, ptOffset, null))
                    {
                        bResultCode = false;
                    }
                    if (bResultCode)
                    {
                        foreach (GoObject obj in copyObjs)
                        {
                            if (null != obj)
                            {
                                if (obj is ProcessorComponentNode)
                                {
                                    SetUniqueObjectLabel(obj, false);
                                    (obj as ProcessorComponentNode).UpdatePortLabelParameterAddress();
                                    bResultCode = GetPasteValForComponent(ref newvals, obj, vals);
                                }
                                else if (obj is Transmitter)
                                {
                                    SetUniqueObjectLabel(obj, false);
                                }
                                else if (obj is ComponentBlock)
                                {
                                    SetUniqueObjectLabel(obj, false);
                                }
                                if (false == bResultCode)
                                {
                                    break;
                                }
                                // Only top-level copies are selected; children of a pasted block
                                // move with their block.
                                if (null == obj.Parent)
                                {
                                    selectCopy.Add(obj);
                                }
                            }
                        }
                    }
                    if (bResultCode)
                    {
                        foreach (Dictionary<string, object> val in vals)
                        {
                            if (val.ContainsKey("from_cpt") && val.ContainsKey("from_cpt_port") && val.ContainsKey("to_cpt") && val.ContainsKey("to_cpt_port"))
                            {
                                Dictionary<string, object> newval = new Dictionary<string, object>();
                                newval.Add("from_cpt", val["from_cpt"]);
                                newval.Add("from_cpt_port", val["from_cpt_port"]);
                                newval.Add("to_cpt", val["to_cpt"]);
                                newval.Add("to_cpt_port", val["to_cpt_port"]);
                                newvals.Add(newval);
                            }
                        }
                    }

                    if (bResultCode && 0 < newvals.Count)
                    {
                        Dictionary<string, object> undoKey = new Dictionary<string, object>();
                        undoKey.Add(DesignerDocument.UNDO_DATA_KEY, oldKey);
                        undoKey.Add(DesignerDocument.UNDO_DATA_VALS, newvals);
                        Document.RaiseChanged(DesignerChangedType.ChangeComponent, (int)UndoRedoActionType.ObjectPaste, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
                    }
                }
            }

            // when paste is successful
            if (bResultCode)
            {
                // The commit comes before the selection changes, so selecting and enabling act on
                // objects that are already in the committed document.
                this.FinishTransaction("drag duplicate");
                SelectObject(selectCopy,false);
                UpdateEnableComponents(selectCopy);
            }
                // when paste fails
            else
            {
                this.AbortTransaction();
            }
            // Returns true once the input guards pass, whether the paste was committed or aborted.
            return true;
        }

        /// <summary>
        /// reply ObjectEditForm
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">send data</param>
        /// <param name="vals">recieve data</param>
        /// <returns>result</returns>
        public bool ReplyEditObjectForm(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            // Only FAILURE returns false and COMAND_REJECT returns true; every other code, success
            // included, goes on to apply the reply.
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }
            if (0 >= vals.Count)
            {
                return false;
            }

            // A request carrying an "undoredo" key is acknowledged with true and the sheet is left
            // unchanged here.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            if (!key.ContainsKey("obj"))
            {
                return false;
            }
            // The edited object comes from the request, not the reply; a missing or non-GoObject
            // value returns false before a transaction is opened.
            GoObject obj = key["obj"] as GoObject;
            if (null == obj)
            {
                return false;
            }

            bool ret = false;
            this.StartTransaction();

            // The object is dispatched on its runtime type, checking Transmitter, then Receiver,
            // then ComponentBlock. Any other type leaves ret false, so the empty transaction is
            // aborted.
            if (obj is Transmitter)
            {
                ret = (obj as Transmitter).SetType(vals, true);
            }
            else if (obj is Receiver)
            {
                ret = (obj as Receiver).SetType(vals, true);
            }
            else if (obj is ComponentBlock)
            {
                ret = (obj as ComponentBlock).SetType(vals, true);
            }
            else
            {
                ret = false;
            }

            if (ret)
            {
                this.SelectObject();
                Dictionary<string, object> undoKey = new Dictionary<string, object>();
                // The original request and the server reply are stored together as undo data for
                // this type change.
                undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
                undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged(DesignerChangedType.ChangeSyntaxLink, (int)UndoRedoActionType.ObjectTypeChange, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
                this.FinishTransaction("set object info");
            }
            else
            {
                this.AbortTransaction();
            }
            // Unlike most replies in this file, the caller gets the SetType result, so a rejected
            // edit returns false.
            return ret;
        }
        #endregion edit

        #region changes
        /// <summary>
        /// respect to edit of component type
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">send data</param>
        /// <param name="vals">recieve data</param>
        /// <returns>result</returns>
        public bool ReplyEditComponentType(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }
            if (0 >= vals.Count)
            {
                return false;
            }


            DesignerDocument doc = Document as DesignerDocument;
            System.Diagnostics.Debug.Assert(null != doc);
            if (null == doc)
            {
                return false;
            }
            bool bResult = true;
            GoCollection editComponents = new GoCollection();
            // Undo/redo path: no transaction is opened and no node is changed. Components are only
            // located by address, selected and shown in the component editor. The first address
            // with no match stops the search and skips the selection.
            if (key.ContainsKey("undoredo"))
            {
                foreach (Dictionary<string, object> val in vals)
                {
                    if (val.ContainsKey("new:object_type_name") && val.ContainsKey("prmAddr"))
                    {
                        String prmAddr = val["prmAddr"].ToString();
                        ProcessorComponentNode editComponent = null;
                        // Linear search over all component nodes for each entry; this path keeps
                        // only the first match for an address.
                        foreach (GoObject node in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
                        {
                            ProcessorComponentNode cpt = (node as ProcessorComponentNode);
                            if (null != cpt && cpt.ComponentAddress == prmAddr)
                            {
                                editComponent = cpt;
                                break;
                            }
                        }
                        if (null == editComponent)
                        {
                            bResult = false;
                            break;
                        }
                        editComponents.Add(editComponent);
                    }
                }
                if (bResult)
                {
                    this.SelectObject();
                    if (0 < editComponents.Count)
                    {
                        UpdateComponentEditor(editComponents);
                    }
                }
            }
            else
            {
                // Normal path: the new type name and optional port address info from each entry
                // are applied to every matching node inside one transaction.
                this.StartTransaction();
                foreach (Dictionary<string, object> val in vals)
                {
                    if (val.ContainsKey("new:object_type_name") && val.ContainsKey("prmAddr"))
                    {
                        String type = val["new:object_type_name"].ToString();
                        String prmAddr = val["prmAddr"].ToString();
                        // Every node sharing the address is collected. For example, two nodes with
                        // prmAddr "A1" both get the new type.
                        List<ProcessorComponentNode> editComponents2 = new List<ProcessorComponentNode>();
                        foreach (GoObject node in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
                        {
                            ProcessorComponentNode cpt = (node as ProcessorComponentNode);
                            if (null != cpt && cpt.ComponentAddress == prmAddr)
                            {
                                editComponents2.Add(cpt);
                            }
                        }
                        // An address with no match marks the whole reply as failed and stops
                        // processing further entries.
                        if (0 >= editComponents2.Count)
                        {
                            bResult = false;
                            break;
                        }
                        // Port address info is optional. If it is absent, or present but not a
                        // dictionary, null is passed to UpdatePortLabel.
                        Dictionary<string, object> portLabel = null;
                        if (val.ContainsKey("new:port_addr_info"))
                        {
                            portLabel = val["new:port_addr_info"] as Dictionary<string, object>;
                        }
                        // This break only leaves the per-node loop, and later entries are still
                        // processed. bResult is never set back to true, though, so any failure
                        // leads to the abort below.
                        foreach (ProcessorComponentNode editComponent in  editComponents2)
                        {
                            if (!editComponent.EditType(type))
                            {
                                bResult = false;
                                break;
                            }
                            if (!editComponent.UpdatePortLabel(portLabel))
                            {
                                bResult = false;
                                break;
                            }
                            editComponents.Add(editComponent);
                        }
                    }
                }
                if (bResult)
                {
                    this.SelectObject();
                    if (0 < editComponents.Count)
                    {
                        UpdateComponentEditor(editComponents);
                    }
                    // The request and reply are stored as undo data before the commit. The enable
                    // state is refreshed only after the commit.
                    Dictionary<string, object> undoKey = new Dictionary<string, object>();
                    undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
                    undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                    Document.RaiseChanged(DesignerChangedType.ChangeComponentProperty, (int)UndoRedoActionType.ComponentTypeChange, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
                    this.FinishTransaction("edit component type");
                    UpdateEnableComponents(editComponents);
                }
                else
                {
                    this.AbortTransaction();
                }
            }
            // Runs on both paths, even after an abort. For each collected component, monitor
            // entries whose text contains its address followed by "/" are removed and then
            // rebuilt. For example, address "A1" drops "A1/gain" before the list is regenerated.
            foreach (ProcessorComponentNode cpt in editComponents)
            {
                m_componentPrmList.RemoveAll(n => n.Contains(cpt.ComponentAddress + "/"));
                GetObjectMonitorParameterList(cpt, ref m_componentPrmList);
            }
            // Returns true once the input guards pass, even when edits failed and were aborted.
            return true;
        }

        /// <summary>
        /// edit component card
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">send data</param>
        /// <param name="vals">recieve data</param>
        /// <returns>result</returns>
        public bool ReplyEditComponentCard(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }
            if (0 >= vals.Count)
            {
                return false;
            }

            // Requests marked "undoredo" are acknowledged without changes.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            bool ret = true;
            this.StartTransaction();

            // First pass changes cards. Entries flagged "add" or "del" are skipped here and
            // handled in the later passes. Any other entry lacking "new:cardName" or "prmAddr"
            // fails the whole reply.
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("add") || val.ContainsKey("del"))
                {
                    continue;
                }
                if (!val.ContainsKey("new:cardName") || !val.ContainsKey("prmAddr"))
                {
                    ret = false;
                    break;
                }
                String cardName = val["new:cardName"].ToString();
                String prmAddr = val["prmAddr"].ToString();
                ProcessorComponentNode obj = null;
                DesignerDocument doc = Document as DesignerDocument;
                System.Diagnostics.Debug.Assert(null != doc);
                if (null == doc)
                {
                    ret = false;
                    break;
                }
                // The first component whose address equals prmAddr is the one whose card is
                // changed; no match fails the reply.
                foreach (GoObject node in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
                {
                    ProcessorComponentNode cpt = (node as ProcessorComponentNode);
                    if (null != cpt && cpt.ComponentAddress == prmAddr)
                    {
                        obj = cpt;
                        break;
                    }
                }
                if (null == obj)
                {
                    ret = false;
                    break;
                }
                if (!obj.EditCard(cardName))
                {
                    ret = false;
                    break;
                }
            }
            if (ret)
            {
                // Second pass, reached only if every card change succeeded: "add" entries carrying
                // all nine listed keys and the object type "component" become new component nodes.
                // Entries missing a key, or of another type, are skipped without failing.
                foreach (Dictionary<string, object> val in vals)
                {
                    if (val.ContainsKey("add") && val.ContainsKey("object_db_key") && val.ContainsKey("object_type")
                                               && val.ContainsKey("cursor_point") && val.ContainsKey("dev_uniq_id")
                                               && val.ContainsKey("object_label") && val.ContainsKey("object_type_name")
                                               && val.ContainsKey("prmAddr") && val.ContainsKey("sheet_uniq_id"))
                    {
                        String db_key = val["object_db_key"].ToString();
                        String tp = val["object_type"].ToString();
                        if ("component" == tp)
                        {
                            String prmAddr = val["prmAddr"].ToString();
                            // The component ID is derived from the parameter address, and the new
                            // node is built with the "audio" category and the current display
                            // mode.
                            String compoID = GetComponentID(prmAddr);
                            ProcessorComponentNode node = new ProcessorComponentNode(GetObjectDispMode()
                                                                            , ModelName
                                                                            , "audio"
                                                                            , db_key
                                                                            , val["object_type_name"].ToString()
                                                                            , val["object_label"].ToString()
                                                                            , prmAddr
                                                                            , compoID);
                            // Each created node gets a fresh GUID before it is placed.
                            node.Initialize(GuidCreator.NewGuid());
                            PointF pos = PointF.Empty;
                            pos = DesignerPoint.SimpleStringParse(pos, val["cursor_point"].ToString());
                            // The parsed cursor point is passed through FindPoint before it
                            // becomes the node's location.
                            node.Location = FindPoint(pos);
                            this.Document.Add(node);
                            (Selection as GoCollection).Add(node);
                        }
                    }
                }
            }
            if (ret)
            {
                // deleteコンポーネントをdocに保持しないこととする(dele->undo->redo操作の妨げになるため)
                foreach (Dictionary<string, object> val in vals)
                {
                    // Only "del" entries that also carry an object are removed; a value that is
                    // not a GoObject is skipped.
                    if (val.ContainsKey("del") && val.ContainsKey("obj"))
                    {
                        GoObject srchObj = val["obj"] as GoObject;
                        if (null != srchObj)
                        {
                            this.Document.Remove(srchObj);
                        }
                    }
                }
            }
            if (ret)
            {
                // Undo data holds the full request and reply, so adds, deletions and card changes
                // are recorded as one event.
                this.SelectObject();
                Dictionary<string, object> undoKey = new Dictionary<string, object>();
                undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
                undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged(DesignerChangedType.ChangeComponentProperty, (int)UndoRedoActionType.ComponentCardChange, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
                this.FinishTransaction("edit component card");
            }
            else
            {
                this.AbortTransaction();
            }
            // Returns true once the input guards pass, even when the transaction was aborted.
            return true;
        }

        /// <summary>
        /// Relink link between two components
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">data sent to server</param>
        /// <param name="vals">data received from server</param>
        /// <returns>result</returns>
        public bool ReplyRelinkComponentLink(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            // On failure, an active relinking tool cancels its mouse operation and stops, so the
            // drag does not stay pending.
            if (ResultCode.FAILURE == resultCode)
            {
                DeviceFreeConfigRelinkingTool tool = (Tool as DeviceFreeConfigRelinkingTool);
                if (null != tool)
                {
                    tool.DoCancelMouse();
                    tool.StopTool();
                }

                return false;
            }
            // The link is relinked once, when the sequence ends, not on its progress notifies.
            if (ResultCode.COMAND_REJECT == resultCode || ResultCode.PROGRESS == resultCode)
            {
                return true;
            }
            // An empty reply also cancels and stops the tool before returning false.
            if (0 >= vals.Count)
            {
                DeviceFreeConfigRelinkingTool tool = (Tool as DeviceFreeConfigRelinkingTool);
                if (null != tool)
                {
                    tool.DoCancelMouse();
                    tool.StopTool();
                }

                return false;
            }

            // Undo/redo requests return here, before the tool is touched.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            this.StartTransaction();
            foreach (Dictionary<string, object> val in vals)
            {
                // Entries lacking the link or either port key are skipped. If the tool is not a
                // DeviceFreeConfigRelinkingTool, nothing is relinked.
                if (val.ContainsKey("obj") && val.ContainsKey("from_port") && val.ContainsKey("to_port"))
                {
                    IGoLink link = val["obj"] as IGoLink;
                    IGoPort port_from = val["from_port"] as IGoPort;
                    IGoPort port_to = val["to_port"] as IGoPort;
                    // A missing port on either end takes the no-relink path; otherwise the link is
                    // reconnected between both ports. Either way the tool is stopped afterwards.
                    if (null == port_from || null == port_to)
                    {
                        DeviceFreeConfigRelinkingTool tool = (Tool as DeviceFreeConfigRelinkingTool);
                        if (null != tool)
                        {
                            tool.DoNoRelinkBase(link, port_from, port_to);
                            tool.StopTool();
                        }
                    }
                    else
                    {
                        DeviceFreeConfigRelinkingTool tool = (Tool as DeviceFreeConfigRelinkingTool);
                        if (null != tool)
                        {
                            tool.DoRelinkBase(link, port_from, port_to);
                            tool.StopTool();
                        }
                    }
                }
            }

            // The undo event and the commit happen without condition, even if no entry matched.
            Dictionary<string, object> undoKey = new Dictionary<string, object>();
            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
            Document.RaiseChanged(DesignerChangedType.ChangeSyntaxLink, (int)UndoRedoActionType.ObjectTypeChange, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
            this.FinishTransaction("relink link");
            return true;
        }
        #endregion changes

        #region create
        #region block
        /// <summary>
        /// Create and pack components into a block
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">data sent to server</param>
        /// <param name="vals">data received from server</param>
        /// <returns>result</returns>
        public bool ReplyPackComponentBlock(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            // The block is made once, when the sequence ends, not on its progress notifies.
            if (ResultCode.COMAND_REJECT == resultCode || ResultCode.PROGRESS == resultCode)
            {
                return true;
            }
            if (0 >= vals.Count)
            {
                return false;
            }

            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // The transaction covers both the removal of the request's objects and the creation of
            // the new blocks.
            this.StartTransaction();
            GoCollection deleteObj = new GoCollection();
            // Every object listed under the request's "objs" key is removed from the document
            // before any block is built.
            if (key.ContainsKey("objs"))
            {
                deleteObj = key["objs"] as GoCollection;
                if (null != deleteObj)
                {
                    foreach (GoObject node in deleteObj)
                    {
                        Document.Remove(node);
                    }
                }
            }

            GoCollection createGroup = new GoCollection();
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("object_db_key") && val.ContainsKey("object_label") && val.ContainsKey("object_type_name") && val.ContainsKey("objs"))
                {
                    String label = val["object_label"].ToString();
                    String type = val["object_type_name"].ToString();
                    GoCollection ins = val["objs"] as GoCollection;
                    ComponentBlock newBlock = null;

                    // exclude comp that will not be deleted from ins
                    foreach (GoObject tmpNode in deleteObj)
                    {
                        if (ins.Contains(tmpNode))
                        {
                            ins.Remove(tmpNode);
                        }
                    }

                    // The remaining objects' bounds are padded by 96 on every side. For example, a
                    // 200×100 area at (0,0) becomes 392×292 at (-96,-96), with its center still at
                    // (100,50).
                    RectangleF rcGo = ObjectBoundsController.GetBounds(ins);
                    rcGo.Inflate(96f, 96f);
                    PointF prCenter = new PointF(rcGo.Left + rcGo.Width / 2, rcGo.Top + rcGo.Height / 2);

                    // The server's label is made unique against the labels of existing blocks,
                    // using parentheses as the delimiter.
                    List<String> lstNodes = LabelMaker.ComponentBlockLabels(this);
                    label = LabelMaker.GetNameNoDup(label, lstNodes, LabelMaker.Delimiter.Parentheses, 2);

                    newBlock = new ComponentBlock(GetObjectDispMode(), type, label, ComponentBlock.LockModeType.Off);
                    if (null != newBlock)
                    {
                        // Order matters: the block gets a GUID, is added to the document, has its
                        // layout set up and is sized before it is moved. It is expanded, then
                        // filled, and only then are its interfaces laid out.
                        newBlock.Initialize(GuidCreator.NewGuid());
                        this.Document.Add(newBlock);
                        newBlock.InitializeLayout();
                        newBlock.ExpandSize = rcGo.Size;
                        PointF src = newBlock.Location;
                        // The top-left is chosen to center the block on the padded area. With the
                        // 392×292 example centered at (100,50), the requested corner is (-96,-96)
                        // before FindPoint adjusts it.
                        PointF dst = FindPoint(new PointF(prCenter.X - (newBlock.ExpandSize.Width / 2), prCenter.Y - (newBlock.ExpandSize.Height / 2)));
                        newBlock.DoMove(this, src, dst);
                        newBlock.SetExpand(true);
                        newBlock.AddInObjects(ins, this);
                        newBlock.InitializeLayoutInterfaces();
                        createGroup.Add(newBlock);
                    }
                }
            }

            // The undo event and the commit happen whether or not any block was created; the new
            // blocks are selected after the commit.
            Dictionary<string, object> undoKey = new Dictionary<string, object>();
            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
            Document.RaiseChanged(DesignerChangedType.ChangeComponent, (int)UndoRedoActionType.ObjectCadGroup, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
            this.FinishTransaction("pack component block");
            SelectObject(createGroup, false);
            return true;
        }

        /// <summary>
        /// Move object (component) to the block
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">data sent to server</param>
        /// <param name="vals">data received from server</param>
        /// <returns>result</returns>
        public virtual bool ReplyMoveObjectToGroup(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }

            // Undo/redo requests return before the key checks; unlike most replies here, an empty
            // vals is not rejected.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            if (!key.ContainsKey("obj") || !key.ContainsKey("objs") || !key.ContainsKey("cursor_point"))
            {
                return false;
            }
            ComponentBlock target = key["obj"] as ComponentBlock;
            GoCollection objs = key["objs"] as GoCollection;
            if (null == target || null == objs)
            {
                return false;
            }
            PointF ptLocation = PointF.Empty;
            // The cursor point is used as an offset added to each object's location. For example,
            // an object at (10,20) with offset (5,-5) moves to (15,15).
            ptLocation = DesignerPoint.SimpleStringParse(ptLocation, key["cursor_point"].ToString());

            bool ret = true;
            this.StartTransaction();
            if (0 < objs.Count)
            {
                foreach (GoObject obj in objs)
                {
                    obj.Location = new PointF(obj.Location.X + ptLocation.X, obj.Location.Y + ptLocation.Y);
                    GoNode node = obj as GoNode;
                    if (null != node)
                    {
                        // The links are copied to a list because removing a link changes the
                        // node's link collection while it is being enumerated. The cast requires
                        // every link to be a DesignerLink.
                        foreach (IGoLink tmpLk in node.Links.ToList())
                        {
                            DesignerLink link = (DesignerLink)tmpLk;
                            // A link is removed when either of its ends is outside the moved set,
                            // so only links between moved objects survive.
                            if (!objs.Contains(link.ToNode as GoNode) || !objs.Contains(link.FromNode as GoNode))
                            {
                                link.Remove();
                            }
                        }
                    }
                }

                // The result of AddInObjects decides commit or abort. Bounds are adjusted and the
                // moved objects selected only when it succeeds.
                if(true == (ret = target.AddInObjects(objs, this)))
                {
                    target.AdjustmentBounds(this);
                    this.SelectObject(objs, false);
                }
            }

            // The undo event is raised before the commit-or-abort decision, so it is raised even
            // when the transaction is then aborted.
            Dictionary<string, object> undoKey = new Dictionary<string, object>();
            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
            Document.RaiseChanged(DesignerChangedType.ChangeComponent, (int)UndoRedoActionType.ObjectCadGroup, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
            if (ret)
            {
                this.FinishTransaction("object move to group");
            }
            else
            {
                this.AbortTransaction();
            }
            return true;
        }

        /// <summary>
        /// Move object (component) to the sheet
        /// </summary>
        /// <param name="resultCode">server result code</param>
        /// <param name="key">data sent to server</param>
        /// <param name="vals">data received from server</param>
        /// <returns>result</returns>
        public virtual bool ReplyMoveObjectToSheet(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }

            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // The request needs both keys; the document must be a DesignerDocument, or false is
            // returned before a transaction opens.
            if (!key.ContainsKey("objs") || !key.ContainsKey("cursor_point"))
            {
                return false;
            }
            GoCollection objs = key["objs"] as GoCollection;
            DesignerDocument doc = Document as DesignerDocument;
            if (null == objs || null == doc)
            {
                return false;
            }
            PointF ptLocation = PointF.Empty;
            ptLocation = DesignerPoint.SimpleStringParse(ptLocation, key["cursor_point"].ToString());

            bool ret = true;
            this.StartTransaction();
            if (0 < objs.Count)
            {
                foreach (GoObject tmpObj in objs)
                {
                    // As in the move to a group, the parsed cursor point is an offset added to
                    // each object's location.
                    tmpObj.Location = new PointF(tmpObj.Location.X + ptLocation.X, tmpObj.Location.Y + ptLocation.Y);
                    GoNode node = tmpObj as GoNode;
                    if (null != node)
                    {
                        foreach (IGoLink tmpLk in node.Links.ToList())
                        {
                            DesignerLink link = (DesignerLink)tmpLk;
                            if (!objs.Contains(link.ToNode as GoNode) || !objs.Contains(link.FromNode as GoNode))
                            {
                                link.Remove();
                            }
                        }
                    }
                }

                // The objects are added to the sheet and selected through a separate collection;
                // the request's own "objs" collection is the one kept in the undo data.
                GoCollection copy = new GoCollection();
                foreach (GoObject tmpObj in objs)
                {
                    copy.Add(tmpObj);
                }

                doc.AddCollection(copy, true);

                this.SelectObject(copy, false);
            }

            Dictionary<string, object> undoKey = new Dictionary<string, object>();
            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
            Document.RaiseChanged(DesignerChangedType.ChangeComponent, (int)UndoRedoActionType.ObjectCadGroup, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
            if (ret)
            {
                this.FinishTransaction("object move to sheet");
            }
            else
            {
                this.AbortTransaction();
            }
            return true;
        }

        #endregion block


        /// <summary>
        /// server replay Port Edit
        /// </summary>
        /// <param name="resultCode">数値</param>
        /// <param name="key">server送信データ</param>
        /// <param name="vals">server受信データ</param>
        /// <returns>成否</returns>
        public bool ReplyEditPortsLabel(UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            System.Diagnostics.Debug.Assert(null != vals && null != key);
            if (null == vals || null == key)
            {
                return false;
            }
            if (ResultCode.FAILURE == resultCode)
            {
                return false;
            }
            if (ResultCode.COMAND_REJECT == resultCode)
            {
                return true;
            }
            if (0 >= vals.Count)
            {
                return false;
            }

            // Undo/redo requests are acknowledged without changes.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            this.StartTransaction();
            foreach (Dictionary<string, object> val in vals)
            {
                // Only entries that carry both a target object and a new label are applied; an
                // object that is not a Port is skipped.
                if (val.ContainsKey("obj") && val.ContainsKey("new:label"))
                {
                    Port port = val["obj"] as Port;
                    if (null != port)
                    {
                        // Each label is wrapped as a single-entry list under "port_label", the
                        // shape SetPortLabelForReply receives here.
                        Dictionary<string, object> newval = new Dictionary<string, object>();
                        newval.Add("port_label", val["new:label"]);
                        port.SetPortLabelForReply(new List<Dictionary<string, object>>() { newval }, true);
                    }
                }
            }

            // The undo event and the commit happen without condition, even if no port was updated.
            Dictionary<string, object> undoKey = new Dictionary<string, object>();
            undoKey.Add(DesignerDocument.UNDO_DATA_KEY, key);
            undoKey.Add(DesignerDocument.UNDO_DATA_VALS, vals);
            Document.RaiseChanged(DesignerChangedType.ChangePortLabel, (int)UndoRedoActionType.PortLabelEdit, this, 0, null, RectangleF.Empty, 0, undoKey, RectangleF.Empty);
            this.FinishTransaction("edit port label");
            return true;
        }
        #endregion create
        #endregion reply from server
    }
}
