namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// The ODBC calls and constants the native reader uses (sql.h, sqlext.h, sqlncli.h), through the
    /// system's ODBC driver manager, wide-character entry points.
    /// </summary>
    internal static class NativeSQLServerBindings
    {
        private const string Odbc = "odbc32.dll";

        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_NO_DATA = 100;
        public const int SQL_TRUE = 1;

        public const int SQL_CHAR = 1;
        public const int SQL_NUMERIC = 2;
        public const int SQL_DECIMAL = 3;
        public const int SQL_INTEGER = 4;
        public const int SQL_SMALLINT = 5;
        public const int SQL_FLOAT = 6;
        public const int SQL_REAL = 7;
        public const int SQL_DOUBLE = 8;
        public const int SQL_DATE = 9;
        public const int SQL_TIMESTAMP = 11;
        public const int SQL_VARCHAR = 12;
        public const int SQL_TYPE_DATE = 91;
        public const int SQL_TYPE_TIME = 92;
        public const int SQL_TYPE_TIMESTAMP = 93;
        public const int SQL_LONGVARCHAR = -1;
        public const int SQL_BINARY = -2;
        public const int SQL_VARBINARY = -3;
        public const int SQL_BIGINT = -5;
        public const int SQL_TINYINT = -6;
        public const int SQL_BIT = -7;
        public const int SQL_WCHAR = -8;
        public const int SQL_WVARCHAR = -9;
        public const int SQL_WLONGVARCHAR = -10;
        public const int SQL_GUID = -11;
        public const int SQL_SS_VARIANT = -150;
        public const int SQL_SS_UDT = -151;
        public const int SQL_SS_XML = -152;

        public const short SQL_C_WCHAR = -8;
        public const short SQL_C_BINARY = -2;
        public const short SQL_C_DOUBLE = 8;
        public const short SQL_C_FLOAT = 7;

        public const ushort SQL_DESC_CONCISE_TYPE = 2;
        public const ushort SQL_DESC_UNSIGNED = 8;
        public const ushort SQL_DESC_TYPE_NAME = 14;
        public const ushort SQL_DESC_SCALE = 1006;
        public const ushort SQL_DESC_NAME = 1011;

        private const short SQL_HANDLE_ENV = 1;
        private const short SQL_HANDLE_DBC = 2;
        private const int SQL_ATTR_ODBC_VERSION = 200;
        private const int SQL_OV_ODBC3 = 3;
        private const ushort SQL_DRIVER_NOPROMPT = 0;
        private const short SQL_NTS = -3;

        [DllImport(Odbc)]
        private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport(Odbc)]
        internal static extern short SQLFreeHandle(short handleType, IntPtr handle);

        [DllImport(Odbc)]
        private static extern short SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength);

        [DllImport(Odbc, EntryPoint = "SQLDriverConnectW", CharSet = CharSet.Unicode)]
        private static extern short SQLDriverConnect(IntPtr connectionHandle, IntPtr windowHandle, string inConnectionString, short stringLength1,
            StringBuilder outConnectionString, short bufferLength, out short stringLength2Ptr, ushort driverCompletion);

        [DllImport(Odbc)]
        internal static extern short SQLDisconnect(IntPtr connectionHandle);

        [DllImport(Odbc, EntryPoint = "SQLGetDiagRecW", CharSet = CharSet.Unicode)]
        private static extern short SQLGetDiagRec(short handleType, IntPtr handle, short recNumber, StringBuilder sqlState,
            out int nativeError, StringBuilder messageText, short bufferLength, out short textLength);

        [DllImport(Odbc, EntryPoint = "SQLExecDirectW", CharSet = CharSet.Unicode)]
        internal static extern short SQLExecDirect(IntPtr statementHandle, string statementText, int textLength);

        [DllImport(Odbc, EntryPoint = "SQLPrepareW", CharSet = CharSet.Unicode)]
        internal static extern short SQLPrepare(IntPtr statementHandle, string statementText, int textLength);

        [DllImport(Odbc)]
        internal static extern short SQLExecute(IntPtr statementHandle);

        [DllImport(Odbc)]
        internal static extern short SQLCancel(IntPtr statementHandle);

        [DllImport(Odbc)]
        internal static extern short SQLFreeStmt(IntPtr statementHandle, ushort option);

        [DllImport(Odbc, EntryPoint = "SQLSetStmtAttrW")]
        internal static extern short SQLSetStmtAttr(IntPtr statementHandle, int attribute, IntPtr value, int stringLength);

        [DllImport(Odbc)]
        internal static extern short SQLFetch(IntPtr statementHandle);

        [DllImport(Odbc)]
        internal static extern short SQLMoreResults(IntPtr statementHandle);

        [DllImport(Odbc)]
        internal static extern short SQLNumResultCols(IntPtr statementHandle, ref short columnCount);

        [DllImport(Odbc, EntryPoint = "SQLRowCount")]
        private static extern short SQLRowCountNative(IntPtr statementHandle, out IntPtr rowCount);

        [DllImport(Odbc, EntryPoint = "SQLColAttributeW", CharSet = CharSet.Unicode)]
        internal static extern short SQLColAttribute(IntPtr statementHandle, ushort columnNumber, ushort fieldIdentifier,
            StringBuilder characterAttribute, short bufferLength, out short stringLength, out IntPtr numericAttribute);

        [DllImport(Odbc, EntryPoint = "SQLGetData")]
        private static extern short SQLGetDataNative(IntPtr statementHandle, ushort columnNumber, short targetType,
            IntPtr targetValue, IntPtr bufferLength, out IntPtr strLenOrInd);

        /// <summary>BufferLength is an SQLLEN, pointer-sized.</summary>
        internal static short SQLGetData(IntPtr statementHandle, ushort columnNumber, short targetType, IntPtr targetValue, int bufferLength, out IntPtr strLenOrInd)
        {
            return SQLGetDataNative(statementHandle, columnNumber, targetType, targetValue, new IntPtr(bufferLength), out strLenOrInd);
        }

        internal static short SQLRowCount(IntPtr statementHandle, out long rowCount)
        {
            IntPtr count;
            short rc = SQLRowCountNative(statementHandle, out count);
            rowCount = count.ToInt64();
            return rc;
        }

        /// <summary>
        /// A handle of the given type (1 environment, 2 connection, 3 statement) under its parent.
        /// </summary>
        internal static NativeSQLHandle AllocateHandle(short handleType, IntPtr inputHandle)
        {
            IntPtr handle;
            short rc = SQLAllocHandle(handleType, inputHandle, out handle);
            return new NativeSQLHandle(handleType, rc == SQL_SUCCESS || rc == SQL_SUCCESS_WITH_INFO ? handle : IntPtr.Zero);
        }

        /// <summary>
        /// An ODBC 3 environment and a connection in it, connected with the connection string.
        /// </summary>
        internal static void Connect(string connectionString, out NativeSQLHandle environment, out NativeSQLHandle connection)
        {
            environment = AllocateHandle(SQL_HANDLE_ENV, IntPtr.Zero);
            if (!environment.IsValid)
                throw new NativeSQLException("Could not allocate an ODBC environment");
            ThrowIfNativeError(environment, SQLSetEnvAttr(environment.m_Handle, SQL_ATTR_ODBC_VERSION, new IntPtr(SQL_OV_ODBC3), 0), "SQLSetEnvAttr");
            connection = AllocateHandle(SQL_HANDLE_DBC, environment.m_Handle);
            if (!connection.IsValid)
                throw new NativeSQLException("Could not allocate an ODBC connection");
            short outLength;
            ThrowIfNativeError(connection, SQLDriverConnect(connection.m_Handle, IntPtr.Zero, connectionString, SQL_NTS, null, 0, out outLength, SQL_DRIVER_NOPROMPT), "SQLDriverConnect");
        }

        /// <summary>
        /// Success, success with information and no data pass; any other return code throws with
        /// the handle's diagnostic records and the failed call's name.
        /// </summary>
        internal static void ThrowIfNativeError(NativeSQLHandle handle, short returnCode, string function, params object[] arguments)
        {
            if (returnCode == SQL_SUCCESS || returnCode == SQL_SUCCESS_WITH_INFO || returnCode == SQL_NO_DATA)
                return;

            var message = new StringBuilder(string.Format("{0} failed ({1})", function, returnCode));
            if (handle != null && handle.IsValid)
            {
                var state = new StringBuilder(6);
                var text = new StringBuilder(1024);
                int nativeError;
                short textLength;
                for (short record = 1; SQLGetDiagRec(handle.HandleType, handle.m_Handle, record, state, out nativeError, text, (short)text.Capacity, out textLength) == SQL_SUCCESS; record++)
                {
                    message.AppendFormat(": [{0}] {1}", state, text);
                }
            }
            throw new NativeSQLException(message.ToString());
        }
    }
}
