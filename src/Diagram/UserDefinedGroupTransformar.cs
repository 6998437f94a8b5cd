/*
 * Writes a user-defined group and its contents to the diagram XML document and reads it back. On
 * writing, the group's own attributes (label, icon position and size, colors, brush style, font)
 * are written, and its children are defined and then emitted with nodes before links. On reading,
 * the uid and label may be swapped for replacements listed on the document reader, the icon is
 * placed relative to the reader's offset, and each child element is added back into the group. The
 * reader must be a DesignerDocumentXmlReader for position offsets, replacement lookup and
 * replaced-uid tracking.
 */
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.UI;

namespace Designer.Diagram
{
    class UserDefinedGroupTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "UserDefinedGroup";
        private static string ATTR_GROUP_LABEL = "group_label";
        private static string ATTR_NODE_POS = "node_pos";
        private static string ATTR_NODE_SIZE = "node_size";
        private static string ATTR_NODE_TXT_COLOR = "node_txt_color";
        private static string ATTR_NODE_BG_COLOR = "node_bk_color";
        private static string ATTR_NODE_FG_COLOR = "node_fg_color";
        private static string ATTR_NODE_BD_COLOR = "node_bd_color";
        private static string ATTR_NODE_BRUSH_STYLE = "node_brush_style";
        private static string ATTR_NODE_FONT = "node_font";
        /// <summary>
        /// Brush style used when the brush-style attribute is absent.
        /// </summary>
        private const int DEFAULT_BRUSH_STYLE = 2;

        public UserDefinedGroupTransformar()
            : base()
        {
            this.TransformerType = typeof(UserDefinedGroup);
            this.ElementName = ELM_KEY;
            // Shared objects are referenced by id attribute, and child elements are read by the
            // body, which then passes them to ConsumeChild.
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = false;
            this.BodyConsumesChildElements = true;
        }
        /// <summary>
        /// Defines each direct child of the group up front, so later references to them can be
        /// resolved by id.
        /// </summary>
        public override void GenerateDefinitions(object obj)
        {
            base.GenerateDefinitions(obj);
            UserDefinedGroup udGroup = obj as UserDefinedGroup;
            if (udGroup == null) return;

            GoCollection lstCon = new GoCollection();
            foreach (GoObject childObj in udGroup)
            {
                    base.Writer.DefineObject(childObj);
            }
        }

        public override void GenerateBody(object obj)
        {
            base.GenerateBody(obj);
            UserDefinedGroup udGroup = obj as UserDefinedGroup;
            if (udGroup == null) return;

            GoCollection lstCon = new GoCollection();
            // Nodes are written immediately, while links are collected and written after the loop,
            // so every node element comes before every link element; children of any other type
            // are not written here.
            foreach (GoObject childObj in udGroup)
            {
                if (childObj is GoNode)
                {
                    GoNode childNode = (childObj as GoNode);
                    base.Writer.GenerateObject(childNode);
                }
                else if (childObj is GoLabeledLink)
                {
                    lstCon.Add(childObj);
                }
            }

            foreach (GoLabeledLink childLink in lstCon)
            {
                base.Writer.GenerateObject(childLink);
            }
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);
            UserDefinedGroup udGroup = obj as UserDefinedGroup;
            if (udGroup == null) return;

            DesignerRectangle pnlShape = udGroup.Icon as DesignerRectangle;
            // Without a rectangle icon the group-specific attributes, including the label, are not
            // written at all.
            if (pnlShape == null) return;

            // GoGroupが持つ情報を出力する
            base.WriteAttrVal(ATTR_GROUP_LABEL, udGroup.GroupLabel);

            base.WriteAttrVal(ATTR_NODE_POS, udGroup.Icon.Location);
            base.WriteAttrVal(ATTR_NODE_SIZE, udGroup.Icon.Size);
            base.WriteAttrVal(ATTR_NODE_TXT_COLOR, udGroup.TopLabel.TextColor);
            base.WriteAttrVal(ATTR_NODE_BG_COLOR, pnlShape.BrushColor);
            base.WriteAttrVal(ATTR_NODE_FG_COLOR, pnlShape.BrushForeColor);
            base.WriteAttrVal(ATTR_NODE_BD_COLOR, pnlShape.PenColor);
            base.WriteAttrVal(ATTR_NODE_BRUSH_STYLE, (int)pnlShape.BrushStyle);

            FontConverter fontCon = new FontConverter();
            // The point-unit font is written as an invariant string, which ConsumeAttributes turns
            // back into a Font and then converts to pixels.
            base.WriteAttrVal(ATTR_NODE_FONT, fontCon.ConvertToInvariantString(udGroup.TopLabel.PointFont));
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            UserDefinedGroup udGroup = obj as UserDefinedGroup;
            if (udGroup == null) return;

            string strObjUid = base.StringAttr(DesignerTransformer.ATTR_UNIQ_ID, null);
            string strGrpLabel = base.StringAttr(UserDefinedGroupTransformar.ATTR_GROUP_LABEL, null);

            // In replace mode the group takes the listed new uid and label, and the reader maps
            // the new uid to the old one; if no matching replacement is found, the method returns
            // before Initialize and the group keeps its uninitialized state.
            if (IsReplace)
            {
                string strNewUID = string.Empty;
                string strReplaceLabel = string.Empty;
                if (!GetReplaceInfo(strObjUid, ref strNewUID, ref strReplaceLabel))
                {
                    return;
                }
                (base.Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(strNewUID, strObjUid);
                strObjUid = strNewUID;
                strGrpLabel = strReplaceLabel;
            }
            udGroup.Initialize(strObjUid, strGrpLabel);

            DesignerRectangle pnlShape = udGroup.Icon as DesignerRectangle;

            // GoGroupに情報を設定する
            PointF ptfPos = base.PointFAttr(UserDefinedGroupTransformar.ATTR_NODE_POS, new PointF());
            SizeF sizef = base.SizeFAttr(UserDefinedGroupTransformar.ATTR_NODE_SIZE, new SizeF());
            Color clrTxt = base.ColorAttr(UserDefinedGroupTransformar.ATTR_NODE_TXT_COLOR, new Color());
            Color clrBG = base.ColorAttr(UserDefinedGroupTransformar.ATTR_NODE_BG_COLOR, new Color());
            Color clrFG = base.ColorAttr(UserDefinedGroupTransformar.ATTR_NODE_FG_COLOR, new Color());
            Color clrBD = base.ColorAttr(UserDefinedGroupTransformar.ATTR_NODE_BD_COLOR, new Color());
            GoBrushStyle BrushStyle = (GoBrushStyle)DEFAULT_BRUSH_STYLE;
            if (base.IsAttrPresent(ATTR_NODE_BRUSH_STYLE))
            {
                BrushStyle = (GoBrushStyle)base.Int32Attr(ATTR_NODE_BRUSH_STYLE, DEFAULT_BRUSH_STYLE);
            }
            FontConverter fontCon = new FontConverter();
            Font font = fontCon.ConvertFromInvariantString(base.StringAttr(UserDefinedGroupTransformar.ATTR_NODE_FONT, null)) as Font;
            Font fontPix = null;
            FontConvertion.ConvertUnitPt2Pix(font, out fontPix);

            // The stored position is shifted by the reader's offset, e.g. a saved (300, 200) with
            // an offset of (100, 50) becomes (200, 150).
            udGroup.Icon.Location = new PointF(
                ptfPos.X - (base.Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                ptfPos.Y - (base.Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            udGroup.Icon.Size = sizef;
            udGroup.TopLabel.TextColor = clrTxt;
            pnlShape.BrushColor = clrBG;
            pnlShape.BrushForeColor = clrFG;
            pnlShape.PenColor = clrBD;
            pnlShape.BrushStyle = BrushStyle;
            udGroup.TopLabel.PointFont = font;
            udGroup.TopLabel.Font = fontPix;
        }

        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);
            UserDefinedGroup udGroup = parent as UserDefinedGroup;
            // Each child element read in the group's body is placed back into the group.
            udGroup.Add(child as GoObject);
        }

        /// <summary>
        /// 置き換え対象であるか否かの情報を返す.
        /// </summary>
        /// <param name="oldUID">変更前のグループUID</param>
        /// <param name="newUID">変更後のグループUID</param>
        /// <param name="newLabel">変更後のグループ表示情報</param>
        protected virtual bool GetReplaceInfo(string oldUID, ref string newUID, ref string newLabel)
        {
            // Scans the reader's replacement list and returns the first user_defined_group entry
            // whose old uid matches. It returns false without a DesignerDocumentXmlReader or list,
            // when nothing matches, and immediately at the first entry that lacks object_type or
            // the first user_defined_group entry missing one of its three keys, even if a later
            // entry would match.
            DesignerDocumentXmlReader xmlReader = base.Reader as DesignerDocumentXmlReader;
            if(xmlReader==null)
            {
                return false;
            }

            if(xmlReader.ReplaceInfoList==null)
            {
                return false;
            }

            foreach(Dictionary<string,object> element in xmlReader.ReplaceInfoList)
            {
                if (element.ContainsKey("object_type") == false)
                {
                    return false;
                }
                if (element["object_type"].ToString() == "user_defined_group")
                {
                    if ((element.ContainsKey("udgroup_uniq_id")) == false ||
                        (element.ContainsKey("udgroup_new_uniq_id")) == false||
                        element.ContainsKey("udgroup_label") == false)
                    {
                        return false;
                    }
                    if (element["udgroup_uniq_id"].ToString() ==oldUID)
                    {
                        newUID = element["udgroup_new_uniq_id"].ToString();
                        newLabel = element["udgroup_label"].ToString();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
