using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Reads a table through its clustered index: the leaf (data) pages of each partition in key
    /// order, and single rows by key for bookmark lookups from a non-clustered index.
    /// </summary>
    internal sealed class ClusteredIndex : Index
    {
        public ClusteredIndex(HobtPage[] partitionRoots, TableSchema tableSchema, IndexSchema schema)
            : base(partitionRoots, tableSchema)
        {
            Schema = schema;
        }

        /// <summary>
        /// The schema of the index's non-leaf rows, whose keys a non-clustered index carries.
        /// </summary>
        public IndexSchema Schema { get; }

        public override bool Clustered => true;

        /// <summary>
        /// Every row, partition after partition; all columns are decoded whatever is asked for.
        /// </summary>
        public override IEnumerable<IRow> GetRows(IEnumerable<string> columns, IPageProvider pageProvider, RowProviderBase rowProvider)
        {
            foreach (HobtPage root in m_Partitions)
            {
                if (root == null)
                    continue;
                foreach (PageAndFileID pfid in root.GetClusteredLeafPages())
                {
                    var bytes = new byte[Page.PAGE_SIZE];
                    if (!pageProvider.GetPage(pfid, bytes))
                        throw new BackupReaderException(string.Format("Page {0} of the clustered index was not found in the backup", pfid));
                    foreach (HobtRow row in new DataPage(bytes, m_HobtSchema, pageProvider).GetRows())
                        yield return new TableRow(m_TableSchema, row);
                }
            }
        }

        /// <summary>
        /// The row with the given key, or null when no partition holds it.
        /// </summary>
        public HobtRow FindIndexKey(IndexKey key, IndexPageCache cache)
        {
            foreach (HobtPage root in m_Partitions)
            {
                HobtRow row = root?.FindIndexKey(key, m_HobtSchema, m_TableSchema, cache);
                if (row != null)
                    return row;
            }
            return null;
        }
    }
}
