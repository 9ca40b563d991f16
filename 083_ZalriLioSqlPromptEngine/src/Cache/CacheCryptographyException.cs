using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    [Serializable]
    public class CacheCryptographyException : SqlPromptEngineException, ISerializable
    {
        internal CacheCryptographyException()
        {
        }

        internal CacheCryptographyException( string message )
            : base( message )
        {
        }

        internal CacheCryptographyException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

#if !OS_COMPACT
        internal CacheCryptographyException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
#endif
    }
}
