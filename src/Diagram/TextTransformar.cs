/*
 * Reads and writes a text node's layout and style as XML attributes. GenerateAttributes always
 * writes size and position, writes the text only when it is non-empty, and writes each style value
 * only when it differs from the node's default DBText record. ConsumeAttributes reads the same
 * keys back and falls back to the node's current values for any that are absent. Both call the
 * base transformer first. Loading also relies on Reader being a DesignerDocumentXmlReader, which
 * supplies a position offset and collects replaced IDs.
 */
using System.Drawing;

using Designer.Common;
using Designer.Database;

using Northwoods.Go;

namespace Designer.Diagram
{
    internal class TextTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "Text";

        // text properties
        private static string ATTR_KEY_FONT = "font";
        private static string ATTR_KEY_FONT_COLOR = "font_color";
        private static string ATTR_KEY_V_ALIGNMENT = "v_alignment";
        private static string ATTR_KEY_H_ALIGNMENT = "h_alignment";
        private static string ATTR_KEY_TEXT = "text";

        // rectangle properties
        private static string ATTR_KEY_BG_COLOR = "bg_color";
        private static string ATTR_KEY_BD_COLOR = "bd_color";
        private static string ATTR_KEY_BD_WIDTH = "db_width";
        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_SIZE = "size";

        public TextTransformar()
        {
            // Registers this transformer for TextNode objects under the "Text" element name.
            TransformerType = typeof(TextNode);
            ElementName = ELM_KEY;

            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            // Any object that is not a TextNode gets only the base attributes.
            TextNode textNode = obj as TextNode;

            if (textNode == null)
            {
                return;
            }

            DesignerRectangle rect = textNode.Background as DesignerRectangle;
            MessageText text = textNode.Label as MessageText;
            FontConverter fontConverter = new FontConverter();

            if (rect == null || text == null || fontConverter == null)
            {
                return;
            }

            DBText dbText = textNode.DatabaseInfo as DBText;

            if (dbText == null)
            {
                return;
            }

            // Style attributes are compared against this default record, so a value equal to its
            // default is left out of the output.
            DBText defaultDBText = dbText.Default as DBText;

            if (defaultDBText == null)
            {
                return;
            }

            Font defaultFont = null;
            // Flags are OR-ed together, so FontBold and FontItalic both true give Bold | Italic.
            FontStyle fontStyle = FontStyle.Regular;

            if (defaultDBText.FontBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (defaultDBText.FontItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (defaultDBText.FontStrikeout)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (defaultDBText.FontUnderline)
            {
                fontStyle |= FontStyle.Underline;
            }

            // Name, size and style come from the default record, while unit, character set and
            // vertical flag come from DNVAL.OBJECT_DEFAULT_LABEL_FONT, so the Equals test below
            // matches a font built the same way.
            defaultFont = new Font(defaultDBText.FontName, defaultDBText.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // Size and position are written unconditionally; ConsumeAttributes falls back to an
            // empty SizeF and the origin when they are missing.
            WriteAttrVal(ATTR_KEY_SIZE, rect.Size);
            WriteAttrVal(ATTR_KEY_POS, rect.Location);

            if (text.Text != "")
            {
                WriteAttrVal(ATTR_KEY_TEXT, text.Text);
            }

            // The point-unit font is compared and stored, not the pixel font held in text.Font.
            if (!text.PointFont.Equals(defaultFont))
            {
                WriteAttrVal(ATTR_KEY_FONT, fontConverter.ConvertToInvariantString(text.PointFont));
            }

            if (text.TextColor != defaultDBText.FontColor)
            {
                WriteAttrVal(ATTR_KEY_FONT_COLOR, text.TextColor);
            }

            // Alignments are compared by their enum member name against the strings stored in the
            // database record.
            if (textNode.TextVerticalAlignment.ToString() != defaultDBText.VerticalAlignment)
            {
                WriteAttrVal(ATTR_KEY_V_ALIGNMENT, textNode.TextVerticalAlignment.ToString());
            }

            if (textNode.TextHorizontalAlignment.ToString() != defaultDBText.HorizontalAlignment)
            {
                WriteAttrVal(ATTR_KEY_H_ALIGNMENT, textNode.TextHorizontalAlignment.ToString());
            }

            if (rect.BrushColor != defaultDBText.BackColor)
            {
                WriteAttrVal(ATTR_KEY_BG_COLOR, rect.BrushColor);
            }

            if (rect.PenColor != defaultDBText.BorderColor)
            {
                WriteAttrVal(ATTR_KEY_BD_COLOR, rect.PenColor);
            }

            if (rect.PenWidth != defaultDBText.BorderWidth)
            {
                WriteAttrVal(ATTR_KEY_BD_WIDTH, rect.PenWidth);
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            // The base attributes are consumed before the ID is read.
            base.ConsumeAttributes(obj);

            TextNode textNode = obj as TextNode;

            if (textNode == null)
            {
                return;
            }

            // Reads the stored unique ID, with an empty string when it is absent.
            string uniqId = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");

            // In replace mode the node gets a fresh GUID, and the reader maps the new ID to the
            // stored one in ReplaceUniqIDs.
            if (IsReplace)
            {
                string id = GuidCreator.NewGuid();

                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(id, uniqId);
                uniqId = id;
            }

            // Initialize runs before Background and Label are read below.
            textNode.Initialize(uniqId);

            DesignerRectangle rect = textNode.Background as DesignerRectangle;
            MessageText text = textNode.Label as MessageText;
            FontConverter fontConverter = new FontConverter();

            if (rect == null || text == null || fontConverter == null)
            {
                return;
            }

            // The default is the node's current font in invariant form, so a missing attribute
            // leaves the font unchanged.
            string font = StringAttr(ATTR_KEY_FONT, fontConverter.ConvertToInvariantString(text.PointFont));
            Font pointFont = fontConverter.ConvertFromInvariantString(font) as Font;
            Font pixelFont;

            // The point font is kept in PointFont and a pixel-unit copy is produced for Font.
            FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);

            PointF position = PointFAttr(ATTR_KEY_POS, new PointF());

            // The reader's offset is subtracted: a stored position of (100,50) with offset (20,10)
            // places the rectangle at (80,40).
            rect.Location = new System.Drawing.PointF(position.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, position.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);

            rect.Size = SizeFAttr(ATTR_KEY_SIZE, new SizeF());

            text.PointFont = pointFont;
            text.Font = pixelFont;
            text.TextColor = ColorAttr(ATTR_KEY_FONT_COLOR, text.TextColor);
            // Text defaults to empty, matching GenerateAttributes, which omits empty text.
            text.Text = StringAttr(ATTR_KEY_TEXT, string.Empty);

            rect.BrushColor = ColorAttr(ATTR_KEY_BG_COLOR, rect.BrushColor);
            rect.PenColor = ColorAttr(ATTR_KEY_BD_COLOR, rect.PenColor);
            rect.PenWidth = SingleAttr(ATTR_KEY_BD_WIDTH, rect.PenWidth);

            // Enum.Parse throws if a stored alignment is not a member name of the enum.
            textNode.TextVerticalAlignment = (TextNode.VerticalAlignment)System.Enum.Parse(typeof(TextNode.VerticalAlignment), StringAttr(ATTR_KEY_V_ALIGNMENT, textNode.TextVerticalAlignment.ToString()));
            textNode.TextHorizontalAlignment = (TextNode.HorizontalAlignment)System.Enum.Parse(typeof(TextNode.HorizontalAlignment), StringAttr(ATTR_KEY_H_ALIGNMENT, textNode.TextHorizontalAlignment.ToString()));

            // Lays the children out again after the bounds, font and text have all changed.
            textNode.LayoutChildren(null);
        }
    }
}
