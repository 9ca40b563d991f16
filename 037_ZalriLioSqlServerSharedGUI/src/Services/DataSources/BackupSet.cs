/*
 * Holds one backup set as shown in the UI. It is either copied from an engine IBackupSet or built
 * as a placeholder for a file that could not be read. The NotABackup, Passwordless and Error
 * placeholders carry the file name in DatabaseName, a null ServerName and EngineBackupSet, and a
 * default Date. Only Passwordless sets NeedsPassword. All fields are readonly, so a value is fixed
 * once built.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using BackupType = ZalriLio.BackupReaderInterfaces.BackupType;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class BackupSet
    {
        public readonly string DatabaseName;
        public readonly DateTime Date;
        public readonly IBackupSet EngineBackupSet;
        public readonly string ErrorMessage;
        public readonly bool IsIncomplete;
        public readonly bool NeedsPassword;
        public readonly string ServerName;
        public readonly BackupSetType Type;

        /// <summary>
        /// errorMessage defaults to empty, so only sets built by Error carry a message.
        /// </summary>
        internal BackupSet(IBackupSet engineBackupSet, string databaseName, string serverName, DateTime date, BackupSetType type, bool needsPassword, bool isIncomplete, string errorMessage = ""){
            EngineBackupSet = engineBackupSet;
            DatabaseName = databaseName;
            ServerName = serverName;
            Date = date;
            Type = type;
            NeedsPassword = needsPassword;
            IsIncomplete = isIncomplete;
            ErrorMessage = errorMessage;
        }

        public static BackupSet FromEngine(IBackupSet engineBackupSet)
        {
            // The engine's Encrypted flag becomes NeedsPassword, and StartDate becomes Date.
            return new BackupSet(engineBackupSet, engineBackupSet.DatabaseName, engineBackupSet.ServerName, engineBackupSet.StartDate, BackupType(engineBackupSet), engineBackupSet.Encrypted, engineBackupSet.IsIncomplete);
        }

        public static BackupSet NotABackup(string filename)
        {
            return new BackupSet(null, filename, null, default(DateTime), BackupSetType.NotABackup, false, false);
        }

        public static BackupSet Passwordless(string filename)
        {
            // Marked FullBackup with NeedsPassword true, built from the file name alone.
            return new BackupSet(null, filename, null, default(DateTime), BackupSetType.FullBackup, true, false);
        }

        public static BackupSet Error(string filename, string errorMessage)
        {
            return new BackupSet(null, filename, null, default(DateTime), BackupSetType.Error, false, false, errorMessage);
        }

        /// <summary>
        /// Maps the engine backup type to the UI type. Full stays FullBackup unless IsIncomplete,
        /// which gives PartialBackup. Incremental gives DiffBackup, Log and Other give
        /// WrongTypeOfBackup, and Partial gives PartialBackup. Any value not listed gives
        /// NotABackup.
        /// </summary>
        private static BackupSetType BackupType(IBackupSet fromEngine)
        {
            switch (fromEngine.BackupType)
            {
                case ZalriLio.BackupReaderInterfaces.BackupType.Full:
                    if (fromEngine.IsIncomplete) return BackupSetType.PartialBackup;
                    return BackupSetType.FullBackup;
                case ZalriLio.BackupReaderInterfaces.BackupType.Incremental:
                    return BackupSetType.DiffBackup;
                case ZalriLio.BackupReaderInterfaces.BackupType.Log:
                    return BackupSetType.WrongTypeOfBackup;
                case ZalriLio.BackupReaderInterfaces.BackupType.Other:
                    return BackupSetType.WrongTypeOfBackup;
                case ZalriLio.BackupReaderInterfaces.BackupType.Partial:
                    return BackupSetType.PartialBackup;
                default:
                    return BackupSetType.NotABackup;
            }
        }
    }
}
