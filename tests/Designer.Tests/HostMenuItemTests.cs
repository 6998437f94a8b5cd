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
    public class HostMenuItemTests : TestHost
    {
        private readonly List<Program.Started> m_starts = new List<Program.Started>();

        public override void Dispose()
        {
            base.Dispose();
            m_starts.ForEach(s => s.MainWindow.Dispose());
        }

        /// <summary>A start of its own, after the one before is unconnected.</summary>
        private Program.Started Restart()
        {
            base.Dispose();
            Program.Started started = Start();
            m_starts.Add(started);
            return started;
        }

        /// <summary>The host's devices placed on the Project sheet (its add_restore_device request).</summary>
        private static ProjectDrawView ProjectWithDevices(Program.Started started)
        {
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            RestoreDevices(started);
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            return project;
        }

        private static List<Form> Windows(Program.Started started, string title)
        {
            return Host(started).Frame.OwnedForms.Where(f => !f.IsDisposed && f.Visible && f.Text.StartsWith(title)).ToList();
        }

        [Fact]
        public void DevicesOfASavedProjectAreToldTheirStatusAtTheNextStartSoIdentifyIsOffered()
        {
            Program.Started first = Restart();
            ProjectDrawView project = ProjectWithDevices(first);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(project, new object[] { new KeyEventArgs(Keys.Control | Keys.S) });
            Assert.True(Until(() => !project.IsModified()));

            ProjectDrawView again = Sheet<ProjectDrawView>(Restart());
            Assert.Equal(2, Nodes<DeviceNode>(again).Count);
            Assert.True(Until(() => Nodes<DeviceNode>(again).All(d => d.Status == "offline")));
        }

        [Fact]
        public void GroupEditorOpensForADeviceGroupAndEachRmCrEditorButtonOpensItsOwnEditor()
        {
            Program.Started started = Restart();
            ProjectDrawView project = ProjectWithDevices(started);
            project.Selection.Select(Nodes<DeviceNode>(project)[0]);
            project.EditCreateGroup();
            Assert.True(Until(() => Nodes<DeviceGroup>(project).Count == 1));
            project.Selection.Select(Nodes<DeviceGroup>(project)[0]);
            project.OnClickOpenEditor(null, EventArgs.Empty);
            Assert.Single(Windows(started, "UserDefinedGroup Editor"));

            Host(started).Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object>
            {
                { "dev_uniq_id", GuidCreator.NewGuid() }, { "dev_model", "RM-CR" }, { "dev_label", "RM" }, { "dev_unit_id", "3" }, { "dev_last_component_id", "0" },
            } });
            RMDrawView sheet = DeviceSheet<RMDrawView>(started);
            Assert.True(sheet.OpenBluetoothComponentEditor());
            Assert.True(sheet.OpenSIPComponentEditor());
            Assert.Equal(2, Windows(started, "Component Editor").Count);
        }
    }
}
