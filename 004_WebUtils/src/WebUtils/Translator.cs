/*
 * Declares the request method enum and maps language codes to the service's own codes, returning
 * any code without an entry unchanged.
 */
using System.Collections.Generic;

namespace WebUtils
{
    public enum RequestMethod
    {
        Get,
        Post
    }

    public static class Translator
    {
        /// <summary>
        /// Service codes that differ from the codes in the language list.
        /// </summary>
        private static readonly Dictionary<string, string> _codes = new Dictionary<string, string>
        {
            { "zh-CN", "zh-CHS" },
            { "zh-TW", "zh-CHT" },
            { "iw", "he" },
            { "nb", "no" },
        };

        public static string MapLanguageCode(string code)
        {
            string mapped;
            // The null check comes first because Dictionary.TryGetValue throws on a null key; a
            // null code is returned as null.
            if (code != null && _codes.TryGetValue(code, out mapped))
                return mapped;
            return code;
        }
    }
}
