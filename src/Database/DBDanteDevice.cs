/*
 * Loads one Dante device definition from an XML file and manages its editable display style. Build
 * fills the font, color, size and wiring-step fields from the definition file. It also keeps the
 * DeviceTypes element for later and builds one DBDanteDeviceInterface per distinct interface file
 * named under Interfaces. GetDeviceTypeInfo resolves device type names on demand through
 * LoadDeviceType, which expands numbered name templates and caches each result by the requested
 * name. SaveStyle and LoadStyle move the style subset between memory and a per-device style file,
 * while ResetStyle reloads that subset from the definition file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Designer.Common;

namespace Designer.Database
{
    /// <summary>
    /// Danteデバイス定義情報クラス
    /// </summary>
    internal class DBDanteDevice : DBObject
    {
        /// <summary>
        /// Properties from FontName through Expanded form the style set. Build and ResetStyle fill
        /// them from the definition file, LoadStyle overrides them from a saved style file, and
        /// SaveStyle writes them out. The setters change only memory until SaveStyle runs.
        /// </summary>
        public string FontName
        {
            get { return m_fontName; }
            set { m_fontName = value; }
        }

        /// <summary>
        /// Build and ResetStyle parse this with the invariant culture, so "12.5" means twelve and a
        /// half on any machine. SaveStyle writes it and LoadStyle reads it with the current
        /// culture.
        /// </summary>
        public float FontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public bool FontBold
        {
            get { return m_fontBold; }
            set { m_fontBold = value; }
        }

        public bool FontItalic
        {
            get { return m_fontItalic; }
            set { m_fontItalic = value; }
        }

        public bool FontStrikeout
        {
            get { return m_fontStrikeout; }
            set { m_fontStrikeout = value; }
        }

        public bool FontUnderline
        {
            get { return m_fontUnderline; }
            set { m_fontUnderline = value; }
        }

        /// <summary>
        /// Stays Color.Empty until a load succeeds. A loaded value comes from a signed 32-bit ARGB
        /// integer written in hex, or from the other text form that LoadStyle accepts.
        /// </summary>
        public Color FontColor
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; }
        }

        /// <summary>
        /// Kept as the raw text of the BrushStyle element; its value is not checked here.
        /// </summary>
        public string BrushStyle
        {
            get { return m_brushStyle; }
            set { m_brushStyle = value; }
        }

        public float OutputWiringStep
        {
            get { return m_outputWiringStep; }
            set { m_outputWiringStep = value; }
        }

        public float InputWiringStep
        {
            get { return m_inputWiringStep; }
            set { m_inputWiringStep = value; }
        }

        /// <summary>
        /// Width, Height, HiddenWidth and HiddenHeight are stored and saved independently; nothing
        /// here derives one from another.
        /// </summary>
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public float HiddenWidth
        {
            get { return m_hiddenWidth; }
            set { m_hiddenWidth = value; }
        }

        public float HiddenHeight
        {
            get { return m_hiddenHeight; }
            set { m_hiddenHeight = value; }
        }

        /// <summary>
        /// SaveStyle writes this as lowercase "true" or "false". On load, any other text reads as
        /// false.
        /// </summary>
        public bool Expanded
        {
            get { return m_expanded; }
            set { m_expanded = value; }
        }

        /// <summary>
        /// Read-only. Only Build sets it, from LabelMaxNum, and text that int.TryParse cannot read
        /// becomes 0. It is not part of the style set, so SaveStyle, LoadStyle and ResetStyle leave
        /// it as it is.
        /// </summary>
        public int LabelMaxNum
        {
            get { return m_labelMaxNum; }
        }

        /// <summary>
        /// Read-only text that Build takes from LabelRegExp. It is stored as given and is not
        /// compiled or checked here.
        /// </summary>
        public string LabelRegExp
        {
            get { return m_labelRegExp; }
        }

        /// <summary>
        /// Element names in the definition file. The names up to TAG_EXPANDED are also the element
        /// names of the style file, so renaming one stops files already saved from being read into
        /// that field.
        /// </summary>
        private const string TAG_FONT_NAME = "FontName";
        private const string TAG_FONT_SIZE = "FontSize";
        private const string TAG_FONT_BOLD = "FontBold";
        private const string TAG_FONT_ITALIC = "FontItalic";
        private const string TAG_FONT_STRIKEOUT = "FontStrikeout";
        private const string TAG_FONT_UNDERLINE = "FontUnderline";
        private const string TAG_FONT_COLOR = "FontColor";
        private const string TAG_BACK_COLOR = "BackgroundColor";
        private const string TAG_FORE_COLOR = "ForegroundColor";
        private const string TAG_BORDER_COLOR = "BorderColor";
        private const string TAG_BRUSH_STYLE = "BrushStyle";
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
        private const string TAG_WIDTH = "Width";
        private const string TAG_HEIGHT = "Height";
        private const string TAG_HIDDEN_WIDTH = "HiddenWidth";
        private const string TAG_HIDDEN_HEIGHT = "HiddenHeight";
        private const string TAG_EXPANDED = "Expanded";
        /// <summary>
        /// Build requires these two, but LoadStyle has no branch for them, so a style file holding
        /// them would pass them to AddUnknownStyle.
        /// </summary>
        private const string TAG_LABEL_MAX_NUM = "LabelMaxNum";
        private const string TAG_LABEL_REG_EXP = "LabelRegExp";
        /// <summary>
        /// Names of the device type and interface sections, which are read only from the definition
        /// file.
        /// </summary>
        private const string TAG_DEVICE_TYPES = "DeviceTypes";
        private const string TAG_DEVICE_TYPE = "DeviceType";
        private const string TAG_INTERFACES = "Interfaces";
        private const string TAG_INTERFACE = "Interface";

        private const string ATTR_KEY_MODEL = "model";
        private const string ATTR_KEY_NAME = "name";
        private const string ATTR_KEY_FROM = "from";

        /// <summary>
        /// An Interface element is used only when it carries all three of these attributes. Both
        /// offsets must parse as int.
        /// </summary>
        private const string ATTR_KEY_INTERFACE_NAME = "name";
        private const string ATTR_KEY_INTERFACE_OFFSET_X = "offset_x";
        private const string ATTR_KEY_INTERFACE_OFFSET_Y = "offset_y";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="database">データベースオブジェクト</param>
        public DBDanteDevice(string path, DesignerDatabase database) : base(path, database)
        {
        }

        /// <summary>
        /// DBDanteDevice情報をXMLファイルから取得して作成
        /// </summary>
        /// <returns>作成の成否</returns>
        public override bool Build()
        {
            // Returns true only if base.Build succeeds, the file loads, all twenty required style
            // and label elements exist, every color parses and every listed interface builds. Any
            // exception, including an XML parse error or a bad hex color, is caught and becomes
            // false. Fields assigned before a failure keep their new values, so a false result can
            // leave the object partly filled.
            try
            {
                // The base build runs first; nothing in this class is read if it fails.
                if (!base.Build())
                {
                    return false;
                }

                // XMLファイルがなければ終了.
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                // XMLドキュメントを開く.
                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }
                doc.Load(FilePath);
                // GetElementsByTagName searches all descendants, so the root used is the first
                // TAG_ROOT element in document order, which need not be the document element.
                if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }
                XmlElement rootElm = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // とりあえず組み込み.
                XmlElement fontNameElm = rootElm.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = rootElm.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = rootElm.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = rootElm.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = rootElm.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = rootElm.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = rootElm.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = rootElm.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm = rootElm.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = rootElm.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm = rootElm.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStepElm = rootElm.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElm = rootElm.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement widthElm = rootElm.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = rootElm.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement hiddenWidthElm = rootElm.GetElementsByTagName(TAG_HIDDEN_WIDTH)[0] as XmlElement;
                XmlElement hiddenHeightElm = rootElm.GetElementsByTagName(TAG_HIDDEN_HEIGHT)[0] as XmlElement;
                XmlElement expandedElm = rootElm.GetElementsByTagName(TAG_EXPANDED)[0] as XmlElement;
                XmlElement labelMaxNumElm = rootElm.GetElementsByTagName(TAG_LABEL_MAX_NUM)[0] as XmlElement;
                XmlElement labelRegExpElm = rootElm.GetElementsByTagName(TAG_LABEL_REG_EXP)[0] as XmlElement;
                // Indexing [0] on an empty XmlNodeList yields null instead of throwing. A missing
                // element therefore shows up in this check and fails Build before any field is
                // assigned. Each lookup searches every depth under the root, so the first element
                // of that name anywhere below it is taken.
                if (fontNameElm == null || fontSizeElm == null || fontBoldElm == null || fontItalicElm == null || fontStrikeoutElm == null || fontUnderlineElm == null || fontColorElm == null || backColorElm == null || foreColorElm == null || borderColorElm == null || brushStyleElm == null || outputWiringStepElm == null || inputWiringStepElm == null || widthElm == null || heightElm == null || hiddenWidthElm == null || hiddenHeightElm == null || expandedElm == null || labelMaxNumElm == null || labelRegExpElm == null)
                {
                    return false;
                }
                // A TryParse that fails sets its out field to 0 or false. A malformed number or
                // flag therefore overwrites the field quietly instead of failing Build.
                m_fontName = fontNameElm.InnerText;
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
                // whitespace trimmed; text such as "1" or "yes" becomes false.
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight hex
                // digits as a signed value. For example, 0xFFFF0000 becomes -65536, which
                // Color.FromArgb turns back into A=255, R=255, G=0, B=0. Text it cannot read, such
                // as a leading '#', throws, and Build returns false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                m_brushStyle = brushStyleElm.InnerText;
                float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(hiddenWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenWidth);
                float.TryParse(hiddenHeightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenHeight);
                bool.TryParse(expandedElm.InnerText, out m_expanded);
                // Parsed with the current culture; text that does not parse leaves 0.
                int.TryParse(labelMaxNumElm.InnerText, out m_labelMaxNum);
                m_labelRegExp = labelRegExpElm.InnerText;

                // DeviceTypesを取得.
                if (0 < rootElm.GetElementsByTagName(TAG_DEVICE_TYPES).Count)
                {
                    m_deviceTypesElm = rootElm.GetElementsByTagName(TAG_DEVICE_TYPES)[0] as XmlElement;
                }
                // Interfacesを取得.
                XmlElement interfacesElm = doc.GetElementsByTagName(TAG_INTERFACES)[0] as XmlElement;
                if (interfacesElm != null && !LoadInterfaces(interfacesElm))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// DeviceTypesを読み込む
        /// </summary>
        /// <param name="elm">DeviceTypes要素</param>
        /// <returns>読み込みの成否</returns>
        protected virtual bool LoadDeviceTypes(XmlElement elm)
        {
            // Adds every DeviceType element under elm, at any depth, keyed by the Name that
            // DeviceTypeInfo reports, without expanding name templates. Dictionary.Add throws
            // ArgumentException when a key is already present, including one cached earlier by
            // LoadDeviceType. That exception is not caught here.
            if (elm == null)
            {
                return false;
            }

            // 機器タイプ情報群.
            foreach (XmlElement deviceTypeElm in elm.GetElementsByTagName(TAG_DEVICE_TYPE))
            {
                if (deviceTypeElm == null)
                {
                    return false;
                }
                DeviceTypeInfo deviceTypeInfo = new DeviceTypeInfo(deviceTypeElm);
                m_deviceTypeInfoList.Add(deviceTypeInfo.Name, deviceTypeInfo);
            }
            return true;
        }

        /// <summary>
        /// 指定の機器タイプを読み込む
        /// </summary>
        /// <param name="elm">DeviceTypes要素</param>
        /// <param name="devTypeName">読み込む機器タイプ名</param>
        /// <returns>読み込みの成否</returns>
        protected virtual bool LoadDeviceType(XmlElement elm, string devTypeName)
        {
            // Resolves a single name and caches it. Returns true when the name is already cached
            // or a matching DeviceType is found and added. Returns false when elm is null or
            // nothing matches. Elements are tried in document order and the first match wins.
            if (elm == null)
            {
                return false;
            }
            // A cached name returns at once without scanning elm again.
            if (m_deviceTypeInfoList.ContainsKey(devTypeName))
            {
                return true;
            }

            // 機器タイプ情報群.
            foreach (XmlElement deviceTypeElm in elm.GetElementsByTagName(TAG_DEVICE_TYPE))
            {
                if (deviceTypeElm == null)
                {
                    return false;
                }
                // The name attribute is a template that may hold {x_num} and {y_num}. Which
                // placeholders get replaced depends on which pair of range attributes the element
                // carries.
                string devTypeTempName = deviceTypeElm.GetAttribute("name");
                // With both ranges present, every (x, y) pair is tried, x in the outer loop and y
                // in the inner one, with both bounds inclusive. For example, template
                // Dev{x_num}-{y_num} with x 1..2 and y 1..4, asked for Dev2-3, tries Dev1-1
                // through Dev1-4, then Dev2-1 and Dev2-2, and matches at x=2, y=3.
                if (deviceTypeElm.HasAttribute("x_min") && deviceTypeElm.HasAttribute("x_max")
                    && deviceTypeElm.HasAttribute("y_min") && deviceTypeElm.HasAttribute("y_max"))
                {
                    // テンプレートを{x_num}, {y_num}で展開.
                    int x_min = int.Parse(deviceTypeElm.GetAttribute("x_min"));
                    // int.Parse throws FormatException or OverflowException on a bad bound.
                    // Neither this method nor GetDeviceTypeInfo catches it, so the exception
                    // reaches the caller. If a minimum exceeds its maximum, the loop runs zero
                    // times and the element never matches.
                    int x_max = int.Parse(deviceTypeElm.GetAttribute("x_max"));
                    int y_min = int.Parse(deviceTypeElm.GetAttribute("y_min"));
                    int y_max = int.Parse(deviceTypeElm.GetAttribute("y_max"));
                    for (int x = x_min; x <= x_max; ++x)
                    {
                        for (int y = y_min; y <= y_max; ++y)
                        {
                            // The comparison is exact and case-sensitive, made against a freshly
                            // built string for each pair.
                            if (devTypeTempName.Replace("{x_num}", x.ToString()).Replace("{y_num}", y.ToString()) == devTypeName)
                            {
                                // The cache key is the requested expanded name, so Dev2-3 and
                                // Dev2-4 become separate entries built from the same element.
                                DeviceTypeInfo deviceTypeInfo = new DeviceTypeInfo(deviceTypeElm, x, y);
                                m_deviceTypeInfoList.Add(devTypeName, deviceTypeInfo);
                                return true;
                            }
                        }
                    }
                }
                else if (deviceTypeElm.HasAttribute("x_min") && deviceTypeElm.HasAttribute("x_max")
                        && !deviceTypeElm.HasAttribute("y_min") && !deviceTypeElm.HasAttribute("y_max"))
                {
                    // テンプレートを{x_num}を展開して、デバイスタイプを作成.
                    int x_min = int.Parse(deviceTypeElm.GetAttribute("x_min"));
                    // Only the x range is present, so only {x_num} is replaced. A {y_num} left in
                    // the template stays literal and must appear literally in the requested name.
                    int x_max = int.Parse(deviceTypeElm.GetAttribute("x_max"));
                    for (int x = x_min; x <= x_max; ++x)
                    {
                        if (devTypeTempName.Replace("{x_num}", x.ToString()) == devTypeName)
                        {
                            // The third argument is true in this x-only form and false in the
                            // y-only branch below; the number passed is the x value that matched.
                            DeviceTypeInfo deviceTypeInfo = new DeviceTypeInfo(deviceTypeElm, x, true);
                            m_deviceTypeInfoList.Add(devTypeName, deviceTypeInfo);
                            return true;
                        }
                    }
                }
                else if (!deviceTypeElm.HasAttribute("x_min") && !deviceTypeElm.HasAttribute("x_max")
                        && deviceTypeElm.HasAttribute("y_min") && deviceTypeElm.HasAttribute("y_max"))
                {
                    // テンプレートを{y_num}を展開して、デバイスタイプを作成.
                    int y_min = int.Parse(deviceTypeElm.GetAttribute("y_min"));
                    // Same scan as the x-only case, but over the y range alone, replacing only
                    // {y_num}.
                    int y_max = int.Parse(deviceTypeElm.GetAttribute("y_max"));
                    for (int y = y_min; y <= y_max; ++y)
                    {
                        if (devTypeTempName.Replace("{y_num}", y.ToString()) == devTypeName)
                        {
                            DeviceTypeInfo deviceTypeInfo = new DeviceTypeInfo(deviceTypeElm, y, false);
                            m_deviceTypeInfoList.Add(devTypeName, deviceTypeInfo);
                            return true;
                        }
                    }
                }
                else if (devTypeTempName == devTypeName)
                {
                    // Reached when the element has no complete matching pair of ranges, including
                    // a lone x_min or a mix such as x_min with y_max. The name is then compared as
                    // plain text, with no placeholder replaced.
                    DeviceTypeInfo deviceTypeInfo = new DeviceTypeInfo(deviceTypeElm);
                    m_deviceTypeInfoList.Add(devTypeName, deviceTypeInfo);
                    return true;
                }
            }
            // Nothing matched, so nothing is cached and a later call for this name scans the
            // elements again.
            return false;
        }

        /// <summary>
        /// インタフェースを読み込む
        /// </summary>
        /// <param name="elm">Interfaces要素</param>
        /// <returns>読み込みの成否</returns>
        protected virtual bool LoadInterfaces(XmlElement elm)
        {
            // Appends one InterfaceInfo per Interface element that has name, offset_x and
            // offset_y, and builds one DBDanteDeviceInterface per distinct file path among them.
            // Elements missing any of the three attributes are skipped without error. Neither
            // member list is cleared here, so entries accumulate if this runs again.
            if (elm == null)
            {
                return false;
            }

            // Paths already built during this call. Two Interface elements naming the same file
            // share one database, while each still gets its own InterfaceInfo.
            List<string> fileList = new List<string>();

            // インターフェイス群.
            foreach (XmlElement interfaceElm in elm.GetElementsByTagName(TAG_INTERFACE))
            {
                if (interfaceElm == null)
                {
                    return false;
                }
                if (interfaceElm.HasAttribute(ATTR_KEY_INTERFACE_NAME) && interfaceElm.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_X) && interfaceElm.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_Y))
                {
                    // 使用するインターフェイス情報.
                    string interfaceName = interfaceElm.Attributes[ATTR_KEY_INTERFACE_NAME].Value;
                    // int.Parse throws on a non-integer offset. When called from Build, that
                    // exception is caught and Build returns false.
                    int offsetX = int.Parse(interfaceElm.Attributes[ATTR_KEY_INTERFACE_OFFSET_X].Value);
                    int offsetY = int.Parse(interfaceElm.Attributes[ATTR_KEY_INTERFACE_OFFSET_Y].Value);
                    InterfaceInfo interfaceInfo = new InterfaceInfo(interfaceName, offsetX, offsetY);
                    // The InterfaceInfo is recorded before its file is built, so if that build
                    // fails this entry stays in the list.
                    m_interfaceLists.Add(interfaceInfo);

                    // インターフェイスデータベースを作成.
                    string filePath = Path.GetDirectoryName(FilePath) + "/" + interfaceElm.InnerText;
                    // The element's text is a file name relative to the definition file's folder,
                    // joined with '/'. A definition at dir/Device.xml naming If.xml gives
                    // dir/If.xml. The duplicate test compares this exact string, so the same file
                    // written two different ways is built twice.
                    if (!fileList.Contains(filePath))
                    {
                        DBDanteDeviceInterface db = new DBDanteDeviceInterface(filePath, this.Database);
                        if (db == null)
                        {
                            return false;
                        }
                        // One failing file ends the whole load with false. Databases built earlier
                        // in this call stay in m_dbInterfaces.
                        if (!db.Build())
                        {
                            return false;
                        }
                        m_dbInterfaces.Add(db);
                        fileList.Add(filePath);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so a caller's changes alter this object's
        /// list.
        /// </summary>
        public List<DBDanteDeviceInterface> InterfaceDatabases
        {
            get { return m_dbInterfaces; }
        }

        /// <summary>
        /// One entry per qualifying Interface element, in document order, holding its name and
        /// offsets. This is also the live list, not a copy.
        /// </summary>
        public List<InterfaceInfo> InterfaceInfoList
        {
            get
            {
                return m_interfaceLists;
            }
        }

        /// <summary>
        /// Returns a cached entry at once. Otherwise it asks LoadDeviceType to find and cache the
        /// entry from the stored DeviceTypes element, then returns that entry. Returns null when
        /// the name matches nothing or when Build stored no DeviceTypes element. Exceptions from
        /// LoadDeviceType pass through.
        /// </summary>
        public DeviceTypeInfo GetDeviceTypeInfo(string devTypeName)
        {
            if (!m_deviceTypeInfoList.ContainsKey(devTypeName))
            {
                if (LoadDeviceType(m_deviceTypesElm, devTypeName) && m_deviceTypeInfoList.ContainsKey(devTypeName))
                {
                    return m_deviceTypeInfoList[devTypeName];
                }
            }
            else
            {
                return m_deviceTypeInfoList[devTypeName];
            }
            return null;
        }

        /// <summary>
        /// Current style location: a folder per device under Object, keyed by DatabaseKey, in which
        /// SaveStyle writes Object.xml. For key K this is &lt;style dir&gt;/Object/K.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                return Database.StyleDirPath + "/Object/" + DatabaseKey;
            }
        }

        /// <summary>
        /// Older location, &lt;style dir&gt;/K/Object.xml for key K. LoadStyle reads it only when
        /// the current file is absent, and SaveStyle never writes here.
        /// </summary>
        public string LegacyStyleFilePath
        {
            get
            {
                return Database.StyleDirPath + "/" + DatabaseKey + "/Object.xml";
            }
        }

        /// <summary>
        /// スタイルの保存
        /// </summary>
        public override bool SaveStyle()
        {
            // Writes the eighteen style values, then the pairs from GetUnknownStyleInfo, as
            // children of a TAG_ROOT element. It saves them to Object.xml in StyleDirPath,
            // creating the folder when needed and replacing any existing file. LabelMaxNum and
            // LabelRegExp are not written. Any I/O or XML exception returns false.
            try
            {
                // フォルダがなければ作る.
                string dirPath = StyleDirPath;
                if (!Directory.Exists(dirPath))
                {
                    // CreateDirectory also creates any missing parent folders, so the Object
                    // folder itself need not exist beforehand.
                    Directory.CreateDirectory(dirPath);
                }

                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }
                XmlElement rootElm = doc.CreateElement(TAG_ROOT);
                if (rootElm == null)
                {
                    return false;
                }

                XmlElement fontNameElm = doc.CreateElement(TAG_FONT_NAME);
                if (fontNameElm == null)
                {
                    return false;
                }
                fontNameElm.InnerText = m_fontName;
                rootElm.AppendChild(fontNameElm);

                XmlElement fontSizeElm = doc.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElm == null)
                {
                    return false;
                }
                // ToString uses the current culture, the same culture LoadStyle parses with. The
                // definition file, by contrast, is read with the invariant culture.
                fontSizeElm.InnerText = m_fontSize.ToString();
                rootElm.AppendChild(fontSizeElm);

                XmlElement fontBoldElm = doc.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElm == null)
                {
                    return false;
                }
                // Lowercased so the file holds "true" or "false".
                fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
                rootElm.AppendChild(fontBoldElm);

                XmlElement fontItalicElm = doc.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElm == null)
                {
                    return false;
                }
                fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
                rootElm.AppendChild(fontItalicElm);

                XmlElement fontStrikeoutElm = doc.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElm == null)
                {
                    return false;
                }
                fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
                rootElm.AppendChild(fontStrikeoutElm);

                XmlElement fontUnderlineElm = doc.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElm == null)
                {
                    return false;
                }
                fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
                rootElm.AppendChild(fontUnderlineElm);

                XmlElement fontColorElm = doc.CreateElement(TAG_FONT_COLOR);
                if (fontColorElm == null)
                {
                    return false;
                }
                // "X2" on a negative int prints all eight two's-complement digits, so ARGB -65536
                // is written as 0xFFFF0000, and Convert.ToInt32 with base 16 reads it back
                // unchanged. A positive value loses its leading zeros: 0x000000FF is written as
                // 0xFF, which still parses to the same number.
                fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                rootElm.AppendChild(fontColorElm);

                XmlElement backColorElm = doc.CreateElement(TAG_BACK_COLOR);
                if (backColorElm == null)
                {
                    return false;
                }
                backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                rootElm.AppendChild(backColorElm);

                XmlElement foreColorElm = doc.CreateElement(TAG_FORE_COLOR);
                if (foreColorElm == null)
                {
                    return false;
                }
                foreColorElm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                rootElm.AppendChild(foreColorElm);

                XmlElement borderColorElm = doc.CreateElement(TAG_BORDER_COLOR);
                if (borderColorElm == null)
                {
                    return false;
                }
                borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                rootElm.AppendChild(borderColorElm);

                XmlElement brushStyleElm = doc.CreateElement(TAG_BRUSH_STYLE);
                if (brushStyleElm == null)
                {
                    return false;
                }
                brushStyleElm.InnerText = m_brushStyle;
                rootElm.AppendChild(brushStyleElm);

                XmlElement outputWiringStepElm = doc.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (outputWiringStepElm == null)
                {
                    return false;
                }
                outputWiringStepElm.InnerText = m_outputWiringStep.ToString();
                rootElm.AppendChild(outputWiringStepElm);

                XmlElement inputWiringStepElm = doc.CreateElement(TAG_INPUT_WIRING_STEP);
                if (inputWiringStepElm == null)
                {
                    return false;
                }
                inputWiringStepElm.InnerText = m_inputWiringStep.ToString();
                rootElm.AppendChild(inputWiringStepElm);

                XmlElement widthElm = doc.CreateElement(TAG_WIDTH);
                if (widthElm == null)
                {
                    return false;
                }
                widthElm.InnerText = m_width.ToString();
                rootElm.AppendChild(widthElm);

                XmlElement heightElm = doc.CreateElement(TAG_HEIGHT);
                if (heightElm == null)
                {
                    return false;
                }
                heightElm.InnerText = m_height.ToString();
                rootElm.AppendChild(heightElm);

                XmlElement hiddenWidthElm = doc.CreateElement(TAG_HIDDEN_WIDTH);
                if (hiddenWidthElm == null)
                {
                    return false;
                }
                hiddenWidthElm.InnerText = m_hiddenWidth.ToString();
                rootElm.AppendChild(hiddenWidthElm);

                XmlElement hiddenHeightElm = doc.CreateElement(TAG_HIDDEN_HEIGHT);
                if (hiddenHeightElm == null)
                {
                    return false;
                }
                hiddenHeightElm.InnerText = m_hiddenHeight.ToString();
                rootElm.AppendChild(hiddenHeightElm);

                XmlElement expandedElm = doc.CreateElement(TAG_EXPANDED);
                if (expandedElm == null)
                {
                    return false;
                }
                expandedElm.InnerText = m_expanded.ToString().ToLower();
                rootElm.AppendChild(expandedElm);

                // Each pair becomes an element named by its key, with its value as text, placed
                // after the known values. LoadStyle passes elements it does not recognise to
                // AddUnknownStyle. CreateElement throws if a key is not a valid XML name, and the
                // catch turns that into false.
                foreach (KeyValuePair<string, string> pair in GetUnknownStyleInfo())
                {
                    XmlElement pairElm = doc.CreateElement(pair.Key);
                    if (pairElm == null)
                    {
                        return false;
                    }
                    pairElm.InnerText = pair.Value;
                    rootElm.AppendChild(pairElm);
                }

                doc.AppendChild(rootElm);

                // XMLファイルの保存.
                doc.Save(dirPath + "/Object.xml");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// スタイルの読み込み
        /// </summary>
        /// <returns>スタイルが保存されているかどうか</returns>
        public override bool LoadStyle()
        {
            // Applies a saved style over the values from Build. The current-location file is tried
            // first, then the legacy file. If neither exists, it returns true without changing
            // anything. It returns false on a load error or when the first child node is not an
            // element. Elements may appear in any order and any may be absent; an absent one keeps
            // the current value.
            try
            {
                string styleFilePath = StyleDirPath + "/Object.xml";
                if (!File.Exists(styleFilePath))
                {
                    // The legacy file is only ever read. Once SaveStyle writes the current
                    // location, this fallback is no longer reached.
                    styleFilePath = LegacyStyleFilePath;
                    if (!File.Exists(styleFilePath))
                    {
                        return true;
                    }
                }

                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }
                doc.Load(styleFilePath);
                // ChildNodes[0] is the document's first node of any kind. A file that starts with
                // an XML declaration or a comment fails the element check below and returns false.
                if (doc.ChildNodes.Count <= 0)
                {
                    return false;
                }
                // The root element's name is not checked; any element in this position is
                // accepted.
                XmlElement rootElm = doc.ChildNodes[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // Each element is matched by exact name. A repeated name is applied again, so its
                // last occurrence wins.
                foreach (XmlNode node in rootElm.ChildNodes)
                {
                    XmlElement elm = node as XmlElement;
                    if (elm != null)
                    {
                        if (elm.Name == TAG_FONT_NAME)
                        {
                            m_fontName = elm.InnerText;
                        }
                        else if (elm.Name == TAG_FONT_SIZE)
                        {
                            // Parsed with the current culture, the way SaveStyle wrote it. Text
                            // that does not parse sets the field to 0.
                            float.TryParse(elm.InnerText, out m_fontSize);
                        }
                        else if (elm.Name == TAG_FONT_BOLD)
                        {
                            bool.TryParse(elm.InnerText, out m_fontBold);
                        }
                        else if (elm.Name == TAG_FONT_ITALIC)
                        {
                            bool.TryParse(elm.InnerText, out m_fontItalic);
                        }
                        else if (elm.Name == TAG_FONT_STRIKEOUT)
                        {
                            bool.TryParse(elm.InnerText, out m_fontStrikeout);
                        }
                        else if (elm.Name == TAG_FONT_UNDERLINE)
                        {
                            bool.TryParse(elm.InnerText, out m_fontUnderline);
                        }
                        else if (elm.Name == TAG_FONT_COLOR)
                        {
                            Color fontColorDefault = Color.Black;
                            // The text, with every "0x" removed, is first tried as a hex int.
                            // 0xFFFF0000 becomes FFFF0000, which passes, so the original text then
                            // goes to Convert.ToInt32 with base 16. Text such as #FF0000 fails the
                            // hex test because of the '#' and is handed to
                            // DesignerColor.SimpleStringParse, with black as its first argument.
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out _))
                            {
                                // 後方互換。これはColorTranslator.FromHtml()で解析できないフォーマット
                                m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            {
                                m_fontColor = DesignerColor.SimpleStringParse(fontColorDefault, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_BACK_COLOR)
                        {
                            // Same two-way parse as the font color above.
                            Color backColorDefault = Color.Black;
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out _))
                            {
                                // 後方互換。これはColorTranslator.FromHtml()で解析できないフォーマット
                                m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            {
                                m_backColor = DesignerColor.SimpleStringParse(backColorDefault, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_FORE_COLOR)
                        {
                            // Same two-way parse as the font color above.
                            Color foreColorDefault = Color.Black;
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out _))
                            {
                                // 後方互換。これはColorTranslator.FromHtml()で解析できないフォーマット
                                m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            {
                                m_foreColor = DesignerColor.SimpleStringParse(foreColorDefault, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_BORDER_COLOR)
                        {
                            // Same two-way parse as the font color above.
                            Color borderColorDefault = Color.Black;
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out _))
                            {
                                // 後方互換。これはColorTranslator.FromHtml()で解析できないフォーマット
                                m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            {
                                m_borderColor = DesignerColor.SimpleStringParse(borderColorDefault, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_BRUSH_STYLE)
                        {
                            m_brushStyle = elm.InnerText;
                        }
                        else if (elm.Name == TAG_OUTPUT_WIRING_STEP)
                        {
                            float.TryParse(elm.InnerText, out m_outputWiringStep);
                        }
                        else if (elm.Name == TAG_INPUT_WIRING_STEP)
                        {
                            float.TryParse(elm.InnerText, out m_inputWiringStep);
                        }
                        else if (elm.Name == TAG_WIDTH)
                        {
                            float.TryParse(elm.InnerText, out m_width);
                        }
                        else if (elm.Name == TAG_HEIGHT)
                        {
                            float.TryParse(elm.InnerText, out m_height);
                        }
                        else if (elm.Name == TAG_HIDDEN_WIDTH)
                        {
                            float.TryParse(elm.InnerText, out m_hiddenWidth);
                        }
                        else if (elm.Name == TAG_HIDDEN_HEIGHT)
                        {
                            float.TryParse(elm.InnerText, out m_hiddenHeight);
                        }
                        else if (elm.Name == TAG_EXPANDED)
                        {
                            bool.TryParse(elm.InnerText, out m_expanded);
                        }
                        else
                        {
                            // Elements with no branch above, including LabelMaxNum and LabelRegExp
                            // if present, are passed on with their name and text.
                            AddUnknownStyle(elm.Name, elm.InnerText);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// スタイルの初期化
        /// </summary>
        public override bool ResetStyle()
        {
            // Reloads only the eighteen style values from the definition file at FilePath,
            // replacing values from LoadStyle or the setters. Labels, device types and interfaces
            // stay as they are, and nothing is written to disk. As in Build, a missing style
            // element returns false. A bad color throws and returns false after the font fields
            // above it have already been overwritten.
            try
            {
                // XMLファイルがなければ終了.
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                // XMLドキュメントを開く.
                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }
                doc.Load(FilePath);
                if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }
                XmlElement rootElm = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // とりあえず組み込み.
                XmlElement fontNameElm = rootElm.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = rootElm.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = rootElm.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = rootElm.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = rootElm.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = rootElm.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = rootElm.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = rootElm.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm = rootElm.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = rootElm.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm = rootElm.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStepElm = rootElm.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElm = rootElm.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement widthElm = rootElm.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = rootElm.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement hiddenWidthElm = rootElm.GetElementsByTagName(TAG_HIDDEN_WIDTH)[0] as XmlElement;
                XmlElement hiddenHeightElm = rootElm.GetElementsByTagName(TAG_HIDDEN_HEIGHT)[0] as XmlElement;
                XmlElement expandedElm = rootElm.GetElementsByTagName(TAG_EXPANDED)[0] as XmlElement;
                // The two label elements are not required here, unlike in Build.
                if (fontNameElm == null || fontSizeElm == null || fontBoldElm == null || fontItalicElm == null || fontStrikeoutElm == null || fontUnderlineElm == null || fontColorElm == null || backColorElm == null || foreColorElm == null || borderColorElm == null || brushStyleElm == null || outputWiringStepElm == null || inputWiringStepElm == null || widthElm == null || heightElm == null || hiddenWidthElm == null || hiddenHeightElm == null || expandedElm == null)
                {
                    return false;
                }
                m_fontName = fontNameElm.InnerText;
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                // Only the hex form that Convert.ToInt32 reads is accepted here; the other text
                // form LoadStyle allows throws and makes this method return false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                m_brushStyle = brushStyleElm.InnerText;
                float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(hiddenWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenWidth);
                float.TryParse(hiddenHeightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenHeight);
                bool.TryParse(expandedElm.InnerText, out m_expanded);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strings start empty and colors start as Color.Empty before Build; numbers and flags
        /// start at 0 and false.
        /// </summary>
        private string m_fontName = string.Empty;

        private float m_fontSize;

        private bool m_fontBold;

        private bool m_fontItalic;

        private bool m_fontStrikeout;

        private bool m_fontUnderline;

        private Color m_fontColor = Color.Empty;

        private Color m_backColor = Color.Empty;

        private Color m_foreColor = Color.Empty;

        private Color m_borderColor = Color.Empty;

        private string m_brushStyle = string.Empty;

        private float m_outputWiringStep;

        private float m_inputWiringStep;

        private float m_width;

        private float m_height;

        private float m_hiddenWidth;

        private float m_hiddenHeight;

        private bool m_expanded;

        private int m_labelMaxNum;

        private string m_labelRegExp = string.Empty;

        /// <summary>
        /// Points into the document that Build loaded, kept so LoadDeviceType can search it later.
        /// It is null when the file had no DeviceTypes section or Build has not reached that step.
        /// </summary>
        private XmlElement m_deviceTypesElm;

        /// <summary>
        /// Cache of resolved device types keyed by the requested name, which for a template is the
        /// expanded name. LoadDeviceType and LoadDeviceTypes fill it.
        /// </summary>
        private Dictionary<string, DeviceTypeInfo> m_deviceTypeInfoList = new Dictionary<string, DeviceTypeInfo>();

        /// <summary>
        /// One built interface database per distinct interface file path, in the order the paths
        /// were first seen.
        /// </summary>
        private List<DBDanteDeviceInterface> m_dbInterfaces = new List<DBDanteDeviceInterface>();

        /// <summary>
        /// One entry per qualifying Interface element, including elements that share a file.
        /// </summary>
        private List<InterfaceInfo> m_interfaceLists = new List<InterfaceInfo>();
    }
}
