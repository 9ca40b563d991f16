/*
 * Turns a quoted SQL string literal into its text by stripping '...' or N'...' quotes and
 * collapsing doubled quotes, so N'it''s' becomes it's.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class SqlStringUtils
    {
        public static string SqlFromString(string sqlString)
        {
            var unquoted = RemoveSurroundingQuotes(sqlString);
            var unescaped = unquoted.Replace("''", "'");
            return unescaped;
        }

        public static string RemoveSurroundingQuotes(string sqlString)
        {
            // The length guards stop a lone ' or N' from matching at both ends and producing a
            // negative Substring length. An N-prefixed literal fails the single-quote test because
            // it starts with N.
            if (sqlString.Length >= 2 && SurroundedBySingleQuotes(sqlString))
            {
                return sqlString.Substring(1, sqlString.Length - 2);
            }
            if (sqlString.Length >= 3 && SurroundedByNQuotes(sqlString))
            {
                return sqlString.Substring(2, sqlString.Length - 3);
            }
            return sqlString;
        }

        public static bool SurroundedByQuotes(string sqlString)
        {
            return SurroundedByNQuotes(sqlString) || SurroundedBySingleQuotes(sqlString);
        }

        static bool SurroundedBySingleQuotes(string sqlString)
        {
            return sqlString.StartsWith("'") && sqlString.EndsWith("'");
        }

        public static bool SurroundedByNQuotes(string sqlString)
        {
            return sqlString.StartsWith("N'") && sqlString.EndsWith("'");
        }
    }
}
