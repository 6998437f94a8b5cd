namespace Designer.Memory
{
    /// <summary>
    /// The trace signal path setting (MainWindowInfo.TraceSignalPath) as the diagram tools test it:
    /// NONE is tracing switched off.
    /// </summary>
    public static class TraceSignalPathType
    {
        public const MainWindowInfo.TRACE_SIGNAL_PATH_STATE NONE = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;

        /// <summary>
        /// Flag of the hosted device sheets' trace requests (set_trace_signal_path "type"): the
        /// simple audio-flow trace; the low bits (0x3) carry the directions.
        /// </summary>
        public const uint SimpleAudioFlow = 0x100u;
    }
}
