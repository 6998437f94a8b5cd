/*
 * Drives saving and loading through the program as a person would. Each test starts the program,
 * changes a diagram, sheet or style, saves it through a menu item, Ctrl+S or the document's own
 * Save, and then starts again to check what the new start reads back. Until pumps Forms events
 * while the saves' timers and sequences finish. AnswerFileDialog answers a file dialog from timer
 * ticks that fire while the menu click that shows the dialog is still running. Two tests work on
 * files directly: a sheet file must be closed and its load ended whether it decodes or not, and a
 * failed save must leave the older file in place.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Designer.Database;
using Designer.Diagram;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Saving and loading through the host: the program wired to the host stand-in (whose store
    /// lives in the test's own folder), saved as a person saves, then started again as after a
    /// restart.
    /// </summary>
    public class SaveLoadJobTests : TestHost
    {
        /// <summary>Answers the next file dialog with the given file, once it is shown.</summary>
        private static void AnswerFileDialog(string title, string file)
        {
            // A Forms timer ticks on the UI thread's message loop, so it can fire while the
            // caller's menu click is still inside the dialog; it checks every 50 ms.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Looks among the open forms for a visible one whose caption equals the title
                // exactly; until one appears, each tick does nothing and the timer keeps running.
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog != null)
                {
                    // Stopped before answering so a later tick cannot act on this dialog twice or
                    // on another dialog with the same title.
                    timer.Stop();
                    // The file name goes into the first editable combo box (DropDown, not
                    // DropDownList) found at any depth under the dialog, and then the dialog's
                    // accept button is clicked.
                    All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        [Fact]
        public void MainWindowSavedComesBackAtTheNextStart()
        {
            Program.Started first = Restart();
            first.MainWindow.Show();
            DiagramView view = CurrentView(first);
            // Two PEQs 200 units apart on the same row, wired from a's first right port to b's
            // first left port; the restart must bring back both nodes and this one link.
            DiagramNode a = PlacePeq(view, new PointF(200, 200));
            DiagramNode b = PlacePeq(view, new PointF(400, 200));
            Assert.NotNull(view.CreateLink(a.GetRightPort(0), b.GetLeftPort(0)));
            // A preference changed before the save, changed back after it: the start reads the saved one.
            bool labelPorts = !GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts;
            GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts = labelPorts;

            Field<ToolStripMenuItem>(first.MainWindow, "saveToolStripMenuItem").PerformClick();
            Assert.True(Until(() => !view.GetModify()));
            // Flipped back only after the save has ended (the view is no longer modified), so a
            // start that kept the live value instead of reading the saved one would fail the
            // assert below.
            GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts = !labelPorts;

            // Restart unconnects the first start's host links before wiring a new start;
            // GlobalDatabaseInstance is then expected to hold what that new start read.
            DiagramView again = CurrentView(Restart());
            Assert.Equal(labelPorts, GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts);
            Assert.Equal(view.Device.ID, again.Device.ID);
            List<DiagramNode> nodes = again.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().ToList();
            // OrderBy on u == b.UID sorts false before true, so a's UID comes first and b's
            // second, whatever order the document returns them in.
            Assert.Equal(new[] { a.UID, b.UID }, nodes.Select(n => n.UID).OrderBy(u => u == b.UID));
            DiagramLink wire = Assert.Single(again.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            // Assert.Same requires the link to be attached to the very port objects of the
            // reloaded nodes, not just to ports with equal data.
            Assert.Same(nodes.Single(n => n.UID == a.UID).GetRightPort(0), wire.FromPort);
            Assert.Same(nodes.Single(n => n.UID == b.UID).GetLeftPort(0), wire.ToPort);
        }

        [Fact]
        public void SheetsSavedWithCtrlSComeBackAtTheNextStart()
        {
            Program.Started first = Restart();
            ProjectDrawView project = Sheet<ProjectDrawView>(first);
            RestoreDevices(first);
            // The host's two devices appear later, through its add_restore_device request, hence
            // the wait.
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 2));

            // A component placed on the DME's sheet, as a drop places it.
            DMEDrawView dme = DeviceSheet<DMEDrawView>(first);
            PlaceOne(dme);

            // Ctrl+S is pressed on the project sheet only, yet the wait requires the DME sheet to
            // be saved too, so one save covers both sheets.
            Press(project, Keys.Control | Keys.S);
            Assert.True(Until(() => !project.IsModified() && !dme.IsModified()));

            Program.Started again = Restart();
            ProjectDrawView projectAgain = Sheet<ProjectDrawView>(again);
            Assert.Equal(project.UniqueID, projectAgain.UniqueID);
            // Device ids are compared as sorted lists, so only the set of devices matters, not
            // their order on the sheet.
            Assert.Equal(Nodes<DeviceNode>(project).Select(d => d.UniqueID).OrderBy(u => u), Nodes<DeviceNode>(projectAgain).Select(d => d.UniqueID).OrderBy(u => u));
            DMEDrawView dmeAgain = DeviceSheet<DMEDrawView>(again);
            // Single on both sides also requires exactly one component on the DME sheet before and
            // after the restart.
            Assert.Equal(Nodes<ProcessorComponentNode>(dme).Single().UniqueID, Nodes<ProcessorComponentNode>(dmeAgain).Single().UniqueID);
        }

        [Fact]
        public void ExportedStyleIsReadBackByImport()
        {
            Program.Started started = Restart();
            started.MainWindow.Show();
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            string file = Path.Combine(Host(started).Store.Root, "Lobby.mrxs");
            // Khaki is set only on the live style before the export, so the exported file is the
            // one place that holds it.
            gdb.Sheet.BackgroundColor = Color.Khaki;

            // The answer is armed before the click because File.Exists is checked as soon as the
            // click returns.
            AnswerFileDialog("Export Style", file);
            Field<ToolStripMenuItem>(started.MainWindow, "exportStyleToolStripMenuItem").PerformClick();
            Assert.True(File.Exists(file));

            // The current style changed and kept: only the imported file brings Khaki back.
            gdb.Sheet.BackgroundColor = Color.White;
            // White is saved to the application's style path, so reading the current style back
            // would give White, never Khaki.
            Assert.True(gdb.StyleSave(gdb.Application.StylePath));
            AnswerFileDialog("Import Style", file);
            Field<ToolStripMenuItem>(started.MainWindow, "importStyleToolStripMenuItem").PerformClick();
            // Compared through ToArgb because a Color read from a file need not equal the named
            // Color.Khaki, only match its ARGB value.
            Assert.Equal(Color.Khaki.ToArgb(), gdb.Sheet.BackgroundColor.ToArgb());
        }

        [Fact]
        public void AFractionalGridSavedInTheStyleComesBackAtTheNextStart()
        {
            Restart();
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            // The grid in force before the test; the finally block puts it back so later tests in
            // the same process see it.
            SizeF before = gdb.Sheet.Grid;
            try
            {
                // Fractional sizes check that the style keeps the fraction; a value cut to whole
                // units, such as 12 by 7, would fail the assert after the restart.
                gdb.Sheet.Grid = new SizeF(12.5f, 7.5f);
                Assert.True(gdb.StyleSave(gdb.Application.StylePath));
                // Reset before the restart so that only the saved style can bring back 12.5 by
                // 7.5.
                gdb.Sheet.Grid = before;

                Restart();
                Assert.Equal(new SizeF(12.5f, 7.5f), GlobalDatabaseInstance.instance().Sheet.Grid);
            }
            finally
            {
                gdb.Sheet.Grid = before;
            }
        }

        [Fact]
        public void ASheetFileIsClosedAndTheLoadEndedOnceReadOrFoundNotToDecode()
        {
            Program.Started started = Start();
            ProjectDocument doc = (ProjectDocument)Sheet<ProjectDrawView>(started).Document;
            string file = Path.Combine(Host(started).Store.Root, "Config.bin");
            // Saved and loaded back first, giving a file the load can read.
            Assert.True(doc.Save(file, false));
            Assert.True(doc.Load(file));
            // Opening with FileShare.None fails if any handle to the file is still open, so this
            // succeeds only if Save and Load both closed it.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

            // Three bytes written over the saved sheet; the load is expected to reject them.
            File.WriteAllBytes(file, new byte[] { 0xC3, 0x28, 0xFF });
            Assert.False(doc.Load(file));
            // Loading must be false again after the failed load, so the document is not left
            // mid-load.
            Assert.False(doc.Loading);
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        /// <summary>A sheet whose data cannot be made, as when one of its objects fails to write.</summary>
        private class UnwritableDocument : DesignerDocument
        {
            /// <summary>
            /// Reports failure for any stream, so the file-level Save sees its data fail to be
            /// made.
            /// </summary>
            public override bool Save(Stream stream) { return false; }
        }

        [Fact]
        public void ASheetThatFailsToSaveLeavesTheFileItWouldReplace()
        {
            // A random file in the temp folder rather than the host store, since this test starts
            // no program.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bin");
            File.WriteAllText(file, "<Sheet/>");
            try
            {
                // The save is expected to return false and leave the file's earlier text
                // untouched.
                Assert.False(new UnwritableDocument().Save(file, true));
                Assert.Equal("<Sheet/>", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
