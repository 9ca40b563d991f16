using System;
using IMessageLogger = ZalriLio.Shared.Utils.Logging.IMessageLogger;
using SharedLogManager = ZalriLio.Shared.Utils.Logging.LogManager;

namespace ZalriLio.SQLSourceControl.Logging
{
    /// <summary>
    /// Hands out a logger per component; messages go to the suite's shared logger (ZalriLio.Shared.Utils.Logging).
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Sets which levels the shared logger writes, for every logger handed out here.
        /// </summary>
        public static void SetLogLevel(ZalriLio.Shared.Utils.Logging.LogLevel level)
        {
            ZalriLio.Shared.Utils.Logging.Logger.Level = level;
        }

        public static ILogger GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        public static ILogger GetLogger(Type type)
        {
            return new Logger(SharedLogManager.GetLogger(type));
        }

        private class Logger : ILogger
        {
            private readonly IMessageLogger m_Logger;

            public Logger(IMessageLogger logger)
            {
                m_Logger = logger;
            }

            private static string Format(string message, object[] args)
            {
                return args == null || args.Length == 0 ? message : string.Format(message, args);
            }

            public void Debug(string message, params object[] args) => m_Logger.Debug(Format(message, args));
            public void Info(string message, params object[] args) => m_Logger.Info(Format(message, args));
            public void Info(Exception e, string message, params object[] args) => m_Logger.Info(Format(message, args), e);
            public void Warn(string message, params object[] args) => m_Logger.Warn(Format(message, args));
            public void Warn(Exception e, string message, params object[] args) => m_Logger.Warn(Format(message, args), e);
            public void Error(string message, params object[] args) => m_Logger.Error(Format(message, args));
            public void Error(Exception e, string message, params object[] args) => m_Logger.Error(Format(message, args), e);
        }
    }
}
