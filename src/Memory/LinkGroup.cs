/*
 * Models persistent link groups and an address-keyed exception parameter. A LinkGroup holds a
 * number, an address, label, enable, type and mode settings, plus a collection of LinkGroupItem
 * children. It writes itself and those children to a LinkGroup XML element and reads them back,
 * clearing the modify flags at both levels after each pass. It reports changes by checking its own
 * flag, then the item collection, then each item. SumLinkGroup is the merged entry that
 * LocalDatabase builds from the first device having a given group number. It compares that
 * number's groups across all supported devices and keeps the combined difference flags in
 * DiffState.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Northwoods.Go;
using Designer.Core;
using Designer.UI;

namespace Designer.Memory
{
	/// <summary>
	/// Persistent コールトリガ例外パラメータクラス
	/// </summary>
	[Serializable]
	public class CptLinkGroupExeptionPrm : Info
	{
		private Guid m_linkUID = Guid.Empty;
		public Guid LinkUID
		{
			get { return m_linkUID; }
		}
		private String m_addr = "";
		public String Address
		{
			get { return m_addr; }
		}
		private String m_type = "";
		public String Type
		{
			get { return m_type; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="linkUID">リンクグループUID</param>
		/// <param name="addr">アドレス</param>
		/// <param name="type">タイプ(INHIBITのみ)</param>
		public CptLinkGroupExeptionPrm(Info parent, Guid linkUID, string addr, string type) : base(parent)
		{
			m_linkUID = linkUID;
			m_addr = addr;
			m_type = type;

			// The address alone becomes the unique ID, so two instances with the same address but
			// different link UIDs get the same ID.
			SetUniqID(m_addr);
		}

	}

	/// <summary>
	/// Persistent リンクグループクラス
	/// </summary>
	[Serializable]
	public class LinkGroup : Info
	{
		private int m_no;
		public int No
		{
			get { return m_no; }
		}
		/// <summary>
		/// This is the initial address when the parent-only constructor is used. Load replaces it
		/// only if the element carries an addr attribute.
		/// </summary>
		private String m_addr = "512";
		public String Addr
		{
			get { return m_addr; }
		}
		private String m_label = "";
		public String Label
		{
			get { return m_label; }
			set {
				m_label = value;
				// Each notifying setter passes the property name, taken from the lambda, to
				// CallSetNotify, so renaming the property also renames the notification. The
				// constructors and Load write the fields directly and raise nothing.
				this.CallSetNotify(Utility.GetPropName(() => this.Label), null, true);
			}
		}
		private Boolean m_enable;
		public Boolean Enable
		{
			get { return m_enable; }
			set {
				m_enable = value;
				this.CallSetNotify(Utility.GetPropName(() => this.Enable), null, true);
			}
		}
		private int m_type;
		public int Type
		{
			get { return m_type; }
			set {
				m_type = value;
				this.CallSetNotify(Utility.GetPropName(() => this.Type), null, true);
			}
		}
		private int m_mode;
		public int Mode
		{
			get { return m_mode; }
			set {
				m_mode = value;
				this.CallSetNotify(Utility.GetPropName(() => this.Mode), null, true);
			}
		}
		private Infos<LinkGroupItem> m_items;
		public Infos<LinkGroupItem> Items
		{
			get { return m_items; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="no">リンクグループ番号</param>
		/// <param name="addr">アドレス</param>
		/// <param name="label">ラベル</param>
		/// <param name="enable">有効</param>
		/// <param name="type">動作タイプ</param>
		/// <param name="mode">表示モード</param>
		public LinkGroup(Info parent, int no, string addr, string label, Boolean enable, int type, int mode) : base(parent)
		{
			m_no = no;
			m_addr = addr;
			m_label = label;
			m_enable = enable;
			m_type = type;
			m_mode = mode;
			m_items = new Designer.Core.Infos<LinkGroupItem>();
			// The group number, as decimal text, is the unique ID that collections and
			// LocalDatabase look groups up by. For example, no = 5 gives "5".
			SetUniqID(m_no.ToString());
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		public LinkGroup(Info parent) : base(parent)
		{
			// This form is meant to be followed by Load. Until then the number stays 0 and no
			// unique ID is set.
			m_items = new Designer.Core.Infos<LinkGroupItem>();
		}
		/// <summary>
		/// 廃棄
		/// </summary>
		public override void Dispose()
		{
			m_items.Dispose();
			// After this the group holds no item collection, so it must not be saved, loaded or
			// queried for modification again.
			m_items = null;
		}
		/// <summary>
		/// 保存
		/// </summary>
		/// <param name="parentElm">親エレメント</param>
		/// <returns>保存の結果</returns>
		public bool Save(XmlElement parentElm)
		{
			bool ret = true;
			XmlElement elm = parentElm.OwnerDocument.CreateElement(DatabaseDefine.ELM_KEY_LINKGROUP);

			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_NO, m_no.ToString());
			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_ADDR, m_addr);
			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_LABEL, m_label);
			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_ENABLE, m_enable.ToString());
			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_TYPE, m_type.ToString());
			 elm.SetAttribute(DatabaseDefine.ATTR_KEY_MODE, m_mode.ToString());

			foreach(LinkGroupItem item in m_items)
			{
				// ret is ANDed with each item's result. One failing item makes the whole save
				// report false, but later items are still written and the element is still
				// appended.
				ret &= item.Save(elm);
			}
			// Flags are cleared only after every child has been written, so GetModify reports no
			// change right after a save.
			m_items.ResetModify();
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
			// Every attribute is optional: a missing one leaves the field's current value. A
			// present but malformed number or boolean makes int.Parse or Boolean.Parse throw out
			// of this method.
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_NO))
			{
				m_no = int.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_NO].Value);
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_ADDR))
			{
				m_addr = elm.Attributes[DatabaseDefine.ATTR_KEY_ADDR].Value;
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_LABEL))
			{
				m_label = elm.Attributes[DatabaseDefine.ATTR_KEY_LABEL].Value;
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_ENABLE))
			{
				m_enable = Boolean.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_ENABLE].Value);
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_TYPE))
			{
				m_type = int.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_TYPE].Value);
			}
			if (elm.HasAttribute(DatabaseDefine.ATTR_KEY_MODE))
			{
				m_mode = int.Parse(elm.Attributes[DatabaseDefine.ATTR_KEY_MODE].Value);
			}
			// The ID is set after parsing so it reflects the loaded number. If no attribute was
			// present, the ID is "0".
			SetUniqID(m_no.ToString());

			// アイテムの読込
			XmlElement itemElm;
			LinkGroupItem item;
			// Items are added to the existing collection, which is not cleared here, so Load
			// expects a freshly constructed group.
			foreach(XmlNode node in elm.GetElementsByTagName(DatabaseDefine.ELM_KEY_ITEM))
			{
				itemElm = node as XmlElement;
				item = new LinkGroupItem(this);
				item.Load(itemElm);
				m_items.AddInfo(item);
			}
			// Clearing the flags after the additions keeps the items just loaded from being
			// reported as modifications by GetModify.
			m_items.ResetModify();

			ResetModify();
			return ret;
		}

		/// <summary>
		/// 変更有無を判定
		/// </summary>
		/// <returns>変更有無</returns>
		public override bool GetModify()
		{
			// The check short-circuits in three stages: this object's own flag, then the
			// collection's flag, then each item until the first modified one is found.
			bool ret = base.GetModify();
			if (!ret)
			{
				ret = m_items.GetModify();
			}
			if(!ret)
			{
				foreach(LinkGroupItem item in m_items)
				{
					ret = item.GetModify();
					if (ret)
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// 登録済み判定
		/// </summary>
		/// <param name="devUID"></param>
		/// <param name="addr"></param>
		/// <returns></returns>
		public bool IsAlreadyExist(Guid devUID, string addr)
		{
			bool ret = false;
			foreach (LinkGroupItem item in m_items)
			{
				// A match needs both the exact address string, compared case-sensitively, and the
				// same device GUID.
				if (item.Address == addr && item.DevUID == devUID)
				{
					ret = true;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// データ設定
		/// </summary>
		/// <param name="addr"></param>
		/// <param name="label"></param>
		/// <param name="enable"></param>
		/// <param name="type"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		public bool SetData(string addr, string label, Boolean enable, int type, int mode)
		{
			bool ret = true;
			// The address goes straight into the field with no notification. The other four values
			// go through their notifying setters, and only when they differ, so unchanged values
			// raise nothing. The method returns true in every case.
			if (m_addr != addr) m_addr = addr;
            if (this.Label != label) this.Label = label;
            if (this.Enable != enable) this.Enable = enable;
            if (this.Type != type) this.Type = type;
            if (this.Mode != mode) this.Mode = mode;
            return ret; 
		}

		public DIFF_STATE Diff(LinkGroup linkGroup)
		{
			// Compares label, enable, type and mode, but not number or address, and ORs in one
			// flag per mismatch. For example, differing label and mode gives DiffLabel | DiffMode
			// = 0x0009. A null argument yields NoDifference.
			DIFF_STATE ret = DIFF_STATE.NoDifference;
			if (linkGroup != null)
			{
				if (linkGroup.Label != this.Label)
				{
					ret |= DIFF_STATE.DiffLabel;
				}
				if (linkGroup.Enable != this.Enable)
				{
					ret |= DIFF_STATE.DiffEnable;
				}
				if (linkGroup.Type != this.Type)
				{
					ret |= DIFF_STATE.DiffType;
				}
				if (linkGroup.Mode != this.Mode)
				{
					ret |= DIFF_STATE.DiffMode;
				}
			}
			return ret;
		}
		/// <summary>
		/// These are bit flags combined with OR, and CPL_SAME is another name for 0. DiffLinkGpNum
		/// sits at bit 16, apart from the per-field bits, and in this document only
		/// SumLinkGroup.Diff sets it.
		/// </summary>
		public enum DIFF_STATE
		{
			NoDifference = 0x0000, // 変更なし
			CPL_SAME     = NoDifference,
			DiffLabel    = 0x0001, // ラベル相違あり
			DiffEnable   = 0x0002, // 有効状態相違あり
			DiffType     = 0x0004, // 動作タイプ相違あり
			DiffMode     = 0x0008, // 表示モード相違あり
			DiffLinkGpNum = 0x00010000, // リンクグループ小数相違
		};
	}


	/// <summary>
	/// Persistent Sumリンクグループクラス
	/// </summary>
	[Serializable]
	public class SumLinkGroup : LinkGroup
	{
		/// <summary>
		/// Holds the result of the most recent Diff() call.
		/// </summary>
		LinkGroup.DIFF_STATE m_diffState;
		public LinkGroup.DIFF_STATE DiffState
		{
			get { return m_diffState; }
			set
			{
				m_diffState = value;
				this.CallSetNotify(Utility.GetPropName(() => this.DiffState), null, true);
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="no">リンクグループ番号</param>
		/// <param name="addr">アドレス</param>
		/// <param name="label">ラベル</param>
		/// <param name="enable">有効</param>
		/// <param name="type">動作タイプ</param>
		/// <param name="mode">表示モード</param>
		public SumLinkGroup(Info parent, int no, string addr, string label, Boolean enable, int type, int mode) : base(parent, no, addr, label, enable, type, mode)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		public SumLinkGroup(Info parent, LinkGroup linkGroup) : base(parent, linkGroup.No, linkGroup.Addr, linkGroup.Label, linkGroup.Enable, linkGroup.Type, linkGroup.Mode)
		{
		}

		/// <summary>
		/// 廃棄
		/// </summary>
		public override void Dispose()
		{
		}

		public LinkGroup.DIFF_STATE Diff()
		{
			// Returns NoDifference when the parent is not a LocalDatabase.
			DIFF_STATE ret = DIFF_STATE.NoDifference;
			LocalDatabase local = Parent as LocalDatabase;
			if (local != null)
			{
				// The first supported device that has a group with this number becomes the
				// reference. Each later device's group with the same number is compared against
				// it, and the flags are ORed together. The summary's own settings are never
				// compared, only the devices' groups against each other.
				int sameCnt = 0; // 含まれている種別の数
				LinkGroup linkGroup = null;
				foreach (Device dev in local.SupportedDevices)
				{
					if (linkGroup == null)
					{
					    linkGroup = dev.LinkGroups.FindInfo(this.No.ToString());
						if (linkGroup != null)
						{
							sameCnt++;
						}
					}
					else
					{
					    LinkGroup link = dev.LinkGroups.FindInfo(this.No.ToString());
						if (link != null)
						{
                            ret |=  linkGroup.Diff(link);
							sameCnt++;
						}
					}
				}
				// Counting how many devices have the group detects a partial spread. For example,
				// with three supported devices, the group present on two and their labels
				// differing, the result is DiffLabel | DiffLinkGpNum = 0x00010001. If no device
				// has the group, no count flag is added.
				if (local.SupportedDevices.Count != sameCnt &&
					sameCnt != 0)
				{
					ret |= DIFF_STATE.DiffLinkGpNum; // リンクグループ小数不一致
				}
			}

			// DiffState is assigned only when the result changed, so its notification fires only
			// on an actual change.
			if (m_diffState != ret)
			{
				this.DiffState = ret;
			}
			return ret;
		}
	}
}
