/*
 * Maps a SQL Server type name to a literal that can stand in as a default value in generated SQL.
 */
using System;

namespace ZalriLio.SqlPrompt.Cache
{
    public static class DataTypeDefaults
    {
        public static string GetDefault(string dataTypeName)
        {
            // Matching is exact and case-sensitive, so "INT", "nvarchar" or "decimal" all fall
            // through to NULL.
            switch (dataTypeName)
            {
                case "int":
                case "bigint":
                case "tinyint":
                case "smallint":
                    return "0";
                case "real":
                case "float":
                    return "0.0";
                case "text":
                case "varchar":
                case "nchar":
                case "char":
                    return "''";
                case "date":
                case "datetime":
                case "datetime2":
                case "datetimeoffset":
                    // All four date types use the current UTC time, quoted and cut to whole
                    // seconds.
                    return string.Format("'{0}'", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
                default:
                    return "NULL";
            }
        }
    }
}
