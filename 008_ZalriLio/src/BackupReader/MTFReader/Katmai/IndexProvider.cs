/*
 * Supplies SQL Server 2008 index metadata to Katmai2K5IndexProviderBase. IndexProviderSQL2008
 * holds each system-table query and returns an open IDataReader, which the caller must dispose.
 * IndexProvider reads those readers inside using blocks to build rowset column maps, a base
 * rowset's highest ordinal key, per-index column lists and the full key columns of a clustered
 * index. A table of default length, precision and scale per xtype is loaded once, on first use,
 * and passed to SysHobtColumn.FromKatmaiRecord for every column row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai
{
    /// <summary>
    /// Default length, precision and scale for one xtype, filled from sysscalartypes.
    /// </summary>
    internal class TypeInformation
    {
        public int   length;
        public byte  prec;
        public byte  scale;
    }

    /// <summary>
    /// Keeping the SQL behind IIndexSQLProvider2008 lets IndexProvider take any implementation
    /// through its second constructor.
    /// </summary>
    internal sealed class IndexProviderSQL2008 : IIndexSQLProvider2008
    {
        private readonly ISysTableStore m_SysTableStore;

        internal IndexProviderSQL2008(ISysTableStore sysTableStore)
        {
            m_SysTableStore = sysTableStore;
        }

        /// <summary>
        /// Returns the sysiscols rows for idminor 1 of the object. GetFullKeysForClusteredIndex
        /// reads ordinal 3 (intprop) as its lSubID, ordinal 1 as status and ordinal 2 as tinyprop1.
        /// </summary>
        public IDataReader GetFullKeysForClusteredReader1(uint objectID)
        {
            using (IDbCommand command1 = m_SysTableStore.CreateCommand())
            {
                command1.CommandText =
                    @"SELECT subid, status, tinyprop1, intprop FROM sysiscols WHERE idmajor=@idMajor AND idminor=@idMinor;";
                SysTableStoreBase.AddParamWithValue(command1, "@idMajor", objectID);
                SysTableStoreBase.AddParamWithValue(command1, "@idMinor", (int) 1);
                return command1.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns every sysrscols row of the rowset; GetBaseMaxOrdKey does the filtering.
        /// </summary>
        public IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID)
        {
            using (IDbCommand command = m_SysTableStore.CreateCommand())
            {
                command.CommandText = @"SELECT ordkey, hbcolid FROM sysrscols WHERE rsid=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(command, "@rowsetID", rowsetID);
                return command.ExecuteReader();
            }
        }

        public IDataReader GetRowsetColumnsReader(ulong rowsetID)
        {
            using (IDbCommand command = m_SysTableStore.CreateCommand())
            {
                command.CommandText = @"SELECT rscolid, hbcolid FROM sysrscols WHERE rsid=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(command, "@rowsetID", rowsetID);
                return command.ExecuteReader();
            }
        }

        /// <summary>
        /// One row per scalar type. DefaultTypeInformation stores each row at the index equal to
        /// its xtype, so the sort order does not affect the result.
        /// </summary>
        public IDataReader DefaultTypeInformationReader()
        {
            using (var typeCommand = m_SysTableStore.CreateCommand())
            {
                typeCommand.CommandText = "SELECT xtype, length, prec, scale FROM sysscalartypes ORDER BY xtype";
                return typeCommand.ExecuteReader();
            }
        }

        /// <summary>
        /// One row per column of the rowset, in hbcolid order. GetColumnsForIndex passes the
        /// reader, positioned on each row, to GetHobtColumn.
        /// </summary>
        public IDataReader GetColumnsForIndexReader(ulong rowsetID)
        {
            using (var command = m_SysTableStore.CreateCommand())
            {
                command.CommandText =
                    @"SELECT 
                                    src.rsid as hobtid,
                                    src.hbcolid as hobtcolumnid,
                                    src.status as status,
                                    src.ordkey as ordkey,
                                    src.offset as offset,
                                    src.bitpos as bitpos,
                                    src.nullbit as nullbit,
                                    src.maxinrowlen as maxinrowlen,
                                    src.ti as typeinfo,
                                    src.cid as collationid
                                FROM sysrscols AS src
                                WHERE src.rsid = @rowsetID
                                ORDER BY src.hbcolid";
                SysTableStoreBase.AddParamWithValue(command, "@rowsetID", rowsetID);
                return command.ExecuteReader();
            }
        }

        public SysHobtColumn GetHobtColumn(IDataReader reader, TypeInformation[] defaultTypeInformation)
        {
            return SysHobtColumn.FromKatmaiRecord(reader, defaultTypeInformation);
        }
    }

    /// <summary>
    /// Uses the page and schema provider fields of the base class and the two SQL providers to
    /// answer the base class's overridden queries.
    /// </summary>
    internal class IndexProvider : Katmai2K5IndexProviderBase
    {
        /// <summary>
        /// Stays null until DefaultTypeInformation is first read; after that the same array is
        /// reused.
        /// </summary>
        private TypeInformation[] m_DefaultTypeInformation = null;
        private readonly IIndexSQLProvider2008 m_indexSQLProvider2008;

        /// <summary>
        /// Chains to the injecting constructor, which already sets both provider fields, using
        /// default SQL providers built on the same store.
        /// </summary>
        public IndexProvider(IPageProvider pageProvider, ISchemaProvider schemaProvider, ISysTableStore sysTableStore)
            : this(new Katmai2k5CommonSQLProvider(sysTableStore), new IndexProviderSQL2008(sysTableStore), pageProvider, schemaProvider)
        {
            m_PageProvider = pageProvider;
            m_SchemaProvider = schemaProvider;
        }

        public IndexProvider(IIndexSQLProvider indexSQLProvider, IIndexSQLProvider2008 indexSQLProvider2008, IPageProvider pageProvider, ISchemaProvider schemaProvider)
            : base(indexSQLProvider)
        {
            m_indexSQLProvider2008 = indexSQLProvider2008;
            m_PageProvider = pageProvider;
            m_SchemaProvider = schemaProvider;
        }

        /// <summary>
        /// Maps each clustered key column's hbcolid back to its rscolid. It then finds the
        /// sysiscols row whose intprop equals that rscolid and sets uniquify from bit 4 of that
        /// row's status. For example, status 6 gives 6 &amp; 4 = 4, so the column is uniquified;
        /// status 3 gives false.
        /// </summary>
        protected override IIndexKeyColumn[] GetFullKeysForClusteredIndex(uint objectID, UInt64 rowsetID)
        {
            BijectiveMap<int, int> baseOrdKeyToHobtColID = GetRowsetColumnsMap(rowsetID);
            int count = baseOrdKeyToHobtColID.Count;
            var fullKeyHobtColIDs = new Dictionary<int, int>(count);
            var fullKeyLocalToBasehobtColIDsMap = new BijectiveMap<int, int>(count);

            using (IDataReader fkr = m_indexSQLProvider2008.GetFullKeysForClusteredReader1(objectID))
            {
                while (fkr.Read())
                {
                    int lSubID = fkr.GetInt32(3);
                    int lStatus = fkr.GetInt32(1);
                    int lTinyProp1 = fkr.GetInt32(2);
                    // Both maps are keyed by tinyprop1; Dictionary.Add throws ArgumentException if
                    // two rows share one.
                    fullKeyHobtColIDs.Add(lTinyProp1, lStatus);
                    fullKeyLocalToBasehobtColIDsMap.Add(lTinyProp1, lSubID);
                }
            }

            var full_keys = new List<IIndexKeyColumn>(count);

            // Passing true leaves out columns with ordkey 0, so only key columns get an
            // IndexKeyCol.
            foreach (SysHobtColumn col in this.GetColumnsForIndex(rowsetID, true))
            {
                int rowsetColumnID = baseOrdKeyToHobtColID.GetKey(col.hobtColumnID);
                int ordKey = col.ordkey;
                bool uniquify;
                if (fullKeyLocalToBasehobtColIDsMap.ContainsValue(rowsetColumnID)) // should be guaranteed but must check or will get exception
                {
                    // The lookup runs backwards: from rscolid to the matching tinyprop1, then from
                    // tinyprop1 to that row's status.
                    uniquify = (fullKeyHobtColIDs[fullKeyLocalToBasehobtColIDsMap.GetKey(rowsetColumnID)] & 4) > 0; // if bit not set, is null or zero
                }
                else
                {
                    uniquify = false;
                }

                // ordKey is passed twice, as the first argument and again before maxInRowLen; the
                // other boolean flags are fixed at false.
                var keyColumn = new IndexKeyCol(
                    ordKey, rowsetColumnID, col.hobtColumnID,
                    col.offsetLeaf, col.offsetInt,
                    col.length, false /* does not need to be there */, uniquify, false, (BackupSqlType)col.xtype, col.nullBitLeaf,
                    col.nullBitInt, col.prec, col.scale, col.bitPosLeaf, col.bitPosInt,
                    col.collationID, ordKey, col.maxInRowLen
                );
                full_keys.Add(keyColumn);
            }
            return full_keys.ToArray();
        }


        /// <summary>
        /// Maps rscolid (key) to hbcolid (value) for every column of the rowset.
        /// </summary>
        protected override BijectiveMap<int, int> GetRowsetColumnsMap(UInt64 rowsetID)
        {
            var baseOrdKeyToHobtColID = new BijectiveMap<int, int>();
            using (IDataReader rr = m_indexSQLProvider2008.GetRowsetColumnsReader(rowsetID))
            {
                while (rr.Read())
                {
                    baseOrdKeyToHobtColID.Add(
                        rr.GetInt32(0), //rscolid
                        rr.GetInt32(1) //hbcolid
                        );
                }
            }
            return baseOrdKeyToHobtColID;
        }

        /// <summary>
        /// Modifies the caller's map by adding only rows whose ordkey is positive, and returns the
        /// largest ordkey seen, or 0 if none is positive. For example, ordkeys 0, 2 and 1 add two
        /// pairs and return 2.
        /// </summary>
        protected override int GetBaseMaxOrdKey(BijectiveMap<int, int> baseOrdKeyToHobtColID, UInt64 baseRowsetID)
        {
            int baseMaxOrdKey = 0;
            using (IDataReader reader = m_indexSQLProvider2008.GetBaseMaxOrdKeyReader(baseRowsetID))
            {
                while (reader.Read())
                {
                    int ordKey = reader.GetInt32(0);
                    if (ordKey > 0)
                    {
                        baseOrdKeyToHobtColID.Add(ordKey, reader.GetInt32(1));
                    }
                    if (ordKey > baseMaxOrdKey)
                    {
                        baseMaxOrdKey = ordKey;
                    }
                }
            }
            return baseMaxOrdKey;
        }

        internal TypeInformation[] DefaultTypeInformation
        {
            get
            {
                if (m_DefaultTypeInformation == null)
                {
                    // 256 slots cover every value of the byte read as xtype; types absent from
                    // sysscalartypes stay null.
                    m_DefaultTypeInformation = new TypeInformation[256];
                    using (IDataReader typeReader = m_indexSQLProvider2008.DefaultTypeInformationReader())
                    {
                        while (typeReader.Read())
                        {
                            Byte xtype = typeReader.GetByte(0);
                            m_DefaultTypeInformation[xtype] = new TypeInformation();
                            // Read as Int16 and widened to int.
                            m_DefaultTypeInformation[xtype].length = typeReader.GetInt16(1);
                            m_DefaultTypeInformation[xtype].prec = typeReader.GetByte(2);
                            m_DefaultTypeInformation[xtype].scale = typeReader.GetByte(3);
                        }
                    }
                }

                return m_DefaultTypeInformation;
            }
        }

        /// <summary>
        /// With clusteredIndex false every column row is returned; with true, rows with ordkey 0
        /// are dropped.
        /// </summary>
        protected override SysHobtColumn[] GetColumnsForIndex(UInt64 rowsetID, bool clusteredIndex)
        {
            var columns = new List<SysHobtColumn>(10);
            TypeInformation[] defaultTypeInformation = DefaultTypeInformation;
            using (IDataReader columnReader = m_indexSQLProvider2008.GetColumnsForIndexReader(rowsetID))
            {
                while (columnReader.Read())
                {
                    SysHobtColumn column = m_indexSQLProvider2008.GetHobtColumn(columnReader, defaultTypeInformation);
                    if (column.ordkey != 0 || !clusteredIndex)
                    {
                        columns.Add(column);
                    }
                }
            }
            return columns.ToArray();
        }
    }
}
