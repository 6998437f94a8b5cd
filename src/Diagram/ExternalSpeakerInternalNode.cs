/*
 * Defines a fixed node for an external speaker's internal view. Its left ports are named from
 * ExternalDeviceInfoGetter.PortNameList for the current model and way. Icon and label styling come
 * from the speaker_internal_object entry of the database's speaker info, with DesignerDefine
 * defaults where values are missing. After Initialize(uid), and again whenever SetModel switches
 * model, the icon is resized to fit its left ports. The height is one grid row per left port plus
 * one, and the width is the widest port label rounded up to whole grid cells. The node cannot be
 * collapsed or expanded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
	[Serializable]
	class ExternalSpeakerInternalNode : DesignerNode
	{
		private string m_modelName = string.Empty;
		private string m_categoryName = string.Empty;
		/// <summary>
		/// Label text that Initialize(uid) writes into TopLabel.
		/// </summary>
		private string m_defaultLabel = string.Empty;
		/// <summary>
		/// Passed together with the model name to look up the port names.
		/// </summary>
		private int m_way;

		public string ModelName
		{
			get
			{
				return m_modelName;
			}
		}
		public string CategoryName
		{
			get
			{
				return m_categoryName;
			}
		}
		public string InternalLabel
		{
			get
			{
				if (TopLabel == null)
				{
					return string.Empty;
				}
				return TopLabel.Text;
			}
		}

		public int Way
		{
			get
			{
				return m_way;
			}
		}

		public ExternalSpeakerInternalNode()
		{
		}

		/// <summary>
		/// Stores model, category, label and way for later use, since CreateLeftPorts and
		/// Initialize read these fields.
		/// </summary>
		public ExternalSpeakerInternalNode(string model, string category, string label, int way)
		{
			m_modelName = model;
			m_categoryName = category;
			m_defaultLabel = label;
			m_way = way;
		}

		// uid -> decode from xml
		public override void Initialize(string uid)
		{
			Initializing = true;
			base.Initialize(uid);

			// additional initialization stuff goes here.
			if (TopLabel != null)
			{
				// The stored default label is written after base initialization, whenever a top
				// label exists.
				TopLabel.Text = m_defaultLabel;
			}

			//layout
			if (Icon != null)
			{
				// Height is one grid row per left port plus one, so four left ports give five
				// rows.
				Icon.Height = LeftPortsCount * DesignerDefine.SHEET_GRID_SIZE.Height + DesignerDefine.SHEET_GRID_SIZE.Height;
				// Width starts at three grid cells and grows to the widest left port label.
				float max_width = DesignerDefine.SHEET_GRID_SIZE.Width * 3;
				for (int i = 0; i < LeftPortsCount; ++i)
				{
					DesignerPort lport = GetLeftPort(i);
					if (lport != null &&
						lport.Label != null &&
						max_width < lport.Label.Width)
					{
						max_width = lport.Label.Width;
					}
				}
				// Width is rounded up to whole grid cells. With a grid width of 10 and a widest
				// label of 47, 47/10 = 4.7 rounds up to 5, giving 50.
				max_width = (float)Math.Ceiling(max_width / DesignerDefine.SHEET_GRID_SIZE.Width)
								* DesignerDefine.SHEET_GRID_SIZE.Width;
				Icon.Width = max_width;
			}
			// Clears the flag set at the start, now that label and size are in place.
			Initializing = false;
		}

		/// <summary>
		/// The fields are set first, so Initialize(uid) and any port creation during it see the new
		/// model and way.
		/// </summary>
		public void Initialize(string uid, string model, string category, string label, int way)
		{
			m_modelName = model;
			m_categoryName = category;
			m_defaultLabel = label;
			m_way = way;
			Initialize(uid);
		}

		/// <summary>
		/// Brings the left ports in line with the port names of the new model and way, then resizes
		/// the icon. It always returns true.
		/// </summary>
		public bool SetModel(string model, string category, string label, int way)
		{
			bool bResult = true;

			m_modelName = model;
			m_categoryName = category;
			m_defaultLabel = label;
			m_way = way;

			// A null name list leaves the existing ports untouched, but the icon is still resized
			// below.
			List<string> ports = ExternalDeviceInfoGetter.PortNameList(m_modelName, m_way);
			// change label ports
			if (ports != null)
			{
				// Ports past the end of the new list are collected first and removed afterwards,
				// so removal does not shift indices while LeftPortsCount is being walked. With
				// four ports and two names, ports 2 and 3 are removed.
				List<SignalPort> ToDeletes = new List<SignalPort>();

				for (int i = 0; i < LeftPortsCount; ++i)
				{
					SignalPort port = GetLeftPort(i) as SignalPort;
					if (port != null &&
						i >= ports.Count)
					{
						ToDeletes.Add(port);
					}
				}
				foreach (SignalPort delp in ToDeletes)
				{
					if (delp != null)
					{
						RemoveLeftPort(delp);
					}
				}

				// An existing port at each index is reused and renamed, and a missing index gets a
				// new DeviceSignalPort numbered by that index. For example, two ports and four
				// names rename ports 0 and 1 and add ports 2 and 3. A left port that is not a
				// SignalPort is not reused.
				for (int i = 0; i < ports.Count; ++i)
				{
					SignalPort port = GetLeftPort(i) as SignalPort;
					if (port == null)
					{
						port = new DeviceSignalPort();
						port.No = i;
						InsertLeftPort(i, port);
					}

					//update name
					port.SetName(ports[i]);
					// The tooltip shows the same name as the port.
					port.ToolTipName = ports[i];
				}
			}

			//layout
			if (Icon != null)
			{
				Icon.Height = LeftPortsCount * DesignerDefine.SHEET_GRID_SIZE.Height + DesignerDefine.SHEET_GRID_SIZE.Height;
				float max_width = DesignerDefine.SHEET_GRID_SIZE.Width * 3;
				for (int i = 0; i < LeftPortsCount; ++i)
				{
					DesignerPort lport = GetLeftPort(i);
					if (lport != null &&
						lport.Label != null &&
						max_width < lport.Label.Width)
					{
						max_width = lport.Label.Width;
					}
				}
				max_width = (float)Math.Ceiling(max_width / DesignerDefine.SHEET_GRID_SIZE.Width)
								* DesignerDefine.SHEET_GRID_SIZE.Width;
				Icon.Width = max_width;
			}
			return bResult;
		}

		public override string GetObjectName()
		{
			return InternalLabel;
		}

		public override bool Collapsible
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Always reports not expanded, and Collapse and Expand below do nothing, so the node never
		/// changes its collapse state.
		/// </summary>
		public override bool IsExpanded
		{
			get
			{
				return false;
			}
		}

		public override void Collapse()
		{
			return;
		}

		public override void Expand()
		{
			return;
		}

		protected override GoObject CreateIcon()
		{
			// Uses the same parsing rules as the device node icon. Width and height are
			// independent integers, with the default used only when both are zero. Brush style is
			// a name or number, and colors are hex ARGB values with an optional 0x prefix.
			DesignerRectangle rv = new DesignerRectangle();
			if (GetObjectInformation() != null)
			{
				//size
				SizeF size;
				size = SizeF.Empty;
				int width;
				if (GetObjectInformation().ContainsKey("width") &&
					int.TryParse(GetObjectInformation()["width"].ToString(), out width))
				{
					size.Width = width;
				}

				int height;
				if (GetObjectInformation().ContainsKey("height") &&
					int.TryParse(GetObjectInformation()["height"].ToString(), out height))
				{
					size.Height = height;
				}
				if (size.IsEmpty)
				{
					size = DesignerDefine.DEVICE_DEFAULT_SIZE;
				}
				rv.Size = size;

				//brush style
				Northwoods.Go.GoBrushStyle style = Northwoods.Go.GoBrushStyle.Solid;
				Northwoods.Go.GoBrushStyle type;
				if (GetObjectInformation().ContainsKey("brush_style") &&
					Enum.TryParse<Northwoods.Go.GoBrushStyle>(GetObjectInformation()["brush_style"].ToString(), out type))
				{
					style = type;
				}
				rv.BrushStyle = style;

				//color
				Color bg_color = DesignerDefine.XMV_DEFAULT_COLOR;
				int bg_val;
				if (GetObjectInformation().ContainsKey("background_color") &&
					int.TryParse(GetObjectInformation()["background_color"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out bg_val))
				{
					bg_color = System.Drawing.Color.FromArgb(bg_val);
				}
				rv.BrushColor = bg_color;

				Color fg_color = DesignerDefine.XMV_DEFAULT_COLOR;
				int fg_val;
				if (GetObjectInformation().ContainsKey("foreground_color") &&
					int.TryParse(GetObjectInformation()["foreground_color"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out fg_val))
				{
					fg_color = System.Drawing.Color.FromArgb(fg_val);
				}
				rv.BrushForeColor = fg_color;

				Color bd_color = DesignerDefine.XMV_DEFAULT_COLOR;
				int bd_val;
				if (GetObjectInformation().ContainsKey("border_color") &&
					int.TryParse(GetObjectInformation()["border_color"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out bd_val))
				{
					bd_color = System.Drawing.Color.FromArgb(bd_val);
				}
				rv.PenColor = bd_color;
			}
			return rv;
		}
		protected override DesignerText CreateTopLabel()
		{
			LabelText label = new LabelText();
			if (GetObjectInformation() != null)
			{
				//default value
				Font default_font = DesignerDefine.TEXT_DEFAULT_FONT;
				Font fReference;
				// On success the label gets the point font and its pixel conversion; otherwise it
				// keeps the fonts LabelText starts with.
				if (FontConvertion.ConvertFromCommandValue(GetObjectInformation(), out default_font, default_font))
				{
					FontConvertion.ConvertUnitPt2Pix(default_font, out fReference);

					label.PointFont = default_font;
					label.Font = fReference;
				}

				Color font_color = DesignerDefine.TEXT_DEFAULT_COLOR;
				// An empty font color keeps the default. Hex is tried first, and other text goes
				// through DesignerColor.SimpleStringParse.
				if (GetObjectInformation().ContainsKey("font_color"))
				{
					string val = GetObjectInformation()["font_color"].ToString();
					if (val != String.Empty)
					{
						//number
						int color_val;
						if (int.TryParse(val.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out color_val))
						{
							font_color = System.Drawing.Color.FromArgb(color_val);
						}
						else
						{
							//text
							font_color = DesignerColor.SimpleStringParse(font_color, GetObjectInformation()["font_color"].ToString());
						}
					}
				}
				label.TextColor = font_color;
			}
			return label;
		}

		protected override CollapsibleHandle CreateCollapsibleButton()
		{
			return null;
		}

		protected override List<DesignerPort> CreateLeftPorts()
		{
			// Creates one DeviceSignalPort per name, numbered by position. A null list means no
			// left ports, and an empty list gives an empty port list.
			List<string> ports = ExternalDeviceInfoGetter.PortNameList(m_modelName, m_way);
			// change label ports
			if (ports == null)
			{
				return null;
			}

			List<DesignerPort> DesignerPorts = new List<DesignerPort>();
			for (int i = 0; i < ports.Count; ++i)
			{
				DeviceSignalPort port = new DeviceSignalPort();
				port.No = i;

				//update name
				port.SetName(ports[i]);
				port.ToolTipName = ports[i];

				DesignerPorts.Add(port);
			}
			return DesignerPorts;
		}
		protected override List<DesignerPort> CreateRightPorts()
		{
			return null;
		}
		protected override List<DesignerPort> CreateTopPorts() { return null; }
		protected override List<DesignerPort> CreateBottomPorts() { return null; }

		public override void LayoutChildren(Northwoods.Go.GoObject childchanged)
		{
			// any additional initialization needed goes in CreateXXX methods.
			base.LayoutChildren(childchanged);
			LayoutTopLabel();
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

			// The label's bottom center sits on the icon's top center, directly above the icon.
			TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter);
		}

		public override Dictionary<string, object> GetObjectInformation()
		{
			return GetInternalObjectInfo();
		}

		/// <summary>
		/// Each call fetches the speaker info from the database again. The speaker_internal_object
		/// entry must exist, since the dictionary indexer throws when it is absent. A value that is
		/// not a dictionary yields null.
		/// </summary>
		private Dictionary<string, object> GetInternalObjectInfo()
		{
			Dictionary<string, object> base_info
				= DatabaseInstance.instance().GetSpeakerInfo();
			if (base_info != null)
				return base_info["speaker_internal_object"] as Dictionary<string, object>;
			return null;
		}

		public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
		{
			// Only the first dictionary in vals is used; a null or empty list returns false with
			// the label untouched.
			if (vals == null ||
				vals.Count <= 0)
			{
				return false;
			}
			Dictionary<string, object> val = vals[0];

			LabelText label = TopLabel as LabelText;
			if (label == null)
			{
				return false;
			}
			//default value
			Font default_font = label.PointFont;
			Font sReference;
			// The current point font is the conversion default. If conversion fails, false is
			// returned before the label changes.
			if (!FontConvertion.ConvertFromCommandValue(val, out sReference, default_font))
			{
				return false;
			}

			Font fReference;
			FontConvertion.ConvertUnitPt2Pix(sReference, out fReference);

			label.PointFont = sReference;
			label.Font = fReference;

			//notify
			List<Dictionary<string, object>> lists = new List<Dictionary<string, object>>();

			Dictionary<string, object> set_font_val = new Dictionary<string, object>();
			bool get_font_result = GetFontValue(ref set_font_val);
			// Notification needs notify to be set, readable font values and a notify key. The font
			// change stands, and true is returned either way.
			if (notify && get_font_result)
			{
				lists.Add(set_font_val);

				Dictionary<string, object> notifyKey = new Dictionary<string, object>();
				if (GetNotifyKey(ref notifyKey))
				{
					ConnectorInterface.notify("designer_notify_set_font", notifyKey, lists);
				}
			}
			return true;
		}

		public override bool GetNotifyKey(ref Dictionary<string, object> key)
		{
			return base.GetNotifyKey(ref key);
		}

		public override bool GetProperties(ref List<Dictionary<string, object>> vals)
		{
			// Reports success without adding any properties.
			return true;
		}
	}
}
