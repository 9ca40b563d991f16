using System;
using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// Reads the stored result rows of one kind for one table. Dispose it to release the store.
    /// </summary>
    public interface IReader : IDisposable
    {
        int RowCount { get; }

        IRow GetRow(int index);

        /// <summary>The row as the grid shows it; enough to draw and measure its cells.</summary>
        IRow GetSummaryRow(int index);

        /// <summary>
        /// Orders the rows by these keys, first key first: the field, its side, ascending or not.
        /// It can take long, so the grid runs it as a progress task.
        /// </summary>
        void Sort(IList<(IFieldPair Field, bool InLeft, bool Ascending)> keys);
    }
}
