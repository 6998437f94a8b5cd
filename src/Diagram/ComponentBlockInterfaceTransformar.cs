/*
 * Writes a component block interface object to an XML element and reads it back, with its ports
 * carried as child elements. When writing, the type name, interface name, position and size are
 * always emitted. Label, font, colours, brush style and wiring steps are emitted only when they
 * differ from the default record in the object's database info. When reading, ConsumeAttributes
 * calls Initialize first and then applies each attribute, using the object's current value when
 * the attribute is absent, so omitted attributes keep what Initialize set; the stored position is
 * shifted by the reader's OffsetPoint. ConsumeChild then matches each port to the database port
 * list by its number and adds any other child straight to the node.
 */
using Designer.Common;
using Designer.Database;
using Northwoods.Go;
using System.Drawing;

namespace Designer.Diagram
{
    /// <summary>
    /// テンプレート・ファイル用のシリアライザです。シリアライズを行います。
    /// </summary>
    internal class ComponentBlockInterfaceTransformar : DesignerTransformer
    {
        /// <summary>
        /// 処理ノードシリアライザのコンストラクタです。
        /// </summary>
        public ComponentBlockInterfaceTransformar()
        {
            // トランスフォーマを初期化する
            TransformerType = typeof(ComponentBlockInterface);

            // XML内エレメント名の設定
            ElementName = ELM_KEY;

            // 共有ノードをUIDで監視するように設定
            IdAttributeUsedForSharedObjects = true;

            // GenerateDefinitions と GenerateBody ＆ ConsumeBody の中での
            // Port の扱いを変える
            GeneratesPortsAsChildElements = true;

            // タグ内生成(要素をタグ間に挟む)を可能に
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// 属性の書き出しを行います。
        /// </summary>
        /// <param name="obj">生成元のオブジェクトです</param>
        public override void GenerateAttributes(object obj)
        {
            // 親クラスの呼び出し
            base.GenerateAttributes(obj);
            // Any other object type gets only the base class attributes.
            ComponentBlockInterface componentBlockInterface = obj as ComponentBlockInterface;
            if (componentBlockInterface == null)
            {
                return;
            }
            // アイコンを取得
            DesignerRectangle icon = componentBlockInterface.Icon as DesignerRectangle;
            // フォントコンバーター
            FontConverter fontConverter = new FontConverter();
            // The colours and brush style are taken from a DesignerRectangle icon, so with any
            // other icon none of this class's attributes are written.
            if (icon == null || fontConverter == null)
            {
                return;
            }

            // 部品情報を取得
            DBComponentBlockInterface dbCompBlock = componentBlockInterface.DatabaseInfo as DBComponentBlockInterface;
            // The default record is the baseline for every "changed from default" test below.
            // Without it, even the type name, interface name, position and size are not written.
            if (dbCompBlock == null)
            {
                return;
            }
            // 標準値を取得
            DBComponentBlockInterface dbDefault = dbCompBlock.Default as DBComponentBlockInterface;
            if (dbDefault == null)
            {
                return;
            }

            // 標準値のフォントを作成
            Font dbDefaultFont = null;
            // Builds the default label font by OR-ing the default record's flags, e.g. FontBold
            // and FontUnderline both true give Bold | Underline.
            FontStyle dbStyle = FontStyle.Regular;
            if (dbDefault.FontBold)
            {
                dbStyle |= FontStyle.Bold;
            }
            if (dbDefault.FontItalic)
            {
                dbStyle |= FontStyle.Italic;
            }
            if (dbDefault.FontStrikeout)
            {
                dbStyle |= FontStyle.Strikeout;
            }
            if (dbDefault.FontUnderline)
            {
                dbStyle |= FontStyle.Underline;
            }
            // Unit, character set and vertical flag are copied from
            // DNVAL.OBJECT_DEFAULT_LABEL_FONT. System.Drawing's Font.Equals compares these too, so
            // the test below turns on family, size and style.
            dbDefaultFont = new Font(dbDefault.FontName, dbDefault.FontSize, dbStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // 対象オブジェクトタイプ名
            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, componentBlockInterface.ObjectTypeName);

            // I/Fアサイン名称
            WriteAttrVal(ATTR_INTERFACE_NAME, componentBlockInterface.InterfaceName);

            // オブジェクトの位置
            WriteAttrVal(ATTR_POS, componentBlockInterface.Icon.Location);
            // オブジェクトのサイズ
            WriteAttrVal(ATTR_SIZE, componentBlockInterface.Icon.Size);

            // オブジェクトラベル
            if (componentBlockInterface.ObjectLabel != "")
            {
                // An empty label is not written, and reading falls back to string.Empty, so both
                // cases read back the same.
                WriteAttrVal(ATTR_LABEL, componentBlockInterface.ObjectLabel);
            }
            // オブジェクトラベルのフォント
            if (componentBlockInterface.TopLabel.PointFont.Equals(dbDefaultFont) == false)
            {
                // The font is written as a culture-invariant FontConverter string so that
                // ConvertFromInvariantString parses it the same way on any locale.
                WriteAttrVal(ATTR_FONT, fontConverter.ConvertToInvariantString(componentBlockInterface.TopLabel.PointFont));
            }
            // オブジェクトラベルのフォント色
            if (componentBlockInterface.TopLabel.TextColor != dbDefault.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, componentBlockInterface.TopLabel.TextColor);
            }
            // アイコンの背景色
            if (icon.BrushColor != dbDefault.BackColor)
            {
                // Background colour is written only when it differs from the default record's
                // BackColor.
                WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
            }
            // アイコンの前面色
            if (icon.BrushForeColor != dbDefault.ForeColor)
            {
                // Foreground colour is written only when it differs from ForeColor.
                WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
            }
            // アイコンの縁色
            if (icon.PenColor != dbDefault.BorderColor)
            {
                // Border colour is written only when it differs from BorderColor.
                WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
            }
            // アイコンのブラシスタイル
            if (icon.BrushStyle.ToString() != dbDefault.BrushStyle)
            {
                // The default is held as an enum name, so the comparison uses ToString(). The
                // value itself is written as an integer, which ConsumeAttributes reads with
                // Int32Attr and casts back to GoBrushStyle.
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            }
            // 入力配線角変曲長さ
            if (componentBlockInterface.FromEndSegmentLengthStep != dbDefault.InputWiringStep)
            {
                // Input-side step is a float, read back with SingleAttr. It is written only when
                // it differs from InputWiringStep.
                WriteAttrVal(ATTR_FROM_SEGMENT, componentBlockInterface.FromEndSegmentLengthStep);
            }
            // 出力配線角変曲長さ
            if (componentBlockInterface.ToEndSegmentLengthStep != dbDefault.OutputWiringStep)
            {
                // Output-side step is written only when it differs from OutputWiringStep.
                WriteAttrVal(ATTR_TO_SEGMENT, componentBlockInterface.ToEndSegmentLengthStep);
            }
        }

        /// <summary>
        /// 属性の読み込みを行います。
        /// </summary>
        /// <param name="obj">生成元のオブジェクトです</param>
        public override void ConsumeAttributes(object obj)
        {
            // 親クラスの呼び出し
            base.ConsumeAttributes(obj);
            // Any other object type gets only the base class reading.
            ComponentBlockInterface componentBlockInterface = obj as ComponentBlockInterface;
            if (componentBlockInterface == null)
            {
                return;
            }
            // レイヤ順序
            string layer = "";
            // Maps the stored layer name to the internal one: "Audio" gives "audio" and "Control"
            // gives "control". Any other value, or no attribute, gives an empty string.
            string dispLayer = StringAttr(ATTR_LAYER, "");
            if (dispLayer == "Audio")
            {
                layer = "audio";
            }
            else if (dispLayer == "Control")
            {
                layer = "control";
            }

            // 共有ID 置換時はGUIDを再生成する
            string id;
            // In replace mode a fresh GUID is used instead of the stored ID. Unlike
            // ComponentBlockTransformar, no new-to-old mapping is recorded here.
            if (IsReplace)
            {
                id = GuidCreator.NewGuid();
            }
            else
            {
                // A missing ID attribute yields an empty string.
                id = StringAttr(ATTR_UNIQ_ID, "");
            }
            // 対象オブジェクトタイプ名
            string objectTypeName = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            // I/Fアサイン名称の読み込み
            string interFaceName = StringAttr(ATTR_INTERFACE_NAME, string.Empty);
            // オブジェクトラベル
            string objLabel = StringAttr(ATTR_LABEL, string.Empty);

            // 初期化処理
            componentBlockInterface.Initialize(id, layer, objectTypeName, interFaceName, objLabel);

            // アイコンを取得
            DesignerRectangle icon = componentBlockInterface.Icon as DesignerRectangle;
            // フォントコンバーター
            FontConverter fontConverter = new FontConverter();
            // Initialize has already run. With a non-DesignerRectangle icon, though, position,
            // size, font and colours are left as Initialize set them.
            if (icon == null || fontConverter == null)
            {
                return;
            }

            // The fallback is the current label font in invariant form, so a missing font
            // attribute round-trips to the font Initialize produced.
            string objFontString = StringAttr(ATTR_FONT, fontConverter.ConvertToInvariantString(componentBlockInterface.TopLabel.PointFont));
            Font objPtFont = fontConverter.ConvertFromInvariantString(objFontString) as Font;
            Font objPxFont;
            // The point-size font is converted to a pixel-unit font. PointFont keeps the stored
            // form that GenerateAttributes compares, and Font gets the converted one.
            FontConvertion.ConvertUnitPt2Pix(objPtFont, out objPxFont);

            // オブジェクトの位置
            PointF pos = PointFAttr(ATTR_POS, new PointF());
            // オブジェクトの位置
            componentBlockInterface.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            // オブジェクトのサイズ
            componentBlockInterface.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());

            // オブジェクトラベルのフォント色
            componentBlockInterface.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, componentBlockInterface.TopLabel.TextColor);
            // オブジェクトラベルのフォント
            componentBlockInterface.TopLabel.PointFont = objPtFont;
            // Both fonts are assigned together so the label's stored and displayed fonts stay in
            // step.
            componentBlockInterface.TopLabel.Font = objPxFont;

            // アイコンの背景色
            icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
            // アイコンの前面色
            icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
            // アイコンの縁色
            icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
            // アイコンのブラシスタイル
            icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            // 入力配線角変曲長さ
            componentBlockInterface.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, componentBlockInterface.FromEndSegmentLengthStep);
            // 出力配線角変曲長さ
            componentBlockInterface.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, componentBlockInterface.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// 子要素を読み込みます。
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        /// <param name="child">子オブジェクト</param>
        public override void ConsumeChild(object parent, object child)
        {
            // 親の呼出
            base.ConsumeChild(parent, child);
            // Only children of a ComponentBlockInterface are handled beyond the base call.
            ComponentBlockInterface parentObj = parent as ComponentBlockInterface;
            if (parentObj == null)
            {
                return;
            }
            // 部品情報を取得
            DBComponentBlockInterface dbCompBlock = parentObj.DatabaseInfo as DBComponentBlockInterface;
            if (dbCompBlock == null)
            {
                return;
            }
            // The lookup uses the ObjectTypeName set during ConsumeAttributes, so attributes must
            // be consumed before children. If the lookup fails, every child, ports and others
            // alike, is dropped.
            ObjectTypeInfo objectTypeInfo = dbCompBlock.GetObjectTypeInfo(parentObj.ObjectTypeName);
            if (objectTypeInfo == null)
            {
                return;
            }
            // 子要素がポートの場合
            if (child is Port)
            {
                Port port = child as Port;
                // 入力ポート
                if (port.Direction == DesignerPortDirection.Left)
                {
                    // port.No is a zero-based index into the database list. For example, with two
                    // left ports defined, numbers 0 and 1 are attached and number 2 is skipped.
                    if (port.No < objectTypeInfo.LeftPorts.Count)
                    {
                        PortInfo dbPort = objectTypeInfo.LeftPorts[port.No];

                        if (dbPort != null)
                        {
                            // The database port info is applied to the port before it is inserted
                            // at its numbered position.
                            parentObj.SetPort(port, dbPort, false);
                            // Inserting at port.No keeps the loaded order matching the database
                            // order.
                            parentObj.InsertLeftPort(port.No, port);
                        }
                    }
                }
                // 出力ポート
                else if (port.Direction == DesignerPortDirection.Right)
                {
                    // Same rule for the output side, using RightPorts.
                    if (port.No < objectTypeInfo.RightPorts.Count)
                    {
                        // A null entry in the database list leaves this port unattached.
                        PortInfo dbPort = objectTypeInfo.RightPorts[port.No];
                        if (dbPort != null)
                        {
                            parentObj.SetPort(port, dbPort, false);
                            // Ports whose direction is neither Left nor Right fall through both
                            // branches and are not attached.
                            parentObj.InsertRightPort(port.No, port);
                        }
                    }
                }
            }
            // 子要素がポート以外
            else
            {
                // Non-port children are added to the node immediately, whereas
                // ComponentBlockTransformar buffers them until the object is finished.
                parentObj.Add(child as GoObject);
            }
        }

        /// <summary>
        /// XML element and attribute names. Renaming any of them stops existing files from reading
        /// back their values.
        /// </summary>
        private static string ELM_KEY = "ComponentBlockInterface";
        /// <summary>
        /// The same attribute names are used by ComponentBlockTransformar for the values the two
        /// share.
        /// </summary>
        private static string ATTR_OBJECT_TYPE_NAME = "type_name";
        private static string ATTR_INTERFACE_NAME = "interface_name";
        private static string ATTR_LABEL = "label";
        private static string ATTR_FONT = "font";
        private static string ATTR_FONT_COLOR = "font_color";
        private static string ATTR_BG_COLOR = "bg_color";
        private static string ATTR_FG_COLOR = "fg_color";
        private static string ATTR_BD_COLOR = "bd_color";
        private static string ATTR_BRUSH_STYLE = "brush_style";
        private static string ATTR_POS = "pos";
        private static string ATTR_SIZE = "size";
        private static string ATTR_FROM_SEGMENT = "from_segment";
        private static string ATTR_TO_SEGMENT = "to_segment";
    }
}
