using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    /// <summary>
    /// The file is neither a Microsoft Tape Format backup nor a compressed (SQB) backup.
    /// </summary>
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class InvalidBackupFileException : BackupFileException
    {
        internal InvalidBackupFileException(string filename) : base(filename)
        {
        }
    }
}
