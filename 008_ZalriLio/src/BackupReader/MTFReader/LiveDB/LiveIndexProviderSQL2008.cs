/*
 * Issues catalog-view queries against a live SQL Server connection and returns data readers
 * describing clustered-index keys, partition columns and built-in types, for use by the
 * 2008-and-later index provider. Each query method creates a command on the shared connection,
 * binds its ID as a signed parameter, and returns the reader from ExecuteReader; the command is
 * disposed when the using block exits, and the caller must read and dispose the reader. Boolean
 * catalog flags are folded into integer status bitmasks inside the SQL. GetHobtColumn turns one
 * row of GetColumnsForIndexReader into a SysHobtColumn, so the two must keep the same column
 * order.
 */
using System.Data;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.MTFReader.SQL2008AndLater;
using ZalriLio.LogRescue.Engine.DBInternals;
using System.Data.Common;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    /// <summary>
    /// This class provides SQL to extract SQL2008-specific SysIndex information, 
    /// and is intended to be used with a SQL Server source database.
    /// </summary>
    internal sealed class LiveIndexProviderSQL2008 : MTFReader.SQL2008AndLater.IIndexSQLProvider2008
    {
        /// <summary>
        /// The constructor stores this connection without checking it, so a null connection only
        /// fails at the first CreateCommand.
        /// </summary>
        private readonly IDbConnection m_Conn;

        /// <summary>
        /// Create a new LiveIndexSQLProvider2008.
        /// </summary>
        /// <param name="conn">A connection to the source database.</param>
        internal LiveIndexProviderSQL2008(IDbConnection conn)
        {
            m_Conn = conn;
        }

        #region IIndexSQLProvider2008 Members

        /// <summary>
        /// Returns one row per column of the object's clustered index (index_id 1):
        /// index_column_id, a status of 4 for a descending key plus 16 for an included column (so
        /// both together give 20), key_ordinal as int, and column_id.
        /// </summary>
        public IDataReader GetFullKeysForClusteredReader1(uint objectID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        ic.index_column_id, 
                                        (CASE WHEN ic.is_descending_key=1 THEN 4 ELSE 0 END) +
                                        (CASE WHEN ic.is_included_column=1 THEN 16 ELSE 0 END) AS status, 
                                        CAST(ic.key_ordinal AS int), 
                                        ic.column_id     
                                    FROM sys.index_columns ic
                                    WHERE ic.object_id=@objectID AND ic.index_id=1";
                // objectID is cast to int to match the signed object_id column, so a value above
                // int.MaxValue wraps; for example, 4294967295 becomes -1.
                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Returns key_ordinal and a column number for each column of the partition. The column
        /// number is leaf_null_bit when that is non-zero and partition_column_id otherwise, so
        /// leaf_null_bit 3 gives 3, while leaf_null_bit 0 with partition_column_id 5 gives 5.
        /// </summary>
        public IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        CAST(pc.key_ordinal AS int), 
                                        (CASE WHEN pc.leaf_null_bit = 0 THEN pc.partition_column_id ELSE pc.leaf_null_bit END)
                                    FROM sys.system_internals_partition_columns pc
                                    WHERE pc.partition_id=@rowsetID";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", (long)rowsetID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Uses the same column-number rule as GetBaseMaxOrdKeyReader but pairs it with
        /// partition_column_id instead of key_ordinal; there is no ORDER BY, so the server decides
        /// the row order.
        /// </summary>
        public IDataReader GetRowsetColumnsReader(ulong rowsetID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                        pc.partition_column_id, 
                                        (CASE WHEN pc.leaf_null_bit = 0 THEN pc.partition_column_id ELSE pc.leaf_null_bit END)
                                    FROM sys.system_internals_partition_columns pc 
                                    WHERE pc.partition_id=@rowsetID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", (long)rowsetID);
                return cmd.ExecuteReader();
            }

        }

        /// <summary>
        /// Reads size, precision and scale for every type in sys.types, in ascending system_type_id
        /// order, and takes no parameters.
        /// </summary>
        public IDataReader DefaultTypeInformationReader()
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"  SELECT 
                            t.system_type_id, 
                            t.max_length, 
                            t.precision, 
                            t.scale 
                        FROM sys.types t 
                        ORDER BY t.system_type_id";
                return cmd.ExecuteReader();
            }

        }

        /// <summary>
        /// Returns the 15 columns that GetHobtColumn reads by ordinal, one row per partition column
        /// in partition_column_id order. The status packs replicated 1, dropped 2, logged for
        /// replication 4, descending 8, uniqueifier 16, filestream 32 and anti-matter 64, and adds
        /// 128 when the column is NOT nullable; a non-null descending key column gives 8 + 128 =
        /// 136.
        /// </summary>
        public IDataReader GetColumnsForIndexReader(ulong rowsetID)
        {
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                    pc.partition_id,
                                    (CASE WHEN pc.leaf_null_bit = 0 THEN pc.partition_column_id ELSE pc.leaf_null_bit END),
                                    (CASE WHEN pc.is_replicated = 1 THEN 1 ELSE 0 END) +
                                    (CASE WHEN pc.is_dropped = 1 THEN 2 ELSE 0 END) +
                                    (CASE WHEN pc.is_logged_for_replication = 1 THEN 4 ELSE 0 END) +
                                    (CASE WHEN pc.is_descending_key = 1 THEN 8 ELSE 0 END) +
                                    (CASE WHEN pc.is_uniqueifier = 1 THEN 16 ELSE 0 END) +
                                    (CASE WHEN pc.is_filestream = 1 THEN 32 ELSE 0 END) +
                                    (CASE WHEN pc.is_anti_matter = 1 THEN 64 ELSE 0 END) +
                                    (CASE WHEN pc.is_nullable = 0 THEN 128 ELSE 0 END) AS status,
                                    CAST(pc.key_ordinal AS int),
                                    CAST(pc.leaf_offset AS int),
                                    CAST(pc.internal_offset AS int),
                                    pc.leaf_bit_position,
                                    pc.internal_bit_position,
                                    pc.leaf_null_bit,
                                    pc.internal_null_bit,                    
                                    CAST(pc.max_length AS int),
                                    pc.precision,
                                    pc.scale,
                                    pc.collation_name,
                                    CAST(pc.system_type_id AS int)
                                FROM sys.system_internals_partition_columns pc
                                WHERE pc.partition_id = @rowsetID
                                ORDER BY pc.partition_column_id";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", (long)rowsetID);
                return cmd.ExecuteReader();
            }
        }

        /// <summary>
        /// Maps the current reader row by fixed ordinals, so adding or moving a column in the
        /// GetColumnsForIndexReader SELECT shifts every field after it, and each typed getter must
        /// match the type the query produces at that position.
        /// </summary>
        public SysHobtColumn GetHobtColumn(IDataReader reader, TypeInformation[] defaultTypeInformation)
        {
            // partition_id is read as a signed 64-bit value and reinterpreted as ulong for hobtid.
            var hobtColumn = new SysHobtColumn
                                 {
                                     hobtid = (ulong) reader.GetInt64(0),
                                     hobtColumnID = reader.GetInt32(1),
                                     status = reader.GetInt32(2),
                                     ordkey = reader.GetInt32(3),
                                     offsetLeaf = reader.GetInt32(4),
                                     offsetInt = reader.GetInt32(5),
                                     bitPosLeaf = reader.GetByte(6)
                                 };
            // The internal bit position is read from ordinal 7.
            hobtColumn.bitPosInt = reader.GetByte(7);
            hobtColumn.nullBitLeaf = reader.GetInt16(8);
            hobtColumn.nullBitInt = reader.GetInt16(9);
            hobtColumn.length = reader.GetInt32(10);
            hobtColumn.prec = reader.GetByte(11);
            hobtColumn.scale = reader.GetByte(12);
            // A null collation_name gives collation ID 0; any other name is translated through the
            // collation name lookup.
            hobtColumn.collationID = reader.IsDBNull(13) ? 0 : 
                            BackupReader.Collation.Collations.GetCollationIdFromName(reader.GetString(13));
            hobtColumn.xtype = reader.GetInt32(14);
            return hobtColumn;
        }
        #endregion
    }

}
