/*
 * Property grid editor for a diagram node's component type, offering a modal dialog only on nodes
 * whose category allows changes. EditValue sends nodes named Delay to ChageTypeDelay, which lets
 * the user pick from every category displayed under that name, and sends all others to ChangeType,
 * which stays within the node's category. Both place the dialog near the cursor. On OK they open a
 * document transaction, ask ConnecterInterface.set to run cmd_CptChange, and on success raise
 * change events, return the component's dispType and update the node's component info and Type.
 * The transaction is finished after any OK, whether or not the command succeeded.
 */
using Designer.Core;
using Designer.Memory;
using Designer.ObjectInsert;
using Northwoods.Go;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Designer.Widget
{
	// タイプ
	class ComponentTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Any context that is null, has no instance, or is not a DiagramNodeInfo falls back to
			// the base style; a node whose category has ChEdit false, or a read-only property,
			// gets no edit button.
			if (context == null)
			{
				return base.GetEditStyle(context);
			}

			if (context.Instance == null)
			{
				return base.GetEditStyle(context);
			}

			DiagramNodeInfo node = context.Instance as DiagramNodeInfo;
			if (node == null)
			{
				return base.GetEditStyle(context);
			}

            if( !node.Node.Category.ChEdit ){
                return UITypeEditorEditStyle.None;
            }

            if (context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.None;
            }
    
		    return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Null is returned when the descriptor is not a CustomDesc or the instance is not a
			// DiagramNodeInfo; otherwise ret starts as the incoming value and is only replaced
			// after a successful change.
			CustomDesc prop = context.PropertyDescriptor as CustomDesc;
			if (prop == null)
				return null;

			DiagramNodeInfo info = context.Instance as DiagramNodeInfo;
			if (info == null)
				return null;

			object ret = value;

		    if (info.Name == "Delay")
		    {
                ChageTypeDelay(ref ret, info);
		    }
            else
            {
                ChangeType(ref ret, info);
            }

			return ret;
		}

		private bool ChageTypeDelay(ref object ret, DiagramNodeInfo info)
        {
            bool bRet = true;

            // Only categories whose DispName equals the node's Name are offered, so for a Delay
            // node this gathers the categories shown as Delay; with none, the dialog gets an empty
            // list.
            var categories = new System.Collections.Generic.List<Category>();
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            foreach (var cate in gdb.Categories)
            {
                if (cate.DispName != info.Name)
                    continue;
                categories.Add(cate);
            }

            using (var chgDlg = new ObjectInsertMultiDialog(categories, info.Node.Component, ObjectInsertMultiDialog.CALL_TYPE.NORMAL))
		    {
		        Utility.SetDlgStartPositionCursorNear(chgDlg, Cursor.Position, true, 0);

		        DialogResult res = chgDlg.ShowDialog();
                if (res == DialogResult.OK)
                {
                    bool setRet = false;
                    // The change command is only sent for a node with a non-empty Name; otherwise
                    // setRet stays false and the node is left as it was.
                    if (info.Node.Name != "")
                    {
                        ((GoObject) info.Node).Document.StartTransaction();
                        // Both UIDs are formatted with the B specifier, braces around the
                        // hyphenated digits, and the address is 512/ followed by the node number,
                        // so node 3 gives 512/3.
                        var value = new System.Collections.Generic.Dictionary<string, object>()
                        {
                            {"devUID", info.Node.DevUID.ToString("B")},
                            {"cptUID", info.Node.UID.ToString("B")},
                            {"prmAddr", "512/" + info.Node.No},
                            {"cptName", chgDlg.GetComponentName()},
                        };

                        setRet = ConnecterInterface.set("cmd_CptChange", value);
                    }
                    // The two change events are raised while ret still holds the old display type,
                    // so the second one carries old and new; reassigning ret first would make both
                    // values the new one.
                    if (setRet)
                    {
                        // カーソル処理
                        Application.UseWaitCursor = true;
                        Cursor.Current = Cursors.WaitCursor;
                        // ノードを変更したのでイベントを投げる※
                        ((GoObject) info.Node).Document.RaiseChanged(10001, 11000, info, 0, info.Node.Name, new RectangleF(), 0,
                            chgDlg.GetComponentName(), new RectangleF());
                        ((GoObject)info.Node).Document.RaiseChanged(10001, 11001, info, 0, ret, new RectangleF(), 0,
                            chgDlg.GetComponent().Ditail["dispType"], new RectangleF());
                    }
                    if (setRet)
                    {
                        ret = chgDlg.GetComponent().Ditail["dispType"];

                        // NodeにDictionaryを記録
                        var compName = chgDlg.GetComponentName();
                        Category cate = null;
                        Designer.Memory.Component comp = null;
                        // break leaves only the inner loop, so if the chosen name appears in
                        // several categories the last matching one is kept; with no match both
                        // cate and comp stay null when passed to UpdateCptInfo.
                        foreach (var cateTmp in categories)
                        {
                            foreach (var compTmp in cateTmp.Components)
                            {
                                if (compTmp.Name == compName)
                                {
                                    cate = cateTmp;
                                    comp = compTmp;
                                    break;
                                }
                            }
                        }
                        info.Node.UpdateCptInfo(cate, comp);
                        info.Node.Type = ret.ToString();
                    }

                    ((GoObject) info.Node).Document.FinishTransaction("type Change!!");
                }
		    }

		    return bRet;
        }

		private bool ChangeType(ref object ret, DiagramNodeInfo info)
		{
			bool bRet = true;

			// Unlike the Delay path, the dialog is limited to the node's own category, and after
			// the change the category is looked up again by its DispName.
			using (var chgDlg = new ObjectInsertDialog(info.Node.Category, info.Node.Component, ObjectInsertDialog.CALL_TYPE.CHANGE_TYPE))
			{
			    Utility.SetDlgStartPositionCursorNear(chgDlg, Cursor.Position, true, 0);

				DialogResult res = chgDlg.ShowDialog();
				if (res == DialogResult.OK)
				{
                    bool setRet = false;
                    if (info.Node.Name != "")
                    {
                        ((GoObject) info.Node).Document.StartTransaction();
                        var value = new System.Collections.Generic.Dictionary<string, object>()
                        {
                            {"devUID", info.Node.DevUID.ToString("B")},
                            {"cptUID", info.Node.UID.ToString("B")},
                            {"prmAddr", "512/" + info.Node.No},
                            {"cptName", chgDlg.GetComponentName()},
                        };

                        setRet = ConnecterInterface.set("cmd_CptChange", value);
                    }
                    if (setRet)
                    {
                        // カーソル処理
                        Application.UseWaitCursor = true;
                        Cursor.Current = Cursors.WaitCursor;
						// ノードを変更したのでイベントを投げる※
						((GoObject)info.Node).Document.RaiseChanged(10001, 11000, info, 0, info.Node.Name, new RectangleF(), 0,
							chgDlg.GetComponentName(), new RectangleF());
						((GoObject)info.Node).Document.RaiseChanged(10001, 11001, info, 0, ret, new RectangleF(), 0,
							chgDlg.GetComponent().Ditail["dispType"], new RectangleF());
					}
					if (setRet)
					{
						ret = chgDlg.GetComponent().Ditail["dispType"];

						// ノードのプロパティからDictionaryを参照
						Category cate = Utility.findCategory(info.Node.Category.DispName);
						Designer.Memory.Component comp = Utility.findComponent(cate, chgDlg.GetComponentName());
						info.Node.UpdateCptInfo(cate, comp);
						info.Node.Type = ret.ToString();
					}

					((GoObject) info.Node).Document.FinishTransaction("type Change!!");
				}
			}

			return bRet;
		}
	}
}
