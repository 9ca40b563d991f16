/*
 * Sends log entries out to every registered writer. Write checks the static level mask and hands
 * each writer the entry, with null application name, context and message each replaced by an empty
 * string. The format and exception wrappers build the text first and then call Write. A bad format
 * string is logged as an Error, and a null exception is logged as a fixed Error message.
 */
using System;
using System.Collections.Generic;

namespace EventLogging
{
    /// <summary>
    /// Static helper routines for writing to the registered log writers
    /// </summary>
    internal static class Log
    {
        private static string applicationName;
        /// <summary>
        /// Bit mask of enabled levels; an entry passes only if its level shares a bit with this
        /// mask.
        /// </summary>
        private static LogLevel level;
        /// <summary>
        /// While null, Write drops every entry.
        /// </summary>
        private static List<ILogWriter> writers;

        #region Logging Wrappers
        public static void Write(LogLevel loggingLevel, string context, string message)
        {
            // With a mask of Error|Warning, a Debug entry ANDs to 0 and is dropped; each writer
            // then applies its own check too, as FileLogger.Log does against its level.
            if ((level & loggingLevel) != 0 && writers != null)
            {
                foreach (ILogWriter writer in writers)
                    writer.Log(loggingLevel, applicationName ?? "", context ?? "", message ?? "");
            }
        }

        public static void WriteFormat(LogLevel loggingLevel, string context, string format, params object[] args)
        {
            try
            {
                // A null args array writes the format text as is, without parsing placeholders.
                Write(loggingLevel, context, args == null ? format : string.Format(format ?? "", args));
            }
            catch (FormatException ex) // Ignore logging errors
            {
                // The failure is logged at Error whatever level was asked for, under the context
                // "Exception".
                WriteException(LogLevel.Error, "Exception", ex);
            }
        }


        public static void WriteException(LogLevel loggingLevel, string context, Exception exception)
        {
            // handle the special case of null
            if (exception == null)
            {
                // The requested level and context are ignored here.
                Write(LogLevel.Error, "Exception", "A null exception was logged.");
                return;
            }

            // Convert an exception to string
            Write(loggingLevel, context, exception.ToString());
        }

        public static void WriteExceptionMessage(LogLevel loggingLevel, string context, Exception exception, string message)
        {
            // handle the special case of a null exception
            if (exception == null)
            {
                Write(LogLevel.Error, "Exception", "A null exception was logged.");
                return;
            }

            // and log the message text plus the exception
            WriteFormat(loggingLevel, context, "{0} : {1}", message, exception);
        }

        public static void WriteExceptionFormat(LogLevel loggingLevel, string context, Exception exception, string format, params object[] args)
        {
            // handle the special case of a null exception
            if (exception == null)
            {
                Write(LogLevel.Error, "Exception", "A null exception was logged.");
                return;
            }


            // and log the message text plus the exception
            string message;
            try
            {
                // The caller's format is expanded on its own first, so a bad format is caught
                // before it is joined with the exception.
                message = args == null ? format : string.Format(format ?? "", args);
            }
            catch (FormatException ex) // Ignore logging errors
            {
                WriteException(LogLevel.Error, "Exception", ex);
                return;
            }
            // The message and exception are passed as arguments, so braces in the message are not
            // parsed again; the exception is written as its ToString text.
            WriteFormat(loggingLevel, context, "{0} : {1}", message, exception);
        }

        /// <summary>
        /// Shortcut for WriteExceptionFormat at the Error level.
        /// </summary>
        public static void ErrorWithFormat(string context, Exception exception, string format, params object[] args)
        {
            WriteExceptionFormat(LogLevel.Error, context, exception, format, args);
        }

        public static void Warning(string context, Exception exception)
        {
            WriteException(LogLevel.Warning, context, exception);
        }

        public static void WarningWithMessage(string context, Exception exception, string message)
        {
            WriteExceptionMessage(LogLevel.Warning, context, exception, message);
        }

        public static void WarningWithFormat(string context, Exception exception, string format, params object[] args)
        {
            WriteExceptionFormat(LogLevel.Warning, context, exception, format, args);
        }

        public static void Info(string context, string format, params object[] args)
        {
            WriteFormat(LogLevel.Info, context, format, args);
        }

        public static void Debug(string context, string format, params object[] args)
        {
            WriteFormat(LogLevel.Debug, context, format, args);
        }
        #endregion
    }
}
