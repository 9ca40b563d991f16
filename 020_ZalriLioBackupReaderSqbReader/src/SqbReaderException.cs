/*
 * Defines the library's base exception type. Its constructors are internal, so only code in this
 * assembly can create it, while outside code can still catch it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.BackupReader.SqbReader
{
    public class SqbReaderException : Exception
    {
        internal SqbReaderException() { }
        internal SqbReaderException(string message) : base(message) { }
        internal SqbReaderException(string message, Exception cause) : base(message, cause) { }
        internal SqbReaderException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
