/*
 * Holds the definition and display style of a transmitter object and moves them between XML files
 * and the private fields behind the properties. Build reads the definition file at FilePath:
 * label, font, colours, brush style, size, wiring steps, and an optional ObjectTypes block that
 * LoadObjectTypes expands into ObjectTypeInfo entries. Afterwards the style subset can be overlaid
 * from StyleDirPath/Object.xml by LoadStyle, written there by SaveStyle, or restored from the
 * definition file by ResetStyle. LoadStyle only overwrites fields its file names, so values read
 * by Build stay in place for the rest. Build, LoadStyle, SaveStyle and ResetStyle catch every
 * exception and report failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Linq;

namespace Designer.Database
{
    /// <summary>
    /// Takes FilePath, Database, DatabaseKey, TAG_ROOT and the unknown-style store from DBObject;
    /// Build runs base.Build first, and its false result stops the load before any file is read.
    /// </summary>
    class DBTransmitter : DBObject
    {
        /// <summary>
        /// Element names in the definition file. All but Label, Width, Height and ObjectTypes are
        /// also the element names of the saved style file, so renaming one stops existing files
        /// from being read into that field.
        /// </summary>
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
        private const string TAG_OBJECT_TYPES = "ObjectTypes";
        private const string TAG_OBJECT_TYPE = "ObjectType";
        /// <summary>
        /// Attributes on an ObjectType element that give an inclusive index range; LoadObjectTypes
        /// expands the range only when both are present.
        /// </summary>
        private const string ATTR_KEY_OBJ_TYPE_MIN = "min";
        private const string ATTR_KEY_OBJ_TYPE_MAX = "max";

        /// <summary>
        /// Defaults hold until Build assigns them. When a float fails to parse, TryParse sets it to
        /// 0, and when a bool fails, TryParse sets it to false; neither keeps its previous value.
        /// </summary>
        private string m_label = string.Empty;
        private string m_fontName = string.Empty;
        private float m_fontSize = 0.0f;
        private bool m_fontBold = false;
        private bool m_fontItalic = false;
        private bool m_fontStrikeout = false;
        private bool m_fontUnderline = false;
        private Color m_fontColor = Color.Empty;
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Empty;
        private Color m_borderColor = Color.Empty;
        private string m_brushStyle = string.Empty;
        private float m_width = 0.0f;
        private float m_height = 0.0f;
        private float m_outputWiringStep = 0.0f;
        private float m_inputWiringStep = 0.0f;

        /// <summary>
        /// Filled only by LoadObjectTypes, which appends. Nothing in this class clears the list,
        /// and the ObjectTypeInfoList property hands out this same instance.
        /// </summary>
        private List<ObjectTypeInfo> m_objectTypeInfoList = new List<ObjectTypeInfo>();

        /// <summary>
        /// Read-only because the label comes only from the definition file in Build; SaveStyle does
        /// not write it and ResetStyle does not restore it.
        /// </summary>
        public string Label
        {
            get
            {
                return m_label;
            }
        }

        /// <summary>
        /// The style properties from here through InputWiringStep store values without validation.
        /// A value set here reaches disk only when SaveStyle runs, and LoadStyle or ResetStyle can
        /// overwrite it.
        /// </summary>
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

        public string BrushStyle
        {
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
        /// Width and Height are read only by Build from the definition file. SaveStyle does not
        /// write them, so a value set here lasts only for this instance.
        /// </summary>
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

        public float OutputWiringStep
        {
            get
            {
                return m_outputWiringStep;
            }
            set
            {
                m_outputWiringStep = value;
            }
        }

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
        /// Returns the live list, so changes made by callers are seen by GetObjectTypeInfo and by
        /// later appends.
        /// </summary>
        public List<ObjectTypeInfo> ObjectTypeInfoList
        {
            get
            {
                return m_objectTypeInfoList;
            }
        }

        /// <summary>
        /// Searches the list in order and returns the first entry whose ObjectTypeName equals the
        /// argument, using ordinal, case-sensitive string equality. Returns null when nothing
        /// matches, which includes the case where no ObjectTypes block was loaded.
        /// </summary>
        public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
        {
            foreach (ObjectTypeInfo objInfo in m_objectTypeInfoList)
            {
                if (objInfo.ObjectTypeName == objectTypeName)
                {
                    return objInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the per-object style folder from the database-wide style path, then /Object/,
        /// then this object's DatabaseKey. For example, a key of T1 gives &lt;style
        /// path&gt;/Object/T1. SaveStyle and LoadStyle both use Object.xml inside this folder.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                return this.Database.StyleDirPath + "/Object/" + DatabaseKey;
            }
        }

        public DBTransmitter(string path, DesignerDatabase database)
            : base(path, database)
        {
        }

        /// <summary>
        /// Loads the definition file once base.Build has succeeded. Returns false if the file or
        /// root is missing, if any required element is absent, or on any exception. Otherwise it
        /// fills every field, adds the object types if an ObjectTypes block is present, and returns
        /// true.
        /// </summary>
        public override bool Build()
        {
            try
            {
                if (!base.Build())
                {
                    return false;
                }

                // A missing definition file counts as a failure, unlike a missing style file in
                // LoadStyle.
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmldoc = new XmlDocument();
                if (xmldoc == null)
                {
                    return false;
                }

                xmldoc.Load(FilePath);

                // Uses the first element named TAG_ROOT anywhere in the document, which need not
                // be the document element.
                XmlNodeList rootNodeList = xmldoc.GetElementsByTagName(TAG_ROOT);
                if (rootNodeList.Count <= 0)
                {
                    return false;
                }

                XmlElement rootElem = rootNodeList[0] as XmlElement;
                if (rootElem == null)
                {
                    return false;
                }

                // Indexing an XmlNodeList past its end returns null instead of throwing, so an
                // absent tag leaves its variable null. GetElementsByTagName searches every
                // descendant, so a matching tag nested deeper, such as inside ObjectTypes, can
                // also be picked up.
                XmlElement labelElem = rootElem.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                XmlElement fontNameElem = rootElem.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElem = rootElem.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElem = rootElem.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElem = rootElem.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElem = rootElem.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElem = rootElem.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElem = rootElem.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElem = rootElem.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElem = rootElem.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElem = rootElem.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElem = rootElem.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElem = rootElem.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElem = rootElem.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                XmlElement outputWiringStepElem = rootElem.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElem = rootElem.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                // All sixteen elements are required. If any one is missing, the whole file is
                // rejected before any field changes.
                if (labelElem == null || fontNameElem == null || fontSizeElem == null ||
                    fontBoldElem == null || fontItalicElem == null || fontStrikeoutElem == null ||
                    fontUnderlineElem == null || fontColorElem == null || backColorElem == null ||
                    foreColorElem == null || borderColorElem == null || brushStyleElem == null ||
                    widthElem == null || heightElem == null || outputWiringStepElem == null || inputWiringStepElem == null)
                {
                    return false;
                }

                m_label = labelElem.InnerText;
                m_fontName = fontNameElem.InnerText;
                // Numbers are parsed with the invariant culture, so the definition file must use a
                // dot as decimal separator, as in 10.5. Text that does not parse sets the field to
                // 0 without failing Build.
                float.TryParse(fontSizeElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // bool.TryParse accepts true or false in any letter case. Anything else, including
                // 1, yields false.
                bool.TryParse(fontBoldElem.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElem.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElem.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElem.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight hex
                // digits as a signed ARGB value. For example, 0xFFFF0000 becomes -65536, and
                // FromArgb turns that into opaque red. Malformed text throws, and the catch turns
                // the exception into false.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElem.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElem.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElem.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElem.InnerText, 16));
                m_brushStyle = brushStyleElem.InnerText;
                float.TryParse(widthElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(heightElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(outputWiringStepElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

                // ObjectTypes is optional. When the block is absent, the list stays as it is and
                // Build still succeeds. When LoadObjectTypes returns false, the whole Build fails.
                if (0 < rootElem.GetElementsByTagName(TAG_OBJECT_TYPES).Count)
                {
                    XmlElement objectTypesElem = rootElem.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
                    if (objectTypesElem != null)
                    {
                        if (!LoadObjectTypes(objectTypesElem))
                            return false;
                    }
                }
            }
            catch (System.Exception)
            {
                // Exceptions from loading, hex parsing, or int.Parse in LoadObjectTypes end up
                // here. Fields assigned before the throw keep their new values.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expands each ObjectType element below elm into ObjectTypeInfo entries and appends them
        /// to m_objectTypeInfoList. Returns false for a null element. Exceptions from int.Parse are
        /// not caught here and go to the handler in Build. Because the method is virtual, a derived
        /// class can replace the expansion.
        /// </summary>
        protected virtual bool LoadObjectTypes (XmlElement elm)
        {
            if (elm == null)
                return false;

            // Descendants at any depth are visited in document order. That order decides the order
            // of the list, and so which entry GetObjectTypeInfo finds first.
            foreach (XmlNode node in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
            {
                XmlElement objTypeElm = node as XmlElement;
                if (objTypeElm == null)
                    return false;

                // With both attributes present, one entry is made per index from min to max
                // inclusive. For example, min=2 and max=4 add three entries built from the same
                // element, with indices 2, 3 and 4. If min is greater than max, no entry is added.
                // If only one of the two attributes is present, the range is ignored and the else
                // branch makes a single entry.
                if (objTypeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) && objTypeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
                {
                    // int.Parse uses the current culture and throws on empty or non-numeric text.
                    int min = int.Parse(objTypeElm.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
                    int max = int.Parse(objTypeElm.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);

                    for (int index = min; index <= max; index ++)
                    {
                        var info = new ObjectTypeInfo(objTypeElm, index);
                        m_objectTypeInfoList.Add(info);
                    }
                }
                else
                {
                    // Without a range, one entry is built from the element alone, with no index
                    // argument.
                    var info = new ObjectTypeInfo(objTypeElm);
                    m_objectTypeInfoList.Add(info);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the style subset to StyleDirPath/Object.xml, creating the folder if needed and
        /// replacing any existing file. Label, Width, Height and the object types are not written
        /// because they come only from the definition file.
        /// </summary>
        public override bool SaveStyle()
        {
            try
            {
                // CreateDirectory also creates missing parent folders, so the database style path
                // does not have to exist beforehand.
                string styleDirPath = StyleDirPath;
                if (!Directory.Exists(styleDirPath))
                {
                    Directory.CreateDirectory(styleDirPath);
                }

                XmlDocument xmldoc = new XmlDocument();
                if (xmldoc == null)
                {
                    return false;
                }

                XmlElement rootElem = xmldoc.CreateElement(TAG_ROOT);
                if (rootElem == null)
                {
                    return false;
                }

                XmlElement fontNameElem = xmldoc.CreateElement(TAG_FONT_NAME);
                if (fontNameElem == null)
                {
                    return false;
                }
                fontNameElem.InnerText = m_fontName;
                rootElem.AppendChild(fontNameElem);

                XmlElement fontSizeElem = xmldoc.CreateElement(TAG_FONT_SIZE);
                if (fontSizeElem == null)
                {
                    return false;
                }
                // ToString uses the current culture, and LoadStyle parses this file with the
                // current culture as well. Under a comma-decimal culture, 10.5 is written as 10,5
                // and read back as 10.5.
                fontSizeElem.InnerText = m_fontSize.ToString();
                rootElem.AppendChild(fontSizeElem);

                XmlElement fontBoldElem = xmldoc.CreateElement(TAG_FONT_BOLD);
                if (fontBoldElem == null)
                {
                    return false;
                }
                // Lower-cased to true or false; bool.TryParse in LoadStyle reads either case.
                fontBoldElem.InnerText = m_fontBold.ToString().ToLower();
                rootElem.AppendChild(fontBoldElem);

                XmlElement fontItalicElem = xmldoc.CreateElement(TAG_FONT_ITALIC);
                if (fontItalicElem == null)
                {
                    return false;
                }
                fontItalicElem.InnerText = m_fontItalic.ToString().ToLower();
                rootElem.AppendChild(fontItalicElem);

                XmlElement fontStrikeoutElem = xmldoc.CreateElement(TAG_FONT_STRIKEOUT);
                if (fontStrikeoutElem == null)
                {
                    return false;
                }
                fontStrikeoutElem.InnerText = m_fontStrikeout.ToString().ToLower();
                rootElem.AppendChild(fontStrikeoutElem);

                XmlElement fontUnderlineElem = xmldoc.CreateElement(TAG_FONT_UNDERLINE);
                if (fontUnderlineElem == null)
                {
                    return false;
                }
                fontUnderlineElem.InnerText = m_fontUnderline.ToString().ToLower();
                rootElem.AppendChild(fontUnderlineElem);

                XmlElement fontColorElem = xmldoc.CreateElement(TAG_FONT_COLOR);
                if (fontColorElem == null)
                {
                    return false;
                }
                // ToArgb gives a signed int, and X formatting prints its two's-complement bits, so
                // opaque red is written as 0xFFFF0000. X2 only sets a minimum of two digits, so
                // Color.Empty, whose ARGB value is 0, is written as 0x00.
                fontColorElem.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                rootElem.AppendChild(fontColorElem);

                XmlElement backColorElem = xmldoc.CreateElement(TAG_BACK_COLOR);
                if (backColorElem == null)
                {
                    return false;
                }
                backColorElem.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                rootElem.AppendChild(backColorElem);

                XmlElement foreColorElem = xmldoc.CreateElement(TAG_FORE_COLOR);
                if (foreColorElem == null)
                {
                    return false;
                }
                foreColorElem.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                rootElem.AppendChild(foreColorElem);

                XmlElement borderColorElem = xmldoc.CreateElement(TAG_BORDER_COLOR);
                if (borderColorElem == null)
                {
                    return false;
                }
                borderColorElem.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                rootElem.AppendChild(borderColorElem);

                XmlElement brushStyleElem = xmldoc.CreateElement(TAG_BRUSH_STYLE);
                if (brushStyleElem == null)
                {
                    return false;
                }
                brushStyleElem.InnerText = m_brushStyle;
                rootElem.AppendChild(brushStyleElem);

                XmlElement outputWiringStepElem = xmldoc.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (outputWiringStepElem == null)
                {
                    return false;
                }
                // Uses the current culture like FontSize, so LoadStyle reads it back under the
                // same culture.
                outputWiringStepElem.InnerText = m_outputWiringStep.ToString();
                rootElem.AppendChild(outputWiringStepElem);

                XmlElement inputWiringStepElem = xmldoc.CreateElement(TAG_INPUT_WIRING_STEP);
                if (inputWiringStepElem == null)
                {
                    return false;
                }
                inputWiringStepElem.InnerText = m_inputWiringStep.ToString();
                rootElem.AppendChild(inputWiringStepElem);

                // Elements that LoadStyle did not recognise were stored through AddUnknownStyle
                // and are written back here under their original tag names, so they survive a
                // load-and-save cycle. If a key is not a valid XML name, CreateElement throws and
                // the method returns false.
                foreach (var pair in GetUnknownStyleInfo())
                {
                    XmlElement elem = xmldoc.CreateElement(pair.Key);
                    if (elem == null)
                    {
                        return false;
                    }
                    elem.InnerText = pair.Value;
                    rootElem.AppendChild(elem);
                }

                // The root is attached after all its children, so it is the document's only child
                // node. That is the shape LoadStyle reads at ChildNodes[0].
                xmldoc.AppendChild(rootElem);
                xmldoc.Save(styleDirPath + "/Object.xml");
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overlays saved style values from StyleDirPath/Object.xml onto the fields. Only elements
        /// present in the file change anything. A missing file is not an error: the method returns
        /// true and leaves every field as it is.
        /// </summary>
        public override bool LoadStyle()
        {
            try
            {
                string styleFilePath = StyleDirPath + "/Object.xml";
                if (!File.Exists(styleFilePath))
                {
                    return true;
                }

                XmlDocument xmldoc = new XmlDocument();
                if (xmldoc == null)
                {
                    return false;
                }

                xmldoc.Load(styleFilePath);

                // Requires at least one child node; an empty document returns false here.
                if (xmldoc.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // The root is taken to be the first child node. A file that starts with an XML
                // declaration or a comment gives a non-element here, and the load returns false.
                XmlElement rootElem = xmldoc.ChildNodes[0] as XmlElement;
                if (rootElem == null)
                {
                    return false;
                }

                // Only direct children of the root are read, in document order. If a tag appears
                // twice, the later value wins. Text and comment nodes are skipped.
                foreach (XmlNode node in rootElem.ChildNodes)
                {
                    XmlElement styleElem = node as XmlElement;
                    if (styleElem == null)
                    {
                        continue;
                    }

                    if (styleElem.Name == TAG_FONT_NAME)
                    {
                        m_fontName = styleElem.InnerText;
                    }
                    else if (styleElem.Name == TAG_FONT_SIZE)
                    {
                        // No culture is passed, so the current culture is used, matching how
                        // SaveStyle wrote the value. A failed parse sets the field to 0.
                        float.TryParse(styleElem.InnerText, out m_fontSize);
                    }
                    else if (styleElem.Name == TAG_FONT_BOLD)
                    {
                        bool.TryParse(styleElem.InnerText, out m_fontBold);
                    }
                    else if (styleElem.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(styleElem.InnerText, out m_fontItalic);
                    }
                    else if (styleElem.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(styleElem.InnerText, out m_fontStrikeout);
                    }
                    else if (styleElem.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(styleElem.InnerText, out m_fontUnderline);
                    }
                    else if (styleElem.Name == TAG_FONT_COLOR)
                    {
                        // Hex is checked first: 0x is stripped and the rest is tried as
                        // hexadecimal. For example, 0xFF00FF00 passes, and Convert.ToInt32 on the
                        // original text then gives opaque green. Text that is not hex is passed to
                        // DesignerColor.SimpleStringParse, with Color.Black as its first argument.
                        Color color = Color.Black;
                        int val;
                        if (int.TryParse(styleElem.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out val))
                            m_fontColor = Color.FromArgb(Convert.ToInt32(styleElem.InnerText, 16));
                        else
                            m_fontColor = Common.DesignerColor.SimpleStringParse(color, styleElem.InnerText);
                    }
                    else if (styleElem.Name == TAG_BACK_COLOR)
                    {
                        // Follows the same hex-or-fallback rule as the font colour above.
                        Color color = Color.Black;
                        int val;
                        if (int.TryParse(styleElem.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out val))
                            m_backColor = Color.FromArgb(Convert.ToInt32(styleElem.InnerText, 16));
                        else
                            m_backColor = Common.DesignerColor.SimpleStringParse(color, styleElem.InnerText);
                    }
                    else if (styleElem.Name == TAG_FORE_COLOR)
                    {
                        // Follows the same hex-or-fallback rule as the font colour above.
                        Color color = Color.Black;
                        int val;
                        if (int.TryParse(styleElem.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out val))
                            m_foreColor = Color.FromArgb(Convert.ToInt32(styleElem.InnerText, 16));
                        else
                            m_foreColor = Common.DesignerColor.SimpleStringParse(color, styleElem.InnerText);
                    }
                    else if (styleElem.Name == TAG_BORDER_COLOR)
                    {
                        // Follows the same hex-or-fallback rule as the font colour above.
                        Color color = Color.Black;
                        int val;
                        if (int.TryParse(styleElem.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out val))
                            m_borderColor = Color.FromArgb(Convert.ToInt32(styleElem.InnerText, 16));
                        else
                            m_borderColor = Common.DesignerColor.SimpleStringParse(color, styleElem.InnerText);
                    }
                    else if (styleElem.Name == TAG_BRUSH_STYLE)
                    {
                        m_brushStyle = styleElem.InnerText;
                    }
                    else if (styleElem.Name == TAG_OUTPUT_WIRING_STEP)
                    {
                        // Parsed with the current culture, matching SaveStyle; a failed parse sets
                        // the field to 0.
                        float.TryParse(styleElem.InnerText, out m_outputWiringStep);
                    }
                    else if (styleElem.Name == TAG_INPUT_WIRING_STEP)
                    {
                        float.TryParse(styleElem.InnerText, out m_inputWiringStep);
                    }
                    else
                    {
                        // Every other element is kept through AddUnknownStyle so that SaveStyle
                        // can write it back unchanged. This includes Label, Width or Height, which
                        // have no branch here.
                        AddUnknownStyle(styleElem.Name, styleElem.InnerText);
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restores the style fields from the definition file at FilePath, parsing them the same
        /// way Build does, which discards values set by LoadStyle or by the setters. Label, Width,
        /// Height and the object types are left alone. The saved style file on disk is not changed
        /// here, so a later LoadStyle would apply it again unless SaveStyle first writes the reset
        /// values.
        /// </summary>
        public override bool ResetStyle()
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmldoc = new XmlDocument();
                if (xmldoc == null)
                {
                    return false;
                }

                xmldoc.Load(FilePath);

                // Finds the root the same way Build does: the first TAG_ROOT element anywhere in
                // the document.
                XmlNodeList rootNodeList = xmldoc.GetElementsByTagName(TAG_ROOT);
                if (rootNodeList.Count <= 0)
                {
                    return false;
                }

                XmlElement rootElem = rootNodeList[0] as XmlElement;
                if (rootElem == null)
                {
                    return false;
                }

                XmlElement fontNameElem = rootElem.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElem = rootElem.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElem = rootElem.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElem = rootElem.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElem = rootElem.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElem = rootElem.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElem = rootElem.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElem = rootElem.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElem = rootElem.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElem = rootElem.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElem = rootElem.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement outputWiringStepElem = rootElem.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
                XmlElement inputWiringStepElem = rootElem.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
                // Thirteen elements are required here: the sixteen that Build requires, minus
                // Label, Width and Height. If any one is missing, the method returns false with no
                // field changed.
                if (fontNameElem == null || fontSizeElem == null || fontBoldElem == null || fontItalicElem == null ||
                    fontStrikeoutElem == null || fontUnderlineElem == null || fontColorElem == null ||
                    backColorElem == null || foreColorElem == null || borderColorElem == null ||
                    brushStyleElem == null || outputWiringStepElem == null || inputWiringStepElem == null)
                {
                    return false;
                }

                m_fontName = fontNameElem.InnerText;
                // Uses the invariant culture, as Build does, because this reads the definition
                // file and not the style file.
                float.TryParse(fontSizeElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBoldElem.InnerText, out m_fontBold);
                bool.TryParse(fontItalicElem.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeoutElem.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderlineElem.InnerText, out m_fontUnderline);
                // Malformed colour text throws, and the catch turns that into false. By then the
                // font fields above have already been replaced.
                m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElem.InnerText, 16));
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElem.InnerText, 16));
                m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElem.InnerText, 16));
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElem.InnerText, 16));
                m_brushStyle = brushStyleElem.InnerText;
                float.TryParse(outputWiringStepElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStepElem.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }
    }
}
