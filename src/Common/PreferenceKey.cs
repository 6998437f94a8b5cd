/*
 * Defines preference key names as colon-separated paths that begin with "Designer". They are
 * grouped into drawing sheet, project sheet and tuning sheet settings.
 */
namespace Designer.Common
{
    /// <summary>
    /// Holds only const strings, so it keeps no state and needs no instance.
    /// </summary>
    class PreferenceKey
    {
        /// <summary>
        /// 作図1
        /// </summary>
        public const string SHEET_VISIBLE = "Designer:Sheet:SheetVisible";
        public const string SHEET_SNAP_TO_GRID = "Designer:Sheet:SnapToGrid";
        public const string SHEET_LAYER_LINK = "Designer:Sheet:LayerLink";
        public const string SHEET_AUDIO_FLOW = "Designer:Sheet:AudioFlow";
        public const string SHEET_DUPLICATE_PORT_LABEL = "Designer:Sheet:DuplicatePortLabel";
        public const string SHEET_STAMP_MODE_START_MSG = "Designer:Sheet:StampModeStartMessage";

        /// <summary>
        /// プロジェクト
        /// </summary>
        public const string PROJECT_SHEET_ZOOM = "Designer:ProjectSheet:Zoom";
        /// <summary>
        /// The project and tuning groups both have Zoom and Print keys, which differ only in the
        /// middle path segment, "ProjectSheet" or "TuningSheet".
        /// </summary>
        public const string PROJECT_SHEET_PRINT = "Designer:ProjectSheet:Print";

        /// <summary>
        /// チューニング
        /// </summary>
        public const string TUNING_SHEET_ZOOM = "Designer:TuningSheet:Zoom";
        public const string TUNING_SHEET_PRINT = "Designer:TuningSheet:Print";
    }
}
