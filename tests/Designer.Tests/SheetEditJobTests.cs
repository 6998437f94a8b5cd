/*
 * Drives the hosted sheets' edit jobs through the started program. Send passes a designer_*
 * command with a sheet's UniqueID to the receiver. The tests then poll Until on node counts,
 * labels or host records. Two helpers set up a Project sheet with its two restored devices both
 * selected, or a DME sheet with one selected component. Settle waits for the Sequencer singleton
 * to go idle, so copies that arrive late are still counted before the exact-count checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Designer.Database;
using Designer.Diagram;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The hosted sheets' edit jobs as the host drives them: the program's own start wiring with
    /// the host stand-in, the designer_* commands sent through the receiver like a host menu.
    /// </summary>
    public class SheetEditJobTests : TestHost
    {
        /// <summary>The host's two devices placed on the Project sheet (the host's add_restore_device request), then all selected.</summary>
        private static ProjectDrawView ProjectWithTwoSelectedDevices(Program.Started started)
        {
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            // The devices come from the host's add_restore_device request, and they appear
            // asynchronously, hence the Until on two DeviceNodes.
            RestoreDevices(started);
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            // A click on the empty sheet first: with a device selected, select-all takes that device's parts.
            project.Selection.Clear();
            // select_all_type "Devices" must select both devices, and nothing else.
            Assert.True(Send(started, "designer_select_object_all", project.UniqueID, new Dictionary<string, object> { { "select_all_type", "Devices" } }));
            Assert.Equal(2, project.Selection.Count);
            return project;
        }

        [Fact]
        public void CopyAndPasteOnTheProjectSheetGiveCopiesOfTheSelectedDevices()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithTwoSelectedDevices(started);

            Assert.True(Send(started, "designer_object_copy", project.UniqueID));
            // Until polls because the copy is not assumed to be finished when Send returns.
            Assert.True(Until(() => project.CanPaste()));
            Assert.True(Send(started, "designer_object_paste", project.UniqueID));
            // Four nodes are the two originals plus one copy of each selected device.
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 4));
        }

        [Fact]
        public void DeleteRemovesTheSelectionAndUndoRedoTakeItBackAndAgain()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithTwoSelectedDevices(started);

            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            // Delete removes both devices; undo must bring both back, and also their "offline"
            // status.
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 0));
            Assert.True(Send(started, "designer_sheet_undo", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            Assert.True(Until(() => Nodes<DeviceNode>(project).All(d => d.Status == "offline")));
            Assert.True(Send(started, "designer_sheet_redo", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 0));
        }

        [Fact]
        public void AlignLeftSidesLinesTheSelectionUp()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithTwoSelectedDevices(started);

            List<DeviceNode> devices = Nodes<DeviceNode>(project);
            // The second device is moved 200 to the right of the first so that the alignment has
            // something to do.
            devices[1].Left = devices[0].Left + 200;

            Assert.True(Send(started, "designer_object_align_left_sides", project.UniqueID));
            // There is no Until here, so the alignment must already be done when Send returns.
            Assert.Equal(devices[0].Left, devices[1].Left);
        }

        /// <summary>A DME sheet with one placed component of the DME's own kinds, selected.</summary>
        private static DMEDrawView DmeWithOneSelectedComponent(Program.Started started)
        {
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            // PlaceOne puts one component on the sheet; selecting Nodes[0] makes it the object the
            // duplicate and copy jobs work on.
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);
            return dme;
        }

        /// <summary>Lets the sequences run out after the job, so a second placement would show.</summary>
        private static void Settle()
        {
            Assert.True(Until(() => !SequencerInstance.instance().IsExecuting()));
        }

        [Fact]
        public void DuplicateOnADmeSheetGivesOneCopyOfTheSelectedComponent()
        {
            Program.Started started = Start();
            DMEDrawView dme = DmeWithOneSelectedComponent(started);

            Assert.True(Send(started, "designer_object_duplicate", dme.UniqueID));
            // At least two nodes show the job ran. Settle then lets late sequences finish, so that
            // exactly two rules out a second copy.
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count >= 2));
            Settle();
            Assert.Equal(2, Nodes<ProcessorComponentNode>(dme).Count);
        }

        [Fact]
        public void PasteOnADmeSheetGivesOneCopyOfTheCopiedComponent()
        {
            Program.Started started = Start();
            DMEDrawView dme = DmeWithOneSelectedComponent(started);

            Assert.True(Send(started, "designer_object_copy", dme.UniqueID));
            Assert.True(Until(() => dme.CanPaste()));
            Assert.True(Send(started, "designer_object_paste", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count >= 2));
            Settle();
            Assert.Equal(2, Nodes<ProcessorComponentNode>(dme).Count);
        }

        [Fact]
        public void UndoOfADanteDeviceRenameGivesTheHostsDanteRecordTheOldLabelBack()
        {
            Program.Started started = Start();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            // The Dante device is dropped onto the Project sheet through the host, then Settle
            // waits for its placement sequences.
            Drop(Host(started), project, "DanteDevice", new System.Drawing.Point(100, 100));
            Assert.True(Until(() => Nodes<DanteDeviceNode>(project).Count == 1));
            Settle();
            DanteDeviceNode dante = Nodes<DanteDeviceNode>(project)[0];
            string label = dante.DanteLabel;
            project.Selection.Select(dante);

            // The new label shows at once; undo is polled because the old label comes back
            // asynchronously.
            Assert.True(Send(started, "designer_dante_device_label", project.UniqueID, new Dictionary<string, object> { { "object_label", "Stage" } }));
            Assert.Equal("Stage", dante.DanteLabel);
            Assert.True(Send(started, "designer_sheet_undo", project.UniqueID));
            Assert.True(Until(() => dante.DanteLabel == label));

            // The host's dante_external_device record is found by extdev_uniq_id equal to the
            // node's DeviceUID, and its label must be the old one again.
            Dictionary<string, object> record = Host(started).Store.All("dante_external_device").Single(r => r["extdev_uniq_id"].ToString() == dante.DeviceUID);
            Assert.Equal(label, record["extdev_label"].ToString());
        }
    }
}
