/*
 * Makes the sheet create a DesignerGrid, so snapping uses its rounding.
 */
using Northwoods.Go;

namespace Designer.Diagram
{
    public class DesignerSheet : GoSheet
    {
        protected override GoGrid CreateGrid()
        {
            return new DesignerGrid();
        }
    }
}
