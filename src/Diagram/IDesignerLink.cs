namespace Designer.Diagram
{
    /// <summary>
    /// A link on the sheet, carrying where its label sits and how the link is routed.
    /// </summary>
    interface IDesignerLink : IDesignerObject
    {
        /// <summary>
        /// リンクのラベル位置
        /// </summary>
        LinkLabelLocation LabelLocation { get; set; }

        /// <summary>
        /// リンクの経路
        /// </summary>
        LinkRouting LinkRouting { get; set; }
    }
}
