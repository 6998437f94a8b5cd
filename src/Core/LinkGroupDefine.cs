namespace Designer.Core
{
    /// <summary>
    /// Kind of a parameter link group as sent in "linkType" of cmd_venueLinkGroup. A group made
    /// from the panel starts as a plain parameter link; it takes the link type of the first
    /// parameters added to it (CmdAttrVal.MAPI_LINK_TYPE, 0 while still undefined).
    /// </summary>
    public enum LinkType : int
    {
        LT_PRM_SYNC = 0,
    }

    /// <summary>
    /// How a link group moves its members ("linkMode" of cmd_venueLinkGroup); a new group
    /// latches.
    /// </summary>
    public enum LinkMode : int
    {
        LM_LATCH = 0,
    }

    /// <summary>
    /// What cmd_LinkGroupDialog asks the host to do with a link group ("linkAction").
    /// </summary>
    public enum LinkGroupAction : int
    {
        CONTROLDIALOG = 0,
    }
}
