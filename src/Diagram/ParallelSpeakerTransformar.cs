/*
 * Saves and restores ParallelSpeaker nodes as XML elements named ParallelSpeaker. On save, model
 * name, position and size are always written, while font, colors, brush style and wiring steps are
 * written only when they differ from the palette default record. On load, the node is first
 * initialized from its id, unit, model and label. Each stored attribute then replaces the value
 * the node got from its record, and a missing attribute leaves that value unchanged. Port elements
 * read as children go into the left or right port list at their own number.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.Diagram
{
    class ParallelSpeakerTransformar : DesignerTransformer
    {
        #region 変数

        private static string ELM_KEY = "ParallelSpeaker";

        private static string ATTR_MODEL_NAME = "model_name";
        private static string ATTR_UNITID = "unit_id";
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

        #endregion

        #region コンストラクタ

        public ParallelSpeakerTransformar()
        {
            TransformerType = typeof(ParallelSpeaker);
            ElementName = ELM_KEY;
            // These GoXml flags let ids be used for shared references and write ports as child
            // elements of the speaker's element.
            IdAttributeUsedForSharedObjects = true;
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }
        #endregion

        #region データ保存使用メソッド

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var item = obj as ParallelSpeaker;
            if (item == null) { return; }

            var icon = item.Icon as DesignerRectangle;
            var fontId = new System.Drawing.FontConverter();
            // Returns without writing the speaker's own attributes when the icon is not a
            // DesignerRectangle, or when the record or its palette default is missing.
            if (icon == null || fontId == null) { return; }

            // データベースに登録された情報
            var db = item.DatabaseInfo as Database.DBParallelSpeaker;
            if (db == null) { return; }

            // オブジェクトパレットに登録されているデフォルト情報
            var version = db.Default as Database.DBParallelSpeaker;
            if (version == null) { return; }

            // デフォルト情報をパレットから再取得する

            // フォントに関するデフォルト情報
            Font defaultFontPoint = null;
            {
                FontStyle fontStyle = FontStyle.Regular;
                if (version.FontBold) { fontStyle |= FontStyle.Bold; }
                if (version.FontItalic) { fontStyle |= FontStyle.Italic; }
                if (version.FontStrikeout) { fontStyle |= FontStyle.Strikeout; }
                if (version.FontUnderline) { fontStyle |= FontStyle.Underline; }
                // Rebuilds the default font the same way CreateTopLabel does. A label still using
                // that font compares equal, so no font attribute is written.
                defaultFontPoint = new Font(version.FontName, version.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            }

            // データベースに登録されていない値は上書き保存

            WriteAttrVal(ATTR_MODEL_NAME, item.ModelName);

            // Position and size are written every time. ConsumeAttributes reads them back and
            // falls back to zero when they are missing.
            WriteAttrVal(ATTR_POS, item.Icon.Location);
            WriteAttrVal(ATTR_SIZE, item.Icon.Size);

            // フォントの情報
            if (item.TopLabel.PointFont.Equals(defaultFontPoint) == false)
            {
                // The font is stored as an invariant string from FontConverter, which
                // ConsumeAttributes parses back with the same converter.
                WriteAttrVal(ATTR_FONT, fontId.ConvertToInvariantString(item.TopLabel.PointFont));
            }
            if (item.TopLabel.TextColor != version.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, item.TopLabel.TextColor);
            }

            // アイコンの情報
            if (icon.BrushColor != version.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
            }
            if (icon.BrushForeColor != version.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
            }
            if (icon.PenColor != version.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
            }
            if (icon.BrushStyle.ToString() != version.BrushStyle)
            {
                // The brush style is written as its integer value, and ConsumeAttributes casts
                // that integer back to GoBrushStyle.
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            }

            // シリアライズ出力時点でパレットからデフォルト情報を取得して、データベースに登録されていない値は上書き保存

            if (item.FromEndSegmentLengthStep != version.OutputWiringStep)
            {
                WriteAttrVal(ATTR_FROM_SEGMENT, item.FromEndSegmentLengthStep);
            }
            if (item.ToEndSegmentLengthStep != version.InputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, item.ToEndSegmentLengthStep);
            }
        }

        #endregion

        #region データ読み込み使用メソッド

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            var item = obj as ParallelSpeaker;
            if (item == null) { return; }

            // ATTR_UNIQ_ID comes from the base transformer. A missing id reads as an empty string
            // and a missing unit as 0.
            string uniqID = StringAttr(ATTR_UNIQ_ID, "");
            int unitID = Int32Attr(ATTR_UNITID, 0);
            string model = StringAttr(ATTR_MODEL_NAME, string.Empty);
            string label = StringAttr(ATTR_LABEL, string.Empty);

            // Initialization runs before any override, so the values read below replace those set
            // up from the record.
            item.Initialize(uniqID, unitID, model, label);

            var icon = item.Icon as DesignerRectangle;
            var fontId = new System.Drawing.FontConverter();
            if (icon == null || fontId == null) { return; }

            // フォントの情報
            string fontInfo = StringAttr(ATTR_FONT, fontId.ConvertToInvariantString(item.TopLabel.PointFont));
            Font loadFontPoint = fontId.ConvertFromInvariantString(fontInfo) as Font;
            Font loadFontPix;
            Common.FontConvertion.ConvertUnitPt2Pix(loadFontPoint, out loadFontPix);

            PointF loadPos = PointFAttr(ATTR_POS, new PointF(0, 0));
            PointF offset = (Reader as DesignerDocumentXmlReader).OffsetPoint;
            // The stored position is shifted by the reader's offset. For example, a saved 150,90
            // with an offset of 50,40 places the icon at 100,50.
            item.Icon.Location = new PointF(loadPos.X - offset.X, loadPos.Y - offset.Y);
            // A missing size attribute gives a size of zero.
            item.Icon.Size = SizeFAttr(ATTR_SIZE, default(SizeF));
            item.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, item.TopLabel.TextColor);
            item.TopLabel.PointFont = loadFontPoint;
            item.TopLabel.Font = loadFontPix;

            // アイコンの情報
            icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
            icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
            icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
            // The brush style falls back to the current style when missing; a stored integer is
            // cast directly to GoBrushStyle.
            icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

            // シリアライズ参照時点でパレットからデフォルト情報を取得して、保存データから読み出した値を上書き
            {
                item.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, item.FromEndSegmentLengthStep);
                item.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, item.ToEndSegmentLengthStep);
            }
        }

        /// <summary>
        /// 子要素の読み込み（デバイスオブジェクトへのポート要素追加）
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            var item = parent as ParallelSpeaker;
            if (item == null) { return; }

            // Ports go into the left list when Direction is Left and into the right list for any
            // other direction, at index port.No. Children that are not Ports are added to the
            // group directly.
            if(child is Port)
            {
                var port = child as Port;
                if(port.Direction == DesignerPortDirection.Left)
                {
                    item.InsertLeftPort(port.No, port);
                }
                else
                {
                    item.InsertRightPort(port.No, port);
                }
            }
            else
            {
                item.Add(child as GoObject);
            }

        }
        #endregion
    
    }
}
