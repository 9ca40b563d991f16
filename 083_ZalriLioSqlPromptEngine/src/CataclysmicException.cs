/*
 * A serializable engine exception whose four constructors are internal and pass their arguments to
 * the matching SqlPromptEngineException constructors; the SerializationInfo overload rebuilds it
 * during deserialization.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine
{
    [Serializable]
    public class CataclysmicException : SqlPromptEngineException
    {
        internal CataclysmicException()
        {
        }

        internal CataclysmicException(string message)
            : base(message)
        {
        }

        internal CataclysmicException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal CataclysmicException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
