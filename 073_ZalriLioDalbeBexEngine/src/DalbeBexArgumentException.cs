/*
 * Engine exception for bad arguments. The constructors that take a message write it to the engine
 * log as the exception is built, along with the inner exception when one is given; the
 * parameterless and serialization constructors log nothing.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine
{
    [Serializable]
    public class DalbeBexArgumentException : DalbeBexException
    {
        public DalbeBexArgumentException()
        {
        }

        public DalbeBexArgumentException(string message)
            : base(message)
        {
            EngineLogger.Engine.LogError("DalbeBexArgumentException: {0}", message);
        }

        public DalbeBexArgumentException(string message, Exception inner)
            : base(message, inner)
        {
            EngineLogger.Engine.LogError(inner, "DalbeBexArgumentException: {0}", message);
        }

        protected DalbeBexArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
