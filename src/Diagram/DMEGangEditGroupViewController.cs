/*
 * Manages gang edit groups for a device diagram. It creates a group, adds the selected components
 * to a group, and keeps the toolbar's current-group label and active flag in step with the
 * connector. Every read and write goes through ConnectorInterface and is keyed by the view's
 * device UID: "sc_cmd:gang_edit_group" holds groups, "sc_cmd:gang_edit_group_item" holds members
 * and "sc_cmd:current_gang_edit_group" holds the current group. The constructor reads the limits
 * on group count, members per group and label length once. GetCurrentGangEditGroupInfo caches the
 * current group UID, and NotifySetGangEditGroup later uses it to decide which renamed group
 * updates the toolbar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    internal class DMEGangEditGroupViewController : DeviceFreeConfigGangEditGroupViewController
    {
        /// <summary>
        /// Limits on group count, members per group and label length, all filled by ref in the
        /// constructor from the device description of View.ModelName.
        /// </summary>
        int m_groupMaxNum;
        int m_cptMaxNum;
        int m_labelMaxSize;
        /// <summary>
        /// UID of the current group, set only by GetCurrentGangEditGroupInfo; while it is empty,
        /// NotifySetGangEditGroup matches only a group whose UID is also empty.
        /// </summary>
        string m_curGroupUID = "";

        public DMEGangEditGroupViewController(DeviceFreeConfigDrawView view) : base(view)
        {
            Common.DevDescReaderInstance.instance().GetDevDescForGangEditGroup(ref m_groupMaxNum, ref m_cptMaxNum, ref m_labelMaxSize, View.ModelName);
        }

        /// <summary>
        /// Returns false and leaves the toolbar unchanged if the toolbar is not a DMEToolBar or the
        /// current-group lookup fails. If there is no current group, the label is cleared to "" and
        /// the active flag is still written.
        /// </summary>
        public bool UpdateToolBar()
        {
            DMEToolBar dmeToolBar = View.ToolBar as DMEToolBar;
            if (dmeToolBar == null)
                return false;

            string label = "";
            bool active = false;

            if (!GetCurrentGangEditGroupInfo(ref label, ref active))
                return false;

            dmeToolBar.CurrentGangEditGroupLabel = label;
            dmeToolBar.GangEditGroupActive = active;

            return true;
        }

        /// <summary>
        /// Builds one item per selected processor component, with "type" and "prmAddr", then checks
        /// the member limit and adds the items to the group. Nodes without a DBProcessorComponent
        /// are skipped, but a missing component type info aborts the whole call with false.
        /// </summary>
        public bool assignSelectedComponentsToGroup(string gangEditGroupUID)
        {
            var itemList = new List<Dictionary<string, object>>();

            foreach (ProcessorComponentNode cptNode in View.GetSelectedComponentList())
            {
                var dbcpt = cptNode.DatabaseInfo as Database.DBProcessorComponent;
                if (dbcpt == null)
                    continue;

                var ctinfo = dbcpt.GetComponentTypeInfo(cptNode.ComponentTypeName);
                if (ctinfo == null)
                    return false;

                var type = "";
                // The type falls back in order: the link type if non-empty, then the alias, then
                // the component name.
                if (ctinfo.ComponentLinkType != "")
                {
                    type = ctinfo.ComponentLinkType;
                }
                else
                {
                    if (dbcpt.Alias != "")
                    {
                        type = dbcpt.Alias;
                    }
                    else
                    {
                        type = dbcpt.Name;
                    }
                }

                var item = new Dictionary<string, object>();
                item.Add("type", type);
                item.Add("prmAddr", cptNode.ComponentAddress);
                itemList.Add(item);
            }

            var currentGroupItemList = new List<Dictionary<string, object>>();
            if (!getGnagEditGroupItemList(gangEditGroupUID, ref currentGroupItemList))
                return false;

            var cptAddrList = new List<string>();
            // Current members are read from the "gang_group_cpt_list" entry of the first returned
            // record; an empty result leaves the list empty.
            if(0 < currentGroupItemList.Count)
                cptAddrList = currentGroupItemList.First()["gang_group_cpt_list"] as List<string>;

            // Only addresses not already in the group raise the count. For example, with
            // m_cptMaxNum 8, seven members and two new addresses selected, the second one brings
            // the count to 9: a warning is shown, false is returned and nothing is sent.
            for (var i=0; i<itemList.Count; i++)
            {
                var item = itemList[i];
                if (item.ContainsKey("prmAddr"))
                {
                    var cptAddr = item["prmAddr"].ToString();
                    if(!cptAddrList.Contains(cptAddr))
                    {
                        cptAddrList.Add(cptAddr);
                        if (m_cptMaxNum < cptAddrList.Count)
                        {
                            MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_WARNING_COMPONET_MAX_LIMIT, null).Replace("%1", m_cptMaxNum.ToString()));
                            return false;
                        }
                    }
                }
            }

            // The add request is skipped when no selected node had a processor component, and the
            // call still returns true.
            if (0 < itemList.Count)
            {
                var key = new Dictionary<string, object>();
                key.Add("dev_uniq_id", View.DeviceUID);
                key.Add("gang_group_uniq_id", gangEditGroupUID);

                // Every collected item is sent, including addresses that were already members.
                if (!ConnectorInterface.add("sc_cmd:gang_edit_group_item", key, itemList))
                    return false;
            }

            return true;
        }

        public bool getGnagEditGroupList(ref List<Dictionary<string, object>> list)
        {
            var key = new Dictionary<string, object>();
            key.Add("dev_uniq_id", View.DeviceUID);

            if (!ConnectorInterface.get("sc_cmd:gang_edit_group", key, ref list))
                return false;

            return true;
        }

        public bool getGnagEditGroupItemList(string gangEditGroupUID , ref List<Dictionary<string, object>> list)
        {
            var key = new Dictionary<string, object>();
            key.Add("dev_uniq_id", View.DeviceUID);
            key.Add("gang_group_uniq_id", gangEditGroupUID);

            if (!ConnectorInterface.get("sc_cmd:gang_edit_group_item", key, ref list))
                return false;
         
            return true;
        }

        /// <summary>
        /// Asks for a label through the connector's input dialog, creates a group under a new GUID
        /// and then puts the current selection into it. It returns early, without a message, if the
        /// sender is not a menu item, the dialog fails, or the dialog returns no label.
        /// </summary>
        public override void OnClickAddNewGangEditGroup(object sender, EventArgs e)
        {
            if (!(sender is ToolStripMenuItem))
            {
                return;
            }

            var gangEditGroupList = new List<Dictionary<string, object>>();
            // The result is ignored; if the fetch fails, the list stays empty and the limit check
            // sees zero groups.
            GetGangEditGroupList(ref gangEditGroupList);

            var labelList = new List<string>();
            for (var i = 0; i < gangEditGroupList.Count; i++)
            {
                var item = gangEditGroupList[i];
                if (item == null || !item.ContainsKey("label"))
                    continue;

                labelList.Add(item["label"].ToString());
            }

            // Only entries that carry a "label" are counted against m_groupMaxNum.
            if (labelList.Count >= m_groupMaxNum)
            {
                MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_WARNING_GROUP_MAX_LIMIT, null).Replace("%1", m_groupMaxNum.ToString()));
                return;
            }

            var outputList = new List<Dictionary<string, object>>();
            var inputInfo = new Dictionary<string, object>();
            inputInfo.Add("dialog_title", "Gang Edit Group");
            // The default label is made unique against the existing labels, and those labels are
            // also passed as label_ng_list together with the length limit.
            inputInfo.Add("label", LabelMaker.GetNameNoDup("Group", labelList, LabelMaker.Delimiter.Parentheses, 2));
            inputInfo.Add("label_num_max", m_labelMaxSize);
            inputInfo.Add("label_ng_list", labelList);
            outputList.Add(inputInfo);
            if (!ConnectorInterface.get("main_window_show_input_dialog", new Dictionary<string, object>(), ref outputList))
                return;

            if (0 >= outputList.Count)
                return;

            // The dialog writes its answer back into the first entry of outputList.
            inputInfo = outputList.First();
            if (!inputInfo.ContainsKey("label"))
                return;

            var label = inputInfo["label"].ToString();
            var gangEditGroupuniqId = GuidCreator.NewGuid();

            var valList = new List<Dictionary<string, object>>();
            var val = new Dictionary<string, object>();
            val.Add("label", label);
            val.Add("gang_group_uniq_id", gangEditGroupuniqId);
            valList.Add(val);

            if (0 < valList.Count)
            {
                var key = new Dictionary<string, object>();
                key.Add("dev_uniq_id", View.DeviceUID);

                if (!ConnectorInterface.add("sc_cmd:gang_edit_group", key, valList))
                    return;
            }

            // The group is already stored at this point, so a failure here, such as exceeding the
            // member limit, leaves an empty new group.
            assignSelectedComponentsToGroup(gangEditGroupuniqId);
        }

        public override void OnClickAddToGangEditGroup(object sender, EventArgs e)
        {
            var menu = sender as ToolStripMenuItem;
            if (menu == null)
                return;

            // The menu item's Tag holds the UID of the target group.
            assignSelectedComponentsToGroup(menu.Tag.ToString());
        }

        /// <summary>
        /// Takes two steps: it reads the current group's UID and enable flag, then looks up that
        /// group's label using the UID as a filter.
        /// </summary>
        protected bool GetCurrentGangEditGroupInfo(ref string label, ref bool active)
        {
            var gangEditGroupInfoList = new List<Dictionary<string, object>>();

            var key = new Dictionary<string, object>();
            key.Add("dev_uniq_id", View.DeviceUID);
            if (!ConnectorInterface.get("sc_cmd:current_gang_edit_group", key, ref gangEditGroupInfoList))
                return false;

            if (gangEditGroupInfoList.Count <= 0)
                return false;

            var gangEditGroupInfo = gangEditGroupInfoList.First();
            if (!gangEditGroupInfo.ContainsKey("gang_group_uniq_id") ||
                !gangEditGroupInfo.ContainsKey("enable"))
                return false;
            
            // If the flag cannot be parsed, active is set to false.
            bool.TryParse(gangEditGroupInfo["enable"].ToString(), out active);
            m_curGroupUID = gangEditGroupInfo["gang_group_uniq_id"].ToString();

            // An empty UID means there is no current group; the method returns true and leaves
            // label as the caller passed it.
            if (m_curGroupUID == "")
                return true;

            // The result list is reused as the query filter, a single entry holding the UID, for
            // the group lookup.
            gangEditGroupInfoList.Clear();
            gangEditGroupInfo.Clear();
            gangEditGroupInfo.Add("gang_group_uniq_id", m_curGroupUID);
            gangEditGroupInfoList.Add(gangEditGroupInfo);
            if (!ConnectorInterface.get("sc_cmd:gang_edit_group", key, ref gangEditGroupInfoList))
                return false;

            if (gangEditGroupInfoList.Count <= 0)
                return false;

            gangEditGroupInfo = gangEditGroupInfoList.First();
            if (!gangEditGroupInfo.ContainsKey("label"))
                return false;

            label = gangEditGroupInfo["label"].ToString();

            return true;
        }

        /// <summary>
        /// Writes only the enable flag of the current group; the connector's result is not checked.
        /// </summary>
        public override void OnToolBarGangEditGroupActive(bool check)
        {
            var key = new Dictionary<string, object>();
            key.Add("dev_uniq_id", View.DeviceUID);

            var valList = new List<Dictionary<string, object>>();
            var val = new Dictionary<string, object>();
            val.Add("enable", check);
            valList.Add(val);

            ConnectorInterface.set("sc_cmd:current_gang_edit_group", key, valList);
        }

        public override bool NotifyAddGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return true;
        }

        public override bool NotifyDelGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return true;
        }

        /// <summary>
        /// Updates the toolbar label from the first entry whose UID matches m_curGroupUID; changes
        /// to other groups are ignored, and entries missing a UID or label are skipped.
        /// </summary>
        public override bool NotifySetGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            var dmeToolbar = View.ToolBar as DMEToolBar;
            if (dmeToolbar == null)
                return false;

            if (key == null || vals == null)
                return false;

            for (int i = 0; i < vals.Count; i++)
            {
                var val = vals[i];    

                if (!val.ContainsKey("gang_group_uniq_id") || !val.ContainsKey("label"))
                    continue;

                if (val["gang_group_uniq_id"].ToString() != m_curGroupUID)
                    continue;

                dmeToolbar.CurrentGangEditGroupLabel = val["label"].ToString();
                break;
            }

            return true;
        }

        /// <summary>
        /// Any change to the current group triggers a full reload through UpdateToolBar, whose
        /// result is ignored.
        /// </summary>
        public override bool NotifySetCurrentGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
                return false;

            UpdateToolBar();

            return true;
        }

            
        override public bool GetGangEditGroupList(ref List<Dictionary<string, object>> gangEditGroupInfoList)
        {
            if(!getGnagEditGroupList(ref gangEditGroupInfoList))
            {
                return false;
            }

            return true;
        }
    }
}
