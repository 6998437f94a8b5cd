/*
 * Saves and restores a transmitter node in XML. The type name, position and size are always
 * written; the label, font, colors, brush style and wiring segment steps are written only when
 * they differ from the database defaults. Loading initializes the node from its ID, layer, type
 * and label, then overwrites icon and label settings with any stored attributes, each falling back
 * to the value the node already has. Ports arrive as child elements and are matched by side and
 * number against the port lists of the object type from the database; other children are simply
 * added.
 */
using System;
using System.Drawing;

using Northwoods.Go;
using Northwoods.Go.Xml;

using DBT = Designer.Database;

namespace Designer.Diagram
{
    /// <summary>
    /// Transmitterクラスを認識するトランスフォーマークラス
    /// </summary>
    internal class TransmitterTransformar : DesignerTransformer
    {
        // 要素名
        private static string ELM_KEY = "Transmitter";

        // 属性名
        // オブジェクトの属性名
        private static string ATTR_OBJECT_TYPE_NAME = "type_name";

        // ラベルの属性名
        private static string ATTR_LABEL = "label";

        // ラベルフォントの属性名
        private static string ATTR_FONT = "font";

        // ラベルフォント色の属性名
        private static string ATTR_FONT_COLOR = "font_color";

        // 背景色の属性名
        private static string ATTR_BG_COLOR = "bg_color";

        // 前景色の属性名
        private static string ATTR_FG_COLOR = "fg_color";

        // 枠色の属性名
        private static string ATTR_BD_COLOR = "bd_color";

        // 塗りブラシの属性名
        private static string ATTR_BRUSH_STYLE = "brush_style";

        // 位置の属性名
        private static string ATTR_POS = "pos";

        // サイズの属性名
        private static string ATTR_SIZE = "size";

        // 入力Wireline折れ曲がりの敷居配置間隔
        private static string ATTR_FROM_SEGMENT = "from_segment";

        // 出力Wireline折れ曲がりの敷居配置間隔
        private static string ATTR_TO_SEGMENT = "to_segment";

        /// <summary>
        /// 識別出来る型、要素名等を設定しているコンストラクタ
        /// </summary>
        public TransmitterTransformar()
            : base()
        {
            TransformerType = typeof(Transmitter);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
            // Ports are written as child elements, and the body hands child elements to
            // ConsumeChild, which is how ports reach the placement logic below.
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// オブジェクト出力関数
        /// </summary>
        /// <param name="obj">出力要求するオブジェクト</param>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var transmitter = obj as Transmitter;
            if (transmitter == null)
            {
                return;
            }

            var backimage = transmitter.Icon as DesignerRectangle;
            var converter = new FontConverter();
            if ((backimage == null) || (converter == null))
            {
                return;
            }

            // Without database info or its Default entry, the method returns before writing
            // anything of its own, including position and size.
            var dbinfo = transmitter.DatabaseInfo as DBT.DBTransmitter;
            if (dbinfo == null)
            {
                return;
            }

            var defDbObj = dbinfo.Default as DBT.DBTransmitter;
            if (defDbObj == null)
            {
                return;
            }

            // The default font is rebuilt from the database flags, each set flag OR-ed into the
            // style; e.g. bold and underline give Bold|Underline. Unit and character set come from
            // DNVAL.OBJECT_DEFAULT_LABEL_FONT, so Equals can match a label font that was never
            // changed.
            Font defFont = null;
            FontStyle fontStyle = FontStyle.Regular;
            if (defDbObj.FontBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (defDbObj.FontItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (defDbObj.FontStrikeout)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (defDbObj.FontUnderline)
            {
                fontStyle |= FontStyle.Underline;
            }

            defFont = new Font(defDbObj.FontName, defDbObj.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit
                , DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, transmitter.ObjectTypeName);
            WriteAttrVal(ATTR_POS, transmitter.Icon.Location);
            WriteAttrVal(ATTR_SIZE, transmitter.Icon.Size);

            // データベースから取得した情報と違いがあったら出力
            if (transmitter.ObjectLabel != "")
            {
                // The label is compared with an empty string, not with database data.
                WriteAttrVal(ATTR_LABEL, transmitter.ObjectLabel);
            }

            if (!(transmitter.TopLabel.PointFont.Equals(defFont) == true))
            {
                // The font is stored as an invariant-culture string, so it reads back the same on
                // any locale.
                WriteAttrVal(ATTR_FONT, converter.ConvertToInvariantString(transmitter.TopLabel.PointFont));
            }

            if (transmitter.TopLabel.TextColor != defDbObj.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, transmitter.TopLabel.TextColor);
            }

            if (backimage.BrushColor != defDbObj.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, backimage.BrushColor);
            }

            if (backimage.BrushForeColor != defDbObj.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, backimage.BrushForeColor);
            }

            if (backimage.PenColor != defDbObj.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, backimage.PenColor);
            }

            // The brush style's enum name is compared with the database text, but the attribute is
            // written as its integer value, which ConsumeAttributes casts back to GoBrushStyle.
            if (backimage.BrushStyle.ToString() != defDbObj.BrushStyle)
            {
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)backimage.BrushStyle);
            }

            if (transmitter.FromEndSegmentLengthStep != defDbObj.InputWiringStep)
            {
                WriteAttrVal(ATTR_FROM_SEGMENT, transmitter.FromEndSegmentLengthStep);
            }

            if (transmitter.ToEndSegmentLengthStep != defDbObj.OutputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, transmitter.ToEndSegmentLengthStep);
            }

        }

        /// <summary>
        /// オブジェクト生成関数
        /// </summary>
        /// <param name="obj">生成するオブジェクト</param>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            var transmitter = obj as Transmitter;
            if (transmitter == null)
            {
                return;
            }

            // シートに貼られるオブジェクトの生成
            var uniqueid = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");
            // In replace mode a new GUID replaces the stored ID, and the reader records the pair
            // in ReplaceUniqIDs keyed by the new ID.
            if (IsReplace)
            {
                var uid = Designer.Common.GuidCreator.NewGuid();
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(uid, uniqueid);
                uniqueid = uid;
            }
            var source = "";
            var layer = StringAttr(DesignerTransformer.ATTR_LAYER, "");
            // Layer Audio gives the source audio and Control gives control; any other layer leaves
            // source empty.
            if (layer == "Audio")
            {
                source = "audio";
            }
            else if (layer == "Control")
            {
                source = "control";
            }
            var type = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            var label = StringAttr(ATTR_LABEL, string.Empty);

            // Initialize runs before the adjustments below, which read Icon and TopLabel for their
            // fallback values.
            transmitter.Initialize(uniqueid, source, type, label);

            // オブジェクトの調整
            var backimage = transmitter.Icon as DesignerRectangle;
            var converter = new FontConverter();
            if ((backimage == null) || (converter == null))
            {
                return;
            }

            // A missing font attribute defaults to the label's current point font as text, so the
            // conversion yields the same font.
            var font = StringAttr(ATTR_FONT, converter.ConvertToInvariantString(transmitter.TopLabel.PointFont));
            var pointFont = converter.ConvertFromInvariantString(font) as Font;
            Font pixelFont;
            // The label keeps two fonts: the point font as saved, and a pixel-unit copy made by
            // ConvertUnitPt2Pix that is assigned to Font.
            Designer.Common.FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);

            var pos = PointFAttr(ATTR_POS, new PointF());
            // Stored positions are shifted by the reader's OffsetPoint; e.g. a saved (300,200)
            // with offset (100,50) places the icon at (200,150).
            transmitter.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X
                , pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            transmitter.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());

            transmitter.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, transmitter.TopLabel.TextColor);
            transmitter.TopLabel.PointFont = pointFont;
            transmitter.TopLabel.Font = pixelFont;
            backimage.BrushColor = ColorAttr(ATTR_BG_COLOR, backimage.BrushColor);
            backimage.BrushForeColor = ColorAttr(ATTR_FG_COLOR, backimage.BrushForeColor);
            backimage.PenColor = ColorAttr(ATTR_BD_COLOR, backimage.PenColor);
            // A missing brush style keeps the current one, because its integer value is passed as
            // the default.
            backimage.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)backimage.BrushStyle);

            transmitter.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, transmitter.FromEndSegmentLengthStep);
            transmitter.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, transmitter.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// オブジェクト生成方法関数
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        /// <param name="child">子オブジェクト</param>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            var transmitter = parent as Transmitter;
            if (transmitter == null)
            {
                return;
            }

            // Without database info, or type info for the transmitter's type name, the child is
            // dropped, ports included.
            var dbinfo = transmitter.DatabaseInfo as DBT.DBTransmitter;
            if (dbinfo == null)
            {
                return;
            }
            var objInfo = dbinfo.GetObjectTypeInfo(transmitter.ObjectTypeName);

            if (objInfo == null)
            {
                return;
            }

            // ポートの場合
            if (child is Port)
            {
                var port = child as Port;
                // Port.No indexes the port list for its side; a number beyond the list, or an
                // entry that is not PortInfo, drops the port without error.
                if (port.Direction == DesignerPortDirection.Left)
                {
                    if (port.No < objInfo.LeftPorts.Count)
                    {
                        var portInfo = objInfo.LeftPorts[port.No] as DBT.PortInfo;
                        if (portInfo != null)
                        {
                            // SetPort applies the database port info before the port is inserted
                            // at its numbered slot.
                            transmitter.SetPort(port, portInfo, false);
                            transmitter.InsertLeftPort(port.No, port);
                        }
                    }
                }
                else
                {
                    // Ports with a direction other than Left or Right are not added.
                    if (port.Direction == DesignerPortDirection.Right)
                    {
                        if (port.No < objInfo.RightPorts.Count)
                        {
                            var portInfo = objInfo.RightPorts[port.No] as DBT.PortInfo;
                            if (portInfo != null)
                            {
                                transmitter.SetPort(port, portInfo, false);
                                transmitter.InsertRightPort(port.No, port);
                            }
                        }
                    }
                }
            }
            // 画像オブジェクト等の子オブジェクトの場合は単一で子に加える
            else
            {
                // Any child that is not a Port is added directly; a child that is not a GoObject
                // reaches Add as null.
                transmitter.Add(child as GoObject);
            }
        }
    }

}
