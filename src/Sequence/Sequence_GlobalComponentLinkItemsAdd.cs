/*
 * Adds a batch of component link items to a link group by sending one add command per item, then
 * waits until a notification has come back for every sent item before handing the resulting items
 * to the component link tree view in one call. Cycle drives a small state machine: START validates
 * Info["list"] and sends the commands, WAIT_END_GLINK_ITEMS_ADD collects notifications, and
 * reaching INIT reports success. Sent items and received notifications are matched through the
 * same slash-joined key built by GetCmdUniqueID, held in m_reserves until answered. Tree redraw is
 * suspended while in START and resumed once the base sequence reports END.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Designer.Common;

namespace Designer.Sequence
{
    /// <summary>
    /// Sequence_GlobalComponentLinkItemsAdd class.
    /// </summary>
    class Sequence_GlobalComponentLinkItemsAdd : Sequence
    {
        /// <summary>
        /// Sequence State
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT marks completion: Cycle sends the success result as soon as a step moves the
            /// sequence into this state.
            /// </summary>
            SEQ_STATE_INIT = 0,                         // Initializing
            SEQ_STATE_START = 1,
            SEQ_STATE_WAIT_END_GLINK_ITEMS_ADD = 2,
            /// <summary>
            /// SEQ_STATE_NUM, 3 here, is the divisor NextState uses to turn a state value into a
            /// progress percentage.
            /// </summary>
            SEQ_STATE_NUM                               // Number of Step
        }

        /// <summary>
        /// Sequence Sate
        /// </summary>
        public SEQ_STATE SeqState
        {
            get { return m_seqState; }
        }

        /// <summary>
        /// Starts at START rather than INIT, so the first running cycle sends the commands; INIT is
        /// reached only on completion.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Keys from GetCmdUniqueID for every item sent; each matching notification removes its
        /// key, and the wait ends when the list is empty.
        /// </summary>
        private List<string> m_reserves = new List<string>();
        /// <summary>
        /// Items resolved from the notifications, passed to the tree view together once every
        /// reserved key has been answered.
        /// </summary>
        private List<CptLinkGroupItem> m_addItems = new List<CptLinkGroupItem>();

        /// <summary>
        /// The base receives this sequence's command and reply names, the optional parent sequence,
        /// the wait cursor flag and a timeout value of 60000.
        /// </summary>
        public Sequence_GlobalComponentLinkItemsAdd(Dictionary<string, Object> info, LocalDatabase db, Sequence seq = null, bool waitCursor = false)
            : base("cmd_CptLinkItemsAdd", info, "rep_CptLinkItemsAdd", db, seq, waitCursor, 60000)
        { }

        ~Sequence_GlobalComponentLinkItemsAdd()
        { }

        /// <summary>
        /// Each cycle suspends tree redraw while in START, runs one state step when the base
        /// reports RUN, resumes redraw on END, and then calls base.Cycle; exceptions from the first
        /// three parts are swallowed so base.Cycle still runs.
        /// </summary>
        protected override void Cycle()
        {
            try
            {
                // Checked before ExecSequence, so redraw is already suspended when SeqStart sends
                // the commands; once SeqStart moves to the wait state this branch no longer fires.
                if (m_seqState == SEQ_STATE.SEQ_STATE_START)
                {
                    ComponentLinkTreeView tree = LocalDB.GetControllerObject(typeof(ComponentLinkTreeView)) as ComponentLinkTreeView;
                    if (tree != null)
                    {
                        // 表示の更新停止を実施
                        ControllUpdater.BeginUpdate(tree);
                    }
                }

                EXEC_STATE state = ExecState;
                if (state == EXEC_STATE.EXEC_STATE_RUN)
                {
                    // メインシーケンス実行
                    if (ExecSequence())
                    {
                        // A true step result only means no failure; success is reported just when
                        // that step reached INIT, otherwise the sequence keeps waiting in later
                        // cycles.
                        if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                        {
                            // 更新完了
                            SendResult(RepSeqResult.Success, Info, 100);
                        }
                    }
                    else
                    {
                        SendResult(RepSeqResult.Failed, Info);            
                    }
                }

                // ExecState is read again instead of reusing state, so a change made during this
                // cycle's step is seen at once.
                if (ExecState == EXEC_STATE.EXEC_STATE_END)
                {
                    ComponentLinkTreeView tree = LocalDB.GetControllerObject(typeof(ComponentLinkTreeView)) as ComponentLinkTreeView;
                    if (tree != null)
                    {
                        // 表示の更新停止を復帰
                        ControllUpdater.EndUpdate(tree);
                    }
                }
            }
            catch (Exception)
            { }

            base.Cycle();
        }

        /// <summary>
        /// Timeout override: it only sends a failed result with the original Info.
        /// </summary>
        protected override void Timeout()
        {
            try
            {
                // 失敗を返す
                SendResult(RepSeqResult.Failed, Info);            
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Dispatches one step for the current state; a state without a handler, including INIT,
        /// returns false. An exception leaves ret at the value it had before the throw.
        /// </summary>
        private bool ExecSequence()
        {
            bool ret = true;

            try
            {
                switch (m_seqState)
                {
                    case SEQ_STATE.SEQ_STATE_START:
                        ret = SeqStart();
                        break;

                    case SEQ_STATE.SEQ_STATE_WAIT_END_GLINK_ITEMS_ADD:
                        ret = SeqWaitAddLinkItems();
                        break;

                    default:
                        ret = false;
                        break;
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// 状態：開始 コンポーネントリンク項目追加コマンド送信
        /// </summary>
        /// <returns></returns>
        private bool SeqStart()
        {
            bool ret = true;

            try
            {

                // 外部情報のチェック
                List<object> objectList = null;
                // Fails unless Info carries "list" as a non-empty List<object>; each entry must be
                // a Dictionary<string, object> describing one item.
                if (Info.ContainsKey("list"))
                {
                    objectList = Info["list"] as List<object>;
                }
                if (objectList == null)
                {
                    ret = false;
                }

                if (ret)
                {
                    if (objectList.Count() <= 0)
                    {
                        ret = false;
                    }
                }

                if (ret)
                {
                    bool IsCptLinkUID = false;

                    // Entries are processed in order and the loop stops at the first failure;
                    // commands already sent for earlier entries stay sent.
                    foreach (object set in objectList)
                    {
                        Dictionary<string, object> valSetList = set as Dictionary<string, object>;
                        if (valSetList == null)
                        {
                            ret = false;
                        }

                        if (ret)
                        {
                            // 1回だけ実施
                            if (!IsCptLinkUID)
                            {
                                // Only the first entry carrying CptLinkUID drives the capacity
                                // check, because IsCptLinkUID is set afterwards whatever the
                                // outcome; the CptLinkUID values of later entries are not checked.
                                if (valSetList.ContainsKey("CptLinkUID"))
                                {
                                    // CptLinkGroupListページでCPTLINKグループリスト数を制限するため
                                    String CptLinkUID = valSetList["CptLinkUID"].ToString();
                                    CptLinkGroup group = LocalDB.CptLinkGroups.FindInfo(CptLinkUID);
                                    if (group != null)
                                    {
                                        // Fails if the group would hold more than CPTLINK_CPT_MAX
                                        // after the add, counting every list entry. Example with a
                                        // limit of 8: a group holding 5 items plus a list of 4
                                        // gives 9, which shows the dialog and fails; a list of 3
                                        // gives 8 and passes.
                                        if (DesignerDefVal.CPTLINK_CPT_MAX < objectList.Count + group.Items.Count)
                                        {
                                            // 失敗時はダイアログ表示
                                            String text = Properties.Resources.CPTLINK_MAX_ADD_CPT;
                                            String caption = "Gang Edit Group";
                                            this.ShowMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                                            ret = false;
                                        }
                                    }
                                    else 
                                    {
                                        // A CptLinkUID that names no known group also fails,
                                        // without a dialog.
                                        ret = false;
                                    }

                                    IsCptLinkUID = true;
                                }
                            }
                        }

                        if (ret)
                        {
                            // 予約情報リストの作成
                            String reserve = GetCmdUniqueID(valSetList);
                            // An entry missing any of the five key fields yields an empty key and
                            // fails, since notifications with an empty key are ignored in
                            // SeqWaitAddLinkItems and it could never be matched.
                            if (reserve != string.Empty)
                            {
                                m_reserves.Add(reserve);

                                // シーケンス制御
                                ret = ConnecterInterface.add("cmd_CptLinkItem", valSetList);
                           }
                            else
                            {
                                ret = false;
                            }
                        }

                        if (!ret)
                        {
                            break;
                        }
                    }
                }

                if (ret)
                {
                    // Moves to waiting only after every entry was sent; NextState also reports
                    // progress.
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_END_GLINK_ITEMS_ADD);
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 状態：コンポーネントリンク項目追加イベント受信待ち
        /// </summary>
        /// <returns></returns>
        private bool SeqWaitAddLinkItems()
        {
            bool ret = true;

            try
            {
                // Popping with no received commands means still waiting: returns true without
                // changing state.
                List<SequenceCommand> cmdList = new List<SequenceCommand>();
                PopReceiveInfoList(ref cmdList);
                if (cmdList.Count == 0)
                {
                    return true;
                }

                String strReserve;

                foreach (SequenceCommand cmd in cmdList)
                {
                    // Only ntf_AddCptLinkItem notifications count; any other command popped here
                    // is discarded.
                    if (cmd.Key == "ntf_AddCptLinkItem")
                    {
                        // 予約情報リストに予約されているか
                        strReserve = GetCmdUniqueID(cmd.Info);
                        if (strReserve != String.Empty)
                        {
                            // A notification whose key was never reserved still has its item
                            // collected; only reserved keys count toward completion.
                            if (m_reserves.Contains(strReserve))
                            {
                                m_reserves.Remove(strReserve);
                            }

                            // CptLinkItemへの変換
                            CptLinkGroupItem RefItem = GetcptLinkItem(cmd.Info);
                            m_addItems.Add(RefItem);
                        }
                    }
                }

                // CPTリンクグループ項目追加完了
                if (m_reserves.Count() <= 0)
                {
                    // CptLinkGroupList表示
                    ComponentLinkTreeView tree = LocalDB.GetControllerObject(typeof(ComponentLinkTreeView)) as ComponentLinkTreeView;
                    // If no tree view is registered, ret stays true and the sequence still
                    // completes.
                    if (tree != null)
                    {
                        ret = tree.AddCptLinkItemsFromSequence(m_addItems);
                    }

                    if (ret)
                    {
                        // Reaching INIT makes Cycle send the success result; this happens only
                        // after the tree accepted the collected items.
                        ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// 次の状態に遷移する
        /// </summary>
        /// <param name="seqState"></param>
        /// <returns></returns>
        private bool NextState(SEQ_STATE seqState)
        {
            // Always returns true. Sets the state, calls the base NextStep, and for every state
            // except INIT sends a Continue result with progress (100 / SEQ_STATE_NUM) × state,
            // truncated: WAIT_END_GLINK_ITEMS_ADD gives 100 / 3 × 2 ≈ 66.7, sent as 66.
            bool ret = true;

            m_seqState = seqState;

            NextStep();

            // 初期状態でない場合
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float per = 100f / (Int32)SEQ_STATE.SEQ_STATE_NUM;
                float stat = per * (Int32)seqState;

                SendResult(RepSeqResult.Continue, Info, (Int32)stat);
            }

            return ret;
        }

        private String GetCmdUniqueID(Dictionary<string, object> info)
        {
            // Builds the key that matches sent items to notifications: the five fields joined with
            // "/", e.g. venue 0, link G1, device D1, address A and number 2 give "0/G1/D1/A/2"; an
            // empty string is returned if any field is missing.
            String key = "";

            if (info.ContainsKey("_venueNo")
                && info.ContainsKey("CptLinkUID")
                && info.ContainsKey("devUID")
                && info.ContainsKey("prmAddr")
                && info.ContainsKey("cptNo"))
            {
                var keylist = new List<String> {
                    info["_venueNo"].ToString(),
                    info["CptLinkUID"].ToString(),
                    info["devUID"].ToString(),
                    info["prmAddr"].ToString(),
                    info["cptNo"].ToString()
                };

                key = String.Join("/", keylist.ToArray());
            }

            return key;
        }

        private CptLinkGroupItem GetcptLinkItem(Dictionary<string, object> info)
        {
            // Resolves a notification to the item stored in its group: the group is found by
            // CptLinkUID, then the item by the same fields as GetCmdUniqueID without _venueNo,
            // e.g. "G1/D1/A/2"; the result stays null if a field is missing or no group matches.
            CptLinkGroupItem cptLinkItem = null;

            if (info.ContainsKey("_venueNo")
                && info.ContainsKey("CptLinkUID")
                && info.ContainsKey("devUID")
                && info.ContainsKey("prmAddr")
                && info.ContainsKey("cptNo"))
            {

                var cptLinkUID = info["CptLinkUID"].ToString();

                CptLinkGroup cptLinkGrp = LocalDB.CptLinkGroups.FindInfo(cptLinkUID);
                if (cptLinkGrp != null)
                {
                    String key = "";
                    var keylist = new List<String> {
                        info["CptLinkUID"].ToString(),
                        info["devUID"].ToString(),
                        info["prmAddr"].ToString(),
                        info["cptNo"].ToString()
                    };
                    key = String.Join("/", keylist.ToArray());

                    cptLinkItem = cptLinkGrp.Items.FindInfo(key);
                }
            }

            return cptLinkItem;
        }

    }
}
