/*
 * Routes diagnostic output to text writers through per-type formatters, which are found by
 * scanning the assembly for ILogger implementations. Log(object) picks a formatter by the object's
 * runtime type or one of its base types, and falls back to the string logger. Log(format, args)
 * prefixes the time and thread name. The shared Main and Xml logs get their writers from a logs
 * folder beside the assembly or from the console, and a null writer makes a Logger do nothing.
 */
using System;
using System.Collections.Generic;
using ZalriLio.BackupReader.Loggers;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace ZalriLio.BackupReader
{
	internal sealed class Logger : IDisposable
	{
		private static Dictionary<Type, ILogger> GetLoggers()
		{
			Dictionary<Type, ILogger> loggers = new Dictionary<Type, ILogger>();

			Type[] types;
			try
			{
				types = Assembly.GetExecutingAssembly().GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// The assembly also holds WPF types, which do not load where WPF is missing
				// (Mono); the loggers are among the types that do load.
				types = Array.FindAll(e.Types, t => t != null);
			}
			foreach (Type type in types)
			{
				if ((type.GetInterface("ZalriLio.BackupReader.Loggers.ILogger") != null))
				{
					ILogger logger = (Activator.CreateInstance(type) as ILogger);

					foreach (Type supportedType in logger.GetSupportedTypes())
					{
						// The first logger to claim a type keeps it, so later claims for the same
						// type are ignored.
						if (!loggers.ContainsKey(supportedType))
						{
							loggers.Add(supportedType, logger);
						}
					}
				}
			}

			return loggers;
		}

		private static ILogger GetLogger(Type type)
		{
			ILogger logger;

			lock (m_Loggers)
			{
				if (m_Loggers.TryGetValue(type, out logger))
				{
					return logger;
				}

				// Walks up the base types, and a hit is cached under the original type, so a
				// FileStream matched through a Stream logger is found directly next time.
				Type originalType = type;

				while (type.BaseType != typeof(object))
				{
					type = type.BaseType;

					if (m_Loggers.TryGetValue(type, out logger))
					{
						if (type != originalType)
						{
							m_Loggers.Add(originalType, logger);
						}

						return logger;
					}
				}
			}

			return m_DefaultLogger;
		}

		private static TextWriter GetDefaultLogWriter(string logName)
		{
			string logPath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "logs");

			if (Directory.Exists(logPath))
			{
				try
				{
					// Opens one file per process and log, e.g. process 1234 and "Main" give
					// BackupReader-1234-Main.log; if the file cannot be opened, the console
					// setting is checked next.
					return new StreamWriter(Path.Combine(logPath, String.Format("BackupReader-{0}-{1}.log", Process.GetCurrentProcess().Id, logName))) { AutoFlush = true };
				}
				catch
				{
				}
			}

			if (Registry.Get("LogToConsole", "0") == "1")
			{
				return Console.Out;
			}

			return null;
		}

		private static bool IsLogEnabled(string logName)
		{
			return (Registry.Get(String.Format("EnableLog{0}", logName), "0") == "1");
		}

		private readonly TextWriter m_Writer;
		private readonly bool m_LoggingEnabled;

		public static Logger Default { get { return m_DefaultLog; } }
		public static Logger Xml { get { return m_XmlLog; } }

		private static readonly Dictionary<Type, ILogger> m_Loggers = Logger.GetLoggers();
		private static readonly StringLogger m_StringLogger = new StringLogger();
		/// <summary>
		/// Static fields initialise in text order, so these must stay above the two Logger
		/// instances that use them.
		/// </summary>
		private static readonly ILogger m_DefaultLogger = m_StringLogger;

		private static readonly Logger m_DefaultLog = new Logger(Logger.GetDefaultLogWriter("Main"));
		private static readonly Logger m_XmlLog = new Logger(Logger.IsLogEnabled("Xml") ? Logger.GetDefaultLogWriter("Xml") : null);

		public Logger(TextWriter writer)
		{
			if (writer != null)
			{
				m_LoggingEnabled = true;
				m_Writer = writer;
			}
		}

		public void Log(object o)
		{
			if (m_LoggingEnabled)
			{
				Logger.GetLogger(o.GetType()).Log(o, m_Writer);
			}
		}

		public void Log(string format, params object[] args)
		{
			if (m_LoggingEnabled)
			{
				m_StringLogger.Log(String.Format("[{0} {1}]: {2}", DateTime.Now.ToString("HH:mm:ss.fff"), System.Threading.Thread.CurrentThread.Name, String.Format(format, args)), m_Writer);
			}
		}

		public void Dispose()
		{
			if (m_Writer != null)
			{
				m_Writer.Flush();
				m_Writer.Dispose();
			}
		}
	}
}
