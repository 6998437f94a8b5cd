/*
 * Maps ExternalSpeakerInternalNode objects to and from the ExternalSpeakerInternal XML element.
 * Writing stores model, category, way, label, icon position and size, colors, brush style and the
 * label's point font. Reading calls Initialize with model, category, label and way, locks the
 * node, and then overwrites its size and look with the stored values. ConsumeObjectFinish replaces
 * the node's ports with the port child elements collected by ConsumeChild. As a result, the ports
 * saved in the file win over the ports generated from the model's port list.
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
	class ExternalSpeakerInternalTransformar : DesignerTransformer
	{
		private static string ELM_KEY = "ExternalSpeakerInternal";

		//element attribute
		private static string ATTR_MODEL_NAME = "model_name";
		private static string ATTR_CATEGORY_NAME = "category_name";
		private static string ATTR_WAY = "way";
		private static string ATTR_SPEAKER_LABEL = "device_label";
		private static string ATTR_NODE_POS = "node_pos";
		private static string ATTR_NODE_SIZE = "node_size";
		private static string ATTR_NODE_TXT_COLOR = "node_txt_color";
		private static string ATTR_NODE_BG_COLOR = "node_bk_color";
		private static string ATTR_NODE_FG_COLOR = "node_fg_color";
		private static string ATTR_NODE_BD_COLOR = "node_bd_color";
		private static string ATTR_NODE_BRUSH_STYLE = "node_brush_style";
		private static string ATTR_NODE_FONT = "node_font";

		/// <summary>
		/// Holds the ports of the element being read. ConsumeChild fills it, and
		/// ConsumeObjectFinish attaches the ports and clears it.
		/// </summary>
		private List<SignalPort> m_ports = null;

		public ExternalSpeakerInternalTransformar()
		{
			TransformerType = typeof(ExternalSpeakerInternalNode);
			ElementName = ELM_KEY;
			IdAttributeUsedForSharedObjects = true;
			GeneratesPortsAsChildElements = true;
			BodyConsumesChildElements = true;

			m_ports = new List<SignalPort>();
		}

		public override void GenerateAttributes(object obj)
		{
			// first see if there's anything to be done with the simple properties
			// (such as Visible and those public fields of GoObject)
			base.GenerateAttributes(obj);

			ExternalSpeakerInternalNode sp = obj as ExternalSpeakerInternalNode;
			if (sp == null)
			{
				return;
			}
			// Without a rectangle icon only the base attributes are written.
			DesignerRectangle rect = sp.Icon as DesignerRectangle;
			if (rect == null)
			{
				return;
			}

			// then specify all of the information particular to a device object
			WriteAttrVal(ATTR_MODEL_NAME, sp.ModelName);
			WriteAttrVal(ATTR_CATEGORY_NAME, sp.CategoryName);
			// Way is saved so that, after loading, the port name lookup can use it together with
			// the model again.
			WriteAttrVal(ATTR_WAY, sp.Way);
			WriteAttrVal(ATTR_SPEAKER_LABEL, sp.InternalLabel);
			WriteAttrVal(ATTR_NODE_POS, sp.Icon.Location);
			WriteAttrVal(ATTR_NODE_SIZE, sp.Icon.Size);
			WriteAttrVal(ATTR_NODE_TXT_COLOR, sp.TopLabel.TextColor);
			WriteAttrVal(ATTR_NODE_BG_COLOR, rect.BrushColor);
			WriteAttrVal(ATTR_NODE_FG_COLOR, rect.BrushForeColor);
			WriteAttrVal(ATTR_NODE_BD_COLOR, rect.PenColor);
			WriteAttrVal(ATTR_NODE_BRUSH_STYLE, (int)rect.BrushStyle);
			FontConverter cvt = new FontConverter();
			// An invariant string of the point font reads back the same regardless of culture; the
			// pixel font is rebuilt on load.
			WriteAttrVal(ATTR_NODE_FONT, cvt.ConvertToInvariantString(sp.TopLabel.PointFont));
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			ExternalSpeakerInternalNode sp = obj as ExternalSpeakerInternalNode;
			if (sp == null)
			{
				return;
			}

			//element attribute
			string uid = ((IsReplace) ? GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, ""));
			string model = StringAttr(ATTR_MODEL_NAME, null);
			string category = StringAttr(ATTR_CATEGORY_NAME, null);
			// A missing way attribute reads as 0.
			int way = Int32Attr(ATTR_WAY, 0);
			string label = StringAttr(ATTR_SPEAKER_LABEL, null);
			// Initialize sizes the icon from the generated ports, but the stored size set below
			// replaces that size.
			sp.Initialize(uid, model, category, label, way);
			sp.Movable = false;
			sp.Editable = false;
			sp.Selectable = false;
			sp.Resizable = false;
			sp.TopLabel.Editable = false;

			DesignerRectangle default_rect = sp.Icon as DesignerRectangle;

			// Absent attributes fall back to position (0,0), a 0 by 0 size and Color.Empty for
			// each color.
			PointF pos = PointFAttr(ATTR_NODE_POS, PointF.Empty);
			SizeF size = SizeFAttr(ATTR_NODE_SIZE, SizeF.Empty);
			Color txt_color = ColorAttr(ATTR_NODE_TXT_COLOR, Color.Empty);
			Color bg_color = ColorAttr(ATTR_NODE_BG_COLOR, Color.Empty);
			Color fg_color = ColorAttr(ATTR_NODE_FG_COLOR, Color.Empty);
			Color bd_color = ColorAttr(ATTR_NODE_BD_COLOR, Color.Empty);
			GoBrushStyle style = GoBrushStyle.Solid;
			// Brush style stays Solid unless the attribute is present.
			if (IsAttrPresent(ATTR_NODE_BRUSH_STYLE))
			{
				style = ((GoBrushStyle)Int32Attr(ATTR_NODE_BRUSH_STYLE, (int)style));
			}
			FontConverter cvt = new FontConverter();
			Font sReference = cvt.ConvertFromInvariantString(StringAttr(ATTR_NODE_FONT, null)) as Font;
			Font fReference;
			FontConvertion.ConvertUnitPt2Pix(sReference, out fReference);

			// The position is shifted by the reader's OffsetPoint. For example, stored (100,80)
			// minus an offset of (20,10) gives (80,70).
			sp.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
			sp.Icon.Size = size;
			sp.TopLabel.TextColor = txt_color;
			default_rect.BrushColor = bg_color;
			default_rect.BrushForeColor = fg_color;
			default_rect.PenColor = bd_color;
			default_rect.BrushStyle = style;
			sp.TopLabel.PointFont = sReference;
			sp.TopLabel.Font = fReference;
		}

		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			SignalPort port = child as SignalPort;
			if (port != null)
			{
				m_ports.Add(port);
			}
		}

		public override void ConsumeObjectFinish(object obj)
		{
			base.ConsumeObjectFinish(obj);

			ExternalSpeakerInternalNode sp = obj as ExternalSpeakerInternalNode;
			if (sp == null)
			{
				return;
			}

			//clear all
			sp.RemovePort();

			//load ports
			foreach (SignalPort port in m_ports)
			{
				// Each saved port goes back to its stored index on its side; directions other than
				// left and right are skipped.
				if (port.Direction == DesignerPortDirection.Left)
				{
					sp.InsertLeftPort(port.No, port);
				}

				if (port.Direction == DesignerPortDirection.Right)
				{
					sp.InsertRightPort(port.No, port);
				}
			}
			// Clearing keeps these ports from reaching the next speaker node this transformer
			// reads.
			m_ports.Clear();
		}
	}
}
