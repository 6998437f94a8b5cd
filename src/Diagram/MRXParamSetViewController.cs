/*
 * Keeps the MRX device view's parameter sets in step with the connector. Menu clicks send add and
 * assign requests built from the selected components' addresses. RequestGetDataParameterSet asks
 * for the full list and records its request ID in View.WaitRequestIDList. Replies and notices come
 * back through the Notify and Reply overrides; each one needs a device GUID in the key and treats
 * a message for another device as handled. They then update the shared PrmSets collection and call
 * View.OnUpdateParamterSet with each ID they touch. A get reply clears PrmSets and rebuilds it,
 * while add, delete and rename notices change single entries.
 */
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// MRX Parameter Set コントローラクラス
    /// </summary>
    internal class MRXParamSetViewController : DeviceFreeConfigParamSetViewController
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">GoView</param>
        public MRXParamSetViewController(DeviceFreeConfigDrawView view) : base(view)
        {
        }

        /// <summary>
        /// 新規パラメータセットを追加する
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        public override void OnClickAddNewParameterSet(object sender, EventArgs e)
        {
            // Only a click from a menu item goes on; any other sender returns without sending.
            if ((sender as ToolStripMenuItem) == null)
            {
                return;
            }

            // Each selected component becomes one dictionary holding only its address. If nothing
            // is selected, the list is empty and the add is still sent with just the device key.
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

            foreach (ProcessorComponentNode cpt in View.GetSelectedComponentList())
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add(JsonTag.TAG_CPT_ADDRESS, cpt.ComponentAddress);
                vals.Add(val);
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add(JsonTag.TAG_DEV_UNIQ_ID, View.DeviceUID);

            // The new set is not put into PrmSets here. It is stored when NotifyAddParameterSet
            // receives the add notice for this device.
            ConnectorInterface.add("main_window_parameter_set", key, vals); // 新規パラメータセットを登録、パーツアサインする
        }

        /// <summary>
        /// パラメータセットにパーツアサインを追加する
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        public override void OnClickAddToParameterSet(object sender, EventArgs e)
        {
            ToolStripMenuItem obj = sender as ToolStripMenuItem;
            if (obj == null)
            {
                return;
            }
            // The menu item's Tag carries the target parameter set UID, which becomes prmSetUID
            // for the assign request.
            RequestAddParameterSetAssign(obj.Tag.ToString(), View.GetSelectedComponentList());
        }

        /// <summary>
        /// パラメータセットリクエストを発行する
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        public override bool RequestGetDataParameterSet()
        {
            // A fresh GUID identifies this request so that ReplyGetDataParameterSet can find and
            // remove it from the wait list.
            string reqUID = GuidCreator.NewGuid();

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add(JsonTag.TAG_DEVICEGUID, View.DeviceUID);

            // The value list is empty because only the device key is needed to ask for every set.
            bool ret = ConnectorInterface.request(reqUID, "getData_parameter_set", key, new List<Dictionary<string, object>>());
            if (ret == true)
            {
                // 成功時のみ登録
                View.WaitRequestIDList.Add(reqUID);
            }
            return ret;
        }

        /// <summary>
        /// パラメータセットにパーツアサインリクエストを発行する
        /// </summary>
        /// <param name="prmSetUID">パラメータセットUID</param>
        /// <param name="cpts">追加するパーツリスト</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool RequestAddParameterSetAssign(string prmSetUID, List<Diagram.ProcessorComponentNode> cpts)
        {
            bool ret = true;
            // An empty UID or a null list fails before anything is sent.
            if (prmSetUID == string.Empty || cpts == null)
            {
                return false;
            }

            List<Dictionary<string, object>> assignVals = new List<Dictionary<string, object>>();
            foreach (ProcessorComponentNode cpt in cpts)
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add(JsonTag.TAG_CPT_ADDRESS, cpt.ComponentAddress);
                assignVals.Add(val);
            }

            // An empty component list sends nothing and still returns true. For example, with zero
            // components assignVals.Count is 0, so ret keeps its starting value true.
            if (0 < assignVals.Count)
            {
                // cpt_assign is not empty

                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add(JsonTag.TAG_DEV_UNIQ_ID, View.DeviceUID);
                key.Add(JsonTag.TAG_ID, prmSetUID);

                // assign parts
                ret = ConnectorInterface.add("main_window_parameter_set_assigns", key, assignVals);
            }
            // When a request was sent, the result is whatever ConnectorInterface.add returned.
            return ret;
        }

        /// <summary>
        /// パラメータセットの登録通知
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="vals">取得情報</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool NotifyAddParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Missing key or vals, or a key without a device GUID, counts as failure. A notice for
            // another device returns true, so it is ignored rather than reported as an error.
            if (key == null || vals == null)
            {
                return false;
            }

            if (key.ContainsKey(JsonTag.TAG_DEVICEGUID) == false)
            {
                return false;
            }

            string guid = key["deviceGUID"].ToString();
            if (View.DeviceUID != guid)
            {
                return true;
            }

            foreach (Dictionary<string, object> val in vals)
            {
                // Entries lacking either an ID or a label are skipped, and the view is not told
                // about them.
                if (val.ContainsKey(JsonTag.TAG_ID) && val.ContainsKey(JsonTag.TAG_LABEL))
                {
                    string id = val[JsonTag.TAG_ID].ToString();

                    // An ID already present is overwritten, so a repeated add notice for the
                    // same set replaces the stored entry.
                    PrmSets[id] = val;
                    View.OnUpdateParamterSet(id);
                }
            }

            return true;
        }

        /// <summary>
        /// パラメータセットの削除通知
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="vals">取得情報</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool NotifyDelParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
            {
                return false;
            }

            if (key.ContainsKey(JsonTag.TAG_DEVICEGUID) == false)
            {
                return false;
            }

            string guid = key["deviceGUID"].ToString();
            if (View.DeviceUID != guid)
            {
                return true;
            }

            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey(JsonTag.TAG_ID))
                {
                    string id = val[JsonTag.TAG_ID].ToString();

                    // The view is told about the removed ID after the removal, so it sees the set
                    // already gone.
                    PrmSets.Remove(id);
                    View.OnUpdateParamterSet(id);
                }
            }

            return true;
        }

        /// <summary>
        /// パラメータセット名の更新通知
        /// </summary>
        /// <param name="key">識別キー</param>
        /// <param name="vals">取得情報</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool NotifySetParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
            {
                return false;
            }

            if (key.ContainsKey(JsonTag.TAG_DEVICEGUID) == false)
            {
                return false;
            }

            string guid = key["deviceGUID"].ToString();
            if (View.DeviceUID != guid)
            {
                return true;
            }

            // A rename carries its ID and new label in the key, not in vals; vals is only checked
            // for null.
            if (key.ContainsKey(JsonTag.TAG_ID) == false || key.ContainsKey(JsonTag.TAG_LABEL) == false)
            {
                return false;
            }

            string prmSetUID = key["id"].ToString();

            // The set must already be stored under prmSetUID before a rename notice for it
            // arrives.
            Dictionary<string, object> val = PrmSets[prmSetUID];

            // A stored entry that has a label gets it replaced; one without a label has the new
            // label added.
            if (val.ContainsKey(JsonTag.TAG_LABEL))
            {
                val[JsonTag.TAG_LABEL] = key["label"];
            }
            else
            {
                val.Add(JsonTag.TAG_LABEL, key["label"]);
            }

            View.OnUpdateParamterSet(prmSetUID);

            return true;
        }

        /// <summary>
        /// パラメータセットの取得結果応答受信
        /// </summary>
        /// <param name="reqUID">リクエストで指定したGUID</param>
        /// <param name="resultCode">結果コード</param>
        /// <param name="key">識別キー</param>
        /// <param name="vals">取得情報</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool ReplyGetDataParameterSet(string reqUID, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null || key == null)
            {
                return false;
            }

            if (key.ContainsKey(JsonTag.TAG_DEVICEGUID) == false)
            {
                return false;
            }

            // 自装置のアプリケーションID確認
            string guid = key[JsonTag.TAG_DEVICEGUID].ToString();
            if (View.DeviceUID != guid)
            {
                return true;
            }

            // A result code of 1 returns before the wait list or PrmSets is touched. The request
            // ID then stays in WaitRequestIDList and the stored sets are kept as they were.
            if (resultCode == 1u)
            {
                return true;
            }

            // 待機リストから削除
            if (View.WaitRequestIDList.Contains(reqUID) == true)
            {
                View.WaitRequestIDList.Remove(reqUID);
            }

            // The reply replaces the whole collection, so a set that is absent from the reply is
            // dropped from PrmSets.
            PrmSets.Clear();

            // 取得したサイズ分繰り返し
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey(JsonTag.TAG_ID) && val.ContainsKey(JsonTag.TAG_LABEL))
                {
                    // パラメータセットID取得
                    string id = val[JsonTag.TAG_ID].ToString();

                    // リストに同じIDのキーが存在するか
                    if (PrmSets.ContainsKey(id))
                    {
                        // 同じキーがあった場合は上書きする
                        PrmSets[id] = val;
                    }
                    else
                    {
                        // 存在しない場合は、新規登録
                        PrmSets.Add(id, val);
                    }

                    // The view is called once per stored entry, after that entry is in PrmSets.
                    View.OnUpdateParamterSet(id);
                }
            }

            return true;
        }
    }
}
