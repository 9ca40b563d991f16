using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// An exception thrown when the putative object name has an invalid character in
    /// the bare name.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The first character or the last character of a bare name cannot be a dot.
    /// </para>
    /// </remarks>
    [Serializable]
    public class InvalidCharacterException : DatabaseObjectNameException, ISerializable
    {
        /// <summary>
        /// Constructors are internal, so only engine code raises this while parsing names.
        /// </summary>
        internal InvalidCharacterException(string putativeObjectName)
            : base(putativeObjectName)
        {
        }

        internal InvalidCharacterException(string message, string putativeObjectName)
            : base(message, putativeObjectName)
        {
        }

        internal InvalidCharacterException(string message, Exception innerException, string putativeObjectName)
            : base(message, innerException, putativeObjectName)
        {
        }

        /// <summary>
        /// Needed for serialization; the object name is restored by the base class.
        /// </summary>
        internal InvalidCharacterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
