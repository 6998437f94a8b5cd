/*
 * Writes and reads the XML attributes of one "SignalLink" element for a diagram Link. On save,
 * GenerateAttributes always writes the port keys, route points and monitor parameter addresses,
 * but writes each visual property only when it differs from the default record held in the link's
 * DBLink database info. On load, ConsumeAttributes gives the link an id (a fresh GUID when
 * replacing), resolves both ports through the reader's shared-object lookup, and keeps the link's
 * current value for any attribute that is absent. Route points are shifted by the reader's offset
 * before being applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml.Linq;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;

namespace Designer.Diagram {

#region LinkTransformar
    /// <summary>
    /// LinkTransformar : リンク用トランスフォーマー
    /// </summary>
    internal class LinkTransformar : DesignerTransformer {
        /// <summary>
        /// Element name for each link; ProjectLinkTransformar writes the same name.
        /// </summary>
        private static string ELM_KEY = "SignalLink";
        private static string ATTR_LINK_FROM = "from";                          // リンク元ポートキー
        private static string ATTR_LINK_TO = "to";                              // リンク先ポートキー
        private static string ATTR_LINK_LABEL = "label";                        // ラベル名称
        private static string ATTR_LINK_LABEL_COLOR = "label_color";            // ラベル色
        private static string ATTR_LINK_LABEL_FONT = "label_font";              // ラベルフォント
        private static string ATTR_LINK_LABEL_LOCATIOIN = "label_location";     // ラベル位置
        private static string ATTR_LINK_COLOR = "color";                        // リンクの線色
        private static string ATTR_LINK_WIDTH = "width";                        // リンクの線幅
        private static string ATTR_LINK_STYLE = "style";                        // リンク線のスタイル（Path/Line)
        private static string ATTR_LINK_ORTHOGONAL = "orthogonal";              // リンク線が直角かどうか
        private static string ATTR_LINK_ROUTING = "routing";                    // リンク線の経路種類
        private static string ATTR_LINK_AUTO_BLOCK_AVOIDANCE = "auto_block_avoidance";  // リンク線の回避設定
        private static string ATTR_LINK_POINTS = "points";                      // リンクの中継点
        /// <summary>
        /// Written as one comma-joined string; reading splits on commas and drops empty entries.
        /// </summary>
        private static string ATTR_MONITOR_PRMADDRS = "moni_prmaddrs";          // リンク先パラメーターアドレス（カンマ区切り）

        /// <summary>
        /// LinkTransformarコンストラクタ
        /// </summary>
        public LinkTransformar() {
            // Binds this transformer to Link, and makes each link element carry an id so it can be
            // referred to as a shared object.
            this.TransformerType = typeof(Link);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
        }

        /// <summary>
        /// 属性値生成処理
        /// </summary>
        public override void GenerateAttributes(object obj) {
            base.GenerateAttributes(obj);
            Link link = obj as Link;
            // If obj is not a Link, or the link has no DBLink database record with a DBLink
            // default, only the base attributes are written and every link-specific attribute is
            // skipped.
            if (link == null) return;

            Designer.Database.DBLink dblink = link.DatabaseInfo as Designer.Database.DBLink;
            if (dblink == null) return;
            Database.DBLink def = dblink.Default as Database.DBLink;
            if (def == null) return;

            // 設定値の変更
            //   基本部分の属性記録時にプロパティを保存するため、それに渡す値を設定する
            System.Drawing.Font font = null;
            // Rebuilds the default label font from the default record's name, size and style
            // flags, with unit and charset taken from DNVAL.OBJECT_DEFAULT_LABEL_FONT; for
            // example, FontBold and FontItalic both true give Bold|Italic. The font is used only
            // for the comparison further down.
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            if (def.FontBold)
                fontStyle |= System.Drawing.FontStyle.Bold;
            if (def.FontItalic)
                fontStyle |= System.Drawing.FontStyle.Italic;
            if (def.FontStrikeout)
                fontStyle |= System.Drawing.FontStyle.Strikeout;
            if (def.FontUnderline)
                fontStyle |= System.Drawing.FontStyle.Underline;
            font = new System.Drawing.Font(def.FontName, def.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            Port port = link.FromPort as Port;          // 元ポート
            if (port != null) {
                // The key is the shared id the writer holds for the port, and ConsumeAttributes
                // resolves it again with Reader.FindShared. A port that is not a Port writes no
                // attribute.
                string pkey = Writer.FindShared(port);
                WriteAttrVal(ATTR_LINK_FROM, pkey);
            }

            Port port2 = link.ToPort as Port;           // 先ポート
            if (port2 != null) {
                string pkey = Writer.FindShared(port2);
                WriteAttrVal(ATTR_LINK_TO, pkey);
            }

            // Points are written unconditionally, unlike the default-compared properties below.
            WriteAttrVal(ATTR_LINK_POINTS, link.RealLink.CopyPointsArray());   // 中継点
            if (link.PenWidth != def.WireWidth)             // 線幅
                WriteAttrVal(ATTR_LINK_WIDTH, link.PenWidth);
            // An empty label writes nothing, so on reading the link keeps its current label text.
            if (link.LabelText != "")                       // ラベル名称
                WriteAttrVal(ATTR_LINK_LABEL, link.LabelText);
            // Label color is compared with the default FontColor, while pen color further down is
            // compared with the default BackColor.
            if (link.LabelColor != def.FontColor)           // ラベル色
                WriteAttrVal(ATTR_LINK_LABEL_COLOR, link.LabelColor);
            // The location is compared by its enum name against the default's string but written
            // as its integer value, which ConsumeAttributes casts back.
            if (link.LabelLocation.ToString() != def.LabelLocation)     // ラベル位置
                WriteAttrVal(ATTR_LINK_LABEL_LOCATIOIN, (int)link.LabelLocation);
            // The font is saved as a FontConverter invariant string only when it differs from the
            // rebuilt default. ConsumeAttributes parses it back with ConvertFromInvariantString.
            if (link.LabelFont.Equals(font) == false) {     // ラベルフォント位置
                var fc = new System.Drawing.FontConverter();
                WriteAttrVal(ATTR_LINK_LABEL_FONT, fc.ConvertToInvariantString(link.LabelFont));
            }
            if (link.PenColor != def.BackColor)             // リンク線の色
                WriteAttrVal(ATTR_LINK_COLOR, link.PenColor);
            if (link.Style.ToString() != def.OrthogonalLineStyle)       // リンク線のスタイル（Path/Line)
                WriteAttrVal(ATTR_LINK_STYLE, (int)link.Style);
            if (link.Orthogonal != def.Orthogonal)          // リンク線が直角かどうか
                WriteAttrVal(ATTR_LINK_ORTHOGONAL, link.Orthogonal);
            if (link.LinkRouting.ToString() != def.WireRouting)         // リンク線の経路種類
                WriteAttrVal(ATTR_LINK_ROUTING, (int)link.LinkRouting);
            if (link.AvoidsNodes != def.AutoBlockAvoidance)             // リンク線の回避設定
                WriteAttrVal(ATTR_LINK_AUTO_BLOCK_AVOIDANCE, link.AvoidsNodes);
            // Always written; an empty MonitorParameters list gives an empty string.
            WriteAttrVal(ATTR_MONITOR_PRMADDRS, string.Join(",", link.MonitorParameters));     // リンク先パラメーターアドレス
        }

        /// <summary>
        /// 属性値取得処理
        /// </summary>
        public override void ConsumeAttributes(object obj) {
            // Base attributes are consumed first, then Link-specific ones; a non-Link stops after
            // the base.
            base.ConsumeAttributes(obj);

            Link link = obj as Link;
            if (link == null) return;

            // セッションIDを取得し、セッションで一意なリンクIDを設定する
            string uid = StringAttr(ATTR_UNIQ_ID, "");
            // When replacing, the stored id is swapped for a new GUID and the pair is recorded in
            // ReplaceUniqIDs, keyed by the new GUID. For example, stored id A becomes G, and
            // ReplaceUniqIDs gains G → A.
            if (IsReplace) {
                string gid = GuidCreator.NewGuid();
                (this.Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(gid, uid);
                uid = gid;
            }
            // The id is set before ports and properties are assigned.
            link.Initialize(uid);

            string fromKey = StringAttr(ATTR_LINK_FROM, null);      // リンク元ポートキー
            // If the lookup result is not a Port, FromPort is set to null.
            Port fromPort = this.Reader.FindShared(fromKey) as Port;
            link.FromPort = fromPort;

            string toKey = StringAttr(ATTR_LINK_TO, null);          // リンク先ポートキー
            Port toPort = this.Reader.FindShared(toKey) as Port;
            link.ToPort = toPort;

            // Each read falls back to the link's current value, so attributes skipped at save time
            // leave the value that Initialize and construction produced.
            link.PenWidth = (float)SingleAttr(ATTR_LINK_WIDTH, link.PenWidth);      // リンクの線幅
            link.SetLabel((string)StringAttr(ATTR_LINK_LABEL, link.LabelText));     // ラベル名称
            link.SetLabelColor(ColorAttr(ATTR_LINK_LABEL_COLOR, link.LabelColor));  // ラベル色
            link.PenColor = ColorAttr(ATTR_LINK_COLOR, link.PenColor);
            link.LabelLocation = (LinkLabelLocation)Int32Attr(ATTR_LINK_LABEL_LOCATIOIN, (int)link.LabelLocation);   // ラベル位置
            var fc = new System.Drawing.FontConverter();            // ラベルフォント
            // The fallback is the current font serialized the same way, so a missing attribute
            // parses back to an equivalent font.
            string fs = StringAttr(ATTR_LINK_LABEL_FONT, fc.ConvertToInvariantString(link.LabelFont));
            link.SetLabelFont(fc.ConvertFromInvariantString(fs) as System.Drawing.Font);
            link.Orthogonal = BooleanAttr(ATTR_LINK_ORTHOGONAL, link.Orthogonal);   // リンク線が直角かどうか
            link.LinkRouting = (Designer.Diagram.LinkRouting)Int32Attr(ATTR_LINK_ROUTING, (int)link.LinkRouting);   // リンク線の経路種類
            link.AvoidsNodes = BooleanAttr(ATTR_LINK_AUTO_BLOCK_AVOIDANCE, link.AvoidsNodes);       // リンク線の回避設定
            link.Style = (GoStrokeStyle)Int32Attr(ATTR_LINK_STYLE, (int)link.Style);    // リンク線のスタイル（Path/Line)
            System.Drawing.PointF[] pts = PointFArrayAttr(ATTR_LINK_POINTS, null);                 // リンクの中継点
            if (pts != null) {
                for (int i = 0; i < pts.Length; ++i) {
                    // Each point is shifted by the reader's OffsetPoint; for example, (120,80)
                    // with offset (20,30) becomes (100,50).
                    pts[i] = new System.Drawing.PointF(pts[i].X - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.X,
                        pts[i].Y - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
                }
                // Without a points attribute the route worked out when the ports were set stays.
                link.RealLink.SetPoints(pts);
            }

            // Monitor モードで表示されたパラメーターをデータベースから復元する
            //   データベースから取得した文字列にはパラメーターアドレスがカンマで連結されているため、
            //   カンマで分割してリストにし、Link.MonitorParametersに設定する
            var paramAddress = new List<string>(StringAttr(ATTR_MONITOR_PRMADDRS, String.Empty).Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            // RemoveEmptyEntries turns an empty attribute into an empty list, and turns "a,,b"
            // into [a, b].
            link.MonitorParameters = paramAddress;
        }
    }
#endregion

}
