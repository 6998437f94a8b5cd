/*
 * Names Windows message numbers so that code handling raw messages can compare a message id with a
 * named constant.
 */
namespace Designer.Core
{
    public class Win32Def
    {
        #region [Windows MSg]
        public const int WM_PARENTNOTIFY = 0x0210; //!< 親通知

        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_MBUTTONDOWN = 0x0207;
        public const int WM_RBUTTONDOWN = 0x0204;

        public const int WM_CONTEXTMENU = 0x007B; //!< コンテキストメニュー
        public const int WM_PASTE = 0x0302;//!< ペースト（貼り付け）
        #endregion
    }
}
