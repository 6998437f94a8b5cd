/*
 * Runs a multi-step change of a component on a device as a state machine. On each Cycle in the RUN
 * state, the handler for m_seqState either sends one Connector request and moves to its WAIT
 * state, or skips ahead when Vals holds nothing for that step. A normal run first reads the values
 * at the ports listed under port_addr_info into that same dictionary. It then saves the new
 * component name, writes the new:list parameters, adds the add_cpt_connect links, and reads the
 * values at new:port_addr_info. When Key marks an undo, the first read is skipped and the values
 * already held in port_addr_info are written back after the links. Reaching SEQ_STATE_INIT is
 * reported as success, and any false from a handler as failure.
 */
using System;
using System.Collections.Generic;

namespace Designer.Sequence
{

    //==========================================================================
    // シーケンスクラス
    //--------------------------------------------------------------------------
    internal class Sequence_ComponentsSetForType : Sequence
    {
        /// <summary>
        /// Steps in declaration order. NextState turns the numeric value into a progress
        /// percentage, so INIT must stay 0, and inserting or reordering members shifts the reported
        /// progress.
        /// </summary>
        public enum SEQ_STATE : int
        {
            SEQ_STATE_INIT   = 0,
            SEQ_STATE_START,
            SEQ_STATE_GET_PRMS_FOR_OLD_LABEL,
            SEQ_STATE_WAIT_GET_PRMS_FOR_OLD_LABEL,
            SEQ_STATE_DEL_COMPONENT_CONNECTS,
            SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS,
            SEQ_STATE_SET_COMPONENTS_CHANGE,
            SEQ_STATE_WAIT_SET_COMPONENTS_CHANGE,
            SEQ_STATE_SET_PRMS,
            SEQ_STATE_WAIT_SET_PRMS,
            SEQ_STATE_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_SET_PRMS_FOR_LABEL,
            SEQ_STATE_WAIT_SET_PRMS_FOR_LABEL,
            SEQ_STATE_GET_PRMS_FOR_NEW_LABEL,
            SEQ_STATE_WAIT_GET_PRMS_FOR_NEW_LABEL,
            /// <summary>
            /// Count of the real states (16); 100 / 16 gives the 6.25 factor used in NextState.
            /// </summary>
            SEQ_STATE_NUM,
        };

        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /// <summary>
        /// Starts at START rather than INIT, because INIT is the finished state that Cycle reports
        /// as success.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        //======================================================================
        // コンストラクタ
        //----------------------------------------------------------------------
        public Sequence_ComponentsSetForType(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        //======================================================================
        // シーケンス処理起動
        //----------------------------------------------------------------------
        protected override void Cycle()
        {
            switch (ExecState)
            {
            case EXEC_STATE.EXEC_STATE_RUN:
                // A handler returns true when the step is still waiting or has advanced; false
                // ends the run with the failure flag and 0 percent.
                if (ExecSequence())
                {
                    // INIT has no case in ExecSequence. Handlers move here as their last step, so
                    // success with 100 percent is sent in the same Cycle that finished the work.
                    if ((int)m_seqState == (int)SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
                break;
            }
            // Called on every Cycle, whatever ExecState is, after this class has done its own
            // step.
            base.Cycle();
        }

        //======================================================================
        // タイムアウト処理
        //----------------------------------------------------------------------
        protected override void Timeout()
        {
            // A wait that times out is reported like any failed step: failure flag and 0 percent.
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }

        //======================================================================
        // シーケンス処理
        //----------------------------------------------------------------------
        private bool ExecSequence()
        {
            bool stay = true;

            // Each handler picks the next step itself through NextState, so one Cycle runs at most
            // one handler.
            switch (m_seqState)
            {
            case SEQ_STATE.SEQ_STATE_START                      : stay = SeqStart();                 break;
            case SEQ_STATE.SEQ_STATE_GET_PRMS_FOR_OLD_LABEL     : stay = SeqGetPrmsForOldLabel();    break;
            case SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_FOR_OLD_LABEL: stay = SeqWaitGetPrmsForOldLabel();break;
            case SEQ_STATE.SEQ_STATE_DEL_COMPONENT_CONNECTS     : stay = SeqDelComponentConnects();  break;
            case SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS: stay = SeqWaitDelComponentConnects();break;
            case SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE      : stay = SeqSetComponentsChange();   break;
            case SEQ_STATE.SEQ_STATE_WAIT_SET_COMPONENTS_CHANGE : stay = SeqWaitSetComponentsChange();break;
            case SEQ_STATE.SEQ_STATE_SET_PRMS                   : stay = SeqSetPrms();               break;
            case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS              : stay = SeqWaitSetPrms();           break;
            case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS     : stay = SeqAddComponentConnects();  break;
            case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS: stay = SeqWaitAddComponentConnects(); break;
            case SEQ_STATE.SEQ_STATE_SET_PRMS_FOR_LABEL         : stay = SeqSetPrmsForLabel();       break;
            case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS_FOR_LABEL    : stay = SeqWaitSetPrmsForLabel();  break;
            case SEQ_STATE.SEQ_STATE_GET_PRMS_FOR_NEW_LABEL     : stay = SeqGetPrmsForNewLabel();    break;
            case SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_FOR_NEW_LABEL: stay = SeqWaitGetPrmsForNewLabel();break;
            // INIT, SEQ_STATE_NUM and any unknown value land here and count as failure.
            default                                             : stay = false;                      break;
            }

            return stay;
        }

        private bool SeqStart()
        {
            bool stay = true;

            // Undo時は名称から変更を開始する
            if (IsUndo())
            {
                // The backup read of the old label's values is skipped on undo; SeqSetPrmsForLabel
                // later writes back whatever port_addr_info already holds.
                stay = NextState(SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE);
            }
            else
            {
                stay = NextState(SEQ_STATE.SEQ_STATE_GET_PRMS_FOR_OLD_LABEL);
            }

            return stay;
        }

        /// <summary>
        /// Builds one {prmAddr} request item per non-empty key of port_addr_info, then asks the
        /// device for the current values at those addresses.
        /// </summary>
        private bool SeqGetPrmsForOldLabel()
        {
            bool stay = true;

            List<Dictionary<string, object>> prmAddrs = new List<Dictionary<string, object>>();
            // Only the first Vals entry that carries port_addr_info is used; the break after it
            // ends the scan.
            foreach (Dictionary<string, object> valDic in Vals)
            {
                if (valDic.ContainsKey("port_addr_info"))
                {
                    // ラベル変更前のポートのアドレスを取得する
                    Dictionary<string, object> portAddrInfos = valDic["port_addr_info"] as Dictionary<string, object>;
                    // A port_addr_info that is not a Dictionary<string, object> makes the cast
                    // yield null and fails the sequence.
                    if (portAddrInfos == null)
                    {
                        stay = false;
                        break;
                    }
                    // 値取得依頼のアドレスとして設定
                    foreach (KeyValuePair<string, object> pair in portAddrInfos)
                    {
                        // Empty keys are not addresses and are left out of the request.
                        if (pair.Key == string.Empty) continue;
                        Dictionary<string, object> prmAddr = new Dictionary<string, object>();
                        prmAddr.Add("prmAddr", pair.Key);
                        prmAddrs.Add(prmAddr);
                    }
                    break;
                }
            }

            if (stay)
            {
                // With no addresses (no port_addr_info entry, or only empty keys) there is nothing
                // to back up, so the name change starts directly.
                if (0 < prmAddrs.Count)
                {
                    // ラベル変更前のポートのアドレスに紐づくパラメータの値を取得する
                    if (!Key.ContainsKey("dev_uniq_id"))
                    {
                        // Without the device GUID in Key the request cannot be addressed, so the
                        // step fails.
                        return false;
                    }
                    Dictionary<string, object> tmpKey = new Dictionary<string, object>();
                    tmpKey.Add("deviceGUID", Key["dev_uniq_id"]);     // デバイスのGUID

                    // request reports whether the send was accepted; false fails the step before
                    // any WAIT state is entered.
                    stay = Connector.ConnectorInterface.request(RequestID, "getData_prm_val", tmpKey, prmAddrs);
                    if (stay)
                    {
                        // リクエスト成功
                        stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_FOR_OLD_LABEL);
                    }
                }
                else
                {
                    // コンポーネント変更名前変更処理開始
                    stay = NextState(SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE);
                }
            }

            return stay;
        }

        private bool SeqWaitGetPrmsForOldLabel()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            // Takes the replies that have arrived since the last Cycle; replies that do not match
            // below are not acted on here.
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                // No reply yet: stay in this state and check again on the next Cycle.
                return true;
            }
            // Only a finished reply for this sequence's RequestID and the getData_prm_val command
            // is handled; a PROCESSING reply keeps the state waiting.
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "getData_prm_val" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    // Only API_RESULT_FAILED counts as failure; any other finished result is taken
                    // as success.
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        Dictionary<string, System.Object> portAddrInfos = null;
                        // Finds the same port_addr_info dictionary object the request was built
                        // from, so the returned values are written into Vals itself and go out
                        // with later SendResult calls.
                        foreach (Dictionary<string, System.Object> valDic in Vals)
                        {
                            if (valDic.ContainsKey("port_addr_info"))
                            {
                                portAddrInfos = valDic["port_addr_info"] as Dictionary<string, System.Object>;
                                break;
                            }
                        }
                        foreach (Dictionary<string, System.Object> recvValDic in recvSeqCmdInfo.Vals)
                        {
                            // Each reply item pairs an address with its value as text; items
                            // missing either key are skipped.
                            if (recvValDic.ContainsKey("prmAddr") && recvValDic.ContainsKey("prmStr"))
                            {
                                string prmAddr = recvValDic["prmAddr"].ToString();
                                string prmStr = recvValDic["prmStr"].ToString();
                                // Only addresses already present as keys are updated, so a reply
                                // cannot add entries. For example, {"A": ""} with a reply
                                // {prmAddr: "A", prmStr: "5"} leaves {"A": "5"}.
                                if (portAddrInfos.ContainsKey(prmAddr))
                                {
                                    portAddrInfos[prmAddr] = prmStr;
                                }
                            }
                        }
                    }
                    if (stay)
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE);
                    }
                }
            }

            return stay;
        }

        private bool SeqDelComponentConnects()
        {
            bool stay = true;

            List<Dictionary<string, System.Object>> connectInfos = new List<Dictionary<string, System.Object>>();
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                if (valDic.ContainsKey("all_link_delete"))
                {
                    Dictionary<string, System.Object> tmpConnectInfos = new Dictionary<string, System.Object>();
                    tmpConnectInfos.Add("prmAddr", valDic["all_link_delete"]);              // パラメータアドレス
                    connectInfos.Add(tmpConnectInfos);
                }
            }

            // 削除するパラメータアドレスが決まらなかったら、リンク情報から判断する
            if (connectInfos.Count <= 0)
            {
                foreach (Dictionary<string, System.Object> valDic in Vals)
                {
                    if (valDic.ContainsKey("del_cpt_connect") &&    // Connect削除
                        valDic.ContainsKey("from_cpt") &&           // FROMコンポーネント名
                        valDic.ContainsKey("from_cpt_port") &&      // FROMコンポーネント出力ポート
                        valDic.ContainsKey("to_cpt") &&             // TOコンポーネント名
                        valDic.ContainsKey("to_cpt_port"))          // TOコンポーネント入力ポート
                    {
                        Dictionary<string, System.Object> tmpConnectInfos = new Dictionary<string, System.Object>();
                        tmpConnectInfos.Add("from_cpt", valDic["from_cpt"]);                  // FROMコンポーネント名
                        tmpConnectInfos.Add("from_cpt_port", valDic["from_cpt_port"]);        // FROMコンポーネント出力ポート
                        tmpConnectInfos.Add("to_cpt", valDic["to_cpt"]);                      // TOコンポーネント名
                        tmpConnectInfos.Add("to_cpt_port", valDic["to_cpt_port"]);            // TOコンポーネント入力ポート
                        connectInfos.Add(tmpConnectInfos);
                    }
                }
            }

            // コンポーネント間のリンク情報の削除
            if (0 < connectInfos.Count)
            {
                if (!Key.ContainsKey("dev_uniq_id")) return false;
                Dictionary<string, System.Object> tmpKey = new Dictionary<string, System.Object>();
                tmpKey.Add("deviceGUID", Key["dev_uniq_id"]);     // デバイスのGUID
                stay = Connector.ConnectorInterface.request(RequestID, "del_cpt_connect", tmpKey, connectInfos);
                if (stay)
                {
                    // リクエスト成功
                    stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS);
                }
            }
            else
            {
                // コンポーネント名変更処理開始
                stay = NextState(SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE);
            }

            return stay;
        }

        private bool SeqWaitDelComponentConnects()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "del_cpt_connect" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_SET_COMPONENTS_CHANGE);
                    }
                }
            }

            return stay;
        }

        /// <summary>
        /// Sends the component-name change taken from the first Vals entry alone; CanExecSequence
        /// guarantees that at least one entry exists.
        /// </summary>
        private bool SeqSetComponentsChange()
        {
            bool stay = true;

            var cptNameKey = "new:cptName";

            Dictionary<string, System.Object> tmpKey = new Dictionary<string, System.Object>();
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                // The first entry must carry the device GUID, the parameter address and the new
                // name under new:cptName, or the sequence fails. Unlike the other steps, the GUID
                // comes from this entry and not from Key.
                if (!valDic.ContainsKey("dev_uniq_id") ||     // デバイスのGUID
                    !valDic.ContainsKey("prmAddr") ||         // パラメータアドレス
                    !valDic.ContainsKey(cptNameKey))          // コンポーネント名
                {
                    return false;
                }
                tmpKey.Add("deviceGUID", valDic["dev_uniq_id"]);     // デバイスのGUID
                tmpKey.Add("prmAddr", valDic["prmAddr"]);           // パラメータアドレス
                tmpKey.Add("cptName", valDic[cptNameKey]);          // コンポーネント名
                // The break keeps later entries out, which also keeps tmpKey.Add from throwing on
                // duplicate keys.
                break;
            }

            // 変更したComponentsの保存
            stay = Connector.ConnectorInterface.request(RequestID, "set_cpt_change", tmpKey, new List<Dictionary<string, object>>());
            // No links are passed with this command; the empty list only fills the request's list
            // argument.
            if (stay)
            {
                // リクエスト成功
                stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_COMPONENTS_CHANGE);
            }

            return stay;
        }

        /// <summary>
        /// Reply matching works as in the other WAIT steps, here for set_cpt_change. Success
        /// continues to writing the new parameters.
        /// </summary>
        private bool SeqWaitSetComponentsChange()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "set_cpt_change" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS);
                    }
                }
            }

            return stay;
        }

        /// <summary>
        /// Collects new parameter items from every Vals entry that has a device GUID and a
        /// new:list, and sends all of them in one setData_prm_val request.
        /// </summary>
        private bool SeqSetPrms()
        {
            bool stay = true;

            var newPrmsKey = "new:list";

            Dictionary<string, Object> key = new Dictionary<string, object>();
            List<Dictionary<string, Object>> ls = new List<Dictionary<string, object>>();
            foreach (var e in Vals)
            {
                if (e.ContainsKey("dev_uniq_id") && e.ContainsKey(newPrmsKey))    // デバイスのGUID, 新しいパラメータ群
                {
                    string guid = e["dev_uniq_id"].ToString();
                    // new:list must hold a List<Dictionary<string, object>>. Its items are added
                    // to the request as the same dictionary objects, not copies.
                    var prms = e[newPrmsKey] as List<Dictionary<string, Object>>;
                    // Only the first matching entry's GUID addresses the request; GUIDs in later
                    // entries are not used, so every collected item goes to that one device.
                    if (!key.ContainsKey("deviceGUID"))
                    {
                        key.Add("deviceGUID", guid);     // デバイスのGUID
                    }

                    foreach (var t in prms)
                    {
                        if (t.ContainsKey("prmAddr"))    // パラメータアドレス
                        {
                            // An item is sent only if it has an address plus a value under
                            // prmValue or d:prmValue. For example, {prmAddr, d:prmValue} is kept
                            // and {prmAddr} alone is dropped.
                            if (t.ContainsKey("prmValue") || t.ContainsKey("d:prmValue"))
                            {
                                ls.Add(t);
                            }
                        }
                    }
                }
            }
            
            // 新しいパラメータが取得できているなら
            if (ls.Count > 0)
            {
                // Only reached with at least one item; with none, the else branch skips straight
                // to adding links.
                stay = Connector.ConnectorInterface.request(RequestID, "setData_prm_val", key, ls);
                if (stay)
                {
                    // リクエスト成功
                    stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);
                }
            }
            else
            {
                // コンポーネント間のリンク情報の追加処理開始
                stay = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
            }
            return stay;
        }

        /// <summary>
        /// Waits for the setData_prm_val reply tagged with RequestID. Success moves on to adding
        /// links.
        /// </summary>
        private bool SeqWaitSetPrms()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "setData_prm_val" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
                    }
                }
            }

            return stay;
        }

        /// <summary>
        /// Builds one link item per Vals entry flagged add_cpt_connect that names both endpoints,
        /// copying only the four component and port fields.
        /// </summary>
        private bool SeqAddComponentConnects()
        {
            bool stay = true;

            List<Dictionary<string, System.Object>> connectInfos = new List<Dictionary<string, System.Object>>();
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                // Entries missing any of the five keys are skipped silently, not failed.
                if (valDic.ContainsKey("add_cpt_connect") &&    // Connect追加
                    valDic.ContainsKey("from_cpt") &&           // FROMコンポーネント名
                    valDic.ContainsKey("from_cpt_port") &&      // FROMコンポーネント出力ポート
                    valDic.ContainsKey("to_cpt") &&             // TOコンポーネント名
                    valDic.ContainsKey("to_cpt_port"))          // TOコンポーネント入力ポート
                {
                    Dictionary<string, System.Object> tmpConnectInfos = new Dictionary<string, System.Object>();
                    tmpConnectInfos.Add("from_cpt", valDic["from_cpt"]);                  // FROMコンポーネント名
                    tmpConnectInfos.Add("from_cpt_port", valDic["from_cpt_port"]);        // FROMコンポーネント出力ポート
                    tmpConnectInfos.Add("to_cpt", valDic["to_cpt"]);                      // TOコンポーネント名
                    tmpConnectInfos.Add("to_cpt_port", valDic["to_cpt_port"]);            // TOコンポーネント入力ポート
                    connectInfos.Add(tmpConnectInfos);
                }
            }

            // コンポーネント間のリンク情報の追加
            if (0 < connectInfos.Count)
            {
                // The device GUID is required only when there are links to send.
                if (!Key.ContainsKey("dev_uniq_id")) return false;
                Dictionary<string, System.Object> tmpKey = new Dictionary<string, System.Object>();
                tmpKey.Add("deviceGUID", Key["dev_uniq_id"]);     // デバイスのGUID
                stay = Connector.ConnectorInterface.request(RequestID, "add_cpt_connect", tmpKey, connectInfos);
                if (stay)
                {
                    // リクエスト成功
                    stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
                }
            }
            else
            {
                // With no links to add, the next step is chosen at once: undo writes back the
                // saved label values, and a normal run reads the new label's values.
                if (IsUndo())
                {
                    // Undo時はラベル変更前メモリマップ反映処理開始
                    stay = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS_FOR_LABEL);
                }
                else
                {
	                // パラメータ変更処理開始
	                stay = NextState(SEQ_STATE.SEQ_STATE_GET_PRMS_FOR_NEW_LABEL);
                }
            }

            return stay;
        }

        private bool SeqWaitAddComponentConnects()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "add_cpt_connect" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        // Uses the same undo split as SeqAddComponentConnects, so the run
                        // continues the same way whether or not links were sent.
                        if (IsUndo())
                        {
                            // Undo時はラベル変更前メモリマップ反映処理開始
                            stay = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS_FOR_LABEL);
                        }
                        else
                        {
	                        // パラメータ変更処理開始
	                        stay = NextState(SEQ_STATE.SEQ_STATE_GET_PRMS_FOR_NEW_LABEL);
                        }
                    }
                }
            }

            return stay;
        }

        /// <summary>
        /// Writes the values held in the first port_addr_info entry back to their addresses on the
        /// device, then ends the sequence.
        /// </summary>
        private bool SeqSetPrmsForLabel()
        {
            bool stay = true;

            List<Dictionary<string, System.Object>> prms = new List<Dictionary<string, System.Object>>();
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                if (valDic.ContainsKey("port_addr_info"))
                {
                    // ラベル変更前のポートのアドレスを取得する
                    Dictionary<string, System.Object> portAddrInfos = valDic["port_addr_info"] as Dictionary<string, System.Object>;
                    // As in the backup read, a port_addr_info of the wrong type fails the
                    // sequence.
                    if (portAddrInfos == null)
                    {
                        stay = false;
                        break;
                    }
                    // 設定用のパラメータ値を作成
                    foreach (KeyValuePair<string, System.Object> pair in portAddrInfos)
                    {
                        // Entries with an empty address or an empty value text are skipped. For
                        // example, {"A": "10", "B": ""} sends only A = "10".
                        if (pair.Key == string.Empty || pair.Value.ToString() == string.Empty) continue;
                        Dictionary<string, System.Object> prm = new Dictionary<string, System.Object>();
                        prm.Add("prmAddr", pair.Key);
                        // Values are sent as text via ToString, the same form as the prmStr values
                        // the backup read stores.
                        prm.Add("prmValue", pair.Value.ToString());
                        prms.Add(prm);
                    }
                    break;
                }
            }

            if (stay)
            {
                // With nothing to restore, the run ends at INIT and Cycle reports success.
                if (0 < prms.Count)
                {
                    // ラベル変更前のポートのアドレスに紐づくパラメータにバックアップの値を設定する
                    if (!Key.ContainsKey("dev_uniq_id")) return false;
                    Dictionary<string, System.Object> tmpKey = new Dictionary<string, System.Object>();
                    tmpKey.Add("deviceGUID", Key["dev_uniq_id"]);     // デバイスのGUID
                    stay = Connector.ConnectorInterface.request(RequestID, "setData_prm_val", tmpKey, prms);
                    if (stay)
                    {
                        // リクエスト成功
                        stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS_FOR_LABEL);
                    }
                }
                else
                {
                    NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return stay;
        }

        /// <summary>
        /// Waits for the restore's reply. Its command is setData_prm_val, the same as
        /// SeqWaitSetPrms, so the current state alone decides which step the reply finishes.
        /// Success ends at INIT.
        /// </summary>
        private bool SeqWaitSetPrmsForLabel()
        {
            bool stay = true;

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "setData_prm_val" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        stay = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return stay;
        }

        /// <summary>
        /// Works like SeqGetPrmsForOldLabel for the ports after the change: it reads the addresses
        /// from the first entry with new:port_addr_info and requests their current values.
        /// </summary>
        private bool SeqGetPrmsForNewLabel()
        {
            bool stay = true;

            var newPortKey = "new:port_addr_info";

            List<Dictionary<string, System.Object>> prmAddrs = new List<Dictionary<string, System.Object>>();
            foreach (Dictionary<string, System.Object> valDic in Vals)
            {
                if (valDic.ContainsKey(newPortKey))
                {
                    // ラベル変更後のポートのアドレスを取得する
                    Dictionary<string, System.Object> portAddrInfos = valDic[newPortKey] as Dictionary<string, System.Object>;
                    // A new:port_addr_info of the wrong type fails the sequence.
                    if (portAddrInfos == null)
                    {
                        stay = false;
                        break;
                    }
                    // 値取得依頼のアドレスとして設定
                    foreach (KeyValuePair<string, System.Object> pair in portAddrInfos)
                    {
                        if (pair.Key == string.Empty) continue;
                        Dictionary<string, System.Object> prmAddr = new Dictionary<string, System.Object>();
                        prmAddr.Add("prmAddr", pair.Key);
                        prmAddrs.Add(prmAddr);
                    }
                    break;
                }
            }

            if (stay)
            {
                // With no new-port addresses, the run simply ends at INIT.
                if (0 < prmAddrs.Count)
                {
                    // ラベル変更後のポートのアドレスに紐づくパラメータの値を取得する
                    if (!Key.ContainsKey("dev_uniq_id"))
                    {
                        return false;
                    }
                    Dictionary<string, System.Object> tmpKey = new Dictionary<string, System.Object>();
                    tmpKey.Add("deviceGUID", Key["dev_uniq_id"]);     // デバイスのGUID

                    stay = Connector.ConnectorInterface.request(RequestID, "getData_prm_val", tmpKey, prmAddrs);
                    if (stay)
                    {
                        // リクエスト成功
                        stay = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_FOR_NEW_LABEL);
                    }
                }
                else
                {
                    // 何もせず終了
                    stay = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return stay;
        }

        /// <summary>
        /// Stores each returned prmStr into the new:port_addr_info dictionary in Vals, only for
        /// addresses already present, then ends at INIT. The success result sent by Cycle therefore
        /// carries these values.
        /// </summary>
        private bool SeqWaitGetPrmsForNewLabel()
        {
            bool stay = true;

            var newPortKey = "new:port_addr_info";

            // シーケンスコマンドリストを強制処理で取得
            List<SequenceCommandInfo> seqCmdList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref seqCmdList);

            // 受信チェック
            if (seqCmdList.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo recvSeqCmdInfo in seqCmdList)
            {
                // APIの処理結果をチェック
                if (recvSeqCmdInfo.RequestID == RequestID && 
                    recvSeqCmdInfo.Cmd == "getData_prm_val" &&
                    recvSeqCmdInfo.Result != Sequence.API_RESULT_PROCESSING)
                {
                    if (recvSeqCmdInfo.Result == Sequence.API_RESULT_FAILED)
                    {
                        stay = false;
                    }
                    if (stay)
                    {
                        Dictionary<string, System.Object> portAddrInfos = null;
                        foreach (Dictionary<string, System.Object> valDic in Vals)
                        {
                            if (valDic.ContainsKey(newPortKey))
                            {
                                portAddrInfos = valDic[newPortKey] as Dictionary<string, System.Object>;
                                break;
                            }
                        }
                        foreach (Dictionary<string, System.Object> recvValDic in recvSeqCmdInfo.Vals)
                        {
                            if (recvValDic.ContainsKey("prmAddr") && recvValDic.ContainsKey("prmStr"))
                            {
                                string prmAddr = recvValDic["prmAddr"].ToString();
                                string prmStr = recvValDic["prmStr"].ToString();
                                if (portAddrInfos.ContainsKey(prmAddr))
                                {
                                    portAddrInfos[prmAddr] = prmStr;
                                }
                            }
                        }
                    }
                    if (stay)
                    {
                        NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return stay;
        }


        //======================================================================
        // 次のステップへ進める
        //----------------------------------------------------------------------
        private bool NextState(SEQ_STATE seqState)
        {
            // Sets the step, calls NextStep, and for every state except INIT sends a progress
            // result. It always returns true, so the value a caller returns after it is true.
            bool stay = true;

            m_seqState = seqState;
            NextStep();

            // 送信結果を判定し、結果を送る
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // 6.25 percent per state number; for example, WAIT_SET_PRMS (9) gives 56.25, sent
                // as 56, and WAIT_GET_PRMS_FOR_NEW_LABEL (15) gives 93.
                float per = 6.25f * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)per);
            }

            return stay;
        }

        // 実行可能かどうか
        protected override bool CanExecSequence()
        {
            // A run with empty Vals is refused before the base check, so the steps can rely on at
            // least one entry.
            if (0 < Vals.Count) return base.CanExecSequence();
            return false;
        }

        // Undo判定
        protected bool IsUndo()
        {
            // Undo applies only when Key has an undoredo entry whose text parses as true.
            if (Key.ContainsKey("undoredo"))
            {
                bool bUndo = true;
                // Boolean.TryParse sets bUndo to false when the text is not a valid boolean, so
                // "1" or "yes" counts as not undo.
                Boolean.TryParse(Key["undoredo"].ToString(), out bUndo);
                return bUndo;
            }
            return false;
        }
    }

} //namespace Designer.Sequence
