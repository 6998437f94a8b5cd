/*
 * Lets the user pick one component of a room combiner category and assign each partition, and for
 * the auto mixer each microphone, to a room. The constructor fills the component combo and
 * m_components in the same order, then selects the current component. That selection fires the
 * handler that rebuilds one room combo per partition and per mic from the component's numeric
 * details. GetComponent, GetRoomNum, GetRoomInfo and GetMicInfo read those combos back. OK is
 * disabled when there is no category, no component list or no component.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer;
using Designer.Memory;
using Designer.UI;

namespace RoomCombineCtrl
{
    /// <summary>
    /// Placing a room combiner (or room combiner with auto mixer): the component by its number of
    /// rooms, which room each partition starts in (partition k sits at column k % 4, row k / 4 of
    /// the layout; every partition starts in its own room), and for the auto mixer which room
    /// each microphone channel belongs to (room 1 to start with).
    /// </summary>
    public class RoomCombinerForm : Form
    {
        private const int LAYOUT_COLUMNS = 4;

        private readonly Category m_category;
        private readonly List<Component> m_components = new List<Component>();
        private readonly bool m_autoMixer;
        private readonly List<ComboBox> m_partitions = new List<ComboBox>();
        private readonly List<ComboBox> m_mics = new List<ComboBox>();

        private ComboBox comboBox_component;
        private Label label_component;
        private GroupBox groupBox_layout;
        private GroupBox groupBox_mic;
        private FlowLayoutPanel panel_layout;
        private FlowLayoutPanel panel_mic;
        private Button button_ok;
        private Button button_cancel;

        public RoomCombinerForm(Category category)
        {
            m_category = category;
            // A null category is never the auto mixer; the ID text is upper-cased before it is
            // compared with GUID_ROOM_COMBINER_AUTO_MIXER.
            m_autoMixer = (category != null) && (Utility.ToString(category.ID).ToUpper() == Category.GUID_ROOM_COMBINER_AUTO_MIXER);

            InitializeComponent();
            groupBox_mic.Visible = m_autoMixer;

            if (category == null || category.Components == null)
            {
                button_ok.Enabled = false;
                return;
            }
            this.Text = category.DispName;

            int selected = 0;
            foreach (Component c in category.Components)
            {
                m_components.Add(c);
                comboBox_component.Items.Add(Detail(c, Component.KEY_NAME, c.Name));
                // When no component's ID equals Current, the first stays selected; when several
                // do, the last one wins.
                if (c.ID == category.Current)
                {
                    selected = m_components.Count - 1;
                }
            }
            // Subscribed before SelectedIndex is set, so moving the index from -1 to selected
            // builds the partition and mic rows for the first time.
            comboBox_component.SelectedIndexChanged += new EventHandler(comboBox_component_SelectedIndexChanged);
            if (comboBox_component.Items.Count > 0)
            {
                comboBox_component.SelectedIndex = selected;
            }
            else
            {
                button_ok.Enabled = false;
            }
        }

        private static string Detail(Component c, string key, string otherwise)
        {
            // Falls back to otherwise when Ditail is null or lacks the key; e.g. a component
            // without a name detail shows c.Name.
            if (c.Ditail != null && c.Ditail.ContainsKey(key))
            {
                return c.Ditail[key];
            }
            return otherwise;
        }

        private static int DetailNumber(Component c, string key)
        {
            int n;
            // Missing or non-numeric text gives 0; e.g. "4" gives 4 but "four" gives 0, which
            // leaves no partition rows.
            return int.TryParse(Detail(c, key, ""), out n) ? n : 0;
        }

        private void comboBox_component_SelectedIndexChanged(object sender, EventArgs e)
        {
            int rooms = GetRoomNum();

            // Old rows are discarded first, so switching to a component with fewer rooms leaves no
            // extra combos behind.
            panel_layout.Controls.Clear();
            m_partitions.Clear();
            for (int k = 0; k < rooms; k++)
            {
                // Partition k starts in Room k+1, so with 3 rooms the defaults are Room 1, Room 2
                // and Room 3.
                m_partitions.Add(AddRoomChoice(panel_layout, "Partition " + (k + 1), rooms, k));
            }

            panel_mic.Controls.Clear();
            m_mics.Clear();
            if (m_autoMixer)
            {
                Component c = GetComponent();
                // The mic count comes from the component's channel detail, and every mic starts in
                // Room 1.
                int mics = (c != null) ? DetailNumber(c, Component.KEY_CHANNEL) : 0;
                for (int i = 0; i < mics; i++)
                {
                    m_mics.Add(AddRoomChoice(panel_mic, "Mic " + (i + 1), rooms, 0));
                }
            }
        }

        private static ComboBox AddRoomChoice(FlowLayoutPanel panel, string text, int rooms, int selected)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = false;
            label.Size = new Size(80, 23);
            label.TextAlign = ContentAlignment.MiddleLeft;
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Size = new Size(90, 23);
            for (int r = 0; r < rooms; r++)
            {
                combo.Items.Add("Room " + (r + 1));
            }
            if (rooms > 0)
            {
                // Math.Min keeps the default in range; with 0 rooms nothing is selected and
                // SelectedIndex stays -1.
                combo.SelectedIndex = Math.Min(selected, rooms - 1);
            }
            panel.Controls.Add(label);
            panel.Controls.Add(combo);
            // The flow break after each combo puts every label and combo pair on its own line.
            panel.SetFlowBreak(combo, true);
            return combo;
        }

        /// <summary>
        /// 選択したコンポーネント
        /// </summary>
        public Component GetComponent()
        {
            int i = comboBox_component.SelectedIndex;
            return (i >= 0 && i < m_components.Count) ? m_components[i] : null;
        }

        /// <summary>
        /// 部屋数 (コンポーネントの "room")
        /// </summary>
        public int GetRoomNum()
        {
            Component c = GetComponent();
            return (c != null) ? DetailNumber(c, Component.KEY_ROOM) : 0;
        }

        /// <summary>
        /// 部屋(0始まり)ごとの区画の位置 (列, 行)
        /// </summary>
        public Dictionary<int, List<Point>> GetRoomInfo()
        {
            // Groups partition positions by chosen 0-based room, and a room with no partition gets
            // no key. E.g. partitions 0 and 5 both in room 0 give info[0] = (0,0), (1,1), since 5
            // % 4 = 1 and 5 / 4 = 1.
            Dictionary<int, List<Point>> info = new Dictionary<int, List<Point>>();
            for (int k = 0; k < m_partitions.Count; k++)
            {
                int room = m_partitions[k].SelectedIndex;
                // An unselected combo is skipped rather than placed in any room.
                if (room < 0)
                {
                    continue;
                }
                if (!info.ContainsKey(room))
                {
                    info.Add(room, new List<Point>());
                }
                info[room].Add(new Point(k % LAYOUT_COLUMNS, k / LAYOUT_COLUMNS));
            }
            return info;
        }

        /// <summary>
        /// マイクごとの部屋番号 (1始まり)
        /// </summary>
        public int[] GetMicInfo()
        {
            int[] mics = new int[m_mics.Count];
            for (int i = 0; i < m_mics.Count; i++)
            {
                // SelectedIndex is 0-based, so Room 2 gives 2; an unselected combo would give 0.
                mics[i] = m_mics[i].SelectedIndex + 1;
            }
            return mics;
        }

        private void InitializeComponent()
        {
            this.label_component = new System.Windows.Forms.Label();
            this.comboBox_component = new System.Windows.Forms.ComboBox();
            this.groupBox_layout = new System.Windows.Forms.GroupBox();
            this.panel_layout = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox_mic = new System.Windows.Forms.GroupBox();
            this.panel_mic = new System.Windows.Forms.FlowLayoutPanel();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.groupBox_layout.SuspendLayout();
            this.groupBox_mic.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_component
            // 
            this.label_component.AutoSize = true;
            this.label_component.Location = new System.Drawing.Point(10, 12);
            this.label_component.Name = "label_component";
            this.label_component.Text = "Type";
            // 
            // comboBox_component
            // 
            this.comboBox_component.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_component.Location = new System.Drawing.Point(90, 9);
            this.comboBox_component.Name = "comboBox_component";
            this.comboBox_component.Size = new System.Drawing.Size(190, 23);
            this.comboBox_component.TabIndex = 0;
            // 
            // groupBox_layout
            // 
            this.groupBox_layout.Controls.Add(this.panel_layout);
            this.groupBox_layout.Location = new System.Drawing.Point(10, 42);
            this.groupBox_layout.Name = "groupBox_layout";
            this.groupBox_layout.Size = new System.Drawing.Size(270, 200);
            this.groupBox_layout.TabIndex = 1;
            this.groupBox_layout.TabStop = false;
            this.groupBox_layout.Text = "Layout";
            // 
            // panel_layout
            // 
            this.panel_layout.AutoScroll = true;
            this.panel_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_layout.Name = "panel_layout";
            // 
            // groupBox_mic
            // 
            this.groupBox_mic.Controls.Add(this.panel_mic);
            this.groupBox_mic.Location = new System.Drawing.Point(290, 42);
            this.groupBox_mic.Name = "groupBox_mic";
            this.groupBox_mic.Size = new System.Drawing.Size(270, 200);
            this.groupBox_mic.TabIndex = 2;
            this.groupBox_mic.TabStop = false;
            this.groupBox_mic.Text = "Microphones";
            // 
            // panel_mic
            // 
            this.panel_mic.AutoScroll = true;
            this.panel_mic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_mic.Name = "panel_mic";
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(404, 252), new System.Drawing.Point(485, 252), 3, System.Windows.Forms.DialogResult.OK);
            // 
            // RoomCombinerForm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(572, 286);
            this.Controls.Add(this.label_component);
            this.Controls.Add(this.comboBox_component);
            this.Controls.Add(this.groupBox_layout);
            this.Controls.Add(this.groupBox_mic);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "RoomCombinerForm";
            this.Text = "Room Combiner";
            this.groupBox_layout.ResumeLayout(false);
            this.groupBox_mic.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
