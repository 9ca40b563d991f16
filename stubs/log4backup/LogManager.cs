// Stands in for log4backup, the engine's own build of the log4net logger: the loggers it hands out
// write through the served log4net, with Verbose mapped to log4net's Verbose level.
using System;

namespace log4backup
{
    public interface ILog
    {
        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, params object[] args);
        void Error(object message);
        void Error(object message, Exception exception);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void Info(object message);
        void Info(object message, Exception exception);
        void Verbose(object message);
        void Verbose(object message, Exception exception);
    }

    public static class LogManager
    {
        public static ILog GetLogger(string name)
        {
            return new Logger(log4net.LogManager.GetLogger(typeof(LogManager).Assembly, name));
        }

        private sealed class Logger : ILog
        {
            private readonly log4net.ILog m_Log;

            public Logger(log4net.ILog log)
            {
                m_Log = log;
            }

            public void Debug(object message) { m_Log.Debug(message); }
            public void Debug(object message, Exception exception) { m_Log.Debug(message, exception); }
            public void DebugFormat(string format, params object[] args) { m_Log.DebugFormat(format, args); }
            public void Error(object message) { m_Log.Error(message); }
            public void Error(object message, Exception exception) { m_Log.Error(message, exception); }
            public void Warn(object message) { m_Log.Warn(message); }
            public void Warn(object message, Exception exception) { m_Log.Warn(message, exception); }
            public void Info(object message) { m_Log.Info(message); }
            public void Info(object message, Exception exception) { m_Log.Info(message, exception); }
            public void Verbose(object message) { Verbose(message, null); }

            public void Verbose(object message, Exception exception)
            {
                m_Log.Logger.Log(typeof(Logger), log4net.Core.Level.Verbose, message, exception);
            }
        }
    }
}
