/*
 * Describes one result column from one row of a schema table, where each row describes one column.
 * It holds the column's 1-based number, its raw and escaped names, a SQL type name usable in a
 * CREATE TABLE script, and whether string literals for it are written as Unicode. Both type
 * helpers strip any dotted prefix from the type name before matching.
 */
using System;
using System.Data;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class ResultsGridColumn : IResultsGridColumn
    {
        public string UnescapedName { get; }
        public string EscapedName { get; }
        public int ColumnNumber { get; }
        public string TypeName { get; }
        public bool SupportsUnicodeStrings { get; }

        public ResultsGridColumn(DataTable dataTable, int columnIndex)
        {
            // columnIndex is the 0-based row in the schema table; ColumnNumber is 1-based, so
            // index 0 gives 1, which is the column argument later passed to GetCellData.
            ColumnNumber = columnIndex + 1;

            var schemaTableColumnRow = dataTable.Rows[columnIndex];
            // A missing or non-string BaseColumnName falls back to "No column name".
            UnescapedName = schemaTableColumnRow["BaseColumnName"] as string ?? "No column name";
            EscapedName = IdentifierNameUtils.ForceEscapeName(UnescapedName);
            TypeName = GetColumnTypeName(schemaTableColumnRow);
            SupportsUnicodeStrings = !IsNonUnicodeCharacterType(schemaTableColumnRow);
        }

        static string GetColumnTypeName(DataRow row)
        {
            var dataTypeName = CleanIfClrTypeName((string)row["DataTypeName"]);
            var columnSize = (int)row["ColumnSize"];
            var numericPrecision = row["NumericPrecision"];
            var numericScale = row["NumericScale"];

            switch (dataTypeName)
            {
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "binary":
                case "varbinary":
                    // A size of int.MaxValue is shown as max; for example, nvarchar with that size
                    // becomes nvarchar(max), while a size of 50 gives nvarchar(50).
                    var size = columnSize == int.MaxValue ? "max" : columnSize.ToString();
                    return dataTypeName + "(" + size + ")";
                case "numeric":
                case "dec":
                case "decimal":
                    // For example, precision 18 and scale 2 give decimal(18,2).
                    return string.Format("{0}({1},{2})", dataTypeName, numericPrecision, numericScale);
                case "datetime2":
                case "datetimeoffset":
                case "time":
                    // These types take their precision from NumericScale; for example, scale 7
                    // gives datetime2(7).
                    return string.Format("{0}({1})", dataTypeName, numericScale);
                case "timestamp":
                    // Scripted as varbinary of the column size; for example, size 8 gives
                    // varbinary(8).
                    return string.Format("varbinary({0})", columnSize); // “TIMESTAMP is simply a monotonically increasing number and does not preserve a date or a time”
                default:
                    return dataTypeName;
            }
        }

        /// <summary>
        /// Only char, varchar and text count as non-Unicode, so every other type, including nchar
        /// and non-string types, gets SupportsUnicodeStrings true.
        /// </summary>
        static bool IsNonUnicodeCharacterType(DataRow row)
        {
            var typeName = CleanIfClrTypeName((string)row["DataTypeName"]);

            switch (typeName)
            {
                case "char":
                case "varchar":
                case "text":
                    return true;
                default:
                    return false;
            }
        }

        static string CleanIfClrTypeName(string columnTypeName)
        {
            // Names without a dot are returned unchanged; otherwise only the text after the last
            // dot is kept, so "a.b.geography" gives "geography".
            if (!columnTypeName.Contains("."))
            {
                return columnTypeName;
            }

            var output = columnTypeName.LastIndexOf('.') + 1;
            var length = columnTypeName.Length - output;

            return columnTypeName.Substring(output, length);
        }
    }
}
