using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Diagram;
using Designer.UI;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The main window's panels as the host drives its devices: the program's own start wiring with
    /// the host stand-in, the Project sheet's edits sent through the receiver like a host menu.
    /// </summary>
    public class PartAPanelTests : TestHost
    {
        [Fact]
        public void DeletingTheCurrentTabsDeviceLeavesTheOtherTabsSelectionInProperties()
        {
            Program.Started started = Start();
            DesignerHost host = Host(started);
            ProjectDrawView project = ProjectWithDevices(started);
            DeviceTabControl tabs = Field<DeviceTabControl>(started.MainWindow, "deviceTabControl");
            DiagramView first = CurrentView(started);
            DiagramNode peq = PlacePeq(first, new PointF(200, 200));
            first.Selection.Select(peq);

            // A second MRX dropped on the Project sheet gets a tab of its own, made current.
            Drop(host, project, "Device:MRX/MRX-M1", new Point(300, 300));
            Assert.True(Until(() => tabs.DeviceNum == 2 && Nodes<DeviceNode>(project).Count == 3));
            Guid second = tabs.TabPanels.Select(p => p.Device.ID).Single(id => id != first.Device.ID);
            Assert.True(tabs.SetCurrentTab(second));

            project.Selection.Select(project.Document.OfType<DeviceNode>().Single(n => Guid.Parse(n.DeviceUID) == second));
            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            Assert.True(Until(() => tabs.DeviceNum == 1));
            Assert.Equal(first.Device.ID, tabs.GetSelectDevGuid());
            Assert.Same(first, CurrentView(started));
            Assert.Same(peq.Info, All(started.MainWindow).OfType<Widget.PropertyGrid.propertyGrid>().Single().SelectedObject);
        }
    }
}
