/*
 * The constructor collects the distinct labels of the given transmitter nodes, then branches on
 * the snake's kind. A transmitter gets a free-text box, those labels as taken names and a default
 * name; a receiver gets the labels as drop-down choices. The channel count is clamped to between 1
 * and the snake's input or output maximum. UpdateCheck runs at start, on each text change and on
 * OK, and OK closes the form only when the check passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Name and channel count of a transmitter (SnakeInput) or receiver (SnakeOutput). A
    /// receiver is named after the transmitter it pairs with, so the transmitters' names are
    /// offered; a transmitter's name must not be one another transmitter already has (the
    /// snakes given are the other ones in the document). OK is refused for an empty or taken
    /// name, with the reason shown in the dialog.
    /// </summary>
    public class SnakeEditDialog : Form
    {
        private readonly Snake m_snake;
        /// <summary>
        /// Stays empty for a receiver, so any non-empty name passes the taken-name check there.
        /// </summary>
        private readonly List<string> m_usedNames = new List<string>();
        private readonly bool m_isInput;

        internal ComboBox comboBox_name;
        internal NumericUpDown numericUpDown_channel;
        internal Label label_message;
        internal Button button_ok;
        private Label label_name;
        private Label label_channel;
        private Button button_cancel;

        /// <summary>チャンネル数</summary>
        public int ChannelCount
        {
            get { return (int)numericUpDown_channel.Value; }
        }

        /// <summary>名前</summary>
        public string SnakeName
        {
            get { return comboBox_name.Text.Trim(); }
        }

        public SnakeEditDialog(Snake snake, List<DiagramSnakeNode> nodes, int channel)
            : this(snake, nodes, channel, null)
        {
        }

        /// <param name="snake">Transmitter/Receiver の設定</param>
        /// <param name="nodes">文書内の他のTransmitter/Receiver</param>
        /// <param name="channel">チャンネル数の初期値</param>
        /// <param name="name">今の名前 (null: 新規)</param>
        public SnakeEditDialog(Snake snake, List<DiagramSnakeNode> nodes, int channel, string name)
        {
            m_snake = snake;
            // A null snake counts as a receiver, with a channel maximum of 1.
            m_isInput = (snake != null) && (snake.Name == Snake.SNAKE_NAME_INPUT);

            InitializeComponent();

            List<string> transmitters = new List<string>();
            if (nodes != null)
            {
                foreach (DiagramSnakeNode node in nodes)
                {
                    if (node == null || node.Snake == null || node.Info == null || node.Snake.Name != Snake.SNAKE_NAME_INPUT)
                    {
                        continue;
                    }
                    // Several nodes can share a label, so each label is listed once.
                    if (!transmitters.Contains(node.Info.Label))
                    {
                        transmitters.Add(node.Info.Label);
                    }
                }
            }

            int max = 1;
            if (snake != null)
            {
                this.Text = snake.DispName;
                max = Math.Max(1, m_isInput ? snake.InputMax : snake.OutputMax);
            }
            numericUpDown_channel.Maximum = max;
            // For example, with max 8, channel 0 gives 1 and channel 12 gives 8. Maximum is set
            // first, so Value is already within range when it is assigned.
            numericUpDown_channel.Value = Math.Min(Math.Max(channel, 1), max);

            if (m_isInput)
            {
                m_usedNames.AddRange(transmitters);
                comboBox_name.DropDownStyle = ComboBoxStyle.Simple;
                // When no name is given, the short display name (or the display name when the
                // short one is empty) plus "(1)" goes to Utility.GetNameNoDup together with the
                // taken names and 2.
                comboBox_name.Text = (name != null) ? name : Utility.GetNameNoDup((!string.IsNullOrEmpty(snake.ShortDispName) ? snake.ShortDispName : snake.DispName) + "(1)", transmitters, 2);
            }
            else
            {
                comboBox_name.Items.AddRange(transmitters.ToArray());
                if (name != null)
                {
                    comboBox_name.Text = name;
                }
                else if (comboBox_name.Items.Count > 0)
                {
                    // A new receiver starts with the first transmitter's label. With no
                    // transmitters, the name stays empty and UpdateCheck reports "Enter a name.".
                    comboBox_name.SelectedIndex = 0;
                }
            }
            // The handler is attached after the initial text is set, so setup raises no checks;
            // the explicit UpdateCheck call below covers the starting state.
            comboBox_name.TextChanged += new EventHandler(comboBox_name_TextChanged);
            UpdateCheck();
        }

        private bool UpdateCheck()
        {
            string reason = null;
            string name = Utility.GetStringStroppedCtrlChar(SnakeName);
            if (name.Length == 0)
            {
                reason = "Enter a name.";
            }
            else if (m_usedNames.Contains(name))
            {
                reason = Properties.Resources.SAME_NAME_USED;
            }
            // The value returned by ShowCheck is what button_ok_Click passes to CloseIfValid.
            return DialogHelper.ShowCheck(reason, this.label_message, this.button_ok);
        }

        private void comboBox_name_TextChanged(object sender, EventArgs e)
        {
            UpdateCheck();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // The check is run again on click, so whether the form closes depends on the name as
            // it is at that moment.
            DialogHelper.CloseIfValid(this, UpdateCheck());
        }

        private void InitializeComponent()
        {
            this.label_name = new System.Windows.Forms.Label();
            this.comboBox_name = new System.Windows.Forms.ComboBox();
            this.label_channel = new System.Windows.Forms.Label();
            this.numericUpDown_channel = new System.Windows.Forms.NumericUpDown();
            this.label_message = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_channel)).BeginInit();
            this.SuspendLayout();
            // 
            // label_name
            // 
            this.label_name.AutoSize = true;
            this.label_name.Location = new System.Drawing.Point(12, 14);
            this.label_name.Name = "label_name";
            this.label_name.Text = "Name";
            // 
            // comboBox_name
            // 
            this.comboBox_name.Location = new System.Drawing.Point(90, 11);
            this.comboBox_name.Name = "comboBox_name";
            this.comboBox_name.Size = new System.Drawing.Size(180, 23);
            this.comboBox_name.TabIndex = 0;
            // 
            // label_channel
            // 
            this.label_channel.AutoSize = true;
            this.label_channel.Location = new System.Drawing.Point(12, 45);
            this.label_channel.Name = "label_channel";
            this.label_channel.Text = "Channels";
            // 
            // numericUpDown_channel
            // 
            this.numericUpDown_channel.Location = new System.Drawing.Point(90, 43);
            this.numericUpDown_channel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_channel.Name = "numericUpDown_channel";
            this.numericUpDown_channel.Size = new System.Drawing.Size(80, 23);
            this.numericUpDown_channel.TabIndex = 1;
            // 
            // label_message
            // 
            this.label_message.ForeColor = System.Drawing.Color.Firebrick;
            this.label_message.Location = new System.Drawing.Point(12, 72);
            this.label_message.Name = "label_message";
            this.label_message.Size = new System.Drawing.Size(258, 30);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(114, 108), new System.Drawing.Point(195, 108), 2, System.Windows.Forms.DialogResult.None);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // SnakeEditDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(282, 143);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.comboBox_name);
            this.Controls.Add(this.label_channel);
            this.Controls.Add(this.numericUpDown_channel);
            this.Controls.Add(this.label_message);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "SnakeEditDialog";
            this.Text = "SnakeEditDialog";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_channel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
