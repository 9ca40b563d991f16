/*
 * An exception type with the usual constructor set; every constructor is internal, so only this
 * assembly can create it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Cache.PageReader
{
    class PromptDecryptorException : Exception
    {
        internal PromptDecryptorException()
        {
        }

        internal PromptDecryptorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException.
        /// </summary>
        internal PromptDecryptorException(string message, Exception cause)
            : base(message, cause)
        {
        }

        /// <summary>
        /// Lets the base class rebuild a serialized instance.
        /// </summary>
        internal PromptDecryptorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
