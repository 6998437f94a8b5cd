using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
    /// Saving and loading through the host: the program wired to the host stand-in (whose store
    /// lives in the test's own folder), saved as a person saves, then started again as after a
    /// restart.
    /// </summary>
    public class SaveLoadJobTests : IDisposable
    {
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        private readonly List<Program.Started> m_starts = new List<Program.Started>();

        /// <summary>The host links are process-wide: the next test starts unconnected.</summary>
        public void Dispose()
        {
            Connector.ConnectorInterface.setInstance(null);
            ConnecterInterface.setInstance(null);
            m_starts.ForEach(s => s.MainWindow.Dispose());
        }

        private Program.Started Start()
        {
            Connector.ConnectorInterface.setInstance(null);
            ConnecterInterface.setInstance(null);
            Assert.True(PartADescriptors.Load());
            Program.Started started = Program.Wire(receiver => new DesignerHost(receiver, receiver));
            m_starts.Add(started);
            return started;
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

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static DiagramView CurrentView(Program.Started started)
        {
            return (DiagramView)Field<DeviceTabControl>(started.MainWindow, "deviceTabControl").GetCurrentView();
        }

        private static bool Idle(Program.Started started)
        {
            return !((SequenceManager)started.LocalDatabase.GetControllerObject(typeof(SequenceManager))).IsExecuting();
        }

        private static DiagramNode Place(Program.Started started, PointF location)
        {
            DiagramView view = CurrentView(started);
            Category peq = GlobalDatabaseInstance.instance().GetCategory(PEQ);
            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, peq, peq.Components[0], view.Device.ID, "PEQ", view.GridCellSize);
            int no = 0;
            view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            Assert.True(view.EditAdd(new List<object> { new Dictionary<string, object> { { "object", node }, { "list", new List<object>() } } }, false));
            Assert.True(Until(() => view.Document.Contains(node) && Idle(started)));
            return node;
        }

        private static List<T> Nodes<T>(DesignerDrawView view)
        {
            return ((DesignerDocument)view.Document).GetTypeMatchObjects(view.Document, typeof(T)).OfType<T>().ToList();
        }

        /// <summary>A command of the host's menus, as the host sends it to the receiver.</summary>
        private static bool Send(Program.Started started, string command, string sheetUid)
        {
            string key = string.Empty, vals = string.Empty;
            Serializer.encode(ref key, new Dictionary<string, object> { { "sheet_uniq_id", sheetUid } });
            Serializer.encode(ref vals, new List<Dictionary<string, object>>());
            return started.Receiver.set(command, key, vals);
        }

        private static void Press(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>Answers the next file dialog with the given file, once it is shown.</summary>
        private static void AnswerFileDialog(string title, string file)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog != null)
                {
                    timer.Stop();
                    All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void MainWindowSavedComesBackAtTheNextStart()
        {
            Program.Started first = Start();
            first.MainWindow.Show();
            DiagramNode a = Place(first, new PointF(200, 200));
            DiagramNode b = Place(first, new PointF(400, 200));
            DiagramView view = CurrentView(first);
            Assert.NotNull(view.CreateLink(a.GetRightPort(0), b.GetLeftPort(0)));
            // A preference changed before the save, changed back after it: the start reads the saved one.
            bool labelPorts = !GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts;
            GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts = labelPorts;

            Field<ToolStripMenuItem>(first.MainWindow, "saveToolStripMenuItem").PerformClick();
            Assert.True(Until(() => !view.GetModify()));
            GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts = !labelPorts;

            DiagramView again = CurrentView(Start());
            Assert.Equal(labelPorts, GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts);
            Assert.Equal(view.Device.ID, again.Device.ID);
            List<DiagramNode> nodes = again.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().ToList();
            Assert.Equal(new[] { a.UID, b.UID }, nodes.Select(n => n.UID).OrderBy(u => u == b.UID));
            DiagramLink wire = Assert.Single(again.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            Assert.Same(nodes.Single(n => n.UID == a.UID).GetRightPort(0), wire.FromPort);
            Assert.Same(nodes.Single(n => n.UID == b.UID).GetLeftPort(0), wire.ToPort);
        }

        [Fact]
        public void SheetsSavedWithCtrlSComeBackAtTheNextStart()
        {
            Program.Started first = Start();
            HostFrame frame = ((DesignerHost)first.Host).Frame;
            ProjectDrawView project = frame.Sheets.OfType<ProjectDrawView>().Single();
            string key = string.Empty, vals = string.Empty;
            Serializer.encode(ref key, new Dictionary<string, object>());
            Serializer.encode(ref vals, new List<Dictionary<string, object>>());
            Assert.True(first.Receiver.request(Common.GuidCreator.NewGuid(), "view_cmd:add_restore_device", key, vals));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));

            // A component placed on the DME's sheet, as a drop places it.
            Assert.True(Send(first, "designer_show_device_sheet", frame.CurrentSheet));
            DMEDrawView dme = frame.Sheets.OfType<DMEDrawView>().Single();
            var kinds = ((DBDevice)DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME")).GetProcessorComponents(dme.ModelName);
            var placed = new List<Dictionary<string, object>>();
            Assert.Contains(kinds, kind =>
            {
                placed.Clear();
                var dropped = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "object_db_key", kind.DatabaseKey } } };
                return dme.GetAddObjectInfo(dropped, new PointF(100, 100), null, ref placed) && placed.Count == 1;
            });
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_objects_add",
                new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID }, { "cursor_point", Common.DesignerPoint.SimpleString(new PointF(100, 100)) } }, placed, dme);
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1 && !SequencerInstance.instance().IsExecuting()));

            Press(project, Keys.Control | Keys.S);
            Assert.True(Until(() => !project.IsModified() && !dme.IsModified()));

            Program.Started again = Start();
            HostFrame frameAgain = ((DesignerHost)again.Host).Frame;
            ProjectDrawView projectAgain = frameAgain.Sheets.OfType<ProjectDrawView>().Single();
            Assert.Equal(project.UniqueID, projectAgain.UniqueID);
            Assert.Equal(Nodes<DeviceNode>(project).Select(d => d.UniqueID).OrderBy(u => u), Nodes<DeviceNode>(projectAgain).Select(d => d.UniqueID).OrderBy(u => u));
            Assert.True(Send(again, "designer_show_device_sheet", frameAgain.CurrentSheet));
            DMEDrawView dmeAgain = frameAgain.Sheets.OfType<DMEDrawView>().Single();
            Assert.Equal(Nodes<ProcessorComponentNode>(dme).Single().UniqueID, Nodes<ProcessorComponentNode>(dmeAgain).Single().UniqueID);
        }

        [Fact]
        public void ExportedStyleIsReadBackByImport()
        {
            Program.Started started = Start();
            started.MainWindow.Show();
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            string file = Path.Combine(((DesignerHost)started.Host).Store.Root, "Lobby.mrxs");
            gdb.Sheet.BackgroundColor = Color.Khaki;

            AnswerFileDialog("Export Style", file);
            Field<ToolStripMenuItem>(started.MainWindow, "exportStyleToolStripMenuItem").PerformClick();
            Assert.True(File.Exists(file));

            // The current style changed and kept: only the imported file brings Khaki back.
            gdb.Sheet.BackgroundColor = Color.White;
            Assert.True(gdb.StyleSave(gdb.Application.StylePath));
            AnswerFileDialog("Import Style", file);
            Field<ToolStripMenuItem>(started.MainWindow, "importStyleToolStripMenuItem").PerformClick();
            Assert.Equal(Color.Khaki.ToArgb(), gdb.Sheet.BackgroundColor.ToArgb());
        }
    }
}
