/*
 * Holds the message names exchanged between the designer and its peers as const strings, in
 * families told apart by prefix: commands ("cmd_", sequence commands "cmdSeq_"), notifications
 * ("ntf_", local ones "ntfLcl_") and replies ("rep_", sequence replies "repSeq_"). Many reply
 * names reuse the suffix of a command name, for example cmd_ObjectAdd and rep_ObjectAdd, which
 * lets a reader pair a reply with its request. Because each value is a const, it is compiled into
 * its callers, so a changed value needs every user rebuilt and every peer updated to the same
 * text.
 */
namespace Designer.Core
{
    public class CmdName
    {

        // Command Name
        public const string COMMAND_CPTS = "cmd_Cpts";
        public const string COMMAND_CPT = "cmd_Cpt";
        public const string COMMAND_CPT_DETAIL = "cmd_CptDetail";
        public const string COMMAND_CPT_CHANGE = "cmd_CptChange";
        public const string COMMAND_CPT_DEF_PRM = "cmd_CptDefPrm";
        public const string COMMAND_CPT_VAL = "cmd_CptVal";
        public const string COMMAND_CPT_VALS = "cmd_CptVals";
        public const string COMMAND_CPT_PORT = "cmd_CptPort";
        public const string COMMAND_CPT_EDITOR = "cmd_CptEditor";
        public const string COMMAND_CPT_EDITOR_EACH_DEVICE = "cmd_CptEditorEachDevice";
        public const string COMMAND_PRM = "cmd_Prm";
        public const string COMMAND_REGIST_PRM = "cmd_RegistPrm";
        public const string COMMAND_UNREGIST_PRM = "cmd_UnRegistPrm";
        public const string COMMAND_MTX_EDITOR = "cmd_MTXEditor";
        public const string COMMAND_SETUP_DIALOG = "cmd_SetupDialog";
        public const string COMMAND_COMPILE_DIALOG = "cmd_CompileDialog";
        /// <summary>
        /// These values continue in lower case after "cmd_" ("cmd_startDetachedProcess",
        /// "cmd_execFileTransfer"), while most nearby values continue in upper case. Copy the value
        /// exactly rather than deriving it from the constant name.
        /// </summary>
        public const string COMMAND_START_DETACHED_PROCESS = "cmd_startDetachedProcess";
        public const string COMMAND_EXEC_FILE_TRANSFER = "cmd_execFileTransfer";
        /// <summary>
        /// The value's text is "cmd_execMicLabelCreater", spelled differently from the constant's
        /// name, so a peer must use that exact text.
        /// </summary>
        public const string COMMAND_EXEC_MIC_LABEL_CREATOR = "cmd_execMicLabelCreater";
        public const string COMMAND_LINKGROUP_DIALOG = "cmd_LinkGroupDialog";
        public const string COMMAND_PG_DIALOG = "cmd_PGDialog";
        public const string COMMAND_EVENT_DIALOG = "cmd_EventDialog";
        /// <summary>
        /// Parameter-group commands come at three levels: venue, device and plain (cmd_prmGroup).
        /// Only the device level has preset store, recall, clear and edit, and each of these has an
        /// ntf_DevPrmGroupPreset notification with the same suffix.
        /// </summary>
        public const string COMMAND_VENUE_PRMGROUP = "cmd_venuePrmGroup";
        public const string COMMAND_VENUE_PRMGROUP_COPY = "cmd_venuePrmGroupCopy";
        public const string COMMAND_VENUE_PRMGROUP_ITEMS = "cmd_venuePrmGroupItems";
        public const string COMMAND_DEV_PRMGROUP = "cmd_devPrmGroup";
        public const string COMMAND_DEV_PRMGROUP_COPY = "cmd_devPrmGroupCopy";
        public const string COMMAND_DEV_PRMGROUP_ITEMS = "cmd_devPrmGroupItems";
        public const string COMMAND_DEV_PRMGROUP_PRESET_STORE = "cmd_devPrmGroupPresetStore";
        public const string COMMAND_DEV_PRMGROUP_PRESET_RECALL = "cmd_devPrmGroupPresetRecall";
        public const string COMMAND_DEV_PRMGROUP_PRESET_CLEAR = "cmd_devPrmGroupPresetClear";
        public const string COMMAND_DEV_PRMGROUP_PRESET_EDIT = "cmd_devPrmGroupPresetEdit";
        public const string COMMAND_PRMGROUP = "cmd_prmGroup";
        public const string COMMAND_PRMGROUP_ITEM = "cmd_prmGroupItem";
        /// <summary>
        /// Link-group commands use the same venue, device and plain levels. The device level has
        /// both a single-item name and a plural items name, while the plain level has only the
        /// single-item one.
        /// </summary>
        public const string COMMAND_VENUE_LINKGROUP = "cmd_venueLinkGroup";
        public const string COMMAND_DEV_LINKGROUP = "cmd_devLinkGroup";
        public const string COMMAND_DEV_LINKGROUP_ITEM = "cmd_devLinkGroupItem";
        public const string COMMAND_DEV_LINKGROUP_ITEMS = "cmd_devLinkGroupItems";
        public const string COMMAND_LINKGROUP = "cmd_linkGroup";
        public const string COMMAND_LINKGROUP_ITEM = "cmd_linkGroupItem";
        public const string COMMAND_PRM_DETAIL = "cmd_prmDetail";
        public const string COMMAND_DESIGNER_SELECT = "cmd_DesignerSelect";
        public const string COMMAND_PACK_FOLDER = "cmd_packFolder";
        public const string COMMAND_DEVELOP_FOLDER = "cmd_developFolder";
        /// <summary>
        /// The four snapshot commands and the remote-control command use "cmdSeq_" instead of
        /// "cmd_", and REPLY_SEQ_RMT_CTRL ("repSeq_RmtCtrl") carries the matching suffix. A test
        /// for the "cmd_" prefix does not match these values.
        /// </summary>
        public const string COMMAND_SEQ_RMT_CTRL = "cmdSeq_RmtCtrl";
        public const string COMMAND_SEQ_SNAPSHOT_STORE = "cmdSeq_SSStore";
        public const string COMMAND_SEQ_SNAPSHOT_RECALL = "cmdSeq_SSRecall";
        public const string COMMAND_SEQ_SNAPSHOT_CLEAR = "cmdSeq_SSClear";
        public const string COMMAND_SEQ_SNAPSHOT_EDIT = "cmdSeq_SSEdit";
        /// <summary>
        /// Compile and its abort come in a whole-design form and a device form (cmd_DevCompile).
        /// Replies exist for both starts (rep_Compile, rep_DevCompile) but not for the aborts.
        /// </summary>
        public const string COMMAND_COMPILE = "cmd_Compile";
        public const string COMMAND_COMPILE_ABORT = "cmd_CompileAbort";
        public const string COMMAND_DEV_COMPILE = "cmd_DevCompile";
        public const string COMMAND_DEV_COMPILE_ABORT = "cmd_DevCompileAbort";
        public const string COMMAND_DIAGRAM_FILE = "cmd_DiagramFile";
        public const string COMMAND_INSTALL_SPEECH_PRIVACY = "cmd_installSpeechPrivacy";
        public const string COMMAND_DESIGNER_WINDOW_ACTIVE = "cmd_designerWindowActive";
        public const string COMMAND_DESIGNER_WINDOW_DEACTIVE = "cmd_designerWindowDeactive";
        public const string COMMAND_DESIGNER_WINDOW_MOVE = "cmd_designerWindowMove";
        public const string COMMAND_DESIGNER_WINDOW_RESIZE = "cmd_designerWindowResize";
        /// <summary>
        /// Undo and redo have separate request names but share REPLY_UNDO_REDO ("rep_UndoRedo"), so
        /// the reply name alone does not say which one was asked for.
        /// </summary>
        public const string COMMAND_DESIGNER_REQUEST_COPY = "cmd_designerRequestCopy";
        public const string COMMAND_DESIGNER_REQUEST_PASTEPARAMS = "cmd_designerRequestPasteParams";
        public const string COMMAND_DESIGNER_REQUEST_UNDO = "cmd_designerRequestUndo";
        public const string COMMAND_DESIGNER_REQUEST_REDO = "cmd_designerRequestRedo";
        /// <summary>
        /// Object commands line up by suffix with the REPLY_OBJECT_ names; for example,
        /// cmd_ObjectCut pairs with rep_ObjectCut and cmd_ObjectDragDuplicate with
        /// rep_ObjectDragDuplicate.
        /// </summary>
        public const string COMMAND_OBJECT_ADD = "cmd_ObjectAdd";
        public const string COMMAND_OBJECT_DELETE = "cmd_ObjectDelete";
        public const string COMMAND_OBJECT_CUT = "cmd_ObjectCut";
        public const string COMMAND_OBJECT_COPY = "cmd_ObjectCopy";
        public const string COMMAND_OBJECT_DRAG_COPY = "cmd_ObjectDragCopy";
        public const string COMMAND_OBJECT_ADD_PASTE = "cmd_ObjectAddPaste";
        public const string COMMAND_OBJECT_SET_PASTE = "cmd_ObjectSetPaste";
        public const string COMMAND_OBJECT_ADD_PASTE_TO_USER_BLOCK = "cmd_ObjectAddPasteToUserBlock";
        public const string COMMAND_OBJECT_DUPLICATE = "cmd_ObjectDuplicate";
        public const string COMMAND_OBJECT_DRAG_DUPLICATE = "cmd_ObjectDragDuplicate";
        public const string COMMAND_PARAMETER_VALUE_SET = "cmd_ParameterValueSet";
        public const string COMMAND_COMPONENTS_ADD = "cmd_ComponentsAdd";
        public const string COMMAND_COMPONENTS_DEL = "cmd_ComponentsDel";
        /// <summary>
        /// The value is "cmd_CaedSet" while REPLY_CARD_SET is "rep_CardSet". The suffixes differ,
        /// so pairing by shared suffix fails here; pair on the constants instead.
        /// </summary>
        public const string COMMAND_CARD_SET = "cmd_CaedSet";
        public const string COMMAND_REQUEST_SAVE_TO_VIEW = "cmd_RequestSaveToView";
        public const string COMMAND_REQUEST_SYNC_TO_VIEW = "cmd_RequestSyncToView";
        public const string COMMAND_VENUE_PEAK_HOLD = "cmd_VenuePeakHold";
        public const string COMMAND_VENUE_PEAK_HOLD_RESET = "cmd_VenuePeakHoldReset";
        /// <summary>
        /// COMMAND_VENUE and COMMAND_CURRENT_VENUE are distinct names ("cmd_Venue",
        /// "cmd_CurVenue"). COMMAND_DEVICE_SLOT, NOTIFY_DEVICE_SLOT and REPLY_SET_DEVICE_SLOT share
        /// the "DevSlot" suffix.
        /// </summary>
        public const string COMMAND_VENUE = "cmd_Venue";
        public const string COMMAND_CURRENT_VENUE = "cmd_CurVenue";
        public const string COMMAND_DEVICE = "cmd_Device";
        public const string COMMAND_DEVICE_ALL = "cmd_DeviceAll";
        public const string COMMAND_DEVICE_SLOT = "cmd_DevSlot";
        /// <summary>
        /// COMMAND_DESIGNER_FILE is "cmd_DesignerFile" but REPLY_SET_DESIGNER_FILE is
        /// "rep_SetDesignFile", without "er". The reply cannot be found by appending the command's
        /// suffix.
        /// </summary>
        public const string COMMAND_DESIGNER_FILE = "cmd_DesignerFile";
        public const string COMMAND_DESIGNER_FRAME_SIZE = "cmd_DesignerFrameSize";
        public const string COMMAND_SOUND_FLOW = "cmd_SoundFlow";
        /// <summary>
        /// The style names put the verb after "style" in the value ("cmd_styleExport") but before
        /// it in the constant name (COMMAND_EXPORT_STYLE).
        /// </summary>
        public const string COMMAND_EXPORT_STYLE = "cmd_styleExport";
        public const string COMMAND_IMPORT_STYLE = "cmd_styleImport";
        public const string COMMAND_IMPORT_STYLE_FROM_PJ = "cmd_styleImportFromPj";
        public const string COMMAND_EXIST_STYLE_DATA = "cmd_existStyle";
        public const string COMMAND_USER_DEFINED_BLOCK_LOCK = "cmd_userDefinedBlockLock";

        // 以下ニュートラルメディエータ用
        public const string COMMAND_CPT_LINK = "cmd_CptLink";
        public const string COMMAND_CPT_LINK_ITEM = "cmd_CptLinkItem";
        public const string COMMAND_CPT_LINK_ITEMS_ADD = "cmd_CptLinkItemsAdd";
        public const string COMMAND_CPT_LINK_EXCEPTION_PRMS = "cmd_CptLinkExceptionPrms";
        public const string COMMAND_ACTIVE_CPT_LINK = "cmd_ActiveCptLink";
        public const string COMMAND_ZONE_GROUP = "cmd_ZoneGroup";
        public const string COMMAND_SINGLE_COMMANDER = "cmd_SingleCommander";
        public const string COMMAND_ZONE_GROUPS_SET = "cmd_ZoneGroupsSet";
        /// <summary>
        /// The key CmdAttrKey.WORLD_SCALE is this same text without the "cmd_" prefix.
        /// </summary>
        public const string COMMAND_WORLD_SCALE = "cmd_worldScale";

        // Notify Name
        public const string NOTIFY_ADD_DEVICE = "ntf_AddDev";
        public const string NOTIFY_DEL_DEVICE = "ntf_DelDev";
        public const string NOTIFY_SET_DEVICE = "ntf_DevInfo";
        public const string NOTIFY_DEVICE_VENUE = "ntf_DevVenue";
        public const string NOTIFY_SET_DEVICE_STATE = "ntf_DevStatus";
        public const string NOTIFY_DEVICE_CASCADE = "ntf_DevCascade";
        public const string NOTIFY_ADD_CPT = "ntf_AddCpt";
        public const string NOTIFY_DEL_CPT = "ntf_DelCpt";
        public const string NOTIFY_CPT_LABEL = "ntf_CptLabel";
        public const string NOTIFY_SET_CPT_PORT = "ntf_SetCptPort";
        /// <summary>
        /// Parameter-group notifications exist at a plain level (ntf_AddPrmGroup) and a device
        /// level (ntf_AddDevPrmGroup), each with add, delete and set. Only the device level has
        /// item and preset notifications.
        /// </summary>
        public const string NOTIFY_ADD_PRMGROUP = "ntf_AddPrmGroup";
        public const string NOTIFY_DEL_PRMGROUP = "ntf_DelPrmGroup";
        public const string NOTIFY_SET_PRMGROUP = "ntf_SetPrmGroup";
        public const string NOTIFY_ADD_DEV_PRMGROUP = "ntf_AddDevPrmGroup";
        public const string NOTIFY_DEL_DEV_PRMGROUP = "ntf_DelDevPrmGroup";
        public const string NOTIFY_SET_DEV_PRMGROUP = "ntf_SetDevPrmGroup";
        public const string NOTIFY_ADD_DEV_PRMGROUP_ITEM = "ntf_AddDevPrmGroupItem";
        public const string NOTIFY_DEL_DEV_PRMGROUP_ITEM = "ntf_DelDevPrmGroupItem";
        public const string NOTIFY_DEV_PRMGROUP_PRESET_STORE = "ntf_DevPrmGroupPresetStore";
        public const string NOTIFY_DEV_PRMGROUP_PRESET_RECALL = "ntf_DevPrmGroupPresetRecall";
        public const string NOTIFY_DEV_PRMGROUP_PRESET_CLEAR = "ntf_DevPrmGroupPresetClear";
        public const string NOTIFY_DEV_PRMGROUP_PRESET_EDIT = "ntf_DevPrmGroupPresetEdit";
        public const string NOTIFY_CLR_DEV_LINKGROUPS = "ntf_ClrDevLinkGroups";
        /// <summary>
        /// Link-group notifications follow the same plain and device split, with item add and
        /// delete at the device level only.
        /// </summary>
        public const string NOTIFY_ADD_LINKGROUP = "ntf_AddLinkGroup";
        public const string NOTIFY_DEL_LINKGROUP = "ntf_DelLinkGroup";
        public const string NOTIFY_SET_LINKGROUP = "ntf_SetLinkGroup";
        public const string NOTIFY_ADD_DEV_LINKGROUP = "ntf_AddDevLinkGroup";
        public const string NOTIFY_DEL_DEV_LINKGROUP = "ntf_DelDevLinkGroup";
        public const string NOTIFY_SET_DEV_LINKGROUP = "ntf_SetDevLinkGroup";
        public const string NOTIFY_ADD_DEV_LINKGROUP_ITEM = "ntf_AddDevLinkGroupItem";
        public const string NOTIFY_DEL_DEV_LINKGROUP_ITEM = "ntf_DelDevLinkGroupItem";
        //リンクグループアイテムの呼び出しによるローカル通知
        //AddDevLinkGroupItem のローカル通知     
        public const string NOTIFY_LOCAL_ADD_DEV_LINKGROUP_ITEM = "ntfLcl_AddDevLinkGroupItem";
        //DelDevLinkGroupItem のローカル通知
        public const string NOTIFY_LOCAL_DEL_DEV_LINKGROUP_ITEM = "ntfLcl_DelDevLinkGroupItem";

        // 以下ニュートラルメディエータ用
        public const string NOTIFY_ADD_CPT_LINK = "ntf_AddCptLink";
        public const string NOTIFY_SET_CPT_LINK = "ntf_SetCptLink";
        public const string NOTIFY_DEL_CPT_LINK = "ntf_DelCptLink";
        public const string NOTIFY_ADD_CPT_LINK_ITEM = "ntf_AddCptLinkItem";
        public const string NOTIFY_DEL_CPT_LINK_ITEM = "ntf_DelCptLinkItem";
        public const string NOTIFY_SET_CPT_LINK_ITEM = "ntf_SetCptLinkItem";
        public const string NOTIFY_SET_ACTIVE_CPT_LINK = "ntf_SetActiveCptLink";
        /// <summary>
        /// The exception-parameter notifications come as a separate add and delete, while the
        /// command side has the single cmd_CptLinkExceptionPrms.
        /// </summary>
        public const string NOTIFY_ADD_CPT_LINK_EXCEPTION_PRMS = "ntf_AddCptLinkExceptionPrms";
        public const string NOTIFY_DEL_CPT_LINK_EXCEPTION_PRMS = "ntf_DelCptLinkExceptionPrms";


        public const string NOTIFY_WINDOW_INFO = "ntf_WindowInfo";
        public const string NOTIFY_SELECT_DEVICE = "ntf_SelectDevice";
        public const string NOTIFY_DEVICE_SLOT = "ntf_DevSlot";
        public const string NOTIFY_BLOCK_START = "ntf_BlockStart";
        public const string NOTIFY_BLOCK_START_LOCAL = "ntf_BlockStartLocal";
        public const string NOTIFY_BLOCK_END = "ntf_BlockEnd";
        public const string NOTIFY_BLOCK_END_LOCAL = "ntf_BlockEndLocal";
        public const string NOTIFY_VENUE_PEAK_HOLD = "ntf_VenuePeakHold";
        public const string NOTIFY_END_AFTER_SYNC = "ntf_EndAfterSync";
        public const string NOTIFY_PRM = "ntf_Prm";

        // EquipmentInfo Related
        public const string REPLY_SET_PRM = "rep_SetPrm";
        public const string REPLY_SET_REGIST_PRM = "rep_SetRegistPrm";
        public const string REPLY_SET_UNREGIST_PRM = "rep_SetUnRegistPrm";
        public const string REPLY_RMT_CTRL_VACANT = "rep_RmtCtrlVacant";
        public const string REPLY_COMPILE = "rep_Compile";
        public const string REPLY_DEV_COMPILE = "rep_DevCompile";
        /// <summary>
        /// The project init, init-for-load, load, save, device config and remote-control replies
        /// use "repSeq_" rather than "rep_".
        /// </summary>
        public const string REPLY_SEQ_PROJECT_INIT = "repSeq_ProjectInit";
        public const string REPLY_SEQ_PROJECT_INIT_FOR_LOAD = "repSeq_ProjectInitForLoad";
        public const string REPLY_SEQ_PROJECT_LOAD = "repSeq_ProjectLoad";
        public const string REPLY_SEQ_PROJECT_SAVE = "repSeq_ProjectSave";
        public const string REPLY_SEQ_DEVICE_CONFIG = "repSeq_DeviceConfig";
        public const string REPLY_SEQ_RMT_CTRL = "repSeq_RmtCtrl";
        /// <summary>
        /// The device link-group replies cover getting groups and getting items. The device
        /// parameter-group replies cover only adding and deleting items.
        /// </summary>
        public const string REPLY_GET_DEV_LINKGROUPS = "rep_GetDevLinkGroups";
        public const string REPLY_GET_DEV_LINKGROUP_ITEMS = "rep_GetDevLinkGroupItems";
        public const string REPLY_ADD_DEV_PRMGROUP_ITEMS = "rep_AddDevPrmGroupItems";
        public const string REPLY_ADD_DEV_LINKGROUP_ITEMS = "rep_AddDevLinkGroupItems";
        public const string REPLY_DEL_DEV_PRMGROUP_ITEMS = "rep_DelDevPrmGroupItems";
        public const string REPLY_DEL_DEV_LINKGROUP_ITEMS = "rep_DelDevLinkGroupItems";
        /// <summary>
        /// REPLY_ADD_CPTS and REPLY_ADD_CPT differ only by a trailing "s", as do REPLY_GET_CPT_VAL
        /// and REPLY_GET_CPT_VALS. REPLY_SET_CPT_VALS has only the plural form.
        /// </summary>
        public const string REPLY_ADD_CPTS = "rep_AddCpts";
        public const string REPLY_ADD_CPT = "rep_AddCpt";
        public const string REPLY_DEL_CPTS = "rep_DelCpts";
        public const string REPLY_GET_CPT_VAL = "rep_GetCptVal";
        public const string REPLY_GET_CPT_VALS = "rep_GetCptVals";
        public const string REPLY_SET_CPT_VALS = "rep_SetCptVals";
        public const string REPLY_OBJECT_ADD = "rep_ObjectAdd";
        public const string REPLY_OBJECT_DELETE = "rep_ObjectDelete";
        public const string REPLY_OBJECT_CUT = "rep_ObjectCut";
        public const string REPLY_OBJECT_COPY = "rep_ObjectCopy";
        public const string REPLY_OBJECT_ADD_PASTE = "rep_ObjectAddPaste";
        public const string REPLY_OBJECT_SET_PASTE = "rep_ObjectSetPaste";
        public const string REPLY_OBJECT_ADD_PASTE_TO_USER_BLOCK = "rep_ObjectAddPasteToUserBlock";
        public const string REPLY_OBJECT_DUPLICATE = "rep_ObjectDuplicate";
        public const string REPLY_OBJECT_DRAG_DUPLICATE = "rep_ObjectDragDuplicate";
        public const string REPLY_PARAMETER_VALUE_SET = "rep_ParameterValueSet";
        public const string REPLY_COMPONENTS_ADD = "rep_ComponentsAdd";
        public const string REPLY_COMPONENTS_DEL = "rep_ComponentsDel";
        public const string REPLY_UNDO_REDO = "rep_UndoRedo";
        public const string REPLY_CARD_SET = "rep_CardSet";
        public const string REPLY_SET_DEVICE_SLOT = "rep_SetDevSlot";
        /// <summary>
        /// The value starts "rep_SetDevPrmGroupCopy", while COMMAND_DEV_PRMGROUP_COPY is
        /// "cmd_devPrmGroupCopy" with a lower-case "dev", so the suffixes differ in case as well as
        /// in "Set".
        /// </summary>
        public const string REPLY_SET_DEV_PRM_GROUP_COPY = "rep_SetDevPrmGroupCopy";
        public const string REPLY_SET_DESIGNER_FILE = "rep_SetDesignFile";
        public const string REPLY_CPT_CHANGE = "rep_CptChange";
        public const string REPLY_SOUND_FLOW = "rep_SoundFlow";

        // 以下ニュートラルメディエータ用
        public const string REPLY_CPT_LINK_ITEMS_ADD = "rep_CptLinkItemsAdd";
        /// <summary>
        /// REPLY_SET_ZONE_GROUPS ("rep_SetZoneGroups") and REPLY_ZONE_GROUPS_SET
        /// ("rep_ZoneGroupsSet") are distinct names made of the same words in another order. Only
        /// the latter shares its suffix with COMMAND_ZONE_GROUPS_SET.
        /// </summary>
        public const string REPLY_GET_ZONE_GROUPS = "rep_GetZoneGroups";
        public const string REPLY_SET_ZONE_GROUPS = "rep_SetZoneGroups";
        public const string REPLY_DEL_ZONE_GROUPS = "rep_DelZoneGroups";
        public const string REPLY_SINGLE_COMMANDER = "rep_SingleCommander";
        public const string REPLY_ZONE_GROUPS_SET = "rep_ZoneGroupsSet";
    }
}
