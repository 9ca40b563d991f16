/*
 * Exception for a column that could not be found. It derives from ObjectNotFoundException, so
 * handlers for that type also catch it, and its default message is "Column not found".
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    [Serializable]
    public class ColumnNotFoundException : ObjectNotFoundException
    {
        public ColumnNotFoundException() : base("Column not found")
        {
        }

        public ColumnNotFoundException(string message) : base(message)
        {
        }

        public ColumnNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when an instance is deserialized.
        /// </summary>
        protected ColumnNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
