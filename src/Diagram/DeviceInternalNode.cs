/*
 * Draws an internal device as a diagram node whose rectangle, top label and left and right ports
 * are built from a property dictionary looked up by model and type name. GetObjectInformation
 * reads that dictionary from the shared DatabaseInstance cache and, on a miss, queries the
 * connector and caches the first row. CreateIcon, CreateTopLabel, CreateLeftPorts and
 * CreateRightPorts each call it and fall back to defaults or null when keys are missing. The model
 * and type therefore have to be set, through the three-argument constructor or the four-argument
 * Initialize, before those builders read the dictionary. The node can never collapse or expand,
 * and SetFont restyles its top label and can report the change to the connector.
 */
using Designer.Common;
using Designer.Connector;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Designer.Diagram
{
    /// <summary>
    /// Base device class.
    /// </summary>
    [Serializable()]
    class DeviceInternalNode : DesignerNode
    {
        /// <summary>
        /// Model name; the first part of the cache key and the database_key filter in
        /// GetObjectInformation.
        /// </summary>
        string m_modelName = string.Empty;
        /// <summary>
        /// Internal object type name; the second part of the cache key, so model "M1" and type
        /// "lamp" give the key "M1:internal_lamp".
        /// </summary>
        string m_typeName = string.Empty;
        /// <summary>
        /// Text copied into the top label by Initialize(uid); changing it afterwards does not
        /// relabel an already initialized node.
        /// </summary>
        string m_defaultLabel = string.Empty;

        public string ModelName
        {
            get { return m_modelName; }
        }

        /// <summary>
        /// Get type name of the internal device.
        /// </summary>
        public string TypeName
        {
            get { return m_typeName; }
        }

        /// <summary>
        /// Current text of the top label, or an empty string when the node has no top label.
        /// </summary>
        public string InternalLabel
        {
            get
            {
                if (TopLabel == null)
                    return string.Empty;
                return TopLabel.Text;
            }
        }

        public DeviceInternalNode()
        {
        }

        /// <summary>
        /// Stores the values that GetObjectInformation and Initialize(uid) read later.
        /// </summary>
        public DeviceInternalNode(string model, string type, string label)
        {
            m_modelName = model;
            m_typeName = type;
            m_defaultLabel = label;
        }

        /// <summary>
        /// The base initialization runs before the default label is assigned; if there is still no
        /// top label afterwards, the default label is silently dropped.
        /// </summary>
        public override void Initialize(string uid)
        {
            base.Initialize(uid);

            // Assigns default label.
            if (TopLabel != null)
            {
                TopLabel.Text = m_defaultLabel;
            }
        }

        /// <summary>
        /// The fields are assigned before Initialize(uid) so that the override above copies the new
        /// m_defaultLabel, and GetObjectInformation uses the new model and type from then on.
        /// </summary>
        public void Initialize(string uid, string model, string type, string label)
        {
            m_modelName = model;
            m_typeName = type;
            m_defaultLabel = label;

            Initialize(uid);
        }

        /// <summary>
        /// The node is named by its visible label text, so two nodes with the same label report the
        /// same name.
        /// </summary>
        public override string GetObjectName()
        {
            return InternalLabel;
        }
        /// <summary>
        /// Collapsing is disabled: the getter is always false and assignments are ignored.
        /// </summary>
        public override bool Collapsible
        {
            get
            {
                return false;
            }
            set { }
        }

        public override bool IsExpanded
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Collapse and Expand do nothing, which matches IsExpanded always being false.
        /// </summary>
        public override void Collapse()
        {

        }

        public override void Expand()
        {

        }
        /// <summary>
        /// create icon.
        /// </summary>
        protected override GoObject CreateIcon()
        {
            var icon = new DesignerRectangle();

            var information = GetObjectInformation();
            // Without information the rectangle keeps its own default size and colors.
            if (information != null)
            {
                // A new SizeF is 0 by 0; each side is replaced only when its key holds integer
                // text, so "80.5" or a missing key leaves that side at 0.
                var objSize = new SizeF();

                int width = 0;

                if (information.ContainsKey("width") && int.TryParse(information["width"].ToString(), out width))
                {
                    objSize.Width = width;
                }

                int height = 0;

                if (information.ContainsKey("height") && int.TryParse(information["height"].ToString(), out height))
                {
                    objSize.Height = height;
                }

                // IsEmpty is true only when both sides are 0, so the default device size applies
                // only when neither dimension parsed; width "80" with no height yields 80 by 0.
                if (objSize.IsEmpty)
                {
                    objSize = DesignerDefine.DEVICE_DEFAULT_SIZE;
                }

                icon.Size = objSize;

                var brushStyle = GoBrushStyle.Solid;

                // Enum.TryParse accepts a GoBrushStyle member name, matched case-sensitively, or
                // numeric text; anything else keeps Solid.
                if (information.ContainsKey("brush_style"))
                {
                    GoBrushStyle tempBrushStyle;
                    if (Enum.TryParse(information["brush_style"].ToString(), out tempBrushStyle))
                    {
                        brushStyle = tempBrushStyle;
                    }
                }

                icon.BrushStyle = brushStyle;

                Color backgroundColor = DesignerDefine.XMV_DEFAULT_COLOR;

                // Shared by the three color lookups; each TryParse overwrites it, and a failed
                // parse leaves that color at its default.
                int color;

                // Colors are hex text with an optional "0x" prefix: "0xFF336699" becomes
                // "FF336699" and gives alpha FF, red 33, green 66, blue 99, while six-digit text
                // leaves the alpha byte at 0.
                if (information.ContainsKey("background_color") && int.TryParse(information["background_color"].ToString().Replace("0x", ""), NumberStyles.HexNumber, null, out color))
                {
                    backgroundColor = Color.FromArgb(color);
                }

                icon.BrushColor = backgroundColor;

                Color foregroundColor = DesignerDefine.XMV_DEFAULT_COLOR;

                if (information.ContainsKey("foreground_color") && int.TryParse(information["foreground_color"].ToString().Replace("0x", ""), NumberStyles.HexNumber, null, out color))
                {
                    foregroundColor = Color.FromArgb(color);
                }

                icon.BrushForeColor = foregroundColor;

                Color borderColor = DesignerDefine.XMV_DEFAULT_COLOR;

                if (information.ContainsKey("border_color") && int.TryParse(information["border_color"].ToString().Replace("0x", ""), NumberStyles.HexNumber, null, out color))
                {
                    borderColor = Color.FromArgb(color);
                }

                icon.PenColor = borderColor;
            }

            return icon;
        }

        /// <summary>
        /// Without information a plain LabelText with its own default font and color is returned.
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            var label = new LabelText();

            var information = GetObjectInformation();

            if (information != null)
            {
                Font pointFont = DesignerDefine.TEXT_DEFAULT_FONT;
                Font font;

                // On success the point-size font goes to PointFont and a pixel-unit copy to Font;
                // on failure neither is set.
                if (FontConvertion.ConvertFromCommandValue(information, out pointFont, pointFont))
                {
                    // the font of the text is converted.
                    FontConvertion.ConvertUnitPt2Pix(pointFont, out font);

                    label.PointFont = pointFont;
                    label.Font = font;
                }

                Color textColor = DesignerDefine.TEXT_DEFAULT_COLOR;

                if (information.ContainsKey("font_color"))
                {
                    string textColorString = information["font_color"].ToString();

                    int colorNum;

                    // An empty or non-hex font_color keeps the default text color; parsing follows
                    // the same "0x"-stripping hex rule as the icon colors.
                    if (textColorString != "" && int.TryParse(textColorString.Replace("0x", ""), NumberStyles.HexNumber, null, out colorNum))
                    {
                        textColor = Color.FromArgb(colorNum);
                    }
                }

                label.TextColor = textColor;
            }

            return label;
        }

        /// <summary>
        /// create the button in order to do switching between expanding and collapsing.
        /// </summary>
        protected override CollapsibleHandle CreateCollapsibleButton()
        {
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no information, no left_ports key, or the
        /// value is not a List&lt;object&gt;.
        /// </summary>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            var information = GetObjectInformation();
            if (information != null)
            {
                if (information.ContainsKey("left_ports"))
                {
                    if (information["left_ports"] is List<object> portList)
                    {
                        return CreatePorts(portList);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same rules as CreateLeftPorts, reading right_ports instead.
        /// </summary>
        protected override List<DesignerPort> CreateRightPorts()
        {
            var information = GetObjectInformation();
            if (information != null)
            {
                if (information.ContainsKey("right_ports"))
                {
                    if (information["right_ports"] is List<object> portList)
                    {
                        return CreatePorts(portList);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Nodes of this type never get top or bottom ports.
        /// </summary>
        protected override List<DesignerPort> CreateTopPorts()
        {
            return null;
        }

        protected override List<DesignerPort> CreateBottomPorts()
        {
            return null;
        }

        /// <summary>
        /// Builds one DeviceSignalPort for each entry that is a string-keyed dictionary holding
        /// port_type, in list order; other entries are skipped, so the result can be empty but is
        /// never null.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<object> portList)
        {
            var ports = new List<DesignerPort>();
            foreach (var entry in portList)
            {
                if (entry is Dictionary<string, object> port)
                {
                    if (port.ContainsKey("port_type"))
                    {
                        var type = port["port_type"].ToString();

                        DeviceSignalPort returnPort = new DeviceSignalPort();

                        if (port.ContainsKey("port_no") && returnPort != null)
                        {
                            // int.Parse throws on non-integer port_no text, which aborts building
                            // the whole list.
                            int portNo = int.Parse(port["port_no"].ToString());
                            returnPort.No = portNo;
                        }

                        if (port.ContainsKey("port_name") && returnPort != null)
                        {
                            // The same name is used for the tooltip and for the visible port
                            // label.
                            string portName = port["port_name"].ToString();
                            returnPort.ToolTipName = portName;
                            returnPort.Label.Text = portName;
                        }

                        if (port.ContainsKey("port_label_address") && returnPort != null)
                        {
                            string paramLabel = port["port_label_address"].ToString();
                            // The single address is wrapped into a one-element list.
                            returnPort.MonitorParameters = new List<string> { paramLabel };
                        }

                        if (port.ContainsKey("port_label_num_max") && returnPort != null)
                        {
                            int displayDigit = 48;
                            int.TryParse(port["port_label_num_max"].ToString(), out displayDigit);
                            returnPort.LabelNumMax = displayDigit;
                        }

                        if (returnPort != null)
                        {
                            ports.Add(returnPort);
                        }
                    }
                }
            }

            return ports;
        }

        /// <summary>
        /// Lays out the children and the top label.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            // The base lays out first, so the icon is in its final place before the label is
            // positioned against it.
            base.LayoutChildren(childchanged);

            LayoutTopLabel();
        }

        /// <summary>
        /// Puts the label's bottom center on the icon's top center so the label sits directly above
        /// the icon; without an icon or a label nothing moves.
        /// </summary>
        protected override void LayoutTopLabel()
        {
            // null check.
            if (this.Icon == null)
            {
                return;
            }

            if (TopLabel == null)
            {
                return;
            }

            if (0 < TopPortsCount)
            {
                var height = GetTopPort(0).Height;
            }

            TopLabel.SetSpotLocation(Northwoods.Go.GoObject.BottomCenter, this.Icon, Northwoods.Go.GoObject.TopCenter);
        }

        /// <summary>
        /// Returns the device's property dictionary, or null when neither the cache nor the
        /// connector has one.
        /// </summary>
        public override Dictionary<string, object> GetObjectInformation()
        {
            var key = m_modelName + ":internal_" + m_typeName;

            // read information from database.
            var db = DatabaseInstance.instance();
            // A cache hit skips the connector query entirely.
            var information = db.GetData(key);
            if (information == null)
            {
                var filter = new Dictionary<string, object>();
                filter.Add("database_key", m_modelName);
                filter.Add("internal_object_name", m_typeName);

                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                ConnectorInterface.get("view_doc_get_internal_object_info", filter, ref vals);

                // Only the first row is used; when the query returns nothing, nothing is cached
                // and the next call queries again.
                if (0 < vals.Count)
                {
                    information = vals[0];
                    db.SetData(key, information);
                }
            }
            return information;
        }

        /// <summary>
        /// Applies the first entry of vals to the top label and returns true once the label is
        /// updated, whether or not a notification is sent.
        /// </summary>
        public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            // チェック
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            var val = vals[0];

            // check if the value of target object is proper or not
            var textLabel = TopLabel as LabelText;
            // A missing top label, or one that is not a LabelText, returns false with nothing
            // changed.
            if (textLabel == null)
            {
                return false;
            }

            // get the value to be set
            var oldFont = textLabel.PointFont;
            Font convFont;
            // The current point font is passed along with the new values; a failed conversion
            // returns false before anything changes.
            if (!FontConvertion.ConvertFromCommandValue(val, out convFont, oldFont))
            {
                return false;
            }
            Font newFont;
            FontConvertion.ConvertUnitPt2Pix(convFont, out newFont);

            // Update 
            textLabel.PointFont = convFont;
            textLabel.Font = newFont;

            // notify diagram info
            var send_vals = new List<Dictionary<string, object>>();

            var data = new Dictionary<string, object>();
            var notifyKey = new Dictionary<string, object>();
            bool ret = GetFontValue(ref data);
            // GetFontValue runs even when notify is false, but data is sent only when notify is
            // true, GetFontValue succeeded and a notify key could be built.
            if (notify && ret)
            {
                send_vals.Add(data);
                if (GetNotifyKey(ref notifyKey))
                {
                    ConnectorInterface.notify("designer_notify_set_font", notifyKey, send_vals);
                }
            }

            return true;
        }

        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            return base.GetNotifyKey(ref key);
        }

        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {

            return true;
        }
    }
}
