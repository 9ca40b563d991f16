/*
 * Gets a HoBT's column layout and first IAM page by querying a running SQL Server's internal
 * catalog views. The base class's CreateSchema consumes the two readers. This variant selects no
 * column names, and it reports -1 for in-row length.
 */
using System.Data.SqlClient;
using System.Data;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    internal class LiveHobtSchema2005 : LiveHobtSchemaBase
    {
        public LiveHobtSchema2005(SQLVersion version, SqlConnection conn, AllocUnitID rowsetID, int defaultCollationID)
            : base(version, conn)
        {
            // By this point the base constructor has set m_Conn, which both reader overrides
            // called from CreateSchema rely on.
            CreateSchema(rowsetID, defaultCollationID);
        }

		protected override System.Data.IDataReader GetHobtColumnReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				// The column order must match the ordinals CreateSchema reads: 0 colid, 1 offset,
				// 2 null bit, 3 bit position, 4 name (always null here), 5 xtype, 6 length, 7
				// precision, 8 scale, 9 collation, 10 in-row length. A nonzero leaf_null_bit
				// stands in as the column number. For example, partition_column_id 3 with
				// leaf_null_bit 5 is reported as 5.
				command.CommandText = @"SELECT 
                            (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END), 
                            ipc.leaf_offset, 
                            ipc.leaf_null_bit, 
                            ipc.leaf_bit_position, 
                            null,
                            ipc.system_type_id, 
                            ipc.max_length,                             
                            ipc.precision, 
                            ipc.scale,       
                            ipc.collation_name,
                            -1 AS int
                      FROM sys.system_internals_partition_columns ipc 
                      WHERE ipc.partition_id=@allocation_unit_id 
                      ORDER BY (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END)";
				// The ulong ID is passed as a long parameter.
				SysTableStoreBase.AddParamWithValue(command, "@allocation_unit_id", (long)rowsetID);
				return command.ExecuteReader();
			}          
        }

		protected override System.Data.IDataReader GetIAMReader(ulong rowsetID)
		{
			using (SqlCommand command = m_Conn.CreateCommand())
			{
				// Returns the first IAM page as six bytes plus the unit ID, for type-1 units in
				// this container. CreateSchema reads only the first row.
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
