/*
 * Edits the channel type of a snake node through SnakeEditDialog. EditValue needs a CustomDesc
 * descriptor and a DiagramSnakeNodeInfo whose node belongs to a DiagramDoc. It hands the dialog
 * the node's snake, every other snake node in the document, the channel count and the label. On
 * OK, inside one transaction, it records the type and size changes for undo, updates the node, and
 * refreshes the sound flow file only when the snake name changed. The returned string is the new
 * type, or the old one after cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using System.Windows.Forms;
using System.Collections.Generic;

using Designer.Core;
using Designer.UI;
using Designer.ObjectInsert;
using Designer.Sequence;
using Designer.Memory;

namespace Designer.Widget.PropertyGrid
{
    public class SnakeTypeEditor : System.Drawing.Design.UITypeEditor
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
            // Any missing piece returns null without opening the dialog.
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            if (prop is null)
            {
                return null;
            }

            DiagramSnakeNodeInfo info = context.Instance as DiagramSnakeNodeInfo;
            if (info is null)
            {
                return null;
            }

            if (info.Node == null)
            {
                return null;
            }

            DiagramDoc doc = info.Node.Document as DiagramDoc;
            if(doc is null)
            {
                return null;
            }

            string ret = info.Type;

            // The node itself is removed from the list, so the dialog sees only the document's
            // other snake nodes.
            List<DiagramSnakeNode> nodes = doc.GetTypeMatchObjects<DiagramSnakeNode>();

            nodes.Remove(info.Node);

            using (SnakeEditDialog dlg = new SnakeEditDialog(info.Node.Snake, nodes, info.Node.ChannelCount, info.Label))
            {
                Utility.SetDlgStartPositionCursorNear(dlg, Cursor.Position, true, 0);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    //プロパティの設定前にRaiseする(relayoutの前に)Undo対象にする
                    info.Node.Document.StartTransaction();
                    // The type string is the channel count with a "Ch" suffix, so 8 channels give
                    // "8Ch".
                    ret = dlg.ChannelCount.ToString() + "Ch";
                    info.Node.Document.RaiseChanged(DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                        DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMKind,
                        info, 0, info.Type, new System.Drawing.RectangleF(), 0, ret, new System.Drawing.RectangleF());

                    //relayoutにあわせて移動する親の分も含めてUndo対象にしておく
                    info.Node.Document.RaiseChanged(DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged,
                        DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMSize,
                        info, 0, info.Size, new System.Drawing.RectangleF(), 0, info.Node.Icon.Size.ToSize(),
                        new System.Drawing.RectangleF());

                    // The size record above pairs info.Size with the icon size as it stands before
                    // UpdateCptInfo runs. The label is read before the update and compared with
                    // the dialog's name afterwards, and only a name change saves the sound flow
                    // file.
                    string lastName = info.Label;
                    info.Node.UpdateCptInfo(dlg.SnakeName, dlg.ChannelCount);
                    // The info's Type takes ret only after the node has been updated.
                    info.Type = ret;

                    if (lastName != dlg.SnakeName)
                    {
                        doc.SaveSoundFlowFile(false);
                        doc.SetSoundFlowCommand(2);
                    }

                    //ウィンドウイベントのUndo-Redo 設定
                    info.Node.Document.FinishTransaction("type Change!!");
                }
            }
            // After cancel, ret still holds info.Type, so the grid gets the unchanged type.
            return ret;
    	}
    }
}
