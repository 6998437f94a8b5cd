using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Trace Signal Path and printing as a person does them: the program wired to the host
    /// stand-in, PEQ components placed and wired on the current device diagram, the menu items
    /// clicked and the mouse sent through the view's own handlers.
    /// </summary>
    public class TracePrintJobTests : TestHost
    {
        private readonly Program.Started m_started;
        private readonly DiagramView m_view;

        public TracePrintJobTests()
        {
            m_started = Start();
            m_started.MainWindow.Show();
            m_view = CurrentView(m_started);
        }

        /// <summary>The host links and the trace setting are process-wide: the next test starts without them.</summary>
        public override void Dispose()
        {
            GlobalDatabaseInstance.instance().MainWindowInfo.TraceSignalPath = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
            base.Dispose();
        }

        private DiagramLink Wire(DiagramNode from, DiagramNode to)
        {
            return (DiagramLink)m_view.CreateLink(from.GetRightPort(0), to.GetLeftPort(0));
        }

        [Fact]
        public void TraceFromAWireHighlightsTheWiresOnItsPath()
        {
            // a → b → c clicked on a → b; a → d carries the same signal, e → c only joins it.
            DiagramNode a = PlacePeq(m_view, new PointF(100, 200)), b = PlacePeq(m_view, new PointF(300, 200)), c = PlacePeq(m_view, new PointF(500, 200));
            DiagramNode d = PlacePeq(m_view, new PointF(300, 400)), e = PlacePeq(m_view, new PointF(300, 600));
            DiagramLink ab = Wire(a, b), bc = Wire(b, c), ad = Wire(a, d);
            Assert.NotNull(Wire(e, c));

            Field<ToolStripMenuItem>(m_started.MainWindow, "traceSignalPathToolStripMenuItem").PerformClick();
            PointF onWire = new PointF((a.GetRightPort(0).Right + b.GetLeftPort(0).Left) / 2, ab.Center.Y);
            Mouse(m_view, "OnMouseDown", onWire);
            Mouse(m_view, "OnMouseUp", onWire);

            // The highlighted wires: the originals that have a copy on the signal path layer.
            Func<Dictionary<DiagramLink, DiagramLink>> highlighted = () => Field<Dictionary<DiagramLink, DiagramLink>>(m_view, "m_OrigLink2CopyLink");
            Assert.True(Until(() => highlighted() != null && highlighted().Count > 0));
            Assert.Equal(new HashSet<DiagramLink> { ab, bc, ad }, new HashSet<DiagramLink>(highlighted().Keys));
        }

        [Fact]
        public void SelectingAWireOnADeviceSheetWithTheAudioFlowOnHighlightsTheWiresOnItsPath()
        {
            // Delays on the DME sheet wired a → b → c and a → d with the mouse; Ctrl+T, then the wire b → c is selected.
            string none = Key(new Dictionary<string, object>());
            Assert.True(m_started.Receiver.set("designer_show_device_sheet", none, none));
            Diagram.DMEDrawView dme = Sheet<Diagram.DMEDrawView>(m_started);
            var nodes = new List<Diagram.ProcessorComponentNode>();
            foreach (PointF at in new[] { new PointF(100, 100), new PointF(300, 100), new PointF(500, 100), new PointF(300, 300) })
            {
                Place(dme, new Dictionary<string, object> { { "object_db_key", "DME:Component:Delay" } }, at);
                nodes.Add(Nodes<Diagram.ProcessorComponentNode>(dme).Single(n => !nodes.Contains(n)));
            }
            Func<int, int, Diagram.DesignerLink> wire = (from, to) =>
            {
                PointF start = nodes[from].Ports.OfType<Diagram.Port>().Single(p => p.Direction == Diagram.DesignerPortDirection.Right).Center;
                PointF end = nodes[to].Ports.OfType<Diagram.Port>().Single(p => p.Direction == Diagram.DesignerPortDirection.Left).Center;
                Mouse(dme, "OnMouseDown", start);
                Mouse(dme, "OnMouseMove", end);
                Mouse(dme, "OnMouseUp", end);
                Assert.True(Until(() => nodes[to].Links.Any() && !Sequence.SequencerInstance.instance().IsExecuting()));
                return (Diagram.DesignerLink)nodes[to].Links.Single();
            };
            Diagram.DesignerLink ab = wire(0, 1), bc = wire(1, 2), ad = wire(0, 3);

            dme.DoKeyDown(new KeyEventArgs(Keys.Control | Keys.T));
            Assert.True(Until(() => dme.AudioFlowViewController.Visible));
            dme.SelectObject(bc);

            Assert.True(Until(() => bc.Trace == Diagram.DesignerLink.TraceType.Highlight));
            Assert.Equal(new HashSet<Diagram.DesignerLink> { ab, bc }, new HashSet<Diagram.DesignerLink>(Nodes<Diagram.DesignerLink>(dme).Where(l => l.Trace == Diagram.DesignerLink.TraceType.Highlight)));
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
            Field<ToolStripMenuItem>(m_started.MainWindow, "printToolStripMenuItem").PerformClick();

            Assert.Equal("PDF", printer);
            // The preview's page is the diagram as it prints: its background colour fills the page's margins.
            Color background = m_view.Info.BackgroundColor;
            Assert.Contains(Enumerable.Range(0, preview.Width / 4).SelectMany(x => Enumerable.Range(0, preview.Height / 4).Select(y => preview.GetPixel(x * 4, y * 4))),
                c => c.ToArgb() == background.ToArgb());
        }

        [Fact]
        public void TurningThePageKeepsTheMarginsTheBoxesShow()
        {
            string[] boxes = { "tb_marginleft", "tb_marginright", "tb_margintop", "tb_marginbottom" };
            var marginOfText = new Dictionary<string, int>();
            var shown = new List<KeyValuePair<string, int>>();
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.OfType<Dialog.Print.PrintSetupDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                {
                    if (++ticks == 100)
                    {
                        timer.Stop();
                        System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().Close();
                    }
                    return;
                }
                timer.Stop();
                Func<string, Control> control = name => (Control)typeof(Dialog.Print.PrintSetupDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                System.Drawing.Printing.Margins margins = dialog.Document.DefaultPageSettings.Margins;
                Func<int[]> sides = () => new[] { margins.Left, margins.Right, margins.Top, margins.Bottom };
                // A different margin on each side, typed into its box.
                for (int i = 0; i < boxes.Length; i++)
                {
                    control(boxes[i]).Text = (i + 1).ToString();
                    marginOfText[control(boxes[i]).Text] = sides()[i];
                }
                RadioButton landscape = (RadioButton)control("rb_landscape");
                (landscape.Checked ? (RadioButton)control("rb_portrait") : landscape).Checked = true;
                for (int i = 0; i < boxes.Length; i++)
                {
                    shown.Add(new KeyValuePair<string, int>(control(boxes[i]).Text, sides()[i]));
                }
                dialog.Close();
            };
            timer.Start();
            // The dialog edits the margins the sheet's print settings hold: later tests get them back.
            Memory.Sheet sheet = GlobalDatabaseInstance.instance().Sheet;
            var sheetMargins = (System.Drawing.Printing.Margins)sheet.PaperMargins.Clone();
            try
            {
                Field<ToolStripMenuItem>(m_started.MainWindow, "printToolStripMenuItem").PerformClick();
            }
            finally
            {
                sheet.PaperMargins = sheetMargins;
            }

            // Each box shows a margin that moved with the page, and the document prints with it.
            Assert.Equal(boxes.Length, shown.Count);
            Assert.NotEqual("1", shown[0].Key);
            Assert.All(shown, box => Assert.Equal(marginOfText[box.Key], box.Value));
        }
    }
}
