using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Designer.Database;
using Designer.Diagram;
using Designer.Sequence;
using Designer.UI;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The start: both parts created by Program's wiring, connected to the host stand-in, driven
    /// through the receiver the host calls.
    /// </summary>
    public class StartTests : IDisposable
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

        /// <summary>A command of the host's menus, as the host sends it to the receiver.</summary>
        private static bool Send(Program.Started started, string command, string sheetUid)
        {
            string key = string.Empty, vals = string.Empty;
            Serializer.encode(ref key, new Dictionary<string, object> { { "sheet_uniq_id", sheetUid } });
            Serializer.encode(ref vals, new List<Dictionary<string, object>>());
            return started.Receiver.set(command, key, vals);
        }

        /// <summary>Lets the Forms timers tick (host replies, queued notifies, sequences) until done.</summary>
        private static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void StartShowsOneDeviceTabAndHandsProjectAndTuningSheetsToTheHost()
        {
            Program.Started started = Start();
            HostFrame frame = ((DesignerHost)started.Host).Frame;

            Assert.Equal(1, All(started.MainWindow).OfType<DeviceTabControl>().Single().DeviceNum);
            Assert.Single(frame.Sheets.OfType<ProjectDrawView>());
            Assert.Single(frame.Sheets.OfType<TuningDrawView>());
        }

        [Fact]
        public void ZoomInFromTheHostEnlargesTheCurrentSheet()
        {
            Program.Started started = Start();
            string current = ((DesignerHost)started.Host).Frame.CurrentSheet;
            GoView sheet = (GoView)started.ViewManager.GetSheetObject(current);
            float before = sheet.DocScale;

            Assert.True(Send(started, "designer_sheet_zoom_in", current));
            Assert.True(sheet.DocScale > before);
        }

        [Fact]
        public void PlacedDmeComponentsAreAnsweredUnlicensedAndMarked()
        {
            Program.Started started = Start();
            HostFrame frame = ((DesignerHost)started.Host).Frame;
            Assert.True(Send(started, "designer_show_device_sheet", frame.CurrentSheet));
            DMEDrawView dme = frame.Sheets.OfType<DMEDrawView>().Single();

            // Two components of the DME's own kinds (the first that needs no dialog), placed as a
            // drop on the sheet places them.
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            foreach (DBProcessorComponent kind in kinds)
            {
                var dropped = new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } },
                    new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } },
                };
                placed.Clear();
                if (dme.GetAddObjectInfo(dropped, new System.Drawing.PointF(100, 100), null, ref placed) && placed.Count == 2)
                {
                    break;
                }
            }
            Assert.Equal(2, placed.Count);
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", Common.DesignerPoint.SimpleString(new System.Drawing.PointF(100, 100)) } }, placed, dme);

            Func<List<ProcessorComponentNode>> components = () =>
                ((DesignerDocument)dme.Document).GetTypeMatchObjects(dme.Document, typeof(ProcessorComponentNode)).OfType<ProcessorComponentNode>().ToList();
            Assert.True(Until(() => components().Count == 2 && components().All(c => c.InvalidMarkVisible)));
        }
    }
}
