using System;
using System.Collections.Generic;

using System.Windows;


using System.Drawing;

using Northwoods.Go;

using System.IO;
using System.Text;

using Designer.Common;

namespace Designer.Diagram
{
    partial class ProjectDrawView
    {
        /// <summary>
        /// Pastes the objects described by key["object_cad_data"] onto this sheet. It returns false
        /// without touching the document when vals or key is null, when resultCode is non-zero or
        /// when the CAD data is absent. Otherwise it returns whether loading and every helper call
        /// succeeded, and a false result after the transaction has started always comes with
        /// AbortTransaction.
        /// </summary>
        public bool ReplyPasteObject(uint resultCode,
                                     Dictionary<string, object> key,
                                     List<Dictionary<string, object>> vals)
        {
            if (null == vals)
                return false;
            if (null == key)
                return false;
            // エラーのときはペースト不可.
            if (resultCode != 0)
                return false;
            // オブジェクトデータがなければ無視.
            if (!key.ContainsKey("object_cad_data"))
                return false;

            bool success = true;

            // オブジェクトデータ抽出.
            string objcad = key["object_cad_data"].ToString();

            // 貼り付け位置取得.
            PointF cursorpoint = PointF.Empty;
            // The cursor point is optional; without it cursorpoint stays PointF.Empty and
            // GetOffsetLocation receives an empty point.
            if (key.ContainsKey("cursor_point"))
            {
                cursorpoint = DesignerPoint.SimpleStringParse(cursorpoint, key["cursor_point"].ToString());
                // With grid snapping on, the parsed point is moved to the nearest grid point
                // before the offset is derived from it.
                if (SheetSnapToGrid == true)
                    cursorpoint = FindNearestGridPoint(cursorpoint);
            }

            // 配置の調整値.
            var offsetLocation = System.Drawing.PointF.Empty;
            // CADデータ取得.
            using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
            {
                // This stream is read only to derive the offset. A second MemoryStream is built
                // below from the same string because this one is disposed when the using block
                // ends.
                offsetLocation = this.GetOffsetLocation(cadsource, cursorpoint, null);
            }

            using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
            {
                // childvals collects the per-object entries that the GetPasteVal* helpers append.
                // added_val names the sheet and this view and becomes the UNDO_DATA_KEY part of
                // the change raised later.
                List<Dictionary<string, object>> childvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> added_val = new Dictionary<string, object>();
                added_val.Add("sheet_uniq_id", UniqueID);
                added_val.Add("view", this);

                // pastedobjects receives only the loaded objects that have no parent, and it is
                // what gets selected on success.
                GoCollection pastedobjects = new GoCollection();
                // The transaction opens before loading, so LoadForPaste, the DCP removals and the
                // change event below are all ended by the one FinishTransaction or
                // AbortTransaction call.
                StartTransaction();

                GoCollection loadedobjects = new GoCollection();
                Dictionary<string, string> parentupdate;
                // LoadForPaste fills loadedobjects and parentupdate from vals, the CAD stream and
                // the offset. The last argument is null here, whereas the group handlers pass the
                // target DeviceGroup in that position.
                if (((ProjectDocument)Document).LoadForPaste(out loadedobjects, out parentupdate, vals, cadsource, offsetLocation, null) == false)
                {
                    // A failed load skips the object loop and the change event and leads to
                    // AbortTransaction.
                    success = false;
                }

                if (success == true)
                {
                    // success is overwritten by each helper call, and a false result ends the loop
                    // at once. For loaded objects [device, speaker, device] with the speaker
                    // helper failing, the third object is never visited, no OBJECT_ADD is raised
                    // and the paste is aborted.
                    foreach (GoObject goo in loadedobjects)
                    {
                        #region P/LにGo.New
                        if (null != goo)
                        {
                            if (goo is DeviceNode)
                            {
                                success = GetPasteValForDevice(
                                    ref childvals,
                                    goo,
                                    vals);
                            }
                            else if (goo is ExternalSpeakerNode)
                            {
                                success = GetPasteValForExternalSpeaker(
                                    ref childvals,
                                    goo,
                                    vals);
                            }
                            else if (goo is DanteDeviceNode)
                            {
                                success = GetPasteValForDanteDevice(
                                    ref childvals,
                                    goo,
                                    vals);
                            }
                            else if (goo is DeviceGroup)
                            {
                                success = GetPasteValForUserDefinedGroup(
                                    ref childvals,
                                    goo,
                                    vals);
                            }
                            else if (goo is DCP)
                            {
                                // A DCP whose GetConnectDevice returns null is removed and skipped
                                // by the continue, so it is never selected. A connected DCP falls
                                // through with success unchanged.
                                DCP _dcp = goo as DCP;
                                if (null != _dcp)
                                {
                                    if (null == _dcp.GetConnectDevice())
                                    {
                                        _dcp.Remove();
                                        continue;
                                    }
                                }
                            }

                            if (success == false)
                                break;

                            // Only objects with no parent are selected; children of another loaded
                            // object are left out of the selection.
                            if (null == goo.Parent ) {
                                pastedobjects.Add(goo);
                            }
                        }
                        #endregion
                    }
                }
                // The change is raised only when some helper added an entry. A paste made up only
                // of DCPs or of types without a helper raises no OBJECT_ADD event.
                if (success == true && 0 < childvals.Count)
                {   //元に戻す(redo)データの設定. -> 'P/L'にGo.Newを行った場合.
                    Dictionary<string, object> addedresultdata = new Dictionary<string, object>();
                    addedresultdata.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
                    addedresultdata.Add(DesignerDocument.UNDO_DATA_VALS, childvals);
                    Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                        (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, addedresultdata, RectangleF.Empty);
                }

                if (success == true)
                {
                    FinishTransaction("paste objects");
                    // The top-level pasted objects are passed to SelectObject only after the
                    // transaction has been finished.
                    SelectObject(pastedobjects, false);
                }
                else
                {
                    AbortTransaction();
                }
            }

            return success;
        }

        /// <summary>
        /// Pastes the CAD data into each DeviceGroup in key["objs"], all within one transaction.
        /// Unlike ReplyPasteObject, once the inputs pass the checks this method returns true
        /// whether the transaction was finished or aborted.
        /// </summary>
        public bool ReplyPasteObjectToGroup(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (null == key || null == vals)
                return false;
            // A non-zero result is treated as handled here: true is returned and no transaction is
            // started.
            if (resultCode != 0)
                return true;
            // Both the target groups and the CAD text are required; this method has no path that
            // pastes onto the bare sheet.
            if (!key.ContainsKey("objs") || !key.ContainsKey("object_cad_data"))
                return false;

            bool success = true;

            string objcad = key["object_cad_data"].ToString();

            // objs must be a GoCollection; null or any other type yields false before the
            // transaction starts.
            var toGroupObjs = key["objs"] as GoCollection;
            if (null == toGroupObjs)
                return false;

            GoCollection pastedObjectsOut = new GoCollection();

            StartTransaction();

            // dhIDs is created once and passed by ref to every GetPasteToGroupVal* call for every
            // group, so whatever it gathers while one group is handled is still there for the
            // next.
            List<string> dhIDs = new List<string>();    //in用デバイスID.

            // The foreach casts each element to DeviceGroup, so every member of objs must be one.
            // The CAD text is loaded again for each group, so each group gets its own set of
            // loaded objects.
            foreach (DeviceGroup toGroupObj in toGroupObjs)
            {
                // 貼り付け位置取得.
                var cursorpoint = PointF.Empty;
                // The cursor point is parsed again for every group. It is reset to PointF.Empty
                // when it lies outside that group's icon, so a drop outside the group is handled
                // like a missing cursor point.
                if (key.ContainsKey("cursor_point"))
                {
                    cursorpoint = DesignerPoint.SimpleStringParse(cursorpoint, key["cursor_point"].ToString());
                    if (SheetSnapToGrid == true)
                        cursorpoint = FindNearestGridPoint(cursorpoint);

                    if (false == toGroupObj.Icon.ContainsPoint(cursorpoint))
                        cursorpoint = PointF.Empty;
                }

                var offsetLocation = PointF.Empty;
                // CADデータ抽出.
                using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                {
                    // toGroupObj is passed here as well as to LoadForPaste, so the offset is
                    // worked out separately for each target group.
                    offsetLocation = GetOffsetLocation(cadsource, cursorpoint, toGroupObj);
                }

                GoCollection pastedobjects = new GoCollection();
                Dictionary<string, string> parentupdate;
                var _doc = Document as ProjectDocument;
                // CADデータ抽出.
                using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                {
                    // On a failed load, the break leaves the using block, which disposes the
                    // stream, and exits the group loop. The remaining groups are not processed and
                    // the transaction is aborted.
                    if (_doc.LoadForPaste(out pastedobjects, out parentupdate, vals, cadsource, offsetLocation, toGroupObj) == false)
                    {
                        success = false;
                        break;
                    }

                    #region 追加処理.
                    // childvals and added_val are created fresh for each group, so each group
                    // whose helpers add an entry raises its own OBJECT_ADD change within the
                    // shared transaction.
                    List<Dictionary<string, object>> childvals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> added_val = new Dictionary<string, object>();
                    added_val.Add("sheet_uniq_id", UniqueID);   //後でAbort出来るように.
                    added_val.Add("view", this);  //「Redo」で「Set2Group」のコールをさせるように(こうするしかNotifyは出来ない？).

                    foreach (GoObject goo in pastedobjects)
                    {
                        // Only loaded objects whose parent is a DeviceGroup are considered; any
                        // other loaded object gets no helper call and is not selected.
                        if (null != goo && (goo.Parent is DeviceGroup))
                        {
                            if (goo is DeviceNode)
                            {
                                success = GetPasteToGroupValForDevice(
                                    ref childvals,
                                    ref dhIDs,
                                    goo,
                                    vals);
                            }
                            else if (goo is ExternalSpeakerNode)
                            {
                                success = GetPasteToGroupValForExternalSpeaker(
                                    ref childvals,
                                    ref dhIDs,
                                    goo,
                                    vals);
                            }
                            else if (goo is DanteDeviceNode)
                            {
                                success = GetPasteToGroupValForDanteDevice(
                                    ref childvals,
                                    ref dhIDs,
                                    goo,
                                    vals);
                            }
                            else if (goo is DeviceGroup)
                            {//User Definedの場合.
                                success = GetPasteToGroupValForUserDefinedGroup(
                                    ref childvals,
                                    ref dhIDs,
                                    goo,
                                    vals);
                            }
                            else if (goo is DCP)
                            {
                                // As in ReplyPasteObject, a DCP without a connected device is
                                // removed and skipped.
                                DCP _dcp = goo as DCP;
                                if (null != _dcp)
                                {
                                    if (null == _dcp.GetConnectDevice())
                                    {
                                        _dcp.Remove();
                                        continue;
                                    }
                                }
                            }

                            // This break ends only the loop over this group's objects; the check
                            // after the using block then ends the loop over the groups.
                            if (success == false)
                                break;

                            // Only objects for which toGroupObj.Contains is true are added to the
                            // selection.
                            if (toGroupObj.Contains(goo))
                            {
                                pastedObjectsOut.Add(goo);
                            }
                        }
                    }
                    if (success == true && 0 < childvals.Count)
                    {   //元に戻す(redo)データの設定. -> 'P/L'にGo.Newを行った場合.
                        Dictionary<string, object> addedresultdata = new Dictionary<string, object>();
                        addedresultdata.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
                        addedresultdata.Add(DesignerDocument.UNDO_DATA_VALS, childvals);
                        Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                            (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, addedresultdata, RectangleF.Empty);
                    }
                    #endregion
                }

                if (false == success)
                    break;

                // AdjustmentBounds is reached only after this group's load and helpers all
                // succeeded.
                toGroupObj.AdjustmentBounds(this);

                // pastedObjectsOut accumulates across groups, so each call passes everything
                // pasted so far, and this selection happens before the transaction is finished.
                SelectObject(pastedObjectsOut, false);
            }

            if (success == true)
            {
                FinishTransaction("paste to user defined group");
            }
            else
            {
                AbortTransaction();
            }

            return true;
        }

#region 複製した際の非同期処理.
        /// <summary>
        /// Duplicates the objects in key["object_cad_data"] on this sheet, with the same guards and
        /// return value as ReplyPasteObject. It ignores any cursor point, and it moves a duplicated
        /// top object into the DeviceGroup found through the parentupdate map that LoadForPaste
        /// returns.
        /// </summary>
        public bool ReplyDuplicateObject(uint resultCode,
                                     Dictionary<string, object> key,
                                     List<Dictionary<string, object>> vals)
        {
            if (null == vals)
                return false;
            if (null == key)
                return false;
            // エラーのときはペースト不可.
            if (resultCode != 0)
                return false;
            // オブジェクトデータがなければ無視.
            if (!key.ContainsKey("object_cad_data"))
                return false;

            bool success = true;

            // オブジェクトデータ抽出.
            string objcad = key["object_cad_data"].ToString();

            // 貼り付け位置取得.
            PointF cursorpoint = PointF.Empty;
            // DL:複製は「青の□のエリア」の他に、スペースを開けて複製する等の調整はせずに、複製元の「黒の□の左上を始点とした位置で。
            // 配置の調整値.
            var offsetLocation = System.Drawing.PointF.Empty;
            // CADデータ取得.
            using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
            {
                // cursorpoint is always PointF.Empty here, so the offset does not depend on the
                // pointer position.
                offsetLocation = this.GetOffsetLocation(cadsource, cursorpoint, null);
            }

            using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
            {
                List<Dictionary<string, object>> childvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> added_val = new Dictionary<string, object>();
                added_val.Add("sheet_uniq_id", UniqueID);
                added_val.Add("view", this);

                GoCollection pastedobjects = new GoCollection();
                StartTransaction();

                GoCollection loadedobjects = new GoCollection();
                Dictionary<string, string> parentupdate;
                var _doc = Document as ProjectDocument;
                // Here parentupdate is read after loading to decide which duplicated objects join
                // an existing group.
                if (_doc.LoadForPaste(out loadedobjects, out parentupdate, vals, cadsource, offsetLocation, null) == false)
                {
                    success = false;
                }

                if (success == true)
                {
                    foreach (GoObject goo in loadedobjects)
                    {
                        // Null entries, objects that are not IDesignerObject and objects whose
                        // IsTopObject is false are skipped. They get no helper entry and are not
                        // selected.
                        if(null == goo)
                            continue;

                        var i_d = goo as IDesignerObject;
                        if (null == i_d)
                            continue;

                        if (false == i_d.IsTopObject)
                            continue;

                        DeviceGroup parentDevice = null;
                        // The loop looks for the parentupdate entry whose key equals this object's
                        // UniqueID, resolves its value with GetObject, and takes that object's
                        // parent if it is a DeviceGroup. For an entry mapping "B" to "A", where A
                        // sits in group G, duplicate B is moved into G.
                        foreach (var _update in parentupdate)
                        {
                            if (_update.Key != i_d.UniqueID)
                                continue;

                            GoObject go = _doc.GetObject(_update.Value) as GoObject;
                            // An id that resolves to no GoObject ends the search with parentDevice
                            // still null, so the object stays where it was loaded.
                            if(null == go)
                                break;

                            parentDevice = go.Parent as DeviceGroup;
                            break;
                        }

                        if (null != parentDevice)
                        {
                            // The object is first removed from its current place and then handed
                            // to AddInObjects as a one-item collection, inside the open
                            // transaction.
                            goo.Remove();
                            var myObjs = new GoCollection();
                            myObjs.Add(goo);

                            parentDevice.AddInObjects(myObjs, this);
                        }
                        
                        #region
                        // Objects of other types, DCPs included, get no helper entry but are still
                        // selected.
                        if (goo is DeviceNode)
                        {
                            success = GetPasteValForDevice(
                                ref childvals,
                                goo,
                                vals);
                        }
                        else if (goo is ExternalSpeakerNode)
                        {
                            success = GetPasteValForExternalSpeaker(
                                ref childvals,
                                goo,
                                vals);
                        }
                        else if (goo is DanteDeviceNode)
                        {
                            success = GetPasteValForDanteDevice(
                                ref childvals,
                                goo,
                                vals);
                        }
                        else if (goo is DeviceGroup)
                        {
                            success = GetPasteValForUserDefinedGroup(
                                ref childvals,
                                goo,
                                vals);
                        }
                        if (success == false)
                            break;

                        // Every top object that passed the checks is selected, including those
                        // just moved into a group.
                        pastedobjects.Add(goo);
                        #endregion
                    }
                }
                if (success == true && 0 < childvals.Count)
                {   //元に戻す(redo)データの設定. -> 'P/L'にGo.Newを行った場合.
                    Dictionary<string, object> addedresultdata = new Dictionary<string, object>();
                    addedresultdata.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
                    addedresultdata.Add(DesignerDocument.UNDO_DATA_VALS, childvals);
                    Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                        (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, addedresultdata, RectangleF.Empty);
                }

                if (success == true)
                {
                    FinishTransaction("paste objects");
                    SelectObject(pastedobjects, false);
                }
                else
                {
                    AbortTransaction();
                }
            }

            return success;
        }
#endregion

#region ドラッグ複製の非同期処理.
        /// <summary>
        /// Places a drag-duplicated copy of the CAD data at the drop point. When key["objs"] holds
        /// groups, the data is loaded into each of them; when it is empty, the data is loaded onto
        /// the sheet. Once the checks pass, true is returned whether the transaction was finished
        /// or aborted.
        /// </summary>
        public bool ReplyDragDuplicateObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (null == key || null == vals)
                return false;
            // A non-zero result returns true and starts nothing.
            if (resultCode != 0)
                return true;
            // Here cursor_point is mandatory as well as objs and object_cad_data, since the drop
            // point decides placement in both branches.
            if (!key.ContainsKey("objs") || !key.ContainsKey("object_cad_data") || !key.ContainsKey("cursor_point"))
                return false;

            bool success = true;

            string objcad = key["object_cad_data"].ToString();

            var toGroupObjs = key["objs"] as GoCollection;
            if (null == toGroupObjs)
                return false;

            // _doc is taken once and used by both the group branch and the sheet branch.
            var _doc = Document as ProjectDocument;

            // 貼り付け位置取得.
            var cursorpoint = PointF.Empty;
            // The drop point is parsed once and reused for every group, with no check that it lies
            // inside a group's icon.
            cursorpoint = DesignerPoint.SimpleStringParse(cursorpoint, key["cursor_point"].ToString());
            if (SheetSnapToGrid == true)
                cursorpoint = FindNearestGridPoint(cursorpoint);

            GoCollection pastedObjectsOut = new GoCollection();

            StartTransaction();

            // An empty objs collection, not a null one, selects the sheet branch; null was already
            // rejected above.
            if (0 < toGroupObjs.Count)
            {   //グループ化の複製.
                // As in the paste-to-group handler, dhIDs is shared by ref across all groups.
                List<string> dhIDs = new List<string>();    //in用デバイスID.

                foreach (DeviceGroup toGroupObj in toGroupObjs)
                {
                    var offsetLocation = PointF.Empty;
                    // CADデータ抽出.
                    using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                    {
                        offsetLocation = GetOffsetLocation(cadsource, cursorpoint, toGroupObj);
                    }

                    GoCollection pastedobjects = new GoCollection();
                    Dictionary<string, string> parentupdate;

                    // CADデータ抽出.
                    using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                    {
                        // A failed load breaks out of the group loop after disposing the stream,
                        // and the transaction is aborted below.
                        if (_doc.LoadForPaste(out pastedobjects, out parentupdate, vals, cadsource, offsetLocation, toGroupObj) == false)
                        {
                            success = false;
                            break;
                        }

                        #region 追加処理.
                        List<Dictionary<string, object>> childvals = new List<Dictionary<string, object>>();
                        Dictionary<string, object> added_val = new Dictionary<string, object>();
                        added_val.Add("sheet_uniq_id", UniqueID);   //後でAbort出来るように.
                        added_val.Add("view", this);  //「Redo」で「Set2Group」のコールをさせるように(こうするしかNotifyは出来ない？).

                        foreach (GoObject goo in pastedobjects)
                        {
                            // This is the same parent filter as in the paste-to-group handler, but
                            // there is no DCP branch. A DCP gets no helper entry and is still
                            // selected when the group contains it.
                            if (null != goo && (goo.Parent is DeviceGroup))
                            {
                                if (goo is DeviceNode)
                                {
                                    success = GetPasteToGroupValForDevice(
                                        ref childvals,
                                        ref dhIDs,
                                        goo,
                                        vals);
                                }
                                else if (goo is ExternalSpeakerNode)
                                {
                                    success = GetPasteToGroupValForExternalSpeaker(
                                        ref childvals,
                                        ref dhIDs,
                                        goo,
                                        vals);
                                }
                                else if (goo is DanteDeviceNode)
                                {
                                    success = GetPasteToGroupValForDanteDevice(
                                        ref childvals,
                                        ref dhIDs,
                                        goo,
                                        vals);
                                }
                                else if (goo is DeviceGroup)
                                {//User Definedの場合.
                                    success = GetPasteToGroupValForUserDefinedGroup(
                                        ref childvals,
                                        ref dhIDs,
                                        goo,
                                        vals);
                                }

                                // This break ends only this group's object loop; the check after
                                // the using block stops the remaining groups.
                                if (success == false)
                                    break;

                                if (toGroupObj.Contains(goo))
                                {
                                    pastedObjectsOut.Add(goo);
                                }
                            }
                        }
                        if (success == true && 0 < childvals.Count)
                        {   //元に戻す(redo)データの設定. -> 'P/L'にGo.Newを行った場合.
                            Dictionary<string, object> addedresultdata = new Dictionary<string, object>();
                            addedresultdata.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
                            addedresultdata.Add(DesignerDocument.UNDO_DATA_VALS, childvals);
                            Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                                (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, addedresultdata, RectangleF.Empty);
                        }
                        #endregion
                    }

                    if (false == success)
                        break;

                    // Bounds are adjusted for each group right after its objects were handled
                    // successfully.
                    toGroupObj.AdjustmentBounds(this);
                }
            }
            else
            {   //孤立物の複製.
                // 配置の調整値.
                var offsetLocation = System.Drawing.PointF.Empty;
                // CADデータ取得.
                using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                {
                    // Without target groups, the offset is derived from the drop point alone.
                    offsetLocation = this.GetOffsetLocation(cadsource, cursorpoint, null);
                }

                using (var cadsource = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(objcad)))
                {
                    List<Dictionary<string, object>> childvals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> added_val = new Dictionary<string, object>();
                    added_val.Add("sheet_uniq_id", UniqueID);
                    added_val.Add("view", this);

                    GoCollection pastedobjects = new GoCollection();

                    GoCollection loadedobjects = new GoCollection();
                    Dictionary<string, string> parentupdate;
                    // The sheet branch loads with a null group, like ReplyPasteObject, but inside
                    // the transaction already opened above.
                    if (_doc.LoadForPaste(out loadedobjects, out parentupdate, vals, cadsource, offsetLocation, null) == false)
                    {
                        success = false;
                    }

                    if (success == true)
                    {
                        foreach (GoObject goo in loadedobjects)
                        {
                            #region
                            if (null != goo)
                            {
                                // Types without a helper, DCPs included, keep success unchanged
                                // and are selected if they have no parent.
                                if (goo is DeviceNode)
                                {
                                    success = GetPasteValForDevice(
                                        ref childvals,
                                        goo,
                                        vals);
                                }
                                else if (goo is ExternalSpeakerNode)
                                {
                                    success = GetPasteValForExternalSpeaker(
                                        ref childvals,
                                        goo,
                                        vals);
                                }
                                else if (goo is DanteDeviceNode)
                                {
                                    success = GetPasteValForDanteDevice(
                                        ref childvals,
                                        goo,
                                        vals);
                                }
                                else if (goo is DeviceGroup)
                                {
                                    success = GetPasteValForUserDefinedGroup(
                                        ref childvals,
                                        goo,
                                        vals);
                                }
                                if (success == false)
                                    break;

                                // Parentless objects go straight into pastedObjectsOut, the
                                // collection selected at the end.
                                if (null == goo.Parent)
                                {
                                    pastedObjectsOut.Add(goo);
                                }
                            }
                            #endregion
                        }
                    }
                    if (success == true && 0 < childvals.Count)
                    {   //元に戻す(redo)データの設定. -> 'P/L'にGo.Newを行った場合.
                        Dictionary<string, object> addedresultdata = new Dictionary<string, object>();
                        addedresultdata.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
                        addedresultdata.Add(DesignerDocument.UNDO_DATA_VALS, childvals);
                        Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                            (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, addedresultdata, RectangleF.Empty);
                    }
                }
            }

            if (success == true)
            {
                // In both branches, selection happens after FinishTransaction.
                FinishTransaction("drag duplicate");
                SelectObject(pastedObjectsOut, false);
            }
            else
            {
                AbortTransaction();
            }

            return true;
        }
#endregion

        /// <summary>
        /// Applies device labels from vals, where each entry must contain dev_uniq_id and
        /// dev_label, or else the dictionary indexer throws. With an "undoredo" key only a notify
        /// is sent; otherwise labels are changed in a transaction and a DEVICE_LABEL_SET change is
        /// raised.
        /// </summary>
        public bool ReplySetDeviceLabel(uint resultCode,
                                        Dictionary<string, object> key,
                                        List<Dictionary<string, object>> vals)
        {
            if (null == vals)
                return false;
            if (null == key)
                return false;
            // エラーのときは不可.
            if (resultCode != 0)
                return false;

            // The undoredo path compares entries with the primary selection only. The first entry
            // naming the selected DeviceNode is notified and the loop stops, so at most one notify
            // is sent, and true is returned even if nothing matched.
            if (key.ContainsKey("undoredo") == true)
            {	// notify.
                List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                Dictionary<string, object> _key = new Dictionary<string, object>();

                foreach (var val in vals)
                {
                    var _devid = val["dev_uniq_id"].ToString();
                    var _devlabel = val["dev_label"].ToString();

                    // 管理されているデバイスか確認
                    var _dev = this.Selection.Primary as DeviceNode;
                    // Entries for devices other than the primary selection are ignored on this
                    // path; no lookup through the document is made.
                    if (_dev != null && _dev.DeviceUID == _devid)
                    {
                        var _val = new Dictionary<string, object>();
                        _val.Add("dev_label", _devlabel);
                        _vals.Add(_val);

                        // GetNotifyKey fills _key by reference; a false result drops the notify
                        // and still returns true.
                        if (_dev.GetNotifyKey(ref _key) == false) break;
                        Designer.Connector.ConnectorInterface.notify(
                            "designer_notify_set_device_label",
                            _key,
                            _vals);

                        break;
                    }
                }
                return true;
            }

            bool success = true;

            this.StartTransaction();

            List<Dictionary<string, object>> undoData = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> redoData = new List<Dictionary<string, object>>();

            // added_val carries only the sheet id here, with no view, and the same instance goes
            // into both the undo and the redo key.
            Dictionary<string, object> added_val = new Dictionary<string, object>();
            added_val.Add("sheet_uniq_id", this.UniqueID);

            // 管理されているデバイスか確認
            var doc = this.Document as ProjectDocument;

            foreach (var val in vals)
            {
                var devid = val["dev_uniq_id"].ToString();
                var devlabel = val["dev_label"].ToString();

                // 管理されているデバイスか確認
                var device = doc.GetDeviceNode(devid);
                // Entries whose dev_uniq_id is not found by GetDeviceNode are skipped and leave no
                // undo or redo record.
                if (device != null)
                {
                    // label holds the value from before any change. For a device labelled "A" that
                    // receives "B", the redo entry below carries "A".
                    var label = device.DeviceLabel;

                    // An unchanged label skips _SetLabel and the notify, but the undo/redo pair is
                    // still recorded.
                    if (label != devlabel)
                    {
                        // ラベル更新
                        device._SetLabel(devlabel);

                        // 画面上で選択されているデバイスのラベルを変更してnotify
                        if (this.Selection.Primary == device)
                        {
                            List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                            Dictionary<string, object> _val = new Dictionary<string, object>();
                            _val.Add("dev_label", devlabel);
                            _vals.Add(_val);

                            Dictionary<string, object> _key = new Dictionary<string, object>();
                            if (device.GetNotifyKey(ref _key) == true)
                            {
                                Designer.Connector.ConnectorInterface.notify(
                                    "designer_notify_set_device_label",
                                    _key,
                                    _vals);
                            }
                        }
                    }

                    // アンドゥ/リドゥ情報を格納する
                    var undo = new Dictionary<string, object>();
                    // The undo entry reads DeviceLabel after _SetLabel has run, while the redo
                    // entry uses the label read before it.
                    undo.Add("dev_uniq_id", device.DeviceUID);
                    undo.Add("dev_label", device.DeviceLabel);
                    undoData.Add(undo);

                    var redo = new Dictionary<string, object>();
                    redo.Add("dev_uniq_id", device.DeviceUID);
                    redo.Add("dev_label", label);
                    redoData.Add(redo);
                }

            }

            var undokey = new Dictionary<string, object>();
            undokey.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
            undokey.Add(DesignerDocument.UNDO_DATA_VALS, undoData);

            var redokey = new Dictionary<string, object>();
            redokey.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
            redokey.Add(DesignerDocument.UNDO_DATA_VALS, redoData);

            // The change is raised even when no entry matched a device, in which case both value
            // lists are empty. redokey is passed as the fifth argument and undokey as the eighth.
            this.Document.RaiseChanged((int)ProjectDocument.Hint.DEVICE_LABEL_SET, 
                (int)ProjectDocument.SubHint.DEVICE_LABEL_SET, 
                this, 
                0, 
                redokey, 
                RectangleF.Empty, 
                0, 
                undokey, 
                RectangleF.Empty);

            if (success == true)
            {
                this.FinishTransaction("set device label");
            }
            else
            {
                this.AbortTransaction();
            }

            return success;
        }

        /// <summary>
        /// Follows the same flow as ReplySetDeviceLabel for the unit id. Each vals entry needs
        /// dev_uniq_id and a dev_unit_id that int.Parse accepts, otherwise the indexer or the parse
        /// throws. The undoredo path only notifies the selected device; the normal path updates
        /// devices in a transaction and raises a change with before and after values.
        /// </summary>
        public bool ReplySetDeviceUnitID(uint resultCode,
                                        Dictionary<string, object> key,
                                        List<Dictionary<string, object>> vals)
        {
            if(null == vals)
                return false;
            if (null == key)
                return false;
            // エラーのときは不可.
            if (resultCode != 0)
                return false;

            if (key.ContainsKey("undoredo") == true)
            {	// notify.
                List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                Dictionary<string, object> _key = new Dictionary<string, object>();

                foreach (var val in vals)
                {
                    var _devid = val["dev_uniq_id"].ToString();
                    // The value goes through ToString and then int.Parse, so a boxed int and a
                    // numeric string both work: 5 and "5" both give 5.
                    var _devunitid = int.Parse(val["dev_unit_id"].ToString());

                    // 管理されているデバイスか確認
                    var _dev = this.Selection.Primary as DeviceNode;
                    // As for labels, only an entry naming the primary selected DeviceNode is
                    // notified, and the loop stops after the first match.
                    if (_dev != null && _dev.DeviceUID == _devid)
                    {
                        var _val = new Dictionary<string, object>();
                        _val.Add("dev_unit_id", _devunitid);
                        _vals.Add(_val);

                        // A false GetNotifyKey abandons the notify; true is still returned.
                        if (_dev.GetNotifyKey(ref _key) == false) break;
                        Designer.Connector.ConnectorInterface.notify(
                            "designer_notify_set_device_unitid",
                            _key,
                            _vals);

                        break;
                    }
                }
                return true;
            }

            bool success = true;

            this.StartTransaction();

            // 管理されているデバイスか確認
            var doc = this.Document as ProjectDocument;

            List<Dictionary<string, object>> undoData = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> redoData = new List<Dictionary<string, object>>();

            Dictionary<string, object> added_val = new Dictionary<string, object>();
            added_val.Add("sheet_uniq_id", this.UniqueID);
            
            foreach (var val in vals)
            {
                var devid = val["dev_uniq_id"].ToString();
                var devunitid = int.Parse(val["dev_unit_id"].ToString());

                // 管理されているデバイスか確認
                var device = doc.GetDeviceNode(devid);
                // Unknown device ids are skipped without any undo or redo record.
                if (device != null)
                {
                    // unitid keeps the value from before the update. For a device with unit id 3
                    // that receives "5", _SetUnitID(5) runs and the redo entry stores 3.
                    var unitid = device.UnitID;

                    // An equal unit id skips the update and the notify, but the record pair below
                    // is still added.
                    if (device.UnitID != devunitid)
                    {
                        // ユニットID更新
                        device._SetUnitID(devunitid);

                        // 画面上で選択されているデバイスのユニットIDを変更してnotify
                        if (this.Selection.Primary == device)
                        {
                            List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                            Dictionary<string, object> _val = new Dictionary<string, object>();
                            _val.Add("dev_unit_id", devunitid);
                            _vals.Add(_val);

                            Dictionary<string, object> _key = new Dictionary<string, object>();
                            if (device.GetNotifyKey(ref _key) == true)
                            {
                                Designer.Connector.ConnectorInterface.notify(
                                    "designer_notify_set_device_unitid",
                                    _key,
                                    _vals);
                            }
                        }
                    }

                    // アンドゥ/リドゥ情報を格納する
                    var undo = new Dictionary<string, object>();
                    // The undo entry reads UnitID after _SetUnitID has run; the redo entry uses
                    // the value captured before it.
                    undo.Add("dev_uniq_id", device.DeviceUID);
                    undo.Add("dev_unit_id", device.UnitID);
                    undoData.Add(undo);

                    var redo = new Dictionary<string, object>();
                    redo.Add("dev_uniq_id", device.DeviceUID);
                    redo.Add("dev_unit_id", unitid);
                    redoData.Add(redo);
                }
            }

            var undokey = new Dictionary<string, object>();
            undokey.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
            undokey.Add(DesignerDocument.UNDO_DATA_VALS, undoData);

            var redokey = new Dictionary<string, object>();
            redokey.Add(DesignerDocument.UNDO_DATA_KEY, added_val);
            redokey.Add(DesignerDocument.UNDO_DATA_VALS, redoData);


            // The change is raised whether or not any device was found. redokey and undokey take
            // the fifth and eighth argument positions, as in the label handler.
            this.Document.RaiseChanged(
                10508,
                10005,
                this,
                0,
                redokey,
                RectangleF.Empty,
                0,
                undokey,
                RectangleF.Empty);

            if (success == true)
            {
                this.FinishTransaction("set device unitid");
            }
            else
            {
                this.AbortTransaction();
            }

            return success;
        }
    }
}
