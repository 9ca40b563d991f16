using System;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Analytics.SmartAssembly
{
    /// <summary>
    /// Stand-in for the error reporting that sends an unexpected exception to the maker's server
    /// (an outside service): it sends nothing and only writes the exception to the log.
    /// </summary>
    public static class ExceptionOccurrence
    {
        static readonly ILogger s_Logger = LogManager.GetLogger(typeof(ExceptionOccurrence));

        public static void Report(Exception exception)
        {
            s_Logger.Error(exception, "Unexpected error (not sent anywhere)");
        }
    }
}
