/*
 * Gathers fixed values shared by the diagram editor. These are hint and sub-hint codes, plus
 * limits and defaults for component numbers, link groups, view coordinates, object and block
 * sizes, border widths, segment steps and margins. The enum codes fall into numeric blocks whose
 * members count up from an explicit start, so a block's values depend on the order of its members.
 * The Point and Size limits are built from the int constants beside them, so changing an X, Y,
 * width or height constant moves the matching structure too. Point and Size are structs, so C#
 * can't declare them const, which is why they are static readonly.
 */
using System;
using Northwoods.Go;
using System.Drawing;


namespace Designer.Core
{
    /// <summary>
    /// Holds only constants, static read-only values and nested types, so every member is reached
    /// through the class name without an instance.
    /// </summary>
    public class DesignerDefVal
    {
        #region [Enum]
        /// <summary>
        /// 画面要素ヒント
        /// </summary>
        public enum DOC_HINT : int
        {
            /// <summary>
            /// Base for the hint codes. FORMCHANGE and CARDCHANGE add 1 and 2 to it, giving 10001
            /// and 10002, so changing this value moves them and the members chained after them.
            /// </summary>
            USER_HINT_START         = 10000,
            FORMCHANGE              = USER_HINT_START + 1,
            CARDCHANGE              = USER_HINT_START + 2,
            /// <summary>
            /// Chained from CARDCHANGE rather than from the base, which gives CMPADD 10003 and
            /// CMPDEL 10004. Both move if CARDCHANGE is renumbered.
            /// </summary>
            CMPADD                  = CARDCHANGE + 1,
            CMPDEL                  = CMPADD + 1,

            /// <summary>
            /// Starts a new block at 10500. VIEW_USERBLOCK_LOCK has no value of its own and takes
            /// the next one, 10501.
            /// </summary>
            VIEW_COLOR              = 10500,          
            VIEW_USERBLOCK_LOCK,
        }

        /// <summary>
        /// 画面要素サブヒント
        /// </summary>
        public enum DOC_SUBHINT : int
        {
            /// <summary>
            /// Sub-hints reuse numbers found in DOC_HINT (10000 here, and 10500 for IOBLOCK_LABEL
            /// and VIEW_COLOR). The types differ, but once cast to int the two sets of codes can't
            /// be told apart.
            /// </summary>
            USER_SUBHINT_START              = 10000,

            /// <summary>
            /// Node sub-hints are the base plus 1 to 10, i.e. 10001 to 10010, and
            /// NODE_TO_ENDSEGMENT_LENGTH_STEP follows at 10011.
            /// </summary>
            NODE_LABEL                      = USER_SUBHINT_START + 1,
            NODE_FONT                       = USER_SUBHINT_START + 2,
            NODE_TEXT_COLOR                 = USER_SUBHINT_START + 3,
            NODE_BACK_COLOR                 = USER_SUBHINT_START + 4,
            NODE_FORE_COLOR                 = USER_SUBHINT_START + 5,
            NODE_BORDER_COLOR               = USER_SUBHINT_START + 6,
            NODE_BRUSH_STYLE                = USER_SUBHINT_START + 7,
            NODE_LOCATION                   = USER_SUBHINT_START + 8,
            NODE_SIZE                       = USER_SUBHINT_START + 9,
            NODE_FROM_ENDSEGMENT_LENGTH_STEP= USER_SUBHINT_START + 10,
            NODE_TO_ENDSEGMENT_LENGTH_STEP  = NODE_FROM_ENDSEGMENT_LENGTH_STEP +1,

            /// <summary>
            /// Each later group restarts at an explicit hundred, and members without a value count
            /// up from it, so PORT_CHANNEL_INFO is 10103.
            /// </summary>
            PORT_LABEL                      = 10100,
            PORT_BACK_COLOR,
            PORT_TEXT_COLOR,
            PORT_CHANNEL_INFO,

            /// <summary>
            /// Ten link sub-hints run from 10200 to LINK_ORTHOGONAL_LINE_STYLE at 10209. Inserting
            /// a member in the middle renumbers every one after it.
            /// </summary>
            LINK_LABEL                      = 10200,
            LINK_COLOR,
            LINK_WIDTH,
            LINK_FONT,
            LINK_TEXT_COLOR,
            LINK_ALIGNMENT,
            LINK_AUTO_BLOCK_AVOID,
            LINK_LINK_ADJUST_STYLE,
            LINK_ORTHOGONAL,
            LINK_ORTHOGONAL_LINE_STYLE,

            /// <summary>
            /// Text node sub-hints span 10300 to 10309, with TEXTNODE_SIZE as the tenth.
            /// </summary>
            TEXTNODE_LABEL                  = 10300,
            TEXTNODE_FONT,                
            TEXTNODE_TEXT_COLOR,          
            TEXTNODE_VER_ALIGN,           
            TEXTNODE_HORI_ALIGN,  
            TEXTNODE_BACK_COLOR,
            TEXTNODE_BORDER_COLOR,
            TEXTNODE_BORDER_WIDTH,
            TEXTNODE_LOCATION,
            TEXTNODE_SIZE,

            /// <summary>
            /// Largest block, with eighteen members from 10400 to USERBLOCK_COLLAPSE_SIZE at 10417.
            /// A block has room for 100 implicit values before the next explicit start. C# accepts
            /// duplicate enum values silently, so going past that would share numbers with the next
            /// group.
            /// </summary>
            USERBLOCK_LABEL                         = 10400,
            USERBLOCK_FONT,
            USERBLOCK_TEXT_COLOR,
            USERBLOCK_BACK_COLOR,
            USERBLOCK_FORE_COLOR,
            USERBLOCK_BORDER_COLOR,
            USERBLOCK_BRUSH_STYLE,
            USERBLOCK_LOCATION,
            USERBLOCK_SIZE,
            USERBLOCK_EXPAND,
            USERBLOCK_PROTECT,
            USERBLOCK_LOCK_MODE,
            USERBLOCK_FROM_ENDSEGMENT_LENGTH_STEP,
            USERBLOCK_TO_ENDSEGMENT_LENGTH_STEP,
            USERBLOCK_CREATE,
            USERBLOCK_UNPACK,
            USERBLOCK_EXPAND_SIZE,
            USERBLOCK_COLLAPSE_SIZE,
            
            /// <summary>
            /// IOBLOCK sub-hints run from 10500 to IOBLOCK_TYPE at 10511.
            /// </summary>
            IOBLOCK_LABEL                   = 10500,
            IOBLOCK_FONT,                
            IOBLOCK_TEXT_COLOR,                
            IOBLOCK_BACK_COLOR,
            IOBLOCK_FORE_COLOR,
            IOBLOCK_BORDER_COLOR,
            IOBLOCK_BRUSH_STYLE,
            IOBLOCK_LOCATION,
            IOBLOCK_SIZE,
            IOBLOCK_FROM_ENDSEGMENT_LENGTH_STEP,
            IOBLOCK_TO_ENDSEGMENT_LENGTH_STEP,
            IOBLOCK_TYPE,

            /// <summary>
            /// SNAKE sub-hints follow the IOBLOCK list member for member, from 10600 to SNAKE_TYPE
            /// at 10611, so the same offset from each start names the matching property in both.
            /// </summary>
            SNAKE_LABEL                   = 10600,
            SNAKE_FONT,                
            SNAKE_TEXT_COLOR,                
            SNAKE_BACK_COLOR,
            SNAKE_FORE_COLOR,
            SNAKE_BORDER_COLOR,
            SNAKE_BRUSH_STYLE,
            SNAKE_LOCATION,
            SNAKE_SIZE,
            SNAKE_FROM_ENDSEGMENT_LENGTH_STEP,
            SNAKE_TO_ENDSEGMENT_LENGTH_STEP,
            SNAKE_TYPE,

            /// <summary>
            /// From here the starts jump by thousands. The two FORMCHANGE members after this one
            /// add 1 and 2, giving 11001 and 11002.
            /// </summary>
            FORMCHANGE_SET_CMD              = 11000,
            FORMCHANGE_PROP_DISP_NAME       = FORMCHANGE_SET_CMD + 1,
            FORMCHANGE_CPT_BEFORE_SIZE      = FORMCHANGE_SET_CMD + 2,

            CARDCHANGE_SET_CMD              = 12000,

            /// <summary>
            /// Both values are written out, so CMP_DEL_CMD stays 14001 even if members are inserted
            /// between them.
            /// </summary>
            CMP_ADD_CMD                     = 14000,
            CMP_DEL_CMD                     = 14001,
        }

        /// <summary>
        /// Check state of a toggle setting such as MainWindowInfo.TraceSignalPath; UNCHECK is the
        /// zero (off) state.
        /// </summary>
        public enum BUTTON_CHECK : ushort
        {
            /// <summary>
            /// Zero is also the default value of any new BUTTON_CHECK field, so an unset one reads
            /// as UNCHECK.
            /// </summary>
            UNCHECK = 0,
        }

        /// <summary>
        /// Sound flow commands handed to DiagramDoc.SetSoundFlowCommand.
        /// </summary>
        public static class SOUNDFLOW_COMMAND
        {
            /// <summary>
            /// Run the signal path simulation again on the current diagram.
            /// </summary>
            public const ushort REFRESH = 2;
        }
        #endregion

        #region [Const]
        public const string DIAGRAM_SCRAMBLE_FILE = "designer.diagram"; // ダイヤグラム暗号化ファイル名
        public const string DIAGRAM_XML_FILE = "designer.xml";

        /// <summary>
        /// 部品取得最小値
        /// </summary>
        public const int COMPONENT_MIN_NO = 30000;

        /// <summary>
        /// 部品取得最大値
        /// </summary>
        public const int COMPONENT_MAX_NO = 49999;

        /// <summary>
        /// リンクグループ最大数
        /// </summary>
        public const int LINK_GROUP_MAX = 64;

        /// <summary>
        /// リンクグループパラメータ最大数
        /// </summary>
        public const int LINK_GROUP_PRM_MAX = 64;

        /// <summary>
        /// リンクグループID最大値
        /// </summary>
        public const int LINK_GROUP_ID_MAX = 65535;

        /// <summary>
        /// リンクグループ部品リンク最大数
        /// </summary>
        public const int CPTLINK_MAX = 64;

        /// <summary>
        /// リンクグループ部品リンク内部品最大数
        /// </summary>
        public const int CPTLINK_CPT_MAX = 32;


        /// <summary>
        /// 部品登録最大値
        /// </summary>
        public const int COMPONENT_MAX_COUNT = 500;

        /// <summary>
        /// As a const, its value is compiled into the code that reads it, so other assemblies using
        /// it see a change only after they are rebuilt.
        /// </summary>
        public const int SORT_PRIPRITY_UNDEFINED  = 99999;

        /// <summary>
        /// 最小座標 X
        /// </summary>
        public const int VIEW_MIN_X = -10000;

        /// <summary>
        /// 最小座標 Y
        /// </summary>
        public const int VIEW_MIN_Y = -10000;

        /// <summary>
        /// 最小座標
        /// </summary>
        public static readonly Point VIEW_MIN_LOCATION = new Point(VIEW_MIN_X, VIEW_MIN_Y);

        /// <summary>
        /// 最大座標 X
        /// </summary>
        public const int VIEW_MAX_X = 10000;

        /// <summary>
        /// 最大座標 Y
        /// </summary>
        public const int VIEW_MAX_Y = 10000;

        /// <summary>
        /// 最大座標
        /// </summary>
        public static readonly Point VIEW_MAX_LOCATION = new Point(VIEW_MAX_X, VIEW_MAX_Y);
        /// <summary>
        /// オブジェクト最大幅
        /// </summary>
        public const int OBJECT_MAX_WIDTH = 1000;

        /// <summary>
        /// オブジェクト最大高さ
        /// </summary>
        public const int OBJECT_MAX_HEIGHT = 1000;

        /// <summary>
        /// オブジェクト最大サイズ
        /// </summary>
        public static readonly Size OBJECT_MAX_SIZE = new Size(OBJECT_MAX_WIDTH, OBJECT_MAX_HEIGHT);

        /// <summary>
        /// サブシステム最大幅
        /// </summary>
        public const int UBLOCK_MAX_WIDTH = 4000;

        /// <summary>
        /// サブシステム最大高さ
        /// </summary>
        public const int UBLOCK_MAX_HEIGHT = 4000;

        /// <summary>
        /// サブシステム最大サイズ
        /// </summary>
        public static readonly Size UBLOCK_MAX_SIZE = new Size(UBLOCK_MAX_WIDTH, UBLOCK_MAX_HEIGHT);

        /// <summary>
        /// 枠線太さ最大値
        /// </summary>
        public const int BORDER_MAX_WIDTH = 100;

        /// <summary>
        /// 枠線太さ最小値
        /// </summary>
        public const int BORDER_MIN_WIDTH = 1;

        /// <summary>
        /// ワイヤの太さ
        /// </summary>
        public const int WIRE_WIDTH = 100; 

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public const int FONT_SIZE = 500;

        /// <summary>
        ///  FromEndSegment Length Step
        /// </summary>
        public const int OBJECT_FROM_SEGMENT = 999; 

        /// <summary>
        ///  ToEndSegment Length Step
        /// </summary>
        public const int OBJECT_TO_SEGMENT = 999; 

        /// <summary>
        ///  サブシステムマージン幅
        /// </summary>
        public const int UBLOCK_MARGIN_WIDTH = 10; 

        /// <summary>
        ///  サブシステムマージン高さ
        /// </summary>
        public const int UBLOCK_MARGIN_HEIGHT = 10; 

        /// <summary>
        /// ポートラベルマージン
        /// </summary>
        public const int PORTLABEL_MARGIN = 10;
        #endregion        
    }    
}
