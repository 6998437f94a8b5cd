/*
 * Builds a user defined block from two wired PEQ components in a freshly restarted program, saves
 * it through the File menu, restarts again and checks that the block, its components and its wire
 * load back with the same identities and settings. The Edit menu opens the block's dialog, so
 * AcceptWhenShown arms a WinForms timer that finds and accepts that dialog while the menu click is
 * still running. The test depends on this order: arm the timer, click the menu item, then read the
 * new block from the selection.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// User defined blocks of the main window's device diagram, made as a person makes them (the
    /// Edit menu's Create User Defined Block, its dialog accepted), saved with File > Save and
    /// started again as after a restart.
    /// </summary>
    public class UserBlockTests : TestHost
    {
        /// <summary>Accepts the next dialog of type T, once it is shown.</summary>
        private static void AcceptWhenShown<T>() where T : Form
        {
            // A Windows Forms timer ticks through the UI thread's message loop, so it keeps firing
            // while a modal dialog runs its own loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only a visible form of type T counts, so a form that exists but is not yet shown
                // is retried on a later tick.
                T dialog = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    // The timer is stopped before the click so only one dialog is accepted; if
                    // none ever appears, the timer keeps polling.
                    timer.Stop();
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        [Fact]
        public void BlockWithItsComponentsAndWireComesBackAfterSaveAndRestart()
        {
            Program.Started first = Restart();
            first.MainWindow.Show();
            DiagramView view = CurrentView(first);
            DiagramNode a = PlacePeq(view, new PointF(200, 200));
            DiagramNode b = PlacePeq(view, new PointF(400, 200));
            Assert.NotNull(view.CreateLink(a.GetRightPort(0), b.GetLeftPort(0)));
            view.Selection.Select(a);
            view.Selection.Add(b);
            // This is armed before the click because the next lines expect the block to exist when
            // PerformClick returns, so the dialog must be accepted during the click.
            AcceptWhenShown<UserBlockEditDialog>();
            Field<ToolStripMenuItem>(first.MainWindow, "createUserDefinedBlockToolStripMenuItem").PerformClick();
            DiagramUserBlockNode block = Assert.IsType<DiagramUserBlockNode>(view.Selection.Primary);
            // These values are set before saving so the asserts after restart show they came back
            // from the saved file.
            block.Info.SetLockMode(DiagramUserBlockNode.LOCK_MODE.ViewOnly);
            block.Info.SetExpand(false);

            Field<ToolStripMenuItem>(first.MainWindow, "saveToolStripMenuItem").PerformClick();
            // The test waits until the view no longer reports changes before restarting, so it
            // does not restart before the save is done.
            Assert.True(Until(() => !view.GetModify()));

            DiagramView again = CurrentView(Restart());
            DiagramUserBlockNode loaded = Assert.Single(again.DiagramDoc.GetTypeMatchObjects<DiagramUserBlockNode>());
            Assert.Equal(block.UID, loaded.UID);
            Assert.Equal(block.Info.Label, loaded.Info.Label);
            Assert.Equal(block.LeftPortsCount, loaded.LeftPortsCount);
            Assert.Equal(block.RightPortsCount, loaded.RightPortsCount);
            Assert.Equal(block.InputNodes.Count, loaded.InputNodes.Count);
            Assert.False(loaded.IsExpanded);
            Assert.Equal(DiagramUserBlockNode.LOCK_MODE.ViewOnly, loaded.LockMode);
            // After the restart the components are new objects, so they are matched by UID, and
            // both must be children of the loaded block.
            DiagramNode la = again.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().Single(n => n.UID == a.UID);
            DiagramNode lb = again.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().Single(n => n.UID == b.UID);
            Assert.Same(loaded, la.Parent);
            Assert.Same(loaded, lb.Parent);
            Assert.False(la.Visible);
            DiagramLink wire = Assert.Single(again.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            Assert.Same(loaded, wire.Parent);
            Assert.Same(la.GetRightPort(0), wire.FromPort);
            Assert.Same(lb.GetLeftPort(0), wire.ToPort);
            // The loaded node's Info must be the same object that the device's object table holds
            // under the UID in braced "B" GUID text.
            Assert.Same(la.Info, again.Device.Objects.FindInfo(a.UID.ToString("B")).NodeInfo);
        }
    }
}
