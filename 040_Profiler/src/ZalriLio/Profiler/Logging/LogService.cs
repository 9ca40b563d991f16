using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Xml;
using System.Xml.Schema;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Util;
using Microsoft.Win32;
using ZalriLio.Profiler.Application;
using ZalriLio.Shared.Utils.Registry;
using ZalriLio.Profiler.IO;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Profiler.Logging
{
	/// <summary>
	/// Wraps log4net and adds some commonly used helper methods.
	/// The first handler for this class, HandleUnhandledExceptions is set in InitialiseLogging().
	/// HandleUnhandledExceptions will log any unhandled exception in the AppDomain.
	/// This should be sufficient to ensure that every unhandled exception in the ANTS family are logged.
	/// </summary>
	public class LogService
	{
		/// <summary>
		/// Guards creation of the singleton in GetLogService; the instance's own fields are not
		/// covered by this lock.
		/// </summary>
		private static readonly object s_lock = new object();
		private static LogService s_instance;
		private readonly IList<Exception> m_startupExceptions = new List<Exception>();
		private IList<Level> m_logLevels;
		private IDictionary<string, Level> m_logLevelsIndex;
		private string m_logFilename;
		/// <summary>
		/// Shared between callers on any thread, so every access goes through
		/// m_oneShotMessagesLock.
		/// </summary>
		private ICollection<object> m_oneShotMessagesReported = new C5.HashSet<object>();
		private readonly object m_oneShotMessagesLock = new object();

		private LogService() {}

		/// <summary>
		/// Builds the list of available logging levels on first use.
		/// </summary>
		private void InitialiseLevels()
		{
			// Built once and kept; the lazy check is not locked, so two threads racing here could
			// each build a list.
			if (m_logLevels == null)
			{
				m_logLevels = new List<Level>();
				m_logLevelsIndex = new Dictionary<string, Level>(StringComparer.Create(CultureInfo.InvariantCulture, true));

				Type levelType = typeof(Level);
				// Collects every public static field of type Level, so the list follows whatever
				// levels log4net declares.
				foreach (MemberInfo member in levelType.FindMembers(MemberTypes.Field,
					BindingFlags.Static | BindingFlags.Public,
					(mi, criteria) => ((mi as FieldInfo) != null && (mi as FieldInfo).IsStatic && (mi as FieldInfo).FieldType == typeof(Level)),
					null))
				{
					FieldInfo finfo = member as FieldInfo;
					Level l = finfo.GetValue(null) as Level;
					if (null != l)
					{
						m_logLevels.Add(l);
						// The index ignores case, so "warn" and "WARN" find the same level; a
						// second field holding a level with an already indexed name would make Add
						// throw.
						m_logLevelsIndex.Add(l.Name, l);
					}
				}

				// Wrapped read-only so callers of GetLevels cannot change the shared list.
				m_logLevels = (m_logLevels as List<Level>).AsReadOnly();
			}
		}



		/// <summary>
		/// Returns a list of all available logging levels
		/// </summary>
		public IList<Level> GetLevels()
		{
			InitialiseLevels();

			return m_logLevels;
		}



		/// <summary>
		/// Work out if a level exists or not by name
		/// </summary>
		public bool HasLevel(string name)
		{
			InitialiseLevels();

			return m_logLevelsIndex.ContainsKey(name);
		}



		/// <summary>
		/// Returns the matching level by name, returns Level.Info if not found
		/// </summary>
		public Level this[string name]
		{
			get
			{
				InitialiseLevels();

				Level l;
				m_logLevelsIndex.TryGetValue(name, out l);
				// Unknown or unmatched names fall back to Info rather than returning null.
				return l ?? (Level.Info);
			}
		}



		/// <summary>
		/// Utility function to get the path of the logging configuration file
		/// </summary>
		private static string GetStandardLoggingConfigurationFilename()
		{
			return Path.Combine(StorageFolders.GetLoggingFolderPath(), "LoggingConfiguration.xml");
		}



		/// <summary>
		/// Utility function to open the default configuration template 
		/// </summary>
		private static Stream GetDefaultConfigurationTemplateStream()
		{
			Assembly assembly = Assembly.GetAssembly(typeof(LogService));

			// The resource name is the namespace plus the file name, so renaming the namespace or
			// moving the embedded file breaks this lookup.
			return assembly.GetManifestResourceStream(typeof(LogService).Namespace + ".LoggingConfiguration.xml");
		}



		/// <summary>
		/// Writes out the default log configuration file
		/// </summary>
		private static void WriteOutDefaultLogConfigurationFile()
		{
			Stream defaultConfigStream = null;

			try
			{
				string configFilename = GetStandardLoggingConfigurationFilename();
				string outputPath = Directory.GetParent(configFilename).FullName;

				if (!Directory.Exists(outputPath))
				{
					Directory.CreateDirectory(outputPath);
				}

				defaultConfigStream = GetDefaultConfigurationTemplateStream();

				FileStream outputStream = null;

				try
				{
					// FileMode.Create truncates any existing file, and FileShare.None keeps other
					// readers out until the copy completes.
					outputStream =
						new FileStream(configFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
					StreamPiper.PipeStream(defaultConfigStream, outputStream);

					// Nulling after a successful close tells the finally block there is nothing
					// left to close.
					outputStream.Close();
					outputStream = null;
				}
				finally
				{
					if (outputStream != null)
					{
						try
						{
							outputStream.Close();
						}
						catch (Exception)
						{
						}
					}
				}

				defaultConfigStream.Close();
				defaultConfigStream = null;
			}
			finally
			{
				if (defaultConfigStream != null)
				{
					// Just have to close the thing and allow things to continue if
					// we cannot, then ignore the next failure
					try
					{
						defaultConfigStream.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}



		/// <summary>
		/// Figure out which .config to read in
		/// </summary>
		private FileInfo FindLogConfigurationFile()
		{
			string file = GetStandardLoggingConfigurationFilename();

			try
			{
				// The default template is written only when no file exists, so a user's edited
				// configuration is never overwritten here.
				if (!File.Exists(file))
				{
					WriteOutDefaultLogConfigurationFile();
				}
			}
			catch (ArgumentException ae)
			{
				// Failures are stored rather than thrown so startup can continue with minimal
				// logging; the stored list is not logged in this class.
				m_startupExceptions.Add(ae);
			}
			catch (FormatException fe)
			{
				m_startupExceptions.Add(fe);
			}
			catch (InvalidOperationException ioe)
			{
				m_startupExceptions.Add(ioe);
			}
			catch (IOException ex)
			{
				m_startupExceptions.Add(ex);
			}
			catch (MemberAccessException mae)
			{
				m_startupExceptions.Add(mae);
			}
			catch (NotSupportedException nse)
			{
				m_startupExceptions.Add(nse);
			}
			catch (OperationCanceledException oce)
			{
				m_startupExceptions.Add(oce);
			}
			catch (SecurityException se)
			{
				m_startupExceptions.Add(se);
			}
			catch (TypeLoadException tle)
			{
				m_startupExceptions.Add(tle);
			}
			catch (UnauthorizedAccessException uae)
			{
				m_startupExceptions.Add(uae);
			}

			// If we haven't managed to put the file there, just bail since log4net needs it
			if (!File.Exists(file))
			{
				return null;
			}

			return new FileInfo(file);
		}



		/// <summary>
		/// Returns the saved maximum age for log files. Initialises this in the registry if it has not
		/// been done yet.
		/// </summary>
		private static int GetMaxLogFileAge()
		{
			IRegistryAccess reg = null;
			try
			{
				// -1 marks "not found or unreadable" so the default below is applied and written
				// back.
				int result = -1;
				reg = RegistryAccessFactory.GetLocalRegistryAccess(false);
				if (reg.HasValue(Registry.CurrentUser, AppRegistryKeys.SubkeyApplication + @"\Logging", "MaxAgeDays"))
				{
					try
					{
						// A value stored as something other than a DWORD fails the cast and falls
						// through to the default of 7.
						result =
							(int) reg.GetValue(Registry.CurrentUser, AppRegistryKeys.SubkeyApplication + @"\Logging",
							                   "MaxAgeDays", 7);
					}
					catch (InvalidCastException)
					{
					}
				}

				// Any negative value, including one stored in the registry, is replaced with 7
				// days and written back.
				if (result < 0)
				{
					result = 7;

					RegistryKey key = null;

					try
					{
						key = Registry.CurrentUser.CreateSubKey(AppRegistryKeys.SubkeyApplication + @"\Logging");
						// The value is passed as a string with DWord kind; the catches below keep
						// a failed write from affecting the returned 7.
						key.SetValue("MaxAgeDays", result.ToString(), RegistryValueKind.DWord);
						key.Close();
						key = null;
					}
					catch (ArgumentException)
					{
					}
					catch (FormatException)
					{
					}
					catch (InvalidOperationException)
					{
					}
					catch (IOException)
					{
					}
					catch (NotSupportedException)
					{
						//NotSupportedException happens when the values passed to SetValue cause an internal Win32 RPC call which returns ERROR_INVALID_USER_BUFFER.
						//this seems to mean that the values were not valid in some way.
					}
					catch (SecurityException)
					{
					}
					catch (TypeInitializationException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
					finally
					{
						if (key != null)
						{
							try
							{
								key.Close();
							}
							catch (Exception)
							{
							}
						}
					}
				}

				// Disposed before returning so the finally block sees null and does not dispose
				// twice.
				reg.Dispose();
				reg = null;
				return result;
			}
			catch (ArgumentException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (SecurityException)
			{
			}
			catch (TypeInitializationException)
			{
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (FormatException)
			{
			}
			finally
			{
				if (reg != null)
				{
					try
					{
						reg.Dispose();
					}
					catch (Exception)
					{
					}
				}
			}

			// Reached only when a caught exception skipped the normal return; keeps the same 7-day
			// default.
			return 7;
		}



		/// <summary>
		/// Cleans up all the log files that are older than the days back parameter in the given folder.
		/// </summary>
		/// <param name="logFolderPath">The path to the folder holding all the current log files.</param>
		private static void RemoveAllLogFilesOlderThanDaysBack(string logFolderPath)
		{
			try
			{
				DirectoryInfo logFolder = new DirectoryInfo(logFolderPath);
				// Only the top folder and files starting with "antsprofiler" are considered,
				// matching the names created in InitialiseLogging.
				FileInfo[] filesInFolder = logFolder.GetFiles("antsprofiler*.log",
				                                              SearchOption.TopDirectoryOnly);

				DateTime earliestToKeep = DateTime.Now;
				int results = GetMaxLogFileAge();
				// With a 7-day age, a file last written before now minus 7 days is deleted; an age
				// of 0 deletes every matching log not written in the future.
				earliestToKeep = earliestToKeep.Subtract(new TimeSpan(results, 0, 0, 0, 0));

				StringComparer cmp = StringComparer.Create(CultureInfo.CurrentUICulture, true);

				foreach (FileInfo fi in filesInFolder)
				{
					// The extension is compared again because the wildcard search can also match
					// longer extensions such as ".log1".
					if (cmp.Compare(fi.Extension, ".log") == 0 && fi.LastWriteTime < earliestToKeep)
					{
						try
						{
							// Each delete is guarded on its own so one locked file does not stop
							// the rest from being removed.
							fi.Delete();
						}
						catch (IOException)
						{
						}
						catch (SecurityException)
						{
						}
						catch (UnauthorizedAccessException)
						{
						}
					}
				}
			}
			catch (ArgumentException)
			{
			}
			catch (SecurityException)
			{
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}



		/// <summary>
		/// Blow up when we really can't initialise log4net at all.
		/// </summary>
		/// <param name="inner">The inner exception to wrap with our custom exception</param>
		/// <exception cref="LogServiceInitialisationFailureException">Always thrown up if you can't initialise the logging.</exception>
		private static void ThrowLoggingInitialisationException(Exception inner)
		{
			throw new
				LogServiceInitialisationFailureException(
				string.Format(
					"Unable to initialise {0} logging due to a serious error. Cannot initialise {0}. The following error was reported:" + "\r\n\r\n" +
					"{1}" + "\r\n\r\n" + "Please go to www.profiler-support.example and contact our support team giving full details of the error. We apologise for any inconvenience.",
					AppNameFinder.AppName, inner.Message), inner);
		}



		/// <summary>
		/// Reads the configuration setting for ANTS profiler logging level
		/// </summary>
		private Level GetLogLevel()
		{
			IRegistryAccess reg = null;
			try
			{
				Level result = null;

				reg = RegistryAccessFactory.GetLocalRegistryAccess(false);
				if (reg.HasValue(Registry.CurrentUser, AppRegistryKeys.SubkeyApplication + @"\Logging", "Level"))
				{
					string level = reg.GetValue(Registry.CurrentUser, AppRegistryKeys.SubkeyApplication + @"\Logging", "Level", "WARN") as string;
					if(level != null)
					{
						// An unrecognised name maps to Info through the indexer, not to Warn.
						result = this[level];
					}
				}

				// Reached when no Level value exists; Warn is then stored so the setting is
				// visible in the registry.
				if (null == result)
				{
					result = Level.Warn;

					RegistryKey key = null;

					try
					{
						key = Registry.CurrentUser.CreateSubKey(AppRegistryKeys.SubkeyApplication + @"\Logging");
						key.SetValue("Level", result.ToString(), RegistryValueKind.String);
						key.Close();
						key = null;
					}
					catch (ArgumentException)
					{
					}
					catch (FormatException)
					{
					}
					catch (InvalidOperationException)
					{
					}
					catch (IOException)
					{
					}
					catch (NotSupportedException)
					{
						//NotSupportedException happens when the values passed to SetValue cause an internal Win32 RPC call which returns ERROR_INVALID_USER_BUFFER.
						//this seems to mean that the values were not valid in some way.
					}
					catch (SecurityException)
					{
					}
					catch (TypeInitializationException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
					finally
					{
						if (key != null)
						{
							try
							{
								key.Close();
							}
							catch (Exception)
							{
							}
						}
					}
				}

				reg.Dispose();
				reg = null;
				return result;
			}
			catch (ArgumentException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (SecurityException)
			{
			}
			catch (TypeInitializationException)
			{
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (FormatException)
			{
			}
			finally
			{
				if (reg != null)
				{
					try
					{
						reg.Dispose();
					}
					catch (Exception)
					{
					}
				}
			}

			return Level.Warn;
		}



		/// <summary>
		/// Works when config file is not readable - just dumps to file
		/// </summary>
		private void InitialiseMinimalLoggingSupport()
		{
			try
			{
				FileAppender fileAppender = new FileAppender();
				fileAppender.File = m_logFilename;
				// MinimalLock opens the file only for each write, so other processes can read or
				// move the log between writes.
				fileAppender.LockingModel = new FileAppender.MinimalLock();
				fileAppender.ImmediateFlush = true;
				fileAppender.SecurityContext = NullSecurityContext.Instance;
				// The registry level still applies in fallback mode, so this path honours the
				// user's chosen level.
				fileAppender.Threshold = GetLogLevel();

				PatternLayout layout = new PatternLayout("%utcdate{dd MMM yyyy HH:mm:ss,fff} [%thread] %-5level %logger - %message%newline");
				fileAppender.Layout = layout;
				layout.ActivateOptions();

				fileAppender.ActivateOptions();
				BasicConfigurator.Configure(fileAppender);
			}
			catch (Exception ex)
			{
				// Any failure here has nowhere left to go, so it is wrapped and thrown to the
				// caller.
				ThrowLoggingInitialisationException(ex);
			}
		}

		private void HandleInitialisationException(Exception e)
		{
			m_startupExceptions.Add(e);
			InitialiseMinimalLoggingSupport();
		}


		public void InitialiseLogging()
		{
			//if it's already been initialised then just return asap.
			if (m_logFilename != null)
			{
				return;
			}

			string logPath = StorageFolders.GetLoggingFolderPath();

			// Make sure the folder is avaialble
			try
			{
				if (!Directory.Exists(logPath))
				{
					Directory.CreateDirectory(logPath);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}


			// Old logs are pruned before the new name is chosen so the new file is never a
			// deletion candidate.
			RemoveAllLogFilesOlderThanDaysBack(logPath);

			// A fresh GUID per session keeps concurrent sessions from writing to the same file.
			m_logFilename = Path.Combine(logPath, string.Format("antsprofiler-{0}.log", Guid.NewGuid()));

			try
			{
				FileInfo configFile = FindLogConfigurationFile();
				if (configFile == null)
				{
					InitialiseMinimalLoggingSupport();
					AppDomain.CurrentDomain.UnhandledException += HandleUnhandledExceptions;
					return;
				}


				// Setup logging and get everything ready so logging can be enabled ASAP
				try
				{
					// ConfigureAndWatch reloads the file when it changes, which recreates the
					// appenders, so the handler sets the file name below again after each reload.
					XmlConfigurator.ConfigureAndWatch(configFile);

					//fetch the fileappenders the configuration file has created
					ILoggerRepository rep = LogManager.GetRepository();
					rep.ConfigurationChanged += delegate
					{
						foreach (IAppender reloaded in LogManager.GetRepository().GetAppenders())
						{
							FileAppender reloadedFile = reloaded as FileAppender;
							if (reloaded.Name == "DefaultRGFile" && reloadedFile != null)
							{
								reloadedFile.File = m_logFilename;
								reloadedFile.ActivateOptions();
								break;
							}
						}
					};
					IAppender[] appenders = rep.GetAppenders();

					string oldLogFile = null;

					if (appenders != null)
					{
						foreach (IAppender ia in appenders)
						{
							// Only the appender named "DefaultRGFile" is redirected to the session
							// file; other appenders keep their configured targets.
							if (ia.Name == "DefaultRGFile")
							{
								FileAppender fa = ia as FileAppender;

								if (null != fa)
								{
									oldLogFile = fa.File;
									fa.File = m_logFilename;
									// ActivateOptions must follow the File change, otherwise the
									// appender keeps writing to the old file.
									fa.ActivateOptions();
									break;
								}
							}
						}
					}

					//if there was an old log file delete it because we don't want more
					//or more orphaned log files
					try
					{
						if (oldLogFile != null && File.Exists(oldLogFile))
						{
							// The configured file was opened by log4net before redirection, so it
							// is deleted to avoid leaving an empty orphan.
							File.Delete(oldLogFile);
						}
					}
					catch (ArgumentException)
					{
					}
					catch (FormatException)
					{
					}
					catch (InvalidOperationException)
					{
					}
					catch (IOException)
					{
					}
					catch (NotSupportedException)
					{
					}
					catch (OperationCanceledException)
					{
					}
					catch (SecurityException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
				}
					// Cat all of these together and short circuit the process
				catch (ArgumentException ae)
				{
					HandleInitialisationException(ae);
				}
				catch (FormatException fe)
				{
					HandleInitialisationException(fe);
				}
				catch (InvalidOperationException ioe)
				{
					HandleInitialisationException(ioe);
				}
				catch (IOException ex)
				{
					HandleInitialisationException(ex);
				}
				catch (MemberAccessException mae)
				{
					HandleInitialisationException(mae);
				}
				catch (NotSupportedException nse)
				{
					HandleInitialisationException(nse);
				}
				catch (OperationCanceledException oce)
				{
					HandleInitialisationException(oce);
				}
				catch (SecurityException se)
				{
					HandleInitialisationException(se);
				}
				catch (UnauthorizedAccessException uae)
				{
					HandleInitialisationException(uae);
				}
				catch (XmlSchemaException xse)
				{
					HandleInitialisationException(xse);
				}
				catch (XmlException xe)
				{
					HandleInitialisationException(xe);
				}
			}
			catch (IOException ex)
			{
				// Catches IOException from finding the configuration file itself, outside the
				// inner handlers.
				HandleInitialisationException(ex);
			}


			// Log the new session initialisation
			ILog log = GetLogger(typeof (LogService).FullName);
			if (log.IsInfoEnabled)
			{
				log.Info("Starting new " + AppNameFinder.AppName + " session");
				Assembly a = Assembly.GetAssembly(typeof (LogService));
				if (null != a)
				{
					Version v = new AssemblyName(a.FullName).Version;
					log.Info(string.Format("Assembly version: {0}", (null == v) ? "(unknown)" : v.ToString(4)));
				}
			}

			// Subscribed after logging is set up so the handler always has a configured repository
			// to write to; the early return above keeps it from being added twice.
			AppDomain.CurrentDomain.UnhandledException += HandleUnhandledExceptions;
		}

		private static void HandleUnhandledExceptions(object sender, UnhandledExceptionEventArgs e)
		{
			ILog log = GetLogger(typeof(LogService).FullName);
			if (log.IsErrorEnabled)
			{
				object exceptionObject = e.ExceptionObject;
				// The exception object need not derive from Exception, so both cases are logged.
				if (exceptionObject is Exception)
				{
					Exception ex = exceptionObject as Exception;
					log.Error(String.Format("LogService caught unhandled exception in AppDomain: '{0}'", ex.Message), ex);
				}
				else
				{
					// Report that a severe, non-CLR compliant exception has occurred:
					log.Error(String.Format("LogServer caught an extremely nasty unhandled non-CLR exception in AppDomain: '{0}'",
						exceptionObject));
					log.Error(String.Format("Stack trace when notified of non-CLR exception:\r\n{0}", Environment.StackTrace));
				}
			}
		}


		public string LogFilename
		{
			get
			{
				if (m_logFilename == null)
				{
					// Reading the file name triggers full initialisation on first use.
					InitialiseLogging();
				}

				return m_logFilename;
			}
		}


		public static LogService GetLogService()
		{
			lock (s_lock)
			{
				// Create singleton instance if its not yet ready
				if (s_instance == null)
				{
					s_instance = new LogService();
				}

				// Return instance
				return s_instance;
			}
		}


		public static ILog GetLogger(string name)
		{
			return LogManager.GetLogger(name);
		}


		public static void ExploreLogFolder()
		{
			try
			{
				Process.Start("explorer.exe", string.Format("/e,\"{0}\"",StorageFolders.GetLoggingFolderPath()));
			}
			catch (ArgumentException)
			{
			}
			catch (FormatException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (IOException)
			{
			}
			catch (SecurityException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}




		/// <summary>
		/// Adds a single ID to list of messages reported as a one-shot message (which will be stored in the registry as having been reported)
		/// </summary>
		public void AddIDForReportedOneShotMessage(object messageID)
		{
			lock (m_oneShotMessagesLock)
			{
				// The Contains check is redundant for a set but keeps Add from seeing duplicates
				// regardless of collection type.
				if (!m_oneShotMessagesReported.Contains(messageID))
					m_oneShotMessagesReported.Add(messageID);
			}
		}



		/// <summary>
		/// Remove a single ID from list of messages reported as a one-shot message (which will be stored in the registry as having been reported)
		/// </summary>
		public void RemoveIDForReportedOneShotMessage(object messageID)
		{
			lock (m_oneShotMessagesLock)
			{
				if (m_oneShotMessagesReported.Contains(messageID))
					m_oneShotMessagesReported.Remove(messageID);
			}
		}



		 /// <summary>
		/// Gets whether a message with a particular ID has been stored in the registry as having been reported as a one-shot message
		/// </summary>
		public bool HasOneShotMessageBeenReported(object messageID)
		{
			lock (m_oneShotMessagesLock)
				return m_oneShotMessagesReported.Contains(messageID);
		}



		/// <summary>
		/// The message, then each exception in the InnerException chain with type and stack trace,
		/// separated by "Caused by:". Nothing is logged if the level is off.
		/// </summary>
		public static void ReportDebug(ILog logger, string message, Exception e)
		{
			if (logger.IsDebugEnabled)
			{
				if (message != null)
					logger.Debug(message);

				Exception nestedException = e;
				while (nestedException != null)
				{
					logger.Debug(nestedException.Message);
					logger.Debug(nestedException.GetType());
					logger.Debug(nestedException.StackTrace);
					nestedException = nestedException.InnerException;
					if (nestedException != null)
					{
						logger.Debug("Caused by:");
					}
				}
			}
		}



		public static void ReportDebug(ILog logger, Exception e)
		{
			ReportDebug(logger, null, e);
		}



		public static void ReportDebug(Exception e)
		{
			ReportDebug(GetLogger(typeof (LogService).FullName), null, e);
		}



		public static void ReportInfo(ILog logger, string message, Exception e)
		{
			if (logger.IsInfoEnabled)
			{
				if (message != null)
					logger.Info(message);

				Exception nestedException = e;
				while (nestedException != null)
				{
					logger.Info(nestedException.Message);
					logger.Info(nestedException.GetType());
					logger.Info(nestedException.StackTrace);
					nestedException = nestedException.InnerException;
					if (nestedException != null)
					{
						logger.Info("Caused by:");
					}
				}
			}
		}



		public static void ReportInfo(ILog logger, Exception e)
		{
			ReportInfo(logger, null, e);
		}



		public static void ReportInfo(Exception e)
		{
			ReportInfo(GetLogger(typeof(LogService).FullName), null, e);
		}



		public static void ReportWarning(ILog logger, string message, Exception e)
		{
			if (logger.IsWarnEnabled)
			{
				if (message != null)
					logger.Warn(message);

				Exception nestedException = e;
				while (nestedException != null)
				{
					logger.Warn(nestedException.Message);
					logger.Warn(nestedException.GetType());
					logger.Warn(nestedException.StackTrace);
					nestedException = nestedException.InnerException;
					if (nestedException != null)
					{
						logger.Warn("Caused by:");
					}
				}
			}
		}



		public static void ReportWarning(ILog logger, Exception e)
		{
			ReportWarning(logger, null, e);
		}



		public static void ReportWarning(Exception e)
		{
			ReportWarning(GetLogger(typeof(LogService).FullName), null, e);
		}



		public static void ReportError(ILog logger, string message, Exception e)
		{
			if (logger.IsErrorEnabled)
			{
				if (message != null)
					logger.Error(message);

				Exception nestedException = e;
				while (nestedException != null)
				{
					logger.Error(nestedException.Message);
					logger.Error(nestedException.GetType());
					logger.Error(nestedException.StackTrace);
					nestedException = nestedException.InnerException;
					if (nestedException != null)
					{
						logger.Error("Caused by:");
					}
				}
			}
		}



		public static void ReportError(ILog logger, Exception e)
		{
			ReportError(logger, null, e);
		}



		public static void ReportError(Exception e)
		{
			ReportError(GetLogger(typeof(LogService).FullName), null, e);
		}



		public static void ReportFatalError(ILog logger, object exceptionObject)
		{
			if (logger.IsFatalEnabled)
			{
				// Non-Exception objects, as delivered by AppDomain unhandled events, are logged by
				// their string form.
				Exception exception = exceptionObject as Exception;
				if (exception != null)
					ReportFatalError(logger, exception);
				else
					logger.Fatal(String.Format("Unhandled non-CLR exception occurred: '{0}'", exceptionObject));
			}
		}



		public static void ReportFatalError(ILog logger, string message, Exception e)
		{
			if (logger.IsFatalEnabled)
			{
				if (message != null)
					logger.Fatal(message);

				Exception nestedException = e;
				while (nestedException != null)
				{
					logger.Fatal(nestedException.Message);
					logger.Fatal(nestedException.GetType());
					logger.Fatal(nestedException.StackTrace);
					nestedException = nestedException.InnerException;
					if (nestedException != null)
					{
						logger.Fatal("Caused by:");
					}
				}
			}
		}



		public static void ReportFatalError(ILog logger, Exception e)
		{
			ReportFatalError(logger, null, e);
		}



		public static void ReportFatalError(Exception e)
		{
			ReportFatalError(GetLogger(typeof(LogService).FullName), null, e);
		}
	}
}
