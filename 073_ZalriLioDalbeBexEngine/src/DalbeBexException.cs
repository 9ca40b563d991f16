using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The base of the engine's own exceptions: a failure the engine detected in what it was given
    /// or in its own state.
    /// </summary>
    [Serializable]
    public class DalbeBexException : Exception
    {
        public DalbeBexException()
        {
        }

        public DalbeBexException(string message)
            : base(message)
        {
        }

        public DalbeBexException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected DalbeBexException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
