/*
 * Turns palette drops and add requests on the project sheet into lists of property dictionaries,
 * one per object to place, and hands them to the sequencer, the connector or the tuning view
 * manager. ExecDropAddNetworkDevices works in one of two ways. A drop on empty space creates new
 * virtual devices laid out in columns. A drop onto a lost device node instead moves that node's
 * unit ID or IP settings onto the dropped device. GetAddObjectInfo sends each database key to a
 * builder for its type; each builder may open a selection dialog and appends entries, each with a
 * cursor point and an optional parent group, to a list shared by reference.
 * AddTuningZoneByDeviceFromSelection gathers output channels of the selected device nodes into one
 * zone, and every method reports failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Dialog.AddTuningZone;
using Designer.Sequence;
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// プロジェクトシート表示用ビュー
    /// </summary>
    partial class ProjectDrawView : DesignerDrawView
    {
        /// <summary>
        /// パレットから情報を受け取って追加処理
        /// </summary>
        /// <param name="infoList"></param>
        /// <param name="cursorPoint"></param>
        /// <returns></returns>
        private bool ExecDropAddNetworkDevices(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            // An empty drop list is rejected before any coordinate work, and no message is shown.
            if (infoList.Count == 0)
            {
                return false;
            }

            // The screen cursor is converted to client coordinates and then to document
            // coordinates, so it can be compared with node Bounds, which are in document space.
            PointF pt = ConvertViewToDoc(PointToClient(cursorPoint));
            DesignerDocument doc = Document as DesignerDocument;

            // Device nodes can only be searched in a DesignerDocument, so any other document type
            // ends the drop here.
            if (doc == null)
            {
                return false;
            }

            //既に配置されたデバイスを取得
            List<string> docUnitIDList = new List<string>();
            // docUnitIDList holds a "model/unitID" key for every device node already on the sheet,
            // used to reject duplicates. docNodeList holds only the nodes whose bounds contain the
            // drop point; whether it is empty decides between adding new devices and matching onto
            // a placed one.
            List<DeviceNode> docNodeList = new List<DeviceNode>();

            foreach (GoObject dTemp in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
            {
                DeviceNode dNode = dTemp as DeviceNode;

                if (dNode != null)
                {
                    //型名-ユニットID取得
                    docUnitIDList.Add(dNode.ModelName + "/" + dNode.UnitID);

                    //デバイスとカーソルの座標が重なるかチェック
                    if (dNode.Bounds.Contains(pt) == true)
                    {
                        // Several overlapping nodes can all be collected; the matching branch
                        // below uses the last one found.
                        docNodeList.Add(dNode);
                    }
                }
            }
            // ret stays true unless a sequencer or connector request replaces it, so a drop that
            // adds nothing and hits no duplicate still returns true.
            bool ret = true;

            if (docNodeList.Count == 0)
            {
                //新規に追加する場合
                bool errExist = false;
                // addValueList collects one record per accepted device; all of them go out in a
                // single sequencer request after the loop.
                List<Dictionary<string, object>> addValueList = new List<Dictionary<string, object>>();

                // addUnitIDList holds the keys accepted in this same drop, so when a batch has two
                // entries with the same model and unit ID, only the first is kept.
                List<string> addUnitIDList = new List<string>();
                // devInx counts only accepted entries, so skipped duplicates leave no gaps in the
                // layout.
                int devInx = 0;
                PointF baseDropPoint = PointF.Empty;
                foreach (Dictionary<string, object> info in infoList)
                {
                    Dictionary<string, object> addVal = info as Dictionary<string, object>;

                    if (addVal == null)
                    {
                        return false;
                    }

                    // Every entry must carry unique ID, unit ID and model; one missing key aborts
                    // the whole drop and throws away the records already built.
                    if (addVal.ContainsKey("dev_uniq_id") == false ||
                        addVal.ContainsKey("dev_unit_id") == false ||
                        addVal.ContainsKey("dev_model") == false)
                    {
                        return false;
                    }

                    string addUID = addVal["dev_uniq_id"].ToString();
                    string addUnitID = addVal["dev_unit_id"].ToString();
                    string addModel = addVal["dev_model"].ToString();

                    string addModelUnitID = addModel + "/" + addUnitID;
                    // A duplicate is skipped rather than aborting, and errExist records that a
                    // warning is due once the other devices have been submitted.
                    if (docUnitIDList.Contains(addModelUnitID) == true)
                    {
                        //シートに配置済みなら弾く
                        errExist = true;
                        continue;
                    }
                    else if (addUnitIDList.Contains(addModelUnitID) == true)
                    {
                        //フォルダから一括配置の場合に型名・ユニットＩＤチェックに引っかかったら弾く
                        errExist = true;
                        continue;
                    }

                    // The first device goes at the cursor, and each next one 5 grid heights lower.
                    // Every 20th starts a new column 11 grid widths to the right, back at the
                    // cursor's Y. With a 10 by 10 grid and cursor (100,50), index 1 lands at
                    // (100,100), index 19 at (100,1000) and index 20 at (210,50).
                    if (devInx == 0)
                    {
                        //カーソル位置にオブジェクト配置
                        baseDropPoint = pt;
                    }
                    else if (devInx % 20 == 0)
                    {
                        //20個配置した場合右方向へ配置位置を設定
                        baseDropPoint = new PointF((baseDropPoint.X + (int)DNVAL.SHEET_GRID_SIZE.Width * 11), pt.Y);
                    }
                    else
                    {
                        //左上から配置
                        baseDropPoint = new PointF(baseDropPoint.X, (baseDropPoint.Y + (int)DNVAL.SHEET_GRID_SIZE.Height * 5));
                    }

                    // The label defaults to the model name. It is replaced by the device's current
                    // label only when the connector lookup succeeds and returns at least one row.
                    string addLabel = addModel;
                    List<Dictionary<string, object>> sendValueList = new List<Dictionary<string, object>>();
                    Dictionary<string, object> dict_value = new Dictionary<string, object>();
                    dict_value.Add("dev_uniq_id", addUID);
                    sendValueList.Add(dict_value);
                    // The list passed by ref carries a request row holding only the unique ID. It
                    // is read back afterwards for the reply's dev_label.
                    if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref sendValueList) == true &&
                       0 < sendValueList.Count)
                    {
                        addLabel = sendValueList[0]["dev_label"].ToString();
                    }

                    string reply = string.Empty;

                    // The model's series name from the device descriptions forms the database key
                    // of the supported device type. If it is missing for any entry, the whole drop
                    // is aborted.
                    if (DevDescReaderInstance.instance().GetDevDescForSeries(ref reply, addModel) == false)
                    {
                        return false;
                    }

                    DBDevice supportedDev = DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey_Device + ":" + reply) as DBDevice;

                    if (supportedDev == null)
                    {
                        return false;
                    }

                    // Each accepted entry becomes a virtual_device record that carries this
                    // sheet's ID, the database key of its device type and its computed drop point
                    // as a SimpleString.
                    Dictionary<string, object> addDict = new Dictionary<string, object>();
                    addDict.Add("object_type", "virtual_device");
                    addDict.Add("dev_uniq_id", addUID);
                    addDict.Add("dev_unit_id", addUnitID);
                    addDict.Add("dev_model", addModel);
                    addDict.Add("dev_label", addLabel);
                    addDict.Add("sheet_uniq_id", UniqueID);
                    addDict.Add("cursor_point", DesignerPoint.SimpleString(baseDropPoint));
                    addDict.Add("object_db_key", supportedDev.DatabaseKey);

                    addValueList.Add(addDict);
                    // The key is recorded only after every check has passed, so a failed entry
                    // cannot block a later one with the same key.
                    addUnitIDList.Add(addModelUnitID);
                    devInx++;
                }

                // When every entry was a duplicate, no request is sent; ret then stays true and
                // the warning below decides the result.
                if (0 < addValueList.Count)
                {
                    Dictionary<string, object> sequenceParam = new Dictionary<string, object>();
                    sequenceParam.Add("sheet_uniq_id", UniqueID);
                    // The view goes along with the sheet ID, so the sequence has the sheet the
                    // devices are added to.
                    sequenceParam.Add("view", this);
                    ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_network_devices_add", sequenceParam, addValueList, this);
                }

                if (errExist == true)
                {
                    // The warning comes after the request, so the non-duplicate devices are still
                    // added. The method then returns false even if the request succeeded.
                    MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_ADD_NETWORK_DEVICE_EXIST_UNIT_ID_AND_MODEL));
                    return false;
                }//新規に追加する場合
            }
            else
            {
                // Drop onto a placed node: only a single dropped device can be matched to it, and
                // the node must have status "lost".
                if (1 < infoList.Count)
                {
                    return false;
                }

                DeviceNode dropNode = docNodeList.Last();

                if (dropNode == null)
                {
                    return false;
                }

                //未設定のデバイスのみ設定可能
                if (dropNode.Status != "lost")
                {
                    return false;
                }

                // The one entry is checked for the same three keys as in the add branch.
                Dictionary<string, object> addVal = infoList.First();

                if (addVal == null)
                {
                    return false;
                }

                if (addVal.ContainsKey("dev_uniq_id") == false ||
                    addVal.ContainsKey("dev_unit_id") == false ||
                    addVal.ContainsKey("dev_model") == false)
                {
                    return false;
                }

                string addUID = addVal["dev_uniq_id"].ToString();
                string addUnitID = addVal["dev_unit_id"].ToString();
                string addModel = addVal["dev_model"].ToString();

                // The dropped device must be the same model as the node it replaces.
                if (dropNode.ModelName != addModel)
                {
                    return false;
                }

                //機能の取得
                DevDescReader ddr = DevDescReaderInstance.instance();
                List<string> functions = new List<string>();

                // The model's function list decides below whether the unit ID alone can be
                // transferred ("NetDeviceUnitID").
                if (ddr.GetDevDescForFunctions(ref functions, addModel) == false)
                {
                    return false;
                }

                //追加するデバイスの状態を取得
                List<Dictionary<string, object>> addDevInfoGetList = new List<Dictionary<string, object>>();
                Dictionary<string, object> addDevInfoGetValue = new Dictionary<string, object>();
                addDevInfoGetValue.Add("dev_uniq_id", addUID);
                addDevInfoGetList.Add(addDevInfoGetValue);

                // Queries the dropped device itself. It must answer with both a status and network
                // port control, and it must not report "lost".
                if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref addDevInfoGetList) == false)
                {
                    return false;
                }

                if (addDevInfoGetList.Count <= 0)
                {
                    return false;
                }

                if (addDevInfoGetList.First().ContainsKey("dev_status") == false || addDevInfoGetList.First().ContainsKey("dev_net_port_control") == false)
                {
                    return false;
                }

                string alias1 = addDevInfoGetList.First()["dev_status"].ToString();

                //見つからない場合はUnitIDセット不可
                if (alias1 == "lost")
                {
                    return false;
                }

                // recIPInfo is the dropped device's network-port-control dictionary; only its
                // dev_dhcp_ext value is used, copied into the settings sent below.
                Dictionary<string, object> recIPInfo = addDevInfoGetList.First()["dev_net_port_control"] as Dictionary<string, object>;

                if (recIPInfo == null)
                {
                    return false;
                }

                //配置済みのデバイスのIP情報を取得
                List<Dictionary<string, object>> getList = new List<Dictionary<string, object>>();
                // A second query reads the placed node's device record by its DeviceUID to get its
                // manually set IP address, netmask and gateway.
                Dictionary<string, object> getValue = new Dictionary<string, object>();
                getValue.Add("dev_uniq_id", dropNode.DeviceUID);
                getList.Add(getValue);

                if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref getList) == false)
                {
                    return false;
                }

                if (getList.Count <= 0)
                {
                    return false;
                }

                string ip_addr   = getList.First()["dev_manual_ip_addr"].ToString();
                string netmask   = getList.First()["dev_manual_netmask"].ToString();
                string gateway   = getList.First()["dev_manual_gateway"].ToString();

                // An empty address and netmask on the placed device is handled as the DHCP case.
                // There only the unit ID can be transferred, which needs NetDeviceUnitID support.
                if (ip_addr == string.Empty && netmask == string.Empty)
                {
                    //IP DHCPの場合
                    if (functions.Contains("NetDeviceUnitID") == true)
                    {
                        //ユニットIDのみ設定可能の場合
                        //ユニットID設定
                        List<Dictionary<string, object>> setList = new List<Dictionary<string, object>>();
                        Dictionary<string, object> setValue = new Dictionary<string, object>();
                        setValue.Add("dev_uniq_id", addUID);
                        // The dropped device takes over the unit ID of the node it is dropped on.
                        setValue.Add("dev_unit_id", dropNode.UnitID);
                        setList.Add(setValue);

                        //ユニットID設定を実行
                        Dictionary<string, object> sequenceParam = new Dictionary<string, object>();
                        sequenceParam.Add("view", this);
                        // Unit ID transfer runs through the sequencer with this view as a
                        // parameter, and ret becomes the request result.
                        ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_network_devices_set_for_unitid", sequenceParam, setList, this);
                    }
                    else
                    {
                        //ユニットIDのみ設定不可の場合
                        MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_CAN_NOT_DEVICE));
                        return false;
                    }//ユニットIDのみ設定可能の場合
                }
                else
                {
                    // The placed device has fixed settings. With NetDeviceUnitID support, the unit
                    // ID and the placed device's address, netmask and gateway are sent together
                    // with dev_ip_mode 2.
                    if (functions.Contains("NetDeviceUnitID") == true)
                    {
                        //ユニットIDのみ設定可能の場合
                        //配置済のデバイスのIP DHCPを有効にした状態で追加する場合

                        //ユニットID設定
                        List<Dictionary<string, object>> setList = new List<Dictionary<string, object>>();
                        Dictionary<string, object> setValue = new Dictionary<string, object>();
                        setValue.Add("dev_uniq_id", addUID);
                        setValue.Add("dev_unit_id", dropNode.UnitID);
                        setValue.Add("dev_ip_mode", 2);
                        setValue.Add("dev_user_ip_addr", ip_addr);
                        setValue.Add("dev_user_netmask", netmask);
                        setValue.Add("dev_user_gateway", gateway);

                        if (recIPInfo.ContainsKey("dev_dhcp_ext") == true)
                        {
                            // Int32.Parse throws if the dev_dhcp_ext value is not an integer
                            // string.
                            setValue.Add("dev_dhcp_ext", Int32.Parse(recIPInfo["dev_dhcp_ext"].ToString()));
                        }

                        setList.Add(setValue);

                        //ユニットID設定を実行
                        Dictionary<string, object> sequenceParam = new Dictionary<string, object>();
                        sequenceParam.Add("view", this);
                        ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_network_devices_set_for_match_info", sequenceParam, setList, this);
                    }
                    else
                    {
                        //ユニットIDのみ設定不可の場合
                        //追加するデバイスのUnitIDが配置してるデバイスのUnitIDと同じかチェック(この状態ならIPチェックは行われない)
                        string dev_unit_id = getList.First()["dev_unit_id"].ToString();
                        // Without unit-ID support, the dropped device's unit ID must already equal
                        // the placed device's, so only the IP settings need to move; otherwise a
                        // warning is shown.
                        if (addUnitID != dev_unit_id)
                        {
                            MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_CAN_NOT_DEVICE));
                            return false;
                        }//追加するデバイスのUnitIDが配置してるデバイスのUnitIDと同じかチェック

                        //配置済のデバイスのIP DHCPを無効にした状態で追加する場合
                        //通信実行
                        List<Dictionary<string, object>> setList = new List<Dictionary<string, object>>();
                        Dictionary<string, object> setValue = new Dictionary<string, object>();
                        setValue.Add("dev_uniq_id", addUID);
                        // The address settings are sent with dev_ip_mode 0, directly through the
                        // connector's request instead of a sequencer command.
                        setValue.Add("dev_ip_mode", 0);
                        setValue.Add("dev_user_ip_addr", ip_addr);
                        setValue.Add("dev_user_netmask", netmask);
                        setValue.Add("dev_user_gateway", gateway);

                        if (recIPInfo.ContainsKey("dev_dhcp_ext") == true)
                        {
                            setValue.Add("dev_dhcp_ext", Int32.Parse(recIPInfo["dev_dhcp_ext"].ToString()));
                        }

                        // ret becomes the connector request result.
                        setList.Add(setValue);
                        //IP設定を行う
                        ret = ConnectorInterface.request(GuidCreator.NewGuid(), "asc_cmd:set_network_device_net_info", new Dictionary<string, object>(), setList);
                    }//ユニットIDのみ設定可能の場合
                }//IP DHCPの場合
            }//既に配置しているかしていないか

            return ret;
        }

        /// <summary>
        /// 引数情報から配置情報に変換
        /// </summary>
        /// <param name="dbKeys">配置対象のＤＢのキーリスト</param>
        /// <param name="cursorPos">配置位置</param>
        /// <param name="group">配置するグループ</param>
        /// <param name="vals">配置情報</param>
        /// <returns>実行結果</returns>
        public bool GetAddObjectInfo(List<string> dbKeys, PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> vals)
        {
            // result holds the last builder's outcome, and the loop stops at the first false. Keys
            // that are skipped leave result unchanged, so an empty or fully skipped key list
            // returns true.
            bool result = true;

            foreach (string dbKey in dbKeys)
            {
                // For a device key, the text is split at '/' and the second part is taken as the
                // model, so anything after a further '/' is ignored.
                if (dbKey.StartsWith(DatabaseKey_Device + ":") == true) //デバイス要求があった場合
                {
                    string[] strs = dbKey.Split('/');

                    if (strs.Count() < 2)
                    {
                        //型名不在
                        continue;
                    }

                    //型名
                    string model = strs[1];

                    // Keys whose model the device descriptions do not know as a device are skipped
                    // silently.
                    if (DevDescReaderInstance.instance().IsDevice(model) == false)
                    {
                        continue;
                    }

                    // Each builder appends to the same vals list, so entries from earlier keys
                    // stay in place when a later key fails.
                    result = this.GetAddDeviceInfo(model, cursorPos, group, ref vals);
                }
                else
                {
                    //DBオブジェクトの種類に応じて配置情報を取得
                    DBObject dbObj = DatabaseInfo.GetSupportedObjectDatabase(dbKey);
                    // Other keys are resolved through DatabaseInfo. A null result, or a type
                    // outside these four, is skipped with result unchanged.
                    if (dbObj is DBExternalSpeaker)
                    {
                        result = this.GetAddExternalSpeakerInfo(cursorPos, group, ref vals);
                    }
                    else if (dbObj is DBDanteDevice)
                    {
                        result = this.GetAddDanteDeviceInfo(cursorPos, group, ref vals);
                    }
                    else if (dbObj is DBText)
                    {
                        result = this.GetAddTextInfo(cursorPos, group, ref vals);
                    }
                    else if (dbObj is DBDeviceGroup)
                    {
                        result = this.GetAddDeviceGroupInfo(cursorPos, group, ref vals);
                    }
                }

                if (result == false)
                {
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// yDIF Configuration情報を返す
        /// </summary>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddYDIFConfigInfo(PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            //yDIF Configurationを開く
            List<Dictionary<string, object>> dev_infos = new List<Dictionary<string, object>>();

            // The dialog fills dev_infos with one dictionary per device to place; cancelling
            // returns false and nothing is added.
            if (this.OpenYDIFConfigSelectDialog(ref dev_infos) == false)
            {
                return false;
            }

            // layoutPos starts empty and is set to the cursor on the first index.
            PointF layoutPos = Point.Empty;
            string dirPath = "";

            for (int devInx = 0; devInx < dev_infos.Count; devInx++)
            {
                Dictionary<string, object> info = dev_infos[devInx];

                // Entries that lack any of the five keys, or whose model has no series or
                // supported database object, are skipped silently.
                if (info != null &&
                    info.ContainsKey("dev_model") == true &&
                    info.ContainsKey("dev_unit_id") == true &&
                    info.ContainsKey("dev_ydif_mode") == true &&
                    info.ContainsKey("dev_wordclock_reader") == true &&
                    info.ContainsKey("dev_wordclock_source") == true)
                {
                    string model = info["dev_model"].ToString();
                    string resp = string.Empty;

                    if (DevDescReaderInstance.instance().GetDevDescForSeries(ref resp, model) == true)
                    {
                        DBDevice supportedDev = DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey_Device + ":" + resp) as DBDevice;

                        if (supportedDev != null)
                        {
                            // Devices stack in one column 6 grid heights apart, with no wrap to a
                            // new column; with grid height 10 and cursor Y 40 they land at Y 40,
                            // 100, 160.
                            if (devInx == 0)
                            {
                                //カーソル位置にオブジェクト配置
                                layoutPos = cursorPos;
                            }
                            else
                            {
                                //左上から配置
                                layoutPos = new PointF(layoutPos.X, (layoutPos.Y + (int)DNVAL.SHEET_GRID_SIZE.Height * 6));
                            }

                            // The directory path is computed once, from whatever DeviceGroup is
                            // picked at the first point, and all entries share it. Parent path and
                            // group UID joined by "/" gives "g1/g2" for group "g2" inside "g1". A
                            // top-level group gives just "g1", and no group gives an empty path.
                            if (devInx == 0)
                            {
                                //左上のオブジェクトを算出
                                DeviceGroup pickObj = PickObjectDesignerObject(layoutPos, false) as DeviceGroup;
                                string ptUID = pickObj != null ? pickObj.GroupUID : "";
                                dirPath = pickObj != null ? pickObj.DirectoryPath : "";
                                if (dirPath != string.Empty)
                                {
                                    dirPath = ptUID != string.Empty ? dirPath + "/" + ptUID : "";
                                }
                                else
                                {
                                    dirPath = ptUID;
                                }
                            }

                            Dictionary<string, object> dict = new Dictionary<string, object>();
                            dict.Add("object_type", "virtual_device");
                            // Each entry gets a fresh GUID as its unique ID, and the model name
                            // serves as its label.
                            dict.Add("dev_uniq_id", GuidCreator.NewGuid());
                            dict.Add("dev_unit_id", info["dev_unit_id"]);
                            dict.Add("dev_model", model);
                            dict.Add("dev_label", model);
                            dict.Add("object_db_key", supportedDev.DatabaseKey);
                            dict.Add("sheet_uniq_id", UniqueID);
                            dict.Add("object_dir_path", dirPath);
                            dict.Add("cursor_point", DesignerPoint.SimpleString(layoutPos));

                            // The yDIF mode and word clock values are copied unchanged from the
                            // dialog's result.
                            dict.Add("dev_ydif_mode", info["dev_ydif_mode"]);
                            dict.Add("dev_wordclock_reader", info["dev_wordclock_reader"]);
                            dict.Add("dev_wordclock_source", info["dev_wordclock_source"]);

                            // parent_obj is added only when a group was passed in; this group is
                            // separate from the one picked at the cursor for the path.
                            if (group != null)
                            {
                                dict.Add("parent_obj", group);
                            }

                            addValueList.Add(dict);
                        }
                    }
                }
            }
            // Returns true even when every dialog entry was skipped and nothing was added.
            return true;
        }

        /// <summary>
        /// デバイスの情報を返す
        /// </summary>
        /// <param name="model">デバイスモデル名</param>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddDeviceInfo(string model, PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            string reply = string.Empty;

            // Same series-to-database-key lookup as the drop path; either missing piece fails
            // before any dialog opens.
            if (DevDescReaderInstance.instance().GetDevDescForSeries(ref reply, model) == false)
            {
                return false;
            }

            DBDevice supportedDev = DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey_Device + ":" + reply) as DBDevice;

            if (supportedDev == null)
            {
                return false;
            }

            string label = string.Empty;
            List<int> unitIDList = new List<int>();
            Dictionary<string, object> recList = new Dictionary<string, object>();

            // The dialog returns the unit IDs to place, a label and recList of extra properties.
            // recList must not contain any key added below, because Dictionary.Add throws on a
            // duplicate key.
            if (OpenDeviceSelectDialog(reply, model, ref unitIDList, ref label, ref recList) == false)
            {
                return false;
            }

            // A positive LabelMaxNum runs the label through LabelMaker.GetByteLabel with that
            // limit; zero or less leaves the label as entered.
            if (0 < supportedDev.LabelMaxNum)
            {
                label = LabelMaker.GetByteLabel(label, supportedDev.LabelMaxNum);
            }

            PointF layoutPos = Point.Empty;
            string dirPath = "";

            // Same column layout as the drop path: 20 per column, columns 11 grid widths apart,
            // rows 5 grid heights apart.
            for (int unitIDInx = 0; unitIDInx < unitIDList.Count; unitIDInx++)
            {
                if (unitIDInx == 0)
                {
                    //カーソル位置にオブジェクト配置
                    layoutPos = cursorPos;
                }
                else if (unitIDInx % 20 == 0)
                {
                    //20個配置した場合右方向へ配置位置を設定
                    layoutPos = new PointF((layoutPos.X + (int)DNVAL.SHEET_GRID_SIZE.Width * 11), cursorPos.Y);
                }
                else
                {
                    //左上から配置
                    layoutPos = new PointF(layoutPos.X, (layoutPos.Y + (int)DNVAL.SHEET_GRID_SIZE.Height * 5));
                }

                // The directory path comes from the group picked at the first point only, and
                // every unit shares it.
                if (unitIDInx == 0)
                {
                    //左上のオブジェクトを算出
                    DeviceGroup pickObj = PickObjectDesignerObject(layoutPos, false) as DeviceGroup;
                    string ptUID = pickObj != null ? pickObj.GroupUID : "";
                    dirPath = pickObj != null ? pickObj.DirectoryPath : "";
                    if (dirPath != string.Empty)
                    {
                        dirPath = ptUID != string.Empty ? dirPath + "/" + ptUID : "";
                    }
                    else
                    {
                        dirPath = ptUID;
                    }
                }

                // Each entry starts as a copy of recList, so the dialog's extra properties go on
                // every unit, and all units share one label.
                Dictionary<string, object> dict = new Dictionary<string, object>(recList);
                dict.Add("object_type", "virtual_device");
                dict.Add("dev_uniq_id", GuidCreator.NewGuid());
                dict.Add("dev_unit_id", unitIDList[unitIDInx]);
                dict.Add("dev_model", model);
                dict.Add("dev_label", label);
                dict.Add("object_db_key", supportedDev.DatabaseKey);
                dict.Add("sheet_uniq_id", UniqueID);
                dict.Add("object_dir_path", dirPath);
                dict.Add("cursor_point", DesignerPoint.SimpleString(layoutPos));

                if (group != null)
                {
                    dict.Add("parent_obj", group);
                }

                addValueList.Add(dict);
            }

            return true;
        }

        /// <summary>
        /// 外部スピーカの情報を返す
        /// </summary>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddExternalSpeakerInfo(PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            int layoutCnt = 0;
            string layoutSpeakerModel = string.Empty;
            string label = string.Empty;
            int way = 0;

            // The dialog gives a count, the speaker model, a label and the number of ways; a count
            // of zero adds nothing but still returns true.
            if (this.OpenExternalSpeakerSelectDialog(ref layoutCnt, ref layoutSpeakerModel, ref label, ref way) == false)
            {
                return false;
            }

            PointF layoutPos = Point.Empty;
            string dirPath = "";

            for (int layoutCntInx = 0; layoutCntInx < layoutCnt; layoutCntInx++)
            {
                if (layoutCntInx == 0)
                {
                    //カーソル位置にオブジェクト配置
                    layoutPos = cursorPos;
                }
                else if (layoutCntInx % 20 == 0)
                {
                    //20個配置した場合右方向へ配置位置を設定
                    layoutPos = new PointF((layoutPos.X + (int)DNVAL.SHEET_GRID_SIZE.Width * 5), cursorPos.Y);
                }
                else
                {
                    //左上から配置
                    layoutPos = new PointF(layoutPos.X, (layoutPos.Y + (int)DNVAL.SHEET_GRID_SIZE.Height * 5));
                }

                // The path is built from the group passed in, not from an object picked at the
                // cursor.
                if (layoutCntInx == 0)
                {
                    //左上のオブジェクトを算出
                    string ptUID = (group != null) ? group.GroupUID : "";
                    dirPath = (group != null) ? group.DirectoryPath : "";
                    if (dirPath != string.Empty)
                    {
                        dirPath = ptUID != string.Empty ? dirPath + "/" + ptUID : "";
                    }
                    else
                    {
                        dirPath = ptUID;
                    }
                }

                Dictionary<string, object> dict = new Dictionary<string, object>();
                // Speakers are external_device records with extdev_type "Speaker", each with its
                // own fresh GUID.
                dict.Add("object_db_key", ExternalSpeakerNode.DatabaseKey);

                dict.Add("object_type", "external_device");

                dict.Add("extdev_uniq_id", GuidCreator.NewGuid());

                dict.Add("extdev_type", "Speaker");
                dict.Add("extdev_model", layoutSpeakerModel);
                dict.Add("extdev_label", label);
                dict.Add("extdev_speaker_way", way);

                dict.Add("sheet_uniq_id", UniqueID);
                dict.Add("object_dir_path", dirPath);
                dict.Add("cursor_point", DesignerPoint.SimpleString(layoutPos));

                if (group != null)
                {
                    dict.Add("parent_obj", group);
                }

                addValueList.Add(dict);
            }

            return true;
        }

        /// <summary>
        /// Danteデバイスの情報を返す
        /// </summary>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddDanteDeviceInfo(PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            string layoutSpeakerModel = string.Empty;
            string label = string.Empty;

            // Cancelling the Dante dialog returns false and nothing is added.
            if (OpenDanteDeviceSelectDialog(ref layoutSpeakerModel, ref label) == false)
            {
                return false;
            }

            int inputChNum = 0;
            int outputChNum = 0;

            // Input and output channel counts come from the chosen model; if the lookup fails,
            // nothing is added.
            if (DanteDeviceNode.GetChannelNum(ref inputChNum, ref outputChNum, layoutSpeakerModel) == false)
            {
                return false;
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("object_db_key", DanteDeviceNode.DatabaseKey);

            dict.Add("object_type", "external_device");
            dict.Add("object_type_name", layoutSpeakerModel);

            dict.Add("extdev_uniq_id", GuidCreator.NewGuid());

            dict.Add("extdev_type", "Dante");
            dict.Add("extdev_label", label);
            dict.Add("input_ch_num", inputChNum);
            dict.Add("output_ch_num", outputChNum);

            // A single entry is placed at the cursor, with no directory path.
            dict.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));
            dict.Add("sheet_uniq_id", UniqueID);

            if (group != null)
            {
                dict.Add("parent_obj", group);
            }

            addValueList.Add(dict);

            return true;
        }

        /// <summary>
        /// テキストの情報を返す
        /// </summary>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddTextInfo(PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            // A text entry carries only the database key, the cursor point and an optional parent;
            // it has no sheet ID or object type.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add("object_db_key", TextNode.DatabaseKey);

            dict.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            if (group != null)
            {
                dict.Add("parent_obj", group);
            }

            addValueList.Add(dict);

            return true;
        }

        /// <summary>
        /// グループの情報を返す
        /// </summary>
        /// <param name="cursorPos">カーソルポイント</param>
        /// <param name="group">所属グループ</param>
        /// <param name="addValueList">配置情報</param>
        /// <returns>実行結果</returns>
        private bool GetAddDeviceGroupInfo(PointF cursorPos, DeviceGroup group, ref List<Dictionary<string, object>> addValueList)
        {
            // newDirPath is the new group's path inside its parent. Parent "g2" with path "g1"
            // gives "g1/g2", a top-level parent "g1" gives "g1", and no parent gives an empty
            // path.
            string ptUID = (group != null) ? group.GroupUID : "";
            string dirPath = (group != null) ? group.DirectoryPath : "";
            string newDirPath = "";

            if (dirPath != string.Empty)
            {
                newDirPath = ptUID != string.Empty ? group.DirectoryPath + "/" + ptUID : "";
            }
            else
            {
                newDirPath = ptUID;
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add("object_db_key", DeviceGroup.DatabaseKey);

            dict.Add("object_type", "user_defined_group");

            dict.Add("udgroup_uniq_id", GuidCreator.NewGuid());
            // Every new group gets a fresh GUID and the fixed label "Group".
            dict.Add("udgroup_label", "Group");

            dict.Add("object_dir_path", newDirPath);
            dict.Add("sheet_uniq_id", UniqueID);
            dict.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            if (group != null)
            {
                dict.Add("parent_obj", group);
            }

            addValueList.Add(dict);

            return true;
        }

        /// <summary>
        /// チューニングゾーンをチャンネルを指定して追加する
        /// </summary>
        /// <param name="channel">チャンネル</param>
        /// <returns>実行結果</returns>
        public bool AddTuningZoneByDeviceFromSelection(string channel)
        {
            // A modal dialog opens centred on the mouse cursor; any result except OK cancels.
            AddZoneDialog dlg = new AddZoneDialog();
            DialogLocator.SetDlgStartPositionCursorAtCenter(dlg, System.Windows.Forms.Cursor.Position);
            System.Windows.Forms.DialogResult ret = dlg.ShowDialog();
            dlg.Dispose();

            if (ret != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            string label = dlg.Label;

            List<Dictionary<string, object>> zones = new List<Dictionary<string, object>>();

            string zonetype = "";
            string zonecategory = "";
            // devandchlist maps each device UID to the channel indexes chosen for it, without
            // duplicates.
            Dictionary<string, List<int>> devandchlist = new Dictionary<string, List<int>>();

            // Only DeviceNode objects in the selection count; other selected objects are ignored.
            foreach (GoObject go in Selection)
            {
                if (go is DeviceNode)
                {
                    DeviceNode node = go as DeviceNode;
                    string type = "";
                    string category = "";

                    string series = "";
                    int maxOutChNum = 0;

                    DevDescReader ddr = DevDescReaderInstance.instance();

                    // Series, zone category and maximum output channel count come from the device
                    // descriptions; a failed lookup for any node aborts the whole zone.
                    if (ddr.GetDevDescForSeries(ref series, node.ModelName) == false)
                    {
                        return false;
                    }

                    if (ddr.GetDevDescForZone(ref category, ref maxOutChNum, node.ModelName) == false)
                    {
                        return false;
                    }

                    // Category "series" uses the series name as the zone type and "model" uses the
                    // model name; any other category leaves the type empty.
                    if (category == "series")
                    {
                        type = series;
                    }
                    else if (category == "model")
                    {
                        type = node.ModelName;
                    }

                    // The first node with both a category and a type fixes the zone's values.
                    // Until then each node's values are taken as they come, and after that any
                    // node that differs raises an error.
                    if (zonecategory != "" && zonetype != "")
                    {
                        if (zonecategory != category || zonetype != type)
                        {
                            MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));

                            return false;
                        }
                    }
                    else
                    {
                        zonecategory = category;
                        zonetype = type;
                    }

                    List<int> oldvallist = new List<int>();

                    if (devandchlist.ContainsKey(node.DeviceUID) == true)
                    {
                        oldvallist = devandchlist[node.DeviceUID];
                    }

                    // "All" adds indexes 0 to maxOutChNum-1, so a maximum of 4 gives 0, 1, 2 and
                    // 3. Otherwise the text is read as one index. An index at or above the maximum
                    // skips the node, and non-numeric text still registers the device with no new
                    // channel.
                    if (channel == "All")
                    {
                        for (int chinx = 0; chinx < maxOutChNum; chinx++)
                        {
                            if (!oldvallist.Contains(chinx))
                            {
                                oldvallist.Add(chinx);
                            }
                        }
                    }
                    else
                    {
                        int setch = 0;

                        if (Int32.TryParse(channel, out setch))
                        {
                            if (setch >= maxOutChNum)
                            {
                                continue;
                            }

                            if (!oldvallist.Contains(setch))
                            {
                                oldvallist.Add(setch);
                            }
                        }
                    }

                    // The list is stored back under the device UID, creating the entry on first
                    // sight.
                    if (devandchlist.ContainsKey(node.DeviceUID))
                    {
                        devandchlist[node.DeviceUID] = oldvallist;
                    }
                    else
                    {
                        devandchlist.Add(node.DeviceUID, oldvallist);
                    }
                }
            }

            // The map is flattened into one item per device-channel pair, each tagged with the
            // zone type.
            List<object> devandchs = new List<object>();
            foreach (KeyValuePair<string, List<int>> udevandchinfo in devandchlist)
            {
                foreach (int udevandch in udevandchinfo.Value)
                {
                    Dictionary<string, object> udevandchdict = new Dictionary<string, object>();
                    udevandchdict.Add("dev_uniq_id", udevandchinfo.Key);
                    udevandchdict.Add("ch_no", udevandch);
                    udevandchdict.Add("zone_type", zonetype);
                    devandchs.Add(udevandchdict);
                }
            }

            Dictionary<string, object> zonedict = new Dictionary<string, object>();
            zonedict.Add("object_type", "zone");
            zonedict.Add("zone_uniq_id", GuidCreator.NewGuid());
            zonedict.Add("zone_label", label);

            // zone_items is included only when a category was set and at least one pair exists;
            // otherwise the zone is created without items.
            if (zonecategory != "" && 0 < devandchs.Count())
            {
                zonedict.Add("zone_items", devandchs);
            }

            zones.Add(zonedict);

            // The zone goes to the tuning view manager through the project view manager; any other
            // view manager type fails.
            ProjectViewManager pjvMan = this.ViewManager as ProjectViewManager;

            if (pjvMan == null)
            {
                return false;
            }

            return pjvMan.ViewManager.TuningViewManager.AddTuningZoneObjectFromProject(new Dictionary<string, object>(), zones);
        }
    }
}
