/*
 * Edits the input and output counts of a user block node through UserBlockEditDialog. The current
 * type string from the grid is converted to a pair that seeds the dialog. On OK, inside one
 * transaction, the two chosen counts are turned back into a type string, the type and size changes
 * are raised for undo, and the node is updated. The returned string is the new type, or info.Type
 * after cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Designer.Core;
using Designer.UI;
using Designer.ObjectInsert;
using Designer.Sequence;
using Designer.Memory;

namespace Designer.Widget.PropertyGrid
{
    public class UserBlockTypeEditor : System.Drawing.Design.UITypeEditor
    {
    	public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context is null)
            {
                return base.GetEditStyle(context);
            }
            if (context.PropertyDescriptor.IsReadOnly)
                return System.Drawing.Design.UITypeEditorEditStyle.None;

            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
    	
    	public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
    	{
            // A descriptor that is not a CustomDesc, or an instance that is not a
            // DiagramUserBlockNodeInfo, returns null with no dialog.
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            if (prop is null)
            {
                return null;
            }

            DiagramUserBlockNodeInfo info = context.Instance as DiagramUserBlockNodeInfo;
            if (info is null)
            {
                return null;
            }

            string ret = info.Type;

            // The incoming value is read as a string, and the Key and Value of the converted
            // result seed the dialog's two initial settings.
            var type = DiagramUserBlockNode.ConvertTypeToChannel(value as string);
            using (UserBlockEditDialog dlg = new UserBlockEditDialog(type.Key, type.Value))
            {
                Utility.SetDlgStartPositionCursorNear(dlg, Cursor.Position, true, 0);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    //1つ先のウィンドウイベント発生前に動作させる。
                    info.Node.Document.StartTransaction();
                    
                    //プロパティの設定前にRaiseする(relayoutの前に)Undo対象にする 
                    int numInput = dlg.InputIndex;
                    int numOutput = dlg.OutputIndex;
                    // The new type string is built from the input and output indexes chosen in the
                    // dialog.
                    ret = DiagramUserBlockNode.ConvertTypeToString(numInput, numOutput);
                    info.Node.Document.RaiseChanged(DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                        DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMKind,
                        info, 0, info.Type, new System.Drawing.RectangleF(), 0, ret, new System.Drawing.RectangleF());

                    //relayoutにあわせて移動する親の分も含めてUndo対象にしておく
                    info.Node.Document.RaiseChanged(DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                        DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMSize,
                        info, 0, info.Size, new System.Drawing.RectangleF(), 0, 
                        info.Node.IsExpanded ? info.Node.ExpandSize.ToSize() : info.Node.CollapseSize.ToSize(),
                        new System.Drawing.RectangleF());

                    // The size record just above uses ExpandSize or CollapseSize depending on
                    // whether the node is expanded, read before UpdateCptInfo changes the node.
                    info.Node.UpdateCptInfo(numInput, numOutput);
                    info.Type = ret;

                    //ウィンドウイベントのUndo-Redo 設定
                    info.Node.Document.FinishTransaction("type Change!!");
                }
            }
            // After cancel, ret is still info.Type, so the grid keeps the old type.
            return ret;
    	}
    }
}
