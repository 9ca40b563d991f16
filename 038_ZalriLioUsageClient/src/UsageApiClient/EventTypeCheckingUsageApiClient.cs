/*
 * Validates event types before forwarding a batch to the wrapped client, without blocking any
 * event. Each event whose type fails the naming pattern is reported to the logger. The whole
 * batch, invalid events included, is then passed on unchanged. Waiting and disposal go straight to
 * the wrapped client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Usage.Client.Extensions;

namespace ZalriLio.Usage.Client.UsageApiClient
{
	internal sealed class EventTypeCheckingUsageApiClient : IUsageApiClient
	{
		/// <summary>
		/// The pattern takes lowercase letters and digits in segments joined by a single '-' or
		/// '.'. For example, "session.started" matches, while "Session.started", "a..b" and "a." do
		/// not. (?n) keeps the group non-capturing.
		/// </summary>
		private readonly Regex m_EventTypeRegex = new Regex("(?n)^[a-z0-9]+([\\-\\.][a-z0-9]+)*$", RegexOptions.Compiled);

		private readonly IUsageLogger m_Logger;

		private readonly IUsageApiClient m_UnderlyingClient;

		public EventTypeCheckingUsageApiClient(IUsageLogger logger, IUsageApiClient underlyingClient)
		{
			m_Logger = logger ?? throw new ArgumentNullException("logger");
			m_UnderlyingClient = underlyingClient ?? throw new ArgumentNullException("underlyingClient");
		}

		public void PostEvents(IEnumerable<UsageEvent> usageEvents)
		{
			if (usageEvents == null)
			{
				throw new ArgumentNullException("usageEvents");
			}
			// The batch is materialised once so the null check, the filter and the forward all see
			// the same items.
			usageEvents = usageEvents.ToArray();
			if (usageEvents.Contains(null))
			{
				throw new ArgumentException("Contained null", "usageEvents");
			}
			UsageEvent[] array = usageEvents.Where(ue => !m_EventTypeRegex.IsMatch(ue.EventType)).ToArray();
			foreach (UsageEvent usageEvent in array)
			{
				ArgumentException ex = new ArgumentException("Event type of '" + usageEvent.EventType + "' didn't conform with the convention described by the regex pattern (?n)^[a-z0-9]+([\\-\\.][a-z0-9]+)*$", "EventType").ThrowAndCatch<ArgumentException>();
				m_Logger.LogInvalidEventType(usageEvent.EventType, ex);
			}
			m_UnderlyingClient.PostEvents(usageEvents);
		}

		public bool WaitForAllEventsToBeSent(TimeSpan timeout)
		{
			return m_UnderlyingClient.WaitForAllEventsToBeSent(timeout);
		}

		public void Dispose()
		{
			m_UnderlyingClient.Dispose();
		}
	}
}
