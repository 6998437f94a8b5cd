namespace Designer
{
    /// <summary>
    /// These are the fixed values carried under the keys in CommandInfoKey. Receivers compare them
    /// as exact strings, so case matters: "Speaker" here is not the same as "Speakers" used for
    /// external device kinds.
    /// </summary>
    static class CommandInfoVal
    {
        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// MainApplication 用パラメータ
        /// 
        ///////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - virtual_device）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_VIRTUAL_DEVICE = "virtual_device";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - external_device）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_EXTERNAL_DEVICE = "external_device";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - zone）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_ZONE = "zone";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - zoneitem）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_ZONE_ITEM = "zoneitem";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - user_defined_group）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_USER_DEFINED_GROUP = "user_defined_group";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - component）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_COMPONENT = "component";

        /// <summary>
        /// View <-> Document 間通信用可変値（object_type - component_group）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_OBJECT_TYPE_COMPONENT_GROUP = "component_group";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - selecting）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_SELECTING = "selecting";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - editing_sheet_image）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_EDITING_SHEET_IMAGE = "editing_sheet_image";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - drawing_line）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_DRAWING_LINE = "drawing_line";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - drawing_polygon）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_DRAWING_POLYGON = "drawing_polygon";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - stamping_udgroup）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_STAMPING_UDGROUP = "stamping_udgroup";

        /// <summary>
        /// View <-> Document 間通信用可変値（Sheet Size Mode - stamping_zone）
        /// </summary>
        public const string VIEW_DOC_VAL_SHEET_MODE_STAMPING_ZONE = "stamping_zone";

        /// <summary>
        /// View <-> Document 間通信用可変値（meesage_type - qestion）
        /// </summary>
        public const string VIEW_DOC_VAL_MESSAGE_TYPE_QUESTION = "question";

        /// <summary>
        /// View <-> Document 間通信用可変値（meesage_type - information）
        /// </summary>
        public const string VIEW_DOC_VAL_MESSAGE_TYPE_INFOMATION = "information";

        /// <summary>
        /// View <-> Document 間通信用可変値（meesage_type - warning）
        /// </summary>
        public const string VIEW_DOC_VAL_MESSAGE_TYPE_WARNING = "warning";

        /// <summary>
        /// View <-> Document 間通信用可変値（meesage_type - error）
        /// </summary>
        public const string VIEW_DOC_VAL_MESSAGE_TYPE_ERROR = "error";

        /// <summary>
        /// 発信パラメータ用値（memory_uses - copy）
        /// </summary>
        public const string VIEW_DOC_VAL_MEMORY_USES_COPY = "copy";

        /// <summary>
        /// View <-> Document 間通信用可変値（外部機器のメーカー）
        /// </summary>
        public const string VIEW_DOC_VAL_VIEW_DOC_VAL_EXTERNAL_DEVICES_MANIFACTUER_RALLERIA = "Ralleria";

        /// <summary>
        /// View <-> Document 間通信用可変値（外部機器の種別 - Speakers）
        /// </summary>
        public const string VIEW_DOC_VAL_EXTERNAL_DEVICES_SPEAKERS = "Speakers";

        /// <summary>
        /// View <-> Document 間通信用可変値（外部機器の設定モード - Add）
        /// </summary>
        public const string VIEW_DOC_VAL_EXTERNAL_DEVICES_SETTING_MODE_ADD = "Add";

        /// <summary>
        /// ダイアログでの機能制御（ドキュメントでサポートする機能）
        /// </summary>
        public enum VIEW_DOC_VAL_FUNC_ENABLE_FLAGS : int
        {
            /// <summary>
            /// Each flag is a separate bit, so they are combined with OR and tested with AND. For
            /// example, UNDO | COPY = 1 | 8 = 9. NONE (0) means no function is supported. The
            /// highest flag here, UNPACK_GROUP, is 1 &lt;&lt; 12 = 4096. A new flag needs the next
            /// unused bit.
            /// </summary>
            NONE = 0,
            UNDO = 1 << 0,
            REDO = 1 << 1,
            CUT = 1 << 2,
            COPY = 1 << 3,
            PASTE = 1 << 4,
            PASTE_PRMS = 1 << 5,
            PASTE_TO_GROUP = 1 << 6,
            DELETE = 1 << 7,
            DUPLICATE = 1 << 8,
            LOCATION_ALIGN = 1 << 9,
            SIZE_ALIGN = 1 << 10,
            CREATE_GROUP = 1 << 11,
            UNPACK_GROUP = 1 << 12,
        }

        /// <summary>
        /// ダイアログでの選択状態
        /// </summary>
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_ALL = "All";
        /// <summary>
        /// These are the values for the select_type key, one per category of sheet item. "All"
        /// covers every category.
        /// </summary>
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_DEVICES = "Devices";
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_ZONES = "Zones";
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_COMPONENTS = "Components";
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_WIRES = "Wires";
        public const string MAIN_APPLICATION_VAL_SELECT_ALL_TYPE_GRAPHICS = "Graphics";

        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// ダイアログ用パラメータ
        /// 
        ///////////////////////////////////////////////////////////////////////////////////

        public enum MAIN_APPLICATION_VAL_UNITID_ASSIGN
        {
            /// <summary>
            /// No values are given explicitly, so they follow declaration order: PROJECT = 0, MODEL
            /// = 1, NUM = 2. Reordering or inserting members changes the number of every member
            /// that follows.
            /// </summary>
            PROJECT,
            MODEL,
            NUM,
        }
        /// <summary>
        /// View <-> Document 間通信用可変値（External Devices type - Unknown）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_EXTDEVICE_TYPE_UNKNOWN = "Unknown";
        /// <summary>
        /// View <-> Document 間通信用可変値（External Devices type - Speaker）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_EXTDEVICE_TYPE_SPEAKER = "Speaker";
        /// <summary>
        /// View <-> Document 間通信用可変値（Device status - lost）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_DEVICE_STATUS_LOST = "lost";
        /// <summary>
        /// View <-> Document 間通信用可変値（Device status - offline）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_DEVICE_STATUS_OFFLINE = "offline";
        /// <summary>
        /// View <-> Document 間通信用可変値（Device status - online）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_DEVICE_STATUS_ONLINE = "online";

        /// <summary>
        /// View <-> Document 間通信用可変値（Tuning ZoneのRange - なし）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_TUNING_ZONE_RANGE_NONE = "";
        /// <summary>
        /// View <-> Document 間通信用可変値（Tuning ZoneのRange - model）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_TUNING_ZONE_RANGE_MODEL = "model";
        /// <summary>
        /// View <-> Document 間通信用可変値（Tuning ZoneのRange - series）
        /// </summary>
        public const string MAIN_APPLICATION_VAL_TUNING_ZONE_RANGE_SERIES = "series";

    }
    /// <summary>
    /// These are the result codes for a request. Every error has bit 31 set (0x80000000 and up),
    /// and success and in-progress codes do not. A check of that bit therefore separates any
    /// failure from SUCCESS or EXCUTING.
    /// </summary>
    static class CommandResult
    {
        ///////////////////////////////////////////////////////////////////////////////////
        /// 
        /// 発信リクエストのrecv_cmd_resultコードに設定する定数
        /// 
        ///////////////////////////////////////////////////////////////////////////////////
        public const uint MAIN_APPLICATION_REQ_RESULT_SUCCESS = 0x00000000;   // 処理実行成功
        /// <summary>
        /// A nonzero value that is not a failure: the request is still running, so it must not be
        /// treated as either success or error.
        /// </summary>
        public const uint MAIN_APPLICATION_REQ_RESULT_EXCUTING = 0x00000001;  // 処理実行中
        /// <summary>
        /// Has the same value as ERR_FATAL, so a receiver cannot tell the two apart by value alone.
        /// </summary>
        public const uint MAIN_APPLICATION_REQ_RESULT_FAILED = 0x80000000;    // 処理実行失敗
        public const uint MAIN_APPLICATION_ERR_FATAL = 0x80000000;            // 致命的なエラー
        /// <summary>
        /// The specific error codes below count upward from 0x80000001. A new code should take the
        /// next unused value after 0x8000000B.
        /// </summary>
        public const uint MAIN_APPLICATION_ERR_UNKNOWN_COMMAND = 0x80000001;  // 未知のコマンド
        public const uint MAIN_APPLICATION_ERR_NOT_FOUND = 0x80000002;        // 通信先未起動
        public const uint MAIN_APPLICATION_ERR_OUT_OF_RANGE = 0x80000003;     // 有効範囲外
        public const uint MAIN_APPLICATION_ERR_ABORTED = 0x80000004;          // 実行中にキャンセルした
        public const uint MAIN_APPLICATION_ERR_TIME_OUT = 0x80000005;         // タイムアウト
        public const uint MAIN_APPLICATION_ERR_NOT_COMPATIBLE = 0x80000006;   // 互換性のないファイル
        public const uint MAIN_APPLICATION_ERR_FILE_SYSTEM = 0x80000007;      // ファイルシステムエラー
        public const uint MAIN_APPLICATION_ERR_PERMISSION = 0x80000008;       // アクセス権限なし
        public const uint MAIN_APPLICATION_ERR_CONNECT_OVER = 0x80000009;     // 接続数制限を超えた
        public const uint MAIN_APPLICATION_ERR_EMERGENCY = 0x8000000A;        // アプリケーション状態が不正
        public const uint MAIN_APPLICATION_ERR_DANTE_LOCKED = 0x8000000B;     // Dante機器ロック済み
    }
}
