/*
 * Shows the fixed configuration diagram of a PC-D series device and keeps it in step with
 * parameter values sent back through the connector. Values arrive by two routes: replies to
 * getData_prm_val requests and unsolicited prm_val notifications. Both routes filter by device UID
 * and then dispatch on the parameter address. Bridge and input-source addresses show or hide
 * diagram objects, and channel-name addresses update port tooltips. Load works only on the
 * DeviceFixedConfigDocument that CreateDocument builds, and returns false for any other document.
 */
using System.Collections.Generic;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    class PCDDrawView : DeviceFixedConfigDrawView
    {
        // The series whose device sheets this view shows.
        public static readonly string SHEET_NAME = "PC-D";

        // パラメータアドレス
        static readonly string PRM_ADDR_SPPROCESSOR_SETTING_BRIDGE = "AMP:Ch/Bridge";       // ブリッジモード
        /// <summary>
        /// This address, the bridge address above and the analog source address below drive object
        /// visibility, while the four name addresses after them drive port tooltips. All are
        /// matched as substrings of the incoming address, so an incoming address with extra text
        /// around one of these still matches.
        /// </summary>
        static readonly string PRM_ADDR_AMP_SETTING_INPUT_SOURCE_DANTE = "PCD:InRedundancy/Second/On";     // 入力切替
        static readonly string PRM_ADDR_AMP_SETTING_INPUT_SOURCE_ANALOG = "PCD:InRedundancy/Third/On";     // 入力切替
        static readonly string PRM_ADDR_DIGITAL_INPUT_NAME = "PCD:InputPort/Dante/Name";    // DanteインプットポートCH名
        static readonly string PRM_ADDR_ANALOG_INPUT_NAME = "PCD:InputPort/Analog/Name";    // アナログインプットポートCH名
        static readonly string PRM_ADDR_MATRIX_OUTPUT_NAME = "PCD:MatrixMixer/Out/Name";    // マトリックス出力 CH名設定
        static readonly string PRM_ADDR_SPPROCESSOR_ROUTER_NAME = "AMP:Ch/Name";       // スピーカプロセッサルータCH名リスト

        /// <summary>
        /// Passes the series name "PC-D" to the base class together with the device UID and model.
        /// </summary>
        public PCDDrawView(string devUID, string model, DesignerViewManager viewManager)
            : base(devUID, model, "PC-D", viewManager)
        {
        }
        public override GoDocument CreateDocument()
        {
            // Returns null when the document's Initialize fails, so callers get either a ready
            // document or nothing.
            var doc = new DeviceFixedConfigDocument();
            if (doc == null)
                return null;
            if (!doc.Initialize())
                return null;

            return doc;
        }

        public override bool Load(string path)
        {
            // Fails before loading anything if the current document is not a
            // DeviceFixedConfigDocument, because the group scan below needs its
            // GetTypeMatchObjects.
            var doc = Document as DeviceFixedConfigDocument;
            if (doc == null)
                return false;

            var ret = true;

            ret = base.Load(path);
            if (ret)
            {
                // After a successful load, every ComponentGroup is made selectable, given its menu
                // and put in CptMode. When base.Load fails, the groups are left untouched and
                // false is returned.
                foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(ComponentGroup)))
                {
                    var grp = obj as ComponentGroup;
                    if (grp != null)
                    {
                        grp.Selectable = true;
                        grp.ValidMenu = true;
                        grp.CptMode = true;
                    }
                }
            }

            return ret;
        }

        public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (key == null || vals == null)
                return false;

            // A reply whose request ID this view is not waiting for is acknowledged with true and
            // ignored. A null key or value list fails above with false first.
            if (!WaitRequestIDList.Contains(reqUID))
                return true;

            if (cmd == "getData_prm_val")
                return ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);

            return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
        }
        private bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            if (vals == null || key == null)
                return false;

            if (reqResult == 1)
                return true;    // 応答途中状態では何もしない

            // The ID is removed only on a final reply. An in-progress reply (reqResult 1) returned
            // above, which leaves the ID in the wait list, so the later final reply still passes
            // the check in Reply.
            if (WaitRequestIDList.Contains(reqUID))
                WaitRequestIDList.Remove(reqUID);

            if (!key.ContainsKey("deviceGUID"))
                return false;

            string devUID = key["deviceGUID"].ToString();
            // A reply for another device counts as handled (true), whereas a key without
            // deviceGUID is reported as failure (false).
            if (DeviceUID != devUID)
                return true;

            // Entries without prmAddr are skipped. Entries whose address matches neither group of
            // constants are ignored.
            foreach (var val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();

                    // ブリッジモード変更
                    if (prmAddr.Contains(PRM_ADDR_SPPROCESSOR_SETTING_BRIDGE)
                        || prmAddr.Contains(PRM_ADDR_AMP_SETTING_INPUT_SOURCE_DANTE)
                        || prmAddr.Contains(PRM_ADDR_AMP_SETTING_INPUT_SOURCE_ANALOG))
                    {
                        ChengedPrmValForVisibleObject(prmAddr, val);
                    }
                    // CH名変更
                    else if (prmAddr.Contains(PRM_ADDR_DIGITAL_INPUT_NAME)           // DanteインプットポートCH名
                           || prmAddr.Contains(PRM_ADDR_ANALOG_INPUT_NAME)          // アナログインプットポートCH名
                           || prmAddr.Contains(PRM_ADDR_MATRIX_OUTPUT_NAME)         // マトリックス出力 CH名
                           || prmAddr.Contains(PRM_ADDR_SPPROCESSOR_ROUTER_NAME))   // スピーカプロセッサルータCH名リスト
                    {
                        ChengedPrmValForChannelName(prmAddr, val);
                    }
                }
            }

            return true;
        }

        public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (cmd == "prm_val")
                return NotifySetPrmVal(key, vals);

            return base.Notify(cmd, key, vals);
        }
        /// <summary>
        /// Uses the same device filter and address dispatch as ReplyGetPrmVal but has no wait-list
        /// check, so every prm_val notification for this device is applied.
        /// </summary>
        private bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (!key.ContainsKey("deviceGUID"))
                return false;

            string devUID = key["deviceGUID"].ToString();
            if (DeviceUID != devUID)
                return true;

            foreach (var val in vals)
            {
                if (val.ContainsKey("prmAddr"))
                {
                    string prmAddr = val["prmAddr"].ToString();
                    // ブリッジモード変更/入力切替
                    if (prmAddr.Contains(PRM_ADDR_SPPROCESSOR_SETTING_BRIDGE)
                        || prmAddr.Contains(PRM_ADDR_AMP_SETTING_INPUT_SOURCE_DANTE)
                        || prmAddr.Contains(PRM_ADDR_AMP_SETTING_INPUT_SOURCE_ANALOG))
                    {
                        ChengedPrmValForVisibleObject(prmAddr, val);
                    }
                    // CH名変更
                    else if (prmAddr.Contains(PRM_ADDR_DIGITAL_INPUT_NAME)           // DanteインプットポートCH名
                           || prmAddr.Contains(PRM_ADDR_ANALOG_INPUT_NAME)          // アナログインプットポートCH名
                           || prmAddr.Contains(PRM_ADDR_MATRIX_OUTPUT_NAME)         // マトリックス出力 CH名
                           || prmAddr.Contains(PRM_ADDR_SPPROCESSOR_ROUTER_NAME))   // スピーカプロセッサルータCH名リスト
                    {
                        ChengedPrmValForChannelName(prmAddr, val);
                    }
                }
            }

            return true;
        }
        private bool ChengedPrmValForVisibleObject(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            int num = 0;
            if (!int.TryParse(val["prmValue"].ToString(), out num))
                return false;

            // Only document objects that implement IMonitorParameter and whose MonitorParameters
            // contain the received address are touched.
            foreach (var obj in Document)
            {
                var p = obj as IMonitorParameter;
                if (p != null && p.MonitorParameters.Contains(addr))
                {
                    // A value of 0 shows the object and any other integer hides it; for example,
                    // prmValue "1" hides every object monitoring this address. A missing or
                    // non-integer value returned false above and changed nothing.
                    bool visibleFlg = (num == 0) ? true : false;
                    SetVisibleObject(obj, visibleFlg);
                }
            }

            return true;
        }

        private bool ChengedPrmValForChannelName(string addr, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("prmValue"))
                return false;

            // The value is used as text without parsing, so any string, including an empty one, is
            // applied as the name.
            string name = val["prmValue"].ToString();

            // Every document object is handed to SetPortToolTipName with the address and name, and
            // that method decides which ports change.
            foreach (var obj in Document)
            {
                SetPortToolTipName(obj, addr, name);
            }

            return true;
        }
    }
}
