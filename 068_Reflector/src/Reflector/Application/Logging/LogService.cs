namespace Reflector.Application.Logging
{
    using log4net;
    using LoggingSupport;

    /// <summary>
    /// The browser's logging service under the name its start-up and pages call; LogService2
    /// (LoggingSupport/_cs) does the work: it sets log4net up and hands out the loggers.
    /// </summary>
    internal static class LogService
    {
        public static LogService2 GetLogService()
        {
            return LogService2.GetLogService();
        }

        public static ILog GetLogger(string typeName)
        {
            return LogService2.GetLogger(typeName);
        }
    }
}
