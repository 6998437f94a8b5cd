/*
 * Defines cloneable contracts for diagram element data. The base contract holds a label, location
 * and size. The node contract adds a type string, a font and a resize that goes through undo.
 */
using System;
using System.Drawing;

namespace Designer.Core
{
    public interface IDiagramInfo : ICloneable
    {
        string Label { get; set; }
        Point Location { get; set; }
        Size Size { get; set; }
        void SetSize(Size size);
        int GetSubHint(string propertyName);
    }

    public interface IDiagramNodeInfo : IDiagramInfo, ICloneable
    {
        string Type { get; set; }
        Font Font { get; set; }
        void SetSizeUndo(Size size);
    }
}
