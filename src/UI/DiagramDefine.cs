using System;
using Designer.Core;

namespace Designer.UI
{
    /// <summary>
    /// Constants of the device diagram (DiagramView / DiagramDoc): grid relocation, the
    /// document-level undo hints raised by the property editors, the sound flow command codes and
    /// the default sizes of snakes and of the view.
    /// </summary>
    public static class DiagramDefine
    {
        /// <summary>
        /// How RelocationOffset snaps a location to the grid: the nearest grid point, or the grid
        /// corner to the top left / bottom right of it.
        /// </summary>
        public enum RELOCATION_OFFSET_TYPE
        {
            NEAR = 0,
            TOP_LEFT,
            BOTTOM_RIGHT,
        }

        /// <summary>
        /// Document hint of a change the property editors raise through GoDocument.RaiseChanged
        /// (kept apart from DesignerDefVal.DOC_HINT).
        /// </summary>
        public static class DiagramDoc_UndoActionType
        {
            public const int UndoActionModifiedChanged = 10100;
        }

        /// <summary>
        /// Subhints of UndoActionModifiedChanged and of the port label edits (kept apart from the
        /// DesignerDefVal.DOC_SUBHINT ranges).
        /// </summary>
        public static class DiagramDoc_UndoActionID
        {
            public const int PropertyModify_InOut = 10700;
            public const int PropertyModify_ROOMKind = 10701;
            public const int PropertyModify_ROOMName = 10702;
            public const int PropertyModify_ROOMSize = 10703;
        }

        /// <summary>
        /// Trace signal path trigger commands handed to DiagramDoc.SetSoundFlowCommand.
        /// </summary>
        public enum TRGCMD : ushort
        {
            RESMPL = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.REFRESH,
            OFF = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.STOP,
        }

        /// <summary>
        /// Edits that change what the sound flow engine has to read again.
        /// </summary>
        public enum API_COMMAND_CODE_TYPE : ushort
        {
            ADD_NODE = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.ADD_NODE,
            ADD_LINK_PORT = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.ADD_LINK_PORT,
        }

        /// <summary>
        /// Sound flow command after a change that touches the whole diagram (snake labels).
        /// </summary>
        public const ushort SFS_CMD_ALL = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.REFRESH;

        /// <summary>Default snake (transmitter / receiver) label font size, width and the margin
        /// above its first port.</summary>
        public const float SNAKE_FONT_SIZE_DEF = 7;
        public const float SNAKE_WIDTH_DEF = 30;
        public const float SNAKE_MARGIN_EDGE_HEIGHT = 5;

        /// <summary>The largest size an object may take in the view (the document spans 20000 x
        /// 20000 units, DiagramView.DocumentSize).</summary>
        public const float VIEW_MAX_WIDTH = 20000;
        public const float VIEW_MAX_HEIGHT = 20000;
    }

    /// <summary>
    /// Command codes the diagram hands to the sound flow engine with its exported file
    /// (DiagramDoc.SetSoundFlowCommand). One code space for all the callers' names.
    /// </summary>
    public enum DIAGRAM_TLV_COMMAND_CODE_TYPE : ushort
    {
        START = 1,
        REFRESH = 2,
        RELINK = 3,
        STOP = 4,
        ADD_NODE = 5,
        ADD_LINK_PORT = 6,
        EDIT_NAME = 7,
        PROPERTY_SETTING = 8,
        TO_SIMULATOR = 9,
        PREPARATION = 10,
    }

    /// <summary>
    /// Sound flow transfer actions of the view (start, stop, prepare the trace).
    /// </summary>
    public static class GlobalDefine
    {
        public enum TransferAction : byte
        {
            Prepration = (byte)DIAGRAM_TLV_COMMAND_CODE_TYPE.PREPARATION,
            StartSoundFlow = (byte)DIAGRAM_TLV_COMMAND_CODE_TYPE.START,
            StopSoundFlow = (byte)DIAGRAM_TLV_COMMAND_CODE_TYPE.STOP,
        }

        /// <summary>
        /// Which port name a channel lends to the sound flow labels (Channel.SfsLblUse): none of
        /// its own, the left-side one or the right-side one (SFSDef.DB_SFS_PORT_USE_FLAG values).
        /// </summary>
        public enum SfsLblUseName : short
        {
            Self = 0,
            Left = (short)SFSDef.DB_SFS_PORT_USE_FLAG.LEFT_OK,
            Right = (short)SFSDef.DB_SFS_PORT_USE_FLAG.RIGHT_OK,
        }
    }

    /// <summary>
    /// The trace signal path setting (MainWindowInfo.TraceSignalPath) as the linking tool tests
    /// it: NONE is tracing switched off.
    /// </summary>
    public static class DIAGRAM_SIGNAL_PATH_SELECTION
    {
        public const Memory.MainWindowInfo.TRACE_SIGNAL_PATH_STATE NONE = Memory.MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
    }

    /// <summary>
    /// Values of the remote control list request (cmdSeq_RmtCtrl) the diagram sends for a Solmevan
    /// component, the same numbers ParametersTreeView sends for it: a parameter (fader) entry is
    /// rmtctrolType 1, the Solmevan list is type 2, selected alone is selectMode 0.
    /// </summary>
    public static class DEF
    {
        public enum ControllType
        {
            fader = 1,
        }

        public enum ColSetType
        {
            revoObj = 2,
        }

        public enum ControllSelctMode
        {
            singleSelect = 0,
        }
    }

    /// <summary>
    /// Sound flow command of the port label simulations.
    /// </summary>
    public static class DiagramEnums
    {
        public static class SOUND_FLOW_COMMAD
        {
            public const ushort TO_SIMULATOR = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.TO_SIMULATOR;
        }
    }

    /// <summary>
    /// Sound flow command after a property grid edit.
    /// </summary>
    public static class CommandType
    {
        public const ushort PROPERTY_SETTING = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.PROPERTY_SETTING;
    }

    /// <summary>
    /// Kind of a signal path trace (the SFSDef.SFS_TYPE direction and labeling bits).
    /// </summary>
    [Flags]
    public enum FlowType : ushort
    {
        None = 0,
        Downstream = (ushort)SFSDef.SFS_TYPE.DOWNSTREAM,
        Upstream = (ushort)SFSDef.SFS_TYPE.UPSTREAM,
        NameLabel = (ushort)SFSDef.SFS_TYPE.LABELING,
    }

    /// <summary>
    /// Change subhints of a component node's info (DiagramNodeInfo), the DesignerDefVal
    /// NODE_* subhints.
    /// </summary>
    public static class DiagramDocHint
    {
        public const int HINT_OBJECT_INFO = (int)DesignerDefVal.DOC_SUBHINT.USER_SUBHINT_START;
        public const int HINT_OBJECT_INFO_LABEL = (int)DesignerDefVal.DOC_SUBHINT.NODE_LABEL;
        public const int HINT_OBJECT_INFO_FONT = (int)DesignerDefVal.DOC_SUBHINT.NODE_FONT;
        public const int HINT_OBJECT_INFO_TEXT_COLOR = (int)DesignerDefVal.DOC_SUBHINT.NODE_TEXT_COLOR;
        public const int HINT_OBJECT_INFO_BACK_COLOR = (int)DesignerDefVal.DOC_SUBHINT.NODE_BACK_COLOR;
        public const int HINT_OBJECT_INFO_FORE_COLOR = (int)DesignerDefVal.DOC_SUBHINT.NODE_FORE_COLOR;
        public const int HINT_OBJECT_INFO_BORDER_COLOR = (int)DesignerDefVal.DOC_SUBHINT.NODE_BORDER_COLOR;
        public const int HINT_OBJECT_INFO_BRUSH_STYLE = (int)DesignerDefVal.DOC_SUBHINT.NODE_BRUSH_STYLE;
        public const int HINT_OBJECT_INFO_LOCATION = (int)DesignerDefVal.DOC_SUBHINT.NODE_LOCATION;
        public const int HINT_OBJECT_INFO_SIZE = (int)DesignerDefVal.DOC_SUBHINT.NODE_SIZE;
        public const int HINT_OBJECT_INFO_END_SEGMENT_FROM = (int)DesignerDefVal.DOC_SUBHINT.NODE_FROM_ENDSEGMENT_LENGTH_STEP;
        public const int HINT_OBJECT_INFO_END_SEGMENT_TO = (int)DesignerDefVal.DOC_SUBHINT.NODE_TO_ENDSEGMENT_LENGTH_STEP;
    }

    /// <summary>
    /// Change subhints of an I/O block node's info (DiagramIOBlockNodeInfo), the DesignerDefVal
    /// IOBLOCK_* subhints.
    /// </summary>
    public enum THint
    {
        ChangedNone = 0,
        ChangedIOBlockLabel = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_LABEL,
        ChangedIOBlockFont = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_FONT,
        ChangedIOBlockTextColor = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_TEXT_COLOR,
        ChangedIOBlockBackColor = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_BACK_COLOR,
        ChangedIOBlockForegroundColor = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_FORE_COLOR,
        ChangedIOBlockBorderColor = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_BORDER_COLOR,
        ChangedIOBlockBrushStyle = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_BRUSH_STYLE,
        ChangedIOBlockLocation = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_LOCATION,
        ChangedIOBlockSize = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_SIZE,
        ChangedIOBlockOutputStep = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_FROM_ENDSEGMENT_LENGTH_STEP,
        ChangedIOBlockInputStep = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_TO_ENDSEGMENT_LENGTH_STEP,
        ChangedIOBlockType = (int)DesignerDefVal.DOC_SUBHINT.IOBLOCK_TYPE,
    }
}

namespace Designer.Forms
{
    /// <summary>
    /// Change subhints of a link's info (DiagramLinkInfo), the DesignerDefVal LINK_* subhints.
    /// </summary>
    public enum DiagramPropKey
    {
        Unknown = 0,
        LinkLabel = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_LABEL,
        LinkFillColor = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_COLOR,
        LinkPenWidth = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_WIDTH,
        LinkFont = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_FONT,
        LinkTextColor = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_TEXT_COLOR,
        LinkTextAlignment = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_ALIGNMENT,
        LinkAvoidsNodes = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_AUTO_BLOCK_AVOID,
        LinkAdjustingStyle = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_LINK_ADJUST_STYLE,
        LinkOrthogonal = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_ORTHOGONAL,
        LinkStyle = (int)Designer.Core.DesignerDefVal.DOC_SUBHINT.LINK_ORTHOGONAL_LINE_STYLE,
    }
}
