/*
 * Gives typed, static access to the embedded strings and images. Each property passes its own key
 * literal to one shared ResourceManager, using GetString for text and GetObject with a Bitmap cast
 * for pictures. The manager is made on the first property read and then kept, so its per-culture
 * resource sets are loaded once and reused. Every lookup passes the static Culture value; while
 * that is null, the manager uses the calling thread's current UI culture and falls back to the
 * neutral resources in this assembly. A key missing from the resources gives null, not an
 * exception.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Designer.Properties {
    /// <summary>
    /// Typed access to the strings and images in Properties/Resources.resx (embedded as
    /// Designer.Properties.Resources.resources). Written in the shape of a generated resource
    /// class; the images in the .resx are blank placeholders.
    /// </summary>
    internal class Resources {

        /// <summary>
        /// Null until the ResourceManager getter first runs; after that it holds the one manager
        /// every property uses for the life of the process.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Shared by all threads and all properties; null means each lookup follows
        /// CultureInfo.CurrentUICulture of the calling thread.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Every member is static and reads only static fields, so an instance carries no state;
        /// internal keeps creation inside this assembly.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        /// Every property below goes through this getter, so the manager is built by whichever
        /// resource is read first.
        /// </summary>
        internal static ResourceManager ResourceManager {
            get {
                // The null test makes creation lazy: nothing in the resource file is read until
                // some entry is asked for.
                if (resourceMan == null) {
                    // The base name must equal the embedded name
                    // Designer.Properties.Resources.resources without its extension. If the .resx
                    // moves to another namespace or folder, this literal must follow, or the first
                    // lookup throws MissingManifestResourceException. The assembly argument is
                    // where the neutral resources live and beside which culture satellites are
                    // searched.
                    resourceMan = new ResourceManager("Designer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this changes every later lookup of every property, including ones already read
        /// once; values already handed to callers are not refreshed.
        /// </summary>
        internal static CultureInfo Culture {
            get { return resourceCulture; }
            // Null restores lookups by the current UI culture. A culture without its own entry
            // falls back through its parents to the neutral resources, e.g. fr-CA, then fr, then
            // neutral.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// GetObject returns the stored object, and the explicit cast makes it a Bitmap. An entry
        /// that is not an image throws InvalidCastException here, while a missing key gives null,
        /// which the cast passes through, so a caller must allow a null image.
        /// </summary>
        internal static Bitmap CANCEL {
            // resourceCulture is read on each call rather than captured, so setting Culture later
            // still changes what this returns.
            get { return (Bitmap)ResourceManager.GetObject("CANCEL", resourceCulture); }
        }

        /// <summary>
        /// A separate key from CANCEL: names match whole and case-sensitively, since IgnoreCase is
        /// never set, so CANCEL never finds CANCEL_PRESS or the reverse.
        /// </summary>
        internal static Bitmap CANCEL_PRESS {
            get { return (Bitmap)ResourceManager.GetObject("CANCEL_PRESS", resourceCulture); }
        }

        /// <summary>
        /// GetString returns null when the key is absent and throws InvalidOperationException when
        /// the entry exists but is not a string, e.g. if an image were stored under this name.
        /// </summary>
        internal static string CHANGETYPE_AUTOMIXER_INFO {
            get { return ResourceManager.GetString("CHANGETYPE_AUTOMIXER_INFO", resourceCulture); }
        }

        /// <summary>
        /// The _OFF and _ON images are looked up independently; nothing ties the pair, so if the
        /// resources hold only one, the other property returns null.
        /// </summary>
        internal static Bitmap CLOSE_OFF {
            get { return (Bitmap)ResourceManager.GetObject("CLOSE_OFF", resourceCulture); }
        }

        internal static Bitmap CLOSE_ON {
            get { return (Bitmap)ResourceManager.GetObject("CLOSE_ON", resourceCulture); }
        }

        /// <summary>
        /// Passing resourceCulture lets a satellite assembly supply this text in another language;
        /// if the satellite lacks just this key, the neutral value from the main assembly is
        /// returned.
        /// </summary>
        internal static string CMN_CONFIRM {
            get { return ResourceManager.GetString("CMN_CONFIRM", resourceCulture); }
        }

        /// <summary>
        /// Like every string here, the value is returned exactly as stored; this class applies no
        /// formatting, so filling any placeholders in it is left to the caller.
        /// </summary>
        internal static string CMN_OVERWRITE {
            get { return ResourceManager.GetString("CMN_OVERWRITE", resourceCulture); }
        }

        /// <summary>
        /// COMPILE_ONLINE_TO_OFFLINE is read as a string, while icon_compile and TOOLBAR_COMPILE
        /// are read as images; the getter's call, not the name, decides the kind.
        /// </summary>
        internal static string COMPILE_ONLINE_TO_OFFLINE {
            get { return ResourceManager.GetString("COMPILE_ONLINE_TO_OFFLINE", resourceCulture); }
        }

        /// <summary>
        /// COMPONENT_MAX_COUNT and COMPONENT_MAX_COUNT_BASE are two unrelated entries: a key that
        /// is a prefix of another never matches it.
        /// </summary>
        internal static string COMPONENT_MAX_COUNT {
            get { return ResourceManager.GetString("COMPONENT_MAX_COUNT", resourceCulture); }
        }

        internal static string COMPONENT_MAX_COUNT_BASE {
            get { return ResourceManager.GetString("COMPONENT_MAX_COUNT_BASE", resourceCulture); }
        }

        /// <summary>
        /// COMPONENT_OFF and COMPONENT_ON share the COMPONENT_ prefix with the MAX_COUNT strings
        /// above but are images; pointing this getter at one of those string keys would make the
        /// Bitmap cast throw.
        /// </summary>
        internal static Bitmap COMPONENT_OFF {
            get { return (Bitmap)ResourceManager.GetObject("COMPONENT_OFF", resourceCulture); }
        }

        internal static Bitmap COMPONENT_ON {
            get { return (Bitmap)ResourceManager.GetObject("COMPONENT_ON", resourceCulture); }
        }

        /// <summary>
        /// The CPTLINK_ strings (no underscore inside) and the CPT_LINK_ images below are different
        /// names; keep each literal spelled exactly as in the .resx.
        /// </summary>
        internal static string CPTLINK_INVALID_DATA {
            get { return ResourceManager.GetString("CPTLINK_INVALID_DATA", resourceCulture); }
        }

        internal static string CPTLINK_MAX_ADD {
            get { return ResourceManager.GetString("CPTLINK_MAX_ADD", resourceCulture); }
        }

        internal static string CPTLINK_MAX_ADD_CPT {
            get { return ResourceManager.GetString("CPTLINK_MAX_ADD_CPT", resourceCulture); }
        }

        internal static string CPTLINK_NOT_PRM {
            get { return ResourceManager.GetString("CPTLINK_NOT_PRM", resourceCulture); }
        }

        /// <summary>
        /// Listed after the CPTLINK_ keys because entries run in ordinal key order, where the
        /// underscore follows every capital letter. Lookup is by name, so order affects only where
        /// a new entry is easy to find.
        /// </summary>
        internal static Bitmap CPT_LINK_ACTIVE {
            get { return (Bitmap)ResourceManager.GetObject("CPT_LINK_ACTIVE", resourceCulture); }
        }

        internal static Bitmap CPT_LINK_OFF {
            get { return (Bitmap)ResourceManager.GetObject("CPT_LINK_OFF", resourceCulture); }
        }

        internal static Bitmap CPT_LINK_ON {
            get { return (Bitmap)ResourceManager.GetObject("CPT_LINK_ON", resourceCulture); }
        }

        /// <summary>
        /// UNACTIVE is the key as stored; renaming only the property is harmless, but changing the
        /// literal without renaming the .resx entry makes this return null.
        /// </summary>
        internal static Bitmap CPT_LINK_UNACTIVE {
            get { return (Bitmap)ResourceManager.GetObject("CPT_LINK_UNACTIVE", resourceCulture); }
        }

        /// <summary>
        /// DIAL_BASE and DIAL_GRAY are separate images, and each read of either property calls the
        /// manager again rather than using a field of this class.
        /// </summary>
        internal static Bitmap DIAL_BASE {
            get { return (Bitmap)ResourceManager.GetObject("DIAL_BASE", resourceCulture); }
        }

        internal static Bitmap DIAL_GRAY {
            get { return (Bitmap)ResourceManager.GetObject("DIAL_GRAY", resourceCulture); }
        }

        internal static Bitmap FILE_SAVE {
            get { return (Bitmap)ResourceManager.GetObject("FILE_SAVE", resourceCulture); }
        }

        /// <summary>
        /// Text read under INIT_NAME_CPTRECT; as a plain GetString it returns null when both the
        /// culture-specific set and the neutral set lack the key.
        /// </summary>
        internal static string INIT_NAME_CPTRECT {
            get { return ResourceManager.GetString("INIT_NAME_CPTRECT", resourceCulture); }
        }

        internal static string INIT_NAME_USERBLOCK {
            get { return ResourceManager.GetString("INIT_NAME_USERBLOCK", resourceCulture); }
        }

        /// <summary>
        /// INPORT is spelled as the stored key; correcting it in the property name alone is
        /// harmless, but the literal must keep matching the .resx entry.
        /// </summary>
        internal static string INPORT_STYLE_FROM_PJ_CONFIRM {
            get { return ResourceManager.GetString("INPORT_STYLE_FROM_PJ_CONFIRM", resourceCulture); }
        }

        internal static string IOBLOCK_REPLICATE {
            get { return ResourceManager.GetString("IOBLOCK_REPLICATE", resourceCulture); }
        }

        internal static string LINKGRP_CPT_ADD {
            get { return ResourceManager.GetString("LINKGRP_CPT_ADD", resourceCulture); }
        }

        internal static string LINKGRP_MAX_ADD {
            get { return ResourceManager.GetString("LINKGRP_MAX_ADD", resourceCulture); }
        }

        /// <summary>
        /// LINKGRP_MAX_ADD_PRM extends the LINKGRP_MAX_ADD key above, yet it is looked up on its
        /// own, and either may be present without the other.
        /// </summary>
        internal static string LINKGRP_MAX_ADD_PRM {
            get { return ResourceManager.GetString("LINKGRP_MAX_ADD_PRM", resourceCulture); }
        }

        internal static string LINKGRP_NOT_COVERED_PRM {
            get { return ResourceManager.GetString("LINKGRP_NOT_COVERED_PRM", resourceCulture); }
        }

        internal static string LINKGRP_PRM_MIX {
            get { return ResourceManager.GetString("LINKGRP_PRM_MIX", resourceCulture); }
        }

        internal static string LINKGRP_SNAPSHOT_STORE {
            get { return ResourceManager.GetString("LINKGRP_SNAPSHOT_STORE", resourceCulture); }
        }

        /// <summary>
        /// The LINK_GROUP_ images follow the LINKGRP_ strings because, in ordinal order, the
        /// underscore sorts after G.
        /// </summary>
        internal static Bitmap LINK_GROUP_OFF {
            get { return (Bitmap)ResourceManager.GetObject("LINK_GROUP_OFF", resourceCulture); }
        }

        internal static Bitmap LINK_GROUP_ON {
            get { return (Bitmap)ResourceManager.GetObject("LINK_GROUP_ON", resourceCulture); }
        }

        internal static string MTXEDITOR_DLG_SHOW {
            get { return ResourceManager.GetString("MTXEDITOR_DLG_SHOW", resourceCulture); }
        }

        /// <summary>
        /// The MTXEDITOR_ prefix differs from the TOOLBAR_MTX_EDITOR image key below, so copying
        /// one prefix to build the other finds nothing.
        /// </summary>
        internal static string MTXEDITOR_ONLINE {
            get { return ResourceManager.GetString("MTXEDITOR_ONLINE", resourceCulture); }
        }

        internal static string NONGAP_ANC_MAX_SIZE {
            get { return ResourceManager.GetString("NONGAP_ANC_MAX_SIZE", resourceCulture); }
        }

        internal static Bitmap OK {
            get { return (Bitmap)ResourceManager.GetObject("OK", resourceCulture); }
        }

        internal static Bitmap OK_PRESS {
            get { return (Bitmap)ResourceManager.GetObject("OK_PRESS", resourceCulture); }
        }

        /// <summary>
        /// PARAMETERS_ entries sort before PARAMETER_GROUP_ and PARAMETER_MAX_COUNT because S comes
        /// before the underscore in ordinal order.
        /// </summary>
        internal static Bitmap PARAMETERS_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PARAMETERS_OFF", resourceCulture); }
        }

        internal static Bitmap PARAMETERS_ON {
            get { return (Bitmap)ResourceManager.GetObject("PARAMETERS_ON", resourceCulture); }
        }

        internal static Bitmap PARAMETER_GROUP_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PARAMETER_GROUP_OFF", resourceCulture); }
        }

        internal static Bitmap PARAMETER_GROUP_ON {
            get { return (Bitmap)ResourceManager.GetObject("PARAMETER_GROUP_ON", resourceCulture); }
        }

        internal static string PARAMETER_MAX_COUNT {
            get { return ResourceManager.GetString("PARAMETER_MAX_COUNT", resourceCulture); }
        }

        /// <summary>
        /// The PASTEPRMS_NOT_ texts are six separate keys; each property reads only its own, so
        /// another case needs both a new entry and a new property.
        /// </summary>
        internal static string PASTEPRMS_NOT_CMP {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_CMP", resourceCulture); }
        }

        internal static string PASTEPRMS_NOT_MULTI_COPY {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_MULTI_COPY", resourceCulture); }
        }

        internal static string PASTEPRMS_NOT_PRM {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_PRM", resourceCulture); }
        }

        internal static string PASTEPRMS_NOT_TYPE {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_TYPE", resourceCulture); }
        }

        internal static string PASTEPRMS_NOT_UNDER_DUGAN {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_UNDER_DUGAN", resourceCulture); }
        }

        internal static string PASTEPRMS_NOT_UNDER_PEQ {
            get { return ResourceManager.GetString("PASTEPRMS_NOT_UNDER_PEQ", resourceCulture); }
        }

        internal static string PASTE_NOT_INCOMPATIBLE {
            get { return ResourceManager.GetString("PASTE_NOT_INCOMPATIBLE", resourceCulture); }
        }

        internal static string PINCODE_INPUT_ERROR_DIFF {
            get { return ResourceManager.GetString("PINCODE_INPUT_ERROR_DIFF", resourceCulture); }
        }

        /// <summary>
        /// PIN_FIX and PIN_HOLD each have _OFF and _ON images: four lookups, none derived from
        /// another.
        /// </summary>
        internal static Bitmap PIN_FIX_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PIN_FIX_OFF", resourceCulture); }
        }

        internal static Bitmap PIN_FIX_ON {
            get { return (Bitmap)ResourceManager.GetObject("PIN_FIX_ON", resourceCulture); }
        }

        internal static Bitmap PIN_HOLD_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PIN_HOLD_OFF", resourceCulture); }
        }

        internal static Bitmap PIN_HOLD_ON {
            get { return (Bitmap)ResourceManager.GetObject("PIN_HOLD_ON", resourceCulture); }
        }

        /// <summary>
        /// PRINT_FIT and PRINT_NONE are read by GetString, unlike the PROPERTIES_ images that
        /// follow.
        /// </summary>
        internal static string PRINT_FIT {
            get { return ResourceManager.GetString("PRINT_FIT", resourceCulture); }
        }

        internal static string PRINT_NONE {
            get { return ResourceManager.GetString("PRINT_NONE", resourceCulture); }
        }

        /// <summary>
        /// The PROPERTIES_ keys sort before PROPGRID_ because, at the fifth letter, E precedes G.
        /// </summary>
        internal static Bitmap PROPERTIES_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_OFF", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_ON {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_ON", resourceCulture); }
        }

        /// <summary>
        /// The sort images come in AZ and CATE pairs, each with _OFF and _ON: four keys in all.
        /// </summary>
        internal static Bitmap PROPERTIES_SORT_AZ_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_SORT_AZ_OFF", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_SORT_AZ_ON {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_SORT_AZ_ON", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_SORT_CATE_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_SORT_CATE_OFF", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_SORT_CATE_ON {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_SORT_CATE_ON", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_STYLE_OFF {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_STYLE_OFF", resourceCulture); }
        }

        internal static Bitmap PROPERTIES_STYLE_ON {
            get { return (Bitmap)ResourceManager.GetObject("PROPERTIES_STYLE_ON", resourceCulture); }
        }

        /// <summary>
        /// The PROPGRID_ strings form the largest run of text keys. Each getter differs only in its
        /// literal, so a typo in one literal makes only that property return null.
        /// </summary>
        internal static string PROPGRID_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_BORDERCOLOR {
            get { return ResourceManager.GetString("PROPGRID_BORDERCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_BRUSHSTYLE {
            get { return ResourceManager.GetString("PROPGRID_BRUSHSTYLE", resourceCulture); }
        }

        internal static string PROPGRID_FONT {
            get { return ResourceManager.GetString("PROPGRID_FONT", resourceCulture); }
        }

        internal static string PROPGRID_FORECOLOR {
            get { return ResourceManager.GetString("PROPGRID_FORECOLOR", resourceCulture); }
        }

        /// <summary>
        /// IONODE, NODE, UNODE and TEXT each have their own PROPGRID_ keys even for matching fields
        /// such as FONT, and the plain PROPGRID_FONT above is yet another entry.
        /// </summary>
        internal static string PROPGRID_IONODE_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_IONODE_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_BORDERCOLOR {
            get { return ResourceManager.GetString("PROPGRID_IONODE_BORDERCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_BRUSHSTYLE {
            get { return ResourceManager.GetString("PROPGRID_IONODE_BRUSHSTYLE", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_FONT {
            get { return ResourceManager.GetString("PROPGRID_IONODE_FONT", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_FORECOLOR {
            get { return ResourceManager.GetString("PROPGRID_IONODE_FORECOLOR", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_LABEL {
            get { return ResourceManager.GetString("PROPGRID_IONODE_LABEL", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_LOCATION {
            get { return ResourceManager.GetString("PROPGRID_IONODE_LOCATION", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_SIZE {
            get { return ResourceManager.GetString("PROPGRID_IONODE_SIZE", resourceCulture); }
        }

        internal static string PROPGRID_IONODE_TEXTCOLOR {
            get { return ResourceManager.GetString("PROPGRID_IONODE_TEXTCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_LABEL {
            get { return ResourceManager.GetString("PROPGRID_LABEL", resourceCulture); }
        }

        /// <summary>
        /// These LINK_ keys are full PROPGRID_LINK_ names, distinct from the LINK_GROUP_ images;
        /// only the whole literal decides the match.
        /// </summary>
        internal static string PROPGRID_LINK_ALIGN {
            get { return ResourceManager.GetString("PROPGRID_LINK_ALIGN", resourceCulture); }
        }

        internal static string PROPGRID_LINK_AUTOBLOCKAVOID {
            get { return ResourceManager.GetString("PROPGRID_LINK_AUTOBLOCKAVOID", resourceCulture); }
        }

        internal static string PROPGRID_LINK_COLOR {
            get { return ResourceManager.GetString("PROPGRID_LINK_COLOR", resourceCulture); }
        }

        internal static string PROPGRID_LINK_FONT {
            get { return ResourceManager.GetString("PROPGRID_LINK_FONT", resourceCulture); }
        }

        internal static string PROPGRID_LINK_LABEL {
            get { return ResourceManager.GetString("PROPGRID_LINK_LABEL", resourceCulture); }
        }

        internal static string PROPGRID_LINK_LABELCOLOR {
            get { return ResourceManager.GetString("PROPGRID_LINK_LABELCOLOR", resourceCulture); }
        }

        /// <summary>
        /// LINEROUTING and ORTHOGONALLINESTYLE are written without inner underscores; adding one
        /// would name a different, absent entry.
        /// </summary>
        internal static string PROPGRID_LINK_LINEROUTING {
            get { return ResourceManager.GetString("PROPGRID_LINK_LINEROUTING", resourceCulture); }
        }

        internal static string PROPGRID_LINK_ORTHOGONAL {
            get { return ResourceManager.GetString("PROPGRID_LINK_ORTHOGONAL", resourceCulture); }
        }

        internal static string PROPGRID_LINK_ORTHOGONALLINESTYLE {
            get { return ResourceManager.GetString("PROPGRID_LINK_ORTHOGONALLINESTYLE", resourceCulture); }
        }

        internal static string PROPGRID_LINK_WIDTH {
            get { return ResourceManager.GetString("PROPGRID_LINK_WIDTH", resourceCulture); }
        }

        internal static string PROPGRID_LOCATION {
            get { return ResourceManager.GetString("PROPGRID_LOCATION", resourceCulture); }
        }

        internal static string PROPGRID_NODE_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_NODE_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_NODE_BORDERCOLOR {
            get { return ResourceManager.GetString("PROPGRID_NODE_BORDERCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_NODE_BRUSHSTYLE {
            get { return ResourceManager.GetString("PROPGRID_NODE_BRUSHSTYLE", resourceCulture); }
        }

        internal static string PROPGRID_NODE_FONT {
            get { return ResourceManager.GetString("PROPGRID_NODE_FONT", resourceCulture); }
        }

        internal static string PROPGRID_NODE_FORECOLOR {
            get { return ResourceManager.GetString("PROPGRID_NODE_FORECOLOR", resourceCulture); }
        }

        /// <summary>
        /// FROMENDSEGMENTLENGTHSTEP and the TOENDSEGMENTLENGTHSTEP key below are long single-word
        /// keys; a related entry must repeat them character for character.
        /// </summary>
        internal static string PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP {
            get { return ResourceManager.GetString("PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP", resourceCulture); }
        }

        internal static string PROPGRID_NODE_ID {
            get { return ResourceManager.GetString("PROPGRID_NODE_ID", resourceCulture); }
        }

        internal static string PROPGRID_NODE_LABEL {
            get { return ResourceManager.GetString("PROPGRID_NODE_LABEL", resourceCulture); }
        }

        internal static string PROPGRID_NODE_LOCATION {
            get { return ResourceManager.GetString("PROPGRID_NODE_LOCATION", resourceCulture); }
        }

        internal static string PROPGRID_NODE_NAME {
            get { return ResourceManager.GetString("PROPGRID_NODE_NAME", resourceCulture); }
        }

        internal static string PROPGRID_NODE_SIZE {
            get { return ResourceManager.GetString("PROPGRID_NODE_SIZE", resourceCulture); }
        }

        internal static string PROPGRID_NODE_TEXTCOLOR {
            get { return ResourceManager.GetString("PROPGRID_NODE_TEXTCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP {
            get { return ResourceManager.GetString("PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP", resourceCulture); }
        }

        internal static string PROPGRID_NODE_TYPE {
            get { return ResourceManager.GetString("PROPGRID_NODE_TYPE", resourceCulture); }
        }

        internal static string PROPGRID_SIZE {
            get { return ResourceManager.GetString("PROPGRID_SIZE", resourceCulture); }
        }

        internal static string PROPGRID_STRFORMAT_NAME_RECEIVER {
            get { return ResourceManager.GetString("PROPGRID_STRFORMAT_NAME_RECEIVER", resourceCulture); }
        }

        internal static string PROPGRID_STRFORMAT_NAME_TRANSMITTER {
            get { return ResourceManager.GetString("PROPGRID_STRFORMAT_NAME_TRANSMITTER", resourceCulture); }
        }

        internal static string PROPGRID_STYLE_CONFIRM {
            get { return ResourceManager.GetString("PROPGRID_STYLE_CONFIRM", resourceCulture); }
        }

        /// <summary>
        /// The three TERMINAL_ keys (BACKCOLOR, NAME, NAMECOLOR) are the only PROPGRID_ entries
        /// with that prefix; there is no TERMINAL font or size key here.
        /// </summary>
        internal static string PROPGRID_TERMINAL_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_TERMINAL_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TERMINAL_NAME {
            get { return ResourceManager.GetString("PROPGRID_TERMINAL_NAME", resourceCulture); }
        }

        internal static string PROPGRID_TERMINAL_NAMECOLOR {
            get { return ResourceManager.GetString("PROPGRID_TERMINAL_NAMECOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TEXTCOLOR {
            get { return ResourceManager.GetString("PROPGRID_TEXTCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_TEXT_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_BORDERCOLOR {
            get { return ResourceManager.GetString("PROPGRID_TEXT_BORDERCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_BORDERWIDTH {
            get { return ResourceManager.GetString("PROPGRID_TEXT_BORDERWIDTH", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_FONT {
            get { return ResourceManager.GetString("PROPGRID_TEXT_FONT", resourceCulture); }
        }

        /// <summary>
        /// HORIZONAL is spelled as in the key, while VERTICAL_ALIGNMENT further down is spelled in
        /// full, so neither key can be built from the other by swapping one word.
        /// </summary>
        internal static string PROPGRID_TEXT_HORIZONAL_ALIGNMENT {
            get { return ResourceManager.GetString("PROPGRID_TEXT_HORIZONAL_ALIGNMENT", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_LOCATION {
            get { return ResourceManager.GetString("PROPGRID_TEXT_LOCATION", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_SIZE {
            get { return ResourceManager.GetString("PROPGRID_TEXT_SIZE", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_TEXT {
            get { return ResourceManager.GetString("PROPGRID_TEXT_TEXT", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_TEXTCOLOR {
            get { return ResourceManager.GetString("PROPGRID_TEXT_TEXTCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_TEXT_VERTICAL_ALIGNMENT {
            get { return ResourceManager.GetString("PROPGRID_TEXT_VERTICAL_ALIGNMENT", resourceCulture); }
        }

        internal static string PROPGRID_TYPE {
            get { return ResourceManager.GetString("PROPGRID_TYPE", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_BACKCOLOR {
            get { return ResourceManager.GetString("PROPGRID_UNODE_BACKCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_BORDERCOLOR {
            get { return ResourceManager.GetString("PROPGRID_UNODE_BORDERCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_BRUSHSTYLE {
            get { return ResourceManager.GetString("PROPGRID_UNODE_BRUSHSTYLE", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_FONT {
            get { return ResourceManager.GetString("PROPGRID_UNODE_FONT", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_FORECOLOR {
            get { return ResourceManager.GetString("PROPGRID_UNODE_FORECOLOR", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_LABEL {
            get { return ResourceManager.GetString("PROPGRID_UNODE_LABEL", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_LOCATION {
            get { return ResourceManager.GetString("PROPGRID_UNODE_LOCATION", resourceCulture); }
        }

        /// <summary>
        /// LOCKMODE exists only under PROPGRID_UNODE_; no NODE or IONODE key with that ending
        /// appears here.
        /// </summary>
        internal static string PROPGRID_UNODE_LOCKMODE {
            get { return ResourceManager.GetString("PROPGRID_UNODE_LOCKMODE", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_SIZE {
            get { return ResourceManager.GetString("PROPGRID_UNODE_SIZE", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_TEXTCOLOR {
            get { return ResourceManager.GetString("PROPGRID_UNODE_TEXTCOLOR", resourceCulture); }
        }

        internal static string PROPGRID_UNODE_TYPE {
            get { return ResourceManager.GetString("PROPGRID_UNODE_TYPE", resourceCulture); }
        }

        internal static string PROPGRID_VIEW_COLOR {
            get { return ResourceManager.GetString("PROPGRID_VIEW_COLOR", resourceCulture); }
        }

        internal static string SAME_NAME_USED {
            get { return ResourceManager.GetString("SAME_NAME_USED", resourceCulture); }
        }

        /// <summary>
        /// Each SHORTCUT_ item has a _DESC key and an _OPE key, read separately; a caller reading
        /// both gets null for whichever one the resources lack.
        /// </summary>
        internal static string SHORTCUT_ALPHANUMERIC_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ALPHANUMERIC_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ALPHANUMERIC_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ALPHANUMERIC_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_ALT_MOUSE_DRAG_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ALT_MOUSE_DRAG_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ALT_MOUSE_DRAG_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ALT_MOUSE_DRAG_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_ASSIGN_PRM_CPT_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ASSIGN_PRM_CPT_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ASSIGN_PRM_CPT_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ASSIGN_PRM_CPT_OPE", resourceCulture); }
        }

        /// <summary>
        /// The SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_ keys sort after SHORTCUT_ASSIGN_PRM_CPT_OPE because
        /// P follows O; they are whole keys of their own, not variants resolved from the shorter
        /// one.
        /// </summary>
        internal static string SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CLOSE_WINDOW_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CLOSE_WINDOW_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CLOSE_WINDOW_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CLOSE_WINDOW_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_CLICK_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_CLICK_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_CLICK_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_CLICK_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_DRAG_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_DRAG_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_DRAG_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_DRAG_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_END_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_END_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_END_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_END_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_HOME_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_HOME_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_HOME_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_HOME_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_MOUSE_WHEEL_DESC {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_MOUSE_WHEEL_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_CTRL_MOUSE_WHEEL_OPE {
            get { return ResourceManager.GetString("SHORTCUT_CTRL_MOUSE_WHEEL_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_DRAG_DESC {
            get { return ResourceManager.GetString("SHORTCUT_DRAG_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_DRAG_OPE {
            get { return ResourceManager.GetString("SHORTCUT_DRAG_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_DUPLICATE_OBJECT_DESC {
            get { return ResourceManager.GetString("SHORTCUT_DUPLICATE_OBJECT_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_DUPLICATE_OBJECT_OPE {
            get { return ResourceManager.GetString("SHORTCUT_DUPLICATE_OBJECT_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_END_DESC {
            get { return ResourceManager.GetString("SHORTCUT_END_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_END_OPE {
            get { return ResourceManager.GetString("SHORTCUT_END_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_ESCAPE_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ESCAPE_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ESCAPE_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ESCAPE_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_HOME_DESC {
            get { return ResourceManager.GetString("SHORTCUT_HOME_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_HOME_OPE {
            get { return ResourceManager.GetString("SHORTCUT_HOME_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_KEYDOWN_DESC {
            get { return ResourceManager.GetString("SHORTCUT_KEYDOWN_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_KEYDOWN_OPE {
            get { return ResourceManager.GetString("SHORTCUT_KEYDOWN_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_KEYLEFT_DESC {
            get { return ResourceManager.GetString("SHORTCUT_KEYLEFT_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_KEYLEFT_OPE {
            get { return ResourceManager.GetString("SHORTCUT_KEYLEFT_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_KEYRIGHT_DESC {
            get { return ResourceManager.GetString("SHORTCUT_KEYRIGHT_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_KEYRIGHT_OPE {
            get { return ResourceManager.GetString("SHORTCUT_KEYRIGHT_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_KEYUP_DESC {
            get { return ResourceManager.GetString("SHORTCUT_KEYUP_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_KEYUP_OPE {
            get { return ResourceManager.GetString("SHORTCUT_KEYUP_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_LINE_ROUTING_DESC {
            get { return ResourceManager.GetString("SHORTCUT_LINE_ROUTING_DESC", resourceCulture); }
        }

        /// <summary>
        /// LINE_ROUTING_MULTI_DESC sits between LINE_ROUTING_DESC and LINE_ROUTING_OPE because
        /// ordinal order compares D, M and O at that position.
        /// </summary>
        internal static string SHORTCUT_LINE_ROUTING_MULTI_DESC {
            get { return ResourceManager.GetString("SHORTCUT_LINE_ROUTING_MULTI_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_LINE_ROUTING_MULTI_OPE {
            get { return ResourceManager.GetString("SHORTCUT_LINE_ROUTING_MULTI_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_LINE_ROUTING_OPE {
            get { return ResourceManager.GetString("SHORTCUT_LINE_ROUTING_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_LINK_MASTER_DESC {
            get { return ResourceManager.GetString("SHORTCUT_LINK_MASTER_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_LINK_MASTER_OPE {
            get { return ResourceManager.GetString("SHORTCUT_LINK_MASTER_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_MOUSE_WHEEL_DESC {
            get { return ResourceManager.GetString("SHORTCUT_MOUSE_WHEEL_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_MOUSE_WHEEL_OPE {
            get { return ResourceManager.GetString("SHORTCUT_MOUSE_WHEEL_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_NOMINAL_DESC {
            get { return ResourceManager.GetString("SHORTCUT_NOMINAL_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_NOMINAL_OPE {
            get { return ResourceManager.GetString("SHORTCUT_NOMINAL_OPE", resourceCulture); }
        }

        /// <summary>
        /// OFFLINE precedes ONLINE only by ordinal order (F before N); the two entries are
        /// independent.
        /// </summary>
        internal static string SHORTCUT_OFFLINE_DESC {
            get { return ResourceManager.GetString("SHORTCUT_OFFLINE_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_OFFLINE_OPE {
            get { return ResourceManager.GetString("SHORTCUT_OFFLINE_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_ONLINE_DESC {
            get { return ResourceManager.GetString("SHORTCUT_ONLINE_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_ONLINE_OPE {
            get { return ResourceManager.GetString("SHORTCUT_ONLINE_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_PAGEDOWN_DESC {
            get { return ResourceManager.GetString("SHORTCUT_PAGEDOWN_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_PAGEDOWN_OPE {
            get { return ResourceManager.GetString("SHORTCUT_PAGEDOWN_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_PAGEUP_DESC {
            get { return ResourceManager.GetString("SHORTCUT_PAGEUP_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_PAGEUP_OPE {
            get { return ResourceManager.GetString("SHORTCUT_PAGEUP_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_ALT_MOUSE_DRAG_DESC {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_ALT_MOUSE_DRAG_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_ALT_MOUSE_DRAG_OPE {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_ALT_MOUSE_DRAG_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_CLICK_DESC {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_CLICK_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_CLICK_OPE {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_CLICK_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_MOUSE_DRAG_DESC {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_MOUSE_DRAG_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_MOUSE_DRAG_OPE {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_MOUSE_DRAG_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_MOUSE_WHEEL_DESC {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_MOUSE_WHEEL_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_SHIFT_MOUSE_WHEEL_OPE {
            get { return ResourceManager.GetString("SHORTCUT_SHIFT_MOUSE_WHEEL_OPE", resourceCulture); }
        }

        internal static string SHORTCUT_STAMP_MODE_DESC {
            get { return ResourceManager.GetString("SHORTCUT_STAMP_MODE_DESC", resourceCulture); }
        }

        internal static string SHORTCUT_STAMP_MODE_OPE {
            get { return ResourceManager.GetString("SHORTCUT_STAMP_MODE_OPE", resourceCulture); }
        }

        internal static string SOLMEVAN_DIALOG_INFORMATION {
            get { return ResourceManager.GetString("SOLMEVAN_DIALOG_INFORMATION", resourceCulture); }
        }

        internal static string SOLMEVAN_MAX_COUNT {
            get { return ResourceManager.GetString("SOLMEVAN_MAX_COUNT", resourceCulture); }
        }

        internal static string STATUSBAR_FIND {
            get { return ResourceManager.GetString("STATUSBAR_FIND", resourceCulture); }
        }

        internal static string STATUSBAR_RUBBERBANDING {
            get { return ResourceManager.GetString("STATUSBAR_RUBBERBANDING", resourceCulture); }
        }

        internal static string STATUSBAR_STAMP {
            get { return ResourceManager.GetString("STATUSBAR_STAMP", resourceCulture); }
        }

        internal static string STYLE_INITIALIZE_CONFIRM {
            get { return ResourceManager.GetString("STYLE_INITIALIZE_CONFIRM", resourceCulture); }
        }

        /// <summary>
        /// The TEXTBOX_CONTEXT_ entries are six separate strings, COPY through UNDO in ordinal
        /// order.
        /// </summary>
        internal static string TEXTBOX_CONTEXT_COPY {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_COPY", resourceCulture); }
        }

        internal static string TEXTBOX_CONTEXT_CUT {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_CUT", resourceCulture); }
        }

        internal static string TEXTBOX_CONTEXT_DELETE {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_DELETE", resourceCulture); }
        }

        internal static string TEXTBOX_CONTEXT_PASTE {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_PASTE", resourceCulture); }
        }

        internal static string TEXTBOX_CONTEXT_SELECTALL {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_SELECTALL", resourceCulture); }
        }

        internal static string TEXTBOX_CONTEXT_UNDO {
            get { return ResourceManager.GetString("TEXTBOX_CONTEXT_UNDO", resourceCulture); }
        }

        /// <summary>
        /// The TOOLBAR_ images run in ordinal order, so ALIGN_BTM comes before ALIGN_HORI_CENTER;
        /// lookup ignores that order and matches only the literal.
        /// </summary>
        internal static Bitmap TOOLBAR_ALIGN_BTM {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_BTM", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ALIGN_HORI_CENTER {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_HORI_CENTER", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ALIGN_LEFT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_LEFT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ALIGN_RIGHT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_RIGHT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ALIGN_TOPS {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_TOPS", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ALIGN_VER_CENTER {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ALIGN_VER_CENTER", resourceCulture); }
        }

        /// <summary>
        /// TOOLBAR_COMPILE, icon_compile and icon_compile_disable are three separate images with no
        /// fallback between them.
        /// </summary>
        internal static Bitmap TOOLBAR_COMPILE {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_COMPILE", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_COPY {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_COPY", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_CUT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_CUT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_DISTRIBUTE_HORIZONTALLY {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_DISTRIBUTE_HORIZONTALLY", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_DISTRIBUTE_VERTICALLY {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_DISTRIBUTE_VERTICALLY", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_MTX_EDITOR {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_MTX_EDITOR", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_PASTE {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_PASTE", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_PRESET {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_PRESET", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_PRINT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_PRINT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_REDO {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_REDO", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_SAME_HEIGHT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_SAME_HEIGHT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_SAME_WIDTH {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_SAME_WIDTH", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_UNDO {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_UNDO", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ZOOM_FIT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ZOOM_FIT", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ZOOM_NORMAL {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ZOOM_NORMAL", resourceCulture); }
        }

        internal static Bitmap TOOLBAR_ZOOM_OUT {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ZOOM_OUT", resourceCulture); }
        }

        /// <summary>
        /// ZOON_IN is the stored key and sorts after ZOOM_OUT because N follows M; writing ZOOM_IN
        /// in the literal would return null.
        /// </summary>
        internal static Bitmap TOOLBAR_ZOON_IN {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBAR_ZOON_IN", resourceCulture); }
        }

        /// <summary>
        /// The TOOLBER_ keys are spelled that way in the resources and sort after every TOOLBAR_
        /// key; no TOOLBAR_ name finds them.
        /// </summary>
        internal static Bitmap TOOLBER_TRACE_SIGNAL_PATH_OFF {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBER_TRACE_SIGNAL_PATH_OFF", resourceCulture); }
        }

        internal static Bitmap TOOLBER_TRACE_SIGNAL_PATH_ON {
            get { return (Bitmap)ResourceManager.GetObject("TOOLBER_TRACE_SIGNAL_PATH_ON", resourceCulture); }
        }

        internal static string TRANSACTION_DELETE {
            get { return ResourceManager.GetString("TRANSACTION_DELETE", resourceCulture); }
        }

        /// <summary>
        /// The TREE_ADD_ strings come as a group key and a _MEMBER key for each of CPTLINKGROUP,
        /// LINKGROUP and PARAMETERSET: six keys, each looked up alone.
        /// </summary>
        internal static string TREE_ADD_CPTLINKGROUP {
            get { return ResourceManager.GetString("TREE_ADD_CPTLINKGROUP", resourceCulture); }
        }

        internal static string TREE_ADD_CPTLINKGROUP_MEMBER {
            get { return ResourceManager.GetString("TREE_ADD_CPTLINKGROUP_MEMBER", resourceCulture); }
        }

        internal static string TREE_ADD_LINKGROUP {
            get { return ResourceManager.GetString("TREE_ADD_LINKGROUP", resourceCulture); }
        }

        internal static string TREE_ADD_LINKGROUP_MEMBER {
            get { return ResourceManager.GetString("TREE_ADD_LINKGROUP_MEMBER", resourceCulture); }
        }

        internal static string TREE_ADD_PARAMETERSET {
            get { return ResourceManager.GetString("TREE_ADD_PARAMETERSET", resourceCulture); }
        }

        internal static string TREE_ADD_PARAMETERSET_MEMBER {
            get { return ResourceManager.GetString("TREE_ADD_PARAMETERSET_MEMBER", resourceCulture); }
        }

        /// <summary>
        /// The TREE_ images after the strings are Bitmaps, so the same cast rules as for CANCEL
        /// apply: a wrong type throws, and an absent key gives null.
        /// </summary>
        internal static Bitmap TREE_COMPONENT {
            get { return (Bitmap)ResourceManager.GetObject("TREE_COMPONENT", resourceCulture); }
        }

        internal static Bitmap TREE_DEVICE {
            get { return (Bitmap)ResourceManager.GetObject("TREE_DEVICE", resourceCulture); }
        }

        internal static Bitmap TREE_FOLDER {
            get { return (Bitmap)ResourceManager.GetObject("TREE_FOLDER", resourceCulture); }
        }

        internal static Bitmap TREE_GROUP {
            get { return (Bitmap)ResourceManager.GetObject("TREE_GROUP", resourceCulture); }
        }

        internal static Bitmap TREE_OBJGROUP {
            get { return (Bitmap)ResourceManager.GetObject("TREE_OBJGROUP", resourceCulture); }
        }

        /// <summary>
        /// TREE_OBJGROUP_PROTECT is fetched by its own key; nothing here derives it from
        /// TREE_OBJGROUP.
        /// </summary>
        internal static Bitmap TREE_OBJGROUP_PROTECT {
            get { return (Bitmap)ResourceManager.GetObject("TREE_OBJGROUP_PROTECT", resourceCulture); }
        }

        internal static Bitmap TREE_RECEIVER {
            get { return (Bitmap)ResourceManager.GetObject("TREE_RECEIVER", resourceCulture); }
        }

        internal static Bitmap TREE_TRANSMITTER {
            get { return (Bitmap)ResourceManager.GetObject("TREE_TRANSMITTER", resourceCulture); }
        }

        internal static string USERBLOCK_IN_DEF_CPT {
            get { return ResourceManager.GetString("USERBLOCK_IN_DEF_CPT", resourceCulture); }
        }

        internal static string USERBLOCK_PROTECT_COPY {
            get { return ResourceManager.GetString("USERBLOCK_PROTECT_COPY", resourceCulture); }
        }

        /// <summary>
        /// The USERBLOCK_PROTECT_ texts come as COPY, DELETE and EDIT: three separate keys.
        /// </summary>
        internal static string USERBLOCK_PROTECT_DELETE {
            get { return ResourceManager.GetString("USERBLOCK_PROTECT_DELETE", resourceCulture); }
        }

        internal static string USERBLOCK_PROTECT_EDIT {
            get { return ResourceManager.GetString("USERBLOCK_PROTECT_EDIT", resourceCulture); }
        }

        /// <summary>
        /// Lower-case keys follow all capital ones because ordinal order puts a to z after A to Z.
        /// copy is a separate entry from TOOLBAR_COPY and icon_copy, and COPY in capitals would not
        /// find it.
        /// </summary>
        internal static Bitmap copy {
            get { return (Bitmap)ResourceManager.GetObject("copy", resourceCulture); }
        }

        internal static Bitmap cut {
            get { return (Bitmap)ResourceManager.GetObject("cut", resourceCulture); }
        }

        /// <summary>
        /// Several icon_ images have a _disable partner, and three also have an _on one; a missing
        /// partner returns null rather than falling back to the base image.
        /// </summary>
        internal static Bitmap icon_audio_tuning {
            get { return (Bitmap)ResourceManager.GetObject("icon_audio_tuning", resourceCulture); }
        }

        internal static Bitmap icon_audio_tuning_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_audio_tuning_disable", resourceCulture); }
        }

        internal static Bitmap icon_bluetooth {
            get { return (Bitmap)ResourceManager.GetObject("icon_bluetooth", resourceCulture); }
        }

        internal static Bitmap icon_bluetooth_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_bluetooth_disable", resourceCulture); }
        }

        internal static Bitmap icon_calls_dialer {
            get { return (Bitmap)ResourceManager.GetObject("icon_calls_dialer", resourceCulture); }
        }

        internal static Bitmap icon_check {
            get { return (Bitmap)ResourceManager.GetObject("icon_check", resourceCulture); }
        }

        internal static Bitmap icon_compile {
            get { return (Bitmap)ResourceManager.GetObject("icon_compile", resourceCulture); }
        }

        internal static Bitmap icon_compile_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_compile_disable", resourceCulture); }
        }

        internal static Bitmap icon_component_invalid {
            get { return (Bitmap)ResourceManager.GetObject("icon_component_invalid", resourceCulture); }
        }

        internal static Bitmap icon_copy {
            get { return (Bitmap)ResourceManager.GetObject("icon_copy", resourceCulture); }
        }

        internal static Bitmap icon_cut {
            get { return (Bitmap)ResourceManager.GetObject("icon_cut", resourceCulture); }
        }

        /// <summary>
        /// icon_device_mute has both a _disable and an _on partner, each fetched by its own full
        /// key.
        /// </summary>
        internal static Bitmap icon_device_mute {
            get { return (Bitmap)ResourceManager.GetObject("icon_device_mute", resourceCulture); }
        }

        internal static Bitmap icon_device_mute_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_device_mute_disable", resourceCulture); }
        }

        internal static Bitmap icon_device_mute_on {
            get { return (Bitmap)ResourceManager.GetObject("icon_device_mute_on", resourceCulture); }
        }

        internal static Bitmap icon_logic {
            get { return (Bitmap)ResourceManager.GetObject("icon_logic", resourceCulture); }
        }

        internal static Bitmap icon_logic_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_logic_disable", resourceCulture); }
        }

        internal static Bitmap icon_logic_on {
            get { return (Bitmap)ResourceManager.GetObject("icon_logic_on", resourceCulture); }
        }

        internal static Bitmap icon_mic_mute {
            get { return (Bitmap)ResourceManager.GetObject("icon_mic_mute", resourceCulture); }
        }

        internal static Bitmap icon_mic_mute_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_mic_mute_disable", resourceCulture); }
        }

        internal static Bitmap icon_mic_mute_on {
            get { return (Bitmap)ResourceManager.GetObject("icon_mic_mute_on", resourceCulture); }
        }

        internal static Bitmap icon_mouse_pin {
            get { return (Bitmap)ResourceManager.GetObject("icon_mouse_pin", resourceCulture); }
        }

        internal static Bitmap icon_paste {
            get { return (Bitmap)ResourceManager.GetObject("icon_paste", resourceCulture); }
        }

        /// <summary>
        /// icon_probe_monitor1 and icon_probe_monitor2 are two entries; the trailing digit is part
        /// of each key, not an index this class computes.
        /// </summary>
        internal static Bitmap icon_probe_monitor1 {
            get { return (Bitmap)ResourceManager.GetObject("icon_probe_monitor1", resourceCulture); }
        }

        internal static Bitmap icon_probe_monitor2 {
            get { return (Bitmap)ResourceManager.GetObject("icon_probe_monitor2", resourceCulture); }
        }

        internal static Bitmap icon_probe_oscillator {
            get { return (Bitmap)ResourceManager.GetObject("icon_probe_oscillator", resourceCulture); }
        }

        internal static Bitmap icon_sip {
            get { return (Bitmap)ResourceManager.GetObject("icon_sip", resourceCulture); }
        }

        internal static Bitmap icon_sip_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_sip_disable", resourceCulture); }
        }

        internal static Bitmap icon_tools {
            get { return (Bitmap)ResourceManager.GetObject("icon_tools", resourceCulture); }
        }

        internal static Bitmap icon_tools_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_tools_disable", resourceCulture); }
        }

        internal static Bitmap icon_transport {
            get { return (Bitmap)ResourceManager.GetObject("icon_transport", resourceCulture); }
        }

        internal static Bitmap icon_transport_disable {
            get { return (Bitmap)ResourceManager.GetObject("icon_transport_disable", resourceCulture); }
        }

        /// <summary>
        /// object_receiver and object_transmitter are images read with GetObject, unlike the
        /// PROPGRID_STRFORMAT_NAME_ strings with the same words, which GetString reads.
        /// </summary>
        internal static Bitmap object_receiver {
            get { return (Bitmap)ResourceManager.GetObject("object_receiver", resourceCulture); }
        }

        internal static Bitmap object_transmitter {
            get { return (Bitmap)ResourceManager.GetObject("object_transmitter", resourceCulture); }
        }

        /// <summary>
        /// paste comes last in ordinal order; a new lower-case key that sorts after it goes below
        /// it, though any position works for lookup.
        /// </summary>
        internal static Bitmap paste {
            get { return (Bitmap)ResourceManager.GetObject("paste", resourceCulture); }
        }
    }
}
