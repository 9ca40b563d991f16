/*
 * Supplies the raw catalog queries that the index logic needs, each run against the system-table
 * store and returned as an open data reader. The caller reads rows by column position and must
 * dispose the reader, as IndexProvider does with using blocks, so the column order in each SELECT
 * is part of the contract. Nothing is cached, and every call builds and executes a new command.
 */
using System.Data;
using System.Data.Common;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
    internal sealed class IndexProviderSQL2005 : IIndexSQLProvider2005
    {
        /// <summary>
        /// Store whose CreateCommand backs every query here; it is set once in the constructor.
        /// </summary>
        readonly ISysTableStore m_SysTableStore;

        internal IndexProviderSQL2005(ISysTableStore sysTableStore)
        {
            m_SysTableStore = sysTableStore;
        }

        /// <summary>
        /// Returns the object's sysiscols rows with idminor fixed at 1. IndexProvider reads status,
        /// tinyprop1 and intprop from positions 1 to 3, and tests bit 4 of status for descending
        /// order.
        /// </summary>
        public IDataReader GetFullKeysForClusteredReader1(uint objectID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"SELECT subid, status, tinyprop1, intprop FROM sysiscols WHERE idmajor=@idMajor AND idminor=@idMinor;";
                SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", 1);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Uses the same column list as GetColumnsForIndexReader, so one SysHobtColumn constructor
        /// reads both. It keeps only rows with a nonzero ordkey, which are the columns taking part
        /// in the key, and it sets no row order.
        /// </summary>
        public IDataReader GetFullKeysForClusteredReader2(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"SELECT 
                        h.hobtid, 
                        h.hobtcolumnid, 
                        h.status, 
                        h.ordkey, 
                        h.xtype, 
                        h.length, 
                        h.prec, 
                        h.scale, 
                        h.collationid, 
                        h.offsetleaf, 
                        h.offsetint, 
                        h.bitposleaf, 
                        h.bitposint, 
                        h.nullbitleaf, 
                        h.nullbitint
                      FROM syshobtcolumns h
                      WHERE h.hobtid=@hobtID AND h.ordkey!=0";
                SysTableStoreBase.AddParamWithValue(cmd, "@hobtID", rowsetID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns every column of the hobt as ordkey then hobtcolumnid. GetBaseMaxOrdKey keeps the
        /// pairs whose ordkey is above zero and tracks the largest ordkey seen, so an all-zero hobt
        /// yields 0.
        /// </summary>
        public IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"
                            SELECT 
                                h.ordkey, 
                                h.hobtcolumnid 
                            FROM syshobtcolumns h
                            WHERE h.hobtid=@hobtid;";
                SysTableStoreBase.AddParamWithValue(cmd, "@hobtid", rowsetID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns rowset column ID and hobt column ID pairs, which the caller loads into a map
        /// keyed by the rowset column ID.
        /// </summary>
        public IDataReader GetRowsetColumnsMap(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = @"SELECT rowsetcolid, hobtcolid FROM sysrowsetcolumns WHERE rowsetid=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", rowsetID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns all columns of the hobt, including those with ordkey 0, sorted by hobtcolumnid
        /// so they come back in physical column order.
        /// </summary>
        public IDataReader GetColumnsForIndexReader(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"SELECT 
                            h.hobtid, 
                            h.hobtcolumnid, 
                            h.status, 
                            h.ordkey, 
                            h.xtype, 
                            h.length, 
                            h.prec, 
                            h.scale, 
                            h.collationid, 
                            h.offsetleaf, 
                            h.offsetint, 
                            h.bitposleaf, 
                            h.bitposint, 
                            h.nullbitleaf, 
                            h.nullbitint
                      FROM syshobtcolumns h
                      WHERE h.hobtid=@hobtID
                      ORDER BY h.hobtcolumnid;";
                SysTableStoreBase.AddParamWithValue(cmd, "@hobtID", rowsetID);
                return cmd.ExecuteReader();
            }
        }
    }
}
