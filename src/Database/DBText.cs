/*
 * Holds the style of a text object (font name, size and four flags, font, background and border
 * colors, border width, two alignment strings, width and height) and moves it between XML files.
 * Build first runs the base class Build and then reads all fourteen values from the object
 * definition at FilePath, and ResetStyle reads the same fourteen values again, replacing any later
 * changes. SaveStyle writes the current values, followed by any unrecognized elements collected by
 * LoadStyle, to Object.xml under StyleDirPath. LoadStyle overlays whichever elements such a file
 * holds. Each of these four methods catches every exception and returns false instead.
 */
using Designer.Common;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Designer.Database
{
    //テキストオブジェクトクラス
    internal class DBText : DBObject
    {
        /* 定数 */
        //各種タグの定義
        private const string TAG_FONT_NAME = "FontName";
        private const string TAG_FONT_SIZE = "FontSize";
        private const string TAG_FONT_BOLD = "FontBold";
        private const string TAG_FONT_ITALIC = "FontItalic";
        private const string TAG_FONT_STRIKEOUT = "FontStrikeout";
        private const string TAG_FONT_UNDERLINE = "FontUnderline";
        private const string TAG_FONT_COLOR = "FontColor";
        private const string TAG_BACK_COLOR = "BackgroundColor";
        private const string TAG_BORDER_COLOR = "BorderColor";
        private const string TAG_BORDER_WIDTH = "BorderWidth";
        private const string TAG_HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
        private const string TAG_VERTICAL_ALIGNMENT = "VerticalAlignment";
        private const string TAG_WIDTH = "Width";
        private const string TAG_HEIGHT = "Height";

        /// <summary>
        /// Copied from and written to the element text as is; nothing here checks it against
        /// installed fonts.
        /// </summary>
        private string m_fontName = string.Empty;
        public string FontName
        {
            get
            {
                return m_fontName;
            }
            set
            {
                m_fontName = value;
            }
        }

        /// <summary>
        /// A value that fails to parse becomes 0, because TryParse always assigns its out argument.
        /// </summary>
        private float m_fontSize = 0;
        public float FontSize
        {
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
        /// Written as lowercase true or false; bool.TryParse accepts any casing, and unparsable
        /// text gives false.
        /// </summary>
        private bool m_fontBold = false;
        public bool FontBold
        {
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
        /// Same storage and parsing rule as the bold flag.
        /// </summary>
        private bool m_fontItalic = false;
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
        /// Same storage and parsing rule as the bold flag.
        /// </summary>
        private bool m_fontStrikeout = false;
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
        /// Same storage and parsing rule as the bold flag.
        /// </summary>
        private bool m_fontUnderline = false;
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
        /// Colors start as Color.Empty until Build or LoadStyle sets them; an Empty color saved as
        /// "0x00" reads back as transparent black, which is not Color.Empty.
        /// </summary>
        private Color m_fontColor = Color.Empty;
        public Color FontColor
        {
            get
            {
                return m_fontColor;
            }
            set
            {
                m_fontColor = value;
            }
        }

        private Color m_backColor = Color.Empty;
        public Color BackColor
        {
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
        /// Written and read with the same hex ARGB form as the other two colors.
        /// </summary>
        private Color m_borderColor = Color.Empty;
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
        /// A width that fails to parse becomes 0, as with the other floats.
        /// </summary>
        private float m_borderWidth = 0;
        public float BorderWidth
        {
            get
            {
                return m_borderWidth;
            }
            set
            {
                m_borderWidth = value;
            }
        }

        /// <summary>
        /// Alignment values are stored and written as raw element text; nothing here checks them
        /// against a fixed set.
        /// </summary>
        private string m_horizontalAlignment = string.Empty;
        public string HorizontalAlignment
        {
            get
            {
                return m_horizontalAlignment;
            }
            set
            {
                m_horizontalAlignment = value;
            }
        }

        private string m_verticalAlignment = string.Empty;
        public string VerticalAlignment
        {
            get
            {
                return m_verticalAlignment;
            }
            set
            {
                m_verticalAlignment = value;
            }
        }

        /// <summary>
        /// Width and height follow the same float rules as FontSize, including 0 on a failed parse.
        /// </summary>
        private float m_width = 0;
        public float Width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        private float m_height = 0;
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
        /// Key "T1" gives &lt;database style dir&gt;/Object/T1; SaveStyle writes Object.xml there
        /// and LoadStyle looks there first.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                return Database.StyleDirPath + "/Object/" + DatabaseKey;
            }
        }

        /// <summary>
        /// Read only by LoadStyle when the file under StyleDirPath is missing; key "T1" gives
        /// &lt;database style dir&gt;/T1/Object.xml.
        /// </summary>
        public string LegacyStyleFilePath
        {
            get
            {
                return Database.StyleDirPath + "/" + DatabaseKey + "/Object.xml";
            }
        }

        //コンストラクタ
        public DBText(string path, DesignerDatabase database)
            : base(path, database)
        {
        }

        ///<summary>
        ///ビルド
        ///</summary>
        public override bool Build()
        {
            try
            {
                // The base class Build must succeed first; its failure ends this one before the
                // file is opened here.
                if (!base.Build())
                {
                    return false;
                }

                //存在しないファイルは処理をしない
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                //XmlDocumentの作成
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                //ファイルの読み込み
                xmlDoc.Load(FilePath);

                // The root element is searched for by tag name anywhere in the document, and a
                // missing root returns false.
                if (xmlDoc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement root = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // Each lookup yields the first matching descendant or null, so the single check
                // below rejects a definition lacking any of the fourteen elements before any field
                // changes.
                XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement borderWidthElm = root.GetElementsByTagName(TAG_BORDER_WIDTH)[0] as XmlElement;
                XmlElement horizontalAlignmentElm = root.GetElementsByTagName(TAG_HORIZONTAL_ALIGNMENT)[0] as XmlElement;
                XmlElement verticalAlignmentElm = root.GetElementsByTagName(TAG_VERTICAL_ALIGNMENT)[0] as XmlElement;
                XmlElement widthElm = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                if (fontNameElm == null || fontSizeElm == null || fontBoldElm == null || fontItalicElm == null ||
                    fontStrikeoutElm == null || fontUnderline == null || fontColorElm == null || backColorElm == null ||
                    borderColorElm == null || borderWidthElm == null || horizontalAlignmentElm == null || verticalAlignmentElm == null ||
                    widthElm == null || heightElm == null)
                {
                    return false;
                }

                // Numbers here use the invariant culture, so "10.5" reads as 10.5 on any machine;
                // a failed TryParse still overwrites the field with 0 or false.
                m_fontName = fontNameElm.InnerText;
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // Colors are base-16 ARGB; Convert accepts a 0x prefix. Unlike the TryParse calls,
                // bad text throws, so Build returns false with the fields above already changed.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                float.TryParse(borderWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_borderWidth);
                m_horizontalAlignment = horizontalAlignmentElm.InnerText;
                m_verticalAlignment = verticalAlignmentElm.InnerText;
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
            }

            catch (Exception e)
            {
                _ = e;
                return false;
            }
            return true;
        }

        ///<summary>
        ///スタイルを保存する
        ///</summary>
        public override bool SaveStyle()
        {
            // Writes the fourteen known elements in a fixed order, then the unknown ones, to
            // Object.xml in StyleDirPath, creating the directory first; any exception, including
            // an invalid unknown element name, gives false.
            try
            {
                string styleDir = StyleDirPath;

                //対象オブジェクトのスタイルディレクトリを作る
                if (!Directory.Exists(styleDir))
                {
                    Directory.CreateDirectory(styleDir);
                }

                //XmlDocumentの作成
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                //rootの生成
                XmlElement root = xmlDoc.CreateElement(TAG_ROOT);
                if (root == null)
                {
                    return false;
                }

                //フォント名
                XmlElement fontNameElm = xmlDoc.CreateElement(TAG_FONT_NAME);
                if (fontNameElm == null)
                {
                    return false;
                }
                fontNameElm.InnerText = m_fontName;
                root.AppendChild(fontNameElm);

                //フォントサイズ
                XmlElement fontSizeElm = xmlDoc.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElm == null)
                {
                    return false;
                }
                // Floats are formatted with the current culture, the same culture LoadStyle parses
                // them with.
                fontSizeElm.InnerText = m_fontSize.ToString();
                root.AppendChild(fontSizeElm);

                //フォート（太字）
                XmlElement fontBoldElm = xmlDoc.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElm == null)
                {
                    return false;
                }
                // Lowercased so the file holds "true" or "false" rather than "True" or "False".
                fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
                root.AppendChild(fontBoldElm);

                //フォント（イタリック）
                XmlElement fontItalicElm = xmlDoc.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElm == null)
                {
                    return false;
                }
                fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
                root.AppendChild(fontItalicElm);

                //フォント（取り消し線）
                XmlElement fontStrikeoutElm = xmlDoc.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElm == null)
                {
                    return false;
                }
                fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
                root.AppendChild(fontStrikeoutElm);

                //フォント（下線）
                XmlElement fontUnderlineElm = xmlDoc.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElm == null)
                {
                    return false;
                }
                fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
                root.AppendChild(fontUnderlineElm);

                //フォント色
                XmlElement fontColorElm = xmlDoc.CreateElement(TAG_FONT_COLOR);
                if (fontColorElm == null)
                {
                    return false;
                }
                // Opaque blue (-16776961) is written "0xFF0000FF"; X2 pads small values, so 0
                // becomes "0x00".
                fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                root.AppendChild(fontColorElm);

                //背景色
                XmlElement backColorElm = xmlDoc.CreateElement(TAG_BACK_COLOR);
                if (backColorElm == null)
                {
                    return false;
                }
                // Same hex form as the font color.
                backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                root.AppendChild(backColorElm);

                //枠線色
                XmlElement borderColorElm = xmlDoc.CreateElement(TAG_BORDER_COLOR);
                if (borderColorElm == null)
                {
                    return false;
                }
                // Same hex form as the font color.
                borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                root.AppendChild(borderColorElm);

                //枠線幅
                XmlElement borderWidthElm = xmlDoc.CreateElement(TAG_BORDER_WIDTH);
                if (borderWidthElm == null)
                {
                    return false;
                }
                // Current-culture formatting, as for the font size.
                borderWidthElm.InnerText = m_borderWidth.ToString();
                root.AppendChild(borderWidthElm);

                //水平方向の位置揃え
                XmlElement horizontalAlignmentElm = xmlDoc.CreateElement(TAG_HORIZONTAL_ALIGNMENT);
                if (horizontalAlignmentElm == null)
                {
                    return false;
                }
                // Written as stored, so an empty alignment produces an empty element.
                horizontalAlignmentElm.InnerText = m_horizontalAlignment;
                root.AppendChild(horizontalAlignmentElm);

                //垂直方向の位置揃え
                XmlElement verticalAlignmentElm = xmlDoc.CreateElement(TAG_VERTICAL_ALIGNMENT);
                if (verticalAlignmentElm == null)
                {
                    return false;
                }
                verticalAlignmentElm.InnerText = m_verticalAlignment;
                root.AppendChild(verticalAlignmentElm);

                //オブジェクトの幅
                XmlElement widthElm = xmlDoc.CreateElement(TAG_WIDTH);
                if (widthElm == null)
                {
                    return false;
                }
                // Width and height use the same current-culture formatting as the other floats.
                widthElm.InnerText = m_width.ToString();
                root.AppendChild(widthElm);

                //オブジェクトの高さ
                XmlElement heightElm = xmlDoc.CreateElement(TAG_HEIGHT);
                if (heightElm == null)
                {
                    return false;
                }
                heightElm.InnerText = m_height.ToString();
                root.AppendChild(heightElm);

                // Unrecognized elements come last so they survive a load and save round trip.
                foreach (var styleInfo in GetUnknownStyleInfo())
                {
                    XmlElement Elm = xmlDoc.CreateElement(styleInfo.Key);
                    if (Elm == null)
                    {
                        return false;
                    }

                    Elm.InnerText = styleInfo.Value;
                    root.AppendChild(Elm);
                }

                //Fileへの書き込み
                xmlDoc.AppendChild(root);
                // Replaces any existing Object.xml in the style directory.
                xmlDoc.Save(styleDir + "/Object.xml");
            }
            catch (Exception e)
            {
                _ = e;
                return false;
            }
            return true;
        }

        ///<summary>
        ///スタイルを読み込む
        ///</summary>
        public override bool LoadStyle()
        {
            try
            {

                //legacy format
                string styleFile = StyleDirPath + "/Object.xml";
                // The current location is tried first, then the legacy one; with neither present
                // the method succeeds without changing anything.
                if (!File.Exists(styleFile))
                {
                    styleFile = LegacyStyleFilePath;
                    if (!File.Exists(styleFile))
                    {
                        return true;
                    }
                }
                //XmlDocumentの作成
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                //ファイルの読み込み
                xmlDoc.Load(styleFile);

                if (xmlDoc.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // The root is the document's first child node, so a leading XML declaration or
                // comment makes this null and the load fails.
                XmlElement root = xmlDoc.ChildNodes[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // Names are matched exactly and case-sensitively; elements the file lacks keep
                // their current values, so when Build ran first the result is its values with the
                // saved ones applied on top.
                foreach (XmlNode elementNode in root.ChildNodes)
                {
                    XmlElement elm = elementNode as XmlElement;

                    if (elm != null)
                    {
                        if (elm.Name == TAG_FONT_NAME)
                        {
                            m_fontName = elm.InnerText;
                        }
                        else if (elm.Name == TAG_FONT_SIZE)
                        {
                            // Parsed with the current culture, matching SaveStyle's formatting;
                            // unparsable text sets 0.
                            _ = float.TryParse(elm.InnerText, out m_fontSize);
                        }
                        else if (elm.Name == TAG_FONT_BOLD)
                        {
                            // Unparsable text sets false, here and for the other three flags.
                            _ = bool.TryParse(elm.InnerText, out m_fontBold);
                        }
                        else if (elm.Name == TAG_FONT_ITALIC)
                        {
                            _ = bool.TryParse(elm.InnerText, out m_fontItalic);
                        }
                        else if (elm.Name == TAG_FONT_STRIKEOUT)
                        {
                            _ = bool.TryParse(elm.InnerText, out m_fontStrikeout);
                        }
                        else if (elm.Name == TAG_FONT_UNDERLINE)
                        {
                            _ = bool.TryParse(elm.InnerText, out m_fontUnderline);
                        }
                        else if (elm.Name == TAG_FONT_COLOR)
                        {
                            Color defColor = Color.Black;

                            int dmp;
                            // 0x is stripped only for this hex test; Convert then parses the
                            // original text, prefix included. Non-hex text such as a color name
                            // goes to DesignerColor.SimpleStringParse with black as its first
                            // argument.
                            if (int.TryParse(elm.InnerText.Replace("0x",""),System.Globalization.NumberStyles.HexNumber, null, out dmp))
                            {
                                m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            { // legacy color string
                                m_fontColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_BACK_COLOR)
                        {
                            Color defColor = Color.Black;

                            // Same hex-or-legacy rule as the font color.
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out int dmp))
                            {
                                m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            { // legacy color string
                                m_backColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_BORDER_COLOR)
                        {
                            Color defColor = Color.Black;

                            int dmp;
                            // Same hex-or-legacy rule as the font color.
                            if (int.TryParse(elm.InnerText.Replace("0x",""), System.Globalization.NumberStyles.HexNumber, null, out dmp))
                            {
                                m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            { // legacy color string
                                m_borderColor = DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                            }
                        }
                        else if (elm.Name == TAG_HORIZONTAL_ALIGNMENT)
                        {
                            // Alignment text is taken as is, including empty text.
                            m_horizontalAlignment = elm.InnerText;
                        }
                        else if (elm.Name == TAG_VERTICAL_ALIGNMENT)
                        {
                            m_verticalAlignment = elm.InnerText;
                        }
                        else if (elm.Name == TAG_BORDER_WIDTH)
                        {
                            // Current-culture parse, 0 on failure, as for the font size.
                            _ = float.TryParse(elm.InnerText, out m_borderWidth);
                        }
                        else if (elm.Name == TAG_WIDTH)
                        {
                            // Current-culture parse, 0 on failure.
                            _ = float.TryParse(elm.InnerText, out m_width);
                        }
                        else if (elm.Name == TAG_HEIGHT)
                        {
                            // Current-culture parse, 0 on failure.
                            _ = float.TryParse(elm.InnerText, out m_height);
                        }
                        else
                        {
                            // Kept by name for SaveStyle; a repeated name keeps its last value.
                            AddUnknownStyle(elm.Name, elm.InnerText);
                        }
                    }
                }

            }

            catch (Exception e)
            {
                _ = e;
                return false;
            }
            return true;
        }

        /// <summary>
        /// スタイルを初期化する
        /// </summary>
        public override bool ResetStyle()
        {
            // Reloads all fourteen values from the definition file as Build does, but without
            // calling the base Build, replacing whatever LoadStyle or the setters set; unknown
            // style entries are left in place.
            try
            {
                //存在しないファイルは処理をしない
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                //XmlDocumentの作成
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }

                //ファイルの読み込み
                xmlDoc.Load(FilePath);

                if (xmlDoc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement root = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement borderWidthElm = root.GetElementsByTagName(TAG_BORDER_WIDTH)[0] as XmlElement;
                XmlElement horizontalAlignmentElm = root.GetElementsByTagName(TAG_HORIZONTAL_ALIGNMENT)[0] as XmlElement;
                XmlElement verticalAlignmentElm = root.GetElementsByTagName(TAG_VERTICAL_ALIGNMENT)[0] as XmlElement;
                XmlElement widthElm = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                // A definition missing any one element returns false before any field changes.
                if (fontNameElm == null || fontSizeElm == null || fontBoldElm == null || fontItalicElm == null ||
                    fontStrikeoutElm == null || fontUnderline == null || fontColorElm == null || backColorElm == null ||
                    borderColorElm == null || borderWidthElm == null || horizontalAlignmentElm == null || verticalAlignmentElm == null ||
                    widthElm == null || heightElm == null)
                {
                    return false;
                }

                m_fontName = fontNameElm.InnerText;
                // Invariant-culture parse as in Build; a failed parse writes 0 or false.
                _ = float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                _ = bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                _ = bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                _ = bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                _ = bool.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // A bad color throws after the earlier fields were already reset, leaving a mix of
                // reset and previous values and returning false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                _ = float.TryParse(borderWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_borderWidth);
                // Alignment strings are restored as raw text.
                m_horizontalAlignment = horizontalAlignmentElm.InnerText;
                m_verticalAlignment = verticalAlignmentElm.InnerText;
                _ = float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                _ = float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
            }

            catch (Exception e)
            {
                _ = e;
                return false;
            }
            return true;
        }
    }
}
