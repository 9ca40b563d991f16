/*
 * Names which application produced a backup recorded in activity history.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum ActivityHistoryBackupApplication
    {
        Unknown,
        Native,
        BackupV4,
        BackupV5
    }
}
