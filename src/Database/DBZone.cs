/*
 * Reads and writes the display style of a zone: font name, size and flags, four colours, brush
 * style, width, height and an optional editor entry. Build takes the values from the object file
 * at FilePath and fails unless every one of the thirteen style tags is present. LoadStyle then
 * reads a per-object style file and replaces only the tags it finds. SaveStyle writes the current
 * values to that style file, and ResetStyle reads the object file's values again. Each of these
 * methods catches every exception and reports it as false, so a failure part way through can leave
 * some fields already changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;

using Designer.Common;

namespace Designer.Database
{
    /// <summary>
    /// Holds the style values in private fields that Build, LoadStyle and ResetStyle fill from XML
    /// and SaveStyle writes out. The properties read and write those fields directly, without
    /// checks.
    /// </summary>
    internal class DBZone : DBObject
    {
        /// <summary>
        /// The same tag names are used in the object file read by Build and ResetStyle and in the
        /// style file handled by SaveStyle and LoadStyle, so renaming one changes both formats.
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
        private const string TAG_WIDTH = "Width";
        private const string TAG_HEIGHT = "Height";
        private const string TAG_EDITOR = "Editor";
        private const string TAG_EDITOR_PATH = "EditorPath";
        private const string TAG_EDITOR_TYPE = "EditorType";

        /// <summary>
        /// These defaults stay in place until a load succeeds: an empty name, a size of 0, false
        /// flags, Color.Empty and 0 width and height.
        /// </summary>
        private string m_fontName = string.Empty;
        private float m_fontSize = 0;
        private bool m_fontBold = false;
        private bool m_fontItalic = false;
        private bool m_fontStrikeout = false;
        private bool m_fontUnderline = false;
        private Color m_fontColor = Color.Empty;
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Empty;
        private Color m_borderColor = Color.Empty;
        private string m_brushStyle = string.Empty;
        private float m_width = 0;
        private float m_height = 0;
        /// <summary>
        /// Stays null unless Build finds an Editor element and LoadEditor succeeds.
        /// </summary>
        private EditorInfo m_editorInfo = null;

        public string FontName
        {
            get { return m_fontName; }
            set { m_fontName = value; }
        }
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
        public string BrushStyle
        {
            get { return m_brushStyle; }
            set { m_brushStyle = value; }
        }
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
        /// <summary>
        /// There is no setter, so LoadEditor is the only place that assigns the editor, and
        /// SaveStyle never writes it to the style file.
        /// </summary>
        public EditorInfo Editor
        {
            get { return m_editorInfo; }
        }
        /// <summary>
        /// For example, a database StyleDirPath of "styles" and a DatabaseKey of "Z1" give
        /// "styles/Object/Z1". SaveStyle and LoadStyle add "/Object.xml" to this path.
        /// </summary>
        public string StyleDirPath
        {
            get { return this.Database.StyleDirPath + "/Object/" + this.DatabaseKey; }
        }

        /// <summary>
        /// With the same values as above this gives "styles/Z1/Object.xml". LoadStyle reads it only
        /// when no file exists under StyleDirPath, and SaveStyle never writes here.
        /// </summary>
        public string LegacyStyleFilePath
        {
            get { return this.Database.StyleDirPath + "/" + this.DatabaseKey + "/Object.xml"; }
        }

        /// <summary>
        /// Adds no state of its own, so every style field keeps its default until Build or
        /// LoadStyle runs.
        /// </summary>
        public DBZone(string path, DesignerDatabase database) : base(path, database)
        {

        }

        /// <summary>
        /// Returns false, and never throws, when the base build fails, the file is missing, a
        /// required tag is absent, a colour cannot be parsed, or the editor entry is incomplete.
        /// </summary>
        public override bool Build()
        {
            try
            {
                if (!base.Build())
                    return false;

                // FilePath is set by the base class, and a missing object file counts as failure
                // here. In LoadStyle, a missing style file is not a failure.
                if (!File.Exists(this.FilePath))
                    return false;

                XmlDocument document = new XmlDocument();
                if (document is null)
                    return false;

                document.Load(this.FilePath);

                // Only the first element with the root tag is used. The tag name comes from the
                // base class.
                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;

                XmlElement element = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (element is null)
                    return false;

                // GetElementsByTagName searches all descendants, not only direct children, and the
                // indexer returns null when nothing matches. A missing tag therefore gives null
                // here instead of throwing.
                XmlElement fontNameElm = element.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = element.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = element.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = element.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = element.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = element.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = element.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = element.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm = element.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = element.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm = element.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElm = element.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = element.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;

                // All thirteen tags are required. If any is missing, the method stops before any
                // field is changed.
                if (fontNameElm is null ||
                    fontSizeElm is null ||
                    fontBoldElm is null ||
                    fontItalicElm is null ||
                    fontStrikeoutElm is null ||
                    fontUnderlineElm is null ||
                    fontColorElm is null ||
                    backColorElm is null ||
                    foreColorElm is null ||
                    borderColorElm is null ||
                    brushStyleElm is null ||
                    widthElm is null ||
                    heightElm is null)
                    return false;

                m_fontName = fontNameElm.InnerText;
                // Size, width and height are read with the invariant culture, so "12.5" parses the
                // same way on every system. If TryParse fails, it writes 0 into the field rather
                // than keeping the old value.
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // bool.TryParse ignores case and accepts only "true" or "false". Any other text
                // sets the flag to false.
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                // The text must be hexadecimal, and Convert.ToInt32 with base 16 accepts an
                // optional "0x" prefix. For example, "0xFF0000FF" gives -16776961, which FromArgb
                // reads as alpha 255, red 0, green 0 and blue 255. Text that is not hex throws, so
                // Build returns false with the earlier fields already set.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                m_brushStyle = brushStyleElm.InnerText;
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);

                // The editor is optional. Without an Editor element, Build can still succeed and
                // Editor stays null. If the element is present but incomplete, the whole build
                // fails.
                if (0 < element.GetElementsByTagName(TAG_EDITOR).Count)
                {
                    XmlElement editorElm = element.GetElementsByTagName(TAG_EDITOR)[0] as XmlElement;
                    if (editorElm != null)
                    {
                        if (!LoadEditor(editorElm))
                            return false;
                    }
                }

            } catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs both an EditorPath and an EditorType descendant. If either is missing, it returns
        /// false and leaves the existing editor unchanged. The method is virtual, so a subclass can
        /// read more from the same element.
        /// </summary>
        public virtual bool LoadEditor(XmlElement elm)
        {
            try
            {
                XmlElement pathElm = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as XmlElement;
                XmlElement typeElm = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as XmlElement;
                if (pathElm is null || typeElm is null)
                    return false;

                string path = pathElm.InnerText;
                string type = typeElm.InnerText;

                // Only the path and type come from the file. The other three arguments are always
                // empty strings.
                m_editorInfo = new EditorInfo(path, "", type, "", "");

                if (m_editorInfo is null)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites Object.xml under StyleDirPath with every current style value. Any tags kept
        /// by the base class are appended after the known ones.
        /// </summary>
        public override bool SaveStyle()
        {
            try
            {
                // The directory is created first, because document.Save fails when the folder does
                // not exist.
                string dirPath = StyleDirPath;
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);

                XmlDocument document = new XmlDocument();
                if (document is null)
                    return false;

                XmlElement element = document.CreateElement(TAG_ROOT);
                if (element is null)
                    return false;

                XmlElement fontNameElm = document.CreateElement(TAG_FONT_NAME);
                if (fontNameElm is null)
                    return false;

                fontNameElm.InnerText = m_fontName;
                element.AppendChild(fontNameElm);

                XmlElement fontSizeElm = document.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElm is null)
                    return false;
                // Size, width and height are written with the current culture, not the invariant
                // one. LoadStyle reads them back with the current culture too, while Build and
                // ResetStyle read the object file with the invariant culture.
                fontSizeElm.InnerText = m_fontSize.ToString();
                element.AppendChild(fontSizeElm);

                XmlElement fontBoldElm = document.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElm is null)
                    return false;
                // Written in lower case, as "true" or "false". bool.TryParse ignores case, so
                // either form reads back.
                fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
                element.AppendChild(fontBoldElm);

                XmlElement fontItalicElm = document.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElm is null)
                    return false;
                fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
                element.AppendChild(fontItalicElm);

                XmlElement fontStrikeoutElm = document.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElm is null)
                    return false;
                fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
                element.AppendChild(fontStrikeoutElm);

                XmlElement fontUnderlineElm = document.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElm is null)
                    return false;
                fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
                element.AppendChild(fontUnderlineElm);

                XmlElement fontColorElm = document.CreateElement(TAG_FONT_COLOR);
                if (fontColorElm is null)
                    return false;
                // For a negative int, hex formatting gives all eight digits. Color.Red, whose ARGB
                // value is -65536, becomes "0xFFFF0000". "X2" only sets a minimum width, so
                // Color.Empty (value 0) is written as "0x00".
                fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                element.AppendChild(fontColorElm);

                XmlElement backColorElm = document.CreateElement(TAG_BACK_COLOR);
                if (backColorElm is null)
                    return false;
                backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                element.AppendChild(backColorElm);

                XmlElement foreColorElm = document.CreateElement(TAG_FORE_COLOR);
                if (foreColorElm is null)
                    return false;
                foreColorElm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                element.AppendChild(foreColorElm);

                XmlElement borderColorElm = document.CreateElement(TAG_BORDER_COLOR);
                if (borderColorElm is null)
                    return false;
                borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                element.AppendChild(borderColorElm);

                XmlElement brushStyleElm = document.CreateElement(TAG_BRUSH_STYLE);
                if (brushStyleElm is null)
                    return false;

                brushStyleElm.InnerText = m_brushStyle;
                element.AppendChild(brushStyleElm);

                XmlElement widthElm = document.CreateElement(TAG_WIDTH);
                if (widthElm is null)
                    return false;

                widthElm.InnerText = m_width.ToString();
                element.AppendChild(widthElm);

                XmlElement heightElm = document.CreateElement(TAG_HEIGHT);
                if (heightElm is null)
                    return false;

                heightElm.InnerText = m_height.ToString();
                element.AppendChild(heightElm);

                // Each extra key and value pair becomes an element named by the key, with the
                // value as its text. A key that is not a valid XML name makes CreateElement throw,
                // and the save returns false.
                foreach (KeyValuePair<string, string> unknownDataPair in GetUnknownStyleInfo())
                {
                    XmlElement unknownDataElm = document.CreateElement(unknownDataPair.Key);
                    if (unknownDataElm is null)
                        return false;

                    unknownDataElm.InnerText = unknownDataPair.Value;
                    element.AppendChild(unknownDataElm);
                }

                document.AppendChild(element);

                // document.Save replaces any existing file at this path.
                document.Save(dirPath + "/Object.xml");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces only the fields whose tags appear in the style file. Fields without a tag keep
        /// the values from Build.
        /// </summary>
        public override bool LoadStyle()
        {
            try
            {
                // The new location is tried first and the legacy one second. When neither file
                // exists, the method returns true and changes nothing, because a style file is
                // optional.
                string filepath = StyleDirPath + "/Object.xml";
                if (!File.Exists(filepath))
                {
                    filepath = LegacyStyleFilePath;
                    if (!File.Exists(filepath))
                        return true;
                }

                XmlDocument document = new XmlDocument();
                if (document is null)
                    return false;

                document.Load(filepath);

                // Only the document's first child node is used. If the file starts with an XML
                // declaration or a comment, the cast below gives null and the method returns
                // false.
                if (document.ChildNodes.Count <= 0)
                    return false;

                XmlElement element = document.ChildNodes[0] as XmlElement;
                if (element is null)
                    return false;

                foreach (XmlNode childNode in element.ChildNodes)
                {
                    XmlElement childElm = childNode as XmlElement;
                    if (childElm is null)
                        continue;

                    // Only direct children of the root are examined, which differs from the
                    // descendant search in Build. When a tag appears more than once, the last one
                    // wins.
                    if (childElm.Name == TAG_FONT_NAME)
                    {
                        m_fontName = childElm.InnerText;
                    }
                    else if (childElm.Name == TAG_FONT_SIZE)
                    {
                        // There is no culture argument here, so the current culture decides the
                        // decimal separator, matching what SaveStyle writes. If parsing fails, the
                        // field becomes 0.
                        float.TryParse(childElm.InnerText, out m_fontSize);
                    }
                    else if (childElm.Name == TAG_FONT_BOLD)
                    {
                        bool.TryParse(childElm.InnerText, out m_fontBold);
                    }
                    else if (childElm.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(childElm.InnerText, out m_fontItalic);
                    }
                    else if (childElm.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(childElm.InnerText, out m_fontStrikeout);
                    }
                    else if (childElm.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(childElm.InnerText, out m_fontUnderline);
                    }
                    else if (childElm.Name == TAG_FONT_COLOR)
                    {
                        Color noneColor = Color.Black;
                        int parsed;
                        // The text is first tested as hex after removing "0x". For example,
                        // "0xFFFF0000" becomes "FFFF0000", which parses, so the colour is opaque
                        // red. Text made only of hex digits, such as "Bead", is also taken as a
                        // number: 0xBEAD, with alpha 0. Anything else goes to
                        // DesignerColor.SimpleStringParse with black as its first argument.
                        if (int.TryParse(childElm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out parsed))
                            m_fontColor = Color.FromArgb(Convert.ToInt32(childElm.InnerText, 16));
                        else
                            m_fontColor = DesignerColor.SimpleStringParse(noneColor, childElm.InnerText);
                    }
                    else if (childElm.Name == TAG_BACK_COLOR)
                    {
                        Color noneColor = Color.Black;
                        int parsed;
                        if (int.TryParse(childElm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out parsed))
                            m_backColor = Color.FromArgb(Convert.ToInt32(childElm.InnerText, 16));
                        else
                            m_backColor = DesignerColor.SimpleStringParse(noneColor, childElm.InnerText);
                    }
                    else if (childElm.Name == TAG_FORE_COLOR)
                    {
                        Color noneColor = Color.Black;
                        int parsed;
                        if (int.TryParse(childElm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out parsed))
                            m_foreColor = Color.FromArgb(Convert.ToInt32(childElm.InnerText, 16));
                        else
                            m_foreColor = DesignerColor.SimpleStringParse(noneColor, childElm.InnerText);
                    }
                    else if (childElm.Name == TAG_BORDER_COLOR)
                    {
                        Color noneColor = Color.Black;
                        int parsed;
                        if (int.TryParse(childElm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out parsed))
                            m_borderColor = Color.FromArgb(Convert.ToInt32(childElm.InnerText, 16));
                        else
                            m_borderColor = DesignerColor.SimpleStringParse(noneColor, childElm.InnerText);
                    }
                    else if (childElm.Name == TAG_BRUSH_STYLE)
                    {
                        m_brushStyle = childElm.InnerText;
                    }
                    else if (childElm.Name == TAG_WIDTH)
                    {
                        float.TryParse(childElm.InnerText, out m_width);
                    }
                    else if (childElm.Name == TAG_HEIGHT)
                    {
                        float.TryParse(childElm.InnerText, out m_height);
                    }
                    else
                    {
                        // Tags that are not recognised are passed to the base class rather than
                        // dropped, and SaveStyle writes them out again through
                        // GetUnknownStyleInfo.
                        AddUnknownStyle(childElm.Name, childElm.InnerText);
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
        /// Reloads the thirteen style values from the object file, discarding anything LoadStyle
        /// applied. Unlike Build, it does not call the base build and does not touch the editor.
        /// </summary>
        public override bool ResetStyle()
        {
            try
            {
                if (!File.Exists(this.FilePath))
                    return false;

                XmlDocument document = new XmlDocument();
                if (document is null)
                    return false;

                document.Load(this.FilePath);

                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;

                XmlElement element = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (element is null)
                    return false;

                // As in Build, every tag is searched among all descendants, and a missing tag
                // makes the reset fail before any field changes.
                XmlElement fontNameElm = element.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm = element.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm = element.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm = element.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm = element.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm = element.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm = element.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm = element.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm = element.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm = element.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm = element.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElm = element.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm = element.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;

                if (fontNameElm is null ||
                    fontSizeElm is null ||
                    fontBoldElm is null ||
                    fontItalicElm is null ||
                    fontStrikeoutElm is null ||
                    fontUnderlineElm is null ||
                    fontColorElm is null ||
                    backColorElm is null ||
                    foreColorElm is null ||
                    borderColorElm is null ||
                    brushStyleElm is null ||
                    widthElm is null ||
                    heightElm is null)
                    return false;

                // The parsing here follows Build: invariant culture for numbers, and hex for
                // colours with an optional "0x" prefix. Bad colour text throws after the earlier
                // fields have already been reset, and the method returns false.
                m_fontName = fontNameElm.InnerText;
                float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
                m_brushStyle = brushStyleElm.InnerText;
                float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
