/*
 * Returns a new random GUID formatted with braces and hyphens.
 */
using System;

namespace Designer.Common
{
    /// <summary>
    /// 独自のGUIDを作成するクラス
    /// </summary>
    class GuidCreator
    {
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("B");
        }
    }
}
