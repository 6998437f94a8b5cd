/*
 * Keeps one diagram panel per supported device as a tab, and keeps those tabs in step with the
 * device list and the application mode. Panels are created only from the local database's add
 * notifications, which Setup hooks, so Setup must run before devices are added. Each add, or each
 * Cascade change, makes SortTab rebuild every tab in ascending Cascade order. Tabs are identified
 * by the device's display label, so the selected tab is mapped back to its panel by comparing
 * labels. Selecting a tab pushes the device to the property grid, the main window scale, the
 * parameters panel and an external select-device notification.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Northwoods.Go;

namespace Designer.UI
{
    public class DeviceTabControl : DesignerTabControl
    {
        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it skips the tab
        /// rebuild that SortTab performs.
        /// </summary>
        public List<DiagramPanel> TabPanels { get { return m_pages; } }
        /// <summary>
        /// Counts panels, not database devices: a device whose name is not in the supported list
        /// gets no panel.
        /// </summary>
        public int DeviceNum { get { return m_pages.Count; } }

        private Memory.LocalDatabase    m_localDB = null;
        /// <summary>
        /// Panels in tab order. After SortTab the index of a panel here equals its tab index, which
        /// notifyDeviceSeted and OnSelectedIndexChanged rely on.
        /// </summary>
        private List<DiagramPanel>      m_pages = null;
        /// <summary>
        /// Display label per device ID. It is added on append, updated on relabel and removed on
        /// delete.
        /// </summary>
        private Dictionary<Guid, string>    m_labels = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceTabControl()
        {
            this.InitializeComponent();
            this.InitializeWidget();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceTabControl(System.ComponentModel.IContainer container)
            : base(container)
        {
            // Registering with the container lets the container dispose this control along with
            // its other components.
            container.Add( this );
            this.InitializeComponent();
            this.InitializeWidget();
        }

        /// <summary>
        /// ウィジットの初期化
        /// </summary>
        private bool InitializeWidget()
        {
            this.m_pages = new List<DiagramPanel>();
            this.m_labels = new Dictionary<Guid, string>();
            return true;
        }

        /// <summary>
        /// 拠点データと紐付け
        /// </summary>
        public bool Setup(Memory.LocalDatabase localDB)
        {
            // The database is kept for the Controllers lookups in OnSelectedIndexChanged and
            // SortTab. Dispose unhooks these handlers again.
            this.m_localDB = localDB;
            this.m_localDB.Devices.AddNotify += this.notifyDeviceAppended;
            this.m_localDB.Devices.DelNotify += this.notifyDeviceDelelted;
            // This handler is on the global application object, so it fires on every mode change
            // even when this control has no tabs.
            Memory.GlobalDatabaseInstance.instance().Application.SetNotify += this.Application_SetNotify;

            return true;
        }

        /// <summary>
        /// カレントタブの選択
        /// </summary>
        public bool SetCurrentTab(Guid devUID)
        {
            bool result = true;
            // Matches on ID but selects by display label. If no panel has the ID the selection
            // stays as it was, and the result is true either way.
            foreach( DiagramPanel panel in this.m_pages )
            {
                if( panel.Device.ID == devUID )
                {
                    this.SelectTab(panel.Device.GetDisplayLabel());
                    break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// 選択デバイスのID取得
        /// </summary>
        public Guid GetSelectDevGuid()
        {
            // Stays Guid.Empty when no panel's label equals the selected tab's label, for example
            // when there are no tabs.
            Guid devUID = Guid.Empty;
            foreach( DiagramPanel panel in this.m_pages )
            {
                // If two devices share a display label, the first one in m_pages wins.
                if (panel.Device.GetDisplayLabel() == this.GetSelectTab())
                {
                    devUID = panel.Device.ID;
                    break;
                }
            }
            return devUID;
        }

        /// <summary>
        /// カレントパネルの取得
        /// </summary>
        private DiagramPanel GetCurrentTabPanel()
        {
            DiagramPanel panel = null;
            foreach (DiagramPanel diagpanel in this.m_pages)
            {
                if (diagpanel.Device.GetDisplayLabel() == this.GetSelectTab())
                {
                    panel = diagpanel;
                    break;
                }
            }
            return panel;
        }

        /// <summary>
        /// カレントタブインデックスの取得
        /// </summary>
        private int GetCurrentTabIndex()
        {
            // If no label matches, the loop runs out and the panel count is returned, e.g. 3 for
            // three panels. Callers must treat that value as out of range.
            int currentTabIndex = 0;
            foreach (DiagramPanel panel in this.m_pages)
            {
                if (panel.Device.GetDisplayLabel() == this.GetSelectTab())
                {
                    break;
                }
                currentTabIndex++;
            }

            return currentTabIndex;
        }

        /// <summary>
        /// カレントビューの取得
        /// </summary>
        public GoView GetCurrentView()
        {
            DiagramPanel panel = this.GetCurrentTabPanel();
            // Null when no panel label matches the selected tab, for example before the first
            // device is added.
            if (panel == null)
            {
                return null;
            }
            else
            {
                return panel.View;
            }
        }

        /// <summary>
        /// 指定したコンポーネントを表示せる
        /// </summary>
        public bool FindCpt( Guid devUID, Guid cptUID )
        {
            bool result = true;

            // Switches tabs only when needed. If no panel has devUID, the search below runs on
            // whichever tab is already selected.
            if( this.GetSelectDevGuid() != devUID )
            {
                this.SetCurrentTab( devUID );
            }
            DiagramDoc doc = this.GetCurrentView().Document as DiagramDoc;
            // The first object whose UID matches ends the loop. True is returned whether or not a
            // match was found.
            foreach( GoObject obj in doc.GetComponentObjects(true) )
            {
                if( obj is DiagramNode )
                {
                    DiagramNode node = obj as DiagramNode;
                    if( node.UID != cptUID )
                    {
                        continue;
                    }
                    if( node.Parent is DiagramUserBlockNode )
                    {
                        DiagramUserBlockNode userBlock = node.Parent as DiagramUserBlockNode;
                        // A component inside a block that is protected and locked in Protect mode
                        // is neither scrolled to nor selected.
                        if( userBlock.Protect && userBlock.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect )
                        {
                            break;
                        }
                        else if( ! userBlock.IsExpanded )
                        {
                            // Expands a collapsed block through its info so that the component
                            // inside is shown before the view scrolls to it.
                            userBlock.Info.SetExpand( true );
                        }
                    }
                    var view = this.GetCurrentView();
                    view.ScrollRectangleToVisible( node.Bounds );
                    if( ( view.Selection is DiagramSelection ) )
                    {
                        DiagramSelection diagramSelection = ( view.Selection as DiagramSelection );
                        // The selection is cleared without raising an event and raised once after
                        // the add, so listeners see a single selection-finished event containing
                        // only this node.
                        diagramSelection.ClearNoRaiseSelectionFinished();
                        diagramSelection.Add( node );
                        view.RaiseSelectionFinished();
                    }
                    view.Focus();
                    break;
                }
                else if( obj is DiagramUserBlockNode )
                {
                    // User blocks themselves are found and selected the same way, but without the
                    // protection check.
                    DiagramUserBlockNode node = obj as DiagramUserBlockNode;
                    if( node.UID != cptUID )
                    {
                        continue;
                    }
                    var view = this.GetCurrentView();
                    view.ScrollRectangleToVisible( node.Bounds );
                    if( ( view.Selection is DiagramSelection ) )
                    {
                        DiagramSelection diagramSelection = ( view.Selection as DiagramSelection );
                        diagramSelection.ClearNoRaiseSelectionFinished();
                        diagramSelection.Add( node );
                        view.RaiseSelectionFinished();
                    }
                    view.Focus();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 拠点追加時の通知を受けるメソッド
        /// </summary>
        private void notifyDeviceAppended( object sender, Core.InfoEventArgs e )
        {
            Memory.Device device = e.Info as Memory.Device;
            if( device != null )
            {
                Memory.GlobalDatabase globalDB = Memory.GlobalDatabaseInstance.instance();
                // Devices whose name is not in SupportedDevices get no panel, no label entry and
                // no change handler.
                if( globalDB.Application.SupportedDevices.Contains(device.Name) )
                {
                    // Dictionary.Add throws ArgumentException if the same device ID is appended
                    // twice.
                    this.m_labels.Add( device.ID, device.GetDisplayLabel() );
                    device.SetNotify += this.notifyDeviceSeted;
                    DiagramPanel panel = new DiagramPanel(device);
                    panel.Dock = DockStyle.Fill;
                    this.m_pages.Add( panel );
                    // The new panel becomes a tab only through this rebuild, which also makes the
                    // first tab current.
                    this.SortTab();
                }
            }
        }

        /// <summary>
        /// 拠点削除時の通知を受けるメソッド
        /// </summary>
        private void notifyDeviceDelelted( object sender, Core.InfoEventArgs e )
        {
            Memory.Device device = e.Info as Memory.Device;
            if( device != null )
            {
                foreach( DiagramPanel panel in this.m_pages )
                {
                    // Removing from m_pages inside the foreach works only because the break
                    // follows at once; continuing the enumeration after the change would throw
                    // InvalidOperationException.
                    if( panel.Device.ID == device.ID )
                    {
                        this.m_labels.Remove( device.ID );
                        panel.Hide();
                        this.m_pages.Remove( panel );
                        panel.Dispose();
                        // The tab is found by the device's current display label, so that label
                        // must still equal the label the tab was given.
                        this.DelTab( device.GetDisplayLabel() );
                        device.SetNotify -= this.notifyDeviceSeted;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 拠点変更時の通知を受けるメソッド
        /// </summary>
        private void notifyDeviceSeted( object sender, Core.InfoEventArgs e )
        {
            Memory.Device device = e.Info as Memory.Device;
            if( device != null )
            {
                // Changes to No or Label both alter the display label, so the tab at the panel's
                // position is renamed in place without reordering.
                if( e.Key == Utility.GetPropName<int>( () => device.No ) ||
                    e.Key == Utility.GetPropName<string>( () => device.Label ) )
                {
                    int no = 0;
                    foreach( DiagramPanel panel in this.m_pages )
                    {
                        if( panel.Device.ID == device.ID )
                        {
                            string label = device.GetDisplayLabel();
                            // Here no is the panel's position in m_pages. It equals the tab
                            // position because SortTab adds tabs in that order.
                            this.SetTab( no, label );
                            this.m_labels[device.ID] = label;
                            break;
                        }
                        no++;
                    }
                }
                else if(
                    e.Key == Utility.GetPropName<int>( () => device.Cascade ) )
                {
                    // Cascade is the sort key, so a change to it needs a full rebuild of the tabs.
                    this.SortTab();
                }
            }
        }

        /// <summary>
        /// 「+」クリックのリスナ
        /// </summary>
        protected override void tabBtn_Click( object sender, EventArgs e )
        {
            // When this check is true, the base class's add-tab action is blocked and a warning is
            // shown instead.
            if( Utility.isShowRemoteControlSetupListDialog( Memory.GlobalDatabaseInstance.instance().Application ) ) // MTX editor
            {
                // メッセージを表示して、処理を抜ける
                MessageBox.Show( global::Designer.Properties.Resources.MTXEDITOR_DLG_SHOW,
                                 "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                 MessageBoxDefaultButton.Button2 );
                return;
            }
            base.tabBtn_Click( sender, e );
        }
        
        /// <summary>
        /// 選択セットの変更のリスナ
        /// </summary>
        protected override void OnSelectedIndexChanged()
        {
            // GetCurrentTabIndex returns the panel count when no label matches, so this guard
            // skips every update in that case.
            if (0 <= this.GetCurrentTabIndex() && this.GetCurrentTabIndex() < this.m_pages.Count)
            {
                // The property grid moves to this device before the view's selection is shown in
                // it, since the device it was on may be the one just deleted.
                foreach( Object obj in this.m_localDB.Controllers )
                {
                    if( obj is Widget.PropertyGrid.propertyGrid )
                    {
                        ( obj as Widget.PropertyGrid.propertyGrid ).CurrentDeviceChanged( this.GetSelectDevGuid() );
                        break;
                    }
                }
                // Each GetCurrentTabIndex call rescans m_pages by label. The result is the same
                // across these calls as long as the selected tab does not change.
                this.m_pages[this.GetCurrentTabIndex()].setCurrentView();
                foreach( Object obj in this.m_localDB.Controllers )
                {
                    if( obj is MainWindow )
                    {
                        ( obj as MainWindow ).UpdateScale( this.GetCurrentView().DocScale );
                        break;
                    }
                }

                foreach( Object obj in this.m_localDB.Controllers )
                {
                    if( obj is ParametersPanel )
                    {
                        ( obj as ParametersPanel ).CurrentDeviceChanged( this.m_pages[this.GetCurrentTabIndex()].Device );
                        break;
                    }
                }

                // Sends the system number and the selected device ID to the connector under the
                // name ntf_SelectDevice. The "B" format writes the GUID as hyphenated hex digits
                // inside braces.
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add( "_venueNo", this.m_localDB.SystemNo );
                dictionary.Add( "devUID", this.m_pages[this.GetCurrentTabIndex()].Device.ID.ToString( "B" ) );
                Core.ConnecterInterface.ntf( "ntf_SelectDevice", dictionary );
            }
        }

        /// <summary>
        /// モード更新時のリスナメソッド
        /// </summary>
        private void Application_SetNotify( object sender, Core.InfoEventArgs e )
        {
            // Only notifications whose sender is an Application and whose key is the Mode property
            // are handled.
            Memory.Application application = sender as Memory.Application;
            if (application == null)
            {
                return;
            }

            if ( e.Key == Utility.GetPropName<Memory.Application.MODE>( () => application.Mode ) )
            {
                // In Stamp mode each view gets a click-create tool holding its own copy of the
                // stamp, and tab enabling is left unchanged.
                if ( application.Mode == Memory.Application.MODE.Stamp )
                {
                    if( application.StampData is DiagramNode )
                    {
                        foreach( DiagramPanel panel in this.m_pages )
                        {
                            DiagramNode   node = application.StampData as DiagramNode;
                            List<object> prmList = application.StampPrmList;
                            DiagramNode stNode = node.Copy() as DiagramNode;
                            // Each node copy is tied to its panel's device, so a stamp placed on a
                            // tab belongs to that tab's device.
                            stNode.DevUID = panel.Device.ID;
                            panel.View.setClickCreateTool( stNode, prmList ); 
                        }
                    }
                    else if( application.StampData is DiagramTextNode )
                    {
                        DiagramTextNode   node = application.StampData as DiagramTextNode;
                        List<object> prmList = application.StampPrmList;
                        foreach( DiagramPanel panel in this.m_pages )
                        {
                            // Text nodes are also copied per panel but are given no device ID.
                            panel.View.setClickCreateTool( node.Copy(), prmList );
                        }
                    }
                }
                else
                {
                    foreach( DiagramPanel panel in this.m_pages )
                    {
                        // Any mode change to a mode other than Stamp restores each view's default
                        // tool.
                        panel.View.Tool = panel.View.DefaultTool;
                    }
                    // Mode is treated as flags: tabs are disabled whenever all RMT_SETUP bits are
                    // set, even when other bits are set as well.
                    if( ( application.Mode & Memory.Application.MODE.RMT_SETUP ) == Memory.Application.MODE.RMT_SETUP )
                    {
                        this.SetTabEnable( false );
                    }
                    else
                    {
                        this.SetTabEnable( true );
                    }
                }
            }
        }

        /// <summary>
        /// タブの並び替え
        /// </summary>
        private bool SortTab()
        {
            bool result = true;
            // Sorts by Cascade in ascending order. List.Sort is unstable, so devices with equal
            // Cascade may change order between rebuilds.
            this.m_pages.Sort(new CompareTab2());

            Common.ControllUpdater.BeginUpdate( this );
            // Deletes the selected tab until no tab is selected, which removes every tab
            // regardless of order.
            while( true )
            {
                string s = this.GetSelectTab();
                if( s == string.Empty )
                {
                    break;
                }
                this.DelTab( s );
            }
            for( int i = 0; i < this.m_pages.Count; ++i )
            {
                string label = this.m_pages[i].Device.GetDisplayLabel();
                this.AddTab( label, this.m_pages[i] );
            }
            if( this.m_pages.Count > 0 )
            {
                // After a rebuild the first device, the one with the lowest Cascade, is always
                // made current, and the parameters panel and property grid follow it.
                this.SetCurrentTab( this.m_pages[0].Device.ID );
                this.m_pages[0].setCurrentView();

                foreach( Object obj in this.m_localDB.Controllers )
                {
                    if( obj is ParametersPanel )
                    {
                        ( obj as ParametersPanel ).CurrentDeviceChanged( this.m_pages[this.GetCurrentTabIndex()].Device );
                        break;
                    }
                }
                foreach( Object obj in this.m_localDB.Controllers )
                {
                    if( obj is Widget.PropertyGrid.propertyGrid )
                    {
                        ( obj as Widget.PropertyGrid.propertyGrid ).CurrentDeviceChanged( this.GetSelectDevGuid() );
                        break;
                    }
                }
            }
            Common.ControllUpdater.EndUpdate( this );

            return result;
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_localDB != null)
                {
                    // These handlers are unhooked only if Setup ran. The global application
                    // handler is removed either way.
                    this.m_localDB.Devices.AddNotify -= this.notifyDeviceAppended;
                    this.m_localDB.Devices.DelNotify -= this.notifyDeviceDelelted;
                }
                Memory.GlobalDatabaseInstance.instance().Application.SetNotify -= this.Application_SetNotify;
            }

            if (disposing)
            {
                foreach( DiagramPanel panel in this.m_pages )
                {
                    // Panels are owned by this control and are disposed with it.
                    panel.Dispose();
                }
            }

            if( disposing && ( this.components != null ) )
            {
                this.components.Dispose();
                this.components = null;
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// コンポーネントの初期化
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// @cond
        private class CompareTab2 : IComparer<DiagramPanel>
        {
            public int Compare( DiagramPanel x, DiagramPanel y )
            {
                // Ascending by Cascade, e.g. Cascade 2 against 5 gives -3, so the first panel
                // sorts before the second.
                return x.Device.Cascade - y.Device.Cascade;
            }
        }
        /// @endcond
    }
}
