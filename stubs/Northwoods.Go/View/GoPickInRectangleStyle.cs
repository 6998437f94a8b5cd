// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): which objects a rectangle picks — those it touches (Any, the same as
// AnyPortion and IntersectsBounds) or those fully inside it (Contained), optionally only
// selectable ones.
using System;

namespace Northwoods.Go
{
    [Flags]
    public enum GoPickInRectangleStyle
    {
        Any = 1,
        AnyPortion = 1,
        IntersectsBounds = 1,
        Contained = 2,
        SelectableOnly = 4,
        PickableTrue = 8,
        SelectableOnlyIntersectsBounds = SelectableOnly | IntersectsBounds,
        SelectableOnlyContained = SelectableOnly | Contained,
    }
}
