using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;

using System.Windows.Forms;

using System.Xml.Linq;


#region alias
using Northwoods.Go;
#endregion

namespace Designer.Diagram
{
	/// <summary>
	/// パラメータセットとスナップショットのビューコントローラ
	/// </summary>
	internal class DeviceFreeConfigParamSetViewController
	{
		#region 宣言

		/// <summary>
		/// 描画ビュー
		/// </summary>
		private DeviceFreeConfigDrawView m_view;
	    
		/// <summary>
		/// パラメタセット情報一覧<Key, Value> = <prmSetUID, prmSetInfo>
		///~jp メモリにキャッシュしておくパラメタセットの情報の一覧です
		///~en The list of information in a `Parameter Set` that is cached on memory.
		/// </summary>
		private Dictionary<string, Dictionary<string, object>> m_prmSets = new Dictionary<string, Dictionary<string, object>>();

		/// <summary>
		/// The sheet and the cached parameter sets, for the device-specific controllers.
		/// </summary>
		protected DeviceFreeConfigDrawView View
		{
			get { return m_view; }
		}

		protected Dictionary<string, Dictionary<string, object>> PrmSets
		{
			get { return m_prmSets; }
		}

		#endregion

		#region 実装

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="view"></param>
		public DeviceFreeConfigParamSetViewController(DeviceFreeConfigDrawView view)
        {
	        m_view = view;
        }

        /// <summary>
        /// パラメータ・セットを追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnClickAddNewParameterSet(object sender, EventArgs e)
		{
			if (!(sender is ToolStripMenuItem)) {
                return;
            }

			// パラメタセット上限値取得
			int prmSetMax = 0;
			int prmSetIdMin = 0;
			int prmSetIdMax = 0;
			// When the device description cannot supply the limits, nothing is added.
			if (!Common.DevDescReaderInstance.instance().GetDevDescForParameterSets(
				ref prmSetMax, // [Out] prmSetMax
				ref prmSetIdMin, // [Out] prmSetIdMin
				ref prmSetIdMax, // [Out] prmSetIdMax
				m_view.ModelName // [In] modelName
				)) {
				return;
			}

			// ラベルを考慮してインスタンスの生成
            var labelNgList = new System.Collections.Generic.List<string>();
            // Labels of every cached set are gathered so that the proposed default label and the
            // dialog avoid duplicates.
            foreach (var pair in m_prmSets)
            {
                if (pair.Value == null) {
                    continue;
                }

                if (!pair.Value.ContainsKey("label")) {
                    continue;
                }

                labelNgList.Add(pair.Value["label"].ToString());
            }

			//　入力ダイアログ
			var dialogDatas = new List<System.Collections.Generic.Dictionary<string, object>>();
			var data = new System.Collections.Generic.Dictionary<string, object>();
			data.Add("dialog_title", "Parameter Set");
			// The default label comes from "Param. Set" with a parenthesised number, made unique
			// against labelNgList.
			data.Add("label", Common.LabelMaker.GetNameNoDup(
				"Param. Set", // [In] unlimited name
				labelNgList, // [In] name list to avoid 
				Common.LabelMaker.Delimiter.Parentheses, // [In] delimiter 
				2 // [In] number of removed digits
				));
			// The dialog receives the device's set limit from the device description together with
			// the names to reject.
			data.Add("label_num_max", prmSetMax);
			data.Add("label_ng_list", labelNgList);
			dialogDatas.Add(data);
			if (!Connector.ConnectorInterface.get(
				"main_window_show_input_dialog", // [In] client ID
				new System.Collections.Generic.Dictionary<string, object>(), // [In] key
				ref dialogDatas // [Out] list of value
				)) {
				return;
			}
			if (0 >= dialogDatas.Count) {
				return;
			}
			// Only the first returned record is read. Missing keys or an empty reply abort the add
			// without a message.
			data = dialogDatas.First();
			if (!data.ContainsKey("label")) {
				return;
			}
			var strInputValue = data["label"].ToString();


			// 最終に追加したパラメータセットIDの取得
			dialogDatas.Clear();
			data.Clear();
			data.Add("dev_uniq_id", m_view.DeviceUID);
            dialogDatas.Add(data);
			if (!Connector.ConnectorInterface.get(
				"sc_cmd:dev", // [In] client ID
				new System.Collections.Generic.Dictionary<string, object>(), // [In] key
				ref dialogDatas // [Out] list of value
				)) {
				return;
			}
			if (0 >= dialogDatas.Count) {
				return;
			}
			data = dialogDatas.First();
			if (!data.ContainsKey("dev_last_prmset_id")) {
				return;
			}
			int prmSetId = 0;
			if (!int.TryParse(data["dev_last_prmset_id"].ToString(), out prmSetId)) {
				return;
			}

			// パラメタセットIDのインクリメントと上限チェック
			// データベースには存在しないIDを使うこと
			prmSetId++;
			if (prmSetIdMax < prmSetId) {  // 上限になったら下限に戻す
				prmSetId = prmSetIdMin;
			}
			// Capacity is checked after the increment. It counts cached sets against the size of
			// the ID range. For example, min 1 and max 8 gives 8 slots, so an ninth set is refused
			// before any search for a free ID. Without this check the wrap-around loop below would
			// never end once every ID in the range is taken.
			if ((((prmSetIdMax - prmSetIdMin) + 1) <= m_prmSets.Count)) {
				return ;
			}

			// Entries whose prmSetID does not parse as an int are skipped. Their IDs are therefore
			// not avoided.
			var idNgList = new System.Collections.Generic.List<int>();
			foreach (var pair in m_prmSets)
			{
			    if (pair.Value == null) {
                    continue;
                }

                if (!pair.Value.ContainsKey("prmSetID")) {
                    continue;
                }

                int prmSetIdOther = 0;
                if (int.TryParse(pair.Value["prmSetID"].ToString(), out prmSetIdOther)) {
                    idNgList.Add(prmSetIdOther);
                }
		    }
			// The ID after the last one issued, wrapped to min when past max, is used as is when no cached set holds it.
			// Otherwise the search steps upward and wraps from max back to min until it finds an
			// ID that no cached set uses. For example, min 1, max 4, last 3 and cached IDs {1,4}
			// gives 4, which is taken, then wrap to 1, which is taken, then 2. The check at the
			// start of the loop guarantees at least one free ID, so the loop ends.
			if (idNgList.Contains(prmSetId)) {
				// 空き番が見つかるまでループ
				do {
					prmSetId++;
					// Wrapping resets to min, not to min+1, so the lowest ID is also a candidate.
					if (prmSetIdMax < prmSetId) {  // 上限になったら下限に戻す
						prmSetId = prmSetIdMin;
					}
				} while (idNgList.Contains(prmSetId));
			}

			// 追加
            var tempData = new Dictionary<string, object>();
            tempData.Add("view", m_view);
			tempData.Add("prmSetID", prmSetId);
			tempData.Add("label", strInputValue);
			// The add is not applied locally. The sequencer runs the add together with the
			// assignment, and the cache changes only when the resulting notification arrives.
			Sequence.SequencerInstance.instance().Request(
				Common.GuidCreator.NewGuid(), // [In] request ID
                "seqcmd_parameter_set_with_assign_add", // [In] sequence command ID
                tempData, // [In] key
				new List<Dictionary<string, object>>(), // [In] value
                this // [In] runner
                );
		}

        /// <summary>
        /// プロセッサのパラメータセットに割り付ける
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnClickAddToParameterSet(object sender, EventArgs e) {
            var item = sender as ToolStripMenuItem;
            if (item == null) {
                return;
            }

            // The menu item's Tag holds the target prmSetUID. A null Tag throws here.
            RequestAddParameterSetAssign(
                item.Tag.ToString(), // [In] prmSetUID
                m_view.GetSelectedComponentList() // [In] cpts
                );
        }

        /// <summary>
        /// パラメータ・セット一覧取得要求
        /// </summary>
        public virtual bool RequestGetDataParameterSet()
        {
            var reqUID = Common.GuidCreator.NewGuid();
            var key = new System.Collections.Generic.Dictionary<string, object>();
            key.Add("deviceGUID", m_view.DeviceUID);
            var result = Connector.ConnectorInterface.request(
                    reqUID, // [In] request ID
                    "getData_prmset", // [In] packet command ID
                    key, //[In] key
                    new List<Dictionary<string, object>>() // [In] vals
                    );
            if (result) {
                // The request ID is registered as pending only when sending succeeded. The
                // matching reply removes it again.
                m_view.WaitRequestIDList.Add(reqUID);
            }
            return result;
        }

        /// <summary>
        /// スナップショット一覧取得要求
        /// </summary>
        /// <param name="prmSetUID"></param>
        public virtual bool RequestGetDataSnapshot(string prmSetUID)
        {
            // Only the empty string is rejected. A null UID passes this check.
            if (prmSetUID == string.Empty) {
                return false;
            }
            var reqUID = Common.GuidCreator.NewGuid();
            var key = new Dictionary<string, object>();
            key.Add("deviceGUID", m_view.DeviceUID);
            key.Add("d:prmSetBundle", Common.UuidMaker.StringToByte(prmSetUID));
            var result = Connector.ConnectorInterface.request(
                reqUID, // [In] request ID
                "getData_snapshot_info", // [In] packet command ID
                key, //[In] key
                new List<Dictionary<string, object>>() // [In] vals
                );
            if (result) {
                m_view.WaitRequestIDList.Add(reqUID);
            }
            return result;
        }

        /// <summary>
        /// パラメータセットへプロセッサを割り付け
        /// </summary>
        /// <param name="prmSetUID"></param>
        /// <param name="cpts"></param>
        public virtual bool RequestAddParameterSetAssign(string prmSetUID, List<ProcessorComponentNode> cpts)
        {
            var result = true;
            // A null or empty processor list sends nothing and counts as success, so the method
            // returns true.
            if ((prmSetUID == string.Empty) || (cpts == null)) {
                return false;
            }

            var vals = new List<Dictionary<string, object>>();

            // プロセッサ一覧を生成
            foreach (var cpt in cpts)
            {
                var cptData = new Dictionary<string, object>();
                cptData.Add("cpt_address", cpt.ComponentAddress);
                vals.Add(cptData);
            }
            if (0 < vals.Count) {
                var key = new Dictionary<string, object>();
                key.Add("dev_uniq_id", m_view.DeviceUID);
                key.Add("d:prmSetBundle", Common.UuidMaker.StringToByte(prmSetUID));
                result = Connector.ConnectorInterface.add(
                    "main_window_parameter_set_assigns", // [In] client ID
                    key, // [In] key
                    vals // [In] list of value
                    );
            }
            return result;
        }

        /// <summary>
        /// 通知：パラメータセットの追加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool NotifyAddParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{

			if ((key == null) || (vals == null)) {
				return false;
			}

			// パラメータセットを追加
			foreach (var val in vals)
			{
				if (!val.ContainsKey("d:prmSetBundle") || !val.ContainsKey("label")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
                // Dictionary.Add throws when the UID is already cached, so a repeated add
                // notification for the same set fails here. The snapshot list is fetched right
                // away so the new set's snapshots fill in.
                m_prmSets.Add(prmSetUID, val);
                m_view.OnUpdateParamterSet(prmSetUID);
                RequestGetDataSnapshot(prmSetUID);
            }
			return true;
		}

		/// <summary>
		/// 通知：パラメータセットの削除
		/// </summary>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool NotifyDelParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{

			if ((key == null) || (vals == null)) {
				return false;
			}

			// パラメータセットを削除
			foreach (var val in vals)
			{
			    if (!val.ContainsKey("d:prmSetBundle")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
			    // Removing an unknown UID is a no-op. The view is still told to refresh it.
			    m_prmSets.Remove(prmSetUID);
			    m_view.OnUpdateParamterSet(prmSetUID);
            }
			return true;
		}
		
		/// <summary>
		/// 通知：パラメータセットの更新
		/// </summary>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool NotifySetParameterSet(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if ((key == null) || (vals == null)) {
				return false;
			}

			// パラメータセットを反映
			foreach (var val in vals)
			{
				if (!val.ContainsKey("d:prmSetBundle") || !val.ContainsKey("label")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
                // The indexer throws KeyNotFoundException when the notification names a set that
                // is not cached. Only the label is merged, and the other cached fields are kept.
                if (m_prmSets[prmSetUID].ContainsKey("label")) {
                    m_prmSets[prmSetUID]["label"] = val["label"];
                }
                else {
                    m_prmSets[prmSetUID].Add("label", val["label"]);
                }

                m_view.OnUpdateParamterSet(prmSetUID);
            }
			
			return true;
		}

		/// <summary>
		/// 通知：スナップショットへプロセッサを割付
		/// </summary>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool NotifyUpdateSnapshot(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if ((key == null) || (vals == null)) {
				return false;
			}

			// パラメータセットのスナップショットを更新
			foreach (var val in vals)
			{
			    // Entries without a set UID or a numeric snapshotIndex are skipped silently. When
			    // SetSnapshot fails, for example because the set is unknown, the view is still
			    // told to refresh that slot.
			    if (!val.ContainsKey("d:prmSetBundle") || !val.ContainsKey("snapshotIndex")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
			    var snapshotIndex = 0;
			    if (!int.TryParse(val["snapshotIndex"].ToString(), out snapshotIndex)) {
                    continue;
                }

                SetSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex, // [In] snapshotIndex
					val // [In] snapshotInfo
					);
					
				m_view.OnUpdateSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex // [In] snapshotIndex
					);
			}
			
			return true;
		}

		/// <summary>
		/// 通知：スナップショットの割付を解除
		/// </summary>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool NotifyClearSnapshot(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if ((key == null) || (vals == null)) {
				return false;
			}

			// パラメータセットのスナップショットを削除
			foreach (var val in vals)
            {
			    // The view refresh runs even when DelSnapshot found nothing to remove.
			    if (!val.ContainsKey("d:prmSetBundle") || !val.ContainsKey("snapshotIndex")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
			    var snapshotIndex = 0;
			    if (!int.TryParse(val["snapshotIndex"].ToString(), out snapshotIndex)) {
                    continue;
                }

                DelSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex // [In] snapshotIndex
					);
					
				m_view.OnUpdateSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex // [In] snapshotIndex
					);
			}
			return true;
		}

		/// <summary>
		/// 応答：パラメータセットの一覧
		/// </summary>
		/// <param name="reqUID"></param>
		/// <param name="resultCode"></param>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool ReplyGetDataParameterSet(string reqUID, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{

		    if ((vals == null) || (key == null)) {
				return false;
			}

			// 依頼応答判定
			if (resultCode == 1) {  // 応答待ち
				return true;
			}

            if (m_view.WaitRequestIDList.Contains(reqUID)) {
                m_view.WaitRequestIDList.Remove(reqUID);
            }

			// パラメータセットを追加
			foreach (var val in vals)
    		{
                if (!val.ContainsKey("d:prmSetBundle") || !val.ContainsKey("label")) {
                    continue;
                }

                var prmSetUID = Common.UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
                // The reply is merged with Add, so a UID that a notification has already cached
                // throws here. Each set then chains its own snapshot request.
                m_prmSets.Add(prmSetUID.ToString(), val);

                m_view.OnUpdateParamterSet(prmSetUID); // <<通知>>

                // 連続要求
                RequestGetDataSnapshot(prmSetUID);
    		}
			
			return true;
		}

		/// <summary>
		/// 応答：パラメータセットのスナップショット情報一覧
		/// </summary>
		/// <param name="reqUID"></param>
		/// <param name="resultCode"></param>
		/// <param name="key"></param>
		/// <param name="vals"></param>
		/// <returns></returns>
		public virtual bool ReplyGetDataSnapshot(string reqUID, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
		    if ((vals == null) || (key == null)) {
				return false;
			}

			// 依頼応答判定
			if (resultCode == 1) {  // 応答待ち
				return true;
			}

            if (m_view.WaitRequestIDList.Contains(reqUID)) {
                m_view.WaitRequestIDList.Remove(reqUID);
            }

			// パラメータセットのスナップショット取得
			if (!key.ContainsKey("d:prmSetBundle")) {
				return false;
			}
			var prmSetUID = Common.UuidMaker.ByteToString(key["d:prmSetBundle"] as byte[]);
			
			foreach (var val in vals)
			{
                if (!val.ContainsKey("snapshotIndex")) {
                    continue;
                }

                var snapshotIndex = 0;
                if (!int.TryParse(val["snapshotIndex"].ToString(), out snapshotIndex)) {
                    continue;
                }

                SetSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex, // [In] snapshotIndex
					val // [In] snapshotInfo
					);
					
				m_view.OnUpdateSnapshot(
					prmSetUID, // [In] prmSetUID
					snapshotIndex // [In] snapshotIndex
					);
			}
			return true;
		}

		/// <summary>
		/// パラメータセットを1件追加
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="prmSetInfo"></param>
		/// <returns></returns>
		public bool SetParameterSet(string prmSetUID, Dictionary<string, object> prmSetInfo)
		{
			// Replaces the whole info dictionary, which also drops any snapshots stored under it.
			if ((prmSetUID == string.Empty) || (prmSetInfo == null)) {
				return false;
			}

			// 無ければ追加、あれば上書き
			if (m_prmSets.ContainsKey(prmSetUID)) {
				m_prmSets[prmSetUID] = prmSetInfo;
			} else {
				m_prmSets.Add(prmSetUID, prmSetInfo);
			}
			
			// 通知
			m_view.OnUpdateParamterSet(prmSetUID);
			
			return true;
		}
		
		/// <summary>
		/// パラメータセットを削除
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <returns></returns>
		public bool DelParameterSet(string prmSetUID)
		{
			if (prmSetUID == string.Empty) {
				return false;
			}

			// パラメータセットを削除
			if (m_prmSets.ContainsKey(prmSetUID)) {
				m_prmSets.Remove(prmSetUID);
			} else {
				return false;
			}
			
			// 通知
			m_view.OnUpdateParamterSet(prmSetUID);
			
			return true;
		}

		/// <summary>
		/// パラメータ・セットを取得
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="prmSetInfo"></param>
		/// <returns></returns>
		public bool GetParameterSet(string prmSetUID, ref Dictionary<string, object> prmSetInfo)
		{

		    if (prmSetUID == string.Empty) {
				return false;
			}

			// パラメータセットを取得
			if (m_prmSets.ContainsKey(prmSetUID)) {
				// Returns the cached dictionary itself. Changes the caller makes alter the cache.
				prmSetInfo = m_prmSets[prmSetUID];
			} else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// パラメータ・セットの一覧を取得
		/// </summary>
		/// <param name="prmSetInfoList"></param>
		/// <returns></returns>
		public bool GetParameterSetList(ref List<Dictionary<string, object>> prmSetInfoList)
		{
			// A new list is built, but the entries are the same cached dictionaries. The list
			// follows the dictionary's enumeration order.
			var prmSetInfoListTemp = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();

			// パラメータセット一覧を返す
			foreach (var pair in m_prmSets) {
				prmSetInfoListTemp.Add(pair.Value);
			}

			prmSetInfoList = prmSetInfoListTemp;
			return true;
		}

		/// <summary>
		/// スナップショットを1件追加
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="snapshotIndex"></param>
		/// <param name="snapshotInfo"></param>
		/// <returns></returns>
		public bool SetSnapshot(string prmSetUID, int snapshotIndex, Dictionary<string, object> snapshotInfo)
		{
		    if ((prmSetUID == string.Empty) || (snapshotInfo == null)) {
				return false;
			}

			// パラメータセットの検索
			if (!m_prmSets.ContainsKey(prmSetUID)) {
				return false;
			}
			var prmSetInfo = m_prmSets[prmSetUID];
			if (prmSetInfo == null) {
				return false;
			}

			// プロセッササロット番号に割り当たっているプロセッサ情報一覧
			System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> snapshotInfoList = null;
			// Snapshots live inside the set's info under "snapshots", keyed by the decimal string
			// of the index. The inner dictionary is created on first use. If that key holds
			// another type, the cast yields null and the lookup below throws.
			if (prmSetInfo.ContainsKey("snapshots")) {
				snapshotInfoList = prmSetInfo["snapshots"] as System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>;
			} else {
				snapshotInfoList = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>();
				prmSetInfo.Add("snapshots", snapshotInfoList);
			}

			// 無ければ追加、あれば上書き
			if (snapshotInfoList.ContainsKey(snapshotIndex.ToString())) {
				snapshotInfoList[snapshotIndex.ToString()] = snapshotInfo;
			} else {
				snapshotInfoList.Add(snapshotIndex.ToString(), snapshotInfo);
			}
			
			return true;
		}

		/// <summary>
		/// スナップショットを削除
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="snapshotIndex"></param>
		/// <returns></returns>
		public bool DelSnapshot(string prmSetUID, int snapshotIndex)
		{
			if (prmSetUID == string.Empty) {
				return false;
			}

			// パラメータセットの検索
			if (!m_prmSets.ContainsKey(prmSetUID)) {
				return false;
			}
			var prmSetInfo = m_prmSets[prmSetUID];
			if (prmSetInfo == null) {
				return false;
			}

			// プロセッササロット番号に割り当たっているプロセッサ情報一覧
			System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> snapshotInfoList = null;
			if (prmSetInfo.ContainsKey("snapshots")) {
				snapshotInfoList = prmSetInfo["snapshots"] as System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>;
			} else {
				return false;
			}

			// 削除
			if (snapshotInfoList.ContainsKey(snapshotIndex.ToString())) {
				snapshotInfoList.Remove(snapshotIndex.ToString());
			}
			else {
				return false;
			}

			// パラメータセットのスナップショット一覧が空だったら削除
			if (0 >= snapshotInfoList.Count) {
				prmSetInfo.Remove("snapshots");
			}
			return true;
		}


		/// <summary>
		/// スナップショットを1件取得
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="snapshotIndex"></param>
		/// <param name="snapshotInfo"></param>
		/// <returns></returns>
		public bool GetSnapshot(string prmSetUID, int snapshotIndex, ref Dictionary<string, object> snapshotInfo)
		{
			if (prmSetUID == string.Empty) {
				return false;
			}

			// パラメータセットの検索
			if (!m_prmSets.ContainsKey(prmSetUID)) {
				return false;
			}
			var prmSetInfo = m_prmSets[prmSetUID];
			if (prmSetInfo == null) {
				return false;
			}

			// プロセッササロット番号に割り当たっているプロセッサ情報一覧
			System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> snapshotInfoList = null;
			if (prmSetInfo.ContainsKey("snapshots")) {
				snapshotInfoList = prmSetInfo["snapshots"] as System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>;
			} else {
				return false;
			}

			if (snapshotInfoList.ContainsKey(snapshotIndex.ToString())) {
				snapshotInfo = snapshotInfoList[snapshotIndex.ToString()];
			}
			else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// スナップショットの一覧を取得
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="snapshotInfoList"></param>
		/// <returns></returns>
		public bool GetSnapshotList(string prmSetUID, ref List<Dictionary<string, object>> snapshotInfoList)
		{
			if (prmSetUID == string.Empty) {
				return false;
			}

			// パラメータセットの検索
			if (!m_prmSets.ContainsKey(prmSetUID)) {
				return false;
			}
			var prmSetInfo = m_prmSets[prmSetUID];
			if (prmSetInfo == null) {
				return false;
			}

			System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> snapshotInfoList_temp = null;
			if (prmSetInfo.ContainsKey("snapshots")) {
				snapshotInfoList_temp = prmSetInfo["snapshots"] as System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>;
			}
			var snapshotInfoListTemp = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();

			// スナップショット一覧を返す
			if (snapshotInfoList_temp != null) {
				foreach (var pair in snapshotInfoList_temp) {
					snapshotInfoListTemp.Add(pair.Value);
				}
			}
			snapshotInfoList = snapshotInfoListTemp;

			return true;
		}

		#endregion
	}
	
	/// <summary>
	/// 自走可能なプロセッサ一覧のビューコントローラ
	/// </summary>
	internal class DeviceFreeConfigRCSLViewController
	{
		#region 宣言

		/// <summary>
		/// 描画ビュー
		/// </summary>
		private DeviceFreeConfigDrawView m_view;
	    
		#endregion

		#region 実装

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="view"></param>
		public DeviceFreeConfigRCSLViewController(DeviceFreeConfigDrawView view)
        {
	        m_view = view;
        }
        
        /// <summary>
        /// 自走可能なプロセッサ一覧へ追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnClickAddToRemoteSetupList(object sender, EventArgs e) {
            if (!(sender is ToolStripMenuItem)) {
                return;
            }

            RequestAddRemoteSetupListAssign(m_view.GetSelectedComponentList() // [In] cpts
                );
        }
        
        /// <summary>
        /// 自走可能なプロセッサ一覧へプロセッサを追加を要求する。
        /// </summary>
        /// <param name="cpts"></param>
		public virtual bool RequestAddRemoteSetupListAssign(List<ProcessorComponentNode> cpts)
		{
			var result = true;

			var vals = new List<Dictionary<string, object>>();

			// プロセッサ一覧を生成
            foreach (var cpt in cpts) {
                // Only nodes whose database info is a DBProcessorComponent are sent. When none
                // qualify, nothing is requested and the method returns true. A null cpts list
                // throws.
                if(!(cpt.DatabaseInfo is Database.DBProcessorComponent))continue;
				var cptData = new Dictionary<string, object>();
				cptData.Add("cpt_address", cpt.ComponentAddress);
				vals.Add(cptData);
            }
            
			if (0 < vals.Count) {
			    // This ID is not passed to the add call.
			    var reqID = Common.GuidCreator.NewGuid();
				var key = new System.Collections.Generic.Dictionary<string, object>();
				key.Add("dev_uniq_id", m_view.DeviceUID);
				result = Connector.ConnectorInterface.add(
					"main_window_remote_setup_component", // [In] client ID
					key, // [In] key
					vals // [In] list of value
				);
			}
			return result;
		}

		#endregion
	}
}
