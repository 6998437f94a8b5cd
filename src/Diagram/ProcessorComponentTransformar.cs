/*
 * Writes a ProcessorComponentNode to and reads it from a "Component" XML element.
 * GenerateAttributes always writes the database key, type name, address, id, position and size,
 * but writes style attributes only when they differ from the record's defaults. ConsumeAttributes
 * reads them back in a fixed order: identity values, an optional address remap from the reader's
 * replace list, node initialization, then style values whose fallbacks are the node's freshly
 * initialized values. ConsumeChild puts port children into the node's left or right list ordered
 * by port number and adds other children directly.
 */
using Designer.Database;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Designer.Diagram
{
    class ProcessorComponentTransformar : DesignerTransformer
    {
        /// <summary>
        /// Element and attribute names form the saved file format; changing one stops existing
        /// files from loading that value.
        /// </summary>
        private static string ELM_KEY = "Component";
        private static string ATTR_DB_KEY = "db_key";
        private static string ATTR_CPT_TYPE_NAME = "cpt_type_name";
        private static string ATTR_CPT_ADDRESS = "cpt_addr";
        private static string ATTR_CPT_ID = "cpt_id";
        private static string ATTR_CARD_NAME = "card_name";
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

        /// <summary>
        /// Ports are written as child elements and come back through ConsumeChild when the element
        /// is read.
        /// </summary>
        public ProcessorComponentTransformar() : base()
        {
            TransformerType = typeof(ProcessorComponentNode);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// Attributes equal to the record's defaults are left out, so on load the value set by
        /// initialization stays in place.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            ProcessorComponentNode cpt = obj as ProcessorComponentNode;
            if (cpt == null) return;

            DesignerRectangle iconRect = cpt.Icon as DesignerRectangle;
            FontConverter fcv = new FontConverter();
            if (iconRect == null || fcv == null) return;

            DBProcessorComponent cptInfo = cpt.DatabaseInfo as DBProcessorComponent;
            if (cptInfo == null) return;

            // Defaults come from the record's Default object; without one nothing beyond the base
            // attributes is written.
            DBProcessorComponent cptDefaultInfo = cptInfo.Default as DBProcessorComponent;
            if (cptDefaultInfo == null) return;

            // フォントのデフォルト値を準備
            Font fontDefault = null;
            FontStyle fontStyleDefault = FontStyle.Regular;
            if (cptDefaultInfo.FontBold) fontStyleDefault |= FontStyle.Bold;
            if (cptDefaultInfo.FontItalic) fontStyleDefault |= FontStyle.Italic;
            if (cptDefaultInfo.FontStrikeout) fontStyleDefault |= FontStyle.Strikeout;
            if (cptDefaultInfo.FontUnderline) fontStyleDefault |= FontStyle.Underline;
            // The default font is built the same way as the node's own label font, so the
            // comparison below matches a label that was never changed.
            fontDefault = new Font(cptDefaultInfo.FontName,
                                   cptDefaultInfo.FontSize,
                                   fontStyleDefault,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // DB KEY
            WriteAttrVal(ATTR_DB_KEY, cpt.DatabaseInfo.DatabaseKey);

            // コンポーネント タイプ名
            WriteAttrVal(ATTR_CPT_TYPE_NAME, cpt.ComponentTypeName);

            // コンポーネント アドレス
            WriteAttrVal(ATTR_CPT_ADDRESS, cpt.ComponentAddress);

            // コンポーネント ID
            WriteAttrVal(ATTR_CPT_ID, cpt.ComponentID);

            // 位置
            WriteAttrVal(ATTR_POS, cpt.Icon.Location);

            // サイズ
            WriteAttrVal(ATTR_SIZE, cpt.Icon.Size);

            // 表示名
            if (cpt.ComponentLabel != "")
            {
                // The label is written only when not empty; on load a missing label reads as an
                // empty string.
                WriteAttrVal(ATTR_LABEL, cpt.ComponentLabel);
            }

            // フォント名
            if (!cpt.TopLabel.PointFont.Equals(fontDefault))
            {
                // The font is written as an invariant string so reading it back does not depend on
                // the current culture.
                WriteAttrVal(ATTR_FONT, fcv.ConvertToInvariantString(cpt.TopLabel.PointFont));
            }

            // フォント色
            if (cpt.TopLabel.TextColor != cptDefaultInfo.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, cpt.TopLabel.TextColor);
            }

            // アイコン色 背景
            if (iconRect.BrushColor != cptDefaultInfo.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, iconRect.BrushColor);
            }

            // アイコン色 前景
            if (iconRect.BrushForeColor != cptDefaultInfo.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, iconRect.BrushForeColor);
            }

            // アイコン色 枠
            if (iconRect.PenColor != cptDefaultInfo.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, iconRect.PenColor);
            }

            // アイコン塗りスタイル
            if (iconRect.BrushStyle.ToString() != cptDefaultInfo.BrushStyle)
            {
                // The brush style is compared by name but saved as its integer value, which
                // ConsumeAttributes casts back.
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)iconRect.BrushStyle);
            }

            // 入力側配線ステップ
            if (cpt.FromEndSegmentLengthStep != cptDefaultInfo.InputWiringStep)
            {
                // Written only when it differs, so on load the value set by initialization is kept
                // otherwise.
                WriteAttrVal(ATTR_FROM_SEGMENT, cpt.FromEndSegmentLengthStep);
            }

            // 出力側配線ステップ
            if (cpt.ToEndSegmentLengthStep != cptDefaultInfo.OutputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, cpt.ToEndSegmentLengthStep);
            }

            // カード名
            if (cptInfo.Name == "SLOT IN"
             || cptInfo.Name == "SLOT OUT")
            {
                // The card name is written only for records named "SLOT IN" or "SLOT OUT".
                WriteAttrVal(ATTR_CARD_NAME, cpt.CardName);
            }
        }

        /// <summary>
        /// Style values are applied after InitializeComponent because their fallbacks are the
        /// values initialization produced; for example, a missing bg_color keeps the initialized
        /// background colour.
        /// </summary>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            ProcessorComponentNode cpt = obj as ProcessorComponentNode;
            if (cpt == null) return;
            // The reader is treated as a DesignerDocumentXmlReader; if its document is not a
            // DeviceDocument, the node is left uninitialized.
            DeviceDocument doc = (Reader as DesignerDocumentXmlReader).Document as DeviceDocument;
            if (doc == null) return;

            string defUniqId = this.StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");

            string defCptAddr = this.StringAttr(ATTR_CPT_ADDRESS, string.Empty);
            string defCptId = this.StringAttr(ATTR_CPT_ID, string.Empty);

            // In replace mode the saved address is looked up in the replace list; with no match
            // the node stays uninitialized. Otherwise it gets the new address and id and a new
            // unique id, and the new-to-old id pair is recorded on the reader.
            if (IsReplace == true)
            {
                string newCptAddr = string.Empty;
                string newCptId = string.Empty;
                if (GetReplaceInfo(defCptAddr, ref newCptAddr, ref newCptId) == false)
                {
                    return;
                }

                string newUniqId = Common.GuidCreator.NewGuid();
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newUniqId, defUniqId);

                defCptAddr = newCptAddr;
                defCptId = newCptId;
                defUniqId = newUniqId;
            }

            // 自分が属しているレイヤ
            string dispMode = "";
            // The layer name decides the display mode; a layer other than audio or control leaves
            // it empty.
            string defLayerName = this.StringAttr(DesignerTransformer.ATTR_LAYER, "");
            if (defLayerName == DesignerLayerManager.LAYER_AUDIO.Name)
            {
                dispMode = Common.DispMode.AUDIO;
            }
            else  if (defLayerName == DesignerLayerManager.LAYER_CONTROL.Name)
            {
                dispMode = Common.DispMode.CONTROL;
            }

            // DB KEY
            string dbKey = this.StringAttr(ATTR_DB_KEY, string.Empty);

            // コンポーネント タイプ名
            string cptTypeName = this.StringAttr(ATTR_CPT_TYPE_NAME, string.Empty);

            // スロット名
            string cardName = this.StringAttr(ATTR_CARD_NAME, string.Empty);

            // 表示名
            string defLabel = this.StringAttr(ATTR_LABEL, string.Empty);

            this.InitializeComponent(cpt, defUniqId, dispMode, doc.ModelName, dbKey, cptTypeName, defLabel, defCptAddr, defCptId, cardName);

            DesignerRectangle iconRect = cpt.Icon as DesignerRectangle;
            FontConverter fcv = new FontConverter();
            if (iconRect == null || fcv == null) return;

            // フォント名
            string strFont = this.StringAttr(ATTR_FONT, fcv.ConvertToInvariantString(cpt.TopLabel.PointFont));
            Font fontPt = fcv.ConvertFromInvariantString(strFont) as Font;
            Font fontPix;
            Common.FontConvertion.ConvertUnitPt2Pix(fontPt, out fontPix);

            // 座標
            PointF cptLocation = this.PointFAttr(ATTR_POS, new PointF());
            // The saved position is shifted by the reader's offset; a saved (100,50) with offset
            // (20,10) becomes (80,40).
            cpt.Icon.Location = new PointF(cptLocation.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                                           cptLocation.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
    
            // サイズ
            cpt.Icon.Size = this.SizeFAttr(ATTR_SIZE, new SizeF());

            // フォント色
            cpt.TopLabel.TextColor = this.ColorAttr(ATTR_FONT_COLOR, cpt.TopLabel.TextColor);

            cpt.TopLabel.PointFont = fontPt;

            // フォント
            cpt.TopLabel.Font = fontPix;

            // アイコン色 背景
            iconRect.BrushColor = this.ColorAttr(ATTR_BG_COLOR, iconRect.BrushColor);

            // アイコン色 前景
            iconRect.BrushForeColor = this.ColorAttr(ATTR_FG_COLOR, iconRect.BrushForeColor);

            // アイコン色 枠
            iconRect.PenColor = this.ColorAttr(ATTR_BD_COLOR, iconRect.PenColor);

            // アイコン塗りスタイル
            iconRect.BrushStyle = (Northwoods.Go.GoBrushStyle)this.Int32Attr(ATTR_BRUSH_STYLE, (int)iconRect.BrushStyle);

            // 入力側配線ステップ
            cpt.FromEndSegmentLengthStep = this.SingleAttr(ATTR_FROM_SEGMENT, cpt.FromEndSegmentLengthStep);

            // 出力側配線ステップ
            cpt.ToEndSegmentLengthStep = this.SingleAttr(ATTR_TO_SEGMENT, cpt.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// Passes everything on to the node's Initialize; returns false only when cpt is null.
        /// </summary>
        protected virtual bool InitializeComponent(ProcessorComponentNode cpt,
                                                   string uid,
                                                   string dispMode,
                                                   string mdoel,
                                                   string dbKey,
                                                   string cptTypeName,
                                                   string label,
                                                   string cptAddr,
                                                   string cptID,
                                                   string cardName = "")
        {
            if (cpt == null) return false;

            cpt.Initialize(uid,
                           dispMode,
                           mdoel,
                           dbKey,
                           cptTypeName,
                           label,
                           cptAddr,
                           cptID,
	                       cardName);
            return true;
        }

        /// <summary>
        /// Only audio and control display modes are handled; for any other mode the child is
        /// ignored. The insert position counts displayed ports with a lower No: with Nos 0, 2, 5
        /// shown, an incoming No 3 goes at index 2. Port data is picked by indexing static then
        /// dynamic ports with No; with 4 static and 2 dynamic, No 5 is the second dynamic one and
        /// is marked Dynamic. A No past the list's end is not inserted.
        /// </summary>
        public override void ConsumeChild(object parent, object child)
        {
            ProcessorComponentNode cptRect = parent as ProcessorComponentNode;
            if (cptRect == null) return;
            DBProcessorComponent cptDBInfo = cptRect.DatabaseInfo as DBProcessorComponent;
            if (cptDBInfo == null) return;
            ComponentTypeInfo cptTypeInfo = cptDBInfo.GetComponentTypeInfo(cptRect.ComponentTypeName);
            if (cptTypeInfo == null) return;
            string dispMode = "";
            if (cptRect.ObjectDispMode == "audio")
            {
                dispMode = DNVAL.PORT_TYPE_AUDIO;
            }
            else if (cptRect.ObjectDispMode == "control")
            {
                dispMode = DNVAL.PORT_TYPE_CONTROL;
            }
            else
            {
                return;
            }

            if (child is Port)
            {
                Port portRect = child as Port;
                if (portRect.Direction == DesignerPortDirection.Left)
                {
                    // 実データのポートにポート No をより配線グループを作成
                    int indexDspport = 0;
                    for (int dspIdx=0; dspIdx<cptRect.LeftPortsCount; dspIdx++)
                    {
                        Port dspPort = cptRect.GetLeftPort(dspIdx) as Port;
                        if (dspPort == null) continue;
                        // Relies on the displayed ports being in ascending No order, stopping at
                        // the first one not below the incoming port.
                        if (dspPort.No >= portRect.No)
                        {
                            break;
                        }
                        indexDspport++;
                    }

                    List<PortInfo> leftListPort = new List<PortInfo>();
                    List<PortInfo> leftSrcPort = cptTypeInfo.GetLeftPorts(dispMode);
                    List<PortInfo> leftDynamicSrcPort = cptTypeInfo.GetDynamicLeftPorts(dispMode);
                    leftListPort.AddRange(leftSrcPort);
                    leftListPort.AddRange(leftDynamicSrcPort);
                    if (portRect.No < leftListPort.Count)
                    {
                        PortInfo pi = leftListPort[portRect.No];
                        if (pi != null)
                        {
                            cptRect.SetPort(portRect, pi, false, true);
                            if (leftDynamicSrcPort.Contains(pi) == true)
                            {
                                portRect.Dynamic = true;
                            }
                            cptRect.InsertLeftPort(indexDspport, portRect);
                        }
                    }
                }
                else
                {
                    // 実データのポートにポート No をより配線グループを作成
                    int indexDspport = 0;
                    // Same placement for the right side, using the right port lists.
                    for (int dspIdx = 0; dspIdx < cptRect.RightPortsCount; dspIdx++)
                    {
                        Port dspPort = cptRect.GetRightPort(dspIdx) as Port;
                        if (dspPort == null) continue;
                        if (dspPort.No >= portRect.No)
                        {
                            break;
                        }
                        indexDspport++;
                    }

                    List<PortInfo> rightListPort = new List<PortInfo>();
                    List<PortInfo> rightSrcPort = cptTypeInfo.GetRightPorts(dispMode);
                    List<PortInfo> rightDynamicSrcPort = cptTypeInfo.GetDynamicRightPorts(dispMode);
                    rightListPort.AddRange(rightSrcPort);
                    rightListPort.AddRange(rightDynamicSrcPort);
                    if (portRect.No < rightListPort.Count)
                    {
                        PortInfo pi = rightListPort[portRect.No];
                        if (pi != null)
                        {
                            cptRect.SetPort(portRect, pi, false, true);
                            if (rightDynamicSrcPort.Contains(pi) == true)
                            {
                                portRect.Dynamic = true;
                            }
                            cptRect.InsertRightPort(indexDspport, portRect);
                        }
                    }
                }
            }
            else
            {
                // A child that is not a Port is added to the node as a plain diagram object.
                cptRect.Add(child as Northwoods.Go.GoObject);
            }
            return;
        }

        /// <summary>
        /// Entries whose object_type is not "component" are skipped, but an entry without
        /// object_type, or a component entry missing one of the three keys, ends the search with
        /// false. The first entry whose cpt_address matches supplies the new address and id and is
        /// removed, so each replacement is used once; the loop returns right after the removal.
        /// </summary>
        protected virtual bool GetReplaceInfo(string oldCptAddr,ref string newCptAddr, ref string newCptID)
        {
            DesignerDocumentXmlReader reader = Reader as DesignerDocumentXmlReader;
            if (reader == null) return false;
            if (reader.ReplaceInfoList == null) return false;

            foreach (Dictionary<string, object> info in reader.ReplaceInfoList)
            {
                if (info.ContainsKey("object_type") == false)
                {
                    return false;
                }

                if (info["object_type"].ToString() != "component")
                {
                    continue;
                }

                if (info.ContainsKey("cpt_address") == false ||
                    info.ContainsKey("cpt_new_address") == false ||
                    info.ContainsKey("cpt_new_id") == false)
                {
                    return false;
                }

                if (info["cpt_address"].ToString() != oldCptAddr)
                {
                    continue;
                }

                newCptAddr = info["cpt_new_address"].ToString();
                newCptID = info["cpt_new_id"].ToString();

                reader.ReplaceInfoList.Remove(info);

                return true;
            }
            return false;
        }
    }
}
