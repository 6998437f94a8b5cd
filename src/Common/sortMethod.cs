using System;

namespace Designer.Common
{
    /// <summary>
    /// Natural ("logical") string order for tree labels: runs of digits compare by their number
    /// ("Group(2)" before "Group(10)"), everything else letter by letter without case, as the
    /// Windows shell sorts file names. Written in managed code so it runs on every platform.
    /// </summary>
    static class sortMethod
    {
        public static int StrCmpLogicalW(string x, string y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string a = x.Substring(si, i - si).TrimStart('0');
                    string b = y.Substring(sj, j - sj).TrimStart('0');
                    // More significant digits is the larger number; same length compares digit-wise.
                    if (a.Length != b.Length) return a.Length < b.Length ? -1 : 1;
                    int c = string.CompareOrdinal(a, b);
                    if (c != 0) return c < 0 ? -1 : 1;
                    continue;
                }
                int d = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                if (d != 0) return d < 0 ? -1 : 1;
                i++;
                j++;
            }
            if (i < x.Length) return 1;
            if (j < y.Length) return -1;
            return 0;
        }
    }
}
