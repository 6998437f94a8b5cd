// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a tool of a view; the view hands every mouse and key input of the
// user to its current tool.
namespace Northwoods.Go
{
    public interface IGoTool
    {
        GoView View { get; set; }
        bool CanStart();
        void Start();
        void Stop();
        void DoMouseDown();
        void DoMouseMove();
        void DoMouseUp();
        void DoMouseWheel();
        void DoMouseHover();
        void DoCancelMouse();
        void DoKeyDown();
    }
}
