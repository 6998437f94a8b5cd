// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the view's editing commands — permissions, transactions, undo/redo,
// cut/copy/paste through the clipboard, delete, moving and copying the selection, creating
// links, select all / select by first letter, in-place text editing — and the events the view
// raises about them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public partial class GoView
    {
        private int myMaximumSelectionCount = 999999;
        private GoPickInRectangleStyle mySelectInRectangleStyle = GoPickInRectangleStyle.SelectableOnlyContained;
        private SizeF myResizeHandleSize = new SizeF(6, 6);
        private float myResizeHandlePenWidth = 1;
        private GoObject myNewLinkPrototype;
        private GoControl myEditControl;

        // Clipboard format of a copied document; within this program the document itself.
        internal static readonly string ClipboardFormat = typeof(GoDocument).FullName;

        public event EventHandler SelectionFinished;
        public event EventHandler SelectionStarting;
        public event EventHandler<GoSelectionEventArgs> ObjectEdited;
        public event EventHandler<GoSelectionEventArgs> LinkCreated;
        public event EventHandler<GoSelectionEventArgs> LinkRelinked;
        public event EventHandler<GoInputEventArgs> BackgroundSelectionDropped;
        public event EventHandler<GoInputEventArgs> BackgroundSelectionDropReject;
        public event EventHandler<GoObjectEventArgs> ObjectSelectionDropped;
        public event EventHandler<GoObjectEventArgs> ObjectSelectionDropReject;

        // ---- settings --------------------------------------------------------------------------------

        public int MaximumSelectionCount
        {
            get { return myMaximumSelectionCount; }
            set { myMaximumSelectionCount = value; }
        }

        public GoPickInRectangleStyle SelectInRectangleStyle
        {
            get { return mySelectInRectangleStyle; }
            set { mySelectInRectangleStyle = value; }
        }

        // Size of a resize handle in view pixels.
        public SizeF ResizeHandleSize
        {
            get { return myResizeHandleSize; }
            set { myResizeHandleSize = value; if (mySelection != null) mySelection.MarkHandlesDirty(); Invalidate(); }
        }

        public float ResizeHandlePenWidth
        {
            get { return myResizeHandlePenWidth; }
            set { myResizeHandlePenWidth = value; Invalidate(); }
        }

        // The link copied for every link drawn by the user.
        public GoObject NewLinkPrototype
        {
            get { return myNewLinkPrototype; }
            set { myNewLinkPrototype = value; }
        }

        // ---- permissions -----------------------------------------------------------------------------

        public virtual bool CanSelectObjects() { return true; }
        /// <summary>
        /// Each permission check here returns a fixed true in this stub. In GoDiagram, these checks
        /// also depend on the view's Allow settings (such as AllowMove) and on the document's own
        /// permission checks.
        /// </summary>
        public virtual bool CanMoveObjects() { return true; }
        public virtual bool CanDeleteObjects() { return true; }
        public virtual bool CanInsertObjects() { return true; }
        public virtual bool CanEditObjects() { return true; }
        public virtual bool CanLinkObjects() { return true; }
        public virtual bool CanResizeObjects() { return true; }
        public virtual bool CanReshapeObjects() { return true; }

        // ---- transactions and undo ------------------------------------------------------------------

        public virtual bool StartTransaction()
        {
            GoDocument doc = Document;
            return doc != null && doc.StartTransaction();
        }

        public virtual bool FinishTransaction(string tname)
        {
            GoDocument doc = Document;
            return doc != null && doc.FinishTransaction(tname);
        }

        public virtual bool AbortTransaction()
        {
            GoDocument doc = Document;
            return doc != null && doc.AbortTransaction();
        }

        public virtual bool CanUndo()
        {
            GoDocument doc = Document;
            return doc != null && doc.CanUndo();
        }

        public virtual bool CanRedo()
        {
            GoDocument doc = Document;
            return doc != null && doc.CanRedo();
        }

        public virtual void Undo()
        {
            GoDocument doc = Document;
            if (doc == null) return;
            EndEditing();
            doc.Undo();
            CleanSelection();
        }

        public virtual void Redo()
        {
            GoDocument doc = Document;
            if (doc == null) return;
            EndEditing();
            doc.Redo();
            CleanSelection();
        }

        // Drops selected objects that are no longer in the document.
        private void CleanSelection()
        {
            GoSelection sel = mySelection;
            if (sel == null) return;
            GoDocument doc = Document;
            foreach (GoObject obj in sel.CopyArray())
            {
                if (obj.Document != doc) sel.Remove(obj);
            }
            sel.MarkHandlesDirty();
            Invalidate();
        }

        // ---- edit commands ---------------------------------------------------------------------------

        public virtual void EditCopy()
        {
            GoSelection sel = Selection;
            if (sel.IsEmpty) return;
            CopyToClipboard(sel);
        }

        public virtual void EditCut()
        {
            GoSelection sel = Selection;
            if (sel.IsEmpty || !CanDeleteObjects()) return;
            StartTransaction();
            bool ok = false;
            try
            {
                CopyToClipboard(sel);
                DeleteSelection(sel);
                ok = true;
            }
            finally
            {
                if (ok) FinishTransaction("Cut");
                else AbortTransaction();
            }
        }

        public virtual void EditDelete()
        {
            GoSelection sel = Selection;
            if (sel.IsEmpty || !CanDeleteObjects()) return;
            StartTransaction();
            bool ok = false;
            try
            {
                DeleteSelection(sel);
                ok = true;
            }
            finally
            {
                if (ok) FinishTransaction("Delete Selection");
                else AbortTransaction();
            }
        }

        public virtual void EditPaste()
        {
            if (!CanInsertObjects()) return;
            StartTransaction();
            bool ok = false;
            try
            {
                GoCopyDictionary env = PasteFromClipboard();
                SelectCopies(env);
                ok = true;
            }
            finally
            {
                if (ok) FinishTransaction("Paste");
                else AbortTransaction();
            }
        }

        // Selects the top-level copies made by a copy operation.
        private void SelectCopies(GoCopyDictionary env)
        {
            if (env == null) return;
            GoSelection sel = Selection;
            sel.Clear();
            foreach (System.Collections.DictionaryEntry entry in env)
            {
                GoObject copy = entry.Value as GoObject;
                if (copy == null || copy.Document != Document) continue;
                if (!copy.IsTopLevel) continue;
                if (copy.CanSelect()) sel.Add(copy);
            }
            RaiseSelectionFinished();
        }

        // Removes the deletable objects of the selection from the document.
        internal virtual void DeleteSelection(GoSelection sel)
        {
            foreach (GoObject obj in sel.CopyArray())
            {
                if (!obj.CanDelete()) continue;
                if (obj.Document == null) continue;
                sel.Remove(obj);
                obj.Remove();
            }
        }

        // Edits the text of the object (F2): the object itself or, for a node, its label.
        internal void EditEdit(GoObject obj)
        {
            if (obj == null || !CanEditObjects()) return;
            GoText text = obj as GoText;
            if (text == null)
            {
                IGoLabeledPart lab = obj as IGoLabeledPart;
                GoGroup g = obj as GoGroup;
                if (lab != null && g != null)
                {
                    foreach (GoObject child in g)
                    {
                        GoText t = child as GoText;
                        if (t != null && t.Text == lab.Text) { text = t; break; }
                    }
                }
            }
            if (text != null && text.CanEdit()) text.DoBeginEdit(this);
        }

        public virtual void SelectAll()
        {
            if (!CanSelectObjects()) return;
            GoSelection sel = Selection;
            GoDocument doc = Document;
            if (doc == null) return;
            foreach (GoObject obj in doc)
            {
                if (sel.Count >= myMaximumSelectionCount) break;
                if (obj.CanSelect() && obj.CanView()) sel.Add(obj);
            }
            RaiseSelectionFinished();
        }

        // Selects the next node (after the primary selection, in document order) whose label
        // starts with c; false when there is none.
        public virtual bool SelectNextNode(char c)
        {
            GoDocument doc = Document;
            if (doc == null) return false;
            List<GoObject> nodes = new List<GoObject>();
            foreach (GoObject obj in doc)
            {
                IGoLabeledPart lab = obj as IGoLabeledPart;
                if (lab != null && obj.CanSelect() && obj.CanView()) nodes.Add(obj);
            }
            if (nodes.Count == 0) return false;
            GoObject primary = Selection.Primary;
            int start = primary != null ? nodes.IndexOf(primary) : -1;
            for (int i = 1; i <= nodes.Count; i++)
            {
                GoObject obj = nodes[(start + i + nodes.Count) % nodes.Count];
                if (MatchesNodeLabel(obj as IGoLabeledPart, c))
                {
                    Selection.Select(obj);
                    ScrollRectangleToVisible(obj.Bounds);
                    return true;
                }
            }
            return false;
        }

        protected virtual bool MatchesNodeLabel(IGoLabeledPart lab, char c)
        {
            if (lab == null) return false;
            string text = lab.Text;
            if (string.IsNullOrEmpty(text)) return false;
            return char.ToUpperInvariant(text[0]) == char.ToUpperInvariant(c);
        }

        // ---- clipboard -------------------------------------------------------------------------------

        // Puts a copy of the objects (in a document of the view's document type) on the clipboard.
        public virtual void CopyToClipboard(IGoCollection coll)
        {
            GoDocument doc = Document;
            if (coll == null || coll.IsEmpty || doc == null)
            {
                SetClipboard(new DataObject());
                return;
            }
            GoDocument clipdoc;
            try
            {
                clipdoc = (GoDocument)Activator.CreateInstance(doc.GetType());
            }
            catch (MissingMethodException)
            {
                clipdoc = new GoDocument();
            }
            clipdoc.UndoManager = null;
            clipdoc.MergeLayersFrom(doc);
            GoCollection all = new GoCollection();
            all.AddRange(coll);
            doc.Layers.SortByZOrder(all);
            clipdoc.CopyFromCollection(all, true, false, SizeF.Empty, null);
            DataObject data = CreateDataObject(coll, clipdoc);
            SetClipboard(data);
        }

        private static void SetClipboard(DataObject data)
        {
            try
            {
                Clipboard.SetDataObject(data, false);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
        }

        // The document last copied by this program. A document cannot leave the process, so the
        // clipboard carries a token naming it (under ClipboardFormat) and a picture.
        private static GoDocument theClipboardDocument;
        private static string theClipboardToken;

        // The data put on the clipboard: the token of the copied document and a picture of the
        // objects.
        protected virtual DataObject CreateDataObject(IGoCollection coll, GoDocument clipdoc)
        {
            theClipboardDocument = clipdoc;
            theClipboardToken = Guid.NewGuid().ToString("N");
            DataObject data = new DataObject();
            data.SetData(ClipboardFormat, false, theClipboardToken);
            try
            {
                Bitmap bmp = GetBitmapFromCollection(coll);
                data.SetData(DataFormats.Bitmap, true, bmp);
            }
            catch (ArgumentException)
            {
            }
            return data;
        }

        // Copies the document on the clipboard into this view's document; returns the map of
        // originals to copies (empty when the clipboard holds no document of this program).
        public virtual GoCopyDictionary PasteFromClipboard()
        {
            GoDocument doc = Document;
            GoDocument clipdoc = ReadClipboardDocument();
            if (doc == null || clipdoc == null) return new GoCopyDictionary();
            GoCollection all = new GoCollection();
            foreach (GoObject obj in clipdoc) all.Add(obj);
            return doc.CopyFromCollection(all, false, false, SizeF.Empty, null);
        }

        private static GoDocument ReadClipboardDocument()
        {
            IDataObject data = null;
            try
            {
                data = Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            if (data == null || !data.GetDataPresent(ClipboardFormat)) return null;
            string token = data.GetData(ClipboardFormat) as string;
            if (token == null || token != theClipboardToken) return null;
            return theClipboardDocument;
        }

        // ---- moving and copying the selection ---------------------------------------------------

        // The selected objects that move: those without a selected parent, movable ones only
        // (copyableOnly: copyable ones).
        private List<GoObject> TopSelection(IGoCollection sel, bool copy)
        {
            HashSet<GoObject> all = new HashSet<GoObject>();
            foreach (GoObject o in sel) all.Add(o);
            List<GoObject> result = new List<GoObject>();
            foreach (GoObject o in sel)
            {
                bool parentIn = false;
                for (GoObject p = o.Parent; p != null; p = p.Parent) if (all.Contains(p)) { parentIn = true; break; }
                if (parentIn) continue;
                if (copy ? !o.CanCopy() : !o.CanMove()) continue;
                result.Add(o);
            }
            return result;
        }

        // Snaps the offset so that the first object lands on the grid.
        private SizeF SnapOffset(List<GoObject> objs, SizeF offset)
        {
            if (!SnapsDrag) return offset;
            foreach (GoObject o in objs)
            {
                if (o is IGoLink) continue;
                PointF loc = o.Location;
                PointF snapped = FindNearestGridPoint(new PointF(loc.X + offset.Width, loc.Y + offset.Height));
                return new SizeF(snapped.X - loc.X, snapped.Y - loc.Y);
            }
            return offset;
        }

        // Moves the selection by offset (snapped to the grid when grid is set). Links move only
        // when not both of their ends move with the selection (those are rerouted).
        public virtual void MoveSelection(GoSelection sel, SizeF offset, bool grid)
        {
            if (sel == null || sel.IsEmpty) return;
            List<GoObject> objs = TopSelection(sel, false);
            if (grid) offset = SnapOffset(objs, offset);
            if (offset.Width == 0 && offset.Height == 0) return;
            HashSet<GoObject> moved = new HashSet<GoObject>(objs);
            List<GoObject> links = new List<GoObject>();
            foreach (GoObject obj in objs)
            {
                if (obj is IGoLink) { links.Add(obj); continue; }
                PointF loc = obj.Location;
                obj.DoMove(this, loc, new PointF(loc.X + offset.Width, loc.Y + offset.Height));
            }
            foreach (GoObject obj in links)
            {
                IGoLink link = (IGoLink)obj;
                if (EndMoves(link.FromPort, moved) && EndMoves(link.ToPort, moved)) continue;
                PointF loc = obj.Location;
                obj.DoMove(this, loc, new PointF(loc.X + offset.Width, loc.Y + offset.Height));
            }
        }

        private static bool EndMoves(IGoPort port, HashSet<GoObject> moved)
        {
            if (port == null) return false;
            for (GoObject o = port.GoObject; o != null; o = o.Parent)
            {
                if (moved.Contains(o)) return true;
            }
            return false;
        }

        // Copies the selection, offset by offset, into the document and selects the copies.
        public virtual void CopySelection(GoSelection sel, SizeF offset, bool grid)
        {
            GoDocument doc = Document;
            if (sel == null || sel.IsEmpty || doc == null) return;
            List<GoObject> objs = TopSelection(sel, true);
            if (objs.Count == 0) return;
            if (grid) offset = SnapOffset(objs, offset);
            GoCollection coll = new GoCollection();
            foreach (GoObject o in objs) coll.Add(o);
            doc.Layers.SortByZOrder(coll);
            GoCopyDictionary env = doc.CopyFromCollection(coll, true, true, offset, null);
            SelectCopies(env);
        }

        // ---- links -------------------------------------------------------------------------------

        // Makes a link (a copy of NewLinkPrototype) between the ports and adds it to the document
        // (into the innermost subgraph holding both ports' nodes, if any).
        public virtual IGoLink CreateLink(IGoPort fromPort, IGoPort toPort)
        {
            GoDocument doc = Document;
            if (doc == null || fromPort == null || toPort == null) return null;
            GoObject proto = myNewLinkPrototype ?? new GoLink();
            GoCopyDictionary env = doc.CreateCopyDictionary();
            GoObject copy = env.CopyComplete(proto);
            IGoLink link = copy as IGoLink;
            if (link == null) return null;
            link.FromPort = fromPort;
            link.ToPort = toPort;
            GoSubGraphBase sg = CommonSubGraph(fromPort.GoObject, toPort.GoObject);
            if (sg != null) sg.Add(copy);
            else doc.LinksLayer.Add(copy);
            return link;
        }

        // The innermost subgraph that holds the nodes of both ports (not one of the nodes itself).
        private static GoSubGraphBase CommonSubGraph(GoObject a, GoObject b)
        {
            if (a == null || b == null) return null;
            GoObject na = a.ParentNode ?? a;
            GoObject nb = b.ParentNode ?? b;
            for (GoObject p = na.Parent; p != null; p = p.Parent)
            {
                GoSubGraphBase sg = p as GoSubGraphBase;
                if (sg != null && nb != sg && nb.IsChildOf(sg)) return sg;
            }
            return null;
        }

        // ---- in-place editing --------------------------------------------------------------------

        // The GoControl (hosting a Windows Forms control over an object) of the edit in progress;
        // setting it (null ends) removes the previous one from the view.
        public GoControl EditControl
        {
            get { return myEditControl; }
            set
            {
                GoControl old = myEditControl;
                if (old == value) return;
                myEditControl = value;
                if (old != null)
                {
                    old.Remove();
                    old.ReleaseControl(this);
                }
                if (value != null)
                {
                    Layers.Default.Add(value);
                }
                else if (old != null && CanFocus && !IsDisposed)
                {
                    Focus();
                }
            }
        }

        public bool IsEditing
        {
            get { return myEditControl != null; }
        }

        // Ends an edit in progress (the editor keeps what the user typed only through its own
        // accept path: leaving the editor accepts).
        internal void EndEditing()
        {
            GoControl ctl = myEditControl;
            if (ctl == null) return;
            ctl.DoEndEdit(this);
            if (myEditControl == ctl) EditControl = null;
        }

        internal void UpdateEditControlBounds()
        {
            GoControl ctl = myEditControl;
            if (ctl != null) ctl.UpdateControlBounds(this);
        }

        // ---- events --------------------------------------------------------------------------------

        public virtual void RaiseSelectionFinished()
        {
            EventHandler h = SelectionFinished;
            if (h != null) h(this, EventArgs.Empty);
        }

        public virtual void RaiseSelectionStarting()
        {
            EventHandler h = SelectionStarting;
            if (h != null) h(this, EventArgs.Empty);
        }

        public virtual void RaiseObjectEdited(GoObject obj)
        {
            EventHandler<GoSelectionEventArgs> h = ObjectEdited;
            if (h != null) h(this, new GoSelectionEventArgs(obj));
        }

        public virtual void RaiseLinkCreated(GoObject obj)
        {
            OnLinkCreated(new GoSelectionEventArgs(obj));
        }

        protected virtual void OnLinkCreated(GoSelectionEventArgs evt)
        {
            EventHandler<GoSelectionEventArgs> h = LinkCreated;
            if (h != null) h(this, evt);
        }

        public virtual void RaiseLinkRelinked(GoObject obj)
        {
            EventHandler<GoSelectionEventArgs> h = LinkRelinked;
            if (h != null) h(this, new GoSelectionEventArgs(obj));
        }

        public virtual void RaiseBackgroundSelectionDropped(GoInputEventArgs evt)
        {
            EventHandler<GoInputEventArgs> h = BackgroundSelectionDropped;
            if (h != null) h(this, evt);
        }

        public virtual void RaiseBackgroundSelectionDropReject(GoInputEventArgs evt)
        {
            EventHandler<GoInputEventArgs> h = BackgroundSelectionDropReject;
            if (h != null) h(this, evt);
        }

        public virtual void RaiseObjectSelectionDropReject(GoObjectEventArgs evt)
        {
            EventHandler<GoObjectEventArgs> h = ObjectSelectionDropReject;
            if (h != null) h(this, evt);
        }

        protected virtual void OnObjectSelectionDropped(GoObjectEventArgs evt)
        {
            EventHandler<GoObjectEventArgs> h = ObjectSelectionDropped;
            if (h != null) h(this, evt);
        }
    }
}
