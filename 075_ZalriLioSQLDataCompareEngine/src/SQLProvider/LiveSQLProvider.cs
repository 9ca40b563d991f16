/*
 * Connects the data compare to a database on a running SQL Server. The constructor opens a
 * connection from the database's LiveConnectionInstructions metadata and records whether the user
 * holds UNMASK permission. That one connection serves row counts and table readers until Close or
 * Dispose releases it. Checksum comparison opens its own separate connection to run
 * sp_table_validation. Row counts are sent as batched multi-statement commands, using COUNT_BIG on
 * Azure and sysindexes elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    /// <summary>
    /// This class allows the data compare to interface with a SQL database on a running 
    /// server.
    /// </summary>
    internal sealed class LiveSQLProvider : DisposableBase, ISQLProvider
    {
        private readonly IDatabase m_Database;

        /// <summary>
        /// Opened in the constructor and owned by this provider. It is shared with every table
        /// reader this provider creates and is disposed with the provider.
        /// </summary>
        private readonly IDbConnection m_Connection;
        /// <summary>
        /// Read once at construction, so later permission changes are not seen.
        /// </summary>
        private readonly bool m_HasUnmaskPermission;

        [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotCaptureVariablesAttribute]
        internal LiveSQLProvider(IDatabase db, SessionSettings ss)
        {
            m_Database = db;

            var connectionDetails = m_Database.GetMetadata<LiveConnectionInstructions>();
            // A database without live connection metadata is rejected here, before any connection
            // is made.
            if (connectionDetails == null)
                throw new ArgumentException("Database passed into LiveSQLProvider needs to have LiveConnectionInstructions");

            m_Connection = connectionDetails.ConnectToDatabase(connectionDetails.DatabaseName);
            //If our data compare was predecessed by loading some objects, our connection may have been closed.
            m_Connection.OpenIfNecessary();
            // If the permission query fails, the connection just opened is closed before the
            // exception propagates, because the caller never receives a provider to dispose.
            try
            {
                m_HasUnmaskPermission = CheckForUnmaskPermission();
            }
            catch (Exception)
            {
                m_Connection.Close();
                throw;
            }
        }

        /// <summary>
        /// We want to avoid calling MS_BeginDataUnmasking unless our recon actually has the chance to return
        /// masked values, so we'll only do so if the current user can 'definitely not' see masked values.
        /// </summary>
        private bool CheckForUnmaskPermission()
        {
            // Pre-2016 servers do not support Dynamic Data Masking and will return false for HAS_PERMS_BY_NAME.
            // Consequently we treat those servers as if they always have unmask permission.
            if ((SQLVersion)m_Database.SqlServerVersionInfo.Build.Major < SQLVersion.SQL13)
                return true;

            // HAS_PERMS_BY_NAME can return NULL. ISNULL turns that into 1, so an unknown answer
            // counts as having permission.
            const string unmaskPermCommand = "SELECT ISNULL(HAS_PERMS_BY_NAME(NULL, 'database', 'UNMASK'), 1)";

            using (var cmd = m_Connection.CreateCommand())
            {
                cmd.CommandTimeout = 6000;
                cmd.CommandText = unmaskPermCommand;
                // The scalar result is converted to a boolean: 0 gives false and 1 gives true.
                return Convert.ToBoolean(cmd.ExecuteScalar());
            }
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// The shared connection is disposed only on the disposing path. Base cleanup runs in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Connection.Dispose();
            }

            base.Dispose(disposing);
        }
        public IDatabase Database
        {
            get { return m_Database; }
        }

        public ConnectionState State
        {
            get { return m_Connection.State; }
        }

        /// <summary>
        /// Uses a new connection rather than the shared one, and disposes it afterwards. Only the
        /// first side's table name and owner are passed. A negative timeout leaves the command's
        /// default timeout in place.
        /// </summary>
        internal ChecksumResults DoChecksumComparison(TableMapping mapping, int timeout)
        {
            var results = new ChecksumResults();

            var connectionDetails = m_Database.GetMetadata<LiveConnectionInstructions>();
            using (var connection = connectionDetails.ConnectToDatabase(connectionDetails.DatabaseName))
            {
                using (var cmd = connection.CreateCommand())
                {
                    connection.OpenIfNecessary();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_table_validation";
                    if (timeout >= 0)
                        cmd.CommandTimeout = timeout;

                    cmd.Parameters.Add(new SqlParameter("@table", SqlDbType.NVarChar) {Value = mapping.Obj1.Name});
                    cmd.Parameters.Add(new SqlParameter("@owner", SqlDbType.NVarChar) {Value = mapping.Obj1.Owner});
                    cmd.Parameters.Add(new SqlParameter("@rowcount_only", SqlDbType.TinyInt) {Value = 2});
                    var checksumOutputParam = new SqlParameter("@expected_checksum", SqlDbType.Decimal)
                        {Direction = ParameterDirection.Output};
                    var rowcountOutputParam = new SqlParameter("@expected_rowcount", SqlDbType.Int)
                        {Direction = ParameterDirection.Output};
                    cmd.Parameters.Add(checksumOutputParam);
                    cmd.Parameters.Add(rowcountOutputParam);

                    cmd.ExecuteNonQuery();
                    // The output parameters hold their values only after ExecuteNonQuery has run.
                    // Conversion uses the invariant culture.
                    results.checkSum = Convert.ToDecimal(checksumOutputParam.Value, CultureInfo.InvariantCulture);
                    results.rowCount = Convert.ToInt32(rowcountOutputParam.Value, CultureInfo.InvariantCulture);
                }
            }
            return results;
        }

        #region Nested type: ChecksumResults

        /// <summary>
        /// Holds the checksum and row count returned through the procedure's output parameters.
        /// </summary>
        internal class ChecksumResults
        {
            internal decimal checkSum;
            internal int rowCount;
        }

        #endregion

        public bool IsLiveServer
        {
            get { return true; }
        }

        public bool IsScript
        {
            get { return false; }
        }

        public bool IsBackup
        {
            get { return false; }
        }

        public bool HasUnmaskPermission { get { return m_HasUnmaskPermission; } }

        /// <summary>
        /// Appends one SELECT per non-null table to a shared buffer and sends the statements in
        /// batches. Null entries are skipped. Each result set in a batch contributes its first
        /// row's count to the total.
        /// </summary>
        public int GetRecordCount(List<ViewTableSuperClass> tableNames, ComparisonSession session)
        {
            if (tableNames == null)
                throw new ArgumentException("Argument must not be null", "tableNames");
            int retVal = 0;

            StringBuilder sb = new StringBuilder();
                // Buffer multiple selects into one command, this is faster than running a query on each table
            
            foreach (ViewTableSuperClass tableName in tableNames)
            {
                if (tableName != null)
                {
                    // Marks where this table's statement begins, so it can be split off if the
                    // buffer grows too long.
                    int batchStart = sb.Length;
                    // Azure does not support the SYSINDEXES table, so use a different method to calc the row count
                    if (Database.SqlServerVersionInfo.IsAzure)
                    {
                        sb.Append("SELECT COUNT_BIG(*) FROM ");
                        sb.AppendLine(tableName.FullyQualifiedName);
                    }
                    else
                    {

                        sb.Append("SELECT rows FROM sysindexes WHERE id=OBJECT_ID(");
                        sb.Append(SQLProviderUtils.SQLString(tableName.FullyQualifiedName, true));
                        sb.AppendLine(") AND indid<2");
                    }

                    // router is currently failing if the command is over 32000 characters (despite it sending it in 
                    // blocks on 32000 characters itself)
                    if (sb.Length > 32000 && batchStart > 0)
                    {
                        // When the buffer passes 32000 characters, the newest statement is held
                        // back, the earlier ones run, and the buffer restarts with the held-back
                        // statement. Example: 31990 buffered characters plus a 100-character
                        // statement give 32090, so the first 31990 run now and the 100 start the
                        // next batch. Because of batchStart > 0, a single oversized first
                        // statement is never split off.
                        string pending = sb.ToString(batchStart, sb.Length - batchStart);
                        sb.Length = batchStart;
                        retVal += GetPartialRecordCount(m_Connection, sb.ToString());
                        sb.Length = 0;
                        sb.Append(pending);
                    }
                }
            }
            // Runs any statements left after the loop. An empty or all-null table list returns 0
            // without querying.
            if (sb.Length > 0)
            {
                retVal += GetPartialRecordCount(m_Connection, sb.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Runs a provided batch of row count queries and sums the counts they return.
        /// </summary>
        private static int GetPartialRecordCount(IDbConnection connection, string sql)
        {
            // Walks every result set with NextResult and adds the first row of each. Result sets
            // with no rows add nothing. Convert.ToInt32 throws OverflowException for a count
            // beyond int range.
            int retVal = 0;
            using (var command = connection.CreateCommand())
            {
                command.CommandTimeout = 6000;
                command.CommandText = sql;

                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.Read())
                        {
                            retVal += Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture);
                        }
                    } while (reader.NextResult());
                }
            }
            return retVal;
        }

        public ITableReader GetTableReader(
            ComparisonSession cs, bool binaryNewDataTypes, TableMapping mapping, ComparisonOptions options, bool runOnTwo)
        {
            // The SQL version is the compatibility level divided by 10, so level 130 gives 13. The
            // reader uses the shared connection and is hooked to session cancellation.
            var reader = new SqlTableReader((SQLVersion)(Database.SqlServerVersionInfo.CompatibilityLevel / 10), binaryNewDataTypes, m_Connection, mapping, options, runOnTwo);
            cs.Cancelled += reader.DoCancel;
            return reader;
        }

        public IList<FileInfo> GetFileInfos(ViewTableSuperClass table)
        {
            // Live servers supply no file list, so an empty list is returned.
            return new List<FileInfo>();
        }

    }
}
