using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Designer.Common;
using Designer.Core;
using Designer.Memory;
using Designer.Sequence;
using Designer.Properties;
using Designer.Widget.PropertyGrid;
using System.Threading;
using System.Text.RegularExpressions;

using System.ComponentModel;
using System.Diagnostics;


namespace Designer.UI
{
    partial class MainWindow
    {
        #region）メニューのボタン動作
        /// <summary>
        /// Tool mic label creater button click action.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event argument.</param>
        private void pgm1LabelCreatorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            // The command is sent with an empty parameter set; it carries no system number.
            ConnecterInterface.set("cmd_execMicLabelCreater", param);
        }

        /// <summary>
        /// File opened menu item drop down.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event argument.</param>
        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // メニューのEnable/Disable設定
            bool onSetupFlag = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // The flag is read every time the menu opens, so the import item follows the current
            // project.
            bool flagStyleFromProject = Utility.isStyleInProject();

            saveToolStripMenuItem.Enabled = !onSetupFlag;
            saveWithStyleToolStripMenuItem.Enabled = !onSetupFlag;
            exportStyleToolStripMenuItem.Enabled = !onSetupFlag;
            importStyleToolStripMenuItem.Enabled = !onSetupFlag;
            // Importing a style from the project needs setup to be hidden and the project to
            // contain a style. Either condition alone disables the item.
            importStyleFromProjectFileToolStripMenuItem.Enabled = (onSetupFlag || !flagStyleFromProject) ? false : true;
            resetStyleToFactoryDefaultToolStripMenuItem.Enabled = !onSetupFlag;
            printToolStripMenuItem.Enabled = !onSetupFlag;
            installSpeechPrivacyToolStripMenuItem.Enabled = !onSetupFlag;
        }
        #endregion

        #region）Editメニューのボタン動作
        /// <summary>
        /// Undo click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            // If the current tab is not a diagram view, nothing happens.
            if (view != null)
            {
                view.Undo();
            }
        }

        /// <summary>
        /// Redo click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.Redo();
            }
        }

        /// <summary>
        /// Cut click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditCut();
            }
        }

        /// <summary>
        /// Copy click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditCopy();
            }
        }

        /// <summary>
        /// Pastes the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditPaste();
            }
        }

        /// <summary>
        /// Pastes to user defined block tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void pasteToUserDefinedBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditPasteToUserBlock();
            }
        }

        /// <summary>
        /// Deletes the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditDelete();
            }
        }

        /// <summary>
        /// Duplicates the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void duplicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.EditDuplicate();
            }
        }

        /// <summary>
        /// Selects all tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.SelectAll(false);
            }
        }

        /// <summary>
        /// Selects all wires tool strip menu click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void selectAllWiresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.SelectAllWires();
            }
        }

        /// <summary>
        /// Creates the user defined block tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event.Argument.</param>
        private void createUserDefinedBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.CreateUserBlockFromSelelctObject();
            }
        }

        /// <summary>
        /// Dissolutions the user defined block tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void unpackUserDefinedBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.UnpackUserBlock();
            }
        }

        /// <summary>
        /// Unbundle command
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void UnbundleWiresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This handler uses GetCurrentView rather than the tab control's view plus a cast. It
            // still does nothing when no view is returned.
            var view = GetCurrentView();
            if (view != null)
            {
                view.UnbundleWires();
            }
        }

        /// <summary>
        /// Bundle command
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void BundleWiresTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Bundling uses the same view lookup as unbundling.
            var view = GetCurrentView();
            if (view != null)
            {
                view.BundleWires();
            }
        }

        /// <summary>
        /// Lock / Unlock user defined block.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void lockUserDefinedBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 表示位置
            var pos = Cursor.Position;

            // PIN入力
            if (m_localDB.ViewUserBlockLock)
            {
                bool flagContinue = false;
                // The PIN prompt repeats until the entered code matches the stored one. A wrong
                // code shows a warning and asks again. Cancelling leaves the whole handler, so
                // neither the lock dialog nor the property grid refresh runs.
                while (flagContinue == false)
                {
                    using (var dlgPin = new PincodeInputDialog())
                    {
                        // Both dialogs are centred on the cursor position captured before the
                        // first dialog opened, so they appear at the same place even if the mouse
                        // moves in between.
                        Utility.SetDlgStartPositionCursorAtCenter(dlgPin, Point.Ceiling(pos));
                        var result = dlgPin.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // PinCode比較
                            if (dlgPin.PINCode == m_localDB.PINCode)
                            {
                                // This is the only way out of the loop other than cancelling, so
                                // the lock dialog is reached only after a matching PIN.
                                flagContinue = true;
                            }
                            else
                            {
                                // ユーザーブロックロックのやり直し
                                MessageBox.Show(Resources.PINCODE_INPUT_ERROR_DIFF, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            }
                        }
                        else
                        {
                            // An early return here skips the property grid refresh at the end of
                            // the handler. Nothing has changed at this point, so there is nothing
                            // to redraw.
                            return;
                        }
                    }
                }
            }


            // [User Block Lock]ダイアログボックス実行
            using (var dlg = new UserBlockLockDialog(m_localDB))
            {
                // 表示位置
                Utility.SetDlgStartPositionCursorAtCenter(dlg, Point.Ceiling(pos));

                // 実行
                var result = dlg.ShowDialog();
                // Only OK applies the dialog's results. On cancel the stored PIN and every view's
                // protection stay as they were, but the property grid is still refreshed below.
                if (result == DialogResult.OK)
                {
                    // 戻り値を反映
                    foreach (var systemLock in dlg.Lock)
                    {
                        // DiagramViewのSetUserBlockProtectを呼び出す
                        var view = m_localDB.GetControllerDiagramView(systemLock.Key.ID);
                        // Controllers with no diagram view are skipped. Their lock entry from the
                        // dialog is not applied anywhere.
                        if (view != null)
                        {
                            // Every view receives the PIN from the dialog, not the previous one,
                            // so all locked blocks share the newly entered code.
                            view.SetUserBlockProtect(dlg.PINCode, systemLock.Value);
                        }
                    }

                    // 有効PINcode更新
                    m_localDB.PINCode = dlg.PINCode;
                }
            }

            // PropertyGrid再描画
            var pg = m_localDB.GetControllerObject(typeof(propertyGrid)) as propertyGrid;
            // This refresh runs whether the dialog ended with OK or cancel, so the grid reflects
            // the lock state either way.
            if (pg != null)
            {
                // グリッド再描画
                pg.Refresh();
            }
        }

        /// <summary>
        /// Edit menu strip drop down.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void editToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Edit menu strip drop down.
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            // Each edit item asks the current view whether its action applies to the current
            // selection and history, right as the menu opens.
            undoToolStripMenuItem.Enabled = view != null && view.JudgementEnableUndo();
            redoToolStripMenuItem.Enabled = view != null && view.JudgementEnableRedo();
            cutToolStripMenuItem.Enabled = view != null && view.JudgementEnableCut();
            copyToolStripMenuItem.Enabled = view != null && view.JudgementEnableCopy();
            pasteToolStripMenuItem.Enabled = view != null && view.JudgementEnablePaste();
            pasteParameterToolStripMenuItem.Enabled = view != null && view.JudgementEnablePasteParameter();
            pasteToUserDefinedBlockToolStripMenuItem.Enabled = view != null && view.JudgementEnablePasteToUserBlock();
            duplicateToolStripMenuItem.Enabled = view != null && view.JudgementEnableDuplicate();
            deleteToolStripMenuItem.Enabled = view != null && view.JudgementEnableDelete();
            createUserDefinedBlockToolStripMenuItem.Enabled = view != null && view.JudgementEnableCreateUserBlock();
            unpackUserDefinedBlockToolStripMenuItem.Enabled = view != null && view.JudgementEnableUnpackUserBlock();
            bundleWiresToolStripMenuItem.Enabled = view != null && view.JudgementEnableBundleWires();
            unbundleWiresToolStripMenuItem.Enabled = view != null && view.JudgementEnableUnbundleWires();

            // Online processing blocks only the lock item. Setup being shown blocks it together
            // with both select-all items.
            bool onlineSystem = Utility.isOnlineSystem(m_localDB);
            bool onSetupFlag = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            selectAllToolStripMenuItem.Enabled = !onSetupFlag;
            selectAllWiresToolStripMenuItem.Enabled = !onSetupFlag;
            // User-block locking is unavailable during online processing or while setup is shown.
            lockUserDefinedBlockToolStripMenuItem.Enabled = !(onlineSystem || onSetupFlag);
        }
        #endregion

        #region）Viewメニューのボタン動作
        /// <summary>
        /// The components tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void componentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The check mark still holds the state from before this click, so its inverse is the
            // requested state. The check mark is not changed here; only the stored window state is
            // written.
            bool flagShow = !componentsToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                // With no buttons on the left side the panel is shown fixed; otherwise it is
                // folded. For example, 0 buttons gives Fix and 3 buttons gives Fold.
                if (this.leftSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }

            }
            // The panel is shown or hidden by writing the stored window state, not by touching the
            // panel directly.
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.ComponentsWindowState = state;
        }

        /// <summary>
        /// The parameter group tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void parameterGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The parameter group panel follows the same rule as the components panel: the inverse
            // of the current check mark, Fix when the left side has no buttons, Fold otherwise.
            bool flagShow = !parameterGroupToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.leftSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.PrmGroupWindowState = state;
        }

        /// <summary>
        /// Link group tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void linkGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The link group panel uses the same show/hide rule, based on the left-side button
            // count.
            bool flagShow = !linkGroupToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.leftSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.LinkGroupWindowState = state;
        }

        /// <summary>
        /// Cpt link group tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void cptLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The cpt link panel uses the same show/hide rule, based on the left-side button
            // count.
            bool flagShow = !cptLinkToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.leftSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.CptLinkGroupWindowState = state;
        }

        /// <summary>
        /// The properties tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Panels on the right side depend on the right-side button count instead of the left
            // one, so 0 right buttons gives Fix even when the left side has buttons.
            bool flagShow = !propertiesToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.rightSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.PropertiesWindowState = state;
        }

        /// <summary>
        /// The parameters tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void parametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The parameters panel follows the properties panel rule, based on the right-side
            // button count.
            bool flagShow = !parametersToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.rightSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.ParametersWindowState = state;
        }

        /// <summary>
        /// The debug tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void debugToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The debug panel follows the properties panel rule, based on the right-side button
            // count.
            bool flagShow = !debugToolStripMenuItem.Checked;
            MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Hide;
            if (flagShow)
            {
                if (this.rightSideButtonControl.ButtonCount == 0)
                {
                    state = MainWindowInfo.WINDOW_STATE.Fix;
                }
                else
                {
                    state = MainWindowInfo.WINDOW_STATE.Fold;
                }
            }
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.DebugWindowState = state;
        }

        /// <summary>
        /// Bird eye view tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void ToolStripMenuItem_BirdEyeView_Click(object sender, EventArgs e)
        {
            // All three choices are cleared first and the clicked one is checked afterwards, so
            // the three items behave as a single choice.
            ToolStripMenuItem[] items = { ToolStripMenuItem_BirdHide, ToolStripMenuItem_birdDock, ToolStripMenuItem_birdwindow };
            foreach (ToolStripMenuItem item in items)
            {
                item.Checked = false;
            }

            // If the sender is not a menu item, all three choices are left unchecked and nothing
            // else changes.
            if (sender is ToolStripMenuItem)
            {
                var mainwindow = GlobalDatabaseInstance.instance().MainWindowInfo;
                var target = sender as ToolStripMenuItem;
                // Removing "&" drops the mnemonic marker, so "&Hide" compares equal to "Hide". The
                // match depends on the item's display text, so renaming or translating these items
                // stops the state from changing.
                string strState = target.Text.Replace("&", "");
                if (strState == "Hide")
                {
                    mainwindow.BirdEyeViewState = MainWindowInfo.BIRD_EYE_VIEW_STATE.None;
                    if (m_birdsEyeViewForm.Visible)
                    {
                        // The floating form is hidden for both Hide and Docking, because only
                        // Floating uses the separate window.
                        m_birdsEyeViewForm.Visible = false;
                    }
                }
                else if (strState == "Docking")
                {
                    mainwindow.BirdEyeViewState = MainWindowInfo.BIRD_EYE_VIEW_STATE.Docking;
                    if (m_birdsEyeViewForm.Visible)
                    {
                        m_birdsEyeViewForm.Visible = false;
                    }
                }
                else if (strState == "Floating")
                {
                    mainwindow.BirdEyeViewState = MainWindowInfo.BIRD_EYE_VIEW_STATE.Window;
                    if (!m_birdsEyeViewForm.Visible)
                    {
                        // The form is shown owned by this window, so it stays above the main
                        // window and closes with it.
                        m_birdsEyeViewForm.Show(this);
                    }
                }

                // If the text matched none of the three names, the state is left as it was, but
                // the item is still checked and the view is rebuilt.
                target.CheckState = CheckState.Checked;
                // The view is rebuilt from the stored state and height, not from the menu, so the
                // stored state must be written before this call.
                this.buildBirdEyeView(mainwindow.BirdEyeViewState, mainwindow.BirdEyeViewHeight);
            }
        }
        #endregion

        #region）Viewメニューのズーム動作
        /// <summary>
        /// Zooms the in tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.ZoomIn();
            }
        }

        /// <summary>
        /// Zooms the out tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.ZoomOut();
            }
        }

        /// <summary>
        /// Zooms the normal tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void zoomNormalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.ZoomNormal();
            }
        }

        /// <summary>
        /// Zooms to fit tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void ZoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.ZoomToFit();
            }
        }

        /// <summary>
        /// Printer paper on tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void printerPaperToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is read before any change, so the paper setting becomes its inverse. For
            // example, checked (true) stores false.
            bool printerPaperToolStripFlag = printerPaperToolStripMenuItem.Checked;
            var sheet = GlobalDatabaseInstance.instance();
            // The paper setting is stored globally, not per view.
            sheet.Sheet.PaperEnable = !printerPaperToolStripFlag;
        }
        #endregion

        #region）Viewメニューのイベント制御
        /// <summary>
        /// Views the tool strip menu item_ drop down opening.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void viewToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // オンライン処理中判定
            bool onlineSystem = Utility.isOnlineSystem(m_localDB);

            // Viewメニュー
            this.componentsToolStripMenuItem.Enabled = !onlineSystem;
            // Only the components and properties items depend on online processing; the other
            // panel items are left as they are.
            this.propertiesToolStripMenuItem.Enabled = !onlineSystem;
        }
        #endregion

        #region）Toolメニューのイベント制御
        /// <summary>
        /// Advanced tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void compileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var seqMng = m_localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
            // Compiling is silently ignored while a sequence is executing or when no sequence
            // manager exists. This stops a second compile from being queued on top of a running
            // one.
            if (seqMng != null && !seqMng.IsExecuting())
            {
                var param = new Dictionary<string, System.Object>();
                // Here the system number is passed unconverted, while the setup-dialog commands
                // below pass it as a string. Receivers therefore see different types under the
                // same key.
                param.Add("_venueNo", m_localDB.SystemNo);
                seqMng.ResistLocal("cmd_Compile", param);
            }
        }

        /// <summary>
        /// snapshot grouping tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void snapshotGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "Snapshot Group");
            // The "name" value selects which setup dialog opens, so it must match the receiving
            // side's name exactly.
            param.Add("_venueNo", m_localDB.SystemNo.ToString());

            // The dialog opens by sending a named command; this handler does not wait for or check
            // any result.
            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// Remote Control Setup List tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void remoteControlSetupListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "Remote Control Setup List");
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// On off tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void oNToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();

            // The requested state is the inverse of the current check mark. The mark itself is not
            // changed here, so its update has to come from elsewhere.
            bool flagChecked = !oNToolStripMenuItem.Checked;

            param.Add("_venueNo", m_localDB.SystemNo);
            // The new on/off state travels with the system number, so only the current system is
            // switched.
            param.Add("venuePeakHold", flagChecked);
            ConnecterInterface.set("cmd_VenuePeakHold", param);
        }

        /// <summary>
        /// Reset tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A reset is sent only while peak hold is on. With peak hold off the click does
            // nothing.
            if (this.oNToolStripMenuItem.Checked)
            {
                var param = new Dictionary<string, object>();
                param.Add("_venueNo", this.m_localDB.SystemNo);
                // The reset command always carries true, because it is only ever sent while peak
                // hold is on.
                param.Add("venuePeakHold", true);
                ConnecterInterface.set("cmd_VenuePeakHoldReset", param);
            }
        }

        /// <summary>
        /// Trace signal path tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void traceSignalPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InvertTraceSignalPathFlag();
        }

        /// <summary>
        /// Ports the label tool strip menu. item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void labelPortsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the panel toggles, this handler sets the check mark itself after storing the
            // new value, so both stay in step.
            bool flagChecked = !labelPortsToolStripMenuItem.Checked;
            var gloalDb = GlobalDatabaseInstance.instance();
            gloalDb.MainWindowInfo.LabelPorts = flagChecked;
            labelPortsToolStripMenuItem.Checked = flagChecked;
        }

        private void toolToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // オンライン処理中判定
            bool onlineSystem = Utility.isOnlineSystem(m_localDB);

            // OnSetup表示
            bool onSetupFlag = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);

            // initMenuState runs before the flags below are set, so these enable states win over
            // whatever it sets for the same items.
            initMenuState();

            // Compiling is blocked both during online processing and while setup is shown. The
            // other items depend only on the setup state.
            this.compileToolStripMenuItem.Enabled = !(onlineSystem || onSetupFlag);
            this.snapshotGroupToolStripMenuItem.Enabled = !onSetupFlag;
            this.remoteControlSetupListToolStripMenuItem.Enabled = !onSetupFlag;
            this.gPIToolStripMenuItem.Enabled = !onSetupFlag;
            this.digitalControlPanelToolStripMenuItem.Enabled = !onSetupFlag;
            this.wirelessDCPToolStripMenuItem.Enabled = !onSetupFlag;
            this.peakHoldToolStripMenuItem.Enabled = !onSetupFlag;

        }
        #endregion

        #region）Configメニューのイベント制御
        /// <summary>
        /// GPI tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void gPIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "GPI");
            param.Add("_venueNo", m_localDB.SystemNo.ToString());

            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// Digitals the control panel tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void digitalControlPanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "Digital Control Panel");
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// Wirelesses DCP tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void wirelessDCPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "Wireless DCP");
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// Mcp1s the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void mcp1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("name", "MCP1");
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_SetupDialog", param);
        }

        /// <summary>
        /// Pgm1pgx1s the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void pGM1PGX1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The PG dialog command takes no "name" entry, only the system number as a string.
            var param = new Dictionary<string, System.Object>();
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_PGDialog", param);
        }

        /// <summary>
        /// Events the tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void eventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var param = new Dictionary<string, System.Object>();
            param.Add("_venueNo", m_localDB.SystemNo.ToString());
            ConnecterInterface.set("cmd_EventDialog", param);
        }


        /// <summary>
        /// Controllers the tool strip menu drop down opening.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void controllerToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // オンライン処理中判定
            bool onlineSystem = Utility.isOnlineSystem(m_localDB);
            bool onSetupFlag = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);

            // These items are also gated in the Tool menu handler. Both handlers apply the same
            // setup-state rule, so the items stay consistent whichever menu opens first.
            this.gPIToolStripMenuItem.Enabled = !onSetupFlag;
            this.digitalControlPanelToolStripMenuItem.Enabled = !onSetupFlag;
            this.wirelessDCPToolStripMenuItem.Enabled = !onSetupFlag;
            // The MCP item is gated here but not in the Tool menu handler.
            this.mCPToolStripMenuItem.Enabled = !onSetupFlag;
            this.pGM1PGX1ToolStripMenuItem.Enabled = !onSetupFlag;
        }
        #endregion

        #region) Arrangeメニューのイベント制御
        /// <summary>
        /// Aligns the left sides tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignLeftSidesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignLeftSides();
            }
        }

        /// <summary>
        /// Aligns the horizontal centers tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignHorizontalCentersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignHorizontalCenters();
            }
        }

        /// <summary>
        /// Aligns the right sides tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignRightSidesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignRightSides();
            }
        }

        /// <summary>
        /// Aligns the tops tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignTopsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignTops();
            }
        }

        /// <summary>
        /// Aligns the vertical centers tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignVerticalCentersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignVerticalCenters();
            }
        }

        /// <summary>
        /// Aligns the bottoms tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void alignBottomsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.AlignBottoms();
            }
        }

        /// <summary>
        /// Distributes the horizontally tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void distributeHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.DistributeHorizontally();
            }
        }

        /// <summary>
        /// Distributes the vertically tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void distributeVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.DistributeVertically();
            }
        }

        /// <summary>
        /// Same heights tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void sameHeightsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.SameHeights();
            }
        }

        /// <summary>
        /// Same widths tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void sameWidthsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.SameWidths();
            }
        }

        /// <summary>
        /// Bring to front tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void bringToFrontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.BringToFrontObj();
            }
        }

        /// <summary>
        /// Send to back tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void sendToBackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            if (view != null)
            {
                view.SendToBackObj();
            }
        }

        /// <summary>
        /// Arranges the tool strip menu item_ drop down opening.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event. Argument.</param>
        private void arrangeToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Enable/Disable判定
            var view = (deviceTabControl.GetCurrentView() as DiagramView);
            // With no current diagram view every align and distribute item is disabled.
            bool flagDoAlign = view != null ? view.JudgementEnableAlign() : false;

            bool flagDoSizeAlign = false;
            if (view != null && view.Selection != null)
            {
                // Only the primary selection is tested. A mixed selection whose primary item is a
                // node or text node still enables size matching.
                if (view.Selection.Primary is IDiagramNode || view.Selection.Primary is DiagramTextNode)
                {
                    flagDoSizeAlign = true;
                }
            }

            // EditBox形状以外はEnableにしない
            this.alignLeftSidesToolStripMenuItem.Enabled = flagDoAlign;
            this.alignHorizontalCentersToolStripMenuItem.Enabled = flagDoAlign;
            this.alignRightSidesToolStripMenuItem.Enabled = flagDoAlign;
            this.alignTopsToolStripMenuItem.Enabled = flagDoAlign;
            this.alignVerticalCentersToolStripMenuItem.Enabled = flagDoAlign;
            this.alignBottomsToolStripMenuItem.Enabled = flagDoAlign;
            this.distributeHorizontallyToolStripMenuItem.Enabled = flagDoAlign;
            this.distributeVerticallyToolStripMenuItem.Enabled = flagDoAlign;
            // Size matching needs alignment to be allowed and a node or text primary. For example,
            // alignment allowed with a wire as primary leaves both size items disabled.
            this.sameHeightsToolStripMenuItem.Enabled = (flagDoAlign == false) ? false : flagDoSizeAlign;
            this.sameWidthsToolStripMenuItem.Enabled = (flagDoAlign == false) ? false : flagDoSizeAlign;

            // Front and back ordering are judged separately from alignment, so they can stay
            // enabled when alignment is not.
            this.bringToFrontToolStripMenuItem.Enabled = view != null ? view.JudgementEnableBringToFront() : false;
            this.sendToBackToolStripMenuItem.Enabled = view != null ? view.JudgementEnableSendToBack() : false;

        }
        #endregion

        #region）Windowメニューのボタン動作
        /// <summary>
        /// Closes all windows tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void closeAllWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CloseAllComponentEditor();
        }

        /// <summary>
        /// Shows all editor windows tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void showAllEditorWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowAllComponentEditor();
        }

        /// <summary>
        /// Hides all edior windows tool strip menu.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void hideAllEdiorWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.HideAllComponentEditor();
        }

        /// <summary>
        /// Shows the mtx mrx editor tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void showMTXMRXEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowMTXMRXEditor();
        }

        /// <summary>
        /// Windows the tool strip menu item1_ drop down opening.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void windowToolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
        {
            bool onSetupFlag = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // The MTX/MRX editor item is the only Window item gated, and only by the setup state.
            this.showMTXMRXEditorToolStripMenuItem.Enabled = !onSetupFlag;
        }
        #endregion

        #region）Helpメニューのボタン動作
        /// <summary>
        /// Shortcuts the keys tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void shortcutKeysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A closed modeless form is disposed, so a new dialog is created whenever the previous
            // one was closed.
            if (m_shortcutDialog == null ||
                m_shortcutDialog.IsDisposed)
            {
                m_shortcutDialog = new ShortcutKeysDialog();
            }

            // A dialog that is already visible is left alone; it is not brought to the front
            // again.
            if (m_shortcutDialog != null &&
                !m_shortcutDialog.IsDisposed &&
                !m_shortcutDialog.Visible)
            {
                m_shortcutDialog.Show(this);
            }
        }

        /// <summary>
        /// Operations the manual tool strip menu item_ click.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void operationManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This follows the shortcut dialog pattern: one instance, created again only after it
            // has been disposed.
            if (m_OperationManualDialog == null ||
                m_OperationManualDialog.IsDisposed)
            {
                m_OperationManualDialog = new OperationManualDialog();
            }

            // Show is called only while the dialog is hidden, because calling Show(owner) on an
            // already visible form is avoided.
            if (m_OperationManualDialog != null &&
                !m_OperationManualDialog.IsDisposed &&
                !m_OperationManualDialog.Visible)
            {
                m_OperationManualDialog.Show(this);
            }
        }

        /// <summary>
        /// Helps the tool strip menu item_ drop down opening.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event. Argument.</param>
        private void helpToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Shows the left side judgement.
        /// </summary>
        private void showLeftSideJudgement()
        {
            // ★表示更新バッチ開始★
            ControllUpdater.BeginUpdate(this.splitContainerMain);

            // ボタンあるか判定
            if (0 < leftSideButtonControl.ButtonCount)
            {
                // ボタン表示
                showLeftSideButton();
            }
            else
            {
                // ボタン非表示
                hideLeftSideButton();
            }

            // ツールボックスあるか判定
            if (0 < leftSideToolBox.BoxCount)
            {
                // ツールボックス表示
                showLeftSideToolBox();
            }
            else
            {
                // ツールボックス非表示
                hideLeftSideToolBoxl();
            }

            // ボタン, ツールボックス「ある」或いは ボタン, ツールボックス「ない」の判定
            if (leftSideButtonControl.ButtonCount == 0 &&
                leftSideToolBox.BoxCount == 0)
            {
                // 囲い枠除く左パネル非表示
                hideLeftSideAll();
            }
            else
            {
                // 囲い枠除く左パネル表示
                showLeftSideAll();
            }

            // ★表示更新バッチ終了★
            ControllUpdater.EndUpdate(this.splitContainerMain);
        }
    }
}
