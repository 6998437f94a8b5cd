/*
 * Writes a DiagramLink as a reduced "Link" element holding only its end-port ids and its label,
 * leaving out points, colors, font and routing settings. It does not override ConsumeAttributes,
 * so reading such an element runs only the base transformer's attribute handling.
 */
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Core;

namespace Designer.UI
{
    class DiagramLinkXmlTransformarForSoundFlow : GoXmlTransformer
    {
        static private string ELM_KEY = "Link";

        static private string ATTR_KEY_FROM = "from";
        static private string ATTR_KEY_TO = "to";
        static private string ATTR_KEY_LABEL = "label";

        public DiagramLinkXmlTransformarForSoundFlow()
        {
            TransformerType = typeof(DiagramLink);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DiagramLink link = obj as DiagramLink;

            // An end that is not a DiagramPort is left out, and the id otherwise comes from the
            // writer's shared-object table.
            DiagramPort fromPort = link.FromPort as DiagramPort;
            if (fromPort != null)
            {
                string fromPortUid = Writer.FindShared(fromPort);
                WriteAttrVal(ATTR_KEY_FROM, fromPortUid);
            }

            DiagramPort toPort = link.ToPort as DiagramPort;
            if (toPort != null)
            {
                string toPortUid = Writer.FindShared(toPort);
                WriteAttrVal(ATTR_KEY_TO, toPortUid);
            }
                 
            // The label is the only Info value this variant stores.
            WriteAttrVal(ATTR_KEY_LABEL, link.Info.Label);
        }
    }
}
