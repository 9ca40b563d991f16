using System;
using System.Runtime.Serialization;

/// <summary>
/// Custom exception
/// </summary>
internal class PageReadException : Exception
{
    /// <summary>
    /// Constructs a new instance of <see cref="PageReadException"/>.
    /// </summary>
    internal PageReadException() : base() { }

    /// <summary>
    /// Constructs a new instance of <see cref="PageReadException"/> with the specified error message.
    /// </summary>
    /// <param name="message">The error message.</param>
    internal PageReadException(String message) : base(message) { }

    /// <summary>
    /// Constructs a new instance of <see cref="PageReadException"/> with the specified underlying 
    /// exception and message.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="cause">The underlying cause of the exception.</param>
    internal PageReadException(string message, Exception cause) : base(message, cause) { }

    /// <summary>
    /// Constructs a new instance of <see cref="PageReadException"/> from serialized data.
    /// </summary>
    /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
    internal PageReadException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
