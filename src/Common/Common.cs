using System;
using System.Runtime.InteropServices;

namespace Designer.Common
{
    /// <summary>
    /// 装置モデルデータ用定数
    /// </summary>
    public static class CardDesc
	{
		#region "定数定義"

		/// <summary>装置モデルデータ要素：Model</summary>
		public const string TAG_MODEL = "Model";

		/// <summary>装置モデルデータ要素：Input</summary>
		public const string TAG_INPUT = "Input";

		/// <summary>装置モデルデータ要素：Output</summary>
		public const string TAG_OUTPUT = "Output";

		/// <summary>装置モデルデータ要素：MessageID</summary>
		public const string TAG_MESSAGE_ID = "MessageID";
		#endregion
	}

	/// <summary>
	/// 機器モデルデータ用定数
	/// </summary>
	public static class DevDesc
	{
		#region "定数定義"

		/// <summary>機器モデルデータ要素：Series</summary>
		public const string TAG_SERIES = "Series";

		/// <summary>機器モデルデータ要素：UnitID</summary>
		public const string TAG_UNITID = "UnitID";

		/// <summary>機器モデルデータ要素：Config情報</summary>
		public const string TAG_CONFIG = "Config";

		/// <summary>機器モデルデータ要素：I/Oポート仕様</summary>
		public const string TAG_IO = "IO";

		/// <summary>機器モデルデータ要素：Dante仕様</summary>
		public const string TAG_DANTE = "Dante";

		/// <summary>機器モデルデータ要素：機能</summary>
		public const string TAG_FUNCTIONS = "Functions";

		/// <summary>機器モデルデータ要素：NET端子UnitID</summary>
		public const string TAG_NET_DEVICE_UNITID = "NetDeviceUnitID";

        /// <summary>機器モデルデータ要素：ゾーン仕様</summary>
        public const string TAG_ZONE = "Zone";

        /// <summary>機器モデルデータ要素：パラメータ貼り付け情報</summary>
        public const string TAG_PASTE_PARAMETERS = "PasteParameters";

        /// <summary>機器モデルデータ要素：Library</summary>
        public const string TAG_SP_LIBRARY = "SpeakerProcessorLibrary";

        /// <summary>機器モデルデータ要素：パラメータセット情報</summary>
        public const string TAG_PARAMETER_SETS = "ParameterSets";

        /// <summary>機器モデルデータ要素：機器ミュート</summary>
        public const string TAG_DEVICE_MUTE = "DeviceMute";

		/// <summary>機器モデルデータ要素：DCP</summary>
		public const string TAG_DCP = "DCP";

		/// <summary>機器モデルデータ要素：ADECIA</summary>
		public const string TAG_ADECIA = "ADECIA";

		/// <summary>Key:開始番号</summary>
		public const string ATTRKEY_START = "start";

		/// <summary>Key:終了番号</summary>
		public const string ATTRKEY_END = "end";

		/// <summary>Key:数</summary>
		public const string ATTRKEY_RANGE = "range";

        /// <summary>Key:チャンネル数</summary>
        public const string ATTRKEY_CH_NUM = "ch_num";

        /// <summary>Key:ラベル表示サイズの上限</summary>
        public const string ATTRKEY_LABEL_MAX_SIZE = "label_max_size";

        /// <summary>Key:区画ID最小値</summary>
        public const string ATTRKEY_ID_MIN = "id_min";

		/// <summary>Key:区画ID最大値</summary>
		public const string ATTRKEY_ID_MAX = "id_max";

		/// <summary>Key:種別</summary>
		public const string ATTRKEY_TYPE = "type";

		/// <summary>Value:シリーズ</summary>
		public const string ATTRVAL_SERIES = "series";

		/// <summary>Value:型番</summary>
		public const string ATTRVAL_MODEL = "model";

		/// <summary>Value:ADECIAタイプ 本体</summary>
		public const string ATTRVAL_ADECIA_TYPE_CORE = "core";

		/// <summary>Value:ADECIAタイプ 周辺機器</summary>
		public const string ATTRVAL_ADECIA_TYPE_PERIPHERAL = "peripheral";

		/// <summary>Value:ADECIAタイプ スピーカー</summary>
		public const string ATTRVAL_ADECIA_TYPE_SPEAKER = "speaker";

		/// <summary>挿入場所の方式：固定モード</summary>
		public const string TEXTVAL_FIXED = "Fixed";

        /// <summary>挿入場所の方式：自由モード</summary>
        public const string TEXTVAL_FREE = "Free";
        #endregion
    }

    /// <summary>
    /// アイコン構造体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
	public struct IconInfo
	{
		#region "メンバー変数定義"
		/// <summary>アイコンフラグ</summary>
		public Boolean fIcon;

		/// <summary>ポインタ座標</summary>
		public int xHotspot;

		/// <summary>ポインタ座標</summary>
		public int yHotspot;

		/// <summary>ビットマスク用ビットマップのハンドルを格納する変数</summary>
		public IntPtr hbmMask;

		/// <summary>ビットマップを格納する変数</summary>
		public IntPtr hbmColor;
        #endregion
    }
}
