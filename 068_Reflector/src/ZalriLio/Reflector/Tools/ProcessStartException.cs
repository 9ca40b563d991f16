using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Tools
{
    /// <summary>
    /// Represents a Process Start error.
    /// </summary>
    [Serializable]
    public class ProcessStartException : Exception, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ZalriLio.Reflector.Tools.ProcessStartException"/> class.
        /// </summary>
        internal ProcessStartException()
        {
        }

        /// <summary>
        /// Wraps the underlying start failure so callers can catch one exception type.
        /// </summary>
        internal ProcessStartException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ZalriLio.Reflector.Tools.ProcessStartException"/> class.
        /// </summary>
        protected internal ProcessStartException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
