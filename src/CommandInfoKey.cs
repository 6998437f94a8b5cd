using System;

namespace Designer
{
    /// <summary>
    /// These are the string keys for the dictionaries passed between sheet views, the project
    /// document, the main application and virtual devices. The receiving side matches on the string
    /// value, not on the constant name. Keep every value spelled exactly as it is, including
    /// "out_port_inedx", "connect_port_inedx" and "speaker_munifuctuer", or lookups on the other
    /// side will miss. Several constants in different groups share a value: "object_type",
    /// "dev_uniq_id" and "udgroup_label" each appear under both a VIEW_DOC and a MAIN_APPLICATION
    /// name. Changing one of these changes what the other name means within any single dictionary.
    /// Similar-looking pairs are different keys: "udgroup_unique_id" differs from
    /// "udgroup_uniq_id", and "device_unit_id" differs from "dev_unit_id". Because these are const,
    /// their values are copied into each call site at compile time. After a change, rebuild every
    /// user of the class.
    /// </summary>
    static class CommandInfoKey
    {
        /// <summary>
        /// View <-> Document 間通信用キー
        /// database_key
        /// </summary>
        public const string VIEW_DOC_KEY_DATABASE_KEY = "database_key";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// sheet_unique_id
        /// </summary>
        public const string VIEW_DOC_KEY_SHEET_UNIQUE_ID = "sheet_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// object_unique_id
        /// </summary>
        public const string VIEW_DOC_KEY_OBJECT_UNIQUE_ID = "object_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// sheet_window_handle - uint
        /// </summary>
        public const string VIEW_DOC_KEY_SHEET_WINDOW_HANDLE = "sheet_window_handle";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// birds_eye_view_window_handle - uint
        /// </summary>
        public const string VIEW_DOC_KEY_BIRDS_EYE_VIEW_WINDOW_HANDLE = "birds_eye_view_window_handle";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// name
        /// </summary>
        public const string VIEW_DOC_KEY_NAME = "name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// simple_name
        /// </summary>
        public const string VIEW_DOC_KEY_SIMPLE_NAME = "simple_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// label
        /// </summary>
        public const string VIEW_DOC_KEY_LABEL = "label";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// label_num_max
        /// </summary>
        public const string VIEW_DOC_KEY_LABEL_NUM_MAX = "label_num_max";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// sheet_type
        /// </summary>
        public const string VIEW_DOC_KEY_SHEET_TYPE = "sheet_type";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// sheet_mode
        /// </summary>
        public const string VIEW_DOC_KEY_SHEET_MODE = "sheet_mode";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// object_type
        /// </summary>
        public const string VIEW_DOC_KEY_OBJECT_TYPE = "object_type";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// category
        /// </summary>
        public const string VIEW_DOC_KEY_CATEGORY = "category";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// image
        /// </summary>
        public const string VIEW_DOC_KEY_IMAGE = "image";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// image_name
        /// </summary>
        public const string VIEW_DOC_KEY_IMAGE_NAME = "image_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_name
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_NAME = "font_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_size
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_SIZE = "font_size";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_bold
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_BOLD = "font_bold";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_italic
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_ITALIC = "font_italic";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_strikeout
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_STRIKEOUT = "font_strikeout";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_underline
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_UNDERLINE = "font_underline";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// font_color
        /// </summary>
        public const string VIEW_DOC_KEY_FONT_COLOR = "font_color";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// background_color
        /// </summary>
        public const string VIEW_DOC_KEY_BACKGROUND_COLOR = "background_color";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// foreground_color
        /// </summary>
        public const string VIEW_DOC_KEY_FOREGROUND_COLOR = "foreground_color";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// border_color
        /// </summary>
        public const string VIEW_DOC_KEY_BORDER_COLOR = "border_color";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// border_width
        /// </summary>
        public const string VIEW_DOC_KEY_BORDER_WIDTH = "border_width";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// dashes
        /// </summary>
        public const string VIEW_DOC_KEY_DASHES = "dashes";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// brush_style
        /// </summary>
        public const string VIEW_DOC_KEY_BRUSH_STYLE = "brush_style";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// polygon_style
        /// </summary>
        public const string VIEW_DOC_KEY_POLYGON_STYLE = "polygon_style";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// orthogonal_line_style
        /// </summary>
        public const string VIEW_DOC_KEY_ORTHOGONAL_LINE_STYLE = "orthogonal_line_style";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// orthogonal
        /// </summary>
        public const string VIEW_DOC_KEY_ORTHOGONAL = "orthogonal";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// wire_routing
        /// </summary>
        public const string VIEW_DOC_KEY_WIRE_ROUTING = "wire_routing";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// auto_block_avoidance
        /// </summary>
        public const string VIEW_DOC_KEY_AUTO_BLOCK_AVOIDANCE = "auto_block_avoidance";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// label_location
        /// </summary>
        public const string VIEW_DOC_KEY_LABEL_LOCATION = "label_location";


        /// <summary>
        /// View <-> Document 間通信用キー
        /// width
        /// </summary>
        public const string VIEW_DOC_KEY_WIDTH = "width";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// height
        /// </summary>
        public const string VIEW_DOC_KEY_HEIGHT = "height";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// max_width
        /// </summary>
        public const string VIEW_DOC_KEY_MAX_WIDTH = "max_width";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// max_height
        /// </summary>
        public const string VIEW_DOC_KEY_MAX_HEIGHT = "max_height";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// min_width
        /// </summary>
        public const string VIEW_DOC_KEY_MIN_WIDTH = "min_width";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// min_height
        /// </summary>
        public const string VIEW_DOC_KEY_MIN_HEIGHT = "min_height";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// hidden_width
        /// </summary>
        public const string VIEW_DOC_KEY_HIDDEN_WIDTH = "hidden_width";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// hidden_height
        /// </summary>
        public const string VIEW_DOC_KEY_HIDDEN_HEIGHT = "hidden_height";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// expanded
        /// </summary>
        public const string VIEW_DOC_KEY_EXPANDED = "expanded";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// x
        /// </summary>
        public const string VIEW_DOC_KEY_X = "x";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// y
        /// </summary>
        public const string VIEW_DOC_KEY_Y = "y";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// offset_x
        /// </summary>
        public const string VIEW_DOC_KEY_OFFSET_X = "offset_x";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// offset_y
        /// </summary>
        public const string VIEW_DOC_KEY_OFFSET_Y = "offset_y";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// include_child_data
        /// </summary>
        public const string VIEW_DOC_KEY_INCLUDE_CHILD_DATA = "include_child_data";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// cursor_point
        /// </summary>
        public const string VIEW_DOC_KEY_CURSOR_POINT = "cursor_point";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// offset_point
        /// </summary>
        public const string VIEW_DOC_KEY_OFFSET_POINT = "offset_point";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// tr_key
        /// </summary>
        public const string VIEW_DOC_KEY_TR_KEY = "tr_key";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// tr_message
        /// </summary>
        public const string VIEW_DOC_KEY_TR_MESSAGE = "tr_message";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// zoom
        /// </summary>
        public const string VIEW_DOC_KEY_ZOOM = "zoom";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// internal_object_name
        /// </summary>
        public const string VIEW_DOC_KEY_INTERNAL_OBJECT_NAME = "internal_object_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// internal_object_label
        /// </summary>
        public const string VIEW_DOC_KEY_INTERNAL_OBJECT_LABEL = "internal_object_label";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// cad_object_name
        /// </summary>
        public const string VIEW_DOC_KEY_CAD_OBJECT_NAME = "cad_object_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// component_name
        /// </summary>
        public const string VIEW_DOC_KEY_COMPONENT_NAME = "component_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// output_wiring_step
        /// </summary>
        public const string VIEW_DOC_KEY_OUTPUT_WIRING_STEP = "output_wiring_step";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// input_wiring_step
        /// </summary>
        public const string VIEW_DOC_KEY_INPUT_WIRING_STEP = "input_wiring_step";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// horizontal_alignment
        /// </summary>
        public const string VIEW_DOC_KEY_HORIZONTAL_ALIGNMENT = "horizontal_alignment";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// vertical_alignment
        /// </summary>
        public const string VIEW_DOC_KEY_VERTICAL_ALIGNMENT = "vertical_alignment";


        /// <summary>
        /// View <-> Document 間通信用キー
        /// brush_style_list
        /// </summary>
        public const string VIEW_DOC_KEY_BRUSH_STYLE_LIST = "brush_style_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// polygon_style_list
        /// </summary>
        public const string VIEW_DOC_KEY_POLYGON_STYLE_LIST = "polygon_style_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// link_alignment_list
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_ALIGNMENT_LIST = "link_alignment_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// link_routing_list
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_ROUTING_LIST = "link_routing_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// link_style_list
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_STYLE_LIST = "link_style_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// text_vertical_alignment_list
        /// </summary>
        public const string VIEW_DOC_KEY_TEXT_VERTICAL_ALIGNMENT_LIST = "text_vertical_alignment_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// text_horizontal_alignment_list
        /// </summary>
        public const string VIEW_DOC_KEY_TEXT_HORIZONTAL_ALIGNMENT_LIST = "text_horizontal_alignment_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// dash_list
        /// </summary>
        public const string VIEW_DOC_KEY_DASH_LIST = "dash_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// select_device_list
        /// </summary>
        public const string VIEW_DOC_KEY_SELECT_DEVICE_LIST = "select_device_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// dev_uniq_id
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_UNIQUE_ID = "dev_uniq_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_unit_id
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_UNIT_ID = "device_unit_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_model_name
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_MODEL_NAME = "device_model_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_label
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_LABEL = "device_label";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_sheet_name
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_SHEET_NAME = "device_sheet_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_new_unique_id
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_NEW_UNIQUE_ID = "device_new_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// device_new_unit_id
        /// </summary>
        public const string VIEW_DOC_KEY_DEVICE_NEW_UNIT_ID = "device_new_unit_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// belong_sheet
        /// </summary>
        public const string VIEW_DOC_KEY_BELONG_SHEET = "belong_sheet";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// config_sheet
        /// </summary>
        public const string VIEW_DOC_KEY_CONFIG_SHEET = "config_sheet";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// database_folder
        /// </summary>
        public const string VIEW_DOC_KEY_DATABASE_FOLDER = "database_folder";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// editor
        /// </summary>
        public const string VIEW_DOC_KEY_EDITOR = "editor";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// editor_path
        /// </summary>
        public const string VIEW_DOC_KEY_EDITOR_PATH = "editor_path";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// editor_id
        /// </summary>
        public const string VIEW_DOC_KEY_EDITOR_ID = "editor_id";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// editor_type
        /// </summary>
        public const string VIEW_DOC_KEY_EDITOR_TYPE = "editor_type";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// open_message
        /// </summary>
        public const string VIEW_DOC_KEY_OPEN_MESSAGE = "open_message";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// open_message_type
        /// </summary>
        public const string VIEW_DOC_KEY_OPEN_MESSAGE_TYPE = "open_message_type";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// open_message_msg
        /// </summary>
        public const string VIEW_DOC_KEY_OPEN_MESSAGE_MESSAGE = "open_message_msg";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// replace_map_list
        /// </summary>
        public const string VIEW_DOC_KEY_REPLACE_MAP_LIST = "replace_map_list";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// replace_key
        /// </summary>
        public const string VIEW_DOC_KEY_REPLACE_KEY = "replace_key";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// replace_value
        /// </summary>
        public const string VIEW_DOC_KEY_REPLACE_VALUE = "replace_value";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// left_ports
        /// </summary>
        public const string VIEW_DOC_KEY_LEFT_PORTS = "left_ports";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// right_ports
        /// </summary>
        public const string VIEW_DOC_KEY_RIGHT_PORTS = "right_ports";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// top_ports
        /// </summary>
        public const string VIEW_DOC_KEY_TOP_PORTS = "top_ports";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// bottom_ports
        /// </summary>
        public const string VIEW_DOC_KEY_BOTTOM_PORTS = "bottom_ports";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_no
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_NO = "port_no";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_name
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_NAME = "port_name";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_label
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_LABEL = "port_label";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_label_address
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_LABEL_ADDRESS = "port_label_address";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_label_num_max
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_LABEL_NUM_MAX = "port_label_num_max";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_type
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_TYPE = "port_type";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// port_color
        /// </summary>
        public const string VIEW_DOC_KEY_PORT_COLOR = "port_color";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// dbg_property_handle
        /// </summary>
        public const string VIEW_DOC_KEY_DBG_PROPERTY_HANDLE = "dbg_property_handle";

        /// <summary>
        /// View <-> Document 間通信用キー
        /// visible
        /// </summary>
        public const string VIEW_DOC_KEY_VISIBLE = "visible";


        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// ダイアログ用パラメータ
        /// 
        ///////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// View <-> Document間通信用キー（アサインリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_ASSIGNS = "assigns";
        /// <summary>
        /// View <-> Document 間通信用キー（アサインリスト、アサインアイテムリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_ASSIGN_ITEMS = "assign_items";
        /// <summary>
        /// View <-> Document 間通信用キー（Range）
        /// </summary>
        public const string VIEW_DOC_KEY_RANGE = "range";
        /// <summary>
        /// View <-> Document 間通信用キー（channel）
        /// </summary>
        public const string VIEW_DOC_KEY_CHANNEL = "channel";
        /// <summary>
        /// View <-> Document 間通信用キー（max_channel）
        /// </summary>
        public const string VIEW_DOC_KEY_MAX_CHANNEL = "max_channel";
        /// <summary>
        /// View <-> Document 間通信用キー（max_channels）
        /// </summary>
        public const string VIEW_DOC_KEY_MAX_CHANNELS = "max_channels";
        /// <summary>
        /// View <-> Document 間通信用キー（アサインアイテムのタイプ）
        /// </summary>
        public const string VIEW_DOC_KEY_ASSIGN_ITEM_TYPE = "assign_item_type";

        /// <summary>
        /// View <-> Document 間通信用キー（追加可能なUnitID のなリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_AVAILABLE_UNITID_LIST = "available_unitid_list";

        /// <summary>
        /// View <-> Document 間通信用キー（ゾーンのユニークID）
        /// </summary>
        public const string VIEW_DOC_KEY_TUNING_ZONE_UNIQUE_ID = "tuning_zone_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー（ゾーンのラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_TUNING_ZONE_LABEL = "tuning_zone_label";

        /// <summary>
        /// View <-> Document 間通信用キー（ゾーンのタイプ（Input/Output/HW-IO））
        /// </summary>
        public const string VIEW_DOC_KEY_TUNING_ZONE_TYPE = "tuning_zone_type";

        /// <summary>
        /// View <-> Document 間通信用キー（ゾーンのItem（Channel）のリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_TUNING_ZONE_ITEM_LIST = "tuning_zone_item_list";

        /// <summary>
        /// View <-> Document 間通信用キー（ユーザ定義グループの情報表示中に表示中か）
        /// </summary>
        public const string VIEW_DOC_KEY_OPEN_EDITOR = "open_editor";

        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーの内部オブジェクト名）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_INTERNAL_OBJECT = "speaker_internal_object";

        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのユニークID）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_UNIQUE_ID = "speaker_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーの名称）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_NAME = "speaker_name";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのタイプ）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_TYPE = "speaker_type";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのカテゴリ名）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_CATEGORY_NAME = "speaker_category_name";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのWAYリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_WAYS = "speaker_ways";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのWAY数）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_WAY_COUNT = "speaker_way_count";
        /// <summary>
        /// View <-> Document 間通信用キー（ポートリスト）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_PORTS = "speaker_ports";
        /// <summary>
        /// View <-> Document 間通信用キー（ポート名称）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_PORT_NAME = "speaker_port_name";
        /// <summary>
        /// View <-> Document 間通信用キー（ポートラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_PORT_LABEL = "speaker_port_label";
        /// <summary>
        /// View <-> Document 間通信用キー（ポートインデックス）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_PORT_INDEX = "speaker_port_index";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーの検索結果用モデル名）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_MODEL = "speaker_model";
        /// <summary>
        /// View <-> Document 間通信用キー（スピーカーのラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_LABEL = "speaker_label";

        /// <summary>
        /// View <-> Document 間通信用キー（ユーザ定義グループの Unique ID）
        /// </summary>
        public const string VIEW_DOC_KEY_USER_DEFINED_GROUP_UNIQUE_ID = "udgroup_unique_id";

        /// <summary>
        /// View <-> Document 間通信用キー（ユーザ定義グループのラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_USER_DEFINED_GROUP_LABEL = "udgroup_label";

        /// <summary>
        /// View <-> Document 間通信用キー（ユーザ定義グループの親 Unique ID）
        /// </summary>
        public const string VIEW_DOC_KEY_USER_DEFINED_GROUP_PARENT_UNIQUE_ID = "udgroup_parent_uniq_id";

        /// <summary>
        /// View <-> Document 間通信用キー（通信が有効か）
        /// </summary>
        public const string VIEW_DOC_KEY_ENABLE = "enable";


        /// <summary>
        /// View <-> Document 間通信用キー（ドキュメントとしてサポートする機能フラグ）
        /// </summary>
        public const string VIEW_DOC_KEY_FUNC_ENABLE_FLAGS = "func_enable_flags";

        /// <summary>
        /// View <-> Document 間通信用キー（sheet部品選択状態）
        /// </summary>
        public const string VIEW_DOC_KEY_SELECT_TYPE = "select_type";

        /// <summary>
        /// View <-> Document 間通信用キー（Undoが有効か）
        /// </summary>
        public const string VIEW_DOC_KEY_ENABLE_UNDO = "enable_undo";

        /// <summary>
        /// View <-> Document 間通信用キー（Redoが有効か）
        /// </summary>
        public const string VIEW_DOC_KEY_ENABLE_REDO = "enable_redo";

        /// <summary>
        /// View <-> Document 間通信用キー（線につけるラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_LABEL = "link_label";

        /// <summary>
        /// View <-> Document 間通信用キー（線分の色）
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_COLOR = "link_color";

        /// <summary>
        /// View <-> Document 間通信用キー（線分の太さ）
        /// </summary>
        public const string VIEW_DOC_KEY_LINK_WIDTH = "link_width";

        /// <summary>
        /// View <-> Document 間通信用キー（接続先となる外部機器の種別）
        /// </summary>
        public const string VIEW_DOC_KEY_EXTERNAL_DEVICES_TYPE = "external_devices_type";

        /// <summary>
        /// View <-> Document 間通信用キー（外部機器のメーカー）
        /// </summary>
        public const string VIEW_DOC_KEY_SPEAKER_MANIFACTUER = "speaker_munifuctuer";

        /// <summary>
        /// View <-> Document 間通信用キー（外部機器の設定モード）
        /// </summary>
        public const string VIEW_DOC_KEY_EXTERNAL_DEVICES_SETTING_MODE = "external_devices_setting_mode";

        /// <summary>
        /// View <-> Document 間通信用キー（外部機器の入力ポートのインデックス）
        /// </summary>
        public const string VIEW_DOC_KEY_IN_PORT_INDEX = "in_port_index";

        /// <summary>
        /// View <-> Document 間通信用キー（外部機器の入力ポートの名前）
        /// </summary>
        public const string VIEW_DOC_KEY_IN_PORT_NAME = "in_port_name";

        /// <summary>
        /// View <-> Document 間通信用キー（外部機器の入力ポートのラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_IN_PORT_LABEL = "in_port_label";

        /// <summary>
        /// View <-> Document 間通信用キー（接続先の出力ポートのインデックス）
        /// </summary>
        public const string VIEW_DOC_KEY_OUT_PORT_INDEX = "out_port_inedx";

        /// <summary>
        /// View <-> Document 間通信用キー（接続先の出力ポートの名前）
        /// </summary>
        public const string VIEW_DOC_KEY_OUT_PORT_NAME = "out_port_name";

        /// <summary>
        /// View <-> Document 間通信用キー（接続先の出力ポートのラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_OUT_PORT_LABEL = "out_port_label";

        /// <summary>
        /// View <-> Document 間通信用キー（接続する機器のポートへの接続線分のインデックス）
        /// </summary>
        public const string VIEW_DOC_KEY_CONNECT_PORT_INDEX = "connect_port_inedx";

        /// <summary>
        /// View <-> Document 間通信用キー（接続する機器のポートへの接続線分の名前）
        /// </summary>
        public const string VIEW_DOC_KEY_CONNECT_PORT_NAME = "connect_port_name";

        /// <summary>
        /// View <-> Document 間通信用キー（接続する機器のポートへの接続線分のラベル）
        /// </summary>
        public const string VIEW_DOC_KEY_CONNECT_PORT_LABEL = "connect_port_label";

        /// <summary>
        /// View <-> Document 間通信用キー（個数）
        /// </summary>
        public const string VIEW_DOC_KEY_COUNT = "count";

        /// <summary>
        /// View <-> Document 間通信用キー（メッセージボックスタイプ）
        /// </summary>
        public const string VIEW_DOC_KEY_MESSAGE_TYPE = "message_type";

        /// <summary>
        /// View <-> Document 間通信用キー（メッセージ文字列）
        /// </summary>
        public const string VIEW_DOC_KEY_MESSAGE_STR = "message_str";
        /// <summary>
        /// View <-> Document 間通信用キー（メッセージボックス処理結果）
        /// </summary>
        public const string VIEW_DOC_KEY_MESSAGE_RESULT = "message_result";

        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// MainApplication 用パラメータ
        /// 
        ///////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// MainApplication 間通信用キー（オブジェクトタイプ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_TYPE = "object_type";
        /// <summary>
        /// MainApplication 間通信用キー（オブジェクトのCADデータ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_CAD_DATA = "object_cad_data";
        /// <summary>
        /// MainApplication 間通信用キー（オブジェクトの画像データ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_IMAGE_DATA = "object_image_data";
        /// <summary>
        /// MainApplication 間通信用キー（オブジェクトの値データ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_VAL_DATA = "object_val_data";
        /// <summary>
        /// MainApplication 間通信用キー（オブジェクトのフォルダパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_DIRECTORY_PATH = "object_dir_path";
        /// <summary>
        /// MainApplication 間通信用キー（シートのユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_OBJECT_SHEET_UID = "sheet_uniq_id";

        /// <summary>
        /// MainApplication 間通信用キー（機器のユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_UNIQUE_ID = "dev_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（機器のUnitID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_UNIT_ID = "dev_unit_id";
        /// <summary>
        /// MainApplication 間通信用キー（機器の新しいユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_NEW_UNIQUE_ID = "dev_new_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（機器の新しいUnitID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_NEW_UNIT_ID = "dev_new_unit_id";
        /// <summary>
        /// MainApplication 間通信用キー（機器のモデル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_MODEL = "dev_model";
        /// <summary>
        /// MainApplication 間通信用キー（機器のシリーズ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_SERIES = "dev_series";
        /// <summary>
        /// MainApplication 間通信用キー（機器のカテゴリ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_CATEGORY = "dev_category";
        /// <summary>
        /// MainApplication 間通信用キー（機器のラベル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_LABEL = "dev_label";
        /// <summary>
        /// MainApplication 間通信用キー（機器の状態）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_STATUS = "dev_status";
        /// <summary>
        /// MainApplication 間通信用キー（機器のアラート状態）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_ALERTED = "dev_alerted";
        /// <summary>
        /// MainApplication 間通信用キー（機器のIPモード）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_IP_MODE = "dev_ip_mode";
        /// <summary>
        /// MainApplication 間通信用キー（機器のユーザ設定IPアドレス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_USER_IP_ADDR = "dev_user_ip_addr";
        /// <summary>
        /// MainApplication 間通信用キー（機器のユーザ設定サブネットマスク）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_USER_NETMASK = "dev_user_netmask";
        /// <summary>
        /// MainApplication 間通信用キー（機器のユーザ設定ゲートウェイ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_USER_GATEWAY = "dev_user_gateway";
        /// <summary>
        /// MainApplication 間通信用キー（機器の手動設定IPアドレス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_MANUAL_IP_ADDR = "dev_manual_ip_addr";
        /// <summary>
        /// MainApplication 間通信用キー（機器の手動設定サブネットマスク）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_MANUAL_NETMASK = "dev_manual_netmask";
        /// <summary>
        /// MainApplication 間通信用キー（機器の手動設定ゲートウェイ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_MANUAL_GATEWAY = "dev_manual_gateway";
        /// <summary>
        /// MainApplication 間通信用キー（機器のDHCP拡張）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_DEVICE_DHCP_EXT = "dev_dhcp_ext";

        /// <summary>
        /// MainApplication 間通信用キー（外部機器のユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_UNIQUE_ID = "extdev_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（外部機器の新しいユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_NEW_UNIQUE_ID = "extdev_new_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（外部機器のタイプ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_TYPE = "extdev_type";
        /// <summary>
        /// MainApplication 間通信用キー（外部機器のモデル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_MODEL = "extdev_model";
        /// <summary>
        /// MainApplication 間通信用キー（外部機器のラベル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_LABEL = "extdev_label";
        /// <summary>
        /// MainApplication 間通信用キー（スピーカーのWAY）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_EXTDEVICE_SPEAKER_WAY = "extdev_speaker_way";

        /// <summary>
        /// MainApplication 間通信用キー（ゾーンのユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_UNIQUE_ID = "zone_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（ゾーンの新しいユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_NEW_UNIQUE_ID = "zone_new_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（ゾーンのラベル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_LABEL = "zone_label";
        /// <summary>
        /// MainApplication 間通信用キー（ゾーンのタイプ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_TYPE = "zone_type";
        /// <summary>
        /// MainApplication 間通信用キー（ゾーンのアイテムリスト）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_LIST = "zone_items";
        /// <summary>
        /// MainApplication 間通信用キー（ゾーンのチャンネル番号）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_TUNING_ZONE_CHANNEL = "ch_no";

        /// <summary>
        /// MainApplication 間通信用キー（ユーザ定義グループのユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_USER_DEFINED_GROUP_UNIQUE_ID = "udgroup_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（ユーザ定義グループの新しいユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_USER_DEFINED_GROUP_NEW_UNIQUE_ID = "udgroup_new_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（ユーザ定義グループのラベル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_USER_DEFINED_GROUP_LABEL = "udgroup_label";

        /// <summary>
        /// MainApplication 間通信用キー（アプリケーションの作業フォルダパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_WORKING_FOLDER_APP_PATH = "work_app_dir_path";
        /// <summary>
        /// MainApplication 間通信用キー（プロジェクトの作業フォルダパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_WORKING_FOLDER_PROCESS_PATH = "work_project_dir_path";
        /// <summary>
        /// MainApplication 間通信用キー（設定の作業フォルダパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_WORKING_FOLDER_PREFERENCE_PATH = "work_pref_dir_path";
        /// <summary>
        /// MainApplication 間通信用キー（スタイルの作業フォルダパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_WORKING_FOLDER_STYLE_PATH = "work_style_dir_path";

        /// <summary>
        /// MainApplication 間通信用キー（設定キー）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_PREFERENCE_KEY = "pref_key";
        /// <summary>
        /// MainApplication 間通信用キー（設定値）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_PREFERENCE_VALUE = "pref_val";

        /// <summary>
        /// MainApplication 間通信用キー（コンポーネントのユニークID）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_COMPONENT_UNIQUE_ID = "cpt_uniq_id";
        /// <summary>
        /// MainApplication 間通信用キー（コンポーネントのアドレス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_COMPONENT_ADDRESS = "cpt_address";
        /// <summary>
        /// MainApplication 間通信用キー（コンポーネントの名称）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_COMPONENT_NAME = "cpt_name";
        /// <summary>
        /// MainApplication 間通信用キー（コンポーネントのラベル）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_COMPONENT_LABEL = "cpt_label";

        /// <summary>
        /// MainApplication 間通信用キー（メモリのタイプ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORY_TYPE = "memory_type";
        /// <summary>
        /// MainApplication 間通信用キー（メモリのアドレス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORY_ADDR = "memory_addr";
        /// <summary>
        /// MainApplication 間通信用キー（メモリの名称）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORY_NAME = "memory_name";
        /// <summary>
        /// MainApplication 間通信用キー（メモリの値）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORY_VAL = "memory_val";
        /// <summary>
        /// MainApplication 間通信用キー（メモリの用途）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORY_USES = "memory_uses";
        /// <summary>
        /// MainApplication 間通信用キー（メモリのリスト）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MEMORIES = "memories";

        /// <summary>
        /// MainApplication 間通信用キー（UnitIDの割り当てモード）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_SYSTEM_UNITID_ASSIGN_MODE = "system_unitid_assign_mode";
        /// <summary>
        /// MainApplication 間通信用キー（ステータス表示のメッセージ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_UI_STATUS_MSG = "ui_status_msg";
        /// <summary>
        /// MainApplication 間通信用キー（ステータス表示の時間）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_UI_STATUS_TIME = "ui_status_time";
        /// <summary>
        /// MainApplication 間通信用キー（プロジェクトのパス）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_PROJECT_PATH = "project_path";
        /// <summary>
        /// MainApplication 間通信用キー（互換コピーが有効か）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_COMPATIBLE_COPY_ENABLE = "compatible_copy_enable";
        /// <summary>
        /// MainApplication 間通信用キー（Undo/Redo）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_UNDO_REDO = "undoredo";
        /// <summary>
        /// MainApplication 間通信用キー（モデル記述データ）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_MODEL_DESC_DATA = "data";
        /// <summary>
        /// MainApplication 間通信用キー（処理結果）
        /// </summary>
        public const string MAIN_APPLICATION_KEY_RESULT = "result";

        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// 仮想機器用パラメータ
        /// 
        ///////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 仮想機器通信用キー（機器のGUID）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_DEVICE_GUID = "deviceGUID";
        /// <summary>
        /// 仮想機器通信用キー（チャンネル）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_CH = "ch";
        /// <summary>
        /// 仮想機器通信用キー（パラメータのアドレス）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_ADDR = "prmAddr";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの値）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_VALUE = "prmValue";
        /// <summary>
        /// 仮想機器通信用キー（パラメータのタイプ）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_TYPE = "prmType";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの文字列）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_STR = "prmStr";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの既定値）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_DEF = "prmDef";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの最小値）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_MIN = "prmMin";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの最大値）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_MAX = "prmMax";
        /// <summary>
        /// 仮想機器通信用キー（パラメータのスケール）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_SCALE = "prmScale";
        /// <summary>
        /// 仮想機器通信用キー（パラメータの単位）
        /// </summary>
        public const string VIRTUAL_DEVICE_KEY_PRM_UNIT = "prmUnit";

    }
}
