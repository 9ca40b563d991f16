/*
 * Builds the object that is serialized for each event: an outer envelope with short keys around an
 * inner map that describes the event, product and sender. Every call queries all five providers
 * again, so each envelope gets a fresh unique id and the current UTC time.
 */
using System.Collections.Generic;
using ZalriLio.Analytics.Sender.ApiClient;


namespace ZalriLio.Analytics.Sender.EventSender
{
	public class EnvelopeGenerator : IEnvelopeGenerator
	{
		private const int c_Version = 1;
		private const int c_EventSchemaVersion = 1;

		private readonly IEventTypeProvider m_EventTypeProvider;
		private readonly IUserIdentifier m_UserId;
		private readonly ISessionIdentifier m_SessionId;
		private readonly ITimeProvider m_TimeProvider;
		private readonly IUniqueIdProvider m_UniqueIdProvider;
		private readonly string m_ProductName;
		private readonly string m_ProductVersion;

		public EnvelopeGenerator(IEventTypeProvider eventTypeProvider, IUserIdentifier userId, ISessionIdentifier sessionId, ITimeProvider timeProvider, IUniqueIdProvider uniqueIdProvider, string productName, string productVersion)
		{
			m_EventTypeProvider = eventTypeProvider;
			m_UserId = userId;
			m_SessionId = sessionId;
			m_TimeProvider = timeProvider;
			m_UniqueIdProvider = uniqueIdProvider;
			m_ProductName = productName;
			m_ProductVersion = productVersion;
		}

		public object WrapEventInEnvelope(string eventName, IDictionary<string, object> properties)
		{
			string eventType = m_EventTypeProvider.GetEventType(eventName);
			var time = m_TimeProvider.UtcNow();
			string uniqueId = m_UniqueIdProvider.GetUniqueId();
			var sessionId = m_SessionId.IdentifySession();
			var senderId = m_UserId.IdentifyUser();

			var eventMap = new Dictionary<string, object>
			{
				{ "version", 1 },
				{ "name",  eventName },
				{ "sender_id", senderId },
				{ "product_name", m_ProductName },
				{ "product_version", m_ProductVersion },
			};

			// When the session identifier returns null, session_id is left out entirely rather
			// than written as null.
			if(sessionId != null)
				eventMap["session_id"] = sessionId;

			// Null and empty property maps are both omitted, so in either case the serialized
			// event has no properties key.
			if(properties != null && properties.Count > 0)
				eventMap["properties"] = properties;
	
			// In this anonymous type the member names become the JSON keys t, ts, v, id and e, and
			// the serializer decides how ts is formatted.
			var outerEnvelope = new
			{
				t = eventType,
				ts = time,
				v = c_EventSchemaVersion,
				id = uniqueId,
				e = eventMap
			};

			return outerEnvelope;
		}
	}
}
