/*
 * Exception that BackupFile.Extract throws when the file already has an extracted temporary copy.
 * It carries the backup's file name through the BackupFileException base class.
 */
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AlreadyExtractedException : BackupFileException
    {
        internal AlreadyExtractedException(string filename)
            : base(filename)
        {
        }

        internal AlreadyExtractedException(string filename, string message)
            : base(filename, message)
        {
        }

        internal AlreadyExtractedException(string filename, string message, System.Exception innerException)
            : base(filename, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable contract; all state is restored by the
        /// base class.
        /// </summary>
        internal AlreadyExtractedException(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
