namespace ZalriLio.BackupReader
{
    /// <summary>
    /// The reader's message texts. No resource file of this class is in the tree, so each text is
    /// written from its caller; those with {0} are formatted with the value the caller passes.
    /// </summary>
    internal static class Strings
    {
        internal const string Progress_GettingBackupSets = "Getting backup sets...";
        internal const string Progress_ParsingBackupSets = "Parsing backup sets...";
        internal const string Progress_SettingDifferentialBackup = "Applying the differential backup...";
        internal const string Progress_ParsingBackups = "Reading the backup...";
        internal const string Progress_ImportingSysTables = "Importing system tables...";
        internal const string Error_GenericInitFatalError = "The backup file could not be read.";
        internal const string Error_NotABackupFile = "'{0}' is not a SQL Server backup file.";
        internal const string Error_FileNotFound = "The backup file '{0}' was not found.";
        internal const string Error_NoMasterBackup = "No full backup was found for this backup set.";
        internal const string Error_IncompleteRaidSet = "Not all files of this striped backup set were given.";
        internal const string Error_UnknownDbVersion = "The database version {0} of this backup is not supported.";
        internal const string Error_UnknownDbCompatVersion = "The compatibility level {0} of this database is not supported.";
        internal const string Error_UnsupportedSqlServerVersion = "This SQL Server version is not supported.";
        internal const string Error_EncryptedBackup = "The backup is encrypted (transparent data encryption) and cannot be read.";
        internal const string Error_UnsupportedBackupType_Log = "Transaction log backups cannot be read.";
        internal const string Error_UnsupportedBackupType_Filegroup = "File and filegroup backups cannot be read.";
        internal const string Error_UnsupportedBackupType_Partial = "Partial backups cannot be read.";
        internal const string Error_UnsupportedBackupType_Other = "This type of backup cannot be read.";
        internal const string Error_NoMatchingIndex = "No index of '{0}' gives the requested order.";
        internal const string Error_IndexDisabled = "The index is disabled.";
        internal const string Error_ColumnNotFound = "Column '{0}' was not found.";
        internal const string IntErr_BootPageNotFound = "The database boot page was not found in the backup.";
        internal const string License_NotFromRGCode = "This component may only be called by the suite's own code.";
    }
}
