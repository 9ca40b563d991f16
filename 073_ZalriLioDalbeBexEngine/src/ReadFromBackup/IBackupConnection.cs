using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// A connection that reads a database's catalog from its backup files (or, through the same
    /// interface, from a live server's pages): a database connection with the backup sets of the
    /// files, the version of the server that made them, and progress reporting.
    /// </summary>
    public interface IBackupConnection : IDbConnection
    {
        bool IsPasswordRequired();

        IList<IBackupSet> GetBackupSets();

        void UseBackupSet(IBackupSet backupSet);

        /// <summary>
        /// Opens only as far as needed to read the sets and the database's settings.
        /// </summary>
        void OpenForMetaInformation();

        IDbCommand CreateSysTableCommand();

        /// <summary>
        /// The major version of the SQL Server that made the backup.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// The database's compatibility level divided by ten.
        /// </summary>
        int CompatibilityVersion { get; }

        int SQLServerInternalVersionNumber { get; }

        Guid DatabaseGuid { get; }

        string BackupTemporaryDirectory { get; }

        StatusEventHandler Status { get; set; }

        void CancelOperation();
    }
}
