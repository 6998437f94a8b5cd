namespace Designer.Connector
{
    /// <summary>
    /// Virtual Device との間で通信するオブジェクトのインタフェース
    /// </summary>
    public interface IObject
    {
        #region "Virtual Deviceライブラリ用インタフェース"

        /// <summary>
        /// リクエスト
        /// </summary>
        /// <param name="reqUID">リクエストユーザーID</param>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">リクエストキー</param>
        /// <param name="vals">リクエスト文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool request(string reqUID, string command, string key, string vals);

        /// <summary>
        /// レスポンス
        /// </summary>
        /// <param name="reqUID">リクエストユーザーID</param>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">リクエストキー</param>
        /// <param name="vals">レスポンス文字列</param>
        /// <param name="resilt">リザルト</param>
        /// <param name="progress">処理進捗率</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress);

        /// <summary>
        /// ノーティフィケーション
        /// </summary>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">ノーティフィケーションキー</param>
        /// <param name="vals">通知文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool notify(string command, string key, string vals);

        /// <summary>
        /// オブジェクトノード追加
        /// </summary>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">対象キー</param>
        /// <param name="vals">文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool @add(string command, string key, string vals);

        /// <summary>
        /// オブジェクトノード削除
        /// </summary>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">対象キー</param>
        /// <param name="vals">文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool del(string command, string key, string vals);

        /// <summary>
        /// オブジェクトノード更新
        /// </summary>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">対象キー</param>
        /// <param name="vals">文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool @set(string command, string key, string vals);

        /// <summary>
        /// オブジェクトノード取得
        /// </summary>
        /// <param name="command">コマンドライン</param>
        /// <param name="key">対象キー</param>
        /// <param name="vals">文字列</param>
        /// <returns>true:処理を受付、false:処理を拒否</returns>
        bool @get(string command, string key, ref string vals);
        #endregion
    }
}
