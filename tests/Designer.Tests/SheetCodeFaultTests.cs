/*
 * Drives device-sheet behaviour end to end through the started program. Start(out) wraps the
 * program's own host in Recorder and installs it as the sheets' host link. From then on, each
 * request command the program sends is logged and still forwarded to that host. Tests open a DME
 * or fixed-config sheet, then place objects, simulate mouse drags, invoke drops or send commands
 * through started.Receiver. They poll Until until the sheet state changes and the Sequencer
 * singleton is idle, then assert. Ports walks a component's group tree to find the ports the
 * wiring test connects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Designer.Sequence;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Device sheet jobs: relink, DCP, parameter sets, the routes of host commands and zoom,
    /// driven as the host drives them.
    /// </summary>
    public class SheetCodeFaultTests : TestHost
    {
        /// <summary>The host's side of the sheets' link, with the requests the host was sent.</summary>
        private class Recorder : Connector.IObject
        {
            /// <summary>
            /// Every call is forwarded unchanged to this host, so the program sees the host's own
            /// results.
            /// </summary>
            public readonly Connector.IObject Host;
            public readonly List<string> Requests = new List<string>();
            public Recorder(Connector.IObject host) { Host = host; }
            /// <summary>
            /// The command is logged before forwarding, so a request appears in Requests whatever
            /// the host returns.
            /// </summary>
            public bool request(string reqUID, string command, string key, string vals) { Requests.Add(command); return Host.request(reqUID, command, key, vals); }
            public bool reply(string reqUID, string command, string key, string vals, uint result, int progress) { return Host.reply(reqUID, command, key, vals, result, progress); }
            public bool notify(string command, string key, string vals) { return Host.notify(command, key, vals); }
            public bool add(string command, string key, string vals) { return Host.add(command, key, vals); }
            public bool del(string command, string key, string vals) { return Host.del(command, key, vals); }
            public bool set(string command, string key, string vals) { return Host.set(command, key, vals); }
            public bool get(string command, string key, ref string vals) { return Host.get(command, key, ref vals); }
        }

        /// <summary>
        /// The program is started first so that started.Host exists to wrap. Requests sent during
        /// startup go through the old link and are not logged.
        /// </summary>
        private static Program.Started Start(out Recorder host)
        {
            Program.Started started = Start();
            host = new Recorder((Connector.IObject)started.Host);
            Connector.ConnectorInterface.setInstance(host);
            return started;
        }

        /// <summary>
        /// Recursive: a Port yields itself, a GoGroup yields the ports of all its children at any
        /// depth, and anything else yields none. The order follows the group's child order, which
        /// First and ElementAt(1) below rely on.
        /// </summary>
        private static IEnumerable<Port> Ports(GoObject obj)
        {
            GoGroup group = obj as GoGroup;
            // Each child of a group goes back through Ports, so ports nested several groups deep
            // are still found.
            return obj is Port ? new[] { (Port)obj } : group == null ? Enumerable.Empty<Port>() : group.Cast<GoObject>().SelectMany(Ports);
        }

        [Fact]
        public void RelinkMovesTheWireEndToTheNewPort()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            Place(dme, new Dictionary<string, object> { { "object_db_key", "DME:Component:Input" } }, new PointF(100, 100));
            Place(dme, new Dictionary<string, object> { { "object_db_key", "DME:Component:Output" } }, new PointF(300, 100));
            Place(dme, new Dictionary<string, object> { { "object_db_key", "DME:Component:Output" } }, new PointF(300, 300));
            List<ProcessorComponentNode> cpts = Nodes<ProcessorComponentNode>(dme);
            // The wire starts on the Input component's first right-side port and ends on the first
            // Output's first left-side port. The second Output's left port is the target of the
            // drag.
            Port from = Ports(cpts[0]).First(p => p.Direction == DesignerPortDirection.Right);
            Port to = Ports(cpts[1]).First(p => p.Direction == DesignerPortDirection.Left);
            Port other = Ports(cpts[2]).First(p => p.Direction == DesignerPortDirection.Left);
            // The link is built and added to the document directly; only the relink goes through
            // the mouse path.
            Link link = new Link();
            link.Initialize(GuidCreator.NewGuid());
            link.FromPort = from;
            link.ToPort = to;
            dme.Document.Add(link);

            // The wire's to end dragged with the mouse from its handle onto the other port.
            dme.Selection.Select(link);
            // The last point of RealLink is the to end's handle, so pressing there and releasing
            // on other.Center moves that end.
            Mouse(dme, "OnMouseDown", link.RealLink.GetPoint(link.RealLink.PointsCount - 1));
            Mouse(dme, "OnMouseMove", other.Center);
            Mouse(dme, "OnMouseUp", other.Center);

            // Until also waits for the Sequencer to go idle, so the relink's sequence has finished
            // before the from end is dragged.
            Assert.True(Until(() => link.ToPort == other && !SequencerInstance.instance().IsExecuting()));
            Assert.Same(from, link.FromPort);

            // Its from end too, though the port it stays at takes one wire only.
            Port next = Ports(cpts[0]).Where(p => p.Direction == DesignerPortDirection.Right).ElementAt(1);
            dme.Selection.Select(link);
            // Point 0 of RealLink is the from end's handle.
            Mouse(dme, "OnMouseDown", link.RealLink.GetPoint(0));
            Mouse(dme, "OnMouseMove", next.Center);
            Mouse(dme, "OnMouseUp", next.Center);
            Assert.True(Until(() => link.FromPort == next));
            Assert.Same(other, link.ToPort);
        }

        [Fact]
        public void ADcpDroppedOnADmeSheetAppearsWithItsUnitIdAndModel()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);

            // dev_unit_id is passed as the string "3"; the component exposes it as the integer 3.
            Place(dme, new Dictionary<string, object> { { "object_db_key", DMEDCPComponent.DatabaseKey }, { "dev_unit_id", "3" }, { "dev_model", "DCP4S" } }, new PointF(100, 100));

            DMEDCPComponent dcp = Nodes<DMEDCPComponent>(dme).Single();
            Assert.Equal(3, dcp.DCPUnitID);
            Assert.Equal("DCP4S", dcp.DCPModelName);
        }

        [Fact]
        public void AParameterSetDroppedOnTheDmeParameterSetComponentTakesItsPlace()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            Assert.IsType<DMEParamSetViewController>(dme.ParamSetViewController);
            // Two parameter sets the host tells the sheet about.
            string[] sets = { UuidMaker.NewUuidString(), UuidMaker.NewUuidString() };
            foreach (string set in sets)
            {
                // Each notification is routed to the sheet by deviceGUID. prmSetID comes from the
                // set's index plus one (1 and 2), and the bundle is the set's UUID as bytes.
                started.Receiver.notify("add_prmset", Key(new Dictionary<string, object> { { "deviceGUID", dme.DeviceUID } }),
                    Vals(new Dictionary<string, object> { { "prmSetID", Array.IndexOf(sets, set) + 1 }, { "label", "Set" }, { "d:prmSetBundle", UuidMaker.StringToByte(set) } }));
            }
            // Waits until GetParameterSet finds the second set before any drop is tried.
            Assert.True(Until(() => { Dictionary<string, object> s = null; return dme.ParamSetViewController.GetParameterSet(sets[1], ref s); }));

            // The drag data names the parameter_sets_assigns process, and its d_prmSetBundle
            // attribute is the Base64 of the set's UUID bytes.
            Func<string, string> drag = set => "<pvd_drag process=\"parameter_sets_assigns\"><item d_prmSetBundle=\"" + Convert.ToBase64String(UuidMaker.StringToByte(set)) + "\"/></pvd_drag>";
            // The drop point goes from document to view to screen coordinates, since CursorPoint
            // is given in screen space.
            Point at = dme.PointToScreen(dme.ConvertDocToView(new PointF(150, 150)));
            // DoObjectDropEvent is a non-public instance method declared on
            // DeviceFreeConfigDrawView, so reflection is used to call it on the DME view.
            var drop = typeof(DeviceFreeConfigDrawView).GetMethod("DoObjectDropEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            drop.Invoke(dme, new object[] { new DragInfo { Data = drag(sets[0]), CursorPoint = at } });
            // A drop at document point (150, 150) yields exactly one parameter set component,
            // bound to the first set.
            Assert.True(Until(() => Nodes<DMECtrlPrmSetComponent>(dme).Count == 1 && !SequencerInstance.instance().IsExecuting()));
            DMECtrlPrmSetComponent cpt = Nodes<DMECtrlPrmSetComponent>(dme).Single();
            Assert.Equal(sets[0], cpt.ParameterSetUID);

            // The second drop lands on that component's center. It replaces its set rather than
            // adding a node, as the check on the same cpt object shows.
            at = dme.PointToScreen(dme.ConvertDocToView(cpt.Center));
            drop.Invoke(dme, new object[] { new DragInfo { Data = drag(sets[1]), CursorPoint = at } });
            Assert.True(Until(() => cpt.ParameterSetUID == sets[1]));
        }

        [Fact]
        public void TheLockQueryOfUserDefinedBlocksAnswersTheSheetsLock()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            // The empty Vals() string is passed in by ref, and get fills it with the answer.
            string vals = Vals();
            Assert.True(started.Receiver.get("designer_enable_lock_user_defined_block", Key(new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID } }), ref vals));
            var answer = new List<Dictionary<string, object>>();
            Serializer.decode(ref answer, vals);
            // The reply is decoded into a list of rows, and the first row's "enable" must parse to
            // the document's BlockLockStatus.
            Assert.Equal(((DeviceFreeConfigDocument)dme.Document).BlockLockStatus, bool.Parse(answer[0]["enable"].ToString()));
        }

        [Fact]
        public void ParameterCopyAndPasteReachTheHost()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            var key = new Dictionary<string, object> { { "dev_uniq_id", dme.DeviceUID }, { "cpt_name", "PEQ" } };
            // The copy and the paste use the same device, component name and memory.
            var memory = new Dictionary<string, object> { { "memory_addr", "1" }, { "memory_name", "Memory 1" } };

            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_parameter_copy", Key(key), Vals(memory)));
            // The copy has landed when the global copy store holds exactly one entry and the
            // Sequencer is idle.
            Assert.True(Until(() => GlobalTemporaryInstance.instance().CopyData.CopyInfoList.Count == 1 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_parameter_paste", Key(key), Vals(memory)));
            // The paste is seen only as the command reaching the host, which Recorder logs.
            Assert.True(Until(() => host.Requests.Contains("asc_cmd:paste_prms_object")));
            // The local copy is only checked to be accepted by the receiver.
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_local_parameter_copy", Key(key), Vals()));
        }

        [Fact]
        public void TheComponentEditorCopiesAndPastesOnAFixedConfigSheet()
        {
            Recorder host;
            Program.Started started = Start(out host);
            // The fixed-config sheet manager is a private field of ViewManager, so it is read by
            // reflection.
            DeviceFixedConfigViewManager fixedSheets = Field<DeviceFixedConfigViewManager>(started.ViewManager, "m_devFixedConfigViewManager");
            string devUid = GuidCreator.NewGuid();
            // Appending the device gives the component editor a fixed-config device under devUid
            // to copy from.
            Assert.True(fixedSheets.AppendDevice(new Dictionary<string, object> { { "dev_uniq_id", devUid }, { "dev_model", "XMV4280" }, { "dev_series", "XMV" }, { "dev_unit_id", "5" }, { "dev_label", "XMV" } }));
            var key = new Dictionary<string, object> { { "dev_uniq_id", devUid }, { "object_type", "component" }, { "dev_model", "XMV4280" }, { "cpt_name", "Input" }, { "memory_type", "parameter" } };
            var memory = new Dictionary<string, object> { { "memory_addr", "1" }, { "memory_name", "Ch 1" } };

            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_component_editor_copy", Key(key), Vals(memory)));
            Assert.True(Until(() => GlobalTemporaryInstance.instance().CopyData.CopyInfoList.Count == 1 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_component_editor_paste_parameters", Key(key), Vals(memory)));
            Assert.True(Until(() => host.Requests.Contains("asc_cmd:paste_prms_object")));
        }

        [Fact]
        public void AZoomThatIsNotANumberSets100Percent()
        {
            Recorder host;
            Program.Started started = Start(out host);
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            // Starting at scale 2 makes the reset to 1 observable.
            dme.DocScale = 2f;
            // "big" is not a number, yet the set is still accepted, and DocScale drops to 1 at
            // once, with no Until.
            Assert.True(started.Receiver.set("designer_sheet_zoom", Key(new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "sheet_zoom", "big" } }), Vals()));
            Assert.Equal(1f, dme.DocScale);
        }
    }
}
