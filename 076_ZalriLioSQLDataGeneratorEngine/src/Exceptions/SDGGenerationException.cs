/*
 * Exception carrying a message, an optional inner exception and an IsError flag that distinguishes
 * errors from other generation failures.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Exceptions
{
    [Serializable]
    public class SDGGenerationException : Exception
    {
        public SDGGenerationException() {}

        public SDGGenerationException(bool isError, string message) : base(message)
        {
            IsError = isError;
        }

        public SDGGenerationException(bool isError, string message, Exception inner) : base(message, inner)
        {
            IsError = isError;
        }

        protected SDGGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) {}

        /// <summary>
        /// Get-only, so only the constructors taking isError can set it; the parameterless and
        /// serialization constructors leave it false.
        /// </summary>
        public bool IsError { get; }
    }
}
