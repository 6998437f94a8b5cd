using Designer.Database;
using System;
using System.Drawing;

namespace Designer.Diagram
{
    /// <summary>
    /// Reads and writes a Polygon as an element with these attribute keys; renaming a key means
    /// values already stored under the old name fall back to defaults on read.
    /// </summary>
    class PolygonTransformar : DesignerTransformer
    {
        public PolygonTransformar()
        {
            TransformerType = typeof(Polygon);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }
        static string ELM_KEY = "Polygon";
        static string ATTR_KEY_POINTS = "points";
        static string ATTR_KEY_POS = "pos";
        static string ATTR_KEY_SIZE = "size";
        static string ATTR_KEY_BG_COLOR = "bk_color";
        static string ATTR_KEY_FG_COLOR = "fg_color";
        static string ATTR_KEY_BD_COLOR = "bd_color";
        static string ATTR_KEY_BRUSH_STYLE = "brush_style";
        static string ATTR_KEY_POLYGON_STYLE = "polygon_style";


        /// <summary>
        /// Points, size and location are written whenever the object is a Polygon with a DBPolygon
        /// record, but colours and styles only when they differ from the default record, which
        /// keeps stored elements short.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            Polygon polygon = obj as Polygon;
            if (polygon == null) return;
            DBPolygon polygonInfo = polygon.DatabaseInfo as DBPolygon;
            if (polygonInfo == null) return;

            WriteAttrVal(ATTR_KEY_POINTS, polygon.CopyPointsArray());
            WriteAttrVal(ATTR_KEY_SIZE, polygon.Size);
            WriteAttrVal(ATTR_KEY_POS, polygon.Location);

            // Without a default record nothing is written beyond points, size and position.
            var databaseInfo = polygonInfo.Default as DBPolygon;
            if (databaseInfo == null) return;

            if (polygon.BackgroundColor != databaseInfo.BackColor)
            {
                WriteAttrVal(ATTR_KEY_BG_COLOR, polygon.BackgroundColor);
            }
            if (polygon.ForegroundColor != databaseInfo.ForeColor)
            {
                WriteAttrVal(ATTR_KEY_FG_COLOR, polygon.ForegroundColor);
            }
            if (polygon.BorderColor != databaseInfo.BorderColor)
            {
                WriteAttrVal(ATTR_KEY_BD_COLOR, polygon.BorderColor);
            }
            // Styles are compared as enum names, since the default record holds them as strings.
            if (polygon.BrushStyle.ToString() != databaseInfo.BrushStyle)
            {
                WriteAttrVal(ATTR_KEY_BRUSH_STYLE, polygon.BrushStyle.ToString());
            }
            if (polygon.PolygonStyle.ToString() != databaseInfo.PolygonStyle)
            {
                WriteAttrVal(ATTR_KEY_POLYGON_STYLE, polygon.PolygonStyle.ToString());
            }
        }

        /// <summary>
        /// Rebuilds a polygon from the element's attributes; any attribute that is absent keeps the
        /// polygon's current value, matching the omission of default values on write.
        /// </summary>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            Polygon polygon = obj as Polygon;
            if (polygon == null) return;

            string uniqID = StringAttr(ATTR_UNIQ_ID, "");

            // In replace mode the polygon gets a fresh id, and the reader records the new id
            // against the stored one.
            if (IsReplace)
            {
                string newID = Common.GuidCreator.NewGuid();
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newID, uniqID);
                uniqID = newID;
            }

            polygon.Initialize(uniqID);

            PointF Pos = PointFAttr(ATTR_KEY_POS, new PointF());
            // Stored coordinates are shifted by the reader's offset, e.g. pos (100,50) with offset
            // (20,10) becomes (80,40).
            polygon.Location = new PointF(Pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, Pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            polygon.Size = SizeFAttr(ATTR_KEY_SIZE, new SizeF());
            polygon.BackgroundColor = ColorAttr(ATTR_KEY_BG_COLOR, polygon.BackgroundColor);
            polygon.ForegroundColor = ColorAttr(ATTR_KEY_FG_COLOR, polygon.ForegroundColor);
            polygon.BorderColor = ColorAttr(ATTR_KEY_BD_COLOR, polygon.BorderColor);
            // Enum.Parse throws ArgumentException if the stored name is not a member of the enum.
            polygon.BrushStyle = (Northwoods.Go.GoBrushStyle)Enum.Parse(typeof(Northwoods.Go.GoBrushStyle), StringAttr(ATTR_KEY_BRUSH_STYLE, polygon.BrushStyle.ToString()));
            polygon.PolygonStyle = (Northwoods.Go.GoPolygonStyle)Enum.Parse(typeof(Northwoods.Go.GoPolygonStyle), StringAttr(ATTR_KEY_POLYGON_STYLE, polygon.PolygonStyle.ToString()));
            {
                // With no stored points this returns null and the polygon keeps its current outline.
                var Points = PointFArrayAttr(ATTR_KEY_POINTS, null);
                // Returning here is harmless, because every other property has already been
                // applied.
                if (Points == null) return;
                for (int i = 0; i < Points.Length; i++)
                {
                    // Each point gets the same offset as the location, so the outline stays
                    // aligned with it.
                    Points[i] = new PointF(Points[i].X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, Points[i].Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
                }
                polygon.SetPoints(Points);
            }
        }
    }
}
