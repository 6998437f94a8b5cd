/*
 * Checks requests that context menus and tool bars send, and the values read back from them.
 * Device mute is set from the project sheet once a set_dev notify marks the DME online, then read
 * from its DME sheet's tool bar. Peak hold is enabled from the DME tool bar, cleared locally and
 * restored by asking for it again. Editor windows opened from items are counted by title, and an
 * RM-CR tool-bar drag string is decoded back to its pattern, device id and address.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The requests of the sheets' context menus and tool bars, answered by the host stand-in:
    /// the program's own start wiring, the items' own handlers.
    /// </summary>
    public class HostRequestJobTests : TestHost
    {
        [Fact]
        public void DeviceMuteFromTheProjectMenuStaysSetAndTheDeviceSheetReadsItBack()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            DeviceNode dme = Nodes<DeviceNode>(project).Single(n => n.ModelName == "DME-M1");
            // The device comes online, as the host tells it.
            started.Receiver.notify("ntf_cmd:set_dev", Key(new Dictionary<string, object>()),
                Vals(new Dictionary<string, object> { { "dev_uniq_id", dme.DeviceUID }, { "dev_status", "online" } }));
            // The mute handler is called only once CanDeviceMute holds, which follows from the
            // online status just notified.
            Assert.True(Until(() => dme.CanDeviceMute()));

            project.Selection.Select(dme);
            project.OnClickDeviceMute(null, EventArgs.Empty);
            Assert.True(Until(() => dme.DeviceMute));

            // The DME sheet is fetched only after the mute was set, so its tool bar has to read
            // the kept state rather than see the click.
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            Assert.True(Until(() => ((DMEToolBar)sheet.ToolBar).DeviceMute));
        }

        [Fact]
        public void PeakHoldFromTheDmeToolsMenuStaysSetAndIsReadBack()
        {
            Program.Started started = Start();
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            DMEToolBar toolBar = (DMEToolBar)sheet.ToolBar;

            Press(toolBar, "OnClickPeakHoldEnable");
            Assert.True(Until(() => toolBar.PeakHoldEnable));
            // The flag is cleared only on the tool bar, so its turning true again can come only
            // from the answer to RequestGetPeakHold.
            toolBar.PeakHoldEnable = false;
            Assert.True(sheet.RequestGetPeakHold());
            Assert.True(Until(() => toolBar.PeakHoldEnable));
        }

        [Fact]
        public void EditorAndSettingWindowsOpenFromTheItemsAndCloseAllClosesTheEditors()
        {
            Program.Started started = Start();
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            Place(sheet, new Dictionary<string, object> { { "object_db_key", "DME:Component:Mixer" } }, new PointF(100, 100));
            sheet.Selection.Select(Nodes<ProcessorComponentNode>(sheet)[0]);

            sheet.OnClickOpenEditor(null, EventArgs.Empty);
            Assert.Single(Windows(started, "Component Editor"));
            Press(sheet.ToolBar, "OnClickRemoteControlList");
            Assert.Single(Windows(started, "remote_control_list - DME"));

            sheet.OnClickCloseAllEditor(null, EventArgs.Empty);
            Assert.Empty(Windows(started, "Component Editor"));
            // Close-all closes the component editors only, so the remote control list window stays
            // open.
            Assert.Single(Windows(started, "remote_control_list"));
        }

        [Fact]
        public void AnRmToolBarDragGetsTheParameterDragTextOfTheConverter()
        {
            Program.Started started = Start();
            string uid = GuidCreator.NewGuid();
            Host(started).Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object>
            {
                { "dev_uniq_id", uid }, { "dev_model", "RM-CR" }, { "dev_label", "RM" }, { "dev_unit_id", "3" }, { "dev_last_component_id", "0" },
            } });
            RMDrawView sheet = DeviceSheet<RMDrawView>(started);

            // args[1] starts empty and is passed by reference through Invoke, which writes the
            // filled drag text back into the array.
            object[] args = { RMDrawView.PRM_ADDR_MIC_MUTE_ALL, string.Empty };
            Assert.True((bool)typeof(RMCRToolBar).GetMethod("GetParameterDragString", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sheet.ToolBar, args));
            int pattern = -1;
            bool enable = false;
            List<Dictionary<string, object>> items = null;
            // fromDragString fills pattern, items and enable from the text; -1, null and false are
            // only their values before the call.
            Assert.True(PVCDragStringConverter.fromDragString(ref pattern, ref items, ref enable, (string)args[1]));
            Assert.Equal((int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_PARAMETER, pattern);
            Assert.Equal(uid, items.Single()["device_uniq_id"]);
            Assert.Equal(RMDrawView.PRM_ADDR_MIC_MUTE_ALL, items.Single()["address"]);
        }
    }
}
