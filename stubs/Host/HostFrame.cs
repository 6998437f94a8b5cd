// Stand-in of the native host program (not the product's host): its frame window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer;

namespace Host
{
    /// <summary>
    /// The host's frame: one tab per sheet the designer hands over (designer_notify_add_sheet,
    /// the sheet's own control found by its window handle), the current sheet's bird's-eye view,
    /// a palette of what can be dragged onto the current sheet (pressing an item starts the drag
    /// of its drag text), and the list of designer_* commands the host's menus send to the
    /// current sheet, with a values box (key=value lines, key=[a, b] a list, a blank line
    /// between rows) sent as the command's values. Its moves and resizes are told to the
    /// designer's main window. Closing it ends the application.
    /// </summary>
    public class HostFrame : Form
    {
        private readonly DesignerHost m_host;
        private readonly TabControl m_sheets = new TabControl();
        private readonly Panel m_birdsEye = new Panel();
        private readonly ListBox m_commands = new ListBox();
        private readonly TextBox m_answer = new TextBox();
        private readonly TextBox m_values = new TextBox();
        private readonly ListBox m_palette = new ListBox();
        private List<KeyValuePair<string, string>> m_paletteItems = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, Control> m_overviews = new Dictionary<string, Control>();

        public HostFrame(DesignerHost host)
        {
            m_host = host;
            Text = "Designer Host (stand-in)";
            Size = new Size(1200, 800);

            m_sheets.Dock = DockStyle.Fill;
            m_sheets.SelectedIndexChanged += (s, e) => { ShowBirdsEye(); ShowPalette(); };

            m_birdsEye.Dock = DockStyle.Top;
            m_birdsEye.Height = 180;
            m_commands.Dock = DockStyle.Fill;
            m_commands.Items.AddRange(Commands().ToArray());
            m_commands.DoubleClick += (s, e) => Send();
            Button send = new Button { Text = "Send to current sheet", Dock = DockStyle.Bottom };
            send.Click += (s, e) => Send();
            // Devices are not rebuilt: their status and alert count are what the values box sets (dev_uniq_id or dev_label, dev_status, dev_alerted).
            Button device = new Button { Text = "Set device status / alerts", Dock = DockStyle.Bottom };
            device.Click += (s, e) => m_host.SetDevices(Values(m_values.Text));
            m_answer.Dock = DockStyle.Bottom;
            m_answer.Multiline = true;
            m_answer.ReadOnly = true;
            m_answer.Height = 120;
            m_answer.ScrollBars = ScrollBars.Vertical;
            m_values.Dock = DockStyle.Bottom;
            m_values.Multiline = true;
            m_values.AcceptsReturn = true;
            m_values.Height = 100;
            m_values.ScrollBars = ScrollBars.Vertical;
            Label valuesLabel = new Label { Text = "Values (key=value lines, key=[a, b] a list):", Dock = DockStyle.Bottom, Height = 18 };
            Panel side = new Panel { Dock = DockStyle.Right, Width = 320 };
            side.Controls.Add(m_commands);
            side.Controls.Add(valuesLabel);
            side.Controls.Add(m_values);
            side.Controls.Add(send);
            side.Controls.Add(device);
            side.Controls.Add(m_answer);
            side.Controls.Add(m_birdsEye);

            m_palette.Dock = DockStyle.Fill;
            m_palette.MouseDown += (s, e) => DragPaletteItem(e);
            m_palette.MouseEnter += (s, e) => ShowPalette();
            Panel palette = new Panel { Dock = DockStyle.Left, Width = 220 };
            palette.Controls.Add(m_palette);
            palette.Controls.Add(new Label { Text = "Palette (drag onto the sheet)", Dock = DockStyle.Top, Height = 18 });

            Controls.Add(m_sheets);
            Controls.Add(palette);
            Controls.Add(side);
            // The program ends with the frame: the message loop stops without asking the other
            // windows, since the designer's main window only hides when asked to close.
            FormClosed += (s, e) => System.Windows.Forms.Application.ExitThread();
            // The designer's main window follows the frame: its side pop-ups close when it moves.
            // (Activation is not passed on: the main window is a window of its own here, and
            // would take the focus from the frame.)
            Move += (s, e) => m_host.TellMainWindow("cmd_designerWindowMove");
            Resize += (s, e) => m_host.TellMainWindow("cmd_designerWindowResize");
        }

        /// <summary>The sheets shown, by sheet_uniq_id.</summary>
        public IEnumerable<Control> Sheets
        {
            get { return m_sheets.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.Cast<Control>()); }
        }

        /// <summary>The sheet_uniq_id of the sheet in front.</summary>
        public string CurrentSheet
        {
            get { return m_sheets.SelectedTab != null ? m_sheets.SelectedTab.Name : null; }
        }

        /// <summary>The values box's key=value lines (a dialog's answer takes its first row's fields too).</summary>
        public string ValuesText
        {
            get { return m_values.Text; }
            set { m_values.Text = value; }
        }

        /// <summary>The designer_* commands the designer takes (MACMD), without its own notifies.</summary>
        private static IEnumerable<string> Commands()
        {
            return typeof(MACMD).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetValue(null) as string)
                .Where(v => v != null && v.StartsWith("designer_") && !v.StartsWith("designer_notify_"))
                .Distinct();
        }

        private void Send()
        {
            string command = m_commands.SelectedItem as string;
            if (command == null)
            {
                return;
            }
            string answer;
            bool ok = m_host.SendCommand(command, CurrentSheet, out answer, Values(m_values.Text));
            m_answer.Text = command + ": " + (ok ? "done" : "refused") + Environment.NewLine
                + string.Join(Environment.NewLine + Environment.NewLine, DesignerHost.DecodeVals(answer).Select(
                    row => string.Join(Environment.NewLine, row.Select(f => f.Key + "=" + f.Value))));
        }

        /// <summary>The rows of a values box: key=value lines (key=[a, b] a list), a blank line between rows.</summary>
        public static List<Dictionary<string, object>> Values(string text)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (string block in text.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (string line in block.Split('\n').Where(l => l.Contains("=")))
                {
                    string value = line.Substring(line.IndexOf('=') + 1).Trim();
                    // A value in brackets is a list of texts: list=[a, b].
                    row[line.Substring(0, line.IndexOf('=')).Trim()] = value.StartsWith("[") && value.EndsWith("]")
                        ? (object)value.Trim('[', ']').Split(',').Select(i => i.Trim()).Where(i => i != string.Empty).ToList() : value;
                }
                if (row.Count > 0)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>The palette of the sheet in front, as the host works it out from its store and the sheet's data.</summary>
        private void ShowPalette()
        {
            TabPage page = m_sheets.SelectedTab;
            m_paletteItems = m_host.Palette(page != null && page.Controls.Count > 0 ? page.Controls[0] : null);
            m_palette.BeginUpdate();
            m_palette.Items.Clear();
            m_palette.Items.AddRange(m_paletteItems.Select(i => (object)i.Key).ToArray());
            m_palette.EndUpdate();
        }

        private void DragPaletteItem(MouseEventArgs e)
        {
            int index = m_palette.IndexFromPoint(e.Location);
            if (e.Button == MouseButtons.Left && index >= 0 && index < m_paletteItems.Count)
            {
                m_palette.DoDragDrop(m_paletteItems[index].Value, DragDropEffects.Copy);
            }
        }

        public void AddSheet(Dictionary<string, object> info)
        {
            string uid = info["sheet_uniq_id"].ToString();
            Control sheet = Control.FromHandle(WindowOf(info, "sheet_window_handle"));
            if (sheet == null || m_sheets.TabPages.ContainsKey(uid))
            {
                return;
            }
            TabPage page = new TabPage(Label(info)) { Name = uid };
            sheet.Dock = DockStyle.Fill;
            page.Controls.Add(sheet);
            m_sheets.TabPages.Add(page);
            ShowPalette();
            Control overview = Control.FromHandle(WindowOf(info, "sheet_birds_eye_window_handle"));
            if (overview != null)
            {
                m_overviews[uid] = overview;
            }
            ShowBirdsEye();
        }

        public void RemoveSheet(Dictionary<string, object> info)
        {
            string uid = info["sheet_uniq_id"].ToString();
            if (m_sheets.TabPages.ContainsKey(uid))
            {
                TabPage page = m_sheets.TabPages[uid];
                page.Controls.Clear();
                m_sheets.TabPages.Remove(page);
                // Under Mono the page that takes the removed front page's place stays hidden until
                // chosen; a project load removes the sheets before its own come, so it is shown.
                if (m_sheets.SelectedTab != null)
                {
                    m_sheets.SelectedTab.Show();
                }
            }
            if (m_overviews.ContainsKey(uid))
            {
                m_birdsEye.Controls.Remove(m_overviews[uid]);
                m_overviews.Remove(uid);
            }
        }

        public void UpdateSheet(Dictionary<string, object> info)
        {
            string uid = info["sheet_uniq_id"].ToString();
            if (m_sheets.TabPages.ContainsKey(uid))
            {
                m_sheets.TabPages[uid].Text = Label(info);
            }
        }

        public void SelectSheet(Dictionary<string, object> info)
        {
            if (info.ContainsKey("sheet_uniq_id") && m_sheets.TabPages.ContainsKey(info["sheet_uniq_id"].ToString()))
            {
                m_sheets.SelectedTab = m_sheets.TabPages[info["sheet_uniq_id"].ToString()];
            }
        }

        private void ShowBirdsEye()
        {
            m_birdsEye.Controls.Clear();
            Control overview;
            if (CurrentSheet != null && m_overviews.TryGetValue(CurrentSheet, out overview))
            {
                overview.Dock = DockStyle.Fill;
                m_birdsEye.Controls.Add(overview);
            }
        }

        private static IntPtr WindowOf(Dictionary<string, object> info, string name)
        {
            long value;
            return info.ContainsKey(name) && long.TryParse(info[name].ToString(), out value) ? new IntPtr(value) : IntPtr.Zero;
        }

        private static string Label(Dictionary<string, object> info)
        {
            return info.ContainsKey("label") ? info["label"].ToString()
                 : info.ContainsKey("sheet_name") ? info["sheet_name"].ToString() : info["sheet_uniq_id"].ToString();
        }
    }
}
