/*
 * Carries drag data: a format name, the cursor point and a payload object.
 */
using System.Drawing;

namespace Designer.Diagram
{
    public class DragInfo
    {
        public string Format;
        public Point CursorPoint = Point.Empty;
        public object Data;

        public DragInfo()
        {
        }
    }
}
