using System;
using Northwoods.Go;

namespace Designer.Diagram
{
    class DeviceFreeConfigDocumentXmlReader : DesignerDocumentXmlReader
    {
        public DeviceFreeConfigDocumentXmlReader(GoDocument document) : base(document) {  }

        protected override void ConsumeRootBody(Object obj)
        {
            // The base reader places the item first, so its nested blocks exist before they are
            // removed.
            base.ConsumeRootBody(obj);

            if(obj is ComponentBlock)
            {
                // Only direct children are checked; deeper nested blocks are not visited.
                foreach (GoObject x in obj as GoGroup)
                {
                    if(x is ComponentBlock candidate)
                    {
                        candidate.Remove();
                    }   
                }
            }          
        }
    }
}
