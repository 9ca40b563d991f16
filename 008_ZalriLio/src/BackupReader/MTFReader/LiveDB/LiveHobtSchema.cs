using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.LiveDB;
/// <summary>
///     Represents a HoBT schema that uses dynamic SQL to determine layout from a live database.
/// </summary>
internal sealed class LiveHobtSchema : HobtSchema
{
    private readonly IDbConnection m_Conn;
    private IHobtColumn[] m_FixedColumns;
    private IHobtColumn[] m_VariableColumns;
    private IHobtColumn[] m_SparseColumns;
    private int m_ColCount;

    /// <summary>
    ///     Constructs a new instance of the <see cref="LiveHobtSchema" /> class.
    /// </summary>
    /// <param name="conn">The connection to use to query schema metadata</param>
    /// <param name="rowsetID">The container ID to load schema metadata for</param>
    /// <param name="defaultCollationID">The default collation for this database</param>
    public LiveHobtSchema(IDbConnection conn, AllocUnitID rowsetID, int defaultCollationID)
    {
        // The connection is checked before use; CreateSchema runs queries during construction, so
        // the connection must already be usable here.
        if (conn == null)
        {
            throw new ArgumentNullException("conn");
        }

        m_Conn = conn;
        CreateSchema(rowsetID, defaultCollationID);
    }

    /// <param name="rowsetID">The rowset to work on</param>
    /// <param name="defaultCollationID">The database default collation ID</param>
    private void CreateSchema(AllocUnitID rowsetID, int defaultCollationID)
    {
        var fixedColumns = new List<IHobtColumn>();
        var variableColumns = new List<IHobtColumn>();
        var sparseColumns = new List<IHobtColumn>();

        // Result columns are read by ordinal, so their order must match the SELECT list in
        // GetHobtColumnReader.
        using (var rdr = GetHobtColumnReader(rowsetID.auID))
        {
            m_ColCount = 0;
            while (rdr.Read())
            {
                // construct a temporary column with known data 

                var colname = rdr.IsDBNull(4) ? null : rdr.GetString(4);

                // Column 0 is the null bit when it is non-zero and the partition column ID
                // otherwise, and it becomes colNum.
                var col = new HobtColumn(
                    rdr.GetInt32(0),                                   // column id 
                    rdr.GetInt16(1),                                   // offset 
                    rdr.GetInt16(6),                                   // length 
                    (BackupSqlType)rdr.GetByte(5),                     // type
                    colname,                                           // column name
                    rdr.GetByte(7),                                    // column prec
                    rdr.GetByte(8),                                    // column scale
                    rdr.GetByte(3),                                    // bitposition
                    rdr.GetInt16(2),                                   // nullbit
                    rdr.IsDBNull(9) ? defaultCollationID : global::ZalriLio.BackupReader.Collation.Collations.GetCollationIdFromName(rdr.GetString(9)), // collationInfo
                    null);                                              // name - no longer needed as it is in the data
                // keep track of how many columns there are 
                if (col.colNum > m_ColCount)
                {
                    // The column count is the highest column number seen, not the number of rows
                    // read.
                    m_ColCount = col.colNum;
                }

                // The sign of the leaf offset gives the storage kind: positive means fixed,
                // negative means variable, and zero means sparse.
                if (col.Xoffset > 0)
                {
                    fixedColumns.Add(col);
                }
                else if (col.Xoffset < 0)
                {
                    // A variable column numbered 0 is taken as the uniquifier; it adds one to the
                    // column count after the loop.
                    if (col.colNum == 0)
                    {
                        m_HasUniquifier = true;
                    }

                    variableColumns.Add(col);
                }
                else if (col.Xoffset == 0)
                {
                    // sparse column
                    sparseColumns.Add(col);
                }
            }

            // This runs once after all rows are read, so the uniquifier adds exactly one column
            // however many rows carry it.
            if (m_HasUniquifier)
            {
                m_ColCount++;
            }
        }

        m_FixedColumns = fixedColumns.ToArray();
        m_VariableColumns = variableColumns.ToArray();
        m_SparseColumns = sparseColumns.ToArray();

        using (var rdr = GetIAMReader(rowsetID.auID))
        {
            // No row means the HoBT has no in-row allocation unit, and construction fails with no
            // schema returned.
            if (!rdr.Read())
            {
                throw new ApplicationException(string.Format("Couldn't locate entry for HoBT {0} in allocations table", rowsetID));
            }

            var buf = new byte[6];
            // first_iam_page is cast to 6 bytes in the query, matching the buffer size that
            // PageAndFileID parses.
            rdr.GetBytes(0, 0, buf, 0, buf.Length);
            FirstIAM = new PageAndFileID(buf, 0);
            // AllocUnitID is replaced with the real allocation unit ID from the view, not the
            // rowset ID that was passed in.
            AllocUnitID = new AllocUnitID((ulong)rdr.GetInt64(1));
        }
    }

    /// <summary>
    ///     The list of fixed columns in the rowset. Fixed columns are the ones that always exist and are non null, hence always
    ///     take up space in the page.
    /// </summary>
    public override IHobtColumn[] FixedColumns => m_FixedColumns;

    /// <summary>
    ///     The list of variable columns in the rowset. Variable columns are always non null, but their length can vary from
    ///     0 up to a given maximum value.
    /// </summary>
    public override IHobtColumn[] VariableColumns => m_VariableColumns;

    /// <summary>
    ///     Information about the columns in the rowset. These are always optional and may or may not be stored with the
    ///     information in the page.
    /// </summary>
    public override IHobtColumn[] SparseColumns => m_SparseColumns;

    /// <summary>
    ///     Gets the number of columns in the HOBT: the highest column number, plus one when there is a uniquifier.
    /// </summary>
    public override int ColumnCount => m_ColCount;

    /// <summary>
    ///     Opens a data reader on the column information in the sys.system_internals_partition_columns system view in SQL
    ///     Server.
    /// </summary>
    /// <param name="rowsetID">The rowset whose information to look up.</param>
    /// <returns>An opened IDataReader</returns>
    private IDataReader GetHobtColumnReader(ulong rowsetID)
    {
        using (var cmd = m_Conn.CreateCommand())
        {
            // Rows are ordered by the same expression as the first column, so columns come back
            // sorted by null bit, or by partition column ID when the null bit is 0. sp.index_id <=
            // 1 limits the rows to the heap or the clustered index.
            cmd.CommandText = @"SELECT
                        (CASE WHEN spc.leaf_null_bit = 0 THEN spc.partition_column_id ELSE spc.leaf_null_bit END),
                        spc.leaf_offset AS offset,
                        spc.leaf_null_bit AS nullbit,
                        spc.leaf_bit_position AS bitpos,
                        sc.name as name,
                        spc.system_type_id as xtype,
                        spc.max_length as length,
                        spc.precision as precision,
                        spc.scale as scale,
                        spc.collation_name as collation_name
                     from sys.system_internals_partition_columns spc
                     left join sys.partitions sp on sp.partition_id = spc.partition_id
                     left join sys.columns sc on sc.column_id = spc.partition_column_id and sc.object_id = sp.object_id
                     where spc.partition_id = @allocation_unit_id  and sp.index_id <= 1 
                     ORDER BY (CASE WHEN spc.leaf_null_bit = 0 THEN spc.partition_column_id ELSE spc.leaf_null_bit END)
                        ";
            SysTableStoreBase.AddParamWithValue(cmd, "@allocation_unit_id", (long)rowsetID);
            // The reader is returned after the command is disposed; the caller must dispose the
            // reader.
            return cmd.ExecuteReader();
        }
    }

    private IDataReader GetIAMReader(ulong rowsetID)
    {
        using (var cmd = m_Conn.CreateCommand())
        {
            // type=1 selects only the in-row data allocation unit for the container.
            cmd.CommandText = @"
                                select 
                                    CAST(iau.first_iam_page AS BINARY(6)), 
                                    iau.allocation_unit_id  
                                from sys.system_internals_allocation_units iau
                                where iau.container_id = @containerID and type=1";
            SysTableStoreBase.AddParamWithValue(cmd, "@containerID", (long)rowsetID);
            return cmd.ExecuteReader();
        }
    }
}
