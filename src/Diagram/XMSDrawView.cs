/*
 * Runs the XMS fixed-configuration diagram view. After loading, it makes component groups
 * selectable, except the 4-channel group. It updates port tooltips when channel-name parameter
 * values arrive as replies to this view's requests or as notifications for this device. It opens
 * the power-sharing setting dialog for the power-sharing component. Replies are first filtered by
 * WaitRequestIDList and then by device GUID before any value is applied.
 */
using Designer.Common;
using Designer.Connector;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Diagram
{
    class XMSDrawView : DeviceFixedConfigDrawView
    {
        public static readonly string DatabaseKey_Component_PowerSharing = "XMS:Component:PowerSharing";

        /// <summary>
        /// These are matched by substring containment, so any parameter address that contains one
        /// of them is treated as a channel name.
        /// </summary>
        private static readonly string PRM_ADDR_DIGITAL_INPUT_NAME = "XMS:InputPort/Dante/Name";
        private static readonly string PRM_ADDR_ANALOG_INPUT_NAME = "XMS:InputPort/Analog/Name";
        private static readonly string PRM_ADDR_SPPROCESSOR_ROUTER_NAME = "AMP:Ch/Name";
        private static readonly string GROUP_NAME_4CH = "4chGroup";

        public XMSDrawView(string devUID, string model, DesignerViewManager viewManager) : base(devUID, model, "XMS", viewManager) { }

        override public GoDocument CreateDocument()
        {
            var doc = new DeviceFixedConfigDocument();
            if (doc == null)
                return null;

            if (!doc.Initialize())
                return null;

            return doc;
        }

        /// <summary>
        /// The base load runs first, and groups are adjusted only if it succeeds. A document that
        /// is not a DeviceFixedConfigDocument returns false before anything is loaded.
        /// </summary>
        override public bool Load(string path)
        {
            var doc = Document as DeviceFixedConfigDocument;
            if (doc == null)
                return false;

            bool res = true;
            res = base.Load(path);
            if (res)
            {
                foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ComponentGroup)))
                {
                    var group = obj as ComponentGroup;
                    if (group == null)
                        continue;

                    // ignore 4chGroup
                    if (group.GroupName == GROUP_NAME_4CH)
                        continue;

                    // Makes the group selectable, enables its menu and puts it in component mode.
                    obj.Selectable = true;
                    group.ValidMenu = true;
                    group.CptMode = true;
                }
            }

            return res;
        }

        /// <summary>
        /// A reply whose request ID is not in WaitRequestIDList returns true without being
        /// processed. Only getData_prm_val is handled here; other commands go to the base class.
        /// </summary>
        override public bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (key == null || vals == null)
                return false;

            if (!WaitRequestIDList.Contains(reqUID))
                return true;

            if (cmd == "getData_prm_val")
                return ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);

            return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
        }

        bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (vals == null || key == null)
                return false;

            // A result of 1 returns at once and leaves the request ID in the wait list, so a later
            // reply for the same ID is still accepted.
            if (reqResult == 1)
                return true;

            if (WaitRequestIDList.Contains(reqUID))
                WaitRequestIDList.Remove(reqUID);

            if (!key.ContainsKey("deviceGUID"))
                return false;

            var deviceUID = key["deviceGUID"].ToString();
            // Values for another device are ignored but still count as success.
            if (DeviceUID != deviceUID)
                return true;

            foreach (var val in vals)
            {
                if (!val.ContainsKey("prmAddr"))
                    continue;

                var prmAddr = val["prmAddr"].ToString();
				if (prmAddr.Contains(PRM_ADDR_DIGITAL_INPUT_NAME) || prmAddr.Contains(PRM_ADDR_ANALOG_INPUT_NAME) || prmAddr.Contains(PRM_ADDR_SPPROCESSOR_ROUTER_NAME))
                    ChengedPrmValForChannelName(prmAddr, val);
            }
            
            return true;
        }

        override public bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (cmd == "prm_val")
                return NotifySetPrmVal(key, vals);

            return base.Notify(cmd, key, vals);
        }

        /// <summary>
        /// Handles the same channel-name addresses as replies, but for pushed "prm_val"
        /// notifications, with no wait-list check.
        /// </summary>
        bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (!key.ContainsKey("deviceGUID"))
                return false;

            var deviceUID = key["deviceGUID"].ToString();
            if (DeviceUID != deviceUID)
                return true;

            foreach (var val in vals)
            {
                if (!val.ContainsKey("prmAddr"))
                    continue;

                var prmAddr = val["prmAddr"].ToString();
                if (prmAddr.Contains(PRM_ADDR_DIGITAL_INPUT_NAME) || prmAddr.Contains(PRM_ADDR_ANALOG_INPUT_NAME) || prmAddr.Contains(PRM_ADDR_SPPROCESSOR_ROUTER_NAME))
                    ChengedPrmValForChannelName(prmAddr, val);
            }

            return true;
        }

        bool ChengedPrmValForVisibleObject(string addr, Dictionary<string, object> val)
        {
            int prmValue = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out prmValue))
                return false;

            foreach(GoObject obj in this.Document)
            {
                IMonitorParameter monitorObj = obj as IMonitorParameter;
                if (monitorObj == null || !monitorObj.MonitorParameters.Contains(addr))
                    continue;

                bool visibleDeviceObj = prmValue == 0 ? true : false;
                SetVisibleObject(obj, visibleDeviceObj);
            }

            return true;
        }

        /// <summary>
        /// Uses the value's text as the channel name and passes every object in the document, with
        /// the address and name, to SetPortToolTipName. It returns false only when "prmValue" is
        /// missing.
        /// </summary>
        bool ChengedPrmValForChannelName(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            var name = val["prmValue"].ToString(); 

            foreach (GoObject obj in this.Document)
            {
                SetPortToolTipName(obj, addr, name);
            }

            return true;
        }

        /// <summary>
        /// After the base editor opens successfully, the power-sharing dialog is opened once for
        /// each entry keyed as the power-sharing component.
        /// </summary>
        override public bool OpenComponentEditor(List<Dictionary<string, object>> openCptInfos)
        {
            bool res = true;
            res = base.OpenComponentEditor(openCptInfos);
            if (res)
            {
                foreach(var openCptInfo in openCptInfos)
                { 
                    if(openCptInfo.ContainsKey("object_db_key") && openCptInfo["object_db_key"].ToString() == DatabaseKey_Component_PowerSharing)
                    {
                        OpenPowerSharingDialog();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Looks only at the first selected object. A non-ComponentNode returns false, and any
        /// other component returns true without opening a dialog.
        /// </summary>
        override public bool OpenDialog()
        {
            var node = Selection.First as ComponentNode;
            if (node == null)
                return false;

            if (node.DatabaseInfo.DatabaseKey == DatabaseKey_Component_PowerSharing)
                OpenPowerSharingDialog();

            return true;
        }

        /// <summary>
        /// Asks the main window, through the connector, to show the "xms_power_sharing" setting
        /// dialog, and returns the connector's result.
        /// </summary>
        public bool OpenPowerSharingDialog()
        {
            var key = new Dictionary<string, object>();
            key.Add("type", "xms_power_sharing");

            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
                return false;

            return true;
        }
    }
}
