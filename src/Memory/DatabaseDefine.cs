/*
 * Defines the string and integer constants behind the XML persistence format: two file names,
 * element tag names, attribute names and a set of bit-flag values. The Save methods in this
 * document create elements and attributes under these names, and the matching Load methods look up
 * the same names. Each constant is therefore a contract between writer and reader. Changing a
 * value stops older files from supplying that field, with no error, because Load assigns a field
 * only when HasAttribute finds the name.
 */
using System;

namespace Designer.Memory
{
	/// <summary>
	/// Persistent データベース(XML)定義クラス
	/// </summary>
	public class DatabaseDefine
	{
		///////////////////////////////////////////////////////////////////
		// File名
		///////////////////////////////////////////////////////////////////
		public const string GLOBAL_FILENAME = "DesigerSettings.xml";
		/// <summary>
		/// These are bare file names with no directory part. XML names are compared
		/// case-sensitively, so each value must match the stored text exactly.
		/// </summary>
		public const string STYLE_FILENAME = "DesigerStyle.xml";
		///////////////////////////////////////////////////////////////////
		// エレメント名
		///////////////////////////////////////////////////////////////////
		public const string ELM_KEY_GLOBAL_ROOT = "GlobalDatabase";
		/// <summary>
		/// LocalDatabase.Save writes its root under ELM_KEY_LOCAL_ROOT. LocalDatabase.Load finds it
		/// with GetElementsByTagName(...).Item(0), so only the first element with this name in a
		/// file is read.
		/// </summary>
		public const string ELM_KEY_LOCAL_ROOT = "LocalDatabase";
		/// <summary>
		/// LocalDatabase.Load creates one Device for each element with this tag.
		/// GetElementsByTagName searches all descendants of the root, not only its direct children.
		/// </summary>
		public const string ELM_KEY_DEV = "Device";
		public const string ELM_KEY_PRMGROUP = "ParameterGroup";
		/// <summary>
		/// LinkGroupItem.Save writes this child tag. LinkGroup.Load collects it with
		/// GetElementsByTagName, so an Item element at any depth below the LinkGroup element
		/// becomes a LinkGroupItem.
		/// </summary>
		public const string ELM_KEY_ITEM = "Item";
		public const string ELM_KEY_PRESET = "Preset";
		public const string ELM_KEY_OBJECT = "Object";
		public const string ELM_KEY_SHEET = "Sheet";
		public const string ELM_KEY_APP = "Application";
		public const string ELM_KEY_TERMINAL = "Terminal";
		public const string ELM_KEY_LINE = "Line";
		public const string ELM_KEY_CATEGORY = "Category";
		public const string ELM_KEY_TEXT = "Text";
		public const string ELM_KEY_USERBLOCK = "UserBlock";
		public const string ELM_KEY_IOBLOCK = "IOBLOCK";
		public const string ELM_KEY_SNAKE = "Snake";
		/// <summary>
		/// LinkGroup.Save writes one element with this tag per group, appended as a child of the
		/// element passed to it.
		/// </summary>
		public const string ELM_KEY_LINKGROUP = "LinkGroup";
		public const string ELM_KEY_MAIN_WINDOW = "MainWindow";
		public const string ELM_KEY_BIRD_WINDOW = "BirdWindow";
		public const string ELM_KEY_SHORTCUT_KEYS_WINDOW = "ShortcutKeysWindow";
		public const string ELM_KEY_OPERATION_MANUAL_WINDOW = "OperationManualWindow";
		public const string ELM_KEY_PRINT_WINDOW = "PrintWindow";
		public const string ELM_KEY_CARD = "Card";
		public const string ELM_KEY_SLOT = "Slot";

		///////////////////////////////////////////////////////////////////
		// 属性名
		///////////////////////////////////////////////////////////////////
		public const string ATTR_KEY_ID = "id";
		/// <summary>
		/// Holds a group or item number as decimal text, read back with int.Parse. For LinkGroup
		/// the loaded number also becomes its unique ID through SetUniqID(no.ToString()).
		/// </summary>
		public const string ATTR_KEY_NO = "no";
		public const string ATTR_KEY_NAME = "name";
		public const string ATTR_KEY_LABEL = "label";
		public const string ATTR_KEY_CASCADE = "cascade";
		public const string ATTR_KEY_TYPE = "type";
		public const string ATTR_KEY_SYSTEM_NO = "system";
		public const string ATTR_KEY_OPTION = "option";
		/// <summary>
		/// LinkGroupItem writes the device GUID in the "B" format: braces around the hyphenated
		/// digits. Guid.Parse accepts that form on load.
		/// </summary>
		public const string ATTR_KEY_DEVUID = "devUID";
		public const string ATTR_KEY_NEXT_OBJ_NO = "nextObjNo";
		/// <summary>
		/// Written on the LocalDatabase root from its next-link counter and read back on load, so
		/// NextNoLinkGroup resumes its search from the saved value.
		/// </summary>
		public const string ATTR_KEY_NEXT_LINK_NO = "nextLinkNo";
		public const string ATTR_KEY_ADDR = "addr";
		public const string ATTR_KEY_HEIGHT = "height";
		public const string ATTR_KEY_WIDTH = "width";
		public const string ATTR_KEY_BG_COLOR = "bg_color";
		public const string ATTR_KEY_FG_COLOR = "fg_color";
		public const string ATTR_KEY_BD_COLOR = "bd_color";
		public const string ATTR_KEY_BD_WIDTH = "bd_width";
		public const string ATTR_KEY_FONT = "font";
		public const string ATTR_KEY_FONT_COLOR = "font_color";
		public const string ATTR_KEY_BRUSH_STYLE = "brush_style";
		public const string ATTR_KEY_FROM_END_SEGMENT_LENGTH_STEP = "from_end_segment_length_step";
		public const string ATTR_KEY_TO_END_SEGMENT_LENGTH_STEP = "to_end_segment_length_step";
		public const string ATTR_KEY_CURRENT = "current";
		public const string ATTR_KEY_START = "start";
		public const string ATTR_KEY_SIZE = "size";
		public const string ATTR_KEY_POSITION = "position";
		public const string ATTR_KEY_STATE = "state";
		public const string ATTR_KEY_STAMP = "stamp";
		public const string ATTR_KEY_SPEECH = "speech";
		/* FR101[0101] ポーリングビット追加	*/
		public const string ATTR_KEY_PAGING = "paging";
		/* FR104[0104] 鳥瞰ウィンドウ対応	*/
		public const string ATTR_KEY_BIRD = "bird";
		public const string ATTR_KEY_BIRD_WND_POSITION = "bird_wnd_position";
		public const string ATTR_KEY_BIRD_WND_SIZE = "bird_wnd_size";
		public const string ATTR_KEY_BIRD_DOCK_HEIGHT = "bird_dock_height";
		public const string ATTR_KEY_LINE_COLOR = "line_color";
		public const string ATTR_KEY_FADE_TIME = "fadetime";
		public const string ATTR_KEY_ALIGNMENT = "alignment";
		public const string ATTR_KEY_H_ALIGNMENT = "h_alignment";
		public const string ATTR_KEY_V_ALIGNMENT = "v_alignment";
		public const string ATTR_KEY_AUTO = "auto";
		public const string ATTR_KEY_ROUTING = "routing";
		public const string ATTR_KEY_ORTHGONAL = "orthgonal";
		public const string ATTR_KEY_ORTHGONAL_STYLE = "orthgonal_style";
		public const string ATTR_KEY_WINDOW_STATE_CPTS = "wnd_cpts";
		public const string ATTR_KEY_WINDOW_STATE_PRMGRP = "wnd_prmgrp";
		public const string ATTR_KEY_WINDOW_STATE_LINKGRP = "wnd_linkgrp";
		public const string ATTR_KEY_WINDOW_STATE_CPTLINK = "wnd_cptlink";
		public const string ATTR_KEY_WINDOW_STATE_PROP = "wnd_prop";
		public const string ATTR_KEY_WINDOW_STATE_PRMS = "wnd_prms";
		public const string ATTR_KEY_WINDOW_STATE_DEBUG = "wnd_debug";

		public const string ATTR_KEY_LEFT_TAB_WIDTH = "left_tab_width";
		public const string ATTR_KEY_RIGHT_TAB_WIDTH = "right_tab_width";
		public const string ATTR_KEY_IMPORT_LASTTIME = "import_lasttime";
		public const string ATTR_KEY_EXPORT_LASTTIME = "export_lasttime";
		/// <summary>
		/// The link group enable flag is stored as Boolean.ToString(), which gives "True" or
		/// "False". Boolean.Parse reads it back ignoring case and throws on any other text.
		/// </summary>
		public const string ATTR_KEY_ENABLE = "enable";
		public const string ATTR_KEY_MODE = "mode";
		public const string ATTR_KEY_CH = "ch";
		public const string ATTR_KEY_IN = "in";
		public const string ATTR_KEY_OUT = "out";
		public const string ATTR_KEY_COMPILE = "compile";
		public const string ATTR_KEY_TRACE_SIGNAL_PATH = "trace_signal_path";
		public const string ATTR_KEY_LABEL_PORTS = "label_ports";
		public const string ATTR_KEY_ANGLE = "angle";
		public const string ATTR_KEY_MARGINS_TOP = "margins_top";
		public const string ATTR_KEY_MARGINS_BOTTOM = "margins_bottom";
		public const string ATTR_KEY_MARGINS_LEFT = "margins_left";
		public const string ATTR_KEY_MARGINS_RIGHT = "margins_right";
		public const string ATTR_KEY_COLOR = "color";
		public const string ATTR_KEY_UNIT = "unit";
		public const string ATTR_KEY_FIT = "fit";
		public const string ATTR_KEY_USERBLOCK_LOCK = "ublock_lock";
		/// <summary>
		/// Stored as an attribute on the LocalDatabase root and loaded back unchanged. When no code
		/// has been set, the attribute is written with an empty value.
		/// </summary>
		public const string ATTR_KEY_USERBLOCK_PINCODE = "ublock_pincode";
		public const string ATTR_KEY_PRINTER_NAME = "printer_name";
		///////////////////////////////////////////////////////////////////
		// 属性値
		///////////////////////////////////////////////////////////////////
		public const int ATTR_VAL_ASSIGN_NONE = 0x0000;
		public const int ATTR_VAL_ASSIGN_GPI = 0x0001;
		public const int ATTR_VAL_ASSIGN_DCP = 0x0002;
		public const int ATTR_VAL_ASSIGN_WDCP = 0x0004;
		public const int ATTR_VAL_ASSIGN_REMOTE = 0x0008;
		public const int ATTR_VAL_ASSIGN_PRM_SET = 0x00010000;
		public const int ATTR_VAL_ASSIGN_PRM_LINK_GROUP = 0x00020000;
		public const int ATTR_VAL_ASSIGN_CPT_LINK_GROUP = 0x00040000;
	}
}
