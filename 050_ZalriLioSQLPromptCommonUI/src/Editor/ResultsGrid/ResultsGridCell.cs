/*
 * Holds one grid cell's position and value; the column and row are fixed at construction, and
 * CellData is filled in afterwards by the code that reads the grid.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local", Justification = "May be useful in the future.")]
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
