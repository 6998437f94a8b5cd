// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a selection handle shown by a view for a selected object; its
// HandleID is the spot of a resize handle (NoSpot for a plain bounding handle).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoHandle : GoObject
    {
        public GoHandle()
        {
            Selectable = false;
            Movable = false;
            Copyable = false;
            Resizable = false;
        }

        // The spot of a resize handle, NoSpot for a bounding handle.
        public int HandleID { get; set; }

        // The object the handle is shown for (the selection object).
        public GoObject HandledObject { get; set; }

        // The object that is selected (may be a parent of HandledObject).
        public GoObject SelectedObject { get; set; }

        // True for a small resize handle, false for an outline around the object.
        public bool IsResizeHandle { get; set; }

        public Pen Pen { get; set; }
        public Brush Brush { get; set; }

        public override string GetCursorName(GoView view)
        {
            if (!IsResizeHandle) return null;
            switch (HandleID)
            {
                case TopLeft:
                case BottomRight: return "SizeNWSE";
                case TopRight:
                case BottomLeft: return "SizeNESW";
                case MiddleTop:
                case MiddleBottom: return "SizeNS";
                case MiddleLeft:
                case MiddleRight: return "SizeWE";
                default: return "SizeAll";
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            if (IsResizeHandle)
            {
                Brush br = Brush ?? Brushes.White;
                g.FillRectangle(br, b.X, b.Y, b.Width, b.Height);
                Pen p = Pen ?? Pens.Black;
                g.DrawRectangle(p, b.X, b.Y, b.Width, b.Height);
            }
            else
            {
                Pen p = Pen ?? Pens.Black;
                g.DrawRectangle(p, b.X, b.Y, b.Width, b.Height);
            }
        }
    }
}
