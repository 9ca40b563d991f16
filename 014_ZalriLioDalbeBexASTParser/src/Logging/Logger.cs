// Stands in for the product's logging library (ZalriLio.DalbeBex.Logging), which the parser
// calls but which is not in the tree: component loggers writing to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace ZalriLio.DalbeBex.Logging.Log
{
	/// <summary>Where component loggers write once a host has initialized the logging (the source-control add-in does).</summary>
	public interface ILogger
	{
		void Write(string level, string component, string text);
	}

	public static class Logger
	{
		internal static ILogger s_Logger;
		internal static string s_ProductName;

		public static void Initialize(ILogger logger, string productName)
		{
			s_Logger = logger;
			s_ProductName = productName;
		}

		public static ComponentLogger GetComponentLogger(string component)
		{
			return new ComponentLogger(component);
		}
	}

	public sealed class ComponentLogger
	{
		private readonly string m_Component;

		internal ComponentLogger(string component)
		{
			m_Component = component ?? "";
		}

		public void LogWarning(string message, params object[] args)
		{
			Write("Warning", message, args);
		}

		public void LogInformation(string message, params object[] args)
		{
			Write("Information", message, args);
		}

		private void Write(string level, string message, object[] args)
		{
			string text = args != null && args.Length != 0 ? string.Format(message, args) : message;
			if (Logger.s_Logger != null)
				Logger.s_Logger.Write(level, Logger.s_ProductName + " " + m_Component, text);
			else
				Trace.WriteLine(string.Format("{0} [{1}]: {2}", level, m_Component, text));
		}
	}
}
