/*
 * Wraps a static Logger so a product can start logging, change the level, keep that level as a
 * DWORD under the current user's registry, and shut logging down. InitLogging must run first. It
 * initializes the Logger with level None, adds a file logger kept in a static field, and adds a
 * system event logger that takes Fatal and Error entries. The static field is shared by every
 * instance, so HasLogger, Flush, LogLogLevels, LogFolder and LogFileName depend on the latest
 * InitLogging. They stop working once StopLogging clears that field. The level is set by
 * UpdateLogLevels or LoadCurrentLogLevelFromRegistry and written back by
 * SaveCurrentLogLevelToRegistry.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Shared.Controls.LoggingSystemMenu
{
    /// <summary>
    /// Manages the logging integration in a ZalriLio product. Handles setting the logging
    /// level and loading/saving the settings to the registry.
    /// </summary>
    public class LoggingUIInterface
    {
        /// <summary>
        /// The product's logging configuration registry key.
        /// </summary>
        protected string LoggingConfigurationRegKey { get { return m_LoggingConfigRegKey; } }

        /// <summary>
        /// The product's name, for logging purposes.
        /// </summary>
        public string ProductName { get { return m_ProductName; } }

        /// <summary>
        /// The logging configuration registry key value.
        /// </summary>
        private readonly string m_LoggingConfigRegKey;

        /// <summary>
        /// The name of the product used in the <see cref="Logger"/>.
        /// </summary>
        private readonly string m_ProductName;

        /// <summary>
        /// The subscribed FileLogger.
        /// </summary>
        private static FileLogger s_FileLogger;

        /// <summary>
        /// Constructs an LoggingUIInterface instance.
        /// </summary>
        /// <param name="productName">The product's name.</param>
        public LoggingUIInterface(string loggingConfigRegKey, string productName)
        {
            // Only the product name is checked; a null or empty registry key is accepted and
            // simply makes the registry load and save methods do nothing.
            if (string.IsNullOrEmpty(productName)) {
                throw new ArgumentException("The product name may not be null or \"\"", "productName");
            }

            m_ProductName = productName;
            m_LoggingConfigRegKey = loggingConfigRegKey;
        }

        internal void InitLogging()
        {
            // Start Logging
            Logger.Initialize(ProductName, LogLevel.None);

            // Held in a static field so any instance can later flush, query or dispose it; it is
            // created with LogLevel.All, while the event logger below gets only Fatal and Error.
            s_FileLogger = new FileLogger(LogLevel.All);
            Logger.Loggers.Add(s_FileLogger);
            Logger.Loggers.Add(new SystemEventLogger(LogLevel.Fatal | LogLevel.Error));
        }

        /// <summary>
        /// Saves the current logging levels to the registry.
        /// </summary>
        internal void SaveCurrentLogLevelToRegistry()
        {
            if (!string.IsNullOrEmpty(LoggingConfigurationRegKey))
            {
                // CreateSubKey opens the key or creates it under HKEY_CURRENT_USER, so saving
                // works on first run; the flags are stored as their integer value.
                RegistryKey pKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(LoggingConfigurationRegKey);
                if (pKey != null)
                {
                    pKey.SetValue("LogLevel", (int)Logger.Level, RegistryValueKind.DWord);
                    pKey.Close();
                }
            }
        }

        /// <summary>
        /// Loads the current logging level from the registry.
        /// </summary>
        internal void LoadCurrentLogLevelFromRegistry()
        {
            // Reset to None before reading, so a missing key, a missing value or any exception
            // below leaves logging off rather than at an earlier level.
            Logger.Level = LogLevel.None;
            try
            {
                if (!string.IsNullOrEmpty(LoggingConfigurationRegKey))
                {
                    RegistryKey pKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(LoggingConfigurationRegKey);
                    if (pKey != null)
                    {
                        var raw = pKey.GetValue("LogLevel");
                        pKey.Close();
                        // Unboxing throws if the value is absent (null) or not stored as an int;
                        // the empty catch then keeps the None set above. The key is closed before
                        // this cast, so a throw here does not leave it open.
                        var value = (int)raw;
                        var logLevels = (LogLevel)value;
                        Logger.Level = logLevels;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Logs the current log levels.
        /// </summary>
        /// <param name="l">The <see cref="LogLevel"/> settings.</param>
        internal void LogLogLevels(LogLevel l)
        {
            try
            {
                if (s_FileLogger != null)
                {
                    // None is logged as "Logging Disabled" instead of building an empty list of
                    // names.
                    if (l == LogLevel.None)
                    {
                        s_FileLogger.Log(LogLevel.Information, ProductName, "Logging", "Logging Disabled");
                        return;
                    }

                    var sb = new System.Text.StringBuilder("Current Logging levels enabled: ");
                    if ((l & LogLevel.Verbose) > 0)
                    {
                        sb.Append("Verbose,");
                    }
                    if ((l & LogLevel.Warning) > 0)
                    {
                        sb.Append("Warning,");
                    }
                    if ((l & LogLevel.Fatal) > 0)
                    {
                        sb.Append("Fatal,");
                    }
                    if ((l & LogLevel.Debug) > 0)
                    {
                        sb.Append("Debug,");
                    }
                    if ((l & LogLevel.Information) > 0)
                    {
                        sb.Append("Information,");
                    }
                    if ((l & LogLevel.Trace) > 0)
                    {
                        sb.Append("Trace,");
                    }
                    if ((l & LogLevel.Error) > 0)
                    {
                        sb.Append("Error,");
                    }

                    // Each set flag appends its name plus a comma, and ToString(0, Length - 1)
                    // drops the final comma; for example, Warning|Error gives "Current Logging
                    // levels enabled: Warning,Error".
                    s_FileLogger.Log(LogLevel.Information, ProductName, "Logging", sb.ToString(0, sb.Length - 1));
                }
            }
            catch
            {
            }
        }

        internal void UpdateLogLevels(LogLevel l)
        {
            // Only the Logger level changes here; it reaches the registry only when
            // SaveCurrentLogLevelToRegistry is called.
            Logger.Level = l;
        }

        internal bool HasLogger()
        {
            return (s_FileLogger != null);
        }

        internal void StopLogging()
        {
            // Flushing comes first so pending file entries are written before the loggers are
            // cleared and the file logger is disposed.
            Flush();
            Logger.Initialize("", LogLevel.None);
            Logger.Loggers.Clear();

            if (s_FileLogger != null)
            {
                s_FileLogger.Dispose();
                s_FileLogger = null;
            }
        }

        internal string LogFolder
        {
            // There is no null check, so this property and LogFileName throw before InitLogging or
            // after StopLogging; callers can check HasLogger first.
            get { return s_FileLogger.LogFolder; }
        }

        internal string LogFileName
        {
            get { return s_FileLogger.Filename; }
        }

        internal void Flush()
        {
            if (s_FileLogger != null)
            {
                s_FileLogger.Flush();
            }
        }
    }
}
