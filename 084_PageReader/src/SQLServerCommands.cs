/*
 * Reads SQL Server storage through an open connection. Catalog queries return object ids,
 * allocation units, root pages and column layouts. GetPage fetches one raw 8192-byte page by
 * parsing the hex dump that DBCC PAGE sends back as info messages. The ReadColumnValue overloads
 * decode fixed and variable columns from a row's bytes. A variable column flagged as off-row goes
 * through ReadBlobChain, which builds a BlobReader for each pointer, and BlobReader's pointer
 * nodes call ReadBlobChain again, so a blob tree is walked recursively with one GetPage per node.
 */
namespace ZalriLio.SqlPrompt.PageReader {
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;

/// <summary>
/// Wrapper class around any low level SqlServer related actions (executing SQL statements, etc)
/// </summary>
sealed class SqlPageReader
{
    /// <summary>
    /// Kept per thread, so concurrent GetPage calls on different threads do not overwrite each
    /// other's dump output.
    /// </summary>
    [ThreadStatic]
    private static SqlErrorCollection infoMessages;
    /// <summary>
    /// Runs DBCC TRACEON or TRACEOFF for the flag named in the command and reports success as a
    /// bool instead of throwing. GetPage relies on this to turn the flag on before the dump and off
    /// afterwards.
    /// </summary>
    private static bool SetTraceFlag(SqlConnection conn, bool enableTrace)
    {
        using (SqlCommand cmd = conn.CreateCommand())
        {
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = enableTrace ? "DBCC TRACEON (3604)" : "DBCC TRACEOFF (3604)";
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Any failure, not only a SqlException, is turned into false so the caller chooses
                // whether to throw.
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// sys.objects util for getting an object Id from a name
    /// </summary>
    internal static int GetObjectId(SqlConnection conn, string schema, string objname)
    {
        // Only SqlException is wrapped here; the PageReadException for a missing object passes
        // through the catch unchanged.
        try
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"select o.object_id from sys.objects o 
                                        left join sys.schemas s ON s.schema_id=o.schema_id
                                        where o.name=@name and s.name=@schema";
                cmd.Parameters.AddWithValue("@name", objname);
                cmd.Parameters.AddWithValue("@schema", schema);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // No row means no object with this name exists in this schema. If several
                    // match, only the first row's id is returned.
                    if (reader == null || false == reader.Read())
                    {
                        throw new PageReadException(string.Format("GetObjectID: No object found with name {0} and schema {1}", objname, schema));
                    }
                    return reader.GetInt32(0);
                }
            }
        }
        catch (SqlException e)
        {
            throw new PageReadException("GetObjectID: SQL Server exception thrown", e);
        }
    }
    /// <summary>
    /// Returns the allocation_unit_id of the base table (index_id 0 or 1) whose allocation unit
    /// type is 1. Only the first returned row is used.
    /// </summary>
    internal static ulong GetRowsetId(SqlConnection conn, int objID)
    {
        // Negative ids are rejected before any query is run. Zero and positive ids are passed
        // through.
        if (objID < 0)
        {
            throw new PageReadException(string.Format("GetRowsetID: Object Id {0} is Invalid", objID));
        }
        try
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                            iau.allocation_unit_id 
                          FROM sys.system_internals_allocation_units iau
                          INNER JOIN sys.partitions sp ON sp.partition_id = iau.container_id 
                          WHERE sp.object_id=@objectID AND sp.index_id<=1 AND iau.type=1;"; // index_id <= 1 for clust indexes - must be only 1, and type=1 for row-index-pages
                cmd.Parameters.AddWithValue("@objectID", objID);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader == null || false == reader.Read())
                    {
                        throw new PageReadException(string.Format("GetRowsetID: Cannot populate system table: no rowset matching ID {0}", objID));
                    }
                    // The column is read as a signed 64-bit value and cast to ulong, so the id's
                    // bit pattern is kept as is.
                    return (ulong)reader.GetInt64(0);
                }
            }
        }
        catch (SqlException e)
        {
            throw new PageReadException("GetAllocUnitID : SQL Server exception thrown", e);
        }
    }
    /// <summary>
    /// Reads the layout of one named column in a rowset. The first result column is the leaf null
    /// bit, or the partition column id when that bit is 0, and it becomes ColumnId. Only the first
    /// row is used.
    /// </summary>
    private static ColumnInfo QueryColumnInfo(SqlConnection conn, string colName, ulong rowsetId)
    {
        try
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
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
                        (CASE spc.max_inrow_length WHEN spc.max_length THEN 0 ELSE spc.max_inrow_length END) as maxinrowlen,
                        spc.is_descending_key
                     from sys.system_internals_partition_columns spc
                     left join sys.partitions sp on sp.partition_id = spc.partition_id
                     left join sys.columns sc on sc.column_id = spc.partition_column_id and sc.object_id = sp.object_id
                     where spc.partition_id = @rowsetID  and sc.name = @colName and sp.index_id <= 1 
                     ORDER BY (CASE WHEN spc.leaf_null_bit = 0 THEN spc.partition_column_id ELSE spc.leaf_null_bit END)";
                // The ulong rowset id is cast back to long to match the signed bigint column in
                // the catalog.
                cmd.Parameters.AddWithValue("@rowsetID", (long)rowsetId);
                cmd.Parameters.AddWithValue("@colName", colName);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader == null || false == reader.Read())
                    {
                        throw new PageReadException(string.Format("GetColumnInfo: Cannot find colum with name {0} and rowsetid {1}", colName, rowsetId));
                    }

                    // Each reader index here follows the SELECT list order: 0 id, 1 offset, 2 null
                    // bit, 3 bit position, 5 type, 6 length, 7 precision, 8 scale, 10 descending
                    // flag. Index 4 (name) and index 9 (max in-row length) are not read.
                    var compcolInfo = new ColumnInfo();
                    compcolInfo.ColumnId = reader.GetInt32(0);
                    compcolInfo.Offset = reader.GetInt16(1);
                    compcolInfo.Length = reader.GetInt16(6);
                    compcolInfo.TypeId = reader.GetByte(5);
                    compcolInfo.Precision = reader.GetByte(7);
                    compcolInfo.Scale = reader.GetByte(8);
                    compcolInfo.BitPosition = reader.GetByte(3);
                    compcolInfo.NullBit = reader.GetInt16(2);
                    compcolInfo.IsDescending = reader.GetBoolean(10);

                    return compcolInfo;
                }
            }
        }
        catch (SqlException e)
        {
            throw new PageReadException("GetAllocUnitID : SQL Server exception thrown", e);
        }
    }
    /// <summary>
    /// Copies Length bytes starting at the column's fixed Offset, unless the null checks report the
    /// column as NULL. The result is a ColumnValue built with its last flag set to false.
    /// </summary>
    private static ColumnValue ReadFixedColumn(byte[] bytes, ColumnInfo columnInfo, int slotNullmapOffset, int nulmap_size)
    {
        if (nulmap_size > 0)
        {
            // http://msdn.microsoft.com/en-us/library/ms190969.aspx nullbitmap not valid for colstore indexes other than last cols in partition
            int byteWithNullBit = columnInfo.NullBit - 1;
            // NullBit is 1-based. For NullBit 11, bit 10 is tested: byte 10/8 = 1 of the bitmap,
            // mask 1 << 2. The second clause also returns NULL when the column's offset reaches
            // two bytes before slotNullmapOffset.
            if ((nulmap_size >= columnInfo.NullBit && (bytes[slotNullmapOffset + (byteWithNullBit / 8)] & (1 << (byteWithNullBit % 8))) > 0) || (slotNullmapOffset > 0 && columnInfo.Offset >= slotNullmapOffset - 2))
            {
                return null;
            }
        }
        var columnData = new byte[columnInfo.Length];
        System.Buffer.BlockCopy(bytes, columnInfo.Offset, columnData, 0, columnInfo.Length); // copy bytes to new array as returned by SqlCommand.
        return new ColumnValue(columnData, columnInfo, false);
    }

    /// <summary>
    /// Locates one variable-length column through the offset array at firstVarcolOffset. The array
    /// is a 2-byte count followed by one 2-byte end offset per column.
    /// </summary>
    private static ColumnValue ReadVariableColumn(SqlConnection conn, byte[] bytes, ColumnInfo columnInfo, int firstVarcolOffset, int slotNullmapOffset, int nullmap_size)
    {
        int currOffset = firstVarcolOffset;

        int numberOfVarCols = BitConverter.ToUInt16(bytes, firstVarcolOffset);
        currOffset += 2;

        // Data for the first variable column starts right after the offset array. Example: count 2
        // at offset 10 gives entries at 12 and 14, so data starts at 16.
        uint endOfVarColsOffset = (uint)(currOffset + numberOfVarCols * 2);
        uint[] varColumnEndOffsets = new uint[numberOfVarCols];
        bool[] varColumnIsEmbeddedBlobOffset = new bool[numberOfVarCols];

        int varColIndex;
        for (varColIndex = 0; varColIndex < numberOfVarCols; varColIndex++)
        {
            uint js = BitConverter.ToUInt16(bytes, (currOffset + varColIndex * 2));
            // The low 15 bits hold the column's end offset within the row. The top bit marks the
            // value as an embedded blob pointer, not inline data.
            varColumnEndOffsets[varColIndex] = js & 0x7FFF;
            varColumnIsEmbeddedBlobOffset[varColIndex] = (js & 0x8000) != 0;
        }

        // A ColumnId of 0 is returned as NULL, but only after the whole offset array has been
        // read.
        if (columnInfo.ColumnId == 0)
            return null;

        if (nullmap_size > 0)
        {
            // http://msdn.microsoft.com/en-us/library/ms190969.aspx nullbitmap not valid for colstore indexes other than last cols in partition
            int currBit = columnInfo.NullBit - 1;
            // A null bit beyond the bitmap size is treated as NULL, the same as a set bit.
            if (currBit >= nullmap_size || (bytes[slotNullmapOffset + (currBit / 8)] & (1 << (currBit % 8))) > 0)
                return null;
        }

        // Variable columns carry negative offsets that encode their position: -1 maps to entry 0
        // and -3 to entry 2.
        int currVarPos = -(1 + columnInfo.Offset);

        // The row has fewer variable columns than this position, so the value is returned as NULL.
        if (currVarPos >= varColumnEndOffsets.Length)
            return null;

        // Each column starts where the previous one ends, and the first starts after the offset
        // array. Example: entries {20, 27} give column 1 the bytes 20 to 26, 7 bytes.
        uint startByte = (currVarPos == 0) ? endOfVarColsOffset : varColumnEndOffsets[currVarPos - 1];
        uint endByteBoundary = varColumnEndOffsets[currVarPos]; // uint = 4 bytes - last page offset is 8196 so 2^13 = 8192 < 2^32, 4 bytes okay.

        // A zero-length value is returned as an empty value, distinct from NULL.
        if (startByte == endByteBoundary)
            return new ColumnValue(new byte[0], columnInfo, true);

        var columnData = new byte[endByteBoundary - startByte];
        System.Buffer.BlockCopy(bytes, (int)startByte, columnData, 0, columnData.Length);

        if (currVarPos < varColumnIsEmbeddedBlobOffset.Length && varColumnIsEmbeddedBlobOffset[currVarPos])
        {
            // The first two bytes of an embedded pointer choose its layout. Type 0 holds a single
            // RowId at byte 8. Types 1, 2 and 4 hold a list of RowIds. Any other type returns
            // NULL.
            ushort distinguish = BitConverter.ToUInt16(columnData, 0);
            switch (distinguish)
            {
                case 0:
                    columnData = ReadBlobChain(conn, new RowId[] { new RowId(columnData, 8) });
                    break;
                case 1:
                case 2:
                case 4:
                    columnData = ReadBlobChain(conn, ParseBlobPointers(columnData));
                    break;
                default:
                    return null;
            }
        }

        return new ColumnValue(columnData, columnInfo, true);
    }

    /// <summary>
    /// Fetches the page named by the RowId and extracts one slot's blob bytes. Those bytes may
    /// themselves be gathered from further pages by BlobReader.
    /// </summary>
    private static byte[] ReadBlobPart(SqlConnection conn, RowId t)
    {
        byte[] texttreeroot = GetPage(conn, t.PageId);
        return new BlobReader(conn, texttreeroot).ReadBlob(t.SlotId);
    }
    /// <summary>
    /// Concatenates the blob parts in pointer order. Parts that are null or empty are skipped. An
    /// empty pointer list gives an empty array, not null.
    /// </summary>
    internal static byte[] ReadBlobChain(SqlConnection conn, IEnumerable<RowId> pageIds)
    {
        byte[] part;
        byte[] result = null;
        using (MemoryStream ms = new MemoryStream())
        {
            foreach (var pageID in pageIds)
            {
                part = ReadBlobPart(conn, pageID);
                if (part != null && part.Length > 0)
                {
                    ms.Write(part, 0, part.Length);
                }
            }

            result = ms.ToArray();
        }
        return result;
    }

    private static RowId[] ParseBlobPointers(byte[] bytes)
    {
        // Skips a 12-byte header, then reads 12-byte entries whose RowId starts 4 bytes in.
        // Example: 36 bytes give 2 pointers, at offsets 16 and 28. Trailing bytes that do not fill
        // a whole entry are ignored.
        int numberOfPointers = (bytes.Length - 12) / 12;
        var pointers = new RowId[numberOfPointers];
        for (int counter = 0; counter < numberOfPointers; counter++)
        {
            pointers[counter] = new RowId(bytes, 12 + counter * 12 + 4);
        }

        return pointers;
    }

    /// <summary>
    /// Overload used by interior pages. The caller passes a start offset in firstStatBit. When
    /// status bit 0x10 is set, a 2-byte count is read there and the variable offset array is taken
    /// to begin after it plus a bitmap of (count + 7) / 8 bytes. Example: count 10 gives a 2-byte
    /// bitmap.
    /// </summary>
    internal static ColumnValue ReadColumnValue(byte[] bytes, SqlConnection conn, ColumnInfo columnInfo, int firstStatBit)
    {
        int pStatusA = firstStatBit;

        byte statusA = bytes[0];
        bool includesNullBitmap = (statusA & 0x10) > 0;

        int firstVarcolOffset;
        int numbfVarCols;
        int nullbitmapSize;

        if (includesNullBitmap)
        {
            firstVarcolOffset = pStatusA + 2;
            numbfVarCols = BitConverter.ToUInt16(bytes, pStatusA);
            nullbitmapSize = (numbfVarCols + 7) / 8;
        }
        else
        {
            // Without the bitmap flag, the fixed path gets -1 and a size of 0, so ReadFixedColumn
            // skips its null checks. The variable path reads its offset array at firstStatBit.
            firstVarcolOffset = -1;
            numbfVarCols = 0;
            nullbitmapSize = 0;
        }

        if (columnInfo.Offset >= 0)
        {
            return ReadFixedColumn(bytes, columnInfo, firstVarcolOffset, numbfVarCols);
        }
        else
        {
            return ReadVariableColumn(conn, bytes, columnInfo, includesNullBitmap ? firstVarcolOffset + nullbitmapSize : firstStatBit, firstVarcolOffset, numbfVarCols);
        }
    }

    /// <summary>
    /// Overload used by leaf pages. It tests status bit 0x20 and returns NULL for a variable column
    /// when that bit is clear. The 2-byte value at row offset 2 is used as the position of the
    /// column count.
    /// </summary>
    internal static ColumnValue ReadColumnValue(byte[] bytes, SqlConnection conn, ColumnInfo columnInfo)
    {
        int statusA = bytes[0]; // Count=1
        bool hasNullBitmap = (statusA & 0x20) > 0; // true if bitmap exists, else false.
        if (columnInfo.Offset < 0 && (!hasNullBitmap))
        {
            return null;
        }
        // endOfFixedLengthData is that position plus the 2-byte count. The bitmap then takes
        // (count + 7) / 8 bytes, and the variable offset array comes after it.
        int slotVarColCount = BitConverter.ToUInt16(bytes, 2);
        int endOfFixedLengthData = slotVarColCount + 2;

        int startOfVarColOffsetArray = BitConverter.ToUInt16(bytes, slotVarColCount);
        int varColNullBitmapSize = (startOfVarColOffsetArray + 7) / 8;
        if (columnInfo.Offset >= 0)
        {
            return ReadFixedColumn(bytes, columnInfo, endOfFixedLengthData, startOfVarColOffsetArray);
        }
        else
        {
            return ReadVariableColumn(conn, bytes, columnInfo, endOfFixedLengthData + varColNullBitmapSize, endOfFixedLengthData, startOfVarColOffsetArray);
        }
    }

    /// <summary>
    /// Checks that the connection is open before querying. A null or closed connection throws
    /// instead of running the query.
    /// </summary>
    internal static ColumnInfo GetColumnInfo(SqlConnection conn, string colSchemaName, ulong rowsetId)
    {
        if (conn == null || conn.State != ConnectionState.Open)
            throw new PageReadException("GetAllocUnitID: Connection not valid");
        return QueryColumnInfo(conn, colSchemaName, rowsetId);
    }
    /// <summary>
    /// Keeps only the Errors collection from the most recent info message event. GetPage resets
    /// this field to null before each dump.
    /// </summary>
    private static void OnInfoMessage(object sender, SqlInfoMessageEventArgs e)
    {
        infoMessages = e.Errors; // Errors array contains the DBCC PAGE information returned
    }
    /// <summary>
    /// Reads every key column of the rowset (key_ordinal not 0) into two parallel lists. Both lists
    /// have the same row order, so entry i in each describes the same column. The SQL has no ORDER
    /// BY, so that order is the server's.
    /// </summary>
    private static void GetKeyColumns(SqlConnection conn, ulong rowsetId, out IList<ColumnInfo> outList_leaf, out IList<ColumnInfo> outList_inter)
    {
        outList_leaf = new List<ColumnInfo>();
        outList_inter = new List<ColumnInfo>();
        try
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = " SELECT" +
                                  "    (CASE WHEN ipc.leaf_null_bit = 0 THEN ipc.partition_column_id ELSE ipc.leaf_null_bit END)," +
                                  "     ipc.is_descending_key," +
                                  "     CAST(ipc.key_ordinal AS int)," +
                                  "     CAST(ipc.system_type_id AS int)," +
                                  "     CAST(ipc.max_length AS int)," +
                                  "     ipc.precision," +
                                  "     ipc.scale, " +
                                  "     CAST(ipc.leaf_offset AS int)," +
                                  "     CAST(ipc.internal_offset AS int)," +
                                  "     ipc.leaf_bit_position," +
                                  "     ipc.internal_bit_position," +
                                  "     CAST(ipc.leaf_null_bit AS int)," +
                                  "     CAST(ipc.internal_null_bit AS int)" +
                                  "   FROM sys.system_internals_partition_columns ipc" +
                                  "   WHERE ipc.partition_id = @rowsetID AND ipc.key_ordinal!=0" +
                                  "";
                cmd.Parameters.AddWithValue("@rowsetID", (long)rowsetId);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader != null)
                    {
                        while (reader.Read())
                        {
                            // The leaf entry takes its offset, null bit and bit position from
                            // result columns 7, 11 and 9.
                            var colInfoLeaf = new ColumnInfo();
                            colInfoLeaf.IsDescending = reader.GetBoolean(1);
                            colInfoLeaf.Length = reader.GetInt32(4);
                            colInfoLeaf.NullBit = reader.GetInt32(11);
                            colInfoLeaf.Precision = reader.GetByte(5);
                            colInfoLeaf.Scale = reader.GetByte(6);
                            colInfoLeaf.Offset = reader.GetInt32(7);
                            colInfoLeaf.TypeId = reader.GetInt32(3);
                            colInfoLeaf.ColumnId = reader.GetInt32(0);
                            colInfoLeaf.BitPosition = reader.GetByte(9);
                            // The leaf-offset entry goes into outList_leaf and the
                            // internal-offset entry into outList_inter; callers receive the lists
                            // under those names.
                            outList_leaf.Add(colInfoLeaf);

                            // The interior entry uses the internal offset, null bit and bit
                            // position (result columns 8, 12 and 10); the type, length and key
                            // fields are shared with the leaf entry.
                            var colInfoInter = new ColumnInfo();
                            colInfoInter.IsDescending = reader.GetBoolean(1);
                            colInfoInter.Length = reader.GetInt32(4);
                            colInfoInter.NullBit = reader.GetInt32(12);
                            colInfoInter.Precision = reader.GetByte(5);
                            colInfoInter.Scale = reader.GetByte(6);
                            colInfoInter.Offset = reader.GetInt32(8);
                            colInfoInter.TypeId = reader.GetInt32(3);
                            colInfoInter.ColumnId = reader.GetInt32(0);
                            colInfoInter.BitPosition = reader.GetByte(10);

                            outList_inter.Add(colInfoInter);
                        }
                    }
                }
            }
        }
        catch (SqlException e)
        {
            throw new PageReadException("GetLeafColumns : SQL Server exception thrown", e);
        }
    }
    /// <summary>
    /// Returns the partition id, wrapped as an AllocationUnitRef, and the root page of the
    /// clustered index (index_id 1). When there are several partitions, the lowest partition_number
    /// comes first and is the only one used.
    /// </summary>
    internal static void GetClusteredRoot(SqlConnection conn, int objID, out PageId rootPageID, out AllocationUnitRef auIdIAM)
    {
        try
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT 
                                            p.partition_id, 
                                            p.partition_number, 
                                            iau.root_page
                                        FROM sys.system_internals_allocation_units iau
                                        INNER JOIN sys.partitions p ON iau.container_id = p.partition_id
                                        WHERE p.object_id=@objectID AND p.index_id=1 AND iau.type=1
                                        ORDER BY p.partition_number";
                cmd.Parameters.AddWithValue("@objectID", objID);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader == null || false == reader.Read())
                    {
                        throw new PageReadException(string.Format("GetRowsForClusteredIndex: Cannot get index ID 1 for object ID {0}", objID));
                    }

                    auIdIAM = new AllocationUnitRef((ulong)reader.GetInt64(0));

                    var pageIAMBytes = new byte[6];
                    // root_page is a 6-byte value. PageId reads its first 4 bytes as the page
                    // number and the last 2 as the file id.
                    reader.GetBytes(2, 0, pageIAMBytes, 0, pageIAMBytes.Length);
                    rootPageID = new PageId(pageIAMBytes, 0);
                }
            }
        }
        catch (SqlException e)
        {
            throw new PageReadException("GetRowsForClusteredIndex : SQL Server exception thrown", e);
        }
    }
    /// <summary>
    /// Dumps one page with DBCC PAGE and rebuilds its 8192 bytes from the text output. It returns
    /// null when the command fails, when no messages arrive or when no "Memory Dump" line is found.
    /// It throws if the connection is not open or the trace flag cannot be set.
    /// </summary>
    internal static byte[] GetPage(SqlConnection conn, PageId pgid)
    {
        if (conn == null || conn.State != ConnectionState.Open)
            throw new PageReadException("GetPage: Connection not valid");

        if (false == SetTraceFlag(conn, true))
        {
            throw new PageReadException("GetPage: Trace couldn't be enabled");
        }
        infoMessages = null; // clear prev errors

        // The handler is attached only around the DBCC PAGE call. On the SqlException path it
        // is detached and trace flag 3604 is turned off before returning.
        conn.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);
        using (SqlCommand cmd = conn.CreateCommand())
        {
            cmd.CommandType = CommandType.Text;
            // Any ] in the database name is doubled so the name stays inside the bracketed
            // identifier.
            cmd.CommandText = string.Format("DBCC PAGE ([{0}], {1}, {2}, 2)", (conn.Database ?? string.Empty).Replace("]", "]]"), pgid.FileId, pgid.PageNumber);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException)
            {
                // The handler and trace flag are undone here as well, because this path returns
                // before the cleanup that follows the using block.
                conn.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage);
                SetTraceFlag(conn, false);
                return null;
            }
        }
        conn.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage);
        SetTraceFlag(conn, false);

        if (infoMessages == null)
            return null;

        // Find where the actual page memory dump starts - MSDN does not state how many lines this takes up, so do this hackily
        int hexDumpStart = -1;
        for (int i = 0; i < infoMessages.Count; i++)
        {
            if (infoMessages[i].Message.Contains("Memory Dump"))
            {
                hexDumpStart = i + 1; //skip over the matched line
                break;
            }
        }
        // 512 dump lines of 16 bytes each make up the 8192-byte page.
        int hexDumpEnd = hexDumpStart + 512;

        if (hexDumpStart < 0)
            return null;

        // Extract the bytes of the hex dump and create a page object on them            
        byte[] bytes = new byte[8192];
        int currentSqlError = hexDumpStart;
        int offset = 0;
        for (; currentSqlError < hexDumpEnd; currentSqlError++)
        {
            // Takes 35 characters starting 4 after the colon and removes the spaces, leaving at
            // least the 32 hex digits that encode 16 bytes.
            string lineX = infoMessages[currentSqlError].Message.Substring(infoMessages[currentSqlError].Message.IndexOf(':') + 4, 35).Replace(" ", "").ToLower();
            for (int lineYpos = 0; lineYpos < 32; lineYpos += 2)
            {
                char lineYposchar = lineX[lineYpos];
                char lineZposchar = lineX[lineYpos + 1];
                // Each pair of hex digits forms one byte, high digit first. Example: "4a" gives 4
                // << 4 = 0x40, plus 10, which is 0x4A. Only lowercase a-f are recognised, so the
                // line is lowercased first.
                bytes[offset] = (byte)(((lineYposchar >= 'a' && lineYposchar <= 'f') ? lineYposchar - 'a' + 0x0A : lineYposchar - '0') << 4);
                bytes[offset++] += (byte)((lineZposchar >= 'a' && lineZposchar <= 'f') ? lineZposchar - 'a' + 0x0A : lineZposchar - '0');
            }
        }

        return bytes;
    }

    /// <summary>
    /// Column layout from the catalog. A negative Offset marks a variable-length column and encodes
    /// its position in the offset array. NullBit is 1-based.
    /// </summary>
    internal class ColumnInfo
    {
        internal int Offset;
        internal int NullBit;
        internal int Length;
        internal int ColumnId;
        internal int TypeId;
        internal byte Precision;
        internal byte Scale;
        internal byte BitPosition;
        internal bool IsDescending;
    }
}
/// <summary>
/// Points to one slot on one page. The 8-byte form is a 6-byte PageId followed by a 2-byte slot
/// number.
/// </summary>
internal struct RowId
{
    public readonly PageId PageId;
    public readonly ushort SlotId;
    public RowId(PageId pfid, ushort slotID)
    {
        PageId = pfid;
        SlotId = slotID;
    }
    public RowId(byte[] bytes, int offset)
    {
        PageId = new PageId(bytes, offset);
        // The slot number follows the 4-byte page number and the 2-byte file id.
        SlotId = BitConverter.ToUInt16(bytes, offset + 6);
    }

    /// <summary>
    /// Wrapper on the NULL textpointer, i.e. page 0x00000000, slot 0
    /// </summary>
    public static readonly RowId Empty = new RowId(PageId.Zero, 0);
}
}
