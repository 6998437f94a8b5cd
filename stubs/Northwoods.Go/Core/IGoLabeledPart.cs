// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a part with a text label (used to find nodes by their first letter).
namespace Northwoods.Go
{
    public partial interface IGoLabeledPart
    {
        string Text { get; }
    }
}
