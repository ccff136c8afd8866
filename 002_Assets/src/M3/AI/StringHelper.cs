using System;
using System.Text.RegularExpressions;

namespace M3.AI
{
    /// <summary> Java's String.split: splits by a regular expression; trailing empty parts are dropped if asked. </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Trailing empty parts are dropped only when asked. For example, "a,b,," split by ","
        /// gives ["a","b","",""], which is trimmed to ["a","b"].
        /// </summary>
        public static string[] Split(string source, string regexDelimiter, bool trimTrailingEmptyStrings)
        {
            var parts = Regex.Split(source, regexDelimiter);
            if (!trimTrailingEmptyStrings)
                return parts;

            var count = parts.Length;
            while (count > 0 && parts[count - 1].Length == 0)
                count--;
            var result = new string[count];
            Array.Copy(parts, result, count);
            return result;
        }
    }
}
