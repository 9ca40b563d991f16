using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.DependencyViewer.Engine
{
    /// <summary>
    /// ReallyBadException, for filtering out exceptions in the error handlers, that
    /// may be able to swallow 'real' .NET exceptions, such as NullReferenceException.
    /// </summary>
    [Serializable]
    public class ReallyBadException : Exception
    {
        /// <summary>
        /// Constructors are internal so only this assembly can raise it, while callers outside may
        /// still catch it by type.
        /// </summary>
        internal ReallyBadException()
            : base()
        {

        }

        internal ReallyBadException(string message)
            : base(message)
        {

        }

        internal ReallyBadException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Needed for the type to be rebuilt when deserialized; without it, crossing a
        /// serialization boundary fails.
        /// </summary>
        internal ReallyBadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Adds no fields, so it only passes through to the base; the demand matches the attribute
        /// on the base override.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
