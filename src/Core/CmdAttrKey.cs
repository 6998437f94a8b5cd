/*
 * Holds the attribute key strings that name the fields carried inside commands, notifications and
 * replies, grouped by subject: device, component, parameter group, compile result, generic command
 * attributes, sequence progress, link actions, peak hold, pairing and lock. Each key is a const
 * string, so its text is copied into every assembly that uses it at build time. Changing a value
 * here means rebuilding all callers and updating any peer that reads the same field by its text.
 */
namespace Designer.Core
{
    public class CmdAttrKey
    {
        // Command Attribute Key
        public const string DEVICE_UID = "devUID";
        public const string DEVICE_ID = "devID";
        public const string DEVICE_LABEL = "devLabel";
        /// <summary>
        /// DEVICE_TYPE, DEVICE_STATUS and VENUE_NO have values that start with an underscore,
        /// unlike the other device keys, so the constant name does not show the exact text a peer
        /// must send.
        /// </summary>
        public const string DEVICE_TYPE = "_devType";
        public const string DEVICE_STATUS = "_devStatus";
        public const string DEVICE_CASCADE = "devCascade";
        public const string VENUE_NO = "_venueNo";

        public const string CPT_UID = "cptUID";
        public const string CPT_NO = "cptNo";
        public const string CPT_NAME = "cptName";
        public const string CPT_TYPE = "cptType";
        public const string CPT_FORM = "cptForm";
        public const string CPT_GROUP = "cptGroup";
        public const string CPT_LABEL = "cptLabel";
        public const string CPT_ACTION = "cptAction";
        public const string CPT_INPUT_NUM = "cptInputNum";
        public const string CPT_OUTPUT_NUM = "cptOutputNum";

        /// <summary>
        /// The value ends in "ID" although the constant ends in UID. It is the same text as
        /// Define.DD_ITEM_PRMGROUP_UID, so both constants address one field name.
        /// </summary>
        public const string PRMGROUP_UID = "prmGroupID";
        public const string PRMGROUP_OPTION = "prmGroupOption";
        public const string PRMGROUP_TYPE = "prmGroupType";
        public const string PRMGROUP_FADE_TIME = "prmGroupFadeTime";
        public const string PRMGROUP_PRESET_NO = "prmGroupPresetNo";
        public const string PRMGROUP_PRESET_FADE_TIME = "prmGroupPresetFadeTime";
        public const string PRMGROUP_ITEM = "prmGroupItem";

        public const string RMTCTRL_TYPE = "rmtctrolType";

        public const string PEAKHOLD_RESET = "peakHoldReset";

        public const string PRM_ADDR = "prmAddr";
        public const string STR_ADDR = "strAddr";

        // AbstractorValue
        public const string ABSTRACTOR_VALUE_KEY_VALUE = "value";
        /// <summary>
        /// Together with ABSTRACTOR_VALUE_KEY_VALUE, this lets one entry carry "value" and
        /// "beforevalue" under separate keys.
        /// </summary>
        public const string ABSTRACTOR_VALUE_KEY_BVALUE = "beforevalue";

        // Compile Result
        public const string COMPILE_RESULT = "optResult";
        /// <summary>
        /// The compile-result keys share the "opt" prefix, except the two debug timing keys, which
        /// use "dbg". DELAY_44 and DELAY_48 are separate keys, so each gets its own field.
        /// </summary>
        public const string COMPILE_PROCESS = "optProcess";
        public const string COMPILE_MEMORY = "optMemory";
        public const string COMPILE_CONNECT = "optConnect";
        public const string COMPILE_DELAY_44 = "optDelay44";
        public const string COMPILE_DELAY_48 = "optDelay48";
        public const string COMPILE_DBG_CNVTIME = "dbgCnvTime";
        public const string COMPILE_DBG_OPTTIME = "dbgOptTime";
        // Command Attribute
        public const string USE_NO = "no";
        public const string USE_NAME = "name";
        public const string USE_TYPE = "type";
        public const string USE_ENABLE = "enabled";
        public const string USE_FILE = "file";
        public const string USE_FILDER = "folder";
        public const string USE_LIST = "list";
        public const string USE_SELECT_MODE = "selectMode";
        public const string USE_LINK_ID = "linkId";
        public const string USE_LINK_TYPE = "linkType";
        public const string USE_LINK_MODE = "linkMode";
        public const string USE_LINK_ENABLE = "linkEnable";
        public const string USE_SENDER = "sender";
        public const string USE_ASSIGN = "assign";
        public const string USE_CH = "ch";
        public const string USE_IN = "in";
        public const string USE_OUT = "out";
        public const string USE_ADDR = "address";
        public const string USE_SRC = "src";
        public const string USE_DST = "dst";
        public const string USE_CFG_MAX_SIZE = "cfgMaxSize";
        public const string USE_CFG_FILE_SIZE = "cfgFileSize";
        public const string USE_MAX_SIZE = "maxSize";
        public const string USE_BUSY_SIZE = "busySize";
        public const string USE_FILE_SIZE = "fileSize";
        public const string USE_DATA = "data";
        public const string USE_CATEGORY = "category";
        public const string USE_OBJECT = "object";
        public const string USE_OBJECTS = "objects";
        public const string USE_WIDTH = "width";
        public const string USE_HEIGHT = "height";
        public const string USE_MODE = "mode";
        public const string USE_POSITION = "position";
        public const string USE_OPTION = "option";

        /// <summary>
        /// COMMAND_RESULT is the plain "result" key and is distinct from SEQ_RESULT's "seqResult".
        /// Reading one does not give the other.
        /// </summary>
        public const string SEQ_RESULT = "seqResult";
        public const string SEQ_PROGRESS = "seqProgress";
        public const string SEQ_MSG = "seqMessage";
        public const string SEQ_TYPE = "seqType";
        public const string COMMAND_RESULT = "result";

        // Link Action Command
        public const string LINK_ACTION = "linkAction";
        public const string LINK_POSITION = "linkPosition";
        // Notify Command Type
        public const string NOTIFY_COMMAND_TYPE = "notifyCmnd";

        // Venue Peak Hold
        public const string VENUE_PEAK_HOLD = "venuePeakHold";
        public const string CHANNEL_NO = "chNo";
        public const string CHANNEL_DIRECTION = "chDirection";

        public const string USE_STR_VAL = "strVal";
        public const string USE_TERMINAL_TYPE = "terminalType";
        public const string USE_PATH = "path";

        public const string USE_ERR_CODE = "errCode";

        /// <summary>
        /// Each PAIR_ key is its unprefixed counterpart with "pair" in front, so the pair fields
        /// can sit beside CPT_UID, USE_NO, USE_TERMINAL_TYPE and USE_NAME without clashing.
        /// </summary>
        public const string PAIR_CPT_UID = "pairCptUID";
        public const string PAIR_NO = "pairNo";
        public const string PAIR_TERMINAL_TYPE = "pairTerminalType";
        public const string PAIR_NAME = "pairName";

        public const string LOCK_MODE = "lockMode";

        public const string USE_UNDOREDO = "undoredo";

        /// <summary>
        /// These two values start with a capital letter, unlike the rest of the class. Where keys
        /// are compared case-sensitively, as default .NET string equality does, "cptLinkUID" would
        /// not match.
        /// </summary>
        public const string CPT_LINK_UID = "CptLinkUID";
        public const string CPT_LINK_LABEL = "CptLinkLabel";

        public const string WORLD_SCALE = "worldScale";
    }
}
