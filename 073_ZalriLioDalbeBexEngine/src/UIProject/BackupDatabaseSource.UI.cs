namespace ZalriLio.DalbeBex.Engine
{
    public partial class BackupDatabaseSource
    {
        /// <summary>
        /// True when the backed-up database's collation is case sensitive; read from the backup files
        /// through BackupSetDatabase.IsCaseSensitive on each call.
        /// </summary>
        public bool IsCaseSensitive => BackupSetDatabase.IsCaseSensitive(ToConnectionProperties());
    }
}
