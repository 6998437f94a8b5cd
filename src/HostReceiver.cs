/*
 * Routes each call the host makes into the designer to its owner. The hosted-sheet calls decode
 * key into one dictionary and vals into a list of dictionaries, where empty text gives empty ones.
 * They then pick a ViewManager or Sequencer method by exact command name. get writes the filled
 * list back into vals only when the handler succeeded. The main-window calls parse JSON, handle a
 * few keys directly and pass the rest through ApplyNotify to the SequenceManager. The routes read
 * the owners Connect stores, so Connect must run before the first routed call.
 */
using System;
using System.Collections.Generic;
using Designer.Diagram;
using Designer.Sequence;
using Designer.UI;

namespace Designer
{
    /// <summary>
    /// ホストからの受信
    /// What the host sends to the designer arrives here and is handed to its owner. The host calls
    /// it over the same two links the designer uses towards the host: Connector.IObject for the
    /// hosted sheets (key and vals encoded by Serializer) and IObject for the main window (JSON
    /// text). Replies and notifies go to both the ViewManager and the Sequencer, each of which
    /// takes what concerns it; the designer_* commands (MACMD) go to the matching ViewManager
    /// method; the main window's window commands and peak hold notify go to the MainWindow, its
    /// other replies and notifies (rep_X, repSeq_X, ntf_X) to its SequenceManager. A command
    /// nobody takes is refused (false).
    /// </summary>
    internal partial class HostReceiver : Connector.IObject, IObject
    {
        /// <summary>
        /// The property commands (MACMD designer_object_size ... designer_link_orthogonal_wire_style,
        /// and the component block's lock mode) that ViewManager.SetObjectInfo takes.
        /// </summary>
        private static readonly HashSet<string> s_objectInfoCommands = new HashSet<string>
        {
            "designer_object_size", "designer_object_location", "designer_object_label", "designer_object_form",
            "designer_object_font", "designer_object_font_color", "designer_object_background_color",
            "designer_object_foreground_color", "designer_object_border_color", "designer_object_border_width",
            "designer_object_brush_style", "designer_object_output_wiring_step", "designer_object_input_wiring_step",
            "designer_object_port_labels", "designer_line_dashes", "designer_polygon_style",
            "designer_text_horizontal_alignment", "designer_text_vertical_alignment", "designer_text_message",
            "designer_device_label", "designer_device_unitid", "designer_device_dcp_config", "designer_zone_label",
            "designer_speaker_label", "designer_speaker_model", "designer_dante_device_label", "designer_dante_device_form",
            "designer_udgroup_label", "designer_transmitter_receiver_label", "designer_component_form",
            "designer_component_card", "designer_component_block_lock_mode", "designer_port_label", "designer_port_color",
            "designer_link_label", "designer_link_color", "designer_link_width", "designer_link_alignment",
            "designer_link_routing", "designer_link_auto_block_avoidance", "designer_link_orthogonal_wire",
            "designer_link_orthogonal_wire_style",
        };

        /// <summary>
        /// Takes the hosted sheets' requests, adds, deletes, sets and gets, and one copy of each
        /// reply and notify.
        /// </summary>
        private ViewManager m_viewManager;
        /// <summary>
        /// Gets the parameter copy and paste requests as seqcmd_ commands, and the other copy of
        /// each reply and notify.
        /// </summary>
        private Sequencer m_sequencer;
        /// <summary>
        /// Gets every main-window notify not handled directly, after the database has been updated.
        /// </summary>
        private SequenceManager m_sequenceManager;
        /// <summary>
        /// Receives the window activation, move and resize commands and the peak hold state.
        /// </summary>
        private MainWindow m_mainWindow;
        /// <summary>
        /// Optional in Connect. Only the main-window notify and project paths read it, so a
        /// receiver connected without it can still serve the hosted sheets.
        /// </summary>
        private Memory.LocalDatabase m_localDB;

        /// <summary>
        /// 受信先の登録 (the owners exist only after the host link is set, so they come later)
        /// </summary>
        public void Connect(ViewManager viewManager, Sequencer sequencer, SequenceManager sequenceManager, MainWindow mainWindow, Memory.LocalDatabase localDB = null)
        {
            // A later call replaces all five owners at once.
            m_localDB = localDB;
            m_viewManager = viewManager;
            m_sequencer = sequencer;
            m_sequenceManager = sequenceManager;
            m_mainWindow = mainWindow;
        }

        #region hosted sheets (Connector.IObject)

        public bool request(string reqUID, string command, string key, string vals)
        {
            // Both parts are decoded even for commands the switch then refuses.
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            switch (command)
            {
                // Each name maps to one owner. The restore and component editor commands go to
                // ViewManager; the three parameter copy/paste commands go to Sequencer under their
                // seqcmd_ names with a null last argument.
                case "view_cmd:add_restore_device": return m_viewManager.RequestAddRestoreDevices(reqUID, k, v);
                case "designer_component_editor_copy": return m_viewManager.RequestComponentCopy(reqUID, k, v);
                case "designer_component_editor_paste_parameters": return m_viewManager.RequestComponentPasteParameters(reqUID, k, v);
                case "designer_local_parameter_copy": return m_sequencer.Request(reqUID, "seqcmd_local_parameter_copy", k, v, null);
                case "designer_parameter_copy": return m_sequencer.Request(reqUID, "seqcmd_parameter_copy", k, v, null);
                case "designer_parameter_paste": return m_sequencer.Request(reqUID, "seqcmd_parameter_paste", k, v, null);
                default: return false;
            }
        }

        public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            // Both owners get every reply unfiltered, with an empty string as the last argument.
            // The call returns true whatever either owner does.
            m_viewManager.RegistReply(reqUID, command, k, v, resilt, progress, string.Empty);
            m_sequencer.RegistReply(reqUID, command, k, v, resilt, progress, string.Empty);
            return true;
        }

        public bool notify(string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            // Same fan-out as reply: ViewManager first, then Sequencer, and true whatever they do.
            m_viewManager.RegistNotify(command, k, v);
            m_sequencer.RegistNotify(command, k, v);
            return true;
        }

        public bool add(string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            // Only two command names are accepted; anything else is refused without touching
            // ViewManager.
            switch (command)
            {
                // A new object is built from the key and value lists alone, and ViewManager's
                // result is passed back unchanged.
                case "designer_object": return m_viewManager.AddObject(k, v);
                case "designer_component_control_dynamic_ports": return m_viewManager.AddComponentControlDynamicPorts(k, v);
                default: return false;
            }
        }

        public bool del(string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            switch (command)
            {
                // Mirrors add: the same two names, routed to the matching delete methods.
                case "designer_object": return m_viewManager.DelObject(k, v);
                case "designer_component_control_dynamic_ports": return m_viewManager.DelComponentControlDynamicPorts(k, v);
                default: return false;
            }
        }

        public bool set(string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            // Each named case passes k and v on and returns the handler's result. Names are
            // matched exactly as written, so the host must send these same strings.
            ViewManager vm = m_viewManager;
            switch (command)
            {
                case "designer_sheet_undo": return vm.SetUndo(k, v);
                case "designer_sheet_redo": return vm.SetRedo(k, v);
                case "designer_sheet_zoom_in": return vm.SetZoomIn(k, v);
                case "designer_sheet_zoom_out": return vm.SetZoomOut(k, v);
                case "designer_sheet_zoom_to_100": return vm.SetZoomNormal(k, v);
                case "designer_sheet_zoom_to_fit": return vm.SetZoomToFit(k, v);
                case "designer_sheet_zoom": return vm.SetZoom(k, v);
                case "designer_sheet_print_area": return vm.SetPrintArea(k, v);
                case "designer_show_print_dialog": return vm.SetPrint(k, v);
                case "designer_sheet_mode": return vm.SetSheetMode(k, v);
                case "designer_sheet_image": return vm.SetImage(k, v);
                case "designer_sheet_color": return vm.SetSheetColor(k, v);
                case "designer_sheet_label": return vm.SetSheetLabel(k, v);
                case "designer_sheet_layer": return vm.SetSheetLayer(k, v);
                case "designer_layer_switch_down": return vm.SetSheetLayerSwitchDown(k, v);
                case "designer_layer_switch_up": return vm.SetSheetLayerSwitchUp(k, v);
                case "designer_current_sheet": return vm.SetCurrentSheet(k, v);
                case "designer_object_cut": return vm.SetCut(k, v);
                case "designer_object_copy": return vm.SetCopy(k, v);
                case "designer_object_paste": return vm.SetPaste(k, v);
                case "designer_object_paste_parameters": return vm.SetPasteParameters(k, v);
                case "designer_object_paste_to_group": return vm.SetPasteToUserDefinedGroup(k, v);
                case "designer_object_delete": return vm.SetDelete(k, v);
                case "designer_object_duplicate": return vm.SetDuplicate(k, v);
                case "designer_object_align_left_sides": return vm.SetAlignLeftSides(k, v);
                case "designer_object_align_horizontal_centers": return vm.SetAlignHorizontalCenters(k, v);
                case "designer_object_align_right_sides": return vm.SetAlignRightSides(k, v);
                case "designer_object_align_tops": return vm.SetAlignTops(k, v);
                case "designer_object_align_vertical_ceners": return vm.SetAlignVerticalCenters(k, v);
                case "designer_object_align_bottoms": return vm.SetAlignBottoms(k, v);
                case "designer_object_distribute_horizontally": return vm.SetDistributeHorizontally(k, v);
                case "designer_object_distribute_vertically": return vm.SetDistributeVertically(k, v);
                case "designer_object_heights": return vm.SetSameHeights(k, v);
                case "designer_object_widths": return vm.SetSameWidths(k, v);
                case "designer_object_birng_to_front": return vm.SetBringToFront(k, v);
                case "designer_object_send_to_back": return vm.SetSendToBack(k, v);
                case "designer_object_bundle_wires": return vm.SetBundleWires(k, v);
                case "designer_object_unbundle_wires": return vm.SetUnbundleWires(k, v);
                case "designer_create_user_defined_group": return vm.SetCreateUserDefinedGroup(k, v);
                case "designer_unpack_user_defined_group": return vm.SetUnpackUserDefinedGroup(k, v);
                case "designer_select_object": return vm.SelectObject(k, v);
                case "designer_select_object_all": return vm.SelectAll(k, v);
                case "designer_component_block_protect": return vm.SetEnableLockComponentBlock(k, v);
                case "designer_style_save": return vm.SetSaveStyle(k, v);
                case "designer_style_load": return vm.SetLoadStyle(k, v);
                case "designer_show_device_sheet": return vm.ShowDeviceSheet(k, v);
                case "designer_save_device_sheet": return vm.SaveFreeConfigDeviceSheet(v);
                // Every property command reaches SetObjectInfo with its own name, so one method
                // serves the whole set. Names outside s_objectInfoCommands are refused, and the &&
                // skips the call.
                default:
                    // The object and link properties are told apart by the sheet itself.
                    return s_objectInfoCommands.Contains(command) && vm.SetObjectInfo(command, k, v);
            }
        }

        public bool get(string command, string key, ref string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            // The incoming vals text is decoded too, so a handler can read arguments from v before
            // writing its answer into the same list.
            List<Dictionary<string, object>> v = DecodeVals(vals);
            ViewManager vm = m_viewManager;
            // ret stays false unless a handler returns true. A refused or failed get therefore
            // leaves the caller's vals text as it came.
            bool ret;
            switch (command)
            {
                case "designer_sheet_zoom": ret = vm.GetZoom(k, ref v); break;
                case "designer_sheet_info": ret = vm.GetSheetInfo(k, ref v); break;
                case "designer_sheet_info_list": ret = vm.GetSheetInfoList(k, ref v); break;
                case "designer_select_object": ret = vm.GetSelectObject(k, ref v); break;
                case "designer_object_info": ret = vm.GetObjectInfo(k, ref v); break;
                case "designer_object_info_list": ret = vm.GetObjectInfoList(k, ref v); break;
                case "designer_object_ports": ret = vm.GetObjectPorts(k, ref v); break;
                case "designer_object_links": ret = vm.GetObjectLinks(k, ref v); break;
                case "designer_object_signal_ports": ret = vm.GetObjectSignalPorts(k, ref v); break;
                case "designer_component_info": ret = vm.GetComponentInfo(k, ref v); break;
                case "designer_component_links": ret = vm.GetComponentLinks(k, ref v); break;
                case "designer_component_control_dynamic_ports": ret = vm.GetComponentControlDynamicPorts(k, ref v); break;
                case "designer_component_block_protect": ret = vm.GetEnableLockComponentBlock(k, ref v); break;
                // An explicit case wins here; otherwise this name, which starts with
                // designer_enable_, would fall to GetEnable below.
                case "designer_enable_lock_user_defined_block": ret = vm.GetEnableLockComponentBlock(k, ref v); break;
                case "designer_transmitter_select_labels": ret = vm.GetTransmitterSelectLabels(k, ref v); break;
                case "designer_receiver_select_labels": ret = vm.GetReceiverSelectLabels(k, ref v); break;
                case "designer_device_dcp_config": ret = vm.GetDeviceDCPConfig(k, ref v); break;
                // Device selection and speaker links are answered by the project sheet's manager,
                // reached through ViewManager.
                case "designer_select_devices": ret = vm.ProjectViewManager.GetSelectDevices(k, ref v); break;
                case "designer_speaker_links": ret = vm.ProjectViewManager.GetSpeakerLinks(k, ref v); break;
                case "designer_func_enable": ret = vm.GetFuncEnable(k, ref v); break;
                case "designer_debug_properties": ret = vm.GetDebugProperty(k, ref v); break;
                // Any other name starting with designer_enable_, such as designer_enable_undo, is
                // passed whole to GetEnable. A name without that prefix leaves ret false.
                default:
                    // designer_enable_undo ... designer_enable_bundle_wires
                    ret = command.StartsWith("designer_enable_") && vm.GetEnable(command, k, ref v);
                    break;
            }
            if (ret)
            {
                // encode's result becomes the answer, so a false from Serializer.encode turns a
                // successful handler into a refusal.
                ret = Serializer.encode(ref vals, v);
            }
            return ret;
        }

        #endregion

        #region main window (IObject)

        /// <summary>
        /// The peak hold state goes to the window; the other replies and notifies (rep_X,
        /// repSeq_X, ntf_X) change the window's database (ApplyNotify) and go to its sequences.
        /// </summary>
        public bool notify(string key, string info)
        {
            // Parsed once; every branch below reads from this dictionary, and the direct branches
            // index it without checking, so a missing name throws KeyNotFoundException.
            Dictionary<string, object> values = JsonConverter.fromJson(info);
            if (key == "ntf_VenuePeakHold")
            {
                // Any text other than 0 counts as peak hold on. This notify reaches neither the
                // database nor the sequences.
                return m_mainWindow.UpdatePeakHold(values["venuePeakHold"].ToString() != "0");
            }
            if (key == Core.CmdName.NOTIFY_ADD_CPT)
            {
                // Components the system added: the device's objects, each joined to its node's info.
                Memory.Device device = m_localDB.Devices.FindInfo(values["devUID"].ToString());
                // The cast needs list to be a List<object>. The foreach then casts each entry to a
                // dictionary.
                foreach (Dictionary<string, object> cpt in (List<object>)values["list"])
                {
                    Guid id = new Guid(cpt["cptUID"].ToString());
                    // Each component id must parse as a Guid. Its number is the part of prmAddr
                    // after the first slash, so "x/7" gives 7. Its node info comes from the
                    // device's diagram document by that id.
                    device.Objects.AddInfo(new Memory.DiagramObject(device, id, Memory.DiagramObject.TYPE_COMPONENT, cpt["cptName"].ToString(),
                        int.Parse(cpt["prmAddr"].ToString().Split('/')[1]), m_localDB.GetControllerDiagramDoc(device.ID).GetNodeInfo(id)));
                }
                // Added components return here, so they skip ApplyNotify and the SequenceManager.
                return true;
            }
            if (key == Core.CmdName.NOTIFY_DEL_CPT)
            {
                Memory.Device device = m_localDB.Devices.FindInfo(values["devUID"].ToString());
                foreach (Dictionary<string, object> cpt in (List<object>)values["list"])
                {
                    // Each listed id is looked up in the device's objects, and whatever that
                    // lookup returns is deleted.
                    device.Objects.DelInfo(device.Objects.FindInfo(cpt["cptUID"].ToString()));
                }
                return true;
            }
            if (key == Core.CmdName.NOTIFY_ADD_PRMGROUP)
            {
                // A parameter set the system added: the panels follow the database's sets.
                m_localDB.ParameterGroups.AddInfo(new Memory.SumParameterGroup(m_localDB, new Guid(values["prmGroupID"].ToString()),
                    values["name"].ToString(), Convert.ToUInt32(values["prmGroupOption"]), 0));
                // The venue's new set is built here rather than in ApplyNotify, and like the
                // component notifies it is not forwarded to the sequences.
                return true;
            }
            // Every other key updates the database first, so by the time a sequence receives it
            // below, the database already reflects it.
            ApplyNotify(key, values);
            // After ApplyNotify, the sound flow reply's result comes from the diagram's
            // ShowSoundFlow, and the reply does not reach the SequenceManager.
            if (key == Core.CmdName.REPLY_SOUND_FLOW)
            {
                // The signal path the host traced (cmd_SoundFlow), shown on the device's diagram.
                return m_localDB.GetControllerDiagramView(new Guid(values["devUID"].ToString())).ShowSoundFlow(values["xml"].ToString());
            }
            // The SequenceManager's answer becomes the result of the whole notify.
            return m_sequenceManager.ResistReceive(key, values);
        }

        /// <summary>
        /// What the host's frame tells the main window about its own window, and the host's
        /// project steps (ProjectStep).
        /// </summary>
        public bool set(string key, string info)
        {
            // The four window keys ignore info and return the MainWindow's own results. Any other
            // key goes to ProjectStep, which refuses names it does not know.
            switch (key)
            {
                case "cmd_designerWindowActive": return m_mainWindow.WindowActive();
                case "cmd_designerWindowDeactive": return m_mainWindow.WindowDeactive();
                case "cmd_designerWindowMove": return m_mainWindow.WindowMove();
                case "cmd_designerWindowResize": return m_mainWindow.WindowResize();
                default: return ProjectStep(key);
            }
        }

        /// <summary>
        /// The main window takes no add, del or get from the host.
        /// </summary>
        public bool add(string key, string info)
        {
            return false;
        }

        public bool del(string key, string info)
        {
            return false;
        }

        public bool get(string key, ref string info)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Empty or null text skips Serializer.decode, so handlers get an empty map rather than
        /// null.
        /// </summary>
        private static Dictionary<string, object> DecodeKey(string text)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(text))
            {
                Serializer.decode(ref key, text);
            }
            return key;
        }

        /// <summary>
        /// Same rule for vals: empty text yields an empty list, which get then hands to its handler
        /// to fill.
        /// </summary>
        private static List<Dictionary<string, object>> DecodeVals(string text)
        {
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            if (!string.IsNullOrEmpty(text))
            {
                Serializer.decode(ref vals, text);
            }
            return vals;
        }
    }
}
