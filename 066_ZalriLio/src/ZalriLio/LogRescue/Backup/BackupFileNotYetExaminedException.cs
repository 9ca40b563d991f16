/*
 * Exception thrown by BackupFile's CheckIsExamined when a format, encryption or password property,
 * or Extract, is used before Examine has run. It carries the file name via the base class.
 */
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFileNotYetExaminedException : BackupFileException, System.Runtime.Serialization.ISerializable
    {
        internal BackupFileNotYetExaminedException(string filename) : base(filename)
        {
        }

        internal BackupFileNotYetExaminedException(string filename, string message) : base(filename, message)
        {
        }

        internal BackupFileNotYetExaminedException(string filename, string message, System.Exception innerException)
            : base(filename, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; state is restored by the base class.
        /// </summary>
        internal BackupFileNotYetExaminedException(System.Runtime.Serialization.SerializationInfo info,
                                                  System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
