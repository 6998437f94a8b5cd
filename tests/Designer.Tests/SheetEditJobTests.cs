using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Designer.Database;
using Designer.Diagram;
using Designer.Sequence;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The hosted sheets' edit jobs as the host drives them: the program's own start wiring with
    /// the host stand-in, the designer_* commands sent through the receiver like a host menu.
    /// </summary>
    public class SheetEditJobTests : IDisposable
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

        private static HostFrame Frame(Program.Started started)
        {
            return ((DesignerHost)started.Host).Frame;
        }

        /// <summary>A command of the host's menus, as the host sends it to the receiver.</summary>
        private static bool Send(Program.Started started, string command, string sheetUid, Dictionary<string, object> val = null)
        {
            string key = string.Empty, vals = string.Empty;
            Serializer.encode(ref key, new Dictionary<string, object> { { "sheet_uniq_id", sheetUid } });
            Serializer.encode(ref vals, val == null ? new List<Dictionary<string, object>>() : new List<Dictionary<string, object>> { val });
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

        private static List<T> Nodes<T>(DesignerDrawView view)
        {
            return ((DesignerDocument)view.Document).GetTypeMatchObjects(view.Document, typeof(T)).OfType<T>().ToList();
        }

        /// <summary>The host's two devices placed on the Project sheet (the host's add_restore_device request), then all selected.</summary>
        private static ProjectDrawView ProjectWithTwoSelectedDevices(Program.Started started)
        {
            ProjectDrawView project = Frame(started).Sheets.OfType<ProjectDrawView>().Single();
            string key = string.Empty, vals = string.Empty;
            Serializer.encode(ref key, new Dictionary<string, object>());
            Serializer.encode(ref vals, new List<Dictionary<string, object>>());
            Assert.True(started.Receiver.request(Common.GuidCreator.NewGuid(), "view_cmd:add_restore_device", key, vals));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            // A click on the empty sheet first: with a device selected, select-all takes that device's parts.
            project.Selection.Clear();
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
            Assert.True(Until(() => project.CanPaste()));
            Assert.True(Send(started, "designer_object_paste", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 4));
        }

        [Fact]
        public void DeleteRemovesTheSelectionAndUndoRedoTakeItBackAndAgain()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithTwoSelectedDevices(started);

            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 0));
            Assert.True(Send(started, "designer_sheet_undo", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            Assert.True(Send(started, "designer_sheet_redo", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 0));
        }

        [Fact]
        public void AlignLeftSidesLinesTheSelectionUp()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithTwoSelectedDevices(started);

            List<DeviceNode> devices = Nodes<DeviceNode>(project);
            devices[1].Left = devices[0].Left + 200;

            Assert.True(Send(started, "designer_object_align_left_sides", project.UniqueID));
            Assert.Equal(devices[0].Left, devices[1].Left);
        }

        /// <summary>A DME sheet with one placed component of the DME's own kinds, selected.</summary>
        private static DMEDrawView DmeWithOneSelectedComponent(Program.Started started)
        {
            Assert.True(Send(started, "designer_show_device_sheet", Frame(started).CurrentSheet));
            DMEDrawView dme = Frame(started).Sheets.OfType<DMEDrawView>().Single();
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            foreach (DBProcessorComponent kind in kinds)
            {
                placed.Clear();
                var dropped = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } } };
                if (dme.GetAddObjectInfo(dropped, new PointF(100, 100), null, ref placed) && placed.Count == 1)
                {
                    break;
                }
            }
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", Common.DesignerPoint.SimpleString(new PointF(100, 100)) } }, placed, dme);
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1));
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
    }
}
