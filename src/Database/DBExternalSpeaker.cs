/*
 * Loads, saves and resets the data for one external speaker object in the designer database. Build
 * reads the required display and layout values from the definition file at FilePath. It can then
 * also load an interface database with placement offsets, a list of maker model files and an
 * editor definition. LoadStyle overrides only the elements present in the style file, so values
 * from Build remain for the rest. SaveStyle writes those display values back to the object's style
 * folder, and ResetStyle rereads the visual defaults from the definition file. Model lookups ask
 * the loaded makers in their load order.
 */
namespace Designer.Database
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    #endregion

    /// <summary>
    /// 外部スピーカ装置のオブジェクトクラスです。
    /// </summary>
    internal class DBExternalSpeaker : DBObject
    {
        #region constants

        /// <summary>
        /// These element names serve two file formats. Build and ResetStyle look them up in the
        /// definition file at FilePath, while SaveStyle and LoadStyle use the display subset as
        /// direct children of the style file root. The two wiring step tags are read only by Build:
        /// SaveStyle does not write them, and LoadStyle does not match them.
        /// </summary>
        const string TAG_FONT_NAME = "FontName";
        const string TAG_FONT_SIZE = "FontSize";
        const string TAG_FONT_BOLD = "FontBold";
        const string TAG_FONT_ITALIC = "FontItalic";
        const string TAG_FONT_STRIKEOUT = "FontStrikeout";
        const string TAG_FONT_UNDERLINE = "FontUnderline";
        const string TAG_FONT_COLOR = "FontColor";
        const string TAG_BACK_COLOR = "BackgroundColor";
        const string TAG_FORE_COLOR = "ForegroundColor";
        const string TAG_BORDER_COLOR = "BorderColor";
        const string TAG_BRUSH_STYLE = "BrushStyle";
        const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
        const string TAG_WIDTH = "Width";
        const string TAG_HEIGHT = "Height";
        const string TAG_HIDDEN_WIDTH = "HiddenWidth";
        const string TAG_HIDDEN_HEIGHT = "HiddenHeight";
        const string TAG_EXPANDED = "Expanded";
        /// <summary>
        /// Interfaces and Interface are looked up anywhere in the definition document, not only
        /// under the root. Makers and Maker are searched under the root, and the text of each Maker
        /// is a path relative to Database.AppDiscDirPath.
        /// </summary>
        const string TAG_INTERFACES = "Interfaces";
        const string TAG_INTERFACE = "Interface";
        const string TAG_MAKERS = "Makers";
        const string TAG_MAKER = "Maker";

        /// <summary>
        /// Editor is optional in the definition file. When it is present, LoadEditor requires both
        /// EditorPath and EditorType below it.
        /// </summary>
        const string TAG_EDITOR = "Editor";
        const string TAG_EDITOR_PATH = "EditorPath";
        const string TAG_EDITOR_TYPE = "EditorType";
        #endregion

        #region struct

        /// <summary>
        /// The object attribute sits on the Interfaces element and names the interface definition
        /// file relative to the folder of FilePath. The name, offset_x and offset_y attributes sit
        /// on each Interface element, and an element missing any of the three is skipped.
        /// </summary>
        const string ATTR_KEY_INTERFACE_OBJECT = "object";
        const string ATTR_KEY_INTERFACE_NAME = "name";
        const string ATTR_KEY_INTERFACE_OFFSET_X = "offset_x";
        const string ATTR_KEY_INTERFACE_OFFSET_Y = "offset_y";

        #endregion

        #region variables

        /// <summary>
        /// Before any load these hold empty strings, zeros, false and Color.Empty. Build overwrites
        /// each of them, so the defaults remain only for fields that no successful load step has
        /// reached.
        /// </summary>
        string m_fontName = string.Empty;
        float m_fontSize = 0;
        bool m_fontBold = false;
        bool m_fontItalic = false;
        bool m_fontStrikeout = false;
        bool m_fontUnderline = false;
        /// <summary>
        /// Color.Empty has an ARGB value of 0. Saving an unset color therefore writes 0x00, which
        /// reads back as fully transparent black rather than as Color.Empty.
        /// </summary>
        Color m_fontColor = Color.Empty;
        Color m_backColor = Color.Empty;
        Color m_foreColor = Color.Empty;
        Color m_borderColor = Color.Empty;
        string m_brushStyle = string.Empty;
        /// <summary>
        /// The wiring step counts come only from the definition file through Build. Neither
        /// ResetStyle nor the style file methods change them.
        /// </summary>
        float m_outputWiringStep = 0;
        float m_inputWiringStep = 0;
        float m_width = 0;
        float m_height = 0;
        /// <summary>
        /// The hidden sizes, like Expanded, are set by Build and by the style file, but ResetStyle
        /// leaves them unchanged.
        /// </summary>
        float m_hiddenWidth = 0;
        float m_hiddenHeight = 0;
        bool m_expanded = false;
        /// <summary>
        /// This stays null unless the definition file has an Editor element that LoadEditor
        /// accepts, so users of the Editor property must allow for null.
        /// </summary>
        EditorInfo m_editorInfo = null;
        /// <summary>
        /// LoadInterfaces and LoadMaker append to both lists, and nothing in this class clears
        /// them. A second Build on the same instance therefore adds the same entries again.
        /// </summary>
        List<InterfaceInfo> m_interfaceLists = new List<InterfaceInfo>();
        List<ExternalSpeakerMakerInfo> m_makers = new List<ExternalSpeakerMakerInfo>();

        /// <summary>
        /// LoadInterfaces creates this from the file named in the object attribute. It stays null
        /// when the definition document has no Interfaces element.
        /// </summary>
        DBExternalSpeakerInterface m_dbInterface = null;
        #endregion

        #region public prototypes
        /// <summary>
        /// フォント名プロパティ
        /// </summary>
        public string FontName { get { return m_fontName; } set { m_fontName = value; } }

        /// <summary>
        /// フォントサイズプロパティ
        /// </summary>
        public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        /// <summary>
        /// フォント太字プロパティ
        /// </summary>
        public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }

        /// <summary>
        /// フォントイタリックプロパティ
        /// </summary>
        public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }

        /// <summary>
        /// フォント取り消し線プロパティ
        /// </summary>
        public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }

        /// <summary>
        /// フォント下線プロパティ
        /// </summary>
        public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }

        /// <summary>
        /// フォント色プロパティ
        /// </summary>
        public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }

        /// <summary>
        /// 背景色プロパティ
        /// </summary>
        public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }

        /// <summary>
        /// 文字色プロパティ
        /// </summary>
        public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }

        /// <summary>
        /// 枠線色プロパティ
        /// </summary>
        public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }

        /// <summary>
        /// 描画様式プロパティ
        /// </summary>
        public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }

        /// <summary>
        /// 対向ステップ数出力プロパティ
        /// </summary>
        public float OutputWiringStep { get { return m_outputWiringStep; } set { m_outputWiringStep = value; } }

        /// <summary>
        /// 対向ステップ数入力プロパティ
        /// </summary>
        public float InputWiringStep { get { return m_inputWiringStep; } set { m_inputWiringStep = value; } }

        /// <summary>
        /// 幅プロパティ
        /// </summary>
        public float Width { get { return m_width; } set { m_width = value; } }

        /// <summary>
        /// 高さプロパティ
        /// </summary>
        public float Height { get { return m_height; } set { m_height = value; } }

        /// <summary>
        /// 隠れ幅プロパティ
        /// </summary>
        public float HiddenWidth { get { return m_hiddenWidth; } set { m_hiddenWidth = value; } }

        /// <summary>
        /// 隠れ高さプロパティ
        /// </summary>
        public float HiddenHeight { get { return m_hiddenHeight; } set { m_hiddenHeight = value; } }

        /// <summary>
        /// 展開化プロパティ
        /// </summary>
        public bool Expanded { get { return m_expanded; } set { m_expanded = value; } }

        /// <summary>
        /// エディタリストプロパティ
        /// </summary>
        public EditorInfo Editor { get { return m_editorInfo; } }

        /// <summary>
        /// インタフェースデータベースプロパティ
        /// </summary>
        public DBExternalSpeakerInterface InterfaceDatabase { get { return m_dbInterface; } }

        /// <summary>
        /// 外部スピーカ装置インタフェースリストプロパティ
        /// </summary>
        public List<InterfaceInfo> InterfaceInfoList { get { return m_interfaceLists; } }

        /// <summary>
        /// 外部スピーカ装置型式情報リストプロパティ
        /// </summary>
        public List<ExternalSpeakerMakerInfo> Makers { get { return m_makers; } }

        /// <summary>
        /// Asks each maker, in load order, for the input ports of the given model and way, and
        /// returns the first non-empty list. For example, with makers A and B, where A returns an
        /// empty list and B returns two ports, B's two ports are returned. If no maker yields
        /// ports, the last maker's result is returned as it is, which may be empty or null. With no
        /// makers at all, the empty list created here is returned.
        /// </summary>
        public List<PortInfo> GetSpeakerInputPorts(string model, int way)
        {
            List<PortInfo> returnLst = new List<PortInfo>();

            foreach (ExternalSpeakerMakerInfo maker in Makers)
            {
                returnLst = maker.GetSpeakerInputPorts(model, way);
                if (returnLst != null && 0 < returnLst.Count) break;
            }

            return returnLst;
        }

        /// <summary>
        /// Returns the answer of the first maker, in load order, whose result differs from the
        /// empty string. A null answer also differs from the empty string, so it ends the search
        /// and is returned. With no makers, or when every maker answers with an empty string, the
        /// result is the empty string.
        /// </summary>
        public string GetSpeakerType(string model)
        {
            string retStr = string.Empty;

            foreach (ExternalSpeakerMakerInfo maker in Makers)
            {
                retStr = maker.GetSpeakerType(model);
                if (retStr != string.Empty) break;
            }

            return retStr;
        }

        /// <summary>
        /// Each external speaker object has its own folder, keyed by DatabaseKey.
        /// </summary>
        public String StyleDirPath { get { return Database.StyleDirPath + "/" + "Object/ExternalDevice/Speaker/" + this.DatabaseKey; } }
        /// <summary>
        /// This is the older location, one file per DatabaseKey. LoadStyle reads it only when the
        /// object's own file is absent.
        /// </summary>
        public String LegacyStyleFilePath { get { return Database.StyleDirPath + "/" + this.DatabaseKey + "/" + "Object.xml"; } }
        #endregion

        /// <summary>
        /// Only passes the definition file path and the owning database to the base class. Nothing
        /// is read until Build is called.
        /// </summary>
        public DBExternalSpeaker(string path, DesignerDatabase database) : base(path, database) { }

        #region Database load public prototypes

        /// <summary>
        /// コンポーネントオブジェクトデータベース（ファイル）を構築する
        /// </summary>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public override bool Build()
        {
            // Any exception from here on is caught below and turned into false. Examples are
            // unreadable XML, a malformed hex color, or an interface offset that is not an
            // integer. Fields assigned before the failure keep their new values.
            try
            {
                // The base class is built first. If it fails, none of this object's own fields are
                // touched.
                if (false == base.Build()) return false;

                // A missing definition file counts as failure here, whereas LoadStyle accepts a
                // missing style file.
                if (false == File.Exists(this.FilePath)) return false;
                XmlDocument xmlDoc = new XmlDocument();
                if (null == xmlDoc) return false;
                xmlDoc.Load(this.FilePath);

                // TAG_ROOT comes from the base class. The first element with that name anywhere in
                // the document is taken as the root, and the required elements are looked up below
                // it.
                if (1 > xmlDoc.GetElementsByTagName(TAG_ROOT).Count) return false;

                XmlElement xmlRoot = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (null == xmlRoot) return false;

                // GetElementsByTagName searches all descendants, and indexing an empty result
                // yields null, so a missing element arrives here as null. If a name occurs more
                // than once, the first one in document order is used.
                XmlElement xmlFontName = xmlRoot.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement xmlFontSize = xmlRoot.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement xmlFontBold = xmlRoot.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement xmlFontItalic = xmlRoot.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement xmlFontStrikeout = xmlRoot.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement xmlFontUnderline = xmlRoot.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement xmlFontColor = xmlRoot.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement xmlBackColor = xmlRoot.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement xmlForeColor = xmlRoot.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement xmlBorderColor = xmlRoot.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement xmlBrushStyle = xmlRoot.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement xmlOutputWiringStep = xmlRoot.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement xmlInputWiringStep = xmlRoot.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement xmlWidth = xmlRoot.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement xmlHeight = xmlRoot.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement xmlHiddenWidth = xmlRoot.GetElementsByTagName(TAG_HIDDEN_WIDTH)[0] as XmlElement;
                XmlElement xmlHiddenHeight = xmlRoot.GetElementsByTagName(TAG_HIDDEN_HEIGHT)[0] as XmlElement;
                XmlElement xmlExpanded = xmlRoot.GetElementsByTagName(TAG_EXPANDED)[0] as XmlElement;

                // All 18 elements are required, and one missing element fails the build before any
                // field is assigned. Numbers are parsed with the invariant culture, so a size like
                // 12.5 needs a period. A failed number parse sets the field to 0, and a failed
                // boolean parse sets false. Colors go through Convert.ToInt32 with base 16, which
                // accepts a 0x prefix: for example, 0xFF000000 gives -16777216, which is opaque
                // black. Non-hex color text throws and fails the build.
                if (null == xmlFontName || null == xmlFontSize || null == xmlFontBold || null == xmlFontItalic ||
                    null == xmlFontStrikeout || null == xmlFontUnderline || null == xmlFontColor || null == xmlBackColor ||
                    null == xmlForeColor || null == xmlBorderColor || null == xmlBrushStyle || null == xmlOutputWiringStep ||
                    null == xmlInputWiringStep || null == xmlWidth || null == xmlHeight || null == xmlHiddenWidth ||
                    null == xmlHiddenHeight || null == xmlExpanded) return false;

                // フォント名
                m_fontName = xmlFontName.InnerText;

                // フォントサイズ
                float.TryParse(xmlFontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);

                // フォント太字
                bool.TryParse(xmlFontBold.InnerText, out m_fontBold);

                // フォントイタリック
                bool.TryParse(xmlFontItalic.InnerText, out m_fontItalic);

                // フォント取り消し線
                bool.TryParse(xmlFontStrikeout.InnerText, out m_fontStrikeout);

                // フォント下線
                bool.TryParse(xmlFontUnderline.InnerText, out m_fontUnderline);

                // フォント色
                m_fontColor = Color.FromArgb(Convert.ToInt32(xmlFontColor.InnerText, 16));

                // 背景色
                m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));

                // 文字色
                m_foreColor = Color.FromArgb(Convert.ToInt32(xmlForeColor.InnerText, 16));

                // 枠線色
                m_borderColor = Color.FromArgb(Convert.ToInt32(xmlBorderColor.InnerText, 16));

                // 描画様式
                m_brushStyle = xmlBrushStyle.InnerText;

                // 対向ステップ数出力
                float.TryParse(xmlOutputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);

                // 対向ステップ数入力
                float.TryParse(xmlInputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

                // 幅
                float.TryParse(xmlWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);

                // 高さ
                float.TryParse(xmlHeight.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);

                // 隠れ幅
                float.TryParse(xmlHiddenWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenWidth);

                // 隠れ高さ
                float.TryParse(xmlHiddenHeight.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_hiddenHeight);

                // 展開化
                bool.TryParse(xmlExpanded.InnerText, out m_expanded);

                // インタフェース
                XmlElement xmlInterfaces = xmlDoc.GetElementsByTagName(TAG_INTERFACES)[0] as XmlElement;
                // Interfaces is looked up in the whole document rather than under the root. The
                // section is optional, but once it is present, its failure fails the build.
                if (null != xmlInterfaces)
                {
                    if (false == LoadInterfaces(xmlInterfaces)) return false;
                }

                // 型式情報リスト
                if (0 < xmlRoot.GetElementsByTagName(TAG_MAKERS).Count)
                {
                    // The count check above keeps this index in range. Any maker file that cannot
                    // be loaded fails the build.
                    XmlElement xmlMakers = xmlRoot.GetElementsByTagName(TAG_MAKERS)[0] as XmlElement;
                    if (null != xmlMakers)
                    {
                        if (false == LoadMakers(xmlMakers)) return false;
                    }
                }

                // エディタ定義リスト
                if (0 < xmlRoot.GetElementsByTagName(TAG_EDITOR).Count)
                {
                    // The Editor section is optional too. When it is present, a missing EditorPath
                    // or EditorType fails the build.
                    XmlElement xmlEditor = xmlRoot.GetElementsByTagName(TAG_EDITOR)[0] as XmlElement;
                    if (null != xmlEditor)
                    {
                        if (false == LoadEditor(xmlEditor)) return false;
                    }
                }
            }
            catch (Exception)
            {
                // The exception itself is dropped, so the caller cannot tell which element or
                // value caused the false result.
                return false;
            }

            // This is reached only after every required element and every optional section present
            // has loaded.
            return true;
        }

        #endregion

        #region Database load protected prototypes

        /// <summary>
        /// Builds the interface database named by the object attribute and collects the placement
        /// of each Interface element. The path joins the folder of FilePath with the attribute
        /// value, so a value such as iface.xml resolves to a file beside the definition file.
        /// </summary>
        protected virtual bool LoadInterfaces(XmlElement elm)
        {
            if (null == elm) return false;

            // Without the object attribute no interface database can be built, and the whole
            // Interfaces section counts as failed.
            if (false == elm.HasAttribute(ATTR_KEY_INTERFACE_OBJECT)) return false;
            String filePath = Path.GetDirectoryName(FilePath) + "/" + elm.Attributes[ATTR_KEY_INTERFACE_OBJECT].Value;

            // m_dbInterface is assigned before its Build runs. After a failed interface build, the
            // InterfaceDatabase property therefore still returns the unbuilt instance.
            m_dbInterface = new DBExternalSpeakerInterface(filePath, Database);
            if (null == m_dbInterface) return false;
            if (false == m_dbInterface.Build()) return false;

            // Every Interface element below this Interfaces element is considered, at any depth,
            // in document order.
            foreach (object itr in elm.GetElementsByTagName(TAG_INTERFACE))
            {
                XmlElement xmlItr = itr as XmlElement;
                if (null == xmlItr) return false;

                //属性値があるかを確認する。
                if (xmlItr.HasAttribute(ATTR_KEY_INTERFACE_NAME) &&
                    xmlItr.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_X) &&
                    xmlItr.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_Y))
                {
                    // Int32.Parse throws on an offset that is not an integer, such as 1.5. This
                    // method has no try block, so the exception reaches the catch in Build instead
                    // of being handled here.
                    String name = xmlItr.Attributes[ATTR_KEY_INTERFACE_NAME].Value;
                    int offsetX = Int32.Parse(xmlItr.Attributes[ATTR_KEY_INTERFACE_OFFSET_X].Value);
                    int offsetY = Int32.Parse(xmlItr.Attributes[ATTR_KEY_INTERFACE_OFFSET_Y].Value);

                    // Entries keep document order in InterfaceInfoList.
                    InterfaceInfo interfaceInfo = new InterfaceInfo(name, offsetX, offsetY);
                    this.m_interfaceLists.Add(interfaceInfo);
                }
            }

            // Returns true even when no Interface element qualified, in which case the list is
            // left unchanged.
            return true;
        }

        /// <summary>
        /// 外部スピーカ装置型式情報リストを読み込む
        /// </summary>
        /// <param name="elm">XML要素</param>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public virtual bool LoadMakers(XmlElement elm)
        {
            // A null element throws inside this block, and the catch turns that into false.
            try
            {
                // Maker elements are read in document order, which becomes the search order of
                // GetSpeakerInputPorts and GetSpeakerType.
                foreach (object itr in elm.GetElementsByTagName(TAG_MAKER))
                {
                    XmlElement xmlMaker = itr as XmlElement;
                    if (null != xmlMaker)
                    {
                        // The first maker file that cannot be loaded stops the loop. Makers added
                        // before it stay in the list.
                        if (false == LoadMaker(Database.AppDiscDirPath + "/" + xmlMaker.InnerText)) return false;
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
        /// 外部スピーカ装置型式情報リストにファイルの情報を追加する
        /// </summary>
        /// <param name="filePath">追加するファイル</param>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        protected virtual bool LoadMaker(string filePath)
        {
            try
            {
                // A missing file fails without an exception. Any exception from the
                // ExternalSpeakerMakerInfo constructor also becomes false through the catch.
                if (false == File.Exists(filePath)) return false;

                ExternalSpeakerMakerInfo info = new ExternalSpeakerMakerInfo(filePath);
                if (null == info) return false;

                // A maker is added only after its constructor returns, so the list never holds a
                // maker whose construction threw.
                m_makers.Add(info);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// エディタ定義を読み込む
        /// </summary>
        /// <param name="elm">XML要素</param>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public virtual bool LoadEditor(XmlElement elm)
        {
            try
            {
                // Only the first EditorPath and the first EditorType found anywhere below the
                // Editor element are used. If either is missing, its lookup gives null and the
                // load fails.
                XmlElement editorPath = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as XmlElement;
                XmlElement editorType = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as XmlElement;

                if (null == editorPath || null == editorType) return false;

                // The texts are used unchanged. An empty element gives an empty string, which is
                // accepted.
                string epath = editorPath.InnerText;
                string etype = editorType.InnerText;

                // NOTE: 現状は、EditorPath、EditorTypeの２つを取得実装しているのみ。
                m_editorInfo = new EditorInfo(epath, "", etype, "", "");
                if (null == m_editorInfo) return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Database save public prototypes

        /// <summary>
        /// 外部スピーカ装置オブジェクトの表示に関する情報をファイルに書き出す
        /// </summary>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public override bool SaveStyle()
        {
            // Only the display values and any stored unknown style entries are written. The wiring
            // steps, interfaces, makers and editor are not part of the style file.
            try
            {
                var styleDirPath = StyleDirPath;
                // The folder is created on demand, together with any missing parent folders, as
                // Directory.CreateDirectory does.
                if (!Directory.Exists(styleDirPath)) Directory.CreateDirectory(styleDirPath);

                XmlDocument xmlDoc = new XmlDocument();
                if (null == xmlDoc) return false;

                // The root has the same TAG_ROOT name as the definition file. LoadStyle does not
                // check this name; it only takes the first child node.
                XmlElement xmlRoot = xmlDoc.CreateElement(TAG_ROOT);
                if (null == xmlRoot) return false;

                XmlElement xmlFontName = xmlDoc.CreateElement(TAG_FONT_NAME);
                if (null == xmlFontName) return false;
                xmlFontName.InnerText = this.m_fontName;
                xmlRoot.AppendChild(xmlFontName);

                XmlElement xmlFontSize = xmlDoc.CreateElement(TAG_FONT_SIZE);
                if (null == xmlFontSize) return false;
                // Numbers are written with the current culture, and LoadStyle reads them with the
                // current culture too, so they round-trip under one culture. Build and ResetStyle
                // read the definition file with the invariant culture instead.
                xmlFontSize.InnerText = this.m_fontSize.ToString();
                xmlRoot.AppendChild(xmlFontSize);

                XmlElement xmlFontBold = xmlDoc.CreateElement(TAG_FONT_BOLD);
                if (null == xmlFontBold) return false;
                // Booleans are lowercased to true or false. bool.TryParse in LoadStyle accepts
                // either case.
                xmlFontBold.InnerText = this.m_fontBold.ToString().ToLower();
                xmlRoot.AppendChild(xmlFontBold);

                XmlElement xmlFontItalic = xmlDoc.CreateElement(TAG_FONT_ITALIC);
                if (null == xmlFontItalic) return false;
                xmlFontItalic.InnerText = this.m_fontItalic.ToString().ToLower();
                xmlRoot.AppendChild(xmlFontItalic);

                XmlElement xmlFontStrikeout = xmlDoc.CreateElement(TAG_FONT_STRIKEOUT);
                if (null == xmlFontStrikeout) return false;
                xmlFontStrikeout.InnerText = this.m_fontStrikeout.ToString().ToLower();
                xmlRoot.AppendChild(xmlFontStrikeout);

                XmlElement xmlFontUnderline = xmlDoc.CreateElement(TAG_FONT_UNDERLINE);
                if (null == xmlFontUnderline) return false;
                xmlFontUnderline.InnerText = this.m_fontUnderline.ToString().ToLower();
                xmlRoot.AppendChild(xmlFontUnderline);

                XmlElement xmlFontColor = xmlDoc.CreateElement(TAG_FONT_COLOR);
                if (null == xmlFontColor) return false;
                // Colors are written as 0x followed by the ARGB value in hex. X2 only sets a
                // minimum of two digits: opaque red has ARGB -65536 and is written as 0xFFFF0000,
                // while Color.Empty gives 0 and is written as 0x00. LoadStyle reads both forms
                // back through its hex branch.
                xmlFontColor.InnerText = "0x" + this.m_fontColor.ToArgb().ToString("X2");
                xmlRoot.AppendChild(xmlFontColor);

                XmlElement xmlBackColor = xmlDoc.CreateElement(TAG_BACK_COLOR);
                if (null == xmlBackColor) return false;
                xmlBackColor.InnerText = "0x" + this.m_backColor.ToArgb().ToString("X2");
                xmlRoot.AppendChild(xmlBackColor);

                XmlElement xmlForeColor = xmlDoc.CreateElement(TAG_FORE_COLOR);
                if (null == xmlForeColor) return false;
                xmlForeColor.InnerText = "0x" + this.m_foreColor.ToArgb().ToString("X2");
                xmlRoot.AppendChild(xmlForeColor);

                XmlElement xmlBorderColor = xmlDoc.CreateElement(TAG_BORDER_COLOR);
                if (null == xmlBorderColor) return false;
                xmlBorderColor.InnerText = "0x" + this.m_borderColor.ToArgb().ToString("X2");
                xmlRoot.AppendChild(xmlBorderColor);

                XmlElement xmlBrushStyle = xmlDoc.CreateElement(TAG_BRUSH_STYLE);
                if (null == xmlBrushStyle) return false;
                xmlBrushStyle.InnerText = this.m_brushStyle;
                xmlRoot.AppendChild(xmlBrushStyle);

                XmlElement xmlWidth = xmlDoc.CreateElement(TAG_WIDTH);
                if (null == xmlWidth) return false;
                xmlWidth.InnerText = this.m_width.ToString();
                xmlRoot.AppendChild(xmlWidth);

                XmlElement xmlHeight = xmlDoc.CreateElement(TAG_HEIGHT);
                if (null == xmlHeight) return false;
                xmlHeight.InnerText = this.m_height.ToString();
                xmlRoot.AppendChild(xmlHeight);

                XmlElement xmlHiddenWidth = xmlDoc.CreateElement(TAG_HIDDEN_WIDTH);
                if (null == xmlHiddenWidth) return false;
                xmlHiddenWidth.InnerText = this.m_hiddenWidth.ToString();
                xmlRoot.AppendChild(xmlHiddenWidth);

                XmlElement xmlHiddenHeight = xmlDoc.CreateElement(TAG_HIDDEN_HEIGHT);
                if (null == xmlHiddenHeight) return false;
                xmlHiddenHeight.InnerText = this.m_hiddenHeight.ToString();
                xmlRoot.AppendChild(xmlHiddenHeight);

                XmlElement xmlExpanded = xmlDoc.CreateElement(TAG_EXPANDED);
                if (null == xmlExpanded) return false;
                xmlExpanded.InnerText = this.m_expanded.ToString().ToLower();
                xmlRoot.AppendChild(xmlExpanded);

                // Elements that LoadStyle did not recognise were stored through AddUnknownStyle.
                // They are written back here after the known elements, so a style file keeps them
                // across a load and a save.
                foreach (var kv in GetUnknownStyleInfo())
                {
                    XmlElement xmlElement = xmlDoc.CreateElement(kv.Key);
                    if (null == xmlElement) return false;
                    xmlElement.InnerText = kv.Value;
                    xmlRoot.AppendChild(xmlElement);
                }

                // The root is attached only after all its children are in place. LoadStyle expects
                // this single root element as the document's first child node.
                xmlDoc.AppendChild(xmlRoot);

                // Saving always goes to the object's own folder, never to the older per-key file. After
                // the first save, the older file is no longer read.
                xmlDoc.Save(styleDirPath + "/" + "Object.xml");
            }
            catch (Exception)
            {
                // A failure at any step, including creating the folder or writing the file,
                // returns false.
                return false;
            }

            return true;
        }

        #endregion

        #region  DatabaseLoad private prototype

        /// <summary>
        /// 外部スピーカ装置オブジェクトデータベースの外部スピーカ装置オブジェクトに関する情報をファイルから読み込む
        /// </summary>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public override bool LoadStyle()
        {
            try
            {
                // The object's own style folder is tried first, then the older per-key file. If neither
                // exists, the values read by Build stay in place and this still counts as success.
                var styleFilePath = this.StyleDirPath + "/" + "Object.xml";
                if (!File.Exists(styleFilePath))
                {
                    styleFilePath = LegacyStyleFilePath;
                    if (!File.Exists(styleFilePath)) return true;
                }

                XmlDocument xmlDoc = new XmlDocument();
                if (null == xmlDoc) return false;
                // If the file exists but is malformed, Load throws and the method returns false.
                // The other location is not tried in that case.
                xmlDoc.Load(styleFilePath);
                if (0 >= xmlDoc.ChildNodes.Count) return false;

                // The first child node must itself be the root element. If it is any other node,
                // such as a comment or a declaration, the cast gives null and loading fails.
                XmlElement xmlRoot = xmlDoc.ChildNodes[0] as XmlElement;
                if (null == xmlRoot) return false;

                // Only direct children of the root are read, in document order. A repeated element
                // is applied again, so its last occurrence wins. Non-element children such as
                // comments and text are skipped.
                foreach (object itr in xmlRoot.ChildNodes)
                {
                    XmlElement xmlChild = itr as XmlElement;
                    if (null == xmlChild) continue;

                    if (xmlChild.Name == TAG_FONT_NAME)
                    {
                        m_fontName = xmlChild.InnerText;
                    }
                    else if (xmlChild.Name == TAG_FONT_SIZE)
                    {
                        // Unlike Build, this TryParse uses the current culture. A value that fails
                        // to parse sets the field to 0 rather than keeping the value from Build.
                        float.TryParse(xmlChild.InnerText, out m_fontSize);
                    }
                    else if (xmlChild.Name == TAG_FONT_BOLD)
                    {
                        // Any text other than true or false, in any case, sets the flag to false.
                        bool.TryParse(xmlChild.InnerText, out m_fontBold);
                    }
                    else if (xmlChild.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(xmlChild.InnerText, out m_fontItalic);
                    }
                    else if (xmlChild.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(xmlChild.InnerText, out m_fontStrikeout);
                    }
                    else if (xmlChild.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(xmlChild.InnerText, out m_fontUnderline);
                    }
                    else if (xmlChild.Name == TAG_FONT_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int number;
                        // The text counts as hex when it parses as an Int32 after every 0x is
                        // removed. The original text is then converted with base 16, which accepts
                        // the 0x prefix: for example, 0xFF0000FF gives opaque blue. Text that
                        // fails the hex test, such as a color name or a value with an uppercase 0X
                        // prefix, goes to DesignerColor.SimpleStringParse with black as the
                        // default argument.
                        if (Int32.TryParse(xmlChild.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out number))
                        {
                            m_fontColor = Color.FromArgb(Convert.ToInt32(xmlChild.InnerText, 16));
                        }
                        else
                        {
                            m_fontColor = Common.DesignerColor.SimpleStringParse(defaultColor, xmlChild.InnerText);
                        }
                    }
                    else if (xmlChild.Name == TAG_BACK_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int number;
                        // The background color uses the same two-way parse as the font color.
                        if (Int32.TryParse(xmlChild.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out number))
                        {
                            m_backColor = Color.FromArgb(Convert.ToInt32(xmlChild.InnerText, 16));
                        }
                        else
                        {
                            m_backColor = Common.DesignerColor.SimpleStringParse(defaultColor, xmlChild.InnerText);
                        }
                    }
                    else if (xmlChild.Name == TAG_FORE_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int number;
                        // The foreground color uses the same hex-first test, with the same
                        // fallback call.
                        if (Int32.TryParse(xmlChild.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out number))
                        {
                            m_foreColor = Color.FromArgb(Convert.ToInt32(xmlChild.InnerText, 16));
                        }
                        else
                        {
                            m_foreColor = Common.DesignerColor.SimpleStringParse(defaultColor, xmlChild.InnerText);
                        }
                    }
                    else if (xmlChild.Name == TAG_BORDER_COLOR)
                    {
                        Color defaultColor = Color.Black;
                        int number;
                        // The border color uses the same rule as the other three colors.
                        if (Int32.TryParse(xmlChild.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out number))
                        {
                            m_borderColor = Color.FromArgb(Convert.ToInt32(xmlChild.InnerText, 16));
                        }
                        else
                        {
                            m_borderColor = Common.DesignerColor.SimpleStringParse(defaultColor, xmlChild.InnerText);
                        }
                    }
                    else if (xmlChild.Name == TAG_BRUSH_STYLE)
                    {
                        m_brushStyle = xmlChild.InnerText;
                    }
                    else if (xmlChild.Name == TAG_WIDTH)
                    {
                        // Width and height use the same current-culture parse as the font size,
                        // and become 0 when parsing fails.
                        float.TryParse(xmlChild.InnerText, out m_width);
                    }
                    else if (xmlChild.Name == TAG_HEIGHT)
                    {
                        float.TryParse(xmlChild.InnerText, out m_height);
                    }
                    else if (xmlChild.Name == TAG_HIDDEN_WIDTH)
                    {
                        float.TryParse(xmlChild.InnerText, out m_hiddenWidth);
                    }
                    else if (xmlChild.Name == TAG_HIDDEN_HEIGHT)
                    {
                        float.TryParse(xmlChild.InnerText, out m_hiddenHeight);
                    }
                    else if (xmlChild.Name == TAG_EXPANDED)
                    {
                        bool.TryParse(xmlChild.InnerText, out m_expanded);
                    }
                    else
                    {
                        // Every other element is kept by name and text through AddUnknownStyle, so
                        // that SaveStyle can write it back. This includes OutputWiringStep and
                        // InputWiringStep if they appear in a style file.
                        AddUnknownStyle(xmlChild.Name, xmlChild.InnerText);
                    }
                }
            }
            catch (Exception)
            {
                // A failure midway leaves the fields read so far changed and the remaining fields
                // as they were.
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 外部スピーカ装置オブジェクトデータベースの外部スピーカ装置オブジェクトだけをデフォルト値にリセットする
        /// </summary>
        /// <returns>返却値：成否(true:成功、false:失敗)</returns>
        public override bool ResetStyle()
        {
            // Restores display values from the definition file at FilePath, the same source Build
            // uses, and does not touch the style file. The saved style changes only when SaveStyle
            // next writes the current fields.
            try
            {
                if (false == File.Exists(this.FilePath)) return false;

                XmlDocument xmlDoc = new XmlDocument();
                if (null == xmlDoc) return false;
                xmlDoc.Load(this.FilePath);

                if (1 > xmlDoc.GetElementsByTagName(TAG_ROOT).Count) return false;

                XmlElement xmlRoot = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (null == xmlRoot) return false;

                // Only 13 elements are read here: the font, color, brush, width and height values.
                // The wiring steps, HiddenWidth, HiddenHeight, Expanded, interfaces, makers and
                // editor keep their current values.
                XmlElement xmlFontName = xmlRoot.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement xmlFontSize = xmlRoot.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement xmlFontBold = xmlRoot.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement xmlFontItalic = xmlRoot.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement xmlFontStrikeout = xmlRoot.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement xmlFontUnderline = xmlRoot.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement xmlFontColor = xmlRoot.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement xmlBackColor = xmlRoot.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement xmlForeColor = xmlRoot.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement xmlBorderColor = xmlRoot.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement xmlBrushStyle = xmlRoot.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement xmlWidth = xmlRoot.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement xmlHeight = xmlRoot.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;

                // As in Build, all of these elements are required, and none of them is assigned if
                // one is missing. Parsing follows the same invariant-culture and base-16 rules,
                // and a malformed color throws into the catch.
                if (null == xmlFontName || null == xmlFontSize || null == xmlFontBold || null == xmlFontItalic ||
                    null == xmlFontStrikeout || null == xmlFontUnderline || null == xmlFontColor || null == xmlBackColor ||
                    null == xmlForeColor || null == xmlBorderColor || null == xmlBrushStyle ||
                    null == xmlWidth || null == xmlHeight) return false;

                // フォント名
                m_fontName = xmlFontName.InnerText;

                // フォントサイズ
                float.TryParse(xmlFontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);

                // フォント太字
                bool.TryParse(xmlFontBold.InnerText, out m_fontBold);

                // フォントイタリック
                bool.TryParse(xmlFontItalic.InnerText, out m_fontItalic);

                // フォント取り消し線
                bool.TryParse(xmlFontStrikeout.InnerText, out m_fontStrikeout);

                // フォント下線
                bool.TryParse(xmlFontUnderline.InnerText, out m_fontUnderline);

                // フォント色
                m_fontColor = Color.FromArgb(Convert.ToInt32(xmlFontColor.InnerText, 16));

                // 背景色
                m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));

                // 文字色
                m_foreColor = Color.FromArgb(Convert.ToInt32(xmlForeColor.InnerText, 16));

                // 枠線色
                m_borderColor = Color.FromArgb(Convert.ToInt32(xmlBorderColor.InnerText, 16));

                // 描画様式
                m_brushStyle = xmlBrushStyle.InnerText;

                // 幅
                float.TryParse(xmlWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);

                // 高さ
                float.TryParse(xmlHeight.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
            }
            catch (Exception)
            {
                // Fields already reset before an exception keep their reset values.
                return false;
            }

            return true;
        }
    }
}
