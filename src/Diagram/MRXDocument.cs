/*
 * Document for MRX devices that adds the slot and DCP component types and their transformers to
 * the base lists and replays component card edits for undo and redo. ChangeValue sends a change
 * with hint 10505 and sub-hint EditComponentCard to ChangeValueComponentEditCard and passes every
 * other change to the base class. That method takes key and values from the change's new value,
 * records the undo flag in the key, inverts the values when undoing, and starts the card-edit
 * sequence with them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Linq;
using Northwoods.Go;
using System.Windows.Forms;
using Designer.Common;
using Designer.Sequence;
using Designer.Database;
using Designer.Connector;

// このソースコードで使う名前空間
using TranslatorValues = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>;

namespace Designer.Diagram
{
  // ドキュメントクラス
  // シリアライズするためにサブクラスを含めて以下の属性を指定しておく必要がある
  [Serializable()]
  class MRXDocument : DeviceFreeConfigDocument
  {
    // 変更ヒントに関する定義
    public enum MRXHint
    {
      HintStart = 10509,

      HintLast = 10509,
    }

    // 変更サブヒントに関する定義
    public enum MRXSubHint
    {
      SubHintStart = 10007,

      EditComponentCard = 10008,

      SubHintLast = 10008,
    }

    /// <summary>
    /// サポートしているGo.NETオブジェクトを取得する
    /// </summary>
    public override List<Type> SupportedObjectTypes
    {
      get
      {
        // 基底クラスでサポートしている初期リストを取得する
        var supportList = base.SupportedObjectTypes;

        // The Contains checks keep each MRX type from being added twice when the base list already
        // holds it.
        if (!supportList.Contains(typeof(MRXSlotComponent)))
        {
          supportList.Add(typeof(MRXSlotComponent));
        }
        if (!supportList.Contains(typeof(MRXDCPComponent)))
        {
          supportList.Add(typeof(MRXDCPComponent));
        }

        return supportList;
      }
    }

    /// <summary>
    /// サポートライブラリされているトランスフォーマーを取得
    /// </summary>
    protected override List<Type> SupportedTransformarTypes
    {
      get
      {
        // 基底クラスのサポートリストを取得
        var transformar_list = base.SupportedTransformarTypes;

        // Transformer types are added the same way, each only if missing.
        if (!transformar_list.Contains(typeof(MRXSlotComponentTransformar)))
        {
          transformar_list.Add(typeof(MRXSlotComponentTransformar));
        }
        // DCPコンポーネント
        if (!transformar_list.Contains(typeof(MRXDCPComponentTransformar)))
        {
          transformar_list.Add(typeof(MRXDCPComponentTransformar));
        }

        return transformar_list;
      }
    }

    //
    // コンストラクタ
    //
    public MRXDocument()
    {
    }

    // ドキュメント変更を通知する
    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      // Only hint 10505 is examined further; every other hint goes straight to the base class.
      if (e.Hint != 10505)
      {
        base.ChangeValue(e, undo);
        return;
      }

      // サブ ID ベースで分岐
      switch (e.SubHint)
      {
        // Any other sub-hint under this hint falls through to the base class.
        case (int)MRXSubHint.EditComponentCard:
          ChangeValueComponentEditCard(e, undo);
          return;
      }

      // それ以外は基底クラスで処理する
      base.ChangeValue(e, undo);
    }

    private void ChangeValueComponentEditCard(
      GoChangedEventArgs e, bool undo)
    {
      // 与えられた情報が辞書形式出なかったらそのまま抜ける
      var list = e.NewValue as Dictionary<string, object>;
      // A new value that is not a dictionary, or lacks the key and values entries, is ignored.
      if (list == null)
      {
        return;
      }

      // 必要なキーが設定されているか確認
      if (!(
        list.ContainsKey(DesignerDocument.UNDO_DATA_KEY) &&
        list.ContainsKey(DesignerDocument.UNDO_DATA_VALS)
      ))
      {
        return;
      }

      // 各データを配列から取り出して NULL じゃないことを確認しておく
      var key = list[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
      var vals = list[DesignerDocument.UNDO_DATA_VALS] as TranslatorValues;
      if (key == null || vals == null)
      {
        return; // 必要な引数が与えられていない
      }

      // Undo/Redo の動作フラグ
      if (key.ContainsKey("undoredo"))
      {
        // The flag is written into the key dictionary held by the change, so each replay
        // overwrites the previous undo or redo setting.
        key["undoredo"] = undo;
      }
      else
      {
        key.Add("undoredo", undo);
      }

      // Undo の場合は与えられた情報を反転させる
      TranslatorValues newVals = new TranslatorValues();
      if (undo)
      {
        // Undo inverts each entry on a copy: "add" becomes "del" and the reverse, and an entry
        // with neither swaps "cardName" and "new:cardName", so a rename A to B is replayed as B to
        // A.
        foreach (var val in vals)
        {
          if (val.ContainsKey("add"))
          {
            var newVal = new Dictionary<string, object>(val);
            newVal.Remove("add");
            newVal.Add("del", "");
            newVals.Add(newVal);
          }
          else if (val.ContainsKey("del"))
          {
            var newVal = new Dictionary<string, object>(val);
            newVal.Remove("del");
            newVal.Add("add", "");
            newVals.Add(newVal);
          }
          else
          {
            var orgCardName = val["cardName"].ToString();
            var redCardName = val["new:cardName"].ToString();
            var newVal = new Dictionary<string, object>(val);
            newVal["cardName"] = redCardName;
            newVal["new:cardName"] = orgCardName;
            newVals.Add(newVal);
          }
        }
      }
      else
      {
        // Redo replays the stored values as they are.
        newVals = vals;
      }

      // シーケンス起動
      SequencerInstance.instance().Request(
        GuidCreator.NewGuid(),
        "seqcmd_components_card_edit",
        key,
        newVals,
        this);
    }
  }
}
