/*
 * Abstract base for errors raised by the prompt engine; its constructors are protected, so only
 * derived exception types can be created. It is marked serializable and supplies the serialization
 * constructor and the GetObjectData override that a serializable exception needs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Thrown when errors occur in the PromptEngine
    /// This is distinct from the errors associated with a service failure.
    /// </summary>
    [Serializable]
    public abstract class SqlPromptEngineException : Exception
    {
        protected SqlPromptEngineException()
        { }

        protected SqlPromptEngineException(string message) : base(message)
        { }

        protected SqlPromptEngineException(string message, Exception innerException)
            : base(message, innerException)
        { }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "This constructor is required by the .NET framework for serialization")]
        protected SqlPromptEngineException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Only adds a demand for serialization formatter permission before the base class writes
        /// the exception's state.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
