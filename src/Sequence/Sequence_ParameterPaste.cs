/*
 * Pastes parameter memories that were copied earlier onto parameters of a target device.
 * CanExecSequence does the gatekeeping. It takes the copied entries from GlobalTemporaryInstance,
 * checks that the target device has a known model, and requires at least one target entry whose
 * memory_name matches a copied one; otherwise it shows a localized error. The START step then
 * builds a copy description from m_copyVals and one parameter descriptor per Vals entry, and sends
 * both in a single asc_cmd:paste_prms_object request under this RequestID. The wait step drains
 * replies; result 0x80000006 may show an incompatibility message and fails, as does 0x80000000,
 * and other results complete the sequence.
 */
using Designer.Diagram;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;
using Localizer = Designer.Common.localizer;

namespace Designer.Sequence
{
    internal class Sequence_ParameterPaste : Sequence
    {
        // シーケンスの状態
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT is the finished state: Cycle sends success only after the wait step moves here.
            /// </summary>
            SEQ_STATE_INIT = 0,                     // 初期状態
            SEQ_STATE_START = 1,                    // シーケンス開始
            SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS,      // 応答待ち：論理設定オブジェクトペースト
            /// <summary>
            /// SEQ_STATE_NUM is 3 and serves as the divisor in the NextState progress calculation.
            /// </summary>
            SEQ_STATE_NUM,                          // EOF
        }
        // シーケンスの状態の取得
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /************************************************************/
        // 内部変数
        // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>コピー情報</summary>
        private List<Dictionary<string, object>> m_copyVals = new List<Dictionary<string, object>>();
        /// <summary>ペースト情報</summary>
        private List<Dictionary<string, object>> m_pasteVals = new List<Dictionary<string, object>>();
        /************************************************************/
        // シーケンス ＜論理設定オブジェクトペースト＞
        /************************************************************/
        /// <summary>コンストラクタ</summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
		public Sequence_ParameterPaste(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
			: base(cmdInfo, seq, waitCursor)
        {
        }
        /// <summary>デストラクタ</summary>
        ~Sequence_ParameterPaste()
        {
        }
        /// <summary>シーケンス実行条件判定</summary>
        protected override bool CanExecSequence()
        {
            // The target needs at least one Vals entry, plus dev_uniq_id and cpt_name in Key,
            // before any copy data is read.
            if ((0 >= Vals.Count()) ||
                !Key.ContainsKey("dev_uniq_id") ||
                !Key.ContainsKey("cpt_name")) {
                return false;
            }

            // コピー情報取得
            GoCollection goFocus = new GoCollection();
            GoCollection copyObjs = GlobalTemporaryInstance.instance().CopyData.Objects;
            // m_copyVals is set here and read again by SeqPastePrmsObjects, so that step relies on
            // this check having run first in this sequence.
            m_copyVals = GlobalTemporaryInstance.instance().CopyData.CopyInfoList;
            if (0 >= m_copyVals.Count()) {
                return false;
            }
            // Only the first copied entry is checked for a component name. It must have cpt_name,
            // since indexing a missing key throws, and the name is used later in the error
            // message.
            string copyCptName = m_copyVals[0]["cpt_name"].ToString();
            if (copyCptName == string.Empty) {
                return false;
            }
            List<Dictionary<string, object>> devs = new List<Dictionary<string, object>>();
            if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devs)) {
                return false;
            }
            // The target device must appear in the current sc_cmd:dev list with a model, otherwise
            // the sequence does not start.
            string pasteDevUID = Key["dev_uniq_id"].ToString();
            string pasteDevModel = GetDeviceModel(pasteDevUID, devs);
            if (pasteDevModel == "") {
                return false;
            }
            // ペースト情報取得
            foreach (Dictionary<string, object> pasteVal in Vals) {

                // Each target entry and each copied entry must carry memory_name, since indexing a
                // missing key throws. The first copied entry with the same name produces one
                // descriptor for this target.
                Dictionary<string, object> pasteValTmp = new Dictionary<string, object>();

                foreach (Dictionary<string, object> copyVal in m_copyVals) {
                    if (copyVal["memory_name"].ToString() != pasteVal["memory_name"].ToString()) {
                        continue;
                    }
                    // The pasted descriptor takes its address and name from the target entry, not
                    // from the matching copied entry; the copy only has to share the name.
                    pasteValTmp.Add("object_type", "component_group");
                    pasteValTmp.Add("dev_uniq_id", pasteDevUID);
                    pasteValTmp.Add("dev_model", pasteDevModel);
                    pasteValTmp.Add("memory_type", "parameter");
                    pasteValTmp.Add("memory_addr", pasteVal["memory_addr"]);
                    pasteValTmp.Add("memory_name", pasteVal["memory_name"]);
                    break;
                }
                // ペースト情報が存在するとき、ペースト情報に追加する
                if (0 < pasteValTmp.Count()) {
                    m_pasteVals.Add(pasteValTmp);
                }
            }
            // An empty list means no target parameter shares a memory_name with the copied ones.
            // For example, copied names {Gain, Delay} and target names {Level} give no match, so
            // an error naming the copied component is shown and the sequence does not run.
            if (0 >= m_pasteVals.Count) {
                string message = Localizer.GetMessage(Localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
                message = message.Replace("%1", copyCptName);
                ShowMessageBox("error", message);
                return false;
            }

            return true;
        }
        /// <summary>処理</summary>
        /// <returns>成否</returns>
        protected override void Cycle()
        {
            // シーケンス実行中に
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // シーケンス処理実行
                if (ExecSequence())
                {
                    // The wait step returns true while no matching reply has come, so success is
                    // sent only once the state is INIT.
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // 成功応答
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100, "");
                    }
                }
                else
                {
                    // 失敗応答
                    SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
                }
            }

            base.Cycle();
        }
        /// <summary>処理：タイムアウトレスポンスはNGになる</summary>
        protected override void Timeout()
        {
            // 失敗応答
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
        }
        // シーケンス処理実行
        /// <summary>シーケンス処理実行</summary>
        /// <returns>成否</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:                 // シーケンス開始
                    ret = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS:    // 応答待ち：論理設定オブジェクトペースト
                    ret = SeqWaitPastePrmsObjects();
                    break;
                // INIT and any other unhandled state fall through to false, which Cycle reports as
                // a failure.
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        // シーケンス処理
        /// <summary>シーケンス開始</summary>
        /// <returns>成否</returns>
        private bool SeqStart()
        {
            return SeqPastePrmsObjects();
        }
        /// <summary>コンポーネント/コンポーネントグループオブジェクトのペースト</summary>
        /// <returns>成否</returns>
        private bool SeqPastePrmsObjects()
        {
            bool ret = true;
            // These keys were already checked by CanExecSequence; they are checked again because
            // this step reads them directly.
            if (!Key.ContainsKey("dev_uniq_id") || !Key.ContainsKey("cpt_name")) {
                return false;
            }
            
            // create input (copy)
            List<Dictionary<string, object>> devs = new List<Dictionary<string, object>>();
            // The device list is fetched again here. It is needed both for the target model and
            // for the model of the copied device.
            if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devs)) {
                return false;
            }
            
            // get device model
            string devUID = Key["dev_uniq_id"].ToString();
            string devModel = GetDeviceModel(devUID, devs);
            if (devModel == "") {
                return false;
            }
            
            // check device model
            Dictionary<string, object> copy = new Dictionary<string, object>();
            // The copy description always takes object_type from the first copied entry. Device
            // and memory details are added only for component_group; any other type sends
            // object_type alone.
            if (0 < m_copyVals.Count) {
                string objectType = m_copyVals[0]["object_type"].ToString();
                copy.Add("object_type", objectType);
                if (objectType == "component_group") {
                    string copyDev = m_copyVals[0]["dev_uniq_id"].ToString();
                    // The copied device's model is looked up without a check, so a copied device
                    // missing from the list is sent with an empty dev_model.
                    string copyModel = GetDeviceModel(copyDev, devs);
                    copy.Add("dev_uniq_id", copyDev);
                    copy.Add("dev_model", copyModel);
                    List<Dictionary<string, object>> certainCopy = new List<Dictionary<string, object>>();
                    // Every copied entry goes into memories, in the list's order, even entries
                    // whose names matched no target during CanExecSequence.
                    foreach (Dictionary<string, object> copyVal in m_copyVals) {
                        Dictionary<string, object> copyValTmp = new Dictionary<string, object>();
                        copyValTmp.Add("dev_uniq_id", copyVal["dev_uniq_id"].ToString());
                        copyValTmp.Add("memory_type", copyVal["memory_type"]);
                        copyValTmp.Add("memory_addr", copyVal["memory_addr"]);
                        copyValTmp.Add("memory_name", copyVal["memory_name"]);
                        certainCopy.Add(copyValTmp);
                    }
                    copy.Add("memories", certainCopy);
                }
            }
            // create input (paste)
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            // Descriptors are rebuilt from all of Vals, not from the filtered m_pasteVals, so
            // targets with no matching copied name are still sent. One entry missing memory_addr
            // or memory_name fails the whole step.
            foreach (Dictionary<string, object> certainVal in Vals) {
                if (!certainVal.ContainsKey("memory_addr") || !certainVal.ContainsKey("memory_name")) {
                    return false;
                }
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("object_type", "component_group");
                val.Add("dev_uniq_id", devUID);
                val.Add("dev_model", devModel);
                val.Add("memory_type", "parameter");
                val.Add("memory_addr", certainVal["memory_addr"]);
                val.Add("memory_name", certainVal["memory_name"]);
                vals.Add(val);
            }
            if (0 < vals.Count) {
                // The copy description goes in the key position and the target descriptors in the
                // values position of a single request tagged with this RequestID.
                ret = Connector.ConnectorInterface.request(this.RequestID, "asc_cmd:paste_prms_object", copy, vals);
            }
            else {
                ret = false;
            }
            // 次の状態へ
            if (ret)
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS);
            }
            return ret;
        }
        /// <summary>応答待ち：論理設定オブジェクトペースト</summary>
        /// <returns>成否</returns>
        private bool SeqWaitPastePrmsObjects()
        {
            bool ret = true;
            List<SequenceCommandInfo> waitCmdInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref waitCmdInfos);
            // No replies yet means keep waiting: returning true leaves the state unchanged.
            if (waitCmdInfos.Count == 0)
            {
                return true;
            }
            foreach (SequenceCommandInfo waitCmdInfo in waitCmdInfos) {
                // Replies for other requests or commands, and those with result 1, are skipped and
                // do not end the wait.
                if (waitCmdInfo.RequestID != this.RequestID ||
                    waitCmdInfo.Cmd != "asc_cmd:paste_prms_object" ||
                    waitCmdInfo.Result == 1u) {
                    continue;
                }
                // For this result, a message is shown only when the first returned value has
                // object_type component or component_group; either way the sequence fails.
                if (waitCmdInfo.Result == 0x80000006u) {
                    string message = string.Empty;
                    if (0 < waitCmdInfo.Vals.Count) {
                        Dictionary<string, object> retVal = waitCmdInfo.Vals.First();
                        if (retVal.ContainsKey("object_type")) {
                            string objectType = retVal["object_type"].ToString();
                            if (objectType == "component" ||
                                objectType == "component_group") {
                                message = Localizer.GetMessage(Localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_COMPATIBLE);
                            }
                        }
                    }
                    if (message != string.Empty) {
                        ShowMessageBox("error", message);
                    }
                    ret = false;
                }
                else if (waitCmdInfo.Result == 0x80000000u) {
                    ret = false;
                }
                // 次の状態へ
                if (ret) {
                    // Once ret is false, later replies in the same batch cannot reset it.
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return ret;
        }
        // その他のメソッド
        /// <summary>次の状態へ</summary>
        /// <param name="seqState">次の状態</param>
        /// <returns>成否</returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            // シーケンスの状態を設定
            m_seqState = seqState;

            // シーケンスコマンドログ表示：シーケンスステップ数増加
            NextStep();

            // 最終ステップ以外はシーケンス中応答
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // For example, moving to SEQ_STATE_WAIT_PASTE_PRMS_OBJECTS (2) sends
                // PROGRESS_PER_MAX * 2 / 3, cut to an int.
                float per = (float)((float)DeviceTreatment.DeviceCommon.PROGRESS_PER_MAX / (float)Sequence_ParameterPaste.SEQ_STATE.SEQ_STATE_NUM) * (float)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)(per), msg: "");
            }
            return ret;
        }

        // other methods
        private string GetDeviceModel(string devUID, List<Dictionary<string, object>> devs)
        {
            // Returns the dev_model of the first entry whose dev_uniq_id text equals devUID, skips
            // entries missing either key, and returns an empty string when nothing matches.
            string model = string.Empty;
            foreach (Dictionary<string, object> dev in devs) {
                if (!dev.ContainsKey("dev_uniq_id") || !dev.ContainsKey("dev_model")) {
                    continue;
                }
                if (devUID != dev["dev_uniq_id"].ToString()) {
                    continue;
                }
                model = dev["dev_model"].ToString();
                break;
            }
            return model;
        }
    }
}
