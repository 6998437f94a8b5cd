/*
 * Holds the designer's shared constants and defaults in one static class: sheet geometry and grid,
 * fonts and colors, object, device and port sizes, port type tags, link styles, count limits,
 * window message numbers and context menu text. Most sizes derive from the 12 by 12 grid, so
 * changing SHEET_GRID_SIZE moves minimum object sizes, margins and port sizes with it. Several
 * read-only fields are computed during type initialization: fonts and the ruler width ask the
 * scaling converter, and the default page settings query the available printer paper sizes.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing;
using Northwoods.Go;

namespace Designer
{
    /// <summary>
    /// Designer Value
    /// </summary>
    internal static class DNVAL
    {
        /// <summary>
        /// Base unit for the sheet. Static read-only fields initialize in textual order, so this
        /// must stay above every field that reads it, or they would see an empty size.
        /// </summary>
        public static readonly SizeF SHEET_GRID_SIZE = new SizeF(12, 12);
        /// <summary>
        /// Together with SHEET_SIZE the sheet spans from -10000 to +10000 on both axes: -10000 +
        /// 20000 = 10000.
        /// </summary>
        public static readonly PointF SHEET_TOPLEFT_LOCATION = new PointF(-10000, -10000);
        public static readonly SizeF SHEET_SIZE = new SizeF(20000, 20000);
        /// <summary>
        /// The scaled value is cast to int before becoming the font size, so a fractional result is
        /// truncated, e.g. 9.6 becomes 9.
        /// </summary>
        public static readonly Font SHEET_RULER_FONT = new Font( "Noto Sans", (float)(int) Common.ScalingConverterInstance.instance().calculateByScale(8) );
        public static readonly int SHEET_RULER_WIDTH = (int)Common.ScalingConverterInstance.instance().calculateByScale(16);
        /// <summary>
        /// Built by DefaultPageSettings during type initialization, so it reflects the printer
        /// paper list available at that moment.
        /// </summary>
        public static readonly PageSettings PAGE_SETTINGS_DEFAULT = DefaultPageSettings();
        /// <summary>
        /// A float copied once at initialization; later changes to the converter's Scale are not
        /// seen through this field.
        /// </summary>
        public static readonly float SHEET_SCALE_ADJUSTED_VALUE = Common.ScalingConverterInstance.instance().Scale;
        public static readonly string SHEET_LAYER_AUDIO = "Audio";
        public static readonly string SHEET_LAYER_CONTROL = "Control";

        /// <summary>
        /// Neither readonly nor const, so these file names can be reassigned at run time and every
        /// later reader sees the new value.
        /// </summary>
        public static string DEVICE_CONFIG_SHEET_FILENAME = "Config.bin";
        public static string DEVICE_CONFIG_SHEET_XML_FILENAME = "Config.xml";
        public const string PROJECT_FILE_EXTENTION = ".pvd";

        /// <summary>
        /// Decimal window message numbers; DesignerNumericUpDown compares WM_MOUSEWHEEL with
        /// Message.Msg to catch wheel input.
        /// </summary>
        public const int WM_CONTEXTMENU = 123;
        public const int WM_MOUSEWHEEL = 522;

        /// <summary>
        /// Composite format for string.Format with three arguments in order: class name, method
        /// name, exception text.
        /// </summary>
        public const string DEBUG_STR_EXCEPTION = "-----\n [Class:{0}] - Method:{1} - Exception Occurred. \n exceptionString={2}";

        public const string SHEET_ROOT_TAGNAME = "Sheet";
        public const bool SHEET_DEFAULT_VISIBLE = true;
        public const bool SHEET_DEFAULT_SNAP_TO_GRID = true;
        public const bool SHEET_DEFAULT_LOCATION_LINK = true;
        public const bool SHEET_DEFAULT_AUDIO_FLOW = false;
        public const bool PAPER_DEFAULT_MILLIMETER = true;
        public const bool PAPER_DEFAULT_FIT = true;

        /// <summary>
        /// One grid cell, 12 by 12; the collapsible and transmitter minimums are two cells, 24 by
        /// 24, and OBJECT_MARGIN is 12 × 2 = 24.
        /// </summary>
        public static readonly SizeF OBJECT_MIN_SIZE = SHEET_GRID_SIZE;
        public static readonly SizeF COLLAPSIBLE_OBJECT_MIN_SIZE = new SizeF( OBJECT_MIN_SIZE.Width * 2, OBJECT_MIN_SIZE.Height * 2 );    // 開閉可能オブジェクトの最小サイズ
        public static readonly SizeF TR_OBJECT_MIN_SIZE = new SizeF( OBJECT_MIN_SIZE.Width * 2, OBJECT_MIN_SIZE.Height * 2 ) ;            // V1.2.3で規定の最小サイズ拡大＋ジャストサイズ対応
        public static readonly int OBJECT_MARGIN = (int)SHEET_GRID_SIZE.Height * 2;

        public const float OBJECT_FROM_SEGMENT = 999;
        public const float OBJECT_TO_SEGMENT = 999;

        public static readonly Font OBJECT_DEFAULT_LABEL_FONT = new Font("Noto Sans", 12);
        public static readonly Color OBJECT_DEFAULT_LABEL_COLOR = Color.White;
        public const int OBJECT_DEFAULT_LABEL_NUM_MAX = 48;
        /// <summary>
        /// {num} is a named placeholder, not a numeric index, so the name must be built by
        /// replacing that text; passing this string to string.Format would throw a FormatException.
        /// </summary>
        public static readonly string TR_OBJECT_TYPE_NAME_FORMAT = "Transmitter_{num}ch";   // {num}はTRのCH分文字列が入る
        public static readonly string RV_OBJECT_TYPE_NAME_FORMAT = "Receiver_{num}ch";     // {num}はRVのCH分文字列が入る

        public static readonly SizeF DEVICE_DEFAULT_SIZE = new SizeF(100, 60);
        public const int DEVICE_ADD_NUM_MAX = 254;
        public const int DEVICE_IDENTIFY_BLINK_COUNT = 7;
        public const int DEVICE_IDENTIFY_BLINK_INTERVAL = 500;
        /// <summary>
        /// Alpha 0x50 is 80 of 255, so the identify color is a translucent green, while the
        /// peripheral colors below use alpha 0xff and are opaque.
        /// </summary>
        public static readonly Color DEVICE_IDENTIFY_BLINK_COLOR = Color.FromArgb( 0x50, 0x00, 0xff, 0x00 );
        public static readonly Color DEVICE_PERIPHERAL_SELECT_COLOR = Color.FromArgb( 0xff, 0x00, 0xff, 0x00 );
        public static readonly Color DEVICE_PERIPHERAL_UNSELECT_COLOR = Color.FromArgb( 0xff, 0xff, 0xff, 0xff );
        public static readonly Color DEVICE_PERIPHERAL_LABEL_COLOR = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
        public static readonly Font DEVICE_PERIPHERAL_LABEL_FONT = new Font("Noto Sans", 10);
        public const int DEVICE_DCP_MAX_COUNT = 8;

        public static readonly Color PORT_DEFAULT_BACK_COLOR = Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc );
        public static readonly Color PORT_DEFAULT_LABEL_COLOR = Color.FromArgb( 0xff, 0x00, 0x00, 0x00 );
        /// <summary>
        /// Half a grid cell: 12 / 2 = 6.
        /// </summary>
        public static readonly int PORT_START_POSITION = (int)SHEET_GRID_SIZE.Height / 2;
        // DrawのPortで縦長になっているポートが厚く見えてしまうのを押さえる
        public static readonly SizeF PORT_DEFAULT_SIZE = new SizeF(SHEET_GRID_SIZE.Width - PORT_MARGIN * 2, SHEET_GRID_SIZE.Height - PORT_MARGIN * 2);
        /// <summary>
        /// Being const, PORT_MARGIN is usable by PORT_DEFAULT_SIZE above despite coming later: 12 -
        /// 1 × 2 = 10, giving 10 by 10 ports.
        /// </summary>
        public const int PORT_MARGIN = 1;   //// ポート表示の際、周囲の空きピクセル

        /// <summary>
        /// Port type tags; the audio variants share the audio: prefix followed by the transport
        /// name.
        /// </summary>
        public static readonly string PORT_TYPE_AUDIO = "audio";
        public static readonly string PORT_TYPE_CONTROL = "control";
        ////V1.2.0 inclement版の実装でデータ構造に追加された
        public static readonly string PORT_TYPE_AUDIO_FOR_DANTE = "audio:dante";
        public static readonly string PORT_TYPE_AUDIO_FOR_ANALOG = "audio:analog";
        public static readonly string PORT_TYPE_AUDIO_FOR_YDIF = "audio:ydif";
        public static readonly string PORT_TYPE_GPIO = "gpio";
        public static readonly string PORT_TYPE_DCP = "dcp";
        ////V1.2.2新規
        public static readonly string PORT_TYPE_PGM1 = "pgm1";
        public static readonly string PORT_TYPE_MCP1 = "mcp1";
        public static readonly string PORT_TYPE_PARALLEL = "parallel";

        // Separator of the levels of an object directory path (e.g. "group/device").
        public static readonly string TOPO_PATH_DELIMITER = "/";

        /// <summary>
        /// As consts, these link defaults are folded into each use at compile time rather than read
        /// from this class at run time.
        /// </summary>
        public const GoStrokeStyle LINK_DEFAULT_ORTHOGONAL_LINE_STYLE = GoStrokeStyle.RoundedLineWithJumpOvers ;
        public const bool LINK_DEFAULT_ORTHOGONAL = true;
        public const Diagram.LinkRouting LINK_DEFAULT_ROUNTING = Diagram.LinkRouting.Automatic ;
        public const Diagram.LinkLabelLocation LINK_DEFAULT_LINK_LABEL_LOCATION = Diagram.LinkLabelLocation.Center;

        public static int LINK_DEFAULT_WIRE_WIDTH = 1;      // グローバル変数だってやむなし。起動時に動的変更可能ではあるが。
        public static readonly Color LINK_DEFAULT_BACK_COLOR = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
        public static readonly Color LINK_DEFAULT_LABEL_COLOR = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF );
        public static readonly Font LINK_LABEL_DEFAULT_FONT = new Font("Noto Sans", 10);

        /// <summary>
        /// Upper bounds on counts; nothing in this class enforces them.
        /// </summary>
        public const int UDGROUP_DIRECTORY_MAX_COUNT = 4;

        public const int ZONE_ADD_NUM_MAX = 64;
        public const int ZONEITEM_ADD_NUM_MAX = 64;

        /// <summary>
        /// Alpha bounds and step as bytes and ints: stepping by 30 from 100 gives 130, 160, 190,
        /// 220, 250, and one more step would reach 280, past the 255 maximum.
        /// </summary>
        public static readonly byte FLASHING_TIMER_ALPHA_MIN = 100;
        public static readonly byte FLASHING_TIMER_ALPHA_MAX = 255;
        public static readonly int FLASHING_TIMER_INTERVAL = 100;
        public static readonly int FLASHING_TIMER_INC_DEC_VAL = 30;

        /// <summary>
        /// The MY4-AEC text appears with the same value as both a component name and a card name.
        /// </summary>
        public const string COMPONENT_NAME_SLOT_IN = "SLOT IN";
        public const string COMPONENT_NAME_SLOT_OUT = "SLOT OUT";
        public const string COMPONENT_NAME_MY4_AEC = "MY4-AEC";

        public const string CARD_NAME_MY4_AEC = "MY4-AEC";
        public const string CARD_NAME_MY8_AE96S = "MY8-AE96S";

        public static readonly Font DIALOG_DEFAULT_FONT = new Font("Noto Sans",13);

        public static readonly Font CONOBJECT_DEFAULT_LABEL_FONT = new Font("Noto Sans", 10, FontStyle.Regular, GraphicsUnit.Point);

        public static readonly Size CONTEXT_ICON_SIZE = new Size(16,16);

        // Deviceコンテクストで使われる文字列
        public const string CONTEXT_DELETE = "Delete";
        /// <summary>
        /// Context strings are the display text of menu entries; changing one changes what users
        /// see.
        /// </summary>
        public const string CONTEXT_CUT = "Cut";
        public const string CONTEXT_COPY = "Copy";
        public const string CONTEXT_PASTE = "Paste";
        public const string CONTEXT_PASTE_TO_PARAMTERA = "Paste Parameters";
        public const string CONTEXT_PASTE_TO_USER_DEFINED_GROUP = "Paste to Device Group";
        public const string CONTEXT_PASTE_TO_COMPONENT_BLOCK = "Paste to User Defined Block";
        public const string CONTEXT_DUPLICATE = "Duplicate";
        public const string CONTEXT_BRING_TO_FRONT = "Bring to Front";
        public const string CONTEXT_SEND_TO_BACK = "Send to Back";
        public const string CONTEXT_IDENTIFY = "Identify";
        public const string CONTEXT_ALERT_INFORMATION = "Alert Information";
        /// <summary>
        /// In WinForms menu text a single &amp; marks an access key, so &amp;&amp; is needed to
        /// show one ampersand: Add to Transmitter &amp; Receiver.
        /// </summary>
        public const string CONTEXT_ADD_TO_TRANCMITTER_RECEIVER = "Add to Transmitter && Receiver";
        public const string CONTEXT_ADD_TO_PARAMETER_SET = "Add to Parameter Set";
        public const string CONTEXT_ADD_NEW_PARAMETER_SET = "Add New Parameter Set";
        public const string CONTEXT_ADD_TO_REMOTE_CONTROL_LIST = "Add to Remote Control List";
        public const string CONTEXT_ADD_TO_ZONE = "Add to Link Group";
        public const string CONTEXT_ADD_NEW_ZONE = "New Group";
        public const string CONTEXT_OPEN_ZONE_EDITOR = "Open Link Group Editor";
        public const string CONTEXT_OPEN_DEVICE = "Open Device";
        public const string CONTEXT_OPEN_DEVICE_SHEET = "Open Device Sheet";
        public const string CONTEXT_OPEN_DEVICE_EDITOR = "Open Device Editor";
        public const string CONTEXT_OPEN_COMPONENT_BLOCK = "Open User Defined Block";
        ////V1.2.1 重複Editorウィンドウを開く件対応
        public const string CONTEXT_OPEN_SPEAKER = "Open Speaker";
        public const string CONTEXT_OPEN_SPEAKER_EDITOR = "Open Speaker Editor";
        public const string CONTEXT_OPEN_MULTIPLE_SPEAKER_EDITOR = "Open Multiple Speaker Editor";
        public const string CONTEXT_OPEN_COMPONENT_EDITOR = "Open Component Editor";
        public const string CONTEXT_OPEN_GROUP_EDITOR = "Open Group Editor";
        public const string CONTEXT_CLOSE_ALL_EDITOR_WINDOWS = "Close All Editor Windows";

        public const string CONTEXT_LINKED_PRESET_MANAGER_FOR_GROUP = "Linked Preset Manager for Group";  ////V2.3.1.0用追加
        ////V1.2.0 inclement版の実装でデータ構造に追加された
        public const string CONTEXT_LIBRARY_RECALL = "Recall Speaker Preset(s)";
        public const string CONTEXT_SYNCHRONIZATION = "Synchronization";
        public const string CONTEXT_ONLINE = "Online";
        public const string CONTEXT_OFFLINE = "Offline";
        public const string CONTEXT_SNAP_TO_GRID = "Snap to Grid";
        public const string CONTEXT_LAYER_LINK = "Layer Link";
        public const string CONTEXT_UNBUNDLE_WIRES = "Unbundle Wires";
        public const string CONTEXT_BUNDLE_WIRES = "Bundle Wires";
        public const string CONTEXT_DUPLICATE_PORT_LABEL_TO_RIGHT = "Duplicate Port Label - to the right";
        public const string CONTEXT_DUPLICATE_PORT_LABEL_TO_LEFT = "Duplicate Port Label - to the left";
        public const string CONTEXT_FIND_PAIR = "Find Pair";
        public const string CONTEXT_DEVICE_MUTE = "Device Mute";
        public const string CONTEXT_SELECT_MYCARD = "Select Mini-YGDAI Card";
        public const string CONTEXT_SAMPLING_RATE_CONVERTER = "Sampling Rate Converter";
        public const string CONTEXT_ENABLE_AUX_IN_FOR_ST_PLAYBACK = "Enable AUX IN for stereo playback";
        public const string CONTEXT_ENABLE_LOWLATENCY_MODE = "Enable Lowlatency mode";
        public const string CONTEXT_SCHEDULER = "Scheduler...";
        public const string CONTEXT_GPI = "GPI";
        public const string CONTEXT_GPI_INPUT = "GPI Input";
        public const string CONTEXT_GPI_OUTPUT = "GPI Output";
        public const string CONTEXT_EXTERNAL_EVENTS = "External Events...";
        public const string CONTEXT_REMOTE_CONTROL_LIST = "Remote Control Setup List...";
        public const string CONTEXT_SD_CARD_FILE_MANAGER = "SD Card File Manager...";
        public const string CONTEXT_MIDI = "MIDI";
        public const string CONTEXT_PEAK_HOLD = "Peak Hold";
        public const string CONTEXT_PEAK_HOLD_ENABLE = "ON / OFF";
        public const string CONTEXT_PEAK_HOLD_RESET = "Reset";
        public const string CONTEXT_PERIPHERALS = "Peripherals";

        public const string CONTEXT_INSERT_POINT = "Insert Node";
        public const string CONTEXT_REMOVE_SEGMENT = "Remove Segment";

        public const string DIALOG_TITLE_PARAMETER_SET = "Parameter Set";

        public const string DEFAULT_LABEL_PARAMETER_SET = "Param. Set";

        /// <summary>
        /// Select All is the category label and the strings after it are its entries.
        /// </summary>
        public const string CONTEXT_SELECT_ALL_CATEGORY = "Select All";
        public const string CONTEXT_SELECT_ALL = "All";
        public const string CONTEXT_SELECT_ALL_DEVICES = "All Devices";
        public const string CONTEXT_SELECT_ALL_ZONES = "All Link Groups";
        public const string CONTEXT_SELECT_ALL_WIRES = "All Wires";
        public const string CONTEXT_SELECT_ALL_GRAPHICS = "All Graphics";
        public const string CONTEXT_SELECT_ALL_COMPONENTS = "All Components";

        public const string CONTEXT_CREATE_USER_DEFINED_GROUP = "Create Device Group";
        public const string CONTEXT_CREATE_COMPONENT_BLOCK = "Create User Defined Block";
        public const string CONTEXT_UNPACK_USER_DEFINED_GROUP = "Unpack Device Group";
        public const string CONTEXT_UNPACK_COMPONENT_BLOCK = "Unpack User Defined Block";

        /// <summary>
        /// 既定の印刷設定（A3横、カラー、余白50）を作成する
        /// </summary>
        /// <returns></returns>
        private static PageSettings DefaultPageSettings()
        {
            // Margins are in hundredths of an inch, so 50 on each side is half an inch.
            var pageSettings = new PageSettings();
            pageSettings.Landscape = true;
            pageSettings.Color = true;
            pageSettings.Margins = new Margins( 50, 50, 50, 50);
            // Takes the first A3 entry in the printer's list; if none is found, PaperSize keeps
            // whatever the new PageSettings started with.
            foreach (PaperSize item in Memory.Sheet.PrinterPaperSizes(pageSettings))
            {
                if (item.Kind == PaperKind.A3)
                {
                    pageSettings.PaperSize = item;
                    break;
                }
            }
            return pageSettings;
        }
    }

}
