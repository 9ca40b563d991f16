/*
 * Gets a HoBT's column layout and first IAM page from a running SQL Server, for the base class's
 * CreateSchema to consume. This variant also returns column names and an in-row length. It joins
 * to partitions and columns, and keeps only rows whose partition has index_id 0 or 1.
 */
using System.Data.SqlClient;
using System.Data;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    internal class LiveHobtSchema2008 : LiveHobtSchemaBase
    {
        public LiveHobtSchema2008(SQLVersion version, SqlConnection conn, AllocUnitID rowsetID, int defaultCollationID)
            : base(version, conn)
        {
            // Runs after the base constructor has set m_Conn and the version, which both overrides
            // below rely on.
            CreateSchema(rowsetID, defaultCollationID);
        }


		protected override System.Data.IDataReader GetHobtColumnReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				// Columns are ordered to match the ordinals CreateSchema reads. The name comes
				// from sys.columns, matched by column ID and owning object. maxinrowlen is 0 when
				// it equals max_length. For example, 8000 and 8000 gives 0, while a max_length of
				// -1 with an in-row length of 8000 gives 8000.
				command.CommandText =
                    @"SELECT
                        (CASE WHEN spc.leaf_null_bit = 0 THEN spc.partition_column_id ELSE spc.leaf_null_bit END),
                        spc.leaf_offset AS offset,
                        spc.leaf_null_bit AS nullbit,
                        spc.leaf_bit_position AS bitpos,
                        sc.name as name,
                        spc.system_type_id as xtype,
                        spc.max_length as length,
                        spc.precision as precision,
                        spc.scale as scale,
                        spc.collation_name as collation_name,
                        (CASE spc.max_inrow_length WHEN spc.max_length THEN 0 ELSE spc.max_inrow_length END) as maxinrowlen
                     from sys.system_internals_partition_columns spc
                     left join sys.partitions sp on sp.partition_id = spc.partition_id
                     left join sys.columns sc on sc.column_id = spc.partition_column_id and sc.object_id = sp.object_id
                     where spc.partition_id = @allocation_unit_id  and sp.index_id <= 1 
                     ORDER BY (CASE WHEN spc.leaf_null_bit = 0 THEN spc.partition_column_id ELSE spc.leaf_null_bit END)
                        ";
				// The ulong ID is passed as a long parameter.
				SysTableStoreBase.AddParamWithValue(command, "@allocation_unit_id", (long)rowsetID);
				return command.ExecuteReader();
			}
		}

		/// <summary>
		/// Same query as the 2005 variant: the first IAM page as BINARY(6) plus the unit ID, for
		/// type-1 units. CreateSchema uses only the first row.
		/// </summary>
		protected override System.Data.IDataReader GetIAMReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				command.CommandText = @"
                                select 
                                    CAST(iau.first_iam_page AS BINARY(6)), 
                                    iau.allocation_unit_id  
                                from sys.system_internals_allocation_units iau
                                where iau.container_id = @containerID and type=1";
				SysTableStoreBase.AddParamWithValue(command, "@containerID", (long)rowsetID);
				return command.ExecuteReader();
			}
		}
    }
}
