using System.Data;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    internal class TypeInformation
    {
        /// <summary>length of sys data type</summary>
        public int length;

        /// <summary>precision of sys data type</summary>
        public byte prec;

        /// <summary>decimal places to right of decimal point of sys data type</summary>
        public byte scale;
    }

    internal sealed class IndexProviderSQL2008 : IIndexSQLProvider2008
    {
        private readonly ISysTableStore m_SysTableStore;

        internal IndexProviderSQL2008(ISysTableStore sysTableStore)
        {
            m_SysTableStore = sysTableStore;
        }

        /// <summary>
        /// Gets the reader for the objectID of a clustered HoBT required in Katmai
        /// </summary>
        /// <returns>The reader</returns>
        public IDataReader GetFullKeysForClusteredReader1(uint objectID)
        {
            // The command is disposed on return while the caller owns the reader, so the reader
            // must stay valid after its command is disposed.
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = "SELECT subid, status, tinyprop1, intprop FROM sysiscols WHERE idmajor=@idMajor AND idminor=@idMinor;";
                SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);
                // idminor 1 selects the clustered index of the object.
                SysTableStoreBase.AddParamWithValue(cmd, "@idMinor", 1);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// SQL wrapper for max value of ordkey for the given rowset.
        /// </summary>
        public IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = "SELECT ordkey, hbcolid FROM sysrscols WHERE rsid=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", rowsetID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Gets the reader for the sysrscols table
        /// </summary>
        /// <returns>The reader</returns>
        public IDataReader GetRowsetColumnsReader(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = "SELECT rscolid, hbcolid FROM sysrscols WHERE rsid=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", rowsetID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Gets the reader to obtain default type information records from sysscalartypes records.
        /// </summary>
        public IDataReader DefaultTypeInformationReader()
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = "SELECT xtype, length, prec, scale FROM sysscalartypes ORDER BY xtype";
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Gets the reader for the columns contributing to an index in Katmai
        /// </summary>
        public IDataReader GetColumnsForIndexReader(ulong rowsetID)
        {
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"SELECT 
                                    src.rsid as hobtid,
                                    src.hbcolid as hobtcolumnid,
                                    src.status as status,
                                    src.ordkey as ordkey,
                                    src.offset as offset,
                                    src.bitpos as bitpos,
                                    src.nullbit as nullbit,
                                    src.ti as typeinfo,
                                    src.cid as collationid
                                FROM sysrscols AS src
                                WHERE src.rsid = @rowsetID
                                ORDER BY src.hbcolid";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", rowsetID);

                return cmd.ExecuteReader();
            }
        }

        public SysHobtColumn GetHobtColumn(IDataReader reader, TypeInformation[] defaultTypeInformation)
        {
            return SysHobtColumn.FromKatmaiRecord(reader, defaultTypeInformation);
        }
    }
}
