using System;
using System.Reflection;

namespace ZalriLio.Compare.CommonUI.Shared.Extensions
{
    public static class ExceptionExtensions
    {
        private static readonly MethodInfo s_InternalPreserveStackTrace =
            typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Keeps the exception's stack trace when it is thrown again with "throw exception", as
        /// 073's AggregateExceptionExtensions does; a runtime without that method leaves it as is.
        /// </summary>
        public static void PreserveStackTrace(this Exception exception)
        {
            s_InternalPreserveStackTrace?.Invoke(exception, null);
        }
    }
}
