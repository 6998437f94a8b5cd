/*
 * Lazily creates one GlobalDatabase with no parent on the first call to instance and returns that
 * same object on every later call.
 */
using System;

namespace Designer.Memory
{
    /// <summary>
    /// グローバルデータベースのシングルトンクラス
    /// </summary>
    public sealed class GlobalDatabaseInstance
    {
        /// <summary>
        /// グローバルデータベースのインスタンス
        /// </summary>
        private static GlobalDatabase db;

        /// <summary>
        /// グローバルデータベースのインスタンスを返す
        /// </summary>
        /// <returns>グローバルデータベースのインスタンス</returns>
        public static GlobalDatabase instance()
        {
            return (db == null) ? db = new GlobalDatabase(null) : db;
        }
    }
}
