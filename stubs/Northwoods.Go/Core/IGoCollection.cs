// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a collection of diagram objects.
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial interface IGoCollection : IEnumerable<GoObject>
    {
        int Count { get; }
        bool IsEmpty { get; }
        void Add(GoObject obj);
    }
}
