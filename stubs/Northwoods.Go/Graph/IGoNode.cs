// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node of a graph.
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial interface IGoNode : IGoGraphPart
    {
        IEnumerable<IGoPort> Ports { get; }
        IEnumerable<IGoLink> Links { get; }
        IEnumerable<IGoLink> SourceLinks { get; }
        IEnumerable<IGoLink> DestinationLinks { get; }
    }
}
