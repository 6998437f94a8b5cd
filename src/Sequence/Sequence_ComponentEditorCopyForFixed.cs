/*
 * Copies a set of memory-address entries onto a target device through the connector, so that the
 * fixed read/write addresses are carried over to the copy. Each running cycle acts on the current
 * state. The start state checks Key and Vals, builds one request row per Vals entry and sends a
 * single "asc_cmd:copy_object" request. The wait state then polls the received replies for that
 * request. NextState moves the state and reports progress, and reaching INIT makes Cycle report
 * success at 100; any false from a step, or a timeout, is reported as failure at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// 読込/書込番地をアドレス固定にしたもの、Pin/読込/書込のアドレス設定をしているとき、デバイス＋Pin⇒デバイス＋Pin でコピーして使おうとすると、読込/書込の番地が変わってしまう
    /// 本 Sequence は、デバイス＋Pin⇒デバイス＋Pin でのコピーの際、読込/書込の番地も引き継がいで、コピーしたデバイス上でコピーすること
    /// </summary>
    internal class Sequence_ComponentEditorCopyForFixed : Sequence
    {
        #region state
        /// <summary>
        /// 処理ステート
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,                                // 初期状態
            SEQ_STATE_START,                                // 処理開始状態
            SEQ_STATE_WAIT_COPY_OBJECTS,                    // ターゲットデバイスにオブジェクトをコピー
            SEQ_STATE_NUM,                                    // 終了ステータス
        }
        /// <summary>
        /// 処理ステートを取得
        /// </summary>
        public SEQ_STATE SeqState
        {
            get
            {
                return m_seqState;
            }
        }
        /// <summary>
        /// Starts at START rather than INIT, so the first running cycle sends the copy request at
        /// once. INIT is reached only after a final reply that is not a failure, and ExecSequence
        /// has no step for it.
        /// </summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        #endregion


        #region public
        /// <summary>
        /// コンストラクタ 
        /// </summary>
        /// <param name="cmdInfo"> コマンド </param>
        /// <param name="seq"> Mixセットシーケンス </param>
        /// <param name="waitCursor"> waitCursor利用有無 </param>
        public Sequence_ComponentEditorCopyForFixed(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }
        ~Sequence_ComponentEditorCopyForFixed()
        {
        }
        #endregion

        #region protected
        /// <summary>
        /// 処理可能判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanExecSequence()
        {
            return base.CanExecSequence();
        }
        /// <summary>
        /// 実行
        /// </summary>
        protected override void Cycle()
        {
            // Steps run only while the base sequence is in the run state, but base.Cycle is still
            // called afterward in every case.
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence() == true)
                {
                    // Success is sent only after reply handling has moved the state to INIT; a
                    // true result in the start or wait state just means polling goes on.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    // Any false from a step ends up here: a missing required key, an empty Vals, a
                    // request call that returned false, or a failed reply.
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }

            base.Cycle();
        }
        /// <summary>
        /// タイムアウト
        /// </summary>
        protected override void Timeout()
        {
            // A timeout reports failure at 0 percent whatever state the sequence had reached.
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }
        #endregion

        #region private
        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        private bool ExecSequence()
        {
            bool rt = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    {
                        rt = SeqStart();
                        break;
                    }
                case SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS:
                    {
                        rt = SeqWaitCopyObjects();
                        break;
                    }
                // INIT and SEQ_STATE_NUM have no step, so reaching this branch returns false.
                default:
                    {
                        rt = false;
                        break;
                    }
            }

            return rt;
        }
        /// <summary>
        /// スタート処理
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            bool rt = false;

            rt = SeqCopyObjects();

            return rt;
        }
        private bool SeqCopyObjects()
        {
            bool rt = true;

            // 必須キーチェック
            if(!Key.ContainsKey("object_type") || !Key.ContainsKey("dev_uniq_id") || !Key.ContainsKey("dev_model") || !Key.ContainsKey("cpt_name") || !Key.ContainsKey("memory_type"))
            {
                return false;
            }
            // 必須キー以外も含まれていたら、必須キー情報にだけする
            List<Dictionary<string, object>> copy_objects = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in Vals)
            {
                // One entry without an address or a name aborts the whole copy, even when earlier
                // entries were valid, and no request is sent.
                if(!val.ContainsKey("memory_addr") || !val.ContainsKey("memory_name"))
                {
                    return false;
                }
                // Each row merges the shared Key values with this entry's address and name and
                // drops any other keys the entry carried. The device id and model are sent as
                // strings, while the other values keep their original types.
                Dictionary<string, object> one_line_info = new Dictionary<string, object>();
                one_line_info.Add("object_type", Key["object_type"]);
                one_line_info.Add("dev_uniq_id", Key["dev_uniq_id"].ToString());
                one_line_info.Add("dev_model", Key["dev_model"].ToString());
                one_line_info.Add("cpt_name", Key["cpt_name"]);
                one_line_info.Add("memory_type", Key["memory_type"]);
                one_line_info.Add("memory_addr", val["memory_addr"]);
                one_line_info.Add("memory_name", val["memory_name"]);

                copy_objects.Add(one_line_info);
            }

            // Key and the rebuilt rows are sent under the sequence's RequestID, which the wait
            // state uses to match replies.
            if (0 < copy_objects.Count)
            {
                rt = Connector.ConnectorInterface.request(RequestID, "asc_cmd:copy_object", Key, copy_objects);
            }
            else
            {
                // コピーデータがなかったら、なにもせずにコントローラに戻る
                rt = false;
            }
            // The state advances only when the request call returned true; otherwise the false
            // goes back to Cycle as a failure.
            if(rt == true)
            {
                // 要求成功で次のステートに
                rt = NextState(SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS);
            }
            
            
            return rt;
        }
        /// <summary>
        /// オブジェクトをコピーした情報待機
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitCopyObjects()
        {
            bool rt = true;

            List<SequenceCommandInfo> seqCmdlist = new List<SequenceCommandInfo>();
            // When nothing has arrived yet, the method returns true, so the sequence stays in the
            // wait state and polls again on the next cycle.
            PopReceiveInfoList(ref seqCmdlist);
            if(seqCmdlist.Count == 0)
            {
                // 受信した情報なし
                return true;
            }

            foreach (SequenceCommandInfo info in seqCmdlist)
            {
                // Replies for other requests or other commands are passed over instead of being
                // treated as errors.
                if (info.RequestID != RequestID)
                {
                    // 廃棄
                    continue;
                }
                if (info.Cmd != "asc_cmd:copy_object")
                {
                    // 処理関係しないコマンド
                    continue;
                }
                // A reply still in progress is skipped; a final reply other than a failure moves
                // the state to INIT.
                if (info.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    //処理中、次の応答を待つ
                    continue;

                }
                // Once a failure sets rt to false it stays false for the rest of the list, so a
                // later reply in the same batch cannot move the state to INIT.
                if (info.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    // 失敗
                    rt = false;
                }
                if (rt == true)
                {
                    rt = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return rt;
        }
        /// <summary>
        /// 要求成功で、次のステートに状態を遷移する
        /// </summary>
        /// <param name="seqState"></param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool rt = true;

            // ステートを進める
            m_seqState = seqState;
            NextStep();

            // 進捗状況を回答
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Progress is the state's position out of SEQ_STATE_NUM (3). Entering
                // WAIT_COPY_OBJECTS (2) gives 100/3 = 33.33, times 2 = 66.67, which is truncated
                // to 66. INIT sends no progress here because Cycle sends the 100 success for it.
                int percentage = (int)((float)((float)100 / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)seqState);
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, percentage);
            }

            return rt;
        }
        /// <summary>
        /// GetInfo.exe からもらってきた、xxxxの情報から、devUIDに対応するデバイスモデル名を取得する
        /// </summary>
        /// <param name="devUID"></param>
        /// <param name="devs"></param>
        /// <returns></returns>
        private string GetDeviceModel(string devUID, List<Dictionary<string, object>> devs)
        {
            // Returns the model of the first entry whose id matches devUID and skips entries that
            // lack either key. An empty string comes back when no entry matches or devs is empty.
            string model = string.Empty;
            foreach (Dictionary<string, object> dev in devs)
            {
                if (!dev.ContainsKey("dev_uniq_id") || !dev.ContainsKey("dev_model"))
                {
                    continue;
                }
                if (devUID == dev["dev_uniq_id"].ToString())
                {
                    model = dev["dev_model"].ToString(); ;
                    break;
                }
            }
            return model;
        }
        #endregion

    }
}
