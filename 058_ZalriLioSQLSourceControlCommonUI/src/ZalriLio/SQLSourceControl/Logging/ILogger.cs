using System;

namespace ZalriLio.SQLSourceControl.Logging
{
    /// <summary>
    /// A component's logger: a message with format arguments, optionally after the exception it is about.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message, params object[] args);
        void Info(string message, params object[] args);
        void Info(Exception e, string message, params object[] args);
        void Warn(string message, params object[] args);
        void Warn(Exception e, string message, params object[] args);
        void Error(string message, params object[] args);
        void Error(Exception e, string message, params object[] args);
    }
}
