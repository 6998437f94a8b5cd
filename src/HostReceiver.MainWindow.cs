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
            LocalDatabase db = m_localDB;
            Func<string, string> v = name => values.ContainsKey(name) ? values[name].ToString() : string.Empty;
            Device device = db.Devices.FindInfo(v("devUID"));
            SumParameterGroup prmGroup = db.ParameterGroups.FindInfo(v("prmGroupID"));
            ParameterGroup devPrmGroup = device?.PrmGroups.FindInfo(v("prmGroupID"));
            SumLinkGroup linkGroup = db.LinkGroups.FindInfo(v("linkId"));
            LinkGroup devLinkGroup = device?.LinkGroups.FindInfo(v("linkId"));
            CptLinkGroup cptLink = db.CptLinkGroups.FindInfo(v("CptLinkUID"));
            // The members of a set (prmGroupItem) or of a group (list); an empty list comes as one empty row.
            object list = values.ContainsKey("prmGroupItem") ? values["prmGroupItem"] : values.ContainsKey("list") ? values["list"] : null;
            IEnumerable<Dictionary<string, object>> rows = ((list as IEnumerable<object>) ?? new object[0]).OfType<Dictionary<string, object>>().Where(r => r.ContainsKey("prmAddr"));
            switch (key)
            {
                case CmdName.NOTIFY_ADD_DEVICE:
                    db.Devices.AddInfo(new Device(db, new Guid(v("devUID")), v("name"), v("label"), int.Parse(v("no")), db.Devices.Count));
                    break;
                case CmdName.NOTIFY_DEL_DEVICE: db.Devices.DelInfo(device); break;
                case CmdName.NOTIFY_SET_DEVICE: device.Label = v("label"); device.No = int.Parse(v("no")); break;
                case CmdName.NOTIFY_SET_DEVICE_STATE: device.State = v("state"); break;

                case CmdName.NOTIFY_DEL_PRMGROUP: db.ParameterGroups.DelInfo(prmGroup); break;
                case CmdName.NOTIFY_SET_PRMGROUP: prmGroup.Label = v("name"); break;
                case CmdName.NOTIFY_ADD_DEV_PRMGROUP:
                    device.PrmGroups.AddInfo(new ParameterGroup(device, new Guid(v("prmGroupID")), v("name"), Convert.ToUInt32(v("prmGroupOption")), 0));
                    break;
                case CmdName.NOTIFY_DEL_DEV_PRMGROUP: device.PrmGroups.DelInfo(devPrmGroup); break;
                case CmdName.NOTIFY_SET_DEV_PRMGROUP: devPrmGroup.Label = v("name"); break;
                case CmdName.NOTIFY_ADD_DEV_PRMGROUP_ITEM:
                case CmdName.NOTIFY_DEL_DEV_PRMGROUP_ITEM:
                    // The member in the device's set and in the venue's set the panel shows.
                    foreach (ParameterGroup group in new[] { devPrmGroup, prmGroup }.Where(g => g != null))
                    {
                        foreach (Dictionary<string, object> row in rows)
                        {
                            ParameterGroupItem item = group.Items.FindInfo(device.ID.ToString("B") + "/" + row["prmAddr"]);
                            if (key == CmdName.NOTIFY_DEL_DEV_PRMGROUP_ITEM)
                            {
                                group.Items.DelInfo(item);
                            }
                            else if (item == null)
                            {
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
                    foreach (ParameterGroupPreset preset in db.Devices.Select(d => d.PrmGroups.FindInfo(v("prmGroupID"))).Where(g => g != null)
                        .Select(g => g.Presets.FindInfo(v("prmGroupPresetNo"))).Concat(new[] { prmGroup.Presets.FindInfo(v("prmGroupPresetNo")) }).Where(p => p != null))
                    {
                        preset.Label = clear ? string.Empty : v("name");
                        preset.FadeTime = clear ? ParameterGroupPreset.FADETIME_DEF_VAL : float.Parse(v("prmGroupPresetFadeTime"));
                    }
                    break;

                case CmdName.NOTIFY_CLR_DEV_LINKGROUPS:
                    foreach (SumLinkGroup group in db.LinkGroups)
                    {
                        group.Items.Where(i => i.DevUID == device.ID).ToList().ForEach(i => group.Items.DelInfo(i));
                    }
                    device.LinkGroups.ToList().ForEach(g => device.LinkGroups.DelInfo(g));
                    break;
                case CmdName.NOTIFY_ADD_LINKGROUP:
                    db.LinkGroups.AddInfo(new SumLinkGroup(db, int.Parse(v("linkId")), v("prmAddr"), v("name"), bool.Parse(v("linkEnable")), int.Parse(v("linkType")), int.Parse(v("linkMode"))));
                    break;
                case CmdName.NOTIFY_DEL_LINKGROUP: db.LinkGroups.DelInfo(linkGroup); break;
                case CmdName.NOTIFY_ADD_DEV_LINKGROUP:
                    device.LinkGroups.AddInfo(new LinkGroup(device, int.Parse(v("linkId")), v("prmAddr"), v("name"), bool.Parse(v("linkEnable")), int.Parse(v("linkType")), int.Parse(v("linkMode"))));
                    break;
                case CmdName.NOTIFY_DEL_DEV_LINKGROUP: device.LinkGroups.DelInfo(devLinkGroup); break;
                case CmdName.NOTIFY_SET_LINKGROUP:
                case CmdName.NOTIFY_SET_DEV_LINKGROUP:
                    LinkGroup link = (key == CmdName.NOTIFY_SET_LINKGROUP) ? linkGroup : devLinkGroup;
                    link.Label = v("name");
                    link.Enable = bool.Parse(v("linkEnable"));
                    link.Type = int.Parse(v("linkType"));
                    link.Mode = int.Parse(v("linkMode"));
                    break;
                case CmdName.NOTIFY_ADD_DEV_LINKGROUP_ITEM:
                case CmdName.NOTIFY_DEL_DEV_LINKGROUP_ITEM:
                    foreach (LinkGroup group in new[] { devLinkGroup, linkGroup }.Where(g => g != null))
                    {
                        foreach (Dictionary<string, object> row in rows)
                        {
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
                case CmdName.REPLY_ADD_DEV_LINKGROUP_ITEMS:
                    (db.GetControllerObject(typeof(LinkGroupTreeView)) as LinkGroupTreeView).replyAddLinkGroupItems(device, linkGroup);
                    break;
                case CmdName.REPLY_DEL_DEV_LINKGROUP_ITEMS:
                    (db.GetControllerObject(typeof(LinkGroupTreeView)) as LinkGroupTreeView).replyDelLinkGroupItems(device, linkGroup);
                    break;

                case CmdName.NOTIFY_ADD_CPT_LINK:
                    db.CptLinkGroups.AddInfo(new CptLinkGroup(db, new Guid(v("CptLinkUID")), v("CptLinkLabel")));
                    break;
                case CmdName.NOTIFY_SET_CPT_LINK: cptLink.Label = v("CptLinkLabel"); break;
                case CmdName.NOTIFY_DEL_CPT_LINK: db.CptLinkGroups.DelInfo(cptLink); break;
                case CmdName.NOTIFY_ADD_CPT_LINK_ITEM:
                    cptLink.Items.AddInfo(new CptLinkGroupItem(cptLink, cptLink.ID, new Guid(v("devUID")), v("prmAddr") + "/" + v("cptNo")));
                    break;
                case CmdName.NOTIFY_DEL_CPT_LINK_ITEM:
                    cptLink.Items.DelInfo(cptLink.Items.FindInfo(v("CptLinkUID") + "/" + v("devUID") + "/" + v("prmAddr") + "/" + v("cptNo")));
                    break;
                case CmdName.NOTIFY_SET_ACTIVE_CPT_LINK:
                    db.CurCptLink = (v("CptLinkUID").Length > 0) ? new Guid(v("CptLinkUID")) : Guid.Empty;
                    db.CptLinkActive = bool.Parse(v("enabled"));
                    break;
                case CmdName.NOTIFY_ADD_CPT_LINK_EXCEPTION_PRMS:
                    foreach (Dictionary<string, object> row in rows)
                    {
                        cptLink.ExpPrms.AddInfo(new CptLinkGroupExeptionPrm(cptLink, cptLink.ID, row["prmAddr"].ToString(), row["type"].ToString()));
                    }
                    break;
                case CmdName.NOTIFY_DEL_CPT_LINK_EXCEPTION_PRMS:
                    // The listed parameters, or without a list all of the component type.
                    cptLink.ExpPrms.Where(p => values.ContainsKey("list") ? rows.Any(r => r["prmAddr"].ToString() == p.Address) : p.Type == v("type"))
                        .ToList().ForEach(p => cptLink.ExpPrms.DelInfo(p));
                    break;
            }
        }
    }
}
