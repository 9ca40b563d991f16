using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Reflector.PowerCommands.Commands.Base;

namespace Reflector.PowerCommands.Configuration.Query
{
    /// <summary>
    /// Raised for invalid query files and query text; the serialization constructor keeps the
    /// exception serializable.
    /// </summary>
    [Serializable]
    class QueryException
        : BaseCommandException, ISerializable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        internal QueryException()
			: base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        internal QueryException(String message)
			: base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        internal QueryException(String message, Exception innerException)
			: base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected internal QueryException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
        #endregion
    }
}
