/*
 * Drops components onto the current device diagram of the started main window and answers each
 * insert dialog that appears. It checks sizes and the NonGap ANC limit. DropWithDialog starts a 50
 * ms timer before the drop, and the timer's tick picks radio buttons and presses OK. It then waits
 * for the component count to grow and returns the last node. The first test walks every
 * radio-button pair of five dialogs and places a 4x2 matrix mixer. The second places one NonGap
 * ANC Large and checks that both the drop check and the dialog refuse another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Memory;
using Designer.ObjectInsert;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The insert dialogs' sizes and the NonGap ANC limit, tried as a person does: the program wired
    /// to the host stand-in, components dropped from the palette onto the current device diagram.
    /// </summary>
    public class InsertSizeTests : TestHost
    {
        private readonly Program.Started m_started;
        private readonly DiagramView m_view;

        public InsertSizeTests()
        {
            // Each test gets its own started program and shown main window from the constructor,
            // and the view is whichever diagram is current at that moment.
            m_started = Start();
            m_started.MainWindow.Show();
            m_view = CurrentView(m_started);
        }

        /// <summary>A palette item dropped on the view; its insert dialog answered by choose, then OK.</summary>
        private DiagramNode DropWithDialog(string dispName, Action<ObjectInsertDialog> choose)
        {
            var timer = new Timer { Interval = 50 };
            // The tick stops the timer before answering, so a dialog is filled and accepted only
            // once even if it is still visible at the next tick.
            timer.Tick += (s, e) =>
            {
                ObjectInsertDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<ObjectInsertDialog>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    choose(dialog);
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            // The count taken before the drop is the baseline, so the wait below ends only when a
            // new component is in the document.
            int before = m_view.DiagramDoc.GetComponentObjects(false).Count;
            // The data object wraps a TreeNode whose text is the palette item's display name; this
            // is what the private drop handler is given here.
            var drop = new DragEventArgs(new DataObject(new TreeNode(dispName)), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            typeof(DiagramView).GetMethod("DoExternalDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_view, new object[] { drop });
            // The timer is disposed once the drop returns; if no dialog appeared, it keeps ticking
            // until this point.
            timer.Dispose();
            Assert.True(Until(() => m_view.DiagramDoc.GetComponentObjects(false).Count > before));
            // The new node is taken to be the last component object, so this relies on the
            // document listing it after the existing ones.
            return m_view.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().Last();
        }

        private static void Check(Control dialog, string radio)
        {
            All(dialog).OfType<RadioButton>().Single(r => r.Name == radio).Checked = true;
        }

        [Fact]
        public void EverySizeAnInsertDialogOffersPlacesItsComponent()
        {
            foreach (string dispName in new[] { "Fader", "Auto Mixer", "Matrix Mixer", "Router", "Source Selector" })
            {
                using (var dialog = new ObjectInsertDialog(Utility.findCategory(dispName), ObjectInsertDialog.CALL_TYPE.NORMAL, new Dictionary<string, int>()))
                {
                    // Each pair of buttons from the dialog's button groups (one group: each button).
                    var groups = All(dialog).OfType<RadioButton>().GroupBy(r => r.Parent).Select(g => g.ToList()).ToList();
                    foreach (RadioButton first in groups[0])
                    {
                        foreach (RadioButton second in groups.Count > 1 ? groups[1] : new List<RadioButton> { first })
                        {
                            first.Checked = true;
                            // The first choice can disable buttons in the second group; such a
                            // pair is not offered, so it is skipped.
                            if (!second.Enabled)
                            {
                                continue;
                            }
                            second.Checked = true;
                            Component chosen = dialog.GetComponent();
                            Assert.True(chosen != null, dispName + " " + first.Text + " " + second.Text);
                            // For every offered pair, the name the dialog reports must match the
                            // name of the component it returns.
                            Assert.Equal(chosen.Name, dialog.GetComponentName());
                        }
                    }
                }
            }

            // radio_in4 and radio_out2 choose 4 inputs and 2 outputs, which the node shows as type
            // 4x2 with 4 left and 2 right ports.
            DiagramNode node = DropWithDialog("Matrix Mixer", d => { Check(d, "radio_in4"); Check(d, "radio_out2"); });
            Assert.Equal("4x2", node.Type);
            Assert.Equal(4, node.LeftPortsCount);
            Assert.Equal(2, node.RightPortsCount);
        }

        [Fact]
        public void ASecondNonGapANCLargeIsRefusedPastTheCategorysLimit()
        {
            DiagramNode large = DropWithDialog("NonGap ANC", d => Check(d, "radio_long"));
            Assert.Equal("Large", large.Type);

            // The drop's own check, as a drag over the diagram asks it: 4 size units are placed.
            MethodInfo canAdd = typeof(DiagramView).GetMethod("CanAddObject", BindingFlags.Instance | BindingFlags.NonPublic);
            // The private check a drag over the diagram makes is called directly; with one Large
            // already placed, a NonGap ANC at 10,10 must be refused.
            Assert.False((bool)canAdd.Invoke(m_view, new object[] { "NonGap ANC", new Point(10, 10), false }));

            // The insert dialog, given the diagram's counts, offers no second Large.
            Dictionary<string, int> counts;
            // The counts are taken from the diagram's document and handed to the dialog, which
            // uses them to disable sizes past the limit.
            Utility.GetComponentTotalCount(out counts, m_view.DiagramDoc);
            using (var dialog = new ObjectInsertDialog(large.Category, ObjectInsertDialog.CALL_TYPE.NORMAL, counts))
            {
                Assert.False(All(dialog).OfType<RadioButton>().Single(r => r.Name == "radio_long").Enabled);
            }
        }
    }
}
