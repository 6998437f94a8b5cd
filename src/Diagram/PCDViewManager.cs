/*
 * Creates PCD device sheet views for the shared view manager, under the sheet type
 * PCDDrawView.SHEET_NAME.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Northwoods.Go;

namespace Designer.Diagram
{
    class PCDViewManager : DeviceViewManager
    {
        public override string SheetType
        {
            get { return PCDDrawView.SHEET_NAME; }
        }

        #region constructor

        public PCDViewManager(ViewManager viewManager)
            : base(viewManager)
        {
        }

        #endregion
        #region method

        /// <summary>
        /// Returns null unless all four device keys are present; a key that holds null would fail
        /// at ToString. The unique id and model name build the view, which is then initialized with
        /// a fresh sheet GUID and a name made from the unit id and the device label.
        /// </summary>
        protected override DeviceDrawView CreateDeviceDrawView(Dictionary<string, object> key)
        {
            if (key == null)
            {
                return null;
            }

            if (key.ContainsKey("dev_uniq_id") == false ||
                key.ContainsKey("device_model_name") == false ||
                key.ContainsKey("device_unit_id") == false ||
                key.ContainsKey("device_label") == false)
            {
                return null;
            }

            string uniqId = key["dev_uniq_id"].ToString();
            string fileName = key["device_model_name"].ToString();

            DeviceDrawView view = new PCDDrawView(uniqId, fileName, this);

            Dictionary<string, object> keyValuePair = new Dictionary<string, object>();
            keyValuePair.Add("sheet_unique_id", GuidCreator.NewGuid());
            keyValuePair.Add("name", LabelMaker.DeviceSheetLabel(key["device_unit_id"].ToString(), key["device_label"].ToString()));

            view.Initialize(keyValuePair);

            return view;
        }

        #endregion
    }
}
