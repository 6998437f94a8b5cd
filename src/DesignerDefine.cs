/*
 * Gathers the designer's shared constants and read-only defaults: an exception log format, the
 * project file extension, screen DPI values, Win32 message ids, sheet grid and extent, node, port
 * and link styling, group limits, fonts and context menu captions. Several values are computed
 * from SHEET_GRID_SIZE, so changing the grid also changes the minimum object sizes, the object
 * margin, the port start and the port size. Static readonly fields are initialized in declaration
 * order when the class is first used, which is why each derived field sits below the fields it
 * reads. PAGE_SETTINGS_DEFAULT is built at that same moment by DefaultPageSettings.
 */
using System;
using Designer.Connector;
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Printing;
using Designer.Diagram;

namespace Designer
{
    /// <summary>
    /// Static, so every value is shared process-wide. Readonly fields holding mutable objects
    /// (Font, PageSettings) can still be changed or disposed by any caller, and that affects every
    /// user of them.
    /// </summary>
    static class DesignerDefine
    {
        /* const */
        // DEBUG文字列
        public const String DEBUG_STR_EXCEPTION = "-----\n [Class:{0}] - Method:{1} - Exception Occurred. \n exceptionString={2}";
        /* application */
        // 拡張子
        public const String PROJECT_FILE_EXTENTION = @".pvd";
        // Window: [PixelPerInch]
        public const float WINDOWS_PIXEL_PER_INCH = 96.0f;
        // Window: [PointPerInch]
        public const float WINDOWS_POINT_PER_INCH = 72.0f;
        //! ユーザ定義受信メッセージ
        public const int WM_PARENTNOTIFY    = 0x0210;
        /// <summary>
        /// These are standard Win32 window message identifiers, as is WM_PARENTNOTIFY above.
        /// </summary>
        public const int WM_LBUTTONDOWN     = 0x0201;
        public const int WM_MBUTTONDOWN     = 0x0207;
        public const int WM_RBUTTONDOWN     = 0x0204;
        public const int WM_CONTEXTMENU     = 0x007B;
        public const int WM_PASTE           = 0x0302;
        public const int WM_MOUSEWHEEL      = 0x020A;
        /* collection */
        public const String SHEET_ROOT_TAGNAME = "Sheet";
        /// <summary>
        /// Default on/off states for a sheet's visibility and snap-to-grid.
        /// </summary>
        public const bool SHEET_DEFAULT_VISIBLE = true;
        public const bool SHEET_DEFAULT_SNAP_TO_GRID = true;
        /// <summary>
        /// A 12x12 grid. Later fields derive from it: minimum object size 12x12, collapsible
        /// minimum 24x24, object margin 24, port start 6 and port size 10x10.
        /// </summary>
        public readonly static SizeF SHEET_GRID_SIZE = new SizeF(12, 12);
        public readonly static Color SHEET_DEFAULT_COLOR = Color.FromArgb(102, 102, 102);
        /// <summary>
        /// A top-left of -10000 and a size of 20000 give a sheet that runs from -10000 to +10000 on
        /// each axis, centred on the origin.
        /// </summary>
        public readonly static PointF SHEET_TOPLEFT_LOCATION = new PointF(-10000, -10000);
        public readonly static SizeF SHEET_SIZE = new SizeF(20000, 20000);
        /// <summary>
        /// One Font instance shared by all readers. Disposing it would invalidate it everywhere.
        /// </summary>
        public readonly static Font SHEET_RULER_FONT = new Font("Noto Sans", 12);
        public readonly static int SHEET_RULER_WIDTH = 24;
        /// <summary>
        /// Runs DefaultPageSettings once during static initialization. That call reaches into
        /// Memory.Sheet, so it must be usable by the time this class is first touched.
        /// </summary>
        public readonly static PageSettings PAGE_SETTINGS_DEFAULT = DefaultPageSettings();
        public const bool PAPER_DEFAULT_MILLIMETER = true;
        public const bool PAPER_DEFAULT_FIT = true;
        /* Node */
        public readonly static SizeF OBJECT_MIN_SIZE = SHEET_GRID_SIZE;
        /// <summary>
        /// Twice the minimum object size on each axis: 12 * 2 = 24, giving 24x24.
        /// </summary>
        public readonly static SizeF COLLAPSIBLE_OBJECT_MIN_SIZE = new SizeF(OBJECT_MIN_SIZE.Width * 2, OBJECT_MIN_SIZE.Height * 2);
        public readonly static Color XMV_DEFAULT_COLOR = Color.FromArgb(169, 169, 169);
        /// <summary>
        /// Cast to int, then doubled: 12 * 2 = 24.
        /// </summary>
        public readonly static int OBJECT_MARGIN = (int)SHEET_GRID_SIZE.Height * 2;
        public const float OBJECT_FROM_SEGMENT = 999;
        public const float OBJECT_TO_SEGMENT = 999;
        public readonly static Font TEXT_DEFAULT_FONT = new Font("Noto Sans", 12);
        public readonly static Color TEXT_DEFAULT_COLOR = Color.White;
        public readonly static Font TEXT_NODE_DEFAULT_FONT = new Font("Noto Sans", 10);
        /// <summary>
        /// An alpha of 0 makes this fully transparent whatever the RGB parts are.
        /// </summary>
        public readonly static Color TEXT_NODE_DEFAULT_COLOR = Color.FromArgb(0, 0, 0, 0);
        public const float TEXT_NODE_DEFAULT_BORDER_WIDTH = 1;
        public const int OBJECT_DEFAULT_LABEL_NUM_MAX = 48;
        public readonly static SizeF DEVICE_DEFAULT_SIZE = new SizeF(100, 60);
        public const GoBrushStyle DEVICE_DEFAULT_BRUSH_STYLE = GoBrushStyle.BackwardDiagonal;
        public const int DEVICE_ADD_NUM_MAX = 128;
        /// <summary>
        /// Integer division: 12 / 2 = 6. An odd grid height would round down.
        /// </summary>
        public readonly static int PORT_START_POSITION = (int)SHEET_GRID_SIZE.Height / 2;
        public const int PORT_MARGIN = 1;
        /// <summary>
        /// One unit smaller than the grid cell on each side, so 10x10 for the 12x12 grid.
        /// </summary>
        public readonly static SizeF PORT_DEFAULT_SIZE = new SizeF(SHEET_GRID_SIZE.Width - 2, SHEET_GRID_SIZE.Height - 2);
        public readonly static Color PORT_DEFAULT_COLOR = Color.FromArgb(204, 204, 204);
        /* Link (IO Link / Process Link / Wire Link) */
        public readonly static Color LINK_DEFAULT_COLOR = Color.White;
        public readonly static Font LINK_LABEL_DEFAULT_FONT = new Font("Noto Sans", 10);
        /// <summary>
        /// Line style used for links drawn orthogonally, which is the default per
        /// LINK_DEFAULT_ORTHOGONAL.
        /// </summary>
        public const GoStrokeStyle LINK_DEFAULT_ORTHOGONAL_LINE_STYLE = GoStrokeStyle.RoundedLineWithJumpOvers;
        public const bool LINK_DEFAULT_ORTHOGONAL = true;
        public const LinkRouting LINK_DEFAULT_ROUNTING = LinkRouting.Automatic;
        public const bool LINK_DEFAULT_AUTO_BLOCK_AVOIDANCE = true;
        public const LinkLabelLocation LINK_DEFAULT_LINK_LABEL_LOCATION = LinkLabelLocation.Center;
        public const int LINK_DEFAULT_WIDTH = 1;
        /* User Defined Group */
        public const int UDGROUP_DIRECTORY_MAX_COUNT = 4;
        /* Link Group */
        public const int ZONE_ADD_NUM_MAX = 64;
        /// <summary>
        /// Separate caps of 64 for link groups and for items added to them.
        /// </summary>
        public const int ZONEITEM_ADD_NUM_MAX = 64;
        /* dialog */
        public readonly static Font DIALOG_DEFAULT_FONT = new Font("Noto Sans", 9);
        /* context */
        public readonly static Font CONTEXT_DEFAULT_FONT = new Font("Noto Sans", 9);
        /// <summary>
        /// Caption text for context menu entries. The strings are plain literals here.
        /// </summary>
        public const String CONTEXT_CUT = "Cut";
        public const String CONTEXT_COPY = "Copy";
        public const String CONTEXT_PASTE = "Paste";
        public const String CONTEXT_PASTE_TO_PARAMTERA = "Paste Parameters";
        public const String CONTEXT_DUPLICATE = "Duplicate";
        public const String CONTEXT_DELETE = "Delete";
        public const String CONTEXT_BRING_TO_FRONT = "Bring to Front";
        public const String CONTEXT_SEND_TO_BACK = "Send to Back";
        public const String CONTEXT_IDENTIFY = "Identify";
        public const String CONTEXT_ALERT_INFORMATION = "Alert Information";
        public const String CONTEXT_ADD_TO_ZONE = "Add to Link Group";
        public const String CONTEXT_ADD_NEW_ZONE = "New Group";
        public const String CONTEXT_CREATE_USER_DEFINED_GROUP = "Create Device Group";
        public const String CONTEXT_OPEN_ZONE_EDITOR = "Open Link Group Editor";
        public const String CONTEXT_OPEN_AMPLIFIER = "Open Amplifier";
        public const String CONTEXT_OPEN_AMPLIFIER_SHEET = "Open Amplifier Sheet";
        public const String CONTEXT_LIBRARY_RECALL = "Recall Speaker Preset(s)";
        public const String CONTEXT_OPEN_SPEAKER = "Open Speaker";
        public const String CONTEXT_OPEN_SPEAKER_EDITOR = "Open Speaker Editor";
        public const String CONTEXT_OPEN_MULTIPLE_SPEAKER_EDITOR = "Open Multiple Speaker Editor";
        public const String CONTEXT_OPEN_COMPONENT_EDITOR = "Open Component Editor";
        public const String CONTEXT_OPEN_GROUP_EDITOR = "Open Group Editor";
        public const String CONTEXT_PASTE_TO_USER_DEFINED_GROUP = "Paste to Device Group";
        public const String CONTEXT_LINKED_PRESET_MANAGER_FOR_GROUP = "Linked Preset Manager for Group";
        public const String CONTEXT_SYNCHRONIZATION = "Synchronization";
        public const String CONTEXT_ONLINE = "Online";
        public const String CONTEXT_OFFLINE = "Offline";
        public const String CONTEXT_UNPACK_USER_DEFINED_GROUP = "Unpack Device Group";
        public const String CONTEXT_SELECT_ALL_CATEGORY = "Select All";
        public const String CONTEXT_SELECT_ALL = "All";
        public const String CONTEXT_SELECT_ALL_DEVICES = "All Devices";
        public const String CONTEXT_SELECT_ALL_ZONES = "All Link Groups";
        public const String CONTEXT_SELECT_ALL_WIRES = "All Wires";
        public const String CONTEXT_SELECT_ALL_GRAPHICS = "All Graphics";
        public const String CONTEXT_SELECT_ALL_COMPONENTS = "All Components";
        public const String CONTEXT_CLOSE_ALL_EDITOR_WINDOWS = "Close All Editor Windows";
        public const String CONTEXT_SNAP_TO_GRID = "Snap to Grid";

        /* 作成ページ設定デフォルト */
        private static PageSettings DefaultPageSettings()
        {
            // Builds the default page: landscape, colour, and margins of 50 hundredths of an inch
            // (half an inch) on every side. It then scans Memory.Sheet.PrinterPaperSizes for A3.
            PageSettings pageSetting = new PageSettings();
            pageSetting.Landscape = true;                               // 縦横印刷
            pageSetting.Color = true;                                   // 色印刷
            pageSetting.Margins = new Margins(50, 50, 50, 50);          // 印刷余白[100 ths of an inch]
            // A3設定
            foreach (PaperSize paperSize in Memory.Sheet.PrinterPaperSizes(pageSetting))
            {
                // Takes the first A3 entry and stops. If none is A3, the PaperSize that the
                // PageSettings constructor set is kept.
                if (paperSize.Kind == PaperKind.A3)
                {
                    pageSetting.PaperSize = paperSize;
                    break;
                }
            }
            return pageSetting;
        }
    }
}
