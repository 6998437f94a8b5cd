using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Common;
using Designer.Core;
using Designer.Database;
using Designer.Diagram;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the tests share that drive the program as the host does: the program's own start wiring
    /// with the host stand-in, the host's commands through the receiver, the waits for the Forms
    /// timers; each test ends with the process-wide host links unconnected.
    /// </summary>
    public abstract class TestHost : IDisposable
    {
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";

        /// <summary>
        /// The test's starts: their frames (with the sheets, whose timers still ask the host) and
        /// main windows close with it.
        /// </summary>
        private static readonly List<Program.Started> m_starts = new List<Program.Started>();

        /// <summary>
        /// The first exception a Forms event handler let out while the test ran: Mono would show
        /// it in a modal dialog (the run waits for good) or end the process on a second one.
        /// </summary>
        private static Exception m_handlerException;

        static TestHost()
        {
            System.Windows.Forms.Application.ThreadException += (s, e) => m_handlerException = m_handlerException ?? e.Exception;
        }

        /// <summary>
        /// The host links and the sheets' Sequencer are process-wide: the sequences a test set going
        /// end before it does, and the next test starts unconnected, with no window of this one.
        /// </summary>
        public virtual void Dispose()
        {
            Until(() => !SequencerInstance.instance().IsExecuting());
            Unconnect();
            m_starts.ForEach(s => { Host(s).Frame.Dispose(); s.MainWindow.Dispose(); });
            m_starts.Clear();
            Exception thrown = m_handlerException;
            m_handlerException = null;
            Assert.True(thrown == null, thrown?.ToString());
        }

        private static void Unconnect()
        {
            Connector.ConnectorInterface.setInstance(null);
            ConnecterInterface.setInstance(null);
        }

        /// <summary>A start of its own, as after a restart: the links of an earlier start dropped first.</summary>
        internal Program.Started Restart()
        {
            Unconnect();
            return Start();
        }

        /// <summary>
        /// Both parts created by Program's wiring, connected to the host stand-in; sheetsEnd, when
        /// given, makes the host's end of the sheets' link from the receiver.
        /// </summary>
        internal static Program.Started Start(Func<HostReceiver, Connector.IObject> sheetsEnd = null)
        {
            Assert.True(PartADescriptors.Load());
            m_starts.Add(Program.Wire(receiver => new DesignerHost(sheetsEnd == null ? receiver : sheetsEnd(receiver), receiver)));
            return m_starts.Last();
        }

        /// <summary>The host stand-in the start connected.</summary>
        internal static DesignerHost Host(Program.Started started)
        {
            return (DesignerHost)started.Host;
        }

        /// <summary>The one sheet of type T the host's frame holds.</summary>
        internal static T Sheet<T>(Program.Started started)
        {
            return Host(started).Frame.Sheets.OfType<T>().Single();
        }

        /// <summary>Lets the Forms timers tick (host replies, queued notifies, sequences) until done.</summary>
        internal static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        /// <summary>A key as the host sends it (Serializer-encoded).</summary>
        internal static string Key(Dictionary<string, object> key)
        {
            string text = string.Empty;
            Serializer.encode(ref text, key);
            return text;
        }

        /// <summary>Values as the host sends them (Serializer-encoded).</summary>
        internal static string Vals(params Dictionary<string, object>[] vals)
        {
            string text = string.Empty;
            Serializer.encode(ref text, vals.ToList());
            return text;
        }

        /// <summary>A command of the host's menus, as the host sends it to the receiver.</summary>
        internal static bool Send(Program.Started started, string command, string sheetUid, params Dictionary<string, object>[] vals)
        {
            return started.Receiver.set(command, Key(new Dictionary<string, object> { { "sheet_uniq_id", sheetUid } }), Vals(vals));
        }

        /// <summary>The host's devices placed on the Project sheet (its add_restore_device request).</summary>
        internal static void RestoreDevices(Program.Started started)
        {
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "view_cmd:add_restore_device", Key(new Dictionary<string, object>()), Vals()));
        }

        /// <summary>The host's two start devices placed on the Project sheet (its add_restore_device request).</summary>
        internal static ProjectDrawView ProjectWithDevices(Program.Started started)
        {
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            RestoreDevices(started);
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));
            return project;
        }

        /// <summary>The host's windows shown over its frame whose title starts so.</summary>
        internal static List<Form> Windows(Program.Started started, string title)
        {
            return Host(started).Frame.OwnedForms.Where(f => !f.IsDisposed && f.Visible && f.Text.StartsWith(title)).ToList();
        }

        /// <summary>The sheet of the host's current device, as the host's menu opens it.</summary>
        internal static T DeviceSheet<T>(Program.Started started)
        {
            Assert.True(Send(started, "designer_show_device_sheet", Host(started).Frame.CurrentSheet));
            return Sheet<T>(started);
        }

        /// <summary>The sheet's objects of type T.</summary>
        internal static List<T> Nodes<T>(DesignerDrawView view)
        {
            return ((DesignerDocument)view.Document).GetTypeMatchObjects(view.Document, typeof(T)).OfType<T>().ToList();
        }

        /// <summary>Places what the sheet makes of one dropped info (as the sheet's drop does) and waits for the sequences.</summary>
        internal static void Place(DMEDrawView dme, Dictionary<string, object> dropped, PointF at)
        {
            int count = Nodes<ProcessorComponentNode>(dme).Count;
            var placed = new List<Dictionary<string, object>>();
            Assert.True(dme.GetAddObjectInfo(new List<Dictionary<string, object>> { dropped }, at, null, ref placed));
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", DesignerPoint.SimpleString(at) } }, placed, dme);
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count > count && !SequencerInstance.instance().IsExecuting()));
        }

        /// <summary>One component of the first of the DME's own kinds that a drop places alone (one that needs no dialog).</summary>
        internal static void PlaceOne(DMEDrawView dme)
        {
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            DBProcessorComponent kind = kinds.First(k =>
            {
                placed.Clear();
                var dropped = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", k.DatabaseKey } } };
                return dme.GetAddObjectInfo(dropped, new PointF(100, 100), null, ref placed) && placed.Count == 1;
            });
            Place(dme, new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } }, new PointF(100, 100));
        }

        /// <summary>The main window's current device diagram.</summary>
        internal static DiagramView CurrentView(Program.Started started)
        {
            return (DiagramView)Field<DeviceTabControl>(started.MainWindow, "deviceTabControl").GetCurrentView();
        }

        /// <summary>A PEQ placed on a device diagram through EditAdd, once the view holds it and its sequences ended.</summary>
        internal static DiagramNode PlacePeq(DiagramView view, PointF location)
        {
            Category peq = GlobalDatabaseInstance.instance().GetCategory(PEQ);
            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, peq, peq.Components[0], view.Device.ID, "PEQ", view.GridCellSize);
            int no = 0;
            view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            Assert.True(view.EditAdd(new List<object> { new Dictionary<string, object> { { "object", node }, { "list", new List<object>() } } }, false));
            SequenceManager manager = (SequenceManager)((LocalDatabase)view.Device.Parent).GetControllerObject(typeof(SequenceManager));
            Assert.True(Until(() => view.Document.Contains(node) && !manager.IsExecuting()));
            return node;
        }

        /// <summary>A mouse event at a point of the document, through the view's own OnMouseDown/OnMouseMove/OnMouseUp/OnMouseWheel.</summary>
        internal static void Mouse(GoView view, string handler, PointF doc, MouseButtons button = MouseButtons.Left, int delta = 0)
        {
            Point p = view.ConvertDocToView(doc);
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(button, handler == "OnMouseMove" ? 0 : 1, p.X, p.Y, delta) });
        }

        /// <summary>A field of the owner, private ones too.</summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>A click on a button or menu item, through its owner's own handler.</summary>
        internal static void Press(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        /// <summary>A key pressed on a control, through its own OnKeyDown.</summary>
        internal static void Press(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>The drag text of the palette item whose key starts so dropped on the sheet, as the sheet takes a drop (on its timer).</summary>
        internal static void Drop(DesignerHost host, DesignerDrawView sheet, string item, Point at)
        {
            string text = host.Palette(sheet).Single(i => i.Key.StartsWith(item)).Value;
            DragInfo drop = new DragInfo { Format = DataFormats.StringFormat, Data = text, CursorPoint = sheet.PointToScreen(at) };
            typeof(DesignerDrawView).GetMethod("DoExternalDropEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sheet, new object[] { drop });
        }

        /// <summary>All the controls under a control, at any depth.</summary>
        internal static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
        /// <summary>The main window's link to the host, keeping what goes through as "verb command json".</summary>
        internal class Tap : IObject
        {
            private readonly IObject m_host;
            public readonly List<string> Sent = new List<string>();
            public Tap(IObject host) { m_host = host; }
            public bool notify(string key, string info) { Sent.Add("ntf " + key + " " + info); return m_host.notify(key, info); }
            public bool add(string key, string info) { Sent.Add("add " + key + " " + info); return m_host.add(key, info); }
            public bool del(string key, string info) { Sent.Add("del " + key + " " + info); return m_host.del(key, info); }
            public bool set(string key, string info) { Sent.Add("set " + key + " " + info); return m_host.set(key, info); }
            public bool get(string key, ref string info) { return m_host.get(key, ref info); }
        }

        /// <summary>What the property grid hands a type editor: the edited object and its row.</summary>
        internal class Context : System.ComponentModel.ITypeDescriptorContext
        {
            public Context(object instance, System.ComponentModel.PropertyDescriptor desc) { Instance = instance; PropertyDescriptor = desc; }
            public System.ComponentModel.IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get; private set; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
