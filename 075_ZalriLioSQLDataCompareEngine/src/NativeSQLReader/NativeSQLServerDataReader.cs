/*
 * Reads result rows from a native ODBC statement handle taken from a command, and loads every
 * column of a row as soon as it is fetched. The constructor asks the driver for the column count
 * and describes each column once. Read calls SQLFetch and then PopulateValues, which switches on
 * each column's SQL type. Text and binary columns are read in 2048-byte chunks into reusable
 * backing-store streams; other types are fetched at a fixed size and turned into SqlTypes values
 * by creator delegates. The public getters later only look at the cached array and a per-row null
 * bit array, so they reflect the last row read. One unmanaged buffer and one managed buffer serve
 * every fetch, and Dispose frees the unmanaged one before closing the statement.
 */
namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using System.IO;
    using System.Text;
    using System.Runtime.InteropServices;
    using ZalriLio.Shared.Utils;

    /// <summary>
    /// Implementation of a SQL Server Data Reader
    /// that does not have the 8000 char limit on data retrieval
    /// </summary>
    public class NativeSQLServerDataReader : IDataReader, IDataRecord,ICancellable
    {
        /// <summary>
        /// Statement handle owned by this reader: Close disposes it and sets the field to null, so
        /// no native call may follow a successful Close.
        /// </summary>
        private NativeSQLHandle m_RowSetStmt;

        /// <summary>
        /// One entry per result column, filled once in the constructor and indexed by zero-based
        /// ordinal; the driver's column numbers are this index plus one.
        /// </summary>
        private readonly ColumnData[] m_ColumnDetails;

        /// <summary>
        /// Set only by Close; CheckClosed reads it before most operations.
        /// </summary>
        private bool m_IsClosed;
        /// <summary>
        /// Makes Dispose run only once, so the unmanaged buffer is never freed twice.
        /// </summary>
        private bool m_TornDown;
        /// <summary>
        /// Current row's values, one slot per column. It is created on the first Read and reused
        /// afterwards, so the stream objects for text and binary columns carry over from row to row
        /// and are Reset rather than reallocated.
        /// </summary>
        private object[] m_Values;
        /// <summary>
        /// Managed copy target for each chunk read from the unmanaged buffer; 2048 bytes matches
        /// the largest chunk GetDataEx copies.
        /// </summary>
        private readonly byte[] m_DataBuffer;
        /// <summary>
        /// Shared native buffer for every SQLGetData call. It has 2050 bytes: text fetches offer
        /// the driver 2048 bytes plus 2 more for a wide-character terminator.
        /// </summary>
        private readonly IntPtr m_InteropDataBuffer;
        private bool m_Cancelled;
        private StatusEventHandler m_Status;
        /// <summary>
        /// Bit array of null flags for the current row, one bit per column, as written by
        /// SetNullFlag and read by IsDBNull. It is rebuilt on every Read.
        /// </summary>
        private byte[] m_DataLengths;

        /// <summary>
        /// Output buffer for string attributes from SQLColAttribute; its Length is set to zero
        /// before each call that reads text back from it.
        /// </summary>
        private readonly StringBuilder m_AttributeString = new StringBuilder(65535);
        /// <summary>
        /// -1 means SQLRowCount has not been asked yet; after the first call the value is cached.
        /// </summary>
        private int m_RecordsAffected = -1; 
        /// <summary>
        /// Filled through the ref argument of SQLNumResultCols in the constructor and never changed
        /// after that.
        /// </summary>
        private readonly short m_FieldsCount = -1;

        /// <summary>
        /// Order matters: the handle is checked and stored, both buffers are allocated, the column
        /// count is read, and only then is each column described, because GetColumn uses the handle
        /// and the count.
        /// </summary>
        internal NativeSQLServerDataReader(NativeSQLServerCommand command)
        {
            if (command == null)
            {
                throw new NativeSQLException("Command is null");
            }
            if ((command.GetStatementHandle() == null) || (!command.GetStatementHandle().IsValid))
            {
                throw new NativeSQLException("Command's statement handle is not valid");
            }

            m_RowSetStmt = command.GetStatementHandle();

            // allocate a native chunk of memory to use to bring data over
            m_InteropDataBuffer = Marshal.AllocHGlobal(2050);
            m_DataBuffer = new byte[2048];

            // The driver's return code is handed to ThrowIfNativeError together with the call name
            // and handle, which is how every native call in this class is checked.
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLNumResultCols(m_RowSetStmt.m_Handle, ref m_FieldsCount), "SQLNumResultCols",
                m_RowSetStmt.m_Handle);

            // A statement with no result columns gives an empty array, and the loop does not run.
            m_ColumnDetails = new ColumnData[m_FieldsCount];
            for (int loop = 0; loop < m_FieldsCount; loop++)
            {
                m_ColumnDetails[loop] = GetColumn(loop);
            }
        }

        public StatusEventHandler Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Frees the unmanaged buffer first, then closes the statement. The torn-down flag turns a
        /// second call into a no-op.
        /// </summary>
        public void Dispose()
        {
            if (!m_TornDown)
            {
                if (m_InteropDataBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(m_InteropDataBuffer);
                }
                Close();
                GC.SuppressFinalize(this);
                m_TornDown = true;
            }
        }

        /// <summary>
        /// Cancel the reader
        /// </summary>
         public void CancelOperation()
        {
            // Only sets a flag. A fetch already running in the driver is not interrupted; the next
            // CheckCancellation, which runs after each native call and in every checked getter,
            // throws OperationCancelledException.
            m_Cancelled = true;
        }

        /// <summary>
        /// Raise an Operation cancelleld Exception if the cancel flag is set
        /// </summary>
        /// <exception cref="OperationCancelledException"></exception>
        private void CheckCancellation()
        {
            if (m_Cancelled)
            {
                throw new OperationCancelledException();
            }
        }
        #endregion
       
        #region IDataReader members

        // Closes the data reader object.
        public void Close()
        {
            // The reader is marked closed, and the cancel flag cleared, only inside the branch
            // where the handle is still valid. If the handle is already invalid, the flags stay as
            // they were.
            if (!m_IsClosed)
            {
                if (m_RowSetStmt.IsValid)
                {
                    m_RowSetStmt.Dispose();
                    m_RowSetStmt = null;
                    m_IsClosed = true;
                    m_Cancelled = false;
                    GC.SuppressFinalize(this);
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Cancellation is checked before the closed flag, so a cancelled reader throws
        /// OperationCancelledException even when it is also closed.
        /// </summary>
        private void CheckClosed()
        {
            CheckCancellation();
            if (m_IsClosed)
            {
                throw new NativeSQLException("This Data Reader is closed");
            }
        }

        // Gets a value indicating the depth of nesting for
        // the current row.
        public int Depth
        {
            get
            {
                CheckClosed();
                // Nested readers are not supported, so the depth is always zero.
                return 0;
            }
        }

        // Advances the data reader to the next row.
        public bool Read()
        {
            // Each true result leaves the whole row loaded into m_Values, and the typed getters
            // read from that cache afterwards.
            CheckClosed();

            // tell the server to fetch the row
            short moveResult = NativeSQLServerBindings.SQLFetch(m_RowSetStmt.m_Handle);
            // Checked after the native fetch returns, so a cancel request takes effect between
            // rows, not in the middle of a fetch.
            CheckCancellation();

            switch (moveResult)
            {
                case NativeSQLServerBindings.SQL_SUCCESS:
                case NativeSQLServerBindings.SQL_SUCCESS_WITH_INFO:
                    // we succeeded in getting the row
                    // so try to fill in the current objects
                    PopulateValues();
                    return true;
                case NativeSQLServerBindings.SQL_NO_DATA:
                    // there are no more data 
                    return false;
                default:
                    // Any other return code is treated as an error and handed to
                    // ThrowIfNativeError; false is returned only if that call does not throw.
                    NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt, moveResult, "SQLFetch", m_RowSetStmt.m_Handle);
                    return false;
            }
        }

        /// <summary>
        /// Loads every column of the newly fetched row in ascending order. ODBC drivers commonly
        /// require SQLGetData calls in increasing column order within a row, which this loop keeps
        /// to.
        /// </summary>
        private void PopulateValues()
        {
            if (m_Values == null)
            {
                m_Values = new object[FieldCount];
            }
            // One bit per column, rounded up to whole bytes. For example, 10 columns give 10/8 = 1
            // plus 1 for the remainder of 2, so 2 bytes. A new array each row starts with every
            // flag cleared.
            m_DataLengths = new byte[(FieldCount / 8) + ((FieldCount % 8 > 0) ? 1 : 0)];
            
            for (int loop = 0; loop < FieldCount; loop++)
            {
                m_Values[loop] = GetDataEx(loop, m_ColumnDetails[loop].SqlType);
            }
        }

        /// <summary>
        /// The column's bit sits in byte ordinal/8 at position ordinal%8. For example, ordinal 9
        /// gives byte 1 with mask 0x02.
        /// </summary>
        private void SetNullFlag(bool isNull, int ordinal)
        {
            if (isNull)
                m_DataLengths[ordinal / 8] |= (byte)(1 << (ordinal % 8));
            else
                m_DataLengths[ordinal / 8] &= (byte)~(1 << (ordinal % 8));
        }

        /// <summary>
        /// Fetches one column of the current row and returns the object to cache for it. The bare
        /// negative codes are handled like the named constants beside them. Types not listed return
        /// null and never set a null flag.
        /// </summary>
        private object GetDataEx(int column, int sqlType)
        {
            CheckCancellation();
            switch (sqlType)
            {
                case -4:
                case NativeSQLServerBindings.SQL_VARBINARY:
                case NativeSQLServerBindings.SQL_BINARY:
                    {
                        NativeByteArrayBackingStoreStream stream;
                        // Reuses the stream from the previous row when there is one, and Resets it
                        // so that new data replaces the old instead of being appended.
                        if ((m_Values[column] != null) && (m_Values[column] is NativeByteArrayBackingStoreStream))
                        {
                            stream = (NativeByteArrayBackingStoreStream) m_Values[column];
                            stream.Reset();
                        }
                        else
                        {
                            m_Values[column] = stream = new NativeByteArrayBackingStoreStream(102*1024, 10);
                        }
                        // The stream is stored in m_Values before it is filled, so the slot and
                        // the return value are the same object.
                        GetBinaryDataEx(column, stream);
                        return stream;
                    }
                case NativeSQLServerBindings.SQL_SS_XML:
                case NativeSQLServerBindings.SQL_SS_UDT:
                case NativeSQLServerBindings.SQL_WLONGVARCHAR:
                case NativeSQLServerBindings.SQL_WVARCHAR:
                case NativeSQLServerBindings.SQL_WCHAR:
                case NativeSQLServerBindings.SQL_LONGVARCHAR:
                case NativeSQLServerBindings.SQL_CHAR:
                case NativeSQLServerBindings.SQL_VARCHAR:
                    {
                        NativeByteArrayBackingStoreStream stream;
                        if ((m_Values[column] != null) && (m_Values[column] is NativeByteArrayBackingStoreStream))
                        {
                            stream = (NativeByteArrayBackingStoreStream) m_Values[column];
                            stream.Reset();
                        }
                        else
                        {
                            m_Values[column] = stream = new NativeByteArrayBackingStoreStream(102*1024, 10);
                        }
                        GetStringDataEx(column, stream);
                        return stream;
                    }
                case -25:
                case NativeSQLServerBindings.SQL_BIGINT:
                    // The fetch type passed is -25 whichever of the two codes matched, while the
                    // int, smallint and tinyint cases pass the column's own code.
                    return GetSqlInt64Ex(column, -25);
                case -16:
                case NativeSQLServerBindings.SQL_INTEGER:
                    return GetSqlInt32Ex(column, sqlType);
                case -15:
                case NativeSQLServerBindings.SQL_SMALLINT:
                    return GetSqlInt16Ex(column, sqlType);
                case -28:
                case NativeSQLServerBindings.SQL_TINYINT:
                    return GetSqlByteEx(column, sqlType);
                case NativeSQLServerBindings.SQL_BIT:
                    return GetSqlBooleanEx(column);
                case NativeSQLServerBindings.SQL_DATE:
                case NativeSQLServerBindings.SQL_TIMESTAMP:
                case NativeSQLServerBindings.SQL_TYPE_DATE:
                case NativeSQLServerBindings.SQL_TYPE_TIME:
                case NativeSQLServerBindings.SQL_TYPE_TIMESTAMP:
                    // Every date and time code is fetched the same way; GetSqlDateTimeEx ignores
                    // the code it is given.
                    return GetSqlDateTimeEx(column, sqlType);
                case NativeSQLServerBindings.SQL_NUMERIC:
                case NativeSQLServerBindings.SQL_DECIMAL:
                    return GetSqlDecimalEx(column);
                case NativeSQLServerBindings.SQL_FLOAT:
                case NativeSQLServerBindings.SQL_DOUBLE:
                    return GetSqlDoubleEx(column);
                case NativeSQLServerBindings.SQL_REAL:
                    return GetSqlSingleEx(column);
                case NativeSQLServerBindings.SQL_GUID:
                    return GetSqlGuidEx(column);
                case NativeSQLServerBindings.SQL_SS_VARIANT:
                    // A variant column looks up its underlying type through GetStringEx and then
                    // comes back through this switch with that type.
                    return GetStringEx(column);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Text is always fetched as wide characters, so the stream holds UTF-16 bytes, which
        /// GetSqlString decodes with Encoding.Unicode and GetStringFieldLength halves.
        /// </summary>
        private void GetStringDataEx(int column, NativeByteArrayBackingStoreStream stream)
        {
            stream.IsString = true;
            GetDataEx(column, stream, NativeSQLServerBindings.SQL_C_WCHAR, 2, true);
        }

        private void GetBinaryDataEx(int column, NativeByteArrayBackingStoreStream stream)
        {
            stream.IsString = false;
            GetDataEx(column, stream, NativeSQLServerBindings.SQL_C_BINARY, 1, false);
        }

        /// <summary>
        /// Reads one column in chunks until the driver has no more data. Each call returns the
        /// bytes still to come in retLen, and up to 2048 of them are appended. For example, with
        /// 5000 bytes of binary data the first call copies 2048, the second 2048 with 2952 left,
        /// and the third returns SQL_SUCCESS with 904 and ends the loop.
        /// </summary>
        private void GetDataEx(int column, NativeByteArrayBackingStoreStream stream, short nativeType, byte multiplier, bool extraPadMultiplier)
        {
            CheckClosed();
            if ((column < 0) || (column >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", column));
            }

            IntPtr retLen; // store the returned length
            do
            {
                // With extraPadMultiplier set, the length offered is 2050, so the driver can fill
                // 2048 data bytes and still write its 2-byte terminator, which is never copied.
                // Binary data is offered exactly 2048.
                short moveResult = NativeSQLServerBindings.SQLGetData(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                    nativeType, m_InteropDataBuffer, 2048 + (extraPadMultiplier ? multiplier : 0), out retLen);
                CheckCancellation();

                NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt, moveResult, "SQLGetData",
                    m_RowSetStmt.m_Handle, 
                     (ushort)(column + 1), nativeType, m_InteropDataBuffer, 2048 + (extraPadMultiplier ? multiplier : 0));

                // Any negative length is taken as null. The stream and the row's bit array are
                // both marked, and the loop stops.
                if (retLen.ToInt32() < 0)
                {
                    // last data fetch was null
                    stream.IsNull = true;
                    SetNullFlag(true, column);
                    break;
                }

                // retLen can be larger than the chunk just delivered, so the copy is capped at the
                // 2048 bytes the buffer holds.
                int copylen = (retLen.ToInt32() > 2048) ? 2048 : retLen.ToInt32();
                if (copylen > 0)
                {
                    Marshal.Copy(m_InteropDataBuffer, m_DataBuffer, 0, copylen);
                    stream.Write(m_DataBuffer, 0, copylen);
                }

                // SQL_SUCCESS means this chunk was the last one; SQL_SUCCESS_WITH_INFO means the
                // data was cut short, so the loop calls again.
                if (moveResult == NativeSQLServerBindings.SQL_SUCCESS)
                    break;
            } while ((retLen.ToInt32()) > 0);

        }

        // Whether the data reader is closed
        public bool IsClosed
        {
            get
            {
                return m_IsClosed;
            }
        }

        // Gets the number of records affected after executing the batch
        // The number of rows returned for a SELECT statement cannot be determined
        public int RecordsAffected
        {
            // The count is fetched once and cached. The driver's long is cast to int, and a result
            // of -1 is asked for again on the next access.
            get
            {
                CheckClosed();
                if (m_RecordsAffected == -1)
                {
                    long recordsAffected;
                    NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                        NativeSQLServerBindings.SQLRowCount(m_RowSetStmt.m_Handle, out recordsAffected), "SQLRowCount",
                        m_RowSetStmt.m_Handle);
                    m_RecordsAffected = (int)recordsAffected;
                }
                return m_RecordsAffected;
            }
        }

        /// <summary>
        /// Returns the character count of a cached text column, which is half its UTF-16 byte
        /// length: for example, 10 bytes give 5. It returns -1 instead of throwing for a bad
        /// ordinal, a column not held as a stream, or a binary column.
        /// </summary>
        public int GetStringFieldLength(int column)
        {
            CheckClosed();
            if ((column < 0) || (column >= FieldCount))
            {
                // do not throw but return -1 to denote a problem
                return -1;
            }
            if ((m_Values[column] == null) || (!(m_Values[column] is NativeByteArrayBackingStoreStream)))
            {
                return -1;
            }
            NativeByteArrayBackingStoreStream stream = (NativeByteArrayBackingStoreStream)m_Values[column];
            if (!stream.IsString)
            {
                return -1;
            }
            return (int) stream.Length/2;
        }
        // Returns the name of the specified column.
        public string GetName(int column)
        {
            CheckClosed();
            // No range check is made here, so an invalid ordinal fails with the array's own index
            // exception.
            return m_ColumnDetails[column].Name;
        }

        /// <summary>
        /// Describes one column through six SQLColAttribute calls. String attributes come back in
        /// m_AttributeString, and numeric ones in the extraInfo pointer.
        /// </summary>
        private ColumnData GetColumn(int column)
        {
            CheckClosed();

            ColumnData thisCol = new ColumnData();

            // get the name of the column
            m_AttributeString.Length = 0;
            short messLength;
            IntPtr extraInfo;
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        NativeSQLServerBindings.SQL_DESC_NAME, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                NativeSQLServerBindings.SQL_DESC_NAME,
                m_AttributeString, m_AttributeString.Capacity);
            // The returned length is in bytes of wide characters, so it is halved: 8 bytes give a
            // 4-character name.
            thisCol.Name = m_AttributeString.ToString(0, (messLength/2));

            // type name
            m_AttributeString.Length = 0;
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        NativeSQLServerBindings.SQL_DESC_TYPE_NAME, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                NativeSQLServerBindings.SQL_DESC_TYPE_NAME,
                m_AttributeString, m_AttributeString.Capacity);
            thisCol.Type = m_AttributeString.ToString(0, (messLength/2));

            // type
            m_AttributeString.Length = 0;
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        NativeSQLServerBindings.SQL_DESC_CONCISE_TYPE, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                NativeSQLServerBindings.SQL_DESC_CONCISE_TYPE, m_AttributeString, m_AttributeString.Capacity);
            // The concise type is numeric, so it is read from extraInfo rather than from the
            // string buffer. This value drives every type switch in the reader.
            thisCol.SqlType = extraInfo.ToInt32();

            // is unsigned

            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        NativeSQLServerBindings.SQL_DESC_UNSIGNED, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                NativeSQLServerBindings.SQL_DESC_UNSIGNED, m_AttributeString, m_AttributeString.Capacity);
            thisCol.IsUnsigned = extraInfo.ToInt32() == NativeSQLServerBindings.SQL_TRUE;


            // Attribute code 1005 is requested and its numeric result is stored as Precision.
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        1005, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                (ushort)1005, m_AttributeString, m_AttributeString.Capacity);
            // The cast to byte keeps only the low 8 bits of the result.
            thisCol.Precision = (byte) extraInfo.ToInt32();


            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        NativeSQLServerBindings.SQL_DESC_SCALE, m_AttributeString,
                                                        1024, out messLength,
                                                        out extraInfo), "SQLColAttribute", m_RowSetStmt.m_Handle, column + 1,
                NativeSQLServerBindings.SQL_DESC_SCALE, m_AttributeString, m_AttributeString.Capacity);
            thisCol.Scale = (byte) extraInfo.ToInt32();
            return thisCol;
        }

        /// <summary>
        /// CheckClosed runs first, so a closed or cancelled reader reports that before the
        /// not-supported error.
        /// </summary>
        public IDataReader GetData(int i)
        {
            CheckClosed();
            throw new NotSupportedException("GetData is not supported.");
        }

        // Returns a DataTable that describes the column metadata of the DataReader
        public DataTable GetSchemaTable()
        {
            CheckClosed();
            throw new NotSupportedException("GetSchemaTable is not supported.");
        }

        // Advances the data reader to the next result, when reading
        // the results of batch SQL statements.
        public bool NextResult()
        {
            CheckClosed();
            // Only moves the statement on. The column metadata and count from the constructor are
            // kept, so a following result set is read with the first set's column descriptions.
            short moveResult = NativeSQLServerBindings.SQLMoreResults(m_RowSetStmt.m_Handle);
            switch (moveResult)
            {
                case NativeSQLServerBindings.SQL_SUCCESS:
                case NativeSQLServerBindings.SQL_SUCCESS_WITH_INFO:
                    return true;
                case NativeSQLServerBindings.SQL_NO_DATA:
                    return false;
                default:
                    NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt, moveResult, "SQLMoreResults",
                        m_RowSetStmt.m_Handle);
                    return false;
            }
        }

        // Gets the value of the specified column as a string.
        public string GetString(int i)
        {
            // A database null comes back as a null reference.
            SqlString value = GetSqlString(i);
            return value.IsNull ? null : value.Value;
        }

        /// <summary>
        /// Decodes the cached UTF-16 stream for the current row. It rewinds the stream first, so it
        /// can be called more than once. A null flag, a missing stream, a failed seek or a short
        /// read all give SqlString.Null, and an empty stream gives an empty string.
        /// </summary>
        public SqlString GetSqlString(int i)
        {
            CheckClosed();
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            if ((m_Values[i] == null) || (!(m_Values[i] is NativeByteArrayBackingStoreStream)) || ((NativeByteArrayBackingStoreStream)m_Values[i]).IsNull)
            {
                return SqlString.Null;
            }
            NativeByteArrayBackingStoreStream stream = (NativeByteArrayBackingStoreStream)m_Values[i];
            if (stream.Seek(0, SeekOrigin.Begin) != 0)
            {
                return SqlString.Null;
            }
            var bytes = new byte[stream.Length];
            if (stream.Length > 0)
            {
                if (stream.Read(bytes, 0, bytes.Length) == bytes.Length)
                {
                    return new SqlString(Encoding.Unicode.GetString(bytes));
                }
                return SqlString.Null;
            }
            return new SqlString(string.Empty);
        }

        // Gets the value of the specified column as a byte array.
        private byte[] GetBytes(int i)
        {
            CheckClosed();
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            if ((m_Values[i] == null) || (!(m_Values[i] is NativeByteArrayBackingStoreStream)) || ((NativeByteArrayBackingStoreStream)m_Values[i]).IsNull)
            {
                return null;
            }
            NativeByteArrayBackingStoreStream stream = (NativeByteArrayBackingStoreStream)m_Values[i];
            if (stream.Seek(0, SeekOrigin.Begin) != 0)
            {
                return null;
            }
            var bytes = new byte[stream.Length];
            if (stream.Length > 0)
            {
                stream.Read(bytes, 0, bytes.Length);
            }
            return bytes;
        }

        /// <summary>
        /// Maps the concise SQL type to a CLR type, using the unsigned flag for integers; a signed
        /// tinyint maps to SByte. Any code not listed throws.
        /// </summary>
        private static Type DetermineColumnType(ColumnData data)
        {
            switch (data.SqlType)
            {
                case -25:
                case NativeSQLServerBindings.SQL_BIGINT:
                    return data.IsUnsigned ? typeof (UInt64) : typeof (Int64);
                case -16:
                case NativeSQLServerBindings.SQL_INTEGER:
                    return data.IsUnsigned ? typeof (UInt32) : typeof (Int32);
                case -15:
                case NativeSQLServerBindings.SQL_SMALLINT:
                    return data.IsUnsigned ? typeof (UInt16) : typeof (Int16);
                case -28:
                case NativeSQLServerBindings.SQL_TINYINT:
                    return data.IsUnsigned ? typeof (Byte) : typeof (SByte);
                case -4:
                case NativeSQLServerBindings.SQL_VARBINARY:
                case NativeSQLServerBindings.SQL_BINARY:
                    return typeof (byte[]);
                case NativeSQLServerBindings.SQL_BIT:
                    return typeof (bool);
                case NativeSQLServerBindings.SQL_DATE:
                case NativeSQLServerBindings.SQL_TIMESTAMP:
                case NativeSQLServerBindings.SQL_TYPE_DATE:
                case NativeSQLServerBindings.SQL_TYPE_TIME:
                case NativeSQLServerBindings.SQL_TYPE_TIMESTAMP:
                    return typeof (DateTime);
                case NativeSQLServerBindings.SQL_NUMERIC:
                case NativeSQLServerBindings.SQL_DECIMAL:
                    return typeof (decimal);
                case NativeSQLServerBindings.SQL_FLOAT:
                case NativeSQLServerBindings.SQL_DOUBLE:
                    return typeof (double);
                case NativeSQLServerBindings.SQL_REAL:
                    return typeof (float);
                case NativeSQLServerBindings.SQL_GUID:
                    return typeof (Guid);
                case NativeSQLServerBindings.SQL_SS_XML:
                case NativeSQLServerBindings.SQL_WLONGVARCHAR:
                case NativeSQLServerBindings.SQL_WVARCHAR:
                case NativeSQLServerBindings.SQL_WCHAR:
                case NativeSQLServerBindings.SQL_LONGVARCHAR:
                case NativeSQLServerBindings.SQL_CHAR:
                case NativeSQLServerBindings.SQL_VARCHAR:
                    return typeof (string);
                case NativeSQLServerBindings.SQL_SS_UDT:
                case NativeSQLServerBindings.SQL_SS_VARIANT:
                    return typeof (object);
                default:
                    throw new NativeSQLException(string.Format("Invalid Column Type {0}", data.SqlType));
            }
        }

        // get the name of the data type of the underlying data.
        public string GetDataTypeName(int i)
        {
            CheckClosed();
            return m_ColumnDetails[i].Type;
        }

        // Get the datatype of the underlying data.
        public Type GetFieldType(int i)
        {
            CheckClosed();

            ColumnData thisColumn = m_ColumnDetails[i];
            if (thisColumn.ClrType == null)
            {
                thisColumn.ClrType = DetermineColumnType(thisColumn);
            }
            return thisColumn.ClrType;
        }

        // Gets the number of columns in the current row.
        public int FieldCount
        {
            get
            {
                return m_FieldsCount;
            }
        }

        /// <summary>
        /// Fetches one fixed-size value into the shared unmanaged buffer. The creator must read
        /// that buffer before the next native call overwrites it. A negative length flags the
        /// column as null and returns the null delegate's value instead.
        /// </summary>
        private T GetSpecialisedType<T>(int i, int bufferSize, short nativeType, TCreationDelegate<T> creator, TNullDelegate<T> wrapper) 
        {
            CheckClosed();
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            IntPtr retLen; // store the returned length
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLGetData(
                    m_RowSetStmt.m_Handle, (ushort)(i + 1), nativeType, m_InteropDataBuffer, bufferSize, out retLen),
                "SQLGetData", m_RowSetStmt.m_Handle, 
                (ushort)(i + 1), nativeType, m_InteropDataBuffer, bufferSize);
            if (retLen.ToInt32() < 0)
            {
                SetNullFlag(true, i);                
                return wrapper.Invoke();
            }
            return creator.Invoke(m_InteropDataBuffer, bufferSize, nativeType);
        }

        /// <summary>
        /// A database null is reported as false.
        /// </summary>
        public bool GetBoolean(int i)
        {
            SqlBoolean value =GetSqlBoolean(i);
            return !value.IsNull && value.Value;
        }

        public SqlBoolean GetSqlBoolean(int i)
        {
            return GetSpecialisedType(i, SqlBoolean.Null);
        }

        /// <summary>
        /// Reads the cached value without touching the driver. If the slot holds a different type,
        /// the null value is returned rather than a conversion: for example, GetSqlInt32 on a
        /// bigint column gives SqlInt32.Null.
        /// </summary>
        private T GetSpecialisedType<T>(int i, T nullValue) 
        {
            CheckClosed();
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            if ((m_Values == null) || (m_Values[i] == null) || !(m_Values[i] is T))
            {
                return nullValue;
            }
            return (T)m_Values[i];
        }

        /// <summary>
        /// Returns the raw cached object, which for text and binary columns is the backing-store
        /// stream itself, not a string or array.
        /// </summary>
        public object GetSqlValue(int i)
        {
            CheckClosed();
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            if ((m_Values == null) || (m_Values[i] == null))
            {
                return null;
            }
            return m_Values[i];
        }

        #endregion

        #region IDataRecord Members
        public SqlBoolean GetSqlBooleanEx(int i)
        {
          // One byte is fetched as SQL_BIT and turned into a SqlBoolean by its creator.
          return GetSpecialisedType(i, 1, NativeSQLServerBindings.SQL_BIT, SqlBooleanCreator, SqlBooleanNull);
        }

        public SqlGuid GetSqlGuidEx(int i)
        {
          // A GUID is read as its 16 raw bytes.
          return GetSpecialisedType(i, 16, NativeSQLServerBindings.SQL_GUID,
              SqlGuidCreator, SqlGuidNull);
        }

        public SqlGuid GetSqlGuid(int i)
        {
          return GetSpecialisedType(i, SqlGuid.Null);
        }

        public Guid GetGuid(int i)
        {
          SqlGuid val = GetSqlGuid(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return Guid.Empty;
        }

        /// <summary>
        /// The cached UTF-16 text is encoded again to bytes and wrapped in a MemoryStream for the
        /// SqlXml.
        /// </summary>
        public SqlXml GetSqlXml(int i)
        {
          SqlString val = GetSqlString(i);
          if (!val.IsNull)
          {
            return new SqlXml(new MemoryStream(Encoding.Unicode.GetBytes(val.Value)));
          }
          return SqlXml.Null;
        }

        public SqlInt16 GetSqlInt16(int i)
        {
          return GetSpecialisedType(i, SqlInt16.Null);
        }

        /// <summary>
        /// Relies on the cached SqlDecimal, so it only gives a value for numeric or decimal
        /// columns.
        /// </summary>
        public SqlMoney GetSqlMoney(int i)
        {
          SqlDecimal sqlDecimal = this.GetSqlDecimal(i);
          if (!sqlDecimal.IsNull)
          {
            return new SqlMoney(sqlDecimal.Value);
          }
          return SqlMoney.Null;
        }

        /// <summary>
        /// A null byte array from GetBytes, whether from a database null or a non-stream column,
        /// becomes SqlBinary.Null.
        /// </summary>
        public SqlBinary GetSqlBinary(int i)
        {
          byte[] bytes = this.GetBytes(i);
          if (bytes != null)
          {
            return new SqlBinary(bytes);
          }
          return SqlBinary.Null;
        }

        public SqlInt16 GetSqlInt16Ex(int i, int nativeType)
        {
          // The SQL type code is narrowed to short and passed as the fetch type, with a 2-byte
          // buffer.
          return GetSpecialisedType(i, 2, (short)nativeType, SqlInt16Creator, SqlInt16Null);
        }

        public Int16 GetInt16(int i)
        {
          SqlInt16 val = GetSqlInt16(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return 0;
        }

        public SqlInt32 GetSqlInt32(int i)
        {
          return GetSpecialisedType(i, SqlInt32.Null);
        }

        public SqlInt32 GetSqlInt32Ex(int i, int nativeType)
        {
          return GetSpecialisedType(i, 4, (short)nativeType, SqlInt32Creator, SqlInt32Null);
        }

        public Int32 GetInt32(int i)
        {
          SqlInt32 val = GetSqlInt32(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return 0;
        }

        public SqlInt64 GetSqlInt64(int i)
        {
          return GetSpecialisedType(i, SqlInt64.Null);
        }

        public SqlInt64 GetSqlInt64Ex(int i, int nativeType)
        {
          return GetSpecialisedType(i, 8, (short)nativeType, SqlInt64Creator, SqlInt64Null);
        }

        public Int64 GetInt64(int i)
        {
          SqlInt64 val = GetSqlInt64(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return (Int64)0;
        }

        public SqlSingle GetSqlSingle(int i)
        {
          return GetSpecialisedType(i, SqlSingle.Null);
        }

        public SqlSingle GetSqlSingleEx(int i)
        {
          // Fetched as a 4-byte C float and rebuilt from those bytes by SqlSingleCreator.
          return GetSpecialisedType(i, 4, NativeSQLServerBindings.SQL_C_FLOAT, SqlSingleCreator, SqlSingleNull);
        }

        public Single GetFloat(int i)
        {
          SqlSingle val = GetSqlSingle(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return 0f;
        }

        public SqlDouble GetSqlDouble(int i)
        {
          return GetSpecialisedType(i, SqlDouble.Null);
        }

        public SqlDouble GetSqlDoubleEx(int i)
        {
            // Fetched as an 8-byte C double.
            return GetSpecialisedType(i, 8, NativeSQLServerBindings.SQL_C_DOUBLE, SqlDoubleCreator, SqlDoubleNull);
        }

        public Double GetDouble(int i)
        {
          SqlDouble val = GetSqlDouble(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return 0.0;
        }

        public SqlByte GetSqlByte(int i)
        {
          return GetSpecialisedType(i, SqlByte.Null);
        }

        public SqlByte GetSqlByteEx(int i, int nativeType)
        {
          return GetSpecialisedType(i, 1, (short)nativeType, SqlByteCreator, SqlByteNull);
        }

        public Byte GetByte(int i)
        {
          SqlByte sqlByte = GetSqlByte(i);
          if (!sqlByte.IsNull)
          {
            return sqlByte.Value;
          }
          // A database null gives 0, which is Byte.MinValue.
          return Byte.MinValue;
        }

        public Char GetChar(int i)
        {
          // Throws without checking whether the reader is closed or cancelled.
          throw new NotSupportedException("GetChar is not supported");
        }

        public SqlDecimal GetSqlDecimal(int i)
        {
          return GetSpecialisedType(i, SqlDecimal.Null);
        }

        public SqlDecimal GetSqlDecimalEx(int i)
        {
          // The value is fetched as wide-character text, so the driver keeps every fractional
          // digit; 2050 bytes is the size of the native buffer.
          return GetSpecialisedType(i, 2050, 
              NativeSQLServerBindings.SQL_C_WCHAR, SqlDecimalStringCreator, SqlDecimalNull);
        }

        public Decimal GetDecimal(int i)
        {
          SqlDecimal val = GetSqlDecimal(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          return new Decimal(0);
        }

        public SqlDateTime GetSqlDateTime(int i)
        {
          return GetSpecialisedType(i, SqlDateTime.Null);
        }

        public SqlDateTime GetSqlDateTimeEx(int i, int nativeType)
        {
          // The nativeType argument is not used; every date and time column is fetched as a
          // 16-byte timestamp structure.
          return GetSpecialisedType(i, 16, (short)NativeSQLServerBindings.SQL_TYPE_TIMESTAMP, SqlDateTimeCreator, SqlDateTimeNull);
        }

        public DateTime GetDateTime(int i)
        {
          SqlDateTime val = GetSqlDateTime(i);
          if (!val.IsNull)
          {
            return val.Value;
          }
          // A database null gives DateTime.MinValue rather than DBNull.
          return DateTime.MinValue;
        }

        #endregion

        #region IDataReader Members

        public object this[int i]
        {
            get
            {
                CheckClosed();
                return GetValue(i);
            }
        }

        public object this[string column]
        {
            get
            {
                CheckClosed();
                return GetValue(GetOrdinal(column));
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match. The first of any duplicate names wins, and -1 means
        /// not found. The string indexer passes that -1 on to GetValue, where indexing the column
        /// array throws.
        /// </summary>
        public int GetOrdinal(string column)
        {
            CheckClosed();
            for (int loop = 0; loop < FieldCount; loop++)
            {
                ColumnData colData = m_ColumnDetails[loop];
                if (colData.Name == column)
                {
                    return loop;
                }
            }
            return -1;
        }

        public object GetValue(int i)
        {
            CheckClosed();
            // Looks up the column's SQL type and hands it to the private overload; an invalid
            // ordinal throws from the array access.
            return GetValue(i, m_ColumnDetails[i].SqlType);
        }

        /// <summary>
        /// Converts the cached value to a plain CLR value. Nulls become defaults rather than
        /// DBNull; for example, a null integer column returns 0. Callers must use IsDBNull to tell
        /// the two apart.
        /// </summary>
        private object GetValue(int column, int sqlType)
        {
            CheckClosed();
            switch (sqlType)
            {
                case -25:
                case NativeSQLServerBindings.SQL_BIGINT:
                    return GetInt64(column);
                case -16:
                case NativeSQLServerBindings.SQL_INTEGER:
                    return GetInt32(column);
                case -15:
                case NativeSQLServerBindings.SQL_SMALLINT:
                    return GetInt16(column);
                case -28:
                case NativeSQLServerBindings.SQL_TINYINT:
                    return GetByte(column);
                case -4:
                case NativeSQLServerBindings.SQL_VARBINARY:
                case NativeSQLServerBindings.SQL_BINARY:
                    return GetBytes(column);
                case NativeSQLServerBindings.SQL_BIT:
                    return GetBoolean(column);
                case NativeSQLServerBindings.SQL_DATE:
                case NativeSQLServerBindings.SQL_TIMESTAMP:
                case NativeSQLServerBindings.SQL_TYPE_DATE:
                case NativeSQLServerBindings.SQL_TYPE_TIME:
                case NativeSQLServerBindings.SQL_TYPE_TIMESTAMP:
                    return GetDateTime(column);
                case NativeSQLServerBindings.SQL_NUMERIC:
                case NativeSQLServerBindings.SQL_DECIMAL:
                    return GetDecimal(column);
                case NativeSQLServerBindings.SQL_FLOAT:
                case NativeSQLServerBindings.SQL_DOUBLE:
                    return GetDouble(column);
                case NativeSQLServerBindings.SQL_REAL:
                    return GetFloat(column);
                case NativeSQLServerBindings.SQL_GUID:
                    return GetGuid(column);
                case NativeSQLServerBindings.SQL_SS_XML:
                case NativeSQLServerBindings.SQL_WLONGVARCHAR:
                case NativeSQLServerBindings.SQL_WVARCHAR:
                case NativeSQLServerBindings.SQL_WCHAR:
                case NativeSQLServerBindings.SQL_LONGVARCHAR:
                case NativeSQLServerBindings.SQL_CHAR:
                case NativeSQLServerBindings.SQL_VARCHAR:
                    return GetString(column);
                case NativeSQLServerBindings.SQL_SS_VARIANT:
                    // A variant column returns whatever GetStringEx cached for it: a SqlTypes
                    // value, a stream, or null.
                    return m_Values[column];
                case NativeSQLServerBindings.SQL_SS_UDT:
                    // A UDT column was read through the string path, so it is returned as the
                    // decoded text.
                    return GetString(column);
                default:
                    throw new NativeSQLException(string.Format("Unrecognised Column type {0}", sqlType));
            }
        }

        /// <summary>
        /// Handles a variant column in two steps. A zero-length SQLGetData only reports whether the
        /// value is null. If it is not null, SQLColAttribute is asked for attribute 1215, and its
        /// numeric result is used as the SQL type for a second dispatch through GetDataEx.
        /// </summary>
        private object GetStringEx(int column)
        {
            CheckClosed();
            if ((column < 0) || (column >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", column));
            }

            IntPtr retLen; // store the returned length
            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLGetData(
                    m_RowSetStmt.m_Handle, (ushort)(column + 1), NativeSQLServerBindings.SQL_C_BINARY, m_InteropDataBuffer, 
                    0, out retLen),
                "SQLGetData", m_RowSetStmt.m_Handle, 
                (ushort)(column + 1), NativeSQLServerBindings.SQL_C_BINARY, IntPtr.Zero, 0);

            if (retLen.ToInt32() < 0)
            {
                SetNullFlag(true, column);
                // A null variant is flagged in the bit array and cached as null.
                return null;
            }

            m_AttributeString.Length = 0;
            short messLength;
            IntPtr extraInfo;

            NativeSQLServerBindings.ThrowIfNativeError(m_RowSetStmt,
                NativeSQLServerBindings.SQLColAttribute(m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        1215,
                                                        m_AttributeString, 1024,
                                                        out messLength, out extraInfo), "SQLColAttribute",
                                                        m_RowSetStmt.m_Handle, (ushort)(column + 1),
                                                        1215, m_AttributeString,
                                                        (short) m_AttributeString.Capacity);

            return GetDataEx(column, extraInfo.ToInt32());
        }


        /// <summary>
        /// Fills as many slots as both the array and the row allow: a 3-slot array and 5 columns
        /// gives 3, which is also the return value.
        /// </summary>
        public int GetValues(object[] values)
        {
            CheckClosed();
            int length = Math.Min(values.Length, FieldCount);
            for (int loop = 0; loop < length; loop++)
            {
                values[loop] = GetValue(loop);
            }
            return length;
        }

        public bool IsDBNull(int i)
        {
            CheckClosed();
            // Reads the bit set by SetNullFlag for this row. Before the first Read the bit array
            // has not been created, so this call fails then.
            return ((m_DataLengths[i / 8] & (1 << (i % 8))) > 0);
        }

        #endregion

        #region IDataRecord Members

        /// <summary>
        /// Copies characters from a cached UTF-16 stream. Character positions and counts are
        /// doubled into byte offsets. For example, dataIndex 3 and length 4 read bytes 6 to 13; if
        /// the stream has only 10 bytes, the length is cut to 4 bytes and 2 characters are
        /// returned. The buffer size check is in characters and is made before the doubling.
        /// </summary>
        public long GetChars(int i, long dataIndex, char[] buffer, int bufferIndex, int length)
        {
          CheckClosed();
          if (buffer == null)
            throw new NativeSQLException("Buffer is null");
          if (buffer.Length < (bufferIndex + length))
            throw new NativeSQLException("Buffer isn't big enough for the data");
          if ((i < 0) || (i >= FieldCount))
          {
            throw new NativeSQLException(string.Format("{0} is not a valid column", i));
          }
          if ((m_Values == null) || (m_Values[i] == null) || !(m_Values[i] is NativeByteArrayBackingStoreStream) || ( ((NativeByteArrayBackingStoreStream)m_Values[i]).IsNull))
          {
            return 0;
          }
          NativeByteArrayBackingStoreStream stream = (NativeByteArrayBackingStoreStream)m_Values[i];
            // string data: Char count, stream offset, (2 byte letters)
            // buffer gets data
            length *= 2;
            dataIndex *= 2;
            if ((dataIndex + length) > stream.Length)
            {
                // Trims the request so it does not read past the end of the stream.
                length = (int) (stream.Length - dataIndex);
            }
            if (length == 0)
            {
                return 0;
            }
            if (stream.Seek(dataIndex, SeekOrigin.Begin) != dataIndex)
            {
                throw new NativeSQLException("Can't read stream");
            }
            // An odd byte count cannot form a whole character, so the last byte is dropped.
            if (length % 2 != 0)
            {
                length--;
            }
            var tmpbuffer = new byte[length];
            int read = stream.Read(tmpbuffer, 0, length);
            int idx = bufferIndex;
            for (int loop = 0; loop < read; loop += 2)
            {
                buffer[idx++] = BitConverter.ToChar(tmpbuffer, loop);
            }            
            // The result is the number of characters written, which is half the bytes read.
            return read/2;            
        }


        /// <summary>
        /// Unlike GetChars, offsets and lengths are in bytes. The length is trimmed at the end of
        /// the stream, and the result is the count the stream actually reads.
        /// </summary>
        public long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            CheckClosed();
            if (buffer == null)
                throw new NativeSQLException("Buffer is null");
            if (buffer.Length < (bufferIndex + length))
                throw new NativeSQLException("Buffer isn't big enough for the data");
            if ((i < 0) || (i >= FieldCount))
            {
                throw new NativeSQLException(string.Format("{0} is not a valid column", i));
            }
            if ((m_Values == null) || (m_Values[i] == null) || !(m_Values[i] is NativeByteArrayBackingStoreStream) || (((NativeByteArrayBackingStoreStream)m_Values[i]).IsNull))
            {
                return 0;
            }
            NativeByteArrayBackingStoreStream stream = (NativeByteArrayBackingStoreStream)m_Values[i];
            // binary: length, stream offset, buffer gets data
            if ((dataIndex + length) > stream.Length)
            {
                length = (int) (stream.Length - dataIndex);
            }
            if (stream.Seek(dataIndex, SeekOrigin.Begin) != dataIndex)
            {
                throw new NativeSQLException("Can't read stream");
            }
            return stream.Read(buffer, bufferIndex, length);
        }

        #endregion

        #region delegate definitions
        /// <summary>
        /// Each creator below reads from the shared unmanaged buffer right after SQLGetData has
        /// filled it, before any other native call.
        /// </summary>
        private static SqlBoolean SqlBooleanCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          // Any nonzero byte becomes true.
          return new SqlBoolean(Marshal.ReadByte(interopDataBuffer));
        }

        private static SqlBoolean SqlBooleanNull()
        {
            return SqlBoolean.Null;
        }

        /// <summary>
        /// Scratch array reused for every GUID fetch, so it is sized for exactly 16 bytes.
        /// </summary>
        private readonly byte[] m_GuidData = new byte[16];
        private SqlGuid SqlGuidCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          Marshal.Copy(interopDataBuffer, m_GuidData, 0, tSize);
          return new SqlGuid(m_GuidData);
        }

        private static SqlGuid SqlGuidNull()
        {
            return SqlGuid.Null;
        }

        private static SqlInt16 SqlInt16Creator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          return new SqlInt16(Marshal.ReadInt16(interopDataBuffer));
        }

        private static SqlInt16 SqlInt16Null()
        {
            return SqlInt16.Null;
        }

        private static SqlInt32 SqlInt32Creator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          return new SqlInt32(Marshal.ReadInt32(interopDataBuffer));
        }

        private static SqlInt32 SqlInt32Null()
        {
          return SqlInt32.Null;
        }

        private static SqlInt64 SqlInt64Creator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          return new SqlInt64(Marshal.ReadInt64(interopDataBuffer));
        }

        private static SqlInt64 SqlInt64Null()
        {
          return SqlInt64.Null;
        }

        /// <summary>
        /// Scratch arrays reused for each fetch, so each float or double costs no new allocation.
        /// </summary>
        private readonly Byte[] m_Singlebytes = new Byte[4];
        private SqlSingle SqlSingleCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          Marshal.Copy(interopDataBuffer, m_Singlebytes, 0, 4);
          return new SqlSingle(BitConverter.ToSingle(m_Singlebytes, 0));
        }
        private static SqlSingle SqlSingleNull()
        {
          return SqlSingle.Null;
        }

        private readonly Byte[] m_doublebytes = new Byte[8];
        private SqlDouble SqlDoubleCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          Marshal.Copy(interopDataBuffer, m_doublebytes, 0, 8);
          return new SqlDouble(BitConverter.ToDouble(m_doublebytes, 0));
        }

        private static SqlDouble SqlDoubleNull()
        {
            return SqlDouble.Null;
        }

        private static SqlByte SqlByteCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          return new SqlByte(Marshal.ReadByte(interopDataBuffer));
        }

        private static SqlByte SqlByteNull()
        {
            return SqlByte.Null;
        }

        /// <summary>
        /// Rebuilds a SqlDecimal from an ODBC numeric structure. Byte 0 is the precision, byte 1
        /// the scale, byte 2 the sign flag, and 16 value bytes follow. The loop reads 32-bit words
        /// at offsets 3, 7, 11 and 15, which map to indexes 0 to 3. tSize may not exceed the
        /// 19-byte scratch array.
        /// </summary>
        private readonly int [] m_scaleBits = new int[4];
        private readonly Byte[] m_Decimalbytes = new Byte[19];
        private SqlDecimal SqlDecimalCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
            Marshal.Copy(interopDataBuffer, m_Decimalbytes, 0, tSize);
            
            for (int loop = 3; loop < m_Decimalbytes.Length; loop+=4)
            {
                m_scaleBits[loop/4] = BitConverter.ToInt32(m_Decimalbytes, loop);
            }
            return new SqlDecimal(m_Decimalbytes[0], m_Decimalbytes[1], m_Decimalbytes[2] > 0, m_scaleBits);
        }

        /// <summary>
        /// PtrToStringUni reads up to the wide-character terminator the driver wrote after the
        /// text. SqlDecimal.Parse throws if the text is not a number.
        /// </summary>
        private static SqlDecimal SqlDecimalStringCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
            return SqlDecimal.Parse(Marshal.PtrToStringUni(interopDataBuffer));
        }

        private static SqlDecimal SqlDecimalNull()
        {
            // SqlByte.Null is converted implicitly to SqlDecimal, and the result is a null
            // SqlDecimal.
            return SqlByte.Null;
        }


        /// <summary>
        /// Reads an ODBC timestamp structure: six 16-bit fields for year, month, day, hour, minute
        /// and second at offsets 0 to 10, then a 32-bit fraction in nanoseconds at offset 12.
        /// </summary>
        private readonly Int16[] m_Dates = new Int16[6];
        private SqlDateTime SqlDateTimeCreator(IntPtr interopDataBuffer, int tSize, short nativeType)
        {
          int pos = 0;
          for (int loop = 0; loop < 6; loop++)
          {
            m_Dates[loop] = Marshal.ReadInt16(interopDataBuffer, pos);
            pos += 2;
          }

          int fraction = Marshal.ReadInt32(interopDataBuffer, 12);

          // Date-only and time-only columns are fetched as a full timestamp, so the driver fills
          // every field; the DateTime constructor throws if they form an invalid date.
          DateTime val = new DateTime(m_Dates[0], m_Dates[1], m_Dates[2], m_Dates[3], m_Dates[4], m_Dates[5]);
          // Nanoseconds divided by 100 give ticks: 123456700 ns becomes 1234567 ticks. SqlDateTime
          // then rounds to its own coarser precision and throws for dates before its minimum year
          // of 1753.
          return new SqlDateTime(val.AddTicks(fraction/100));
        }

        private static SqlDateTime SqlDateTimeNull()
        {
            return SqlDateTime.Null;
        }

        /// <summary>
        /// Signature shared by the creators: the filled buffer, the size that was fetched, and the
        /// fetch type.
        /// </summary>
        public delegate T TCreationDelegate<T>(IntPtr i, int tSize, short nativeType);
        public delegate T TNullDelegate<T>();

        #endregion

        /// <summary>
        /// Mutable description of one result column, built by GetColumn. ClrType stays null until
        /// GetFieldType fills it.
        /// </summary>
        internal class ColumnData
        {
            internal string Name;
            internal Type ClrType;
            internal int SqlType;
            internal string Type;
            internal bool IsUnsigned;
            internal byte Precision;
            internal byte Scale;
        }
    }
}
