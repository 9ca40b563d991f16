using System;
using System.Globalization;
using SharedLogger = ZalriLio.Shared.Utils.Logging.Logger;
using SharedLogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;

// Stands in for the logging library the Oracle parts reach under the SharedUtilsLog alias
// (ZalriLio.Logging, not in the tree): its levels and the static logger they call. Messages go on
// to the suite's shared logger (ZalriLio.Shared.Utils.Logging.Logger) at the matching level.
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

        // The levels the logging menu sets through Logger.Level: the shared logger's own values
        // (022's All, Default, and Error | Fatal), which Level hands on unchanged.
        LogLevelAll = 127,
        LogLevelDefault = 126,
        LogLevelException = 96,
    }

    public static class Logger
    {
        /// <summary>The shared logger's level, as the logging menu reads and sets it.</summary>
        public static LogLevel Level
        {
            get { return (LogLevel)(byte)SharedLogger.Level; }
            set { SharedLogger.Level = (SharedLogLevel)(byte)value; }
        }

        public static ZalriLio.Shared.Utils.Logging.ComponentLogger GetComponentLogger(string component) => SharedLogger.GetComponentLogger(component);

        public static void Log(LogLevel level, string component, string message)
        {
            SharedLogger.Log(ToShared(level), component, message, null);
        }

        public static void Log(LogLevel level, string component, Exception e, string message)
        {
            SharedLogger.Log(ToShared(level), component, e, message);
        }

        static SharedLogLevel ToShared(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Fatal: return SharedLogLevel.Fatal;
                case LogLevel.Error: return SharedLogLevel.Error;
                case LogLevel.Warn: return SharedLogLevel.Warning;
                case LogLevel.Info: return SharedLogLevel.Information;
                case LogLevel.Debug: return SharedLogLevel.Debug;
                case LogLevel.Trace: return SharedLogLevel.Trace;
                default: return SharedLogLevel.Verbose;
            }
        }

        static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static void LogTrace(string component, string format, params object[] args) => Log(LogLevel.Trace, component, Format(format, args));
        public static void LogVerbose(string component, string format, params object[] args) => SharedLogger.Log(SharedLogLevel.Verbose, component, Format(format, args), null);
        public static void LogDebug(string component, string format, params object[] args) => Log(LogLevel.Debug, component, Format(format, args));
        public static void LogInfo(string component, string format, params object[] args) => Log(LogLevel.Info, component, Format(format, args));
        public static void LogError(string component, string format, params object[] args) => Log(LogLevel.Error, component, Format(format, args));
        public static void LogError(string component, Exception e, string format, params object[] args) => Log(LogLevel.Error, component, e, Format(format, args));
    }
}
