using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Designer.Core
{
    public class SFSDef
    {
        #region [enum]
        /// <summary>
        /// Flags: direction bits are in the low byte and the mode bits are in 0x0100 to 0x0400, so
        /// each type combines one direction with one mode.
        /// </summary>
        [Flags]
        public enum SFS_TYPE
        {
            UNKNOWN     = 0,
            DOWNSTREAM  = 0x0001,
            UPSTREAM    = 0x0002,
            SIMPLE      = 0x0100,
            DETAILED    = 0x0200,
            LABELING    = 0x0400,
        }

        public enum SFS_MODE
        {
            MODE_OFF,
            MODE_ON,
            REFRESH_DATA
        }

        public enum SFS_PORT_TYPE
        {
            IN,
            OUT
        }

        public enum SFS_LBL_DIRECTION
        {
            UNKNOWN,
            DOWN,
            UP
        }
        public enum SFS_LBL_USE
        {
            UNKNOWN,
            IN,
            OUT
        }

        /// <summary>
        /// Port label use of an I/O block port (a channel's SfsLblUse): INPUT takes the name of
        /// its left-side counterpart, OUTPUT that of its right-side one.
        /// </summary>
        public enum SFS_PORT_IO_TYPE
        {
            INPUT = 0x01,
            OUTPUT = 0x02,
        }

        /// <summary>
        /// Sides a port label may be handed to (a channel's SfsLblDirection bits); both bits
        /// together allow both ways.
        /// </summary>
        [Flags]
        public enum SFS_PORT_USE_FLAG
        {
            LEFT_OK = 0x01,
            RIGHT_OK = 0x02,
        }

        /// <summary>
        /// Port label direction bits tested on a channel's SfsLblDirection: DOWN hands the label
        /// downstream (to the right), UP upstream (to the left).
        /// </summary>
        [Flags]
        public enum SFS_PORT_SHOW_NAME_MODE
        {
            DOWN = 0x01,
            UP = 0x02,
        }

        /// <summary>
        /// Default port label use of an I/O block port without channel data: a left port uses
        /// its own (left) name, a right port its own (right) name.
        /// </summary>
        public enum DB_SFS_PORT_USE_FLAG
        {
            LEFT_OK = 0x01,
            RIGHT_OK = 0x02,
        }

        /// <summary>
        /// Flow of a port label simulation: TO_EXPORT runs downstream, FROM_EXPORT upstream (the
        /// same bits as SFS_TYPE.DOWNSTREAM / UPSTREAM).
        /// </summary>
        public enum SFS_DIRECTION : ushort
        {
            TO_EXPORT = 0x0001,
            FROM_EXPORT = 0x0002,
        }

        /// <summary>
        /// The low bits are single flags that may be combined. The compound codes put the mode in
        /// the top digit (1 simple, 2 detailed, 3 labeling), then the direction (0x100 down, 0x200
        /// up), then 0x10. For example, UP_DETAILED is 0x20210.
        /// </summary>
        [Flags]
        /// <summary>
        /// エラー（復帰）コード
        /// </summary>
        public enum SFS_ERR_CODE
        {
            NONE                = 0, 
            CAST_TYPE           = 0x0001, 
            TYPE_NONE           = 0x0002, 
            CAST_PATH           = 0x0004, 
            CAST_START          = 0x0008, 
            WRITE_DATA          = 0x0020, 
            DOWN_SIMPLE         = 0x10110, 
            UP_SIMPLE           = 0x10210, 
            DOWN_DETAILED       = 0x20110, 
            UP_DETAILED         = 0x20210,
            DOWN_LABELING       = 0x30110, 
            UP_LABELING         = 0x30210
        }
        #endregion
        #region [Const]
        /// <summary>
        /// File written for the flow simulation. The REPLY constants below are tag and attribute
        /// names in the result XML and must match it exactly.
        /// </summary>
        public const string SOUND_FLOW_WRITE_FILE_NAME = "simulate.xml";

        /// <summary>
        /// SFS Result Xml
        /// リンクタグ
        /// </summary>
        public const string REPLY_XML_TAG_LINK = "Link";

        /// <summary>
        /// SFS Result Xml
        /// ポートタグ
        /// </summary>
        public const string REPLY_XML_TAG_PORT = "Port";

        /// <summary>
        /// SFS Result Xml
        /// リンク起点CPT
        /// </summary>
        public const string REPLY_XML_ATTR_FROM_UID = "fromCptUid";

        /// <summary>
        /// SFS Result Xml
        /// リンク起点チャンネルNo
        /// </summary>
        public const string REPLY_XML_ATTR_FROM_NO = "fromChNo";

        /// <summary>
        /// SFS Result Xml
        /// リンク終点CPT
        /// </summary>
        public const string REPLY_XML_ATTR_TO_UID = "toCptUid";

        /// <summary>
        /// SFS Result Xml
        /// リンク終点チャンネルNo
        /// </summary>
        public const string REPLY_XML_ATTR_TO_NO = "toChNo";

        /// <summary>
        /// SFS Result Xml
        /// リンクループフラグ
        /// </summary>
        public const string REPLY_XML_ATTR_LOOP_FLG = "loopFlg";

        /// <summary>
        /// SFS Result Xml
        /// 値
        /// </summary>
        public const string REPLY_XML_ATTR_VAL = "value";

        /// <summary>
        /// SFS Result Xml
        /// CPT
        /// </summary>
        public const string REPLY_XML_ATTR_UID = "cptUid";

        /// <summary>
        /// SFS Result Xml
        /// Port No
        /// </summary>
        public const string REPLY_XML_ATTR_NO = "chNo";

        /// <summary>
        /// SFS Result Xml
        /// CPTラベル
        /// </summary>
        public const string REPLY_XML_ATTR_LABEL = "label";

        /// <summary>
        /// SFS Result Xml
        /// ポート情報
        /// </summary>
        public const string REPLY_XML_ATTR_CH_TYPE = "chType";
        #endregion
    }
}
