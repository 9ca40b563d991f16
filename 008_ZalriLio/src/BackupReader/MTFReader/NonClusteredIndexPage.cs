/*
 * Models one page of a non-clustered index and walks down from it to the leaf level. Each page
 * parses its rows with a schema chosen by its level and extended with a trailing down-pointer
 * column. Intermediate pages follow those pointers to load child pages from the page provider,
 * recursing until leaf pages are reached. From the leaves it yields raw leaf rows, clustered index
 * keys when the base table has a clustered index, or heap RowIDs when it is a heap. The
 * basedOnHeap flag, passed on to every child, decides which of the last two is allowed.
 */
using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    sealed class NonClusteredIndexPage : IndexPage
    {
        /// <summary>
        /// Set when the base table is a heap; it chooses between GetHeapRIDs and
        /// GetClusteredIndexKeys and decides whether a RID column number is recorded.
        /// </summary>
        private readonly bool m_BasedOnHeap;
        /// <summary>
        /// 1-based number of the column holding the heap RowID in leaf rows, or 0 when none was
        /// set.
        /// </summary>
        private int m_RIDColNum;

        public NonClusteredIndexPage(AllocUnitID auID, byte[] bytes, IndexSchema schema, IPageProvider pageProvider, bool basedOnHeap)
            : this(auID, bytes, schema, schema, pageProvider, basedOnHeap)
        { }

        public NonClusteredIndexPage(AllocUnitID auID, byte[] bytes, IndexSchema leafSchema, IndexSchema intSchema, IPageProvider pageProvider, bool basedOnHeap)
        {
            // The header must be parsed first, because its level selects the leaf or intermediate
            // schema below.
            ParseHeader(bytes);

            m_auID = auID;
            m_LeafSchema = leafSchema;
            m_IntSchema = intSchema;
            m_BasedOnHeap = basedOnHeap;
            var schema = m_Header.m_Level == 0 ? leafSchema : intSchema;
            m_PageProvider = pageProvider;

            // Rows are parsed with the chosen schema only after AddIndexFieldsToSchema has
            // appended the down-pointer column.
            ParseRows(bytes, AddIndexFieldsToSchema(schema, m_Header.m_Level));
        }

        public IEnumerable<IndexKey> GetClusteredIndexKeys(IndexSchema clusteredIndexSchema)
        {
            // Only valid for a non-clustered index over a clustered table; other cases throw
            // before any key is produced.
            if (Clustered)
            {
                throw new ApplicationException("Can't get clustered index keys on a clustered index!");
            }
            if (m_BasedOnHeap)
            {
                throw new ApplicationException("Can't get clustered index keys when non-clustered index is based on a heap");
            }

            // Above the leaf, the method recurses through every child page, so keys come out in
            // the order of the down pointers.
            if (Level > 0)
            {
                foreach (var indexPage in GetNextLevelPages())
                {
                    foreach (IndexKey key in indexPage.GetClusteredIndexKeys(clusteredIndexSchema))
                    {
                        yield return key;
                    }
                }
            }
            else
            {
                int[] columnMapping = m_LeafSchema.ColumnMapping;
                // Keys combine the clustered index's sort directions with this index's leaf column
                // mapping and key list.
                List<IIndexKeyColumn> keysToUse = m_LeafSchema.GetKeysToUse(true);
                bool[] descendingColumnArray = clusteredIndexSchema.DescendingColumnArray;

                foreach (IndexRow indexRow in m_Rows)
                {
                    if (indexRow != null)
                    {
                        yield return new IndexKey(descendingColumnArray, columnMapping, keysToUse, indexRow);
                    }
                }
            }
        }

        private IEnumerable<NonClusteredIndexPage> GetNextLevelPages()
        {
            // One 8192-byte buffer is refilled for each child, and each child page is constructed
            // from it before the next GetPage overwrites it.
            var bytes = new byte[8192];

            foreach (IndexRow indexRow in m_Rows)
            {
                var pointerToNextLevel = new PageAndFileID(indexRow.Values[(m_DownPointerColumnNumber - 1)].BytesValue, 0);
                // Rows whose down pointer is the null page ID are skipped.
                if (pointerToNextLevel != PageAndFileID.NULL_PAGEANDFILE_ID)
                {
                    m_PageProvider.GetPage(pointerToNextLevel, bytes);

                    // Children inherit both schemas, the provider and the heap flag, so the whole
                    // subtree is read the same way.
                    yield return new NonClusteredIndexPage(m_auID, bytes, m_LeafSchema, m_IntSchema, m_PageProvider, m_BasedOnHeap);
                }
            }
        }

        /// <summary>
        /// Adds the index fields to schema.
        /// </summary>
        /// <param name="schema">schema</param>
        /// <param name="level">level of the index page, leaf = 0</param>
        /// <returns>a schema with the index columns appended at the end.</returns>
        private IndexSchema AddIndexFieldsToSchema(IndexSchema schema, int level)
        {
            var fixedSColumns = new List<IHobtColumn>(schema.FixedColumns);
            var varLengthColumns = new List<IHobtColumn>(schema.VariableColumns);
            var columnsToRemove = new List<IHobtColumn>();

            Boolean intermediateLevel = (level > 0 ? true : false);

            // fixedOffset ends as the largest offset plus length among the kept fixed columns,
            // starting from 1; for example, columns at offset 4 length 4 and offset 8 length 8
            // give 16, which is where the down pointer is placed.
            int fixedOffset = 1;
            foreach (IHobtColumn column in fixedSColumns)
            {
                // In a unique index above the leaf, base key columns are dropped from the schema.
                if (schema.Unique && level > 0 && column is IIndexKeyColumn c && c.BaseKey)
                {
                    // it's a unique index and not the leaf level and it is a base key column
                    // so we don't need this column it won't be there
                    columnsToRemove.Add(column);
                }
                else
                {
                    if (fixedOffset < column.GetOffset(intermediateLevel) + column.Length)
                    {
                        fixedOffset = column.GetOffset(intermediateLevel) + column.Length;
                    }
                }
            }

            foreach (IHobtColumn column in columnsToRemove)
            {
                fixedSColumns.Remove(column);
            }

            columnsToRemove.Clear();

            var variableOffset = 0;
            foreach (IHobtColumn column in varLengthColumns)
            {
                if (schema.Unique && level > 0 && column is IIndexKeyColumn c && c.BaseKey)
                {
                    // it's a unique index and not the leaf level and it is a base key column
                    // so we don't need this column it won't be there
                    columnsToRemove.Add(column);
                }
                else
                {
                    if (variableOffset > column.GetOffset(intermediateLevel))
                    {
                        variableOffset = (column.GetOffset(intermediateLevel) - 1);
                    }
                }
            }

            foreach (IHobtColumn column in columnsToRemove)
            {
                varLengthColumns.Remove(column);
            }

            // The next free column number follows all kept columns; with two fixed columns and one
            // variable column it is 4.
            int colNum = (fixedSColumns.Count + varLengthColumns.Count + 1);

            if (m_BasedOnHeap)
            {
                // The RID is taken as the last kept fixed column, or the last variable column when
                // there are no fixed ones; otherwise m_RIDColNum stays 0.
                if ((!schema.Unique) || Level == 0)
                {
                    // non unique index
                    // add the RID as a column
                    if (fixedSColumns.Count > 0)
                    {
                        m_RIDColNum = fixedSColumns[fixedSColumns.Count - 1].ColNum;
                    }
                    else if (varLengthColumns.Count > 0)
                    {
                        m_RIDColNum = varLengthColumns[varLengthColumns.Count - 1].ColNum;
                    }
                }
            }

            // points to the next level/target of down pointers->can be a heap -> so treat as a ridColumn!
            m_DownPointerColumnNumber = colNum++;
            // The down-pointer column is appended as a fixed column on every level, leaf included,
            // and its number is stored for GetNextLevelPages.
            fixedSColumns.Add(new DownPointerColumn(m_DownPointerColumnNumber, fixedOffset));

            schema = new IndexSchema(schema.AllocUnitID, schema.Unique, fixedSColumns.ToArray(), varLengthColumns.ToArray(), m_DownPointerColumnNumber);

            return schema;
        }

        internal IEnumerable<RowID> GetHeapRIDs()
        {
            if (!m_BasedOnHeap)
            {
                throw new ApplicationException("Can't get heap table RowIDs when non-clustered index is based on a B-Tree");
            }

            // Recurses to the leaves the same way as GetClusteredIndexKeys, but requires a
            // heap-based page.
            if (Level > 0)
            {
                foreach (var indexPage in GetNextLevelPages())
                {
                    foreach (RowID key in indexPage.GetHeapRIDs())
                    {
                        yield return key;
                    }
                }
            }
            else
            {
                // Without a recorded RID column, a leaf page yields no RowIDs.
                if (m_RIDColNum > 0)
                {
                    foreach (HobtRow indexRow in m_Rows)
                    {
                        if (indexRow != null)
                        {
                            yield return new RowID(indexRow.Values[m_RIDColNum - 1].BytesValue, 0);
                        }
                    }
                }
            }
        }

        internal int RIDColNum
        {
            get
            {
                return m_RIDColNum;
            }
        }

        internal IndexSchema LeafSchema
        {
            get
            {
                return m_LeafSchema;
            }
        }

        /// <summary>
        /// Yields leaf rows in page and slot order; ghost rows are left out.
        /// </summary>
        internal IEnumerable<IndexRow> GetLeafRows()
        {
            // Entries are yielded as stored, with no null check here; the callers in
            // NonClusteredIndex skip nulls themselves.
            if (Level > 0)
            {
                foreach (var indexPage in GetNextLevelPages())
                {
                    foreach (IndexRow row in indexPage.GetLeafRows())
                    {
                        yield return row;
                    }
                }
            }
            else
            {
                foreach (IndexRow row in m_Rows)
                {
                    yield return row;
                }
            }
        }
    }
}
