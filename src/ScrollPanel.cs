using System.Windows.Forms;

namespace Designer
{
    public class ScrollPanel : Panel
    {
        /// <summary>
        /// Fills its parent and scrolls automatically when children overflow.
        /// </summary>
        public ScrollPanel()
        {
            AutoScroll = true;
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Workaround to prevent Panel S-tricksing view back to the top
        /// http://stackoverflow.com/questions/1023286/winform-panels-scrollcontrolintoview-scrolls-to-top-when-clicking-on-tablepanel
        /// </summary>
        protected override System.Drawing.Point ScrollToControl(Control activeControl)
        {
            // Returning the current position instead of the focused child's location leaves the
            // view where it is, so focusing a child never scrolls the panel.
            return AutoScrollPosition;
        }
    }
}
