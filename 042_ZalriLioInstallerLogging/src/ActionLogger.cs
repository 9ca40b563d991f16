/*
 * Adapts two caller-supplied delegates to the ILog contract. Every level method ends in Format,
 * which prefixes the local time, managed thread id, level and component name, then passes the
 * finished line to the write delegate. Format variants run string.Format first, exception variants
 * log the exception's ToString, and the dictionary variant writes one line per entry. Dispose only
 * invokes the dispose delegate, so the delegates own whatever resource receives the lines.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Text;


namespace ZalriLio.Installer.Logging
{
    /// <summary>
    /// An action logger simply provides formatting for provided actions.
    /// </summary>
    internal class ActionLogger : ILog
    {
        private readonly string m_ComponentName;
        private readonly Action<string> m_Log;
        private readonly Action m_Dispose;

        public ActionLogger(string componentName, Action<string> log, Action dispose)
        {
            m_ComponentName = componentName;
            m_Log = log;
            m_Dispose = dispose;
        }

        private void Format(string logLevel, string message)
        {
            // Two spaces follow the level. With thread 7, level WARN and component Setup, the line
            // reads '<time> [7] WARN  Setup - message'.
            m_Log($"{DateTime.Now} [{Thread.CurrentThread.ManagedThreadId}] {logLevel}  {m_ComponentName} - {message}");
        }

        public void Info(string message)
        {
            Format("INFO", message);
        }
        public void Debug(string message)
        {
            Format("DEBUG", message);
        }
        public void Error(string message)
        {
            Format("ERROR", message);
        }

        public void Warn(string message)
        {
            Format("WARN", message);
        }

        public void Fatal(string message)
        {
            Format("FATAL", message);
        }

        public void WarnFormat(string message, params object[] args)
        {
            Warn(FormatArgs(message, args));
        }

        public void InfoFormat(string message, params object[] args)
        {
            Info(FormatArgs(message, args));
        }

        public void ErrorFormat(string message, params object[] args)
        {
            Error(FormatArgs(message, args));
        }

        private string FormatArgs(string message, object[] args)
        {
            try
            {
                // A malformed template, such as '{1}' with one argument, throws. The exception is
                // logged as an ERROR line and the raw template is returned, so the caller's
                // message still appears, unformatted.
                return string.Format(message, args);
            }
            catch (Exception exception)
            {
                Error(exception);
                return message;
            }
        }

        public void Error(string message, Exception exception)
        {
            Error(message);
            Error(exception);
        }

        public void Fatal(string message, Exception exception)
        {
            Fatal(message);
            Fatal(exception);
        }

        public void Error(Exception exception)
        {
            // A null exception gives a null message, which the interpolation in Format renders as
            // empty text.
            Format("ERROR", exception?.ToString());
        }

        public void Fatal(Exception exception)
        {
            Format("FATAL", exception?.ToString());
        }

        /// <summary>
        /// Dumps the collection as json-ish.
        /// </summary>
        public void Info(Dictionary<string, object> payload)
        {
            if (payload == null)
            {
                Info("<null collection>");
                return;
            }

            Info("{");
            foreach (KeyValuePair<string, object> kvp in payload)
            {
                // Single quotes are doubled so each entry's quoting stays unambiguous. A null
                // value, or one whose ToString returns null, prints as empty.
                Info("    '" + (kvp.Key?.Replace("'", "''") ?? string.Empty) + "': '" + (kvp.Value?.ToString()?.Replace("'", "''") ?? string.Empty) + "';");
            }
            Info("}");
        }

        public void Info(StringBuilder message)
        {
            Info(message?.ToString());
        }

        public void Dispose()
        {
            m_Dispose();
        }
    }
}
