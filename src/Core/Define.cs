/*
 * Holds the item key strings used in design definition data. There is a camelCase set (processID,
 * cptID, linkID), a few keys for change requests, and an all-lowercase set added for the latest
 * format. Several texts match CmdAttrKey keys ("no", "name", "type", "list", "category", "assign",
 * "prmGroupID"), so one text may be reached through either class.
 */
namespace Designer.Core
{
    public class Define
    {
        // デザイン定義ファイルの共通定義
        public const string DD_ITEM_PROCESS_ID = "processID";
        public const string DD_ITEM_SRC_ID = "srcID";
        public const string DD_ITEM_MEM_ID = "memID";
        public const string DD_ITEM_DEVICE_ID = "deviceID";
        public const string DD_ITEM_COMPONENTS = "cpts";
        public const string DD_ITEM_PARAMETERS = "prms";
        public const string DD_ITEM_NAME = "name";
        public const string DD_ITEM_LABEL = "label";
        public const string DD_ITEM_CPT_ID = "cptID";
        public const string DD_ITEM_STRING_ADDR = "stringAddr";
        public const string DD_ITEM_NUMBER_ADDR = "numberAddr";
        public const string DD_ITEM_ASSIGN = "assign";
        public const string DD_ITEM_RMT_BIT = "rmtBit";
        public const string DD_ITEM_PRMGROUP_UID = "prmGroupID";
        public const string DD_ITEM_PRESET_NO = "presetNo";
        public const string DD_ITEM_LINK_ID = "linkID";
        public const string DD_ITEM_VENUE_ID = "venueID";
        // デザイン定義ファイルの変更要求への追加定義
        public const string GO_SELECTION = "goSelection";
        public const string SIZEF_OFFSET = "sizefOffset";
        public const string BOOL_GRID = "boolGrid";
        public const string FROM_STAMP = "fromStamp";

        // 最新形式の追加分
        public const string DD_ITEM_SOURCE = "source";
        public const string DD_ITEM_VERSION = "version";
        public const string DD_ITEM_APPLICATION = "application";
        public const string DD_ITEM_TYPE = "type";
        public const string DD_ITEM_WIDGET = "widget";
        public const string DD_ITEM_DEVICE = "device";
        public const string DD_ITEM_MODEL = "model";
        public const string DD_ITEM_IDENTIFIER = "identifier";
        public const string DD_ITEM_SNAPSHOT = "snapshot";
        public const string DD_ITEM_PRM_SET_ID = "parametersetid";
        public const string DD_ITEM_NO = "no";

        public const string DD_ITEM_LIST = "list";
        public const string DD_ITEM_PRM = "parameter";
        public const string DD_ITEM_CATEGORY = "category";
        public const string DD_ITEM_CPT_NAME = "componentname";
        public const string DD_ITEM_CPT_LABEL = "componentlabel";
        public const string DD_ITEM_MEM_NO = "memno";
        /// <summary>
        /// DD_ITEM_CPT_NO ("componentid") and DD_ITEM_CPT_ID ("cptID") are different texts, so data
        /// written under one key is not found under the other.
        /// </summary>
        public const string DD_ITEM_CPT_NO = "componentid";
        public const string DD_ITEM_ELM_NO = "elementno";
        public const string DD_ITEM_PRM_X = "x";
        public const string DD_ITEM_PRM_Y = "y";
        public const string DD_ITEM_PRM_NO = "paramno";
        public const string DD_ITEM_PRM_INDEX = "index";
        /// <summary>
        /// DD_ITEM_LINK_NO ("linkid") and DD_ITEM_LINK_ID ("linkID") differ only in letter case.
        /// They stay separate keys only where lookups compare case-sensitively, as default .NET
        /// string equality does.
        /// </summary>
        public const string DD_ITEM_LINK_NO = "linkid";
        public const string DD_ITEM_LINK_TYPE = "linktype";
        public const string DD_ITEM_LINK_MASTER = "linkmaster";

    }
}
