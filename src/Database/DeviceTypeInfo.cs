/*
 * Builds a device type's description from an XML element: name, form, optional category, port
 * lists for the four sides, supported interface names and optional editor settings. Each
 * constructor stores the x and y counts before calling LoadObjectTypeInfo, which needs them to
 * fill {x_num} and {y_num} placeholders in the name and form. Each side's group element goes to
 * LoadPorts, which either generates numbered ports from a count or reads port elements one by one
 * through LoadPort. The Editor element goes to LoadEditor, which fills an EditorInfo holding the
 * editor's path, id, type and open message.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using System.Windows.Forms;

namespace Designer.Database
{
    class DeviceTypeInfo {

        /// <summary>
        /// Element tag names are matched by GetElementsByTagName against descendants at any depth,
        /// so for a single group the first match in document order is the one used.
        /// </summary>
        private const string TAG_TOP_PORTS      = "TopPorts";
        private const string TAG_TOP_PORT       = "TopPort";
        private const string TAG_BOTTOM_PORTS   = "BottomPorts";
        private const string TAG_BOTTOM_PORT    = "BottomPort";
        private const string TAG_RIGHT_PORTS    = "RightPorts";
        private const string TAG_RIGHT_PORT     = "RightPort";
        private const string TAG_LEFT_PORTS     = "LeftPorts";
        private const string TAG_LEFT_PORT      = "LeftPort";
        private const string TAG_IF             = "IF";
        private const string TAG_EDITOR         = "Editor";
        private const string TAG_EDITOR_PATH    = "EditorPath";
        private const string TAG_EDITOR_ID      = "EditorID";
        private const string TAG_EDITOR_TYPE    = "EditorType";
        private const string TAG_EDITOR_OPEN_MSG= "OpenMessage";


        /// <summary>
        /// Several attribute names share a value, such as "name" for both the device and a port and
        /// "type" for both a port group and a port, so which meaning applies depends only on the
        /// element it is read from.
        /// </summary>
        private const string ATTR_KEY_NAME          = "name";
        private const string ATTR_KEY_FORM          = "form";
        private const string ATTR_KEY_CATEGORY      = "category";
        public const string ATTR_KEY_MIN_X          = "x_min";
        public const string ATTR_KEY_MAX_X          = "x_max";
        public const string ATTR_KEY_MIN_Y          = "y_min";
        public const string ATTR_KEY_MAX_Y          = "y_max";
        private const string ATTR_KEY_OFFSET        = "offset";
        private const string ATTR_KEY_PORT_NUM      = "num";
        private const string ATTR_KEY_PORT_NO       = "no";
        private const string ATTR_KEY_PORT_NAME     = "name";
        private const string ATTR_KEY_PORT_TYPE     = "type";
        private const string ATTR_KEY_PORT_TOOLTIP      = "tooltip";
        private const string ATTR_KEY_PORT_LABEL_ADDRESS    = "label_address";
        private const string ATTR_KEY_PORT_LABEL_MAX_NUM    = "label_num_max";
        private const string ATTR_KEY_TYPE          = "type";

        private string m_name = string.Empty;
        private string m_form = string.Empty;
        private string m_category = string.Empty;
        /// <summary>
        /// Port lists start empty and are only appended to, so calling LoadObjectTypeInfo twice on
        /// the same instance doubles the ports.
        /// </summary>
        private List<PortInfo> m_topPorts       = new List<PortInfo>();
        private List<PortInfo> m_bottomPorts    = new List<PortInfo>();
        private List<PortInfo> m_rightPorts     = new List<PortInfo>();
        private List<PortInfo> m_leftPorts      = new List<PortInfo>();
        private List<string> m_ifList           = new List<string>();
        /// <summary>
        /// Stays null until LoadEditor runs, which LoadObjectTypeInfo does only when an Editor
        /// element exists.
        /// </summary>
        private EditorInfo m_editorInfo;
        /// <summary>
        /// These counts are substituted into {x_num} and {y_num}, and each defaults to 1 when a
        /// constructor does not set it.
        /// </summary>
        private int m_numX = 1;
        private int m_numY = 1;

        /// <summary>
        /// {no} and {no+1} are filled in port names and tooltips, while label addresses take only
        /// {no}; "{no}" is not a substring of "{no+1}", so replacing one never alters the other.
        /// </summary>
        public const string REPLACE_X_NUM = "{x_num}";
        public const string REPLACE_Y_NUM = "{y_num}";
        private const string REPLACE_NO = "{no}";
        private const string REPLACE_NO_PLUS_1 = "{no+1}";

        public string Name { get { return m_name; } }
        public string Form                      { get { return m_form; } }
        public string Category                  { get { return m_category; } }
        public List<PortInfo> TopPorts          { get { return m_topPorts; } }
        public List<PortInfo> BottomPorts       { get { return m_bottomPorts; } }
        public List<PortInfo> RightPorts        { get { return m_rightPorts; } }
        public List<PortInfo> LeftPorts         { get { return m_leftPorts; } }
        public EditorInfo Editor                { get { return m_editorInfo; } }
        public List<string> SupportedInterface  { get { return m_ifList; } }

        /// <summary>
        /// Constructors ignore the bool from LoadObjectTypeInfo, so a failed load leaves whatever
        /// was read before the failure and empty defaults for the rest.
        /// </summary>
        public DeviceTypeInfo(XmlElement elm) {
            LoadObjectTypeInfo(elm);
        }
        /// <summary>
        /// Sets only one of the two counts: num 4 with isX false gives m_numX 1 and m_numY 4, so a
        /// name "Out{x_num}-{y_num}" becomes "Out1-4".
        /// </summary>
        public DeviceTypeInfo(XmlElement elm, int num, bool isX) {
            if (isX) {
                m_numX = num;
            } else {
                m_numY = num;
            }
            LoadObjectTypeInfo(elm);
        }
        public DeviceTypeInfo(XmlElement elm, int numX, int numY) {
            m_numX = numX;
            m_numY = numY;
            LoadObjectTypeInfo(elm);
        }
        /// <summary>
        /// Returns false when name or form is missing, when a port group or the editor fails to
        /// load, or when any step throws, such as int.Parse on a non-numeric count; fields set
        /// before the failure keep their values.
        /// </summary>
        public virtual bool LoadObjectTypeInfo(XmlElement elm) {
            try {

            if( !elm.HasAttribute(ATTR_KEY_NAME) || !elm.HasAttribute(ATTR_KEY_FORM) )
                return false;

            m_name = elm.Attributes[ATTR_KEY_NAME].Value;
            // Example: name "Matrix{x_num}x{y_num}" with m_numX 8 and m_numY 2 becomes
            // "Matrix8x2"; a name without placeholders is kept as written.
            if( m_name.Contains(REPLACE_X_NUM) )
                m_name = m_name.Replace(REPLACE_X_NUM, m_numX.ToString());
            if( m_name.Contains(REPLACE_Y_NUM) )
                m_name = m_name.Replace(REPLACE_Y_NUM, m_numY.ToString());
            m_form = elm.Attributes[ATTR_KEY_FORM].Value;
            if (m_form.Contains(REPLACE_X_NUM))
                m_form = m_form.Replace(REPLACE_X_NUM, m_numX.ToString());
            if (m_form.Contains(REPLACE_Y_NUM))
                m_form = m_form.Replace(REPLACE_Y_NUM, m_numY.ToString());
            if( elm.HasAttribute(ATTR_KEY_CATEGORY) )
                m_category = elm.Attributes[ATTR_KEY_CATEGORY].Value;

            // Each side group is optional, and only its first matching element is read, even when
            // it is nested deeper than a direct child.
            if (0 < elm.GetElementsByTagName(TAG_TOP_PORTS).Count) {
                XmlElement topPortsElm = elm.GetElementsByTagName(TAG_TOP_PORTS)[0] as XmlElement;
                if( topPortsElm == null )
                    return false;
                if( !LoadPorts(topPortsElm, TAG_TOP_PORT, ref m_topPorts) )
                    return false;
            }

            if( 0 < elm.GetElementsByTagName(TAG_BOTTOM_PORTS).Count ) {
                XmlElement bottomPortsElm = elm.GetElementsByTagName(TAG_BOTTOM_PORTS)[0] as XmlElement;
                if( bottomPortsElm == null )
                    return false;
                if( !LoadPorts(bottomPortsElm, TAG_BOTTOM_PORT, ref m_bottomPorts) )
                    return false;
            }

            if( 0 < elm.GetElementsByTagName(TAG_RIGHT_PORTS).Count ) {
                XmlElement rightPortsElm = elm.GetElementsByTagName(TAG_RIGHT_PORTS)[0] as XmlElement;
                if( rightPortsElm == null )
                    return false;
                if( !LoadPorts(rightPortsElm, TAG_RIGHT_PORT, ref m_rightPorts) )
                    return false;
            }

            if( 0 < elm.GetElementsByTagName(TAG_LEFT_PORTS).Count ) {
                XmlElement leftPortsElm = elm.GetElementsByTagName(TAG_LEFT_PORTS)[0] as XmlElement;
                if( leftPortsElm == null )
                    return false;
                if( !LoadPorts(leftPortsElm, TAG_LEFT_PORT, ref m_leftPorts) )
                    return false;
            }

            if (0 < elm.GetElementsByTagName(TAG_EDITOR).Count) {
                XmlElement editorElm = elm.GetElementsByTagName(TAG_EDITOR)[0] as XmlElement;
                if( editorElm == null )
                    return false;
                if (!LoadEditor(editorElm))
                    return false;
            }

            // Every IF element anywhere under the device element adds its inner text, in document
            // order, including duplicates and empty strings.
            foreach (XmlNode ifNamNode in elm.GetElementsByTagName(TAG_IF)) {
                XmlElement ifNameElm = ifNamNode as XmlElement;
                if (ifNameElm != null) {
                    m_ifList.Add(ifNameElm.InnerText);
                }
            }


            }catch(Exception ex) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The group-level type applies to every port unless a port element overrides it in
        /// LoadPort. A non-numeric num or label_num_max throws instead of returning false, and
        /// ports added before that stay in the list.
        /// </summary>
        protected virtual bool LoadPorts(XmlElement elm, string portTagName, ref List<PortInfo> ports ) {

            string type = string.Empty;
            if( elm.HasAttribute(ATTR_KEY_TYPE) )
                type = elm.Attributes[ATTR_KEY_TYPE].Value;

            // With a num attribute, the group's own name, tooltip, label address and label maximum
            // act as templates for num generated ports numbered from 0. Individual port elements
            // in the group are then ignored, and a num of 0 or less adds none.
            if( elm.HasAttribute(ATTR_KEY_PORT_NUM) ) {
                int num = int.Parse(elm.Attributes[ATTR_KEY_PORT_NUM].Value);
                for( int i = 0; i < num; ++i ) {

                    string name = string.Empty;
                    string addr = string.Empty;
                    int maxNum = 0;
                    string tooltip = string.Empty;

                    if( elm.HasAttribute(ATTR_KEY_PORT_NAME) ) {
                        name = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
                        // Example: name "Ch {no+1}" with num 3 yields "Ch 1", "Ch 2" and "Ch 3"
                        // for ports 0, 1 and 2, while "Ch {no}" yields "Ch 0" to "Ch 2".
                        if (name.Contains(REPLACE_NO))
                            name = name.Replace(REPLACE_NO, i.ToString());
                        if (name.Contains(REPLACE_NO_PLUS_1))
                            name = name.Replace(REPLACE_NO_PLUS_1, (i+1).ToString());
                    }
                    if( elm.HasAttribute(ATTR_KEY_PORT_TOOLTIP) ) {
                        tooltip = elm.Attributes[ATTR_KEY_PORT_TOOLTIP].Value;
                        if( tooltip.Contains(REPLACE_NO) )
                            tooltip = tooltip.Replace(REPLACE_NO, i.ToString());
                        if( tooltip.Contains(REPLACE_NO_PLUS_1) )
                            tooltip = tooltip.Replace(REPLACE_NO_PLUS_1, (i + 1).ToString());
                    }
                    // The label address takes only {no}, so a {no+1} in it stays as written.
                    if( elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS) ) {
                        addr = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                        if( addr.Contains(REPLACE_NO) )
                            addr = addr.Replace(REPLACE_NO, i.ToString());
                    }
                    // The label maximum is parsed again for each port but is the same for all
                    // generated ports.
                    if( elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM) )
                        maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);

                    PortInfo port = new PortInfo(i, name, type);
                    if( port == null )
                        return false;
                    port.Space = 0;
                    port.LabelPrmAddress = addr;
                    port.LabelMaxNum = maxNum;
                    port.ToolTip = tooltip;

                    ports.Add(port);
                }
            }
            else {
                // Without num, ports come from individual port elements, each keeping its own no.
                // Elements that LoadPort rejects are skipped and loading continues.
                foreach( XmlNode portNode in elm.GetElementsByTagName(portTagName) ) {
                    XmlElement portElm = portNode as XmlElement;
                    if( portElm != null ) {
                        PortInfo port = null;
                        if( LoadPort(portElm, type, ref port) ) {
                            ports.Add(port);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads one explicit port and returns false only when the element is null or lacks a no
        /// attribute. Name, tooltip and label address are taken literally with no placeholder
        /// substitution.
        /// </summary>
        protected virtual bool LoadPort(XmlElement elm, string type, ref PortInfo port) {
            if( elm == null )
                return false;
            if( !elm.HasAttribute(ATTR_KEY_PORT_NO) )
                return false;
            int no = int.Parse(elm.Attributes[ATTR_KEY_PORT_NO].Value);
            string name = string.Empty;
            string addr = string.Empty;
            int maxNum = 0;
            string tooltip = string.Empty;
            
            if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
                name = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
            // The type parameter is a local copy, so a port-level override here does not change
            // the group type that later ports receive.
            if (elm.HasAttribute(ATTR_KEY_PORT_TYPE))
                type = elm.Attributes[ATTR_KEY_PORT_TYPE].Value;
            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                addr = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
            if (elm.HasAttribute(ATTR_KEY_PORT_TOOLTIP))
                tooltip = elm.Attributes[ATTR_KEY_PORT_TOOLTIP].Value;

            port = new PortInfo(no, name, type);
            if( port == null )
                return false;
            port.Space = 0;
            port.LabelPrmAddress = addr;
            port.LabelMaxNum = maxNum;
            port.ToolTip = tooltip;

            return true;
        }
        /// <summary>
        /// Every child is optional and stays empty when absent, so an EditorInfo is created even
        /// for an empty Editor element, and each call replaces any earlier m_editorInfo. Exceptions
        /// are turned into false.
        /// </summary>
        public virtual bool LoadEditor(XmlElement elm) {
            try {
                string path = string.Empty;
                string id = string.Empty;
                string type = string.Empty;
                string msg = string.Empty;
                string msgType = string.Empty;

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_PATH).Count) {
                    XmlElement pathElm = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as XmlElement;
                    if (pathElm == null)
                        return false;
                    path = pathElm.InnerText;
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_ID).Count) {
                    XmlElement idElm = elm.GetElementsByTagName(TAG_EDITOR_ID)[0] as XmlElement;
                    if (idElm == null)
                        return false;
                    id = idElm.InnerText;
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_TYPE).Count) {
                    XmlElement typeElm = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as XmlElement;
                    if (typeElm == null)
                        return false;
                    type = typeElm.InnerText;
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG).Count) {
                    XmlElement msgElm = elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG)[0] as XmlElement;
                    if (msgElm == null)
                        return false;
                    // The open message keeps an optional type attribute alongside its inner text.
                    if( msgElm.HasAttribute(ATTR_KEY_TYPE) )
                        msgType = msgElm.Attributes[ATTR_KEY_TYPE].Value;
                    msg = msgElm.InnerText;
                }

                m_editorInfo = new EditorInfo(path, id, type, msg, msgType);
                if (m_editorInfo == null)
                    return false;

            } catch(Exception ex) {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Holds the editor settings read by LoadEditor; only Path, Auto and Hint can change after
    /// construction.
    /// </summary>
    class EditorInfo {
        public string Path { get { return m_path; } set { m_path = value; } }
        public string EditorID { get { return m_editorId; } }
        public string EditorType { get { return m_editorType; } }
        public string OpenMessageKey { get { return m_editorMessage; } }
        public string OpenMessageType { get { return m_editorMessageType; } }

        public string Auto { get { return m_auto; } set { m_auto = value; } }
        public string Hint { get { return m_hint; } set { m_hint = value; } }

        private string m_path = string.Empty;
        private string m_editorId = string.Empty;
        private string m_editorType = string.Empty;
        private string m_editorMessage = string.Empty;
        private string m_editorMessageType = string.Empty;
        private string m_auto = string.Empty;
        private string m_hint = string.Empty;

        public EditorInfo(string path, string editorId, string editorType, string editorMessage, string editorMessageType) {
            m_path = path;
            m_editorId = editorId;
            m_editorType = editorType;
            m_editorMessage = editorMessage;
            m_editorMessageType = editorMessageType;
        }
        /// <summary>
        /// Copies all seven fields, including Auto and Hint, which the other constructor leaves
        /// empty.
        /// </summary>
        public EditorInfo(EditorInfo info) {
            m_path = info.m_path;
            m_editorId = info.m_editorId;
            m_editorType = info.m_editorType;
            m_editorMessage = info.m_editorMessage;
            m_editorMessageType = info.m_editorMessageType;
            m_auto = info.m_auto;
            m_hint = info.m_hint;
        }
    }
}
