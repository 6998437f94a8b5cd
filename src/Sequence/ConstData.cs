namespace Designer.Sequence
{
    // Texts and names used by the main-window copy and cut sequences.

    public static class ConstData
    {
        /// <summary>
        /// Message box caption.
        /// </summary>
        public const string TITLE = UiDefine.MRX_DESIGNER;
        /// <summary>
        /// The paging category ID (upper case, as the copy compares it).
        /// </summary>
        public const string CATEGORY_PAGING = Memory.Category.GUID_PAGING;
    }
}
