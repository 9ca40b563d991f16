/*
 * Exception that UpdateLauncher throws when the update helper is missing or fails to start; the
 * protected constructor rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Addin.Engine
{
    [Serializable]
    internal class CheckForUpdatesException : Exception, ISerializable
    {
        public CheckForUpdatesException()
        {
        }

        public CheckForUpdatesException(string message)
            : base(message)
        {
        }

        public CheckForUpdatesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CheckForUpdatesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
