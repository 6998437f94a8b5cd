/*
 * Uses the DesignerHost frame to drop palette items onto sheets, right-click a device and send a
 * command with values. Two MTX5-D drops onto the project sheet must get unit ids 1 and 2 and keep
 * the model name as their label. DCP drops onto a DME sheet, opened by designer_show_device_sheet,
 * must get unit ids 0 and 1 with type names DCP_0 and DCP_1. A designer_sheet_zoom command built
 * from the values box sets the project's scale.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
    public class HostSheetJobTests : TestHost
    {
        [Fact]
        public void DevicesDroppedFromThePaletteAreAddedWithTheNextFreeUnitIds()
        {
            DesignerHost host = Host(Start());
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();

            Drop(host, project, "Device:MTX/MTX5-D", new Point(100, 100));
            // Each drop is waited on before the next, so the second drop sees the first device
            // when its unit id is chosen.
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 1));
            Drop(host, project, "Device:MTX/MTX5-D", new Point(100, 300));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));

            // The ids are sorted because node order need not follow drop order; two drops give 1
            // and 2.
            Assert.Equal(new[] { 1, 2 }, Nodes<DeviceNode>(project).Select(d => d.UnitID).OrderBy(u => u));
            Assert.All(Nodes<DeviceNode>(project), d => Assert.Equal("MTX5-D", d.DeviceLabel));
        }

        [Fact]
        public void RightClickOnADeviceOpensItsMenu()
        {
            DesignerHost host = Host(Start());
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            Drop(host, project, "Device:DME/DME-M1", new Point(100, 100));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 1));

            PointF center = Nodes<DeviceNode>(project)[0].Center;
            // The node's centre is given in document coordinates and converted for the view point,
            // so both describe the same spot.
            Assert.True(project.DoContextClick(new GoInputEventArgs { DocPoint = center, ViewPoint = project.ConvertDocToView(center), Buttons = MouseButtons.Right }));
        }

        [Fact]
        public void DcpsDroppedFromThePaletteOfADmeSheetTakeTheNextFreeUnitIdsAndTheirTypes()
        {
            DesignerHost host = Host(Start());
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            string answer;
            Assert.True(host.SendCommand("designer_show_device_sheet", project.UniqueID, out answer, new List<Dictionary<string, object>>()));
            DMEDrawView dme = host.Frame.Sheets.OfType<DMEDrawView>().Single();

            for (int n = 1; n <= 2; n++)
            {
                // Each drop is placed 100 lower than the last, the first at y 100 and the second
                // at y 200.
                Drop(host, dme, DMEDCPComponent.DatabaseKey + "/", new Point(100, 100 * n));
                Assert.True(Until(() => Nodes<DMEDCPComponent>(dme).Count == n));
            }

            // DCP unit ids here start at 0, while device unit ids start at 1, and each type name
            // carries the same number as its unit id.
            Assert.Equal(new[] { "0 DCP_0", "1 DCP_1" }, Nodes<DMEDCPComponent>(dme).Select(d => d.DCPUnitID + " " + d.ComponentTypeName).OrderBy(t => t));
            Assert.All(Nodes<DMEDCPComponent>(dme), d => Assert.Equal("DCP-M1", d.DCPModelName));
        }

        [Fact]
        public void ACommandSentWithTheValuesBoxChangesTheSheet()
        {
            DesignerHost host = Host(Start());
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();

            string answer;
            Assert.True(host.SendCommand("designer_sheet_zoom", project.UniqueID, out answer, HostFrame.Values("sheet_zoom=2")));
            // The scale is checked at once, with no wait, so the command must have applied it by
            // the time it returns.
            Assert.Equal(2f, project.DocScale);
        }
    }
}
