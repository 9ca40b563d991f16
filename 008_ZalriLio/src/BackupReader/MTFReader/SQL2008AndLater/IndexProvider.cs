using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    internal class IndexProvider : Katmai2K5IndexProviderBase
    {
        private TypeInformation[] m_DefaultTypeInformation;
        private readonly IIndexSQLProvider2008 m_indexSQLProvider2008;

        public IndexProvider(IPageProvider pageProvider, ISchemaProvider schemaProvider, ISysTableStore sysTableStore)
            : this(new Katmai2k5CommonSQLProvider(sysTableStore), new IndexProviderSQL2008(sysTableStore), pageProvider, schemaProvider)
        {
            #region Constructor logic
            m_PageProvider = pageProvider;
            m_SchemaProvider = schemaProvider;
            #endregion
        }

        public IndexProvider(IIndexSQLProvider indexSQLProvider, IIndexSQLProvider2008 indexSQLProvider2008, IPageProvider pageProvider, ISchemaProvider schemaProvider)
            : base(indexSQLProvider)
        {
            m_indexSQLProvider2008 = indexSQLProvider2008;
            #region Constructor logic
            m_PageProvider = pageProvider;
            m_SchemaProvider = schemaProvider;
            #endregion
        }

        protected override IIndexKeyColumn[] GetFullKeysForClusteredIndex(uint objectID, ulong rowsetID)
        {
            BijectiveMap<int, int> colMap = GetRowsetColumnsMap(rowsetID);
            int colMapCount = colMap.Count;

            Dictionary<int, int> statusMap = new Dictionary<int, int>(colMapCount);
            BijectiveMap<int, int> baseOrdKeyToHOBTColumnIDMap = new BijectiveMap<int, int>(colMapCount);

            using (IDataReader reader = m_indexSQLProvider2008.GetFullKeysForClusteredReader1(objectID))
            {
                while (reader.Read())
                {
                    // The columns are read by position and their names do not match the query:
                    // position 3 is intprop, 1 is status, and 2 is tinyprop1.
                    int colID = reader.GetInt32(3);
                    int intPropField = reader.GetInt32(1);
                    int statusField = reader.GetInt32(2);

                    // Add throws on a duplicate key, so each key value must be unique for the
                    // object.
                    statusMap.Add(statusField, intPropField);
                    baseOrdKeyToHOBTColumnIDMap.Add(statusField, colID);
                }
            }

            List<IIndexKeyColumn> fullKeysForIndex = new List<IIndexKeyColumn>(colMapCount);

            // Passing true excludes columns whose ordkey is 0, so only key columns appear here.
            foreach (SysHobtColumn column in GetColumnsForIndex(rowsetID, true))
            {
                int columnID = colMap.GetKey(column.hobtColumnID);
                int colOrdKey = column.ordkey;
                // A column counts as unique only when it appears in the index column rows and bit
                // 0x4 of the matching value is set; otherwise it is false.
                bool isUnique = baseOrdKeyToHOBTColumnIDMap.ContainsValue(columnID) ? (((statusMap[baseOrdKeyToHOBTColumnIDMap.GetKey(columnID)] & 0x4) > 0)) : false;

                IndexKeyCol col = new IndexKeyCol(colOrdKey, columnID, column.hobtColumnID, column.offsetLeaf, column.offsetInt,
                    column.length, false, isUnique, false, (BackupSqlType)column.xtype, column.nullBitLeaf,
                    column.nullBitInt, column.prec, column.scale, column.bitPosLeaf,
                    column.bitPosInt, column.collationID, colOrdKey);

                fullKeysForIndex.Add(col);
            }

            return fullKeysForIndex.ToArray();
        }

        protected override BijectiveMap<int, int> GetRowsetColumnsMap(ulong rowsetID)
        {
            BijectiveMap<int, int> colMap = new BijectiveMap<int, int>();

            using (IDataReader reader = m_indexSQLProvider2008.GetRowsetColumnsReader(rowsetID))
            {
                while (reader.Read())
                {
                    colMap.Add(reader.GetInt32(0), reader.GetInt32(1));
                }
            }

            return colMap;
        }

        protected override int GetBaseMaxOrdKey(BijectiveMap<int, int> baseOrdKeyToHobtColID, ulong baseRowsetID)
        {
            int baseMaxOrdKey = 0;

            using (IDataReader reader = m_indexSQLProvider2008.GetBaseMaxOrdKeyReader(baseRowsetID))
            {
                while (reader.Read())
                {
                    int baseOrdKey = reader.GetInt32(0);

                    // Ordkey 0 means the column is not a key, so it is left out of the map but
                    // still counted toward the maximum.
                    if (baseOrdKey > 0)
                    {
                        baseOrdKeyToHobtColID.Add(baseOrdKey, reader.GetInt32(1));
                    }

                    if (baseOrdKey > baseMaxOrdKey)
                    {
                        baseMaxOrdKey = baseOrdKey;
                    }
                }
            }

            return baseMaxOrdKey;
        }

        internal TypeInformation[] DefaultTypeInformation
        {
            get
            {
                // Loaded once and cached; the array is indexed by xtype (0-255) and types absent
                // from sysscalartypes stay null.
                if (m_DefaultTypeInformation == null)
                {
                    m_DefaultTypeInformation = new TypeInformation[256];

                    using (IDataReader reader = m_indexSQLProvider2008.DefaultTypeInformationReader())
                    {
                        while (reader.Read())
                        {
                            byte temp = reader.GetByte(0);
                            m_DefaultTypeInformation[temp] = new TypeInformation();
                            m_DefaultTypeInformation[temp].length = reader.GetInt16(1);
                            m_DefaultTypeInformation[temp].prec = reader.GetByte(2);
                            m_DefaultTypeInformation[temp].scale = reader.GetByte(3);
                        }
                    }
                }
                return m_DefaultTypeInformation;
            }
        }

        protected override SysHobtColumn[] GetColumnsForIndex(ulong rowsetID, bool clusteredIndex)
        {
            List<SysHobtColumn> colsForIndex = new List<SysHobtColumn>(10);
            TypeInformation[] tempDefaultTypeInformation = DefaultTypeInformation;

            using (IDataReader reader = m_indexSQLProvider2008.GetColumnsForIndexReader(rowsetID))
            {
                while (reader.Read())
                {
                    SysHobtColumn col = m_indexSQLProvider2008.GetHobtColumn(reader, tempDefaultTypeInformation);
                    // For a clustered index, non-key (ordkey 0) columns are dropped; for other
                    // indexes every rowset column is kept.
                    if (!(col.ordkey == 0 && clusteredIndex))
                    {
                        colsForIndex.Add(col);
                    }
                }
            }
            return colsForIndex.ToArray();
        }
    }
}
