/*
 * Represents one member of a link group: a group number, a device GUID and an address string,
 * identified by device and address together. Save writes these as attributes of an Item element
 * and Load reads them back, and both clear the modify flag.
 */
using System;
using System.Xml;
using Northwoods.Go;
using Designer.Core;

namespace Designer.Memory
{
	/// <summary>
	/// Persistent リンクグループアイテムクラス
	/// </summary>
	[Serializable]
	public class LinkGroupItem : Info
	{
		private int m_no;
		public int No
		{
			get { return m_no; }
		}
		private Guid m_devUID = Guid.Empty;
		public Guid DevUID
		{
			get { return m_devUID; }
		}
		private String m_addr = "";
		public String Address
		{
			get { return m_addr; }
		}
		public String ItemID
		{
			// The unique ID is the GUID in braces, a slash, then the address. LocalDatabase
			// matches items in a summary group by this key, so the same address on different
			// devices stays distinct, while the group number plays no part in it.
			get { return m_devUID.ToString("B") + "/" + Address; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="no">リンクグループ番号</param>
		/// <param name="devUID">デバイスUID</param>
		/// <param name="addr">アドレス</param>
		public LinkGroupItem(Info parent, int no, Guid devUID, string addr) : base(parent)
		{
			m_no = no;
			m_devUID = devUID;
			m_addr = addr;
			SetUniqID(ItemID);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		public LinkGroupItem(Info parent) : base(parent)
		{
		}
		/// <summary>
		/// 廃棄
		/// </summary>
		public override void Dispose()
		{
		}
		/// <summary>
		/// 保存
		/// </summary>
		/// <param name="parentElm">親エレメント</param>
		/// <returns>保存の結果</returns>
		public bool Save(XmlElement parentElm)
		{
			bool ret = true;
			XmlElement elm = parentElm.OwnerDocument.CreateElement(DatabaseDefine.ELM_KEY_ITEM);

			elm.SetAttribute(DatabaseDefine.ATTR_KEY_NO, m_no.ToString());
			elm.SetAttribute(DatabaseDefine.ATTR_KEY_DEVUID, m_devUID.ToString("B"));
			elm.SetAttribute(DatabaseDefine.ATTR_KEY_ADDR, m_addr);
			parentElm.AppendChild(elm);
			ResetModify();
			return ret;
		}

		/// <summary>
		/// 読込
		/// </summary>
		/// <param name="elm">エレメント</param>
		/// <returns>読込の結果</returns>
		public bool Load(XmlElement elm)
		{
			bool ret = true;
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_NO))
			{
				m_no = int.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_NO].Value);
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_DEVUID))
			{
				// Guid.Parse accepts the brace form that Save writes. A malformed value throws out
				// of Load.
				m_devUID = Guid.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_DEVUID].Value);
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_ADDR))
			{
				m_addr = elm.Attributes[DatabaseDefine.ATTR_KEY_ADDR].Value;
			}
			// The ID is rebuilt only after all three attributes are read, because it depends on
			// both the GUID and the address.
			SetUniqID(ItemID);
			ResetModify();
			return ret;
		}
	}
}
