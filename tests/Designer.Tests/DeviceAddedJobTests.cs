/*
 * Starts the program against the host, drops a DME device on the Project sheet, and opens that
 * device's sheet through a host command. It then feeds processor components straight into the
 * sheet's GetAddObjectInfo and checks the address that the placed one gets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Designer.Database;
using Designer.Diagram;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// A device dropped on the Project sheet from the host's palette, then used on its own sheet:
    /// the sheets count its component addresses from the device row the host tells them of.
    /// </summary>
    public class DeviceAddedJobTests : TestHost
    {
        [Fact]
        public void ComponentsOnADroppedDevicesSheetTakeAddressesOfTheirOwn()
        {
            Program.Started started = Start();
            DesignerHost host = Host(started);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            Drop(host, project, "Device:DME/DME-M1", new Point(100, 100));
            // The DeviceNode check is asserted through Until before Single reads it. Single throws
            // while the drop has produced no node.
            Assert.True(Until(() => ((DesignerDocument)project.Document).GetTypeMatchObjects(project.Document, typeof(DeviceNode)).Any()));
            DeviceNode device = ((DesignerDocument)project.Document).GetTypeMatchObjects(project.Document, typeof(DeviceNode)).OfType<DeviceNode>().Single();

            string answer;
            Assert.True(host.SendCommand("designer_show_device_sheet", host.Frame.CurrentSheet, out answer));
            // The device's sheet is picked by DeviceUID, so it must be the dropped device's own
            // sheet.
            DMEDrawView dme = host.Frame.Sheets.OfType<DMEDrawView>().Single(v => v.DeviceUID == device.DeviceUID);
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            // Assert.Contains passes on the first component kind for which GetAddObjectInfo
            // succeeds with exactly one placed entry. placed is cleared on each try, so the entry
            // read below belongs to that kind.
            Assert.Contains(kinds, kind =>
            {
                placed.Clear();
                var dropped = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } } };
                return dme.GetAddObjectInfo(dropped, new PointF(100, 100), null, ref placed) && placed.Count == 1;
            });
            // The placed component's address is expected to count from 1 on this device's sheet.
            Assert.Equal("Component/1", placed[0]["prmAddr"]);
        }
    }
}
