/*
 * Handles connector replies that update or place devices on a project sheet, builds per-object
 * value dictionaries that describe copied objects, reads selection and DCP config data, saves and
 * loads the design document, stores the zoom level and routes sheet property commands. The reply
 * handlers check resultCode and their required keys, return early for keys flagged undoredo, then
 * wrap their edits in StartTransaction/FinishTransaction and raise a document change that carries
 * undo data. Device placement merges each requested entry with the connector's live device list,
 * adds the nodes to the document or to a target group, replies with progress 100 and registers the
 * devices as online. Label, unit id and DCP config edits are not applied here; they are forwarded
 * as sequencer requests that carry this view.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    internal partial class ProjectDrawView : DesignerDrawView
    {
        #region for Command
        /// <summary>
        /// Device に接続後のデバイス情報を更新
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplySyncFromDeviceFinishedUpdate(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Any of these returns false and changes nothing: a missing key or vals, a nonzero
            // resultCode, a document that is not a ProjectDocument, no dev_uniq_id in key, or a
            // UID with no matching device node.
            if (key == null || vals == null)
            {
                return false;
            }

            if (0 != resultCode)
            {
                return false;
            }

            ProjectDocument doc = this.Document as ProjectDocument;
            if (doc == null)
            {
                return false;
            }
            if (!key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }
            // The id is taken through ToString, so the key may hold any object whose string form
            // is the device UID.
            string devUID = key["dev_uniq_id"].ToString();

            var deviceNode = doc.GetDeviceNode(devUID);
            if (deviceNode == null)
            {
                return false;
            }

            //  view_cmdからキーに情報が入っているとundo/redoで実行されているのでここでは処理しない
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // Each entry in vals is scanned. Only entries whose dev_uniq_id config value is a
            // List<Dictionary<string, object>> touch the node, and each such entry is applied in
            // its own transaction, so two qualifying entries produce two undo records.
            foreach(var val in vals)
            {
                if (val.ContainsKey("dev_dcp_config_list"))
                {
                    // The as cast yields null for any other value type, which skips the entry
                    // without error.
                    var devDCPConfigNewList = val["dev_dcp_config_list"] as List<Dictionary<string, object>>;
                    if(devDCPConfigNewList != null)
                    {
                        // The current config is read into a fresh list before the node is changed,
                        // so it can be stored as the other side of the undo record. If the read
                        // fails, the entry is skipped entirely.
                        var devDCPConfigOldList = new List<Dictionary<string, object>>();
                        if(deviceNode.GetDeviceDCPConfig(ref devDCPConfigOldList)) 
                        {
                            if (devDCPConfigNewList != devDCPConfigOldList)
                            {
                                // The node change, the notification, the DME update and the
                                // RaiseChanged record below all fall inside this one transaction,
                                // which FinishTransaction closes under the name set device dcp
                                // config.
                                this.StartTransaction();
                                var undoVals = new List<Dictionary<string, object>>();
                                var redoVals = new List<Dictionary<string, object>>();
                                Dictionary<string, object> undoKey = new Dictionary<string, object>();
                                // The undo key names the sheet by this view's UniqueID, while the
                                // device itself is named inside each undo value by dev_uniq_id.
                                undoKey.Add("sheet_uniq_id", this.UniqueID);

                                deviceNode.SetDeviceDCPConfig(devDCPConfigNewList, this);
                                // The property notification is sent only when the changed node is
                                // the primary selection. Other nodes are updated without it.
                                if (this.Selection.Primary == deviceNode)
                                {
                                    var notifyValues = new List<Dictionary<string, object>>();
                                    var notifyValue = new Dictionary<string, object>();
                                    notifyValue.Add("dev_dcp_config_list", devDCPConfigNewList);
                                    notifyValues.Add(notifyValue);
                                    Dictionary<string, object> key2 = new Dictionary<string, object>();
                                    // GetNotifyKey fills key2. If it returns false no notification
                                    // goes out, but the rest of the update still runs.
                                    if (deviceNode.GetNotifyKey(ref key2))
                                    {
                                        Connector.ConnectorInterface.notify("designer_notify_set_device_dcp_config", key2, notifyValues);
                                    }
                                }
                                // The DME component update is keyed by sheet_uniq_id holding the
                                // device UID, not the sheet id, together with an internal_update
                                // entry whose value is null.
                                Dictionary<string, object> dmeSetKey = new Dictionary<string, object>();
                                dmeSetKey.Add("sheet_uniq_id", devUID);
                                dmeSetKey.Add("internal_update", null);
                                ViewManager.ViewManager.SetDMEDCPComponents(dmeSetKey, devDCPConfigNewList);
                                Dictionary<string, object> keyGetRealConfig = new Dictionary<string, object>();
                                keyGetRealConfig.Add("deviceGUID", devUID);
                                // A fresh UUID serves as the request id for
                                // getData_dcp_real_config, which names the device by deviceGUID
                                // and sends an empty value list.
                                Connector.ConnectorInterface.request(Common.UuidMaker.NewUuidString(), "getData_dcp_real_config", keyGetRealConfig, new List<Dictionary<string, object>>());


                                //  undo/redo
                                Dictionary<string, object> undoVal = new Dictionary<string, object>();
                                // Both undo values use the same device UID: the new-config list
                                // goes into undoVals and the old-config list into redoVals.
                                undoVal.Add("dev_uniq_id", devUID);
                                undoVal.Add("dev_dcp_config_list", devDCPConfigNewList);
                                undoVals.Add(undoVal);
                                Dictionary<string, object> redoVal = new Dictionary<string, object>();
                                redoVal.Add("dev_uniq_id", devUID);
                                redoVal.Add("dev_dcp_config_list", devDCPConfigOldList);
                                redoVals.Add(redoVal);
                                Dictionary<string, object> setUndoData = new Dictionary<string, object>();
                                setUndoData.Add(DesignerDocument.UNDO_DATA_KEY, undoKey);
                                setUndoData.Add(DesignerDocument.UNDO_DATA_VALS, undoVals);
                                Dictionary<string, object> setRedoData = new Dictionary<string, object>();
                                setRedoData.Add(DesignerDocument.UNDO_DATA_KEY, undoKey);
                                setRedoData.Add(DesignerDocument.UNDO_DATA_VALS, redoVals);
                                // In RaiseChanged's argument order the first data object is the
                                // old value and the second the new one. So setRedoData, which
                                // holds the old config, fills the old slot, and setUndoData, which
                                // holds the new config, fills the new slot. Both share undoKey.
                                this.Document.RaiseChanged((int)ProjectDocument.Hint.DEVICE_DCP_CONFIG_SET,
                                                        (int)ProjectDocument.SubHint.DEVICE_DCP_CONFIG_SET,
                                                        this,
                                                        0,
                                                        setRedoData,
                                                        RectangleF.Empty,
                                                        0,
                                                        setUndoData,
                                                        RectangleF.Empty);
                                this.FinishTransaction("set device dcp config");

                                // Only after the transaction is committed does the document mark
                                // the device as online and as having a DCP edit.
                                doc.RegistDeviceOnline(devUID);
                                doc.RegistDeviceDCPEdit(devUID);
                            }

                        }
                    }
                }
            }

            return true;
        }        

        /// <summary>
        /// Sends a view_cmd:add_restore_device reply that echoes key and vals with the given result
        /// code and progress. The request id comes from key's reqUID and stays an empty string when
        /// that entry is absent. key must not be null, and the method returns true in every case.
        /// </summary>
        private bool sendReply(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress)
        {
            string reqID = string.Empty;
            if (key.ContainsKey("reqUID"))
            {
                reqID = key["reqUID"].ToString();
            }
            Connector.ConnectorInterface.reply(reqID, "view_cmd:add_restore_device", key, vals, resultCode, progress);
            return true;
        }

        /// <summary>
        /// 配置データからデバイスを配置する
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="key"></param>
        /// <param name="vals"> 
        /// "object_db_key"  : <string>
        /// "object_type"    : <string> object_typeをdb_keyに設定
        /// "cursor_point"   : <string> 座標
        /// "parent_obj" : <object>groupオブジェクト
        /// </param>
        /// <returns></returns>
        public bool ReplyAddNetworkDeviceIfRestore(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Null vals or key return false without any reply. A nonzero resultCode first sends a
            // reply with progress 0 so the requester still hears of the failure.
            if (vals == null || key == null)
            {
                return false;
            }
            if (0 != resultCode)
            {
                sendReply(resultCode, key, vals, 0);
                return false;
            }

            //  view_cmdからキーに情報が入っているのでここでは処理しない
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            ProjectDocument doc = this.Document as ProjectDocument;
            if (doc == null)
            {
                return false;
            }

            // An empty vals list skips all work, sends no reply and still returns true.
            if (0 < vals.Count)
            {
                // addedObjs collects every created node for the final selection. pasteToGroupObjs
                // holds nodes bound for a group until the loop has finished.
                GoCollection addedObjs = new GoCollection();
                this.StartTransaction();
                // paramGroup lives outside the loop, so once an entry names a parent_obj, later
                // entries without one still go to that group. For example, with entries A (no
                // parent_obj), B (parent_obj G) and C (no parent_obj), A goes straight into the
                // document while B and C both end up in G. A parent_obj that is not a DeviceGroup
                // sets paramGroup back to null.
                DeviceGroup paramGroup = null;
                GoCollection pasteToGroupObjs = new GoCollection();
                // The device list is fetched from the connector at most once, on the first device
                // entry, and reused for the rest of the loop.
                List<Dictionary<string, object>> devicesList = null;
                for (int i = 0; i < vals.Count; i++)
                {
                    var val = vals[i];
                    // Null entries, and entries lacking object_db_key or cursor_point, are skipped
                    // and receive no obj.
                    if (val != null && val.ContainsKey("object_db_key") && val.ContainsKey("cursor_point"))
                    {
                        val["object_db_key"].ToString();

                        if (val.ContainsKey("object_type"))
                        {
                            val["object_type"].ToString();
                        }
                        PointF cursor = new PointF();
                        // The cursor is parsed from the string form of cursor_point by
                        // SimpleStringParse, which is given a default PointF as its first
                        // argument.
                        cursor = DesignerPoint.SimpleStringParse(cursor, val["cursor_point"].ToString());

                        if (val.ContainsKey("parent_obj"))
                        {
                            paramGroup = val["parent_obj"] as DeviceGroup;
                        }

                        GoObject addObj = null;
                        // A node is created only when all five device keys are present and
                        // sheet_uniq_id equals this view's UniqueID. Entries for another sheet
                        // pass through without an obj, but they are still registered online at the
                        // end.
                        if (val.ContainsKey("dev_model") &&
                            val.ContainsKey("dev_uniq_id") &&
                            val.ContainsKey("dev_unit_id") &&
                            val.ContainsKey("dev_label") &&
                            val.ContainsKey("sheet_uniq_id") &&
                            val["sheet_uniq_id"].ToString() == this.UniqueID)
                        {
                            #region for Device
                            string uid = val["dev_uniq_id"].ToString();
                            int unitid = 0;
                            // A dev_unit_id that does not parse as an int leaves unitid at 0.
                            int.TryParse(val["dev_unit_id"].ToString(), out unitid);
                            string label = val["dev_label"].ToString();
                            string modelname = val["dev_model"].ToString();
                            List<Dictionary<string, object>> setting_list = new List<Dictionary<string, object>>();
                            // If dev_dcp_config_list is present but holds another type,
                            // setting_list becomes null, and the later check then treats it like
                            // an empty list.
                            if (val.ContainsKey("dev_dcp_config_list"))
                            {
                                setting_list = val["dev_dcp_config_list"] as List<Dictionary<string, object>>;
                            }
                            if (devicesList == null)
                            {
                                devicesList = new List<Dictionary<string, object>>();
                                // The sc_cmd:dev query is sent with an empty key, and its result
                                // fills devicesList by reference.
                                ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devicesList);
                            }
                            foreach (var devInfo in devicesList)
                            {
                                if (devInfo.ContainsKey("dev_uniq_id"))
                                {
                                    string devuid = devInfo["dev_uniq_id"].ToString();
                                    if (devuid == uid)
                                    {
                                        // When the connector's device list holds an entry with the
                                        // same UID, that live entry replaces val for status and
                                        // alert. The entry in vals itself still receives
                                        // "obj".
                                        val = devInfo;
                                        break;
                                    }
                                }
                            }
                            // The node's uid, unit id, model and label come from the request
                            // entry. Status and alert are read from val, which may now be the
                            // connector's live record for the same UID.
                            DeviceNode node = new DeviceNode(uid, unitid, modelname, label);
                            node.Initialize(uid);
                            node.SetDeviceStatus(val);
                            node.SetDeviceAlert(val);
                            addObj = node;                        
                            // Without a target group, the node is placed at the point FindPoint
                            // derives from the cursor, added to the document and laid out at once.
                            // With a group, only its location is set here, and it waits in
                            // pasteToGroupObjs.
                            if (paramGroup == null)
                            {
                                addObj.Location = FindPoint(cursor);
                                this.Document.Add(addObj);
                                LayoutUpdateForAddObject(addObj);
                            }
                            else
                            {
                                addObj.Location = FindPoint(cursor);
                                pasteToGroupObjs.Add(addObj);
                            }
                            #endregion for Device
                            // A non-empty config list is applied in the same three steps as in
                            // ReplySyncFromDeviceFinishedUpdate: set it on the node, update the
                            // DME components keyed by the device UID, then request the real
                            // config.
                            if (setting_list != null && 0 < setting_list.Count)
                            {
                                node.SetDeviceDCPConfig(setting_list, this);
                                {
                                    Dictionary<string, object> dmeSetKey = new Dictionary<string, object>();
                                    dmeSetKey.Add("sheet_uniq_id", uid);
                                    dmeSetKey.Add("internal_update", null);
                                    ViewManager.ViewManager.SetDMEDCPComponents(dmeSetKey, setting_list);
                                }
                                Dictionary<string, object> keyGetRealConfig = new Dictionary<string, object>();
                                keyGetRealConfig.Add("deviceGUID", uid);
                                Connector.ConnectorInterface.request(Common.UuidMaker.NewUuidString(), "getData_dcp_real_config", keyGetRealConfig, new List<Dictionary<string, object>>());
                            }
                        
                            addedObjs.Add(addObj);
                            // The obj is added to the original vals entry, not to the possibly
                            // substituted val, so the created node travels in the undo data raised
                            // below and in the reply. Dictionary.Add throws if that entry already
                            // holds an obj key.
                            vals[i].Add("obj", addObj);
                        }
                    }
                }

                // All grouped nodes go in one call to AddInObjects on the last group seen. Each
                // node is laid out only after it is inside the group.
                if (paramGroup != null && 0 < pasteToGroupObjs.Count)
                {
                    paramGroup.AddInObjects(pasteToGroupObjs, this);
                    foreach (var obj in pasteToGroupObjs)
                    {
                        LayoutUpdateForAddObject(obj);
                    }
                }

                //  for undo/redo
                Dictionary<string, object> setUndoData = new Dictionary<string, object>();
                // The undo record keeps the request key and the annotated vals as the new value,
                // with null as the old value, under the OBJECT_ADD hint and subhint.
                setUndoData.Add(DesignerDocument.UNDO_DATA_KEY, key);
                setUndoData.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                this.Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD,
                                        (int)ProjectDocument.SubHint.OBJECT_ADD,
                                        this,
                                        0,
                                        null,
                                        RectangleF.Empty,
                                        0,
                                        setUndoData,
                                        RectangleF.Empty);

                // Every DeviceNode in the selection refreshes its status. This runs before
                // SelectObject, so it acts on the selection as it was before the new nodes are
                // selected.
                foreach (var obj in this.Selection)
                {
                    var dev = obj as DeviceNode;
                    if (dev != null)
                    {
                        dev.UpdateStatus();
                    }
                }

                // After the commit the view takes focus, selects the newly created nodes and
                // replies with progress 100, carrying vals with their obj entries.
                this.FinishTransaction("add object node");
                this.Focus();
                SelectObject(addedObjs, false);
                sendReply(resultCode, key, vals, 100);

                // Registration walks the original vals again and uses each entry's own
                // dev_uniq_id. Any non-null entry with that key is marked online, and also as
                // DCP-edited when it carried dev_dcp_config_list, whether or not a node was
                // created for it.
                for (int i = 0; i < vals.Count; i++)
                {
                    var cmdVal = vals[i];
                    if (cmdVal != null && cmdVal.ContainsKey("dev_uniq_id"))
                    {
                        string uid = cmdVal["dev_uniq_id"].ToString();
                        doc.RegistDeviceOnline(uid);

                        if (cmdVal.ContainsKey("dev_dcp_config_list"))
                        {
                            doc.RegistDeviceDCPEdit(uid);
                        }
                    }
                }
            }

            return true;
        }
        #endregion for Command

        #region for undo paste object
        /////////////////////////////コピー情報の格納///////////////////////////////////////
        /// <summary>
        /// コピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteValForDevice(ref List<Dictionary<string, object>> addObjVals, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Returns false and appends nothing unless obj is a DeviceNode. On success one
            // dictionary is appended to addObjVals, holding the node's UID, unit id, model and
            // label, this sheet's id, the node's directory path and the node itself under obj.
            // vals is not read.
            var device = obj as DeviceNode;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "virtual_device");
            setVal.Add("dev_uniq_id", device.DeviceUID);
            setVal.Add("dev_unit_id", device.UnitID);
            setVal.Add("dev_model", device.ModelName);
            setVal.Add("dev_label", device.DeviceLabel);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);

            return true;
        }

        /// <summary>
        /// 外部Speakerのコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteValForExternalSpeaker(ref List<Dictionary<string, object>> addObjVals, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Builds the same kind of record for an ExternalSpeakerNode under extdev_ keys.
            // extdev_type is fixed to Speaker and the speaker's Way is stored as
            // extdev_speaker_way. Returns false for any other object type.
            var device = obj as ExternalSpeakerNode;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "external_device");
            setVal.Add("extdev_uniq_id", device.DeviceUID);
            setVal.Add("extdev_type", "Speaker");
            setVal.Add("extdev_model", device.ModelName);
            setVal.Add("extdev_speaker_way", device.Way);
            setVal.Add("extdev_label", device.DeviceLabel);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);

            return true;
        }


        /// <summary>
        /// Danteデバイスコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteValForDanteDevice(ref List<Dictionary<string, object>> addObjVals, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Records a DanteDeviceNode only if GetChannelNum can resolve input and output channel
            // counts from its DeviceTypeName; otherwise false is returned and nothing is appended.
            var device = obj as DanteDeviceNode;
            if (device == null)
            {
                return false;
            }
            int incount = 0, outcount = 0;
            if(!DanteDeviceNode.GetChannelNum(ref incount, ref outcount, device.DeviceTypeName))
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "external_device");
            setVal.Add("object_type_name", device.DeviceTypeName);
            setVal.Add("extdev_uniq_id", device.DeviceUID);
            setVal.Add("extdev_type", "Dante");
            // The Dante record stores DanteLabel as extdev_label, along with the two resolved
            // channel counts, and uses object_type external_device with extdev_type Dante.
            setVal.Add("extdev_label", device.DanteLabel);
            setVal.Add("input_ch_num", incount);
            setVal.Add("output_ch_num", outcount);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);

            return true;
        }
        /// <summary>
        /// グループコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteValForUserDefinedGroup(ref List<Dictionary<string, object>> addObjVals, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Records a DeviceGroup by its GroupUID and GroupLabel only. Its child objects are not
            // listed in this record.
            var device = obj as DeviceGroup;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "user_defined_group");
            setVal.Add("udgroup_uniq_id", device.GroupUID);
            setVal.Add("udgroup_label", device.GroupLabel);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);

            return true;
        }
        /////////////////////////////コピー情報の格納///////////////////////////////////////

        /////////////////////////////グループの子要素になる情報格納///유닛ID補填の為////////////////
        /// <summary>
        /// コピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteToGroupValForDevice(ref List<Dictionary<string, object>> addObjVals, ref List<string> addUids, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Appends the same keys as GetPasteValForDevice, only in a different order, and also
            // appends the device UID to addUids. The caller thus gets a flat id list whose order
            // matches the appended value entries.
            var device = obj as DeviceNode;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "virtual_device");
            setVal.Add("dev_uniq_id", device.DeviceUID);
            setVal.Add("dev_unit_id", device.UnitID);
            setVal.Add("dev_model", device.ModelName);
            setVal.Add("dev_label", device.DeviceLabel);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);
            addUids.Add(device.DeviceUID);

            return true;
        }

        /// <summary>
        /// 外部Speakerのコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteToGroupValForExternalSpeaker(ref List<Dictionary<string, object>> addObjVals, ref List<string> addUids, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Appends the speaker record exactly as GetPasteValForExternalSpeaker does and also
            // appends the speaker's DeviceUID to addUids.
            var device = obj as ExternalSpeakerNode;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "external_device");
            setVal.Add("extdev_uniq_id", device.DeviceUID);
            setVal.Add("extdev_type", "Speaker");
            setVal.Add("extdev_model", device.ModelName);
            setVal.Add("extdev_speaker_way", device.Way);
            setVal.Add("extdev_label", device.DeviceLabel);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);
            addUids.Add(device.DeviceUID);

            return true;
        }


        /// <summary>
        /// Danteデバイスコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteToGroupValForDanteDevice(ref List<Dictionary<string, object>> addObjVals, ref List<string> addUids, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Appends the Dante record as GetPasteValForDanteDevice does, plus its DeviceUID to
            // addUids. When the channel counts cannot be resolved, neither list grows.
            var device = obj as DanteDeviceNode;
            if (device == null)
            {
                return false;
            }
            int incount = 0, outcount = 0;
            if (!DanteDeviceNode.GetChannelNum(ref incount, ref outcount, device.DeviceTypeName))
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "external_device");
            setVal.Add("object_type_name", device.DeviceTypeName);
            setVal.Add("extdev_uniq_id", device.DeviceUID);
            setVal.Add("extdev_type", "Dante");
            setVal.Add("extdev_label", device.DanteLabel);
            setVal.Add("input_ch_num", incount);
            setVal.Add("output_ch_num", outcount);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);
            addUids.Add(device.DeviceUID);

            return true;
        }

        /// <summary>
        /// グループコピー情報を格納
        /// </summary>
        /// <param name="addObjVals"></param>
        /// <param name="obj"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        private bool GetPasteToGroupValForUserDefinedGroup(ref List<Dictionary<string, object>> addObjVals, ref List<string> addUids, GoObject obj, List<Dictionary<string, object>> vals)
        {
            // Appends the group record and adds GroupUID, not a device UID, to addUids.
            var device = obj as DeviceGroup;
            if (device == null)
            {
                return false;
            }

            var setVal = new Dictionary<string, object>();
            setVal.Add("object_type", "user_defined_group");
            setVal.Add("udgroup_uniq_id", device.GroupUID);
            setVal.Add("udgroup_label", device.GroupLabel);
            setVal.Add("object_dir_path", device.DirectoryPath);
            setVal.Add("sheet_uniq_id", this.UniqueID);
            setVal.Add("obj", device);
            addObjVals.Add(setVal);
            addUids.Add(device.GroupUID);

            return true;
        }
        /////////////////////////////グループの子要素になる情報格納///유닛ID補填の為////////////////
        #endregion for undo paste object


        #region for Device Add/Delete
        /// <summary>
        /// デバイスオブジェクトを取得
        /// </summary>
        /// <returns></returns>
        public bool GetSelectDevices(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // A non-empty object_type in key keeps only the selected DeviceNodes whose ModelName
            // equals it. A null key, a missing object_type or an empty one returns every selected
            // DeviceNode.
            string objectType = string.Empty;
            if (key != null && key.ContainsKey("object_type"))
            {
                objectType = key["object_type"].ToString();
            }

            List<Dictionary<string, object>> selectDevices = new List<Dictionary<string, object>>();
            if (objectType != string.Empty)
            {
                foreach (var obj in this.Selection)
                {
                    var dev = obj as DeviceNode;
                    if (dev != null && dev.ModelName == objectType)
                    {
                        selectDevices.Add(new Dictionary<string, object>() 
                        {{"object_uniq_id", dev.UniqueID }, {"object_type", dev.ModelName },{"dev_uniq_id", dev.DeviceUID }});
                    }
                }
            }
            else
            {
                foreach (var obj in this.Selection)
                {
                    var dev = obj as DeviceNode;
                    if (dev != null)
                    {
                        selectDevices.Add(new Dictionary<string, object>() 
                        {{"object_uniq_id", dev.UniqueID }, {"object_type", dev.ModelName }, {"dev_uniq_id", dev.DeviceUID } });
                    }
                }
            }
            // The matches are wrapped as one entry under list, so vals grows by exactly one
            // dictionary even when nothing matched, and the method returns true.
            var setVal = new Dictionary<string, object>();
            setVal.Add("list", selectDevices);
            vals.Add(setVal);
            return true;
        }
    #endregion for Device Add/Delete



        #region for Device Functions
        /// <summary>
        /// デバイスDCPconfigを取得
        /// </summary>
        public bool GetDeviceDCPConfig(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // key must not be null. A missing or empty dev_uniq_id, a document that is not a
            // ProjectDocument or an unknown device returns false.
            if (!key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }

            var doc = this.Document as ProjectDocument;
            if (doc == null)
            {
                return false;
            }

            string devUID = key["dev_uniq_id"].ToString();
            if (devUID == string.Empty)
            {
                return false;
            }

            var node = doc.GetDeviceNode(devUID);
            if(node == null)
            {
                return false;
            }

            // The node appends its config entries to the caller's vals, and its success or failure
            // becomes this method's result.
            if (!node.GetDeviceDCPConfig(ref vals))
            {
                return false;
            }

            return true;
        }
        #endregion for Device Functions


        #region for Mouse Event of drawview
        /// <summary>
        ///グループを取得 
        /// </summary>
        public GoObject PickObjectDeviceGroup(PointF point, bool ignoreSelection = true)
        {
            // Starting from the designer object under the point, the loop climbs Parent links
            // until it reaches a DeviceGroup. An object whose parent is a node inside group G
            // yields G, and an object with no DeviceGroup above it yields null. ignoreSelection is
            // passed through to PickObjectDesignerObject.
            GoObject obj = this.PickObjectDesignerObject(point, ignoreSelection);

            while (obj != null)
            {
                if (obj is DeviceGroup)
                {
                    break;
                }
                obj = obj.Parent;
            }
            return obj;
        }
        #endregion for Mouse Event of drawview

        /// <summary>
        /// designファイルの保存
        /// </summary>
        public override bool Save(bool isClearModify)
        {
            // Exceptions from the document save are caught and reported as false, and a document
            // that is not a ProjectDocument also returns false. isClearModify is passed straight
            // to the document.
            bool ret = true;
            try
            {
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    ret = doc.Save(isClearModify);
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// designファイルの保存
        /// </summary>
        /// <param name="path">designファイルの絶対パス</param>
        public override bool Save(string path, bool isClearModify)
        {
            bool ret = true;
            try
            {
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    ret = doc.Save(path, isClearModify);
                }
                else
                {
                    ret = false;
                }
                // A reported success is confirmed by checking that the file now exists at path, so
                // a save that leaves no file returns false.
                if (ret)
                {
                    ret = File.Exists(path);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// designファイルの読込
        /// </summary>
        public override bool Load()
        {
            bool ret = true;
            try
            {
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    ret = doc.Load();
                }
                else
                {
                    ret = false;
                }

                // Only a successful load makes the view take the document's PaperColor as its
                // background and send the sheet's notify info, keyed by sheet_uniq_id, as a
                // background color notification. An exception in this step also returns false,
                // even though the document has already loaded.
                if (ret)
                {
                    // 背景色の設定
                    this.BackColor = doc.PaperColor;

                    // notifyのコネクターへ背景色変更を通知、PCへ通知
                    var notifyValues = new List<Dictionary<string, object>>();
                    var notifyValue = new Dictionary<string, object>();
                    notifyValue = this.GetNotifyInfo();
                    notifyValues.Add(notifyValue);
                    Dictionary<string, object> notifyKey = new Dictionary<string, object>();
                    notifyKey.Add("sheet_uniq_id", this.UniqueID);
                    ConnectorInterface.notify("designer_notify_set_sheet_background_color", notifyKey, notifyValues);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// designファイルの読込
        /// </summary>
        /// <param name="path">designファイルの絶対パス</param>
        public override bool Load(string path)
        {
            bool ret = true;
            try
            {
                string filePath = path;
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    ret = doc.Load(filePath);
                }
                else
                {
                    ret = false;
                }
                // The same background and notification step as in Load() follows a successful load
                // from the given path.
                if (ret)
                {
                    // 背景色の設定
                    this.BackColor = doc.PaperColor;

                    // notifyのコネクターへ背景色変更を通知、PCへ通知
                    var notifyValues = new List<Dictionary<string, object>>();
                    var notifyValue = new Dictionary<string, object>();
                    notifyValue = this.GetNotifyInfo();
                    notifyValues.Add(notifyValue);
                    Dictionary<string, object> notifyKey = new Dictionary<string, object>();
                    notifyKey.Add("sheet_uniq_id", this.UniqueID);
                    ConnectorInterface.notify("designer_notify_set_sheet_background_color", notifyKey, notifyValues);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// ズーム率を全体に合わせる
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        public override bool ZoomToFit()
        {
            // The view rescales to fit its contents, then stores the resulting DocScale under
            // Designer:ProjectSheet:Zoom. The return value is that of the preference write.
            this.RescaleToFit();
            return Common.Preference.SetPreferenceValue("Designer:ProjectSheet:Zoom", DocScale);
        }

        /// <summary>
        /// ズーム率を設定する
        /// </summary>
        /// <param name="scale">ズーム率</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool SetZoom(float scale)
        {
            // The preference is written only when the base zoom change succeeds, and it stores the
            // requested scale rather than reading DocScale back.
            bool ret = base.SetZoom(scale);
            if (ret)
            {
                ret = Common.Preference.SetPreferenceValue("Designer:ProjectSheet:Zoom", scale);
            }
            return ret;
        }


        #region for DesignerSyncCommand
        /// <summary>
        /// Routes a sheet property command by its exact string name to the matching handler. Any
        /// other command goes to the base view.
        /// </summary>
        public override bool SetObjectInfo(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (cmd == "designer_device_label")
            {
                return SetObjectInfoForDeviceLabel(key, vals);
            }
            else if (cmd == "designer_device_unitid")
            {
                return SetObjectInfoForDeviceUnitID(key, vals);
            }
            else if (cmd == "designer_device_dcp_config")
            {
                return SetObjectInfoForDeviceDCPConfig(key, vals);
            }
            else if (cmd == "designer_speaker_label")
            {
                return SetObjectInfoForSpeakerLabel(key, vals);
            }
            else if (cmd == "designer_speaker_model")
            {
                return SetObjectInfoForSpeakerModel(key, vals);
            }
            else if (cmd == "designer_dante_device_label")
            {
                return SetObjectInfoForDanteDeviceLabel(key, vals);
            }
            else if (cmd == "designer_dante_device_form")
            {
                return SetObjectInfoForDanteDeviceForm(key, vals);
            }
            else if (cmd == "designer_udgroup_label")
            {
                return SetObjectInfoForUserDefinedGroupLabel(key, vals);
            }
            else
            {
                return base.SetObjectInfo(cmd, key, vals);
            }
        }

        protected bool SetObjectInfoForDeviceLabel(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Requires object_uniq_id in key and a dev_label in the first vals entry. Entries
            // after the first are ignored.
            if (!key.ContainsKey("object_uniq_id"))
            {
                return false;
            }

            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, object> val = vals[0];
            if (!val.ContainsKey("dev_label"))
            {
                return false;
            }

            bool ret = false;

            List<Dictionary<string, object>> setting_list = new List<Dictionary<string, object>>();
            string uniqueId = key["object_uniq_id"].ToString();
            // Each selected DeviceNode gets its own entry. When its TopLabel has a positive
            // Maximum, the label is passed through LabelMaker.GetByteLabel with that limit;
            // otherwise it is used as given. For example, two selected nodes and dev_label X give
            // two entries, each with its own dev_uniq_id and a possibly shortened X.
            foreach (var obj in this.Selection)
            {
                var dev = obj as DeviceNode;
                if (dev != null)
                {
                    string label = val["dev_label"].ToString();
                    if (0 < dev.TopLabel.Maximum)
                    {
                        label = LabelMaker.GetByteLabel(label, dev.TopLabel.Maximum);
                    }
                    var setVal = new Dictionary<string, object>();
                    setVal.Add("dev_uniq_id", dev.DeviceUID);
                    setVal.Add("dev_label", label);
                    setting_list.Add(setVal);
                }
            }

            // The labels are not applied here. A seqcmd_devices_set_for_label request, carrying
            // this sheet's id and this view and using a new GUID, hands the list to the sequencer,
            // and nothing is sent when no DeviceNode is selected.
            if (0 < setting_list.Count)
            {
                Dictionary<string, object> setKey = new Dictionary<string, object>();
                setKey.Add("sheet_uniq_id", this.UniqueID);
                setKey.Add("view", this);


                Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_devices_set_for_label", setKey, setting_list, this);
            }

            return ret;
        }

        protected bool SetObjectInfoForDeviceUnitID(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            // Only the first vals entry is read, and its dev_unit_id is forwarded as the object it
            // is, without parsing.
            Dictionary<string, object> val = vals[0];
            if (!val.ContainsKey("dev_unit_id"))
            {
                return false;
            }

            bool ret = false;

            List<Dictionary<string, object>> setting_list = new List<Dictionary<string, object>>();
            // The target is the primary selection taken as a DeviceNode, not a device named in
            // key.
            var device = this.Selection.Primary as DeviceNode;            

            var setVal = new Dictionary<string, object>();
            setVal.Add("dev_uniq_id", device.DeviceUID);
            setVal.Add("dev_unit_id", val["dev_unit_id"]);
            setting_list.Add(setVal);

            if (0 < setting_list.Count)
            {
                Dictionary<string, object> setKey = new Dictionary<string, object>();
                setKey.Add("sheet_uniq_id", this.UniqueID);
                setKey.Add("view", this);

                // The single entry goes to the sequencer as seqcmd_devices_set_for_unitid, with
                // this sheet's id and this view in the key.
                Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_devices_set_for_unitid", setKey, setting_list, this);
            }

            return ret;
        }

        protected bool SetObjectInfoForDeviceDCPConfig(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            // The device here comes from key's dev_uniq_id rather than from the selection, and an
            // empty id returns false before any request is made.
            if (!key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }

            string objUID = key["dev_uniq_id"].ToString();
            if (objUID == string.Empty)
            {
                return false;
            }

            // The whole vals list becomes that one device's dev_dcp_config_list, so the request
            // carries a single entry however many config items there are.
            var setVal = new Dictionary<string, object>();
            setVal.Add("dev_uniq_id", objUID);
            setVal.Add("dev_dcp_config_list", vals);

            // Unlike the label and unit id requests, this key carries only the view, with no
            // sheet_uniq_id. The method returns true once the request has been handed to the
            // sequencer.
            Dictionary<string, object> setKey = new Dictionary<string, object>();
            setKey.Add("view", this);
            Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_devices_set_for_dcp_config", setKey, new List<Dictionary<string, object>>() { setVal }, this);

            return true;
        }
        #endregion for DesignerSyncCommand
    }
}
