/*
 * A rectangle with a gray outline whose Location is a reference point inside it, shifted from its
 * top-left corner by Offset, so it can be placed by the same point that was grabbed.
 */
using System.Drawing;
using Northwoods.Go;

namespace Designer.UI
{
    class DiagramDragRectangle : GoRectangle
    {
        public override PointF Location
        {
            get
            {
                return new PointF(Left + Offset.Width, Top + Offset.Height);
            }
            set
            {
                // Setting Location with Offset (5,3) to (100,50) puts the top-left corner at
                // (95,47).
                Position = new PointF(value.X - Offset.Width, value.Y - Offset.Height);
            }
        }
        public SizeF Offset
        {
            get { return myOffset; }
            set { myOffset = value; }
        }

        public DiagramDragRectangle(PointF location, SizeF size)
            : base()
        {
            Location = location;
            Size = size;
            PenColor = Color.FromArgb(150, 150, 150);
        }

        private SizeF myOffset = new SizeF();
    }
}
