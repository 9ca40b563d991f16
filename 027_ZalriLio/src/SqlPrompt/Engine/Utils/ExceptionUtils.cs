/*
 * Helpers that search an exception's InnerException chain: type tests against one or several
 * types, pulling out the first match as a typed instance, and finding the innermost exception.
 */
using System;
using log4net;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    /// <summary>
    /// A helpful class for working with exceptions
    /// </summary>
    public static class ExceptionUtils
    {
        /// <summary>
        /// Checks the exception and then each inner one, so a wrapper counts as the type when any
        /// nested exception matches; a null exception gives false.
        /// </summary>
        public static bool IsOfType(Exception exception, Type exceptionType)
        {
            for (; exception != null; exception = exception.InnerException )
            {
                if (exceptionType.IsInstanceOfType(exception))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A null exception or type array gives false; otherwise true once any listed type is found
        /// anywhere in the chain.
        /// </summary>
        public static bool IsOfType(Exception exception, params Type[] exceptionTypes)
        {
            if (exception == null || exceptionTypes == null)
                return false;
            foreach (Type type in exceptionTypes)
                if (IsOfType(exception, type))
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the outermost exception in the chain that is a T, or null if none is.
        /// </summary>
        public static T ExtractException<T>(Exception exception) where T : Exception
        {
            for (; exception != null; exception = exception.InnerException)
            {
                var extracted = exception as T;
                if (extracted != null)
                    return extracted;
            }
            return null;
        }

        /// <summary>
        /// A null argument throws; an exception with no inner exception is returned as it is.
        /// </summary>
        public static Exception InnermostException(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            while(exception.InnerException != null)
                exception = exception.InnerException;
            return exception;
        }

    }
}
