/*
 * Maps a DiagramLink to and from a "Link" XML element for the Go XML framework. GenerateAttributes
 * writes the end ports as shared-object ids, the link's points, and the display and routing
 * settings held in its Info. ConsumeAttributes reads the same attribute names back and reattaches
 * the ports through the reader's shared-object table. It then rebuilds Info from scratch and
 * restores the points last. Both methods use the same name constants, so changing one alters the
 * stored format that existing files rely on.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Core;

namespace Designer.UI
{
    class DiagramLinkXmlTransformar : GoXmlTransformer
    {
        /// <summary>
        /// Element name under which links are written and matched on load.
        /// </summary>
        static private string ELM_KEY = "Link";

        static private string ATTR_KEY_FROM = "from";
        static private string ATTR_KEY_TO = "to";
        static private string ATTR_KEY_LABEL = "label";
        static private string ATTR_KEY_LABEL_COLOR = "label_color";
        static private string ATTR_KEY_COLOR = "color";
        static private string ATTR_KEY_FONT = "font";
        static private string ATTR_KEY_WIDTH = "width";
        static private string ATTR_KEY_ALIGNMENT = "alignment";
        static private string ATTR_KEY_AUTO_BLOCK = "auto_block";
        static private string ATTR_KEY_ADJUSTING = "adjusting";        
        static private string ATTR_KEY_ORTHOGONAL = "orthogonal";
        static private string ATTR_KEY_ORTHOGONAL_STYLE = "orthogonal_style";
        static private string ATTR_KEY_POINTS = "points";
        static private string ATTR_KEY_COPY_SRC_UID = "copy_src_uid";
        
        public DiagramLinkXmlTransformar() 
        {
            TransformerType = typeof(DiagramLink);
            ElementName = ELM_KEY;
            // Lets links and ports be referred to by id, which the from/to attributes depend on.
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj) 
        {       
            base.GenerateAttributes(obj);

            DiagramLink link = obj as DiagramLink;
                        
            // An end that is not a DiagramPort gets no from or to attribute at all.
            DiagramPort fromPort = link.FromPort as DiagramPort;
            if (fromPort != null) 
            {
                // The id comes from the writer's shared-object table, so it matches the id the
                // port's own element was written with.
                string fromPortUid = Writer.FindShared(fromPort);
                WriteAttrVal(ATTR_KEY_FROM, fromPortUid);
            }

            DiagramPort toPort = link.ToPort as DiagramPort;
            if (toPort != null)
            {
                string toPortUid = Writer.FindShared(toPort);
                WriteAttrVal(ATTR_KEY_TO, toPortUid);
            }

            // Routed points of the underlying link, which ConsumeAttributes hands back to
            // SetPoints.
            WriteAttrVal(ATTR_KEY_POINTS, link.RealLink.CopyPointsArray());
                                    
            WriteAttrVal(ATTR_KEY_WIDTH, link.Info.WireWidth);
            WriteAttrVal(ATTR_KEY_LABEL, link.Info.Label);
            WriteAttrVal(ATTR_KEY_LABEL_COLOR, link.Info.TextColor);
            WriteAttrVal(ATTR_KEY_COLOR, link.Info.BackColor);
            
            // Invariant conversion keeps the font text independent of the current culture, so a
            // file reads back the same on another machine.
            FontConverter fontCvt = new FontConverter();
            WriteAttrVal(ATTR_KEY_FONT, fontCvt.ConvertToInvariantString(link.Info.Font));            

            // Enums are stored as plain integers, so renumbering or reordering Alignment,
            // LineRouting or GoStrokeStyle members would change how existing files load.
            WriteAttrVal(ATTR_KEY_ALIGNMENT, (int)link.Info.TextAlignment);
            WriteAttrVal(ATTR_KEY_AUTO_BLOCK, link.Info.AutoBlockAvoidance);
            WriteAttrVal(ATTR_KEY_ADJUSTING, (int)(link.Info.LinkAdjustingStyle));            
            WriteAttrVal(ATTR_KEY_ORTHOGONAL, link.Info.Orthogonal);
            WriteAttrVal(ATTR_KEY_ORTHOGONAL_STYLE, (int)link.Info.OrthgonalLineStyle);

            if(null != link.CopyInfo)
            {
                WriteAttrVal(ATTR_KEY_COPY_SRC_UID, "");// the attribute's presence is enough
            }
        }

        public override void ConsumeAttributes(object obj) 
        {
            base.ConsumeAttributes(obj);

            DiagramLink link = obj as DiagramLink;

            string fromPortUid = StringAttr(ATTR_KEY_FROM, null);
            DiagramPort fromPort = Reader.FindShared(fromPortUid) as DiagramPort;
            link.FromPort = fromPort;

            string toPortUid = StringAttr(ATTR_KEY_TO, null);
            DiagramPort toPort = Reader.FindShared(toPortUid) as DiagramPort;
            link.ToPort = toPort;

            // Info is replaced with a fresh DiagramLinkInfo before any setter runs, so every value
            // below starts from that object's defaults; a missing label keeps the fresh object's
            // Label.
            link.Info = new DiagramLinkInfo(link);
            // Missing attributes fall back to width 0 and empty Color values for the text and back
            // colors.
            link.Info.SetWireWidth(SingleAttr(ATTR_KEY_WIDTH, 0f));
            link.Info.SetLabel(StringAttr(ATTR_KEY_LABEL, link.Info.Label));
            link.Info.SetTextColor(ColorAttr(ATTR_KEY_LABEL_COLOR, new System.Drawing.Color()));
            link.Info.SetBackColor(ColorAttr(ATTR_KEY_COLOR, new System.Drawing.Color()));
            
            FontConverter fontCvt = new FontConverter();
            // With no font attribute the link keeps the font it was given; otherwise SetFont
            // receives whatever the converter returns.
            string fontText = StringAttr(ATTR_KEY_FONT, null);
            if (fontText != null)
                link.Info.SetFont(fontCvt.ConvertFromInvariantString(fontText) as System.Drawing.Font);           
           
            DiagramLinkInfo.Alignment alignment = (DiagramLinkInfo.Alignment)Int32Attr(ATTR_KEY_ALIGNMENT, 0);
            link.Info.SetTextAlignment(alignment);
            // Orthogonal and auto block avoidance default to true when absent, while alignment,
            // routing and stroke style default to 0.
            link.Info.SetOrthogonal(BooleanAttr(ATTR_KEY_ORTHOGONAL, true));

            DiagramLinkInfo.LineRouting lineRouting = (DiagramLinkInfo.LineRouting)Int32Attr(ATTR_KEY_ADJUSTING, 0);            
            link.Info.SetLinkAdjustingStyle(lineRouting);

            link.Info.SetAutoBlockAvoidance(BooleanAttr(ATTR_KEY_AUTO_BLOCK, true));
            link.Info.SetOrthgonalLineStyle( (GoStrokeStyle)Int32Attr(ATTR_KEY_ORTHOGONAL_STYLE, 0));
            // Only presence matters here: the stored value is empty, and a new, empty
            // DiagramLinkCopyInfo is attached.
            if (IsAttrPresent(ATTR_KEY_COPY_SRC_UID))
            {
                link.CopyInfo = new DiagramLinkCopyInfo();
            }

            // Points are applied after the ports and settings are restored; with no points
            // attribute, null is passed to SetPoints.
            link.RealLink.SetPoints(PointFArrayAttr(ATTR_KEY_POINTS, null));

        }




    }
}
