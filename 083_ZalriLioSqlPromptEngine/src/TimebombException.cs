using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using ZalriLio.SqlPrompt.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine
{
    #region Timebomb Exceptions

    /// <summary>
    /// Class <see cref="TimebombException"/> represents an exception raised by the timebomb.
    /// </summary>
    [Serializable]
    public class TimebombException : SqlPromptEngineException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimebombException"/> class.
        /// </summary>
        internal TimebombException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimebombException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message.</param>
        internal TimebombException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimebombException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        internal TimebombException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimebombException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info">info</paramref> parameter is null.</exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"></see> is zero (0).</exception>
        internal TimebombException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion
}
