/*
 * Treats two strings as equal when a wrapped comparer matches them after every whitespace run is
 * removed.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
    /// <summary>
    /// Wraps another equality comparer to ignore whitespaces, ie ' ', \r, \n and \t
    /// </summary>
    internal class WhitespaceIgnoringStringComparer : IEqualityComparer<string>
    {
        private readonly IEqualityComparer<string> m_Underlying;
        /// <summary>
        /// \s+ matches a run of any whitespace, which covers more characters than the four listed
        /// above.
        /// </summary>
        private static readonly Regex s_WhitespaceRegex =
            new Regex("\\s+", RegexOptions.Compiled);

        public WhitespaceIgnoringStringComparer(IEqualityComparer<string> underlying)
        {
            m_Underlying = underlying;
        }

        public bool Equals(string x, string y)
        {
            // Null, empty and whitespace-only strings are all equal, for example null and "  \n".
            if (string.IsNullOrWhiteSpace(x) && string.IsNullOrWhiteSpace(y))
                return true;
            // Reached only when at least one side has non-whitespace text, so a null side means
            // not equal.
            if (x == null || y == null)
                return false;

            var xWithoutWhitespace = RemoveWhitespace(x);
            var yWithoutWhitespace = RemoveWhitespace(y);

            return m_Underlying.Equals(xWithoutWhitespace, yWithoutWhitespace);
        }

        public int GetHashCode(string obj)
        {
            // All blank strings hash to the constant 1, matching Equals, which treats them as
            // equal. "a b" and "ab" hash alike as "ab".
            if (string.IsNullOrWhiteSpace(obj)) return 1;

            return m_Underlying.GetHashCode(RemoveWhitespace(obj));
        }

        private static string RemoveWhitespace(string str)
        {
            return s_WhitespaceRegex.Replace(str, "");
        }
    }
}
