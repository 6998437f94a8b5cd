/*
 * Builds tuning zones and zone items from speakers or devices selected on the project sheet, and
 * finishes the diagram side of background sequence commands once they report back. The three zone
 * methods share one pattern: they walk Selection, resolve each device and channel through
 * DevDescReader, check that every device agrees on one zone type (a series name or a model name),
 * gather channel numbers per device UID, flatten them into rows, and hand the rows to
 * TuningViewManager through ProjectViewManager. SequenceNotify routes each finished command to a
 * Reply method by its command string. ReplyAddObject turns returned rows into diagram nodes inside
 * one transaction. ReplyDelObject removes nodes and re-homes DCP objects out of deleted groups, or
 * on undo/redo only clears the matching zone items from the tuning side.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Dialog.AddTuningZone;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace Designer.Diagram
{
    partial class ProjectDrawView
    {
        // チューニングではなくプロジェクト設計∩上でのみ使用される処理。スピーカ選択時にのみ可能な処理なので、ここに定義する。
        #region チューニングゾーンの追加
        public bool AddTuningZoneBySpeakerFromSelection(string portName)
        {
            // The dialog asks for the new zone's label and opens centred on the mouse cursor. Any
            // result other than OK ends the method with false before anything is read or sent.
            var dlg = new AddZoneDialog();
            DialogLocator.SetDlgStartPositionCursorAtCenter(dlg, System.Windows.Forms.Cursor.Position);
            DialogResult doModalResult = dlg.ShowDialog();
            dlg.Dispose();
            if (doModalResult != DialogResult.OK)
            {
                return false;
            }

            // The label entered in the dialog becomes the zone_label of the single zone row built
            // below.
            var label = dlg.Label;

            // Ends up holding exactly one zone row, which is passed as vals to the tuning side.
            var zoneList = new List<Dictionary<string, object>>();

            // Both stay empty until the first linked device is resolved. After that they fix the
            // type that every later device must match.
            string zoneType = "";
            string zoneDevType = "";
            // Maps a device UID to its port numbers in order of first appearance, without
            // duplicates. Each entry later becomes one zone item per number.
            Dictionary<string, List<int>> zoneDeviceList = new Dictionary<string, List<int>>();

            // Only ExternalSpeakerNode entries in Selection contribute. Any other selected object
            // is ignored.
            foreach (GoObject o in Selection)
            {
                if (o is ExternalSpeakerNode)
                {
                    Dictionary<DesignerPort, DeviceNode> list = null;

                    // スピーカ選択時にのみ可能な処理
                    ExternalSpeakerNode extNode = o as ExternalSpeakerNode;
                    // "All" takes every device port linked to the speaker. Any other value looks
                    // up just the one port named portName.
                    if (portName == "All")
                    {
                        list = extNode.GetLinkConnectedObjects();
                    }
                    else
                    {
                        DesignerPort devPort = null;
                        DeviceNode devNode = null;
                        extNode.GetLinkConnectedObjects(portName, ref devPort, ref devNode);
                        // A speaker with nothing linked on the named port is skipped instead of
                        // aborting the whole zone.
                        if (devPort == null || devNode == null)
                        {
                            continue;
                        }

                        list = new Dictionary<DesignerPort, DeviceNode>() { { devPort, devNode } };
                    }

                    // device object list
                    foreach (KeyValuePair<DesignerPort, DeviceNode> pair in list)
                    {
                        int maxCh = 0;
                        string zoneDevSeriesName = "";

                        string devType = "";
                        string devSeriesName = "";

                        // Both descriptor lookups must succeed for every linked model. If either
                        // fails, the method returns false and nothing is sent.
                        DevDescReader reader = DevDescReaderInstance.instance();
                        if (!reader.GetDevDescForSeries(ref devSeriesName, pair.Value.ModelName))
                        {
                            return false;
                        }
                        if (!reader.GetDevDescForZone(ref devType, ref maxCh, pair.Value.ModelName))
                        {
                            return false;
                        }

                        // devType decides what identifies the zone. "series" uses the series name
                        // and "model" uses the model name. Any other value leaves
                        // zoneDevSeriesName empty.
                        if (devType == "series")
                        {
                            zoneDevSeriesName = devSeriesName; // SC-FX1500D
                        }
                        else if (devType == "model")
                        {
                            zoneDevSeriesName = pair.Value.ModelName; // DC2-D2
                        }

                        // Example: the first device resolves to ("series", S) and is stored. A
                        // later device giving ("model", M), or ("series", T), shows the mismatch
                        // error and returns false. Because rows are sent only at the end, nothing
                        // is partially added.
                        if (zoneType != "" && zoneDevType != "")
                        {
                            if (zoneType != devType || zoneDevType != zoneDevSeriesName)
                            {
                                MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                                return false;
                            }
                        }
                        else
                        {
                            zoneType = devType;
                            zoneDevType = zoneDevSeriesName;
                        }

                        // The device port number (pair.Key.No) becomes ch_no. Example: two
                        // speakers on ports 1 and 2 of the same device give that UID the list [1,
                        // 2], and a repeat of port 1 is not added twice.
                        if (zoneDeviceList.ContainsKey(pair.Value.DeviceUID))
                        {
                            List<int> val = zoneDeviceList[pair.Value.DeviceUID];
                            if (!val.Contains(pair.Key.No))
                            {
                                val.Add(pair.Key.No);
                            }
                            zoneDeviceList[pair.Value.DeviceUID] = val;
                        }
                        else
                        {
                            List<int> val = new List<int>() { pair.Key.No };
                            zoneDeviceList.Add(pair.Value.DeviceUID, val);
                        }
                    }
                }
            }

            // Flattens the map into one row per device and channel pair, each holding dev_uniq_id
            // and ch_no.
            var devList = new List<object>();
            foreach (KeyValuePair<string, List<int>> pair in zoneDeviceList)
            {
                foreach (int val in pair.Value)
                {
                    Dictionary<string, object> devIdDic = new Dictionary<string, object>();
                    devIdDic.Add("dev_uniq_id", pair.Key);
                    devIdDic.Add("ch_no", val);

                    devList.Add(devIdDic);
                }
            }

            var zoneInfoDic = new Dictionary<string, object>();
            {
                zoneInfoDic.Add("object_type", "zone");
                // A fresh GUID is drawn on every call, so each call creates a new zone rather than
                // extending an existing one.
                zoneInfoDic.Add("zone_uniq_id", GuidCreator.NewGuid());
                zoneInfoDic.Add("zone_label", label);
                // If no selected speaker yielded a device, the zone is still created, but it
                // carries only its id and label, with no zone_type or zone_items.
                if (zoneDevType != "" && zoneType != "" && 0 < devList.Count())
                {
                    zoneInfoDic.Add("zone_type", zoneDevType); // DC2-D2
                    zoneInfoDic.Add("zone_items", devList);
                }
            }
            zoneList.Add(zoneInfoDic);

            // The zone can only be forwarded when this view's ViewManager is a ProjectViewManager.
            // Otherwise the method returns false even though the dialog was accepted.
            ProjectViewManager manager = ViewManager as ProjectViewManager;
            if (manager == null)
            {
                return false;
            }
            // The key is an empty dictionary. All zone data travels in the vals list.
            return manager.ViewManager.TuningViewManager.AddTuningZoneObjectFromProject(new Dictionary<string, object>(), zoneList);
        }

        //! vals に zoneItem オブジェクトを追加する。zone オブジェクトの追加・更新では呼び出さないようにすること。
        //! zoneUID の持つ zone_type を DB から取得し、追加する機器のモデル名が異なる場合 false を返す。
        public bool AddTuningZoneItemByDeviceFromSelection(string zoneUID, string channel)
        {
            // The single-row list holding zone_uniq_id is passed by ref to the zone query. Its
            // first row after the call is read as the stored zone.
            var list = new List<Dictionary<string, object>>();
            Dictionary<string, object> zoneInfoDic = new Dictionary<string, object>();
            {
                zoneInfoDic.Add("zone_uniq_id", zoneUID);
            }
            list.Add(zoneInfoDic);
            // データベース取得
            if (!ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref list))
            {
                return false;
            }
            // An empty result, or a zone row without zone_type, ends the method with false before
            // the selection is examined.
            if (list.Count() <= 0)
            {
                return false;
            }
            var zoneData = list[0];
            if (!zoneData.ContainsKey("zone_type"))
            {
                return false;
            }
            // Every selected device must resolve to this stored type. Only when the stored value
            // is empty does the first device's resolved name take its place.
            string zoneDevType = zoneData["zone_type"].ToString();

            // zoneitemデータ取得（DBにchを含んだデータ登録することが可能だが登録内容のキー追加を避け個別に取得）
            var vals = new List<Dictionary<string, object>>();
            var zoneDeviceList = new Dictionary<string, List<int>>();
            // Only DeviceNode entries in Selection contribute. Any other selected object is
            // ignored.
            foreach (GoObject o in Selection)
            {
                if (o is DeviceNode)
                {
                    // デバイス選択時にのみ可能な処理
                    DeviceNode devNode = o as DeviceNode;

                    int maxCh = 0;
                    string zoneDevSeriesName = "";

                    string devType = "";
                    string devSeriesName = "";

                    DevDescReader reader = DevDescReaderInstance.instance();
                    if (!reader.GetDevDescForSeries(ref devSeriesName, devNode.ModelName))
                    {
                        return false;
                    }
                    if (!reader.GetDevDescForZone(ref devType, ref maxCh, devNode.ModelName))
                    {
                        return false;
                    }

                    // The zone type is chosen by the same series/model rule used when a zone is
                    // created, so stored and resolved names compare like for like.
                    if (devType == "series")
                    {
                        zoneDevSeriesName = devSeriesName; //SC-FX1500D
                    }
                    else if (devType == "model")
                    {
                        zoneDevSeriesName = devNode.ModelName; //DC2-D2
                    }

                    // A mismatch shows the localized error and returns false before any row is
                    // sent. Items already gathered for earlier devices are discarded.
                    if (zoneDevType != "")
                    {
                        if (zoneDevType != zoneDevSeriesName)
                        {
                            MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                            return false;
                        }
                    }
                    else
                    {
                        zoneDevType = zoneDevSeriesName;
                    }

                    // channel is either "All" or a channel number in text form. A device selected
                    // twice merges its channels into its existing list.
                    if (zoneDeviceList.ContainsKey(devNode.DeviceUID))
                    {
                        List<int> val = zoneDeviceList[devNode.DeviceUID];
                        // ch指定がAllの場合、構成機器から取得した連番のch番号リストをvalへ追加する。
                        if (channel == "All")
                        {
                            // "All" expands to the sequential channels 0 to maxCh-1 from the
                            // descriptor. Example: maxCh 4 appends 0, 1, 2 and 3, skipping any
                            // already present.
                            for (int i = 0; i < maxCh; i++)
                            {
                                if (!val.Contains(i))
                                {
                                    val.Add(i);
                                }
                            }
                        }
                        else
                        {
                            int ch = 0;
                            // ch指定がある場合、そのチャンネルを指定チャンネルへ追加する。
                            if (Int32.TryParse(channel, out ch) && !val.Contains(ch))
                            {
                                val.Add(ch);
                            }
                        }

                        zoneDeviceList[devNode.DeviceUID] = val;
                    }
                    else
                    {
                        // A new device with "All" and maxCh 0 gets an empty list and so produces
                        // no rows.
                        if (channel == "All")
                        {
                            List<int> val = new List<int>();
                            // チャンネル指定が無い場合、構成機器から取得した連番のchを対象とする。
                            for (int i = 0; i < maxCh; i++)
                            {
                                if (!val.Contains(i))
                                {
                                    val.Add(i);
                                }
                            }
                            zoneDeviceList.Add(devNode.DeviceUID, val);
                        }
                        else
                        {
                            List<int> val;
                            int ch = 0;
                            // ch指定がある場合、そのチャンネルを追加する。
                            if (Int32.TryParse(channel, out ch))
                            {
                                val = new List<int>() { ch };
                                zoneDeviceList.Add(devNode.DeviceUID, val);
                            }
                        }
                    }
                }
            }

            // Each row also carries object_type "zoneitem" and the existing zone_uniq_id, so the
            // tuning side attaches it to that zone instead of creating one.
            foreach (KeyValuePair<string, List<int>> pair in zoneDeviceList)
            {
                foreach (int val in pair.Value)
                {
                    Dictionary<string, object> ele = new Dictionary<string, object>();
                    {
                        ele.Add("object_type", "zoneitem");
                        ele.Add("zone_uniq_id", zoneUID);
                        ele.Add("dev_uniq_id", pair.Key);
                        ele.Add("ch_no", val);
                    }
                    vals.Add(ele);
                }
            }

            // Same requirement as zone creation: without a ProjectViewManager, the gathered items
            // are dropped and false is returned.
            ProjectViewManager manager = ViewManager as ProjectViewManager;
            if (manager == null)
            {
                return false;
            }
            return manager.ViewManager.TuningViewManager.AddTuningZoneObjectFromProject(new Dictionary<string, object>(), vals);
        }

        //! vals に zoneItem オブジェクトを追加する。zone オブジェクトの追加・更新では呼び出さないようにすること。
        //! zoneUID の持つ zone_type を DB から取得し、追加する機器のモデル名が異なる場合 false を返す。
        public bool AddTuningZoneItemBySpeakerFromSelection(string zoneUID, string portName)
        {
            // Looks up the stored zone exactly as the device variant does. Its channels, however,
            // come from the device ports linked to the selected speakers.
            var list = new List<Dictionary<string, object>>();
            Dictionary<string, object> zoneInfoDic = new Dictionary<string, object>();
            {
                zoneInfoDic.Add("zone_uniq_id", zoneUID);
            }
            list.Add(zoneInfoDic);
            // データベース取得
            if (!ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref list))
            {
                return false;
            }
            if (list.Count() <= 0)
            {
                return false;
            }
            var zoneData = list[0];
            if (!zoneData.ContainsKey("zone_type"))
            {
                return false;
            }
            string zoneDevType = zoneData["zone_type"].ToString();

            // zoneitemデータ取得（DBにchを含んだデータ登録することが可能だが登録内容のキー追加を避け個別に取得）
            var vals = new List<Dictionary<string, object>>();
            var zoneDeviceList = new Dictionary<string, List<int>>();
            foreach (GoObject o in Selection)
            {
                if (o is ExternalSpeakerNode)
                {
                    // Holds the port-to-device pairs for one speaker: all linked ports for "All",
                    // otherwise the single named port.
                    Dictionary<DesignerPort, DeviceNode> list2 = null;

                    // スピーカ選択時にのみ可能な処理
                    ExternalSpeakerNode extNode = o as ExternalSpeakerNode;
                    if (portName == "All")
                    {
                        list2 = extNode.GetLinkConnectedObjects();
                    }
                    else
                    {
                        DesignerPort devPort = null;
                        DeviceNode devNode = null;
                        extNode.GetLinkConnectedObjects(portName, ref devPort, ref devNode);
                        if (devPort == null || devNode == null)
                        {
                            // A speaker with nothing linked on the named port is skipped.
                            continue;
                        }

                        list2 = new Dictionary<DesignerPort, DeviceNode>() { { devPort, devNode } };
                    }

                    // device object list
                    foreach (KeyValuePair<DesignerPort, DeviceNode> pair in list2)
                    {
                        int maxCh = 0;
                        string zoneDevSeriesName = "";

                        string devType = "";
                        string devSeriesName = "";

                        DevDescReader reader = DevDescReaderInstance.instance();
                        if (!reader.GetDevDescForSeries(ref devSeriesName, pair.Value.ModelName))
                        {
                            return false;
                        }
                        if (!reader.GetDevDescForZone(ref devType, ref maxCh, pair.Value.ModelName))
                        {
                            return false;
                        }

                        if (devType == "series")
                        {
                            zoneDevSeriesName = devSeriesName;
                        }
                        else if (devType == "model")
                        {
                            zoneDevSeriesName = pair.Value.ModelName;
                        }

                        // Unlike the device variant, an empty stored zone_type is not replaced by
                        // the first device's name. With an empty type, every device passes this
                        // check.
                        if (zoneDevType != "")
                        {
                            if (zoneDevType != zoneDevSeriesName)
                            {
                                MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                                return false;
                            }
                        }

                        // The device port number becomes ch_no, de-duplicated per device UID as in
                        // zone creation.
                        if (zoneDeviceList.ContainsKey(pair.Value.DeviceUID))
                        {
                            List<int> val = zoneDeviceList[pair.Value.DeviceUID];
                            if (!val.Contains(pair.Key.No))
                            {
                                val.Add(pair.Key.No);
                            }
                            zoneDeviceList[pair.Value.DeviceUID] = val;
                        }
                        else
                        {
                            List<int> val = new List<int>() { pair.Key.No };
                            zoneDeviceList.Add(pair.Value.DeviceUID, val);
                        }
                    }
                }
            }

            // One zoneitem row per device and port, all pointing at the same zoneUID.
            foreach (KeyValuePair<string, List<int>> pair in zoneDeviceList)
            {
                foreach (int val in pair.Value)
                {
                    Dictionary<string, object> ele = new Dictionary<string, object>();
                    {
                        ele.Add("object_type", "zoneitem");
                        ele.Add("zone_uniq_id", zoneUID);
                        ele.Add("dev_uniq_id", pair.Key);
                        ele.Add("ch_no", val);
                    }
                    vals.Add(ele);
                }
            }

            ProjectViewManager manager = ViewManager as ProjectViewManager;
            if (manager == null)
            {
                return false;
            }
            return manager.ViewManager.TuningViewManager.AddTuningZoneObjectFromProject(new Dictionary<string, object>(), vals);
        }

        #endregion

        // 非 UI 処理完了通知
        public override bool SequenceNotify(string cmd, uint resultCode, Dictionary<string /* key_name */, object /* value */> key, List<Dictionary<string, object>> vals, int progress, string msg)
        {
            // A command string that matches no branch leaves ret true. Null key or vals returns
            // false before any dispatch.
            bool ret = true;

            if (key == null || vals == null)
            {
                return false;
            }

            // Plain object adds and network device adds share the same completion handler.
            // Deletion and cut share ReplyDelObject below.
            if (cmd == "seqcmd_objects_add" || cmd == "seqcmd_network_devices_add")
            {
                ret = ReplyAddObject(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_objects_del" || cmd == "seqcmd_objects_cut")
            {
                ret = ReplyDelObject(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_objects_paste")
            {
                ret = ReplyPasteObject(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_objects_paste_to_group")
            {
                ret = ReplyPasteObjectToGroup(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_objects_duplicate")
            {
                ret = ReplyDuplicateObject(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_objects_drag_duplicate")
            {
                ret = ReplyDragDuplicateObject(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_devices_set_for_label")
            {
                ret = ReplySetDeviceLabel(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_devices_set_for_unitid")
            {
                ret = ReplySetDeviceUnitID(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_devices_set_for_dcp_config")
            {
                ret = ReplySetDeviceDCPConfig(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_ydif_devices_add")
            {
                ret = ReplyAddYDIFDevices(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_user_defined_group_pack")
            {
                ret = ReplyPackUserDefinedGroup(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_user_defined_group_unpack")
            {
                ret = ReplyUnpackUserDefinedGroup(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_sync_from_device_finished_update")
            {
                ret = ReplySyncFromDeviceFinishedUpdate(resultCode, key, vals);
            }
            else if (cmd == "seqcmd_network_devices_add_if_restore")
            {
                ret = ReplyAddNetworkDeviceIfRestore(resultCode, key, vals);
            }

            return ret;
        }

        // オブジェクト追加の処理を完了する
        public bool ReplyAddObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // このメソッドのみプロジェクト設計ビュー共通拡張
            bool sendReply(uint lResultCode, Dictionary<string, object> lKey, List<Dictionary<string, object>> lVals, int progress)
            {
                // Local helper that forwards a reply only when the key carries reply_cmd equal to
                // "view_cmd:add_restore_device". reqUID is optional and becomes an empty id when
                // absent. The helper returns true either way.
                if (lKey.ContainsKey("reply_cmd"))
                {
                    // 返すメッセージにIDを入れておく
                    string reply_cmd = lKey["reply_cmd"].ToString();	// view_cmd:add_restoreのみ通る。
                    string req_id = string.Empty;
                    if (lKey.ContainsKey("reqUID"))
                    {
                        req_id = lKey["reqUID"].ToString();
                    }
                    // ※  送りたい相手のviewに返す。送り元に返すわけではない。
                    if (reply_cmd == "view_cmd:add_restore_device")
                    {
                        ConnectorInterface.reply(req_id, reply_cmd, lKey, lVals, lResultCode, progress);
                    }
                }
                return true;
            }

            // Null input returns false without any reply.
            if (vals == null || key == null)
            {
                return false;
            }
            // A failed command forwards its result code with progress 0 to the reply target, then
            // returns false without creating any nodes.
            if (resultCode != 0)
            {
                sendReply(resultCode, key, vals, 0);
                return false;
            }

            // Undo/redo replays return true here without building nodes.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // An empty vals list does nothing, sends no reply and still returns true.
            if (0 < vals.Count)
            {
                GoCollection added_objects = new GoCollection();

                // Paired with FinishTransaction below, so every node added for this reply forms
                // one transaction.
                StartTransaction();

                // チューニングではなくプロジェクト設計∩上でのみ使用される処理。オブジェクト追加をグループへ反映するために使用する。単発オブジェクトの場合 null
                DeviceGroup putToGroup = null;
                GoCollection putToObjects = new GoCollection();

                List<Dictionary<string, object>> whole_virt_dev_lst = null;

                // An index loop is used because the node is written back into vals[i], while val
                // itself may be swapped for a database row.
                for (int i = 0; i < vals.Count; i++)
                {
                    Dictionary<string, object> val = vals[i];
                    // Rows lacking object_db_key or cursor_point are skipped silently.
                    if (val != null && val.ContainsKey("object_db_key") && val.ContainsKey("cursor_point"))
                    {
                        string db_key = val["object_db_key"].ToString();
                        string obj_type = "";
                        if (val.ContainsKey("object_type"))
                        {
                            obj_type = val["object_type"].ToString();
                        }
                        // ※ cursor_point で示されている stringlizePointF はシートビュー上での位置 (Scale済み)
                        PointF new_loc = new PointF();
                        new_loc = DesignerPoint.SimpleStringParse(new_loc, val["cursor_point"].ToString());

                        // チューニングではなくプロジェクト設計∩上でのみ使用する。putToObjectsにオブジェクトが含まれているか否かを判定するためにputToGroupが入る。
                        if (val.ContainsKey("parent_obj"))
                        {
                            putToGroup = val["parent_obj"] as DeviceGroup;
                        }

                        GoObject node = null;
                        if (obj_type == "virtual_device")
                        {
                            // Virtual devices are chosen by object_type, all other kinds by
                            // object_db_key. A row must hold every listed key and belong to this
                            // view's sheet (UniqueID), otherwise it is skipped.
                            if (!val.ContainsKey("dev_model") || !val.ContainsKey("dev_uniq_id") || !val.ContainsKey("dev_unit_id") ||
                                !val.ContainsKey("dev_label") || !val.ContainsKey("sheet_uniq_id") || val["sheet_uniq_id"].ToString() != UniqueID)
                            {
                                continue;
                            }

                            string uniq_id = val["dev_uniq_id"].ToString();
                            int unit_id = 0;
                            // An unparsable unit id leaves unit_id at 0.
                            int.TryParse(val["dev_unit_id"].ToString(), out unit_id);
                            string label = val["dev_label"].ToString();
                            string model = val["dev_model"].ToString();

                            // The full device list is fetched at most once per reply and reused
                            // for every virtual device row. Its result flag is not checked.
                            if (whole_virt_dev_lst == null)
                            {
                                whole_virt_dev_lst = new List<Dictionary<string, object>>();
                                ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref whole_virt_dev_lst);
                            }
                            foreach (Dictionary<string, object> dev_info in whole_virt_dev_lst)
                            {
                                if (dev_info.ContainsKey("dev_uniq_id") && dev_info["dev_uniq_id"].ToString() == uniq_id)
                                {
                                    // val is switched to the stored device row so status and
                                    // alert come from the database. The "obj" key added below
                                    // still goes onto the entry in vals. If no row
                                    // matches, the incoming entry is used.
                                    val = dev_info;
                                    break;
                                }
                            }
                            // The node is built from the incoming row's id, model and label.
                            // Status and alert come from val, which may now be the stored row.
                            DeviceNode device_node = new DeviceNode(uniq_id, unit_id, model, label);
                            device_node.Initialize(uniq_id);
                            device_node.SetDeviceStatus(val);
                            device_node.SetDeviceAlert(val);
                            node = device_node;
                        }
                        else if (db_key == ExternalSpeakerNode.DatabaseKey)
                        {
                            if (!val.ContainsKey("extdev_model") || !val.ContainsKey("extdev_speaker_way") || !val.ContainsKey("extdev_uniq_id")
                              || !val.ContainsKey("extdev_label") || !val.ContainsKey("sheet_uniq_id") || val["sheet_uniq_id"].ToString() != UniqueID)
                            {
                                continue;
                            }

                            string uniq_id = val["extdev_uniq_id"].ToString();
                            string model = val["extdev_model"].ToString();
                            string label = val["extdev_label"].ToString();
                            // int.Parse throws when extdev_speaker_way is not an integer; only key
                            // presence is checked above.
                            int speaker_way = int.Parse(val["extdev_speaker_way"].ToString());

                            ExternalSpeakerNode external_device_node = new ExternalSpeakerNode(uniq_id, model, speaker_way, label);
                            external_device_node.Initialize(uniq_id);
                            node = external_device_node;
                        }
                        else if (db_key == DanteDeviceNode.DatabaseKey)
                        {
                            if (!val.ContainsKey("extdev_uniq_id") || !val.ContainsKey("extdev_label") || !val.ContainsKey("object_type_name")
                              || !val.ContainsKey("sheet_uniq_id") || val["sheet_uniq_id"].ToString() != UniqueID)
                            {
                                continue;
                            }

                            string uniq_id = val["extdev_uniq_id"].ToString();
                            string label = val["extdev_label"].ToString();
                            string model = val["object_type_name"].ToString();

                            DanteDeviceNode external_device_node = new DanteDeviceNode(uniq_id, model, label);
                            external_device_node.Initialize(uniq_id);
                            node = external_device_node;
                        }
                        else if (db_key == TextNode.DatabaseKey)
                        {
                            // Text nodes need no keys and no sheet match. Each gets a fresh GUID
                            // rather than an id from the row.
                            TextNode text_node = new TextNode();
                            text_node.Initialize(GuidCreator.NewGuid());
                            node = text_node;
                        }
                        else if (db_key == DeviceGroup.DatabaseKey)
                        {
                            // User-defined groups need their id, label and a matching sheet id.
                            if (!val.ContainsKey("udgroup_uniq_id") || !val.ContainsKey("udgroup_label") || !val.ContainsKey("sheet_uniq_id") || val["sheet_uniq_id"].ToString() != UniqueID)
                            {
                                continue;
                            }
                            string uniq_id = val["udgroup_uniq_id"].ToString();
                            string label = val["udgroup_label"].ToString();

                            DeviceGroup user_defined_group = new DeviceGroup(uniq_id, label);
                            user_defined_group.Initialize(uniq_id);
                            node = user_defined_group;
                        }

                        // Rows whose kind matches no branch leave node null and add nothing.
                        if (node != null)
                        {
                            // Nodes without a target group go straight into the document and are
                            // laid out at once. Group-bound nodes are only collected here and
                            // inserted after the loop.
                            if (putToGroup == null)
                            {
                                node.Location = FindPoint(new_loc);

                                Document.Add(node);
                                LayoutUpdateForAddObject(node);
                            }
                            else
                            {
                                node.Location = FindPoint(new_loc);

                                putToObjects.Add(node);
                            }
                            added_objects.Add(node);

                            // The node is attached to the original row in vals. The undo data and
                            // the reply below therefore carry the created objects.
                            vals[i].Add("obj", node);
                        }
                    }
                }

                // Group-bound nodes are inserted in one call, and each is laid out only once it is
                // inside the group.
                if (putToGroup != null && 0 < putToObjects.Count)
                {
                    putToGroup.AddInObjects(putToObjects, this);
                    foreach (GoObject node in putToObjects)
                    {
                        LayoutUpdateForAddObject(node);
                    }
                }

                // The original key and vals are wrapped under the undo keys and raised as an
                // OBJECT_ADD change.
                Dictionary<string, object> key2 = new Dictionary<string, object>();
                key2.Add(DesignerDocument.UNDO_DATA_KEY, key);
                key2.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_ADD, (int)ProjectDocument.SubHint.OBJECT_ADD, this, 0, null, RectangleF.Empty, 0, key2, RectangleF.Empty);

                // State のアップデート
                foreach (GoObject new_obj in Selection)
                {
                    DeviceNode node = new_obj as DeviceNode;
                    if (node != null)
                    {
                        node.UpdateStatus();
                    }
                }

                // Closes the transaction opened above under the name "add object node".
                FinishTransaction("add object node");

                // Focus moves to the view, and then the newly added nodes become the selection.
                Focus();
                SelectObject(added_objects, false);

                // Success is forwarded with progress 100 under the same reply rule as failures.
                sendReply(resultCode, key, vals, 100);
            }

            return true;
        }

        public bool ReplyDelObject(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Null key, null vals or a non-zero result returns false without touching the diagram
            // or the database.
            if (key == null)
            {
                return false;
            }
            if (vals == null)
            {
                return false;
            }
            if (resultCode != 0)
            {
                return false;
            }

            // The manager is needed for both tuning-side deletion and the sheet deletion at the
            // end, so without it nothing is done.
            ProjectViewManager viewman = ViewManager as ProjectViewManager;
            if (viewman == null)
            {
                return false;
            }

            if (key.ContainsKey("undoredo"))
            {
                // チューニングページに対して削除を行う。undoredoの場合objectが処理に含まれない
                // objectを削除するとstate_updateが無くなり、notifyが正しく通知されない可能性があるので、
                // ここでchの情報を取得しておく。削除はオブジェクト削除と同時に行われるので、
                // オブジェクトの削除完了後にZoneItemをDBから削除しDBに削除したデータが上手く通知されることをトリガーに
                // DBの情報からオブジェクトを削除させる。
                var devs = new List<string>();
                {
                    // Only rows with no attached obj and object_type "virtual_device" contribute
                    // device ids.
                    foreach (Dictionary<string, object> item in vals)
                    {
                        if (item.ContainsKey("obj") == false)
                        {
                            if (item.ContainsKey("object_type"))
                            {
                                if (item["object_type"].ToString() == "virtual_device")
                                {
                                    if (item.ContainsKey("dev_uniq_id"))
                                    {
                                        string uniqid = item["dev_uniq_id"].ToString();
                                        devs.Add(uniqid);
                                    }
                                }
                            }
                        }
                    }
                }

                // Every zone is read, then its zone items, and items whose device is among the
                // removed ids are kept. Each kept row copies the zone's id and type, with ch_no
                // kept in text form.
                if (0 < devs.Count)
                {
                    // zoneitemの情報を最新の情報を取得する。
                    var zone_vals = new List<Dictionary<string, object>>();
                    {
                        var zoneList = new List<Dictionary<string, object>>();
                        // A failure of either query returns false. In that case the tuning items
                        // are not deleted, and the selection and sheet steps at the end are not
                        // reached.
                        if (ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref zoneList) == false)
                        {
                            return false;
                        }

                        foreach (var zoneitem in zoneList)
                        {
                            // Every zone row is expected to carry "zone_uniq_id", and every zone
                            // item row "dev_uniq_id" and "ch_no". A zone without "zone_type" uses
                            // an empty type. Any other missing key throws here instead of being skipped.
                            string zone_uniqid = zoneitem["zone_uniq_id"].ToString();
                            string zone_type = zoneitem.ContainsKey("zone_type") ? zoneitem["zone_type"].ToString() : "";
                            var key_obj = new Dictionary<string, object>();
                            {
                                key_obj.Add("zone_uniq_id", zone_uniqid);
                            }
                            List<Dictionary<string, object>> inzonevallst = new List<Dictionary<string, object>>();
                            if (ConnectorInterface.get("sc_cmd:zoneitem", key_obj, ref inzonevallst) == false)
                            {
                                return false;
                            }
                            foreach (Dictionary<string, object> inzoneval in inzonevallst)
                            {
                                string dev_uniqid = inzoneval["dev_uniq_id"].ToString();
                                if (devs.Contains(dev_uniqid))
                                {
                                    string ch_no = inzoneval["ch_no"].ToString();

                                    var ele = new Dictionary<string, object>();
                                    {
                                        ele.Add("object_type", "zoneitem");
                                        ele.Add("zone_uniq_id", zone_uniqid);
                                        ele.Add("dev_uniq_id", dev_uniqid);
                                        ele.Add("ch_no", ch_no);
                                        ele.Add("zone_type", zone_type);
                                    }
                                    zone_vals.Add(ele);
                                }
                            }
                        }
                    }
                    if (0 < zone_vals.Count)
                    {
                        viewman.DeleteDeviceObjectForTuning(zone_vals);
                    }
                }
            }
            else
            {
                // Lock処理の変更に伴い、DB削除の順序を変更。まずデバイスの情報を取っておき、分かり易くする
                List<Dictionary<string, object>> db_del_list_normal = new List<Dictionary<string, object>>();
                List<Dictionary<string, object>> db_del_list_zoneitem = new List<Dictionary<string, object>>();

                // Paired with FinishTransaction below, so all removals in this branch form one
                // transaction.
                StartTransaction();

                GoCollection delObjects = new GoCollection();
                // SC2C の削除レスポンスによって不整合が起きる可能性があるため
                // Document.Remove を先に読んでおき, 後から送って来た応答の影響を受けないように
                // 画面上は先に消しておく
                for (int i = 0; i < vals.Count; i++)
                {
                    Dictionary<string, object> key2 = vals[i];
                    if (key2.ContainsKey("obj"))
                    {
                        GoObject node = key2["obj"] as GoObject;
                        if (node != null)
                        {
                            delObjects.Add(node);
                        }
                    }
                }

                // The second pass removes every attached node except groups. A row whose obj is
                // not a GoObject is dropped from both lists. A row with no obj goes to the normal
                // list unless it is a zone item.
                for (int i = 0; i < vals.Count; i++)
                {
                    Dictionary<string, object> key2 = vals[i];
                    if (key2.ContainsKey("obj"))
                    {
                        GoObject node = key2["obj"] as GoObject;
                        if (node == null)
                        {
                            continue;
                        }
                        if (node is DeviceNode)
                        {
                            DeviceNode dev = node as DeviceNode;

                            // A device's DCP configuration is stored on its row before removal, so
                            // the undo data still holds it.
                            List<Dictionary<string, object>> dcp_list = new List<Dictionary<string, object>>();
                            dev.GetDeviceDCPConfig(ref dcp_list);
                            if (0 < dcp_list.Count)
                            {
                                key2.Add("dev_dcp_config_list", dcp_list);
                            }
                        }
                        else if (node is DeviceGroup)
                        {
                            // グループは関連オブジェクトの処理後に削除する
                            continue;
                        }

                        Document.Remove(node);
                    }
                    else if (key2.ContainsKey("object_type") && key2["object_type"].ToString() == "zoneitem")
                    {
                        db_del_list_zoneitem.Add(key2);
                        continue;
                    }
                    db_del_list_normal.Add(key2);
                }

                // オブジェクトが削除された後に削除したオブジェクトと関連を持つスピーカブロックやDCPオブジェクトの処理を進める
                for (int i = 0; i < vals.Count; i++)
                {
                    Dictionary<string, object> key2 = vals[i];
                    if (key2.ContainsKey("obj"))
                    {
                        GoObject obj = key2["obj"] as GoObject;
                        if (obj is DeviceGroup)
                        {
                            GoObject[] dcps = (obj as DeviceGroup).GetTypeMatchObjects(obj as DeviceGroup, typeof(IDesignerObject)).ToArray();
                            foreach (GoObject dcp in dcps)
                            {
                                if (dcp is DCP)
                                {
                                    DCP dcpnode = dcp as DCP;
                                    if (dcpnode != null)
                                    {
                                        DeviceNode dev = dcpnode.GetConnectDevice();
                                        // A DCP whose device is also being deleted stays in the
                                        // group and goes away with it.
                                        if (dev != null && !delObjects.Contains(dev))
                                        {
                                            if (dcp.Parent is DeviceGroup)
                                            {
                                                // The climb starts at the DCP's group's parent and
                                                // skips ancestors that are themselves being deleted.
                                                // Example: DCP in A, A in B, B in C; with B deleted
                                                // and C kept, the climb passes B and stops at C,
                                                // which receives the DCP.
                                                DeviceGroup parentGroup = dcp.Parent.Parent as DeviceGroup;
                                                while (parentGroup != null)
                                                {
                                                    // 関連を持つデバイスがグループだった場合、グループの移動可否をチェック可能になるまで遡る
                                                    if (!delObjects.Contains(parentGroup))
                                                    {
                                                        break;
                                                    }
                                                    parentGroup = parentGroup.Parent as DeviceGroup;
                                                }

                                                // With no surviving ancestor group, the DCP is added
                                                // back to the default layer as a top-level object.
                                                if (parentGroup == null)
                                                {
                                                    // グループではなく、依存しているストラクチャーから外されただけならば独立させる
                                                    Document.DefaultLayer.AddCollection(new GoCollection() { dcp }, true);
                                                    Document.DefaultLayer.MoveAfter(dcp.Parent, dcp);
                                                }
                                                else
                                                {
                                                    parentGroup.AddInObjects(new GoCollection() { dcp }, this);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The group is removed only after its surviving DCPs are moved out.
                            // Its row joins the normal list after all non-group rows.
                            Document.Remove(obj);
                            db_del_list_normal.Add(key2);
                        }
                    }
                }
               
                // Zone items are sent for tuning deletion after the diagram objects are gone.
                if (0 < db_del_list_zoneitem.Count)
                {
                    viewman.DeleteDeviceObjectForTuning(db_del_list_zoneitem);
                }

                // The undo data holds only the normal rows. Zone items are left out of
                // OBJECT_DELETE.
                Dictionary<string, object> key3 = new Dictionary<string, object>();
                key3.Add(DesignerDocument.UNDO_DATA_KEY, key);
                key3.Add(DesignerDocument.UNDO_DATA_VALS, db_del_list_normal);
                Document.RaiseChanged((int)ProjectDocument.Hint.OBJECT_DELETE, (int)ProjectDocument.SubHint.OBJECT_DELETE, this, 0, null, RectangleF.Empty, 0, key3, RectangleF.Empty);

                FinishTransaction("del object node");
            }
            // DBの削除が正常に成功した場合呼び出すようにする
            SelectObject();
            // Both the undo/redo path and the normal path end here, passing the full vals list,
            // zone items included, to sheet deletion.
            viewman.ViewManager.DeleteDeviceSheet(vals);

            return true;
        }
    }
}
