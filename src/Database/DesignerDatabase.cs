using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// The sheet and object definitions the hosted sheets are built from.
    ///
    /// Layout under DesignerDiscDirPath:
    ///   Sheet/&lt;name&gt;.xml              sheet definitions (root "Sheet"), found by their DatabaseKey
    ///   Sheet/Device/&lt;key&gt;/...         config sheets named by a sheet's ConfigSheet elements
    ///   Object/&lt;Kind&gt;/&lt;name&gt;.xml       object definitions (root "Object"), found by their
    ///                                DatabaseKey; the folder name Kind chooses the DB class
    ///                                (Device, Text, Link, Component, ...). Files in deeper
    ///                                folders are only read through the files that name them.
    /// Definitions are read on first use and kept; the user's saved style is applied on top.
    /// </summary>
    public class DesignerDatabase
    {
        private const string SHEET_DIR = "Sheet";
        private const string OBJECT_DIR = "Object";

        private readonly string m_designerDiscDirPath;
        private readonly string m_appDiscDirPath;
        private readonly string m_styleDirPath;

        private Dictionary<string, string> m_sheetFiles = null;
        private Dictionary<string, KeyValuePair<string, string>> m_objectFiles = null;
        private readonly Dictionary<string, DBSheet> m_sheets = new Dictionary<string, DBSheet>();
        private readonly Dictionary<string, DBObject> m_objects = new Dictionary<string, DBObject>();

        public DesignerDatabase(string designerDiscDirPath, string appDiscDirPath, string styleDirPath)
        {
            m_designerDiscDirPath = designerDiscDirPath;
            m_appDiscDirPath = appDiscDirPath;
            m_styleDirPath = styleDirPath;
        }

        /// <summary>Folder of the sheet and object definitions.</summary>
        public string DesignerDiscDirPath
        {
            get { return m_designerDiscDirPath; }
        }

        /// <summary>Folder of application-wide data (e.g. speaker maker lists).</summary>
        public string AppDiscDirPath
        {
            get { return m_appDiscDirPath; }
        }

        /// <summary>Folder the user's styles are saved in.</summary>
        public string StyleDirPath
        {
            get { return m_styleDirPath; }
        }

        /// <summary>
        /// The sheet whose DatabaseKey is the given key ("Project", "Tuning" or a device series),
        /// or null when no definition has that key or it does not build.
        /// </summary>
        public virtual DBSheet GetSupportedSheet(string databaseKey)
        {
            if (string.IsNullOrEmpty(databaseKey))
            {
                return null;
            }
            lock (m_sheets)
            {
                DBSheet sheet;
                if (m_sheets.TryGetValue(databaseKey, out sheet))
                {
                    return sheet;
                }

                string path;
                if (!SheetFiles.TryGetValue(databaseKey, out path))
                {
                    return null;
                }
                sheet = new DBSheet(path, this);
                // The entry is made before Build, so an object definition that asks for its
                // own sheet while the sheet is being read does not start a second read.
                m_sheets[databaseKey] = sheet;
                if (!sheet.Build())
                {
                    m_sheets.Remove(databaseKey);
                    return null;
                }
                sheet.LoadStyle();
                return sheet;
            }
        }

        /// <summary>
        /// The object whose DatabaseKey is the given key, as the DB class its folder names, or
        /// null when no definition has that key or it does not build.
        /// </summary>
        public virtual DBObject GetSupportedObject(string databaseKey)
        {
            if (string.IsNullOrEmpty(databaseKey))
            {
                return null;
            }
            lock (m_objects)
            {
                DBObject obj;
                if (m_objects.TryGetValue(databaseKey, out obj))
                {
                    return obj;
                }

                KeyValuePair<string, string> kindAndPath;
                if (!ObjectFiles.TryGetValue(databaseKey, out kindAndPath))
                {
                    return null;
                }
                obj = CreateObject(kindAndPath.Key, kindAndPath.Value);
                if (obj == null || !obj.Build())
                {
                    return null;
                }
                obj.LoadStyle();
                m_objects.Add(databaseKey, obj);
                return obj;
            }
        }

        /// <summary>
        /// Makes the DB object of the kind a definition folder names.
        /// </summary>
        protected virtual DBObject CreateObject(string kind, string path)
        {
            switch (kind)
            {
                case "Device": return new DBDevice(path, this);
                case "DeviceInterface": return new DBDeviceInterface(path, this);
                case "DanteDevice": return new DBDanteDevice(path, this);
                case "DanteDeviceInterface": return new DBDanteDeviceInterface(path, this);
                case "ExternalSpeaker": return new DBExternalSpeaker(path, this);
                case "ExternalSpeakerInterface": return new DBExternalSpeakerInterface(path, this);
                case "ParallelSpeaker": return new DBParallelSpeaker(path, this);
                case "DeviceGroup": return new DBDeviceGroup(path, this);
                case "DCP": return new DBDCP(path, this);
                case "Text": return new DBText(path, this);
                case "Line": return new DBLine(path, this);
                case "Polygon": return new DBPolygon(path, this);
                case "Link": return new DBLink(path, this);
                case "Port": return new DBPort(path, this);
                case "Transmitter": return new DBTransmitter(path, this);
                case "Receiver": return new DBReceiver(path, this);
                case "Zone": return new DBZone(path, this);
                case "Component": return new DBComponent(path, this);
                case "ProcessorComponent": return new DBProcessorComponent(path, this);
                case "ComponentBlock": return new DBComponentBlock(path, this);
                case "ComponentBlockInterface": return new DBComponentBlockInterface(path, this);
                case "ComponentGroup": return new DBComponentGroup(path, this);
                case "Node": return new DBNode(path, this);
                case "Object": return new DBObject(path, this);
                default: return null;
            }
        }

        private Dictionary<string, string> SheetFiles
        {
            get
            {
                if (m_sheetFiles == null)
                {
                    m_sheetFiles = new Dictionary<string, string>();
                    string dir = m_designerDiscDirPath + "/" + SHEET_DIR;
                    if (Directory.Exists(dir))
                    {
                        foreach (string file in Directory.GetFiles(dir, "*.xml", SearchOption.TopDirectoryOnly))
                        {
                            string key = ReadDatabaseKey(file, DBSheet.TAG_ROOT);
                            if (key != null && !m_sheetFiles.ContainsKey(key))
                            {
                                m_sheetFiles.Add(key, file.Replace('\\', '/'));
                            }
                        }
                    }
                }
                return m_sheetFiles;
            }
        }

        private Dictionary<string, KeyValuePair<string, string>> ObjectFiles
        {
            get
            {
                if (m_objectFiles == null)
                {
                    m_objectFiles = new Dictionary<string, KeyValuePair<string, string>>();
                    string dir = m_designerDiscDirPath + "/" + OBJECT_DIR;
                    if (Directory.Exists(dir))
                    {
                        foreach (string kindDir in Directory.GetDirectories(dir))
                        {
                            string kind = Path.GetFileName(kindDir);
                            foreach (string file in Directory.GetFiles(kindDir, "*.xml", SearchOption.TopDirectoryOnly))
                            {
                                string key = ReadDatabaseKey(file, DBObject.TAG_ROOT);
                                if (key != null && !m_objectFiles.ContainsKey(key))
                                {
                                    m_objectFiles.Add(key, new KeyValuePair<string, string>(kind, file.Replace('\\', '/')));
                                }
                            }
                        }
                    }
                }
                return m_objectFiles;
            }
        }

        /// <summary>
        /// The DatabaseKey of a definition file whose root element has the given name, or null.
        /// </summary>
        private static string ReadDatabaseKey(string file, string rootName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlElement root = doc.DocumentElement;
                if (root == null || root.Name != rootName)
                {
                    return null;
                }
                XmlElement keyElm = root["DatabaseKey"];
                return keyElm != null ? keyElm.InnerText : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The one DesignerDatabase of the program, reading the DesignerData folder beside the exe.
    /// </summary>
    public static class DesignerDatabaseInstance
    {
        private static DesignerDatabase s_instance = null;
        private static readonly object s_lock = new object();

        public static DesignerDatabase instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new DesignerDatabase(
                        Common.DesignerDirectory.DesignerDiscDirPath,
                        Common.DesignerDirectory.AppDiscDirPath,
                        Common.DesignerDirectory.StyleDirPath);
                }
                return s_instance;
            }
        }
    }
}
