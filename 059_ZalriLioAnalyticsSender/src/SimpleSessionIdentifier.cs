/*
 * Creates a GUID session id on the first request and returns that same id for the rest of this
 * instance's lifetime.
 */
using System;

namespace ZalriLio.Analytics.Sender
{
	public class SimpleSessionIdentifier : ISessionIdentifier
	{
		private string m_SessionIdentifier;

		public string IdentifySession()
		{
			return m_SessionIdentifier ?? (m_SessionIdentifier = GetNewSessionId());
		}

		private string GetNewSessionId()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
