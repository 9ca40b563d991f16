/*
 * Exception for an object that could not be found. The parameterless constructor supplies "Object
 * not found", and the protected constructor restores an instance during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException() : this("Object not found")
        {
        }

        public ObjectNotFoundException(string message) : base(message)
        {
        }

        public ObjectNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ObjectNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
