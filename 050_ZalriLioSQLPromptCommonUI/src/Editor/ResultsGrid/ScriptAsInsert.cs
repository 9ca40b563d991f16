/*
 * Scripts one grid selection as a temporary-table script: a CREATE TABLE for #temptable, INSERT
 * statements holding every row, and a closing DROP TABLE. CreateHeader and CreateInsertBody both
 * walk the selection's columns and cells, and IsFirstColumn and IsLastColumn decide where
 * statement headers, brackets and commas go.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Scripting;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    class ScriptAsInsert
    {
        private const string _tableName = "#temptable";
        /// <summary>
        /// A single VALUES list in SQL Server may hold at most 1000 rows.
        /// </summary>
        private const int _sqlServerLimitForSingleInsertStatement = 1000;

        public void ScriptResults(IEnumerable<ResultsGridSelection> selections, Stream stream)
        {
            // Only the first selection is scripted; HasValidSelection requires exactly one.
            var selection = selections.First();
            using (var writer = new StreamWriter(stream))
            {
                CreateHeader(selection, writer);
                writer.WriteLine();
                CreateInsertBody(selection, writer);
                writer.WriteLine();
                writer.WriteLine();
                writer.Write($"DROP TABLE {_tableName}");
            }
        }

        public bool HasValidSelection(IList<ResultsGridSelection> selections)
        {
            return selections.Count == 1 &&
                   selections.All(x => x.RowCount > 0) &&
                   selections.All(x => x.ColumnCount > 0);
        }

        private static void CreateInsertBody(ResultsGridSelection selection, StreamWriter writer)
        {
            // Up to 1000 rows share one INSERT; from 1001 rows on, each row gets its own INSERT
            // INTO ... VALUES.
            var useMultipleInsertStatements = selection.RowCount > _sqlServerLimitForSingleInsertStatement;
            foreach (var cell in selection.Cells)
            {
                if (selection.IsFirstColumn(cell.Column))
                {
                    if (useMultipleInsertStatements || cell.RowNumber == selection.FirstRowNumber)
                    {
                        writer.Write(GenerateInsertInto(selection));
                        writer.WriteLine();
                        writer.Write("VALUES");
                        writer.WriteLine();
                    }

                    writer.Write("( ");
                }

                writer.Write(SqlScriptsHelper.ConvertValueToSql(cell.CellData, cell.Column.SupportsUnicodeStrings));

                if (!selection.IsLastColumn(cell.Column))
                {
                    writer.Write(", ");
                }
                else
                {
                    writer.Write(" )");
                    // Within a single INSERT, rows are joined by a comma and a line break, for
                    // example ( 1, 'a' ), then ( 2, 'b' ) on the next line; the last row ends
                    // without either.
                    if (cell.RowNumber != selection.LastRowNumber)
                    {
                        if (!useMultipleInsertStatements)
                        {
                            writer.Write(", ");
                        }
                        writer.WriteLine();
                    }
                }
            }
        }

        private static string GenerateInsertInto(ResultsGridSelection selection)
        {
            return selection == null
                ? $"INSERT INTO {_tableName}"
                : $"INSERT INTO {_tableName} (" + string.Join(", ", selection.Columns.Select(c => c.EscapedName)) + ")";
        }

        private static void CreateHeader(ResultsGridSelection selection, StreamWriter writer)
        {
            writer.Write("CREATE TABLE ");
            writer.Write(_tableName);
            writer.Write(" ( ");
            foreach (var column in selection.Columns)
            {
                writer.Write(column.EscapedName);
                writer.Write(" ");
                writer.Write(column.TypeName);
                // Column definitions are separated by commas, with none after the last one.
                if (!selection.IsLastColumn(column))
                {
                    writer.Write(", ");
                }
            }
            writer.Write(" )");
        }
    }
}
