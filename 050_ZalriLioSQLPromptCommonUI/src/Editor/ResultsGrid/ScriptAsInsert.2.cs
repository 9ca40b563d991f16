/*
 * Scripts one results-grid selection as SQL that creates a temporary table named #temptable with
 * the selected columns' names and types, inserts every selected row into it, and then drops it.
 * HasValidSelection requires exactly one selection with rows and columns, and ScriptResults uses
 * only the first selection. Rows go into one multi-row VALUES list, or into one INSERT per row
 * when the count exceeds SQL Server's 1000-row limit for a single VALUES list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Cache.Scripting;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    class ScriptAsInsert
    {
        const string c_TableName = "#temptable";
        const int c_SQLServerLimitForSingleInsertStatement = 1000;

        public void ScriptResults(IList<ResultsGridSelection> selections, Stream stream)
        {
            // First() throws on an empty list; HasValidSelection guarantees exactly one selection.
            var firstSelection = selections.First();

            // Disposing the StreamWriter also closes the stream passed in.
            using (var writer = new StreamWriter(stream))
            {
                CreateHeader(firstSelection, writer);
                writer.WriteLine();
                CreateInsertBody(firstSelection, writer);
                writer.WriteLine();
                writer.WriteLine();
                writer.Write("DROP TABLE " + c_TableName);
            }
        }

        public bool HasValidSelection(IList<ResultsGridSelection> selections)
        {
            return selections.Count == 1 && selections.All(_ => _.RowCount > 0) && selections.All(_ => _.ColumnCount > 0);
        }

        static void CreateInsertBody(ResultsGridSelection selection, StreamWriter writer)
        {
            // For example, 1000 rows give one INSERT with 1000 value rows, while 1001 rows give
            // 1001 single-row INSERT statements.
            var moreThanOneInsert = selection.RowCount > c_SQLServerLimitForSingleInsertStatement;
            foreach (var cell in selection.Cells)
            {
                // Cells arrive row by row in column order, so the first column opens a row's
                // parentheses and the last column closes them.
                if (selection.IsFirstColumn(cell.Column))
                {
                    // The INSERT header is written before the first row only, or before every row
                    // when splitting.
                    if (moreThanOneInsert || cell.RowNumber == selection.FirstRowNumber)
                    {
                        writer.Write("INSERT INTO " + c_TableName);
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
                    // Between rows a comma continues the VALUES list only in single-insert mode;
                    // in split mode each row closes its own statement and is followed only by a
                    // newline.
                    if (cell.RowNumber != selection.LastRowNumber)
                    {
                        if (!moreThanOneInsert)
                        {
                            writer.Write(", ");
                        }

                        writer.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a single line: CREATE TABLE #temptable, then escaped-name and type pairs
        /// separated by commas, all inside parentheses.
        /// </summary>
        static void CreateHeader(ResultsGridSelection selection, StreamWriter writer)
        {
            writer.Write("CREATE TABLE ");
            writer.Write(c_TableName);
            writer.Write(" ( ");
            foreach (var column in selection.Columns)
            {
                writer.Write(column.EscapedName);
                writer.Write(" ");
                writer.Write(column.TypeName);
                if (!selection.IsLastColumn(column))
                {
                    writer.Write(", ");
                }
            }
            writer.Write(" )");
        }
    }
}
