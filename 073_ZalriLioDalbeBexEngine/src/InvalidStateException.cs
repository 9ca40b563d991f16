using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Thrown when the engine finds itself in a state its code does not allow (a failed
    /// <see cref="Aver"/> check, an object kind no branch handles). The message is a format string
    /// filled with the arguments given.
    /// </summary>
    [Serializable]
    public class InvalidStateException : Exception
    {
        public InvalidStateException(string message)
            : base(message)
        {
        }

        public InvalidStateException(string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args))
        {
        }

        protected InvalidStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
