namespace Designer.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// The trace signal path setting (MainWindowInfo.TraceSignalPath) as the diagram tools
        /// test it: None is tracing switched off.
        /// </summary>
        public static class TrackSignalType
        {
            public const Designer.Memory.MainWindowInfo.TRACE_SIGNAL_PATH_STATE None = Designer.Memory.MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
        }
    }
}
