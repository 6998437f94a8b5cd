/*
 * Shows and drives the diagram view for an MTX device, on top of the shared fixed-configuration
 * device view. Initialize asks the device for its slot card, and Reply routes that answer to
 * ReplyGetCardInfo, which fits the card into the matching slot component. Choosing a card from the
 * menu runs the "seqcmd_myslot_edit" sequence, whose result returns through SequenceNotify to
 * ReplyMYSlotEdit. Parameter replies and "prm_val" pushes for the seven channel-name addresses
 * rename port tooltips. The remaining methods open the device's setting dialogs through
 * ConnectorInterface; the toolbar and the component editor call them. Replies are accepted only
 * for request IDs held in WaitRequestIDList and for this view's DeviceUID.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Sequence;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Diagram
{
    internal class MTXDrawView : DeviceFixedConfigDrawView
    {
        // コンポーネント
        public static readonly string DatabaseKey_Component_DCP = "MTX:Component:DCP";
        /// <summary>
        /// Both component database keys are compared exactly with a node's DatabaseKey or an editor
        /// info's "object_db_key", in OpenComponentEditor and OpenDialog, to pick the DCP or
        /// External Events dialog.
        /// </summary>
        public static readonly string DatabaseKey_Component_ExternalEvents = "MTX:Component:ExternalEvents";

        // パラメータアドレス
        private static readonly string PRM_ADDR_CHANNEL_NAME_1 = "512/70000/0";
        /// <summary>
        /// The seven channel-name addresses are matched with string.Contains rather than equality,
        /// so an incoming "prmAddr" that holds one of them inside a longer string also counts as a
        /// channel-name change.
        /// </summary>
        private static readonly string PRM_ADDR_CHANNEL_NAME_2 = "512/70001/0";
        private static readonly string PRM_ADDR_CHANNEL_NAME_3 = "512/70002/0";
        private static readonly string PRM_ADDR_CHANNEL_NAME_4 = "512/70003/0";
        private static readonly string PRM_ADDR_CHANNEL_NAME_5 = "512/70004/0";
        private static readonly string PRM_ADDR_CHANNEL_NAME_6 = "512/70005/0";
        private static readonly string PRM_ADDR_CHANNEL_NAME_7 = "512/70006/0";

        /// <summary>
        /// Passes "MTX" as the fixed device type string to the base view, along with the device
        /// UID, model and view manager.
        /// </summary>
        public MTXDrawView(string devUID, string model, DesignerViewManager viewManager)
            : base(devUID, model, "MTX", viewManager)
        {

        }

        /// <summary>
        /// The base initialization runs first, so DeviceUID and WaitRequestIDList are ready before
        /// the card-info request uses them.
        /// </summary>
        public override void Initialize(Dictionary<string, object> info)
        {
            base.Initialize(info);

            // カード情報取得
            RequestGetCardInfo();
        }

        /// <summary>
        /// Returns null when the new MTXDocument fails its own Initialize, so the caller gets no
        /// half-built document.
        /// </summary>
        public override GoDocument CreateDocument()
        {
            MTXDocument document = new MTXDocument();
            if (document == null)
            {
                return null;
            }
            if (!document.Initialize())
            {
                return null;
            }

            return document;
        }

        public override DesignerToolBar CreateToolBar()
        {
            return new MTXToolBar(this);
        }

        /// <summary>
        /// MYカード選択可能確認
        /// </summary>
        /// <returns>確認結果（可能:true、不可能:false）</returns>
        public virtual bool CanSelectMYCard()
        {
            // Selection is refused only when DeviceStatus is exactly "online"; every other status,
            // including null, allows it.
            if (DeviceStatus == "online")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// サンプリングレートスイッチ可能確認
        /// </summary>
        /// <returns>確認結果（可能:true、不可能:false）</returns>
        public virtual bool CanSamplingRateConverter()
        {
            // スロットにサンプリングレートスイッチ対応カードが一つでも挿さっていたらOK
            bool canSamplingRateConverter = false;
            // Scans every slot component and stops at the first whose CardName is "MY4-AEC" or
            // "MY8-AE96S". For example, slots holding "MY8-AE96S" and an empty name give true, and
            // no slots at all give false.
            List<MTXSlotComponent> slots = GetSlotComponents();
            foreach (MTXSlotComponent slot in slots)
            {
                if (slot.CardName == "MY4-AEC" || slot.CardName == "MY8-AE96S")
                {
                    canSamplingRateConverter = true;
                    break;
                }
            }
            return canSamplingRateConverter;
        }

        /// <summary>
        /// MYカード選択(Editメニュー、ツリー)
        /// </summary>
        public virtual void OnClickSelectMYCard(Object sender, EventArgs e)
        {
            // Works only when the primary selection is a slot component; any other selection, or
            // none, does nothing.
            MTXSlotComponent activeSlot = this.Selection.Primary as MTXSlotComponent;
            if (activeSlot == null)
            {
                return;
            }

            // MYカード選択ダイアログ表示
            string cardName = "";
            // Stops without sending anything when the dialog is cancelled or returns no card name,
            // so cardName stays "".
            if (!OpenCardSelectDialog(activeSlot.DatabaseInfo.DatabaseKey, ref cardName))
            {
                return;
            }

            // MYスロット編集シーケンス実行(slotID:0固定、本体に問い合わせて取得する)
            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("slotID", 0);
            val.Add("cardName", cardName);
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", UniqueID);
            key.Add("dev_uniq_id", DeviceUID);
            key.Add("view", this);
            // The view itself goes into the key under "view" and is also passed as the last
            // argument. SequenceNotify sends the "seqcmd_myslot_edit" result to ReplyMYSlotEdit,
            // which applies the card.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_myslot_edit", key, new List<Dictionary<string, object>>() { val }, this);
        }

        // サンプリングレートスイッチ実行メニュー(Editメニュー、ツリー)
        public virtual void OnClickSamplingRateConverter(Object sender, EventArgs e)
        {
            // サンプリングレートスイッチダイアログ表示
            OpenSamplingRateConverterDialog();
        }

        /// <summary>
        /// Null key or vals return false before any dispatch. Only the MY slot edit command is
        /// handled here; other commands go to the base with progress 0 and an empty message, not
        /// the incoming values.
        /// </summary>
        public override bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress, string msg)
        {
            bool result = true;

            if (key == null || vals == null)
            {
                return false;
            }

            if (cmd == "seqcmd_myslot_edit")
            {
                result = ReplyMYSlotEdit(resultCode, key, vals);
            }
            else
            {
                // The incoming progress and msg are not passed on to the base.
                result = base.SequenceNotify(cmd, resultCode, key, vals, 0, "");
            }

            return result;
        }

        /// <summary>
        /// MYスロット編集終了通知処理
        /// </summary>
        public bool ReplyMYSlotEdit(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // The checks run in order: a null argument or result code 0x80000000 gives false, and
            // result code 1 gives true without touching any slot.
            if (vals == null || key == null)
            {
                return false;
            }

            if (resultCode == 0x80000000u)
            {
                return false;
            }

            if (resultCode == 1u)
            {
                return true;
            }

            // An empty vals list gives false. This check comes after the result-code checks, so
            // code 1 with no values still gives true.
            if (vals.Count <= 0)
            {
                return false;
            }

            // With an "undoredo" key the method gives true and changes neither slots nor label
            // visibility.
            if (key.ContainsKey("undoredo"))
            {
                return true;
            }

            // Each entry needs both "slotID" and "cardName"; entries whose slotID does not parse
            // as int are skipped. Every slot with that SlotID gets the card, so {slotID:"1",
            // cardName:"MY4-AEC"} fits slot 1 only.
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("slotID") && val.ContainsKey("cardName"))
                {
                    int slotID = 0;
                    if (!int.TryParse(val["slotID"].ToString(), out slotID))
                    {
                        continue;
                    }
                    string cardName = val["cardName"].ToString();

                    // カード情報挿入
                    foreach (MTXSlotComponent slot in GetSlotComponents())
                    {
                        if (slot.SlotID != slotID)
                        {
                            continue;
                        }
                        slot.SetCard(cardName);
                    }

                    // ラベル表示切り替え
                    ComponentNode node = GetComponent("MY4-AEC");
                    // The component named "MY4-AEC" is visible only while the card just applied
                    // has that exact name. With several entries, the last one that parses decides
                    // visibility. Showing it also scrolls it into view and selects it.
                    if (node != null)
                    {
                        node.Visible = (cardName == "MY4-AEC");
                        if(node.Visible)
                        {
                            ScrollRectangleToVisible(node.Bounds);
                            SelectObject(node, false);
                        }
                        else
                        {
                            //ラベル設定ダイアログを閉じる
                            DBComponent dbcpt = node.DatabaseInfo as DBComponent;
                            // When the label is hidden, its open component editor is closed as
                            // well, but only if the node's DatabaseInfo is a DBComponent.
                            if (dbcpt != null)
                            {
                                CloseComponentEditor(new List<DBComponent>() { dbcpt });
                            }
                            
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 応答受信
        /// </summary>
        /// <param name="reqUID"></param>
        /// <param name="cmd"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <param name="reqResult"></param>
        /// <param name="progress"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            // Replies whose request ID is not in WaitRequestIDList return true at once and never
            // reach the handlers below or the base. The handlers remove the ID themselves.
            if (key == null || vals == null)
            {
                return false;
            }
            if (!WaitRequestIDList.Contains(reqUID))
            {
                // 指定リクエストID以外
                return true;
            }

            if (cmd == "getData_prm_val")
            {
                return ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);
            }
            else if (cmd == "get_card_info")
            {
                return ReplyGetCardInfo(reqUID, key, vals, reqResult, progress, msg);
            }
            else
            {
                return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
            }
        }

        /// <summary>
        /// 応答受信
        /// </summary>
        /// <param name="reqUID"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <param name="reqResult"></param>
        /// <param name="progress"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            // Same request-ID handling as ReplyGetCardInfo, but this one walks every entry in vals
            // for channel-name addresses.
            if (vals == null || key == null)
            {
                return false;
            }
            // A result of 1 returns before the ID is removed, so a later reply with the same ID
            // still passes the filter in Reply.
            if (reqResult == 1u)
            {
                return true;
            }
            // The ID is removed before the deviceGUID checks, so a reply for another device or
            // without a GUID still uses up the request.
            if (WaitRequestIDList.Contains(reqUID))
            {
                WaitRequestIDList.Remove(reqUID);
            }

            // デバイスGUID
            if (key.ContainsKey("deviceGUID") == false)
            {
                return false;
            }
            string deviceGUID = key["deviceGUID"].ToString();
            // A reply for another device counts as handled (true), while a missing "deviceGUID"
            // counts as failure (false).
            if (this.DeviceUID != deviceGUID)
            {
                // 自身が持つデバイスと異なる応答
                return true;
            }

            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();
                    // For example, a prmAddr of "512/70003/0" matches the fourth constant, and its
                    // "prmValue" becomes the new tooltip name. Entries without "prmAddr", or with
                    // other addresses, are ignored.
                    if (  prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_1) 
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_2)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_3)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_4)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_5)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_6)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_7))
                    {
                        ChengedPrmValForChannelName(prmAddr, val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 応答受信
        /// </summary>
        /// <param name="reqUID"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <param name="reqResult"></param>
        /// <param name="progress"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ReplyGetCardInfo(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            // Unlike the parameter reply, the slot ID and card name come from key, not vals. This
            // matches the key that RequestGetCardInfo sends.
            if (vals == null || key == null)
            {
                return false;
            }
            if (reqResult == 1u)
            {
                return true;
            }
            if (WaitRequestIDList.Contains(reqUID))
            {
                WaitRequestIDList.Remove(reqUID);
            }

            // デバイスGUID
            if (key.ContainsKey("deviceGUID") == false || key.ContainsKey("slotID") == false || key.ContainsKey("cardName") == false)
            {
                // A reply missing deviceGUID, slotID or cardName fails. The request ID has already
                // been removed at this point.
                return false;
            }
            string deviceGUID = key["deviceGUID"].ToString();
            if (this.DeviceUID != deviceGUID)
            {
                // 自身が持つデバイスと異なる応答
                return true;
            }

            int slotID = 0;
            // slotID is parsed from its string form, so an int or a numeric string both work;
            // anything else fails the reply.
            if (!int.TryParse(key["slotID"].ToString(), out slotID))
            {
                return false;
            }
            string cardName = key["cardName"].ToString();

            // カード情報挿入
            foreach (MTXSlotComponent slot in GetSlotComponents())
            {
                // Every slot whose SlotID equals the reply's slot gets the card; if none matches,
                // nothing changes, but the reply still gives true.
                if (slot.SlotID != slotID)
                {
                    continue;
                }
                slot.SetCard(cardName);
            }

            // ラベル表示切り替え
            ComponentNode node = GetComponent("MY4-AEC");
            // Only visibility is set here. Unlike ReplyMYSlotEdit, there is no scrolling,
            // selecting or editor closing.
            if (node != null)
            {
                node.Visible = (cardName == "MY4-AEC");
            }

            return true;
        }

        /// <summary>
        /// 通知受信
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // "prm_val" pushes are not filtered by WaitRequestIDList, because they answer no
            // request; they are matched only by deviceGUID in NotifySetPrmVal.
            if (cmd == "prm_val")
            {
                return NotifySetPrmVal(key, vals);
            }
            return base.Notify(cmd, key, vals);
        }

        /// <summary>
        /// Mirrors the channel-name handling of ReplyGetPrmVal without any request-ID or
        /// result-code checks. A missing "deviceGUID" gives false, and another device's GUID gives
        /// true with no change.
        /// </summary>
        private bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // デバイスGUID
            if (key.ContainsKey("deviceGUID") == false)
            {
                return false;
            }
            string deviceGUID = key["deviceGUID"].ToString();
            if (this.DeviceUID != deviceGUID)
            {
                // 自身が持つデバイスと異なる応答
                return true;
            }
            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();
                    if (prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_1)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_2)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_3)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_4)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_5)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_6)
                       || prmAddr.Contains(PRM_ADDR_CHANNEL_NAME_7))           
                    {
                        ChengedPrmValForChannelName(prmAddr, val);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gives false, with no change, when the entry has no "prmValue". Otherwise the value's
        /// string form is the new name.
        /// </summary>
        private bool ChengedPrmValForChannelName(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
            {
                return false;
            }
            string name = val["prmValue"].ToString();

            //ポートツールチップ名変更
            foreach (GoObject child in Document)
            {
                // Every object the Document enumerates gets the address and new name;
                // SetPortToolTipName decides which ports the address concerns.
                SetPortToolTipName(child, addr, name);
            }

            return true;
        }

        /// <summary>
        /// コンポーネント編集ダイアログ表示
        /// </summary>
        /// <param name="openCptInfos"></param>
        /// <returns></returns>
        public override bool OpenComponentEditor(List<Dictionary<string, object>> openCptInfos)
        {
            // The MTX-specific dialogs open only when the base editor reports success. If the base
            // fails, its false is returned and no extra dialog opens.
            bool bOpened = true;
            bOpened = base.OpenComponentEditor(openCptInfos);
            if (bOpened)
            {
                // Each info carrying the DCP or External Events key opens its dialog, so two DCP
                // entries would open the DCP dialog twice. Infos without "object_db_key" are
                // skipped.
                foreach (Dictionary<string, object> openCptInfo in openCptInfos)
                {
                    if (openCptInfo.ContainsKey("object_db_key"))
                    {
                        string key = openCptInfo["object_db_key"].ToString();
                        if (key == DatabaseKey_Component_DCP)
                        {
                            OpenDCPDialog();
                        }
                        else if (key == DatabaseKey_Component_ExternalEvents)
                        {
                            OpenExternalEventsDialog();
                        }
                    }
                }
            }
            return bOpened;
        }

        /// <summary>
        /// Uses the first selected object, not the primary one. A selection that is not a
        /// ComponentNode gives false.
        /// </summary>
        public override bool OpenDialog()
        {
            ComponentNode firstNode = this.Selection.First as ComponentNode;
            if (firstNode == null)
            {
                return false;
            }

            if (firstNode.DatabaseInfo.DatabaseKey == DatabaseKey_Component_DCP)
            {
                OpenDCPDialog();
            }
            else if (firstNode.DatabaseInfo.DatabaseKey == DatabaseKey_Component_ExternalEvents)
            {
                OpenExternalEventsDialog();
            }

                // True whenever the first selection is a ComponentNode, even if its key matches
                // neither dialog and nothing opened.
                return true;
        }

        /// <summary>
        /// MYカード選択ダイアログ表示
        /// </summary>
        /// <param name="dbKey">オブジェクト情報</param>
        /// <param name="cardName">カード名(戻り値)</param>
        /// <returns></returns>
        private bool OpenCardSelectDialog(string dbKey, ref string cardName)
        {
            // 事前チェック(スロット情報が有無)
            List<MTXSlotComponent> nodes = GetSlotComponents();
            // With no slot components, the dialog is never shown and false is returned.
            if (nodes.Count() <= 0)
            {
                return false;
            }

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("dev_model", ModelName);
            val.Add("object_db_key", dbKey);
            // The first slot's card name is passed as the current choice; the slot actually edited
            // is not consulted.
            val.Add("cardName", nodes.First().CardName);
            result.Add(val);
            // The connector fills result in place. Only its first entry is read, and it must carry
            // both "dialog_result" and "cardName".
            if (!ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref result))
            {
                return false;
            }
            if (0 >= result.Count)
            {
                return false;
            }

            val = result[0];
            if (!val.ContainsKey("dialog_result") || !val.ContainsKey("cardName"))
            {
                return false;
            }
            int dlgResult = 0;
            if (!int.TryParse(val["dialog_result"].ToString(), out dlgResult))
            {
                return false;
            }
            // A dialog_result of 0, or one that does not parse as int, gives false and leaves
            // cardName unchanged.
            if (dlgResult == 0)
            {
                return false;
            }

            cardName = val["cardName"].ToString();

            return true;
        }

        /// <summary>
        /// サンプリングレートスイッチダイアログ表示
        /// </summary>
        /// <returns></returns>
        private bool OpenSamplingRateConverterDialog()
        {
            // Unlike the other setting dialogs except DCP's device check, this key also carries
            // "dev_model" with the device's UID. Any connector failure becomes false.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "sampling_rate_converter");
            key.Add("dev_uniq_id", DeviceUID);
            key.Add("dev_model", ModelName);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// MTX　Configuration表示
        /// </summary>
        /// <returns></returns>
        public bool OpenMTXConfigrationDialog()
        {
            // This dialog and the SD card, scheduler, GPI and external events dialogs below all
            // send "main_window_show_setting_dialog" with only a "type" and "dev_uniq_id", and
            // return the connector's result.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "mtx_configration");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// SD Card File Manager表示
        /// </summary>
        /// <returns></returns>
        public bool OpenSDCardFileManagerDialog()
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "sd_card_file_manager");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scheduler表示
        /// </summary>
        /// <returns></returns>
        public bool OpenSchedulerDialog()
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "scheduler");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GPI Input表示
        /// </summary>
        /// <returns></returns>
        public bool OpenGPIInputDialog()
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "gpi_input");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GPI Output表示
        /// </summary>
        /// <returns></returns>
        public bool OpenGPIOutputDialog()
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "gpi_output");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Designer Control Port表示
        /// </summary>
        /// <returns></returns>
        public bool OpenDCPDialog()
        {
            // 事前にModelの有無をチェック
            Dictionary<string, object> sendKey = new Dictionary<string, object>();
            // The same sendKey first queries the DCP configuration and is later reused, with
            // "type" added, to open the dialog. Both calls therefore carry the same dev_uniq_id.
            sendKey.Add("dev_uniq_id", DeviceUID);
            List<Dictionary<string, object>> recvValues = new List<Dictionary<string, object>>();
            if (!ViewManager.ViewManager.GetDeviceDCPConfig(sendKey, ref recvValues))
            {
                return false;
            }
            if (0 >= recvValues.Count)
            {
                return false;
            }
            bool modelValid = false;
            // The model counts as assigned once any returned entry has a non-empty "dev_model".
            // Entries without the key are skipped, so [{}, {"dev_model":""}] still counts as
            // unassigned.
            foreach (Dictionary<string, object> value in recvValues)
            {
                if (!value.ContainsKey("dev_model"))
                {
                    continue;
                }
                string modelName = value["dev_model"].ToString();
                if (modelName != "")
                {
                    modelValid = true;
                    break;
                }
            }
            // With no model assigned, a warning is posted through PostRequest to be shown, the
            // dialog is not opened, and false is returned.
            if (!modelValid)
            {
                // メッセージボックス
                MessageInfo msgInfo = new MessageInfo();
                msgInfo.Type = "warning";
                msgInfo.Message = localizer.GetMessage(localizer.TR_KEY_DCP_NO_ASSIGN, null);
                PostRequestInfo postReq = new PostRequestInfo();
                postReq.Tag = POST_REQ_TAG_OPEN_MESSAGE;
                postReq.Info = msgInfo;
                PostRequest(postReq);
                return false;
            }

            // ダイアログ表示
            sendKey.Add("type", "dcp");
            // "type" is added only after the check passes, so the configuration query above never
            // carries it.
            if (!ConnectorInterface.set("main_window_show_setting_dialog", sendKey, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// External Events表示
        /// </summary>
        /// <returns></returns>
        public bool OpenExternalEventsDialog()
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("type", "external_events");
            key.Add("dev_uniq_id", DeviceUID);
            if (!ConnectorInterface.set("main_window_show_setting_dialog", key, new List<Dictionary<string, object>>()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// スロットコンポーネント取得
        /// </summary>
        /// <returns></returns>
        public List<MTXSlotComponent> GetSlotComponents()
        {
            // Always returns a list, empty when the document is not a DesignerDocument or has no
            // matches, so callers can iterate and count without a null check.
            List<MTXSlotComponent> nodes = new List<MTXSlotComponent>();

            DesignerDocument document = this.Document as DesignerDocument;
            if (document == null)
            {
                return nodes;
            }

            GoCollection matchObjects = document.GetTypeMatchObjects(document, typeof(MTXSlotComponent));
            if (matchObjects == null)
            {
                return nodes;
            }

            foreach (GoObject obj in matchObjects)
            {
                MTXSlotComponent node = obj as MTXSlotComponent;
                if (node == null)
                {
                    continue;
                }
                nodes.Add(node);
            }

            return nodes;
        }

        /// <summary>
        /// 文字でコンポーネント取得
        /// </summary>
        /// <param name="cptName"></param>
        /// <returns></returns>
        public ComponentNode GetComponent(string cptName)
        {
            // Returns the first ComponentNode whose ComponentName equals cptName exactly, or null
            // when none does or the document is not a DesignerDocument.
            DesignerDocument document = this.Document as DesignerDocument;
            if (document == null)
            {
                return null;
            }

            GoCollection matchObjects = document.GetTypeMatchObjects(document, typeof(ComponentNode));
            if (matchObjects == null)
            {
                return null;
            }

            foreach (GoObject obj in matchObjects)
            {
                ComponentNode node = obj as ComponentNode;
                if (node == null)
                {
                    continue;
                }
                if(node.ComponentName ==cptName)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// カード情報取得シーケンス要求
        /// </summary>
        /// <returns></returns>
        protected bool RequestGetCardInfo()
        {
            // Asks for slot 0 with a fresh request ID. The ID is stored only when the connector
            // accepts the request, so a refused send leaves WaitRequestIDList unchanged.
            string reqUID = GuidCreator.NewGuid();

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", this.DeviceUID);
            key.Add("slotID", 0);
            bool bResult = Connector.ConnectorInterface.request(reqUID, "get_card_info", key, new List<Dictionary<string, object>>());
            // Reply drops any reply whose ID is missing from WaitRequestIDList, so
            // ReplyGetCardInfo handles only an ID recorded here.
            if (bResult)
            {
                this.WaitRequestIDList.Add(reqUID);
            }
            return bResult;
        }

    }
}
