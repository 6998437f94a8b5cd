namespace Designer.Common
{
    /// <summary>
    /// Result codes of sequences and host replies as the views compare them. 0 is done, 1 is
    /// still running, values with the top bit set are failures (as Core.CmdAttrVal's
    /// SEQ_RESULT_FLAG_* values).
    /// </summary>
    public static class ResultCode
    {
        public const uint SUCCESS = 0u;
        public const uint SEQUENCE_NORMAL_END = 0u;
        public const uint PROGRESS = 1u;
        public const uint FAILURE = 0x80000000u;
        public const uint NG = 0x80000000u;
        public const uint COMAND_REJECT = 0x80000002u;
        public const uint ERROR_DUPLICATE = 0x80000003u;
        public const uint ERROR_UNDOREDO_NOTEXIST = 0x80000004u;
    }

    /// <summary>
    /// Key names and values of the host's messages that some views name through constants.
    /// </summary>
    public static class JsonTag
    {
        public const string TAG_ID = "id";
        public const string TAG_LABEL = "label";
        public const string TAG_DEVICEGUID = "deviceGUID";
        public const string TAG_DEV_UNIQ_ID = "dev_uniq_id";
        public const string TAG_CPT_ADDRESS = "cpt_address";
        public const string TAG_PRM_ADDRESS = "prm_address";
        public const string ATTR_DATA = "data";
        public const string ONLINE = "online";
    }
}
