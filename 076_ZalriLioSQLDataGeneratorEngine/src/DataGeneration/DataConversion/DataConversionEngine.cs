using System;
using System.Data.SqlTypes;
using System.Globalization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion
{
    /// <summary>
    /// Checks a generated value against its column before it is written: a null for a NOT NULL
    /// column, and text or binary wider than the column's defined size (a negative size is max).
    /// </summary>
    internal static class DataConversionEngine
    {
        public static bool IsNull(object value)
        {
            return value == null || value == DBNull.Value || (value is INullable && ((INullable)value).IsNull);
        }

        /// <summary>
        /// The value stays as it is; cellErrorReason says what is wrong with it.
        /// </summary>
        public static object ConvertAndValidateData(object value, SDGField field, out CellErrorReason cellErrorReason)
        {
            if (IsNull(value))
            {
                cellErrorReason = field.AllowsNulls ? CellErrorReason.NoError : CellErrorReason.CellCanNotBeNull;
                return DBNull.Value;
            }
            cellErrorReason = Width(value) > MaxWidth(field) ? CellErrorReason.CellToWide : CellErrorReason.NoError;
            return value;
        }

        /// <summary>
        /// As ConvertAndValidateData, but a value too wide for the column is cut to its size and
        /// reported as Truncated.
        /// </summary>
        public static object ConvertAndTruncateInvalidData(object value, SDGField field, out CellErrorReason cellErrorReason)
        {
            value = ConvertAndValidateData(value, field, out cellErrorReason);
            if (cellErrorReason == CellErrorReason.CellToWide)
            {
                cellErrorReason = CellErrorReason.Truncated;
                int size = MaxWidth(field);
                if (value is string)
                    return ((string)value).Substring(0, size);
                var bytes = new byte[size];
                Array.Copy((byte[])value, bytes, size);
                return bytes;
            }
            return value;
        }

        /// <summary>
        /// The value as text (invariant culture); conversion is lossy for nothing here.
        /// </summary>
        public static object ConvertToSqlString(object value, bool unicode, out bool wasConversionLossy)
        {
            wasConversionLossy = false;
            return IsNull(value) ? SqlString.Null : new SqlString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static int Width(object value)
        {
            if (value is string)
                return ((string)value).Length;
            if (value is byte[])
                return ((byte[])value).Length;
            return 0;
        }

        private static int MaxWidth(SDGField field)
        {
            switch (field.BaseSqlType)
            {
                case SqlType.Char:
                case SqlType.NChar:
                case SqlType.Varchar:
                case SqlType.NVarchar:
                case SqlType.Binary:
                case SqlType.Varbinary:
                    return field.DefinedSize < 0 ? int.MaxValue : field.DefinedSize;
                default:
                    return int.MaxValue;
            }
        }
    }
}
