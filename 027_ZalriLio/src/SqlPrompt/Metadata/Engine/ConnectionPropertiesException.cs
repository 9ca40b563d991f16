using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    /// <summary>
    /// The exception that is thrown when something goes wrong with the 
    /// <see cref="ConnectionProperties"/>.
    /// </summary>
    [Serializable]
    public class ConnectionPropertiesException : SqlPromptEngineException, ISerializable
    {
        /// <summary>
        /// The <see cref="Engine.ConnectionProperties"/> that caused the exception.
        /// </summary>
        /// <value>
        /// The <see cref="Engine.ConnectionProperties"/> that caused the exception.
        /// </value>
        private readonly ConnectionProperties m_ConnectionProperties;

        /// <summary>
        /// The exception that is thrown when something goes wrong with the 
        /// <see cref="ConnectionProperties"/>.
        /// </summary>
        internal ConnectionPropertiesException(string message, ConnectionProperties connectionProperties)
            : base(message)
        {
            m_ConnectionProperties = connectionProperties;
        }

        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is null. </exception>
        /// <exception cref="SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0). </exception>
        // Ignore warning: 1591: Missing XML comments
#pragma warning disable 1591
        internal ConnectionPropertiesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
#pragma warning restore 1591
        {
            m_ConnectionProperties = (ConnectionProperties)info.GetValue("ConnectionProperties", typeof(ConnectionProperties));
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/>
        /// with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is a null reference. </exception>
        // Ignore warning: 1591: Missing XML comments
#pragma warning disable 1591
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ConnectionProperties", m_ConnectionProperties, typeof(ConnectionProperties));
        }
#pragma warning restore 1591

        /// <summary>
        /// Gets the <see cref="ConnectionProperties"/> that caused the exception.
        /// </summary>
        /// <value>
        /// The <see cref="ConnectionProperties"/> that caused the exception.
        /// </value>
        public ConnectionProperties ConnectionProperties
        {
            get { return m_ConnectionProperties; }
        }
    }
}
