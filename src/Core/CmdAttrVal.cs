using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Designer.Core
{
    public class CmdAttrVal
    {
        #region [Enum]

        /// <summary>
        /// 保存オプション
        /// </summary>     
        public enum SAVE_OPTION : int
        {
            /// <summary>
            /// Zero means no option; real options start at 1, and SAVE_OPTION_NUM counts the
            /// entries after it rather than naming an option.
            /// </summary>
            SAVE_OPTION_NONE = 0,
            SAVE_OPTION_PJ_STYLE = 1,
            SAVE_OPTION_CUR_STYLE,
            SAVE_OPTION_NUM,
        }

        /// <summary>
        /// 結果フラグの意味
        /// </summary>
        public enum RESULT_COMPILE_FLAG : int
        {
            /// <summary>
            /// Zero is success and each later member is a distinct failure or abort;
            /// NUM_OF_RESULT_COMPILE_FLAG is a count, not a result.
            /// </summary>
            RESULT_COMPILE_FLAG_SUCCESS = 0,
            RESULT_COMPILE_FLAG_ERROR_CONVERT,
            RESULT_COMPILE_FLAG_ERROR_COMPILE,
            RESULT_COMPILE_FLAG_ERROR_EXCEPTION,
            RESULT_COMPILE_FLAG_ABORTED,
            NUM_OF_RESULT_COMPILE_FLAG
        }

        /// <summary>
        /// 同期オプション
        /// </summary>
        public enum SYNC_OPTION : int
        {
            /// <summary>
            /// Explicit values 0 to 2 keep the numbers fixed; SYNC_OPTION_NUM equals the number of
            /// real options.
            /// </summary>
            SYNC_OPTION_ONLINE_TO_DEVICE=0, //オンラインで機器へ送信
            SYNC_OPTION_ONLINE_FROM_DEVICE=1, //オンラインで機器から読込み
            SYNC_OPTION_OFFLINE=2, //オフラインで登録済み機器に基づく
            SYNC_OPTION_NUM=3,
        }

        /// <summary>
        /// チャンネル方向タイプ
        /// </summary>
        public enum CHANNEL_DIRECTION_TYPE : int
        {
            /// <summary>
            /// INPUT and OUTPUT are 0 and 1 so they can index two-element arrays; NUM is the array
            /// length.
            /// </summary>
            CHANNEL_DIRECTION_TYPE_INPUT   = 0, //入力
            CHANNEL_DIRECTION_TYPE_OUTPUT  = 1, //出力
            CHANNEL_DIRECTION_TYPE_NUM     = 2, //NUM
        }



        /// <summary>
        /// パラメータ割り当てグループタイプ
        /// </summary>
        public enum PRM_GROUP_COPY_TYPE : int
        {
            PRM_GROUP_COPY_ALL  = 0, //全
            PRM_GROUP_COPY_ITEM = 1, //アイテム＋盤面表示
            PRM_GROUP_COPY_SS   = 2, //SS
        }

        /// <summary>
        /// リンクマスターアクション
        /// </summary>
        public enum LINK_MASTER_ACTION : int
        {
            CLOSE_LINK_MASTER       = 0, //クローズ
            SHOW_LINK_MASTER        = 1, //表示
        }

        /// <summary>
        /// 割り当て先
        /// </summary>
        [Flags]
        public enum PRM_ASSIGN : int
        {
            /// <summary>
            /// Bit flags that may be combined. Device targets use the low bits and group targets
            /// start at bit 16, so both kinds can share one int. Tests must mask, as in (Assign
            /// &amp; flag) == flag, because a parameter can carry several bits.
            /// </summary>
            PRM_ASSIGN_NONE = 0,
            PRM_ASSIGN_GPI = 0x1,
            PRM_ASSIGN_DCP = 0x2,
            PRM_ASSIGN_WDCP = 0x4,
            PRM_ASSIGN_REMOTE_SETUP = 0x8,
            PRM_ASSIGN_PRM_GROUP = 0x10000,
            PRM_ASSIGN_LINK_GROUP = 0x20000,
        }

        /// <summary>
        ///  MAPI LINK Mode.
        /// </summary>
        public enum MAPI_LINK_MODE : int
        {
            /// <summary>
            /// EQUAL is 0 and RELATIVE follows implicitly as 1.
            /// </summary>
            MAPI_LINK_MODE_EQUAL  = 0, //絶対値リンク
            MAPI_LINK_MODE_RELATIVE,   //相対値リンク
        }

        /// <summary>
        /// MAPI LINK TYPE
        /// </summary>
        public enum MAPI_LINK_TYPE : int
        {
            /// <summary>
            /// Values run 0 to 5 in declaration order. PVCDef.LINK_TYPE_MAP has one text entry per
            /// member, so a new member also needs a map entry, or it is exported with an empty link
            /// type.
            /// </summary>
            MAPI_LINK_TYPE_UNDEFINED = 0,
            MAPI_LINK_TYPE_ONOFF,
            MAPI_LINK_TYPE_FADER_0DB,
            MAPI_LINK_TYPE_FADER_10DB,
            MAPI_LINK_TYPE_LEVEL_HA,
            MAPI_LINK_TYPE_LEVEL_GAIN,
        }

        /// <summary>
        /// CPT Editor action.
        /// </summary>
        public enum CPT_ACTION_OPERATION : int
        {
            /// <summary>
            /// Same values as CPT_EDITOR_ACTION: zero closes the component editor.
            /// </summary>
            CLOSE = 0,
        }

        /// <summary>
        /// Port label use / direction values of a user block port (a channel's SfsLblUse and
        /// SfsLblDirection): IN and OUT name the side whose label the port uses, DOWN and UP are
        /// the direction bits (both together allow both ways).
        /// </summary>
        public enum SFSLBLPARAM : int
        {
            DOWN = 0x01,
            UP = 0x02,
            IN = 0x01,
            OUT = 0x02,
        }

        /// <summary>
        /// Sound flow command kinds of a user block.
        /// </summary>
        public enum CMD_KIND_SOUNDFLOW : ushort
        {
            SETPORTLABEL = 0x0010,
        }

        /// <summary>
        /// Protect parameter type of a component address ("512/No") sent with a protect request;
        /// same value as PRMGORUP_TYPE_CPT.
        /// </summary>
        public enum PROTPARM_TYPE : int
        {
            PARAM_GROUP = 3,
        }

        /// <summary>
        /// CPT Editor action.
        /// </summary>
        public enum CPT_EDITOR_ACTION : int
        {
            /// <summary>
            /// Zero closes, 1 shows and 2 hides; hiding is a separate action from closing.
            /// </summary>
            CLOSE_EDITOR = 0, //クローズ
            SHOW_EDITOR = 1,  //表示
            HIDE_EDITOR = 2,  //非表示
        }

        #endregion

        #region [Const]
        /// <summary>
        /// Sender name placed in outgoing messages.
        /// </summary>
        public const string SENDER = "Designer";

        /// <summary>
        /// Device state keys are compared as exact strings, so spelling and case must match.
        /// </summary>
        public const string DEV_STATE_LOST = "state_Lost";
        public const string DEV_STATE_OFFLINE = "state_Offline";
        public const string DEV_STATE_ONLINE = "state_Online";

        /// <summary>
        /// パラメータCombineグループ　オプション固定登録なし
        /// </summary>
        public const uint PRMGROUP_OPTION_NONE = 0; 

        /// <summary>
        /// パラメータCombineグループ　オプション固定登録"デフォルト"
        /// </summary>
        public const uint PRMGROUP_OPTION_DEFAULT = 1;

        /// <summary>
        /// パラメータCombineグループ　オプション固定登録"プロテクト"
        /// 削除不可
        /// </summary>
        public const uint PRMGROUP_OPTION_PROTECT = 0x100;

        /// <summary>
        /// パラメータCombineグループ　アイテム挿入・削除・移動禁止
        /// </summary>       
        public const uint PRMGROUP_OPTION_ITEM_PROTECT = 0x200;

        /// <summary>
        /// Group type codes; zero means no type. The PRMGORUP spelling is part of the member names,
        /// so it stays when they are referenced.
        /// </summary>
        public const int PRMGROUP_TYPE_NONE = 0;
        public const int PRMGORUP_TYPE_ALL = 1;
        public const int PRMGORUP_TYPE_CFG = 2;
        public const int PRMGORUP_TYPE_CPT = 3;
        public const int PRMGORUP_TYPE_PRM = 4;
        public const int PRMGORUP_TYPE_LINK = 5;

        /// <summary>
        /// シーケンス処理結果フラグが成功
        /// </summary>
        public const uint SEQ_RESULT_FLAG_SUCCEEDED = 0u;

        /// <summary>
        /// シーケンス処理結果フラグが実行中
        /// </summary>
        public const uint SEQ_RESULT_FLAG_EXCUTEING = 1u;

        /// <summary>
        /// シーケンス処理結果フラグが失敗(ビット31が1)
        /// </summary>
        public const uint SEQ_RESULT_FLAG_FAILED = 0x80000000;

        /// <summary>
        /// シーケンス処理結果フラグが中止(ビット31|1)
        /// </summary>        
        public const uint SEQ_RESULT_FLAG_ABORTED = 0x80000001;

        /// <summary>
        /// Dialog titles shown to the user.
        /// </summary>
        public const string DLGTITLE_SETUP_SNAPSHOT_GROUP = "Snapshot Group";
        public const string DLGTITLE_SETUP_REMOTE_SETUP = "Remote Control Setup List";
        public const string DLGTITLE_SETUP_GPI = "GPI";
        public const string DLGTITLE_SETUP_DCP = "Digital Control Panel";
        public const string DLGTITLE_SETUP_WDCP = "Wireless DCP";
        public const string DLGTITLE_SETUP_PRESET = "Preset";
        public const string DLGTITLE_SETUP_MCP1 = "MCP1";

        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプ未定義値
        /// </summary>
        public const int RMTCTRL_TYPE_NO_ASSIGN = 0;
        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプパラメータ
        /// </summary>
        public const int RMTCTRL_TYPE_PARAM = 1;
        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプメータ
        /// </summary>
        public const int RMTCTRL_TYPE_METER = 2;
        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプシーン
        /// </summary>
        public const int RMTCTRL_TYPE_SS = 3;
        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプシーングループ
        /// </summary>
        public const int RMTCTRL_TYPE_SS_GROUP = 4;
        /// <summary>
        /// リモートコントロールアサインテーブルメタタイプ汎用リンクマスター
        /// </summary>
        public const int RMTCTRL_TYPE_LMASTER = 5;

        /// <summary>
        /// リモートコントロールアサインテーブル割当て空き探索方法：最小値
        /// </summary>
        public const int RMTCTRL_VACANT_SMALLEST = 0;
        /// <summary>
        /// リモートコントロールアサインテーブル割当て空き探索方法： ラスト
        /// </summary>
        public const int RMTCTRL_VACANT_LAST = 1;
        /// <summary>
        /// リモートコントロールアサインテーブル割当て空き探索方法： Solmevan
        /// </summary>
        public const int RMTCTRL_VACANT_SOLMEVAN = 2;
        /// <summary>
        /// リモートコントロールアサインテーブル割当て空き探索方法： Solmevanダイレクト
        /// </summary>
        public const int RMTCTRL_VACANT_SOLMEVAN_DRCT = 3;
        /// <summary>
        /// リモートコントロールアサインテーブル割当て空き探索方法：ダイアログ
        /// </summary>
        public const int RMTCTRL_VACANT_DLG_OPEN = 4;

        /// <summary>
        /// リモートコントロールアサインテーブル割当て選択タイプ： 単体
        /// </summary>
        public const int RMTCTRL_SELECT_SINGLE = 0;
        /// <summary>
        /// リモートコントロールアサインテーブル割当て選択タイプ： 複数
        /// </summary>
        public const int RMTCTRL_SELECT_MULTI = 1;
        #endregion
        #region[Cpt Specific No]
        public const string CARD_MY4_AEC = "MY4-AEC";
        #endregion
        #region [リビュラブス]
        /// <summary>
        /// Maps a component GUID to its fixed start position. The positions step by 8 (1000, 1008,
        /// ... 1040), so each component gets a block of 8 slots. Keys are brace-form GUID strings
        /// and are matched as exact text.
        /// </summary>
        public static readonly Dictionary<string, int> CPTGUID2POSITION_SOLMEVAN =
            new Dictionary<string, int>()
            {
                {"{07E35641-3E91-4AC2-B626-D46F5B5E513F}", 1000},
                {"{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}", 1008},
                {"{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}", 1016},
                {"{654577E7-5691-44F5-8C59-EB57484770FD}", 1024},
                {"{EA0BD058-B0CB-4196-8056-0C0B63741CC2}", 1032},
                {"{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}", 1040}
            };
        #endregion
    }
}
