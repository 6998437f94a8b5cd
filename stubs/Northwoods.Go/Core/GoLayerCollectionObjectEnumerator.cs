// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the top-level objects of all layers, back to front.
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoLayerCollectionObjectEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject>
    {
        private GoArrayCursor<GoObject> myCursor;

        internal GoLayerCollectionObjectEnumerator(GoLayerCollection layers)
        {
            List<GoObject> all = new List<GoObject>();
            if (layers != null)
            {
                foreach (GoLayer l in layers) all.AddRange(l.myObjects);
            }
            myCursor = new GoArrayCursor<GoObject>(all.ToArray(), true);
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

        public GoLayerCollectionObjectEnumerator GetEnumerator()
        {
            GoLayerCollectionObjectEnumerator e = this;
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
