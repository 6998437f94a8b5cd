namespace Designer.Common
{
	/// <summary>
	/// デバッグ用Loggerの簡易アクセスクラス
	/// </summary>
	public static class DbgLog
	{
		/// <summary>
		/// ログを出力
		/// </summary>
		/// <param name="message">出力メッセージ</param>
		public static void Write(string message)
		{
			DebugLogger.Instance.WriteLog(message);
		}

		/// <summary>
		/// フォーマット付きでログを出力
		/// </summary>
		/// <param name="format">フォーマット文字列</param>
		/// <param name="args">フォーマット引数</param>
		public static void Write(string format, params object[] args)
		{
			DebugLogger.Instance.WriteLog(string.Format(format, args));
		}
	}
}
