/*
 * Connects the logging settings UI to log4net. It stores the chosen level as a DWORD under a
 * per-user registry key and maps it onto the root logger level of the hierarchy passed in. The
 * constructor reads the saved level and applies it through UpdateLogLevels, which writes it back,
 * so the key exists once construction finishes.
 */
using System.IO;
using log4net;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.LoggingSystemMenu;

namespace ZalriLio.SQLDataGenerator.Engine.Logging
{
    public class LoggingUIInterface : ILoggingUIInterface
    {
        private readonly Hierarchy m_LoggerHierarchy;
        private readonly string m_RegKey;

        public LoggingUIInterface(string regKey, string logFileName, Hierarchy loggingHierarchy)
        {
            m_RegKey = regKey;
            m_LoggerHierarchy = loggingHierarchy;
            LogFileName = logFileName;
            // A missing or unreadable saved value yields None, which turns logging off and is then
            // saved as None.
            UpdateLogLevels(LoadCurrentLogLevelFromRegistry());
        }

        /// <summary>
        /// Saves before applying. A LoggingUiLevel value not named in the switch leaves the root
        /// level as it was.
        /// </summary>
        public void UpdateLogLevels(LoggingUiLevel level)
        {
            LoggingUiLevel = level;
            SaveCurrentLogLevelToRegistry(level);

            switch (level)
            {
                case LoggingUiLevel.Error:
                    m_LoggerHierarchy.Root.Level = log4net.Core.Level.Error;
                    break;
                case LoggingUiLevel.None:
                    m_LoggerHierarchy.Root.Level = log4net.Core.Level.Off;
                    break;
                case LoggingUiLevel.Verbose:
                    m_LoggerHierarchy.Root.Level = log4net.Core.Level.Finest;
                    break;
                case LoggingUiLevel.Warning:
                    m_LoggerHierarchy.Root.Level = log4net.Core.Level.Warn;
                    break;
            }
            var log = LogManager.GetLogger("Logging");

            // This Debug entry passes only when the root level is Finest (Verbose); Error, Warning
            // and None filter it out.
            log.Debug("Current Logging levels enabled: " + level);
        }

        #region ILoggingUIInterface

        public string LogFolder
        {
            get
            {
                // Folder derived from the file path that LogService passed in.
                return Path.GetDirectoryName(LogFileName);
            }
        }

        public string LogFileName { get; private set; }

        public bool HasFileLogger
        {
            get
            {
                // Always true, because LogService always configures a file appender before
                // creating this object.
                return true;
            }
        }

        public LoggingUiLevel LoggingUiLevel
        {
            get;
            private set;
        }

        #endregion

        #region Registry interaction

        public LoggingUiLevel LoadCurrentLogLevelFromRegistry()
        {
            try
            {
                // OpenSubKey returns null when the key is absent, and the method then falls
                // through to None.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_RegKey))
                {
                    if (key != null)
                    {
                        // The unboxing cast throws when the value is missing (null) or is not an
                        // int; the empty catch turns any such failure into None.
                        return (LoggingUiLevel)key.GetValue("LogLevel");
                    }
                }
            }
            catch 
            {}
            return LoggingUiLevel.None;
        }

        private void SaveCurrentLogLevelToRegistry(LoggingUiLevel level)
        {
            // CreateSubKey opens the key or creates it. The value is written as a DWORD so that
            // the load cast can unbox it as an int-based enum.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_RegKey))
            {
                if (key != null)
                {
                    key.SetValue("LogLevel", (int)level, RegistryValueKind.DWord);
                    key.Close();
                }
            }
        }

        #endregion
    }
}
