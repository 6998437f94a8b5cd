// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how a grid is drawn.
namespace Northwoods.Go
{
    public enum GoViewGridStyle
    {
        None = 0,
        Dot = 1,
        Cross = 2,
        Line = 3,
    }
}
