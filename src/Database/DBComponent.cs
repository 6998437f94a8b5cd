/*
 * Loads one component's description from an XML file into read-only properties. After the base
 * class's own Build succeeds, Build reads the root element's required label, font, colour, brush
 * and size elements. It then passes each RightPorts and LeftPorts element to the base port
 * loaders, and finally reads the optional Editor and Memories sections through LoadEditor and
 * LoadMemory. Each step reports failure by returning false instead of throwing, and any exception
 * inside is caught and turned into false. The channel name and channel index from the base class
 * are substituted into the label, the editor ID and the memory names and addresses, so one file
 * can describe several channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// Holds one component definition; its fields are written only by Build and the loaders below,
    /// and the properties expose them without setters.
    /// </summary>
    class DBComponent : DBNode
    {
        #region Const

        /// <summary>
        /// Element names searched under the root; GetElementsByTagName matches them at any depth,
        /// not only as direct children.
        /// </summary>
        private const string TAG_LABEL           = "Label";
        private const string TAG_FONT_NAME       = "FontName";
        private const string TAG_FONT_SIZE       = "FontSize";
        private const string TAG_FONT_BOLD       = "FontBold";
        private const string TAG_FONT_ITALIC     = "FontItalic";
        private const string TAG_FONT_STRIKEOUT  = "FontStrikeout";
        private const string TAG_FONT_UNDERLINE  = "FontUnderline";
        private const string TAG_FONT_COLOR      = "FontColor";
        private const string TAG_BACK_COLOR      = "BackgroundColor";
        private const string TAG_FORE_COLOR      = "ForegroundColor";
        private const string TAG_BORDER_COLOR    = "BorderColor";
        private const string TAG_BRUSH_STYLE     = "BrushStyle";
        private const string TAG_WIDTH           = "Width";
        private const string TAG_HEIGHT          = "Height";
        private const string TAG_EDITOR          = "Editor";
        private const string TAG_EDITOR_PATH     = "EditorPath";
        private const string TAG_EDITOR_ID       = "EditorID";
        private const string TAG_EDITOR_TYPE     = "EditorType";
        private const string TAG_EDITOR_OPEN_MSG = "OpenMessage";
        private const string TAG_MEMORIES        = "Memories";
        private const string TAG_MEMORY          = "Memory";
        private const string TAG_MEMORY_NAME     = "Name";
        private const string TAG_MEMORY_TYPE     = "Type";
        private const string TAG_MEMORY_ADDRESS  = "Address";
        private const string TAG_MEMORY_USE      = "Uses";
        /// <summary>
        /// Attributes on a Memory element: x and y give repeat counts, and the _start attributes
        /// shift where each index range begins.
        /// </summary>
        private const string ATTR_KEY_MEMORY_X   = "x";
        private const string ATTR_KEY_MEMORY_X_START = "x_start";
        private const string ATTR_KEY_MEMORY_Y   = "y";
        private const string ATTR_KEY_MEMORY_Y_START = "y_start";
        /// <summary>
        /// Placeholders replaced in memory names and addresses with the current x and y loop
        /// indices.
        /// </summary>
        private const string REPLACE_MEMORY_X_INDEX = "{x_index}";
        private const string REPLACE_MEMORY_Y_INDEX = "{y_index}";

        #endregion

        #region Field

        /// <summary>
        /// Defaults hold until Build assigns them; if Build fails partway, the fields already read
        /// keep their new values.
        /// </summary>
        string     m_label          = string.Empty;
        string     m_fontName       = string.Empty;
        int        m_fontSize       = 0;
        bool       m_fontBold       = false;
        bool       m_fontItalic     = false;
        bool       m_fontStrikeout  = false;
        bool       m_fontUnderline  = false;
        /// <summary>
        /// Stays Color.Empty until Build parses the hexadecimal colour elements.
        /// </summary>
        Color      m_fontColor      = Color.Empty;
        Color      m_backColor      = Color.Empty;
        Color      m_foreColor      = Color.Empty;
        Color      m_borderColor    = Color.Empty;
        string     m_brushStyle     = string.Empty;
        int        m_width          = 0;
        int        m_height         = 0;
        /// <summary>
        /// Stays null when the file has no Editor element.
        /// </summary>
        EditorInfo m_editorInfo     = null;

        /// <summary>
        /// Filled by LoadMemory; entries are only appended and never cleared here, so each call
        /// adds to what is already in the list.
        /// </summary>
        List<MemoryInfo> m_memories = new List<MemoryInfo>();

        #endregion
        
        #region Property

        public string Label
        {
            get { return m_label; }
        }

        public string FontName
        {
            get { return m_fontName; }
        }

        public int FontSize
        {
            get { return m_fontSize; }
        }

        public bool FontBold
        {
            get { return m_fontBold; }
        }

        public bool FontItalic
        {
            get { return m_fontItalic; }
        }

        public bool FontStrikeout
        {
            get { return m_fontStrikeout; }
        }

        public bool FontUnderline
        {
            get { return m_fontUnderline; }
        }

        public Color FontColor
        {
            get { return m_fontColor; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
        }

        public string BrushStyle
        {
            get { return m_brushStyle; }
        }

        public int Width
        {
            get { return m_width; }
        }

        public int Height
        {
            get { return m_height; }
        }

        public EditorInfo Editor
        {
            get { return m_editorInfo; }
        }

        /// <summary>
        /// Returns the list itself, so changes made by callers are seen by this component.
        /// </summary>
        public List<MemoryInfo> Memories
        {
            get { return m_memories; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// All arguments go to the base constructor; the channel index and name given here are what
        /// Build later substitutes into names and addresses.
        /// </summary>
        public DBComponent(string path, DesignerDatabase database, int chIndex = 0, string chName = "") : base(path, database, chIndex, chName)
        {
        }

        #endregion

        #region Method

        /// <summary>
        /// Returns true only when the base build, the file read and every loader succeed.
        /// </summary>
        public override bool Build()
        {
            try
            {
                // The base class's Build runs first; a false result there stops the load before
                // the file is touched.
                if (!base.Build())
                {
                    return false;
                }

                // A missing file returns false directly instead of letting XmlDocument.Load throw.
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                XmlDocument xmlDoc = new XmlDocument();
                if (xmlDoc == null)
                {
                    return false;
                }
                // Malformed XML throws here and is turned into false by the catch below.
                xmlDoc.Load(FilePath);

                // The first root-tag element anywhere in the document is used; with none, the load
                // fails.
                if (xmlDoc.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }

                XmlElement root = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // XmlNodeList's indexer yields null when the list is empty, so a missing element
                // gives null here rather than an exception, and the check below then fails the
                // load.
                XmlElement labelElm          = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
                XmlElement fontNameElm       = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
                XmlElement fontSizeElm       = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
                XmlElement fontBoldElm       = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
                XmlElement fontItalicElm     = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
                XmlElement fontStrikeoutElm  = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
                XmlElement fontUnderlineElm  = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
                XmlElement fontColorElm      = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
                XmlElement backColorElm      = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                XmlElement foreColorElm      = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
                XmlElement borderColorElm    = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
                XmlElement brushStyleElm     = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
                XmlElement widthElm          = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
                XmlElement heightElm         = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
                if (labelElm      == null || fontNameElm     == null ||fontSizeElm      == null || 
                    fontBoldElm   == null || fontItalicElm   == null || fontStrikeoutElm == null || 
                    fontUnderlineElm  == null || fontColorElm == null || backColorElm  == null || 
                    foreColorElm  == null || borderColorElm  == null || brushStyleElm  == null || 
                    widthElm      == null || heightElm       == null)
                {
                    return false;
                }

                // The channel-name placeholder in the label is swapped for this component's
                // channel name.
                m_label         = labelElm.InnerText.Replace(REPLACE_CH_NAME, ChannelName);
                m_fontName      = fontNameElm.InnerText;
                // TryParse results are not checked: an unparsable size, flag, width or height is
                // stored as 0 or false rather than failing the load.
                int.TryParse(   fontSizeElm.InnerText,      out m_fontSize);
                bool.TryParse(  fontBoldElm.InnerText,      out m_fontBold);
                bool.TryParse(  fontItalicElm.InnerText,    out m_fontItalic);
                bool.TryParse(  fontStrikeoutElm.InnerText, out m_fontStrikeout);
                bool.TryParse(  fontUnderlineElm.InnerText, out m_fontUnderline);
                // Colours are hexadecimal ARGB: "FFFF0000" becomes opaque red, since
                // Convert.ToInt32 with base 16 reads all eight digits with the top bit as sign and
                // FromArgb takes that int as is. A six-digit value such as "FF0000" leaves alpha
                // at 0, giving a fully transparent colour; non-hex text throws and the load fails.
                m_fontColor     = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText,16));
                m_backColor     = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText,16));
                m_foreColor     = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText,16));
                m_borderColor   = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText,16));
                m_brushStyle    = brushStyleElm.InnerText;
                int.TryParse(   widthElm.InnerText,  out m_width);
                int.TryParse(   heightElm.InnerText, out m_height);

                #region 左右ポートの読み込み

                // Every RightPorts element at any depth is passed to the base loader in document
                // order; the first one that fails aborts Build.
                foreach (XmlNode node in root.GetElementsByTagName(TAG_RIGHT_PORTS))
                {
                    XmlElement portsElm = node as XmlElement;
                    if (portsElm != null)
                    {
                        if (!LoadRightPorts(portsElm))
                        {
                            return false;
                        }
                    }
                }

                // Left ports are read after right ports, with the same stop-on-first-failure rule.
                foreach (XmlNode node in root.GetElementsByTagName(TAG_LEFT_PORTS))
                {
                    XmlElement portsElm = node as XmlElement;
                    if (portsElm != null)
                    {
                        if (!LoadLeftPorts(portsElm))
                        {
                            return false;
                        }
                    }
                }

                #endregion

                // The Editor section is optional; only the first Editor element is used.
                if (0 < root.GetElementsByTagName(TAG_EDITOR).Count)
                {
                    XmlElement editorElm = root.GetElementsByTagName(TAG_EDITOR)[0] as XmlElement;
                    if (editorElm != null)
                    {
                        if (!LoadEditor(editorElm))
                        {
                            return false;
                        }
                    }
                }

                // Memories is optional too; only its first occurrence is read, and LoadMemory
                // appends what it finds to m_memories.
                if (0 < root.GetElementsByTagName(TAG_MEMORIES).Count)
                {
                    XmlElement memoriesElm = root.GetElementsByTagName(TAG_MEMORIES)[0] as XmlElement;
                    if (memoriesElm != null)
                    {
                        if (!LoadMemory(memoriesElm))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, from file access, XML parsing or hex conversion, ends here as
                // false; fields assigned before the exception keep their values.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds m_editorInfo from the optional EditorPath, EditorID, EditorType and OpenMessage
        /// children. A missing child leaves its value empty, so an Editor element with no children
        /// still yields an EditorInfo whose fields are all empty.
        /// </summary>
        public virtual bool LoadEditor(XmlElement elm)
        {
            try
            {
                string path = string.Empty;
                string name = string.Empty;
                string type = string.Empty;
                string dispType = string.Empty;
                string msg  = string.Empty;

                // The Count check makes the [0] lookup safe; only the first matching element is
                // read.
                if (0 < elm.GetElementsByTagName(TAG_EDITOR_PATH).Count)
                {
                    XmlElement pathElm = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as XmlElement;
                    if (pathElm == null)
                    {
                        return false;
                    }

                    path = pathElm.InnerText;
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_ID).Count)
                {
                    XmlElement nameElm = elm.GetElementsByTagName(TAG_EDITOR_ID)[0] as XmlElement;
                    if (nameElm == null)
                    {
                        return false;
                    }

                    // Only the editor ID gets the channel-name substitution; path, type and
                    // message are taken as written.
                    name = nameElm.InnerText.Replace(REPLACE_CH_NAME, ChannelName);
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_TYPE).Count)
                {
                    XmlElement typeElm = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as XmlElement;
                    if (typeElm == null)
                    {
                        return false;
                    }

                    type = typeElm.InnerText;
                }

                if (0 < elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG).Count)
                {
                    XmlElement msgElm = elm.GetElementsByTagName(TAG_EDITOR_OPEN_MSG)[0] as XmlElement;
                    if (msgElm == null)
                    {
                        return false;
                    }

                    // The display type comes from the type attribute on OpenMessage, keyed by the
                    // base class's ATTR_KEY_TYPE; without it dispType stays empty.
                    if (msgElm.HasAttribute(ATTR_KEY_TYPE))
                    {
                        dispType = msgElm.Attributes[ATTR_KEY_TYPE].Value;
                    }
                    
                    msg  = msgElm.InnerText;
                }

                // The argument order differs from the local declarations: the message comes before
                // the display type.
                m_editorInfo = new EditorInfo(path, name, type, msg, dispType);
                if (m_editorInfo == null)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns each Memory element under elm into one or more MemoryInfo entries appended to
        /// m_memories. The x and y attributes repeat a template: each index runs from its start (0
        /// by default) for count steps and replaces {x_index} or {y_index} in the name and address.
        /// Type and Uses text are copied unchanged into every entry.
        /// </summary>
        public virtual bool LoadMemory(XmlElement elm)
        {
            try
            {
                // Memory elements are found at any depth below Memories, in document order.
                foreach (XmlNode node in elm.GetElementsByTagName(TAG_MEMORY))
                {
                    XmlElement memoryElm = node as XmlElement;
                    if (memoryElm == null)
                    {
                        return false;
                    }

                    // Name, Type, Address and Uses are all required; missing any one fails the
                    // whole call, leaving entries from earlier Memory elements in the list.
                    XmlElement nameElm = memoryElm.GetElementsByTagName(TAG_MEMORY_NAME)[0] as XmlElement;
                    XmlElement typeElm = memoryElm.GetElementsByTagName(TAG_MEMORY_TYPE)[0] as XmlElement;
                    XmlElement addrElm = memoryElm.GetElementsByTagName(TAG_MEMORY_ADDRESS)[0] as XmlElement;
                    XmlElement useElm  = memoryElm.GetElementsByTagName(TAG_MEMORY_USE)[0] as XmlElement;
                    if (nameElm == null || typeElm == null || addrElm == null || useElm == null)
                    {
                        return false;
                    }

                    string type = typeElm.InnerText;
                    string use  = useElm.InnerText;

                    // Four cases follow: x and y (a grid), x only, y only, or neither (a single
                    // entry).
                    if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_X))
                    {
                        int num = 0;
                        if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_X].Value, out num))
                        {
                            return false;
                        }

                        // x_start shifts the range rather than extending it: x="4" with
                        // x_start="2" makes num 6, so i runs 2, 3, 4, 5, still four entries.
                        int start = 0;
                        if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_X_START))
                        {
                            if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_X_START].Value, out start))
                            {
                                return false;
                            }

                            num += start;
                        }

                        if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_Y))
                        {
                            int numY = 0;
                            if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_Y].Value, out numY))
                            {
                                return false;
                            }

                            int startY = 0;
                            if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_Y_START))
                            {
                                if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_Y_START].Value, out startY))
                                {
                                    return false;
                                }

                                numY += startY;
                            }

                            // Grid case with x as the outer loop: x="2", y="3" and the name
                            // "M{x_index}_{y_index}" give M0_0, M0_1, M0_2, M1_0, M1_1, M1_2. A
                            // count of 0 or less gives no entries without failing.
                            for (int i = start; i < num; i++)
                            {
                                for (int j = startY; j < numY; j++)
                                {
                                    // Placeholders are replaced in x, y, channel-index order; the
                                    // address gets the same three replacements step by step below.
                                    string name = nameElm.InnerText.Replace(REPLACE_MEMORY_X_INDEX, i.ToString()).Replace(REPLACE_MEMORY_Y_INDEX, j.ToString()).Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                                    string addr = addrElm.InnerText.Replace(REPLACE_MEMORY_X_INDEX, i.ToString());
                                    addr = addr.Replace(REPLACE_MEMORY_Y_INDEX, j.ToString());
                                    addr = addr.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                                    MemoryInfo memory = new MemoryInfo(name, type, addr, use);
                                    if (memory == null)
                                    {
                                        return false;
                                    }
                                    m_memories.Add(memory);
                                }
                            }
                        }
                        else
                        {
                            // x-only case: {y_index} is not replaced here, so any such placeholder
                            // stays in the text as written.
                            for (int i = start; i < num; i++)
                            {
                                string name = nameElm.InnerText.Replace(REPLACE_MEMORY_X_INDEX, i.ToString()).Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                                string addr = addrElm.InnerText.Replace(REPLACE_MEMORY_X_INDEX, i.ToString());
                                addr = addr.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                                MemoryInfo memory = new MemoryInfo(name, type, addr, use);
                                if (memory == null)
                                {
                                    return false;
                                }
                                m_memories.Add(memory);
                            }
                        }
                    }
                    else if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_Y))
                    {
                        // y-only case: mirrors the x-only loop using y and y_start, and leaves any
                        // {x_index} as written.
                        int num = 0;
                        if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_Y].Value, out num))
                        {
                            return false;
                        }

                        int start = 0;
                        if (memoryElm.HasAttribute(ATTR_KEY_MEMORY_Y_START))
                        {
                            if (!int.TryParse(memoryElm.Attributes[ATTR_KEY_MEMORY_Y_START].Value, out start))
                            {
                                return false;
                            }

                            num += start;
                        }

                        for (int i = start; i < num; i++)
                        {
                            string name = nameElm.InnerText.Replace(REPLACE_MEMORY_Y_INDEX, i.ToString()).Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                            string addr = addrElm.InnerText.Replace(REPLACE_MEMORY_Y_INDEX, i.ToString());
                            addr = addr.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                            MemoryInfo memory = new MemoryInfo(name, type, addr, use);
                            if (memory == null)
                            {
                                return false;
                            }
                            m_memories.Add(memory);
                        }
                    }
                    else
                    {
                        // Neither attribute: one entry, with only the channel index substituted.
                        string name = nameElm.InnerText.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                        string addr = addrElm.InnerText.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                        MemoryInfo memory = new MemoryInfo(name, type, addr, use);
                        if (memory == null)
                        {
                            return false;
                        }
                        m_memories.Add(memory);
                    }
                }
            }
            catch (Exception)
            {
                // Non-integer x, y or start values are already caught by the TryParse checks; any
                // other exception is also returned as false.
                return false;
            }

            return true;
        }

        #endregion
    }
}
