// Stand-in of the native host program (not the product's host): loads nothing, answers the
// designer's commands from a small store kept in a folder of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer;

namespace Host
{
    /// <summary>
    /// The host end of both designer links. The hosted sheets talk through
    /// Designer.Connector.IObject (key and vals written by Designer.Serializer), the main window
    /// through Designer.IObject (JSON text). Store commands are answered from the HostStore and
    /// the designer's own values; requests are answered later on the UI thread, as the host
    /// would; host dialogs that add something answer OK with values worked out from the
    /// request and the store (DesignerHost.Dialogs.cs), the others as cancelled; every component licence query answers
    /// unlicensed (valid 0). Its frame window shows the sheets the designer hands over.
    /// </summary>
    public partial class DesignerHost : Designer.Connector.IObject, Designer.IObject
    {
        private readonly Designer.Connector.IObject m_designer;
        private readonly Designer.IObject m_mainWindow;
        private readonly Queue<Action> m_later = new Queue<Action>();
        private readonly Timer m_timer = new Timer();
        /// <summary>The main window's venue: peak hold ("1" on) and the card in each device slot (devUID/no).</summary>
        private string m_peakHold = "0";
        private readonly Dictionary<string, string> m_slots = new Dictionary<string, string>();
        /// <summary>The host's clipboard: the sheet data and object rows of the last asc_cmd:copy_object (null: nothing copied).</summary>
        private string m_copyCadData;
        private List<Dictionary<string, object>> m_copyInfo = new List<Dictionary<string, object>>();
        /// <summary>The parameter data (hex) of each component (cptUID) as last set; none known is empty.</summary>
        private readonly Dictionary<string, string> m_cptVals = new Dictionary<string, string>();

        public HostStore Store { get; private set; }
        public HostFrame Frame { get; private set; }

        /// <param name="designer">the designer's receiver for the sheets' link</param>
        /// <param name="mainWindow">the designer's receiver for the main window's link</param>
        public DesignerHost(Designer.Connector.IObject designer, Designer.IObject mainWindow)
        {
            m_designer = designer;
            m_mainWindow = mainWindow;
            Store = new HostStore();
            // The project the host starts with: the one saved last, else a new one.
            if (!Store.Load())
            {
                NewProject();
            }
            m_windowDevices = DeviceRows();
            Frame = new HostFrame(this);
            m_timer.Interval = 10;
            m_timer.Tick += (s, e) => { while (m_later.Count > 0) m_later.Dequeue()(); };
            m_timer.Start();
            // The host ends with its frame: nothing it still holds is sent after it.
            Frame.Disposed += (s, e) => m_timer.Stop();
            Frame.Show();
        }

        private Dictionary<string, object> Device(string model, string label, int unitId)
        {
            return Completed("dev", new Dictionary<string, object>
            {
                { "dev_uniq_id", Guid.NewGuid().ToString("B") },
                { "dev_model", model },
                { "dev_label", label },
                { "dev_unit_id", unitId.ToString() },
                { "dev_last_component_id", "0" },
            });
        }

        /// <summary>Runs on a later tick of the UI thread.</summary>
        private void Later(Action action)
        {
            m_later.Enqueue(action);
        }

        /// <summary>
        /// A designer_* command of the host's menus, sent to the given sheet with its values: as a
        /// set, or as a get when the designer does not take it as a set, else as a request. The answer
        /// of a get comes back as text (the encoded answer values).
        /// </summary>
        public bool SendCommand(string command, string sheetUid, out string answer, List<Dictionary<string, object>> values = null)
        {
            // The first row's values go in the key too: some commands read them there (sheet_zoom).
            Dictionary<string, object> k = values != null && values.Count > 0 ? new Dictionary<string, object>(values[0]) : new Dictionary<string, object>();
            k["sheet_uniq_id"] = sheetUid ?? string.Empty;
            string key = Encode(k);
            string vals = Encode(values ?? new List<Dictionary<string, object>>());
            answer = string.Empty;
            if (m_designer.set(command, key, vals))
            {
                return true;
            }
            answer = vals;
            // The commands the host requests (copy and paste of parameters) are answered later, by reply.
            return m_designer.get(command, key, ref answer) || m_designer.request(Guid.NewGuid().ToString("B"), command, key, vals);
        }

        /// <summary>A window command of the frame (cmd_designerWindowMove ...) to the designer's main window, on a later tick.</summary>
        public void TellMainWindow(string command)
        {
            string info = JsonConverter.toJson(new Dictionary<string, object>());
            Later(() => m_mainWindow.set(command, info));
        }

        #region hosted sheets' link

        public bool request(string reqUID, string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            List<Dictionary<string, object>> answer = v;
            string answerKey = key;
            uint result = Designer.Common.ResultCode.SUCCESS;
            string device = k.ContainsKey("deviceGUID") ? k["deviceGUID"].ToString() : string.Empty;
            switch (command)
            {
                case "add_cpt_info":
                    foreach (Dictionary<string, object> val in v.Where(x => x.ContainsKey("prmAddr")))
                    {
                        Store.AddComponent(device, val["prmAddr"].ToString());
                    }
                    break;
                case "del_cpt_info":
                    foreach (Dictionary<string, object> val in v.Where(x => x.ContainsKey("prmAddr")))
                    {
                        Store.DelComponent(device, val["prmAddr"].ToString());
                    }
                    break;
                case "add_prmset":
                    AddParameterSet(device, v);
                    break;
                case "getData_prmset":
                    answer = ParameterSets(device);
                    break;
                case "getData_cpt_licence":
                    answer = Licences(device, v);
                    break;
                case "add_cpt_connect":
                case "del_cpt_connect":
                    if (!CanRelink(device))
                    {
                        result = Designer.Common.ResultCode.FAILURE;
                        break;
                    }
                    KeepConnects(command == "add_cpt_connect", device, v);
                    break;
                case "set_trace_signal_path":
                    answer = TraceSignalPath(device, k, v);
                    break;
                case "asc_cmd:copy_object":
                case "main_application_request_copy_object":
                    // Kept on the host's clipboard (a parameter copy has no sheet data); the designer re-reads it on the notify.
                    m_copyCadData = k.ContainsKey("object_cad_data") ? k["object_cad_data"].ToString() : null;
                    m_copyInfo = v.Select(Held).ToList();
                    Later(() => m_designer.notify("designer_notify_update_clipboard_data", Encode(new Dictionary<string, object>()), Encode(new List<Dictionary<string, object>>())));
                    break;
                case "asc_cmd:paste_object":
                    k["object_cad_data"] = m_copyCadData;
                    answerKey = Encode(k);
                    AddCopiedDevices(v);
                    break;
                case "asc_cmd:duplicate_object":
                    AddCopiedDevices(v);
                    break;
                case "asc_cmd:paste_prms_object":
                case "main_application_request_paste_prms_object":
                    PasteParameters(k, v);
                    break;
                case "asc_cmd:add_object":
                case "asc_cmd:del_object":
                    foreach (Dictionary<string, object> val in v.Where(x => x.ContainsKey("object_type")))
                    {
                        string table;
                        if (HostStore.ObjectTables.TryGetValue(val["object_type"].ToString(), out table))
                        {
                            if (command == "asc_cmd:add_object")
                            {
                                List<Dictionary<string, object>> added = new List<Dictionary<string, object>> { Completed(table, val) };
                                Store.Set(table, added);
                                foreach (Dictionary<string, object> item in ZoneItems(val))
                                {
                                    // A zone made from devices brings its channels: they are kept as its zone items, which the sheets read (sc_cmd:zoneitem).
                                    Store.Set("zoneitem", new List<Dictionary<string, object>> { Completed("zoneitem", item) });
                                }
                                if (table == "dev")
                                {
                                    // The sheets count a new device's component ids from its row (dev_last_component_id).
                                    Tell("ntf_cmd:add_dev", new Dictionary<string, object>(), added);
                                }
                            }
                            else
                            {
                                Store.Del(table, new Dictionary<string, object>(), new List<Dictionary<string, object>> { val });
                                if (table == "zone")
                                {
                                    // A zone's items go with it.
                                    Store.Del("zoneitem", new Dictionary<string, object>(), new List<Dictionary<string, object>> { val });
                                }
                            }
                        }
                    }
                    TellDevices();
                    if (command == "asc_cmd:add_object" && v.Any(x => Text(x, "object_type") == "virtual_device"))
                    {
                        // A device added, also one the sheet puts back (an undone delete or cut, a redone add), is told its status once the main window holds it.
                        TellDeviceStatus();
                    }
                    break;
                default: AnswerDeviceRequest(command, k, v, ref answerKey); break;
            }
            string answerText = Encode(answer);
            Later(() => m_designer.reply(reqUID, command, answerKey, answerText, result, Designer.DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX));
            return true;
        }

        /// <summary>A copied object's row with what the host holds of it (a device's model and unit id).</summary>
        private Dictionary<string, object> Held(Dictionary<string, object> copied)
        {
            Dictionary<string, object> row = new Dictionary<string, object>(copied);
            string table;
            if (copied.ContainsKey("object_type") && HostStore.ObjectTables.TryGetValue(copied["object_type"].ToString(), out table))
            {
                foreach (KeyValuePair<string, object> field in Store.Get(table, new Dictionary<string, object>(), new List<Dictionary<string, object>> { copied }).SelectMany(r => r).Where(f => !row.ContainsKey(f.Key)))
                {
                    row[field.Key] = field.Value;
                }
            }
            return row;
        }

        /// <summary>
        /// Unlicensed: one row {prmAddr, valid 0} for each address asked for and each component
        /// the device was given.
        /// </summary>
        private List<Dictionary<string, object>> Licences(string device, List<Dictionary<string, object>> asked)
        {
            List<string> addresses = asked.Where(x => x.ContainsKey("prmAddr")).Select(x => x["prmAddr"].ToString()).ToList();
            addresses.AddRange(Store.Components(device).Where(a => !addresses.Contains(a)));
            return addresses.Select(a => new Dictionary<string, object> { { "prmAddr", a }, { "valid", 0 } }).ToList();
        }

        public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress)
        {
            return true;
        }

        public bool notify(string command, string key, string vals)
        {
            List<Dictionary<string, object>> v = DecodeVals(vals);
            switch (command)
            {
                case "designer_notify_add_sheet":
                    v.ForEach(Frame.AddSheet);
                    TellDeviceStatus();
                    break;
                case "designer_notify_add_objects" when v.Count(o => m_copiedDevices.Remove(Text(o, "dev_uniq_id"))) > 0:
                    // Devices pasted or duplicated show their status and alert count once placed.
                    TellDeviceStatus();
                    break;
                case "designer_notify_del_sheet":
                    v.ForEach(Frame.RemoveSheet);
                    break;
                case "designer_notify_set_sheet_label":
                    v.ForEach(Frame.UpdateSheet);
                    break;
            }
            return true;
        }

        public bool add(string command, string key, string vals)
        {
            if (ShowHostWindow(command, DecodeKey(key), DecodeVals(vals))) { return true; }
            if (command.StartsWith("sc_cmd:"))
            {
                Store.Set(command.Substring(7), DecodeVals(vals));
                TellDevices();
            }
            return true;
        }

        public bool del(string command, string key, string vals)
        {
            if (command.StartsWith("sc_cmd:"))
            {
                Store.Del(command.Substring(7), DecodeKey(key), DecodeVals(vals));
                TellDevices();
            }
            return true;
        }

        /// <summary>
        /// Store updates, and the host's windows: editors and setting dialogs open over the frame
        /// (ShowHostWindow); main_window_current_sheet brings the sheet to the front.
        /// </summary>
        public bool set(string command, string key, string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            if (ShowHostWindow(command, k, v)) { return true; }
            ProjectJob(command, null);
            if (command == "main_window_current_sheet")
            {
                Frame.SelectSheet(k);
            }
            else if (command.StartsWith("sc_cmd:"))
            {
                string table = command.Substring(7);
                // A preference that changed is told to the sheets.
                bool changed = Store.Set(table, v);
                TellDevices();
                if (changed && table == "preference")
                {
                    string all = Encode(Store.All("preference"));
                    Later(() => m_designer.notify("ntf_cmd:set_preference", Encode(new Dictionary<string, object>()), all));
                }
            }
            return true;
        }

        public bool get(string command, string key, ref string vals)
        {
            Dictionary<string, object> k = DecodeKey(key);
            List<Dictionary<string, object>> v = DecodeVals(vals);
            List<Dictionary<string, object>> answer;
            switch (command)
            {
                case "sc_cmd:working_folder":
                    answer = Row("work_project_dir_path", Store.WorkingFolder);
                    break;
                case "sc_cmd:system":
                case "sc_cmd:project_file":
                    answer = Row("project_new_format", "true");
                    break;
                case "sc_cmd:copy_compatible":
                    answer = Row("compatible_copy_enable", (m_copyCadData != null).ToString());
                    break;
                case "sc_cmd:copy_object_info":
                case "main_application_get_copy_info":
                    answer = m_copyInfo;
                    break;
                case "sc_cmd:copy_cad_data":
                    answer = Row("object_cad_data", m_copyCadData);
                    break;
                case "sc_cmd:zoneitem_enable":
                    answer = ZoneItemsEnabled(k, v);
                    break;
                case "sc_cmd:sheet_data_list":
                    answer = Store.All("sheet_data");
                    break;
                case "main_application_get_device":
                    answer = Store.All("dev");
                    break;
                case "view_get_message":
                    // The host has no message texts of its own: the key is the text.
                    answer = Row("message_text", k.ContainsKey("message_key") ? k["message_key"].ToString() : string.Empty);
                    break;
                case "view_get_prm_drag_string": answer = PrmDragString(k); break;
                case "main_window_show_message_box":
                    // Shown plainly over the frame, named by its text; a question is answered cancelled.
                    HostWindow("Message - " + (v.Count > 0 && v[0].ContainsKey("message_text") ? v[0]["message_text"] : string.Empty), k, v);
                    answer = Row("message_result", 0);
                    answer[0]["message_show_again"] = false;
                    break;
                default:
                    if (command.StartsWith("sc_cmd:"))
                    {
                        answer = Store.Get(command.Substring(7), k, v);
                    }
                    else if (command.StartsWith("main_window_show_"))
                    {
                        answer = DialogAnswer(command, v) ?? Row("dialog_result", 0);
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            vals = Encode(answer);
            return true;
        }

        private static List<Dictionary<string, object>> Row(string name, object value)
        {
            return new List<Dictionary<string, object>> { new Dictionary<string, object> { { name, value } } };
        }

        #endregion

        #region main window's link

        /// <summary>
        /// A get answers with the window's own values and what the host holds: the venue's peak
        /// hold (off), the screen scale (1), no style in the project, the card in a device slot.
        /// Sets, adds, dels and gets are then replied to later (rep_X, repSeq_X), as each
        /// main-window sequence waits for.
        /// </summary>
        public bool get(string command, ref string info)
        {
            Dictionary<string, object> values = JsonConverter.fromJson(info);
            string answer = null;
            switch (command)
            {
                case "cmd_Venue": answer = "venuePeakHold"; values[answer] = m_peakHold; break;
                case "cmd_worldScale": answer = "worldScale"; values[answer] = "1"; break;
                case "cmd_existStyle": answer = "enabled"; values[answer] = System.IO.File.Exists(Store.ProjectStyleFile).ToString(); break;
                case "cmd_DevSlot": answer = "name"; values[answer] = Slot(values); break;
                case "cmd_CptVals": answer = "list"; CptVals(values, true); break;
                case "cmd_SoundFlow": SoundFlow(info); return true;
            }
            if (answer != null)
            {
                info = JsonConverter.toJson(values);
            }
            ReplyLater("Get", command, values);
            return true;
        }

        public bool set(string command, string info)
        {
            Dictionary<string, object> values = Values(info);
            if (command == "cmd_DevSlot" && values.ContainsKey("name"))
            {
                m_slots[SlotKey(values)] = values["name"].ToString();
            }
            else if (command == "cmd_VenuePeakHold" && values.ContainsKey("venuePeakHold"))
            {
                m_peakHold = values["venuePeakHold"].ToString() == "True" ? "1" : "0";
            }
            else if (command == "cmd_CptVals")
            {
                CptVals(values, false);
            }
            TellGroups("Set", command, values);
            // The reply tells whether the set's work was done (a style file to copy that is missing is not).
            bool done = ProjectJob(command, info);
            ReplyLater("Set", command, values, done);
            return done;
        }

        /// <summary>Each component of the list gets its data (get) or keeps its data (set).</summary>
        private void CptVals(Dictionary<string, object> values, bool get)
        {
            foreach (Dictionary<string, object> item in ((IEnumerable<object>)values["list"]).OfType<Dictionary<string, object>>())
            {
                string uid = item["cptUID"].ToString(), data;
                if (get)
                {
                    item["data"] = m_cptVals.TryGetValue(uid, out data) ? data : string.Empty;
                }
                else if (item.ContainsKey("data"))
                {
                    m_cptVals[uid] = item["data"].ToString();
                }
            }
        }

        private string Slot(Dictionary<string, object> values)
        {
            string name;
            return m_slots.TryGetValue(SlotKey(values), out name) ? name : string.Empty;
        }

        private static string SlotKey(Dictionary<string, object> values)
        {
            return (values.ContainsKey("devUID") ? values["devUID"] : "") + "/" + (values.ContainsKey("no") ? values["no"] : "0");
        }

        public bool add(string command, string info)
        {
            TellGroups("Add", command, Values(info));
            ReplyLater("Add", command, Values(info));
            if (command == "cmd_Cpts")
            {
                KeepCpts(info, true);
                // The device reports the components it added.
                Later(() => m_mainWindow.notify("ntf_AddCpt", info));
            }
            else if (command == "cmd_venuePrmGroup")
            {
                // The venue reports the set it added, a user set (option 0).
                Dictionary<string, object> set = JsonConverter.fromJson(info);
                set["prmGroupOption"] = "0";
                string text = JsonConverter.toJson(set);
                Later(() => m_mainWindow.notify("ntf_AddPrmGroup", text));
            }
            return true;
        }

        public bool del(string command, string info)
        {
            TellGroups("Del", command, Values(info));
            ReplyLater("Del", command, Values(info));
            if (command == "cmd_Cpts")
            {
                KeepCpts(info, false);
                // The device reports the components it removed.
                Later(() => m_mainWindow.notify("ntf_DelCpt", info));
            }
            return true;
        }

        public bool notify(string command, string info)
        {
            return ProjectStepAnswered(command, info);
        }

        /// <summary>
        /// The reply a main-window command waits for: reply_command when the command names it,
        /// repSeq_X for cmdSeq_X, else rep_VerbX; done or failed.
        /// </summary>
        private void ReplyLater(string verb, string command, Dictionary<string, object> values, bool done = true)
        {
            string name;
            if (values.ContainsKey("reply_command"))
            {
                name = values["reply_command"].ToString();
            }
            else if (command.StartsWith("cmdSeq_"))
            {
                name = "repSeq_" + command.Substring(7);
            }
            else
            {
                string what = command.StartsWith("cmd_") ? command.Substring(4) : command;
                name = "rep_" + verb + (what == "ZoneGroup" ? "ZoneGroups" : char.ToUpper(what[0]) + what.Substring(1));
            }
            values["result"] = done ? "true" : "false";
            values["seqResult"] = (done ? Designer.Sequence.RepSeqResult.Success : Designer.Sequence.RepSeqResult.Failed).ToString();
            string text = JsonConverter.toJson(values);
            Later(() => m_mainWindow.notify(name, text));
        }

        #endregion

        internal static string Encode(Dictionary<string, object> key)
        {
            string text = string.Empty;
            Serializer.encode(ref text, key);
            return text;
        }

        internal static string Encode(List<Dictionary<string, object>> vals)
        {
            string text = string.Empty;
            Serializer.encode(ref text, vals);
            return text;
        }

        internal static Dictionary<string, object> DecodeKey(string text)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            Serializer.decode(ref key, text ?? string.Empty);
            return key;
        }

        internal static List<Dictionary<string, object>> DecodeVals(string text)
        {
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Serializer.decode(ref vals, text ?? string.Empty);
            return vals;
        }
    }
}
