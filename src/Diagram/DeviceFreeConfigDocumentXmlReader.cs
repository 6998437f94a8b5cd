/*
 * After the base reader handles a root-level object, a ComponentBlock loses any ComponentBlock
 * children nested directly inside it.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;

namespace Designer.Diagram
{
    class DeviceFreeConfigDocumentXmlReader : DesignerDocumentXmlReader
    {
        public DeviceFreeConfigDocumentXmlReader(GoDocument document) : base(document) {  }

        protected override void ConsumeRootBody(Object obj)
        {
            base.ConsumeRootBody(obj);

            if(obj is ComponentBlock)
            {
                List<ComponentBlock> nested = new List<ComponentBlock>();
                foreach (GoObject x in obj as GoGroup)
                {
                    if(x is ComponentBlock candidate)
                    {
                        nested.Add(candidate);
                    }   
                }
                // Removal runs as a second pass because removing children while the group is being
                // enumerated would change the collection being walked.
                foreach (ComponentBlock candidate in nested)
                {
                    candidate.Remove();
                }
            }          
        }
    }
}
