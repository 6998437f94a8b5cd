/*
 * A ListView that stops users from resizing its columns. It looks at each WM_NOTIFY message and
 * swallows the header notifications for starting to drag a column divider and for double-clicking
 * one, in both ANSI and Unicode forms. Every other message goes on to the base ListView handling.
 */
using System;
using System.Windows.Forms;

namespace Designer
{
    public class GuideMenuListView : ListView
    {
        #region Variabes

        /// <summary>
        /// Its first three fields line up with the standard NMHDR header that WM_NOTIFY's lParam
        /// points to. Only NotifyCode is read.
        /// </summary>
        private struct tagLParam
        {
            public IntPtr Window;
            public IntPtr ID;
            public int NotifyCode;
            public int itemIndex;
            public eMouseClick mouseClick;

            public IntPtr ItemInfo;

            public tagLParam(IntPtr w, int id, int nc, int idx, eMouseClick mc, IntPtr info)
            {
                this.Window = w;
                this.ID = new IntPtr(id);
                this.NotifyCode = nc;
                this.itemIndex = idx;
                this.mouseClick = mc;
                this.ItemInfo = info;
            }
        }
        private enum eMouseClick
        {
            Left, Right, Middle
        }

        /// <summary>
        /// Header codes are negative offsets from HDN_FIRST, so HDN_BEGINTRACKW is -300 - 26 =
        /// -326.
        /// </summary>
        private const Int32 HDN_FIRST = -300;
        private const Int32 HDN_BEGINTRACKA = HDN_FIRST - 6;
        private const Int32 HDN_BEGINTRACKW = HDN_FIRST - 26;

        //For non-unicode applications
        private const Int32 HDCN_DIVIDERDBLCLICKA = HDN_FIRST - 5;

        //For unicode applications
        private const Int32 HDCN_DIVIDERDBLCLICKW = HDN_FIRST - 25;
        private const Int32 WM_NOTIFY = 0x4E;
        #endregion
        #region Methods

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NOTIFY)
            {
                tagLParam lParam;
                object o;
                // This copies the notification data from the lParam pointer into a new struct.
                o = m.GetLParam(typeof(tagLParam));
                if (o != null)
                {
                    lParam = (tagLParam)o;
                    switch (lParam.NotifyCode)
                    {
                        case HDN_BEGINTRACKW:
                        case HDCN_DIVIDERDBLCLICKW:

                        case HDN_BEGINTRACKA:
                        case HDCN_DIVIDERDBLCLICKA:
                            //If message is one of the above, block it
                            m.Result = new IntPtr(1);
                            // Returning here keeps the message from base.WndProc. A result of 1
                            // tells the header to cancel the divider drag.
                            return;
                    }
                }
            }
            //Call original window proc
            base.WndProc(ref m);
        }

        #endregion
    }
}
