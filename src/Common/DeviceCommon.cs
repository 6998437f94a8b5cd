namespace Designer.DeviceTreatment
{
    /// <summary>Values shared by the sequences that work on devices.</summary>
    public static class DeviceCommon
    {
        /// <summary>The progress value of a finished job; replies report progress from 0 to this.</summary>
        public const int PROGRESS_PER_MAX = 100;
    }
}
