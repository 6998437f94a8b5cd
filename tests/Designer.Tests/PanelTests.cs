using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The main window's panels and dialogs.</summary>
    public partial class PanelTests
    {
        [Fact]
        public void NameDialogRefusesAnEmptyOrATakenName()
        {
            using (var dialog = new textInputDialog("Parameter Set", "Name", new List<string> { "Param. Set(1)" }, "Param. Set(2)", false))
            {
                Assert.True(dialog.button_ok.Enabled);
                Assert.Equal("Param. Set(2)", dialog.textValue());

                dialog.textBox_value.Text = "  ";
                Assert.False(dialog.button_ok.Enabled);

                // Taken names are compared without case, as the default names are made.
                dialog.textBox_value.Text = "param. set(1)";
                Assert.False(dialog.button_ok.Enabled);
                Assert.Equal(Properties.Resources.SAME_NAME_USED, dialog.label_message.Text);

                // OK pressed anyway (Enter) does not close the dialog with a taken name.
                dialog.button_ok.PerformClick();
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }
        }
    }
}

// Needs the main window's classes in the build (LocalDatabase, DiagramView, DeviceTabControl,
// MainWindow: issues 6 to 8) and PartADescriptors (PartADataTests.cs). Remove this #if once they
// compile.
#if PANELS_IN_BUILD
namespace Designer.Tests
{
    using Designer.Memory;

    public partial class PanelTests
    {
        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void ComponentPaletteListsTheLoadedCategoriesByGroup()
        {
            Assert.True(PartADescriptors.Load());
            using (var panel = new ComponentPanel())
            {
                panel.Setup(new LocalDatabase(null, 0));
                List<TreeNode> groups = panel.treeView.Nodes.Cast<TreeNode>().ToList();

                TreeNode filter = groups.Single(n => n.Text == "Filter");
                Assert.Contains("PEQ", filter.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // The slot in/out categories are placed together, as the view's SLOT.
                List<string> io = groups.Single(n => n.Text == "Input/Output").Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
                Assert.Contains("SLOT", io);
                Assert.DoesNotContain("Slot In", io);
                // The objects that are no category are offered too.
                Assert.Contains("Text", groups.Select(n => n.Text));
            }
        }

        [Fact]
        public void MainWindowMenusCarryTheirCaptions()
        {
            Assert.True(PartADescriptors.Load());
            using (var window = new MainWindow(new LocalDatabase(null, 0)))
            {
                MenuStrip menu = All(window).OfType<MenuStrip>().First();
                List<ToolStripMenuItem> top = menu.Items.OfType<ToolStripMenuItem>().ToList();
                Assert.Equal("&File", top[0].Text);

                // ToolStripMenuItem_BirdEyeView_Click picks the bird's-eye state by these captions.
                var birdsEye = top.SelectMany(i => i.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.DropDownItems.Count == 3 && i.DropDownItems.OfType<ToolStripMenuItem>().Any(s => s.Text == "Docking"));
                Assert.Equal(new[] { "Floating", "Docking", "Hide" }, birdsEye.DropDownItems.OfType<ToolStripMenuItem>().Select(s => s.Text.Replace("&", "")).ToArray());
            }
        }
    }
}
#endif
