/*
 * Adapts a pair of caller-supplied delegates to IUpdateLogger, rejecting null delegates at
 * construction and forwarding each log call to the matching delegate.
 */
using System;

namespace ZalriLio.Update.Client.Interfaces
{
	public class DefaultUpdateLogger : IUpdateLogger
	{
		private readonly LogInfo m_LogInfo;
		private readonly LogError m_LogError;

		public DefaultUpdateLogger(LogInfo logInfo, LogError logError)
		{
			if (logInfo == null)
				throw new ArgumentNullException("logInfo");
			if (logError == null)
				throw new ArgumentNullException("logError");

			m_LogInfo = logInfo;
			m_LogError = logError;
		}

		public void LogInfo(string message)
		{
			m_LogInfo(message);
		}

		public void LogError(string message, Exception exception)
		{
			// A null exception becomes a new Exception, so the error delegate never receives null.
			m_LogError(message, exception ?? new Exception());
		}
	}
}
