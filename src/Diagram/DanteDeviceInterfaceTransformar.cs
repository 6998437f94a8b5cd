/*
 * Converts DanteDeviceInterface diagram nodes to and from a document element, building on
 * DesignerTransformer. On write, GenerateAttributes stores identity, position and size, and writes
 * font, colour, brush and wiring-step attributes only when they differ from the database default
 * record. On read, ConsumeAttributes initializes the node from the stored identity, then restores
 * its geometry shifted by the reader's offset point and applies any stored overrides. ConsumeChild
 * then attaches each child Port to its numbered slot using the device type's port lists from the
 * database, and adds other children directly.
 */
using System;
using System.Linq;

using System.Drawing;

using Northwoods.Go;

namespace Designer.Diagram
{
    class DanteDeviceInterfaceTransformar : DesignerTransformer
    {
        /// <summary>
        /// The element and attribute names are the keys in saved documents, so renaming any of them
        /// stops existing files from being read back.
        /// </summary>
        static string ELM_KEY = "DanteDeviceInternal";
        static string ATTR_DB_KEY = "db_key";
        static string ATTR_OBJECT_TYPE_NAME = "type_name";
        static string ATTR_INTERFACE_NAME = "interface_name";
        static string ATTR_LABEL = "user_label";
        static string ATTR_FONT = "node_font";
        static string ATTR_FONT_COLOR = "node_txt_color";
        static string ATTR_BG_COLOR = "node_bk_color";
        static string ATTR_FG_COLOR = "node_fg_color";
        static string ATTR_BD_COLOR = "node_bd_color";
        static string ATTR_BRUSH_STYLE = "node_brush_style";
        static string ATTR_POS = "node_pos";
        static string ATTR_SIZE = "node_size";
        static string ATTR_FROM_SEGMENT = "from_segment";
        static string ATTR_TO_SEGMENT = "to_segment";

        public DanteDeviceInterfaceTransformar()
        {
            TransformerType = typeof(DanteDeviceInterface);
            ElementName = ELM_KEY;

            IdAttributeUsedForSharedObjects = true;

            // Port children are attached in ConsumeChild below, which looks each one up by its
            // direction and number.
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }

        public override void GenerateAttributes(object obj)
        {
            // The base call writes the common attributes first. ATTR_UNIQ_ID, read in
            // ConsumeAttributes, is not written here.
            base.GenerateAttributes(obj);

            DanteDeviceInterface ddi = (obj as DanteDeviceInterface);

            if (ddi == null)
                return;

            // Any early return below leaves only the base attributes written, with no position,
            // size or identity for this node.
            DesignerRectangle rect = (ddi.Icon as DesignerRectangle);
            if (rect == null) return;

            FontConverter fc = new FontConverter();
            if (fc == null) return;

            var dbInfo = ddi.DatabaseInfo as Designer.Database.DBDanteDeviceInterface;
            if (dbInfo == null)
                return;

            // The default record is the comparison baseline, so only values the user changed are
            // stored.
            var dbOrgInfo = dbInfo.Default as Designer.Database.DBDanteDeviceInterface;
            if (dbOrgInfo == null)
                return;

            // 데이터베이스값 정보 가공
            Font dbFormat = null;
            {
                // 폰트 형식
                FontStyle fontStyle = FontStyle.Regular;
                // Flags are OR-ed together, so a bold italic default gives Bold | Italic.
                if (dbOrgInfo.FontBold == true)
                    fontStyle |= FontStyle.Bold;
                if (dbOrgInfo.FontItalic == true)
                    fontStyle |= FontStyle.Italic;
                if (dbOrgInfo.FontStrikeout == true)
                    fontStyle |= FontStyle.Strikeout;
                if (dbOrgInfo.FontUnderline == true)
                    fontStyle |= FontStyle.Underline;

                // Unit, charset and vertical flag come from the default label font, so the Equals
                // test on the label font turns only on name, size and style.
                dbFormat = new Font(dbOrgInfo.FontName, dbOrgInfo.FontSize, fontStyle, 
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            }

            // Identity values are always written once this point is reached.
            WriteAttrVal(ATTR_DB_KEY, ddi.DatabaseInfo.DatabaseKey);
            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, ddi.ObjectTypeName);
            WriteAttrVal(ATTR_INTERFACE_NAME, ddi.InterfaceName);

            // 위치 및 크기 정보 기록
            WriteAttrVal(ATTR_POS, ddi.Icon.Location);
            // The raw location is stored. ConsumeAttributes subtracts the reader's offset when
            // loading.
            WriteAttrVal(ATTR_SIZE, ddi.Icon.Size);

            // 사용자 레이블
            if (ddi.ObjectLabel != "")
                WriteAttrVal(ATTR_LABEL, ddi.ObjectLabel);

            // 폰트 변경
            if (ddi.TopLabel.PointFont.Equals(dbFormat) == false)
                WriteAttrVal(ATTR_FONT, fc.ConvertToInvariantString(ddi.TopLabel.PointFont));
            if (ddi.TopLabel.TextColor != dbOrgInfo.FontColor)
                WriteAttrVal(ATTR_FONT_COLOR, ddi.TopLabel.TextColor);

            // 노드 색상
            if (rect.BrushColor != dbOrgInfo.BackColor)
                WriteAttrVal(ATTR_BG_COLOR, rect.BrushColor);
            if (rect.BrushForeColor != dbOrgInfo.ForeColor)
                WriteAttrVal(ATTR_FG_COLOR, rect.BrushForeColor);
            if (rect.PenColor != dbOrgInfo.BorderColor)
                WriteAttrVal(ATTR_BD_COLOR, rect.PenColor);
            // The brush style is compared with the database value by enum name but written as its
            // integer, which ConsumeAttributes casts back to GoBrushStyle.
            if (rect.BrushStyle.ToString() != dbOrgInfo.BrushStyle)
                WriteAttrVal(ATTR_BRUSH_STYLE, (Int32)rect.BrushStyle);

            // Wiring Step 정보
            if (ddi.FromEndSegmentLengthStep != dbOrgInfo.InputWiringStep)
                WriteAttrVal(ATTR_FROM_SEGMENT, ddi.FromEndSegmentLengthStep);
            if (ddi.ToEndSegmentLengthStep != dbOrgInfo.OutputWiringStep)
                WriteAttrVal(ATTR_TO_SEGMENT, ddi.ToEndSegmentLengthStep);
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DanteDeviceInterface ddi = (obj as DanteDeviceInterface);
            if (ddi == null)
                return;

            // With IsReplace set, a new GUID is used instead of the stored id, so the loaded
            // object gets its own identity.
            string strSTUID = IsReplace ? Common.GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, "");
            string strDBKEY = StringAttr(ATTR_DB_KEY, string.Empty);
            string strOTN = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            // A missing interface name falls back to the object type name.
            string strIN = StringAttr(ATTR_INTERFACE_NAME, strOTN);
            string strLabel = StringAttr(ATTR_LABEL, string.Empty);

            // Initialize runs before the icon and label are read below, and the fallbacks there
            // take the values the node holds after it.
            ddi.Initialize(strSTUID, strDBKEY, strOTN, strIN, strLabel);

            DesignerRectangle rect = (ddi.Icon as DesignerRectangle);
            FontConverter fc = new FontConverter();
            if (rect == null || fc == null)
            {
                return;
            }

            // With no font attribute, the current PointFont round-trips through the converter and
            // stays unchanged.
            string fontString = StringAttr(ATTR_FONT, fc.ConvertToInvariantString(ddi.TopLabel.PointFont));
            Font destPointFont = fc.ConvertFromInvariantString(fontString) as Font;

            Font destFont;
            // PointFont keeps the point-based font that GenerateAttributes compares and writes,
            // and Font receives the pixel-converted copy.
            Common.FontConvertion.ConvertUnitPt2Pix(destPointFont, out destFont);

            // The offset is subtracted from the stored position: a stored (300, 200) with offset
            // (100, 50) gives (200, 150). A missing attribute yields the negated offset.
            ddi.Icon.Location = new PointF(PointFAttr(ATTR_POS, default(PointF)).X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                PointFAttr(ATTR_POS, default(PointF)).Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            // A missing size gives an empty SizeF.
            ddi.Icon.Size = SizeFAttr(ATTR_SIZE, default(SizeF));

            ddi.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, ddi.TopLabel.TextColor);
            ddi.TopLabel.PointFont = destPointFont;
            ddi.TopLabel.Font = destFont;

            // Each colour keeps its current value when its attribute is absent, matching
            // GenerateAttributes, which omits values equal to the defaults.
            rect.BrushColor = ColorAttr(ATTR_BG_COLOR, rect.BrushColor);
            rect.BrushForeColor = ColorAttr(ATTR_FG_COLOR, rect.BrushForeColor);
            rect.PenColor = ColorAttr(ATTR_BD_COLOR, rect.PenColor);
            rect.BrushStyle = (GoBrushStyle)(Int32Attr(ATTR_BRUSH_STYLE, (Int32)rect.BrushStyle));

            ddi.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, ddi.FromEndSegmentLengthStep);
            ddi.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, ddi.ToEndSegmentLengthStep);
        }

        // 장치에 속하는 포트 설정
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            DanteDeviceInterface ddi = (parent as DanteDeviceInterface);
            if (ddi == null) return;

            var dbInfo = ddi.DatabaseInfo as Database.DBDanteDeviceInterface;
            if (dbInfo == null)
                return;

            // 해당 영역의 장치에 대한 정보
            Database.DeviceTypeInfo deviceInfo = dbInfo.GetDeviceTypeInfo(ddi.ObjectTypeName);
            if (deviceInfo == null)
            {
                return;
            }

            if (child is Port)
            {
                Port dp = child as Port;
                // Any direction other than Left is treated as a right-side port.
                if (dp.Direction == DesignerPortDirection.Left)
                {
                    // The port number indexes the device's port list. With four left ports, No 4
                    // or a null entry is skipped and that port is never attached.
                    if (dp.No < deviceInfo.LeftPorts.Count)
                    {
                        Database.PortInfo pi = deviceInfo.LeftPorts[dp.No];
                        if (pi != null)
                        {
                            // The port is configured from its database entry before it is inserted
                            // at its numbered position.
                            ddi.SetPort(dp, pi, false);
                            ddi.InsertLeftPort(dp.No, dp);
                        }
                    }
                }
                else
                {
                    if (dp.No < deviceInfo.RightPorts.Count)
                    {
                        Database.PortInfo pi = deviceInfo.RightPorts[dp.No];
                        if (pi != null)
                        {
                            ddi.SetPort(dp, pi, false);
                            ddi.InsertRightPort(dp.No, dp);
                        }
                    }
                }
            }
            else
            {
                // Children that are not GoObject instances become null through the as cast.
                ddi.Add(child as GoObject);
            }
        }
    }
}
