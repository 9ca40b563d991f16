using System;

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
    }
}
