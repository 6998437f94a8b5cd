/*
 * Edits every port label of a diagram node at once from the property grid of one of its ports.
 * EditValue resolves the port, its document, the current view (through the DeviceTabControl in the
 * descriptor's LocalDB) and the port's parent node. It then opens PortLabelEditDialog for that
 * node. Confirmed labels are applied to the left ports and then the right ports inside one
 * transaction, each recorded for undo before it is set, and the sound flow file and simulation are
 * refreshed. The grid receives the edited port's own new label.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;

using Designer.Core;
using Designer.UI;
using Designer.ObjectInsert;

namespace Designer.Widget.PropertyGrid
{
    public class PortLabelTypeEditor : System.Drawing.Design.UITypeEditor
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
            // A missing port info, port, descriptor or parent returns the value unchanged. A
            // missing document or view returns null instead.
            DiagramPortInfo info = context.Instance as DiagramPortInfo;
            if (info is null)
            {
                return value;
            }
            DiagramPort port = info.Port;
            if (port is null)
            {
                return value;
            }
            DiagramDoc doc = port.Document as DiagramDoc;
            if(doc == null)
            {
                return null;
            }
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            if (prop is null)
            {
                return value;
            }

            DiagramView view = null;
            Designer.Memory.LocalDatabase localDB = prop.LocalDB;
            if (!(localDB is null))
            {
                DeviceTabControl devCtrl = localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
                if (!(devCtrl is null))
                {
                    view = (IDiagramView)devCtrl.GetCurrentView() as DiagramView;
                }
            }
            if(view is null)
            {
                return null;
            }

            // Labels are edited for the node that owns the port, not just for the selected port.
            IDiagramNode parent = port.Parent as IDiagramNode;
            if(parent is null)
            {
                return value;
            }

            using (PortLabelEditDialog dlg = new PortLabelEditDialog(parent))
            {
                Utility.SetDlgStartPositionCursorNear(dlg, Cursor.Position, true, 0);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The dialog result pairs the left labels (Key) with the right labels (Value).
                    // A null result means nothing is applied and no transaction is opened.
                    KeyValuePair<List<string>, List<string>>? refLabels = dlg.PortLabels();
                    if (refLabels != null)
                    {
                        //1つ先のウィンドウイベント発生前に動作させる。
                        info.Port.Document.StartTransaction();

                        KeyValuePair<List<string>, List<string>> labels = (KeyValuePair<List<string>, List<string>>)refLabels;

                        List<string> listLabels = labels.Key;
                        // Only as many labels as both the list and the ports allow are applied.
                        // For example, 3 labels for 2 left ports sets 2 and ignores the third, and
                        // extra ports keep their labels.
                        int nNum = Math.Min(listLabels.Count, parent.LeftPortsCount);
                        for (int i = 0; i < nNum; i++)
                        {
                            DiagramPort targetPort = parent.GetLeftPort(i) as DiagramPort;
                            if (targetPort != null)
                            {
                                // Changed records the old name and the new label for undo before
                                // SetLabel writes the label.
                                targetPort.Changed(DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_InOut, targetPort.Name, listLabels[i]);
                                targetPort.Info.SetLabel(listLabels[i]);
                            }
                        }

                        // refLabels.Value.Value is the right-side list of the unwrapped pair.
                        listLabels = refLabels.Value.Value;
                        nNum = Math.Min(listLabels.Count, parent.RightPortsCount);
                        for (int i = 0; i < nNum; i++)
                        {
                            DiagramPort targetPort = parent.GetRightPort(i) as DiagramPort;
                            if (targetPort != null)
                            {
                                targetPort.Changed(DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_InOut, targetPort.Name, listLabels[i]);
                                targetPort.Info.SetLabel(listLabels[i]);
                            }
                        }
                        // The edited port is one of the parent's ports, so its label now reflects
                        // the new list.
                        value = port.Info.Label;

                        prop.IsEditByDialog = true;

                        doc.SaveSoundFlowFile(false);
                        doc.SetSoundFlowCommand(2);

                        //サウンドフロー更新
                        if (view.IsShowSoundFlow())
                        {
                            view.StartSoundFlowSimulateLastTime();//サウンドフローをトレースする
                        }

                        //ウィンドウイベントのUndo-Redo 設定
                        info.Port.Document.FinishTransaction("port label changed.");
                    }
                }
            }
            return value;
    	}
    }
}
