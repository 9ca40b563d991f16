using System;
using System.Diagnostics;
using System.Globalization;

// Stands in for the maker's shared logging library (ZalriLio.Logging, not in the tree): the levels
// and the static logger the Oracle parts call, writing through System.Diagnostics.Trace.
namespace ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging
{
    [Flags]
    public enum LogLevel
    {
        None = 0,
        Fatal = 1,
        Error = 2,
        Warn = 4,
        Info = 8,
        Debug = 16,
        Trace = 32,
        Scl = 64,
    }

    public static class Logger
    {
        /// <summary>The levels written; Info and above unless set otherwise.</summary>
        public static LogLevel Level { get; set; } = LogLevel.Fatal | LogLevel.Error | LogLevel.Warn | LogLevel.Info;

        public static void Log(LogLevel level, string component, string message)
        {
            if ((Level & level) == 0)
                return;
            System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:u} {1} [{2}] {3}", DateTime.UtcNow, level, component, message));
        }

        public static void Log(LogLevel level, string component, Exception e, string message)
        {
            Log(level, component, e == null ? message : message + Environment.NewLine + e);
        }

        static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static void LogTrace(string component, string format, params object[] args) => Log(LogLevel.Trace, component, Format(format, args));
        public static void LogDebug(string component, string format, params object[] args) => Log(LogLevel.Debug, component, Format(format, args));
        public static void LogInfo(string component, string format, params object[] args) => Log(LogLevel.Info, component, Format(format, args));
        public static void LogError(string component, string format, params object[] args) => Log(LogLevel.Error, component, Format(format, args));
        public static void LogError(string component, Exception e, string format, params object[] args) => Log(LogLevel.Error, component, e, Format(format, args));
    }
}
