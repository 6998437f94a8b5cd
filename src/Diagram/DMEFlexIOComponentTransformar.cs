/*
 * Maps DMEFlexIOComponent nodes to and from the "DMEFlexIOComponent" XML element. Allocate makes a
 * bare node, and InitializeComponent fills it from the values the base class reads, with no extra
 * attributes.
 */
using System;

using Northwoods.Go.Xml;

using Designer.Common;

namespace Designer.Diagram
{
    class DMEFlexIOComponentTransformar : ProcessorComponentTransformar
    {
        private static String ELM_KEY = "DMEFlexIOComponent";

        public DMEFlexIOComponentTransformar()
        {
            this.TransformerType = typeof(DMEFlexIOComponent);
            this.ElementName = ELM_KEY;
        }

        public override Object Allocate()
        {
            return new DMEFlexIOComponent();
        }

        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);
        }

        /// <summary>
        /// Returns false when the allocated node isn't a DMEFlexIOComponent. cardName is not used.
        /// </summary>
        protected override bool InitializeComponent(ProcessorComponentNode cpt, string uid, string dispMode, string model, string dbKey, string cptTypeName, string label, string cptAddr, string cptID, string cardName = "")
        {
            DMEFlexIOComponent io = cpt as DMEFlexIOComponent;
            if (io == null)
            {
                return false;
            }

            io.Initialize(uid, dispMode, model, dbKey, cptTypeName, label, cptAddr, cptID);

            return true;
        }
    }
}
