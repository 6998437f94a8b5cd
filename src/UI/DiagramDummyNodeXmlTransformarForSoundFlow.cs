/*
 * Controls how DiagramDummyNodeForSoundFlow nodes are written to XML by the GoXML framework. Each
 * node becomes a "Node" element, and its ports are written as child elements. Besides the base
 * attributes, the node's name, key, protect flag and protect mode are added as extra attributes.
 */
using System;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.UI
{
    class DiagramDummyNodeXmlTransformarForSoundFlow : GoXmlTransformer
    {
        public DiagramDummyNodeXmlTransformarForSoundFlow()
        {
            TransformerType = typeof(DiagramDummyNodeForSoundFlow);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }

        public override void GenerateAttributes(Object obj)
        {

            base.GenerateAttributes(obj);
            // Objects of any other type get only the base attributes; for this node type the name
            // is written under "category" and the key under "uid".
            DiagramDummyNodeForSoundFlow node = obj as DiagramDummyNodeForSoundFlow;
            if (node != null)
            {
                WriteAttrVal(ATTR_KEY_CATEGORY, node.Name);
                WriteAttrVal(ATTR_KEY_UID, node.Key);
                WriteAttrVal(ATTR_KEY_PROTECT, node.Protect);
                WriteAttrVal(ATTR_KEY_PROTECT_MODE, node.ProtectMode);
            }
        }

        static private string ELM_KEY = "Node";
        static private string ATTR_KEY_CATEGORY = "category";
        static private string ATTR_KEY_UID = "uid";
        static private string ATTR_KEY_PROTECT = "protect";
        static private string ATTR_KEY_PROTECT_MODE = "protect_mode";
    }
}
