// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the click tool. Installed as the view's mouse-up tool it handles a
// mouse press released without dragging: it selects (DoSelect) and then clicks the object
// (single/double click) or, for the right button, asks the view for a context menu.
using System;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoToolSelecting : GoTool
    {
        public GoToolSelecting(GoView view) : base(view)
        {
        }

        public override bool CanStart()
        {
            GoInputEventArgs last = LastInput;
            return last != null && last.MouseEventArgs != null;
        }

        public override void DoMouseUp()
        {
            GoView view = View;
            GoInputEventArgs evt = LastInput;
            if (view != null && evt != null)
            {
                if (evt.Buttons == MouseButtons.Right)
                {
                    DoSelect(evt);
                    view.DoContextClick(evt);
                }
                else
                {
                    DoSelect(evt);
                    DoClick(evt);
                }
            }
            StopTool();
        }
    }
}
