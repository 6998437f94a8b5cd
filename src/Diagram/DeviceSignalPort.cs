/*
 * Extends the signal port for ports on device and external speaker nodes, where a port's label can
 * be backed by a device parameter. When the port has a monitor address, SetPortLabel leaves the
 * label alone and asks the main application to set that parameter instead.
 * SetPortLabelFromPrmChanged is the path that writes the label for a parameter address; it records
 * an undoable change and notifies the connector. Undo and redo come back through ChangeValue,
 * which re-sends the restored value as a parameter request before updating the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;
using System.Drawing;

namespace Designer.Diagram
{
    [Serializable]
    class DeviceSignalPort : SignalPort
    {
        /// <summary>
        /// PORT_LABEL is the sub-hint that SetPortLabelFromPrmChanged passes to Changed and that
        /// ChangeValue matches to route undo and redo.
        /// </summary>
        protected enum DeviceSignalPortSubHint
        {
            SubHintStart = 10004,
            PORT_LABEL = 10005,
            PORT_NUM = 10006
        }

        public DeviceSignalPort()
            : base()
        {
            Style = (GoPortStyle)2;
        }

        /// <summary>
        /// Runs only when the base produced a key. A DeviceNode owner adds dev_uniq_id and an
        /// ExternalSpeakerNode owner adds speaker_unique_id, overwriting any existing entry because
        /// Add would throw on a duplicate key. Any other owner, or no owner, leaves the base key
        /// unchanged.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            bool res = base.GetNotifyKey(ref key);

            if (res == true)
            {
                DesignerGroup node = GetNode();
                if (node != null)
                {
                    if (node is DeviceNode)
                    {
                        DeviceNode device = node as DeviceNode;
                        if (key.ContainsKey("dev_uniq_id"))
                        {
                            key["dev_uniq_id"] = device.DeviceUID;
                            return res;
                        }
                        key.Add("dev_uniq_id", device.DeviceUID);
                        return res;
                    }
                    if (node is ExternalSpeakerNode)
                    {
                        ExternalSpeakerNode speaker = node as ExternalSpeakerNode;
                        if (key.ContainsKey("speaker_unique_id"))
                        {
                            key["speaker_unique_id"] = speaker.DeviceUID;
                            return res;
                        }
                        key.Add("speaker_unique_id", speaker.DeviceUID);
                        return res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns false on a null or empty list, a null first entry or a missing port_label;
        /// otherwise it returns true even when nothing changes. The label is cut to Label.Maximum
        /// characters before comparing, e.g. a maximum of 8 turns "Input Channel" into "Input Ch".
        /// </summary>
        public override bool SetPortLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null) return false;
            if (0 >= vals.Count) return false;
            Dictionary<string, object> val = vals[0];
            if (val == null) return false;
            if (!val.ContainsKey("port_label")) return false;
            string curLabel = Label.Text;
            string label = val["port_label"].ToString();
            if (Label.Maximum < label.Count())
                label = label.Substring(0, Label.Maximum);

            if (curLabel != label)
            {
                // With a monitor address the label is not changed here: the device's first
                // monitored parameter is set to the label text, and true is returned without
                // waiting for a result.
                if (0 < MonitorParameters.Count)
                {
                    DeviceNode node = GetNode() as DeviceNode;
                    if (node == null) return false;
                    string prmAddr = MonitorParameters[0];
                    if (prmAddr == string.Empty) return false;
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("deviceGUID", node.DeviceUID);
                    key.Add("prmAddr", prmAddr);
                    key.Add("prmValue", label);
                    ConnectorInterface.request(GuidCreator.NewGuid(), "main_application_request_set_prm_val", key, new List<Dictionary<string, object>>());
                    return true;
                }
                else
                    base.SetPortLabel(vals, notify);
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the owner is not a DeviceNode. An unchanged label returns true
        /// with nothing recorded or notified.
        /// </summary>
        public virtual bool SetPortLabelFromPrmChanged(string addr, string label)
        {
            DeviceNode node = GetNode() as DeviceNode;
            if (node == null) return false;
            string curLabel = Label.Text;
            string newLabel = label;

            if (curLabel != newLabel)
            {
                Label.Text = newLabel;

                Dictionary<string, object> oldVal = new Dictionary<string, object>();
                oldVal.Add("deviceGUID", node.DeviceUID);
                oldVal.Add("prmAddr", addr);
                oldVal.Add("prmValue", curLabel);

                Dictionary<string, object> newVal = new Dictionary<string, object>();
                newVal.Add("deviceGUID", node.DeviceUID);
                newVal.Add("prmAddr", addr);
                newVal.Add("prmValue", newLabel);

                // These dictionaries are what ChangedValueForPortLabelFromPrmChanged reads back on
                // undo or redo.
                Changed((int)DeviceSignalPortSubHint.PORT_LABEL, 0, oldVal, RectangleF.Empty, 0, newVal, RectangleF.Empty);

                // Connector Notify
                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("port_label", newLabel.ToString());
                vals.Add(val);
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify("designer_notify_set_port_label", key, vals);
                }
            }
            return true;
        }

        /// <summary>
        /// cmd and val are locals that only the PORT_LABEL path fills, so the notify below follows
        /// only that path.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;
            Dictionary<string, object> val = new Dictionary<string, object>();
            if (e.SubHint == (int)DeviceSignalPortSubHint.PORT_LABEL)
            {
                ChangedValueForPortLabelFromPrmChanged(ref cmd, ref val, e, undo);
            }
            else
                base.ChangeValue(e, undo);
            if (cmd != string.Empty && 0 < val.Count)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                    vals.Add(val);
                    ConnectorInterface.notify(cmd, key, vals);
                }
            }
        }

        /// <summary>
        /// On undo oldVal is the change's OldValue and on redo its NewValue, so it always holds the
        /// state being restored. A failed request, or one with no prmValue, leaves cmd empty, so
        /// the label and the notification are both skipped.
        /// </summary>
        protected virtual bool ChangedValueForPortLabelFromPrmChanged(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Dictionary<string, object> oldVal = null;
            Dictionary<string, object> newVal = null;
            if (undo)
            {
                oldVal = (Dictionary<string, object>)e.OldValue;
                newVal = (Dictionary<string, object>)e.NewValue;
            }
            else
            {
                oldVal = (Dictionary<string, object>)e.NewValue;
                newVal = (Dictionary<string, object>)e.OldValue;
            }

            if (oldVal == newVal)
                return true;

            if (!ConnectorInterface.request(GuidCreator.NewGuid(), "main_application_request_set_prm_val", oldVal, new List<Dictionary<string, object>>()))
                return false;

            if (!oldVal.ContainsKey("prmValue"))
                return false;
            cmd = "designer_notify_set_port_label";
            string portLabel = oldVal["prmValue"].ToString();
            val.Add("port_label", portLabel);
            Label.Text = portLabel;
            return true;
        }

        /// <summary>
        /// The owning node is the port's grandparent; null results when either level is missing or
        /// is not a DesignerGroup.
        /// </summary>
        DesignerGroup GetNode()
        {
            if (Parent == null) return null;
            var parent = Parent.Parent;
            return parent as DesignerGroup;
        }
    }

    /// <summary>
    /// Reuses the "SignalPort" element name with DeviceSignalPort as the type, keeping
    /// shared-object IDs so links can refer to these ports.
    /// </summary>
    internal class DeviceSignalPortTransformar : SignalPortTransformar
    {
        private static string ELM_KEY = "SignalPort";
        
        public DeviceSignalPortTransformar()
            : base()
        {
            TransformerType = typeof(DeviceSignalPort);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }
    }
}
