/*
 * Sets up and manages log4net logging through one shared instance. InitialiseLogging makes sure a
 * config file exists in the options folder, copying it from an embedded resource when it is
 * missing or empty. It then rewrites an outdated file-appender setting and loads the file with
 * ConfigureAndWatch. If any of those steps throws, logging falls back to a single FileAppender
 * built in code at Info level. The active log path is then read back from log4net's first
 * FileAppender, so the folder lookup, log viewer and cleanup need initialisation to have run, and
 * setting LogLevel changes both the live root level and the config file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Xml.XPath;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Engine;
using log4net.Repository.Hierarchy;
using log4net.Util;

namespace ZalriLio.SqlPrompt.Metadata.Logging
{
    public class LogService
    {
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Doubles as the "already initialised" flag: once non-null, InitialiseLogging returns at
        /// once, and the fallback appender writes to this path.
        /// </summary>
        private string m_Filename;
        /// <summary>
        /// Created lazily under s_Lock by GetLogService, so every caller shares one instance and
        /// one m_Filename.
        /// </summary>
        private static LogService s_Instance;

        public static LogService GetLogService()
        {
            lock (s_Lock)
            {
                return s_Instance ?? (s_Instance = new LogService());
            }
        }

        private static string ConfigFilename => Path.Combine(StorageFolders.GetOptionsFolderPath(), "LoggingConfiguration.xml");

        private static string LoggingFolder
        {
            get
            {
                // Throws when log4net holds no FileAppender, so this needs configured logging.
                var logFilePath = GetFileAppenderPath();
                string parent = Path.GetDirectoryName(logFilePath);
                return parent;
            }
        }

        public Level LogLevel
        {
            // Reading returns the live root level, while writing goes through
            // SetLoggingLevelInConfigFile, which changes the live level and also persists it to
            // the config file.
            get => LoggingHierarchy.Root.Level;
            set => SetLoggingLevelInConfigFile(value);
        }

        private static Hierarchy LoggingHierarchy => (Hierarchy) LogManager.GetRepository();

        private LogService() { }

        public static ILog GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }

        public static void CleanUpOldFiles(int logFileMaxAgeDays)
        {
            try
            {
                var dir = new DirectoryInfo(LoggingFolder);
                FileInfo[] oldFiles = dir.GetFiles("sqlpromptlog*.log", SearchOption.TopDirectoryOnly);

                // Threshold is now minus whole days; with 7, a file last written 8 days ago is
                // deleted and one written 6 days ago is kept.
                DateTime dateThreshold = DateTime.Now;
                dateThreshold = dateThreshold.Subtract(new TimeSpan(logFileMaxAgeDays, 0, 0, 0)); // make a date threshold

                // delete all files older than the cut-off
                foreach (FileInfo fileInfo in oldFiles)
                {
                    // The explicit check keeps only files whose extension is exactly .log,
                    // whatever names the wildcard pattern let through.
                    if (".log".Equals(fileInfo.Extension, StringComparison.OrdinalIgnoreCase)
                        && fileInfo.LastWriteTime < dateThreshold)
                    {
                        try
                        {
                            // A failed delete is logged as a warning and the loop carries on with
                            // the next file.
                            fileInfo.Delete();
                        }
                        catch (Exception ex)
                        {
                            LogService.GetLogger("ZalriLio.SqlPrompt.Engine.LogService").Warn(string.Format("Unable to delete old log '{0}'", fileInfo), ex);
                        } // otherwise ignore error
                    }
                }
            }
            catch(Exception ex)
            {
                // Any other failure, such as the folder lookup throwing, is logged and never
                // leaves the method.
                LogService.GetLogger("ZalriLio.SqlPrompt.Engine.LogService").Warn("Error cleaning up old log files", ex);
            }
        }

        public void InitialiseLogging()
        {
            // Later calls do nothing, including after InitialiseDebugLogging has already set a
            // name.
            if (m_Filename != null)
                return;

            Exception loggingException = null;

            // Provisional path used only if fallback runs; UTC time formats as HH_mm_ss, so a
            // start at 14:05:09 gives a name ending "-14_05_09.log".
            m_Filename = string.Format(@"{0}\ZalriLio\Logs\{1}\sqlpromptlog-{2:yy_MM_dd-HH_mm_ss}.log", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ProductInfo.ProductNameAndMajorVersion, DateTime.UtcNow);

            try
            {
                // The config file must exist before UpgradeLogFile reads it, and the upgrade must
                // be saved before ConfigureAndWatch loads it, or the old appender setting would be
                // applied.
                FileInfo configFileInfo = GetConfigFileInfo();

                UpgradeLogFile();

                XmlConfigurator.ConfigureAndWatch(configFileInfo);
            }
            catch (Exception ex)
            {
                // The error is kept rather than logged now, because no appender exists yet; it is
                // written once the fallback is running.
                loggingException = ex;
                FallBackInitialiseLogging();
            }
            // Replaces the provisional name with the path log4net actually uses, which may come
            // from the config file's pattern.
            m_Filename = GetFileAppenderPath();

            var log = LogService.GetLogger("ZalriLio.SqlPrompt.Engine.LogService");
            if (loggingException != null)
                log.Warn("Error occurred before or during log initialisation", loggingException);
            log.InfoFormat("Starting new SQL Prompt {0} editor session", ProductInfo.ProductVersionString);

            // The guard at the top means this handler is attached once per instance.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        public static void ShowLog()
        {
            var logFile = GetFileAppenderPath();
            // Both Windows platform ids open the log through the shell's default handler for the
            // file; any other platform throws NotSupportedException.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var psi = new ProcessStartInfo(logFile) { UseShellExecute = true };
                Process.Start(psi);
            }
            else if (Environment.OSVersion.Platform == PlatformID.Win32Windows)
            {
                var psi = new ProcessStartInfo(logFile) { UseShellExecute = true };
                Process.Start(psi);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public void InitialiseDebugLogging()
        {
            if (m_Filename == null)
            {
                // Only picks a temp-folder name, for example ending "-20_140509.log" style as
                // yyyyMMdd-HHmmss, without configuring log4net; a later InitialiseLogging call
                // then returns immediately.
                m_Filename = Path.Combine(Path.GetTempPath(), string.Format(CultureInfo.InvariantCulture, "sqlpromptlog-{0:yyyyMMdd-HHmmss}.log", DateTime.UtcNow));
            }
        }

        private static Stream GetDefaultConfigStream()
        {
            // Returns null when no resource has this name, and the StreamReader in
            // CreateConfigFile then throws.
            return Assembly.GetAssembly(typeof(LogService)).GetManifestResourceStream("ZalriLio.SqlPrompt.Metadata.Logging.LoggingConfiguration.xml");
        }

        private static void CreateConfigFile()
        {
            var filename = ConfigFilename;
            var containingFolder = Directory.GetParent(filename).FullName;
            // File.WriteAllText does not create folders, so the options folder is created first.
            if (!Directory.Exists(containingFolder))
                Directory.CreateDirectory(containingFolder);

            using (Stream configStream = GetDefaultConfigStream())
            {
                using (var reader = new StreamReader(configStream))
                {
                    var content = reader.ReadToEnd();
                    File.WriteAllText(filename, content);
                }
            }
        }

        private static FileInfo GetConfigFileInfo()
        {
            var configFileInfo = new FileInfo(ConfigFilename);

            // An empty file is treated like a missing one and replaced with the embedded default.
            if (!configFileInfo.Exists || configFileInfo.Length == 0L)
            {
                CreateConfigFile();
                // FileInfo caches Exists and Length from its first access, so it must be refreshed
                // to see the new file.
                configFileInfo.Refresh();
            }
            if (!configFileInfo.Exists || configFileInfo.Length == 0L)
            {
                // InitialiseLogging catches this and switches to the fallback appender.
                throw new FileNotFoundException("Could not create config file", configFileInfo.Name);
            }
            return configFileInfo;
        }

        private void FallBackInitialiseLogging()
        {
            try
            {
                // MinimalLock opens the file only for each write, and ImmediateFlush writes every
                // event straight away.
                var appender = new FileAppender
                {
                    File = m_Filename,
                    LockingModel = new FileAppender.MinimalLock(),
                    ImmediateFlush = true,
                    SecurityContext = NullSecurityContext.Instance
                };
                var layout = new PatternLayout("%utcdate{dd MMM yyyy HH:mm:ss,fff} [%thread] %-5level %logger - %message%newline");
                appender.Layout = layout;
                // log4net components need ActivateOptions before use, and the layout is activated
                // before the appender that uses it.
                layout.ActivateOptions();
                appender.ActivateOptions();

                // Attaches the appender to the root logger.
                BasicConfigurator.Configure(appender);
                // Goes through the LogLevel setter, so the config file is also updated; any error
                // there is swallowed.
                LogLevel = Level.Info;
            }
            catch (Exception ex)
            {
                // Any setup failure is wrapped with a user-facing message, and the original
                // exception is kept as the inner exception.
                throw new LogServiceInitialisationFailureException(
                    "Unable to initialise SQL Prompt logging due to a serious error. Cannot initialise SQL Prompt. The following error was reported:\r\n\r\n" +
                    ex.Message +
                    "\r\n\r\nPlease go to www.zalrilio.com and contact our support team giving full details of the error. We apologise for any inconvenience.", ex);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var loggingService = LogService.GetLogger("ZalriLio.SqlPrompt.Engine.LogService");
            // Only exceptions that IsPromptException accepts are logged, and only when Error is
            // enabled; non-Exception objects are ignored.
            if (loggingService.IsErrorEnabled)
            {
                if (e.ExceptionObject is Exception exception)
                {
                    if (exception.IsPromptException())
                    {
                        loggingService.Error($"LogService caught unhandled exception in AppDomain: '{exception.Message}'", exception);
                    }
                }
            }
        }

        private static void SetLoggingLevelInConfigFile(Level level)
        {
            try
            {
                // The live level is changed first, so it takes effect even if updating the file
                // fails.
                LoggingHierarchy.Root.Level = level;
                var doc = XDocument.Parse(File.ReadAllText(ConfigFilename));
                var rootLevelNode = doc.XPathSelectElement("/log4net/root/level");
                var rootLevelValue = rootLevelNode.Attribute("value");
                // The file is saved only when the level element has a value attribute; any error
                // while reading, parsing or saving is swallowed, leaving just the live change.
                if (rootLevelValue != null)
                {
                    rootLevelValue.SetValue(level.DisplayName);
                    doc.Save(ConfigFilename);
                }
            }
            catch
            {
            }
        }

        private static void UpgradeLogFile()
        {
            var configXml = XDocument.Parse(File.ReadAllText(ConfigFilename));

            var fileNameNode = configXml.XPathSelectElement("/log4net/appender[@type='log4net.Appender.FileAppender']/file");
            var fileNameValue = fileNameNode.Attribute("value");
            if (fileNameValue == null)
            {
                return;
            }

            // The file is rewritten only when the value matches the exact, case-sensitive string
            // in ShouldUpgradeLogFile; otherwise it is left untouched.
            if (!ShouldUpgradeLogFile(fileNameValue))
            {
                return;
            }

            fileNameValue.SetValue("%envFolderPath{LocalApplicationData}\\ZalriLio\\Logs\\SQL Prompt 8\\sqlpromptlog-%utcdate{yyyy_MM_dd-HH_mm_ss}.log");
            // The type attribute makes log4net read the value as a PatternString, expanding
            // %envFolderPath and %utcdate when the config loads.
            fileNameNode.SetAttributeValue("type", "log4net.Util.PatternString");

            var rootLevelNode = configXml.XPathSelectElement("/log4net/root/level");
            var rootLevelValue = rootLevelNode.Attribute("value");
            if (rootLevelValue != null)
            {
                // The root level is reset to Info in the same save.
                rootLevelValue.SetValue(Level.Info);
            }

            configXml.Save(ConfigFilename);
        }

        private static bool ShouldUpgradeLogFile(XAttribute valueAttribute)
        {
            return valueAttribute.Value == @"${TEMP}\THIS FILENAME IS IGNORED.log";
        }

        private static string GetFileAppenderPath()
        {
            // First throws InvalidOperationException when no FileAppender is configured; with
            // several, the first one enumerated wins.
            return LogManager.GetRepository()
                .GetAppenders()
                .OfType<FileAppender>()
                .Select(appender => appender.File)
                .First();
        }
    }

    /// <summary>
    /// Thrown when even the fallback appender cannot be set up; the SerializationInfo constructor
    /// supports [Serializable].
    /// </summary>
    [Serializable]
    public class LogServiceInitialisationFailureException : SqlPromptEngineException, ISerializable
    {
        internal LogServiceInitialisationFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { /* noop */ }
        internal LogServiceInitialisationFailureException(string message, Exception innerException) : base(message, innerException) { /* noop */ }
        internal LogServiceInitialisationFailureException(string message) : base(message) { /* noop */ }
        internal LogServiceInitialisationFailureException() { /* noop */ }
    }
}
