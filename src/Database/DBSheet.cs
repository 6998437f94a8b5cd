/*
 * Loads a sheet definition from an XML file and keeps a per-sheet style, made of a background
 * color plus any extra elements, that is saved to and loaded from a separate style file. The
 * constructor only records the path and database, and Build must run next. Build reads the key,
 * name, type, background color, optional layer, per-model config sheet paths and supported
 * objects, resolving each object through the database. LoadStyle then overlays a saved style,
 * SaveStyle writes the current one back, and ResetStyle restores the background color from the
 * definition file. Build, LoadSupportedObjects and the three style methods catch every exception
 * and return false instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// DB帳票クラス
    /// </summary>
    public class DBSheet
    {
        /* 定数 */
        // DesignerSheet.xmlのタグ
        public const string TAG_ROOT = "Sheet";
        private const string TAG_DBKEY = "DatabaseKey";
        private const string TAG_NAME = "Name";
        private const string TAG_TYPE = "Type";
        private const string TAG_BACK_COLOR = "BackgroundColor";
        private const string TAG_LAYER = "Layer";
        private const string TAG_CONFIG_SHEET = "ConfigSheet";
        private const string TAG_OBJECTS = "Objects";
        private const string TAG_OBJECT = "Object";

        /// <summary>
        /// Attribute names read from Object and ConfigSheet elements respectively.
        /// </summary>
        private const string ATTR_KEY_LAYER = "layer";
        private const string ATTR_KEY_MODEL = "model";

        /* 定数 */
        public const string STYLE_FILE_NAME = "Sheet.xml";
        /// <summary>
        /// Dictionary key for a ConfigSheet element without a model attribute; it is lowercase,
        /// unlike the "Common" layer value tested in GetSupportedObjects.
        /// </summary>
        private const string MODEL_COMMON = "common";

        private string m_filePath = string.Empty;
        public virtual string DatabaseKey
        {
            get { return m_databaseKey; }
        }
        private string m_databaseKey = string.Empty;
        /// <summary>
        /// 帳票ファイルのパス
        /// </summary>
        public virtual string FilePath
        {
            get { return m_filePath; }
        }
        public virtual string Name
        {
            get { return m_name; }
        }
        private string m_name = string.Empty;
        public virtual string Type
        {
            get { return m_type; }
        }
        private string m_type = string.Empty;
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
        private string m_layer = string.Empty;
        public string Layer
        {
            get { return m_layer; }
        }


        /// <summary>
        /// Key "S1" gives &lt;database style dir&gt;/Sheet/S1; reading this throws when the
        /// constructor left the database null.
        /// </summary>
        public string StyleDirPath
        {
            get
            {
                return Database.StyleDirPath + "/Sheet/" + DatabaseKey;
            }
        }

        /// <summary>
        /// No separator is inserted between the key and "Sheet", so key "S1" gives &lt;database
        /// style dir&gt;/S1Sheet/Object.xml; LoadStyle reads it only when the current style file is
        /// missing.
        /// </summary>
        public string LegacyStyleFilePath
        {
            get
            {
                return Database.StyleDirPath + "/" + DatabaseKey + "Sheet/Object.xml";
            }
        }


        /// <summary>
        /// Config sheet paths keyed by model attribute, or by MODEL_COMMON when the element has
        /// none; filled by Build.
        /// </summary>
        private Dictionary<string, string> m_modelConfigSheet = new Dictionary<string, string>();
        /// <summary>
        /// Resolved objects in document order, each paired with its layer attribute (empty when
        /// absent); being a list, repeated keys are kept as separate entries.
        /// </summary>
        private List<KeyValuePair<DBObject, string>> m_objects = new List<KeyValuePair<DBObject, string>>();
        /// <summary>
        /// Style elements LoadStyle does not recognize, keyed by element name, so SaveStyle can
        /// write them back unchanged.
        /// </summary>
        private Dictionary<string, string> m_unknownStyleInfo = new Dictionary<string, string>();

        /// <summary>
        /// With a null database or a nonexistent file the path stays empty and the database null,
        /// so a later Build fails its File.Exists check and returns false.
        /// </summary>
        public DBSheet(string path, DesignerDatabase database)
        {
            if (database == null)
            {
                return;
            }

            //存在しないファイルは対象外
            if (!File.Exists(path))
            {
                return;
            }
            m_filePath = path;
            m_database = database;
        }

        /// <summary>
        /// Returns true only when the root and the DatabaseKey, Name, Type and BackgroundColor
        /// elements exist and parse. The collections are not cleared first, so a second call
        /// appends the objects again and the config sheet Add throws for keys already present,
        /// returning false.
        /// </summary>
        public virtual bool Build()
        {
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

                // GetElementsByTagName searches all descendants and its indexer yields null past
                // the end, so [0] is the first match anywhere below or null when there is none.
                XmlElement sheetRoot = xmlDoc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
                if (sheetRoot == null)
                {
                    return false;
                }
                // All four required lookups happen before any field is assigned, so a missing
                // element returns false with the earlier values untouched.
                XmlElement databaseKeyElm = sheetRoot.GetElementsByTagName(TAG_DBKEY)[0] as XmlElement;
                XmlElement nameElm = sheetRoot.GetElementsByTagName(TAG_NAME)[0] as XmlElement;
                XmlElement typeElm = sheetRoot.GetElementsByTagName(TAG_TYPE)[0] as XmlElement;
                XmlElement backColorElm = sheetRoot.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                if (databaseKeyElm == null || nameElm == null || typeElm == null || backColorElm == null)
                {
                    return false;
                }
                m_databaseKey = databaseKeyElm.InnerText;
                m_name = nameElm.InnerText;
                m_type = typeElm.InnerText;
                // The text is base-16 ARGB; Convert.ToInt32 accepts a 0x prefix and a set high
                // bit, so "0xFFFF0000" becomes -65536, opaque red. Non-hex text throws and Build
                // returns false.
                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));

                // Layer is optional; m_layer stays empty when no Layer element exists.
                if (0 < sheetRoot.GetElementsByTagName(TAG_LAYER).Count)
                {
                    XmlElement layerElm = sheetRoot.GetElementsByTagName(TAG_LAYER)[0] as XmlElement;
                    if (layerElm == null)
                    {
                        return false;
                    }
                    m_layer = layerElm.InnerText;
                }

                // Runs after m_databaseKey is assigned, because DatabaseKey is part of every
                // config path built here.
                foreach (XmlNode confSheetNode in sheetRoot.GetElementsByTagName(TAG_CONFIG_SHEET))
                {
                    XmlElement confSheetElm = confSheetNode as XmlElement;
                    if (confSheetElm != null)
                    {
                        // Example: key "S1" and text "a.xml" give <disc
                        // dir>/Sheet/Device/S1/a.xml.
                        string confPath = Database.DesignerDiscDirPath + "/Sheet/Device/" + DatabaseKey + "/" + confSheetElm.InnerText;
                        if (confSheetElm.HasAttribute(ATTR_KEY_MODEL))
                        {
                            // A repeated model value, or two elements without one, makes Add
                            // throw, and Build then returns false.
                            m_modelConfigSheet.Add(confSheetElm.Attributes[ATTR_KEY_MODEL].Value, confPath);
                        }
                        else
                        {
                            m_modelConfigSheet.Add(MODEL_COMMON, confPath);
                        }
                    }
                }

                // Objects is optional, but once present any failure while reading it fails the
                // whole Build.
                if (0 < sheetRoot.GetElementsByTagName(TAG_OBJECTS).Count)
                {
                    XmlElement objectsElm = sheetRoot.GetElementsByTagName(TAG_OBJECTS)[0] as XmlElement;
                    if (objectsElm != null && !LoadSupportedObjects(objectsElm))
                    {
                        return false;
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
        /// Each Object element's text is an object key resolved through
        /// Database.GetSupportedObject; keys that resolve to null are skipped without failing, and
        /// the layer attribute defaults to an empty string.
        /// </summary>
        public virtual bool LoadSupportedObjects(XmlElement elm)
        {
            try
            {
                foreach (XmlNode objNode in elm.GetElementsByTagName(TAG_OBJECT))
                {
                    XmlElement objElm = objNode as XmlElement;
                    if (objElm != null)
                    {
                        string layer = string.Empty;
                        if (objElm.HasAttribute(ATTR_KEY_LAYER))
                        {
                            layer = objElm.Attributes[ATTR_KEY_LAYER].Value;
                        }
                        string dbKey = objElm.InnerText;
                        DBObject dbObj = Database.GetSupportedObject(dbKey);
                        if (dbObj != null)
                        {
                            m_objects.Add(new KeyValuePair<DBObject, string>(dbObj, layer));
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
        /// An empty layer returns every stored object; otherwise only those whose layer is "Common"
        /// or equals layer. Example: (A,"Common"), (B,"L1"), (C,"") with layer "L1" give A and B; C
        /// appears only for an empty request.
        /// </summary>
        public virtual List<DBObject> GetSupportedObjects(string layer = "")
        {
            List<DBObject> ret = new List<DBObject>();
            foreach (var supportedObj in m_objects)
            {
                if (supportedObj.Key != null)
                {
                    if (layer == string.Empty || supportedObj.Value == "Common" || supportedObj.Value == layer)
                    {
                        ret.Add(supportedObj.Key);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first stored object whose DatabaseKey equals databaseKey exactly, or null
        /// when none does.
        /// </summary>
        public virtual DBObject GetSupportedObjectDatabase(string databaseKey)
        {
            foreach (KeyValuePair<DBObject, string> supportedObj in m_objects)
            {
                if (supportedObj.Key != null && supportedObj.Key.DatabaseKey == databaseKey)
                {
                    return supportedObj.Key;
                }
            }
            return null;
        }


        public DesignerDatabase Database
        {
            get
            {
                return m_database;
            }
        }

        /// <summary>
        /// A common entry wins for every model: with {"common": p1, "M2": p2}, "M2" still gets p1.
        /// Only without it is model looked up, and no match gives an empty string; a null model
        /// throws when no common entry exists.
        /// </summary>
        public string GetConfigSheet(string model)
        {
            if (m_modelConfigSheet.ContainsKey(MODEL_COMMON))
            {
                return m_modelConfigSheet[MODEL_COMMON];
            }

            if (m_modelConfigSheet.ContainsKey(model))
            {
                return m_modelConfigSheet[model];
            }

            return string.Empty;
        }

        private DesignerDatabase m_database;


        /// <summary>
        /// Inserts or overwrites, so when a style file repeats an element name the last value wins;
        /// the result is always true.
        /// </summary>
        protected virtual bool AddUnknownStyle(string key, string value)
        {
            if (m_unknownStyleInfo.ContainsKey(key))
            {
                m_unknownStyleInfo[key] = value;
            }
            else
            {
                m_unknownStyleInfo.Add(key, value);
            }

            return true;
        }

        protected virtual Dictionary<string, string> GetUnknownStyleInfo()
        {
            return m_unknownStyleInfo;
        }

        /// <summary>
        /// Creates the style directory if needed and writes Sheet.xml with BackgroundColor first,
        /// then the unknown elements in dictionary order; an unknown name that is not a valid XML
        /// name makes CreateElement throw, giving false.
        /// </summary>
        public virtual bool SaveStyle()
        {
            try
            {
                string styleDir = StyleDirPath;

                //対象帳票のスタイルディレクトリを作る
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

                //背景色
                XmlElement backColorElm = xmlDoc.CreateElement(TAG_BACK_COLOR);
                if (backColorElm == null)
                {
                    return false;
                }

                // ToArgb is signed and X2 pads to at least two digits, so opaque red (-65536)
                // becomes "0xFFFF0000" and Color.Empty (0) becomes "0x00", read back as
                // transparent black.
                backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
                root.AppendChild(backColorElm);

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
                xmlDoc.Save(styleDir + "/" + STYLE_FILE_NAME);
            }
            catch (Exception e)
            {
                _ = e;
                return false;
            }
            return true;
        }


        /// <summary>
        /// The current style file is tried first, then the legacy one; when neither exists nothing
        /// changes and the result is true.
        /// </summary>
        public virtual bool LoadStyle()
        {
            try
            {
                //legacy format
                string styleFile = StyleDirPath + "/" + STYLE_FILE_NAME;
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

                // The root must be the document's first child node, so a file starting with an XML
                // declaration or comment returns false here.
                XmlElement root = xmlDoc.ChildNodes[0] as XmlElement;
                if (root == null)
                {
                    return false;
                }

                foreach (XmlNode elementNode in root.ChildNodes)
                {
                    XmlElement elm = elementNode as XmlElement;

                    if (elm != null)
                    {
                        if (elm.Name == TAG_BACK_COLOR)
                        {
                            Color defColor = Color.Black;

                            int dmp;
                            // The 0x prefix is stripped only for this test; Convert parses the
                            // original text, prefix included. Non-hex text goes to
                            // DesignerColor.SimpleStringParse with black as its first argument.
                            if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dmp))
                            {
                                m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
                            }
                            else
                            { // legacy color string
                                m_backColor = Common.DesignerColor.SimpleStringParse(defColor, elm.InnerText);
                            }
                        }
                        else
                        {
                            // Any other element is kept so the next SaveStyle writes it back.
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
        /// Restores only the background color from the definition file, with the same hex rule as
        /// Build; unknown style entries and all other fields are left as they are.
        /// </summary>
        public virtual bool ResetStyle()
        {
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

                XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
                if (backColorElm == null)
                {
                    return false;
                }

                m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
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
