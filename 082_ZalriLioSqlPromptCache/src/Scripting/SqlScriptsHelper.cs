/*
 * Turns .NET values into T-SQL literal text for generated scripts, and maps a value's runtime type
 * to a SQL Server type name. ConvertValueToSql switches on the runtime type and hands strings,
 * dates, time spans, offsets and byte arrays to private formatters. It formats floating and
 * decimal numbers with a fixed en-US number format, so the decimal separator is a period whatever
 * the current culture. GetSQLTypeString is a separate lookup that returns null for any type it
 * does not list.
 */
using System;
using System.Globalization;
using System.Text;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    public static class SqlScriptsHelper
    {
        /// <summary>
        /// Lower-case hex digits indexed by nibble value, 0 to 15, used by ConvertBinaryToSql.
        /// </summary>
        private static readonly char[] s_Hexs = new char[16]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'a',
            'b',
            'c',
            'd',
            'e',
            'f'
        };

        /// <summary>
        /// useUserOverride is false, so changes to the machine's regional settings do not alter the
        /// number format used below.
        /// </summary>
        private static readonly CultureInfo s_USCulture = new CultureInfo("en-US", false);

        private const string c_DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFF";

        private const string c_DateTimeOffsetFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz";

        /// <summary>
        /// Types the switch does not match, such as int or long, fall back to their own ToString
        /// and are emitted without quotes.
        /// </summary>
        public static string ConvertValueToSql(object value, bool useUnicodeStrings = true)
        {
            switch (value)
            {
                case null:
                    return "NULL";
                case string text:
                    return ConvertStringToSqlAndEscape(text, useUnicodeStrings);
                case DateTime dateTime:
                    return ConvertDateTimeToSql(dateTime);
                case TimeSpan timeSpan:
                    return ConvertTimeSpanToSql(timeSpan);
                case DateTimeOffset dateTimeOffset:
                    return ConvertDateTimeOffsetToSql(dateTimeOffset);
                case byte[] bytes:
                    return ConvertBinaryToSql(bytes);
                // Booleans become the bit literals 0 and 1.
                case bool boolean:
                    if (!boolean)
                    {
                        return "0";
                    }

                    return "1";
                case double doubleValue:
                    return doubleValue.ToString(s_USCulture.NumberFormat);
                case float floatValue:
                    return floatValue.ToString(s_USCulture.NumberFormat);
                case decimal decimalValue:
                    return decimalValue.ToString(s_USCulture.NumberFormat);
                // The Guid's default text is wrapped in braces and single quotes; the doubled
                // braces in the format string stand for literal braces.
                case Guid _:
                    return string.Format("'{{{0}}}'", value);
            }

            return value.ToString();
        }

        /// <summary>
        /// Emits a 0x binary literal with two hex digits per byte, high nibble first, and sizes the
        /// capacity for exactly that. For the bytes 0x1F and 0xA0: (0x1F &amp; 0xF0) &gt;&gt; 4 = 1
        /// gives '1', and 0x1F &amp; 0xF = 15 gives 'f'; then 0xA0 gives 'a' and '0', so the result
        /// is 0x1fa0. An empty array yields just 0x.
        /// </summary>
        private static string ConvertBinaryToSql(byte[] value)
        {
            var length = value.Length;
            var stringBuilder = new StringBuilder(length * 2 + 2);
            stringBuilder.Append("0x");
            if (value.Length != 0)
            {
                var i = 0;
                do
                {
                    stringBuilder.Append(s_Hexs[(value[i] & 0xF0) >> 4]);
                    stringBuilder.Append(s_Hexs[value[i] & 0xF]);
                    ++i;
                }
                while (i < length);
            }

            return stringBuilder.ToString();
        }

        private static string ConvertDateTimeToSql(DateTime date)
        {
            // The F specifiers drop trailing zeros of the fraction, so a value half a second past
            // a whole second ends in .5. The invariant culture keeps the separators fixed.
            return string.Format("N'{0}'", date.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
        }

        private static string ConvertDateTimeOffsetToSql(DateTimeOffset dateTimeOffset)
        {
            return string.Format("N'{0}'", dateTimeOffset.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture));
        }

        private static string ConvertTimeSpanToSql(TimeSpan timespan)
        {
            // Uses TimeSpan's default text, quoted as a Unicode literal.
            return string.Format("N'{0}'", timespan);
        }

        /// <summary>
        /// Doubles every single quote and wraps the result in quotes, with an N prefix unless
        /// useUnicodeStrings is false; it's becomes N'it''s'. A null gives the unquoted NULL
        /// keyword.
        /// </summary>
        internal static string ConvertStringToSqlAndEscape(string value, bool useUnicodeStrings = true)
        {
            if (value == null)
            {
                return "NULL";
            }

            var text = value.Replace("'", "''");
            if (!useUnicodeStrings)
            {
                return "'" + text + "'";
            }

            return "N'" + text + "'";
        }

        /// <summary>
        /// Maps boxed CLR types to SQL Server type names: double to float, float to real, and
        /// string to varchar with no length. Anything not listed gives null, including null itself,
        /// byte arrays and DateTimeOffset.
        /// </summary>
        internal static string GetSQLTypeString(object o)
        {
            if (o is string)
            {
                return "varchar";
            }

            if (o is int)
            {
                return "int";
            }

            if (o is long)
            {
                return "bigint";
            }

            if (o is bool)
            {
                return "bit";
            }

            if (o is DateTime)
            {
                return "datetime";
            }

            if (o is decimal)
            {
                return "decimal";
            }

            if (o is double)
            {
                return "float";
            }

            if (o is float)
            {
                return "real";
            }

            if (o is short)
            {
                return "smallint";
            }

            if (o is byte)
            {
                return "tinyint";
            }

            if (o is Guid)
            {
                return "uniqueidentifier";
            }

            return null;
        }
    }
}
