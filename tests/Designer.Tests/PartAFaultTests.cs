/*
 * Checks diagram and Properties panel behaviour on a started program. Each test begins with two
 * PEQ nodes, at (200, 200) and (300, 400), on the current device view. A Tap wrapping the host is
 * set as the ConnecterInterface instance, and its Sent list is searched for the commands the
 * program sends. Menu commands are clicked through the main window's private menu items, and tests
 * that change the diagram wait for the SequenceManager to stop executing before checking nodes,
 * wires or sent commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.ObjectInsert;
using Designer.UI;
using Designer.Widget.PropertyGrid;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Faults seen in the main window's diagram and Properties panel, tried as a person does:
    /// the program wired to the host stand-in, two PEQ components on the current device diagram.
    /// </summary>
    public class PartAFaultTests : TestHost
    {
        private readonly Program.Started m_started;
        private readonly Tap m_tap;
        private readonly DiagramView m_view;
        private readonly DiagramNode m_a;
        private readonly DiagramNode m_b;

        public PartAFaultTests()
        {
            m_started = Start();
            // The Tap is installed before the window is shown and before the nodes are placed, so
            // the placing happens with it in place.
            m_tap = new Tap((IObject)m_started.Host);
            ConnecterInterface.setInstance(m_tap);
            m_started.MainWindow.Show();
            m_view = CurrentView(m_started);
            m_a = PlacePeq(m_view, new PointF(200, 200));
            m_b = PlacePeq(m_view, new PointF(300, 400));
        }

        /// <summary>
        /// Finds the main window's menu item by its field name and clicks it as a user would.
        /// </summary>
        private void Click(string menuItem)
        {
            Field<ToolStripMenuItem>(m_started.MainWindow, menuItem).PerformClick();
        }

        /// <summary>
        /// True once the database's SequenceManager has no command running. It is paired with node
        /// counts so that checks wait for the whole command to finish.
        /// </summary>
        private bool Idle()
        {
            return !((Sequence.SequenceManager)m_started.LocalDatabase.GetControllerObject(typeof(Sequence.SequenceManager))).IsExecuting();
        }

        private List<DiagramNode> Nodes()
        {
            // GetComponentObjects(false) plus the DiagramNode filter keeps only component nodes,
            // so wires are not counted.
            return m_view.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().ToList();
        }

        [Fact]
        public void AWireFromAComponentToItsOwnInputIsRefused()
        {
            // Ports are taken at index 0 on each side: a's output to a's own input is invalid,
            // while a's output to b's input is valid.
            DiagramPort output = (DiagramPort)m_a.GetRightPort(0);
            Assert.False(output.IsValidLink(m_a.GetLeftPort(0)));
            Assert.True(output.IsValidLink(m_b.GetLeftPort(0)));
        }

        [Fact]
        public void DeletingAWiredComponentTakesItsWiresAndUndoBringsThemBack()
        {
            // Creates the wire from a to b inside a view transaction named "New Link".
            m_view.StartTransaction();
            IGoLink wire = m_view.CreateLink(m_a.GetRightPort(0), m_b.GetLeftPort(0));
            m_view.FinishTransaction("New Link");
            m_view.Selection.Select(m_a);
            Click("deleteToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 1 && Idle()));
            // After the delete, the wire belongs to no document and b's input has no links left.
            Assert.Null(wire.GoObject.Document);
            Assert.Equal(0, m_b.GetLeftPort(0).LinksCount);

            Click("undoToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 2 && Idle()));
            // Undo must restore the same wire object, back in the view's document and ending at
            // b's input again.
            Assert.Same(m_view.Document, wire.GoObject.Document);
            Assert.Same(m_b.GetLeftPort(0), wire.ToPort);
        }

        [Fact]
        public void APastedComponentGetsItsOwnUidNumberAndLabel()
        {
            m_view.Selection.Select(m_a);
            Click("copyToolStripMenuItem");
            // The copy must finish before the paste, so that the paste finds the copied data.
            Assert.True(Until(Idle));
            Click("pasteToolStripMenuItem");
            Assert.True(Until(() => Nodes().Count == 3 && Idle()));
            // The pasted node is the one that is neither a nor b.
            DiagramNode copy = Nodes().Single(n => n != m_a && n != m_b);
            Assert.NotEqual(Guid.Empty, copy.UID);
            Assert.NotEqual(m_a.UID, copy.UID);
            // No other node may share the copy's number or its label text.
            Assert.DoesNotContain(Nodes(), n => n != copy && (n.No == copy.No || n.Label.Text == copy.Label.Text));
            // Sent must contain an "add cmd_Cpts " command that names the copy's UID in braces
            // format.
            Assert.Contains(m_tap.Sent, s => s.StartsWith("add cmd_Cpts ") && s.Contains(copy.UID.ToString("B")));
        }

        [Fact]
        public void SelectAllEnablesTheToolBarsUnselectAll()
        {
            m_view.Selection.Clear();
            Click("selectAllToolStripMenuItem");
            // After Select All, the selection count equals the document's object count.
            Assert.Equal(m_view.Document.Count, m_view.Selection.Count);
            // toolStripBtn_UnSelectAll is a non-public property, so it is read through reflection.
            ToolStripButton unselect = (ToolStripButton)typeof(MainWindow).GetProperty("toolStripBtn_UnSelectAll", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_started.MainWindow);
            Assert.True(unselect.Enabled);
        }

        [Fact]
        public void ChangingAComponentsFormInThePropertiesPanelChangesTheComponent()
        {
            // The timer is armed before EditValue because EditValue opens the dialog. Its tick
            // picks the second entry in the dialog's list and presses the accept button.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                ObjectInsertDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<ObjectInsertDialog>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    // Index 1 is the second entry, which is expected to be the form "1ch 2Band".
                    All(dialog).OfType<ListBox>().Single().SelectedIndex = 1;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            // The context carries the node's info and a CustomDesc over its "Type" property, which
            // is what the editor receives.
            var context = new Context(m_a.Info, new CustomDesc(TypeDescriptor.GetProperties(m_a.Info)["Type"], m_started.LocalDatabase));

            // EditValue is called with a null provider and returns the name of the chosen form.
            object form = new ComponentTypeEditor().EditValue(context, null, m_a.Info.Type);
            Assert.Equal("1ch 2Band", form);
            Assert.Equal("1ch 2Band", m_a.Type);
            // The band count is read from the component's details and counts as 0 when there is no
            // "band" key; it must be 2.
            Assert.Equal(2, m_a.Component.Ditail.ContainsKey("band") ? int.Parse(m_a.Component.Ditail["band"]) : 0);
        }

        [Fact]
        public void TypingABackgroundOpacityInThePropertiesPanelChangesTheComponent()
        {
            // Selecting the node and raising SelectionFinished puts its info into the Properties
            // panel's grid.
            m_view.Selection.Select(m_a);
            m_view.RaiseSelectionFinished();
            PropertiesPanel panel = Field<PropertiesPanel>(m_started.MainWindow, "m_propertiesPanel");
            propertyGrid grid = (propertyGrid)typeof(PropertiesPanel).GetField("propertyGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            // The "Background Color" row sits two levels below the grid's root, so one level of
            // child items is flattened before searching.
            GridItem back = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "Background Color");
            back.Expanded = true;
            GridItem opacity = back.GridItems["Opacity"];

            // What the grid does with a typed value: set the row, then tell the grid it changed.
            opacity.PropertyDescriptor.SetValue(back.Value, (byte)100);
            typeof(propertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(opacity, (byte)255) });
            // The node's background alpha must now be the typed 100.
            Assert.Equal(100, m_a.Info.BackColor.A);
        }

        [Fact]
        public void MovingTheMouseWithATextStampFollowsTheMouse()
        {
            ComponentPanel components = Field<ComponentPanel>(m_started.MainWindow, "m_componentPanel");
            // StartStamp is non-public and must return true for the "Text" item.
            Assert.True((bool)typeof(ComponentPanel).GetMethod("StartStamp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(components, new object[] { "Text" }));
            // Sends a mouse move at (400, 300) to the view through the Mouse helper.
            Mouse(m_view, "OnMouseMove", new PointF(400, 300));
            GoObject preview = Field<ClickCreateTool>(m_view, "m_clickCreateTool").Prototype;
            Assert.IsType<DiagramTextNode>(preview);
            // The stamp's preview must be a text node whose location is the mouse point.
            Assert.Equal(new PointF(400, 300), preview.Location);
        }
    }
}
