/*
 * Supplies literal SQL text used as a default value for a named type, with an insert variant that
 * prefers server date functions. Names match exactly and case-sensitively, and any unlisted name
 * gets NULL.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    public static class DataTypeDefaults
    {
        public static string GetDefault(string dataTypeName)
        {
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
                case "char":
                    return "''";

                case "ntext":
                case "nchar":
                case "nvarchar":
                    return "N''";

                case "date":
                case "datetime":
                case "datetime2":
                case "datetimeoffset":
                    // Date-like types get the current time converted to UTC, formatted as
                    // year-month-day hour:minute:second and wrapped in single quotes.
                    var formatString = "'{0}'";
                    var now = DateTime.Now;
                    var utcNow = now.ToUniversalTime();
                    return string.Format(formatString, utcNow.ToString("yyyy-MM-dd HH:mm:ss"));

                default:
                    return "NULL";
            }
        }

        public static string GetInsertDefault(string dataTypeName)
        {
            switch (dataTypeName)
            {
                case "date":
                case "datetime":
                    return "GETDATE()";

                case "datetime2":
                    return "SYSDATETIME()";

                case "datetimeoffset":
                    return "SYSDATETIMEOFFSET()";

                // Other types fall back to GetDefault; for example, "int" gives "0".
                default:
                    return GetDefault(dataTypeName);
            }
        }
    }
}
