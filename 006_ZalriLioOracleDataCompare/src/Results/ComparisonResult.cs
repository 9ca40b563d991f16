/*
 * Holds the per-table results of one comparison. TableResults wraps the same internal list in a
 * new collection on every access, and disposing disposes each table result in list order.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public sealed class ComparisonResult : IDisposable
    {
        private readonly List<TableComparisonResult> m_TableResults = new List<TableComparisonResult>();
        
        public TableComparisonResultCollection TableResults => new TableComparisonResultCollection(m_TableResults);

        public void Dispose()
        {
            foreach (TableComparisonResult tcr in m_TableResults)
            {
                tcr.Dispose();
            }
        }
    }
}
