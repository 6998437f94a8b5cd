/*
 * Suspends and resumes painting of WinForms controls with WM_SETREDRAW, and counts nested requests
 * per control in one static dictionary that every caller shares. BeginUpdate turns drawing off
 * only on a control's first request. EndUpdate turns it back on only when the last outstanding
 * request ends, so each BeginUpdate needs a matching EndUpdate. UpdatePermit gates both methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Designer.Common
{
    /// <summary>
    /// コントロールの描画停止・再開を参照カウントで管理する
    /// </summary>
    class ControllUpdater
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        private const int WM_SETREDRAW = 11;

        /// <summary>
        /// Maps each suspended control to its number of unmatched BeginUpdate calls. A control is
        /// present only while its drawing is off, and that presence is what IsUpdate reports.
        /// </summary>
        private static Dictionary<Control, int> m_referenceCount = new Dictionary<Control, int>();

        /// <summary>
        /// While false, BeginUpdate and EndUpdate do nothing, so counts taken earlier stay in the
        /// dictionary until EndUpdate runs with the permit back on.
        /// </summary>
        private static bool m_updatePermit = true; // 描画停止許可

        public static bool UpdatePermit//描画停止許可
        {
            get { return m_updatePermit; }
            set { m_updatePermit = value; }
        }

        public static void BeginUpdate(Control control)
        {
            if (m_updatePermit)
            {
                if(m_referenceCount.ContainsKey(control) == false)
                {
                    // Reading Handle creates the control's window handle if it hasn't been created
                    // yet; wParam 0 stops redrawing.
                    SendMessage(control.Handle, WM_SETREDRAW, 0, 0);
                    m_referenceCount.Add(control, 1);
                }
                else
                {
                    // インクリメント
                    ++m_referenceCount[control];
                }
            }
        }

        public static void EndUpdate(Control control)
        {
            if (m_updatePermit)
            {
                if (m_referenceCount.ContainsKey(control))
                {
                    var cnt = m_referenceCount[control];
                    // Example: after two BeginUpdate calls the count is 2. The first EndUpdate
                    // lowers it to 1, and the second turns drawing back on, repaints with Refresh
                    // and removes the entry.
                    if (cnt <= 1)
                    {
                        SendMessage(control.Handle, WM_SETREDRAW, 1, 0);
                        control.Refresh();
                        m_referenceCount.Remove(control);
                    }
                    else    // cnt > 1
                    {
                        // デクリメント
                        --m_referenceCount[control];
                    }
                }
            }
        }

        public static bool IsUpdate(Control control)
        {
            return m_referenceCount.ContainsKey(control);
        }
    }
}
