/*
 * Supplies the device view manager for XMVDrawView sheets, turning a device key dictionary into an
 * initialized drawing view.
 */
using System.Collections.Generic;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    class XMVViewManager : DeviceViewManager
    {
        //---------------------------------------------------------------------
        public XMVViewManager(ViewManager viewManager)
            : base(viewManager)
        {
        }

        //---------------------------------------------------------------------
        public override string SheetType
        {
            get { return XMVDrawView.SHEET_NAME; }
        }

        //---------------------------------------------------------------------
        protected override DeviceDrawView CreateDeviceDrawView(Dictionary<string, object> key)
        {
            if (key == null)
                return null;

            // All four fields must be present, even though the unit id and label only feed the
            // sheet name; a missing one yields null instead of a view.
            if (!key.ContainsKey("dev_uniq_id")
            || !key.ContainsKey("device_model_name")
            || !key.ContainsKey("device_unit_id")
            || !key.ContainsKey("device_label")
            )
                return null;

            var devUniqId = key["dev_uniq_id"].ToString();
            var deviceModelName = key["device_model_name"].ToString();

            // ビューを生成します。
            var drawView = new XMVDrawView(devUniqId, deviceModelName, this);

            // 初期化情報
            var initInfo = new Dictionary<string, object>();
            // Each created view gets a fresh GUID as its sheet id, so the same device key produces
            // a distinct sheet on every call; the name comes from LabelMaker combining unit id and
            // label.
            initInfo.Add("sheet_unique_id", GuidCreator.NewGuid());
            initInfo.Add("name", LabelMaker.DeviceSheetLabel(key["device_unit_id"].ToString(), key["device_label"].ToString()));
            drawView.Initialize(initInfo);

            return drawView;
        }
    }
}
