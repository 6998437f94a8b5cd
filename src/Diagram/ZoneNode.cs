using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
	/// <summary>
	/// A tuning zone on the tuning sheet: a box with the zone label on top that holds one
	/// ZoneDevice row per device assigned to the zone, each with the zone's channels of that
	/// device. Rows are kept in DeviceSort order (unit id and label) and stacked top to bottom
	/// inside the box; the box grows to fit them and never gets smaller than the size the zone
	/// style gives. The zone's unique id is the zone_uniq_id the host keeps the zone under.
	/// </summary>
	[Serializable]
	internal class ZoneNode : DesignerNode
	{
		public static readonly string DatabaseKey = "Zone";

		/// <summary>
		/// The object name the host knows the zone under (view_doc_get_tuning_zone_info).
		/// </summary>
		public static readonly string ObjectName = DatabaseKey;

		/// <summary>
		/// Space between the box edge and the rows, and between two rows.
		/// </summary>
		private static readonly float ZONE_MARGIN = DNVAL.SHEET_GRID_SIZE.Height;

		/// <summary>
		/// Gap between a device name (drawn left of its row) and the row.
		/// </summary>
		private static readonly float DEVICE_NAME_GAP = 15f;

		private SizeF m_baseSize = SizeF.Empty;
		private string m_defaultLabel = string.Empty;
		private bool m_layouting = false;

		public ZoneNode()
		{
		}

		public string ZoneUID
		{
			get { return UniqueID; }
		}

		public override DBObject DatabaseInfo
		{
			get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); }
		}

		public override bool IsSelfContained { get { return true; } }
		public override bool IsTopObject { get { return true; } }

		/// <summary>
		/// The device rows of the zone, in their display order.
		/// </summary>
		public List<ZoneDevice> Devices
		{
			get
			{
				List<ZoneDevice> devices = new List<ZoneDevice>();
				foreach (GoObject obj in this)
				{
					ZoneDevice dev = obj as ZoneDevice;
					if (dev != null)
					{
						devices.Add(dev);
					}
				}
				return devices;
			}
		}

		/// <summary>
		/// Every channel of the zone, device by device.
		/// </summary>
		public List<ZoneChannel> Channels
		{
			get
			{
				List<ZoneChannel> channels = new List<ZoneChannel>();
				foreach (ZoneDevice dev in Devices)
				{
					channels.AddRange(dev.Channels);
				}
				return channels;
			}
		}

		/// <summary>
		/// The smallest size of the box: the zone style's size, or the size a loaded zone had.
		/// </summary>
		public SizeF BaseSize
		{
			get { return m_baseSize; }
			set
			{
				m_baseSize = value;
				LayoutChildren(null);
			}
		}

		public void Initialize(string uid, string label)
		{
			m_defaultLabel = (label == null) ? string.Empty : label;
			Initialize(uid);
		}

		public override void Initialize(string uid)
		{
			Initializing = true;

			base.Initialize(uid);

			Selectable = true;
			Movable = true;
			Resizable = false;
			Reshapable = false;
			Copyable = false;

			if (TopLabel != null)
			{
				TopLabel.Text = m_defaultLabel;
			}
			if (Icon != null)
			{
				m_baseSize = Icon.Size;
			}

			Initializing = false;

			LayoutChildren(null);
		}

		public override string GetObjectName()
		{
			return DatabaseKey;
		}

		public override string GetCursorName(GoView view)
		{
			return "SizeAll";
		}

		/// <summary>
		/// Puts channel <paramref name="chNo"/> of a device into the zone; the device's row is made
		/// when the zone has none yet.
		/// </summary>
		public void AddChannel(string devUID, string devLabel, int devUnitID, int chNumMax, int chNo, string chLabel)
		{
			ZoneDevice dev = GetDevice(devUID);
			if (dev == null)
			{
				dev = new ZoneDevice();
				dev.Initialize(devUID, devLabel, devUnitID, Math.Max(chNumMax, 1));
				Add(dev);
				Sort();
			}
			dev.AddChannel(chNo, chLabel);
			LayoutChildren(null);
		}

		/// <summary>
		/// Takes a device with all its channels out of the zone.
		/// </summary>
		public void DelChannel(string devUID)
		{
			ZoneDevice dev = GetDevice(devUID);
			if (dev == null)
			{
				return;
			}
			Remove(dev);
			LayoutChildren(null);
		}

		/// <summary>
		/// Takes one channel of a device out of the zone; a device left without channels goes too.
		/// </summary>
		public void DelChannel(string devUID, int chNo)
		{
			ZoneDevice dev = GetDevice(devUID);
			if (dev == null)
			{
				return;
			}
			dev.DelChannel(chNo);
			if (dev.Channels.Count == 0)
			{
				Remove(dev);
			}
			else
			{
				dev.LayoutChildren(null);
			}
			LayoutChildren(null);
		}

		/// <summary>
		/// Shows a new label of a device (no notification, no undo record).
		/// </summary>
		public bool _SetDeviceLabel(string devUID, string label)
		{
			ZoneDevice dev = GetDevice(devUID);
			if (dev == null)
			{
				return false;
			}
			bool ret = dev.SetDeviceLabel(label);
			LayoutChildren(null);
			return ret;
		}

		/// <summary>
		/// Shows a new unit id of a device (no notification, no undo record).
		/// </summary>
		public bool _SetDeviceUnitID(string devUID, int unitID)
		{
			ZoneDevice dev = GetDevice(devUID);
			if (dev == null)
			{
				return false;
			}
			return dev.SetDeviceUnitID(unitID);
		}

		/// <summary>
		/// Puts the device rows into DeviceSort order.
		/// </summary>
		public void Sort()
		{
			List<ZoneDevice> devices = Devices;
			devices.Sort(new DeviceSort());
			foreach (ZoneDevice dev in devices)
			{
				InsertAfter(null, dev);
			}
		}

		public ZoneDevice GetDevice(string devUID)
		{
			foreach (ZoneDevice dev in Devices)
			{
				if (dev.DeviceUID == devUID)
				{
					return dev;
				}
			}
			return null;
		}

		public override bool GetNotifyKey(ref Dictionary<string, object> key)
		{
			if (!base.GetNotifyKey(ref key))
			{
				return false;
			}
			if (key.ContainsKey("zone_uniq_id"))
			{
				key["zone_uniq_id"] = ZoneUID;
			}
			else
			{
				key.Add("zone_uniq_id", ZoneUID);
			}
			return true;
		}

		public override bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			DesignerRectangle icon = Icon as DesignerRectangle;
			if (icon == null || TopLabel == null)
			{
				return false;
			}

			Dictionary<string, object> val = new Dictionary<string, object>()
			{
				{ "zone_uniq_id", ZoneUID },
				{ "zone_label", TopLabel.Text },
				{ "object_font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
				{ "background_color", DesignerColor.SimpleString(icon.BrushColor) },
				{ "object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor) },
				{ "object_border_color", DesignerColor.SimpleString(icon.PenColor) },
				{ "object_brush_style", icon.BrushStyle.ToString() },
				{ "x", Location.X },
				{ "y", Location.Y },
				{ "width", Size.Width },
				{ "height", Size.Height },
				{ "max_width", MaxWidth },
				{ "max_height", MaxHeight },
				{ "min_width", m_baseSize.Width },
				{ "min_height", m_baseSize.Height },
			};
			if (!GetFontValue(ref val))
			{
				return false;
			}

			vals = new List<Dictionary<string, object>>();
			vals.Add(val);
			return true;
		}

		public override bool SetStyleForDatabase()
		{
			DBZone dbInfo = DatabaseInfo as DBZone;
			DesignerRectangle icon = Icon as DesignerRectangle;
			if (dbInfo == null || icon == null || TopLabel == null)
			{
				return false;
			}

			dbInfo.FontName = TopLabel.PointFont.Name;
			dbInfo.FontSize = TopLabel.PointFont.Size;
			dbInfo.FontBold = (TopLabel.PointFont.Style & FontStyle.Bold) != 0;
			dbInfo.FontItalic = (TopLabel.PointFont.Style & FontStyle.Italic) != 0;
			dbInfo.FontStrikeout = (TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
			dbInfo.FontUnderline = (TopLabel.PointFont.Style & FontStyle.Underline) != 0;
			dbInfo.FontColor = TopLabel.TextColor;
			dbInfo.BackColor = icon.BrushColor;
			dbInfo.ForeColor = icon.BrushForeColor;
			dbInfo.BorderColor = icon.PenColor;
			dbInfo.BrushStyle = icon.BrushStyle.ToString();
			dbInfo.Width = m_baseSize.Width;
			dbInfo.Height = m_baseSize.Height;
			return true;
		}

		protected override GoObject CreateIcon()
		{
			DBZone info = DatabaseInfo as DBZone;
			if (info == null)
			{
				return null;
			}
			DesignerRectangle icon = new DesignerRectangle();
			icon.Selectable = false;
			icon.Size = new SizeF(info.Width, info.Height);
			GoBrushStyle brushStyle;
			if (Enum.TryParse<GoBrushStyle>(info.BrushStyle, out brushStyle))
			{
				icon.BrushStyle = brushStyle;
			}
			icon.BrushColor = info.BackColor;
			icon.BrushForeColor = info.ForeColor;
			icon.PenColor = info.BorderColor;
			return icon;
		}

		protected override DesignerText CreateTopLabel()
		{
			DBZone info = DatabaseInfo as DBZone;
			if (info == null)
			{
				return null;
			}

			LabelText label = new LabelText();
			FontStyle style = FontStyle.Regular;
			if (info.FontBold) { style |= FontStyle.Bold; }
			if (info.FontItalic) { style |= FontStyle.Italic; }
			if (info.FontStrikeout) { style |= FontStyle.Strikeout; }
			if (info.FontUnderline) { style |= FontStyle.Underline; }
			Font pointFont = new Font(info.FontName, info.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
			Font pixelFont;
			FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);
			label.PointFont = pointFont;
			label.Font = pixelFont;
			label.TextColor = info.FontColor;
			return label;
		}

		/// <summary>
		/// Stacks the device rows inside the box (each row's name stands left of it, so the rows
		/// start right of the widest name), fits the box around them, then lays out the label.
		/// </summary>
		public override void LayoutChildren(GoObject childchanged)
		{
			if (m_layouting || Initializing || Icon == null)
			{
				return;
			}
			m_layouting = true;
			try
			{
				LayoutDevices();
				base.LayoutChildren(childchanged);
			}
			finally
			{
				m_layouting = false;
			}
		}

		private void LayoutDevices()
		{
			List<ZoneDevice> devices = Devices;

			float nameWidth = 0f;
			float rowsWidth = 0f;
			float rowsHeight = 0f;
			foreach (ZoneDevice dev in devices)
			{
				dev.LayoutChildren(null);
				nameWidth = Math.Max(nameWidth, GetDeviceNameWidth(dev));
				rowsWidth = Math.Max(rowsWidth, dev.Width);
				rowsHeight += dev.Height;
			}
			if (0 < devices.Count)
			{
				rowsHeight += ZONE_MARGIN * (devices.Count - 1);
			}

			float left = Icon.Left + ZONE_MARGIN + ((0f < nameWidth) ? nameWidth + DEVICE_NAME_GAP : 0f);
			float top = Icon.Top + ZONE_MARGIN;
			foreach (ZoneDevice dev in devices)
			{
				PointF pos = new PointF(left, top);
				if (dev.Position != pos)
				{
					dev.Position = pos;
				}
				top += dev.Height + ZONE_MARGIN;
			}

			float width = m_baseSize.Width;
			float height = m_baseSize.Height;
			if (0 < devices.Count)
			{
				width = Math.Max(width, (left - Icon.Left) + rowsWidth + ZONE_MARGIN);
				height = Math.Max(height, rowsHeight + ZONE_MARGIN * 2);
			}
			SizeF size = new SizeF(width, height);
			if (Icon.Size != size)
			{
				Icon.Size = size;
			}
		}

		private static float GetDeviceNameWidth(ZoneDevice dev)
		{
			float width = 0f;
			foreach (GoObject obj in dev)
			{
				if (obj is DesignerText)
				{
					width = Math.Max(width, obj.Width);
				}
			}
			return width;
		}

		public override ContextMenuStrip GetContextMenuStrip(GoView view)
		{
			TuningDrawView sheetView = view as TuningDrawView;
			if (sheetView == null)
			{
				return base.GetContextMenuStrip(view);
			}

			DesignerContextMenu ctxMenu = new DesignerContextMenu(view);
			ctxMenu.Tag = this;

			ToolStripMenuItem openEditorMenuItem = new ToolStripMenuItem("Open Link Group Editor", null, new System.EventHandler(sheetView.OnClickOpenEditor));
			openEditorMenuItem.Enabled = (0 < Channels.Count);
			ctxMenu.Items.Add(openEditorMenuItem);

			ToolStripMenuItem identifyMenuItem = new ToolStripMenuItem("Identify", null, new System.EventHandler(sheetView.OnClickIdentify));
			identifyMenuItem.Enabled = (0 < Devices.Count);
			ctxMenu.Items.Add(identifyMenuItem);

			ctxMenu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("Delete", null, new System.EventHandler(sheetView.OnClickDelete));
			deleteMenuItem.Enabled = true;
			ctxMenu.Items.Add(deleteMenuItem);

			ctxMenu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem selectAllZonesMenuItem = new ToolStripMenuItem("Select All Zones", null, new System.EventHandler(sheetView.OnClickSelectAllZones));
			selectAllZonesMenuItem.Enabled = true;
			ctxMenu.Items.Add(selectAllZonesMenuItem);

			return ctxMenu;
		}
	}
}
