/*
 * Represents a diagram node that cannot be deleted, copied or duplicated, and that builds its
 * icon, label fonts, colors, size and ports from the shared "DCP" database entry. Initialize must
 * run after the unit ID, model and label fields are set; it adds a hex unit-ID label, a status
 * indicator and a hidden blink overlay, and the layout methods then stack these above the icon.
 * Font and font-color edits are applied to both labels, recorded as change subhints that
 * ChangeValue replays on undo or redo, and sent through ConnectorInterface.notify with the key
 * built by GetNotifyKey. Device status and alert updates arrive as dictionaries and are applied
 * with undo recording suspended. An identify request blinks the overlay on a Windows Forms timer,
 * and a double-click walks upstream links to find the feeding device and opens its sheet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram
{
	[Serializable]
	class DCP : DesignerNode
	{
		#region Constructors

		/// <summary>
		/// Only stores the values; no child objects exist until Initialize runs.
		/// </summary>
		public DCP(int unitID, string model, string label)
			: base()
		{
			m_unitID = unitID;
			m_modelName = model;
			m_defaultLabel = label;
		}

		public DCP()
			: base()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// The base call is expected to create Icon and TopLabel, so each child built here is
		/// null-checked before use. The unit ID is shown as two or more uppercase hex digits, e.g.
		/// 10 becomes "0A" and 300 becomes "12C".
		/// </summary>
		public override void Initialize(string uid)
		{
			base.Initialize(uid);
			if (null != TopLabel)
			{
				TopLabel.Text = m_defaultLabel;
			}

			m_unitIDLabel = CreateUnitIDLabel();
			if (null != m_unitIDLabel)
			{
				m_unitIDLabel.Text = m_unitID.ToString("X2");
				Add(m_unitIDLabel);
			}

			m_statusIndicator = CreateStatusIndicator();
			if (null != m_statusIndicator)
			{
				Add(m_statusIndicator);
			}

			// The blink overlay goes directly after the icon in child order, so it covers the icon
			// while it is visible but stays below the labels added earlier.
			m_blinkRect = CreateBlinkRect();
			if (null != m_blinkRect)
			{
				InsertAfter(Icon, m_blinkRect);
			}

			// Wiring steps come from the database entry only when it is a DBDCP; otherwise the
			// inherited values stay as they are.
			Database.DBDCP dbDevice = DatabaseInfo as Database.DBDCP;
			if (null != dbDevice)
			{
				FromEndSegmentLengthStep = dbDevice.OutputWiringStep;
				ToEndSegmentLengthStep = dbDevice.InputWiringStep;
			}
		}

		/// <summary>
		/// The fields must be assigned before Initialize(uid), because the top label and unit-ID
		/// label read them while they are being built. Loading stays true for the whole build.
		/// </summary>
		public void Initialize(string uid, int unitID, string model, string label)
		{
			Loading = true;

			m_unitID = unitID;
			m_modelName = model;
			m_defaultLabel = label;

			Initialize(uid);

			Loading = false;
		}

		public override string GetObjectName()
		{
			return DatabaseInfo.Name;
		}

		public override string GetCursorName(GoView view)
		{
			return "SizeAll";
		}

		/// <summary>
		/// This node and the next three overrides always answer false, so the view never offers
		/// delete, copy, duplicate or parameter paste for it.
		/// </summary>
		public override bool CanDelete()
		{
			return false;
		}

		public override bool CanCopy()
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
		/// Returns the first port whose direction matches and whose type is the DCP port type, or
		/// null when no port qualifies. Ports that are not ProjectPort are skipped.
		/// </summary>
		public ProjectPort GetDCPPort(DesignerPortDirection direction)
		{
			ProjectPort pt = null;
			foreach (IGoPort gp in Ports)
			{
				ProjectPort jp = gp as ProjectPort;
				if (null != jp)
				{
					if (jp.Direction == direction && jp.Type == DNVAL.PORT_TYPE_DCP)
					{
						pt = jp;
						break;
					}
				}
			}
			return pt;
		}

		/// <summary>
		/// Keys are added only when absent, so any value the base already placed under the same
		/// name is kept.
		/// </summary>
		public override bool GetNotifyKey(ref Dictionary<string, object> key)
		{
			if (!base.GetNotifyKey(ref key)) { return false; }

			if (!key.ContainsKey("dev_uniq_id")) { key.Add("dev_uniq_id", DeviceUID); }
			if (!key.ContainsKey("object_db_key")) { key.Add("object_db_key", DatabaseInfo.DatabaseKey); }
			return true;
		}

		/// <summary>
		/// Any exception, or a missing rectangle icon, yields false and leaves vals untouched. On
		/// success vals is replaced with a one-entry list.
		/// </summary>
		public override bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			try
			{
				DesignerRectangle rect = Icon as DesignerRectangle;
				if (null == rect) { return false; }

				// The minimum size runs from the icon's top-left corner to the far edge of the
				// minimum bounds, e.g. bounds Right 150 with icon Left 100 gives a minimum width
				// of 50.
				RectangleF bounds = this.GetMinimumBounds();
				SizeF minSize = new SizeF(0, 0);
				minSize.Width = bounds.Right - rect.Left;
				minSize.Height = bounds.Bottom - rect.Top;

				Dictionary<string, object> val = new Dictionary<string, object>()
				{
					{ "dev_unit_id", UnitID },
					{ "dev_model", ModelName },
					{ "object_label", DeviceLabel },
					{ "label_num_max", this.TopLabel.Maximum },
					{ "object_font_color", DesignerColor.SimpleString(this.TopLabel.TextColor) },
					{ "background_color", DesignerColor.SimpleString(rect.BrushColor) },
					{ "object_foreground_color", DesignerColor.SimpleString(rect.BrushForeColor) },
					{ "object_border_color", DesignerColor.SimpleString(rect.PenColor) },
					{ "object_brush_style", rect.BrushStyle.ToString() },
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
				};

				if (!this.GetFontValue(ref val)) { return false; }

				vals = new List<Dictionary<string, object>>();
				vals.Add(val);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the current font, colors, brush style, wiring steps and icon size back into the
		/// shared database entry, so every DCP node created afterwards starts with this node's
		/// style.
		/// </summary>
		public override bool SetStyleForDatabase()
		{
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null == db) { return false; }

			DesignerRectangle rect = Icon as DesignerRectangle;
			if (null == rect) { return false; }

			// Each style flag is tested on its own, so a bold italic font stores true for both.
			db.FontName = TopLabel.PointFont.Name;
			db.FontSize = TopLabel.PointFont.Size;
			db.FontBold = (TopLabel.PointFont.Style & FontStyle.Bold) == FontStyle.Bold;
			db.FontItalic = (TopLabel.PointFont.Style & FontStyle.Italic) == FontStyle.Italic;
			db.FontStrikeout = (TopLabel.PointFont.Style & FontStyle.Strikeout) == FontStyle.Strikeout;
			db.FontUnderline = (TopLabel.PointFont.Style & FontStyle.Underline) == FontStyle.Underline;
			db.FontColor = TopLabel.TextColor;
			db.BackColor = rect.BrushColor;
			db.ForeColor = rect.BrushForeColor;
			db.BorderColor = rect.PenColor;
			db.BrushStyle = rect.BrushStyle.ToString();
			db.OutputWiringStep = FromEndSegmentLengthStep;
			db.InputWiringStep = ToEndSegmentLengthStep;
			db.Width = rect.Size.Width;
			db.Height = rect.Size.Height;

			return true;
		}

		/// <summary>
		/// The brush style is set only when the stored string parses as a GoBrushStyle; an unknown
		/// name leaves the rectangle's default brush.
		/// </summary>
		protected override GoObject CreateIcon()
		{
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null == db) { return null; }

			DesignerRectangle rect = new DesignerRectangle();
			if (null == rect) { return null; }
			rect.Size = new SizeF(db.Width, db.Height);

			GoBrushStyle brushStyle;
			if (Enum.TryParse(db.BrushStyle, out brushStyle))
			{
				rect.BrushStyle = brushStyle;
			}

			rect.BrushColor = db.BackColor;
			rect.BrushForeColor = db.ForeColor;
			rect.PenColor = db.BorderColor;

			return rect;
		}

		/// <summary>
		/// Builds the label from the stored font fields using the default label font's unit and GDI
		/// settings. The point font is kept for saving and the pixel-converted font for drawing.
		/// </summary>
		protected override DesignerText CreateTopLabel()
		{
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null == db) { return null; }

			LabelText text = new LabelText();

			FontStyle fontStyle = FontStyle.Regular;
			if (db.FontBold) { fontStyle |= FontStyle.Bold; }
			if (db.FontItalic) { fontStyle |= FontStyle.Italic; }
			if (db.FontStrikeout) { fontStyle |= FontStyle.Strikeout; }
			if (db.FontUnderline) { fontStyle |= FontStyle.Underline; }
			Font ptFont = new Font(db.FontName, db.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
			Font pixFont;
			FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);

			text.PointFont = ptFont;
			text.Font = pixFont;
			text.TextColor = db.FontColor;

			return text;
		}

		public virtual DeviceStatusIndicator CreateStatusIndicator()
		{
			return (new DeviceStatusIndicator());
		}

		/// <summary>
		/// Without a DBDCP entry, the unit-ID label keeps its default font and color. It is never
		/// editable, so the hex text that UnitID parses can only change from code.
		/// </summary>
		public virtual DesignerText CreateUnitIDLabel()
		{
			UnitIDText   text = new UnitIDText(TopLabel);
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null != db)
			{
				FontStyle fontStyle = FontStyle.Regular;
				if (db.FontBold) { fontStyle |= FontStyle.Bold; }
				if (db.FontItalic) { fontStyle |= FontStyle.Italic; }
				if (db.FontStrikeout) { fontStyle |= FontStyle.Strikeout; }
				if (db.FontUnderline) { fontStyle |= FontStyle.Underline; }
				Font ptFont = new Font(db.FontName, db.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
				Font pixFont;
				FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);

				text.PointFont = ptFont;
				text.Font = pixFont;
				text.TextColor = db.FontColor;
			}
			text.Editable = false;
			return (text);
		}

		/// <summary>
		/// The overlay is the same size as the database icon and starts hidden; LayoutIcon later
		/// matches it to the icon's actual bounds.
		/// </summary>
		public virtual GoRectangle CreateBlinkRect()
		{
			GoRectangle rect = new GoRectangle();
			rect.BrushColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;
			rect.BrushForeColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;
			rect.PenColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;
			rect.Visible = false;

			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null != db)
			{
				rect.Size = new SizeF(db.Width, db.Height);
			}
			return (rect);

		}

		/// <summary>
		/// Both side-port builders return null when the entry or the model's type info is missing,
		/// so a model unknown to the database gets no ports.
		/// </summary>
		protected override List<DesignerPort> CreateLeftPorts()
		{
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null == db) { return null; }

			Database.ObjectTypeInfo ti = db.GetObjectTypeInfo(ModelName);
			if (null == ti) { return null; }

			return CreatePorts(ti.LeftPorts);
		}

		protected override List<DesignerPort> CreateRightPorts()
		{
			Database.DBDCP db = DatabaseInfo as Database.DBDCP;
			if (null == db) { return null; }

			Database.ObjectTypeInfo ti = db.GetObjectTypeInfo(ModelName);
			if (null == ti) { return null; }

			return CreatePorts(ti.RightPorts);
		}

		/// <summary>
		/// The number, type, name and label limit come from each PortInfo, while size, back color
		/// and font color come from the new port's own database entry. A label limit of zero or
		/// less leaves the port's default. Null entries are skipped.
		/// </summary>
		protected List<DesignerPort> CreatePorts(List<Database.PortInfo> dbPorts)
		{
			List<DesignerPort> ports = new List<DesignerPort>();
			foreach (Database.PortInfo pi in dbPorts)
			{
				if (null == pi) { continue; }
				ProjectPort port = new ProjectPort();
				if (null == port) { continue; }
				Database.DBPort dbPort = port.DatabaseInfo as Database.DBPort;
				if (null == dbPort) { continue; }

				port.No = pi.No;
				port.Type = pi.Type;
				port.SetName(pi.Name);
				port.Size = new SizeF((float)dbPort.Width, (float)dbPort.Height);
				port.SetColor(dbPort.BackColor);
				port.Label.TextColor = dbPort.FontColor;

				if (0 < pi.LabelMaxNum)
				{
					port.LabelNumMax = pi.LabelMaxNum;
				}
				ports.Add(port);
			}

			return (ports);
		}

		/// <summary>
		/// The labels are positioned again after every child layout, because they are placed
		/// relative to the icon.
		/// </summary>
		public override void LayoutChildren(GoObject childchanged)
		{
			base.LayoutChildren(childchanged);
			this.LayoutTopLabel();
		}

		/// <summary>
		/// Builds a chain: the indicator sits 6 units above the icon's top-left corner, the unit-ID
		/// label sits to its right at offset (5, 5), and the top label sits 5 units to the right of
		/// that. Nothing moves until all four objects exist.
		/// </summary>
		protected override void LayoutTopLabel()
		{
			if (null == this.Icon || null == TopLabel || null == m_unitIDLabel || null == m_statusIndicator) { return; }

			m_statusIndicator.SetSpotLocation(GoObject.BottomLeft, Icon, GoObject.TopLeft, new SizeF(0, -6.0f));
			m_unitIDLabel.SetSpotLocation(GoObject.BottomLeft, m_statusIndicator, GoObject.BottomRight, new SizeF(5, 5));
			TopLabel.SetSpotLocation(GoObject.BottomLeft, m_unitIDLabel, GoObject.BottomRight, new SizeF(5, 0));
		}

		protected override void LayoutIcon()
		{
			base.LayoutIcon();

			if (null != m_blinkRect)
			{
				m_blinkRect.Bounds = this.Icon.Bounds;
			}
		}

		/// <summary>
		/// Returns false when no upstream device or device type info is found. The sheet is opened
		/// only for device types without their own editor; the base handler still runs afterward.
		/// </summary>
		public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
		{
			ProjectDrawView projView = view as ProjectDrawView;
			if (null == projView) { return false; }

			DeviceNode dev = GetConnectDevice();
			if (null == dev) { return false; }

			Database.DBDevice dbDev = dev.DatabaseInfo as Database.DBDevice;
			if (null == dbDev) { return false; }
			Database.DeviceTypeInfo ti = dbDev.GetDeviceTypeInfo(dev.ModelName);
			if (null == ti) { return false; }

			if (null == ti.Editor)
			{
				Dictionary<string, List<Dictionary<string, object>>> items = new Dictionary<string, List<Dictionary<string, object>>>();
				if (null == items) { return false; }

				// For unit 10 and series "S" this builds the key "S:Component:DCP" and the name
				// "DCP_10"; the name uses the decimal unit ID, not the hex label text.
				string objectKey = dev.SeriesName + ":Component:" + DatabaseKey;
				string objectName = DatabaseKey + '_' + m_unitID.ToString();
				Dictionary<string, object> values = new Dictionary<string, object>();
				values.Add("object_db_key", objectKey);
				values.Add("object_type_name", objectName);

				items.Add(dev.DeviceUID, new List<Dictionary<string, object>>() { values } );
				if (!projView.OpenDeviceSheet(items)) { return false; }
			}

			return base.OnDoubleClick(evt, view);
		}

		/// <summary>
		/// Each tick toggles the overlay, counting one cycle each time it is hidden. Starting
		/// hidden with a count of 0, ticks 1 to 14 give seven on/off cycles, and tick 15 stops and
		/// disposes the timer, about 7.5 seconds at 500 ms.
		/// </summary>
		void OnIdentifyBlinkingInterval(Object source, EventArgs e)
		{
			// stop
			if (m_blinkCount >= 7)
			{
				if (null != m_timer)
				{
					m_timer.Stop();
					m_timer.Tick -= new EventHandler(OnIdentifyBlinkingInterval);
					m_timer.Dispose();
					m_timer = null;
				}
				return;
			}

			if (null == m_blinkRect) { return; }

			if (true == m_blinkRect.Visible)
			{
				++m_blinkCount;
				m_blinkRect.Visible = false;
			}
			else
			{
				m_blinkRect.Visible = true;
			}
		}

		/// <summary>
		/// When no inner objects give bounds, the node's location with the fixed minimum object
		/// size is used instead.
		/// </summary>
		public override RectangleF GetMinimumBounds()
		{
			RectangleF rect = GetBoundsForInObjects();
			if (rect.IsEmpty == true)
			{
				rect.Location = Location;
				rect.Size = DNVAL.TR_OBJECT_MIN_SIZE;
			}
			return rect;
		}

		/// <summary>
		/// Returns null outside a ProjectDrawView. Identify is disabled while the status is "lost";
		/// the other items take their enabled state from the view's checks.
		/// </summary>
		public override ContextMenuStrip GetContextMenuStrip(GoView view)
		{
			ProjectDrawView projView = view as ProjectDrawView;
			if (null == projView) { return null; }

			DesignerContextMenu menu = new DesignerContextMenu(view)
			{
				Tag = this,
				Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT,
			};

			ToolStripMenuItem itemIdentify = new ToolStripMenuItem("Identify", null, projView.OnClickIdentify)
			{
				Enabled = 
					(("lost" != Status) ? (true) : (false)),
			};
			menu.Items.Add(itemIdentify);
			menu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem itemCreateGroup = new ToolStripMenuItem("Create Device Group", null, projView.OnClickCreateGroup)
			{
				Enabled = (projView.CanCreateGroup()),
			};
			menu.Items.Add(itemCreateGroup);
			menu.Items.Add(new ToolStripSeparator());

			var itemBringToFront = new ToolStripMenuItem("Bring to Front", null, projView.OnClickBringToFront);
			itemBringToFront.Enabled = projView.CanMoveObjects();
			menu.Items.Add(itemBringToFront);

			var itemSendToBack = new ToolStripMenuItem("Send to Back", null, projView.OnClickSendToBack);
			itemSendToBack.Enabled = projView.CanMoveObjects();
			menu.Items.Add(itemSendToBack);
			menu.Items.Add(new ToolStripSeparator());

			var itemUnbundleWires = new ToolStripMenuItem("Unbundle Wires", null, projView.OnClickUnbundleWires);
			itemUnbundleWires.Enabled = projView.CanUnbundleWires();
			menu.Items.Add(itemUnbundleWires);

			var itemBundleWires = new ToolStripMenuItem("Bundle Wires", null, projView.OnClickBundleWires);
			itemBundleWires.Enabled = projView.CanBundleWires();
			menu.Items.Add(itemBundleWires);

			return (menu);
		}

		/// <summary>
		/// Records a change with the status-update subhint; replaying it later through ChangeValue
		/// resets the indicator.
		/// </summary>
		public bool UpdateStatus()
		{
			this.Changed((int)(DCPSubHint.DEVICE_STATUS_UPDATE), 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
			return true;
		}

		/// <summary>
		/// Calling this while a blink is running only resets the cycle count, so blinking runs for
		/// another seven cycles on the same timer.
		/// </summary>
		public bool StartIdentifyBlinking()
		{
			m_blinkCount = 0;
			if (null == m_timer)
			{
				m_timer = new Timer();
				m_timer.Interval = 500;
				m_timer.Tick += new EventHandler(OnIdentifyBlinkingInterval);
				m_timer.Start();
			}
			return true;
		}

		/// <summary>
		/// Only a font change produces a notification. The status-update subhint is handled
		/// locally, and every other subhint goes to the base.
		/// </summary>
		public override void ChangeValue(GoChangedEventArgs e, bool undo)
		{
			string cmd = string.Empty;
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
			Dictionary<string, object> val = new Dictionary<string, object>();

			if (SUBHINT_LABEL_FONT == e.SubHint)
			{
				ChangedValueForFont(ref cmd, ref val, e, undo);
			}
			else if ((int)DCPSubHint.DEVICE_STATUS_UPDATE == e.SubHint)
			{
				ChangedValueForStatusUpdate(e, undo);
			}
			else
			{
				base.ChangeValue(e, undo);
			}

			if ((string.Empty != cmd) && (0 < val.Count))
			{
				vals.Add(val);

				Dictionary<string, object> key = new Dictionary<string, object>();
				if (GetNotifyKey(ref key))
				{
					ConnectorInterface.notify(cmd, key, vals);
				}
			}
		}

		/// <summary>
		/// The font to apply is e.OldValue on undo and e.NewValue on redo; the local named oldVal
		/// holds that font. In the dictionary, both branches of each line yield the applied font's
		/// value, because when the two fonts agree the values are equal.
		/// </summary>
		private bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
		{
			Font oldVal = null;
			Font newVal = null;
			if (undo)
			{
				oldVal = e.OldValue as Font;
				newVal = e.NewValue as Font;
			}
			else
			{
				oldVal = e.NewValue as Font;
				newVal = e.OldValue as Font;
			}

			LabelText text = TopLabel as LabelText;
			Font pixFont = null;
			Designer.Common.FontConvertion.ConvertUnitPt2Pix(oldVal, out pixFont);
			text.PointFont = oldVal;
			text.Font = pixFont;

			if (null != m_unitIDLabel)
			{
				m_unitIDLabel.PointFont = oldVal;
				m_unitIDLabel.Font = pixFont;
			}

			if ((null != oldVal) && (null != newVal))
			{
				cmd = "designer_notify_set_object_font";
				if (oldVal.Name != newVal.Name) { val.Add("object_font_name", oldVal.Name); } else { val.Add("object_font_name", newVal.Name); }
				if (oldVal.Size != newVal.Size) { val.Add("object_font_size", oldVal.Size); } else { val.Add("object_font_size", newVal.Size); }
				if (oldVal.Bold != newVal.Bold) { val.Add("object_font_bold", oldVal.Bold); } else { val.Add("object_font_bold", newVal.Bold); }
				if (oldVal.Italic != newVal.Italic) { val.Add("object_font_italic", oldVal.Italic); } else { val.Add("object_font_italic", newVal.Italic); }
				if (oldVal.Strikeout != newVal.Strikeout) { val.Add("object_font_strikeout", oldVal.Strikeout); } else { val.Add("object_font_strikeout", newVal.Strikeout); }
				if (oldVal.Underline != newVal.Underline) { val.Add("object_font_underline", oldVal.Underline); } else { val.Add("object_font_underline", newVal.Underline); }
			}

			return true;
		}

		/// <summary>
		/// On both undo and redo this sets the indicator to lost and clears the alert, with undo
		/// recording switched off so the reset is not recorded again.
		/// </summary>
		private bool ChangedValueForStatusUpdate(GoChangedEventArgs e, bool undo)
		{
			if (null != Document) { Document.SkipsUndoManager = true; }
			m_statusIndicator.SetStatus(DeviceStatusIndicator.STATUS.LOST);
			m_statusIndicator.Alerted = false;
			if (null != Document) { Document.SkipsUndoManager = false; }

			return true;
		}

		/// <summary>
		/// Only the first dictionary is read. Returns false when the conversion fails or the font
		/// is unchanged, so callers can tell that nothing happened.
		/// </summary>
		public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
		{
			if (null == vals || vals.Count <= 0) { return false; }
			Dictionary<string, object> val = vals[0];

			LabelText text = TopLabel as LabelText;
			if (null == text) { return false; }

			Font oldPointFont = text.PointFont;
			Font newPointFont;
			if (!Designer.Common.FontConvertion.ConvertFromCommandValue(val, out newPointFont, oldPointFont)) { return false; }

			if (!newPointFont.Equals(oldPointFont))
			{
				Font newPixFont = null;
				Designer.Common.FontConvertion.ConvertUnitPt2Pix(newPointFont, out newPixFont);
				text.PointFont = newPointFont;
				text.Font = newPixFont;

				if (null != m_unitIDLabel)
				{
					m_unitIDLabel.PointFont = newPointFont;
					m_unitIDLabel.Font = newPixFont;
				}

				// Recording the old and new point fonts under the font subhint lets ChangeValue
				// restore either font on undo or redo.
				this.Changed(SUBHINT_LABEL_FONT, 0, oldPointFont, RectangleF.Empty, 0, newPointFont, RectangleF.Empty);

				// notify new value to others.
				List<Dictionary<string, object>> vals1 = new List<Dictionary<string, object>>();
				Dictionary<string, object> changeVal = new Dictionary<string, object>();
				// GetFontValue runs even when notify is false, but its result is sent only when
				// notify is true and both it and GetNotifyKey succeed.
				bool rtn = GetFontValue(ref changeVal);
				if (notify)
				{
					if (rtn)
					{
						vals1.Add(changeVal);

						Dictionary<string, object> key = new Dictionary<string, object>();
						if (GetNotifyKey(ref key))
						{
							ConnectorInterface.notify("designer_notify_set_object_font", key, vals1);
						}
					}
				}
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Needs an "object_font_color" entry in the first dictionary. The unit-ID label takes the
		/// same color so both labels always match.
		/// </summary>
		public override bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
		{
			if (null == vals || vals.Count <= 0) { return false; }
			Dictionary<string, object> val = vals[0];

			if (!val.ContainsKey("object_font_color")) { return false; }

			LabelText text = TopLabel as LabelText;
			if (null == text) { return false; }

			Color oldFontColor = text.TextColor;
			Color color = Color.Empty;
			color = DesignerColor.SimpleStringParse(color, val["object_font_color"].ToString());
			if (!color.Equals(oldFontColor))
			{
				text.TextColor = color;
				if (null != m_unitIDLabel)
				{
					m_unitIDLabel.TextColor = color;
				}

				// ChangeValue has no case for this subhint, so undoing it goes through the base
				// class handler.
				this.Changed(SUBHINT_LABEL_FONT_COLOR, 0, oldFontColor, RectangleF.Empty, 0, color, RectangleF.Empty);

				// notify new value to others.
				List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
				Dictionary<string, object> item = new Dictionary<string, object>();
				item.Add("object_font_color", DesignerColor.SimpleString(color));
				if (notify)
				{
					items.Add(item);

					Dictionary<string, object> key = new Dictionary<string, object>();
					if (GetNotifyKey(ref key))
					{
						ConnectorInterface.notify("designer_notify_set_object_font_color", key, items);
					}
				}
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Any status string other than "lost", "offline" or "online" maps to LOST. The indicator
		/// changes only when the string differs from the current Status; otherwise true is returned
		/// without a change.
		/// </summary>
		public virtual bool SetDeviceStatus(Dictionary<string, object> val)
		{
			if (null == val) { return false; }
			if (!val.ContainsKey("dev_status")) { return false; }

			bool rtn = true;
			string strState = val["dev_status"].ToString();
			DeviceStatusIndicator.STATUS status = DeviceStatusIndicator.STATUS.LOST;
			switch (strState)
			{
				case "lost":		status = DeviceStatusIndicator.STATUS.LOST; break;
				case "offline":	status = DeviceStatusIndicator.STATUS.OFFLINE; break;
				case "online":	status = DeviceStatusIndicator.STATUS.ONLINE; break;
			}

			if (Status != strState)
			{
				if (null != Document) { Document.SkipsUndoManager = true; }
				rtn = m_statusIndicator.SetStatus(status);
				if (null != Document) { Document.SkipsUndoManager = false; }
			}
			return rtn;
		}

		public virtual bool SetDeviceAlert(Dictionary<string, object> val)
		{
			if (null == val) { return false; }
			if (!val.ContainsKey("dev_alerted")) { return false; }

			// Any value above zero counts as alerted. A value that is not an unsigned integer
			// makes UInt32.Parse throw, and nothing here catches it.
			bool isAlert = (UInt32.Parse(val["dev_alerted"].ToString()) > 0) ? (true) : (false);

			if (m_statusIndicator.Alerted != isAlert)
			{
				if (null != Document) { Document.SkipsUndoManager = true; }
				m_statusIndicator.Alerted = isAlert;
				if (null != Document) { Document.SkipsUndoManager = false; }
			}
			return true;
		}

		/// <summary>
		/// Starts at this node and follows the first link on left port 0 upstream, through any
		/// chain of DCP nodes, until a DeviceNode is reached. It returns null when a port, link or
		/// recognizable source is missing.
		/// </summary>
		public virtual DeviceNode GetConnectDevice()
		{
			DeviceNode dev = null;
			DCP curr = this;
			HashSet<DCP> visited = new HashSet<DCP>() { this };
			while (null != curr)
			{
				ProjectPort port = curr.GetLeftPort(0) as ProjectPort;
				if (null == port) { break; }
				if (!(0 < port.LinksCount)) { break; }

				ProjectLink link = port.Links.First() as ProjectLink;
				if (null == link) { break; }

				if (link.FromNode is DCP)
				{
					DCP next = link.FromNode as DCP;
					// A link coming back to the same node would loop forever, so the walk stops
					// there. A longer cycle through several DCPs also stops at the first node seen again.
					if (next == curr || !visited.Add(next)) { break; }
					curr = next;
				}
				else if (link.FromNode is DeviceNode)
				{
					dev = link.FromNode as DeviceNode;
					break;
				}
				else
				{
					break;
				}
			}
			return dev;
		}

		#endregion

		#region Variables - Protected

		/// <summary>
		/// DEVICE_STATUS_UPDATE follows SubHintStart, so its value is 10016.
		/// </summary>
		protected enum  DCPSubHint
		{
			SubHintStart = 10015,
			DEVICE_STATUS_UPDATE,
		}

		#endregion

		#region Variables - Public

		/// <summary>
		/// This key selects both the shared database entry and the object name used on
		/// double-click.
		/// </summary>
		public static readonly string DatabaseKey = "DCP";

		public override bool IsSelfContained { get { return true; } }
		public override bool IsTopObject { get { return true; } }
		public string DeviceUID { get { return UniqueID; } }
		public string ModelName { get { return m_modelName; } }
		/// <summary>
		/// Before Initialize this returns the stored field; afterward it parses the label text as
		/// hex, e.g. "0A" gives 10.
		/// </summary>
		public int    UnitID
		{
			get
			{
				if (null == m_unitIDLabel)
				{
					return m_unitID;
				}
				return (Convert.ToInt32(m_unitIDLabel.Text, 16));
			}
		}
		public string DeviceLabel
		{
			get
			{
				if (null == TopLabel) { return string.Empty; }
				return TopLabel.Text;
			}
		}
		/// <summary>
		/// Reads the indicator directly, so it needs Initialize to have created the indicator. Any
		/// status outside the three known values gives an empty string.
		/// </summary>
		public string Status
		{
			get
			{
				switch (m_statusIndicator.Status)
				{
					case DeviceStatusIndicator.STATUS.LOST:		return "lost";
					case DeviceStatusIndicator.STATUS.OFFLINE:	return "offline";
					case DeviceStatusIndicator.STATUS.ONLINE:	return "online";
				}
				return "";
			}
		}
		/// <summary>
		/// Looked up from the database singleton on every access rather than stored, so all DCP
		/// nodes share the same entry.
		/// </summary>
		public override Database.DBObject DatabaseInfo
		{
			get
			{
				return (Database.DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey));
			}
		}
		public virtual DesignerText UnitIDLabel { get { return m_unitIDLabel; } }

		#endregion

		#region Variables - Private

		private const int           SUBHINT_LABEL_FONT       = 10002;
		private const int           SUBHINT_LABEL_FONT_COLOR = 10003;

		private int                 m_unitID        = 0;
		private string              m_modelName     = string.Empty;
		private string              m_defaultLabel  = string.Empty;
		private DesignerText        m_unitIDLabel   = null;
		private DeviceStatusIndicator m_statusIndicator = null;
		private GoRectangle         m_blinkRect     = null;
		/// <summary>
		/// Counts completed on/off blink cycles; StartIdentifyBlinking resets it to 0.
		/// </summary>
		private int                 m_blinkCount    = 0;
		/// <summary>
		/// Non-null only while a blink is running; the final tick disposes it and sets it back to
		/// null.
		/// </summary>
		private Timer               m_timer         = null;

		#endregion
	}
}
