using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Diagram;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the host gives the sheets, as a user gets it from the host's frame: its palette's
    /// drags, its dialogs' answers, its device rows and the commands sent with values.
    /// </summary>
    public class HostSheetJobTests : IDisposable
    {
        public void Dispose()
        {
            Connector.ConnectorInterface.setInstance(null);
            Core.ConnecterInterface.setInstance(null);
        }

        private static DesignerHost Start(out ProjectDrawView project)
        {
            PartADescriptors.Load();
            DesignerHost host = (DesignerHost)Program.Wire(receiver => new DesignerHost(receiver, receiver)).Host;
            project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            return host;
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

        private static List<DeviceNode> Devices(ProjectDrawView project)
        {
            return ((DesignerDocument)project.Document).GetTypeMatchObjects(project.Document, typeof(DeviceNode)).OfType<DeviceNode>().ToList();
        }

        /// <summary>The palette item's drag text dropped on the sheet, as the sheet takes a drop (on its timer).</summary>
        private static void Drop(DesignerHost host, ProjectDrawView project, string item, Point at)
        {
            string text = host.Palette(project).Single(i => i.Key == item).Value;
            DragInfo drop = new DragInfo { Format = DataFormats.StringFormat, Data = text, CursorPoint = project.PointToScreen(at) };
            typeof(DesignerDrawView).GetMethod("DoExternalDropEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(project, new object[] { drop });
        }

        [Fact]
        public void DevicesDroppedFromThePaletteAreAddedWithTheNextFreeUnitIds()
        {
            ProjectDrawView project;
            DesignerHost host = Start(out project);

            Drop(host, project, "Device:MTX/MTX5-D", new Point(100, 100));
            Assert.True(Until(() => Devices(project).Count == 1));
            Drop(host, project, "Device:MTX/MTX5-D", new Point(100, 300));
            Assert.True(Until(() => Devices(project).Count == 2));

            Assert.Equal(new[] { 1, 2 }, Devices(project).Select(d => d.UnitID).OrderBy(u => u));
            Assert.All(Devices(project), d => Assert.Equal("MTX5-D", d.DeviceLabel));
        }

        [Fact]
        public void RightClickOnADeviceOpensItsMenu()
        {
            ProjectDrawView project;
            DesignerHost host = Start(out project);
            Drop(host, project, "Device:DME/DME-M1", new Point(100, 100));
            Assert.True(Until(() => Devices(project).Count == 1));

            PointF center = Devices(project)[0].Center;
            Assert.True(project.DoContextClick(new GoInputEventArgs { DocPoint = center, ViewPoint = project.ConvertDocToView(center), Buttons = MouseButtons.Right }));
        }

        [Fact]
        public void DcpsDroppedFromThePaletteOfADmeSheetTakeTheNextFreeUnitIdsAndTheirTypes()
        {
            ProjectDrawView project;
            DesignerHost host = Start(out project);
            string answer;
            Assert.True(host.SendCommand("designer_show_device_sheet", project.UniqueID, out answer, new List<Dictionary<string, object>>()));
            DMEDrawView dme = host.Frame.Sheets.OfType<DMEDrawView>().Single();
            Func<List<DMEDCPComponent>> dcps = () => ((DesignerDocument)dme.Document).GetTypeMatchObjects(dme.Document, typeof(DMEDCPComponent)).OfType<DMEDCPComponent>().ToList();

            for (int n = 1; n <= 2; n++)
            {
                string item = host.Palette(dme).Single(i => i.Key.StartsWith(DMEDCPComponent.DatabaseKey + "/")).Value;
                DragInfo drop = new DragInfo { Format = DataFormats.StringFormat, Data = item, CursorPoint = dme.PointToScreen(new Point(100, 100 * n)) };
                typeof(DesignerDrawView).GetMethod("DoExternalDropEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dme, new object[] { drop });
                Assert.True(Until(() => dcps().Count == n));
            }

            Assert.Equal(new[] { "0 DCP_0", "1 DCP_1" }, dcps().Select(d => d.DCPUnitID + " " + d.ComponentTypeName).OrderBy(t => t));
            Assert.All(dcps(), d => Assert.Equal("DCP-M1", d.DCPModelName));
        }

        [Fact]
        public void ACommandSentWithTheValuesBoxChangesTheSheet()
        {
            ProjectDrawView project;
            DesignerHost host = Start(out project);

            string answer;
            Assert.True(host.SendCommand("designer_sheet_zoom", project.UniqueID, out answer, HostFrame.Values("sheet_zoom=2")));
            Assert.Equal(2f, project.DocScale);
        }
    }
}
