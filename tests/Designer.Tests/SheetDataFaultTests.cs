/*
 * Checks sheet jobs that depend on the shipped object data, driving the sheets as the host's
 * palette and dialogs do. Drop builds the palette's drag text by hand and passes it to GoView's
 * non-public DoExternalDrop with screen coordinates, just as a real drag arrives. HostDevice sets
 * the host store's dev entry to a single device, so sheets that read the host's devices see that
 * model and unit id. The results arrive through timers and sequences, so most tests wait with
 * Until before they assert, and tests that change shared object data put it back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Diagram;
using Designer.Dialog.AddTuningZone;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The hosted sheets' jobs that rest on their shipped data: objects dropped on the sheets as
    /// the host's palette drops them, the host's add dialogs answered OK as the user would.
    /// </summary>
    public class SheetDataFaultTests : TestHost
    {
        /// <summary>The host palette's drag text of one object, dropped at a point of the sheet.</summary>
        private static void Drop(DesignerDrawView view, string objectDbKey, Point at)
        {
            // The drag text is one pvd_drag element for the objects process, holding a single item
            // that carries the given object_db_key.
            DataObject data = new DataObject(DataFormats.StringFormat, "<pvd_drag process=\"objects\"><item object_db_key=\"" + objectDbKey + "\"/></pvd_drag>");
            // The drag event carries screen coordinates, so the sheet point is converted first.
            Point screen = view.PointToScreen(at);
            // Called through reflection because the method is non-public on GoView; the event
            // offers Copy and asks for Copy, with a key state of 0.
            typeof(GoView).GetMethod("DoExternalDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy) });
        }

        /// <summary>A device of the given model the host holds, with the fields the sheets read of it.</summary>
        private static void HostDevice(DesignerHost host, string model, int unitId)
        {
            // The dev entry is set to a list that holds just this device; a new braced GUID gives
            // it a fresh unique id on every call, and its last component id starts at 0.
            host.Store.Set("dev", new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "dev_uniq_id", Guid.NewGuid().ToString("B") }, { "dev_model", model }, { "dev_label", model },
                    { "dev_unit_id", unitId.ToString() }, { "dev_last_component_id", "0" }, { "dev_alerted", "0" },
                },
            });
        }

        [Fact]
        public void ExternalSpeakerDroppedOnTheProjectSheetIsAddedWithTheInputsOfItsWay()
        {
            Program.Started started = Start();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);

            Drop(project, ExternalSpeakerNode.DatabaseKey, new Point(100, 100));

            // The speaker node appears later, hence the wait; its inputs are a separate
            // ExternalSpeakerInterface object on the same sheet.
            Assert.True(Until(() => Nodes<ExternalSpeakerNode>(project).Count == 1));
            ExternalSpeakerInterface inputs = Nodes<ExternalSpeakerInterface>(project).Single();
            // Reads the tooltip names of all left ports in order; the expected list holds only IN,
            // so an extra input port would fail the test.
            Assert.Equal(new[] { "IN" }, Enumerable.Range(0, inputs.LeftPortsCount).Select(i => ((Port)inputs.GetLeftPort(i)).ToolTipName));
        }

        [Fact]
        public void TextAlignedRightShowsItsLabelOnTheRightAndUndoPutsItBack()
        {
            Program.Started started = Start();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            Drop(project, TextNode.DatabaseKey, new Point(100, 100));
            Assert.True(Until(() => Nodes<TextNode>(project).Count == 1));
            TextNode text = Nodes<TextNode>(project).Single();
            // The label's place before any change, compared again after the undo.
            PointF at = text.Label.Location;

            // Set as the host sets object info: the key names the sheet and the object, and the
            // values carry one dictionary with the new alignment.
            Assert.True(project.SetObjectInfo("designer_text_horizontal_alignment", new Dictionary<string, object> { { "sheet_uniq_id", project.UniqueID }, { "object_uniq_id", text.UniqueID } },
                new List<Dictionary<string, object>> { new Dictionary<string, object> { { "text_horizontal_alignment", "Right" } } }));
            // Right-aligned, the label's right edge sits at the background's right edge less the
            // bottom-right margin width, compared to one decimal place.
            Assert.Equal(text.Background.Right - text.BottomRightMargin.Width, text.Label.Right, 1);

            // The undo must restore both the alignment value and the label's exact location.
            project.Undo();
            Assert.Equal(TextNode.HorizontalAlignment.Left, text.TextHorizontalAlignment);
            Assert.Equal(at, text.Label.Location);
        }

        [Fact]
        public void LinksOfAFixedConfigSheetAreDrawnFromPortToPort()
        {
            Program.Started started = Start();
            // The PC-D-M1 with unit id 3 is put in the host before its device sheet is opened.
            HostDevice(Host(started), "PC-D-M1", 3);

            PCDDrawView pcd = DeviceSheet<PCDDrawView>(started);
            List<Link> links = pcd.Document.OfType<Link>().ToList();
            // This fixed config sheet must hold exactly two links.
            Assert.Equal(2, links.Count);
            foreach (Link link in links)
            {
                PointF[] route = link.RealLink.CopyPointsArray();
                // At least two points, so that a first point and a last point both exist.
                Assert.True(route.Length >= 2);
                // The route's first point must be level with the from port's center, and its last
                // point with the to port's center, both rounded to whole units before comparing.
                Assert.Equal(link.FromPort.GoObject.Center.Y, route.First().Y, 0);
                Assert.Equal(link.ToPort.GoObject.Center.Y, route.Last().Y, 0);
            }
        }

        [Fact]
        public void UserDefinedBlockIsMadeOfTheSelectedComponentsOnADmeSheet()
        {
            Program.Started started = Start();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            // A delay component is dropped and then selected as the block's only content.
            Drop(dme, "DME:Component:Delay", new Point(100, 100));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1));
            ProcessorComponentNode delay = Nodes<ProcessorComponentNode>(dme).Single();
            dme.Selection.Select(delay);

            // The host's menu command that groups the selection into a user-defined block.
            Assert.True(Send(started, "designer_create_user_defined_group", dme.UniqueID));

            Assert.True(Until(() => Nodes<ComponentBlock>(dme).Count == 1));
            // One block, made when the pack sequence ends.
            Assert.True(Until(() => !Sequence.SequencerInstance.instance().IsExecuting()));
            ComponentBlock block = Nodes<ComponentBlock>(dme).Single();
            // The delay has been moved into the block, which is now its parent.
            Assert.Same(block, delay.Parent);
            Assert.Equal(1, block.LeftPortsCount);
            // With the single delay inside, the block has one input port and one output port.
            Assert.Equal(1, block.RightPortsCount);
        }

        [Fact]
        public void BlockInterfaceTurnedToATypeWithAnOffsetNumbersItsNewPortsFromThatOffset()
        {
            Program.Started started = Start();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            Drop(dme, "DME:Component:Delay", new Point(100, 100));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1));
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme).Single());
            Assert.True(Send(started, "designer_create_user_defined_group", dme.UniqueID));
            Assert.True(Until(() => Nodes<ComponentBlock>(dme).Count == 1 && !Sequence.SequencerInstance.instance().IsExecuting()));
            // The block's input interface is the one with a single right port.
            ComponentBlockInterface inputs = Nodes<ComponentBlockInterface>(dme).First(i => i.RightPortsCount == 1);

            // A type whose two inputs are numbered from 9 on.
            var doc = new System.Xml.XmlDocument();
            // Offset 8 makes the two ports 9 and 10, so the second right port (index 1) must show
            // 10; the 2 passed below fills {num}, giving the name IN9_2.
            doc.LoadXml("<ObjectType name=\"IN9_{num}\" form=\"{num}\" offset=\"8\"><RightPorts num=\"{num}\" type=\"audio\"/></ObjectType>");
            var types = ((Database.DBComponentBlockInterface)inputs.DatabaseInfo).ObjectTypeInfoList;
            var type = new Database.ObjectTypeInfo(doc.DocumentElement, 2);
            // Added to this interface's own type list; the finally block removes it so later tests
            // see the shipped list.
            types.Add(type);
            try
            {
                // SetType must succeed with just the new type's name.
                Assert.True(inputs.SetType(new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_type_name", "IN9_2" } } }, false));
                Assert.Equal("10", ((Port)inputs.GetRightPort(1)).ToolTipName);
            }
            finally
            {
                types.Remove(type);
            }
        }

        [Fact]
        public void AddToLinkGroupOffersEachSpeakerOutputAndItsNewGroupMakesAZone()
        {
            Program.Started started = Start();
            // The PC-D-M1 is put in the host so that restoring devices places it on the project
            // sheet.
            HostDevice(Host(started), "PC-D-M1", 3);
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            TuningDrawView tuning = Sheet<TuningDrawView>(started);
            RestoreDevices(started);
            Assert.True(Until(() => Nodes<DeviceNode>(project).Any(d => d.ModelName == "PC-D-M1")));
            DeviceNode amp = Nodes<DeviceNode>(project).Single(d => d.ModelName == "PC-D-M1");
            project.Selection.Select(amp);

            // The context menu built for the amplifier on this sheet; Single requires exactly one
            // Add to Link Group item.
            ToolStripMenuItem linkGroup = amp.GetContextMenuStrip(project).Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Add to Link Group");

            // One entry for each speaker output, SP 1 to SP 4, then All.
            Assert.Equal(new[] { "SP 1", "SP 2", "SP 3", "SP 4", "All" }, linkGroup.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text));
            // Declared before it is assigned so the handler can remove itself; it answers the
            // dialog only once.
            EventHandler answer = null;
            answer = (s, e) =>
            {
                // Idle is raised whenever a message loop, a modal dialog's included, runs out of
                // messages, so the dialog is answered while the click below is still inside it.
                AddZoneDialog dlg = Application.OpenForms.OfType<AddZoneDialog>().FirstOrDefault();
                if (dlg == null || !dlg.Visible) return;
                Application.Idle -= answer;
                // The dialog's single direct text box gets the group name Stage, and then the
                // accept button is clicked.
                dlg.Controls.OfType<TextBox>().Single().Text = "Stage";
                ((Button)dlg.AcceptButton).PerformClick();
            };
            Application.Idle += answer;
            // Index 1 is SP 2.
            ToolStripMenuItem sp2 = (ToolStripMenuItem)linkGroup.DropDownItems[1];
            sp2.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "New Group").PerformClick();
            Assert.True(Until(() => Nodes<ZoneNode>(tuning).Count == 1));
            // The new zone holds one device with one channel, index 1 for SP 2, so channel indexes
            // count from 0.
            Assert.Equal(new[] { 1 }, Nodes<ZoneNode>(tuning).Single().Devices.Single().Channels.Select(c => c.ChannelIndex));
        }

        [Fact]
        public void DevicesAddedWithSeveralUnitIdsStandApartOnTheProjectSheet()
        {
            Program.Started started = Start();
            // The frame's values text gives three unit ids, so a single drop must add three DME-M1
            // devices.
            Host(started).Frame.ValuesText = "dev_add_unitids=5,6,7";
            ProjectDrawView project = Sheet<ProjectDrawView>(started);

            Drop(project, "Device:DME/DME-M1", new Point(100, 100));

            Assert.True(Until(() => Nodes<DeviceNode>(project).Count(d => d.ModelName == "DME-M1") == 3));
            // What each device shows: its icon with the unit id and label above it, and its ports.
            List<RectangleF> shown = Nodes<DeviceNode>(project).Where(d => d.ModelName == "DME-M1")
                .Select(d => d.OfType<GoObject>().Where(o => o.Visible).Select(o => o.Bounds).Aggregate(RectangleF.Union)).ToList();
            // Only neighbours in node order are compared: each device's shown area must not
            // overlap the next one's.
            for (int i = 1; i < shown.Count; i++)
            {
                // When they overlap, the message shows both rectangles.
                Assert.False(shown[i - 1].IntersectsWith(shown[i]), shown[i - 1] + " " + shown[i]);
            }
        }
    }
}
