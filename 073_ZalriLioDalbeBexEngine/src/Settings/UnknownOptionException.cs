/*
 * Wraps another exception, reusing its message and keeping it as the inner exception; the
 * protected constructor restores instances during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine.Settings
{
    [Serializable]
    public class UnknownOptionException : DalbeBexException
    {
        public UnknownOptionException(Exception inner)
            : base(inner.Message, inner)
        { }

        protected UnknownOptionException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
