/*
 * Defines enums that number the positions of the main window's left and right side panels.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;
using Designer.Widget;
using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
    public partial class MainWindow : Form
    {
        enum LEFT_SIDE_INDEX
        {
            COMPONENTS,
            PRM_GROUP,
            LINK_GROUP,
            CPT_LINK,
            /// <summary>
            /// NUM comes last, so its value is 4, the count of left-side entries before it.
            /// </summary>
            NUM,
        }
        enum RIGHT_SIDE_INDEX
        {
            PROPERTIES,
            PARAMETERS,
            DEBUG,
            /// <summary>
            /// Likewise NUM equals 3, the count of right-side entries.
            /// </summary>
            NUM,
        }
    }
}
