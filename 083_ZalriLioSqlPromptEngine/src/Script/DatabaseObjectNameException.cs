using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// A base class for exceptions thrown when parsing an undelimited name.
    /// </summary>
    /// <remarks>Abstract base class.
    /// <para>In this product, we are quite interested in parsing database object names into
    /// their multi-part formats. This exception serves as a foundation for when these
    /// database names are invalid.</para>
    /// </remarks>
    [Serializable]
    public abstract class DatabaseObjectNameException : SqlPromptEngineException, ISerializable
    {
        private string m_putativeObjectName;

        /// <summary>
        /// The name is stored as given; nothing here enforces the non-null promise made on
        /// PutativeObjectName.
        /// </summary>
        internal DatabaseObjectNameException(string putativeObjectName)
        {
            m_putativeObjectName = putativeObjectName;
        }

        internal DatabaseObjectNameException(string message, string putativeObjectName)
            : base(message)
        {
            m_putativeObjectName = putativeObjectName;
        }

        internal DatabaseObjectNameException(string message, Exception innerException, string putativeObjectName)
            : base(message, innerException)
        {
            m_putativeObjectName = putativeObjectName;
        }

        internal DatabaseObjectNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one used in GetObjectData, or deserialization throws.
            m_putativeObjectName = info.GetString("PutativeObjectName");
        }

        /// <summary>
        /// Serializes the contents of this exception.
        /// </summary>
        /// <param name="info">The serialization info object into which to store our information.</param>
        /// <param name="context">Contextual information about the source.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data comes first, then the name is added under the key the serialization
            // constructor reads.
            base.GetObjectData(info, context);

            info.AddValue("PutativeObjectName", m_putativeObjectName);
        }

        /// <summary>
        /// The text being parsed when this exception occurred.
        /// </summary>
        /// <value>A non-<see langword="null"/> string.</value>
        public string PutativeObjectName {
            get { return m_putativeObjectName; }
        }
    }
}
