/*
 * Backup mechanisms: Native (0) or SQB (1); DefaultBackupFolder takes one of these.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    public enum BackupProvider
    {
        Native,
        SQB
    }
}
