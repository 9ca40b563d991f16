using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    /// <summary>
    /// The encrypted backup file has no password set.
    /// </summary>
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NoPasswordException : BackupFileException
    {
        internal NoPasswordException(string filename) : base(filename)
        {
        }
    }
}
