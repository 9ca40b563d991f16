/*
 * Stamps every outgoing event with product id, version, a fresh per-event id and the session id
 * before forwarding the batch. Each event is rebuilt rather than changed, so the caller's events
 * keep their original headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Usage.Client.UsageApiClient
{
	internal sealed class StandardHeadersApiClient : IUsageApiClient
	{
		private readonly string m_ProductId;

		private readonly Version m_ProductVersion;

		private readonly IUsageApiClient m_UnderlyingClient;

		private readonly Guid m_SessionUuid;

		public StandardHeadersApiClient(string productId, Version productVersion, IUsageApiClient underlyingClient, Guid sessionUuid)
		{
			if (productVersion == null)
			{
				throw new ArgumentNullException("productVersion");
			}
			m_ProductId = (productId ?? throw new ArgumentNullException("productId"));
			m_ProductVersion = productVersion;
			m_UnderlyingClient = (underlyingClient ?? throw new ArgumentNullException("underlyingClient"));
			m_SessionUuid = sessionUuid;
		}

		public void PostEvents(IEnumerable<UsageEvent> usageEvents)
		{
			if (usageEvents == null)
			{
				throw new ArgumentNullException("usageEvents");
			}
			// The batch is materialised once so the null check and the projection enumerate the
			// same items.
			usageEvents = usageEvents.ToArray();
			if (usageEvents.Contains(null))
			{
				throw new ArgumentException("Contained null", "usageEvents");
			}
			m_UnderlyingClient.PostEvents((from usageEvent in usageEvents
				select WithStandardHeaders(usageEvent)).ToArray());
		}

		public bool WaitForAllEventsToBeSent(TimeSpan timeout)
		{
			return m_UnderlyingClient.WaitForAllEventsToBeSent(timeout);
		}

		private UsageEvent WithStandardHeaders(UsageEvent usageEvent)
		{
			// These headers are built per event, so each call produces a new eventUuid, even for
			// an event posted twice.
			Dictionary<string, string> standardHeaders = new Dictionary<string, string>
			{
				{
					"productId",
					m_ProductId
				},
				{
					"productVersion",
					m_ProductVersion.ToString()
				},
				{
					"eventUuid",
					Guid.NewGuid().ToString()
				}
			};
			Dictionary<string, string> sessionHeaders = new Dictionary<string, string>
			{
				{
					"sessionUuid",
					m_SessionUuid.ToString()
				}
			};
			// Pairs are grouped by key and the first value is kept, so standard headers win over
			// the event's own headers, which win over the session header. Example: an event
			// carrying productId "x" and sessionUuid "s" leaves with the configured productId but
			// keeps sessionUuid "s". A caller-supplied eventUuid is likewise replaced.
			Dictionary<string, string> mergedHeaders = (from pair in standardHeaders.Concat(usageEvent.Headers).Concat(sessionHeaders)
				group pair.Value by pair.Key).ToDictionary((IGrouping<string, string> group) => group.Key, (IGrouping<string, string> group) => group.First());
			return new UsageEvent(usageEvent.EventType, usageEvent.EventTimeUtc, mergedHeaders, usageEvent.Payload);
		}

		public void Dispose()
		{
			m_UnderlyingClient.Dispose();
		}
	}
}
