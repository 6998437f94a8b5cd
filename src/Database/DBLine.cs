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
    // DBLine
    ///////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Line object with border color, border width and dash style
    /// </summary>
    internal class DBLine : DBObject
    {
        #region Tags

        ///////////////////////////////////////////////////////////////////

        // Xml Tag
        private const string TAG_BORDER_COLOR = "BorderColor";
        /// <summary>
        /// Together with BorderColor, these are the three tags Build requires in the definition
        /// file.
        /// </summary>
        private const string TAG_BORDER_WIDTH = "BorderWidth";
        private const string TAG_DASHES = "Dashes";

        #endregion

        #region Helper Members

        ///////////////////////////////////////////////////////////////////

        private Color m_borderColor = Color.Empty;
        private float m_borderWidth;
        private string m_dashes = string.Empty;


        #endregion

        #region Properties

        ///////////////////////////////////////////////////////////////////

        /// <summary>
        /// Color of the border for "objects"
        /// </summary>
        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; }
        }

        /// <summary>
        /// Border width in pixels for "objects"
        /// </summary>
        public float BorderWidth
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; }
        }

        public string Dashes
        {
            get { return m_dashes; }
            set { m_dashes = value; }
        }
        /// <summary>
        /// Return directory path contains style information
        /// </summary>
        public string StyleDirPath
        {
            // The new layout nests the style under "Object/" and this object's DatabaseKey.
            // SaveStyle always writes here.
            get { return Database.StyleDirPath + "/Object/" + DatabaseKey; }
        } // end StyleDirPath

        /// <summary>
        /// File object should be saved at
        /// </summary>
        public string LegacyStyleFilePath
        {
            // Older layout without the "Object/" level. It is only read, by LoadStyle, when no
            // file exists at the new path.
            get { return Database.StyleDirPath + "/" + DatabaseKey + "/Object.xml"; }
        }// end LegacyStyleFilePath

        #endregion

        #region Constructor

        ///////////////////////////////////////////////////////////////////

        public DBLine(string path, DesignerDatabase database)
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

                // base.Build runs first. A missing definition file fails the build even if the
                // base build succeeded.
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
                XmlElement root = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                    return false;

                // A missing tag gives null from the indexer, not an exception, and fails the build
                // below.
                XmlElement borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement borderWidth = root.GetElementsByTagName(TAG_BORDER_WIDTH)[0] as XmlElement;
                XmlElement dashes = root.GetElementsByTagName(TAG_DASHES)[0] as XmlElement;

                if (borderColor == null ||
                    borderWidth == null ||
                    dashes == null)
                {
                    return false;
                }

                // Hex with or without "0x". Eight digits map to a signed ARGB value, so
                // "0xFF0000FF" is opaque blue. Bad text throws and the catch returns false.
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                // Text that does not parse sets the width to 0 instead of keeping the previous
                // value.
                Single.TryParse(borderWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_borderWidth);
                // Stored as raw text. No parsing or checking of the pattern happens here.
                m_dashes = dashes.InnerText;
            }
            catch (Exception)
            {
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
            try
            {
                // set style file path
                string styleDirPath = StyleDirPath;

                // Creates the nested "Object/" folders under the style root when they are missing.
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

                // add border color information
                XmlElement borderColor = styleDocument.CreateElement(TAG_BORDER_COLOR);

                if (borderColor == null)
                    return false;

                // Signed ARGB as hex with at least two digits. Opaque white, -1, is written as
                // "0xFFFFFFFF", and Color.Empty as "0x00".
                borderColor.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                styleRoot.AppendChild(borderColor);

                // add border width information
                XmlElement borderWidth = styleDocument.CreateElement(TAG_BORDER_WIDTH);

                if (borderWidth == null)
                    return false;

                // Uses the current culture, the same culture LoadStyle parses with.
                borderWidth.InnerText = m_borderWidth.ToString();
                styleRoot.AppendChild(borderWidth);

                // add Dashes information
                XmlElement dashes = styleDocument.CreateElement(TAG_DASHES);
                if (dashes == null)
                    return false;

                dashes.InnerText = m_dashes;
                styleRoot.AppendChild(dashes);

                // Save the unknown style info.
                foreach (KeyValuePair<string, string> kvp in GetUnknownStyleInfo())
                {
                    // Unknown entries read by LoadStyle are written back as is. An invalid element
                    // name throws, and the save returns false.
                    XmlElement elm = styleDocument.CreateElement(kvp.Key);
                    if (elm == null)
                        return false;
                    elm.InnerText = kvp.Value;
                    styleRoot.AppendChild(elm);
                }

                styleDocument.AppendChild(styleRoot);

                // Always saves to the new path. After one save following a legacy load, the new
                // file exists and takes precedence. The legacy file is left in place.
                styleDocument.Save(styleDirPath + "/Object.xml");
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
                string styleFilePath = StyleDirPath + "/Object.xml";

                // The new path is checked first. The legacy file is read only when the new one is
                // absent.
                if (File.Exists(styleFilePath) == false)
                {
                    // Check legacy path, new style directory will be saved in response
                    styleFilePath = LegacyStyleFilePath;

                    // With neither file present, the values from Build stay in effect and this
                    // counts as success.
                    if (File.Exists(styleFilePath) == false)
                        return true;
                }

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
                        if (element.Name == TAG_BORDER_COLOR)
                        {

                            // S37k converts colors to editable. If this file has been edited to be editable, it will be in
                            // Web colors format instead of R, G, B format
                            Color black = Color.Black;
                            int dummy;
                            // Test parse with "0x" removed. The conversion below uses the original
                            // text, and Convert.ToInt32 with base 16 accepts the prefix.
                            if (int.TryParse(element.InnerText.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out dummy))
                                m_borderColor = Color.FromArgb(Convert.ToInt32(element.InnerText, 16));
                            else
                            {
                                // Text that is not hex goes to DesignerColor.SimpleStringParse
                                // with Color.Black as its first argument.
                                m_borderColor = DesignerColor.SimpleStringParse(black, element.InnerText);
                            }
                        }
                        else if (element.Name == TAG_BORDER_WIDTH)
                            Single.TryParse(element.InnerText, out m_borderWidth);
                        else if (element.Name == TAG_DASHES)
                            m_dashes = element.InnerText;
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
            // Rereads the definition file, replacing any loaded style. Stored unknown entries are
            // not cleared.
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

                XmlElement borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement borderWidth = root.GetElementsByTagName(TAG_BORDER_WIDTH)[0] as XmlElement;
                XmlElement dashes = root.GetElementsByTagName(TAG_DASHES)[0] as XmlElement;

                if (borderColor == null ||
                    borderWidth == null ||
                    dashes == null)
                {
                    return false;
                }

                // A bad hex value throws before width and dashes are reset, and false is returned
                // with only the earlier fields changed.
                m_borderColor = Color.FromArgb(Convert.ToInt32(borderColor.InnerText, 16));
                Single.TryParse(borderWidth.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_borderWidth);
                m_dashes = dashes.InnerText;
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
