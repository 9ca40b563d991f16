/*
 * Exception thrown by BackupFile's CheckIsSQB when an examined, valid backup is not SQB. It guards
 * IsEncrypted, Password and Extract, which apply only to SQB files, and it carries the file name
 * via the base class.
 */
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFileFormatException : BackupFileException, System.Runtime.Serialization.ISerializable
    {
        internal BackupFileFormatException(string filename) : base(filename)
        {
        }

        internal BackupFileFormatException(string filename, string message) : base(filename, message)
        {
        }

        internal BackupFileFormatException(string filename, string message, System.Exception innerException)
            : base(filename, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; state is restored by the base class.
        /// </summary>
        internal BackupFileFormatException(System.Runtime.Serialization.SerializationInfo info,
                                          System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
