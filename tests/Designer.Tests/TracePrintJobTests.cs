using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Trace Signal Path and printing as a person does them: the program wired to the host
    /// stand-in, PEQ components placed and wired on the current device diagram, the menu items
    /// clicked and the mouse sent through the view's own handlers.
    /// </summary>
    public class TracePrintJobTests : IDisposable
    {
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        private readonly Program.Started m_started;
        private readonly DiagramView m_view;

        public TracePrintJobTests()
        {
            Assert.True(PartADescriptors.Load());
            m_started = Program.Wire(receiver => new DesignerHost(receiver, receiver));
            m_started.MainWindow.Show();
            m_view = (DiagramView)Field<DeviceTabControl>("deviceTabControl").GetCurrentView();
        }

        /// <summary>The host links and the trace setting are process-wide: the next test starts without them.</summary>
        public void Dispose()
        {
            GlobalDatabaseInstance.instance().MainWindowInfo.TraceSignalPath = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
            Connector.ConnectorInterface.setInstance(null);
            ConnecterInterface.setInstance(null);
            m_started.MainWindow.Dispose();
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(m_started.MainWindow);
        }

        private static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        private DiagramNode Place(PointF location)
        {
            Category peq = GlobalDatabaseInstance.instance().GetCategory(PEQ);
            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, peq, peq.Components[0], m_view.Device.ID, "PEQ", m_view.GridCellSize);
            int no = 0;
            m_view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            var entry = new Dictionary<string, object> { { "object", node }, { "list", new List<object>() } };
            Assert.True(m_view.EditAdd(new List<object> { entry }, false));
            Sequence.SequenceManager manager = (Sequence.SequenceManager)m_started.LocalDatabase.GetControllerObject(typeof(Sequence.SequenceManager));
            Assert.True(Until(() => m_view.Document.Contains(node) && !manager.IsExecuting()));
            return node;
        }

        private static List<T> Objects<T>(GoView sheet)
        {
            return ((Diagram.DesignerDocument)sheet.Document).GetTypeMatchObjects(sheet.Document, typeof(T)).OfType<T>().ToList();
        }

        private DiagramLink Wire(DiagramNode from, DiagramNode to)
        {
            return (DiagramLink)m_view.CreateLink(from.GetRightPort(0), to.GetLeftPort(0));
        }

        private void Mouse(string handler, PointF doc, GoView view = null)
        {
            view = view ?? m_view;
            Point p = view.ConvertDocToView(doc);
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        [Fact]
        public void TraceFromAWireHighlightsTheWiresOnItsPath()
        {
            // a → b → c clicked on a → b; a → d carries the same signal, e → c only joins it.
            DiagramNode a = Place(new PointF(100, 200)), b = Place(new PointF(300, 200)), c = Place(new PointF(500, 200));
            DiagramNode d = Place(new PointF(300, 400)), e = Place(new PointF(300, 600));
            DiagramLink ab = Wire(a, b), bc = Wire(b, c), ad = Wire(a, d);
            Assert.NotNull(Wire(e, c));

            Field<ToolStripMenuItem>("traceSignalPathToolStripMenuItem").PerformClick();
            PointF onWire = new PointF((a.GetRightPort(0).Right + b.GetLeftPort(0).Left) / 2, ab.Center.Y);
            Mouse("OnMouseDown", onWire);
            Mouse("OnMouseUp", onWire);

            // The highlighted wires: the originals that have a copy on the signal path layer.
            Func<Dictionary<DiagramLink, DiagramLink>> highlighted = () => (Dictionary<DiagramLink, DiagramLink>)typeof(DiagramView)
                .GetField("m_OrigLink2CopyLink", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view);
            Assert.True(Until(() => highlighted() != null && highlighted().Count > 0));
            Assert.Equal(new HashSet<DiagramLink> { ab, bc, ad }, new HashSet<DiagramLink>(highlighted().Keys));
        }

        [Fact]
        public void SelectingAWireOnADeviceSheetWithTheAudioFlowOnHighlightsTheWiresOnItsPath()
        {
            // Delays on the DME sheet wired a → b → c and a → d with the mouse; Ctrl+T, then the wire b → c is selected.
            string none = string.Empty;
            Serializer.encode(ref none, new Dictionary<string, object>());
            Assert.True(m_started.Receiver.set("designer_show_device_sheet", none, none));
            Diagram.DMEDrawView dme = ((DesignerHost)m_started.Host).Frame.Sheets.OfType<Diagram.DMEDrawView>().Single();
            var nodes = new List<Diagram.ProcessorComponentNode>();
            foreach (PointF at in new[] { new PointF(100, 100), new PointF(300, 100), new PointF(500, 100), new PointF(300, 300) })
            {
                var placed = new List<Dictionary<string, object>>();
                var dropped = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", "DME:Component:Delay" } } };
                Assert.True(dme.GetAddObjectInfo(dropped, at, null, ref placed));
                Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add",
                    new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", Common.DesignerPoint.SimpleString(at) } }, placed, dme);
                Assert.True(Until(() => Objects<Diagram.ProcessorComponentNode>(dme).Count == nodes.Count + 1 && !Sequence.SequencerInstance.instance().IsExecuting()));
                nodes.Add(Objects<Diagram.ProcessorComponentNode>(dme).Single(n => !nodes.Contains(n)));
            }
            Func<int, int, Diagram.DesignerLink> wire = (from, to) =>
            {
                PointF start = nodes[from].Ports.OfType<Diagram.Port>().Single(p => p.Direction == Diagram.DesignerPortDirection.Right).Center;
                PointF end = nodes[to].Ports.OfType<Diagram.Port>().Single(p => p.Direction == Diagram.DesignerPortDirection.Left).Center;
                Mouse("OnMouseDown", start, dme);
                Mouse("OnMouseMove", end, dme);
                Mouse("OnMouseUp", end, dme);
                Assert.True(Until(() => nodes[to].Links.Any() && !Sequence.SequencerInstance.instance().IsExecuting()));
                return (Diagram.DesignerLink)nodes[to].Links.Single();
            };
            Diagram.DesignerLink ab = wire(0, 1), bc = wire(1, 2), ad = wire(0, 3);

            dme.DoKeyDown(new KeyEventArgs(Keys.Control | Keys.T));
            Assert.True(Until(() => dme.AudioFlowViewController.Visible));
            dme.SelectObject(bc);

            Assert.True(Until(() => bc.Trace == Diagram.DesignerLink.TraceType.Highlight));
            Assert.Equal(new HashSet<Diagram.DesignerLink> { ab, bc }, new HashSet<Diagram.DesignerLink>(Objects<Diagram.DesignerLink>(dme).Where(l => l.Trace == Diagram.DesignerLink.TraceType.Highlight)));
            Assert.Equal(Diagram.DesignerLink.TraceType.Light, ad.Trace);
        }

        [Fact]
        public void PrintOpensTheSetupDialogWithThePdfPrinterAndAPreviewOfTheDiagram()
        {
            string printer = null;
            Bitmap preview = null;
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = System.Windows.Forms.Application.OpenForms.OfType<Dialog.Print.PrintSetupDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null && ++ticks == 100)
                {
                    // Another dialog came instead: it is closed, so the test ends.
                    timer.Stop();
                    System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().Close();
                }
                else if (dialog != null)
                {
                    timer.Stop();
                    Func<string, Control> control = name => (Control)typeof(Dialog.Print.PrintSetupDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                    printer = ((ComboBox)control("cmb_printer")).SelectedItem as string;
                    Control page = control("ppc_preview");
                    preview = new Bitmap(page.Width, page.Height);
                    page.DrawToBitmap(preview, new Rectangle(Point.Empty, preview.Size));
                    dialog.Close();
                }
            };
            timer.Start();
            Field<ToolStripMenuItem>("printToolStripMenuItem").PerformClick();

            Assert.Equal("PDF", printer);
            // The preview's page is the diagram as it prints: its background colour fills the page's margins.
            Color background = m_view.Info.BackgroundColor;
            Assert.Contains(Enumerable.Range(0, preview.Width / 4).SelectMany(x => Enumerable.Range(0, preview.Height / 4).Select(y => preview.GetPixel(x * 4, y * 4))),
                c => c.ToArgb() == background.ToArgb());
        }
    }
}
