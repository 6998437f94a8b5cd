/*
 * Checks what Ctrl+O on the Project sheet does to the main window's devices and tabs. Devices are
 * dropped from the host's palette through a helper that waits until the sheet has a new node and
 * the database knows its device. Ids and Tabs return sorted Guid arrays, so the sets from before
 * and after compare with Assert.Equal whatever their order. One test saves, deletes two devices,
 * adds one and loads; the other loads with nothing saved and expects nothing lost.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Diagram;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// A project loaded with a sheet's Ctrl+O after the Project sheet's devices changed since the
    /// save: the main window holds the loaded project's devices and their tabs again.
    /// </summary>
    public class ProjectLoadDevicesTests : TestHost
    {
        /// <summary>A device of the host's palette dropped on the Project sheet, once the main window holds it.</summary>
        private static DeviceNode Drop(Program.Started started, string item, Point at)
        {
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            int count = Nodes<DeviceNode>(project).Count;
            Drop(Host(started), project, item, at);
            // Both conditions must hold, so the returned node has a device the database holds.
            // Last relies on the new node being added at the end.
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count > count && started.LocalDatabase.Devices.FindInfo(Nodes<DeviceNode>(project).Last().DeviceUID) != null));
            return Nodes<DeviceNode>(project).Last();
        }

        private static Guid[] Ids(Program.Started started)
        {
            // Sorted, so that arrays taken at different moments compare element by element.
            return started.LocalDatabase.Devices.Select(d => d.ID).OrderBy(u => u).ToArray();
        }

        private static Guid[] Tabs(Program.Started started)
        {
            return Field<DeviceTabControl>(started.MainWindow, "deviceTabControl").TabPanels.Select(p => p.Device.ID).OrderBy(u => u).ToArray();
        }

        [Fact]
        public void CtrlOAfterDeletingAndAddingDevicesBringsBackTheSavedOnesAndTabs()
        {
            Program.Started started = Start();
            started.MainWindow.Show();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            DeviceNode mrx = Drop(started, "Device:MRX/MRX-M1", new Point(100, 100));
            DeviceNode dme = Drop(started, "Device:DME/DME-M1", new Point(300, 100));
            // The device ids and tabs are taken before Ctrl+S, and the save counts as done once
            // the sheet is no longer modified.
            Guid[] saved = Ids(started), savedTabs = Tabs(started);
            Press(project, Keys.Control | Keys.S);
            Assert.True(Until(() => !project.IsModified()));

            project.Selection.Select(mrx);
            project.Selection.Add(dme);
            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            // Waits until there are two fewer devices and the sequencer is idle before dropping
            // the new device.
            Assert.True(Until(() => Ids(started).Length == saved.Length - 2 && !SequencerInstance.instance().IsExecuting()));
            Drop(started, "Device:MRX/MRX-M1", new Point(100, 300));
            // The new device gives a tab set that differs from the saved one.
            Assert.NotEqual(savedTabs, Tabs(started));

            Press(project, Keys.Control | Keys.O);
            // The dropped DME, which the main window's own file does not hold, is back and told its status.
            Assert.True(Until(() => started.LocalDatabase.Devices.FindInfo(dme.DeviceUID)?.State == "state_Offline" && !SequencerInstance.instance().IsExecuting()));
            // After loading, the ids and tabs match the saved sets exactly: the two deleted
            // devices are back and the newly dropped one is gone.
            Assert.Equal(saved, Ids(started));
            Assert.Equal(savedTabs, Tabs(started));
        }

        [Fact]
        public void CtrlOWithNoSavedProjectKeepsTheDevicesAndTabs()
        {
            Program.Started started = Start();
            started.MainWindow.Show();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            Drop(started, "Device:MRX/MRX-M1", new Point(100, 100));
            Guid[] held = Ids(started), heldTabs = Tabs(started);

            Press(project, Keys.Control | Keys.O);
            // With nothing saved, the load must still let the sequencer go idle, and a later drop
            // must still work.
            Assert.True(Until(() => !SequencerInstance.instance().IsExecuting()));
            Drop(started, "Device:XMV/XMV8140", new Point(300, 100));
            // Every device and tab held before the load is still present after the extra drop.
            Assert.True(held.All(Ids(started).Contains));
            Assert.True(heldTabs.All(Tabs(started).Contains));
        }
    }
}
