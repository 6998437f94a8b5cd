/*
 * Names the string keys under which sequences and the sequencer store entries in a command's Key
 * dictionary. For example, Sequencer.Request files the sending view under SEQKEY_VIEW, and
 * sequences check for that key before they run.
 */
namespace Designer.Sequence
{
    //------------------------------------------------------------
    // コマンドキー定義クラス
    public class SequenceCommandKey
    {
        public const string SEQKEY_OBJECT = "obj";
        public const string SEQKEY_OBJECTS = "objs";
        public const string SEQKEY_PARENT_OBJECT = "parent_obj";
        public const string SEQKEY_VIEW = "view";
        public const string SEQKEY_FROM_PORT = "from_port";
        public const string SEQKEY_TO_PORT = "to_port";
        public const string SEQKEY_OPERATION = "operation";
        public const string SEQKEY_REPLY_CMD = "reply_cmd";
        public const string SEQKEY_EVENT = "event";
        public const string SEQKEY_STRING_ARRAY = "string_array";
    }
}
