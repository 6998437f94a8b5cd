using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Designer.Memory;
using Designer.Sequence;

namespace Designer.UI
{
    /// <summary>
    /// The edit commands of the device diagram. Adding, cutting, copying, pasting, duplicating and
    /// deleting objects are queued as the matching sequences (cmd_Object*) of the SequenceManager,
    /// which check the edit, tell the host and change the diagram; the sequences use the Base*
    /// methods for the plain diagram part of the edit.
    /// </summary>
    public partial class DiagramView
    {
        /// <summary>
        /// Queues a sequence command of this view's device; false when there is no sequencer.
        /// </summary>
        private bool ResistEditSequence(string cmd, Dictionary<string, object> operand)
        {
            LocalDatabase ld = (m_device != null) ? m_device.Parent as LocalDatabase : null;
            if (ld == null)
            {
                return false;
            }
            SequenceManager sequencer = ld.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
            if (sequencer == null)
            {
                return false;
            }
            operand["devUID"] = m_device.ID.ToString("B");
            return sequencer.ResistLocal(cmd, operand);
        }

        /// <summary>
        /// The selected objects as the sequences take them.
        /// </summary>
        private List<object> GetSelectionList()
        {
            List<object> list = new List<object>();
            foreach (GoObject obj in this.Selection)
            {
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// Adds new objects: each entry of list is a dictionary with the "object" to add and the
        /// parameter "list" to set on it (or a card name string). fromStamp: placed by the stamp
        /// tool, which shows no information messages.
        /// </summary>
        public bool EditAdd(List<object> list, bool fromStamp)
        {
            if (list == null || list.Count == 0)
            {
                return false;
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("list", list);
            operand.Add("fromStamp", fromStamp);
            return ResistEditSequence("cmd_ObjectAdd", operand);
        }

        public override void EditCut()
        {
            if (this.Selection.IsEmpty)
            {
                return;
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("list", GetSelectionList());
            ResistEditSequence("cmd_ObjectCut", operand);
        }

        public override void EditCopy()
        {
            if (this.Selection.IsEmpty)
            {
                return;
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("list", GetSelectionList());
            ResistEditSequence("cmd_ObjectCopy", operand);
        }

        public override void EditPaste()
        {
            ResistEditSequence("cmd_ObjectAddPaste", new Dictionary<string, object>());
        }

        public override void EditDelete()
        {
            if (this.Selection.IsEmpty)
            {
                return;
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("list", GetSelectionList());
            ResistEditSequence("cmd_ObjectDelete", operand);
        }

        /// <summary>
        /// Duplicates the selected objects beside them.
        /// </summary>
        public void EditDuplicate()
        {
            if (this.Selection.IsEmpty)
            {
                return;
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("list", GetSelectionList());
            ResistEditSequence("cmd_ObjectDuplicate", operand);
        }

        /// <summary>
        /// Pastes only the parameter values of the copied component onto the selected components.
        /// </summary>
        public void EditSetPaste()
        {
            if (this.Selection.IsEmpty)
            {
                return;
            }
            DiagramDoc copyDoc = ReadFromClipboard();
            if (copyDoc == null)
            {
                return;
            }
            GoCollection selection = new GoCollection();
            selection.AddRange(this.Selection);
            GoCollection objects = new GoCollection();
            foreach (GoObject obj in copyDoc)
            {
                objects.Add(obj);
            }
            Dictionary<string, object> operand = new Dictionary<string, object>();
            operand.Add("goSelection", selection);
            operand.Add("objects", objects);
            ResistEditSequence("cmd_ObjectSetPaste", operand);
        }

        /// <summary>
        /// Pastes the copied objects into the selected user defined block.
        /// </summary>
        public void EditPasteToUserBlock()
        {
            ResistEditSequence("cmd_ObjectAddPasteToUserBlock", new Dictionary<string, object>());
        }

        /// <summary>
        /// The plain paste of the diagram (objects from the clipboard into the document, selected).
        /// </summary>
        public void BaseEditPaste()
        {
            base.EditPaste();
        }

        /// <summary>
        /// The plain copy of the diagram: the objects go to the clipboard.
        /// </summary>
        public void BaseEditCopy(GoCollection coll)
        {
            CopyToClipboard(coll);
        }

        /// <summary>
        /// Pastes the clipboard objects into the selected user defined block (the block the paste
        /// was opened on): they are copied into the document and then moved into the block, which
        /// stays selected.
        /// </summary>
        public void BaseEditPasteToUserBlock()
        {
            DiagramUserBlockNode block = m_pasteInfo.OpenContextObject as DiagramUserBlockNode;
            if (block == null)
            {
                block = this.Selection.First as DiagramUserBlockNode;
            }
            if (block == null)
            {
                return;
            }
            StartTransaction();
            PasteFromClipboard();
            DiagramDoc doc = this.DiagramDoc;
            if (doc != null)
            {
                foreach (GoObject obj in doc.GetPasteObjects())
                {
                    if (obj.Parent == null)
                    {
                        block.AddDiagramObject(obj, this);
                    }
                }
            }
            m_pasteInfo.Reset();
            FinishTransaction("Paste To User Defined Block");
        }

        /// <summary>
        /// Opens (expand) or closes the selected user defined blocks that may be opened (not
        /// protected in Protect lock mode).
        /// </summary>
        public void OpenUserBlock(bool expand)
        {
            foreach (GoObject obj in this.Selection.CopyArray())
            {
                DiagramUserBlockNode block = obj as DiagramUserBlockNode;
                if (block == null || block.IsExpanded == expand)
                {
                    continue;
                }
                if (block.Protect && block.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect)
                {
                    continue;
                }
                block.Info.SetExpand(expand);
            }
        }

        /// <summary>
        /// Select All is possible when not in setup display and something can be selected.
        /// </summary>
        public bool JudgementEnableSelectAll()
        {
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }
            foreach (GoObject obj in this.Document)
            {
                if (obj.CanSelect())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unselect All is possible when something is selected.
        /// </summary>
        public bool JudgementEnableUnSelectAll()
        {
            return !this.Selection.IsEmpty;
        }

        /// <summary>
        /// Width of a grid cell (the wiring tools measure port distances with it).
        /// </summary>
        public float GridCellSizeWidth
        {
            get { return this.GridCellSize.Width; }
        }
    }
}
