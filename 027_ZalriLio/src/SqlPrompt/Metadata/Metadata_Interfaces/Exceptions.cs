/*
 * Exception types for metadata work: missing objects, database connection failures, permission
 * problems and decryption failures, plus a subtype for when decryption is turned off. Each has the
 * usual parameterless, message and protected serialization constructors. The connection,
 * permission and decryption types also accept just an inner exception and fill in a default
 * message from ExceptionMessages.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    /// <summary>
    /// A missing object error occurs when we couldn't find the text
    /// for something we were expecting, plain and simple.
    /// </summary>
    public class MissingObjectException : Exception
    {
        public MissingObjectException() { }

        public MissingObjectException(string message)
            : base(message) { }

        /// <summary>
        /// Unlike the other types here, this one takes a message together with the inner exception
        /// instead of supplying a default message.
        /// </summary>
        public MissingObjectException(string message, Exception innerException)
            : base(message, innerException) { }

        protected MissingObjectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    public class DBConnectionException : Exception
    {
        public DBConnectionException() { }

        public DBConnectionException(string message)
            : base(message) { }

        public DBConnectionException(Exception innerException)
            : base(ExceptionMessages.DBConnectionExceptionDefaultMessage, innerException) { }

        protected DBConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    public class PermissionsException : Exception
    {
        public PermissionsException() { }

        public PermissionsException(string message)
            : base(message) { }

        public PermissionsException(Exception innerException)
            : base(ExceptionMessages.PermissionsExceptionDefaultMessage, innerException) { }

        protected PermissionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    public class DecryptionException : Exception
    {
        public DecryptionException() { }

        public DecryptionException(string message)
            : base(message) { }

        public DecryptionException(Exception innerException)
            : base(ExceptionMessages.DecryptionExceptionDefaultMessage, innerException) { }

        protected DecryptionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    /// <summary>
    /// Derives from DecryptionException, so a catch for DecryptionException also catches it. Its
    /// only constructor leaves the message at the base default.
    /// </summary>
    public class DecryptionDisabledException : DecryptionException
    {
        public DecryptionDisabledException() { }
    }
}
