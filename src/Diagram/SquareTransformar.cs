/*
 * Maps a Square diagram element to and from a "Square" element in the designer's XML. On writing,
 * size and position are always emitted. Background, foreground and border colour, border width and
 * brush style are emitted only when they differ from the defaults in the element's DBSquare
 * record. On reading, an attribute that is absent keeps the element's current value. Position is
 * shifted by the reader's offset, and the unique ID can be swapped for a new GUID when the reader
 * is replacing.
 */
using Designer.Database;
using System;
using System.Drawing;

namespace Designer.Diagram
{
    internal class SquareTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "Square";

        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_SIZE = "size";
        private static string ATTR_KEY_BG_COLOR = "bk_color";
        private static string ATTR_KEY_FG_COLOR = "fg_color";
        private static string ATTR_KEY_BD_COLOR = "bd_color";
        private static string ATTR_KEY_BD_WIDTH = "bd_width";
        private static string ATTR_KEY_BRUSH_STYLE = "brush_style";

        public SquareTransformar() : base()
        {
            TransformerType = typeof(Square);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);
            Square elm = obj as Square;
            if (elm == null)
            {
                return;
            }
            // Without a DBSquare record or its default, nothing past the base attributes is
            // written, not even size or position.
            DBSquare db = elm.DatabaseInfo as DBSquare;
            if (db == null)
            {
                return;
            }
            DBSquare dbDefault = db.Default as DBSquare;
            if (dbDefault == null)
            {
                return;
            }

            WriteAttrVal(ATTR_KEY_SIZE, elm.Size);
            WriteAttrVal(ATTR_KEY_POS, elm.Location);
            if (elm.BackgroundColor != dbDefault.BackColor)
            {
                WriteAttrVal(ATTR_KEY_BG_COLOR, elm.BackgroundColor);
            }
            if (elm.ForegroundColor != dbDefault.ForeColor)
            {
                WriteAttrVal(ATTR_KEY_FG_COLOR, elm.ForegroundColor);
            }
            if (elm.BorderColor != dbDefault.BorderColor)
            {
                WriteAttrVal(ATTR_KEY_BD_COLOR, elm.BorderColor);
            }
            if (elm.PenWidth != dbDefault.BorderWidth)
            {
                WriteAttrVal(ATTR_KEY_BD_WIDTH, elm.PenWidth);
            }
            // Brush style is compared and written as its enum name, because the default stores it
            // as a string.
            if (elm.BrushStyle.ToString() != dbDefault.BrushStyle)
            {
                WriteAttrVal(ATTR_KEY_BRUSH_STYLE, elm.BrushStyle.ToString());
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            Square elm = obj as Square;
            if (elm == null)
            {
                return;
            }

            string id = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");
            // When replacing, a new GUID is generated and the new-to-old pair is recorded in the
            // reader's ReplaceUniqIDs before the element is initialised with it.
            if (IsReplace)
            {
                string newID = Common.GuidCreator.NewGuid();
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newID, id);
                id = newID;
            }

            // Initialize runs before any property is set, so the values read below are applied
            // after it.
            elm.Initialize(id);
            PointF pos = PointFAttr(ATTR_KEY_POS, new PointF());
            // Subtracts the reader's OffsetPoint from the stored position; e.g. pos (120, 80) with
            // offset (20, 30) places the square at (100, 50).
            elm.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            elm.Size = SizeFAttr(ATTR_KEY_SIZE, new SizeF());
            elm.BackgroundColor = ColorAttr(ATTR_KEY_BG_COLOR, elm.BackgroundColor);
            elm.ForegroundColor = ColorAttr(ATTR_KEY_FG_COLOR, elm.ForegroundColor);
            elm.BorderColor = ColorAttr(ATTR_KEY_BD_COLOR, elm.BorderColor);
            elm.PenWidth = SingleAttr(ATTR_KEY_BD_WIDTH, elm.PenWidth);
            // An absent brush_style falls back to the current style's name, so the parse leaves
            // the style unchanged.
            elm.BrushStyle = (Northwoods.Go.GoBrushStyle)Enum.Parse(typeof(Northwoods.Go.GoBrushStyle), StringAttr(ATTR_KEY_BRUSH_STYLE, elm.BrushStyle.ToString()));
        }
    }
}
