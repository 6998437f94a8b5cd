/*
 * Clicks main-window menu items on a diagram holding two PEQ nodes and checks both the diagram and
 * what is sent to the host. The constructor starts the program and wraps its host in a Tap,
 * installed as the connector instance so m_tap.Sent records outgoing commands. It then shows the
 * window and places the nodes. Most tests wait until the node count changes and the sequence
 * manager is idle before checking results. Dialogs are answered by a timer that looks for the open
 * form and presses its accept button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Designer.Core;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The main window's menu jobs as a person does them: the program wired to the host stand-in
    /// (as StartTests), two PEQ components placed on the current device diagram, then the menu
    /// items clicked; dialogs are answered by finding the open form.
    /// </summary>
    public class MainWindowJobTests : TestHost
    {
        private readonly Program.Started m_started;
        private readonly Tap m_tap;
        private readonly DiagramView m_view;
        private readonly DiagramNode m_a;
        private readonly DiagramNode m_b;

        public MainWindowJobTests()
        {
            m_started = Start();
            // The Tap is installed before the window is shown, so commands sent by the window and
            // its panels pass through it.
            m_tap = new Tap((IObject)m_started.Host);
            ConnecterInterface.setInstance(m_tap);
            m_started.MainWindow.Show();
            m_view = CurrentView(m_started);
            // The two nodes are placed at different points, so align and duplicate have distinct
            // positions to compare.
            m_a = PlacePeq(m_view, new PointF(200, 200));
            m_b = PlacePeq(m_view, new PointF(300, 400));
        }

        private void Click(string menuItem)
        {
            Field<ToolStripMenuItem>(m_started.MainWindow, menuItem).PerformClick();
        }

        /// <summary>Answers the next dialog of type T with its accept button, once it is shown.</summary>
        private static void AnswerWhenShown<T>(Action<T> fill) where T : Form
        {
            // The timer is started before the menu click so it can find and answer the dialog
            // while the click is still running.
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

        private Sequence.SequenceManager Manager()
        {
            // The manager is looked up on each call through the local database rather than kept in
            // a field.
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
            // Paste is clicked only after the copy job has finished executing.
            Assert.True(Until(() => !Manager().IsExecuting()));
            Click("pasteToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 3 && !Manager().IsExecuting()));
            DiagramNode copy = Nodes().Single(n => n != m_a && n != m_b);
            Assert.Equal("PEQ", copy.Category.DispName);
            // The copy is a new node with its own UID, not the source node.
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
            // The positions are compared at once, without waiting.
            Assert.Equal(m_a.Icon.Left, m_b.Icon.Left);
        }

        [Fact]
        public void CreateUserDefinedBlockThenUnpackIt()
        {
            SelectBoth();
            // The block dialog is accepted as shown, with no field changed.
            AnswerWhenShown<UserBlockEditDialog>(d => { });
            Click("createUserDefinedBlockToolStripMenuItem");
            DiagramUserBlockNode block = Assert.IsType<DiagramUserBlockNode>(m_view.Selection.Primary);
            Assert.Same(block, m_a.Parent);
            Assert.Same(block, m_b.Parent);

            Click("unpackUserDefinedBlockToolStripMenuItem");
            Assert.Null(m_a.Parent);
            Assert.Null(m_b.Parent);
            // Unpacking must clear both nodes' parent and also remove the block itself from the
            // document.
            Assert.False(m_view.Document.Contains(block));
        }

        [Fact]
        public void ParameterSetsAddSendsTheSetAndShowsItAfterTheHostsReply()
        {
            ParameterSetsPanel panel = Field<ParameterSetsPanel>(m_started.MainWindow, "m_prmGroupPanel");
            AnswerWhenShown<textInputDialog>(d => d.textBox_value.Text = "Lobby");
            Press(panel, "toolStripButtonAddGroup_Click");

            // The add goes out as an add command whose values carry the name Lobby, while the tree
            // shows the new set only later, so the tree is polled.
            Assert.Contains(m_tap.Sent, s => s.StartsWith("add cmd_venuePrmGroup ") && s.Contains("\"name\":\"Lobby\""));
            TreeView tree = Field<TreeView>(panel, "grpTreeView");
            Assert.True(Until(() => tree.Nodes.Cast<TreeNode>().Any(n => n.Text == "Lobby")));
        }

        [Fact]
        public void SaveAsksTheHostToSaveTheProject()
        {
            Click("saveToolStripMenuItem");
            // The exact string is matched: a set of cmd_RequestSaveToView with type 0 as its
            // values.
            Assert.Contains("set cmd_RequestSaveToView {\"type\":0}", m_tap.Sent);
        }

        [Fact]
        public void ControlDraggingTheSelectionCopiesTheValuesToTheCopy()
        {
            m_view.Selection.Select(m_b);
            // The selection is copied 100 to the right along x, by the same call a control-drag
            // makes.
            m_view.CopySelection(m_view.Selection, new SizeF(100, 0), false);
            Assert.True(Until(() => Nodes().Count == 3 && !Manager().IsExecuting()));
            DiagramNode copy = Nodes().Single(n => n != m_a && n != m_b);
            // The copy's values must be sent in a cmd_CptVals set that names the copy's UID.
            Assert.Contains(m_tap.Sent, s => s.StartsWith("set cmd_CptVals ") && s.Contains(copy.UID.ToString()));
        }
    }
}
