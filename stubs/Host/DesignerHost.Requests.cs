// Stand-in of the native host program (not the product's host): the requests of the sheets'
// context menus and tool bars, and the host windows they open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Northwoods.Go;

namespace Host
{
    public partial class DesignerHost
    {
        /// <summary>The DME's peak hold parameter: set_peak_hold sets it, get_peak_hold reads it.</summary>
        private const string PeakHoldAddress = "VDLocalSetup/0/Meter/PeakHold/On:0:0";

        /// <summary>What each device was last set to, by deviceGUID/name: its parameter values (by prmAddr).</summary>
        private readonly Dictionary<string, string> m_deviceState = new Dictionary<string, string>();
        /// <summary>The editor windows open, by title.</summary>
        private readonly Dictionary<string, Form> m_editors = new Dictionary<string, Form>();

        /// <summary>
        /// The devices' requests: a mute (kept with the device's row), a parameter (the RM and DME
        /// tool bars' buttons) or the peak hold set stays set and the device reports it (dev_mute,
        /// prm_val), a peak hold deleted is cleared (reported off); a get answers what was set (off
        /// when nothing was); an identified device reports it (identify).
        /// </summary>
        private void AnswerDeviceRequest(string command, Dictionary<string, object> k, List<Dictionary<string, object>> v, ref string answerKey)
        {
            string device = k.ContainsKey("deviceGUID") ? k["deviceGUID"].ToString() : string.Empty;
            switch (command)
            {
                case "set_dev_mute":
                    Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object> { { "dev_uniq_id", device }, { "dev_mute", k["mute"].ToString() } } });
                    Tell("dev_mute", k, new List<Dictionary<string, object>>());
                    break;
                case "get_dev_mute":
                    k["mute"] = Store.All("dev").Where(d => Text(d, "dev_uniq_id") == device).Select(d => Text(d, "dev_mute")).FirstOrDefault(m => m != string.Empty) ?? "0";
                    answerKey = Encode(k);
                    break;
                case "set_peak_hold":
                    SetParameter(device, PeakHoldAddress, k["on"]);
                    break;
                case "del_peak_hold":
                    SetParameter(device, PeakHoldAddress, "0");
                    break;
                case "get_peak_hold":
                    k["on"] = State(device, PeakHoldAddress) ?? "0";
                    answerKey = Encode(k);
                    break;
                case "set_prm_val":
                    SetParameter(device, k["prmAddr"].ToString(), k["prmValue"]);
                    break;
                case "getData_prm_val":
                    foreach (Dictionary<string, object> val in v.Where(x => x.ContainsKey("prmAddr") && State(device, x["prmAddr"].ToString()) != null))
                    {
                        val["prmValue"] = State(device, val["prmAddr"].ToString());
                    }
                    break;
                case "set_identify":
                case "set_ch_identify":
                    Tell("identify", new Dictionary<string, object> { { "deviceGUID", device } }, new List<Dictionary<string, object>>());
                    break;
            }
        }

        private string State(string device, string name)
        {
            string value;
            return m_deviceState.TryGetValue(device + "/" + name, out value) ? value : null;
        }

        private void SetParameter(string device, string address, object value)
        {
            m_deviceState[device + "/" + address] = value.ToString();
            Tell("prm_val", new Dictionary<string, object> { { "deviceGUID", device } },
                new List<Dictionary<string, object>> { new Dictionary<string, object> { { "prmAddr", address }, { "prmValue", value.ToString() } } });
        }

        /// <summary>
        /// asc_cmd:paste_prms_object: each target memory takes the values set under the copied
        /// memory of its name (the key's memories); they stay set and are reported as any set value.
        /// </summary>
        private void PasteParameters(Dictionary<string, object> k, List<Dictionary<string, object>> targets)
        {
            List<Dictionary<string, object>> memories = Rows(k, "memories").ToList();
            foreach (Dictionary<string, object> target in targets.Where(t => t.ContainsKey("memory_name") && t.ContainsKey("memory_addr")))
            {
                Dictionary<string, object> memory = memories.FirstOrDefault(m => m["memory_name"].ToString() == target["memory_name"].ToString());
                if (memory == null)
                {
                    continue;
                }
                string from = memory["dev_uniq_id"] + "/" + memory["memory_addr"];
                foreach (KeyValuePair<string, string> value in m_deviceState.Where(s => s.Key == from || s.Key.StartsWith(from + "/")).ToList())
                {
                    SetParameter(target["dev_uniq_id"].ToString(), target["memory_addr"] + value.Key.Substring(from.Length), value.Value);
                }
            }
        }

        /// <summary>
        /// False while a wire's end is being relinked on the device's sheet onto ends that cannot
        /// be linked (the ports' own IsValidLink): the valid port nearest the pointer, else the
        /// port under it, with the end that stays.
        /// </summary>
        private bool CanRelink(string device)
        {
            foreach (GoToolRelinking tool in Frame.Sheets.OfType<DeviceFreeConfigDrawView>().Where(s => s.DeviceUID == device).Select(s => s.Tool).OfType<GoToolRelinking>())
            {
                if (tool.Link == null || tool.LastInput == null)
                {
                    continue;
                }
                IGoPort port = tool.PickNearestPort(tool.LastInput.DocPoint) ?? tool.PickPort(tool.LastInput.DocPoint);
                if (!(tool.Forwards ? tool.IsValidLink(tool.OriginalStartPort, port) : tool.IsValidLink(port, tool.OriginalStartPort)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The status and alert count of the store's devices, told to the sheets (ntf_cmd:set_dev)
        /// and the status to the main window (ntf_DevStatus, state_Online ...) on a later tick,
        /// once a sheet handed over has taken the project's devices, a device was added (also one a
        /// sheet puts back) or a pasted one placed, or the frame set a device's state.
        /// </summary>
        private void TellDeviceStatus()
        {
            List<Dictionary<string, object>> devices = Store.All("dev").Where(d => d.ContainsKey("dev_status")).ToList();
            Tell("ntf_cmd:set_dev", new Dictionary<string, object>(), devices
                .Select(d => new Dictionary<string, object> { { "dev_uniq_id", d["dev_uniq_id"] }, { "dev_status", d["dev_status"] }, { "dev_alerted", d["dev_alerted"] } }).ToList());
            devices.ForEach(d => Tell("ntf_DevStatus", new Dictionary<string, object> { { "devUID", d["dev_uniq_id"] }, { "state", "state_" + char.ToUpper(Text(d, "dev_status")[0]) + Text(d, "dev_status").Substring(1) } }));
        }

        /// <summary>A notify of the host to the sheets, on a later tick.</summary>
        private void Tell(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            string keyText = Encode(key), valsText = Encode(vals);
            Later(() => m_designer.notify(command, keyText, valsText));
        }

        /// <summary>
        /// The host's look-up for the RM tool bars' drags: a parameter's drag text, made by the
        /// project's converter.
        /// </summary>
        private List<Dictionary<string, object>> PrmDragString(Dictionary<string, object> k)
        {
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "device_uniq_id", k["dev_uniq_id"] }, { "address", k["prm_address"] } },
            };
            return Row("data", PVCDragStringConverter.toDragString((int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_PARAMETER, items));
        }

        /// <summary>
        /// The host's windows the sheets open: editors (shown, hidden, closed, all those of the
        /// sheet or device named at once) and the setting dialogs, remote control setup list,
        /// recall, linked preset, alert and sync windows, each showing what it was opened for. The
        /// sync sends the project to the online devices, which report it (sync_device). False for
        /// any other command.
        /// </summary>
        private bool ShowHostWindow(string command, Dictionary<string, object> k, List<Dictionary<string, object>> v)
        {
            string type = k.ContainsKey("editor_type") ? k["editor_type"] + " Editor - " : string.Empty;
            switch (command)
            {
                case "editor_show_editor":
                    foreach (Dictionary<string, object> val in v)
                    {
                        Form editor;
                        string title = type + Label(val);
                        if (!m_editors.TryGetValue(title, out editor) || editor.IsDisposed)
                        {
                            m_editors[title] = editor = HostWindow(title, k, new List<Dictionary<string, object>> { val });
                            // Whose editor it is: the sheet that opened it (the one in front when the key names none) and its device.
                            editor.Tag = new[] { k.ContainsKey("sheet_uniq_id") ? Text(k, "sheet_uniq_id") : Frame.CurrentSheet, Text(val, "dev_uniq_id") };
                        }
                        else
                        {
                            // Asked for again, it shows what the request carries now.
                            editor.Controls[0].Text = Content(k, new List<Dictionary<string, object>> { val });
                        }
                        editor.Show();
                        editor.Activate();
                    }
                    return true;
                case "editor_hide_editor":
                case "editor_close_editor":
                    foreach (Form editor in v.Select(val => type + Label(val)).Where(m_editors.ContainsKey).Select(t => m_editors[t]))
                    {
                        if (command == "editor_hide_editor") editor.Hide(); else editor.Close();
                    }
                    return true;
                case "main_window_show_all_editor":
                case "main_window_hide_all_editor":
                case "main_window_close_all_editor":
                    foreach (Form editor in m_editors.Values.Where(f => !f.IsDisposed && Named(k, (string[])f.Tag)).ToList())
                    {
                        if (command == "main_window_show_all_editor") editor.Show();
                        else if (command == "main_window_hide_all_editor") editor.Hide();
                        else editor.Close();
                    }
                    return true;
                case "main_window_show_setting_dialog":
                    HostWindow(k["type"] + " - " + DeviceLabel(k), k, v);
                    return true;
                case "main_window_remote_setup_component":
                    HostWindow("Remote Control Setup List - " + DeviceLabel(k), k, v);
                    return true;
                case "main_window_show_recall_speaker_presets_dialog":
                    HostWindow("Recall Speaker Presets - " + string.Join(", ", v.Select(Label)), k, v);
                    return true;
                case "main_window_show_udgroup_linked_preset_dialog":
                    HostWindow("Linked Preset Manager - " + Label(Store.Get("udgroup", k, v).FirstOrDefault() ?? k), k, v);
                    return true;
                case "main_window_show_alert_popup":
                    HostWindow("Alert Information - " + DeviceLabel(k), k, Store.Get("dev", k, new List<Dictionary<string, object>>()));
                    return true;
                case "main_window_show_sync_dialog":
                    List<Dictionary<string, object>> online = Store.All("dev")
                        .Where(d => d.ContainsKey("dev_status") && d["dev_status"].ToString() == "online").ToList();
                    HostWindow("Synchronize - to " + online.Count + " online device(s)", k, online);
                    foreach (Dictionary<string, object> device in online)
                    {
                        Tell("sync_device", new Dictionary<string, object> { { "type", "toDevice" }, { "deviceGUID", device["dev_uniq_id"] } }, new List<Dictionary<string, object>>());
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Whether an all-editors command names the editor's sheet or device (one that names neither names every editor).</summary>
        private static bool Named(Dictionary<string, object> k, string[] owner)
        {
            string sheet = Text(k, "sheet_uniq_id"), device = Text(k, "dev_uniq_id");
            return (sheet == string.Empty && device == string.Empty) || (sheet != string.Empty && sheet == owner[0]) || (device != string.Empty && device == owner[1]);
        }

        /// <summary>What an editor or dialog is for: its object's label (a component's, after its device's unit id and model; a device's, a group's ...), its editor's id, or the object's id.</summary>
        private static string Label(Dictionary<string, object> val)
        {
            Dictionary<string, object> editor = val.ContainsKey("editor_info") ? val["editor_info"] as Dictionary<string, object> : null;
            string field = editor == null ? null : new[] { "object_label", "editor_id" }.FirstOrDefault(f => editor.ContainsKey(f) && editor[f].ToString() != string.Empty);
            if (field != null)
            {
                return (val.ContainsKey("dev_unit_id") ? "#" + val["dev_unit_id"] + " " + Text(val, "dev_model") + " " : string.Empty) + editor[field];
            }
            string name = new[] { "dev_label", "udgroup_label", "zone_label", "extdev_label", "dev_uniq_id", "udgroup_uniq_id", "udgroup_unique_id" }
                .FirstOrDefault(val.ContainsKey);
            return name != null ? val[name].ToString() : string.Empty;
        }

        private string DeviceLabel(Dictionary<string, object> k)
        {
            return Store.Get("dev", k, new List<Dictionary<string, object>>()).Select(Label).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>A window of the host over its frame: the title and the values it was opened with, a line each (a list's rows under its name).</summary>
        private Form HostWindow(string title, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            Form form = new Form { Text = title, Size = new Size(420, 260), ShowInTaskbar = false };
            form.Controls.Add(new TextBox
            {
                Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical,
                Text = Content(key, vals),
            });
            form.Show(Frame);
            return form;
        }

        /// <summary>What a host window lists: its key's and values' lines.</summary>
        private static string Content(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return string.Join(Environment.NewLine, new[] { key }.Concat(vals).SelectMany(Lines));
        }

        private static IEnumerable<string> Lines(Dictionary<string, object> row)
        {
            return row.SelectMany(f => f.Value is Dictionary<string, object>
                ? Lines((Dictionary<string, object>)f.Value).Select(l => f.Key + "." + l)
                : f.Value is IEnumerable<object>
                ? ((IEnumerable<object>)f.Value).OfType<Dictionary<string, object>>().SelectMany((r, i) => Lines(r).Select(l => f.Key + "[" + i + "]." + l))
                : new[] { f.Key + " = " + f.Value });
        }
    }
}
