/*
 * A serializable exception type with parameterless, message-only and message-with-inner-exception
 * constructors, plus the constructor used when deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Addin.Engine {
    [Serializable]
    internal class ReferenceException : Exception, ISerializable {
        internal ReferenceException() {
        }

        internal ReferenceException(string message) : base(message) {
        }

        internal ReferenceException(string message, Exception innerException) : base(message, innerException) {
        }

        protected internal ReferenceException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
