using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// A connection that reads a database from its backup files (or, for the same callers, from a
    /// live server) through the ADO.NET connection API.
    /// </summary>
    public interface IBackupConnection : IDbConnection, ICancellable
    {
        void PopulateAdditionalSystemTables(List<ITableName> tables);

        void PopulateAdditionalSystemTables(params ITableName[] tables);

        bool IsPasswordRequired();

        IList<IBackupSet> GetBackupSets();

        void UseBackupSet(IBackupSet ibackupSet);

        IBackupSet CurrentBackupSet { get; }

        IDbCommand CreateSysTableCommand();

        string BackupTemporaryDirectory { get; }

        int SQLServerInternalVersionNumber { get; }

        int Version { get; }

        int CompatibilityVersion { get; }

        Guid DatabaseGuid { get; }

        void OpenForMetaInformation();
    }
}
