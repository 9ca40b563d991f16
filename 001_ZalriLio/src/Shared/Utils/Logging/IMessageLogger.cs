using System;

namespace ZalriLio.Shared.Utils.Logging
{
    /// <summary>
    /// A component's logger, as LogManager hands it out; messages go on to the shared logger.
    /// </summary>
    public interface IMessageLogger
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
}
