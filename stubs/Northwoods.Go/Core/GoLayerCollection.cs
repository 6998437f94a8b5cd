// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the ordered layers of a document or of a view (back to front).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoLayerCollection : IEnumerable<GoLayer>
    {
        internal readonly List<GoLayer> myLayers = new List<GoLayer>();
        private GoLayer myDefault;

        internal GoLayerCollection(GoDocument doc, GoView view)
        {
            Document = doc;
            View = view;
            myDefault = new GoLayer(this);
            // the project takes the empty identifier for a document's default layer (it finds it
            // by "", writes the layer of a saved object only when it is neither "" nor "0", and
            // reads every layer's Identifier.ToString())
            if (doc != null) myDefault.Identifier = "";
            myLayers.Add(myDefault);
        }

        public GoDocument Document { get; private set; }
        [field: NonSerialized]
        public GoView View { get; private set; }

        public GoLayer Default
        {
            get { return myDefault; }
            set
            {
                if (value != null && myLayers.Contains(value)) myDefault = value;
            }
        }

        // For a view: the layers of the view's document (back to front) followed by the view's
        // own layers; for a document: its layers.
        private List<GoLayer> AllLayers()
        {
            if (View != null && Document == null)
            {
                GoDocument doc = View.Document;
                if (doc != null)
                {
                    List<GoLayer> all = new List<GoLayer>(doc.Layers.myLayers);
                    all.AddRange(myLayers);
                    return all;
                }
            }
            return new List<GoLayer>(myLayers);
        }

        public int Count
        {
            get { return AllLayers().Count; }
        }

        public GoLayer this[int i]
        {
            get { return AllLayers()[i]; }
        }

        public IEnumerable<GoLayer> Backwards
        {
            get
            {
                GoLayer[] arr = AllLayers().ToArray();
                for (int i = arr.Length - 1; i >= 0; i--) yield return arr[i];
            }
        }

        public GoLayer CreateNewLayerBefore(GoLayer dest)
        {
            GoLayer layer = new GoLayer(this);
            int idx = dest != null ? myLayers.IndexOf(dest) : 0;
            if (idx < 0) idx = 0;
            myLayers.Insert(idx, layer);
            return layer;
        }

        public GoLayer CreateNewLayerAfter(GoLayer dest)
        {
            GoLayer layer = new GoLayer(this);
            int idx = dest != null ? myLayers.IndexOf(dest) + 1 : myLayers.Count;
            if (idx <= 0 || idx > myLayers.Count) idx = myLayers.Count;
            myLayers.Insert(idx, layer);
            return layer;
        }

        public bool Contains(GoLayer layer)
        {
            return layer != null && (myLayers.Contains(layer) || AllLayers().Contains(layer));
        }

        // Removes a layer with all its objects; the default layer stays.
        public void Remove(GoLayer layer)
        {
            if (layer == null || layer == myDefault || !myLayers.Contains(layer)) return;
            foreach (GoObject obj in layer.myObjects.ToArray()) layer.Remove(obj);
            myLayers.Remove(layer);
            layer.LayerCollection = null;
        }

        public GoLayer Find(object identifier)
        {
            foreach (GoLayer l in myLayers)
            {
                if (Equals(l.Identifier, identifier)) return l;
            }
            // the project compares identifiers by their text (0 and "0" name the same layer)
            if (identifier == null) return null;
            string text = identifier.ToString();
            foreach (GoLayer l in myLayers)
            {
                if (l.Identifier != null && l.Identifier.ToString() == text) return l;
            }
            return null;
        }

        public int IndexOf(GoLayer layer)
        {
            return myLayers.IndexOf(layer);
        }

        // Sorts the collection into painting order: by layer, then z-order within the layer,
        // then (for children) the order within their groups.
        public void SortByZOrder(IGoCollection coll)
        {
            GoCollection c = coll as GoCollection;
            if (c == null) return;
            Dictionary<GoObject, List<int>> keys = new Dictionary<GoObject, List<int>>();
            foreach (GoObject o in c) keys[o] = ZKey(o);
            c.SortInternal((a, b) => CompareKeys(keys[a], keys[b]));
        }

        private List<int> ZKey(GoObject obj)
        {
            List<int> path = new List<int>();
            GoObject o = obj;
            while (o.Parent != null)
            {
                path.Insert(0, o.Parent.myChildren.IndexOf(o));
                o = o.Parent;
            }
            GoLayer layer = o.myLayer;
            int li = layer != null ? myLayers.IndexOf(layer) : int.MaxValue;
            int oi = layer != null ? layer.IndexOf(o) : int.MaxValue;
            path.Insert(0, oi);
            path.Insert(0, li);
            return path;
        }

        private static int CompareKeys(List<int> a, List<int> b)
        {
            int n = Math.Min(a.Count, b.Count);
            for (int i = 0; i < n; i++)
            {
                int c = a[i].CompareTo(b[i]);
                if (c != 0) return c;
            }
            return a.Count.CompareTo(b.Count);
        }

        public IEnumerator<GoLayer> GetEnumerator()
        {
            return ((IEnumerable<GoLayer>)AllLayers().ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal GoLayer[] ToArray()
        {
            return AllLayers().ToArray();
        }
    }
}
