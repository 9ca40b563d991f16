/*
 * Connects the logging menu to the shared logger. A chosen UI level is mapped to a shared
 * LogLevel, set on the global logger, and saved as a DWORD named "LogLevel" under the current-user
 * registry key given at construction. The level shown back to the UI is read from that registry
 * value, not from the logger, and mapped back by FromShuLoggingLevel. The log folder and file name
 * come from the delegates passed in, which are called on each read.
 */
using System;
using Microsoft.Win32;
using ZalriLio.Shared.Controls.LoggingSystemMenu;
using SharedUtils = ZalriLio.Logging.SharedUtilsLog.SharedUtils;

namespace ZalriLio.SqlServer.SharedGUI.Logging
{
	public class LoggingUIInterface : ILoggingUIInterface
	{
		private readonly Func<string> m_GetCurrentLogFilename;
		private readonly Func<string> m_GetCurrentLogFolder;
		private readonly string m_RegKey;

		public LoggingUIInterface(string regKey, Func<string> getCurrentLogFolder, Func<string> getCurrentLogFilename)
		{
			if (string.IsNullOrWhiteSpace(regKey))
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(regKey));

			m_RegKey = regKey;
			m_GetCurrentLogFolder = getCurrentLogFolder;
			m_GetCurrentLogFilename = getCurrentLogFilename;
		}

		public void UpdateLogLevels(LoggingUiLevel level)
		{
			var shuLogLevel = ToShuLoggingLevel(level);
			SharedUtils.Logging.Logger.Level = shuLogLevel;
			// The logger is changed before saving, and a registry failure here is not caught, so
			// the exception reaches the caller with the new level already in effect.
			SaveCurrentLogLevelToRegistry(shuLogLevel);
		}

		public string LogFolder => m_GetCurrentLogFolder();

		public string LogFileName => m_GetCurrentLogFilename();

		public bool HasFileLogger => true;

		public LoggingUiLevel LoggingUiLevel => FromShuLoggingLevel(LoadCurrentLogLevelFromRegistry());

		public SharedUtils.Logging.LogLevel LoadCurrentLogLevelFromRegistry()
		{
			try
			{
				// Any failure, such as a missing value or a value that is not an integer, is
				// swallowed and the default level is returned.
				using (var key = Registry.CurrentUser.OpenSubKey(m_RegKey))
				{
					if (key != null)
						return (SharedUtils.Logging.LogLevel)(byte)(int)key.GetValue("LogLevel");
				}
			}
			catch
			{
				// ignore
			}

			return default(SharedUtils.Logging.LogLevel);
		}

		private SharedUtils.Logging.LogLevel ToShuLoggingLevel(LoggingUiLevel level)
		{
			switch (level)
			{
				case LoggingUiLevel.Verbose: return SharedUtils.Logging.LogLevel.LogLevelAll;
				case LoggingUiLevel.Warning: return SharedUtils.Logging.LogLevel.LogLevelDefault;
				case LoggingUiLevel.Error: return SharedUtils.Logging.LogLevel.LogLevelException;
				case LoggingUiLevel.None: return default(SharedUtils.Logging.LogLevel);
				default: throw new ArgumentOutOfRangeException(nameof(level), level, null);
			}
		}

		private LoggingUiLevel FromShuLoggingLevel(SharedUtils.Logging.LogLevel logLevel)
		{
			// Bits are tested in this order, so a level with both the 1 and 32 bits set maps to
			// Verbose; a level with none of the three bits set maps to None.
			if (((int)logLevel & 1) != 0) return LoggingUiLevel.Verbose;
			if (((int)logLevel & 16) != 0) return LoggingUiLevel.Warning;
			if (((int)logLevel & 32) != 0) return LoggingUiLevel.Error;
			return LoggingUiLevel.None;
		}

		private void SaveCurrentLogLevelToRegistry(SharedUtils.Logging.LogLevel level)
		{
			using (var key = Registry.CurrentUser.CreateSubKey(m_RegKey))
			{
				if (key != null)
				{
					key.SetValue("LogLevel", level, RegistryValueKind.DWord);
					key.Close();
				}
			}
		}
	}
}
