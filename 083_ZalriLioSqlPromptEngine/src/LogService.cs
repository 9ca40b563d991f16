using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Schema;

using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Util;

using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Process-wide logging setup: builds the log4net configuration once, picks a per-session log
	/// file and keeps the errors hit while doing so.
	/// </summary>
	public class LogService
	{
    /// <summary>
    /// Lazily creates the single instance under the shared lock, so concurrent first callers all
    /// get the same object.
    /// </summary>
    public static LogService GetLogService()
		{
      lock (_lock)
      {
        if (null == _instance)
        {
          _instance = new LogService();
        }
        return _instance;
      }
		}

		public static ILog GetLogger(string name)
		{
			return LogManager.GetLogger(name);
		}

		/// <summary>
		/// Logs the exception and then each inner exception in turn, outermost first, with message,
		/// type and stack trace for each. Nothing is written when error logging is disabled.
		/// </summary>
		public static void ReportException(Exception e)
		{
			ILog logger = GetLogger(typeof(LogService).ToString());
			if (logger.IsErrorEnabled)
      {
        Exception current = e;
        while (null != current)
        {
          logger.Error(current.Message);
          logger.Error(current.GetType());
          logger.Error(current.StackTrace);
          current = current.InnerException;
          if (null != current)
          {
            // Written only between links of the chain, so the last inner exception is not followed
            // by a dangling separator.
            logger.Error("Caused by:");
          }
        }
			}
		}

    /// <summary>
    /// Gets all errors which occurred while setting up the logging subsystem.
    /// </summary>
    private readonly IList<Exception> _startup = new List<Exception>();

    /// <summary>
    /// Gets or sets the singleton instance of LogService
    /// </summary>
    private static LogService _instance = null;

    /// <summary>
    /// Shared by the singleton creation and the lazy level table, so both are serialised on one
    /// object.
    /// </summary>
    private static readonly object _lock = new object();

    /// <summary>
    /// Lazy initialise the list of known log levels
    /// </summary>
    private IList<Level> _levels = null;

    /// <summary>
    /// Lazy initialise a mapping from log level name to log level
    /// </summary>
    private IDictionary<string, Level> _levelMapping = null;

    private string _logFilename;

    /// <summary>
    /// Private constructor
    /// </summary>
    private LogService() { }

    /// <summary>
		/// Ensure that the lazy instance variables have been initialised
		/// </summary>
		private void EnsureLazyLoad()
		{
			// The claim of the first load and the building of the table both happen under the
			// lock.
			lock (_lock)
			{
				if (null != _levels)
				{
					return;
				}

				_levels = new List<Level>();
			
			// Level names are matched without regard to case and independent of culture, so "info"
			// and "INFO" find the same level.
			_levelMapping = new Dictionary<string, Level>(StringComparer.Create(CultureInfo.InvariantCulture, true));
			Type levelType = typeof(Level);

			// Collects every public static field of type Level, so the table follows whichever
			// levels log4net defines.
			MemberInfo[] levels = levelType.FindMembers(
        MemberTypes.Field,
				BindingFlags.Public | BindingFlags.Static,
				delegate(MemberInfo m, object unused)
			  {
				  FieldInfo field = m as FieldInfo;
				  return ((null != field) && field.IsStatic && (field.FieldType == typeof(Level)));
			  },
				null
      );

			foreach (MemberInfo levelMember in levels)
			{
				FieldInfo level = (FieldInfo) levelMember;
				Level value = level.GetValue(null) as Level;
				
        if ((Level) null != value)
				{
					_levels.Add(value);
					// Add throws on a duplicate key; two fields whose levels share a name would
					// fail here.
					_levelMapping.Add(value.Name, value);
				}
			}

			// Ensures that methods on the list can't make unwelcome changes to it

  		_levels = (_levels as List<Level>).AsReadOnly();
			}
		}

		public IList<Level> GetLevels()
		{
			EnsureLazyLoad();
			return _levels;
		}

		public bool HasLevel(string name)
		{
			EnsureLazyLoad();
			return _levelMapping.ContainsKey(name);
		}

		/// <summary>
		/// Unknown names never throw; they fall back to Info.
		/// </summary>
		public Level this[string name]
		{
			get
			{
				EnsureLazyLoad();
				Level mappedLevel;
				_levelMapping.TryGetValue(name, out mappedLevel);
				if ((Level) null != mappedLevel)
				{
					return mappedLevel;
				}

				// If not found, return the default level
				return Level.Info;
			}
		}

    /// <summary>
    /// Reading the name starts logging if that has not happened yet, so the file name is never
    /// handed out before the appenders use it.
    /// </summary>
    public string LogFilename
    {
      get
      {
        if (null == _logFilename)
        {
          InitialiseLogging();
        }
        return _logFilename;
      }
    }

    private static string ConfigurationFilename
    {
      get
      {
        return Path.Combine(StorageFolders.GetOptionsFolderPath(), "LoggingConfiguration.xml");
      }
    }

		/// <summary>
		/// Writes the default configuration when none is present. Returns null when the file still
		/// doesn't exist afterwards, and the caller then falls back to configuring in code. Errors
		/// are recorded, not thrown.
		/// </summary>
		private FileInfo CheckForLogFile()
		{
			string configurationFilename = ConfigurationFilename;
			try
			{
				if (File.Exists(configurationFilename) == false)
				{
					CreateFileWithLogConfig();
				}
			}
			catch (ArgumentException e)
			{
				_startup.Add(e);
			}
			catch (FormatException e)
			{
				_startup.Add(e);
			}
			catch (InvalidOperationException e)
			{
				_startup.Add(e);
			}
			catch (IOException e)
			{
				_startup.Add(e);
			}
			catch (MemberAccessException e)
			{
				_startup.Add(e);
			}
			catch (NotSupportedException e)
			{
				_startup.Add(e);
			}
			catch (OperationCanceledException e)
			{
				_startup.Add(e);
			}
			catch (SecurityException e)
			{
				_startup.Add(e);
			}
			catch (TypeLoadException e)
			{
				_startup.Add(e);
			}
			catch (UnauthorizedAccessException e)
			{
				_startup.Add(e);
			}

			if (File.Exists(configurationFilename) == false)
			{
				return null;
			}

			return new FileInfo(configurationFilename);
		}

		/// <summary>
		/// Copies the configuration embedded in the assembly to the options folder, creating the
		/// folder first when needed. FileMode.Create replaces any existing file.
		/// </summary>
		private static void CreateFileWithLogConfig()
		{
			Stream input = null;
			try
			{
				string configurationFilename = ConfigurationFilename;
				string configurationFolder = Directory.GetParent(configurationFilename).FullName;
				if (Directory.Exists(configurationFolder) == false)
				{
					Directory.CreateDirectory(configurationFolder);
				}

				input = GetLoggingManifestStream();
				FileStream output = null;
				try
				{
					output = new FileStream(configurationFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
					StreamPiper.PipeStream(input, output);
					output.Close();
					output = null;
				}
				finally
				{
					if (output != null)
					{
						try
						{
							output.Close();
						}
						catch (Exception)
						{
						}
					}
				}

				// Setting the stream to null after an explicit close stops the finally block from
				// closing it a second time.
				input.Close();
				input = null;
			}
			finally
			{
				if (input != null)
				{
					try
					{
						input.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Clean up any old log files
		/// </summary>
		/// <remarks>
		/// Log files older than the configured maximum age are deleted
		/// </remarks>
    private static void CleanUpLogFolder(string optionsFolder)
    {
      try
      {
        DirectoryInfo info = new DirectoryInfo(optionsFolder);
				// The pattern only takes files whose names begin with "sqlpromptlog", so other
				// files in the options folder are left alone.
				FileInfo[] files = info.GetFiles("sqlpromptlog*.log", SearchOption.TopDirectoryOnly);

				DateTime expiry = DateTime.Now;
				int ageInDays = EngineOptions.GetGlobalOptions().LogFileMaxAgeDays;
				// With a maximum age of 7 days, a run at noon on the 10th deletes logs last
				// written before noon on the 3rd.
				expiry = expiry.Subtract(new TimeSpan(ageInDays, 0, 0, 0, 0));

				StringComparer comparer = StringComparer.Create(CultureInfo.CurrentUICulture, true);

				foreach (FileInfo file in files)
				{
					// The extension is checked again because a three-letter extension in a search
					// pattern can also match longer extensions such as ".logx".
					if (comparer.Compare(file.Extension, ".log") == 0 && file.LastWriteTime < expiry)
					{
						try
						{
							file.Delete();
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
		/// Idempotent: once a file name has been picked, later calls return at once. The name is
		/// set before configuring, so the fallback appender and the file rename both use it.
		/// </summary>
		public void InitialiseLogging()
		{
			lock (_lock)
			{
			if (null != _logFilename)
			{
				return;
			}

			string optionsFolder = StorageFolders.GetOptionsFolderPath();
			try
			{
				if (false == Directory.Exists(optionsFolder))
				{
					Directory.CreateDirectory(optionsFolder);
				}
			}
			catch (IOException)
			{
				// There isn't anything we can do about this. We'll continue assuming that the directory exists.
			}
			catch(UnauthorizedAccessException)
			{
				// There isn't anything we can do about this. We'll continue assuming that the directory exists.
			}

			// Old logs are removed before the new file is named, so the file for this session is
			// never a candidate for deletion.
			CleanUpLogFolder(optionsFolder);

			// The name uses UTC and a 24-hour "HH", so a run at 1 PM UTC on 5 March 2014 gives
			// sqlpromptlog-20140305-130000.log.
			_logFilename = Path.Combine(optionsFolder, String.Format(
        CultureInfo.InvariantCulture,
        "sqlpromptlog-{0:yyyyMMdd-HHmmss}.log",
        DateTime.UtcNow
      ));

      try
			{
				FileInfo configurationFile = CheckForLogFile();
				if (configurationFile == null)
				{
					ConfigureLogging();
				}
				else
				{
					try
					{
						// The file is watched, so later edits to the configuration are applied
						// while the process runs.
						XmlConfigurator.ConfigureAndWatch(configurationFile);
						ILoggerRepository repository = LogManager.GetRepository();
						// A reload recreates the appenders, so the session file is set again.
						repository.ConfigurationChanged += delegate
						{
							foreach (IAppender reloaded in LogManager.GetRepository().GetAppenders())
							{
								FileAppender reloadedFile = reloaded as FileAppender;
								if (reloaded.Name == "DefaultRGFile" && reloadedFile != null)
								{
									reloadedFile.File = _logFilename;
									reloadedFile.ActivateOptions();
									break;
								}
							}
						};
						IAppender[] appenders = repository.GetAppenders();
						string oldLogFilename = null;
						if (appenders != null)
						{
							foreach (IAppender appender in appenders)
							{
								// Only the appender named "DefaultRGFile" is moved to the session
								// file; any other appender keeps the path the XML gives it.
								if (appender.Name == "DefaultRGFile")
								{
									FileAppender fileAppender = appender as FileAppender;
									if (fileAppender != null)
									{
										oldLogFilename = fileAppender.File;
										fileAppender.File=_logFilename;
										// log4net only reopens the file at the new path once the
										// options are activated again.
										fileAppender.ActivateOptions();
										break;
									}
								}
							}
						}
						try
						{
										// Remove the file used as a place-holder while plugins hadn't been started
			    		if (oldLogFilename != null)
			    		{
			    			// Deleting the old file is best effort; a failure here must not undo a
			    			// configuration that worked.
			    			if (File.Exists(oldLogFilename))
			    			{
			    				File.Delete(oldLogFilename);
		    				}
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
					catch (ArgumentException e)
					{
						// A bad or unreadable configuration is recorded, and logging falls back to
						// the appender built in code.
						AddStartupAndConfigure(e);
					}
					catch (FormatException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (InvalidOperationException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (IOException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (MemberAccessException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (NotSupportedException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (OperationCanceledException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (SecurityException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (UnauthorizedAccessException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (XmlSchemaException e)
					{
						AddStartupAndConfigure(e);
					}
					catch (XmlException e)
					{
						AddStartupAndConfigure(e);
					}
				}
			}
			catch (IOException e)
			{
				AddStartupAndConfigure(e);
			}

      // Runs on every path, so the session start is logged by whichever configuration took effect.
      ILog logger = GetLogger(typeof(LogService).ToString());
      if (logger.IsInfoEnabled)
      {
				logger.Info("Starting new SQL Prompt editor session");
      }

      // Each successful call adds the handler again; the early return above keeps it to one
      // registration per instance.
      AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
			}
		}

    /// <summary>
    /// Attempts to log that an unhandled exception in the AppDomain via the logging service
    /// </summary>
    /// <param name="o">the source</param>
    /// <param name="e">the exception</param>
    private static void UnhandledExceptionHandler(object o, UnhandledExceptionEventArgs e)
    {
      ILog logger = GetLogger(typeof(LogService).ToString());
      if (logger.IsErrorEnabled)
      {
        // ExceptionObject need not derive from Exception when the thrown object came from code
        // that is not .NET.
        object obj = e.ExceptionObject;

        // If the unhandled exception is a CLR managed one, then the it's a plain simple one
        if (obj is Exception)
        {
          Exception ex = obj as Exception;

          logger.Error(String.Format("LogService caught unhandled exception in AppDomain: '{0}'", ex.Message), ex);
        }
        else
        {
          // Odd level of logging due to the nasty unhandled exception
          logger.Error(String.Format("LogServer caught an extremely nasty unhandled non-CLR exception in AppDomain: '{0}'", obj));
          // No exception stack exists in that case, so the stack at the time of the notification
          // is logged instead.
          logger.Error(String.Format("Stack trace when notified of non-CLR exception:\r\n{0}", Environment.StackTrace));
        }
      }
    }

		/// <summary>
		/// Add exception to the queue collection of exceptions and then configure logger
		/// </summary>
		/// <param name="e"></param>
		private void AddStartupAndConfigure(Exception e)
		{
			_startup.Add(e);
			this.ConfigureLogging();
		}

    /// <summary>
    /// Setup logging in code so that we always have some form of logging enabled
    /// </summary>
    /// <remarks>Failures are reported as an initialisation failure, as this is the last fail safe attempt to start logging</remarks>
    private void ConfigureLogging()
    {
      // The last fallback: a minimal-lock file appender that flushes at once, using the level set
      // in the global options. Any failure becomes a LogServiceInitialisationFailureException.
      try
      {
        FileAppender appender = new FileAppender();
        appender.File = _logFilename;
        appender.LockingModel = new FileAppender.MinimalLock();
        appender.ImmediateFlush = true;
        appender.SecurityContext = NullSecurityContext.Instance;

        EngineOptions settings = EngineOptions.GetGlobalOptions();
        appender.Threshold = settings.LoggingLevel;

        PatternLayout layout = new PatternLayout("%utcdate{dd MMM yyyy HH:mm:ss,fff} [%thread] %-5level %logger - %message%newline");
        appender.Layout = layout;

        // The layout must be activated before the appender that uses it.
        layout.ActivateOptions();
        appender.ActivateOptions();

        BasicConfigurator.Configure(appender);
      }
      catch (Exception e)
      {
        CataclysmicException(e);
      }
    }

		/// <summary>
		/// Throws an initialisation failure that wraps the given exception when something's gone badly wrong
		/// </summary>
		/// <param name="e"></param>
    private static void CataclysmicException(Exception e)
    {
      throw new LogServiceInitialisationFailureException(String.Format(
        "Unable to initialise SQL Prompt logging due to a serious error. Cannot initialise SQL Prompt. The following error was reported:\r\n\r\n{0}\r\n\r\n" +
        "Please go to www.support.example and contact our support team giving full details of the error. We apologise for any inconvenience.",
        e.Message
      ), e);
    }

    private static Stream GetLoggingManifestStream()
    {
      Assembly assembly = Assembly.GetAssembly(typeof (LogService));
      // The name must match the embedded resource exactly; a wrong name gives a null stream and
      // CreateFileWithLogConfig fails.
      return assembly.GetManifestResourceStream("ZalriLio.SqlPrompt.Engine.LoggingConfiguration.xml");
    }
	}
}
