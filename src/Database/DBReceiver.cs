/*
 * Loads a receiver's settings from an XML definition file at FilePath and keeps a separate style
 * file, Object.xml, in step with them. Build runs the base build, then reads sixteen required
 * elements and, when present, expands ObjectType entries into ObjectTypeInfo records. LoadStyle
 * overlays font, color, brush and wiring-step values from Object.xml under StyleDirPath. SaveStyle
 * writes those same values back, together with the unknown style entries. ResetStyle restores them
 * from the definition file. Build, SaveStyle, LoadStyle and ResetStyle each catch every exception
 * and report failure by returning false.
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
    /// 種別ごとにレシーバークラスを作りたいが
    /// サブルーチンで作った種別のレシーバーを
    /// PartsBuilderのRoomAPの更新後呼んでる
    /// UpdateReceiverの中で使用してるが
    /// 既存のす別に分けてしまうと種別が増える度に
    /// UpdateReceiver内のif文を作成しなければならなくなる為
    /// 学校側にReceiverの種別を一つで良く種別さえ持っていれば良い
    /// ようにして欲しい。
    /// Objectクラスを作ったのはPartsBuilderのサブルーチンで記載してしまい
    /// 編集できないのでObjectクラスを作りObjectクラスを拡張している
    /// </summary>
    internal class DBReceiver : DBObject
    {
        /// <summary>
        /// Build and ResetStyle look up these element names anywhere beneath the root with
        /// GetElementsByTagName. LoadStyle matches them against the names of direct children.
        /// SaveStyle writes back the font, color, brush and wiring-step ones, but never Label,
        /// Width, Height or the object-type tags.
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
        private const string TAG_OBJECT_TYPES = "ObjectTypes";   // ver.4.4
        private const string TAG_OBJECT_TYPE = "ObjectType";     // ver.4.4

        /// <summary>
        /// Attribute names on an ObjectType element. Both must be present for the element to be
        /// expanded into a numbered range; otherwise it yields a single entry.
        /// </summary>
        private const string ATTR_KEY_OBJ_TYPE_MIN = "min";      // ver.4.4
        private const string ATTR_KEY_OBJ_TYPE_MAX = "max";      // ver.4.4

        /// <summary>
        /// Fields start empty or zero and are filled by Build. LoadStyle and ResetStyle overwrite
        /// only the style subset, so Label, Width and Height keep the definition file's values.
        /// </summary>
        private string m_label = string.Empty;
        private string m_fontName = string.Empty;
        private float m_fontSize = 0.0f;
        private bool m_fontBold = false;
        private bool m_fontItalic = false;
        private bool m_fontStrikeout = false;
        private bool m_fontUnderline = false;
        /// <summary>
        /// Colors stay Color.Empty until a parse assigns them. Build and ResetStyle read them as
        /// hexadecimal integers in ARGB order; for example 0xFF0000FF gives alpha 255, red 0, green
        /// 0, blue 255.
        /// </summary>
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
        /// Filled only by LoadObjectTypes, which appends to it. Nothing in this class removes
        /// entries, so each successful Build that finds ObjectTypes adds to whatever is already
        /// there.
        /// </summary>
        private List<ObjectTypeInfo> m_objectTypeInfoList = new List<ObjectTypeInfo>(); // ver.4.4

        /// <summary>
        /// Label has no setter: it comes only from the definition file in Build and is not part of
        /// the style file.
        /// </summary>
        public string Label { get { return m_label; } }
        /// <summary>
        /// The settable properties below change values in memory only. They reach disk when
        /// SaveStyle runs, and SaveStyle leaves out Width and Height.
        /// </summary>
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
        public float OutputWiringStep
        {
            get { return m_outputWiringStep; }
            set { m_outputWiringStep = value; }
        }
        public float InputWiringStep
        {
            get { return m_inputWiringStep; }
            set { m_inputWiringStep = value; }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so callers that add or remove items change
        /// what GetObjectTypeInfo searches.
        /// </summary>
        public List<ObjectTypeInfo> ObjectTypeInfoList { get { return m_objectTypeInfoList; } }
        /// <summary>
        /// Linear search by exact, case-sensitive name. With duplicate names the first entry in
        /// list order wins. Null means no match, which includes an empty list when the definition
        /// had no ObjectTypes.
        /// </summary>
        public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
        {
            foreach (ObjectTypeInfo objectTypeInfo in m_objectTypeInfoList)
            {
                if (objectTypeInfo.ObjectTypeName != objectTypeName)
                {
                    continue;
                }

                return objectTypeInfo;
            }

            return null;
        }

        /// <summary>
        /// Built with forward slashes from the database's style folder, an Object subfolder and
        /// this object's DatabaseKey. SaveStyle creates the folder on demand, and both SaveStyle
        /// and LoadStyle put Object.xml inside it.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                return this.Database.StyleDirPath + "/Object/" + DatabaseKey;
            }
        }

        public DBReceiver(string path, DesignerDatabase database) : base(path, database) { }

        /// <summary>
        /// Fills every field from the definition file at FilePath. Returns false if the base build
        /// fails, the file is missing, the root or any of the sixteen required elements is absent,
        /// or any step throws. Fields assigned before a throw keep their new values, so a failed
        /// Build can leave the object partly updated.
        /// </summary>
        public override bool Build()
        {
            try
            {
                // The base build runs first; FilePath and TAG_ROOT come from DBObject.
                if (!base.Build())
                {
                    return false;
                }

                // 設定ファイルの存在を確認する
                if (!File.Exists(FilePath))
                {
                    // A missing definition file fails the build, unlike a missing style file in
                    // LoadStyle.
                    return false;
                }

                // 識別ファイルを解析する
                XmlDocument document = new XmlDocument();
                if (document == null)
                {
                    return false;
                }
                // Malformed XML throws here, and the catch below turns it into false.
                document.Load(FilePath);
                // GetElementsByTagName searches all descendants, so the root is the first TAG_ROOT
                // element in document order, not necessarily the document element.
                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }
                XmlElement root = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // Indexing past the end of an XmlNodeList yields null rather than throwing, so a
                // missing tag shows up here as null and is caught by the check below. Each lookup
                // searches the whole subtree under root and takes the first match.
                XmlElement elmLabel = root.GetElementsByTagName(TAG_LABEL)[0]           as XmlElement;
                XmlElement elmFontName = root.GetElementsByTagName(TAG_FONT_NAME)[0]    as XmlElement;
                XmlElement elmFontSize = root.GetElementsByTagName(TAG_FONT_SIZE)[0]    as XmlElement;
                XmlElement elmFontBold = root.GetElementsByTagName(TAG_FONT_BOLD)[0]    as XmlElement;
                XmlElement elmFontItalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0]as XmlElement;
                XmlElement elmFontStrikeout =root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0]       as XmlElement;
                XmlElement elmFontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0]      as XmlElement;
                XmlElement elmFontColor = root.GetElementsByTagName(TAG_FONT_COLOR)[0]  as XmlElement;

                XmlElement elmBackColor = root.GetElementsByTagName(TAG_BACK_COLOR)[0]  as XmlElement;
                XmlElement elmForeColor = root.GetElementsByTagName(TAG_FORE_COLOR)[0]  as XmlElement;
                XmlElement elmBorderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0]          as XmlElement;
                XmlElement elmBrushStyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0]            as XmlElement;
                XmlElement elmWidth = root.GetElementsByTagName(TAG_WIDTH)[0]           as XmlElement;
                XmlElement elmHeight = root.GetElementsByTagName(TAG_HEIGHT)[0]         as XmlElement;
                XmlElement elmOutputWiringStep = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0]   as XmlElement;
                XmlElement elmInputWiringStep = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0]     as XmlElement;
                if (elmLabel == null
                 || elmFontName == null
                 || elmFontSize == null
                 || elmFontBold == null
                 || elmFontItalic == null
                 || elmFontStrikeout == null
                 || elmFontUnderline == null
                 || elmFontColor == null
                 || elmBackColor == null
                 || elmForeColor == null
                 || elmBorderColor == null
                 || elmBrushStyle == null
                 || elmWidth == null
                 || elmHeight == null
                 || elmOutputWiringStep == null
                 || elmInputWiringStep == null)
                {
                    return false;
                }

                // Label and font name are taken verbatim, including any whitespace around the
                // element text.
                m_label = elmLabel.InnerText;
                m_fontName = elmFontName.InnerText;
                // When TryParse fails it still writes its out value, so bad text sets the field to
                // 0 or false instead of keeping the earlier value. Float parsing uses the
                // invariant culture.
                float.TryParse(elmFontSize.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(elmFontBold.InnerText, out m_fontBold);
                bool.TryParse(elmFontItalic.InnerText, out m_fontItalic);
                bool.TryParse(elmFontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(elmFontUnderline.InnerText, out m_fontUnderline);
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight hex
                // digits as a two's-complement value. So 0xFF000000 becomes -16777216, which
                // FromArgb turns into opaque black. Text that is not hex throws, and Build returns
                // false.
                m_fontColor = Color.FromArgb(System.Convert.ToInt32(elmFontColor.InnerText, 16));
                m_backColor = Color.FromArgb(System.Convert.ToInt32(elmBackColor.InnerText, 16));
                m_foreColor = Color.FromArgb(System.Convert.ToInt32(elmForeColor.InnerText, 16));
                m_borderColor = Color.FromArgb(System.Convert.ToInt32(elmBorderColor.InnerText, 16));
                m_brushStyle = elmBrushStyle.InnerText;
                // AllowThousands lets a value such as 1,200.5 parse as 1200.5. Under the invariant
                // culture the comma is only a group separator and the period is the decimal point.
                float.TryParse(elmWidth.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_width);
                float.TryParse(elmHeight.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_height);
                float.TryParse(elmOutputWiringStep.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(elmInputWiringStep.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inputWiringStep);

                // 識別ファイルに種別の定義がある場合のみ解析する
                if (0 < root.GetElementsByTagName(TAG_OBJECT_TYPES).Count)
                {
                    XmlElement elmObjTypes = root.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
                    // If the ObjectTypes element fails to load, the whole Build fails, though
                    // everything parsed above stays assigned.
                    if (elmObjTypes != null
                     && !LoadObjectTypes(elmObjTypes))
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Every exception ends here as false, with no record of the cause. This includes
                // XML errors, bad hex colors and bad min or max numbers from LoadObjectTypes.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expands each ObjectType element found anywhere under elm into ObjectTypeInfo entries, in
        /// document order. Malformed min or max text makes int.Parse throw, and the exception
        /// propagates to the caller's catch. Being virtual, a subclass can override how the list is
        /// filled.
        /// </summary>
        protected virtual bool LoadObjectTypes(XmlElement elm)
        {
            if (elm == null)
            {
                return false;
            }

            // 種別の解析
            foreach (XmlNode node in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
            {
                XmlElement elmType = node as XmlElement;
                if (elmType == null)
                {
                    return false;
                }
                
                // 属性で最大、最少が記載されてたら
                // その種別の名称に連番を追加する
                if (elmType.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN)
                 && elmType.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
                {
                    int nMin = int.Parse(elmType.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
                    int nMax = int.Parse(elmType.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);
                    // The range is inclusive: min 1 and max 3 add three entries built with 1, 2
                    // and 3. Min equal to max adds one. Min greater than max adds none, and no
                    // error is reported.
                    for (int n = nMin; n <= nMax; n++)
                    {
                        ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(elmType, n);
                        m_objectTypeInfoList.Add(objectTypeInfo);
                    }
                }
                else
                {
                    ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(elmType);
                    m_objectTypeInfoList.Add(objectTypeInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the current font, color, brush and wiring-step values, followed by every unknown
        /// style entry, to Object.xml in StyleDirPath, replacing any existing file. The definition
        /// file is not modified. Any exception, including a failure to create the folder or write
        /// the file, yields false.
        /// </summary>
        public override bool SaveStyle()
        {
            try
            {
                string strDirPath = this.StyleDirPath;
                // The style folder may not exist on first save; CreateDirectory also creates any
                // missing parent folders.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }

                // xmlファイルの解析
                XmlDocument document = new XmlDocument();
                if (document == null)
                {
                    return false;
                }

                XmlElement root;
                root = document.CreateElement(TAG_ROOT);
                if (root == null)
                {
                    return false;
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_NAME);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_fontName;
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_SIZE);
                    if (elm == null)
                    {
                        return false;
                    }
                    // Floats are written with the current culture's formatting, and LoadStyle
                    // parses them with the current culture too. Build and ResetStyle read the
                    // definition file with the invariant culture.
                    elm.InnerText = m_fontSize.ToString();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_BOLD);
                    if (elm == null)
                    {
                        return false;
                    }
                    // Written in lowercase as true or false; bool.TryParse in LoadStyle ignores
                    // case, so either spelling reads back.
                    elm.InnerText = m_fontBold.ToString().ToLower();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_ITALIC);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_fontItalic.ToString().ToLower();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_STRIKEOUT);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_fontStrikeout.ToString().ToLower();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_UNDERLINE);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_fontUnderline.ToString().ToLower();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FONT_COLOR);
                    if (elm == null)
                    {
                        return false;
                    }
                    // ToString("X2") on a negative ARGB value prints all eight hex digits, so
                    // opaque red is written as 0xFFFF0000. X2 only sets a minimum of two digits,
                    // so a fully transparent black of 0 is written as 0x00. LoadStyle's hex branch
                    // reads both forms back to the same color.
                    elm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_BACK_COLOR);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_FORE_COLOR);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_BORDER_COLOR);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_BRUSH_STYLE);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_brushStyle;
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_OUTPUT_WIRING_STEP);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_outputWiringStep.ToString();
                    root.AppendChild(elm);
                }
                {
                    XmlElement elm = document.CreateElement(TAG_INPUT_WIRING_STEP);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = m_inputWiringStep.ToString();
                    root.AppendChild(elm);
                }

                // Pairs from GetUnknownStyleInfo become child elements after the known ones, each
                // key as the element name and its value as text; LoadStyle passes unrecognised
                // elements to AddUnknownStyle. A key that is not a valid XML name makes
                // CreateElement throw, and the save returns false.
                foreach (KeyValuePair<string, string> kvp in GetUnknownStyleInfo())
                {
                    XmlElement elm = document.CreateElement(kvp.Key);
                    if (elm == null)
                    {
                        return false;
                    }
                    elm.InnerText = kvp.Value;
                    root.AppendChild(elm);
                }

                // The root is attached only after all children are built, so an early return
                // writes nothing to disk. Save overwrites any previous Object.xml.
                document.AppendChild(root);
                document.Save(strDirPath + "/" + "Object.xml");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overlays values from Object.xml onto the current fields. A missing file counts as
        /// success and leaves every field as Build or ResetStyle set it. Elements are matched by
        /// name among the root's direct children, in file order, so a repeated tag ends with its
        /// last value.
        /// </summary>
        public override bool LoadStyle()
        {
            try
            {
                // 設定ファイルの存在を確認する
                string filePath = this.StyleDirPath + "/" + "Object.xml";
                if (!File.Exists(filePath))
                {
                    // No style file means nothing has been saved yet, so this returns true rather
                    // than false.
                    return true;
                }

                // 識別ファイルを解析する
                XmlDocument document = new XmlDocument();
                if (document == null)
                {
                    return false;
                }
                document.Load(filePath);
                if (document.ChildNodes.Count <= 0)
                {
                    return false;
                }
                // Only the document's first child node is used as the root. If that node is not an
                // element, such as an XML declaration or a comment, the method returns false. The
                // root's own name is not checked.
                XmlElement root = document.ChildNodes[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // Non-element children such as comments and text are skipped. Tags for Label,
                // Width, Height or ObjectTypes are not matched below, so they go to the
                // unknown-style store like any other unrecognised name.
                foreach (XmlNode node in root.ChildNodes)
                {
                    XmlElement elm = node as XmlElement;
                    if (elm == null)
                    {
                        continue;
                    }

                    if (elm.Name == TAG_FONT_NAME)
                    {
                        m_fontName = elm.InnerText;
                    }
                    else if (elm.Name == TAG_FONT_SIZE)
                    {
                        // This overload uses the current culture, so in a culture with a comma
                        // decimal separator a value saved as 12,5 reads back as 12.5. A failed
                        // parse sets the field to 0.
                        float.TryParse(elm.InnerText, out m_fontSize);
                    }
                    else if (elm.Name == TAG_FONT_BOLD)
                    {
                        bool.TryParse(elm.InnerText, out m_fontBold);
                    }
                    else if (elm.Name == TAG_FONT_ITALIC)
                    {
                        bool.TryParse(elm.InnerText, out m_fontItalic);
                    }
                    else if (elm.Name == TAG_FONT_STRIKEOUT)
                    {
                        bool.TryParse(elm.InnerText, out m_fontStrikeout);
                    }
                    else if (elm.Name == TAG_FONT_UNDERLINE)
                    {
                        bool.TryParse(elm.InnerText, out m_fontUnderline);
                    }
                    else if (elm.Name == TAG_FONT_COLOR)
                    {
                        // defaultColor is used only by the non-hex branch below; the hex branch
                        // ignores it.
                        Color defaultColor = Color.Black;
                        // 旧時代の色情報(16進数で色を表すスタイル情報)も考慮する
                        // 旧バージョンとの互換性を保つために古い色情報は抹消しない
                        int n = 0;
                        // The probe strips every 0x and tests whether the rest is hex digits. On
                        // success the original text, prefix and all, is converted by
                        // Convert.ToInt32, which accepts the prefix. Text like Red fails the probe
                        // because R is not a hex digit and goes to SimpleStringParse instead. A
                        // word made only of the letters a to f would be read as hex. The value
                        // left in n is not used.
                        if (int.TryParse(elm.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber, null, out n))
                        {
                            m_fontColor = Color.FromArgb(System.Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_fontColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    else if (elm.Name == TAG_BACK_COLOR)
                    {
                        // Same two-way parsing as the font color: hexadecimal integers go through
                        // FromArgb, and anything else goes through SimpleStringParse with black
                        // passed as the default.
                        Color defaultColor = Color.Black;
                        // 旧時代の色情報(16進数で色を表すスタイル情報)も考慮する
                        // 旧バージョンとの互換性を保つために古い色情報は抹消しない
                        int n = 0;
                        if (int.TryParse(elm.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber, null, out n))
                        {
                            m_backColor = Color.FromArgb(System.Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_backColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    else if (elm.Name == TAG_FORE_COLOR)
                    {
                        // Same hex-or-text rule as the font color, applied to the foreground
                        // color.
                        Color defaultColor = Color.Black;
	                    // 旧時代の色情報(16進数で色を表すスタイル情報)も考慮する
	                    // 旧バージョンとの互換性を保つために古い色情報は抹消しない
	                    int n = 0;
	                    if (int.TryParse(elm.InnerText.Replace("0x", ""),
	                        NumberStyles.HexNumber, null, out n))
	                    {
	                        m_foreColor = Color.FromArgb(System.Convert.ToInt32(elm.InnerText, 16));
	                    }
	                    else
	                    {
	                        m_foreColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
	                    }
					}
                    else if (elm.Name == TAG_BORDER_COLOR)
                    {
                        // Same hex-or-text rule again, for the border color.
                        Color defaultColor = Color.Black;
                        // 旧時代の色情報(16進数で色を表すスタイル情報)も考慮する
                        // 旧バージョンとの互換性を保つために古い色情報は抹消しない
                        int n = 0;
                        if (int.TryParse(elm.InnerText.Replace("0x", ""),
                            NumberStyles.HexNumber, null, out n))
                        {
                            m_borderColor = Color.FromArgb(System.Convert.ToInt32(elm.InnerText, 16));
                        }
                        else
                        {
                            m_borderColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
                        }
                    }
                    else if (elm.Name == TAG_BRUSH_STYLE)
                    {
                        // Brush style is kept as plain text with no validation.
                        m_brushStyle = elm.InnerText;
                    }
                    else if (elm.Name == TAG_OUTPUT_WIRING_STEP)
                    {
                        // Wiring steps use the current-culture overload like the font size, and a
                        // value that fails to parse becomes 0.
                        float.TryParse(elm.InnerText, out m_outputWiringStep);
                    }
                    else if (elm.Name == TAG_INPUT_WIRING_STEP)
                    {
                        float.TryParse(elm.InnerText, out m_inputWiringStep);
                    }
                    else
                    {
                        // Any other element name is handed to AddUnknownStyle with its text, and
                        // SaveStyle writes GetUnknownStyleInfo back out.
                        AddUnknownStyle(elm.Name, elm.InnerText);
                    }
                }
            }
            catch (Exception)
            {
                // An exception partway through leaves the values already applied from earlier
                // elements in place.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Re-reads the definition file at FilePath and restores the thirteen style values from it,
        /// leaving Label, Width, Height and the object-type list alone. It neither deletes
        /// Object.xml nor clears unknown style entries, so a later LoadStyle would apply the saved
        /// style again unless SaveStyle runs first. Unlike LoadStyle, a missing file here returns
        /// false.
        /// </summary>
        public override bool ResetStyle()
        {
            try
            {
                // 設定ファイルの存在を確認する
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                // 識別ファイルを解析する
                XmlDocument document = new XmlDocument();
                if (document == null)
                {
                    return false;
                }
                document.Load(FilePath);
                if (document.GetElementsByTagName(TAG_ROOT).Count <= 0)
                {
                    return false;
                }
                XmlElement root = document.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                // Same lookups as in Build minus Label, Width and Height. A definition that lacks
                // those three can still be reset here, although Build would reject it.
                XmlElement elmFontName              = root.GetElementsByTagName(TAG_FONT_NAME)[0]       as XmlElement;
                XmlElement elmFontSize              = root.GetElementsByTagName(TAG_FONT_SIZE)[0]       as XmlElement;
                XmlElement elmFontBold              = root.GetElementsByTagName(TAG_FONT_BOLD)[0]       as XmlElement;
                XmlElement elmFontItalic            = root.GetElementsByTagName(TAG_FONT_ITALIC)[0]     as XmlElement;
                XmlElement elmFontStrikeout         = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0]  as XmlElement;
                XmlElement elmFontUnderline         = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0]  as XmlElement;
                XmlElement elmFontColor             = root.GetElementsByTagName(TAG_FONT_COLOR)[0]      as XmlElement;
                XmlElement elmBackColor             = root.GetElementsByTagName(TAG_BACK_COLOR)[0]      as XmlElement;
                XmlElement elmForeColor             = root.GetElementsByTagName(TAG_FORE_COLOR)[0]      as XmlElement;
                XmlElement elmBorderColor           = root.GetElementsByTagName(TAG_BORDER_COLOR)[0]    as XmlElement;
                XmlElement elmBrushStyle            = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0]     as XmlElement;
                XmlElement elmOutputWiringStep      = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0]  as XmlElement;
                XmlElement elmInputWiringStep       = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0]   as XmlElement;
                if (elmFontName == null
                 || elmFontSize == null
                 || elmFontBold == null
                 || elmFontItalic == null
                 || elmFontStrikeout == null
                 || elmFontUnderline == null
                 || elmFontColor == null
                 || elmBackColor == null
                 || elmForeColor == null
                 || elmBorderColor == null
                 || elmBrushStyle == null
                 || elmOutputWiringStep == null
                 || elmInputWiringStep == null)
                {
                    return false;
                }

                m_fontName      = elmFontName.InnerText;
                // Parsing matches Build: floats use the invariant culture, and bad hex color text
                // throws. The method then returns false, with the fields assigned before that
                // point already overwritten.
                float.TryParse(elmFontSize.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_fontSize);
                bool.TryParse(elmFontBold.InnerText, out m_fontBold);
                bool.TryParse(elmFontItalic.InnerText, out m_fontItalic);
                bool.TryParse(elmFontStrikeout.InnerText, out m_fontStrikeout);
                bool.TryParse(elmFontUnderline.InnerText, out m_fontUnderline);
                m_fontColor     = Color.FromArgb(System.Convert.ToInt32(elmFontColor.InnerText, 16));
                m_backColor     = Color.FromArgb(System.Convert.ToInt32(elmBackColor.InnerText, 16));
                m_foreColor     = Color.FromArgb(System.Convert.ToInt32(elmForeColor.InnerText, 16));
                m_borderColor   = Color.FromArgb(System.Convert.ToInt32(elmBorderColor.InnerText, 16));
                m_brushStyle    = elmBrushStyle.InnerText;
                float.TryParse(elmOutputWiringStep.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_outputWiringStep);
                float.TryParse(elmInputWiringStep.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_inputWiringStep);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
