/*
 * Checks two jobs over the host link, run through items and methods of the sheets. The first saves
 * a project with devices using Ctrl+S, restarts, and expects both devices back, each with offline
 * status. The second creates a device group and opens its editor. It then adds an RM-CR row to the
 * host's dev store and opens the Bluetooth and SIP component editors from the RM sheet, expecting
 * two editor windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
        [Fact]
        public void DevicesOfASavedProjectAreToldTheirStatusAtTheNextStartSoIdentifyIsOffered()
        {
            Program.Started first = Restart();
            ProjectDrawView project = ProjectWithDevices(first);
            Press(project, Keys.Control | Keys.S);
            // The save is waited on before restarting, so the second start reloads the project
            // just saved.
            Assert.True(Until(() => !project.IsModified()));

            ProjectDrawView again = Sheet<ProjectDrawView>(Restart());
            Assert.Equal(2, Nodes<DeviceNode>(again).Count);
            // The count is checked at once, but the status is polled, since it is set some time
            // after the reload.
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

            // The RM sheet is looked up only after this row is in the host's store, so the sheet
            // is found for this RM-CR device.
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
