/*
 * Defines two diagram nodes and the XML transformers that save and restore them.
 * DMECtrlSnapshotComponent stores a parameter-set UID and a snapshot index. SetSnapshot fills both
 * from dictionaries and relabels the node and its first left port, and DelSnapshot reverts those
 * labels. DMEDCPComponent carries a model name and a unit ID, which it shows as hex text placed to
 * the left of its top label. Each transformer writes the extra values as attributes, then reads
 * them back and passes them to the component's typed Initialize. That Initialize stores the values
 * before calling the nine-argument base Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using System.Windows.Forms;
using System.ComponentModel;


using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;

using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
	#region 컴포넌트

	[Serializable()]
	internal class DMECtrlSnapshotComponent : ProcessorComponentNode
	{
		public string ParameterSetUID
		{
			get { return m_prmSetUID; }
		}
		public int	SnapshotIndex
		{
			get { return m_snapshotIndex; }
		}

		public bool IsLabelEdited
		{
			get { return m_isLabelEdited; }
			set { m_isLabelEdited = value; }
		}
		public bool Updating
		{
			get { return m_isUpdating; }
		}

		/// <summary>
		/// An empty UID means no snapshot is assigned: GetProperties then emits neither key, and
		/// DelSnapshot resets the UID to empty.
		/// </summary>
		private string	m_prmSetUID		= string.Empty;
		/// <summary>
		/// Stays 0 when the parameterless constructor is used, but becomes -1 when loaded from XML
		/// without the snapshot_index attribute.
		/// </summary>
		private int		m_snapshotIndex	= 0;
		/// <summary>
		/// While true, SetSnapshot leaves the node's own label alone and only rewrites the port
		/// label.
		/// </summary>
		private bool	m_isLabelEdited = false;
		/// <summary>
		/// Set to true only for the body of SetSnapshot, so callers can check Updating to tell
		/// label changes made there from other edits.
		/// </summary>
		private bool	m_isUpdating = false;

		public static readonly string DatabaseKey = "DME:Component:ControlSnapshot";
		/// <summary>
		/// Fixes the mode to "control", the database key to DatabaseKey and the card name to empty.
		/// </summary>
		public DMECtrlSnapshotComponent(string model, string typeName, string label, string addr, string id, string prmSetUID, int snapshotIndex)
			: base("control", model, DatabaseKey, typeName, label, addr, id, "")
		{
			m_prmSetUID = prmSetUID;
			m_snapshotIndex = snapshotIndex;
		}
		/// <summary>
		/// Used by the transformer's Allocate. The object is filled later through Initialize.
		/// </summary>
		public DMECtrlSnapshotComponent() {}
		public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id, string prmSetUID, int snapshotIndex)
		{
			m_prmSetUID = prmSetUID;
			m_snapshotIndex = snapshotIndex;

			Initialize(uid, mode, model, dbKey, typeName, label, addr, id, "");
		}

		/// <summary>
		/// Port labels are not user-editable because SetSnapshot and DelSnapshot write the left
		/// port's label themselves.
		/// </summary>
		public override void InsertLeftPort(int index, DesignerPort port)
		{
			base.InsertLeftPort(index, port);
			port.LabelEditable = false;
		}
		public override void InsertRightPort(int index, DesignerPort port)
		{
			base.InsertRightPort(index, port);
			port.LabelEditable = false;
		}
		/// <summary>
		/// Appends the bundle UID as bytes, plus the index, to the first property dictionary, only
		/// when a snapshot UID is set. The base result is returned unchanged.
		/// </summary>
		public override bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			bool rst = base.GetProperties(ref vals);
			if (rst == false) return rst;
			if (vals.Count <= 0) return rst;

			Dictionary<string, object> prop = vals.First() as Dictionary<string, object>;
			if (m_prmSetUID != string.Empty)
			{
				prop.Add("d:prmSetBundle", UuidMaker.StringToByte(m_prmSetUID));
				prop.Add("snapshotIndex", m_snapshotIndex);
			}

			return rst;
		}

		/// <summary>
		/// Needs "d:prmSetBundle" and "label" in prmset, and "snapshotIndex" and "label" in
		/// snapshot, or it returns false without changes. Example: snapshotIndex "7" with label
		/// "Intro" gives "007 Intro". With a prmset label of "Main", the port label becomes "Main
		/// &gt; 007 Intro".
		/// </summary>
		public bool SetSnapshot(Dictionary<string, object> prmset, Dictionary<string, object> snapshot)
		{
			if (prmset == null || snapshot == null) return false;
			if (prmset.ContainsKey("d:prmSetBundle") == false ||
					prmset.ContainsKey("label") == false ||
					snapshot.ContainsKey("snapshotIndex") == false ||
					snapshot.ContainsKey("label") == false)
				return false;

			Dictionary<string, object> props = new Dictionary<string, object>();

			// to prevent duplicate call.
			m_isUpdating = true;

			// prmset에서 찾음 정보를 저장
			m_prmSetUID = UuidMaker.ByteToString(prmset["d:prmSetBundle"] as byte[]);

			// snapshot 생성일시 및 라벨 찾음
			if (int.TryParse(snapshot["snapshotIndex"].ToString(), out int index))
				m_snapshotIndex = index;
			// If the index text does not parse, index is 0 and the label reads "000 …", while
			// m_snapshotIndex keeps its old value. D3 pads to at least three digits and does not
			// truncate: 1234 stays "1234".
			string snap_label = string.Format("{0:D3}", index) + " " + snapshot["label"].ToString();

			// 라벨 수정
			if (this.IsLabelEdited == false)
			{
				props.Add("object_label", snap_label);
				SetLabel(new List<Dictionary<string, object>> { props }, true);
			}

			// 제어스냅샷에 연결된 포트에 명칭(라벨을) 돌려줌
			Port port = GetLeftPort(0) as Port;
			// Without a left port, the node label is still updated and the method still returns
			// true.
			if (port != null)
			{
				string label = prmset["label"].ToString() + " > " + snap_label;
				props.Clear();
				props.Add("port_label", label);
				port.SetPortLabel(new List<Dictionary<string, object>> { props }, false);
			}

			m_isUpdating = false;
			return true;
		}
		/// <summary>
		/// Clears the UID but leaves m_snapshotIndex as it was. The label is reset to DefaultLabel
		/// before the port check, so a false result still leaves the label reverted.
		/// </summary>
		public bool DelSnapshot()
		{
			m_prmSetUID = string.Empty;

			Dictionary<string, object> props = new Dictionary<string, object>();
			props.Add("object_label", DefaultLabel);
			SetLabel(new List<Dictionary<string, object>> { props }, false);

			Port port = GetLeftPort(0) as Port;
			if (port == null) return false;
			props.Clear();
			props.Add("port_label", string.Empty);
			port.SetPortLabel(new List<Dictionary<string, object>> { props }, false);

			return true;
		}
	}

	internal class DMECtrlSnapshotComponentTransformar : ProcessorComponentTransformar
	{
		static private string ELM_KEY = "DMECtrlSnapshotComponent";
		static private string ATTR_PRMSET_UID = "prmset_uid";
		static private string ATTR_SNAPSHOT_INDEX = "snapshot_index";
		static private string ATTR_LABEL_EDITED = "label_edited";

		public DMECtrlSnapshotComponentTransformar()
		{
			this.TransformerType = typeof(DMECtrlSnapshotComponent);
			this.ElementName = ELM_KEY;
		}

		public override object Allocate() { return new DMECtrlSnapshotComponent(); }
		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			DMECtrlSnapshotComponent cpt = obj as DMECtrlSnapshotComponent;
			if (cpt == null) return;

			// The UID and index are always written. label_edited is written only when true,
			// because reading it back defaults to false.
			WriteAttrVal(ATTR_PRMSET_UID, cpt.ParameterSetUID);
			WriteAttrVal(ATTR_SNAPSHOT_INDEX, cpt.SnapshotIndex);
			if (cpt.IsLabelEdited==true)
				WriteAttrVal(ATTR_LABEL_EDITED, cpt.IsLabelEdited);
		}
		/// <summary>
		/// Restores the attributes with the defaults "" for the UID and -1 for the index.
		/// IsLabelEdited is applied after Initialize so that Initialize does not overwrite it.
		/// </summary>
		protected override bool InitializeComponent(ProcessorComponentNode cpt, string uid, string dispMode, string mdoel, string dbKey, string cptTypeName, string label, string cptAddr, string cptID, string cardName="")
		{
			DMECtrlSnapshotComponent cmp = cpt as DMECtrlSnapshotComponent;
			if (cmp == null) return false;

			string prmsetUid = StringAttr(ATTR_PRMSET_UID, "");
			int snapshotIndex = Int32Attr(ATTR_SNAPSHOT_INDEX, -1);
			bool labelEdited = BooleanAttr(ATTR_LABEL_EDITED, false);

			cmp.Initialize(uid, dispMode, mdoel, dbKey, cptTypeName, label, cptAddr, cptID, prmsetUid, snapshotIndex);
			cmp.IsLabelEdited = labelEdited;

			return true;
		}
	}

	internal class DMEDCPComponent : ProcessorComponentNode
	{
		public string	DCPModelName { get { return m_dcpModelName; } }
		public int		DCPUnitID
		{
			// Once the unit ID label exists, the value is parsed from its text as hex: "1A" gives
			// 26. Before that, the stored field is returned.
			get { return m_unitIDLabel == null ? m_dcpUnitID : System.Convert.ToInt32(m_unitIDLabel.Text, 16); }
		}

		public virtual DesignerText UnitIDLabel { get { return m_unitIDLabel; } }

		public static readonly string DatabaseKey = "DME:Component:DCP";

		private string			m_dcpModelName	= string.Empty;
		private int				m_dcpUnitID		= 0;
		/// <summary>
		/// Remains null until Initialize(uid) creates it, and LayoutTopLabel does nothing while it
		/// is null.
		/// </summary>
		private DesignerText	m_unitIDLabel	= null;

		public DMEDCPComponent(string mode, string model, string typeName, string label, string addr, string id, string dcpModel, int dcpUnitID) :
				base(mode, model, DatabaseKey, typeName, label, addr, id, "")
		{
			m_dcpModelName = dcpModel;
			m_dcpUnitID = dcpUnitID;
		}
		public DMEDCPComponent() {}
		/// <summary>
		/// After the base setup, creates the unit ID text, writes the stored ID as two hex digits
		/// (5 becomes "05") and adds it to the node.
		/// </summary>
		public override void Initialize(string uid)
		{
			base.Initialize(uid);

			m_unitIDLabel = this.CreateUnitIDLabel();
			if (m_unitIDLabel != null)
			{
				m_unitIDLabel.Text = m_dcpUnitID.ToString("X2");
				this.Add(m_unitIDLabel);
			}
		}
		public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id, string dcpModel, int dcpUnitID)
		{
			m_dcpModelName = dcpModel;
			m_dcpUnitID = dcpUnitID;

			Initialize(uid, mode, model, dbKey, typeName, label, addr, id, "");
		}
		
		/// <summary>
		/// Takes the font name, size, style and colour from DatabaseInfo when it is a
		/// DBProcessorComponent. It keeps the point-size font and a pixel-converted copy. Otherwise
		/// the text's defaults stay. The result is never editable.
		/// </summary>
		public virtual DesignerText CreateUnitIDLabel()
		{
			UnitIDText label = new UnitIDText(TopLabel);

			if (DatabaseInfo is Designer.Database.DBProcessorComponent)
			{
				Designer.Database.DBProcessorComponent database = DatabaseInfo as Designer.Database.DBProcessorComponent;
				System.Drawing.FontStyle style = FontStyle.Regular;
				if (database.FontBold) style |= System.Drawing.FontStyle.Bold;
				if (database.FontItalic) style |= System.Drawing.FontStyle.Italic;
				if (database.FontStrikeout) style |= System.Drawing.FontStyle.Strikeout;
				if (database.FontUnderline) style |= System.Drawing.FontStyle.Underline;

				System.Drawing.Font point = new Font(database.FontName, database.FontSize, style,
					DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
					DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
				System.Drawing.Font pixil;
				FontConvertion.ConvertUnitPt2Pix(point, out pixil);

				label.PointFont = point;
				label.Font = pixil;
				label.TextColor = database.FontColor;
			}
			label.Editable = false;
			return label;
		}
		/// <summary>
		/// Adds the unit ID from the field, not from the label text, and only when the base call
		/// succeeds. It returns true either way.
		/// </summary>
		public override bool GetWindowInfo(ref Dictionary<string, object> val)
		{
			if (base.GetWindowInfo(ref val))
			{
				val.Add("dev_unit_id", m_dcpUnitID);
				val.Add("dev_model", m_dcpModelName);
			}

			return true;
		}
		/// <summary>
		/// Replaces object_form_name with the DCP model name. It fails when the base call fails or
		/// when the first dictionary lacks that key.
		/// </summary>
		public override bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			if (base.GetProperties(ref vals) == false) return false;

			Dictionary<string, object> prop = vals.First() as Dictionary<string, object>;
			if (prop == null) return false;
			if (!prop.ContainsKey("object_form_name")) return false;
			prop["object_form_name"] = m_dcpModelName;
			return true;
		}
		/// <summary>
		/// DCP nodes can be neither deleted nor duplicated from the diagram.
		/// </summary>
		public override bool CanDelete() { return false; }
		public override bool CanDuplicate() { return false; }

		/// <summary>
		/// Example: a unit ID text 20 units wide shifts the top label 10 right of the icon's top
		/// centre. The ID text then ends 5 units left of the top label, keeping the pair roughly
		/// centred over the icon.
		/// </summary>
		protected override void LayoutTopLabel()
		{
			// check references
			if (Icon == null || TopLabel == null || m_unitIDLabel == null) return;

			// calculate the width of unit id
			int unit_id_width = (int)m_unitIDLabel.Width / 2;

			// top label's bottom/center is placed at icon's top/center, shifted by half the unit id width
			TopLabel.SetSpotLocation(Northwoods.Go.GoObject.BottomCenter, Icon, Northwoods.Go.GoObject.TopCenter, new SizeF(unit_id_width, 0));

			// unit id label's middle/right is placed at top label's middle/left
			m_unitIDLabel.SetSpotLocation(Northwoods.Go.GoObject.MiddleRight, TopLabel, Northwoods.Go.GoObject.MiddleLeft, new SizeF(-5, 0));
		}
	}

	internal class DMEDCPComponentTransformar : ProcessorComponentTransformar
	{
		static private string ELM_KEY = "DMEDCPComponent";
		static private string ATTR_DCP_MODEL = "dcp_model";
		static private string ATTR_DCP_UNIT_ID = "dcp_unit_id";

		public DMEDCPComponentTransformar()
		{
			this.TransformerType = typeof(DMEDCPComponent);
			this.ElementName = ELM_KEY;
		}

		public override object Allocate() { return new DMEDCPComponent(); }
		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			DMEDCPComponent cpt = obj as DMEDCPComponent;
			if (cpt == null) return;
			
			WriteAttrVal(ATTR_DCP_MODEL, cpt.DCPModelName);
			// DCPUnitID is read back from the label text when the label exists, so the saved value
			// matches what is displayed.
			WriteAttrVal(ATTR_DCP_UNIT_ID, cpt.DCPUnitID);
		}
		protected override bool InitializeComponent(ProcessorComponentNode cpt, string uid, string dispMode, string mdoel, string dbKey, string cptTypeName, string label, string cptAddr, string cptID, string cardName = "")
		{
			DMEDCPComponent cmp = cpt as DMEDCPComponent;
			if (cmp == null) return false;
			
			string dcpModel = StringAttr(ATTR_DCP_MODEL, "");
			int dcpUnitID = Int32Attr(ATTR_DCP_UNIT_ID, 0);
			
			cmp.Initialize(uid, dispMode, mdoel, dbKey, cptTypeName, label, cptAddr, cptID, dcpModel, dcpUnitID);

			return true;
		}
	}
	#endregion
}
