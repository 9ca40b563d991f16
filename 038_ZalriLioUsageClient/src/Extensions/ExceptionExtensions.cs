using System;

namespace ZalriLio.Usage.Client.Extensions
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Throws the exception and catches it again, so it carries a stack trace when it is
        /// handed on without being thrown to the caller.
        /// </summary>
        public static T ThrowAndCatch<T>(this T exception) where T : Exception
        {
            try
            {
                throw exception;
            }
            catch (T caught)
            {
                return caught;
            }
        }
    }
}
