/*
 * Restarts the program against the host and drops a Matrix Mixer on the current device diagram,
 * answering the insert dialog with 8x8. It then changes the mixer's Form to 4x2 through the
 * Properties panel's editor. A Tap becomes the host link only after the drop settles, so Holds
 * sees only the cmd_CptChange sets from the form change, undo and redo. Saving and restarting
 * checks that 4x2 was stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Core;
using Designer.ObjectInsert;
using Designer.UI;
using Designer.Widget.PropertyGrid;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Undo and redo of a Form change made in the Properties panel, tried as a person does: the
    /// program wired to the host stand-in, a Matrix Mixer dropped on the current device diagram.
    /// </summary>
    public class FormUndoTests : TestHost
    {
        private Tap m_tap;

        /// <summary>The next insert dialog answered with the given inputs and outputs, then OK.</summary>
        private static void Answer(string inputs, string outputs)
        {
            // A WinForms timer ticks every 50 ms until a visible insert dialog exists. It then
            // checks radio_in and radio_out plus the given counts and presses OK. It is armed
            // before the step that shows the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                ObjectInsertDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<ObjectInsertDialog>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    All(dialog).OfType<RadioButton>().Single(r => r.Name == "radio_in" + inputs).Checked = true;
                    All(dialog).OfType<RadioButton>().Single(r => r.Name == "radio_out" + outputs).Checked = true;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        /// <summary>The node is the named component, with its ports, and the host was last told of that component.</summary>
        private void Holds(DiagramNode node, string form, int inputs, int outputs)
        {
            Assert.True(Until(() => m_tap.Sent.Any(s => s.StartsWith("set "))));
            Assert.Equal("Matrix Mixer " + form, node.Component.Name);
            Assert.Equal(form, node.Type);
            Assert.Equal(inputs, node.LeftPortsCount);
            Assert.Equal(outputs, node.RightPortsCount);
            // The port count equals inputs plus outputs, so no ports of the old form remain on the
            // node.
            Assert.Equal(inputs + outputs, node.OfType<DiagramPort>().Count());
            // Exactly one set must have been sent since the last Clear. Clearing afterwards lets
            // the next Holds see only its own step.
            string sent = Assert.Single(m_tap.Sent, s => s.StartsWith("set "));
            Assert.StartsWith("set cmd_CptChange ", sent);
            Assert.Contains("Matrix Mixer " + form, sent);
            Assert.Contains(node.UID.ToString("B"), sent);
            m_tap.Sent.Clear();
        }

        [Fact]
        public void UndoAndRedoOfAFormChangePutBackTheComponentAndTellTheHost()
        {
            Program.Started started = Restart();
            started.MainWindow.Show();
            DiagramView view = CurrentView(started);
            Answer("8", "8");
            var drop = new DragEventArgs(new DataObject(new TreeNode("Matrix Mixer")), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            // DoExternalDrop is non-public, so it is called by reflection, with a TreeNode named
            // Matrix Mixer as the dragged data.
            typeof(DiagramView).GetMethod("DoExternalDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { drop });
            Assert.True(Until(() => view.DiagramDoc.GetComponentObjects(false).Count == 1));
            DiagramNode node = view.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().Single();
            // The Tap goes in only once the SequenceManager stops executing, so sets from the drop
            // itself are not recorded.
            Assert.True(Until(() => !((Sequence.SequenceManager)started.LocalDatabase.GetControllerObject(typeof(Sequence.SequenceManager))).IsExecuting()));
            m_tap = new Tap((IObject)started.Host);
            ConnecterInterface.setInstance(m_tap);

            // The Properties panel's Form row.
            Answer("4", "2");
            // The Context pairs the node's Info with its Type property, described against the
            // local database. EditValue must return the new form, 4x2.
            var context = new Context(node.Info, new CustomDesc(TypeDescriptor.GetProperties(node.Info)["Type"], started.LocalDatabase));
            Assert.Equal("4x2", new ComponentTypeEditor().EditValue(context, null, node.Info.Type));
            Holds(node, "4x2", 4, 2);

            // Undo and redo go through the main window's menu items, read from its fields by name.
            Field<ToolStripMenuItem>(started.MainWindow, "undoToolStripMenuItem").PerformClick();
            Holds(node, "8x8", 8, 8);
            Field<ToolStripMenuItem>(started.MainWindow, "redoToolStripMenuItem").PerformClick();
            Holds(node, "4x2", 4, 2);

            Field<ToolStripMenuItem>(started.MainWindow, "saveToolStripMenuItem").PerformClick();
            Assert.True(Until(() => !view.GetModify()));
            // Restart builds the program again from what was saved. The single node must come back
            // as 4x2 with its ports.
            DiagramNode again = CurrentView(Restart()).DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().Single();
            Assert.Equal("Matrix Mixer 4x2", again.Component.Name);
            Assert.Equal("4x2", again.Type);
            Assert.Equal(4, again.LeftPortsCount);
            Assert.Equal(2, again.RightPortsCount);
        }
    }
}
