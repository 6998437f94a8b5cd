/*
 * Writes a Line to diagram XML and reads it back. Geometry is always written, while width, color
 * and dash style are written only when they differ from the default of the line's database entry.
 * Reading initializes the line first so the database style is in place, then lets stored
 * attributes override it and shifts positions and points by the reader's offset. In replace mode a
 * new GUID replaces the stored identifier, and the reader keeps the mapping.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;

using Designer.Common;
using Designer.Database;

namespace Designer.Diagram
{
    class LineTransformar : DesignerTransformer
    {
        #region Constructor

        public LineTransformar()
        {
            this.TransformerType = typeof(Line);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
        }

        #endregion

        #region Serialize & Deserialize

        /// <summary>
        /// Each style attribute is compared with the default entry's value, so only differing
        /// values are written and the reader's fallbacks cover the rest.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            Line oLine = obj as Line;
            if (oLine == null)
                return;
            this.WriteAttrVal(ATTR_KEY_POINTS, oLine.CopyPointsArray());
            this.WriteAttrVal(ATTR_KEY_SIZE, oLine.Size);
            this.WriteAttrVal(ATTR_KEY_POS, oLine.Location);

            DBLine dbLine = oLine.DatabaseInfo as DBLine;
            if (dbLine == null)
                return;
            // No style attribute is written when a database entry or its default is missing.
            DBLine defLine = dbLine.Default as DBLine;
            if (defLine == null)
                return;

            // 線幅
            if (oLine.LineWidth != defLine.BorderWidth)
                this.WriteAttrVal(ATTR_KEY_WIDTH, oLine.LineWidth);
            // 線色
            if (oLine.LineColor != defLine.BorderColor)
                this.WriteAttrVal(ATTR_KEY_COLOR, oLine.LineColor);
            // 線の種類
            if (oLine.LineDashes.ToString() != defLine.Dashes)
                this.WriteAttrVal(ATTR_KEY_DASHES, oLine.LineDashes.ToString());
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            Line oLine = obj as Line;
            if (oLine == null)
                return;

            string uniqID = this.StringAttr(ATTR_UNIQ_ID, "");
            // In replace mode a new GUID is used, and the pair is added to the reader's
            // ReplaceUniqIDs with the new identifier as key.
            if (this.IsReplace)
            {
                string replaceID = GuidCreator.NewGuid();
                (this.Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(replaceID, uniqID);
                uniqID = replaceID;
            }
            // Must run before the style reads below: it rebuilds the pen with the database values,
            // which then serve as fallbacks for missing attributes.
            oLine.Initialize(uniqID);

            PointF p = this.PointFAttr(ATTR_KEY_POS, new PointF());
            // Stored positions are shifted back by the reader's OffsetPoint, and points below get
            // the same shift. Example: pos (120,80) with offset (20,10) gives (100,70).
            oLine.Location = new PointF(p.X - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                                        p.Y - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            oLine.Size = this.SizeFAttr(ATTR_KEY_SIZE, new SizeF());
            oLine.LineWidth = this.SingleAttr(ATTR_KEY_WIDTH, oLine.LineWidth);
            oLine.LineColor = this.ColorAttr(ATTR_KEY_COLOR, oLine.LineColor);
            oLine.LineDashes = (DashStyle)Enum.Parse(typeof(DashStyle), this.StringAttr(ATTR_KEY_DASHES, oLine.LineDashes.ToString()));

            // With no points attribute, pfArray is null and the points are left as they are.
            PointF[] pfArray = this.PointFArrayAttr(ATTR_KEY_POINTS, null);
            if (pfArray == null)
                return;
            for(int i = 0; i < pfArray.Length; i++)
            {
                pfArray[i] = new PointF(pfArray[i].X - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                                        pfArray[i].Y - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            }

            oLine.SetPoints(pfArray);
        }

        #endregion

        #region Constant Variable

        static String ELM_KEY = "Line";

        static String ATTR_KEY_COLOR = "color";
        static String ATTR_KEY_WIDTH = "width";
        static String ATTR_KEY_DASHES = "dashes";

        static String ATTR_KEY_POINTS = "points";
        static String ATTR_KEY_POS = "pos";
        static String ATTR_KEY_SIZE = "size";

        #endregion
    }
}
