using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// One data comparison of two databases: the two sides, the options it runs with and the table
    /// differences found. Cancelling raises Cancelled, so open table readers stop, and makes the
    /// next TestForCancel throw.
    /// </summary>
    public sealed partial class ComparisonSession : IDisposable
    {
        private bool m_Cancel;

        public Database Database1 { get; set; }

        public Database Database2 { get; set; }

        public EngineDataCompareOptions Options { get; set; } = new EngineDataCompareOptions();

        public TableDifferences TableDifferences { get; private set; } = new TableDifferences();

        public event EventHandler Cancelled;

        public void CancelOperation()
        {
            m_Cancel = true;
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        public void TestForCancel()
        {
            if (m_Cancel)
                throw new OperationCanceledException();
        }

        /// <summary>
        /// Releases each table difference's share of its results store.
        /// </summary>
        public void Dispose()
        {
            foreach (TableDifference difference in TableDifferences)
                difference.Dispose();
            TableDifferences = new TableDifferences();
        }
    }
}
