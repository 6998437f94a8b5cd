/*
 * Manages gang edit groups for an MRX device through connector commands: creating a group,
 * assigning the selected components to it, and keeping the toolbar's current-group label and
 * enable state up to date. Limits on group count, components per group and label length are read
 * from the device descriptor in the constructor. Creating a group adds it under a new GUID and
 * then assigns the selected components to it. GetCurrentGangEditGroupInfo stores the current
 * group's UID in m_curGroupUID, which NotifySetGangEditGroup uses to decide whether a label change
 * reaches the toolbar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Sequence;
using Designer.Database;

// このソースコードで使う名前空間
using TranslatorValues = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>;

namespace Designer.Diagram
{
  // MRX のゲイン連動設定クラス
  class MRXGangEditGroupViewController : DeviceFreeConfigGangEditGroupViewController
  {
    /// <summary>
    /// Maximum number of groups, filled in the constructor from the device descriptor.
    /// </summary>
    private Int32 m_groupMaxNum;
    /// <summary>
    /// Maximum number of component addresses a single group may hold.
    /// </summary>
    private Int32 m_cptMaxNum;
    /// <summary>
    /// Maximum label length passed to the input dialog.
    /// </summary>
    private Int32 m_labelMaxSize;
    /// <summary>
    /// UID of the group the server reports as current; empty when there is none, and set only by
    /// GetCurrentGangEditGroupInfo.
    /// </summary>
    private string m_curGroupUID = "";

    // コンストラクタ
    public MRXGangEditGroupViewController(DeviceFreeConfigDrawView view)
      : base(view)
    {
      // デバイスディスクリプタから情報取得に失敗したら全部の制御が出来なくなるはずなので、そのまま進める
      DevDescReaderInstance.instance().GetDevDescForGangEditGroup(
        ref m_groupMaxNum, ref m_cptMaxNum, ref m_labelMaxSize,
        View.ModelName);
    }

    /// <summary>
    /// Returns false and leaves the toolbar as it was when the view's toolbar is not an MRXToolBar
    /// or the current-group query fails.
    /// </summary>
    public bool UpdateToolBar()
    {
      var toolbar = View.ToolBar as MRXToolBar;
      if (toolbar == null)
      {
        return false;
      }

      // 現在のゲイン連動設定情報を取得する
      string Label = "";
      bool Active = false;
      // With no current group the query still succeeds and Label stays empty, so the toolbar shows
      // an empty label.
      if (GetCurrentGangEditGroupInfo(ref Label, ref Active) == false)
      {
        return false;
      }

      toolbar.CurrentGangEditGroupLabel = Label;
      toolbar.GangEditGroupActive = Active;

      return true;
    }

    // 現在選択中のコンポーネントを指定したゲイン連動設定情報に紐付ける
    public bool assignSelectedComponentsToGroup(string gangEditGroupUID)
    {
      List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
      // The item type is ComponentLinkType if set, else the alias, else the name; nodes without a
      // DBProcessorComponent are skipped, and a missing type info aborts the whole assignment.
      foreach (ProcessorComponentNode procCptNode in View.GetSelectedComponentList())
      {
        DBProcessorComponent comp = procCptNode.DatabaseInfo as DBProcessorComponent;
        if (comp != null)
        {
          ComponentTypeInfo compType = comp.GetComponentTypeInfo(procCptNode.ComponentTypeName);
          if (compType == null)
          {
            return false;
          }
          string itemType = "";
          if (compType.ComponentLinkType != "")
          {
            itemType = compType.ComponentLinkType;
          }
          else if (comp.Alias != "")
          {
            itemType = comp.Alias;
          }
          else
          {
            itemType = comp.Name;
          }

          Dictionary<string, Object> addInfo = new Dictionary<string, Object>();
          addInfo.Add("type", itemType);
          addInfo.Add("prmAddr", procCptNode.ComponentAddress);
          vals.Add(addInfo);
        }
      }

      // 現在のゲイン連動設定状態の取得
      List<Dictionary<string, Object>> GetEditGroupItems = new List<Dictionary<string, Object>>();
      // The group's existing items are read first so the component limit can count what is already
      // assigned.
      if (getGnagEditGroupItemList(gangEditGroupUID, ref GetEditGroupItems) == false)
      {
        return false;
      }

      // 現在のコンポーネント割り当て数の確認
      List<string> gang_group_cpt_list = new List<string>();

      if (0 < GetEditGroupItems.Count)
      {
        // The first item's "gang_group_cpt_list" holds addresses already in the group; new
        // addresses are appended to it only for counting.
        gang_group_cpt_list = GetEditGroupItems.First()["gang_group_cpt_list"] as List<string>;
      }

      // 割り当て可能数の制限の確認
      for (int cnt = 0; cnt < vals.Count; cnt++)
      {
        Dictionary<string, Object> vals_value = vals[cnt];
        if (vals_value.ContainsKey("prmAddr"))
        {
          string prmAddr = vals_value["prmAddr"].ToString();
          if (!gang_group_cpt_list.Contains(prmAddr))
          {
            gang_group_cpt_list.Add(prmAddr);
            if (gang_group_cpt_list.Count > m_cptMaxNum)
            {
              MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_WARNING_COMPONET_MAX_LIMIT)
                .Replace("%1", m_cptMaxNum.ToString()));
              return false;
            }
          }
        }
      }

      if (0 < vals.Count)
      {
        Dictionary<string, Object> key = new Dictionary<string, Object>();
        key.Add("dev_uniq_id", View.DeviceUID);
        key.Add("gang_group_uniq_id", gangEditGroupUID);
        // All selected entries are sent in one add, including addresses already in the group.
        if (ConnectorInterface.add("sc_cmd:gang_edit_group_item", key, vals) == false)
        {
          return false;
        }
      }

      return true;
    }

    // ゲイン連動設定リストを取得する
    public bool getGnagEditGroupList(ref List<Dictionary<string, Object>> list)
    {
      Dictionary<string, Object> _info = new Dictionary<string, Object>();
      _info.Add("dev_uniq_id", View.DeviceUID);

      List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
      // The result is written into the caller's list; true only means the query call succeeded.
      if (ConnectorInterface.get("sc_cmd:gang_edit_group", _info, ref list) == false)
      {
        return false;
      }

      return true;
    }

    // ゲイン連動設定アイテムリストを取得する
    public bool getGnagEditGroupItemList(string gangEditGroupUID, ref List<Dictionary<string, Object>> list)
    {
      Dictionary<string, Object> _info = new Dictionary<string, Object>();
      _info.Add("dev_uniq_id", View.DeviceUID);
      _info.Add("gang_group_uniq_id", gangEditGroupUID);

      List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
      if (ConnectorInterface.get("sc_cmd:gang_edit_group_item", _info, ref list) == false)
      {
        return false;
      }

      return true;
    }

    //
    // ドキュメント制御に関する情報の更新(Document で呼ばれる)
    //

    // 新規ゲイン連動設定情報の追加
    public override void OnClickAddNewGangEditGroup(object sender, EventArgs e)
    {
      if (!(sender is ToolStripMenuItem))
      {
        return;
      }

      // ゲインリンク設定情報取得
      List<Dictionary<string, object>> GangEditGroupInfoList = new List<Dictionary<string, object>>();
      // The result of the list query is not checked; on failure the list stays empty and the label
      // and limit checks see no groups.
      GetGangEditGroupList(ref GangEditGroupInfoList);

      // ラベル名重複確認用のリストを作る
      List<string> LabelNgList = new List<string>();
      for (int cnt = 0; cnt < GangEditGroupInfoList.Count; cnt++)
      {
        Dictionary<string, Object> monitorBlockInfo = GangEditGroupInfoList[cnt];
        if (monitorBlockInfo == null)
        {
          continue;
        }
        if (monitorBlockInfo.ContainsKey("label"))
        {
          LabelNgList.Add(monitorBlockInfo["label"].ToString());
        }
      }
      // Groups are counted by their labels, e.g. with a maximum of 4 and 4 labelled groups a
      // warning is shown and no dialog opens.
      if(LabelNgList.Count >= m_groupMaxNum)
      {
        MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_WARNING_GROUP_MAX_LIMIT)
          .Replace("%1", m_groupMaxNum.ToString()));
        return;
      }

      // ゲイン連動設定ラベル入力ダイアログの表示
      List<Dictionary<string, object>> TxValsDlg = new List<Dictionary<string, object>>();
      {
        var TxValsForDlg = new Dictionary<string, object>();
        TxValsForDlg.Add("dialog_title", "Gang Edit Group");
        // LabelMaker builds a name from "Group" that is not in LabelNgList, using its parentheses
        // delimiter.
        TxValsForDlg.Add("label", LabelMaker.GetNameNoDup("Group", LabelNgList, LabelMaker.Delimiter.Parentheses));
        TxValsForDlg.Add("label_num_max", m_labelMaxSize);
        TxValsForDlg.Add("label_ng_list", LabelNgList);

        TxValsDlg.Add(TxValsForDlg);
      }
      if (ConnectorInterface.get("main_window_show_input_dialog", new Dictionary<string, object>(), ref TxValsDlg) == false)
      {
        return;
      }

      // ダイアログの入力チェック
      if (TxValsDlg.Count <= 0)
      {
        return;
      }
      Dictionary<string, Object> FirstData = TxValsDlg.First();
      if (FirstData.ContainsKey("label") == false)
      {
        return;
      }

      string inputLabel = FirstData["label"].ToString();
      // The UID is made here so the new group can be passed straight to the assignment below
      // without being read back.
      string gang_group_uniq_id = GuidCreator.NewGuid();//ユニークID生成
      //ターゲット情報
      List<Dictionary<string, Object>> vals = new List<Dictionary<string, Object>>();
      Dictionary<string, Object> _info = new Dictionary<string, Object>();
      _info.Add("label", inputLabel);
      _info.Add("gang_group_uniq_id", gang_group_uniq_id);
      vals.Add(_info);

      if (0 < vals.Count)
      {
        Dictionary<string, Object> key = new Dictionary<string, Object>();
        key.Add("dev_uniq_id", View.DeviceUID);
        if (ConnectorInterface.add("sc_cmd:gang_edit_group", key, vals) == false)
        {
          return;
        }
      }

      //ゲイン連動情報書き込み
      assignSelectedComponentsToGroup(gang_group_uniq_id);
    }

    // コンポーネントを既存のゲイン連動設定情報に割り当てる
    public override void OnClickAddToGangEditGroup(object sender, EventArgs e)
    {
      ToolStripMenuItem menu = sender as ToolStripMenuItem;
      if (menu == null)
      {
        return;
      }

      // The menu item's Tag carries the UID of the group to assign to.
      assignSelectedComponentsToGroup(menu.Tag.ToString());
    }

    // 指定された現在のゲイン連動設定情報を出力する
    protected bool GetCurrentGangEditGroupInfo(ref string label, ref bool active)
    {
      // ゲイン連動設定情報の取得
      List<Dictionary<string, Object>> CurrentGangEditGroupInfoList = new List<Dictionary<string, Object>>();
      Dictionary<string, Object> key = new Dictionary<string, object>();
      key.Add("dev_uniq_id", View.DeviceUID);
      // The first query returns the current group's UID and its enable flag.
      if (ConnectorInterface.get("sc_cmd:current_gang_edit_group", key, ref CurrentGangEditGroupInfoList) == false)
      {
        return false;
      }

      // 取得した結果をパースして使いやすい形にする
      if (CurrentGangEditGroupInfoList.Count <= 0)
      {
        return false;
      }
      Dictionary<string, Object> CurrentGangEditGroupInfo = CurrentGangEditGroupInfoList.First();
      if (CurrentGangEditGroupInfo.ContainsKey("gang_group_uniq_id") == false ||
        CurrentGangEditGroupInfo.ContainsKey("enable") == false)
      {
        return false;
      }
      // If "enable" does not parse, TryParse leaves active false.
      bool.TryParse(CurrentGangEditGroupInfo["enable"].ToString(), out active);
      m_curGroupUID = CurrentGangEditGroupInfo["gang_group_uniq_id"].ToString();
      if (m_curGroupUID == "")
      {
        // No current group: success with the label left unchanged.
        return true;
      }

      // The list and dictionary are reused as the second request, now carrying only the group UID,
      // to look up that group's label.
      CurrentGangEditGroupInfoList.Clear();
      CurrentGangEditGroupInfo.Clear();
      CurrentGangEditGroupInfo.Add("gang_group_uniq_id", m_curGroupUID);
      CurrentGangEditGroupInfoList.Add(CurrentGangEditGroupInfo);
      if (ConnectorInterface.get("sc_cmd:gang_edit_group", key, ref CurrentGangEditGroupInfoList) == false)
      {
        return false;
      }

      if (CurrentGangEditGroupInfoList.Count <= 0)
      {
        return false;
      }
      CurrentGangEditGroupInfo = CurrentGangEditGroupInfoList.First();
      if (CurrentGangEditGroupInfo.ContainsKey("label") == false)
      {
        return false;
      }
      label = CurrentGangEditGroupInfo["label"].ToString();

      return true;
    }

    // ToolBar からのゲイン連動設定機能有効化要求
    public override void OnToolBarGangEditGroupActive(bool check)
    {
      Dictionary<string, object> key = new Dictionary<string, object>();
      key.Add("dev_uniq_id", View.DeviceUID);
      List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
      Dictionary<string, object> valsData = new Dictionary<string, object>();
      valsData.Add("enable", check);
      vals.Add(valsData);
      // The result is not checked and the toolbar is not changed here;
      // NotifySetCurrentGangEditGroup rereads the state through UpdateToolBar.
      ConnectorInterface.set("sc_cmd:current_gang_edit_group", key, vals);
    }

    // ゲイン連動設定情報の追加通知受け取り
    public override bool NotifyAddGangEditGroup(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      // Add notifications are accepted without any change.
      return true;
    }

    // ゲイン連動設定情報の削除通知受け取り
    public override bool NotifyDelGangEditGroup(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      // Delete notifications are accepted without any change as well.
      return true;
    }

    // ゲイン連動設定情報の変更通知受け取り
    public override bool NotifySetGangEditGroup(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      // 紐付け先ゲイン連動設定情報のラベルの更新
      var toolbar = View.ToolBar as MRXToolBar;
      if (toolbar == null)
      {
        return false;
      }
      if (key == null || vals == null)
      {
        return false;
      }

      // Only the entry whose UID matches m_curGroupUID updates the toolbar label, and the first
      // match ends the loop.
      for (int cnt = 0; cnt < vals.Count; cnt++)
      {
        Dictionary<string, object> vals_value = vals[cnt];
        if (vals_value.ContainsKey("gang_group_uniq_id") &&
          vals_value.ContainsKey("label"))
        {
          if (vals_value["gang_group_uniq_id"].ToString() != m_curGroupUID)
          {
            continue; // 現在サーバで指定している UID のものじゃなかったら無視
          }
          toolbar.CurrentGangEditGroupLabel = vals_value["label"].ToString();
          break;
        }
      }

      return true;
    }

    // 現在のゲイン連動設定情報の変更通知受け取り
    public override bool NotifySetCurrentGangEditGroup(Dictionary<string, Object> key, List<Dictionary<string, Object>> vals)
    {
      // Null input fails; otherwise the current state is reread from the server whatever the
      // notification holds.
      if (key == null || vals == null)
      {
        return false;
      }

      // 現在情報を再取得して変更を反映する
      UpdateToolBar();

      // 成功
      return true;
    }

    // ゲイン連動設定情報リスト取得
    public override bool GetGangEditGroupList(ref List<Dictionary<string, Object>> gangEditGroupInfoList)
    {
      // Delegates to getGnagEditGroupList, so the caller's list receives the device's groups.
      if (getGnagEditGroupList(ref gangEditGroupInfoList) == false)
      {
        return false;
      }
      return true;
    }
  }
}
