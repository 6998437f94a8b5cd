/*
 * Runs a multi-step command sequence that adds objects to a diagram view and reports progress and
 * the final result through SendResult. Each Cycle call while the sequence runs lets ExecSequence
 * perform the step for the current m_seqState, and each step moves to the next state through
 * NextState. Labels are first renamed so they do not collide with labels already in the view. The
 * view type then selects one of two paths: one adds objects and applies DCP settings, the other
 * adds components, cards, parameter values, component connections and port labels. Two child
 * sequences receive the replies this sequence collects while they run.
 */
using System;
using System.Collections.Generic;


namespace Designer.Sequence
{
    /// <summary>
    /// ASVコマンドシーケンスオブジェクト追加クラス
    /// </summary>
    class Sequence_ObjectsAdd : Sequence
    {
        /// <summary>
        /// Child sequence created by SeqSetDCPConfig and polled by SeqWaitSetDCPConfig, which is
        /// the only state that reads it.
        /// </summary>
        Sequence_DevicesSetForDCPConfig m_seqDCPConfig;			// DCP設定シーケンス
		/// <summary>
		/// Child sequence created by SeqSetPortsLabelEdit and polled by SeqWaitSetPortsLabelEdit,
		/// which is the only state that reads it.
		/// </summary>
		Sequence_PortsLabelEdit m_seqPortsLabelEdit;			// ポートラベル編集シーケンス

		/// <summary>
		/// シーケンス状態
		/// </summary>
		public enum SEQ_STATE
        {
			SEQ_STATE_INIT,										// 初期状態
			/// <summary>
			/// START and ADJUSTMENT_OBJECT_LABEL share the value 1, so ExecSequence handles both
			/// with one case. The members after them count up from 2, which makes SEQ_STATE_NUM
			/// equal 16; NextState divides the progress range by that number.
			/// </summary>
			SEQ_STATE_START = 1,								// 開始状態
			SEQ_STATE_ADJUSTMENT_OBJECT_LABEL = 1,				// オブジェクトラベル調整中状態
			SEQ_STATE_ADD_OBJECTS,								// オブジェクト追加中状態
			SEQ_STATE_WAIT_ADD_OBJECTS,							// オブジェクト追加完了待ち状態
			SEQ_STATE_SEQ_SET_DCP_CONFIG,
			SEQ_STATE_WAIT_SEQ_SET_DCP_CONFIG,
			SEQ_STATE_ADD_COMPONENTS,
			SEQ_STATE_WAIT_ADD_COMPONENTS,
			SEQ_STATE_ADD_CARDS,
			SEQ_STATE_WAIT_ADD_CARDS,
			SEQ_STATE_SET_PRMS,
			SEQ_STATE_WAIT_SET_PRMS,
			SEQ_STATE_ADD_COMPONENT_CONNECTS,
			SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
			SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT,
			SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT,
			SEQ_STATE_NUM
        }

		/// <summary>
		/// シーケンス状態取得
		/// </summary>
		public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }
        /// <summary>
        /// The first Cycle therefore runs the label adjustment step.
        /// </summary>
        SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;		// シーケンス状態

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cmdInfo">コマンド情報</param>
		/// <param name="seq">親シーケンス</param>
		/// <param name="waitCursor">カーソルが待機中か</param>
		public Sequence_ObjectsAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, 0)
        {
        }

		/// <summary>
		/// サイクル状態
		/// </summary>
		protected override void Cycle()
        {
            // Steps advance only while the base class reports the run state. base.Cycle is still
            // called in every other state.
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    // A true result with any state other than INIT means the sequence is still in
                    // progress, so nothing is reported here; the intermediate percentages come
                    // from NextState.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // OK
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");
                    }
                }
                else
                {
                    // NG
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                }
            }
            // Runs after the step on every call, whether the step succeeded, failed or was
            // skipped.
            base.Cycle();
        }

		/// <summary>
		/// シーケンス制限時間状態
		/// </summary>
		protected override void Timeout()
        {
            // NG
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }

        /// <summary>
        /// シーケンス実行処理
        /// </summary>
        /// <returns>実行結果</returns>
        bool ExecSequence()
        {
            bool ret = true;
            // Exactly one step runs per call. Any step that returns false makes Cycle report
            // failure with 0 percent.
            switch (m_seqState)
            {
				case SEQ_STATE.SEQ_STATE_START:					// 開始要求状態
					ret = SeqChangeObjectLabel();
					break;

                case SEQ_STATE.SEQ_STATE_ADD_OBJECTS:		    // オブジェクト追加状態
                    ret = SeqAddObjects();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_ADD_OBJECTS:		// オブジェクト追加完了待ち状態
                    ret = SeqWaitAddObjects();
                    break;

				case SEQ_STATE.SEQ_STATE_SEQ_SET_DCP_CONFIG:
					ret = SeqSetDCPConfig();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_DCP_CONFIG:
					ret = SeqWaitSetDCPConfig();
					break;

				case SEQ_STATE.SEQ_STATE_ADD_COMPONENTS:		    // コンポーネント追加状態
					ret = SeqAddComponents();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENTS:		// コンポーネント追加完了待ち状態
					ret = SeqWaitAddComponents();
					break;

				case SEQ_STATE.SEQ_STATE_ADD_CARDS:				// カード追加状態
					ret = SeqAddCards();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS:			// カード追加完了待ち状態
					ret = SeqWaitAddCards();
					break;

				case SEQ_STATE.SEQ_STATE_SET_PRMS:				// プロパティ設定
					ret = SeqSetPrms();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS:			// プロパティ設定完了待ち状態
						ret = SeqWaitSetPrms();
					break;

				case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS:	// コンポーネント接続関係追加状態
					ret = SeqAddComponentConnects();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS:		// コンポーネント接続関係追加完了待ち状態
					ret = SeqWaitAddComponentConnects();
					break;

				case SEQ_STATE.SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT:
					ret = SeqSetPortsLabelEdit();
					break;

				case SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT:
					ret = SeqWaitSetPortsLabelEdit();
					break;

				// Values with no case, including SEQ_STATE_INIT and SEQ_STATE_NUM, return false
				// here.
				default:
                    ret = false;
                    break;
            }
            return ret;
        }

		/// <summary>
		/// 同じ種類のオブジェクト名が重複しない名称に変更
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqChangeObjectLabel()
		{
			// ビューが指定されているか
			if (!Key.ContainsKey("view"))
			{
				// ビューがなければ失敗
				return false;
			}
			// Every path below returns true. Failure only comes from the missing "view" key above,
			// or from NextState.
			bool ret = true;

			// ビューから同じ種類・ラベル名を取得
			var zoneLabels = Common.LabelMaker.ZoneLabels(SeqCmd.Sender as Northwoods.Go.GoView);
			// Existing labels are read from the command sender cast to a GoView, while the routing
			// below checks Key["view"]. These four collections also collect the new names as they
			// are assigned.
			var deviceGroupLabels = Common.LabelMaker.DeviceGroupLabels(SeqCmd.Sender as Northwoods.Go.GoView);
			var externalSpeakerLabels = Common.LabelMaker.ExternalSpeakerLabels(SeqCmd.Sender as Northwoods.Go.GoView);
			var componentLabels = Common.LabelMaker.ProcessorComponentLabels(SeqCmd.Sender as Northwoods.Go.GoView);

			// オブジェクト名の重複を避ける
			foreach (var val in Vals)
			{
				// Only zone, user_defined_group, external_device and component entries are
				// relabeled. Entries of other types, and entries missing the named keys, keep
				// their labels unchanged.
				if (val.ContainsKey("object_type"))
				{
					var ot = val["object_type"].ToString();
					if (ot == "zone")
					{
						if (val.ContainsKey("zone_uniq_id") && val.ContainsKey("zone_label"))
						{
							string zoneId = val["zone_uniq_id"].ToString();
							string zoneLabel = val["zone_label"].ToString();

							// The entry's dictionary is updated in place. The objects request and
							// the component request later send these same dictionaries, so they
							// carry the adjusted labels.
							zoneLabel = Common.LabelMaker.GetNameNoDup(zoneLabel, zoneLabels, Common.LabelMaker.Delimiter.Parentheses, 2);
							val["zone_label"] = zoneLabel;
							// Each assigned name is added to the set, so a second entry with the
							// same label in the same batch is renamed again instead of colliding
							// with the first.
							zoneLabels.Add(zoneLabel);
						}
					}
					else if (ot == "user_defined_group")
					{
						if (val.ContainsKey("udgroup_uniq_id") && val.ContainsKey("udgroup_label"))
						{
							string devGrpId = val["udgroup_uniq_id"].ToString();
							string devGrpLbl = val["udgroup_label"].ToString();

							devGrpLbl = Common.LabelMaker.GetNameNoDup(devGrpLbl, deviceGroupLabels, Common.LabelMaker.Delimiter.Parentheses, 2);
							val["udgroup_label"] = devGrpLbl;
							deviceGroupLabels.Add(devGrpLbl);
						}
					}
					else if (ot == "external_device")
					{
						if (val.ContainsKey("extdev_uniq_id") && val.ContainsKey("extdev_label"))
						{
							string extDevId = val["extdev_uniq_id"].ToString();
							string extDevLbl = val["extdev_label"].ToString();

							extDevLbl = Common.LabelMaker.GetNameNoDup(extDevLbl, externalSpeakerLabels, Common.LabelMaker.Delimiter.Parentheses, 2);
							val["extdev_label"] = extDevLbl;
							externalSpeakerLabels.Add(extDevLbl);
						}
					}
					else if (ot == "component")
					{
						// Components are renamed through object_label. Unlike the other three
						// types, no id key is required.
						if (val.ContainsKey("object_label"))
						{
							string cptLbl = val["object_label"].ToString();

							cptLbl = Common.LabelMaker.GetNameNoDup(cptLbl, componentLabels, Common.LabelMaker.Delimiter.Parentheses, 2);
							val["object_label"] = cptLbl;
							componentLabels.Add(cptLbl);
						}
					}
				}
			}

			if (ret)
			{
				// The as casts yield null for other view types. ProjectDrawView or TuningDrawView
				// take the object path. DeviceFreeConfigDrawView takes the component path. Any
				// other view finishes right away with INIT, which Cycle reports as success.
				if ((Key["view"] as Diagram.ProjectDrawView) != null || (Key["view"] as Diagram.TuningDrawView) != null)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_ADD_OBJECTS);
				}
				else if ((Key["view"] as Diagram.DeviceFreeConfigDrawView) != null)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENTS);
				}
				else
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
				}
			}

			return ret;
		}

		/// <summary>
		/// オブジェクト追加処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqAddObjects()
        {
            bool ret = true;

            // 追加するオブジェクトを取得
            List<Dictionary<string, object>> objAdds = new List<Dictionary<string, object>>();
            // Components are not part of this request; they are only handled on the component
            // path.
            foreach (Dictionary<string, object> val in Vals)
            {
                if (val.ContainsKey("object_type"))
                {
                    string objType = val["object_type"].ToString();
                    if (objType == "virtual_device" ||
                        objType == "external_device" ||
                        objType == "zone" ||
                        objType == "zoneitem" ||
						objType == "user_defined_group")
                    {
                        // The list holds the same dictionaries as Vals, so labels changed earlier
                        // are included.
                        objAdds.Add(val);
                    }
                }
            }
            // If there are no matching entries, the sequence finishes here and DCP configuration
            // is skipped as well.
            if (0 < objAdds.Count)
            {
                // オブジェクト追加
                ret = Connector.ConnectorInterface.request(RequestID, "asc_cmd:add_object", Key, objAdds);

                if (ret)
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_OBJECTS);
                }
            }
            else
            {
                // 追加するオブジェクトなし。完了
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }


        /// <summary>
        /// オブジェクト追加完了待ち処理
        /// </summary>
        /// <returns>実行結果</returns>
        bool SeqWaitAddObjects()
        {
            bool ret = true;

            // 返答情報リスト取り出し
            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            // Returns true with no replies, so the state stays unchanged and the same check runs
            // on the next cycle.
            PopReceiveInfoList(ref cmdInfos);
            if (cmdInfos.Count == 0)
            {
                return true;
            }

            // 取り出した返答情報リストの中から、今回のオブジェクト追加要求に対する返答があるか捜す
            foreach (SequenceCommandInfo info in cmdInfos)
            {
                // リクエストIDとコマンドが一致するか
                if ((info.RequestID == RequestID) && (info.Cmd == "asc_cmd:add_object"))
                {
                    // 結果チェック
                    if (info.Result != 1)
                    {
                        // A matching reply with result 1 leaves the state unchanged and waiting
                        // continues. 0x80000000 fails the sequence. Any other value advances to
                        // DCP configuration. Replies whose request ID or command differ are not
                        // acted on.
                        if (info.Result == 0x80000000)
                        {
                            ret = false;
                        }

                        if (ret)
                        {
                            ret = NextState(SEQ_STATE.SEQ_STATE_SEQ_SET_DCP_CONFIG);
                        }
                    }
                }
            }
            return ret;
        }


		/// <summary>
		/// ＤＣＰ設定処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqSetDCPConfig()
		{
			bool ret = true;

			// DCP対象機器を取得
			List<Dictionary<string, object>> changeDCPDevice = new List<Dictionary<string, object>>();
			foreach (var val in Vals)
			{
				// Only entries that carry both a device id and a DCP configuration list are passed
				// to the child sequence. Object type is not checked.
				if (val.ContainsKey("dev_uniq_id") && val.ContainsKey("dev_dcp_config_list"))
				{
					changeDCPDevice.Add(val);
				}
			}
			if (0 < changeDCPDevice.Count)
			{
				// The child gets an empty key and these entries as its values, with this sequence
				// as parent.
				SequenceCommandInfo cmdInfo = new SequenceCommandInfo("", new Dictionary<string, object>(), changeDCPDevice);
				m_seqDCPConfig = new Sequence_DevicesSetForDCPConfig(cmdInfo, this);
				if (m_seqDCPConfig == null)
				{
					// 不正
					ret = false;
				}
				if (ret)
				{
					// Waiting begins on the next cycle. The child's own progress is read there
					// through its ExecState and SeqState.
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_DCP_CONFIG);
				}
			}
			else
			{
				// 完了
				ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return ret;
		}

		/// <summary>
		/// ＤＣＰ設定要求完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitSetDCPConfig()
		{
			bool ret = true;

			// While the child runs, every reply this sequence receives is forwarded to the child,
			// so the child sees the responses to its own requests.
			if (m_seqDCPConfig.ExecState == EXEC_STATE.EXEC_STATE_RUN)
			{
				// 返答情報リスト取り出し
				List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
				PopReceiveInfoList(ref cmdInfos);
				foreach (SequenceCommandInfo info in cmdInfos)
				{
					// シーケンスへ返答情報を渡す
					m_seqDCPConfig.PushReceiveInfo(info);
				}
			}
			else if (m_seqDCPConfig.SeqState != Sequence_DevicesSetForDCPConfig.SEQ_STATE.SEQ_STATE_INIT)
			{
				// 失敗終了
				ret = false;
			}
			else
			{
				// 終了
				ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return ret;
		}


		/// <summary>
		/// コンポーネント追加処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqAddComponents()
		{
			bool ret = true;

			// 追加するコンポーネントを取得
			List<string> prmAddrs = new List<string>();
			Dictionary<string, object> keys = new Dictionary<string, object>();
			List<Dictionary<string, object>> cptAdds = new List<Dictionary<string, object>>();
			// Only component entries are collected here. A single component lacking dev_uniq_id,
			// prmAddr or cptName fails the whole step before any request is sent.
			foreach (var val in Vals)
			{
				if (val.ContainsKey("object_type"))
				{
					string objType = val["object_type"].ToString();
					if (objType == "component")
					{
						if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("prmAddr") || !val.ContainsKey("cptName"))
						{
							// 不正
							return false;
						}
						// The device GUID is taken from the first component only. Every component
						// in the request is sent under that one device.
						if (!keys.ContainsKey("deviceGUID"))
						{
							keys.Add("deviceGUID", val["dev_uniq_id"]);
						}
						string prmAddr = val["prmAddr"].ToString();
						// Entries are de-duplicated by prmAddr. For example, two entries with
						// prmAddr "P" and different names produce one add, using the first entry's
						// cptName.
						if (!prmAddrs.Contains(prmAddr))
						{
							Dictionary<string, object> cptAdd = new Dictionary<string, object>();
							cptAdd.Add("prmAddr", val["prmAddr"]);
							cptAdd.Add("cptName", val["cptName"]);
							cptAdds.Add(cptAdd);
							prmAddrs.Add(prmAddr);
						}
					}
				}
			}
			// With no components, card and parameter steps are skipped and the sequence moves
			// straight to component connections.
			if (0 < cptAdds.Count)
			{
				// コンポーネント追加
				ret = Connector.ConnectorInterface.request(RequestID, "add_cpt_info", keys, cptAdds);

				if (ret)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENTS);
				}
			}
			else
			{
				// 追加するコンポーネントなし
				ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
			}
			return ret;
		}


		/// <summary>
		/// コンポーネント追加完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitAddComponents()
		{
			bool ret = true;

			// 返答情報リスト取り出し
			List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref cmdInfos);
			if (cmdInfos.Count == 0)
			{
				return true;
			}

			// 取り出した返答情報リストの中から、今回のコンポーネント追加要求に対する返答があるか捜す
			foreach (SequenceCommandInfo info in cmdInfos)
			{
				// リクエストIDとコマンドが一致するか
				if ((info.RequestID == RequestID) && (info.Cmd == "add_cpt_info"))
				{
					// 結果チェック
					if (info.Result != 1)
					{
						// Same reply handling as the object wait: result 1 keeps waiting,
						// 0x80000000 fails, and any other result moves on to adding cards.
						if (info.Result == 0x80000000)
						{
							ret = false;
						}

						if (ret)
						{
							ret = NextState(SEQ_STATE.SEQ_STATE_ADD_CARDS);
						}
					}
				}
			}
			return ret;
		}


		/// <summary>
		/// カード追加処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqAddCards()
		{
			bool ret = true;

			// 追加するカードを取得
			List<string> slotIDs = new List<string>();
			Dictionary<string, object> keys = new Dictionary<string, object>();
			List<Dictionary<string, object>> cardAdds = new List<Dictionary<string, object>>();
			foreach (var val in Vals)
			{
				// Unlike SeqAddComponents, entries missing slotID or cardName are skipped without
				// failing, and an empty cardName also skips the entry.
				if (val.ContainsKey("object_type") &&
					val["object_type"].ToString() == "component" &&
					val.ContainsKey("dev_uniq_id") &&
					val.ContainsKey("slotID") &&
					val.ContainsKey("cardName"))
				{
					string devId = val["dev_uniq_id"].ToString();
					string slotId = val["slotID"].ToString();
					string cardName = val["cardName"].ToString();
					if (cardName != "")
					{
						// The de-duplication key joins device, slot and card. For example, device
						// "D", slot "3" and card "C" give "D/3/C", so a repeat of that triple is
						// sent once.
						string slotAddr = devId + "/" + slotId + "/" + cardName;
						if (!slotIDs.Contains(slotAddr))
						{
							// As with components, the first card-bearing entry's device id becomes
							// the single deviceGUID for the request.
							if (!keys.ContainsKey("deviceGUID"))
							{
								keys.Add("deviceGUID", devId);
							}
							Dictionary<string, object> cardAdd = new Dictionary<string, object>();
							cardAdd.Add("slotID", slotId);
							cardAdd.Add("cardName", cardName);
							cardAdds.Add(cardAdd);
							slotIDs.Add(slotAddr);
						}
					}
				}
			}
			if (0 < cardAdds.Count)
			{
				// カード追加
				ret = Connector.ConnectorInterface.request(RequestID, "add_card_info", keys, cardAdds);

				if (ret)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_CARDS);
				}
			}
			else
			{
				// With no cards, the sequence goes straight to parameter setting.
				ret = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS);
			}
			return ret;
		}


		/// <summary>
		/// カード追加完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitAddCards()
		{
			bool ret = true;

			// 返答情報リスト取り出し
			List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref cmdInfos);
			if (cmdInfos.Count == 0)
			{
				return true;
			}

			// 取り出した返答情報リストの中から、今回のカード追加要求に対する返答があるか捜す
			foreach (SequenceCommandInfo info in cmdInfos)
			{
				// リクエストIDとコマンドが一致するか
				if ((info.RequestID == RequestID) && (info.Cmd == "add_card_info"))
				{
					// 結果チェック
					if (info.Result != 1)
					{
						// Result 1 keeps waiting, 0x80000000 fails, and any other result moves on
						// to parameter setting.
						if (info.Result == 0x80000000)
						{
							ret = false;
						}

						if (ret)
						{
							ret = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS);
						}
					}
				}
			}
			return ret;
		}


		/// <summary>
		/// プロパティ設定処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqSetPrms()
		{
			bool ret = true;

			Dictionary<string, object> keys = new Dictionary<string, object>();
			List<Dictionary<string, object>> prms = new List<Dictionary<string, object>>();
			// オブジェクト毎に処理を行う
			foreach (var val in Vals)
			{
				// Any entry with a device id, a component address and a "list" qualifies, whatever
				// its object type. The deviceGUID again comes from the first such entry.
				if (val.ContainsKey("dev_uniq_id") && val.ContainsKey("prmAddr") && val.ContainsKey("list"))
				{
					var devGuid = val["dev_uniq_id"].ToString();
					var prmAddr = val["prmAddr"].ToString();
					// Each list item is one parameter. Only items with a prmAddr and either
					// "prmValue" or "d:prmValue" are sent.
					var listvals = val["list"] as List<Dictionary<string, object>>;
					if (!keys.ContainsKey("deviceGUID"))
					{
						keys.Add("deviceGUID", devGuid);
					}
					// プロパティリストを展開する
					foreach (var listval in listvals)
					{
						// プロパティリストの必要なデータを抜き出す必要がある
						if (listval.ContainsKey("prmAddr"))
						{
							// プロパティの値が取得されてるか
							if (listval.ContainsKey("prmValue") || listval.ContainsKey("d:prmValue"))
							{
								string lpAddr = listval["prmAddr"].ToString();
								// The list item itself is rewritten in place, so the "{cpt}"
								// placeholder is gone from Vals afterwards. For example, item
								// address "{cpt}/x" with entry prmAddr "P" becomes "P/x".
								listval["prmAddr"] = lpAddr.Replace("{cpt}", prmAddr);
								prms.Add(listval);
							}
						}
					}
				}
			}
			if (0 < prms.Count)
			{
				ret = Connector.ConnectorInterface.request(RequestID, "setData_prm_val", keys, prms);

				if (ret)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);
				}
			}
			else
			{
				// With no parameter values, the sequence moves on to component connections.
				ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
			}
			return ret;
		}


		/// <summary>
		/// プロパティ設定完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitSetPrms()
		{
			bool ret = true;

			// 返答情報リスト取り出し
			List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref cmdInfos);
			if (cmdInfos.Count == 0)
			{
				return true;
			}

			// 取り出した返答情報リストの中から、今回のプロパティ設定要求に対する返答があるか捜す
			foreach (SequenceCommandInfo info in cmdInfos)
			{
				// リクエストIDとコマンドが一致するか
				if ((info.RequestID == RequestID) && (info.Cmd == "setData_prm_val"))
				{
					// 結果チェック
					if (info.Result != 1)
					{
						// Result 1 keeps waiting, 0x80000000 fails, and any other result moves on
						// to component connections.
						if (info.Result == 0x80000000)
						{
							ret = false;
						}

						if (ret)
						{
							ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
						}
					}
				}
			}
			return ret;
		}


		/// <summary>
		/// コンポーネント接続関係追加処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqAddComponentConnects()
		{
			bool ret = true;

			// 追加するコンポーネント接続関係を取得
			List<Dictionary<string, object>> cptConnAdds = new List<Dictionary<string, object>>();
			foreach (var val in Vals)
			{
				// Only entries with all four endpoint keys are collected. The four values are
				// copied into new dictionaries, so no other keys from the entry are sent.
				if (val.ContainsKey("from_cpt") && val.ContainsKey("from_cpt_port") && val.ContainsKey("to_cpt") && val.ContainsKey("to_cpt_port"))
				{
					Dictionary<string, object> cptConnAdd = new Dictionary<string, object>();
					cptConnAdd.Add("from_cpt", val["from_cpt"]);
					cptConnAdd.Add("from_cpt_port", val["from_cpt_port"]);
					cptConnAdd.Add("to_cpt", val["to_cpt"]);
					cptConnAdd.Add("to_cpt_port", val["to_cpt_port"]);
					cptConnAdds.Add(cptConnAdd);
				}
			}
			if (0 < cptConnAdds.Count)
			{
				// Unlike the earlier component steps, the device id here comes from the sequence
				// Key rather than from each entry. If connections exist but Key lacks it, the step
				// fails.
				if (!Key.ContainsKey("dev_uniq_id"))
				{
					// 不正
					return false;
				}
				Dictionary<string, object> keys = new Dictionary<string, object>();
				keys.Add("deviceGUID", Key["dev_uniq_id"]);

				// コンポーネント接続関係追加
				ret = Connector.ConnectorInterface.request(RequestID, "add_cpt_connect", keys, cptConnAdds);

				if (ret)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
				}
			}
			else
			{
				// 追加するコンポーネント接続関係なし。完了
				ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}
			return ret;
		}


		/// <summary>
		/// コンポーネント接続関係追加完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitAddComponentConnects()
		{
			bool ret = true;

			// 返答情報リスト取り出し
			List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref cmdInfos);
			if (cmdInfos.Count == 0)
			{
				return true;
			}

			// 取り出した返答情報リストの中から、今回のコンポーネント接続関係追加要求に対する返答があるか捜す
			foreach (SequenceCommandInfo info in cmdInfos)
			{
				// リクエストIDとコマンドが一致するか
				if ((info.RequestID == RequestID) && (info.Cmd == "add_cpt_connect"))
				{
					// 結果チェック
					if (info.Result != 1)
					{
						// Result 1 keeps waiting, 0x80000000 fails, and any other result moves on
						// to port label editing.
						if (info.Result == 0x80000000)
						{
							ret = false;
						}

						if (ret)
						{
							ret = NextState(SEQ_STATE.SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT);
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// ポートラベル設定処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqSetPortsLabelEdit()
		{
			bool ret = true;

			// ポートラベル設定を取得
			List<Dictionary<string, object>> setPorts = new List<Dictionary<string, object>>();
			foreach (var val in Vals)
			{
				// Port label entries are recognised by the keys "obj", "new:label" and "label",
				// independent of object type.
				if (val.ContainsKey("obj") && val.ContainsKey("new:label") && val.ContainsKey("label"))
				{
					setPorts.Add(val);
				}
			}
			if (0 < setPorts.Count)
			{
				// Unlike the DCP child, this child receives this sequence's Key and a new UUID as
				// its request ID.
				SequenceCommandInfo cmdInfo = new SequenceCommandInfo("", Key, setPorts);
				cmdInfo.RequestID = Common.UuidMaker.NewUuidString();
				m_seqPortsLabelEdit = new Sequence_PortsLabelEdit(cmdInfo, this);
				if (m_seqPortsLabelEdit == null)
				{
					// 不正
					ret = false;
				}
				if (ret)
				{
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT);
				}
			}
			else
			{
				// ポートラベル設定なし。完了
				ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}
			return ret;
		}

		/// <summary>
		/// ポートラベル設定要求完了待ち処理
		/// </summary>
		/// <returns>実行結果</returns>
		bool SeqWaitSetPortsLabelEdit()
		{
			bool ret = true;

			// Same pattern as SeqWaitSetDCPConfig: replies are forwarded while the child runs.
			// Once it stops, a final state other than INIT fails this sequence, and INIT completes
			// it.
			if (m_seqPortsLabelEdit.ExecState == EXEC_STATE.EXEC_STATE_RUN)
			{
				// 返答情報リスト取り出し
				List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
				PopReceiveInfoList(ref cmdInfos);
				foreach (SequenceCommandInfo info in cmdInfos)
				{
					// シーケンスへ返答情報を渡す
					m_seqPortsLabelEdit.PushReceiveInfo(info);
				}
			}
			else if (m_seqPortsLabelEdit.SeqState != Sequence_PortsLabelEdit.SEQ_STATE.SEQ_STATE_INIT)
			{
				// 失敗終了
				ret = false;
			}
			else
			{
				// 終了
				ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}

			return ret;
		}

		/// <summary>
		/// 次のシーケンス状態変更
		/// </summary>
		/// <param name="seqState">シーケンス状態</param>
		/// <returns>実行結果</returns>
		bool NextState(SEQ_STATE seqState)
        {
			bool ret = true;

			// The state is stored before NextStep, so whatever NextStep does already sees the new
			// state.
			m_seqState = seqState;

            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
				// Progress is 100/16 = 6.25 percent per state value, truncated to an int. For
				// example, ADD_CARDS (8) reports 50 and WAIT_SEQ_SET_PORTS_LABEL_EDIT (15) reports
				// 93. INIT sends nothing here because Cycle reports the final 100.
				float percent = (float)(100.0 / (float)SEQ_STATE.SEQ_STATE_NUM) * (int)seqState;
				SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)percent, "");
            }

            // Always returns true, so callers that return its value cannot fail through it.
            return ret;
        }

        /// <summary>
        /// シーケンス実行可能か確認
        /// </summary>
        /// <returns>true:実行可</returns>
        protected override bool CanExecSequence()
        {
			// オブジェクトが追加できるかを先に調べる
			if (CanAddObjects())
			{
				// CanAddObjects runs first and may show an error dialog. An empty Vals or a failed
				// base check then blocks the run without any message.
				if (0 < Vals.Count && base.CanExecSequence())
				{
					return true;
				}
			}
            return false;
        }

		/// <summary>
		/// オブジェクトが追加できるかを調べる
		/// </summary>
		/// <returns>true:追加できる</returns>
		bool CanAddObjects()
		{
			// Only virtual_device, zone and zoneitem entries are counted. Zone items are counted
			// per zone id, and items without zone_uniq_id are not counted.
			int addDeviceNums = 0;
			int addZoneNums = 0;
			var addZoneItemNums = new Dictionary<string, int>();
			foreach (var val in Vals)
			{
				if (val.ContainsKey("object_type"))
				{
					var ot = val["object_type"].ToString();
					if (ot == "virtual_device")
					{
						addDeviceNums++;
					}
					else if (ot == "zone")
					{
						addZoneNums++;
					}
					else if (ot == "zoneitem" && val.ContainsKey("zone_uniq_id"))
					{
						var zoneId = val["zone_uniq_id"].ToString();
                        if (addZoneItemNums.ContainsKey(zoneId))
                        {
							addZoneItemNums[zoneId]++;
						}
                        else
                        {
							addZoneItemNums.Add(zoneId, 1);
						}
					}
				}
			}
			if (0 < addDeviceNums)
			{
				// The counts for this batch are checked against ObjectNumCounter. The first limit
				// exceeded shows a localized error with the matching maximum and stops the check.
				if (!Designer.Common.ObjectNumCounter.IsAddDevice(addDeviceNums))
				{
					var langKey = Common.localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM;
					var msgParams = new List<string>() { DNVAL.DEVICE_ADD_NUM_MAX.ToString() };
					var msg = Common.localizer.GetMessage(langKey, msgParams);
					ShowMessageBox("error", msg);
					return false;
				}
			}
			if (0 < addZoneNums)
			{
				if (!Designer.Common.ObjectNumCounter.IsAddZone(addZoneNums))
				{
					var langKey = Common.localizer.TR_KEY_ADD_ZONE_LIMIT_NUM;
					var msgParams = new List<string>() { DNVAL.ZONE_ADD_NUM_MAX.ToString() };
					var msg = Common.localizer.GetMessage(langKey, msgParams);
					ShowMessageBox("error", msg);
					return false;
				}
			}
			if (0 < addZoneItemNums.Count)
            {
                foreach (var pair in addZoneItemNums)
                {
                    // Each zone is checked separately with its own item count. For example, three
                    // items for zone "A" and one for zone "B" give two calls, with counts 3 and 1.
                    if (!Designer.Common.ObjectNumCounter.IsAddZoneItem(pair.Key, pair.Value))
                    {
						var langKey = Common.localizer.TR_KEY_ADD_ZONEITEM_LIMIT_NUM;
						var msgParams = new List<string>() { DNVAL.ZONEITEM_ADD_NUM_MAX.ToString() };
						var msg = Common.localizer.GetMessage(langKey, msgParams);
						ShowMessageBox("error", msg);
						return false;
					}
				}
			}
			return true;
		}
	}
}
