/*
 * Exception type with the usual constructor set, including the protected serialization one; the
 * parser messages dialog throws it when the user picks Retry, so the caller can catch it and run
 * the operation again.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    [Serializable]
    public class RetryOperationException : Exception
    {
        public RetryOperationException()
        {
        }

        public RetryOperationException(string message)
            : base(message)
        {
        }

        public RetryOperationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected RetryOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
