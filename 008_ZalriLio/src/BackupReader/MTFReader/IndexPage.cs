/*
 * Parses a B-tree index page into its non-ghost rows and walks down the tree from it. Before
 * parsing, the row schema gains a down-pointer column appended after the fixed columns, and each
 * row's child page ID is read from that column. GetClusteredLeafPages follows every row downward
 * and yields data pages (type 1), recursing through index pages (type 2). FindIndexKey picks a
 * single child by binary search over lazily built IndexKeys, and goes through IndexPageCache
 * before reading the child page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    internal class IndexPage : HobtPage
    {
        public const int INDEX_ROW_HEADER_SIZE = 1;

        protected IndexRow[] m_Rows;

        IndexKey[] m_IndexKeys;

        protected IPageProvider m_PageProvider;

        protected int m_DownPointerColumnNumber;
        protected IndexSchema m_LeafSchema;
        protected IndexSchema m_IntSchema;

        protected PageCompressionInfo m_PageCompressionInfo;

        int m_IsLeafLevel = -1;

        protected IndexPage()
        {
        }

        public IndexPage(AllocUnitID auID, byte[] bytes, IndexSchema schema, IPageProvider pageProvider)
            : this(auID, bytes, schema, schema, pageProvider)
        { }

        public IndexPage(AllocUnitID auID, byte[] bytes, IndexSchema leafSchema, IndexSchema intSchema, IPageProvider pageProvider)
        {
            ParseHeader(bytes);
            m_auID = auID;
            m_LeafSchema = leafSchema;
            m_IntSchema = intSchema;

            // Level 0 is the leaf level and uses the leaf schema; any higher level uses the
            // intermediate schema.
            var schema = m_Header.m_Level > 0 ? intSchema : leafSchema;

            // When bit 0x80 of the type flags is set, compression info is read from byte 96 onward
            // using the level's schema.
            if ((m_Header.m_TypeFlagBits & 0x80) > 0)
            {
                m_PageCompressionInfo = new PageCompressionInfo(schema, bytes, 96, m_PageProvider);
            }

            IndexSchema indexLeafSchema = AddIndexFieldsToSchema(schema);

            // Rows are parsed with the extended schema so the down pointer becomes an ordinary
            // value in each row.
            ParseRows(bytes, indexLeafSchema);
            m_PageProvider = pageProvider;
        }

        protected void ParseRows(byte[] bytes, IndexSchema schema)
        {
            int cslots = m_Header.m_SlotCnt;
            m_Rows = new IndexRow[cslots];
            m_IndexKeys = new IndexKey[cslots];
            int irow = 0;
            int[] offsetIndex = new int[cslots + 1];

            // The slot array grows backward from the page end, 2 bytes per slot; e.g. on an
            // 8192-byte page slots 0, 1, 2 sit at 8190, 8188 and 8186.
            int j = bytes.Length - 2;
            for (int i = 0; i < cslots; i++)
            {
                var offset = BitConverter.ToUInt16(bytes, j - i * 2);

                offsetIndex[i] = offset;
            }

            if (cslots > 0)
            {
                // add free data location as the upper limit to the offset index
                offsetIndex[cslots] = m_Header.m_FreeData;
            }

            // Runs once per slot; the extra final entry is only an upper bound and is never parsed
            // as a row.
            for (int i = 0; i < offsetIndex.Length - 1; i++)
            {
                int offset = offsetIndex[i];
                var row = new IndexRow(m_PageCompressionInfo, schema, bytes, offset, m_Header.m_FixedLength, m_PageProvider);

                // Ghost rows are skipped; m_Rows is trimmed to the kept rows afterwards.
                if (row.Ghost == false)
                {
                    m_Rows[irow++] = row;
                }
            }

            // Both arrays are trimmed to the same length, so an index into m_Rows also indexes its
            // cached key in m_IndexKeys.
            Array.Resize(ref m_Rows, irow);
            Array.Resize(ref m_IndexKeys, irow);
        }

        private IndexSchema AddIndexFieldsToSchema(IndexSchema schema)
        {
            List<IHobtColumn> fixedCols = new List<IHobtColumn>(schema.FixedColumns);
            List<IHobtColumn> variableCols = new List<IHobtColumn>(schema.VariableColumns);
            // The fixed block starts after the 1-byte row header and extends to the end of the
            // furthest fixed column; e.g. a column at Xoffset 1 with length 4 puts the down
            // pointer at offset 5.
            int ifixedLength = IndexPage.INDEX_ROW_HEADER_SIZE;
            foreach (IHobtColumn col in fixedCols)
            {
                if (ifixedLength < col.Xoffset + col.Length)
                {
                    ifixedLength = col.Xoffset + col.Length;
                }
            }
            int ivarOffset = 0;
            foreach (IHobtColumn col in variableCols)
            {
                if (ivarOffset > col.Xoffset)
                {
                    ivarOffset = col.Xoffset - 1;
                }
            }
            // The down pointer takes the next column number; e.g. 3 schema columns give number 4,
            // read later from Values[3].
            m_DownPointerColumnNumber = schema.ColumnCount + 1;
            fixedCols.Add(new DownPointerColumn(m_DownPointerColumnNumber, ifixedLength));
            IndexSchema indexSchema = new IndexSchema(schema.AllocUnitID, schema.Unique
                , fixedCols.ToArray(), variableCols.ToArray(), m_DownPointerColumnNumber);

            // The IndexSchema constructor here takes no uniquifier flag, so it is copied across
            // afterwards.
            indexSchema.HasUniquifier = schema.HasUniquifier;
            return indexSchema;
        }

        public int Level
        {
            get { return m_Header.m_Level; }
        }

        public bool Clustered
        {
            // Index IDs 0 and 1 count as clustered.
            get { return m_Header.m_IndexId <= 1; }
        }

        public override IEnumerable<PageAndFileID> GetClusteredLeafPages()
        {
            // One buffer is reused for every child; a child index page is fully enumerated before
            // the next GetPage overwrites it.
            var page = new byte[Page.PAGE_SIZE];

            foreach (var row in m_Rows)
            {
                PageAndFileID pfid = row.DownPagePointer;

                m_PageProvider.GetPage(pfid, page);
                var header = ParseHeaderOnly(page);
                // Type 1 is a data page and is yielded; type 2 is an index page and is descended
                // recursively; anything else is logged and skipped.
                switch (header.m_Type)
                {
                    case 1:
                        {
                            yield return pfid;
                            break;
                        }
                    case 2:
                        {
                            var indexPage = new IndexPage(m_auID, page, m_LeafSchema, m_IntSchema, m_PageProvider);

                            foreach (var x in indexPage.GetClusteredLeafPages())
                            {
                                yield return x;
                            }
                            break;
                        }
                    default:
                        Logger.Default.Log("Unexpected page type pointed to by index page {0}: {1} (page ID {2})",
                                            m_Header.m_PageId, header.m_Type, header.m_PageId);
                        break;
                }
            }
        }

        public override HobtRow FindIndexKey(IndexKey key, HobtSchema hobtSchema, TableSchema tableSchema, IndexPageCache cache)
        {
            IndexRow futureParent = null;

            int lo = 0;
            // Assumes a non-empty row array, since GetIndexKey reads m_Rows[hi].
            int hi = m_Rows.Length - 1;

            // Initial checks.
            if(key.CompareTo(GetIndexKey(hi)) >= 0)
            {
                // The given key is after the last key - we have to follow
                // the final entry. We also know that we are not following
                // an infinite key symlink.
                futureParent = m_Rows[hi];
            }
            else
            {
                // Binary search in this page.
                float ratio = 1f;
                // With ratio 1 the midpoint is ceil((hi + lo) / 2); e.g. lo 0, hi 5 gives 3. Since
                // lo + 1 < hi, mid is always below hi, so hi shrinks to mid on a smaller row.
                while (lo + 1 < hi)
                {
                    int mid = (int)Math.Ceiling(((ratio * hi + lo) / (1f + ratio)));

                    int iComp = key.CompareTo(GetIndexKey(mid));

                    if (iComp > 0)
                    {
                        lo = mid;
                    }
                    else if (iComp == 0)
                    {
                        // We have a direct key match to following
                        // which could be specific if there was only
                        // one match... or take the last in the chain.
                        lo = mid;
                        break;
                    }
                    else
                    {
                        hi = Math.Min(mid, hi - 1);
                    }                    
                }

                futureParent = m_Rows[lo];
            }

            PageAndFileID pfid = new PageAndFileID(futureParent.Values[((IndexSchema)futureParent.Schema).DownPointerColumnNumber - 1].BytesValue, 0);

            // A cached page skips the read and type check; on a miss the page is parsed by type
            // and cached before the descent continues.
            HobtPage page = cache.TryGetPage(pfid);
            if (page == null)
            {
                byte[] pageBytes = new byte[PAGE_SIZE];
                bool ok = m_PageProvider.GetPage(pfid, pageBytes);
                var header = ParseHeaderOnly(pageBytes);
                switch (header.m_Type)
                {
                    case 1:
                        page = new DataPage(pageBytes, hobtSchema, m_PageProvider);
                        break;
                    case 2:
                        page = new IndexPage(m_auID, pageBytes, m_LeafSchema, m_IntSchema, m_PageProvider);
                        break;
                    default:
                        Logger.Default.Log("Unexpected page type pointed to by index page {0}: {1} " +
                                            "(Target page {3}, OK: {2})", pfid, header.m_Type, ok, header.m_PageId);

                        // An unknown page type ends the search with null and is not cached.
                        return null;
                }

                cache.CachePage(pfid, page);
            }

            // The descent continues through the child's own FindIndexKey until a page resolves the
            // key itself.
            return page.FindIndexKey(key, hobtSchema, tableSchema, cache);
        }

        protected IndexSchema Schema
        {
            get
            {
                // Choosing the schema reads the first row's child page through IsLeafLevel, unless
                // that result is already cached.
                if(IsLeafLevel)
                {
                    return m_LeafSchema;
                }
                else
                {
                    return m_IntSchema;
                }
            }
        }

        private IndexKey GetIndexKey(int rowNum)
        {
            // Keys are built on first use and cached per row, so the binary search builds keys
            // only for rows it actually compares.
            IndexKey key = m_IndexKeys[rowNum];
            if (key == null)
            {
                var schema = Schema;
                key = new IndexKey(schema.DescendingColumnArray, schema.ColumnMapping,
                    schema.GetKeysToUse(false), m_Rows[rowNum]);
                m_IndexKeys[rowNum] = key;
            }
            return key;
        }

        public bool IsLeafLevel
        {
            get
            {
                // -1 means not yet known, 1 means leaf, 0 means not leaf. The answer comes from
                // the type of the first row's child page, so the page must have at least one row.
                if (m_IsLeafLevel == -1)
                {
                    PageAndFileID pfid = new PageAndFileID(m_Rows[0].Values[m_DownPointerColumnNumber - 1].BytesValue, 0);
                    if (pfid != PageAndFileID.NULL_PAGEANDFILE_ID)
                    {
                        byte[] pageBytes = new byte[PAGE_SIZE];
                        bool ok = m_PageProvider.GetPage(pfid, pageBytes);
                        var header = ParseHeaderOnly(pageBytes);
                        // A data page below means this page is the leaf level; an index page, an
                        // unexpected type or a null pointer all count as not leaf.
                        if (header.m_Type == 1)
                        {
                            m_IsLeafLevel = 1;
                        }
                        else if (header.m_Type == 2)
                        {
                            m_IsLeafLevel = 0;
                        }
                        else
                        {
                            Logger.Default.Log("Unexpected page type below index page {0}: {1} (OK: {2})",
                                                pfid, header.m_Type, ok);
                            m_IsLeafLevel = 0;
                        }
                    }
                    else
                    {
                        Logger.Default.Log("Null PFID for first row on index page {0}", pfid);
                        m_IsLeafLevel = 0;
                    }
                }

                return m_IsLeafLevel == 1;
            }
        }
    }
}
