/*
 * Maps DeviceInternalNode objects to and from the DeviceInternal XML element. Writing stores
 * model, type, label, icon position and size, brush and pen colors, brush style and the label's
 * point font as attributes. Reading rebuilds the node through Initialize, locks it against moving,
 * editing, selecting and resizing, and then restores the stored look. While the element is read,
 * ConsumeChild gathers port child elements in m_ports. ConsumeObjectFinish attaches them to the
 * node and then empties the list.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
	class DeviceInternalTransformar : DesignerTransformer
	{
		private static string ELM_KEY = "DeviceInternal";

		//element attribute
		private static string ATTR_MODEL_NAME = "model";
		private static string ATTR_TYPE_NAME = "type_name";
		private static string ATTR_USER_LABEL = "user_label";
		private static string ATTR_NODE_POS = "node_pos";
		private static string ATTR_NODE_SIZE = "node_size";
		private static string ATTR_NODE_TXT_COLOR = "node_txt_color";
		private static string ATTR_NODE_BG_COLOR = "node_bk_color";
		private static string ATTR_NODE_FG_COLOR = "node_fg_color";
		private static string ATTR_NODE_BD_COLOR = "node_bd_color";
		private static string ATTR_NODE_BRUSH_STYLE = "node_brush_style";
		private static string ATTR_NODE_FONT = "node_font";

		/// <summary>
		/// Holds the ports read as child elements of the element being consumed. ConsumeChild fills
		/// it, and ConsumeObjectFinish attaches the ports and clears it once the node is complete.
		/// </summary>
		private List<SignalPort> m_ports = null;

		public DeviceInternalTransformar()
		{
			TransformerType = typeof(DeviceInternalNode);
			ElementName = ELM_KEY;
			IdAttributeUsedForSharedObjects = true;
			// Ports travel as child elements of the node element rather than as attributes.
			GeneratesPortsAsChildElements = true;
			BodyConsumesChildElements = true;

			m_ports = new List<SignalPort>();
		}

		public override void GenerateAttributes(object obj)
		{
			// first see if there's anything to be done with the simple properties
			// (such as Visible and those public fields of GoObject)
			base.GenerateAttributes(obj);

			DeviceInternalNode dev = obj as DeviceInternalNode;
			if (dev == null)
			{
				return;
			}
			// Node-specific attributes are written only for a rectangle icon; otherwise only the
			// base attributes are emitted.
			DesignerRectangle rect = dev.Icon as DesignerRectangle;
			if (rect == null)
			{
				return;
			}

			// then specify all of the information particular to a device object
			WriteAttrVal(ATTR_MODEL_NAME, dev.ModelName);
			WriteAttrVal(ATTR_TYPE_NAME, dev.TypeName);
			WriteAttrVal(ATTR_USER_LABEL, dev.InternalLabel);
			WriteAttrVal(ATTR_NODE_POS, dev.Icon.Location);
			WriteAttrVal(ATTR_NODE_SIZE, dev.Icon.Size);
			WriteAttrVal(ATTR_NODE_TXT_COLOR, dev.TopLabel.TextColor);
			WriteAttrVal(ATTR_NODE_BG_COLOR, rect.BrushColor);
			WriteAttrVal(ATTR_NODE_FG_COLOR, rect.BrushForeColor);
			WriteAttrVal(ATTR_NODE_BD_COLOR, rect.PenColor);
			// Brush style is stored as its integer value, which ConsumeAttributes casts back to
			// GoBrushStyle.
			WriteAttrVal(ATTR_NODE_BRUSH_STYLE, (int)rect.BrushStyle);
			FontConverter cvt = new FontConverter();
			// The point-size font is stored as an invariant string so it reads back the same under
			// any culture. The pixel font is derived again on load.
			WriteAttrVal(ATTR_NODE_FONT, cvt.ConvertToInvariantString(dev.TopLabel.PointFont));
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			DeviceInternalNode dev = obj as DeviceInternalNode;
			if (dev == null)
			{
				return;
			}

			//element attribute
			string uid = ((IsReplace) ? GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, ""));
			string model = StringAttr(ATTR_MODEL_NAME, null);
			string type = StringAttr(ATTR_TYPE_NAME, null);
			string label = StringAttr(ATTR_USER_LABEL, null);
			// Initialize runs before the look is restored, so the stored size, colors and fonts
			// below overwrite whatever it set up.
			dev.Initialize(uid, model, type, label);
			dev.Movable = false;
			dev.Editable = false;
			dev.Selectable = false;
			dev.Resizable = false;
			dev.TopLabel.Editable = false;

			DesignerRectangle default_rect = dev.Icon as DesignerRectangle;

			// Missing attributes fall back to empty values: position (0,0), size 0 by 0, and
			// Color.Empty for each color.
			PointF pos = PointFAttr(ATTR_NODE_POS, PointF.Empty);
			SizeF size = SizeFAttr(ATTR_NODE_SIZE, SizeF.Empty);
			Color txt_color = ColorAttr(ATTR_NODE_TXT_COLOR, Color.Empty);
			Color bg_color = ColorAttr(ATTR_NODE_BG_COLOR, Color.Empty);
			Color fg_color = ColorAttr(ATTR_NODE_FG_COLOR, Color.Empty);
			Color bd_color = ColorAttr(ATTR_NODE_BD_COLOR, Color.Empty);
			GoBrushStyle style = GoBrushStyle.Solid;
			// Without this attribute the style stays Solid.
			if (IsAttrPresent(ATTR_NODE_BRUSH_STYLE))
			{
				style = ((GoBrushStyle)Int32Attr(ATTR_NODE_BRUSH_STYLE, (int)style));
			}
			FontConverter cvt = new FontConverter();
			Font sReference = cvt.ConvertFromInvariantString(StringAttr(ATTR_NODE_FONT, null)) as Font;
			Font fReference;
			// As in the node's SetFont, the point font goes into PointFont and its pixel
			// conversion into Font.
			FontConvertion.ConvertUnitPt2Pix(sReference, out fReference);

			// The stored position is shifted by the reader's OffsetPoint. For example, node_pos
			// (100,80) with an offset of (20,10) places the icon at (80,70).
			dev.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
			dev.Icon.Size = size;
			dev.TopLabel.TextColor = txt_color;
			default_rect.BrushColor = bg_color;
			default_rect.BrushForeColor = fg_color;
			default_rect.PenColor = bd_color;
			default_rect.BrushStyle = style;
			dev.TopLabel.PointFont = sReference;
			dev.TopLabel.Font = fReference;
		}

		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			// Children other than ports get only the base handling.
			SignalPort port = child as SignalPort;
			if (port != null)
			{
				m_ports.Add(port);
			}
		}

		public override void ConsumeObjectFinish(object obj)
		{
			base.ConsumeObjectFinish(obj);

			DeviceInternalNode dev = obj as DeviceInternalNode;
			if (dev == null)
			{
				return;
			}

			//clear all
			dev.RemovePort();

			//load ports
			foreach (SignalPort port in m_ports)
			{
				// Each port goes back to its stored index on the left or right side; ports with
				// any other direction are not inserted.
				if (port.Direction == DesignerPortDirection.Left)
				{
					dev.InsertLeftPort(port.No, port);
				}

				if (port.Direction == DesignerPortDirection.Right)
				{
					dev.InsertRightPort(port.No, port);
				}
			}
			// Emptying the list keeps these ports from being attached to the next node this
			// transformer reads.
			m_ports.Clear();
		}
	}
}
