/*
 * Shows the fixed configuration diagram of an RM series device and links it to a model-specific
 * toolbar: RM-CR gets an RMCRToolBar, while RM-CG and RM-TT get an RMPeripheralToolBar. Toolbar
 * actions send set_prm_val requests for mic mute and AUX IN stereo playback. The toolbar's
 * displayed state is set only when values come back, through prm_val notifications or
 * getData_prm_val replies, which share one address dispatch. Initialize registers the RM-CR-only
 * AUX address before base initialization and then requests the monitored values. Device status
 * changes are forwarded to whichever of the two toolbars is present.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Connector;
using System.Xml.Linq;

namespace Designer.Diagram
{
    class RMDrawView : DeviceFixedConfigDrawView
    {
        /// <summary>
        /// Database keys handed to OpenComponentEditor, one for each of the four editor openers
        /// below.
        /// </summary>
        public static readonly string DatabaseKey_Component_BluetoothSetting    = "RM:Component:BluetoothSetting";
        public static readonly string DatabaseKey_Component_CallsDialerSetting  = "RM:Component:CallsDialerSetting";
        public static readonly string DatabaseKey_Component_SIPSetting          = "RM:Component:SIPSetting";
        public static readonly string DatabaseKey_Component_TransportSetting    = "RM:Component:TransportSetting";

        //パラメータアドレス
        public static readonly string PRM_ADDR_MIC_MUTE_ALL                     = "RM:MicMute/All=0/0/0";
        /// <summary>
        /// The group addresses differ only in the digit after Group=, 0 through 7 for groups 1
        /// through 8. ChengedPrmValForMicMuteGroup compares against them with exact equality.
        /// </summary>
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP1                  = "RM:MicMute/Group=0/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP2                  = "RM:MicMute/Group=1/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP3                  = "RM:MicMute/Group=2/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP4                  = "RM:MicMute/Group=3/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP5                  = "RM:MicMute/Group=4/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP6                  = "RM:MicMute/Group=5/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP7                  = "RM:MicMute/Group=6/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_GROUP8                  = "RM:MicMute/Group=7/0/0";
        public static readonly string PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL    = "RM:MicMute/ForceAllIndividual=0/0/0";
        /// <summary>
        /// Monitored only for RM-CR, because Initialize adds it to MonitorParameterList for that
        /// model alone.
        /// </summary>
        public static readonly string PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE = "RM:DSPTOP/AuxInMode/Stereo=0/0/0";

        public override string DeviceStatus
        {
            get { return base.DeviceStatus; }
            set {
                // The toolbar is notified only when the status actually changes, so setting the
                // same value twice calls OnDeviceStatus once.
                if(base.DeviceStatus != value)
                {
                    base.DeviceStatus = value;

                    // Only RMCRToolBar and RMPeripheralToolBar receive the status. With any other
                    // toolbar, or none, only the base value changes.
                    if (ToolBar is RMCRToolBar)
                    {
                        RMCRToolBar tool = ToolBar as RMCRToolBar;
                        if (tool != null)
                            tool.OnDeviceStatus(value);
                    }
                    else if (ToolBar is RMPeripheralToolBar)
                    {
                        RMPeripheralToolBar tool = ToolBar as RMPeripheralToolBar;
                        if (tool != null)
                            tool.OnDeviceStatus(value);
                    }
                }
            }
        }

        //コンストラクタ
        public RMDrawView(string devUID, string model, DesignerViewManager viewManager)
            : base(devUID, model, "RM", viewManager)
        {
        }

        //初期化
        public override void Initialize(Dictionary<string, object> info)
        {
            Document.SkipsUndoManager = true;   //初期化中はInit時に「action name」で1件積まれてしまう為おまじない

            //RM-CR
            if(ModelName == "RM-CR")
            {
                // Added before base.Initialize and RequestGetMonitorParameter run, so both see it
                // in MonitorParameterList. The Contains check keeps a repeated Initialize from
                // adding it a second time.
                if(!MonitorParameterList.Contains(PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE)) MonitorParameterList.Add(PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE);
            }

            base.Initialize(info);
            // Undo recording stays off across this request as well and is turned back on only
            // after it.
            RequestGetMonitorParameter();
            Document.SkipsUndoManager = false;     //初期化中はInit時に「action name」で1件積まれてしまう為おまじない
        }

        //ツールバー作成
        public override DesignerToolBar CreateToolBar()
        {
            //RM-CR
            if (ModelName == "RM-CR")
            {
                return new RMCRToolBar(this);
            }
            //RM-CG
            //RM-TT
            else if (ModelName == "RM-CG" || ModelName == "RM-TT")
            {
                return new RMPeripheralToolBar(this);
            }

            // Any model other than RM-CR, RM-CG or RM-TT gets no toolbar.
            return null;
        }

        //ドキュメント作成
        public override GoDocument CreateDocument()
        {
            // Built the same way as in PCDDrawView: the result is null if the document fails to
            // initialize.
            var doc = new DeviceFixedConfigDocument();
            if (doc == null)
                return null;
            if (!doc.Initialize())
                return null;

            return doc;
        }

        //自動音声補正画面オープン
        public bool OpenAutomaticAudioTuningDialog()
        {
            // The request carries the dialog type and this device's UID to
            // main_window_show_setting_dialog, and false is returned whenever set does not return
            // true.
            Dictionary<string, object> request_key = new Dictionary<string, object>();
            request_key.Add("type", "automatic_audio_tuning");
            request_key.Add("dev_uniq_id", DeviceUID);

            if (Designer.Connector.ConnectorInterface.set("main_window_show_setting_dialog", request_key, new List<Dictionary<string, object>>()) != true)
                return false;
            
            return true;
        }
        //Bluetoothコンポーネント設定画面オープン
        public bool OpenBluetoothComponentEditor()
        {
            // Each editor opener passes a one-key list to OpenComponentEditor and returns its
            // result unchanged.
            return OpenComponentEditor(new List<string>() { DatabaseKey_Component_BluetoothSetting });
        }
        //コールズダイアラー画コンポーネント設定オープン
        public bool OpenCallsDialerComponentEditor()
        {
            return OpenComponentEditor(new List<string>() { DatabaseKey_Component_CallsDialerSetting });
        }
        //SIPコンポーネント設定画面オープン
        public bool OpenSIPComponentEditor()
        {
            return OpenComponentEditor(new List<string>() { DatabaseKey_Component_SIPSetting });
        }
        //Transportコンポーネント設定画面オープン
        public bool OpenTransportComponentEditor()
        {
            return OpenComponentEditor(new List<string>() { DatabaseKey_Component_TransportSetting });
        }

        //全体のミュート
        public virtual void OnToolBarMicMuteAll(bool on)
        {
            // Sends the value as 1 for on and 0 for off through Convert.ToInt32. The request gets
            // a fresh GUID that is not added to WaitRequestIDList, and the toolbar is not changed
            // here. Its mute state follows only when a prm_val notification or getData_prm_val
            // reply for this address arrives.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_ALL);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ1のミュート
        public virtual void OnToolBarMicMuteGroup1(bool on)
        {
            // The group handlers for groups 1 to 8 differ from OnToolBarMicMuteAll only in the
            // address they send.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP1);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ2のミュート
        public virtual void OnToolBarMicMuteGroup2(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP2);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ3のミュート
        public virtual void OnToolBarMicMuteGroup3(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP3);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ4のミュート
        public virtual void OnToolBarMicMuteGroup4(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP4);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ5のミュート
        public virtual void OnToolBarMicMuteGroup5(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP5);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ6のミュート
        public virtual void OnToolBarMicMuteGroup6(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP6);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ7のミュート
        public virtual void OnToolBarMicMuteGroup7(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP7);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ8のミュート
        public virtual void OnToolBarMicMuteGroup8(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_GROUP8);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //グループ未割当全体のミュート
        public virtual void OnToolBarMicMuteUngroupedAll(bool on)
        {
            // Writes the ForceAllIndividual address, which the toolbar later shows as
            // UngroupedAllMicMute.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        /// <summary>
        /// Uses the same 1/0 encoding. Only RMCRToolBar displays this value, and the address is
        /// monitored only on RM-CR.
        /// </summary>
        public virtual void OnToolBarEnableAUXINForStPlayback(bool on)
        {
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID", DeviceUID);
            key.Add("prmAddr", PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE);
            key.Add("prmValue", Convert.ToInt32(on));

            ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, new List<Dictionary<string, object>>());
        }

        //通知処理（パラメータのセット値を受け取った時の処理）
        public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (cmd == "prm_val")
                return NotifySetPrmVal(key, vals);

            return base.Notify(cmd, key, vals);
        }
        //パラメータのセット値を受け取った時の処理
        private bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // A key without deviceGUID fails, while a notification for another device is accepted
            // and ignored.
            if (!key.ContainsKey("deviceGUID"))
                return false;

            string devUID = key["deviceGUID"].ToString();
            if (DeviceUID != devUID)
                return true;

            // Addresses are matched with Contains and checked in order, so the first constant
            // found in the address decides the handler. An address that matches none is skipped.
            foreach (var val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();

                    //ミュートを更新する
                    if(prmAddr.Contains(PRM_ADDR_MIC_MUTE_ALL))               //全体
                    {
                        ChengedPrmValForMicMuteAll(prmAddr, val);
                    }
                    else if(prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP1)          //グループ1
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP2)       //グループ2
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP3)       //グループ3
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP4)       //グループ4
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP5)       //グループ5
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP6)       //グループ6
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP7)       //グループ7
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP8))      //グループ8
                    {
                        // Group addresses are matched here by substring, but the handler sets the
                        // toolbar only on an exact match. An address with extra text therefore
                        // reaches the handler yet changes no mic.
                        ChengedPrmValForMicMuteGroup(prmAddr, val);
                    }
                    else if(prmAddr.Contains(PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL))  //グループ未割当全体
                    {
                        ChengedPrmValForForceAllIndividual(prmAddr, val);
                    }
                    else if (prmAddr.Contains(PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE))  //AUX IN ステレオ再生
                    {
                        ChengedPrmValForAUXInStPlayback(prmAddr, val);
                    }
                }
            }

            return true;
        }

        //応答処理
        public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (key == null || vals == null)
                return false;

            // Unlike PCDDrawView, this Reply does not check WaitRequestIDList before dispatching,
            // so any getData_prm_val reply for this device is applied.
            if (cmd == "getData_prm_val")
                return ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);

            return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
        }
        //パラメータ取得結果を受け取った時の処理
        private bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (vals == null || key == null)
                return false;

            //応答途中状態では何もしない
            if (reqResult == 1)
                return true;

            // The ID is removed only on a final reply, because in-progress replies returned above
            // and stay in the wait list.
            if (WaitRequestIDList.Contains(reqUID))
                WaitRequestIDList.Remove(reqUID);

            if (!key.ContainsKey("deviceGUID"))
                return false;

            string devUID = key["deviceGUID"].ToString();
            if (DeviceUID != devUID)
                return true;
            
            // Uses the same dispatch as NotifySetPrmVal, so a value read from the device and one
            // pushed by the device update the toolbar identically.
            foreach (var val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();

                    //ミュートを更新する
                    if (prmAddr.Contains(PRM_ADDR_MIC_MUTE_ALL))            //全体
                    {
                        ChengedPrmValForMicMuteAll(prmAddr, val);
                    }
                    else if (prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP1)     //グループ1
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP2)   //グループ2
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP3)   //グループ3
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP4)   //グループ4
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP5)   //グループ5
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP6)   //グループ6
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP7)   //グループ7
                            || prmAddr.Contains(PRM_ADDR_MIC_MUTE_GROUP8))  //グループ8
                    {
                        ChengedPrmValForMicMuteGroup(prmAddr, val);
                    }
                    else if (prmAddr.Contains(PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL))  //グループ未割当全体
                    {
                        ChengedPrmValForForceAllIndividual(prmAddr, val);
                    }
                    else if (prmAddr.Contains(PRM_ADDR_AUX_IN_FOR_STEREO_PLAYBACK_ENABLE))  //AUX IN ステレオ再生
                    {
                        ChengedPrmValForAUXInStPlayback(prmAddr, val);
                    }
                }
            }

            return true;
        }

        //ミュートを更新する
        private bool ChengedPrmValForMicMuteAll(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            int num = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out num))
                return false;

            // Any nonzero integer means muted; for example, prmValue "2" sets mute to true and "0"
            // sets it to false. A missing or non-integer value returned false above with no
            // change.
            var mute = Convert.ToBoolean(num);

            //RM-CR
            if (ToolBar is RMCRToolBar)
            {
                (ToolBar as RMCRToolBar).AllMicMute = mute;
            }
            //RM-CG
            //RM-TT
            else if (ToolBar is RMPeripheralToolBar)
            {
                (ToolBar as RMPeripheralToolBar).MicMute = mute;
            }

            return true;
        }
        //ミュートを更新する
        private bool ChengedPrmValForMicMuteGroup(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            int num = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out num))
                return false;

            var mute = Convert.ToBoolean(num);

            //RM-CR
            if (ToolBar is RMCRToolBar)
            {
                var tool = ToolBar as RMCRToolBar;
                
               // For example, addr "RM:MicMute/Group=2/0/0" sets Mic3Mute, and an address equal to
               // none of the eight changes nothing.
               if (addr == PRM_ADDR_MIC_MUTE_GROUP1)  tool.Mic1Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP2)  tool.Mic2Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP3)  tool.Mic3Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP4)  tool.Mic4Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP5)  tool.Mic5Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP6)  tool.Mic6Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP7)  tool.Mic7Mute = mute;
               else if (addr == PRM_ADDR_MIC_MUTE_GROUP8)  tool.Mic8Mute = mute;
            }

            return true;
        }
        //ミュートを更新する
        private bool ChengedPrmValForForceAllIndividual(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            int num = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out num))
                return false;

            // Only RMCRToolBar shows the ungrouped mute state, and other toolbars ignore it.
            var mute = Convert.ToBoolean(num);

            //RM-CR
            if (ToolBar is RMCRToolBar)
            {
                (ToolBar as RMCRToolBar).UngroupedAllMicMute = mute;
            }

            return true;
        }

        //AUX IN ステレオ再生の有効/無効を更新する
        private bool ChengedPrmValForAUXInStPlayback(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            int num = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out num))
                return false;

            // Any nonzero integer enables AUX IN stereo playback, and only RMCRToolBar displays
            // the result.
            var enable = Convert.ToBoolean(num);

            //RM-CR
            if (ToolBar is RMCRToolBar)
            {
                (ToolBar as RMCRToolBar).EnableAUXINForStPlayback = enable;
            }

            return true;
        }
    }
}
