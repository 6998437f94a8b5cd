/*
 * Implements a diagram port that carries a signal type (audio or control), an identifier, a list
 * of monitor parameter addresses and an optional probe overlay image. A label edit takes one of
 * three paths. SetPortLabel sends a "set_prm_val" request through the connector when the port has
 * a monitor parameter address, and otherwise writes the label itself. SetPortLabelForReply always
 * writes the label itself, and SetPortLabelForSendPending stores the request in
 * SendPendingLabelVal instead of sending it. SetPortLabelFromPrmChanged applies a label that comes
 * from a parameter change and records an undoable change with sub hint PORT_LABEL, which
 * ChangeValue later replays by sending the parameter value again. Links may only join ports of
 * opposite direction and equal type, and GetEndSegmentLength staggers orthogonal link ends among
 * the linked ports on one side of a node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    class Port : DesignerPort, IMonitorParameter
    {
        /// <summary>
        /// 
        /// </summary>
        public static readonly String DatabaseKey = "Port";

        /// <summary>
        /// 
        /// </summary>
        protected string m_type = string.Empty; 

        /// <summary>
        /// 
        /// </summary>
        protected string m_internalName = string.Empty;

        /// <summary>
        /// 
        /// </summary>
        protected string m_mode = string.Empty;

        /// <summary>
        /// When this is not empty it is shown as the tooltip and reported as port_name by
        /// GetProperties, after backslashes are turned into slashes; when it is empty, the label
        /// text or the one-based port number is used instead.
        /// </summary>
        private string m_toolTipName = string.Empty;

        /// <summary>
        /// Parameter addresses this port is tied to. The label setters read only the first entry,
        /// and any non-empty list makes label edits go to the device instead of straight to the
        /// label.
        /// </summary>
        private List<String> m_monitorPrms = new List<string>();

        /// <summary>
        /// Holds the request keys (deviceGUID, prmAddr, prmValue) that SetPortLabelForSendPending
        /// keeps for later; ClearSendPendingLabelVal empties it.
        /// </summary>
        private Dictionary<string, object> m_sendPendingLabelVal = new Dictionary<string, object>();

        private bool m_isDynamicPort = false;

        /// <summary>
        /// -1 means no index is set; a value of zero or more replaces No in PortID.
        /// </summary>
        private int m_cptComIndex = -1;

        public virtual String PortID
        {
            get
            {
                // The identifier is built from the current type, so changing Type or CptComIndex
                // changes PortID.
                return GetPortID(m_type, No, CptComIndex);
            }
        }

        /// <summary>
        /// Joins the type and a number with a colon, and the number is cptComIndex whenever it is
        /// not negative. For example, ("T", 3, -1) gives "T:3" and ("T", 3, 0) gives "T:0".
        /// </summary>
        public static string GetPortID(string type, int no, int cptComIndex)
        {
            if (0 <= cptComIndex)
            {
                return type + ":" + cptComIndex.ToString();
            }
            return type + ":" + no.ToString();
        }

        /// <summary>
        /// Gets or sets the <see cref="Type"/> property.
        /// </summary>
        public virtual string Type
        {
            get
            {
                return m_type;
            }
            set
            {
                // The field is stored before the style lookup runs, so the style always matches
                // the new type.
                m_type = value;

                // Change Style
                this.Style = GetStyleFromType(m_type);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual GoPortStyle GetStyleFromType(String type)
        {
            // Change Style
            if (type == DNVAL.PORT_TYPE_AUDIO)
            {
                // Any type that is neither audio nor control, including an empty string, also
                // falls through to the audio style below.
                return DesignerPort.STYLE_AUDIO;
            }
            else if (type == DNVAL.PORT_TYPE_CONTROL)
            {
                return DesignerPort.STYLE_CONTROL;
            }
            // Fallback style for every type not matched above.
            return DesignerPort.STYLE_AUDIO;
        }

        /// <summary>
        /// Gets or sets the <see cref="ObjectDispMode"/> property.
        /// </summary>
        public override string ObjectDispMode
        {
            get 
            { 
                return m_mode; 
            }
            set 
            { 
                m_mode = value; 
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string InternalName
        {
            get
            {
                return m_internalName;
            }
            set
            {
                m_internalName = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string ToolTipName
        {
            get
            {
                return m_toolTipName;
            }
            set
            {
                m_toolTipName = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<string> MonitorParameters
        {
            get
            {
                return m_monitorPrms;
            }
            set
            {
                m_monitorPrms = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Dynamic
        {
            get
            {
                return m_isDynamicPort;
            }
            set
            {
                m_isDynamicPort = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public int CptComIndex
        {
            get
            {
                return m_cptComIndex;
            }
            set
            {
                m_cptComIndex = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public override string OverImageType
        {
            get { return base.OverImageType; }
            set
            {
                // Nothing happens when the same type is assigned again, so the overlay is not
                // rebuilt or re-added.
                if (base.OverImageType != value)
                {
                    base.OverImageType = value;
                    // An empty type removes the overlay. Its image is cleared, it is hidden, it is
                    // taken out of the parent group and the reference is dropped, so the next
                    // non-empty type builds a fresh overlay.
                    if (base.OverImageType == string.Empty)
                    {
                        // Remove OverImage
                        if (null != this.OverImage)
                        {
                            this.OverImage.Image = null;
                            this.OverImage.Visible = false;
                            if (null != this.Parent)
                            {
                                if (this.Parent.Contains(this.OverImage))
                                {
                                    this.Parent.Remove(this.OverImage);
                                }
                            }
                            this.OverImage = null;
                        }

                    }
                    else
                    {
                        // Set Image
                        Image img = null;

                        string name = string.Empty;

                        // Each of the three known probe types selects an SVG icon drawn at 20 by
                        // 20 and a short tooltip name. Any other non-empty type leaves the image
                        // null and the name empty, but the overlay is still made visible below.
                        if (base.OverImageType == "monitor1")
                        {
                            img = Common.SvgReaderInstance.instance().FromSVG("probe_monitor1", Properties.Resources.icon_probe_monitor1, 20, 20);
                            name = "1";
                        }
                        else if (base.OverImageType == "monitor2")
                        {
                            img = Common.SvgReaderInstance.instance().FromSVG("probe_monitor2", Properties.Resources.icon_probe_monitor2, 20, 20);
                            name = "2";
                        }
                        else if (base.OverImageType == "oscillator")
                        {
                            img = Common.SvgReaderInstance.instance().FromSVG("probe_oscillator", Properties.Resources.icon_probe_oscillator, 20, 20);
                            name = "OSC";
                        }

                        // The overlay is created only when needed and is added to the parent only
                        // if the parent exists and does not already hold it. A port without a
                        // parent gets an overlay that no group holds.
                        if (null == this.OverImage)
                        {
                            this.OverImage = this.CreatePortOverImage();
                            if (null != this.Parent)
                            {
                                if (false == this.Parent.Contains(this.OverImage))
                                {
                                    this.Parent.Add(this.OverImage);
                                }
                            }
                        }

                        // These settings apply to both a new and a reused overlay.
                        this.OverImage.Image = img;
                        this.OverImage.Visible = true;
                        this.OverImage.ToolTipName = name;
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public override Designer.Database.DBObject DatabaseInfo
        {
            get
            {
                // The entry is looked up on every access by the class-wide DatabaseKey, so every
                // Port asks the database for the same key.
                return Database.DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected enum PortSubHint
        {
            /// <summary>
            /// 
            /// </summary>
            SubHintStart = 10004,

            /// <summary>
            /// 
            /// </summary>
            PORT_LABEL = PortSubHint.SubHintStart + 1,

            /// <summary>
            /// 
            /// </summary>
            PORT_NUM = PortSubHint.SubHintStart + 2
        }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, object> SendPendingLabelVal
        {
            get
            {
                return m_sendPendingLabelVal;
            }
            set
            {
                m_sendPendingLabelVal = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool ClearSendPendingLabelVal()
        {
            // Always reports success, whether or not anything was pending.
            this.m_sendPendingLabelVal.Clear();
            return true;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Port()
            : base()
        {
            // A new port starts with the control style; Initialize later switches it to the audio
            // style.
            this.Style = DesignerPort.STYLE_CONTROL;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="uid"></param>
        public override void Initialize(string uid)
        {
            // Initializing stays true while base initialization and the default setup run, and is
            // cleared only at the end.
            this.Initializing = true;
            base.Initialize(uid);

            // Set port style
            this.Style = DesignerPort.STYLE_AUDIO;

            // Set default port size, color and label color
            Database.DBPort portDefaultDBInfo = this.DatabaseInfo as Database.DBPort;
            // Size, fill color and label color come from the database defaults only when the entry
            // is a DBPort; otherwise the port keeps whatever the base set.
            if (null != portDefaultDBInfo)
            {
                this.Size = new System.Drawing.SizeF((float)portDefaultDBInfo.Width, (float)portDefaultDBInfo.Height);
                this.SetColor(portDefaultDBInfo.BackColor);
                this.Label.TextColor = portDefaultDBInfo.FontColor;
            }

            this.Initializing = false;
        }

        /// <summary>
        /// 
        /// </summary>
        public override void LayoutOverImage()
        {
            // Nothing to place when no probe overlay exists.
            if (null == this.OverImage)
            {
                return;
            }

            // Left and right ports place the overlay the same way: its middle-left point sits at
            // the port's top-right corner, moved 5 units up. Top and bottom ports leave the
            // overlay where it is.
            switch (Direction)
            {
                case DesignerPortDirection.Left:
                    this.OverImage.SetSpotLocation(GoObject.MiddleLeft, this, GoObject.TopRight, new SizeF(0f, -5f));
                    break;
                case DesignerPortDirection.Right:
                    this.OverImage.SetSpotLocation(GoObject.MiddleLeft, this, GoObject.TopRight, new SizeF(0f, -5f));
                    break;
                case DesignerPortDirection.Top:
                    break;
                case DesignerPortDirection.Bottom:
                    break;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetObjectName()
        {
            // Every Port reports the same object name, the database key.
            return DatabaseKey;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeviceUID()
        {
            // The device id is taken from the containing document, which must be a DeviceDocument.
            DeviceDocument doc = this.Document as DeviceDocument;
            if (null != doc)
            {
                // Returns the id of the device that owns the document this port is drawn in.
                return doc.DeviceUID;
            }
            // A port outside a DeviceDocument, or in no document at all, yields an empty id, and
            // callers test for that.
            return string.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // The port-specific keys are added only when the base keys were built, so a failure in
            // the base also stops the notification.
            bool result = base.GetNotifyKey(ref key);
            if (result)
            {
                if (true == key.ContainsKey("port_no"))
                {
                    // port_no is always overwritten with the zero-based No, even when the base
                    // already set it.
                    key["port_no"] = No;
                }
                else
                {
                    key.Add("port_no", No);
                }
                
                string devID = this.GetDeviceUID();
                // dev_uniq_id is added or replaced only when a device id exists; otherwise any
                // value the base put there is kept.
                if (devID != string.Empty)
                {
                    if (true == key.ContainsKey("dev_uniq_id"))
                    {
                        key["dev_uniq_id"] = devID;
                    }
                    else
                    {
                        key.Add("dev_uniq_id", devID);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// get the properties of the port.
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // Only the first property set gets a port_name, and only when the base succeeded and
            // returned at least one set.
            bool result = base.GetProperties(ref vals);
            if (result)
            {
                if (0 < vals.Count)
                {
                    // The tooltip name wins; without one the port is named by its one-based
                    // number, so No = 0 yields "1".
                    string portName = (this.m_toolTipName != "") ? this.m_toolTipName : ((this.No + 1).ToString());
                    portName = this.ConvertDisplayPortName(portName);

                    Dictionary<string, object> val = vals[0];
                    if (val.ContainsKey("port_name"))
                    {
                        val["port_name"] = portName;
                    }
                    else
                    {
                        val.Add("port_name", portName);
                    }
                    vals[0] = val;
                }
            }
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string ConvertDisplayPortName(string name)
        {
            // \はファイルシステムの予約パスとなっているため / に置き換える
            string result = name;

            // Every backslash becomes a slash, so "A\B" is shown as "A/B". Names without a
            // backslash come back unchanged.
            if (result.Contains("\\"))
            {
                result = result.Replace("\\", "/");
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool SetStyleForDatabase()
        {
            // Without a DBPort entry nothing is stored and false is returned.
            Database.DBPort dbinfo = this.DatabaseInfo as Database.DBPort;
            if (null == dbinfo)
            {
                return false;
            }

            // The current label color and fill color are written into the database entry for
            // DatabaseKey, the same lookup Initialize reads its defaults from.
            dbinfo.FontColor = this.Label.TextColor;
            dbinfo.BackColor = this.BrushColor;

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="toPort"></param>
        /// <returns></returns>
        public override bool IsValidLink(IGoPort toPort)
        {
            // Links are checked in order: the target must be a Port, it must face a different
            // direction and it must have the same type. Only then does the base decide.
            Port port = toPort as Port;
            if (null == port)
            {
                return false;
            }

            // Port direction check
            if (port.Direction == this.Direction)
            {
                return false;
            }

            // Port type check
            if (this.Type != port.Type)
            {
                return false;
            }

            return base.IsValidLink(toPort);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool CanLinkFrom()
        {
            // A left-facing port that already has any link refuses to start another.
            if (DesignerPortDirection.Left == this.Direction)
            {
                // リンク元が存在する場合はFromしない.
                if (this.LinksCount > 0)
                {
                    return false;
                }
            }
            return base.CanLinkFrom();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool CanLinkTo()
        {
            // Mirrors CanLinkFrom: a left-facing port that already has a link cannot receive
            // another one either.
            if (DesignerPortDirection.Left == this.Direction)
            {
                if (this.LinksCount > 0)
                {
                    return false;
                }
            }
            return base.CanLinkTo();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public override bool SetPortLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            // A null list, an empty list, a null first entry or a first entry without port_label
            // all return false and change nothing.
            if (null == vals)
            {
                return false;
            }

            if (0 >= vals.Count)
            {
                return false;
            }

            Dictionary<string, object> val = vals[0];
            if (null == val)
            {
                return false;
            }

            if (false == val.ContainsKey("port_label"))
            {
                return false;
            }

            string currentVal = this.Label.Text;
            string setVal = val["port_label"].ToString();
            // The text is cut to Label.Maximum characters, so with a maximum of 8, "ABCDEFGHIJ"
            // becomes "ABCDEFGH". The comparison below uses the cut text.
            if (this.Label.Maximum < setVal.Count<char>())
            {
                setVal = setVal.Substring(0, this.Label.Maximum);
            }
            // When the cut text equals the current label, nothing is sent or changed, and the call
            // still returns true.
            if (currentVal != setVal)
            {
                // A port tied to a parameter does not change its label here. It asks the device to
                // set the first parameter address to the new text, and the local label is left as
                // it is.
                if (0 < this.MonitorParameters.Count)
                {
                    string addr = this.MonitorParameters[0];
                    // An empty first address returns false without sending anything.
                    if (addr == string.Empty)
                    {
                        return false;
                    }

                    Dictionary<string, object> dc_req_keys = new Dictionary<string, object>();
                    dc_req_keys.Add("deviceGUID", this.GetDeviceUID());
                    dc_req_keys.Add("prmAddr", addr);
                    dc_req_keys.Add("prmValue", setVal);

                    List<Dictionary<string, object>> dc_rep_vals = new List<Dictionary<string, object>>();

                    // Each request gets a fresh GUID as its id, and the reply list is created only
                    // for this call.
                    Connector.ConnectorInterface.request(Common.GuidCreator.NewGuid(), "set_prm_val", dc_req_keys, dc_rep_vals);
                }
                else
                {
                    // The cut text is written back into the caller's dictionary so the base
                    // applies the cut value and not the original.
                    val["port_label"] = setVal;

                    // ポート側
                    base.SetPortLabel(vals, notify);
                }
            }

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="vals"></param>
        /// <param name="notify"></param>
        /// <returns></returns>
        public virtual bool SetPortLabelForReply(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals)
            {
                return false;
            }

            if (0 >= vals.Count)
            {
                return false;
            }

            Dictionary<string, object> val = vals[0];
            if (null == val)
            {
                return false;
            }

            if (false == val.ContainsKey("port_label"))
            {
                return false;
            }

            // Uses the same checks and the same cut to Label.Maximum as SetPortLabel, but always
            // writes locally and never contacts the device, even when monitor parameters exist.
            string currentVal = this.Label.Text;
            string setVal = val["port_label"].ToString();
            if (this.Label.Maximum < setVal.Count<char>())
            {
                setVal = setVal.Substring(0, this.Label.Maximum);
            }
            if (currentVal != setVal)
            {
                // Writes the cut text back into the caller's dictionary before the base applies
                // it.
                val["port_label"] = setVal;

                // ポート側
                base.SetPortLabel(vals, notify);
            }

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="vals"></param>
        /// <param name="notify"></param>
        /// <returns></returns>
        public virtual bool SetPortLabelForSendPending(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals)
            {
                return false;
            }

            if (0 >= vals.Count)
            {
                return false;
            }

            Dictionary<string, object> val = vals[0];
            if (null == val)
            {
                return false;
            }

            if (false == val.ContainsKey("port_label"))
            {
                return false;
            }

            // Same checks and cut as SetPortLabel; the difference is what happens for a port tied
            // to a parameter.
            string currentVal = this.Label.Text;
            string setVal = val["port_label"].ToString();
            if (this.Label.Maximum < setVal.Count<char>())
            {
                setVal = setVal.Substring(0, this.Label.Maximum);
            }
            if (currentVal != setVal)
            {
                if (0 < this.MonitorParameters.Count)
                {
                    string addr = this.MonitorParameters[0];
                    if (addr == string.Empty)
                    {
                        return false;
                    }

                    Dictionary<string, object> dc_req_keys = new Dictionary<string, object>();
                    dc_req_keys.Add("deviceGUID", this.GetDeviceUID());
                    dc_req_keys.Add("prmAddr", addr);
                    dc_req_keys.Add("prmValue", setVal);

                    // The whole pending dictionary is replaced, not merged, so only the most
                    // recent edit is kept until the caller sends it and clears it.
                    m_sendPendingLabelVal = dc_req_keys;
                }
                else
                {
                    // ポート側
                    val["port_label"] = setVal;
                    base.SetPortLabel(vals, notify);
                }
            }

            return true;
        }

        /// <summary>
        ///  パラメータの変化に伴うポートのラベル値更新.
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        public virtual bool SetPortLabelFromPrmChanged(string addr, string label)
        {
            // Unlike the other setters, this one does not cut the label to Label.Maximum and does
            // not check the address.
            string currentVal = this.Label.Text;
            string setVal = label;
            if (currentVal != setVal)
            {
                // The displayed name is updated first; the old text in currentVal is still
                // captured for the undo record.
                this.SetName(setVal);
                string devID = this.GetDeviceUID();
                // The old and new values use the same key layout as a set_prm_val request, so undo
                // and redo can send either one straight back to the device.
                Dictionary<string, object> oldVal = new Dictionary<string, object>();
                oldVal.Add("deviceGUID", devID);
                oldVal.Add("prmAddr", addr);
                oldVal.Add("prmValue", currentVal);

                Dictionary<string, object> newVal = new Dictionary<string, object>();
                newVal.Add("deviceGUID", devID);
                newVal.Add("prmAddr", addr);
                newVal.Add("prmValue", setVal);
                // Records an undoable change tagged PORT_LABEL, which ChangeValue routes to
                // ChangedValueForPortLabelFromPrmChanged.
                this.Changed((int)PortSubHint.PORT_LABEL, 0, oldVal, RectangleF.Empty, 0, newVal, RectangleF.Empty);
                
                // 画面への反映を行うためNotifyにもポート情報を通知する
                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("port_label", setVal.ToString());
                vals.Add(val);

                Dictionary<string, object> ntf_keys = new Dictionary<string, object>();
                // The screen notification is sent only when notify keys could be built; the label
                // and the undo record are already updated either way.
                if (true == this.GetNotifyKey(ref ntf_keys))
                {
                    Connector.ConnectorInterface.notify("designer_notify_set_port_label", ntf_keys, vals);
                }
                
            }
            // Returns true whether or not the label changed.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        /// <param name="undo"></param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;

            Dictionary<string, object> ntf_vals = new Dictionary<string, object>();
            // Only PORT_LABEL changes are handled here; every other sub hint is left entirely to
            // the base.
            if ((int)PortSubHint.PORT_LABEL == e.SubHint)
            {
                ChangedValueForPortLabelFromPrmChanged(ref cmd, ref ntf_vals, e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // The handler sets cmd only when it succeeds, so a failed request, or no change at
            // all, sends no notification.
            if (cmd != string.Empty)
            {
                if (0 < ntf_vals.Count)
                {
                    Dictionary<string, object> ntf_keys = new Dictionary<string, object>();
                    if (true == this.GetNotifyKey(ref ntf_keys))
                    {
                        List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                        vals.Add(ntf_vals);

                        Connector.ConnectorInterface.notify(cmd, ntf_keys, vals);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="val"></param>
        /// <param name="e"></param>
        /// <param name="undo"></param>
        /// <returns></returns>
        protected virtual bool ChangedValueForPortLabelFromPrmChanged(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Dictionary<string, object> old_vals = null;
            Dictionary<string, object> new_vals = null;
            // On undo the recorded old value is applied, and on redo the new one. The local named
            // old_vals always holds the value to apply.
            if (undo)
            {
                old_vals = e.OldValue as Dictionary<string, object>;
                new_vals = e.NewValue as Dictionary<string, object>;
            }
            else
            {
                old_vals = e.NewValue as Dictionary<string, object>;
                new_vals = e.OldValue as Dictionary<string, object>;
            }
            // Compares references, so this is true only when both entries are the same object or
            // both are null; then nothing is applied.
            if (old_vals == new_vals)
            {
                return true;
            }

            // The device is asked to take the value first. If the request fails, the label is not
            // changed and no notification follows.
            if (false == Connector.ConnectorInterface.request(Common.GuidCreator.NewGuid(), "set_prm_val", old_vals, new List<Dictionary<string, object>>()))
            {
                return false;
            }

            // Without prmValue no label can be derived, and false is returned after the request
            // was already sent.
            if (false == old_vals.ContainsKey("prmValue"))
            {
                return false;
            }

            cmd = "designer_notify_set_port_label";
            // ポートラベルの更新.
            string value = old_vals["prmValue"].ToString();
            val.Add("port_label", value);
            // The label text is set directly, without the cut to Label.Maximum done by the other
            // setters.
            this.Label.Text = value;

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override string GetToolTip(GoView view)
        {
            // A tooltip name takes priority and is shown with backslashes turned into slashes;
            // otherwise the raw label text is shown.
            if (ToolTipName != string.Empty)
            {
                string ret = ToolTipName;
                ret = ConvertDisplayPortName(ret);
                return ret;
            }
            else
            {
                return this.Label.Text;
            }            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // A menu exists only in "free" display mode and only for a DesignerDrawView; in every
            // other case null is returned.
            if (ObjectDispMode == "free")
            {
                DesignerDrawView dview = view as DesignerDrawView;
                if (null == dview)
                {
                    return null;
                }

                Designer.UI.DesignerContextMenu ret = new Designer.UI.DesignerContextMenu(view);
                ret.Tag = this;
                ret.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                // 右へポートラベル複製
                ToolStripMenuItem duplicationRight = new ToolStripMenuItem("Duplicate Port Label - to the right", null, dview.OnClickDuplicatePortLabelToRight);
                // Each duplicate item is enabled only when the view allows that direction and this
                // port is editable.
                duplicationRight.Enabled = (dview.CanDuplicatePortLabelToRight() && (true == this.Editable)) ? true : false;
                ret.Items.Add(duplicationRight);

                // 左へポートラベル複製
                ToolStripMenuItem duplicationLeft = new ToolStripMenuItem("Duplicate Port Label - to the left", null, dview.OnClickDuplicatePortLabelToLeft);
                duplicationLeft.Enabled = (dview.CanDuplicatePortLabelToLeft() && (true == this.Editable)) ? true : false;
                ret.Items.Add(duplicationLeft);

                return ret;
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public override float GetToEndSegmentLength(IGoLink link)
        {
            // The end at which the link arrives uses the node's "to" step in the shared
            // computation.
            return GetEndSegmentLength(link, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public override float GetFromEndSegmentLength(IGoLink link)
        {
            // The end from which the link leaves uses the node's "from" step in the shared
            // computation.
            return GetEndSegmentLength(link, false);
        }

        /// <summary>
        /// Returns the appropriate EndSegmentLength for the node when this port
        /// is connected with the given link (temporary or not).  The goal is to
        /// avoid the relinking and crossing link performance penalties when the
        /// link needs to route itself around the parent node.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="atEnd"></param>
        /// <returns></returns>
        private float GetEndSegmentLength(IGoLink link, bool atEnd)
        {
            // base length
            float defaultLength = this.EndSegmentLength;
            // Each early return below gives the plain EndSegmentLength. That happens with no link,
            // a hidden port, a non-orthogonal route, no other port or object, or a parent that is
            // not one of the three handled node types.
            if (link == null)
            {
                return defaultLength;
            }

            // no special port length for hidden ports
            if (!this.Visible)
            {
                return defaultLength;
            }

            // no special port length when route is not orthogonal
            bool orthogonal = true;
            // The link is orthogonal only if it is a labeled link with Orthogonal set, or a
            // DesignerRealLink whose parent is such a link. Any other link type counts as
            // orthogonal.
            if (link is GoLabeledLink)
            {
                orthogonal = (link as GoLabeledLink).Orthogonal;
            }
            else if (link is DesignerRealLink)
            {
                DesignerRealLink rlink = link as DesignerRealLink;
                if (rlink != null && rlink.Parent is GoLabeledLink)
                {
                    orthogonal = (rlink.Parent as GoLabeledLink).Orthogonal;
                }
            }
            if (!orthogonal)
            {
                return defaultLength;
            }

            IGoPort portThere = link.GetOtherPort(this);
            if (portThere == null)
            {
                return defaultLength;
            }

            // ポート接続先.
            GoObject objThere = portThere.GoObject;
            if (objThere == null)
            {
                return defaultLength;
            }

            // The other end's center decides below whether the link heads above or below this
            // port, or to the left or right of it.
            PointF locThere = objThere.Center;

            GoObject thisnode = this.ParentNode;
            GoGeneralNode generalnode = thisnode as GoGeneralNode;
            GoMultiTextNode multitextnode = thisnode as GoMultiTextNode;
            DesignerNode designernode = thisnode as DesignerNode;
            if (generalnode == null && multitextnode == null && designernode == null)
            {
                return defaultLength;
            }

            float defaultUnit = atEnd ? 4 : 8;

            // One of the three node types is known to be present here, and its to or from step
            // sets the spacing between staggered ends.
            if (generalnode != null)
            {
                defaultUnit = atEnd ? generalnode.ToEndSegmentLengthStep : generalnode.FromEndSegmentLengthStep;
            }
            else if (multitextnode != null)
            {
                defaultUnit = atEnd ? multitextnode.ToEndSegmentLengthStep : multitextnode.FromEndSegmentLengthStep;
            }
            else if (designernode != null)
            {
                defaultUnit = atEnd ? designernode.ToEndSegmentLengthStep : designernode.FromEndSegmentLengthStep;
            }
            // A step of zero turns staggering off.
            if (defaultUnit == 0)
            {
                return defaultLength;
            }

            // The side's ports are walked in order. myLinkIndex becomes the number of linked ports
            // before this one and linkCount the number of linked ports on that side. For example,
            // with left ports A linked, B unlinked, this port linked and D linked, myLinkIndex is
            // 1 and linkCount is 3.
            bool portAtLeft = false;
            int myLinkIndex = 0;
            int linkCount = 0;
            if (generalnode != null)
            {
                // For a general node, the side is judged by comparing centers along its
                // orientation: a horizontal node compares X, and a vertical node compares Y.
                portAtLeft = generalnode.Orientation == Orientation.Horizontal && base.Center.X < generalnode.Center.X ||
                            generalnode.Orientation == Orientation.Vertical && base.Center.Y < generalnode.Center.Y;

                if (portAtLeft)
                {
                    for (int i = 0, n = generalnode.LeftPortsCount; i < n; i++)
                    {
                        GoPort port = generalnode.GetLeftPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0, n = generalnode.RightPortsCount; i < n; i++)
                    {
                        GoPort port = generalnode.GetRightPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
            }
            else if (multitextnode != null)
            {
                // For a multi-text node, counting starts at the list's top visible index, with a
                // negative index treated as 0. Only visible ports add to linkCount, but
                // myLinkIndex is taken for this port whether it is visible or not.
                portAtLeft = base.Center.X < multitextnode.Center.X;
                int topport = multitextnode.ListGroup.TopIndex;
                if (topport < 0)
                {
                    topport = 0;
                }
                if (portAtLeft)
                {
                    for (int i = topport, n = multitextnode.ItemCount; i < n; i++)
                    {
                        GoObject port = multitextnode.GetLeftPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.Visible)
                            {
                                GoPort p = port as GoPort;
                                if (p != null && p.LinksCount > 0)
                                {
                                    linkCount++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = topport, n = multitextnode.ItemCount; i < n; i++)
                    {
                        GoObject port = multitextnode.GetRightPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.Visible)
                            {
                                GoPort p = port as GoPort;
                                if (p != null && p.LinksCount > 0)
                                {
                                    linkCount++;
                                }
                            }
                        }
                    }
                }
            }
            else if (designernode != null)
            {
                // For a designer node, the side comes from the port's Direction. Left and top
                // count as the near side, which flips the sign of the end segment below.
                portAtLeft = (Direction == DesignerPortDirection.Left || Direction == DesignerPortDirection.Top);
                if (Direction == DesignerPortDirection.Left)
                {
                    for (int i = 0, n = designernode.LeftPortsCount; i < n; i++)
                    {
                        GoPort port = designernode.GetLeftPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
                else if (Direction == DesignerPortDirection.Right)
                {
                    for (int i = 0, n = designernode.RightPortsCount; i < n; i++)
                    {
                        GoPort port = designernode.GetRightPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
                else if (Direction == DesignerPortDirection.Top)
                {
                    for (int i = 0, n = designernode.TopPortsCount; i < n; i++)
                    {
                        GoPort port = designernode.GetTopPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
                else if (Direction == DesignerPortDirection.Bottom)
                {
                    for (int i = 0, n = designernode.BottomPortsCount; i < n; i++)
                    {
                        GoPort port = designernode.GetBottomPort(i);
                        if (port != null)
                        {
                            if (port == this)
                            {
                                myLinkIndex = linkCount;
                            }
                            if (port.LinksCount > 0)
                            {
                                linkCount++;
                            }
                        }
                    }
                }
            }

            // With one linked port or none on this side there is nothing to stagger.
            if (linkCount <= 1)
            {
                return defaultLength;  // no need to compute adjusted lengths
            }

            // The other node's bounds, grown by the default length on every side, act as the
            // obstacle an end segment must not enter.
            RectangleF obstacle = objThere.ParentNode.Bounds;
            InflateRect(ref obstacle, defaultLength, defaultLength);

            PointF portPoint = base.Center;
            // Only a general node can be vertical, so the other node types are always treated as
            // horizontal. The first branch handles another end more than one port height above
            // this port (or, when vertical, more than one port width to the left); the second
            // handles one the same distance below or to the right.
            bool horiz = true;
            if (generalnode != null)
            {
                horiz = generalnode.Orientation == Orientation.Horizontal;
            }

            // ポート接続先
            if (horiz ? (locThere.Y < portPoint.Y - (horiz ? this.Height : this.Width)) : (locThere.X < portPoint.X - (horiz ? this.Height : this.Width)))
            {
                // 後端ポートの場合,
                // 1, 5, 9...,
                float newLength = defaultLength + myLinkIndex * defaultUnit + (defaultUnit / 2);
                
                // Ports earlier in the count get shorter segments, offset by half a step. With a
                // default length of 10, a step of 4 and myLinkIndex 1, the length is 10 + 4 + 2 =
                // 16. If a stub of that length, pointing outward from the port, would enter the
                // obstacle, the default is kept.
                if (horiz)
                {
                    if (IntersectsLineSegment(obstacle, portPoint, new PointF(portPoint.X + (portAtLeft ? -newLength : newLength), portPoint.Y)))
                    {
                        return defaultLength;  // need to route around
                    }
                }
                if (!horiz)
                {
                    if (IntersectsLineSegment(obstacle, portPoint, new PointF(portPoint.X, portPoint.Y + (portAtLeft ? -newLength : newLength))))
                    {
                        return defaultLength;  // need to route around
                    }
                }


                // The staggered length is used only when the outward stub stays clear of the grown
                // obstacle.
                return newLength;
            }
            else if (horiz ? (locThere.Y > portPoint.Y + (horiz ? this.Height : this.Width)) : (locThere.X > portPoint.X + (horiz ? this.Height : this.Width)))
            {
                // 先端ポートの場合,
                // 3, 7, 11
                float newLength = defaultLength;

                // Here the order is reversed: the first counted port gets the longest segment.
                // With linkCount 3, myLinkIndex 1, a step of 4 and a default of 10, the length is
                // 10 + 1 × 4 = 14. Both branches give the same result.
                if (portAtLeft)
                {
                    newLength = defaultLength + (linkCount - 1 - myLinkIndex) * defaultUnit;
                }
                else
                {
                    newLength = defaultLength + (linkCount - 1 - myLinkIndex) * defaultUnit;
                }

                // The same obstacle check as in the first branch: a stub that would enter the
                // grown rectangle falls back to the default length.
                if (horiz)
                {
                    if (IntersectsLineSegment(obstacle, portPoint, new PointF(portPoint.X + (portAtLeft ? -newLength : newLength), portPoint.Y)))
                    {
                        return defaultLength;  // need to route around
                    }
                }
                if (!horiz)
                {
                    if (IntersectsLineSegment(obstacle, portPoint, new PointF(portPoint.X, portPoint.Y + (portAtLeft ? -newLength : newLength))))
                    {
                        return defaultLength;  // need to route around
                    }
                }

                return newLength;
            }
            // When the other end lies within one port height (or width) of this port, the default
            // length is used.
            return defaultLength;
        }

        /// <summary>
        /// Changes the width and height by the given amounts.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        private static void InflateRect(ref RectangleF a, float w, float h)
        {
            // Every side moves outward, so (0, 0, 10, 10) grown by 2 and 3 becomes (-2, -3, 14,
            // 16).
            a.X -= w;
            a.Width += w * 2;
            a.Y -= h;
            a.Height += h * 2;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private static bool IntersectsLineSegment(RectangleF rect, PointF p1, PointF p2)
        {
            // Vertical and horizontal segments are tested directly against the rectangle, with
            // edges counting as hits. Any other segment hits if either endpoint lies inside, or if
            // it crosses any of the four edges.
            if (p1.X == p2.X)
                // vertical line segment
                return rect.Left <= p1.X && p1.X <= rect.Right &&
                Math.Min(p1.Y, p2.Y) <= rect.Bottom && Math.Max(p1.Y, p2.Y) >= rect.Top;
            if (p1.Y == p2.Y)
                // horizontal line segment
                return rect.Top <= p1.Y && p1.Y <= rect.Bottom &&
                Math.Min(p1.X, p2.X) <= rect.Right && Math.Max(p1.X, p2.X) >= rect.Left;
            if (Port.ContainsRect(rect, p1))
                return true;
            if (Port.ContainsRect(rect, p2))
                return true;
            if (Port.IntersectingLines(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), p1, p2))
                return true;
            if (Port.IntersectingLines(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), p1, p2))
                return true;
            if (Port.IntersectingLines(new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom), p1, p2))
                return true;
            return Port.IntersectingLines(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), p1, p2);
        }

        /// <summary>
        /// IsPointInsideOrOnRect - returns true if no complex clipping needs to be done.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static bool ContainsRect(RectangleF a, PointF b)
        {
            // Points on the border count as inside.
            return a.X <= b.X && b.X <= a.X + a.Width &&
            a.Y <= b.Y && b.Y <= a.Y + a.Height;
        }

        /// <summary>
        /// IntersectingLine - does segment a intersect segment b.
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        private static bool IntersectingLines(PointF a1, PointF a2, PointF b1, PointF b2)
        {
            // Two segments touch when, for each segment, the other's endpoints lie on opposite
            // sides of its line or on it, which gives a product of signs of 0 or less.
            return Port.ComparePointWithLine(a1, a2, b1) * Port.ComparePointWithLine(a1, a2, b2) <= 0 && Port.ComparePointWithLine(b1, b2, a1) * Port.ComparePointWithLine(b1, b2, a2) <= 0;
        }

        /// <summary>
        /// CompareWithLine - returns 1 if p is right/above line a1->a2, -1 if left/below, 0 if on.
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static int ComparePointWithLine(PointF a1, PointF a2, PointF p)
        {
            // disZ is the cross product of (p - a1) with (a2 - a1). For a1 = (0, 0) and a2 = (1,
            // 0), p = (0, 1) gives -1 and p = (0, -1) gives 1.
            float disM1P = a2.X - a1.X;
            float disM1D = a2.Y - a1.Y;
            float disM1E = p.X - a1.X;
            float disM1F = p.Y - a1.Y;
            float disZ = disM1E * disM1D - disM1F * disM1P;
            // For a point on the line, dot products place it along the segment. A point between a1
            // and a2, endpoints included, gives 0; a point beyond a2 gives 1; a point before a1
            // gives -1.
            if (disZ == 0f)
            {
                // 共線
                disZ = disM1E * disM1P + disM1F * disM1D;
                if (disZ > 0f)
                {
                    disM1E = disM1E - disM1P;
                    disM1F = disM1F - disM1D;
                    disZ = disM1E * disM1P + disM1F * disM1D;
                    if (disZ < 0f)
                    {
                        // 端点上
                        disZ = 0f;
                    }
                }
            }
            if (disZ >= 0f)
            {
                return disZ > 0f ? 1 : 0;
            }
            // 外積 < 0 は 左
            return -1;
        }
    }
}
