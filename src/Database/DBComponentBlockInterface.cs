/*
 * Reads a node block's display definition from XML into fields: a label, font settings, four
 * colors, a brush style, a size, two wiring steps and an optional list of object types. Build
 * reads the definition file at FilePath and fills all of these fields. LoadStyle then overlays
 * values from Object.xml under StyleDirPath, SaveStyle writes the style subset back to that file,
 * and ResetStyle re-reads that subset from the definition file. The style fields are shared state:
 * setters, LoadStyle and ResetStyle all overwrite them, and SaveStyle writes whatever they hold
 * when it runs. Each of these methods reports failure as false rather than throwing.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// ノードブロック定義情報レイヤー.
    /// </summary>
    class DBComponentBlockInterface : DBObject
    {
        /// <summary>
        /// Tagに定義されているラベル.
        /// </summary>
        private const string TAG_LABEL = "Label";

        /// <summary>
        /// Tagに定義されているフォント名.
        /// </summary>
        private const string TAG_FONT_NAME = "FontName";

        /// <summary>
        /// Tagに定義されているフォントサイズ.
        /// </summary>
        private const string TAG_FONT_SIZE = "FontSize";

        /// <summary>
        /// Tagに定義されているフォント(Bold).
        /// </summary>
        private const string TAG_FONT_BOLD = "FontBold";

        /// <summary>
        /// Tagに定義されているフォント(Italic).
        /// </summary>
        private const string TAG_FONT_ITALIC = "FontItalic";

        /// <summary>
        /// Tagに定義されているフォント(Strikeout).
        /// </summary>
        private const string TAG_FONT_STRIKEOUT = "FontStrikeout";

        /// <summary>
        /// Tagに定義されているフォント(Underline).
        /// </summary>
        private const string TAG_FONT_UNDERLINE = "FontUnderline";

        /// <summary>
        /// Tagに定義されているフォントカラー.
        /// </summary>
        private const string TAG_FONT_COLOR = "FontColor";

        /// <summary>
        /// Tagに定義されている背景色.
        /// </summary>
        private const string TAG_BACK_COLOR = "BackgroundColor";

        /// <summary>
        /// Tagに定義されている前景色.
        /// </summary>
        private const string TAG_FORE_COLOR = "ForegroundColor";

        /// <summary>
        /// Tagに定義されているボーダーカラー.
        /// </summary>
        private const string TAG_BORDER_COLOR = "BorderColor";

        /// <summary>
        /// Tagに定義されているブラシスタイル.
        /// </summary>
        private const string TAG_BRUSH_STYLE = "BrushStyle";

        /// <summary>
        /// Tagに定義されている横サイズ.
        /// </summary>
        private const string TAG_WIDTH = "Width";

        /// <summary>
        /// Tagに定義されている立てサイズ.
        /// </summary>
        private const string TAG_HEIGHT = "Height";

        /// <summary>
        /// Tagに定義されている出力配線Step.
        /// </summary>
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";

        /// <summary>
        /// Tagに定義されている入力配線Step.
        /// </summary>
        private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";

        /// <summary>
        /// Tagに定義されているオブジェクトタイプ一覧.
        /// </summary>
        private const string TAG_OBJECT_TYPES = "ObjectTypes";

        /// <summary>
        /// Tagに定義されているオブジェクトタイプ.
        /// </summary>
        private const string TAG_OBJECT_TYPE = "ObjectType";

        /// <summary>
        /// ObjectTypeに設定する「Min」を示すAttributes.
        /// </summary>
        private const string ATTR_KEY_OBJ_TYPE_MIN = "min";

        /// <summary>
        /// ObjectTypeに設定する「Max」を示すAttributes.
        /// </summary>
        private const string ATTR_KEY_OBJ_TYPE_MAX = "max";

        /// <summary>
        /// ラベルIDを示すメンバ変数.
        /// </summary>
        private string m_label = string.Empty;

        /// <summary>
        /// Fontを示すメンバ変数.
        /// </summary>
        private string m_fontName = string.Empty;

        /// <summary>
        /// FontSize.
        /// </summary>
        private float m_fontSize;

        /// <summary>
        /// FontBold.
        /// </summary>
        private bool m_fontBold;

        /// <summary>
        /// FontItalic.
        /// </summary>
        private bool m_fontItalic;

        /// <summary>
        /// FontStrikeout.
        /// </summary>
        private bool m_fontStrikeout;

        /// <summary>
        /// FontUnderline.
        /// </summary>
        private bool m_fontUnderline;

        /// <summary>
        /// Fontの色を示すメンバ変数.
        /// </summary>
        private Color m_fontColor = Color.Empty;

        /// <summary>
        /// 背景色を示すメンバ変数.
        /// </summary>
        private Color m_backColor = Color.Empty;

        /// <summary>
        /// 前景色を示すメンバ変数.
        /// </summary>
        private Color m_foreColor = Color.Empty;

        /// <summary>
        /// ボーダー色を示すメンバ変数.
        /// </summary>
        private Color m_borderColor = Color.Empty;

        /// <summary>
        /// ブラシスタイルを示すメンバ変数.
        /// </summary>
        private string m_brushStyle = string.Empty;

        /// <summary>
        /// 許容サイズの横サイズを示すメンバ変数.
        /// </summary>
        private float m_width;

        /// <summary>
        /// 許容サイズの縦サイズを示すメンバ変数.
        /// </summary>
        private float m_height;

        /// <summary>
        /// 出力配線Stepを示すメンバ変数.
        /// </summary>
        private float m_outputWiringStep;

        /// <summary>
        /// 入力配線Stepを示すメンバ変数.
        /// </summary>
        private float m_inputWiringStep;

        /// <summary>
        /// オブジェクトタイプを示す配列.
        /// </summary>
        private List<ObjectTypeInfo> m_objectTypeInfoList = new List<ObjectTypeInfo>();
        
        /// <summary>
        /// ラベルIDプロパティ
        /// </summary>
        public string Label
        {
            // Label has no setter, and Build is the only method that reads it; none of the style
            // methods save, load or reset it, so it keeps the definition file's text.
            get
            {
                return m_label;
            }
        }

        /// <summary>
        /// Fontプロパティ
        /// </summary>
        public string FontName
        {
            get
            {
                return m_fontName;
            }
            // Setters only change memory; a value reaches disk only when SaveStyle writes the
            // style file.
            set
            {
                m_fontName = value;
            }
        }

        /// <summary>
        /// FontSizeプロパティ
        /// </summary>
        public float FontSize
        {
            // SaveStyle writes this with float.ToString() in the current culture, while Build and
            // ResetStyle parse the definition file with the invariant culture, so the two files
            // can use different decimal separators.
            get
            {
                return m_fontSize;
            }
            set
            {
                m_fontSize = value;
            }
        }

        /// <summary>
        /// FontBoldプロパティ
        /// </summary>
        public bool FontBold
        {
            // SaveStyle writes this flag as lowercase true or false, and Boolean.TryParse in
            // LoadStyle accepts either case.
            get
            {
                return m_fontBold;
            }
            set
            {
                m_fontBold = value;
            }
        }

        /// <summary>
        /// FontItalicプロパティ
        /// </summary>
        public bool FontItalic
        {
            get
            {
                return m_fontItalic;
            }
            set
            {
                m_fontItalic = value;
            }
        }

        /// <summary>
        /// FontStrikeoutプロパティ
        /// </summary>
        public bool FontStrikeout
        {
            get
            {
                return m_fontStrikeout;
            }
            set
            {
                m_fontStrikeout = value;
            }
        }

        /// <summary>
        /// FontUnderlineプロパティ
        /// </summary>
        public bool FontUnderline
        {
            get
            {
                return m_fontUnderline;
            }
            set
            {
                m_fontUnderline = value;
            }
        }

        /// <summary>
        /// Fontの色プロパティ
        /// </summary>
        public Color FontColor
        {
            // Starts as Color.Empty. If SaveStyle runs before a color is assigned, ToArgb() gives
            // 0, which is written as 0x00 and reloads as fully transparent black, no longer Empty.
            get
            {
                return m_fontColor;
            }
            set
            {
                m_fontColor = value;
            }
        }

        /// <summary>
        /// 背景色プロパティ
        /// </summary>
        public Color BackColor
        {
            // Saved and loaded through the same hex ARGB path as FontColor; LoadStyle also accepts
            // non-hex text for it.
            get
            {
                return m_backColor;
            }
            set
            {
                m_backColor = value;
            }
        }

        /// <summary>
        /// 前景色プロパティ
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return m_foreColor;
            }
            set
            {
                m_foreColor = value;
            }
        }

        /// <summary>
        /// ボーダー色プロパティ
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return m_borderColor;
            }
            set
            {
                m_borderColor = value;
            }
        }

        /// <summary>
        /// ブラシスタイルプロパティ
        /// </summary>
        public string BrushStyle
        {
            // Kept and saved as raw text; nothing in this class checks it against a set of allowed
            // styles.
            get
            {
                return m_brushStyle;
            }
            set
            {
                m_brushStyle = value;
            }
        }

        /// <summary>
        /// 許容サイズの横サイズプロパティ
        /// </summary>
        public float Width
        {
            // Width and Height are set only by Build or by these setters. SaveStyle does not write
            // them and ResetStyle does not re-read them, and a Width or Height element in the
            // style file goes to AddUnknownStyle instead of this field.
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        /// <summary>
        /// 許容サイズの縦サイズプロパティ
        /// </summary>
        public float Height
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
            }
        }

        /// <summary>
        /// 出力配線Stepプロパティ
        /// </summary>
        public float OutputWiringStep
        {
            // LoadStyle parses the wiring steps in the current culture, matching the ToString()
            // used by SaveStyle; Build and ResetStyle use the invariant culture.
            get
            {
                return m_outputWiringStep;
            }
            set
            {
                m_outputWiringStep = value;
            }
        }

        /// <summary>
        /// 入力配線Stepプロパティ
        /// </summary>
        public float InputWiringStep
        {
            get
            {
                return m_inputWiringStep;
            }
            set
            {
                m_inputWiringStep = value;
            }
        }

        /// <summary>
        /// オブジェクトタイププロパティ
        /// </summary>
        public List<ObjectTypeInfo> ObjectTypeInfoList
        {
            // Returns the list instance itself, so a caller that adds or removes entries changes
            // what GetObjectTypeInfo searches.
            get
            {
                return m_objectTypeInfoList;
            }
        }

        /// <summary>
        /// オブジェクトタイプ情報を取得
        /// </summary>
        /// <param name="objectTypeName">オブジェクトタイプ名</param>
        public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
        {
            // Linear scan in list order using case-sensitive ordinal string equality; with
            // duplicate names, only the first matching entry can ever be returned.
            foreach(ObjectTypeInfo objectTypeInfo in m_objectTypeInfoList)
            {
                if(objectTypeInfo.ObjectTypeName == objectTypeName)
                {
                    return objectTypeInfo;
                }
            }
            // No match, including an empty list, gives null, so callers must check the result.
            return null;
        }

        /// <summary>
        /// スタイル格納フォルダパスプロパティ
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                // Built by string concatenation with forward slashes, and every colon in
                // DatabaseKey becomes a folder level: a key A:B yields the base style path
                // followed by /Object/A/B.
                return Database.StyleDirPath + "/Object/" + DatabaseKey.Replace(":", "/");
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">DB初期化XMLパス</param>
        /// <param name="database">設定対象のデータベース</param>
        public DBComponentBlockInterface(string path, DesignerDatabase database)
            : base(path,database)
        {
        }

        /// <summary>
        /// DB情報構築
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool Build()
        {
            // Every failure below, whether a returned false or a caught exception, ends Build with
            // false, and no exception escapes.
            try
            {
                // The base class builds first; if it fails, nothing in this class is read.
                if(!base.Build())
                {
                    return false;
                }
                //XMLファイルが存在しなければ処理できない
                if(!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmlDocument = new XmlDocument();
                if(xmlDocument == null)
                {
                    return false;
                }
                // Malformed XML or a read error throws here, and the catch at the end turns that
                // into false.
                xmlDocument.Load(FilePath);
                // GetElementsByTagName searches the whole document, so the root used is the first
                // element named TAG_ROOT in document order, at any depth.
                if(xmlDocument.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement rootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if(rootElement == null)
                {
                    return false;
                }
                // Each lookup takes the first descendant with that name at any depth under the
                // root. Indexing an empty XmlNodeList returns null instead of throwing, and the
                // check below relies on that to detect a missing element.
                XmlElement labelElement = rootElement.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                XmlElement fontNameElement = rootElement.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElement = rootElement.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElement = rootElement.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElement = rootElement.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElement = rootElement.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElement = rootElement.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElement = rootElement.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElement = rootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElement = rootElement.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElement = rootElement.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElement = rootElement.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElement = rootElement.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElement = rootElement.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement outputWiringStepElement = rootElement.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElement = rootElement.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                // All sixteen elements are required; if any one is absent, Build returns false
                // before any field is changed.
                if(labelElement == null ||
                   fontNameElement == null ||
                   fontSizeElement == null ||
                   fontBoldElement == null ||
                   fontItalicElement == null ||
                   fontStrikeoutElement == null ||
                   fontUnderlineElement == null||
                   fontColorElement == null ||
                   backColorElement == null ||
                   foreColorElement == null ||
                   borderColorElement == null ||
                   brushStyleElement == null ||
                   widthElement == null ||
                   heightElement == null ||
                   outputWiringStepElement == null ||
                   inputWiringStepElement == null)
                {
                    return false;
                }

                // From here, fields are assigned one at a time. If an exception occurs partway,
                // for example on a bad color, the earlier fields keep their new values even though
                // Build returns false.
                m_label = labelElement.InnerText;
                m_fontName = fontNameElement.InnerText;
                // TryParse writes 0 to the field when the text is not a valid invariant-culture
                // number. So 12.5 is read as 12.5 on any machine locale, while abc silently
                // becomes 0 and does not fail Build.
                float.TryParse(fontSizeElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // Boolean.TryParse accepts true or false in any case, with surrounding whitespace;
                // any other text sets the flag to false without failing Build.
                Boolean.TryParse(fontBoldElement.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalicElement.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeoutElement.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderlineElement.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight hex
                // digits as a signed ARGB value. For example, 0xFF0000FF gives -16776961, which
                // Color.FromArgb turns into opaque blue. Non-hex text throws FormatException, so
                // Build returns false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElement.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElement.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElement.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElement.InnerText, 16));
                m_brushStyle = brushStyleElement.InnerText;
                float.TryParse(widthElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(outputWiringStepElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

                //配列内の子要素を取得し保存する
                if(0 < rootElement.GetElementsByTagName(TAG_OBJECT_TYPES).Count)
                {
                    XmlElement objectTypesElement = rootElement.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
                    if(objectTypesElement != null)
                    {
                        // If LoadObjectTypes fails, the whole Build fails, but the fields already
                        // read above keep their new values.
                        if(!LoadObjectTypes(objectTypesElement))
                        {
                            return false;
                        }
                    }
                }

            }
            catch(Exception)
            {
                // Any exception, including an int.Parse error raised inside LoadObjectTypes, is
                // reduced to false with no detail kept.
                return false;
            }

            // True means the definition file was fully read; no style file has been applied yet,
            // since that is LoadStyle's job.
            return true;
        }

        /// <summary>
        /// オブジェクトタイプを読み込む
        /// </summary>
        /// <param name="elm"></param>
        /// <returns></returns>
        /// <remarks>element内の子要素(TAG_OBJECT_TYPE)も取得する</remarks>
        protected virtual bool LoadObjectTypes(XmlElement elm)
        {

            // Null is treated as a failure, not as an empty list.
            if(null == elm)
            {
                return false;
            }

            // Matches ObjectType elements at any depth under the given element, in document order,
            // and appends them to the existing list without clearing it first.
            foreach(XmlNode objectTypeNode in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
            {
                XmlElement objectTypeElm = objectTypeNode as XmlElement;
                if(null == objectTypeElm)
                {
                    return false;
                }
                // Range expansion needs both attributes; an element with only one of them falls
                // through to the single-entry branch.
                if(objectTypeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) &&
                   objectTypeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
                {
                    // int.Parse throws on non-numeric or out-of-range text, and the exception
                    // propagates to the catch in Build, which then returns false.
                    int min = int.Parse(objectTypeElm.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
                    int max = int.Parse(objectTypeElm.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);
                    // Adds one entry per index, with both bounds included: min 1 and max 3 add
                    // three entries, for indices 1, 2 and 3. If min is greater than max, the
                    // element adds nothing.
                    for(int index = min; index <= max; ++index)
                    {
                        ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(objectTypeElm, index);
                        m_objectTypeInfoList.Add(objectTypeInfo);
                    }
                }
                else
                {
                    // Without a range, the element yields exactly one entry, built from the
                    // element alone.
                    ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(objectTypeElm);
                    m_objectTypeInfoList.Add(objectTypeInfo);
                }
            }
            // Returns true even when no ObjectType element was found.
            return true;
        }
        /// <summary>
        /// スタイル保存
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool SaveStyle()
        {
            try
            {
                //保存先工程を取得
                string dirPath = StyleDirPath;
                // CreateDirectory also creates any missing parent folders in the style path.
                if(!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                //保存先のパスを取得
                XmlDocument xmlDocument = new XmlDocument();
                if(xmlDocument == null)
                {
                    return false;
                }
                // The document is built in memory and written only by Save at the end, so an early
                // return leaves any existing style file as it was.
                XmlElement rootElement = xmlDocument.CreateElement(TAG_ROOT);
                if(rootElement == null)
                {
                    return false;
                }

                // Only style fields are written; label, width and height are left out, so those
                // values always come from the definition file.
                XmlElement fontNameElement = xmlDocument.CreateElement(TAG_FONT_NAME);
                if(fontNameElement == null)
                {
                    return false;
                }
                fontNameElement.InnerText = m_fontName;
                rootElement.AppendChild(fontNameElement);

                XmlElement fontSizeElement = xmlDocument.CreateElement(TAG_FONT_SIZE);
                if(fontSizeElement == null)
                {
                    return false;
                }
                // ToString() uses the current culture, so with a comma decimal separator 10.5 is
                // written as 10,5; LoadStyle reads it back with the same culture.
                fontSizeElement.InnerText = m_fontSize.ToString();
                rootElement.AppendChild(fontSizeElement);

                XmlElement fontBoldElement = xmlDocument.CreateElement(TAG_FONT_BOLD);
                if(fontBoldElement == null)
                {
                    return false;
                }
                // Written in lowercase, for example true, which Boolean.TryParse in LoadStyle
                // accepts.
                fontBoldElement.InnerText = m_fontBold.ToString().ToLower();
                rootElement.AppendChild(fontBoldElement);

                XmlElement fontItalicElement = xmlDocument.CreateElement(TAG_FONT_ITALIC);
                if(fontItalicElement == null)
                {
                    return false;
                }
                fontItalicElement.InnerText = m_fontItalic.ToString().ToLower();
                rootElement.AppendChild(fontItalicElement);

                XmlElement fontStrikeoutElement = xmlDocument.CreateElement(TAG_FONT_STRIKEOUT);
                if(fontStrikeoutElement == null)
                {
                    return false;
                }
                fontStrikeoutElement.InnerText = m_fontStrikeout.ToString().ToLower();
                rootElement.AppendChild(fontStrikeoutElement);

                XmlElement fontUnderlineElement = xmlDocument.CreateElement(TAG_FONT_UNDERLINE);
                if(fontUnderlineElement == null)
                {
                    return false;
                }
                fontUnderlineElement.InnerText = m_fontUnderline.ToString().ToLower();
                rootElement.AppendChild(fontUnderlineElement);

                XmlElement fontColorElement = xmlDocument.CreateElement(TAG_FONT_COLOR);
                if(fontColorElement == null)
                {
                    return false;
                }
                // X2 on an int gives at least two hex digits, and for negative values the full
                // eight-digit two's complement form. So opaque blue, -16776961, becomes
                // 0xFF0000FF, and transparent black, 0, becomes 0x00. Both forms read back through
                // Convert.ToInt32 with base 16.
                fontColorElement.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                rootElement.AppendChild(fontColorElement);

                XmlElement backColorElement = xmlDocument.CreateElement(TAG_BACK_COLOR);
                if(backColorElement == null)
                {
                    return false;
                }
                backColorElement.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                rootElement.AppendChild(backColorElement);

                XmlElement foreColorElement = xmlDocument.CreateElement(TAG_FORE_COLOR);
                if(foreColorElement == null)
                {
                    return false;
                }
                foreColorElement.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                rootElement.AppendChild(foreColorElement);

                XmlElement borderColorElement = xmlDocument.CreateElement(TAG_BORDER_COLOR);
                if(borderColorElement == null)
                {
                    return false;
                }
                borderColorElement.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                rootElement.AppendChild(borderColorElement);

                XmlElement brushStyleElement = xmlDocument.CreateElement(TAG_BRUSH_STYLE);
                if(brushStyleElement == null)
                {
                    return false;
                }
                brushStyleElement.InnerText = m_brushStyle;
                rootElement.AppendChild(brushStyleElement);

                XmlElement outputWiringStepElement = xmlDocument.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if(outputWiringStepElement == null)
                {
                    return false;
                }
                outputWiringStepElement.InnerText = m_outputWiringStep.ToString();
                rootElement.AppendChild(outputWiringStepElement);

                XmlElement inputWiringStepElement = xmlDocument.CreateElement(TAG_INPUT_WIRING_STEP);
                if(inputWiringStepElement == null)
                {
                    return false;
                }
                inputWiringStepElement.InnerText = m_inputWiringStep.ToString();
                rootElement.AppendChild(inputWiringStepElement);
                // Pairs from GetUnknownStyleInfo are appended after the known elements, with the
                // key as the element name and the value as text. A key that is not a valid XML
                // name makes CreateElement throw, and the save returns false.
                foreach(KeyValuePair<string, string> info in GetUnknownStyleInfo())
                {
                    XmlElement textNode = xmlDocument.CreateElement(info.Key);
                    if(textNode == null)
                    {
                        return false;
                    }
                    textNode.InnerText = info.Value;
                    rootElement.AppendChild(textNode);
                }
                xmlDocument.AppendChild(rootElement);
                // Save overwrites any existing Object.xml in the style folder.
                xmlDocument.Save(dirPath + "/Object.xml");
            }
            catch(Exception)
            {
                // Errors such as a folder that cannot be created or a file that cannot be written
                // end up here as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// スタイル読込
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool LoadStyle()
        {
            try
            {
                string filePath = StyleDirPath + "/Object.xml";
                // A missing style file is not an error: the values from Build or from earlier
                // calls stay in place, and true is returned.
                if(!File.Exists(filePath))
                {
                    // スタイルファイルが存在していない為、処理を終了
                    return true;
                }

                XmlDocument xmlDocument = new XmlDocument();
                if(xmlDocument == null)
                {
                    return false;
                }

                // Malformed XML throws here and is reported as false by the catch, after which no
                // field has been changed.
                xmlDocument.Load(filePath);
                if(xmlDocument.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // The root is taken as the first child node of the document and must be an
                // element; its name is not compared with TAG_ROOT.
                XmlElement rootElement = xmlDocument.ChildNodes[0] as XmlElement;
                if(rootElement == null)
                {
                    return false;
                }

                // Only direct children are examined, in file order, and each known tag overwrites
                // its field. If a known tag appears twice, the later value is the one kept.
                foreach(XmlNode childNode in rootElement.ChildNodes)
                {
                    XmlElement element = childNode as XmlElement;
                    if(element != null)
                    {
                        if(element.Name == TAG_FONT_NAME)
                        {
                            m_fontName = element.InnerText;
                        }else
                        if(element.Name == TAG_FONT_SIZE)
                        {
                            // Unlike Build, this parse uses the current culture, which pairs with
                            // the ToString() in SaveStyle; on failure the field becomes 0.
                            float.TryParse(element.InnerText, out m_fontSize);
                        }else
                        if(element.Name == TAG_FONT_BOLD)
                        {
                            Boolean.TryParse(element.InnerText, out m_fontBold);
                        }else
                        if(element.Name == TAG_FONT_ITALIC)
                        {
                            Boolean.TryParse(element.InnerText, out m_fontItalic);
                        }else
                        if(element.Name == TAG_FONT_STRIKEOUT)
                        {
                            Boolean.TryParse(element.InnerText, out m_fontStrikeout);
                        }else
                        if(element.Name == TAG_FONT_UNDERLINE)
                        {
                            Boolean.TryParse(element.InnerText, out m_fontUnderline);
                        }else
                        if(element.Name == TAG_FONT_COLOR)
                        {
                            // Color.Black is passed to DesignerColor.SimpleStringParse together
                            // with the text whenever the text is not hexadecimal.
                            Color defaultContorlTextColor = Color.Black;
                            // The hex check is made on the text with every 0x removed, but the
                            // conversion uses the original text, because Convert.ToInt32 accepts
                            // the prefix. So 0xFF00FF00 passes the check and becomes opaque green,
                            // while Red fails it and goes to SimpleStringParse.
                            if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out int intValue))
                            {
                                m_fontColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            }
                            else
                            {
                                m_fontColor = DesignerColor.SimpleStringParse(defaultContorlTextColor, element.InnerText);
                            }
                        }else
                        if(element.Name == TAG_BACK_COLOR)
                        {
                            Color defaultContorlTextColor = Color.Black;
                            if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out int intValue))
                            {
                                m_backColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            }
                            else
                            {
                                m_backColor = DesignerColor.SimpleStringParse(defaultContorlTextColor, element.InnerText);
                            }
                        }else
                        if(element.Name == TAG_FORE_COLOR)
                        {
                            Color defaultContorlTextColor = Color.Black;
                            if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out int intValue))
                            {
                                m_foreColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            }
                            else
                            {
                                m_foreColor = DesignerColor.SimpleStringParse(defaultContorlTextColor, element.InnerText);
                            }
                        }else
                        if(element.Name == TAG_BORDER_COLOR)
                        {
                            Color defaultContorlTextColor = Color.Black;
                            if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out int intValue))
                            {
                                m_borderColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            }
                            else
                            {
                                m_borderColor = DesignerColor.SimpleStringParse(defaultContorlTextColor, element.InnerText);
                            }
                        }else
                        if(element.Name == TAG_BRUSH_STYLE)
                        {
                            // The brush style is taken as raw text, with the same lack of checking
                            // as in Build.
                            m_brushStyle = element.InnerText;
                        }else
                        if(element.Name == TAG_OUTPUT_WIRING_STEP)
                        {
                            float.TryParse(element.InnerText, out m_outputWiringStep);
                        }else
                        if(element.Name == TAG_INPUT_WIRING_STEP)
                        {
                            float.TryParse(element.InnerText, out m_inputWiringStep);
                        }else
                        {
                            // Any other element, including Label, Width and Height, is passed by
                            // name and text to AddUnknownStyle instead of being assigned to a
                            // field.
                            AddUnknownStyle(element.Name, element.InnerText);
                        }
                    }
                }
            }
            catch(Exception)
            {
                // Fields assigned before an exception keep their new values; a failed style load
                // is reported only as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// スタイルリセット
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool ResetStyle()
        {
            // Restores the style fields from the definition file at FilePath, the same source
            // Build uses, but without calling base.Build.
            try
            {
                //XMLファイルが存在しなければ処理できない
                if(!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmlDocument = new XmlDocument();
                if(xmlDocument == null)
                {
                    return false;
                }
                xmlDocument.Load(FilePath);
                if(xmlDocument.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement rootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if(rootElement == null)
                {
                    return false;
                }
                // Thirteen elements are required here, the style ones only. Label, Width, Height
                // and the object type list are not touched by this method.
                XmlElement fontNameElement = rootElement.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElement = rootElement.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElement = rootElement.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElement = rootElement.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElement = rootElement.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElement = rootElement.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElement = rootElement.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElement = rootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElement = rootElement.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElement = rootElement.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElement = rootElement.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStepElement = rootElement.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElement = rootElement.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                if(fontNameElement == null ||
                   fontSizeElement == null ||
                   fontBoldElement == null ||
                   fontItalicElement == null ||
                   fontStrikeoutElement == null ||
                   fontUnderlineElement == null||
                   fontColorElement == null ||
                   backColorElement == null ||
                   foreColorElement == null ||
                   borderColorElement == null ||
                   brushStyleElement == null ||
                   outputWiringStepElement == null ||
                   inputWiringStepElement == null)
                {
                    return false;
                }

                m_fontName = fontNameElement.InnerText;
                // Parsing mirrors Build: floats in the invariant culture that become 0 on failure,
                // and booleans that become false on failure.
                float.TryParse(fontSizeElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                Boolean.TryParse(fontBoldElement.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalicElement.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeoutElement.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderlineElement.InnerText, out m_fontUnderline);
                // A color that is not valid hex throws here after the font fields have already
                // been reset, so those stay reset even though the method returns false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElement.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElement.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElement.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElement.InnerText, 16));
                m_brushStyle = brushStyleElement.InnerText;
                float.TryParse(outputWiringStepElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElement.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch(Exception)
            {
                return false;
            }

            // True means every style field now holds the definition file's value, replacing
            // whatever LoadStyle or the setters put there.
            return true;
        }

    };
}
