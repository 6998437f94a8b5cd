/*
 * Loads a device definition XML file into queryable state: style defaults, a label limit, device
 * types, interface placements with their built interface databases, and per-model lists of
 * components and processor components. Build must run first. It reads the definition, then builds
 * each referenced interface, component and processor component file, and any failure makes it
 * return false. The model-keyed getters then serve lookups, and lists stored under "common"
 * override whatever model is asked for. SaveStyle and LoadStyle write and read the style fields in
 * an Object.xml under a folder derived from DatabaseKey, and ResetStyle restores those fields from
 * the definition file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;

using Designer.Common;
using System.Globalization;

namespace Designer.Database
{
    /// <summary>
    /// デバイス対応クラス
    /// </summary>
    class DBDevice : DBObject
    {
        // ファイルタグ定義
        private const string TAG_FONT_NAME = "FontName";
        /// <summary>
        /// Element names used in two formats: the device definition file, read by Build and
        /// ResetStyle, and the style file, written by SaveStyle and matched by LoadStyle. Changing
        /// a name here changes how existing files of both kinds are read.
        /// </summary>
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
        private const string TAG_LABEL_MAX_NUM = "LabelMaxNum";

        /// <summary>
        /// Optional wrapper around DeviceType entries. Each entry becomes a DeviceTypeInfo keyed by
        /// its Name.
        /// </summary>
        private const string TAG_DEVICE_TYPES = "DeviceTypes";
        private const string TAG_DEVICE_TYPE = "DeviceType";

        /// <summary>
        /// The Interfaces element is looked up anywhere in the definition document. Each Interface
        /// child names a file relative to the definition file's folder and carries name and offset
        /// attributes.
        /// </summary>
        private const string TAG_INTERFACES = "Interfaces";
        private const string TAG_INTERFACE = "Interface";

        private const string TAG_COMPONENTS_ROOT = "Components"; // "Component"はComponent.xmlのRootでも使用のため別名にする
        private const string TAG_COMPONENT = "Component";
        /// <summary>
        /// Entries with this tag name component list files that feed the processor component lists
        /// instead of the plain component lists. The same optional model attribute applies to them.
        /// </summary>
        private const string TAG_PROCESSOR_COMPONENT = "ProcessorComponent";

        // ファイル属性定義
        private const string ATTR_KEY_MODEL = "model";
        private const string ATTR_KEY_NAME = "name";
		private const string ATTR_KEY_FROM = "from";
        /// <summary>
        /// Optional attributes of a Component entry inside a component list file. ch is parsed as
        /// an integer channel, which is 0 when the attribute is absent or not a number. ch_name is
        /// passed through as text and is empty when absent.
        /// </summary>
        private const string ATTR_KEY_COMPONENT_CH_INDEX = "ch";
        private const string ATTR_KEY_COMPONENT_CH_NAME = "ch_name";
        private const string ATTR_KEY_INTERFACE_NAME = "name";
        /// <summary>
        /// These offsets are required on an Interface entry together with its name. An entry
        /// lacking any of the three is skipped, and offsets that are not integers throw while being
        /// parsed.
        /// </summary>
        private const string ATTR_KEY_INTERFACE_OFFSET_X = "offset_x";
        private const string ATTR_KEY_INTERFACE_OFFSET_Y = "offset_y";

        // コンポーネントのモデル指定："common"はどんな製品にも適応されることを意味する
        private const string MODEL_COMMON = "common";

        /// <summary>
        /// Style fields are filled by Build and ResetStyle from the definition file, overwritten by
        /// LoadStyle from the style file, and written out by SaveStyle. Until Build runs they hold
        /// empty text, zero numbers, false flags and Color.Empty.
        /// </summary>
        private string m_fontName = "";
        private float m_fontSize;
        private bool m_fontBold;
        private bool m_fontItalic;
        private bool m_fontStrikeout;
        private bool m_fontUnderline;
        private Color m_fontColor = Color.Empty;
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Empty;
        private Color m_borderColor = Color.Empty;
		private string m_brushStyle = "";
        private float m_outputWiringStep;
        private float m_inputWiringStep;
        private float m_width;
        private float m_height;
        private float m_hiddenWidth;
        private float m_hiddenHeight;
        private bool m_expanded;

        /// <summary>
        /// Only Build assigns this field, from the definition file. The style methods never read or
        /// write it, and the property has no setter.
        /// </summary>
        private int m_labelMaxNum = 0;
        /// <summary>
        /// FontName属性を取得します。
        /// </summary>
        public string FontName { get { return m_fontName; } set { m_fontName = value; } }
        /// <summary>
        /// FontSize属性を取得します。
        /// </summary>
        public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        /// <summary>
        /// FontBold属性を取得します。
        /// </summary>
        public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }
        /// <summary>
        /// FontItalic属性を取得します。
        /// </summary>
        public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }
        /// <summary>
        /// FontStrikeout属性を取得します。
        /// </summary>
        public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }
        /// <summary>
        /// FontUnderline属性を取得します。
        /// </summary>
        public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }
        /// <summary>
        /// FontColor属性を取得します。
        /// </summary>
        public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }
        /// <summary>
        /// BackColor属性を取得します。
        /// </summary>
        public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }
        /// <summary>
        /// ForeColor属性を取得します。
        /// </summary>
        public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }

        /// <summary>
        /// Border color and brush style follow the same load, save and reset paths as the other
        /// style fields. The brush style is kept as the raw element text without any check.
        /// </summary>
        public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }
        public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }

        /// <summary>
        /// Processor component lists keyed by model name, each filled once by
        /// LoadProcessorComponentList. The key "common" holds entries that have no model attribute
        /// and, when present, is returned for every model.
        /// </summary>
        Dictionary<string, List<DBProcessorComponent>> m_modelProcessorComponents = new Dictionary<string, List<DBProcessorComponent>>();
        /// <summary>
        /// Component lists keyed by model name in the same way. LoadComponentList fills them and
        /// also builds the memory name table for the same model.
        /// </summary>
        Dictionary<string, List<DBComponent>> m_modelComponents = new Dictionary<string, List<DBComponent>>();
        /// <summary>
        /// OutputWiringStep属性を取得します。
        /// </summary>
        public float OutputWiringStep { get { return m_outputWiringStep; } set { m_outputWiringStep = value; } }
        /// <summary>
        /// InputWiringStep属性を取得します。
        /// </summary>
        public float InputWiringStep { get { return m_inputWiringStep; } set { m_inputWiringStep = value; } }

        /// <summary>
        /// Width属性を取得します。
        /// </summary>
        public float Width { get { return m_width; } set { m_width = value; } }
        /// <summary>
        /// Height属性を取得します。
        /// </summary>
        public float Height { get { return m_height; } set { m_height = value; } }
        /// <summary>
        /// HiddenWidth属性を取得します。
        /// </summary>
        public float HiddenWidth { get { return m_hiddenWidth; } set { m_hiddenWidth = value; } }
        /// <summary>
        /// HiddenHeight属性を取得します。
        /// </summary>
        public float HiddenHeight { get { return m_hiddenHeight; } set { m_hiddenHeight = value; } }
        /// <summary>
        /// Expanded属性を取得します。
        /// </summary>
        public bool Expanded { get { return m_expanded; } set { m_expanded = value; } }
        /// <summary>
        /// LabelMaxNum属性を取得します。
        /// </summary>
        public int LabelMaxNum { get { return m_labelMaxNum; } }

        /// <summary>
        /// DeviceTypeInfoList属性を取得します。
        /// </summary>
        private Dictionary<string, DeviceTypeInfo> m_deviceTypeInfoList = new Dictionary<string, DeviceTypeInfo>();
        /// <summary>
        /// DeviceTypeInfoList属性を取得します。
        /// </summary>
        public Dictionary<string, DeviceTypeInfo> DeviceTypeInfoList { get { return m_deviceTypeInfoList; } }

        /// <summary>
        /// 指定したモデルのデバイスタイプ情報（DeviceTypeInfo）を取得する
        /// </summary>
        public DeviceTypeInfo GetDeviceTypeInfo(string model)
        {
            // Returns null rather than throwing for a model with no entry. A null model makes the
            // dictionary lookup throw ArgumentNullException.
            if (!m_deviceTypeInfoList.ContainsKey(model))
            {
                return null;
            }
            return m_deviceTypeInfoList[model];
        }

        /// <summary>
        /// InterfaceDatabases属性を取得します。
        /// </summary>
        private List<DBDeviceInterface> m_dbInterfaces = new List<DBDeviceInterface>();
        /// <summary>
        /// InterfaceDatabases属性を取得します。
        /// </summary>
        public List<DBDeviceInterface> InterfaceDatabases { get { return m_dbInterfaces; } }
        /// <summary>
        /// InterfaceLists属性を取得します。
        /// </summary>
        private List<InterfaceInfo> m_interfaceLists = new List<InterfaceInfo>();
        /// <summary>
        /// InterfaceLists属性を取得します。
        /// </summary>
        public List<InterfaceInfo> InterfaceInfoList { get { return m_interfaceLists; } }

        /// <summary>
        /// 指定したモデルのプロセッサーコンポーネントリスト（DBProcessorComponent）を取得する
        /// </summary>
        public List<DBProcessorComponent> GetProcessorComponents(string model)
        {
            // A common list overrides the model argument entirely. Once a list was loaded without
            // a model attribute, every model, known or not, gets that same list.
            if (m_modelProcessorComponents.ContainsKey(MODEL_COMMON))
            {
                return m_modelProcessorComponents[MODEL_COMMON];
            }
            // An unknown model yields a new empty list that is not stored, so anything a caller
            // adds to it is lost.
            if (!m_modelProcessorComponents.ContainsKey(model))
            {
                return new List<DBProcessorComponent>();
            }
            // The stored list itself is returned, so changes a caller makes to it show up in later
            // lookups.
            return m_modelProcessorComponents[model];
        }
        /// <summary>
        /// Searches the list chosen by GetProcessorComponents, so a common list wins over the
        /// model's own list. It returns the first entry whose DatabaseKey equals cptDbKey, or null
        /// when none matches. The comparison is ordinal and case-sensitive.
        /// </summary>
        public DBProcessorComponent GetProcessorComponent(string model, string cptDbKey)
        {
            DBProcessorComponent retVal = null;
            List<DBProcessorComponent> components = GetProcessorComponents(model);
            if (components == null) return retVal;

            // キー一致のプロセッサーコンポーネント情報をリターンする
            foreach (DBProcessorComponent component in components)
            {
                if (component == null) continue;
                if (component.DatabaseKey != cptDbKey) continue;
                retVal = component;
                break;
            }
            return retVal;
        }

        /// <summary>
        /// 指定したモデルのコンポーネントリスト（DBComponent）を取得する
        /// </summary>
        public List<DBComponent> GetComponents(string model)
        {
            // Uses the same precedence as GetProcessorComponents: the common list first, then the
            // model's own list, otherwise a fresh empty list.
            if (m_modelComponents.ContainsKey(MODEL_COMMON))
            {
                return m_modelComponents[MODEL_COMMON];
            }
            if (!m_modelComponents.ContainsKey(model))
            {
                return new List<DBComponent>();
            }
            return m_modelComponents[model];
        }
        /// <summary>
        /// Finds the first entry in the list from GetComponents whose DatabaseKey matches, ignoring
        /// the channel. When a component appears with several channels, the entry listed first in
        /// the component list file is returned.
        /// </summary>
        public DBComponent GetComponent(string model, string cptDbKey)
        {
            DBComponent retVal = null;
            List<DBComponent> components = GetComponents(model);
            if (components == null) return retVal;

            // キー一致のコンポーネント情報をリターンする
            foreach (DBComponent component in components)
            {
                if (component == null) continue;
                if (component.DatabaseKey != cptDbKey) continue;
                retVal = component;
                break;
            }
            return retVal;
        }
        /// <summary>
        /// Narrows the match to one channel: an entry must have a DatabaseKey equal to cptName and
        /// a ChannelIndex equal to ch. For example, with key k listed at ch 0 and again at ch 1,
        /// the call (k, 1) returns the second entry and (k, 2) returns null.
        /// </summary>
        public DBComponent GetComponent(string model, string cptName, int ch)
        {
            DBComponent retVal = null;
            List<DBComponent> components = GetComponents(model);
            if (components == null) return retVal;

            // キーとチャンネル一致のコンポーネント情報をリターンする
            foreach (DBComponent component in components)
            {
                if (component == null) continue;
                if (component.DatabaseKey != cptName) continue;
                if (component.ChannelIndex != ch) continue;
                retVal = component;
                break;
            }
            return retVal;
        }

        /// <summary>
        /// For each model, maps memory address text to a memory name. The map is gathered from the
        /// Memories of every component in that model's component list.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> m_modelMemoryNames = new Dictionary<string, Dictionary<string, string>>();
        public string GetMemoryName(string model, string memoryAddr)
        {
            // As with the component lists, a common table replaces whatever model was asked for.
            if (m_modelMemoryNames.ContainsKey(MODEL_COMMON))
            {
                model = MODEL_COMMON;
            }
            // An unknown model and an unknown address both yield an empty string, never null.
            if (!m_modelMemoryNames.ContainsKey(model))
            {
                return "";
            }

            Dictionary<string, string> components = m_modelMemoryNames[model];
            if (!components.ContainsKey(memoryAddr))
            {
                return "";
            }
            return components[memoryAddr];
        }
        /// <summary>
        /// DBDeviceコンストラクタ
        /// </summary>
        /// <param name="path">物理ファイルパス</param>
        public DBDevice(string path, DesignerDatabase database)
            : base(path, database)
        {
        }

        /// <summary>
        /// スタイル情報の格納ディレクトリを取得します
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                // Each colon in DatabaseKey becomes a folder separator under the Object folder. A
                // key "a:b" maps to the database's StyleDirPath + "/Object/a/b", and "a:b:c" maps
                // to ".../Object/a/b/c".
                string styleDbKey = DatabaseKey.Replace(":", "/");
                return this.Database.StyleDirPath + "/Object/" + styleDbKey;
            }
        }
        /// <summary>
        /// 従来のスタイル情報の格納ファイルパスを取得します
        /// </summary>
        public string LegacyStyleFilePath
        {
            get
            {
                // DatabaseKey -> filePath
                string[] splitKeys = DatabaseKey.Split(':');
                // Only a key with exactly one colon has a legacy path. For "a:b" the path is
                // StyleDirPath + "/b/Object.xml", with the first part dropped. Any other key
                // yields an empty string, which File.Exists in LoadStyle reports as missing.
                if (splitKeys.Count() != 2)
                {
                    return "";
                }
                return this.Database.StyleDirPath + "/" + splitKeys[1] + "/Object.xml";
            }
        }

        /// <summary>
        /// データベースファイルからデータベースを構築
        /// </summary>
        /// <returns>成功で真を返す</returns>
        public override bool Build()
        {
            // The whole load runs inside one try block. The base class's Build runs first, and if
            // it fails the method stops before the file is opened.
            try
            {
                // 既定の処理に成功したか確認
                if (!base.Build())
                {
                    return false;
                }

                // ファイルのロードを行うのでパスが存在するか確認
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                // XMLファイルのロードに失敗してないか確認
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }
                // Load throws on a malformed or unreadable file, and the catch at the end turns
                // that exception into a false result.
                xmlDoc.Load(FilePath);

                // ルートタグが無いファイルは対応しないので弾く
                if (0 >= xmlDoc.GetElementsByTagName(TAG_ROOT).Count)
                {
                    return false;
                }

                // ルートタグのキャストに失敗してないか確認
                XmlElement rootElm = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // 各タグの要素取得に失敗してないか確認
                XmlElement fontNameElm = rootElm.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                // GetElementsByTagName searches every descendant of the root, not only its direct
                // children, and indexing past the end of the returned list gives null. Each line
                // therefore takes the first matching element anywhere below the root, or null when
                // the tag is absent.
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
                // Every one of these tags is required, including LabelMaxNum. A definition lacking
                // any of them fails Build before any field is set.
                if (fontNameElm == null
                    || fontSizeElm == null
                    || fontBoldElm == null
                    || fontItalicElm == null
                    || fontStrikeoutElm == null
                    || fontUnderlineElm == null
                    || fontColorElm == null
                    || backColorElm == null
                    || foreColorElm == null
					|| borderColorElm == null
					|| brushStyleElm == null
                    || outputWiringStepElm == null
                    || inputWiringStepElm == null
                    || widthElm == null
                    || heightElm == null
                    || hiddenWidthElm == null
                    || hiddenHeightElm == null
                    || expandedElm == null
                    || labelMaxNumElm == null
                    )
                {
                    return false;
                }

                // Fields are assigned one at a time. A bad color text below throws after the font
                // fields are already set, and those earlier values remain.
                m_fontName = fontNameElm.InnerText;
                // Numbers are parsed with the invariant culture, so the decimal separator is '.'.
                // Text that does not parse sets the field to 0 and does not fail the build.
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // bool.TryParse accepts "true" or "false" in any letter case. Any other text sets
                // the flag to false.
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                // Colors are hex ARGB text, with or without a 0x prefix. Convert.ToInt32 in base
                // 16 reads eight digits as a two's-complement value, so "0xFF0000FF" becomes
                // -16776961, an opaque blue. Text that is not hex throws and fails the whole
                // Build.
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
                // LabelMaxNum text that is not a number becomes 0.
                int.TryParse(labelMaxNumElm.InnerText, out m_labelMaxNum);

                // デバイスタイプ（本体デバイスかモジュール等）を取得する
                if (0 < rootElm.GetElementsByTagName(TAG_DEVICE_TYPES).Count)
                {

                    // Only the first DeviceTypes element is loaded. A duplicate DeviceType name
                    // makes Dictionary.Add throw, and the catch below turns that into false.
                    XmlElement devTypesElm = rootElm.GetElementsByTagName(TAG_DEVICE_TYPES)[0] as XmlElement;
                    if (devTypesElm != null)
                    {
                        if (!LoadDeviceTypes(devTypesElm))
                        {
                            return false;
                        }
                    }
                }

                // Unlike the other lookups, this one searches the whole document rather than the
                // root. A missing Interfaces element is allowed: the indexer gives null and the
                // interface step is skipped.
                XmlElement intereceElm = xmlDoc.GetElementsByTagName(TAG_INTERFACES)[0] as XmlElement;
                if (intereceElm != null)
                {
                    if (!LoadInterfaces(intereceElm))
                    {
                        return false;
                    }
                }
                // Each Component element below the root names a component list file. An entry with
                // a model attribute is stored under that model, and one without is stored under
                // "common". Because LoadComponentList adds the model with Dictionary.Add, a second
                // entry for the same model, or a second entry without a model, fails that load and
                // makes Build return false.
                foreach (var cptElm in rootElm.GetElementsByTagName(TAG_COMPONENT))
                {
                    XmlElement componentElm = cptElm as XmlElement;
                    if (componentElm == null) continue;
                    if (componentElm.HasAttribute(ATTR_KEY_MODEL))
                    {
                        // The path is joined with '/' exactly as written. The inner text is not
                        // trimmed, so any whitespace around it becomes part of the file name.
                        if (!LoadComponentList(componentElm.Attributes[ATTR_KEY_MODEL].Value, Path.GetDirectoryName(FilePath) + "/" + componentElm.InnerText)) return false;
                        continue;
                    }
                    if (!LoadComponentList(MODEL_COMMON, Path.GetDirectoryName(FilePath) + "/" + componentElm.InnerText)) return false;
                }
                // ProcessorComponent entries follow the same model and path rules and feed the
                // processor component lists. They are loaded after the plain components, but
                // nothing in them depends on the plain component lists.
                foreach (var cptElm in rootElm.GetElementsByTagName(TAG_PROCESSOR_COMPONENT))
                {
                    XmlElement componentElm = cptElm as XmlElement;
                    if (componentElm == null) continue;
                    if (componentElm.HasAttribute(ATTR_KEY_MODEL))
                    {
                        if (!LoadProcessorComponentList(componentElm.Attributes[ATTR_KEY_MODEL].Value, Path.GetDirectoryName(FilePath) + "/" + componentElm.InnerText)) return false;
                        continue;
                    }
                    if (!LoadProcessorComponentList(MODEL_COMMON, Path.GetDirectoryName(FilePath) + "/" + componentElm.InnerText)) return false;
                }
            }
            catch (Exception)
            {
                // An exception from loading, parsing or a nested build ends here as false.
                // Whatever was already stored in the fields, lists and dictionaries stays as it
                // was.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one DeviceTypeInfo for each DeviceType element found anywhere below elm, keyed by
        /// the info's Name. Build calls it inside its try block, so an exception here reaches
        /// Build's catch.
        /// </summary>
        protected virtual bool LoadDeviceTypes(XmlElement elm)
        {
            if (elm == null)
            {
                return false;
            }

            foreach (var devTypeElm in elm.GetElementsByTagName(TAG_DEVICE_TYPE))
            {
                XmlElement devType = devTypeElm as XmlElement;
                if (devType == null)
                {
                    return false;
                }
                DeviceTypeInfo ifInfo = new DeviceTypeInfo(devType);
                // Device type names must be unique within one device, because a duplicate name
                // makes Add throw.
                m_deviceTypeInfoList.Add(ifInfo.Name, ifInfo);
            }

            return true;
        }

        /// <summary>
        /// Records an InterfaceInfo for every complete Interface entry and builds one
        /// DBDeviceInterface for each distinct referenced file. Two entries naming the same file
        /// therefore give two InterfaceInfo items but only one interface database.
        /// </summary>
        protected virtual bool LoadInterfaces(XmlElement elm)
        {
            if (elm == null)
            {
                return false;
            }

            // Holds the paths already built during this call. Paths are compared as exact strings.
            List<string> loadedInterfaceFilePath = new List<string>();

            foreach (var ifElm in elm.GetElementsByTagName(TAG_INTERFACE))
            {
                XmlElement ifs = ifElm as XmlElement;
                if (ifs == null)
                {
                    return false;
                }

                // Entries missing name, offset_x or offset_y are skipped without error, and
                // neither an InterfaceInfo nor a database is created for them.
                if (!ifs.HasAttribute(ATTR_KEY_INTERFACE_NAME) || !ifs.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_X) ||
                  !ifs.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_Y))
                {
                    continue;
                }

                string ifName = ifs.Attributes[ATTR_KEY_INTERFACE_NAME].Value;
                // int.Parse throws on an offset that is not an integer. The exception is not
                // caught here; when Build is the caller, Build's catch handles it.
                int offsetX = int.Parse(ifs.Attributes[ATTR_KEY_INTERFACE_OFFSET_X].Value);
                int offsetY = int.Parse(ifs.Attributes[ATTR_KEY_INTERFACE_OFFSET_Y].Value);
                InterfaceInfo ifInfo = new InterfaceInfo(ifName, offsetX, offsetY);
                // The placement is added to the list before its referenced file is built.
                m_interfaceLists.Add(ifInfo);

                // The interface file path is relative to the definition file's folder, and the
                // inner text is used as written.
                string interfaceFilePath = Path.GetDirectoryName(FilePath) + "/" + ifs.InnerText;

                if (!loadedInterfaceFilePath.Contains(interfaceFilePath))
                {
                    DBDeviceInterface dbInterface = new DBDeviceInterface(interfaceFilePath, Database);
                    if (dbInterface == null)
                    {
                        return false;
                    }

                    // データベースの構築に失敗してないか確認
                    if (!dbInterface.Build())
                    {
                        // If any interface file fails to build, the whole interface load returns
                        // false.
                        return false;
                    }

                    m_dbInterfaces.Add(dbInterface);
                    loadedInterfaceFilePath.Add(interfaceFilePath);
                }
            }
            return true;
        }



        /// <summary>
        /// Reads one component list file whose root is a Components element, builds a DBComponent
        /// for each Component entry, and stores the list under the given model. It then derives
        /// that model's memory name table. A missing file, a missing root, a failed component build
        /// or any exception returns false.
        /// </summary>
        protected virtual bool LoadComponentList(string model, string filePath)
        {
            try
            {
                // ファイルのロードを行うのでパスが存在するか確認
                if (!File.Exists(filePath))
                {
                    return false;
                }

                // XMLファイルのロードに失敗してないか確認
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);

                // ルートタグが無いファイルは対応しないので弾く
                if (0 >= xmlDoc.GetElementsByTagName(TAG_COMPONENTS_ROOT).Count)
                {
                    return false;
                }

                // ルートタグのキャストに失敗してないか確認
                XmlElement rootElm = xmlDoc.GetElementsByTagName(TAG_COMPONENTS_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                List<DBComponent> tmpList = new List<DBComponent>();

                // Each entry's text is a component file path relative to the component list file's
                // folder, not the device file's folder.
                foreach (var cptElm in rootElm.GetElementsByTagName(TAG_COMPONENT))
                {
                    XmlElement componentElm = cptElm as XmlElement;
                    if (componentElm == null)
                    {
                        continue;
                    }

                    // Defaults used when the attributes are missing: channel 0 and an empty
                    // channel name. A ch value that is not a number also ends up as 0.
                    int ch = 0;
                    string name = string.Empty;

                    if (componentElm.HasAttribute(ATTR_KEY_COMPONENT_CH_INDEX))
                    {
                        int.TryParse(componentElm.Attributes[ATTR_KEY_COMPONENT_CH_INDEX].Value, out ch);
                    }
                    if (componentElm.HasAttribute(ATTR_KEY_COMPONENT_CH_NAME))
                    {
                        name = componentElm.Attributes[ATTR_KEY_COMPONENT_CH_NAME].Value;
                    }
                    DBComponent component = new DBComponent((Path.GetDirectoryName(filePath) + "/" + componentElm.InnerText), Database, ch, name);
                    if (component == null)
                    {
                        return false;
                    }

                    // データベースの構築に失敗してないか確認
                    if (!component.Build())
                    {
                        return false;
                    }

                    tmpList.Add(component);
                }
                // The list is stored only after every entry has built, so a failure leaves no
                // entry for this model. Add throws for a model that is already present, and the
                // catch turns that into false.
                m_modelComponents.Add(model, tmpList);

                // When two memories share an address, the first one in list order wins. For
                // example, memories (A1, x) and then (A1, y) map A1 to x.
                Dictionary<string, string> memoryNames = new Dictionary<string, string>();
                foreach (DBComponent component in tmpList)
                {
                    foreach (MemoryInfo info in component.Memories)
                    {
                        if (!memoryNames.ContainsKey(info.Address))
                        {
                            memoryNames.Add(info.Address, info.Name);
                        }
                    }
                }
                if (!m_modelMemoryNames.ContainsKey(model))
                {
                    m_modelMemoryNames.Add(model, memoryNames);
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Works like LoadComponentList for processor components, with three differences. An entry
        /// whose file does not exist is skipped rather than failing, no channel attributes are
        /// read, and no memory name table is built.
        /// </summary>
        protected virtual bool LoadProcessorComponentList(string model, string filePath)
        {
            try
            {
                // ファイルのロードを行うのでパスが存在するか確認
                if (!File.Exists(filePath))
                {
                    return false;
                }

                // XMLファイルのロードに失敗してないか確認
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);

                // ルートタグが無いファイルは対応しないので弾く
                if (0 >= xmlDoc.GetElementsByTagName(TAG_COMPONENTS_ROOT).Count)
                {
                    return false;
                }

                // ルートタグのキャストに失敗してないか確認
                XmlElement rootElm = xmlDoc.GetElementsByTagName(TAG_COMPONENTS_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                List<DBProcessorComponent> tmpList = new List<DBProcessorComponent>();

                foreach (var cptElm in rootElm.GetElementsByTagName(TAG_COMPONENT))
                {
                    XmlElement componentElm = cptElm as XmlElement;
                    if (componentElm == null)
                    {
                        continue;
                    }

                    string filePath_ = Path.GetDirectoryName(filePath) + "/" + componentElm.InnerText;
                    if (!File.Exists(filePath_))
                    {
                        continue;
                    }
                    DBProcessorComponent processorComponent = new DBProcessorComponent(filePath_, Database);
                    if (processorComponent == null)
                    {
                        return false;
                    }

                    // データベースの構築に失敗してないか確認
                    if (!processorComponent.Build())
                    {
                        return false;
                    }

                    tmpList.Add(processorComponent);
                }
                // The list is stored only after every existing entry has built. A duplicate model
                // key throws and the method returns false.
                m_modelProcessorComponents.Add(model, tmpList);

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// スタイル情報の書き出し
        /// </summary>
        /// <returns>スタイル情報の書き出しに成功で真を返す</returns>
        public override bool SaveStyle()
        {
            // Writes the current style fields in a fixed order, followed by the unknown style
            // entries, to Object.xml in StyleDirPath. It always writes to this new location and
            // never to the legacy path. Any exception returns false.
            try
            {
                // ディレクトリが存在するか確認
                string styleDirPath = StyleDirPath;
                // CreateDirectory creates every missing level of the path, including the nested
                // folders produced by a multi-part DatabaseKey.
                if (!Directory.Exists(styleDirPath))
                {
                    Directory.CreateDirectory(styleDirPath);
                }

                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                // The root uses the same TAG_ROOT name that Build requires in the definition file.
                // LoadStyle, however, accepts any name for the first element.
                XmlElement rootElm = xmlDoc.CreateElement(TAG_ROOT);
                if (rootElm == null)
                {
                    return false;
                }

                XmlElement fontNameElm = xmlDoc.CreateElement(TAG_FONT_NAME);
                if (fontNameElm == null)
                {
                    return false;
                }
                fontNameElm.InnerText = m_fontName;
                rootElm.AppendChild(fontNameElm);

                XmlElement fontSizeElm = xmlDoc.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElm == null)
                {
                    return false;
                }
                // Numbers are written in the current culture's format, which matches LoadStyle's
                // current-culture parse. Build and ResetStyle parse the definition file with the
                // invariant culture instead.
                fontSizeElm.InnerText = m_fontSize.ToString();
                rootElm.AppendChild(fontSizeElm);

                XmlElement fontBoldElm = xmlDoc.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElm == null)
                {
                    return false;
                }
                // Flags are written as lowercase "true" or "false". bool.TryParse ignores letter
                // case, so either form reads back.
                fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
                rootElm.AppendChild(fontBoldElm);

                XmlElement fontItalicElm = xmlDoc.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElm == null)
                {
                    return false;
                }
                fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
                rootElm.AppendChild(fontItalicElm);

                XmlElement fontStrikeoutElm = xmlDoc.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElm == null)
                {
                    return false;
                }
                fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
                rootElm.AppendChild(fontStrikeoutElm);

                XmlElement fontUnderlineElm = xmlDoc.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElm == null)
                {
                    return false;
                }
                fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
                rootElm.AppendChild(fontUnderlineElm);

                XmlElement fontColorElm = xmlDoc.CreateElement(TAG_FONT_COLOR);
                if (fontColorElm == null)
                {
                    return false;
                }
                // A color is written as "0x" followed by its ARGB value in hex. ToString("X2") on
                // a negative int prints all eight digits, so opaque blue becomes "0xFF0000FF".
                // Color.Empty has an ARGB value of 0, so it is written as "0x00" and loads back as
                // transparent black rather than Color.Empty.
                fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                rootElm.AppendChild(fontColorElm);

                XmlElement backColorElm = xmlDoc.CreateElement(TAG_BACK_COLOR);
                if (backColorElm == null)
                {
                    return false;
                }
                backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                rootElm.AppendChild(backColorElm);

                XmlElement foreColorElm = xmlDoc.CreateElement(TAG_FORE_COLOR);
                if (foreColorElm == null)
                {
                    return false;
                }
                foreColorElm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                rootElm.AppendChild(foreColorElm);

				XmlElement borderColorElm = xmlDoc.CreateElement(TAG_BORDER_COLOR);
				if (borderColorElm == null)
				{
					return false;
				}
				borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
				rootElm.AppendChild(borderColorElm);

				XmlElement brushStyleElm = xmlDoc.CreateElement(TAG_BRUSH_STYLE);
				if (brushStyleElm == null)
				{
					return false;
				}
				brushStyleElm.InnerText = m_brushStyle;
				rootElm.AppendChild(brushStyleElm);

				XmlElement outputWiringStepElm = xmlDoc.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (outputWiringStepElm == null)
                {
                    return false;
                }
                outputWiringStepElm.InnerText = m_outputWiringStep.ToString();
                rootElm.AppendChild(outputWiringStepElm);

                XmlElement inputWiringStepElm = xmlDoc.CreateElement(TAG_INPUT_WIRING_STEP);
                if (inputWiringStepElm == null)
                {
                    return false;
                }
                inputWiringStepElm.InnerText = m_inputWiringStep.ToString();
                rootElm.AppendChild(inputWiringStepElm);

                XmlElement widthElm = xmlDoc.CreateElement(TAG_WIDTH);
                if (widthElm == null)
                {
                    return false;
                }
                widthElm.InnerText = m_width.ToString();
                rootElm.AppendChild(widthElm);

                XmlElement heightElm = xmlDoc.CreateElement(TAG_HEIGHT);
                if (heightElm == null)
                {
                    return false;
                }
                heightElm.InnerText = m_height.ToString();
                rootElm.AppendChild(heightElm);

                XmlElement hiddenWidthElm = xmlDoc.CreateElement(TAG_HIDDEN_WIDTH);
                if (hiddenWidthElm == null)
                {
                    return false;
                }
                hiddenWidthElm.InnerText = m_hiddenWidth.ToString();
                rootElm.AppendChild(hiddenWidthElm);

                XmlElement hiddenHeightElm = xmlDoc.CreateElement(TAG_HIDDEN_HEIGHT);
                if (hiddenHeightElm == null)
                {
                    return false;
                }
                hiddenHeightElm.InnerText = m_hiddenHeight.ToString();
                rootElm.AppendChild(hiddenHeightElm);

                XmlElement expandedElm = xmlDoc.CreateElement(TAG_EXPANDED);
                if (expandedElm == null)
                {
                    return false;
                }
                expandedElm.InnerText = m_expanded.ToString().ToLower();
                rootElm.AppendChild(expandedElm);

                // Entries from GetUnknownStyleInfo are appended as elements named by their keys,
                // after the known tags. A key that is not a valid XML name throws, and the method
                // then returns false.
                foreach (var unknownStyleInfo in GetUnknownStyleInfo())
                {
                    XmlElement unknownStyleElm = xmlDoc.CreateElement(unknownStyleInfo.Key);
                    if (unknownStyleElm == null)
                    {
                        return false;
                    }
                    unknownStyleElm.InnerText = unknownStyleInfo.Value;
                    rootElm.AppendChild(unknownStyleElm);
                }

                xmlDoc.AppendChild(rootElm);
                // Save replaces any existing Object.xml in that folder.
                xmlDoc.Save(styleDirPath + "/Object.xml");
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// スタイル情報の読み込み
        /// </summary>
        /// <returns>スタイル情報の読み込みに成功で真を返す</returns>
        public override bool LoadStyle()
        {
            // Applies a saved style file on top of the current field values. The new path under
            // StyleDirPath is tried first, then LegacyStyleFilePath. Only tags present in the file
            // change fields; fields without a tag keep their values from Build or an earlier call.
            try
            {
                string styleFilePath = StyleDirPath + "/Object.xml";
                if (!File.Exists(styleFilePath))
                {
                    styleFilePath = LegacyStyleFilePath;
                    if (!File.Exists(styleFilePath))
                    {
                        // Finding no style file in either place is not an error. The method
                        // returns true and leaves every field unchanged.
                        return true;
                    }
                }

                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                xmlDoc.Load(styleFilePath);

                if (0 >= xmlDoc.ChildNodes.Count)
                {
                    return false;
                }

                // The root is the document's first child node, whatever its name. If that first
                // node is an XML declaration or a comment, the cast fails and the method returns
                // false.
                XmlElement rootElm = xmlDoc.ChildNodes[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // Only element children are read, in document order. If a known tag appears twice,
                // the later value overwrites the earlier one.
                foreach (var styleElm in rootElm.ChildNodes)
                {
                    XmlElement style = styleElm as XmlElement;
                    if (style == null)
                    {
                        continue;
                    }

                    if (style.Name == TAG_FONT_NAME)
                    {
                        m_fontName = style.InnerText;
                    }
                    else if (style.Name == TAG_FONT_SIZE)
                    {
                        // Parsed with the current culture, matching SaveStyle. Text that fails to
                        // parse resets the field to 0 rather than keeping its earlier value.
                        float.TryParse(style.InnerText, out m_fontSize);
                    }
                    else if (style.Name == TAG_FONT_BOLD)
                    {
                        bool.TryParse(style.InnerText, out m_fontBold);
                    }
                    else if (style.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(style.InnerText, out m_fontItalic);
                    }
                    else if (style.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(style.InnerText, out m_fontStrikeout);
                    }
                    else if (style.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(style.InnerText, out m_fontUnderline);
                    }
                    else if (style.Name == TAG_FONT_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int val;
                        // The text counts as numeric when it parses as hex after every "0x" is
                        // removed. "0xFF0000FF", for example, passes, and Convert.ToInt32, which
                        // accepts the prefix, then converts it. Text that is not hex, or is just
                        // "0x", goes to DesignerColor.SimpleStringParse with black as the default.
                        if (int.TryParse(
                            style.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber,
                            null, out val))
                        {
							m_fontColor = Color.FromArgb(Convert.ToInt32(style.InnerText, 16));
                        }
                        else
                        {
                            // V3時代のデータ対応
                            m_fontColor = DesignerColor.SimpleStringParse(defaultColor, style.InnerText);
                        }
                    }
                    else if (style.Name == TAG_BACK_COLOR)
                    {
                        // The background, foreground and border colors use the same
                        // hex-or-fallback rule as the font color.
                        Color defaultColor = Color.Black;
                        int val;
                        if (int.TryParse(
                            style.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber,
                            null, out val))
                        {
                            m_backColor = Color.FromArgb(Convert.ToInt32(style.InnerText, 16));
                        }
                        else
                        {
                            // V3時代のデータ対応
                            m_backColor = DesignerColor.SimpleStringParse(defaultColor, style.InnerText);
                        }
                    }
                    else if (style.Name == TAG_FORE_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int val;
                        if (int.TryParse(
                            style.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber,
                            null, out val))
                        {
                            m_foreColor = Color.FromArgb(Convert.ToInt32(style.InnerText, 16));
                        }
                        else
                        {
                            // V3時代のデータ対応
                            m_foreColor = DesignerColor.SimpleStringParse(defaultColor, style.InnerText);
                        }
                    }
					else if (style.Name == TAG_BORDER_COLOR)
					{
						Color defaultColor = Color.Black;
						int val;
						if (int.TryParse(
							style.InnerText.Replace("0x", ""),
							NumberStyles.HexNumber,
							null, out val))
						{
							m_borderColor = Color.FromArgb(Convert.ToInt32(style.InnerText, 16));
						}
						else
						{
							// V3時代のデータ対応
							m_borderColor = DesignerColor.SimpleStringParse(defaultColor, style.InnerText);
						}
					}
					else if (style.Name == TAG_BRUSH_STYLE)
					{
						// The brush style is taken as raw text, the same as in Build.
						m_brushStyle = style.InnerText;
					}
					else if (style.Name == TAG_OUTPUT_WIRING_STEP)
                    {
                        float.TryParse(style.InnerText, out m_outputWiringStep);
                    }
                    else if (style.Name == TAG_INPUT_WIRING_STEP)
                    {
                        float.TryParse(style.InnerText, out m_inputWiringStep);
                    }
                    else if (style.Name == TAG_WIDTH)
                    {
                        float.TryParse(style.InnerText, out m_width);
                    }
                    else if (style.Name == TAG_HEIGHT)
                    {
                        float.TryParse(style.InnerText, out m_height);
                    }
                    else if (style.Name == TAG_HIDDEN_WIDTH)
                    {
                        float.TryParse(style.InnerText, out m_hiddenWidth);
                    }
                    else if (style.Name == TAG_HIDDEN_HEIGHT)
                    {
                        float.TryParse(style.InnerText, out m_hiddenHeight);
                    }
                    else if (style.Name == TAG_EXPANDED)
                    {
                        bool.TryParse(style.InnerText, out m_expanded);
                    }
                    else
                    {
                        // Any other element, including LabelMaxNum, is passed by name and text to
                        // AddUnknownStyle rather than dropped. SaveStyle writes out whatever
                        // GetUnknownStyleInfo returns, after the known tags.
                        AddUnknownStyle(style.Name, style.InnerText);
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
        /// 装置スタイルリセット
        /// </summary>
        /// <returns>スタイル情報のリセットに成功で真を返す</returns>
        public override bool ResetStyle()
        {
            // Restores the style fields from the device definition file, using Build's required
            // tags and parsing except for LabelMaxNum, which is neither required nor read.
            // Components, interfaces, device types and unknown style entries are not touched.
            try
            {
                // ファイルのロードを行うのでパスが存在するか確認
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                // XMLファイルのロードに失敗してないか確認
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }
                xmlDoc.Load(FilePath);

                // ルートタグが無いファイルは対応しないので弾く
                if (0 >= xmlDoc.GetElementsByTagName(TAG_ROOT).Count)
                {
                    return false;
                }

                // ルートタグのキャストに失敗してないか確認
                XmlElement rootElm = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }

                // 各タグの要素取得に失敗してないか確認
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
                // All eighteen style tags must be present. If any is missing, no field changes and
                // the method returns false.
                if (fontNameElm == null
                    || fontSizeElm == null
                    || fontBoldElm == null
                    || fontItalicElm == null
                    || fontStrikeoutElm == null
                    || fontUnderlineElm == null
                    || fontColorElm == null
                    || backColorElm == null
                    || foreColorElm == null
					|| borderColorElm == null
					|| brushStyleElm == null
					|| outputWiringStepElm == null
                    || inputWiringStepElm == null
                    || widthElm == null
                    || heightElm == null
                    || hiddenWidthElm == null
                    || hiddenHeightElm == null
                    || expandedElm == null
                    )
                {
                    return false;
                }

                m_fontName = fontNameElm.InnerText;
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                // A color that is not hex throws after the earlier fields are already assigned. A
                // failed reset can therefore leave some fields taken from the file and the rest
                // unchanged.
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
    }
}
