namespace Designer.UI
{
    /// <summary>
    /// A device diagram view (DiagramView) as the property grid editors take it from the device
    /// tab control's current view.
    /// </summary>
    public interface IDiagramView
    {
    }
}
