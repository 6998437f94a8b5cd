/*
 * Applies slot edits for one device in two phases, clearing slots first and then filling them.
 * Each Vals entry with both slotID and cardName is sorted by its card name. An empty cardName puts
 * the slot into a del_card_info request, and a non-empty one into an add_card_info request. Cycle
 * advances the state machine one step per call: each request state sends its command, and the
 * following wait state polls popped responses for the matching RequestID and command. A phase with
 * no entries is skipped without a request, so Vals with nothing to do finishes at once; success is
 * reported when the state returns to SEQ_STATE_INIT, and a false step or Timeout reports failure.
 */
using System.Collections.Generic;

namespace Designer.Sequence
{
    internal class Sequence_MYSlotEdit : Sequence
    {
        /// <summary>
        /// SEQ_STATE_START and SEQ_STATE_DEL_CARDS share the value 1, so the members after them
        /// count on from it: WAIT_DEL_CARDS is 2, ADD_CARDS 3, WAIT_ADD_CARDS 4 and NUM 5.
        /// </summary>
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START = 1,
            SEQ_STATE_DEL_CARDS = 1,
            SEQ_STATE_WAIT_DEL_CARDS,
            SEQ_STATE_ADD_CARDS,
            SEQ_STATE_WAIT_ADD_CARDS,
            SEQ_STATE_NUM
        }

        /// <summary>
        /// 100 / 5 = 20 per state, so progress reads 40 while waiting on deletion, 60 when adding
        /// starts and 80 while waiting on addition.
        /// </summary>
        private const float PROGRESS_PER_STEP = 100f / (float)SEQ_STATE.SEQ_STATE_NUM;

        // シーケンスデータ関連
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        public SEQ_STATE SeqState { get { return m_seqState; } }

        // コンストラクタ
        public Sequence_MYSlotEdit(SequenceCommandInfo cmdInfo, Sequence? seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        { }

        /// <summary>
        /// A step that lands in SEQ_STATE_INIT is reported as success in the same call. This
        /// includes the case where SeqAddCards finds nothing to add and finishes without a request.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }
            base.Cycle();
        }

        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }

        private bool ExecSequence()
        {
            bool result = true;

            switch (m_seqState)
            {
                // This case also matches SEQ_STATE_DEL_CARDS, since both names carry the value 1.
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqDelCards();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS:
                    result = SeqWaitDelCards();
                    break;
                case SEQ_STATE.SEQ_STATE_ADD_CARDS:
                    result = SeqAddCards();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS:
                    result = SeqWaitAddCards();
                    break;
                // SEQ_STATE_INIT lands here too and counts as failure.
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqDelCards()
        {
            // Key情報の必須パラメータをチェックする。
            if (!Key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }

            // The device id is sent under the name deviceGUID in a newly built key, rather than
            // passing Key itself.
            string key_deviceID = Key["dev_uniq_id"].ToString();
            if (key_deviceID == string.Empty)
            {
                return false;
            }

            bool result = true;

            // Key情報作成
            var key = new Dictionary<string, object>();
            key.Add("deviceGUID", key_deviceID);

            // フォームデータ作成
            var formDataList = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in Vals)
            {
                // Entries lacking either key are silently ignored, both here and in SeqAddCards;
                // they do not fail the sequence.
                if (val.ContainsKey("slotID") && val.ContainsKey("cardName"))
                {
                    string slotID = val["slotID"].ToString();
                    string val_cardName = val["cardName"].ToString();
                    // Example: Vals of {slotID 1 with an empty cardName} and {slotID 2, cardName
                    // A} gives a delete list holding slot 1 only. Slot 2 is left for SeqAddCards.
                    if (val_cardName == string.Empty)
                    {
                        var formData = new Dictionary<string, object>();
                        formData.Add("slotID", slotID);
                        formDataList.Add(formData);
                    }
                }
            }

            // 削除カードが無い場合は削除要求は発行せずに追加要求へ遷移する
            if (0 < formDataList.Count)
            {
                result = Connector.ConnectorInterface.request(RequestID, "del_card_info", key, formDataList);
                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS);
                }
            }
            else
            {
                // With nothing to clear, the delete wait is skipped and the sequence goes straight
                // to adding, reporting 60 percent.
                result = result = NextState(SEQ_STATE.SEQ_STATE_ADD_CARDS);
            }
            return result;
        }

        private bool SeqWaitDelCards()
        {
            bool result = true;

            // SC_CMDデータを取得する
            List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref receiveInfoList);

            // Returning true with no responses keeps waiting; the Timeout override is what ends a
            // wait that never gets an answer.
            if (receiveInfoList.Count == 0)
            {
                return true;
            }

            // 応答結果を確認する。
            foreach (SequenceCommandInfo info in receiveInfoList)
            {
                if ((info.RequestID == RequestID) && (info.Cmd == "del_card_info"))
                {
                    // Only RESULT_OTHER_FAILED fails the sequence. Any other non-initial result
                    // moves on to adding cards. Responses for other requests were already popped
                    // and are lost.
                    if (info.Result != Connector.ConnectorInterface.ResultCode.RESULT_INITIALIZED)
                    {
                        // その他のエラーはタイムアウトとする。
                        if (info.Result == Connector.ConnectorInterface.ResultCode.RESULT_OTHER_FAILED)
                        {
                            result = false;
                        }

                        // 応答内容が正しい場合は次の状態へ遷移する。
                        if (result)
                        {
                            result = NextState(SEQ_STATE.SEQ_STATE_ADD_CARDS);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds its key and form list again from Key and Vals, rather than keeping anything from
        /// the delete phase.
        /// </summary>
        private bool SeqAddCards()
        {
            // Key情報の必須パラメータをチェックする。
            if (!Key.ContainsKey("dev_uniq_id"))
            {
                return false;
            }
            string key_deviceID = Key["dev_uniq_id"].ToString();
            if (key_deviceID == string.Empty)
            {
                return false;
            }

            bool result = true;

            // Key情報作成
            var key = new Dictionary<string, object>();
            key.Add("deviceGUID", key_deviceID);

            // フォームデータ作成
            var formDataList = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in Vals)
            {
                if (val.ContainsKey("slotID") && val.ContainsKey("cardName"))
                {
                    string slotID = val["slotID"].ToString();
                    string cardName = val["cardName"].ToString();
                    // Entries with a card name become add entries carrying both slotID and
                    // cardName. In the example above, only slot 2 with A is sent.
                    if (cardName != string.Empty)
                    {
                        var formData = new Dictionary<string, object>();
                        formData.Add("slotID", slotID);
                        formData.Add("cardName", cardName);
                        formDataList.Add(formData);
                    }
                }
            }

            // 追加カードが無い場合は追加要求は発行せずに終了する
            if (0 < formDataList.Count)
            {
                result = Connector.ConnectorInterface.request(RequestID, "add_card_info", key, formDataList);
                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS);
                }
            }
            else
            {
                // With nothing to add, the sequence ends here. Cycle sees SEQ_STATE_INIT and
                // reports success in the same call.
                result = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return result;
        }

        private bool SeqWaitAddCards()
        {
            bool result = true;

            // SC_CMDデータを取得する
            List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref receiveInfoList);

            if (receiveInfoList.Count == 0)
            {
                return true;
            }

            // 応答結果を確認する。
            foreach (SequenceCommandInfo info in receiveInfoList)
            {
                // Same result rule as the delete wait: RESULT_OTHER_FAILED fails the sequence, and
                // any other final result completes it.
                if ((info.RequestID == RequestID) && (info.Cmd == "add_card_info"))
                {
                    if (info.Result != Connector.ConnectorInterface.ResultCode.RESULT_INITIALIZED)
                    {
                        // その他のエラーはタイムアウトとする。
                        if (info.Result == Connector.ConnectorInterface.ResultCode.RESULT_OTHER_FAILED)
                        {
                            result = false;
                        }

                        // 応答内容が正しい場合は次の状態へ遷移する。
                        if (result)
                        {
                            result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the state and calls NextStep. Unless the new state is SEQ_STATE_INIT, it also
        /// reports progress of 20 × the state number. It returns true in all cases.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool result = true;
            m_seqState = seqState;

            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float percent = ((float)PROGRESS_PER_STEP) * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)percent, "");
            }
            return result;
        }

    }
}
