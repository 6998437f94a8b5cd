/*
 * Implements the tuning sheet view: a diagram of zone nodes, each holding devices and their
 * channels, that turns user gestures into sequencer requests and applies the sequencer's replies
 * to the diagram. Drops, deletes and label edits build lists of string-keyed dictionaries and send
 * them through SequencerInstance with this view as the reply target. SequenceNotify routes
 * "seqcmd_objects_add" and "seqcmd_objects_del" results into ReplyAddObjectNode and
 * ReplyDelObjectNode, which change the document inside a transaction and raise undo data. Zone,
 * zone item and device facts come from ConnectorInterface.get with "sc_cmd:zone",
 * "sc_cmd:zoneitem" and "sc_cmd:dev", and new zone items are checked with "sc_cmd:zoneitem_enable"
 * before they are requested. Zoom is persisted to a preference once Initialize has finished, and
 * device sheets are opened through a tagged post request that OnTimedEvent consumes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Properties;
using Designer.Sequence;
using Designer.UI;
using Northwoods.Go;

namespace Designer.Diagram {
    /// <summary>
    /// Diagram view for the tuning sheet. Copy, cut, paste and duplicate are disabled here (empty
    /// Edit overrides and Can* methods returning false), so the structural edits it supports are
    /// adding zones, assigning device channels to zones and deleting zones or channels.
    /// </summary>
    class TuningDrawView : DesignerDrawView {
        #region Nest Types
        /// <summary>
        /// Result of checking whether a device's required zone type matches the zone it is being
        /// assigned to; GetAddZoneItemInfo sets SETTING_MISMATCHED when a typed zone differs, then
        /// shows an error and returns an empty dictionary.
        /// </summary>
        private enum USE_CHANNEL_INDEX_ASSIGN_RESULT : int {
            NO_ERROR            = 0,
            SETTING_MISMATCHED  = 1
        }
        #endregion

        #region Const Values
        /// <summary>
        /// Tag stored on the PostRequestInfo built by OpenDeviceSheet(List) so that OnTimedEvent
        /// can recognise the pending request and hand its device list to the view manager.
        /// </summary>
        private const string POST_REQ_TAG_SHOW_DEVICE_SHEET = "show_device_sheet";
        #endregion

        #region Properties
        /// <summary>
        /// Reports "stamping" while a TuningStampTool is the active tool and the base mode
        /// otherwise; SetSheetMode compares against this value so it does not recreate the tool
        /// when the requested mode is already active.
        /// </summary>
        public override string Mode { get { return ((this.Tool as TuningStampTool) != null) ? "stamping" : base.Mode; } }
        /// <summary>
        /// Key returned to identify the print settings for this sheet type.
        /// </summary>
        protected override string PrintKey { get { return "Designer:TuningSheet:Print"; } }
        #endregion

        #region Member Values
        /// <summary>
        /// Context menu built on the first unhandled right-click in DoContextClick and reused
        /// afterwards; Dispose releases it.
        /// </summary>
        Designer.UI.DesignerContextMenu m_menu = null;
        /// <summary>
        /// Client-space position where the context menu was last opened, taken from the cursor.
        /// </summary>
        private Point m_contextLocation = Point.Empty;
        /// <summary>
        /// Bottom-left corner of the most recently created zone; ReplyAddObjectNode uses it to
        /// stack the next zone that arrives without a cursor point. Stays Empty until the first
        /// zone is added, which makes the first such zone go to the centre of the view.
        /// </summary>
        private PointF m_lastAddObjectPoint = Point.Empty;

        #endregion

        #region Initialize
        /// <summary>
        /// Passes the fixed string "Tuning" and the view manager to the base constructor; the
        /// sheet-specific setup happens later in Initialize.
        /// </summary>
        public TuningDrawView(DesignerViewManager viewManager) : base("Tuning", viewManager) {

        }
        /// <summary>
        /// Releases the cached context menu only on explicit disposal and clears the field so a
        /// repeated call does not dispose it twice.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.m_menu != null) {
                this.m_menu.Dispose();
                this.m_menu = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides setting the scale, each new value is written to the "Designer:TuningSheet:Zoom"
        /// preference, but only after Initialize has set m_Initialized, so the zoom restored during
        /// initialization is not written back while setup is still running.
        /// </summary>
        public override float DocScale {
            get {
                return base.DocScale;
            }
            set {
                base.DocScale = value;
                if (this.m_Initialized) {
                    Designer.Common.Preference.SetPreferenceValue("Designer:TuningSheet:Zoom", value);
                }
            }
        }

        /// <summary>
        /// Set as the last step of Initialize; gates the preference write in the DocScale setter.
        /// </summary>
        private bool m_Initialized = false;
        /// <summary>
        /// Seeds info with sheet type, name and background color from the sheet database entry when
        /// one exists, runs the base initialization, then pushes the sheet identity into the
        /// TuningDocument and restores the saved zoom. Everything runs with the undo manager
        /// skipped, so none of these setup changes become undoable steps. info must be non-null
        /// and, when DatabaseInfo is set, must not already hold these three keys, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public override void Initialize(Dictionary<string, object> info) {

            Document.SkipsUndoManager = true;
            DBSheet sheetDB = DatabaseInfo;
            if (sheetDB != null ) {
                info.Add("sheet_type", this.GetSheetType());
                info.Add("name", sheetDB.Name);
                info.Add("background_color", DesignerColor.SimpleString(sheetDB.BackColor));
            }
            base.Initialize(info);

            // The document built by CreateDocument is a TuningDocument; it receives this sheet's
            // unique ID, sheet type and view manager after the base initialization has run.
            TuningDocument document = this.Document as TuningDocument;
            if (document != null) {
                document.SheetUniqueID = this.UniqueID;
                document.SheetType = this.GetSheetType();
                document.ViewManager = this.ViewManager;
            }

            // zoom starts at the current scale, but TryParse overwrites it even on failure, so
            // DocScale is assigned only when the stored preference text parses as a float; e.g. a
            // stored "1.5" sets a scale of 1.5, while unparsable text leaves the current scale
            // unchanged.
            float zoom = (float)this.DocScale;
            if (float.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:TuningSheet:Zoom").ToString(), out zoom)) {
                this.DocScale = zoom;
            }

            // Undo recording is switched back on before the view is marked initialized, so later
            // zoom changes are both undoable in the usual way and persisted.
            Document.SkipsUndoManager = false;

            this.m_Initialized = true;

        }

        /// <summary>
        /// Creates the TuningDocument backing this view and returns null when its Initialize
        /// reports failure.
        /// </summary>
        public override GoDocument CreateDocument() {
            TuningDocument document = new TuningDocument();
            if(document == null) {
                return null;
            }
            if (document.Initialize() == false) {
                return null;
            }
            return document;
        }
        /// <summary>
        /// Supplies a DesignerSelection bound to this view in place of the default selection
        /// object.
        /// </summary>
        public override GoSelection CreateSelection() {
            return new DesignerSelection(this);
        }
        /// <summary>
        /// While a DesignerDragTool is active, a hit on a ZoneDevice or ZoneChannel is redirected
        /// to its owning zone, so the drag tool receives the zone rather than the child part; every
        /// other tool gets the plain pick result.
        /// </summary>
        public override GoObject PickObject(bool doc, bool view, PointF p, bool selectableOnly) {
            if(this.Tool as DesignerDragTool != null) {
                // Dragの場合

                GoObject pickObject = base.PickObject(doc, view, p, selectableOnly);
                if (pickObject as ZoneDevice != null) {
                    pickObject = (pickObject as ZoneDevice).Zone;
                } else if (pickObject as ZoneChannel != null) {
                    pickObject = (pickObject as ZoneChannel).Zone;
                }

                return pickObject;
            }
            return base.PickObject(doc, view, p, selectableOnly);
        }
        #endregion

        #region Event Process
        /// <summary>
        /// Runs while external data is dragged over the view: decodes the string payload with
        /// PVCDragStringConverter, ignores payloads that are not device drags, and sets the drop
        /// effect from the validation in ExecDrag. Success ORs Copy into the existing effect
        /// instead of replacing it; failure clears the effect to None.
        /// </summary>
        protected override void DoObjectDrag(DragEventArgs evt) {
            if(evt == null) {
                return;
            }
            if(evt.Data == null) {
                return;
            }
            // The payload is read as text; data without a string format becomes null through the
            // as cast and is left to the converter.
            string drag_data = evt.Data.GetData(DataFormats.StringFormat) as string;
            
            int dragPattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool isDevice = true;
            if(PVCDragStringConverter.fromDragString(ref dragPattern, ref infoList, ref isDevice, drag_data) == false) {
                return;
            }
            // Non-device drags return early and leave the effect exactly as it was.
            if(isDevice == false) {
                return;
            }

            if (ExecDrag(dragPattern, infoList, new Point(evt.X, evt.Y))) {
                evt.Effect |= DragDropEffects.Copy;
            } else {
                evt.Effect = DragDropEffects.None;
            }

        }

        /// <summary>
        /// Drop counterpart of DoObjectDrag: the same decoding and device-only filter, then
        /// ExecDrop sends the actual request. The payload comes from DragInfo.Data via ToString,
        /// and the boolean result of ExecDrop is not passed on.
        /// </summary>
        protected override void DoObjectDropEvent(DragInfo dragInfo) {
            if(dragInfo == null) {
                return;
            }
            if(dragInfo.Data == null) {
                return;
            }

            string drag_data = dragInfo.Data.ToString();

            int dragPattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool isDevice = true;
            if (PVCDragStringConverter.fromDragString(ref dragPattern, ref infoList, ref isDevice, drag_data) == false) {
                return;
            }
            if (isDevice == false) {
                return;
            }

            ExecDrop(dragPattern, infoList, dragInfo.CursorPoint);

        }

        /// <summary>
        /// Validation-only dispatch used during drag-over: pattern 0 goes to ExecDragAddObjects and
        /// pattern 4 to ExecDragAssignZoneChannel, any other pattern is rejected. No request is
        /// sent from this path.
        /// </summary>
        private bool ExecDrag(int dragPattern, List<Dictionary<string,object>> infoList, Point cursorPoint) {

            bool ret = true;

            if (dragPattern == 0) {
                ret = ExecDragAddObjects(infoList, cursorPoint);
            } else if (dragPattern == 4) {
                ret = ExecDragAssignZoneChannel(infoList, cursorPoint);
            } else {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Accepts any non-empty list; the cursor point is not consulted, so new objects may be
        /// dropped anywhere on the sheet.
        /// </summary>
        private bool ExecDragAddObjects(List<Dictionary<string, object>> infoList, Point cursorPoint) {

            if (infoList.Count == 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts the drag only if every entry that carries "zone_type" has the same value;
        /// entries without the key are ignored. For example types A, A, B fail at the third entry,
        /// while A, (none), A pass. The zone under the cursor is looked up only on drop, in
        /// ExecDropAssignZoneChannel.
        /// </summary>
        private bool ExecDragAssignZoneChannel(List<Dictionary<string, object>> infoList, Point cursorPoint) {

            if (infoList.Count == 0) {
                return false;
            }

            // 範囲内のゾーンに対して、すべての機器/チャンネルを登録する
            string type = "";
            foreach (Dictionary<string, object> itm in infoList) {
                Dictionary<string, object> val = itm as Dictionary<string, object>;
                if (val != null && val.ContainsKey("zone_type")) {
                    string curType = val["zone_type"].ToString();
                    // The first non-empty type becomes the reference; an entry whose type is empty
                    // leaves the reference unset, so the next entry sets it instead.
                    if (type == string.Empty) {
                        type = curType;
                    } else if (type != curType) {
                        // 異なるゾーンタイプの機器を同時に登録することはできない
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Drop-time dispatch with the same pattern routing as ExecDrag, but the chosen handlers
        /// build and send sequencer requests; unknown patterns return false.
        /// </summary>
        private bool ExecDrop(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint) {

            bool ret = true;

            if (dragPattern == 0) {
                ret = ExecDropAddObjects(infoList, cursorPoint);
            } else if (dragPattern == 4) {
                ret = ExecDropAssignZoneChannel(infoList, cursorPoint);
            } else {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Collects the "object_db_key" of every dragged entry (each entry must carry one), turns
        /// the keys into add entries positioned at the drop point via GetAddObjectInfo, and sends
        /// them as one "seqcmd_objects_add" request keyed by this sheet's ID. If no key maps to a
        /// DBZone, the list stays empty, nothing is sent and true is returned.
        /// </summary>
        private bool ExecDropAddObjects(List<Dictionary<string, object>> infoList, Point cursorPoint) {

            if (infoList.Count == 0) {
                return false;
            }

            // The cursor point is treated as screen coordinates: PointToClient converts it to
            // control space and ConvertViewToDoc then maps it into document space, which accounts
            // for scrolling and scale.
            PointF cursorPos = ConvertViewToDoc(this.PointToClient(cursorPoint));

            bool ret = true;

            List<Dictionary<string, object>> addValueList = new List<Dictionary<string, object>>();

            List<string> dbKeys = new List<string>();
            foreach (Dictionary<string,object> itm in infoList) {
                // A null entry aborts the whole drop before any request is built.
                Dictionary<string,object> tempItm = itm as Dictionary<string,object>;
                if(tempItm == null) {
                    return false;
                }

                dbKeys.Add(tempItm["object_db_key"].ToString());
            }
            if (GetAddObjectInfo(dbKeys, cursorPos, ref addValueList) == false) {
                // 指定した DBキー から、追加アイテム情報の取得に失敗
                return false;
            }

            // The diagram itself is not changed here; ReplyAddObjectNode creates the zones when
            // SequenceNotify receives the "seqcmd_objects_add" result for this view.
            if (0 < addValueList.Count) {
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("sheet_uniq_id", this.UniqueID);
                ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", key, addValueList, this);
            }

            return ret;
        }

        /// <summary>
        /// Adds dragged device channels to the zone under the drop point. It resolves the zone,
        /// reads its type from the connector, skips incomplete entries and channels already in the
        /// zone, rejects mixed zone types, asks "sc_cmd:zoneitem_enable" whether the new items may
        /// join, and only then requests "seqcmd_objects_add". Returns false on any refusal and also
        /// when nothing new remains, e.g. dropping a channel that is already assigned to that zone.
        /// </summary>
        private bool ExecDropAssignZoneChannel(List<Dictionary<string, object>> infoList, Point cursorPoint) {

            if (infoList.Count == 0) {
                return false;
            }

            // 範囲内のゾーンに対して、すべての機器/チャンネルを登録する
            PointF cursorPos = ConvertViewToDoc(this.PointToClient(cursorPoint));
            // PickTuningZoneNode climbs from the hit object to its enclosing zone, so dropping
            // onto a device row, a channel or a label still targets the zone.
            ZoneNode pickedZone = PickTuningZoneNode(cursorPos);
            if (pickedZone == null) {
                return false;
            }

            // ドロップ位置のゾーンの情報
            Dictionary<string, object> pickedZoneInfo = GetTuningZoneInfo(pickedZone.ZoneUID);
            if (pickedZoneInfo.ContainsKey("zone_type") == false) {
                return false;
            }

            // An empty type means the zone has none yet; the first dragged item then sets the
            // reference type and every later item must match it.
            string type = pickedZoneInfo["zone_type"].ToString();

            // ドロップ位置のゾーンに登録されている機器/チャンネルの情報
            List<Dictionary<string, object>> zoneItems = this.GetTuningZoneItems(pickedZone.ZoneUID);
            List<Dictionary<string, object>> addZoneItems = new List<Dictionary<string,object>>();
            foreach (Dictionary<string,object> itm in infoList) {
                if(itm != null) {
                    if(itm.ContainsKey("dev_uniq_id") == false ||
                       itm.ContainsKey("zone_type") == false ||
                       itm.ContainsKey("ch_no") == false) {
                        continue;
                    }

                    string dragDevUID = itm["dev_uniq_id"].ToString();
                    string dragDevZoneType = itm["zone_type"].ToString();
                    string dragDevChNo = itm["ch_no"].ToString();
                    if(type == string.Empty) {
                        type = dragDevZoneType;
                    } else if(type != dragDevZoneType) {
                        // 異なるゾーンタイプの機器を同時に登録することはできない
                        MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                        return false;
                    }
                    // A channel counts as already assigned when both its device UID and its
                    // channel number, compared as strings, equal those of an existing zone item;
                    // such channels are skipped silently rather than reported.
                    bool exist = false;
                    foreach (Dictionary<string,object> zoneItem in zoneItems) {
                        if(zoneItem.ContainsKey("dev_uniq_id") && zoneItem.ContainsKey("ch_no")) {
                            if(zoneItem["dev_uniq_id"].ToString() == dragDevUID && zoneItem["ch_no"].ToString() == dragDevChNo) {
                                exist = true;
                                break;
                            }
                        }
                    }
                    if(exist == false) {
                        Dictionary<string, object> addZoneItem = new Dictionary<string,object>();
                        addZoneItem.Add("object_type", "zoneitem");
                        addZoneItem.Add("dev_uniq_id", dragDevUID);
                        addZoneItem.Add("ch_no", dragDevChNo);
                        addZoneItem.Add("zone_uniq_id", pickedZone.ZoneUID);
                        // "zone_type" is attached only when the target zone's type is still empty,
                        // so the request carries the type of the dragged items along with each new
                        // item.
                        if (pickedZoneInfo["zone_type"].ToString() == string.Empty) {
                            addZoneItem.Add("zone_type", type);
                        }

                        if (addZoneItems.Contains(addZoneItem) == false) {
                            addZoneItems.Add(addZoneItem);
                        }
                    }
                }
            }

            // ドラッグしてきた機器を追加できるかどうか
            List<Dictionary<string, object>> enumChCandidates = new List<Dictionary<string,object>>();
            // The candidate list is passed by ref and replaced by the connector's answer. Each
            // returned entry must carry a "result" value that bool.Parse accepts ("True" or
            // "False" in any case); a missing key aborts the drop, and the first false stops
            // checking.
            enumChCandidates.AddRange(addZoneItems);
            Dictionary<string, object> keyEnum = new Dictionary<string, object>();
            keyEnum.Add("zone_uniq_id", pickedZone.ZoneUID);
            if (ConnectorInterface.get("sc_cmd:zoneitem_enable", keyEnum, ref enumChCandidates) == false) {
                return false;
            }
            bool allEnable = true;
            foreach (Dictionary<string,object> tempItm in enumChCandidates) {
                if (tempItm.ContainsKey("result") == false) {
                    return false;
                }
                if (bool.Parse(tempItm["result"].ToString()) == false) {
                    allEnable = false;
                    break;
                }
            }
            if (allEnable == false) {
                // 音声の競合が検出された
                string message = localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_BAND_SHARING_DUPLICATED);
                // The placeholder %1 in the localized message is replaced by the zone's visible
                // label text before the error is shown.
                message = message.Replace("%1", pickedZone.TopLabel.Text);
                MessageBoxController.ShowError(message);
                return false;
            }

            // チャンネルを追加する
            if (0 < addZoneItems.Count) {
                // The request key only identifies the sheet; each value names its own target zone
                // through "zone_uniq_id".
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("sheet_uniq_id", this.UniqueID);
                return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", key, addZoneItems, this);
            }

            // Reached when every dragged channel was already in the zone or incomplete, which
            // counts as a refused drop.
            return false;
        }

        /// <summary>
        /// Copy, paste, parameter paste, duplicate and cut do nothing on this sheet; the Can*
        /// overrides further down return false to match, so these commands stay disabled in menus
        /// that consult them.
        /// </summary>
        public override void EditCopy() {
        }

        public override void EditPaste() {
        }

        public override void EditPasteParameters() {
        }

        public override void EditDuplicate() {
        }

        public override void EditCut() {
        }

        /// <summary>
        /// Builds one "seqcmd_objects_del" request from the selection. A selected zone is deleted
        /// whole together with a list of its channels; a selected device or channel is deleted as
        /// zone items only while its zone is not itself selected. Selection order matters: a zone
        /// met after one of its devices discards that device's pending entry, and children met
        /// after their zone are skipped by the selZoneList check.
        /// </summary>
        public override void EditDelete() {

            List<ZoneNode> selZoneList = new List<ZoneNode>();
            Dictionary<string, List<ZoneChannel>> selZoneItemDic = new Dictionary<string,List<ZoneChannel>>();
            foreach (GoObject obj in this.Selection) {
                if (obj as ZoneNode != null) {
                    // ゾーンそれ自体を選択している
                    ZoneNode zone = obj as ZoneNode;
                    if (!selZoneList.Contains(zone)) {
                        selZoneList.Add(zone);
                    }
                    // Item-level entries gathered earlier for this zone are dropped, since the
                    // whole zone is now being deleted and its channels travel inside the zone
                    // entry.
                    if (selZoneItemDic.ContainsKey(zone.ZoneUID)) {
                        selZoneItemDic.Remove(zone.ZoneUID);
                    }
                }
                if (obj as ZoneDevice != null) {
                    // ゾーンそれ自体を選択していない場合のみ
                    ZoneDevice zoneDev = obj as ZoneDevice;
                    ZoneNode zone = zoneDev.Zone;
                    if (!selZoneList.Contains(zone)) {
                        if (!selZoneItemDic.ContainsKey(zone.ZoneUID)) {
                            // A selected device stands for all of its channels; the zone's entry
                            // is set to that device's channel list.
                            selZoneItemDic.Add(zone.ZoneUID, zoneDev.Channels);
                        } else {
                            selZoneItemDic[zone.ZoneUID] = zoneDev.Channels;
                        }
                    }
                }
                if (obj as ZoneChannel != null) {
                    // ゾーン、機器の何れも選択していない場合のみ
                    ZoneChannel zoneDevChannel = obj as ZoneChannel;
                    ZoneNode zone = zoneDevChannel.Zone;
                    if (!selZoneList.Contains(zone)) {
                        if (!selZoneItemDic.ContainsKey(zone.ZoneUID)) {
                            // A lone channel starts a one-element list for its zone; later
                            // channels of the same zone are appended when not already present.
                            selZoneItemDic.Add(zone.ZoneUID, new List<ZoneChannel> { zoneDevChannel });
                        } else {
                            List<ZoneChannel> channels = selZoneItemDic[zone.ZoneUID];
                            if (!channels.Contains(zoneDevChannel)) {
                                channels.Add(zoneDevChannel);
                                selZoneItemDic[zone.ZoneUID] = channels;
                            }
                        }
                    }
                }
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", this.UniqueID);
            List<Dictionary<string, object>> delValueList = new List<Dictionary<string, object>>();
            // Zone entries: "zone_items" lists every channel with device UID, channel index and,
            // when the zone has a non-empty type, that type; it is left out for a zone without
            // channels. Zones whose connector record lacks "zone_type" are not deleted at all.
            foreach (ZoneNode zoneNode in selZoneList) {
                // ゾーン
                string refType = string.Empty;
                Dictionary<string, object> zoneInfo = GetTuningZoneInfo(zoneNode.ZoneUID);
                if (zoneInfo.ContainsKey("zone_type")) {
                    refType = zoneInfo["zone_type"].ToString();
                    Dictionary<string, object> delValue = new Dictionary<string, object>();
                    delValue.Add("object_type", "zone");
                    delValue.Add("zone_uniq_id", zoneNode.ZoneUID);
                    delValue.Add("zone_label", zoneNode.TopLabel.Text);
                    delValue.Add("zone_type", refType);
                    if (0 < zoneNode.Channels.Count) {
                        List<Dictionary<string, object>> zoneItems = new List<Dictionary<string, object>>();
                        foreach (ZoneChannel devChannel in zoneNode.Channels) {
                            Dictionary<string, object> zoneDevice = new Dictionary<string, object>();
                            zoneDevice.Add("dev_uniq_id", devChannel.Device.DeviceUID);
                            zoneDevice.Add("ch_no", devChannel.ChannelIndex);
                            if (refType != string.Empty) {
                                zoneDevice.Add("zone_type", refType);
                            }
                            zoneItems.Add(zoneDevice);
                        }
                        delValue.Add("zone_items", zoneItems);
                    }
                    delValueList.Add(delValue);
                }
            }

            // Item entries: one "zoneitem" per collected channel, always carrying the zone type
            // read from the connector, even when that type is empty.
            foreach (KeyValuePair<string, List<ZoneChannel>> zoneItem in selZoneItemDic) {
                // ゾーンアイテム
                string refType = string.Empty;
                Dictionary<string, object> zoneInfo = GetTuningZoneInfo(zoneItem.Key);
                if (zoneInfo.ContainsKey("zone_type")) {
                    refType = zoneInfo["zone_type"].ToString();
                    foreach (ZoneChannel devChannel in zoneItem.Value) {
                        Dictionary<string, object> delValue = new Dictionary<string, object>();
                        delValue.Add("object_type", "zoneitem");
                        delValue.Add("dev_uniq_id", devChannel.Device.DeviceUID);
                        delValue.Add("ch_no", devChannel.ChannelIndex);
                        delValue.Add("zone_uniq_id", zoneItem.Key);
                        delValue.Add("zone_type", refType);
                        if (!delValueList.Contains(delValue)) {
                            delValueList.Add(delValue);
                        }
                    }
                }
            }

            // The request is sent whatever the list holds and its result is not inspected; the
            // diagram changes only when ReplyDelObjectNode handles the reply.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", key, delValueList, this);
        }

        /// <summary>
        /// Copying a selection with an offset is disabled on this sheet.
        /// </summary>
        public override void CopySelection(GoSelection sel, SizeF offset, bool grid) {
        }

        /// <summary>
        /// Saves through the TuningDocument; a document of another type or any exception during
        /// saving yields false instead of propagating.
        /// </summary>
        public override bool Save(bool isClearModify) {
            bool ret = true;
            try {
                TuningDocument document = this.Document as TuningDocument;
                if (document != null) {
                    ret = document.Save(isClearModify);
                } else {
                    ret = false;
                }
            } catch (Exception) {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Path variant: after the document reports success, the result is additionally confirmed
        /// by checking that a file now exists at path.
        /// </summary>
        public override bool Save(string path, bool isClearModify) {
            bool ret = true;

            try {
                TuningDocument document = this.Document as TuningDocument;
                if (document != null) {
                    ret = document.Save(path, isClearModify);
                } else {
                    ret = false;
                }

                if (ret == true) {
                    ret = File.Exists(path);
                }

            } catch (Exception) {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Loads the document, applies its paper color as the view background and sends
        /// "designer_notify_set_sheet_background_color" with this sheet's ID and the info from
        /// GetNotifyInfo. An exception from loading or from the notification turns into false.
        /// </summary>
        public override bool Load() {
            bool ret = true;
            try {
                TuningDocument document = this.Document as TuningDocument;
                if (document != null) {
                    ret = document.Load();
                } else {
                    ret = false;
                }
                if (ret == true) {
                    // document is non-null here, because ret can only still be true when the cast
                    // to TuningDocument succeeded.
                    this.BackColor = document.PaperColor;

                    // 親へ背景色を反映させるのに通知を行う。
                    List<Dictionary<string, object>> listDic = new List<Dictionary<string, object>>();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // The dictionary created on the line above is replaced by GetNotifyInfo's
                    // result; only that result is sent.
                    dic = GetNotifyInfo();
                    listDic.Add(dic);
                    Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
                    notifyInfo.Add("sheet_uniq_id", this.UniqueID);
                    ConnectorInterface.notify("designer_notify_set_sheet_background_color", notifyInfo, listDic);
                }
            } catch (Exception) {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Same steps as Load(), but the document reads from the given file path.
        /// </summary>
        public override bool Load(string path) {
            bool ret = true;

            try {
                string filePath = path;
                TuningDocument document = this.Document as TuningDocument;
                if (document != null) {
                    ret = document.Load(filePath);
                } else {
                    ret = false;
                }
                if (ret == true) {
                    this.BackColor = document.PaperColor;

                    // 親へ背景色を反映させるのに通知を行う。
                    List<Dictionary<string, object>> listDic = new List<Dictionary<string, object>>();
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic = GetNotifyInfo();
                    listDic.Add(dic);
                    Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
                    notifyInfo.Add("sheet_uniq_id", this.UniqueID);
                    ConnectorInterface.notify("designer_notify_set_sheet_background_color", notifyInfo, listDic);
                }
            } catch (Exception) {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Maps each database key to add entries: a key whose supported object is a DBZone appends
        /// one new zone entry positioned at cursorPos, other keys add nothing. Two zone keys
        /// therefore yield two zones requested at the same point. Stops at the first key whose
        /// handler reports failure.
        /// </summary>
        public bool GetAddObjectInfo(List<string> dbKeys, PointF cursorPos, ref List<Dictionary<string, object>> vals)
        {

            bool ret = true;
            foreach (string dbKey in dbKeys) {
                var dbObj = this.DatabaseInfo.GetSupportedObjectDatabase(dbKey);
                if (dbObj is DBZone) {
                    ret = GetAddZoneInfo(cursorPos, ref vals);
                }

                if (ret == false) {
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a new-zone entry with a fresh GUID as its UID, the default label "Group" and the
        /// document position serialized by DesignerPoint.SimpleString; ReplyAddObjectNode parses
        /// "cursor_point" back to place the node. Always succeeds.
        /// </summary>
        private bool GetAddZoneInfo(PointF cursorPos, ref List<Dictionary<string, object>> addValueList) {

            Dictionary<string, object> addValue = new Dictionary<string, object>();
            addValue.Add("object_db_key", ZoneNode.DatabaseKey);
            addValue.Add("object_type", "zone");
            addValue.Add("zone_uniq_id", GuidCreator.NewGuid()); // 名前はユニークIDだが、実態はUID(Unique ID)
            addValue.Add("zone_label", "Group");
            addValue.Add("cursor_point", DesignerPoint.SimpleString(cursorPos));

            addValueList.Add(addValue);

            return true;
        }

        /// <summary>
        /// Entry point for sequencer results addressed to this view. A null key or vals fails; a
        /// non-zero resultCode is ignored yet still reported as true, leaving the diagram
        /// unchanged. Add and delete results go to the Reply methods, and any other command returns
        /// true without effect.
        /// </summary>
        public override bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, 
                                            int progress, string msg ) {

            bool ret = true;
            if (key == null || vals == null) {
                return false;
            }

            if (resultCode != 0) {
                return ret;
            }

            if (cmd == "seqcmd_objects_add") {
                ret = ReplyAddObjectNode(key, vals);
            } else if (cmd == "seqcmd_objects_del") {
                ret = ReplyDelObjectNode(key, vals);
            }


            return ret;
        }

        #endregion

        #region Reply
        /// <summary>
        /// Applies an add result in two modes. With "undoredo" in the key it only touches zones it
        /// can already find in the document: zones drop devices that "sc_cmd:dev" no longer lists
        /// and zone items re-layout their zone, all without recording undo. Otherwise it creates
        /// the zones and channels itself inside a transaction, selects the result and raises a
        /// change carrying key and vals as undo data.
        /// </summary>
        public bool ReplyAddObjectNode(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }

            if (key.ContainsKey("undoredo")) {
                // Undo / Redo
                Document.SkipsUndoManager = true;

                foreach (Dictionary<string, object> val in vals) {
                    if (val.ContainsKey("object_type")) {
                        string objType = val["object_type"].ToString();

                        if (objType == "zone") {
                            // ゾーンの追加
                            if (val.ContainsKey("zone_uniq_id")) {
                                // 追加したゾーンに登録されている機器および 通知/操作 ボタンのアイコンをリロードする
                                string uid = val["zone_uniq_id"].ToString();
                                ZoneNode zoneNode = GetTuningZoneNode(uid);
                                if (zoneNode != null) {
                                    List<Dictionary<string, object>> devices = new List<Dictionary<string, object>>();
                                    // The device list is requested with an empty key and no filter
                                    // entries; if the request fails, the zone is left as it is.
                                    bool ret = ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devices);
                                    if (ret == true) {
                                        foreach (ZoneDevice zoneDev in zoneNode.Devices) {
                                            bool devExist = false;
                                            foreach (Dictionary<string,object> dev in devices) {

                                                if (dev.ContainsKey("dev_uniq_id") == false) {
                                                    continue;
                                                }

                                                // Devices are matched by UID string; a zone device
                                                // is removed only when no returned record carries
                                                // its UID, and records without "dev_uniq_id" are
                                                // skipped.
                                                if (zoneDev.DeviceUID == dev["dev_uniq_id"].ToString()) {
                                                    devExist = true;
                                                    break;
                                                }
                                            }
                                            if (devExist == false) {
                                                // 機器情報がいなければ、該当する機器を機器リストから削除する
                                                zoneNode.DelChannel(zoneDev.DeviceUID);
                                            }
                                        }
                                    }
                                }
                            }
                        } else if (objType == "zoneitem") {
                            if (val.ContainsKey("zone_uniq_id")) {
                                // 選択したアイテムが所属するゾーンのレイアウトを更新する
                                string uid = val["zone_uniq_id"].ToString();
                                ZoneNode zoneNode = GetTuningZoneNode(uid);
                                if (zoneNode != null) {
                                    zoneNode.LayoutChildren(null);
                                }
                            }
                        }
                    }
                }

                Document.SkipsUndoManager = false;
            } else {
                // Do
                this.StartTransaction();
                this.Selection.Clear();

                // Zone UID mapped to the item dictionaries to attach. It is filled both from a new
                // zone's "zone_items" and from standalone "zoneitem" entries, so items may target
                // zones created in this same reply or zones already on the sheet.
                Dictionary<string, List<Dictionary<string, object>>> zoneNodes = new Dictionary<string, List<Dictionary<string, object>>>();
                // UID of the last zone created in this reply; that zone becomes the stacking
                // anchor for the next add.
                string selZoneUID = string.Empty;
                foreach (Dictionary<string, object> val in vals) {
                    if (val.ContainsKey("object_type")) {
                        string objType = val["object_type"].ToString();

                        if (objType == "zone") {
                            // ゾーンの追加
                            if (val.ContainsKey("zone_uniq_id")) {
                                string zone_uid = val["zone_uniq_id"].ToString();
                                if (val.ContainsKey("zone_label")) {
                                    string zone_label = val["zone_label"].ToString();
                                    ZoneNode zone = new ZoneNode();
                                    zone.Initialize(zone_uid, zone_label);

                                    // An explicit cursor point wins, as for dropped zones.
                                    // Otherwise the first zone is centred in the visible area, and
                                    // later ones are stacked two grid heights below the previous
                                    // zone's bottom-left corner; e.g. with a grid height of 10 and
                                    // a previous bottom-left of (40, 200) the new zone goes to
                                    // (40, 220).
                                    if (val.ContainsKey("cursor_point")) {
                                        PointF loc = new PointF();
                                        loc = DesignerPoint.SimpleStringParse(loc, val["cursor_point"].ToString());
                                        zone.Location = FindPoint(loc);
                                    } else {
                                        PointF loc;
                                        RectangleF rect = (RectangleF)DisplayRectangle;
                                        if (m_lastAddObjectPoint.IsEmpty) {
                                            loc = GetCenterObjectPoint(new GoCollection { zone }, rect);
                                        } else {

                                            // ゾーン追加時にオブジェクト同士が離れていると、過去に追加したゾーンが見えにくくなるため微弱に配置をずらして追加している
                                            loc = new PointF(m_lastAddObjectPoint.X, m_lastAddObjectPoint.Y + (int)DNVAL.SHEET_GRID_SIZE.Height * 2);
                                            // Only the would-be top-right corner is tested against
                                            // the visible rectangle; if it falls outside, the zone
                                            // is centred in the view instead.
                                            PointF topRight = new PointF(loc.X + zone.Width, loc.Y);
                                            if (!rect.Contains(topRight)) {
                                                loc = GetCenterObjectPoint(new GoCollection { zone }, rect);
                                            }

                                        }
                                        zone.Location = FindPoint(loc);
                                    }
                                    selZoneUID = zone_uid;

                                    this.Document.Add(zone);
                                    this.Selection.Add(zone);
                                    // The created node is stored back into its entry under "obj",
                                    // and vals is later handed to RaiseChanged as undo data, so
                                    // the undo payload holds the live nodes.
                                    val.Add("obj", zone);


                                    // 追加するゾーンにゾーンアイテムが指定されていたらあとで登録する
                                    if (val.ContainsKey("zone_items")) {
                                        List<Dictionary<string, object>> itemList = val["zone_items"] as List<Dictionary<string, object>>;
                                        if (itemList != null) {
                                            // Each zone UID may be registered once: zone entries
                                            // must come before any standalone item for the same
                                            // zone in vals, because Add throws on a repeated key.
                                            zoneNodes.Add(zone_uid, itemList);
                                        }
                                    }
                                }
                            }
                        } else if (objType == "zoneitem") {
                            // ゾーンアイテム(Channel)の追加
                            if (val.ContainsKey("zone_uniq_id")) {
                                // 選択したアイテムが所属するゾーンを、同時に追加するゾーンに登録しておく
                                string zoneUID = val["zone_uniq_id"].ToString();
                                List<Dictionary<string, object>> devList = null;
                                if (zoneNodes.ContainsKey(zoneUID)) {
                                    devList = zoneNodes[zoneUID];
                                } else {
                                    devList = new List<Dictionary<string, object>>();
                                }
                                devList.Add(val);
                                // Items for the same zone accumulate into one list; when that zone
                                // was created earlier in this reply, the list is the zone's own
                                // "zone_items" list, so the item is appended there.
                                zoneNodes[zoneUID] = devList;
                            }
                        }
                    }
                }

                // 追加するゾーンにゾーンアイテム(Channel)を登録する
                foreach (KeyValuePair<string, List<Dictionary<string, object>>> pair in zoneNodes) {
                    string uid = pair.Key;
                    // Every target zone must exist by now, created above or already on the sheet;
                    // a missing one aborts the whole reply.
                    ZoneNode zone = this.GetTuningZoneNode(uid);
                    if (zone == null) {
                        this.AbortTransaction();
                        return false;
                    }
                    foreach (Dictionary<string, object> itemDic in pair.Value) {
                        if (itemDic.ContainsKey("dev_uniq_id") && itemDic.ContainsKey("ch_no")) {
                            // MVSは機器に対してChannelは複数の数を持つため、同一の機器IDが複数渡されてくる。
                            string devUID = itemDic["dev_uniq_id"].ToString();
                            int chNo = 0;
                            // A channel number that does not parse as an integer becomes 0.
                            int.TryParse(itemDic["ch_no"].ToString(), out chNo);

                            List<Dictionary<string, object>> devices = new List<Dictionary<string, object>>();
                            Dictionary<string, object> zoneDevice = new Dictionary<string, object>();
                            zoneDevice.Add("dev_uniq_id", devUID);
                            devices.Add(zoneDevice);
                            // The device is looked up by UID through "sc_cmd:dev"; the first
                            // returned record is used and must carry unit ID, label and model,
                            // with a unit ID that parses as an integer.
                            if(ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devices) == false) {
                                this.AbortTransaction();
                                return false;
                            }
                            if(devices.Count <= 0) {
                                this.AbortTransaction();
                                return false;
                            }
                            zoneDevice = devices.First();

                            if (zoneDevice == null) {
                                this.AbortTransaction();
                                return false;
                            }
                            if (zoneDevice.ContainsKey("dev_unit_id") == false ||
                                zoneDevice.ContainsKey("dev_label") == false ||
                                zoneDevice.ContainsKey("dev_model") == false) {
                                this.AbortTransaction();
                                return false;
                            }

                            int devUnitID = 0;
                            if(int.TryParse(zoneDevice["dev_unit_id"].ToString(), out devUnitID) == false) {
                                this.AbortTransaction();
                                return false;
                            }
                            string devLabel = zoneDevice["dev_label"].ToString();
                            string devModel = zoneDevice["dev_model"].ToString();
                            string devSeries = string.Empty;
                            // The model's series selects the database entry "Device:" plus the
                            // series name; e.g. a model in series X is looked up as "Device:X",
                            // and an unknown series aborts.
                            if(DevDescReaderInstance.instance().GetDevDescForSeries(ref devSeries, devModel) == false) {
                                this.AbortTransaction();
                                return false;
                            }
                            DBDevice db = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + devSeries) as DBDevice;
                            if (db == null) {
                                this.AbortTransaction();
                                return false;
                            }

                            string chType = "";
                            DeviceTypeInfo typeInfo = db.GetDeviceTypeInfo(devModel);
                            if (typeInfo == null) {
                                this.AbortTransaction();
                                return false;
                            }
                            // The channel interface is the first supported interface whose name
                            // contains "SpeakerOut"; its DeviceTypeInfo is then searched by exact
                            // name across the series' interface databases, in order, stopping at
                            // the first match.
                            foreach (string itm in typeInfo.SupportedInterface) {
                                if (itm.Contains("SpeakerOut")) {
                                    chType = itm;
                                    break;
                                }
                            }
                            if(chType == string.Empty) {
                                this.AbortTransaction();
                                return false;
                            }
                            DeviceTypeInfo chTypeInfo = null;
                            foreach (DBDeviceInterface dbItm in db.InterfaceDatabases) {
                                foreach (DeviceTypeInfo typeItm in dbItm.DeviceTypeInfoList) {
                                    if(chType == typeItm.Name) {
                                        chTypeInfo = typeItm;
                                        break;
                                    }
                                }
                                if(chTypeInfo != null) {
                                    break;
                                }
                            }
                            if(chTypeInfo == null) {
                                this.AbortTransaction();
                                return false;
                            }
                            // The channel label is the name of the right-side port whose number
                            // equals chNo; with no match it stays empty. RightPorts.Count is
                            // passed to AddChannel as well.
                            string chLabel = string.Empty;
                            foreach(PortInfo portItm in chTypeInfo.RightPorts) {
                                if(portItm.No == chNo) {
                                    chLabel = portItm.Name;
                                    break;
                                }
                            }

                            zone.AddChannel(devUID, devLabel, devUnitID, chTypeInfo.RightPorts.Count, chNo, chLabel);
                        }
                    }
                }

                // 追加した項目を選択状態にする
                ZoneNode zoneNode = GetTuningZoneNode(selZoneUID);
                // Only a zone created in this reply moves the stacking anchor to its bottom-left
                // corner; otherwise the previous anchor is kept.
                if (zoneNode != null) {
                    this.m_lastAddObjectPoint = new PointF(zoneNode.Left, zoneNode.Bottom);
                }
                SelectObject();

                // Undo
                Dictionary<string, object> undoInfo = new Dictionary<string, object>();
                // key and vals, which now hold the created nodes under "obj", are packaged as undo
                // data; the numeric codes given to RaiseChanged differ from those used for
                // deletion (10505, 10002) and zone labels (10506, 10003).
                undoInfo.Add(DesignerDocument.UNDO_DATA_KEY, key);
                undoInfo.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged(10504, 10001, this, 0, null,
                                     RectangleF.Empty, 0, undoInfo, RectangleF.Empty);

                this.FinishTransaction("add object node");
            }


            return true;
        }

        /// <summary>
        /// Undo and redo replies are accepted without action. The Do path removes zones found by
        /// UID, removes any entry of another type that carries a GoObject under "obj", groups zone
        /// item entries by zone and removes each channel with DelChannel, then records undo data
        /// and refreshes the selection. Zones that no longer exist are skipped rather than failing.
        /// </summary>
        public bool ReplyDelObjectNode(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }

            if (key.ContainsKey("undoredo")) {
                // Undo / Redo
            } else {
                // Do
                this.StartTransaction();

                Dictionary<string, List<Dictionary<string, object>>> zoneItems = new Dictionary<string, List<Dictionary<string, object>>>();

                foreach (Dictionary<string, object> val in vals) {
                    if (val.ContainsKey("object_type")) {
                        string objType = val["object_type"].ToString();

                        if (objType == "zone") {
                            // ゾーンの削除
                            if (val.ContainsKey("zone_uniq_id")) {
                                string uid = val["zone_uniq_id"].ToString();
                                ZoneNode zoneNode = GetTuningZoneNode(uid);
                                if (zoneNode == null) {
                                    continue;
                                }
                                this.Document.Remove(zoneNode);
                            }
                        } else if (objType == "zoneitem") {
                            // ゾーンアイテムの削除
                            if (val.ContainsKey("zone_uniq_id")) {
                                string uid = val["zone_uniq_id"].ToString();
                                List<Dictionary<string, object>> itemList = null;
                                if (zoneItems.ContainsKey(uid)) {
                                    itemList = zoneItems[uid];
                                } else {
                                    itemList = new List<Dictionary<string, object>>();
                                }
                                itemList.Add(val);
                                zoneItems[uid] = itemList;
                            }
                        } else if (val.ContainsKey("obj")) {
                            GoObject delObject = val["obj"] as GoObject;
                            if(delObject != null) {
                                this.Document.Remove(delObject);
                            }
                        }
                    }
                }

                // ゾーンアイテムの削除
                foreach (KeyValuePair<string, List<Dictionary<string, object>>> pair in zoneItems) {
                    string uid = pair.Key;
                    ZoneNode zone = this.GetTuningZoneNode(uid);
                    if (zone == null) {
                        continue;
                    }
                    foreach (Dictionary<string, object> itemDic in pair.Value) {
                        if (itemDic.ContainsKey("dev_uniq_id") && itemDic.ContainsKey("ch_no")) {
                            string devUID = itemDic["dev_uniq_id"].ToString();
                            int chNo = 0;
                            // Items whose channel number does not parse as an integer are skipped.
                            if (int.TryParse(itemDic["ch_no"].ToString(), out chNo)) {
                                zone.DelChannel(devUID, chNo);
                            }
                        }
                    }
                }

                Dictionary<string, object> undoInfo = new Dictionary<string, object>();
                undoInfo.Add(DesignerDocument.UNDO_DATA_KEY, key);
                undoInfo.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged(10505, 10002, this, 0, null,
                                     RectangleF.Empty, 0, undoInfo, System.Drawing.RectangleF.Empty);

                this.FinishTransaction("del zone node");

                // The selection refresh runs after the transaction has been finished.
                SelectObject();
            }

            return true;
        }

        /// <summary>
        /// Applies device removals made elsewhere in the project: only "zoneitem" entries count,
        /// channels are removed from their zones without recording undo, and the change history of
        /// each affected device UID is cleared once on the TuningDocument. Unlike
        /// ReplyDelObjectNode, an unknown zone makes the method fail after re-enabling the undo
        /// manager; channels already removed from earlier zones stay removed.
        /// </summary>
        public bool ReplyDelObjectNodeFromProject(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }

            Document.SkipsUndoManager = true;

            Dictionary<string, List<Dictionary<string, object>>> zoneItems = new Dictionary<string, List<Dictionary<string, object>>>();

            foreach (Dictionary<string, object> val in vals) {
                if (val.ContainsKey("object_type") && val["object_type"].ToString() == "zoneitem") {
                    // プロジェクトから参照して機器を削除した場合、ゾーンアイテムのみ変更が発生する。
                    if (val.ContainsKey("zone_uniq_id")) {
                        string uid = val["zone_uniq_id"].ToString();
                        List<Dictionary<string, object>> itemList = null;
                        if (zoneItems.ContainsKey(uid)) {
                            itemList = zoneItems[uid];
                        } else {
                            itemList = new List<Dictionary<string, object>>();
                        }
                        itemList.Add(val);
                        zoneItems[uid] = itemList;
                    }
                }
            }

            // Each device UID is recorded once, however many of its channels were removed, so its
            // history is cleared only once.
            List<string> devUIDs = new List<string>();
            // ゾーンアイテムの削除
            foreach (KeyValuePair<string, List<Dictionary<string, object>>> pair in zoneItems) {
                string uid = pair.Key;
                ZoneNode zone = this.GetTuningZoneNode(uid);
                if (zone == null) {
                    Document.SkipsUndoManager = false;
                    return false;
                }
                foreach (Dictionary<string, object> itemDic in pair.Value) {
                    if (itemDic.ContainsKey("dev_uniq_id") && itemDic.ContainsKey("ch_no")) {
                        string devUID = itemDic["dev_uniq_id"].ToString();
                        int chNo = 0;
                        if (int.TryParse(itemDic["ch_no"].ToString(), out chNo)) {
                            zone.DelChannel(devUID, chNo);
                            if (!devUIDs.Contains(devUID)) {
                                devUIDs.Add(devUID);
                            }
                        }
                    }
                }
            }
            TuningDocument tunDoc = this.Document as TuningDocument;
            if(tunDoc != null) {
                foreach (string uid in devUIDs) {
                    tunDoc.RemoveChangeHistoryForDeviceChAssign(uid);
                }
            }
            Document.SkipsUndoManager = false;

            return true;
        }

        #endregion

        #region Request

        /// <summary>
        /// Validates an external add request and reissues it as "seqcmd_objects_add" for this
        /// sheet. Zone entries keep UID and label, with "zone_items" reduced to device UID and
        /// channel number; zone item entries are completed by GetAddZoneItemInfo and, unless their
        /// zone is created in the same request, checked with "sc_cmd:zoneitem_enable". All zone
        /// types met must agree, and any missing key, empty completion or refusal returns false
        /// before anything is sent.
        /// </summary>
        public override bool AddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }

            List<Dictionary<string, object>> valueList = new List<Dictionary<string, object>>();
            // refType is shared across the whole request: it is reset at the start of each zone's
            // item list, while standalone zone item entries compare against whatever type was seen
            // last.
            string refType = string.Empty;
            List<string> addedZones = new List<string>();
            foreach (Dictionary<string, object> val in vals) {
                if (val.ContainsKey("object_type") == false) {
                    return false;
                }
                string objType = val["object_type"].ToString();

                if (objType == "zone") {
                    // ゾーンの追加
                    if (val.ContainsKey("zone_uniq_id") == false) {
                        return false;
                    }
                    string zone_uid = val["zone_uniq_id"].ToString();

                    if (val.ContainsKey("zone_label") == false) {
                        return false;
                    }
                    string zone_label = val["zone_label"].ToString();

                    Dictionary<string, object> addVal = new Dictionary<string, object>();
                    addVal.Add("object_type", objType);
                    addVal.Add("zone_uniq_id", zone_uid);
                    addVal.Add("zone_label", zone_label);

                    if (val.ContainsKey("zone_items")) {
                        // "zone_items" is read as IEnumerable<object>, which a
                        // List<Dictionary<string, object>> satisfies through covariance.
                        IEnumerable<object> zoneItemList = val["zone_items"] as IEnumerable<object>;
                        if (0 < zoneItemList.Count()) {
                            List<Dictionary<string, object>> zoneItems = new List<Dictionary<string, object>>();
                            refType = string.Empty;
                            foreach (object itm in zoneItemList) {
                                Dictionary<string, object> zoneItem = (itm as Dictionary<string, object>);
                                if (zoneItem.ContainsKey("dev_uniq_id") && zoneItem.ContainsKey("ch_no") && zoneItem.ContainsKey("zone_type")) {
                                    // 機器を中途で追加した場合 zone_itemに相当するkeyが含まれない
                                    if (refType == string.Empty) {
                                        refType = zoneItem["zone_type"].ToString();
                                    } else if (refType != zoneItem["zone_type"].ToString()) {
                                        // 音声の競合が検出された
                                        MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                                        return false;
                                    }
                                    // Only device UID and channel number are forwarded; the zone
                                    // type is checked for consistency and then left out of the
                                    // item.
                                    Dictionary<string, object> tempItem = new Dictionary<string, object>();
                                    tempItem.Add("dev_uniq_id", zoneItem["dev_uniq_id"]);
                                    tempItem.Add("ch_no", zoneItem["ch_no"]);
                                    zoneItems.Add(tempItem);
                                } else if(zoneItem.ContainsKey("dev_uniq_id") && zoneItem.ContainsKey("ch_no")) {
                                    // プロジェクトから読み込み参照時に追加した場合は、zone_type に相当するkeyが含まれない
                                    Dictionary<string, object> tempItem = new Dictionary<string, object>();
                                    tempItem.Add("dev_uniq_id", zoneItem["dev_uniq_id"]);
                                    tempItem.Add("ch_no", zoneItem["ch_no"]);
                                    zoneItems.Add(tempItem);
                                }
                            }
                            // A zone whose items all lacked a device UID or channel number is sent
                            // without "zone_items".
                            if (0 < zoneItems.Count) {
                                addVal.Add("zone_items", zoneItems);
                            }
                        }
                    }

                    valueList.Add(addVal);
                    // Later zone items naming a zone created in this request skip the enable
                    // check.
                    addedZones.Add(zone_uid);
                } else if (objType == "zoneitem") {
                    // ゾーンアイテムの追加
                    if (val.ContainsKey("zone_uniq_id") == false) {
                        return false;
                    }
                    if (val.ContainsKey("zone_type")) {
                        if (refType == string.Empty) {
                            refType = val["zone_type"].ToString();
                        } else if (refType != val["zone_type"].ToString()) {
                            // 音声の競合が検出された
                            MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                            return false;
                        }
                    }
                    string zone_uid = val["zone_uniq_id"].ToString();

                    // GetAddZoneItemInfo returns an empty dictionary on any failure, including a
                    // type mismatch it has already shown as an error, so an empty result aborts
                    // the whole request.
                    Dictionary<string, object> addVal = GetAddZoneItemInfo(val);
                    if (0 < addVal.Count()) {
                        valueList.Add(addVal);
                    } else {
                        return false;
                    }

                    if (addedZones.Contains(zone_uid) == false) {
                        // ゾーンアイテムを追加できるかどうか
                        List<Dictionary<string, object>> enumChCandidates = new List<Dictionary<string, object>>();
                        // The candidates are everything queued so far, zones included, not just
                        // this item; e.g. for vals [itemA, itemB] of the same existing zone, the
                        // second check sends both A and B.
                        enumChCandidates.AddRange(valueList);
                        Dictionary<string, object> keyEnum = new Dictionary<string, object>();
                        keyEnum.Add("zone_uniq_id", zone_uid);
                        if(ConnectorInterface.get("sc_cmd:zoneitem_enable", keyEnum, ref enumChCandidates) == false) {
                            return false;
                        }
                        bool allEnable = true;
                        foreach (Dictionary<string, object> itm in enumChCandidates) {
                            if (itm.ContainsKey("result") == false) {
                                return false;
                            }
                            if (bool.Parse(itm["result"].ToString()) == false) {
                                allEnable = false;
                                break;
                            }
                        }
                        if (allEnable == false) {
                            // 音声の競合が検出された
                            string message = localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_BAND_SHARING_DUPLICATED);
                            // The error names the zone by the label the connector reports; without
                            // a label the method fails without showing a message.
                            Dictionary<string, object> zoneInfo = GetTuningZoneInfo(zone_uid);
                            if (zoneInfo.ContainsKey("zone_label") == false) {
                                return false;
                            }
                            message = message.Replace("%1", zoneInfo["zone_label"].ToString());
                            MessageBoxController.ShowError(message);
                            return false;
                        }
                    }
                }
            }

            bool ret = true;
            // An empty vals list sends nothing and returns true.
            if (0 < valueList.Count()) {
                Dictionary<string, object> newKey = new Dictionary<string, object>();
                newKey.Add("sheet_uniq_id", this.UniqueID);
                ret = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", newKey, valueList, this);
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds a delete request from external entries using the connector's current zone
        /// records. Zone entries gain the full channel list of the zone on the sheet so the zone is
        /// deleted by ID together with its items; zoneitem entries start from the zone record and
        /// overlay the given channel and device. Entries missing keys, and zones whose record lacks
        /// "zone_type", are dropped rather than failing, and the request is always sent.
        /// </summary>
        public override bool DelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }

            Dictionary<string, object> objKey = new Dictionary<string, object>();
            // key must contain "sheet_uniq_id"; only that value is copied into the new request
            // key.
            objKey.Add("sheet_uniq_id", key["sheet_uniq_id"]);
            List<Dictionary<string, object>> valueList = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in vals) {
                if (val.ContainsKey("object_type")) {
                    string objType = val["object_type"].ToString();

                    if (objType == "zone") {
                        // ゾーンの削除
                        if (val.ContainsKey("zone_uniq_id")) {
                            string zone_uid = val["zone_uniq_id"].ToString();
                            Dictionary<string, object> zoneInfo = GetTuningZoneInfo(zone_uid);
                            zoneInfo.Add("object_type", objType);

                            if (zoneInfo.ContainsKey("zone_type")) {
                                string zone_type = zoneInfo["zone_type"].ToString();

                                // ゾーン追加時と削除時で、音声処理機種インタフェースタイプが異なる場合があるため、ゾーンアイテムも含めて、ゾーンIDによる削除を行う。
                                ZoneNode zoneNode = this.GetTuningZoneNode(zone_uid);
                                // The zone must be on this sheet; its channels, not the
                                // connector's item list, define what is deleted along with it.
                                if (0 < zoneNode.Channels.Count) {
                                    List<Dictionary<string, object>> itemList = new List<Dictionary<string, object>>();
                                    foreach (ZoneChannel chInfo in zoneNode.Channels) {
                                        Dictionary<string, object> item = new Dictionary<string, object>();
                                        item.Add("dev_uniq_id", chInfo.Device.DeviceUID);
                                        item.Add("ch_no", chInfo.ChannelIndex);
                                        if (zone_type != string.Empty) {
                                            item.Add("zone_type", zone_type);
                                        }
                                        itemList.Add(item);
                                    }
                                    zoneInfo.Add("zone_items", itemList);
                                }

                                valueList.Add(zoneInfo);
                            }
                        }
                    } else if (objType == "zoneitem") {
                        // ゾーンアイテムの削除
                        if (val.ContainsKey("zone_uniq_id")) {
                            string zone_uid = val["zone_uniq_id"].ToString();
                            // The item entry starts from the zone record, so it carries the zone's
                            // fields; "ch_no" is stored as a string, and an entry is sent only
                            // when it has both "ch_no" and "dev_uniq_id".
                            Dictionary<string, object> itemInfo = GetTuningZoneInfo(zone_uid);
                            itemInfo.Add("object_type", objType);
                            if (val.ContainsKey("ch_no")) {
                                string ch_no = val["ch_no"].ToString();
                                itemInfo.Add("ch_no", ch_no);
                                if (val.ContainsKey("dev_uniq_id")) {
                                    string dev_uniq_id = val["dev_uniq_id"].ToString();
                                    if(itemInfo.ContainsKey("dev_uniq_id") == false) {
                                        itemInfo.Add("dev_uniq_id", dev_uniq_id);
                                    } else {
                                        itemInfo["dev_uniq_id"] = dev_uniq_id;
                                    }
                                    valueList.Add(itemInfo);
                                }
                            }
                        }
                    }
                }
            }

            return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", objKey, valueList, this);
        }


        /// <summary>
        /// Replaces the selection with the zones, devices ("virtual_device") or channels named in
        /// vals, scrolling each into view, and opens the zone editor per entry when
        /// key["editor_visible"] is present and not "0". Entries of other types are ignored, while
        /// a missing required key stops with false and keeps what was selected so far. Each named
        /// zone must exist on this sheet.
        /// </summary>
        public override bool SelectObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (key == null) {
                return false;
            }
            this.Selection.Clear();
            foreach (Dictionary<string, object> val in vals) {
                if (val.ContainsKey("object_type") == false) {
                    return false;
                }
                string objType = val["object_type"].ToString();
                bool isVisibleEditor;
                if(key.ContainsKey("editor_visible") == false) {
                    isVisibleEditor = false;
                } else {
                    // Any value other than the string "0", e.g. "1" or "true", counts as visible.
                    isVisibleEditor = (key["editor_visible"].ToString() == "0") ? false : true;
                }

                if (objType == "zone") {
                    // ゾーンの選択
                    if (val.ContainsKey("zone_uniq_id") == false) {
                        return false;
                    }
                    string zone_uid = val["zone_uniq_id"].ToString();

                    ZoneNode zoneNode = GetTuningZoneNode(zone_uid);
                    this.ScrollRectangleToVisible(zoneNode.Bounds);
                    this.Selection.Add(zoneNode);

                    if (isVisibleEditor) {
                        // An empty device list opens the editor for the zone without pointing at a
                        // particular device.
                        Dictionary<ZoneNode, List<string>> dic = new Dictionary<ZoneNode, List<string>>();
                        dic.Add(zoneNode, new List<string> { });
                        OpenZoneEditor(dic);
                    }

                } else if (objType == "virtual_device") {
                    if (val.ContainsKey("zone_uniq_id") == false) {
                        return false;
                    }
                    string zone_uid = val["zone_uniq_id"].ToString();

                    if (val.ContainsKey("dev_uniq_id") == false) {
                        return false;
                    }
                    string dev_uniq_id = val["dev_uniq_id"].ToString();

                    ZoneNode zoneNode = GetTuningZoneNode(zone_uid);
                    // Only the first device with a matching UID is selected.
                    foreach (ZoneDevice zoneItem in zoneNode.Devices) {

                        if(zoneItem.DeviceUID != dev_uniq_id) {
                            continue;
                        }
                        this.ScrollRectangleToVisible(zoneItem.Bounds);
                        this.Selection.Add(zoneItem);

                        break;
                    }

                    if (isVisibleEditor) {
                        Dictionary<ZoneNode, List<string>> dic = new Dictionary<ZoneNode, List<string>>();
                        List<string> selectedDev = new List<string>();
                        selectedDev.Add(dev_uniq_id);
                        dic.Add(zoneNode, selectedDev);
                        OpenZoneEditor(dic);
                    }

                } else if (objType == "zoneitem") {
                    // ゾーンアイテムの選択
                    if (val.ContainsKey("zone_uniq_id") == false) {
                        return false;
                    }
                    string zone_uid = val["zone_uniq_id"].ToString();
                    if (val.ContainsKey("dev_uniq_id") == false) {
                        return false;
                    }
                    string dev_uniq_id = val["dev_uniq_id"].ToString();
                    if (val.ContainsKey("ch_no") == false) {
                        return false;
                    }
                    string ch_no = val["ch_no"].ToString();

                    ZoneNode zoneNode = GetTuningZoneNode(zone_uid);
                    foreach (ZoneDevice zoneDev in zoneNode.Devices) {

                        if (zoneDev.DeviceUID != dev_uniq_id) {
                            continue;
                        }

                        foreach (ZoneChannel zoneChannel in zoneDev.Channels) {
                            // ch_no must be an integer string; it is compared with each channel's
                            // index of the matching device.
                            if (zoneChannel.ChannelIndex == int.Parse(ch_no)) {
                                this.ScrollRectangleToVisible(zoneChannel.Bounds);
                                this.Selection.Add(zoneChannel);
                                break;
                            }
                        }
                        // Stops scanning further devices once the selection holds anything.
                        if (0 < this.Selection.Count) {
                            break;
                        }
                    }

                    if (isVisibleEditor) {
                        Dictionary<ZoneNode, List<string>> dic = new Dictionary<ZoneNode, List<string>>();
                        List<string> selectedDev = new List<string>();
                        selectedDev.Add(dev_uniq_id);
                        dic.Add(zoneNode, selectedDev);
                        OpenZoneEditor(dic);
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Rescales so the whole diagram fits and stores the resulting scale as the saved zoom; the
        /// return value reflects only the preference write.
        /// </summary>
        public override bool ZoomToFit() {
            this.RescaleToFit();
            return Designer.Common.Preference.SetPreferenceValue("Designer:TuningSheet:Zoom", this.DocScale);
        }

        /// <summary>
        /// The zoom preference is written only when the base view accepted the scale.
        /// </summary>
        public override bool SetZoom(float scale) {
            bool ret = base.SetZoom(scale);
            if (ret) {
                ret = Designer.Common.Preference.SetPreferenceValue("Designer:TuningSheet:Zoom", scale);
            }
            return ret;
        }

        /// <summary>
        /// Applies a property command to every zone reachable from the selection. Label changes go
        /// to SetObjectInfoForZoneLabel; other commands dispatch on cmd to the IDesignerObject
        /// setter, with uniq true only for the zone whose UniqueID equals key["object_uniq_id"]. A
        /// zone reached through several selected children is processed once per child. The
        /// transaction commits only when the last call reported success; an unknown cmd leaves ret
        /// false and aborts.
        /// </summary>
        public override bool SetObjectInfo(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (cmd == "designer_zone_label") {
                // ゾーン名
                return SetObjectInfoForZoneLabel(key, vals);
            }

            // Property commands require a non-null key containing "object_uniq_id".
            if (key.ContainsKey("object_uniq_id") == false) {
                return false;
            }

            bool ret = false;

            this.StartTransaction();

            string uid = key["object_uniq_id"].ToString();
            foreach (GoObject obj in this.Selection) {
                ZoneNode node = convertTuningZoneNode(obj);
                if (node != null) {
                    // ゾーンは1つしか選択できないが、そのゾーンに属する機器を複数選択できる。このため、ゾーンアイテムを1つだけ設定するのではなく、選択した機器の枚数だけ同時に属性を更新できるようにループを回している
                    bool uniq = true;
                    IDesignerObject nodeInf = node as IDesignerObject;    // キャストのパフォーマンスを上げるため、変換してからIDesignerObjectのメソッドを呼び出す。
                    if (nodeInf.UniqueID != uid) {
                        uniq = false;
                    }
                    if (cmd == "designer_object_size") {
                        ret = nodeInf.SetSize(vals, uniq, this);
                    } else if (cmd == "designer_object_location") {
                        ret = nodeInf.SetLocation(vals, uniq, this);
                    } else if (cmd == "designer_object_font") {
                        ret = nodeInf.SetFont(vals, uniq);
                    } else if (cmd == "designer_object_font_color") {
                        ret = nodeInf.SetFontColor(vals, uniq);
                    } else if (cmd == "designer_object_background_color") {
                        ret = nodeInf.SetBackgroundColor(vals, uniq);
                    } else if (cmd == "designer_object_foreground_color") {
                        ret = nodeInf.SetForegroundColor(vals, uniq);
                    } else if (cmd == "designer_object_border_color") {
                        ret = nodeInf.SetBorderColor(vals, uniq);
                    } else if (cmd == "designer_object_brush_style") {
                        ret = nodeInf.SetBrushStyle(vals, uniq);
                    }
                }
            }

            if (ret) {
                this.FinishTransaction("set object info");
            } else {
                this.AbortTransaction();
            }

            return ret;
        }


        /// <summary>
        /// Renames every zone reachable from the selection to vals[0]["zone_label"]. The connector
        /// is updated first with "sc_cmd:zone"; only if that succeeds are labels changed on the
        /// diagram inside a transaction and a change raised carrying both the new labels (reqList)
        /// and the labels captured before the change (redoList).
        /// </summary>
        protected bool SetObjectInfoForZoneLabel(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (key.ContainsKey("object_uniq_id") == false) {
                return false;
            }
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            Dictionary<string, object> val = vals[0];
            if(val.ContainsKey("zone_label") == false) {
                return false;
            }
            bool ret = false;

            List<Dictionary<string, object>> redoList = new List<Dictionary<string,object>>();
            List<Dictionary<string, object>> reqList = new List<Dictionary<string, object>>();

            string uid = key["object_uniq_id"].ToString();
            foreach (GoObject obj in this.Selection) {
                ZoneNode node = convertTuningZoneNode(obj);
                if(node != null) {
                    // 機器に変更の結果、ZoneDevice が生成/削除される場合があるが、通知時のUUIDが参照元/新規雑707に置いて一致しないため、
                    // 変更後の値取得をUIDユニークとせずに、現在の値を元に変更を行う。
                    Dictionary<string, object> reqVal = new Dictionary<string, object>();
                    // The node itself travels in the request list so the later loop can relabel it
                    // without another lookup.
                    reqVal.Add("obj", node);
                    reqVal.Add("zone_uniq_id", node.ZoneUID);
                    reqVal.Add("zone_label", val["zone_label"]);
                    reqList.Add(reqVal);

                    // 処理正常終了後に、更新前の情報を制御開始/終了時の通知に渡すための情報を保持する
                    Dictionary<string, object> redoVal = new Dictionary<string, object>();
                    redoVal.Add("obj", node);
                    redoVal.Add("zone_uniq_id", node.ZoneUID);
                    redoVal.Add("zone_label", node.TopLabel.Text);
                    redoList.Add(redoVal);
                }
            }

            if (0 < reqList.Count) {
                // When nothing reachable from the selection is a zone, the connector is not called
                // and false is returned.
                ret = ConnectorInterface.set("sc_cmd:zone", new Dictionary<string, object>(), reqList);
            }
            if (ret && 0 < reqList.Count) {
                this.StartTransaction();
                foreach (Dictionary<string, object> itm in reqList) {
                    ZoneNode zoneItem = itm["obj"] as ZoneNode;
                    string zone_label = itm["zone_label"].ToString();

                    // 変更したオブジェクトが属性欄に表示されていた場合はその表示内容を変更する
                    zoneItem.TopLabel.Text = zone_label;
                    if (this.Selection.Primary == zoneItem) {
                        List<Dictionary<string, object>> notifyInfo = new List<Dictionary<string, object>>();
                        Dictionary<string, object> notifyInfoItem = new Dictionary<string, object>();
                        notifyInfoItem.Add("zone_label", zone_label);
                        notifyInfo.Add(notifyInfoItem);

                        Dictionary<string, object> notifyKey = new Dictionary<string, object>();
                        // The label notification is sent only for the primary selection and only
                        // when the zone can produce its notify key.
                        if(zoneItem.GetNotifyKey(ref notifyKey) == true) {
                            ConnectorInterface.notify("designer_zone_label", notifyKey, notifyInfo);
                        }
                    }
                }

                Dictionary<string, object> Undo = new Dictionary<string, object>();
                Undo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                Undo.Add(DesignerDocument.UNDO_DATA_VALS, reqList);
                Dictionary<string, object> Undo_redoInfo = new Dictionary<string, object>();
                Undo_redoInfo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                Undo_redoInfo.Add(DesignerDocument.UNDO_DATA_VALS, redoList);
                Document.RaiseChanged(10506, 10003, this, 0, Undo_redoInfo,
                                     RectangleF.Empty, 0, Undo,
                                     System.Drawing.RectangleF.Empty);
                if (ret) {
                    this.FinishTransaction("set zone label");
                } else {
                    this.AbortTransaction();
                }
            }
            return ret;
        }

        /// <summary>
        /// Switches to a new TuningStampTool when vals[0]["sheet_mode"] is "stamping" and the view
        /// is not already stamping; other modes go to the base view. Requesting the current mode
        /// does nothing, and any well-formed request returns true whatever the base call reports.
        /// </summary>
        public override bool SetSheetMode(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            if (vals == null) {
                return false;
            }
            if (vals.Count <= 0) {
                return false;
            }

            Dictionary<string, object> val = vals.First();
            if (val.ContainsKey("sheet_mode") == false) {
                return false;
            }
            // モードを取得
            string modeRef = this.Mode;
            string mode = val["sheet_mode"].ToString();

            // モードが異なる場合にツールを生成する
            if (modeRef != mode) {
                if (mode == "stamping") {
                    // The tool receives the whole mode entry; focus is then requested for the
                    // view, and OnLostFocus swaps the stamp tool back to the default tool when
                    // focus leaves.
                    this.Tool = new TuningStampTool(val, this);

                    RequestFocus();
                } else {
                    base.SetSheetMode(key, vals);
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the distinct device UIDs of selected devices and channels (selected zones
        /// contribute nothing) and opens their device sheets; with no device selected it does
        /// nothing and returns true.
        /// </summary>
        public virtual bool OpenDeviceSheet() {
            bool ret = true;

            List<string> devUniqIDs = new List<string>();
            foreach (GoObject obj in this.Selection) {
                string objectUID = string.Empty;
                if (obj != null) {

                    if (obj as ZoneDevice != null) {
                        objectUID = (obj as ZoneDevice).DeviceUID;
                    } else if(obj as ZoneChannel != null) {
                        objectUID = (obj as ZoneChannel).Device.DeviceUID;
                    }

                    if (objectUID != string.Empty && !devUniqIDs.Contains(objectUID)) {
                        devUniqIDs.Add(objectUID);
                    }
                }
            }

            if(0 < devUniqIDs.Count) {
                ret = OpenDeviceSheet(devUniqIDs);
            }
            return ret;
        }

        /// <summary>
        /// 機器詳細画面の表示
        /// </summary>
        /// <param name="devUIDs"></param>
        /// <returns></returns>
        public virtual bool OpenDeviceSheet(List<string> devUIDs) {
            // devUIDからシリーズ・機器アイコンを取得
            if(this.ViewManager == null) {
                return false;
            }
            // Each UID becomes a query entry; the connector replaces the list with device records.
            // Records lacking UID, unit ID, model or label are skipped, while a model whose series
            // or sheet cannot be resolved fails the whole call.
            List<Dictionary<string, object>> devInfos = new List<Dictionary<string, object>>();
            foreach(string devUniqID in devUIDs) {
                Dictionary<string, object> itm = new Dictionary<string, object>();
                itm.Add("dev_uniq_id", devUniqID);
                devInfos.Add(itm);
            }
            if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devInfos) == false) {
                return false;
            }
            // シングルポスト用
            List<Dictionary<string, object>> postDevices = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> devItm in devInfos) {
                if (devItm.ContainsKey("dev_uniq_id") && devItm.ContainsKey("dev_unit_id") && devItm.ContainsKey("dev_model") && devItm.ContainsKey("dev_label")) {

                    string devModel = devItm["dev_model"].ToString();

                    string devSeries = string.Empty;
                    if (DevDescReaderInstance.instance().GetDevDescForSeries(ref devSeries, devModel) == false) {
                        return false;
                    }

                    // The supported sheet for the series supplies the model's config sheet path
                    // and the layer, each added to the entry only when non-empty.
                    DBSheet sheetObject = DesignerDatabaseInstance.instance().GetSupportedSheet(devSeries);
                    if (sheetObject == null) {
                        return false;
                    }
                    string tempConfigSheetPath = sheetObject.GetConfigSheet(devModel);

                    Dictionary<string, object> postItm = new Dictionary<string, object>();
                    postItm.Add("dev_uniq_id", devItm["dev_uniq_id"].ToString());
                    postItm.Add("dev_unit_id", devItm["dev_unit_id"].ToString());
                    postItm.Add("dev_model", devModel);
                    postItm.Add("dev_label", devItm["dev_label"].ToString());
                    postItm.Add("dev_series", devSeries);
                    if (tempConfigSheetPath != string.Empty) {
                        postItm.Add("config_sheet_path", tempConfigSheetPath);
                    }

                    // レイヤー設定を追加
                    if(sheetObject.Layer != string.Empty) {
                        postItm.Add("sheet_layer", sheetObject.Layer);
                    }

                    postDevices.Add(postItm);
                }
            }

            // POST用の機器情報を設定
            if (0<postDevices.Count) {
                // The device sheets are not opened here: the list is posted with
                // POST_REQ_TAG_SHOW_DEVICE_SHEET and OnTimedEvent passes it to
                // ViewManager.OpenDeviceSheet. True is returned even when no device qualified.
                PostRequestInfo postReqDevices = new PostRequestInfo();
                postReqDevices.Tag = POST_REQ_TAG_SHOW_DEVICE_SHEET;
                postReqDevices.Info = postDevices;
                PostRequest(postReqDevices);
            }

            return true;
        }

        /// <summary>
        /// Builds a device UID to channel list map from the selection and sends one identify per
        /// entry. A null list stands for the whole device and sends an empty channel string;
        /// otherwise one identify goes out per selected channel index. Whole-device wins: a
        /// selected zone or device nulls the list, and channels met after that are ignored. E.g.
        /// channels 1 and 2 of device D send D/"1" and D/"2"; adding D itself sends only D/"".
        /// </summary>
        public virtual bool SendDeviceIdentify() {
            Dictionary<string, List<int>> dic = new Dictionary<string, List<int>>();

            foreach (GoObject obj in this.Selection) {
                if(obj as ZoneNode != null) {
                    foreach(ZoneDevice devItm in (obj as ZoneNode).Devices) {
                        if(dic.ContainsKey(devItm.DeviceUID) == false) {
                            dic.Add(devItm.DeviceUID, null);
                        } else {
                            dic[devItm.DeviceUID] = null;
                        }
                    }
                    continue;
                } else if(obj as ZoneDevice != null) {
                    ZoneDevice itm = obj as ZoneDevice;
                    if (dic.ContainsKey(itm.DeviceUID) == false) {
                        dic.Add(itm.DeviceUID, null);
                    } else {
                        dic[itm.DeviceUID] = null;
                    }
                } else if(obj as ZoneChannel != null) {
                    ZoneChannel itm = obj as ZoneChannel;
                    if (dic.ContainsKey(itm.Device.DeviceUID) == false) {
                        dic.Add(itm.Device.DeviceUID, new List<int> { itm.ChannelIndex });
                    } else {
                        List<int> channels = dic[itm.Device.DeviceUID];
                        if(channels != null) {
                            if(channels.Contains(itm.ChannelIndex) == false) {
                                channels.Add(itm.ChannelIndex);
                            }
                            dic[itm.Device.DeviceUID] = channels;
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, List<int>> pair in dic) {
                string devUID = pair.Key;
                List<int> chNos = pair.Value;
                if (chNos == null) {
                    SendDeviceIdentify(devUID, "");
                } else {
                    foreach (int chNo in chNos) {
                        SendDeviceIdentify(devUID, chNo.ToString());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Linear search over the document's top-level objects for the first ZoneNode with the
        /// given UID; returns null when none matches.
        /// </summary>
        private ZoneNode GetTuningZoneNode(string uid) {
            ZoneNode ret = null;
            foreach (GoObject obj in Document) {
                ZoneNode node = obj as ZoneNode;
                if (node != null) {
                    if(node.ZoneUID == uid) {
                        ret = node;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps a zone, device or channel to its owning zone; anything else yields null.
        /// </summary>
        private ZoneNode convertTuningZoneNode(GoObject obj) {
            ZoneNode zone = null;
            if (obj as ZoneNode != null) {
                zone = obj as ZoneNode;
            } else if (obj as ZoneDevice != null) {
                zone = (obj as ZoneDevice).Zone;
            } else if (obj as ZoneChannel != null) {
                zone = (obj as ZoneChannel).Zone;
            } else {
                zone = null;
            }

            return zone;
        }

        /// <summary>
        /// Queries "sc_cmd:zone" for one zone. On success the first returned record replaces the
        /// query; otherwise the query dictionary holding only "zone_uniq_id" is returned, never
        /// null. Callers tell the two apart by testing for "zone_type" or "zone_label".
        /// </summary>
        private Dictionary<string, object> GetTuningZoneInfo(string uid) {
            Dictionary<string, object> val = new Dictionary<string, object>();
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            val.Add("zone_uniq_id", uid);
            vals.Add(val);
            if (ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref vals) && 0 < vals.Count) {
                val = vals[0];
            }
            return val;
        }
        /// <summary>
        /// Returns the connector's item list for the zone; the call's success flag is not checked,
        /// so a failed lookup looks the same as a zone without items.
        /// </summary>
        private List<Dictionary<string, object>> GetTuningZoneItems(string uid) {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("zone_uniq_id", uid);
            List<Dictionary<string, object>> values = new List<Dictionary<string, object>>();
            ConnectorInterface.get("sc_cmd:zoneitem", key, ref values);
            return values;
        }

        /// <summary>
        /// Looks up one channel's item record by zone and channel number; when the lookup fails,
        /// the returned dictionary is the query holding only "ch_no".
        /// </summary>
        private Dictionary<string, object> GetTuningZoneItemInfo(string uid, int ch ) {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("zone_uniq_id", uid);
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            ret.Add("ch_no", ch);
            vals.Add(ret);
            if (ConnectorInterface.get("sc_cmd:zoneitem", key, ref vals) && 0 < vals.Count) {
                ret = vals[0];
            }
            return ret;
        }

        /// <summary>
        /// Signal port queries are answered by the view manager.
        /// </summary>
        public override bool GetObjectSignalPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals) {
            return this.ViewManager.GetObjectSignalPorts(key, ref vals);
        }

        /// <summary>
        /// Picks the selectable document object at a document point and climbs Parent links to the
        /// enclosing ZoneNode, so hits on labels, device rows or channels resolve to their zone.
        /// During a drag the overridden PickObject already returns the zone. Returns null when
        /// nothing, or nothing inside a zone, is hit.
        /// </summary>
        private ZoneNode PickTuningZoneNode(PointF docPos) {
            GoObject obj = this.PickObject(true, false, docPos, true);
            if (obj != null) {
                if (obj as ZoneNode != null) {
                    return obj as ZoneNode;
                } else {
                    obj = obj.Parent;
                    while (obj != null) {
                        if (obj as ZoneNode != null) {
                            return obj as ZoneNode;
                        }
                        obj = obj.Parent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// "ntf_cmd:set_dev" device-change notifications are handled here; every other command goes
        /// to the base view.
        /// </summary>
        public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            // メンテ機からの通知を監視
            if(cmd == "ntf_cmd:set_dev") {
                return NotifySetDevice(key, vals);
            }

            return base.Notify(cmd, key, vals);
        }

        /// <summary>
        /// For each changed device, updates every zone containing it: a new unit ID is applied and
        /// the zone is re-sorted and re-laid out, and a new label is applied. Entries without
        /// "dev_uniq_id" are skipped, and unit IDs must be integer strings for int.Parse. Returns
        /// false only when the document is not a TuningDocument.
        /// </summary>
        protected bool NotifySetDevice(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            TuningDocument document = this.Document as TuningDocument;
            if (document == null) {
                return false;
            }

            bool ret = true;
            foreach (Dictionary<string, object> dev in vals) {
                if (dev.ContainsKey("dev_uniq_id")) {
                    string devUniqID = dev["dev_uniq_id"].ToString();

                    // ユニットIDの変更
                    foreach (ZoneNode zoneNode in document.GetTuningZonesContainsDevice(devUniqID)) {
                        if (dev.ContainsKey("dev_unit_id")) {
                            string devUnitID = dev["dev_unit_id"].ToString();
                            // Sorting and layout are redone per zone right after the unit ID
                            // change.
                            zoneNode._SetDeviceUnitID(devUniqID, int.Parse(devUnitID));
                            zoneNode.Sort();
                            zoneNode.LayoutChildren(null);
                        }
                    }

                    // ユニットラベルの変更
                    foreach (ZoneNode zoneNode in document.GetTuningZonesContainsDevice(devUniqID)) {
                        if (dev.ContainsKey("dev_label")) {
                            string devLabel = dev["dev_label"].ToString();
                            zoneNode._SetDeviceLabel(devUniqID, devLabel);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Completes a zone item entry and checks type compatibility. The device model yields its
        /// series and a zone setting from DevDescReader; the setting fixes the type the zone must
        /// have. An untyped zone accepts the item and the entry carries that type; a typed zone
        /// must match exactly, otherwise an error is shown. Any failure returns an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> GetAddZoneItemInfo(Dictionary<string, object> val) {

            Dictionary<string, object> ret = new Dictionary<string, object>();

            if(val.ContainsKey("zone_uniq_id") == false ||
               val.ContainsKey("dev_uniq_id") == false ||
               val.ContainsKey("ch_no") == false) {
                   return ret;
            }

            string zone_uid = val["zone_uniq_id"].ToString();
            string dev_uid = val["dev_uniq_id"].ToString();
            string ch_no = val["ch_no"].ToString();

            List<Dictionary<string, object>> zones = new List<Dictionary<string, object>>();
            Dictionary<string, object> zone = new Dictionary<string, object>();
            zone.Add("zone_uniq_id", zone_uid);
            zones.Add(zone);
            // The success flag is not checked; after a failed lookup zones still holds only the
            // query, which has no "zone_type", so the zone is treated as untyped.
            ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref zones);

            List<Dictionary<string, object>> devices = new List<Dictionary<string, object>>();
            Dictionary<string, object> device = new Dictionary<string, object>();
            device.Add("dev_uniq_id", dev_uid);
            devices.Add(device);
            if(ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devices) == false) {
                return ret;
            }
            if(devices.Count <= 0) {
                return ret;
            }
            device = devices.First();
            // The first device record must carry "dev_model".
            string devModel = device["dev_model"].ToString();

            string series = "";
            string zoneType = "";
            string zoneSeries = "";
            int zoneNo = 0;
            DevDescReader reader = DevDescReaderInstance.instance();
            if(reader.GetDevDescForSeries(ref zoneSeries, devModel) == false) {
                return ret;
            }
            if(reader.GetDevDescForZone(ref zoneType, ref zoneNo, devModel) == false) {
                return ret;
            }
            // With setting "series" the required type is the series name, with "model" the model
            // name itself; any other setting leaves it empty.
            if(zoneType == "series") {
                series = zoneSeries;
            } else if(zoneType == "model") {
                series = devModel;
            }

            USE_CHANNEL_INDEX_ASSIGN_RESULT retConflict = USE_CHANNEL_INDEX_ASSIGN_RESULT.NO_ERROR;

            // ゾーンアイテム(機器 or チャンネル)を登録するゾーンのタイプ (zone type == VO, MIKE, FEED etc.)
            string refType = String.Empty;
            if (0 < zones.Count) {
                Dictionary<string, object> zoneRef = zones[0];
                if (zoneRef.ContainsKey("zone_type")) {
                    refType = zoneRef["zone_type"].ToString();
                }
            }

            bool isUnknownType = false;
            if (refType == string.Empty) {
                isUnknownType = true;
            }

            // E.g. an untyped zone takes the required type and it is sent as "zone_type"; a zone
            // typed "A" accepts a required type "A" and rejects "B", which shows the mismatch
            // error.
            if (isUnknownType) {
                if (refType == string.Empty) {
                    refType = series;
                }
            } else {
                if (refType != series) {
                    retConflict = USE_CHANNEL_INDEX_ASSIGN_RESULT.SETTING_MISMATCHED;
                }
            }

            if (retConflict == USE_CHANNEL_INDEX_ASSIGN_RESULT.SETTING_MISMATCHED) {
                // 音声の競合が検出された
                MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_TUNING_ZONE_SETTING_MISMATCHED));
                return ret;
            }

            ret.Add("object_type", "zoneitem");
            ret.Add("dev_uniq_id", dev_uid);
            ret.Add("ch_no", ch_no);
            ret.Add("zone_uniq_id", zone_uid);
            if (isUnknownType) {
                ret.Add("zone_type", refType);
            }

            return ret;
        }
        
        /// <summary>
        /// Hovering a part whose parent is a ZoneChannel shows the channel's tooltip instead of the
        /// base handling; nothing under the cursor hides the tooltip.
        /// </summary>
        public override void DoToolTipObject(GoObject obj) {
            if (obj == null) {
                HideToolTipObject();
                return;
            } else if (obj.Parent as ZoneChannel != null) {
                ShowToolTipObjectZoneChannel(obj.Parent);
                return;
            }
            base.DoToolTipObject(obj);
        }

        /// <summary>
        /// Shows the tooltip half a cursor size below and right of the pointer, only when the
        /// tooltip's Tag is set and differs from the new text, so repeated hover events over the
        /// same channel do not reopen it. The shown text is stored in Tag for that comparison.
        /// </summary>
        protected virtual bool ShowToolTipObjectZoneChannel(GoObject obj) {
            if(obj == null) {
                return false;
            }
            string tip = obj.GetToolTip(this);
            if (this.ToolTip.Tag != null && this.ToolTip.Tag.ToString() != tip) {
                // 表示位置
                Point pos = PointToClient(Cursor.Position);
                pos.X = pos.X + Cursor.Size.Width / 2;
                pos.Y = pos.Y + Cursor.Size.Height / 2;
                this.ToolTip.Show(tip, this, pos, this.ToolTip.AutoPopDelay);
                this.ToolTip.Tag = tip;
            }

            return true;
        }

        /// <summary>
        /// The base view handles the click first; only a right-click it leaves unhandled opens this
        /// sheet's menu. The menu is built once with Paste, Select All (only "All Link Groups"
        /// enabled), Close All Editor Windows and Snap to Grid, and on later clicks the existing
        /// items are refreshed. The selection is cleared before the menu appears at the cursor.
        /// </summary>
        public override bool DoContextClick(GoInputEventArgs evt) {

            bool ret = true;

            // 親が処理を実行する前にセレクトチェック用アイコン画像を取得する
            Image icon = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("check", Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);

            ret = base.DoContextClick(evt);
            if (ret == false && evt.Buttons == MouseButtons.Right) {
                // コンテキストメニュー処理

                this.Selection.Clear();

                if (this.m_menu == null) {
                    this.m_menu = new Designer.UI.DesignerContextMenu(this);
                    this.m_menu.Tag = this;
                    this.m_menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                    Image paste = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("paste", Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
                    ToolStripMenuItem pasteparam = new ToolStripMenuItem("Paste", paste);
                    pasteparam.Enabled = this.CanPaste();
                    pasteparam.ShortcutKeyDisplayString = "Ctrl+V";
                    this.m_menu.Items.Add(pasteparam);

                    this.m_menu.Items.Add(new ToolStripSeparator());
                    {
                        ToolStripMenuItem parentItem = new ToolStripMenuItem("Select All");
                        parentItem.Enabled = true;
                        parentItem.DropDownItems.Clear();
                        ToolStripMenuItem pasteAll = new ToolStripMenuItem("All", null, this.OnClickSelectAll);
                        pasteAll.Enabled = false;
                        pasteAll.ShortcutKeyDisplayString = "Ctrl+A";
                        parentItem.DropDownItems.Add(pasteAll);
                        ToolStripMenuItem pasteZones = new ToolStripMenuItem("All Link Groups", null, this.OnClickSelectAllZones);
                        parentItem.DropDownItems.Add(pasteZones);
                        ToolStripMenuItem pasteWires = new ToolStripMenuItem("All Wires");
                        pasteWires.Enabled = false;
                        pasteWires.ShortcutKeyDisplayString = "Ctrl+Shift+A";
                        parentItem.DropDownItems.Add(pasteWires);
                        ToolStripMenuItem pasteGraphics = new ToolStripMenuItem("All Graphics");
                        pasteGraphics.Enabled = false;
                        parentItem.DropDownItems.Add(pasteGraphics);
                        this.m_menu.Items.Add(parentItem);
                    }
                    {
                        ToolStripMenuItem closeAllEditor = new ToolStripMenuItem("Close All Editor Windows", null, this.OnClickCloseAllEditor);
                        closeAllEditor.Enabled = CanCloseAllEditorWindows();
                        this.m_menu.Items.Add(closeAllEditor);
                    }
                    this.m_menu.Items.Add(new ToolStripSeparator());
                    {
                        ToolStripMenuItem snapGrid = new ToolStripMenuItem("Snap to Grid", this.SheetSnapToGrid ? icon : null, this.OnClickSnapToGrid);
                        snapGrid.Checked = this.SheetSnapToGrid;
                        snapGrid.Enabled = true;
                        this.m_menu.Items.Add(snapGrid);
                    }
                    
                } else {
                    // Items are found by their display text and only at the top level, so renaming
                    // a menu label requires changing the matching case label too.
                    foreach (Object itm in m_menu.Items) {
                        if (itm is ToolStripMenuItem) {
                            ToolStripMenuItem item = itm as ToolStripMenuItem;
                            switch (item.Text) {
                            case "Paste":
                                item.Enabled = CanPaste();
                                break;
                            case "Close All Editor Windows":
                                item.Enabled = this.CanCloseAllEditorWindows();
                                break;
                            case "Snap to Grid":
                                item.Checked = this.SheetSnapToGrid;
                                item.Image = this.SheetSnapToGrid ? icon : null;
                                break;
                            }
                        }
                    }
                }

                this.m_contextLocation = this.PointToClient(Cursor.Position);
                this.m_menu.Show(this, this.m_contextLocation);

                ret = true;
            }

            return ret;
        }

        #region compostion command

        /// <summary>
        /// All clipboard and grouping commands are disabled on the tuning sheet.
        /// </summary>
        public override bool CanCut() {
            return false;
        }
        public override bool CanCopy() {
            return false;
        }
        public override bool CanPaste() {
            return false;
        }
        public override bool CanPasteToGroup() {
            return false;
        }
        public override bool CanDuplicate() {
            return false;
        }
        public override bool CanCreateGroup() {
            return false;
        }
        public override bool CanUnpackGroup() {
            return false;
        }
        public override bool CanProtectGroup() {
            return false;
        }
        #endregion

        /// <summary>
        /// Closing editor windows is always offered.
        /// </summary>
        public bool CanCloseAllEditorWindows() {
            return true;
        }
        #endregion

        #region Open Editor
        /// <summary>
        /// Groups the selection by owning zone, listing the device UIDs picked in each (a directly
        /// selected zone contributes an empty string), and opens the editor for all of them in one
        /// call. Returns true whatever OpenZoneEditor reports.
        /// </summary>
        public override bool OpenEditor() {

            bool ret = true;

            Dictionary<ZoneNode, List<string>> zones = new Dictionary<ZoneNode, List<string>>();
            foreach (GoObject obj in this.Selection) {
                ZoneNode zone = null;
                if (obj != null) {
                    string objectUID = string.Empty;
                    if (obj as ZoneNode != null) {
                        zone = obj as ZoneNode;
                    } else if (obj as ZoneDevice != null) {
                        zone = (obj as ZoneDevice).Zone;
                        objectUID = (obj as ZoneDevice).DeviceUID;
                    } else if (obj as ZoneChannel != null) {
                        zone = (obj as ZoneChannel).Zone;
                        objectUID = (obj as ZoneChannel).Device.DeviceUID;
                    }
                    if (zone != null) {
                        if (!zones.ContainsKey(zone)) {
                            List<string> selectedDev = new List<string>();
                            selectedDev.Add(objectUID);
                            zones.Add(zone, selectedDev);
                        } else {
                            List<string> selectedDev = zones[zone];
                            if (selectedDev.Contains(objectUID) == false) {
                                selectedDev.Add(objectUID);
                            }
                        }
                    }
                }
            }

            OpenZoneEditor(zones);

            return ret;
        }

        /// <summary>
        /// Builds one editor entry per zone and sends them together with "editor_show_editor". A
        /// zone qualifies when its record has no empty "zone_type", the DBZone entry has an editor
        /// and the zone has at least one item; a record without the key is not rejected and its
        /// {series} becomes empty. Returns false when no zone qualified.
        /// </summary>
        public bool OpenZoneEditor(Dictionary<ZoneNode, List<string>> zones) {
            List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
            Dictionary<string, object> key = new Dictionary<string, object>();
            foreach (KeyValuePair<ZoneNode, List<string>> pair in zones) {
                ZoneNode node = pair.Key;
                if (node != null) {

                    bool ret = true;

                    string zoneType = string.Empty;
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    info.Add("zone_uniq_id", node.ZoneUID);

                    if (ret == true) {
                        List<Dictionary<string, object>> val = new List<Dictionary<string, object>>();
                        Dictionary<string, object> key1 = new Dictionary<string, object>();
                        key1.Add("zone_uniq_id", node.ZoneUID);
                        val.Add(key1);
                        ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref val);

                        key1 = val[0];
                        if (key1.ContainsKey("zone_label")) {
                            string zoneLabel = key1["zone_label"].ToString();
                            info.Add("zone_label", zoneLabel);
                        }

                        if (key1.ContainsKey("zone_type")) {
                            zoneType = key1["zone_type"].ToString();
                            if (zoneType == string.Empty) {
                                ret = false;
                            } else {
                                info.Add("zone_type", zoneType);
                            }
                        }
                        if (0 < pair.Value.Count) {
                            // With several UIDs listed for a zone, the last one is passed; e.g.
                            // selecting a zone and then device d1 gives ["", "d1"] and sends "d1".
                            string lastDevUID = pair.Value.Last();
                            info.Add("dev_uniq_id", lastDevUID);
                        }
                    }
                    if (ret == true) {
                        DBZone database = DesignerDatabaseInstance.instance().GetSupportedObject(ZoneNode.DatabaseKey) as Designer.Database.DBZone;
                        if (database == null) {
                            ret = false;
                        }
                        if (database.Editor == null) {
                            ret = false;
                        }
                        if (ret == true) {
                            // The request key takes the editor type of the first qualifying zone;
                            // every zone uses the same DBZone entry.
                            if (!key.ContainsKey("editor_type")) {
                                key.Add("editor_type", database.Editor.EditorType);
                            }
                            Dictionary<string, object> editorInfo = new Dictionary<string, object>();
                            editorInfo.Add("editor_type", database.Editor.EditorType);
                            // The editor path's "{series}" placeholder is replaced by the zone
                            // type; e.g. a zone typed "X" gets the path with "X" in its place.
                            editorInfo.Add("editor_path", database.Editor.Path.Replace("{series}", zoneType));
                            info.Add("editor_info", editorInfo);
                        }
                    }
                    if (ret == true) {
                        // エディタ上を圏内場合のみ処理できる
                        Dictionary<string, object> zoneKey = new Dictionary<string, object>();
                        zoneKey.Add("zone_uniq_id", node.ZoneUID);
                        List<Dictionary<string, object>> zoneItems = new List<Dictionary<string, object>>();
                        ConnectorInterface.get("sc_cmd:zoneitem", zoneKey, ref zoneItems);
                        if (zoneItems.Count <= 0) {
                            ret = false;
                        } else {
                            List<Dictionary<string, object>> tempItems = new List<Dictionary<string, object>>();
                            foreach (Dictionary<string, object> item in zoneItems) {
                                Dictionary<string, object> itemTemp = new Dictionary<string, object>();
                                // Each item record must contain "dev_uniq_id" and "ch_no"; only
                                // those two values reach the editor.
                                itemTemp.Add("dev_uniq_id", item["dev_uniq_id"]);
                                itemTemp.Add("ch_no", item["ch_no"]);
                                tempItems.Add(itemTemp);
                            }
                            info.Add("zone_items", tempItems);
                        }
                    }

                    if (ret == true) {
                        infos.Add(info);
                    }
                }
            }

            bool res = true;
            if (0 < infos.Count) {
                res = ConnectorInterface.set("editor_show_editor", key, infos);
            }else{
                res = false;
            }

            return res;
        }
        
        #endregion

        #region OnClick
        /// <summary>
        /// Menu click handlers forward to the selection-based commands.
        /// </summary>
        public virtual void OnClickDeviceSheet(object sender, EventArgs e) {
            this.OpenDeviceSheet();
        }

        public virtual void OnClickIdentify(object sender, EventArgs e) {
            this.SendDeviceIdentify();
        }

        public virtual void OnClickSelectAllZones(object sender, EventArgs e) {
            this.SelectAllZones();
        }

        #endregion

        #region OnCommands
        /// <summary>
        /// "select_all_type" equal to "Zones" is handled here; any other value goes to the base
        /// view, and the result is true whenever the request is well-formed.
        /// </summary>
        public override bool SelectAll(Dictionary<string, object> key, List<Dictionary<string, object>> vals) {

            bool ret = true;

            if (vals == null || vals.Count <= 0) {
                return false;
            }

            Dictionary<string, object> val = vals[0];
            if (val.ContainsKey("select_all_type") == false) {
                return false;
            }

            if (val["select_all_type"].ToString() == "Zones") {
                this.SelectAllZones();
            } else {
                base.SelectAll(key, vals);
            }

            return ret;
        }

        /// <summary>
        /// Filters the candidates from GetSelectAllObjects down to ZoneNode objects and selects
        /// them together.
        /// </summary>
        public virtual void SelectAllZones() {
            GoCollection col = new GoCollection();
            foreach (GoObject obj in this.GetSelectAllObjects()) {
                ZoneNode node = obj as ZoneNode;
                if (node != null) {
                    col.Add(node);
                }
            }

            SelectObject(col, false);
        }
        #endregion

        #region etc

        /// <summary>
        /// Losing focus ends stamping by restoring the default tool; other tools stay active.
        /// </summary>
        protected override void OnLostFocus(EventArgs evt) {
            base.OnLostFocus(evt);
            if(this.Tool as TuningStampTool != null) {
                this.Tool = this.DefaultTool;
            }
        }

        /// <summary>
        /// A pending post request tagged POST_REQ_TAG_SHOW_DEVICE_SHEET opens the posted device
        /// list through the view manager; the base timer handling runs afterwards in every case.
        /// </summary>
        protected override void OnTimedEvent(object source, EventArgs e) {
            if( (this.PostRequestInfo != null) && (this.PostRequestInfo.Tag == POST_REQ_TAG_SHOW_DEVICE_SHEET) ) {
                if (this.ViewManager != null) {
                    this.ViewManager.OpenDeviceSheet(this.PostRequestInfo.Info as List<Dictionary<string, object>>);
                }
            }
            base.OnTimedEvent(source, e);
        }

        /// <summary>
        /// Returns the top-left position that centres the union of the objects' bounds in rect.
        /// E.g. rect (0, 0, 800, 600) and one 200×100 object give (400 − 100, 300 − 50) = (300,
        /// 250). An empty collection leaves the union empty, which yields the centre of rect
        /// itself.
        /// </summary>
        public PointF GetCenterObjectPoint(IGoCollection objs, RectangleF rect) {

            RectangleF objRect = RectangleF.Empty;
            foreach (GoObject obj in objs) {
                if (objRect == RectangleF.Empty) {
                    objRect = obj.Bounds;
                } else {
                    objRect = RectangleF.Union(objRect, obj.Bounds);
                }
            }

            // ビューの中央位置を算出
            float x = rect.Width / 2 + rect.X;
            float y = rect.Height / 2 + rect.Y;

            // オブジェクトの橙の長さを参照して、表示するオブジェクトが、表示領域の中央に表示するために、位置をずらす
            float objPosX = x - objRect.Width / 2;
            y = y - objRect.Height / 2;

            // 新規に算出した位置をオブジェクトに適用する
            return new PointF(objPosX, y);
        }
        #endregion
    }
}
