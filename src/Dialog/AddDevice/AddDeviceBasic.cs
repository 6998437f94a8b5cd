/*
 * Lets the user choose how many devices of one model to add, the first unit ID and a device name.
 * Initialize fills the unit ID list with the IDs that UnitIDSearcher reports free and caps the
 * device count by them; GetAvailableUnitIDs later passes the chosen start and count back to
 * UnitIDSearcher.
 */
using Designer.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Dialog.AddDevice
{
    public partial class AddDeviceBasic : UserControl
    {
        /// <summary>
        /// Number of devices to add.
        /// </summary>
        public int NumberOfDevices
        {
            get { return Decimal.ToInt32(this.numericUpDown_NumberOfDevices.Value); }
        }

        public int UnitIDStartingFrom
        {
            // Items are hex text, so "0A" gives 10; an item has to be selected, because
            // SelectedItem is null when the list is empty.
            get { return Convert.ToInt32(this.startingUnitIdBox.SelectedItem.ToString(), 16); }
        }

        /// <summary>
        /// Name of the userdefined device
        /// </summary>
        public string UserDefinedName
        {
            get { return this.textBox_DeviceName.Text; }
        }

        public AddDeviceBasic()
        {
            InitializeComponent();
        }

        public UnitIDSearcher.SearchResult Initialize(string modelName)
        {
            var unitIDs = new List<int>();
            var result = UnitIDSearcher.GetAvailableUnitIDs(modelName, out unitIDs);

            if (0 < unitIDs.Count())
            {
                // The count is capped by both the free IDs and 128: 5 free IDs allow 1 to 5, while
                // 200 allow 1 to 128.
                this.numericUpDown_NumberOfDevices.Maximum = Math.Min(unitIDs.Count, 128);
                this.numericUpDown_NumberOfDevices.Minimum = 1;
                this.numericUpDown_NumberOfDevices.Value = 1;

                for (var i = 0; i < unitIDs.Count(); i++) // add UnitIDSource
                {
                    // Each ID is shown as at least two uppercase hex digits: 10 becomes "0A" and
                    // 255 becomes "FF".
                    this.startingUnitIdBox.Items.Add(Convert.ToString(unitIDs[i], 16).PadLeft(2, '0').ToUpper());
                }
                this.startingUnitIdBox.SelectedIndex = 0;
            }

            this.label_ModelName.Text = modelName;
            this.textBox_DeviceName.Text = modelName;

            return result;
        }

        public UnitIDSearcher.SearchResult GetAvailableUnitIDs(out List<int> unitIDs)
        {
            // The model name is read back from the label that Initialize set.
            return UnitIDSearcher.GetAvailableUnitIDs(this.label_ModelName.Text, this.UnitIDStartingFrom, this.NumberOfDevices, out unitIDs, new List<int>());
        }
    }
}
