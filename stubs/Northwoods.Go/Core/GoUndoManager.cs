// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): records the changes of its documents as one compound edit per
// transaction and undoes/redoes them by replaying the records through ChangeValue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    public partial class GoUndoManager
    {
        private readonly ArrayList myCompEdits = new ArrayList();
        // Index of the edit that Undo undoes next (-1: none).
        private int myCurrentEditIndex = -1;
        private GoUndoManagerCompoundEdit myIncompleteEdit;
        private int myLevel;
        private bool myIsUndoing;
        private bool myIsRedoing;
        private readonly List<GoDocument> myDocuments = new List<GoDocument>();

        public GoUndoManager()
        {
            MaximumEditCount = -1;
        }

        // The completed compound edits, oldest first.
        public IList AllEdits
        {
            get { return myCompEdits; }
        }

        public int UndoEditIndex
        {
            get { return myCurrentEditIndex; }
        }

        // At most this many edits are kept (negative: no limit).
        public int MaximumEditCount { get; set; }

        public GoUndoManagerCompoundEdit CurrentEdit
        {
            get { return myIncompleteEdit; }
        }

        public bool IsUndoing
        {
            get { return myIsUndoing; }
        }

        public bool IsRedoing
        {
            get { return myIsRedoing; }
        }

        internal bool IsUndoingRedoing
        {
            get { return myIsUndoing || myIsRedoing; }
        }

        public int TransactionLevel
        {
            get { return myLevel; }
        }

        internal void AddDocument(GoDocument doc)
        {
            if (!myDocuments.Contains(doc)) myDocuments.Add(doc);
        }

        internal void RemoveDocument(GoDocument doc)
        {
            myDocuments.Remove(doc);
        }

        public virtual void Clear()
        {
            myCompEdits.Clear();
            myCurrentEditIndex = -1;
            myIncompleteEdit = null;
            myLevel = 0;
        }

        /// <summary>
        /// Unlike the library's StartTransaction, which also notifies the managed documents that a
        /// transaction has started, this stub only counts the level and opens an edit.
        /// </summary>
        public virtual bool StartTransaction()
        {
            myLevel++;
            if (myIncompleteEdit == null) myIncompleteEdit = new GoUndoManagerCompoundEdit();
            return true;
        }

        // Completes the compound edit when the outermost transaction finishes; returns it.
        public virtual GoUndoManagerCompoundEdit FinishTransaction(string tname)
        {
            if (myLevel > 0) myLevel--;
            GoUndoManagerCompoundEdit edit = myIncompleteEdit;
            if (myLevel > 0 || edit == null) return edit;
            myIncompleteEdit = null;
            if (edit.AllEdits.Count == 0) return null;
            edit.Name = tname;
            edit.IsComplete = true;
            // a new edit drops the ones that were undone
            while (myCompEdits.Count > myCurrentEditIndex + 1) myCompEdits.RemoveAt(myCompEdits.Count - 1);
            myCompEdits.Add(edit);
            if (MaximumEditCount > 0)
            {
                while (myCompEdits.Count > MaximumEditCount) myCompEdits.RemoveAt(0);
            }
            myCurrentEditIndex = myCompEdits.Count - 1;
            return edit;
        }

        // Drops the outermost transaction, undoing the changes made within it.
        public virtual GoUndoManagerCompoundEdit AbortTransaction()
        {
            if (myLevel > 0) myLevel--;
            GoUndoManagerCompoundEdit edit = myIncompleteEdit;
            if (myLevel > 0 || edit == null) return edit;
            myIncompleteEdit = null;
            if (edit.AllEdits.Count > 0)
            {
                myIsUndoing = true;
                try { edit.Undo(); }
                finally { myIsUndoing = false; }
            }
            return edit;
        }

        // Records a change reported by a document.
        public virtual void DocumentChanged(object sender, GoChangedEventArgs e)
        {
            if (IsUndoingRedoing) return;
            if (!IsUndoable(e)) return;
            if (myIncompleteEdit == null) myIncompleteEdit = new GoUndoManagerCompoundEdit();
            myIncompleteEdit.AddEdit(new GoChangedEventArgs(e));
        }

        // Transaction and undo notifications themselves are not recorded.
        protected virtual bool IsUndoable(GoChangedEventArgs e)
        {
            int h = e.Hint;
            return !(h >= 100 && h < 200);
        }

        public virtual bool CanUndo()
        {
            return myLevel == 0 && myCurrentEditIndex >= 0 && myCurrentEditIndex < myCompEdits.Count;
        }

        public virtual bool CanRedo()
        {
            return myLevel == 0 && myCurrentEditIndex + 1 < myCompEdits.Count;
        }

        /// <summary>
        /// After replaying, this stub sends the documents only a finished-undo notification; the
        /// library also raises a starting-undo notification before it undoes.
        /// </summary>
        public virtual void Undo()
        {
            if (!CanUndo()) return;
            GoUndoManagerCompoundEdit edit = myCompEdits[myCurrentEditIndex] as GoUndoManagerCompoundEdit;
            myCurrentEditIndex--;
            myIsUndoing = true;
            try
            {
                if (edit != null) edit.Undo();
            }
            finally
            {
                myIsUndoing = false;
            }
            foreach (GoDocument doc in myDocuments.ToArray())
                doc.RaiseChanged(GoDocument.HintFinishedUndo, 0, edit, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
        }

        public virtual void Redo()
        {
            if (!CanRedo()) return;
            myCurrentEditIndex++;
            GoUndoManagerCompoundEdit edit = myCompEdits[myCurrentEditIndex] as GoUndoManagerCompoundEdit;
            myIsRedoing = true;
            try
            {
                if (edit != null) edit.Redo();
            }
            finally
            {
                myIsRedoing = false;
            }
            foreach (GoDocument doc in myDocuments.ToArray())
                doc.RaiseChanged(GoDocument.HintFinishedRedo, 0, edit, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
        }
    }
}
