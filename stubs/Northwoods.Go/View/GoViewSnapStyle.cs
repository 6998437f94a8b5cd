// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): whether dragging/resizing snaps to a grid (Jump: to the nearest
// grid point).
namespace Northwoods.Go
{
    public enum GoViewSnapStyle
    {
        None = 0,
        Jump = 1,
    }
}
