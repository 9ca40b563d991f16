/*
 * Exception that signals a failed logging-service setup. It adds no members and passes each
 * constructor's arguments to its base class. All constructors are internal, so only code in the
 * same assembly can create it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.Logging
{
    /// <summary>
    /// This Exception is thrown from LogService if initialisation fails for any reason.
    /// </summary>
    [Serializable]
    public class LogServiceInitialisationFailureException : BaseExceptions.OMGTheEndIsNighException
    {
        /// <summary>
        /// Deserialization constructor, used when an instance is rebuilt from serialized data.
        /// </summary>
        internal LogServiceInitialisationFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        internal LogServiceInitialisationFailureException(String message, Exception innerException) : base(message, innerException)
        {
        }

        internal LogServiceInitialisationFailureException(String message) : base(message)
        {
        }

        internal LogServiceInitialisationFailureException()
        {
        }
    }
}
