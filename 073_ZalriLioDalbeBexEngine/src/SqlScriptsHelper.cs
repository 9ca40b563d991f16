/*
 * Turns .NET values into T-SQL literal text and type names for generated scripts. SQLValue checks
 * the runtime type and hands it to SQLString, SQLDate or SQLBinary, or formats numbers with a
 * fixed culture. SQLBinaryWithLinebreaks writes long binary literals straight into a caller's
 * StringBuilder. GetSQLTypeString maps a value to a column type name, and SQLValueEquals compares
 * two values, byte arrays by content. All methods share the static hex table and en-US culture
 * read-only.
 */
using System;
using System.Text;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Globalization;

namespace ZalriLio.DalbeBex.Engine
{
    internal static class SqlScriptsHelper
    {
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        /// <summary>
        /// Lowercase hex digits, indexed by nibble value 0 to 15.
        /// </summary>
        private static readonly char[] HEXS = new char[] { '0', '1', '2', '3', '4',
                                                       '5', '6', '7', '8', '9',
                                                       'a', 'b', 'c', 'd', 'e', 'f' };
        /// <summary>
        /// en-US number formatting keeps a period as the decimal separator whatever the machine
        /// culture, so 1.5 is written "1.5" rather than "1,5".
        /// </summary>
        private static readonly CultureInfo s_USCulture = new CultureInfo("en-US", false);
      
        internal static string SQLValue(object value)
        {
            // A null reference becomes the SQL keyword, unquoted.
            if (value == null)
            {
                return "NULL";
            }

            if(value is string)
            {
                return SQLString((string)value);
            }
            else if (value is DateTime)
            {
                return SQLDate((DateTime) value);
            }
            else if (value is byte[])
            {
                return SQLBinary((byte[])value);
            }
            else if (value is bool)
            {
                // bit values are written as 1 or 0.
                return ((bool)value) ? "1" : "0";
            }
            else if (value is double)
            {
                return ((double)value).ToString(s_USCulture.NumberFormat);
            }
            else if (value is float)
            {
                return ((float)value).ToString(s_USCulture.NumberFormat);
            }
            else if (value is decimal)
            {
                return ((decimal)value).ToString(s_USCulture.NumberFormat);
            }
            else if (value is SqlDecimal)
            {
                return ((SqlDecimal)value).ToString();
            }
            else if (value is Guid)
            {
                // The doubled braces are escapes in the format string, so the result is a quoted
                // braced GUID such as '{...}'.
                return string.Format("'{{{0}}}'", value);
            }
            // Any other type, including int, long, short and byte, falls back to its own ToString.
            return value.ToString();
        }

        internal static string SQLBinary(byte[] value)
        {
            int javaValueLength = value.Length;
            // Two hex chars per byte plus the "0x" prefix, so 3 bytes need 8 chars.
            StringBuilder javaStringValue = new StringBuilder((javaValueLength * 2) + 2);
            javaStringValue.Append("0x");
            if(value.Length>0)
            for (int i = 0; i < javaValueLength ; i++)
            {
                // The high nibble comes first, then the low one, so byte 0xAB becomes "ab"; an
                // empty array yields just "0x".
                javaStringValue.Append(HEXS[(value[i] & 0xF0) >> 4]);
                javaStringValue.Append(HEXS[value[i] & 0x0F]);
            }
            return javaStringValue.ToString();
        }

        internal static void SQLBinaryWithLinebreaks(byte[] value, StringBuilder sb)
        {
            int javaValueLength = value.Length;
            sb.Append("0x");
            if (value.Length > 0)
            {
                for (int i = 0; i < javaValueLength; i++)
                {
                    sb.Append(HEXS[(value[i] & 0xF0) >> 4]);
                    sb.Append(HEXS[value[i] & 0x0F]);
                    // After every 128th byte (256 hex chars) a backslash plus CRLF is appended,
                    // which splits the literal over several lines.
                    if (i % 128 == 127)
                        sb.Append("\\\r\n");
                }
                // When the length is an exact multiple of 128, the last byte also got that 3-char
                // break; it is removed and a plain CRLF put in its place, so 256 bytes end with
                // "...\r\n" and no trailing backslash.
                if (javaValueLength % 128 == 0)
                {
                    sb.Length -= 3;
                    sb.Append("\r\n");
                }
            }
        }

        internal static string SQLDate(DateTime date)
        {
            // The pattern has milliseconds but no time zone, and it formats with the invariant
            // culture's calendar.
            return string.Format("N'{0}'", date.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
        }

        internal static string SQLString(string value)
        {
            if (value == null)
                return "NULL";
            else
                return string.Format("N'{0}'", value.Replace("'", "''"));
        }

        internal static string GetSQLTypeString(object o)
        {
            if (o is string)
                return "varchar";
            if (o is int)
                return "int";
            if (o is long)
                return "bigint";
            if (o is bool)
                return "bit";
            if (o is DateTime)
                return "datetime";
            if (o is decimal || o is SqlDecimal)
                return "decimal";
            if (o is double)
                return "float";
            if (o is float)
                return "real";
            if (o is short)
                return "smallint";
            if (o is byte)
                return "tinyint";
            if (o is Guid)
                return "uniqueidentifier";

            // Types with no mapping, such as byte[] or a null argument, return null.
            return null;
        }
        internal static bool SQLValueEquals(object o1, object o2)
        {
            // Two nulls are equal; exactly one null is unequal.
            if (o1 == null && o2 == null) return true;
            if ((o1 == null) != (o2 == null)) return false;
            // Arrays are compared element by element, because Equals on arrays only checks
            // reference identity.
            if (o1 is byte[])
            {
                byte[] b1 = (byte[])o1;
                byte[] b2 = (byte[])o2;
                if (b1.Length != b2.Length)
                    return false;
                for (int i = 0; i < b1.Length; ++i)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;
            }
            else
            {
                // Other values use their own Equals, so boxed values of different types, such as
                // int 1 and long 1, compare unequal.
                return o1.Equals(o2);
            }
        }
   
    }
}
