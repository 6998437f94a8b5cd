/*
 * Holds the in-memory model of a device configuration and reads and writes it as XML: devices,
 * with their cards, diagram objects, parameter groups (each with target items and presets) and
 * link groups, plus link-group items. Every type derives from Info and follows one pattern: it
 * registers a key with SetUniqID, reports edits through CallSetNotify, and clears its modified
 * flag with ResetModify after Save or Load. Device.Save and Device.Load drive the XML round trip
 * by calling each child's own Save or Load. GetModify overrides combine a node's own flag with the
 * flags of its collections and members. The Sum variants compare one parameter group or preset
 * across every supported device of a LocalDatabase and store the result as a set of flags.
 */
using Designer.Core;
using System;
using System.Globalization;
using System.Xml;

namespace Designer.Memory
{
    /// <summary>
    /// オブジェクトに係るクラス ユーザーブロック,コンポーネント
    /// </summary>
	[Serializable]
	public class DiagramObject : Info
    {
		private Guid m_id = Guid.Empty;
		private string m_name = "";
		private int m_type;
		private int m_no = 0;
        private object m_nodeInfo = null;
        /// <summary>
        /// Device.Save uses these values to write every user-block object before any component
        /// object; objects with any other type value are not written.
        /// </summary>
        public const int TYPE_COMPONENT		= 0;
		public const int TYPE_USERBLOCK		= 1;

        public Guid ID
        {
            get { return (m_id); }
        }

        public int Type
        {
            get { return (m_type); }
        }

        public string Name
        {
            get { return (m_name); }
        }

        public int No
        {
            get { return (m_no); }
        }

        public object NodeInfo
        {
            get { return (m_nodeInfo); }
            set
            {
                m_nodeInfo = value;
                CallSetNotify(Utility.GetPropName<object>(() => NodeInfo));
            }
        }

		/// <summary>
		/// The node info goes through the NodeInfo setter, so it raises a change notification,
		/// while the other fields are set directly. The key is the GUID in braced "B" form, the
		/// same form Save writes and lookups elsewhere pass to FindInfo.
		/// </summary>
		public DiagramObject(Info parent, Guid id, int type, string name, int no, object nodeInfo)
			: base(parent)
		{
			m_id = id;
			m_type = type;
			m_name = name;
			m_no = no;
			NodeInfo = nodeInfo;

			SetUniqID(m_id.ToString("B"));
		}

		/// <summary>
		/// Leaves the ID empty and the key unset until Load fills them; Device.Load uses this
		/// constructor.
		/// </summary>
		public DiagramObject(Info parent)
			: base(parent)
		{
		}

		public override void Dispose()
		{
            m_nodeInfo = null;
		}

		/// <summary>
		/// The label depends on the runtime type of the node info. A DiagramNodeInfo with label
		/// "Label" and No 30001 gives "Label [30001]", a DiagramUserBlockNodeInfo gives its label
		/// alone, and null or any other type gives an empty string.
		/// </summary>
		public string GetDisplayLabel()
        {
            if (m_nodeInfo is Designer.Core.DiagramNodeInfo)
            {
                Designer.Core.DiagramNodeInfo diagramNodeInfo = (m_nodeInfo as Designer.Core.DiagramNodeInfo);
                return (diagramNodeInfo.Label + " [" + m_no.ToString() + "]");
            }
            else if (m_nodeInfo is Designer.Core.DiagramUserBlockNodeInfo)
            {
                Designer.Core.DiagramUserBlockNodeInfo diagramNodeInfo = (m_nodeInfo as Designer.Core.DiagramUserBlockNodeInfo);
                return (diagramNodeInfo.Label);
            }

            return ("");
        }

        /// <summary>
        /// Writes one "Object" element with id, type, name and no. The node info is not written, so
        /// an object rebuilt by Load has null NodeInfo until it is set again.
        /// </summary>
        public bool Save(XmlElement parentElm)
        {
            bool ret = true;

            XmlElement devElm = parentElm.OwnerDocument.CreateElement("Object");
            devElm.SetAttribute("id", m_id.ToString("B"));
            devElm.SetAttribute("type", m_type.ToString());
            devElm.SetAttribute("name", m_name);
            devElm.SetAttribute("no", m_no.ToString());
            parentElm.AppendChild(devElm);

            ResetModify();

            return (ret);
        }
        /// <summary>
        /// Each attribute is optional; a missing one leaves the field at its current value.
        /// Guid.Parse and int.Parse throw on malformed text. The key is reset from the id read
        /// here, so it matches what the constructor with arguments would set.
        /// </summary>
        public bool Load(XmlElement elm)
        {
            bool ret = true;

            if (elm.HasAttribute("id"))
            {
                m_id = Guid.Parse(elm.Attributes["id"].Value);
            }

            if (elm.HasAttribute("type"))
            {
                m_type = int.Parse(elm.Attributes["type"].Value);
            }

            if (elm.HasAttribute("name"))
            {
                m_name = elm.Attributes["name"].Value;
            }

            if (elm.HasAttribute("no"))
            {
                m_no = int.Parse(elm.Attributes["no"].Value);
            }

            SetUniqID(m_id.ToString("B"));

            ResetModify();

            return (ret);
        }

        private void notifyDiagramNodeInfo(object sender,Designer.Core.InfoEventArgs e)
        {
            CallSetNotify();
        }
    }

    /// <summary>
    /// カード・オブジェクト情報、パラメータグループ、リンクグループ情報
    /// </summary>
    [Serializable]
    public class Device : Info
    {
        private Guid m_id = Guid.Empty;
        private string m_name = "";
        private string m_label = "";
        private int m_no = 0;
        private string m_state = "state_Lost";
        private int m_cascade = 0;
        /// <summary>
        /// Counter used to hand out object numbers. It starts at 30000, and GetNextObjectNo keeps
        /// its results within 30000 to 50000.
        /// </summary>
        private int m_curObjNo = 30000;
        private Infos<DiagramObject> m_objects = null;
        private Infos<Card> m_cards = null;
        private Infos<ParameterGroup> m_prmGroups = null;
        private Infos<LinkGroup> m_linkGroups = null;
        private bool m_compile = true;
        public Guid ID
        {
            get { return (m_id); }
        }
        public string Name
        {
            get { return (m_name); }
        }
        public string Label
        {
            get { return (m_label); }
            set
            {
                m_label = value;
                CallSetNotify(Utility.GetPropName<string>(() => Label));
            }
        }
        public int No
        {
            get { return (m_no); }
            set
            {
                m_no = value;
                CallSetNotify(Utility.GetPropName<int>(() => No));
            }
        }
        public string State
        {
            get { return (m_state); }
            set
            {
                bool modified = base.GetModify();
                m_state = value;
                CallSetNotify(Utility.GetPropName<string>(() => State));
                // State changes notify listeners but leave the modified flag as it was before, so a
                // state update alone never marks the device as unsaved.
                if (modified == false)
                {
                    ResetModify();
                }
            }
        }
        public int Cascade
        {
            get { return (m_cascade); }
            set
            {
                m_cascade = value;
                CallSetNotify(Utility.GetPropName<int>(() => Cascade));
            }
        }

        public Infos<DiagramObject> Objects
        {
            get { return (m_objects); }
        }
        public Infos<Card> Cards
        {
            get { return (m_cards); }
        }
        public bool Compile
        {
            get { return (m_compile); }
            set
            {
                m_compile = value;
                CallSetNotify(Utility.GetPropName<bool>(() => Compile));
            }
        }
        public Infos<ParameterGroup> PrmGroups
        {
            get { return (m_prmGroups); }
        }
        public Infos<LinkGroup> LinkGroups
        {
            get { return (m_linkGroups); }
        }

        /// <summary>
        /// Values outside 30000 to 49999 are ignored without an error, so the counter keeps its old
        /// value. Load writes the field directly rather than going through this setter.
        /// </summary>
        public int CurrentObjectNo
        {
            get { return (m_curObjNo); }
            set {
                if (30000 <= value && value <= 49999)
                {
                    m_curObjNo = value;
                }
            }
        }

        /// <summary>
        /// All four child collections are created here, and Dispose expects them to be non-null.
        /// </summary>
        public Device(Info parent, Guid id, string name, string label, int no, int cascade)
            : base(parent)
        {
            m_id = id;
            m_name = name;
            m_label = label;
            m_no = no;
            m_cascade = cascade;

            m_objects = new Infos<DiagramObject>();
            m_cards = new Infos<Card>();
            m_prmGroups = new Infos<ParameterGroup>();
            m_linkGroups = new Infos<LinkGroup>();

            SetUniqID(m_id.ToString("B"));
        }
        /// <summary>
        /// Creates empty collections but sets no key; Load supplies the id and key afterwards.
        /// </summary>
        public Device(Info parent)
            : base(parent)
        {
            m_objects = new Infos<DiagramObject>();
            m_cards = new Infos<Card>();
            m_prmGroups = new Infos<ParameterGroup>();
            m_linkGroups = new Infos<LinkGroup>();
        }
        /// <summary>
        /// Disposes each child collection and clears its reference, so the collection properties
        /// return null after this call.
        /// </summary>
        public override void Dispose()
        {
            m_objects.Dispose();
            m_objects = null;
            m_cards.Dispose();
            m_cards = null;
            m_prmGroups.Dispose();
            m_prmGroups = null;

            m_linkGroups.Dispose();
            m_linkGroups = null;
        }

        /// <summary>
        /// The number is shown as upper-case hex with at least two digits: No 10 with label "Main"
        /// gives "0A Main", and No 300 gives "12C Main".
        /// </summary>
        public string GetDisplayLabel()
        {
            string no = "";
            no = m_no.ToString("X2");
            return (no + " " + m_label);
        }

        /// <summary>
        /// Returns the counter and then advances it. When the returned value reaches 50000, it
        /// becomes 30000 and the counter becomes 30001. For example, with the counter at 49999 one
        /// call returns 49999 and leaves 50000, and the next call returns 30000.
        /// </summary>
        public int GetNextObjectNo()
        {
            int retNo = m_curObjNo;
            m_curObjNo++;
            if (50000 <= retNo)
            {
                retNo = 30000;
                m_curObjNo = 30001;
            }

            // If an existing object already uses the candidate number, the method calls itself to
            // take the next counter value. This repeats until it finds a number no object in
            // m_objects holds.
            foreach (DiagramObject obj in m_objects)
            {
                if (obj.No == retNo)
                {
                    retNo = GetNextObjectNo();
                    break;
                }
            }
            return retNo;
        }

        /// <summary>
        /// Linear search by object number. It returns the first match, or null when no object has
        /// that number.
        /// </summary>
        public DiagramObject GetDiagramObject(int no)
        {
            DiagramObject retObj = null;
            foreach (DiagramObject obj in Objects)
            {
                if (obj.No == no)
                {
                    retObj = obj;
                    break;
                }
            }
            return retObj;
        }

        /// <summary>
        /// Appends the "Device" element to the parent before filling it, then writes children in a
        /// fixed order: cards, user-block objects, component objects, parameter groups, link
        /// groups. The result is the AND of every child's Save result. Each collection's flag and
        /// the device's own flag are reset afterwards.
        /// </summary>
        public bool Save(XmlElement parentElm)
        {
            bool ret = true;

            XmlElement devElm = parentElm.OwnerDocument.CreateElement("Device");
            devElm.SetAttribute("id", m_id.ToString("B"));
            devElm.SetAttribute("name", m_name);
            devElm.SetAttribute("label", m_label);
            devElm.SetAttribute("no", m_no.ToString());
            devElm.SetAttribute("cascade", m_cascade.ToString());
            devElm.SetAttribute("nextObjNo", m_curObjNo.ToString());
            // bool.ToString writes "True" or "False", which bool.Parse in Load accepts because it
            // ignores case.
            devElm.SetAttribute("compile", m_compile.ToString());
            parentElm.AppendChild(devElm);
            foreach (Card card in m_cards)
            {
                ret &= card.Save(devElm);
            }
            m_cards.ResetModify();

            // Two passes over the same list group the objects by type in the output. Within each
            // type they keep their list order.
            foreach (DiagramObject obj in m_objects)
            {
                if (obj.Type == DiagramObject.TYPE_USERBLOCK)
                {
                    ret &= obj.Save(devElm);
                }
            }
            foreach (DiagramObject obj in m_objects)
            {
                if (obj.Type == DiagramObject.TYPE_COMPONENT)
                {
                    ret &= obj.Save(devElm);
                }
            }
            m_objects.ResetModify();

            foreach (ParameterGroup prmG in m_prmGroups)
            {
                ret &= prmG.Save(devElm);
            }
            m_prmGroups.ResetModify();
            foreach (LinkGroup linkG in m_linkGroups)
            {
                ret &= linkG.Save(devElm);
            }
            m_linkGroups.ResetModify();

            ResetModify();
            return (ret);
        }

        /// <summary>
        /// Scalar attributes are read first and the key is set, then the child collections are
        /// filled. Each child is created with this device as its parent and then added. The result
        /// is the AND of the children's Load results.
        /// </summary>
        public bool Load(XmlElement elm)
        {
            bool ret = true;

            if (elm.HasAttribute("id"))
            {
                m_id = Guid.Parse(elm.Attributes["id"].Value);
            }

            if (elm.HasAttribute("no"))
            {
                m_no = int.Parse(elm.Attributes["no"].Value);
            }

            if (elm.HasAttribute("name"))
            {
                m_name = elm.Attributes["name"].Value;
            }

            if (elm.HasAttribute("label"))
            {
                m_label = elm.Attributes["label"].Value;
            }

            if (elm.HasAttribute("cascade"))
            {
                m_cascade = int.Parse(elm.Attributes["cascade"].Value);
            }

            if (elm.HasAttribute("nextObjNo"))
            {
                // The saved counter is restored as is, so numbering continues from where it
                // stopped when the file was written.
                m_curObjNo = int.Parse(elm.Attributes["nextObjNo"].Value);
            }

            if (elm.HasAttribute("compile"))
            {
                m_compile = bool.Parse(elm.Attributes["compile"].Value);
            }

            SetUniqID(m_id.ToString("B"));

            // GetElementsByTagName returns matching elements at any depth below this element, in
            // document order, not only direct children.
            foreach (XmlNode child in elm.GetElementsByTagName("Card"))
            {
                XmlElement devElm = child as XmlElement;
                Card card = new Card(this);
                ret &= card.Load(devElm);
                m_cards.AddInfo(card);
            }
            m_cards.ResetModify();

            foreach (XmlNode child in elm.GetElementsByTagName("Object"))
            {
                XmlElement devElm = child as XmlElement;
                DiagramObject obj = new DiagramObject(this);
                ret &= obj.Load(devElm);
                m_objects.AddInfo(obj);
            }
            m_objects.ResetModify();

            foreach (XmlNode child in elm.GetElementsByTagName("ParameterGroup"))
            {
                XmlElement prmElm = child as XmlElement;
                ParameterGroup prmGroup = new ParameterGroup(this);
                ret &= prmGroup.Load(prmElm);
                m_prmGroups.AddInfo(prmGroup);
            }
            m_prmGroups.ResetModify();

            // A LinkGroup element without a "no" attribute is skipped. Otherwise its "no" value is
            // used to look up an existing group, which is created only if absent. Several elements
            // with the same "no" therefore load into one LinkGroup in turn.
            foreach (XmlNode child in elm.GetElementsByTagName("LinkGroup"))
            {
                XmlElement linkElm = child as XmlElement;
                if (linkElm.HasAttribute("no") == true)
                {
                    LinkGroup linkGroup = m_linkGroups.FindInfo(linkElm.Attributes["no"].Value);
                    if (linkGroup == null)
                    {
                        linkGroup = new LinkGroup(this);
                        m_linkGroups.AddInfo(linkGroup);
                    }
                    ret &= linkGroup.Load(linkElm);
                }
            }
            m_linkGroups.ResetModify();

            ResetModify();
            return (ret);
        }
        /// <summary>
        /// Reports true at the first sign of change. It checks the device's own flag, then each
        /// collection's flag (which covers added or removed members), then each member's own
        /// GetModify, in a fixed order, and stops at the first true.
        /// </summary>
        public override bool GetModify()
        {
            bool ret = base.GetModify();
            if (ret == false)
            {
                ret = m_objects.GetModify();
            }
            if (ret == false)
            {
                ret = m_cards.GetModify();
            }
            if (ret == false)
            {
                ret = m_prmGroups.GetModify();
            }
            if (ret == false)
            {
                ret = m_linkGroups.GetModify();
            }
            if (ret == false)
            {
                foreach (Card prmGroup in m_cards)
                {
                    ret = prmGroup.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            if (ret == false)
            {
                foreach (DiagramObject prmGroup in m_objects)
                {
                    ret = prmGroup.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            if (ret == false)
            {
                foreach (ParameterGroup prmGroup in m_prmGroups)
                {
                    ret = prmGroup.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            if (ret == false)
            {
                foreach (LinkGroup linkGroup in m_linkGroups)
                {
                    ret = linkGroup.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            return (ret);
        }
    }

    /// <summary>
    /// パラメータグループの対象アイテム
    /// </summary>
    [Serializable]
    public class ParameterGroupItem : Info
    {
        private Guid m_devUID = Guid.Empty;
        private string m_addr = "";
        private int m_type;
        public int Type
        {
            get { return (m_type); }
        }
        public Guid DevUID
        {
            get { return (m_devUID); }
        }
        public string Address
        {
            get { return (m_addr); }
        }
        /// <summary>
        /// Identity of an item: the device GUID in braced form, a slash, and the address, for
        /// example "{…}/12". It also serves as the key, so two items with the same device and
        /// address share a key.
        /// </summary>
        public string ItemID
        {
            get { return (m_devUID.ToString("B") + "/" + Address); }
        }
        /// <summary>
        /// The key is built from ItemID, so devUID and addr must be set before SetUniqID runs.
        /// </summary>
        public ParameterGroupItem(Info parent, int type, Guid devUID, string addr)
            : base(parent)
        {
            m_type = type;
            m_devUID = devUID;
            m_addr = addr;

            SetUniqID(ItemID);
        }
        public ParameterGroupItem(Info parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Writes one "Item" element with type, devUID and addr. ItemID is not stored because Load
        /// rebuilds it.
        /// </summary>
        public bool Save(XmlElement parentElm)
        {
            bool ret = true;

            XmlElement devElm = parentElm.OwnerDocument.CreateElement("Item");
            devElm.SetAttribute("type", m_type.ToString());
            devElm.SetAttribute("devUID", m_devUID.ToString("B"));
            devElm.SetAttribute("addr", m_addr);
            parentElm.AppendChild(devElm);

            ResetModify();

            return (ret);
        }

        /// <summary>
        /// Missing attributes keep their current values. The key is rebuilt from whatever device
        /// and address result.
        /// </summary>
        public bool Load(XmlElement elm)
        {
            bool ret = true;

            if (elm.HasAttribute("type"))
            {
                m_type = int.Parse(elm.Attributes["type"].Value);
            }
            if (elm.HasAttribute("devUID"))
            {
                m_devUID = Guid.Parse(elm.Attributes["devUID"].Value);
            }
            if (elm.HasAttribute("addr"))
            {
                m_addr = elm.Attributes["addr"].Value;
            }
            SetUniqID(ItemID);

            ResetModify();

            return (ret);
        }
    }

    /// <summary>
    /// パラメータグループ
    /// </summary>
    [Serializable]
    public class ParameterGroup : Info
    {
        /// <summary>
        /// 表示用最大プリセット数
        /// </summary>
        protected static int PRMGROUP_PRESET_NUM		= 10;

        /// <summary>
        /// 差分の状態
        /// </summary>
        public enum DIFF_STATE : int
        {
            /// <summary>
            /// Bit flags combined with |, so one result can carry several differences. DiffPrmGpNum
            /// sits in the upper half, apart from the per-field bits.
            /// </summary>
            NoDifference    = 0x00000000,
            DiffLabel       = 0x00000001,
            DiffFadeTime    = 0x00000002,
            DiffPrmGpNum    = 0x00010000,
        }

        private Guid m_id = Guid.Empty;
        private string m_label = "";
        /// <summary>
        /// Kept as a bit field; Save writes it as hex and Load reads it back as hex.
        /// </summary>
        private uint m_option = 0;
        private float m_fadetime = 0.0f;
        private Infos<ParameterGroupItem> m_items = null;
        private Infos<ParameterGroupPreset> m_presets = null;

        public Guid ID
        {
            get { return (m_id); }
        }

        public string Label
        {
            get { return (m_label); }
            set
            {
                m_label = value;
                CallSetNotify(Utility.GetPropName<string>(() => Label));
            }
        }

        public uint Option
        {
            get { return (m_option); }
        }

        public float FadeTime
        {
            get { return (m_fadetime); }
            set
            {
                m_fadetime = value;
                CallSetNotify(Utility.GetPropName<float>(() => FadeTime));
            }
        }

        public Infos<ParameterGroupItem> Items
        {
            get { return (m_items); }
        }
        public Infos<ParameterGroupPreset> Presets
        {
            get { return (m_presets); }
        }

        /// <summary>
        /// Builds the collections and key, then creates the default empty presets through the
        /// virtual createDefPrmGroupPresets. Because C# dispatches that call to the runtime type, a
        /// derived class's override runs here, before the derived constructor body.
        /// </summary>
        public ParameterGroup(Info parent, Guid id, string label, uint option, float fadetime)
            : base(parent)
        {
            m_id = id;
            m_label = label;
            m_option = option;
            m_fadetime = fadetime;

            m_items = new Infos<ParameterGroupItem>();
            m_presets = new Infos<ParameterGroupPreset>();
            
            SetUniqID(m_id.ToString("B"));
            createDefPrmGroupPresets();
        }
        /// <summary>
        /// Unlike the other constructor, this one creates no default presets; Load adds only the
        /// presets present in the XML.
        /// </summary>
        public ParameterGroup(Info parent)
            : base(parent)
        {
            m_items = new Infos<ParameterGroupItem>();
            m_presets = new Infos<ParameterGroupPreset>();
        }
        public override void Dispose()
        {
            m_items.Dispose();
            m_items = null;
            m_presets.Dispose();
            m_presets = null;
        }

        /// <summary>
        /// プリセットの枠を作る
        /// </summary>
        /// <returns></returns>
        protected virtual bool createDefPrmGroupPresets()
        {
            // Adds PRMGROUP_PRESET_NUM presets, numbered 0 to 9 with empty labels. Their keys are
            // the numbers as strings.
            bool ret = true;
            for (int i = 0; i < PRMGROUP_PRESET_NUM; i++)
            {
                ParameterGroupPreset prmPre = new ParameterGroupPreset(this, i, "");
                m_presets.AddInfo(prmPre);
            }
            return (ret);
        }

        /// <summary>
        /// Fills the "ParameterGroup" element with items and presets before attaching it to the
        /// parent. The result is the AND of the item and preset Save results.
        /// </summary>
        public bool Save(XmlElement parentElm)
        {
            bool ret = true;

            XmlElement devElm = parentElm.OwnerDocument.CreateElement("ParameterGroup");
            devElm.SetAttribute("id", m_id.ToString("B"));
            devElm.SetAttribute("label", m_label);
            // Hex without a prefix: an option of 255 is written "ff", and Load parses it back with
            // base 16.
            devElm.SetAttribute("option", Convert.ToString(m_option, 16));
            // Fade time uses the invariant culture, so 1.5 is always written "1.5" whatever the
            // machine's culture.
            devElm.SetAttribute("fadetime", m_fadetime.ToString(CultureInfo.InvariantCulture));

            foreach (ParameterGroupItem item in m_items)
            {
                ret &= item.Save(devElm);
            }
            m_items.ResetModify();

            foreach (ParameterGroupPreset preset in m_presets)
            {
                ret &= preset.Save(devElm);
            }
            m_presets.ResetModify();

            parentElm.AppendChild(devElm);

            ResetModify();

            return (ret);
        }

        /// <summary>
        /// The Item and Preset children are loaded, but their Load results are not combined into
        /// the return value; only attribute parsing can make this method fail, by throwing.
        /// </summary>
        public bool Load(XmlElement elm)
        {
            bool ret = true;

            if (elm.HasAttribute("id"))
            {
                m_id = Guid.Parse(elm.Attributes["id"].Value);
            }

            if (elm.HasAttribute("label"))
            {
                m_label = elm.Attributes["label"].Value;
            }
            
            if (elm.HasAttribute("option"))
            {
                m_option = Convert.ToUInt32(elm.Attributes["option"].Value, 16);
            }
            // The invariant-culture parse is tried first. If it fails, float.Parse retries with
            // the current culture, so "1,5" can still read as 1.5 on a comma-decimal machine. If
            // both fail, float.Parse throws.
            if (elm.HasAttribute("fadetime"))
            {
                float fadetime;
                if (!float.TryParse(elm.Attributes["fadetime"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fadetime))
                {
                    fadetime = float.Parse(elm.Attributes["fadetime"].Value);
                }
                m_fadetime = fadetime;
            }
            SetUniqID(m_id.ToString("B"));

            // Items and presets are appended to whatever the collections already hold. A group
            // built with the constructor that takes arguments already has ten presets before Load
            // adds more.
            foreach (XmlNode child in elm.GetElementsByTagName("Item"))
            {
                XmlElement itemElm = child as XmlElement;
                ParameterGroupItem item = new ParameterGroupItem(this);
                item.Load(itemElm);
                m_items.AddInfo(item);
            }
            m_items.ResetModify();

            foreach (XmlNode child in elm.GetElementsByTagName("Preset"))
            {
                XmlElement presetElm = child as XmlElement;
                ParameterGroupPreset preset = new ParameterGroupPreset(this);
                preset.Load(presetElm);
                m_presets.AddInfo(preset);
            }
            m_presets.ResetModify();

            ResetModify();

            return (ret);
        }

        /// <summary>
        /// Checks its own flag, then the items collection and each item, then the presets
        /// collection and each preset, and stops at the first true.
        /// </summary>
        public override bool GetModify()
        {
            bool ret = base.GetModify();
            if (ret == false)
            {
                ret = m_items.GetModify();
            }
            if (ret == false)
            {
                foreach (ParameterGroupItem item in m_items)
                {
                    ret = item.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            if (ret == false)
            {
                ret = m_presets.GetModify();
            }
            if (ret == false)
            {
                foreach (ParameterGroupPreset preset in m_presets)
                {
                    ret = preset.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            return (ret);
        }

        /// <summary>
        /// Compares labels and fade times between this group and another. Fade times are compared
        /// exactly as floats. A null argument gives NoDifference; a different label and fade time
        /// gives DiffLabel | DiffFadeTime.
        /// </summary>
        public DIFF_STATE Diff(ParameterGroup prmGroup)
        {
            DIFF_STATE diffState = DIFF_STATE.NoDifference;
            if (prmGroup != null)
            {
                if (prmGroup.Label != this.Label)
                {
                    diffState |= DIFF_STATE.DiffLabel;
                }

                if (prmGroup.FadeTime != this.FadeTime)
                {
                    diffState |= DIFF_STATE.DiffFadeTime;
                }
            }
            return (diffState);
        }
    }
    
    /// <summary>
    /// ユーザー資源筐体用のパラメータグループ
    /// </summary>
    [Serializable]
    public class SumParameterGroup : ParameterGroup
    {
        /// <summary>
        /// Last result of Diff. It is kept so the notification fires only when the result changes.
        /// </summary>
        private DIFF_STATE m_diffState = DIFF_STATE.NoDifference;
        private Infos<SumParameterGroupPreset> m_presets = null;
        public DIFF_STATE DiffState
        {
            get { return (m_diffState); }
            set
            {
                m_diffState = value;
                CallSetNotify(Utility.GetPropName<DIFF_STATE>(() => DiffState));
            }
        }
        /// <summary>
        /// Hides the base Presets with a collection of SumParameterGroupPreset. Code typed as
        /// ParameterGroup still sees the base collection, which this class never fills because its
        /// override replaces the base method.
        /// </summary>
        public new Infos<SumParameterGroupPreset> Presets
        {
            get { return (m_presets); }
        }

        public SumParameterGroup(Info parent, Guid id, string label, uint option, float fadetime)
            : base(parent, id, label, option, fadetime)
        {
            // The base constructor's call already ran this override. This second call builds a new
            // collection that replaces the one made there.
            createDefPrmGroupPresets();
        }

        /// <summary>
        /// 指定されたパラメータグループをコピー
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="prmGroup">コピー元のパラメータグループ</param>
        public SumParameterGroup(Info parent, ParameterGroup prmGroup)
            : base(parent, prmGroup.ID, prmGroup.Label, prmGroup.Option, prmGroup.FadeTime)
        {
            // Copies only ID, label, option and fade time from the source group. Items are not
            // copied, and the presets start as ten new empty slots.
            createDefPrmGroupPresets();
        }

        public override void Dispose()
        {
            m_presets.Dispose();
            m_presets = null;
        }

        /// <summary>
        /// Replaces m_presets with a new collection each time it runs, so earlier presets in this
        /// field are dropped.
        /// </summary>
        protected override bool createDefPrmGroupPresets()
        {
            bool ret = true;
            m_presets = new Infos<SumParameterGroupPreset>();
            for (int i = 0; i < PRMGROUP_PRESET_NUM; i++)
            {
                SumParameterGroupPreset prmPre = new SumParameterGroupPreset(this, i, "");
                m_presets.AddInfo(prmPre);
            }
            return (ret);
        }

        /// <summary>
        /// Works only when the parent is a LocalDatabase; otherwise the result is NoDifference. The
        /// first supported device holding a group with this ID becomes the reference, and each
        /// later device holding one is compared against it, with the flags combined. Devices
        /// without the group are only counted out.
        /// </summary>
        public DIFF_STATE Diff()
        {
            DIFF_STATE diffState = DIFF_STATE.NoDifference;
            LocalDatabase workLD = this.Parent as LocalDatabase;
            if (workLD != null)
            {
                int prmGpNum = 0; //対象の筐体の数(比較用のパラメータグループを持っている筐体)
                ParameterGroup workParamGroup = null;
                foreach (Device workDevice in workLD.SupportedDevices)
                {
                    if (workParamGroup == null)
                    {
                        workParamGroup = workDevice.PrmGroups.FindInfo(this.ID.ToString("B"));
                        if (workParamGroup != null)
                        {
                            prmGpNum++;
                        }
                    }
                    else{
                        ParameterGroup devParamGroup = workDevice.PrmGroups.FindInfo(ID.ToString("B"));
                        if (devParamGroup != null)
                        {
                            diffState |= workParamGroup.Diff(devParamGroup);
                            prmGpNum++;
                        }
                    }
                }
                // Flags when only some devices hold the group. For example, with 3 supported
                // devices and the group on 2, the count is 2, which differs from 3, so
                // DiffPrmGpNum is set. With the group on none of them, the count is 0 and no flag
                // is set.
                if (workLD.SupportedDevices.Count != prmGpNum && prmGpNum != 0)
                { // ParameterGroupの対象とした機器に違いがあるので調査
                    diffState |= DIFF_STATE.DiffPrmGpNum;
                }
            }
            // Assigning through the property notifies listeners, so it is done only when the
            // result actually changed.
            if (m_diffState != diffState)
            {
                DiffState = diffState;
            }
            return (diffState);
        }
    }

    /// <summary>
    /// パラメータグループのプリセット
    /// </summary>
    [Serializable]
    public class ParameterGroupPreset : Info
    {
        public enum DIFF_STATE : int
        {
            NoDifference = 0x00000000,
            DiffLabel = 0x00000001,
            DiffFadeTime = 0x00000002,
            DiffPrmGpPstNum = 0x00010000,
        }

        /// <summary>
        /// Fade time a preset has when no value is given, matching the field's initial 0.
        /// </summary>
        public const float FADETIME_DEF_VAL = (0.0F);
        private int m_no = 0;
        private string m_label = "";
        private float m_fadetime = 0.0f;
        public int No
        {
            get { return (m_no); }
        }

        public string Label
        {
            get { return (m_label); }
            set
            {
                m_label = value;
                CallSetNotify(Utility.GetPropName<string>(() => Label));
            }
        }

        public float FadeTime
        {
            get { return (m_fadetime); }
            set
            {
                m_fadetime = value;
                CallSetNotify(Utility.GetPropName<float>(() => FadeTime));
            }
        }


        public ParameterGroupPreset(Info parent, int no, string label)
            : base(parent)
        {
            m_no = no;
            m_label = label;

            // The key is the preset number as a string, for example "3".
            // SumParameterGroupPreset.Diff looks presets up with this same string.
            SetUniqID(m_no.ToString());
        }

        public ParameterGroupPreset(Info parent, int no, string label, float fadetime)
            : base(parent)
        {
            m_no = no;
            m_label = label;
            m_fadetime = fadetime;

            SetUniqID(m_no.ToString());
        }

        public ParameterGroupPreset(Info parent)
            : base(parent)
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Numbers are stored from zero and shown from one with two digits: No 0 gives "01" and No
        /// 9 gives "10".
        /// </summary>
        public string GetDisplayNo()
        {
            return (string.Format("{0:00}", m_no + 1));
        }

        /// <summary>
        /// Writes one "Preset" element with no, label and fade time in invariant format.
        /// </summary>
        public bool Save(XmlElement parentElm)
        {
            bool ret = true;

            XmlElement devElm = parentElm.OwnerDocument.CreateElement("Preset");
            devElm.SetAttribute("no", m_no.ToString());
            devElm.SetAttribute("label", m_label);
            devElm.SetAttribute("fadetime", m_fadetime.ToString(CultureInfo.InvariantCulture));
            parentElm.AppendChild(devElm);

            ResetModify();

            return (ret);
        }

        /// <summary>
        /// Missing attributes keep their current values. The key is rebuilt from the number read.
        /// </summary>
        public bool Load(XmlElement elm)
        {
            bool ret = true;

            if (elm.HasAttribute("no"))
            {
                this.m_no = int.Parse(elm.Attributes["no"].Value);
            }

            if (elm.HasAttribute("label"))
            {
                this.m_label = elm.Attributes["label"].Value;
            }
            
            // Same parse order as ParameterGroup.Load: invariant culture first, then the current
            // culture.
            if (elm.HasAttribute("fadetime"))
            {
                float fadetime;
                if (!float.TryParse(elm.Attributes["fadetime"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fadetime))
                {
                    fadetime = float.Parse(elm.Attributes["fadetime"].Value);
                }
                this.m_fadetime = fadetime;
            }

            SetUniqID(m_no.ToString());

            ResetModify();

            return (ret);
        }

        /// <summary>
        /// Same rule as ParameterGroup.Diff: label and exact float fade time are compared, and null
        /// gives NoDifference.
        /// </summary>
        public DIFF_STATE Diff(ParameterGroupPreset prmGroupPreset)
        {
            DIFF_STATE diffState = DIFF_STATE.NoDifference;
            if (prmGroupPreset != null)
            {
                if (prmGroupPreset.Label != this.Label)
                {
                    diffState |= DIFF_STATE.DiffLabel;
                }

                if (prmGroupPreset.FadeTime != this.FadeTime)
                {
                    diffState |= DIFF_STATE.DiffFadeTime;
                }
            }
            return (diffState);
        }
    }

    /// <summary>
    /// ユーザー資源筐体のパラメータグループ用のプリセット
    /// </summary>
    [Serializable]
    public class SumParameterGroupPreset : ParameterGroupPreset
    {
        /// <summary>
        /// Cached result of Diff, updated only when it changes so that listeners hear of real
        /// changes alone.
        /// </summary>
        private DIFF_STATE m_diffState = DIFF_STATE.NoDifference;
        public DIFF_STATE DiffState
        {
            get { return (m_diffState); }
            set
            {
                m_diffState = value;
                CallSetNotify(Utility.GetPropName<DIFF_STATE>(() => DiffState));
            }
        }

        public SumParameterGroupPreset(Info parent, int no, string label)
            : base(parent, no, label)
        {
        }

        /// <summary>
        /// Copies number and label only; fade time starts at its default 0.
        /// </summary>
        public SumParameterGroupPreset(Info parent, ParameterGroupPreset prmGroupPreset)
            : base(parent, prmGroupPreset.No, prmGroupPreset.Label)
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// The parent must be a ParameterGroup whose parent is a LocalDatabase. For each supported
        /// device holding that group, the preset with this preset's number is looked up. The first
        /// one found becomes the reference, and each later one is compared with it, with the flags
        /// combined.
        /// </summary>
        public DIFF_STATE Diff()
        {
            DIFF_STATE diffState = DIFF_STATE.NoDifference;
            ParameterGroup workParamGroup = this.Parent as ParameterGroup;
            LocalDatabase workLD = workParamGroup.Parent as LocalDatabase;
            if (workParamGroup != null && workLD != null)
            {
                int prmGpPstNum = 0; //対象の筐体の数(比較用のパラメータグループを持っている筐体)
                ParameterGroupPreset workParamGroupPreset = null;
                foreach (Device workDevice in workLD.SupportedDevices)
                {
                    ParameterGroup devParamGroup = workDevice.PrmGroups.FindInfo(workParamGroup.ID.ToString("B"));
                    if (devParamGroup != null)
                    {
                        if (workParamGroupPreset == null)
                        {
                            workParamGroupPreset = devParamGroup.Presets.FindInfo(this.No.ToString());
                            prmGpPstNum++;
                        }
                        else
                        {
                            ParameterGroupPreset devParamGroupPreset = devParamGroup.Presets.FindInfo(this.No.ToString());
                            if (devParamGroupPreset != null)
                            {
                                diffState |= workParamGroupPreset.Diff(devParamGroupPreset);
                                prmGpPstNum++;
                            }
                        }
                    }
                }
                // Same count rule as SumParameterGroup.Diff. For example, 4 devices with 3 counted
                // set DiffPrmGpPstNum, and a count of 0 sets nothing.
                if (workLD.SupportedDevices.Count != prmGpPstNum && prmGpPstNum != 0 )
                { // ParameterGroupの対象とした機器に違いがあるので調査
                    diffState |= DIFF_STATE.DiffPrmGpPstNum;
                }
            }
            // Updates through the property only on change, so listeners are notified just for real
            // changes.
            if (this.m_diffState != diffState)
            {
                DiffState = diffState;
            }
            return (diffState);
        }
    }

    /// <summary>
    /// 拡張リンクグループ
    /// </summary>
    [Serializable]
    public class CptLinkGroup : Info
    {
        /// <summary>
        /// 差分の状態
        /// </summary>
        public enum DIFF_STATE : int
        {
            /// <summary>
            /// Bit flags combined with |. Diff sets only DiffLabel; DiffCptLinkNum is in the upper
            /// half for count mismatches.
            /// </summary>
            NoDifference    = 0x00000000,
            DiffLabel       = 0x00000001,
            DiffCptLinkNum  = 0x00010000,
        }

        private Guid m_linkUID = Guid.Empty;
        private string m_label = "";
        private Infos<CptLinkGroupItem> m_items = null;
        private Infos<CptLinkGroupExeptionPrm> m_expPrms = null;

        public Guid ID
        {
            get { return (m_linkUID); }
        }

        public string Label
        {
            get { return (m_label); }
            set
            {
                m_label = value;
                CallSetNotify(Utility.GetPropName<string>(() => Label));
            }
        }
        public Infos<CptLinkGroupItem> Items
        {
            get { return (m_items); }
        }
        public Infos<CptLinkGroupExeptionPrm> ExpPrms
        {
            get { return (m_expPrms); }
        }

        /// <summary>
        /// Keyed by the braced form of the link GUID. Both child collections start empty.
        /// </summary>
        public CptLinkGroup(Info parent, Guid id, string label)
            : base(parent)
        {
            m_linkUID = id;
            m_label = label;

            m_items = new Infos<CptLinkGroupItem>();
            m_expPrms = new Infos<CptLinkGroupExeptionPrm>();
            
            SetUniqID(m_linkUID.ToString("B"));
        }

        /// <summary>
        /// Disposes both collections and clears them; Items and ExpPrms return null afterwards.
        /// </summary>
        public override void Dispose()
        {
            m_items.Dispose();
            m_items = null;
            m_expPrms.Dispose();
            m_expPrms = null;
        }

        /// <summary>
        /// Checks its own flag, then the items collection and each item, then each exception
        /// parameter, and stops at the first true.
        /// </summary>
        public override bool GetModify()
        {
            bool ret = base.GetModify();
            if (ret == false)
            {
                ret = m_items.GetModify();
            }
            if (ret == false)
            {
                foreach (CptLinkGroupItem prmGroup in m_items)
                {
                    ret = prmGroup.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            if (ret == false)
            {
                foreach (CptLinkGroupExeptionPrm expPrm in m_expPrms)
                {
                    ret = expPrm.GetModify();
                    if (ret == true)
                    {
                        break;
                    }
                }
            }
            return (ret);
        }

        /// <summary>
        /// Linear search for an item with the same device GUID and address. The item's link GUID is
        /// not compared, and it returns false when nothing matches.
        /// </summary>
        public bool IsAlreadyExist(Guid devUID, string addr)
        {
            bool ret = false;
            foreach (CptLinkGroupItem linkItem in m_items)
            {
                if ((linkItem.Address == addr) && (linkItem.DevUID == devUID))
                {
                    ret = true;
                    break;
                }
            }
            return (ret);
        }

        /// <summary>
        /// Compares labels only. A null argument gives NoDifference.
        /// </summary>
        public DIFF_STATE Diff(CptLinkGroup cptLink)
        {
            DIFF_STATE diffState = DIFF_STATE.NoDifference;
            if (cptLink != null)
            {
                if (cptLink.Label != this.Label)
                {
                    diffState |= DIFF_STATE.DiffLabel;
                }
            }
            return (diffState);
        }
    }


    /// <summary>
    /// 資源リンクグループの要素
    /// </summary>
    [Serializable]
    public class CptLinkGroupItem : Info
    {
        private Guid m_linkUID = Guid.Empty;
        private Guid m_devUID = Guid.Empty;
        private string m_addr = "";
        public Guid LinkUID
        {
            get { return (m_linkUID); }
        }
        public Guid DevUID
        {
            get { return (m_devUID); }
        }
        public string Address
        {
            get { return (m_addr); }
        }
        /// <summary>
        /// The first slash-separated part of the address, parsed as an int. For example, "3/12"
        /// gives 3.
        /// </summary>
        public int MemID
        {
            get 
            {
                int id = 0;
                String[] addrs = m_addr.Split('/');
                if (0 < addrs.Length)
                {
                    id = int.Parse(addrs[0]);
                }
                return (id); 
            }
        }
        /// <summary>
        /// The second slash-separated part of the address, parsed as an int, or 0 when there is no
        /// slash. For example, "3/12" gives 12, and "3" gives 0.
        /// </summary>
        public int CptNo
        {
            get
            {
                int no = 0;
                String[] addrs = m_addr.Split('/');
                if (1 < addrs.Length)
                {
                    no = int.Parse(addrs[1]);
                }
                return (no);
            }
        }
        /// <summary>
        /// Link GUID, device GUID and address joined by slashes. It identifies the item and serves
        /// as its key.
        /// </summary>
        public string ItemID
        {
            get { return (m_linkUID.ToString("B") + "/" + m_devUID.ToString("B") + "/" + Address); }
        }
        /// <summary>
        /// All three parts of ItemID must be assigned before SetUniqID runs.
        /// </summary>
        public CptLinkGroupItem(Info parent, Guid linkUID, Guid devUID, string addr)
            : base(parent)
        {
            m_linkUID = linkUID;
            m_devUID = devUID;
            m_addr = addr;

            SetUniqID(ItemID);
        }
    }
}
