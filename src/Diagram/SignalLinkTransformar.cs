/*
 * Writes a SignalLink to a "SignalLink" element and reads it back. GenerateAttributes stores each
 * end as the shared-object ID of its SignalPort, along with the route points, monitor addresses
 * and pen and label styling. ConsumeAttributes initializes the link with a UID, then resolves both
 * ends from those IDs through the reader. It also restores the styling and shifts the points by
 * the reader's offset. In replace mode the link gets a fresh UID, and the reader maps it to the
 * UID stored in the element.
 */
using Northwoods.Go;
using System.Collections.Generic;
using System.Drawing;

namespace Designer.Diagram
{
    internal class SignalLinkTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "SignalLink";
        // Separator of the monitor addresses in ATTR_MONITOR_PRMADDRS (as SignalPortTransformar writes them).
        private const string ALIAS_SEP = "/";
        private static string ATTR_LINK_FROM = "from";
        private static string ATTR_LINK_TO = "to";
        private static string ATTR_LINK_LABEL = "label";
        private static string ATTR_LINK_LABEL_COLOR = "label_color";
        private static string ATTR_LINK_LABEL_FONT = "label_font";
        private static string ATTR_LINK_LABEL_LOCATIOIN = "label_location";
        private static string ATTR_LINK_COLOR = "color";
        private static string ATTR_LINK_WIDTH = "width";
        private static string ATTR_LINK_STYLE = "style";
        private static string ATTR_LINK_ORTHOGONAL = "orthogonal";
        private static string ATTR_LINK_ROUTING = "routing";
        private static string ATTR_LINK_AUTO_BLOCK_AVOIDANCE = "auto_block_avoidance";
        private static string ATTR_LINK_POINTS = "points";
        private static string ATTR_MONITOR_PRMADDRS = "moni_prmaddrs";

        public SignalLinkTransformar()
        {
            TransformerType = typeof(SignalLink);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            SignalLink l = obj as SignalLink;
            if (l == null) return;

            SignalPort from = l.FromPort as SignalPort;
            if (from != null)
            {
                // An end that is not a SignalPort writes no from/to attribute, so
                // ConsumeAttributes reads null for that ID and the as cast leaves the end null.
                string shared = Writer.FindShared(from);
                WriteAttrVal(ATTR_LINK_FROM, shared);
            }

            SignalPort to = l.ToPort as SignalPort;
            if (to != null)
            {
                string shared = Writer.FindShared(to);
                WriteAttrVal(ATTR_LINK_TO, shared);
            }

            WriteAttrVal(ATTR_LINK_POINTS, l.RealLink.CopyPointsArray());
            // Addresses are joined with "/", so an address that itself contains "/" comes back as
            // several entries; an empty list is written as an empty string.
            WriteAttrVal(ATTR_MONITOR_PRMADDRS, string.Join(ALIAS_SEP, l.MonitorParameters));

            WriteAttrVal(ATTR_LINK_WIDTH, l.PenWidth);
            WriteAttrVal(ATTR_LINK_LABEL, l.LabelText);
            WriteAttrVal(ATTR_LINK_LABEL_COLOR, l.LabelColor);
            WriteAttrVal(ATTR_LINK_LABEL_LOCATIOIN, (int)l.LabelLocation);

            FontConverter converter = new FontConverter();
            // The font is written as an invariant-culture string so it parses the same way on
            // machines with any culture.
            WriteAttrVal(ATTR_LINK_LABEL_FONT, converter.ConvertToInvariantString(l.LabelFont));

            WriteAttrVal(ATTR_LINK_COLOR, l.PenColor);
            WriteAttrVal(ATTR_LINK_STYLE, (int)l.Style);
            WriteAttrVal(ATTR_LINK_ORTHOGONAL, l.Orthogonal);
            WriteAttrVal(ATTR_LINK_ROUTING, (int)l.LinkRouting);
            WriteAttrVal(ATTR_LINK_AUTO_BLOCK_AVOIDANCE, l.AvoidsNodes);
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            SignalLink l = obj as SignalLink;
            if (l == null) return;

            // Replace mode gives the link a new GUID instead of the stored one; the stored UID is
            // recorded in ReplaceUniqIDs at the end, keyed by the new one.
            string uid = IsReplace ? Common.GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, "");
            l.Initialize(uid);

            string fromID = StringAttr(ATTR_LINK_FROM, null);
            SignalPort fromPort = Reader.FindShared(fromID) as SignalPort;
            l.FromPort = fromPort;

            string toID = StringAttr(ATTR_LINK_TO, null);
            SignalPort toPort = Reader.FindShared(toID) as SignalPort;
            l.ToPort = toPort;

            string strParams = StringAttr(ATTR_MONITOR_PRMADDRS, string.Empty);
            // RemoveEmptyEntries turns an empty attribute into an empty list and, e.g., "a//b"
            // into [a, b].
            List<string> prms = new List<string>(strParams.Split(new string[] { ALIAS_SEP }, System.StringSplitOptions.RemoveEmptyEntries));
            l.MonitorParameters = prms;

            l.PenWidth = SingleAttr(ATTR_LINK_WIDTH, 0);
            l.SetLabel(StringAttr(ATTR_LINK_LABEL, string.Empty));
            l.SetLabelColor(ColorAttr(ATTR_LINK_LABEL_COLOR, new Color()));
            l.PenColor = ColorAttr(ATTR_LINK_COLOR, new Color());
            l.LabelLocation = (LinkLabelLocation)Int32Attr(ATTR_LINK_LABEL_LOCATIOIN, 0);

            FontConverter converter = new FontConverter();
            // With no font attribute the label keeps the font that Initialize gave it; otherwise
            // SetLabelFont receives whatever the conversion returns.
            string fontText = StringAttr(ATTR_LINK_LABEL_FONT, null);
            if (fontText != null)
                l.SetLabelFont(converter.ConvertFromInvariantString(fontText) as Font);

            // Missing orthogonal and auto_block_avoidance attributes default to true, while
            // missing width, style, routing and label location default to zero.
            l.Orthogonal = BooleanAttr(ATTR_LINK_ORTHOGONAL, true);
            l.LinkRouting = (LinkRouting)Int32Attr(ATTR_LINK_ROUTING, 0);
            l.AvoidsNodes = BooleanAttr(ATTR_LINK_AUTO_BLOCK_AVOIDANCE, true);
            l.Style = (GoStrokeStyle)Int32Attr(ATTR_LINK_STYLE, 0);
            PointF[] points = PointFArrayAttr(ATTR_LINK_POINTS, null);
            if (points != null)
            {
                // Each point is shifted by subtracting the reader's OffsetPoint, e.g. (120, 80)
                // with offset (20, 10) becomes (100, 70), the same shift the port transformer
                // applies to port positions.
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointF(points[i].X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, points[i].Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
                }
            }
            // SetPoints is called even when no points attribute was read, in which case it
            // receives null.
            l.RealLink.SetPoints(points);

            if (IsReplace)
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(uid, StringAttr(ATTR_UNIQ_ID, ""));
        }
    }
}
