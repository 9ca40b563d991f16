using System;
using log4backup;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// The engine's log: each call writes one line through the "SQLBackupEngine" logger, an
    /// exception with its message and stack.
    /// </summary>
    internal static class Logging
    {
        private static readonly ILog s_Log = LogManager.GetLogger("SQLBackupEngine");

        public static void LogError(string message)
        {
            s_Log.Error(message);
        }

        public static void LogError(Exception exception)
        {
            s_Log.Error(exception.Message, exception);
        }

        public static void LogError(Exception exception, string message)
        {
            s_Log.Error(message, exception);
        }

        public static void LogWarning(string message)
        {
            s_Log.Warn(message);
        }

        public static void LogWarning(Exception exception, string message)
        {
            s_Log.Warn(message, exception);
        }

        public static void LogInformation(string message)
        {
            s_Log.Info(message);
        }

        public static void LogInformation(Exception exception)
        {
            s_Log.Info(exception.Message, exception);
        }

        public static void LogInformation(Exception exception, string message)
        {
            s_Log.Info(message, exception);
        }

        public static void LogVerbose(string message)
        {
            s_Log.Verbose(message);
        }

        public static void LogVerbose(string format, params object[] args)
        {
            s_Log.Verbose(string.Format(format, args));
        }
    }
}
