/*
 * Exception thrown by BackupFile's CheckIsSuccessfullyExamined when the last Examine call threw
 * before finishing. It guards the format, encryption and password properties and Extract, and it
 * carries the file name through BackupFileException.
 */
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
     [System.Serializable]
     [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFileExaminationFailedException : BackupFileException, System.Runtime.Serialization.ISerializable
    {
        internal BackupFileExaminationFailedException(string filename) : base(filename)
        {
        }

        internal BackupFileExaminationFailedException(string filename, string message) : base(filename, message)
        {
        }

        internal BackupFileExaminationFailedException(string filename, string message, System.Exception innerException)
            : base(filename, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; state is restored by the base class.
        /// </summary>
        internal BackupFileExaminationFailedException(System.Runtime.Serialization.SerializationInfo info,
                         System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
