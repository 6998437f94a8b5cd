/*
 * Reads the shared description of a designer object (database key, names, type, category, pack,
 * offsets, and tree and stamp values) from an XML definition file whose path is fixed at
 * construction. Build fills these fields. Subclasses extend Build and add style handling through
 * the virtual SaveStyle, LoadStyle and ResetStyle, which here do nothing and return true. Style
 * entries that a subclass does not recognize are kept in a dictionary so they can be written back.
 * Default rebuilds a fresh instance of the same runtime type from the same file, and GetInfo
 * flattens the fields into a key/value map.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Designer.Database
{
	public class DBObject
	{
		/// <summary>
		/// Root element name that Build looks for in a definition file. Subclasses also use it as
		/// the root of saved style files and as a folder name in their style paths.
		/// </summary>
		public const string TAG_ROOT = "Object";
		private const string TAG_DBKEY = "DatabaseKey";
		private const string TAG_INTERNAL_NAME = "InternalName";
		private const string TAG_NAME = "Name";
		private const string TAG_TYPE = "Type";
		private const string TAG_CATEGORY = "Category";
		private const string TAG_PACK = "Pack";
		private const string TAG_OFFSET_X = "OffsetX";
		private const string TAG_OFFSET_Y = "OffsetY";
		private const string TAG_OBJ_TREE_TYPE = "ObjectTreeType";
		private const string TAG_OBJ_STAMP_TYPE = "ObjectStampType";
		private const string ATTR_ALIAS = "alias";

		/// <summary>
		/// Build copies the ObjectTreeType and ObjectStampType element text unchanged, so these
		/// constants are only the starting values and any other text is kept as read.
		/// </summary>
		private const string OBJ_TREE_TYPE_ENABLE = "";
		private const string OBJ_TREE_TYPE_DISABLE = "disable";
		private const string OBJ_TREE_TYPE_HIDE = "hide";
		
		private const string OBJ_STAMP_TYPE_VALID = "";
		private const string OBJ_STAMP_TYPE_INVALID = "invalid";

		public const string STYLE_FILE_NAME = "Object.xml";

		private string m_filePath = System.String.Empty;
		private string m_databaseKey = System.String.Empty;
		private string m_internalName = System.String.Empty;
		private string m_name = System.String.Empty;
		private string m_alias = System.String.Empty;
		private string m_type = System.String.Empty;
		private string m_category = System.String.Empty;
		private string m_pack = System.String.Empty;
		private int m_offsetX = 0;
		private int m_offsetY = 0;
		private string m_objTreeType = OBJ_TREE_TYPE_ENABLE;
		private string m_objStampType = OBJ_STAMP_TYPE_VALID;

		private DesignerDatabase m_database;

		/// <summary>
		/// Holds style elements that a subclass's LoadStyle does not recognize, keyed by element
		/// name; subclass SaveStyle writes them back after its own elements.
		/// </summary>
		private Dictionary<string, string> m_unknownStyleInfo = new Dictionary<string, string>();

		public virtual string DatabaseKey
		{
			get
			{
				return m_databaseKey;
			}
		}
		public virtual string FilePath
		{
			get
			{
				return m_filePath;
			}
		}
		public virtual string InternalName
		{
			get
			{
				return m_internalName;
			}
		}
		public virtual string Name
		{
			get
			{
				return m_name;
			}
		}
		public virtual string Type
		{
			get
			{
				return m_type;
			}
		}
		public virtual string Category
		{
			get
			{
				return m_category;
			}
		}
		public virtual string Alias
		{
			get
			{
				return m_alias;
			}
		}
		public string Pack
		{
			get
			{
				return m_pack;
			}
		}
		public int OffsetX
		{
			get
			{
				return m_offsetX;
			}
		}
		public int OffsetY
		{
			get
			{
				return m_offsetY;
			}
		}
		public string ObjectTreeType
		{
			get
			{
				return m_objTreeType;
			}
		}
		public string ObjectStampType
		{
			get
			{
				return m_objStampType;
			}
		}
		public DesignerDatabase Database
		{
			get
			{
				return m_database;
			}
		}
		/// <summary>
		/// Creates a new object of the same runtime type from the same definition file and builds
		/// it, giving the values as defined before any style file is applied, since LoadStyle is
		/// not called. Returns null when construction or Build fails, including when the type lacks
		/// a (string, DesignerDatabase) constructor, because CreateInstance then throws.
		/// </summary>
		public DBObject Default
		{
			get
			{
				DBObject dbObject = null;
				try
				{
					dbObject = (DBObject) Activator.CreateInstance(GetType(), new object[] { m_filePath, m_database });
					if (dbObject == null)
					{
						return null;
					}
					if (!dbObject.Build())
					{
						return null;
					}
				}
				catch (System.Exception)
				{
					return null;
				}
				return dbObject;
			}
		}

		/// <summary>
		/// With a null database or a path that does not exist, the object keeps an empty FilePath
		/// and a null Database, so a later Build returns false at its file check.
		/// </summary>
		public DBObject(string path, DesignerDatabase database)
		{
			if (database == null)
			{
				return;
			}
			if (!System.IO.File.Exists(path))
			{
				return;
			}
			
			m_filePath = path;
			m_database = database;
		}

		/// <summary>
		/// Only DatabaseKey, Name, Type and Category are required; if any is missing, this returns
		/// false before changing any field. Elements are found by tag name anywhere under the first
		/// Object element, using the first match in document order. Any load or parse exception
		/// gives false.
		/// </summary>
		public virtual bool Build()
		{
			try
			{
				if (!System.IO.File.Exists(FilePath))
				{
					return false;
				}

				// Create file to build.

				XmlDocument xmlDocument = new XmlDocument();
				if (xmlDocument == null)
				{
					return false;
				}

				// Load file.

				xmlDocument.Load(FilePath);

				// Load data.

				XmlElement xmlRootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (xmlRootElement == null)
				{
					return false;
				}
				XmlElement xmlDBKey = xmlRootElement.GetElementsByTagName(TAG_DBKEY)[0] as XmlElement;
				XmlElement xmlInternalName = xmlRootElement.GetElementsByTagName(TAG_INTERNAL_NAME)[0] as XmlElement;
				XmlElement xmlName = xmlRootElement.GetElementsByTagName(TAG_NAME)[0] as XmlElement;
				XmlElement xmlType = xmlRootElement.GetElementsByTagName(TAG_TYPE)[0] as XmlElement;
				XmlElement xmlCategory = xmlRootElement.GetElementsByTagName(TAG_CATEGORY)[0] as XmlElement;
				XmlElement xmlPack = xmlRootElement.GetElementsByTagName(TAG_PACK)[0] as XmlElement;
				XmlElement xmlOffsetX = xmlRootElement.GetElementsByTagName(TAG_OFFSET_X)[0] as XmlElement;
				XmlElement xmlOffsetY = xmlRootElement.GetElementsByTagName(TAG_OFFSET_Y)[0] as XmlElement;
				XmlElement xmlObjTreeType = xmlRootElement.GetElementsByTagName(TAG_OBJ_TREE_TYPE)[0] as XmlElement;
				XmlElement xmlObjStampType = xmlRootElement.GetElementsByTagName(TAG_OBJ_STAMP_TYPE)[0] as XmlElement;
				if (xmlDBKey == null || xmlName == null || xmlType == null || xmlCategory == null)
				{
					return false;
				}
				m_databaseKey = xmlDBKey.InnerText;
				m_name = xmlName.InnerText;
				m_type = xmlType.InnerText;
				m_category = xmlCategory.InnerText;
				// The alias is read only from an attribute on the Name element; without that
				// attribute, Alias keeps its previous value.
				if (xmlName.HasAttribute(ATTR_ALIAS))
				{
					m_alias = xmlName.Attributes[ATTR_ALIAS].Value;
				}
				if (xmlInternalName != null)
				{
					m_internalName = xmlInternalName.InnerText;
				}
				else
				{
					m_internalName = m_name;
				}
				if (xmlPack != null)
				{
					m_pack = xmlPack.InnerText;
				}
				// TryParse sets its out argument to 0 on failure, so text such as "abc" resets the
				// offset to 0, while a missing element leaves the previous value.
				if (xmlOffsetX != null)
				{
					Int32.TryParse(xmlOffsetX.InnerText, out m_offsetX);
				}
				if (xmlOffsetY != null)
				{
					Int32.TryParse(xmlOffsetY.InnerText, out m_offsetY);
				}
				if (xmlObjTreeType != null)
				{
					m_objTreeType = xmlObjTreeType.InnerText;
				}
				if (xmlObjStampType != null)
				{
					m_objStampType = xmlObjStampType.InnerText;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Inserts or overwrites, so a repeated key keeps its last value; it always returns true.
		/// </summary>
		protected bool AddUnknownStyle(string key, string value)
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

		/// <summary>
		/// Returns the dictionary itself, not a copy, so changes made by a caller alter what
		/// subclass SaveStyle later writes.
		/// </summary>
		protected Dictionary<string, string> GetUnknownStyleInfo()
		{
			return m_unknownStyleInfo;
		}

		/// <summary>
		/// Reads an XML file. A missing or unreadable file gives false and a null document.
		/// </summary>
		protected bool LoadXmlDocument(string path, out XmlDocument doc)
		{
			doc = null;
			if (!System.IO.File.Exists(path))
			{
				return false;
			}
			try
			{
				XmlDocument loaded = new XmlDocument();
				loaded.Load(path);
				doc = loaded;
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Scans dbObjs in order and returns the first object whose DatabaseKey equals dbKey.
		/// Returns null on no match, an empty key or a null list; it reads no state of this
		/// instance.
		/// </summary>
		public DBObject FindDBObject(string dbKey, List<DBObject> dbObjs)
		{
			if (dbKey == System.String.Empty || dbObjs == null)
			{
				return null;
			}

			foreach (DBObject dbObj in dbObjs)
			{
				if (dbObj.DatabaseKey != dbKey)
				{
					continue;
				}
				return dbObj;
			}
			return null;
		}

		public virtual bool SaveStyle()
		{
			return true;
		}

		public virtual bool LoadStyle()
		{
			return true;
		}

		public virtual bool ResetStyle()
		{
			return true;
		}

		/// <summary>
		/// Pack, tree type and stamp type are added only when non-empty, so the enabled and valid
		/// defaults leave those keys out; alias, internal name and offsets are never included.
		/// </summary>
		public virtual Dictionary<string, object> GetInfo()
		{
			Dictionary<string, object> objInfo = new Dictionary<string, object>();
			objInfo.Add("object_db_key", m_databaseKey);
			objInfo.Add("name", m_name);
			objInfo.Add("object_type", m_type);
			objInfo.Add("category", m_category);
			if (m_pack != System.String.Empty)
			{
				objInfo.Add("object_pack_name", m_pack);
			}
			if (m_objTreeType != System.String.Empty)
			{
				objInfo.Add("object_tree_type", m_objTreeType);
			}
			if (m_objStampType != System.String.Empty)
			{
				objInfo.Add("object_stamp_type", m_objStampType);
			}
			return objInfo;
		}
	}
}
