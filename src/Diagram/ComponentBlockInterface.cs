/*
 * Models a diagram node whose look (icon size, colours, brush style, label font, wiring steps)
 * comes from a database entry found under a fixed key. Its left and right ports come from the
 * ObjectTypeInfo that entry returns for the node's type name. The creation hooks read that entry,
 * and SetStyleForDatabase writes the node's current style back into it. SetType swaps the type in
 * place: it trims or extends the port lists, resizes the icon, records an undoable change under
 * its own sub-hint and notifies the connector. ChangeValue replays that change on undo or redo.
 * The node refuses copy, delete, duplicate and paste-parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Common;
using Designer.Database;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram
{
	[Serializable]
	internal class ComponentBlockInterface : DesignerNode
	{
		/// <summary>
		/// Every instance looks up this same key, so all of them read their appearance from the
		/// entry it names.
		/// </summary>
		public static readonly String DatabaseKey = "ComponentBlock:Interface";

		private String m_typeName = String.Empty;
		private String m_mode = String.Empty;
		private String m_interfaceName = string.Empty;

		/// <summary>
		/// Copied into TopLabel.Text only by Initialize(uid); after that the label holds the live
		/// text.
		/// </summary>
		private String m_defaultLabel = String.Empty;

		private PointF m_offsetLocation;

		public override bool IsSelfContained {
			get { return true; }
		}

		public override bool IsTopObject {
			get { return false; }
		}

		public String ObjectTypeName {
			get { return m_typeName; }
		}

		/// <summary>
		/// Empty string when there is no top label.
		/// </summary>
		public String ObjectLabel {
			get {
				if (TopLabel == null)
				{
					return String.Empty;
				}
				return TopLabel.Text;
			}
		}

		public override String ObjectDispMode {
			get { return m_mode; }
		}

		public String InterfaceName {
			get { return m_interfaceName; }
		}

		public PointF OffsetLocation {
			get { return m_offsetLocation; }
			set { m_offsetLocation = value; }
		}

		public override DBObject DatabaseInfo {
			get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); }
		}

		/// <summary>
		/// Only stores the values; Initialize must still run for the label text and the wiring
		/// steps to be applied.
		/// </summary>
		public ComponentBlockInterface(String mode, String typeName, String interfaceName, String label)
			: base()
		{
			m_mode = mode;
			m_typeName = typeName;
			m_interfaceName = interfaceName;
			m_defaultLabel = label;
		}

		public ComponentBlockInterface()
		{
		}

		public override void Initialize(String uid)
		{
			base.Initialize(uid);

			if (TopLabel != null)
			{
				TopLabel.Text = m_defaultLabel;
			}

			// Wiring steps are copied only when the entry is a DBComponentBlockInterface;
			// otherwise the inherited values stay.
			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo != null)
			{
				// Wiring Step
				FromEndSegmentLengthStep = dbInfo.OutputWiringStep;
				ToEndSegmentLengthStep = dbInfo.InputWiringStep;
			}
		}

		/// <summary>
		/// The fields are assigned before Initialize(uid) because it reads m_defaultLabel. Loading
		/// stays true for the whole call.
		/// </summary>
		public void Initialize(String uid, String mode, String typeName, String interfaceName, String label)
		{
			Loading = true;

			m_mode = mode;
			m_typeName = typeName;
			m_interfaceName = interfaceName;
			m_defaultLabel = label;

			Initialize(uid);

			Loading = false;
		}

		public override String GetObjectName()
		{
			return "ComponentBlockInterface";
		}

		public override String GetCursorName(GoView view)
		{
			if (view.CanMoveObjects())
			{
				return "SizeAll";
			}

			return base.GetCursorName(view);
		}

		/// <summary>
		/// Keys are added only when absent, so values already placed by the base are kept. Returns
		/// false if the base fails or the entry has the wrong type.
		/// </summary>
		public override bool GetNotifyKey(ref Dictionary<String, Object> key)
		{
			if (!base.GetNotifyKey(ref key))
			{
				return false;
			}

			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return false;
			}

			if (!key.ContainsKey("object_type_name"))
			{
				key.Add("object_type_name", m_typeName);
			}
			if (!key.ContainsKey("object_db_key"))
			{
				key.Add("object_db_key", dbInfo.DatabaseKey);
			}

			return true;
		}

		public override bool GetProperties(ref List<Dictionary<String, Object>> vals)
		{
			try
			{
				DesignerRectangle icon= Icon as DesignerRectangle;
				if (icon == null)
				{
					return false;
				}

				// The minimum size runs from the icon's top-left corner to the far corner of the
				// minimum bounds. Example: an icon at (100,50) and bounds ending at right 160 and
				// bottom 90 give a 60×40 minimum.
				RectangleF minBnd = GetMinimumBounds();
				SizeF minSize = new SizeF();
				minSize.Width = minBnd.Right - icon.Left;
				minSize.Height = minBnd.Bottom - icon.Top;

				DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
				if (dbInfo == null)
				{
					return false;
				}
				ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(this.ObjectTypeName);
				if (typeInfo == null)
				{
					return false;
				}

				Dictionary<String, Object> val = new Dictionary<String, Object>()
				{
					{ "object_form_name", typeInfo.ObjectFormName },
					{ "object_form_edit", false },

					{ "object_label", this.ObjectLabel },
					{ "object_font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
					{ "background_color", DesignerColor.SimpleString(icon.BrushColor) },
					{ "object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor) },
					{ "object_border_color", DesignerColor.SimpleString(icon.PenColor) },
					{ "object_brush_style", icon.BrushStyle.ToString() },

					{ "x", this.Location.X },
					{ "y", this.Location.Y },
					{ "width", this.Size.Width },
					{ "height", this.Size.Height },
					{ "max_width", this.MaxWidth },
					{ "max_height", this.MaxHeight },
					{ "min_width", minSize.Width },
					{ "min_height", minSize.Height },
					{ "object_output_wiring_step", this.FromEndSegmentLengthStep },
					{ "object_input_wiring_step", this.ToEndSegmentLengthStep },
					{ "object_editable", this.Editable },
				};

				if (!GetFontValue(ref val))
				{
					return false;
				}

				// vals is replaced only on full success; any exception or failed lookup returns
				// false and leaves it untouched.
				vals = new List<Dictionary<String, Object>>();
				vals.Add(val);

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The right side decides when it has any ports: true if any right port has a label. With
		/// no right ports, a left port needs both a label and at least one link.
		/// </summary>
		public override bool CanDuplicatePortLabelToLeft(GoView view)
		{
			if (0 < this.RightPortsCount)
			{
				for (int i = 0; i < this.RightPortsCount; i++)
				{
					Port port = GetRightPort(i) as Port;
					if (port != null)
					{
						if (port.Label.Text != String.Empty)
						{
							return true;
						}
					}
				}
			}
			else
			{
				if (0 < this.LeftPortsCount)
				{
					for (int i = 0; i < this.LeftPortsCount; i++)
					{
						Port port = GetLeftPort(i) as Port;
						if (port != null)
						{
							if (port.Label.Text != String.Empty)
							{
								if (0 < port.LinksCount)
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Mirror of the left check. Right ports need a label and a link, while left ports (used
		/// only when there are no right ports) need just a label.
		/// </summary>
		public override bool CanDuplicatePortLabelToRight(GoView view)
		{
			if (0 < this.RightPortsCount)
			{
				for (int i = 0; i < this.RightPortsCount; i++)
				{
					Port port = GetRightPort(i) as Port;
					if (port != null)
					{
						if (port.Label.Text != String.Empty)
						{
							if (0 < port.LinksCount)
							{
								return true;
							}
						}
					}
				}
			}
			else
			{
				if (0 < this.LeftPortsCount)
				{
					for (int i = 0; i < this.LeftPortsCount; i++)
					{
						Port port = GetLeftPort(i) as Port;
						if (port != null)
						{
							if (port.Label.Text != String.Empty)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Writes the node's current style into the shared entry. Size is taken from the icon
		/// rather than the whole node, matching what CreateIcon reads back.
		/// </summary>
		public override bool SetStyleForDatabase()
		{
			DBComponentBlockInterface db = DatabaseInfo as DBComponentBlockInterface;
			if (db == null)
			{
				return false;
			}

			DesignerRectangle icon = Icon as DesignerRectangle;
			if (icon == null)
			{
				return false;
			}

			// Label
			db.FontName = TopLabel.PointFont.Name;
			db.FontSize = TopLabel.PointFont.Size;
			db.FontBold = ((TopLabel.PointFont.Style & FontStyle.Bold) != 0);
			db.FontItalic = ((TopLabel.PointFont.Style & FontStyle.Italic) != 0);
			db.FontStrikeout = ((TopLabel.PointFont.Style & FontStyle.Strikeout) != 0);
			db.FontUnderline = ((TopLabel.PointFont.Style & FontStyle.Underline) != 0);
			db.FontColor = TopLabel.TextColor;

			// Icon
			db.BackColor = icon.BrushColor;
			db.ForeColor = icon.BrushForeColor;
			db.BorderColor = icon.PenColor;
			db.BrushStyle = icon.BrushStyle.ToString();

			// Wiring Step
			db.OutputWiringStep = this.FromEndSegmentLengthStep;
			db.InputWiringStep = this.ToEndSegmentLengthStep;

			// Size
			db.Width = icon.Size.Width;
			db.Height = icon.Size.Height;

			return true;
		}

		protected override GoObject CreateIcon()
		{
			DBComponentBlockInterface db = DatabaseInfo as DBComponentBlockInterface;
			if (db == null)
			{
				return null;
			}

			DesignerRectangle icon = new DesignerRectangle();
			if (icon == null)
			{
				return null;
			}

			// Size
			icon.Size = new SizeF(db.Width, db.Height);

			// Style
			GoBrushStyle brushStyle;
			// A brush style string that does not parse leaves the icon's default brush style.
			if (Enum.TryParse(db.BrushStyle, out brushStyle))
			{
				icon.BrushStyle = brushStyle;
			}
			icon.BrushColor = db.BackColor;
			icon.BrushForeColor = db.ForeColor;
			icon.PenColor = db.BorderColor;

			return icon;
		}

		protected override DesignerText CreateTopLabel()
		{
			DBComponentBlockInterface db = DatabaseInfo as DBComponentBlockInterface;
			if (db == null)
			{
				return null;
			}

			LabelText label = new LabelText();
			if (label == null)
			{
				return null;
			}

			FontStyle fontStyle = FontStyle.Regular;
			if (db.FontBold)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (db.FontItalic)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (db.FontStrikeout)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (db.FontUnderline)
			{
				fontStyle |= FontStyle.Underline;
			}

			// The entry stores point sizes. The unit, charset and vertical flag come from the
			// default label font, and the pixel copy is what gets rendered. PointFont is what
			// SetStyleForDatabase saves back.
			Font fontPt = new Font(db.FontName,
				db.FontSize,
				fontStyle,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont
			);
			Font fontPx;
			FontConvertion.ConvertUnitPt2Pix(fontPt, out fontPx);

			label.PointFont = fontPt;
			label.Font = fontPx;
			label.TextColor = db.FontColor;

			return label;
		}

		protected override List<DesignerPort> CreateLeftPorts()
		{
			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return null;
			}
			ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(this.ObjectTypeName);
			if (typeInfo == null)
			{
				return null;
			}

			// Returns null when the entry or the type info is missing.
			return CreatePorts(typeInfo.LeftPorts);
		}

		protected override List<DesignerPort> CreateRightPorts()
		{
			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return null;
			}
			ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(this.ObjectTypeName);
			if (typeInfo == null)
			{
				return null;
			}

			return CreatePorts(typeInfo.RightPorts);
		}

		/// <summary>
		/// Null entries are skipped, and ports that SetPort rejects are dropped, so the list can be
		/// shorter than dbPorts or empty. A null dbPorts throws in the foreach.
		/// </summary>
		protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
		{
			List<DesignerPort> ports = new List<DesignerPort>();

			foreach(PortInfo dbPort in dbPorts)
			{
				if (dbPort == null)
				{
					continue;
				}

				Port port = new Port();
				if(port!=null)
				{
					if (SetPort(port, dbPort, true))
					{
						ports.Add(port);
					}
				}
			}

			return ports;
		}

		/// <summary>
		/// Sub-hint that SetType records and ChangeValue recognises for type changes.
		/// </summary>
		protected enum ComponentBlockInterfaceSubHint : int
		{
			SubHintStart = 10016,

			ObjectType = SubHintStart,
		}

		protected override void LayoutTopLabel()
		{
			if (Icon == null)
			{
				return;
			}
			if (TopLabel == null)
			{
				return;
			}

			if(0 < TopPortsCount)
			{
				float portHeight = this.GetTopPort(0).Height;
			}
			// Puts the label's bottom centre on the icon's top centre, so the label sits directly
			// above the icon.
			TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter);
		}

		public override RectangleF GetMinimumBounds()
		{
			var bounds = GetBoundsForInObjects();
			// An empty bounds falls back to the node's location with the standard minimum size.
			if (bounds.IsEmpty)
			{
				bounds.Location = Location;
				bounds.Size = DNVAL.TR_OBJECT_MIN_SIZE;
			}
			return bounds;
		}

		public override ContextMenuStrip GetContextMenuStrip(GoView view)
		{
			DesignerDrawView drawView = view as DesignerDrawView;
			if (drawView == null)
			{
				return null;
			}

			// menus
			DesignerContextMenu menuStrip = new DesignerContextMenu(view);
			// Tag carries this node to the click handlers. Each item is enabled only when the view
			// allows the action and this node is movable or editable.
			menuStrip.Tag = this;
			menuStrip.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

			ToolStripMenuItem menuBringToFront = new ToolStripMenuItem("Bring to Front", null, drawView.OnClickBringToFront);
			menuBringToFront.Enabled = (view.CanMoveObjects() && this.Movable);
			menuStrip.Items.Add(menuBringToFront);

			ToolStripMenuItem menuSendToBack = new ToolStripMenuItem("Send to Back", null, drawView.OnClickSendToBack);
			menuSendToBack.Enabled = (view.CanMoveObjects() && this.Movable);
			menuStrip.Items.Add(menuSendToBack);

			menuStrip.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem menuUnbundleWire = new ToolStripMenuItem("Unbundle Wires", null, drawView.OnClickUnbundleWires);
			menuUnbundleWire.Enabled = (drawView.CanUnbundleWires() && this.Editable);
			menuStrip.Items.Add(menuUnbundleWire);

			ToolStripMenuItem menuBundleWire = new ToolStripMenuItem("Bundle Wires", null, drawView.OnClickBundleWires);
			menuBundleWire.Enabled = (drawView.CanBundleWires() && this.Editable);
			menuStrip.Items.Add(menuBundleWire);

			menuStrip.Items.Add(new ToolStripSeparator());
			ToolStripMenuItem menuPortLabel1 = new ToolStripMenuItem("Duplicate Port Label - to the right", null, drawView.OnClickDuplicatePortLabelToRight);
			menuPortLabel1.Enabled = (drawView.CanDuplicatePortLabelToRight() && this.Editable);
			menuStrip.Items.Add(menuPortLabel1);

			ToolStripMenuItem menuPortLabel2 = new ToolStripMenuItem("Duplicate Port Label - to the left", null, drawView.OnClickDuplicatePortLabelToLeft);
			menuPortLabel2.Enabled = (drawView.CanDuplicatePortLabelToLeft() && this.Editable);
			menuStrip.Items.Add(menuPortLabel2);

			return menuStrip;
		}

		public override bool CanCopy()
		{
			return false;
		}

		public override bool CanDelete()
		{
			return false;
		}

		public override bool CanDuplicate()
		{
			return false;
		}

		public override bool CanPasteParameters()
		{
			return false;
		}

		/// <summary>
		/// Only type changes are handled here. Other sub-hints go to the base and leave cmd empty,
		/// so the connector is notified only when a type change produced both a command and values.
		/// </summary>
		public override void ChangeValue(GoChangedEventArgs e, bool undo)
		{
			String cmd = String.Empty;
			List<Dictionary<String, Object>> valList = new List<Dictionary<String, Object>>();
			Dictionary<String, Object> val = new Dictionary<String, Object>();

			if (e.SubHint == (int)ComponentBlockInterfaceSubHint.ObjectType)
			{
				ChangedValueForObjectType(ref cmd, ref val, e, undo);
			}
			else
			{
				base.ChangeValue(e, undo);
			}

			if ((cmd != String.Empty) && (0 < val.Count))
			{
				// Notify Connector
				valList.Add(val);

				Dictionary<String, Object> notifyKey = new Dictionary<String, Object>();
				if (GetNotifyKey(ref notifyKey))
				{
					ConnectorInterface.notify(cmd, notifyKey, valList);
				}
				// --------------------
			}
		}

		private bool ChangedValueForObjectType(ref String cmd, ref Dictionary<String, Object> val, GoChangedEventArgs e, bool undo)
		{
			String oldValue = null;
			String newValue = null;

			// On undo, old and new are swapped, so newValue is always the type being applied.
			// Example: undoing a change from "A" to "B" applies "A".
			if (undo)
			{
				newValue = e.OldValue as String;
				oldValue = e.NewValue as String;
			}
			else
			{
				oldValue = e.OldValue as String;
				newValue = e.NewValue as String;
			}

			// Assigned before any lookup, so the type name is restored even when a later lookup
			// fails and no notification follows.
			m_typeName = newValue;

			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return false;
			}
			ObjectTypeInfo info = dbInfo.GetObjectTypeInfo(newValue);
			if (info == null)
			{
				return false;
			}
			ObjectTypeInfo oldInfo = dbInfo.GetObjectTypeInfo(oldValue);
			if (oldInfo == null)
			{
				return false;
			}

			// Both types must resolve before a command is produced.
			if ((oldValue != null) && (newValue != null))
			{
				cmd = "designer_notify_set_object_form";

				if (oldValue != newValue)
				{
					val.Add("object_form_name", info.ObjectFormName);
				}
				else
				{
					val.Add("object_form_name", oldInfo.ObjectFormName);
				}
			}

			return true;
		}

		public virtual bool SetType(List<Dictionary<String, Object>> vals, bool notify)
		{
			if ((vals == null) || (vals.Count <= 0))
			{
				return false;
			}
			// Only the first dictionary is read, and an unchanged type returns true without doing
			// anything.
			Dictionary<String, Object> val = vals[0];

			if (val == null)
			{
				return false;
			}

			if (!val.ContainsKey("object_type_name"))
			{
				return false;
			}

			String oldValue = m_typeName;
			String newValue = val["object_type_name"].ToString();

			if (oldValue == newValue)
			{
				return true;
			}

			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return false;
			}
			ObjectTypeInfo info = dbInfo.GetObjectTypeInfo(newValue);
			if (info == null)
			{
				return false;
			}

			DesignerDocument document = Document as DesignerDocument;
			if (document == null)
			{
				return false;
			}

			string currentPortType = document.GetCurrentPortType();

			// SetPort numbers the new ports from the type named here, so it is the new one.
			m_typeName = newValue;

			List<Port> deletePorts = new List<Port>();
			// Surplus ports are collected first and removed afterwards, since removing inside the
			// index loop would shift the indices. Example: 4 left ports and a new type with 2
			// remove ports 2 and 3.
			for (int i = 0; i < this.LeftPortsCount; i++)
			{
				Port port = GetLeftPort(i) as Port;
				if (port != null)
				{
					if (i >= info.LeftPorts.Count)
					{
						// Delete port
						deletePorts.Add(port);
					}
				}
			}
			foreach(Port port in deletePorts)
			{
				if (port != null)
				{
					RemoveLeftPort(port);
				}
			}

			// Only missing indices get new ports; existing ports are kept without passing through
			// SetPort again. Example: going from 2 to 5 inserts ports at 2, 3 and 4.
			for (int i = 0; i < info.LeftPorts.Count; i++)
			{
				PortInfo newPort = info.LeftPorts[i];
				Port port = GetLeftPort(i) as Port;
				if (port == null)
				{
					if (newPort != null)
					{
						port = new Port();
						SetPort(port, newPort, true);
						InsertLeftPort(i, port);
					}
				}
			}

			deletePorts.Clear();
			for (int i = 0; i < this.RightPortsCount; i++)
			{
				Port port = GetRightPort(i) as Port;
				if (port != null)
				{
					if (i >= info.RightPorts.Count)
					{
						// Delete port
						deletePorts.Add(port);
					}
				}
			}
			foreach (Port port in deletePorts)
			{
				if (port != null)
				{
					RemoveRightPort(port);
				}
			}

			for (int i = 0; i < info.RightPorts.Count; i++)
			{
				PortInfo newPort = info.RightPorts[i];
				Port port = GetRightPort(i) as Port;
				if (port == null)
				{
					if (newPort != null)
					{
						port = new Port();
						SetPort(port, newPort, true);
						InsertRightPort(i, port);
					}
				}
			}

			if (Icon != null)
			{
				// Only the left port count sets the height. Example: 3 left ports on a 10-unit
				// grid give a height of 40.
				Icon.Height = (this.LeftPortsCount * DNVAL.SHEET_GRID_SIZE.Height) + DNVAL.SHEET_GRID_SIZE.Height;	//間隔を設けるため，1行上乗せ
			}
			if (TopLabel.Text != info.ObjectFormName)
			{
				TopLabel.Text = info.ObjectFormName;
			}

			// Records the old and new type names so that undo and redo route back through
			// ChangeValue.
			this.Changed((int)ComponentBlockInterfaceSubHint.ObjectType, 0, oldValue, RectangleF.Empty, 0, newValue, RectangleF.Empty);

			// Notify Connector
			Dictionary<String, Object> notifyKey = new Dictionary<String, Object>();
			// notify lets a caller apply a type without sending a connector message.
			if (notify && GetNotifyKey(ref notifyKey))
			{
				Dictionary<String, Object> valObjectTypeInfo = new Dictionary<String, Object>();
				valObjectTypeInfo.Add("object_form_name", info.ObjectFormName);

				List<Dictionary<String, Object>> newValList = new List<Dictionary<String, Object>>();
				newValList.Add(valObjectTypeInfo);

				ConnectorInterface.notify("designer_notify_set_object_form", notifyKey, newValList);
			}
			// --------------------

			return true;
		}

		/// <summary>
		/// Only port is checked for null; dbPortInfo must be non-null. The port's type comes from
		/// its own entry unless the display mode forces audio or control.
		/// </summary>
		public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew=false)
		{
			if (port == null)
			{
				return false;
			}

			DBPort dbPort = port.DatabaseInfo as DBPort;
			if (dbPort == null)
			{
				return false;
			}

			DBComponentBlockInterface dbInfo = DatabaseInfo as DBComponentBlockInterface;
			if (dbInfo == null)
			{
				return false;
			}
			ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(this.ObjectTypeName);
			if (typeInfo == null)
			{
				return false;
			}

			String type = dbPort.Type;
			if (this.ObjectDispMode == "audio")
			{
				type = DNVAL.PORT_TYPE_AUDIO;
			}
			else if (this.ObjectDispMode == "control")
			{
				type = DNVAL.PORT_TYPE_CONTROL;
			}

			port.No = dbPortInfo.No;
			port.ObjectDispMode = "free";
			port.Type = type;

			// A blank name becomes a 1-based number plus the type's offset. Example: No 0 with
			// Offset 8 gives "9".
			if (dbPortInfo.Name == String.Empty)
			{
				port.ToolTipName = (port.No + 1 + typeInfo.Offset).ToString();
			}
			else
			{
				port.ToolTipName = dbPortInfo.Name;
			}

			port.Size = new SizeF(dbPort.Width, dbPort.Height);

			// Colours are set only for new ports, so existing ports keep colours the user may have
			// changed.
			if (isNew)
			{
				port.SetColor(dbPort.BackColor);
				port.Label.TextColor = dbPort.FontColor;
			}

			return true;
		}
	}
}
