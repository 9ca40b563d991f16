/*
 * Holds the backup files directory setting, which callers can read and change.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISqlSharedSettingsService
    {
        string BackupFilesDirectory { get; set; }
    }
}
