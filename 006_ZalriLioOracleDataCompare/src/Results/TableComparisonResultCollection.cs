/*
 * Presents a list of table results to callers as read-only, while Items lets code holding the
 * collection add results, as the deserializer does.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Results
{
    /// <summary>
    /// Readonly collection of table comparison results
    /// </summary>
    public sealed class TableComparisonResultCollection : ReadOnlyCollection<TableComparisonResult>
    {
        public TableComparisonResultCollection(IList<TableComparisonResult> tableComparisonResult) : base(tableComparisonResult) { }

        public new IList<TableComparisonResult> Items => base.Items;
    }
}
