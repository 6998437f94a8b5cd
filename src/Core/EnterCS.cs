using System;

namespace Designer.EnterCS
{
    /// <summary>
    /// Port label directions a snake channel allows (Channel.SfsLblDirection bits, the same bits
    /// as SFSDef.SFS_PORT_SHOW_NAME_MODE): MOVENEXT hands the label downstream, MOVEPRE upstream.
    /// </summary>
    [Flags]
    public enum ENUM_SFS_EFFECTMASK
    {
        PORT_N_TO_MOVENEXT = 0x01,
        PORT_N_TO_MOVEPRE = 0x02,
        ALL_DIRECTION = PORT_N_TO_MOVENEXT | PORT_N_TO_MOVEPRE,
    }

    /// <summary>
    /// Port label direction a new snake channel is created with: EXTEND allows both ways, as a
    /// snake loaded without channel data does.
    /// </summary>
    public enum ENUM_SFS_EFFECTENABLE
    {
        EXTEND = ENUM_SFS_EFFECTMASK.ALL_DIRECTION,
    }

    /// <summary>
    /// Port label use of a new snake channel (Channel.SfsLblUse, GlobalDefine.SfsLblUseName
    /// numbers): an input snake's left ports take the left-side name, an output snake's right
    /// ports the right-side one.
    /// </summary>
    public enum ENUM_SFS_PORT_TYPE
    {
        INPUT = 0x01,
        OUTPUT = 0x02,
    }

    /// <summary>
    /// Port label use of a snake port without channel data (a snake loaded from a file): a left
    /// port uses the left-side name (OUT), a right port the right-side one (IN), the same as
    /// the ports a new snake gets.
    /// </summary>
    public enum ENUM_SFS_LATEST
    {
        OUT = ENUM_SFS_PORT_TYPE.INPUT,
        IN = ENUM_SFS_PORT_TYPE.OUTPUT,
    }

    /// <summary>
    /// Sound flow simulation types of the snake's port label menu: labeling, down- or upstream
    /// (SFSDef.SFS_TYPE.LABELING with DOWNSTREAM / UPSTREAM).
    /// </summary>
    public static class SFS_IDE_CMD
    {
        public const ushort EVT_PORT_TEXT_MOVE_DOWN_SELECT = (ushort)(Core.SFSDef.SFS_TYPE.LABELING | Core.SFSDef.SFS_TYPE.DOWNSTREAM);
        public const ushort EVT_PORT_TEXT_MOVE_UP_SELECT = (ushort)(Core.SFSDef.SFS_TYPE.LABELING | Core.SFSDef.SFS_TYPE.UPSTREAM);
    }
}
