/*
 * Reads a device interface definition from an XML file into display settings (label, font, colors,
 * brush style, size, wiring steps) and a list of device type entries, and lets a per-device style
 * file at StyleDirPath/Object.xml override and store the style part of those settings. Build must
 * run first: it fills every field from FilePath and collects DeviceTypeInfo entries, which
 * GetDeviceTypeInfo searches by name. LoadStyle then applies any saved Object.xml on top of those
 * values. SaveStyle writes the current style fields, plus any unrecognised elements kept through
 * the base class, and ResetStyle re-reads the style fields from the definition file. The four file
 * methods report failure by returning false and swallow exceptions, and in the load methods any
 * field assigned before a failure keeps its new value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Globalization;
using Designer.Common;

namespace Designer.Database
{
    /// <summary>
    /// Label, Width and Height are read only from the definition file by Build. LoadStyle and
    /// ResetStyle never change them, and SaveStyle does not write them, so only the font, color,
    /// brush and wiring step fields can be overridden per device.
    /// </summary>
    internal class DBDeviceInterface : DBObject
    {
        // Label
        public string Label
        {
            // Set only by Build from the Label element. There is no setter, and the style methods
            // neither read nor write it.
            get { return m_label; }
        }

        // FontName
        public string FontName
        {
            // Written to and read back from the style file. ResetStyle restores it from the
            // definition file.
            get { return m_fontName; }
            set { m_fontName = value; }
        }

        // FontSize
        #region FontSize
        private float m_fontSize = 0; // FontSize
        // FontSize getter
        public float FontSize
        {
            // Build parses this with the invariant culture, so "12.5" gives 12.5 there. Text that
            // fails to parse leaves 0 here, because TryParse writes 0 to its out argument on
            // failure.
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
        #endregion

        // FontBold
        #region FontBold
        private bool m_fontBold = false; // FontBold
        // FontBold getter
        public bool FontBold
        {
            // bool.TryParse accepts "true" or "false" in any letter case, so the lower-case text
            // SaveStyle writes reads back. Any other text yields false for this and the other
            // three font flags.
            get { return m_fontBold; }
            set { m_fontBold = value; }
        }
        #endregion

        // FontItalic
        #region FontItalic
        private bool m_fontItalic = false; // FontItalic
        // FontItalic getter
        public bool FontItalic
        {
            get { return m_fontItalic; }
            set { m_fontItalic = value; }
        }
        #endregion

        // FontStrikeout
        #region FontStrikeout
        private bool m_fontStrikeout = false; // FontStrikeout
        // FontStrikeout getter
        public bool FontStrikeout
        {
            get { return m_fontStrikeout; }
            set { m_fontStrikeout = value; }
        }
        #endregion

        // FontUnderline
        #region FontUnderline
        private bool m_fontUnderline = false; // FontUnderline
        // FontUnderline getter
        public bool FontUnderline
        {
            get { return m_fontUnderline; }
            set { m_fontUnderline = value; }
        }
        #endregion

        // FontColor
        #region FontColor
        private Color m_fontColor = Color.Empty; // FontColor
        // FontColor getter
        public Color FontColor
        {
            // Color.Empty until a load runs. After a load it is built from a 32-bit ARGB integer,
            // so the alpha byte is whatever the hex text gives: a six-digit value such as 0xFF0000
            // becomes red with alpha 0.
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }
        #endregion

        // BackColor
        #region BackColor
        private Color m_backColor = Color.Empty; // BackColor
        // BackColor getter
        public Color BackColor
        {
            // Stored in the files under the BackgroundColor tag, not BackColor.
            get { return m_backColor; }
            set { m_backColor = value; }
        }
        #endregion

        // ForeColor
        #region ForeColor
        private Color m_foreColor = Color.Empty; // ForeColor
        // ForeColor getter
        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; }
        }
        #endregion

        // BorderColor
        #region BorderColor
        private Color m_borderColor = Color.Empty; // BorderColor
        // BorderColor getter
        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; }
        }
        #endregion

        // BrushStyle
        #region BrushStyle
        private string m_brushStyle = string.Empty; // BrushStyle
        // BrushStyle getter
        public string BrushStyle
        {
            // Kept as raw text; nothing in this class checks or converts it.
            get { return m_brushStyle; }
            set { m_brushStyle = value; }
        }
        #endregion

        #region Width
        /// <summary>
        /// Only Build sets this from the file. ResetStyle leaves it as it is, and a Width or Height
        /// element in the style file falls through to the unknown-style branch of LoadStyle instead
        /// of being applied.
        /// </summary>
        private float m_width = 0; // Width
        // Width getter
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        #endregion

        #region Height
        private float m_height = 0; // Height
        // Height getter
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        #endregion

        #region OutputWiringStep
        /// <summary>
        /// Build and ResetStyle parse this with the invariant culture, while SaveStyle writes it
        /// and LoadStyle reads it with the current culture. The style file therefore reads back the
        /// same value when it is written and read under one culture.
        /// </summary>
        private float m_outputWiringStep = 0; // OutputWiringStep
        // OutputWiringStep getter
        public float OutputWiringStep
        {
            get { return m_outputWiringStep; }
            set { m_outputWiringStep = value; }
        }
        #endregion

        #region InputWiringStep
        private float m_inputWiringStep = 0; // InputWiringStep
        // InputWiringStep getter
        public float InputWiringStep
        {
            get { return m_inputWiringStep; }
            set { m_inputWiringStep = value; }
        }
        #endregion

        // DeviceTypeInfoList
        public List<DeviceTypeInfo> DeviceTypeInfoList
        {
            // Returns the live list, not a copy, so a caller that adds or removes items changes
            // what GetDeviceTypeInfo searches.
            get { return m_objectTypeInfoList; }
        }
        /// <summary>
        /// Linear search for the first entry whose Name equals objectTypeName under ordinal,
        /// case-sensitive string comparison. If two entries share a name, the earlier one in file
        /// order wins.
        /// </summary>
        public DeviceTypeInfo GetDeviceTypeInfo(string objectTypeName)
        {
            foreach (var objectTypeInfo in m_objectTypeInfoList)
            {
                if (objectTypeInfo.Name != objectTypeName)
                    continue;

                return objectTypeInfo;
            }

            // Also reached before Build has added any entries, or when the file had no DeviceTypes
            // element.
            return null;
        }

        // StyleDirPath
        public string StyleDirPath
        {
            // Joins the database style root, a fixed Object/Device segment and the database key
            // with each ':' turned into a folder separator. For a key "A:B" the result is
            // StyleRoot/Object/Device/A/B, where StyleRoot is Database.StyleDirPath.
            get { return Database.StyleDirPath + "/Object/Device/" + this.DatabaseKey.Replace(":", "/"); }
        }

        // Constructor
        public DBDeviceInterface(string path, DesignerDatabase database)
            : base(path, database)
        { }

        // Build
        public override bool Build()
        {
            // Any exception in the steps below, such as malformed XML or a color text that is not
            // hex, becomes a false result.
            try
            {
                // Build parent
                if (false == base.Build())
                    return false;

                // Check file exist
                if (false == File.Exists(this.FilePath))
                    return false;

                // Load XML
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                    return false;
                // Load parses the whole definition file, and a parse error throws into the catch
                // below.
                xmlDoc.Load(this.FilePath);

                // Objectinterface
                if (xmlDoc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;
                // GetElementsByTagName searches all descendants, so the first element with the
                // root tag anywhere in the document is used.
                XmlElement root = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                    return false;
                // Each lookup takes the first element with that tag at any depth under the root.
                // The XmlNodeList indexer gives null when nothing matches, and the check below
                // turns that into a false result. Later elements with the same tag are ignored.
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
                // All sixteen elements are required. If any is missing, no field has changed yet,
                // because the assignments start only after this check.
                if (null == label || null == fontName || null == fontSize || null == fontBold || null == fontItalic ||
                    null == fontStrikeout || null == fontUnderline || null == fontColor || null == backColor || null == foreColor ||
                    null == borderColor || null == brushStyle || null == width || null == height || 
                    null == outputWiringStep || null == inputWiringStep )
                    return false;
                m_label = label.InnerText;
                m_fontName = fontName.InnerText;
                // A failed number parse stores 0 rather than failing the build.
                float.TryParse(fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                // A failed bool parse stores false and does not stop the build either.
                bool.TryParse(fontBold.InnerText, out m_fontBold);
                bool.TryParse(fontItalic.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // Colors are the strict exception: Convert.ToInt32 with base 16 accepts an
                // optional 0x prefix, and eight digits wrap to a negative value. So "0xFF0000FF"
                // becomes -16776961, which FromArgb reads as opaque blue. Text that is not hex
                // throws, and the build returns false with the fields above already set.
                m_fontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor.InnerText, 16)); ;
                m_backColor = System.Drawing.Color.FromArgb(Convert.ToInt32(backColor.InnerText, 16));
                m_foreColor = System.Drawing.Color.FromArgb(Convert.ToInt32(foreColor.InnerText, 16));
                m_borderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                m_brushStyle = brushStyle.InnerText;
                float.TryParse(width.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(height.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

                // The DeviceTypes element is optional. Without it the build still succeeds with no
                // device type entries added.
                if (0 < root.GetElementsByTagName(TAG_DEVICE_TYPES).Count)
                {
                    var deviceTypesElm = root.GetElementsByTagName(TAG_DEVICE_TYPES)[0] as XmlElement;
                    if (null != deviceTypesElm)
                    {
                        // The first DeviceTypes element found at any depth is passed on. A failure
                        // there fails the build after all display fields have already been set.
                        if(false == LoadObjectTypes(deviceTypesElm))
                            return false;
                    }
                }
            }
            catch (Exception)
            {
                // The base build's state and any fields assigned before the exception are kept.
                return false;
            }

            // Return success
            return true;
        }

        // LoadObjectTypes
        protected virtual bool LoadObjectTypes(XmlElement elm)
        {
            // Virtual, so a subclass can read its own type entries. A null element counts as
            // failure.
            if (null == elm)
                return false;
            // Matches DeviceType elements at any depth under elm, in document order, so nested
            // ones are included.
            var objectTypeElms = elm.GetElementsByTagName(TAG_DEVICE_TYPE);
            foreach (XmlNode objectTypeNode in objectTypeElms)
            {
                var objectTypeElm = objectTypeNode as XmlElement;
                if (null == objectTypeElm)
                    return false;
                // Each entry reads itself from its element. Entries are appended to whatever the
                // list already holds, in file order.
                var objectTypeInfo = new DeviceTypeInfo(objectTypeElm);
                m_objectTypeInfoList.Add(objectTypeInfo);
            }
            // Returns true with nothing added when there are no DeviceType elements.
            return true;
        }

        // SaveStyle
        public override bool SaveStyle()
        {
            // Writes only the style fields to StyleDirPath/Object.xml, creating the folder if
            // needed and replacing any earlier file. Label, Width, Height and device types are not
            // written.
            try
            {
                // Get style directory path
                string styleDirPath = this.StyleDirPath;

                // Create style directory
                if (false == Directory.Exists(styleDirPath))
                    Directory.CreateDirectory(styleDirPath);

                // Create document
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                    return false;

                // Create & append root element
                XmlElement root = xmlDoc.CreateElement(TAG_ROOT);
                if (root == null)
                    return false;

                // Create & append font name element
                XmlElement fontName = xmlDoc.CreateElement(TAG_FONT_NAME);
                if (null == fontName)
                    return false;
                // Elements are appended in a fixed order, but LoadStyle matches children by name,
                // so the order does not matter when reading back.
                fontName.InnerText = this.m_fontName;
                root.AppendChild(fontName);

                // Create & append font size element
                XmlElement fontSize = xmlDoc.CreateElement(TAG_FONT_SIZE);
                if (null == fontSize)
                    return false;
                // Formatted with the current culture, which matches the current-culture parse in
                // LoadStyle. Under a culture with a comma decimal separator, 12.5 is written as
                // "12,5".
                fontSize.InnerText = this.m_fontSize.ToString();
                root.AppendChild(fontSize);

                // Create & append font bold element
                XmlElement fontBold = xmlDoc.CreateElement(TAG_FONT_BOLD);
                if (null == fontBold)
                    return false;
                // Lower-cased to "true" or "false".
                fontBold.InnerText = this.m_fontBold.ToString().ToLower();
                root.AppendChild(fontBold);

                // Create & append font italic element
                XmlElement fontItalic = xmlDoc.CreateElement(TAG_FONT_ITALIC);
                if (null == fontItalic)
                    return false;
                fontItalic.InnerText = this.m_fontItalic.ToString().ToLower();
                root.AppendChild(fontItalic);

                // Create & append font strikeout element
                XmlElement fontStrikeout = xmlDoc.CreateElement(TAG_FONT_STRIKEOUT);
                if (null == fontStrikeout)
                    return false;
                fontStrikeout.InnerText = this.m_fontStrikeout.ToString().ToLower();
                root.AppendChild(fontStrikeout);

                // Create & append font underline element
                XmlElement fontUnderline = xmlDoc.CreateElement(TAG_FONT_UNDERLINE);
                if (null == fontUnderline)
                    return false;
                fontUnderline.InnerText = this.m_fontUnderline.ToString().ToLower();
                root.AppendChild(fontUnderline);

                // Create & append font color element
                XmlElement fontColor = xmlDoc.CreateElement(TAG_FONT_COLOR);
                if (null == fontColor)
                    return false;
                // Written as 0x plus the ARGB integer in hex. X2 only sets a minimum of two
                // digits, so opaque red gives "0xFFFF0000", while Color.Empty, whose ARGB value is
                // 0, gives "0x00". Both read back through the hex branch of LoadStyle.
                fontColor.InnerText = "0x" + this.m_fontColor.ToArgb().ToString("X2");
                root.AppendChild(fontColor);

                // Create & append back color element
                XmlElement backColor = xmlDoc.CreateElement(TAG_BACK_COLOR);
                if (null == backColor)
                    return false;
                backColor.InnerText = "0x" + this.m_backColor.ToArgb().ToString("X2");
                root.AppendChild(backColor);

                // Create & append fore color element
                XmlElement foreColor = xmlDoc.CreateElement(TAG_FORE_COLOR);
                if (null == foreColor)
                    return false;
                foreColor.InnerText = "0x" + this.m_foreColor.ToArgb().ToString("X2");
                root.AppendChild(foreColor);

                // Create & append border color element
                XmlElement borderColor = xmlDoc.CreateElement(TAG_BORDER_COLOR);
                if (null == borderColor)
                    return false;
                borderColor.InnerText = "0x" + this.m_borderColor.ToArgb().ToString("X2");
                root.AppendChild(borderColor);

                // Create & append brushstyle element
                XmlElement brushStyle = xmlDoc.CreateElement(TAG_BRUSH_STYLE);
                if (null == brushStyle)
                    return false;
                // Saved as the same raw text it was loaded from.
                brushStyle.InnerText = this.m_brushStyle;
                root.AppendChild(brushStyle);

                // Create & append output wiring step element
                XmlElement outputWiringStep = xmlDoc.CreateElement(TAG_OUTPUT_WIRING_STEP);
                if (null == outputWiringStep)
                    return false;
                // Uses the current culture, like the font size above.
                outputWiringStep.InnerText = this.m_outputWiringStep.ToString();
                root.AppendChild(outputWiringStep);

                // Create & append input wiring step element
                XmlElement inputWiringStep = xmlDoc.CreateElement(TAG_INPUT_WIRING_STEP);
                if (null == inputWiringStep)
                    return false;
                inputWiringStep.InnerText = this.m_inputWiringStep.ToString();
                root.AppendChild(inputWiringStep);

                // Add unknown styles
                foreach (var kv in GetUnknownStyleInfo())
                {
                    // Re-emits each element that LoadStyle did not recognise, under its original
                    // name and text. Settings unknown to this class therefore survive a load and
                    // save cycle.
                    var newElm = xmlDoc.CreateElement(kv.Key);
                    if (null == newElm)
                        return false;
                    newElm.InnerText = kv.Value;
                    root.AppendChild(newElm);
                }

                // Append root to document
                xmlDoc.AppendChild(root);

                // Save xml
                xmlDoc.Save(styleDirPath + "/Object.xml");
            }
            catch (Exception)
            {
                // Folder creation and file write errors also end here with false.
                return false;
            }

            // Return success
            return true;
        }

        // LoadStyle
        public override bool LoadStyle()
        {
            try
            {
                string objectFilePath = this.StyleDirPath + "/Object.xml";
                // A missing style file is not an error: the values from Build stay in place and
                // true is returned.
                if (false == File.Exists(objectFilePath))
                    return true;

                // Load XML
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                    return false;
                xmlDoc.Load(objectFilePath);

                // Load XML
                if (xmlDoc.ChildNodes.Count <= 0)
                    return false;
                // Only the document's first node is taken as the root, so the style file must
                // start with its root element. A leading node that is not an XmlElement makes this
                // return false.
                XmlElement root = xmlDoc.ChildNodes[0] as XmlElement;
                if (root == null)
                    return false;
                // Walks only the direct children of the root and skips text and comment nodes.
                // When a tag appears twice, the later one wins.
                foreach (XmlNode subNode in root.ChildNodes)
                {
                    XmlElement subElement = subNode as XmlElement;
                    if (null == subElement)
                        continue;

                    // Tag names are compared exactly, including case. The number branches below
                    // parse with the current culture, and a failed parse stores 0.
                    if (subElement.Name == TAG_FONT_NAME)
                        m_fontName = subElement.InnerText;
                    else if (subElement.Name == TAG_FONT_SIZE)
                        float.TryParse(subElement.InnerText, out m_fontSize);
                    else if (subElement.Name == TAG_FONT_BOLD)
                        bool.TryParse(subElement.InnerText, out m_fontBold);
                    else if (subElement.Name == TAG_FONT_ITALIC)
                        bool.TryParse(subElement.InnerText, out m_fontItalic);
                    else if (subElement.Name == TAG_FONT_STRIKEOUT)
                        bool.TryParse(subElement.InnerText, out m_fontStrikeout);
                    else if (subElement.Name == TAG_FONT_UNDERLINE)
                        bool.TryParse(subElement.InnerText, out m_fontUnderline);
                    else if (subElement.Name == TAG_FONT_COLOR)
                    {
                        // Color.Black is the fallback passed to DesignerColor.SimpleStringParse
                        // along with text that is not hex.
                        Color defaultColor = Color.Black;
                        int tempInt = 0;
                        // The hex check removes every "0x" and tries a hex integer. On success the
                        // original text is converted with base 16, so "0xFF00FF00" gives opaque
                        // green. Text that fails the check goes to DesignerColor.SimpleStringParse
                        // instead.
                        if (int.TryParse(subElement.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out tempInt))
                            m_fontColor = Color.FromArgb(Convert.ToInt32(subElement.InnerText, 16));
                        else
                            m_fontColor = DesignerColor.SimpleStringParse(defaultColor, subElement.InnerText);
                    }
                    else if (subElement.Name == TAG_BACK_COLOR)
                    {
                        // Same hex-or-fallback rule as the font color, read from the
                        // BackgroundColor tag.
                        Color defaultColor = Color.Black;
                        int tempInt = 0;
                        if (int.TryParse(subElement.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out tempInt))
                            m_backColor = Color.FromArgb(Convert.ToInt32(subElement.InnerText, 16));
                        else
                            m_backColor = DesignerColor.SimpleStringParse(defaultColor, subElement.InnerText);
                    }
                    else if (subElement.Name == TAG_FORE_COLOR)
                    {
                        // Same rule, read from the ForegroundColor tag.
                        Color defaultColor = Color.Black;
                        int tempInt = 0;
                        if (int.TryParse(subElement.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out tempInt))
                            m_foreColor = Color.FromArgb(Convert.ToInt32(subElement.InnerText, 16));
                        else
                            m_foreColor = DesignerColor.SimpleStringParse(defaultColor, subElement.InnerText);
                    }
                    else if (subElement.Name == TAG_BORDER_COLOR)
                    {
                        // Same rule, read from the BorderColor tag.
                        Color defaultColor = Color.Black;
                        int tempInt = 0;
                        if (int.TryParse(subElement.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out tempInt))
                            m_borderColor = Color.FromArgb(Convert.ToInt32(subElement.InnerText, 16));
                        else
                            m_borderColor = DesignerColor.SimpleStringParse(defaultColor, subElement.InnerText);
                    }
                    else if (subElement.Name == TAG_BRUSH_STYLE)
                        m_brushStyle = subElement.InnerText;
                    else if (subElement.Name == TAG_OUTPUT_WIRING_STEP)
                        float.TryParse(subElement.InnerText, out m_outputWiringStep);
                    else if (subElement.Name == TAG_INPUT_WIRING_STEP)
                        float.TryParse(subElement.InnerText, out m_inputWiringStep);
                    else
                        AddUnknownStyle(subElement.Name, subElement.InnerText);
                }
            }
            catch (Exception)
            {
                // Read or parse errors end here with false, and fields set from earlier children
                // stay set.
                return false;
            }

            // Return success
            return true;
        }

        // ResetStyle
        public override bool ResetStyle()
        {
            // Restores the style fields from the definition file, undoing LoadStyle or property
            // changes. Label, Width, Height, the device type list and the kept unknown styles are
            // untouched, and the style file on disk is left as it is.
            try
            {
                // Check file exist
                if (false == File.Exists(this.FilePath))
                    return false;

                // Load XML
                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                    return false;
                // Reads FilePath, the same definition file Build used, not the style file.
                xmlDoc.Load(this.FilePath);

                // Objectinterface
                if (xmlDoc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                    return false;
                XmlElement root = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                    return false;
                // Same first-descendant lookup as Build, but over the thirteen style elements
                // only, so Label, Width and Height may be absent here.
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
                // No field changes unless all thirteen elements are present.
                if (null == fontName || null == fontSize || null == fontBold || null == fontItalic ||
                    null == fontStrikeout || null == fontUnderline || null == fontColor || null == backColor ||
                    null == foreColor || null == borderColor || null == brushStyle ||
                    null == outputWiringStep || null == inputWiringStep)
                    return false;
                m_fontName = fontName.InnerText;
                float.TryParse(fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(fontBold.InnerText, out m_fontBold);
                bool.TryParse(fontItalic.InnerText, out m_fontItalic);
                bool.TryParse(fontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(fontUnderline.InnerText, out m_fontUnderline);
                // A color text that is not hex throws here, after the font fields above have
                // already been reset, and the method returns false.
                m_fontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(fontColor.InnerText, 16)); ;
                m_backColor = System.Drawing.Color.FromArgb(Convert.ToInt32(backColor.InnerText, 16));
                m_foreColor = System.Drawing.Color.FromArgb(Convert.ToInt32(foreColor.InnerText, 16));
                m_borderColor = System.Drawing.Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                m_brushStyle = brushStyle.InnerText;
                float.TryParse(outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (Exception)
            {
                // Fields reset before the exception keep their restored values.
                return false;
            }

            // Return success
            return true;
        }

        #region XML Tag
        /// <summary>
        /// Element names used in the definition file. The style-field tags are also the names
        /// SaveStyle writes and LoadStyle matches in Object.xml.
        /// </summary>
        private const string TAG_LABEL = "Label";
        private const string TAG_FONT_NAME = "FontName";
        private const string TAG_FONT_SIZE = "FontSize";
        private const string TAG_FONT_BOLD = "FontBold";
        private const string TAG_FONT_ITALIC = "FontItalic";
        private const string TAG_FONT_STRIKEOUT = "FontStrikeout";
        private const string TAG_FONT_UNDERLINE = "FontUnderline";
        private const string TAG_FONT_COLOR = "FontColor";
        /// <summary>
        /// The file tag for BackColor is BackgroundColor, and for ForeColor it is ForegroundColor.
        /// </summary>
        private const string TAG_BACK_COLOR = "BackgroundColor";
        private const string TAG_FORE_COLOR = "ForegroundColor";
        private const string TAG_BORDER_COLOR = "BorderColor";
        private const string TAG_BRUSH_STYLE = "BrushStyle";
        private const string TAG_WIDTH = "Width";
        private const string TAG_HEIGHT = "Height";
        private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
        private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
        /// <summary>
        /// DeviceTypes is the optional container looked up in Build. Each DeviceType element inside
        /// it becomes one DeviceTypeInfo.
        /// </summary>
        private const string TAG_DEVICE_TYPES = "DeviceTypes";
        private const string TAG_DEVICE_TYPE = "DeviceType";
        #endregion

        #region Display Members
        /// <summary>
        /// Stays empty until Build gets past its required-element check.
        /// </summary>
        private string m_label = string.Empty;
        private string m_fontName = string.Empty;
        #endregion
        /// <summary>
        /// Filled only by LoadObjectTypes during Build, in file order, and searched by
        /// GetDeviceTypeInfo.
        /// </summary>
        private List<DeviceTypeInfo> m_objectTypeInfoList = new List<DeviceTypeInfo>();
    }
}
