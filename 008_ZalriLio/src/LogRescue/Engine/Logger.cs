/*
 * Appends timestamped lines to a per-process log file, but only while a "logs" folder exists
 * beside the running executable. The file opens on the first write, and all writes share one lock.
 * If opening fails, writes are dropped and the next write tries again.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ZalriLio.LogRescue.Engine
{
	internal static class Logger
	{
		private static readonly object m_Lock = new object();

        private static StreamWriter m_Log;

        public static void WriteError(string format, params object[] arg)
		{
			WriteLine(format, arg);
		}

		public static void WriteLine(string format, params object[] arg)
		{
			// Checks the folder on every call, so creating or removing it switches logging on or
			// off at run time.
			if (LoggingEnabled)
			lock (m_Lock)
			{
				if (m_Log == null)
				{
					InitLog();
				}
				if (m_Log == null)
				{
					return;
				}
				m_Log.WriteLine("{0}\t{1}", DateTime.Now.ToString(), string.Format(format, arg));
			}
		}

		public static void Close()
		{
			if (m_Log != null)
			{
				try
				{
					m_Log.Close();
				}
				catch
				{
				}
			}
		}

		private static bool LoggingEnabled => Directory.Exists(LogDir);

        private static string LogDir => Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "logs");

        /// <summary>
        /// Picks the first unused name: with process ID 4242, if BackupReader-4242-0.log exists,
        /// the file becomes BackupReader-4242-1.log. The lock is reentrant, so the WriteLine calls
        /// below run under it without reopening.
        /// </summary>
        private static void InitLog()
		{
			lock (m_Lock)
			{
				int id = Process.GetCurrentProcess().Id;
				string appName = "BackupReader";
				try
				{
					int index = 0;
					string path;
					do
					{
						path = Path.Combine(LogDir, string.Format("{0}-{1}-{2}.log", appName, id, index++));
					}
					while (File.Exists(path));
					m_Log = new StreamWriter(path);
					m_Log.AutoFlush = true;
				}
				catch (Exception)
				{
				}
				if (m_Log == null)
				{
					return;
				}
                WriteLine("{0} initialized", appName);
                WriteLine("PID = {0}", id);
                WriteLine("Log file name = {0}{1}.txt", appName, id);
				WriteLine("OS version = {0}", System.Runtime.InteropServices.RuntimeInformation.OSDescription);
				WriteLine("Machine name = {0}", Environment.MachineName);
				WriteLine("User name = {0}", Environment.UserName);
			}
		}
	}
}
