/*
 * Models one rectangular selection in the results grid. The constructor fixes the row range,
 * builds the columns from the schema table in the user's display order, and wraps the cell
 * callback in a lazy sequence. The scripting classes then walk Cells row by row, with every column
 * of a row before the next row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local", Justification = "May be useful in the future.")]
    public class ResultsGridSelection
    {
        public int FirstColumnNumber { get; }
        public long FirstRowNumber { get; }
        public long LastRowNumber { get; }
        public IEnumerable<ResultsGridCell> Cells { get; private set; }
        public ResultsGridColumn[] Columns { get; }

        /// <summary>
        /// The row range is inclusive: starting row 5 with height 3 gives last row 7 and a count of
        /// 3.
        /// </summary>
        public long RowCount => LastRowNumber - FirstRowNumber + 1;
        public int ColumnCount => Columns.Length;

        public ResultsGridSelection(int x, long y, int width, long height, int[] userReorderedColumnIndexes, DataTable schemaTable, Func<ResultsGridColumn, long, ResultsGridCell> populateCell)
        {
            FirstColumnNumber = x;
            FirstRowNumber = y;
            LastRowNumber = FirstRowNumber + height - 1;
            // ToArray keeps one instance per column, and the reference checks in IsFirstColumn and
            // IsLastColumn rely on that.
            Columns = PopulateColumns(width, schemaTable, userReorderedColumnIndexes).ToArray();
            // Cells is lazy, so each enumeration calls populateCell again for every row and
            // column.
            Cells = PopulateSelectionWithData(populateCell);
        }

        private IEnumerable<ResultsGridCell> PopulateSelectionWithData(Func<ResultsGridColumn, long, ResultsGridCell> populateCell)
        {
            for (long rowNumber = FirstRowNumber; rowNumber <= LastRowNumber; rowNumber++)
            {
                foreach (var column in Columns)
                {
                    yield return populateCell(column, rowNumber);
                }
            }
        }

        private IEnumerable<ResultsGridColumn> PopulateColumns(int width, DataTable dataTable, int[] userReorderedColumnIndexes)
        {
            for (var columnNumber = FirstColumnNumber; columnNumber < FirstColumnNumber + width; columnNumber++)
            {
                // columnNumber is one-based, so display column 1 reads
                // userReorderedColumnIndexes[0] to find its schema row.
                yield return new ResultsGridColumn(dataTable, userReorderedColumnIndexes[columnNumber - 1]);
            }
        }

        /// <summary>
        /// Needs at least one column; an empty Columns array makes this index throw.
        /// </summary>
        public bool IsFirstColumn(IResultsGridColumn column) => ReferenceEquals(column, Columns[0]);

        public bool IsLastColumn(IResultsGridColumn column) => ReferenceEquals(column, Columns[Columns.Length - 1]);
    }
}
