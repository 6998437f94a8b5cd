/*
 * Changes the type of a diagram node from the property grid by opening one of three selection
 * dialogs and passing the choice to the device and the diagram. EditValue resolves the node, its
 * category, the current DiagramView (through the DeviceTabControl held by the descriptor's
 * LocalDB) and its DiagramDoc, then opens a transaction. It then picks a helper from the category:
 * multi-component categories use ChageTypeMulti, two card categories use ChangeTypeCard, and every
 * other category uses ChangeType. After the helper it refreshes the sound flow and any enclosing
 * user block, then closes the transaction. The helpers report a new type through the ref
 * parameter, which becomes the value returned to the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;

using Designer.Core;
using Designer.UI;
using Designer.ObjectInsert;
using Designer.Memory;
using Designer.Sequence;
using Component = Designer.Memory.Component;

namespace Designer.Widget.PropertyGrid
{
    public class ComponentTypeEditor : System.Drawing.Design.UITypeEditor
    {
    	public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Editing is offered only when the instance is a DiagramNodeInfo whose category allows
            // changes (ChEdit) and whose descriptor is writable. Any other instance gets the base
            // style.
            if (context is null)
            {
                return base.GetEditStyle(context);
            }
            if (context.Instance is null)
            {
                return base.GetEditStyle(context);
            }

            DiagramNodeInfo info = (context.Instance as DiagramNodeInfo);
            if (info is null)
            {
                return base.GetEditStyle(context);
            }

            if (!info.Node.Category.ChEdit)
                return System.Drawing.Design.UITypeEditorEditStyle.None;

            if (context.PropertyDescriptor.IsReadOnly)
                return System.Drawing.Design.UITypeEditorEditStyle.None;

            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
    	
    	public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
    	{
            // Each early exit returns the incoming value, so the grid sees no change when any link
            // in the chain is missing.
            object ret = value;
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            DiagramNodeInfo info = context.Instance as DiagramNodeInfo;
            if (prop is null || info is null)
            {
                return ret;
            }

            DiagramNode node = info.Node;
            if (node is null)
            {
                return ret;
            }

            Category cat = node.Category;
            if (cat is null)
            {
                return ret;
            }

            DiagramView view = null;
            // The view is found through the controller registered in the descriptor's local
            // database, not through the context or the provider.
            LocalDatabase localDB = prop.LocalDB;
            if (!(localDB is null))
            {
                DeviceTabControl devCtrl = localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
                if (!(devCtrl is null))
                    view = (IDiagramView)devCtrl.GetCurrentView() as DiagramView;
            }
            if (view is null)
            {
                return ret;
            }
            DiagramDoc doc = view.DiagramDoc;
            if (doc is null)
            {
                return ret;
            }
            //1つ先のウィンドウイベント発生前に動作させる。
            doc.StartTransaction();

            // The category checks run in this order. The two IDs are compared after ToUpper, so
            // lowercase IDs also match.
            if (cat.Type == "component/multi")
            {
                ChageTypeMulti(ref ret, info, view);
            }
            else if (
                Utility.ToString(cat.ID).ToUpper() == "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}"  // external input card
                || Utility.ToString(cat.ID).ToUpper() == "{43E6237F-AF05-43C0-A8B7-E9B167385835}"  // external output card
                )
            {
                ChangeTypeCard(ref ret, info, localDB);
            }
            else
            {
                // Every category that is neither multi nor one of the two cards goes through the
                // ordinary object insert dialog.
                ChangeType(ref ret, info, view);
            }

            //サウンドフローを更新
            doc.SaveSoundFlowFile(false);
            // These sound flow steps run even when the helper changed nothing, such as after a
            // cancelled dialog.
            doc.SetSoundFlowCommand(2);
            if (view.IsShowSoundFlow()) view.StartSoundFlowSimulateLastTime();

            //ユーザーブロックのサイズ更新
            if( node.Parent is DiagramUserBlockNode )
            {
                // When the node sits inside a user block, that block's size is refreshed after the
                // type change, using NEAR relocation.
                DiagramUserBlockNode ub = node.Parent as DiagramUserBlockNode;
                ub.RefreshSize(view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            }

            //ウィンドウイベントのUndo-Redo 設定
            doc.FinishTransaction("EditValue");
            // ret is the original value unless a helper replaced it with the chosen component's
            // dispType.
            return ret;
    	}

        /// <summary>
        /// MultiComponentのCompoentを変更するか判定して実施します。
        /// </summary>
        private bool ChageTypeMulti(ref object ret, DiagramNodeInfo info, DiagramView view)
        {
            // Returns false before any dialog opens when the info, view, node, document or
            // component is missing.
            if (info == null || view == null)
            {
                return false;
            }
            DiagramDoc doc = view.DiagramDoc;
            DiagramNode node = info.Node;
            if (node == null || doc == null)
            {
                return false;
            }
            Component cmp = node.Component;
            if (cmp == null)
            {
                return false;
            }

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            List<Category> cates = new List<Category>();
            if (gdb != null)
            {
                // The candidates are all global categories whose display name equals the info's
                // Name. Several can share that name, and all of them are handed to the dialog.
                foreach (Category cat in gdb.Categories)
                {
                    if (cat.DispName == info.Name)
                    {
                        cates.Add(cat);
                    }
                }
            }

            // With no matching category, no dialog is shown and false is returned.
            if(cates.Count <= 0)
            {
                return false;
            }

            bool bRet = true;
            using (ObjectInsertMultiDialog dlgObjectInsertMulti = new ObjectInsertMultiDialog(cates, cmp, ObjectInsertMultiDialog.CALL_TYPE.NORMAL))
            {
                System.Windows.Forms.DialogResult dialogResult = DialogResult.Cancel;
                Utility.SetDlgStartPositionCursorNear(dlgObjectInsertMulti, Cursor.Position, true, 0);
                dialogResult = dlgObjectInsertMulti.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    // Choosing the component already in place returns true without sending
                    // anything or touching ret.
                    if (cmp.Name == dlgObjectInsertMulti.GetComponentName())
                    {
                        return true;
                    }
                    bool bSuccess = false;
                    // The change request is sent only for a node with a non-empty name. An unnamed
                    // node leaves bSuccess false, so no diagram change follows.
                    if (node.Name != "")
                    {
                        doc.StartTransaction();
                        Dictionary<string, object> dicParam = new Dictionary<string, object>();
                        // The UIDs are sent in the "B" format, which wraps the hyphenated GUID in
                        // braces. prmAddr joins a fixed prefix with the node number, so No 3 gives
                        // "512/3".
                        dicParam.Add("devUID", node.DevUID.ToString("B"));
                        dicParam.Add("cptUID", node.UID.ToString("B"));
                        dicParam.Add("prmAddr", "512/" + node.No);
                        dicParam.Add("cptName", dlgObjectInsertMulti.GetComponentName());
                        // The diagram is updated only when ConnecterInterface.set reports success
                        // for cmd_CptChange.
                        bSuccess = ConnecterInterface.set("cmd_CptChange", dicParam);
                    }
                    if (bSuccess)
                    {
                        // The name, kind and size changes are raised as undo records before the
                        // node is updated, so each record holds the old value first. The name goes
                        // from the node name to the new component name, the kind from ret to the
                        // new dispType, and the size from info.Size to the current icon size.
                        System.Windows.Forms.Application.UseWaitCursor = true;
                        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                        node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged, DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMName, info, 0, node.Name,
                            new System.Drawing.RectangleF(), 0, dlgObjectInsertMulti.GetComponentName(), new System.Drawing.RectangleF());

                        node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                            DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMKind,
                            info, 0, ret, new System.Drawing.RectangleF(), 0, dlgObjectInsertMulti.GetComponent().Ditail["dispType"], new System.Drawing.RectangleF());

                        node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                            DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMSize,
                            info, 0, info.Size, new System.Drawing.RectangleF(), 0, node.Icon.Size.ToSize(), new System.Drawing.RectangleF());
                    }

                    if (bSuccess)
                    {
                        view.HideSoundFlow(false);
                        ret = dlgObjectInsertMulti.GetComponent().Ditail["dispType"];
                        string name = dlgObjectInsertMulti.GetComponentName();
                        Category targetcate = null;
                        Component targetcmp = null;
                        // The break leaves only the inner loop, so if several categories hold the
                        // chosen name, the last one scanned wins. If no category holds it, both
                        // targets stay null when passed to UpdateCptInfo.
                        foreach (Category cate in cates)
                        {
                            foreach (Component eachcp in cate.Components)
                            {
                                if (eachcp.Name == name)
                                {
                                    targetcate = cate;
                                    targetcmp = eachcp;
                                    break;
                                }
                            }
                        }
                        node.UpdateCptInfo(targetcate, targetcmp);
                        // Type takes the dispType string, the same value handed back through ret.
                        node.Type = ret.ToString();
                    }

                    //ウィンドウイベントのUndo-Redo 設定
                    doc.FinishTransaction("type Change!!");
                }
                // bRet is never cleared, so every path that reaches the dialog returns true,
                // whether the user pressed OK or not.
                return bRet;
            }
        }

        /// <summary>
        /// 外部入力・外部出力カードの入出力変更を行います。
        /// </summary>
        private bool ChangeTypeCard(ref object ret, DiagramNodeInfo info, LocalDatabase localDB)
        {
            // The dialog receives the card type with any "(IN)" or "(OUT)" suffix stripped, so
            // both directions open the same selection.
            using (ObjectInsertSlot dlg = new ObjectInsertSlot(info.Type.Replace("(IN)", "").Replace("(OUT)", "")))
            {
                Utility.SetDlgStartPositionCursorNear(dlg, Cursor.Position, true, 0);
                System.Windows.Forms.DialogResult dialogResult = dlg.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    Card cardAsigned = dlg.GetCard();
                    // The card assignment is queued with the local SequenceManager rather than
                    // applied here. ret is left untouched, so EditValue hands back the old value.
                    SequenceManager sequenceManager = localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                    if(sequenceManager is null)
                    {
                        return false;
                    }
                    string cardName = cardAsigned != null ? cardAsigned.Name : "";
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("devUID", info.Node.DevUID.ToString("B"));
                    param.Add("name", cardName); // empty string if None selected
                    // The parent object is passed only when the node has one.
                    if (info.Node.Parent != null)
                        param.Add("object", info.Node.Parent);
                    sequenceManager.ResistLocal("cmd_CaedSet", param);
                }
            }
            // Cancel also returns true; the only false result comes from a missing
            // SequenceManager.
            return true;
        }

        /// <summary>
        /// カテゴリの変更を行います。
        /// </summary>
        private bool ChangeType(ref object ret, DiagramNodeInfo info, DiagramView view)
        {
            bool bRet = true;
            Dictionary<string, int> dicTotalComponents = null;
            // Counts of the components already in the document are gathered and passed to the
            // dialog, which opens in CHANGE_TYPE mode.
            Utility.GetComponentTotalCount(out dicTotalComponents, view.DiagramDoc, info.Node);
            using (ObjectInsertDialog dlgObjectInsert = new ObjectInsertDialog(info.Node.Category, info.Node.Component, ObjectInsertDialog.CALL_TYPE.CHANGE_TYPE, dicTotalComponents))
            {
                System.Windows.Forms.DialogResult dialogResult = DialogResult.Cancel;
                Utility.SetDlgStartPositionCursorNear(dlgObjectInsert, Cursor.Position, true, 0);
                dialogResult = dlgObjectInsert.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    if (info.Node.Component.Name == dlgObjectInsert.GetComponentName())
                    {
                        return true;
                    }
                    bool bSuccess = false;
                    // As in the multi path, only a named node sends cmd_CptChange. This path
                    // reaches the document through info.Node for the transaction.
                    if (info.Node.Name != "")
                    {
                        info.Node.Document.StartTransaction();
                        Dictionary<string, object> dicParam = new Dictionary<string, object>();
                        dicParam.Add("devUID", info.Node.DevUID.ToString("B"));
                        dicParam.Add("cptUID", info.Node.UID.ToString("B"));
                        dicParam.Add("prmAddr", "512/" + info.Node.No);
                        dicParam.Add("cptName", dlgObjectInsert.GetComponentName());
                        bSuccess = ConnecterInterface.set("cmd_CptChange", dicParam);
                    }
                    if (bSuccess)
                    {
                        System.Windows.Forms.Application.UseWaitCursor = true;
                        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                        info.Node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged, DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMName, info, 0, info.Node.Name,
                            new System.Drawing.RectangleF(), 0, dlgObjectInsert.GetComponentName(), new System.Drawing.RectangleF());

                        info.Node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                            DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMKind,
                            info, 0, ret, new System.Drawing.RectangleF(), 0, dlgObjectInsert.GetComponent().Ditail["dispType"], new System.Drawing.RectangleF());

                        info.Node.Document.RaiseChanged(
                            DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                            DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMSize,
                            info, 0, info.Size, new System.Drawing.RectangleF(), 0, info.Node.Icon.Size.ToSize(), new System.Drawing.RectangleF());
                    }

                    // DBからコンポーネント検索
                    if (bSuccess)
                    {
                        view.HideSoundFlow(false);
                        ret = dlgObjectInsert.GetComponent().Ditail["dispType"];

                        // The new component is looked up under the category found by the node's
                        // current category display name, and then matched by the chosen component
                        // name.
                        Category cat = Utility.findCategory(info.Node.Category.DispName);
                        Component cmp = Utility.findComponent(cat, dlgObjectInsert.GetComponentName());

                        info.Node.UpdateCptInfo(cat, cmp);

                        info.Node.Type = ret.ToString();
                    }

                    //ウィンドウイベントのUndo-Redo 設定
                    info.Node.Document.FinishTransaction("type Change!!");
                }
            }
            return bRet;
        }
    }
}
