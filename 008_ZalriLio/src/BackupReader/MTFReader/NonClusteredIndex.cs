/*
 * Reads a table's rows through a non-clustered index tree that has one root page per partition.
 * With one partition, it first checks whether the index leaf rows hold every requested column. If
 * they do, rows are built straight from the leaf rows. Otherwise each leaf entry is followed back
 * to its base row, by key lookup in the clustered index, or by RowID through the row provider when
 * the table is a heap. With several partitions, the leaf rows of all partitions are combined into
 * one stream and followed back to the base table. Rows are produced lazily, so pages are read only
 * as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    sealed class NonClusteredIndex : Index
    {
        /// <summary>
        /// Null when the base table is a heap; GetRows then resolves leaf entries through heap
        /// RowIDs instead of key lookups.
        /// </summary>
        private readonly ClusteredIndex m_ClusteredIndex;
        /// <summary>
        /// Copy of the table schema without the uniquifier column, used for column-name lookups and
        /// for rows fetched from the base table.
        /// </summary>
        readonly TableSchema m_TableSchema_NoUniquifier;

        public NonClusteredIndex(IndexPage[] partitionRoots, TableSchema tableSchema, ClusteredIndex clusteredIndex)
            : base(partitionRoots, tableSchema)
        {
            m_ClusteredIndex = clusteredIndex;
            m_TableSchema_NoUniquifier = tableSchema.CloneWithoutUniquifier();
        }

        public override Boolean Clustered
        {
            get
            {
                return false;
            }
        }

        public override IEnumerable<IRow> GetRows(IEnumerable<String> columnNames, IPageProvider pageProvider, RowProviderBase rowProvider)
        {
            // One cache serves the whole enumeration and is passed to every FindIndexKey call
            // below.
            var pageCache = new IndexPageCache(-1);

            // With no partitions the method yields nothing.
            if (m_Partitions.Length == 0)
            { }
            else if (m_Partitions.Length == 1)
            {
                if (m_Partitions[0] == null)
                {
                    yield break;
                }
                IndexSchema leafSchema = (m_Partitions[0] as NonClusteredIndexPage).LeafSchema;
                // Maps leaf column position to table column number; a table column is recorded
                // once, at the first position that carries it, and negative mapping entries are
                // skipped.
                var columnsUsedFromIndex = new BijectiveMap<int, int>();

                for (int i = 0; i < leafSchema.ColumnMapping.Length; i++)
                {
                    var columnIndex = leafSchema.ColumnMapping[i];
                    if (columnIndex >= 0 && !columnsUsedFromIndex.ContainsValue(columnIndex))
                    {
                        columnsUsedFromIndex.Add(i, columnIndex);
                    }
                }

                Boolean coveringIndex = true;

                // List<T> returned from IndexSchema.ColumnMapping
                // doesn't contain entries for columns containing BLOBs
                // (ntext, text, and image) since these are stored out of line
                // So we now use table column names to look up the columns
                // we're interested in

                var requiredColumns = new List<ITableColumn>();

                // A null column list means every table column is required.
                if (columnNames == null)
                {
                    requiredColumns.AddRange(m_TableSchema_NoUniquifier.Columns);
                }
                else
                {
                    foreach (var columnName in columnNames)
                    {
                        ITableColumn column;
                        if (m_TableSchema_NoUniquifier.ColumnNameMap.TryGetValue(columnName, out column) == true)
                        {
                            requiredColumns.Add(column);
                        }
                        else
                        {
                            // An unknown column name throws before any row is yielded, because
                            // this check runs ahead of the first yield.
                            throw new BackupReaderException(String.Format(Strings.Error_ColumnNotFound, columnName));
                        }
                    }
                }
                // The index covers the query only if every required column appears among the leaf
                // columns; a single missing column sends the query to the base table.
                foreach (ITableColumn tableColumn in requiredColumns)
                {
                    if (tableColumn == null) continue;

                    if (columnsUsedFromIndex.ContainsValue(tableColumn.ColNum))
                    {
                        var indexColNum = columnsUsedFromIndex.GetKey(tableColumn.ColNum); // getKey cos we want the other way around
                        Logger.Default.Log("Got index colnum {0}", indexColNum);
                    }
                    else
                    {
                        Logger.Default.Log("Didn't get index column for table column {0}", tableColumn.Name);
                        coveringIndex = false;
                    }
                }

                if (coveringIndex)
                {
                    Logger.Default.Log("Using covering non-clustered index for query");
                    var columnConversion = new Dictionary<Int32, Int32>();

                    foreach (var mapping in columnsUsedFromIndex)
                    {
                        // Both sides are shifted down by one for TableSchema; for example, a pair
                        // mapping position 3 to table column 5 becomes 2 to 4.
                        columnConversion.Add(mapping.Key - 1, mapping.Value - 1);
                    }

                    // This schema reads leaf rows as if they were table rows, using the leaf
                    // layout plus the conversion above.
                    var newTableSchema = new TableSchema(new HobtSchema[]{leafSchema}, m_TableSchema.Columns, columnConversion, m_TableSchema.ColumnCount);

                    foreach (IndexRow indexRow in (m_Partitions[0] as NonClusteredIndexPage).GetLeafRows())
                    {
                        if (indexRow == null) continue;
                        yield return new TableRow(newTableSchema, indexRow);
                    }
                }
                else
                {
                    if (m_ClusteredIndex != null)
                    {
                        // Not covering, with a clustered base: each leaf row's clustered key is
                        // looked up in the clustered index to fetch the full row.
                        foreach (var indexKey in (m_Partitions[0] as NonClusteredIndexPage).GetClusteredIndexKeys(m_ClusteredIndex.Schema))
                        {
                            yield return new TableRow(m_TableSchema_NoUniquifier, m_ClusteredIndex.FindIndexKey(indexKey, pageCache));
                        }
                    }
                    else
                    {
                        // Not covering, with a heap base: each leaf RowID is fetched through the
                        // row provider, which follows forwarding stubs.
                        foreach (RowID rowID in (m_Partitions[0] as NonClusteredIndexPage).GetHeapRIDs())
                        {
                            yield return new TableRow(m_TableSchema_NoUniquifier, rowProvider.GetHobtRow(rowID, m_HobtSchema, null));
                        }
                    }
                }
            }
            else
            {
                NonClusteredIndexPage ncip = null;

                // The assignment sits in the increment clause, so the loop stops at the first
                // partition that is a NonClusteredIndexPage; ncip stays null only if none is.
                for (Int32 i = 0; i < m_Partitions.Length && ncip == null; ncip = m_Partitions[i] as NonClusteredIndexPage, i++)
                { }

                if (ncip == null)
                {
                    yield break;
                }

                if (m_ClusteredIndex != null)
                {
                    // merge separately read partitions into one enumerator
                    foreach (IndexRow indexRow in GetLeafRows(ncip.LeafSchema))
                    {
                        if (indexRow == null) continue;
                        // Builds the clustered key from the leaf row, using the clustered index's
                        // sort directions and the leaf schema's column mapping and keys.
                        IndexKey indexKeyForRow =
                            new IndexKey(m_ClusteredIndex.Schema.DescendingColumnArray,
                                         ncip.LeafSchema.ColumnMapping,
                                         ncip.LeafSchema.GetKeysToUse(true),
                                         indexRow);

                        var hobt = m_ClusteredIndex.FindIndexKey(indexKeyForRow, pageCache);
                        yield return new TableRow(m_TableSchema_NoUniquifier, hobt);
                    }
                }
                else
                {
                    var ridColumnNumber = ncip.RIDColNum;

                    // A RID column number of 0 means none was recorded, and nothing is yielded.
                    if (ridColumnNumber > 0)
                    {
                        // merge separately read partitions into one enumerator
                        foreach (IndexRow indexRow in GetLeafRows(null))
                        {
                            if (indexRow == null) continue;
                            // Column numbers are 1-based, hence the -1 when indexing Values.
                            var rid = new RowID(indexRow.Values[ridColumnNumber - 1].BytesValue, 0);
                            yield return new TableRow(m_TableSchema_NoUniquifier, rowProvider.GetHobtRow(rid, m_HobtSchema, null));
                        }
                    }
                }
            }
        }

        /*
         * merge separately read partitions into one enumerator
         */
        private IEnumerable<IndexRow> GetLeafRows(IndexSchema leafSchema)
        {
            // Null partitions are skipped; each remaining partition adds its own leaf-row
            // enumerator, and MergedEnumerator yields them as one sequence.
            var enumerators = new List<IEnumerator<IndexRow>>(m_Partitions.Length);
            foreach(NonClusteredIndexPage partition in m_Partitions)
            {
                if (partition != null)
                    enumerators.Add(partition.GetLeafRows().GetEnumerator());
            }

            IEnumerator<IndexRow> mergedEnumerator = new MergedEnumerator<IndexRow>(enumerators);
            while (mergedEnumerator.MoveNext())
                yield return mergedEnumerator.Current;
        }
    }
}
