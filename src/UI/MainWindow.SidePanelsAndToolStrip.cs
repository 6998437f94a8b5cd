/*
 * Handles the main window's keyboard shortcuts, menu check marks, side panels, tool strip buttons
 * and style file commands. Most diagram commands get the current view from deviceTabControl and
 * act only when it is a DiagramView; otherwise they do nothing. The side areas use three split
 * containers. splitContainerMain holds the left tool box, splitContainerSub holds the right one,
 * and splitContainerRightSide holds the bird's-eye pane. Each show and hide helper changes
 * visibility, minimum sizes, splitter distance and splitter width together. Window states come
 * from the shared GlobalDatabase instance's MainWindowInfo, and device-side work is sent as a
 * command name plus a parameter dictionary through ConnecterInterface or the SequenceManager.
 */
using Designer.Core;
using Designer.Memory;
using Designer.Sequence;

using Northwoods.Go;
using Northwoods.GoXml;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace Designer.UI
{
    public partial class MainWindow : Form
    {

        #region OnKeyDown

        /// <summary>
        /// キーボードのキーが押されたときに発生する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter commits any pending property grid edit on the active control. This test stands
            // apart from the if/else chain below, so Enter still falls through to the final else
            // and reaches base.OnKeyDown.
            if (e.KeyCode == Keys.Return)
            {
                PropertyGridForceValueChanged(this.ActiveControl);
            }

            // Escキーでスタンプ解除
            if (e.KeyCode == Keys.Escape)
            {
                // Escape is handled here and never reaches base.OnKeyDown, even when stamp mode is
                // not active.
                Designer.Memory.Application app = GlobalDatabaseInstance.instance().Application;

                // Mode is tested as a bit flag, so stamp mode is detected even when other flags
                // are set with it. Leaving it assigns None outright, which clears every other flag
                // as well.
                if ((app.Mode & Designer.Memory.Application.MODE.Stamp) == Designer.Memory.Application.MODE.Stamp)
                {
                    // The stamp data and its parameter list are cleared along with the mode, so no
                    // stamp payload is left behind after stamp mode ends.
                    app.Mode = Designer.Memory.Application.MODE.None;
                    app.StampData = null;
                    app.StampPrmList = null;
                }
            }
            else if (e.KeyCode == Keys.E && Control.ModifierKeys == Keys.Control)   // Ctrl + E
            {
                // Every modifier test compares Control.ModifierKeys for equality with Control
                // alone. Combinations such as Ctrl+Shift+E therefore do not match and fall through
                // to base.OnKeyDown.
                CloseAllComponentEditor();
            }
            else if (e.KeyCode == Keys.D1 && Control.ModifierKeys == Keys.Control)   // Ctrl + 1
            {
                // Ctrl+1, Ctrl+2 and Ctrl+3 use the number-row keys (D1 to D3), not the numeric
                // keypad.
                ShowAllComponentEditor();
            }
            else if (e.KeyCode == Keys.D2 && Control.ModifierKeys == Keys.Control)   // Ctrl + 2
            {
                HideAllComponentEditor();
            }
            else if (e.KeyCode == Keys.D3 && Control.ModifierKeys == Keys.Control)   // Ctrl + 3
            {
                // Ctrl+3 opens the same editor as the MTX/MRX tool strip button.
                ShowMTXMRXEditor();
            }
            else if (e.KeyCode == Keys.S && Control.ModifierKeys == Keys.Control)   // Ctrl + S
            {
                // Ctrl+S makes the same save call as the Save menu item, with no save option.
                SaveProjectToView(CmdAttrVal.SAVE_OPTION.SAVE_OPTION_NONE);
            }
            else if (e.KeyCode == Keys.F5 && Control.ModifierKeys == Keys.Control)   // Ctrl + F5
            {
                // Ctrl+F5 must be tested before plain F5, because the F5 branch below has no
                // modifier check and would otherwise catch it. This branch syncs offline.
                SyncToView(CmdAttrVal.SYNC_OPTION.SYNC_OPTION_OFFLINE);
            }
            else if (e.KeyCode == Keys.F5)   // F5
            {
                // Any other F5, including Shift+F5 or Alt+F5, syncs online to the device.
                SyncToView(CmdAttrVal.SYNC_OPTION.SYNC_OPTION_ONLINE_TO_DEVICE);
            }
            else
            {
                // Only keys not handled above reach the base class, so the shortcuts above do not
                // also raise the form's KeyDown event.
                base.OnKeyDown(e);
            }

            // This part runs after the chain for every key, including keys handled above. The cast
            // yields null when there is no current view or it is not a DiagramView.
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                if (view.Focused == false)
                {
                    // && binds tighter than ||, so each clause pairs its key with the Ctrl check.
                    // Ctrl+P, Ctrl with plus, and Ctrl with minus, from either the main keyboard
                    // or the keypad, are forwarded to the view only while the view is not focused.
                    // These keys fall into the final else above, so base.OnKeyDown also runs for
                    // them.
                    if (e.KeyCode == Keys.P && Control.ModifierKeys == Keys.Control ||
                        (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) && Control.ModifierKeys == Keys.Control ||
                        (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus) && Control.ModifierKeys == Keys.Control)
                    {
                        view.SetKeyDown(e);
                    }
                }
            }
        }

        #endregion

        #region OnKeyUp

        /// <summary>
        /// キーボードのキーが離されたときに発生する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Key releases only pass through to the base class; nothing is handled on key up.
            base.OnKeyUp(e);
        }

        #endregion

        /// <summary>
        /// 表示、非表示メニューの表示状態を初期化する
        /// </summary>
        /// <returns>true:正常終了、false:異常終了</returns>
        private bool initMenuState()
        {
            // Each view menu item's check mark mirrors its saved window state, and any state other
            // than Display leaves the item unchecked. The method has no failure path and always
            // returns true.
            GlobalDatabase appDB = GlobalDatabaseInstance.instance();

            //
            // 印刷本体サイズ表示
            //
            printerPaperToolStripMenuItem.Checked = appDB.Sheet.PaperEnable;

            //
            // 表示-->Components
            //
            componentsToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.ComponentsWindowState == MainWindowInfo.COMPONENTS_WINDOW_STATE.Display) ? true : false;
            //
            // 表示-->Parameter Group
            //
            parameterGroupToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.PrmGroupWindowState == MainWindowInfo.PRM_GROUP_WINDOW_STATE.Display) ? true : false;
            //
            // 表示-->Link Group
            //
            linkGroupToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.LinkGroupWindowState == MainWindowInfo.LINK_GROUP_WINDOW_STATE.Display) ? true : false;
            //
            // 表示-->CPT Link
            //
            cptLinkToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.CptLinkGroupWindowState == MainWindowInfo.CPTLINK_GROUP_WINDOW_STATE.Display) ? true : false;
            //
            // 表示-->Properties
            //
            propertiesToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.PropertiesWindowState == MainWindowInfo.PROPERTIES_WINDOW_STATE.Display) ? true : false;
            //
            // 表示-->Parameters
            //
            parametersToolStripMenuItem.Checked =
                (appDB.MainWindowInfo.ParametersWindowState == MainWindowInfo.PARAMETERS_WNDOW_STATE.Display) ? true : false;

            //
            // Debug用のトレースの表示
            //
            debugToolStripMenuItem.Visible = false;
            //
            // 表示-->Birds Eye View
            //
            if (appDB.MainWindowInfo.BirdEyeViewState == MainWindowInfo.BIRD_EYE_VIEW_STATE.Hide)
            {
                // Hide and Docking both keep the floating bird's-eye form hidden. They differ only
                // in which menu item is checked. The three items work like a radio group: exactly
                // one is checked for each of the three known states, and an unknown state leaves
                // their check marks as they were.
                if (m_birdsEyeViewForm.Visible == true)
                {
                    m_birdsEyeViewForm.Visible = false;
                }
                ToolStripMenuItem_BirdHide.CheckState = CheckState.Checked;
                ToolStripMenuItem_birdDock.CheckState = CheckState.Unchecked;
                ToolStripMenuItem_birdwindow.CheckState = CheckState.Unchecked;
            }
            else if (appDB.MainWindowInfo.BirdEyeViewState == MainWindowInfo.BIRD_EYE_VIEW_STATE.Docking)
            {
                ToolStripMenuItem_BirdHide.CheckState = CheckState.Unchecked;
                ToolStripMenuItem_birdDock.CheckState = CheckState.Checked;
                ToolStripMenuItem_birdwindow.CheckState = CheckState.Unchecked;

                if (m_birdsEyeViewForm.Visible == true)
                {
                    m_birdsEyeViewForm.Visible = false;
                }
            }
            else if (appDB.MainWindowInfo.BirdEyeViewState == MainWindowInfo.BIRD_EYE_VIEW_STATE.Window)
            {
                // The floating form is shown, with this window as owner, only once the main window
                // is visible. If the window is still hidden, MainWindow_VisibleChanged shows the
                // form later when the window appears.
                if (this.Visible == true && m_birdsEyeViewForm.Visible == false)
                {
                    m_birdsEyeViewForm.Show(this);
                }
                ToolStripMenuItem_BirdHide.CheckState = CheckState.Unchecked;
                ToolStripMenuItem_birdDock.CheckState = CheckState.Unchecked;
                ToolStripMenuItem_birdwindow.CheckState = CheckState.Checked;
            }

            // The peak-hold check mark comes from the device side. cmd_Venue fills prms by
            // reference for this venue number, and any venuePeakHold value other than "0" checks
            // the item. If the get call returns false, the item keeps its current check state.
            Dictionary<string, object> prms = new Dictionary<string, object>();
            prms.Add("_venueNo", m_localDB.SystemNo);
            if (ConnecterInterface.get("cmd_Venue", ref prms) == true)
            {
                oNToolStripMenuItem.Checked = (prms["venuePeakHold"].ToString() != "0") ? true : false;
            }

            //
            // コンパイルパスの表示状態
            //
            SetTraceSignalPathMenuState(appDB.MainWindowInfo);

            //
            // ポート名称表示状態
            //
            labelPortsToolStripMenuItem.Checked = appDB.MainWindowInfo.LabelPorts;

            return true;
        }

        private void MainWindow_VisibleChanged(object sender, EventArgs e)
        {
            // When the main window becomes visible in Window state, the bird's-eye form is shown
            // owned by this window. In every other case it is hidden, so in Hide or Docking state
            // it never appears floating.
            if (m_birdsEyeViewForm != null)
            {
                MainWindowInfo mwInfo = GlobalDatabaseInstance.instance().MainWindowInfo;

                if (this.Visible == true && mwInfo.BirdEyeViewState == MainWindowInfo.BIRD_EYE_VIEW_STATE.Window)
                {
                    m_birdsEyeViewForm.Show(this);
                }
                else
                {
                    m_birdsEyeViewForm.Visible = false;
                }
            }
            // When the main window hides, each visible floating form and dialog is hidden with it.
            // The shortcut and operation manual dialogs are also checked for null and disposal
            // before they are touched.
            if (!this.Visible)
            {
                if (m_birdsEyeViewForm.Visible)
                {
                    m_birdsEyeViewForm.Visible = false;
                    m_birdsEyeViewForm.Hide();
                }

                if (m_leftSidePopupForm.Visible)
                {
                    m_leftSidePopupForm.Visible = false;
                    m_leftSidePopupForm.Hide();
                }

                if (m_rightSidePopupForm.Visible)
                {
                    m_rightSidePopupForm.Visible = false;
                    m_rightSidePopupForm.Hide();
                }

                if (m_shortcutDialog != null && !m_shortcutDialog.IsDisposed && m_shortcutDialog.Visible)
                {
                    m_shortcutDialog.Visible = false;
                    m_shortcutDialog.Hide();
                }

                if (m_OperationManualDialog != null && !m_OperationManualDialog.IsDisposed && m_OperationManualDialog.Visible)
                {
                    m_OperationManualDialog.Visible = false;
                    m_OperationManualDialog.Hide();
                }
            }
        }

        private void ClipboardViewer_ClipboardChanged(object sender, EventArgs args)
        {
            // A clipboard change triggers UpdateEnabled to recompute which commands are enabled.
            UpdateEnabled();
        }

        /// <summary>
        /// 選択されているパラメータグループを取得する
        /// </summary>
        /// <returns>null:パラメータグループなし、上記以外:選択されているパラメータグループ</returns>
        private SumParameterGroup GetSelectPrmGroup()
        {
            // Searches the registered controllers for the first ParameterSetsTreeView and returns
            // its selection. The search stops at that view even if it has nothing selected. The
            // result stays null when no such view is registered.
            SumParameterGroup prmGroup = null;

            foreach (object controller in m_localDB.Controllers)
            {
                ParameterSetsTreeView item = controller as ParameterSetsTreeView;
                if (item != null)
                {
                    prmGroup = item.getSelectParameterGroup();
                    break;
                }
            }

            return prmGroup;
        }

        /// <summary>
        /// 選択されているスナップショットを取得する
        /// </summary>
        /// <returns>null:パラメータグループなし、上記以外:選択されているスナップショット</returns>
        private SumParameterGroupPreset GetSelectPrmGroupPreset()
        {
            // Uses the same lookup as GetSelectPrmGroup, but over SnapshotListView. It returns
            // null when no snapshot list view is registered, or whatever GetSelectSnapshot returns
            // from the first one found.
            SumParameterGroupPreset prm = null;


            foreach (object controller in m_localDB.Controllers)
            {
                SnapshotListView item = controller as SnapshotListView;
                if (item != null)
                {
                    prm = item.GetSelectSnapshot();
                    break;
                }
            }

            return prm;
        }

        /// <summary>
        /// サイドボタンを表示する
        /// </summary>
        /// <returns>成否</returns>
        private bool showLeftSideButton()
        {
            bool retVal = true;

            leftSideButtonControl.Visible = true;
            // Column 0 of the left table layout holds the button strip. Setting its absolute width
            // to the control's width reserves exactly that space. hideLeftSideButton sets the
            // width to 0 so the column takes no space. Both methods always return true.
            leftSideTableLayoutPanel.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, leftSideButtonControl.Width);

            return retVal;
        }

        /// <summary>
        /// サイドボタンを非表示
        /// </summary>
        /// <returns>成否</returns>
        private bool hideLeftSideButton()
        {
            bool retVal = true;

            leftSideButtonControl.Visible = false;
            leftSideTableLayoutPanel.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, 0);

            return retVal;
        }

        /// <summary>
        /// サイドボタンを表示する
        /// </summary>
        /// <returns>成否</returns>
        private bool showRightSideButton()
        {
            bool retVal = true;

            rightSideButtonControl.Visible = true;
            // The right layout keeps its button strip in column 1, mirroring column 0 on the left.
            rightSideTableLayoutPanel.ColumnStyles[1] = new ColumnStyle(SizeType.Absolute, rightSideButtonControl.Width);

            return retVal;
        }

        /// <summary>
        /// サイドボタンを非表示
        /// </summary>
        /// <returns>成否</returns>
        private bool hideRightSideButton()
        {
            bool retVal = true;

            rightSideButtonControl.Visible = false;
            // Width 0 collapses the column while the button control is hidden.
            rightSideTableLayoutPanel.ColumnStyles[1] = new ColumnStyle(SizeType.Absolute, 0);

            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを表示 左側メニュータブクリック時
        /// スプリットエリアは、サイドボタンエリアの幅に固定
        /// ツールボックスエリアを、サイドボタンの上へ表示
        /// </summary>
        /// <returns>成否</returns>
        private bool showLeftSidePopupView()
        {
            bool retVal = true;

            // The position is set only while the form is hidden, so a second call while it is open
            // does not move it. x is the tool box's X shifted past the splitter, and y adds the
            // menu and tool strip heights plus a 5 pixel gap. Example: a tool box at (0, 0),
            // splitter width 8, a menu 24 tall and a tool strip 25 tall give (8, 54).
            if (m_leftSidePopupForm.Visible == false)
            {

                int x;
                int y;

                x = leftSideToolBox.Location.X + splitContainerMain.SplitterWidth;
                y = leftSideToolBox.Location.Y + menuStrip.Height + toolStrip.Height + 5;

                m_leftSidePopupForm.Location = new Point(x, y);
                // The popup is kept 10 pixels shorter than the tab control, and BringToFront then
                // raises it above sibling windows.
                m_leftSidePopupForm.Height = deviceTabControl.Height - 10;
                m_leftSidePopupForm.Show();
                m_leftSidePopupForm.BringToFront();
            }

            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを非表示
        /// スプリットエリアは、サイドボタンエリアの幅に固定
        /// ツールボックスエリアを、非表示
        /// </summary>
        /// <returns>成否</returns>
        private bool hideLeftSidePopupView()
        {
            bool retVal = true;


            // Hides the form when it exists. The method always returns true.
            if (m_leftSidePopupForm != null)
            {
                m_leftSidePopupForm.Visible = false;
                m_leftSidePopupForm.Hide();
            }

            return retVal;
        }

        private bool showRightSidePopupView()
        {
            bool retVal = true;

            if (m_rightSidePopupForm.Visible == false)
            {

                int x;
                int y;

                // x is counted in from the form's right edge: form width minus the button strip,
                // the popup width and the splitter width. Example: form 1200, button 30, popup 250
                // and splitter 8 give x = 912. y uses the same menu, tool strip and 5 pixel
                // offsets as the left popup.
                x = this.Width - rightSideButtonControl.Width - m_rightSidePopupForm.Width - splitContainerSub.SplitterWidth;
                y = rightSideButtonControl.Location.Y + menuStrip.Height + toolStrip.Height + 5;

                m_rightSidePopupForm.Location = new Point(x, y);
                m_rightSidePopupForm.Height = deviceTabControl.Height - 10;
                m_rightSidePopupForm.Show();
                m_rightSidePopupForm.BringToFront();
            }

            return retVal;
        }

        private bool hideRightSidePopupView()
        {
            bool retVal = true;

            // Hides the right popup when it exists. The method always returns true.
            if (m_rightSidePopupForm != null)
            {
                m_rightSidePopupForm.Visible = false;
                m_rightSidePopupForm.Hide();
            }

            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを表示する
        /// スプリットパネルには最小値が設定されているので、
        /// ツールボックスタブを一時的に非表示にして、
        /// スプリットパネルの幅をサイドボタンの幅にして、
        /// 改めてツールボックスタブを表示する。
        /// その後、表示済みのスプリットパネルの幅を、
        /// 前回起動時の状態まで引っ張る。
        /// </summary>
        /// <returns>成否</returns>
        private bool showLeftSideToolBox()
        {
            bool retVal = true;

            try
            {
                GlobalDatabase appDB = GlobalDatabaseInstance.instance();

                leftSideToolBox.Visible = true;

                // All splitter changes are grouped between BeginInit and EndInit, which
                // SplitContainer provides through ISupportInitialize, so they are applied as one
                // batch.
                splitContainerMain.BeginInit();
                // Panel 1 holds both the button strip and the tool box, so the splitter distance
                // is the saved tab width plus the button width. For example, saved 200 and button
                // 30 give 230. A negative sum is clamped to 0.
                int distance = (appDB.MainWindowInfo.LeftSideTabWidth + leftSideButtonControl.Width);
                distance = (distance < 0) ? 0 : distance;
                // The 180 minimum applies only while the tool box is open. hideLeftSideToolBoxl
                // lowers Panel1MinSize to the button width before it moves the splitter, because a
                // distance below the minimum would conflict with it.
                splitContainerMain.Panel1MinSize = 180;
                splitContainerMain.IsSplitterFixed = false;
                splitContainerMain.SplitterDistance = distance;
                splitContainerMain.SplitterWidth = 8;
                splitContainerMain.EndInit();

            }
            catch (Exception)
            {
                // Any exception, such as a size rule the container rejects, makes the method
                // return false, with any changes already made left in place.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを非表示にする
        /// ツールボックスエリアを一度非表示にして消去する
        /// </summary>
        /// <returns>成否</returns>
        private bool hideLeftSideToolBoxl()
        {
            bool retVal = true;

            try
            {
                leftSideToolBox.Visible = false;

                // The minimum is lowered before the splitter is moved, so the distance can shrink
                // to just the button strip. For example, a button width of 30 gives both minimum
                // and distance 30.
                splitContainerMain.Panel1MinSize = leftSideButtonControl.Width;
                splitContainerMain.BeginInit();
                // A fixed splitter keeps the user from dragging the empty tool box area open. The
                // 4 pixel width is narrower than the 8 used while the tool box is shown.
                splitContainerMain.IsSplitterFixed = true;
                splitContainerMain.SplitterDistance = leftSideButtonControl.Width;
                splitContainerMain.SplitterWidth = 4;
                splitContainerMain.EndInit();
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを表示する
        /// スプリットパネルには最小値が設定されているので、
        /// ツールボックスタブを一時的に非表示にして、
        /// スプリットパネルの幅をサイドボタンの幅にして、
        /// 改めてツールボックスタブを表示する。
        /// その後、表示済みのスプリットパネルの幅を、
        /// 前回起動時の状態まで引っ張る。
        /// </summary>
        /// <returns>成否</returns>
        private bool showRightSideToolBox()
        {
            bool retVal = true;

            try
            {
                GlobalDatabase appDB = GlobalDatabaseInstance.instance();

                rightSideToolBox.Visible = true;

                // The current Panel1MinSize is saved so it can be restored after Panel2MinSize
                // changes. panel2Width is the space from the splitter to the right edge, clamped
                // at 0. Capping Panel2MinSize at that width, for example min(120, 180) = 120,
                // keeps the present layout within the new minimum.
                int panel1MinSize = splitContainerSub.Panel1MinSize;
                int panel2Width = splitContainerSub.Size.Width - splitContainerSub.SplitterDistance;
                panel2Width = panel2Width < 0 ? 0 : panel2Width;
                splitContainerSub.Panel1MinSize = splitContainerSub.Panel1.Width; // Panel2MinSizeを変更する前に、Panel1MinSizeを調整
                splitContainerSub.Panel2MinSize = panel2Width < 180 ? panel2Width : 180; // Panel2MinSizeを調整
                splitContainerSub.Panel1MinSize = panel1MinSize;  // 再びPanel2MinSizeを変更する前に、Panel1MinSizeを調整
                splitContainerSub.BeginInit();
                // The splitter is unfixed so the open tool box can be resized by dragging.
                splitContainerSub.IsSplitterFixed = false;
                int Distantce = 0;
                // When panel 2 is collapsed, the splitter width is left out of the subtraction;
                // otherwise it is subtracted too. Example: container 1000, splitter 3, button 30
                // and saved tab width 250 give 1000 − 283 = 717 when expanded, or 720 when
                // collapsed.
                if (splitContainerSub.Panel2Collapsed)
                {
                    Distantce = splitContainerSub.Width - (rightSideButtonControl.Width + appDB.MainWindowInfo.RightSideTabWidth);
                }
                else
                {
                    Distantce = splitContainerSub.Width - (splitContainerSub.SplitterWidth + rightSideButtonControl.Width + appDB.MainWindowInfo.RightSideTabWidth);
                }
                // A result of zero or below, for example from a container narrower than the saved
                // tab width, is replaced by 1.
                if (0 < Distantce)
                {
                    splitContainerSub.SplitterDistance = Distantce;
                }
                else
                {
                    splitContainerSub.SplitterDistance = 1; // 幅0を指定すると、次のメッセージが発生する。"パラメータ名'SplitterDistance':値は0より大きくなければなりません。" 
                }
                // The splitter widens to 8 pixels while the tool box is open, the same width the
                // left side uses.
                splitContainerSub.SplitterWidth = 8;
                splitContainerSub.EndInit();
                splitContainerMain.Panel2MinSize = splitContainerSub.Panel2.Width + 34; // ツールボックスの右ペインを開閉できるように更新
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// ツールボックスエリアを非表示にする
        /// ツールボックスエリアを一度非表示にして消去する
        /// </summary>
        /// <returns>成否</returns>
        private bool hideRightSideToolBox()
        {
            bool retVal = true;

            try
            {
                rightSideToolBox.Visible = false;

                // Panel2MinSize shrinks to the button strip first, mirroring hideLeftSideToolBoxl,
                // so the splitter can move until only that strip is left. For example, width 1000
                // and button 30 give a distance of 970.
                splitContainerSub.Panel2MinSize = rightSideButtonControl.Width;
                splitContainerSub.BeginInit();
                splitContainerSub.IsSplitterFixed = true;
                int Distantce = splitContainerSub.Width - rightSideButtonControl.Width;
                if (0 < Distantce)
                {
                    splitContainerSub.SplitterDistance = Distantce;
                }
                else
                {
                    splitContainerSub.SplitterDistance = 1; // 幅0を指定すると、次のメッセージが発生する。"パラメータ名'SplitterDistance':値は0より大きくなければなりません。" 
                }
                // The closed right side uses a 3 pixel splitter, while the closed left side uses
                // 4.
                splitContainerSub.SplitterWidth = 3;
                splitContainerSub.EndInit();
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        private bool showLeftSideAll()
        {
            bool retVal = true;

            splitContainerMain.Panel1Collapsed = false;

            // Padding is a struct, so it is copied, changed and assigned back. Assigning
            // deviceTabControl.Padding.Left directly would not compile. The left padding is 0
            // while the left area is shown and 5 while it is collapsed.
            Padding pd = deviceTabControl.Padding;
            pd.Left = 0;
            deviceTabControl.Padding = pd;

            return retVal;
        }

        private bool hideLeftSideAll()
        {
            bool retVal = true;

            // Collapsing panel 1 hides the button strip and the tool box together, and the tab
            // control keeps a 5 pixel left margin.
            splitContainerMain.Panel1Collapsed = true;

            Padding pd = deviceTabControl.Padding;
            pd.Left = 5;
            deviceTabControl.Padding = pd;

            return retVal;
        }

        private bool showRightSideAll()
        {
            bool retVal = true;

            // Expanding panel 2 of the sub container brings back the right button strip and tool
            // box together, and the right padding drops to 0.
            splitContainerSub.Panel2Collapsed = false;

            Padding pd = deviceTabControl.Padding;
            pd.Right = 0;
            deviceTabControl.Padding = pd;

            return retVal;
        }

        private bool hideRightSideAll()
        {
            bool retVal = true;

            // Collapsing the right area mirrors hideLeftSideAll and gives the tab control a 5
            // pixel right margin.
            splitContainerSub.Panel2Collapsed = true;

            Padding pd = deviceTabControl.Padding;
            pd.Right = 5;
            deviceTabControl.Padding = pd;

            return retVal;
        }

        private bool showBirdView()
        {
            bool retVal = true;

            // The bird's-eye pane is panel 2 of splitContainerRightSide. While it is shown, the
            // tool box's bottom padding is 0 and the splitter is 8 wide. hideBirdView sets the
            // bottom padding to 5 and the splitter to 4.
            rightSideToolBox.Padding = new Padding(0, 5, 5, 0);
            splitContainerRightSide.SplitterWidth = 8;

            splitContainerRightSide.Panel2Collapsed = false;

            return retVal;
        }

        private bool hideBirdView()
        {
            bool retVal = true;

            rightSideToolBox.Padding = new Padding(0, 5, 5, 5);
            splitContainerRightSide.SplitterWidth = 4;

            splitContainerRightSide.Panel2Collapsed = true;

            return retVal;
        }

        private void toolStripbtn_MTXMRXEditor_Click(object sender, EventArgs e)
        {
            // Opens the same editor as the Ctrl+3 shortcut in OnKeyDown.
            ShowMTXMRXEditor();
        }

        #region ツールストリップボタンのクリックメソッド

        /// <summary>
        /// 印刷ボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripbtn_Print_Click(object sender, EventArgs e)
        {
            // Printing uses the base GoView type, so it works for any current view, not only a
            // DiagramView. A null view makes the click do nothing.
            GoView view = deviceTabControl.GetCurrentView();
            if (view == null)
            {
                return;
            }

            view.Print();
        }

        /// <summary>
        /// 元に戻すボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Undo_Click(object sender, EventArgs e)
        {
            // Every edit, zoom, align and size handler below follows this pattern. The cast yields
            // null for a missing view or one that is not a DiagramView, and the click then does
            // nothing.
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.Undo();
            }

        }

        /// <summary>
        /// やり直しボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Redo_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.Redo();
            }
        }

        /// <summary>
        /// 切り取りボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Cut_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.EditCut();
            }
        }

        /// <summary>
        /// コピーボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Copy_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.EditCopy();
            }
        }

        /// <summary>
        /// 貼り付けボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Paste_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.EditPaste();
            }
        }

        /// <summary>
        /// 設定の貼り付けボタン・ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_PasteParameters_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                // Calls EditSetPaste, which is separate from the EditPaste used by the plain paste
                // button.
                view.EditSetPaste();
            }
        }

        /// <summary>
        /// zoomInボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_ZoomIn_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                // The zoom buttons change the view's scale directly, while the scale box handlers
                // below set DocScale from typed or chosen percentages.
                view.ZoomIn();
            }
        }

        /// <summary>
        /// zoomOutボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_ZoomOut_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.ZoomOut();
            }
        }

        /// <summary>
        /// zoomNormalボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_ZoomNormal_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.ZoomNormal();
            }
        }

        /// <summary>
        /// zoomFitボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_ZoomFit_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.ZoomToFit();
            }
        }

        /// <summary>
        /// 左揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignLeft_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                // The alignment, distribution and sizing handlers pass straight to the DiagramView
                // and add no checks of their own.
                view.AlignLeftSides();
            }
        }

        /// <summary>
        /// 水平方向の中央揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignHCenter_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.AlignHorizontalCenters();
            }
        }

        /// <summary>
        /// 右揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignRight_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.AlignRightSides();
            }
        }

        /// <summary>
        /// 上揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignTops_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.AlignTops();
            }
        }

        /// <summary>
        /// 垂直方向の中央揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignVCenter_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.AlignVerticalCenters();
            }
        }

        /// <summary>
        /// 下揃えボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_AlignBottom_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.AlignBottoms();
            }
        }

        /// <summary>
        /// 水平方向に等間隔に配置ボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripButton_DistributeHorizontally_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.DistributeHorizontally();
            }
        }

        /// <summary>
        /// 垂直方向に等間隔に配置ボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripButton_DistributeVertically_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.DistributeVertically();
            }
        }

        /// <summary>
        /// 高さが最も高いオブジェクトに合わせるボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripButton_SameHeights_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.SameHeights();
            }

        }


        /// <summary>
        /// 幅が最も広いオブジェクトに合わせるボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripButton_SameWidth_Click(object sender, EventArgs e)
        {
            DiagramView view = deviceTabControl.GetCurrentView() as DiagramView;
            if (view != null)
            {
                view.SameWidths();
            }
        }

        /// <summary>
        /// コンパイル経路の信号の線を太くして表示
        /// 再クリック(再度押すと)で戻る(細くなる)
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_traceSignalPath_Click(object sender, EventArgs e)
        {
            // Each click inverts the trace flag, so two clicks restore the previous state.
            InvertTraceSignalPathFlag();
        }

        private void toolStripBtn_Compile_Click(object sender, EventArgs e)
        {
            // オンラインならオフラインに切り替えるかメッセージを出して
            bool isOnline = Utility.isOnlineSystem(m_localDB);
            // When online, the method only asks the question and then ends, whatever the answer; a
            // compile is registered only in the offline branch. The default button is Button2, so
            // pressing Enter answers No.
            if (isOnline)
            {
                DialogResult result = MessageBox.Show(Properties.Resources.COMPILE_ONLINE_TO_OFFLINE, TITLE_COMPILE,
                                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                                          MessageBoxDefaultButton.Button2);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
            }
            else
            {
                // コンパイルをシーケンスに登録する
                SequenceManager seqMng = m_localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                // A missing SequenceManager, or one already running, skips registration, so
                // clicking again during execution does not queue another compile.
                if (seqMng == null || seqMng.IsExecuting())
                {
                    //  登録しない
                    return;
                }
                Dictionary<string, object> prms = new Dictionary<string, object>();
                prms.Add("_venueNo", m_localDB.SystemNo);
                // The compile command is queued with the venue number as its only parameter.
                seqMng.ResistLocal("cmd_Compile", prms);
            }

        }

        /// <summary>
        /// プリセットボタン
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripBtn_Preset_Click(object sender, EventArgs e)
        {
            // The venue number is passed as a string here, while initMenuState and the compile
            // handler pass SystemNo itself. The result of the set call is not checked.
            Dictionary<string, object> prms = new Dictionary<string, object>();
            prms.Add("name", "Preset");
            prms.Add("_venueNo", m_localDB.SystemNo.ToString());

            ConnecterInterface.set("cmd_SetupDialog", prms);
        }

        #endregion // ツールストリップボタンのクリックメソッド


        /// <summary>
        /// ツールモードをCptLinkの登録を処理するか否かの状態にする。
        /// 次のよっなCPT名の一致をした場合にツールで定義下経路を登録していのルーティング情報を作成する。
        ///    ・接続したポートに接続指定されているCPTがあったら
        ///    ・接続したポートに接続したいCPTがあったら
        /// CPT名の一致条件で指定下情報が作られるのはこのツールで作成時のみ。
        /// 対象外の場合はMTX,MRXの定義で作成された情報が処理されて暗黙のルーティング情報が作成される
        /// </summary>
        /// <param name="sender">イベント発生コントロール</param>
        /// <param name="e">イベント引数</param>
        private void toolStripButton_CptLinkActive_Click(object sender, EventArgs e)
        {
            // CptLink有効フラグを反転する
            m_localDB.CptLinkActive = !m_localDB.CptLinkActive;
        }

        /// <summary>
        /// 指定された拡大率をツールバーに表示する
        /// </summary>
        public void UpdateScale(float scale)
        {
            // The scale is converted to a percentage and truncated, not rounded, when cast to int.
            // For example, 1.256 becomes 125.6 and shows as "125%".
            decimal value = (decimal)((float)(scale * 100));
            int intPart = (int)value;
            toolStripCmb_Scale.Text = intPart.ToString() + "%";
        }
        /// <summary>
        /// 拡大率コンボボックスの値が変わったとき
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void toolStripCmb_Scale_SelectedIndexChanged(object sender, EventArgs e)
        {
            GoView view = deviceTabControl.GetCurrentView();
            if (view == null)
            {
                return;
            }

            // The last character is assumed to be the percent sign and is removed. For example,
            // "150%" becomes "150".
            string cb = toolStripCmb_Scale.SelectedItem.ToString();
            float scale = 0.0f;

            bool isNum = float.TryParse(cb.Remove(cb.Length - 1), out scale);
            if (!isNum)
            {
                // If parsing fails, the box text is reset from the view's DocScale through
                // UpdateScale, and the view is left unchanged.
                UpdateScale(view.DocScale);
                return;
            }

            // The percentage becomes a factor: 150 gives 1.5, which is assigned to DocScale.
            scale /= 100;
            view.DocScale = scale;
        }

        private void toolStripCmb_Scale_Leave(object sender, EventArgs e)
        {
            GoView view = deviceTabControl.GetCurrentView();
            if (view == null)
            {
                return;
            }

            // Typed text is accepted with or without percent signs, because every "%" is removed
            // before parsing. For example, "75" and "75%" both give 0.75, and text that does not
            // parse restores the current scale.
            string cb = toolStripCmb_Scale.Text;
            float scale = 0.0f;

            bool isNum = float.TryParse(cb.Replace("%", ""), out scale);
            if (!isNum)
            {
                UpdateScale(view.DocScale);
                return;
            }

            scale /= 100;
            view.DocScale = scale;
        }

        private void toolStripCmb_Scale_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the Enter character applies the typed value here. It uses the same parsing as
            // the Leave handler, so leaving the box afterwards applies the same value again.
            if (e.KeyChar == '\r')
            {
                GoView view = deviceTabControl.GetCurrentView();
                if (view == null)
                {
                    return;
                }

                string cb = toolStripCmb_Scale.Text;
                float scale = 0.0f;

                bool isNum = float.TryParse(cb.Replace("%", ""), out scale);
                if (!isNum)
                {
                    UpdateScale(view.DocScale);
                    return;
                }

                scale /= 100;
                view.DocScale = scale;
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This is the same save that Ctrl+S makes in OnKeyDown.
            SaveProjectToView(CmdAttrVal.SAVE_OPTION.SAVE_OPTION_NONE);
        }

        private void saveWithStyleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves with the CUR_STYLE option instead of no option.
            SaveProjectToView(CmdAttrVal.SAVE_OPTION.SAVE_OPTION_CUR_STYLE);
        }

        private void exportStyleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Any exception from the dialog, the style save or the command is caught and
            // discarded, so the user sees nothing on failure.
            try
            {
                GlobalDatabase appDB = GlobalDatabaseInstance.instance();
                //
                // ダイアログボックスの準備
                //
                using (SaveFileDialog fDialog = new SaveFileDialog())
                {
                    string filename = string.Empty;
                    string path = string.Empty;
                    //
                    // 最後に呼び出した時のファイル名を取得
                    //
                    filename = Path.GetFileName(appDB.MainWindowInfo.ExportPathLastTime);
                    //
                    // 最後に呼び出した時のフォルダパスを取得
                    //
                    if (File.Exists(appDB.MainWindowInfo.ExportPathLastTime))
                    {
                        // 最後に呼び出した時のフォルダパス
                        path = Path.GetDirectoryName(appDB.MainWindowInfo.ExportPathLastTime);
                    }
                    else
                    {
                        // ユーザーディレクトリ
                        path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    fDialog.FileName = filename;
                    fDialog.InitialDirectory = path;
                    //ダイアログのフィルタを設定する
                    fDialog.Filter = "Style File (*.mrxs)|*.mrxs";
                    //ダイアログのタイトルを設定する
                    fDialog.Title = "Export Style";
                    //ダイアログを表示する
                    DialogResult dResult = fDialog.ShowDialog();
                    if (dResult == DialogResult.OK)
                    {
                        //
                        // 現在のスタイル情報を出力する
                        //
                        appDB.StyleSave(appDB.Application.StylePath);
                        //
                        // スタイルをエクスポートする
                        //
                        Dictionary<string, object> prms = new Dictionary<string, object>();
                        prms.Add("path", fDialog.FileName);
                        // The export command's result is not checked, and the chosen path is
                        // remembered either way.
                        ConnecterInterface.set("cmd_styleExport", prms);
                        //
                        // 今回のパスを保存
                        //
                        appDB.MainWindowInfo.ExportPathLastTime = fDialog.FileName;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void importStyleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalDatabase appDB = GlobalDatabaseInstance.instance();
                //
                // ダイアログボックスの準備
                //
                using (OpenFileDialog fDialog = new OpenFileDialog())
                {
                    string filename = string.Empty;
                    string path = string.Empty;
                    //
                    // 最後に呼び出した時のファイル名を取得
                    //
                    filename = Path.GetFileName(appDB.MainWindowInfo.ImportPathLastTime);
                    //
                    // 最後に呼び出した時のフォルダパスを取得
                    //
                    if (File.Exists(appDB.MainWindowInfo.ImportPathLastTime))
                    {
                        // 最後に呼び出した時のフォルダパス
                        path = Path.GetDirectoryName(appDB.MainWindowInfo.ImportPathLastTime);
                    }
                    else
                    {
                        // ユーザーディレクトリ
                        path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    fDialog.FileName = filename;
                    fDialog.InitialDirectory = path;
                    //ダイアログのフィルタを設定する
                    fDialog.Filter = "Style File (*.mrxs)|*.mrxs";
                    //ダイアログのタイトルを設定する
                    fDialog.Title = "Import Style";
                    //ダイアログを表示する
                    DialogResult dResult = fDialog.ShowDialog();
                    if (dResult == DialogResult.OK)
                    {
                        //
                        // スタイルをインポートする
                        //
                        Dictionary<string, object> prms = new Dictionary<string, object>();
                        prms.Add("path", fDialog.FileName);
                        // Styles are reloaded from StylePath, and the path is remembered, only
                        // when the import command reports success. On failure the earlier import
                        // path is kept.
                        bool ret = ConnecterInterface.set("cmd_styleImport", prms);
                        //
                        // マスターファイルが更新されていたら、再読み込みを行う
                        //
                        if (ret)
                        {
                            GlobalDatabaseInstance.instance().StyleLoad(appDB.Application.StylePath);
                            //
                            // 今回のパスを保存
                            //
                            appDB.MainWindowInfo.ImportPathLastTime = fDialog.FileName;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 現在の開いているプロジェクトから、システムファイルにあるMrxSytleMasterffile.mrxxを
        /// 更新する 
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void importStyleFromProjectFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                // No default button is given, so Yes is the default answer.
                DialogResult result = MessageBox.Show(
                                    Properties.Resources.INPORT_STYLE_FROM_PJ_CONFIRM,
                                    "MRX Designer",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question
                                    );

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    Dictionary<string, object> prms = new Dictionary<string, object>();
                    // The command gets an empty parameter set. Styles are reloaded from StylePath
                    // only when it reports success.
                    bool ret = ConnecterInterface.set("cmd_styleImportFromPj", prms);

                    if (ret)
                    {
                        GlobalDatabase appDB = GlobalDatabaseInstance.instance();
                        GlobalDatabaseInstance.instance().StyleLoad(appDB.Application.StylePath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// MIXING STUDIO　ソフトウエア内に保存された初期状態のシステムに戻します 
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void resetStyleToFactoryDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                DialogResult result = MessageBox.Show(
                                    Properties.Resources.STYLE_INITIALIZE_CONFIRM,
                                    "MRX Designer",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question
                                    );

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    GlobalDatabase appDB = GlobalDatabaseInstance.instance();
                    // Defaults are applied before the user style folder is deleted recursively. If
                    // the deletion throws, the defaults stay applied and the error is discarded.
                    appDB.StyleDefault(); // スタイルを初期状態に戻す

                    //ユーザフォルダを消す
                    DirectoryInfo delDir = new DirectoryInfo(appDB.Application.StylePath);
                    if(delDir.Exists==true){
                        delDir.Delete(true);
                    }
                  
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 印刷ボタンハンドラ
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void printToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            //
            // 印刷ダイアログ
            //
            GoView view = deviceTabControl.GetCurrentView();
            // Works the same as the print tool strip button: any GoView can print, and with no
            // current view nothing happens.
            if (view == null)
            {
                return;
            }

            view.Print();
        }

        /// <summary>
        /// 音声プライバシーファイルをインストールする。
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void updateSpeechPrivacyFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> prms = new Dictionary<string, object>();

            // The install command is sent with no parameters, and its result is not checked.
            ConnecterInterface.set("cmd_installSpeechPrivacy", prms);
        }
        
        /// <summary>
        /// MIXING STUDIO Administratorのスレーブ機器を登録するツールを呼び出す
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ </param>
        private void rcslFileTransferToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> prms = new Dictionary<string, object>();

            // The file transfer command is sent with no parameters, and its result is not checked.
            ConnecterInterface.set("cmd_execFileTransfer", prms);
        }
    }
}
