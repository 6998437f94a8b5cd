// Stand-in of the native host program (not the product's host): what the host gives the sheets
// besides its commands — its dialogs' answers, the fields of its device and zone rows, its
// parameter sets and the drag texts of its palette, worked out from the store and the sheets'
// own data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Designer;
using Designer.Common;
using Designer.Database;
using Designer.Diagram;

namespace Host
{
    public partial class DesignerHost
    {
        /// <summary>
        /// A dialog that adds something, answered OK (dialog_result 1) with the request's own
        /// values and what it asks for: the next free unit id and the model's own label for a
        /// device, the first type of the object's definition for a component, card, block,
        /// transmitter/receiver or Dante device, the label as given for a name, the first speaker
        /// model of the catalogue for an external speaker, the values box's devices for the YDIF
        /// wizard (YDIFDevices). Null for the dialogs that only confirm or inform, and for an
        /// answer the host refuses (a unit id that is no whole number or that a device of the model
        /// has, an unknown card).
        /// </summary>
        private List<Dictionary<string, object>> DialogAnswer(string command, List<Dictionary<string, object>> asked)
        {
            if (command == "main_window_show_external_devices_dialog")
            {
                // One speaker: the first model of the catalogue the sheets read, on its first way.
                ExternalSpeakerMakerInfo.Category.Speaker speaker = ((DBExternalSpeaker)DesignerDatabaseInstance.instance().GetSupportedObject(ExternalSpeakerNode.DatabaseKey))
                    .Makers.SelectMany(m => m.Categories).SelectMany(c => c.Speakers).FirstOrDefault(s => s.Ways.Count > 0);
                return speaker == null ? null : new List<Dictionary<string, object>> { new Dictionary<string, object>
                    { { "count", 1 }, { "extdev_model", speaker.Name }, { "extdev_speaker_way", speaker.Ways[0].Ports.Count } } };
            }
            if (command == "main_window_show_ydif_config_wizard_dialog")
            {
                return YDIFDevices();
            }
            Dictionary<string, object> ask = asked.FirstOrDefault();
            if (ask == null || (command != "main_window_show_object_select_dialog" && command != "main_window_show_input_dialog"))
            {
                return null;
            }
            Dictionary<string, object> ok = new Dictionary<string, object>(ask);
            ok["dialog_result"] = 1;
            string model = ask.ContainsKey("dev_model") ? ask["dev_model"].ToString() : string.Empty;
            string dbKey = ask.ContainsKey("object_db_key") ? ask["object_db_key"].ToString() : string.Empty;
            if (command == "main_window_show_input_dialog")
            {
                // The name the sheet proposes is taken as it is.
            }
            else if (ask.ContainsKey("dev_series"))
            {
                ok["dev_add_unitids"] = NextUnitId(model).ToString();
                ok["dev_label"] = model;
            }
            else if (ask.ContainsKey("cardName") && model != string.Empty)
            {
                // A slot card: the card the slot holds is kept.
            }
            else if (model != string.Empty)
            {
                DBProcessorComponent component = ProcessorComponent(model, dbKey);
                ComponentTypeInfo type = component?.GetFirstComponentTypeInfo();
                // A type with a fixed component id stands once on a sheet: the first of the
                // definition's types the sheet does not hold yet (cpt_added_list) is taken.
                IEnumerable<Dictionary<string, object>> placed = Rows(ask, "cpt_added_list");
                if (type != null && type.Ditails != null && type.Ditails.FixedComponentID != string.Empty)
                {
                    type = TypeNames(component).Select(component.GetComponentTypeInfo).FirstOrDefault(t => t != null
                        && !placed.Any(p => p.ContainsKey("object_type_name") && p["object_type_name"].ToString() == t.ComponentTypeName));
                }
                if (type == null)
                {
                    return null;
                }
                ok["object_type_name"] = type.ComponentTypeName;
                ok["cptName"] = type.ComponentTypeName;
                ok["cardName"] = type.CardName;
            }
            else
            {
                string typeName = ask.ContainsKey("object_type_name") ? ask["object_type_name"].ToString() : FirstTypeName(dbKey);
                ok["object_type_name"] = typeName;
                if (!ask.ContainsKey("object_label"))
                {
                    ok["label"] = typeName;
                }
            }
            // The fields the user fills in the values box (e.g. several dev_add_unitids) are taken over the worked-out ones.
            foreach (KeyValuePair<string, object> filled in HostFrame.Values(Frame.ValuesText).Take(1).SelectMany(r => r).Where(f => ok.ContainsKey(f.Key)).ToList())
            {
                ok[filled.Key] = filled.Value;
            }
            // What the host never holds is refused: a unit id that is no whole number (the dialog gives comma-separated
            // numbers only, no list) or that a device of the model has, a card the card descriptions do not hold.
            string[] ids = Text(ok, "dev_add_unitids").Split(',');
            if (ok.ContainsKey("dev_add_unitids") && ids.Any(id => !int.TryParse(id, out int unitId)))
            {
                return Refused("Unit IDs must be whole numbers separated by commas");
            }
            string taken = ids.FirstOrDefault(id => UnitIdTaken(model, id));
            if (taken != null)
            {
                return Refused("Unit ID " + taken.Trim() + " is already taken by a " + model);
            }
            int channels = 0;
            if (Text(ok, "cardName") != string.Empty && !CardDescReaderInstance.instance().GetCardDescForInput(ref channels, Text(ok, "cardName")))
            {
                return Refused("No such card: " + ok["cardName"]);
            }
            return new List<Dictionary<string, object>> { ok };
        }

        /// <summary>
        /// The YDIF configuration wizard's devices: the rows of the values box that name a model
        /// (dev_model), each with its YDIF mode, word clock reader and source as typed
        /// (dev_ydif_mode, dev_wordclock_reader, dev_wordclock_source) and its unit id as typed,
        /// else the next free one of its series (none: the wizard is cancelled). A unit id typed
        /// that is no whole number or that a device of its model already has is refused (the
        /// wizard is cancelled).
        /// </summary>
        private List<Dictionary<string, object>> YDIFDevices()
        {
            List<Dictionary<string, object>> devices = HostFrame.Values(Frame.ValuesText).Where(r => r.ContainsKey("dev_model")).ToList();
            Dictionary<string, object> notWhole = devices.FirstOrDefault(d => d.ContainsKey("dev_unit_id") && !int.TryParse(Text(d, "dev_unit_id"), out int unitId));
            if (notWhole != null)
            {
                Refused("The unit ID of a " + notWhole["dev_model"] + " must be a whole number");
                return new List<Dictionary<string, object>>();
            }
            Dictionary<string, object> taken = devices.FirstOrDefault(d => UnitIdTaken(Text(d, "dev_model"), Text(d, "dev_unit_id")));
            if (taken != null)
            {
                Refused("Unit ID " + taken["dev_unit_id"] + " is already taken by a " + taken["dev_model"]);
                return new List<Dictionary<string, object>>();
            }
            foreach (Dictionary<string, object> device in devices.Where(d => !d.ContainsKey("dev_unit_id")).ToList())
            {
                string series = Series(device["dev_model"].ToString());
                int id = NextUnitId(device["dev_model"].ToString());
                while (devices.Any(d => d.ContainsKey("dev_unit_id") && d["dev_unit_id"].ToString() == id.ToString() && Series(d["dev_model"].ToString()) == series))
                {
                    id++;
                }
                device["dev_unit_id"] = id.ToString();
            }
            return devices;
        }

        /// <summary>The lowest unit id of the model's range (DevDesc) that no device of its series in the store has.</summary>
        private int NextUnitId(string model)
        {
            int start = 1, end = 254;
            DevDescReaderInstance.instance().GetDevDescForUnitID(ref start, ref end, model);
            string series = Series(model);
            HashSet<string> used = new HashSet<string>(Store.All("dev")
                .Where(d => d.ContainsKey("dev_unit_id") && d.ContainsKey("dev_model") && Series(d["dev_model"].ToString()) == series)
                .Select(d => d["dev_unit_id"].ToString()));
            int id = start;
            while (id < end && used.Contains(id.ToString()))
            {
                id++;
            }
            return id;
        }

        /// <summary>Whether a device of the model in the store has the unit id (as a number).</summary>
        private bool UnitIdTaken(string model, string id)
        {
            int unitId;
            return int.TryParse(id, out unitId) && Store.All("dev").Any(d => Text(d, "dev_model") == model && int.TryParse(Text(d, "dev_unit_id"), out int held) && held == unitId);
        }

        /// <summary>
        /// A value the host never holds, refused: its message shown plainly over the frame, as a
        /// message the designer asks for. Null: the dialog is cancelled.
        /// </summary>
        private List<Dictionary<string, object>> Refused(string message)
        {
            HostWindow("Message - " + message, new Dictionary<string, object> { { "message_text", message } }, new List<Dictionary<string, object>>());
            return null;
        }

        private static string Series(string model)
        {
            string series = string.Empty;
            DevDescReaderInstance.instance().GetDevDescForSeries(ref series, model);
            return series;
        }

        private static DBProcessorComponent ProcessorComponent(string model, string dbKey)
        {
            DBDevice device = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + Series(model)) as DBDevice;
            return device != null ? device.GetProcessorComponent(model, dbKey) : null;
        }

        /// <summary>The name of the first type (ObjectType, DeviceType …) the object's definition file lists.</summary>
        private static string FirstTypeName(string dbKey)
        {
            return TypeNames(DesignerDatabaseInstance.instance().GetSupportedObject(dbKey)).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>The names of the types (ObjectType, ComponentType …) the object's definition file lists, in order.</summary>
        private static IEnumerable<string> TypeNames(DBObject obj)
        {
            if (obj == null || !System.IO.File.Exists(obj.FilePath))
            {
                return Enumerable.Empty<string>();
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(obj.FilePath);
            // A type listed for a range (min, max) is named here by its first: Block_{in}x{out} from 1 gives Block_1x1.
            return doc.SelectNodes("//*[substring(local-name(), string-length(local-name()) - 3) = 'Type' and @name]").Cast<XmlElement>()
                .Select(t => t.HasAttribute("min") ? System.Text.RegularExpressions.Regex.Replace(t.GetAttribute("name"), "{(in|out|num)}", t.GetAttribute("min")) : t.GetAttribute("name")).ToList();
        }

        /// <summary>
        /// A row as the host keeps it: a device carries the fields the sheets read from its row
        /// (its series, status, alert count, last ids, DCP data), a zone its type (none yet; its
        /// channels are kept apart, as its zone items), a zone item its device's zone type, which
        /// the zone takes when it has none.
        /// </summary>
        private Dictionary<string, object> Completed(string table, Dictionary<string, object> row)
        {
            Dictionary<string, object> full = new Dictionary<string, object>(row);
            Dictionary<string, object> fields = new Dictionary<string, object>();
            if (table == "dev")
            {
                fields["dev_series"] = row.ContainsKey("dev_model") ? Series(row["dev_model"].ToString()) : string.Empty;
                fields["dev_status"] = "offline";
                fields["dev_alerted"] = "0";
                fields["dev_last_component_id"] = "0";
                fields["dev_last_prmset_id"] = "0";
                fields["dev_dcp_reserved"] = string.Empty;
            }
            else if (table == "zone")
            {
                full.Remove("zone_items");
                fields["zone_type"] = string.Empty;
            }
            else if (table == "zoneitem" && row.ContainsKey("dev_uniq_id"))
            {
                Dictionary<string, object> device = Store.Get("dev", new Dictionary<string, object> { { "dev_uniq_id", row["dev_uniq_id"] } }, new List<Dictionary<string, object>>()).FirstOrDefault();
                string type = device != null ? ZoneType(device["dev_model"].ToString()) : string.Empty;
                if (type != string.Empty)
                {
                    fields["zone_type"] = type;
                    Dictionary<string, object> zone = Store.Get("zone", row, new List<Dictionary<string, object>>()).FirstOrDefault(z => z.ContainsKey("zone_uniq_id"));
                    if (zone != null && (!zone.ContainsKey("zone_type") || zone["zone_type"].ToString() == string.Empty))
                    {
                        zone["zone_type"] = type;
                        Store.Set("zone", new List<Dictionary<string, object>> { zone });
                    }
                }
            }
            foreach (KeyValuePair<string, object> field in fields.Where(f => !full.ContainsKey(f.Key)))
            {
                full[field.Key] = field.Value;
            }
            return full;
        }

        /// <summary>
        /// The zone type of a model's channels as the sheets name it: its series or its model, as
        /// its description's zone says (empty when it has none).
        /// </summary>
        private static string ZoneType(string model)
        {
            string category = string.Empty;
            int channels = 0;
            DevDescReaderInstance.instance().GetDevDescForZone(ref category, ref channels, model);
            return category == "series" ? Series(model) : category == "model" ? model : string.Empty;
        }

        /// <summary>The channels a zone row brings (zone_items of a zone made from devices), each as an item of the zone.</summary>
        private static IEnumerable<Dictionary<string, object>> ZoneItems(Dictionary<string, object> zone)
        {
            return Rows(zone, "zone_items").Select(item => new Dictionary<string, object>(item) { ["zone_uniq_id"] = zone["zone_uniq_id"] });
        }

        /// <summary>
        /// sc_cmd:zoneitem_enable: a channel may join a zone unless another zone of the store
        /// already holds it.
        /// </summary>
        private List<Dictionary<string, object>> ZoneItemsEnabled(Dictionary<string, object> key, List<Dictionary<string, object>> candidates)
        {
            List<Dictionary<string, object>> items = Store.All("zoneitem");
            string zone = key.ContainsKey("zone_uniq_id") ? key["zone_uniq_id"].ToString() : string.Empty;
            foreach (Dictionary<string, object> candidate in candidates)
            {
                candidate["result"] = (!items.Any(i => i.ContainsKey("zone_uniq_id") && i["zone_uniq_id"].ToString() != zone
                    && i.ContainsKey("dev_uniq_id") && candidate.ContainsKey("dev_uniq_id") && i["dev_uniq_id"].ToString() == candidate["dev_uniq_id"].ToString()
                    && i.ContainsKey("ch_no") && candidate.ContainsKey("ch_no") && i["ch_no"].ToString() == candidate["ch_no"].ToString())).ToString();
            }
            return candidates;
        }

        /// <summary>
        /// add_prmset: the device's new parameter set is kept with a UUID of its own, told to the
        /// sheets (notify add_prmset, before the reply) and recorded as the device's last set id.
        /// </summary>
        private void AddParameterSet(string device, List<Dictionary<string, object>> sets)
        {
            foreach (Dictionary<string, object> set in sets.Where(s => s.ContainsKey("prmSetID")))
            {
                Dictionary<string, object> row = new Dictionary<string, object>(set);
                row["dev_uniq_id"] = device;
                row["d:prmSetBundle"] = UuidMaker.StringToByte(UuidMaker.NewUuidString());
                Store.Set("prmset", new List<Dictionary<string, object>> { row });
                Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object> { { "dev_uniq_id", device }, { "dev_last_prmset_id", set["prmSetID"].ToString() } } });
                string key = Encode(new Dictionary<string, object> { { "deviceGUID", device } });
                string vals = Encode(new List<Dictionary<string, object>> { row });
                Later(() => m_designer.notify("add_prmset", key, vals));
            }
        }

        /// <summary>The parameter sets the store holds for a device.</summary>
        private List<Dictionary<string, object>> ParameterSets(string device)
        {
            return Store.All("prmset")
                .Where(s => s["dev_uniq_id"].ToString() == device).ToList();
        }

        /// <summary>
        /// The palette for a sheet: the objects its definition offers (one per model for a device
        /// series), on the Project sheet the YDIF devices of the wizard, on a device sheet the
        /// parameter sets the store holds for its device, on the Tuning sheet the zone channels of
        /// the store's devices. Each item is its name and drag text.
        /// </summary>
        public List<KeyValuePair<string, string>> Palette(Control sheet)
        {
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
            DesignerDrawView view = sheet as DesignerDrawView;
            if (view == null || view.DatabaseInfo == null)
            {
                return items;
            }
            foreach (DBObject obj in view.DatabaseInfo.GetSupportedObjects().Where(o => !(o is DBLink || o is DBPort || o is DBLine || o is DBPolygon)))
            {
                DBDevice device = obj as DBDevice;
                IEnumerable<string> keys = device != null ? device.DeviceTypeInfoList.Keys.Select(m => obj.DatabaseKey + "/" + m) : new[] { obj.DatabaseKey };
                if (obj.DatabaseKey == DMEDCPComponent.DatabaseKey)
                {
                    // A DCP of each model the DCP definition lists, on the lowest unit id the sheet has no DCP of.
                    IEnumerable<int> used = ((DesignerDocument)view.Document).GetTypeMatchObjects(view.Document, typeof(DMEDCPComponent)).OfType<DMEDCPComponent>().Select(d => d.DCPUnitID);
                    int unit = Enumerable.Range(0, DNVAL.DEVICE_DCP_MAX_COUNT).Except(used).DefaultIfEmpty(-1).First();
                    items.AddRange(TypeNames(DesignerDatabaseInstance.instance().GetSupportedObject(DCP.DatabaseKey)).Where(m => unit >= 0).Select(m => Item(obj.DatabaseKey + "/" + m + " (unit " + unit + ")",
                        PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_OBJECTS, new Dictionary<string, object> { { "object_db_key", obj.DatabaseKey }, { "dev_unit_id", unit.ToString() }, { "dev_model", m } })));
                    continue;
                }
                items.AddRange(keys.Select(k => Item(k, PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_OBJECTS, new Dictionary<string, object> { { "object_db_key", k } })));
            }
            if (sheet is ProjectDrawView)
            {
                // The YDIF configuration wizard, whose devices the values box names.
                items.Add(Item("YDIF devices (wizard)", PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_YDIF_DEVICES));
            }
            DeviceDrawView deviceView = sheet as DeviceDrawView;
            if (deviceView != null)
            {
                items.AddRange(ParameterSets(deviceView.DeviceUID).Select(s => Item("Parameter Set: " + s["label"], PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_PARAMETER_SET,
                    new Dictionary<string, object> { { "d:prmSetBundle", s["d:prmSetBundle"] }, { "label", s["label"] } })));
            }
            if (sheet is TuningDrawView)
            {
                foreach (Dictionary<string, object> dev in Store.All("dev"))
                {
                    string type = string.Empty;
                    int channels = 0;
                    if (!DevDescReaderInstance.instance().GetDevDescForZone(ref type, ref channels, dev["dev_model"].ToString()))
                    {
                        continue;
                    }
                    List<Dictionary<string, object>> chs = Enumerable.Range(0, channels).Select(ch => new Dictionary<string, object>
                        { { "dev_uniq_id", dev["dev_uniq_id"] }, { "zone_type", ZoneType(dev["dev_model"].ToString()) }, { "ch_no", ch.ToString() } }).ToList();
                    string name = dev["dev_unit_id"] + " " + dev["dev_label"];
                    items.Add(Item(name + " (all channels)", PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_ZONE_CHANNEL, chs.ToArray()));
                    items.AddRange(chs.Select(c => Item(name + " ch " + (int.Parse(c["ch_no"].ToString()) + 1), PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_ZONE_CHANNEL, c)));
                }
            }
            return items;
        }

        private static KeyValuePair<string, string> Item(string name, PVCDragStringConverter.DRAG_PATTERN pattern, params Dictionary<string, object>[] infos)
        {
            return new KeyValuePair<string, string>(name, PVCDragStringConverter.toDragString((int)pattern, infos.ToList()));
        }
    }
}
