/*
 * Shows diagram properties in a grid whose every tab is a CustomTab, and redraws it when the state
 * that decides editability changes. The constructor hooks the global Application's SetNotify, and
 * Application_SetNotify refreshes when Mode changes. setLocalDB hands the database to the first
 * CustomTab and hooks the device collection. Its add and delete handlers attach and detach a
 * per-device handler that refreshes when a device's State changes. Each Refresh makes the tab
 * rebuild its descriptors and read-only flags, and Dispose undoes the Application and collection
 * subscriptions.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Designer.Core;
using Memory = Designer.Memory;
using Designer.Utilities;

namespace Designer.Widget
{
    internal class propertyGrid : System.Windows.Forms.PropertyGrid
    {
        /// <summary>
        /// Makes Dispose run its body once.
        /// </summary>
        private bool m_disposed = false;

        //-----------------------------------------------------------------------//
        #region Constructor and Destructor
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 建構函式
        /// </summary>
        public propertyGrid() 
        {
            // 事件處理
            Memory.GlobalDatabaseInstance.instance().Application.SetNotify += new SetEventHandler(Application_SetNotify);
        }
        /// <summary>
        /// 解構函式
        /// </summary>
        /// <param name="disposing"></param>
        protected override void  Dispose(bool disposing)
        {
            if (m_disposed) { return; }

            // 事件處理
            Memory.GlobalDatabaseInstance.instance().Application.SetNotify -= new SetEventHandler(Application_SetNotify);
            CustomTab tab;
            foreach (Object obj in this.PropertyTabs)
            {
                if (obj is CustomTab)
                {
                    tab = obj as CustomTab;
                    // 事件處理
                    tab.LocalDB.Devices.AddNotify -= new AddEventHandler(Devices_AddNotify);
                    tab.LocalDB.Devices.DelNotify -= new DelEventHandler(Devices_DelNotify);
                    break;
                }
            }
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
            
            base.Dispose(disposing);
            m_disposed = true;
        }
        #endregion
        //-----------------------------------------------------------------------//

        //-----------------------------------------------------------------------//
        #region EventHandling
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 事件處理：Application更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_SetNotify(object sender, InfoEventArgs e)
        {
            Memory.Application app = sender as Memory.Application;
            if (null == app) { return; }
            // Only a change of Mode triggers a redraw; CustomTab reads the application state when
            // it sets read-only flags.
            if (Utility.GetPropName<Memory.Application.MODE>(() => app.Mode) == e.Key)
            {
                base.Refresh();
            }
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 建立屬性分頁
        /// </summary>
        /// <param name="tabType"></param>
        /// <returns></returns>
        protected override PropertyTab CreatePropertyTab(Type tabType)
        {
            // tabType is ignored, so every tab the grid asks for becomes a CustomTab.
            CustomTab tab = new CustomTab();
            return tab;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 屬性分頁--無圖示--初始化
        /// </summary>
        /// <param name="db"></param>
        public void setLocalDB(Memory.LocalDatabase db)
        {
            // Only the first CustomTab gets the database. The device handlers are added even if no
            // tab is found, and db must not be null.
            CustomTab tab = null;
            foreach (Object obj in this.PropertyTabs)
            {
                if (obj is CustomTab)
                {
                    tab = obj as CustomTab;
                    tab.LocalDB = db; 
                    break;
                }
            }
            // Only devices added after this call get the State handler. Each call adds another
            // pair of subscriptions.
            db.Devices.AddNotify += new AddEventHandler(Devices_AddNotify);
            db.Devices.DelNotify += new DelEventHandler(Devices_DelNotify);
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 事件處理：插入設備
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            Memory.Device dev = e.Info as Memory.Device;
            // Relies on e.Info being a Memory.Device; otherwise dev is null and this line throws.
            dev.SetNotify += new SetEventHandler(Device_SetNotify);
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 事件處理：刪除設備
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            Memory.Device dev = e.Info as Memory.Device;
            dev.SetNotify -= new SetEventHandler(Device_SetNotify);
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 事件處理：設備更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Device_SetNotify(object sender, InfoEventArgs e)
        {
            Memory.Device dev = sender as Memory.Device;
            // Only a change of State triggers a refresh, which rebuilds the tab's descriptors.
            if (Utility.GetPropName<string>(() => dev.State) == e.Key)
            {
                Refresh();
            }
        }
        #endregion
        //-----------------------------------------------------------------------//

        //-----------------------------------------------------------------------//
        #region PublicFunctions
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 設置Customtab的當前的設備 
        /// </summary>
        /// <param name="devUID"></param>
        public void CurrentDeviceChanged(Guid devUID)
        {
            // Only the first CustomTab found receives the id.
            CustomTab tab = null;
            foreach (Object obj in this.PropertyTabs)
            {
                if (obj is CustomTab)
                {
                    tab = obj as CustomTab;
                    tab.CurrentDevice = devUID;
                    break;
                }
            }
        }
        #endregion
        //-----------------------------------------------------------------------//
    }
}//Designer.Widget
