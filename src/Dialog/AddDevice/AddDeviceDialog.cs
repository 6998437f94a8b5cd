/*
 * Dialog that asks for the number, starting unit ID and name of devices of one model, with the
 * controls provided by AddDeviceBasic. Initialize fills those controls and reports whether the
 * search for free unit IDs succeeded. okButtonClick resolves the chosen IDs and closes with OK
 * only on success, after which UnitIDs and DeviceLabel hold the choice.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Common;
using System.Drawing;
using Designer.Connector;

namespace Designer.Dialog.AddDevice
{
    public partial class AddDeviceDialog : Form, IAddDeviceDialog
    {
        string m_modelName = string.Empty;
        /// <summary>
        /// Filled by okButtonClick; the out argument replaces it on every click, whatever the
        /// result.
        /// </summary>
        List<int> m_unitIDs = new List<int>();
        /// <summary>
        /// Name of the userdefined device
        /// </summary>
        public string DeviceLabel
        {
            get { return this.addDeviceBasic1.UserDefinedName; }
        }

        /// <summary>
        /// unit IDs
        /// </summary>
        public List<int> UnitIDs
        {
            get { return m_unitIDs; }
        }

        public AddDeviceDialog(string model, Point cursorPoint)
        {
            InitializeComponent();
            this.Font = DesignerDefine.DIALOG_DEFAULT_FONT;

            this.m_modelName = model;
            this.okCancel1.SetParentDialog(this);     // Set parent dialog. 

            // Places the dialog relative to the given cursor point.
            FormLocationAdjuster.CenterOfCursor(this, cursorPoint);
        }

        /// <summary>
        /// Fills the controls with the free unit IDs of the model.
        /// </summary>
        public bool Initialize()
        {
            return this.addDeviceBasic1.Initialize(m_modelName) == UnitIDSearcher.SearchResult.SUCCESS;
        }

        public virtual void okButtonClick()
        {
            var result = this.addDeviceBasic1.GetAvailableUnitIDs(out this.m_unitIDs);
            switch (result)
            {
                case UnitIDSearcher.SearchResult.SUCCESS:
                    // close dialog
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                    break;
                // No free unique ID: shows an error and keeps the dialog open for another choice.
                case UnitIDSearcher.SearchResult.CAN_NOT_USE_UNIQUE_ID_IN_MODEL:
                    MessageBoxController.ShowError(localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID));
                    break;
                // Any other result leaves the dialog open without a message.
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the unit ID assign mode.
        /// </summary>
        /// <param name="mode">mode</param>
        bool SetUnitIDAssignMode(int mode)
        {
            // setting
            var filter = new Dictionary<string, object>();
            var target = new Dictionary<string, object>();
            target.Add("system_unitid_assign_mode", mode);

            // Sends the mode under system_unitid_assign_mode with an empty filter and returns the
            // connector's success flag.
            return ConnectorInterface.set("main_application_set_system", filter, new List<Dictionary<string, object>>() { target });
        }
    }
}
