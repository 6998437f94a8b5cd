/*
 * Defines the shared string keys (MAKEY) and the values and result codes (MAVAL) that the
 * program's data exchanges use to name and fill entries for sheets, objects, devices, zones,
 * links, ports, components, parameters, plug-ins and clipboard data. Both classes hold only
 * constants and nested enums, so values are fixed at compile time and compared as exact,
 * case-sensitive strings. Some keys share one string: MODEL_DESC_DATA, CARD_DESC_DATA and USE_DATA
 * are all "data", and USE_LABEL is "label", so within one container they address the same entry.
 * The three DEV_NET_PORT_* names each begin with DEV_NET_PORT_PREFIX.
 */
using System;

using Designer.Common;

namespace Designer
{
    /// <summary>
    /// データ交換用のキーを定義するクラス
    /// </summary>
    public static class MAKEY
	{
		#region "Sheet"
		/// <summary>ユニークID</summary>
        public const string SHEET_UNIQUE_ID = "sheet_uniq_id";

		/// <summary>実機器でのシート種別（Any/Audio/Control）</summary>
        public const string SHEET_TYPE = "sheet_type";

        /// <summary>シート名</summary>
        public const string SHEET_NAME = "sheet_name";

        /// <summary>動作モード</summary>
        public const string SHEET_MODE = "sheet_mode";

        /// <summary>シートタイプ</summary>
        public const string SHEET_LAYER = "sheet_layer";

        /// <summary>ウィンドウハンドル</summary>
		public const string SHEET_WINDOW_HANDLE = "sheet_window_handle";

        /// <summary>バードアイウィンドウハンドル</summary>
		public const string SHEET_BIRDS_EYE_WINDOW_HANDLE = "sheet_birds_eye_window_handle";

		/// <summary>シートズーム</summary>
		public const string SHEET_ZOOM = "sheet_zoom";

		/// <summary>編集状態</summary>
		public const string SHEET_EDIT_STATUS = "sheet_edit_status";

		/// <summary>デバイスシートデータ</summary>
		public const string SHEET_DATA = "sheet_data";

		/// <summary>保護・表示専用</summary>
		public const string DEVSHEET_CBLOCK_PROTECT = "devsheet_cblock_protect";

		/// <summary>保護・表示専用パスワード</summary>
		public const string DEVSHEET_CBLOCK_PASSWARD = "devsheet_cblock_passward";
		#endregion

		#region "Object Common"
		/// <summary>データベース登録キー</summary>
        public const string OBJECT_DB_KEY = "object_db_key";

		/// <summary>ユニークID</summary>
        public const string OBJECT_UNIQUE_ID = "object_uniq_id";

		/// <summary>種別</summary>
        public const string OBJECT_TYPE = "object_type";

		/// <summary>種別名</summary>
        public const string OBJECT_TYPE_NAME = "object_type_name";

		/// <summary>使用部品名</summary>
        public const string OBJECT_FORM_NAME = "object_form_name";

		/// <summary>使用部品編集名</summary>
        public const string OBJECT_FORM_EDIT = "object_form_edit";

		/// <summary>内部名称</summary>
		public const string OBJECT_INTERNAL_NAME = "object_internal_name";

        /// <summary>ラベル名</summary>
        public const string OBJECT_LABEL = "object_label";

        /// <summary>パック名</summary>
        public const string OBJECT_PACK_NAME = "object_pack_name";

		/// <summary>フォント名</summary>
		public const string OBJECT_FONT_NAME = "object_font_name";

		/// <summary>フォントサイズ</summary>
		public const string OBJECT_FONT_SIZE = "object_font_size";

		/// <summary>フォント（太字）</summary>
		public const string OBJECT_FONT_BOLD = "object_font_bold";

		/// <summary>フォント（斜体）</summary>
		public const string OBJECT_FONT_ITALIC = "object_font_italic";

		/// <summary>フォント（打消し線）</summary>
		public const string OBJECT_FONT_STRIKEOUT = "object_font_strikeout";

		/// <summary>フォント（下線）</summary>
		public const string OBJECT_FONT_UNDERLINE = "object_font_underline";

		/// <summary>フォント色</summary>
		public const string OBJECT_FONT_COLOR = "object_font_color";

		/// <summary>前景色</summary>
		public const string OBJECT_FOREGROUND_COLOR = "object_foreground_color";

		/// <summary>枠線色</summary>
		public const string OBJECT_BORDER_COLOR = "object_border_color";

		/// <summary>枠線幅</summary>
		public const string OBJECT_BORDER_WIDTH = "object_border_width";

		/// <summary>塗りつぶしパターン</summary>
		public const string OBJECT_BRUSH_STYLE = "object_brush_style";

		/// <summary>非表示時の幅[px]</summary>
		public const string OBJECT_HIDDEN_WIDTH = "object_hidden_width";

		/// <summary>非表示時の高さ[px]</summary>
		public const string OBJECT_HIDDEN_HEIGHT = "object_hidden_height";

		/// <summary>Expanded表示有無</summary>
		public const string OBJECT_EXPANDED = "object_expanded";

		/// <summary>オフセットX</summary>
		public const string OBJECT_OFFSET_X = "object_offset_x";

		/// <summary>オフセットY</summary>
		public const string OBJECT_OFFSET_Y = "object_offset_y";

		/// <summary>出力配線ステップ</summary>
		public const string OBJECT_OUTPUT_WIRING_STEP = "object_output_wiring_step";

		/// <summary>入力配線ステップ</summary>
		public const string OBJECT_INPUT_WIRING_STEP = "object_input_wiring_step";

        /// <summary>CAD図情報（gifファイルパス相対）</summary>
        public const string OBJECT_CAD_DATA = "object_cad_data";

        /// <summary>画像情報</summary>
        public const string OBJECT_IMAGE_DATA = "object_image_data";

		/// <summary>ダブルクリックで起動するフォルダパス</summary>
		public const string OBJECT_DIRECTORY_PATH = "object_dir_path";

        /// <summary>編集可否</summary>
        public const string OBJECT_EDITABLE = "object_editable";

		/// <summary>ラベル編集可否</summary>
		public const string OBJECT_LABEL_EDITABLE = "object_label_editable";

		/// <summary>ツリー表示種別</summary>
		public const string OBJECT_TREE_TYPE = "object_tree_type";

		/// <summary>スタンプ対象オブジェクト種別</summary>
		public const string OBJECT_STAMP_TYPE = "object_stamp_type";

		/// <summary>表示モード(音声/制御)</summary>
		public const string OBJECT_DISP_MODE = "object_disp_mode";
		#endregion

		#region "Device"

		/// <summary>ユニークID</summary>
        public const string DEV_UNIQUE_ID = "dev_uniq_id";

        /// <summary>UnitID</summary>
		public const string DEV_UNIT_ID = "dev_unit_id";

		/// <summary>新規ユニークID</summary>
        public const string DEV_NEW_UNIQUE_ID = "dev_new_uniq_id";

        /// <summary>新規UnitID</summary>
		public const string DEV_NEW_UNIT_ID = "dev_new_unit_id";

		/// <summary>型番</summary>
		public const string DEV_MODEL = "dev_model";

        /// <summary>シリーズ</summary>
        public const string DEV_SERIES = "dev_series";

		/// <summary>カテゴリ</summary>
		public const string DEV_CATEGORY = "dev_category";

        /// <summary>親のパレットラベル</summary>
		public const string DEV_LABEL = "dev_label";

		/// <summary>最大チャンネル数</summary>
		public const string DEV_CAPACITY = "dev_capacity";

		/// <summary>サンプリング周波数(kHz)</summary>
		public const string DEV_FS = "dev_fs";

		/// <summary>テンポラリ機器状態</summary>
		public const string DEV_STATUS = "dev_status";

		/// <summary>テンポラリ機器異常認識</summary>
		public const string DEV_ALERTED = "dev_alerted";

		/// <summary>IP設定方式</summary>
		public const string DEV_IP_MODE = "dev_ip_mode";

		/// <summary>IPアドレス(ユーザー)</summary>
		public const string DEV_USER_IP_ADDR = "dev_user_ip_addr";

		/// <summary>サブネットマスク(ユーザー)</summary>
		public const string DEV_USER_NETMASK = "dev_user_netmask";

		/// <summary>デフォルトゲートウェイアドレス(ユーザー)</summary>
		public const string DEV_USER_GATEWAY = "dev_user_gateway";

		/// <summary>IPアドレス(固定)</summary>
		public const string DEV_MANUAL_IP_ADDR = "dev_manual_ip_addr";

		/// <summary>サブネットマスク(固定)</summary>
		public const string DEV_MANUAL_NETMASK = "dev_manual_netmask";

		/// <summary>デフォルトゲートウェイアドレス(固定)</summary>
		public const string DEV_MANUAL_GATEWAY = "dev_manual_gateway";

		/// <summary>DHCP拡張</summary>
		public const string DEV_DHCP_EXT = "dev_dhcp_ext";

		/// <summary>拡張UnitID</summary>
		public const string DEV_ADD_UNITIDS = "dev_add_unitids";

		/// <summary>機器登録PLIDの最大区画ID</summary>
		public const string DEV_LAST_COMPONENT_ID = "dev_last_component_id";

		/// <summary>機器登録PLIDの最大プリセットID</summary>
		public const string DEV_LAST_PARAMSET_ID = "dev_last_prmset_id";

		/// <summary>DCP設定リスト</summary>
		public const string DEV_DCP_CONFIG_LIST = "dev_dcp_config_list";

		/// <summary>DCP予約数</summary>
		public const string DEV_DCP_RESERVED = "dev_dcp_reserved";

		/// <summary>YDIF動作モード</summary>
		public const string DEV_YDIF_MODE = "dev_ydif_mode";

        /// <summary>ワードクロックリーダー機種</summary>
        public const string DEV_WORDCLOCK_READER = "dev_wordclock_reader";

        /// <summary>ワードクロックソース</summary>
        public const string DEV_WORDCLOCK_SOURCE = "dev_wordclock_source";

        /// <summary>ネットポート名プレフィックス</summary>
        public const string DEV_NET_PORT_PREFIX = "dev_net_port_";

        /// <summary>ネットポート名（制御系）</summary>
        public const string DEV_NET_PORT_CONTROL = "dev_net_port_control";

        /// <summary>ネットポート名（Dante）</summary>
        public const string DEV_NET_PORT_DANTE = "dev_net_port_dante";

        /// <summary>ネットポート名（設備系）</summary>
        public const string DEV_NET_PORT_DEVICE = "dev_net_port_device";
		#endregion

		#region "Extention Device"

		/// <summary>親機器のユニークID</summary>
		public const string EXTDEV_UNIQUE_ID = "extdev_uniq_id";

		/// <summary>親機器の新規ユニークID</summary>
		public const string EXTDEV_NEW_UNIQUE_ID = "extdev_new_uniq_id";

		/// <summary>外部機器種別</summary>
        public const string EXTDEV_TYPE = "extdev_type";

		/// <summary>外部機器型番</summary>
		public const string EXTDEV_MODEL = "extdev_model";

		/// <summary>外部機器カテゴリ</summary>
		public const string EXTDEV_CATEGORY = "extdev_category";

		/// <summary>外部機器ラベル名</summary>
		public const string EXTDEV_LABEL = "extdev_label";

		/// <summary>設定モード</summary>
		public const string EXTDEV_SETTING_MODE = "extdev_setting_mode";

		/// <summary>スピーカー種別</summary>
		public const string EXTDEV_SPEAKER_TYPE = "extdev_speaker_type";

		/// <summary>スピーカー方式</summary>
		public const string EXTDEV_SPEAKER_WAY = "extdev_speaker_way";

		/// <summary>スピーカーポート数</summary>
		public const string EXTDEV_SPEAKER_PORTS = "extdev_speaker_ports";

		/// <summary>Danteラベル名</summary>
		public const string DANTE_LABEL = "dante_label";
		#endregion

		#region "User Defined Group"

		/// <summary>ユーザー定義グループ用ユニークID</summary>
		public const string UDGROUP_UNIQUE_ID = "udgroup_uniq_id";

		/// <summary>新規ユーザー定義グループ用ユニークID</summary>
		public const string UDGROUP_NEW_UNIQUE_ID = "udgroup_new_uniq_id";

		/// <summary>グループラベル名</summary>
		public const string UDGROUP_LABEL = "udgroup_label";
		#endregion

		#region "Zone"

		/// <summary>ゾーン用ユニークID</summary>
		public const string ZONE_UNIQUE_ID = "zone_uniq_id";

		/// <summary>新規ゾーン用ユニークID</summary>
		public const string ZONE_NEW_UNIQUE_ID = "zone_new_uniq_id";

        /// <summary>ゾーンラベル名</summary>
        public const string ZONE_LABEL = "zone_label";

		/// <summary>ゾーン種別</summary>
		public const string ZONE_TYPE = "zone_type";

		/// <summary>ゾーンメンバーとなる機器またはゾーンの配列</summary>
		public const string ZONE_ITEM_LIST = "zone_items";
		#endregion

		#region "Text"

		/// <summary>テキスト横アライン</summary>
		public const string TEXT_HORIZONTAL_ALIGNMENT = "text_horizontal_alignment";

		/// <summary>テキスト縦アライン</summary>
		public const string TEXT_VERTICAL_ALIGNMENT = "text_vertical_alignment";
		#endregion

		#region "Link"

		/// <summary>表示種別</summary>
		public const string LINK_ORTHOGONAL_LINE_STYLE = "link_orthogonal_line_style";

		/// <summary>リンクの表示種別</summary>
		public const string LINK_ORTHOGONAL = "link_orthogonal";

		/// <summary>リンクの経路</summary>
		public const string LINK_ROUTING = "link_routing";

		/// <summary>自動経路選択</summary>
		public const string LINK_AUTO_BLOCK_AVOIDANCE = "link_auto_block_avoidance";

		/// <summary>配線名のリンク上の位置</summary>
		public const string LINK_LABEL_LOCATION = "link_label_location";

		/// <summary>配線名称</summary>
		public const string LINK_LABEL = "link_label";

		/// <summary>配線の色</summary>
		public const string LINK_COLOR = "link_color";

		/// <summary>配線の幅</summary>
		public const string LINK_WIDTH = "link_width";

		/// <summary>リンクFROM側情報</summary>
		public const string LINK_FROM_INFO = "link_from_info";

		/// <summary>リンクTO側情報</summary>
		public const string LINK_TO_INFO = "link_to_info";
        #endregion

        #region "Polygon"

        /// <summary>ポリゴンスタイル</summary>
        public const string POLYGON_STYLE = "polygon_style";
        #endregion

        #region "LineDash"

        /// <summary>線種</summary>
        public const string LINE_DASHES = "line_dashes";
		#endregion

		#region "Port&Plug"

		/// <summary>ポート番号</summary>
		public const string PORT_NO = "port_no";

		/// <summary>ポート名称</summary>
		public const string PORT_NAME = "port_name";

		/// <summary>ポートラベル</summary>
		public const string PORT_LABEL = "port_label";

        /// <summary>ポート色</summary>
        public const string PORT_COLOR = "port_color";

		/// <summary>入出力方向</summary>
		public const string PORT_DIRECTION = "port_direction";

		/// <summary>親機器のユニークID</summary>
		public const string PORT_PARENT_UNIQUE_ID = "port_parent_uniq_id";
		#endregion

		#region "Trace Signal Path"

		/// <summary>循回トレース選択中ラベル</summary>
		public const string TR_SELECT_LABELS = "tr_select_labels";

		/// <summary>循回トレース非選択ラベル</summary>
		public const string TR_NON_SELECT_LABELS = "tr_non_select_labels";
		#endregion

		#region "Component"

		/// <summary>ユニークID</summary>
		public const string COMPONENT_UNIQUE_ID = "cpt_uniq_id";

		/// <summary>区画アドレス</summary>
		public const string COMPONENT_ADDRESS = "cpt_address";

		/// <summary>新規アドレス</summary>
		public const string COMPONENT_NEW_ADDRESS = "cpt_new_address";

		/// <summary>区画ID(PLID)</summary>
		public const string COMPONENT_ID = "cpt_id";

		/// <summary>新規ID</summary>
		public const string COMPONENT_NEW_ID = "cpt_new_id";

		/// <summary>区画名</summary>
		public const string COMPONENT_NAME = "cpt_name";

		/// <summary>別名(エイリアス)</summary>
		public const string COMPONENT_ALIAS = "cpt_alias";

		/// <summary>区画が有効無効か</summary>
		public const string COMPONENT_VALID = "cpt_valid";

		/// <summary>機器IDの配列</summary>
		public const string COMPONENT_ADDED_LIST = "cpt_added_list";
		#endregion

		#region "Parameter"

		/// <summary>パラメータ情報(グローバル、ローカル)リスト</summary>
		public const string PARAMETER_INFO_LIST = "prm_info_list";

		/// <summary>パラメータ名</summary>
		public const string PARAMETER_NAME = "prm_name";

		/// <summary>パラメータアドレス</summary>
		public const string PARAMETER_ADDRESS = "prm_address";

		/// <summary>パラメータ詳細表示X数</summary>
		public const string PARAMETER_X_NUM = "prm_x_num";
		
		/// <summary>パラメータ詳細表示Y数</summary>
		public const string PARAMETER_Y_NUM = "prm_y_num";

		/// <summary>パラメータ詳細表示Xオフセット</summary>
		public const string PARAMETER_X_OFFSET = "prm_x_offset";

		/// <summary>パラメータ詳細表示Yオフセット</summary>
		public const string PARAMETER_Y_OFFSET = "prm_y_offset";

		/// <summary>パラメータ詳細表示表示</summary>
		public const string PARAMETER_PARAM_VISIBLE = "prm_param_visible";

		/// <summary>パラメータ詳細表示同期表示</summary>
		public const string PARAMETER_SAME_VISIBLE = "prm_same_visible";

		/// <summary>パラメータオプション</summary>
		public const string PARAMETER_OPTION = "prm_option";
        #endregion

        #region "CAD Block"

        /// <summary>保護・表示専用モード</summary>
        public const string CBLOCK_LOCK_MODE = "cblock_lock_mode";

        /// <summary>保護状態</summary>
        public const string CBLOCK_PROTECT = "cblock_protect";

        /// <summary>子のキー配列</summary>
        public const string CBLOCK_CHILD_LIST = "cblock_child_list";
        #endregion

        #region "Use"
        /// <summary>名称</summary>
        public const string USE_NAME = "name";

		/// <summary>ラベル</summary>
		public const string USE_LABEL = "label";

        /// <summary>ラベル最大長</summary>
        public const string USE_LABEL_NUM_MAX = "label_num_max";

        /// <summary>ラベル正規表現</summary>
        public const string USE_LABEL_REG_EXP = "label_reg_exp";

        /// <summary>カテゴリ</summary>
        public const string USE_CATEGORY = "category";

		/// <summary>種別</summary>
		public const string USE_TYPE = "type";

		/// <summary>機器画像</summary>
		public const string USE_IMAGE = "image";

		/// <summary>画像ファイル名</summary>
		public const string USE_IMAGE_NAME = "image_name";

		/// <summary>背景色</summary>
		public const string USE_BACKGROUND_COLOR = "background_color";

		/// <summary>幅</summary>
		public const string USE_WIDTH = "width";

		/// <summary>高さ</summary>
		public const string USE_HEIGHT = "height";

        /// <summary>最大幅</summary>
        public const string USE_MAX_WIDTH = "max_width";

        /// <summary>最大高さ</summary>
        public const string USE_MAX_HEIGHT = "max_height";

        /// <summary>最小幅</summary>
        public const string USE_MIN_WIDTH = "min_width";

        /// <summary>最小高さ</summary>
        public const string USE_MIN_HEIGHT = "min_height";

        /// <summary>X座標</summary>
        public const string USE_X = "x";

		/// <summary>Y座標</summary>
		public const string USE_Y = "y";

		/// <summary>表示</summary>
		public const string USE_VISIBLE = "visible";

		/// <summary>機器項目チャネル番号</summary>
		public const string USE_CHANNEL_INDEX = "ch_no";

        /// <summary>指標</summary>
        public const string USE_INDEX = "index";

        /// <summary>有効</summary>
        public const string USE_ENABLE = "enable";

		/// <summary>件数</summary>
		public const string USE_COUNT = "count";

		/// <summary>リスト</summary>
		public const string USE_LIST = "list";

		/// <summary>処理結果</summary>
		public const string USE_RESULT = "result";

		/// <summary>機能呼び出し種別</summary>
		public const string USE_ASSIGN_FLAGS = "assign_flags";

		/// <summary>暗証番号</summary>
		public const string USE_PIN_CODE = "pin_code";

		/// <summary>データ拡縮率</summary>
		public const string USE_SCALE = "scale";

        /// <summary>データ</summary>
        public const string USE_DATA = "data";
        #endregion

        #region "Request Operation"
        /// <summary>要求時ユーザーID</summary>
        public const string REQUEST_UID = "reqUID";
		#endregion

		#region "Card Desc"

		/// <summary>機器モデル</summary>
		public const string CARD_MODEL = "card_model";
		#endregion

		#region "Cursor"

		/// <summary>座標パラメータ</summary>
		public const string CURSOR_POINT = "cursor_point";
		#endregion

		#region "Config Sheet"

		/// <summary>コンフィグシート設定ファイルのパス</summary>
		public const string CONFIG_SHEET_PATH = "config_sheet_path";
        #endregion

        #region "Plug-ins"

        /// <summary>エディタ情報</summary>
        public const string EDITOR_INFO = "editor_info";

        /// <summary>エディタユーザーID</summary>
        public const string EDITOR_UID = "editor_id";

        /// <summary>エディタパス</summary>
        public const string EDITOR_PATH = "editor_path";

        /// <summary>エディタ種別</summary>
        public const string EDITOR_TYPE = "editor_type";

        /// <summary>自動起動</summary>
        public const string EDITOR_AUTO = "editor_auto";

        /// <summary>エディタ識別</summary>
        public const string EDITOR_HINT = "editor_hint";

        /// <summary>表示フラグ</summary>
        public const string EDITOR_VISIBLE = "editor_visible";

        /// <summary>保護フラグ</summary>
        public const string EDITOR_PROTECT = "editor_protect";

        /// <summary>アンドゥ可否</summary>
        public const string UNDO_ENABLE = "undo_enable";

        /// <summary>リドゥ可否</summary>
        public const string REDO_ENABLE = "redo_enable";

        /// <summary>実行可否フラグ</summary>
        public const string FUNC_ENABLE_FLAGS = "func_enable_flags";

        /// <summary>すべて選択時の対象種別</summary>
        public const string SELECT_ALL_TYPE = "select_all_type";

        /// <summary>メッセージキー</summary>
        public const string MESSAGE_KEY = "message_key";

        /// <summary>メッセージコード</summary>
        public const string MESSAGE_TEXT = "message_text";

        /// <summary>メッセージ種別</summary>
        public const string MESSAGE_TYPE = "message_type";

        /// <summary>次からまた表示しない</summary>
        public const string MESSAGE_SHOW_AGAIN = "message_show_again";

        /// <summary>メッセージ結果</summary>
        public const string MESSAGE_RESULT = "message_result";

        /// <summary>ラベル不正リスト</summary>
        public const string LABEL_NG_LIST = "label_ng_list";

        /// <summary>プラグインダイアログタイトル</summary>
        public const string DIALOG_TITLE = "dialog_title";

        /// <summary>ダイアログ位置（x）</summary>
        public const string DIALOG_LOCATION_X = "dialog_location_x";

        /// <summary>ダイアログ位置（y）</summary>
        public const string DIALOG_LOCATION_Y = "dialog_location_y";

        /// <summary>ダイアログ処理結果</summary>
        public const string DIALOG_RESULT = "dialog_result";

        /// <summary>入力Plugポートインデックス</summary>
        public const string IN_PORT_INDEX = "in_port_index";

        /// <summary>入力Plugポート名称</summary>
        public const string IN_PORT_NAME = "in_port_name";

        /// <summary>入力Plugポートラベル</summary>
        public const string IN_PORT_LABEL = "in_port_label";

        /// <summary>出力Plugポートインデックス</summary>
        public const string OUT_PORT_INDEX = "out_port_inedx";

        /// <summary>出力Plugポート名称</summary>
        public const string OUT_PORT_NAME = "out_port_name";

        /// <summary>出力Plugポートラベル</summary>
        public const string OUT_PORT_LABEL = "out_port_label";

        /// <summary>相手側Plugポートインデックス</summary>
        public const string CONNECT_PORT_INDEX = "connect_port_inedx";

        /// <summary>相手側Plugポート名称</summary>
        public const string CONNECT_PORT_NAME = "connect_port_name";

        /// <summary>相手側Plugポートラベル</summary>
        public const string CONNECT_PORT_LABEL = "connect_port_label";


        /// <summary>作業フォルダの絶対パス(アプリケーションパス)</summary>
        public const string WORKING_FOLDER_APP_PATH = "work_app_dir_path";

        /// <summary>作業フォルダの絶対パス(ユーザーのプロジェクト)</summary>
        public const string WORKING_FOLDER_PROCESS_PATH = "work_project_dir_path";

        /// <summary>作業フォルダの絶対パス(プロジェクトのプリファレンス)</summary>
        public const string WORKING_FOLDER_PREFERENCE_PATH = "work_pref_dir_path";

        /// <summary>作業フォルダの絶対パス(ユーザーのスタイルフォルダ)</summary>
        public const string WORKING_FOLDER_STYLE_PATH = "work_style_dir_path";

        /// <summary>プリファレンスキー</summary>
        public const string PREFERENCE_KEY = "pref_key";

        /// <summary>プリファレンス内容</summary>
        public const string PREFERENCE_VALUE = "pref_val";

        /// <summary>タブロック共通枠保護パスワード</summary>
        public const string UBLOCK_LOCK_PASSWORD = "ublock_lock_passward";

        /// <summary>タブロック共通枠保護状態</summary>
        public const string UBLOCK_PROTECTED = "ublock_protect";

        /// <summary>タブロック(クリップボード管理)：データタイプ</summary>
        public const string MEMORY_TYPE = "memory_type";

        /// <summary>タブロック(クリップボード管理)：配ロック(Isolate Block)のアドレス</summary>
        public const string MEMORY_ADDR = "memory_addr";

        /// <summary>タブロック(クリップボード管理)：タブネームの名称を指定した場合、この制御ブロック名になる</summary>
        public const string MEMORY_NAME = "memory_name";

        /// <summary>タブロック(クリップボード管理)：オブジェクトデータ本体 または オブジェクトデータのパス名</summary>
        public const string MEMORY_VAL = "memory_val";

        /// <summary>タブロック(クリップボード管理)：オブジェクトデータのIDリスト</summary>
        public const string MEMORIES = "memories";

        /// <summary>ステータスバーメッセージ</summary>
        public const string UI_STATUS_MSG = "ui_status_msg";

        /// <summary>ステータスバーメッセージ表示時間</summary>
        public const string UI_STATUS_TIME = "ui_status_time";

        /// <summary>システム<->プロジェクト用：コンフィグ名</summary>
        public const string PROJECT_PATH = "project_path";

        /// <summary>システム<->プロジェクト用：OFX3.0のみ</summary>
        public const string PROJECT_NEW_FORMAT = "project_new_format";

        /// <summary>システム<->プロジェクト用：OFX3.0複製コピーを可能とする</summary>
        public const string COMPATIBLE_COPY_ENABLE = "compatible_copy_enable";

        /// <summary>システム<->プロジェクト用：アンドゥ/リドゥ</summary>
        public const string UNDO_REDO = "undoredo";

        /// <summary>装置モデルデータ読込：装置モデルデータ</summary>
        public const string MODEL_DESC_DATA = "data";

        /// <summary>カードデータ読込：装置モデルデータ</summary>
        public const string CARD_DESC_DATA = "data";

        /// <summary>カードデータ読込：入力チャンネル数</summary>
        public const string INPUT_CHANNEL_NUM = "input_ch_num";

        /// <summary>カードデータ読込：出力チャンネル数</summary>
        public const string OUTPUT_CHANNEL_NUM = "output_ch_num";

        /// <summary>カードデータ読込：リモートDante受信機器ユニークID</summary>
        public const string DANTE_RX_DEVICE_ID = "dante_rx_device_uid";

        /// <summary>カードデータ読込：リモートDante送信機器ユニークID</summary>
        public const string DANTE_TX_DEVICE_ID = "dante_tx_device_uid";

        /// <summary>カードデータ読込：ポートアドレス情報</summary>
        public const string PORT_ADDR_INFO = "port_addr_info";

        /// <summary>内部更新のフラグ</summary>
        public const string INTERNAL_UPDATE = "internal_update";

        /// <summary>パラメータハンドラ</summary>
		public const string DBG_PROPERTY_WINDOW_HANDLE = "dbg_property_handle";
		#endregion
	}

	/// <summary>
	/// Holds the values written under MAKEY keys, plus request result codes typed as uint to match
	/// the result parameter of IObject.reply. Every error code is REQ_RESULT_FAILED plus a small
	/// offset, so the high bit is set on all failures and clear on success (0) and executing (1);
	/// for example ERR_TIME_OUT is 0x80000000 + 0x0005 = 0x80000005. ERR_FATAL is the same value as
	/// REQ_RESULT_FAILED. The enum members hold single bits, so they combine with OR: UNDO | COPY
	/// is 0x1 | 0x8 = 0x9, and a bit is tested with AND.
	/// </summary>
	public static class MAVAL
	{
		#region "Request Result"

		/// <summary>正常終了</summary>
		public const uint REQ_RESULT_SUCCESS = (0);

		/// <summary>処理中</summary>
		public const uint REQ_RESULT_EXCUTING = (1);

		/// <summary>異常終了(致命的な傷害)</summary>
		public const uint REQ_RESULT_FAILED = (0x80000000);

		/// <summary>致命的な傷害</summary>
		public const uint ERR_FATAL = REQ_RESULT_FAILED;

		/// <summary>未知のコマンド</summary>
		public const uint ERR_UNKNOWN_COMMAND = (REQ_RESULT_FAILED + 0x0001);

		/// <summary>対象が見つからない</summary>
		public const uint ERR_NOT_FOUND = (REQ_RESULT_FAILED + 0x0002);

		/// <summary>範囲外</summary>
		public const uint ERR_OUT_OF_RANGE = (REQ_RESULT_FAILED + 0x0003);

		/// <summary>中断される</summary>
		public const uint ERR_ABORTED = (REQ_RESULT_FAILED + 0x0004);

		/// <summary>時間切れ</summary>
		public const uint ERR_TIME_OUT = (REQ_RESULT_FAILED + 0x0005);

		/// <summary>互換性が無い</summary>
		public const uint ERR_NOT_COMPATIBLE = (REQ_RESULT_FAILED + 0x0006);

		/// <summary>ファイル操作に失敗</summary>
		public const uint ERR_FILE_SYSTEM = (REQ_RESULT_FAILED + 0x0007);

		/// <summary>操作禁止</summary>
		public const uint ERR_PERMISSION = (REQ_RESULT_FAILED + 0x0008);

		/// <summary>機器ロック数オーバー</summary>
		public const uint ERR_CONNECT_OVER = (REQ_RESULT_FAILED + 0x0009);

		/// <summary>緊急保留中</summary>
		public const uint ERR_EMERGENCY = (REQ_RESULT_FAILED + 0x000A);

		/// <summary>Dante機器接続中</summary>
		public const uint ERR_DANTE_LOCKED = (REQ_RESULT_FAILED + 0x000B);
		#endregion

		#region "Sheet"

		/// <summary>選択モード</summary>
		public const string SHEET_MODE_SELECTING = "selecting";

		/// <summary>シート画像編集モード</summary>
		public const string SHEET_MODE_EDITING_SHEET_IMAGE = "editing_sheet_image";

		/// <summary>線図形作成モード</summary>
		public const string SHEET_MODE_DRAWING_LINE = "drawing_line";

		/// <summary>図形(ポリゴン)作成モード</summary>
		public const string SHEET_MODE_DRAWING_POLYGON = "drawing_polygon";

		/// <summary>スタンプモード</summary>
		public const string SHEET_MODE_STAMPING = "stamping";

		/// <summary>オーディオレイヤー</summary>
		public const string SHEET_LAYER_AUDIO = "Audio";

		/// <summary>コントロールレイヤー</summary>
		public const string SHEET_LAYER_CONTROL = "Control";

		/// <summary>すべて選択時の対象：全て</summary>
		public const string SELECT_ALL_TYPE_ALL = "All";

		/// <summary>すべて選択時の対象：機器</summary>
		public const string SELECT_ALL_TYPE_DEVICES = "Devices";

		/// <summary>すべて選択時の対象：ゾーン</summary>
		public const string SELECT_ALL_TYPE_ZONES = "Zones";

		/// <summary>すべて選択時の対象：要素</summary>
		public const string SELECT_ALL_TYPE_COMPONENTS = "Components";

		/// <summary>すべて選択時の対象：ワイヤー</summary>
		public const string SELECT_ALL_TYPE_WIRES = "Wires";

		/// <summary>すべて選択時の対象：図形(図形・テキスト)</summary>
		public const string SELECT_ALL_TYPE_GRAPHICS = "Graphics";

		/// <summary>メッセージ種別：ダイアログ</summary>
		public const string MESSAGE_TYPE_QUESTION = "question";

		/// <summary>メッセージ種別：インフォメーション</summary>
		public const string MESSAGE_TYPE_INFOMATION = "information";

		/// <summary>メッセージ種別：ワーニング</summary>
		public const string MESSAGE_TYPE_WARNING = "warning";

		/// <summary>メッセージ種別：エラー</summary>
		public const string MESSAGE_TYPE_ERROR = "error";

        /// <summary>機能呼び出し種別(ビット値)</summary>
        public enum FUNC_ASSIGN_FLAGS
        {
            /// <summary>未設定</summary>
            NONE = 0x0,

            /// <summary>パラメータセット</summary>
            PARAMETER_SET = 0x1,

            /// <summary>リモートコントロール</summary>
            REMOTE_CONTROL = 0x2,

            /// <summary>GPIIN</summary>
            GPIIN = 0x4,

            /// <summary>GPIOUT</summary>
            GPIOUT = 0x8,

            /// <summary>DCP</summary>
            DCP = 0x10,

            /// <summary>MIDI</summary>
            MIDI = 0x20,

            /// <summary>スナップショットグループ</summary>
            SNAPSHOT_GROUP = 0x40,

            /// <summary>パラメータリンクグループ</summary>
            PARAMETER_LINK_GROUP = 0x80,
        }

        /// <summary>実行可否フラグ(ビット値)</summary>
        public enum FUNC_ENABLE_FLAGS
        {
            /// <summary>未設定</summary>
            NONE = 0x0,

            /// <summary>Undo</summary>
            UNDO = 0x1,

            /// <summary>Redo</summary>
            REDO = 0x2,

            /// <summary>Cut</summary>
            CUT = 0x4,

            /// <summary>Copy</summary>
            COPY = 0x8,

            /// <summary>Paste</summary>
            PASTE = 0x10,

            /// <summary>Paste Prms</summary>
            PASTE_PRMS = 0x20,

            /// <summary>Paste to group</summary>
            PASTE_TO_GROUP = 0x40,

            /// <summary>Delete</summary>
            DELETE = 0x80,

            /// <summary>Duplicate</summary>
            DUPLICATE = 0x100,

            /// <summary>Location Align</summary>
            LOCATION_ALIGN = 0x200,

            /// <summary>Size Align</summary>
            SIZE_ALIGN = 0x400,

            /// <summary>CreateGroup</summary>
            CREATE_GROUP = 0x800,

            /// <summary>Unpack Group</summary>
            UNPACK_GROUP = 0x1000,

            /// <summary>Protect Group</summary>
            PROTECT_GROUP = 0x2000,

            /// <summary>Unbundle Wires</summary>
            UNBUNDLE_WIRES = 0x4000,

            /// <summary>Bundle Wires</summary>
            BUNDLE_WIRES = 0x8000
        }
        #endregion

        #region "Object Common"

        /// <summary>バーチャル機器</summary>
        public const string OBJECT_TYPE_VIRTUAL_DEVICE = "virtual_device";

		/// <summary>external device</summary>
		public const string OBJECT_TYPE_EXTERNAL_DEVICE = "external_device";

		/// <summary>ゾーン</summary>
		public const string OBJECT_TYPE_ZONE = "zone";

		/// <summary>ゾーンメンバー</summary>
		public const string OBJECT_TYPE_ZONE_ITEM = "zoneitem";

		/// <summary>ユーザー定義グループ</summary>
		public const string OBJECT_TYPE_USER_DEFINED_GROUP = "user_defined_group";

		/// <summary>コンポーネント</summary>
		public const string OBJECT_TYPE_COMPONENT = "component";

        /// <summary>コンポーネントグループ</summary>
        public const string OBJECT_TYPE_COMPONENT_GROUP = "component_group";

        /// <summary>ローカルパラメータ</summary>
        public const string OBJECT_TYPE_LOCAL_PARAMETER = "local_parameter";

        /// <summary>オーディオコンポーネント</summary>
        public const string OBJECT_TYPE_AUDIO_COMPONENT = "AudioComponent";

        /// <summary>コントロールコンポーネント</summary>
        public const string OBJECT_TYPE_CONTROL_COMPONENT = "ControlComponent";

		/// <summary>テンポラリ機器状態：Lost</summary>
		public const string DEVICE_STATUS_LOST = "lost";

		/// <summary>テンポラリ機器状態：Offline</summary>
		public const string DEVICE_STATUS_OFFLINE = "offline";

		/// <summary>テンポラリ機器状態：Online</summary>
		public const string DEVICE_STATUS_ONLINE = "online";
		#endregion

		#region "External Device"

		/// <summary>不明</summary>
		public const string EXTDEVICE_TYPE_UNKNOWN = "Unknown";

		/// <summary>スピーカー</summary>
		public const string EXTDEVICE_TYPE_SPEAKER = "Speaker";

		/// <summary>Dante</summary>
		public const string EXTDEVICE_TYPE_DANTE = "Dante";

		/// <summary>追加モード</summary>
		public const string EXTDEVICE_SETTING_MODE_ADD = "Add";
        #endregion

        #region "Zone"

        /// <summary>ゾーン有効範囲：無し</summary>
        public const string ZONE_RANGE_NONE = "";

		/// <summary>ゾーン有効範囲：型番</summary>
		public const string ZONE_RANGE_MODEL = "model";

		/// <summary>ゾーン有効範囲：機種</summary>
		public const string ZONE_RANGE_SERIES = "series";
        #endregion

        #region "Memory"

        /// <summary>クリップボードデータ要求種別：コピー時</summary>
        public const string MEMORY_USES_COPY = "copy";
        #endregion

        #region "CAD Block"

        /// <summary>保護・表示専用：表示モード</summary>
        public const string CBLOCK_LOCK_MODE_OFF = "Off";

        /// <summary>保護・表示専用：表示モード</summary>
        public const string CBLOCK_LOCK_MODE_VIEW_ONLY = "View Only";

        /// <summary>保護・表示専用：表示モード</summary>
        public const string CBLOCK_LOCK_MODE_PROTECT = "Protect";
        #endregion

        #region "Device data for ofxfile"

        /// <summary>デバイスシートレイヤー</summary>
        public const string DEVICE_SHEET_LAYER_AUDIO = "Audio";

		/// <summary>コントロールレイヤー</summary>
		public const string DEVICE_SHEET_LAYER_CONTROL = "Control";
        #endregion

        #region "Object display mode"
        /// <summary>オーディオモード表示</summary>
        public const string OBJECT_DISP_MODE_AUDIO = "audio";

        /// <summary>制御モード表示</summary>
        public const string OBJECT_DISP_MODE_CONTROL = "control";
        #endregion

        #region "Port&Plug"

        /// <summary>オートポート：基本</summary>
        public const string PORT_DISP_MODE_FREE = "free";

        /// <summary>オートポート：オプション</summary>
        public const string PORT_DISP_MODE_FIXED = "fixed";

		/// <summary>４チャンネルモニターモード1</summary>
		public const string PORT_PROBE_TYPE_MONITOR1 = "monitor1";

		/// <summary>４チャンネルモニターモード2</summary>
		public const string PORT_PROBE_TYPE_MONITOR2 = "monitor2";

		/// <summary>オシレーターモード</summary>
		public const string PORT_PROBE_TYPE_OSCILLATOR = "oscillator";
        #endregion

        #region "Memory"

        /// <summary>クリップボードデータ要求種別：コンフィグ</summary>
        public const string MEMORY_TYPE_CONFIG = "config";

        /// <summary>クリップボードデータ要求種別：コンポーネント</summary>
        public const string MEMORY_TYPE_COMPONENT = "component";

        /// <summary>クリップボードデータ要求種別：要素</summary>
        public const string MEMORY_TYPE_ELEMENT = "element";

        /// <summary>クリップボードデータ要求種別：パラメータ</summary>
        public const string MEMORY_TYPE_PARAMETER = "parameter";
        #endregion

        #region "Plug-ins"

        /// <summary>ダイアログ種別：デバイスコントロールパネル</summary>
        public const string DIALOG_DCP = "dcp";

        /// <summary>ダイアログ種別：外部イベントスイッチ(GPI/O)</summary>
        public const string DIALOG_EXTERNAL_EVENTS = "external_events";

        /// <summary>ダイアログ種別：サンプリングレート変換</summary>
        public const string DIALOG_SAMPLING_RATE_CONVERTER = "sampling_rate_converter";

        /// <summary>ダイアログ種別：マトリクスミキサー設定</summary>
        public const string DIALOG_MTX_CONFIGRATION = "mtx_configration";

        /// <summary>ダイアログ種別：スケジューラー</summary>
        public const string DIALOG_SCHEDULER = "scheduler";

        /// <summary>ダイアログ種別：GPI信号情報</summary>
        public const string DIALOG_GPI_INPUT = "gpi_input";

        /// <summary>ダイアログ種別：GPO信号情報</summary>
        public const string DIALOG_GPI_OUTPUT = "gpi_output";

        /// <summary>ダイアログ種別：リモートコントロールリスト</summary>
        public const string DIALOG_REMOTE_CONTROL_LIST = "remote_control_list";

        /// <summary>ダイアログ種別：SDカードファイルマネージャー</summary>
        public const string DIALOG_SD_CARD_FILE_MANAGER = "sd_card_file_manager";

        /// <summary>ダイアログ種別：MIDI</summary>
        public const string DIALOG_MIDI = "midi";

        /// <summary>ダイアログ種別：自動音声チューニング</summary>
        public const string DIALOG_AUTOMATIC_AUDIO_TUNING = "automatic_audio_tuning";
        #endregion

        #region "YDIF mode"

        /// <summary>YDIF動作モード：分配</summary>
        public const string YDIF_MODE_DISTRIBUTION = "Distribution";

		/// <summary>YDIF動作モード：カスケード</summary>
		public const string YDIF_MODE_CASCADE = "Cascade";

        #endregion

        #region "Wordclock source"

        /// <summary>ワードクロックソース：Dante</summary>
        public const string WORKCLOCK_SOURCE_DANTE = "Dante";

        /// <summary>ワードクロックソース：YDIF</summary>
        public const string WORKCLOCK_SOURCE_YDIF = "YDIF";

        /// <summary>ワードクロックソース：48kHz</summary>
        public const string WORKCLOCK_SOURCE_48KHZ = "48kHz";
        #endregion
    }
}
