/*
 * Abstract base for the engine's exceptions; each constructor forwards to the matching Exception
 * constructor, and being internal they cannot be called from subclasses outside this assembly.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Engine
{
    [Serializable]
    public abstract class SqlPromptEngineException : Exception, ISerializable
    {
        internal SqlPromptEngineException()
        {
        }

        internal SqlPromptEngineException(string message)
            : base(message)
        {
        }

        internal SqlPromptEngineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; derived types chain to it so that the base exception state
        /// is restored.
        /// </summary>
        internal SqlPromptEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This class adds no fields of its own, so only the base exception state is
            // serialized.
            base.GetObjectData(info, context);
        }
    }
}
