/*
 * Maps a DeviceGroup to and from an XML element keyed by the attribute names below. On export,
 * every child of the group is first registered as a definition. The self-contained children are
 * then written into the body, with links placed last. Attributes record position, size, label and
 * only those style values that differ from the database defaults. On import, attributes are read
 * first and the group is initialized with its unique id and label, which are swapped for new ones
 * when the reader is replacing ids. Each child element is then added to the group through
 * ConsumeChild.
 */
using System;
using Northwoods.Go;
using System.Collections.Generic;

namespace Designer.Diagram {
    internal class DeviceGroupTransformar : DesignerTransformer {
        #region Variable
        /// <summary>
        /// Element name under which groups are written; the attribute names that follow are the
        /// keys shared by GenerateAttributes and ConsumeAttributes, so changing one stops files
        /// using the old name from being read back into that property.
        /// </summary>
        private static String ELM_KEY = "UserDefinedGroup";
        private static String ATTR_LABEL = "group_label";
        private static String ATTR_POS = "node_pos";
        private static String ATTR_SIZE = "node_size";
        private static String ATTR_FONT_COLOR = "node_txt_color";
        private static String ATTR_BG_COLOR = "node_bk_color";
        private static String ATTR_FG_COLOR = "node_fg_color";
        private static String ATTR_BD_COLOR = "node_bd_color";
        private static String ATTR_BRUSH_STYLE = "node_brush_style";
        private static String ATTR_FONT = "node_font";
        #endregion

        #region 初期化処理
        public DeviceGroupTransformar() {
            this.TransformerType = typeof(Designer.Diagram.DeviceGroup);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;

            this.GeneratesPortsAsChildElements = false;

            // Ports are not written as separate child elements, and child elements of the body are
            // handed to ConsumeChild, which adds them to the group.
            this.BodyConsumesChildElements = true;
        }
        #endregion

        #region export用処理
        public override void GenerateDefinitions(Object obj)
        {
            base.GenerateDefinitions(obj);

            DeviceGroup group = obj as DeviceGroup;
            if (group == null) return;

            // Every child is defined here, self-contained or not, while GenerateBody writes only
            // the self-contained ones.
            foreach (GoObject subo in group)
            {
                this.Writer.DefineObject(subo);
            }
        }
        public override void GenerateBody(Object obj)
        {
            base.GenerateBody(obj);

            DeviceGroup group = obj as DeviceGroup;
            if (group == null) return;

            // Links are held back so that every non-link child is written before any link;
            // children node A, link L, node B come out as A, B, L.
            GoCollection links = new GoCollection();

            foreach (GoObject subo in group)
            {
                IDesignerObject designerobj = subo as IDesignerObject;
                // Children that are not IDesignerObject, or are not self-contained, are not
                // written into the body.
                if (designerobj != null && designerobj.IsSelfContained)
                {
                    if (subo is GoLabeledLink)
                    {
                        links.Add(subo);
                    }
                    else
                    {
                        this.Writer.GenerateObject(subo);
                    }
                }
            }

            foreach (GoLabeledLink link in links)
            {
                this.Writer.GenerateObject(link);
            }
        }
        public override void GenerateAttributes(Object obj) {
            base.GenerateAttributes(obj);

            DeviceGroup group = obj as DeviceGroup;
            if (group == null) return;

            DesignerRectangle icon = group.Icon as DesignerRectangle;
            // Converts fonts to and from culture-invariant strings, the form ConsumeAttributes
            // parses back.
            System.Drawing.FontConverter converter = new System.Drawing.FontConverter();
            if (icon == null || converter == null) return;

            // Style values are compared against the defaults of the group's database object;
            // without that object or its Default nothing is written, not even position and size.
            Database.DBDeviceGroup dbobj = group.DatabaseInfo as Database.DBDeviceGroup;
            if (dbobj == null) return;
            Database.DBDeviceGroup dboobj_group = dbobj.Default as Database.DBDeviceGroup;
            if (dboobj_group == null) return;
            System.Drawing.Font font = null;
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            // Flags are ORed onto Regular; with FontBold and FontUnderline set the style is Bold |
            // Underline.
            if (dboobj_group.FontBold) style |= System.Drawing.FontStyle.Bold;
            if (dboobj_group.FontItalic) style |= System.Drawing.FontStyle.Italic;
            if (dboobj_group.FontStrikeout) style |= System.Drawing.FontStyle.Strikeout;
            if (dboobj_group.FontUnderline) style |= System.Drawing.FontStyle.Underline;
            font = new System.Drawing.Font(dboobj_group.FontName, dboobj_group.FontSize, style, Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // Position and size are always written; ConsumeAttributes falls back to an empty point
            // and size when they are absent.
            base.WriteAttrVal(ATTR_POS, group.Icon.Location);
            base.WriteAttrVal(ATTR_SIZE, group.Icon.Size);

            if (group.GroupLabel != "") {
                base.WriteAttrVal(ATTR_LABEL, group.GroupLabel);
            }
            // Font, text color, fill colors, border color and brush style are written only when
            // they differ from the database defaults, so an omitted attribute means the default
            // applies.
            if (!group.TopLabel.PointFont.Equals(font))
            {
                base.WriteAttrVal(ATTR_FONT, converter.ConvertToInvariantString(group.TopLabel.PointFont));
            }
            if (group.TopLabel.TextColor != dboobj_group.FontColor) {
                base.WriteAttrVal(ATTR_FONT_COLOR, group.TopLabel.TextColor);
            }
            if (icon.BrushColor != dboobj_group.BackColor) {
                base.WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
            }
            if (icon.BrushForeColor != dboobj_group.ForeColor) {
                base.WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
            }
            if (icon.PenColor != dboobj_group.BorderColor) {
                base.WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
            }
            // Brush style is compared by enum name with the stored string but written as its
            // integer value, which is how ConsumeAttributes reads it back.
            if (icon.BrushStyle.ToString() != dboobj_group.BrushStyle) {
                base.WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            }

        }
        #endregion

        #region import用処理
        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);

            Designer.Diagram.DeviceGroup group = obj as Designer.Diagram.DeviceGroup;
            if (group == null) return;

            String uid = base.StringAttr(DesignerTransformer.ATTR_UNIQ_ID, null);
            String groupName = base.StringAttr(ATTR_LABEL, null);

            // シミュレーター利用->コピペの場合はGUID、ラベルを変更する
            if(IsReplace)
            {
                // When no replacement entry matches, the method returns before Initialize, so no
                // id, label or style attribute is applied to the group.
                String replaceUid = String.Empty;
                String replaceLabel = String.Empty;
                // 変換対象データから新GUIDと新groupNameを取得
                if (!GetReplaceInfo(uid, ref  replaceUid, ref replaceLabel)) return;

                (this.Reader as Designer.Diagram.DesignerDocumentXmlReader).ReplaceUniqIDs.Add(replaceUid, uid);  // 旧UID-新UIDのペアを保持
                uid = replaceUid;
                groupName= replaceLabel;
            }

            // The style reads below fall back to the values the group's icon and label hold after
            // this call.
            group.Initialize(uid, groupName);

            DesignerRectangle icon = group.Icon as DesignerRectangle;
            System.Drawing.FontConverter converter = new System.Drawing.FontConverter();
            if (icon == null || converter == null) return;

            // With no font attribute, the current label font round-trips through its invariant
            // string and is kept. The point font is then converted to a pixel font, and both are
            // stored on the label.
            String fontstring = base.StringAttr(ATTR_FONT, converter.ConvertToInvariantString(group.TopLabel.PointFont));
            System.Drawing.Font font = converter.ConvertFromInvariantString(fontstring) as System.Drawing.Font;
            System.Drawing.Font pixfont;
            Designer.Common.FontConvertion.ConvertUnitPt2Pix(font, out pixfont);

            System.Drawing.PointF loc = base.PointFAttr(ATTR_POS, new System.Drawing.PointF());
            // Saved positions are shifted by the reader's offset point; a saved (300, 200) with
            // offset (100, 50) lands at (200, 150).
            group.Icon.Location = new System.Drawing.PointF(loc.X - (base.Reader as  Designer.Diagram.DesignerDocumentXmlReader).OffsetPoint.X,
                                                loc.Y - (base.Reader as  Designer.Diagram.DesignerDocumentXmlReader).OffsetPoint.Y);
            group.Icon.Size = base.SizeFAttr(ATTR_SIZE, new System.Drawing.SizeF());
            group.TopLabel.TextColor = base.ColorAttr(ATTR_FONT_COLOR, group.TopLabel.TextColor);
            group.TopLabel.PointFont = font;
            group.TopLabel.Font = pixfont;
            icon.BrushColor = base.ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
            icon.BrushForeColor = base.ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
            icon.PenColor = base.ColorAttr(ATTR_BD_COLOR, icon.PenColor);
            icon.BrushStyle = (GoBrushStyle)base.Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

            // Taken only after the border attribute has been applied, so it matches the loaded pen
            // color.
            group.OldBorderColor = icon.PenColor;
        }

        /// <summary>
        /// Every child element read in the group body is added to the parent, cast to DeviceGroup
        /// and GoObject.
        /// </summary>
        public override void ConsumeChild(Object parent, Object child) {
            base.ConsumeChild(parent, child);
            (parent as DeviceGroup).Add(child as GoObject);
        }
        #endregion

        #region コピペ用
        /**
		 * @brief	シミュレータ上で利用していたものなら、変換に必要な情報を保持しているものを指定して、変換情報を返すようにする
		 * @param[in] oldUID   旧UID
		 * @param[out] newUID  新UID
         * @param[out] newLabel  新ラベル
         * @return 変換情報の保持の有無
		 */
        protected virtual bool GetReplaceInfo(String oldUID, ref String newUID, ref String newLabel)
        {
            Designer.Diagram.DesignerDocumentXmlReader reader = this.Reader as Designer.Diagram.DesignerDocumentXmlReader;
            if (reader == null) return false;
            if (reader.ReplaceInfoList == null) return false;

            foreach (Dictionary<string, object> repInfo in reader.ReplaceInfoList)
            {
                // An entry lacking object_type ends the whole search with false, even if a later
                // entry would match; entries of other object types are skipped.
                if (!repInfo.ContainsKey("object_type")) return false;
                if (repInfo["object_type"].ToString() == "user_defined_group")
                {
                    // A group entry missing any of the three keys likewise ends the search.
                    if (!repInfo.ContainsKey("udgroup_uniq_id") || !repInfo.ContainsKey("udgroup_new_uniq_id") || !repInfo.ContainsKey("udgroup_label")) return false;
                    if (repInfo["udgroup_uniq_id"].ToString() == oldUID)
                    {
                        newUID = repInfo["udgroup_new_uniq_id"].ToString();
                        newLabel = repInfo["udgroup_label"].ToString();
                        // The matched entry is removed so it is used only once, and the method
                        // returns at once instead of continuing over the changed list.
                        reader.ReplaceInfoList.Remove(repInfo);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
