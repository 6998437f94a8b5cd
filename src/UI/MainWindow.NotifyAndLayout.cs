/*
 * Keeps the main window in step with change notifications from its data model and rebuilds its
 * docking layout and toolbar state to match. Handlers for window settings, diagram panels, the
 * local database, devices, the application and the sheet each filter on sender type and on the
 * changed property key, then call into the build methods or UpdateEnabled. The left and right side
 * strips hold four and two tool panels; each panel is either hidden, folded into a button, or
 * fixed as a box. Both the all-panel builders and the single-panel builders read per-panel states
 * from the GlobalDatabaseInstance singleton. UpdateEnabled recomputes toolbar enablement from the
 * current diagram view and the online and setup status, and also forces the Components and
 * Properties panels hidden while online.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.Memory;
using Designer.Core;
using Designer.Properties;
using Application = Designer.Memory.Application;

namespace Designer.UI
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        // MainWindowInfo.cs変更通知ハンドラ
        private void notifyMainWindowInfoSeted(object sender, InfoEventArgs e)
        {
            // Notifications whose Info is not a MainWindowInfo are ignored entirely; a key that
            // matches none of the branches below is also ignored, and only the first matching
            // branch runs.
            MainWindowInfo MainWindowInfo = e.Info as MainWindowInfo;
            if (MainWindowInfo != null)
            {
                // Each key is compared with the property name that Utility.GetPropName extracts
                // from the lambda, so renaming a property keeps the match in step without editing
                // string literals.
                if (e.Key == Utility.GetPropName(() => MainWindowInfo.WindowSize))
                {
                    // The form property is only assigned when it differs from the stored value, so
                    // an unchanged notification leaves the form alone.
                    if (MainWindowInfo.WindowSize != this.Size) this.Size = MainWindowInfo.WindowSize;
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.WindowPosition))
                {
                    if (MainWindowInfo.WindowPosition != this.Location) this.Location = MainWindowInfo.WindowPosition;
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.WindowState))
                {
                    if (MainWindowInfo.WindowState != this.WindowState) this.WindowState = MainWindowInfo.WindowState;
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.LeftSideTabWidth))
                {
                    // The width is not assigned here; a difference only triggers
                    // showLeftSideJudgement, which re-evaluates the left strip.
                    if (MainWindowInfo.LeftSideTabWidth != leftSideToolBox.Width) showLeftSideJudgement();
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.RightSideTabWidth))
                {
                    if (MainWindowInfo.RightSideTabWidth != rightSideToolBox.Width) showRightSideJudgement();
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.BirdEyeViewState))
                {
                    // A state change rebuilds the view from both stored values and then refreshes
                    // the menus, while a height change below only rebuilds the view.
                    this.buildBirdEyeView(MainWindowInfo.BirdEyeViewState, MainWindowInfo.BirdEyeViewHeight);
                    this.initMenuState();
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.BirdEyeViewHeight))
                {
                    this.buildBirdEyeView(MainWindowInfo.BirdEyeViewState, MainWindowInfo.BirdEyeViewHeight);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.LeftAllWindowState))
                {
                    this.buildAllLeftSideWindow(MainWindowInfo.LeftAllWindowState);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.RightAllWindowState))
                {
                    this.buildAllRightSideWindow(MainWindowInfo.RightAllWindowState);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.ComponentsWindowState))
                {
                    // Each single-panel branch passes the panel's tab name and its own UserControl
                    // so buildLeftSideWindow can insert that control when the panel becomes fixed.
                    this.buildLeftSideWindow(MainWindowInfo.ComponentsWindowState, MainWindow.TAB_COMPONENTS, this.m_componentPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.PrmGroupWindowState))
                {
                    this.buildLeftSideWindow(MainWindowInfo.PrmGroupWindowState, MainWindow.TAB_PRM_GROUP, this.m_prmGroupPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.LinkGroupWindowState))
                {
                    this.buildLeftSideWindow(MainWindowInfo.LinkGroupWindowState, MainWindow.TAB_LINK_GROUP, this.m_linkGroupPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.CptLinkGroupWindowState))
                {
                    this.buildLeftSideWindow(MainWindowInfo.CptLinkGroupWindowState, MainWindow.TAB_CPT_LINK, this.m_cptLinkPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.PropertiesWindowState))
                {
                    // The right-side branches work the same way as the left ones, going through
                    // buildRightSideWindow with the Properties or Parameters panel.
                    this.buildRightSideWindow(MainWindowInfo.PropertiesWindowState, MainWindow.TAB_PROPERTIES, this.m_propertiesPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.ParametersWindowState))
                {
                    this.buildRightSideWindow(MainWindowInfo.ParametersWindowState, MainWindow.TAB_PARAMETERS, this.m_parametersPanel);
                }
                else if (e.Key == Utility.GetPropName(() => MainWindowInfo.TraceSignalPath))
                {
                    // TraceSignalPath changes only update its menu check state; the layout is not
                    // touched.
                    this.SetTraceSignalPathMenuState(MainWindowInfo);
                }
            }
        }

        // 左側帯（左外にある部分）の表示内容を構成する
        // state:表示状態
        private bool buildAllLeftSideWindow(MainWindowInfo.WINDOW_STATE state)
        {
            // Always returns true; no branch changes result.
            bool result = true;
            // All changes to the left strip sit between BeginUpdate and EndUpdate on
            // splitContainerMain, so any early return added in between would skip EndUpdate.
            ControllUpdater.BeginUpdate(this.splitContainerMain);

            // Online status decides whether Components may appear at all: every Components branch
            // below also requires statusOnline to be false.
            bool statusOnline = Utility.isOnlineSystem(m_localDB);
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            // The state argument decides the strip as a whole, while each panel's own state in
            // gdb.MainWindowInfo decides whether that panel takes part in Fold or Fix.
            switch (state)
            {
                // Hide clears all four buttons and all four boxes and unchecks all four menu
                // items, regardless of each panel's own state.
                case MainWindowInfo.WINDOW_STATE.Hide:
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_COMPONENTS);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_PRM_GROUP);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_LINK_GROUP);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_CPT_LINK);

                    this.leftSideToolBox.DelBox(MainWindow.TAB_COMPONENTS);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_PRM_GROUP);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_LINK_GROUP);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_CPT_LINK);

                    this.componentsToolStripMenuItem.Checked = false;
                    this.parameterGroupToolStripMenuItem.Checked = false;
                    this.linkGroupToolStripMenuItem.Checked = false;
                    this.cptLinkToolStripMenuItem.Checked = false;

                    break;

                // Fold adds a button for each panel whose own state is not Hide and then removes
                // every box, so a panel moves from box form to button form; existing buttons are
                // not deleted first here.
                case MainWindowInfo.WINDOW_STATE.Fold:
                    if (gdb.MainWindowInfo.ComponentsWindowState != MainWindowInfo.WINDOW_STATE.Hide
                    && statusOnline == false )
                    {
                        this.leftSideButtonControl.AddButton(MainWindow.TAB_COMPONENTS, Resources.COMPONENT_ON, Resources.COMPONENT_OFF);
                        this.componentsToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.PrmGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideButtonControl.AddButton(MainWindow.TAB_PRM_GROUP, Resources.PARAMETER_GROUP_ON, Resources.PARAMETER_GROUP_OFF);
                        this.parameterGroupToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.LinkGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideButtonControl.AddButton(MainWindow.TAB_LINK_GROUP, Resources.LINK_GROUP_ON, Resources.LINK_GROUP_OFF);
                        this.linkGroupToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.CptLinkGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideButtonControl.AddButton(MainWindow.TAB_CPT_LINK, Resources.CPT_LINK_ON, Resources.CPT_LINK_OFF);
                        this.cptLinkToolStripMenuItem.Checked = true;
                    }

                    // The boxes are removed after the buttons are added, so a panel shown as a
                    // fixed box ends up only as a folded button.
                    this.leftSideToolBox.DelBox(MainWindow.TAB_COMPONENTS);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_PRM_GROUP);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_LINK_GROUP);
                    this.leftSideToolBox.DelBox(MainWindow.TAB_CPT_LINK);

                    break;

                // Fix is the reverse of Fold: all buttons are deleted first, then a box is added
                // for each panel that is not hidden.
                case MainWindowInfo.WINDOW_STATE.Fix:
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_COMPONENTS);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_PRM_GROUP);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_LINK_GROUP);
                    this.leftSideButtonControl.DelButton(MainWindow.TAB_CPT_LINK);

                    if (gdb.MainWindowInfo.ComponentsWindowState != MainWindowInfo.WINDOW_STATE.Hide
                    && statusOnline == false )
                    {
                        this.leftSideToolBox.AddBox(MainWindow.TAB_COMPONENTS, Resources.COMPONENT_ON, Resources.COMPONENT_OFF, this.m_componentPanel);
                        this.componentsToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.PrmGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideToolBox.AddBox(MainWindow.TAB_PRM_GROUP, Resources.PARAMETER_GROUP_ON, Resources.PARAMETER_GROUP_OFF, this.m_prmGroupPanel);
                        this.parameterGroupToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.LinkGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideToolBox.AddBox(MainWindow.TAB_LINK_GROUP, Resources.LINK_GROUP_ON, Resources.LINK_GROUP_OFF, this.m_linkGroupPanel);
                        this.linkGroupToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.CptLinkGroupWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.leftSideToolBox.AddBox(MainWindow.TAB_CPT_LINK, Resources.CPT_LINK_ON, Resources.CPT_LINK_OFF, this.m_cptLinkPanel);
                        this.cptLinkToolStripMenuItem.Checked = true;
                    }

                    // Selection after Fix: with no panel in the left popup, the default is
                    // Parameter Group when online, because Components is never added then, and
                    // Components otherwise; with a popup open, the box named by the popup's Title
                    // is selected.
                    if (this.m_leftSidePopupForm.Panel == null)
                    {
                        if (statusOnline)
                        {
                            this.leftSideToolBox.SelectBox(MainWindow.TAB_PRM_GROUP);
                        } else
                        {
                            this.leftSideToolBox.SelectBox(MainWindow.TAB_COMPONENTS);
                        }
                    } else {
                        this.leftSideToolBox.SelectBox(this.m_leftSidePopupForm.Title);
                    }

                    break;

                // Any other state changes nothing, but showLeftSideJudgement and EndUpdate below
                // still run.
                default:
                    break;
            }

            // showLeftSideJudgement is called before EndUpdate, so it runs while the update
            // bracket is still open.
            showLeftSideJudgement();
            ControllUpdater.EndUpdate(this.splitContainerMain);

            return result;
        }

        // 右側帯（右外にある部分）の表示内容を構成する
        // state:表示状態
        private bool buildAllRightSideWindow(MainWindowInfo.WINDOW_STATE state)
        {
            // Mirrors buildAllLeftSideWindow for the right strip's two panels, bracketed on
            // splitContainerSub; result is always true.
            bool result = true;
            ControllUpdater.BeginUpdate(this.splitContainerSub);

            // Properties, like Components on the left, is only added when the system is not
            // online.
            bool statusOnline = Utility.isOnlineSystem(m_localDB);
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            switch (state)
            {
                // Hide removes both buttons and both boxes and unchecks both menu items without
                // looking at each panel's own state.
                case MainWindowInfo.WINDOW_STATE.Hide:

                    this.rightSideButtonControl.DelButton(MainWindow.TAB_PROPERTIES);
                    this.rightSideButtonControl.DelButton(MainWindow.TAB_PARAMETERS);

                    this.rightSideToolBox.DelBox(MainWindow.TAB_PROPERTIES);
                    this.rightSideToolBox.DelBox(MainWindow.TAB_PARAMETERS);

                    this.propertiesToolStripMenuItem.Checked = false;
                    this.parametersToolStripMenuItem.Checked = false;

                    break;

                // Fold adds buttons for panels not set to Hide and then deletes both boxes.
                case MainWindowInfo.WINDOW_STATE.Fold:
                    if (gdb.MainWindowInfo.PropertiesWindowState != MainWindowInfo.WINDOW_STATE.Hide
                    && statusOnline == false )
                    {
                        this.rightSideButtonControl.AddButton(MainWindow.TAB_PROPERTIES, Resources.PROPERTIES_ON, Resources.PROPERTIES_OFF);
                        this.propertiesToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.ParametersWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.rightSideButtonControl.AddButton(MainWindow.TAB_PARAMETERS, Resources.PARAMETERS_ON, Resources.PARAMETERS_OFF);
                        this.parametersToolStripMenuItem.Checked = true;
                    }

                    this.rightSideToolBox.DelBox(MainWindow.TAB_PROPERTIES);
                    this.rightSideToolBox.DelBox(MainWindow.TAB_PARAMETERS);

                    break;

                // Fix deletes both buttons and adds a box for each panel not set to Hide.
                case MainWindowInfo.WINDOW_STATE.Fix:
                    this.rightSideButtonControl.DelButton(MainWindow.TAB_PROPERTIES);
                    this.rightSideButtonControl.DelButton(MainWindow.TAB_PARAMETERS);

                    if (gdb.MainWindowInfo.PropertiesWindowState != MainWindowInfo.WINDOW_STATE.Hide
                    && statusOnline == false )
                    {
                        this.rightSideToolBox.AddBox(MainWindow.TAB_PROPERTIES, Resources.PROPERTIES_ON, Resources.PROPERTIES_OFF, this.m_propertiesPanel);
                        this.propertiesToolStripMenuItem.Checked = true;
                    }
                    if (gdb.MainWindowInfo.ParametersWindowState != MainWindowInfo.WINDOW_STATE.Hide )
                    {
                        this.rightSideToolBox.AddBox(MainWindow.TAB_PARAMETERS, Resources.PARAMETERS_ON, Resources.PARAMETERS_OFF, this.m_parametersPanel);
                        this.parametersToolStripMenuItem.Checked = true;
                    }

                    // The popup title is selected here first; the block below then selects again
                    // based on whether the popup holds a panel.
                    this.rightSideToolBox.SelectBox(this.m_rightSidePopupForm.Title);

                    // With no popup panel, Parameters is selected when online, since Properties is
                    // absent then, and Properties otherwise; with a popup open, its title is
                    // selected.
                    if (this.m_rightSidePopupForm.Panel == null)
                    {
                        if (statusOnline)
                        {
                            this.rightSideToolBox.SelectBox(MainWindow.TAB_PARAMETERS);
                        } else
                        {
                            this.rightSideToolBox.SelectBox(MainWindow.TAB_PROPERTIES);
                        }
                    } else {
                        this.rightSideToolBox.SelectBox(this.m_rightSidePopupForm.Title);
                    }

                    break;

                default:
                    break;
            }

            // As on the left, the judgement runs before the update bracket closes.
            showRightSideJudgement();
            ControllUpdater.EndUpdate(this.splitContainerSub);

            return result;
        }

        // 左側タブ（左外）にあるタブの表示内容を構成する
        // state：表示状態
        // name:表示するタブの名称
        private bool buildLeftSideWindow(MainWindowInfo.WINDOW_STATE state, string name, UserControl uc)
        {
            // Always returns true; callers get no signal about whether anything changed.
            bool result = true;

            // Nothing happens, not even showLeftSideJudgement, when GetWindowState already reports
            // the requested state, so repeated calls with the same state do no work.
            if (GetWindowState(name) != state)
            {
                // Components is the starting value, so index only stays correct when name is one
                // of the four left tab constants.
                LEFT_SIDE_INDEX index = LEFT_SIDE_INDEX.COMPONENTS;
                ToolStripMenuItem menuItem = null;
                Image img_on = null;
                Image img_off = null;

                // name must be one of the four left tab constants; for any other name menuItem
                // stays null and the Checked assignments in the switch throw
                // NullReferenceException.
                if (name == MainWindow.TAB_COMPONENTS)
                {
                    index = LEFT_SIDE_INDEX.COMPONENTS;
                    menuItem = this.componentsToolStripMenuItem;
                    img_on = Resources.COMPONENT_ON;
                    img_off = Resources.COMPONENT_OFF;
                } else if (name == MainWindow.TAB_PRM_GROUP)
                {
                    index = LEFT_SIDE_INDEX.PRM_GROUP;
                    menuItem = this.parameterGroupToolStripMenuItem;
                    img_on = Resources.PARAMETER_GROUP_ON;
                    img_off = Resources.PARAMETER_GROUP_OFF;
                } else if (name == MainWindow.TAB_LINK_GROUP)
                {
                    index = LEFT_SIDE_INDEX.LINK_GROUP;
                    menuItem = this.linkGroupToolStripMenuItem;
                    img_on = Resources.LINK_GROUP_ON;
                    img_off = Resources.LINK_GROUP_OFF;
                } else if (name == MainWindow.TAB_CPT_LINK)
                {
                    index = LEFT_SIDE_INDEX.CPT_LINK;
                    menuItem = this.cptLinkToolStripMenuItem;
                    img_on = Resources.CPT_LINK_ON;
                    img_off = Resources.CPT_LINK_OFF;
                }
                // Hide, Fold and Fix are handled; any other state changes nothing here, but
                // showLeftSideJudgement still runs.
                switch (state)
                {
                    case MainWindowInfo.WINDOW_STATE.Hide:
                        menuItem.Checked = false;
                        this.leftSideButtonControl.DelButton(name);
                        this.leftSideToolBox.DelBox(name);
                        break;
                    case MainWindowInfo.WINDOW_STATE.Fold:
                        menuItem.Checked = true;
                        // The enum value cast to int is passed as the insert position, so the
                        // button keeps its place among the other left buttons instead of being
                        // appended at the end.
                        this.leftSideButtonControl.InsertButton(name, img_on, img_off, (int)index);
                        // The box is removed after the button is inserted, so a fixed panel
                        // becomes a folded button.
                        this.leftSideToolBox.DelBox(name);
                        break;
                    case MainWindowInfo.WINDOW_STATE.Fix:
                        menuItem.Checked = true;
                        this.leftSideButtonControl.DelButton(name);
                        // The panel's own UserControl is inserted at the same enum-based position
                        // the button would use.
                        this.leftSideToolBox.InsertBox(name, img_on, img_off, uc, (int)index);
                        // After fixing, Components is selected when no popup panel is open,
                        // whatever the online status; otherwise the popup's titled box is
                        // selected.
                        if(this.m_leftSidePopupForm.Panel == null)
                        {
                            this.leftSideToolBox.SelectBox(MainWindow.TAB_COMPONENTS);
                        } else {
                            this.leftSideToolBox.SelectBox(this.m_leftSidePopupForm.Title);
                        }
                        break;
                }

                showLeftSideJudgement();
            }

            return result;
        }

        // 右側タブ（右外）にあるタブの表示内容を構成する
        // state：表示状態
        // name:表示するタブの名称
        private bool buildRightSideWindow(MainWindowInfo.WINDOW_STATE state, string name, UserControl uc)
        {
            // Always returns true.
            bool result = true;

            // Same early skip as the left side: no work and no showRightSideJudgement when the
            // state is already current.
            if (GetWindowState(name) != state)
            {
                // Properties is the starting value, so the index is only meaningful for the three
                // names matched below.
                RIGHT_SIDE_INDEX index = RIGHT_SIDE_INDEX.PROPERTIES;
                ToolStripMenuItem menuItem = null;
                Image img_on = null;
                Image img_off = null;

                if (name == MainWindow.TAB_PROPERTIES)
                {
                    index = RIGHT_SIDE_INDEX.PROPERTIES;
                    menuItem = this.propertiesToolStripMenuItem;
                    img_on = Resources.PROPERTIES_ON;
                    img_off = Resources.PROPERTIES_OFF;
                } else if (name == MainWindow.TAB_PARAMETERS)
                {
                    index = RIGHT_SIDE_INDEX.PARAMETERS;
                    menuItem = this.parametersToolStripMenuItem;
                    img_on = Resources.PARAMETERS_ON;
                    img_off = Resources.PARAMETERS_OFF;
                } else if (name == MainWindow.TAB_DEBUG)
                {
                    index = RIGHT_SIDE_INDEX.DEBUG;
                    menuItem = this.debugToolStripMenuItem;
                }

                // Hide, Fold and Fix are handled; any other state changes nothing here, but
                // showRightSideJudgement still runs.
                switch (state)
                {
                    case MainWindowInfo.WINDOW_STATE.Hide:
                        // Unlike the left side, every menu access is null-checked, so an unmatched
                        // name still adds or removes its button and box without throwing.
                        if (menuItem != null) menuItem.Checked = false;

                        this.rightSideButtonControl.DelButton(name);

                        this.rightSideToolBox.DelBox(name);

                        break;

                    case MainWindowInfo.WINDOW_STATE.Fold:
                        if (menuItem != null) menuItem.Checked = true;

                        // The index cast to int places the button among the other right buttons,
                        // as on the left.
                        this.rightSideButtonControl.InsertButton(name, img_on, img_off, (int)index);

                        this.rightSideToolBox.DelBox(name);

                        break;

                    case MainWindowInfo.WINDOW_STATE.Fix:
                        if (menuItem != null) menuItem.Checked = true;

                        this.rightSideButtonControl.DelButton(name);

                        this.rightSideToolBox.InsertBox(name, img_on, img_off, uc, (int)index);

                        // With no popup panel the Properties box is selected, otherwise the box
                        // named by the popup's Title.
                        if (this.m_rightSidePopupForm.Panel == null)
                        {
                            this.rightSideToolBox.SelectBox(MainWindow.TAB_PROPERTIES);
                        } else {
                            this.rightSideToolBox.SelectBox(this.m_rightSidePopupForm.Title);
                        }

                        break;
                }

                showRightSideJudgement();
            }

            return result;
        }

        // 右側帯の日下に「bird's eye view」を表示・非表示する
        private bool buildBirdEyeView(MainWindowInfo.BIRD_EYE_VIEW_STATE state, int viewHeight)
        {
            // Always returns true.
            bool result = true;

            // The split container is updated between BeginUpdate and EndUpdate, so a return added
            // before EndUpdate would leave the bracket open.
            ControllUpdater.BeginUpdate(this.splitContainerRightSide);

            // Only Docking shows the view; every other state hides it, while the splitter is still
            // repositioned below.
            if (state == MainWindowInfo.BIRD_EYE_VIEW_STATE.Docking)
            {
                this.showBirdView();
            } else {
                this.hideBirdView();
            }

            // The splitter is placed so the lower pane gets viewHeight pixels: with a panel height
            // of 600, a splitter width of 4 and viewHeight 150, the distance is 600 - 4 - 150 =
            // 446.
            int splitDistance = this.rightSideTableLayoutPanel.Height - this.splitContainerRightSide.SplitterWidth - viewHeight;
            // Skipped when the computed distance already matches, so unchanged heights do not
            // reassign SplitterDistance.
            if ( splitDistance != this.splitContainerRightSide.SplitterDistance ) {
                // A zero or negative distance, for example viewHeight 700 in a 600-pixel panel, is
                // clamped to 1 so the upper pane keeps at least one pixel.
                if (splitDistance > 0) {
                    this.splitContainerRightSide.SplitterDistance = splitDistance;
                } else {
                    this.splitContainerRightSide.SplitterDistance = 1;
                }
            }

            ControllUpdater.EndUpdate(this.splitContainerRightSide);

            return result;
        }

        // DiagramPanelインスタンスが生成されたタイミングで登録する
        // この生成以前に追加されたものは初期化時に登録する
        private void notifyObjectAppended(object sender, InfoEventArgs e)
        {
            // Only DiagramPanel instances are wired; any other appended object is ignored.
            DiagramPanel targetInfo = e.Info as DiagramPanel;
            if (targetInfo != null)
            {
                // Every appended panel routes its SetNotify to notifyObjectSeted, which drives the
                // property grids and toolbar state.
                targetInfo.SetNotify += new SetEventHandler(notifyObjectSeted);
            }
        }

        // DiagramPanelインスタンスが削除されたタイミングで解除する
        private void notifyObjectDeleted(object sender, InfoEventArgs e)
        {
            DiagramPanel targetInfo = e.Info as DiagramPanel;
            if (targetInfo != null)
            {
                // Removing with a new delegate instance works because delegate equality compares
                // target and method, so this detaches the handler attached in
                // notifyObjectAppended.
                targetInfo.SetNotify -= new SetEventHandler(notifyObjectSeted);
            }
        }

        // Northwoods.Goの更新通知を受け取るたびに評価．
        // Northwoods.Goのオブジェクトがクリックされたらプロパティを表示，けれどなにもないところをクリックしても何も起こらない
        private void notifyObjectSeted(object sender, InfoEventArgs e)
        {
            // Only notifications raised by a DiagramPanel are acted on; the order is property
            // grid, then debug grid, then toolbar enablement.
            if (sender is DiagramPanel)
            {
                this.buildPropertyGrid(e.Info);
                // デバック用プロパティグリッドを更新する
                this.buildDebugPropertyGrid(e.Info);
                // 更新
                this.UpdateEnabled();
            }
        }

        // プロパティグリッドを新規に構成する
        // 追加になる情報クラスは、プロパティグリッドの表示対象 DiagramNodeInfo（機器）/DiagramLinkInfo（ライン）
        private bool buildPropertyGrid(object obj)
        {
            // Always returns true; the selected object is passed straight to the properties panel.
            bool result = true;

            m_propertiesPanel.SelectPropertyInfo(obj);

            return result;
        }

        // デバックメニューでクリックされたオブジェクトの属性を取得する
        private bool buildDebugPropertyGrid(object obj)
        {
            // Always returns true.
            bool result = true;

            // The type checks run in order and the first match wins; each info wrapper is
            // unwrapped to its underlying diagram object (Node, Link, View, Port or TextNode), so
            // the debug grid shows the graphics object rather than the wrapper.
            if (obj is DiagramNodeInfo)
            {
                DiagramNodeInfo nodeinfo = obj as DiagramNodeInfo;
                if (nodeinfo != null) m_debugPanel.SelectPropertyInfo(nodeinfo.Node);
            }
            else if (obj is DiagramLinkInfo)
            {
                DiagramLinkInfo lineinfo = obj as DiagramLinkInfo;
                if (lineinfo != null) m_debugPanel.SelectPropertyInfo(lineinfo.Link);
            }
            else if (obj is DiagramViewInfo)
            {
                DiagramViewInfo viewinfo = obj as DiagramViewInfo;
                m_debugPanel.SelectPropertyInfo(viewinfo.View);
            }
            else if (obj is DiagramPortInfo)
            {
                DiagramPortInfo portinfo = obj as DiagramPortInfo;
                if (portinfo != null) m_debugPanel.SelectPropertyInfo(portinfo.Port);
            }
            else if (obj is DiagramTextNodeInfo)
            {
                DiagramTextNodeInfo textnodeinfo = obj as DiagramTextNodeInfo;
                if (obj != null) m_debugPanel.SelectPropertyInfo(textnodeinfo.TextNode);
            }
            else if (obj is DiagramUserBlockNodeInfo)
            {
                DiagramUserBlockNodeInfo userBlockinfo = obj as DiagramUserBlockNodeInfo;
                if (obj != null) m_debugPanel.SelectPropertyInfo(userBlockinfo.Node);
            }
            else if (obj is DiagramIOBlockNodeInfo)
            {
                DiagramIOBlockNodeInfo ioBlockinfo = obj as DiagramIOBlockNodeInfo;
                if (obj != null) m_debugPanel.SelectPropertyInfo(ioBlockinfo.Node);
            }
            else if (obj is DiagramSnakeNodeInfo)
            {
                DiagramSnakeNodeInfo snakeinfo = obj as DiagramSnakeNodeInfo;
                if (obj != null) m_debugPanel.SelectPropertyInfo(snakeinfo.Node);
            }
            else
            {
                // Any object matching none of the wrapper types, null included, is shown as it is.
                m_debugPanel.SelectPropertyInfo(obj);
            }

            return result;
        }

        // LocalDatabaseの変化イベントハンドラ
        private void LocalDatabase_SetNotify(object sender, InfoEventArgs e)
        {
            // Any exception in this handler is swallowed, so a failure leaves the toolbar image or
            // label as it was at the point of failure.
            try
            {
                LocalDatabase l = sender as LocalDatabase;

                if (l != null)
                {
                    if (e.Key == Utility.GetPropName(() => l.CptLinkActive))
                    {
                        // The old toolbar image is disposed before the replacement is assigned, so
                        // the button never keeps a reference to the old image.
                        if (this.toolStripButton_CptLinkActive.Image != null) this.toolStripButton_CptLinkActive.Image.Dispose();

                        // CptLinkActive picks between the active and inactive icons.
                        if (l.CptLinkActive == true)
                        {
                            this.toolStripButton_CptLinkActive.Image = Resources.CPT_LINK_ACTIVE;
                        } else {
                            this.toolStripButton_CptLinkActive.Image = Resources.CPT_LINK_UNACTIVE;
                        }
                    }

                    // 現在のエディタのCptLinkGroupsの選択状況の更新
                    if (e.Key == Utility.GetPropName(() => l.CurCptLink))
                    {
                        // The current link is looked up by CurCptLink formatted with the "B"
                        // format string, which for a Guid gives the braced form; no match clears
                        // the label.
                        CptLinkGroup cptLinkGroup = l.CptLinkGroups.FindInfo(l.CurCptLink.ToString("B"));
                        if (cptLinkGroup != null)
                        {
                            this.toolStripLabel_SelectedCptLink.Text = cptLinkGroup.Label;
                        }
                        else
                        {
                            this.toolStripLabel_SelectedCptLink.Text = "";
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Devicesにデバイスが追加された際のイベントハンドラ
        /// </summary>
        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            // Subscription depends on the device name being listed in the application's
            // SupportedDevices.
            Device device = e.Info as Device;

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            // Devices whose names are not supported get no SetNotify handler.
            if (gdb.Application.SupportedDevices.Contains(device.Name) == true)
            {
                device.SetNotify +=this.Device_SetNotify;
            }
        }

        /// <summary>
        /// Devicesからデバイスが削除された際のイベントハンドラ
        /// </summary>
        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            Device device = e.Info as Device;
            // Removal is unconditional; detaching a handler that was never attached leaves the
            // event unchanged, so unsupported devices are handled too.
            device.SetNotify -= this.Device_SetNotify;
        }

        /// <summary>
        /// Deviceに変化があった際のイベントハンドラ
        /// </summary>
        private void Device_SetNotify(object sender, InfoEventArgs e)
        {
            // Senders that are not Device end the handler at once.
            Device dev = sender as Device;

            if (dev == null)
            {
                return;
            }
        }

        /// <summary>
        /// Applicationに変化があった際のイベントハンドラ
        /// </summary>
        private void Application_SetNotify(object sender, InfoEventArgs e)
        {
            // Only notifications from an Application are handled.
            Application app = sender as Application;
            if (app == null)
            {
                return;
            }

            // Of all Application properties, only a Mode change is acted on.
            if (e.Key == Utility.GetPropName(() => app.Mode))
            {
                this.SetNotifyModeChanged(app);
            }
        }

        /// <summary>
        /// Sheetに変化があった際のイベントハンドラ
        /// </summary>
        private void Sheet_SetNotify(object sender, InfoEventArgs e)
        {
            // Only notifications from a Sheet are handled.
            Sheet sheet = sender as Sheet;
            if (sheet != null)
            {
                // Only a PaperEnable change that disagrees with the menu check updates the printer
                // paper menu item.
                if (e.Key == Utility.GetPropName(() => sheet.PaperEnable)
                    && this.printerPaperToolStripMenuItem.Checked != sheet.PaperEnable)
                {
                    this.printerPaperToolStripMenuItem.Checked = sheet.PaperEnable;
                }
            }
        }

        /// <summary>
        /// UIの活性状態を現状に合わせて更新
        /// </summary>
        public void UpdateEnabled()
        {
            // dView is null when the current tab's view is not a DiagramView; every view-dependent
            // button is then disabled.
            DiagramView dView = this.deviceTabControl.GetCurrentView() as DiagramView;

            // Online and setup status together gate editing: the matrix editor, print and preset
            // buttons follow setup only, and compile follows both.
            bool statusOnline = Utility.isOnlineSystem(m_localDB);
            bool statusShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);

            this.toolStripbtn_MTXMRXEditor.Enabled = !statusShowSetup;
            this.toolStripbtn_Print.Enabled = !statusShowSetup;

            // Each edit button asks the view whether its action is possible, so enablement follows
            // the current selection and undo history.
            this.toolStripBtn_Undo.Enabled = dView != null ? dView.JudgementEnableUndo() : false;
            this.toolStripBtn_Redo.Enabled = dView != null ? dView.JudgementEnableRedo() : false;

            this.toolStripBtn_Cut.Enabled = dView != null ? dView.JudgementEnableCut() : false;
            this.toolStripBtn_Copy.Enabled = dView != null ? dView.JudgementEnableCopy() : false;
            this.toolStripBtn_Paste.Enabled = dView != null ? dView.JudgementEnablePaste() : false;

            // Compile is enabled only when the system is neither online nor showing setup.
            this.toolStripBtn_Compile.Enabled = !(statusOnline || statusShowSetup);

            // パラメーター
            this.toolStripBtn_Preset.Enabled = !statusShowSetup;

            // アライン
            bool judEnableAlign = dView != null ? dView.JudgementEnableAlign() : false;
            // Same-size buttons also need the primary selection to be a diagram node or a text
            // node.
            bool judShapeSelected = false;

            if (dView != null && dView.Selection != null)
            {
                // A selection whose primary item is a link or anything else leaves
                // judShapeSelected false.
                if (dView.Selection.Primary is IDiagramNode
                    || dView.Selection.Primary is DiagramTextNode)
                {
                    judShapeSelected = true;
                }
            }

            this.toolStripBtn_AlignLeft.Enabled = judEnableAlign;
            this.toolStripBtn_AlignHCenter.Enabled = judEnableAlign;
            this.toolStripBtn_AlignRight.Enabled = judEnableAlign;
            this.toolStripBtn_AlignTops.Enabled = judEnableAlign;
            this.toolStripBtn_AlignVCenter.Enabled = judEnableAlign;
            this.toolStripBtn_AlignBottom.Enabled = judEnableAlign;
            this.toolStripBtn_DistributeHorizontally.Enabled = judEnableAlign;
            this.toolStripBtn_DistributeVertically.Enabled = judEnableAlign;
            // Both conditions must hold: if alignment is disabled the result is false, otherwise
            // it is judShapeSelected.
            this.toolStripBtn_SameHeights.Enabled = judEnableAlign == false ? false : judShapeSelected;
            this.toolStripBtn_SameWidths.Enabled = judEnableAlign == false ? false : judShapeSelected;

            // 編集ウィンドウ上のすべての機器選択
            this.toolStripBtn_SelectAll.Enabled = dView != null ? dView.JudgementEnableSelectAll() : false;
            // 編集ウィンドウ上のすべての機器の選択解除
            this.toolStripBtn_UnSelectAll.Enabled = dView != null ? dView.JudgementEnableUnSelectAll() : false;

            // パレット
            if (statusOnline) {
                // Online forces the Components and Properties panels hidden; because the build
                // methods return early on an unchanged state, repeated calls do no layout work.
                this.buildLeftSideWindow(MainWindowInfo.WINDOW_STATE.Hide, MainWindow.TAB_COMPONENTS, this.m_componentPanel);
                this.buildRightSideWindow(MainWindowInfo.WINDOW_STATE.Hide, MainWindow.TAB_PROPERTIES, this.m_propertiesPanel);
            } else {
                // Offline, both panels are put back to the states stored in gdb.MainWindowInfo.
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                this.buildLeftSideWindow(gdb.MainWindowInfo.ComponentsWindowState, MainWindow.TAB_COMPONENTS, this.m_componentPanel);
                this.buildRightSideWindow(gdb.MainWindowInfo.PropertiesWindowState, MainWindow.TAB_PROPERTIES, this.m_propertiesPanel);
            }
        }

        /// <summary>
        /// Modeを変更する
        /// </summary>
        /// <param name="app">Applicationデータ入れ物</param>
        private void SetNotifyModeChanged(Application app)
        {
            // Mode is tested as a bit flag, so the status text appears whenever the Stamp bit is
            // set, even alongside other mode bits; for example Stamp combined with another flag
            // still shows STATUSBAR_STAMP.
            if ((app.Mode & Application.MODE.Stamp) == Application.MODE.Stamp)
            {
                this.m_statusLabel.Text = Resources.STATUSBAR_STAMP;
            }
            else
            {
                // Any mode without the Stamp bit clears the status text.
                this.m_statusLabel.Text = "";
            }
            // Toolbar and panel state are recomputed after every mode change, whether or not Stamp
            // is set.
            this.UpdateEnabled();
        }
    }
}
