/*
 * Mirrors the host's notifies into the main window's local database. ApplyNotify first turns every
 * id a notify may carry into its object: the device, the venue's parameter set and link group, the
 * device's own set and link group, and the CptLink group. It then switches on the key and adds,
 * deletes or edits entries in the matching collections. The device's own set and link group are
 * looked up only when the device was found. Text turns each value into a string, and Rows pulls
 * the member rows out of a prmGroupItem or list value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Designer.Core;
using Designer.Memory;
using Designer.UI;

namespace Designer
{
    internal partial class HostReceiver
    {
        /// <summary>
        /// What a notify of the host changes in the main window's database, whose collections
        /// the side panels follow: devices added or deleted after the start and their info and
        /// state; parameter sets (the venue's sets, each device's set, their members and
        /// snapshots); link groups (the venue's and each device's, their members); gang edit
        /// groups (their members, exception parameters and the active one). A link group's new
        /// members reach its tree with the reply of their command (rep_AddDevLinkGroupItems).
        /// Values all come as text. The database holds no parameter values (ntf_Prm) nor venue
        /// of a device (ntf_DevVenue); those, like every reply, are only for the sequences.
        /// </summary>
        private void ApplyNotify(string key, Dictionary<string, object> values)
        {
            // Every lookup runs up front for any key, whether or not the chosen case uses it. A
            // value the notify lacks becomes an empty id through Text.
            LocalDatabase db = m_localDB;
            Device device = db.Devices.FindInfo(Text(values, "devUID"));
            SumParameterGroup prmGroup = db.ParameterGroups.FindInfo(Text(values, "prmGroupID"));
            // Stays null when the device is not found, because the device's own collections are
            // the only place this set is looked up.
            ParameterGroup devPrmGroup = null;
            if (device != null)
            {
                devPrmGroup = device.PrmGroups.FindInfo(Text(values, "prmGroupID"));
            }
            SumLinkGroup linkGroup = db.LinkGroups.FindInfo(Text(values, "linkId"));
            LinkGroup devLinkGroup = null;
            if (device != null)
            {
                devLinkGroup = device.LinkGroups.FindInfo(Text(values, "linkId"));
            }
            CptLinkGroup cptLink = db.CptLinkGroups.FindInfo(Text(values, "CptLinkUID"));
            // Built once for all cases. For keys without prmGroupItem or list it is an empty list.
            List<Dictionary<string, object>> rows = Rows(values);
            switch (key)
            {
                case CmdName.NOTIFY_ADD_DEVICE:
                    // devUID must parse as a Guid and no as an int, or the call throws before
                    // AddInfo. The current device count is passed as the last argument, so a
                    // device joining three others gets 3.
                    db.Devices.AddInfo(new Device(db, new Guid(Text(values, "devUID")), Text(values, "name"), Text(values, "label"), int.Parse(Text(values, "no")), db.Devices.Count));
                    break;
                case CmdName.NOTIFY_DEL_DEVICE:
                    db.Devices.DelInfo(device);
                    break;
                case CmdName.NOTIFY_SET_DEVICE:
                    device.Label = Text(values, "label");
                    device.No = int.Parse(Text(values, "no"));
                    break;
                case CmdName.NOTIFY_SET_DEVICE_STATE:
                    device.State = Text(values, "state");
                    break;

                case CmdName.NOTIFY_DEL_PRMGROUP:
                    db.ParameterGroups.DelInfo(prmGroup);
                    break;
                case CmdName.NOTIFY_SET_PRMGROUP:
                    prmGroup.Label = Text(values, "name");
                    break;
                case CmdName.NOTIFY_ADD_DEV_PRMGROUP:
                    // Convert.ToUInt32 reads the prmGroupOption text as a decimal number. The
                    // trailing 0 matches the venue set built in notify for NOTIFY_ADD_PRMGROUP.
                    device.PrmGroups.AddInfo(new ParameterGroup(device, new Guid(Text(values, "prmGroupID")), Text(values, "name"), Convert.ToUInt32(Text(values, "prmGroupOption")), 0));
                    break;
                case CmdName.NOTIFY_DEL_DEV_PRMGROUP:
                    device.PrmGroups.DelInfo(devPrmGroup);
                    break;
                case CmdName.NOTIFY_SET_DEV_PRMGROUP:
                    devPrmGroup.Label = Text(values, "name");
                    break;
                case CmdName.NOTIFY_ADD_DEV_PRMGROUP_ITEM:
                case CmdName.NOTIFY_DEL_DEV_PRMGROUP_ITEM:
                    // The member in the device's set and in the venue's set the panel shows.
                    foreach (ParameterGroup group in new ParameterGroup[] { devPrmGroup, prmGroup })
                    {
                        if (group == null)
                        {
                            continue;
                        }
                        foreach (Dictionary<string, object> row in rows)
                        {
                            // Members are keyed by the device id in "B" form (braces), a slash and
                            // the row's prmAddr. The same key is searched in both sets, so a
                            // member missing from only one set is added only there.
                            ParameterGroupItem item = group.Items.FindInfo(device.ID.ToString("B") + "/" + row["prmAddr"]);
                            if (key == CmdName.NOTIFY_DEL_DEV_PRMGROUP_ITEM)
                            {
                                group.Items.DelInfo(item);
                            }
                            else if (item == null)
                            {
                                // An add is skipped when the member is already present.
                                // prmGroupType must be integer text, and the item keeps the device
                                // id and the raw address.
                                group.Items.AddInfo(new ParameterGroupItem(group, int.Parse(row["prmGroupType"].ToString()), device.ID, row["prmAddr"].ToString()));
                            }
                        }
                    }
                    break;
                case CmdName.NOTIFY_DEV_PRMGROUP_PRESET_STORE:
                case CmdName.NOTIFY_DEV_PRMGROUP_PRESET_RECALL:
                case CmdName.NOTIFY_DEV_PRMGROUP_PRESET_CLEAR:
                case CmdName.NOTIFY_DEV_PRMGROUP_PRESET_EDIT:
                    // The snapshot of the venue's set and of each device's set of that id; a
                    // cleared one has no name.
                    bool clear = key == CmdName.NOTIFY_DEV_PRMGROUP_PRESET_CLEAR;
                    // Gathers the snapshot numbered prmGroupPresetNo from every device's set with
                    // this id, then from the venue's set. Lookups that find nothing are skipped
                    // below.
                    List<ParameterGroupPreset> presets = new List<ParameterGroupPreset>();
                    foreach (Device each in db.Devices)
                    {
                        ParameterGroup group = each.PrmGroups.FindInfo(Text(values, "prmGroupID"));
                        if (group == null)
                        {
                            continue;
                        }
                        presets.Add(group.Presets.FindInfo(Text(values, "prmGroupPresetNo")));
                    }
                    // The venue's set of this id must exist for these keys, because it is read
                    // without the null check the device sets get.
                    presets.Add(prmGroup.Presets.FindInfo(Text(values, "prmGroupPresetNo")));
                    foreach (ParameterGroupPreset preset in presets)
                    {
                        if (preset == null)
                        {
                            continue;
                        }
                        if (clear)
                        {
                            // A cleared snapshot falls back to an empty label and the default fade
                            // time, whatever the notify carries.
                            preset.Label = string.Empty;
                            preset.FadeTime = ParameterGroupPreset.FADETIME_DEF_VAL;
                        }
                        else
                        {
                            preset.Label = Text(values, "name");
                            // float.Parse follows the current culture's decimal separator.
                            preset.FadeTime = float.Parse(Text(values, "prmGroupPresetFadeTime"));
                        }
                    }
                    break;

                // Removes one device from all link groups: its members leave every venue group,
                // then each of its own groups is deleted.
                case CmdName.NOTIFY_CLR_DEV_LINKGROUPS:
                    foreach (SumLinkGroup group in db.LinkGroups)
                    {
                        // ToList copies the members first, so deleting inside the loop does not
                        // alter the collection being enumerated.
                        foreach (LinkGroupItem item in group.Items.ToList())
                        {
                            if (item.DevUID == device.ID)
                            {
                                group.Items.DelInfo(item);
                            }
                        }
                    }
                    foreach (LinkGroup group in device.LinkGroups.ToList())
                    {
                        device.LinkGroups.DelInfo(group);
                    }
                    break;
                case CmdName.NOTIFY_ADD_LINKGROUP:
                    // linkEnable must read True or False (any case) for bool.Parse, and linkId,
                    // linkType and linkMode must be integers.
                    db.LinkGroups.AddInfo(new SumLinkGroup(db, int.Parse(Text(values, "linkId")), Text(values, "prmAddr"), Text(values, "name"), bool.Parse(Text(values, "linkEnable")), int.Parse(Text(values, "linkType")), int.Parse(Text(values, "linkMode"))));
                    break;
                case CmdName.NOTIFY_DEL_LINKGROUP:
                    db.LinkGroups.DelInfo(linkGroup);
                    break;
                case CmdName.NOTIFY_ADD_DEV_LINKGROUP:
                    device.LinkGroups.AddInfo(new LinkGroup(device, int.Parse(Text(values, "linkId")), Text(values, "prmAddr"), Text(values, "name"), bool.Parse(Text(values, "linkEnable")), int.Parse(Text(values, "linkType")), int.Parse(Text(values, "linkMode"))));
                    break;
                case CmdName.NOTIFY_DEL_DEV_LINKGROUP:
                    device.LinkGroups.DelInfo(devLinkGroup);
                    break;
                case CmdName.NOTIFY_SET_LINKGROUP:
                case CmdName.NOTIFY_SET_DEV_LINKGROUP:
                    // Both keys share the same field updates. Only the target differs: the
                    // device's group for NOTIFY_SET_DEV_LINKGROUP, the venue's group otherwise.
                    LinkGroup link = devLinkGroup;
                    if (key == CmdName.NOTIFY_SET_LINKGROUP)
                    {
                        link = linkGroup;
                    }
                    link.Label = Text(values, "name");
                    link.Enable = bool.Parse(Text(values, "linkEnable"));
                    link.Type = int.Parse(Text(values, "linkType"));
                    link.Mode = int.Parse(Text(values, "linkMode"));
                    break;
                case CmdName.NOTIFY_ADD_DEV_LINKGROUP_ITEM:
                case CmdName.NOTIFY_DEL_DEV_LINKGROUP_ITEM:
                    foreach (LinkGroup group in new LinkGroup[] { devLinkGroup, linkGroup })
                    {
                        if (group == null)
                        {
                            continue;
                        }
                        foreach (Dictionary<string, object> row in rows)
                        {
                            // Uses the same key form as parameter set members. A new member takes
                            // the group's No as its group number.
                            LinkGroupItem item = group.Items.FindInfo(device.ID.ToString("B") + "/" + row["prmAddr"]);
                            if (key == CmdName.NOTIFY_DEL_DEV_LINKGROUP_ITEM)
                            {
                                group.Items.DelInfo(item);
                            }
                            else if (item == null)
                            {
                                group.Items.AddInfo(new LinkGroupItem(group, group.No, device.ID, row["prmAddr"].ToString()));
                            }
                        }
                    }
                    break;
                // These replies only inform the link group tree, which is fetched from the
                // database by type and given the device and the venue group.
                case CmdName.REPLY_ADD_DEV_LINKGROUP_ITEMS:
                    (db.GetControllerObject(typeof(LinkGroupTreeView)) as LinkGroupTreeView).replyAddLinkGroupItems(device, linkGroup);
                    break;
                case CmdName.REPLY_DEL_DEV_LINKGROUP_ITEMS:
                    (db.GetControllerObject(typeof(LinkGroupTreeView)) as LinkGroupTreeView).replyDelLinkGroupItems(device, linkGroup);
                    break;

                case CmdName.NOTIFY_ADD_CPT_LINK:
                    db.CptLinkGroups.AddInfo(new CptLinkGroup(db, new Guid(Text(values, "CptLinkUID")), Text(values, "CptLinkLabel")));
                    break;
                case CmdName.NOTIFY_SET_CPT_LINK:
                    cptLink.Label = Text(values, "CptLinkLabel");
                    break;
                case CmdName.NOTIFY_DEL_CPT_LINK:
                    db.CptLinkGroups.DelInfo(cptLink);
                    break;
                case CmdName.NOTIFY_ADD_CPT_LINK_ITEM:
                    // The member's address joins prmAddr and cptNo with a slash; for example,
                    // prmAddr "a" and cptNo "3" give "a/3".
                    cptLink.Items.AddInfo(new CptLinkGroupItem(cptLink, cptLink.ID, new Guid(Text(values, "devUID")), Text(values, "prmAddr") + "/" + Text(values, "cptNo")));
                    break;
                case CmdName.NOTIFY_DEL_CPT_LINK_ITEM:
                    // The lookup key strings together CptLinkUID, devUID, prmAddr and cptNo with
                    // slashes.
                    cptLink.Items.DelInfo(cptLink.Items.FindInfo(Text(values, "CptLinkUID") + "/" + Text(values, "devUID") + "/" + Text(values, "prmAddr") + "/" + Text(values, "cptNo")));
                    break;
                case CmdName.NOTIFY_SET_ACTIVE_CPT_LINK:
                    // An empty CptLinkUID leaves Guid.Empty as the current group. Any other text
                    // must parse as a Guid.
                    Guid active = Guid.Empty;
                    if (Text(values, "CptLinkUID").Length > 0)
                    {
                        active = new Guid(Text(values, "CptLinkUID"));
                    }
                    db.CurCptLink = active;
                    // enabled must be True or False text. It is stored beside the current id, not
                    // derived from it.
                    db.CptLinkActive = bool.Parse(Text(values, "enabled"));
                    break;
                case CmdName.NOTIFY_ADD_CPT_LINK_EXCEPTION_PRMS:
                    foreach (Dictionary<string, object> row in rows)
                    {
                        // Each row needs a type entry as well as prmAddr; Rows only guarantees
                        // prmAddr.
                        cptLink.ExpPrms.AddInfo(new CptLinkGroupExeptionPrm(cptLink, cptLink.ID, row["prmAddr"].ToString(), row["type"].ToString()));
                    }
                    break;
                case CmdName.NOTIFY_DEL_CPT_LINK_EXCEPTION_PRMS:
                    // The listed parameters, or without a list all of the component type.
                    foreach (CptLinkGroupExeptionPrm prm in cptLink.ExpPrms.ToList())
                    {
                        bool listed = false;
                        // Whether list is present, not what it holds, picks the mode. An empty
                        // list deletes nothing, while a missing list deletes every parameter whose
                        // Type equals the type value.
                        if (values.ContainsKey("list"))
                        {
                            // A parameter goes when any listed row has exactly the same address
                            // text; the comparison is case-sensitive.
                            foreach (Dictionary<string, object> row in rows)
                            {
                                if (row["prmAddr"].ToString() == prm.Address)
                                {
                                    listed = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            listed = prm.Type == Text(values, "type");
                        }
                        if (listed)
                        {
                            cptLink.ExpPrms.DelInfo(prm);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A value of the notify as text; empty when the notify has none of that name.
        /// </summary>
        private static string Text(Dictionary<string, object> values, string name)
        {
            // A missing name gives an empty string instead of the KeyNotFoundException the indexer
            // would throw, so each lookup in ApplyNotify can run for any key.
            if (!values.ContainsKey(name))
            {
                return string.Empty;
            }
            return values[name].ToString();
        }

        /// <summary>
        /// The members of a set (prmGroupItem) or of a group (list), those with a parameter
        /// address; an empty list comes as one empty row.
        /// </summary>
        private static List<Dictionary<string, object>> Rows(Dictionary<string, object> values)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            object list = null;
            // prmGroupItem wins when both names are present; list is read only otherwise.
            if (values.ContainsKey("prmGroupItem"))
            {
                list = values["prmGroupItem"];
            }
            else if (values.ContainsKey("list"))
            {
                list = values["list"];
            }
            // Only a value that is an IEnumerable<object>, such as the List<object> the JSON
            // notifies carry, yields rows. A string or any other value returns the empty list.
            IEnumerable<object> items = list as IEnumerable<object>;
            if (items == null)
            {
                return rows;
            }
            foreach (object item in items)
            {
                Dictionary<string, object> row = item as Dictionary<string, object>;
                // Entries that are not dictionaries, or that lack prmAddr, are dropped, so every
                // returned row can be indexed by prmAddr.
                if (row != null && row.ContainsKey("prmAddr"))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
