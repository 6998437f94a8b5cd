// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node, port or link of a graph.
namespace Northwoods.Go
{
    public partial interface IGoGraphPart
    {
        object UserObject { get; set; }
        GoObject GoObject { get; }
    }
}
