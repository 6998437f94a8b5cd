namespace Designer.Sequence
{
    // コマンド・応答キー
    // Command and reply names used by the main-window copy and cut sequences.

    public static class CommandKey
    {
        public const string cmd_ObjectCopy = "cmd_ObjectCopy";
        public const string cmd_ObjectCut = "cmd_ObjectCut";
        public const string cmd_ZoneGroup = "cmd_ZoneGroup";
        public const string cmd_CptVals = "cmd_CptVals";
    }

    public static class ReplyKey
    {
        public const string rep_ObjectCopy = "rep_ObjectCopy";
        public const string rep_ObjectCut = "rep_ObjectCut";
        public const string rep_GetZoneGroups = "rep_GetZoneGroups";
        public const string rep_GetCptVals = "rep_GetCptVals";
    }
}
