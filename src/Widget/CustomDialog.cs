using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Designer.Widget
{
	/// <summary>
	/// Font dialog that opens just below the cursor, its right edge at the cursor's X.
	/// </summary>
	class CustomFontDialog : FontDialog
	{
		// --- 必要な定数 ---
		private const int WM_SHOWWINDOW = 0x18;		//ウィンドウを表示したときの値
		private const int SWP_NOSIZE = 0x0001;		//サイズを変更しない
		private const int SWP_SHOWWINDOW = 0x0040;	//ウィンドウを表示

		// --- 必要な変数 ---
		private readonly IntPtr HWND_TOP = IntPtr.Zero;

		// --- 必要な構造体の定義 ---
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		// --- API関数定義 ---
		/// <summary>
		/// ウィンドウ座標を取得します
		/// </summary>
		/// <param name="hWnd">ウィンドウハンドル</param>
		/// <param name="rext">座標受け取り用の構造体変数</param>
		[DllImport("User32.dll")]
		static extern bool GetWindowRect(IntPtr hWnd, out RECT rext);

		/// <summary>
		/// ウィンドウの位置とサイズ、およびクライアント領域を設定します。
		/// </summary>
		/// <param name="hWnd">ウィンドウのハンドル。</param>
		/// <param name="hWndInsertAfter">重ね合わせウィンドウ ハンドルの順番における、このウィンドウの配置位置の識別。</param>
		/// <param name="x">ウィンドウの水平座標。</param>
		/// <param name="y">ウィンドウの垂直座標。</param>
		/// <param name="cx">ウィンドウの幅。</param>
		/// <param name="cy">ウィンドウの高さ。</param>
		/// <param name="uFlags">ウィンドウのサイズ/位置のオプション フラグ。</param>
		[DllImport("User32.dll")]
		public static extern bool SetWindowPos(
			IntPtr hWnd,
			IntPtr hWndInsertAfter,
			int x, int y,
			int cx, int cy,
			uint uFlags);

		// MessageオーバーライドProc
		protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			int intMsg = msg;
			// WM_SHOWWINDOW arrives just before the dialog appears, so moving it here avoids a
			// visible jump.
			if (intMsg == WM_SHOWWINDOW)
			{
				RECT mRect = new RECT();
				// ダイアログの座標を取得
				if (GetWindowRect(hWnd, out mRect))
				{
					// ウィンドウを移動、サイズ変更
					SetWindowPos(hWnd,
						HWND_TOP,
						Cursor.Position.X - ( mRect.right - mRect.left ),
						Cursor.Position.Y + 15,
						// カーソル位置付近にダイアログの右上が位置するように計算
						0, 0,
						// サイズは変更しないので無効
						(uint)(SWP_NOSIZE | SWP_SHOWWINDOW));	// ウィンドウが表示される
				}
			}
			// Base processing runs in every case so the common dialog keeps its normal message
			// handling.
			return base.HookProc(hWnd, msg, wparam, lparam);
		}
	}

	/// <summary>
	/// Same cursor placement as CustomFontDialog, applied to the colour dialog.
	/// </summary>
	class CustomColorDialog : ColorDialog
	{
		// --- 必要な定数 ---
		private const int WM_SHOWWINDOW = 0x18;		//ウィンドウを表示したときの値
		private const int SWP_NOSIZE = 0x0001;		//サイズを変更しない
		private const int SWP_SHOWWINDOW = 0x0040;	//ウィンドウを表示

		// --- 必要な変数 ---
		private readonly IntPtr HWND_TOP = IntPtr.Zero;

		// --- 必要な構造体の定義 ---
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		// --- API関数定義 ---
		/// <summary>
		/// ウィンドウ座標を取得します
		/// </summary>
		/// <param name="hWnd">ウィンドウハンドル</param>
		/// <param name="rext">座標受け取り用の構造体変数</param>
		[DllImport("User32.dll")]
		static extern bool GetWindowRect(IntPtr hWnd, out RECT rext);

		/// <summary>
		/// ウィンドウの位置とサイズ、およびクライアント領域を設定します。
		/// </summary>
		/// <param name="hWnd">ウィンドウのハンドル。</param>
		/// <param name="hWndInsertAfter">重ね合わせウィンドウ ハンドルの順番における、このウィンドウの配置位置の識別。</param>
		/// <param name="x">ウィンドウの水平座標。</param>
		/// <param name="y">ウィンドウの垂直座標。</param>
		/// <param name="cx">ウィンドウの幅。</param>
		/// <param name="cy">ウィンドウの高さ。</param>
		/// <param name="uFlags">ウィンドウのサイズ/位置のオプション フラグ。</param>
		[DllImport("User32.dll")]
		public static extern bool SetWindowPos(
			IntPtr hWnd,
			IntPtr hWndInsertAfter,
			int x, int y,
			int cx, int cy,
			uint uFlags);

		// MessageオーバーライドProc
		protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			int intMsg = msg;
			// Repositions on WM_SHOWWINDOW, before the window becomes visible.
			if (intMsg == WM_SHOWWINDOW)
			{
				RECT mRect = new RECT();
				// ダイアログの座標を取得
				if (GetWindowRect(hWnd, out mRect))
				{
					// ウィンドウを移動、サイズ変更
					SetWindowPos(hWnd,
						HWND_TOP,
						Cursor.Position.X - (mRect.right - mRect.left),
						Cursor.Position.Y + 15,
						// カーソル位置付近にダイアログの右上が位置するように計算
						0, 0,
						// サイズは変更しないので無効
						(uint)(SWP_NOSIZE | SWP_SHOWWINDOW));	// ウィンドウが表示される
				}
			}
			return base.HookProc(hWnd, msg, wparam, lparam);
		}
	}
}
