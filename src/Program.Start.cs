using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Designer.Core;
using Designer.Diagram;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;

namespace Designer
{
    static partial class Program
    {
        /// <summary>
        /// What the start creates and sets going.
        /// </summary>
        internal class Started
        {
            public object Host;
            public HostReceiver Receiver;
            public LocalDatabase LocalDatabase;
            public MainWindow MainWindow;
            public ViewManager ViewManager;
        }

        /// <summary>
        /// Connects the designer to the host beside the exe, shows the main window and runs until
        /// the host ends the application.
        /// </summary>
        static partial void Start()
        {
            Started started = Wire(LoadHost);
            started.MainWindow.Show();
            System.Windows.Forms.Application.Run();
        }

        /// <summary>
        /// Creates the real classes of both parts, connected to the host that createHost makes
        /// for the receiver. Runs on the UI thread (the managers' Forms timers tick there).
        /// </summary>
        internal static Started Wire(Func<HostReceiver, object> createHost)
        {
            Started started = new Started();
            started.Receiver = new HostReceiver();
            started.Host = createHost(started.Receiver);
            Connector.ConnectorInterface.setInstance((Connector.IObject)started.Host);
            ConnecterInterface.setInstance((IObject)started.Host);

            // Part A: the designer main window's data and sequences
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            gdb.Application.WorkPath = GetWorkingFolder();
            DescLoader.load();
            gdb.PreferenceLoad(gdb.Application.SettingPath);
            gdb.StyleLoad(gdb.Application.StylePath);
            started.LocalDatabase = new LocalDatabase(null, 0);
            SequenceManager sequenceManager = new SequenceManager(started.LocalDatabase);
            started.LocalDatabase.Controllers.Add(sequenceManager);

            // Part B: the sheets' manager and sequencer. With these the receiver can take what
            // the host sends from here on.
            started.ViewManager = new ViewManager();
            started.Receiver.Connect(started.ViewManager, SequencerInstance.instance(), sequenceManager);

            // Part A: the window; its device tabs follow the devices added after it exists.
            started.MainWindow = new MainWindow(started.LocalDatabase);
            AddDevices(started.LocalDatabase);

            // Part B: the Project and Tuning sheets, handed to the host as they are made.
            started.ViewManager.Init();
            started.ViewManager.Load();
            return started;
        }

        /// <summary>
        /// The host program: Host.dll beside the exe, its type that takes both links, made with
        /// the receiver as the designer's end of each.
        /// </summary>
        internal static object LoadHost(HostReceiver receiver)
        {
            Assembly host = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.dll"));
            foreach (Type type in host.GetExportedTypes())
            {
                if (typeof(Connector.IObject).IsAssignableFrom(type) && typeof(IObject).IsAssignableFrom(type))
                {
                    return Activator.CreateInstance(type, receiver, receiver);
                }
            }
            throw new TypeLoadException("Host.dll has no host type");
        }

        private static string GetWorkingFolder()
        {
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Connector.ConnectorInterface.get("sc_cmd:working_folder", new Dictionary<string, object>(), ref vals);
            return vals[0]["work_project_dir_path"].ToString();
        }

        /// <summary>
        /// The devices the host holds, as devices of the main window's database.
        /// </summary>
        private static void AddDevices(LocalDatabase localDB)
        {
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref vals);
            foreach (Dictionary<string, object> dev in vals)
            {
                localDB.Devices.AddInfo(new Device(localDB, new Guid(dev["dev_uniq_id"].ToString()), dev["dev_model"].ToString(),
                    dev["dev_label"].ToString(), int.Parse(dev["dev_unit_id"].ToString()), localDB.Devices.Count));
            }
        }
    }
}
