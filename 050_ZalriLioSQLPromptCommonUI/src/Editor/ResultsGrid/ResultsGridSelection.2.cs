/*
 * Represents one rectangular block of a results grid. The constructor fixes the first column and
 * the row range, builds the selected columns once through the user's column order, and sets Cells
 * to a lazy sequence that calls populateCell for each cell, row by row and column by column within
 * a row. Each enumeration of Cells calls the callback again for every cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class ResultsGridSelection
    {
        public int FirstColumnNumber { get; }
        public long FirstRowNumber { get; }
        public long LastRowNumber { get; }
        public IEnumerable<ResultsGridCell> Cells { get; private set; }
        public ResultsGridColumn[] Columns { get; }
        /// <summary>
        /// Inclusive count; rows 5 to 7 give 3.
        /// </summary>
        public long RowCount => LastRowNumber - FirstRowNumber + 1;
        public int ColumnCount => Columns.Length;

        public ResultsGridSelection(int x, long y, int width, long height, int[] userReorderedColumnIndexes, DataTable schemaTable, Func<ResultsGridColumn, long, ResultsGridCell> populateCell)
        {
            FirstColumnNumber = x;
            FirstRowNumber = y;
            // From y 5 with height 3 the last row is 7; a height of 0 puts LastRowNumber below
            // FirstRowNumber and gives a RowCount of 0.
            LastRowNumber = FirstRowNumber + height - 1;
            // ToArray keeps a single set of column instances, so the reference comparisons in
            // IsFirstColumn and IsLastColumn match the columns attached to the cells.
            Columns = PopulateColumns(width, schemaTable, userReorderedColumnIndexes).ToArray();
            Cells = PopulateSelectionWithData(populateCell);
        }

        IEnumerable<ResultsGridCell> PopulateSelectionWithData(Func<ResultsGridColumn, long, ResultsGridCell> populateCell)
        {
            for (var rowNumber = FirstRowNumber; rowNumber <= LastRowNumber; rowNumber++)
            {
                foreach (var column in Columns)
                {
                    yield return populateCell.Invoke(column, rowNumber);
                }
            }
        }

        IEnumerable<ResultsGridColumn> PopulateColumns(int width, DataTable dataTable, int[] userReorderedColumnIndexes)
        {
            for (var selectionColNumber = FirstColumnNumber; selectionColNumber < FirstColumnNumber + width; selectionColNumber++)
            {
                // Selection column numbers are 1-based, hence the minus 1 when indexing the
                // reorder array, which maps display position to schema-table row.
                yield return new ResultsGridColumn(dataTable, userReorderedColumnIndexes[selectionColNumber - 1]);
            }
        }

        public bool IsFirstColumn(IResultsGridColumn column)
        {
            // Compares by reference, so only instances held in Columns match; with an empty
            // Columns array this throws, which ScriptAsInsert avoids by requiring ColumnCount > 0.
            return column == Columns[0];
        }

        public bool IsLastColumn(IResultsGridColumn column)
        {
            return column == Columns.Last();
        }
    }
}
