using Designer.Common;

namespace Designer
{
	/// <summary>
	/// VDCMDクラスはVirtualDeviceとのコマンドを定義するクラスです
	/// </summary>
	public static class VDCMD
	{
		#region "Global"

		/// <summary>発話</summary>
        public const string IDENTIFY = "set_identify";

		/// <summary>発話(チャンネル指定)</summary>
        public const string CH_IDENTIFY = "set_ch_identify";


		/// <summary>発話の通知</summary>
		public const string NTF_IDENTIFY = "identify";

		/// <summary>機器ミュート設定</summary>
		public const string SET_MUTE = "set_dev_mute";

        /// <summary>機器ミュートの取得</summary>
        public const string GET_MUTE = "get_dev_mute";

		/// <summary>機器ミュートの通知</summary>
		public const string NTF_MUTE = "dev_mute";

        /// <summary>ライセンスの変更</summary>
        public const string NTF_LICENCE = "licence_changed";
        #endregion

        #region "Component"

        /// <summary>区画情報の追加</summary>
        public const string ADD_CPT_INFO = "add_cpt_info";

		/// <summary>区画情報の削除</summary>
		public const string DEL_CPT_INFO = "del_cpt_info";

		/// <summary>区画情報の変更</summary>
		public const string SET_CPT_CHANGE = "set_cpt_change";

		/// <summary>区画コネクトの追加</summary>
		public const string ADD_CPT_CONNECT = "add_cpt_connect";

		/// <summary>区画コネクトの削除</summary>
		public const string DEL_CPT_CONNECT = "del_cpt_connect";
		#endregion

		#region "Card"

		/// <summary>機器情報の追加（装置モデルデータ）</summary>
		public const string ADD_CARD_INFO = "add_card_info";

        /// <summary>機器情報の削除</summary>
        public const string DEL_CARD_INFO = "del_card_info";

        /// <summary>コンポーネントからカードデータを取得する</summary>
        public const string GET_CARD_INFO = "get_card_info";
        #endregion

        #region "Licence"

        /// <summary>コンポーネントからライセンス情報を取得する</summary>
        public const string GETDATA_LICENSE_STATUS_CPT = "getData_cpt_licence";
        #endregion

        #region "Parameter"

		/// <summary>ローカルパラメータ値を取得（単体取得）</summary>
        public const string GET_PRM_VAL = "get_prm_val";

		/// <summary>ローカルパラメータ値を更新（単体更新）</summary>
        public const string SET_PRM_VAL = "set_prm_val";

        /// <summary>ローカルパラメータ値を取得（非正規化・複数取得）</summary>
        public const string GETDATA_PRM_VAL = "getData_prm_val";

        /// <summary>ローカルパラメータ情報を取得（追加情報付き単体取得）</summary>
        public const string GETDATA_PRM_INFO = "getData_prm_info";

        /// <summary>ローカルパラメータ値を更新（非正規化・複数更新）</summary>
        public const string SETDATA_PRM_VAL = "setData_prm_val";

        /// <summary>正規化値から値を取得</summary>
        public const string GETDATA_PRM_FROM_NORMALIZED_VAL = "getData_prm_from_normalized_val";

        /// <summary>値から正規化値を取得</summary>
        public const string SETDATA_PRM_TO_NORMALIZED_VAL = "setData_prm_to_normalized_val";

		/// <summary>パラメータ値の通知</summary>
		public const string NTF_PRM_VAL = "prm_val";
		#endregion

		#region "Peak Hold"

		/// <summary>Peak Hold 状態の取得</summary>
		public const string GET_PEAK_HOLD = "get_peak_hold";

        /// <summary>Peak Hold 状態の更新</summary>
        public const string SET_PEAK_HOLD = "set_peak_hold";

        /// <summary>Peak Hold 指定の削除</summary>
        public const string DEL_PEAK_HOLD = "del_peak_hold";
		#endregion

        #region "ParamSet"

        /// <summary>パラメータセットデータの取得</summary>
        public const string GETDATA_PARAMSET = "getData_prmset";

		/// <summary>スナップショット情報の取得</summary>
		public const string GETDATA_SNAPSHOT_INFO = "getData_snapshot_info";

        /// <summary>指定したパラメータセットの追加</summary>
        public const string ADD_PARAMSET = "add_prmset";

		/// <summary>指定したパラメータセットの削除</summary>
		public const string DEL_PARAMSET = "del_prmset";

        /// <summary>パラメータセット情報を設定する</summary>
        public const string SET_PARAMSET = "set_prmset";

		/// <summary>指定したインデックスおよび指定したプリセットＩＤにパラメータセットを複製する</summary>
		public const string ADD_PARAMSET_DUPLICATE = "add_prmset_duplicate";

        /// <summary>指定したインデックスおよび指定したプリセットＩＤにパラメータセットを指定する</summary>
        public const string ADD_PARAMSET_ASSIGN = "add_prmset_assign";

		/// <summary>スナップショットの情報を設定する</summary>
		public const string SET_SNAPSHOT_INFO = "set_snapshot_info";

		/// <summary>パラメータの内容をスナップショットに保存する</summary>
		public const string SET_SNAPSHOT_STORE = "set_snapshot_store";

		/// <summary>指定したインデックスのスナップショットをクリアする</summary>
		public const string DEL_SNAPSHOT_CLEAR = "del_snapshot_clear";
        #endregion

        #region "Device-DCP-Request-Msg"

        /// <summary>機器コントロールパネル設定を取得する</summary>
        public const string GETDATA_DCP_CONFIG = "getData_dcp_config";

        /// <summary>機器コントロールパネル設定を設定する</summary>
        public const string SETDATA_DCP_CONFIG = "setData_dcp_config";

        /// <summary>機器コントロールパネルを発話する</summary>
        public const string SET_DCP_IDENTIFY = "set_dcp_identify";

        /// <summary>機器コントロールパネル設定を取得する(改修後)</summary>
        public const string GETDATA_DCP_RCONFIG = "getData_dcp_real_config";

		/// <summary>機器コントロールパネル設定を取得する(改修後)の通知</summary>
		public const string NTF_DCP_RCONFIG = "dcp_real_config";
		#endregion

		#region "Trace-Signal-Path"

		/// <summary>循回トレース要求</summary>
		public const string SET_TRACE_SIGNAL_PATH = "set_trace_signal_path";

        /// <summary>循環トレース通知</summary>
		public const string NTF_TRACE_SIGNAL_PATH = "trace_signal_path";
		#endregion

		#region "機器変化通知"
		/// <summary>機器変化通知</summary>
		public const string NTF_SYNCHRONIZE = "sync_device";
        #endregion

        #region "周辺機器情報を取得する"
        /// <summary>周辺機器情報を取得する</summary>
        public const string GETDATA_PERIPHERAL = "getData_peripheral";
        #endregion
    }

	/// <summary>
	/// VDKEYクラスはVirtualDeviceとのデータキーを定義するクラスです
	/// </summary>
	public static class VDKEY
	{
		#region "Global"

		/// <summary>機器ユニークID</summary>
		public const string DEVICE_GUID = "deviceGUID";

		/// <summary>UnitID</summary>
		public const string DEVICE_ID = "deviceID";

		/// <summary>機器状態</summary>
		public const string DEVICE_STATUS = "deviceStatus";

        /// <summary>型番</summary>
        public const string MODEL_NAME = "modelName";

        /// <summary>スロットID</summary>
        public const string SLOT_ID = "slotID";

        /// <summary>チャンネル</summary>
        public const string CH = "ch";
        #endregion

        #region "Parameter"

        /// <summary>パラメータ、ローカルパラメータのアドレス</summary>
        public const string PRM_ADDR = "prmAddr";

        /// <summary>物理値</summary>
        public const string PRM_VALUE = "prmValue";

        /// <summary>データ種別</summary>
        public const string PRM_TYPE = "prmType";

		/// <summary>単位付き文字列</summary>
		public const string PRM_STR = "prmStr";

		/// <summary>初期値</summary>
		public const string PRM_DEF = "prmDef";

		/// <summary>最小値</summary>
		public const string PRM_MIN = "prmMin";

		/// <summary>最大値</summary>
		public const string PRM_MAX = "prmMax";

		/// <summary>標準ステップ量</summary>
		public const string PRM_SCALE = "prmScale";

		/// <summary>単位文字列</summary>
		public const string PRM_UNIT = "prmUnit";

		/// <summary>付加情報</summary>
		public const string PRM_KIND = "prmKind";
        #endregion

        #region "Component"

        /// <summary>区画名</summary>
        public const string CPT_NAME = "cptName";

        /// <summary>接続先区画ID(PLINK)</summary>
        public const string TO_CPT_ADDR = "to_cpt";

        /// <summary>接続先の区画ポートＩＤ</summary>
        public const string TO_CPT_ID = "to_cpt_id";

        /// <summary>接続先ポート名</summary>
        public const string TO_CPT_PORT = "to_cpt_port";

        /// <summary>接続元区画ID(PLINK)</summary>
        public const string FROM_CPT_ADDR = "from_cpt";

        /// <summary>接続元の区画ポートＩＤ</summary>
        public const string FROM_CPT_ID = "from_cpt_id";

        /// <summary>接続元ポート名</summary>
        public const string FROM_CPT_PORT = "from_cpt_port";
        #endregion

        #region "Card"

        /// <summary>名称</summary>
        public const string CARD_NAME = "cardName";

		/// <summary>カードタイプ</summary>
		public const string TYPE = "type";
        #endregion

        #region "ParamSet Data"

        /// <summary>パラメータセットのタグ</summary>
        public const string PARAMSET_BUNDLE = "d:prmSetBundle";

		/// <summary>パラメータセットのユニークＩＤ</summary>
		public const string PARAMSET_ID = "prmSetID";
        #endregion

        #region "Snapshot"

        /// <summary>スナップショットインデックス</summary>
        public const string SNAPSHOT_INDEX = "snapshotIndex";
		#endregion

		#region "Common"

		/// <summary>名称</summary>
		public const string LABEL = "label";

        /// <summary>アサイン種別</summary>
        public const string ASSIGN_TYPE = "type";
        #endregion

        #region "Peak Hold"

        /// <summary>Peak Hold ON/OFF</summary>
        public const string PEAK_HOLD_ON = "on";
        #endregion

        #region "機器変化通知"

        /// <summary>コンポーネントのユニークID</summary>
        public const string CPT_ID = "cpt_id";

        /// <summary>機器のコンポーネントポート ID</summary>
        public const string CPT_PORT = "cpt_port";

        /// <summary>接続DIRECTION</summary>
        public const string DIRECTION = "direction";
        #endregion

        #region "接続ループ判定"

        /// <summary>ループ判定フラグ</summary>
        public const string LOOP = "loop";
        #endregion

        #region "マトリクス操作"

        /// <summary>ラジオボタン, チェックボックスの値</summary>
        public const string VALUE = "value";
        #endregion

        #region "リアルタイム監視"

        /// <summary>チェックボックスの値</summary>
        public const string SUBSCRIBE = "subscribe";
        #endregion

        #region "機器ミュート設定"

        /// <summary>ミュートON/OFF</summary>
        public const string MUTE = "mute";
        #endregion

        #region "機器ミュート設定"

        /// <summary>有効フラグ</summary>
        public const string VALID = "valid";

        /// <summary>ミュートグループ</summary>
        public const string MUTE_GROUP = "muteGroup";
        #endregion
    }


	/// <summary>
	/// 値を表現する定数
	/// </summary>
	public static class VDVAL
	{
		#region "全般"

		/// <summary>装置が持つ変数の属性：Temporary Bank(一時格納領域)をアクセスするパス名</summary>
		public const string CPT_RESOURCE_TYPE_TEMPORARY = "temporary";

		/// <summary>装置が持つ変数の属性：Compile Bank(コンパイルデータ格納領域)をアクセスするパス名</summary>
		public const string CPT_RESOURCE_TYPE_COMPILE = "compile";

		/// <summary>アサイン種別：デバイスアサイン</summary>
		public const string ASSIGN_TYPE_DEVICE = "device";

		/// <summary>アサイン種別：コンポーネントアサイン</summary>
		public const string ASSIGN_TYPE_COMPONENT = "component";

		/// <summary>アサイン種別：パラメータアサイン</summary>
		public const string ASSIGN_TYPE_PARAMETER = "parameter";
        #endregion

        #region "接続方向"

        /// <summary>接続方向をINに設定する</summary>
        public const string PORT_DIRECTION_IN = "in";

        /// <summary>接続方向をOUTに設定する</summary>
        public const string PORT_DIRECTION_OUT = "out";
        #endregion

        #region "リアルタイム監視チェック状態"

        /// <summary>チェック状態をオフに変更</summary>
        public const int SFS_NTF_SUBSCRIBE_OFF = 0;

        /// <summary>チェック状態をオンに変更</summary>
        public const int SFS_NTF_SUBSCRIBE_ON = 1;
        #endregion

        #region "機器変化通知"

        /// <summary>機器への同期</summary>
        public const string SYNC_DIR_TO_DEVICE = "toDevice";

        /// <summary>機器からの同期</summary>
        public const string SYNC_DIR_FROM_DEVICE = "fromDevice";
        #endregion

        /// <summary>テンポラリ機器状態</summary>
        public enum DEV_STATUS
		{
			/// <summary>Lost</summary>
			DEV_STATUS_LOST = 0,

			/// <summary>Offline</summary>
			DEV_STATUS_OFFLINE = 1,

			/// <summary>Online</summary>
			DEV_STATUS_ONLINE = 2,

			/// <summary>値の数</summary>
			DEV_STATUS_NUM = 3
		};

        /// <summary>SFS種別</summary>
        public enum SFS_TYPE
        {
            /// <summary>不正な指定</summary>
            UNKNOWN = 0,

            /// <summary>DOWNSTREAM</summary>
            DOWNSTREAM = 1,

            /// <summary>UPSTREAM</summary>
            UPSTREAM = 2,

            /// <summary>SIMPLE</summary>
            SIMPLE = 256,

            /// <summary>DETAILED</summary>
            DETAILED = 512,

            /// <summary>LABELING</summary>
            LABELING = 1024,
        }
    }
}
