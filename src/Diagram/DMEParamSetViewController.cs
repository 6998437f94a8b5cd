/*
 * Keeps a per-device cache of parameter sets and their snapshots in step with the server, and lets
 * the user create a parameter set or assign the selected components to one. Adding a set reads the
 * model's label and ID limits, asks for a label through the input dialog, picks a free ID after
 * the device's last used one, and hands view, ID and label to a sequence. Data requests record
 * their request IDs in View.WaitRequestIDList and replies remove them. Notifications and replies
 * for another device return true without change. Each parameter set stored in PrmSets, keyed by
 * the string form of its "d:prmSetBundle" bytes, triggers a snapshot request for that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Sequence;
using Designer.Database;
using Northwoods.Go;

namespace Designer.Diagram
{
  // DME のパラメータセット コントローラクラス
  class DMEParamSetViewController : DeviceFreeConfigParamSetViewController
  {
    // コンストラクタ
    public DMEParamSetViewController(DeviceFreeConfigDrawView view)
      : base(view)
    {
    }

    //
    // ドキュメント制御に関する情報の更新(Document で呼ばれる)
    //

    // パラメータセットの追加
    public override void OnClickAddNewParameterSet(object sender, EventArgs e)
    {
      // Only a menu item click starts the add; any other sender does nothing.
      if (!(sender is ToolStripMenuItem))
      {
        return;
      }

      // ラベルの最大数を取得する
      Int32 LabelNumMax = 0, ParamSetIDMin = 0, ParamSetIDMax = 0;
      // Reads the model's maximum label length and the inclusive parameter set ID range; if this
      // fails for View.ModelName, nothing is added.
      if (DevDescReaderInstance.instance().GetDevDescForParameterSets(
        ref LabelNumMax, ref ParamSetIDMin, ref ParamSetIDMax,
        View.ModelName) == false)
      {
        return;
      }

      // ラベル名重複確認用のリストを作る
      List<string> LabelNgList = new List<string>();
      // Every cached label goes into the NG list, so both the suggested default label and the
      // dialog's own check avoid duplicates; entries with null info are skipped.
      foreach (var PrmSet in PrmSets)
      {
        Dictionary<string, Object> prmSetInfo = PrmSet.Value;
        if (prmSetInfo == null)
        {
          continue;
        }
        if (prmSetInfo.ContainsKey("label"))
        {
          LabelNgList.Add(prmSetInfo["label"].ToString());
        }
      }

      // ダイアログ呼び出し用の情報を組み立て
      List<Dictionary<string, Object>> TxValsDlg = new List<Dictionary<string, Object>>();
      {
        var TxValsForDlg = new Dictionary<string, Object>();
        TxValsForDlg.Add("dialog_title", "Parameter Set");
        // LabelMaker builds a name from "Param. Set" that is not in LabelNgList, using its
        // parentheses delimiter.
        TxValsForDlg.Add("label", LabelMaker.GetNameNoDup("Param. Set", LabelNgList, LabelMaker.Delimiter.Parentheses));
        TxValsForDlg.Add("label_num_max", LabelNumMax);
        TxValsForDlg.Add("label_ng_list", LabelNgList);

        TxValsDlg.Add(TxValsForDlg);
      }

      // ダイアログ呼び出し
      if (ConnectorInterface.get("main_window_show_input_dialog", new Dictionary<string, object>(), ref TxValsDlg) == false)
      {
        // A failed or cancelled dialog call ends the add with nothing sent.
        return;
      }

      // 入力ダイアログの結果取得
      if (TxValsDlg.Count <= 0)
      {
        return;
      }
      // The dialog writes its result back into the same list, and only the first entry's "label"
      // is used.
      Dictionary<string, object> FirstData = TxValsDlg.First();
      if (FirstData.ContainsKey("label") == false)
      {
        return;
      }
      string VewParamSetLabel = FirstData["label"].ToString();

      // このデバイスの最大パラメータセット ID の次の値から順に使う
      TxValsDlg.Clear();
      // The dialog result dictionary is reused as the device query, so it is emptied before the
      // device UID is put in.
      FirstData.Clear();
      FirstData.Add("dev_uniq_id", View.DeviceUID);
      TxValsDlg.Add(FirstData);
      // The device query must return "dev_last_prmset_id" as an integer; otherwise no ID can be
      // chosen and the add stops.
      if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref TxValsDlg) == false)
      {
        return;
      }
      // 取得値の確認
      if (TxValsDlg.Count <= 0)
      {
        return;
      }
      FirstData = TxValsDlg.First();
      if (FirstData.ContainsKey("dev_last_prmset_id") == false)
      {
        return;
      }
      Int32 NewParamSetID = 0;
      if (Int32.TryParse(FirstData["dev_last_prmset_id"].ToString(), out NewParamSetID) == false)
      {
        return;
      }
      // The candidate ID starts one above the last ID the server reports for this device, e.g. a
      // last ID of 4 gives 5. Past the maximum it wraps to the minimum.
      NewParamSetID++;
      // With a range of 1 to 8, a last ID of 8 gives 9, which is past the maximum, so the
      // candidate becomes 1.
      if (ParamSetIDMax < NewParamSetID)
      {
        NewParamSetID = ParamSetIDMin;
      }

      // 設定しうる番号が全部使われていた場合はそのまま処理を抜ける ※モデル番号の誤りだろうと思われるので…
      if (ParamSetIDMax - ParamSetIDMin + 1 <= PrmSets.Count)
      {
        // With a range of 1 to 8 there are 8 IDs; once 8 or more sets are cached no free ID can
        // exist, and returning here also keeps the search loop below from cycling forever.
        return;
      }

      // パラメータセット ID 重複確認用のリストを作る
      List<int> ParamSetIdNgList = new List<int>();
      // IDs in use come from the cache; values that do not parse as integers are left out and so
      // are not treated as taken.
      foreach (var PrmSet in PrmSets)
      {
        Dictionary<string, Object> prmSetInfo = PrmSet.Value;
        if (prmSetInfo == null)
        {
          continue;
        }
        if (prmSetInfo.ContainsKey("prmSetID"))
        {
          Int32 IntTmp = 0;
          if (Int32.TryParse(prmSetInfo["prmSetID"].ToString(), out IntTmp))
          {
            ParamSetIdNgList.Add(IntTmp);
          }
        }
      }

      // NG リストを確認して新規採番
      if (ParamSetIdNgList.Contains(NewParamSetID))
      {
        // Steps upward with wrap-around until an unused ID turns up, e.g. range 1 to 4, used
        // {1,3,4}, candidate 3 goes 4, then 1, then 2.
        do
        {
          NewParamSetID++;
          if (ParamSetIDMax < NewParamSetID)
          {
            NewParamSetID = ParamSetIDMin;
          }
        } while (ParamSetIdNgList.Contains(NewParamSetID));
      }

      // パラメータセットの追加時にコンポーネントの割り当て待ちを行うシーケンスを起動する
      Dictionary<string, object> commParam = new Dictionary<string, object>();
      commParam.Add("view", View);
      commParam.Add("prmSetID", NewParamSetID);
      commParam.Add("label", VewParamSetLabel);

      // The set is not put into PrmSets here; the cache gains entries only in
      // NotifyAddParameterSet and ReplyGetDataParameterSet.
      SequencerInstance.instance().Request(
        GuidCreator.NewGuid(),
        "seqcmd_dme_parameter_set_with_assign_add",
        commParam,
        new List<Dictionary<string, Object>>(),
        this);
    }

    // コンポーネントを既存のパラメータセットに割り当てる
    public override void OnClickAddToParameterSet(object sender, EventArgs e)
    {
      // The menu item's Tag carries the UID string of the parameter set to assign to.
      ToolStripMenuItem menu = sender as ToolStripMenuItem;
      if (menu == null)
      {
        return;
      }

      // Every currently selected component is sent for assignment to that set.
      RequestAddParameterSetAssign(menu.Tag.ToString(), View.GetSelectedComponentList());
    }

    // サーバへのデータ取得処理要求(パラメータセットは DocumentView の表示コンテキスト、スナップショットはパラメータセット)
    public override bool RequestGetDataParameterSet()
    {
      // The new request ID is tracked only when the request is accepted; ReplyGetDataParameterSet
      // removes it when the reply arrives.
      string Uid = GuidCreator.NewGuid();
      Dictionary<string, Object> info = new Dictionary<string, object>();
      info.Add("deviceGUID", View.DeviceUID);
      bool bRet = ConnectorInterface.request(Uid, "getData_prmset", info, new List<Dictionary<string, Object>>());
      if (bRet == true)
      {
        View.WaitRequestIDList.Add(Uid);
      }
      return bRet;
    }

    public override bool RequestGetDataSnapshot(String prmSetUID)
    {
      // An empty UID sends nothing and reports failure.
      if (prmSetUID == String.Empty)
      {
        return false;
      }

      // 全スナップショット情報の取得
      string Uid = GuidCreator.NewGuid();
      Dictionary<string, Object> info = new Dictionary<string, object>();
      info.Add("deviceGUID", View.DeviceUID);
      // The UID string is turned back into bytes, the reverse of the ByteToString used when sets
      // are stored.
      info.Add("d:prmSetBundle", UuidMaker.StringToByte(prmSetUID));
      bool bRet = ConnectorInterface.request(Uid, "getData_snapshot_info", info, new List<Dictionary<string, Object>>());
      if (bRet == true)
      {
        View.WaitRequestIDList.Add(Uid);
      }
      return bRet;
    }

    public override bool RequestAddParameterSetAssign(String prmSetUID, List<ProcessorComponentNode> cpts)
    {
      // If the list has no components, vals stays empty, nothing is sent and the result is still
      // true.
      bool bRet = true;

      // 空だったら失敗
      if (prmSetUID == String.Empty || cpts == null)
      {
        return false;
      }

      // 追加リストの作成
      List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
      foreach (ProcessorComponentNode proCptNode in cpts)
      {
        Dictionary<string, Object> addInfo = new Dictionary<string, object>();
        // One entry per component, carrying only its address.
        addInfo.Add("cpt_address", proCptNode.ComponentAddress);
        vals.Add(addInfo);
      }
      if (0 < vals.Count)
      {
        Dictionary<string, Object> key = new Dictionary<string, object>();
        key.Add("dev_uniq_id", View.DeviceUID);
        key.Add("d:prmSetBundle", UuidMaker.StringToByte(prmSetUID));
        bRet = ConnectorInterface.add("main_window_parameter_set_assigns", key, vals);
      }

      return bRet;
    }

    // パラメータセットの追加通知受け取り
    public override bool NotifyAddParameterSet(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      // Null input or a missing deviceGUID fails; a message for another device is accepted as
      // handled without change.
      if (key == null || vals == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string UID = key["deviceGUID"].ToString();
      if (View.DeviceUID != UID)
      {
        return true;
      }

      // 各パラメータセット情報の登録
      foreach (Dictionary<string, Object> newPrmSet in vals)
      {
        if (newPrmSet.ContainsKey("d:prmSetBundle") &&
          newPrmSet.ContainsKey("label"))
        {
          // The set is keyed by the string form of its bundle bytes, matching every other lookup
          // in PrmSets.
          string prmSetUID = UuidMaker.ByteToString(newPrmSet["d:prmSetBundle"] as byte[]);
          // A UID already stored is overwritten, as ReplyGetDataParameterSet does for the same
          // data.
          PrmSets[prmSetUID] = newPrmSet;

          View.OnUpdateParamterSet(prmSetUID);

          // Each newly added set gets its own snapshot request so its snapshots are filled in.
          RequestGetDataSnapshot(prmSetUID);
        }
      }
      // 成功
      return true;
    }

    // パラメータセットの削除通知受け取り
    public override bool NotifyDelParameterSet(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      if (key == null || vals == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string UID = key["deviceGUID"].ToString();
      if (View.DeviceUID != UID)
      {
        return true;
      }

      // 各パラメータセット情報の削除
      foreach (Dictionary<string, Object> delPrmSetUID in vals)
      {
        if (delPrmSetUID.ContainsKey("d:prmSetBundle"))
        {
          string prmSetUID = UuidMaker.ByteToString(delPrmSetUID["d:prmSetBundle"] as byte[]);
          // Removing a UID that is not cached changes nothing, but the view is still told to
          // update it.
          PrmSets.Remove(prmSetUID);

          View.OnUpdateParamterSet(prmSetUID);
        }
      }
      // 成功
      return true;
    }

    // パラメータセット情報変更通知受け取り※パラメータセットの再取得は行わない
    public override bool NotifySetParameterSet(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      if (key == null || vals == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string UID = key["deviceGUID"].ToString();
      if (View.DeviceUID != UID)
      {
        return true;
      }

      // 指定されたパラメータセット情報の更新
      foreach (Dictionary<string, Object> checkPrmSet in vals)
      {
        if (checkPrmSet.ContainsKey("d:prmSetBundle") &&
          checkPrmSet.ContainsKey("label"))
        {
          string prmSetUID = UuidMaker.ByteToString(checkPrmSet["d:prmSetBundle"] as byte[]);

          // The set must already be cached; only its label is copied over and every other cached
          // field is kept.
          Dictionary<string, Object> currentPrmSet = PrmSets[prmSetUID];
          if (currentPrmSet.ContainsKey("label"))
          {
            currentPrmSet["label"] = checkPrmSet["label"];
          }
          else
          {
            currentPrmSet.Add("label", checkPrmSet["label"]);
          }

          View.OnUpdateParamterSet(prmSetUID);
        }
      }
      // 成功
      return true;
    }


    // スナップショット情報変更通知受け取り(取得済みのパラメータセットはすべて再取得を行わない)
    public override bool NotifyUpdateSnapshot(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      if (key == null || vals == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string UID = key["deviceGUID"].ToString();
      if (View.DeviceUID != UID)
      {
        return true;
      }

      // 指定されたスナップショットを更新
      foreach (Dictionary<string, Object> Snapshot in vals)
      {
        if (Snapshot.ContainsKey("d:prmSetBundle") &&
          Snapshot.ContainsKey("snapshotIndex"))
        {
          string prmSetUID = UuidMaker.ByteToString(Snapshot["d:prmSetBundle"] as byte[]);
          Int32 SnapshotIndex = 0;
          // Entries whose snapshotIndex does not parse are skipped.
          if (Int32.TryParse(Snapshot["snapshotIndex"].ToString(), out SnapshotIndex))
          {
            // The snapshot is stored under its set UID and index, then only that snapshot is
            // refreshed in the view.
            SetSnapshot(prmSetUID, SnapshotIndex, Snapshot);
            View.OnUpdateSnapshot(prmSetUID, SnapshotIndex);
          }
        }
      }
      // 成功
      return true;
    }

    // スナップショット情報削除通知受け取り
    public override bool NotifyClearSnapshot(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      if (key == null || vals == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string UID = key["deviceGUID"].ToString();
      if (View.DeviceUID != UID)
      {
        return true;
      }

      // 指定されたスナップショットを削除
      foreach (Dictionary<string, Object> Snapshot in vals)
      {
        if (Snapshot.ContainsKey("d:prmSetBundle") &&
          Snapshot.ContainsKey("snapshotIndex"))
        {
          string prmSetUID = UuidMaker.ByteToString(Snapshot["d:prmSetBundle"] as byte[]);
          Int32 SnapshotIndex = 0;
          if (Int32.TryParse(Snapshot["snapshotIndex"].ToString(), out SnapshotIndex))
          {
            // The snapshot is removed by set UID and index, and the view is refreshed for that
            // same slot.
            DelSnapshot(prmSetUID, SnapshotIndex);
            View.OnUpdateSnapshot(prmSetUID, SnapshotIndex);
          }
        }
      }
      // 成功
      return true;
    }

    // サーバからの要求応答通知の受け取り(パラメータセットの情報)
    public override bool ReplyGetDataParameterSet(
      String reqUID, UInt32 resultCode,
      Dictionary<string, Object> key, List<Dictionary<String, object>> vals)
    {
      if (vals == null || key == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string devUID = key["deviceGUID"].ToString();
      if (View.DeviceUID != devUID)
      {
        return true;
      }

      // 処理対象情報外
      if (resultCode == 1)
      {
        // A result code of 1 ends processing as handled before the wait list is touched, so its
        // request ID stays in WaitRequestIDList.
        return true;
      }

      // リクエスト ID リストに登録してあったら削除
      if (View.WaitRequestIDList.Contains(reqUID))
      {
        View.WaitRequestIDList.Remove(reqUID);
      }

      // パラメータセット情報を更新
      foreach (Dictionary<string, Object> newPrmSet in vals)
      {
        if (newPrmSet.ContainsKey("d:prmSetBundle") &&
          newPrmSet.ContainsKey("label"))
        {
          string prmSetUID = UuidMaker.ByteToString(newPrmSet["d:prmSetBundle"] as byte[]);
          // A set already cached is replaced whole; an unknown one is added.
          if (PrmSets.ContainsKey(prmSetUID))
          {
            PrmSets[prmSetUID] = newPrmSet;
          }
          else
          {
            PrmSets.Add(prmSetUID, newPrmSet);
          }

          // Each stored set is redrawn, and its snapshot request is answered later in
          // ReplyGetDataSnapshot.
          View.OnUpdateParamterSet(prmSetUID);

          // スナップショット情報の取得
          RequestGetDataSnapshot(prmSetUID);
        }
      }
      // 成功
      return true;
    }

    // サーバからの要求応答通知の受け取り(スナップショットの情報)
    public override bool ReplyGetDataSnapshot(
      String reqUID, UInt32 resultCode,
      Dictionary<string, Object> key, List<Dictionary<String, object>> vals)
    {
      if (vals == null || key == null)
      {
        return false;
      }

      // キー情報の抽出と自デバイスの情報か確認
      if (key.ContainsKey("deviceGUID") == false)
      {
        return false;
      }
      string devUID = key["deviceGUID"].ToString();
      if (View.DeviceUID != devUID)
      {
        return true;
      }

      // 処理対象情報外
      if (resultCode == 1)
      {
        return true;
      }

      // リクエスト ID リストに登録してあったら削除
      if (View.WaitRequestIDList.Contains(reqUID))
      {
        View.WaitRequestIDList.Remove(reqUID);
      }

      // パラメータセット UID を取得する
      if (key.ContainsKey("d:prmSetBundle") == false)
      {
        // The set UID comes from the reply's key rather than from each value, since one snapshot
        // request covers a single set.
        return false;
      }
      string prmSetUID = UuidMaker.ByteToString(key["d:prmSetBundle"] as byte[]);

      // 取得したすべてのスナップショットを格納する
      foreach (Dictionary<string, Object> newSnapshotInfo in vals)
      {
        // Values without a parseable snapshotIndex are skipped; the rest are stored and redrawn
        // one by one.
        if (newSnapshotInfo.ContainsKey("snapshotIndex"))
        {
          Int32 SnapshotIndex = 0;
          if (Int32.TryParse(newSnapshotInfo["snapshotIndex"].ToString(), out SnapshotIndex))
          {
            SetSnapshot(prmSetUID, SnapshotIndex, newSnapshotInfo);
            View.OnUpdateSnapshot(prmSetUID, SnapshotIndex);
          }
        }
      }
      // 成功
      return true;
    }
  }
}
