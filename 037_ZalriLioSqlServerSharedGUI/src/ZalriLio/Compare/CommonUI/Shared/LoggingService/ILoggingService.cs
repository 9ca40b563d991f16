using System;
using SharedUtilsLogger = ZalriLio.Shared.Utils.Logging.Logger;
using SharedUtilsLogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;

namespace ZalriLio.Compare.CommonUI.Shared.LoggingService
{
    public enum LogLevel
    {
        Debug,
        Trace,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>A named logger: one component's messages at each level.</summary>
    public interface ILogger
    {
        LogLevel Level { get; }

        void Debug(string message);
        void Debug(string message, params object[] args);
        void Trace(string message);
        void Trace(string message, params object[] args);
        void Info(string message);
        void Info(string message, params object[] args);
        void Info(string message, Exception e);
        void Warn(string message);
        void Warn(string message, params object[] args);
        void Warn(string message, Exception e);
        void Error(string message);
        void Error(string message, params object[] args);
        void Error(string message, Exception e);
        void Fatal(string message);
        void Fatal(string message, params object[] args);
        void Fatal(string message, Exception e);
    }

    public interface ILoggingService
    {
        ILogger GetLogger(string name);
    }

    /// <summary>
    /// Hands out loggers that write through the shared utilities' Logger, with the logger's name
    /// as the component.
    /// </summary>
    public class SharedUtilsLoggingService : ILoggingService
    {
        public ILogger GetLogger(string name)
        {
            return new ComponentLogger(name);
        }

        private sealed class ComponentLogger : ILogger, ZalriLio.DatabaseServerDiscovery.SqlServer.Logging.IProgressLogger
        {
            private readonly string m_Component;

            public ComponentLogger(string component)
            {
                m_Component = component;
            }

            public LogLevel Level
            {
                get
                {
                    var level = SharedUtilsLogger.Level;
                    if ((level & SharedUtilsLogLevel.Debug) != 0) return LogLevel.Debug;
                    if ((level & SharedUtilsLogLevel.Trace) != 0) return LogLevel.Trace;
                    if ((level & SharedUtilsLogLevel.Information) != 0) return LogLevel.Info;
                    if ((level & SharedUtilsLogLevel.Warning) != 0) return LogLevel.Warn;
                    if ((level & SharedUtilsLogLevel.Error) != 0) return LogLevel.Error;
                    return LogLevel.Fatal;
                }
            }

            private void Log(SharedUtilsLogLevel level, string message, object[] args)
            {
                SharedUtilsLogger.Log(level, m_Component, message, args);
            }

            private void Log(SharedUtilsLogLevel level, string message, Exception e)
            {
                SharedUtilsLogger.Log(level, m_Component, e, message);
            }

            public void Debug(string message) => Log(SharedUtilsLogLevel.Debug, message, new object[0]);
            public void Debug(string message, params object[] args) => Log(SharedUtilsLogLevel.Debug, message, args);
            public void Trace(string message) => Log(SharedUtilsLogLevel.Trace, message, new object[0]);
            public void Trace(string message, params object[] args) => Log(SharedUtilsLogLevel.Trace, message, args);
            public void Info(string message) => Log(SharedUtilsLogLevel.Information, message, new object[0]);
            public void Info(string message, params object[] args) => Log(SharedUtilsLogLevel.Information, message, args);
            public void Info(string message, Exception e) => Log(SharedUtilsLogLevel.Information, message, e);
            public void Warn(string message) => Log(SharedUtilsLogLevel.Warning, message, new object[0]);
            public void Warn(string message, params object[] args) => Log(SharedUtilsLogLevel.Warning, message, args);
            public void Warn(string message, Exception e) => Log(SharedUtilsLogLevel.Warning, message, e);
            public void Error(string message) => Log(SharedUtilsLogLevel.Error, message, new object[0]);
            public void Error(string message, params object[] args) => Log(SharedUtilsLogLevel.Error, message, args);
            public void Error(string message, Exception e) => Log(SharedUtilsLogLevel.Error, message, e);
            public void Fatal(string message) => Log(SharedUtilsLogLevel.Fatal, message, new object[0]);
            public void Fatal(string message, params object[] args) => Log(SharedUtilsLogLevel.Fatal, message, args);
            public void Fatal(string message, Exception e) => Log(SharedUtilsLogLevel.Fatal, message, e);
        }
    }
}
