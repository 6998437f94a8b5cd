/*
 * Writes a collapsible component block, with the nodes and links it contains, to XML and reads it
 * back. GenerateDefinitions and GenerateBody both handle the block's own ports first, then member
 * nodes, and then labeled links last so that a link's end nodes have already been processed.
 * Attributes are written like those of the interface transformer, plus collapsed and expanded
 * sizes and the expanded, protected and lock-mode states. When reading, ConsumeAttributes
 * initializes the block, subtracts the reader's OffsetPoint from the position, and sets the icon
 * size to the expanded or collapsed size according to the expanded flag. ConsumeChild attaches
 * ports at once but buffers other children in m_loadChildObjs, and ConsumeObjectFinish adds them,
 * restores the collapse button and applies the expand state.
 */
using Designer.Database;
using Northwoods.Go;
using System.Drawing;
using Designer.Common;

namespace Designer.Diagram
{
    /// <summary>
    /// テンプレート・ファイル用のシリアライザです。シリアライズを行います。
    /// </summary>
    internal class ComponentBlockTransformar : DesignerTransformer
    {
        /// <summary>
        /// 処理ノードシリアライザのコンストラクタです。
        /// </summary>
        public ComponentBlockTransformar()
        {
            // トランスフォーマを初期化する
            TransformerType = typeof(ComponentBlock);
            
            // XML内エレメント名の設定
            ElementName = ELM_KEY;

            // 共有ノードをUIDで監視するように設定
            IdAttributeUsedForSharedObjects = true;

            // GenerateDefinitions と GenerateBody ＆ ConsumeBody の中での
            // Port の扱いを変える 
            GeneratesPortsAsChildElements = false;

            // タグ内生成(要素をタグ間に挟む)を可能に
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// 定義の生成を行います。
        /// </summary>
        /// <param name="obj">生成元のオブジェクトです</param>
        public override void GenerateDefinitions(object obj)
        {
            // 親の処理呼び出し
            base.GenerateDefinitions(obj);
            // Any other object type gets only the base definitions.
            ComponentBlock componentBlock = obj as ComponentBlock;
            if (componentBlock == null)
            {
                return;
            }

            // ポートの取得
            foreach (Northwoods.Go.GoPort port in componentBlock.Ports)
            {
                // ポートの属性を確認
                if (port.Node.GetType() != TransformerType)
                {
                    // ポートの属性がComponentBlockではない
                    continue;
                }
                // Only ports whose node's exact runtime type is ComponentBlock are defined. A port
                // owned by a subclass or another node type is skipped.
                Writer.DefineObject(port);
            }

            // Label付きリンク
            GoCollection objLinkCollection = new GoCollection();

            // 所属オブジェクトの取得
            foreach (Northwoods.Go.GoObject obje in componentBlock)
            {
                // Members that are neither GoNode nor GoLabeledLink are not defined here.
                if (obje is Northwoods.Go.GoNode)
                {
                    Northwoods.Go.GoNode node = obje as Northwoods.Go.GoNode;
                    // Nodeの処理呼出
                    Writer.DefineObject(node);
                }
                else if (obje is GoLabeledLink)
                {
                    // Label付きリンクの場合
                    // GenerateDefinitionsで呼出すとNodeをまだ未登録の可能性があるので
                    // 当処理ではなく、すべてのNodeを登録した後に呼出す
                    objLinkCollection.Add(obje);
                }
            }
            // Label付きリンク分の呼出し
            foreach (GoLabeledLink link in objLinkCollection)
            {
                // Linkを呼出す
                Writer.DefineObject(link);
            }
        }

        /// <summary>
        /// タグ間の生成を行います。
        /// </summary>
        /// <param name="obj">生成元のオブジェクトです</param>
        public override void GenerateBody(object obj)
        {
            // 親の処理呼出
            base.GenerateBody(obj);
            // Mirrors GenerateDefinitions with GenerateObject, in the same order: ports, then
            // nodes, then links.
            ComponentBlock componentBlock = obj as ComponentBlock;
            if (componentBlock == null)
            {
                return;
            }

            // ポートの取得
            foreach (Northwoods.Go.GoPort port in componentBlock.Ports)
            {
                // ポートの属性を確認
                if (port.Node.GetType() != TransformerType)
                {
                    // ポートの属性がComponentBlockではない
                    continue;
                }
                // The same exact-type filter as in GenerateDefinitions applies, so only the
                // block's own ports are written.
                Writer.GenerateObject(port);
            }

            // Label付きリンク
            GoCollection objLinkCollection = new GoCollection();

            // 所属オブジェクトの取得
            foreach (Northwoods.Go.GoObject obje in componentBlock)
            {
                // Nodes are written in the order the block enumerates them, so the reader meets
                // every node before any link.
                if (obje is Northwoods.Go.GoNode)
                {
                    Northwoods.Go.GoNode node = obje as Northwoods.Go.GoNode;
                    // Nodeの処理呼出
                    Writer.GenerateObject(node);
                }
                else if(obje is GoLabeledLink)
                {
                    // Label付きリンクの場合
                    // GenerateBodyで呼出すとNodeをまだ未登録の可能性があるので
                    // 当処理ではなく、すべてのNodeを登録した後に呼出す
                    objLinkCollection.Add(obje);
                }
            }
            // Label付きリンク分の呼出し
            foreach(GoLabeledLink link in objLinkCollection)
            {
                // Linkを呼出す
                Writer.GenerateObject(link);
            }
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
            ComponentBlock componentBlock = obj as ComponentBlock;
            if(componentBlock == null)
            {
                return;
            }

            // アイコンを取得
            DesignerRectangle icon = componentBlock.Icon as DesignerRectangle;
            // フォントコンバーター
            FontConverter fontConverter = new FontConverter();
            // With a non-DesignerRectangle icon, none of this class's attributes are written.
            if (icon == null || fontConverter == null)
            {
                return;
            }
            // 部品情報を取得
            DBComponentBlock dbCompBlock = componentBlock.DatabaseInfo as DBComponentBlock;
            // Without a DBComponentBlock and its default record, nothing of this class is written,
            // including position and both sizes.
            if(dbCompBlock == null)
            {
                return;
            }
            // 標準値を取得
            DBComponentBlock dbDefault = dbCompBlock.Default as DBComponentBlock;
            if (dbDefault == null)
            {
                return;
            }

            // 標準値のフォントを作成
            Font dbDefaultFont = null;
            // Default label font flags are combined by OR, e.g. FontItalic alone gives Italic.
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
            // Unit, character set and vertical flag come from DNVAL.OBJECT_DEFAULT_LABEL_FONT, so
            // Font.Equals below turns on family, size and style.
            dbDefaultFont = new Font(dbDefault.FontName, dbDefault.FontSize, dbStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            
            // 対象オブジェクトタイプ名
            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, componentBlock.ObjectTypeName);

            // オブジェクトの位置
            WriteAttrVal(ATTR_POS, componentBlock.Icon.Location);
            // 収拾時サイズ
            WriteAttrVal(ATTR_CLOSE_SIZE, componentBlock.CollapseSize);
            // 展開時サイズ
            WriteAttrVal(ATTR_OPEN_SIZE, componentBlock.ExpandSize);

            // オブジェクトラベル
            if (componentBlock.ObjectLabel != "")
            {
                // An empty label is omitted, and reading falls back to string.Empty.
                WriteAttrVal(ATTR_LABEL, componentBlock.ObjectLabel);
            }
            // オブジェクトラベルのフォント
            if(componentBlock.TopLabel.PointFont.Equals(dbDefaultFont) == false)
            {
                // The font is stored as a culture-invariant string and parsed back with
                // ConvertFromInvariantString.
                WriteAttrVal(ATTR_FONT, fontConverter.ConvertToInvariantString(componentBlock.TopLabel.PointFont));
            }
            // オブジェクトラベルのフォント色
            if (componentBlock.TopLabel.TextColor != dbDefault.FontColor)
            {
                // Text colour is written only when it differs from the default FontColor.
                WriteAttrVal(ATTR_FONT_COLOR, componentBlock.TopLabel.TextColor);
            }
            // アイコンの背景色
            if (icon.BrushColor != dbDefault.BackColor)
            {
                // Background colour is written only when it differs from BackColor.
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
                // The comparison is against the default's enum name. The value is written as an
                // integer and cast back to GoBrushStyle on reading.
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            }
            // 入力配線角変曲長さ
            if(componentBlock.FromEndSegmentLengthStep != dbDefault.InputWiringStep)
            {
                // Input wiring step is written only when it differs from InputWiringStep.
                WriteAttrVal(ATTR_FROM_SEGMENT, componentBlock.FromEndSegmentLengthStep);
            }
            // 出力配線角変曲長さ
            if (componentBlock.ToEndSegmentLengthStep != dbDefault.OutputWiringStep)
            {
                // Output wiring step is written only when it differs from OutputWiringStep.
                WriteAttrVal(ATTR_TO_SEGMENT, componentBlock.ToEndSegmentLengthStep);
            }
            // 展開状態
            if(componentBlock.IsExpanded)
            {
                // Written only when true. Reading defaults to false, so a collapsed block carries
                // no attribute.
                WriteAttrVal(ATTR_EXPANDED, componentBlock.IsExpanded);
            }
            // 操作禁止状態
            if(componentBlock.Protect)
            {
                // Written only when true. Reading defaults to false.
                WriteAttrVal(ATTR_PROTECT, componentBlock.Protect);
            }
            // 操作阻害モード
            if(componentBlock.LockMode != ComponentBlock.LockModeType.Off)
            {
                // Stored as an integer only when not Off. Reading defaults to Off.
                WriteAttrVal(ATTR_LOCK_MODE, (int)componentBlock.LockMode);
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
            ComponentBlock componentBlock = obj as ComponentBlock;
            if(componentBlock == null)
            {
                return;
            }

            // 共有ID
            string id = StringAttr(ATTR_UNIQ_ID, "");
            // 共有ID 置換時はGUIDを再生成する
            if (IsReplace)
            {
                // In replace mode a fresh GUID replaces the stored ID. The reader's ReplaceUniqIDs
                // maps the new ID (the key) to the stored one (the value).
                string generateId = GuidCreator.NewGuid();
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(generateId, id);
                id = generateId;
            }
            // レイヤ順序
            string layer = "";
            // "Audio" maps to "audio" and "Control" to "control". Anything else, or no attribute,
            // gives an empty layer.
            string dispLayer = StringAttr(ATTR_LAYER, "");
            if (dispLayer == "Audio")
            {
                layer = "audio";
            }
            else if (dispLayer == "Control")
            {
                layer = "control";
            }
            // 対象オブジェクトタイプ名
            string objectTypeName = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            // オブジェクトラベル
            string objLabel = StringAttr(ATTR_LABEL, string.Empty);
            // 操作阻害モード
            ComponentBlock.LockModeType lockMode = (ComponentBlock.LockModeType)Int32Attr(ATTR_LOCK_MODE, (int)ComponentBlock.LockModeType.Off);

            // 初期化処理
            componentBlock.Initialize(id, layer, objectTypeName, objLabel, lockMode);

            // アイコンを取得
            DesignerRectangle icon = componentBlock.Icon as DesignerRectangle;
            // フォントコンバーター
            FontConverter fontConverter = new FontConverter();
            // With a non-DesignerRectangle icon, position, sizes, font, colours and states stay as
            // Initialize left them.
            if (icon == null || fontConverter == null)
            {
                return;
            }

            // Falls back to the current label font in invariant form, so a missing font attribute
            // keeps the font Initialize produced.
            string objFontString = StringAttr(ATTR_FONT, fontConverter.ConvertToInvariantString(componentBlock.TopLabel.PointFont));
            Font objPtFont = fontConverter.ConvertFromInvariantString(objFontString) as Font;
            Font objPxFont;
            // The point font is converted to a pixel-unit font. Both are assigned to the label
            // below: PointFont for saving and Font for display.
            FontConvertion.ConvertUnitPt2Pix(objPtFont, out objPxFont);
            
            // オブジェクトの位置
            PointF pos = PointFAttr(ATTR_POS, new PointF());
            // 収拾時サイズ
            SizeF closeSize = SizeFAttr(ATTR_CLOSE_SIZE, new SizeF());
            // 展開時サイズ
            SizeF openSize = SizeFAttr(ATTR_OPEN_SIZE, new SizeF());
            // 展開状態
            bool isExpanded = BooleanAttr(ATTR_EXPANDED, false);

            // オブジェクトの位置
            componentBlock.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);

            // オブジェクトのサイズ 展開時は展開サイズを収拾時は収拾サイズを設定する
            componentBlock.Icon.Size = (isExpanded ? openSize : closeSize);
            // 収拾時サイズ
            componentBlock.CollapseSize = closeSize;
            // 展開時サイズ
            componentBlock.ExpandSize = openSize;

            // オブジェクトラベルのフォント色
            componentBlock.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, componentBlock.TopLabel.TextColor);
            // オブジェクトラベルのフォント
            componentBlock.TopLabel.PointFont = objPtFont;
            // Assigned together so the stored and displayed label fonts stay in step.
            componentBlock.TopLabel.Font = objPxFont;

            // アイコンの背景色
            icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
            // アイコンの前面色
            icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
            // アイコンの縁色
            icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
            // アイコンのブラシスタイル
            icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            // 縁色の保持
            componentBlock.OldBorderColor = icon.PenColor;
            // 入力配線角変曲長さ
            componentBlock.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, componentBlock.FromEndSegmentLengthStep);
            // 出力配線角変曲長さ
            componentBlock.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, componentBlock.ToEndSegmentLengthStep);
            // 展開状態
            componentBlock.IsExpanded = isExpanded;
            // 操作禁止状態
            componentBlock.Protect = BooleanAttr(ATTR_PROTECT, false);
        }

        /// <summary>
        /// Holds non-port children read by ConsumeChild until ConsumeObjectFinish adds them to the
        /// block. It is per transformer instance, so it is emptied after each block is finished.
        /// </summary>
        Northwoods.Go.GoCollection m_loadChildObjs = new GoCollection();
        /// <summary>
        /// 子要素を読み込みます。(GenerateBodyで呼出される子要素の読み込み)
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        /// <param name="child">子オブジェクト</param>
        public override void ConsumeChild(object parent, object child)
        {
            // 親の呼出
            base.ConsumeChild(parent, child);
            // Only children of a ComponentBlock are handled beyond the base call.
            ComponentBlock parentObj = parent as ComponentBlock;
            if (parentObj == null)
            {
                return;
            }
            // 部品情報を取得
            DBComponentBlock dbCompBlock = parentObj.DatabaseInfo as DBComponentBlock;
            if (dbCompBlock == null)
            {
                return;
            }
            // Relies on the ObjectTypeName set in ConsumeAttributes. If no type info is found,
            // every child, including non-port children, is dropped.
            ObjectTypeInfo objectTypeInfo = dbCompBlock.GetObjectTypeInfo(parentObj.ObjectTypeName);
            if(objectTypeInfo == null)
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
                    // port.No is a zero-based index. For example, with three left ports defined,
                    // numbers 0 to 2 are attached and higher numbers are skipped.
                    if (port.No < objectTypeInfo.LeftPorts.Count)
                    {
                        PortInfo dbPort = objectTypeInfo.LeftPorts[port.No];

                        if (dbPort != null)
                        {
                            // Database port info is applied first, and then the port is inserted
                            // at its numbered position.
                            parentObj.SetPort(port, dbPort, false);
                            parentObj.InsertLeftPort(port.No, port);
                        }
                    }
                }
                // 出力ポート
                else if (port.Direction == DesignerPortDirection.Right)
                {
                    // Same rule for output ports, using RightPorts.
                    if (port.No < objectTypeInfo.RightPorts.Count)
                    {
                        PortInfo dbPort = objectTypeInfo.RightPorts[port.No];
                        if (dbPort != null)
                        {
                            parentObj.SetPort(port, dbPort, false);
                            // Ports with any other direction are not attached.
                            parentObj.InsertRightPort(port.No, port);
                        }
                    }
                }
            }
            // 子要素がポート以外
            else
            {
                // Non-port children are buffered rather than added now. ConsumeObjectFinish adds
                // them all in one AddInObjects call.
                m_loadChildObjs.Add(child as Northwoods.Go.GoObject);
            }
        }
        /// <summary>
        /// オブジェクトの読み込み完了時の処理を行います。
        /// </summary>
        /// <param name="obj">読み込んだオブジェクトです</param>
        public override void ConsumeObjectFinish(object obj)
        {
            // The base finishing step runs before the block's own finishing.
            base.ConsumeObjectFinish(obj);

            // Any other object type leaves the buffer untouched.
            ComponentBlock componentBlock = obj as ComponentBlock;
            if (componentBlock == null)
            {
                return;
            }
            // 非シリアライズ化されたオブジェクトを追加
            if (0 < m_loadChildObjs.Count)
            {
                // After the buffered children are added, the buffer is cleared for the next block.
                // The collapse button is then inserted at the front, and SetExpand applies the
                // IsExpanded value read in ConsumeAttributes.
                componentBlock.AddInObjects(m_loadChildObjs, null);
                m_loadChildObjs.Clear();
            }
            // 展開ボタンを表示(ポートの設定先に行ってしまって先頭にボタンが無いと表示されないので)
            componentBlock.InsertAfter(null, componentBlock.CollapsibleButton);

            // 展開時状態を元に要素を展開する
            componentBlock.SetExpand(componentBlock.IsExpanded);
        }

        // Xmlのエレメント名
        private static string ELM_KEY = "ComponentBlock";
        /// <summary>
        /// Attribute names written to XML. Renaming any of them stops existing files from reading
        /// back their values.
        /// </summary>
        private static string ATTR_OBJECT_TYPE_NAME = "type_name";
        private static string ATTR_LABEL = "label";
        private static string ATTR_FONT = "font";
        private static string ATTR_FONT_COLOR = "font_color";
        private static string ATTR_BG_COLOR = "bg_color";
        private static string ATTR_FG_COLOR = "fg_color";
        private static string ATTR_BD_COLOR = "bd_color";
        private static string ATTR_BRUSH_STYLE = "brush_style";
        private static string ATTR_POS = "pos";
        /// <summary>
        /// Both sizes are stored separately; on reading, the expanded flag picks which one becomes
        /// the icon size.
        /// </summary>
        private static string ATTR_CLOSE_SIZE = "close_size";
        private static string ATTR_OPEN_SIZE = "open_size";
        private static string ATTR_FROM_SEGMENT = "from_segment";
        private static string ATTR_TO_SEGMENT = "to_segment";
        private static string ATTR_EXPANDED = "expanded";
        /// <summary>
        /// Stored as "protected", with no other names depending on it here.
        /// </summary>
        private static string ATTR_PROTECT = "protected";
        private static string ATTR_LOCK_MODE = "lock_mode";
    }
}
