/*
 * Extends the project sheet view with editor and sheet operations. It reports which edit commands
 * are enabled as one bit-flag value and switches the sheet into stamping mode. It collects
 * external speakers and the devices wired to them, and opens device, speaker or group editors for
 * the current selection. Device data is fetched in bulk through ConnectorInterface, filtered with
 * the device description reader and the designer database, and then passed back to the view
 * manager or a posted request. Dialog helpers send a request list to the connector and read the
 * user's choice back from its first entry, returning false on any missing key or cancelled result.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing.Printing;
using Designer.Database;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// プロジェクトシートdiagramViewクラス
    /// </summary>
    partial class ProjectDrawView : DesignerDrawView
    {
        //--------------------------------------------------
        // define
        //--------------------------------------------------
        public static readonly string DatabaseKey_Device = "Device";


        /// <summary>
        /// 機能制御情報取得
        /// </summary>
        /// <param name="key">キー（予約）</param>
        /// <param name="vals">値</param>
        /// <returns>実行結果</returns>
        public override bool GetFuncEnable(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            //引数チェック
            if (key == null) { return false; }
            // The key map is only checked for null and is not read otherwise. Results are appended
            // to vals, so entries already in it are kept.
            if (vals == null) { return false; }

            // 機能有効フラグ取得
            bool undoable = this.CanUndo();
            // Undo, redo, cut, alignment, grouping and wire bundling come straight from view
            // queries. Copy, delete, duplicate and the two paste-related flags start false and
            // depend on the selection loop below.
            bool redoable = this.CanRedo();
            bool cutable = this.CanCut();
            bool copyable = false;
            // Paste is enabled only when the shared clipboard data is compatible. The two
            // paste-dependent flags below also require this value.
            bool pasteable = GlobalTemporaryInstance.instance().CopyData.IsCopyCompatible;
            bool pasteDevParam = false;
            bool addToConfigSheet = false;
            bool deletable = false;
            bool duplicatable = false;
            bool locationAlignable = this.CanLocationAlign();
            bool sizeAlignable = this.CanSizeAlign();
            bool createGroup = this.CanCreateGroup();
            bool packGroup = this.CanUnpackGroup();
            bool unbundleWires = this.CanUnbundleWires();
            bool bundleble = this.CanBundleWires();

            // 選択情報よりコピー/ペースト/プロパティが有効かチェックする
            foreach (GoObject o in this.Selection)
            {
                // Selected objects that do not implement IDesignerObject add nothing to any flag.
                // For the others, one capable object is enough to enable a command for the whole
                // selection.
                IDesignerObject obj = o as IDesignerObject;
                if (obj != null)
                {
                    // コピー可能オブジェクトがある
                    if (o.CanCopy()) { copyable = true; }
                    // 削除可能オブジェクトがある
                    if (o.CanDelete()) { deletable = true; }
                    // 複製可能オブジェクトがある
                    if (obj.CanDuplicate()) { duplicatable = true; }
                    // 貼り付け可能オブジェクトがある
                    if (obj.CanPasteParameters() && pasteable) { pasteDevParam = true; }
                    // コンフィグシートにコピー可能オブジェクトがある
                    if (obj is DeviceGroup && pasteable) { addToConfigSheet = true; }
                }
            }
            // Each command takes a fixed power-of-two bit. Undo is 1, redo 2, cut 4, copy 8 and
            // paste 16, up to bundling at 32768. For example, with only undo and copy available
            // the result is 1 | 8 = 9.
            uint flags = 0;
            flags |= (uint)(undoable ? 1 : 0);
            flags |= (uint)(redoable ? 2 : 0);
            flags |= (uint)(cutable ? 4 : 0);
            flags |= (uint)(copyable ? 8 : 0);
            flags |= (uint)(pasteable ? 16 : 0);
            flags |= (uint)(pasteDevParam ? 32 : 0);
            flags |= (uint)(addToConfigSheet ? 64 : 0);
            flags |= (uint)(deletable ? 128 : 0);
            flags |= (uint)(duplicatable ? 256 : 0);
            flags |= (uint)(locationAlignable ? 512 : 0);
            flags |= (uint)(sizeAlignable ? 1024 : 0);
            flags |= (uint)(createGroup ? 2048 : 0);
            flags |= (uint)(packGroup ? 4096 : 0);
            // Unbundling uses 16384 and bundling 32768, so a caller that decodes these flags must
            // use these same bit values.
            flags |= (uint)(unbundleWires ? 16384 : 0);
            flags |= (uint)(bundleble ? 32768 : 0);

            Dictionary<string, object> val = new Dictionary<string, object>();
            // The combined flags travel as a uint under the single key "func_enable_flags", in one
            // map appended to vals.
            val.Add("func_enable_flags", flags);

            vals.Add(val);

            return true;
        }

        /// <summary>
        /// 外部機器の繋がっているDante機器の情報を取得
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, object>> GetLinkConnectedInfo()
        {
            // Returns one map per external speaker node found at the top level of the document. It
            // is empty when there is no document or no speakers.
            List<Dictionary<string,object>> infoList = new List<Dictionary<string,object>>();

            // The view's Document is cast to GoDocument, and a failed cast leaves the result list
            // empty rather than raising an error.
            GoDocument doc = this.Document as GoDocument;
            if (doc != null)
            {
                foreach (GoObject o in doc)
                {

                    ExternalSpeakerNode spk = o as ExternalSpeakerNode;
                    //外部スピーカデバイス
                    if (spk != null)
                    {
                        // Uses the per-speaker overload, so a speaker without usable database info
                        // still adds an empty map to the list.
                        infoList.Add(this.GetLinkConnectedInfo(spk));
                    }
                }
            }

            return infoList;
        }

        /// <summary>
        /// 外部機器の繋がっているDante機器の情報を取得
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> GetLinkConnectedInfo(ExternalSpeakerNode speaker)
        {
            // The caller always gets a map back. It is empty for a null speaker or for one whose
            // database info is not a DBExternalSpeaker.
            Dictionary<string, object> val = new Dictionary<string, object>();

            if (speaker == null) return val;
            DBExternalSpeaker dbObject = speaker.DatabaseInfo as DBExternalSpeaker;
            if (dbObject == null) return val;

            val.Add("extdev_uniq_id", speaker.DeviceUID);
            val.Add("extdev_model", speaker.ModelName);
            val.Add("extdev_label", speaker.DeviceLabel);
            val.Add("extdev_speaker_way", speaker.Way);
            // The speaker type is looked up by model name in the speaker's database record, not
            // stored on the node.
            val.Add("extdev_speaker_type", dbObject.GetSpeakerType(speaker.ModelName) );
            ExternalSpeakerInterface spkInterface = null;
            // Walks the speaker's child objects and keeps the first ExternalSpeakerInterface.
            // Without one, the map returns with device fields only and no port list.
            foreach (GoObject o in (GoGroup)speaker)
            {
                if (o is ExternalSpeakerInterface)
                {
                    spkInterface = o as ExternalSpeakerInterface;
                    break;
                }
            }
            if (spkInterface == null) return val;

            List<Dictionary<string, object>> ports = new List<Dictionary<string,object>>();
            // Only the interface's left-side ports are reported. Any that are not Port instances
            // are skipped.
            for (int i = 0; i < spkInterface.LeftPortsCount; ++i)
            {
                Dictionary<string, object> portInfo = new Dictionary<string, object>();
                Port port = spkInterface.GetLeftPort(i) as Port;
                if (port == null) continue;

                portInfo.Add("connect_port_inedx", port.No);
                portInfo.Add("connect_port_name", port.ToolTipName);
                portInfo.Add("connect_port_label", port.Label.Text);
                // The port map is added to the list before the peer fields are filled. Because the
                // list holds a reference to the same dictionary, keys added afterwards still
                // appear in the entry.
                ports.Add(portInfo);

                // Only the first link on a port is followed. An unlinked port keeps just its own
                // three fields.
                if (0 < port.Links.Count())
                {
                    DesignerLink link = port.Links.First as DesignerLink;
                    if (link != null)
                    {
                        // The peer is whichever end of the link is not this port, so the lookup
                        // works no matter which direction the link was drawn.
                        Port peerPort = (port == link.FromPort ? link.ToPort as Port : link.FromPort as Port);
                        if (peerPort != null)
                        {
                            // The peer fields are written only when the far port sits on a
                            // DeviceInterface whose parent is a DeviceNode. The presence of
                            // "dev_uniq_id" therefore marks a port wired to a device, and the
                            // speaker editors test exactly that key.
                            DeviceInterface devInterface = peerPort.Node as DeviceInterface;
                            if (devInterface != null)
                            {
                                DeviceNode devNode = devInterface.Parent as DeviceNode;
                                if (devNode != null)
                                {
                                    portInfo.Add("dev_uniq_id", devNode.DeviceUID);
                                    portInfo.Add("dev_unit_id", devNode.UnitID);
                                    portInfo.Add("dev_model", devNode.ModelName);
                                    portInfo.Add("dev_label", devNode.DeviceLabel);
                                    portInfo.Add("port_no", peerPort.No);
                                    portInfo.Add("port_name", peerPort.ToolTipName);
                                    portInfo.Add("port_label", peerPort.Label.Text);
                                }
                            }
                        }
                    }
                }
                    
            }

            if (0 < ports.Count)
            {
                // The "extdev_speaker_ports" key is omitted entirely when the interface has no
                // usable left ports, rather than holding an empty list.
                val.Add("extdev_speaker_ports", ports);
            }
            return val;
        }

        /// <summary>
        /// デバイス編集モードに設定
        /// </summary>
        /// <param name="key">キー（予約）</param>
        /// <param name="vals">マップの配列</param>
        public override bool SetSheetMode(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            //値情報が不正
            if (vals == null) return false;

            //値情報が不正
            if (vals.Count <= 0) return false;
            // Only the first map is read. Any later entries in vals are ignored here, although the
            // whole list is still passed to the base class.
            Dictionary<string, object> val = vals.First();
            if (val.ContainsKey("sheet_mode") == false) return false;

            // Nothing happens when the requested mode equals the current one. The method still
            // returns true in that case.
            string nowMode = this.Mode;
            string setMode = val["sheet_mode"].ToString();
            if (nowMode != setMode)
            {
                switch (setMode)
                {
                    // Stamping mode replaces the active tool with a ProjectStampTool built from
                    // the request map, then takes focus so that input reaches the new tool.
                    case "stamping":
                        //モード切替
                        this.Tool = new ProjectStampTool(val, this);
                        this.RequestFocus();
                        break;
                    default:
                        // Any mode other than stamping is delegated to the base view with the
                        // original arguments.
                        base.SetSheetMode(key, vals);
                        break;

                }
            }

            // Returns true whenever a valid sheet_mode was supplied, whether or not the mode
            // changed, and regardless of what the base call did.
            return true;
        }

        /// <summary>
        /// 自由設定のコンフィグデバイスをシートへ追加
        /// </summary>
        /// <param name="devs">対象のデバイスリスト</param>
        /// <returns>実行結果</returns>
        public virtual bool SaveFreeConfigDeviceSheet(List<DeviceNode> devs)
        {
            // コネクタ未登録
            DesignerViewManager manager = this.ViewManager;
            // Without a view manager there is nowhere to send the sheets, so the method stops
            // before querying the connector.
            if (manager == null) { return false; }

            List<Dictionary<string, object>> setinfo;


            // SiteCtrlからデバイス情報一括取得
            setinfo = new List<Dictionary<string, object>>();
            // Builds one request entry per device, holding only its UID. The connector call below
            // is expected to fill the remaining device fields into these same entries.
            foreach (DeviceNode dev in devs)
            {
                var map = new Dictionary<string, object>();
                map.Add("dev_uniq_id", dev.DeviceUID);
                setinfo.Add(map);
            }
            // setinfo is passed by ref and read afterwards, so the loop below works on whatever
            // the connector leaves in the list.
            if (!ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref setinfo)) { return false; }

            // 各シートへのコンバータを作成
            List<Dictionary<string, object>> ca_info;
            ca_info = new List<Dictionary<string, object>>();
            // Entries missing a UID or model are skipped one by one. A failed series lookup,
            // however, aborts the whole method with false.
            foreach (Dictionary<string, object> val in setinfo)
            {
                //値不正
                if (val.ContainsKey("dev_uniq_id") == false) { continue; }
                if (val.ContainsKey("dev_model") == false) { continue; }
                // Despite its name, devID holds the model string, and it is used as the lookup key
                // for the series.
                string devID = val["dev_model"].ToString();

                // デバイスシリーズ名取得
                string seriesName = "Fixed";
                // seriesName starts as "Fixed" and is passed by ref, so the reader may replace it.
                // If it does not, the device is treated as non-Free and skipped.
                if (DevDescReaderInstance.instance().GetDevDescForConfig(ref seriesName, devID) == false) { return false; }

                // Freeでなければ対象外
                if(seriesName != "Free") { continue; }

                // コンフィグシートパス取得
                var sheetInfo = new Dictionary<string, object>();
                sheetInfo.Add("dev_uniq_id", val["dev_uniq_id"].ToString());
                ca_info.Add(sheetInfo);
            }

            // The manager is called only when at least one Free device remains. The method returns
            // true whether or not any were found.
            if (0 < ca_info.Count)
            {
                // 各シートにコンバータを作成
                //コネクタの取得
                manager.SaveFreeConfigDeviceSheet(ca_info);
            }

            return true;
        }

        /// <summary>
        /// デバイスシートの表示
        /// </summary>
        /// <param name="devToOpenCptInfo">デバイスUIDごとの配置対象物情報</param>
        /// <returns>実行結果</returns>
        public virtual bool OpenDeviceSheet(Dictionary<string, List<Dictionary<string, object>>> devToOpenCptInfo)
        {
            // コネクタ未登録
            if (this.ViewManager == null) { return false; }

            // devToOpenCptInfo maps device UIDs to the objects to place on each device sheet. Its
            // keys alone form the connector request.
            List<Dictionary<string, object>> setinfo;

            // SiteCtrlからデバイス情報一括取得
            setinfo = new List<Dictionary<string, object>>();
            foreach (string key in devToOpenCptInfo.Keys)
            {
                var map = new Dictionary<string, object>();
                map.Add("dev_uniq_id", key);
                setinfo.Add(map);
            }

            // As with the free-config save, the connector fills in device details such as unit ID,
            // model and label for each requested UID.
            if (!ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref setinfo)) { return false; }

            List<Dictionary<string, object>> open_info;
            open_info = new List<Dictionary<string, object>>();
            // An entry lacking any of the four identity keys is skipped quietly. A series lookup
            // or sheet lookup failure, by contrast, stops the whole call with false.
            foreach (Dictionary<string, object> val in setinfo)
            {
                //値不正
                if (val.ContainsKey("dev_uniq_id") == false) { continue; }
                if (val.ContainsKey("dev_unit_id") == false) { continue; }
                if (val.ContainsKey("dev_model") == false) { continue; }
                if (val.ContainsKey("dev_label") == false) { continue; }
                //機器コンフィグシート呼出用
                //ユニット定義リーダ取得
                string devModel = val["dev_model"].ToString();
                string devSeries = string.Empty;
                // The series name found here selects which sheet definition the designer database
                // supplies.
                if (DevDescReaderInstance.instance().GetDevDescForSeries(ref devSeries, devModel) == false) { return false; }

                //ユニット定義リーダ取得
                DBSheet dbsheet = DesignerDatabaseInstance.instance().GetSupportedSheet(devSeries);
                if (dbsheet == null) { return false; }

                // コンフィグシートパス取得
                string configSheetPath = dbsheet.GetConfigSheet(devModel);

                string devUID = val["dev_uniq_id"].ToString();

                var sheetInfo = new Dictionary<string, object>();
                sheetInfo.Add("dev_uniq_id", devUID);
                sheetInfo.Add("dev_unit_id", val["dev_unit_id"].ToString());
                sheetInfo.Add("dev_model", devModel);
                sheetInfo.Add("dev_label", val["dev_label"].ToString());
                sheetInfo.Add("dev_series", devSeries);

                if (configSheetPath != string.Empty)
                {
                    sheetInfo.Add("config_sheet_path", configSheetPath);
                }

                // シートレイヤー（拡張読み込み）取得
                if (dbsheet.Layer != string.Empty)
                {
                    sheetInfo.Add("sheet_layer", dbsheet.Layer);
                }

                // デバイスシートに開いて配置する対象物情報（コピーやバンドル等）
                if( devToOpenCptInfo.ContainsKey(devUID) )
                {
                    if( 0 < devToOpenCptInfo[devUID].Count)
                    {
                        sheetInfo.Add("list", devToOpenCptInfo[devUID]);
                    }
                }

                open_info.Add(sheetInfo);
            }

            // デバイスシートを開く
            if (0 < open_info.Count)
            {
                // Opening is not done directly. It is posted as a request tagged to show device
                // sheets, and the collected entries are carried as its payload.
                PostRequestInfo prInfo = new PostRequestInfo();
                prInfo.Tag = ProjectDrawView.POST_REQ_TAG_SHOW_DEVICE_SHEET;
                prInfo.Info = open_info;

                PostRequest(prInfo);
            }

            // Returns true even when no entries survived filtering and nothing was posted.
            return true;
        }

        /// <summary>
        /// エディタ起動
        /// </summary>
        /// <returns>実行結果</returns>
        public override bool OpenEditor()
        {
            // Each selected object falls into the first matching category, checked in the order
            // device node, external speaker, then device group. Objects of other types are
            // ignored.
            List<DeviceNode> devices = new List<DeviceNode>();
            List<ExternalSpeakerNode> speakers = new List<ExternalSpeakerNode>();
            List<DeviceGroup> groupList = new List<DeviceGroup>();
            foreach (GoObject o in this.Selection)
            {
                if (o is DeviceNode)
                {
                    devices.Add(o as DeviceNode);
                }
                else if( o is ExternalSpeakerNode)
                {
                    speakers.Add(o as ExternalSpeakerNode);
                }
                else if( o is DeviceGroup)
                {
                    groupList.Add(o as DeviceGroup);
                }
            }

            // Each editor is launched only when its category is non-empty. Their results are
            // discarded, so this method reports true regardless.
            if (0 < devices.Count)
            {
                this.OpenDeviceEditor(devices);
            }

            if (0 < speakers.Count)
            {
                this.OpenSpeakerEditor(speakers);
            }

            if (0 < groupList.Count)
            {
                this.OpenGroupEditor(groupList);
            }

            return true;
        }

        /// <summary>
        /// デバイスエディターの起動
        /// </summary>
        /// <typeparam name="List<DeviceNode>">エディターを起動するデバイスのリスト</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenDeviceEditor(List<DeviceNode> devices)
        {
            //入力キーの組み立て
            var inKey = new Dictionary<string, object>();
            // The device editor request carries this sheet's unique ID. The speaker and group
            // requests do not.
            inKey.Add("sheet_uniq_id", this.UniqueID);
            inKey.Add("editor_type", "Device");

            //入力値の組み立て
            var inVal = new List<Dictionary<string, object>>();
            foreach (DeviceNode dev in devices)
            {
                DBDevice dbDev = dev.DatabaseInfo as DBDevice;
                // Only devices whose type info names an editor are sent. The editor's ID, type and
                // path are nested under "editor_info" within each device entry.
                DeviceTypeInfo typeInfo = dbDev.GetDeviceTypeInfo(dev.ModelName);
                if (typeInfo.Editor != null)
                {
                    var data = new Dictionary<string, object>();
                    data.Add("dev_uniq_id", dev.DeviceUID);
                    data.Add("dev_model", dev.ModelName);
                    data.Add("dev_series", dev.SeriesName);
                    data.Add("dev_unit_id", dev.UnitID);
                    data.Add("dev_label", dev.DeviceLabel);

                    // エディタ情報取得
                    var editor = new Dictionary<string, object>();
                    editor.Add("editor_id", typeInfo.Editor.EditorID);
                    editor.Add("editor_type", typeInfo.Editor.EditorType);
                    editor.Add("editor_path", typeInfo.Editor.Path);
                    data.Add("editor_info", editor);

                    inVal.Add(data);
                }
            }

            // If no selected device has an editor, the connector is not called and the result is
            // false.
            bool ret = true;
            if(0 < inVal.Count)
            {
                ret = ConnectorInterface.set( "editor_show_editor", inKey, inVal);
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 外部スピーカーデバイスエディターの起動
        /// </summary>
        /// <typeparam name="List<ExternalSpeakerNode>">エディターを起動するデバイスのリスト</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenSpeakerEditor(List<ExternalSpeakerNode> speakers)
        {
            //入力キーの組み立て
            var inKey = new Dictionary<string, object>();
            inKey.Add("editor_type", "Speaker");

            //入力値の組み立て
            var inVal = new List<Dictionary<string, object>>();
            foreach (ExternalSpeakerNode speaker in speakers)
            {
                // Reuses the link-collection method, so every port entry and peer field that the
                // editor receives comes from the same walk of the speaker's interface.
                Dictionary<string, object> info = this.GetLinkConnectedInfo(speaker);
                if (info.ContainsKey("extdev_speaker_ports"))
                {
                    List<Dictionary<string, object>> outports = info["extdev_speaker_ports"] as List<Dictionary<string, object>>;
                    if (outports != null)
                    {
                        foreach (Dictionary<string, object> outport in outports)
                        {
                            // A speaker is sent only if at least one of its left ports reports a
                            // peer device UID. The break keeps it from being added more than once.
                            if (outport.ContainsKey("dev_uniq_id"))
                            {
                                // 1つでも接続している場合だけ
                                inVal.Add(info);
                                break;
                            }
                        }
                    }
                }
            }

            bool ret = true;
            if (0 < inVal.Count)
            {
                ret = ConnectorInterface.set("editor_show_editor", inKey, inVal);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 外部スピーカーデバイスエディターの起動
        /// </summary>
        /// <typeparam name="List<ExternalSpeakerNode>">エディターを起動するデバイスのリスト</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenMultipleSpeakerEditor(List<ExternalSpeakerNode> speakers)
        {
            //入力キーの組み立て
            var inKey = new Dictionary<string, object>();
            // Unlike the single speaker editor, this request is capped at a combined total of six
            // ways across the accepted speakers.
            inKey.Add("editor_type", "MultiSpeaker");

            //入力値の組み立て
            int speakerWayCnt = 0;
            var inVal = new List<Dictionary<string, object>>();
            foreach (ExternalSpeakerNode speaker in speakers)
            {
                Dictionary<string, object> info = this.GetLinkConnectedInfo(speaker);
                if (info.ContainsKey("extdev_speaker_ports"))
                {
                    List<Dictionary<string, object>> outports = info["extdev_speaker_ports"] as List<Dictionary<string, object>>;
                    if (outports != null)
                    {
                        foreach (Dictionary<string, object> outport in outports)
                        {
                            if (outport.ContainsKey("dev_uniq_id"))
                            {
                                int w = 0;
                                // The way count is parsed from the speaker map. If parsing fails,
                                // the speaker is still accepted but adds nothing to the total.
                                if (int.TryParse(info["extdev_speaker_way"].ToString(), out w))
                                {
                                    int totalWayCnt = speakerWayCnt + w;
                                    // Trace for speakers of 2, 2 and 3 ways: the totals run 2 and
                                    // then 4. Adding 3 gives 7, which is over 6, so the third
                                    // speaker is dropped and the next speaker is still tried.
                                    if (totalWayCnt > 6)
                                    {
                                        // 6以上になる場合は以降の配列は未使用
                                        break;
                                    }
                                    speakerWayCnt = totalWayCnt;
                                }

                                // 1つでも接続している場合だけ採用
                                inVal.Add(info);
                                break;
                            }
                        }

                        // Once the total reaches exactly 6, for example 2 plus 4, no further
                        // speakers are examined at all.
                        if (speakerWayCnt >= 6)
                        {
                            // 6に達した場合は以降採用しない
                            break;
                        }
                    }
                }
            }

            bool ret = true;
            if (0 < inVal.Count)
            {
                // The accepted speakers go to the same editor_show_editor command, with the
                // "MultiSpeaker" editor type.
                ret = ConnectorInterface.set("editor_show_editor", inKey, inVal);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// グループデバイスエディターの起動
        /// </summary>
        /// <typeparam name="List<DeviceGroup>">エディターを起動するグループのリスト</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenGroupEditor(List<DeviceGroup> groups)
        {
            //入力キーの組み立て
            var inKey = new Dictionary<string, object>();
            inKey.Add("editor_type", "UserDefinedGroup");

            //入力値の組み立て
            var inVal = new List<Dictionary<string, object>>();
            foreach (DeviceGroup group in groups)
            {
                // Groups whose database info is not a DBDeviceGroup, or that define no editor, are
                // left out of the request.
                DBDeviceGroup dbGroup = group.DatabaseInfo as DBDeviceGroup;
                if (dbGroup != null)
                {
                    if (dbGroup.Editor != null)
                    {
                        var editor = new Dictionary<string, object>();
                        editor.Add("editor_id", dbGroup.Editor.EditorID);
                        editor.Add("editor_type", dbGroup.Editor.EditorType);
                        editor.Add("editor_path", dbGroup.Editor.Path);

                        var data = new Dictionary<string, object>();
                        data.Add("udgroup_uniq_id", group.GroupUID);
                        data.Add("udgroup_label", group.GroupLabel);
                        data.Add("editor_info", editor);

                        var addList = new List<Dictionary<string, object>>();
                        // Lists the UID of each DeviceNode found within the group. The "list" key
                        // is omitted when the group has none.
                        foreach (DeviceNode dev in group.GetTypeMatchObjects(group, typeof(DeviceNode)))
                        {
                            var content = new Dictionary<string, object>();
                            content.Add("dev_uniq_id", dev.DeviceUID);
                            addList.Add(content);
                        }

                        if (addList.Count > 0)
                        {
                            data.Add("list", addList);
                        }

                        inVal.Add(data);
                    }
                }
            }

            bool ret = true;
            if (0 < inVal.Count)
            {
                ret = ConnectorInterface.set("editor_show_editor", inKey, inVal);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// YDIFコンフィグ選択ダイアログの起動
        /// </summary>
        /// <typeparam name="List<string>">配置先のレイアウトパスリスト（一番目の要素の指定が必要）</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenYDIFConfigSelectDialog(ref List<Dictionary<string, object>> addDevList)
        {
            // addDevList belongs to the caller and is passed by ref, so the dialog's results are
            // returned to the caller through that same list.
            bool ret;
            //ダイアログ情報取得
            ret = ConnectorInterface.get("main_window_show_ydif_config_wizard_dialog", new Dictionary<string, object>(), ref addDevList);
            if (ret == false) { return false; }

            //未取得は未知デバイス起動
            if (addDevList.Count <= 0) { return false; }

            return true;
        }

        /// <summary>
        /// デバイス選択ダイアログの起動
        /// </summary>
        /// <typeparam name="string">配置するデバイスのシリーズ</typeparam>
        /// <typeparam name="string">配置するデバイスのモデル</typeparam>
        /// <typeparam name="List<int>">遷移デバイスのユニットID</typeparam>
        /// <typeparam name="string">配置するデバイスのラベル</typeparam>
        /// <typeparam name="Dictionary<string, object>">デバイスの機能拡張情報</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenDeviceSelectDialog(string series, string model, ref List<int> unitIDs, ref string label, ref Dictionary<string, object> option)
        {
            bool ret;

            // The request list holds one entry with the model and series to place. The dialog's
            // answer is read back from the first entry of the same list.
            List<Dictionary<string, object>> addDevList = new List<Dictionary<string, object>>();
            Dictionary<string, object> devInfo = new Dictionary<string, object>();
            devInfo.Add("dev_model", model);
            devInfo.Add("dev_series", series);
            addDevList.Add(devInfo);

            //ダイアログ情報取得
            ret = ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref addDevList);
            if (ret == false) { return false; }

            //未取得は未知デバイス起動
            if (addDevList.Count <= 0) { return false; }


            var map = addDevList[0];
            if (map.ContainsKey("dialog_result") == false) { return false; }
            if (map.ContainsKey("dev_add_unitids") == false) { return false; }
            if (map.ContainsKey("dev_label") == false) { return false; }
            int result = 0;
            if (Int32.TryParse(map["dialog_result"].ToString(), out result) == false) { return false; }
            // A dialog_result of 0 means the user did not confirm, so no output parameter is
            // touched.
            if (result == 0) { return false; }

            // ダイアログで選択した配置結果
            string[] ids = (map["dev_add_unitids"].ToString()).Split(',');
            // The unit IDs arrive as one comma-separated string and are appended to the caller's
            // list. For example, "3,4" adds 3 and 4 after any IDs already there.
            foreach (string id in ids) { unitIDs.Add(int.Parse(id)); }
            label = map["dev_label"].ToString();

            // Capacity and sampling-rate options are copied into the caller's map only when the
            // dialog returned them.
            if (map.ContainsKey("dev_capacity"))
            {
                option.Add("dev_capacity", map["dev_capacity"]);
            }
            if (map.ContainsKey("dev_fs"))
            {
                option.Add("dev_fs", map["dev_fs"]);
            }
            return true;
        }

        /// <summary>
        /// 外部スピーカーデバイス選択ダイアログの起動
        /// </summary>
        /// <typeparam name="int">配置する数</typeparam>
        /// <typeparam name="string">配置するデバイスのモデル</typeparam>
        /// <typeparam name="string">配置するデバイスのラベル</typeparam>
        /// <typeparam name="int">1本あたりの出力数</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenExternalSpeakerSelectDialog(ref int count, ref string model, ref string label, ref int way)
        {
            //入力キーの組み立て
            var inKey = new Dictionary<string, object>();
            // The key asks the external devices dialog for speaker settings in "Add" mode, and the
            // value list starts out empty.
            inKey.Add("extdev_type", "Speaker");
            inKey.Add("extdev_setting_mode", "Add");

            //入力値の組み立て
            var inVal = new List<Dictionary<string, object>>();

            //ダイアログ情報取得
            bool ret = ConnectorInterface.get("main_window_show_external_devices_dialog", inKey, ref inVal);

            //取得失敗
            if (ret == false) { return false; }

            // 1つしかない前提
            if (inVal.Count <= 0) { return false; }

            // Only the first returned entry is read. Count, model and way are all required before
            // any output parameter is written.
            Dictionary<string, object> map = inVal[0];

            if (map.ContainsKey("count") == false) { return false; }
            if (map.ContainsKey("extdev_model") == false) { return false; }
            if (map.ContainsKey("extdev_speaker_way") == false) { return false; }

            count = int.Parse(map["count"].ToString());
            model = map["extdev_model"].ToString();
            // The label defaults to the model name, since this dialog's reply does not supply a
            // separate label.
            label = model;
            way = int.Parse(map["extdev_speaker_way"].ToString());

            return true;
        }

        /// <summary>
        /// Dante機器選択ダイアログの起動
        /// </summary>
        /// <typeparam name="string">配置するデバイスのタイプ名</typeparam>
        /// <typeparam name="string">配置するデバイスのラベル</typeparam>
        /// <returns>実行結果</returns>
        private bool OpenDanteDeviceSelectDialog(ref string typeName, ref string label)
        {
            // The Dante device database record supplies the label limits sent to the dialog.
            // Without that record the dialog is never shown.
            DBDanteDevice daRef = DesignerDatabaseInstance.instance().GetSupportedObject(DanteDeviceNode.DatabaseKey) as DBDanteDevice;
            if (daRef == null) { return false; }

            List<Dictionary<string, object>> addDevList = new List<Dictionary<string, object>>();
            Dictionary<string, object> devInfo = new Dictionary<string, object>();
            devInfo.Add("object_db_key", DanteDeviceNode.DatabaseKey);
            // The maximum label number and label regular expression are passed on so the dialog
            // can check labels it accepts.
            devInfo.Add("label_num_max", daRef.LabelMaxNum);
            devInfo.Add("label_reg_exp", daRef.LabelRegExp);
            addDevList.Add(devInfo);

            //ダイアログ情報取得
            bool ret = ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref addDevList);
            if (ret == false) { return false; }

            //未取得は未知デバイス起動
            if (addDevList.Count <= 0) { return false; }


            var map = addDevList[0];
            if (map.ContainsKey("dialog_result") == false) { return false; }
            if (map.ContainsKey("object_type_name") == false) { return false; }
            if (map.ContainsKey("label") == false) { return false; }
            int result = 0;
            if (Int32.TryParse(map["dialog_result"].ToString(), out result) == false) { return false; }
            // A zero or unparseable dialog_result counts as cancelled. Both outputs are left
            // unchanged in that case.
            if (result == 0) { return false; }

            // ダイアログで選択した値を設定
            typeName = map["object_type_name"].ToString();
            label = map["label"].ToString();

            // The outputs are already assigned at this point, but an empty type name still makes
            // the call report failure.
            if (typeName == string.Empty) { return false; }

            return true;
        }


        /// <summary>
        /// 対象物の配置の際のレイアウト初期化メソッド
        /// </summary>
        /// <typeparam name="GoObject">配置の際のレイアウト初期化を行う対象物</typeparam>
        /// <returns>実行結果</returns>
        private bool LayoutUpdateForAddObject(GoObject obj)
        {
            // Only DesignerGroup objects get a layout reset. Other objects pass through unchanged,
            // and the method returns true in every case.
            if (obj is DesignerGroup)
            {
                (obj as DesignerGroup).InitializeLayout();
            }

            return true;
        }
    }
}
