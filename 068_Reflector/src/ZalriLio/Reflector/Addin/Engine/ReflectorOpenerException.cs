using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Addin.Engine
{
    /// <summary>
    /// An exception type that can be serialized.
    /// </summary>
    [Serializable]
    class ReflectorOpenerException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ReflectorOpenerException() { }
        
        /// <summary>
        /// Constructor that passes through a simple message string 
        /// </summary>
        /// <param name="message">The exception message</param>
        public ReflectorOpenerException(string message) : base(message) { }

        /// <summary>
        /// Constructor used for deserialization from a SerializationInfo packet.
        /// </summary>
        /// <param name="info">The packet to deserialize</param>
        /// <param name="context">The serialization context</param>
        protected ReflectorOpenerException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
