using System;
using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Values of the remote control list request (cmdSeq_RmtCtrl) a user block sends for its
    /// components (the CmdAttrVal.RMTCTRL_* numbers).
    /// </summary>
    public static class Constants
    {
        public static class CmdSeqRmtCtrl
        {
            /// <summary>"selectMode": one component, or several (a block's contents).</summary>
            public enum selectMode
            {
                CHILD = CmdAttrVal.RMTCTRL_SELECT_SINGLE,
                DESCENDANT = CmdAttrVal.RMTCTRL_SELECT_MULTI,
            }

            /// <summary>"rmtctrolType" of a list entry: a parameter or the component's meter.</summary>
            public enum rmtctrolType
            {
                PARAMETER = CmdAttrVal.RMTCTRL_TYPE_PARAM,
                SOUND_LEVEL = CmdAttrVal.RMTCTRL_TYPE_METER,
            }

            /// <summary>"type": how the free slots are searched; SOLMEVAN places by the component's slot map.</summary>
            public enum setTypeRemV9
            {
                SOLMEVAN = CmdAttrVal.RMTCTRL_VACANT_SOLMEVAN,
            }
        }
    }

    /// <summary>
    /// Bits a component category is tested for: RMTCONV / SUMPARAM are the remote control bits of
    /// Category.RmtBit (meter, parameters); LOCATION is the Category.Assign bit of components that
    /// may join a gang edit group (the bit ParametersTreeView tests for the same menu).
    /// </summary>
    public static class DeviceAssign
    {
        [Flags]
        public enum REMOTE_BIT
        {
            RMTCONV = Category.CPT_RMT_BIT_MASK.Meter,
            SUMPARAM = Category.CPT_RMT_BIT_MASK.Parameter,
            LOCATION = 0x00040000,
        }
    }

    /// <summary>
    /// Port label direction of a user block pin (Channel.SfsLblDirection): both ways, as a pin
    /// without channel data.
    /// </summary>
    public static class PinType
    {
        public const int UserBlockPin = (int)(CmdAttrVal.SFSLBLPARAM.DOWN | CmdAttrVal.SFSLBLPARAM.UP);
    }

    /// <summary>
    /// Port label use of a user block pin (Channel.SfsLblUse): inputs take their left-side name,
    /// outputs their right-side one.
    /// </summary>
    public static class PinChannelType
    {
        public const int InputPin = (int)CmdAttrVal.SFSLBLPARAM.IN;
        public const int OutputPin = (int)CmdAttrVal.SFSLBLPARAM.OUT;
    }
}
