/*
 * Collects string identifiers as public const fields of one static class that has no state and no
 * methods, so there is no call order to keep and the only contract is the exact text of each
 * value. The regions group the keys, but the value prefix varies within them: sc_cmd: keys come
 * first, then main_window_, editor_ and view_get_ keys, a long run of designer_ keys, asc_cmd: and
 * view_cmd: request keys, and ntf_cmd: and designer_notify_ notification keys. Because the fields
 * are const, C# copies each value into the code that reads it when that code is compiled, so a
 * changed value takes effect there only after a rebuild. Const also lets these names serve as
 * switch case labels and attribute arguments, which static readonly fields could not.
 */
namespace Designer
{
    /// <summary>
    ///at, cmd name list
    /// </summary>
    public static class MACMD
    {
        #region cloud side controll

        /// <summary>
        /// Each value in this region is sc_cmd: followed by a lowercase key, and the key does not
        /// always repeat the constant name word for word: DEVICE maps to sc_cmd:dev. When tracing a
        /// command, search by value as well as by name.
        /// </summary>
        public const string DEVICE = "sc_cmd:dev";
        public const string MODEL_DESC_DATA = "sc_cmd:model_desc_data";
        public const string CARD_DESC_DATA = "sc_cmd:card_desc_data";
        public const string WORKING_FOLDER = "sc_cmd:working_folder";
        public const string PREFERENCE = "sc_cmd:preference";
        public const string NIC = "sc_cmd:nic";
        /// <summary>
        /// CURRENT_NIC's value is sc_cmd:cur_nic, which does not begin with sc_cmd:nic, so a prefix
        /// test on NIC's value would not also catch it.
        /// </summary>
        public const string CURRENT_NIC = "sc_cmd:cur_nic";
        public const string DETECT_INFO = "sc_cmd:detect_info";
        public const string ZONE_ALL = "sc_cmd:zone_all";
        /// <summary>
        /// sc_cmd:zone is the leading text of ZONE_ALL, ZONEITEM, ZONE_SOLO and the other zone
        /// keys. Compare with equality, not StartsWith, or sc_cmd:zone_all would also match ZONE.
        /// </summary>
        public const string ZONE = "sc_cmd:zone";
        public const string ZONEITEM = "sc_cmd:zoneitem";
        public const string ZONEITEM_ENABLED = "sc_cmd:zoneitem_enable";
        public const string ZONE_SOLO = "sc_cmd:zone_solo";
        /// <summary>
        /// The same nesting holds here: sc_cmd:zone_eq_band is the leading text of the _sharing and
        /// _bypass values below it.
        /// </summary>
        public const string ZONE_EQ_BAND = "sc_cmd:zone_eq_band";
        public const string ZONE_EQ_BAND_SHARING = "sc_cmd:zone_eq_band_sharing";
        public const string ZONE_EQ_BAND_BYPASS = "sc_cmd:zone_eq_band_bypass";
        public const string ZONE_MASTER_PARAMETER = "sc_cmd:zone_master_parameter";
        public const string ZONE_PARAMETER = "sc_cmd:zone_parameter";
        public const string EXTERNAL_DEVICE = "sc_cmd:external_device";
        public const string DANTE_VIRTUAL_DEVICE = "sc_cmd:dante_virtual_device";
        public const string DANTE_EXTERNAL_DEVICE = "sc_cmd:dante_external_device";
        public const string UDGROUP = "sc_cmd:udgroup";
        /// <summary>
        /// LINKED_PRESET's value is the leading text of LINKED_PRESETITEM's. The two udgroup_ keys
        /// repeat that base and item pair under the udgroup wording.
        /// </summary>
        public const string LINKED_PRESET = "sc_cmd:linked_preset";
        public const string LINKED_PRESETITEM = "sc_cmd:linked_presetitem";
        public const string UDGROUP_LINKED_PRESET = "sc_cmd:udgroup_linked_preset";
        public const string UDGROUP_LINKED_PRESETITEM = "sc_cmd:udgroup_linked_presetitem";
        public const string SYSTEM = "sc_cmd:system";
        public const string SOLO_MODE = "sc_cmd:solo_mode";
        /// <summary>
        /// The sc_cmd:project_ keys here are separate from PROJECT_NEW, PROJECT_LOAD and
        /// PROJECT_SAVE in the main window region, which carry main_window_ values, so the word
        /// project in a name does not place a constant in this group.
        /// </summary>
        public const string PROJECT_MODIFY = "sc_cmd:project_modify";
        public const string PROJECT_FILE = "sc_cmd:project_file";
        public const string PROJECT_BACKUP = "sc_cmd:project_backup";
        public const string COPY_COMPATIBLE = "sc_cmd:copy_compatible";
        public const string COPY_OBJECT_INFO = "sc_cmd:copy_object_info";
        public const string COPY_CAD_DATA = "sc_cmd:copy_cad_data";
        /// <summary>
        /// These sc_cmd:style_ keys are distinct from the designer_style_ keys such as STYLE_SAVE
        /// and STYLE_LOAD further down. STYLE_IMPORT's value is also the leading text of
        /// STYLE_IMPORT_IN_PROJECT's value.
        /// </summary>
        public const string STYLE_EXPORT = "sc_cmd:style_export";
        public const string STYLE_IMPORT = "sc_cmd:style_import";
        public const string STYLE_IMPORT_IN_PROJECT = "sc_cmd:style_import_in_project";
        public const string STYLE_IN_PROJECT = "sc_cmd:style_in_project";
        public const string OBJECT_CLASS = "sc_cmd:object_class";
        /// <summary>
        /// Unit IDs appear under several prefixes: this sc_cmd:available_unitid_list key,
        /// DEVICE_UNITID's designer_device_unitid, REQ_SET_DEVICE_UNITID's
        /// asc_cmd:set_device_unitid and NOTIFY_SET_DEVICE_UNITID's
        /// designer_notify_set_device_unitid.
        /// </summary>
        public const string AVAILABLE_UNITID_LIST = "sc_cmd:available_unitid_list";
        public const string COMPILE = "sc_cmd:compile";
        /// <summary>
        /// SHEET_DATA and SHEET_DATA_LIST differ only by the _list suffix, the same single and list
        /// pairing used by SHEET_INFO and OBJECT_INFO with their _LIST forms in the designer
        /// region.
        /// </summary>
        public const string SHEET_DATA = "sc_cmd:sheet_data";
        public const string SHEET_DATA_LIST = "sc_cmd:sheet_data_list";

        #endregion cloud side controll

        #region main window
        /// <summary>
        /// Every value in this region begins with main_window_ and has no colon, unlike the sc_cmd:
        /// keys above, so splitting on a colon yields no prefix for these.
        /// </summary>
        public const string PROJECT_NEW = "main_window_project_new";
        public const string PROJECT_LOAD = "main_window_project_load";
        public const string PROJECT_SAVE = "main_window_project_save";
        public const string SHOW_ALERT_POPUP = "main_window_show_alert_popup";
        /// <summary>
        /// The value shortens the group wording to udgroup, as the sc_cmd:udgroup keys and
        /// USER_DEFINED_GROUP_LABEL's designer_udgroup_label do. CREATE_GROUP and UNPACK_GROUP
        /// spell out user_defined_group instead.
        /// </summary>
        public const string SHOW_USER_DEFINED_GROUP_LINKED_PRESET_DIALOG = "main_window_show_udgroup_linked_preset_dialog";
        public const string SHOW_RECALL_SPEAKER_PRESETS_DIALOG = "main_window_show_recall_speaker_presets_dialog";
        public const string SHOW_SYNC_DIALOG = "main_window_show_sync_dialog";
        public const string SHOW_OFFLINE_DIALOG = "main_window_show_offline_dialog";
        public const string SHOW_SHEET_SELECT_DIALOG = "main_window_show_sheet_select_dialog";
        public const string SHOW_MESSAGE_BOX = "main_window_show_message_box";
        public const string SHOW_INPUT_DIALOG = "main_window_show_input_dialog";
        public const string SHOW_EXTERNAL_DEVICES_DIALOG = "main_window_show_external_devices_dialog";
        /// <summary>
        /// Unlike the other SHOW_ constants in this region, this value has no show_ segment. It is
        /// also distinct from CURRENT_SHEET's designer_current_sheet, so the two constants are not
        /// interchangeable.
        /// </summary>
        public const string SHOW_CURRENT_SHEET = "main_window_current_sheet";
        public const string SHOW_OBJECT_SELECT_DIALOG = "main_window_show_object_select_dialog";
        public const string SHOW_COMPONENT_DIALOG = "main_window_show_component_dialog";
        public const string SHOW_SETTING_DIALOG = "main_window_show_setting_dialog";
        public const string SHOW_YDIF_CONFIG_WIZARD_DIALOG = "main_window_show_ydif_config_wizard_dialog";
        /// <summary>
        /// Neither of these two values contains the list wording of its constant name.
        /// REMOTE_SETUP_CPT_LIST maps to main_window_remote_setup_component.
        /// </summary>
        public const string REMOTE_SETUP_CPT_LIST = "main_window_remote_setup_component";
        public const string REMOTE_SETUP_PARAM_LIST = "main_window_remote_setup_parameter";
        public const string ALT_KEY_INPUT = "main_window_alt_key_input";
        public const string PARAMETER_SET_ASSIGNS = "main_window_parameter_set_assigns";
        #endregion main window

        #region sub windows
        
        #region editor        
        /// <summary>
        /// Only the first six keys in the editor region use the editor_ prefix, so membership in a
        /// region does not follow the value prefix.
        /// </summary>
        public const string SHOW_EDITOR = "editor_show_editor";
        public const string HIDE_EDITOR = "editor_hide_editor";
        public const string CLOSE_EDITOR = "editor_close_editor";
        public const string LOCK_EDITOR = "editor_lock_editor";
        public const string UNLOCK_EDITOR = "editor_unlock_editor";
        public const string UPDATE_EDITOR = "editor_update_editor";
        /// <summary>
        /// The three _ALL_ keys match SHOW_EDITOR, HIDE_EDITOR and CLOSE_EDITOR by name but carry
        /// main_window_ values. A filter on editor_ would not see them.
        /// </summary>
        public const string SHOW_ALL_EDITOR = "main_window_show_all_editor";
        public const string HIDE_ALL_EDITOR = "main_window_hide_all_editor";
        public const string CLOSE_ALL_EDITOR = "main_window_close_all_editor";
        /// <summary>
        /// LOCALIZE_MESSAGE, SVG_TO_PNG_IMAGE and SCALE share the view_get_ prefix with
        /// PRM_DRAG_STRING below. Their key text differs from their names; LOCALIZE_MESSAGE maps to
        /// view_get_message.
        /// </summary>
        public const string LOCALIZE_MESSAGE = "view_get_message";
        public const string SVG_TO_PNG_IMAGE = "view_get_svg_to_png_image";
        public const string SCALE = "view_get_scale";
        #endregion editor
                
    #region designer
        /// <summary>
        /// PRM_DRAG_STRING is the only designer-region value that starts with view_get_. Every
        /// other entry from LIST_BRUSH_STYLES through PARAMETER_PASTE starts with designer_.
        /// </summary>
        public const string PRM_DRAG_STRING = "view_get_prm_drag_string";
        /// <summary>
        /// Several LIST_ keys share their last words with a designer_ key further down. For
        /// example, LIST_LINE_DASHES matches LINE_DASHES and LIST_LINK_ROUTINGS matches
        /// LINK_ROUTING.
        /// </summary>
        public const string LIST_BRUSH_STYLES = "designer_list_brush_styles";
        public const string LIST_POLYGON_STYLES = "designer_list_polygon_styles";
        public const string LIST_LINK_ALIGNMENTS = "designer_list_link_alignments";
        public const string LIST_LINK_ROUTINGS = "designer_list_link_routings";
        public const string LIST_LINK_STYLES = "designer_list_link_styles";
        public const string LIST_TEXT_VERTICAL_ALIGNMENTS = "designer_list_text_vertical_alignments";
        public const string LIST_TEXT_HORIZONTAL_ALIGNMENTS = "designer_list_text_horizontal_alignments";
        public const string LIST_LINE_DASHES = "designer_list_line_dashes";
        /// <summary>
        /// The value reads device_sheet_layer_types, with a sheet segment that the constant name
        /// leaves out.
        /// </summary>
        public const string LIST_DEVICE_LAYER_TYPES = "designer_list_device_sheet_layer_types";
        public const string LIST_DEVICE_MODELS = "designer_list_device_models";
        public const string DEBUG_PROPERTIES = "designer_debug_properties";
        /// <summary>
        /// FUNC_ENABLE puts enable at the end of its value, designer_func_enable, so a
        /// designer_enable_ prefix test does not match it.
        /// </summary>
        public const string FUNC_ENABLE = "designer_func_enable";
        /// <summary>
        /// Of the sixteen ENABLE_ keys from here to ENABLE_BUNDLE_WIRES, thirteen share their final
        /// words with another key: ENABLE_UNDO with SHEET_UNDO, ENABLE_CUT with OBJECT_CUT, and
        /// ENABLE_CREATE_GROUP with CREATE_GROUP. ENABLE_OBJECT_LOCATION_ALIGN,
        /// ENABLE_OBJECT_SIZE_ALIGN and ENABLE_PROTECT_GROUP are the three without such a partner.
        /// </summary>
        public const string ENABLE_UNDO = "designer_enable_undo";
        public const string ENABLE_REDO = "designer_enable_redo";
        public const string ENABLE_CUT = "designer_enable_cut";
        public const string ENABLE_COPY = "designer_enable_copy";
        public const string ENABLE_PASTE = "designer_enable_paste";
        public const string ENABLE_PASTE_PARAMETERS = "designer_enable_paste_parameters";
        /// <summary>
        /// The value ends in paste_to_user_defined_group, while OBJECT_PASTE_TO_GROUP's value ends
        /// in paste_to_group. The pair share their last words only in the constant names.
        /// </summary>
        public const string ENABLE_PASTE_TO_GROUP = "designer_enable_paste_to_user_defined_group";
        public const string ENABLE_DELETE = "designer_enable_delete";
        public const string ENABLE_DUPLICATE = "designer_enable_duplicate";
        public const string ENABLE_OBJECT_LOCATION_ALIGN = "designer_enable_object_location_align";
        public const string ENABLE_OBJECT_SIZE_ALIGN = "designer_enable_object_size_align";
        public const string ENABLE_CREATE_GROUP = "designer_enable_create_user_defined_group";
        public const string ENABLE_UNPACK_GROUP = "designer_enable_unpack_user_defined_group";
        public const string ENABLE_PROTECT_GROUP = "designer_enable_protect_user_defined_group";
        public const string ENABLE_UNBUNDLE_WIRES = "designer_enable_unbundle_wires";
        public const string ENABLE_BUNDLE_WIRES = "designer_enable_bundle_wires";
        
        public const string DB_INFO_LIST_TO_SHEET = "designer_db_info_list_to_sheet";
        /// <summary>
        /// This ENABLE_ key sits apart from the block above, so a scan of that block alone misses
        /// it.
        /// </summary>
        public const string ENABLE_LOCK_USER_DEFINED_BLOCK = "designer_enable_lock_user_defined_block";

        public const string SHEET_UNDO = "designer_sheet_undo";
        public const string SHEET_REDO = "designer_sheet_redo";
        public const string SHEET_ZOOM_IN = "designer_sheet_zoom_in";
        public const string SHEET_ZOOM_OUT = "designer_sheet_zoom_out";
        /// <summary>
        /// The digits 100 are fixed text inside the key, so this constant names a single key.
        /// SHEET_ZOOM is a separate key.
        /// </summary>
        public const string SHEET_ZOOM_TO_100 = "designer_sheet_zoom_to_100";
        public const string SHEET_ZOOM_TO_FIT = "designer_sheet_zoom_to_fit";
        /// <summary>
        /// designer_sheet_zoom is the leading text of the four SHEET_ZOOM_ values above it, so this
        /// key needs an exact comparison.
        /// </summary>
        public const string SHEET_ZOOM = "designer_sheet_zoom";
        public const string SHEET_PRINT_AREA = "designer_sheet_print_area";
        public const string SHEET_MODE = "designer_sheet_mode";
        public const string SHEET_IMAGE = "designer_sheet_image";
        public const string SHEET_COLOR = "designer_sheet_color";
        public const string SHEET_LABEL = "designer_sheet_label";
        public const string SHEET_LAYER = "designer_sheet_layer";
        
        /// <summary>
        /// Compare SHOW_CURRENT_SHEET in the main window region. Both names mention the current
        /// sheet, but their values differ in prefix.
        /// </summary>
        public const string CURRENT_SHEET = "designer_current_sheet";
        public const string SHEET_INFO = "designer_sheet_info";
        public const string SHEET_INFO_LIST = "designer_sheet_info_list";
        public const string SAVE_DEVICE_SHEET = "designer_save_device_sheet";
        public const string LAYER_SWITCH_DOWN = "designer_layer_switch_down";
        public const string LAYER_SWITCH_UP = "designer_layer_switch_up";

        /// <summary>
        /// The OBJECT_ action keys from here to OBJECT_SEND_TO_BACK all use designer_object_
        /// followed by the action words.
        /// </summary>
        public const string OBJECT_CUT = "designer_object_cut";
        public const string OBJECT_COPY = "designer_object_copy";
        public const string OBJECT_PASTE = "designer_object_paste";
        public const string OBJECT_PASTE_PARAMETERS = "designer_object_paste_parameters";
        public const string OBJECT_PASTE_TO_GROUP = "designer_object_paste_to_group";
        public const string OBJECT_DELETE = "designer_object_delete";
        public const string OBJECT_DUPLICATE = "designer_object_duplicate";
        public const string OBJECT_ALIGN_LEFT_SIDES = "designer_object_align_left_sides";
        public const string OBJECT_ALIGN_HORIZONTAL_CENTERS = "designer_object_align_horizontal_centers";
        public const string OBJECT_ALIGN_RIGHT_SIDES = "designer_object_align_right_sides";
        public const string OBJECT_ALIGN_TOPS = "designer_object_align_tops";
        public const string OBJECT_ALIGN_VERTICAL_CENTERS = "designer_object_align_vertical_ceners";
        public const string OBJECT_ALIGN_BOTTOMS = "designer_object_align_bottoms";
        public const string OBJECT_DISTRIBUTE_HORIZONTALLY = "designer_object_distribute_horizontally";
        public const string OBJECT_DISTRIBUTE_VERTICALLY = "designer_object_distribute_vertically";
        public const string OBJECT_SAME_HEIGHTS = "designer_object_heights";
        public const string OBJECT_SAME_WIDTHS = "designer_object_widths";
        public const string OBJECT_BRING_TO_FRONT = "designer_object_birng_to_front";
        public const string OBJECT_SEND_TO_BACK = "designer_object_send_to_back";
       
        /// <summary>
        /// Of the property keys from here to TEXT_MESSAGE, eighteen have a NOTIFY_SET_ partner
        /// whose value inserts notify_set_ after designer_. For example, designer_object_font pairs
        /// with designer_notify_set_object_font.
        /// </summary>
        public const string OBJECT_SIZE = "designer_object_size";
        public const string OBJECT_LOCATION = "designer_object_location";
        public const string OBJECT_LABEL = "designer_object_label";
        public const string OBJECT_FORM = "designer_object_form";
        public const string OBJECT_FONT = "designer_object_font";
        public const string OBJECT_FONT_COLOR = "designer_object_font_color";
        public const string OBJECT_BACKGROUND_COLOR = "designer_object_background_color";
        public const string OBJECT_FOREGROUND_COLOR = "designer_object_foreground_color";
        public const string OBJECT_BORDER_COLOR = "designer_object_border_color";
        public const string OBJECT_BORDER_WIDTH = "designer_object_border_width";
        public const string OBJECT_BRUSH_STYLE = "designer_object_brush_style";
        public const string OBJECT_OUTPUT_WIRING_STEP = "designer_object_output_wiring_step";
        public const string OBJECT_INPUT_WIRING_STEP = "designer_object_input_wiring_step";
        /// <summary>
        /// These two keys and OBJECT_PORT_LABELS are the property keys without a NOTIFY_SET_
        /// partner. Their name counterparts are ENABLE_BUNDLE_WIRES and ENABLE_UNBUNDLE_WIRES.
        /// </summary>
        public const string OBJECT_BUNDLE_WIRES = "designer_object_bundle_wires";
        public const string OBJECT_UNBUNDLE_WIRES = "designer_object_unbundle_wires";
        /// <summary>
        /// OBJECT_PORT_LABELS is plural and distinct from PORT_LABEL's designer_port_label below.
        /// Only the singular key has a partner, NOTIFY_SET_PORT_LABEL.
        /// </summary>
        public const string OBJECT_PORT_LABELS = "designer_object_port_labels";
        public const string LINE_DASHES = "designer_line_dashes";
        public const string POLYGON_STYLE = "designer_polygon_style";
        public const string TEXT_HORIZONTAL_ALIGNMENT = "designer_text_horizontal_alignment";
        public const string TEXT_VERTICAL_ALIGNMENT = "designer_text_vertical_alignment";
        public const string TEXT_MESSAGE = "designer_text_message";

        /// <summary>
        /// DEVICE_LABEL, DEVICE_UNITID and DEVICE_DCP_CONFIG each have a
        /// designer_notify_set_device_ partner. Only the label and unit ID also have
        /// asc_cmd:set_device_ request keys.
        /// </summary>
        public const string DEVICE_LABEL = "designer_device_label";
        public const string DEVICE_UNITID = "designer_device_unitid";
        public const string DEVICE_DCP_CONFIG = "designer_device_dcp_config";

        public const string ZONE_LABEL = "designer_zone_label";

        public const string SPEAKER_LABEL = "designer_speaker_label";
        public const string SPEAKER_MODEL = "designer_speaker_model";

        /// <summary>
        /// The Dante label and form keys pair with NOTIFY_SET_DANTE_DEVICE_LABEL and
        /// NOTIFY_SET_DANTE_DEVICE_FORM by inserting notify_set_.
        /// </summary>
        public const string DANTE_DEVICE_LABEL = "designer_dante_device_label";
        public const string DANTE_DEVICE_FORM = "designer_dante_device_form";

        public const string USER_DEFINED_GROUP_LABEL = "designer_udgroup_label";

        public const string TRANSMITTER_RECEIVER_LABEL = "designer_transmitter_receiver_label";

        public const string COMPONENT_FORM = "designer_component_form";
        public const string COMPONENT_CARD = "designer_component_card";

        public const string PORT_LABEL = "designer_port_label";
        public const string PORT_COLOR = "designer_port_color";

        /// <summary>
        /// Each of the eight LINK_ keys has a NOTIFY_SET_LINK_ partner. LINK_ORTHOGONAL_WIRE's
        /// value is also the leading text of LINK_ORTHOGONAL_WIRE_STYLE's value.
        /// </summary>
        public const string LINK_LABEL = "designer_link_label";
        public const string LINK_COLOR = "designer_link_color";
        public const string LINK_WIDTH = "designer_link_width";
        public const string LINK_ALIGNMENT = "designer_link_alignment";
        public const string LINK_ROUTING = "designer_link_routing";
        public const string LINK_AUTO_BLOCK_AVOIDANCE = "designer_link_auto_block_avoidance";
        public const string LINK_ORTHOGONAL_WIRE = "designer_link_orthogonal_wire";
        public const string LINK_ORTHOGONAL_WIRE_STYLE = "designer_link_orthogonal_wire_style";

        /// <summary>
        /// These spell out user_defined_group, while USER_DEFINED_GROUP_LABEL uses udgroup, so a
        /// text search for one spelling misses the other.
        /// </summary>
        public const string CREATE_GROUP = "designer_create_user_defined_group";
        public const string UNPACK_GROUP = "designer_unpack_user_defined_group";

        /// <summary>
        /// designer_select_object is the leading text of SELECT_OBJECT_ALL's value.
        /// </summary>
        public const string SELECT_OBJECT = "designer_select_object";
        public const string SELECT_OBJECT_ALL = "designer_select_object_all";
        /// <summary>
        /// designer_object is the leading text of all the OBJECT_ action and property keys, so only
        /// an exact comparison tells this key apart from, for example, designer_object_cut.
        /// </summary>
        public const string OBJECT = "designer_object";
        public const string SELECT_DEVICES = "designer_select_devices";

        /// <summary>
        /// OBJECT_INFO is the leading text of OBJECT_INFO_LIST's value, the same single and list
        /// pattern as SHEET_INFO.
        /// </summary>
        public const string OBJECT_INFO = "designer_object_info";
        public const string OBJECT_INFO_LIST = "designer_object_info_list";
        public const string OBJECT_PORTS = "designer_object_ports";
        public const string OBJECT_LINKS = "designer_object_links";
        public const string OBJECT_SIGNAL_PORTS = "designer_object_signal_ports";
        public const string COMPONENT_INFO = "designer_component_info";
        public const string COMPONENT_LINKS = "designer_component_links";
        public const string SPEAKER_LINKS = "designer_speaker_links";
        public const string TRANSMITTER_SELECT_LABELS = "designer_transmitter_select_labels";
        public const string RECEIVER_SELECT_LABELS = "designer_receiver_select_labels";
        public const string COMPONENT_BLOCK_LOCK_MODE = "designer_component_block_lock_mode";
        public const string COMPONENT_BLOCK_PROTECT = "designer_component_block_protect";
        public const string COMPONENT_CONTROL_DYNAMIC_PORTS = "designer_component_control_dynamic_ports";
        /// <summary>
        /// STYLE_SAVE and STYLE_LOAD are the leading text of STYLE_SAVE_ALL and STYLE_LOAD_ALL.
        /// STYLE_RESET_ALL has no single-style form here.
        /// </summary>
        public const string STYLE_SAVE = "designer_style_save";
        public const string STYLE_LOAD = "designer_style_load";
        public const string STYLE_SAVE_ALL = "designer_style_save_all";
        public const string STYLE_LOAD_ALL = "designer_style_load_all";
        public const string STYLE_RESET_ALL = "designer_style_reset_all";
        public const string SHOW_DEVICE_SHEET = "designer_show_device_sheet";
        public const string SHOW_PRINT_DIALOG = "designer_show_print_dialog";
        /// <summary>
        /// Copy and paste exist under many distinct values: OBJECT_COPY, OBJECT_PASTE_PARAMETERS,
        /// the component editor pair, LOCAL_PARAMETER_COPY, PARAMETER_COPY, PARAMETER_PASTE,
        /// REQ_COPY_OBJECT, REQ_PASTE_PRMS_OBJECT and the sc_cmd:copy_ keys. Matching one value
        /// does not match the others.
        /// </summary>
        public const string COMPONENT_EDITOR_COPY = "designer_component_editor_copy";
        public const string COMPONENT_EDITOR_PASTE_PARAMETERS = "designer_component_editor_paste_parameters";
        public const string LOCAL_PARAMETER_COPY = "designer_local_parameter_copy";
        public const string PARAMETER_COPY = "designer_parameter_copy";
        public const string PARAMETER_PASTE = "designer_parameter_paste";
        
        #region designer request message
        /// <summary>
        /// Request values in this region use the asc_cmd: prefix, except REQ_ADD_RESTORE_DEVICE,
        /// which uses view_cmd:. A filter on asc_cmd: would not see that one.
        /// </summary>
        public const string REQ_ADD_OBJECT = "asc_cmd:add_object";
        public const string REQ_DEL_OBJECT = "asc_cmd:del_object";

        public const string REQ_COPY_OBJECT = "asc_cmd:copy_object";
        public const string REQ_PASTE_OBJECT = "asc_cmd:paste_object";
        public const string REQ_PASTE_PRMS_OBJECT = "asc_cmd:paste_prms_object";
        public const string REQ_DUPLICATE_OBJECT = "asc_cmd:duplicate_object";

        public const string REQ_SET_DEVICE_LABEL = "asc_cmd:set_device_label";
        public const string REQ_SET_DEVICE_UNITID = "asc_cmd:set_device_unitid";

        public const string REQ_ADD_NETWORK_DEVICE = "asc_cmd:add_network_device";
        /// <summary>
        /// The three network device setters share asc_cmd:set_network_device_ and differ only in
        /// the final segment: unitid, net_info or match_info.
        /// </summary>
        public const string REQ_SET_NETWORK_DEVICE_UNITID = "asc_cmd:set_network_device_unitid";
        public const string REQ_SET_NETWORK_DEVICE_NET_INFO = "asc_cmd:set_network_device_net_info";
        public const string REQ_SET_NETWORK_DEVICE_MATCH_INFO = "asc_cmd:set_network_device_match_info";

        public const string REQ_REFRESH_DEVICES = "asc_cmd:refresh_devices";

        public const string REQ_ADD_RESTORE_DEVICE = "view_cmd:add_restore_device";
        #endregion designer request message

        #region designer notify message
        /// <summary>
        /// The first five notify values use ntf_cmd:, the block from NOTIFY_ADD_SHEET to
        /// NOTIFY_UPDATE_CLIPBOARD_DATA uses designer_notify_, and the last two use ntf_cmd: again.
        /// The dev ending here matches DEVICE's sc_cmd:dev, with add_, del_ or set_ in front.
        /// </summary>
        public const string NOTIFY_ADD_DEVICE = "ntf_cmd:add_dev";
        public const string NOTIFY_DEL_DEVICE = "ntf_cmd:del_dev";
        public const string NOTIFY_SET_DEVICE = "ntf_cmd:set_dev";
        public const string NOTIFY_SET_PREFERENCE = "ntf_cmd:set_preference";
        public const string NOTIFY_DANTE_PATCH = "ntf_cmd:dante_patch";

        public const string NOTIFY_ADD_SHEET = "designer_notify_add_sheet";
        public const string NOTIFY_DEL_SHEET = "designer_notify_del_sheet";
        public const string NOTIFY_SET_SHEET_LABEL = "designer_notify_set_sheet_label";
        /// <summary>
        /// designer_notify_set_sheet_image is the leading text of NOTIFY_SET_SHEET_IMAGE_EDITABLE's
        /// value.
        /// </summary>
        public const string NOTIFY_SET_SHEET_IMAGE = "designer_notify_set_sheet_image";
        public const string NOTIFY_SET_SHEET_IMAGE_EDITABLE = "designer_notify_set_sheet_image_editable";
        public const string NOTIFY_SET_SHEET_BACKGROUND_COLOR = "designer_notify_set_sheet_background_color";
        public const string NOTIFY_SET_SHEET_LAYER = "designer_notify_set_sheet_layer";
        public const string NOTIFY_SET_SHEET_MODE = "designer_notify_set_sheet_mode";
        public const string NOTIFY_SET_SHEET_ZOOM = "designer_notify_set_sheet_zoom";
        public const string NOTIFY_SET_SHEET_EDIT_STATUS = "designer_notify_set_sheet_edit_status";
        public const string NOTIFY_UNDO_REDO = "designer_notify_undo_redo";
        public const string NOTIFY_ACTIVE_SHEET = "designer_notify_active_sheet";
        public const string NOTIFY_ACTIVE_BIRDS_EYE_VIEW = "designer_notify_active_birds_eye_view";
        public const string NOTIFY_FOCUS_SHEET = "designer_notify_focus_sheet";

        /// <summary>
        /// The value shortens to cblock, while COMPONENT_BLOCK_PROTECT and its notify partner spell
        /// out component_block.
        /// </summary>
        public const string NOTIFY_SET_DEVICE_FREE_SHEET_CBLOCK_PROTECT = "designer_notify_set_device_free_sheet_cblock_protect";

        /// <summary>
        /// The notify keys are plural designer_notify_ values, while REQ_ADD_OBJECT and
        /// REQ_DEL_OBJECT are singular asc_cmd: values, so request and notification never share a
        /// string.
        /// </summary>
        public const string NOTIFY_ADD_OBJECTS = "designer_notify_add_objects";
        public const string NOTIFY_DEL_OBJECTS = "designer_notify_del_objects";

        public const string NOTIFY_SET_OBJECT_FONT = "designer_notify_set_object_font";
        public const string NOTIFY_SET_OBJECT_FONT_COLOR = "designer_notify_set_object_font_color";
        public const string NOTIFY_SET_OBJECT_LABEL = "designer_notify_set_object_label";
        public const string NOTIFY_SET_OBJECT_FORM = "designer_notify_set_object_form";
        public const string NOTIFY_SET_OBJECT_SIZE = "designer_notify_set_object_size";
        public const string NOTIFY_SET_OBJECT_LOCATION = "designer_notify_set_object_location";
        public const string NOTIFY_SET_OBJECT_BACKGROUND_COLOR = "designer_notify_set_object_background_color";
        public const string NOTIFY_SET_OBJECT_FOREROUND_COLOR = "designer_notify_set_object_foreground_color";
        public const string NOTIFY_SET_OBJECT_BORDER_COLOR = "designer_notify_set_object_border_color";
        public const string NOTIFY_SET_OBJECT_BORDER_WIDTH = "designer_notify_set_object_border_width";
        public const string NOTIFY_SET_OBJECT_BRUSH_STYLE = "designer_notify_set_object_brush_style";
        public const string NOTIFY_SET_OBJECT_OUTPUT_WIRING_STEP = "designer_notify_set_object_output_wiring_step";
        public const string NOTIFY_SET_OBJECT_INPUT_WIRING_STEP = "designer_notify_set_object_input_wiring_step";
        public const string NOTIFY_SET_TEXT_HORIZONTAL_ALIGNMENT = "designer_notify_set_text_horizontal_alignment";
        public const string NOTIFY_SET_TEXT_VERTICAL_ALIGNMENT = "designer_notify_set_text_vertical_alignment";
        public const string NOTIFY_SET_TEXT_MESSAGE = "designer_notify_set_text_message";
        public const string NOTIFY_SET_LINE_DASHES = "designer_notify_set_line_dashes";
        public const string NOTIFY_SET_POLYGON_STYLE = "designer_notify_set_polygon_style";

        public const string NOTIFY_SET_DEVICE_LABEL = "designer_notify_set_device_label";
        public const string NOTIFY_SET_DEVICE_UNITID = "designer_notify_set_device_unitid";
        public const string NOTIFY_SET_DEVICE_DCP_CONFIG = "designer_notify_set_device_dcp_config";
        /// <summary>
        /// PGM_CONFIG and PGX_COUNT have no designer_device_ setter key in this class, unlike
        /// DCP_CONFIG.
        /// </summary>
        public const string NOTIFY_SET_DEVICE_PGM_CONFIG = "designer_notify_set_device_pgm_config";
        public const string NOTIFY_SET_DEVICE_PGX_COUNT = "designer_notify_set_device_pgx_count";

        public const string NOTIFY_SET_ZONE_LABEL = "designer_notify_set_zone_label";

        public const string NOTIFY_SET_SPEAKER_LABEL = "designer_notify_set_speaker_label";
        public const string NOTIFY_SET_SPEAKER_MODEL = "designer_notify_set_speaker_model";


        public const string NOTIFY_SET_DANTE_DEVICE_LABEL = "designer_notify_set_dante_device_label";
        public const string NOTIFY_SET_DANTE_DEVICE_FORM = "designer_notify_set_dante_device_form";

        public const string NOTIFY_SET_USER_DEFINED_GROUP_LABEL = "designer_notify_set_udgroup_label";

        /// <summary>
        /// NOTIFY_SET_COMPONENT_VALID has no designer_component_valid key in this class. The add
        /// and del dynamic port keys share their wording with COMPONENT_CONTROL_DYNAMIC_PORTS.
        /// </summary>
        public const string NOTIFY_SET_COMPONENT_VALID = "designer_notify_set_component_valid";
        public const string NOTIFY_SET_COMPONENT_CARD = "designer_notify_set_component_card";
        public const string NOTIFY_ADD_COMPONENT_DYNAMIC_PORTS = "designer_notify_add_component_dynamic_port";
        public const string NOTIFY_DEL_COMPONENT_DYNAMIC_PORTS = "designer_notify_del_component_dynamic_port";
        public const string NOTIFY_SET_COMPONENT_BLOCK_LOCK_MODE = "designer_notify_set_component_block_lock_mode";
        public const string NOTIFY_SET_COMPONENT_BLOCK_PROTECT = "designer_notify_set_component_block_protect";

        public const string NOTIFY_SET_PORT_LABEL = "designer_notify_set_port_label";
        public const string NOTIFY_SET_PORT_COLOR = "designer_notify_set_port_color";

        public const string NOTIFY_SET_LINK_LABEL = "designer_notify_set_link_label";
        public const string NOTIFY_SET_LINK_COLOR = "designer_notify_set_link_color";
        public const string NOTIFY_SET_LINK_WIDTH = "designer_notify_set_link_width";
        public const string NOTIFY_SET_LINK_ALIGNMENT = "designer_notify_set_link_alignment";
        public const string NOTIFY_SET_LINK_ROUTING = "designer_notify_set_link_routing";
        public const string NOTIFY_SET_LINK_AUTO_BLOCK_AVOIDANCE = "designer_notify_set_link_auto_block_avoidance";
        public const string NOTIFY_SET_LINK_ORTHOGONAL_WIRE = "designer_notify_set_link_orthogonal_wire";
        public const string NOTIFY_SET_LINK_ORTHOGONAL_WIRE_STYLE = "designer_notify_set_link_orthogonal_wire_style";
        /// <summary>
        /// NOTIFY_LINK_CHANGE drops the set_ segment, so a designer_notify_set_link_ prefix test
        /// does not include it.
        /// </summary>
        public const string NOTIFY_LINK_CHANGE = "designer_notify_link_change";

        public const string NOTIFY_SELECT_OBJECT = "designer_notify_select_object";

        public const string NOTIFY_UPDATE_MENU = "designer_notify_update_menu";

        public const string NOTIFY_UPDATE_CLIPBOARD_DATA = "designer_notify_update_clipboard_data";

        /// <summary>
        /// START and END share ntf_cmd:occ_ui_status_msg_ and differ only in the final start or end
        /// word.
        /// </summary>
        public const string NOTIFY_UI_STATUS_MSG_START = "ntf_cmd:occ_ui_status_msg_start";
        public const string NOTIFY_UI_STATUS_MSG_END = "ntf_cmd:occ_ui_status_msg_end";

        #endregion designer notify message
        #endregion designer
        #endregion sub windows

    }
}
