/*
 * Replaces a device's card and component settings through a series of connector requests,
 * advancing one step per timer tick. Cycle calls ExecSequence, which dispatches on m_seqState to
 * either a send step or a wait step. A send step builds a request from the entries in Vals and
 * moves to its wait state; a wait step reads received responses and moves on when a matching one
 * arrives. The order is delete cards, add cards, delete components, add components, and a send
 * step with nothing to send skips ahead. NextState is the only place m_seqState changes, and
 * reaching SEQ_STATE_INIT makes Cycle send the success result.
 */
using System.Collections.Generic;
using Designer.Connector;

namespace Designer.Sequence
{
    /// <summary>
    /// No request data is kept between steps: each send step rebuilds its parameters from Vals, and
    /// m_seqState is the only state this class holds.
    /// </summary>
    class Sequence_ComponentsSetForCard : Sequence
    {
        //----------------------------------------
        // 定数
        // シーケンス状態
        public enum SEQ_STATE
        {
            /// <summary>
            /// Used as the finished marker rather than the starting state: Cycle sends the success
            /// result when a step returns true and leaves the state here.
            /// </summary>
            SEQ_STATE_INIT            = 0,
            SEQ_STATE_START           = 1,
            /// <summary>
            /// Shares the value 1 with SEQ_STATE_START, so ExecSequence has a single case for both,
            /// written as SEQ_STATE_START.
            /// </summary>
            SEQ_STATE_DEL_CARDS       = 1,
            SEQ_STATE_WAIT_DEL_CARDS  = 2,
            SEQ_STATE_ADD_CARDS       = 3,
            SEQ_STATE_WAIT_ADD_CARDS  = 4,
            SEQ_STATE_DEL_COMPONENTS      = 5,
            SEQ_STATE_WAIT_DEL_COMPONENTS = 6,
            SEQ_STATE_ADD_COMPONENTS      = 7,
            SEQ_STATE_WAIT_ADD_COMPONENTS = 8,
            /// <summary>
            /// Takes the value 9, one past the last state; NextState divides 100 by it to compute
            /// progress percentages.
            /// </summary>
            SEQ_STATE_NUM
        };
        //----------------------------------------
        // プロパティ
        // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        //--------------------------------------------------
        // メソッド
        // コンストラクタ
        public Sequence_ComponentsSetForCard(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
        	: base(cmdInfo, seq, waitCursor, 0)
        {

        }

        // プロパティ(シーケンス状態)
        public SEQ_STATE SeqState
        {
        	get { return m_seqState; }
        }

        //--------------------
        // シーケンス実行中の処理(タイマー制御関連処理)
        protected override void Cycle()
        {
            if (Sequence.EXEC_STATE.EXEC_STATE_RUN == ExecState) {
                // ExecSequence runs exactly one step per tick; true with a non-INIT state means
                // work continues on later ticks, and any false ends the sequence with the failure
                // result below.
                if (ExecSequence()) {
                    // 全ステップ完了したらシーケンスを終了して結果送信
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else {
                    // 処理失敗でシーケンスを終了して結果送信
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }

            base.Cycle();
        }
        //------------------------------
        // シーケンスタイムアウトの処理
        protected override void Timeout()
        {
            // 処理失敗でシーケンスを終了して結果送信
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }
        //------------------------------
        // シーケンス実行の処理
        private bool ExecSequence()
        {
            bool bContinue = true;
            // A step that does not call NextState keeps the same state, so its handler runs again
            // on the next tick.
            switch (m_seqState) {
            	case SEQ_STATE.SEQ_STATE_START:
					bContinue = SeqDelCards();
            	break;
				case SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS:
					bContinue = SeqWaitDelCards();
				break;
				case SEQ_STATE.SEQ_STATE_ADD_CARDS:
					bContinue = SeqAddCards();
				break;
				case SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS:
					bContinue = SeqWaitAddCards();
				break;
				case SEQ_STATE.SEQ_STATE_DEL_COMPONENTS:
					bContinue = SeqDelComponents();
				break;
				case SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENTS:
					bContinue = SeqWaitDelComponents();
				break;
				case SEQ_STATE.SEQ_STATE_ADD_COMPONENTS:
					bContinue = SeqAddComponents();
				break;
				case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENTS:
					bContinue = SeqWaitAddComponents();
				break;
				// SEQ_STATE_INIT and any value outside the listed states return false here.
				default:
					bContinue = false;
				break;
            }

			return bContinue;
        }
        //------------------------------
        // シーケンス
        private bool SeqDelCards()
        {
            bool bContinue = true;
            List<string>     deletedCards 
            	= new List<string>(); // 取り除いたカードリスト(連続重複防止)
			Dictionary<string, object> paramCom // "dev_uniq_id"
				= new Dictionary<string, object>();
			List<Dictionary<string, object>> paramMenList 
				= new List<Dictionary<string, object>>(); // "slotID"リスト
			// An entry counts as a card when it has both dev_uniq_id and slotID; other entries are
			// ignored by this step.
			foreach (Dictionary<string, object> obj in Vals) {
				// カードオブジェクトのみ
				if (obj.ContainsKey("dev_uniq_id") && obj.ContainsKey("slotID")) {
					string dev_uniq_id = obj["dev_uniq_id"].ToString();
					string slotID = obj["slotID"].ToString();
					// The dedup key is device plus slot, so two entries for device A slot 1
					// produce a single slotID entry in the request.
					string compName = dev_uniq_id + "/" + slotID;
					// 取り除き済みのカードは対象外とする(更新時は1回だけで良い)
					if (!deletedCards.Contains(compName)) {
						// Only the first card's dev_uniq_id is sent; entries {A,1}, {A,1}, {B,2}
						// give deviceGUID A with slotIDs 1 and 2.
						if (!paramCom.ContainsKey("deviceGUID")) { // dev_uniq_idは何が来ても1回だけ登録
							paramCom.Add("deviceGUID", dev_uniq_id);
						}
						// Xmlの内容とMessage送信したい中身が違う。
						// Xmlの内容を１件取得
						Dictionary<string, object> paramMen = new Dictionary<string, object>();
						paramMen.Add("slotID",   slotID);
						paramMenList.Add(paramMen);
						// 取り除いたカードのリストを作成
						deletedCards.Add(compName);
					}
				}
			}

			// With no card entries, the sequence goes straight to INIT, so the add-card and
			// component steps do not run and Cycle reports success.
			if (0 < paramMenList.Count) {
                // リクエスト指令・送信(応答名=Response.Cmd、リクエスト指令名=Request.Cmd)
                bContinue = ConnectorInterface.request(RequestID, "del_card_info", paramCom, paramMenList);
                if (bContinue) {
                    // 次の状態設定
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS);
                }
			}
			else {
				bContinue = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return bContinue;
		}
        //------------------------------
        // シーケンス
        private bool SeqWaitDelCards()
        {
            bool bContinue = true;
			List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref receiveInfoList);

			// When nothing has been received yet, returning true keeps the wait state, so this
			// check repeats on the next tick.
			if (receiveInfoList.Count == 0) {
				return true;
			}

            foreach (SequenceCommandInfo recv in receiveInfoList) {
                // Responses for another request ID or command are skipped without affecting the
                // state.
                if (recv.RequestID != RequestID) {
                    // RequestIDが異なるため破棄
                    continue;
                }
                if (recv.Cmd != "del_card_info") {
                    // コマンドが異なるため破棄
                    continue;
                }
                // Result 1 neither advances nor fails, so the step stays waiting.
                if (1 == recv.Result) {
                    // 結果1は対象外
                    continue;
                }

                // The error value sets bContinue to false, which also stops NextState below and
                // stops any later response in this batch from advancing.
                if (0x80000000 == recv.Result) { // 0x80000000:異常
                    bContinue = false;
                }

                if (bContinue) {
                    // Any other result counts as completion; if several matching responses arrive
                    // in one batch, each one calls NextState and sends another progress report at
                    // the same percentage.
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_ADD_CARDS);
                }
            }
            return bContinue;
        }
        //------------------------------
        // シーケンス
        private bool SeqAddCards()
        {
            bool bContinue = true;
            List<string>     createdCards 
            	= new List<string>(); // 生成済みカードリスト(連続重複防止)
            // The card name is read from the key "new:cardName"; entries without that key are not
            // added here.
            string           slot1CardName = "new:cardName";
			Dictionary<string, object> paramCom // "dev_uniq_id", "slotID", "cardName"
				= new Dictionary<string, object>();
			List<Dictionary<string, object>> paramMenList 
				= new List<Dictionary<string, object>>(); // "slotID", "cardName"
			foreach (Dictionary<string, object> obj in Vals) {
				// カードオブジェクトのみ
				if (obj.ContainsKey("dev_uniq_id") && obj.ContainsKey("slotID") && obj.ContainsKey(slot1CardName)) {
					string dev_uniq_id = obj["dev_uniq_id"].ToString();
					string slotID      = obj["slotID"].ToString();
					string cardName    = obj[slot1CardName].ToString();
					// An entry with an empty name still counts in SeqDelCards, which needs only
					// device and slot, so its slot is deleted but not re-added.
					if (cardName != "") { // カード名がないものは登録しない
						// The key includes the name, so the same slot listed with two different
						// names yields two request entries.
						string compName = dev_uniq_id + "/" + slotID + "/" + cardName;
						// 生成済みのカードは対象外とする(更新時は1回だけで良い)
						if (!createdCards.Contains(compName)) {
							if (!paramCom.ContainsKey("deviceGUID")) { // dev_uniq_idは何が来ても1回だけ登録
								paramCom.Add("deviceGUID", dev_uniq_id);
							}
							// Xmlの内容とMessage送信したい中身が違う。
							// Xmlの内容を１件取得
							Dictionary<string, object> paramMen = new Dictionary<string, object>();
							paramMen.Add("slotID",   slotID);
							paramMen.Add("cardName", cardName);
							paramMenList.Add(paramMen);
							// 生成するカードのリストを作成
							createdCards.Add(compName);
						}
					}
				}
			}

			if (0 < paramMenList.Count) {
                // リクエスト指令・送信(応答名=Response.Cmd、リクエスト指令名=Request.Cmd)
                bContinue = ConnectorInterface.request(RequestID, "add_card_info", paramCom, paramMenList);
                if (bContinue) {
                    // 次の状態設定
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS);
                }
			}
			else {
				// With no cards to add, the sequence continues to the component steps, unlike the
				// empty case in SeqDelCards.
				bContinue = NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENTS);
			}

			return bContinue;
		}
        //------------------------------
        // シーケンス
        private bool SeqWaitAddCards()
        {
            bool bContinue = true;
			List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref receiveInfoList);

			if (receiveInfoList.Count == 0) {
				return true;
			}

            // Same matching rules as SeqWaitDelCards, but for the add_card_info response.
            foreach (SequenceCommandInfo recv in receiveInfoList) {
                if (recv.RequestID != RequestID) {
                    // RequestIDが異なるため破棄
                    continue;
                }
                if (recv.Cmd != "add_card_info") {
                    // コマンドが異なるため破棄
                    continue;
                }
                if (1 == recv.Result) {
                    // 結果1は対象外
                    continue;
                }

                if (0x80000000 == recv.Result) { // 0x80000000:異常
                    bContinue = false;
                }

                if (bContinue) {
                    // A completed card add moves on to component deletion.
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENTS);
                }
            }
            return bContinue;
        }
        //------------------------------
        // シーケンス
        private bool SeqDelComponents()
        {
            bool bContinue = true;
			Dictionary<string, object> paramCom 
				= new Dictionary<string, object>();
			List<Dictionary<string, object>> paramPrmAddrList 
				= new List<Dictionary<string, object>>(); // 削除するprmAddrリスト
			foreach (Dictionary<string, object> obj in Vals) {
				// コンポーネントオブジェクトのみ
				if (obj.ContainsKey("del") && obj.ContainsKey("object_type") && (obj["object_type"].ToString() == "component")) {
					// A matching entry without dev_uniq_id or prmAddr fails the whole sequence
					// before any request is sent.
					if (!obj.ContainsKey("dev_uniq_id") || !obj.ContainsKey("prmAddr")) {
						return false;
					}
					if (!paramCom.ContainsKey("deviceGUID")) { // dev_uniq_idは何が来ても1回だけ登録
						// The device id is passed as the stored object, not converted to a string
						// as in the card steps.
						paramCom.Add("deviceGUID", obj["dev_uniq_id"]);
					}
					// Xmlの内容とMessage送信したい中身が違う。
					// Xmlの内容を１件取得
					Dictionary<string, object> paramPrmAddr = new Dictionary<string, object>();
					// No dedup here: repeated prmAddr values are all sent.
					paramPrmAddr.Add("prmAddr",  obj["prmAddr"]);
					paramPrmAddrList.Add(paramPrmAddr);
				}
			}

			if (0 < paramPrmAddrList.Count) {
                // リクエスト指令・送信(応答名=Response.Cmd、リクエスト指令名=Request.Cmd)
                bContinue = ConnectorInterface.request(RequestID, "del_cpt_info", paramCom, paramPrmAddrList);
                if (bContinue) {
                    // 次の状態設定
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENTS);
                }
			}
			else {
				// With nothing to delete, the sequence continues to adding components.
				bContinue = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENTS);
			}

			return bContinue;
		}
        //------------------------------
        // シーケンス
        private bool SeqWaitDelComponents()
        {
            bool bContinue = true;
			List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref receiveInfoList);

			if (receiveInfoList.Count == 0) {
				return true;
			}

            // Same matching rules as the other wait steps, for del_cpt_info.
            foreach (SequenceCommandInfo recv in receiveInfoList) {
                if (recv.RequestID != RequestID) {
                    // RequestIDが異なるため破棄
                    continue;
                }
                if (recv.Cmd != "del_cpt_info") {
                    // コマンドが異なるため破棄
                    continue;
                }
                if (1 == recv.Result) {
                    // 結果1は対象外
                    continue;
                }

                if (0x80000000 == recv.Result) { // 0x80000000:異常
                    bContinue = false;
                }

                if (bContinue) {
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENTS);
                }
            }
            return bContinue;
        }
        //------------------------------
        // シーケンス
        private bool SeqAddComponents()
        {
            bool bContinue = true;
			Dictionary<string, object> paramCom 
				= new Dictionary<string, object>();
			List<Dictionary<string, object>> paramMenList 
				= new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> obj in Vals) {
				// コンポーネントオブジェクトのみ
				if (obj.ContainsKey("add") && obj.ContainsKey("object_type") && (obj["object_type"].ToString() == "component")) {
					// A matching entry missing any of the three required keys fails the sequence
					// before a request is sent.
					if (!obj.ContainsKey("dev_uniq_id") || !obj.ContainsKey("prmAddr") || !obj.ContainsKey("cptName")) {
						return false;
					}
					if (!paramCom.ContainsKey("deviceGUID")) { // dev_uniq_idは何が来ても1回だけ登録
						paramCom.Add("deviceGUID", obj["dev_uniq_id"]);
					}
					// Xmlの内容とMessage送信したい中身が違う。
					// Xmlの内容を１件取得
					Dictionary<string, object> paramMen = new Dictionary<string, object>();
					paramMen.Add("prmAddr",  obj["prmAddr"]);
					paramMen.Add("cptName",  obj["cptName"]);
					paramMenList.Add(paramMen);
				}
			}

			if (0 < paramMenList.Count) {
                // リクエスト指令・送信(応答名=Response.Cmd、リクエスト指令名=Request.Cmd)
                bContinue = ConnectorInterface.request(RequestID, "add_cpt_info", paramCom, paramMenList);
                if (bContinue) {
                    // 次の状態設定
                    bContinue = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENTS);
                }
			}
			else {
				// With nothing to add, INIT is reached directly, so Cycle sends success on this
				// same tick.
				bContinue = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return bContinue;
		}
        //------------------------------
        // シーケンス
        private bool SeqWaitAddComponents()
        {
            bool bContinue = true;
			List<SequenceCommandInfo> receiveInfoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref receiveInfoList);

			if (receiveInfoList.Count == 0) {
				return true;
			}

            foreach (SequenceCommandInfo recv in receiveInfoList) {
                if (recv.RequestID != RequestID) {
                    // RequestIDが異なるため破棄
                    continue;
                }
                if (recv.Cmd != "add_cpt_info") {
                    // コマンドが異なるため破棄
                    continue;
                }
                if (1 == recv.Result) {
                    // 結果1は対象外
                    continue;
                }

                if (0x80000000 == recv.Result) { // 0x80000000:異常
                    bContinue = false;
                }

                // Reaching INIT here lets Cycle send the success result on this same tick.
                if (bContinue) {
	                // 次の状態設定
					bContinue = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return bContinue;
        }

		//------------------------------
        // 次の状態に移る
        private bool NextState(SEQ_STATE seqState)
        {
        	bool bContinue = true;

        	m_seqState = seqState;
        	NextStep();

            // INIT gets no progress report because Cycle sends the final 100 percent result
            // itself.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
            	// 完了割合((100 / 状態数) * 状態％)
                float rate = (100f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)seqState;
	            // 中間結果送信
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)rate, "");
            } 
            
            // Always true, so a step that ends with NextState returns true.
            return bContinue;
        }

		//------------------------------
        // シーケンス実行可否判定
        protected override bool CanExecSequence()
        {
			// 対象データがない、または基底の判定で不可なら実行しない
			if ((0 >= Vals.Count) || !base.CanExecSequence()) {
				// An empty Vals is rejected before the base check runs, because || stops at the
				// first true operand.
				return false;
			}

        	return true;
        }
    };
}
