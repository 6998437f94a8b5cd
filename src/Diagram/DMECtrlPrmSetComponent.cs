/*
 * Represents a processor node bound to a control parameter set identified by a UID string.
 * SetParameterSet takes a parameter set dictionary and a snapshot list. It stores the UID from its
 * byte form, relabels the node unless the label was edited by hand, and captions each left port
 * with its snapshot number and label. DelParameterSet clears the UID and resets the node label to
 * its default and the port labels to empty. GetProperties adds the UID bytes to the first property
 * dictionary. Ports inserted through this class are never label-editable.
 */
using Designer.Common;
using Designer.Database;
using Northwoods.Go;

using System.Collections.Generic;
using System.Linq;

namespace Designer.Diagram
{
    /// <summary>
    /// DME制御パラメータセットの情報です。
    /// </summary>
    [System.Serializable]
    internal class DMECtrlPrmSetComponent : ProcessorComponentNode
    {
        /// <summary>
        /// DBのキー。
        /// </summary>
        public static readonly string DatabaseKey = "DME:Component:ControlParameterSet";

        /// <summary>
        /// Empty means no parameter set is bound. GetProperties then omits the "d:prmSetBundle"
        /// entry.
        /// </summary>
        string m_prmSetUID = string.Empty;

        /// <summary>
        /// When true, SetParameterSet keeps the current object label and only updates port labels.
        /// </summary>
        bool m_isLabelEdited;
        /// <summary>
        /// True only while SetParameterSet is applying labels. Its early returns happen before this
        /// is set.
        /// </summary>
        bool m_isUpdating;

        #region 属性

        /// <summary>
        /// EBUE制御パラメータセットUIDの取得。
        /// </summary>
        public string ParameterSetUID
        {
            get { return m_prmSetUID; }
        }

        /// <summary>
        /// オブジェクトラベルの手動変更フラグ。
        /// </summary>
        public bool IsLabelEdited
        {
            get=> m_isLabelEdited;
            set => m_isLabelEdited = value;
        }

        /// <summary>
        /// 表示処理中かどうか。
        /// </summary>
        public bool Updating
        {
            // Read-only outside the class, and changed only by SetParameterSet.
            get => m_isUpdating;
        }

        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="model">モデル名。</param>
        /// <param name="typeName">オブジェクトタイプ名。</param>
        /// <param name="label">ラベル。</param>
        /// <param name="addr">アドレス。</param>
        /// <param name="id">ID。</param>
        /// <param name="prmSetUID">EBUE制御パラメータセットUID。</param>
        public DMECtrlPrmSetComponent(string model, string typeName, string label, string addr, string id, string prmSetUID)
         : base("control", model, DatabaseKey, typeName, label, addr, id, "")
        {
            // Always created in "control" mode with DatabaseKey and an empty final base argument.
            m_prmSetUID = prmSetUID;
        }
        /// <summary>
        /// 初期化する。
        /// </summary>
        public DMECtrlPrmSetComponent():base()
        {
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="uid">UID。</param>
        /// <param name="mode">表示モード。</param>
        /// <param name="model">モデル名。</param>
        /// <param name="dbKey">DBキー。</param>
        /// <param name="typeName">オブジェクトタイプ名。</param>
        /// <param name="label">オブジェクトラベル。</param>
        /// <param name="addr">部品アドレス。</param>
        /// <param name="id">部品ID。</param>
        /// <param name="prmSetUID">EBUE制御パラメータセットUID。</param>
        public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id, string prmSetUID)
        {
            // The UID is stored before base.Initialize runs.
            m_prmSetUID = prmSetUID;
            base.Initialize(uid, mode, model, dbKey, typeName, label, addr, id, "");
        }

        /// <summary>
        /// 自オブジェクトの属性情報・ソケットリスト等UDABから取得する情報を要求するコレクションを作成します。
        /// </summary>
        /// <param name="vals">属性情報を格納したコレクション</param>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // The UID is added only when the base call succeeded and produced at least one
            // dictionary. It goes into the first one, converted to bytes with
            // UuidMaker.StringToByte.
            bool ret = base.GetProperties(ref vals);
            // UUIDで保存する
            if (ret && 0 < vals.Count)
            {
                // Only the first dictionary receives the UID. Any later entries are left as the
                // base produced them.
                Dictionary<string, object> veryFirst = vals.First();
                if (m_prmSetUID != string.Empty)
                {
                    veryFirst.Add("d:prmSetBundle", UuidMaker.StringToByte(m_prmSetUID));
                }
            }
            return ret;
        }
        /// <summary>
        /// 処理ノードの接続先になるPortを挿入します。この際にDBからの情報を使ってPortの値を拡張 します。
        /// </summary>
        /// <param name="index">INポートの番号</param>
        /// <param name="port">INポートを表すPortオブジェクト</param>
        public override void InsertLeftPort(int index, DesignerPort port)
        {
            base.InsertLeftPort(index, port);
            // Port label editing is turned off because port captions are set from snapshot data by
            // SetParameterSet.
            port.LabelEditable = false;
        }
        /// <summary>
        /// 処理ノードの接続元になるPortを挿入します。この際にDBからの情報を使ってPortの値を拡張 します。
        /// </summary>
        /// <param name="index">OUTポートの番号</param>
        /// <param name="port">OUTポートを表すPortオブジェクト</param>
        public override void InsertRightPort(int index, DesignerPort port)
        {
            base.InsertRightPort(index, port);
            // Output ports are also made non-editable. SetParameterSet and DelParameterSet,
            // however, relabel only left ports.
            port.LabelEditable = false;
        }

        /// <summary>
        /// パラメータセットからラベルを変える。
        /// </summary>
        /// <param name="prmset">パラメータセット情報。</param>
        /// <param name="snapshots">スナップショット情報。</param>
        public bool SetParameterSet(Dictionary<string, object> prmset, List<Dictionary<string, object>> snapshots)
        {
            // Null input returns false with nothing changed.
            if (prmset == null || snapshots == null)
            {
                return false;
            }

            // Both the bundle UID and the label must be present. Otherwise it returns false before
            // any state changes.
            if (!prmset.ContainsKey("d:prmSetBundle")
             || !prmset.ContainsKey("label"))
            {
                return false;
            }

            // パラメータセットのラベル情報を変更
            Dictionary<string, object> labelVal=new Dictionary<string, object>();

            // 表示中ならtrue⇒表示更新したくないのでtrue
            m_isUpdating = true;
            // The UID is stored from its byte form, the inverse of the conversion in
            // GetProperties.
            m_prmSetUID = UuidMaker.ByteToString(prmset["d:prmSetBundle"] as byte[]);

            // A hand-edited object label is kept, and only the port captions below are updated.
            if (!IsLabelEdited)
            {
                    // UDABのLabel⇒ObjectLabelに反映
                    labelVal.Add("object_label", prmset["label"].ToString());
                    // ラベルを変更
                    SetLabel(new List<Dictionary<string, object>> { labelVal }, true);
            }

            // Indexes snapshots by their "snapshotIndex" value as a string. Snapshots without that
            // key are ignored.
            Dictionary<string, Dictionary<string, object>> dicSnapshots = new Dictionary<string, Dictionary<string, object>>();
            foreach (Dictionary<string, object> snap in snapshots)
            {
                if (snap.ContainsKey("snapshotIndex"))
                {
                    dicSnapshots.Add(snap["snapshotIndex"].ToString(), snap);
                }
            }

            // 各ポートにスナップショットデータを反映する
            for (int i = 0; i < LeftPortsCount; i++)
            {
                Port port = GetLeftPort(i) as Port;
                if (port != null)
                {
                    // Port numbers are zero-based and snapshot indices one-based, so port No 4
                    // looks up snapshot "5".
                    int snapNo = port.No + 1;

                    // A port with no matching snapshot gets an empty caption, which clears its
                    // label.
                    string caption = string.Empty;
                    if (dicSnapshots.ContainsKey(snapNo.ToString()))
                    {
                        Dictionary<string, object> snap = dicSnapshots[snapNo.ToString()];
                        if (snap == null
                         || !snap.ContainsKey("label"))
                        {
                            // A matching snapshot without a label leaves this port's current label
                            // unchanged.
                            continue;
                        }
                        // The number is padded to three digits, so snapshot 5 labelled "Intro"
                        // gives "005 Intro".
                        caption = string.Format("{0:000}", snapNo) + " " + snap["label"].ToString();
                    }

                    // The dictionary is reused, so it is cleared first. This also drops the
                    // "object_label" entry added above.
                    labelVal.Clear();
                    // ポートラベルを作成
                    labelVal.Add("port_label", caption);
                    // ラベルを設定する
                    port.SetPortLabel(new List<Dictionary<string, object>> { labelVal }, false);
                }
            }

            // 表示中か⇒表示更新が完了したのでfalse
            m_isUpdating = false;
            // Returns true even when no port captions matched.
            return true;
        }

        /// <summary>
        /// ラベルを初期化する。
        /// </summary>
        public bool DelParameterSet()
        {
            // Resets the node label to DefaultLabel regardless of IsLabelEdited, and leaves that
            // flag as it was.
            m_prmSetUID = string.Empty;

            Dictionary<string, object> labelVal = new Dictionary<string, object>();
            // オブジェクトラベルを変更(デフォルトラベルに設定)
            labelVal.Add("object_label", DefaultLabel);
            // ラベルを変更
            SetLabel(new List<Dictionary<string, object>> { labelVal }, false);

            // 各ポートのラベルを初期化する
            for (int i = 0; i < LeftPortsCount; i++)
            {
                // Only left ports are reset, the same ones SetParameterSet captions.
                Port port = GetLeftPort(i) as Port;
                if (port != null)
                {
                    labelVal.Clear();
                    // ポートラベルを初期化
                    labelVal.Add("port_label", string.Empty);
                    // ラベルを設定する
                    port.SetPortLabel(new List<Dictionary<string, object>> { labelVal }, false);
                }
            }

            // Always returns true.
            return true;
        }
    }
}
