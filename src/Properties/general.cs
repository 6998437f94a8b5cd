/*
 * Holds the application's settings singleton together with several shared definitions. These are a
 * class of twelve string-to-int lookup tables, a string-keyed notify/add/del/set/get contract, a
 * struct of UI text and numeric constants for menus, group names and display scaling, and a
 * two-value pen data enum. The settings object is created once and wrapped for synchronized
 * access. The lookup tables start as null fields that must be assigned before any lookup. The
 * constants are compile-time values, so changing one means rebuilding every assembly that reads
 * it.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using Northwoods.Go;

namespace Designer.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once during static initialization. ApplicationSettingsBase.Synchronized wraps it
        /// so that property access on the shared instance is synchronized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Every caller receives the same synchronized instance, so a change made through one
        /// reference is seen through all the others.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}

/// <summary>
/// Has no namespace and no access modifier, so it sits in the global namespace with internal
/// visibility. All twelve fields are static and have no initializer, so each stays null until code
/// assigns a dictionary to it, and indexing one before that throws NullReferenceException.
/// </summary>
class IndexTables
{
    internal static Dictionary<string, int> IndexTable1;
    internal static Dictionary<string, int> IndexTable2;
    internal static Dictionary<string, int> IndexTable3;
    internal static Dictionary<string, int> IndexTable4;
    internal static Dictionary<string, int> IndexTable5;
    internal static Dictionary<string, int> IndexTable6;

    internal static Dictionary<string, int> IndexTable7;
    internal static Dictionary<string, int> IndexTable8;
    internal static Dictionary<string, int> IndexTable9;
    internal static Dictionary<string, int> IndexTable10;
    internal static Dictionary<string, int> IndexTable11;
    internal static Dictionary<string, int> IndexTable12;
}

namespace Designer
{

    /// <summary>
    /// String-keyed contract where each operation reports success as a bool. Implementers decide
    /// what the key and info strings mean.
    /// </summary>
    public interface IObject
    {
        bool notify(string key, string info);
        bool add(string key, string info);
        bool del(string key, string info);
        bool set(string key, string info);
        /// <summary>
        /// info is passed by ref so the implementation can write the fetched value back into the
        /// caller's variable. The caller's value on entry is whatever it held before the call.
        /// </summary>
        bool get(string key, ref string info);
    }

    /// <summary>
    /// A struct used as a holder for const members. The values are copied into calling code at
    /// compile time, so editing one needs a rebuild of every user.
    /// </summary>
    internal struct UiDefine
    {
        public const string MRX_DESIGNER = "MRX Designer";

        public const string LINK_GROUP = "Parameter Link Group";
        public const string PARAMETER_SET = "Parameter Set";
        public const string SNAPSHOT = "Snapshot";

        public const string CPT_LINK = "Gang Edit Group";

        public const string SAVE_STYLE = "Save Style";
        /// <summary>
        /// The {0} placeholder is filled by string.Format, for example formatting with "Set A"
        /// gives "Duplicate Set A".
        /// </summary>
        public const string PARAMETER_SET_DUPLICATE = "Duplicate {0}";

        public const string STAMP_MODE = "Stamp Mode";


        public const string TEXT_INPUT_LABEL = "Name";

        /// <summary>
        /// Both IDs are stored as strings, so any comparison against them is textual: "512" and
        /// "0512" do not match.
        /// </summary>
        public const string MEM_SETUP_ID = "0";
        public const string MEM_FREE_ID = "512";

        public const string CONTEXT_CUT = "Cut";
        public const string CONTEXT_COPY = "Copy";
        public const string CONTEXT_PASTE = "Paste";
        public const string CONTEXT_PASTE_PARAMETERS = "Paste Parameters";
        public const string CONTEXT_PASTE_TO_USER_BLOCK = "Paste to User Defined Block";
        public const string CONTEXT_DUPLICATE = "Duplicate";
        public const string CONTEXT_DELETE = "Delete";
        public const string CONTEXT_SELECTALL = "Select All";
        public const string CONTEXT_SELECTALL_WIRES = "Select All Wires";
        public const string CONTEXT_CLOSE_EDITOR = "Close All Editor Windows";
        public const string CONTEXT_CREATE_USER_BLOCK = "Create User Defined Block";
        public const string CONTEXT_OPEN_USER_BLOCK = "Open User Defined Block";
        public const string CONTEXT_UNPACK_USER_BLOCK = "Unpack User Defined Block";
        public const string CONTEXT_EXPAND_SIZE = "Expand Size";
        public const string CONTEXT_COLLAPSE_SIZE = "Collpase Size";
        public const string CONTEXT_OPEN_EDITOR = "Open Component Editor";
        public const string CONTEXT_TO_PRM_GRP = "Add to Parameter Set";
        public const string CONTEXT_TO_LINK_GRP = "Add to Parameter Link Group";
        public const string CONTEXT_ADD_NEW_PRMSET = "Add New Parameter Set";
        public const string CONTEXT_ADD_NEW_GRP = "Add New Group";
        public const string CONTEXT_TO_RMT_CTRL = "Add to Remote Control List";
        public const string CONTEXT_TO_RMT_CTRL_SMALLNUM = "Add to next available number";
        public const string CONTEXT_TO_RMT_CTRL_LASTNUM = "Add to end";
        /// <summary>
        /// Formatted like the duplicate text: string.Format with "7" gives "Add to 7".
        /// </summary>
        public const string CONTEXT_TO_RMT_CTRL_SOLMEVAN = "Add to {0}";
        public const string CONTEXT_TO_CPT_LINK = "Add to Gang Edit Group";
        public const string CONTEXT_ADD_CPT_LINK = "Add New Group";
        public const string CONTEXT_BRING_FRONT = "Bring to Front";
        public const string CONTEXT_SEND_TO_BACK = "Send to Back";

        public const string CONTEXT_UNBUNDLE_WIRES = "Unbundle Wires";
        public const string CONTEXT_BUNDLE_WIRES = "Bundle Wires";

        public const string CONTEXT_FIND = "Find";
        public const string CONTEXT_SNAP_TO_GRID = "Snap To Grid";
        public const string CONTEXT_OPEN_LINK_MASTER = "Open Link Master";
        public const string CONTEXT_SET_PRIMARY = "Display to Properties";
        public const string CONTEXT_FIND_PAIR = "Find Pair";
        public const string CONTEXT_LABEL_DOWN_PORTS = "Duplicate Port Label - to the right";
        public const string CONTEXT_LABEL_UP_PORTS = "Duplicate Port Label - to the left";

        /// <summary>
        /// In Windows Forms menu text a single ampersand marks a mnemonic, so the doubled
        /// "&amp;&amp;" is what displays one literal "&amp;".
        /// </summary>
        public const string CONTEXT_ADD_TR = "Add a Transmitter && Receiver";

        public const string CONTEXT_INSERT_POINT = "Insert Point";

        public const string CONTEXT_REMOVE_SEGMENT = "Remove Segment";

        public const string CONTEXT_ALL_ON = "ALL ON";
        public const string CONTEXT_ALL_OFF = "ALL OFF";

        /// <summary>
        /// A lone hyphen is the text Windows Forms menus render as a separator line rather than as
        /// a clickable item.
        /// </summary>
        public const string CONTEXT_SEPARATOR = "-";
        public const string CONTEXT_SHORTCUT_CTRL_F = "Ctrl+F";
        public const string CONTEXT_SHORTCUT_DELETE = "Del";
        public const string CONTEXT_SHORTCUT_SPACE = "Space";

        /// <summary>
        /// First default names end in "(1)", so any numbering of later names has to keep this same
        /// pattern to stay consistent.
        /// </summary>
        public const string GROUP_FIRST_NAME = "Param. Set(1)";
        public const string LINK_GROUP_FIRST_NAME = "Link Group(1)";
        public const string CPT_LINK_FIRST_NAME = "Group(1)";

        /// <summary>
        /// Compared as plain strings, so they must match exactly, including case and the slash in
        /// the last one.
        /// </summary>
        public const string DD_SRC_NAME_PRMGRP_TREEVIEW = "ParametersTreeView";
        public const string DD_SRC_NAME_PRMLINKGRP_TREEVIEW = "ParameterLinkGroupTreeView";
        public const string DD_SRC_NAME_PRMGRP_DIAGRAMVIEW = "DiagramView";
        public const string DD_SRC_NAME_CPT_EDITOR = "view/widget";

        public const string ALL_PARAMETERS_NAME = "All Parameters";

        /// Windowsの基準DPI
        public const int WINDOWS_BASIC_DPI = 96;

        /// Windowsの基準PixelPerInch
        public const float WINDOWS_PIXEL_PER_INCH = 96.0F;

        /// Windowsの基準PointPerInch
        public const float WINDOWS_POINT_PER_INCH = 72.0F;

        /// ダブルバッファの設定
        public const int WS_EX_COMPOSITED = 0x02000000;

        /// <summary>
        ///  グループ名に使用できるcharの数
        /// </summary>
        public const int GROUPNAME_MAXBYTES = 39;

        /// <summary>
        /// InfoLabel外枠用Labelの高さ
        /// </summary>
        public const int INFOLBL_HEIGHT = 60;
    }

}

namespace Designer.UI
{

    /// <summary>
    /// With no explicit values, Color is 0 and Width is 1.
    /// </summary>
    internal enum PenDataType
    {
        /// <summary>
        /// 色類型
        /// </summary>
        Color,

        /// <summary>
        /// 太さ類型
        /// </summary>
        Width,
    }

}
