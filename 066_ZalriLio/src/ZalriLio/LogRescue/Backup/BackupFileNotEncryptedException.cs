/*
 * Exception thrown by BackupFile's CheckIsEncrypted when code reads or sets Password on an SQB
 * file whose header shows no encryption. It carries the file name through BackupFileException.
 */
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFileNotEncryptedException : BackupFileException, System.Runtime.Serialization.ISerializable
    {
        internal BackupFileNotEncryptedException(string filename) : base(filename)
        {
        }

        internal BackupFileNotEncryptedException(string filename, string message) : base(filename, message)
        {
        }

        internal BackupFileNotEncryptedException(string filename, string message, System.Exception innerException)
            : base(filename, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; all state is restored by the base class.
        /// </summary>
        internal BackupFileNotEncryptedException(System.Runtime.Serialization.SerializationInfo info,
                                                System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
