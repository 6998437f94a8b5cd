// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): one input of the user as a view sees it — the point in document and
// view coordinates, buttons, key, modifier keys, double click, the state of the gesture and the
// Windows Forms event it came from.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public partial class GoInputEventArgs : EventArgs
    {
        public GoInputEventArgs()
        {
        }

        public GoInputEventArgs(GoInputEventArgs evt)
        {
            if (evt == null) return;
            DocPoint = evt.DocPoint;
            ViewPoint = evt.ViewPoint;
            Buttons = evt.Buttons;
            Key = evt.Key;
            Modifiers = evt.Modifiers;
            Delta = evt.Delta;
            DoubleClick = evt.DoubleClick;
            InputState = evt.InputState;
            MouseEventArgs = evt.MouseEventArgs;
            KeyEventArgs = evt.KeyEventArgs;
            DragEventArgs = evt.DragEventArgs;
        }

        public PointF DocPoint { get; set; }
        public Point ViewPoint { get; set; }
        public MouseButtons Buttons { get; set; }
        public Keys Key { get; set; }
        public Keys Modifiers { get; set; }
        public int Delta { get; set; }
        public bool DoubleClick { get; set; }
        public GoInputState InputState { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
        public KeyEventArgs KeyEventArgs { get; set; }
        public DragEventArgs DragEventArgs { get; set; }

        public bool Shift
        {
            get { return (Modifiers & Keys.Shift) != 0; }
        }

        public bool Control
        {
            get { return (Modifiers & Keys.Control) != 0; }
        }

        public bool Alt
        {
            get { return (Modifiers & Keys.Alt) != 0; }
        }
    }
}
