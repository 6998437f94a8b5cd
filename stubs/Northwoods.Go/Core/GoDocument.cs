// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the model shown by views: layers of objects, change notification,
// transactions and undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoDocument : IGoCollection
    {
        // Document hints.
        internal const int HintFinishedTransaction = 105;
        internal const int HintAbortedTransaction = 106;
        internal const int HintStartingUndo = 107;
        internal const int HintFinishedUndo = 108;
        internal const int HintStartingRedo = 109;
        internal const int HintFinishedRedo = 110;
        internal const int HintChangedPaperColor = 201;

        private readonly GoLayerCollection myLayers;
        private GoLayer myLinksLayer;
        [NonSerialized] private GoUndoManager myUndoManager;
        private bool mySkipsUndoManager;
        private bool myInitializing;
        private Color myPaperColor = Color.White;
        private int myTransactionLevel;

        [field: NonSerialized]
        public event GoChangedEventHandler Changed;

        public GoDocument()
        {
            myLayers = new GoLayerCollection(this, null);
        }

        // ---- layers ----------------------------------------------------------------------------

        public virtual GoLayerCollection Layers
        {
            get { return myLayers; }
        }

        public virtual GoLayer DefaultLayer
        {
            get { return myLayers.Default; }
            set { myLayers.Default = value; }
        }

        // The layer new links are added to (the default layer unless set).
        public virtual GoLayer LinksLayer
        {
            get { return myLinksLayer != null && myLayers.Contains(myLinksLayer) ? myLinksLayer : DefaultLayer; }
            set { myLinksLayer = value; }
        }

        public virtual Color PaperColor
        {
            get { return myPaperColor; }
            set
            {
                Color old = myPaperColor;
                if (old == value) return;
                myPaperColor = value;
                RaiseChanged(HintChangedPaperColor, 0, null, 0, old, RectangleF.Empty, 0, value, RectangleF.Empty);
            }
        }

        // Copies the layer structure (identifiers and order) of another document.
        public virtual void MergeLayersFrom(GoDocument other)
        {
            if (other == null || other == this) return;
            GoLayer prev = null;
            foreach (GoLayer ol in other.Layers)
            {
                GoLayer mine = FindLayer(ol, other);
                if (mine == null)
                {
                    mine = prev != null ? myLayers.CreateNewLayerAfter(prev) : myLayers.CreateNewLayerBefore(myLayers[0]);
                    mine.Identifier = ol.Identifier;
                    mine.AllowView = ol.AllowView;
                    mine.AllowPrint = ol.AllowPrint;
                    mine.AllowSelect = ol.AllowSelect;
                    mine.AllowMove = ol.AllowMove;
                    mine.AllowCopy = ol.AllowCopy;
                    mine.AllowDelete = ol.AllowDelete;
                    mine.AllowResize = ol.AllowResize;
                    mine.AllowEdit = ol.AllowEdit;
                    mine.AllowLink = ol.AllowLink;
                }
                if (ol == other.DefaultLayer && mine.IsEmpty && DefaultLayer.IsEmpty) DefaultLayer = mine;
                prev = mine;
            }
        }

        // The layer of this document matching a layer of another document (same identifier,
        // or for unnamed layers the default layer when that one is the other's default).
        private GoLayer FindLayer(GoLayer other, GoDocument otherDoc)
        {
            if (other.Identifier != null) return myLayers.Find(other.Identifier);
            if (other == otherDoc.DefaultLayer && DefaultLayer.Identifier == null) return DefaultLayer;
            return null;
        }

        // ---- collection ------------------------------------------------------------------------

        public virtual int Count
        {
            get
            {
                int n = 0;
                foreach (GoLayer l in myLayers) n += l.Count;
                return n;
            }
        }

        public virtual bool IsEmpty
        {
            get { return Count == 0; }
        }

        // Adds a top-level object: links to the links layer, anything else to the default layer.
        public virtual void Add(GoObject obj)
        {
            if (obj == null) return;
            if (obj.Parent == null && obj.myLayer != null && obj.myLayer.Document == this) return;
            GoLayer layer = obj is IGoLink ? LinksLayer : DefaultLayer;
            layer.Add(obj);
        }

        public virtual bool Remove(GoObject obj)
        {
            if (obj == null || obj.Document != this) return false;
            if (obj.Parent != null) return obj.Parent.Remove(obj);
            return obj.myLayer.Remove(obj);
        }

        public virtual bool Contains(GoObject obj)
        {
            return obj != null && obj.Document == this;
        }

        public virtual void Clear()
        {
            foreach (GoLayer l in myLayers)
            {
                foreach (GoObject obj in l.myObjects.ToArray()) l.Remove(obj);
            }
        }

        public GoLayerCollectionObjectEnumerator GetEnumerator()
        {
            return new GoLayerCollectionObjectEnumerator(myLayers);
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator()
        {
            return new GoLayerCollectionObjectEnumerator(myLayers);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new GoLayerCollectionObjectEnumerator(myLayers);
        }

        // The union of the bounds of the objects (of those visible in the view, when given).
        public static RectangleF ComputeBounds(IGoCollection coll, GoView view)
        {
            bool any = false;
            RectangleF r = RectangleF.Empty;
            if (coll == null) return r;
            foreach (GoObject obj in coll)
            {
                if (obj == null) continue;
                if (view != null && !obj.CanView()) continue;
                RectangleF b = view != null ? obj.ExpandPaintBounds(obj.Bounds, view) : obj.Bounds;
                r = any ? RectangleF.Union(r, b) : b;
                any = true;
            }
            return r;
        }

        public static RectangleF ComputeBounds(IGoCollection coll)
        {
            return ComputeBounds(coll, null);
        }

        // ---- copying ---------------------------------------------------------------------------

        public virtual GoCopyDictionary CreateCopyDictionary()
        {
            return new GoCopyDictionary();
        }

        // Copies the objects of coll (not those whose parent is copied too) into this document,
        // each to the layer matching its original's; returns the map original -> copy.
        public virtual GoCopyDictionary CopyFromCollection(IGoCollection coll, bool copyableOnly, bool dragging, SizeF offset, GoCopyDictionary env)
        {
            if (env == null) env = CreateCopyDictionary();
            env.DestinationDocument = this;
            if (coll == null) return env;
            List<GoObject> items = new List<GoObject>(coll);
            HashSet<GoObject> set = new HashSet<GoObject>(items);
            List<KeyValuePair<GoObject, GoObject>> copies = new List<KeyValuePair<GoObject, GoObject>>();
            foreach (GoObject obj in items)
            {
                if (obj == null) continue;
                bool parentCopied = false;
                for (GoObject p = obj.Parent; p != null; p = p.Parent)
                {
                    if (set.Contains(p)) { parentCopied = true; break; }
                }
                if (parentCopied) continue;
                if (copyableOnly && !obj.CanCopy()) continue;
                if (env[obj] != null) continue;
                GoObject copy = env.Copy(obj);
                if (copy != null) copies.Add(new KeyValuePair<GoObject, GoObject>(obj, copy));
            }
            env.FinishDelayedCopies();
            foreach (KeyValuePair<GoObject, GoObject> kv in copies)
            {
                GoObject copy = kv.Value;
                if (offset.Width != 0 || offset.Height != 0)
                {
                    PointF pos = copy.Position;
                    copy.Position = new PointF(pos.X + offset.Width, pos.Y + offset.Height);
                }
                GoLayer orig = kv.Key.Layer;
                GoLayer dest = null;
                if (orig != null)
                {
                    if (orig.Document == this) dest = orig;
                    else if (orig.Identifier != null) dest = myLayers.Find(orig.Identifier);
                    else if (orig.Document != null && orig == orig.Document.DefaultLayer) dest = DefaultLayer;
                }
                if (dest != null) dest.Add(copy);
                else Add(copy);
            }
            return env;
        }

        // ---- avoidable objects (used by link routing) ------------------------------------------

        public virtual bool IsAvoidable(GoObject obj)
        {
            return obj is IGoNode && obj.CanView();
        }

        public virtual RectangleF GetAvoidableRectangle(GoObject obj)
        {
            RectangleF b = obj.Bounds;
            b.Inflate(2, 2);
            return b;
        }

        public bool SuspendsRouting { get; set; }

        // ---- change notification ---------------------------------------------------------------

        public bool SkipsUndoManager
        {
            get { return mySkipsUndoManager; }
            set { mySkipsUndoManager = value; }
        }

        public bool Initializing
        {
            get { return myInitializing; }
            set { myInitializing = value; }
        }

        // Tells every listener of a change and records it for undo.
        public virtual void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            GoChangedEventArgs e = new GoChangedEventArgs(this, hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect);
            GoUndoManager um = myUndoManager;
            if (um != null && !mySkipsUndoManager && !myInitializing)
            {
                GoObject go = obj as GoObject;
                if (go == null || !go.SkipsUndoManagerInHierarchy) um.DocumentChanged(this, e);
            }
            OnChanged(e);
        }

        protected virtual void OnChanged(GoChangedEventArgs e)
        {
            GoChangedEventHandler h = Changed;
            if (h != null) h(this, e);
        }

        // Undo or redo a document-level change (insertion, removal, reordering, paper color).
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            GoObject obj = e.Object as GoObject;
            switch (e.Hint)
            {
                case GoObject.HintInserted:
                    {
                        GoLayer layer = e.NewValue as GoLayer;
                        if (obj == null) return;
                        if (undo) { if (layer != null) layer.Remove(obj); else Remove(obj); }
                        else if (layer != null) layer.InsertAt(e.NewInt, obj);
                        else Add(obj);
                        return;
                    }
                case GoObject.HintRemoved:
                    {
                        GoLayer layer = e.OldValue as GoLayer;
                        if (obj == null) return;
                        if (undo) { if (layer != null) layer.InsertAt(e.OldInt, obj); else Add(obj); }
                        else if (layer != null) layer.Remove(obj);
                        else Remove(obj);
                        return;
                    }
                case GoLayer.HintReordered:
                    {
                        GoLayer layer = e.NewValue as GoLayer;
                        if (obj != null && layer != null) layer.MoveToIndex(obj, undo ? e.OldInt : e.NewInt);
                        return;
                    }
                case HintChangedPaperColor:
                    PaperColor = (Color)e.GetValue(undo);
                    return;
            }
        }

        // ---- transactions and undo -------------------------------------------------------------

        public virtual GoUndoManager UndoManager
        {
            get { return myUndoManager; }
            set
            {
                if (myUndoManager == value) return;
                if (myUndoManager != null) myUndoManager.RemoveDocument(this);
                myUndoManager = value;
                if (value != null) value.AddDocument(this);
            }
        }

        internal bool IsUndoingRedoing
        {
            get { return myUndoManager != null && myUndoManager.IsUndoingRedoing; }
        }

        internal static bool IsReplaying(GoDocument doc)
        {
            return doc != null && doc.IsUndoingRedoing;
        }

        internal int TransactionLevel
        {
            get { return myTransactionLevel; }
        }

        public virtual bool StartTransaction()
        {
            myTransactionLevel++;
            if (myUndoManager != null) myUndoManager.StartTransaction();
            return true;
        }

        public virtual bool FinishTransaction(string tname)
        {
            if (myTransactionLevel <= 0) return false;
            myTransactionLevel--;
            GoUndoManagerCompoundEdit edit = null;
            if (myUndoManager != null) edit = myUndoManager.FinishTransaction(tname);
            if (myTransactionLevel == 0)
                RaiseChanged(HintFinishedTransaction, 0, edit, 0, tname, RectangleF.Empty, 0, tname, RectangleF.Empty);
            return true;
        }

        public virtual bool AbortTransaction()
        {
            if (myTransactionLevel <= 0) return false;
            myTransactionLevel--;
            GoUndoManagerCompoundEdit edit = null;
            if (myUndoManager != null) edit = myUndoManager.AbortTransaction();
            if (myTransactionLevel == 0)
                RaiseChanged(HintAbortedTransaction, 0, edit, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
            return true;
        }

        public virtual bool CanUndo()
        {
            return myUndoManager != null && myUndoManager.CanUndo();
        }

        public virtual bool CanRedo()
        {
            return myUndoManager != null && myUndoManager.CanRedo();
        }

        public virtual void Undo()
        {
            if (myUndoManager != null) myUndoManager.Undo();
        }

        public virtual void Redo()
        {
            if (myUndoManager != null) myUndoManager.Redo();
        }
    }
}
