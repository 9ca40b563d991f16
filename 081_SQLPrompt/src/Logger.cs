using System;
using System.IO;
using System.Text;

/// <summary>
/// The tray program's log: one instance, kept in memory for the log window (View log), which can
/// save, clear and show it. Fine entries are kept only while debug logging is on.
/// </summary>
internal class Logger
{
	private static Logger instance = new Logger();
	private StringBuilder text = new StringBuilder();

	public static Logger GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// The caption of the tray icon and of the hidden main form, e.g. "SQL Prompt 3.0.0.0".
	/// </summary>
	public static string CurrentVersionTagString()
	{
		return "SQL Prompt " + typeof(Logger).Assembly.GetName().Version;
	}

	public void Write(string format, params object[] args)
	{
		string line = args.Length == 0 ? format : string.Format(format, args);
		lock (text)
		{
			text.AppendFormat("{0:HH:mm:ss.fff} {1}", DateTime.Now, line).AppendLine();
		}
	}

	public void LogInfo(string format, params object[] args)
	{
		Write(format, args);
	}

	public void Trace(string format, params object[] args)
	{
		Write(format, args);
	}

	public void Fine(string format, params object[] args)
	{
		if (AppSettings.OptionsAccess.DebugLogMode)
			Write(format, args);
	}

	public void Clear()
	{
		lock (text)
		{
			text.Length = 0;
		}
	}

	public void WriteTo(TextWriter writer)
	{
		writer.Write(ToString());
	}

	public override string ToString()
	{
		lock (text)
		{
			return text.ToString();
		}
	}
}
