/*
 * Adds virtual devices and then writes their clock, YDIF and, for XMV models, channel input
 * parameters. Cycle runs a state machine. SeqAddObjects sends one add_object request covering
 * every entry whose object_type is virtual_device, and SeqWaitAddObjects waits for its final
 * reply. SeqSetPrms then sends one setData_prm_val request per device entry, each with its own
 * request ID, and SeqWaitSetPrms waits until every such ID is answered. Reaching INIT ends the run
 * with success, while any false return from a state handler, or a timeout, reports failure.
 */
using Designer.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;

using Localizer                         = Designer.Common.localizer;
using GuidCreator                       = Designer.Common.GuidCreator;
using ObjectNumCounter                  = Designer.Common.ObjectNumCounter;

using ConnectorInterface                = Designer.Connector.ConnectorInterface;
using DevDescReaderInstance             = Designer.Common.DevDescReaderInstance;

namespace Designer.Sequence {
    /// <summary>
    /// YDIF接続デバイスを追加し、パラメータを設定するSequenceクラス
    /// </summary>
    class Sequence_YDIFDevicesAdd : Sequence {
        /// <summary>
        /// ADD_OBJECTS is an alias of START (1), so the later states are 2 to 4 and SEQ_STATE_NUM
        /// is 5. INIT (0) is the finished state.
        /// </summary>
        public enum SEQ_STATE {
            SEQ_STATE_INIT,
            SEQ_STATE_START,
            SEQ_STATE_ADD_OBJECTS = SEQ_STATE_START,
            SEQ_STATE_WAIT_ADD_OBJECTS,
            SEQ_STATE_SET_PRMS,
            SEQ_STATE_WAIT_SET_PRMS,
            SEQ_STATE_NUM
        };
        /// <summary>
        /// SeqSetPrms writes the plain numbers 1, 4 and 5, which match INT_48, EXT_CASCADE and
        /// EXT_DANTE in this order.
        /// </summary>
        public enum PRM_VAL_CLOCK_SELECT {
            PRM_VAL_CLOCK_INT_44_1,     // 内蔵 44.1kHz
            PRM_VAL_CLOCK_INT_48,       // 内蔵 48kHz
            PRM_VAL_CLOCK_INT_88_2,     // 内蔵 88.2kHz
            PRM_VAL_CLOCK_INT_96,       // 内蔵 96kHz
            PRM_VAL_CLOCK_EXT_CASCADE,  // 外部 カスケード
            PRM_VAL_CLOCK_EXT_DANTE,    // 外部 Dante
            PRM_VAL_CLOCK_SLOT_1_2,     // スロット 1 / 2
            PRM_VAL_CLOCK_SLOT_3_4,     // スロット 3 / 4
            PRM_VAL_CLOCK_SLOT_5_6,     // スロット 5 / 6
            PRM_VAL_CLOCK_SLOT_7_8,     // スロット 7 / 8
            PRM_VAL_CLOCK_SLOT_9_10,    // スロット 9 / 10
            PRM_VAL_CLOCK_SLOT_11_12,   // スロット 11 / 12
            PRM_VAL_CLOCK_SLOT_13_14,   // スロット 13 / 14
            PRM_VAL_CLOCK_SLOT_15_16,   // スロット 15 / 16
            NUM_OF_PRM_VAL_CLOCK
        };
        /// <summary>
        /// SeqSetPrms writes 0, 1 and 2 directly, and these line up with the members here.
        /// </summary>
        public enum PRM_VAL_YDIF_MODE {
            PRM_VAL_YDIF_MODE_DISTRIBUTION, // YDIF モード Distribution
            PRM_VAL_YDIF_MODE_CASCADE,      // YDIF モード Cascade
            PRM_VAL_YDIF_MODE_NO_ASSIGN,    // YDIF モード No Assign
            NUM_OF_PRM_VAL_YDIF_MODE
        };
        public enum PRM_VAL_CH_INPUT_SELECT {
            PRM_VAL_CH_INPUT_SELECT_ANALOG, // チャンネル入力モード アナログ
            PRM_VAL_CH_INPUT_SELECT_DIGITAL,// チャンネル入力モード デジタル
            NUM_OF_PRM_VAL_CH_INPUT_SELECT
        };

        public SEQ_STATE SeqState {
            get { return m_seqState; }
        }

        /// <summary>
        /// Model names are compared as exact strings. MTX5-D and MTX3 select the MTX parameter
        /// addresses, and every other model selects the child addresses.
        /// </summary>
        public readonly string DEV_MODEL_MTX3       = "MTX3";
        public readonly string DEV_MODEL_MTX5D      = "MTX5-D";
        public readonly string DEV_MODEL_XMV4140    = "XMV4140";
        public readonly string DEV_MODEL_XMV4280    = "XMV4280";
        public readonly string DEV_MODEL_XMV8140    = "XMV8140";
        public readonly string DEV_MODEL_XMV8280    = "XMV8280";
        public readonly string DEV_SERIES_XMV       = "XMV";

        /// <summary>
        /// Each setting has one address for MTX models and one for other models, and the
        /// GetPrmAddressFor helpers choose between them.
        /// </summary>
        public readonly string PRM_ADDR_MTX_CLOCK_SELECT     = "0/1/5/0/0/0/0";
        public readonly string PRM_ADDR_CHILD_CLOCK_SELECT   = "0/1/2/0/0/0/0";
        public readonly string PRM_ADDR_MTX_YDIF_MODE        = "0/1/11/0/0/0/0";
        public readonly string PRM_ADDR_CHILD_YDIF_MODE      = "0/1/6/0/0/0/0";
        public readonly string PRM_ADDR_MTX_YDIF_POS         = "0/1/11/0/0/1/0";
        public readonly string PRM_ADDR_CHILD_YDIF_POS       = "0/1/6/0/0/1/0";
        public readonly string PRM_ADDR_MTX_YDIF_SINGLE      = "0/1/11/0/0/2/0";
        public readonly string PRM_ADDR_CHILD_YDIF_SINGLE    = "0/1/6/0/0/2/0";
        /// <summary>
        /// {x} is replaced by the zero-based channel index, so channel 3 becomes 512/1/11/3/0/0/0.
        /// The 4CH and 8CH counts bound that index.
        /// </summary>
        public readonly string PRM_ADDR_XMV_CH_INPUT_SELECT  = "512/1/11/{x}/0/0/0";
        public readonly int    PRM_X_NUM_XMV_4CH             = 4;
        public readonly int    PRM_X_NUM_XMV_8CH             = 8;




        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        public Sequence_YDIFDevicesAdd(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor) {
        }

        /// <summary>
        /// Success is sent with progress 100 only on the cycle that reaches INIT, and any false
        /// from a state handler sends failure at once.
        /// </summary>
        protected override void Cycle() {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                } else {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals);
                }
            }
            base.Cycle();
        }

        protected override void Timeout() {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals);
        }

        private bool ExecSequence() {
            bool ret = true;
            switch (m_seqState) {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqAddObjects();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_OBJECTS:
                    ret = SeqWaitAddObjects();
                    break;
                case SEQ_STATE.SEQ_STATE_SET_PRMS:
                    ret = SeqSetPrms();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS:
                    ret = SeqWaitSetPrms();
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Only virtual_device entries go into the add request, which is sent under this sequence's
        /// RequestID. With none, the state jumps straight to INIT, so no parameters are set either.
        /// </summary>
        private bool SeqAddObjects() {
            bool ret = true;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in this.Vals) {
                if (!val.ContainsKey("object_type")) { continue; }
                if (val["object_type"].ToString() != "virtual_device") { continue; }
                vals.Add(val);
            }
            if (0 < vals.Count) {
                ret = ConnectorInterface.request(RequestID, "asc_cmd:add_object", Key, vals);
                if (ret) { ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_OBJECTS); }
            } else {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return ret;
        }
        /// <summary>
        /// An empty poll returns true, so the next Cycle simply polls again. Replies for other
        /// requests or commands, and in-progress ones, are ignored. A final reply either fails the
        /// sequence or moves it to SET_PRMS.
        /// </summary>
        private bool SeqWaitAddObjects() {
            bool ret = true;

            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfos);
            if (cmdInfos.Count == 0) { return true; }

            foreach (SequenceCommandInfo cmdInfo in cmdInfos) {
                if (cmdInfo.RequestID != RequestID) { continue; }
                if (cmdInfo.Cmd != "asc_cmd:add_object") { continue; }
                if (cmdInfo.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING) { continue; }
                if (cmdInfo.Result == Sequence.SEQ_RESULT_FLAG_FAILED) { ret = false; }
                if(ret) { ret = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS); }
            }
            return ret;
        }

        /// <summary>
        /// Entries lacking any of the four device keys are skipped and do not use up a YDIF
        /// position.
        /// </summary>
        private bool SeqSetPrms() {
            bool ret = true;

            int ydifPos = 1;
            foreach (Dictionary<string, object> val in this.Vals) {
                if (!val.ContainsKey("dev_uniq_id") ||
                    !val.ContainsKey("dev_model") ||
                    !val.ContainsKey("dev_wordclock_source") ||
                    !val.ContainsKey("dev_ydif_mode")) { continue; }

                string devUID = val["dev_uniq_id"].ToString();
                string devModel = val["dev_model"].ToString();
                string clkSelect = val["dev_wordclock_source"].ToString();
                string ydifMode = val["dev_ydif_mode"].ToString();

                Dictionary<string, object> subVals = new Dictionary<string, object>();
                subVals.Add("deviceGUID", devUID);

                var prmData = new List<Dictionary<string, object>>();
                string requestID;

                // クロックソース
                int clock = 4; // カスケード
                // Only 48kHz and Dante are recognised. Any other source text, including 44.1kHz,
                // keeps the cascade value 4.
                if (clkSelect == "48kHz") { clock = 1; }
                else if (clkSelect == "Dante") { clock = 5; }

                var prmDataClockSelect = new Dictionary<string, object>();
                prmDataClockSelect.Add("prmAddr", GetPrmAddressForClockSelect(devModel));
                prmDataClockSelect.Add("prmValue", clock);
                prmData.Add(prmDataClockSelect);

                // YDIFモード
                int ydifValue = 2; // No Assign
                // Unrecognised modes fall back to 2, No Assign.
                if      (ydifMode == "Distribution") { ydifValue = 0; }
                else if (ydifMode == "Cascade")      { ydifValue = 1; }

                var prmDataYdifMode = new Dictionary<string, object>();
                prmDataYdifMode.Add("prmAddr", GetPrmAddressForYDIFMode(devModel));
                prmDataYdifMode.Add("prmValue", ydifValue);
                prmData.Add(prmDataYdifMode);

                // YDIFポジション
                int pos = ydifPos;

                // Positions follow the order of Vals starting from 1: the first qualifying device
                // gets 1, the second gets 2, and so on.
                var prmDataYdifPos = new Dictionary<string, object>();
                prmDataYdifPos.Add("prmAddr", GetPrmAddressForYDIFPos(devModel));
                prmDataYdifPos.Add("prmValue", pos);
                prmData.Add(prmDataYdifPos);
                ydifPos += 1;

                // シングルモードかどうか
                int single = ydifMode == "Distribution" ? 1 : 0;

                // Single mode is 1 only for Distribution, while Cascade and No Assign both write
                // 0.
                var prmDataSingleMode = new Dictionary<string, object>();
                prmDataSingleMode.Add("prmAddr", GetPrmAddressForYDIFSingle(devModel));
                prmDataSingleMode.Add("prmValue", single);
                prmData.Add(prmDataSingleMode);

                // XMV の場合は各入力チャンネルにバーチャルデバイスを
                // YDIF 経由で接続するために各チャンネルの入力を
                // デジタルにセットしておく
                string devSeries = String.Empty;
                // If the series lookup fails, the device gets no channel input entries and is
                // handled like a non-XMV model.
                if (DevDescReaderInstance.instance().GetDevDescForSeries(ref devSeries, devModel)) {
                    if (devSeries == DEV_SERIES_XMV) {
                        // XMV8140 and XMV8280 get 8 channel entries and all other XMV models get
                        // 4, each set to DIGITAL (1).
                        int xmvChNum = PRM_X_NUM_XMV_4CH;
                        if (devModel == DEV_MODEL_XMV8140 ||
                            devModel == DEV_MODEL_XMV8280) {
                            xmvChNum = PRM_X_NUM_XMV_8CH;
                        }
                        for (int xmvCh = 0; xmvCh < xmvChNum; xmvCh++) {
                            string prmAddr = PRM_ADDR_XMV_CH_INPUT_SELECT.Replace("{x}", xmvCh.ToString());
                            var prmDataXMVChInpSelectMode = new Dictionary<string, object>();
                            prmDataXMVChInpSelectMode.Add("prmAddr", prmAddr);
                            prmDataXMVChInpSelectMode.Add("prmValue", (int)PRM_VAL_CH_INPUT_SELECT.PRM_VAL_CH_INPUT_SELECT_DIGITAL);
                            prmData.Add(prmDataXMVChInpSelectMode);
                        }
                    }
                }

                // Each device gets a fresh request ID that is added to WaitRequestIDList, and the
                // state then waits for the replies to those IDs.
                requestID = GuidCreator.NewGuid();
                // A failed send stops the loop. IDs already added stay in WaitRequestIDList, and
                // the false result makes Cycle report failure.
                ret = ConnectorInterface.request(requestID, "setData_prm_val", subVals, prmData);
                if (!ret) { break; }
                WaitRequestIDList.Add(requestID);
            }
            // If no entry qualified, no request was sent, so the sequence finishes here instead of
            // waiting.
            if (ret) { ret = NextState(WaitRequestIDList.Count == 0 ? SEQ_STATE.SEQ_STATE_INIT : SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);}
            return ret;
        }
        /// <summary>
        /// Each final reply removes its ID whether it failed or not. Once one fails, ret stays
        /// false for the rest of the batch, so INIT is entered only when the last outstanding ID is
        /// removed and no failure was seen in that poll.
        /// </summary>
        private bool SeqWaitSetPrms() {
            bool ret = true;
            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref cmdInfos);
            if (cmdInfos.Count == 0) { return true; }
            foreach (SequenceCommandInfo cmdInfo in cmdInfos) {
                // A reply is matched against the IDs of the parameter requests made by
                // GuidCreator.
                if (!WaitRequestIDList.Contains(cmdInfo.RequestID)) { continue; }
                if (cmdInfo.Cmd != "setData_prm_val") { continue; }
                if (cmdInfo.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING) { continue; }
                if (cmdInfo.Result == Sequence.SEQ_RESULT_FLAG_FAILED) { ret = false; }
                WaitRequestIDList.Remove(cmdInfo.RequestID);
                if(ret && WaitRequestIDList.Count == 0) { ret = NextState(SEQ_STATE.SEQ_STATE_INIT);}
            }
            return ret;
        }
        /// <summary>
        /// Progress is 100 / 5 times the state value: WAIT_ADD_OBJECTS gives 40, SET_PRMS 60 and
        /// WAIT_SET_PRMS 80. INIT sends none because Cycle sends the final 100.
        /// </summary>
        private bool NextState(SEQ_STATE seqState) {
            bool ret = true;

            m_seqState = seqState;
            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
                float progress = (100f / (UInt32)SEQ_STATE.SEQ_STATE_NUM) * (UInt32)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress);
            }
            return ret;
        }

        /// <summary>
        /// The device count check runs first, so its error dialog can appear. An empty Vals is
        /// rejected next, before the base checks run.
        /// </summary>
        protected override bool CanExecSequence() {
            if (!CanAddObjects()) { return false; }
            if (0 >= Vals.Count) { return false; }
            return base.CanExecSequence();
        }

        /// <summary>
        /// Counts virtual_device entries and asks ObjectNumCounter whether that many more devices
        /// may be added. If not, it shows a localized error naming DNVAL.DEVICE_ADD_NUM_MAX and
        /// refuses. With nothing to add, the check passes.
        /// </summary>
        private bool CanAddObjects() {
            int addNum = 0;
            foreach (Dictionary<string, object> val in Vals) {
                if (!val.ContainsKey("object_type")) { continue; }
                if (val["object_type"].ToString() == "virtual_device") { addNum += 1; }
            }
            if (0 < addNum) {
                if (!ObjectNumCounter.IsAddDevice(addNum)) {
                    string message = Localizer.GetMessage(Localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, new List<string> { DNVAL.DEVICE_ADD_NUM_MAX.ToString() });
                    ShowMessageBox("error", message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// All four address helpers follow the same rule: MTX5-D and MTX3 get the MTX address, and
        /// every other model gets the child address.
        /// </summary>
        private string GetPrmAddressForClockSelect(string model) {
            if ((model == DEV_MODEL_MTX5D) || (model == DEV_MODEL_MTX3)) {
                return PRM_ADDR_MTX_CLOCK_SELECT;
            }
            // 子機
            return PRM_ADDR_CHILD_CLOCK_SELECT; 
        }
        private string GetPrmAddressForYDIFMode(string model) {
            if ((model == DEV_MODEL_MTX5D) || (model == DEV_MODEL_MTX3)) {
                return PRM_ADDR_MTX_YDIF_MODE;
            }
            // 子機
            return PRM_ADDR_CHILD_YDIF_MODE;
        }
        private string GetPrmAddressForYDIFPos(string model) {
            if ((model == DEV_MODEL_MTX5D) || (model == DEV_MODEL_MTX3)) {
                return PRM_ADDR_MTX_YDIF_POS;
            }
            // 子機
            return PRM_ADDR_CHILD_YDIF_POS;
        }
        private string GetPrmAddressForYDIFSingle(string model) {
            if ((model == DEV_MODEL_MTX5D) || (model == DEV_MODEL_MTX3)) {
                return PRM_ADDR_MTX_YDIF_SINGLE;
            }
            // 子機
            return PRM_ADDR_CHILD_YDIF_SINGLE;
        }
    }
}
