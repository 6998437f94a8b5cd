/*
 * Writes and reads the sheet-level XML attributes of a DeviceFreeConfigDocument (model name, block
 * lock flag and block PIN code) under the element DeviceFreeConfigDocument. In both directions the
 * base attributes are handled first.
 */
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.Sequence;


namespace Designer.Diagram
{
    internal class DeviceFreeConfigDocumentTransformar : DesignerDocumentTransformar
    {
        private static string ELM_KEY = @"DeviceFreeConfigDocument";

        private static string ATTR_KEY_MODEL_NAME = @"model";
        private static string ATTR_KEY_BLOCK_PROTECT = @"block_protect";
        private static string ATTR_KEY_BLOCK_PINCODE = @"block_pincode";

        public DeviceFreeConfigDocumentTransformar()
        {
            // Binds this transformer to DeviceFreeConfigDocument instances and to their XML
            // element name.
            TransformerType = typeof(DeviceFreeConfigDocument);
            ElementName = ELM_KEY;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var dev = obj as DeviceFreeConfigDocument;
            // Objects of any other type get only the base attributes.
            if (dev == null) { return; }

            WriteAttrVal(ATTR_KEY_MODEL_NAME, dev.ModelName);
            
            WriteAttrVal(ATTR_KEY_BLOCK_PROTECT, dev.BlockLockStatus);
            WriteAttrVal(ATTR_KEY_BLOCK_PINCODE, dev.BlockPinCode);

        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            var dev = obj as DeviceFreeConfigDocument;
            if (dev == null) { return; }


            // Missing attributes fall back to an empty model name, an unlocked block and an empty
            // PIN code.
            string modelName = StringAttr(ATTR_KEY_MODEL_NAME, "");

            bool blockProtect = BooleanAttr(ATTR_KEY_BLOCK_PROTECT, false);
            string blockPinCode = StringAttr(ATTR_KEY_BLOCK_PINCODE, "");

            dev.ModelName = modelName;
            dev.BlockLockStatus = blockProtect;
            dev.BlockPinCode = blockPinCode;
        }

    }
}
