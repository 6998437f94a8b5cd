/*
 * String constants for drag-and-drop data objects. DragCommand values name the action a drop
 * requests, and DragInfoKey names the entries that carry it, with DRAG_COMMAND holding the action
 * and DRAG_INFO holding its extra details.
 */
using Designer.Diagram;

namespace Designer
{
    /// <summary>
    /// ドラッグ＆ドロップのDataObjectで使用する定義
    /// </summary>
    static class DragCommand
    {
        // デバイスの追加（共通）
        public const string ADD_OBJECT = "drag_command_add_object";

        // デバイスの追加（ネットワーク）
        public const string ADD_NETWORK_DEVICE = "drag_command_add_network_device";

        // ゾーンの追加
        public const string ADD_TUNING_ZONE = "drag_command_add_tuning_zone";

        // ゾーンのチャンネルの追加
        public const string ADD_TUNING_ZONE_CHANNEL = "drag_command_add_tuning_zone_channel";
    }
    /// <summary>
    /// Device drops use DEVICE_UID, OBJECT_TYPE and UNIT_ID, while zone drops use TUNING_ZONE_TYPE,
    /// TUNING_ZONE_RANGE and CH; OBJECT_TYPE has the same string as CommandInfoKey's object_type
    /// keys.
    /// </summary>
    static class DragInfoKey
    {
        // VSTの情報
        public const string PROCESS_ID = "process_id";

        // ドラッグ＆ドロップのコマンド
        public const string DRAG_COMMAND = "drag_command";

        // ドラッグ＆ドロップのコマンドによる付加情報
        public const string DRAG_INFO = "drag_info";

        // デバイスの場合

        // デバイスのUIDを指定する場合
        public const string DEVICE_UID = "device_uid";
        // オブジェクトタイプ指定（機器、ゾーンなど）
        public const string OBJECT_TYPE = "object_type";
        // デバイスのメーカー固定のUnitIDの場合
        public const string UNIT_ID = "unit_id";

        // ゾーンの追加の場合
        // ゾーンのタイプ
        public const string TUNING_ZONE_TYPE = "tuning_zone_type";
        // ゾーンに追加可能な機器のレンジ
        public const string TUNING_ZONE_RANGE = "tuning_zone_range";
        // ゾーンに追加するアイテムのチャンネル
        public const string CH = "ch";

    }
}
