using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The resources the forms read are built into the program.</summary>
    public class ResourcesTests
    {
        [Fact]
        public void MainWindowMenusCarryTheirCaptions()
        {
            Assert.True(PartADescriptors.Load());
            // InitializeComponent reads the captions through ComponentResourceManager(typeof(MainWindow)).
            using (var window = new MainWindow(new LocalDatabase(null, 0)))
            {
                List<ToolStripMenuItem> top = TestHost.All(window).OfType<MenuStrip>().First().Items.OfType<ToolStripMenuItem>().ToList();
                Assert.Equal("&File", top[0].Text);

                // ToolStripMenuItem_BirdEyeView_Click picks the bird's-eye state by these captions.
                ToolStripMenuItem birdsEye = top.SelectMany(i => i.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.DropDownItems.OfType<ToolStripMenuItem>().Any(s => s.Text == "Docking"));
                Assert.Equal(new[] { "Floating", "Docking", "Hide" }, birdsEye.DropDownItems.OfType<ToolStripMenuItem>().Select(s => s.Text).ToArray());
            }

            // MainWindow fetches the side panel images by name.
            Assert.IsAssignableFrom<Image>(Designer.Properties.Resources.ResourceManager.GetObject("COMPONENT_ON"));
        }
    }
}
