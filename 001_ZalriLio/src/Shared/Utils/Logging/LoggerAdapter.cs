/*
 * Implements IMessageLogger by passing each logging call to the static Logger, tagged with the
 * component name given at construction. Each public method picks a LogLevel and calls one of two
 * private Log helpers: one passes the exception, the other passes null in its place. The params
 * overloads build the text with string.Format first, so a bad format string throws in the caller
 * before anything is logged. Debug and Trace have no exception overloads.
 */
using System;
using ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging;

namespace ZalriLio.Shared.Utils.Logging
{
    internal class LoggerAdapter : IMessageLogger
    {
        public LoggerAdapter(string component)
        {
            m_Component = component;
        }
        /// <summary>
        /// Passes the exception before the message, unlike the helper below.
        /// </summary>
        private void Log(LogLevel level, string message, Exception e)
        {
            Logger.Log(level, m_Component, e, message);
        }
        /// <summary>
        /// Passes the message before a null fourth argument.
        /// </summary>
        private void Log(LogLevel level, string message)
        {
            Logger.Log(level, m_Component, message, null);
        }

        private readonly string m_Component;
        /// <summary>
        /// Reads the shared Logger's level on each access, so every adapter reports the same level
        /// whatever its component.
        /// </summary>
        public LogLevel Level => Logger.Level;

        public void Debug(string message)
        {
            Log(LogLevel.Debug, message);
        }

        public void Debug(string message, params object[] args)
        {
            // string.Format throws FormatException when the message refers to more arguments than
            // were supplied, for example "{1}" with one argument.
            Log(LogLevel.Debug, string.Format(message, args));
        }

        public void Trace(string message)
        {
            Log(LogLevel.Trace, message);
        }

        public void Trace(string message, params object[] args)
        {
            Log(LogLevel.Trace, string.Format(message, args));
        }

        public void Info(string message)
        {
            Log(LogLevel.Information, message);
        }

        public void Info(string message, params object[] args)
        {
            Log(LogLevel.Information, string.Format(message, args));
        }

        /// <summary>
        /// The exception is passed to Logger separately instead of being formatted into the
        /// message.
        /// </summary>
        public void Info(string message, Exception e)
        {
            Log(LogLevel.Information, message, e);
        }

        public void Warn(string message)
        {
            Log(LogLevel.Warning, message);
        }

        public void Warn(string message, params object[] args)
        {
            Log(LogLevel.Warning, string.Format(message, args));
        }

        public void Warn(string message, Exception e)
        {
            Log(LogLevel.Warning, message, e);
        }

        public void Error(string message)
        {
            Log(LogLevel.Error, message);
        }

        public void Error(string message, params object[] args)
        {
            Log(LogLevel.Error, string.Format(message, args));
        }

        public void Error(string message, Exception e)
        {
            Log(LogLevel.Error, message, e);
        }

        public void Fatal(string message)
        {
            Log(LogLevel.Fatal, message);
        }

        public void Fatal(string message, params object[] args)
        {
            Log(LogLevel.Fatal, string.Format(message, args));
        }

        public void Fatal(string message, Exception e)
        {
            Log(LogLevel.Fatal, message, e);
        }
    }
}
