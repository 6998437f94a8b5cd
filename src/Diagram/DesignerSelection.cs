/*
 * Selection for a designer draw view whose primary object is taken as the last object in the
 * selection.
 */
using Northwoods.Go;

namespace Designer.Diagram
{
    class DesignerSelection : GoSelection
    {
        public override GoObject Primary
        {
            get { return base.Last; }
        }
        public DesignerSelection(DesignerDrawView view) : base(view)
        {
        }
    }
}
