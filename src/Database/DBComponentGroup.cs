/*
 * Reads a group's display definition from the XML file at FilePath into read-only fields: a font,
 * four colors, a brush style and an integer width and height. Build is the only method here that
 * sets them: it runs the base build, requires all thirteen elements under the root, then parses
 * each one in turn. Every failure, from a missing file to malformed color text, is reported as
 * false instead of being thrown. This class overrides no style methods, so these values come from
 * the definition file alone.
 */
using Designer.Common;
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// 配折線グループ定義情報レイヤー.
    /// </summary>
    class DBComponentGroup : DBObject
    {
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
        /// Fontを示すメンバ変数.
        /// </summary>
        private string m_fontName = string.Empty;

        /// <summary>
        /// FontSize.
        /// </summary>
        private int m_fontSize;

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
        private int m_width;

        /// <summary>
        /// 許容サイズの縦サイズを示すメンバ変数.
        /// </summary>
        private int m_height;

        /// <summary>
        /// Fontプロパティ
        /// </summary>
        public string FontName
        {
            // Every property here is read-only, so the values change only when Build runs again.
            get
            {
                return m_fontName;
            }
        }

        /// <summary>
        /// FontSizeプロパティ
        /// </summary>
        public int FontSize
        {
            // An int, so a fractional font size in the file cannot be held; see the parsing in
            // Build.
            get
            {
                return m_fontSize;
            }
        }

        /// <summary>
        /// FontBoldプロパティ
        /// </summary>
        public bool FontBold
        {
            get
            {
                return m_fontBold;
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
        }

        /// <summary>
        /// Fontの色プロパティ
        /// </summary>
        public Color FontColor
        {
            // Stays Color.Empty until Build parses the color elements.
            get
            {
                return m_fontColor;
            }
        }

        /// <summary>
        /// 背景色プロパティ
        /// </summary>
        public Color BackColor
        {
            get
            {
                return m_backColor;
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
        }

        /// <summary>
        /// ブラシスタイルプロパティ
        /// </summary>
        public string BrushStyle
        {
            get
            {
                return m_brushStyle;
            }
        }

        /// <summary>
        /// 許容サイズの横サイズプロパティ
        /// </summary>
        public int Width
        {
            // Width and Height are whole numbers, parsed from the file in the current culture.
            get
            {
                return m_width;
            }
        }

        /// <summary>
        /// 許容サイズの縦サイズプロパティ
        /// </summary>
        public int Height
        {
            get
            {
                return m_height;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">DB初期化XMLパス</param>
        /// <param name="database">設定対象のデータベース</param>
        public DBComponentGroup(string path, DesignerDatabase database) : base(path, database)
        {
        }

        /// <summary>
        /// DB情報構築
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool Build()
        {
            try
            {
                // The base build must succeed first; if it fails, no element is read.
                if (!base.Build())
                {
                    return false;
                }

                //XMLファイルが存在しなければ処理できない
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmlDocument = new XmlDocument();
                if (xmlDocument == null)
                {
                    return false;
                }
                // Malformed XML throws here, and the catch below turns that into false.
                xmlDocument.Load(FilePath);
                // GetElementsByTagName searches the entire document, so the first element named
                // TAG_ROOT at any depth is used as the root.
                if (xmlDocument.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement rootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (rootElement == null)
                {
                    return false;
                }
                // Each lookup takes the first matching descendant at any depth under the root. An
                // empty match list yields null from the indexer, which the check below treats as a
                // missing element.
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
                // All thirteen elements are required; if any is missing, Build returns false
                // before any field changes.
                if (fontNameElement == null ||
                   fontSizeElement == null ||
                   fontBoldElement == null ||
                   fontItalicElement == null ||
                   fontStrikeoutElement == null ||
                   fontUnderlineElement == null ||
                   fontColorElement == null ||
                   backColorElement == null ||
                   foreColorElement == null ||
                   borderColorElement == null ||
                   brushStyleElement == null ||
                   widthElement == null ||
                   heightElement == null)
                {
                    return false;
                }
                // Assignments run in order, so if a later color conversion throws, the fields
                // already set keep their new values although Build returns false.
                m_fontName = fontNameElement.InnerText;
                // int.TryParse uses the current culture with default number styles. So 12 is read
                // as 12, but 12.5 or 12px fails and sets the size to 0 without failing Build.
                int.TryParse(fontSizeElement.InnerText, out m_fontSize);
                Boolean.TryParse(fontBoldElement.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalicElement.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeoutElement.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderlineElement.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix, so 0xFF000000 gives
                // opaque black. Non-hex text throws, and Build returns false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElement.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElement.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElement.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElement.InnerText, 16));
                m_brushStyle = brushStyleElement.InnerText;
                // Same integer parsing as the font size: a failed parse leaves width or height at
                // 0.
                int.TryParse(widthElement.InnerText, out m_width);
                int.TryParse(heightElement.InnerText, out m_height);
            }
            catch (Exception)
            {
                // Any exception is reduced to false, with no detail kept.
                return false;
            }

            // True means every element was found and every color parsed, but number and flag
            // fields may still hold 0 or false from a failed TryParse.
            return true;
        }
    };
}
