/*
 * Builds drawing views for fixed-configuration devices and passes component-editor copy and paste
 * requests to the sequencer. CreateDeviceDrawView turns a key dictionary into a view chosen by
 * series, with a newly named sheet. AppendDevice lets the base class add the device, then opens
 * the component editor when a non-empty "list" is supplied. The copy and paste requests find the
 * view by key and attach it to the key before sending.
 */
using System;
using System.Collections.Generic;

using Designer.Common;

namespace Designer.Diagram {

    internal class DeviceFixedConfigViewManager :
        DeviceViewManager {

        public DeviceFixedConfigViewManager(ViewManager viewManager) :
            base(viewManager) {
        }

        protected override DeviceDrawView CreateDeviceDrawView(Dictionary<string, object> key) {
            if (key == null) { return null; }
            // Returns null if any of the five entries is missing.
            if (!key.ContainsKey("dev_uniq_id") || !key.ContainsKey("dev_model") ||
                !key.ContainsKey("dev_series") || !key.ContainsKey("dev_unit_id") ||
                !key.ContainsKey("dev_label")) {
                return null;
            }
            string uniq = key["dev_uniq_id"].ToString();
            string ser = key["dev_series"].ToString();
            string model = key["dev_model"].ToString();
            string unit = key["dev_unit_id"].ToString();
            string label = key["dev_label"].ToString();
            // dev_label is not checked, so an empty label is accepted.
            if (uniq == string.Empty || ser == string.Empty ||
                model == string.Empty || unit == string.Empty) {
                return null;
            }
            DeviceFixedConfigDrawView ret = null;
            // Any unlisted series, e.g. "ABC", falls back to the generic view, which is given the
            // series string.
            if (ser == "PC-D") {
                ret = new PCDDrawView(uniq, model, this);
            } else if (ser == "XMV") {
                ret = new XMVDrawView(uniq, model, this);
            } else if (ser == "MTX") {
                ret = new MTXDrawView(uniq, model, this);
            } else if (ser == "RM") {
                ret = new RMDrawView(uniq, model, this);
            } else {
                ret = new DeviceFixedConfigDrawView(uniq, model, ser, this);
            }
            // Each view gets a sheet with a new unique id and a name built from the unit id and
            // label.
            var sheet = new Dictionary<string, object>();
            sheet.Add("sheet_uniq_id", GuidCreator.NewGuid());
            sheet.Add("name", LabelMaker.DeviceSheetLabel(key["dev_unit_id"].ToString(), key["dev_label"].ToString()));
            ret.Initialize(sheet);
            return ret;
        }

        public override bool AppendDevice(Dictionary<string, object> key) {
            if (!base.AppendDevice(key)) { return false; }
            var list = new List<Dictionary<string, object>>();
            if (key.ContainsKey("list")) {
                list = key["list"] as List<Dictionary<string, object>>;
            }
            // Without a "list" entry the empty list stays, so no editor opens and the call returns
            // true.
            if (0 < list.Count) {
                var view = FindView(key) as DeviceFixedConfigDrawView;
                // Returns false here even though the base append already succeeded.
                if (view == null) { return false; }
                view.OpenComponentEditor(list);
            }
            return true;
        }

        // コンポーネントエディターのコピーリクエスト
        public bool RequestComponentCopy(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            var view = FindView(key) as DeviceFixedConfigDrawView;
            if (view == null) { return false; }
            // This modifies the caller's dictionary, and Add throws if "view" is already present,
            // so a key must not be reused across requests.
            key.Add("view", view);
            return Sequence.SequencerInstance.instance().Request(reqUID, "seqcmd_component_editor_copy_fixed", key, vals, this);
        }

        // コンポーネントエディターのペーストリクエスト
        public bool RequestComponentPasteParameters(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals) {
            var view = FindView(key) as DeviceFixedConfigDrawView;
            if (view == null) { return false; }
            // Same rule as for copy: the key must not already hold "view".
            key.Add("view", view);
            return Sequence.SequencerInstance.instance().Request(reqUID, "seqcmd_component_editor_paste_prms_fixed", key, vals, this);
        }
    }

}
