/*
 * Writes timestamped debug lines to a UTF-8 text file through one lazily created shared instance,
 * and stays silent unless a settings file beside the assembly contains an EnableDebugLog element.
 * Initialize must succeed before WriteLog produces output. All file access goes through one static
 * lock, and most I/O exceptions are swallowed so that logging cannot disturb the caller.
 * CloseLogFile and Dispose turn logging off and release the writer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Designer.Common
{
	/// <summary>
	/// デバッグ用Logger（シングルトンパターン）
	/// 業務処理への影響を最小化するため、例外は全て内部で処理
	/// </summary>
	public sealed class DebugLogger : IDisposable
	{
		/// <summary>
		/// Lazy in its default mode builds the single instance once, on the first read of Instance,
		/// even when several threads race.
		/// </summary>
		private static readonly Lazy<DebugLogger> instance = new Lazy<DebugLogger>(() => new DebugLogger());
		private static readonly object lockObj = new object();

		private string logFilePath;
		private StreamWriter logWriter;
		private bool isEnabled;
		/// <summary>
		/// Set only after a successful open and never cleared in this class, so after CloseLogFile
		/// a later Initialize returns true without reopening a file.
		/// </summary>
		private bool initialized;
		private bool disposed;

		/// <summary>
		/// シングルトンインスタンスを取得
		/// </summary>
		public static DebugLogger Instance => instance.Value;

		/// <summary>
		/// ログ出力が有効かどうか
		/// </summary>
		public bool IsEnabled => isEnabled;

		private DebugLogger()
		{
			this.isEnabled = false;
			this.initialized = false;
			this.disposed = false;
		}

		/// <summary>
		/// ログ出力ディレクトリのデフォルトパスを取得
		/// </summary>
		public static string GetDefaultLogPath()
		{
			string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			return Path.Combine(appDataPath, "Ralleria", "PVDesign", "log");
		}

		/// <summary>
		/// DebugSetting.xmlからログ出力有効/無効を判定
		/// </summary>
		/// <returns>EnableDebugLogタグが存在する場合はtrue</returns>
		private static bool IsDebugLogEnabled()
		{
			try
			{
				string assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string settingFilePath = Path.Combine(assemblyDir, "DebugSetting.xml");

				if (!File.Exists(settingFilePath))
				{
					return false;
				}

				XmlDocument doc = new XmlDocument();
				doc.Load(settingFilePath);

				// EnableDebugLogタグが存在するかチェック
				XmlNode node = doc.SelectSingleNode("//EnableDebugLog");
				// Only the element's presence counts, at any depth, so
				// <EnableDebugLog>false</EnableDebugLog> still enables logging.
				return node != null;
			}
			catch
			{
				// A malformed settings file or any I/O error simply leaves logging off.
				return false;
			}
		}

		/// <summary>
		/// ログ出力を初期化（デフォルトパス使用）
		/// </summary>
		/// <returns>成功した場合はtrue</returns>
		public bool Initialize()
		{
			if (!IsDebugLogEnabled())
			{
				return false;
			}
			return Initialize(GetDefaultLogPath());
		}

		/// <summary>
		/// ログ出力を初期化（指定パス使用）
		/// </summary>
		/// <param name="logDirPath">ログ出力ディレクトリのパス</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Initialize(string logDirPath)
		{
			lock (lockObj)
			{
				if (initialized)
				{
					return true;
				}

				try
				{
					// 既存のログファイルを閉じる
					if (logWriter != null)
					{
						CloseLogFile();
					}

					// ディレクトリが存在しない場合は作成
					if (!Directory.Exists(logDirPath))
					{
						Directory.CreateDirectory(logDirPath);
					}

					// ファイル名を生成
					string fileName = DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + "_Designer_DebugLog.txt";
					// The name has minute precision, so two starts in the same minute share one
					// file, and append mode adds to it instead of overwriting. AutoFlush writes
					// each line out at once.
					logFilePath = Path.Combine(logDirPath, fileName);

					// UTF-8 でStreamWriterを開く（追記モード）
					logWriter = new StreamWriter(logFilePath, true, Encoding.UTF8)
					{
						AutoFlush = true
					};

					// 開始記録を書き込み
					logWriter.WriteLine("========================================");
					logWriter.WriteLine($"Log started at: {DateTime.Now:yyyy/MM/dd HH:mm:ss}");
					logWriter.WriteLine("========================================");

					// Both flags are set only after the header is written, so an exception above
					// leaves logging disabled.
					this.isEnabled = true;
					this.initialized = true;
					return true;
				}
				catch
				{
					// 例外発生時は初期化失敗として扱う（業務処理への影響を防ぐ）
					return false;
				}
			}
		}

		/// <summary>
		/// ログを出力
		/// </summary>
		/// <param name="message">出力メッセージ</param>
		public void WriteLog(string message)
		{
			// 未初期化または無効の場合は何もしない（業務処理への影響を防ぐ）
			if (!this.isEnabled || this.disposed)
			{
				return;
			}

			lock (lockObj)
			{
				// The flags are checked again under the lock because CloseLogFile may have run
				// between the unlocked check and taking the lock.
				if (logWriter == null || !this.isEnabled || this.disposed)
				{
					return;
				}

				try
				{
					string timestamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
					// This names the assembly that holds DebugLogger, not the caller's module, so
					// every line carries the same name.
					string moduleName = GetModuleName();
					logWriter.WriteLine($"[{timestamp}] [{moduleName}] {message}");
				}
				catch
				{
					// 例外発生時は無視して業務処理への影響を防ぐ
				}
			}
		}

		/// <summary>
		/// ログファイルのバッファをフラッシュ（アプリ終了時に呼び出し）
		/// </summary>
		public void Flush()
		{
			lock (lockObj)
			{
				// The writer is read under the lock so CloseLogFile cannot null it mid-call;
				// exceptions from Flush are not caught here.
				var writer = logWriter;
				if (writer == null)
				{
					return;
				}

				writer.Flush();
			}
		}

		/// <summary>
		/// ログファイルをクローズ
		/// </summary>
		public void CloseLogFile()
		{
			lock (lockObj)
			{
				// 最初に無効化（進行中の呼び出しに通知）
				this.isEnabled = false;

				if (logWriter != null)
				{
					logWriter.Flush();
					logWriter.Close();
					logWriter.Dispose();
					logWriter = null;
				}
			}
		}

		/// <summary>
		/// 実行中のモジュール名を取得
		/// </summary>
		private static string GetModuleName()
		{
			try
			{
				return Path.GetFileName(Assembly.GetExecutingAssembly().Location);
			}
			catch
			{
				return "Unknown";
			}
		}

		/// <summary>
		/// リソースを解放
		/// </summary>
		public void Dispose()
		{
			// disposed is set after CloseLogFile, and WriteLog checks it before writing.
			if (!disposed)
			{
				CloseLogFile();
				disposed = true;
			}
		}
	}
}
