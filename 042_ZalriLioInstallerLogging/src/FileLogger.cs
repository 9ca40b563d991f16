using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.Installer.Logging
{
    /// <summary>
    /// This is the public interface you should use to obtain loggers.
    /// </summary>
    public static class LogManager
    {
        static readonly List<ILog> Loggers = new List<ILog>();

        /// <summary>
        /// Asks for a log.
        /// </summary>
        /// <param name="componentName">What component the logs will originate from - i.e., the main app, or maybe some subsystem, in case there's more than one.</param>
        public static ILog GetLogger(string componentName)
        {
            try
            {
                // Each logger opens its own file sink. A failure here, such as the file being
                // unavailable, goes to the catch below.
                var fileAppender = new Appender.FileAppender();
                var result = new ActionLogger(componentName, fileAppender.Log, fileAppender.Dispose);
                // Only file-backed loggers are tracked; null loggers need no disposal.
                lock (Loggers)
                {
                    Loggers.Add(result);
                }
                return result;
            }
            catch(Exception e)
            {
                // The assert fires only in debug builds. Release builds silently get a logger that
                // drops everything.
                Debug.Assert(false, e.ToString());
                return new NullLogger();
            }
        }

        public static void DisposeLoggers()
        {
            // Disposed loggers stay in the list, so calling this twice disposes them twice.
            Loggers.ForEach(logger => logger.Dispose());
        }
    }

    /// <summary>
    /// Null logger, will drop all the logs.
    /// </summary>
    internal class NullLogger : ILog
    {
        public void WarnFormat(string message, params object[] args)
        {
        }

        public void Error(string s, Exception exception)
        {
        }

        public void InfoFormat(string message, params object[] args)
        {
        }

        public void Info(string message)
        {
        }

        public void Debug(string message)
        {
        }

        public void Fatal(string message, Exception exception)
        {
        }

        public void Error(Exception exception)
        {
        }

        public void Error(string message)
        {
        }

        public void ErrorFormat(string message, params object[] args)
        {
        }

        public void Warn(string message)
        {
        }

        public void Info(Dictionary<string, object> payload)
        {
        }

        public void Info(StringBuilder message)
        {
        }

        public void Dispose()
        {
        }
    }
}
