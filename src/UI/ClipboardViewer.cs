using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Designer.Common;

namespace Designer.UI
{
    /// <summary>
    /// Watches the clipboard for the main window and raises ClipboardChanged when what it holds
    /// changes (the window then updates its paste buttons). The clipboard is looked at once a
    /// second while the main window is the active window; the formats it offers are compared
    /// with the last look.
    /// </summary>
    public class ClipboardViewer : IDisposable
    {
        private const int INTERVAL_MS = 1000;

        private readonly MainWindow m_owner;
        private Timer m_timer;
        private string m_lastFormats = null;

        /// <summary>
        /// クリップボードの内容が変わった
        /// </summary>
        public event ClipboardChanged ClipboardChanged;

        public ClipboardViewer(MainWindow owner)
        {
            m_owner = owner;
            m_timer = new Timer();
            m_timer.Interval = INTERVAL_MS;
            m_timer.Tick += new EventHandler(Timer_Tick);
            m_timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (m_owner == null || m_owner.IsDisposed || Form.ActiveForm != m_owner)
            {
                return;
            }

            string formats = ReadFormats();
            if (formats == null)
            {
                return;
            }
            // The first look only records what is there.
            if (m_lastFormats != null && formats != m_lastFormats)
            {
                ClipboardChanged handler = ClipboardChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            m_lastFormats = formats;
        }

        /// <summary>
        /// The clipboard's formats as one string, or null when it cannot be read now.
        /// </summary>
        private static string ReadFormats()
        {
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data == null)
                {
                    return "";
                }
                return string.Join("\n", data.GetFormats(false));
            }
            catch (ExternalException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Tick -= new EventHandler(Timer_Tick);
                m_timer.Dispose();
                m_timer = null;
            }
        }
    }
}
