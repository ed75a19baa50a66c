using System;
using System.Text.RegularExpressions;

namespace CommonUtils
{
    public static class StringRegEx
    {
        /// <summary>
        /// Matches a newline together with any carriage returns around it, so \n, \r\n and \n\r
        /// each become one "\r\n", the line end the readers' patterns need on every platform.
        /// </summary>
        static readonly Regex _eol = new Regex(@"[\r]*\n[\r]*", RegexOptions.Compiled);
        public static string FixEoL(this string input)
        {
            try
            {
                // A null input throws inside Replace and is returned unchanged by the catch.
                return _eol.Replace(input, "\r\n");
            }
            catch
            {
                return input;
            }
        }

        /// <summary>
        /// Counts matches that do not overlap: "aaaa" with "aa" gives 2. An empty delimiter gives
        /// 0.
        /// </summary>
        public static int CountSubStrings(this string input, string delimiter, bool ignoreCase = false)
        {
            int count = 0,
                    i = 0;
            if (delimiter.Length == 0)
                return count;
            while ((i = input.IndexOf(delimiter, i, ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture)) != -1)
            {
                i += delimiter.Length;
                count++;
            }
            return count;
        }


        /// <summary>
        /// Returns the named group from the first match only, or null when there is no match, the
        /// group did not take part, or the pattern is invalid.
        /// </summary>
        public static string FindFirstMatchingGroup(this string input, string regex, string group, RegexOptions opt = RegexOptions.Multiline)
        {
            string result = null;
            try
            {
                Match match = Regex.Match(input, regex, opt);
                if (match.Success && match.Groups[group].Success)
                    result = match.Groups[group].Value;
            }
            catch
            {
                result = null;
            }

            return result;
        }
    }
}
