/*
 * Part of the main window form that manages the right-side panels, side-window states, project
 * commands and shutdown. It shows or hides the right-side panels from how many tool boxes and
 * buttons they hold, and works out a side window's Hide/Fold/Fix state from whether its name is
 * held by a side button, a tool box, or neither. Requests such as the component editor action,
 * save, sync and the MTX editor are sent through ConnecterInterface.set as a command name plus a
 * dictionary of named arguments; save, sync and the editor are refused with a warning while setup
 * is showing. It also pushes a pending property grid edit, toggles the trace-signal-path flag and
 * its toolbar image, and on Dispose detaches event handlers, removes controllers from the local
 * database, then disposes owned panels before the base form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml.Serialization;
using Northwoods.Go;
using Designer.Core;
using Designer.Memory;
using Designer.Widget;
using Designer.Common;
using System.Diagnostics;
using Designer.Widget.PropertyGrid;

namespace Designer.UI
{
	/// <summary>
	/// メインウィンドウクラス
	/// </summary>
	public partial class MainWindow : System.Windows.Forms.Form
	{
        #region Initialize

        #region Shown Event

		/// <summary>
		/// 表示サイド判定
		/// </summary>
		private void showRightSideJudgement()
		{
			// The show/hide calls below are bracketed by BeginUpdate/EndUpdate on
			// splitContainerSub so the several layout changes are applied together; the EndUpdate
			// call at the end pairs with this one.
			ControllUpdater.BeginUpdate(splitContainerSub);
			//サイドツールバーの数を数えてサブウィンドウ部の表示を判定する。
			if(0 < rightSideToolBox.BoxCount)
			{
				showRightSideToolBox();					//スプリットを元に戻す。
			}
			else
			{
				hideRightSideToolBox();					//スプリットを閉じる。
			}
			//サイドボタンの数を数えてサブウィンドウ部の表示を判定する。
			if(0 < rightSideButtonControl.ButtonCount)
			{
				showRightSideButton();					//スプリットを元に戻す。
			}
			else
			{
				hideRightSideButton();					//スプリットを閉じる。
			}
			//サイドウィンドウ両方が無いときは、右側ウィンドウ部さえ閉じてしまう。
			if(0==rightSideButtonControl.ButtonCount && 0==rightSideToolBox.BoxCount)
			{
				hideRightSideAll();						//スプリットを閉じる。
			}
			else
			{
				showRightSideAll();
			}
			ControllUpdater.EndUpdate(splitContainerSub);
		}

        #endregion    //-- Shown Event

        #endregion    //-- Initialize

		#region Check Window State
		/// <summary>
		/// ウィンドウ名称に対するWINDOW_STATE調べる。
		/// </summary>
		private MainWindowInfo.WINDOW_STATE GetWindowState(String name)
		{
			// Fix is the default, so a name that matches neither side's list also returns Fix.
			MainWindowInfo.WINDOW_STATE retstate = MainWindowInfo.WINDOW_STATE.Fix;
			DesignerSideButtonControl	butCtrl  = null; 
			DesignerToolBox				boxPanel = null;
			// These names belong to the left side panels; the next branch lists the names that
			// belong to the right side.
			if(name == TAB_COMPONENTS || name == TAB_PRM_GROUP || name == TAB_LINK_GROUP || name == TAB_CPT_LINK)
			{// 左
				butCtrl  = leftSideButtonControl;
				boxPanel = leftSideToolBox;
			}
			else if(name == TAB_PROPERTIES || name == TAB_PARAMETERS || name == TAB_DEBUG)
			{// 右
				butCtrl  = rightSideButtonControl;
				boxPanel = rightSideToolBox;
			}
			// Both references are set together, so this is false only when the name matched
			// neither list.
			if(butCtrl != null && boxPanel != null)
			{
				bool btn_flag = butCtrl.IsButton(name);
				bool box_flag = boxPanel.IsBoxPanel(name);
				// A name held by neither control is Hide, a name held only as a button is Fold,
				// and a name held only as a box panel is Fix; if both report the name, no branch
				// matches and the Fix default stands.
				if(!btn_flag && !box_flag)
				{
					retstate = MainWindowInfo.WINDOW_STATE.Hide;
				}
				else if(btn_flag && !box_flag)
				{
					retstate = MainWindowInfo.WINDOW_STATE.Fold;
				}
				else if(!btn_flag && box_flag)
				{
					retstate = MainWindowInfo.WINDOW_STATE.Fix;
				}
			}
			return retstate;
		}
		#endregion    //-- Check Window State

		#region ComponentEditor on each device

		/// <summary>
		/// コンポーネントエディターのクローズ
		/// </summary>
		private void CloseAllComponentEditor()
		{
			/* See COMMAND_LIST */
			Dictionary<string, object> set = new Dictionary<string, object>();
			// The selected device's GUID is formatted with "B", which gives the braced, hyphenated
			// form; cptAction 0 is the close request, while the show and hide methods below send 1
			// and 2 with the same command name.
			set.Add("devID", deviceTabControl.GetSelectDevGuid().ToString("B"));
			set.Add("cptAction", 0);
			ConnecterInterface.set("cmd_CptEditorEachDevice", set);
		}	//-- CloseAllComponentEditor

		/// <summary>
		/// コンポーネントエディターのオープン
		/// </summary>
		private void ShowAllComponentEditor()
		{
			Dictionary<string, object> set = new Dictionary<string, object>();
			set.Add("devID", deviceTabControl.GetSelectDevGuid().ToString("B"));
			set.Add("cptAction", 1);
			ConnecterInterface.set("cmd_CptEditorEachDevice", set);
		}	//-- ShowAllComponentEditor

		/// <summary>
		/// コンポーネントエディターの非表示
		/// </summary>
		private void HideAllComponentEditor()
		{
			Dictionary<string, object> set = new Dictionary<string, object>();
			set.Add("devID", deviceTabControl.GetSelectDevGuid().ToString("B"));
			set.Add("cptAction", 2);
			ConnecterInterface.set("cmd_CptEditorEachDevice", set);
		}	//-- HideAllComponentEditor

		#endregion    //-- ComponentEditor on each device

		#region Save / Sync

		/// <summary>
		/// プロジェクトの保存
		/// </summary>
		private void SaveProjectToView(CmdAttrVal.SAVE_OPTION option = CmdAttrVal.SAVE_OPTION.SAVE_OPTION_NONE)
		{
			// While setup is showing, the user gets a warning and the method returns without
			// sending the save command.
			if(Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				MessageBox.Show(
						Properties.Resources.MTXEDITOR_DLG_SHOW,
						"MRX Designer",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button2
					);
				return;
			}

			/* See COMMAND_LIST */
			Dictionary<string, object> set = new Dictionary<string, object>();
			// The save option enum is passed as its integer value under the "type" key.
			set.Add("type", (int)option);
			ConnecterInterface.set("cmd_RequestSaveToView", set);
		}	//-- SaveProject

		/// <summary>
		/// プロジェクトのシンク
		/// </summary>
		/// <param name="option">同期方式(CmdAttrVal.SYNC_OPTION)</param>
		private void SyncToView(CmdAttrVal.SYNC_OPTION option = CmdAttrVal.SYNC_OPTION.SYNC_OPTION_ONLINE_TO_DEVICE)
		{
			// Same setup guard as the save request; no sync command is sent while it is showing.
			if(Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				MessageBox.Show(
						Properties.Resources.MTXEDITOR_DLG_SHOW,
						"MRX Designer",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button2
					);
				return;
			}

			/* See COMMAND_LIST */
			Dictionary<string, object> set = new Dictionary<string, object>();
			set.Add("type", (int)option);
			ConnecterInterface.set("cmd_RequestSyncToView", set);
		}	//-- SyncToView

		#endregion    //-- Save / Sync

		#region MTXEditer MRXEditer

		/// <summary>
		/// MTXエディターを表示する。
		/// </summary>
		private void ShowMTXMRXEditor()
		{
			// Same setup guard; an empty argument dictionary is passed because this command takes
			// no arguments.
			if(Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				MessageBox.Show(
						Properties.Resources.MTXEDITOR_DLG_SHOW,
						"MRX Designer",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button2
					);
				return;
			}
			/* See COMMAND_LIST */
			Dictionary<string, object> set = new Dictionary<string, object>();
			ConnecterInterface.set("cmd_MTXEditor", set);
		}	//-- showMTXMRXEditor

        #endregion //-- MRXEditer

		#region Property grid control
		/// <summary>
		/// 強制的にLostFocusを送る
		/// </summary>
		private void PropertyGridForceValueChanged(Control ctrl)
		{
			// Walks down the chain of ActiveControl values one container at a time, recursing at
			// the else branch, until it reaches a propertyGrid; a null or non-container control
			// ends the walk with no effect.
			if(ctrl as IContainerControl != null)
			{//範囲コントロールのときは、そのコントロールにフォーカスを当てる。
				if(ctrl is Designer.Widget.PropertyGrid.propertyGrid)
				{
					Designer.Widget.PropertyGrid.propertyGrid propertyGridCtrl = ctrl as Designer.Widget.PropertyGrid.propertyGrid;
					// Acts only when the grid's active editor is a TextBox whose runtime type name
					// is "GridViewEdit", i.e. an edit is in progress in a grid cell.
					if(propertyGridCtrl.ActiveControl != null && propertyGridCtrl.ActiveControl is TextBox && propertyGridCtrl.ActiveControl.GetType().Name == "GridViewEdit")
					{
						DiagramView View = GetCurrentView();
						// The value is forced through only when the current diagram view has more
						// than one object selected; with zero or one selected, nothing is done.
						if(View != null && View.Selection.Count > 1)
						{
							propertyGridCtrl.ForceValueChanged(propertyGridCtrl.ActiveControl as TextBox);
						}
					}
				}
				else
				{
					PropertyGridForceValueChanged((ctrl as IContainerControl).ActiveControl);
				}
			}
		}
		#endregion

		#region Trace signal path
		/// <summary>
		/// メニューチェック状態設定
		/// </summary>
		private void SetTraceSignalPathMenuState(MainWindowInfo app)
		{
			// Only Off and Both are handled; any other state leaves the menu check and the toolbar
			// image as they are.
			switch(app.TraceSignalPath)
			{
			case MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off:
				traceSignalPathToolStripMenuItem.Checked = false;
				// The previous toolbar image is disposed before a new one is assigned from
				// resources, so each state change releases the bitmap it replaces.
				if(toolStripBtn_traceSignalPath.Image != null)
				{
					toolStripBtn_traceSignalPath.Image.Dispose();
				}
				toolStripBtn_traceSignalPath.Image = Properties.Resources.TOOLBER_TRACE_SIGNAL_PATH_OFF;
				break;
			case MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both:
				traceSignalPathToolStripMenuItem.Checked = true;
				if(toolStripBtn_traceSignalPath.Image != null)
				{
					toolStripBtn_traceSignalPath.Image.Dispose();
				}
				toolStripBtn_traceSignalPath.Image = Properties.Resources.TOOLBER_TRACE_SIGNAL_PATH_ON;
				break;
			}
		}	//-- SetTraceSignalPathMenuState

		/// <summary>
		/// TraceSignalPath Flag更新
		/// </summary>
		private void InvertTraceSignalPathFlag()
		{
			MainWindowInfo.TRACE_SIGNAL_PATH_STATE nextValue;
			GlobalDatabase gDB = GlobalDatabaseInstance.instance();
			// Both becomes Off and every other value becomes Both, so repeated calls alternate
			// between those two states; this method changes only the stored flag, and the menu is
			// updated by SetTraceSignalPathMenuState.
			nextValue = (gDB.MainWindowInfo.TraceSignalPath == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both) ? MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off : MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both;
			gDB.MainWindowInfo.TraceSignalPath = nextValue;
		}	//-- InvertTraceSignalPathFlag

		#endregion    //--現在のパス

		#region Dispose

		/// <summary>
		/// このフォームが使用中のリソースを破棄する。
		/// </summary>
		protected override void Dispose(bool disposing)
		{

            #region  Release NotifyEventHandler

			// Removing with a newly created delegate works because delegates compare equal by
			// target and method; detaching stops the global database and long-lived controls from
			// holding and calling into this disposed form.
			if(disposing)
			{
				GlobalDatabase gDB = GlobalDatabaseInstance.instance();

	            gDB.Application.SetNotify -= new SetEventHandler(this.Application_SetNotify);

                gDB.MainWindowInfo.SetNotify -= new SetEventHandler(this.notifyMainWindowInfoSeted);

                gDB.Sheet.SetNotify -= new SetEventHandler(this.Sheet_SetNotify);

				this.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_Close);

				this.splitContainerMain.SplitterMoved -= new SplitterEventHandler(SplitterContainerMain_SplitterMoved);
				this.splitContainerSub.SplitterMoved -= new SplitterEventHandler(SplitterContainerSub_SplitterMoved);

				this.leftSideButtonControl.SetNotify -= new SetEventHandler(this.notifyLeftSideButtonControlSeted);
				this.rightSideButtonControl.SetNotify -= new SetEventHandler(this.notifyRightSideButtonControlSeted);

				this.leftSideToolBox.SetNotify -= new SetEventHandler(this.notifyLeftSideSeted);
				this.rightSideToolBox.SetNotify -= new SetEventHandler(this.notifyRightSideSeted);

				// The popup forms were wired to the same left/right handlers as the tool boxes, so
				// they are detached with them.
				this.m_leftSidePopupForm.SetNotify -= new SetEventHandler(this.notifyLeftSideSeted);
				this.m_rightSidePopupForm.SetNotify -= new SetEventHandler(this.notifyRightSideSeted);

				m_localDB.Controllers.AddNotify -= new AddEventHandler(notifyObjectAppended);
				m_localDB.Controllers.DelNotify -= new DelEventHandler(notifyObjectDeleted);
				// Each controller that is a ParameterSetsTreeView or SnapshotListView had
				// notifyObjectSeted attached, so the loop detaches it from each of them; other
				// controller types are skipped.
				foreach(object obj in m_localDB.Controllers)
				{
					if(obj is ParameterSetsTreeView)
					{
						ParameterSetsTreeView ctrl = obj as ParameterSetsTreeView;
						if(ctrl != null)
						{
							ctrl.SetNotify -= new SetEventHandler(notifyObjectSeted);
						}
					}
					else if(obj is SnapshotListView)
					{
						SnapshotListView ctrl = obj as SnapshotListView;
						if(ctrl != null)
						{
							ctrl.SetNotify -= new SetEventHandler(notifyObjectSeted);
						}
					}
				}

				m_localDB.Devices.AddNotify -= new AddEventHandler(this.Devices_AddNotify);
				m_localDB.Devices.DelNotify -= new DelEventHandler(this.Devices_DelNotify);
				m_localDB.SetNotify -= new SetEventHandler(this.LocalDatabase_SetNotify);
				// The clipboard viewer's handler is detached here; the viewer itself is disposed
				// further down.
				m_clipboardViewer.ClipboardChanged -= new ClipboardChanged(this.ClipboardViewer_ClipboardChanged);
			}

            #endregion // Release NotifyEventHandler

            #region Release Controllers

            // Controllers are removed from the local database before the instances below are
            // disposed, so the database no longer lists disposed objects.
            if(disposing)
			{
				m_localDB.Controllers.Remove(m_birdsEyeViewForm);
				m_localDB.Controllers.Remove(this.deviceTabControl);
				m_localDB.Controllers.Remove(m_componentPanel);
				m_localDB.Controllers.Remove(m_prmGroupPanel);

				m_localDB.Controllers.Remove(m_linkGroupPanel);
				m_localDB.Controllers.Remove(m_cptLinkPanel);

				m_localDB.Controllers.Remove(m_parametersPanel);

				m_localDB.Controllers.Remove(m_leftSidePopupForm);
				m_localDB.Controllers.Remove(m_rightSidePopupForm);

				m_localDB.Controllers.Remove(m_statusLabel);
				m_localDB.Controllers.Remove(rightSideGoOverview);
				// The form itself was registered as a controller and is removed last.
				m_localDB.Controllers.Remove(this);
			}

            #endregion

			// Clean up any components being used.
			if(disposing && (components != null))
			{
				// Setting components to null after disposing means the null check above skips this
				// block on any later call.
				components.Dispose();
				components = null;

				// The scale combo box's context menu is disposed and cleared separately, with a
				// null check at each level because either may be absent.
				if(toolStripCmb_Scale.ComboBox != null && toolStripCmb_Scale.ComboBox.ContextMenuStrip != null)
				{
					toolStripCmb_Scale.ComboBox.ContextMenuStrip.Dispose();
					toolStripCmb_Scale.ComboBox.ContextMenuStrip = null;				//使用していないメニュー
				}
			}

            #region Dispose instance

			if(disposing)
			{
				// Each owned dialog and panel is disposed and then set to null, so a repeated
				// Dispose call skips it via the null check.
				if(m_OperationManualDialog != null)
				{
					m_OperationManualDialog.Dispose();
					m_OperationManualDialog = null;
				}

				if(m_shortcutDialog != null)
				{
					m_shortcutDialog.Dispose();
					m_shortcutDialog = null;
				}
				if(m_birdsEyeViewForm != null)
				{
					m_birdsEyeViewForm.Dispose();
					m_birdsEyeViewForm = null;
				}
				if(m_componentPanel != null)
				{
					m_componentPanel.Dispose();
					m_componentPanel = null;
				}
				if(m_prmGroupPanel != null)
				{
					m_prmGroupPanel.Dispose();
					m_prmGroupPanel = null;
				}
				if(m_linkGroupPanel != null)
				{
					m_linkGroupPanel.Dispose();
					m_linkGroupPanel = null;
				}
				if(m_cptLinkPanel != null)
				{
					m_cptLinkPanel.Dispose();
					m_cptLinkPanel = null;
				}
				if(m_propertiesPanel != null) 
				{
					m_propertiesPanel.Dispose();
					m_propertiesPanel = null;
				}
				if(m_parametersPanel != null)
				{
					m_parametersPanel.Dispose();
					m_parametersPanel = null;
				}
				if(m_debugPanel != null)
				{
					m_debugPanel.Dispose();
					m_debugPanel = null;
				}
				if(m_clipboardViewer != null)
				{
					m_clipboardViewer.Dispose();
					m_clipboardViewer = null;
				}
			}

            #endregion    //-- Dispose instance

			// The base form is disposed last, after all handlers, controllers and owned instances
			// have been released.
			base.Dispose(disposing);
		}

        #endregion //--Dispose region
    }
}
