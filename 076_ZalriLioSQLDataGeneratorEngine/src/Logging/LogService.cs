/*
 * Sets up log4net for the whole process. InitialiseLogging builds a per-session log file path
 * under the local application data folder. It attaches a size-rolling file appender to the root of
 * the default repository, plus an event log appender for errors where the system allows one, then
 * hands that repository to LoggingUIInterface so the saved level is applied. After that it routes
 * the engine's Logger calls into log4net through the nested adapter, writes session start details
 * and subscribes to unhandled AppDomain exceptions. The static layout, folder and hierarchy are
 * shared, and LoggingInterface stays null until InitialiseLogging has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Config;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.LoggingSystemMenu;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Log;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;
using Logger = ZalriLio.DalbeBex.Engine.Log.Logger;
using ILogger = ZalriLio.DalbeBex.Engine.Log.ILogger;

namespace ZalriLio.SQLDataGenerator.Engine.Logging
{
    public static class LogService
    {
        /// <summary>
        /// Logger used for the session start lines and for unhandled exception entries.
        /// </summary>
        static readonly ILog s_Log = LogManager.GetLogger("LogService");

        /// <summary>
        /// Computed once from the executing assembly's major version: major 4 gives the product
        /// prefix followed by " 4". The result names the log folder, the file, the event source and
        /// the registry key.
        /// </summary>
        public static string ProductNameAndMajorVersion { get; } =
            string.Format("SQL Data Generator {0}",
                          Assembly.GetExecutingAssembly().GetName().Version.Major);

        /// <summary>
        /// Each line holds the time with milliseconds, the level padded or cut to 7 characters, the
        /// logger name to 20, the thread right-aligned in 3, then the message. Both appenders share
        /// this single layout instance.
        /// </summary>
        static readonly PatternLayout s_LogLayout = new PatternLayout(
            "%date{HH:mm:ss.fff}|%-7.7level|%-20.20logger|%3thread|%message%newline");

        /// <summary>
        /// Despite the name this is a folder path ending in a separator, and InitialiseLogging
        /// combines the per-session file name onto it.
        /// </summary>
        static readonly string s_LogFileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            String.Format(@"Contoso\Logs\{0}\", ProductNameAndMajorVersion));

        /// <summary>
        /// Root repository captured by InitialiseLogging; it is null before that call.
        /// </summary>
        static Hierarchy s_LoggingHierarchy;

        /// <summary>
        /// Key path relative to the current user hive, read and written by LoggingUIInterface.
        /// </summary>
        internal static string LoggingRegistryLocation => string.Format("Software\\Contoso\\{0}\\Logging", ProductNameAndMajorVersion);

        public static ILoggingUIInterface LoggingInterface { get; private set; }

        public static void InitialiseLogging()
        {
            // The timestamp contains a space and colons; CleanFileName turns every character that
            // is invalid in a file name into '-', so on Windows "H:mm:ss" becomes "H-mm-ss". Each
            // start therefore gets its own file, distinct down to the second.
            string outputFile = Path.Combine(s_LogFileName,
                                             CleanFileName(ProductNameAndMajorVersion + "-" +
                                                           DateTime.Now.ToString("yyyy-MM-dd H:mm:ss")) + ".log");

            s_LoggingHierarchy = (Hierarchy)LogManager.GetRepository();
            // Appenders are attached before LoggingUIInterface is built, because its constructor
            // sets the root level and immediately logs a debug line.
            ConfigureFileAppender(s_LoggingHierarchy, s_LogLayout, outputFile);
            ConfigureSystemEventAppender(s_LoggingHierarchy, s_LogLayout);
            LoggingInterface = new LoggingUIInterface(LoggingRegistryLocation, outputFile, s_LoggingHierarchy);
            
            // From here on, log calls made through the engine's Logger reach log4net via
            // EngineToShuLogger.
            Logger.Initialize(new EngineToShuLogger(), ProductNameAndMajorVersion);
            
            StartLoggingInformation();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        public static void InitialiseLoggingForCommandLine()
        {
            InitialiseLogging();
        }

        static string CleanFileName(string fileName)
        {
            // Aggregate folds over the invalid characters, replacing every occurrence of each one
            // in turn in the running string.
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), "-" ));
        }

        static void ConfigureFileAppender(Hierarchy loggerHierarchy, PatternLayout layout, string logFileName)
        {
            // Rolls by size at 50 MB; log4net treats MaxSizeRollBackups -1 as no limit on backups.
            // AppendToFile false overwrites an existing file of the same name, and MinimalLock
            // holds the file only during each write so other processes can open it.
            var fileAppender = new RollingFileAppender
                                   {
                                       File = logFileName,
                                       AppendToFile = false,
                                       RollingStyle = RollingFileAppender.RollingMode.Size,
                                       MaxSizeRollBackups = -1,
                                       MaximumFileSize = "50mb",
                                       LockingModel = new FileAppender.MinimalLock(),
                                       Name = "RollingFileAppender",
                                       Layout = layout
                                   };
            // log4net applies the property values only on ActivateOptions, so it must run after
            // they are set and before the appender is attached.
            fileAppender.ActivateOptions();

            // Adds this appender to the root logger; ConfigureSystemEventAppender adds a second
            // one the same way, so root ends up with both.
            BasicConfigurator.Configure(loggerHierarchy, fileAppender);
        }

        static void ConfigureSystemEventAppender(Hierarchy loggerHierarchy, PatternLayout layout)
        {
            string product = ProductNameAndMajorVersion;
            // Checking or creating an event source can throw when the process lacks rights; the
            // catch only traces, leaving file logging intact.
            try
            {
                if (!EventLog.SourceExists(product))
                    EventLog.CreateEventSource(product, "Contoso");

                var eventLogAppender = new EventLogAppender {Name = "EventLogAppender", Layout = layout, ApplicationName = product};
                // Only Error and higher levels reach the event log, whatever the root level is.
                eventLogAppender.AddFilter(new LevelRangeFilter {LevelMin = Level.Error});
                eventLogAppender.ActivateOptions();

                BasicConfigurator.Configure(loggerHierarchy, eventLogAppender);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Could not create EventLogAppender for {0}:\r\n{1}", product, ex));
            }
        }

        static void StartLoggingInformation()
        {
            string entryAssmblyName = "Unknown";
            // GetEntryAssembly can return null, for example when called from an unmanaged host;
            // the name then stays "Unknown" and the detail lines are skipped.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                entryAssmblyName = Path.GetFileName(entryAssembly.Location);
            }
            s_Log.Info(String.Format("Starting new session - {0}", entryAssmblyName));
            if (entryAssembly != null)
            {
                s_Log.Info(String.Format("Location '{0}'", entryAssembly.Location));
                s_Log.Info(String.Format("Image Runtime '{0}'", entryAssembly.ImageRuntimeVersion));
                s_Log.Info(String.Format("Full Name '{0}'", entryAssembly.FullName));
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var thrownException = e.ExceptionObject;
            // ExceptionObject is typed as object; values that are not Exception come from non-CLR
            // code and carry no stack, so the current stack is logged instead.
            if (thrownException is Exception)
            {
                var exception = thrownException as Exception;
                s_Log.Error(String.Format("LogService caught unhandled exception in AppDomain: '{0}'", exception.Message),
                          exception);
            }
            else
            {
                s_Log.Error(String.Format("LogServer caught unhandled non-CLR exception in AppDomain: '{0}'", thrownException));
                s_Log.Error(String.Format("Stack trace when notified of non-CLR exception:\r\n{0}", Environment.StackTrace));
            }
        }

        /// <summary>
        /// Legacy class, to pass log data from the engine log service to the log4net system
        /// </summary>
        private class EngineToShuLogger : ILogger
        {
            /// <summary>
            /// Nothing to release, since log4net loggers are owned by LogManager.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Gets one log4net logger per component name, so the component shows in the logger
            /// column. LogLevel is tested as bit flags and the most severe set bit wins:
            /// Error|Verbose logs as Error. A value with none of the four bits set is dropped.
            /// </summary>
            public void Log(LogLevel level, string productName, string component, string message)
            {
                var log4netLogger = LogManager.GetLogger(component);
                if ((level & LogLevel.Error) != 0)
                {
                    log4netLogger.Error(message);
                }
                else if ((level & LogLevel.Warning) != 0)
                {
                    log4netLogger.Warn(message);
                }
                else if ((level & LogLevel.Information) != 0)
                {
                    log4netLogger.Info(message);
                }
                else if ((level & LogLevel.Verbose) != 0)
                {
                    log4netLogger.Debug(message);
                }
            }

            /// <summary>
            /// Always reports All and ignores writes, leaving all filtering to the log4net root
            /// level.
            /// </summary>
            public LogLevel Level { get { return LogLevel.All; } set { } }
        }
    }
}
