/*
 * Maps ExternalSpeakerNode objects to and from XML elements named "ExternalSpeaker". Writing
 * follows the pattern of ComponentGroupTransformer, but also emits the speaker's own ports before
 * its child nodes and links. It adds model name, way, hidden size, wiring segment steps and
 * expanded state to the attributes. On read, replace mode takes its new uid and label from an
 * entry in the reader's ReplaceInfoList and stops early if none matches. ConsumeChild skips ports,
 * and ConsumeObjectFinish reorders the collapse button and reapplies the expanded state once all
 * children are in.
 */
using System.Collections.Generic;
using System.Drawing;

using Northwoods.Go;

using Designer.Common;

namespace Designer.Diagram
{
	class ExternalSpeakerTransformar : DesignerTransformer
	{
		private static string ELM_KEY = "ExternalSpeaker";

		private static string ATTR_MODEL_NAME = "model_name";
		private static string ATTR_WAY = "way";

		private static string ATTR_LABEL = "device_label";

		private static string ATTR_POS = "node_pos";
		private static string ATTR_SIZE = "node_size";
		private static string ATTR_FONT_COLOR = "node_txt_color";
		private static string ATTR_BG_COLOR = "node_bk_color";
		private static string ATTR_FG_COLOR = "node_fg_color";
		private static string ATTR_BD_COLOR = "node_bd_color";
		private static string ATTR_BRUSH_STYLE = "node_brush_style";

		private static string ATTR_FONT = "node_font";

		/// <summary>
		/// Expanded state and the size kept for the hidden state travel as separate attributes;
		/// ConsumeObjectFinish applies the stored expansion.
		/// </summary>
		private static string ATTR_EXPANDED = "node_expanded";
		private static string ATTR_HIDDEN_SIZE = "node_hidden_size";

		private static string ATTR_FROM_SEGMENT = "node_from_segment";
		private static string ATTR_TO_SEGMENT = "node_to_segment";

		/// <summary>
		/// GeneratesPortsAsChildElements is false, so ports are emitted explicitly in
		/// GenerateDefinitions and GenerateBody.
		/// </summary>
		public ExternalSpeakerTransformar() : base()
		{
			TransformerType = typeof(ExternalSpeakerNode);

			ElementName = ELM_KEY;

			IdAttributeUsedForSharedObjects = true;
			BodyConsumesChildElements = true;
			GeneratesPortsAsChildElements = false;
		}

		public override void GenerateDefinitions(object obj)
		{
			base.GenerateDefinitions(obj);

			var speaker = obj as ExternalSpeakerNode;
			if (speaker == null)
				return;

			// Define ports
			foreach (GoPort port in speaker.Ports)
			{
				// The exact runtime type of the port's node is compared, so a port whose node is a
				// subclass of ExternalSpeakerNode is not emitted.
				if (port.Node.GetType() == TransformerType)
					Writer.DefineObject(port);
			}

			// Define children
			GoCollection childLinks = new GoCollection();
			// Nodes are defined first and all labeled links afterwards, whatever their order among
			// the children.
			foreach (GoObject child in speaker)
			{
				if (child is GoNode)
				{
					var node = child as GoNode;
					Writer.DefineObject(node);
				}
				else if (child is GoLabeledLink)
				{
					childLinks.Add(child);
				}
			}
			foreach (GoLabeledLink link in childLinks)
				Writer.DefineObject(link);
		}

		/// <summary>
		/// Emits ports, then child nodes, then links, in the same order as GenerateDefinitions.
		/// </summary>
		public override void GenerateBody(object obj)
		{
			base.GenerateBody(obj);

			var speaker = obj as ExternalSpeakerNode;
			if (speaker == null)
				return;

			// Generate child objects
			foreach (GoPort port in speaker.Ports)
			{
				if (port.Node.GetType() == TransformerType)
					Writer.GenerateObject(port);
			}

			GoCollection childLinks = new GoCollection();
			foreach (GoObject child in speaker)
			{
				if (child is GoNode)
				{
					var node = child as GoNode;
					Writer.GenerateObject(node);
				}
				else if (child is GoLabeledLink)
				{
					childLinks.Add(child);
				}
			}
			foreach (GoLabeledLink link in childLinks)
				Writer.GenerateObject(link);
		}

		/// <summary>
		/// Writes nothing beyond base attributes when the icon is not a DesignerRectangle or no
		/// DBExternalSpeaker Default entry exists.
		/// </summary>
		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			var speaker = obj as ExternalSpeakerNode;
			if (speaker == null)
				return;

			DesignerRectangle icon = speaker.Icon as DesignerRectangle;
			Font font = null;

			System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
			if (icon == null || fontConv == null)
				return;
			var dbSpeaker = speaker.DatabaseInfo as Database.DBExternalSpeaker;
			if (dbSpeaker == null)
				return;

			Database.DBExternalSpeaker userInfo = dbSpeaker.Default as Database.DBExternalSpeaker;
			if (userInfo == null)
				return;

			font = null;
			FontStyle fontStyle = FontStyle.Regular;
			if (userInfo.FontBold)
				fontStyle |= FontStyle.Bold;
			if (userInfo.FontItalic)
				fontStyle |= FontStyle.Italic;
			if (userInfo.FontStrikeout)
				fontStyle |= FontStyle.Strikeout;
			if (userInfo.FontUnderline)
				fontStyle |= FontStyle.Underline;

			font = new Font(
				userInfo.FontName,
				userInfo.FontSize,
				fontStyle,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

			// Model name, way, position, size and hidden size are written unconditionally.
			WriteAttrVal(ATTR_MODEL_NAME, speaker.ModelName);

			WriteAttrVal(ATTR_WAY, speaker.Way);

			WriteAttrVal(ATTR_POS, speaker.Icon.Location);
			WriteAttrVal(ATTR_SIZE, speaker.Icon.Size);
			WriteAttrVal(ATTR_HIDDEN_SIZE, speaker.HiddenSize);

			if (speaker.DeviceLabel != "")
				WriteAttrVal(ATTR_LABEL, speaker.DeviceLabel);

			if (speaker.TopLabel.PointFont.Equals(font) == false)
				WriteAttrVal(ATTR_FONT, fontConv.ConvertToInvariantString(speaker.TopLabel.PointFont));
			if (speaker.TopLabel.TextColor != userInfo.FontColor)
				WriteAttrVal(ATTR_FONT_COLOR, speaker.TopLabel.TextColor);

			if (icon.BrushColor != userInfo.BackColor)
				WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
			if (icon.BrushForeColor != userInfo.ForeColor)
				WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
			if (icon.PenColor != userInfo.BorderColor)
				WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
			if (icon.BrushStyle.ToString() != userInfo.BrushStyle)
				WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

			// Segment steps are written only when they differ from the Default entry's
			// InputWiringStep and OutputWiringStep.
			if (speaker.FromEndSegmentLengthStep != userInfo.InputWiringStep)
				WriteAttrVal(ATTR_FROM_SEGMENT, speaker.FromEndSegmentLengthStep);
			if (speaker.ToEndSegmentLengthStep != userInfo.OutputWiringStep)
				WriteAttrVal(ATTR_TO_SEGMENT, speaker.ToEndSegmentLengthStep);

			// Only a true value is written; on read, a missing attribute keeps the node's current
			// IsExpanded.
			if (speaker.IsExpanded)
				WriteAttrVal(ATTR_EXPANDED, speaker.IsExpanded);
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			var speaker = obj as ExternalSpeakerNode;
			if (speaker == null)
				return;

			// Unlike ComponentGroupTransformer, a missing uid is read as null rather than "".
			string uid = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, null);
			string label = StringAttr(ATTR_LABEL, null);

			if (IsReplace)
			{
				string newUID = string.Empty, newLabel = string.Empty;
				// With no matching replacement entry, this returns before Initialize, so none of
				// this element's uid, label or style is applied.
				if (GetReplaceInfo(uid, ref newUID, ref newLabel) == false)
					return;

				(Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newUID, uid);

				uid = newUID;
				label = newLabel;
			}

			string modelname = StringAttr(ATTR_MODEL_NAME, null);
			int way = Int32Attr(ATTR_WAY, 0);

			speaker.Initialize(uid, modelname, "", way, label);

			DesignerRectangle icon = speaker.Icon as DesignerRectangle;
			System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
			if (icon == null || fontConv == null)
				return;

			string fontStr = StringAttr(ATTR_FONT, fontConv.ConvertToInvariantString(speaker.TopLabel.PointFont));
			Font font = fontConv.ConvertFromInvariantString(fontStr) as Font;
			FontConvertion.ConvertUnitPt2Pix(font, out Font pixfont);

			var pos = PointFAttr(ATTR_POS, default(PointF));
			// A stored position is shifted by the reader's OffsetPoint; (100,50) with offset
			// (20,10) becomes (80,40).
			speaker.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
			speaker.Icon.Size = SizeFAttr(ATTR_SIZE, default(SizeF));
			speaker.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, speaker.TopLabel.TextColor);
			speaker.TopLabel.PointFont = font;
			speaker.TopLabel.Font = pixfont;

			icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
			icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
			icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
			icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

			speaker.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, speaker.FromEndSegmentLengthStep);
			speaker.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, speaker.ToEndSegmentLengthStep);

			speaker.IsExpanded = BooleanAttr(ATTR_EXPANDED, speaker.IsExpanded);
			// Falls back to the node's Size as it stands after the icon size was set above.
			speaker.HiddenSize = SizeFAttr(ATTR_HIDDEN_SIZE, speaker.Size);
		}

		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			var speaker = parent as ExternalSpeakerNode;
			if (speaker == null)
				return;
			// Ports are skipped here, so only child nodes and links are added into the speaker.
			if ((child is Port) == false)
				speaker.Add(child as GoObject);
		}

		public override void ConsumeObjectFinish(object obj)
		{
			base.ConsumeObjectFinish(obj);

			var speaker = obj as ExternalSpeakerNode;
			if (speaker == null)
				return;


			// Runs only after all child elements have been consumed and added, so the collapse
			// button's position among the children is set last. SetExpand then applies the
			// expanded flag read in ConsumeAttributes.
			speaker.InsertAfter(null, speaker.CollapsibleButton); // first Z-order adjust
			speaker.SetExpand(speaker.IsExpanded);
		}

		/// <summary>
		/// Walks ReplaceInfoList and skips entries whose object_type is not "external_device". It
		/// returns false at once if any entry lacks object_type, or if an external_device entry
		/// lacks any of the three extdev keys. The first entry whose extdev_uniq_id equals oldUID
		/// supplies the new uid and label.
		/// </summary>
		protected virtual bool GetReplaceInfo(string oldUID, ref string newUID, ref string newLabel)
		{
			var xmlReader = Reader as DesignerDocumentXmlReader;
			if (xmlReader == null)
				return false;
			if (xmlReader.ReplaceInfoList == null)
				return false;

			foreach (var dic in xmlReader.ReplaceInfoList)
			{
				if (dic.ContainsKey("object_type") == false)
					return false;

				if (dic["object_type"].ToString() != "external_device")
				{
					continue;
				}

				if (dic.ContainsKey("extdev_uniq_id") == false ||
					dic.ContainsKey("extdev_new_uniq_id") == false ||
					dic.ContainsKey("extdev_label") == false)
					return false;

				if (dic["extdev_uniq_id"].ToString() != oldUID)
					continue;

				newUID = dic["extdev_new_uniq_id"].ToString();
				newLabel = dic["extdev_label"].ToString();
				// The matched entry is removed so it cannot serve a later element; the immediate
				// return avoids continuing the foreach over the changed list.
				xmlReader.ReplaceInfoList.Remove(dic);
				return true;
			}

			return false;
		}
	}
}
