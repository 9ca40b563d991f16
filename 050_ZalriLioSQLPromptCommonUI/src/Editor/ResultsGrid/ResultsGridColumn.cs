/*
 * Describes one result column from a schema table in which each row describes a column. The
 * constructor reads that row to set the names, a SQL type name used in CREATE TABLE scripts, and
 * whether string values may be scripted as Unicode.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local", Justification = "May be useful in the future.")]
    public class ResultsGridColumn : IResultsGridColumn
    {
        public string UnescapedName { get; }
        public string EscapedName { get; }
        public int ColumnNumber { get; }
        public string TypeName { get; }
        public bool SupportsUnicodeStrings { get; }

        public ResultsGridColumn(DataTable dataTable, int columnIndex)
        {
            // columnIndex is the zero-based schema row, while ColumnNumber is one-based, so index
            // 0 gives column 1.
            ColumnNumber = columnIndex + 1;
            var row = dataTable.Rows[columnIndex];
            // A BaseColumnName that is not a string, such as a database null, falls back to the
            // fixed placeholder.
            UnescapedName = row["BaseColumnName"] as string ?? "No column name";
            EscapedName = IdentifierNameUtils.ForceEscapeName(UnescapedName);
            TypeName = GetColumnTypeName(row);
            SupportsUnicodeStrings = !IsNonUnicodeCharacterType(row);
        }

        private static string GetColumnTypeName(DataRow row)
        {
            var dataTypeName = CleanIfClrTypeName((string)row["DataTypeName"]);
            var size = (int)row["ColumnSize"];
            var precision = row["NumericPrecision"];
            var scale = row["NumericScale"];

            string sizeSpecifier;
            switch (dataTypeName)
            {
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "varbinary":
                case "binary":
                    // A size of int.MaxValue means max, so varchar at that size gives
                    // varchar(max), and nvarchar of size 50 gives nvarchar(50).
                    sizeSpecifier = size == int.MaxValue ? "max" : size.ToString();
                    return $"{dataTypeName}({sizeSpecifier})";

                case "time":
                case "datetime2":
                case "datetimeoffset":
                    return $"{dataTypeName}({scale})";

                case "decimal":
                case "dec":
                case "numeric":
                    // Precision 18 and scale 2 give decimal(18,2).
                    return $"{dataTypeName}({precision},{scale})";

                case "timestamp":
                    // timestamp is scripted as varbinary of its column size; size 8 gives
                    // varbinary(8).
                    return $"varbinary({size})";
            }

            return dataTypeName;
        }

        private static bool IsNonUnicodeCharacterType(DataRow row)
        {
            var dataTypeName = CleanIfClrTypeName((string)row["DataTypeName"]);
            // Only char, varchar and text count as non-Unicode; nchar, int and every other type
            // make SupportsUnicodeStrings true.
            return dataTypeName == "char" || dataTypeName == "varchar" || dataTypeName == "text";
        }

        private static string CleanIfClrTypeName(string columnTypeName)
        {
            if (!columnTypeName.Contains("."))
            {
                return columnTypeName;
            }
            // Keeps the text after the last dot, so a.b.geography becomes geography.
            var startIndex = columnTypeName.LastIndexOf('.') + 1;
            var count = columnTypeName.Length - startIndex;
            return columnTypeName.Substring(startIndex, count);
        }
    }
}
