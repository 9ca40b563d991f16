/*
 * Exception thrown when a row from a database system-table query cannot be turned into a result
 * object; it adds no state of its own and passes every constructor, including the serialization
 * one, straight to DalbeBexException.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class InvalidDmvQueryResultException : DalbeBexException
    {
        public InvalidDmvQueryResultException()
        {
        }

        public InvalidDmvQueryResultException(string message) : base(message)
        {
        }

        public InvalidDmvQueryResultException(string message, Exception inner) : base(message, inner)
        {
        }

        protected InvalidDmvQueryResultException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
