using System;
using System.IO;
using System.Diagnostics;
namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Class to log info in wrapped process
	/// </summary>
	public sealed class Logger
	{
		/// <summary>
		/// Opened on the first logged line and kept until Close is called; stays null when
		/// the log folder is missing or the file cannot be created.
		/// </summary>
		private static StreamWriter streamWriter;
		private static readonly object syncRoot = new object();
		// Set by Close, so a later line is dropped instead of reopening (and emptying) the log file.
		private static bool closed;
		private static bool DetectLogPathExists()
		{
			return Directory.Exists(DetectLogPath());
		}

		private static string DetectLogPath()
		{
			// Logs go in a "logs" folder beside the running executable, and logging is off unless
			// that folder already exists.
			return Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "logs");
		}

		private static void InitializeLog()
		{
			string processName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
			int pid = Process.GetCurrentProcess().Id;
			string logFileName = "";
			
			// Any other process name leaves the base name empty, so the file is named by pid
			// alone, e.g. "1234.txt".
			switch(processName)
			{
				case "ZalriLio.Profiler.UI.exe":
				case "ZalriLio.Profiler.UI.vshost.exe":
					logFileName = "ANTSProfilerLog";
					break;
				case "ZalriLio.Profiler.IISProfileHost.exe":
				case "ZalriLio.Profiler.IISProfileHost.vshost.exe":
					logFileName = "IISProfileHostLog";
					break;
			}

			// Failing to open the file is swallowed so logging can never break the host; the next
			// WriteLine tries again.
			try
			{
				string fullFileName = Path.Combine(DetectLogPath(),  logFileName + pid + ".txt");
				streamWriter = new StreamWriter(fullFileName);	
				streamWriter.AutoFlush = true;
			}
			catch (Exception)
			{
				return;
			}

			// These calls re-enter WriteLine, which is safe only because streamWriter is already
			// set at this point.
			WriteLine("{0} initialized", logFileName);
			WriteLine("PID = {0}", pid);
			WriteLine("Log file name = {0}{1}.txt", logFileName, pid);
			WriteLine("OS version = {0}", Environment.OSVersion);
			WriteLine("Machine name = {0}", Environment.MachineName);
			WriteLine("User name = {0}", Environment.UserName);
		}


		/// <summary>
		/// Write logging message with time. Long format message. 
		/// </summary>
		/// <param name="format">String format, like in String.Format.</param>
		/// <param name="arg">Arguments, depending on format string.</param>
		public static void WriteLine(string format, params object[] arg)
		{
			// The folder is checked on every call, so creating or removing it at run time turns
			// logging on or off.
			if (DetectLogPathExists())
			{
				lock (syncRoot)
				{
					if (streamWriter == null)
					{
						if (closed)
						{
							return;
						}
						InitializeLog();
						if (streamWriter == null)
						{
							return;
						}
					}
					streamWriter.WriteLine("{0}\t{1}", DateTime.Now.ToString(), String.Format(format, arg));
				}
			}
		}

		/// <summary>
		/// Closes current log.
		/// </summary>
		public static void Close()
		{
			lock (syncRoot)
			{
				if (streamWriter != null)
				{
					try
					{
						streamWriter.Close();
					}
					catch
					{
					}
					streamWriter = null;
					closed = true;
				}
			}
		}
	}
}
