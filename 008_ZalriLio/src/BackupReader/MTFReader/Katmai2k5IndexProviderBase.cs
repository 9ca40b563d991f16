/*
 * Turns catalog metadata into readable index objects for one table. It queries index status,
 * partitions and key columns through an IIndexSQLProvider, builds leaf and non-leaf IndexSchema
 * objects from full key-column descriptions, then loads each partition's root page through the
 * inherited page provider. GetIndex is the entry point. For a nonclustered index it matches the
 * index's hobt columns against the clustered index or heap, then calls itself for index 1 to
 * attach the clustered index. Derived classes supply clustered key columns, rowset column maps,
 * base key ordinals and the hobt column list.
 */
using System.Data;

namespace ZalriLio.BackupReader.MTFReader
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using ZalriLio.BackupReaderInterfaces;
  using ZalriLio.Shared.SQL.BackupReaderInterfaces;
  using ZalriLio.LogRescue.Engine.DBInternals;

  internal abstract class Katmai2K5IndexProviderBase : IndexProviderBase
    {
        protected IIndexSQLProvider m_IndexSQLProvider;
        
        protected abstract IIndexKeyColumn[] GetFullKeysForClusteredIndex(uint objectID, ulong rowsetID);

        protected abstract BijectiveMap<int, int> GetRowsetColumnsMap(ulong rowsetID);

        protected abstract int GetBaseMaxOrdKey(BijectiveMap<int, int> baseOrdKeyToHobtColID, ulong baseRowsetID);

        protected abstract SysHobtColumn[] GetColumnsForIndex(ulong rowsetID, bool clusteredIndex);

        protected Katmai2K5IndexProviderBase(IIndexSQLProvider provider)
        {
            m_IndexSQLProvider = provider;
        }

        /// <summary>
        /// Builds light key entries from GetKeysReader in key-ordinal order. Each
        /// MinimalIndexKeyCol gets the ordinal as ColNum, the column ID as BaseColNum and status
        /// bit 0x4 as descending.
        /// </summary>
        protected override IIndexKeyColumn[] GetKeys(uint objectID, ushort indexID)
        {
            List<IIndexKeyColumn> ret = new List<IIndexKeyColumn>();
            using (IDataReader reader = m_IndexSQLProvider.GetKeysReader(objectID, indexID))
            {
                while (reader.Read())
                {
                    int colID = reader.GetInt32(0);
                    int ord = reader.GetInt32(1);
                    int status = reader.GetInt32(2);
                    ret.Add(new MinimalIndexKeyCol((status & 0x4) > 0, ord, colID));
                }
            }
            return ret.ToArray();
        }

        protected IIndexKeyColumn[] GetFullKeys(uint objectID, ushort indexID, ulong rowsetID)
        {
            // Index IDs 0 and 1 take the clustered path; 2 and above are nonclustered.
            if (indexID >= 2)
            {
                return GetFullKeysForNonClusteredIndex(objectID, indexID, rowsetID);
            }
            else
            {
                return GetFullKeysForClusteredIndex(objectID, rowsetID);
            }
        }

        protected override ushort[] GetIndexIDs(uint objectID)
        {
            List<ushort> ret = new List<ushort>();
            using (IDataReader reader = m_IndexSQLProvider.GetIndexIDsReader(objectID))
            {
                while (reader.Read())
                {
                    // Catalog IDs are read as Int32 and narrowed to ushort.
                    ret.Add((ushort)reader.GetInt32(0));
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Fills ColID for each key column by name. Add throws if the catalog returns a duplicate
        /// name, and names not found leave ColID unchanged. Matching uses the dictionary's default,
        /// case-sensitive string comparison.
        /// </summary>
        protected override void PopulateColumnIDs(uint objectID, IndexKeyColumn[] keyCols)
        {
            Dictionary<string, int> colNameToColID = new Dictionary<string, int>();
            using (IDataReader reader = m_IndexSQLProvider.GetColumnIDsReader(objectID))
            {
                while (reader.Read())
                {
                    colNameToColID.Add(reader.GetString(0), reader.GetInt32(1));
                }
            }

            for (int i = 0; i < keyCols.Length; i++)
            {
                if (colNameToColID.ContainsKey(keyCols[i].Name))
                {
                    keyCols[i].ColID = colNameToColID[keyCols[i].Name];
                }
            }
        }

        /// <summary>
        /// Maps partition number to rowset ID; a repeated partition number makes Add throw.
        /// </summary>
        protected Dictionary<int, ulong> GetRowsetIDsForIndex(uint objectID, ushort indexID)
        {
            Dictionary<int, ulong> ret = new Dictionary<int, ulong>();
            using (IDataReader reader = m_IndexSQLProvider.GetRowsetIDsReader(objectID, indexID))
            {
                while (reader.Read())
                {
                    ret.Add(reader.GetInt32(0), (ulong)reader.GetInt64(1));
                }
            }
            return ret;
        }

        protected bool GetHasClusteredIndex(uint objectID)
        {
            return m_IndexSQLProvider.GetHasClusteredIndex(objectID);
        }

        /// <summary>
        /// Returns null when the index row is missing or its type is neither 1 nor 2, and throws
        /// BackupReaderException when the index is disabled.
        /// </summary>
        public override Index GetIndex(uint objectID, ushort indexID)
        {
            int status;
            int type;

            using (IDataReader reader = m_IndexSQLProvider.GetIndexReader1(objectID, indexID))
            {
                if (!reader.Read())
                {
                    return null;
                }
                status = reader.GetInt32(0);
                type = reader.GetInt32(1);
            }

            // Status bit 8 marks a unique index and bit 128 a disabled one.
            bool unique = (status & 8) > 0;

            bool clustered = false;
            switch (type)
            {
                case 1:
                    clustered = true;
                    break;
                case 2:
                    clustered = false;
                    break;
                default:
                    return null;
            }

            if ((status & 128) > 0)
            {
                throw new BackupReaderException(Strings.Error_IndexDisabled);
            }

            List<AllocUnitID> auIDs = new List<AllocUnitID>();
            List<PageAndFileID> pageIDs = new List<PageAndFileID>();
            using (IDataReader reader = m_IndexSQLProvider.GetIndexReader2(objectID, indexID))
            {
                while (reader.Read())
                {
                    auIDs.Add(new AllocUnitID((ulong)reader.GetInt64(0)));
                    byte[] idBytes = new byte[6];
                    reader.GetBytes(2, 0, idBytes, 0, idBytes.Length);
                    pageIDs.Add(new PageAndFileID(idBytes, 0));
                }
            }

            // The key layout comes from the first partition's rowset, and both schemas are shared
            // by every partition. At least one partition row is therefore required; with none,
            // auIDs[0] throws.
            IIndexKeyColumn[] keyCols = GetFullKeys(objectID, indexID, auIDs[0].auID);
            IndexSchema leafLevelSchema = new IndexSchema(auIDs[0], unique, keyCols, true);
            IndexSchema nonLeafLevelSchema = new IndexSchema(auIDs[0], unique, keyCols, false);

            // Partitions whose root page is skipped below leave a null entry here.
            HobtPage[] rootPages = new HobtPage[auIDs.Count];

            // Try recovering the root page of each partition.
            for (int i = 0; i < auIDs.Count; i++)
            {
                // A page ID of zero implies the root page is unavailable. The most likely cause
                // is that the index is offline. Another possibility might be that the page is
                // missing from the backup or the partition is empty.
                if (pageIDs[i] == PageAndFileID.NULL_PAGEANDFILE_ID)
                    continue;

                // A fresh 8192-byte buffer per partition receives the root page.
                byte[] pageData = new byte[8192];
        m_PageProvider.GetPage(pageIDs[i], pageData);

                if (clustered)
                {
                  // Only the header is parsed, to decide the page kind. A data page means a
                  // single-level clustered index read with the table's hobt schema. An index page
                  // uses the non-leaf schema for both schema arguments.
                  PageHeader header = Page.ParseHeaderOnly(pageData);

                  switch(header.Type)
                  {
                    case PageHeader.PageType.DATA_PAGE:
                      HobtSchema hcks = m_SchemaProvider.GetHobtSchema(auIDs[i]);
                      rootPages[i] = new DataPage(pageData, hcks, null, m_PageProvider);
                      break;
                    case PageHeader.PageType.INDEX_PAGE:
                      rootPages[i] = new IndexPage(auIDs[i], pageData, nonLeafLevelSchema, nonLeafLevelSchema, m_PageProvider);
                      break;
                    default:
                      // Any other page type abandons the whole index and returns null, not just
                      // this partition.
                      Logger.Default.Log("Unexpected page type ({0}) returned for index root ({1})", header.Type, header.m_PageId);
                      return null;
                  }
                }
                else
                {
                    // The last argument is true when the table has no index 1.
                    // GetHasClusteredIndex runs its query once for each partition.
                    rootPages[i] = new NonClusteredIndexPage(auIDs[i], pageData, leafLevelSchema, nonLeafLevelSchema, m_PageProvider, !GetHasClusteredIndex(objectID));
                }

            }

            if (clustered)
            {
                return new ClusteredIndex(rootPages, m_SchemaProvider.GetTableSchema(objectID), nonLeafLevelSchema);
            }
            else
            {
                // A heap has no catalog row for index 1, so this recursive call then returns null
                // and the nonclustered index is built without a clustered index.
                ClusteredIndex clusteredIndex = GetIndex(objectID, 1) as ClusteredIndex;
                IndexPage[] nci_root_pages = new IndexPage[rootPages.Length];
                for (int i = 0; i < nci_root_pages.Length; i++)
                {
                    // Root pages that were skipped, or that are not IndexPage objects, become null
                    // here.
                    nci_root_pages[i] = rootPages[i] as IndexPage;
                }
                return new NonClusteredIndex(nci_root_pages, m_SchemaProvider.GetTableSchema(objectID), clusteredIndex);
            }
        }

        /// <summary>
        /// Describes every hobt column stored in a nonclustered index row. For each column it works
        /// out the base column it refers to, whether it is a key of this index or a clustered key,
        /// its sort direction and its base key ordinal. It combines this index's catalog entries,
        /// the clustered index's key entries and the column maps of both rowsets.
        /// </summary>
        protected IIndexKeyColumn[] GetFullKeysForNonClusteredIndex(uint objectID, ushort indexID, ulong rowsetID)
        {
            bool has_clusteredIndex = GetHasClusteredIndex(objectID);
            // A heap uses index ID 0 in place of the clustered index. Partition 1 of that index
            // supplies the base rowset, and the lookup throws if it has no partition 1.
            ushort ciID = (ushort)(has_clusteredIndex ? 1 : 0);
            ulong ciRowsetID = GetRowsetIDsForIndex(objectID, ciID)[1];

            // Contains intprop values for each col of the index.
            // The intprop values correspond to the HOBT colids of the index.
            BijectiveMap<int, int> intpropMap = new BijectiveMap<int, int>();
            Dictionary<int /* subid */, int /* colid */> subidMap = new Dictionary<int, int>();
            Dictionary<int /* ordkey */, int /* status */ > ciKeysMap = new Dictionary<int, int>();

            Dictionary<int /* ordkey */, int /* status */> ordkeyStatusMap = new Dictionary<int, int>();
            List<IIndexKeyColumn> keysList = new List<IIndexKeyColumn>();
            int maxOrdKey = 0;
            int maxHobtColID = 0;

            using (IDataReader reader = m_IndexSQLProvider.GetFullKeysNonClusteredReader1(objectID, indexID))
            {
                while (reader.Read())
                {
                    int intprop = reader.GetInt32(0);
                    int ordKey = reader.GetInt32(1);
                    int status = reader.GetInt32(2);
                    int subid = reader.GetInt32(3);

                    if (maxOrdKey < ordKey)
                    {
                        maxOrdKey = ordKey;
                    }

                    // Entries with an ordinal are this index's keys; every entry, key or not, is
                    // also recorded by subid.
                    if (ordKey > 0)
                    {   
                        intpropMap.Add(ordKey, intprop);
                        ordkeyStatusMap.Add(ordKey, status);
                    }

                    subidMap.Add(subid, intprop);
                }
            }

            if (has_clusteredIndex)
            {
                using (IDataReader reader = m_IndexSQLProvider.GetFullKeysNonClusteredReader2(objectID))
                {
                    while (reader.Read())
                    {
                        // Column 0 is tinyprop1 and column 1 status, so this map is keyed by
                        // clustered key ordinal, and bit 0x4 of the value is tested later.
                        int ci_colid = reader.GetInt32(0);
                        int ord = reader.GetInt32(1);

                        ciKeysMap.Add(ci_colid, ord);
                    }
                }
            }

            BijectiveMap<int, int> idToidMap = GetRowsetColumnsMap(rowsetID); // Maps (NCI hobtCol.id <-> HC table col.id).
            BijectiveMap<int, int> ciIDRevIDMap = GetRowsetColumnsMap(GetRowsetIDsForIndex(objectID, ciID)[1]); // Maps (CI hobtCol.id <-> CI id).

            List<int> ncKeys = new List<int>(); // This variable stores the clustered index key columns' base col ids.

            if (has_clusteredIndex)
            {
                // GetKeys builds MinimalIndexKeyCol entries whose BaseColNum is the catalog column
                // ID. ncKeys therefore holds intprop values that are comparable with keyOrdinal
                // below.
                IIndexKeyColumn[] getKeysRet = GetKeys(objectID, ciID);
                foreach (IIndexKeyColumn idxKeyCol in getKeysRet)
                {
                    ncKeys.Add(idxKeyCol.BaseColNum);
                }
            }

            BijectiveMap<int, int> baseOrdKeyToHobtColID = new BijectiveMap<int, int>();
            // The map is passed in empty and read afterwards, so the derived GetBaseMaxOrdKey
            // fills it; the returned maximum is reused for the XML bookmark case.
            int baseMaxOrdKey = GetBaseMaxOrdKey(baseOrdKeyToHobtColID, ciRowsetID);

            foreach (SysHobtColumn sysHobtCol in GetColumnsForIndex(rowsetID, false))
            {
                int keyOrdinal;
                int baseIndexTableColID;
                bool baseKey;
                bool duplicateKey;
                bool descending = false;
                int baseOrdKey;

                int nci_hc_col_id = idToidMap.GetKey(sysHobtCol.hobtColumnID);

                // Each column takes the first branch it matches: key of this index, column with no
                // counterpart in the map, sparse column, non-key column carried from the clustered
                // index, or heap column with no mapping.
                if (intpropMap.ContainsKey(sysHobtCol.ordkey))
                {
                    // NCI Key Column (both BK and DK)
                    keyOrdinal = intpropMap[sysHobtCol.ordkey];
                    baseIndexTableColID = ciIDRevIDMap[keyOrdinal];
                    baseKey = false;
                    // A key of this index that is also a clustered key is flagged as duplicate.
                    duplicateKey = ncKeys.Contains(keyOrdinal);

                    // maxHobtColID tracks the highest hobt ID among key-like columns seen so far,
                    // and the non-key branch subtracts it.
                    if (maxHobtColID < sysHobtCol.hobtColumnID)
                    {
                        maxHobtColID = sysHobtCol.hobtColumnID;
                    }

                    if ((ordkeyStatusMap[sysHobtCol.ordkey] & 0x4) > 0)
                    {
                        descending = true;
                    }
                }
                else if (nci_hc_col_id == 0)
                {
                    // Probably time stamp column (row-id)
                    keyOrdinal = 0;
                    baseIndexTableColID = ciIDRevIDMap[0];
                    baseKey = false;
                    duplicateKey = false;

                    if (maxHobtColID < sysHobtCol.hobtColumnID)
                    {
                        maxHobtColID = sysHobtCol.hobtColumnID;
                    }
                }
                else if (sysHobtCol.ordkey == 0 && subidMap.ContainsKey(nci_hc_col_id))
                {
                    // Sparse Column
                    keyOrdinal = subidMap[nci_hc_col_id];
                    baseIndexTableColID = ciIDRevIDMap[keyOrdinal];
                    baseKey = false;
                    duplicateKey = false;
                }
                else if (has_clusteredIndex)
                {
                    // Non-Key-Column.
                    int offset = sysHobtCol.hobtColumnID - maxHobtColID; 

                    // Make an exception for the XML bookmark column - use the first
                    // column in sys.columns (which is the 'invisible' column).
                    if ((sysHobtCol.offsetLeaf < 0) && (sysHobtCol.xtype == 0x38))
                    {
                        offset = baseMaxOrdKey;
                    }

                    // The offset, taken as a base ordinal, is translated to a base column ID, then
                    // to the clustered rowset's column through the reverse map.
                    baseIndexTableColID = baseOrdKeyToHobtColID[offset];
                    keyOrdinal = ciIDRevIDMap.GetKey(baseIndexTableColID);
                    baseKey = true;
                    duplicateKey = false;

                    if (ciKeysMap.ContainsKey(offset))
                    {
                        descending = (ciKeysMap[offset] & 0x4) > 0;
                    }
                }
                else
                {
                    // On a heap, unmatched columns get no base column, ordinal or key flags.
                    baseIndexTableColID = 0;
                    keyOrdinal = 0;
                    baseKey = false;
                    duplicateKey = false;
                }

                // The base key ordinal comes from a reverse lookup and is 0 when the column is
                // outside the base key; GetKeysToUse sorts on it.
                if (baseOrdKeyToHobtColID.ContainsValue(baseIndexTableColID))
                {
                    baseOrdKey = baseOrdKeyToHobtColID.GetKey(baseIndexTableColID);
                }
                else
                {
                    baseOrdKey = 0;
                }

                // Argument order matters here. ColNum is the hobt column ID, BaseColNum becomes
                // keyOrdinal, and baseIndexTableColID fills the third slot.
                IndexKeyCol keyCol = new IndexKeyCol(sysHobtCol.hobtColumnID, keyOrdinal, baseIndexTableColID, 
                        sysHobtCol.offsetLeaf, sysHobtCol.offsetInt, sysHobtCol.length, 
                        baseKey, descending, duplicateKey, (BackupSqlType)sysHobtCol.xtype, sysHobtCol.nullBitLeaf, sysHobtCol.nullBitInt, 
                        sysHobtCol.prec, sysHobtCol.scale, sysHobtCol.bitPosLeaf, sysHobtCol.bitPosInt, sysHobtCol.collationID, baseOrdKey);

                keysList.Add(keyCol);
            }

            return keysList.ToArray();
        }
    }
}
