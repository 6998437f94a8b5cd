/*
 * Loads one processor component's drawing settings (label, font, colors, brush, size, wiring steps
 * and flags) from its parts XML file in Build. A per-component style file under StyleDirPath can
 * then override, save or restore a subset of those settings through LoadStyle, SaveStyle and
 * ResetStyle. Build keeps the ComponentTypes element but only counts the component types it
 * describes. ComponentTypeInfo objects are built later, on demand, when a GetComponentTypeInfo
 * method asks for a name, a card or the first entry, and are cached in one dictionary keyed by
 * name or by name/card. Build must therefore run before any lookup; until then the kept element is
 * null and every lookup returns null. Build and the style methods catch any exception and return
 * false, while the lookup methods have no catch, so a malformed index attribute reaches their
 * caller as an exception.
 */
using System;
using System.Collections.Generic;
using _IO = System.IO;
using System.Linq;
using System.Xml;
using System.Drawing;
using System.Globalization;
using Designer.Common;

namespace Designer.Database
{
    /// <summary>
    /// One instance describes one device part. DatabaseKey, inherited from DBObject, is a
    /// colon-separated key whose first segment is the series and whose segments also form the style
    /// folder. Label, Width, Height, the flags and the component types come only from the parts
    /// file. Font, colors, brush and wiring steps can afterwards be replaced by LoadStyle, the
    /// setters or ResetStyle.
    /// </summary>
    class DBProcessorComponent : DBObject
    {
        // _タグ文字列
        private const string TAG_LABEL              = "Label";
        /// <summary>
        /// Element names looked up under the Root element of the parts file. Build requires every
        /// tag from Label through InputWiringStep. ResetStyle, SaveStyle and LoadStyle use only the
        /// font, color, brush and wiring-step tags, and the same names are the element names
        /// written to and read from the style file Object.xml.
        /// </summary>
        private const string TAG_FONT_NAME          = "FontName";
        private const string TAG_FONT_SIZE          = "FontSize";
        private const string TAG_FONT_BOLD          = "FontBold";
        private const string TAG_FONT_ITALIC        = "FontItalic";
        private const string TAG_FONT_STRIKEOUT     = "FontStrikeout";
        private const string TAG_FONT_UNDERLINE     = "FontUnderline";
        private const string TAG_FONT_COLOR         = "FontColor";
        private const string TAG_BACK_COLOR         = "BackgroundColor";
        private const string TAG_FORE_COLOR         = "ForegroundColor";
        private const string TAG_BORDER_COLOR       = "BorderColor";
        private const string TAG_BRUSH_STYLE        = "BrushStyle";
        /// <summary>
        /// Width and Height are read only by Build; the style file neither stores nor restores
        /// them, so changes through their setters are lost when the part is rebuilt.
        /// </summary>
        private const string TAG_WIDTH              = "Width";
        private const string TAG_HEIGHT             = "Height";
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        private const string TAG_INPUT_WIRING_STEP  = "InputWiringStep";
        /// <summary>
        /// AssignFlags, FormEdit and ExistParameter are optional in the parts file; when an element
        /// is absent its field keeps its initial value of 0, true or true respectively.
        /// </summary>
        private const string TAG_ASSIGN_FLAGS       = "AssignFlags";
        private const string TAG_FORM_EDIT          = "FormEdit";
        private const string TAG_EXIST_PARAMETER    = "ExistParameter";
        /// <summary>
        /// ComponentTypes wraps any number of ComponentType elements. Each can carry a name
        /// template with {x_num} and/or {y_num} placeholders, inclusive x_min/x_max and y_min/y_max
        /// index ranges, an optional card attribute, and DisabledX, DisabledY or Disabled lists of
        /// comma-separated integers.
        /// </summary>
        private const string TAG_COMPONENT_TYPES    = "ComponentTypes";
        private const string TAG_COMPONENT_TYPE     = "ComponentType";

        /// <summary>_メンバ変数：ラベル文字列</summary>
        private string m_label = string.Empty;
        /// <summary>_メンバ変数：フォント名</summary>
        private string m_fontName = string.Empty;
        /// <summary>_メンバ変数：フォントサイズ</summary>
        private float m_fontSize = 0;
        /// <summary>_メンバ変数：フォント太字フラグ</summary>
        private bool m_fontBold = false;
        /// <summary>_メンバ変数：フォント斜体フラグ</summary>
        private bool m_fontItalic = false;
        /// <summary>_メンバ変数：フォント打ち消し線フラグ</summary>
        private bool m_fontStrikeout = false;
        /// <summary>_メンバ変数：フォント下線フラグ</summary>
        private bool m_fontUnderline = false;
        /// <summary>_メンバ変数：フォントの色</summary>
        private Color m_fontColor = Color.Empty;
        /// <summary>_メンバ変数：背景色</summary>
        private Color m_backColor = Color.Empty;
        /// <summary>_メンバ変数：前景色</summary>
        private Color m_foreColor = Color.Empty;
        /// <summary>_メンバ変数：外周部色</summary>
        private Color m_borderColor = Color.Empty;
        /// <summary>_メンバ変数：塗りつぶし定義名</summary>
        private string m_brushStyle = string.Empty;
        /// <summary>_メンバ変数：部品の幅</summary>
        private float m_width = 0;
        /// <summary>_メンバ変数：部品の高さ</summary>
        private float m_height = 0;
        /// <summary>_メンバ変数：出力の段差</summary>
        private float m_outputWiringStep = 0;
        /// <summary>_メンバ変数：入力の段差</summary>
        private float m_inputWiringStep = 0;
        /// <summary>_メンバ変数：属性情報</summary>
        private uint m_assignFlags = 0;
        /// <summary>_メンバ変数：フォーム上パラメータ編集フラグ</summary>
        private bool m_formEdit = true;
        /// <summary>_メンバ変数：パラメータ管理追加フラグ</summary>
        private bool m_existParam = true;
        /// <summary>_メンバ変数：ComponentType情報一覧</summary>
        private Dictionary<string, ComponentTypeInfo> m_componentTypeInfos = new Dictionary<string, ComponentTypeInfo>();
        /// <summary>_メンバ変数：ComponentType定義要素</summary>
        private XmlElement m_componentTypesElm = null; 
        /// <summary>_メンバ変数：ComponentType定義子要素数</summary>
        private int m_componentTypeInfoCount = 0;
        /// <summary>_メンバ変数：先頭のComponentType情報</summary>
        private ComponentTypeInfo m_firstComponentTypeInfo = null;

        /// <summary>_プロパティ取得：機種シリーズ</summary>
        public string DeviceSeries
        {
            get
            {
                // String.Split always returns at least one element, so the first colon-separated
                // segment is returned: for a key "A:B:C" that is "A", and a key without a colon is
                // returned whole.
                string[] keyChips = DatabaseKey.Split(':');
                if (0 < keyChips.Count())
                {
                    return keyChips[0];
                }

                return string.Empty;
            }
        }

        /// <summary>_プロパティ取得：ラベル文字列</summary>
        public string Label
        {
            // Label has no setter and is filled only by Build; none of the style methods touches
            // it.
            get { return m_label; }
        }

        /// <summary>_プロパティ取得：フォント名</summary>
        public string FontName
        {
            // The setters below change only the in-memory value; nothing reaches disk until
            // SaveStyle writes the style file, and ResetStyle overwrites them with the parts-file
            // values.
            set { m_fontName = value; }
            get { return m_fontName; }
        }

        /// <summary>_プロパティ取得：フォントサイズ</summary>
        public float FontSize
        {
            // Build and ResetStyle parse the font size with the invariant culture, while LoadStyle
            // reads and SaveStyle writes it with the current culture.
            set { m_fontSize = value; }
            get { return m_fontSize; }
        }

        /// <summary>_プロパティ取得：フォント太字フラグ</summary>
        public bool FontBold
        {
            set { m_fontBold = value; }
            get { return m_fontBold; }
        }

        /// <summary>_プロパティ取得：フォント斜体フラグ</summary>
        public bool FontItalic
        {
            set { m_fontItalic = value; }
            get { return m_fontItalic; }
        }

        /// <summary>_プロパティ取得：フォント打ち消し線フラグ</summary>
        public bool FontStrikeout
        {
            set { m_fontStrikeout = value; }
            get { return m_fontStrikeout; }
        }

        /// <summary>_プロパティ取得：フォント下線フラグ</summary>
        public bool FontUnderline
        {
            set { m_fontUnderline = value; }
            get { return m_fontUnderline; }
        }

        /// <summary>_プロパティ取得：フォントの色</summary>
        public Color FontColor
        {
            // Colors are held as full ARGB values; Build and ResetStyle read them from hexadecimal
            // text, and SaveStyle writes them back as 0x-prefixed hexadecimal.
            set { m_fontColor = value; }
            get { return m_fontColor; }
        }

        /// <summary>_プロパティ取得：背景色</summary>
        public Color BackColor
        {
            set { m_backColor = value; }
            get { return m_backColor; }
        }

        /// <summary>_プロパティ取得：前景色</summary>
        public Color ForeColor
        {
            set { m_foreColor = value; }
            get { return m_foreColor; }
        }

        /// <summary>_プロパティ取得：外周部色</summary>
        public Color BorderColor
        {
            set { m_borderColor = value; }
            get { return m_borderColor; }
        }

        /// <summary>_プロパティ取得：塗りつぶし定義名</summary>
        public string BrushStyle
        {
            // The brush style is stored and written as plain text exactly as found in the file,
            // with no check against any known brush definition.
            set { m_brushStyle = value; }
            get { return m_brushStyle; }
        }

        /// <summary>_プロパティ取得：部品の幅</summary>
        public float Width
        {
            set { m_width = value; }
            get { return m_width; }
        }

        /// <summary>_プロパティ取得：部品の高さ</summary>
        public float Height
        {
            set { m_height = value; }
            get { return m_height; }
        }

        /// <summary>_プロパティ取得：出力の段差</summary>
        public float OutputWiringStep
        {
            // Wiring steps follow the same culture split as the font size: invariant culture in
            // Build and ResetStyle, current culture in LoadStyle and SaveStyle.
            set { m_outputWiringStep = value; }
            get { return m_outputWiringStep; }
        }

        /// <summary>_プロパティ取得：入力の段差</summary>
        public float InputWiringStep
        {
            set { m_inputWiringStep = value; }
            get { return m_inputWiringStep; }
        }

        /// <summary>_プロパティ取得：属性情報</summary>
        public uint AssignFlags
        {
            // Parsed from hexadecimal text, so "0x10" and "10" both give 16; stays 0 when the
            // parts file has no AssignFlags element. There is no setter.
            get { return m_assignFlags; }
        }

        /// <summary>_プロパティ取得：フォーム上パラメータ編集フラグ</summary>
        public bool IsFormEdit
        {
            get
            {
                // The FormEdit flag alone is not enough; the part must also offer more than one
                // component type.
                if (!m_formEdit)
                {
                    return false;
                }

                // With FormEdit true, a count of 1 still yields false. A part without a
                // ComponentTypes element has a count of 0 and therefore always yields false; a
                // count of 2 or more yields true.
                if (ComponentTypeInfoCount <= 1)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>_プロパティ取得：パラメータ管理追加フラグ</summary>
        public bool IsExistParameter
        {
            // Defaults to true when the parts file has no ExistParameter element; only Build
            // changes it.
            get { return m_existParam; }
        }

        /// <summary>_プロパティ取得：ComponentTypeInfo定義子要素数</summary>
        public int ComponentTypeInfoCount 
        {
            // Computed once during Build by LoadComponentTypeCount from the index ranges. It is
            // not the number of cached ComponentTypeInfo objects, which grows lazily as lookups
            // succeed.
            get { return m_componentTypeInfoCount; }
        }

        /// <summary>_情報取得：目的のComponentTypeInfo定義要素を返す(componentnTypeName使用版)</summary>
        /// <param name="componentTypeName">GPIO等の名称</param>
        public ComponentTypeInfo GetComponentTypeInfo(string componentTypeName)
        {
            // A name looked up before is served from the cache. Otherwise LoadComponentType scans
            // the kept ComponentTypes element, expands each name template and, on a match, adds
            // the new info under this same name, which the second check below then finds.
            if (m_componentTypeInfos.ContainsKey(componentTypeName))
            {
                return m_componentTypeInfos[componentTypeName];
            }

            if (LoadComponentType(m_componentTypesElm, componentTypeName))
            {
                if (m_componentTypeInfos.ContainsKey(componentTypeName))
                {
                    return m_componentTypeInfos[componentTypeName];
                }
            }

            // Null when Build found no ComponentTypes element or when no template expands to the
            // requested name; a failed lookup is not cached, so repeating it scans the XML again.
            return null;
        }

        /// <summary>_情報取得：目的のComponentTypeInfo定義要素を返す(componentnTypeName使用版 ＋ cardName)</summary>
        /// <param name="componentTypeName">GPIO等の名称</param>
        /// <param name="cardName">カード名称</param>
        public ComponentTypeInfo GetComponentTypeInfo(string componentTypeName, string cardName)
        {
            // An empty card name means the card-less lookup, whose cache key is the bare name. Any
            // other card uses the composite key, so one component type name can be cached once per
            // card alongside its card-less entry.
            if (cardName == string.Empty)
            {
                return GetComponentTypeInfo(componentTypeName);
            }

            // For example, name "GPIO1" with card "C" is cached as "GPIO1/C".
            string key = componentTypeName + "/" + cardName;
            if (m_componentTypeInfos.ContainsKey(key))
            {
                return m_componentTypeInfos[key];
            }

            // Only ComponentType elements whose card attribute equals cardName are considered by
            // this overload of LoadComponentType.
            if (LoadComponentType(m_componentTypesElm, componentTypeName, cardName))
            {
                if (m_componentTypeInfos.ContainsKey(key))
                {
                    return m_componentTypeInfos[key];
                }
            }

            return null;
        }

        /// <summary>_情報取得：先頭のComponentTypeInfo定義要素を返す()</summary>
        public ComponentTypeInfo GetFirstComponentTypeInfo()
        {
            // Once found, the first entry is cached in its own field as well as in the dictionary.
            if (m_firstComponentTypeInfo != null)
            {
                return m_firstComponentTypeInfo;
            }

            // LoadFirstComponentType takes the first ComponentType element in document order at
            // its lowest indices and stores it through SetFirstComponentTypeInfo.
            LoadFirstComponentType(m_componentTypesElm);
            if (m_firstComponentTypeInfo != null)
            {
                return m_firstComponentTypeInfo;
            }
            // Falls back to any entry already cached by other lookups, chosen by dictionary
            // enumeration order, when the first element yielded nothing.
            if (0 < m_componentTypeInfos.Count)
            {
                return m_componentTypeInfos.First().Value;
            }
   
            return null;
        }

        /// <summary>_情報取得：目的のカード名のComponentTypeInfo定義要素を返す(cardName使用版)</summary>
        /// <param name="cardName">カード名</param>
        public ComponentTypeInfo GetComponentTypeInfoFromCardName(string cardName)
        {
            // Stays null unless LoadComponentTypeFromCardName fills it through the ref parameter.
            ComponentTypeInfo info = null;
            foreach (var i in m_componentTypeInfos)
            {
                // Cache keys are searched before any XML. A key without a slash was cached by a
                // card-less lookup and matches only an empty cardName. A key of the form name/card
                // matches when the part after the slash equals cardName. Keys that split into more
                // than two parts are skipped. The first hit in enumeration order is returned, so
                // when several cached types share a card any one of them may come back.
                string[] keys = i.Key.Split('/');
                if (keys.Count() == 0)
                {
                    continue;
                }
                else if (keys.Count() == 1)
                {
                    if (cardName == string.Empty)
                    {
                        return i.Value;
                    }
                    continue;
                }
                else if (keys.Count() == 2)
                {
                    string card = keys[1];
                    if (cardName == card)
                    {
                        return i.Value;
                    }
                    continue;
                }
            }

            // On a cache miss the first ComponentType element with that card is turned into an
            // info, cached, and returned; when nothing matches the method returns null.
            if (!LoadComponentTypeFromCardName(m_componentTypesElm, cardName, ref info))
            {
                return null;
            }

            return info;
        }

        //*****************************************************************************
        // 配列外スタイル情報保存用ディレクトリパスのゲッター
        //*****************************************************************************
        public string StyleDirPath
        {
            // Each colon in DatabaseKey becomes a folder level: a key "A:B" maps to
            // Database.StyleDirPath followed by /Object/Device/A/B. SaveStyle and LoadStyle both
            // use Object.xml inside this folder.
            get { return Database.StyleDirPath + "/Object/Device/" + DatabaseKey.Replace(":", "/"); }
        }

        //*************************************************************************
        // 【オーバーライド必須】パーツ情報ファイルから情報をセットする
        //*************************************************************************
        public DBProcessorComponent(string path, DesignerDatabase database)
            : base(path, database)
        {
        }

        //*************************************************************************
        // 【オーバーライド使用】パーツ情報ファイルから情報をセットする
        //*************************************************************************
        public override bool Build()
        {
            try
            {
                // The base class is built first; if it fails, nothing in this class is read and
                // the fields keep their previous values.
                if (!base.Build())
                {
                    return false;
                }

                // パーツ情報ファイルが存在しない場合は失敗する
                if (!_IO.File.Exists(this.FilePath))
                {
                    return false;
                }

                // パーツ情報ファイルのロードに失敗した場合は失敗する
                XmlDocument xmld = new XmlDocument();
                if (xmld == null)  { return false; }
                // XmlDocument.Load throws on an unreadable or malformed file; the catch at the end
                // of the method turns that into false.
                xmld.Load(this.FilePath);

                // Rootタグ要素が存在しない場合は失敗する
                if (xmld.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                // Rootタグ要素が想定する要素ではない場合は失敗する
                XmlElement rootElm = xmld.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                // The first element named TAG_ROOT anywhere in the document is used as the root,
                // which need not be the document element itself.
                if (rootElm == null)
                {
                    return false;
                }


                // パーツ情報ファイルから基準要素を取得する
                XmlElement labelElm         = rootElm.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                // GetElementsByTagName searches all descendants in document order, and its indexer
                // yields null when nothing matches. Each variable therefore holds the first
                // element with that tag anywhere under Root, including inside ComponentTypes, or
                // null.
                XmlElement fontNameElm      = rootElm.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm      = rootElm.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm      = rootElm.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm    = rootElm.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = rootElm.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = rootElm.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm     = rootElm.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm     = rootElm.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm     = rootElm.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm   = rootElm.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm    = rootElm.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElm         = rootElm.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm        = rootElm.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement outputWiringElm  = rootElm.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringElm   = rootElm.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement assignFlagsElm   = rootElm.GetElementsByTagName(TAG_ASSIGN_FLAGS)[0] as XmlElement;
                XmlElement formEditElm      = rootElm.GetElementsByTagName(TAG_FORM_EDIT)[0] as XmlElement;
                XmlElement existParamElm    = rootElm.GetElementsByTagName(TAG_EXIST_PARAMETER)[0] as XmlElement;

                // 基準要素が全て揃っていない場合は失敗する
                if (false
                    || labelElm == null
                    || fontNameElm == null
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
                    || widthElm == null
                    || heightElm == null
                    || outputWiringElm == null
                    || inputWiringElm == null
                    )
                {
                    // All sixteen elements from Label to InputWiringStep must exist, or Build
                    // fails before any field is changed. AssignFlags, FormEdit and ExistParameter
                    // are optional.
                    return false;
                }

                // 取得した要素から情報取得
                this.m_label        = labelElm.InnerText;
                this.m_fontName     = fontNameElm.InnerText;
                // Numbers are parsed with the invariant culture, so the decimal separator is
                // always '.'. Text that fails to parse sets the field to 0 instead of failing the
                // build.
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_fontSize);
                // bool.TryParse accepts true or false in any letter case; any other text sets the
                // flag to false without failing the build.
                bool.TryParse(fontBoldElm.InnerText, out this.m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out this.m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out this.m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out this.m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight
                // digits as a signed ARGB value: 0xFF000000 becomes -16777216, opaque black.
                // Unlike the numbers above, bad text here throws and makes Build return false,
                // after the label, font and size fields have already been overwritten.
                this.m_fontColor    = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                this.m_backColor    = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                this.m_foreColor    = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                this.m_borderColor  = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                this.m_brushStyle   = brushStyleElm.InnerText;
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_height);
                float.TryParse(outputWiringElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_outputWiringStep);
                float.TryParse(inputWiringElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_inputWiringStep);
                if (assignFlagsElm != null)
                {
                    // Hexadecimal with an optional 0x prefix, like the colors; text that is not
                    // hexadecimal throws and fails the build.
                    m_assignFlags = Convert.ToUInt32(assignFlagsElm.InnerText, 16);
                }
                if (formEditElm != null)
                {
                    // Convert.ToBoolean accepts only true or false in any case and throws on other
                    // text, which fails the build.
                    m_formEdit = Convert.ToBoolean(formEditElm.InnerText);
                }
                if (existParamElm != null)
                {
                    m_existParam = Convert.ToBoolean(existParamElm.InnerText);
                }
                
                // ComponentTypes要素(複数のコンポーネントの定義をまとめる要素)から情報を取得
                if (0 < rootElm.GetElementsByTagName(TAG_COMPONENT_TYPES).Count)
                {
                    // The element is kept for the later lookups, and only the type count is
                    // computed now. A counting failure fails the build. Without a ComponentTypes
                    // element the count stays 0 and the lookups return null.
                    m_componentTypesElm = rootElm.GetElementsByTagName(TAG_COMPONENT_TYPES)[0] as XmlElement;
                    if (!LoadComponentTypeCount(m_componentTypesElm))
                    { return false; }
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>_独自関数：ComponentTypeElmに格納されているCompoenntTypeElm要素の子要素数を合計で返す</summary>
        protected virtual bool LoadComponentTypeCount(XmlElement elm)
        {
            if (elm == null) { return false; }
            // Each ComponentType element, including nested ones since the search covers all
            // descendants, adds the number of index combinations it describes. The counter is only
            // added to, starting from whatever value the field already holds.
            foreach (XmlNode node in elm.GetElementsByTagName(TAG_COMPONENT_TYPE))
            {
                XmlElement componentTypeElm = node as XmlElement;
                if (componentTypeElm == null)
                { return false; }

                // 要素数取得
                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    List<int> disabledX = GetListByTagName(componentTypeElm, "DisabledX");
                    List<int> disabledY = GetListByTagName(componentTypeElm, "DisabledY");

                    // A two-dimensional type contributes its full grid minus the product of its
                    // two disabled lists. For example, x 0..3 and y 0..1 with DisabledX "1,2" and
                    // DisabledY "0" give 4*2 - 2*1 = 6. Disabled values are not checked against
                    // the ranges.
                    this.m_componentTypeInfoCount +=
                        ((xMax - xMin + 1) * (yMax - yMin + 1))
                        - (disabledX.Count() * disabledY.Count());

                    continue;
                }

                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && !componentTypeElm.HasAttribute("y_min") && !componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));

                    List<int> disabled = GetListByTagName(componentTypeElm, "Disabled");

                    // A one-dimensional type subtracts one for each entry in its Disabled list: x
                    // 0..7 with Disabled "3,5" gives 8 - 2 = 6. The y-only branch below counts the
                    // same way.
                    this.m_componentTypeInfoCount += (xMax - xMin + 1) - disabled.Count();

                    continue;
                }

                if (!componentTypeElm.HasAttribute("x_min") && !componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    List<int> disabled = GetListByTagName(componentTypeElm, "Disabled");

                    this.m_componentTypeInfoCount += (yMax - yMin + 1) - disabled.Count();

                    continue;
                }

                // Any other attribute combination, including no range at all or a partial one such
                // as x_min with y_min only, counts as a single type.
                this.m_componentTypeInfoCount++;
            }

            return true;
        }

        /// <summary>_独自関数：目的のComponentTypeInfo定義要素を返す</summary>
        protected virtual bool LoadComponentType(XmlElement elm, string componentTypeName)
        {
            if (elm == null) { return false; }
            // A name already cached returns true at once without rescanning, so the Add calls
            // below never meet an existing key for this name.
            if (this.m_componentTypeInfos.ContainsKey(componentTypeName))
            {
                return true;
            }

            foreach (XmlNode node in elm.GetElementsByTagName(TAG_COMPONENT_TYPE))
            {
                XmlElement componentTypeElm = node as XmlElement;
                if (componentTypeElm == null)
                { return false; }

                // GetAttribute returns an empty string when the name attribute is missing, so such
                // an element can match only an empty requested name in the plain-name case.
                string name = componentTypeElm.GetAttribute("name");

                // 先頭要素の情報を保持
                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    // Every x,y pair in the inclusive ranges is substituted into the template
                    // until the result equals the requested name. For template
                    // "GPIO{x_num}_{y_num}" with x 0..1 and y 0..3, "GPIO1_2" matches at x=1, y=2.
                    // Disabled lists play no part in this search. The first match across elements
                    // in document order wins and is cached.
                    for (int x = xMin; x <= xMax; x++)
                    {
                        for (int y = yMin; y <= yMax; y++)
                        {
                            if (name.Replace("{x_num}", x.ToString()).Replace("{y_num}", y.ToString())
                                == componentTypeName)
                            {
                                ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, x, y);
                                this.m_componentTypeInfos.Add(componentTypeName, info);
                                return true;
                            }
                        }
                    }

                    // A two-dimensional element that does not match moves on to the next element;
                    // it never falls through to the plain-name comparison below.
                    continue;
                }

                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && !componentTypeElm.HasAttribute("y_min") && !componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));

                    for (int x = xMin; x <= xMax; x++)
                    {
                        if (name.Replace("{x_num}", x.ToString()) == componentTypeName)
                        {
                            // The matching index goes to ComponentTypeInfo with true in this
                            // x-only branch and false in the y-only branch below.
                            ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, x, true);
                            this.m_componentTypeInfos.Add(componentTypeName, info);
                            return true;
                        }
                    }

                    continue;
                }

                if (!componentTypeElm.HasAttribute("x_min") && !componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    for (int y = yMin; y <= yMax; y++)
                    {
                        if (name.Replace("{y_num}", y.ToString()) == componentTypeName)
                        {
                            ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, y, false);
                            this.m_componentTypeInfos.Add(componentTypeName, info);
                            return true;
                        }
                    }

                    continue;
                }

                // Elements without a complete range must match by their literal name attribute.
                if (name == componentTypeName)
                {
                    ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm);
                    this.m_componentTypeInfos.Add(componentTypeName, info);
                    return true;
                }
            }
            // False when no element matches; nothing is cached, so a later call for the same name
            // scans again.
            return false;
        }

        /// <summary>_独自関数：目的のComponentTypeInfo定義要素を返す</summary>
        protected virtual bool LoadComponentType(XmlElement elm, string componentTypeName, string cardName)
        {
            if (elm == null) { return false; }

            // Must build the key exactly as GetComponentTypeInfo(name, card) does, since that
            // method looks the result up under the same composite string.
            string key = componentTypeName + "/" + cardName;
            if (m_componentTypeInfos.ContainsKey(key))
            {
                return true;
            }

            foreach (XmlNode node in elm.GetElementsByTagName(TAG_COMPONENT_TYPE))
            {
                XmlElement componentTypeElm = node as XmlElement;
                if (componentTypeElm == null)
                { return false; }

                string name = componentTypeElm.GetAttribute("name");
                // An element without a card attribute yields an empty string and is skipped for
                // any non-empty cardName. The range handling that follows is the same as in the
                // card-less overload, but results are cached under name/card.
                string card = componentTypeElm.GetAttribute("card");

                if (cardName != card)
                {
                    continue;
                }

                // 先頭要素の情報を保持
                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    for (int x = xMin; x <= xMax; x++)
                    {
                        for (int y = yMin; y <= yMax; y++)
                        {
                            if (name.Replace("{x_num}", x.ToString()).Replace("{y_num}", y.ToString())
                                == componentTypeName)
                            {
                                ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, x, y);
                                this.m_componentTypeInfos.Add(key, info);
                                return true;
                            }
                        }
                    }

                    continue;
                }

                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && !componentTypeElm.HasAttribute("y_min") && !componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));

                    for (int x = xMin; x <= xMax; x++)
                    {
                        if (name.Replace("{x_num}", x.ToString()) == componentTypeName)
                        {
                            ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, x, true);
                            this.m_componentTypeInfos.Add(key, info);
                            return true;
                        }
                    }

                    continue;
                }

                if (!componentTypeElm.HasAttribute("x_min") && !componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    for (int y = yMin; y <= yMax; y++)
                    {
                        if (name.Replace("{y_num}", y.ToString()) == componentTypeName)
                        {
                            ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, y, false);
                            this.m_componentTypeInfos.Add(key, info);
                            return true;
                        }
                    }

                    continue;
                }

                if (name == componentTypeName)
                {
                    ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm);
                    this.m_componentTypeInfos.Add(key, info);
                    return true;
                }
            }
            
            return false;
        }
        /// <summary>_独自関数：目的のComponentTypeInfo定義要素を返す</summary>
        protected virtual bool LoadFirstComponentType(XmlElement elm)
        {
            // Only the first ComponentType element in document order is examined, because every
            // branch below returns on it.
            if (elm == null) { return false; }

            // ＧＰＩＯがすでに格納されているかどうか
            if (m_firstComponentTypeInfo != null)
            {
                return true;
            }

            foreach (XmlNode node in elm.GetElementsByTagName(TAG_COMPONENT_TYPE))
            {
                XmlElement componentTypeElm = node as XmlElement;
                if (componentTypeElm == null)
                { return false; }

                string name = componentTypeElm.GetAttribute("name");

                // 先頭要素の情報を保持
                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    // The lowest index of each range is used: x 2..5 with y 0..1 gives the info
                    // for x=2, y=0.
                    ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, xMin, yMin);
                    SetFirstComponentTypeInfo(info);
                    return true;
                }

                if (componentTypeElm.HasAttribute("x_min") && componentTypeElm.HasAttribute("x_max")
                    && !componentTypeElm.HasAttribute("y_min") && !componentTypeElm.HasAttribute("y_max"))
                {
                    int xMin = int.Parse(componentTypeElm.GetAttribute("x_min"));
                    int xMax = int.Parse(componentTypeElm.GetAttribute("x_max"));

                    ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, xMin, true);
                    SetFirstComponentTypeInfo(info);
                    return true;
                }

                if (!componentTypeElm.HasAttribute("x_min") && !componentTypeElm.HasAttribute("x_max")
                    && componentTypeElm.HasAttribute("y_min") && componentTypeElm.HasAttribute("y_max"))
                {
                    int yMin = int.Parse(componentTypeElm.GetAttribute("y_min"));
                    int yMax = int.Parse(componentTypeElm.GetAttribute("y_max"));

                    ComponentTypeInfo info = new ComponentTypeInfo(componentTypeElm, yMin, false);
                    SetFirstComponentTypeInfo(info);
                    return true;
                }

                // An element without a complete range is used as it stands, with no index.
                ComponentTypeInfo defInfo = new ComponentTypeInfo(componentTypeElm);
                SetFirstComponentTypeInfo(defInfo);
                return true;
            }

            return false;
        }

        // 先頭のComponentType情報を保持する
        private void SetFirstComponentTypeInfo(ComponentTypeInfo info)
        {
            // Keyed by the name the new info reports. If that name is already cached, the existing
            // object is kept and becomes the first entry, so GetComponentTypeInfo and
            // GetFirstComponentTypeInfo return the same instance for it.
            if (!this.m_componentTypeInfos.ContainsKey(info.ComponentTypeName))
            {
                this.m_componentTypeInfos.Add(info.ComponentTypeName, info);
            }
            m_firstComponentTypeInfo = this.m_componentTypeInfos[info.ComponentTypeName];
        }
        /// <summary>_独自関数：目的のカード名のComponentTypeInfo定義要素を返す(cardName使用版)</summary>
        protected virtual bool LoadComponentTypeFromCardName(XmlElement elm, string cardName, ref ComponentTypeInfo info)
        {
            if (elm == null) { return false; }

            foreach (XmlNode node in elm.GetElementsByTagName(TAG_COMPONENT_TYPE))
            {
                XmlElement componentTypeElm = node as XmlElement;
                if (componentTypeElm == null)
                { return false; }

                string card = string.Empty;
                // A missing card attribute is treated as an empty card, so an empty cardName
                // selects the first element that has none.
                if (componentTypeElm.HasAttribute("card"))
                {
                    card = componentTypeElm.GetAttribute("card");
                }

                if (cardName != card)
                {
                    continue;
                }

                // Built with the element-only constructor, without indices, even when the element
                // declares index ranges.
                info = new ComponentTypeInfo(componentTypeElm);
                if (cardName == string.Empty)
                {
                    // Cached under the bare name for an empty card and under name/card otherwise,
                    // which are the key forms GetComponentTypeInfoFromCardName scans.
                    // Dictionary.Add throws if that key is already present.
                    this.m_componentTypeInfos.Add(info.ComponentTypeName, info);
                }
                else
                {
                    this.m_componentTypeInfos.Add(info.ComponentTypeName + "/" + cardName, info);
                }
                return true;
            }

            return false;
        }

        //************************************************************************
        // 【オーバーライド使用】配列外スタイル情報ファイルに出力する
        //************************************************************************
        public override bool SaveStyle()
        {
            try
            {
                // スタイル情報保存用ディレクトリパスが存在しない場合は生成する
                var dirPath = StyleDirPath;
                // Directory.CreateDirectory also creates any missing parent folders of the
                // DatabaseKey path.
                if (!_IO.Directory.Exists(dirPath))
                {
                    _IO.Directory.CreateDirectory(dirPath);
                }

                // XmlDocument化に失敗した場合は失敗する
                XmlDocument xmld = new XmlDocument();
                if (xmld == null) { return false; }

                // RootタグになるXmlDocument要素の生成に失敗した場合は失敗する
                XmlElement rootElm = xmld.CreateElement(TAG_ROOT);
                if (rootElm == null)  { return false; }


                // 要素を作成し、スタイルファイルの元となるXML要素を作成する
                XmlElement fontNameElm      = xmld.CreateElement(TAG_FONT_NAME);
                // Only font, colors, brush and wiring steps are written; Label, Width, Height and
                // the flags come solely from the parts file and are never saved here.
                if (fontNameElm == null)        { return false; }
                fontNameElm.InnerText       = this.m_fontName; 
                rootElm.AppendChild(fontNameElm);

                XmlElement fontSizeElm      = xmld.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElm == null)        { return false; }
                // Written with the current culture, which is also how LoadStyle reads it back.
                fontSizeElm.InnerText       = this.m_fontSize.ToString();
                rootElm.AppendChild(fontSizeElm);

                XmlElement fontBoldElm      = xmld.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElm == null)        { return false; }
                // Written as lowercase true or false, which bool.TryParse in LoadStyle reads back.
                fontBoldElm.InnerText       = this.m_fontBold.ToString().ToLower();
                rootElm.AppendChild(fontBoldElm);

                XmlElement fontItalicElm    = xmld.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElm == null)      { return false; }
                fontItalicElm.InnerText     = this.m_fontItalic.ToString().ToLower();
                rootElm.AppendChild(fontItalicElm);

                XmlElement fontStrikeoutElm = xmld.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElm == null)   { return false; }
                fontStrikeoutElm.InnerText  = this.m_fontStrikeout.ToString().ToLower();
                rootElm.AppendChild(fontStrikeoutElm);

                XmlElement fontUnderlineElm = xmld.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElm == null)   { return false; }
                fontUnderlineElm.InnerText  = this.m_fontUnderline.ToString().ToLower();
                rootElm.AppendChild(fontUnderlineElm);

                XmlElement fontColorElm     = xmld.CreateElement(TAG_FONT_COLOR);
                if (fontColorElm == null)       { return false; }
                // ToString("X2") on the ARGB integer writes its two's-complement hexadecimal:
                // opaque black, -16777216, becomes 0xFF000000. A color with alpha 0 gives fewer
                // digits; fully transparent red becomes 0xFF0000, which still parses back to the
                // same value.
                fontColorElm.InnerText      = "0x" + this.m_fontColor.ToArgb().ToString("X2"); 
                rootElm.AppendChild(fontColorElm);

                XmlElement backColorElm     = xmld.CreateElement(TAG_BACK_COLOR);
                if (backColorElm == null)       { return false; }
                backColorElm.InnerText      = "0x" + this.m_backColor.ToArgb().ToString("X2");
                rootElm.AppendChild(backColorElm);

                XmlElement foreColorElm     = xmld.CreateElement(TAG_FORE_COLOR);
                if (foreColorElm == null)       { return false; }
                foreColorElm.InnerText      = "0x" + this.m_foreColor.ToArgb().ToString("X2");
                rootElm.AppendChild(foreColorElm);

                XmlElement borderColorElm   = xmld.CreateElement(TAG_BORDER_COLOR);
                if (borderColorElm == null)     { return false; }
                borderColorElm.InnerText    = "0x" + this.m_borderColor.ToArgb().ToString("X2");
                rootElm.AppendChild(borderColorElm);

                XmlElement brushStyleElm    = xmld.CreateElement(TAG_BRUSH_STYLE);
                if (brushStyleElm == null)      { return false; }
                brushStyleElm.InnerText     = this.m_brushStyle;
                rootElm.AppendChild(brushStyleElm);

                XmlElement outputWiringElm  = xmld.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (outputWiringElm == null)    { return false; }
                outputWiringElm.InnerText   = this.m_outputWiringStep.ToString();
                rootElm.AppendChild(outputWiringElm);

                XmlElement inputWiringElm   = xmld.CreateElement(TAG_INPUT_WIRING_STEP);
                if (inputWiringElm == null)     { return false; }
                inputWiringElm.InnerText    = this.m_inputWiringStep.ToString();
                rootElm.AppendChild(inputWiringElm);

                // Elements that LoadStyle did not recognise were stored through AddUnknownStyle
                // and are written back here with their names and text, so unknown entries survive
                // a load and save.
                foreach (var p in this.GetUnknownStyleInfo())
                {
                    XmlElement unknownStyleElm = xmld.CreateElement(p.Key);
                    if (unknownStyleElm == null)    { return false; }
                    unknownStyleElm.InnerText = p.Value;
                    rootElm.AppendChild(unknownStyleElm);
                }

                // 生成したXML要素を埋め込み、配列外スタイル情報ファイル出力ファイルを再生成する
                xmld.AppendChild(rootElm);
                // Replaces any existing Object.xml in the style folder with only the elements
                // built above.
                xmld.Save(dirPath + "/Object.xml");

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        //*************************************************************************
        // 【オーバーライド使用】配列外スタイル情報ファイルから読み込む
        //*************************************************************************
        public override bool LoadStyle()
        {
            try
            {
                // 配列外スタイル情報ファイルが存在しない場合は何もせずに成功で返す
                var filePath = StyleDirPath + "/Object.xml";
                // A missing style file is not an error; the values from Build or the setters stay
                // in effect.
                if (!_IO.File.Exists(filePath))
                {
                    return true;
                }

                // 配列外スタイル情報ファイルのロードに失敗した場合は失敗する
                XmlDocument xmld = new XmlDocument();
                if (xmld == null) { return false; }
                xmld.Load(filePath);

                // Rootタグ要素が存在しない場合は失敗する
                if (xmld.ChildNodes.Count <= 0)
                {
                    // The document's first child node must be the root element. If it is something
                    // else, such as an XML declaration or a comment, the load fails.
                    return false;
                }

                // Rootタグ要素が想定する要素ではない場合は失敗する
                XmlElement rootElm = xmld.ChildNodes[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }


                // 配列外スタイルファイルから情報を取得する
                foreach (XmlNode node in rootElm.ChildNodes)
                {
                    // Elements are applied in file order, so a tag that appears twice leaves its
                    // last value. Non-element nodes are skipped, and any tag not listed below goes
                    // to AddUnknownStyle.
                    XmlElement elm = node as XmlElement;
                    if (elm == null)
                    {
                        continue;
                    }

                    // フォント名
                    if (elm.Name == TAG_FONT_NAME)
                    {
                        m_fontName = elm.InnerText;
                    }
                    // フォントサイズ
                    else if (elm.Name == TAG_FONT_SIZE)
                    {
                        // Parsed with the current culture; text that fails to parse sets the size
                        // to 0.
                        float.TryParse(elm.InnerText, out m_fontSize);
                    }
                    // フォント太字フラグ
                    else if (elm.Name == TAG_FONT_BOLD)
                    {
                        // Text other than true or false in any case sets the flag to false.
                        bool.TryParse(elm.InnerText, out m_fontBold);
                    }
                    // フォント斜体フラグ
                    else if (elm.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(elm.InnerText, out m_fontItalic);
                    }
                    // フォント打ち消し線フラグ
                    else if (elm.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(elm.InnerText, out m_fontStrikeout);
                    }
                    // フォント下線フラグ
                    else if (elm.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(elm.InnerText, out m_fontUnderline);
                    }
                    // フォント色
                    else if (elm.Name == TAG_FONT_COLOR)
                    {
                        Color defColor = Color.Black;
                        int num;
                        // Hexadecimal text, with or without 0x, takes the first branch:
                        // "0xFF0000FF" strips to "FF0000FF", which parses, and Convert.ToInt32
                        // then reads the original text in base 16. Text that is not pure
                        // hexadecimal goes to DesignerColor.SimpleStringParse, with black as its
                        // default argument. The other three colors below follow the same rule.
                        if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out num))
                        {
                            this.m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            this.m_fontColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                        }
                    }
                    // 背景色
                    else if (elm.Name == TAG_BACK_COLOR)
                    {
                        Color defColor = Color.Black;
                        int num;
                        if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out num))
                        {
                            this.m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            this.m_backColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                        }
                    }
                    // 前景色
                    else if (elm.Name == TAG_FORE_COLOR)
                    {
                        Color defColor = Color.Black;
                        int num;
                        if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out num))
                        {
                            this.m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            this.m_foreColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                        }
                    }
                    // 外周部色
                    else if (elm.Name == TAG_BORDER_COLOR)
                    {
                        Color defColor = Color.Black;
                        int num;
                        if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out num))
                        {
                            this.m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            this.m_borderColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                        }
                    }
                    // 塗りつぶし定義
                    else if (elm.Name == TAG_BRUSH_STYLE)
                    {
                        m_brushStyle = elm.InnerText;
                    }
                    // 出力の段差
                    else if (elm.Name == TAG_OUTPUT_WIRING_STEP)
                    {
                        // Same current-culture parsing as the font size; failed text sets the step
                        // to 0.
                        float.TryParse(elm.InnerText, out m_outputWiringStep);
                    }
                    // 入力の段差
                    else if (elm.Name == TAG_INPUT_WIRING_STEP)
                    {
                        float.TryParse(elm.InnerText, out m_inputWiringStep);
                    }
                    // 不明属性
                    else
                    {
                        // The element's name and text are kept so that SaveStyle writes them back
                        // unchanged.
                        AddUnknownStyle(elm.Name, elm.InnerText);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        //*************************************************************************
        // 【オーバーライド使用】パーツ情報ファイルから配列外スタイル情報を再設定する
        //*************************************************************************
        public override bool ResetStyle()
        {
            // Rereads the parts file and restores exactly the values SaveStyle writes, discarding
            // whatever LoadStyle or the setters applied. Label, Width, Height, the flags, the
            // component types and the unknown style entries are not touched, and the style file
            // itself is not changed.
            try
            {
                // パーツ情報ファイルが存在しない場合は失敗する
                if (!_IO.File.Exists(this.FilePath))
                {
                    return false;
                }

                // パーツ情報ファイルのロードに失敗した場合は失敗する
                XmlDocument xmld = new XmlDocument();
                if (xmld == null) { return false; }
                xmld.Load(this.FilePath);

                // Rootタグ要素が存在しない場合は失敗する
                if (xmld.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                // Rootタグ要素が想定する要素ではない場合は失敗する
                XmlElement rootElm = xmld.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElm == null)
                {
                    return false;
                }


                // パーツ情報ファイルから基準要素を取得する
                XmlElement fontNameElm      = rootElm.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm      = rootElm.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm      = rootElm.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm    = rootElm.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = rootElm.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = rootElm.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm     = rootElm.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm     = rootElm.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm     = rootElm.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm   = rootElm.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm    = rootElm.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringElm  = rootElm.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringElm   = rootElm.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

                // 基準要素が全て揃っていない場合は失敗する
                if (false
                    || fontNameElm == null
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
                    || outputWiringElm == null
                    || inputWiringElm == null
                    )
                {
                    // All thirteen style elements must exist, or nothing is changed; Label, Width
                    // and Height are not required here.
                    return false;
                }

                // 取得した要素から情報取得
                this.m_fontName     = fontNameElm.InnerText;
                // Invariant-culture parsing, as in Build; text that fails to parse sets the value
                // to 0 instead of failing.
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_fontSize);
                bool.TryParse(fontBoldElm.InnerText, out this.m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out this.m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out this.m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out this.m_fontUnderline);
                // A color that fails to parse throws and returns false, with the font fields above
                // already replaced.
                this.m_fontColor    = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                this.m_backColor    = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                this.m_foreColor    = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                this.m_borderColor  = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                this.m_brushStyle   = brushStyleElm.InnerText;
                float.TryParse(outputWiringElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_outputWiringStep);
                float.TryParse(inputWiringElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_inputWiringStep);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        // 目的の子要素を返す
        private static List<int> GetListByTagName(XmlElement elm, string tagName)
        {
            // Reads only the first descendant with that tag; "1, 3,5" gives [1, 3, 5] because
            // int.Parse allows surrounding spaces.
            List<int> list = new List<int>();

            XmlNodeList nodeList = elm.GetElementsByTagName(tagName);
            // A missing element gives an empty list, while an empty or non-numeric entry throws
            // FormatException to the caller.
            if (0 < nodeList.Count)
            {
                string text = (nodeList[0] as XmlElement).InnerText;
                foreach (var t in text.Split(','))
                {
                    list.Add(int.Parse(t));
                }
            }

            return list;
        }
    }
}
