/*
 * Runs the program's own start through TestHost.Start and checks what the host receives. The
 * checks cover one device tab in the main window and the project and tuning sheets in the host
 * frame, a zoom command sent through the receiver, and two components placed on the device sheet
 * through the shared sequencer. TestHost's Dispose waits for the sequencer, drops the links and
 * closes each start's windows after every test.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class StartTests : TestHost
    {
        [Fact]
        public void StartShowsOneDeviceTabAndHandsProjectAndTuningSheetsToTheHost()
        {
            Program.Started started = Start();
            HostFrame frame = Host(started).Frame;

            // All walks every nested control; exactly one DeviceTabControl must exist, and it must
            // report one device right after start.
            Assert.Equal(1, All(started.MainWindow).OfType<DeviceTabControl>().Single().DeviceNum);
            Assert.Single(frame.Sheets.OfType<ProjectDrawView>());
            Assert.Single(frame.Sheets.OfType<TuningDrawView>());
        }

        [Fact]
        public void ZoomInFromTheHostEnlargesTheCurrentSheet()
        {
            Program.Started started = Start();
            string current = Host(started).Frame.CurrentSheet;
            // The frame's current sheet id is resolved to its view through the view manager, so
            // the scale can be read before and after the command.
            GoView sheet = (GoView)started.ViewManager.GetSheetObject(current);
            float before = sheet.DocScale;

            // Send puts the sheet id in a key, encodes the key and an empty value list as the host
            // does, and calls the receiver's set.
            Assert.True(Send(started, "designer_sheet_zoom_in", current));
            Assert.True(sheet.DocScale > before);
        }

        [Fact]
        public void PlacedDmeComponentsAreAnsweredUnlicensedAndMarked()
        {
            Program.Started started = Start();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);

            // Two components of the DME's own kinds (the first that needs no dialog), placed as a
            // drop on the sheet places them.
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            // Each kind of the sheet's model is tried in turn; the first kind whose two-item drop
            // yields exactly two placed infos is kept, and the others are skipped.
            foreach (DBProcessorComponent kind in kinds)
            {
                var dropped = new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } },
                    new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } },
                };
                // placed is passed by ref and filled by GetAddObjectInfo, so it is cleared before
                // each try to keep entries from a rejected kind out of the count.
                placed.Clear();
                if (dme.GetAddObjectInfo(dropped, new System.Drawing.PointF(100, 100), null, ref placed) && placed.Count == 2)
                {
                    break;
                }
            }
            // If no kind fits, placed holds whatever the last try left, and this count check
            // fails.
            Assert.Equal(2, placed.Count);
            // The placed infos reach the shared sequencer as an objects-add request carrying the
            // sheet id and drop point; the components appear only as that sequence runs.
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", Common.DesignerPoint.SimpleString(new System.Drawing.PointF(100, 100)) } }, placed, dme);

            // Until pumps the Forms timers so the sequence and the host's replies can run until
            // both components exist and each shows its invalid mark.
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 2 && Nodes<ProcessorComponentNode>(dme).All(c => c.InvalidMarkVisible)));
        }
    }
}
