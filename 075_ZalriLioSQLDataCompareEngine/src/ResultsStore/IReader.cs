/*
 * Declares a disposable reader over stored comparison results, giving indexed row, summary-row and
 * row-type lookups, a settable position, filter and sort operations, cancellation, and status
 * reporting through a handler.
 */
using System.Collections.Generic;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    public interface IReader : System.IDisposable
    {
        int RowCount { get; }

        FieldPairs Fields { get; }

        WhereClause Where { get; }

        int Position { get; set; }

        Filter Filter { get; }

        Sort SortOrder { get; }

        StatusEventHandler Status { get; set; }

        Row GetRow(int index);

        Row GetSummaryRow(int index);

        Row.RowType GetRowType(int index);

        /// <summary>
        /// The flag selects whether filtering uses the original results store.
        /// </summary>
        void ApplyFilter(bool useOriginalResultsStore);

        void ReverseSort();

        void ApplySort();

        void CancelOperation();

        IEnumerator<Row> GetEnumerator();
    }
}
