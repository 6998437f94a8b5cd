/*
 * Reads one component type from an XML element into an object whose names, port lists, parameter
 * blocks and editor, details, initialize and window data are then read back through getters. Each
 * constructor first sets the grid sizes m_numX and m_numY and then calls LoadComponentType, which
 * reads the name attributes and passes each known sub-element to its own loader. The two sizes
 * expand placeholders such as {x_num}, {x+1} or {LR} in names, port definitions, the editor path
 * and hint, and the capacity, and they are passed on to each parameter block. Ports go from
 * LoadLayerPorts to LoadFixedPorts or LoadDynamicPorts, then to LoadPorts, which either expands
 * counts and grids itself or reads explicit port elements through LoadPort. The results are kept
 * in four dictionaries keyed by the layer type, with fixed ports numbered first so that the
 * dynamic ports of the same side continue after them.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Designer.Database
{
    /// <summary>
    /// コンポーネントの基本情報を保持し、Menectrierを構成する要素の情報クラスの基底クラス
    /// </summary>
    class ComponentTypeInfo
    {
        // 共通
        private string m_cptTypeName = string.Empty;
        /// <summary>
        /// Filled from the inner text of the first Name descendant, after {x_num}, {y_num} and
        /// {xy_num} substitution, and stays empty when the element has no Name descendant.
        /// </summary>
        private string m_cptName = string.Empty;
        private string m_cptForm = string.Empty;
        private string m_cptLabel = string.Empty;
        private string m_cptCard = string.Empty;
        /// <summary>
        /// Both sizes start at 1, so a type built with the single-argument constructor expands
        /// {x_num} to "1" and gives one port per child name in a {x_num}x{y_num} grid.
        /// </summary>
        private int m_numX = 1;
        private int m_numY = 1;
        private List<string> m_options = new List<string>();

        // LayerPorts
        private Dictionary<string, List<PortInfo>> m_rightPorts = new Dictionary<string, List<PortInfo>>();
        /// <summary>
        /// All four port maps are keyed by the type attribute of a LayerPorts element, and several
        /// LayerPorts elements with the same type append to one list instead of replacing it.
        /// </summary>
        private Dictionary<string, List<PortInfo>> m_leftPorts = new Dictionary<string, List<PortInfo>>();
        /// <summary>
        /// The dynamic maps hold ports whose numbers LoadDynamicPorts sets to continue directly
        /// after the fixed ports of the same side and type.
        /// </summary>
        private Dictionary<string, List<PortInfo>> m_dynamicRightPorts = new Dictionary<string, List<PortInfo>>();
        private Dictionary<string, List<PortInfo>> m_dynamicLeftPorts = new Dictionary<string, List<PortInfo>>();

        // Prameters
        private List<ParametersInfo> m_parameters = new List<ParametersInfo>();

        // Editor
        private EditorInfo m_editorInfo;

        // Do Application
        private ComponentDitailsInfo m_ditailsInfo;

        // Initialize
        private ComponentInitializeInfo m_initializeInfo;

        // Window
        private WindowInfo m_windowInfo;

        //-----------------------------------------------------//
        // 固有strings

        // ReplaceStr({x},{y}) ⇒ 0 to n
        public const string REPLACE_X_INDEX = "{x}";
        /// <summary>
        /// These index tokens are replaced only inside label_address values. In the plain count
        /// branch only one of them is replaced, {x} before {y}, while the grid branches replace
        /// both with the current x and y.
        /// </summary>
        public const string REPLACE_Y_INDEX = "{y}";

        // ReplaceStr({x+1},{y+1}) ⇒ 1 to n+1
        public const string REPLACE_X_PLUS_1 = "{x+1}";
        /// <summary>
        /// In display names the number is zero-padded to the digit count of the port count. For
        /// example, with 12 ports, index 2 becomes "03", while the internal name gets the unpadded
        /// "3".
        /// </summary>
        public const string REPLACE_Y_PLUS_1 = "{y+1}";

        // ReplaceStr({x+offset},{y+offset}) ⇒ n+offset
        public const string REPLACE_X_PLUS_OFFSET = "{x+offset}";
        /// <summary>
        /// These tokens are replaced only when the same element also carries x_offset or y_offset;
        /// otherwise the token stays in the name as written.
        /// </summary>
        public const string REPLACE_Y_PLUS_OFFSET = "{y+offset}";

        // ReplaceStr({x:alphabet},{y:alphabet}) ⇒ A to Z
        public const string REPLACE_X_ALPHABET = "{x:alphabet}";
        /// <summary>
        /// Both alphabet forms pass the zero-based index to ChannelNameParser.ToAlphabet, and the
        /// lower form lowercases the result. The Contains checks cannot confuse the two forms,
        /// because the lower form has "_lower" before its closing brace.
        /// </summary>
        public const string REPLACE_Y_ALPHABET = "{y:alphabet}";
        public const string REPLACE_X_ALPHABET_LOWER = "{x:alphabet_lower}";
        public const string REPLACE_Y_ALPHABET_LOWER = "{y:alphabet_lower}";

        // Replace parameter preset value
        public const string REPLACE_X_NUM = "{x_num}";
        /// <summary>
        /// These tokens are replaced with the grid sizes in the type name, form, label, Name text
        /// and the num attribute, and {xy_num} is their product; for example, numX 4 and numY 2
        /// give "8".
        /// </summary>
        public const string REPLACE_Y_NUM = "{y_num}";
        public const string REPLACE_XY_NUM = "{xy_num}";
        /// <summary>
        /// Compared against the whole Capacity text, not searched for inside it, so it must be the
        /// element's entire content to take effect.
        /// </summary>
        public const string REPLACE_CAL = "{cal}";
        /// <summary>
        /// Replaced only in the stereo branch of LoadPorts, with 0 for the first port of each pair
        /// and 1 for the second.
        /// </summary>
        public const string REPLACE_LR = "{LR}";
        /// <summary>
        /// Replaced in dup_port and dup_flow templates with the port's No at the moment of
        /// substitution.
        /// </summary>
        public const string REPLACE_PORT_NO = "{port_no}";
        /// <summary>
        /// Matched with Contains, so any option value that includes this word doubles the port
        /// count and switches on L/R naming.
        /// </summary>
        private const string OPTION_STEREO = "stereo";

        // auto
        private const string EDITOR_AUTO_TYPE_SEAMLESS = "seamless";
        /// <summary>
        /// These are compared for exact equality with the EditorAuto text in LoadEditor, and each
        /// one chooses which grid size is written into the editor hint.
        /// </summary>
        private const string EDITOR_AUTO_TYPE_SEAMLESS_Y = "seamless-y";
        private const string EDITOR_AUTO_TYPE_SEAMLESS_XY = "seamless-xy";

        /// <summary>
        /// The type name, form and label hold their values after {x_num}, {y_num} and {xy_num}
        /// substitution, while CardName holds the card attribute exactly as written.
        /// </summary>
        public string ComponentTypeName => m_cptTypeName;
        public string ComponentAddName => m_cptName;
        public string ComponentFormName => m_cptForm;
        public string ComponentDefaultLabel => m_cptLabel;
        public string CardName => m_cptCard;

        // Ports

        public List<PortInfo> GetRightPorts(string type)
        {
            // Returns the stored list itself, so changes the caller makes to it change this
            // object. An unknown type gets a new empty list that is not stored.
            if (!m_rightPorts.ContainsKey(type)) { return new List<PortInfo>(); }
            return m_rightPorts[type];
        }

        /// <summary>
        /// Builds a new list that joins every type's ports in the dictionary's enumeration order.
        /// The PortInfo objects in it are the same instances held in the map.
        /// </summary>
        public List<PortInfo> GetRightPorts()
        {
            var ports = new List<PortInfo>();
            foreach (var kv in m_rightPorts)
            {
                ports.AddRange(kv.Value);
            }
            return ports;
        }

        /// <summary>
        /// Works like the typed right-port lookup: the stored list for a known type, or a new
        /// unstored empty list for an unknown one.
        /// </summary>
        public List<PortInfo> GetLeftPorts(string type)
        {
            if (!m_leftPorts.ContainsKey(type)) { return new List<PortInfo>(); }
            return m_leftPorts[type];
        }

        /// <summary>
        /// Joins the left ports of all types into a fresh list; changes to the list itself do not
        /// affect the map, but changes to its PortInfo objects do.
        /// </summary>
        public List<PortInfo> GetLeftPorts()
        {
            var ports = new List<PortInfo>();
            foreach (var kv in m_leftPorts)
            {
                ports.AddRange(kv.Value);
            }
            return ports;
        }

        /// <summary>
        /// The ports in this list carry the consecutive numbers that LoadDynamicPorts gave them,
        /// starting after the fixed right ports of the same type.
        /// </summary>
        public List<PortInfo> GetDynamicRightPorts(string type)
        {
            if (!m_dynamicRightPorts.ContainsKey(type)) { return new List<PortInfo>(); }
            return m_dynamicRightPorts[type];
        }

        /// <summary>
        /// Joins the dynamic right ports of every type into a new list, so ports of different types
        /// can share a No value in the result.
        /// </summary>
        public List<PortInfo> GetDynamicRightPorts()
        {
            var ports = new List<PortInfo>();
            foreach (var kv in m_dynamicRightPorts)
            {
                ports.AddRange(kv.Value);
            }
            return ports;
        }

        /// <summary>
        /// The stored list is returned directly when the type exists, so callers share it with this
        /// object.
        /// </summary>
        public List<PortInfo> GetDynamicLeftPorts(string type)
        {
            if (!m_dynamicLeftPorts.ContainsKey(type)) { return new List<PortInfo>(); }
            return m_dynamicLeftPorts[type];
        }

        /// <summary>
        /// Joins the dynamic left ports of every type in the map's enumeration order.
        /// </summary>
        public List<PortInfo> GetDynamicLeftPorts()
        {
            var ports = new List<PortInfo>();
            foreach (var kv in m_dynamicLeftPorts)
            {
                ports.AddRange(kv.Value);
            }
            return ports;
        }

        /// <summary>
        /// One entry per Parameters element, in document order, and the live list is handed out.
        /// </summary>
        public List<ParametersInfo> Parameters => m_parameters;

        /// <summary>
        /// The editor, window, details and initialize objects stay null when the matching element
        /// is absent, because only their loaders assign them.
        /// </summary>
        public EditorInfo Editor => m_editorInfo;

        public WindowInfo Window => m_windowInfo;

        public ComponentDitailsInfo Ditails => m_ditailsInfo;

        public ComponentInitializeInfo InitializeInfo => m_initializeInfo;

        //-----------------------------------------------------//
        // 定数XMLキー:ATTRIBUTE

        // 名称（共通）
        public const string ATTR_KEY_NAME = "name";
        /// <summary>
        /// Both the name and the form attribute are required; LoadComponentType returns false
        /// before reading anything else if either is missing.
        /// </summary>
        private const string ATTR_KEY_FORM = "form";
        private const string ATTR_KEY_LABEL = "label";
        public const string ATTR_KEY_CARD = "card";
        /// <summary>
        /// The same "type" key is read as the LayerPorts type, a single port's type override, the
        /// Window type and the OpenMessage type.
        /// </summary>
        private const string ATTR_KEY_TYPE = "type";

        // Decisions
        public const string ATTR_KEY_MIN_X = "x_min";
        public const string ATTR_KEY_MAX_X = "x_max";
        public const string ATTR_KEY_MIN_Y = "y_min";
        public const string ATTR_KEY_MAX_Y = "y_max";

        // LayerPorts
        private const string ATTR_KEY_LAYER_TYPE = "type";

        // Port
        private const string ATTR_KEY_PORT_NUM = "num";
        /// <summary>
        /// Required on every explicit port element; LoadPort rejects a port without it, and
        /// LoadPorts then skips that port. Its value is relative and has the group offset added.
        /// </summary>
        private const string ATTR_KEY_PORT_NO = "no";
        private const string ATTR_KEY_PORT_NAME = ATTR_KEY_NAME;
        private const string ATTR_KEY_PORT_TYPE = ATTR_KEY_TYPE;
        /// <summary>
        /// The value may contain {x}, {y} and, in stereo groups, {LR}, which are replaced per port.
        /// </summary>
        private const string ATTR_KEY_PORT_LABEL_ADDRESS = "label_address";
        private const string ATTR_KEY_PORT_LABEL_MAX_NUM = "label_num_max";
        /// <summary>
        /// These are templates in which {port_no} is replaced with each port's final or provisional
        /// No.
        /// </summary>
        private const string ATTR_KEY_PORT_DUPLICATE_PORT = "dup_port";
        private const string ATTR_KEY_PORT_DUPLICATE_FLOW = "dup_flow";
        /// <summary>
        /// Set on a port group, it goes only to the group's first port; on an explicit port element
        /// it applies to that port alone.
        /// </summary>
        private const string ATTR_KEY_PORT_SPACE = "space";
        /// <summary>
        /// Read into CptComIndex, which is -1 when the attribute is absent.
        /// </summary>
        private const string ATTR_KEY_PORT_CPT_COM_INDEX = "com";
        private const string ATTR_KEY_PORT_OPTION = "option";

        // Parameter
        private const string ATTR_KEY_PRM_NAME = ATTR_KEY_NAME;
        /// <summary>
        /// Required for each Parameters block and for each Initialize Parameter entry.
        /// </summary>
        private const string ATTR_KEY_PRM_ADDR = "addr";
        private const string ATTR_KEY_PRM_VAL = "value";
        private const string ATTR_KEY_PRM_XNUM = "x_num";
        private const string ATTR_KEY_PRM_YNUM = "y_num";
        private const string ATTR_KEY_PRM_XOFFSET = "x_offset";
        private const string ATTR_KEY_PRM_YOFFSET = "y_offset";
        private const string ATTR_KEY_PRM_OPTION = ATTR_KEY_PORT_OPTION;
        /// <summary>
        /// Parsed as hexadecimal, so "1F" becomes 31 and any non-hex text makes parameter creation
        /// fail.
        /// </summary>
        private const string ATTR_KEY_PRM_ASSIGN_FLAGS = "assign_flags";
        private const string ATTR_KEY_PRM_PARAM_VISIBLE = "param_visible";
        private const string ATTR_KEY_PRM_PORT_VISIBLE = "port_visible";
        private const string ATTR_KEY_PRM_SAME_VISIBLE = "same_visible";

        // Name要素
        private const string TAG_NAME = "Name";

        // Editor要素
        private const string TAG_EDITOR = "Editor";
        private const string TAG_EDITOR_PATH = "EditorPath";
        private const string TAG_EDITOR_ID = "EditorID";
        private const string TAG_EDITOR_TYPE = "EditorType";
        private const string TAG_EDITOR_OPEN_MSG = "OpenMessage";
        private const string TAG_EDITOR_AUTO = "EditorAuto";

        // Do application
        private const string TAG_DITAILS = "Ditails";
        private const string TAG_DITAILS_FIXED_ID = "FixedID";
        private const string TAG_DITAILS_NUM_LIMIT = "NumLimit";
        private const string TAG_DITAILS_CAPACITY = "Capacity";

        // Initialize
        private const string TAG_INITIALIZE = "Initialize";
        /// <summary>
        /// "Parameter" differs from the "Parameters" tag, so the descendant search inside
        /// Initialize does not pick up parameter blocks and the other way round.
        /// </summary>
        private const string TAG_INITIALIZE_PRM = "Parameter";

        // Window
        private const string TAG_WINDOW = "Window";

        // LayerPorts要素
        private const string TAG_LAYER_PORTS = "LayerPorts";
        /// <summary>
        /// Group tags and child tags are different names, and "LeftPorts" differs from
        /// "DynamicLeftPorts", so each descendant search in LoadLayerPorts finds only its own kind.
        /// </summary>
        private const string TAG_RIGHT_PORTS = "RightPorts";
        private const string TAG_RIGHT_PORT = "RightPort";
        private const string TAG_LEFT_PORTS = "LeftPorts";
        private const string TAG_LEFT_PORT = "LeftPort";
        private const string TAG_DYNAMIC_RIGHT_PORTS = "DynamicRightPorts";
        private const string TAG_DYNAMIC_RIGHT_PORT = "DynamicRightPort";
        private const string TAG_DYNAMIC_LEFT_PORTS = "DynamicLeftPorts";
        private const string TAG_DYNAMIC_LEFT_PORT = "DynamicLeftPort";

        // Parameters要素
        private const string TAG_PARAMETERS = "Parameters";

        // UI disabled要素
        public const string TAG_DISABLED = "Disabled";
        public const string TAG_DISABLED_X = "DisabledX";
        public const string TAG_DISABLED_Y = "DisabledY";

        //------------------------------------------------
        // Constructor

        public ComponentTypeInfo(System.Xml.XmlElement elm)
        {
            // The bool result of the load is not kept, so an object whose load failed still exists
            // with whatever fields were set before the failure. Because the call is virtual, a
            // subclass override runs here, before that subclass's constructor body.
            LoadComponentType(elm);
        }
        /// <summary>
        /// Only one size is set and the other stays 1; for example, num 8 with isX false gives numX
        /// 1 and numY 8.
        /// </summary>
        public ComponentTypeInfo(System.Xml.XmlElement elm, int num, bool isX)
        {
            if (isX) { m_numX = num; } else { m_numY = num; }
            LoadComponentType(elm);
        }
        /// <summary>
        /// Both sizes are set before loading, because every placeholder expansion during the load
        /// reads them.
        /// </summary>
        public ComponentTypeInfo(System.Xml.XmlElement elm, int numX, int numY)
        {
            m_numX = numX;
            m_numY = numY;
            LoadComponentType(elm);
        }

        //------------------------------------------------
        // Load

        /// <summary>
        /// 部品情報 Xml要素を読み込む
        /// </summary>
        /// <param name="elm">部品情報の XmlElement</param>
        /// <returns>import結果</returns>
        public virtual bool LoadComponentType(System.Xml.XmlElement elm)
        {
            // Any exception thrown here or in the nested loaders, such as int.Parse or Convert
            // failing on bad attribute text, ends the load with false. Fields already assigned
            // keep their values.
            try
            {
                // 共通属性(ATTRIBUTE)読み込み
                if (!elm.HasAttribute(ATTR_KEY_NAME) ||
                    !elm.HasAttribute(ATTR_KEY_FORM))
                {
                    return false;
                }
                m_cptTypeName = elm.Attributes[ATTR_KEY_NAME].Value;
                // The three tokens are replaced in the order x, y, then product; for example,
                // "IN{x_num}" with numX 16 becomes "IN16".
                if (m_cptTypeName.Contains(REPLACE_X_NUM)) { m_cptTypeName = m_cptTypeName.Replace(REPLACE_X_NUM, m_numX.ToString()); }
                if (m_cptTypeName.Contains(REPLACE_Y_NUM)) { m_cptTypeName = m_cptTypeName.Replace(REPLACE_Y_NUM, m_numY.ToString()); }
                if (m_cptTypeName.Contains(REPLACE_XY_NUM)) { m_cptTypeName = m_cptTypeName.Replace(REPLACE_XY_NUM, (m_numX * m_numY).ToString()); }
                m_cptForm = elm.Attributes[ATTR_KEY_FORM].Value;
                if (m_cptForm.Contains(REPLACE_X_NUM)) { m_cptForm = m_cptForm.Replace(REPLACE_X_NUM, m_numX.ToString()); }
                if (m_cptForm.Contains(REPLACE_Y_NUM)) { m_cptForm = m_cptForm.Replace(REPLACE_Y_NUM, m_numY.ToString()); }
                if (m_cptForm.Contains(REPLACE_XY_NUM)) { m_cptForm = m_cptForm.Replace(REPLACE_XY_NUM, (m_numX * m_numY).ToString()); }
                if (elm.HasAttribute(ATTR_KEY_LABEL))
                {
                    m_cptLabel = elm.Attributes[ATTR_KEY_LABEL].Value;
                    if (m_cptLabel.Contains(REPLACE_X_NUM)) { m_cptLabel = m_cptLabel.Replace(REPLACE_X_NUM, m_numX.ToString()); }
                    if (m_cptLabel.Contains(REPLACE_Y_NUM)) { m_cptLabel = m_cptLabel.Replace(REPLACE_Y_NUM, m_numY.ToString()); }
                    if (m_cptLabel.Contains(REPLACE_XY_NUM)) { m_cptLabel = m_cptLabel.Replace(REPLACE_XY_NUM, (m_numX * m_numY).ToString()); }
                }
                if (elm.HasAttribute(ATTR_KEY_CARD))
                {
                    // The card value is stored as written, with no placeholder substitution.
                    m_cptCard = elm.Attributes[ATTR_KEY_CARD].Value;
                }

                // 配置名称（サブ要素の値）読み込み
                if (0 < elm.GetElementsByTagName(TAG_NAME).Count)
                {
                    // GetElementsByTagName searches all descendants, so the first Name element at
                    // any depth under the component supplies the name.
                    var nameElm = elm.GetElementsByTagName(TAG_NAME)[0] as System.Xml.XmlElement;
                    if (nameElm == null) { return false; }
                    m_cptName = nameElm.InnerText;
                    if (m_cptName.Contains(REPLACE_X_NUM)) { m_cptName = m_cptName.Replace(REPLACE_X_NUM, m_numX.ToString()); }
                    if (m_cptName.Contains(REPLACE_Y_NUM)) { m_cptName = m_cptName.Replace(REPLACE_Y_NUM, m_numY.ToString()); }
                    if (m_cptName.Contains(REPLACE_XY_NUM)) { m_cptName = m_cptName.Replace(REPLACE_XY_NUM, (m_numX * m_numY).ToString()); }
                }

                // LayerPorts 読み込み
                if (0 < elm.GetElementsByTagName(TAG_LAYER_PORTS).Count)
                {
                    // Each LayerPorts descendant is loaded in document order, and the first
                    // failure stops the load with false while ports already added stay in the
                    // maps.
                    foreach (var portsElm in elm.GetElementsByTagName(TAG_LAYER_PORTS))
                    {
                        var ports = portsElm as System.Xml.XmlElement;
                        if (ports == null) { continue; }
                        if (!LoadLayerPorts(ports))
                        {
                            return false;
                        }
                    }
                }

                // Parameters 読み込み
                if (0 < elm.GetElementsByTagName(TAG_PARAMETERS).Count)
                {
                    // Every Parameters descendant adds one block, and a block that cannot be built
                    // fails the whole component.
                    foreach (var prmsElm in elm.GetElementsByTagName(TAG_PARAMETERS))
                    {
                        var prms = prmsElm as System.Xml.XmlElement;
                        if (prms == null) { continue; }
                        if (!LoadParameters(prms))
                        {
                            return false;
                        }
                    }
                }

                // Editor 読み込み
                if (0 < elm.GetElementsByTagName(TAG_EDITOR).Count)
                {
                    // Only the first Editor descendant is read; any later Editor elements are
                    // ignored.
                    var edtElm = elm.GetElementsByTagName(TAG_EDITOR)[0] as System.Xml.XmlElement;
                    if (edtElm != null)
                    {
                        if (!LoadEditor(edtElm))
                        {
                            return false;
                        }
                    }
                }

                // Ditails 読み込み
                if (0 < elm.GetElementsByTagName(TAG_DITAILS).Count)
                {
                    // Only the first Ditails descendant is read, and it replaces any details
                    // object set earlier.
                    var dittsElm = elm.GetElementsByTagName(TAG_DITAILS)[0] as System.Xml.XmlElement;
                    if (dittsElm != null)
                    {
                        if (!LoadDitails(dittsElm))
                        {
                            return false;
                        }
                    }
                }

                // Initialize 読み込み
                if (0 < elm.GetElementsByTagName(TAG_INITIALIZE).Count)
                {
                    // Only the first Initialize descendant is read, so additional Initialize
                    // elements contribute nothing.
                    var initializeElm = elm.GetElementsByTagName(TAG_INITIALIZE)[0] as System.Xml.XmlElement;
                    if (initializeElm != null)
                    {
                        if (!LoadInitialize(initializeElm))
                        {
                            return false;
                        }
                    }
                }

                // Window 読み込み
                if (0 < elm.GetElementsByTagName(TAG_WINDOW).Count)
                {
                    // Only the first Window descendant is read, and a missing type attribute on it
                    // fails the whole component.
                    var edtElm = elm.GetElementsByTagName(TAG_WINDOW)[0] as System.Xml.XmlElement;
                    if (edtElm != null)
                    {
                        if (!LoadWindow(edtElm))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            // Reached only when every present section loaded; absent sections leave their fields
            // at defaults and still count as success.
            return true;
        }

        /// <summary>
        /// LayerPorts Xml要素を読み込む
        /// </summary>
        /// <param name="elm">LayerPortsのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadLayerPorts(System.Xml.XmlElement elm)
        {
            // The type attribute is required, and its value becomes the dictionary key for every
            // port in this LayerPorts element.
            string type = string.Empty;
            if (!elm.HasAttribute(ATTR_KEY_LAYER_TYPE))
            {
                return false;
            }
            type = elm.Attributes[ATTR_KEY_LAYER_TYPE].Value;

            // Get
            int leftNo = 0;
            int rightNo = 0;
            // Fixed ports must be loaded before dynamic ones, because leftNo and rightNo, the next
            // free numbers after the fixed ports, are the start numbers for the dynamic ports. For
            // example, fixed left ports 0 to 3 give leftNo 4.
            if (0 < elm.GetElementsByTagName(TAG_LEFT_PORTS).Count)
            {
                // Each side starts its own counter at 0, so left and right numbering are
                // independent of each other.
                int offsetNo = 0;
                if (!LoadFixedPorts(elm, type, TAG_LEFT_PORTS, TAG_LEFT_PORT, ref offsetNo, ref m_leftPorts))
                {
                    return false;
                }
                leftNo = offsetNo;
            }
            if (0 < elm.GetElementsByTagName(TAG_RIGHT_PORTS).Count)
            {
                int offsetNo = 0;
                if (!LoadFixedPorts(elm, type, TAG_RIGHT_PORTS, TAG_RIGHT_PORT, ref offsetNo, ref m_rightPorts))
                {
                    return false;
                }
                rightNo = offsetNo;
            }
            // Without fixed ports on this side, leftNo stays 0 and the dynamic ports are numbered
            // from 0.
            if (0 < elm.GetElementsByTagName(TAG_DYNAMIC_LEFT_PORTS).Count)
            {
                if (!LoadDynamicPorts(elm, type, TAG_DYNAMIC_LEFT_PORTS, TAG_DYNAMIC_LEFT_PORT, leftNo, ref m_dynamicLeftPorts))
                {
                    return false;
                }
            }
            if (0 < elm.GetElementsByTagName(TAG_DYNAMIC_RIGHT_PORTS).Count)
            {
                if (!LoadDynamicPorts(elm, type, TAG_DYNAMIC_RIGHT_PORTS, TAG_DYNAMIC_RIGHT_PORT, rightNo, ref m_dynamicRightPorts))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Port Xml要素を読み込む
        /// </summary>
        /// <param name="elm">Ports のXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadPorts(System.Xml.XmlElement elm, string type, string portTagName, int offsetNo, ref List<PortInfo> ports)
        {
            // Space
            int space = 0;
            // TryParse leaves space at 0 when the text is not an integer, so a bad value silently
            // means no spacing.
            if (elm.HasAttribute(ATTR_KEY_PORT_SPACE))
            {
                int.TryParse(elm.Attributes[ATTR_KEY_PORT_SPACE].Value, out space);
            }

            // 展開
            if (elm.HasAttribute(ATTR_KEY_PORT_NUM))
            {
                // The num attribute is either an integer literal or exactly one of the tokens
                // below. The comparisons use equality, so text around a token, such as
                // "{x_num}+1", makes the method return false.
                int num = 0;
                if (!int.TryParse(elm.Attributes[ATTR_KEY_PORT_NUM].Value, out num))
                {
                    string numStr = elm.Attributes[ATTR_KEY_PORT_NUM].Value;
                    // The token is replaced with the current size and the result parsed; for
                    // example, "{x_num}" with numX 8 gives 8.
                    if (numStr == REPLACE_X_NUM)
                    {
                        if (!int.TryParse(numStr.Replace(REPLACE_X_NUM, m_numX.ToString()), out num))
                        {
                            return false;
                        }
                    }
                    else if (numStr == REPLACE_Y_NUM)
                    {
                        if (!int.TryParse(numStr.Replace(REPLACE_Y_NUM, m_numY.ToString()), out num))
                        {
                            return false;
                        }
                    }
                    else if (numStr == REPLACE_XY_NUM)
                    {
                        if (!int.TryParse(numStr.Replace(REPLACE_XY_NUM, (m_numX * m_numY).ToString()), out num))
                        {
                            return false;
                        }
                    }
                    else if (numStr == REPLACE_X_NUM + "x" + REPLACE_Y_NUM)
                    {
                        num = -1;
                    }
                    else if (numStr == REPLACE_Y_NUM + "x" + REPLACE_X_NUM)
                    {
                        num = -2;
                    }
                    else
                    {
                        return false;
                    }
                }

                // A positive count expands one element into that many ports. A count of 0, or a
                // negative value other than -1 or -2, adds no ports and still returns true.
                if (0 < num)
                {
                    bool isOption = false;
                    // Stereo doubles the count, so num 3 produces 6 ports forming three L/R pairs.
                    if (elm.HasAttribute(ATTR_KEY_PORT_OPTION) && elm.Attributes[ATTR_KEY_PORT_OPTION].Value.Contains(OPTION_STEREO))
                    {
                        num *= 2;
                        isOption = true;
                    }
                    // For each index, GetPortName gets i as both x and y and the doubled count as
                    // both sizes, so {x+1} and {y+1} both become i+1, padded to the digits of the
                    // count.
                    for (int i = 0; i < num; i++)
                    {
                        string portName = string.Empty;
                        string interName = string.Empty;
                        string portAddress = string.Empty;
                        int maxNum = 0;
                        string duplicatePort = string.Empty;
                        string duplicateFlow = string.Empty;
                        if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
                        {
                            portName = GetPortName(elm, i, i, num, num, true);
                            interName = GetPortName(elm, i, i, num, num, false);
                        }
                        if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                        {
                            // int.Parse throws on non-numeric text, and the exception reaches the
                            // try block in LoadComponentType, which then returns false.
                            maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
                        }
                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
                        {
                            duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
                        }
                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
                        {
                            duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
                        }

                        // In stereo mode the display name is always replaced, whether or not a
                        // name attribute exists. Index 0 gives "1L", 1 gives "1R", 2 gives "2L".
                        // The internal name keeps the GetPortName result over the doubled index,
                        // so with "{x+1}" it runs "1" to "4" for two pairs.
                        if (isOption)
                        {
                            int optIdx = i + 1;
                            string lr = (optIdx % 2 != 0) ? "L" : "R";
                            int idx = i / 2;
                            portName = (idx + 1).ToString() + lr;
                            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                            {
                                portAddress = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                // {x} is checked first, so when both index tokens are present only
                                // {x} is replaced, here with the pair index rather than the port
                                // index.
                                if (portAddress.Contains(REPLACE_X_INDEX))
                                {
                                    portAddress = portAddress.Replace(REPLACE_X_INDEX, idx.ToString());
                                }
                                else if (portAddress.Contains(REPLACE_Y_INDEX))
                                {
                                    portAddress = portAddress.Replace(REPLACE_Y_INDEX, idx.ToString());
                                }

                                // Odd positions, counting from one, are left channels and get 0;
                                // even positions get 1. For example, i 3 gives optIdx 4, which is
                                // "R" and 1.
                                if (portAddress.Contains(REPLACE_LR))
                                {
                                    int n = (optIdx % 2 != 0) ? 0 : 1;
                                    portAddress = portAddress.Replace(REPLACE_LR, n.ToString());
                                }
                            }
                        }
                        else
                        {
                            // Without stereo, the plain port index replaces one index token, {x}
                            // taking precedence over {y}.
                            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                            {
                                portAddress = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                if (portAddress.Contains(REPLACE_X_INDEX))
                                {
                                    portAddress = portAddress.Replace(REPLACE_X_INDEX, (i).ToString());
                                }
                                else if (portAddress.Contains(REPLACE_Y_INDEX))
                                {
                                    portAddress = portAddress.Replace(REPLACE_Y_INDEX, (i).ToString());
                                }
                            }
                        }

                        // The number is the index plus the group offset, so index 2 in a group
                        // starting at 4 becomes No 6.
                        var portInfo = new PortInfo(i + offsetNo, portName, type);
                        if (portInfo == null) { return false; }
                        if (interName != string.Empty)
                        {
                            portInfo.InternalName = interName;
                        }
                        // Only the group's first port carries the spacing; all later ports are
                        // explicitly set to 0.
                        if (0 < space && i == 0)
                        {
                            portInfo.Space = space;
                        }
                        else
                        {
                            portInfo.Space = 0;
                        }
                        portInfo.LabelPrmAddress = portAddress;
                        portInfo.LabelMaxNum = maxNum;
                        // {port_no} takes the port's number at this point; for example, offset 4
                        // and index 1 give No 5, so "P{port_no}" becomes "P5".
                        if (duplicatePort != string.Empty) { portInfo.DuplicatePort = duplicatePort.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                        if (duplicateFlow != string.Empty) { portInfo.DuplicateFlow = duplicateFlow.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                        ports.Add(portInfo);
                    }
                }
                else if (num == -1)
                {
                    // Grid layout with x outer: port numbering and names walk every x, and within
                    // each x every child definition.
                    int xNum = m_numX;
                    int yNum = m_numY;
                    var chldElms = elm.GetElementsByTagName(portTagName);
                    // With child port elements, each x produces every child's ports in document
                    // order, and each child supplies its own name, address and label limit.
                    if (0 < chldElms.Count)
                    {
                        int i = 0;
                        for (int x = 0; x < xNum; x++)
                        {
                            foreach (var elmChld in chldElms)
                            {
                                var chld = elmChld as System.Xml.XmlElement;
                                if (chld != null)
                                {
                                    // A child whose name has no y token is cut down to one port
                                    // per x, while a child with a y token gets numY ports. For
                                    // example, numX 2 and numY 3 with one child of each kind give
                                    // 4 ports per x, 8 in total.
                                    int yNumChld = yNum;
                                    GetPortCountY(chld, ref yNumChld);
                                    for (int y = 0; y < yNumChld; y++)
                                    {
                                        string portName = string.Empty;
                                        string interName = string.Empty;
                                        string portAddress = string.Empty;
                                        int maxNum = 0;
                                        string duplicatePort = string.Empty;
                                        string duplicateFlow = string.Empty;
                                        if (chld.HasAttribute(ATTR_KEY_PORT_NAME))
                                        {
                                            portName = GetPortName(chld, x, y, xNum, yNumChld, true);
                                            interName = GetPortName(chld, x, y, xNum, yNumChld, false);
                                        }
                                        if (chld.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                                        {
                                            portAddress = chld.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                            if (portAddress.Contains(REPLACE_X_INDEX))
                                            {
                                                portAddress = portAddress.Replace(REPLACE_X_INDEX, (x).ToString());
                                            }
                                            if (portAddress.Contains(REPLACE_Y_INDEX))
                                            {
                                                portAddress = portAddress.Replace(REPLACE_Y_INDEX, (y).ToString());
                                            }
                                        }
                                        if (chld.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                                        {
                                            maxNum = int.Parse(chld.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
                                        }
                                        // The duplicate templates come from the outer group
                                        // element, not from the child, so every child shares them.
                                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
                                        {
                                            duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
                                        }
                                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
                                        {
                                            duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
                                        }

                                        // The running counter i is not reset between children or x
                                        // steps, so numbers stay consecutive across the whole
                                        // grid.
                                        var portInfo = new PortInfo(i + offsetNo, portName, type);
                                        if (portInfo == null) { return false; }
                                        if (interName != string.Empty)
                                        {
                                            portInfo.InternalName = interName;
                                        }
                                        // Spacing goes only to the first port of the entire grid,
                                        // not to the first port of each x or of each child.
                                        if (0 < space && i == 0)
                                        {
                                            portInfo.Space = space;
                                        }
                                        else
                                        {
                                            portInfo.Space = 0;
                                        }
                                        portInfo.LabelPrmAddress = portAddress;
                                        portInfo.LabelMaxNum = maxNum;
                                        if (duplicatePort != string.Empty) { portInfo.DuplicatePort = duplicatePort.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                        if (duplicateFlow != string.Empty) { portInfo.DuplicateFlow = duplicateFlow.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                        ports.Add(portInfo);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without children, the group element itself defines the grid. numX 2 and
                        // numY 3 yield i 0 to 5 in the order (0,0), (0,1), (0,2), (1,0), (1,1),
                        // (1,2).
                        int i = 0;
                        for (int x = 0; x < xNum; x++)
                        {
                            for (int y = 0; y < yNum; y++)
                            {
                                string portName = string.Empty;
                                string interName = string.Empty;
                                string portAddress = string.Empty;
                                int maxNum = 0;
                                string duplicatePort = string.Empty;
                                string duplicateFlow = string.Empty;
                                if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
                                {
                                    portName = GetPortName(elm, x, y, xNum, yNum, true);
                                    interName = GetPortName(elm, x, y, xNum, yNum, false);
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                                {
                                    // Unlike the count branch, both {x} and {y} are replaced here
                                    // when both are present.
                                    portAddress = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                    if (portAddress.Contains(REPLACE_X_INDEX))
                                    {
                                        portAddress = portAddress.Replace(REPLACE_X_INDEX, (x).ToString());
                                    }
                                    if (portAddress.Contains(REPLACE_Y_INDEX))
                                    {
                                        portAddress = portAddress.Replace(REPLACE_Y_INDEX, (y).ToString());
                                    }
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                                {
                                    maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
                                {
                                    duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
                                {
                                    duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
                                }

                                var portInfo = new PortInfo(i + offsetNo, portName, type);
                                if (portInfo == null) { return false; }
                                if (interName != string.Empty)
                                {
                                    portInfo.InternalName = interName;
                                }
                                if (0 < space && i == 0)
                                {
                                    portInfo.Space = space;
                                }
                                else
                                {
                                    portInfo.Space = 0;
                                }
                                portInfo.LabelPrmAddress = portAddress;
                                portInfo.LabelMaxNum = maxNum;
                                if (duplicatePort != string.Empty) { portInfo.DuplicatePort = duplicatePort.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                if (duplicateFlow != string.Empty) { portInfo.DuplicateFlow = duplicateFlow.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                ports.Add(portInfo);
                                i++;
                            }
                        }
                    }
                }
                else if (num == -2)
                {
                    // Grid layout with y outer: the same construction as the -1 branch with the
                    // loops swapped.
                    int xNum = m_numX;
                    int yNum = m_numY;
                    var chldElms = elm.GetElementsByTagName(portTagName);
                    if (0 < chldElms.Count)
                    {
                        int i = 0;
                        for (int y = 0; y < yNum; y++)
                        {
                            foreach (var elmChld in chldElms)
                            {
                                var chld = elmChld as System.Xml.XmlElement;
                                if (chld != null)
                                {
                                    int xNumChld = xNum;
                                    // Here a child without an x token is cut down to one port per
                                    // y, and the width passed to GetPortName is the child's own
                                    // count.
                                    GetPortCountX(chld, ref xNumChld);
                                    for (int x = 0; x < xNumChld; x++)
                                    {
                                        string portName = string.Empty;
                                        string interName = string.Empty;
                                        string portAddress = string.Empty;
                                        int maxNum = 0;
                                        string duplicatePort = string.Empty;
                                        string duplicateFlow = string.Empty;
                                        if (chld.HasAttribute(ATTR_KEY_PORT_NAME))
                                        {
                                            portName = GetPortName(chld, x, y, xNumChld, yNum, true);
                                            interName = GetPortName(chld, x, y, xNumChld, yNum, false);
                                        }
                                        if (chld.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                                        {
                                            portAddress = chld.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                            if (portAddress.Contains(REPLACE_X_INDEX))
                                            {
                                                portAddress = portAddress.Replace(REPLACE_X_INDEX, (x).ToString());
                                            }
                                            if (portAddress.Contains(REPLACE_Y_INDEX))
                                            {
                                                portAddress = portAddress.Replace(REPLACE_Y_INDEX, (y).ToString());
                                            }
                                        }
                                        if (chld.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                                        {
                                            maxNum = int.Parse(chld.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
                                        }
                                        // As in the other grid, the duplicate templates are read
                                        // from the outer group element for every child.
                                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
                                        {
                                            duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
                                        }
                                        if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
                                        {
                                            duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
                                        }

                                        // Numbers run y-major, so numX 3 and numY 2 give port 3 at
                                        // x 0, y 1.
                                        var portInfo = new PortInfo(i + offsetNo, portName, type);
                                        if (portInfo == null) { return false; }
                                        if (interName != string.Empty)
                                        {
                                            portInfo.InternalName = interName;
                                        }
                                        if (0 < space && i == 0)
                                        {
                                            portInfo.Space = space;
                                        }
                                        else
                                        {
                                            portInfo.Space = 0;
                                        }
                                        portInfo.LabelPrmAddress = portAddress;
                                        portInfo.LabelMaxNum = maxNum;
                                        if (duplicatePort != string.Empty) { portInfo.DuplicatePort = duplicatePort.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                        if (duplicateFlow != string.Empty) { portInfo.DuplicateFlow = duplicateFlow.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                        ports.Add(portInfo);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without children, the group element is expanded row by row: numX 2 and
                        // numY 2 give the order (0,0), (1,0), (0,1), (1,1).
                        int i = 0;
                        for (int y = 0; y < yNum; y++)
                        {
                            for (int x = 0; x < xNum; x++)
                            {
                                string portName = string.Empty;
                                string interName = string.Empty;
                                string portAddress = string.Empty;
                                int maxNum = 0;
                                string duplicatePort = string.Empty;
                                string duplicateFlow = string.Empty;
                                if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
                                {
                                    portName = GetPortName(elm, x, y, xNum, yNum, true);
                                    interName = GetPortName(elm, x, y, xNum, yNum, false);
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
                                {
                                    portAddress = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
                                    if (portAddress.Contains(REPLACE_X_INDEX))
                                    {
                                        portAddress = portAddress.Replace(REPLACE_X_INDEX, (x).ToString());
                                    }
                                    if (portAddress.Contains(REPLACE_Y_INDEX))
                                    {
                                        portAddress = portAddress.Replace(REPLACE_Y_INDEX, (y).ToString());
                                    }
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
                                {
                                    maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
                                {
                                    duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
                                }
                                if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
                                {
                                    duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
                                }

                                var portInfo = new PortInfo(i + offsetNo, portName, type);
                                if (portInfo == null) { return false; }
                                if (interName != string.Empty)
                                {
                                    portInfo.InternalName = interName;
                                }
                                if (0 < space && i == 0)
                                {
                                    portInfo.Space = space;
                                }
                                else
                                {
                                    portInfo.Space = 0;
                                }
                                portInfo.LabelPrmAddress = portAddress;
                                portInfo.LabelMaxNum = maxNum;
                                if (duplicatePort != string.Empty) { portInfo.DuplicatePort = duplicatePort.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                if (duplicateFlow != string.Empty) { portInfo.DuplicateFlow = duplicateFlow.Replace(REPLACE_PORT_NO, portInfo.No.ToString()); }
                                ports.Add(portInfo);
                                i++;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a num attribute, each matching descendant is an explicit port read by
                // LoadPort. A child that LoadPort rejects, for example one without "no", is
                // skipped without failing the group.
                var prtElms = elm.GetElementsByTagName(portTagName);
                foreach (var elmPrt in prtElms)
                {
                    var prt = elmPrt as System.Xml.XmlElement;
                    if (prt != null)
                    {
                        PortInfo port = null;
                        if (LoadPort(prt, type, ref port))
                        {
                            // Space
                            if (0 < space && elmPrt == prtElms.Item(0) && port.Space == 0)
                            {
                                port.Space = space;
                            }
                            // The offset is added before {port_no} is replaced, so no="1" in a
                            // group starting at 4 yields No 5 and "{port_no}" becomes "5".
                            port.No += offsetNo;
                            if (port.DuplicatePort != string.Empty) { port.DuplicatePort = port.DuplicatePort.Replace(REPLACE_PORT_NO, port.No.ToString()); }
                            if (port.DuplicateFlow != string.Empty) { port.DuplicateFlow = port.DuplicateFlow.Replace(REPLACE_PORT_NO, port.No.ToString()); }
                            ports.Add(port);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ports 固定端子 Xml要素を読み込む
        /// </summary>
        /// <param name="elm">LayerPortsのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadFixedPorts(
            System.Xml.XmlElement elm, string type, string tag, string childTag,
            ref int offsetNo, ref Dictionary<string, List<PortInfo>> ports)
        {
            // Each group element with the given tag is expanded by LoadPorts starting at the
            // running offset, and its ports are appended under the type key. offsetNo is passed by
            // reference so the caller learns the next free number.
            var stPorts = elm.GetElementsByTagName(tag);
            foreach (var stPortsElm in stPorts)
            {
                var values = stPortsElm as System.Xml.XmlElement;
                if (values != null)
                {
                    var portInfos = new List<PortInfo>();
                    if (!LoadPorts(values, type, childTag, offsetNo, ref portInfos))
                    {
                        return false;
                    }

                    if (ports.ContainsKey(type))
                    {
                        ports[type].AddRange(portInfos);
                    }
                    else
                    {
                        ports.Add(type, portInfos);
                    }

                    // feed ends as the No of the last port, in list order, whose No is above the
                    // starting offset, which is the highest when numbering ascends. For example,
                    // offset 0 and ports 0 to 3 give 4. An empty group, or one port numbered at
                    // the offset, still moves the offset by 1.
                    int feed = offsetNo;
                    foreach (var port in portInfos)
                    {
                        if (offsetNo < port.No) { feed = port.No; }
                    }
                    offsetNo = feed + 1;
                }
            }

            return true;
        }

        /// <summary>
        /// Ports 動的端子 Xml要素を読み込む
        /// </summary>
        /// <param name="elm">LayerPortsのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadDynamicPorts(
            System.Xml.XmlElement elm, string type, string tag, string childTag,
            int offsetNo, ref Dictionary<string, List<PortInfo>> ports)
        {
            // startNo is kept because all dynamic ports are renumbered from it at the end,
            // whatever numbers LoadPorts gave them.
            int startNo = offsetNo;

            var allPorts = new List<PortInfo>();
            var dynPorts = elm.GetElementsByTagName(tag);
            foreach (var dynPortsElm in dynPorts)
            {
                var values = dynPortsElm as System.Xml.XmlElement;
                if (values != null)
                {
                    var portInfos = new List<PortInfo>();
                    if (!LoadPorts(values, type, childTag, offsetNo, ref portInfos))
                    {
                        return false;
                    }

                    allPorts.AddRange(portInfos);

                    int feed = offsetNo;
                    foreach (var port in portInfos)
                    {
                        if (offsetNo < port.No) { feed = port.No; }
                    }
                    // The offset moves only when feed is positive, so a first group whose ports
                    // all stay at number 0 does not advance it.
                    if (0 < feed) { offsetNo = feed + 1; }
                }
            }

            // Ports from all groups are numbered consecutively from startNo in load order; startNo
            // 4 and three ports give 4, 5 and 6. {port_no} in duplicate templates was replaced
            // inside LoadPorts with the numbers from before this step.
            int nO = startNo;
            foreach (var prt in allPorts)
            {
                prt.No = nO;
                nO += 1;
            }

            // The renumbered ports are appended to any dynamic ports already stored for this type
            // by an earlier LayerPorts element.
            if (ports.ContainsKey(type))
            {
                ports[type].AddRange(allPorts);
            }
            else
            {
                ports.Add(type, allPorts);
            }

            return true;
        }

        /// <summary>
        /// Port Xml要素を読み込む
        /// </summary>
        /// <param name="elm">PortのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadPort(System.Xml.XmlElement elm, string type, ref PortInfo port)
        {
            // A missing element or a missing "no" returns false, and int.Parse on a non-numeric
            // "no" throws to the caller.
            if (elm == null) { return false; }
            if (!elm.HasAttribute(ATTR_KEY_PORT_NO)) { return false; }

            // 必要属性(ATTRIBUTE)読み込み
            int no = int.Parse(elm.Attributes[ATTR_KEY_PORT_NO].Value);

            string portName = string.Empty;
            string name = string.Empty;
            string portAddress = string.Empty;
            int maxNum = 0;
            string duplicatePort = string.Empty;
            string duplicateFlow = string.Empty;
            int space = 0;
            int comIndex = -1;
            if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
            {
                portName = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
                name = portName;
            }

            // A port's own type attribute overrides the layer type passed in, so this port is
            // created with its own type but is still stored under the layer's key.
            if (elm.HasAttribute(ATTR_KEY_PORT_TYPE))
            {
                type = elm.Attributes[ATTR_KEY_PORT_TYPE].Value;
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_ADDRESS))
            {
                portAddress = elm.Attributes[ATTR_KEY_PORT_LABEL_ADDRESS].Value;
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_LABEL_MAX_NUM))
            {
                maxNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_LABEL_MAX_NUM].Value);
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_PORT))
            {
                duplicatePort = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_PORT].Value;
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_DUPLICATE_FLOW))
            {
                duplicateFlow = elm.Attributes[ATTR_KEY_PORT_DUPLICATE_FLOW].Value;
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_SPACE))
            {
                // Here space and com go through int.Parse, so bad text throws, while the
                // group-level space in LoadPorts uses TryParse and silently becomes 0.
                space = int.Parse(elm.Attributes[ATTR_KEY_PORT_SPACE].Value);
            }

            if (elm.HasAttribute(ATTR_KEY_PORT_CPT_COM_INDEX))
            {
                comIndex = int.Parse(elm.Attributes[ATTR_KEY_PORT_CPT_COM_INDEX].Value);
            }

            // The display and internal names are the same attribute text, with no placeholder
            // expansion; the duplicate templates keep {port_no} for LoadPorts to replace after the
            // offset is added.
            port = new PortInfo(no, portName, type);
            if (port == null) { return false; }
            port.InternalName = name;
            port.Space = space;
            port.CptComIndex = comIndex;
            port.LabelPrmAddress = portAddress;
            port.LabelMaxNum = maxNum;
            port.DuplicatePort = duplicatePort;
            port.DuplicateFlow = duplicateFlow;

            return true;
        }

        /// <summary>
        /// Parameters Xml要素を読み込む
        /// </summary>
        /// <param name="elm">Parametersのxmlエレメント</param>
        /// <returns>import結果</returns>
        public virtual bool LoadParameters(System.Xml.XmlElement elm)
        {
            // The block is built with the component's current grid sizes, which its own x_num or
            // y_num attributes can override.
            var parameters = CreateParametersInfo(elm, m_numX, m_numY);
            if (parameters == null)
            {
                return false;
            }

            m_parameters.Add(parameters);

            return true;
        }

        /// <summary>
        /// Parameters Xml要素を読み込む
        /// </summary>
        /// <param name="elm">Parametersのxmlエレメント</param>
        /// <returns>ParametersInfoのインスタンス</returns>
        protected static ParametersInfo CreateParametersInfo(System.Xml.XmlElement elm, int numX, int numY)
        {
            // Any failure, whether a missing name or addr, a bad number, bad hex or a bad boolean,
            // returns null instead of throwing.
            ParametersInfo parameters = null;
            try
            {
                if (elm == null)
                {
                    return null;
                }

                // 必要属性(ATTRIBUTE)読み込み
                if (!elm.HasAttribute(ATTR_KEY_PRM_NAME) ||
                    !elm.HasAttribute(ATTR_KEY_PRM_ADDR))
                {
                    return null;
                }
                string name = elm.Attributes[ATTR_KEY_PRM_NAME].Value;
                string address = elm.Attributes[ATTR_KEY_PRM_ADDR].Value;

                // 初期値、属性共通
                uint assign = 0;
                bool isVisible = true;
                bool isPortVisible = false;
                bool isSameVisible = false;
                string opt = string.Empty;
                int xOffset = 0;
                int yOffset = 0;

                // 属性任意（属性指定があった場合は引数の値の代わりに使用）
                if (elm.HasAttribute(ATTR_KEY_PRM_XNUM))
                {
                    // The attribute replaces the size passed in for this block only; for example,
                    // x_num="4" gives 4 even when the component was built with numX 8.
                    numX = int.Parse(elm.Attributes[ATTR_KEY_PRM_XNUM].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_YNUM))
                {
                    numY = int.Parse(elm.Attributes[ATTR_KEY_PRM_YNUM].Value);
                }
                // 属性任意
                if (elm.HasAttribute(ATTR_KEY_PRM_XOFFSET))
                {
                    xOffset = int.Parse(elm.Attributes[ATTR_KEY_PRM_XOFFSET].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_YOFFSET))
                {
                    yOffset = int.Parse(elm.Attributes[ATTR_KEY_PRM_YOFFSET].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_ASSIGN_FLAGS))
                {
                    // Base 16 parsing: "0A" gives 10, and a "0x" prefix is accepted by
                    // Convert.ToUInt32 with base 16.
                    assign = Convert.ToUInt32(elm.Attributes[ATTR_KEY_PRM_ASSIGN_FLAGS].Value, 16);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_PARAM_VISIBLE))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case; any other text
                    // throws and the block is rejected.
                    isVisible = Convert.ToBoolean(elm.Attributes[ATTR_KEY_PRM_PARAM_VISIBLE].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_PORT_VISIBLE))
                {
                    isPortVisible = Convert.ToBoolean(elm.Attributes[ATTR_KEY_PRM_PORT_VISIBLE].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_SAME_VISIBLE))
                {
                    isSameVisible = Convert.ToBoolean(elm.Attributes[ATTR_KEY_PRM_SAME_VISIBLE].Value);
                }
                if (elm.HasAttribute(ATTR_KEY_PRM_OPTION))
                {
                    opt = elm.Attributes[ATTR_KEY_PRM_OPTION].Value;
                }

                // Unlike port names, the name and addr texts are passed on as written, with no
                // placeholder replacement here.
                parameters = new ParametersInfo(name, address, numX, numY, xOffset, yOffset, assign, isVisible, isPortVisible, isSameVisible, opt);
            }
            catch (Exception)
            {
                return null;
            }

            return parameters;
        }

        /// <summary>
        /// Editor Xml要素を読み込む
        /// </summary>
        /// <param name="elm">EditorのXmlElement</param>
        /// <returns>import結果</returns>
        public virtual bool LoadEditor(System.Xml.XmlElement elm)
        {
            // Editor
            var editInfo = CreateEditorInfo(elm);
            // A null result from CreateEditorInfo fails the component and leaves any earlier
            // editor object in place.
            if (editInfo == null)
            {
                return false;
            }
            m_editorInfo = editInfo;
            // Only {x_num} is replaced in the path. The EditorAuto value then chooses the hint:
            // "seamless" gives numX, "seamless-y" gives numY, "seamless-xy" gives both joined by a
            // slash, so 4 and 2 give "4/2". Any other value leaves the hint untouched.
            if (m_editorInfo.Path.Contains(REPLACE_X_NUM)) { m_editorInfo.Path = m_editorInfo.Path.Replace(REPLACE_X_NUM, m_numX.ToString()); }

            // Auto (Editor)
            if (m_editorInfo.Auto == EDITOR_AUTO_TYPE_SEAMLESS)
            {
                // シームレス表示型
                m_editorInfo.Hint = m_numX.ToString();
            }
            else if (m_editorInfo.Auto == EDITOR_AUTO_TYPE_SEAMLESS_Y)
            {
                // シームレス表示型
                m_editorInfo.Hint = m_numY.ToString();
            }
            else if (m_editorInfo.Auto == EDITOR_AUTO_TYPE_SEAMLESS_XY)
            {
                // シームレス表示型
                m_editorInfo.Hint = m_numX.ToString() + "/" + m_numY.ToString();
            }

            return true;
        }

        /// <summary>
        /// Editor Xml要素を読み込む
        /// </summary>
        /// <param name="elm">Editorのxmlエレメント</param>
        /// <returns>EditorInfoのインスタンス</returns>
        protected static EditorInfo CreateEditorInfo(System.Xml.XmlElement elm)
        {
            // Each sub-element is optional and is taken from its first descendant, and a missing
            // one leaves its field as an empty string. An exception from any of these steps makes
            // the method return null.
            EditorInfo editInfo = null;
            try
            {
                string path = string.Empty;
                string id = string.Empty;
                string type = string.Empty;
                string open = string.Empty;
                string openType = string.Empty;
                string auto = string.Empty;

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_PATH).Count)
                {
                    var editorPathElm = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as System.Xml.XmlElement;
                    if (editorPathElm == null) { return null; }
                    path = editorPathElm.InnerText;
                }
                if (0 < elm.GetElementsByTagName(TAG_EDITOR_ID).Count)
                {
                    var editorIDElm = elm.GetElementsByTagName(TAG_EDITOR_ID)[0] as System.Xml.XmlElement;
                    if (editorIDElm == null) { return null; }
                    id = editorIDElm.InnerText;
                }
                if (0 < elm.GetElementsByTagName(TAG_EDITOR_TYPE).Count)
                {
                    var editorTypeElm = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as System.Xml.XmlElement;
                    if (editorTypeElm == null) { return null; }
                    type = editorTypeElm.InnerText;
                }
                if (0 < elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG).Count)
                {
                    var openMsgElm = elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG)[0] as System.Xml.XmlElement;
                    if (openMsgElm == null) { return null; }
                    // The OpenMessage type comes from an attribute, while the message itself is
                    // the element's inner text.
                    if (openMsgElm.HasAttribute(ATTR_KEY_TYPE))
                    {
                        openType = openMsgElm.Attributes[ATTR_KEY_TYPE].Value;
                    }
                    open = openMsgElm.InnerText;
                }
                if (0 < elm.GetElementsByTagName(TAG_EDITOR_AUTO).Count)
                {
                    var editorAutoElm = elm.GetElementsByTagName(TAG_EDITOR_AUTO)[0] as System.Xml.XmlElement;
                    if (editorAutoElm == null) { return null; }
                    auto = editorAutoElm.InnerText;
                }

                // Auto is set after construction because the EditorInfo constructor shown here
                // takes only path, id, type, message and message type.
                editInfo = new EditorInfo(path, id, type, open, openType);
                if (editInfo == null)
                {
                    return null;
                }
                editInfo.Auto = auto;
            }
            catch (Exception)
            {
                return null;
            }
            return editInfo;
        }

        /// <summary>
        /// Ditails Xml要素を読み込む
        /// </summary>
        /// <param name="elm">DitailsのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadDitails(System.Xml.XmlElement elm)
        {
            // A new details object is created on every call, replacing any earlier one, before any
            // child elements are read.
            if (elm == null)
            {
                return false;
            }

            m_ditailsInfo = new ComponentDitailsInfo();

            if (0 < elm.GetElementsByTagName(TAG_DITAILS_NUM_LIMIT).Count)
            {
                var niLimitElm = elm.GetElementsByTagName(TAG_DITAILS_NUM_LIMIT)[0] as System.Xml.XmlElement;
                if (niLimitElm == null) { return false; }

                int num = 0;
                // A NumLimit that is not an integer is ignored, leaving the number limit at its
                // default in ComponentDitailsInfo.
                if (int.TryParse(niLimitElm.InnerText, out num))
                {
                    m_ditailsInfo.NumberLimit = num;
                }
            }
            if (0 < elm.GetElementsByTagName(TAG_DITAILS_FIXED_ID).Count)
            {
                var fixedIdElm = elm.GetElementsByTagName(TAG_DITAILS_FIXED_ID)[0] as System.Xml.XmlElement;
                if (fixedIdElm == null) { return false; }

                m_ditailsInfo.FixedComponentID = fixedIdElm.InnerText;
            }
            if (0 < elm.GetElementsByTagName(TAG_DITAILS_CAPACITY).Count)
            {
                var capacityElm = elm.GetElementsByTagName(TAG_DITAILS_CAPACITY)[0] as System.Xml.XmlElement;
                if (capacityElm == null) { return false; }

                // {cal} gives the smallest multiple of 64 that is at least the larger grid size.
                // For example, numX 100 and numY 8 give 128, and max 64 gives exactly 64.
                if (capacityElm.InnerText == REPLACE_CAL)
                {
                    int max = Math.Max(m_numX, m_numY);
                    int bit = 0;
                    for (; bit < max; bit += 64)
                    {
                    }
                    m_ditailsInfo.Capacity = bit.ToString();
                }
                else
                {
                    // Any other text is stored as written, with no numeric check.
                    m_ditailsInfo.Capacity = capacityElm.InnerText;
                }
            }

            return true;
        }

        /// <summary>
        /// Initialize Xml要素を読み込む
        /// </summary>
        /// <param name="elm">InitializeのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadInitialize(System.Xml.XmlElement elm)
        {
            // Every Parameter descendant that has both addr and value becomes one address/value
            // pair, kept in document order. Duplicate addresses are all kept, and entries missing
            // either attribute are skipped.
            if (elm == null)
            {
                return false;
            }

            List<KeyValuePair<string, object>> kvmList = new List<KeyValuePair<string, object>>();
            var elmPrmList = elm.GetElementsByTagName(TAG_INITIALIZE_PRM);
            foreach (var elmPrm in elmPrmList)
            {
                var prm = elmPrm as System.Xml.XmlElement;
                if (prm != null)
                {
                    if (prm.HasAttribute(ATTR_KEY_PRM_ADDR) &&
                        prm.HasAttribute(ATTR_KEY_PRM_VAL))
                    {
                        // The value is stored as its string text inside the object slot; no
                        // conversion happens here.
                        string address = prm.GetAttribute(ATTR_KEY_PRM_ADDR);
                        string value = prm.GetAttribute(ATTR_KEY_PRM_VAL);

                        var kvm = new KeyValuePair<string, object>(address, value);
                        kvmList.Add(kvm);
                    }
                }
            }

            // The object is created even when no entries were found, so an empty Initialize
            // element still gives a non-null InitializeInfo.
            m_initializeInfo = new ComponentInitializeInfo(kvmList);

            return true;
        }

        /// <summary>
        /// WindowInformation Xml要素を読み込む
        /// </summary>
        /// <param name="elm">WindowのXmlElement</param>
        /// <returns>import結果</returns>
        protected virtual bool LoadWindow(System.Xml.XmlElement elm)
        {
            // A missing type attribute returns false, which in turn fails the whole component
            // load.
            if (elm == null)
            {
                return false;
            }

            // 必要属性(ATTRIBUTE)読み込み
            if (!elm.HasAttribute(ATTR_KEY_TYPE))
            {
                return false;
            }
            string type = elm.Attributes[ATTR_KEY_TYPE].Value;

            m_windowInfo = new WindowInfo(type);

            return true;
        }

        /// <summary>
        /// Builds a name from the element's name attribute. For the display name, each index is
        /// zero-padded to the digit count of its size; the internal name uses plain numbers.
        /// Without a name attribute the result is empty.
        /// </summary>
        protected virtual string GetPortName(System.Xml.XmlElement elm, int x, int y, int numX, int numY, bool isDispName = true)
        {
            string str = string.Empty;

            int xDigit = numX.ToString().Length;
            int yDigit = numY.ToString().Length;

            if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
            {
                str = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
                // Only one x token type is replaced per name, checked in the order {x+1},
                // {x+offset}, alphabet, lower alphabet; a second x token of another type stays in
                // the text.
                if (str.Contains(REPLACE_X_PLUS_1))
                {
                    if (isDispName)
                    {
                        string xp1 = string.Format("{0:D" + xDigit.ToString() + "}", x + 1);
                        str = str.Replace(REPLACE_X_PLUS_1, xp1);
                    }
                    else
                    {
                        str = str.Replace(REPLACE_X_PLUS_1, (x + 1).ToString());
                    }
                }
                else if (str.Contains(REPLACE_X_PLUS_OFFSET))
                {
                    // Without x_offset on the same element the token stays unreplaced. For
                    // example, x 0, offset 5 and numX 8 give "5".
                    if (elm.HasAttribute(ATTR_KEY_PRM_XOFFSET))
                    {
                        int xOffset = int.Parse(elm.Attributes[ATTR_KEY_PRM_XOFFSET].Value);
                        if (isDispName)
                        {
                            string xo = string.Format("{0:D" + xDigit.ToString() + "}", x + xOffset);
                            str = str.Replace(REPLACE_X_PLUS_OFFSET, xo);
                        }
                        else
                        {
                            str = str.Replace(REPLACE_X_PLUS_OFFSET, (x + xOffset).ToString());
                        }
                    }
                }
                else if (str.Contains(REPLACE_X_ALPHABET))
                {
                    // The zero-based index goes to ChannelNameParser.ToAlphabet, and the same
                    // result is used for the display name and the internal name.
                    string xAl = Designer.Common.ChannelNameParser.ToAlphabet(x);
                    str = str.Replace(REPLACE_X_ALPHABET, xAl);
                }
                else if (str.Contains(REPLACE_X_ALPHABET_LOWER))
                {
                    string xAl = Designer.Common.ChannelNameParser.ToAlphabet(x);
                    str = str.Replace(REPLACE_X_ALPHABET_LOWER, xAl.ToLower());
                }

                // The y chain runs independently of the x chain, so a name can carry one x token
                // and one y token, each replaced once.
                if (str.Contains(REPLACE_Y_PLUS_1))
                {
                    if (isDispName)
                    {
                        string yp1 = string.Format("{0:D" + yDigit.ToString() + "}", y + 1);
                        str = str.Replace(REPLACE_Y_PLUS_1, yp1);
                    }
                    else
                    {
                        str = str.Replace(REPLACE_Y_PLUS_1, (y + 1).ToString());
                    }
                }
                else if (str.Contains(REPLACE_Y_PLUS_OFFSET))
                {
                    if (elm.HasAttribute(ATTR_KEY_PRM_YOFFSET))
                    {
                        int yOffset = int.Parse(elm.Attributes[ATTR_KEY_PRM_YOFFSET].Value);
                        if (isDispName)
                        {
                            string yo = string.Format("{0:D" + yDigit.ToString() + "}", y + yOffset);
                            str = str.Replace(REPLACE_Y_PLUS_OFFSET, yo);
                        }
                        else
                        {
                            str = str.Replace(REPLACE_Y_PLUS_OFFSET, (y + yOffset).ToString());
                        }
                    }
                }
                else if (str.Contains(REPLACE_Y_ALPHABET))
                {
                    string yAl = Designer.Common.ChannelNameParser.ToAlphabet(y);
                    str = str.Replace(REPLACE_Y_ALPHABET, yAl);
                }
                else if (str.Contains(REPLACE_Y_ALPHABET_LOWER))
                {
                    string yAl = Designer.Common.ChannelNameParser.ToAlphabet(y);
                    str = str.Replace(REPLACE_Y_ALPHABET_LOWER, yAl.ToLower());
                }
            }

            // The result can still contain tokens that no rule matched, such as {x+offset} without
            // an offset attribute.
            return str;
        }

        /// <summary>
        /// Sets the count to 1 when the name has no x token, or when there is no name at all, and
        /// otherwise leaves the caller's value. The result is always true and is not checked by the
        /// callers.
        /// </summary>
        protected bool GetPortCountX(System.Xml.XmlElement elm, ref int numX)
        {
            if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
            {
                string str = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
                if (!str.Contains(REPLACE_X_PLUS_1) &&
                    !str.Contains(REPLACE_X_PLUS_OFFSET) &&
                    !str.Contains(REPLACE_X_ALPHABET) &&
                    !str.Contains(REPLACE_X_ALPHABET_LOWER))
                {
                    numX = 1;
                }
            }
            else {
                numX = 1;
            }

            return true;
        }

        /// <summary>
        /// Mirrors GetPortCountX for y, so a grid child whose name has no y token yields a single
        /// port per outer step.
        /// </summary>
        protected bool GetPortCountY(System.Xml.XmlElement elm, ref int numY)
        {
            if (elm.HasAttribute(ATTR_KEY_PORT_NAME))
            {
                string str = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
                if (!str.Contains(REPLACE_Y_PLUS_1) &&
                    !str.Contains(REPLACE_Y_PLUS_OFFSET) &&
                    !str.Contains(REPLACE_Y_ALPHABET) &&
                    !str.Contains(REPLACE_Y_ALPHABET_LOWER))
                {
                    numY = 1;
                }
            }
            else
            {
                numY = 1;
            }

            return true;
        }
    }
}
