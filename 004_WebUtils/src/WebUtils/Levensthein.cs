using System;

namespace WebUtils
{
    // Thankfully, a static class :)
    public static class Levensthein
    {
        // max string length we can handle is 65535 chars, the range of UInt16.
        // declared outside of method so we can hold onto it until Reset is called.
        private static UInt16[,] le;

        private static UInt16 min(UInt16 x, UInt16 y)
        {
            return Math.Min(x, y);
        }

        /// <summary>
        ///     Initializes the <see langword="static " /> class.
        /// </summary>
        static Levensthein()
        {
            Reset();
        }

        /// <summary>
        ///     releases the cached levensthein array; the next call allocates a new one.
        /// </summary>
        public static void Reset()
        {
            le = null;
        }

        public static UInt16 LD(string s, string t)
        {
            //declare our variables
            UInt16 n = (UInt16)s.Length;
            UInt16 m = (UInt16)t.Length;

            // The cached table only grows. A larger table can be reused because every cell read
            // below is written first in this call: row 0, column 0, then cells in row-major order.
            if (le == null || le.GetUpperBound(0) < n || le.GetUpperBound(1) < m)
            {
                le = new UInt16[n + 1, m + 1];
            }
            // An empty side needs one edit per character of the other side.
            if (n == 0)
            {
                return m;
            }
            if (m == 0)
            {
                return n;
            }
            UInt16 cost;
            UInt16 i = 0;

            // fill the first column with 0..n.
            while (i <= n) le[i, 0] = i++;

            UInt16 j = 0;

            // fill the first row with 0..m.
            while (j <= m) le[0, j] = j++;

            for (UInt16 x = 1; x <= n; x++)
            {
                for (UInt16 y = 1; y <= m; y++)
                {
                    if (s[x - 1] == t[y - 1])
                        cost = 0;
                    else
                        cost = 1;

                    // Each cell takes the cheapest of deleting s[x-1], inserting t[y-1], or
                    // substituting one for the other (free when they match). For example, "kitten"
                    // against "sitting" ends at 3.
                    le[x, y] = min(min((UInt16)(le[x - 1, y] + 1), (UInt16)(le[x, y - 1] + 1)), (UInt16)(le[x - 1, y - 1] + cost));
                }
            }

            return le[n, m];
        }
    }
}
