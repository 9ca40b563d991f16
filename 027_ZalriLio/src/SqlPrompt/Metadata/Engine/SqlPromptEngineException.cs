using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    /// <summary>
    /// The base class of all exceptions thrown by <see cref="Engine"/>.
    /// </summary>
    [Serializable]
    public abstract class SqlPromptEngineException : Exception, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlPromptEngineException"/> class.
        /// </summary>
        protected SqlPromptEngineException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlPromptEngineException"/> class.
        /// </summary>
        /// <param name="message">The error message to display for the exception.</param>
        protected SqlPromptEngineException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlPromptEngineException"/> class.
        /// </summary>
        /// <param name="message">The error message to display for the exception.</param>
        /// <param name="innerException">The exception to wrap.</param>
        protected SqlPromptEngineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlPromptEngineException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="SerializationException">The class name is a null reference (Nothing in Visual Basic) or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected SqlPromptEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/>
        /// with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference (Nothing in Visual Basic).</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]    // Ignore warning: 1591: Missing XML comments
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
