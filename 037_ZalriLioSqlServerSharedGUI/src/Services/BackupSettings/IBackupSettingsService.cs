namespace ZalriLio.SqlServer.SharedGUI.Services.BackupSettings
{
    /// <summary>
    /// Remembers whether to back up the target database and which backup type to use.
    /// </summary>
    public interface IBackupSettingsService
    {
        bool BackupTargetDB { get; set; }
        int BackupTargetType { get; set; } // Integer is 0 for full backup, 1 for differential backup
    }
}
