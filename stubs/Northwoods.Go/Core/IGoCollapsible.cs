// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a part that can be collapsed and expanded.
namespace Northwoods.Go
{
    public partial interface IGoCollapsible
    {
        void Collapse();
        void Expand();
        bool IsExpanded { get; }
        bool Collapsible { get; set; }
    }
}
