using System;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Implemented by whoever holds a DataManager*Cache to decorate behaviours.  Allows the manager
    /// cache to tell its listeners when data updates occur, allowing listeners to respond to those
    /// changes.
    /// </summary>
    public interface IDataManagerUpdateCallback
    {
        /// <summary>
        /// Callbacks fired when cached data is inserted or a backup duration changes.
        /// </summary>
        void OnInsertingSqbData(ActivityHistoryItem item);
        void OnMostRecentBackupDurationChanged(BackupTypes backupType, TimeSpan lastDuration, TimeSpan newDuration);
    }
}
