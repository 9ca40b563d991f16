/*
 * Holds one event's type, UTC time, string headers and payload. Headers are copied on the way in
 * and again on every read, so neither the caller's dictionary nor a returned one can change the
 * stored headers. The payload is kept by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Usage.Client.UsageApiClient
{
	internal sealed class UsageEvent
	{
		private readonly IDictionary<string, string> m_Headers;

		public string EventType { get; }

		public DateTime EventTimeUtc { get; }

		public IDictionary<string, string> Headers => m_Headers.ToDictionary((KeyValuePair<string, string> h) => h.Key, (KeyValuePair<string, string> h) => h.Value);

		public object Payload { get; }

		public UsageEvent(string eventType, DateTime eventTimeUtc, IDictionary<string, string> headers, object payload)
		{
			if (headers == null)
			{
				throw new ArgumentNullException("headers");
			}
			// A DateTime from DateTime.Now has Kind Local and is rejected, and so is one with Kind
			// Unspecified.
			if (eventTimeUtc.Kind != DateTimeKind.Utc)
			{
				throw new ArgumentException("Wasn't UTC", "eventTimeUtc");
			}
			if (headers.Values.Contains(null))
			{
				throw new ArgumentException("Contained null", "headers");
			}
			EventType = (eventType ?? throw new ArgumentNullException("eventType"));
			EventTimeUtc = eventTimeUtc;
			m_Headers = headers.ToDictionary((KeyValuePair<string, string> h) => h.Key, (KeyValuePair<string, string> h) => h.Value);
			Payload = payload;
		}
	}
}
