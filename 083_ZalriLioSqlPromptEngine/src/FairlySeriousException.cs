/*
 * Defines a serializable engine exception for fairly serious failures. Its constructors are
 * internal, so only this assembly and those granted internal access can raise it, though any
 * caller can catch it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// An exception signalling a fairly serious failure within the engine.
    /// </summary>
    [Serializable]
    public class FairlySeriousException : SqlPromptEngineException, ISerializable
    {
        internal FairlySeriousException()
        {
        }

        internal FairlySeriousException(string message)
            : base(message)
        {
        }

        internal FairlySeriousException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used by the serialization runtime to rebuild the exception from stored data.
        /// </summary>
        internal FairlySeriousException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
