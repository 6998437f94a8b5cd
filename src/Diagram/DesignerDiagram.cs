/*
 * Declares two enums for diagram links: where a link's label sits (center, right or left) and
 * whether its route is manual or automatic.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using Designer.Database;
using Designer.Sequence;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Layout;
using Northwoods.Go.Xml;
using Application = System.Windows.Forms.Application;
using Clipboard = System.Windows.Forms.Clipboard;
using DataObject = System.Windows.Forms.DataObject;
using DialogResult = System.Windows.Forms.DialogResult;
using IDataObject = System.Windows.Forms.IDataObject;
using Point = System.Drawing.Point;

namespace Designer.Diagram {
    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in declared order, so an unset field of this
    /// type reads as Center.
    /// </summary>
    public enum LinkLabelLocation {
        Center,
        Right,
        Left
    }
    public enum LinkRouting {
        Manual,
        Automatic
    }
}
