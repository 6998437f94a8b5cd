/*
 * Maps a DesignerDocument to and from an XML element named by ELM_KEY. The constructor registers
 * that type and element name with the base transformer. GenerateAttributes writes the sheet id,
 * label, paper colour and optional layer after the base attributes, and ConsumeAttributes reads
 * the same keys back. Objects of any other type get only the base attribute handling.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.Diagram
{
    internal class DesignerDocumentTransformar : GoXmlTransformer
	{
		private static string ELM_KEY = "DesignerDocument";
        private static string ATTR_KEY_SHEET_UID = "uid";
		private static string ATTR_KEY_LABEL = "label";
        private static string ATTR_KEY_COLOR = "color";
        private static string ATTR_KEY_LAYER = "layer";

        public DesignerDocumentTransformar()
        {
            this.TransformerType = typeof(DesignerDocument);
            this.ElementName = ELM_KEY;
        }

        public override void GenerateAttributes(object obj)
        {
            // The base attributes are written first, and any object that is not a DesignerDocument
            // stops here.
            base.GenerateAttributes(obj);

            DesignerDocument val = obj as DesignerDocument;
            if(val == null)
            {
                return;
            }

            this.WriteAttrVal(ATTR_KEY_SHEET_UID, val.SheetUniqueID);
            this.WriteAttrVal(ATTR_KEY_LABEL, val.SheetLabel);
            this.WriteAttrVal(ATTR_KEY_COLOR, val.PaperColor);
            // The layer attribute is left out when the layer is empty.
            if (val.SheetLayer != string.Empty)
            {
                this.WriteAttrVal(ATTR_KEY_LAYER, val.SheetLayer);
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DesignerDocument val = obj as DesignerDocument;
            if(val == null)
            {
                return;
            }

            string sheetuid = this.StringAttr(ATTR_KEY_SHEET_UID, "");
            string label = this.StringAttr(ATTR_KEY_LABEL, "");
            Color color = this.ColorAttr(ATTR_KEY_COLOR, new Color());
            string layer = this.StringAttr(ATTR_KEY_LAYER, "");

            val.SheetUniqueID = sheetuid;
            val.SheetLabel = label;
            val.PaperColor = color;
            // The layer is assigned only when the attribute held a value, so the document keeps
            // its current layer otherwise.
            if (layer != string.Empty)
            {
                val.SheetLayer = layer;
            }
        }
    }
}
