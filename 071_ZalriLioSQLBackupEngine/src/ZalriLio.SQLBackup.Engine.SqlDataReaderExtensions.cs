using System;
using System.Data.SqlClient;

namespace ZalriLio.SQLBackup.Engine
{
    public static class SqlDataReaderExtensions
    {
        /// <summary>
        /// Gets the specified long value, or the default value if the column is null
        /// </summary>
        /// <param name="defaultValue">The value to return if the column has no value (i.e. is DBNull.Value)</param>
        public static Int64 GetLongWithDefault(this SqlDataReader reader, int ordinal, Int64 defaultValue)
        {
            if (reader.IsDBNull(ordinal))
                return defaultValue;
            // Convert.ToInt64 accepts any numeric column type, so the column need not be bigint. A
            // decimal value with a fraction is rounded rather than rejected.
            return Convert.ToInt64(reader.GetValue(ordinal));
        }
        public static Int32 GetIntWithDefault(this SqlDataReader reader, int ordinal, Int32 defaultValue)
        {
            if (reader.IsDBNull(ordinal))
                return defaultValue;
            return Convert.ToInt32(reader.GetValue(ordinal));
        }
    }
}
