/*
 * Exception type for a failed database refresh that adds nothing to MetaDataCacheException. Its
 * constructors are internal, so only this assembly creates one, while the serialization
 * constructor lets a formatter rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    [Serializable]
    public class DatabaseRefreshException : MetaDataCacheException, ISerializable
    {
        internal DatabaseRefreshException()
        {
        }

        internal DatabaseRefreshException( string message )
            : base( message )
        {
        }

        internal DatabaseRefreshException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        internal DatabaseRefreshException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
