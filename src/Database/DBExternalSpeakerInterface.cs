#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using Designer.Common;

#endregion Using Directives

namespace Designer.Database
{
    ///////////////////////////////////////////////////////////////////////
    // DBExternalSpeakerInterface
    ///////////////////////////////////////////////////////////////////////
    internal class DBExternalSpeakerInterface : DBObject
    {
        #region Database Paths and keys

        ///////////////////////////////////////////////////////////////////

        // File Path Attributes
        private static readonly string STYLE_DIR = "Object/ExternalDevice/Speaker/Interface";
        private static readonly string STYLE_FILENAME = "Object.xml";

        #endregion

        #region Tags

        ///////////////////////////////////////////////////////////////////

        // Tag name for style file
        private const string TAG_LABEL = "Label";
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
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";

        #endregion

        #region Helper Members

        ///////////////////////////////////////////////////////////////////

        private string m_label = string.Empty;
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
        private float m_width;
        private float m_height;
        private float m_outputWiringStep;
        private float m_inputWiringStep;

        #endregion

        #region Properties

        public string Label
        {
            get { return m_label; }
        }

        /// <summary>
        /// Font Name for Group
        /// </summary>
        public string FontName
        {
            get { return m_fontName; }
            set { m_fontName = value; }
        }

        /// <summary>
        /// Font Size for Group
        /// </summary>
        public float FontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        /// <summary>
        /// using bold style flag
        /// </summary>
        public bool FontBold
        {
            get { return m_fontBold; }
            set { m_fontBold = value; }
        }

        /// <summary>
        /// using italic style flag
        /// </summary>
        public bool FontItalic
        {
            get { return m_fontItalic; }
            set { m_fontItalic = value; }
        }

        /// <summary>
        /// using strikeout style flag
        /// </summary>
        public bool FontStrikeout
        {
            get { return m_fontStrikeout; }
            set { m_fontStrikeout = value; }
        }

        /// <summary>
        /// using underline style flag
        /// </summary>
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

        /// <summary>
        /// using brush style info (like hatch, solid...)
        /// </summary>
        public string BrushStyle
        {
            get { return m_brushStyle; }
            set { m_brushStyle = value; }
        }

        /// <summary>
        /// width of group
        /// </summary>
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        /// <summary>
        /// height of group
        /// </summary>
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        /// <summary>
        /// OutputWiringStep
        /// </summary>
        public float OutputWiringStep
        {
            get { return m_outputWiringStep; }
            set { m_outputWiringStep = value; }
        }

        /// <summary>
        /// InputWiringStep
        /// </summary>
        public float InputWiringStep
        {
            get { return m_inputWiringStep; }
            set { m_inputWiringStep = value; }
        }

        /// <summary>
        /// Return style directory path
        /// </summary>
        public string StyleDirPath
        {
            get { return Database.StyleDirPath + "/" + STYLE_DIR; }
        }
        #endregion

        #region Constructor

        ///////////////////////////////////////////////////////////////////

        /// <summary>
        /// Create Interface Database Item
        /// </summary>
        /// <param name="path">file's relative path</param>
        /// <param name="database">designer database pointer</param>
        public DBExternalSpeakerInterface(string path,
            DesignerDatabase database)
            : base(path, database)
        {
        }

        #endregion

        #region Public Methods

        ///////////////////////////////////////////////////////////////////

        /// <summary>
        /// Build database tables and checks for errors
        /// </summary>
        /// <remarks>
        /// These must implement checks for critical required tags
        /// and return false if the are not there.
        /// </remarks>
        public override bool Build()
        {
            try
            {
                // call base class to initialize an open the XML root
                if (!base.Build())
                    return false;

                // Only this object's definition file is read here. Any style file saved by
                // SaveStyle is applied later by LoadStyle, which overrides these values.
                if (!File.Exists(FilePath))
                    return false;

                // load in all the tag values
                XmlDocument document = new XmlDocument();
                if (document == null)
                    return false;

                // load in all the tag values
                document.Load(FilePath);

                // set root element node
                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;
                // GetElementsByTagName searches all descendants, not just direct children. The
                // first matching element anywhere in the file is used.
                XmlElement root = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                    return false;

                // The XmlNodeList indexer returns null when there is no match, so a missing tag
                // gives null here rather than an exception. The null check below relies on that.
                XmlElement label = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                XmlElement fontName = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement width = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement height = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement outputWiringStep = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStep = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

                // Every tag must be present before any field is assigned. A missing tag leaves all
                // previous values as they were and returns false.
                if (label == null ||
                    fontName == null ||
                    fontSize == null ||
                    fontBold == null ||
                    fontItalic == null ||
                    fontStrikeout == null ||
                    fontUnderline == null ||
                    fontColor == null ||
                    backColor == null ||
                    foreColor == null ||
                    borderColor == null ||
                    brushStyle == null ||
                    width == null ||
                    height == null ||
                    outputWiringStep == null ||
                    inputWiringStep == null)
                    return false;

                // Established Interface Drawing informations
                m_label =  label.InnerText;
                m_fontName = fontName.InnerText;
                // TryParse writes 0 or false to the field when the text does not parse, so bad
                // text resets the value instead of keeping the old one. Numbers are parsed with
                // the invariant culture.
                Single.TryParse(fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                Boolean.TryParse(fontBold.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalic.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeout.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional "0x" prefix. It reads eight hex
                // digits as a signed value, so "0xFF000000" becomes a negative int that FromArgb
                // takes as opaque black. Non-hex text throws, and the catch returns false. Fields
                // assigned above that point keep their new values.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColor.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColor.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColor.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                m_brushStyle = brushStyle.InnerText;
                Single.TryParse(width.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                Single.TryParse(height.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                Single.TryParse(outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                Single.TryParse(inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (Exception)
            {
                // Any parse or IO failure is reported only as false. No exception leaves this
                // method.
                return false;
            }

            return true;
        }

        ///////////////////////////////////////////////////////////////////

        /// <summary>
        /// Save style information of group to style directory
        /// need style directory path from database & style name from project XML
        /// </summary>
        public override bool SaveStyle()
        {
            // Label, Width and Height are not written here. Those come only from
            // the definition file through Build and ResetStyle.
            try
            {
                // set style file path
                string styleDirPath = StyleDirPath;

                // CreateDirectory also creates any missing parent folders below
                // Database.StyleDirPath.
                if (Directory.Exists(styleDirPath) == false)
                    Directory.CreateDirectory(styleDirPath);

                // create xml style document
                XmlDocument styleDocument = new XmlDocument();

                if (styleDocument == null)
                    return false;

                // create root element
                XmlElement styleRoot = styleDocument.CreateElement(TAG_ROOT);

                if (styleRoot == null)
                    return false;

                // add font name informatioin
                XmlElement fontName = styleDocument.CreateElement(TAG_FONT_NAME);

                if (fontName == null)
                    return false;

                fontName.InnerText = m_fontName;
                styleRoot.AppendChild(fontName);

                // add font size information
                XmlElement fontSize = styleDocument.CreateElement(TAG_FONT_SIZE);

                if (fontSize == null)
                    return false;

                // Written with the current culture. LoadStyle parses with the current culture too,
                // so the value reads back correctly on the same machine's settings.
                fontSize.InnerText = m_fontSize.ToString();
                styleRoot.AppendChild(fontSize);

                // add font bold usage information
                XmlElement fontBold = styleDocument.CreateElement(TAG_FONT_BOLD);

                if (fontBold == null)
                    return false;

                // Lower case "true"/"false". Boolean.TryParse ignores case, so either form loads.
                fontBold.InnerText = m_fontBold.ToString().ToLower();
                styleRoot.AppendChild(fontBold);

                // add font italic usage information
                XmlElement fontItalic = styleDocument.CreateElement(TAG_FONT_ITALIC);

                if (fontItalic == null)
                    return false;

                fontItalic.InnerText = m_fontItalic.ToString().ToLower();
                styleRoot.AppendChild(fontItalic);

                // add font strikeout usage information
                XmlElement fontStrikeout = styleDocument.CreateElement(TAG_FONT_STRIKEOUT);

                if (fontStrikeout == null)
                    return false;

                fontStrikeout.InnerText = m_fontStrikeout.ToString().ToLower();
                styleRoot.AppendChild(fontStrikeout);

                // add font underline usage information
                XmlElement fontUnderline = styleDocument.CreateElement(TAG_FONT_UNDERLINE);

                if (fontUnderline == null)
                    return false;

                fontUnderline.InnerText = m_fontUnderline.ToString().ToLower();
                styleRoot.AppendChild(fontUnderline);

                // add font color information
                XmlElement fontColor = styleDocument.CreateElement(TAG_FONT_COLOR);

                if (fontColor == null)
                    return false;

                // "X2" is only a minimum width. Opaque red, ARGB -65536, gives "0xFFFF0000", while
                // fully transparent black (0, also Color.Empty) gives "0x00". Both forms parse
                // back through Convert.ToInt32 with base 16.
                fontColor.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                styleRoot.AppendChild(fontColor);

                // add background color information
                XmlElement backColor = styleDocument.CreateElement(TAG_BACK_COLOR);

                if (backColor == null)
                    return false;

                backColor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                styleRoot.AppendChild(backColor);

                // add foreground color information
                XmlElement foreColor = styleDocument.CreateElement(TAG_FORE_COLOR);

                if (foreColor == null)
                    return false;

                foreColor.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                styleRoot.AppendChild(foreColor);

                // add border color information
                XmlElement borderColor = styleDocument.CreateElement(TAG_BORDER_COLOR);

                if (borderColor == null)
                    return false;

                borderColor.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                styleRoot.AppendChild(borderColor);

                // add brush style information
                XmlElement brushStyle = styleDocument.CreateElement(TAG_BRUSH_STYLE);

                if (brushStyle == null)
                    return false;

                brushStyle.InnerText = m_brushStyle;
                styleRoot.AppendChild(brushStyle);

                // Steps from output wires can attach to a device to reserve a space for that wire
                // add outputWiringStep
                XmlElement outputWiringStep = styleDocument.CreateElement(TAG_OUTPUT_WIRING_STEP);

                if (outputWiringStep == null)
                    return false;

                outputWiringStep.InnerText = m_outputWiringStep.ToString();
                styleRoot.AppendChild(outputWiringStep);

                // Steps from input wires can attach to a device to reserve a space for that wire
                // add inputWiringStep
                XmlElement inputWiringStep = styleDocument.CreateElement(TAG_INPUT_WIRING_STEP);

                if (inputWiringStep == null)
                    return false;

                inputWiringStep.InnerText = m_inputWiringStep.ToString();
                styleRoot.AppendChild(inputWiringStep);

                // Save the unknown style info.
                foreach (KeyValuePair<string, string> kvp in GetUnknownStyleInfo())
                {
                    // Entries kept by LoadStyle's else branch are written back unchanged after the
                    // known tags. Each key must be a valid XML element name, or CreateElement
                    // throws and the save returns false.
                    XmlElement elm = styleDocument.CreateElement(kvp.Key);
                    if (elm == null)
                        return false;
                    elm.InnerText = kvp.Value;
                    styleRoot.AppendChild(elm);
                }

                // The root is attached only after all children are built. A failure part way
                // through then never reaches Save, and the existing file is left untouched.
                styleDocument.AppendChild(styleRoot);

                // Overwrites any earlier style file at the same path. LoadStyle reads this exact
                // path back.
                styleDocument.Save(styleDirPath + "/" + STYLE_FILENAME);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        ///////////////////////////////////////////////////////////////////

        /// <summary>
        /// Load style information of style to database group
        /// need style directory path from database & style name from project XML
        /// </summary>
        public override bool LoadStyle()
        {
            try
            {
                // check there is style file
                string styleFilePath = StyleDirPath + "/" + STYLE_FILENAME;

                // A missing style file is not an error. The values from Build or ResetStyle stay
                // in effect and true is returned.
                if (File.Exists(styleFilePath) == false)
                    return true;

                // load in all the tag values
                XmlDocument document = new XmlDocument();
                if (document == null)
                    return false;

                document.Load(styleFilePath);

                // if there is no style information under xml document, use default value
                if (document.ChildNodes.Count <= 0)
                    return false;

                // set root element node
                XmlElement styleRoot = document.ChildNodes[0] as XmlElement;

                if (styleRoot == null)
                    return false;

                // load each child node value, not required all of node.
                foreach (XmlNode node in styleRoot.ChildNodes)
                {
                    XmlElement element = node as XmlElement;

                    if (element != null)
                    {
                        if (element.Name == TAG_FONT_NAME)
                            m_fontName = element.InnerText;
                        else if (element.Name == TAG_FONT_SIZE)
                            Single.TryParse(element.InnerText, out m_fontSize);
                        else if (element.Name == TAG_FONT_BOLD)
                            Boolean.TryParse(element.InnerText, out m_fontBold);
                        else if (element.Name == TAG_FONT_ITALIC)
                            Boolean.TryParse(element.InnerText, out m_fontItalic);
                        else if (element.Name == TAG_FONT_STRIKEOUT)
                            Boolean.TryParse(element.InnerText, out m_fontStrikeout);
                        else if (element.Name == TAG_FONT_UNDERLINE)
                            Boolean.TryParse(element.InnerText, out m_fontUnderline);
                        else if (element.Name == TAG_FONT_COLOR)
                        {
                            // S37k converts colors to editable. If this file has been edited to be editable, it will be in
                            // Web colors format instead of R, G, B format
                            Color black = Color.Black;
                            int dummy;
                            // This is a test parse only, with every "0x" removed from the text. If
                            // it succeeds, the original text is converted, which keeps the prefix.
                            // Eight digits such as "FF00FF00" also pass as a negative int.
                            if (int.TryParse(element.InnerText.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out dummy))
                                m_fontColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            else
                            {
                                // Text that is not hex goes to DesignerColor.SimpleStringParse,
                                // with Color.Black passed as its first argument.
                                m_fontColor = DesignerColor.SimpleStringParse(black, element.InnerText);
                            }
                        }
                        else if (element.Name == TAG_BACK_COLOR)
                        {
                            // S37k converts colors to editable. If this file has been edited to be editable, it will be in
                            // Web colors format instead of R, G, B format
                            Color black = Color.Black;
                            int dummy;
                            if (int.TryParse(element.InnerText.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out dummy))
                                m_backColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            else
                            {
                                m_backColor = DesignerColor.SimpleStringParse(black, element.InnerText);
                            }
                        }
                        else if (element.Name == TAG_FORE_COLOR)
                        {
                            // S37k converts colors to editable. If this file has been edited to be editable, it will be in
                            // Web colors format instead of R, G, B format
                            Color black = Color.Black;
                            int dummy;
                            if (int.TryParse(element.InnerText.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out dummy))
                                m_foreColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            else
                            {
                                m_foreColor = DesignerColor.SimpleStringParse(black, element.InnerText);
                            }
                        }
                        else if (element.Name == TAG_BORDER_COLOR)
                        {
                            // S37k converts colors to editable. If this file has been edited to be editable, it will be in
                            // Web colors format instead of R, G, B format
                            Color black = Color.Black;
                            int dummy;
                            if (int.TryParse(element.InnerText.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out dummy))
                                m_borderColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            else
                            {
                                m_borderColor = DesignerColor.SimpleStringParse(black, element.InnerText);
                            }
                        }
                        else if (element.Name == TAG_BRUSH_STYLE)
                            m_brushStyle = element.InnerText;
                        else if (element.Name == TAG_OUTPUT_WIRING_STEP)
                            Single.TryParse(element.InnerText, out m_outputWiringStep);
                        else if (element.Name == TAG_INPUT_WIRING_STEP)
                            Single.TryParse(element.InnerText, out m_inputWiringStep);
                        else
                        {
                            // Save the unknow style info.
                            AddUnknownStyle(element.Name, element.InnerText);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A malformed file returns false. Fields read before the failing element have
                // already been changed.
                return false;
            }

            return true;
        }

        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Reset database object style info from original file
        /// </summary>
        public override bool ResetStyle()
        {
            // Restores the definition file's values over the current style. Label, Width and
            // Height are not reread here, and the stored unknown entries are left as they are.
            try
            {
                // load in the all tags values from original XML file
                if (File.Exists(FilePath) == false)
                    return false;

                // load in all the tag values
                XmlDocument document = new XmlDocument();
                if (document == null)
                    return false;

                // load in all the tag values
                document.Load(FilePath);

                // set root element node
                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;
                XmlElement root = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                    return false;

                // As in Build, a tag absent from the definition file gives null here instead of
                // throwing.
                XmlElement fontName = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStep = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStep = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

                // All reset tags must exist before any field changes. Otherwise the current style
                // stays as it is and false is returned.
                if (fontName == null ||
                    fontSize == null ||
                    fontBold == null ||
                    fontItalic == null ||
                    fontStrikeout == null ||
                    fontUnderline == null ||
                    fontColor == null ||
                    backColor == null ||
                    foreColor == null ||
                    borderColor == null ||
                    brushStyle == null ||
                    outputWiringStep == null ||
                    inputWiringStep == null)
                    return false;

                // Established Interface Drawing informations
                m_fontName = fontName.InnerText;
                Single.TryParse(fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                Boolean.TryParse(fontBold.InnerText, out m_fontBold);
                Boolean.TryParse(fontItalic.InnerText, out m_fontItalic);
                Boolean.TryParse(fontStrikeout.InnerText, out m_fontStrikeout);
                Boolean.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // A bad hex value throws after the font fields above are already reset. The catch
                // then returns false with the object partly reset.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColor.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColor.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColor.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                m_brushStyle = brushStyle.InnerText;
                Single.TryParse(outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                Single.TryParse(inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

    } // end class
} // end namespace
