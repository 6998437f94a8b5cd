namespace Designer.Sequence
{
    // 結果コード
    // The result codes the main-window sequences hand to SendResult under their own names. All
    // share the values of Sequence.SEQ_RESULT_FLAG_*: 0 = succeeded, 1 = still running,
    // 0x80000000 = failed (Sequence ends on anything but 1; SeqNotify listeners test 0).

    public static class RESULT
    {
        public const uint RESULT_NOERR = Sequence.SEQ_RESULT_FLAG_SUCCEEDED;
        public const uint RESULT_PROGRESS = Sequence.SEQ_RESULT_FLAG_EXCUTEING;
        public const uint RESULT_ERR = Sequence.SEQ_RESULT_FLAG_FAILED;
    }

    public enum RESULT_STATE : uint
    {
        RESULT_STATE_NORMAL_END = Sequence.SEQ_RESULT_FLAG_SUCCEEDED,
        RESULT_STATE_DOING = Sequence.SEQ_RESULT_FLAG_EXCUTEING,
        RESULT_STATE_ABNORMAL_END = Sequence.SEQ_RESULT_FLAG_FAILED,
    }

    public enum RET_CODE : uint
    {
        RET_CODE_SUCCESS = Sequence.SEQ_RESULT_FLAG_SUCCEEDED,
        RET_CODE_PROGRESS = Sequence.SEQ_RESULT_FLAG_EXCUTEING,
        RET_CODE_FAIL = Sequence.SEQ_RESULT_FLAG_FAILED,
    }

    public enum ErrorCode : uint
    {
        NOERROR = Sequence.SEQ_RESULT_FLAG_SUCCEEDED,
        ONGOING = Sequence.SEQ_RESULT_FLAG_EXCUTEING,
        FAIL = Sequence.SEQ_RESULT_FLAG_FAILED,
    }

    public enum COMMAND_REPLY : uint
    {
        COMMAND_REPLY_SUCCESS = Sequence.SEQ_RESULT_FLAG_SUCCEEDED,
        COMMAND_REPLY_PROCS = Sequence.SEQ_RESULT_FLAG_EXCUTEING,
        COMMAND_REPLY_FAIL = Sequence.SEQ_RESULT_FLAG_FAILED,
    }

    public enum CMD_RESULT_CODE : uint
    {
        SUCCESS = Sequence.SEQ_RESULT_FLAG_SUCCEEDED,
        SUCCESS_IN_PROGRESS = Sequence.SEQ_RESULT_FLAG_EXCUTEING,
        CMD_RESULT_ERROR = Sequence.SEQ_RESULT_FLAG_FAILED,
    }

    public static class CMD_STS
    {
        public const uint RES_OK_PROGRESS = Sequence.SEQ_RESULT_FLAG_EXCUTEING;
        public const uint ERR_STOP = Sequence.SEQ_RESULT_FLAG_FAILED;
    }

    public static class RepSeqResult
    {
        public const uint Success = Sequence.SEQ_RESULT_FLAG_SUCCEEDED;
        public const uint Continue = Sequence.SEQ_RESULT_FLAG_EXCUTEING;
        public const uint Failed = Sequence.SEQ_RESULT_FLAG_FAILED;
    }

    public static class Const
    {
        /// <summary>
        /// Progress sent with a result: none yet / done.
        /// </summary>
        public enum DefSendResult : int
        {
            INIT = 0,
            SUCCESS = 100,
        }
    }

    public static class SeqSgCmd
    {
        /// <summary>
        /// Sequence_SingleCommander "type" of the zone group command: a set (CMD_TYPE_SET), the
        /// form the host takes cmd_ZoneGroup in.
        /// </summary>
        public const int ZONE_GROUP = 0;
    }
}
