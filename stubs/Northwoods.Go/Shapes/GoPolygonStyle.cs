// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how the points of a polygon are joined.
namespace Northwoods.Go
{
    public enum GoPolygonStyle
    {
        Line = 0,
        Bezier = 1
    }
}
