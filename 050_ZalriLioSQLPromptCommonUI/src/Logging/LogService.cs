using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using log4net.Core;

namespace ZalriLio.SqlPrompt.Logging
{
    /// <summary>
    /// The add-in's logger: exception first, then the message, and a Verbose level below Debug.
    /// </summary>
    public interface ILog
    {
        void Verbose(string message);
        void Debug(string message);
        void Debug(Exception exception, string message);
        void Info(string message);
        void Warn(string message);
        void Warn(Exception exception, string message);
        void Error(string message);
        void Error(Exception exception, string message);
        void Error(string message, Exception exception);
    }

    /// <summary>
    /// Loggers named after the calling class, over log4net; the level is kept by
    /// ZalriLio.SqlPrompt.Core.Logging.LogService.
    /// </summary>
    public static class LogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetLogger()
        {
            var type = new StackFrame(1, false).GetMethod()?.DeclaringType ?? typeof(LogService);
            return new Logger(log4net.LogManager.GetLogger(type));
        }

        public static bool IsVerboseLoggingEnabled() => Core.Logging.LogService.IsVerboseLoggingEnabled();

        public static void ToggleVerboseLogging() => Core.Logging.LogService.ToggleVerboseLogging();

        private sealed class Logger : ILog
        {
            private readonly log4net.ILog _log;

            public Logger(log4net.ILog log)
            {
                _log = log;
            }

            public void Verbose(string message) => _log.Logger.Log(typeof(Logger), Level.Verbose, message, null);
            public void Debug(string message) => _log.Debug(message);
            public void Debug(Exception exception, string message) => _log.Debug(message, exception);
            public void Info(string message) => _log.Info(message);
            public void Warn(string message) => _log.Warn(message);
            public void Warn(Exception exception, string message) => _log.Warn(message, exception);
            public void Error(string message) => _log.Error(message);
            public void Error(Exception exception, string message) => _log.Error(message, exception);
            public void Error(string message, Exception exception) => _log.Error(message, exception);
        }
    }
}
