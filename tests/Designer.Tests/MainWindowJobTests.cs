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
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The main window's menu jobs as a person does them: the program wired to the host stand-in
    /// (as StartTests), two PEQ components placed on the current device diagram, then the menu
    /// items clicked; dialogs are answered by finding the open form.
    /// </summary>
    public class MainWindowJobTests : IDisposable
    {
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        private readonly Program.Started m_started;
        private readonly Tap m_tap;
        private readonly DiagramView m_view;
        private readonly DiagramNode m_a;
        private readonly DiagramNode m_b;

        public MainWindowJobTests()
        {
            Assert.True(PartADescriptors.Load());
            m_started = Program.Wire(receiver => new DesignerHost(receiver, receiver));
            m_tap = new Tap((IObject)m_started.Host);
            ConnecterInterface.setInstance(m_tap);
            m_started.MainWindow.Show();
            m_view = (DiagramView)Field<DeviceTabControl>("deviceTabControl").GetCurrentView();
            m_a = Place(new PointF(200, 200));
            m_b = Place(new PointF(300, 400));
        }

        /// <summary>The host links are process-wide: the next test starts unconnected.</summary>
        public void Dispose()
        {
            Connector.ConnectorInterface.setInstance(null);
            ConnecterInterface.setInstance(null);
            m_started.MainWindow.Dispose();
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_started.MainWindow);
        }

        private void Click(string menuItem)
        {
            Field<ToolStripMenuItem>(menuItem).PerformClick();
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

        /// <summary>Answers the next dialog of type T with its accept button, once it is shown.</summary>
        private static void AnswerWhenShown<T>(Action<T> fill) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    fill(dialog);
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        private List<DiagramNode> Nodes()
        {
            return m_view.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().ToList();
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
            Assert.True(Until(() => m_view.Document.Contains(node) && !Manager().IsExecuting()));
            return node;
        }

        private Sequence.SequenceManager Manager()
        {
            return (Sequence.SequenceManager)m_started.LocalDatabase.GetControllerObject(typeof(Sequence.SequenceManager));
        }

        private void SelectBoth()
        {
            m_view.Selection.Select(m_a);
            m_view.Selection.Add(m_b);
        }

        [Fact]
        public void CopyThenPastePutsACopyInTheCurrentDiagram()
        {
            m_view.Selection.Select(m_a);
            Click("copyToolStripMenuItem");
            Assert.True(Until(() => !Manager().IsExecuting()));
            Click("pasteToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 3 && !Manager().IsExecuting()));
            DiagramNode copy = Nodes().Single(n => n != m_a && n != m_b);
            Assert.Equal("PEQ", copy.Category.DispName);
            Assert.NotEqual(m_a.UID, copy.UID);
        }

        [Fact]
        public void DeleteRemovesTheSelectionAndUndoBringsItBack()
        {
            m_view.Selection.Select(m_a);
            Click("deleteToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 1 && !Manager().IsExecuting()));
            Assert.Same(m_b, Nodes().Single());
            // The device's components follow what the host reports.
            Func<int> known = () => m_view.Device.Objects.Count(o => o.ID == m_a.UID);
            Assert.True(Until(() => known() == 0));

            Click("undoToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 2 && !Manager().IsExecuting()));
            Assert.Contains(Nodes(), n => n.UID == m_a.UID);
            Assert.True(Until(() => known() == 1));
        }

        [Fact]
        public void DuplicatePlacesACopyBesideTheSelection()
        {
            m_view.Selection.Select(m_b);
            Click("duplicateToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 3 && !Manager().IsExecuting()));
            DiagramNode copy = Nodes().Single(n => n != m_a && n != m_b);
            Assert.Equal("PEQ", copy.Category.DispName);
            Assert.NotEqual(m_b.Location, copy.Location);
        }

        [Fact]
        public void AlignLeftLinesUpTheSelectedNodes()
        {
            SelectBoth();
            Click("alignLeftSidesToolStripMenuItem");
            Assert.Equal(m_a.Icon.Left, m_b.Icon.Left);
        }

        [Fact]
        public void CreateUserDefinedBlockThenUnpackIt()
        {
            SelectBoth();
            AnswerWhenShown<UserBlockEditDialog>(d => { });
            Click("createUserDefinedBlockToolStripMenuItem");
            DiagramUserBlockNode block = Assert.IsType<DiagramUserBlockNode>(m_view.Selection.Primary);
            Assert.Same(block, m_a.Parent);
            Assert.Same(block, m_b.Parent);

            Click("unpackUserDefinedBlockToolStripMenuItem");
            Assert.Null(m_a.Parent);
            Assert.Null(m_b.Parent);
            Assert.False(m_view.Document.Contains(block));
        }

        [Fact]
        public void ParameterSetsAddSendsTheSetAndShowsItAfterTheHostsReply()
        {
            ParameterSetsPanel panel = Field<ParameterSetsPanel>("m_prmGroupPanel");
            AnswerWhenShown<textInputDialog>(d => d.textBox_value.Text = "Lobby");
            typeof(ParameterSetsPanel).GetMethod("toolStripButtonAddGroup_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(panel, new object[] { panel, EventArgs.Empty });

            Assert.Contains(m_tap.Sent, s => s.StartsWith("add cmd_venuePrmGroup ") && s.Contains("\"name\":\"Lobby\""));
            TreeView tree = (TreeView)typeof(ParameterSetsPanel).GetField("grpTreeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            Assert.True(Until(() => tree.Nodes.Cast<TreeNode>().Any(n => n.Text == "Lobby")));
        }

        [Fact]
        public void SaveAsksTheHostToSaveTheProject()
        {
            Click("saveToolStripMenuItem");
            Assert.Contains("set cmd_RequestSaveToView {\"type\":0}", m_tap.Sent);
        }

        /// <summary>The main window's link to the host, keeping what goes through as "verb command json".</summary>
        private class Tap : IObject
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
    }
}
