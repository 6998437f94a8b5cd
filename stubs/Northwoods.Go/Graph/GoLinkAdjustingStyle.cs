// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how a link's points change when its ports move.
namespace Northwoods.Go
{
    public enum GoLinkAdjustingStyle
    {
        Calculate = 0,
        Scale = 1,
        Stretch = 2,
        End = 3
    }
}
