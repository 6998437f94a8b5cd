/*
 * Holds the visual style of a link (font, colors, wire width and routing, orthogonal drawing,
 * block avoidance, label position) and moves it between memory and XML files. Build and ResetStyle
 * read every value from the object's definition file at FilePath, which must contain all fourteen
 * elements. LoadStyle then overlays whatever a per-object style file provides, or else a shared
 * legacy file. SaveStyle writes the current values, plus any unrecognized style entries, to the
 * per-object file. Because LoadStyle changes only the values its file names, the others keep
 * whatever Build, ResetStyle or a setter last set.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// A new style value needs a tag, a field and a property, plus handling in Build, ResetStyle,
    /// SaveStyle and LoadStyle. A tag that LoadStyle does not match is treated as unknown style
    /// data rather than filling the field.
    /// </summary>
    class DBLink : DBObject
    {
        #region Member Variables

        /// <summary>
        /// These element names are used in the definition file read by Build and ResetStyle, and in
        /// the style file written by SaveStyle and read by LoadStyle. Renaming one makes existing
        /// files stop matching, and Build then returns false because every one of these elements is
        /// required there.
        /// </summary>
        const string TAG_FONT_NAME       = "FontName";
        const string TAG_FONT_SIZE       = "FontSize";
        const string TAG_FONT_BOLD       = "FontBold";
        const string TAG_FONT_ITALIC     = "FontItalic";
        const string TAG_FONT_STRIKEOUT  = "FontStrikeout";
        const string TAG_FONT_UNDERLINE  = "FontUnderline";
        const string TAG_FONT_COLOR      = "FontColor";
        const string TAG_BACK_COLOR      = "BackgroundColor";
        const string TAG_WIRE_WIDTH      = "WireWidth";
        const string TAG_WIRE_ROUTING    = "WireRouting";
        const string TAG_ORTHOGONAL      = "Orthogonal";
        const string TAG_ORTHOGONAL_LINE_STYLE = "OrthogonalLineStyle";
        const string TAG_AUTO_BLOCK_AVOIDANCE = "AutoBlockAvoidance";
        const string TAG_LABEL_LOCATION = "LabelLocation";

        /// <summary>
        /// Until a file is read, fields hold empty strings, zero sizes and Color.Empty, except
        /// Orthogonal and AutoBlockAvoidance, which start as true. A failed bool.TryParse or
        /// float.TryParse overwrites its field with false or 0, so these starting values are not
        /// kept when a file holds unparseable text.
        /// </summary>
        string m_fontName = String.Empty;
        float m_fontSize = 0;
        bool m_fontBold = false;
        bool m_fontItalic = false;
        bool m_fontStrikeout = false;
        bool m_fontUnderline = false;
        System.Drawing.Color m_fontColor = System.Drawing.Color.Empty;
        System.Drawing.Color m_backColor = System.Drawing.Color.Empty;
        float m_wireWidth = 0.0f;
        string m_wireRouting = String.Empty;
        bool m_orthogonal = true;
        string m_orthogonalLineStyle = String.Empty;
        bool m_autoBlockAvoidance = true;
        string m_labelLocation = String.Empty;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Only passes path and database to DBObject; no file is read until Build is called.
        /// </summary>
        public DBLink(string path, DesignerDatabase database) : base(path, database)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads every style value from the definition file at FilePath, after the base build
        /// succeeds. The null check on all fourteen elements runs before any field is assigned, so
        /// a missing element returns false with no field changed. Any exception, such as an
        /// unreadable file or a color that is not hex, is caught and reported as false.
        /// </summary>
        public override bool Build()
        {
            try
            {
                // The base class builds first; when it fails, nothing here is read.
                if (base.Build() == false) return false;
                if (System.IO.File.Exists(FilePath) == false) return false;
                XmlDocument xml = new XmlDocument();
                if (xml == null) return false;
                xml.Load(FilePath);
                // GetElementsByTagName searches the whole document, so the root is the first
                // TAG_ROOT element at any depth, and each lookup below takes the first matching
                // descendant of the root. Indexing [0] on an empty XmlNodeList yields null rather
                // than throwing, and the null check after these lines relies on that.
                if (xml.GetElementsByTagName(TAG_ROOT).Count <= 0) return false;
                XmlElement elmRoot = xml.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (elmRoot == null) return false;
                XmlElement elmFontName = elmRoot.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement elmFontSize = elmRoot.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement elmFontBold = elmRoot.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement elmFontItalic = elmRoot.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement elmFontStrikeout = elmRoot.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement elmFontUnderline = elmRoot.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement elmFontColor = elmRoot.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement elmBackColor = elmRoot.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement elmWireWidth = elmRoot.GetElementsByTagName(TAG_WIRE_WIDTH)[0] as XmlElement;
                XmlElement elmWireRouting = elmRoot.GetElementsByTagName(TAG_WIRE_ROUTING)[0] as XmlElement;
                XmlElement elmOrthogonal = elmRoot.GetElementsByTagName(TAG_ORTHOGONAL)[0] as XmlElement;
                XmlElement elmOrthogonalLineStyle = elmRoot.GetElementsByTagName(TAG_ORTHOGONAL_LINE_STYLE)[0] as XmlElement;
                XmlElement elmAutoBlockAvoidance = elmRoot.GetElementsByTagName(TAG_AUTO_BLOCK_AVOIDANCE)[0] as XmlElement;
                XmlElement elmLabelLocation = elmRoot.GetElementsByTagName(TAG_LABEL_LOCATION)[0] as XmlElement;
                if (elmFontName == null ||
                    elmFontSize == null ||
                    elmFontBold == null ||
                    elmFontItalic == null ||
                    elmFontStrikeout == null ||
                    elmFontUnderline == null ||
                    elmFontColor == null ||
                    elmBackColor == null ||
                    elmWireWidth == null ||
                    elmWireRouting == null ||
                    elmOrthogonal == null ||
                    elmOrthogonalLineStyle == null ||
                    elmAutoBlockAvoidance == null ||
                    elmLabelLocation == null)
                {
                    return false;
                }
                // Assignments run in order. A color that fails to convert stops the method after
                // the font name, size and flags were already replaced, and false is returned with
                // those partly updated values in place.
                m_fontName = elmFontName.InnerText;
                // Parsed with the invariant culture, so the file must use a dot as the decimal
                // separator: "9.5" gives 9.5 on any machine. A failed parse sets the size to 0.
                float.TryParse(elmFontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(elmFontBold.InnerText, out m_fontBold);
                bool.TryParse(elmFontItalic.InnerText, out m_fontItalic);
                bool.TryParse(elmFontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(elmFontUnderline.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads the text as
                // a 32-bit ARGB value: "0xFF000000" gives -16777216, which is opaque black. Text
                // that is not hex throws, and the catch turns that into false.
                m_fontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(elmFontColor.InnerText, 16));
                m_backColor = System.Drawing.Color.FromArgb(Convert.ToInt32(elmBackColor.InnerText, 16));
                float.TryParse(elmWireWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_wireWidth);
                m_wireRouting = elmWireRouting.InnerText;
                bool.TryParse(elmOrthogonal.InnerText, out m_orthogonal);
                m_orthogonalLineStyle = elmOrthogonalLineStyle.InnerText;
                bool.TryParse(elmAutoBlockAvoidance.InnerText, out m_autoBlockAvoidance);
                m_labelLocation = elmLabelLocation.InnerText;
            }
            catch (Exception)
            {
                return false;
            }    
            return true;
        }
        
        /// <summary>
        /// Writes the fourteen known values in a fixed order, then the unknown style entries, into
        /// Object.xml under StyleDirPath, creating the folder first if needed. Only the per-object
        /// path is written; LegacyStyleFilePath is never updated here. The file is written only by
        /// the final Save call, so an exception while building elements returns false and leaves
        /// any existing file as it was.
        /// </summary>
        public override bool SaveStyle()
        {
            try
            {
                string dirPath = StyleDirPath;
                // CreateDirectory also creates missing parent folders, so the Object and key
                // levels under the database's style folder need not exist yet.
                if (System.IO.Directory.Exists(dirPath) == false) System.IO.Directory.CreateDirectory(dirPath);
                XmlDocument xml = new XmlDocument();
                if (xml == null) return false;
                XmlElement elmRoot = xml.CreateElement(TAG_ROOT);
                if (elmRoot == null) return false;

                XmlElement elmFontName = xml.CreateElement(TAG_FONT_NAME);
                if (elmFontName == null) return false;
                elmFontName.InnerText = m_fontName;
                elmRoot.AppendChild(elmFontName);

                XmlElement elmFontSize = xml.CreateElement(TAG_FONT_SIZE);
                if (elmFontSize == null) return false;
                // Written with the current culture's number format, the same culture LoadStyle
                // parses with, whereas Build and ResetStyle parse with the invariant culture.
                elmFontSize.InnerText = m_fontSize.ToString();
                elmRoot.AppendChild(elmFontSize);

                XmlElement elmFontBold = xml.CreateElement(TAG_FONT_BOLD);
                if (elmFontBold == null) return false;
                // Booleans are written lower-case as "true" or "false"; bool.TryParse ignores case
                // on load, so this only fixes the written form.
                elmFontBold.InnerText = m_fontBold.ToString().ToLower();
                elmRoot.AppendChild(elmFontBold);

                XmlElement elmFontItalic = xml.CreateElement(TAG_FONT_ITALIC);
                if (elmFontItalic == null) return false;
                elmFontItalic.InnerText = m_fontItalic.ToString().ToLower();
                elmRoot.AppendChild(elmFontItalic);

                XmlElement elmFontStrikeout = xml.CreateElement(TAG_FONT_STRIKEOUT);
                if (elmFontStrikeout == null) return false;
                elmFontStrikeout.InnerText = m_fontStrikeout.ToString().ToLower();
                elmRoot.AppendChild(elmFontStrikeout);

                XmlElement elmFontUnderline = xml.CreateElement(TAG_FONT_UNDERLINE);
                if (elmFontUnderline == null) return false;
                elmFontUnderline.InnerText = m_fontUnderline.ToString().ToLower();
                elmRoot.AppendChild(elmFontUnderline);

                XmlElement elmFontColor = xml.CreateElement(TAG_FONT_COLOR);
                if (elmFontColor == null) return false;
                // ToArgb gives a signed int, and X2 prints it as at least two hex digits, with
                // negative values in two's complement. Opaque black becomes "0xFF000000", and
                // Color.Empty, whose ARGB is 0, becomes "0x00". LoadStyle's hex branch reads both
                // forms back.
                elmFontColor.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                elmRoot.AppendChild(elmFontColor);

                XmlElement elmBackColor = xml.CreateElement(TAG_BACK_COLOR);
                if (elmBackColor == null) return false;
                elmBackColor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                elmRoot.AppendChild(elmBackColor);

                XmlElement elmWireWidth = xml.CreateElement(TAG_WIRE_WIDTH);
                if (elmWireWidth == null) return false;
                elmWireWidth.InnerText = m_wireWidth.ToString();
                elmRoot.AppendChild(elmWireWidth);

                XmlElement elmWireRouting = xml.CreateElement(TAG_WIRE_ROUTING);
                if (elmWireRouting == null) return false;
                elmWireRouting.InnerText = m_wireRouting;
                elmRoot.AppendChild(elmWireRouting);

                XmlElement elmOrthogonal = xml.CreateElement(TAG_ORTHOGONAL);
                if (elmOrthogonal == null) return false;
                elmOrthogonal.InnerText = m_orthogonal.ToString().ToLower();
                elmRoot.AppendChild(elmOrthogonal);

                XmlElement elmOrthogonalLineStyle = xml.CreateElement(TAG_ORTHOGONAL_LINE_STYLE);
                if (elmOrthogonalLineStyle == null) return false;
                elmOrthogonalLineStyle.InnerText = m_orthogonalLineStyle;
                elmRoot.AppendChild(elmOrthogonalLineStyle);

                XmlElement elmAutoBlockAvoidance = xml.CreateElement(TAG_AUTO_BLOCK_AVOIDANCE);
                if (elmAutoBlockAvoidance == null) return false;
                elmAutoBlockAvoidance.InnerText = m_autoBlockAvoidance.ToString().ToLower();
                elmRoot.AppendChild(elmAutoBlockAvoidance);

                XmlElement elmLabelLocation = xml.CreateElement(TAG_LABEL_LOCATION);
                if (elmLabelLocation == null) return false;
                elmLabelLocation.InnerText = m_labelLocation;
                elmRoot.AppendChild(elmLabelLocation);

                // Each entry from GetUnknownStyleInfo is written after the known elements, as an
                // element named by its key with its value as text. CreateElement throws if a key
                // is not a valid XML name, and the save then returns false.
                foreach (var pair in this.GetUnknownStyleInfo())
                {
                    XmlElement elmUnknown = xml.CreateElement(pair.Key);
                    if (elmUnknown == null) return false;
                    elmUnknown.InnerText = pair.Value;
                    elmRoot.AppendChild(elmUnknown);
                }

                // The root is attached only after all children are added, and then saved as
                // Object.xml inside StyleDirPath, overwriting any file already there.
                xml.AppendChild(elmRoot);
                xml.Save(dirPath + "/Object.xml");
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overlays style values from a file onto the current fields; elements the file lacks leave
        /// their fields as they were. Returns true without reading anything when neither file
        /// exists. Returns false on any exception, or when the document's first child is not an
        /// element.
        /// </summary>
        public override bool LoadStyle()
        {
            try
            {
                // 優先的にObject.xmlを探し、見つからなかった場合にLegacyな位置を探す
                string path = StyleDirPath + "/Object.xml";
                if (System.IO.File.Exists(path)==false)
                {
                    path = LegacyStyleFilePath;
                    if (System.IO.File.Exists(path) == false)
                    {
                        return true;    // スタイルファイルが無いのは問題なしとする
                    }
                }
                XmlDocument xml = new XmlDocument();
                if (xml == null) return false;
                xml.Load(path);
                // The root is taken as the document's first child node, not by tag name, so the
                // file must begin directly with its root element. A leading XML declaration or
                // comment makes this return false. Any root name is accepted.
                if (xml.ChildNodes.Count <= 0) return false;
                XmlElement elmRoot = xml.ChildNodes[0] as XmlElement;
                if (elmRoot == null) return false;
                foreach (var node in elmRoot.ChildNodes)
                {
                    // Only element children are handled; text, comments and other node kinds are
                    // skipped.
                    XmlElement element = node as XmlElement;
                    if (element == null) continue;
                    if (element.Name == TAG_FONT_NAME)
                    {
                        m_fontName = element.InnerText;
                    }
                    else if (element.Name == TAG_FONT_SIZE)
                    {
                        // A failed parse sets the size to 0.
                        float.TryParse(element.InnerText, out m_fontSize);
                    }
                    else if (element.Name == TAG_FONT_BOLD)
                    {
                        bool.TryParse(element.InnerText, out m_fontBold);
                    }
                    else if (element.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(element.InnerText, out m_fontItalic);
                    }
                    else if (element.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(element.InnerText, out m_fontStrikeout);
                    }
                    else if (element.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(element.InnerText, out m_fontUnderline);
                    }
                    else if (element.Name == TAG_FONT_COLOR)
                    {
                        // Two color formats are accepted. If the text with "0x" removed parses as
                        // hex, it is read as an ARGB integer: "0xFF0000FF" gives opaque blue.
                        // Otherwise the text and a Black default go to
                        // DesignerColor.SimpleStringParse. Hex without the prefix, such as
                        // "FF0000", also takes the first branch and gives ARGB 0x00FF0000, whose
                        // alpha is 0.
                        System.Drawing.Color defaultVal = System.Drawing.Color.Black;
                        int dummy;
                        if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy)) // sp11 以降でカラーの指定フォーマットを変更
                        {
                            m_fontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                        }
                        else
                        {
                            m_fontColor = Designer.Common.DesignerColor.SimpleStringParse(defaultVal, element.InnerText);
                        }
                    }
                    else if(element.Name == TAG_BACK_COLOR)
                    {
                        // Uses the same two-format reading as the font color, with the same Black
                        // default for the fallback parser.
                        System.Drawing.Color defaultVal = System.Drawing.Color.Black;
                        int dummy;
                        if (int.TryParse(element.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy)) // sp11 以降でカラーの指定フォーマットを変更
                        {
                            m_backColor = System.Drawing.Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                        }
                        else
                        {
                            m_backColor = Designer.Common.DesignerColor.SimpleStringParse(defaultVal, element.InnerText);
                        }
                    }
                    else if (element.Name == TAG_WIRE_WIDTH)
                    {
                        float.TryParse(element.InnerText, out m_wireWidth);
                    }
                    else if (element.Name == TAG_WIRE_ROUTING)
                    {
                        m_wireRouting = element.InnerText;
                    }
                    else if (element.Name == TAG_ORTHOGONAL)
                    {
                        // A value that does not parse as a boolean sets the flag to false,
                        // replacing its default of true.
                        bool.TryParse(element.InnerText, out m_orthogonal);
                    }
                    else if (element.Name == TAG_ORTHOGONAL_LINE_STYLE)
                    {
                        m_orthogonalLineStyle = element.InnerText;
                    }
                    else if (element.Name == TAG_AUTO_BLOCK_AVOIDANCE)
                    {
                        bool.TryParse(element.InnerText, out m_autoBlockAvoidance);
                    }
                    else if (element.Name == TAG_LABEL_LOCATION)
                    {
                        m_labelLocation = element.InnerText;
                    }
                    else
                    {
                        // Any element name not matched above is handed to AddUnknownStyle with its
                        // text instead of being dropped; extra elements in a legacy file are
                        // handled the same way.
                        AddUnknownStyle(element.Name, element.InnerText);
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
        /// Rereads all fourteen values from the definition file at FilePath, replacing what
        /// LoadStyle or the setters applied. It follows the same steps and requirements as Build
        /// but skips base.Build, and this method leaves the unknown style entries alone. A missing
        /// element returns false before any field changes; a bad color returns false after earlier
        /// fields were already replaced.
        /// </summary>
        public override bool ResetStyle()
        {
            try
            {
                if (System.IO.File.Exists(FilePath) == false) return false;
                XmlDocument xml = new XmlDocument();
                if (xml == null) return false;
                xml.Load(FilePath);
                if (xml.GetElementsByTagName(TAG_ROOT).Count <= 0) return false;
                XmlElement elmRoot = xml.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (elmRoot == null) return false;
                XmlElement elmFontName = elmRoot.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement elmFontSize = elmRoot.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement elmFontBold = elmRoot.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement elmFontItalic = elmRoot.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement elmFontStrikeout = elmRoot.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement elmFontUnderline = elmRoot.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement elmFontColor = elmRoot.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement elmBackColor = elmRoot.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement elmWireWidth = elmRoot.GetElementsByTagName(TAG_WIRE_WIDTH)[0] as XmlElement;
                XmlElement elmWireRouting = elmRoot.GetElementsByTagName(TAG_WIRE_ROUTING)[0] as XmlElement;
                XmlElement elmOrthogonal = elmRoot.GetElementsByTagName(TAG_ORTHOGONAL)[0] as XmlElement;
                XmlElement elmOrthogonalLineStyle = elmRoot.GetElementsByTagName(TAG_ORTHOGONAL_LINE_STYLE)[0] as XmlElement;
                XmlElement elmAutoBlockAvoidance = elmRoot.GetElementsByTagName(TAG_AUTO_BLOCK_AVOIDANCE)[0] as XmlElement;
                XmlElement elmLabelLocation = elmRoot.GetElementsByTagName(TAG_LABEL_LOCATION)[0] as XmlElement;
                if (elmFontName == null ||
                    elmFontSize == null ||
                    elmFontBold == null ||
                    elmFontItalic == null ||
                    elmFontStrikeout == null ||
                    elmFontUnderline == null ||
                    elmFontColor == null ||
                    elmBackColor == null ||
                    elmWireWidth == null ||
                    elmWireRouting == null ||
                    elmOrthogonal == null ||
                    elmOrthogonalLineStyle == null ||
                    elmAutoBlockAvoidance == null||
                    elmLabelLocation == null)
                {
                    return false;
                }
                m_fontName = elmFontName.InnerText;
                float.TryParse(elmFontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(elmFontBold.InnerText, out m_fontBold);
                bool.TryParse(elmFontItalic.InnerText, out m_fontItalic);
                bool.TryParse(elmFontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(elmFontUnderline.InnerText, out m_fontUnderline);
                m_fontColor = System.Drawing.Color.FromArgb(Convert.ToInt32(elmFontColor.InnerText, 16));
                m_backColor = System.Drawing.Color.FromArgb(Convert.ToInt32(elmBackColor.InnerText, 16));
                float.TryParse(elmWireWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_wireWidth);
                m_wireRouting = elmWireRouting.InnerText;
                bool.TryParse(elmOrthogonal.InnerText, out m_orthogonal);
                m_orthogonalLineStyle = elmOrthogonalLineStyle.InnerText;
                bool.TryParse(elmAutoBlockAvoidance.InnerText, out m_autoBlockAvoidance);
                m_labelLocation = elmLabelLocation.InnerText;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is the per-object style folder. With a database StyleDirPath of "S" and a
        /// DatabaseKey of "K", it is "S/Object/K", and SaveStyle writes "S/Object/K/Object.xml".
        /// Parts are joined with forward slashes.
        /// </summary>
        public string StyleDirPath
        {
            get {
                return Database.StyleDirPath + "/Object/" + DatabaseKey;
            }
        }

        /// <summary>
        /// One fixed file shared by every link in the database. LoadStyle uses it only when the
        /// per-object file does not exist, and this class never writes it.
        /// </summary>
        public string LegacyStyleFilePath
        {
            get {
                return Database.StyleDirPath + "/SignalLink/Object.xml";
            }
        }

        #region Accessor

        /// <summary>
        /// The setters only change memory. Nothing reaches disk until SaveStyle, and Build or
        /// ResetStyle overwrite whatever was set.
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

        /// <summary>
        /// Colors are saved as full ARGB hex, so the alpha channel set here is kept in the file.
        /// </summary>
        public System.Drawing.Color FontColor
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

        public System.Drawing.Color BackColor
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

        public float WireWidth
        {
            get { return m_wireWidth; }
            set { m_wireWidth = value; }
        }

        public string WireRouting
        {
            get { return m_wireRouting; }
            set { m_wireRouting = value; }
        }

        public bool Orthogonal
        {
            get
            {
                return m_orthogonal;
            }
            set
            {
                m_orthogonal = value;
            }
        }

        public string OrthogonalLineStyle
        {
            get
            {
                return m_orthogonalLineStyle;
            }
            set
            {
                m_orthogonalLineStyle = value;
            }
        }

        public bool AutoBlockAvoidance
        {
            get
            {
                return m_autoBlockAvoidance;
            }
            set
            {
                m_autoBlockAvoidance = value;
            }
        }

        public string LabelLocation
        {
            get
            {
                return m_labelLocation;
            }
            set
            {
                m_labelLocation = value;
            }
        }
        #endregion

        #endregion
    }
}
