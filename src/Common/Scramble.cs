// NO working scrambler. The product scrambles its data files and saved diagrams; this build, by
// the owner's rule, neither scrambles nor unscrambles anything: encode turns the text into its
// UTF-8 bytes and decode turns bytes back into text, both unchanged. Every data file ships as
// plain XML, and saved diagrams are written as plain XML.
using System;
using System.Text;

namespace Designer.Common
{
    /// <summary>
    /// Text to bytes and back, unchanged (UTF-8). See the note at the top of this file.
    /// </summary>
    public static class Scramble
    {
        /// <summary>
        /// The text as UTF-8 bytes (no byte order mark). False when text is null.
        /// </summary>
        public static bool encode(ref byte[] dst, string src)
        {
            if (src == null)
            {
                return false;
            }
            dst = new UTF8Encoding(false).GetBytes(src);
            return true;
        }

        /// <summary>
        /// The UTF-8 bytes as text; a leading byte order mark is left out. False when bytes are
        /// null or not UTF-8.
        /// </summary>
        public static bool decode(ref string dst, byte[] src)
        {
            if (src == null)
            {
                return false;
            }
            try
            {
                int start = (src.Length >= 3 && src[0] == 0xEF && src[1] == 0xBB && src[2] == 0xBF) ? 3 : 0;
                dst = new UTF8Encoding(false, true).GetString(src, start, src.Length - start);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }
    }
}
