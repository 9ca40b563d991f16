using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.Exceptions
{
    /// <summary>
    /// An error of the comparison engines. SensitiveMessage keeps apart the part of the message
    /// that is safe to report; OriginalExceptionType names the kind of error it stands for.
    /// </summary>
    [Serializable]
    public class DataCompareException : Exception
    {
        public DataCompareException()
        {
        }

        public DataCompareException(string message) : base(message)
        {
        }

        public DataCompareException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public DataCompareException(SensitiveString message) : base(message?.ToString())
        {
            SensitiveMessage = message;
        }

        public DataCompareException(SensitiveString message, Type originalExceptionType) : this(message)
        {
            OriginalExceptionType = originalExceptionType;
        }

        protected DataCompareException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SensitiveString SensitiveMessage { get; }

        public Type OriginalExceptionType { get; }
    }

    /// <summary>
    /// A DataCompareException standing for an error of type T (ArgumentException, ...).
    /// </summary>
    [Serializable]
    public class DataCompareException<T> : DataCompareException where T : Exception
    {
        public DataCompareException(SensitiveString message) : base(message, typeof(T))
        {
        }
    }
}
