/*
 * Carries the encrypted candidate object that caused the failure, next to the usual message and
 * inner exception, and exposes it through Object. The candidate is held only in memory and is not
 * part of the serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// An exception thrown when a database object is encrypted.
    /// </summary>
    [Serializable]
    public class ObjectEncryptedException : SqlPromptEngineException, ISerializable
    {
        /// <summary>
        /// Marked NonSerialized, so an instance rebuilt by the SerializationInfo constructor has a
        /// null Object.
        /// </summary>
        [NonSerialized]
        private ICandidate m_object;

        internal ObjectEncryptedException(ICandidate obj)
        {
            m_object = obj;
        }

        internal ObjectEncryptedException(string message, ICandidate obj)
            : base(message)
        {
            m_object = obj;
        }

        internal ObjectEncryptedException(string message, Exception innerException, ICandidate obj)
            : base(message, innerException)
        {
            m_object = obj;
        }

        internal ObjectEncryptedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the encrypted object.
        /// </summary>
        public ICandidate Object
        {
            get { return m_object; }
        }
    }
}
