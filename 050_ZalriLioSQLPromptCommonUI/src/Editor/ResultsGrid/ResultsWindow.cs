/*
 * Reads the current selections from the host's results grid by reflecting on its internal types.
 * GetSelections finds the results page through the injected IResultsGrid, takes its focused grid,
 * and turns each selected block into a ResultsGridSelection. The cells of each selection are read
 * later, through the result set's GetCellData method. Subclasses only supply the connection
 * properties.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
        public abstract class ResultsWindow : IResultsWindow
        {
            protected readonly ActiveWindowForVSAndSsms ActiveWindow;
            private readonly IResultsGrid _resultsGrid;

            protected ResultsWindow(ActiveWindowForVSAndSsms activeWindow, IResultsGrid resultsGrid)
            {
                ActiveWindow = activeWindow;
                _resultsGrid = resultsGrid;
            }

            public abstract ConnectionProperties GetConnectionProperties();

            /// <summary>
            /// Lazy; it yields nothing when there is no page or focused grid, and it stops at the
            /// first selection whose result set is null, dropping any selections after it.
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
                foreach (var selection in (IList)focusedGrid.GetPropertyValue<object>("SelectedCells"))
                {
                    var gridResultsSelection = CreateResultsGridSelection(selection, gridResultsPage, focusedGrid);
                    if (gridResultsSelection == null)
                    {
                        yield break;
                    }
                    yield return gridResultsSelection;
                }
            }

            private ResultsGridSelection CreateResultsGridSelection(object selection, object gridResultsPage, object focusedGrid)
            {
                // Looks up GetGridResultSet by the focused grid's type to reach the result set
                // behind that grid.
                var getGridResultSetMethod = ReflectionUtils.GetMethodInfo(gridResultsPage.GetType(), "GetGridResultSet", focusedGrid.GetType());

                var resultsSet = getGridResultSetMethod.Invoke(gridResultsPage, new [] { focusedGrid });
                if (resultsSet == null)
                {
                    return null;
                }
                var schemaTable = resultsSet.GetFieldValue<DataTable>("m_schemaTable");
                var columns = focusedGrid.GetFieldValue<IList>("m_Columns").OfType<object>();
                // Skips the first entry of m_Columns and lowers each ColumnIndex by one to get
                // schema row indexes: ColumnIndex values 0, 2, 1 give [1, 0].
                var userOrderedColumnIndexes = columns.Skip(1).Select(col => col.GetPropertyValue<int>("ColumnIndex") - 1).ToArray();
                var x = selection.GetPropertyValue<int>("X");
                var y = selection.GetPropertyValue<long>("Y");
                var width = selection.GetPropertyValue<int>("Width");
                var height = selection.GetPropertyValue<long>("Height");
                // The lambda captures resultsSet, so cell data is read only when Cells is
                // enumerated, not at this point.
                return new ResultsGridSelection(x, y, width, height, userOrderedColumnIndexes, schemaTable, (columnNumber, rowNumber) => PopulateCell(columnNumber, rowNumber, resultsSet));
            }

            private static ResultsGridCell PopulateCell(ResultsGridColumn column, long rowNumber, object resultsSet)
            {
                var cell = new ResultsGridCell(column, rowNumber);
                var getCellDataMethod = ReflectionUtils.GetMethodInfo(resultsSet.GetType(), "GetCellData", typeof(long), typeof(int));
                // GetCellData is called with the row number and the one-based ColumnNumber.
                var cellData = getCellDataMethod.Invoke(resultsSet, new object[] { rowNumber, column.ColumnNumber });
                // If the returned object has a Value property, that inner value becomes CellData;
                // otherwise the object is kept as it is.
                if (cellData != null && cellData.TryGetPropertyValue("Value", out object value))
                {
                    cellData = value;
                }
                cell.CellData = cellData;
                return cell;
            }

            private object GetGridResultsPage()
            {
                var view = ActiveWindow.GetDocView();
                // No document view means no results page, which GetSelections treats as having no
                // selections.
                return view != null ? _resultsGrid.GetResultsPage(view) : null;
            }

            private static object GetFocusedGrid(object gridResultsPage)
            {
                var focusedGrid = gridResultsPage.GetPropertyValue<object>("FocusedGrid");
                return focusedGrid;
            }
        }
}
