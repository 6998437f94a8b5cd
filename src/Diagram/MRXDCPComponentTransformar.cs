/*
 * Saves and loads MRXDCPComponent nodes under the "MRXDCPComponent" XML element. It adds dcp_model
 * and dcp_unit_id attributes to those the base class handles.
 */
using System;

using Northwoods.Go.Xml;

using Designer.Common;

namespace Designer.Diagram
{
    class MRXDCPComponentTransformar : ProcessorComponentTransformar
    {
        private static String ELM_KEY = "MRXDCPComponent";
        private static String ATTR_DCP_MODEL = "dcp_model";
        private static String ATTR_DCP_UNIT_ID = "dcp_unit_id";

        public MRXDCPComponentTransformar()
        {
            this.TransformerType = typeof(MRXDCPComponent);
            this.ElementName = ELM_KEY;
        }

        public override Object Allocate()
        {
            return new MRXDCPComponent();
        }

        /// <summary>
        /// The unit ID written is DCPUnitID, which comes from the label text once the node is
        /// initialized.
        /// </summary>
        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);

            MRXDCPComponent cpt = obj as MRXDCPComponent;
            if (cpt == null)
            {
                return;
            }
            WriteAttrVal(ATTR_DCP_MODEL, cpt.DCPModelName);
            WriteAttrVal(ATTR_DCP_UNIT_ID, cpt.DCPUnitID);
        }

        /// <summary>
        /// Reads the two extra attributes, defaulting to an empty model and unit ID 0, and passes
        /// them to the ten-argument Initialize. Returns false for a node of another type.
        /// </summary>
        protected override bool InitializeComponent(ProcessorComponentNode cpt, string uid, string dispMode, string mdoel, string dbKey, string cptTypeName, string label, string cptAddr, string cptID, string cardName = "")
        {
            MRXDCPComponent cmp = cpt as MRXDCPComponent;
            if (cmp == null)
            {
                return false;
            }

            string dcpModel = StringAttr(ATTR_DCP_MODEL, "");
            int dcpUnitID = Int32Attr(ATTR_DCP_UNIT_ID, 0);

            cmp.Initialize(uid, dispMode, mdoel, dbKey, cptTypeName, label, cptAddr, cptID, dcpModel, dcpUnitID);

            return true;
        }
    }
}
