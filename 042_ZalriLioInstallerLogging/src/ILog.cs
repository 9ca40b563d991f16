using System;
using System.Text;
using System.Collections.Generic;

namespace ZalriLio.Installer.Logging
{
    /// <summary>
    /// The common interface for all specific logging implementations.
    /// </summary>
    public interface ILog : IDisposable
    {
        /// <summary>
        /// Warns.
        /// </summary>
        void WarnFormat(string message, params object[] args);

        /// <summary>
        /// Logs an error message followed by its exception.
        /// </summary>
        void Error(string s, Exception exception);

        /// <summary>
        /// Logs information.
        /// </summary>
        void InfoFormat(string message, params object[] args);

        /// <summary>
        /// Information.
        /// </summary>
        void Info(string message);

        /// <summary>
        /// Logs a debug.
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// Logs a fatal error.
        /// </summary>
        void Fatal(string message, Exception exception);

        /// <summary>
        /// Logs an exception (that happens when we don't want the log to imply the fatal.
        /// </summary>
        void Error(Exception exception);

        /// <summary>
        /// An error happens, but it's minor.
        /// </summary>
        void Error(string message);

        /// <summary>
        /// Errors.
        /// </summary>
        void ErrorFormat(string message, params object[] args);

        /// <summary>
        /// Warns that something notable is going on.
        /// </summary>
        void Warn(string message);

        /// <summary>
        /// Logs a structured object as a dictionary-looking thingy.
        /// </summary>
        void Info(Dictionary<string, object> payload);

        /// <summary>
        /// Logs the contents of a StringBuilder.
        /// </summary>
        void Info(StringBuilder message);
    }
}
