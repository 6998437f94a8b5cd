// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the links connected to the ports of a node.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoNodeLinkEnumerator : IEnumerator<IGoLink>, IEnumerable<IGoLink>
    {
        private readonly IGoLink[] myItems;
        private int myIndex;

        internal GoNodeLinkEnumerator(IEnumerable<IGoLink> links)
        {
            myItems = links != null ? new List<IGoLink>(links).ToArray() : new IGoLink[0];
            myIndex = -1;
        }

        public IGoLink First
        {
            get { return myItems != null && myItems.Length > 0 ? myItems[0] : null; }
        }

        public int Count
        {
            get { return myItems != null ? myItems.Length : 0; }
        }

        public IGoLink Current
        {
            get
            {
                if (myItems == null || myIndex < 0 || myIndex >= myItems.Length) throw new InvalidOperationException();
                return myItems[myIndex];
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (myItems == null) return false;
            if (myIndex + 1 >= myItems.Length) { myIndex = myItems.Length; return false; }
            myIndex++;
            return true;
        }

        public void Reset()
        {
            myIndex = -1;
        }

        public void Dispose()
        {
        }

        public GoNodeLinkEnumerator GetEnumerator()
        {
            GoNodeLinkEnumerator e = this;
            e.Reset();
            return e;
        }

        IEnumerator<IGoLink> IEnumerable<IGoLink>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
