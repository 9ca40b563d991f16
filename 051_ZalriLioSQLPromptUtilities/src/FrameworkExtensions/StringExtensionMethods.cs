using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLPrompt.Utilities.FrameworkExtensions
{
    /// <summary>
    /// Culture-aware and null-tolerant string helpers.
    /// </summary>
    public static class StringExtensionMethods
    {
        public static bool Contains(this string source, string toCheck, StringComparison comparisonType)
        {
            // A null or empty source or search text always gives false, although IndexOf would
            // report an empty string as found at 0.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(toCheck))
            {
                return false;
            }
            return source.IndexOf(toCheck, comparisonType) >= 0;
        }

        /// <summary> Determines whether the string is null or consists only of white-space characters.</summary>
        ///
        /// <param name="value"> The value. </param>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            // All returns true for an empty sequence, so "" counts as white space as well as null.
            return value == null || value.All(char.IsWhiteSpace);
        }

        /// <summary> Replaces every newline in the string with Environment.NewLine.</summary>
        ///
        /// <param name="src"> The source string. </param>
        public static string NormalizeNewLines(this string src)
        {
            return src.NormalizeNewLines(Environment.NewLine);
        }

        /// <summary> Replaces every newline in the string with the given sequence.</summary>
        ///
        /// <param name="src">              The source string. </param>
        /// <param name="newlineSequence">  Sequence of newlines. </param>
        public static string NormalizeNewLines(this string src, string newlineSequence)
        {
            // Matches "\r\n" and a lone "\n" but leaves a lone "\r" untouched. Null passes through
            // as null rather than throwing.
            return src != null ? Regex.Replace(src, @"\r?\n", newlineSequence) : null;
        }

        /// <summary>Performs a case-insensitive match of a string against a wildcard string, 
        /// the wildcard string can contain the ? and * wildcard characters.
        /// e.g. "Fish".CaseInsensitiveWildcardMatch("fi?g*") would give true</summary>
        public static bool CaseInsensitiveWildcardMatch(this string stringToMatch, string wildcardString)
        {
            // An empty pattern matches everything. A null pattern is not caught here and reaches
            // WildcardToRegex.
            if (wildcardString == string.Empty)
            {
                return true;
            }
            // A new Regex is built on every call, so callers in tight loops pay for parsing each
            // time.
            Regex regEx = new Regex(WildcardToRegex(wildcardString), RegexOptions.IgnoreCase);
            return regEx.IsMatch(stringToMatch);
        }

        /// <summary>
        /// Throws on a null string, unlike Contains above.
        /// </summary>
        public static bool ContainsWildcardCharacters(this string stringToTest)
        {
            return stringToTest.Contains("*") || stringToTest.Contains("?");
        }
        private static string WildcardToRegex(string pattern)
        {
            // Escaping first turns '*' and '?' into "\*" and "\?", which are then swapped for ".*"
            // and ".". The anchors force a whole-string match, so "fi?h" matches "Fish" but not
            // "Fishy".
            return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }

        /// <summary>For example, this yields "  " from "  test   stuff".
        /// </summary>
        public static string GetWhiteSpacePrefix(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // Stops at the first non-white-space character and returns everything before it.
            for (var index = 0; index < text.Length; index++)
            {
                if (!char.IsWhiteSpace(text[index]))
                {
                    return text.Substring(0, index);
                }
            }
            // Reached only when the whole string is white space, which is then returned unchanged.
            return text;
        }

        /// <summary> Pads or truncates a string to be a fixed length.</summary>
        /// <param name="input"> The string to be normalised.</param>
        /// <param name="length"> The new length of the string.</param>
        /// <param name="paddingChar"> An optional character to fill in the extra space.</param>
        /// <param name="rightPad"> An optional boolean flag to determine whether padding will be to the right or the left.</param>
        /// <returns> The string in its normalised form.</returns>
        public static string ToFixedString(this string input, int length, char paddingChar = ' ', bool rightPad = true)
        {
            // Null or empty input becomes a string made entirely of padding. Longer input is cut
            // from the right. A negative length throws from the string constructor or Substring.
            if (string.IsNullOrEmpty(input)) return new string(paddingChar, length);
            else if (input.Length > length) return input.Substring(0, length);
            else return rightPad ? input.PadRight(length, paddingChar) : input.PadLeft(length, paddingChar);
        }
    }
}
