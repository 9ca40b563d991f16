/*
 * Gives the data compare access to a database held in a backup set. It reports row counts from the
 * backup's sysrowsets table and creates table readers over the backup connection. It reports
 * itself as a backup, not a live server or script. Close closes the backup database and then marks
 * the provider disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;

namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    /// <summary>
    /// This class allows the data compare to interface with a database in a backup.
    /// </summary>
    sealed class BackupSQLProvider : ISQLProvider
    {

        readonly BackupSetDatabase m_Database;

        public BackupSQLProvider(BackupSetDatabase db)
        {
            m_Database = db;
        }

        /// <summary>
        /// Closes the backup database before marking disposal. Calling Dispose alone does not close
        /// it.
        /// </summary>
        public void Close()
        {
            if (m_Database != null)
                m_Database.Close();
            Dispose();
        }

        #region Disposable members

        /// <summary>
        /// Only sets the flag and suppresses finalization, releasing nothing. Calls after the first
        /// do nothing.
        /// </summary>
        public void Dispose() //no finalizer needs to be called
        {
            if (!m_Disposed)
            {
                GC.SuppressFinalize(this);
                m_Disposed = true;
            }
        }

        bool m_Disposed = false;

        #endregion

        public IDatabase Database
        {
            get { return m_Database; }
        }

        public ConnectionState State
        {
            get { return m_Database.BackupConnection.State; }
        }

        public bool IsLiveServer
        {
            get { return false; }
        }

        public bool IsScript
        {
            get { return false; }
        }

        public bool IsBackup
        {
            get { return true; }
        }

        /// <summary>
        /// Runs one query per table and adds up the counts, checking for cancellation before each
        /// table. Only the first returned row is added. A table with no matching row throws
        /// SqlProviderException. Example: tables with 10 and 25 rows give 35.
        /// </summary>
        public int GetRecordCount(List<ViewTableSuperClass> tableNames, ComparisonSession session)
        {
            if (tableNames == null)
                throw new ArgumentException("Argument must not be null", "tableNames");

            int retVal = 0;
            foreach (ViewTableSuperClass tableName in tableNames)
            {
                session.TestForCancel();

                using (IDbCommand cmd = m_Database.BackupConnection.CreateSysTableCommand())
                {
                    cmd.CommandText = string.Format(@"
SELECT rcrows
FROM sysrowsets
WHERE sysrowsets.idmajor = {0} AND sysrowsets.idminor < 2", tableName.SysobjectID);
                    cmd.CommandTimeout = 1000;

                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            retVal += reader.GetInt32(0);
                        }
                        else
                        {
                            throw new SqlProviderException(String.Format("Unknown table for record count {0}", tableName.FullyQualifiedName));
                        }
                    }
                }
            }
            return retVal;
        }

        public ITableReader GetTableReader(ComparisonSession cs, bool binaryNewDataTypes, TableMapping mapping, ComparisonOptions options, bool runOnTwo)
        {
            // The backup's major version is passed to the reader. Subscribing DoCancel to the
            // session's Cancelled event lets a session cancel stop the reader.
            var reader = new SqlTableReader(m_Database.MajorVersion, binaryNewDataTypes, m_Database.BackupConnection, mapping, options, runOnTwo);
            cs.Cancelled += reader.DoCancel;

            return reader;
        }

        public IList<FileInfo> GetFileInfos(ViewTableSuperClass table)
        {
            // Backups supply no file list, so an empty list is returned.
            return new List<FileInfo>();
        }
    }
}
