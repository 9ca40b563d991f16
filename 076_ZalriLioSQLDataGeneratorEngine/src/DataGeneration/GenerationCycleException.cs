/*
 * Declares a GenerationException subtype whose constructors just pass a message, and optionally a
 * cause, to the base.
 */
using System;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    public class GenerationCycleException : GenerationException
    {
        /// <summary>
        /// Both constructors are internal, so other assemblies can catch this type but cannot
        /// create it.
        /// </summary>
        internal GenerationCycleException(string message, Exception innerException) : base(message, innerException)
        {}

        internal GenerationCycleException(string message) : base(message)
        {}
    }
}
