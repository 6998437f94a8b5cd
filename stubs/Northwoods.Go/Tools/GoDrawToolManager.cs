// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the default tool of a view. It watches a mouse gesture and hands it to
// the first of the view's mouse tools that can start: on mouse-down the handle tools (resize,
// relink), once the mouse has moved beyond the drag size the move tools (link, drag, rubber band),
// and on a release without drag the click tool. Keys without a running gesture are the view's
// editing and scrolling commands.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    [Serializable]
    public partial class GoDrawToolManager : GoToolSelecting
    {
        private bool myStarted;

        public GoDrawToolManager(GoView view) : base(view)
        {
        }

        // True between a mouse-down and the moment a mouse tool takes the gesture over (or the
        // release); a release while set counts as a click.
        public bool Started
        {
            get { return myStarted; }
            set { myStarted = value; }
        }

        public override bool CanStart()
        {
            return true;
        }

        public override void Start()
        {
            myStarted = false;
        }

        public override void Stop()
        {
            myStarted = false;
        }

        public override void DoMouseDown()
        {
            GoView view = View;
            if (view == null) return;
            myStarted = true;
            foreach (IGoTool tool in view.MouseDownTools)
            {
                if (tool.View != view) tool.View = view;
                if (tool.CanStart())
                {
                    myStarted = false;
                    view.Tool = tool;
                    if (view.Tool == tool) tool.DoMouseDown();
                    return;
                }
            }
        }

        public override void DoMouseMove()
        {
            GoView view = View;
            if (view == null) return;
            GoInputEventArgs last = LastInput;
            if (myStarted && last != null && last.Buttons != MouseButtons.None && IsBeyondDragSize())
            {
                foreach (IGoTool tool in view.MouseMoveTools)
                {
                    if (tool.View != view) tool.View = view;
                    if (tool.CanStart())
                    {
                        myStarted = false;
                        view.Tool = tool;
                        if (view.Tool == tool) tool.DoMouseMove();
                        return;
                    }
                }
                return;
            }
            if (last != null && last.Buttons == MouseButtons.None) view.DoMouseOver(last);
        }

        public override void DoMouseUp()
        {
            GoView view = View;
            if (view == null) return;
            if (!myStarted) return;
            myStarted = false;
            foreach (IGoTool tool in view.MouseUpTools)
            {
                if (tool.View != view) tool.View = view;
                if (tool.CanStart())
                {
                    view.Tool = tool;
                    if (view.Tool == tool) tool.DoMouseUp();
                    return;
                }
            }
        }

        public override void DoMouseHover()
        {
            GoView view = View;
            if (view == null || LastInput == null) return;
            view.DoHover(LastInput);
        }

        public override void DoCancelMouse()
        {
            myStarted = false;
        }

        public override void DoKeyDown()
        {
            GoView view = View;
            GoInputEventArgs evt = LastInput;
            if (view == null || evt == null) return;
            view.DoKeyCommand(evt);
        }
    }
}
