/*
 * Routes editor commands to four diagram view managers: project, tuning, fixed-config device and
 * free-config device. Commands that carry "sheet_uniq_id" go to the first manager whose ExistSheet
 * claims that sheet. Lifecycle calls (Init, Load, Save, Notify, Reply) fan out to all four, in the
 * fixed order given by GetDesignerViewManagerList. Notifications and replies are not delivered
 * when they arrive: RegistNotify and RegistReply queue them under a mutex. A 10 ms UI timer drains
 * that queue and hands each entry to Notify or Reply. Almost every public method turns exceptions
 * into a false return, so callers only ever see success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



namespace Designer.Diagram
{
    /// <summary>
    /// Owns the four managers and hands each one this instance at construction. Every manager
    /// therefore exists for the whole lifetime of the ViewManager, and none of the routing code
    /// below checks them for null.
    /// </summary>
    class ViewManager
    {
        /// <summary>
        /// The project manager is checked first when a sheet is looked up. It also serves the calls
        /// that bypass sheet routing: GetDeviceDCPConfig and RequestAddRestoreDevices.
        /// </summary>
        private ProjectViewManager m_projectViewManager;
        public ProjectViewManager ProjectViewManager { get { return m_projectViewManager; } }
        /// <summary>
        /// Second in lookup and broadcast order. It is exposed read-only like the project manager,
        /// but this class never calls it directly outside the generic loops.
        /// </summary>
        private TuningViewManager m_tuningViewManager;
        public TuningViewManager TuningViewManager { get { return m_tuningViewManager; } }
        /// <summary>
        /// Receives a device from AddDeviceSheet only when the device entry carries
        /// "config_sheet_path". It is third in lookup order and is the fallback in
        /// RequestComponentCopy and RequestComponentPasteParameters.
        /// </summary>
        private DeviceFixedConfigViewManager m_devFixedConfigViewManager;
        /// <summary>
        /// Receives devices that have a series but no config sheet path. It also serves every
        /// component, dynamic-port and lock-block call directly, without any sheet lookup.
        /// </summary>
        private DeviceFreeConfigViewManager m_devFreeConfigViewManager;

        /// <summary>
        /// Created once and never shown by this class. GetDebugProperty hands out its window
        /// handle, and SetSelectObjectForDebugProperty changes what it displays.
        /// </summary>
        private PropertyGrid m_debugProperty;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread that owns the message loop. Queued
        /// commands are therefore delivered on the UI thread, whichever thread queued them.
        /// </summary>
        private Timer m_timer;
        /// <summary>
        /// Guards m_reservedCommands. Every WaitOne is paired with a ReleaseMutex on the same
        /// thread in the same method, because a Mutex must be released by the thread that acquired
        /// it.
        /// </summary>
        private System.Threading.Mutex m_mutex = new System.Threading.Mutex();
        /// <summary>
        /// A pending-delivery queue, filled by RegistNotify and RegistReply and emptied in one
        /// batch by OnTimedEvent. Entries are delivered in the order they were added.
        /// </summary>
        private List<Designer.CommandInfo> m_reservedCommands = new List<Designer.CommandInfo>();

        public ViewManager()
        {
            // Each manager gets a back reference to this instance, so the managers exist before
            // the timer below can start delivering queued commands to them.
            m_projectViewManager = new ProjectViewManager(this);
            m_tuningViewManager = new TuningViewManager(this);
            m_devFixedConfigViewManager = new DeviceFixedConfigViewManager(this);
            m_devFreeConfigViewManager = new DeviceFreeConfigViewManager(this);

            // A bare PropertyGrid control with no parent form. Its native handle is created only
            // when GetDebugProperty reads Handle.
            m_debugProperty = new PropertyGrid();
            m_timer = new Timer();
            // Every 10 ms the tick drains the queue, so a queued notify or reply waits at most
            // about one interval plus any UI work ahead of it.
            m_timer.Interval = 10;
            m_timer.Tick += new EventHandler(OnTimedEvent);
            // Polling starts right away, before Init or Load has run. Commands queued early are
            // delivered to managers that have not loaded anything yet.
            m_timer.Start();
        }

        /// <summary>
        /// Initializes all four managers in list order with the working folder path. It stops at
        /// the first manager whose Init fails, so the later managers stay uninitialized.
        /// </summary>
        public bool Init()
        {
            bool retVal = true;
            try
            {
                // An empty string means the working-folder query failed. This is the only failure
                // signal GetProcessDirectoryPath gives.
                string directoryPath = GetProcessDirectoryPath();
                if (directoryPath == string.Empty) { retVal = false; }
                // With an empty path no manager is initialized, but execution still reaches the
                // global update below.
                if (retVal) { foreach (var manager in GetDesignerViewManagerList()) { if (!manager.Init(directoryPath)) { retVal = false; break; } } }
                // Runs whether manager initialization succeeded or not. It is skipped only if an
                // exception was thrown earlier in the try block.
                GlobalTemporaryInstance.instance().Update();
            }
            catch (Exception e) { retVal = false; }
            return retVal;
        }
        /// <summary>
        /// Loads all managers in one of two ways, chosen by the project's "project_new_format"
        /// flag. New-format projects are given the sheet data list returned by the connector.
        /// Old-format projects are given the working folder path and load from disk.
        /// </summary>
        public bool Load()
        {
            bool retVal = true;
            try
            {
                // The same list is passed by ref to every connector query below. The project
                // property record is read from its first entry after both of the first two
                // queries.
                List<Dictionary<string, object>> resVals = new List<Dictionary<string, object>>();
                // A failure here or in the next query returns false at once. That early return
                // also skips the GlobalTemporaryInstance update at the end.
                if (!Connector.ConnectorInterface.get("sc_cmd:system", new Dictionary<string, object> { }, ref resVals)) { return false; }
                if (!Connector.ConnectorInterface.get("sc_cmd:project_file", new Dictionary<string, object> { }, ref resVals)) { return false; }
                // An empty result cannot hold the project property record, so loading is
                // abandoned.
                if (resVals.Count() <= 0) { return false; }
                var projectProperty = resVals.First();
                if (!projectProperty.ContainsKey("project_new_format")) { return false; }
                bool projectNewFormat = true;
                // The flag is read through ToString and bool.TryParse. "True" or "false" in any
                // letter case parse, but a value such as "1" or "yes" fails and makes Load return
                // false.
                if (!bool.TryParse(projectProperty["project_new_format"].ToString(), out projectNewFormat)) { return false; }
                if (projectNewFormat)
                {
                    // In the new format, resVals is reused for the sheet data list, and that list
                    // is passed unchanged to every manager's Load.
                    retVal = Connector.ConnectorInterface.get("sc_cmd:sheet_data_list", new Dictionary<string, object> { }, ref resVals);
                    // Managers load in list order, and loading stops at the first failure.
                    if (retVal){ foreach (var manager in GetDesignerViewManagerList()) { if (!manager.Load(resVals)) { retVal = false; break; } } }
                }
                else
                {
                    // In the old format, each manager loads from the project directory. As in
                    // Init, an empty path skips every manager but still reaches the global update.
                    string directoryPath = GetProcessDirectoryPath();
                    if (directoryPath == string.Empty) { retVal = false; }
                    if (retVal) { foreach (var manager in GetDesignerViewManagerList()) { if (!manager.Load(directoryPath)) { retVal = false; break; } } }
                }
                // Runs only when no early return was taken, whatever the outcome of the manager
                // loads.
                GlobalTemporaryInstance.instance().Update();
            }
            catch (Exception e) { retVal = false; }
            return retVal;
        }
        /// <summary>
        /// Saves the managers in list order and stops at the first failure, so later managers are
        /// left unsaved. isClearModify is forwarded unchanged to every manager.
        /// </summary>
        public bool  Save(bool isClearModify = true)
        {
            bool retVal = true;

            try
            {
                foreach (var manager in GetDesignerViewManagerList())
                {
                    if (!manager.Save(isClearModify))
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// Returns true as soon as any manager reports modifications. If a manager throws, the
        /// answer is false, meaning "not modified", and not an error.
        /// </summary>
        public bool IsModified()
        {
            bool ret_val = false;

            try
            {
                foreach (var mgr in GetDesignerViewManagerList())
                {
                    if (mgr.IsModified())
                    {
                        ret_val = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                ret_val = false;
            }

            return ret_val;
        }

        /// <summary>
        /// The shape shared by the sheet commands below. Key and vals must both be non-null even
        /// when vals is unused, and key must hold "sheet_uniq_id". Its ToString value picks the
        /// owning manager through GetDesignerViewManager. A sheet id that no manager claims gives
        /// false, and so does any exception.
        /// </summary>
        public bool SetPrint(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Rejecting a null vals keeps the guard identical across all sheet commands, even
                // though Print itself takes only the sheet id.
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                // The id is compared as text, so an id stored as a number and one stored as a
                // string match if their ToString forms are equal.
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Print(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Undo history lives in the owning manager. Only the sheet id is passed, so undo applies
        /// to whichever manager claims the sheet.
        /// </summary>
        public bool SetUndo(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Undo(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Redo follows the same routing as undo, so it reaches the same manager that recorded the
        /// undo.
        /// </summary>
        public bool SetRedo(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Redo(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Cut acts on the current selection within the routed manager, identified only by the
        /// sheet id.
        /// </summary>
        public bool SetCut(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Cut(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Copy is routed by sheet id alone. Clipboard refresh notifications reach the global
        /// CopyData through Notify, not through this method.
        /// </summary>
        public bool SetCopy(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Copy(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Like the other edit commands, paste is routed to the sheet's manager with only the sheet
        /// id.
        /// </summary>
        public bool SetPaste(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Paste(sheetUid);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// The parameter-only paste variant. Unlike RequestComponentPasteParameters, it goes
        /// through sheet routing.
        /// </summary>
        public bool SetPasteParameters(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.PasteParameters(sheetUid);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Pastes into a user-defined group and is routed by sheet id like the ordinary paste.
        /// </summary>
        public bool SetPasteToUserDefinedGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.PasteToUserDefinedGroup(sheetUid);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Delete acts on the selection in the routed manager. Device sheets are removed through
        /// DeleteDeviceSheet instead.
        /// </summary>
        public bool SetDelete(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Delete(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Duplicate is routed by sheet id, and only that manager sees the request.
        /// </summary>
        public bool SetDuplicate(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Duplicate(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Group creation is delegated to the manager that owns the sheet.
        /// </summary>
        public bool SetCreateUserDefinedGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.CreateUserDefinedGroup(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Reverses CreateUserDefinedGroup through the same routing.
        /// </summary>
        public bool SetUnpackUserDefinedGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.UnpackUserDefinedGroup(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Each zoom step is handled by the manager that owns the sheet.
        /// </summary>
        public bool SetZoomIn(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.ZoomIn(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// The counterpart to zoom in, with identical routing.
        /// </summary>
        public bool SetZoomOut(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.ZoomOut(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Resets zoom in the routed manager and passes no extra arguments.
        /// </summary>
        public bool SetZoomNormal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.ZoomNormal(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Fits the sheet to the view in the routed manager.
        /// </summary>
        public bool SetZoomToFit(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.ZoomToFit(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// The only zoom command that also passes the key dictionary to the manager, so any zoom
        /// value travels inside key next to "sheet_uniq_id".
        /// </summary>
        public bool SetZoom(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.Zoom(sheetUid, key);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Not routed by sheet: every manager runs PrintArea in list order, and the first false
        /// stops the loop. Key and vals are never checked or used, so null arguments are accepted
        /// here.
        /// </summary>
        public bool SetPrintArea(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
	            foreach (var mgr in GetDesignerViewManagerList())
	            {
		            if (!mgr.PrintArea()) { return false; }
	            }
	            return true;
            }
            catch (Exception e)
            {
	            return false;
            }
        }
        /// <summary>
        /// The alignment and sizing commands that follow all use the same sheet routing, passing
        /// only the sheet id.
        /// </summary>
        public bool SetAlignLeftSides(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignLeftSides(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Centers are aligned horizontally within the routed manager's selection.
        /// </summary>
        public bool SetAlignHorizontalCenters(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignHorizontalCenters(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Routed like the other alignment commands.
        /// </summary>
        public bool SetAlignRightSides(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignRightSides(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Aligns the tops of the selection in the routed manager.
        /// </summary>
        public bool SetAlignTops(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignTops(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Vertical-center alignment, routed by sheet id.
        /// </summary>
        public bool SetAlignVerticalCenters(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignVerticalCenters(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Aligns bottoms, again only in the manager owning the sheet.
        /// </summary>
        public bool SetAlignBottoms(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AlignBottoms(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Horizontal distribution, delegated by sheet id.
        /// </summary>
        public bool SetDistributeHorizontally(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.DistributeHorizontally(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Vertical distribution, delegated by sheet id.
        /// </summary>
        public bool SetDistributeVertically(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.DistributeVertically(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Height equalization, routed to the sheet's manager.
        /// </summary>
        public bool SetSameHeights(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SameHeights(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Width equalization, routed to the sheet's manager.
        /// </summary>
        public bool SetSameWidths(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SameWidths(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Wire bundling is handled by the manager that owns the sheet.
        /// </summary>
        public bool SetBundleWires(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.BundleWires(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Reverses BundleWires through the same routing.
        /// </summary>
        public bool SetUnbundleWires(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.UnbundleWires(sheetUid);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// The command name is passed through, so a single manager method handles several
        /// object-info commands, with key and vals as its arguments.
        /// </summary>
        public bool SetObjectInfo(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetObjectInfo(sheetUid, cmd, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Unlike the simple commands, the object commands pass the full key and vals to the
        /// manager along with the sheet id.
        /// </summary>
        public bool AddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.AddObject(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Removal arguments travel in key and vals, and the routed manager interprets them.
        /// </summary>
        public bool DelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.DelObject(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Selection details come from key and vals, and only the owning manager applies them.
        /// </summary>
        public bool SelectObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SelectObject(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Passes key and vals as well, even for select-all.
        /// </summary>
        public bool SelectAll(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SelectAll(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// The sheet-property commands from here to SetLoadStyle all pass sheetUid, key and vals to
        /// the routed manager.
        /// </summary>
        public bool SetSheetMode(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetMode(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Moves the sheet's layer down in the routed manager.
        /// </summary>
        public bool SetSheetLayerSwitchDown(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetLayerSwitchDown(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Moves the sheet's layer up in the routed manager.
        /// </summary>
        public bool SetSheetLayerSwitchUp(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetLayerSwitchUp(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Forwards to the manager's SetSheetImage. The public name differs from the manager
        /// method, but the routing is the same.
        /// </summary>
        public bool SetImage(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetImage(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Sheet colour data arrives in key and vals.
        /// </summary>
        public bool SetSheetColor(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetColor(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Sheet label data arrives in key and vals.
        /// </summary>
        public bool SetSheetLabel(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetLabel(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Sets layer data for the sheet through its owning manager.
        /// </summary>
        public bool SetSheetLayer(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSheetLayer(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Makes the sheet current in its manager. The other managers are not told by this call.
        /// </summary>
        public bool SetCurrentSheet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetCurrentSheet(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Z-order change applied in the routed manager.
        /// </summary>
        public bool SetBringToFront(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetBringToFront(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// The opposite z-order change, with the same routing.
        /// </summary>
        public bool SetSendToBack(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSendToBack(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }

        }


        /// <summary>
        /// Style saving is routed by the sheet that holds the objects.
        /// </summary>
        public bool SetSaveStyle(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetSaveStyle(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Style loading is routed like style saving.
        /// </summary>
        public bool SetLoadStyle(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.SetLoadStyle(sheetUid, key, vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// The getters from here on take vals by ref and let the manager fill it. They pass key
        /// rather than the extracted sheet id, so the manager reads "sheet_uniq_id" from key again.
        /// </summary>
        public bool GetSheetInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetSheetInfo(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Every manager gets the same ref list in turn, so the result combines their
        /// contributions. No "sheet_uniq_id" is required, and the first false stops the gathering.
        /// </summary>
        public bool GetSheetInfoList(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
	            foreach (var mgr in GetDesignerViewManagerList())
	            {
		            if (!mgr.GetSheetInfoList(key, ref vals)) { return false; }
	            }
	            return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Routed getter for one object's information.
        /// </summary>
        public bool GetObjectInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetObjectInfo(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Routed getter for the object list of the sheet named in key.
        /// </summary>
        public bool GetObjectInfoList(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetObjectInfoList(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Port information comes from the owning manager.
        /// </summary>
        public bool GetObjectPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetObjectPorts(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Link information comes from the owning manager.
        /// </summary>
        public bool GetObjectLinks(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetObjectLinks(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Signal-port information, with exceptions caught on the same line.
        /// </summary>
        public bool GetObjectSignalPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetObjectSignalPorts(key, ref vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Only managers deriving from DeviceViewManager can answer. If the owning manager is any
        /// other type, the result is false without touching vals.
        /// </summary>
        public bool GetTransmitterSelectLabels(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                // The is-check followed by an as-cast cannot yield null here, so the cast result
                // is used directly.
                if (mgr is DeviceViewManager) { return (mgr as DeviceViewManager).GetTransmitterSelectLabels(key, ref vals); }
                return false;
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Same type gate as GetTransmitterSelectLabels, for receiver labels.
        /// </summary>
        public bool GetReceiverSelectLabels(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                if (mgr is DeviceViewManager) { return (mgr as DeviceViewManager).GetReceiverSelectLabels(key, ref vals); }
                return false;
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// No sheet routing and no null checks here: the project manager receives the raw arguments
        /// and decides what they mean.
        /// </summary>
        public bool GetDeviceDCPConfig(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_projectViewManager.GetDeviceDCPConfig(key, ref vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Sent straight to the free-config manager whatever the sheet. Argument checks are left to
        /// that manager.
        /// </summary>
        public bool SetDMEDCPComponents(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.SetDMEDCPComponents(key, vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// The component calls from here to DelComponentControlDynamicPorts all go straight to the
        /// free-config manager, with only exception-to-false wrapping.
        /// </summary>
        public bool GetComponentInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.GetComponentInfo(key, ref vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Component links, free-config manager only.
        /// </summary>
        public bool GetComponentLinks(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.GetComponentLinks(key, ref vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Dynamic control ports are read from the free-config manager.
        /// </summary>
        public bool GetComponentControlDynamicPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.GetComponentControlDynamicPorts(key, ref vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Dynamic control ports are added through the free-config manager.
        /// </summary>
        public bool AddComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.AddComponentControlDynamicPorts(key, vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Dynamic control ports are removed through the free-config manager.
        /// </summary>
        public bool DelComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                return m_devFreeConfigViewManager.DelComponentControlDynamicPorts(key, vals);
            }
            catch (Exception e) { return false; }
        }
        /// <summary>
        /// Routed getter. The zoom value is written into vals by the owning manager.
        /// </summary>
        public bool GetZoom(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetZoom(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the owning manager's current selection in vals.
        /// </summary>
        public bool GetSelectObject(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetSelectObject(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Asks the owning manager which functions are enabled for the sheet.
        /// </summary>
        public bool GetFuncEnable(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetFuncEnable(key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Like GetFuncEnable, but the command name is passed on so the manager can answer for one
        /// specific command.
        /// </summary>
        public bool GetEnable(string cmd, Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                if (!key.ContainsKey("sheet_uniq_id")) { return false; }
                var sheetUid = key["sheet_uniq_id"].ToString();
                DesignerViewManager mgr = GetDesignerViewManager(sheetUid);
                if (mgr == null) { return false; }
                return mgr.GetEnable(cmd, key, ref vals);
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// There is no try/catch here or in the setter below, so an exception from the free-config
        /// manager reaches the caller instead of becoming false.
        /// </summary>
        public bool GetEnableLockComponentBlock(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            return m_devFreeConfigViewManager.GetEnableLockComponentBlock(key, ref vals);
        }
        public bool SetEnableLockComponentBlock(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return m_devFreeConfigViewManager.SetEnableLockComponentBlock(key, vals);
        }

        /// <summary>
        /// Returns the debug grid's handle by adding it to the caller's key dictionary and then
        /// appending that same dictionary to vals. A key that already holds "dbg_property_handle"
        /// makes Add throw, and the result is false.
        /// </summary>
        public bool GetDebugProperty(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
	        {
	            if (key == null || vals == null) { return false; }
                // Reading Control.Handle creates the native window if it does not exist yet, so
                // the handle is valid even though the grid is never shown.
                key.Add("dbg_property_handle", m_debugProperty.Handle);
                vals.Add(key);
                return true;
	        }
	        catch (Exception e)
	        {
	            return false;
	        }
        }

        /// <summary>
        /// Timer callback. It moves all queued commands out under the mutex, then delivers them
        /// after releasing it, so the lock is held only for the copy and clear.
        /// </summary>
        private void OnTimedEvent(Object source, EventArgs e)
        {
            List<Designer.CommandInfo> commandList = new List<Designer.CommandInfo>();
            // A RegistNotify or RegistReply call that arrives during delivery adds to the
            // now-empty queue and is delivered on a later tick.
            m_mutex.WaitOne();
            if (0 < m_reservedCommands.Count)
            {
                commandList.AddRange(m_reservedCommands);
                m_reservedCommands.Clear();
            }
            m_mutex.ReleaseMutex();

            // Entries are delivered in queue order. Entries whose Type is neither "notify" nor
            // "reply" are dropped silently, and the delivery results are ignored.
            foreach (var commandInfo in commandList)
            {
                if (commandInfo.Type == "notify")
                {
                    Notify(commandInfo.Cmd, commandInfo.Key, commandInfo.Vals);
                }
                else if (commandInfo.Type == "reply")
                {
                    Reply(commandInfo.RequestID, commandInfo.Cmd, commandInfo.Key, commandInfo.Vals, commandInfo.Result, commandInfo.Progress, commandInfo.Msg);
                }
            }
        }
        /// <summary>
        /// Queues a notification and returns at once. The key and vals references are stored as
        /// they are, so later changes by the caller are seen when the entry is delivered. Null
        /// arguments are accepted here and rejected only at delivery, by Notify.
        /// </summary>
        public bool RegistNotify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            m_mutex.WaitOne();
            var newInfo = new Designer.CommandInfo();
            newInfo.Type = "notify";
            newInfo.Cmd = cmd;
            newInfo.Key = key;
            newInfo.Vals = vals;
            m_reservedCommands.Add(newInfo);
            m_mutex.ReleaseMutex();
            return true;
        }
        /// <summary>
        /// Queues a reply with its request id, result code, progress and message. Like RegistNotify
        /// it always returns true, and validation happens at delivery.
        /// </summary>
        public bool RegistReply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            m_mutex.WaitOne();
            var newInfo = new Designer.CommandInfo();
            newInfo.Type = "reply";
            newInfo.RequestID = reqUID;
            newInfo.Cmd = cmd;
            newInfo.Key = key;
            newInfo.Vals = vals;
            newInfo.Result = reqResult;
            newInfo.Progress = progress;
            newInfo.Msg = msg;
            m_reservedCommands.Add(newInfo);
            m_mutex.ReleaseMutex();
            return true;
        }
        /// <summary>
        /// Delivers one notification. Device and preference notifications first update the shared
        /// GlobalTemporaryInstance cache. Every command except the clipboard one is then broadcast
        /// to all four managers.
        /// </summary>
        protected bool Notify(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                // For an added or changed device, each entry holding both keys sets the cached
                // last component id, creating the cache entry if none exists.
                if (command == "ntf_cmd:add_dev" || command == "ntf_cmd:set_dev")
                {
                    foreach (var val in vals)
                    {
                        if (val.ContainsKey("dev_uniq_id")
                        && val.ContainsKey("dev_last_component_id"))
                        {
                            string deviceUID = val["dev_uniq_id"].ToString();
                            int lastComponentID = 0;
                            // The TryParse result is ignored. "42" stores 42, but "abc" or ""
                            // leaves lastComponentID at 0, and 0 is stored.
                            int.TryParse(val["dev_last_component_id"].ToString(), out lastComponentID);
                            DeviceTemporaryData devData = GlobalTemporaryInstance.instance().GetDeviceData(deviceUID);
                            if (devData == null)
                            {
                                devData = new DeviceTemporaryData();
                                GlobalTemporaryInstance.instance().AddDeviceData(deviceUID, devData);
                            }
                            devData.LastComponentID = lastComponentID;
                        }
                    }
                }
                else if (command == "ntf_cmd:del_dev")
                {
                    foreach (var val in vals)
                    {
                        if (val.ContainsKey("dev_uniq_id"))
                        {
                            string deviceUID = val["dev_uniq_id"].ToString();
                            GlobalTemporaryInstance.instance().DelDeviceData(deviceUID);
                        }
                    }
                }
                else if (command == "ntf_cmd:set_preference")
                {
                    // The whole vals list goes to the preference data. Key is required to be
                    // non-null but is not used.
                    GlobalTemporaryInstance.instance().PreferenceData.Update(vals);
                }

                // The clipboard notification only refreshes the global copy data and is not
                // broadcast to the managers.
                if (command == "designer_notify_update_clipboard_data")
                {
                    GlobalTemporaryInstance.instance().CopyData.Update();
                }
                else
                {
                    // Managers are notified in list order, and their return values are ignored, so
                    // one manager's failure does not stop the others.
                    foreach (var mgr in GetDesignerViewManagerList())
                    {
                        mgr.Notify(command, key, vals);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Broadcasts a queued reply to all managers in list order, ignoring their results. Each
        /// manager decides whether the request id belongs to it.
        /// </summary>
        protected bool Reply(string reqUID, string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                foreach (var mgr in GetDesignerViewManagerList())
                {
                    mgr.Reply(reqUID, command, key, vals, reqResult, progress, msg);
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the device list from the connector and turns each complete device entry into a
        /// sheet description. The descriptions are handed to AddDeviceSheet in a single call.
        /// </summary>
        public bool ShowDeviceSheet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (key == null || vals == null) { return false; }
                // vals is passed by ref to the connector, so the loop below reads whatever list
                // the query leaves in this local parameter, not necessarily the caller's original
                // contents.
                if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object> { }, ref vals)) { return false; }
                List<Dictionary<string, object>> eqplist = new List<Dictionary<string, object>>();
                // Entries missing any of the four required keys are skipped silently. A series or
                // sheet lookup failure instead aborts the whole method, and no sheet is added even
                // for devices already processed.
                foreach (var val in vals)
                {
                    if (val.ContainsKey("dev_uniq_id")
                    && val.ContainsKey("dev_unit_id")
                    && val.ContainsKey("dev_model")
                    && val.ContainsKey("dev_label"))
                    {
                        string devModel = val["dev_model"].ToString();
                        string devSeries = string.Empty;
                        // Maps the device model to its series. The series selects the
                        // supported-sheet record in the designer database.
                        if (!Common.DevDescReaderInstance.instance().GetDevDescForSeries(ref devSeries, devModel)) { return false; }
                        Database.DBSheet supportedSheet = Database.DesignerDatabaseInstance.instance().GetSupportedSheet(devSeries);
                        if (supportedSheet == null) { return false; }
                        // A non-empty config sheet path marks the device for the fixed-config
                        // manager. An empty path leaves the key out, and the device goes to the
                        // free-config manager.
                        string configSheetPath = supportedSheet.GetConfigSheet(devModel);
                        Dictionary<string, object> eqp = new Dictionary<string, object>();
                        eqp.Add("dev_uniq_id", val["dev_uniq_id"].ToString());
                        eqp.Add("dev_unit_id", val["dev_unit_id"].ToString());
                        eqp.Add("dev_model", devModel);
                        eqp.Add("dev_label", val["dev_label"].ToString());
                        eqp.Add("dev_series", devSeries);
                        if (configSheetPath != string.Empty)
                        {
                            eqp.Add("config_sheet_path", configSheetPath);
                        }
                        eqplist.Add(eqp);
                    }
                }
                // AddDeviceSheet is skipped when nothing qualified, but the method still returns
                // true.
                if (0 < eqplist.Count)
                {
                    AddDeviceSheet(eqplist);
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Dispatches each device description by its keys. Entries with "dev_series" and
        /// "config_sheet_path" go to the fixed-config manager, and entries with only "dev_series"
        /// go to the free-config manager. Entries without a series are ignored, and the result is
        /// always true for a non-null list.
        /// </summary>
        public bool AddDeviceSheet(List<Dictionary<string, object>> vals)
        {
            if (vals == null) { return false; }

            // The wait cursor covers the whole append loop and is reset to the default afterwards.
            Cursor.Current = Cursors.WaitCursor;

            foreach (var val in vals)
            {
                if (val.ContainsKey("dev_series"))
                {
                    if (val.ContainsKey("config_sheet_path"))
                    {
                        m_devFixedConfigViewManager.AppendDevice(val);
                    }
                    else
                    {
                        m_devFreeConfigViewManager.AppendDevice(val);
                    }
                }
            }

            Cursor.Current = Cursors.Default;

            return true;
        }

        /// <summary>
        /// For each device id, either exports and saves the free-config device sheet or runs the
        /// export meant for a device without a created sheet. The export and save results are
        /// ignored. False comes only from a null list or an empty working folder.
        /// </summary>
        public bool SaveFreeConfigDeviceSheet(List<Dictionary<string, object>> vals)
        {
            if (vals == null) { return false; }

            string directoryPath = GetProcessDirectoryPath();
            if (directoryPath == string.Empty) { return false; }

            foreach (var val in vals)
            {
                if (val.ContainsKey("dev_uniq_id"))
                {
                    if (m_devFreeConfigViewManager.IsCreateDeviceSheet(val["dev_uniq_id"].ToString()))
                    {
                        m_devFreeConfigViewManager.Export(val["dev_uniq_id"].ToString(), directoryPath);
                        // The export runs before the save. SaveDevice gets false, the same flag
                        // Save passes down as isClearModify.
                        m_devFreeConfigViewManager.SaveDevice(val["dev_uniq_id"].ToString(), false);
                    }
                    else
                    {
                        m_devFreeConfigViewManager.ExportForNonCreateDeviceSheet(val["dev_uniq_id"].ToString(), directoryPath);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the managers in list order and returns the first non-null sheet object, or null if
        /// none knows the id.
        /// </summary>
        public object GetSheetObject(string uid)
        {
            foreach (var mgr in GetDesignerViewManagerList())
            {
                object obj = mgr.GetSheetObject(uid);
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the sheet view containing the given object id and returns that view's UniqueID. An
        /// empty string means no manager has the object.
        /// </summary>
        public string GetSheetUID(string uniqueID)
        {
            foreach (var mgr in GetDesignerViewManagerList())
            {
                var sheetView = mgr.GetViewContainObject(uniqueID);
                if (sheetView != null)
                {
                    return sheetView.UniqueID;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Removes virtual devices from every manager that is a DeviceViewManager. Entries that are
        /// null or not marked "virtual_device" are skipped. The result is always true.
        /// </summary>
        public bool DeleteDeviceSheet(List<Dictionary<string, object>> vals)
        {
            foreach (var mgr in GetDesignerViewManagerList())
            {
                var deviceMgr = mgr as DeviceViewManager;
                if (deviceMgr != null)
                {
                    for (int i = 0; i < vals.Count; i++)
                    {
                        var val = vals[i];
                        if (val != null
                            && val.ContainsKey("object_type")
                            && val["object_type"].ToString() == "virtual_device")
                        {
                            // A failed removal ends the loop for this manager only, so later
                            // entries are not tried there, but the next manager still processes
                            // the full list.
                            if (!deviceMgr.RemoveDevice(val))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Changes what the debug PropertyGrid shows. A null obj clears the grid.
        /// </summary>
        public void SetSelectObjectForDebugProperty(object obj)
        {
            if (m_debugProperty != null)
            {
                m_debugProperty.SelectedObject = obj;
            }
        }

        /// <summary>
        /// Asks the connector for the working folder and reads "work_project_dir_path" from the
        /// first record. A failed query, an empty result or a missing key all give string.Empty,
        /// which callers treat as failure.
        /// </summary>
        private string GetProcessDirectoryPath()
        {
            Dictionary<string, object> emptyVal = new Dictionary<string, object>();
            List<Dictionary<string, object>> workResVals = new List<Dictionary<string, object>>();

            bool result = Connector.ConnectorInterface.get("sc_cmd:working_folder", emptyVal, ref workResVals);
            if (!result)
            {
                return string.Empty;
            }
            if (workResVals.Count == 0)
            {
                return string.Empty;
            }
            var workProperty = workResVals[0];
            if (!workProperty.ContainsKey("work_project_dir_path"))
            {
                return string.Empty;
            }
            // Converted with ToString, so a non-string value still yields a path string.
            return workProperty["work_project_dir_path"].ToString();
        }
        /// <summary>
        /// Lookup order is project, tuning, fixed config, then free config. If two managers claimed
        /// the same id, the earlier one would always win. Null means no manager owns the sheet.
        /// </summary>
        protected DesignerViewManager GetDesignerViewManager(string sheetUID)
        {
            if (m_projectViewManager.ExistSheet(sheetUID)) { return m_projectViewManager; }
            if (m_tuningViewManager.ExistSheet(sheetUID)) { return m_tuningViewManager; }
            if (m_devFixedConfigViewManager.ExistSheet(sheetUID)) { return m_devFixedConfigViewManager; }
            if (m_devFreeConfigViewManager.ExistSheet(sheetUID)) { return m_devFreeConfigViewManager; }
            return null;
        }
        /// <summary>
        /// Builds a new list on every call, so the loops above can never change the manager set.
        /// This order decides who initializes, loads, saves and is notified first.
        /// </summary>
        private List<DesignerViewManager> GetDesignerViewManagerList()
        {
            return new List<DesignerViewManager>
            {
                m_projectViewManager,
                m_tuningViewManager,
                m_devFixedConfigViewManager,
                m_devFreeConfigViewManager,
            };
        }

        /// <summary>
        /// Passed straight to the project manager, with no routing or exception handling.
        /// </summary>
        public bool RequestAddRestoreDevices(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return m_projectViewManager.RequestAddRestoreDevices(reqUID, key, vals);
        }

        public bool RequestComponentCopy(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // The operator || short-circuits: the fixed-config manager is asked only when the
            // free-config manager returns false.
            return m_devFreeConfigViewManager.RequestComponentCopy(reqUID, key, vals) || m_devFixedConfigViewManager.RequestComponentCopy(reqUID, key, vals);
        }

        public bool RequestComponentPasteParameters(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Same fallback order as RequestComponentCopy: free config first, then fixed config
            // only if that returns false.
            return m_devFreeConfigViewManager.RequestComponentPasteParameters(reqUID, key, vals) || m_devFixedConfigViewManager.RequestComponentPasteParameters(reqUID, key, vals);
        }
    }
}
