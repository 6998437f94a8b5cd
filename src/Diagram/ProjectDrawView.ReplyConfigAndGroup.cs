/*
 * Handles connector replies for four edits on a project sheet: setting device DCP configurations,
 * adding YDIF virtual devices, packing objects into a user-defined group, and unpacking such a
 * group. Each reply method first rejects null input and failing result codes, then separates
 * undo/redo replays (key holds NOTIFY_KEY.UNDOREDO) from fresh replies. Fresh replies change the
 * Go document between StartTransaction and FinishTransaction, raise Document.RaiseChanged with old
 * and new data for the undo history, and push results outward through ConnectorInterface and
 * ViewManager. The add and pack replies store each created object under an "obj" entry of its
 * reply record, and the unpack reply reads its group from that same key.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Northwoods.Go;

using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    internal partial class ProjectDrawView : DesignerDrawView
    {
        /// <summary>
        /// Applies the DCP config list from each reply record to the device with the matching
        /// DEV_UNIQ_ID and returns true only when every record was applied. On a fresh reply, the
        /// first bad record (missing keys, empty GUID, unknown device, failed get or set) stops the
        /// loop and aborts the transaction. Nothing is then recorded or notified.
        /// </summary>
        public bool ReplySetDeviceDCPConfig(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            if(key == null || vals == null) {
                return false;
            }

            if(resultCode != (uint)CONNECTOR_STATUS.SC_RESULT_SUCCESS) {
                return false;
            }

            // An undo/redo replay changes no node here; it only forwards the configs to the
            // connector and the DCP editor view. Unlike the fresh path, it indexes DEV_UNIQ_ID and
            // DEV_DCP_CONFIG_LIST directly, so every record must carry both keys.
            if(key.ContainsKey(NOTIFY_KEY.UNDOREDO)) {
                List<Dictionary<string, object>> notifyKeyVals = new List<Dictionary<string, object>>();
                Dictionary<string, object> notifyKey = new Dictionary<string, object>();
                foreach(Dictionary<string, object> val in vals) {
                    string devGUID = val[CDP_DEVICE.DEV_UNIQ_ID].ToString();
                    List<Dictionary<string, object>> dcpConfigList = val[CDP_DEVICE.DEV_DCP_CONFIG_LIST] as List<Dictionary<string, object>>;

                    // Only the primary selected node is told through the connector, matched by
                    // DeviceUID. Records for other devices skip straight to the editor-view
                    // update.
                    DeviceNode node = Selection.Primary as DeviceNode;
                    if(node != null && node.DeviceUID == devGUID) {
                        Dictionary<string, object> notifyVal = new Dictionary<string, object>();
                        notifyVal.Add(CDP_DEVICE.DEV_DCP_CONFIG_LIST, dcpConfigList);
                        notifyKeyVals.Add(notifyVal);

                        // GetNotifyKey fills notifyKey by reference, and the connector is notified
                        // only when it reports success.
                        if(node.GetNotifyKey(ref notifyKey)) {
                            ConnectorInterface.notify(REQUEST_CMD.DESIGNER_NOTIFY_SET_DEVICE_DCP_CONFIG, notifyKey, notifyKeyVals);
                        }
                    }

                    // Every record, selected or not, refreshes the DCP component view, using the
                    // device GUID as the sheet id.
                    Dictionary<string, object> sheetKey = new Dictionary<string, object>();
                    sheetKey.Add(CDP_SHEET.SHEET_UNIQ_ID, devGUID);
                    ViewManager.ViewManager.SetDMEDCPComponents(sheetKey, dcpConfigList);
                }
                return true;
            }

            // The fresh path needs a ProjectDocument to look nodes up by GUID. Any other document
            // type returns false before a transaction is opened.
            ProjectDocument projDoc = Document as ProjectDocument;
            if(projDoc == null) {
                return false;
            }

            // result stays true until a record fails. The loop breaks on the first failure, so
            // later records are never examined.
            bool result = true;

            List<Dictionary<string, object>> newKeyVals = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> oldKeyVals = new List<Dictionary<string, object>>();
            List<DeviceNode> notifyNodes = new List<DeviceNode>();

            // undo-redo data 설정
            Dictionary<string, object> undoRedoKey = new Dictionary<string, object>();
            // The same key, naming this sheet by UniqueID, goes into both the undo and the redo
            // payload.
            undoRedoKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);

            // The transaction is opened before any node is modified, so a failure part way through
            // can still be aborted as a whole.
            StartTransaction();
            foreach(Dictionary<string, object> val in vals) {
                if(!val.ContainsKey(CDP_DEVICE.DEV_UNIQ_ID) || !val.ContainsKey(CDP_DEVICE.DEV_DCP_CONFIG_LIST)) {
                    result = false;
                    break;
                }

                string devGUID = val[CDP_DEVICE.DEV_UNIQ_ID].ToString();
                List<Dictionary<string, object>> newDcpConfigs = val[CDP_DEVICE.DEV_DCP_CONFIG_LIST] as List<Dictionary<string, object>>;

                // A value that is not a List<Dictionary<string, object>> turns into null through
                // the as-cast and fails the record, just like an empty GUID.
                if(devGUID == string.Empty || newDcpConfigs == null) {
                    result = false;
                    break;
                }

                DeviceNode node = projDoc.GetDeviceNode(devGUID);
                if(node == null) {
                    result = false;
                    break;
                }

                List<Dictionary<string, object>> oldDcpConfigs = new List<Dictionary<string, object>>();
                // The current config is read before it is overwritten, so the undo payload can
                // restore it.
                if(!node.GetDeviceDCPConfig(ref oldDcpConfigs)) {
                    result = false;
                    break;
                }

                // 장치의 dcp config 설정
                if(!node.SetDeviceDCPConfig(newDcpConfigs, this)) {
                    result = false;
                    break;
                }

                // newKeyVals, oldKeyVals and notifyNodes are appended together, and only after the
                // set succeeded. Index i therefore names the same device in all three lists, which
                // the notification loop below relies on.
                Dictionary<string, object> newKeyVal = new Dictionary<string, object>();
                newKeyVal.Add(CDP_DEVICE.DEV_UNIQ_ID, devGUID);
                newKeyVal.Add(CDP_DEVICE.DEV_DCP_CONFIG_LIST, newDcpConfigs);
                newKeyVals.Add(newKeyVal);

                Dictionary<string, object> oldKeyVal = new Dictionary<string, object>();
                oldKeyVal.Add(CDP_DEVICE.DEV_UNIQ_ID, devGUID);
                oldKeyVal.Add(CDP_DEVICE.DEV_DCP_CONFIG_LIST, oldDcpConfigs);
                oldKeyVals.Add(oldKeyVal);
                notifyNodes.Add(node);
            }

            // undo-redo 이력에 기록등록
            if(result) {
                Dictionary<string, object> undoRedoVal = new Dictionary<string, object>();
                undoRedoVal.Add(DesignerDocument.UNDO_DATA_KEY, undoRedoKey);
                undoRedoVal.Add(DesignerDocument.UNDO_DATA_VALS, newKeyVals);
                Dictionary<string, object> undoRedoData = new Dictionary<string, object>();
                undoRedoData.Add(DesignerDocument.UNDO_DATA_KEY, undoRedoKey);
                undoRedoData.Add(DesignerDocument.UNDO_DATA_VALS, oldKeyVals);
                // The old configs travel as the event's old value and the new configs as its new
                // value, under the same sheet key. For devices A and B, oldKeyVals is [A old, B
                // old] and newKeyVals is [A new, B new].
                Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_SET_DEVICE_DCP_CONFIG, (int)NOTIFY_ID.SC_NOTIFY_SET_DEVICE_DCP_CONFIG, this, 0, undoRedoData, RectangleF.Empty, 0, undoRedoVal, RectangleF.Empty);
            }

            if(result) {
                // The transaction is finished before any outside notification, so listeners only
                // hear about committed changes.
                FinishTransaction("set device dcp config");

                for(int i = 0; i < notifyNodes.Count; i++) {
                    DeviceNode node = notifyNodes[i];
                    // GUID and config are read back from newKeyVals[i], which lines up with
                    // notifyNodes[i].
                    string devGUID = newKeyVals[i][CDP_DEVICE.DEV_UNIQ_ID].ToString();
                    List<Dictionary<string, object>> newDcpConfigs = newKeyVals[i][CDP_DEVICE.DEV_DCP_CONFIG_LIST] as List<Dictionary<string, object>>;

                    // connect에 notify
                    if(Selection.Primary == node) {
                        List<Dictionary<string, object>> notifyVals = new List<Dictionary<string, object>>();
                        Dictionary<string, object> notifyKeyVal = new Dictionary<string, object>();
                        notifyKeyVal.Add(CDP_DEVICE.DEV_DCP_CONFIG_LIST, newDcpConfigs);
                        notifyVals.Add(notifyKeyVal);

                        Dictionary<string, object> notifyKey = new Dictionary<string, object>();
                        if(node.GetNotifyKey(ref notifyKey)) {
                            ConnectorInterface.notify(REQUEST_CMD.DESIGNER_NOTIFY_SET_DEVICE_DCP_CONFIG, notifyKey, notifyVals);
                        }
                    }

                    // dcp param editor view에 notify
                    Dictionary<string, object> sheetKey = new Dictionary<string, object>();
                    sheetKey.Add(CDP_SHEET.SHEET_UNIQ_ID, devGUID);
                    ViewManager.ViewManager.SetDMEDCPComponents(sheetKey, newDcpConfigs);


                    Dictionary<string, object> subKey = new Dictionary<string, object>();
                    subKey.Add("deviceGUID", devGUID);
                    // For every applied device, a fresh request id is generated and the device's
                    // actual DCP configuration is requested, with empty vals.
                    ConnectorInterface.request(UuidMaker.NewUuidString(), REQUEST_CMD.GETDATA_DCP_REAL_CONFIG, subKey, new List<Dictionary<string, object>>());
                }

                // The loop walks the original vals rather than notifyNodes. On this path every
                // record has already passed the key checks, so each applied device gets
                // registered.
                foreach(Dictionary<string, object> val in vals) {
                    if(val.ContainsKey(CDP_DEVICE.DEV_UNIQ_ID)) {
                        string devGUID = val[CDP_DEVICE.DEV_UNIQ_ID].ToString();
                        projDoc.RegistDeviceDCPEdit(devGUID);
                    }
                }
            }
            else {
                // On failure, no undo entry is raised and no notification is sent.
                AbortTransaction();
            }

            return result;
        }

        /// <summary>
        /// Builds DeviceNodes from the virtual-device records of a reply and places them on the
        /// sheet or in a parent group. It chains their YDIF ports into a line or ring, selects
        /// them, and answers the connector. It returns false only for null input or a failing
        /// result code.
        /// </summary>
        public bool ReplyAddYDIFDevices(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            if(vals == null || key == null) {
                return false;
            }

            // sendReply answers only when the key carries REPLY_CMD equal to
            // VIEWCMD_ADD_RESTORE_DEVICE. reqUID falls back to an empty string when absent. Both
            // callers pass key as k, so using the outer key in the reply gives the same
            // dictionary. The helper returns true whatever happens.
            System.Func<uint, Dictionary<string, object>, List<Dictionary<string, object>>, int, bool> sendReply = delegate (uint rc, Dictionary<string, object> k, List<Dictionary<string, object>> val, int progress) {
                if(k.ContainsKey(NOTIFY_KEY.REPLY_CMD)) {
                    string replyCmd = k[NOTIFY_KEY.REPLY_CMD].ToString();
                    string reqUID = string.Empty;
                    if(k.ContainsKey("reqUID")) {
                        reqUID = k["reqUID"].ToString();
                    }
                    if(replyCmd == REQUEST_CMD.VIEWCMD_ADD_RESTORE_DEVICE) {
                        ConnectorInterface.reply(reqUID, replyCmd, key, val, rc, progress);
                    }
                }
                return true;
            };

            // A failing result is still passed back to the requester, with progress 0, before
            // returning false.
            if(resultCode != (uint)CONNECTOR_STATUS.SC_RESULT_SUCCESS) {
                sendReply(resultCode, key, vals, 0);
                return false;
            }

            // An undo/redo replay returns true without touching the document or sending any reply.
            if(key.ContainsKey(NOTIFY_KEY.UNDOREDO)) {
                return true;
            }

            // An empty vals list opens no transaction, sends no reply, and returns true.
            if(0 < vals.Count) {
                // rollbackInfo keeps every created object in creation order. It later drives link
                // chaining and the final selection.
                GoCollection rollbackInfo = new GoCollection();

                StartTransaction();

                // parentGroup is replaced by any record that carries PARENT_OBJ and then stays set
                // for the following records. Records handled before it was first set were already
                // added to the document directly.
                DeviceGroup parentGroup = null;
                GoCollection newCollection = new GoCollection();
                List<Dictionary<string, object>> devices = null;
                bool isWordClockReader = false;
                // The YDIF mode and word-clock flag keep these defaults unless the first reply
                // entry supplies them.
                string ydifMode = DESIGNER_TYPE_DEFINE.TOPDEF_YDIF_MODE_DISTRIBUTION;
                for(int i = 0; i < vals.Count; i++) {
                    Dictionary<string, object> val = vals[i];
                    // Records without an object DB key or a cursor point are skipped silently and
                    // create nothing.
                    if(val == null || !val.ContainsKey(CDP_CATEGORY.OBJECT_DB_KEY) || !val.ContainsKey(CDP_OBJECT.CURSOR_POINT)) {
                        continue;
                    }
                    string objDBKey = val[CDP_CATEGORY.OBJECT_DB_KEY].ToString();

                    string objType = "";
                    if(val.ContainsKey(CDP_OBJECT.OBJECT_TYPE)) {
                        objType = val[CDP_OBJECT.OBJECT_TYPE].ToString();
                    }
                    PointF pt = new PointF();
                    // The cursor point arrives as a string and is parsed into pt. pt is later
                    // snapped through FindPoint.
                    pt = DesignerPoint.SimpleStringParse(pt, val[CDP_OBJECT.CURSOR_POINT].ToString());

                    if(val.ContainsKey(CDP_DEVICE.PARENT_OBJ)) {
                        parentGroup = val[CDP_DEVICE.PARENT_OBJ] as DeviceGroup;
                    }

                    GoObject obj = null;

                    // Only VIRTUAL_DEVICE records create an object. Any other type leaves obj
                    // null, so the record is ignored below.
                    if(objType == OBJECT_TYPE.VIRTUAL_DEVICE) {
                        // 가상 장치 생성
                        if(!val.ContainsKey(CDP_DEVICE.DEV_MODEL) ||
                            !val.ContainsKey(CDP_DEVICE.DEV_UNIQ_ID) ||
                            !val.ContainsKey(CDP_DEVICE.DEV_UNIT_ID) ||
                            !val.ContainsKey(CDP_DEVICE.DEV_LABEL) ||
                            !val.ContainsKey("dev_ydif_mode") ||
                            !val.ContainsKey("dev_wordclock_reader") ||
                            !val.ContainsKey(CDP_SHEET.SHEET_UNIQ_ID) ||
                            val[CDP_SHEET.SHEET_UNIQ_ID].ToString() != UniqueID) {
                            // A record is skipped unless it names this sheet by UniqueID and has
                            // the model, GUID, unit, label, mode and word-clock fields.
                            continue;
                        }

                        string devGUID = val[CDP_DEVICE.DEV_UNIQ_ID].ToString();
                        int devUnitIndex = 0;
                        // A unit id that does not parse leaves devUnitIndex at 0.
                        int.TryParse(val[CDP_DEVICE.DEV_UNIT_ID].ToString(), out devUnitIndex);
                        string devLabel = val[CDP_DEVICE.DEV_LABEL].ToString();
                        string devModel = val[CDP_DEVICE.DEV_MODEL].ToString();

                        // The mode and flag come only from index 0. If vals[0] was skipped
                        // earlier, no later record sets them and the defaults stay, for example
                        // distribution mode with isWordClockReader false.
                        if (i == 0) {
                            bool.TryParse(val[CDP_DEVICE.DEV_WORDCLOCK_READER].ToString(), out isWordClockReader);
                            ydifMode = val[CDP_DEVICE.DEV_YDIF_MODE].ToString();
                        }

                        // The full device list is fetched from the connector lazily, on the first
                        // virtual device, and reused for every later record.
                        if (devices == null) {
                            devices = new List<Dictionary<string, object>>();
                            ConnectorInterface.get(REQUEST_CMD.SC_CMD_DEV, new Dictionary<string, object>(), ref devices);
                        }

                        // If no device detail matches the GUID, val stays the reply entry, and
                        // status and alert are read from it.
                        foreach (Dictionary<string, object> deviceDetail in devices) {
                            if (deviceDetail.ContainsKey(CDP_DEVICE.DEV_UNIQ_ID) && (deviceDetail[CDP_DEVICE.DEV_UNIQ_ID].ToString() == devGUID))
                            {
                                // From here on, val refers to the matching record from the device
                                // list. Status and alert below use that record instead of the
                                // reply entry.
                                val = deviceDetail;
                                break;
                            }
                        }

                        // The node is built and initialized with its GUID before status and alert
                        // are applied.
                        DeviceNode deviceNode = new DeviceNode(devGUID, devUnitIndex, devModel, devLabel);

                        deviceNode.Initialize(devGUID);
                        deviceNode.SetDeviceStatus(val);
                        deviceNode.SetDeviceAlert(val);

                        obj = deviceNode;
                    }

                    // Top-level nodes are added to the document and laid out one at a time. Nodes
                    // bound for a parent group are only positioned here and collected for a single
                    // insert afterwards.
                    if(obj != null) {
                        if(parentGroup == null) {
                            obj.Location = FindPoint(pt);
                            Document.Add(obj);
                            LayoutUpdateForAddObject(obj);
                        }
                        else {
                            obj.Location = FindPoint(pt);
                            newCollection.Add(obj);
                        }

                        rollbackInfo.Add(obj);

                        // vals[i] is used instead of val because val may now point at the
                        // device-list record. This keeps "obj" on the reply entry that goes into
                        // the undo data and the reply.
                        vals[i].Add("obj", obj);
                    }
                }

                // Grouped nodes go into the parent group in one AddInObjects call and are laid out
                // only after they are in it.
                if(parentGroup != null && 0 < newCollection.Count) {
                    parentGroup.AddInObjects(newCollection, this);

                    foreach(GoObject newObj in newCollection) {
                        LayoutUpdateForAddObject(newObj);
                    }
                }

                // undo-redo 이력저장을 위해 이벤트 발생
                Dictionary<string, object> undoRedoData = new Dictionary<string, object>();
                undoRedoData.Add(DesignerDocument.UNDO_DATA_KEY, key);
                undoRedoData.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                // The add-object event carries the key and the vals, whose records now hold "obj",
                // as its new value, with no old value.
                Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_ADD_OBJECT, (int)NOTIFY_ID.SC_NOTIFY_ADD_OBJECT, this, 0, null, RectangleF.Empty, 0, undoRedoData, RectangleF.Empty);

                // Every selected DeviceNode refreshes its status before the selection is replaced.
                foreach(GoObject selectedObj in Selection) {
                    DeviceNode selectedNode = selectedObj as DeviceNode;
                    if(selectedNode != null) {
                        selectedNode.UpdateStatus();
                    }
                }

                // Consecutive new nodes are linked from output YDIF port to input YDIF port. For
                // nodes A, B and C this gives A→B and B→C, leaving firstNode A and prevNode C. A
                // link is skipped when either port is missing.
                DeviceNode firstNode = null;
                DeviceNode prevNode = null;
                foreach(GoObject obj in rollbackInfo) {
                    DeviceNode newNode = obj as DeviceNode;
                    if(newNode != null) {
                        if(firstNode == null) {
                            firstNode = newNode;
                        }

                        if(prevNode != null) {
                            ProjectPort port1 = prevNode.GetOutputYDIFPort();
                            ProjectPort port2 = newNode.GetInputYDIFPort();

                            if (port1 != null && port2 != null) {
                                CreateLink(port1, port2);
                            }
                        }
                        prevNode = newNode;
                    }
                }

                // The ring is closed only when at least two nodes were created. With one node
                // firstNode equals prevNode, and with none both are null. In cascade mode, or when
                // the device is not a word-clock reader, C is linked back to A.
                if (firstNode != prevNode) {
                    // cascade 모드이거나 word clock reader가 아니면 마지막 장치와 첫 장치를 연결
                    if (ydifMode == DESIGNER_TYPE_DEFINE.TOPDEF_YDIF_MODE_CASCADE || !isWordClockReader) {
                        ProjectPort port1 = prevNode.GetOutputYDIFPort();
                        ProjectPort port2 = firstNode.GetInputYDIFPort();

                        if (port1 != null && port2 != null) {
                            CreateLink(port1, port2);
                        }
                    }
                }

                // Links are created before the transaction is finished, so they belong to the same
                // transaction as the new nodes.
                FinishTransaction("add ydif devices");

                Focus();
                // The view takes focus and the newly created nodes become the selection.
                SelectObject(rollbackInfo, false);

                // The success reply carries progress 100 and the vals, now annotated with "obj".
                sendReply((uint)CONNECTOR_STATUS.SC_RESULT_SUCCESS, key, vals, 100);
            }

            return true;
        }

        /// <summary>
        /// For each user-defined-group record holding an "objs" collection, creates a DeviceGroup
        /// and places its icon at the members' top-left corner. The group goes into the members'
        /// parent or the top layer, and then the members move into it. The old and new directory
        /// path of every moved node is recorded for the topology save and the undo history. Replays
        /// do nothing and return true.
        /// </summary>
        public bool ReplyPackUserDefinedGroup(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            if(key == null) {
                return false;
            }

            if(vals == null) {
                return false;
            }

            if(resultCode != (uint)CONNECTOR_STATUS.SC_RESULT_SUCCESS) {
                return false;
            }

            if(!(ViewManager is ProjectViewManager)) {
                return false;
            }

            // 이력 데이터가 아니면
            if(!key.ContainsKey(NOTIFY_KEY.UNDOREDO)) {
                // newKyes and rollbackKeys are filled in lockstep, one pair per captured node.
                // Each pair holds the same sheet, type and ID. The new key has the path after the
                // move, and the rollback key has the path before it.
                List<Dictionary<string, object>> newKyes = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> rollbackKeys = new List<Dictionary<string, object>>();

                GoCollection rollbackInfo = new GoCollection();

                StartTransaction();

                DeviceGroup parentGroup = null;
                for(int i = 0; i < vals.Count; i++) {
                    Dictionary<string, object> val = vals[i];
                    // Only records that carry both a type and an "objs" collection are considered.
                    if(val.ContainsKey(CDP_OBJECT.OBJECT_TYPE) && val.ContainsKey("objs")) {
                        string objType = val[CDP_OBJECT.OBJECT_TYPE].ToString();
                        GoCollection collection = val["objs"] as GoCollection;

                        if(parentGroup == null) {
                            // The parent is taken from the first member of the first record with a
                            // non-empty collection, and every later record reuses it. An empty
                            // collection leaves it null so the next record can try.
                            parentGroup = 0 < collection.Count ? collection.First.Parent as DeviceGroup : null;
                        }

                        DeviceGroup newUdGroup = null;
                        // Only USER_DEFINED_GROUP records create a group. Other types leave
                        // newUdGroup null and the record changes nothing.
                        if (objType == OBJECT_TYPE.USER_DEFINED_GROUP)
                        {
                            if (!val.ContainsKey(CDP_OBJECT.UDGROUP_UNIQ_ID) ||
                           !val.ContainsKey(CDP_OBJECT.UDGROUP_LABLE) ||
                           !val.ContainsKey(CDP_SHEET.SHEET_UNIQ_ID) ||
                           val[CDP_SHEET.SHEET_UNIQ_ID].ToString() != UniqueID)
                            {
                                // Records that lack the group id or label, or that belong to
                                // another sheet, are skipped.
                                continue;
                            }
                            string groupUID = val[CDP_OBJECT.UDGROUP_UNIQ_ID].ToString();
                            string groupLabel = val[CDP_OBJECT.UDGROUP_LABLE].ToString();

                            newUdGroup = new DeviceGroup(groupUID, groupLabel);
                            if(newUdGroup != null) {
                                newUdGroup.Initialize(groupUID);
                            }
                        }

                        if(newUdGroup != null) {
                            // Directory paths are captured here, before anything moves, to serve
                            // as rollback values. For a member that is a DeviceGroup, its
                            // DeviceNodes, ExternalSpeakerNodes and DeviceGroups returned by
                            // GetTypeMatchObjects are captured too, and then the group itself.
                            // Only members that are both GoNode and IDesignerObject count.
                            Dictionary<GoNode, string> collectNodes = new Dictionary<GoNode, string>();

                            foreach(GoObject obj in collection) {
                                GoNode node = obj as GoNode;
                                if(node != null) {
                                    IDesignerObject designerObj = obj as IDesignerObject;
                                    if(designerObj != null) {
                                        if(obj is DeviceGroup) {
                                            DeviceGroup group = obj as DeviceGroup;
                                            foreach(DeviceNode deviceNode in group.GetTypeMatchObjects(group, typeof(DeviceNode))) {
                                                collectNodes.Add(deviceNode, deviceNode.DirectoryPath);
                                            }

                                            foreach(ExternalSpeakerNode extSpeakerNode in group.GetTypeMatchObjects(group, typeof(ExternalSpeakerNode))) {
                                                collectNodes.Add(extSpeakerNode, extSpeakerNode.DirectoryPath);
                                            }

                                            foreach(DeviceGroup udGroup in group.GetTypeMatchObjects(group, typeof(DeviceGroup))) {
                                                collectNodes.Add(udGroup, udGroup.DirectoryPath);
                                            }
                                        }

                                        collectNodes.Add(node, designerObj.DirectoryPath);
                                    }
                                }
                            }

                            // The icon corner is the minimum X and the minimum Y of the members,
                            // taken independently. Members at (100,40) and (60,80) give (60,40).
                            PointF rectPt = PointF.Empty;
                            foreach(GoObject obj in collection) {
                                if(obj is IDesignerObject) {
                                    if(rectPt.IsEmpty) {
                                        rectPt = obj.Location;
                                    }
                                    else {
                                        if(obj.Location.X < rectPt.X) {
                                            rectPt.X = obj.Location.X;
                                        }
                                        if(obj.Location.Y < rectPt.Y) {
                                            rectPt.Y = obj.Location.Y;
                                        }
                                    }
                                }
                            }
                            // The group icon is one grid cell in size and sits at that corner.
                            newUdGroup.Icon.Size = DNVAL.SHEET_GRID_SIZE;
                            newUdGroup.Icon.Location = rectPt;

                            // The new group goes where the members currently live. That is either
                            // inside the shared parent group or in the default layer directly
                            // after the first member in z-order.
                            if(parentGroup != null) {
                                GoCollection udCollection = new GoCollection();
                                udCollection.Add(newUdGroup);
                                parentGroup.AddInObjects(udCollection, this);
                            }
                            else {
                                Document.Add(newUdGroup);
                                if(0 < collection.Count) {
                                    Document.DefaultLayer.MoveAfter(collection.First, newUdGroup);
                                }
                            }

                            // Members are moved in only after the group is placed. From this point
                            // their DirectoryPath includes the new group, which the new keys below
                            // read.
                            newUdGroup.AddInObjects(collection, this);

                            rollbackInfo.Add(newUdGroup);

                            // Storing the group under "obj" lets a later unpack reply find it from
                            // its record.
                            val.Add("obj", newUdGroup);

                            // The new key uses the current path and the rollback key the captured
                            // one. ExternalSpeakerNode and DanteDeviceNode are both recorded as
                            // EXTERNAL_DEVICE with EXT_DEV_UNIQ_ID. A node of any other type
                            // yields empty keys, which are dropped.
                            foreach(KeyValuePair<GoNode, string> pair in collectNodes) {
                                Dictionary<string, object> newKey = new Dictionary<string, object>();
                                Dictionary<string, object> rollbackKey = new Dictionary<string, object>();
                                if(pair.Key is DeviceNode) {
                                    DeviceNode targetObj = pair.Key as DeviceNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, targetObj.DirectoryPath);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, pair.Value);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.VIRTUAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.VIRTUAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(pair.Key is ExternalSpeakerNode) {
                                    ExternalSpeakerNode targetObj = pair.Key as ExternalSpeakerNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, targetObj.DirectoryPath);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, pair.Value);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(pair.Key is DanteDeviceNode) {
                                    DanteDeviceNode targetObj = pair.Key as DanteDeviceNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, targetObj.DirectoryPath);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, pair.Value);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(pair.Key is DeviceGroup) {
                                    DeviceGroup targetObj = pair.Key as DeviceGroup;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, targetObj.DirectoryPath);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, pair.Value);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.USER_DEFINED_GROUP);
                                    newKey.Add(CDP_OBJECT.UDGROUP_UNIQ_ID, targetObj.GroupUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.USER_DEFINED_GROUP);
                                    rollbackKey.Add(CDP_OBJECT.UDGROUP_UNIQ_ID, targetObj.GroupUID);
                                }

                                if (0 < newKey.Count) { newKyes.Add(newKey); }
                                if (0 < rollbackKey.Count) { rollbackKeys.Add(rollbackKey); }
                            }
                        }
                    }
                }

                // save topology
                if(0 < newKyes.Count) {
                    // The new hierarchy is saved to the connector as object-class records with an
                    // empty key.
                    ConnectorInterface.set(REQUEST_CMD.SC_CMD_OBJECT_CLASS, new Dictionary<string, object>(), newKyes);
                }

                // The add-object event is raised whenever vals is non-empty, even if every record
                // was skipped.
                if(0 < vals.Count) {
                    // undo-redo 이력저장을 위해 이벤트 발생하기.
                    Dictionary<string, object> undoRedoData = new Dictionary<string, object>();
                    undoRedoData.Add(DesignerDocument.UNDO_DATA_KEY, key);
                    undoRedoData.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                    Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_ADD_OBJECT, (int)NOTIFY_ID.SC_NOTIFY_ADD_OBJECT, this, 0, null, RectangleF.Empty, 0, undoRedoData, RectangleF.Empty);
                }

                // The rank change event carries the rollback paths as its old value and the new
                // paths as its new value. Since the two lists grow together, both counts are
                // equal.
                if(0 < newKyes.Count && 0 < rollbackKeys.Count) {
                    Dictionary<string, object> creatingObject = new Dictionary<string, object>();
                    creatingObject.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    creatingObject.Add(DesignerDocument.UNDO_DATA_VALS, newKyes);

                    Dictionary<string, object> rankObject = new Dictionary<string, object>();
                    rankObject.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    rankObject.Add(DesignerDocument.UNDO_DATA_VALS, rollbackKeys);
                    Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_CHANGE_OBJECT_RANK, (int)NOTIFY_ID.SC_NOTIFY_CHANGE_OBJECT_RANK, this, 0, rankObject, RectangleF.Empty, 0, creatingObject, RectangleF.Empty);
                }


                // After commit, the new groups become the selection.
                FinishTransaction("add object node");

                SelectObject(rollbackInfo, false);
            }
            return true;
        }

        /// <summary>
        /// For each record whose "obj" is a DeviceGroup, moves the group's direct members out to
        /// its parent and removes the group. The path of every designer object under it is
        /// rewritten by dropping the group's ID token. Replays do nothing and return true.
        /// </summary>
        public bool ReplyUnpackUserDefinedGroup(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            if(key == null) {
                return false;
            }

            if(vals == null) {
                return false;
            }

            if(resultCode != (uint)CONNECTOR_STATUS.SC_RESULT_SUCCESS) {
                return false;
            }

            if(!(ViewManager is ProjectViewManager)) {
                return false;
            }

            // 이력 데이터가 아니면
            if(!key.ContainsKey(NOTIFY_KEY.UNDOREDO)) {
                List<Dictionary<string, object>> doneVals = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> newKyes = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> rollbackKeys = new List<Dictionary<string, object>>();

                StartTransaction();

                // A record without "obj" still lands in doneVals. A record whose "obj" is not a
                // DeviceGroup is skipped and left out.
                for(int i = 0; i < vals.Count; i++) {
                    Dictionary<string, object> val = vals[i];
                    if(val.ContainsKey("obj")) {
                        DeviceGroup group = val["obj"] as DeviceGroup;
                        if(group == null) {
                            continue;
                        }

                        GoCollection rollbackInfo = new GoCollection();

                        // collection, from GetTypeMatchObjects, drives the path rewrites.
                        // udCollection holds only the group's direct IDesignerObject children, and
                        // those are the objects that are moved.
                        GoCollection collection = group.GetTypeMatchObjects(group, typeof(IDesignerObject));

                        GoCollection udCollection = new GoCollection();
                        foreach(GoObject obj in group as GoGroup) {
                            if(obj is IDesignerObject) {
                                udCollection.Add(obj);
                            }
                        }

                        foreach(GoObject obj in collection) {
                            if(obj is IDesignerObject) {
                                rollbackInfo.Add(obj);

                                string directoryPath = string.Empty;
                                string newDir = string.Empty;
                                if(obj is IDesignerObject) {
                                    directoryPath = (obj as IDesignerObject).DirectoryPath;
                                    // The path is split on the delimiter, with empty parts
                                    // dropped, every token equal to the group's GroupUID is
                                    // removed, and the rest is rejoined. Tokens [P, G, Q], with G
                                    // the group's ID, become P, delimiter, Q. An empty path stays
                                    // empty.
                                    string[] dirTokens = directoryPath.Split(new string[] { DNVAL.TOPO_PATH_DELIMITER }, System.StringSplitOptions.RemoveEmptyEntries);
                                    if(0 < dirTokens.Count()) {
                                        foreach(string token in dirTokens) {
                                            if(token != group.GroupUID) {
                                                if(newDir != string.Empty) {
                                                    newDir += DNVAL.TOPO_PATH_DELIMITER;
                                                }
                                                newDir += token;
                                            }
                                        }
                                    }
                                }

                                // Keys follow the pack reply's pattern, except that the new path
                                // here is computed rather than read after moving. An object of
                                // another type still gets sheet and path entries, just without a
                                // type or ID.
                                Dictionary<string, object> newKey = new Dictionary<string, object>();
                                Dictionary<string, object> rollbackKey = new Dictionary<string, object>();
                                if(obj is DeviceNode) {
                                    DeviceNode targetObj = obj as DeviceNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, newDir);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, directoryPath);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.VIRTUAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.VIRTUAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(obj is ExternalSpeakerNode) {
                                    ExternalSpeakerNode targetObj = obj as ExternalSpeakerNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, newDir);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, directoryPath);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(obj is DanteDeviceNode) {
                                    DanteDeviceNode targetObj = obj as DanteDeviceNode;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, newDir);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, directoryPath);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    newKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.EXTERNAL_DEVICE);
                                    rollbackKey.Add(CDP_DEVICE.EXT_DEV_UNIQ_ID, targetObj.DeviceUID);
                                }
                                else if(obj is DeviceGroup) {
                                    DeviceGroup targetObj = obj as DeviceGroup;
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, newDir);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, directoryPath);
                                    newKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.USER_DEFINED_GROUP);
                                    newKey.Add(CDP_OBJECT.UDGROUP_UNIQ_ID, targetObj.GroupUID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_TYPE, OBJECT_TYPE.USER_DEFINED_GROUP);
                                    rollbackKey.Add(CDP_OBJECT.UDGROUP_UNIQ_ID, targetObj.GroupUID);
                                }
                                else {
                                    newKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    newKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, newDir);
                                    rollbackKey.Add(CDP_SHEET.SHEET_UNIQ_ID, UniqueID);
                                    rollbackKey.Add(CDP_OBJECT.OBJECT_DIR_PATH, directoryPath);
                                }

                                if(0 < newKey.Count) { newKyes.Add(newKey); }
                                if(0 < rollbackKey.Count) { rollbackKeys.Add(rollbackKey); }
                            }
                        }

                        // Members go into the parent group if there is one. Otherwise they are
                        // added to the default layer and placed right after the group in their
                        // original order: members M1 and M2 end up as group, M1, M2.
                        if(0 < udCollection.Count) {
                            if((group as GoObject).Parent is DeviceGroup) {
                                ((group as GoObject).Parent as DeviceGroup).AddInObjects(udCollection, this);
                            }
                            else {
                                Document.DefaultLayer.AddCollection(udCollection, true);
                                GoObject insertPt = group;
                                foreach(GoObject obj in udCollection) {
                                    Document.DefaultLayer.MoveAfter(insertPt, obj);
                                    insertPt = obj;
                                }
                            }
                        }

                        // The group is removed only after its members have been moved out of it.
                        Document.Remove(group);
                    }
                    doneVals.Add(val);
                }

                // save topology
                if(0 < newKyes.Count) {
                    // The rewritten paths are saved to the connector in the same format as in the
                    // pack reply.
                    ConnectorInterface.set(REQUEST_CMD.SC_CMD_OBJECT_CLASS, new Dictionary<string, object>(), newKyes);
                }

                if(0 < doneVals.Count) {
                    // undo-redo 이력저장을 위해 이벤트 발생하기.
                    Dictionary<string, object> undoRedoData = new Dictionary<string, object>();
                    undoRedoData.Add(DesignerDocument.UNDO_DATA_KEY, key);
                    undoRedoData.Add(DesignerDocument.UNDO_DATA_VALS, doneVals);
                    // The remove-object event carries the handled records as its new value, with
                    // no old value.
                    Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_REMOVE_OBJECT, (int)NOTIFY_ID.SC_NOTIFY_REMOVE_OBJECT, this, 0, null, RectangleF.Empty, 0, undoRedoData, RectangleF.Empty);
                }

                if(0 < newKyes.Count && 0 < rollbackKeys.Count) {
                    Dictionary<string, object> newObject = new Dictionary<string, object>();
                    newObject.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    newObject.Add(DesignerDocument.UNDO_DATA_VALS, newKyes);

                    Dictionary<string, object> oldObject = new Dictionary<string, object>();
                    oldObject.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    oldObject.Add(DesignerDocument.UNDO_DATA_VALS, rollbackKeys);
                    
                    // As in the pack reply, the pre-unpack paths form the old value and the
                    // rewritten paths the new one.
                    Document.RaiseChanged((int)REQUEST_ID.SC_REQUEST_CHANGE_OBJECT_RANK, (int)NOTIFY_ID.SC_NOTIFY_CHANGE_OBJECT_RANK, this, 0, oldObject, RectangleF.Empty, 0, newObject, RectangleF.Empty);
                }

                FinishTransaction("del object node");

                // After commit the selection is reset by calling SelectObject with no arguments.
                SelectObject();
            }
            return true;
        }
    }
}
