// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): what a collapsible handle shows.
namespace Northwoods.Go
{
    public enum GoCollapsibleHandleStyle
    {
        PlusMinus = 0,
        ChevronUpDown = 1,
        TriangleRight = 2
    }
}
