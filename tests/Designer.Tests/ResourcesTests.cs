using System.Drawing;
using System.Resources;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The resources the forms read are built into the program.</summary>
    public class ResourcesTests
    {
        [Fact]
        public void MainWindowMenusCarryTheirCaptions()
        {
            // The resources ComponentResourceManager(typeof(MainWindow)) reads in InitializeComponent.
            var window = new ResourceManager("Designer.UI.MainWindow", typeof(Designer.Properties.Resources).Assembly);
            Assert.Equal("&File", window.GetString("fileToolStripMenuItem.Text"));
            // ToolStripMenuItem_BirdEyeView_Click picks the bird's-eye state by these captions.
            Assert.Equal("Floating", window.GetString("ToolStripMenuItem_birdwindow.Text"));
            Assert.Equal("Docking", window.GetString("ToolStripMenuItem_birdDock.Text"));
            Assert.Equal("Hide", window.GetString("ToolStripMenuItem_BirdHide.Text"));

            // MainWindow fetches the side panel images by name.
            Assert.IsAssignableFrom<Image>(Designer.Properties.Resources.ResourceManager.GetObject("COMPONENT_ON"));
        }
    }
}
