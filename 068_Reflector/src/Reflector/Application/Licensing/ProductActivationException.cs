/*
 * Serializable exception type for product activation errors. It has message and inner-exception
 * constructors plus the serialization constructor that rebuilds it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Reflector.Application.Licensing
{
    [Serializable()]
    class ProductActivationException : Exception
    {
        internal ProductActivationException(string message) : base(message) { }
        internal ProductActivationException(string message, Exception innerException) : base(message, innerException) { }

        protected internal ProductActivationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
