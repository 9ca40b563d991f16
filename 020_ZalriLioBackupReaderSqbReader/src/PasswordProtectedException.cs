using System;
using System.Runtime.Serialization;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Thrown to signal an encrypted file without a password
    /// (or as a catch all for bad password)
    /// </summary>
    public sealed class PasswordProtectedException : SqbReaderException
    {
        internal PasswordProtectedException()
            : base()
        {
        }

        internal PasswordProtectedException(String message)
            : base(message)
        {
        }

        internal PasswordProtectedException(String message, Exception cause)
            : base(message, cause)
        {
        }

        internal PasswordProtectedException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        {
        }
    }
}
