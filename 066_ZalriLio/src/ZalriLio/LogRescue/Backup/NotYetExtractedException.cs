using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    /// <summary>
    /// The compressed backup file has not yet been converted to a Microsoft Tape Format file.
    /// </summary>
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NotYetExtractedException : BackupFileException
    {
        internal NotYetExtractedException(string filename) : base(filename)
        {
        }
    }
}
