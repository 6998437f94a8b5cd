namespace Designer.Diagram
{
    /// <summary>
    /// Dante機器を表すインターフェース
    /// </summary>
    interface IDanteDevice
    {
        /// <summary>
        /// ダンテ受信ポートを取得する
        /// </summary>
        /// <returns>Dante受信ポート</returns>
        ProjectPort GetDanteInputPort();

        /// <summary>
        /// ダンテ送信ポートを取得する
        /// </summary>
        /// <returns>Dante送信ポート</returns>
        ProjectPort GetDanteOutputPort();
    }
}
