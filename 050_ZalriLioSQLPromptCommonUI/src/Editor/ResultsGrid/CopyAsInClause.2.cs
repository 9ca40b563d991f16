/*
 * Turns results-grid selections into a SQL IN list. HasValidSelection accepts only single-column
 * selections that start at the same column. ScriptResults writes "IN" followed by a parenthesised,
 * comma-separated list of the cell values converted to SQL literals. ResultsGridCell holds a
 * cell's column and row number, with data filled in later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Scripting;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class CopyAsInClause
    {
        /// <summary>
        /// All three checks must hold: every selection has at least one row, every selection has
        /// exactly one column, and all of them start at the same column number. An empty list
        /// passes both All checks, but its distinct count is 0, so it is rejected.
        /// </summary>
        public bool HasValidSelection(IList<ResultsGridSelection> selections)
        {
            var selectionHasRows = selections.All(_ => _.RowCount > 0);
            var selectionHasOneColumn = selections.All(_ => _.ColumnCount == 1);
            var selectionColumnsAreOnlyFromOnePosition = selections.Select(_ => _.FirstColumnNumber).Distinct().Count() == 1;
            return selectionHasRows && selectionHasOneColumn && selectionColumnsAreOnlyFromOnePosition;
        }

        public void ScriptResults(IList<ResultsGridSelection> selections, Stream stream)
        {
            // Disposing the StreamWriter also closes the stream passed in.
            using (var writer = new StreamWriter(stream))
            {
                writer.Write("IN");
                writer.WriteLine();
                CreateClauseBody(selections, writer);
                writer.WriteLine();
            }
        }

        static void CreateClauseBody(IList<ResultsGridSelection> selections, StreamWriter writer)
        {
            writer.Write("(");
            writer.WriteLine();
            // Starts true so no comma precedes the first value written; after that it stays false,
            // and every later value is preceded by a comma and a newline.
            var alreadyDisplayedRowNumber = true;
            foreach (var selection in selections)
            {
                // The set is recreated for each selection, so duplicates are dropped only within
                // one selection; for example, values 1, 1, 2 give 1, 2, but the same value in two
                // selections is written twice.
                var uniqueCells = new HashSet<string>();
                foreach (var cell in selection.Cells)
                {
                    var sqlString = SqlScriptsHelper.ConvertValueToSql(cell.CellData, cell.Column.SupportsUnicodeStrings);

                    // If we add a second instance of the same cell value, SQL Server's 'execution plan optimiser' will remove the extraneous values, meaning our script will no longer match the result set.  We should therefore only add each unique value once
                    if (!uniqueCells.Contains(sqlString))
                    {
                        if (!alreadyDisplayedRowNumber)
                        {
                            writer.Write(",");
                            writer.WriteLine();
                        }
                        alreadyDisplayedRowNumber = false;
                        uniqueCells.Add(sqlString);
                        writer.Write(sqlString);
                    }
                }
            }

            writer.WriteLine();
            writer.Write(")");
        }
    }

    /// <summary>
    /// Pairs a column and a row number with a cell value that is assigned after construction by the
    /// results window's populate callback.
    /// </summary>
    public class ResultsGridCell
    {
        public IResultsGridColumn Column { get; private set; }
        public long RowNumber { get; private set; }
        public object CellData { get; set; }

        public ResultsGridCell(IResultsGridColumn column, long rowNumber)
        {
            Column = column;
            RowNumber = rowNumber;
        }
    }
}
