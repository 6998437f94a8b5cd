using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            gdb.Application.WorkPath = GetHostList("sc_cmd:working_folder")[0]["work_project_dir_path"].ToString();
            DescLoader.load();
            gdb.PreferenceLoad(gdb.Application.SettingPath);
            gdb.StyleLoad(gdb.Application.StylePath);
            started.LocalDatabase = new LocalDatabase(null, 0);
            SequenceManager sequenceManager = new SequenceManager(started.LocalDatabase);
            started.LocalDatabase.Controllers.Add(sequenceManager);

            // The window and the sheets' manager; with these the receiver takes what the host
            // sends from here on.
            started.MainWindow = new MainWindow(started.LocalDatabase);
            started.ViewManager = new ViewManager();
            started.Receiver.Connect(started.ViewManager, SequencerInstance.instance(), sequenceManager, started.MainWindow, started.LocalDatabase);

            // Part A: the device tabs follow the devices added after the window exists: those of
            // a project saved in the working folder, then the others the host holds.
            started.Receiver.LoadProject();
            AddDevices(started.LocalDatabase);

            // Part B: new Project and Tuning sheets, handed to the host as they are made; a
            // project whose sheets the host holds replaces them.
            started.ViewManager.Init();
            if (GetHostList("sc_cmd:sheet_data_list").Count > 0)
            {
                started.ViewManager.Load();
            }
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

        /// <summary>
        /// What the host holds under a store command (sc_cmd:...).
        /// </summary>
        private static List<Dictionary<string, object>> GetHostList(string command)
        {
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Connector.ConnectorInterface.get(command, new Dictionary<string, object>(), ref vals);
            return vals;
        }

        /// <summary>
        /// The devices the host holds, as devices of the main window's database (those it lacks).
        /// </summary>
        internal static void AddDevices(LocalDatabase localDB)
        {
            foreach (Dictionary<string, object> dev in GetHostList("sc_cmd:dev").Where(d => localDB.Devices.FindInfo(d["dev_uniq_id"].ToString()) == null))
            {
                localDB.Devices.AddInfo(new Device(localDB, new Guid(dev["dev_uniq_id"].ToString()), dev["dev_model"].ToString(),
                    dev["dev_label"].ToString(), int.Parse(dev["dev_unit_id"].ToString()), localDB.Devices.Count));
            }
        }
    }
}
