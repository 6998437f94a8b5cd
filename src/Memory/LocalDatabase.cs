/*
 * Holds one system's in-memory database: its devices, the parameter groups and link groups merged
 * across those devices, the CptLinkGroup collection, and a list of registered controller objects.
 * Load reads designer_system<N>.xml from a folder, builds each Device, then merges every device's
 * parameter groups and link groups into summary entries keyed by group ID or number. Save writes
 * only devices whose names the global application settings list as supported, and only clears the
 * modify flags of the rest. When the last device is deleted, both summary collections are emptied
 * and each removed link group is announced through a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Designer.Core;
using Designer.UI;
using System.IO;

namespace Designer.Memory
{
	/// <summary>
	/// Persistent ローカルデータベースクラス
	/// </summary>
	[Serializable]
	public class LocalDatabase : Info
	{
		private int m_system_no;
		public int SystemNo
		{
			get { return m_system_no; }
		}
		private Infos<Device> m_devices;
		public Infos<Device> Devices
		{
			get { return m_devices; }
		}
		private Infos<SumParameterGroup> m_prmGroups;
		public Infos<SumParameterGroup> ParameterGroups
		{
			get { return m_prmGroups; }
		}
		private Infos<SumLinkGroup> m_linkGroups;
		public Infos<SumLinkGroup> LinkGroups
		{
			get { return m_linkGroups; }
		}
		private Infos<CptLinkGroup> m_cptLinkGroups;
		public Infos<CptLinkGroup> CptLinkGroups
		{
			get { return m_cptLinkGroups; }
		}

		/// <summary>
		/// This list is untyped. The lookups below find entries either by exact runtime type or by
		/// is-checks for DiagramView and DiagramDoc.
		/// </summary>
		private Infos<object> m_ctrls;
		public Infos<object> Controllers
		{
			get { return m_ctrls; }
		}
		/// <summary>
		/// This is where NextNoLinkGroup starts its search. It is saved and loaded as the
		/// nextLinkNo attribute on the root.
		/// </summary>
		private int m_NextLinkNo;
		private bool m_busy;
		public bool Busy
		{
			get { return m_busy; }
			set { m_busy = value; }
		}
		/// <summary>
		/// Each access builds a new list by filtering Devices against the supported device names
		/// held by the global database instance. UnsupportedDevices applies the negated test, so
		/// for the same settings the two lists split Devices between them.
		/// </summary>
		public List<Device> SupportedDevices
		{
			get
			{
				GlobalDatabase global = GlobalDatabaseInstance.instance();
				List<Device> list = new List<Device>();
				foreach (Device device in this.Devices)
				{
					if(global.Application.SupportedDevices.Contains(device.Name))
					{
						list.Add(device);
					}
				}
				return list;
			}
		}
		public List<Device> UnsupportedDevices
		{
			get
			{
				GlobalDatabase global = GlobalDatabaseInstance.instance();
				List<Device> list = new List<Device>();
				foreach (Device device in this.Devices)
				{
					if (!global.Application.SupportedDevices.Contains(device.Name))
					{
						list.Add(device);
					}
				}
				return list;
			}
		}
		/// <summary>
		/// User Block画面の操作禁止状態かどうか調べる
		/// </summary>
		public bool ViewUserBlockLock
		{
			get
			{
				bool ret = false;
				// GetControllerObjects matches the exact type, so objects of a class derived from
				// DiagramView are not checked here.
				List<object> views = this.GetControllerObjects(typeof(DiagramView));
				foreach (object view in views)
				{
					if (view is DiagramView)
					{
						DiagramView v = view as DiagramView;
						if (v.UserBlockLock)
						{
							ret = true;
							break;
						}
					}
				}
				return ret;
			}
		}

	    private string m_pincode = String.Empty;
	    public string PINCode
	    {
	        get { return m_pincode; }
	        set
	        {
                m_pincode = value;
                this.CallSetNotify(Utility.GetPropName(() => this.PINCode), null, true);
	        }
	    }

        private bool m_cptLinkActive = false;
        public bool CptLinkActive
        {
            get { return m_cptLinkActive; }
            set
            {
                m_cptLinkActive = value;
                this.CallSetNotify(Utility.GetPropName(() => this.CptLinkActive), null, false);
            }
        }

        private Guid m_curCptLink = Guid.Empty;
        public Guid CurCptLink
        {
            get { return m_curCptLink; }
            set
            {
                m_curCptLink = value;
                this.CallSetNotify(Utility.GetPropName(() => this.CurCptLink), null, false);
            }
        }

	    /// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="system_no">システム番号</param>
		public LocalDatabase(Info parent, int system_no) : base(parent)
		{
			m_system_no = system_no;
			m_devices = new Infos<Device>();
			m_prmGroups = new Infos<SumParameterGroup>();
			m_linkGroups = new Infos<SumLinkGroup>();
			m_cptLinkGroups = new Infos<CptLinkGroup>();

			m_ctrls = new Infos<object>();

		    m_pincode = String.Empty;
            
            m_cptLinkActive = false;
            m_curCptLink = Guid.Empty;

			// The same handler is detached in Dispose. Removing it relies on two delegates for the
			// same method and instance comparing equal.
			m_devices.DelNotify += new DelEventHandler(Device_DelNotify);
		}

		/// <summary>
		/// 廃棄
		/// </summary>
		public override void Dispose()
		{
			// The handler is detached first, so no deletion raised while the collections are torn
			// down reaches Device_DelNotify.
			m_devices.DelNotify -= new DelEventHandler(Device_DelNotify);
			m_devices.Dispose();
			m_devices = null;
			m_prmGroups.Dispose();
			m_prmGroups = null;
			m_linkGroups.Dispose();
			m_linkGroups = null;
			m_cptLinkGroups.Dispose();
			m_cptLinkGroups = null;
			m_ctrls.Clear();
			m_ctrls = null;
		}

		/// <summary>
		/// ファイル削除
		/// </summary>
		/// <param name="path">パス</param>
		/// <returns>削除の結果</returns>
		public bool ClearFile(String path)
		{
			bool ret = true;

			try
			{
				// The path has the same form Save and Load use. For example, path "data" with
				// system 2 gives "data/designer_system2.xml". A missing file counts as success,
				// and any exception while deleting yields false.
				string target = path + "/designer_system" + m_system_no.ToString() + ".xml";
				if(File.Exists(target))
				{
					File.Delete(target);
				}
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// 保存
		/// </summary>
		/// <param name="path">パス</param>
		/// <returns>保存の結果</returns>
		public bool Save(String path)
		{
			bool ret = true;

			try
			{
				XmlDocument doc =  new XmlDocument();
				XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
				XmlElement root = doc.CreateElement(DatabaseDefine.ELM_KEY_LOCAL_ROOT);
				// Besides the devices, the root carries only the system number, the next-link
				// counter and the PIN code.
				root.SetAttribute(DatabaseDefine.ATTR_KEY_SYSTEM_NO, m_system_no.ToString());
				root.SetAttribute(DatabaseDefine.ATTR_KEY_NEXT_LINK_NO, m_NextLinkNo.ToString());
                root.SetAttribute(DatabaseDefine.ATTR_KEY_USERBLOCK_PINCODE, m_pincode);

				// The summary parameter and link groups are not written, because Load rebuilds
				// them from each device's own groups. Unsupported devices are left out of the
				// file, yet their modify flags are cleared below, so GetModify stops reporting
				// them.
				foreach(Device device in SupportedDevices)
				{
					device.Save(root);
				}
				foreach (Device ed in UnsupportedDevices)
				{
					ed.ResetModify();
				}
				m_devices.ResetModify();
				doc.AppendChild(dec);
				doc.AppendChild(root);
				// The document goes to disk only after the whole tree is built. Any exception
				// along the way skips this object's ResetModify and returns false.
				doc.Save(path + "/designer_system" + m_system_no.ToString() + ".xml");
				ResetModify();
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}
		/// <summary>
		/// 読込
		/// </summary>
		/// <param name="path">パス</param>
		/// <returns>読込の結果</returns>
		public bool Load(String path)
		{
			bool ret = true;
			try
			{

				String source = path + "/designer_system" + m_system_no.ToString() + ".xml";
				// A missing file makes Load return false without touching any collection and skips
				// the merge, but ResetModify still runs.
				ret = new FileInfo(source).Exists;
				if(ret)
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, loading the document does not fetch external resources
					// such as a referenced DTD.
					doc.XmlResolver = null;
					doc.Load(source);
					// Only the first LocalDatabase element anywhere in the document is used.
					// Without one, Load returns false.
					XmlElement root = doc.GetElementsByTagName(DatabaseDefine.ELM_KEY_LOCAL_ROOT).Item(0) as XmlElement;

					if (root != null)
					{
						if (root.HasAttribute(DatabaseDefine.ATTR_KEY_SYSTEM_NO))
						{
							// The file's system attribute replaces the number given to the
							// constructor, even though that number chose which file was opened.
							m_system_no = int.Parse(root.Attributes[DatabaseDefine.ATTR_KEY_SYSTEM_NO].Value);
						}
						if (root.HasAttribute(DatabaseDefine.ATTR_KEY_NEXT_LINK_NO))
						{
							m_NextLinkNo = int.Parse(root.Attributes[DatabaseDefine.ATTR_KEY_NEXT_LINK_NO].Value);
						}
                        if (root.HasAttribute(DatabaseDefine.ATTR_KEY_USERBLOCK_PINCODE))
					    {
					        m_pincode = root.Attributes[DatabaseDefine.ATTR_KEY_USERBLOCK_PINCODE].Value;
					    }

						Device device;
						// Devices are appended to the current collection, which is not cleared
						// first.
						foreach(XmlNode node in root.GetElementsByTagName(DatabaseDefine.ELM_KEY_DEV))
						{
							device = new Device(this);
							device.Load(node as XmlElement);
							m_devices.AddInfo(device);
						}
						m_devices.ResetModify();
					}
					else
					{
						ret = false;
					}
				}

				if (ret)
				{
					SumParameterGroup sumPrmGrp;
					ParameterGroup prmGrp;
					ParameterGroupItem sumPrmGrpItem;
					ParameterGroupItem prmGrpItem;

					// パラメータセットのまとめ
					foreach(Device device in m_devices)
					{
						foreach(ParameterGroup group in device.PrmGroups)
						{
							prmGrp = group;
							sumPrmGrp = m_prmGroups.FindInfo(prmGrp.ID.ToString("B"));
							if (sumPrmGrp == null)
							{
								sumPrmGrp = new SumParameterGroup(this, prmGrp);
								m_prmGroups.AddInfo(sumPrmGrp);
							}
							foreach (ParameterGroupItem item in prmGrp.Items)
							{
								prmGrpItem = item;
								string id = prmGrpItem.ItemID;
								sumPrmGrpItem = sumPrmGrp.Items.FindInfo(id);
								if (sumPrmGrpItem == null)
								{
									// アイテムを考えられるだけコピー
									sumPrmGrpItem = prmGrpItem.Clone<ParameterGroupItem>(sumPrmGrp);
									sumPrmGrp.Items.AddInfo(sumPrmGrpItem);
								}
							}
							ParameterGroupPreset prmGrpPreset;
							SumParameterGroupPreset sumPrmGrpPreset;

							// プリセットのまとめ
							foreach (ParameterGroupPreset preset in prmGrp.Presets)
							{
								prmGrpPreset = preset;
								string no = prmGrpPreset.No.ToString();
								sumPrmGrpPreset = sumPrmGrp.Presets.FindInfo(no);
								// Presets are only reconciled with ones the summary already has,
								// matched by number; a preset number missing from the summary is
								// not added here. When labels differ and the summary label is
								// empty, the summary takes this device's label and fade time. A
								// non-empty summary label is left as it is.
								if (sumPrmGrpPreset != null)
								{
									if (prmGrpPreset.Label != sumPrmGrpPreset.Label)
									{
										if (sumPrmGrpPreset.Label == "")
										{
											sumPrmGrpPreset.Label = prmGrpPreset.Label;

											if (prmGrpPreset.FadeTime != sumPrmGrpPreset.FadeTime)
											{
												sumPrmGrpPreset.FadeTime = prmGrpPreset.FadeTime;
											}
										}
									}
								}
							}
						}
					}
					// リンクグループのまとめ
					foreach(Device device in m_devices)
					{
						LinkGroup linkGroup;
						foreach(LinkGroup group in device.LinkGroups)
						{
							linkGroup = group;
							// Link groups are keyed by number, and every loaded device takes part,
							// supported or not. The first device with number N supplies the
							// summary's settings, and later devices only add items. Differences
							// between devices are left to SumLinkGroup.Diff.
							SumLinkGroup sumLinkGroup = m_linkGroups.FindInfo(linkGroup.No.ToString());
							if (sumLinkGroup == null)
							{
								sumLinkGroup = new SumLinkGroup(this, linkGroup);
								m_linkGroups.AddInfo(sumLinkGroup);
							}
							foreach (LinkGroupItem item in linkGroup.Items)
							{
								LinkGroupItem linkGroupItem = item;
								string id = linkGroupItem.ItemID;
								LinkGroupItem sumLinkGroupItem = sumLinkGroup.Items.FindInfo(id);
								if (sumLinkGroupItem == null)
								{
									// 追加
									sumLinkGroupItem = linkGroupItem.Clone<LinkGroupItem>(sumLinkGroup);
									// The item is cloned under the summary group, so the summary
									// ends up with one entry per device-and-address pair across
									// all devices.
									sumLinkGroup.Items.AddInfo(sumLinkGroupItem);
								}
							}
						}
					}
				}
				// Resetting after the merge keeps the summaries built during Load from counting as
				// modifications.
				ResetModify();
			}
			catch (Exception)
			{
				// A parse or I/O failure at any point returns false and can leave the collections
				// partly filled.
				ret = false;
			}
			return ret;
		}
		public override bool GetModify()
		{
			// Checks this object's flag, then the device collection, then each device until one
			// reports a change. The summary collections and controllers are not consulted.
			bool ret = base.GetModify();
			if (!ret)
			{
				ret = m_devices.GetModify();
			}
			if(!ret)
			{
				foreach(Device device in m_devices)
				{
					ret = device.GetModify();
					if (ret)
					{
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// リンクグループ検索
		/// </summary>
		/// <param name="linkID"></param>
		/// <returns></returns>
		public SumLinkGroup GetLinkGroup(int linkID)
		{
			// Scans the summary link groups in order and returns the first with this number, or
			// null if there is none.
			SumLinkGroup ret = null;
			foreach(SumLinkGroup group in this.LinkGroups)
			{
				if (group.No == linkID)
				{
					ret = group;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// 新しいリンク番号(使っていないリンクNo)
		/// </summary>
		/// <returns></returns>
		public int NextNoLinkGroup()
		{
			// Starts at the stored counter and steps past numbers already used by a summary link
			// group, wrapping to 0 once the count passes 65535. The counter is then set one past
			// the number returned. For example, counter 3 with groups 3 and 4 present returns 5
			// and stores 6. The number is not reserved, so a caller must add the group itself.
			int next = m_NextLinkNo;
			bool exit = true;
			while (exit)
			{
				SumLinkGroup gp = m_linkGroups.FindInfo(next.ToString());
				if (gp != null)
				{
					next++;
					if(65535 < next) // No.8971 最大値60から65535に変更
					{
						next = 0;
					}
				}
				else
				{
					// 見つからなければ終了
					exit = false;
				}
			}
			m_NextLinkNo = next + 1;
			return next;
		}
	
		/// <summary>
		/// コントローラ取得
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public object GetControllerObject(Type type)
		{
			object ret = null;
			foreach (object ctrl in m_ctrls)
			{
				// The runtime type must equal the argument exactly, so derived types do not match.
				// The first hit is returned, or null if there is none.
				if (ctrl.GetType().Equals(type))
				{
					ret = ctrl;
					break;
				}
			}
			return ret;
		}
		/// <summary>
		/// コントローラリスト取得
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public List<object> GetControllerObjects(Type type)
		{
			// Uses the same exact-type match but collects every hit, giving an empty list when
			// nothing matches.
			List<object> ret = new List<object>();
			foreach (object ctrl in m_ctrls)
			{
				if (ctrl.GetType().Equals(type))
				{
					ret.Add(ctrl);
				}
			}
			return ret;
		}
		/// <summary>
		/// コントロール検索(DiagramView)
		/// </summary>
		/// <param name="devUID">デバイスUID</param>
		/// <returns>DiagramView</returns>
		public DiagramView GetControllerDiagramView(Guid devUID)
		{
            DiagramView ret = null;
            foreach (object obj in this.Controllers)
            {
                // Unlike the type lookups, the is-check also accepts derived view types. The first
                // view whose device ID equals devUID is returned, or null.
                if (obj is DiagramView)
                {
                    DiagramView d = obj as DiagramView;
                    if (d.Device.ID == devUID)
                    {
                        ret = d;
                        break;
                    }
                }
            }
			return ret;
		}
		/// <summary>
		/// コントロール検索(DiagramDoc)
		/// </summary>
		/// <param name="devUID">デバイスUID</param>
		/// <returns>DiagramDoc</returns>
		public DiagramDoc GetControllerDiagramDoc(Guid devUID)
		{
            DiagramDoc ret = null;
            foreach (object obj in this.Controllers)
            {
                // This lookup works like the DiagramView one but for documents, returning the
                // first whose device ID matches, or null.
                if (obj is DiagramDoc)
                {
                    DiagramDoc doc = obj as DiagramDoc;
                    if (doc.Device.ID == devUID)
                    {
                        ret = doc;
                        break;
                    }
                }
            }
			return ret;
		}
        
        private void Device_DelNotify(object sender, InfoEventArgs e)
        {
            // Acts only when the deletion left no devices; while any device remains, the summaries
            // are left as they are. Each summary collection is copied to a list first, so entries
            // are not removed from a collection that is being enumerated.
            if (m_devices.Count == 0)
            {
                // みんなが生きているデバイス共有情報を無くす
                List<SumParameterGroup> prmGroups = new List<SumParameterGroup>();
                foreach (SumParameterGroup info in this.m_prmGroups)
                {
                    prmGroups.Add(info);
                }
                foreach (SumParameterGroup info in prmGroups)
                {
                    m_prmGroups.DelInfo(info);
                }
                List<SumLinkGroup> linkGroups = new List<SumLinkGroup>();
                foreach (SumLinkGroup info in this.m_linkGroups)
                {
                    linkGroups.Add(info);
                }
                foreach (SumLinkGroup info in linkGroups)
                {
                    m_linkGroups.DelInfo(info);
                    var json_params = new Dictionary<string, object>();
                    json_params.Add("_venueNo", this.SystemNo);
                    json_params.Add("linkId", info.No);
                    // One notification goes out per removed link group, carrying the system number
                    // as _venueNo and the group number as linkId. Removed parameter groups send
                    // none.
                    Core.ConnecterInterface.ntf("ntf_DelLinkGroup", json_params);
                }
            }
        }

	}
	

}
