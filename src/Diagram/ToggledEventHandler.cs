namespace Designer.Diagram
{
    /// <summary>
    /// Handler of DesignerToolBarToggleButtonGroup.Toggled: the group and the button toggled.
    /// </summary>
    internal delegate void ToggledEventHandler(object sender, ToggleButtonGroupEventArgs e);
}
