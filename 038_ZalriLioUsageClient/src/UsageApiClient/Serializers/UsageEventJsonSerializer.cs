/*
 * Turns events into a JSON array of objects with eventType, headers and payload members, picking
 * the indented or compact serializer per call. The event time travels as a createdTimeUtc header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZalriLio.Usage.Client.UsageApiClient.Serializers
{
	internal class UsageEventJsonSerializer : IUsageEventJsonSerializer
	{
		private const string JsonDateFormat = "yyyy-MM-ddTHH:mm:ssZ";

		private readonly IJsonSerializer m_CompactJsonSerializer;

		private readonly IJsonSerializer m_IndentedJsonSerializer;

		public UsageEventJsonSerializer()
		{
			m_CompactJsonSerializer = new JsonSerializer(false);
			m_IndentedJsonSerializer = new JsonSerializer(true);
		}

		public string ConvertToJson(IEnumerable<UsageEvent> usageEvents, bool indented)
		{
			if (usageEvents == null)
			{
				throw new ArgumentNullException("usageEvents");
			}
			usageEvents = usageEvents.ToArray();
			if (usageEvents.Contains(null))
			{
				throw new ArgumentException("Contained null", "usageEvents");
			}
			var array = usageEvents.Select(usageEvent =>
			{
				// Headers returns a copy, so adding createdTimeUtc here doesn't alter the event.
				// Any createdTimeUtc header the caller set is overwritten.
				IDictionary<string, string> headers = usageEvent.Headers;
				// Invariant culture keeps the ':' separators fixed, and fractional seconds are
				// dropped.
				headers["createdTimeUtc"] = usageEvent.EventTimeUtc.ToString(JsonDateFormat, CultureInfo.InvariantCulture);
				return new
				{
					eventType = usageEvent.EventType,
					headers = headers,
					payload = usageEvent.Payload
				};
			}).ToArray();
			IJsonSerializer jsonSerializer = (indented ? m_IndentedJsonSerializer : m_CompactJsonSerializer);
			return jsonSerializer.Serialize((object)array);
		}
	}
}
