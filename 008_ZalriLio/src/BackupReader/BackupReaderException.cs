/*
 * Defines the exception type used across the backup reader. The message-bearing constructors also
 * write their message to the default logger, and the parameterless one logs a fixed note.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;

namespace ZalriLio.BackupReader
{
    [DoNotObfuscate]
    public class BackupReaderException : Exception
    {
        internal BackupReaderException()
        {
            Logger.Default.Log("BackupReaderException: no details");
        }

        internal BackupReaderException(string message)
            : 
                base(message)
        {
            Logger.Default.Log("BackupReaderException: {0}", message);
        }

        internal BackupReaderException(string message, Exception cause)
            :
                base(message, cause)
        {
            Logger.Default.Log("BackupReaderException: {0}", message);
        }

        /// <summary>
        /// Restores a serialized exception without logging.
        /// </summary>
        internal BackupReaderException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
}
