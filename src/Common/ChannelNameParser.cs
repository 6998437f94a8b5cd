using System;

namespace Designer.Common
{
    /// <summary>
    /// Channel name helpers for the "{x:alphabet}" / "{y:alphabet}" name templates.
    /// </summary>
    public static class ChannelNameParser
    {
        /// <summary>
        /// The zero-based index as letters, counted like spreadsheet columns: 0 is "A", 25 is "Z",
        /// 26 is "AA", 27 is "AB". A negative index gives an empty string.
        /// </summary>
        public static string ToAlphabet(int index)
        {
            string ret = string.Empty;
            int n = index;
            while (n >= 0)
            {
                ret = (char)('A' + (n % 26)) + ret;
                n = (n / 26) - 1;
            }
            return ret;
        }
    }
}
