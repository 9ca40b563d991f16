using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    [Serializable]
    public class MetaDataCacheException : SqlPromptEngineException, ISerializable
    {
        internal MetaDataCacheException()
        {
        }

        internal MetaDataCacheException( string message )
            : base( message )
        {
        }

        internal MetaDataCacheException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

#if !OS_COMPACT
        internal MetaDataCacheException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
#endif
    }
}
