// Stand-in of the native host program (not the product's host): the notifies it sends the
// designer's main window after the window's group commands and after changes of the project's
// devices, computed from the command's values and the groups and devices the host holds.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Designer;

namespace Host
{
    public partial class DesignerHost
    {
        /// <summary>
        /// A group of the venue: its values as last sent, each device's members (devUID → member
        /// rows by prmAddr) and, for a parameter set, its stored snapshots (by number).
        /// </summary>
        private class Group
        {
            public Dictionary<string, object> Values;
            public readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> Members = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
            public readonly Dictionary<string, Dictionary<string, object>> Snapshots = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>Parameter sets by prmGroupID, link groups by linkId.</summary>
        private readonly Dictionary<string, Group> m_sets = new Dictionary<string, Group>(), m_links = new Dictionary<string, Group>();
        /// <summary>The project's devices as the main window was last told of them (dev_uniq_id → row).</summary>
        private Dictionary<string, Dictionary<string, object>> m_windowDevices;

        /// <summary>
        /// The notifies that follow a main-window command (verb Add, Del or Set), sent before its
        /// reply. A command on a set or link group the host does not hold changes nothing.
        /// </summary>
        private void TellGroups(string verb, string command, Dictionary<string, object> v)
        {
            Group set, link;
            m_sets.TryGetValue(Text(v, "prmGroupID"), out set);
            m_links.TryGetValue(Text(v, "linkId"), out link);
            switch (verb + ":" + command)
            {
                case "Add:cmd_venuePrmGroup":
                    // Its ntf_AddPrmGroup goes with add().
                    m_sets[Text(v, "prmGroupID")] = new Group { Values = new Dictionary<string, object>(v) };
                    break;
                case "Set:cmd_venuePrmGroup" when set != null:
                    v.ToList().ForEach(f => set.Values[f.Key] = f.Value);
                    Tell("ntf_SetPrmGroup", set.Values);
                    break;
                case "Del:cmd_venuePrmGroup" when set != null:
                    set.Members.Keys.ToList().ForEach(dev => Tell("ntf_DelDevPrmGroup", With(set.Values, "devUID", dev)));
                    m_sets.Remove(Text(v, "prmGroupID"));
                    Tell("ntf_DelPrmGroup", v);
                    break;
                case "Set:cmd_venuePrmGroupCopy" when m_sets.ContainsKey(Text(v, "src")):
                    // A new set with the source's members and, for type 0, its snapshots.
                    Group src = m_sets[Text(v, "src")];
                    Group copy = m_sets[Text(v, "dst")] = new Group { Values = With(With(src.Values, "prmGroupID", v["dst"]), "name", v["name"]) };
                    Tell("ntf_AddPrmGroup", copy.Values);
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, object>>> members in src.Members)
                    {
                        Members(copy, true, new Dictionary<string, object> { { "devUID", members.Key }, { "prmGroupID", v["dst"] }, { "prmGroupItem", members.Value.Values.Cast<object>().ToList() } }, "prmGroupItem", "PrmGroup");
                    }
                    foreach (KeyValuePair<string, Dictionary<string, object>> snapshot in src.Snapshots.Where(s => Text(v, "type") == "0"))
                    {
                        Tell("ntf_DevPrmGroupPresetStore", copy.Snapshots[snapshot.Key] = With(snapshot.Value, "prmGroupID", v["dst"]));
                    }
                    break;
                case "Add:cmd_devPrmGroupItems" when set != null:
                case "Del:cmd_devPrmGroupItems" when set != null:
                    Members(set, verb == "Add", v, "prmGroupItem", "PrmGroup");
                    break;
                case "Set:cmdSeq_SSStore" when set != null:
                case "Set:cmdSeq_SSEdit" when set != null:
                    set.Snapshots[Text(v, "prmGroupPresetNo")] = new Dictionary<string, object>(v);
                    Tell(command == "cmdSeq_SSStore" ? "ntf_DevPrmGroupPresetStore" : "ntf_DevPrmGroupPresetEdit", v);
                    break;
                case "Set:cmdSeq_SSRecall" when set != null && set.Snapshots.ContainsKey(Text(v, "prmGroupPresetNo")):
                    Tell("ntf_DevPrmGroupPresetRecall", set.Snapshots[Text(v, "prmGroupPresetNo")]);
                    break;
                case "Set:cmdSeq_SSClear" when set != null:
                    set.Snapshots.Remove(Text(v, "prmGroupPresetNo"));
                    Tell("ntf_DevPrmGroupPresetClear", v);
                    break;

                case "Add:cmd_venueLinkGroup":
                    m_links[Text(v, "linkId")] = new Group { Values = new Dictionary<string, object>(v) };
                    Tell("ntf_AddLinkGroup", v);
                    break;
                case "Set:cmd_venueLinkGroup" when link != null:
                    v.ToList().ForEach(f => link.Values[f.Key] = f.Value);
                    Tell("ntf_SetLinkGroup", link.Values);
                    link.Members.Keys.ToList().ForEach(dev => Tell("ntf_SetDevLinkGroup", With(link.Values, "devUID", dev)));
                    break;
                case "Del:cmd_venueLinkGroup" when link != null:
                    link.Members.Keys.ToList().ForEach(dev => Tell("ntf_DelDevLinkGroup", With(link.Values, "devUID", dev)));
                    m_links.Remove(Text(v, "linkId"));
                    Tell("ntf_DelLinkGroup", v);
                    break;
                case "Add:cmd_devLinkGroupItems" when link != null:
                case "Del:cmd_devLinkGroupItems" when link != null:
                    Members(link, verb == "Add", v, "list", "LinkGroup");
                    break;

                case "Add:cmd_CptLink": Tell("ntf_AddCptLink", v); break;
                case "Set:cmd_CptLink": Tell("ntf_SetCptLink", v); break;
                case "Del:cmd_CptLink": Tell("ntf_DelCptLink", v); break;
                case "Add:cmd_CptLinkItem": Tell("ntf_AddCptLinkItem", v); break;
                case "Del:cmd_CptLinkItem": Tell("ntf_DelCptLinkItem", v); break;
                case "Set:cmd_ActiveCptLink": Tell("ntf_SetActiveCptLink", v); break;
                case "Add:cmd_CptLinkExceptionPrms": Tell("ntf_AddCptLinkExceptionPrms", v); break;
                case "Del:cmd_CptLinkExceptionPrms": Tell("ntf_DelCptLinkExceptionPrms", v); break;
            }
        }

        /// <summary>
        /// A device's members added to or removed from a set or link group (the rows under
        /// listKey): the device joins the group with its first member (ntf_AddDevX) and leaves it
        /// with its last (ntf_DelDevX); the members that changed are told as ntf_AddDevXItem /
        /// ntf_DelDevXItem.
        /// </summary>
        private void Members(Group group, bool add, Dictionary<string, object> v, string listKey, string what)
        {
            string dev = Text(v, "devUID");
            Dictionary<string, Dictionary<string, object>> members;
            if (!group.Members.TryGetValue(dev, out members))
            {
                if (!add)
                {
                    return;
                }
                group.Members[dev] = members = new Dictionary<string, Dictionary<string, object>>();
                Tell("ntf_AddDev" + what, With(group.Values, "devUID", dev));
            }
            List<Dictionary<string, object>> changed = Rows(v, listKey).Where(r => r.ContainsKey("prmAddr") && add != members.ContainsKey(Text(r, "prmAddr"))).ToList();
            changed.ForEach(r => { if (add) { members[Text(r, "prmAddr")] = r; } else { members.Remove(Text(r, "prmAddr")); } });
            Tell("ntf_" + (add ? "Add" : "Del") + "Dev" + what + "Item", With(v, listKey, changed.Cast<object>().ToList()));
            if (members.Count == 0)
            {
                group.Members.Remove(dev);
                Tell("ntf_DelDev" + what, With(group.Values, "devUID", dev));
            }
        }

        /// <summary>
        /// After a change of the project's devices (sc_cmd:dev, or a virtual_device object added
        /// or deleted on the Project sheet), the main window is told of each device added
        /// (ntf_AddDev), changed (ntf_DevInfo) or deleted, so its device tabs and panels follow; a
        /// deleted device leaves the host's parameter sets and link groups with its members
        /// (ntf_DelDevPrmGroupItem, ntf_DelDevPrmGroup, ntf_DelDevLinkGroupItem, ntf_DelDevLinkGroup),
        /// then ntf_ClrDevLinkGroups and ntf_DelDev.
        /// </summary>
        private void TellDevices()
        {
            Dictionary<string, Dictionary<string, object>> now = DeviceRows();
            foreach (KeyValuePair<string, Dictionary<string, object>> row in now)
            {
                Dictionary<string, object> known, told = new Dictionary<string, object>
                {
                    { "devUID", row.Key }, { "name", Text(row.Value, "dev_model") }, { "label", Text(row.Value, "dev_label") },
                    { "no", Text(row.Value, "dev_unit_id").Length > 0 ? Text(row.Value, "dev_unit_id") : "0" },
                };
                if (!m_windowDevices.TryGetValue(row.Key, out known))
                {
                    Tell("ntf_AddDev", told);
                }
                else if (Text(known, "dev_label") != Text(row.Value, "dev_label") || Text(known, "dev_unit_id") != Text(row.Value, "dev_unit_id"))
                {
                    Tell("ntf_DevInfo", told);
                }
            }
            foreach (string gone in m_windowDevices.Keys.Except(now.Keys))
            {
                foreach (KeyValuePair<string, Group> set in m_sets.Where(g => g.Value.Members.ContainsKey(gone)).ToList())
                {
                    Members(set.Value, false, new Dictionary<string, object> { { "devUID", gone }, { "prmGroupID", set.Key }, { "prmGroupItem", set.Value.Members[gone].Values.Cast<object>().ToList() } }, "prmGroupItem", "PrmGroup");
                }
                foreach (KeyValuePair<string, Group> link in m_links.Where(g => g.Value.Members.ContainsKey(gone)).ToList())
                {
                    Members(link.Value, false, new Dictionary<string, object> { { "devUID", gone }, { "linkId", link.Key }, { "list", link.Value.Members[gone].Values.Cast<object>().ToList() } }, "list", "LinkGroup");
                }
                Tell("ntf_ClrDevLinkGroups", new Dictionary<string, object> { { "devUID", gone } });
                Tell("ntf_DelDev", new Dictionary<string, object> { { "devUID", gone } });
            }
            m_windowDevices = now;
        }

        /// <summary>The devices pasted or duplicated whose nodes the sheet has not placed yet (designer_notify_add_objects).</summary>
        private readonly HashSet<string> m_copiedDevices = new HashSet<string>();

        /// <summary>
        /// asc_cmd:paste_object / duplicate_object: each device copied (virtual_device with its
        /// dev_new_uniq_id) becomes a device of the store as a dropped one does: its source's row
        /// (the store's, else the clipboard's) with the new id, unit id and sheet, the status and
        /// alert count (and mute) of a new device, told to the sheets (ntf_cmd:add_dev) and the main
        /// window; its status once the sheet placed it. Each component pasted or duplicated on a
        /// device sheet (with its cpt_new_address) is the device's as a dropped one is (add_cpt_info).
        /// </summary>
        private void AddCopiedDevices(List<Dictionary<string, object>> vals)
        {
            List<Dictionary<string, object>> added = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in vals.Where(v => Text(v, "object_type") == "virtual_device" && v.ContainsKey("dev_new_uniq_id")))
            {
                Dictionary<string, object> source = Store.All("dev").Concat(m_copyInfo).First(d => Text(d, "dev_uniq_id") == Text(val, "dev_uniq_id"));
                Dictionary<string, object> copy = source.Where(f => f.Key != "dev_status" && f.Key != "dev_alerted" && f.Key != "dev_mute").ToDictionary(f => f.Key, f => f.Value);
                copy["dev_uniq_id"] = val["dev_new_uniq_id"].ToString();
                copy["dev_unit_id"] = val["dev_new_unit_id"].ToString();
                copy["sheet_uniq_id"] = val["sheet_uniq_id"];
                added.Add(Completed("dev", copy));
                m_copiedDevices.Add(copy["dev_uniq_id"].ToString());
            }
            foreach (Dictionary<string, object> val in vals.Where(v => Text(v, "object_type") == "component" && v.ContainsKey("cpt_new_address")))
            {
                Store.AddComponent(Text(val, "dev_uniq_id"), Text(val, "cpt_new_address"));
            }
            Store.Set("dev", added);
            Tell("ntf_cmd:add_dev", new Dictionary<string, object>(), added);
            TellDevices();
        }

        /// <summary>
        /// A device's state as the frame sets it (devices are not rebuilt): each row names devices
        /// of the store (by dev_uniq_id, else dev_label) and their dev_status (online, offline,
        /// lost) and dev_alerted (alert count); the store keeps them and the sheets and the main
        /// window are told, as the host tells a device's change. An alert count that is no whole
        /// number of 0 or more is refused (nothing is set).
        /// </summary>
        public void SetDevices(List<Dictionary<string, object>> rows)
        {
            Dictionary<string, object> bad = rows.FirstOrDefault(r => r.ContainsKey("dev_alerted") && !uint.TryParse(Text(r, "dev_alerted"), out uint count));
            if (bad != null)
            {
                Refused("The alert count must be a whole number of 0 or more: " + bad["dev_alerted"]);
                return;
            }
            foreach (Dictionary<string, object> row in rows)
            {
                string by = row.ContainsKey("dev_uniq_id") ? "dev_uniq_id" : "dev_label";
                foreach (Dictionary<string, object> device in Store.All("dev").Where(d => Text(d, by) == Text(row, by)))
                {
                    Dictionary<string, object> state = row.Where(f => f.Key == "dev_status" || f.Key == "dev_alerted").ToDictionary(f => f.Key, f => f.Value);
                    state["dev_uniq_id"] = device["dev_uniq_id"];
                    Store.Set("dev", new List<Dictionary<string, object>> { state });
                }
            }
            TellDeviceStatus();
        }

        private Dictionary<string, Dictionary<string, object>> DeviceRows()
        {
            return Store.All("dev")
                .Where(r => r.ContainsKey("dev_uniq_id")).ToDictionary(r => r["dev_uniq_id"].ToString(), r => r);
        }

        /// <summary>A notify to the main window on a later tick, its values as they are now.</summary>
        private void Tell(string notify, Dictionary<string, object> values)
        {
            string text = JsonConverter.toJson(values);
            Later(() => m_mainWindow.notify(notify, text));
        }

        private static Dictionary<string, object> With(Dictionary<string, object> values, string name, object value)
        {
            return new Dictionary<string, object>(values) { [name] = value };
        }

        private static string Text(Dictionary<string, object> values, string name)
        {
            return values.ContainsKey(name) ? values[name].ToString() : string.Empty;
        }

        /// <summary>The rows a value holds as a list (none when it has no such value).</summary>
        private static IEnumerable<Dictionary<string, object>> Rows(Dictionary<string, object> values, string name)
        {
            return ((values.ContainsKey(name) ? values[name] : null) as IEnumerable<object> ?? new object[0]).OfType<Dictionary<string, object>>();
        }

        /// <summary>
        /// A main-window command's values with every number and flag as text.
        /// </summary>
        internal static Dictionary<string, object> Values(string info)
        {
            return (Dictionary<string, object>)Value(XElement.Load(JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(info), XmlDictionaryReaderQuotas.Max)));
        }

        private static object Value(XElement element)
        {
            switch (element.Attribute("type").Value)
            {
                case "object": return element.Elements().ToDictionary(e => e.Name.LocalName, e => Value(e));
                case "array": return element.Elements().Select(Value).ToList();
                default: return element.Value;
            }
        }
    }
}
