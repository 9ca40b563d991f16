/*
 * Reads the selected blocks of the focused results grid in the active editor window through
 * reflection and turns each one into a ResultsGridSelection. GetSelections finds the results page
 * through the injected IResultsGrid, takes that page's focused grid and its SelectedCells list,
 * and for each entry fetches the result set, schema table and display column order. It then builds
 * a selection whose cell values are fetched from the result set only when its cells are
 * enumerated. Subclasses supply the connection properties.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public abstract class ResultsWindow : IResultsWindow
    {
        protected readonly ActiveWindowForVSAndSsms ActiveWindow;
        readonly IResultsGrid _resultsGrid;

        protected ResultsWindow(ActiveWindowForVSAndSsms activeWindow, IResultsGrid resultsGrid)
        {
            ActiveWindow = activeWindow;
            _resultsGrid = resultsGrid;
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is read until it is enumerated. A missing page or
        /// focused grid yields nothing, and if no result set is found for a selection, enumeration
        /// stops there and later selections are dropped too.
        /// </summary>
        public IEnumerable<ResultsGridSelection> GetSelections()
        {
            var gridResultsPage = GetGridResultsPage();
            if (gridResultsPage == null)
            {
                yield break;
            }

            var focusedGrid = GetFocusedGrid(gridResultsPage);
            if (focusedGrid == null)
            {
                yield break;
            }

            var selections = (System.Collections.IList)focusedGrid.GetPropertyValue<object>("SelectedCells");
            foreach (var selection in selections)
            {
                var resultsGridSelection = CreateResultsGridSelection(selection, gridResultsPage, focusedGrid);
                if (resultsGridSelection == null)
                    break;
                yield return resultsGridSelection;
            }
        }

        ResultsGridSelection CreateResultsGridSelection(object selection, object gridResultsPage, object focusedGrid)
        {
            // Looks up GetGridResultSet by a parameter of the focused grid's runtime type and
            // calls it to get that grid's result set.
            var method = gridResultsPage.GetType().GetMethodInfo("GetGridResultSet", new[] { focusedGrid.GetType() });
            var resultsSet = method.Invoke(gridResultsPage, new[] { focusedGrid });

            if (resultsSet == null)
            {
                return null;
            }

            var gridSchemaTable = resultsSet.GetFieldValue<System.Data.DataTable>("m_schemaTable");

            var columns = focusedGrid.GetFieldValue<System.Collections.IList>("m_Columns");
            // Maps each displayed data column, in display order, to its 0-based schema row; for
            // example, if the user dragged the second data column first, ColumnIndex values 2, 1
            // become [1, 0].
            var userReorderedColumnIndexes =
                columns.OfType<object>()
                    .Skip(1) // Vertical Header Column which has a ColumnIndex of 0
                    .Select( col => col.GetPropertyValue<int>("ColumnIndex") - 1).ToArray(); // to 0 base

            // X is treated as a 1-based display column, since ResultsGridSelection subtracts 1
            // before indexing the reorder array.
            var x = selection.GetPropertyValue<int>("X");
            var y = selection.GetPropertyValue<long>("Y");
            var width = selection.GetPropertyValue<int>("Width");
            var height = selection.GetPropertyValue<long>("Height");

            // The callback captures resultsSet, so cell values are read from it whenever Cells is
            // enumerated, which can happen after this method returns.
            return new ResultsGridSelection(x, y, width, height,
                userReorderedColumnIndexes, gridSchemaTable,
                (columnNumber, rowNumber) => PopulateCell(columnNumber, rowNumber, resultsSet));
        }

        static ResultsGridCell PopulateCell(ResultsGridColumn column, long rowNumber, object resultsSet)
        {
            var cell = new ResultsGridCell(column, rowNumber);
            // Calls GetCellData(long, int) with the row number and the 1-based column number from
            // ResultsGridColumn.
            var cellData = resultsSet.GetType().GetMethodInfo("GetCellData", new[] { typeof(long), typeof(int) }).Invoke(resultsSet, new object[] { rowNumber, column.ColumnNumber });
            // Null and values of these types are kept as returned; any other value is replaced by
            // its Value property, read by reflection.
            if (cellData == null || cellData is string || cellData is byte[] || cellData is System.DateTime || cellData is System.TimeSpan || cellData is System.DateTimeOffset || cellData is System.Data.SqlTypes.SqlDecimal)
            {
                cell.CellData = cellData;
            }
            else
            {
                cell.CellData = cellData.GetPropertyValue<object>("Value");
            }
            return cell;
        }

        object GetGridResultsPage()
        {
            // Without a document view there is no results page, so GetSelections yields nothing.
            var view = ActiveWindow.GetDocView();
            if (view == null)
            {
                return null;
            }
            return _resultsGrid.GetResultsPage(view);
        }

        static object GetFocusedGrid(object gridResultsPage)
        {
            return gridResultsPage.GetPropertyValue<object>("FocusedGrid");
        }

        public abstract ConnectionProperties GetConnectionProperties();
    }
}
