using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    /// <summary>
    /// Exception thrown if requested column information is not supplied.
    /// </summary>
    [Serializable]
    public sealed class ColumnInformationNotAvailableException : Exception
    {
        /// <summary>
        /// Construct a new exception
        /// </summary>
        public ColumnInformationNotAvailableException() : this("The requested column information was not supplied") { }
        /// <summary>
        /// Construct a new exception
        /// </summary>
        /// <param name="message">Error message</param>
        public ColumnInformationNotAvailableException(string message) : base(message) { }
        /// <summary>
        /// Construct a new exception
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="innerException">Exception that caused this exception to be thrown</param>
        public ColumnInformationNotAvailableException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ColumnInformationNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
