using System;
using log4net;
using log4net.Core;

namespace ZalriLio.SqlPrompt.Core.Logging
{
    /// <summary>
    /// Loggers by type for the cache and the add-in; the log files, their configuration and level
    /// are kept by ZalriLio.SqlPrompt.Metadata.Logging.LogService, which verbose logging switches.
    /// </summary>
    public static class LogService
    {
        public static ILog GetLogger(Type type)
        {
            return LogManager.GetLogger(type);
        }

        /// <summary>
        /// The name is appended to the type's name, giving a logger below the type's own.
        /// </summary>
        public static ILog GetLogger(Type type, string name)
        {
            return string.IsNullOrEmpty(name) ? GetLogger(type) : LogManager.GetLogger(type.FullName + "." + name);
        }

        public static bool IsVerboseLoggingEnabled()
        {
            return Metadata.Logging.LogService.GetLogService().LogLevel <= Level.Debug;
        }

        public static void ToggleVerboseLogging()
        {
            Metadata.Logging.LogService.GetLogService().LogLevel = IsVerboseLoggingEnabled() ? Level.Info : Level.Debug;
        }
    }
}
