/*
 * Converts a DCP diagram node to and from an XML element, as a transformer for the designer
 * document. On writing, the model name, unit id, position, size and a non-empty label are written
 * first. Font, colors, brush style and wiring steps are written only when they differ from the
 * node's default database record. On reading, the node is initialized from its identity
 * attributes, and any missing style attribute keeps the node's current value. Left ports, right
 * ports and other child objects are each placed differently.
 */
using System.Drawing;

using Designer.Database;

namespace Designer.Diagram
{
	internal class DCPTransformar : DesignerTransformer
	{
		public DCPTransformar()
		{
			TransformerType = typeof(DCP);
			ElementName = ELM_KEY;

			IdAttributeUsedForSharedObjects = true;
			GeneratesPortsAsChildElements = true;
			BodyConsumesChildElements = true;
		}

		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			DCP dg = obj as DCP;
			if (null == dg) return;

			DesignerRectangle rect = dg.Icon as DesignerRectangle;
			FontConverter fontConverter = new FontConverter();
			if (null == rect || fontConverter == null) return;
			DBDCP dbInfo = dg.DatabaseInfo as DBDCP;
			if (null == dbInfo) return;
			DBDCP db = dbInfo.Default as DBDCP;
			if (null == db) return;

			Font font = null;
			FontStyle style = FontStyle.Regular;
			if (db.FontBold)        // 粗體
				style |= FontStyle.Bold;
			if (db.FontItalic)      // 斜體
				style |= FontStyle.Italic;
			if (db.FontStrikeout)	// 刪除線 (水平線)
				style |= FontStyle.Strikeout;
			if (db.FontUnderline)   // 底線
				style |= FontStyle.Underline;
			// Builds the font the default record describes, taking unit, charset and vertical flag
			// from the default label font, so the comparison below writes a font only when the
			// label's point font differs.
			font = new Font(db.FontName, db.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

			WriteAttrVal(ATTR_MODEL_NAME, dg.ModelName);

			WriteAttrVal(ATTR_UNITID, dg.UnitID);

			WriteAttrVal(ATTR_POS, dg.Icon.Location);
			WriteAttrVal(ATTR_SIZE, dg.Icon.Size);

			if (dg.DeviceLabel != "")
				WriteAttrVal(ATTR_LABEL, dg.DeviceLabel);
			/// Font auto invariantConvert then change
			if (dg.TopLabel.PointFont.Equals(font) == false)
				WriteAttrVal(ATTR_FONT, fontConverter.ConvertToInvariantString(dg.TopLabel.PointFont));
			/// Font color
			if (dg.TopLabel.TextColor != db.FontColor)
				WriteAttrVal(ATTR_FONT_COLOR, dg.TopLabel.TextColor);
			/// BG color
			if (rect.BrushColor != db.BackColor)
				WriteAttrVal(ATTR_BG_COLOR, rect.BrushColor);
			/// FG color
			if (rect.BrushForeColor != db.ForeColor)
				WriteAttrVal(ATTR_FG_COLOR, rect.BrushForeColor);
			/// Border color
			if (rect.PenColor != db.BorderColor)
				WriteAttrVal(ATTR_BD_COLOR, rect.PenColor);
			/// Brush style
			if (rect.BrushStyle.ToString() != db.BrushStyle)
				WriteAttrVal(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
			// Wiring steps follow the same rule: each is written only when it differs from the
			// default record's input or output step.
			if (dg.FromEndSegmentLengthStep != db.InputWiringStep)
				WriteAttrVal(ATTR_FROM_SEGMENT, dg.FromEndSegmentLengthStep);
			if (dg.ToEndSegmentLengthStep != db.OutputWiringStep)
				WriteAttrVal(ATTR_TO_SEGMENT, dg.ToEndSegmentLengthStep);

		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			DCP dg = obj as DCP;
			if (null == dg) return;

			// Identity comes first, because Initialize must run before the icon and label below
			// are styled; a missing unit id becomes 0 and a missing label an empty title.
			string shapeId = StringAttr(ATTR_UNIQ_ID, "");
			int unitId = Int32Attr(ATTR_UNITID, 0);
			string modelName = StringAttr(ATTR_MODEL_NAME, string.Empty);
			string title = StringAttr(ATTR_LABEL, string.Empty);
			dg.Initialize(shapeId, unitId, modelName, title);

			DesignerRectangle rect = dg.Icon as DesignerRectangle;
			FontConverter fontConverter = new FontConverter();
			if (null == rect || fontConverter == null) return;

			// When no font attribute exists, the fallback is the label's current font as an
			// invariant string, so the conversion round-trips to that same font.
			string fontString = StringAttr(ATTR_FONT, fontConverter.ConvertToInvariantString(dg.TopLabel.PointFont));
			Font pointFont = fontConverter.ConvertFromInvariantString(fontString) as Font;
			Font pixelFont;
			// The label keeps both forms: the point font as stored, and a pixel font derived from
			// it.
			Common.FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);

			PointF pos = PointFAttr(ATTR_POS, new PointF());
			// Stored positions are shifted by the reader's offset; for example, pos (100, 50) with
			// offset (20, 10) gives (80, 40).
			dg.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
			dg.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());
			dg.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, dg.TopLabel.TextColor);
			dg.TopLabel.PointFont = pointFont;
			dg.TopLabel.Font = pixelFont;
			rect.BrushColor = ColorAttr(ATTR_BG_COLOR, rect.BrushColor);
			rect.BrushForeColor = ColorAttr(ATTR_FG_COLOR, rect.BrushForeColor);
			rect.PenColor = ColorAttr(ATTR_BD_COLOR, rect.PenColor);
			// Brush style is stored as its integer value, so it is read back with Int32Attr and
			// cast.
			rect.BrushStyle = (Northwoods.Go.GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
			dg.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, dg.FromEndSegmentLengthStep);
			dg.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, dg.ToEndSegmentLengthStep);
		}

		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			DCP dg = parent as DCP;
			if (null == dg)
				return;

			if (child is Port)
			{
				Port port = child as Port;
				// Ports are inserted at their own number, and any direction other than Left goes
				// to the right side.
				if (port.Direction == DesignerPortDirection.Left)
				{
					dg.InsertLeftPort(port.No, port);
					return;
				}
				else
				{
					dg.InsertRightPort(port.No, port);
					return;
				}
			}

			// Children that are not ports are added to the node as plain graph objects.
			dg.Add(child as Northwoods.Go.GoObject);
		}

		/// <summary>
		/// These strings are the element and attribute names in the XML, so writing and reading
		/// agree only while both use these values.
		/// </summary>
		static string ELM_KEY = "DCP";
		static string ATTR_MODEL_NAME = "model_name";
        static string ATTR_UNITID = "unit_id";
        static string ATTR_LABEL = "label";
		static string ATTR_FONT = "font";
		static string ATTR_FONT_COLOR = "font_color";
		static string ATTR_BG_COLOR = "bg_color";
		static string ATTR_FG_COLOR = "fg_color";
		static string ATTR_BD_COLOR = "bd_color";
		static string ATTR_BRUSH_STYLE = "brush_style";
		static string ATTR_POS = "pos";
		static string ATTR_SIZE = "size";
		static string ATTR_FROM_SEGMENT = "from_segment";
		static string ATTR_TO_SEGMENT = "to_segment";
	}
}
