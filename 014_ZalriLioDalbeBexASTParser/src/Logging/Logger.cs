// Stands in for the product's logging library (ZalriLio.DalbeBex.Logging), which the parser
// calls but which is not in the tree: component loggers writing to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace ZalriLio.DalbeBex.Logging.Log
{
	public static class Logger
	{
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
			Trace.WriteLine(string.Format("{0} [{1}]: {2}", level, m_Component, text));
		}
	}
}
