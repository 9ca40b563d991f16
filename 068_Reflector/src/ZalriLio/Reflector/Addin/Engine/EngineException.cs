/*
 * A serializable exception type with a parameterless constructor, one taking a message and an
 * inner exception, and the deserialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Addin.Engine {
    [Serializable]
    internal class EngineException : Exception, ISerializable {
        internal EngineException() {
        }

        internal EngineException(string message, Exception innerException) : base(message, innerException) {
        }

        protected internal EngineException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
