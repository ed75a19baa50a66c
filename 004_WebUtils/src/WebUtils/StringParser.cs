using System;
using System.Text.RegularExpressions;
using System.Web;

namespace WebUtils
{
    /// <summary>
    /// Text helpers for service answers: cutting out delimited parts, decoding escaped text and
    /// taking a page of a long text.
    /// </summary>
    public class StringParser
    {
        private readonly string _content;

        public StringParser(string content)
        {
            _content = content ?? string.Empty;
        }

        /// <summary>
        /// The text between the first start and the next end after it. An empty start means from
        /// the beginning, an empty end up to the end; a missing delimiter gives an empty string.
        /// </summary>
        public static string ExtractDelimitedString(string start, string end, string content)
        {
            if (string.IsNullOrEmpty(content))
                return string.Empty;
            int from = string.IsNullOrEmpty(start) ? 0 : content.IndexOf(start, StringComparison.Ordinal);
            if (from < 0)
                return string.Empty;
            from += string.IsNullOrEmpty(start) ? 0 : start.Length;
            int to = string.IsNullOrEmpty(end) ? content.Length : content.IndexOf(end, from, StringComparison.Ordinal);
            if (to < 0)
                return string.Empty;
            return content.Substring(from, to - from);
        }

        /// <summary>
        /// Decodes \uXXXX and backslash escapes and HTML entities. With a special format (markup
        /// the caller keeps, such as &lt;br&gt;), the entities for &lt; and &gt; stay encoded so
        /// that text is not taken for markup.
        /// </summary>
        public static string DecodeText(string text, string specialFormat)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            string s = Regex.Replace(text, @"\\u(?<code>[0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups["code"].Value, 16)).ToString());
            s = Regex.Replace(s, @"\\(?<ch>[""\\/])", "${ch}");
            if (string.IsNullOrEmpty(specialFormat))
                return HttpUtility.HtmlDecode(s);
            return HttpUtility.HtmlDecode(s.Replace("&lt;", "\u0001").Replace("&gt;", "\u0002")).Replace("\u0001", "&lt;").Replace("\u0002", "&gt;");
        }

        /// <summary>
        /// Up to pageSize characters from start, cut back to the last white space or delimiter
        /// when the text goes on; lastPos is where the page ends.
        /// </summary>
        public static string GetPagedText(string text, int pageSize, int start, out int lastPos, char[] delimiters)
        {
            lastPos = start;
            if (string.IsNullOrEmpty(text) || start >= text.Length)
                return string.Empty;
            int length = Math.Min(Math.Max(pageSize, 1), text.Length - start);
            if (start + length < text.Length)
            {
                int cut = delimiters == null
                    ? text.LastIndexOfAny(new[] { ' ', '\t', '\r', '\n' }, start + length - 1, length)
                    : text.LastIndexOfAny(delimiters, start + length - 1, length);
                if (cut > start)
                    length = cut - start + 1;
            }
            lastPos = start + length;
            return text.Substring(start, length);
        }
    }
}
