// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the children of a group, forwards or backwards.
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoGroupEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject>
    {
        private GoArrayCursor<GoObject> myCursor;

        internal GoGroupEnumerator(List<GoObject> list, bool forward)
        {
            myCursor = new GoArrayCursor<GoObject>(list.ToArray(), forward);
        }

        public GoObject Current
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

        public GoGroupEnumerator GetEnumerator()
        {
            GoGroupEnumerator e = this;
            e.Reset();
            return e;
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
