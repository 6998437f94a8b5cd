/*
 * Turns a drag-and-drop of database objects onto a device free-config sheet into one add request,
 * and also handles selection queries, block locking, delete and cut sets, and notifications for
 * the sheet. ExecDropAddObjects checks the dropped keys and finds a target group under the cursor.
 * It then calls GetAddObjectInfo, which sends each key to a per-kind builder for components,
 * transmitters, receivers, component blocks or text. The component builder may open card or
 * component selection dialogs and shares a pack-to-card map across one drop, so slots of the same
 * pack reuse one card choice. The collected dictionaries go to the sequencer as a single
 * "seqcmd_objects_add" request. SetEnableLockComponentBlock changes the document's block lock
 * inside a transaction, and Notify routes parameter-set, snapshot and signal-trace notifications.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Dialog;
using Designer.Properties;
using Designer.Sequence;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.Diagram
{
    //! デバイスフリーコンフィグシートの描画ビュークラス
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        #region 編集機能メソッド

        //! オブジェクトのドロップ機能
        private bool ExecDropAddObjects(List<Dictionary<string,object>> infoList, Point cursorPoint)
        {
            // An empty drop does nothing and reports failure, so no request is sent.
            if (infoList.Count == 0)
                return false;
            // Collects each dropped object's database key so that the whole drop can be checked by
            // CanAddObjects before any dialog opens.
            List<string> nameList = new List<string>();

            foreach (Dictionary<string,object> info in infoList)
            {
                Dictionary<string, object> val = info as Dictionary<string, object>;

                // One entry that is null aborts the whole drop rather than dropping only that
                // entry.
                if (val == null)
                    return false;

                nameList.Add(val[ "object_db_key"].ToString());
            }

            // The second argument is passed as true. If the check fails, nothing is built and no
            // dialog is shown.
            if (!CanAddObjects(nameList, true))
                return false;

            var seriesString = string.Empty;

            // The series string is not used further here; the call only acts as a gate, so a model
            // without a series description cannot receive drops.
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesString, ModelName))
                return false;

            // The cursor comes in screen coordinates; it is turned into client coordinates and
            // then into document coordinates, so that group picking and all stored "cursor_point"
            // values use document space.
            var docPoint = ConvertViewToDoc(PointToClient(cursorPoint));

            var pickGroup = PickObjectGroup(docPoint, false) as DesignerGroup;
            // A collapsible group that is collapsed is not a drop target: pickGroup is cleared,
            // and the new objects are added with no "parent_obj".
            if (pickGroup != null)
            {
                if (pickGroup.Collapsible)
                {
                    if (!pickGroup.IsExpanded)
                    {
                        pickGroup = null;
                    }
                }
            }

            var ret = true;
            var addInfoList = new List<Dictionary<string, object>>();

            // GetAddObjectInfo may open dialogs; a cancel or a lookup failure there returns false,
            // and everything built so far is discarded because no request is made.
            if (!GetAddObjectInfo(infoList, docPoint, pickGroup, ref addInfoList))
                return false;

            // If every dropped key was skipped, for example because it was unknown to the
            // database, no request is sent and the method still returns true.
            if (0 < addInfoList.Count)
            {
                // The shared key holds the sheet and the document-space drop point; each element
                // of addInfoList carries its own offset "cursor_point".
                var addValues = new Dictionary<string, object>();

                addValues.Add("sheet_uniq_id", UniqueID);
                addValues.Add("cursor_point", DesignerPoint.SimpleString(docPoint));

                // A fresh GUID identifies this request, and the view passes itself as the
                // requester. The method's result is whatever the sequencer reports.
                ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", addValues,
                    addInfoList, this);
            }

            return ret;
        }

        //! 選択中のコンポーネントノードのリストを取得する
        public virtual List<ProcessorComponentNode> GetSelectedComponentList()
        {
            // Selected component nodes come first in selection order, followed by nodes found
            // inside selected component blocks; list.Contains keeps each node only once, even when
            // it is selected both directly and through its block.
            var list = new List<ProcessorComponentNode>();
            foreach (var obj in Selection)
            {
                var selCpt = obj as ProcessorComponentNode;
                if (selCpt != null)
                {
                    // This second cast repeats the one above, so val is never null here.
                    var val = obj as ProcessorComponentNode;
                    if (val == null)
                        continue;

                    if (!list.Contains(val))
                    {
                        list.Add(val);
                    }

                    // A component node is handled fully here and is not also tested as a block.
                    continue;
                }

                var block = obj as ComponentBlock;
                if (block != null)
                {
                    // Only the objects that the block itself enumerates are examined. A node
                    // nested deeper inside some other child of the block is not collected by this
                    // loop.
                    foreach (var sobj in block)
                    {
                        var selCpt2 = sobj as ProcessorComponentNode;
                        if (selCpt2 != null)
                        {
                            var val = sobj as ProcessorComponentNode;
                            if (val == null)
                                continue;

                            if (!list.Contains(val))
                            {
                                list.Add(val);
                            }
                        }
                    }
                }
            }

            return list;
        }

        //! 選択中のコンポーネントノードのリストを取得する
        public virtual bool GetSelectedComponentInfoList(ref List<Dictionary<string, object>> vals)
        {
            // The results are appended to the caller's vals, which is not cleared first, and the
            // method always returns true, even when nothing is found.
            var list = GetSelectedComponentList();

            foreach (var cpt in list)
            {
                var propInfo = new List<Dictionary<string, object>>();
                
                // Components whose properties cannot be read, or come back empty, are skipped
                // silently; only the first property dictionary is used.
                if (!cpt.GetProperties(ref propInfo) || propInfo.Count == 0)
                    continue;

                var prop = propInfo.First();
                // Both "cpt_address" and "assign_flags" must be present, otherwise the component
                // adds nothing to vals.
                if (!prop.ContainsKey("cpt_address") || !prop.ContainsKey("assign_flags"))
                    continue;
                
                var dic = new Dictionary<string, object>();
                // Each entry carries this view's DeviceUID so that the receiver can tell which
                // device the address belongs to.
                dic.Add("dev_uniq_id", DeviceUID);
                dic.Add("cpt_address", prop["cpt_address"]);
                dic.Add("assign_flags", prop["assign_flags"]);
                vals.Add(dic);
            }

            return true;
        }

        protected override List<string> GetMonitorParameterList()
        {
            // Returns a new list filled from MonitorParameterList, so adding to or removing from
            // the result does not change the view's own list.
            var useParams = new List<string>();
            useParams.AddRange(MonitorParameterList);
            return useParams;
        }

        //! オブジェクトリストを元にオブジェクト追加情報を取得する
        public bool GetAddObjectInfo(List<Dictionary<string,object>> infoList, PointF cursorPos, DesignerGroup group, ref List<Dictionary<string,object>> vals)
        {
            var seriesString = string.Empty;
            
            // The series string is needed later to build the extra card-collection key; without it
            // the whole drop fails.
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesString, ModelName))
                return false;

            var ret = true;

            // Maps a processor component's Pack to the card name chosen for it. It lives for one
            // call so that SLOT IN and SLOT OUT of the same pack ask only once and then reuse the
            // answer.
            var componentPackMachine = new Dictionary<string, string>();

            // Set when any built component entry has the card name "MY4-AEC"; it causes one extra
            // component entry to be added after the loop.
            var needAecColl = false;

            // Gathers "key/typeName" strings for every built component entry, so that
            // CanAddComponents can judge the whole drop at the end.
            var fullNames = new List<string>();
            foreach (Dictionary<string,object> info in infoList)
            {
                // Null entries and entries without a database key are skipped, unlike in
                // ExecDropAddObjects, which rejects the drop on a null entry.
                if (info == null)
                    continue;
                if (!info.ContainsKey("object_db_key"))
                    continue;

                string key = info["object_db_key"].ToString();

                // Keys that the database does not support yield null and are skipped. A supported
                // key of a kind not listed below also adds nothing, with ret left true.
                var obj = DatabaseInfo.GetSupportedObjectDatabase(key);
                if (obj == null)
                    continue;

                var addInfoList = new List<Dictionary<string, object>>(); 
                if (obj is DBProcessorComponent)
                {
                    // One dropped component can produce several entries when the selection dialog
                    // returns several types, so the result is a list rather than a single
                    // dictionary.
                    ret = GetAddComponentInfo(info, cursorPos, ref addInfoList, ref componentPackMachine);
                    if (ret)
                    {
                        foreach (var dic in addInfoList)
                        {
                            if (dic.ContainsKey("cardName"))
                            {
                                if (dic["cardName"].ToString() == "MY4-AEC")
                                {
                                    needAecColl = true;
                                }
                            }
                            if (dic.ContainsKey("object_type_name"))
                            {
                                // For example, key "K" with type name "T" becomes "K/T".
                                fullNames.Add(key + "/" + dic["object_type_name"].ToString());
                            }
                        }
                    }
                }
                else if (obj is DBTransmitter)
                {
                    var addValue = new Dictionary<string, object>();
                    ret = GetAddTransmitterInfo(cursorPos, ref addValue);
                    if (ret)
                    {
                        addInfoList.Add(addValue);
                    }
                }
                else if (obj is DBReceiver)
                {
                    var addValue = new Dictionary<string, object>();
                    ret = GetAddReceiverInfo(cursorPos, ref addValue);
                    if (ret) { addInfoList.Add(addValue); }
                }
                else if (obj is DBComponentBlock)
                {
                    var addValue = new Dictionary<string, object>();
                    ret = GetAddComponentBlockInfo(cursorPos, ref addValue);
                    if (ret) { addInfoList.Add(addValue); }
                    // This clears the method's group parameter itself, not a copy, so this block
                    // and every later item in this drop, as well as the extra card entry, are
                    // added without "parent_obj".
                    group = null;
                }
                else if (obj is DBText)
                {
                    var addValue = new Dictionary<string, object>();
                    ret = GetAddTextInfo(cursorPos, ref addValue);
                    if (ret) { addInfoList.Add(addValue); }
                }

                // The first failed item ends the method with false. Entries already appended to
                // vals for earlier items stay there.
                if (!ret)
                {
                    return false;
                }
                // Each entry built for this item is tagged with the drop group so that the add
                // sequence can place it inside that group.
                if (group != null)
                {
                    foreach (Dictionary<string,object> dic in addInfoList)
                    {
                        dic.Add("parent_obj", group);
                    }
                }
                vals.AddRange(addInfoList);
            }

            if (needAecColl)
            {
                var dic = new Dictionary<string, object>();
                // For example, series "S" gives the key "S:Component:MY4-AEC". The entry goes
                // through the same component builder, so it shares the pack-to-card map and may
                // open a dialog.
                string key = seriesString + ":Component:MY4-AEC";
                dic.Add("object_db_key", key);
                var addInfoList = new List<Dictionary<string, object>>(); 
                // If this extra build fails, nothing is appended and the method's final result
                // becomes false, even though vals already holds the other entries.
                ret = GetAddComponentInfo(dic, cursorPos, ref addInfoList, ref componentPackMachine);
                if (ret)
                {
                    if (group != null)
                    {
                        foreach (var indic in addInfoList)
                        {
                            indic.Add("parent_obj", group);
                        }
                    }
                    vals.AddRange(addInfoList);
                }
            }

            // The component-count check runs only after all dialogs have been answered. Its
            // failure returns false regardless of what was built.
            if (!CanAddComponents(fullNames, true))
                return false;

            return ret;
        }

        //! オブジェクト追加情報を取得する（コンポーネント）
        protected virtual bool GetAddComponentInfo(Dictionary<string, object> info, PointF cursorPos, ref List<Dictionary<string, object>> addValues, ref Dictionary<string, string> addPackValues)
        {
            // Builds zero or more add entries for one processor component. Returns false when the
            // key, series, device or component cannot be found, when a dialog is cancelled, or
            // when a type lookup fails.
            if (info == null)
            {
                return false;
            }

            if (!info.ContainsKey("object_db_key"))
            {
                return false;
            }
            string key = info["object_db_key"].ToString();

            string series = string.Empty;
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref series, ModelName))
            {
                return false;
            }

            // The device entry is looked up as "Device:" followed by the series, and its processor
            // components are then filtered by this view's model.
            var dcObj = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + series);
            var dc = dcObj as DBDevice;
            if (dc == null)
                return false;

            var pcs = dc.GetProcessorComponents(ModelName);
            if (pcs == null)
                return false;


            DBProcessorComponent targetPc = null;
            // The first component whose DatabaseKey equals the dropped key is used.
            foreach (var pc in pcs)
            {
                if (pc.DatabaseKey != key)
                    continue;

                targetPc = pc;
                break;
            }

            if (targetPc == null)
                return false;

            var select = new List<Dictionary<string, object>>();

            // Form-edit components let the user choose. Otherwise the component must have exactly
            // one type, or the add fails.
            if (IsFormEditObject(targetPc))
            {
                // Slot components pick a card. The first slot of a pack opens the card dialog and
                // stores the choice under its Pack; a later slot of the same pack takes the stored
                // card without asking.
                if (targetPc.Name == "SLOT IN" || targetPc.Name == "SLOT OUT")
                {
                    string selectValue = string.Empty;

                    // Reuse path: slotID is fixed to "0", and the card name is turned into the
                    // type's add name and form label.
                    if (addPackValues.ContainsKey(targetPc.Pack))
                    {
                        selectValue = addPackValues[targetPc.Pack];

                        var tempDic = new Dictionary<string, object>();
                        tempDic.Add("slotID", "0");
                        tempDic.Add("cardName", selectValue);

                        var dbComTypeInfo = targetPc.GetComponentTypeInfoFromCardName(selectValue);
                        if (dbComTypeInfo == null)
                            return false;

                        var tempAddName = dbComTypeInfo.ComponentAddName;
                        var tempFormName = dbComTypeInfo.ComponentFormName;

                        tempDic.Add("cptName", tempAddName);
                        tempDic.Add("object_label", tempFormName);
                        tempDic.Add("ComponentTypeInfo", dbComTypeInfo);
                        
                        select.Add(tempDic);
                    }
                    else
                    {
                        ComponentTypeInfo componentTypeInfo = null;
                        var id = string.Empty;

                        // The card dialog also returns an id, which is not used here. A cancel
                        // stops the whole drop.
                        if (!OpenCardSelectDialog(key, ref id, ref selectValue))
                        {
                            return false;
                        }

                        var tempDic = new Dictionary<string, object>();
                        tempDic.Add("slotID", "0");
                        tempDic.Add("cardName", selectValue);

                        // Records the choice so that the matching slot of this pack, handled later
                        // in the same drop, takes the reuse path above. Because the call sits on
                        // the else branch, the key is never already present, so Add does not
                        // throw.
                        addPackValues.Add(targetPc.Pack, selectValue);

                        componentTypeInfo = targetPc.GetComponentTypeInfoFromCardName(selectValue);
                        if (componentTypeInfo == null)
                            return false;

                        var tempFormName = componentTypeInfo.ComponentFormName;
                        var tempAddName = componentTypeInfo.ComponentAddName;

                        tempDic.Add("cptName", tempAddName);
                        tempDic.Add("object_label", tempFormName);
                        tempDic.Add("ComponentTypeInfo", componentTypeInfo);
                        
                        select.Add(tempDic);
                    }
                }
                else
                {
                    var selDic = new Dictionary<string, object>();

                    // The dialog returns a map from component type name to that type's default
                    // parameter values. Each pair becomes one entry, so one drop can add several
                    // components.
                    if (!OpenComponentSelectDialog(key, ref selDic))
                    {
                        return false;
                    }

                    foreach (var pair in selDic)
                    {
                        var componentTypeInfo = targetPc.GetComponentTypeInfo(pair.Key);
                        if (componentTypeInfo == null)
                        {
                            return false;
                        }

                        var formName = componentTypeInfo.ComponentAddName;

                        // The label falls back to the component's own Label unless the type
                        // defines a non-empty default label.
                        var objLabel = targetPc.Label;
                        if (componentTypeInfo.ComponentDefaultLabel != string.Empty)
                        {
                            objLabel = componentTypeInfo.ComponentDefaultLabel;
                        }

                        var tempDic = new Dictionary<string, object>();
                        tempDic.Add("cptName", formName);
                        tempDic.Add("object_label", objLabel);
                        tempDic.Add("DefaultSetPrmValues", pair.Value);
                        tempDic.Add("ComponentTypeInfo", componentTypeInfo);

                        select.Add(tempDic);
                    }
                }
            }
            else if (1 == targetPc.ComponentTypeInfoCount)
            {
                // Only one type exists, so it is taken without a dialog and with no preset
                // parameter values.
                var typeName = targetPc.GetFirstComponentTypeInfo().ComponentTypeName;
                var componentTypeInfo = targetPc.GetComponentTypeInfo(typeName);
                if (componentTypeInfo == null)
                {
                    return false;
                }

                var formName = componentTypeInfo.ComponentAddName;

                var objLabel = targetPc.Label;
                if (componentTypeInfo.ComponentDefaultLabel != string.Empty)
                {
                    objLabel = componentTypeInfo.ComponentDefaultLabel;
                }

                var tempDic = new Dictionary<string, object>();
                tempDic.Add("cptName", formName);
                tempDic.Add("object_label", objLabel);
                tempDic.Add("ComponentTypeInfo", componentTypeInfo);
                select.Add(tempDic);
            }
            else
            {
                return false;
            }
                        
            foreach (var selDic in select)
            {
                // Entries missing any of the three keys, or holding no ComponentTypeInfo, are
                // skipped without failing the call.
                if (selDic.ContainsKey("cptName") && selDic.ContainsKey("object_label")
                    && selDic.ContainsKey("ComponentTypeInfo"))
                {
                    var componentTypeInfo = selDic["ComponentTypeInfo"] as ComponentTypeInfo;
                    if (componentTypeInfo != null)
                    {
                        var cptAddress = string.Empty;
                        string fixedId = string.Empty;
                        // A type may reserve a fixed component ID. Its address is used when
                        // GetComponentAddress returns one; otherwise, or when there is no fixed
                        // ID, the next free address is taken.
                        if (componentTypeInfo.Ditails != null)
                        {
                            fixedId = componentTypeInfo.Ditails.FixedComponentID;
                        }

                        if (fixedId != string.Empty)
                        {
                            cptAddress = GetComponentAddress(fixedId);
                        }
                        if (cptAddress == string.Empty)
                        {
                            cptAddress = GetNextComponentAddress();
                        }

                        List<Dictionary<string, object>> defPrmList = null;
                        if (selDic.ContainsKey("DefaultSetPrmValues"))
                        {
                            defPrmList = selDic["DefaultSetPrmValues"] as List<Dictionary<string, object>>;
                        }
                        // Entries from the single-type and slot paths have no preset values, so
                        // they start with an empty list.
                        if (defPrmList == null)
                        {
                            defPrmList = new List<Dictionary<string, object>>();
                        }

                        var initInfo = componentTypeInfo.InitializeInfo;
                        if (initInfo != null)
                        {
                            foreach (var pair in initInfo.Parameters)
                            {
                                var paramAddress = cptAddress + "/" + pair.Key;
                                var initParam = new Dictionary<string, object>();
                                initParam.Add("prmAddr", paramAddress);
                                
                                uint temp = 0;
                                if (uint.TryParse(pair.Value.ToString(), out temp))
                                {
                                    initParam.Add("prmValue", temp);
                                }
                                else
                                {
                                    initParam.Add("prmValue", pair.Value.ToString());
                                }

                                // For dialog entries this appends to the same list object the
                                // dialog returned, so the dialog's preset values and the initial
                                // values travel together.
                                defPrmList.Add(initParam);
                            }
                        }

                        // cursorPos is a local copy of the PointF value but is not reset inside
                        // the loop, so each further entry shifts once more. With cursor (100,50)
                        // and offset (20,10), the first entry lands at (120,60) and the second at
                        // (140,70).
                        cursorPos.X += targetPc.OffsetX;
                        cursorPos.Y += targetPc.OffsetY;
                        var addValue = new Dictionary<string, object>();
                        // The entry names its device, sheet, type, address and starting parameters
                        // so that the add sequence can create the node and its parameters
                        // together.
                        addValue.Add("object_type", "component");
                        addValue.Add("dev_uniq_id", DeviceUID );
                        addValue.Add("object_label", selDic["object_label"]);
                        addValue.Add("object_db_key", targetPc.DatabaseKey);
                        addValue.Add("object_type_name", componentTypeInfo.ComponentTypeName);
                        addValue.Add("cptName", selDic["cptName"]);
                        addValue.Add("prmAddr", cptAddress);
                        addValue.Add("sheet_uniq_id", UniqueID);
                        addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));
                        addValue.Add("list", defPrmList);
                        addValues.Add(addValue);

                    }
                }
            }
            return true;
        }
        
        //! オブジェクト追加情報を取得する（トランスミッタ）
        private bool GetAddTransmitterInfo(PointF cursorPos, ref Dictionary<string, object> addValue)
        {
            // Looked up through the transmitter's static database key; the type list must be
            // non-empty, or there is nothing to choose.
            var tran = DatabaseInfo.GetSupportedObjectDatabase(Transmitter.DatabaseKey) as DBTransmitter;
            if (tran == null)
                return false;

            if (0 >= tran.ObjectTypeInfoList.Count)
                return false;

            var tranType = "";
            var tranLabel = "";

            var leftList = "";
            var rightList = "";

            // Fills the two label lists and a default label. The dialog below may replace that
            // label and sets the chosen type.
            if (!GetTransmitterSelectLabels(ref leftList, ref rightList, ref tranLabel))
                return false;


            if (!OpenTransmitterReceiverSelectDialog(tran.DatabaseKey , leftList, rightList, ref tranType, ref tranLabel))
                return false;

            // Shifts the placement by the transmitter's offset from the database, so the node sits
            // relative to the cursor as defined there.
            cursorPos.X += tran.OffsetX;
            cursorPos.Y += tran.OffsetY;

            addValue.Add("object_db_key", Transmitter.DatabaseKey);
            addValue.Add("object_type_name", tranType);
            addValue.Add("object_label", tranLabel);
            addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            return true;
        }

        //! オブジェクト追加情報を取得する（レシーバ）
        private bool GetAddReceiverInfo(PointF cursorPos, ref Dictionary<string, object> addValue)
        {
            // Works like the transmitter builder, but with a single label list; an empty string is
            // passed as the right-hand list.
            var recv = DatabaseInfo.GetSupportedObjectDatabase(Receiver.DatabaseKey) as DBReceiver;
            if (recv == null)
                return false;

            if (0 >= recv.ObjectTypeInfoList.Count)
                return false;

            var recvType = "";
            var recvLabel = "";

            string leftlist = "";

            if (!GetReceiverSelectLabels(ref leftlist, ref recvLabel))
                return false;

            if (!OpenTransmitterReceiverSelectDialog(recv.DatabaseKey, leftlist, "", ref recvType, ref recvLabel))
                return false;

            // Applies the receiver's database offset to the drop point in the same way as for
            // transmitters.
            cursorPos.X += recv.OffsetX;
            cursorPos.Y += recv.OffsetY;

            addValue.Add("object_db_key", Receiver.DatabaseKey);
            addValue.Add("object_type_name", recvType);
            addValue.Add("object_label", recvLabel);
            addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            return true;
        }

        //! オブジェクト追加情報を取得する（コンポーネントブロック）
        private bool GetAddComponentBlockInfo(PointF cursorPos, ref Dictionary<string, object> addValue)
        {
            var block = DatabaseInfo.GetSupportedObjectDatabase(ComponentBlock.DatabaseKey) as DBComponentBlock;
            if (block == null)
                return false;

            // With no block types defined there is nothing to pick, so the add fails before any
            // dialog opens.
            if (0 >= block.ObjectTypeInfoCount)
                return false;

            var blockType = string.Empty;

            if (!OpenComponentBlockSelectDialog(block.DatabaseKey, ref blockType))
                return false;

            // Only the type comes from the dialog; the label is always the database label of the
            // component block.
            cursorPos.X += block.OffsetX;
            cursorPos.Y += block.OffsetY;

            addValue.Add("object_db_key", ComponentBlock.DatabaseKey);
            addValue.Add("object_type_name", blockType);
            addValue.Add("object_label", block.Label);
            addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            return true;
        }

        //! オブジェクト追加情報を取得する（テキスト）
        private bool GetAddTextInfo(PointF cursorPos, ref Dictionary<string, object> addValue)
        {
            // Text needs no choice and no offset: it always succeeds and is placed exactly at the
            // cursor.
            addValue.Add("object_db_key", TextNode.DatabaseKey);
            addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));
            
            return true;
        }

        //! コンポーネントブロックの編集ロック状態を取得する
        public virtual bool GetEnableLockComponentBlock(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // The key argument is not read. One dictionary with the current lock flag and PIN is
            // appended to vals; the call fails only when the document is not a free-config
            // document.
            var doc = Document as DeviceFreeConfigDocument;
            if (doc == null)
            {
                return false;
            }

            var tempVal = new Dictionary<string, object>();
            tempVal.Add("enable", doc.BlockLockStatus);
            tempVal.Add("pin_code", doc.BlockPinCode);
            vals.Add(tempVal);

            return true;
        }



        //! コンポーネントブロックの編集ロック状態を設定する
        public virtual bool SetEnableLockComponentBlock(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Expects in the first dictionary of vals an "enable" value whose text parses as a
            // boolean ("True" or "false", in any letter case) and a "pin_code". Invalid input
            // returns false before any transaction starts.
            var doc = Document as DeviceFreeConfigDocument;
            if (doc == null)
            {
                return false;
            }

            if (0 >= vals.Count)
            {
                return false;
            }

            var tempDic = vals.First();
            if (tempDic == null)
            {
                return false;
            }

            if (!tempDic.ContainsKey("enable") || !tempDic.ContainsKey("pin_code"))
            {
                return false;
            }
            var enable = true;
            var passwd = tempDic["pin_code"].ToString();
            if (!bool.TryParse(tempDic["enable"].ToString(), out enable))
            {
                return false;
            }

            // All block, editor and document changes below happen in one transaction, which is
            // closed by FinishTransaction at the end.
            StartTransaction();

            foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(ComponentBlock)))
            {
                var block = obj as ComponentBlock;
                if (block == null)
                    continue;

                // Blocks whose lock mode is Off are left alone; only blocks that take part in
                // locking get the new Protect state.
                if (block.LockMode == ComponentBlock.LockModeType.Off)
                    continue;

                block.Protect = enable;

                var pObjs = new List<ProcessorComponentNode>();
                // Collects every component node inside the block so that their open editors can be
                // updated as a group.
                foreach (var pObj in block.GetTypeMatchObjects(block, typeof(ProcessorComponentNode)))
                {
                    var pObj2 = pObj as ProcessorComponentNode;
                    if (pObj2 != null)
                    {
                        pObjs.Add(pObj2);
                    }
                }

                // Turning protection on locks the editors for view-only blocks and closes them for
                // protected blocks; turning it off unlocks them in either mode.
                if (block.Protect)
                {
                    if (block.LockMode == ComponentBlock.LockModeType.ViewOnly)
                    {
                        LockComponentEditor(pObjs);
                    }
                    else if (block.LockMode == ComponentBlock.LockModeType.Protect)
                    {
                        CloseComponentEditor(pObjs);
                    }
                }
                else
                {
                    UnlockComponentEditor(pObjs);
                }
            }

            // The old values are read before overwriting, so the undo record can hold both the old
            // and the new state.
            var oldEnable = doc.BlockLockStatus;
            var oldPasswd = doc.BlockPinCode;

            doc.BlockPinCode = passwd;
            doc.BlockLockStatus = enable;

            // Reuses the caller's first dictionary for the undo record; the caller's input is
            // cleared and replaced with old and "new:" pairs.
            tempDic.Clear();
            tempDic.Add("enable", oldEnable);
            tempDic.Add("new:enable", doc.BlockLockStatus);

            tempDic.Add("pin_code", oldPasswd);
            tempDic.Add("new:pin_code", doc.BlockPinCode);

            // The original request key and the before/after values are attached so that undo can
            // restore the previous lock state.
            var changeInfo = new Dictionary<string, object>();
            changeInfo.Add(DesignerDocument.UNDO_DATA_KEY, key);
            changeInfo.Add(DesignerDocument.UNDO_DATA_VALS, new List<Dictionary<string, object>> { tempDic });

            // Document is changed.
            Document.RaiseChanged(10508, 10007, this, 0, null, RectangleF.Empty, 0, changeInfo, RectangleF.Empty);

            var notifyVals = new List<Dictionary<string, object>>();
            // Connectors are told about the change with the sheet's unique ID and the view's
            // notify info.
            var info = GetNotifyInfo();
            notifyVals.Add(info);

            var notifyKey = new Dictionary<string, object>();
            notifyKey.Add("sheet_uniq_id", UniqueID);
            ConnectorInterface.notify("designer_notify_set_device_free_sheet_cblock_protect", notifyKey, notifyVals);


            // The selection is cleared and rebuilt, so any selection state that depends on the new
            // lock is recomputed.
            Selection.Clear();
            SelectObject();

            FinishTransaction("lock component block");

            return true;
        }

        //! 削除可能なオブジェクトのリストを取得する
        protected virtual GoCollection GetCanDeleteObjects()
        {
            // Builds the set to delete. Each deletable selected object is added after its links;
            // for a component block, its deletable component nodes with their links and the links
            // of its transmitters and receivers are added as well.
            var ret = new GoCollection();

            var doc = Document as DesignerDocument;
            // Without a designer document, an empty collection is returned.
            if (doc == null)
                return ret;

            foreach (var obj in Selection)
            {
                // Objects that refuse deletion are left out together with their links.
                if (!obj.CanDelete())
                    continue;

                if (ret.Contains(obj))
                    continue;

                // For component nodes, transmitters and receivers, their links are deleted along
                // with them.
                if (obj is ProcessorComponentNode || obj is Transmitter || obj is Receiver)
                {
                    var cmpNode = obj as DesignerNode;
                    if (cmpNode != null)
                    {
                        foreach (var glink in cmpNode.Links)
                        {
                            var link = (GoObject) glink;

                            if (ret.Contains(obj))
                                continue;

                            ret.Add(link);
                        }
                    }
                }
                else if (obj is ComponentBlock)
                {
                    var block = obj as ComponentBlock;
                    if (block != null)
                    {
                        foreach (var glink in block.Links)
                        {
                            var link = (GoObject) glink;

                            if (ret.Contains(obj))
                                continue;

                            ret.Add(link);
                        }

                        // Contained component nodes are added one by one; the transmitters and
                        // receivers inside the block contribute only their links here.
                        foreach (var tempObj in doc.GetTypeMatchObjects(block, typeof(ProcessorComponentNode)))
                        {
                            var subNode = tempObj as ProcessorComponentNode;
                            if (subNode == null)
                                continue;

                            // A contained node that cannot be deleted is skipped, and so are its
                            // links.
                            if (!subNode.CanDelete())
                                continue;

                            if (ret.Contains(subNode))
                                continue;

                            foreach (var glink in subNode.Links)
                            {
                                var link = (GoObject) glink;

                                if (ret.Contains(obj))
                                    continue;

                                ret.Add(link);
                            }

                            ret.Add(subNode);
                        }
                        foreach (var tempObj in doc.GetTypeMatchObjects(block, typeof(Transmitter)))
                        {
                            var tran = tempObj as Transmitter;
                            if (tran == null)
                                continue;

                            foreach (var glink in tran.Links)
                            {
                                var link = (GoObject) glink;

                                if (ret.Contains(obj))
                                    continue;

                                ret.Add(link);
                            }
                        }
                        foreach (var tempObj in doc.GetTypeMatchObjects(block, typeof(Receiver)))
                        {
                            var recv = tempObj as Receiver;
                            if (recv == null)
                                continue;

                            foreach (var glink in recv.Links)
                            {
                                var link = (GoObject) glink;

                                if (ret.Contains(obj))
                                    continue;

                                ret.Add(link);
                            }
                        }
                    }
                }
                ret.Add(obj);
            }

            return ret;
        }

        //! カット可能な機能のリストを取得する
        protected virtual GoCollection GetCanCutObjects()
        {
            // Builds the set to cut. An object qualifies if it can be deleted or copied, and its
            // links are added before it, as in the delete set.
            var ret = new GoCollection();

            var doc = Document as DesignerDocument;
            if (doc == null)
                return ret;

            foreach (var obj in Selection)
            {
                if (!obj.CanDelete() && !obj.CanCopy())
                    continue;

                if (ret.Contains(obj))
                    continue;

                // Only component nodes bring their links. Transmitters, receivers and other
                // objects are added alone.
                if (obj is ProcessorComponentNode)
                {
                    var cmpNode = obj as ProcessorComponentNode;
                    if (cmpNode != null)
                    {
                        foreach (var glink in cmpNode.Links)
                        {
                            var link = (GoObject) glink;

                            if (ret.Contains(obj))
                                continue;

                            ret.Add(link);
                        }
                    }
                }
                else if (obj is ComponentBlock)
                {
                    // For a block, contained component nodes that qualify are added with their
                    // links. The block's own links, and those of its transmitters and receivers,
                    // are not included.
                    var block = obj as ComponentBlock;
                    if (block != null)
                    {
                        foreach (var tempObj in doc.GetTypeMatchObjects(block, typeof(ProcessorComponentNode)))
                        {
                            var subNode = tempObj as ProcessorComponentNode;
                            if (subNode == null)
                                continue;

                            if (!subNode.CanDelete() && !subNode.CanCopy())
                                continue;

                            if (ret.Contains(subNode))
                                continue;

                            foreach (var glink in subNode.Links)
                            {
                                var link = (GoObject) glink;

                                if (ret.Contains(obj))
                                    continue;

                                ret.Add(link);
                            }

                            ret.Add(subNode);
                        }
                    }
                }

                ret.Add(obj);
            }

            return ret;
        }

        //! ポートラベル変更のリクエスト
        public virtual bool RequestSetPortLabels(Dictionary<Port, string> ports)
        {
            // The view goes in the key so that the sequence can act on this view's ports.
            var sequenceKey = new Dictionary<string, object>();
            sequenceKey.Add("view", this);

            var sequenceVals = new List<Dictionary<string, object>>();
            // Each entry carries the port, the requested label and the current label text, so that
            // the edit can be applied and undone.
            foreach (var pair in ports)
            {
                var tempVal = new Dictionary<string, object>();
                tempVal.Add("obj", pair.Key);
                tempVal.Add("new:label", pair.Value);
                tempVal.Add("label", pair.Key.Label.Text);
                sequenceVals.Add(tempVal);
            }

            // One request, with a new UUID string, covers all ports in the dictionary.
            var ret = SequencerInstance.instance().Request(UuidMaker.NewUuidString(),
                "seqcmd_ports_label_edit", sequenceKey, sequenceVals, this);

            return ret;
        }

        #endregion

        //! 通知のメソッド
        public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // 無関係なnotifyはここで無視する。
            if (key.ContainsKey("deviceGUID") && key["deviceGUID"] as string != DeviceUID)
            {
                // A notify that names some other device is acknowledged with true and not handled.
                // A key without "deviceGUID" is processed as usual.
                return true;
            }

            // Parameter-set and snapshot commands go to the parameter-set controller. Its result
            // is returned, and the base Notify is not called for them.
            if (cmd == "add_prmset" || cmd == "add_prmset_duplicate")
            {
                // パラメータセット新規追加
                return ParamSetViewController.NotifyAddParameterSet(key, vals);
            }
            else if (cmd == "del_prmset")
            {
                return ParamSetViewController.NotifyDelParameterSet(key, vals);
            }
            else if (cmd == "set_prmset")
            {
                return ParamSetViewController.NotifySetParameterSet(key, vals);
            }
            else if (cmd == "set_snapshot_store" || cmd == "set_snapshot_info")
            {
                // スナップショットリコール（常に最新のスナップショットが渡される）
                return ParamSetViewController.NotifyUpdateSnapshot(key, vals);
            }
            else if (cmd == "del_snapshot_clear")
            {
                // スナップショットのクリア
                return ParamSetViewController.NotifyClearSnapshot(key, vals);
            }
            else if (cmd == "trace_signal_path")
            {
                // A trace-path change updates the audio-flow controller when it is the device
                // kind, then falls through to the base Notify.
                var tempControl = AudioFlowViewController as DeviceAudioFlowViewController;
                if (tempControl != null)
                {
                    tempControl.NotifyChengedTraceSignalPath();
                }

            }
            // Any command not handled above, and trace_signal_path, is passed to the base class.
            return base.Notify(cmd, key, vals);
        }
    }
}
