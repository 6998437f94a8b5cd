using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Context-menu and tool-bar items whose work rests on what the host tells and on the data
    /// they read: the program's own start wiring with the host stand-in, the items' own handlers.
    /// </summary>
    public class HostMenuItemTests : IDisposable
    {
        private readonly List<Program.Started> m_starts = new List<Program.Started>();

        /// <summary>The host links are process-wide: the next test starts unconnected.</summary>
        public void Dispose()
        {
            Connector.ConnectorInterface.setInstance(null);
            Core.ConnecterInterface.setInstance(null);
            m_starts.ForEach(s => s.MainWindow.Dispose());
        }

        private Program.Started Start()
        {
            Connector.ConnectorInterface.setInstance(null);
            Core.ConnecterInterface.setInstance(null);
            PartADescriptors.Load();
            Program.Started started = Program.Wire(receiver => new DesignerHost(receiver, receiver));
            m_starts.Add(started);
            return started;
        }

        private static HostFrame Frame(Program.Started started)
        {
            return ((DesignerHost)started.Host).Frame;
        }

        private static string Encode(Dictionary<string, object> key)
        {
            string text = string.Empty;
            Serializer.encode(ref text, key);
            return text;
        }

        private static string Vals()
        {
            string text = string.Empty;
            Serializer.encode(ref text, new List<Dictionary<string, object>>());
            return text;
        }

        private static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private static List<T> Nodes<T>(DesignerDrawView view)
        {
            return ((DesignerDocument)view.Document).GetTypeMatchObjects(view.Document, typeof(T)).OfType<T>().ToList();
        }

        /// <summary>The host's devices placed on the Project sheet (its add_restore_device request).</summary>
        private static ProjectDrawView ProjectWithDevices(Program.Started started)
        {
            ProjectDrawView project = Frame(started).Sheets.OfType<ProjectDrawView>().Single();
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "view_cmd:add_restore_device", Encode(new Dictionary<string, object>()), Vals()));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            return project;
        }

        private static List<Form> Windows(Program.Started started, string title)
        {
            return Frame(started).OwnedForms.Where(f => !f.IsDisposed && f.Visible && f.Text.StartsWith(title)).ToList();
        }

        [Fact]
        public void DevicesOfASavedProjectAreToldTheirStatusAtTheNextStartSoIdentifyIsOffered()
        {
            Program.Started first = Start();
            ProjectDrawView project = ProjectWithDevices(first);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(project, new object[] { new KeyEventArgs(Keys.Control | Keys.S) });
            Assert.True(Until(() => !project.IsModified()));

            ProjectDrawView again = Frame(Start()).Sheets.OfType<ProjectDrawView>().Single();
            Assert.Equal(2, Nodes<DeviceNode>(again).Count);
            Assert.True(Until(() => Nodes<DeviceNode>(again).All(d => d.Status == "offline")));
        }

        [Fact]
        public void GroupEditorOpensForADeviceGroupAndEachRmCrEditorButtonOpensItsOwnEditor()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            project.Selection.Select(Nodes<DeviceNode>(project)[0]);
            project.EditCreateGroup();
            Assert.True(Until(() => Nodes<DeviceGroup>(project).Count == 1));
            project.Selection.Select(Nodes<DeviceGroup>(project)[0]);
            project.OnClickOpenEditor(null, EventArgs.Empty);
            Assert.Single(Windows(started, "UserDefinedGroup Editor"));

            ((DesignerHost)started.Host).Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object>
            {
                { "dev_uniq_id", GuidCreator.NewGuid() }, { "dev_model", "RM-CR" }, { "dev_label", "RM" }, { "dev_unit_id", "3" }, { "dev_last_component_id", "0" },
            } });
            Assert.True(started.Receiver.set("designer_show_device_sheet", Encode(new Dictionary<string, object> { { "sheet_uniq_id", Frame(started).CurrentSheet } }), Vals()));
            RMDrawView sheet = Frame(started).Sheets.OfType<RMDrawView>().Single();
            Assert.True(sheet.OpenBluetoothComponentEditor());
            Assert.True(sheet.OpenSIPComponentEditor());
            Assert.Equal(2, Windows(started, "Component Editor").Count);
        }
    }
}
