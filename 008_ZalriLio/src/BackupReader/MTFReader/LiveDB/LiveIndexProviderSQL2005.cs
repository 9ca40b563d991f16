/*
 * Answers index-metadata queries against a running server using catalog views. Each method builds
 * a parameterised SqlCommand and returns its open reader, which the caller must consume and
 * dispose. The command itself is disposed when the method returns. Several queries report a column
 * number that is leaf_null_bit when nonzero and partition_column_id otherwise, which matches the
 * numbering of the live HoBT schema queries. The index-column readers also encode per-column flags
 * as a bitmask.
 */
using System.Data;
using System.Data.SqlClient;

using ZalriLio.BackupReader.MTFReader.SQL2005;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
	internal sealed class LiveIndexProviderSQL2005 : IIndexSQLProvider2005
	{
		/// <summary>
		/// The one connection every query in this class runs on.
		/// </summary>
		private readonly SqlConnection m_Conn;
		internal LiveIndexProviderSQL2005(SqlConnection conn)
		{
			m_Conn = conn;
		}

		/// <summary>
		/// Lists the clustered-index (index_id 1) columns of an object. status is 4 for a
		/// descending key and 0 otherwise. The object ID is passed as an int.
		/// </summary>
		public IDataReader GetFullKeysForClusteredReader1(uint objectID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText = @"SELECT 
                                        ic.index_column_id,
                                        (CASE WHEN ic.is_descending_Key=1 THEN 4 ELSE 0 END) AS status,
                                        CAST(ic.key_ordinal AS int),
                                        ic.column_id
                                    FROM sys.index_columns ic
                                    WHERE object_id=@objectID AND index_id=1";
				SysTableStoreBase.AddParamWithValue(command, "@objectID", (int)objectID);
				return command.ExecuteReader();
			}
		}
		/// <summary>
		/// Returns only key columns of the rowset, dropping rows with key_ordinal 0. status adds 1
		/// for descending, 2 for uniquifier, 8 for filestream, 16 for anti-matter and 32 for not
		/// nullable. For example, a descending, non-nullable key gives 33.
		/// </summary>
		public IDataReader GetFullKeysForClusteredReader2(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText =
					@" SELECT
                            ipc.partition_id,
                            (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END),
                            (CASE WHEN ipc.is_descending_key = 1 THEN 1 ELSE 0 END) +
                            (CASE WHEN ipc.is_uniqueifier = 1 THEN 2 ELSE 0 END) +
                            (CASE WHEN ipc.is_filestream = 1 THEN 8 ELSE 0 END) +
                            (CASE WHEN ipc.is_anti_matter = 1  THEN 16 ELSE 0 END) +
                            (CASE WHEN ipc.is_nullable = 0 THEN 32 ELSE 0 END) AS status,
                            CAST(ipc.key_ordinal AS int),
                            CAST(ipc.system_type_id AS int),
                            CAST(ipc.max_length AS int),
                            ipc.precision,
                            ipc.scale,
                            ipc.collation_name, 
                            CAST(ipc.leaf_offset AS int),
                            CAST(ipc.internal_offset AS int),
                            ipc.leaf_bit_position,
                            ipc.internal_bit_position,
                            CAST(ipc.leaf_null_bit AS int),
                            CAST(ipc.internal_null_bit AS int)
                        FROM sys.system_internals_partition_columns ipc
                        WHERE ipc.partition_id = @rowsetID AND ipc.key_ordinal!=0
                    ";
				// The ulong ID is passed as a long parameter.
				SysTableStoreBase.AddParamWithValue(command, "@rowsetID", (long)rowsetID);
				return command.ExecuteReader();
			}
		}
		/// <summary>
		/// Pairs each column's key_ordinal with its column number. There is no key_ordinal filter,
		/// so rows with key_ordinal 0 are included.
		/// </summary>
		public IDataReader GetBaseMaxOrdKeyReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText =
					@"
                            SELECT 
                                CAST(ipc.key_ordinal AS int), 
                                (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END)
                            FROM sys.system_internals_partition_columns ipc
                            WHERE ipc.partition_id = @rowsetID";
				SysTableStoreBase.AddParamWithValue(command, "@rowsetID", (long)rowsetID);
				return command.ExecuteReader();
			}
		}

		/// <summary>
		/// Maps partition_column_id to the column number the other queries use. The two match when
		/// leaf_null_bit is 0. For example, column 3 with leaf_null_bit 5 gives the pair (3, 5).
		/// </summary>
		public IDataReader GetRowsetColumnsMap(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText =
					@"SELECT 
                                        ipc.partition_column_id, 
                                        (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END) 
                                    FROM sys.system_internals_partition_columns ipc 
                                    WHERE ipc.partition_id = @rowsetID;";
				SysTableStoreBase.AddParamWithValue(command, "@rowsetID", (long)rowsetID);
				return command.ExecuteReader();
			}
		}
		/// <summary>
		/// Uses the same columns and status bitmask as GetFullKeysForClusteredReader2, but covers
		/// every column of the rowset, ordered by partition_column_id.
		/// </summary>
		public IDataReader GetColumnsForIndexReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText =
					@"SELECT 
                            ipc.partition_id,
                            (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END),
                            (CASE WHEN ipc.is_descending_key = 1 THEN 1 ELSE 0 END) +
                            (CASE WHEN ipc.is_uniqueifier = 1 THEN 2 ELSE 0 END) +
                            (CASE WHEN ipc.is_filestream = 1 THEN 8 ELSE 0 END) +
                            (CASE WHEN ipc.is_anti_matter = 1 THEN 16 ELSE 0 END) +
                            (CASE WHEN ipc.is_nullable = 0 THEN 32 ELSE 0 END) AS status,
                            CAST(ipc.key_ordinal AS int),
                            CAST(ipc.system_type_id AS int),
                            CAST(ipc.max_length AS int),
                            ipc.precision,
                            ipc.scale,
                            ipc.collation_name, 
                            CAST(ipc.leaf_offset AS int),
                            CAST(ipc.internal_offset AS int),
                            ipc.leaf_bit_position,
                            ipc.internal_bit_position,
                            CAST(ipc.leaf_null_bit AS int),
                            CAST(ipc.internal_null_bit AS int)
					  FROM sys.system_internals_partition_columns ipc
					  WHERE ipc.partition_id = @rowsetID
					  ORDER BY ipc.partition_column_id";
				SysTableStoreBase.AddParamWithValue(command, "@rowsetID", (long)rowsetID);
				return command.ExecuteReader();
			}
		}
	}
}
