/*
 * Holds the display style of one device-interface item and keeps it in step with two XML files:
 * the item's definition file at FilePath and a style file named Object.xml under StyleDirPath.
 * Build reads the label, size, font, colors, brush, wiring steps and an optional device-type list
 * from the definition file. LoadStyle lays values from the style file over the style fields,
 * SaveStyle writes the current style fields to that file, and ResetStyle rereads the style fields
 * from the definition file. Style-file elements matching no known tag go to AddUnknownStyle, and
 * SaveStyle writes back what GetUnknownStyleInfo returns. Every loader and saver catches
 * exceptions and returns false, and a failure part way keeps fields already assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace Designer.Database
{
    /// <summary>
    /// Each instance is tied to the definition file path and DesignerDatabase given to the
    /// constructor. Among the loaders here, only Build reads the label, width, height and
    /// device-type list; the font, color, brush and wiring-step fields can also be overridden by
    /// the style file and restored by ResetStyle.
    /// </summary>
    class DBDanteDeviceInterface : DBObject
    {
        #region 数据表导入用标签.

        /// <summary>
        /// 名称標籤。.
        /// </summary>
        private const string TAG_LABEL = "Label";
        /// <summary>
        /// フォント名標籤。.
        /// </summary>
        private const string TAG_FONT_NAME = "FontName";
        /// <summary>
        /// フォントサイズ標籤。.
        /// </summary>
        private const string TAG_FONT_SIZE = "FontSize";
        /// <summary>
        /// フォント太字標籤。.
        /// </summary>
        private const string TAG_FONT_BOLD = "FontBold";
        /// <summary>
        /// フォント斜体標籤。.
        /// </summary>
        private const string TAG_FONT_ITALIC = "FontItalic";
        /// <summary>
        /// フォント打ち消し線標籤。.
        /// </summary>
        private const string TAG_FONT_STRIKEOUT = "FontStrikeout";
        /// <summary>
        /// フォント下線標籤。.
        /// </summary>
        private const string TAG_FONT_UNDERLINE = "FontUnderline";
        /// <summary>
        /// フォント色標籤。.
        /// </summary>
        private const string TAG_FONT_COLOR = "FontColor";
        /// <summary>
        /// 背景色標籤。.
        /// </summary>
        private const string TAG_BACK_COLOR = "BackgroundColor";
        /// <summary>
        /// 前景色標籤。.
        /// </summary>
        private const string TAG_FORE_COLOR = "ForegroundColor";
        /// <summary>
        /// 縁色標籤。.
        /// </summary>
        private const string TAG_BORDER_COLOR = "BorderColor";
        /// <summary>
        /// ブラシスタイル標籤。.
        /// </summary>
        private const string TAG_BRUSH_STYLE = "BrushStyle";
        /// <summary>
        /// 幅標籤。.
        /// </summary>
        private const string TAG_WIDTH = "Width";
        /// <summary>
        /// 高さ標籤。.
        /// </summary>
        private const string TAG_HEIGHT = "Height";
        /// <summary>
        /// 出力配線ステップ標籤。.
        /// </summary>
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        /// <summary>
        /// 入力配線ステップ標籤。.
        /// </summary>
        private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
        /// <summary>
        /// オブジェクト種別標籤。.
        /// </summary>
        private const string TAG_DEVICE_TYPES = "DeviceTypes";
        /// <summary>
        /// オブジェクト種別標籤。.
        /// </summary>
        private const string TAG_DEVICE_TYPE = "DeviceType";

        #endregion // 数据表導入用標籤.

        // 名称.
        private string m_label = string.Empty;
        // フォント名.
        private string m_fontName = string.Empty;
        // フォントサイズ.
        private float m_fontSize;
        // フォント太字.
        private bool m_fontBold;
        // フォント斜体.
        private bool m_fontItalic;
        // フォント打ち消し線.
        private bool m_fontStrikeout;
        // フォント下線.
        private bool m_fontUnderline;
        // フォント色.
        private Color m_fontColor = Color.Empty;
        // 背景色.
        private Color m_backColor = Color.Empty;
        // 前景色.
        private Color m_foreColor = Color.Empty;
        // 縁色.
        private Color m_borderColor = Color.Empty;
        // ブラシスタイル.
        private string m_brushStyle = string.Empty;
        // 幅.
        private float m_width;
        // 高さ.
        private float m_height;
        // 出力配線ステップ.
        private float m_outputWiringStep;
        // 入力配線ステップ.
        private float m_inputWiringStep;

        // 參照:オブジェクト種別情報リスト
        private List<DeviceTypeInfo> m_objectTypeInfoList = new List<DeviceTypeInfo>();

        #region アクセス用プロパティ

        /// <summary>
        /// 名称取得プロパティ。.
        /// </summary>
        public string Label
        {
            // There is no setter, and among the methods shown only Build assigns the label, taken
            // from the definition file.
            get { return m_label; }
        }
        /// <summary>
        /// フォント名設定・取得プロパティ。.
        /// </summary>
        public string FontName
        {
            // The setters store values without checks, and nothing reaches disk until SaveStyle is
            // called; SaveStyle writes no label, width or height.
            set { m_fontName = value; }
            get { return m_fontName; }
        }
        /// <summary>
        /// フォントサイズ設定・取得プロパティ。.
        /// </summary>
        public float FontSize
        {
            set { m_fontSize = value; }
            get { return m_fontSize; }
        }
        /// <summary>
        /// フォント太字設定・取得プロパティ。.
        /// </summary>
        public bool FontBold
        {
            set { m_fontBold = value; }
            get { return m_fontBold; }
        }
        /// <summary>
        /// フォント斜体設定・取得プロパティ。.
        /// </summary>
        public bool FontItalic
        {
            set { m_fontItalic = value; }
            get { return m_fontItalic; }
        }
        /// <summary>
        /// フォント打ち消し線設定・取得プロパティ。.
        /// </summary>
        public bool FontStrikeout
        {
            set { m_fontStrikeout = value; }
            get { return m_fontStrikeout; }
        }
        /// <summary>
        /// フォント下線設定・取得プロパティ。.
        /// </summary>
        public bool FontUnderline
        {
            set { m_fontUnderline = value; }
            get { return m_fontUnderline; }
        }
        /// <summary>
        /// フォント色設定・取得プロパティ。.
        /// </summary>
        public Color FontColor
        {
            set { m_fontColor = value; }
            get { return m_fontColor; }
        }
        /// <summary>
        /// 背景色設定・取得プロパティ。.
        /// </summary>
        public Color BackColor
        {
            set { m_backColor = value; }
            get { return m_backColor; }
        }
        /// <summary>
        /// 前景色設定・取得プロパティ。.
        /// </summary>
        public Color ForeColor
        {
            set { m_foreColor = value; }
            get { return m_foreColor; }
        }
        /// <summary>
        /// 縁色設定・取得プロパティ。.
        /// </summary>
        public Color BorderColor
        {
            set { m_borderColor = value; }
            get { return m_borderColor; }
        }
        /// <summary>
        /// ブラシスタイル設定・取得プロパティ。.
        /// </summary>
        public string BrushStyle
        {
            set { m_brushStyle = value; }
            get { return m_brushStyle; }
        }
        /// <summary>
        /// 幅設定・取得プロパティ。.
        /// </summary>
        public float Width
        {
            // Width and Height are read by Build only; SaveStyle and ResetStyle leave them alone,
            // and a Width or Height element in the style file is kept as an unknown style by
            // LoadStyle.
            set { m_width = value; }
            get { return m_width; }
        }
        /// <summary>
        /// 高さ設定・取得プロパティ。.
        /// </summary>
        public float Height
        {
            set { m_height = value; }
            get { return m_height; }
        }
        /// <summary>
        /// 出力配線ステップ設定・取得プロパティ。.
        /// </summary>
        public float OutputWiringStep
        {
            // Both wiring steps are parsed with the invariant culture in Build and ResetStyle, but
            // with the current culture in LoadStyle and written with the current culture by
            // SaveStyle.
            set { m_outputWiringStep = value; }
            get { return m_outputWiringStep; }
        }
        /// <summary>
        /// 入力配線ステップ設定・取得プロパティ。.
        /// </summary>
        public float InputWiringStep
        {
            set { m_inputWiringStep = value; }
            get { return m_inputWiringStep; }
        }
        /// <summary>
        /// オブジェクト種別情報リスト取得プロパティ。.
        /// </summary>
        public List<DeviceTypeInfo> DeviceTypeInfoList
        {
            // Returns the list object itself, so callers that add or remove entries change what
            // GetDeviceTypeInfo searches; Build clears and refills this same object rather than
            // replacing it.
            get { return m_objectTypeInfoList; }
        }
        /// <summary>
        /// オブジェクト種別情報取得。.
        /// </summary>
        public DeviceTypeInfo GetDeviceTypeInfo(string objectTypeName)
        {
            // Linear scan in list order with case-sensitive ordinal string equality. The first
            // match wins, so with entries named A, B, A a request for A returns the first one; an
            // unknown name or an empty list gives null.
            foreach (DeviceTypeInfo info in m_objectTypeInfoList)
            {
                if (info.Name == objectTypeName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// スタイルディレクトリパス取得プロパティ。.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                // Each colon in DatabaseKey becomes a path separator, so every key segment is its
                // own subdirectory under the Object folder: a key of A:B gives
                // Database.StyleDirPath + /Object/A/B. SaveStyle and LoadStyle both append
                // /Object.xml to this path.
                return Database.StyleDirPath + "/Object/" + DatabaseKey.Replace(":", "/");
            }
        }

        #endregion // アクセス用プロパティ

        /// <summary>
        ///  コンストラクタ。.
        /// </summary>
        /// <param name="path">対象ファイルパス。</param>
        /// <param name="database">データベース。</param>
        public DBDanteDeviceInterface(string path, DesignerDatabase database)
            : base(path, database)
        {
        }
        /// <summary>
        /// 構築。.
        /// </summary>
        /// <returns>正常に構築できたならば true を、失敗ならば false を返す。</returns>
        public override bool Build()
        {
            // The loop body runs once, and every exit from it is a return, so the try block alone
            // decides the result.
            do
            {
                try
                {
                    // The base class builds first; if it fails, nothing in this object is read or
                    // changed.
                    if (!base.Build())
                    {
                        return false;
                    }

                    // ファイルが無ければ、処理しない.
                    if (!File.Exists(FilePath))
                    {
                        // A missing definition file is a failure here, whereas LoadStyle treats a
                        // missing style file as success.
                        return false;
                    }

                    XmlDocument doc = new XmlDocument();
                    if (doc == null)
                    {
                        return false;
                    }

                    doc.Load(FilePath);
                    // The root is the first element anywhere in the document named by the
                    // inherited TAG_ROOT constant, not necessarily the document element.
                    if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    {
                        return false;
                    }
                    XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                    if (root == null)
                    {
                        return false;
                    }

                    // 情報を更新する。.
                    // 差分ファイルの値を元に、決定された値を更新して保持する。

                    XmlElement labelElm = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                    // Indexing an XmlNodeList past its end yields null rather than throwing, so a
                    // missing tag leaves its variable null for the check below.
                    // GetElementsByTagName searches all descendants, so a tag nested deeper under
                    // the root is also accepted, and the first in document order is used.
                    XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                    XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                    XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                    XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                    XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                    XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                    XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                    XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                    XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                    XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                    XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                    XmlElement widthElm = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                    XmlElement heightElm = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                    XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                    XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                    
                    // All sixteen elements are required, and this check runs before any field is
                    // assigned, so a file missing even one leaves every previous value untouched.
                    if (labelElm == null ||
                        fontNameElm == null ||
                        fontSizeElm == null ||
                        fontBoldElm == null ||
                        fontItalicElm == null ||
                        fontStrikeoutElm == null ||
                        fontUnderlineElm == null ||
                        fontColorElm == null ||
                        backColorElm == null ||
                        foreColorElm == null ||
                        borderColorElm == null ||
                        brushStyleElm == null ||
                        widthElm == null ||
                        heightElm == null ||
                        outputWiringStepElm == null ||
                        inputWiringStepElm == null)
                    {
                        return false;
                    }

                    // From here on fields are assigned one by one; an exception further down, such
                    // as from a color that is not hex, returns false with the earlier fields
                    // already overwritten.
                    m_label = labelElm.InnerText;
                    m_fontName = fontNameElm.InnerText;
                    // TryParse writes 0 or false into the field when the text does not parse, so
                    // bad text silently becomes 0 or false. Float parsing uses the invariant
                    // culture, so the period is always the decimal mark whatever the machine's
                    // settings.
                    Single.TryParse(fontSizeElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_fontSize);
                    // Boolean.TryParse accepts true or false in any letter case, with surrounding
                    // white space; anything else, including 1 or 0, stores false.
                    Boolean.TryParse(fontBoldElm.InnerText, out m_fontBold);
                    Boolean.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                    Boolean.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                    Boolean.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                    // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads up to
                    // eight hex digits as a two's-complement pattern, which Color.FromArgb splits
                    // as alpha, red, green, blue from the high byte down: 0xFF0000FF is -16776961
                    // and gives opaque blue. Unlike the TryParse calls, text that is not hex or is
                    // too long throws, and the catch turns that into false.
                    m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                    m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                    m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                    m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                    m_brushStyle = brushStyleElm.InnerText;
                    Single.TryParse(widthElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_width);
                    Single.TryParse(heightElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_height);
                    Single.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_outputWiringStep);
                    Single.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inputWiringStep);

                    // The device-type block is optional; when its tag is absent the list is
                    // neither cleared nor reloaded, so a later Build keeps the types from an
                    // earlier one.
                    if (0 < root.GetElementsByTagName(TAG_DEVICE_TYPES).Count)
					{
                        XmlElement objectTypeElm = root.GetElementsByTagName(TAG_DEVICE_TYPES)[0] as XmlElement;
                        // Clearing here keeps repeated Build calls from piling up duplicate
                        // entries, since LoadObjectTypes only appends.
                        m_objectTypeInfoList.Clear();
                        if (objectTypeElm != null &&
                            !LoadObjectTypes(objectTypeElm))
                        {
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception, such as from Load on malformed XML or from a color
                    // conversion, becomes false, and assignments made before it stay in place.
                    return false;
                }
            } while (false);

            return true;
        }
		/// <summary>
		/// オブジェクト種別の読み込み
		/// </summary>
		/// <param name="elm"> 要素 </param>
		/// <returns></returns>
		protected virtual bool LoadObjectTypes(XmlElement elm)
        {
            // A null element counts as a failure rather than as an empty list.
            if (elm == null)
            {
                return false;
            }

            // Entries are appended and the list is not cleared here; Build clears it before this
            // call. GetDeviceTypeInfo returns the first of any duplicate names. The search covers
            // all descendants named DeviceType, not only direct children.
            foreach (XmlNode node in elm.GetElementsByTagName(TAG_DEVICE_TYPE))
            {
                XmlElement objectTypeElm = node as XmlElement;
                if (objectTypeElm == null)
                {
                    return false;
                }

                // Each matching element is handed to the DeviceTypeInfo constructor and appended
                // in document order, the order GetDeviceTypeInfo searches.
                DeviceTypeInfo objectTypeInfo = new DeviceTypeInfo(objectTypeElm);
                m_objectTypeInfoList.Add(objectTypeInfo);
            }

            // Also true when no DeviceType element exists, which leaves the list empty after
            // Build's Clear.
            return true;
        }
        /// <summary>
        /// データベースアイテムのスタイル情報を保存する。.
        /// </summary>
        /// <returns>正常に保存出来たならば true。</returns>
        public override bool SaveStyle()
        {
            try
            {
                // Read once so that the directory created and the file saved below use the same
                // path.
                string dirPath = StyleDirPath;
                // 出力先ディレクトリの作成.
                if (!Directory.Exists(dirPath))
                {
                    // CreateDirectory also makes any missing parent folders, needed because each
                    // colon-separated key segment is its own level.
                    Directory.CreateDirectory(dirPath);
                }

                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }

                // ルート要素の取得.
                XmlElement root = doc.CreateElement(TAG_ROOT);
                // The root uses the same inherited TAG_ROOT name as the definition file, though
                // LoadStyle takes the document's first child node whatever its name.
                if (root == null)
                {
                    return false;
                }

                // フォント名要素の取得.
                XmlElement fontName = doc.CreateElement(TAG_FONT_NAME);
                // Only style fields are written; label, width, height and device types are left
                // out, so a style file never carries them as known tags.
                if (fontName == null)
                {
                    return false;
                }
                fontName.InnerText = m_fontName;
                root.AppendChild(fontName);

                // フォントサイズ要素の取得.
                XmlElement fontSize = doc.CreateElement(TAG_FONT_SIZE);
                if (fontSize == null)
                {
                    return false;
                }
                // ToString uses the current culture, matching the current-culture Single.TryParse
                // in LoadStyle, while the definition file is read with the invariant culture.
                fontSize.InnerText = m_fontSize.ToString();
                root.AppendChild(fontSize);

                // フォント太字要素の取得.
                XmlElement fontBold = doc.CreateElement(TAG_FONT_BOLD);
                if (fontBold == null)
                {
                    return false;
                }
                // Written in lower case; Boolean.TryParse reads either case, so the lowering does
                // not affect reading back.
                fontBold.InnerText = m_fontBold.ToString().ToLower();
                root.AppendChild(fontBold);

                // フォント斜体要素の取得.
                XmlElement fontItalic = doc.CreateElement(TAG_FONT_ITALIC);
                if (fontItalic == null)
                {
                    return false;
                }
                fontItalic.InnerText = m_fontItalic.ToString().ToLower();
                root.AppendChild(fontItalic);

                // フォント打ち消し線要素の取得.
                XmlElement fontStrikeout = doc.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeout == null)
                {
                    return false;
                }
                fontStrikeout.InnerText = m_fontStrikeout.ToString().ToLower();
                root.AppendChild(fontStrikeout);

                // フォント下線要素の取得.
                XmlElement fontUnderline = doc.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderline == null)
                {
                    return false;
                }
                fontUnderline.InnerText = m_fontUnderline.ToString().ToLower();
                root.AppendChild(fontUnderline);

                // フォント色要素の取得.
                XmlElement fontColor = doc.CreateElement(TAG_FONT_COLOR);
                if (fontColor == null)
                {
                    return false;
                }
                // X2 sets a minimum of two digits, and a negative ARGB value prints as all eight
                // digits of its two's-complement pattern: opaque red, ToArgb -65536, is written as
                // 0xFFFF0000, and Color.Empty, ToArgb 0, as 0x00. Reading 0x00 back gives
                // Color.FromArgb(0), transparent black, which compares unequal to Color.Empty.
                fontColor.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                root.AppendChild(fontColor);

                // 背景色要素の取得.
                XmlElement backColor = doc.CreateElement(TAG_BACK_COLOR);
                if (backColor == null)
                {
                    return false;
                }
                // Same hex form as the font color, for the background color.
                backColor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                root.AppendChild(backColor);

                // 前景色要素の取得.
                XmlElement foreColor = doc.CreateElement(TAG_FORE_COLOR);
                if (foreColor == null)
                {
                    return false;
                }
                // Same hex form as the font color, for the foreground color.
                foreColor.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                root.AppendChild(foreColor);

                // 縁色要素の取得.
                XmlElement borderColor = doc.CreateElement(TAG_BORDER_COLOR);
                if (borderColor == null)
                {
                    return false;
                }
                // Same hex form as the font color, for the border color.
                borderColor.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                root.AppendChild(borderColor);

                // ブラシスタイル要素の取得.
                XmlElement brushStyle = doc.CreateElement(TAG_BRUSH_STYLE);
                if (brushStyle == null)
                {
                    return false;
                }
                brushStyle.InnerText = m_brushStyle;
                root.AppendChild(brushStyle);

                // 出力配線ステップ要素の取得.
                XmlElement outputWiringStep = doc.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (outputWiringStep == null)
                {
                    return false;
                }
                // LoadStyle matches elements by name, so their order in the file does not affect
                // reading.
                outputWiringStep.InnerText = m_outputWiringStep.ToString();
                root.AppendChild(outputWiringStep);

                // 入力配線ステップ要素の取得.
                XmlElement inputWiringStep = doc.CreateElement(TAG_INPUT_WIRING_STEP);
                if (inputWiringStep == null)
                {
                    return false;
                }
                inputWiringStep.InnerText = m_inputWiringStep.ToString();
                root.AppendChild(inputWiringStep);

                // 未登録スタイル情報の出力.
                foreach (KeyValuePair<string, string> entry in GetUnknownStyleInfo())
                {
                    // Each unknown entry's key becomes an element name; CreateElement throws on a
                    // key that is not a valid XML name, and the catch then returns false before
                    // anything is saved.
                    XmlElement elm = doc.CreateElement(entry.Key);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = entry.Value;
                    root.AppendChild(elm);
                }

                // ファイル出力.
                doc.AppendChild(root);
                // Saving happens only after every element is built, so a failure above leaves any
                // existing Object.xml as it was; a successful Save replaces the file's contents.
                doc.Save(dirPath + "/Object.xml");
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// データベースアイテムのスタイル情報を読み込む。.
        /// </summary>
        /// <returns>読み込みに成功したならば true。</returns>
        public override bool LoadStyle()
        {
            try
            {
                string filePath = StyleDirPath + "/Object.xml";
                // ファイルが無ければ、読み込まない.
                if (!File.Exists(filePath))
                {
                    // No style file means no overrides, which counts as success, so the values
                    // from Build stay as they are.
                    return true;
                }

                XmlDocument doc = new XmlDocument();
                if (doc == null)
                {
                    return false;
                }

                doc.Load(filePath);
                if (doc.ChildNodes.Count <= 0)
                {
                    return false;
                }
                // The root is the document's first child node, whatever its name; if that node is
                // not an element, such as a leading XML declaration or comment, the method returns
                // false without reading anything.
                XmlElement root = doc.ChildNodes[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // 情報を更新する。.
                // 各スタイル情報の値を読み込んで保持する。

                foreach (XmlNode node in root.ChildNodes)
                {
                    // Non-element children such as text or comments are skipped. Elements are
                    // matched by exact name, so a tag appearing twice leaves the later value in
                    // its field.
                    XmlElement elm = node as XmlElement;
                    if (elm == null)
                    {
                        continue;
                    }

                    // フォント名.
                    if (elm.Name == TAG_FONT_NAME)
                    {
                        m_fontName = elm.InnerText;
                    }
                    // フォントサイズ.
                    else if (elm.Name == TAG_FONT_SIZE)
                    {
                        // Parses with the current culture, unlike Build's invariant culture; text
                        // that does not parse stores 0.
                        Single.TryParse(elm.InnerText, out m_fontSize);
                    }
                    // フォント太字.
                    else if (elm.Name == TAG_FONT_BOLD)
                    {
                        Boolean.TryParse(elm.InnerText, out m_fontBold);
                    }
                    // フォント斜体.
                    else if (elm.Name == TAG_FONT_ITALIC)
                    {
                        Boolean.TryParse(elm.InnerText, out m_fontItalic);
                    }
                    // フォント打ち消し線.
                    else if (elm.Name == TAG_FONT_STRIKEOUT)
                    {
                        Boolean.TryParse(elm.InnerText, out m_fontStrikeout);
                    }
                    // フォント下線.
                    else if (elm.Name == TAG_FONT_UNDERLINE)
                    {
                        Boolean.TryParse(elm.InnerText, out m_fontUnderline);
                    }
                    // フォント色.
                    else if (elm.Name == TAG_FONT_COLOR)
                    {
                        Color defaultColor = Color.Black;  // 未定義は黒.
                        int temp;
                        // The hex test strips every 0x from the text, so both 0xFF00FF00 and
                        // FF00FF00 pass, and the value is then converted from the original text,
                        // which Convert.ToInt32 takes with or without the prefix. Any other text
                        // goes to DesignerColor.SimpleStringParse together with the black default.
                        if (Int32.TryParse(elm.InnerText.Replace(@"0x", ""), NumberStyles.HexNumber, null, out temp))
                        {
                            m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_fontColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    // 背景色.
                    else if (elm.Name == TAG_BACK_COLOR)
                    {
                        // Same hex test and fallback as the font color, applied to the background
                        // color.
                        Color defaultColor = Color.Black;  // 未定義は黒.
                        int temp;
                        if (Int32.TryParse(elm.InnerText.Replace(@"0x", ""), NumberStyles.HexNumber, null, out temp))
                        {
                            m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_backColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    // 前景色.
                    else if (elm.Name == TAG_FORE_COLOR)
                    {
                        // Same hex test and fallback as the font color, applied to the foreground
                        // color.
                        Color defaultColor = Color.Black;  // 未定義は黒.
                        int temp;
                        if (Int32.TryParse(elm.InnerText.Replace(@"0x", ""), NumberStyles.HexNumber, null, out temp))
                        {
                            m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_foreColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    // 縁色.
                    else if (elm.Name == TAG_BORDER_COLOR)
                    {
                        // Same hex test and fallback as the font color, applied to the border
                        // color.
                        Color defaultColor = Color.Black;  // 未定義は黒.
                        int temp;
                        if (Int32.TryParse(elm.InnerText.Replace(@"0x", ""), NumberStyles.HexNumber, null, out temp))
                        {
                            m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_borderColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    // ブラシスタイル.
                    else if (elm.Name == TAG_BRUSH_STYLE)
                    {
                        m_brushStyle = elm.InnerText;
                    }
                    // 出力配線ステップ.
                    else if (elm.Name == TAG_OUTPUT_WIRING_STEP)
                    {
                        // Current-culture parse, like the font size; text that does not parse
                        // stores 0.
                        Single.TryParse(elm.InnerText, out m_outputWiringStep);
                    }
                    // 入力配線ステップ.
                    else if (elm.Name == TAG_INPUT_WIRING_STEP)
                    {
                        Single.TryParse(elm.InnerText, out m_inputWiringStep);
                    }
                    // 未登録スタイル情報の読み込み.
                    else
                    {
                        // Any other element name, including Label, Width, Height or DeviceTypes,
                        // is passed with its inner text to AddUnknownStyle, and SaveStyle writes
                        // out whatever GetUnknownStyleInfo returns.
                        AddUnknownStyle(elm.Name, elm.InnerText);
                    }
                }
            }
            catch (System.Exception)
            {
                // An exception, such as from Load on malformed XML, returns false with fields from
                // earlier elements already changed.
                return false;
            }
            return true;
        }
        /// <summary>
        /// スタイル情報をオリジナルの状態に戻す。.
        /// </summary>
        /// <returns>正常にスタイルを戻せたならば true。</returns>
        public override bool ResetStyle()
        {
            try
            {
                // ファイルが無ければ、処理しない.
                if (!File.Exists(FilePath))
                {
                    // Returns false when the definition file is missing, leaving the current style
                    // values in place.
                    return false;
                }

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
                // Finds the root the same way Build does: the first element named TAG_ROOT
                // anywhere in the document.
                XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // 情報を更新する。.
                // 差分ファイルの値を元に、オリジナル状態の値を更新して保持する。

                XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                // Reads the same tags as Build except Label, Width and Height, so those, the
                // device-type list and any unknown styles from LoadStyle keep their current
                // values.
                XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

                // All thirteen elements must be present before any field changes; a missing one
                // returns false with the style unchanged.
                if (fontNameElm == null ||
                    fontSizeElm == null ||
                    fontBoldElm == null ||
                    fontItalicElm == null ||
                    fontStrikeoutElm == null ||
                    fontUnderlineElm == null ||
                    fontColorElm == null ||
                    backColorElm == null ||
                    foreColorElm == null ||
                    borderColorElm == null ||
                    brushStyleElm == null ||
                    outputWiringStepElm == null ||
                    inputWiringStepElm == null)
                {
                    return false;
                }

                // Parsing matches Build: invariant-culture floats, case-insensitive booleans, and
                // colors through Convert.ToInt32 base 16, which throws on text that is not hex and
                // so returns false with earlier fields already reset.
                m_fontName = fontNameElm.InnerText;
                Single.TryParse(fontSizeElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_fontSize);
                Boolean.TryParse(fontBoldElm.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                m_brushStyle = brushStyleElm.InnerText;
                Single.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_outputWiringStep);
                Single.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (System.Exception)
            {
                return false;
            }
            // True means the style fields now hold the definition file's values; the style file on
            // disk stays as it is until SaveStyle is called.
            return true;
        }
    }
}
