/*
 * Adds no behaviour of its own over the library's new-link tool; it only passes the view on.
 */
using Northwoods.Go;

namespace Designer.Diagram
{
    class DesignerLinkTool : GoToolLinkingNew
    {
        public DesignerLinkTool(GoView v) : base(v)
        {
        }
    }
}
