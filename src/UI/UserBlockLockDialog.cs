/*
 * Lists the devices in SupportedDevices order and keeps m_devices parallel to the list items, so
 * index i in both is the same device. Every edit (either PIN box or a check toggle) reruns
 * UpdateCheck, and OK runs it once more before closing. A PIN is demanded only while at least one
 * device is checked. With none checked, any PIN text passes, even an empty or mismatched one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Lock / unlock the user defined blocks of each device. Every device of the system is listed,
    /// checked when its diagram's blocks are locked now. While any device is checked a PIN code
    /// must be typed twice, the same both times; OK is refused otherwise, with the reason shown
    /// in the dialog. Lock gives the chosen state per device, PINCode the code typed.
    /// </summary>
    public class UserBlockLockDialog : Form
    {
        /// <summary>
        /// This list is parallel to checkedListBox_device.Items, and Lock pairs the two by index,
        /// so an item must never be added to one without the other.
        /// </summary>
        private readonly List<Device> m_devices = new List<Device>();
        /// <summary>
        /// This field is non-null only while the ItemCheck handler runs, so that AnyLocked can see
        /// the state the item is about to take.
        /// </summary>
        private ItemCheckEventArgs m_changing = null;

        internal CheckedListBox checkedListBox_device;
        internal TextBox textBox_pin;
        internal TextBox textBox_confirm;
        internal Label label_message;
        internal Button button_ok;
        private Label label_device;
        private Label label_pin;
        private Label label_confirm;
        private Button button_cancel;

        /// <summary>機器ごとのロック状態</summary>
        public Dictionary<Device, bool> Lock
        {
            get
            {
                // Dictionary.Add throws on a duplicate key, so this getter relies on each device
                // being added to m_devices once.
                Dictionary<Device, bool> locks = new Dictionary<Device, bool>();
                for (int i = 0; i < m_devices.Count; i++)
                {
                    locks.Add(m_devices[i], checkedListBox_device.GetItemChecked(i));
                }
                return locks;
            }
        }

        /// <summary>入力されたPINコード</summary>
        public string PINCode
        {
            get { return textBox_pin.Text; }
        }

        public UserBlockLockDialog(LocalDatabase localDB)
        {
            InitializeComponent();

            if (localDB != null)
            {
                foreach (Device device in localDB.SupportedDevices)
                {
                    // A device with no diagram view starts unchecked.
                    DiagramView view = localDB.GetControllerDiagramView(device.ID);
                    m_devices.Add(device);
                    string text = !string.IsNullOrEmpty(device.Label) ? device.Label : device.Name;
                    checkedListBox_device.Items.Add(text, (view != null) && view.UserBlockLock);
                }
            }
            // The handler is attached only after the items are filled. UpdateCheck then runs once
            // to show the starting state.
            checkedListBox_device.ItemCheck += new ItemCheckEventHandler(checkedListBox_device_ItemCheck);
            UpdateCheck();
        }

        private bool AnyLocked()
        {
            for (int i = 0; i < checkedListBox_device.Items.Count; i++)
            {
                // During ItemCheck the item still has its old state; the new one is in m_changing.
                bool isChecked = (m_changing != null && m_changing.Index == i) ? (m_changing.NewValue == CheckState.Checked) : checkedListBox_device.GetItemChecked(i);
                if (isChecked)
                {
                    return true;
                }
            }
            return false;
        }

        private bool UpdateCheck()
        {
            string reason = null;
            if (AnyLocked())
            {
                // An empty PIN is reported before any mismatch with the confirmation box.
                if (textBox_pin.Text.Length == 0)
                {
                    reason = "Enter a PIN code.";
                }
                else if (textBox_pin.Text != textBox_confirm.Text)
                {
                    reason = Properties.Resources.PINCODE_INPUT_ERROR_DIFF;
                }
            }
            return DialogHelper.ShowCheck(reason, this.label_message, this.button_ok);
        }

        private void Input_Changed(object sender, EventArgs e)
        {
            UpdateCheck();
        }

        private void checkedListBox_device_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the item's state changes, so the event is stashed for
            // AnyLocked and then cleared. For example, unchecking the only checked device with an
            // empty PIN: GetItemChecked still returns true, but NewValue is Unchecked, so no
            // reason is given.
            m_changing = e;
            UpdateCheck();
            m_changing = null;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Validation is rerun on click rather than relying on the last shown state. OK was set
            // up with DialogResult.None, so closing is left to CloseIfValid.
            DialogHelper.CloseIfValid(this, UpdateCheck());
        }

        private void InitializeComponent()
        {
            this.label_device = new System.Windows.Forms.Label();
            this.checkedListBox_device = new System.Windows.Forms.CheckedListBox();
            this.label_pin = new System.Windows.Forms.Label();
            this.textBox_pin = new System.Windows.Forms.TextBox();
            this.label_confirm = new System.Windows.Forms.Label();
            this.textBox_confirm = new System.Windows.Forms.TextBox();
            this.label_message = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_device
            // 
            this.label_device.AutoSize = true;
            this.label_device.Location = new System.Drawing.Point(12, 9);
            this.label_device.Name = "label_device";
            this.label_device.Text = "Lock the user defined blocks of:";
            // 
            // checkedListBox_device
            // 
            this.checkedListBox_device.CheckOnClick = true;
            this.checkedListBox_device.IntegralHeight = false;
            this.checkedListBox_device.Location = new System.Drawing.Point(12, 28);
            this.checkedListBox_device.Name = "checkedListBox_device";
            this.checkedListBox_device.Size = new System.Drawing.Size(260, 100);
            this.checkedListBox_device.TabIndex = 0;
            // 
            // label_pin
            // 
            this.label_pin.AutoSize = true;
            this.label_pin.Location = new System.Drawing.Point(12, 141);
            this.label_pin.Name = "label_pin";
            this.label_pin.Text = "PIN Code";
            // 
            // textBox_pin
            // 
            this.textBox_pin.Location = new System.Drawing.Point(112, 138);
            this.textBox_pin.Name = "textBox_pin";
            this.textBox_pin.Size = new System.Drawing.Size(160, 23);
            this.textBox_pin.TabIndex = 1;
            this.textBox_pin.UseSystemPasswordChar = true;
            this.textBox_pin.TextChanged += new System.EventHandler(this.Input_Changed);
            // 
            // label_confirm
            // 
            this.label_confirm.AutoSize = true;
            this.label_confirm.Location = new System.Drawing.Point(12, 172);
            this.label_confirm.Name = "label_confirm";
            this.label_confirm.Text = "Confirm";
            // 
            // textBox_confirm
            // 
            this.textBox_confirm.Location = new System.Drawing.Point(112, 169);
            this.textBox_confirm.Name = "textBox_confirm";
            this.textBox_confirm.Size = new System.Drawing.Size(160, 23);
            this.textBox_confirm.TabIndex = 2;
            this.textBox_confirm.UseSystemPasswordChar = true;
            this.textBox_confirm.TextChanged += new System.EventHandler(this.Input_Changed);
            // 
            // label_message
            // 
            this.label_message.ForeColor = System.Drawing.Color.Firebrick;
            this.label_message.Location = new System.Drawing.Point(12, 198);
            this.label_message.Name = "label_message";
            this.label_message.Size = new System.Drawing.Size(260, 32);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(116, 236), new System.Drawing.Point(197, 236), 3, System.Windows.Forms.DialogResult.None);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // UserBlockLockDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(284, 271);
            this.Controls.Add(this.label_device);
            this.Controls.Add(this.checkedListBox_device);
            this.Controls.Add(this.label_pin);
            this.Controls.Add(this.textBox_pin);
            this.Controls.Add(this.label_confirm);
            this.Controls.Add(this.textBox_confirm);
            this.Controls.Add(this.label_message);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "UserBlockLockDialog";
            this.Text = "Lock User Defined Block";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
