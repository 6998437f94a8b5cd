// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a port of a node, where links connect.
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial interface IGoPort : IGoGraphPart
    {
        IGoNode Node { get; }
        IEnumerable<IGoLink> Links { get; }
        IEnumerable<IGoLink> SourceLinks { get; }
        IEnumerable<IGoLink> DestinationLinks { get; }
        int LinksCount { get; }
        void AddLink(IGoLink l);
        void RemoveLink(IGoLink l);
        bool CanLinkFrom();
        bool CanLinkTo();
        bool IsValidLink(IGoPort toPort);
    }
}
