/*
 * Packs the selected objects of a view into a new user-defined group. CanExecSequence collects the
 * self-contained selected objects that share one parent into m_packObjs and records that parent in
 * m_parentGroup. The start step builds a group description: a new GUID, the label "Group", a
 * directory path derived from the parent group, and the collected objects. It sends this
 * description as "seqcmd_user_defined_group_pack" through the sequencer and creates a
 * Sequence_ObjectsAdd child from the same key and values. The wait step forwards received infos to
 * that child until it stops, and the child's final state decides success or failure, reported with
 * m_replyCmdInfo.
 */
using Designer.Diagram;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// グループまとめ
    /// </summary>
    class Sequence_UserDefinedGroupsPack : Sequence
    {
        /// <summary>
        /// シーケンス状態
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,                     // 初期化
            SEQ_STATE_START = 1,                    // 開始状態
            SEQ_STATE_WAIT_SEQEND_ADD_OBJECTS,      // 子の親ビューの子オブジェクト連携DB設定のシーケンス終了待ち
            SEQ_STATE_NUM,
        };
        public SEQ_STATE SeqState { get { return m_seqState; } } // シーケンス状態
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;  // シーケンス状態

        Sequence_ObjectsAdd m_seqCptAdd = null;   // 子セットのオブジェクトのDB設定のシーケンス
        /// <summary>
        /// Parent of the first packed object as a DeviceGroup, or null when that parent is not a
        /// DeviceGroup. It is used to build object_dir_path.
        /// </summary>
        DeviceGroup m_parentGroup = null;       // 削除前の親グループ
        /// <summary>
        /// Copy of the starting command. Once the pack request is made, it is switched to the pack
        /// key and values, which the final results then carry.
        /// </summary>
        private SequenceCommandInfo m_replyCmdInfo;
        /// <summary>
        /// Filled by CanExecSequence and passed to the pack request as objs.
        /// </summary>
        private GoCollection m_packObjs = new GoCollection(); // まとめるオブジェクト

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_UserDefinedGroupsPack(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
            // ロールバック等で初期化パラメーターが変更される可能性があるので メンバーに保存してローカルでは使わないようにします。
            m_replyCmdInfo = cmdInfo.Copy();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_UserDefinedGroupsPack()
        {

        }
        #region Sequence
        /// <summary>
        /// シーケンス実行が開始できるか判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanExecSequence()
        {
            if (!Key.ContainsKey("view")) {
                return (false);
            }
            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null) {
                return (false);
            }
            // 選択している物があるか
            foreach (GoObject obj in view.Selection) {
                // Selected objects that are not IDesignerObject or not self-contained are ignored
                // rather than rejected.
                IDesignerObject iObj = obj as IDesignerObject;

                if (iObj != null && iObj.IsSelfContained) {
                    // The first qualifying object fixes the parent, and any later one with a
                    // different Parent fails the whole check. Because a parent that is not a
                    // DeviceGroup is stored as null, later objects then pass only if their Parent
                    // is null.
                    if (0 < m_packObjs.Count) {
                        // 選択している物が同じ親グループにあるかどうかを確認する
                        if (m_parentGroup != obj.Parent) { return false; }
                    } else {
                        // 選択している物の親グループを保持する。親がビューなら未設定
                        m_parentGroup = obj.Parent as DeviceGroup;
                    }

                    m_packObjs.Add(obj); // まとめるオブジェクト
                }
            }
            // A selection with no qualifying object cannot be packed.
            if (0 >= m_packObjs.Count) {
                return false;
            }

            return true;
        }
        /// <summary>
        /// サイクル処理
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                if (ExecSequence()) {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT) {
                        // 初期化状態で実行が完了したら処理成功
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
                } else {
                    // 失敗を返す
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
                }
            }
            base.Cycle();
        }
        /// <summary>
        /// タイムアウト時処理
        /// </summary>
        protected override void Timeout()
        {
            // エラーを返す
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
        }
        #endregion
        #region State Machine
        /// <summary>
        /// シーケンス実行
        /// </summary>
        /// <returns>false:シーケンス完了</returns>
        private bool ExecSequence()
        {
            bool ret = true;
            switch (m_seqState) {
            case SEQ_STATE.SEQ_STATE_START: // 開始
                ret = SeqStart();
                break;
            case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_ADD_OBJECTS: // 子オブジェクトの連携
                ret = SeqWaitAddbjects();
                break;
            default:
                ret = false;
                break;
            }
            return (ret);
        }

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            return (SeqAddObjects());
        }

        /// <summary>
        /// 子オブジェクトの追加
        /// </summary>
        /// <returns></returns>
        private bool SeqAddObjects()
        {
            // The view is read again from Key, since CanExecSequence kept only the collected
            // objects and parent.
            if (!Key.ContainsKey("view")) {
                return (false);
            }
            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null) {
                return (false);
            }

            bool ret = true;

            // 子のビュー表示オブジェクトをDBに設定
            var objKey = new Dictionary<string, object>();
            objKey.Add("sheet_uniq_id", view.UniqueID);
            List<Dictionary<string, object>> objVals = new List<Dictionary<string, object>>();
            var objDic = new Dictionary<string, object>();
            objDic.Add("object_type", "user_defined_group");
            objDic.Add("udgroup_uniq_id", Common.GuidCreator.NewGuid());
            objDic.Add("udgroup_label", "Group");
            // Without a parent group both parts are empty, so the group goes at the top level with
            // an empty path.
            string parentObjDirPath = (m_parentGroup != null)? m_parentGroup.GroupUID:"";
            string parentObjDirParentPath = (m_parentGroup != null)? m_parentGroup.DirectoryPath:"";
            // 親のディレクトルパスとUIの値で親のディレプトリパスを作る
            string objDirPath = "";
            // For example, DirectoryPath "a" and GroupUID "g" give "a/g", and an empty
            // DirectoryPath gives just "g". A non-empty DirectoryPath with an empty GroupUID gives
            // an empty path.
            if (parentObjDirParentPath != string.Empty) {
                objDirPath = (parentObjDirPath != string.Empty) ? m_parentGroup.DirectoryPath + "/" + parentObjDirPath : "";
            } else {
                objDirPath = parentObjDirPath;
            }
            objDic.Add("object_dir_path", objDirPath);
            objDic.Add("sheet_uniq_id", view.UniqueID);
            objDic.Add("objs", m_packObjs); // まとめ済みオブジェクト
            objVals.Add(objDic);

            // The child gets a copy of SeqCmd with Cmd cleared and with Key and Vals replaced by
            // the group description built above.
            SequenceCommandInfo seqCmdInfo = SeqCmd.Copy();
            seqCmdInfo.Cmd = string.Empty;
            seqCmdInfo.Key = objKey;
            seqCmdInfo.Vals = objVals;
            // The same key and values also go to the sequencer under a fresh GUID, with this
            // sequence as requester. The return value is not checked.
            SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_user_defined_group_pack", objKey, objVals, this);
            m_seqCptAdd = new Sequence_ObjectsAdd(seqCmdInfo, this, false);
            if (m_seqCptAdd == null) {
                ret = false;
            }

            if (ret) {
                // ロールバック時にキーとValsがそのコマンドのキーと値であることを期待するので書き戻す
                m_replyCmdInfo.Key.Clear();
                m_replyCmdInfo.Key = objKey;
                m_replyCmdInfo.Vals.Clear();
                m_replyCmdInfo.Vals = objVals;
            }

            if (ret) {
                // 終了待ち状態に移行
                ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_ADD_OBJECTS);
            }
            return (ret);
        }

        /// <summary>
        /// 子オブジェクトの連携の終了待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitAddbjects()
        {
            bool ret = true;

            // 子オブジェクト連携の結果で状態分岐
            if (m_seqCptAdd.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN) {
                // 子オブジェクト連携のシーケンスを実行中
                List<SequenceCommandInfo> receiveInfo = new List<SequenceCommandInfo>();
                // While the child runs, replies delivered to this sequence are handed to it in
                // order.
                PopReceiveInfoList(ref receiveInfo);
                foreach (SequenceCommandInfo cmdInfo in receiveInfo) {
                    m_seqCptAdd.PushReceiveInfo(cmdInfo);
                }
            } else if (m_seqCptAdd.SeqState != Sequence_ObjectsAdd.SEQ_STATE.SEQ_STATE_INIT) {
                // The child stopped without reaching its SEQ_STATE_INIT, so packing fails.
                ret = false;
            } else {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return (ret);
        }
        #endregion
        /// <summary>
        /// 状態遷移
        /// </summary>
        /// <param name="seqState">遷移先のシーケンス状態</param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;
            // The wait state (value 2) reports (100/3)*2 = 66.66, sent as 66 with the base Key and
            // Vals rather than m_replyCmdInfo.
            m_seqState = seqState;
            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT) {
                // 進捗サイズ計算
                float sz = (100.0f / 3) * (int)seqState; // 33, 66, 99
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)sz); // 実行中を返す
            }
            return (ret);
        }
    }
}
