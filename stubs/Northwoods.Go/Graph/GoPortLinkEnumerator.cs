// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the links connected to a port.
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoPortLinkEnumerator : IEnumerator<IGoLink>, IEnumerable<IGoLink>
    {
        private GoArrayCursor<IGoLink> myCursor;

        internal GoPortLinkEnumerator(IEnumerable<IGoLink> links)
        {
            myCursor = new GoArrayCursor<IGoLink>(links != null ? new List<IGoLink>(links).ToArray() : new IGoLink[0], true);
        }

        public IGoLink First
        {
            get { return myCursor.Items != null && myCursor.Items.Length > 0 ? myCursor.Items[0] : null; }
        }

        public int Count
        {
            get { return myCursor.Items != null ? myCursor.Items.Length : 0; }
        }

        public IGoLink Current
        {
            get { return myCursor.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return myCursor.MoveNext();
        }

        public void Reset()
        {
            myCursor.Reset();
        }

        public void Dispose()
        {
        }

        public GoPortLinkEnumerator GetEnumerator()
        {
            GoPortLinkEnumerator e = this;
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
