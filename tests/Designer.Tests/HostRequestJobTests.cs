using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Common;
using Designer.Database;
using Designer.Diagram;
using Designer.Sequence;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The requests of the sheets' context menus and tool bars, answered by the host stand-in:
    /// the program's own start wiring, the items' own handlers.
    /// </summary>
    public class HostRequestJobTests : IDisposable
    {
        /// <summary>The host links are process-wide: the next test starts unconnected.</summary>
        public void Dispose()
        {
            Connector.ConnectorInterface.setInstance(null);
            Core.ConnecterInterface.setInstance(null);
        }

        private static Program.Started Start()
        {
            PartADescriptors.Load();
            return Program.Wire(receiver => new DesignerHost(receiver, receiver));
        }

        private static DesignerHost Host(Program.Started started)
        {
            return (DesignerHost)started.Host;
        }

        private static string Encode(Dictionary<string, object> key)
        {
            string text = string.Empty;
            Serializer.encode(ref text, key);
            return text;
        }

        private static string Vals(params Dictionary<string, object>[] vals)
        {
            string text = string.Empty;
            Serializer.encode(ref text, vals.ToList());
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
            ProjectDrawView project = Host(started).Frame.Sheets.OfType<ProjectDrawView>().Single();
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "view_cmd:add_restore_device", Encode(new Dictionary<string, object>()), Vals()));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            return project;
        }

        /// <summary>The sheet of each device the host holds, as the host's menu opens them.</summary>
        private static T DeviceSheet<T>(Program.Started started)
        {
            Assert.True(started.Receiver.set("designer_show_device_sheet", Encode(new Dictionary<string, object> { { "sheet_uniq_id", Host(started).Frame.CurrentSheet } }), Vals()));
            return Host(started).Frame.Sheets.OfType<T>().Single();
        }

        private static void Invoke(object target, string handler)
        {
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>The host's windows shown over its frame whose title starts so.</summary>
        private static List<Form> Windows(Program.Started started, string title)
        {
            return Host(started).Frame.OwnedForms.Where(f => !f.IsDisposed && f.Visible && f.Text.StartsWith(title)).ToList();
        }

        [Fact]
        public void DeviceMuteFromTheProjectMenuStaysSetAndTheDeviceSheetReadsItBack()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            DeviceNode dme = Nodes<DeviceNode>(project).Single(n => n.ModelName == "DME-M1");
            // The device comes online, as the host tells it.
            started.Receiver.notify("ntf_cmd:set_dev", Encode(new Dictionary<string, object>()),
                Vals(new Dictionary<string, object> { { "dev_uniq_id", dme.DeviceUID }, { "dev_status", "online" } }));
            Assert.True(Until(() => dme.CanDeviceMute()));

            project.Selection.Select(dme);
            project.OnClickDeviceMute(null, EventArgs.Empty);
            Assert.True(Until(() => dme.DeviceMute));

            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            Assert.True(Until(() => ((DMEToolBar)sheet.ToolBar).DeviceMute));
        }

        [Fact]
        public void PeakHoldFromTheDmeToolsMenuStaysSetAndIsReadBack()
        {
            Program.Started started = Start();
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            DMEToolBar toolBar = (DMEToolBar)sheet.ToolBar;

            Invoke(toolBar, "OnClickPeakHoldEnable");
            Assert.True(Until(() => toolBar.PeakHoldEnable));
            toolBar.PeakHoldEnable = false;
            Assert.True(sheet.RequestGetPeakHold());
            Assert.True(Until(() => toolBar.PeakHoldEnable));
        }

        [Fact]
        public void EditorAndSettingWindowsOpenFromTheItemsAndCloseAllClosesTheEditors()
        {
            Program.Started started = Start();
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            DBProcessorComponent mixer = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME"))
                .GetProcessorComponents(sheet.ModelName).Single(k => k.DatabaseKey == "DME:Component:Mixer");
            var placed = new List<Dictionary<string, object>>();
            Assert.True(sheet.GetAddObjectInfo(new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", mixer.DatabaseKey } } }, new PointF(100, 100), null, ref placed));
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", sheet.UniqueID }, { "cursor_point", DesignerPoint.SimpleString(new PointF(100, 100)) } }, placed, sheet);
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(sheet).Count == 1));
            sheet.Selection.Select(Nodes<ProcessorComponentNode>(sheet)[0]);

            sheet.OnClickOpenEditor(null, EventArgs.Empty);
            Assert.Single(Windows(started, "Component Editor"));
            Invoke(sheet.ToolBar, "OnClickRemoteControlList");
            Assert.Single(Windows(started, "remote_control_list - DME"));

            sheet.OnClickCloseAllEditor(null, EventArgs.Empty);
            Assert.Empty(Windows(started, "Component Editor"));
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

            object[] args = { RMDrawView.PRM_ADDR_MIC_MUTE_ALL, string.Empty };
            Assert.True((bool)typeof(RMCRToolBar).GetMethod("GetParameterDragString", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sheet.ToolBar, args));
            int pattern = -1;
            bool enable = false;
            List<Dictionary<string, object>> items = null;
            Assert.True(PVCDragStringConverter.fromDragString(ref pattern, ref items, ref enable, (string)args[1]));
            Assert.Equal((int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_PARAMETER, pattern);
            Assert.Equal(uid, items.Single()["device_uniq_id"]);
            Assert.Equal(RMDrawView.PRM_ADDR_MIC_MUTE_ALL, items.Single()["address"]);
        }
    }
}
