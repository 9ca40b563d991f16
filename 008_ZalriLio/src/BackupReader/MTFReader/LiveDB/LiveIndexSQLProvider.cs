/*
 * Runs the catalog-view queries that the base index provider needs against a live SQL Server
 * connection: index IDs, key columns, partitions with root pages, and per-index status flags. Each
 * method builds a command on the shared connection, binds the object and index IDs as signed int
 * and short, and returns the reader from ExecuteReader for the caller to read and dispose.
 * GetHasClusteredIndex is the one method that consumes its own result. Several queries rebuild
 * numeric status bits from the catalog's boolean flags so that callers can test them as bitmasks.
 */
using System.Data;
using ZalriLio.BackupReader;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    /// <summary>
    /// This class provides SQL to extract SysIndex information, and is intended to
    /// be used with a SQL Server source database.
    /// </summary>
    internal class LiveIndexSQLProvider : IIndexSQLProvider
    {
        private readonly IDbConnection m_Conn;

        /// <summary>
        /// Create a new IndexProviderSQL.
        /// </summary>
        /// <param name="conn">A connection to the source database</param>
        internal LiveIndexSQLProvider(IDbConnection conn)
        {
            m_Conn = conn;
        }



        #region IIndexSQLProvider implementations

        /// <summary>
        /// Lists only key columns, because the key_ordinal filter drops rows with ordinal 0. Rows
        /// come back in key order as column_id, key_ordinal and status (4 for descending, 16 for
        /// included).
        /// </summary>
        public IDataReader GetKeysReader(uint objectID, ushort indexID)
        {

            using (var cmd = m_Conn.CreateCommand())
            {
                string query = @"SELECT 
                                    ic.column_id,
                                    CAST(ic.key_ordinal AS int),
                                    (CASE WHEN ic.is_descending_Key=1 THEN 4 ELSE 0 END) +
                                    (CASE WHEN ic.is_included_column=1 THEN 16 ELSE 0 END) AS status
                                FROM sys.index_columns ic
                                WHERE ic.object_id=@objectID AND ic.index_id=@indexID AND (ic.key_ordinal!=0)
                                ORDER BY ic.key_ordinal";
                cmd.CommandText = query;

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                // indexID is bound as a 16-bit signed value, so an index ID above 32767 wraps
                // negative in the cast; for example, 32768 becomes -32768.
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", (short)indexID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns every index_id of the object in ascending order, so a heap's 0 or a clustered
        /// index's 1 comes first when present.
        /// </summary>
        public IDataReader GetIndexIDsReader(uint objectID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        i.index_id 
                                    FROM sys.indexes i
                                    WHERE i.object_id=@objectID   
                                    ORDER BY i.index_id;";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns name and then column_id, the reverse of the ID-first order the other readers
        /// use, with no guaranteed row order.
        /// </summary>
        public IDataReader GetColumnIDsReader(uint objectID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT
                                        c.name, 
                                        c.column_id 
                                    FROM sys.columns c
                                    WHERE c.object_id=@objectID;";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns partition_number and partition_id for each partition of the index, with no
        /// guaranteed order.
        /// </summary>
        public IDataReader GetRowsetIDsReader(uint objectID, ushort indexID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        p.partition_number, 
                                        p.partition_id 
                                    FROM sys.partitions p
                                    WHERE p.object_id=@objectID AND p.index_id=@indexID;";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", (short)indexID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// ExecuteScalar yields null when the query returns no row, so the result is true only if
        /// the object has an index with index_id 1.
        /// </summary>
        public bool GetHasClusteredIndex(uint objectID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 1 
                                    FROM sys.indexes i 
                                    WHERE i.object_id=@objectID AND i.index_id=1;";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                return (cmd.ExecuteScalar() != null);
            }
        }

        /// <summary>
        /// Packs the index flags into one status: ignore_dup_key 0x4, unique 0x8, padded 0x10,
        /// primary key 0x20, unique constraint 0x40, disabled 0x80 and hypothetical 0x100, plus
        /// 0x200 or 0x400 when row or page locks are NOT allowed. A unique primary key with default
        /// locking gives 0x8 + 0x20 = 0x28. The second column is the index type as int.
        /// </summary>
        public IDataReader GetIndexReader1(uint objectID, ushort indexID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        (CASE WHEN i.ignore_dup_key=1 THEN 0x4 ELSE 0 END) +
                                        (CASE WHEN i.is_unique=1 THEN 0x8 ELSE 0 END) +
                                        (CASE WHEN i.is_padded=1 THEN 0x10 ELSE 0 END) +
                                        (CASE WHEN i.is_primary_key=1 THEN 0x20 ELSE 0 END) +
                                        (CASE WHEN i.is_unique_constraint=1 THEN 0x40 ELSE 0 END) +
                                        (CASE WHEN i.is_disabled=1 THEN 0x80 ELSE 0 END) +
                                        (CASE WHEN i.is_hypothetical=1 THEN 0x100 ELSE 0 END) +
                                        (CASE WHEN i.allow_row_locks=0 THEN 0x200 ELSE 0 END) +
                                        (CASE WHEN i.allow_page_locks=0 THEN 0x400 ELSE 0 END) AS  status, 
                                        CAST(i.type AS int)
                                     FROM sys.indexes i
                                     WHERE i.object_id=@objectID AND i.index_id=@indexID";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", (short)indexID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Joins each partition of the index to its allocation unit of type 1 and returns
        /// partition_id, partition_number and root_page, in ascending partition_number order.
        /// </summary>
        public IDataReader GetIndexReader2(uint objectID, ushort indexID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        p.partition_id, 
                                        p.partition_number, 
                                        iau.root_page
                                    FROM sys.system_internals_allocation_units iau
                                    INNER JOIN sys.partitions p ON iau.container_id = p.partition_id
                                    WHERE p.object_id=@objectID AND p.index_id=@indexID AND iau.type=1
                                    ORDER BY p.partition_number";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", (short)indexID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Unlike GetKeysReader, keeps every row of sys.index_columns for the index, including
        /// included columns. It sets only the descending bit (4) in status, adds index_column_id as
        /// a fourth column, and leaves row order unspecified.
        /// </summary>
        public IDataReader GetFullKeysNonClusteredReader1(uint objectID, ushort indexID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                    ic.column_id,
                                    CAST(ic.key_ordinal AS int),
                                    (CASE WHEN ic.is_descending_Key=1 THEN 4 ELSE 0 END) AS status,
                                    ic.index_column_id
                                FROM sys.index_columns ic
                                WHERE ic.object_id=@objectID AND ic.index_id=@indexID";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", (short)indexID);

                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Reads key_ordinal and the descending bit (4) for every column of the object's clustered
        /// index (index_id 1); the reader is empty when there is no clustered index.
        /// </summary>
        public IDataReader GetFullKeysNonClusteredReader2(uint objectID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                    CAST(ic.key_ordinal AS int),
                                    (CASE WHEN ic.is_descending_Key=1 THEN 4 ELSE 0 END) AS status
                                FROM sys.index_columns ic
                                WHERE ic.object_id=@objectID AND ic.index_id=1";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                return cmd.ExecuteReader();
            }
        }
        #endregion
    }

}
