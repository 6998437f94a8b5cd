// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how a shape is filled. Saved by name and by number; 2 (Solid) is
// what the project's readers take when the attribute is missing.
namespace Northwoods.Go
{
    public enum GoBrushStyle
    {
        None = 0,
        Linear = 1,
        Solid = 2,
        BackwardDiagonal = 3,
        ForwardDiagonal = 4,
        Horizontal = 5,
        Vertical = 6,
        Cross = 7,
        DiagonalCross = 8,
        Radial = 9
    }
}
