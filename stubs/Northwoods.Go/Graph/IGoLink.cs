// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a link between two ports.
namespace Northwoods.Go
{
    public partial interface IGoLink : IGoGraphPart
    {
        IGoPort FromPort { get; set; }
        IGoPort ToPort { get; set; }
        IGoNode FromNode { get; }
        IGoNode ToNode { get; }
        IGoPort GetOtherPort(IGoPort p);
        IGoNode GetOtherNode(IGoNode n);
    }
}
