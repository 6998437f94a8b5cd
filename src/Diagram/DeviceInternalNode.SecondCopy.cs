/*
 * Defines a fixed diagram node for a device's internal element that has no ports and no collapse
 * button of its own. Its rectangle icon and top label take their size, brush, colors and font from
 * the dictionary that GetObjectInformation returns. Where that dictionary lacks a value,
 * DesignerDefine defaults are used. On every layout pass the label is re-anchored centered above
 * the icon. Model, type and label are set through Initialize(uid, model, type, label), and
 * DeviceInternalTransformar attaches the ports read from XML afterwards.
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
	class DeviceInternalNode : DesignerNode
	{
		/// <summary>
		/// Model and type names are set only through Initialize(uid, model, type, label); nothing
		/// else here changes them.
		/// </summary>
		private string m_modelName = string.Empty;
		private string m_typeName = string.Empty;

		public string ModelName
		{
			get
			{
				return m_modelName;
			}
		}
		public string TypeName
		{
			get
			{
				return m_typeName;
			}
		}
		/// <summary>
		/// Reads the text straight from TopLabel, so it reflects later changes to the label rather
		/// than a stored copy.
		/// </summary>
		public string InternalLabel
		{
			get
			{
				return TopLabel.Text;
			}
		}

		// uid -> decode from xml
		public override void Initialize(string uid)
		{
			Initializing = true;
			base.Initialize(uid);

			// additional initialization stuff goes here.
		}

		/// <summary>
		/// Model and type are stored before the uid-based initialization. The label text is written
		/// only when a top label already exists at this point; otherwise the label argument has no
		/// effect here.
		/// </summary>
		public void Initialize(string uid, string model, string type, string label)
		{
			m_modelName = model;
			m_typeName = type;
			if (TopLabel != null)
			{
				TopLabel.Text = label;
			}
			Initialize(uid);
		}

		/// <summary>
		/// The label text doubles as the object name.
		/// </summary>
		public override string GetObjectName()
		{
			return InternalLabel;
		}

		/// <summary>
		/// Always reports non-collapsible and ignores assignments, which matches the null collapse
		/// button created below.
		/// </summary>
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

		protected override GoObject CreateIcon()
		{
			// With no object information the icon is returned as a bare DesignerRectangle with its
			// own defaults.
			DesignerRectangle rv = new DesignerRectangle();
			if (GetObjectInformation() != null)
			{
				//size
				SizeF size;
				// Width and height are parsed independently as integers, and the default size is
				// used only when both stay zero. For example, width "40" with no height yields a
				// 40 by 0 icon, not the default.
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
				// Enum.TryParse accepts a case-sensitive member name or any integer string;
				// anything else leaves the style Solid.
				if (GetObjectInformation().ContainsKey("brush_style") &&
					Enum.TryParse<Northwoods.Go.GoBrushStyle>(GetObjectInformation()["brush_style"].ToString(), out type))
				{
					style = type;
				}
				rv.BrushStyle = style;

				//color
				Color bg_color = DesignerDefine.XMV_DEFAULT_COLOR;
				// Colors are hex strings with an optional 0x prefix, parsed as a full 32-bit ARGB
				// value. "0xFF00FF00" becomes opaque green, while a six-digit "FF0000" has alpha 0
				// and so is fully transparent. Unparsable values keep XMV_DEFAULT_COLOR.
				int bg_val;
				if (GetObjectInformation().ContainsKey("background_color") &&
					int.TryParse(GetObjectInformation()["background_color"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out bg_val))
				{
					bg_color = System.Drawing.Color.FromArgb(bg_val);
				}
				rv.BrushColor = bg_color;

				// Foreground and border colors follow the same hex rules as the background.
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
				// The dictionary is converted to a point-size font, with TEXT_DEFAULT_FONT as the
				// default. On success the label keeps the point font in PointFont and a
				// pixel-converted copy in Font; otherwise both stay as LabelText created them.
				if (FontConvertion.ConvertFromCommandValue(GetObjectInformation(), out default_font, default_font))
				{
					FontConvertion.ConvertUnitPt2Pix(default_font, out fReference);

					label.PointFont = default_font;
					label.Font = fReference;
				}

				Color font_color = DesignerDefine.TEXT_DEFAULT_COLOR;
				if (GetObjectInformation().ContainsKey("font_color"))
				{
					// An empty font_color keeps the default. A hex value is tried first, and any
					// other text goes to DesignerColor.SimpleStringParse with the default as
					// fallback.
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

		/// <summary>
		/// The node builds no ports itself; DeviceInternalTransformar inserts the ports read from
		/// XML in ConsumeObjectFinish.
		/// </summary>
		protected override List<DesignerPort> CreateLeftPorts() { return null; }
		protected override List<DesignerPort> CreateRightPorts() { return null; }
		protected override List<DesignerPort> CreateTopPorts() { return null; }
		protected override List<DesignerPort> CreateBottomPorts() { return null; }

		public override void LayoutChildren(Northwoods.Go.GoObject childchanged)
		{
			// any additional initialization needed goes in CreateXXX methods.
			base.LayoutChildren(childchanged);
			// Re-anchors the label after the base layout, so it follows the icon when the icon
			// moves or resizes.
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

			// Puts the label's bottom center on the icon's top center, so the label sits directly
			// above the icon.
			TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter);
		}

		/// <summary>
		/// Icon and label creation read their styling from this dictionary.
		/// </summary>
		public override Dictionary<string, object> GetObjectInformation()
		{
			return GetInternalObjectInfo();
		}

		private Dictionary<string, object> GetInternalObjectInfo()
		{
			return null;
		}

		public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
		{
			// Only the first dictionary in vals is used. A null list, an empty list or a null
			// first entry returns false without touching the label.
			if (vals == null ||
				vals.Count <= 0 ||
				vals[0] == null)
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
			// The notification goes out only when notify is set and both the current font values
			// and a notify key can be read. The font change itself stands, and true is returned
			// either way.
			bool get_font_result = GetFontValue(ref set_font_val);
			if (notify && get_font_result)
			{
				lists.Add(set_font_val);

				Dictionary<string, object> notifyKey = new Dictionary<string, object>();
				if (GetNotifyKey(ref notifyKey))
				{
					ConnectorInterface.notify(DesignerDefine.DESIGNER_NOTIFY_SET_FONT, notifyKey, lists);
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
			// Only a null list is rejected; no properties are added to vals.
			if (vals == null)
			{
				return false;
			}
			return true;
		}
	}
}
